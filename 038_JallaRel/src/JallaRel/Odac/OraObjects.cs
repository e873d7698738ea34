/*
 * Describes Oracle object and collection types through OCI, and exposes a single Oracle REF as a
 * one-record dataset. TOraType resolves a type by name and walks its attributes (or its collection
 * element) through InternalDescribeType. That method fills one TAttribute per attribute and
 * assigns each a byte offset in the data buffer and an offset in the indicator buffer, aligning to
 * 4 bytes where needed. Attributes that are objects or refs are looked up in the shared
 * OraObjects.ObjectTypes registry or described recursively. TRefData needs its TOraRef set before
 * it is prepared, and its record buffers hold GCHandles of the object and ref instances it
 * allocates and frees.
 */
using global::System;
using global::System.ComponentModel;
using global::System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
    public partial class TOraType : TObjectType
    {
        /// <summary>
        /// Type descriptor handle filled by OCITypeByName in either Describe overload; it stays
        /// IntPtr.Zero until a Describe succeeds.
        /// </summary>
        protected internal IntPtr hType;
        /// <summary>
        /// Running byte size of the attribute data image; InternalDescribeType adds each
        /// attribute's DataSize to it after any 4-byte alignment.
        /// </summary>
        internal ushort FDataSize;
        /// <summary>
        /// Running size of the indicator area; Describe resets it to 2 before the attributes are
        /// described, and each attribute adds its indicator size.
        /// </summary>
        internal ushort FIndicatorSize;
        internal Int32 FTypeCode;
        internal IntPtr FSvcCtx;
        /// <summary>
        /// Set from OCI_ATTR_IS_FINAL_TYPE on client version 9000 or later, otherwise forced true;
        /// a final nested object is laid out inline by its parent.
        /// </summary>
        internal Boolean FFinal;
        /// <summary>
        /// Set once any attribute forced 4-byte alignment; a parent that embeds this type rounds
        /// the embedded size and its own offset up to 4.
        /// </summary>
        internal Boolean FAlignNeaded;
        /// <summary>
        /// Set only at the end of a Describe that completed without an exception.
        /// </summary>
        internal Boolean FValid;

        /// <summary>
        /// Strips one pair of surrounding double quotes: "\"POINT_T\"" becomes POINT_T. Null,
        /// strings shorter than 2 and strings not quoted at both ends come back unchanged.
        /// </summary>
        internal String DequotedStr(String Str)
        {
            String Result;

            if ((Str == null) || (Str.Length < 2) || (Str[0] != '"') || (Str[Str.Length - 1] != '"'))
            {
                Result = Str;
            }
            else
            {
                Result = Str.Substring(1, Str.Length - 2);
            }
            return Result;
        }

        protected internal void ClearAttributes()
        {
            base.ClearAttributes();
        }

        /// <summary>
        /// Adds itself to the shared registry, creating it on first use, before describing. The
        /// registry therefore holds the instance even while its attributes are being described.
        /// </summary>
        public TOraType(IntPtr SvcCtx, String Name)
        {
            if (OraObjects.ObjectTypes == null)
                OraObjects.ObjectTypes = new TObjectTypes();
            OraObjects.ObjectTypes.Add(this);
            FSvcCtx = SvcCtx;
            Describe(SvcCtx, Name);
        }

        /// <summary>
        /// Guarded by Disposed_, so repeated calls remove the instance from the registry and run
        /// base destruction only once.
        /// </summary>
        public override void Destroy()
        {
            if (!Disposed_)
            {
                OraObjects.ObjectTypes.Remove(this);
                base.Destroy();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Resolves the type by name and rebuilds its attribute list and buffer layout. It finds
        /// the environment handle of the service context and quotes and splits the name. It gets
        /// the type descriptor, describes the type with a describe handle, then branches on object
        /// versus named collection. Any other type code raises an assertion failure.
        /// </summary>
        public void Describe(IntPtr SvcCtx, String Name)
        {
            IntPtr SvcCtx_ = default(IntPtr);

            SvcCtx_ = SvcCtx;
            // A zero service context raises before any OCI call, since every later call needs it.
            if (SvcCtx_ == IntPtr.Zero)
                OraError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(OraConsts), "JallaRel.Odac.OraConsts:SSvcCtxNotDefined"));
            Int32 i = default(Int32);
            UInt16 x = default(UInt16);
            IntPtr y = default(IntPtr), lPtr = default(IntPtr), by = default(IntPtr), dk = default(IntPtr), @do = default(IntPtr);
            Int32 dy = default(Int32);
            String ek = default(String), fc = default(String), ft = default(String);
            IntPtr hr = default(IntPtr);
            Int32 pinHR = default(Int32);
            // The environment handle owning the service context is read into hr; OCITypeByName and
            // OCIHandleAlloc below need it.
            OraCall.Check(OraCall.OCIAttrGet2(SvcCtx_, OraCall.OCI_HTYPE_SVCCTX, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_ENV, OraCall.hOCIError), IntPtr.Zero);
            hr = (IntPtr)pinHR;
            // Layout is rebuilt from scratch: attributes are cleared and the running sizes restart
            // at 0 data bytes and 2 indicator bytes.
            ClearAttributes();
            FDataSize = 0;
            FIndicatorSize = 2;
            // The quoted form is kept in ft for OCIDescribeAny and in FName; the XMLTYPE test
            // below compares against that quoted spelling.
            Name = OraClasses.QuotedSQLName(Name);
            ft = Name;
            // Pos is 1-based and returns 0 when there is no dot. For "\"APP\".\"POINT_T\"" it
            // returns 6, so Substring(6) gives "\"POINT_T\"" and Substring(0, 5) gives "\"APP\"",
            // both then dequoted. Without a dot the schema is passed as an empty string.
            i = Borland.Delphi.Units.System.Pos(".", Name);
            if (i > 0)
            {
                ek = DequotedStr(Name.Substring(i));
                fc = DequotedStr(Name.Substring(0, i - 1));
            }
            else
            {
                ek = DequotedStr(Name);
                fc = "";
            }
            OraCall.Check(OraCall.OCITypeByName(hr, OraCall.hOCIError, SvcCtx_, fc, (UInt32)fc.Length,
                ek, (UInt32)ek.Length, IntPtr.Zero, 0, 10, 0, ref hType), IntPtr.Zero);
            // The describe handle allocated here is freed in the finally block below, whether or
            // not the describe succeeds.
            OraCall.Check(OraCall.OCIHandleAlloc(hr, ref y, OraCall.OCI_HTYPE_DESCRIBE, 0, IntPtr.Zero), IntPtr.Zero);
            try
            {
                // OCIDescribeAny receives the name as unmanaged ANSI memory, released right after
                // the call.
                IntPtr pinFt = Marshal.StringToHGlobalAnsi(ft);
                try
                {
                    OraCall.Check(OraCall.OCIDescribeAny(SvcCtx_, OraCall.hOCIError,
                        pinFt, (UInt32)ft.Length, OraCall.OCI_OTYPE_NAME, 0,
                        OraCall.OCI_PTYPE_TYPE, y), IntPtr.Zero);
                }
                finally
                {
                    MemUtils.FreeString(pinFt);
                }
                // The describe handle yields a parameter descriptor (lPtr); every later attribute
                // query for the type itself reads from it.
                OraCall.Check(OraCall.OCIAttrGet2(y, OraCall.OCI_HTYPE_DESCRIBE, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_PARAM, OraCall.hOCIError), IntPtr.Zero);
                lPtr = (IntPtr)pinHR;
                FName = Name;
                OraCall.Check(OraCall.OCIAttrGet2(lPtr, OraCall.OCI_DTYPE_PARAM, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_TYPECODE, OraCall.hOCIError), IntPtr.Zero);
                x = (UInt16)pinHR;
                if (OraCall.OCIVersion >= 9000)
                {
                    OraCall.Check(OraCall.OCIAttrGet2(lPtr, OraCall.OCI_DTYPE_PARAM, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_IS_FINAL_TYPE, OraCall.hOCIError), IntPtr.Zero);
                    FFinal = (pinHR != 0);
                }
                else
                {
                    FFinal = true;
                }
                FTypeCode = x;
                // Object and opaque types both get data type 15. Only the exact name
                // "\"SYS\".\"XMLTYPE\"" on client version 9200 or later is switched to 116.
                if (x == OraCall.OCI_TYPECODE_OBJECT || x == OraCall.OCI_TYPECODE_OPAQUE)
                {
                    FDataType = 15;
                    if (String.Compare(FName, ("\"SYS\".\"XMLTYPE\""), StringComparison.Ordinal) == 0 && OraCall.OCIVersion >= 9200)
                    {
                        FDataType = 116;
                    }
                    FSize = 0;
                    OraCall.Check(OraCall.OCIAttrGet2(lPtr, OraCall.OCI_DTYPE_PARAM, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_NUM_TYPE_ATTRS, OraCall.hOCIError), IntPtr.Zero);
                    // The attribute count is read through Int16, so the value is sign-extended
                    // from 16 bits.
                    dy = (Int32)(Int16)pinHR;
                    OraCall.Check(OraCall.OCIAttrGet2(lPtr, OraCall.OCI_DTYPE_PARAM, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_LIST_TYPE_ATTRS, OraCall.hOCIError), IntPtr.Zero);
                    by = (IntPtr)pinHR;
                    // Attributes are fetched by 1-based position, 1 through dy inclusive. When dy
                    // is 0 the guard skips the loop and the type has no attributes. Each
                    // descriptor is described and appended in order, which fixes AttributeNo and
                    // the offsets.
                    var seql = 1;
                    var endl = dy;
                    i = seql;
                    if (endl >= seql)
                    {
                        {
                            var stepl = endl + 1;
                            do
                            {
                                OraCall.Check(OraCall.OCIParamGet(by, OraCall.OCI_DTYPE_PARAM, OraCall.hOCIError, ref dk, (UInt32)i), IntPtr.Zero);
                                InternalDescribeType(SvcCtx_, this, dk);
                                i++;
                            }
                            while (i != stepl);
                        }
                    }
                }
                else if (x == OraCall.OCI_TYPECODE_NAMEDCOLLECTION)
                {
                    // For a named collection the element's collection type code picks 18 for a
                    // nested table and 17 for a varray; anything else is an assertion failure.
                    OraCall.Check(OraCall.OCIAttrGet2(lPtr, OraCall.OCI_DTYPE_PARAM, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_COLLECTION_TYPECODE, OraCall.hOCIError), IntPtr.Zero);
                    x = (UInt16)pinHR;
                    switch (x)
                    {
                        case OraCall.OCI_TYPECODE_TABLE:
                            {
                                FDataType = 18;
                            }
                            break;
                        case OraCall.OCI_TYPECODE_VARRAY:
                            {
                                FDataType = 17;
                            }
                            break;
                        default:
                            throw new InvalidOperationException("Assertion failure");
                    }
                    // The collection's single element descriptor supplies FSize from
                    // OCI_ATTR_NUM_ELEMS and is described as one attribute, which gets the
                    // fallback name ELEMENT if it has no name.
                    OraCall.Check(OraCall.OCIAttrGet2(lPtr, OraCall.OCI_DTYPE_PARAM, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_COLLECTION_ELEMENT, OraCall.hOCIError), IntPtr.Zero);
                    @do = (IntPtr)pinHR;
                    OraCall.Check(OraCall.OCIAttrGet2(@do, OraCall.OCI_DTYPE_PARAM, ref pinHR, IntPtr.Zero, OraCall.OCI_ATTR_NUM_ELEMS, OraCall.hOCIError), IntPtr.Zero);
                    FSize = pinHR;
                    InternalDescribeType(SvcCtx_, this, @do);
                }
                else
                {
                    throw new InvalidOperationException("Assertion failure");
                }
            }
            finally
            {
                OraCall.Check(OraCall.OCIHandleFree(y, OraCall.OCI_HTYPE_DESCRIBE), IntPtr.Zero);
            }
            FValid = true;
        }

        /// <summary>
        /// Only re-resolves the type descriptor for the current Name against a new service context.
        /// Attributes and layout are left as they are. The environment handle is stored in the
        /// shared OraCall.hOCIEnv rather than a local.
        /// </summary>
        public void Describe(IntPtr SvcCtx)
        {
            IntPtr SvcCtx_ = default(IntPtr);
            Int32 i = default(Int32);
            String x = default(String), y = default(String);
            Int32 pinSvcCtx = default(Int32);

            if (SvcCtx == IntPtr.Zero)
                OraError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(OraConsts), "JallaRel.Odac.OraConsts:SSvcCtxNotDefined"));
            FSvcCtx = SvcCtx;
            SvcCtx_ = SvcCtx;
            OraCall.Check(OraCall.OCIAttrGet2(SvcCtx_, OraCall.OCI_HTYPE_SVCCTX, ref pinSvcCtx, IntPtr.Zero, OraCall.OCI_ATTR_ENV, OraCall.hOCIError), IntPtr.Zero);
            OraCall.hOCIEnv = (IntPtr)pinSvcCtx;
            // Same 1-based split as in the other overload, applied to the already stored Name.
            i = Borland.Delphi.Units.System.Pos(".", Name);
            if (i > 0)
            {
                x = DequotedStr(Name.Substring(i));
                y = DequotedStr(Name.Substring(0, i - 1));
            }
            else
            {
                x = DequotedStr(Name);
                y = "";
            }
            OraCall.Check(OraCall.OCITypeByName(OraCall.hOCIEnv, OraCall.hOCIError, SvcCtx_, y, (UInt32)y.Length,
                x, (UInt32)x.Length, IntPtr.Zero, 0, 10, 0, ref hType), IntPtr.Zero);
            FValid = true;
        }

        [Browsable(false)]
        public IntPtr TDO
        {
            get
            {
                IntPtr Result = default(IntPtr);

                Result = hType;
                return Result;
            }
        }

        [Browsable(false)]
        public UInt16 DataSize
        {
            get
            {
                UInt16 Result = default(UInt16);

                Result = FDataSize;
                return Result;
            }
        }

        [Browsable(false)]
        public UInt16 IndicatorSize
        {
            get
            {
                UInt16 Result = default(UInt16);

                Result = FIndicatorSize;
                return Result;
            }
        }

        [Browsable(false)]
        public Boolean Final
        {
            get
            {
                Boolean Result = default(Boolean);

                Result = FFinal;
                return Result;
            }
        }

        [Browsable(false)]
        public Boolean Valid
        {
            get
            {
                Boolean Result = default(Boolean);

                Result = FValid;
                return Result;
            }
        }

        /// <summary>
        /// Describes one attribute or collection element of Self_ and appends it. It sets the
        /// attribute's name, type, sizes and number, then places it at the end of Self_'s data and
        /// indicator layout, growing FDataSize and FIndicatorSize. Object and ref attributes
        /// resolve their own TOraType, which may describe further types recursively, so nested
        /// layouts are complete before the parent uses their sizes.
        /// </summary>
        static unsafe void InternalDescribeType(IntPtr SvcCtx, TOraType Self_, IntPtr hAttr)
        {
            Int32 i32size = default(Int32);
            UInt16 ATypeCode = default(UInt16);
            TAttribute Attr = default(TAttribute);

            // Four-byte buffer that receives the name length from OCIAttrGet2, while i32size
            // receives the address of the name text.
            IntPtr pinAttrName = Marshal.AllocHGlobal(4);
            try
            {
                Attr = new TAttribute();
                // The attribute is added before it is filled, so AttributeNo below becomes its
                // 1-based position.
                Self_.FAttributes.Add(Attr);
                Attr.Owner = (TObjectType)Self_;
                // Starts at -1 so that, if the call throws, the finally block takes the fallback
                // branch instead of reading the buffer.
                Int32 pinAttrName_outLen = -1;
                try
                {
                    pinAttrName_outLen = OraCall.OCIAttrGet2(hAttr, OraCall.OCI_DTYPE_PARAM,
                        ref i32size, pinAttrName, OraCall.OCI_ATTR_NAME, OraCall.hOCIError);
                }
                finally
                {
                    // The name is read only when the call returned 0 and gave a non-zero address.
                    // Clients below 8100 read a zero-terminated string, others use the returned
                    // length. Otherwise, or when the name is empty, it becomes ELEMENT.
                    if (pinAttrName_outLen == 0 && i32size != 0)
                    {
                        Int32 pinAttrName_len = Marshal.ReadInt32(pinAttrName);
                        if (OraCall.OCIVersion < 8100)
                            Attr.Name = Marshal.PtrToStringAnsi((IntPtr)i32size);
                        else
                            Attr.Name = Marshal.PtrToStringAnsi((IntPtr)i32size, pinAttrName_len);
                    }
                    else
                        Attr.Name = "ELEMENT";
                    if (String.CompareOrdinal(Attr.Name, "") == 0)
                        Attr.Name = "ELEMENT";
                }

                OraCall.Check(OraCall.OCIAttrGet2(hAttr, OraCall.OCI_DTYPE_PARAM,
                    ref i32size, IntPtr.Zero, OraCall.OCI_ATTR_DATA_SIZE, OraCall.hOCIError), IntPtr.Zero);
                // Raw OCI data size, narrowed to 16 bits; string, binary and timestamp-style cases
                // derive their sizes from it.
                UInt16 ADataSize = (UInt16)i32size;
                OraCall.Check(OraCall.OCIAttrGet2(hAttr, OraCall.OCI_DTYPE_PARAM,
                    ref i32size, IntPtr.Zero, OraCall.OCI_ATTR_DATA_TYPE, OraCall.hOCIError), IntPtr.Zero);
                ATypeCode = (UInt16)i32size;
                Attr.Length = 0;
                Attr.Scale = 0;
                // Count after the Add above, so the first attribute is number 1.
                Attr.AttributeNo = unchecked((UInt16)Self_.FAttributes.Count);
                // Default 2-byte indicator; only an inline final object attribute replaces it with
                // the nested type's indicator size.
                UInt16 IndSize = 2;

                switch (ATypeCode)
                {
                    // CHAR and VARCHAR share one mapping and differ only in Fixed. A 10-character
                    // column gets Length 10 and Size 11, while the slot in the data image is one
                    // pointer wide.
                    case OraCall.OCI_TYPECODE_VARCHAR:
                    case OraCall.OCI_TYPECODE_CHAR:
                        {
                            Attr.Fixed = ATypeCode == OraCall.OCI_TYPECODE_CHAR;
                            Attr.DataType = 1;
                            Attr.Length = ADataSize;
                            Attr.Size = unchecked((UInt16)(ADataSize + 1));
                            Attr.DataSize = unchecked((UInt16)sizeof(IntPtr));
                            break;
                        }
                    case OraCall.OCI_TYPECODE_NUMBER:
                        {
                            // NUMBER keeps precision as Length and the absolute scale as Scale,
                            // and always takes 22 bytes in the data image.
                            OraCall.Check(OraCall.OCIAttrGet2(hAttr, OraCall.OCI_DTYPE_PARAM,
                                ref i32size, IntPtr.Zero, OraCall.OCI_ATTR_PRECISION, OraCall.hOCIError), IntPtr.Zero);
                            Byte APrec = (Byte)i32size;
                            OraCall.Check(OraCall.OCIAttrGet2(hAttr, OraCall.OCI_DTYPE_PARAM,
                                ref i32size, IntPtr.Zero, OraCall.OCI_ATTR_SCALE, OraCall.hOCIError), IntPtr.Zero);
                            SByte AScale = (SByte)i32size;
                            Attr.Length = APrec;
                            Attr.Scale = (UInt16)Math.Abs(AScale);
                            Attr.DataSize = 22;
                            // With scale 0, precision up to IntegerPrecision maps to 4 with a
                            // 4-byte value, and up to LargeIntPrecision maps to 11 with 8 bytes.
                            // Anything else, including any non-zero scale, maps to 5 with 8 bytes.
                            if (APrec <= OraClasses.IntegerPrecision && Attr.Scale == 0)
                            {
                                Attr.DataType = 4;
                                Attr.Size = 4;
                            }
                            else if (APrec <= OraClasses.LargeIntPrecision && Attr.Scale == 0)
                            {
                                Attr.DataType = 11;
                                Attr.Size = 8;
                            }
                            else
                            {
                                Attr.DataType = 5;
                                Attr.Size = 8;
                            }
                            break;
                        }
                    case OraCall.OCI_TYPECODE_DATE:
                        {
                            Attr.DataType = 8;
                            Attr.Size = unchecked((UInt16)sizeof(Borland.Delphi.TDateTime));
                            // The image size is sizeof(OCIDate) rounded up to a multiple of 4: (n
                            // + 3) & ~3 turns 7 into 8 and leaves 8 as 8.
                            Attr.DataSize = unchecked((UInt16)((sizeof(OCIDate) + 3) & ~3));
                            break;
                        }
                    case OraCall.OCI_TYPECODE_OBJECT:
                    case OraCall.OCI_TYPECODE_REF:
                        {
                            // Object and ref attributes first read the schema and name of their
                            // own type, in the same pointer-plus-length form as the attribute
                            // name, to locate or describe it.
                            Attr.Size = unchecked((UInt16)sizeof(IntPtr));
                            String OTypeSchema = default(String), OTypeName = default(String);
                            IntPtr pinOTypeSchema = Marshal.AllocHGlobal(4);
                            try
                            {
                                try
                                {
                                    OraCall.Check(OraCall.OCIAttrGet2(hAttr, OraCall.OCI_DTYPE_PARAM,
                                        ref i32size, pinOTypeSchema,
                                        OraCall.OCI_ATTR_SCHEMA_NAME, OraCall.hOCIError), IntPtr.Zero);
                                }
                                finally
                                {
                                    Int32 pinOTypeSchema_len = Marshal.ReadInt32(pinOTypeSchema);
                                    if (OraCall.OCIVersion < 8100)
                                        OTypeSchema = Marshal.PtrToStringAnsi((IntPtr)i32size);
                                    else
                                        OTypeSchema = Marshal.PtrToStringAnsi((IntPtr)i32size, pinOTypeSchema_len);
                                }
                            }
                            finally
                            {
                                Marshal.FreeHGlobal(pinOTypeSchema);
                            }

                            IntPtr pinOTypeName = Marshal.AllocHGlobal(4);
                            try
                            {
                                try
                                {
                                    OraCall.Check(OraCall.OCIAttrGet2(hAttr, OraCall.OCI_DTYPE_PARAM,
                                        ref i32size, pinOTypeName,
                                        OraCall.OCI_ATTR_TYPE_NAME, OraCall.hOCIError), IntPtr.Zero);
                                }
                                finally
                                {
                                    Int32 pinOTypeName_len = Marshal.ReadInt32(pinOTypeName);
                                    if (OraCall.OCIVersion < 8100)
                                        OTypeName = Marshal.PtrToStringAnsi((IntPtr)i32size);
                                    else
                                        OTypeName = Marshal.PtrToStringAnsi((IntPtr)i32size, pinOTypeName_len);
                                }
                            }
                            finally
                            {
                                Marshal.FreeHGlobal(pinOTypeName);
                            }

                            // An already registered TOraType for the quoted schema.name is reused
                            // when found.
                            if (OraObjects.ObjectTypes != null)
                            {
                                Attr.ObjectType = OraObjects.ObjectTypes.FindType(SvcCtx,
                                    OraClasses.QuotedOCIName(OTypeSchema + "." + OTypeName));
                            }

                            // Otherwise a new TOraType is built, which adds itself to the registry
                            // and describes itself recursively, and Release is called on it
                            // straight away.
                            if (Attr.ObjectType == null)
                            {
                                Attr.ObjectType = new TOraType(SvcCtx,
                                    OraClasses.QuotedOCIName(OTypeSchema + "." + OTypeName));
                                Attr.ObjectType.Release();
                            }

                            // An embedded object takes its type's data type (15, or 116 for
                            // XMLTYPE); a REF is always 16.
                            if (ATypeCode == OraCall.OCI_TYPECODE_OBJECT)
                                Attr.DataType = Attr.ObjectType.DataType;
                            else
                                Attr.DataType = 16;
                            // A final object of type 15 is laid out inline. It uses the nested
                            // type's data size, rounded up to 4 when that type needed alignment,
                            // and the nested indicator size. Other cases take one pointer and a
                            // 2-byte indicator.
                            if (Attr.DataType == 15 && ((TOraType)Attr.ObjectType).FFinal)
                            {
                                Attr.DataSize = ((TOraType)Attr.ObjectType).DataSize;
                                if (((TOraType)Attr.ObjectType).FAlignNeaded)
                                    Attr.DataSize = (UInt16)((Attr.DataSize + 3) & ~3);
                                IndSize = ((TOraType)Attr.ObjectType).IndicatorSize;
                            }
                            else
                            {
                                Attr.DataSize = unchecked((UInt16)sizeof(IntPtr));
                                IndSize = 2;
                            }
                            break;
                        }
                    case OraCall.OCI_TYPECODE_CLOB:
                        {
                            Attr.DataType = 103;
                            Attr.Size = unchecked((UInt16)sizeof(IntPtr));
                            Attr.DataSize = unchecked((UInt16)sizeof(IntPtr));
                            break;
                        }
                    case OraCall.OCI_TYPECODE_BLOB:
                        {
                            Attr.DataType = 102;
                            Attr.Size = unchecked((UInt16)sizeof(IntPtr));
                            Attr.DataSize = unchecked((UInt16)sizeof(IntPtr));
                            break;
                        }
                    case OraCall.OCI_TYPECODE_BFILE:
                        {
                            Attr.DataType = 104;
                            Attr.Size = unchecked((UInt16)sizeof(IntPtr));
                            Attr.DataSize = unchecked((UInt16)sizeof(IntPtr));
                            break;
                        }
                    case OraCall.OCI_TYPECODE_CFILE:
                        {
                            Attr.DataType = 105;
                            Attr.Size = unchecked((UInt16)sizeof(IntPtr));
                            Attr.DataSize = unchecked((UInt16)sizeof(IntPtr));
                            break;
                        }
                    // Binary data is carried as text twice the byte length: a 16-byte value gets
                    // Length 32 and Size 33.
                    case OraCall.SQLT_BIN:
                        {
                            Attr.DataType = 1;
                            Attr.Size = unchecked((UInt16)((ADataSize << 1) + 1));
                            Attr.Length = unchecked((UInt16)(ADataSize << 1));
                            Attr.DataSize = unchecked((UInt16)sizeof(IntPtr));
                            break;
                        }
                    case OraCall.OCI_TYPECODE_TIMESTAMP:
                    case OraCall.OCI_TYPECODE_TIMESTAMP_TZ:
                    case OraCall.OCI_TYPECODE_TIMESTAMP_LTZ:
                    case OraCall.OCI_TYPECODE_INTERVAL_YM:
                    case OraCall.OCI_TYPECODE_INTERVAL_DS:
                        {
                            // Timestamp and interval attributes need client version 9000 or later,
                            // otherwise this raises before any mapping.
                            if (OraCall.OCIVersion < 9000)
                                OraError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SDataTypeNotSupported"));
                            switch (ATypeCode)
                            {
                                case OraCall.OCI_TYPECODE_TIMESTAMP:
                                    {
                                        Attr.DataType = 109;
                                        break;
                                    }
                                case OraCall.OCI_TYPECODE_TIMESTAMP_TZ:
                                    {
                                        Attr.DataType = 110;
                                        break;
                                    }
                                case OraCall.OCI_TYPECODE_TIMESTAMP_LTZ:
                                    {
                                        Attr.DataType = 111;
                                        break;
                                    }
                                case OraCall.OCI_TYPECODE_INTERVAL_YM:
                                    {
                                        Attr.DataType = 112;
                                        break;
                                    }
                                case OraCall.OCI_TYPECODE_INTERVAL_DS:
                                    {
                                        Attr.DataType = 113;
                                        break;
                                    }
                            }

                            Attr.Size = unchecked((UInt16)sizeof(IntPtr));
                            Attr.DataSize = unchecked((UInt16)sizeof(IntPtr));
                            break;
                        }
                    default:
                        {
                            // Any type code not handled above aborts the describe with an
                            // exception; the attribute already added to FAttributes stays in the
                            // list.
                            throw new InvalidOperationException(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SUnknownDataType"));
                        }
                }
                // Pointer-sized and string data types start on a 4-byte boundary and mark Self_ as
                // needing alignment. NUMBER (4, 11, 5) and DATE (8) are placed at the current
                // offset unaligned.
                switch (Attr.DataType)
                {
                    case 1:
                    case 16:
                    case 17:
                    case 18:
                    case 102:
                    case 103:
                    case 104:
                    case 105:
                    case 109:
                    case 110:
                    case 111:
                    case 112:
                    case 113:
                        {
                            Self_.FDataSize = unchecked((UInt16)((Self_.FDataSize + 3) & ~3));

                            Self_.FAlignNeaded = true;
                            break;
                        }
                }
                // An embedded object is aligned when its type needed alignment or is not final,
                // that is when it is stored by pointer.
                if (Attr.DataType == 15)
                {
                    if (((TOraType)Attr.ObjectType).FAlignNeaded || !((TOraType)Attr.ObjectType).FFinal)
                    {
                        Self_.FDataSize = unchecked((UInt16)((Self_.FDataSize + 3) & ~3));

                        Self_.FAlignNeaded = true;
                    }
                }
                // Offsets are assigned in attribute order. For NUMBER then VARCHAR on a 64-bit
                // process, the NUMBER sits at 0 and the size becomes 22. The VARCHAR aligns to 24
                // and the size ends at 32, with indicator offsets 2 and 4 and a final indicator
                // size of 6.
                Attr.Offset = Self_.FDataSize;
                Self_.FDataSize = unchecked((UInt16)(Self_.FDataSize + Attr.DataSize));
                Attr.IndicatorOffset = Self_.FIndicatorSize;
                Self_.FIndicatorSize = unchecked((UInt16)(Self_.FIndicatorSize + IndSize));
            }
            finally
            {
                Marshal.FreeHGlobal(pinAttrName);
            }
        }
    }

    public partial class TRefData : TData
    {
        internal TOraRef FRef;
        internal Boolean FIncludeObjectField;

        /// <summary>
        /// Reference counting: the old ref is released and the new one is AddRef'ed. Assigning the
        /// same ref changes nothing, and null is allowed on either side.
        /// </summary>
        internal void SetRef(TOraRef Value)
        {
            if (!Object.Equals(Value, FRef))
            {
                if (FRef != null)
                    FRef.Release();
                FRef = Value;
                if (FRef != null)
                    FRef.AddRef();
            }
        }

        /// <summary>
        /// Preparing without a ref raises, because field setup reads the ref's object type.
        /// </summary>
        protected override void InternalPrepare()
        {
            if (FRef == null)
                OraError.RaiseError("Reference is not defined");
        }

        protected override void InternalOpen()
        {
            base.InternalOpen();
            // The dataset starts positioned before its single record; fields are built from the
            // ref each time it opens.
            FEOF = false;
            InitFields();
        }

        /// <summary>
        /// Builds one top-level field named REF, numbered 1 and one pointer in size, typed from the
        /// ref's object type. It is hidden unless IncludeObjectField is set, and child fields for
        /// the object type are added under it by InitObjectFields.
        /// </summary>
        protected override unsafe void InternalInitFields()
        {
            TFieldDesc FieldDesc = default(TFieldDesc);

            TObjectType LObjectType = FRef.ObjectType;
            FieldDesc = new TFieldDesc();
            FieldDesc.Name = "REF";
            FieldDesc.DataType = LObjectType.DataType;
            FieldDesc.Size = unchecked((UInt16)sizeof(IntPtr));
            FieldDesc.ObjectType = LObjectType;
            FieldDesc.HiddenObject = !FIncludeObjectField;
            FieldDesc.FieldNo = 1;
            FFields.Add(FieldDesc);
            InitObjectFields(LObjectType, FieldDesc);
        }

        public TRefData()
            : base()
        {
        }

        /// <summary>
        /// base.Destroy runs before the dataset's own ref is released; Disposed_ keeps both from
        /// running twice.
        /// </summary>
        public override void Destroy()
        {
            if (!Disposed_)
            {
                base.Destroy();
                if (FRef != null)
                    FRef.Release();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Frees and reinitialises the data, then reopens, which rebuilds the fields from the
        /// current ref.
        /// </summary>
        public override void Reopen()
        {
            FreeData();
            InitData();
            InternalOpen();
        }

        /// <summary>
        /// The single record holds only the GCHandle of the ref, written at the start of the
        /// buffer. Nothing is written when positioned at BOF or EOF or when the ref is null.
        /// </summary>
        public override void GetRecord(nint RecBuf)
        {
            if (!FEOF && !FBOF && !FRef.IsNull)
            {
                Marshal.WriteIntPtr(RecBuf, FRef.GCHandle);
            }
        }

        /// <summary>
        /// With one record, moving next from BOF lands on it if the ref is not null and otherwise
        /// goes straight to EOF. Moving next from the record always goes to EOF.
        /// </summary>
        public override void GetNextRecord(nint RecBuf)
        {
            if (!Eof)
            {
                if (Bof)
                {
                    if (!FRef.IsNull)
                    {
                        FBOF = false;
                        GetRecord(RecBuf);
                    }
                    else
                    {
                        FEOF = true;
                    }
                }
                else
                {
                    FEOF = true;
                }
            }
        }

        /// <summary>
        /// Mirror of GetNextRecord: from EOF back onto the record if the ref is not null, otherwise
        /// to BOF; from the record to BOF.
        /// </summary>
        public override void GetPriorRecord(nint RecBuf)
        {
            if (!Bof)
            {
                if (Eof)
                {
                    if (!FRef.IsNull)
                    {
                        FEOF = false;
                        GetRecord(RecBuf);
                    }
                    else
                    {
                        FBOF = true;
                    }
                }
                else
                {
                    FBOF = true;
                }
            }
        }

        /// <summary>
        /// The buffer must still hold a handle to the same ref; a different object raises an
        /// assertion failure before FRef is reassigned.
        /// </summary>
        public override void PutRecord(nint RecBuf)
        {
            if (!FEOF && !FBOF && !FRef.IsNull)
            {
                if (!Object.Equals(FRef, MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf))))
                    throw new InvalidOperationException("Assertion failure");
                FRef = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf)) as TOraRef;
            }
        }

        public override void AppendRecord(nint RecBuf)
        {
        }

        public override void InsertRecord(nint RecBuf)
        {
            AppendRecord(RecBuf);
        }

        public override void UpdateRecord(nint RecBuf)
        {
            // Updating marks the referenced object as changed and then flushes it. Append,
            // insert and delete do nothing.
            FRef.MarkUpdate();
            FRef.Flush();
        }

        public override void DeleteRecord()
        {
        }

        /// <summary>
        /// Types 15 and 16 are complex here, so record buffers store handles for them that
        /// CreateComplexFields and FreeComplexFields manage.
        /// </summary>
        public override Boolean IsComplexFieldType(UInt16 DataType)
        {
            Boolean Result = default(Boolean);

            if (DataType == 15 || DataType == 16)
            {
                Result = true;
            }
            else
            {
                Result = base.IsComplexFieldType(DataType);
            }
            return Result;
        }

        /// <summary>
        /// For each top-level field, skipping blob fields unless WithBlob is set, a managed
        /// instance is created and its GCHandle written at the field's offset. Objects (15) and XML
        /// (116) are allocated on the ref's service context, while a ref (16) is only created. All
        /// share the ref's error handle.
        /// </summary>
        public override void CreateComplexFields(IntPtr RecBuf, Boolean WithBlob)
        {
            TOraObject Instance = default(TOraObject);
            TOraRef NewRef = default(TOraRef);
            IntPtr Data = default(IntPtr);
            UInt16 DataType = default(UInt16);

            base.CreateComplexFields(RecBuf, WithBlob);
            var seql = FieldCount - 1;
            var endl = 0;
            var i = endl;
            if (i <= seql)
            {
                var stepl = seql + 1;
                do
                {
                    if (!(Fields[i].HasParent() || (IsBlobFieldType(Fields[i].DataType) && !WithBlob)))
                    {
                        {
                            Data = (IntPtr)((IntPtr)RecBuf + Fields[i].Offset);
                            DataType = Fields[i].DataType;
                            switch (DataType)
                            {
                                case 15:
                                    {
                                        Instance = new TOraObject(Fields[i].ObjectType as TOraType);
                                        Instance.OCIError = FRef.OCIError;
                                        Instance.AllocObject(FRef.OCISvcCtx);
                                        Marshal.WriteIntPtr(Data, Instance.GCHandle);
                                        break;
                                    }
                                case 16:
                                    {
                                        NewRef = new TOraRef(Fields[i].ObjectType as TOraType);
                                        NewRef.OCIError = FRef.OCIError;
                                        Marshal.WriteIntPtr(Data, NewRef.GCHandle);
                                        break;
                                    }
                                case 116:
                                    {
                                        Instance = new TOraXML(Fields[i].ObjectType as TOraType);
                                        Instance.OCIError = FRef.OCIError;
                                        Instance.AllocObject(FRef.OCISvcCtx);
                                        Marshal.WriteIntPtr(Data, Instance.GCHandle);
                                        break;
                                    }
                            }
                        }
                    }
                    i++;
                }
                while (!(i == stepl));
            }
        }

        /// <summary>
        /// Frees the same instances CreateComplexFields made, found through their GCHandles at each
        /// field offset, before base cleanup runs.
        /// </summary>
        public override void FreeComplexFields(IntPtr RecBuf, Boolean WithBlob)
        {
            Int32 i = default(Int32);

            var endl = FieldCount - 1;
            for (i = 0; i <= endl; i++)
            {
                if (!(Fields[i].HasParent() || (IsBlobFieldType(Fields[i].DataType) && !WithBlob)))
                {
                    if (Fields[i].DataType == 15 || Fields[i].DataType == 16 || Fields[i].DataType == 116)
                    {
                        (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr((IntPtr)((IntPtr)RecBuf + Fields[i].Offset))) as TSharedObject).Free();
                    }
                }
            }
            base.FreeComplexFields(RecBuf, WithBlob);
        }

        /// <summary>
        /// After the base copy, object and ref fields (15 and 16) are copied by Assign from the
        /// source instance onto the destination instance already in the target buffer, so the
        /// handles themselves are not copied.
        /// </summary>
        public override void CopyComplexFields(IntPtr Source, IntPtr Dest, Boolean WithBlob)
        {
            TOraObject SrcInstance = default(TOraObject), DestInstance = default(TOraObject);

            base.CopyComplexFields(Source, Dest, WithBlob);
            var seql = FieldCount - 1;
            var endl = 0;
            var i = endl;
            if (i <= seql)
            {
                var stepl = seql + 1;
                do
                {
                    if (!(Fields[i].HasParent() || (IsBlobFieldType(Fields[i].DataType) && !WithBlob)))
                    {
                        {
                            IntPtr SrcData = Marshal.ReadIntPtr((IntPtr)((IntPtr)Source + Fields[i].Offset));
                            IntPtr DestData = Marshal.ReadIntPtr((IntPtr)((IntPtr)Dest + Fields[i].Offset));
                            ushort FieldType = Fields[i].DataType;
                            switch (FieldType)
                            {
                                case 15:
                                case 16:
                                    {
                                        SrcInstance = MemUtils.GetGCHandleTarget(SrcData) as TOraObject;
                                        DestInstance = MemUtils.GetGCHandleTarget(DestData) as TOraObject;
                                        DestInstance.Assign(SrcInstance);
                                        break;
                                    }
                            }
                        }
                    }
                    i++;
                }
                while (!(i == stepl));
            }
        }

        /// <summary>
        /// The single record needs no bookmark data; going to any bookmark just places the cursor
        /// on the record by clearing BOF and EOF.
        /// </summary>
        public override void GetBookmark(PRecBookmark Bookmark)
        {
        }

        public override void SetToBookmark(PRecBookmark Bookmark)
        {
            FEOF = false;
            FBOF = false;
        }

        [Browsable(false)]
        public TOraRef Ref
        {
            get
            {
                TOraRef Result = default(TOraRef);

                Result = FRef;
                return Result;
            }
            // Setting goes through SetRef, so the previous ref is released and the new one
            // AddRef'ed.
            set
            {
                SetRef(value);
            }

        }

        /// <summary>
        /// Read when fields are built: false hides the REF field's object, true shows it.
        /// </summary>
        [Browsable(false)]
        public Boolean IncludeObjectField
        {
            get
            {
                Boolean Result = default(Boolean);

                Result = FIncludeObjectField;
                return Result;
            }
            set
            {
                FIncludeObjectField = value;
            }

        }
    }
}
