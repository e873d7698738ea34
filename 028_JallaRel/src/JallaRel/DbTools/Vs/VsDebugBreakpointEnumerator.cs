/*
 * Enumerates a shared ArrayList of breakpoints as either bound or error breakpoints, with one
 * cursor, _current, used by both interfaces and by Skip and Reset. Clone returns a new enumerator
 * over the same list, not a copy, with its cursor at the start.
 */
using System;
using System.Collections;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio;

namespace JallaRel.DbTools.Vs
{
    public class VsDebugBreakpointEnumerator : IEnumDebugBoundBreakpoints2, IEnumDebugErrorBreakpoints2, IDisposable
    {
        #region Fields
        ArrayList _breakpoints;
        uint _current;
        #endregion 
        #region Constructors
        public VsDebugBreakpointEnumerator(ArrayList breakpoints)
        {
            this._breakpoints = breakpoints;
        }
        #endregion 

        #region IEnumDebugBoundBreakpoints2 Members

        int IEnumDebugBoundBreakpoints2.Clone(out IEnumDebugBoundBreakpoints2 ppEnum)
        {
            ppEnum = new VsDebugBreakpointEnumerator(_breakpoints);
            return VsDebugConstants.S_OK;
        }

        /// <summary>
        /// Returns E_FAIL when the cursor is already at the end; otherwise copies up to celt items
        /// and advances. For example, with five items and the cursor at 3, Next(4) fills two slots,
        /// leaves the cursor at 5 and returns S_FALSE; the following call returns E_FAIL. Items
        /// that do not implement the interface are stored as null but still counted.
        /// </summary>
        int IEnumDebugBoundBreakpoints2.Next(uint celt, IDebugBoundBreakpoint2[] rgelt, ref uint pceltFetched)
        {
            pceltFetched = 0;
            if (_current >= (uint)_breakpoints.Count)
            {
                return VSConstants.E_FAIL;
            }

            uint i = 0;
            while (i < celt && _current < _breakpoints.Count)
            {
                rgelt[i] = _breakpoints[(int)_current] as IDebugBoundBreakpoint2;
                pceltFetched += 1;
                i++;
                _current += 1;
            }
            if (pceltFetched != celt)
            {
                return VsDebugConstants.S_FALSE;
            }
            return VsDebugConstants.S_OK;
        }

        #endregion


        #region IEnumDebugErrorBreakpoints2 Members

        int IEnumDebugErrorBreakpoints2.Clone(out IEnumDebugErrorBreakpoints2 ppEnum)
        {
            ppEnum = new VsDebugBreakpointEnumerator(_breakpoints);
            return VsDebugConstants.S_OK;
        }

        /// <summary>
        /// Same walk as the bound-breakpoint Next, casting each item to IDebugErrorBreakpoint2.
        /// </summary>
        int IEnumDebugErrorBreakpoints2.Next(uint celt, IDebugErrorBreakpoint2[] rgelt, ref uint pceltFetched)
        {
            pceltFetched = 0;
            if (_current >= (uint)_breakpoints.Count)
            {
                return VSConstants.E_FAIL;
            }

            uint i = 0;
            while (i < celt && _current < _breakpoints.Count)
            {
                rgelt[i] = _breakpoints[(int)_current] as IDebugErrorBreakpoint2;
                pceltFetched += 1;
                i++;
                _current += 1;
            }
            if (pceltFetched != celt)
            {
                return VsDebugConstants.S_FALSE;
            }
            return VsDebugConstants.S_OK;

        }

        #endregion

        #region IEnumBreakpoints2 Members

        /// <summary>
        /// Counts the whole list, regardless of the cursor position.
        /// </summary>
        public int GetCount(out uint pcelt)
        {
            pcelt = (uint)_breakpoints.Count;
            return VsDebugConstants.S_OK;
        }

        public int Reset()
        {
            _current = 0;
            return VsDebugConstants.S_OK;
        }

        /// <summary>
        /// Moves the cursor celt places and clamps it to Count. With five items and the cursor at
        /// 2, Skip(10) leaves it at 5 and returns S_FALSE, while Skip(2) leaves it at 4 and returns
        /// S_OK.
        /// </summary>
        public int Skip(uint celt)
        {
            if (_current >= (uint)_breakpoints.Count)
            {
                return VSConstants.E_FAIL;
            }

            _current += celt;
            if (_current >= (uint)_breakpoints.Count)
            {
                _current = (uint)_breakpoints.Count;
                return VsDebugConstants.S_FALSE;
            }
            return VsDebugConstants.S_OK;
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            _breakpoints = null;
        }



        #endregion
    }
}
