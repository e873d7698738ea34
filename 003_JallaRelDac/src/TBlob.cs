/*
 * Keeps binary or text content in a TCRBlobData piece store (FData) and adds string conversion,
 * stream and file copying, and a one-level undo. Text, stream and Assign traffic all become Read
 * and Write calls on FData, usually through a pinned managed array or an unmanaged buffer.
 * IsUnicode sets the byte layout: two bytes per character in UTF-16 when true, one byte per
 * character otherwise. It can only change while the blob is empty. When rollback is enabled, the
 * first changing call (Write, Clear, Truncate, AddCR, RemoveCR) copies FData into FRollback.
 * Commit then discards that copy and Cancel restores it, while UseRollback temporarily swaps it in
 * as FData.
 */
namespace JallaRel.Dac
{
    using System;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using JallaRel.Dac.Units;
    using System.ComponentModel;
    using Borland.Vcl;

    [TUnitName("JallaRel.Dac.MemData")]
    public partial class TBlob : TSharedObject
    {
        /// <summary>
        /// File modes that LoadFromFile and SaveToFile hand to TFileStream.
        /// </summary>
        private const ushort FileModeOpenRead = 0;
        private const ushort FileModeCreate = 65535;

        /// <summary>
        /// Live piece store that every read and write goes to; Cancel, SetData and UseRollback
        /// replace it.
        /// </summary>
        protected internal TCRBlobData FData;
        protected internal bool FIsUnicode;
        /// <summary>
        /// When true, the next changing call snapshots FData into FRollback if no snapshot exists
        /// yet.
        /// </summary>
        protected internal bool FNeedRollback;
        /// <summary>
        /// Snapshot taken before the first change after rollback was enabled; null when there is
        /// nothing to roll back to.
        /// </summary>
        protected internal TCRBlobData FRollback;
        /// <summary>
        /// Holds the live FData while UseRollback exposes the snapshot; non-null exactly while
        /// UseRollback reports true.
        /// </summary>
        protected internal TCRBlobData FStoredData;
        /// <summary>
        /// The constructor sets this marker and Dispose zeroes it; CheckValid throws unless it
        /// still holds the constructor's value, so Read, Write and AddCR fail on a disposed blob.
        /// </summary>
        public byte Test;

        [Browsable(false)]
        public uint Size
        {
            get
            {
                return this.GetSize();
            }
            // Goes straight to FData.SetSize; unlike Write, Clear and Truncate, this takes no
            // rollback snapshot.
            set
            {
                this.SetSize((uint)value);
            }
        }

        /// <summary>
        /// Returns the UTF-16 content when IsUnicode is set; otherwise the raw bytes are decoded
        /// with Encoding.Default.
        /// </summary>
        [Browsable(false)]
        public string AsString
        {
            get
            {
                var result = this.GetAsString();
                return result;
            }
            set
            {
                this.SetAsString((string)value);
            }
        }

        [Browsable(false)]
        public string AsWideString
        {
            get
            {
                var result = this.GetAsWideString();
                return result;
            }
            set
            {
                this.SetAsWideString((string)value);
            }
        }

        [Browsable(false)]
        public bool IsUnicode
        {
            get
            {
                return this.FIsUnicode;
            }
            // SetIsUnicode refuses the change once the blob holds any bytes.
            set
            {
                this.SetIsUnicode(value);
            }
        }

        [Browsable(false)]
        public uint PieceSize
        {
            get
            {
                return this.GetPieceSize();
            }
            set
            {
                this.SetPieceSize((uint)value);
            }
        }

        [Browsable(false)]
        public bool RollbackEnabled
        {
            get
            {
                return this.FNeedRollback;
            }
            // Turning this off leaves an existing snapshot in place; Commit and Cancel still act
            // on FRollback.
            set
            {
                this.FNeedRollback = value;
            }
        }

        protected internal virtual string GetAsString()
        {
            string result = default;
            if (this.FIsUnicode)
            {
                result = this.GetAsWideString();
            }
            else
            {
                // The byte array is sized to the whole blob and pinned so FData.Read can copy into
                // it through a raw pointer; a 5-byte blob gives a 5-element array.
                uint l = (uint)this.Size;
                byte[] arr = new byte[(int)l];
                IntPtr h = MemUtils.AllocGCHandle((System.Array)arr, true);
                IntPtr p = MemUtils.GetAddrOfPinnedObject(h);
                try
                {
                    this.Read((uint)0, (uint)0, (IntPtr)p);
                }
                finally
                {
                    MemUtils.FreeGCHandle((System.IntPtr)h);
                }

                // Decodes exactly Size bytes using the process default encoding.
                result = System.Text.Encoding.Default.GetString(arr, 0, (int)this.Size);
            }

            return result;
        }

        protected internal virtual void SetAsString(string Value)
        {
            IntPtr p;
            uint l;
            // Clearing first means an enabled rollback snapshots the old content before it is
            // replaced.
            this.Clear();
            if (this.FIsUnicode)
            {
                string buf = Value;
                p = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(buf);
                // UTF-16 needs two bytes per character, so "abc" is written as 6 bytes; a null
                // Value gives length 0.
                l = (uint)((long)(Value?.Length ?? 0) << 1);
            }
            else
            {
                p = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(Value);
                // Length is the character count, one byte per character, so "abc" is written as 3
                // bytes.
                l = (uint)(Value?.Length ?? 0);
            }

            try
            {
                this.Write((uint)0, (uint)l, (IntPtr)p);
            }
            finally
            {
                // The unmanaged copy is released whether or not Write throws.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
            }
        }

        protected internal virtual string GetAsWideString()
        {
            string result = default;
            if (this.FIsUnicode)
            {
                // Byte size halved gives the character count, so a 10-byte blob yields 5
                // characters.
                uint l = (uint)this.GetSize() >> 1;
                // Because result starts null, the steps below always produce a string of l spaces,
                // or an empty string when l is 0.
                if (result == null)
                {
                    result = string.Empty;
                }

                if ((int)l > (result?.Length ?? 0))
                {
                    result = result.PadRight((int)l);
                }
                else
                {
                    result = result.Substring(0, (int)l);
                }

                // The string is pinned so Read can fill its characters in place.
                IntPtr handle = MemUtils.AllocGCHandle(result, true);
                IntPtr p = MemUtils.GetAddrOfPinnedObject(handle);
                try
                {
                    this.Read(0, 0, p);
                }
                finally
                {
                    MemUtils.FreeGCHandle(handle);
                }
            }
            else
            {
                // In non-Unicode mode both text properties return the same decoded bytes.
                result = this.GetAsString();
            }

            return result;
        }

        protected internal virtual void SetAsWideString(string Value)
        {
            // The IsUnicode flag, not this setter, decides whether the text is stored as UTF-16 or
            // one byte per character.
            this.SetAsString((string)Value);
        }

        protected internal uint GetPieceSize()
        {
            return (uint)this.FData.FPieceSize;
        }

        protected internal void SetPieceSize(uint Value)
        {
            this.FData.FPieceSize = (uint)Value;
        }

        protected internal bool GetUseRollback()
        {
            return (null != this.FStoredData);
        }

        /// <summary>
        /// Turning on saves the live store in FStoredData, but only when a snapshot exists and no
        /// swap is already active, so a second call keeps the original live data. Turning off
        /// restores that store and clears FStoredData.
        /// </summary>
        protected internal void SetUseRollback(bool Value)
        {
            if (Value)
            {
                if (null == this.FStoredData && null != this.FRollback)
                {
                    this.FStoredData = this.FData;
                }

                this.FData = this.FRollback;
            }
            else
            {
                if (null != this.FStoredData)
                {
                    this.FData = this.FStoredData;
                }

                this.FStoredData = null;
            }
        }

        /// <summary>
        /// Overridable factory used by the constructor and SaveToRollback; as it is called from the
        /// constructor, an override runs before any derived constructor body.
        /// </summary>
        protected internal virtual TCRBlobData CreateBlobData()
        {
            return new TCRBlobData();
        }

        protected internal void CheckValid()
        {
            if (221 != this.Test)
            {
                throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SInvalidBlob));
            }
        }

        /// <summary>
        /// SaveToRollback needs rollback enabled and throws otherwise.
        /// </summary>
        protected internal void CheckCached()
        {
            if (false == this.FNeedRollback)
            {
                throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SBlobMustBeCached));
            }
        }

        /// <summary>
        /// Empty hook that Read, AddCR and RemoveCR call before touching the data.
        /// </summary>
        protected internal virtual void CheckValue()
        {
        }

        /// <summary>
        /// Copies the current store into a fresh one; later changes go only to FData, so Cancel can
        /// swap the copy back in.
        /// </summary>
        protected internal virtual void SaveToRollback()
        {
            this.CheckCached();
            this.FRollback = this.CreateBlobData();
            this.FData.CopyTo(this.FRollback);
        }

        protected internal virtual uint GetSize()
        {
            return this.FData.GetSize();
        }

        protected internal virtual void SetSize(uint Value)
        {
            this.FData.SetSize((uint)Value);
        }

        /// <summary>
        /// Does nothing when the value is unchanged; with bytes already stored, DataError is
        /// called, since existing bytes would otherwise be reinterpreted under the other layout.
        /// </summary>
        protected internal virtual void SetIsUnicode(bool Value)
        {
            if (Value != this.IsUnicode)
            {
                if (this.Size > 0)
                {
                    MemData.DataError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotChangeIsUnicode));
                }

                this.FIsUnicode = Value;
            }
        }

        /// <summary>
        /// Intended for Unicode blobs only; debug builds assert this before delegating to FData.
        /// </summary>
        protected internal int TranslatePosition(int Position)
        {
            if (false == this.FIsUnicode)
            {
                System.Diagnostics.Debug.Assert(this.FIsUnicode == true);
            }

            int result = (int)this.FData.TranslatePosition((int)Position);
            return result;
        }

        /// <summary>
        /// Same Unicode-only precondition as TranslatePosition.
        /// </summary>
        protected internal virtual int GetSizeAnsi()
        {
            if (false == this.FIsUnicode)
            {
                System.Diagnostics.Debug.Assert(this.FIsUnicode == true);
            }

            int result = (int)this.FData.GetSizeAnsi();
            return result;
        }

        protected internal bool UseRollback
        {
            get
            {
                return this.GetUseRollback();
            }
            set
            {
                this.SetUseRollback(value);
            }
        }

        /// <summary>
        /// The marker is set before CreateBlobData runs, so CheckValid already passes during
        /// construction.
        /// </summary>
        public TBlob([DefaultParameterValue(false)]bool IsUnicode)
        {
            this.FIsUnicode = IsUnicode;
            this.Test = 221;
            this.FData = this.CreateBlobData();
        }

        public override void Dispose()
        {
            // The Disposed_ guard turns repeated calls into no-ops; CheckValid runs first, and
            // zeroing the marker then makes later Read and Write calls throw.
            if (this.Disposed_ == false)
            {
                this.CheckValid();
                this.Test = 0;
                this.FData.Free();
                this.FRollback?.Free();
                base.Dispose();
                this.Disposed_ = true;
            }
        }

        public virtual void FreeBlob()
        {
        }

        /// <summary>
        /// Self is not used; the piece is allocated through TCRBlobData in instance mode.
        /// </summary>
        [TMethod(4)]
        public static void AllocPiece(TBlob.BlobMetaclass Self, ref PPieceHeader Piece, uint Size)
        {
            TCRBlobData.AllocPiece(TCRBlobData.AllocMode.Instance, ref Piece, (uint)Size);
        }

        /// <summary>
        /// These piece operations delegate straight to FData with no CheckValid and no rollback
        /// snapshot.
        /// </summary>
        public void ReallocPiece(ref PPieceHeader Piece, uint Size)
        {
            this.FData.ReallocPiece(ref Piece, (uint)Size);
        }

        public void FreePiece(PPieceHeader Piece)
        {
            this.FData.FreePiece((PPieceHeader)Piece);
        }

        public void AppendPiece(PPieceHeader Piece)
        {
            this.FData.AppendPiece((PPieceHeader)Piece);
        }

        public void DeletePiece(PPieceHeader Piece)
        {
            this.FData.DeletePiece((PPieceHeader)Piece);
        }

        public void CompressPiece(ref PPieceHeader Piece)
        {
            this.FData.CompressPiece(ref Piece);
        }

        /// <summary>
        /// Returns the head of FData's piece list.
        /// </summary>
        public PPieceHeader FirstPiece()
        {
            return this.FData.FFirstPiece;
        }

        /// <summary>
        /// Returns the number of bytes actually copied; Assign stops when this reaches 0.
        /// </summary>
        public virtual uint Read(uint Position, uint Count, IntPtr Dest)
        {
            this.CheckValid();
            this.CheckValue();
            uint result = (uint)this.FData.Read((uint)Position, (uint)Count, (IntPtr)Dest);
            return result;
        }

        public virtual void Write(uint Position, uint Count, IntPtr Source)
        {
            this.CheckValid();
            // The snapshot has to be taken before the write so Cancel can restore the earlier
            // content.
            if (this.FNeedRollback && null == this.FRollback)
            {
                this.SaveToRollback();
            }

            this.FData.Write((uint)Position, (uint)Count, (IntPtr)Source);
        }

        public virtual void Clear()
        {
            if (this.FNeedRollback && null == this.FRollback)
            {
                this.SaveToRollback();
            }

            // Clears without calling CheckValid.
            this.FData.Clear();
        }

        public virtual void Truncate(uint NewSize)
        {
            if (this.FNeedRollback && null == this.FRollback)
            {
                this.SaveToRollback();
            }

            this.FData.Truncate((uint)NewSize);
        }

        /// <summary>
        /// Compress and Defrag rearrange FData without taking a rollback snapshot.
        /// </summary>
        public void Compress()
        {
            this.FData.Compress();
        }

        public virtual void Defrag()
        {
            this.FData.Defrag();
        }

        public void AddCR()
        {
            this.CheckValid();
            this.CheckValue();
            if (this.FNeedRollback && null == this.FRollback)
            {
                this.SaveToRollback();
            }

            // In Unicode mode the UTF-16 variant is used, otherwise the single-byte variant.
            if (this.FIsUnicode)
            {
                this.FData.AddCRUnicode();
            }
            else
            {
                this.FData.AddCRString();
            }
        }

        public void RemoveCR()
        {
            this.CheckValid();
            this.CheckValue();
            if (this.FNeedRollback && null == this.FRollback)
            {
                this.SaveToRollback();
            }

            if (this.FIsUnicode)
            {
                this.FData.RemoveCRUnicode();
            }
            else
            {
                this.FData.RemoveCRString();
            }
        }

        /// <summary>
        /// Clears first, then copies the stream in chunks of PieceSize through one pinned array
        /// reused for each chunk. For example, 10000 bytes with a PieceSize of 4096 are written as
        /// 4096, 4096 and 1808 bytes at positions 0, 4096 and 8192.
        /// </summary>
        public virtual void LoadFromStream(TStream Stream)
        {
            this.Clear();
            uint position;
            IntPtr src;
            uint ps;
            uint lsize = (uint)Stream.Size;
            byte[] arr = default;
            if (0 != lsize)
            {
                // Seeking to the start loads the whole stream regardless of its current position.
                Stream.Seek(0, TSeekOrigin.soBeginning);
                position = 0;
                arr = new byte[(int)this.PieceSize];
                IntPtr h = MemUtils.AllocGCHandle((System.Array)arr, true);
                src = MemUtils.GetAddrOfPinnedObject(h);
                try
                {
                    if (lsize > 0)
                    {
                        do
                        {
                            if (lsize > this.PieceSize)
                            {
                                ps = this.PieceSize;
                            }
                            else
                            {
                                ps = lsize;
                            }

                            Stream.Read(ref arr, (int)ps);
                            this.Write(position, ps, src);
                            position += ps;
                            lsize -= ps;
                        }
                        while (lsize > 0);
                    }
                }
                finally
                {
                    MemUtils.FreeGCHandle(h);
                }
            }
        }

        /// <summary>
        /// Mirrors LoadFromStream: reads PieceSize chunks from the blob into one pinned array and
        /// writes each chunk to the stream.
        /// </summary>
        public virtual void SaveToStream(TStream Stream)
        {
            // Emptying the target first means no stale bytes remain past the blob's length.
            Stream.Size = (long)0;
            uint position;
            IntPtr dest;
            uint ps;
            uint lsize = (uint)this.GetSize();
            byte[] arr = default;
            if (0 != lsize)
            {
                position = 0;
                arr = new byte[(int)this.PieceSize];
                IntPtr h = MemUtils.AllocGCHandle((System.Array)arr, true);
                dest = MemUtils.GetAddrOfPinnedObject(h);
                try
                {
                    if (lsize > 0)
                    {
                        do
                        {
                            if (lsize > this.PieceSize)
                            {
                                ps = this.PieceSize;
                            }
                            else
                            {
                                ps = lsize;
                            }

                            this.Read(position, ps, dest);
                            Stream.Write(arr, (int)ps);
                            position += ps;
                            lsize -= ps;
                        }
                        while (lsize > 0);
                    }
                }
                finally
                {
                    MemUtils.FreeGCHandle(h);
                }
            }
        }

        public void LoadFromFile([In]string FileName)
        {
            // The stream is freed even if loading throws.
            TStream S = new TFileStream(FileName, FileModeOpenRead);
            try
            {
                this.LoadFromStream(S);
            }
            finally
            {
                S.Free();
            }
        }

        public void SaveToFile([In]string FileName)
        {
            TStream S = new TFileStream(FileName, FileModeCreate);
            try
            {
                this.SaveToStream(S);
            }
            finally
            {
                S.Free();
            }
        }

        /// <summary>
        /// Copies raw bytes through a 64 KiB unmanaged buffer until Source.Read returns 0. For
        /// example, 150000 bytes arrive as 65536, 65536 and 18928, then a 0 ends the loop.
        /// IsUnicode is not copied, and Clear lets an enabled rollback snapshot the old content.
        /// </summary>
        public void Assign(TBlob Source)
        {
            uint l;
            uint position = 0;
            IntPtr buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(65536);
            try
            {
                this.Clear();
                do
                {
                    l = Source.Read(position, 65536, buf);
                    if (l > 0)
                    {
                        this.Write(position, l, buf);
                        position += l;
                    }
                }
                while (l != 0);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buf);
            }
        }

        /// <summary>
        /// Replaces the live store with Value, frees the old one and calls AddRef on the new one;
        /// passing the current store does nothing. Debug builds assert that UseRollback is off and
        /// that Value is not null.
        /// </summary>
        public void SetData(TCRBlobData Value)
        {
            if (!object.Equals(Value, this.FData))
            {
                if (this.UseRollback)
                {
                    System.Diagnostics.Debug.Assert(!(this.UseRollback == true), "Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\MemData.pas", 8859);
                }

                if (null == (object)Value)
                {
                    System.Diagnostics.Debug.Assert(Value != null, "Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\MemData.pas", 8860);
                }

                this.FData.Free();
                this.FData = (TCRBlobData)Value;
                Value.AddRef();
            }
        }

        /// <summary>
        /// The snapshot is taken lazily, at the next changing call.
        /// </summary>
        public void EnableRollback()
        {
            this.FNeedRollback = true;
        }

        /// <summary>
        /// Keeps the current data and drops the snapshot; with rollback still enabled, the next
        /// change takes a fresh snapshot.
        /// </summary>
        public virtual void Commit()
        {
            if (null != this.FRollback)
            {
                this.FRollback.Free();
                this.FRollback = null;
            }
        }

        /// <summary>
        /// Frees the changed store and makes the snapshot live again; does nothing when no snapshot
        /// exists.
        /// </summary>
        public virtual void Cancel()
        {
            if (null != this.FRollback)
            {
                this.FData.Free();
                this.FData = this.FRollback;
                this.FRollback = null;
            }
        }

        public bool CanRollback()
        {
            return null != this.FRollback;
        }

        /// <summary>
        /// Forces the Units.MemData class constructor to run before TBlob is first used.
        /// </summary>
        static TBlob()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.MemData).TypeHandle);
        }
    }
}
