using System.Collections;
using Microsoft.VisualStudio.OLE.Interop;

namespace Microsoft.VisualStudio.Package {
    /// <summary>
    /// Enumerate the STATDATA that is used for enumerating connection points.
    /// </summary>
    internal class EnumSTATDATA : IEnumSTATDATA {
        private IEnumerable i;
        private IEnumerator e;

        public EnumSTATDATA(IEnumerable i) {
            this.i = i;
            this.e = i.GetEnumerator();
        }

        #region IEnumSTATDATA Members

        void IEnumSTATDATA.Clone(out IEnumSTATDATA clone) {
            // The clone starts over from the beginning of the sequence, not from the current
            // position.
            clone = new EnumSTATDATA(i);
        }

        /// <summary>
        /// Returns S_FALSE when fewer than celt items remain, and fetched counts every item
        /// consumed, including those that did not fit in d.
        /// </summary>
        int IEnumSTATDATA.Next(uint celt, STATDATA[] d, out uint fetched) {
            uint f = 0;
            for (uint k = 0; k < celt; k++) {
                if (e.MoveNext()) {
                    STATDATA data = (STATDATA)e.Current;
                    f++;
                    if (d != null && d.Length > k) {
                        d[k] = data;
                    }
                }
            }
            fetched = f;
            return f == celt ? VSConstants.S_OK : VSConstants.S_FALSE;
        }

        int IEnumSTATDATA.Reset() {
            e.Reset();
            return VSConstants.S_OK;
        }

        int IEnumSTATDATA.Skip(uint celt) {
            for (uint k = 0; k < celt; k++) {
                e.MoveNext();
            }
            return VSConstants.S_OK;
        }

        #endregion
    }
}
