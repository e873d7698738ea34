/*
 * Wraps an IBreakpoint as a Visual Studio bound breakpoint, keeping its BP_STATE as a uint in
 * _state. Once Delete has run, _state is BPS_DELETED, and Delete, Enable, GetBreakpointResolution
 * and GetPendingBreakpoint return E_BP_DELETED without touching the cleared references, while
 * GetState still reports the state. Conditions, hit counts and pass counts are not supported and
 * return E_NOTIMPL.
 */
using System;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JallaRel.DbTools.Vs
{
    public class VsDebugBoundBreakpoint : IDebugBoundBreakpoint2, IDisposable 
    {
        #region Fields

        private IDebugPendingBreakpoint2 _pendingBreakpoint;
        private IBreakpoint _breakpoint;
        private VsDebugProgram _program;
        private uint _state;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new breakpoint.
        /// </summary>
        /// <param name="program">The program that the breakpoint is in.</param>
        /// <param name="pendingBP">The pending breakpoint that created this breakpoint.</param>
        /// <param name="bp">The breakpoint.</param>
        /// <param name="requst">The request that caused this to be created.</param>
        /// <param name="debugEngine">The debug engine.</param>
        /// <param name="state">The initial state.</param>
        public VsDebugBoundBreakpoint(VsDebugProgram program, IDebugPendingBreakpoint2 pendingBP,
            IBreakpoint bp, IDebugBreakpointRequest2 requst,  VsDebugEngine debugEngine, uint state)
        {
            _pendingBreakpoint = pendingBP;
            _breakpoint = bp;            
            _program = program;
            _state = state;
        }

        #endregion
        #region IDebugBoundBreakpoint2 Members

        /// <summary>
        /// Deletes the underlying breakpoint before Dispose clears _breakpoint, then marks the
        /// state deleted, so a second call returns E_BP_DELETED instead of dereferencing null.
        /// </summary>
        public int Delete()
        {
            int ret = VsDebugConstants.E_BP_DELETED;

            if (_state != (uint)enum_BP_STATE.BPS_DELETED)
            {
               _breakpoint.Delete();
                Dispose();
                _state = (uint)enum_BP_STATE.BPS_DELETED;
                ret = VsDebugConstants.S_OK;
            }
            return ret;
        }

        /// <summary>
        /// Any non-zero fEnable enables. The wrapped breakpoint is written only when its Enabled
        /// value differs, but _state is set either way; for example, Enable(1) on an already
        /// enabled breakpoint just returns S_OK with state BPS_ENABLED.
        /// </summary>
        public int Enable(int fEnable)
        {
            int result = VsDebugConstants.E_BP_DELETED;

            if (_state != (uint)enum_BP_STATE.BPS_DELETED)
            {
                bool newEnable = fEnable != 0;
                if (_breakpoint.Enabled != newEnable)
                {
                    _breakpoint.Enabled = newEnable;
                }
                _state = (uint)((fEnable != 0) ? enum_BP_STATE.BPS_ENABLED : enum_BP_STATE.BPS_DISABLED);
                result = VsDebugConstants.S_OK;
            }
            return result;
        }

        /// <summary>
        /// Creates a new resolution object on each call, from the request held by the pending
        /// breakpoint and this breakpoint's program.
        /// </summary>
        public int GetBreakpointResolution(out IDebugBreakpointResolution2 ppBPResolution)
        {

            ppBPResolution = null;
            int ret = VsDebugConstants.E_BP_DELETED;

            if (_state != (uint)enum_BP_STATE.BPS_DELETED)
            {
                IDebugBreakpointRequest2 req;
                _pendingBreakpoint.GetBreakpointRequest(out req);
                ppBPResolution = new VsDebugBreakpointResolution(_program, req);
                ret = VsDebugConstants.S_OK;
            }

	        return ret;
        }

        public int GetPendingBreakpoint(out IDebugPendingBreakpoint2 ppPendingBreakpoint)
        {
            ppPendingBreakpoint = null;
            int ret = VsDebugConstants.E_BP_DELETED;

            if (_state != (uint)enum_BP_STATE.BPS_DELETED)
            {
                ppPendingBreakpoint = _pendingBreakpoint;
                ret = VsDebugConstants.S_OK;
            }
	        return ret;
        }

        /// <summary>
        /// Writes into the first element of the caller's array and succeeds in every state,
        /// including after deletion.
        /// </summary>
        public int GetState(enum_BP_STATE[] pState)
        {
            pState[0] = (enum_BP_STATE)_state;
	        return VsDebugConstants.S_OK;
        }

        public int SetCondition(BP_CONDITION bpCondition)
        {
	        return VsDebugConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Reports zero hits along with E_NOTIMPL.
        /// </summary>
        public int GetHitCount(out uint pdwHitCount)
        {
            pdwHitCount = 0;
            return VsDebugConstants.E_NOTIMPL;
        }

        public int SetHitCount(uint dwHitCount)
        {
            return VsDebugConstants.E_NOTIMPL;
        }

        public int SetPassCount(BP_PASSCOUNT bpPassCount)
        {
	        return VsDebugConstants.E_NOTIMPL;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Drops the held references only; it does not delete the underlying breakpoint, which
        /// Delete does before calling this.
        /// </summary>
        public void Dispose()
        {
            _pendingBreakpoint = null;
            _breakpoint = null;
            _program = null;
        }

        #endregion
    }
  
}
