/*
 * Implements the COM IEnumFORMATETC over a collection of DataCacheEntry objects, reporting each
 * entry's FORMATETC. One enumerator serves as the cursor: Next and Skip advance it and Reset
 * rewinds it. Clone builds a fresh enumerator over the same collection.
 */
using System.Collections;
using Microsoft.VisualStudio.OLE.Interop;

namespace Microsoft.VisualStudio.Package {
    /// <summary>
    /// Enumerates the FORMATETC used by IDataObject to enumerate available formats
    /// </summary>
    internal class EnumFORMATETC : IEnumFORMATETC {
        private IEnumerable cache;
        /// <summary>
        /// Stored only so clones get the same value; Next does not filter entries by it.
        /// </summary>
        private DATADIR dir;
        private IEnumerator e;

        public EnumFORMATETC(DATADIR dir, IEnumerable cache) {
            this.cache = cache;
            this.dir = dir;
            this.e = cache.GetEnumerator();
        }

        #region IEnumFORMATETC Members

        void IEnumFORMATETC.Clone(out IEnumFORMATETC clone) {
            // The clone starts at the beginning of the collection, not at this enumerator's
            // current position.
            clone = new EnumFORMATETC(dir, cache);
        }

        int IEnumFORMATETC.Next(uint celt, FORMATETC[] format, uint[] fetched) {
            uint f = 0;
            for (int k = 0; k < celt; k++) {
                if (e.MoveNext()) {
                    // Each item must be a DataCacheEntry, or this cast throws
                    // InvalidCastException.
                    DataCacheEntry entry = (DataCacheEntry)e.Current;
                    f++;
                    // Entries beyond the end of format are still consumed and counted. For
                    // example, celt = 3 with only 2 entries left fills 2 slots, sets fetched to 2
                    // and returns S_FALSE.
                    if (format != null && format.Length > k) {
                        format[k] = entry.Format;
                    }
                } else {
                    // Stops with S_FALSE once the cache runs out, still telling how many were
                    // fetched.
                    if (fetched != null && fetched.Length > 0) {
                        fetched[0] = f;
                    }
                    return VSConstants.S_FALSE;
                }
            }
            if (fetched != null && fetched.Length > 0) {
                fetched[0] = f;
            }
            return VSConstants.S_OK;
        }

        int IEnumFORMATETC.Reset() {
            e.Reset();
            return VSConstants.S_OK;
        }

        int IEnumFORMATETC.Skip(uint celt) {
            for (uint k = 0; k < celt; k++) {
                // Skip returns S_OK even when the collection runs out first.
                e.MoveNext();
            }
            return VSConstants.S_OK;
        }

        #endregion
    }
}
