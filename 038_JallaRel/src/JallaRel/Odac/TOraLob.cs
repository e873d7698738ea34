/*
 * Holds one LOB locator in an unmanaged cell, together with the service context and environment it
 * is used with. It adds server reads to the buffered blob it derives from. With Cached true, data
 * lives in the inherited buffer and is filled lazily by ReadLob when FNeedReadLob is set. With
 * Cached false, Read fetches directly from the server. The locator is allocated on demand or
 * adopted from outside, and FNativeHandle records whether this object must free it. FreeBlob also
 * frees server temporaries this object created. Destroy releases the locator and then the cell
 * itself.
 */
namespace JallaRel.Odac
{
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using JallaRel.Dac;
    using JallaRel.Odac.Units;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TOraLob : TCompressedBlob
    {
        /// <summary>
        /// Cleared whenever the service context is set directly; only SetConnection keeps it.
        /// CreateTemporary needs it for national LOBs.
        /// </summary>
        internal TOCIConnection FConnection;
        internal IntPtr FSvcCtx;
        /// <summary>
        /// Address of an unmanaged pointer-sized cell that holds the locator handle. OCI calls that
        /// take a pointer to the handle use it, and its address stays fixed while the handle inside
        /// changes.
        /// </summary>
        internal IntPtr phLobLocator;
        internal IntPtr hOCIEnv;
        /// <summary>
        /// True when this object allocated the descriptor or took ownership of it, so FreeBlob must
        /// release it.
        /// </summary>
        internal bool FNativeHandle;
        internal bool FCached;
        /// <summary>
        /// Zero means not yet known; CheckCharSetForm then queries it from the locator and caches
        /// it.
        /// </summary>
        internal int FCharsetForm;
        internal TLobType FLobType;
        internal byte FCharLength;
        internal bool FIsTemporary;
        /// <summary>
        /// Set when the buffer does not hold the server value yet; CheckValue and GetSize trigger
        /// ReadLob while it is set.
        /// </summary>
        protected internal bool FNeedReadLob;

        static TOraLob() => RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);

        /// <summary>
        /// Allocates the handle cell and writes zero into it, so hLobLocator starts as "not
        /// allocated". Setting OCISvcCtx also derives hOCIEnv.
        /// </summary>
        public unsafe TOraLob(IntPtr ASvcCtx) : base(false)
        {
            this.phLobLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
            Marshal.WriteIntPtr(this.phLobLocator, IntPtr.Zero);
            this.OCISvcCtx = ASvcCtx;
            this.FCached = true;
            this.FCharsetForm = 0;
        }

        /// <summary>
        /// Allocates a descriptor on first access, so the getter never returns zero on success.
        /// </summary>
        internal IntPtr GetOCILobLocator()
        {
            if (this.hLobLocator == IntPtr.Zero)
            {
                this.AllocLob();
            }
            return this.hLobLocator;
        }

        internal IntPtr GethOCILobLocator() => 
            Marshal.ReadIntPtr(this.phLobLocator);

        internal void SethOCILobLocator(IntPtr Value)
        {
            Marshal.WriteIntPtr(this.phLobLocator, Value);
        }

        /// <summary>
        /// Frees any locator this object owns, then adopts the given handle as not owned. For a
        /// zero value the flags stay as FreeBlob left them.
        /// </summary>
        internal void SetOCILobLocator(IntPtr Value)
        {
            this.FreeLob();
            this.hLobLocator = Value;
            if (this.hLobLocator != IntPtr.Zero)
            {
                this.FNativeHandle = false;
            }
        }

        /// <summary>
        /// Forces allocation, then returns the cell address, not the handle.
        /// </summary>
        internal IntPtr GetOCILobLocatorPtr()
        {
            if (this.hLobLocator == IntPtr.Zero)
            {
                this.AllocLob();
            }
            IntPtr phLobLocator = this.phLobLocator;
            return phLobLocator;
        }

        /// <summary>
        /// Turning caching off while buffered data exists drops the buffer and marks a pending
        /// read. Turning it on keeps any data.
        /// </summary>
        internal void SetCached([In] bool Value)
        {
            if (this.FCached != Value)
            {
                if (!Value && ((IntPtr) base.FirstPiece() != IntPtr.Zero))
                {
                    base.FData.Clear();
                    this.FNeedReadLob = true;
                }
                this.FCached = Value;
            }
        }

        /// <summary>
        /// Clears FConnection, so a context set this way has no connection for CreateTemporary's
        /// national path.
        /// </summary>
        internal void SetOCISvcCtx([In] IntPtr Value)
        {
            this.FConnection = null;
            this.FSvcCtx = Value;
            if (this.FSvcCtx != IntPtr.Zero)
            {
                this.hOCIEnv = ChangeDescriptor.Ptr(this.FSvcCtx, 3, 5);
            }
        }

        /// <summary>
        /// Sets the context first and the connection after, because SetOCISvcCtx nulls FConnection.
        /// </summary>
        internal void SetConnection([In] TOCIConnection Value)
        {
            if (Value != null)
            {
                this.SetOCISvcCtx(Value.hSvcCtx);
            }
            this.FConnection = Value;
        }

        /// <summary>
        /// Creates a national temporary CLOB by running a PL/SQL block whose bind parameter is
        /// marked national. A helper TOraLob with no context receives the locator from the command.
        /// </summary>
        private static void CreateNationalTemporary([In] TOraLob Self)
        {
            TOCICommand Command = new TOCICommand();
            try
            {
                Command.SetConnection(Self.FConnection);
                Command.SetProp(5, false);
                Command.SetSQL("begin dbms_lob.createtemporary(:TempClob, False); end;");
                TOraParamDesc desc = (TOraParamDesc) Command.Params.get_Items(0);
                desc.SetDataType(0x67);
                desc.SetParamType(TParamDirection.pdInput);
                desc.SetNational(true);
                TOraLob ldval = new TOraLob(IntPtr.Zero);
                desc.SetObject(ldval);
                ldval.Release();
                Command.Execute(1);
                // Adopting through the OCILobLocator setter frees Self's old locator and marks the
                // handle as not owned. Ownership is then moved: the helper gives it up and Self
                // takes it, so the descriptor is freed exactly once.
                Self.OCILobLocator = ldval.hLobLocator;
                ldval.FNativeHandle = false;
                Self.FNativeHandle = true;
            }
            finally
            {
                Command.Free();
            }
        }

        internal IntPtr hLobLocator
        {
            get
            {
                IntPtr ptrval = this.GethOCILobLocator();
                return ptrval;
            }
            set
            {
                this.SethOCILobLocator(value);
            }
        }

        protected override void CheckValue()
        {
            if (this.FNeedReadLob)
            {
                this.ReadLob();
            }
        }

        /// <summary>
        /// A pending read normally gives the size without loading data: the server length times
        /// CharSize, e.g. 100 characters with Unicode gives 200 bytes. With FCharLength above 1 and
        /// no Unicode, CharSize would give 1, so the data is read and the buffer size is used.
        /// </summary>
        protected override uint GetSize()
        {
            if (this.FNeedReadLob && (this.FCharLength > 1) && !base.FIsUnicode)
            {
                this.ReadLob();
            }
            return (this.FNeedReadLob ? ((uint) (this.LengthLob() * this.CharSize())) : base.GetSize());
        }

        protected internal void CheckAlloc()
        {
            if (this.hLobLocator == IntPtr.Zero)
            {
                OraError.RaiseError(OraConsts.SLobNotAllocatted);
            }
        }

        protected internal void CheckSession()
        {
            if (this.FSvcCtx == IntPtr.Zero)
            {
                OraError.RaiseError(OraConsts.SSvcCtxNotDefined);
            }
        }

        protected internal void CheckInit()
        {
            if (!this.IsInit())
            {
                OraError.RaiseError(OraConsts.SLobNotInited);
            }
        }

        /// <summary>
        /// Runs the OCI query only while the cached form is 0. Form 2 also reclassifies the LOB as
        /// ltNClob.
        /// </summary>
        protected internal void CheckCharSetForm()
        {
            byte charsetForm = 0;
            if (this.FCharsetForm == 0)
            {
                OraCall.Check(OraCall.OCILobCharSetForm(this.hOCIEnv, OraCall.hOCIError, this.hLobLocator, ref charsetForm), IntPtr.Zero);
                this.FCharsetForm = charsetForm;
                if (charsetForm == 2)
                {
                    this.FLobType = TLobType.ltNClob;
                }
            }
        }

        protected internal virtual byte CharSize()
        {
            byte result = 1;
            if (base.FIsUnicode)
            {
                result = 2;
            }
            return result;
        }

        /// <summary>
        /// The locator is freed before the cell that holds it, and the cell is freed only once
        /// thanks to the Disposed_ guard.
        /// </summary>
        public override void Destroy()
        {
            if (!base.Disposed_)
            {
                this.FreeLob();
                Marshal.FreeHGlobal(this.phLobLocator);
                base.Destroy();
                base.Disposed_ = true;
            }
        }

        /// <summary>
        /// Initializes OCI first if needed, then allocates a descriptor into the cell and marks it
        /// as owned.
        /// </summary>
        public virtual void AllocLob()
        {
            if (this.hLobLocator == IntPtr.Zero)
            {
                IntPtr ptr;
                if (!OraCall.OCIInited)
                {
                    OraClasses.OCIInit();
                }
                ptr = this.hLobLocator;
                OraCall.Check(OraCall.OCIDescriptorAlloc(this.hOCIEnv, ref ptr, 50, 0, IntPtr.Zero), IntPtr.Zero);
                this.hLobLocator = ptr;
                this.FNativeHandle = true;
            }
        }

        /// <summary>
        /// A server temporary is freed first, but only when it is owned, flagged temporary and
        /// confirmed temporary by OCI. Then an owned descriptor is freed, and all per-locator state
        /// is reset so the charset form is queried again next time.
        /// </summary>
        public override void FreeBlob()
        {
            if (((this.hLobLocator != IntPtr.Zero) && this.FNativeHandle) && (this.FIsTemporary && (this.IsTemporary() != (LongBool) 0)))
            {
                this.FreeTemporary();
            }
            if (this.hLobLocator != IntPtr.Zero)
            {
                if (this.FNativeHandle)
                {
                    OraCall.Check(OraCall.OCIDescriptorFree(this.hLobLocator, 50), IntPtr.Zero);
                }
                this.hLobLocator = IntPtr.Zero;
                this.FCharsetForm = 0;
                this.FNativeHandle = false;
                this.FIsTemporary = false;
            }
        }

        public void FreeLob()
        {
            this.FreeBlob();
        }

        public override void Disconnect()
        {
            this.FreeBlob();
        }

        /// <summary>
        /// Sets a single attribute on the locator descriptor, with a value of zero.
        /// </summary>
        public void Init()
        {
            int indnp = 0;
            OraCall.Check(OraCall.OCIAttrSet2(this.hLobLocator, 50, ref indnp, 0, 0x2d, OraCall.hOCIError), IntPtr.Zero);
        }

        /// <summary>
        /// Any current locator is freed first. The type code sent to OCI is the TLobType ordinal
        /// plus one.
        /// </summary>
        public void CreateTemporary(TLobType LobType)
        {
            byte lobTypeCode;
            OraCall.CheckOCI81();
            this.FreeLob();
            lobTypeCode = (byte) (LobType + 1);
            if ((LobType == TLobType.ltNClob) && (this.FConnection != null))
            {
                CreateNationalTemporary(this);
            }
            else
            {
                this.AllocLob();
                OraCall.Check(OraCall.OCILobCreateTemporary(this.FSvcCtx, OraCall.hOCIError, this.hLobLocator, 0, 0, lobTypeCode, 0, 10), IntPtr.Zero);
            }
            // The charset form is set directly from the code, 1 for codes 1 and 2 and 2 otherwise,
            // so CheckCharSetForm will not query it.
            this.FLobType = LobType;
            this.FIsTemporary = true;
            if ((lobTypeCode == 2) || (lobTypeCode == 1))
            {
                this.FCharsetForm = 1;
            }
            else
            {
                this.FCharsetForm = 2;
            }
        }

        /// <summary>
        /// FIsTemporary is cleared before FreeLob, so FreeBlob does not call FreeTemporary a second
        /// time.
        /// </summary>
        public void FreeTemporary()
        {
            OraCall.Check(OraCall.OCILobFreeTemporary(this.FSvcCtx, OraCall.hOCIError, this.hLobLocator), IntPtr.Zero);
            this.FIsTemporary = false;
            this.FreeLob();
        }

        public LongBool IsTemporary()
        {
            LongBool result = default(LongBool);
            OraCall.Check(OraCall.OCILobIsTemporary(this.hOCIEnv, OraCall.hOCIError, this.hLobLocator, ref result), IntPtr.Zero);
            return result;
        }

        public bool IsInit()
        {
            bool result;
            int isInit = 0;
            this.CheckAlloc();
            OraCall.Check(OraCall.OCILobLocatorIsInit(this.hOCIEnv, OraCall.hOCIError, this.hLobLocator, ref isInit), IntPtr.Zero);
            result = isInit != 0;
            return result;
        }

        /// <summary>
        /// An uninitialized locator or a zero length clears FNeedReadLob, so an empty LOB never
        /// triggers a read.
        /// </summary>
        public int LengthLob()
        {
            uint lobLength = 0;
            int result;
            this.CheckAlloc();
            this.CheckSession();
            if (this.IsInit())
            {
                OraCall.Check(OraCall.OCILobGetLength(this.FSvcCtx, OraCall.hOCIError, this.hLobLocator, ref lobLength), IntPtr.Zero);
                result = (int) lobLength;
                if (result == 0)
                {
                    this.FNeedReadLob = false;
                }
                return result;
            }
            result = 0;
            this.FNeedReadLob = false;
            return result;
        }

        public void EnableBuffering()
        {
            this.CheckAlloc();
            this.CheckSession();
            OraCall.Check(OraCall.OCILobEnableBuffering(this.FSvcCtx, OraCall.hOCIError, this.hLobLocator), IntPtr.Zero);
        }

        public void DisableBuffering()
        {
            this.CheckAlloc();
            this.CheckSession();
            OraCall.Check(OraCall.OCILobDisableBuffering(this.FSvcCtx, OraCall.hOCIError, this.hLobLocator), IntPtr.Zero);
        }

        public void ReadLob()
        {
            PPieceHeader pToPieceHeader = (PPieceHeader) IntPtr.Zero;
            this.ReadLob(ref pToPieceHeader);
        }

        /// <summary>
        /// Position is zero-based here and converted to OCI's one-based offset. A Count of 0 means
        /// read the whole LOB into a buffer of Size bytes. Unicode mode passes a fixed charset id,
        /// and 0 otherwise.
        /// </summary>
        public override uint Read(uint Position, uint Count, IntPtr Dest)
        {
            uint result;
            uint amount;
            if (this.Cached)
            {
                return base.Read(Position, Count, Dest);
            }
            result = 0;
            this.CheckAlloc();
            this.CheckSession();
            if (this.IsInit())
            {
                int status;
                ushort charsetId;
                amount = Count;
                this.CheckCharSetForm();
                if (amount == 0)
                {
                    amount = (uint) this.LengthLob();
                }
                if (Count == 0)
                {
                    Count = base.Size;
                }
                if (base.FIsUnicode)
                {
                    charsetId = 0x3e8;
                }
                else
                {
                    charsetId = 0;
                }
                // Newer clients use OCILobRead2 and return its byte count. Older ones get a
                // character count, converted by CharSize; e.g. 10 characters with Unicode gives
                // 20.
                if (OraCall.OCIVersion >= 0x2710)
                {
                    long byteAmount = amount;
                    long charAmount = amount;
                    status = OraCall.OCILobRead2(this.FSvcCtx, OraCall.hOCIError, this.hLobLocator, ref byteAmount, ref charAmount, (long) (Position + 1), Dest, (long) Count, 1, IntPtr.Zero, IntPtr.Zero, charsetId, (byte) this.FCharsetForm);
                    amount = (uint) charAmount;
                    result = (uint) byteAmount;
                }
                else
                {
                    status = OraCall.OCILobRead(this.FSvcCtx, OraCall.hOCIError, this.hLobLocator, ref amount, Position + 1, Dest, Count, IntPtr.Zero, IntPtr.Zero, charsetId, (byte) this.FCharsetForm);
                    result = amount * this.CharSize();
                }
                // Status 0x63 is not passed to Check; every other status is.
                if (status != 0x63)
                {
                    OraCall.Check(status, IntPtr.Zero);
                }
            }
            return result;
        }

        /// <summary>
        /// Writing always goes to the buffer, so caching is switched on first. Switching it on
        /// keeps existing data.
        /// </summary>
        public override void Write(uint Position, uint Count, IntPtr Source)
        {
            this.Cached = true;
            base.Write(Position, Count, Source);
        }

        /// <summary>
        /// The pending read is dropped so the emptied value is not reloaded from the server later.
        /// </summary>
        public override void Clear()
        {
            this.FNeedReadLob = false;
            base.Clear();
        }

        /// <summary>
        /// Truncating to zero needs no server data. Any other size loads the pending value first,
        /// so the cut applies to the real contents.
        /// </summary>
        public override void Truncate(uint NewSize)
        {
            if (NewSize == 0)
            {
                this.FNeedReadLob = false;
            }
            else
            {
                this.CheckValue();
            }
            base.Truncate(NewSize);
        }

        [Browsable(false)]
        public IntPtr OCISvcCtx
        {
            get
            {
                IntPtr fSvcCtx = this.FSvcCtx;
                return fSvcCtx;
            }
            [param: In]
            set
            {
                this.SetOCISvcCtx(value);
            }
        }

        [Browsable(false)]
        public TOCIConnection Connection
        {
            get
            {
                TOCIConnection fConnection = this.FConnection;
                return fConnection;
            }
            [param: In]
            set
            {
                this.SetConnection(value);
            }
        }

        [Browsable(false)]
        public IntPtr OCILobLocator
        {
            get
            {
                IntPtr oCILobLocator = this.GetOCILobLocator();
                return oCILobLocator;
            }
            set
            {
                this.SetOCILobLocator(value);
            }
        }

        [Browsable(false)]
        public IntPtr OCILobLocatorPtr
        {
            get
            {
                IntPtr oCILobLocatorPtr = this.GetOCILobLocatorPtr();
                return oCILobLocatorPtr;
            }
        }

        [Browsable(false)]
        public bool Cached
        {
            get
            {
                bool fCached = this.FCached;
                return fCached;
            }
            [param: In]
            set
            {
                this.SetCached(value);
            }
        }

        [Browsable(false)]
        public TLobType LobType
        {
            get
            {
                TLobType fLobType = this.FLobType;
                return fLobType;
            }
            set
            {
                this.FLobType = value;
            }
        }
    }
}
