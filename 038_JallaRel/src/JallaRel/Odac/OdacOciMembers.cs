// Members the OCI layer and the Oracle components use that no file of this part declares: fields, and the
// few methods written from their callers.
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Odac
{
    public partial class TOraAlerter
    {
        internal TOraSession FSession;
        internal TOraSession InternalSession;
        internal TOraSQL WaitSQL;
        internal TEventType FEventType;
        internal bool FActive, FRegistered, FAutoCommit, FSelfEvents, FStreamedActive, FDesignCreate, Stoping, Disposed_;
        internal string FEvents = "", FSelfMessage = "";
        internal int FTimeOut, FInterval;
        internal TTimer FTimer;
        internal TOnEventEvent FOnEvent;
        internal TOnTimeOutEvent FOnTimeOut;

        /// <summary>The wait statement came back: hands on the alert or pipe message (an alert the alerter sent
        /// itself is skipped unless SelfEvents), asks OnTimeOut on a timeout, then waits again, at once or
        /// after Interval.</summary>
        internal void AfterExecute(object Sender, bool Result)
        {
            if (Stoping || !FActive) return;
            bool Continue = true;
            int Status = Convert.ToInt32(WaitSQL["Status"]);
            if (Status == 1)
            {
                if (FOnTimeOut != null) FOnTimeOut(this, ref Continue);
            }
            else if (Result && Status == 0)
            {
                string Name = Convert.ToString(WaitSQL["Name"]);
                string Message = FEventType == TEventType.etAlert ? Convert.ToString(WaitSQL["Message"]) : "";
                if (Message == "__ODAC_Terminate_Event__") return;
                if (FSelfEvents || FEventType != TEventType.etAlert || Message != FSelfMessage)
                    DoOnEvent(this, Name, Message);
                else
                    FSelfMessage = "__ODAC_Blank_Message__";
            }
            if (!Continue) { Stop(); return; }
            FActive = false;
            if (FInterval > 0) { FActive = true; FTimer.Interval = FInterval; FTimer.Enabled = true; }
            else Start();
        }

        /// <summary>Puts an item into the session's pipe buffer.</summary>
        void PackMessage(object Item) => FSession.ExecSQL("begin DBMS_PIPE.Pack_Message(:Item); end;", new object[] { Item });

        /// <summary>Sends the packed buffer down the pipe (the first name of Events when Name is empty).</summary>
        void SendPipeMessage(string Name)
        {
            if (string.IsNullOrEmpty(Name)) { int P = Events.IndexOf(';'); Name = P >= 0 ? Events.Substring(0, P) : Events; }
            FSession.ExecSQL("begin :Result := DBMS_PIPE.Send_Message(:Name); end;", new object[] { 0, Name });
        }
    }
}

namespace JallaRel.Odac.Units
{
    public sealed partial class OraSmart
    {
        /// <summary>The alerter that waits for the change events of the registered smart queries.</summary>
        internal static SmartRefreshAlerter RefreshAlerter;
    }

    /// <summary>The OraAlerter unit (its state is the alerter component's own).</summary>
    public sealed class OraAlerter { }
}

namespace JallaRel.Odac
{
    using System.Runtime.InteropServices;
    using JallaRel.Odac.Units;

    /// <summary>The OCI statement: prepared from the SQL in a statement handle, its parameters bound by name,
    /// run through OCIStmtExecute on the connection's service context.</summary>
    public partial class TOCICommand
    {
        internal IntPtr hOCIStmt;
        internal int FSQLType;
        internal const int SQL_SELECT = 4, SQL_PLSQL = 34;
        string FRowId = "";
        public TOCIChangeNotification ChangeNotification;

        TOCIConnection OCIConnection => (TOCIConnection)FConnection;
        public int GetSQLType() => FSQLType;
        public string GetRowId() => FRowId;
        public new TOraParamDesc GetParam(int Index) => (TOraParamDesc)base.GetParam(Index);
        public override TParamDesc AddParam() { var Result = new TOraParamDesc(); FParams.Add(Result); return Result; }
        public void BreakExec() { if (FExecuting) OCIConnection.BreakExec(); }

        /// <summary>Keeps the SQL; with prScanParams on, makes a parameter for each distinct :name outside quotes.</summary>
        public override void SetSQL(string Value)
        {
            if (GetPrepared()) Unprepare();
            base.SetSQL(Value);
            object Scan = false;
            if (!GetProp(JallaRel.Dac.Units.CRAccess.prScanParams, ref Scan) || !(bool)Scan) return;
            ClearParams();
            foreach (System.Text.RegularExpressions.Match M in System.Text.RegularExpressions.Regex.Matches(Value ?? "", "'[^']*'|\"[^\"]*\"|(?<![:\\w]):([A-Za-z_][\\w$#]*)"))
                if (M.Groups[1].Success && FParams.FindParam(M.Groups[1].Value) == null)
                    AddParam().SetName(M.Groups[1].Value);
        }

        public override bool GetPrepared() => hOCIStmt != IntPtr.Zero;

        /// <summary>Allocates the statement handle, prepares the SQL and reads its statement type.</summary>
        public override void Prepare()
        {
            if (GetPrepared()) return;
            OCIConnection.CheckOCI80();
            IntPtr Err = OCIConnection.hOCIError;
            OCIConnection.Check(OraCall.OCIHandleAlloc(OraCall.hOCIEnv, ref hOCIStmt, OraCall.OCI_HTYPE_STMT, 0, IntPtr.Zero));
            try
            {
                OCIConnection.Check(OraCall.OCIStmtPrepare(hOCIStmt, Err, FSQL, (uint)FSQL.Length, 1, 0));
                int Type = 0;
                OCIConnection.Check(OraCall.OCIAttrGet2(hOCIStmt, OraCall.OCI_HTYPE_STMT, ref Type, IntPtr.Zero, 24 /* OCI_ATTR_STMT_TYPE */, Err));
                // The components read 4 as a query and 34 as a PL/SQL block (OCI's BEGIN and DECLARE); the other
                // OCI statement types stand as they are, OCI's INSERT (4) as 1.
                FSQLType = Type == 1 ? SQL_SELECT : Type == 4 ? 1 : Type == 8 || Type == 9 ? SQL_PLSQL : Type;
            }
            catch { Unprepare(); throw; }
            SetCursorState(TCursorState.csPrepared);
        }

        public override void Unprepare()
        {
            if (hOCIStmt != IntPtr.Zero) OraCall.OCIHandleFree(hOCIStmt, OraCall.OCI_HTYPE_STMT);
            hOCIStmt = IntPtr.Zero;
            SetCursorState(TCursorState.csInactive);
        }

        /// <summary>Binds each parameter's buffer by name and runs the statement Iters times (a SELECT once,
        /// with no rows fetched here); reads the ROWID of the row a DML statement touched.</summary>
        public override void Execute(int Iters)
        {
            bool Prepared = GetPrepared();
            if (!Prepared) Prepare();
            IntPtr Err = OCIConnection.hOCIError;
            FExecuting = true;
            try
            {
                for (int i = 0; i < GetParamCount(); i++)
                {
                    TOraParamDesc Param = GetParam(i);
                    Param.AllocBuffer();
                    IntPtr hBind = IntPtr.Zero;
                    string Name = ":" + Param.GetName();
                    OCIConnection.Check(OraCall.OCIBindByName(hOCIStmt, ref hBind, Err, Name, Name.Length, Param.ValuePtr(), Param.GetValueSize(),
                        Param.GetDataType(), Param.IndicatorPtr(), Param.FActualLengthPtr, IntPtr.Zero, 0, IntPtr.Zero, 0));
                    Param.FHandle = hBind;
                }
                OCIConnection.Check(OraCall.OCIStmtExecute(OCIConnection.GetSvcCtx(), hOCIStmt, Err, FSQLType == SQL_SELECT ? 0u : (uint)Iters, 0, IntPtr.Zero, IntPtr.Zero,
                    FAutoCommit && OCIConnection.AutoCommit ? 32u /* OCI_COMMIT_ON_SUCCESS */ : 0u));
                SetCursorState(FSQLType == SQL_SELECT ? TCursorState.csExecuted : TCursorState.csPrepared);
            }
            catch
            {
                FExecuting = false;
                FAfterExecute?.Invoke(false);
                if (!Prepared) Unprepare();
                throw;
            }
            FExecuting = false;
            FAfterExecute?.Invoke(true);
        }

        /// <summary>The cursor of the statement's next implicit result set (none: the statement gave all it had).</summary>
        public TOraCursor GetNextCursor() => null;

        /// <summary>Gives OCI the parameter's buffer in one piece when it asks for a bind value at run time.</summary>
        internal int CallbackInBind(IntPtr Bind, uint Iter, uint Index, ref IntPtr Buf, ref uint BufLen, ref byte PieceStatus, ref IntPtr Ind)
        {
            for (int i = 0; i < GetParamCount(); i++)
                if (GetParam(i).FHandle == Bind)
                {
                    Buf = GetParam(i).ValuePtr();
                    BufLen = (uint)GetParam(i).GetValueSize();
                    Ind = GetParam(i).IndicatorPtr();
                    PieceStatus = 0; // OCI_ONE_PIECE
                }
            return -24200; // OCI_CONTINUE
        }

        /// <summary>Gives OCI the parameter's buffer to take an output value in one piece.</summary>
        internal int CallbackOutBind(IntPtr Bind, uint Iter, uint Index, ref IntPtr Buf, ref IntPtr BufLen, ref byte PieceStatus, ref IntPtr Ind)
        {
            for (int i = 0; i < GetParamCount(); i++)
                if (GetParam(i).FHandle == Bind)
                {
                    Buf = GetParam(i).ValuePtr();
                    BufLen = GetParam(i).FActualLengthPtr;
                    Ind = GetParam(i).IndicatorPtr();
                    PieceStatus = 0;
                }
            return -24200;
        }
    }

    public partial class TOraParser
    {
        /// <summary>The class reference through which macros and SQL components make Oracle parsers.</summary>
        public class MacroParserClass : TParser.ParserFactoryBase
        {
            public static MacroParserClass Instance = new MacroParserClass();
            public MacroParserClass() { FInstanceTypeHandle = typeof(TOraParser).TypeHandle; }
            public override object CreateInstance(string Text) => new TOraParser(Text);
            public override object CreateInstance(TStream Stream) => new TOraParser(Stream);
        }
    }

    public partial class TOraSQL
    {
        public class eg : TCustomDASQL.__n7ddd0d0dea864927315cdf14
        {
            public static eg od = new eg();
            public eg() { FInstanceTypeHandle = typeof(TOraSQL).TypeHandle; }
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner) => new TOraSQL(Owner);
        }
    }

    public partial class TOraParams
    {
        public new TOraParam CreateParam(TFieldType FldType, string ParamName, TParamType ParamType) => (TOraParam)base.CreateParam(FldType, ParamName, ParamType);
    }

    public partial class TOraParamDesc
    {
        public void GetItemAsBcd(int Index, ref TBcd Value) => Value = Borland.Vcl.Units.FMTBcd.StrToBcd(GetItemAsString(Index));

        /// <summary>Sets item Index (1-based) from a variant, through the setter of the parameter's data type.</summary>
        public void SetItemAsVariant(int Index, object Value)
        {
            if (Value == null || Value is DBNull) { SetItemNull(Index, true); return; }
            switch (FDataType)
            {
                case dtInteger: SetItemAsInteger(Index, Convert.ToInt32(Value)); break;
                case dtFloat: SetItemAsFloat(Index, Convert.ToDouble(Value)); break;
                case dtDateTime: SetItemAsDateTime(Index, Value is double D ? D : (TDateTime)Convert.ToDateTime(Value)); break;
                case dtBoolean: SetItemAsBoolean(Index, Convert.ToBoolean(Value)); break;
                case dtLargeint: SetItemAsLargeInt(Index, Convert.ToInt64(Value)); break;
                case dtCurrency: SetItemAsCurrency(Index, Convert.ToDecimal(Value)); break;
                case dtWideString: case dtFixedWideChar: SetItemAsWideString(Index, Convert.ToString(Value)); break;
                default: SetItemAsString(Index, Convert.ToString(Value)); break;
            }
        }
    }

    public partial class TOCIFieldDesc
    {
        /// <summary>The column's DEFAULT expression, as the describe found it.</summary>
        internal string DefaultExpr = "";
    }

    public partial class TCustomOraDataSetService
    {
        /// <summary>Fills the fields' origins and default values again (both depend on the updating table).</summary>
        protected internal void GetFieldsInfo()
        {
            if (FDataSet.Options.FieldsOrigin) FillFieldsOrigin();
            if (FDataSet.Options.DefaultValues) FillFieldsDefaultValues();
        }
    }

    public partial class TCustomOraDataSetUpdater
    {
        internal void CheckUpdateQueryOf(TStatementType StatementType) => CheckUpdateQuery(StatementType);
    }

    public partial class TOraChangeNotification
    {
        internal TOraSession FSession;
        internal TDAList FDatasets;
        internal TOCIChangeNotification FIChangeNotification;
        internal bool FEnabled, FPersistent, Disposed_;
        internal int FTimeOut;
        internal TChangeNotifyDMLOperations FOperations;
        internal TOraChangeNotificationEvent FOnChange;
    }

    public partial class TOCIRecordSet
    {
        internal TOCIConnection FConnection => (TOCIConnection)FCommand?.GetConnection();
        internal System.Collections.Generic.List<TSortColumn> GetIndexFields() => IndexFields;
        protected override void CreateCommand() => SetCommand(new TOCICommand());
        public void BreakExec() => ((TOCICommand)FCommand).BreakExec();
        /// <summary>Fetch into dynamic buffers is not taken: OCI is told to go on with the buffer it has.</summary>
        internal int CallbackDefine(IntPtr Define, uint Iter, ref IntPtr Buf, ref IntPtr BufLen, ref byte PieceStatus, ref IntPtr Ind) => -24200;
    }
}

namespace JallaRel.Odac
{
    /// <summary>A parameter of the Oracle components: a PL/SQL table or array of Length items, the default and
    /// function-result flags of a stored procedure's parameter, and its value as an Oracle object.</summary>
    public partial class TOraParam
    {
        public class MetaClass : TDAParam.TDAParamClass
        {
            public static new MetaClass Instance = new MetaClass();
            public MetaClass() { FInstanceTypeHandle = typeof(TOraParam).TypeHandle; }
        }

        public bool Table;
        public int Length = 1;
        internal bool FHasDefault, FIsResult;
        internal TOraParamDesc FParamDescRef;

        internal new bool IsObjectDataType() => base.IsObjectDataType();
        internal new bool National { get => base.National; set => base.National = value; }
        internal new TSharedObject ParamObject { get => base.ParamObject; set => base.ParamObject = value; }

        T GetAs<T>(TFieldType Type) where T : TSharedObject
        {
            if (DataType != Type || !(base.ParamObject is T)) DataType = Type;
            return base.ParamObject as T;
        }
        void SetAs(TFieldType Type, TSharedObject Value) { DataType = Type; base.ParamObject = Value; }

        public TOraObject AsObject { get => base.ParamObject as TOraObject; set => SetAs(TFieldType.ftADT, value); }
        public TOraLob AsOraClob { get => GetAs<TOraLob>(TFieldType.ftOraClob); set => SetAs(TFieldType.ftOraClob, value); }
        public TOraXML AsXML { get => base.ParamObject as TOraXML; set => SetAs(TFieldType.ftADT, value); }
        public TOraFile AsBFile { get => base.ParamObject as TOraFile; set => SetAs(TFieldType.ftOraBlob, value); }
        public TOraArray AsArray { get => base.ParamObject as TOraArray; set => SetAs(TFieldType.ftArray, value); }
        public TOraNestTable AsTable { get => base.ParamObject as TOraNestTable; set => SetAs(TFieldType.ftDataSet, value); }

        /// <summary>The value of item Index (1-based) of a table parameter, which keeps its items in an array value.</summary>
        public void set_ItemValue(int Index, object Value)
        {
            object[] Items = this.Value as object[];
            if (Items == null || Items.Length < Length) { var New = new object[Length]; Items?.CopyTo(New, 0); Items = New; }
            Items[Index - 1] = Value;
            this.Value = Items;
        }
    }
}

namespace JallaRel.Odac
{
    using System.Runtime.InteropServices;
    using JallaRel.Odac.Units;

    /// <summary>The failover callback record OCI takes in OCI_ATTR_FOCBK: the function and its context.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TOCIFoCbkStruct
    {
        public IntPtr callback_function;
        public IntPtr fo_ctx;
    }

    public partial class TOCIConnection
    {
        internal bool FEnableBCD, FEnableFMTBCD;

        /// <summary>Reads the server's banner (OCIServerVersion on the service context) into FOracleVersionFull.</summary>
        internal void GetServerVersionFull()
        {
            IntPtr Buffer = Marshal.AllocHGlobal(512);
            try
            {
                Check(OraCall.OCIServerVersion(hSvcCtx, hOCIError, Buffer, 512u, 3 /* OCI_HTYPE_SVCCTX */));
                FOracleVersionFull = Marshal.PtrToStringAnsi(Buffer);
            }
            finally { Marshal.FreeHGlobal(Buffer); }
        }
    }

    /// <summary>Where a transaction is coordinated: on its own sessions, or by a global coordinator.</summary>
    public enum TTransactionType : byte { ttLocal, ttGlobal }

    public partial class TOraTransaction
    {
        internal TTransactionType FTransactionType;
        internal TTransactionType TransactionType { get => FTransactionType; set { CheckInactive(); FTransactionType = value; } }
    }

    public partial class TOraDataTypesMap
    {
        public new class MetaClass : TDataTypesMap.MetaClass
        {
            public static MetaClass Instance = new MetaClass();
            public MetaClass() { FInstanceTypeHandle = typeof(TOraDataTypesMap).TypeHandle; }
        }
    }
}

namespace OraNet.Units
{
    /// <summary>The direct (OraNet) mode's unit: its protocol classes are not in the build, so direct mode can't start.</summary>
    public sealed class OraNet
    {
        public static void InitNet() => throw new NotSupportedException("Direct mode is not available: the OraNet protocol layer is not built.");
        public static void FreeNet() { }
    }
}

namespace JallaRel.Odac
{
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using JallaRel.Odac.Units;

    /// <summary>The query that refreshes itself: it can expand object columns into their attributes
    /// (re-read for each row through FRecordData), refresh whole (FullRefresh), and, with SmartRefresh,
    /// refresh when another smart query commits a change to its updating table (an alert of the OraSmart unit).</summary>
    public partial class TCustomSmartQuery
    {
        internal TOCIRecordSet FRecordData = new TOCIRecordSet();
        internal TDAList FExpandedFields = new TDAList();
        internal IntPtr FExpandRecBuf, FOldExpandRecBuf;
        internal bool FExpand, FFullRefresh, FSmartRefresh;
        readonly System.Collections.Generic.HashSet<IntPtr> FExpandedRecs = new System.Collections.Generic.HashSet<IntPtr>();
        TDataSetNotifyEvent FAfterSmartRefresh, FRefreshFields;

        public TCustomSmartQuery(Component Owner) : base(Owner) { }

        protected override TDataSetService.__nb1bae6f414680d3797488ffc GetDataSetServiceClass() => TSmartDataSetService.MetaClass.Instance;
        protected override TDADataSetOptions CreateOptions() => new TSmartQueryOptions(this);

        protected internal bool Expand { get => FExpand; set { if (FExpand == value) return; CheckInactive(); FExpand = value; } }
        protected internal bool FullRefresh { get => FFullRefresh; set => FFullRefresh = value; }

        /// <summary>On: the query waits for the alert of its updating table; off: it stops waiting.</summary>
        protected internal bool SmartRefresh
        {
            get => FSmartRefresh;
            set
            {
                if (FSmartRefresh == value) return;
                FSmartRefresh = value;
                if (value) OraSmart.RegisterDataSet(this, UpdatingTable); else OraSmart.UnregisterDataSet(this);
            }
        }

        public TDataSetNotifyEvent get_AfterSmartRefresh() => FAfterSmartRefresh;
        public void set_AfterSmartRefresh(TDataSetNotifyEvent Value) => FAfterSmartRefresh = Value;
        public event TDataSetNotifyEvent AfterSmartRefresh { add => FAfterSmartRefresh += value; remove => FAfterSmartRefresh -= value; }
        public TDataSetNotifyEvent get_RefreshFields() => FRefreshFields;
        public void set_RefreshFields(TDataSetNotifyEvent Value) => FRefreshFields = Value;
        public event TDataSetNotifyEvent RefreshFields { add => FRefreshFields += value; remove => FRefreshFields -= value; }
        /// <summary>This query changed its updating table: the others that depend on it are told.</summary>
        internal void SmartChanged() => OraSmart.SendRefreshEvent(this, UpdatingTable, AutoCommit);

        /// <summary>Another query changed the table this one shows: re-read it (whole, or the current record).</summary>
        internal void DoSmartRefresh()
        {
            if (!Active) return;
            if (FFullRefresh) Refresh(); else InternalRefreshRecord();
            FAfterSmartRefresh?.Invoke(this);
        }

        internal void AllocExpandRecBufs()
        {
            FreeExpandRecBufs();
            FExpandRecBuf = Marshal.AllocHGlobal(FRecordData.RecordSize);
            FOldExpandRecBuf = Marshal.AllocHGlobal(FRecordData.RecordSize);
        }

        internal void FreeExpandRecBufs()
        {
            if (FExpandRecBuf != IntPtr.Zero) Marshal.FreeHGlobal(FExpandRecBuf);
            if (FOldExpandRecBuf != IntPtr.Zero) Marshal.FreeHGlobal(FOldExpandRecBuf);
            FExpandRecBuf = FOldExpandRecBuf = IntPtr.Zero;
        }

        /// <summary>Marks a record buffer as holding the expanded attributes of its row.</summary>
        internal void SetExpandFlag(IntPtr RecBuf, bool Value) { if (Value) FExpandedRecs.Add(RecBuf); else FExpandedRecs.Remove(RecBuf); }
    }

    /// <summary>The options of the smart query (those of the Oracle dataset).</summary>
    public partial class TSmartQueryOptions
    {
        public TSmartQueryOptions(TCustomDADataSet Owner) : base(Owner) { }
    }

    /// <summary>The SQL generator of the smart query (that of the Oracle dataset).</summary>
    public partial class TSmartSQLGenerator
    {
        public TSmartSQLGenerator(TDADataSetService Owner) : base(Owner) { }
        internal new void GenerateConditions(System.Text.StringBuilder SB, TStatementType StatementType, bool ModifiedFieldsOnly, TKeyAndDataFields KeyAndDataFields, int Index) =>
            base.GenerateConditions(SB, StatementType, ModifiedFieldsOnly, KeyAndDataFields, Index);
    }

    public partial class TSmartDataSetService
    {
        /// <summary>The query the service serves, set before the service's own constructor body runs.</summary>
        internal TCustomSmartQuery OwnerQuery => FDataset as TCustomSmartQuery;

        public class MetaClass : TOraDataSetService.MetaTOraDataSetService
        {
            public static new MetaClass Instance = new MetaClass();
            public MetaClass() { FInstanceTypeHandle = typeof(TSmartDataSetService).TypeHandle; }
            public override object __n44d8890f883820620ec58307(TMemDataSet AOwner) => new TSmartDataSetService(AOwner);
        }
    }

    /// <summary>A statement of an Oracle script.</summary>
    public partial class TOraStatement
    {
        public TOraStatement(TCollection Collection) : base(Collection) { }
    }

    /// <summary>The Oracle script: its statements run through TOraSQL and are split by the Oracle parser.</summary>
    public partial class TOraScript
    {
        public TOraScript(Component Owner) : base(Owner) { }
        protected override TCustomDASQL CreateCommand() => new TOraSQL(null);
        protected override TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass() => TOraParser.av.kv;
        protected override TDAStatements CreateStatementsObject() => new TOraStatements(TOraStatement.StatementFactory.pt, this);

        const int ST_CREATE = 1, ST_PLSQL = 32768;

        /// <summary>Sorts a statement by its first words: a BEGIN or DECLARE block and CREATE [OR REPLACE] of a
        /// procedure, function, package, trigger or type are PL/SQL, which a ';' does not end (a '/' does).</summary>
        protected override void CheckLexem(int Code, ref int StatementType, ref bool Omit)
        {
            base.CheckLexem(Code, ref StatementType, ref Omit);
            if (Code == JallaRel.Dac.Units.CRParser.lcBlank || Code == JallaRel.Dac.Units.CRParser.lcComment || StatementType == ST_PLSQL || StatementType == OraScriptProcessor.ST_NORMAL) return;
            if (StatementType == ST_CREATE)
                StatementType = Code == OraParser.lxOR || Code == OraParser.lxREPLACE ? ST_CREATE
                    : Code == OraParser.lxPROCEDURE || Code == OraParser.lxFUNCTION || Code == OraParser.lxPACKAGE || Code == OraParser.lxTRIGGER || Code == OraParser.lxTYPE
                    ? ST_PLSQL : OraScriptProcessor.ST_NORMAL;
            else
                StatementType = Code == OraParser.lxBEGIN || Code == OraParser.lxDECLARE ? ST_PLSQL : Code == OraParser.lxCREATE ? ST_CREATE : OraScriptProcessor.ST_NORMAL;
        }
    }

    public partial class TOraScriptProcessor
    {
        public TOraScriptProcessor(TDAScript Owner) : base(Owner) { }
        protected override TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass() => TOraParser.av.kv;
    }
}

namespace JallaRel.Odac
{
    using System.Collections.Generic;

    public partial class TOraDataSet
    {
        internal bool FNonBlocking, FFetchCanceled, Disposed_;
        internal TOraChangeNotification FChangeNotification;
        /// <summary>The nested-table datasets of its object columns, and the class they are made of.</summary>
        internal List<object> NestedDataSets = new List<object>();
        internal object NestedDataSetClass;

        /// <summary>The server told of changes to a table the dataset shows: with ReflectChangeNotify it re-reads its rows.</summary>
        internal void ReflectChanges(TNotifyTableChanges TableChanges) { if (Active && (Options as TOraDataSetOptions)?.FReflectChangeNotify == true) Refresh(); }
        /// <summary>The service is made in the base constructor, which keeps it without SetDataSetService: the typed reference is taken here.</summary>
        protected override TDataSetService CreateDataSetService() { var Result = base.CreateDataSetService(); FDataSetService = Result as TOraDataSetService; return Result; }
        protected internal void CheckPrepared() { if (!Prepared) Prepare(); }
        public bool Executing() => FICommand != null && FICommand.Executing();
        /// <summary>A SELECT: the statement gives rows.</summary>
        internal bool GetIsQuery() { CheckPrepared(); return GetSQLType() == TOCICommand.SQL_SELECT; }
    }
}

namespace JallaRel.Odac.Units
{
    public sealed partial class Ora
    {
        /// <summary>The field class of a field type: the Oracle ones for time stamps, intervals, references
        /// and nested tables, else the default.</summary>
        public static TField.__n0a334d9a714ffb93c2afa89e GetODACFieldClass(TFieldType FieldType)
        {
            switch (FieldType)
            {
                case TFieldType.ftOraTimeStamp: return new TField.__n0a334d9a714ffb93c2afa89e(typeof(TOraTimeStampField));
                case TFieldType.ftOraInterval: return new TField.__n0a334d9a714ffb93c2afa89e(typeof(TOraIntervalField));
                case TFieldType.ftReference: return new TField.__n0a334d9a714ffb93c2afa89e(typeof(TOraReferenceField));
                case TFieldType.ftDataSet: return new TField.__n0a334d9a714ffb93c2afa89e(typeof(TOraDataSetField));
                default: return (int)FieldType < Borland.Vcl.Units.Db.DefaultFieldClasses.Length ? Borland.Vcl.Units.Db.DefaultFieldClasses[(int)FieldType] : null;
            }
        }
    }
}

namespace JallaRel.Odac
{
    using System.Runtime.InteropServices;
    using JallaRel.Odac.Units;

    /// <summary>An XMLType instance: its text.</summary>
    public partial class TOraXML
    {
        public TOraXML(TOraType ObjectType) : base(ObjectType) { }
        public string AsString { get; set; } = "";
    }

    /// <summary>Reads the OCI attributes of a descriptor or handle (change notices, select-list columns).</summary>
    internal static class ChangeDescriptor
    {
        internal static IntPtr Ptr(IntPtr Desc, uint DType, uint Attr)
        {
            IntPtr P = Marshal.AllocHGlobal(IntPtr.Size), Size = Marshal.AllocHGlobal(4);
            try { OraCall.Check(OraCall.OCIAttrGet1(Desc, DType, P, Size, Attr, OraCall.hOCIError), OraCall.hOCIError); return Marshal.ReadIntPtr(P); }
            finally { Marshal.FreeHGlobal(P); Marshal.FreeHGlobal(Size); }
        }
        internal static int Int(IntPtr Desc, uint DType, uint Attr)
        {
            int Value = 0;
            OraCall.Check(OraCall.OCIAttrGet2(Desc, DType, ref Value, IntPtr.Zero, Attr, OraCall.hOCIError), OraCall.hOCIError);
            return Value;
        }
        internal static string Text(IntPtr Desc, uint DType, uint Attr)
        {
            IntPtr P = Marshal.AllocHGlobal(IntPtr.Size), Size = Marshal.AllocHGlobal(4);
            try
            {
                OraCall.Check(OraCall.OCIAttrGet1(Desc, DType, P, Size, Attr, OraCall.hOCIError), OraCall.hOCIError);
                return Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(P), Marshal.ReadInt32(Size));
            }
            finally { Marshal.FreeHGlobal(P); Marshal.FreeHGlobal(Size); }
        }
    }

    public partial class TNotifyTableChange
    {
        /// <summary>A table descriptor of a notice (OCI_DTYPE_TABLE_CHDES): its name, operations and row changes.</summary>
        public TNotifyTableChange(IntPtr ChangeDescriptor)
        {
            FTableName = JallaRel.Odac.ChangeDescriptor.Text(ChangeDescriptor, 78, 411);
            FOperations = (TChangeNotifyOperations)JallaRel.Odac.ChangeDescriptor.Int(ChangeDescriptor, 78, 412);
            FRowChanges = new TNotifyRowChanges(JallaRel.Odac.ChangeDescriptor.Ptr(ChangeDescriptor, 78, 413));
        }
    }

    public partial class TNotifyRowChange
    {
        /// <summary>A row descriptor of a notice (OCI_DTYPE_ROW_CHDES): its ROWID and operations.</summary>
        public TNotifyRowChange(IntPtr ChangeDescriptor)
        {
            FRowId = JallaRel.Odac.ChangeDescriptor.Text(ChangeDescriptor, 79, 414);
            FOperations = (TChangeNotifyOperations)JallaRel.Odac.ChangeDescriptor.Int(ChangeDescriptor, 79, 415);
        }
    }

    public partial class TOCIChangeNotification
    {
        /// <summary>Registers the subscription for database changes on the connection (namespace DBCHANGE),
        /// with the change callback and this object's handle as its context.</summary>
        internal void Register(TOCIConnection Connection)
        {
            IntPtr Subscr = IntPtr.Zero;
            OraCall.Check(OraCall.OCIHandleAlloc(OraCall.hOCIEnv, ref Subscr, OraCall.OCI_HTYPE_SUBSCRIPTION, 0, IntPtr.Zero), IntPtr.Zero);
            try
            {
                int Namespace = 2;
                OraCall.Check(OraCall.OCIAttrSet2(Subscr, OraCall.OCI_HTYPE_SUBSCRIPTION, ref Namespace, 4, 98, OraCall.hOCIError), OraCall.hOCIError);
                OraCall.Check(OraCall.OCIAttrSet1(Subscr, OraCall.OCI_HTYPE_SUBSCRIPTION, OraClasses.OCICallbackChangeNotifyPtr, 0, 95, OraCall.hOCIError), OraCall.hOCIError);
                OraCall.Check(OraCall.OCIAttrSet1(Subscr, OraCall.OCI_HTYPE_SUBSCRIPTION, GetGCHandle(), 0, 96, OraCall.hOCIError), OraCall.hOCIError);
                OraCall.Check(OraCall.OCISubscriptionRegister(Connection.GetSvcCtx(), ref Subscr, 1, OraCall.hOCIError, 0), OraCall.hOCIError);
            }
            catch { OraCall.OCIHandleFree(Subscr, OraCall.OCI_HTYPE_SUBSCRIPTION); throw; }
            hOCISubscription = Subscr;
        }
    }

    public partial class TOraQueue
    {
        /// <summary>Subscribes to the queue (namespace AQ) so that its callback runs when a message arrives
        /// (brought in from the older copy, TOraQueue.2.cs).</summary>
        protected internal void RegisterSubscription()
        {
            BeginConnection();
            IntPtr SubscrHp = IntPtr.Zero;
            try
            {
                if (OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80)
                    OraError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(OraConsts), "JallaRel.Odac.OraConsts:SSubscriptionNotSupportedWithDirect"));
                CheckOracleVersion();
                if ((FOracleVersion >= 10000 && OraCall.OCIVersion < 10000) || (FOracleVersion < 10000 && OraCall.OCIVersion >= 10000))
                    OraError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(OraConsts), "JallaRel.Odac.OraConsts:SSubscriptionOracleVersion"));
                OraCall.Check(OraCall.OCIHandleAlloc(OraCall.hOCIEnv, ref SubscrHp, 13, 0, IntPtr.Zero), IntPtr.Zero);
                try
                {
                    OraCall.Check(OraCall.OCIAttrSet3(SubscrHp, 13, FQueueName, (uint)(FQueueName?.Length ?? 0), 94, OraCall.hOCIError), IntPtr.Zero);
                    int SubscrNamespace = 1;
                    OraCall.Check(OraCall.OCIAttrSet2(SubscrHp, 13, ref SubscrNamespace, 4, 98, OraCall.hOCIError), IntPtr.Zero);
                    OraCall.Check(OraCall.OCIAttrSet1(SubscrHp, 13, OraAQ.OCICallbackSubscriptionPtr, 0, 95, OraCall.hOCIError), IntPtr.Zero);
                    OraCall.Check(OraCall.OCIAttrSet1(SubscrHp, 13, GetGCHandle(), 0, 96, OraCall.hOCIError), IntPtr.Zero);
                    OraCall.Check(OraCall.OCISubscriptionRegister(UsedConnection().OCISvcCtx, ref SubscrHp, 1, OraCall.hOCIError, 0), IntPtr.Zero);
                }
                catch { OraCall.OCIHandleFree(SubscrHp, 13); throw; }
                hOCISubscription = SubscrHp;
            }
            finally { EndConnection(); }
        }
    }

    /// <summary>A method to run in its own thread (non-blocking execution) and the one to call when it ends.</summary>
    public partial class TMethodDesc
    {
        public TRunMethod RunMethod;
        public TEndMethod EndMethod;
    }

    /// <summary>An ended method and the error it ended with, handed to the main thread.</summary>
    internal class PendingMethodCall
    {
        public TMethodDesc FMethodDesc;
        public Exception FException;
    }

    internal partial class TMethodThread
    {
        internal TMethodDesc FMethodDesc;
        public TMethodThread(TMethodDesc MethodDesc, bool CreateSuspended) : base(CreateSuspended) { FMethodDesc = MethodDesc; FreeOnTerminate = true; }
        /// <summary>Runs the method, then hands its end (with any error) to the main thread.</summary>
        protected internal override void Execute()
        {
            var Call = new PendingMethodCall { FMethodDesc = FMethodDesc };
            try { FMethodDesc.RunMethod?.Invoke(); } catch (Exception E) { Call.FException = E; }
            Synchronize(() => FMethodDesc.EndMethod?.Invoke(Call.FException));
        }
    }

    internal partial class TOraPackageParser
    {
        public TOraPackageParser(string Text) : base(Text) { }
        public TOraPackageParser(TStream Stream) : base(Stream) { }
        public TOraPackageParser() : base() { }
    }

    /// <summary>A variable of a stored package.</summary>
    public partial class TVariable
    {
        internal TCustomOraPackage FPackage;
        public TVariable(TCustomOraPackage APackage) { FPackage = APackage; }
    }

    // The records whose first field carries a callback delegate, marshaled to get its native pointer.
    internal struct CallbackDefineHolder { public TOCICallbackDefine Ptr; }
    internal struct CallbackInBindHolder { public TOCICallbackInBind Ptr; }
    internal struct CallbackOutBindHolder { public TOCICallbackOutBind Ptr; }
    internal struct CallbackFailoverHolder { public TOCICallbackFailover Ptr; }
    internal struct ChangeNotifyHolder { public TOCISubscriptionNotify Ptr; }
    internal struct CallbackRecord { public TOCISubscriptionNotify Ptr; }

    public partial class TOraConnectionPoolManager
    {
        internal void InternalAsyncClear() => AsyncClear();
    }

    public partial class TOraSessionOptions
    {
        internal string GetDateFormat() => FDateFormat;
        internal string GetDateLanguage() => FDateLanguage;
    }

    public partial class TOraLob
    {
        /// <summary>Reads the whole LOB from the server into the blob's pieces.</summary>
        public void ReadLob(ref PPieceHeader SharedPiece)
        {
            CheckAlloc();
            CheckSession();
            CheckCharSetForm();
            uint Amount = (uint)LengthLob(), Size = Amount * (uint)CharSize();
            FNeedReadLob = false;
            base.Clear();
            if (Size == 0) return;
            IntPtr Buf = Marshal.AllocHGlobal((int)Size);
            try
            {
                OraCall.Check(OraCall.OCILobRead(FSvcCtx, OraCall.hOCIError, hLobLocator, ref Amount, 1, Buf, Size, IntPtr.Zero, IntPtr.Zero, 0, (byte)FCharsetForm), OraCall.hOCIError);
                base.Write(0, Size, Buf);
            }
            finally { Marshal.FreeHGlobal(Buf); }
        }

        /// <summary>Writes the blob's data to the LOB on the server in one piece.</summary>
        public void WriteLob()
        {
            CheckAlloc();
            CheckSession();
            CheckCharSetForm();
            uint Size = base.Size, Amount = Size / (uint)CharSize();
            if (Size == 0) return;
            IntPtr Buf = Marshal.AllocHGlobal((int)Size);
            try
            {
                base.Read(0, Size, Buf);
                OraCall.Check(OraCall.OCILobWrite(FSvcCtx, OraCall.hOCIError, hLobLocator, ref Amount, 1, Buf, Size, 0, IntPtr.Zero, IntPtr.Zero, 0, (byte)FCharsetForm), OraCall.hOCIError);
            }
            finally { Marshal.FreeHGlobal(Buf); }
        }
    }

    public partial class TOraParams
    {
        internal MarshalByRefObject FOwner;
    }

    public partial class TOraUpdateSQL
    {
        /// <summary>The datasets that run the insert, update and delete instead of the SQL texts.</summary>
        public System.ComponentModel.Component InsertObject, ModifyObject, DeleteObject;
    }

    public partial class TOraTable
    {
        void AddWhere(string Condition) => SQL.Text = Ora.AddWhere(SQL.Text, Condition);
    }

    public partial class TCustomOraDataSetService
    {
        internal TDASQLGenerator SQLGeneratorOf => FSQLGenerator;
    }

    public partial class TOraSQLMonitor
    {
        public partial class SqlMonitorFactory
        {
            internal TCustomDASQLMonitor MonitorOf() => GetMonitor();
        }
    }

    public partial class TCustomOraQuery
    {
        public bool stored_Macros() => Macros.Count > 0;
    }

    public partial class TOCIRecordSet
    {
        internal void InternalUnPrepareOf() => InternalUnPrepare();
        internal void DoAfterFetch() => FOnAfterFetch?.Invoke();
    }

    /// <summary>Adds the attribute fields of an object type under their parent field (names parent.attribute),
    /// nested object types in turn.</summary>
    internal static class ObjectFields
    {
        internal static void Init(TFieldDescs Fields, TObjectType ObjectType, TFieldDesc Parent)
        {
            for (int i = 0; i < ObjectType.AttributeCount; i++)
            {
                TAttribute Attr = ObjectType[i];
                var Field = new TFieldDesc
                {
                    Name = Parent == null ? Attr.Name : Parent.Name + "." + Attr.Name,
                    DataType = Attr.DataType,
                    Size = (ushort)Attr.Size,
                    ObjectType = Attr.ObjectType,
                    ParentField = Parent,
                    FieldNo = (ushort)(Fields.Count + 1),
                };
                Fields.Add(Field);
                if (Attr.ObjectType != null && Attr.DataType == JallaRel.Dac.Units.MemData.dtObject) Init(Fields, Attr.ObjectType, Field);
            }
        }
    }

    /// <summary>The dataset of a nested table or REF column: it reads its rows from the parent dataset's field.</summary>
    public partial class TOraNestedTable
    {
        internal TMemDataSet FParentDataSet;
        internal TDataSetField FDataSetField;
        /// <summary>The offset of the first visible field: past the object column of an object table.</summary>
        internal int FieldNoOfs = 1;
        void OpenParentDataSet(TMemDataSet Parent) { if (!Parent.Active) Parent.Open(); }
    }

    public partial class TTableData
    {
        void InitObjectFields(TObjectType ObjectType, TFieldDesc Parent) => ObjectFields.Init(Fields, ObjectType, Parent);
    }

    public partial class TRefData
    {
        void InitObjectFields(TObjectType ObjectType, TFieldDesc Parent) => ObjectFields.Init(Fields, ObjectType, Parent);
    }
}

namespace JallaRel.Odac.Units
{
    /// <summary>The ConnectForm unit (the connect form's state is the form's own).</summary>
    public sealed class ConnectForm { }
    /// <summary>The OraErrHand unit (the error handler's state is the component's own).</summary>
    public sealed class OraErrHand { }
}
