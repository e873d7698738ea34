/*
 * Wraps a design-time data access component as an ISqlSource, so an external SQL tool can read and
 * write its SQL text and parameters and learn its name and connection. SQL text is built on
 * demand. Stored procedures become "objecttype:fullname". Other components have their macros
 * expanded into the statement text, and text written back has its macros scanned out again.
 * Parameters are translated one at a time between TDAParams and CommandParameterInfo.
 * ParameterCount sets up a per-index flag array that SetParameter fills, and surplus params are
 * deleted once all slots are set. CheckChanges compares the current name, connection and SQL with
 * cached values and raises notifier events when they differ.
 */
using System;
using System.ComponentModel;
using JallaRel.DbTools;
using JallaRel.Dac.Design.Units.DBToolsClient;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design
{
    public partial class TSqlSource: TCustomSqlSource, ISqlSource
    {
        /// <summary>
        /// Returns null when the component has no parameter collection. Params forwards here, so
        /// its callers must allow for null, as ParameterCount does.
        /// </summary>
        protected internal TDAParams GetParams()
        {
            if (FDBToolsService.DADesignUtils.HasParams(FComponent))
                return FDBToolsService.DADesignUtils.GetParams(FComponent);
            else
                return null;
        }

        /// <summary>
        /// Builds the text the SQL tool sees. A stored procedure gives its trimmed full name
        /// prefixed with the object type and a colon, or an empty string when the name is blank.
        /// Other components give the statement text with macros expanded through a temporary
        /// TDesignMacros copy, so the component's own macros are not changed. A nonempty prefix
        /// other than "edit" is then prepended with a colon, so prefix "run" and text "select 1"
        /// give "run:select 1".
        /// </summary>
        protected internal string GetSqlText()
        {
            string Result = "";
            if (FDBToolsService.DADesignUtils.IsStoredProc(FComponent))
            {
                Result = SysUtils.Trim(FDBToolsService.DADesignUtils.GetFullName(FComponent));
                if (Result != "")
                    Result = FDBToolsService.DADesignUtils.GetObjectType(FComponent) + ":" + Result;
            }
            else
            {
                var Statement = FDBToolsService.DADesignUtils.GetSQL(FComponent, TStatementType.stUnknown);
                var Macros = FDBToolsService.DADesignUtils.GetMacros(FComponent);
                // The owner argument is null, and the object is freed in the finally block.
                var DesignMacros = new TDesignMacros(null);
                try
                {
                    DesignMacros.SetParserClass(TDBAccessUtils.GetParserClass(TDBAccessUtils.prSmart, Macros));
                    DesignMacros.Assign(Macros);
                    Result = Statement.Text;
                    DesignMacros.Expand(ref Result);
                }
                finally
                {
                    DesignMacros.Free();
                }
            }
            if (FSqlTextPrefix != "" && FSqlTextPrefix != "edit")
                Result = FSqlTextPrefix + ":" + Result;
            return Result;
        }

        /// <summary>
        /// Does the reverse of GetSqlText for non-procedure components. Macro references in the
        /// incoming text are scanned into a temporary macro set, the scanned text becomes the
        /// statement, and the macro set is copied back to the component. For stored procedures the
        /// value is ignored.
        /// </summary>
        protected internal void SetSqlText(string Value)
        {
            if (!FDBToolsService.DADesignUtils.IsStoredProc(FComponent))
            {
                var Statement = FDBToolsService.DADesignUtils.GetSQL(FComponent, TStatementType.stUnknown);
                var Macros = FDBToolsService.DADesignUtils.GetMacros(FComponent);
                var DesignMacros = new TDesignMacros(null);
                try
                {
                    DesignMacros.SetParserClass(TDBAccessUtils.GetParserClass(TDBAccessUtils.prSmart, Macros));
                    // Scan must run before the statement is assigned, because it may rewrite Value
                    // through the ref argument.
                    DesignMacros.Scan(ref Value);
                    Statement.Text = Value;
                    Macros.Assign(DesignMacros);
                }
                finally
                {
                    DesignMacros.Free();
                }
            }
        }

        /// <summary>
        /// Joins the owner's name and the component's name with a hyphen, so owner "Form1" and
        /// component "Query1" give "Form1-Query1".
        /// </summary>
        string ISqlSource.Name
        {
            get {
                return TComponentHelper.get_Name(TComponentHelper.get_Owner(FComponent)) + "-" + TComponentHelper.get_Name(FComponent);
            }
        }

        string ISqlSource.ConnectionString
        {
            get {
                // Cached value, refreshed only by CheckConnectionChange.
                return FLastConnectionString;
            }
        }

        string ISqlSource.DesignerName
        {
            get {
                return FDesignerName;
            }
        }

        string ISqlSource.Sql
        {
            get {
                return GetSqlText();
            }
            set {
                SetSqlText(value);
            }
        }

        /// <summary>
        /// Copies one parameter into a new CommandParameterInfo. ptUnknown is reported as Input.
        /// Any ParamType not listed in the switch leaves ParameterType as the constructor set it.
        /// </summary>
        protected internal void GetParameter(int Index, out CommandParameterInfo Info)
        {
            Info = new CommandParameterInfo();
            Info.Name = Params[Index].Name;
            Info.DataType = FDBToolsService.DataTypeToDBToolsType(Params[Index].DataType);
            Info.Value = Params[Index].Value;
            switch (Params[Index].ParamType)
            {
                case TParamType.ptUnknown:
                case TParamType.ptInput:
                    Info.ParameterType = ParameterType.Input;
                    break;
                case TParamType.ptOutput:
                    Info.ParameterType = ParameterType.Output;
                    break;
                case TParamType.ptInputOutput:
                    Info.ParameterType = ParameterType.InputOutput;
                    break;
                case TParamType.ptResult:
                    Info.ParameterType = ParameterType.ReturnValue;
                    break;
            }
        }

        /// <summary>
        /// Writes a parameter from the tool into the slot at Index. If a parameter with the same
        /// name sits at another position, the two are swapped first, so the named parameter object
        /// ends up at Index before its fields are overwritten. The type conversion is also passed
        /// the parameter's current data type.
        /// </summary>
        protected internal void SetParameter(int Index, CommandParameterInfo Info)
        {
            int i;
            for (i = 0; i < Params.Count; ++i)
            {
                if (Params[i].Name == Info.Name)
                {
                    if (i != Index)
                    {
                        var ParamBuff = Params[Index];
                        Params[Index] = Params[i];
                        Params[i] = ParamBuff;
                    }
                    break;
                }
            }
            var Param = Params[Index];
            Param.Name = Info.Name;
            Param.DataType = FDBToolsService.DBToolsTypeToDataType(Info.DataType, Param.DataType);
            Param.Value = Info.Value;
            switch (Info.ParameterType)
            {
                case ParameterType.Input:
                    Param.ParamType = TParamType.ptInput;
                    break;
                case ParameterType.Output:
                    Param.ParamType = TParamType.ptOutput;
                    break;
                case ParameterType.InputOutput:
                    Param.ParamType = TParamType.ptInputOutput;
                    break;
                case ParameterType.ReturnValue:
                    Param.ParamType = TParamType.ptResult;
                    break;
            }
            // Marks this index as received. Indexes outside the flag array are not recorded.
            if (FParameterSetted != null && Index >= 0 && Index < FParameterSetted.Length)
                FParameterSetted[Index] = true;
            // Walks the flags from the top down, and the inner block is reached only when every
            // flag from FParameterCount-1 to 0 is true. Params beyond FParameterCount are then
            // deleted from the end backwards, so the remaining indexes stay valid. For example,
            // with a count of 2 and 3 params, the third param is removed once indexes 0 and 1 have
            // both been set.
            for (i = FParameterCount - 1; i >= 0; --i)
            {
                if (!FParameterSetted[i])
                    break;
                if (i == 0)
                {
                    var n = FParameterCount;
                    for (var j = Params.Count - 1; j >= n; --j)
                        Params.Delete(j);
                }
            }
        }

        void ISqlSource.SetParameter(int Index, CommandParameterInfo Info)
        {
            SetParameter(Index, Info);
        }

        int ISqlSource.ParameterCount
        {
            // Rebuilds the flag array at the new size, with negative values giving an empty array.
            // The loop then resets every flag below value to false and appends params until there
            // are value of them. Shrinking the count removes no params here; SetParameter deletes
            // the surplus later.
            set {
                if (Params != null)
                {
                    FParameterCount = value;
                    var NewParameterSetted = new bool[(value > 0) ? value : 0];
                    if (value > 0 && FParameterSetted != null)
                    {
                        var n = FParameterSetted.Length;
                        if (n > value)
                            n = value;
                        if (n > 0)
                            Array.Copy(FParameterSetted, NewParameterSetted, n);
                    }
                    FParameterSetted = NewParameterSetted;
                    var Count_ = Params.Count;
                    for (var i = 0; i < value; ++i)
                    {
                        if (i >= Count_)
                            Params.Add();
                        FParameterSetted[i] = false;
                    }
                }
            }
            // If the component holds more params than the stored count, the count is raised to
            // match through the setter, which also clears all set flags.
            get {
                if (Params != null && Params.Count > FParameterCount)
                    ((ISqlSource)this).ParameterCount = Params.Count;
                return FParameterCount;
            }
        }

        /// <summary>
        /// Removes FComponent from the shared SqlSourceList of the design notification.
        /// </summary>
        protected internal void Close()
        {
            JallaRel.Dac.Design.Units.DBToolsClient.DBTools.DesignNotification.SqlSourceList.Delete(FComponent, false);
        }

        void ISqlSource.Close()
        {
            this.Close();
        }

        protected internal override TCustomSourceNotifier.p GetSourceNotifierClass()
        {
            return TSourceNotifier.cl.hy;
        }

        /// <summary>
        /// Clears the inner notifier reference, so CheckRename finds it null and raises no rename
        /// event.
        /// </summary>
        protected internal override void FreeSourceNotifier()
        {
            ((TSourceNotifier)FSqlSourceNotifier).FSqlSourceNotifier = null;
        }

        protected internal TDAParams Params
        {
            get {
                return GetParams();
            }
        }

        /// <summary>
        /// Snapshots the name, SQL text and connection so the Check methods can detect later
        /// changes. FComponent and FDBToolsService must be assigned before GetSqlText runs, since
        /// it reads both.
        /// </summary>
        public TSqlSource(TDBToolsService DBToolsService, Component Component, IDesigner Designer): base()
        {
            FComponent = Component;
            FDBToolsService = DBToolsService;
            FStatementType = TStatementType.stUnknown;
            FLastName = Get_Name();
            FComponentSQL = GetSqlText();
            FDesigner = Designer;
            FDesignerName = JallaRel.Dac.Design.Units.DBToolsClient.DBTools.GetDesignerName(FDesigner);
            FLastConnection = FDBToolsService.GetConnection(Component);
            FLastConnectionString = FDBToolsService.GetNativeConnectionString(FLastConnection);
        }

        /// <summary>
        /// The flag keeps base.Dispose from running a second time.
        /// </summary>
        public override void Dispose()
        {
            if (!Disposed_)
            {
                base.Dispose();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Compares against the name cached at construction or at the last rename. The cache is
        /// updated even when no notifier is attached.
        /// </summary>
        public override void CheckRename()
        {
            if (FLastName != Get_Name())
            {
                if (((TSourceNotifier)FSqlSourceNotifier).FSqlSourceNotifier != null)
                    ((TSourceNotifier)FSqlSourceNotifier).FSqlSourceNotifier.OnSqlSourceRenamed(Get_Name());
                FLastName = Get_Name();
            }
        }

        /// <summary>
        /// With InternalCheck true, the connection string is recomputed only when the connection
        /// object differs from the cached one, and a new string just updates the cache without
        /// raising an event. With InternalCheck false, the string is always recomputed, and a
        /// change raises OnSqlSourceChanged when a notifier exists.
        /// </summary>
        public override void CheckConnectionChange(bool InternalCheck)
        {
            var Connection = FDBToolsService.GetConnection(FComponent);
            if (!InternalCheck || !object.Equals(FLastConnection, Connection))
            {
                var NewConnectionString = FDBToolsService.GetNativeConnectionString(Connection);
                if (NewConnectionString != FLastConnectionString)
                {
                    FLastConnectionString = NewConnectionString;
                    if (!InternalCheck && FSqlSourceNotifier != null)
                        ((TSourceNotifier)FSqlSourceNotifier).FSqlSourceNotifier.OnSqlSourceChanged();
                }
            }
        }

        /// <summary>
        /// Runs the rename check and the internal connection check first, so a connection change
        /// alone raises no event here. A difference between the SQL text and the cached text raises
        /// OnSqlSourceChanged and updates the cache. Because GetSqlText includes the prefix,
        /// changing SqlTextPrefix also counts as a change.
        /// </summary>
        public override void CheckChanges()
        {
            CheckRename();
            CheckConnectionChange(true);
            if (GetSqlText() != FComponentSQL)
            {
                if (FSqlSourceNotifier != null)
                    ((TSourceNotifier)FSqlSourceNotifier).FSqlSourceNotifier.OnSqlSourceChanged();
                FComponentSQL = GetSqlText();
            }
        }

        [Browsable(false)]
        public IDesigner Designer
        {
            get {
                return FDesigner;
            }
        }

        [Browsable(false)]
        public string SqlTextPrefix
        {
            get {
                return FSqlTextPrefix;
            }
            // Changes the output of GetSqlText. An empty prefix or "edit" adds nothing to the
            // text.
            set {
                FSqlTextPrefix = value;
            }
        }
    }
}
