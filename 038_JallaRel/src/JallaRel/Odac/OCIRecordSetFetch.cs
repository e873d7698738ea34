// TOCIRecordSet's describe, define and fetch, written from the DAC core's callers (InitFields, Fetch) and the OCI
// API: the executed query's select list is read through OCIParamGet/OCIAttrGet into field descriptions, each
// column is defined (OCIDefineByPos) into a fetch buffer of its own, and rows are fetched one OCIStmtFetch at a
// time into the record store.
using System;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Odac.Units;
using static JallaRel.Dac.Units.MemData;

namespace JallaRel.Odac
{
    public partial class TOCIFieldDesc
    {
        /// <summary>The OCI external type the column is fetched as (SQLT_...) and the size of its fetch buffer.</summary>
        internal ushort FetchType;
        internal int FetchSize;

        /// <summary>Takes a select-list column as OCI describes it (internal type code, size in bytes, precision,
        /// scale): NUMBER with no decimals fetches as a 4- or 8-byte integer up to 9 or 18 digits, other numbers
        /// as a double; DATE and TIMESTAMPs as a date; RAW as bytes; LONG and CLOB as memo, LONG RAW and BLOB as
        /// blob (64 KB at most: OCI returns their data in the fetch buffer); anything else as text.</summary>
        public void SetOCIType(int OCIType, int DataSize, int Precision, int Scale)
        {
            Fixed = OCIType == 96;
            Length = (ushort)(OCIType == 11 || OCIType == 104 ? 18 : OCIType == 182 || OCIType == 183 ? 40 : DataSize);
            switch (OCIType)
            {
                case 2 when Scale == 0 && Precision > 0 && Precision <= 18:
                    DataType = Precision <= 9 ? dtInteger : dtLargeint; Size = (ushort)(Precision <= 9 ? 4 : 8); FetchType = 3; break; // SQLT_INT
                case 2: case 100: case 101:
                    DataType = dtFloat; Size = 8; FetchType = 4; this.Scale = (ushort)Math.Max(Scale, 0); break; // SQLT_FLT
                case 12: case 180: case 181: case 231:
                    DataType = dtDateTime; Size = 8; FetchType = 12; FetchSize = 7; return; // SQLT_DAT, the 7-byte DATE
                case 23:
                    DataType = dtVarBytes; Size = (ushort)(Length + 2); FetchType = 23; FetchSize = Length; return; // SQLT_BIN
                case 8: case 112: case 24: case 113:
                    DataType = OCIType == 8 || OCIType == 112 ? dtMemo : dtBlob; Size = (ushort)IntPtr.Size;
                    FetchType = (ushort)(DataType == dtMemo ? 8 : 24); FetchSize = 65535; return; // SQLT_LNG, SQLT_LBI
                default:
                    DataType = dtString; Size = (ushort)(Length + 1); FetchType = 5; break; // SQLT_STR, null-terminated
            }
            FetchSize = Size;
        }
    }

    public partial class TOCIRecordSet
    {
        /// <summary>Each defined column's buffer: its indicator (sb2), its returned length (ub2), then the value.</summary>
        IntPtr[] FDefineBufs = new IntPtr[0];

        /// <summary>Describes the executed query's select list: a field for each column, with its name, type and size.</summary>
        protected override void InternalInitFields()
        {
            base.InternalInitFields();
            var Command = (TOCICommand)FCommand;
            if (Command.GetSQLType() != TOCICommand.SQL_SELECT) return;
            int Count = ChangeDescriptor.Int(Command.hOCIStmt, OraCall.OCI_HTYPE_STMT, 18 /* OCI_ATTR_PARAM_COUNT */);
            for (uint i = 1; i <= Count; i++)
            {
                IntPtr Param = IntPtr.Zero;
                FConnection.Check(OraCall.OCIParamGet(Command.hOCIStmt, OraCall.OCI_HTYPE_STMT, FConnection.hOCIError, ref Param, i));
                try
                {
                    var Field = new TOCIFieldDesc { FieldNo = (ushort)(FFields.Count + 1) };
                    Field.Name = Field.ActualName = ChangeDescriptor.Text(Param, OraCall.OCI_DTYPE_PARAM, OraCall.OCI_ATTR_NAME);
                    Field.SetOCIType((ushort)ChangeDescriptor.Int(Param, OraCall.OCI_DTYPE_PARAM, OraCall.OCI_ATTR_DATA_TYPE),
                        (ushort)ChangeDescriptor.Int(Param, OraCall.OCI_DTYPE_PARAM, OraCall.OCI_ATTR_DATA_SIZE),
                        (short)ChangeDescriptor.Int(Param, OraCall.OCI_DTYPE_PARAM, OraCall.OCI_ATTR_PRECISION),
                        (sbyte)ChangeDescriptor.Int(Param, OraCall.OCI_DTYPE_PARAM, OraCall.OCI_ATTR_SCALE));
                    Field.Required = (byte)ChangeDescriptor.Int(Param, OraCall.OCI_DTYPE_PARAM, 7 /* OCI_ATTR_IS_NULL */) == 0;
                    FFields.Add(Field);
                }
                finally { OraCall.OCIDescriptorFree(Param, OraCall.OCI_DTYPE_PARAM); }
            }
        }

        /// <summary>Defines each described column, by its position in the select list, into a buffer of its own.</summary>
        void Define(TOCICommand Command)
        {
            FreeDefines();
            FDefineBufs = new IntPtr[FieldCount];
            uint Position = 0;
            for (int i = 0; i < FieldCount; i++)
                if (Fields[i] is TOCIFieldDesc Field && Field.FetchSize > 0 && Field.FieldDescKind == TFieldDescKind.fdkData)
                {
                    IntPtr Buf = FDefineBufs[i] = Marshal.AllocHGlobal(Field.FetchSize + 4), hDefine = IntPtr.Zero;
                    FConnection.Check(OraCall.OCIDefineByPos(Command.hOCIStmt, ref hDefine, FConnection.hOCIError, ++Position, Buf + 4, Field.FetchSize,
                        Field.FetchType, Buf, Buf + 2, IntPtr.Zero, 0));
                }
        }

        void FreeDefines()
        {
            foreach (IntPtr Buf in FDefineBufs) if (Buf != IntPtr.Zero) Marshal.FreeHGlobal(Buf);
            FDefineBufs = new IntPtr[0];
        }

        /// <summary>Fetches up to FetchRows rows into new records at the end of the store (the columns defined at the
        /// first fetch after an execute); false when the cursor had no more rows.</summary>
        protected override bool Fetch(bool FetchBack = false)
        {
            var Command = (TOCICommand)FCommand;
            TCursorState State = Command.GetCursorState();
            if (State < TCursorState.csExecuted || State == TCursorState.csFetched) return false;
            DoBeforeFetch(out bool Cancel);
            if (Cancel) return false;
            IntPtr Row = IntPtr.Zero;
            int Rows = 0;
            try
            {
                if (State == TCursorState.csExecuted) { Define(Command); Command.SetCursorState(TCursorState.csFetching); }
                AllocRecBuf(ref Row);
                for (; Rows < Math.Max(FFetchRows, 1); Rows++)
                {
                    int Status = OraCall.OCIStmtFetch(Command.hOCIStmt, FConnection.hOCIError, 1, 2 /* OCI_FETCH_NEXT */, 0);
                    if (Status == OraCall.OCI_NO_DATA) { Command.SetCursorState(TCursorState.csFetched); break; }
                    if (Status != OraCall.OCI_SUCCESS_WITH_INFO) FConnection.Check(Status);
                    InitRecord(Row);
                    CreateComplexFields(Row, true);
                    for (int i = 0; i < FDefineBufs.Length; i++)
                        if (FDefineBufs[i] != IntPtr.Zero && Marshal.ReadInt16(FDefineBufs[i]) != OraCall.OCI_IND_NULL)
                            PutDefined(Fields[i], (ushort)(i + 1), Row, FDefineBufs[i]);
                    Item Current = CurrentItem;
                    AppendRecord(Row);
                    CurrentItem = Current;
                }
            }
            catch { FEOF = true; throw; }
            finally
            {
                if (Row != IntPtr.Zero) FreeRecBuf(Row);
                DoAfterFetch();
            }
            return Rows > 0;
        }

        /// <summary>Puts a fetched value into the record: a DATE as a date-time, LONG/LOB data into the field's blob,
        /// RAW with its length before it, the others as OCI converted them.</summary>
        void PutDefined(TFieldDesc Field, ushort FieldNo, IntPtr Row, IntPtr Buf)
        {
            IntPtr Value = Buf + 4;
            switch (Field.DataType)
            {
                case dtDateTime:
                    byte[] D = new byte[7];
                    Marshal.Copy(Value, D, 0, 7);
                    var Date = new DateTime((D[0] - 100) * 100 + D[1] - 100, D[2], D[3], D[4] - 1, D[5] - 1, D[6] - 1);
                    Marshal.WriteInt64(Row, Field.Offset, BitConverter.DoubleToInt64Bits(Date.ToOADate()));
                    SetNull(FieldNo, Row, false);
                    break;
                case dtMemo: case dtBlob:
                    ((TBlob)GetObject(FieldNo, Row)).Write(0, (ushort)Marshal.ReadInt16(Buf, 2), Value);
                    SetNull(FieldNo, Row, false);
                    break;
                case dtVarBytes: PutField(FieldNo, Row, Buf + 2); break;
                default: PutField(FieldNo, Row, Value); break;
            }
        }

        /// <summary>Puts an open cursor back to prepared and lets its fetch buffers go; unprepares when Open prepared.</summary>
        protected override void InternalClose()
        {
            if (FCommand.GetCursorState() > TCursorState.csPrepared) FCommand.SetCursorState(TCursorState.csPrepared);
            FreeDefines();
            if (!Prepared) InternalUnPrepare();
        }
    }
}
