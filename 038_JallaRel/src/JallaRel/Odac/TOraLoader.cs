/*
 * Bulk-loads rows into an Oracle table by one of two paths, chosen by FLoadMode. The direct path
 * packs each value into an unmanaged row buffer, registers it in an OCI direct-path column array,
 * then converts the array to a stream and loads it. The DML path builds one array INSERT and runs
 * it through an owned TOraSQL. The overridden steps run in sequence: BeginConnection makes sure
 * OCI is initialized, Prepare allocates handles or builds the statement, PutColumnData stores
 * values and flushes a full batch through DoLoad, PutData flushes what remains, and Finish
 * releases handles, buffer or statement. FLoadedRows, FLastRow and FBufNumRows are shared across
 * these methods to map 1-based row numbers onto positions in the current batch, and an error
 * handler can decide whether a failing row stops the load, aborts it or is skipped.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac;
using JallaRel.Odac.Units;
using OCI = JallaRel.Odac.Units.OraCall;

namespace JallaRel.Odac
{
    [Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.OraLoader")]
    public partial class TOraLoader : TDALoader
    {
        /// <summary>
        /// Direct-path context handle. Prepare allocates it from the OCI environment, and it is the
        /// parent of hColumnArray and hStream. It is freed in Finish, or right away when
        /// OCIDirPathPrepare fails. IntPtr.Zero means no context exists, and Prepare checks for
        /// that to decide whether to allocate one.
        /// </summary>
        internal IntPtr hDirPathCtx;

        /// <summary>
        /// Direct-path column array handle. PutColumnData fills it with one entry per column and
        /// row through OCIDirPathColArrayEntrySet. Prepare reads its row capacity after the context
        /// is prepared, and that capacity becomes FBufNumRows.
        /// </summary>
        internal IntPtr hColumnArray;

        /// <summary>
        /// Direct-path stream handle. The column array is converted into it before each
        /// OCIDirPathLoadStream call, and it is reset after every load so the next conversion
        /// starts empty.
        /// </summary>
        internal IntPtr hStream;

        /// <summary>
        /// Rows per batch. In direct mode this is the column array's capacity. In DML mode it is
        /// 100 and also serves as the statement's ArrayLength. PutColumnData flushes once a row
        /// number goes past FLoadedRows plus this value.
        /// </summary>
        internal int FBufNumRows;

        /// <summary>
        /// Column count reported by the column array after prepare, kept alongside the row
        /// capacity.
        /// </summary>
        internal System.UInt16 FBufNumCols;

        /// <summary>
        /// Rows already sent in the current load. Batch positions are computed relative to it, so a
        /// 1-based row number R sits at batch index R - FLoadedRows - 1.
        /// </summary>
        internal int FLoadedRows;

        /// <summary>
        /// Bytes per row in FBuffer and the stride between rows. Prepare computes it as the sum of
        /// all column sizes, and each column's offset is the running total of the sizes before it.
        /// </summary>
        internal System.UInt16 FRowSize;

        /// <summary>
        /// Unmanaged buffer of FBufNumRows * FRowSize bytes that holds direct-path values, whose
        /// addresses are handed to the column array. It is allocated in Prepare and freed in
        /// Finish.
        /// </summary>
        internal IntPtr FBuffer;

        /// <summary>
        /// Selects direct-path or DML handling in Prepare, DoLoad, Finish and PutColumnData. The
        /// constructor starts it at lmDirect.
        /// </summary>
        internal TLoadMode FLoadMode;

        /// <summary>
        /// INSERT statement used in DML mode. The constructor creates it without an owner, and
        /// Destroy frees it.
        /// </summary>
        internal TOraSQL FDML;

        internal TDPPutDataEvent FOnPutData;

        internal TDPGetColumnDataEvent FOnGetColumnData;

        internal TDPErrorEvent FOnError;

        [Browsable(true)]
        public TOraSession Session
        {
            get
            {
                // GetSession uses an as cast, so this returns null when the connection is
                // something other than a TOraSession.
                TOraSession result = GetSession();
                return result;
            }

            set
            {
                SetSession(value);
            }
        }

        [Browsable(true)]
        public string TableName
        {
            get
            {
                string result = base.TableName;
                return result;
            }

            set
            {
                base.TableName = value;
            }
        }

        public TDAColumns Columns
        {
            get
            {
                TDAColumns result = base.Columns;
                return result;
            }

            set
            {
                base.Columns = value;
            }
        }

        public bool stored_Columns()
        {
            bool result = base.stored_Columns();
            return result;
        }

        [DefaultValue((short)0)]
        [Browsable(true)]
        public TLoadMode LoadMode
        {
            get
            {
                TLoadMode result = FLoadMode;
                return result;
            }

            set
            {
                FLoadMode = value;
            }
        }

        /// <summary>
        /// Synchronized methods lock on this loader instance, so getting and setting the event
        /// handlers on one loader cannot interleave.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TDPPutDataEvent get_OnPutData()
        {
            TDPPutDataEvent result = FOnPutData;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnPutData([In] TDPPutDataEvent Value)
        {
            SetOnPutData(Value);
        }

        /// <summary>
        /// Adding a handler replaces the single stored delegate instead of combining with it.
        /// Removing clears it only when the given delegate is the one stored. OnGetColumnData and
        /// OnError follow the same pattern.
        /// </summary>
        public event TDPPutDataEvent OnPutData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnPutData(value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (FOnPutData == value)
                {
                    set_OnPutData(null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TDPGetColumnDataEvent get_OnGetColumnData()
        {
            TDPGetColumnDataEvent result = FOnGetColumnData;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnGetColumnData([In] TDPGetColumnDataEvent Value)
        {
            SetOnGetColumnData(Value);
        }

        public event TDPGetColumnDataEvent OnGetColumnData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnGetColumnData(value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (FOnGetColumnData == value)
                {
                    set_OnGetColumnData(null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TDPErrorEvent get_OnError()
        {
            TDPErrorEvent result = FOnError;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnError([In] TDPErrorEvent Value)
        {
            SetOnError(Value);
        }

        public event TDPErrorEvent OnError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnError(value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (FOnError == value)
                {
                    set_OnError(null);
                }
            }
        }

        /// <summary>
        /// Passes straight through to the inherited progress accessors; nothing is adapted here.
        /// </summary>
        public TLoaderProgressEvent OnProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                TLoaderProgressEvent result = base.get_OnProgress();
                return result;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.set_OnProgress(value);
            }
        }

        internal TOraSession GetSession()
        {
            TOraSession result = FConnection as TOraSession;
            return result;
        } // GetSession

        internal void SetSession(TOraSession Value)
        {
            // Stores the session as the inherited Connection, so UsedConnection and GetSession
            // both read it from there.
            base.Connection = Value;
        } // SetSession

        internal void SetOnError([In] TDPErrorEvent Value)
        {
            FOnError = Value;
        } // SetOnError

        internal void SetOnPutData([In] TDPPutDataEvent Value)
        {
            FOnPutData = Value;
            // The base class gets the DAPutDataEvent adapter only while a typed handler exists.
            // Clearing the handler therefore also clears the base callback, rather than leaving an
            // adapter that would call nothing.
            if (FOnPutData != null)
            {
                base.set_OnPutData(new TDAPutDataEvent(DAPutDataEvent));
            }
            else
            {
                base.set_OnPutData(null);
            }
        } // SetOnPutData

        internal void SetOnGetColumnData([In] TDPGetColumnDataEvent Value)
        {
            FOnGetColumnData = Value;
            // Same pattern as SetOnPutData: the base callback is registered only while a typed
            // column-data handler is set.
            if (FOnGetColumnData != null)
            {
                base.set_OnGetColumnData(new TGetColumnDataEvent(DAGetColumnDataEvent));
            }
            else
            {
                base.set_OnGetColumnData(null);
            }
        } // SetOnGetColumnData

        /// <summary>
        /// Adapts the base TDAPutDataEvent signature to TDPPutDataEvent. Sender is cast with as, so
        /// a sender that is not a TOraLoader reaches the handler as null.
        /// </summary>
        internal void DAPutDataEvent(TDALoader Sender)
        {
            if (FOnPutData != null)
            {
                FOnPutData(Sender as TOraLoader);
            }
        } // DAPutDataEvent

        /// <summary>
        /// Adapts the base column-data callback by casting Column to TDPColumn. Value and IsEOF are
        /// passed by reference, so whatever the handler sets flows back to the base caller.
        /// </summary>
        internal void DAGetColumnDataEvent(object Sender, TDAColumn Column, int Row
          , [Borland.Vcl.Variant] ref object Value, ref bool IsEOF)
        {
            if (FOnGetColumnData != null)
            {
                FOnGetColumnData(Sender, Column as TDPColumn, Row, ref Value, ref IsEOF);
            }
        } // DAGetColumnDataEvent

        protected override void BeginConnection()
        {
            // The OCI library is initialized lazily, guarded by OraCall.OCIInited, before the base
            // connection logic runs.
            if (!OraCall.OCIInited)
            {
                OraCall.InitOCI();
            }

            base.BeginConnection();
        } // BeginConnection

        protected override void Prepare()
        {
            base.Prepare();
            // The direct path refuses sessions whose Options.Direct is set, requires the OCI 8.1
            // interface, and rejects sessions forced onto OCI7. Each of these raises before any
            // handle is allocated.
            if (FLoadMode == TLoadMode.lmDirect)
            {
                if (((TOraSession)UsedConnection()).Options.Direct)
                {
                    OraError.RaiseError(OraConsts.SDirectPathLoadingNotSupportedWithDirect);
                }

                OraCall.CheckOCI81();

                if (((TOraSession)UsedConnection()).Options.UseOCI7)
                {
                    OraError.RaiseError("Need Oracle 8i Call Interface");
                }

                byte htype = OCI.OCI_HTYPE_DIRPATH_CTX;
                int status;
                // A context left over from an earlier Prepare is reused. If allocation fails, the
                // handle is zeroed before Check raises, so a later call tries to allocate again.
                if (hDirPathCtx == IntPtr.Zero)
                {
                    status = OraCall.OCIHandleAlloc.Invoke(OraCall.hOCIEnv, ref hDirPathCtx, htype, 0, IntPtr.Zero);
                    if (status != OCI.OCI_SUCCESS)
                    {
                        hDirPathCtx = IntPtr.Zero;
                        OraCall.Check(status, IntPtr.Zero);
                    }
                } // if

                // Pos is 1-based. For "SALES.ORDERS" p is 6, so Substring(6) gives "ORDERS" and
                // Substring(0, 5) gives "SALES". With no dot, the schema defaults to the session's
                // Username. Both names are upper-cased.
                int p = Borland.Delphi.Units.System.Pos(".", TableName);
                string tblName;
                string schema;
                if (p > 0)
                {
                    tblName = MemUtils.AnsiUpperCase(TableName.Substring(p));
                    schema = MemUtils.AnsiUpperCase(TableName.Substring(0, p - 1));
                }
                else
                {
                    tblName = MemUtils.AnsiUpperCase(TableName);
                    schema = MemUtils.AnsiUpperCase(((TOraSession)UsedConnection()).Username);
                }

                // A null string is sent with length 0. Schema and table name must be set on the
                // context before it is prepared.
                OraCall.Check(OraCall.OCIAttrSet3.Invoke(hDirPathCtx, htype, schema, (uint)(schema == null ? 0 : schema.Length), OCI.OCI_ATTR_SCHEMA_NAME, OraCall.hOCIError), IntPtr.Zero);
                OraCall.Check(OraCall.OCIAttrSet3.Invoke(hDirPathCtx, htype, tblName, (uint)(tblName == null ? 0 : tblName.Length), OCI.OCI_ATTR_NAME, OraCall.hOCIError), IntPtr.Zero);

                // The column count is set before OCI_ATTR_LIST_COLUMNS is read, so the returned
                // list holds one parameter per loader column.
                int numcols = Columns.Count;
                OraCall.Check(OraCall.OCIAttrSet2.Invoke(hDirPathCtx, htype, ref numcols, 0, OCI.OCI_ATTR_NUM_COLS, OraCall.hOCIError), IntPtr.Zero);

                int tableh = 0;
                // The column list comes back as a parameter descriptor, and its OCI_ATTR_PTYPE is
                // then read to check that it is a list.
                OraCall.Check(OraCall.OCIAttrGet2.Invoke(hDirPathCtx, htype, ref tableh, IntPtr.Zero, OCI.OCI_ATTR_LIST_COLUMNS
                  , OraCall.hOCIError), IntPtr.Zero);

                IntPtr colh = (IntPtr)tableh;
                int paramstat = 0;
                OraCall.Check(OraCall.OCIAttrGet2.Invoke(colh, OCI.OCI_DTYPE_PARAM, ref paramstat, IntPtr.Zero, OCI.OCI_ATTR_PTYPE, OraCall.hOCIError), IntPtr.Zero);
                System.Byte paramdty = (System.Byte)paramstat;

                if (paramdty != OCI.OCI_PTYPE_LIST)
                {
                    Debug.Assert(false);
                }

                FRowSize = 0;
                int idx;
                int colcnt;
                IntPtr parmh = IntPtr.Zero;
                // Parameter positions passed to OCIParamGet are 1-based, hence 1 + idx. Each
                // column parameter receives name, type and size, plus optional precision, scale
                // and date format, and is then freed.
                for (idx = 0, colcnt = numcols - 1; idx <= colcnt; idx++)
                {
                    OraCall.Check(OraCall.OCIParamGet.Invoke(colh, OCI.OCI_DTYPE_PARAM, OraCall.hOCIError, ref parmh, (uint)(1 + idx)), IntPtr.Zero);

                    string colName = Columns[idx].Name;
                    OraCall.Check(OraCall.OCIAttrSet3.Invoke(parmh, OCI.OCI_DTYPE_PARAM, colName
                      , (uint)(colName == null ? 0 : colName.Length), OCI.OCI_ATTR_NAME, OraCall.hOCIError), IntPtr.Zero);

                    int col_type;
                    // Maps the loader's column type to an OCI external type. Any other type raises
                    // SUnknownDataType before the attribute is set.
                    switch (((TDPColumn)Columns[idx]).get_DataType())
                    {
                        case TDAColumnDataType.ctString:
                            col_type = OCI.SQLT_CHR;
                            break;
                        case TDAColumnDataType.ctDate:
                            col_type = OCI.SQLT_DAT;
                            break;
                        case TDAColumnDataType.ctInteger:
                            col_type = OCI.SQLT_INT;
                            break;
                        case TDAColumnDataType.ctFloat:
                            col_type = OCI.SQLT_FLT;
                            break;
                        case TDAColumnDataType.ctUInteger:
                            col_type = OCI.SQLT_UIN;
                            break;
                        default:
                            OraError.RaiseError(DAConsts.SUnknownDataType);
                            col_type = 0;
                            break;
                    } // switch

                    OraCall.Check(OraCall.OCIAttrSet2.Invoke(parmh, OCI.OCI_DTYPE_PARAM, ref col_type, 0, OCI.OCI_ATTR_DATA_TYPE, OraCall.hOCIError), IntPtr.Zero);

                    // FSize is both the declared data size sent to OCI and the width this column
                    // takes in every FBuffer row.
                    int col_size = ((TDPColumn)Columns[idx]).FSize;
                    OraCall.Check(OraCall.OCIAttrSet2.Invoke(parmh, OCI.OCI_DTYPE_PARAM, ref col_size, 0, OCI.OCI_ATTR_DATA_SIZE, OraCall.hOCIError), IntPtr.Zero);

                    // Precision and scale are sent only when positive, and a date format only when
                    // it is non-empty; otherwise the attribute is left unset.
                    if (((TDPColumn)Columns[idx]).FPrecision > 0)
                    {
                        int col_prec = ((TDPColumn)Columns[idx]).FPrecision;
                        OraCall.Check(OraCall.OCIAttrSet2.Invoke(parmh, OCI.OCI_DTYPE_PARAM, ref col_prec, 0, OCI.OCI_ATTR_PRECISION, OraCall.hOCIError), IntPtr.Zero);
                    }

                    if (((TDPColumn)Columns[idx]).FScale > 0)
                    {
                        int col_scale = ((TDPColumn)Columns[idx]).FScale;
                        OraCall.Check(OraCall.OCIAttrSet2.Invoke(parmh, OCI.OCI_DTYPE_PARAM, ref col_scale, 0, OCI.OCI_ATTR_SCALE, OraCall.hOCIError), IntPtr.Zero);
                    }

                    if (!string.IsNullOrEmpty(((TDPColumn)Columns[idx]).FDateFormat))
                    {
                        OraCall.Check(OraCall.OCIAttrSet3.Invoke(parmh, OCI.OCI_DTYPE_PARAM, ((TDPColumn)Columns[idx]).FDateFormat
                          , (uint)((TDPColumn)Columns[idx]).FDateFormat.Length, OCI.OCI_ATTR_DATEFORMAT, OraCall.hOCIError), IntPtr.Zero);
                    }

                    if (((TDPColumn)Columns[idx]).FScale > 0)
                    {
                        int ldefault = 1;
                        OraCall.Check(OraCall.OCIAttrSet2.Invoke(parmh, OCI.OCI_DTYPE_PARAM, ref ldefault, 0, OCI.OCI_ATTR_CHARSET_ID, OraCall.hOCIError), IntPtr.Zero);
                    }

                    OraCall.Check(OraCall.OCIDescriptorFree.Invoke(parmh, OCI.OCI_DTYPE_PARAM), IntPtr.Zero);

                    ((TDPColumn)Columns[idx]).FOffset = FRowSize;
                    // The column's offset was set to the running total just before this addition.
                    // Sizes 10, 21 and 4 give offsets 0, 10 and 31 and an FRowSize of 35. The sum
                    // is cast to ushort, so a total above 65535 wraps.
                    FRowSize = (ushort)((uint)(FRowSize) + (ushort)col_size);
                } // for

                // The context's buffer size attribute is set to 131072 bytes before the context is
                // prepared.
                int bufSize = 131072;
                OraCall.Check(OraCall.OCIAttrSet2.Invoke(hDirPathCtx, OCI.OCI_HTYPE_DIRPATH_CTX, ref bufSize, 0, OCI.OCI_ATTR_BUF_SIZE, OraCall.hOCIError), IntPtr.Zero);

                // If OCIDirPathPrepare fails, the context is freed and zeroed before the exception
                // is rethrown, so the next Prepare allocates a new context instead of reusing this
                // one.
                try
                {
                    OraCall.Check(OraCall.OCIDirPathPrepare.Invoke(hDirPathCtx, ((TOraSession)UsedConnection()).OCISvcCtx, OraCall.hOCIError), IntPtr.Zero);
                }
                catch (Exception)
                {
                    OraCall.Check(OraCall.OCIHandleFree.Invoke(hDirPathCtx, OCI.OCI_HTYPE_DIRPATH_CTX), IntPtr.Zero);
                    hDirPathCtx = IntPtr.Zero;
                    throw;
                } // try

                // The column array and stream are allocated as children of the prepared context,
                // and only when not already present.
                if (hColumnArray == IntPtr.Zero)
                {
                    htype = OCI.OCI_HTYPE_DIRPATH_COLUMN_ARRAY;
                    OraCall.Check(OraCall.OCIHandleAlloc.Invoke(hDirPathCtx, ref hColumnArray, htype, 0, IntPtr.Zero), IntPtr.Zero);
                } // if

                if (hStream == IntPtr.Zero)
                {
                    htype = OCI.OCI_HTYPE_DIRPATH_STREAM;
                    OraCall.Check(OraCall.OCIHandleAlloc.Invoke(hDirPathCtx, ref hStream, htype, 0, IntPtr.Zero), IntPtr.Zero);
                } // if

                // The column array's row capacity, read after prepare, sets FBufNumRows. The same
                // local variable is then reused to read the column count.
                int rows = 0;
                OraCall.Check(OraCall.OCIAttrGet2.Invoke(hColumnArray, OCI.OCI_HTYPE_DIRPATH_COLUMN_ARRAY, ref rows, IntPtr.Zero, OCI.OCI_ATTR_NUM_ROWS
                  , OraCall.hOCIError), IntPtr.Zero);
                FBufNumRows = rows;

                OraCall.Check(OraCall.OCIAttrGet2.Invoke(hColumnArray, OCI.OCI_HTYPE_DIRPATH_COLUMN_ARRAY, ref rows, IntPtr.Zero, OCI.OCI_ATTR_NUM_COLS
                  , OraCall.hOCIError), IntPtr.Zero);
                FBufNumCols = (ushort)rows;

                // The buffer holds exactly one batch; for example 100 rows of 35 bytes give 3500
                // bytes. Reset then zeroes FLoadedRows and resets the array and stream.
                FBuffer = Marshal.AllocHGlobal(FBufNumRows * FRowSize);
                Reset();
            }
            else
            {
                // DML branch. It builds one INSERT with a quoted column name and a matching named
                // placeholder per column, so columns A and B on table T give INSERT INTO T("A",
                // "B") VALUES (:"A", :"B"). TableName is inserted as written.
                FDML.Session = (TOraSession)UsedConnection();
                string sql = "INSERT INTO " + TableName + "(";
                int i;
                int icnt;
                for (i = 0, icnt = Columns.Count - 1; i <= icnt; i++)
                {
                    if (i > 0)
                    {
                        sql += ", ";
                    }

                    sql += "\"" + Columns[i].Name + "\"";
                } // for

                sql += ") VALUES (";
                for (i = 0, icnt = Columns.Count - 1; i <= icnt; i++)
                {
                    if (i > 0)
                    {
                        sql += ", ";
                    }

                    sql += ":\"" + Columns[i].Name + "\"";
                } // for

                sql += ")";
                FDML.SQL.Text = sql;

                // Params are indexed by column position i, which relies on the parameters
                // following the order in which the placeholders were written.
                for (i = 0, icnt = Columns.Count - 1; i <= icnt; i++)
                {
                    TFieldType dType;
                    switch (((TDPColumn)Columns[i]).get_DataType())
                    {
                        case TDAColumnDataType.ctString:
                            dType = TFieldType.ftString;
                            break;
                        case TDAColumnDataType.ctDate:
                            dType = TFieldType.ftDateTime;
                            break;
                        case TDAColumnDataType.ctFloat:
                            dType = TFieldType.ftFloat;
                            break;
                        // Unsigned integers bind as ftInteger, the same as signed ones.
                        case TDAColumnDataType.ctUInteger:
                            dType = TFieldType.ftInteger;
                            break;
                        case TDAColumnDataType.ctInteger:
                            dType = TFieldType.ftInteger;
                            break;
                        default:
                            OraError.RaiseError(DAConsts.SUnknownDataType);
                            dType = TFieldType.ftUnknown;
                            break;
                    } // switch

                    FDML.Params[i].DataType = dType;
                    // A parameter size is set only for string columns with a positive FSize; other
                    // types keep the size that follows from their data type.
                    if ((((TDPColumn)Columns[i]).get_DataType() == TDAColumnDataType.ctString) && (((TDPColumn)Columns[i]).FSize > 0))
                    {
                        FDML.Params[i].Size = ((TDPColumn)Columns[i]).FSize;
                    }
                } // for

                // DML batches hold 100 rows. Setting FLastRow to -1 marks that no rows are
                // pending, so PutData's FLastRow >= FLoadedRows test stays false until a row is
                // put.
                FBufNumRows = 100;
                FLoadedRows = 0;
                FLastRow = -1;
                FDML.ArrayLength = FBufNumRows;
                FDML.Prepare();
            }
        } // Prepare

        protected override void Reset()
        {
            // Clears the loaded-row counter and resets the column array and stream only when they
            // are allocated. In DML mode both handles are zero, so only the base state and the
            // counter change.
            base.Reset();
            FLoadedRows = 0;
            if (hColumnArray != IntPtr.Zero)
            {
                OraCall.Check(OraCall.OCIDirPathColArrayReset.Invoke(hColumnArray, OraCall.hOCIError), IntPtr.Zero);
            }

            if (hStream != IntPtr.Zero)
            {
                OraCall.Check(OraCall.OCIDirPathStreamReset.Invoke(hStream, OraCall.hOCIError), IntPtr.Zero);
            }
        } // Reset

        protected override void PutData()
        {
            base.PutData();
            // Rows FLoadedRows through FLastRow (zero-based) are unsent. With FLoadedRows 200 and
            // FLastRow 249, DoLoad sends the remaining 50.
            if (FLastRow >= FLoadedRows)
            {
                DoLoad();
            }
        } // PutData

        protected override void DoLoad()
        {
            if (FLoadMode == TLoadMode.lmDirect)
            {
                // j is the column-array offset of the next row to convert, and cnt is the number
                // of pending rows. Action starts as dpFail, so with no error handler any error is
                // rethrown.
                int j = 0;
                System.UInt16 err_col = 0;
                int cnt = FLastRow - FLoadedRows + 1;
                TDPErrorAction Action = TDPErrorAction.dpFail;

                do
                {
                    int status;
                    int processed;
                    int idx = 0;
                    // Converts pending rows starting at offset j. ROW_COUNT is then read to find
                    // how many rows the conversion covered, even when the status is not
                    // OCI_SUCCESS.
                    status = OraCall.OCIDirPathColArrayToStream.Invoke(hColumnArray, hDirPathCtx, hStream, OraCall.hOCIError, (uint)(cnt), (uint)(j));
                    OraCall.Check(OraCall.OCIAttrGet2.Invoke(hColumnArray, OCI.OCI_HTYPE_DIRPATH_COLUMN_ARRAY, ref idx, IntPtr.Zero, OCI.OCI_ATTR_ROW_COUNT, OraCall.hOCIError), IntPtr.Zero);
                    int numrows = idx;
                    // When OraCall.OCIVersion is at least 8170, ROW_COUNT is used as a count
                    // relative to j; otherwise it is used as an absolute position. With j 40 and
                    // ROW_COUNT 60, processed is 60 in the first case and 20 in the second.
                    if (OraCall.OCIVersion >= 8170)
                    {
                        processed = numrows;
                    }
                    else
                    {
                        processed = numrows - j;
                    }

                    // On a non-success status, j moves to the next unconverted row. When j is 0
                    // both rules agree: ROW_COUNT 30 gives j 30.
                    if (status != OCI.OCI_SUCCESS)
                    {
                        if (OraCall.OCIVersion >= 8170)
                        {
                            j += numrows;
                        }
                        else
                        {
                            j = numrows;
                        }

                        // On a conversion error, COL_COUNT identifies the failing column, and
                        // Check raises so the handler gets an exception object together with row
                        // FLoadedRows + numrows. dpFail rethrows, dpAbort leaves the loop, and any
                        // other action skips the row by counting it as processed and moving j past
                        // it.
                        if (status == OCI.OCI_ERROR)
                        {
                            try
                            {
                                OraCall.Check(OraCall.OCIAttrGet2.Invoke(hColumnArray, OCI.OCI_HTYPE_DIRPATH_COLUMN_ARRAY, ref idx, IntPtr.Zero, OCI.OCI_ATTR_COL_COUNT, OraCall.hOCIError), IntPtr.Zero);
                                err_col = (ushort)idx;
                                OraCall.Check(status, IntPtr.Zero);
                            }
                            catch (Exception E)
                            {
                                Action = TDPErrorAction.dpFail;
                                if (FOnError != null)
                                {
                                    FOnError(this, E, err_col, FLoadedRows + numrows, ref Action);
                                }

                                if (Action != TDPErrorAction.dpAbort)
                                {
                                    if (Action == TDPErrorAction.dpFail)
                                    {
                                        throw;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            } // try

                            processed++;
                            j++;
                        } // if
                    }   // if

                    // The stream is loaded even after a skipped conversion error, so rows
                    // converted before the error still reach the table. On OCI_ERROR, err_col
                    // starts at 0 in case reading COL_COUNT fails.
                    status = OraCall.OCIDirPathLoadStream.Invoke(hDirPathCtx, hStream, OraCall.hOCIError);
                    if (status == OCI.OCI_ERROR)
                    {
                        err_col = 0;
                    }

                    // Load errors follow the same policy as conversion errors: dpFail rethrows,
                    // dpAbort leaves the loop, and other actions continue with the rows counted as
                    // processed.
                    try
                    {
                        OraCall.Check(OraCall.OCIAttrGet2.Invoke(hColumnArray, OCI.OCI_HTYPE_DIRPATH_COLUMN_ARRAY, ref idx, IntPtr.Zero, OCI.OCI_ATTR_ROW_COUNT, OraCall.hOCIError), IntPtr.Zero);
                        numrows = idx;
                        OraCall.Check(OraCall.OCIAttrGet2.Invoke(hColumnArray, OCI.OCI_HTYPE_DIRPATH_COLUMN_ARRAY, ref idx, IntPtr.Zero, OCI.OCI_ATTR_COL_COUNT, OraCall.hOCIError), IntPtr.Zero);
                        err_col = (ushort)idx;
                        OraCall.Check(status, IntPtr.Zero);
                    }
                    catch (Exception E)
                    {
                        Action = TDPErrorAction.dpFail;
                        if (FOnError != null)
                        {
                            FOnError(this, E, err_col, FLoadedRows + numrows, ref Action);
                        }

                        if (Action != TDPErrorAction.dpAbort)
                        {
                            if (Action == TDPErrorAction.dpFail)
                            {
                                throw;
                            }
                        }
                        else
                        {
                            break;
                        }
                    } // try

                    // The stream is reset after each load so the next conversion starts empty.
                    // FLoadedRows advances by the processed rows, and the loop repeats until rows
                    // through FLastRow are counted.
                    OraCall.Check(OraCall.OCIDirPathStreamReset.Invoke(hStream, OraCall.hOCIError), IntPtr.Zero);

                    FLoadedRows += processed;
                } while (FLoadedRows < FLastRow + 1);

                if (Action != TDPErrorAction.dpAbort)
                {
                    if (FLoadedRows != FLastRow + 1)
                    {
                        Debug.Assert(false);
                    }
                }

                // Resetting the column array lets the next batch start at index 0, matching the
                // positions Row - FLoadedRows - 1 that PutColumnData computes.
                OraCall.Check(OraCall.OCIDirPathColArrayReset.Invoke(hColumnArray, OraCall.hOCIError), IntPtr.Zero);

                // After an abort, the array is reset first, and then SysUtils.Abort raises
                // Delphi's silent abort exception to the caller.
                if (Action == TDPErrorAction.dpAbort)
                {
                    SysUtils.Abort();
                }
            }
            else
            {
                // DML mode executes the statement as an array of cnt rows, with parameter items 1
                // through cnt holding the batch.
                int cnt = FLastRow - FLoadedRows + 1;
                FDML.Execute(cnt);
                FLoadedRows += cnt;
            }
        } // DoLoad

        protected override void Finish()
        {
            if (FLoadMode == TLoadMode.lmDirect)
            {
                // The direct path is finished before its handles are freed. The children, column
                // array and stream, are freed before their parent context, and all three are
                // zeroed so a later Prepare allocates them fresh.
                Reset();
                byte htype;
                if (hDirPathCtx != IntPtr.Zero)
                {
                    OraCall.Check(OraCall.OCIDirPathFinish.Invoke(hDirPathCtx, OraCall.hOCIError), IntPtr.Zero);
                    htype = OCI.OCI_HTYPE_DIRPATH_COLUMN_ARRAY;
                    OraCall.Check(OraCall.OCIHandleFree.Invoke(hColumnArray, htype), IntPtr.Zero);
                    htype = OCI.OCI_HTYPE_DIRPATH_STREAM;
                    OraCall.Check(OraCall.OCIHandleFree.Invoke(hStream, htype), IntPtr.Zero);
                    htype = OCI.OCI_HTYPE_DIRPATH_CTX;
                    OraCall.Check(OraCall.OCIHandleFree.Invoke(hDirPathCtx, htype), IntPtr.Zero);
                    hColumnArray = IntPtr.Zero;
                    hStream = IntPtr.Zero;
                    hDirPathCtx = IntPtr.Zero;
                }

                // The row buffer is freed whether or not a context existed.
                Marshal.FreeHGlobal(FBuffer);
                FBuffer = IntPtr.Zero;
            }
            else
            {
                // In old transaction mode the constructor turned AutoCommit off, so the whole load
                // is committed once here. Otherwise AutoCommit is on and no commit is issued.
                FDML.UnPrepare();
                if (Units.OraLoader.__OraLoaderOldTransactionMode)
                {
                    FDML.Session.Commit();
                }
            }

            base.Finish();
        }

        protected override TCustomDAConnection UsedConnection()
        {
            TCustomDAConnection result;
            // Falls back to Ora.DefSession only when no connection is assigned and UseDefSession
            // is on; otherwise the result is null.
            if (base.Connection != null)
            {
                result = base.Connection;
            }
            else if (Ora.UseDefSession)
            {
                result = Ora.DefSession;
            }
            else
            {
                result = null;
            }

            return result;
        } // UsedConnection

        protected override TDAColumnDataType ConvertDataTypeToColumnType([In] System.UInt16 DataType)
        {
            TDAColumnDataType result;
            // Maps five type codes to ctDate, one to ctFloat and one to ctString. Every other code
            // goes to the base conversion.
            switch (DataType)
            {
                case 109:
                case 110:
                case 111:
                case 112:
                case 113:
                    result = TDAColumnDataType.ctDate;
                    break;
                case 115:
                    result = TDAColumnDataType.ctFloat;
                    break;
                case 117:
                    result = TDAColumnDataType.ctString;
                    break;
                default:
                    result = base.ConvertDataTypeToColumnType(DataType);
                    break;
            } // switch

            return result;
        } // ConvertDataTypeToColumnType

        protected override void FillColumn(TDAColumn Column, TFieldDesc FieldDesc)
        {
            base.FillColumn(Column, FieldDesc);
            TDPColumn ldaColumn = Column as TDPColumn;
            // Sizes follow the field type. For numeric codes, scale 0 keeps Size equal to Length,
            // while Length 10 with Scale 2 gives 10 + 2 + 1 = 13. For date and time codes, Size
            // equals the length of the assigned format text: 10 for "hh24:mi:ss" or "dd.mm.yyyy"
            // and 21 for both combined. Codes not listed keep the base values.
            switch (FieldDesc.DataType)
            {
                case 1:
                case 20:
                case 25:
                    ldaColumn.Size = FieldDesc.Length;
                    break;
                case 4:
                case 5:
                case 12:
                case 115:
                    ldaColumn.Precision = FieldDesc.Length;
                    ldaColumn.Scale = FieldDesc.Scale;
                    if (FieldDesc.Scale == 0)
                    {
                        ldaColumn.Size = FieldDesc.Length;
                    }
                    else
                    {
                        ldaColumn.Size = FieldDesc.Length + FieldDesc.Scale + 1;
                    }

                    break;
                case 26:
                    ldaColumn.Size = FieldDesc.Length;
                    break;
                case 117:
                    ldaColumn.Size = FieldDesc.Length;
                    break;
                case 7:
                    ldaColumn.DateFormat = "hh24:mi:ss";
                    ldaColumn.Size = 10;
                    break;
                case 6:
                case 112:
                    ldaColumn.DateFormat = "dd.mm.yyyy";
                    ldaColumn.Size = 10;
                    break;
                case 8:
                    ldaColumn.DateFormat = "dd.mm.yyyy hh24:mi:ss";
                    ldaColumn.Size = 21;
                    break;
                case 109:
                case 110:
                case 111:
                case 113:
                    ldaColumn.DateFormat = "dd.mm.yyyy hh24:mi:ss";
                    ldaColumn.Size = 21;
                    break;
            } // switch
        } // FillColumn

        public TOraLoader(Component Owner)
            : base(Owner)
        {
            // The statement has no owner and is freed in Destroy. AutoCommit is the opposite of
            // the old transaction mode, which pairs with the single commit in Finish.
            FDML = new TOraSQL(null);
            FDML.AutoCommit = !Units.OraLoader.__OraLoaderOldTransactionMode;
            hDirPathCtx = IntPtr.Zero;
            hColumnArray = IntPtr.Zero;
            hStream = IntPtr.Zero;
            FBuffer = IntPtr.Zero;
            FLoadMode = TLoadMode.lmDirect;
            FSkipReadOnlyFieldDescs = false;
        } // Create

        public override void Destroy()
        {
            // The Disposed_ flag makes teardown run once. The owned statement is freed before the
            // base destruction.
            if (!Disposed_)
            {
                FDML.Free();

                base.Destroy();

                Disposed_ = true;
            }
        } // Destroy

        public override void PutColumnData(int Col, int Row, [In] [Variant] object Value)
        {
            // Batch-overflow check. With FLoadedRows 0 and FBufNumRows 100, row 101 exceeds 100,
            // so pending rows are loaded first. Afterwards FLoadedRows is 100 and row 101 lands at
            // batch index 0.
            if (Row > FLoadedRows + FBufNumRows)
            {
                DoLoad();
            }

            base.PutColumnData(Col, Row, Value);

            // Rows at or below FLoadedRows belong to a batch already sent and are rejected.
            if (Row <= FLoadedRows)
            {
                OraError.RaiseError("Invalid row number");
            }

            if (FLoadMode == TLoadMode.lmDirect)
            {
                var column = Columns[Col] as TDPColumn;
                ColumnRef columnRef = new ColumnRef();
                columnRef.Column = column;
                byte isnull = 0;
                int len;
                // Address of this value in FBuffer. With FLoadedRows 100, row 103, FRowSize 35 and
                // offset 10, pos is (103 - 100 - 1) * 35 + 10 = 80 bytes in.
                IntPtr pos = FBuffer + ((Row - FLoadedRows - 1) * FRowSize + column.Offset);
                // len defaults to the column size, and null, date, integer and float values are
                // registered with this length.
                len = column.FSize;
                bool isnullVariant;
                bool CallInherited;
                string S = null;
                int I = 0;
                object sep = null;
                // A null value only sets the null flag; nothing is written, but the column array
                // entry is still set below.
                if (Variants.VarIsNull(Value))
                {
                    isnull = 1;
                }
                else
                {
                    isnullVariant = false;
                    CallInherited = false;
                    switch (column.get_DataType())
                    {
                        case TDAColumnDataType.ctString:
                            // For string columns the variant type code chooses the conversion.
                            // Codes 0 and 1, and any code not listed, end in ThrowConversionError.
                            switch (Variants.VarType(Value))
                            {
                                case 0:
                                case 1:
                                    {
                                        isnullVariant = true;
                                        break;
                                    }
                                case 2:
                                case 3:
                                case 16:
                                case 17:
                                case 18:
                                case 19:
                                    S = SysUtils.IntToStr(Convert.ToInt64(Value));
                                    break;
                                case 4:
                                case 5:
                                case 6:
                                    // For this conversion SysUtils.DecimalSeparator is temporarily
                                    // replaced with the first character of the connection property
                                    // read through GetProp, then restored. The number text
                                    // therefore uses that separator rather than the local one.
                                    string tmpSep = SysUtils.DecimalSeparator;
                                    TOraUtils.GetIConnection(TOraUtils.MetaTOraUtils.ou, (TOraSession)UsedConnection()).GetProp(1021, ref sep);
                                    SysUtils.DecimalSeparator = Variants.VarToStr(sep).Substring(0, 1);
                                    S = SysUtils.FloatToStr(Convert.ToDouble(Value));
                                    SysUtils.DecimalSeparator = tmpSep;
                                    break;
                                case 7:
                                    // Date text uses the column's DateFormat when set, as
                                    // FillColumn does, and falls back to DateToStr otherwise.
                                    if (!string.IsNullOrEmpty(column.DateFormat))
                                    {
                                        S = SysUtils.FormatDateTime(column.DateFormat, Convert.ToDateTime(Value));
                                    }
                                    else
                                    {
                                        S = SysUtils.DateToStr(Convert.ToDateTime(Value));
                                    }

                                    break;
                                case 8:
                                case 22:
                                    S = Variants.VarToStr(Value);
                                    break;
                                default:
                                    CallInherited = true;
                                    break;
                            } // switch

                            if (!isnullVariant && !CallInherited)
                            {
                                if (S == null)
                                {
                                    I = 0;
                                }
                                else
                                {
                                    I = S.Length;
                                }

                                // The text is cut to the column size: a 30-character string in a
                                // size 20 column copies 20 ANSI bytes with no terminator and
                                // registers length 20.
                                len = I;
                                if (len > column.FSize)
                                {
                                    len = column.FSize;
                                }

                                IntPtr pAnsi = Marshal.StringToHGlobalAnsi(S);
                                try
                                {
                                    MemUtils.CopyBuffer(pAnsi, pos, (uint)len);
                                }
                                finally
                                {
                                    Marshal.FreeHGlobal(pAnsi);
                                }
                            } // if

                            if (isnullVariant || CallInherited)
                            {
                                ThrowConversionError(ref columnRef);
                            } // if

                            break;
                        case TDAColumnDataType.ctDate:
                            // Date columns accept only variant type 7, which is written as an
                            // Oracle date at pos; any other type raises.
                            if (Variants.VarType(Value) == 7)
                            {
                                OraClasses.DateTimeToOraDate(Convert.ToDateTime(Value), pos);
                            }
                            else
                            {
                                ThrowConversionError(ref columnRef);
                            }

                            break;
                        case TDAColumnDataType.ctInteger:
                        case TDAColumnDataType.ctUInteger:
                            // Integer columns always write a 4-byte Int32 at pos. Numeric variants
                            // go through Convert.ToInt32, and string variants are parsed by
                            // StrToInt, which raises on non-numeric text.
                            switch (Variants.VarType(Value))
                            {
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 16:
                                case 17:
                                case 18:
                                case 19:
                                    Marshal.WriteInt32(pos, Convert.ToInt32(Value));
                                    break;
                                case 8:
                                case 22:
                                    Marshal.WriteInt32(pos, SysUtils.StrToInt(Variants.VarToStr(Value)));
                                    break;
                                default:
                                    CallInherited = true;
                                    break;
                            } // switch

                            if (isnullVariant || CallInherited)
                            {
                                ThrowConversionError(ref columnRef);
                            } // if

                            break;
                        case TDAColumnDataType.ctFloat:
                            // Float columns write the 8-byte bit pattern of a double at pos,
                            // converting numeric variants directly and parsing string variants
                            // with StrToFloat.
                            switch (Variants.VarType(Value))
                            {
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 16:
                                case 17:
                                case 18:
                                case 19:
                                    Marshal.WriteInt64(pos, BitConverter.DoubleToInt64Bits(Convert.ToDouble(Value)));
                                    break;
                                case 8:
                                case 22:
                                    Marshal.WriteInt64(pos, BitConverter.DoubleToInt64Bits(SysUtils.StrToFloat(Variants.VarToStr(Value))));
                                    break;
                                default:
                                    CallInherited = true;
                                    break;
                            } // switch

                            if (isnullVariant || CallInherited)
                            {
                                ThrowConversionError(ref columnRef);
                            } // if

                            break;
                        default:
                            ThrowConversionError(ref columnRef);
                            break;
                    } // switch
                } // if

                // Registers the value at batch row Row - FLoadedRows - 1 and column Col, with its
                // buffer address, byte length and null flag. DoLoad later converts these entries.
                OraCall.Check(OraCall.OCIDirPathColArrayEntrySet.Invoke(hColumnArray, OraCall.hOCIError, (uint)(Row - FLoadedRows - 1)
                  , (ushort)(Col), pos, (uint)len, isnull), IntPtr.Zero);
            }
            else
            {
                // Parameter items are 1-based and wrap per batch: with FBufNumRows 100, row 100
                // goes to item 100 and row 101 to item 1.
                FDML.Params[Col].set_ItemValue((Row - 1) % FBufNumRows + 1, Value);
            }
        } // PutColumnData

        /// <summary>
        /// Always throws EConvertError naming the column. The ColumnRef only carries the column
        /// into the message.
        /// </summary>
        private static void ThrowConversionError([In] ref ColumnRef Ref)
        {
            throw new EConvertError("Cannot convert data for " + Ref.Column.Name + " column");
        } // ThrowConversionError

        static TOraLoader()
        {
            // Runs the Units.OraLoader class constructor first, so its static state, including
            // __OraLoaderOldTransactionMode, is set before any instance reads it.
            RuntimeHelpers.RunClassConstructor(typeof(Units.OraLoader).TypeHandle);
        }
    } // TOraLoader

}
