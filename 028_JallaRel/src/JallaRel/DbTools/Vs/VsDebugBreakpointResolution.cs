/*
 * Describes where a breakpoint resolved by reading back its breakpoint request. The type comes
 * from the low 16 bits of the request's location type. The resolution info copies the program,
 * thread and location the request reports, falling back to the program passed in for both program
 * and thread.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JallaRel.DbTools.Vs
{
    public class VsDebugBreakpointResolution : IDebugBreakpointResolution2, IDisposable
    {
        IDebugBreakpointRequest2 _breakpointRequest;
        private VsDebugProgram _program;

        public VsDebugBreakpointResolution(VsDebugProgram program, IDebugBreakpointRequest2 request)
        {
            _breakpointRequest = request;
            _program = program;
        }
        #region IDebugBreakpointResolution2 Members

        public int GetBreakpointType(enum_BP_TYPE[] pBPType)
        {
            enum_BP_LOCATION_TYPE[] requestLocation = new enum_BP_LOCATION_TYPE[1];
            int ret = _breakpointRequest.GetLocationType(requestLocation);

            // Keeps the low 16 bits of the location type, the part that holds its breakpoint type;
            // the HRESULT of GetLocationType is returned unchanged.
            pBPType[0] = (enum_BP_TYPE)((uint)requestLocation[0] & 0xffff);

            return ret;
        }

        /// <summary>
        /// Translates each requested resolution field to the matching request field and asks the
        /// request for only those. For example, asking for program and thread when the request
        /// supplies just a program copies that program, uses _program as the thread and sets
        /// dwFields to BPRESI_PROGRAM | BPRESI_THREAD. When GetRequestInfo fails, dwFields stays 0,
        /// yet S_OK is still returned.
        /// </summary>
        public int GetResolutionInfo(enum_BPRESI_FIELDS fields, BP_RESOLUTION_INFO[] pBPResolutionInfo)
        {
            uint dwFields = (uint)fields;
            uint requestFields = 0;
            // Cleared first so that only the fields actually filled below are reported.
            pBPResolutionInfo[0].dwFields = 0;
            if ((dwFields & (int)enum_BPRESI_FIELDS.BPRESI_BPRESLOCATION) != 0)
                requestFields |= (uint)enum_BPREQI_FIELDS.BPREQI_BPLOCATION;
            if ((dwFields & (int)enum_BPRESI_FIELDS.BPRESI_PROGRAM) != 0)
                requestFields |= (uint)enum_BPREQI_FIELDS.BPREQI_PROGRAM;
            if ((dwFields & (int)enum_BPRESI_FIELDS.BPRESI_THREAD) != 0)
                requestFields |= (uint)enum_BPREQI_FIELDS.BPREQI_THREAD;

            BP_REQUEST_INFO[] requestInfo = new BP_REQUEST_INFO[1];
            int ret = _breakpointRequest.GetRequestInfo((enum_BPREQI_FIELDS)requestFields, requestInfo);
            if (ret == VsDebugConstants.S_OK)
            {
                if (((uint)requestInfo[0].dwFields & (uint)enum_BPREQI_FIELDS.BPREQI_PROGRAM) != 0)
                {
                    pBPResolutionInfo[0].pProgram = requestInfo[0].pProgram;
                    pBPResolutionInfo[0].dwFields |= enum_BPRESI_FIELDS.BPRESI_PROGRAM;
                }
                else if (_program != null)
                {
                    pBPResolutionInfo[0].pProgram = _program;
                    pBPResolutionInfo[0].dwFields |= enum_BPRESI_FIELDS.BPRESI_PROGRAM;
                }

                if (((uint)requestInfo[0].dwFields & (uint)enum_BPREQI_FIELDS.BPREQI_THREAD) != 0)
                {
                    pBPResolutionInfo[0].pThread = requestInfo[0].pThread;
                    pBPResolutionInfo[0].dwFields |= enum_BPRESI_FIELDS.BPRESI_THREAD;
                }
                else if (_program != null)
                {
                    // The same _program object is handed out as the thread.
                    pBPResolutionInfo[0].pThread = _program;
                    pBPResolutionInfo[0].dwFields |= enum_BPRESI_FIELDS.BPRESI_THREAD;
                }

                if (((uint)requestInfo[0].dwFields & (uint)enum_BPREQI_FIELDS.BPREQI_BPLOCATION) != 0)
                {
                    // The location type is masked to its low 16 bits as in GetBreakpointType, and
                    // the union members are copied across unchanged, with the fourth converted to
                    // uint.
                    pBPResolutionInfo[0].bpResLocation.bpType = requestInfo[0].bpLocation.bpLocationType & 0xffff;
                    pBPResolutionInfo[0].bpResLocation.unionmember1 = requestInfo[0].bpLocation.unionmember1;
                    pBPResolutionInfo[0].bpResLocation.unionmember2 = requestInfo[0].bpLocation.unionmember2;
                    pBPResolutionInfo[0].bpResLocation.unionmember3 = requestInfo[0].bpLocation.unionmember3;
                    pBPResolutionInfo[0].bpResLocation.unionmember4 = (uint)(int)requestInfo[0].bpLocation.unionmember4;
                    pBPResolutionInfo[0].dwFields |= enum_BPRESI_FIELDS.BPRESI_BPRESLOCATION;
                }
            }

            return VsDebugConstants.S_OK;

        }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            _breakpointRequest = null;
            _program = null;
        }

        #endregion
    }
}
