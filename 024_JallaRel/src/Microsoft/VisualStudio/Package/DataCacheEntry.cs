/*
 * Holds one cached data item: its FORMATETC, a global-memory handle stored as a long, and its
 * DATADIR. The entry frees the handle with Marshal.FreeHGlobal on Dispose or in the finalizer. The
 * free happens under a lock shared by all entries, and the field is then zeroed so the memory is
 * freed at most once.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;

namespace Microsoft.VisualStudio.Package {

    /// <summary>
    /// This class is the item save in the list of cache. Used by the DataCache class.
    /// </summary>
    internal sealed class DataCacheEntry : IDisposable {
        private FORMATETC format;
        /// <summary>
        /// Kept as a long and cast back to IntPtr only when the memory is freed.
        /// </summary>
        private long data; // pointer to IntPtr
        private DATADIR dataDir;
        private bool isDisposed;
        /// <summary>
        /// Static, so frees across all entries are serialized, not only repeated frees of one
        /// entry.
        /// </summary>
        private static volatile object Mutex = new object();

        internal FORMATETC Format {
            get { return format; }
        }

        internal long Data {
            get { return data; }
        }

        internal DATADIR DataDir {
            get { return dataDir; }
        }

        internal DataCacheEntry(FORMATETC fmt, IntPtr data, DATADIR dir) {
            this.format = fmt;
            this.data = (long)data;
            this.dataDir = dir;
        }

        /// <summary>
        /// Frees the memory when Dispose was never called; Dispose suppresses this to avoid doing
        /// the work twice.
        /// </summary>
        ~DataCacheEntry() {
            Dispose(false);
        }

        #region IDisposable Members

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private void Dispose(bool disposing) {
            if (!this.isDisposed) {
                // Lock the object for synchronization
                lock (Mutex) {
                    // A zero handle means nothing was passed in or it was already freed, so
                    // FreeHGlobal is skipped.
                    if (this.data != 0) {
                        Marshal.FreeHGlobal((IntPtr)this.data);
                        this.data = 0;
                    }
                    this.isDisposed = true;
                }
            }
        }
    }
}
