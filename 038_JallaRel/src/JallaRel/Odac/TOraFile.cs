/*
 * Wraps a server-side file locator whose directory and file name are read and written through OCI.
 * The FileDir and FileName properties call the getters and setters, and each setter writes both
 * parts together. It inherits the locator cell, session checks and buffered data from TOraLob. It
 * adds a rollback scheme: EnableRollback arms it, the first name change saves the old directory
 * and name, Commit discards that snapshot, and Cancel restores it and reloads or invalidates the
 * data. Reading file contents needs the file opened and closed around ReadLob, as CheckValue and
 * Refresh do.
 */
namespace JallaRel.Odac
{
    using Borland.Delphi;
    using JallaRel.Dac;
    using JallaRel.Dac.Units;
    using JallaRel.Odac.Units;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TOraFile : TOraLob
    {
        /// <summary>
        /// Set by EnableRollback; while true and CanRollback is false, the next name change saves
        /// the current directory and name before applying the change.
        /// </summary>
        internal bool FNeedRollback;
        internal string FRollbackFileDir;
        internal string FRollbackFileName;
        /// <summary>
        /// True once a snapshot is held. This keeps later changes from overwriting it, so Cancel
        /// returns to the state before the first change.
        /// </summary>
        protected internal bool CanRollback;

        static TOraFile() => RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);

        public TOraFile(IntPtr ASvcCtx) : base(ASvcCtx)
        {
        }

        /// <summary>
        /// Returns an empty string when the locator is unallocated or uninitialized, without
        /// calling OCI.
        /// </summary>
        internal string GetFileDir()
        {
            string Value = default(string);
            if ((base.hLobLocator != IntPtr.Zero) && IsInit())
            {
                // Buffer capacity in bytes, passed in and overwritten by OCI with the actual
                // length.
                ushort length = 50;
                IntPtr lengthPtr = MemUtils.OrdinalToPtr(ref length);
                IntPtr p = MemUtils.AllocString(ref Value, length);
                try
                {
                    OraCall.Check(OraCall.OCILobFileGetName(base.hOCIEnv, OraCall.hOCIError, base.hLobLocator, p, lengthPtr, IntPtr.Zero, IntPtr.Zero), IntPtr.Zero);
                }
                finally
                {
                    MemUtils.PtrToOrdinal(lengthPtr, ref length);
                    // The setters pass length 1 for an empty value, so a single zero byte is
                    // mapped back to an empty string.
                    if ((length == 1) && (Marshal.ReadByte(p) == 0))
                    {
                        length = 0;
                    }
                    // Converts only the first length bytes as ANSI text, so no trailing terminator or
                    // buffer padding is included.
                    Value = Marshal.PtrToStringAnsi(p, length);
                    MemUtils.FreeString(p);
                }
            }
            else
            {
                Value = "";
            }
            return Value;
        }

        /// <summary>
        /// OCI sets directory and name in one call, so the current FileName is read and passed back
        /// unchanged with the new directory.
        /// </summary>
        internal void SetFileDir(string Value)
        {
            ushort dirLength;
            ushort nameLength;
            this.CheckAlloc();
            // Saves the pre-change directory and name only on the first change after
            // EnableRollback.
            if (this.FNeedRollback && !this.CanRollback)
            {
                this.SaveToRollback();
            }
            // The directory is upper-cased before it is stored; SetFileName does not do this to
            // the name.
            Value = MemUtils.AnsiUpperCase(Value);
            // An empty or null value is sent with length 1 instead of 0.
            if (string.IsNullOrEmpty(Value))
            {
                dirLength = 1;
            }
            else
            {
                dirLength = (Value != null) ? ((ushort) Value.Length) : ((ushort) 0);
            }
            string fileName = this.FileName;
            if (string.IsNullOrEmpty(fileName))
            {
                nameLength = 1;
            }
            else
            {
                nameLength = (fileName != null) ? ((ushort) fileName.Length) : ((ushort) 0);
            }
            OraCall.Check(OraCall.OCILobFileSetName(this.hOCIEnv, OraCall.hOCIError, this.phLobLocator, Value, dirLength, fileName, nameLength), IntPtr.Zero);
        }

        internal string GetFileName()
        {
            string Value = default(string);
            if ((base.hLobLocator != IntPtr.Zero) && IsInit())
            {
                ushort length = 50;
                IntPtr lengthPtr = MemUtils.OrdinalToPtr(ref length);
                IntPtr p = MemUtils.AllocString(ref Value, length);
                try
                {
                    OraCall.Check(OraCall.OCILobFileGetName(base.hOCIEnv, OraCall.hOCIError, base.hLobLocator, IntPtr.Zero, IntPtr.Zero, p, lengthPtr), IntPtr.Zero);
                }
                finally
                {
                    MemUtils.PtrToOrdinal(lengthPtr, ref length);
                    if ((length == 1) && (Marshal.ReadByte(p) == 0))
                    {
                        length = 0;
                    }
                    Value = Marshal.PtrToStringAnsi(p, length);
                    MemUtils.FreeString(p);
                }
            }
            else
            {
                Value = "";
            }
            return Value;
        }

        /// <summary>
        /// Mirrors SetFileDir: the new name is sent together with the current FileDir, read back
        /// from the locator.
        /// </summary>
        internal void SetFileName(string Value)
        {
            ushort nameLength;
            ushort dirLength;
            this.CheckAlloc();
            if (this.FNeedRollback && !this.CanRollback)
            {
                this.SaveToRollback();
            }
            if (string.IsNullOrEmpty(Value))
            {
                nameLength = 1;
            }
            else
            {
                nameLength = (Value != null) ? ((ushort) Value.Length) : ((ushort) 0);
            }
            string fileDir = this.FileDir;
            if (string.IsNullOrEmpty(fileDir))
            {
                dirLength = 1;
            }
            else
            {
                dirLength = (fileDir != null) ? ((ushort) fileDir.Length) : ((ushort) 0);
            }
            OraCall.Check(OraCall.OCILobFileSetName(this.hOCIEnv, OraCall.hOCIError, this.phLobLocator, fileDir, dirLength, Value, nameLength), IntPtr.Zero);
        }

        /// <summary>
        /// Reads the contents only when a read is pending and the file exists. The file is opened
        /// for the read and closed in finally, even if ReadLob throws.
        /// </summary>
        protected override void CheckValue()
        {
            if (this.FNeedReadLob && this.Exists())
            {
                this.Open();
                try
                {
                    this.ReadLob();
                }
                finally
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// File contents are counted in single bytes, so GetSize multiplies the server length by 1.
        /// </summary>
        protected internal override byte CharSize() => 1;

        protected override void SaveToRollback()
        {
            this.FRollbackFileDir = this.GetFileDir();
            this.FRollbackFileName = this.GetFileName();
            this.CanRollback = true;
        }

        /// <summary>
        /// Guarded by Disposed_, so repeated calls do nothing. The base Destroy frees the locator
        /// and its cell.
        /// </summary>
        public override void Destroy()
        {
            if (!base.Disposed_)
            {
                base.Destroy();
                base.Disposed_ = true;
            }
        }

        /// <summary>
        /// Same as the base AllocLob but with a different descriptor type code. FreeBlob below
        /// frees with the same code.
        /// </summary>
        public override void AllocLob()
        {
            if (base.hLobLocator == IntPtr.Zero)
            {
                IntPtr ptr;
                if (!OraCall.OCIInited)
                {
                    OraClasses.OCIInit();
                }
                ptr = base.hLobLocator;
                OraCall.Check(OraCall.OCIDescriptorAlloc(this.hOCIEnv, ref ptr, 0x38, 0, IntPtr.Zero), IntPtr.Zero);
                base.hLobLocator = ptr;
                base.FNativeHandle = true;
            }
        }

        /// <summary>
        /// Unlike the base version, it has no temporary-LOB handling. A descriptor is freed only if
        /// this object allocated it; an adopted handle is just forgotten.
        /// </summary>
        public override void FreeBlob()
        {
            if (base.hLobLocator != IntPtr.Zero)
            {
                if (base.FNativeHandle)
                {
                    OraCall.Check(OraCall.OCIDescriptorFree(base.hLobLocator, 0x38), IntPtr.Zero);
                }
                base.hLobLocator = IntPtr.Zero;
                base.FNativeHandle = false;
            }
        }

        public void Open()
        {
            this.CheckAlloc();
            this.CheckSession();
            if (this.IsInit())
            {
                OraCall.Check(OraCall.OCILobFileOpen(this.FSvcCtx, OraCall.hOCIError, base.hLobLocator, 1), IntPtr.Zero);
            }
        }

        public void Close()
        {
            this.CheckAlloc();
            this.CheckSession();
            if (this.IsInit())
            {
                OraCall.Check(OraCall.OCILobFileClose(this.FSvcCtx, OraCall.hOCIError, base.hLobLocator), IntPtr.Zero);
            }
        }

        public void EnableRollback()
        {
            this.FNeedRollback = true;
        }

        public override void Commit()
        {
            this.CanRollback = false;
            this.FNeedRollback = false;
        }

        /// <summary>
        /// Example: after EnableRollback, changing FileName from A to B saves A and the directory
        /// D. Cancel sets FileName back to A, then FileDir back to D. CanRollback is already true,
        /// so these setters take no new snapshot.
        /// </summary>
        public override void Cancel()
        {
            if (this.CanRollback)
            {
                this.FileName = this.FRollbackFileName;
                this.FileDir = this.FRollbackFileDir;
                if (this.Cached)
                {
                    this.Refresh();
                }
                else
                {
                    this.Clear();
                    this.FNeedReadLob = true;
                }
            }
            this.CanRollback = false;
            this.FNeedRollback = false;
        }

        /// <summary>
        /// Discards the buffered data and, if the file exists, reloads it between Open and Close.
        /// </summary>
        public void Refresh()
        {
            this.CheckAlloc();
            this.CheckSession();
            base.FData.Clear();
            if (this.Exists())
            {
                this.Open();
                try
                {
                    this.ReadLob();
                }
                finally
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Returns false when there is no initialized locator, without needing a session.
        /// </summary>
        public bool IsOpen()
        {
            bool flag = false;
            int num = 0;
            if ((base.hLobLocator != IntPtr.Zero) && this.IsInit())
            {
                this.CheckSession();
                OraCall.Check(OraCall.OCILobFileIsOpen(this.FSvcCtx, OraCall.hOCIError, base.hLobLocator, ref num), IntPtr.Zero);
                flag = num != 0;
            }
            return flag;
        }

        public bool Exists()
        {
            int status;
            bool result = false;
            int fileExists = 0;
            if ((base.hLobLocator != IntPtr.Zero) && this.IsInit())
            {
                this.CheckSession();
                if (!string.IsNullOrEmpty(this.FileName))
                {
                    status = OraCall.OCILobFileExists(this.FSvcCtx, OraCall.hOCIError, base.hLobLocator, ref fileExists);
                    // Any status other than success is inspected. Error 22285 is tolerated and
                    // leaves the result false; any other error is raised.
                    if (status == OraCall.OCI_SUCCESS)
                    {
                        result = fileExists != 0;
                    }
                    else if (OraCall.GetOraError(status, IntPtr.Zero) != 22285)
                    {
                        OraCall.OraError(status, IntPtr.Zero);
                    }
                }
            }
            return result;
        }

        [Browsable(false)]
        public string FileDir
        {
            get
            {
                string str = this.GetFileDir();
                return str;
            }
            set
            {
                this.SetFileDir(value);
            }
        }

        [Browsable(false)]
        public string FileName
        {
            get
            {
                string str = this.GetFileName();
                return str;
            }
            set
            {
                this.SetFileName(value);
            }
        }
    }
}
