/*
 * Represents a breakpoint that could not be bound, holding its pending breakpoint, its request and
 * the program. Callers get the stored pending breakpoint back, and each call to
 * GetBreakpointResolution builds a new error resolution from the program and request; Dispose
 * clears all three references.
 */
using System;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio;

namespace JallaRel.DbTools.Vs
{
    public class VsDebugErrorBreakpoint : IDebugErrorBreakpoint2, IDisposable 
    {
        private IDebugPendingBreakpoint2 _pendingBreakpoint;
        private IDebugBreakpointRequest2 _breakpointRequest;
        private VsDebugProgram _program;

        public VsDebugErrorBreakpoint(VsDebugProgram program, IDebugPendingBreakpoint2 pendingBP,
            IDebugBreakpointRequest2 request)
        {
            _pendingBreakpoint = pendingBP;
            _breakpointRequest = request;
            _program = program;
        }

        #region IDebugErrorBreakpoint2 Members

        /// <summary>
        /// A new resolution object is created on every call, so callers never share one.
        /// </summary>
        public int GetBreakpointResolution(out IDebugErrorBreakpointResolution2 ppErrorResolution)
        {
            ppErrorResolution = new VSDebugErrorBreakpointResolution(_program, _breakpointRequest);
            return VsDebugConstants.S_OK;
        }

        public int GetPendingBreakpoint(out IDebugPendingBreakpoint2 ppPendingBreakpoint)
        {
            ppPendingBreakpoint = _pendingBreakpoint;
            return VsDebugConstants.S_OK;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            _pendingBreakpoint = null;
            _breakpointRequest = null;
            _program = null;
        }

        #endregion


    }
}
