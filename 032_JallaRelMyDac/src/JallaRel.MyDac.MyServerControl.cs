/*
 * Runs MySQL administration commands through a read-only dataset. Each public command writes one
 * statement into the inherited SQL text and then calls Execute or Open, so every call replaces
 * whatever SQL the component held before. Table commands take their targets from FTables, which
 * backs the TableNames property. Server variables are read and written through the Variables
 * indexer. The service methods send the connection's Server name to TCRNetManager. FDesignCreate
 * records creation in the designer and is cleared once the component is loaded.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.MyDac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static Borland.Delphi.Units.System;
using static Borland.Vcl.Units.SysUtils;

namespace JallaRel.MyDac;

[TUnitName("JallaRel.MyDac.MyServerControl")]
public class TMyServerControl : TCustomMyDataSet
{
    /// <summary>
    /// Table names the table commands act on. This component owns the list: it is created in the
    /// constructor and freed in Destroy.
    /// </summary>
    protected internal TStringList FTables;

    /// <summary>
    /// True only from construction in the designer until Loaded runs.
    /// </summary>
    protected internal bool FDesignCreate;

    /// <summary>
    /// After the base copy, a target that is also a TMyServerControl receives this table list as
    /// text. The two lists stay separate objects.
    /// </summary>
    protected override void AssignTo(MarshalByRefObject Dest)
    {
        base.AssignTo(Dest);
        if (Dest is TMyServerControl)
        {
            ((TStrings)((TMyServerControl)Dest).FTables).Text = ((TStrings)FTables).Text;
        }
    }

    /// <summary>
    /// Always false, so the dataset is never editable; this matches ReadOnly being set in the
    /// constructor.
    /// </summary>
    protected internal override bool GetCanModify()
    {
        return false;
    }

    protected internal void SetTables(TStringList Value)
    {
        // Skips the assignment when the text is already identical under an ordinal compare, so an
        // unchanged value causes no list update.
        if (string.CompareOrdinal(((TStrings)FTables).Text, ((TStrings)Value).Text) != 0)
        {
            ((TStrings)FTables).BeginUpdate();
            // BeginUpdate sits before the try and EndUpdate in finally, so the update count stays
            // balanced even if Assign throws.
            try
            {
                ((TStrings)FTables).Assign((MarshalByRefObject)Value);
            }
            finally
            {
                ((TStrings)FTables).EndUpdate();
            }
        }
    }

    protected internal string GetTableNames()
    {
        return MyAccess.TableNamesFromList(FTables);
    }

    protected internal void SetTableNames(string Value)
    {
        MyAccess.TableNamesToList(Value, FTables);
    }

    /// <summary>
    /// Returns TableNames when it is set. Otherwise it loads every table of Connection into
    /// FTables, joins them, and clears FTables again. The all-tables list is therefore used for
    /// this one statement and never becomes the stored TableNames.
    /// </summary>
    protected internal string GetTableNamesStr()
    {
        string a = GetTableNames();
        if (string.IsNullOrEmpty(a))
        {
            MyAccess.GetTablesList(Connection, FTables);
            a = MyAccess.TableNamesFromList(FTables);
            FTables.Clear();
        }
        return a;
    }

    protected internal override void Loaded()
    {
        base.Loaded();
        // Runs after streaming, so a component read from a saved form ends with FDesignCreate
        // false even if the constructor set it.
        FDesignCreate = false;
    }

    protected internal string GetVariables([In] string VarName)
    {
        // Backslashes are doubled, then single quotes are doubled, so a'b becomes 'a''b' inside
        // the literal; null becomes an empty pattern. LIKE wildcards such as % and _ pass through
        // unchanged, so several rows can match.
        base.SQL.Text = "SHOW VARIABLES LIKE '" + (VarName ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'";
        base.Open();
        string a = default(string);
        // Only a single matching row yields a result, its Value column. Zero rows or several rows
        // report a database error, and the result otherwise stays null.
        if (base.RecordCount == 1)
        {
            a = base.FieldByName("Value").AsString;
        }
        else if (base.RecordCount == 0)
        {
            string fmt = __n1ed976cf218efd4876055e6d(typeof(MyConsts), "JallaRel.MyDac.MyConsts:sNoVariablesFound");
            object[] args = new object[1] { VarName };
            Db.DatabaseError(Format(fmt, args), (Component)null);
        }
        else
        {
            Db.DatabaseError(__n1ed976cf218efd4876055e6d(typeof(MyConsts), "JallaRel.MyDac.MyConsts:sMultipleVariablesFound"), (Component)null);
        }
        return a;
    }

    protected internal void SetVariables([In] string VarName, string Value)
    {
        TStrings sQL = base.SQL;
        // Format inserts both arguments verbatim, so Value must already be valid SQL text, for
        // example a quoted string.
        string fmt = "SET %s = %s";
        object[] args = new object[2] { VarName, Value };
        sQL.Text = Format(fmt, args);
        Execute();
    }

    protected internal string GetServerName()
    {
        // Requires a connection: without one, a database error is reported before
        // Connection.Server is read. All service methods below go through this check.
        if (UsedConnection() == null)
        {
            Db.DatabaseError(__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), (Component)null);
        }
        return Connection.Server;
    }

    public TMyServerControl(Component Owner)
        : base(Owner)
    {
        // Records whether the owner is creating this component in the designer; Loaded later
        // resets the flag.
        FDesignCreate = (TComponentHelper.get_ComponentState(this) & TComponentStateValues.csDesigning) != 0;
        FTables = new TStringList();
        base.FetchAll = true;
        base.ReadOnly = true;
    }

    public override void Destroy()
    {
        if (!Disposed_)
        {
            ((TStrings)FTables).Free();
            base.Destroy();
            Disposed_ = true;
        }
    }

    /// <summary>
    /// Builds the statement step by step, appending the charset and collation clauses only when
    /// they are non-empty. For example, (db1, true, utf8, "") gives CREATE DATABASE IF NOT EXISTS
    /// db1 CHARACTER SET utf8.
    /// </summary>
    public void CreateDatabase(string DatabaseName, [DefaultParameterValue(true)] bool IfNotExists, [DefaultParameterValue("")] string CharsetName, [DefaultParameterValue("")] string CollationName)
    {
        if (IfNotExists)
        {
            base.SQL.Text = "CREATE DATABASE IF NOT EXISTS " + DatabaseName;
        }
        else
        {
            base.SQL.Text = "CREATE DATABASE " + DatabaseName;
        }
        if (!string.IsNullOrEmpty(CharsetName))
        {
            base.SQL.Text = base.SQL.Text + " CHARACTER SET " + CharsetName;
        }
        if (!string.IsNullOrEmpty(CollationName))
        {
            base.SQL.Text = base.SQL.Text + " COLLATE " + CollationName;
        }
        Execute();
    }

    public void DropDatabase(string DatabaseName, [DefaultParameterValue(true)] bool IfExists)
    {
        if (IfExists)
        {
            base.SQL.Text = "DROP DATABASE IF EXISTS " + DatabaseName;
        }
        else
        {
            base.SQL.Text = "DROP DATABASE " + DatabaseName;
        }
        Execute();
    }

    /// <summary>
    /// ANALYZE, OPTIMIZE, CHECK and REPAIR all target GetTableNamesStr, so an empty TableNames
    /// means every table of the connection.
    /// </summary>
    public void AnalyzeTable()
    {
        base.SQL.Text = "ANALYZE TABLE " + GetTableNamesStr();
        Execute();
    }

    public void OptimizeTable()
    {
        base.SQL.Text = "OPTIMIZE TABLE " + GetTableNamesStr();
        Execute();
    }

    public void CheckTable([DefaultParameterValue(TMyCheckTypes.ctMedium)] TMyCheckTypes CheckTypes)
    {
        // Each set flag appends its keyword plus a space in a fixed order. For example, ctQuick
        // with ctChanged on t1 gives CHECK TABLE t1 QUICK CHANGED with a trailing space. With no
        // flags, only the table list remains.
        string options = "";
        if ((CheckTypes & TMyCheckTypes.ctQuick) != 0)
        {
            options = "QUICK ";
        }
        if ((CheckTypes & TMyCheckTypes.ctFast) != 0)
        {
            options += "FAST ";
        }
        if ((CheckTypes & TMyCheckTypes.ctMedium) != 0)
        {
            options += "MEDIUM ";
        }
        if ((CheckTypes & TMyCheckTypes.ctExtended) != 0)
        {
            options += "EXTENDED ";
        }
        if ((CheckTypes & TMyCheckTypes.ctChanged) != 0)
        {
            options += "CHANGED ";
        }
        base.SQL.Text = "CHECK TABLE " + GetTableNamesStr() + " " + options;
        Execute();
    }

    /// <summary>
    /// The default is the empty set, which gives a plain REPAIR TABLE. Flags append QUICK, EXTENDED
    /// and USE_FRM in that order.
    /// </summary>
    public void RepairTable([DefaultParameterValue(default(TMyRepairTypes))] TMyRepairTypes RepairTypes)
    {
        string options = "";
        if ((RepairTypes & TMyRepairTypes.rtQuick) != 0)
        {
            options = "QUICK ";
        }
        if ((RepairTypes & TMyRepairTypes.rtExtended) != 0)
        {
            options += "EXTENDED ";
        }
        if ((RepairTypes & TMyRepairTypes.rtUseFrm) != 0)
        {
            options += "USE_FRM ";
        }
        base.SQL.Text = "REPAIR TABLE " + GetTableNamesStr() + " " + options;
        Execute();
    }

    public void ShowProcessList([DefaultParameterValue(false)] bool Full)
    {
        if (Full)
        {
            base.SQL.Text = "SHOW FULL PROCESSLIST";
        }
        else
        {
            base.SQL.Text = "SHOW PROCESSLIST";
        }
        Execute();
    }

    public void KillProcess(int ThreadId)
    {
        base.SQL.Text = "KILL " + IntToStr(ThreadId);
        Execute();
    }

    public void Flush(TMyFlushTypes FlushTypes)
    {
        string s = "";
        // The local function captures s and FlushTypes. For ordinals below 8, it tests the set bit
        // matching the enum ordinal and joins matching keywords with commas. For example, foHosts
        // with foLogs gives FLUSH HOSTS, LOGS, while an empty set leaves just FLUSH.
        var func = void ([In] TMyFlushType FlushType, [In] string Opt) =>
        {
            if ((uint)FlushType < 8u && (FlushTypes & (TMyFlushTypes)(1 << (int)FlushType)) != 0)
            {
                if (string.IsNullOrEmpty(s))
                {
                    s = Opt;
                }
                else
                {
                    s = s + ", " + Opt;
                }
            }
        };
        func(TMyFlushType.foHosts, "HOSTS");
        func(TMyFlushType.foDesKeyFile, "DES_KEY_FILE");
        func(TMyFlushType.foLogs, "LOGS");
        func(TMyFlushType.foPrivileges, "PRIVILEGES");
        func(TMyFlushType.foQueryCache, "QUERY CACHE");
        // Uses TableNames as stored, without the all-tables fallback of GetTableNamesStr, so an
        // empty list leaves TABLES with no names.
        func(TMyFlushType.foTables, "TABLES " + TableNames);
        func(TMyFlushType.foStatus, "STATUS");
        func(TMyFlushType.foUserResources, "USER_RESOURCES");
        base.SQL.Text = "FLUSH " + s;
        Execute();
    }

    public void ShowStatus()
    {
        base.SQL.Text = "SHOW STATUS";
        Execute();
    }

    public void ShowVariables()
    {
        base.SQL.Text = "SHOW VARIABLES";
        Execute();
    }

    /// <summary>
    /// Reading Variables[name] runs SHOW VARIABLES through GetVariables, and writing runs SET
    /// through SetVariables. Both overwrite the dataset's SQL text.
    /// </summary>
    [IndexerName("Variables")]
    [Browsable(false)]
    public string this[[In] string VarName]
    {
        get
        {
            return GetVariables(VarName);
        }

        set
        {
            SetVariables(VarName, value);
        }
    }

    public void GetServiceNames(TStrings List)
    {
        List.Clear();
        TCRServiceInfo[] serviceNames = TCRNetManager.GetServiceNames(TCRNetManager.__n5d4e14cfe783740196c11f47.__nb235c1e93c71e7796b98d39c, GetServerName());
        TCRServiceStatus cRServiceStatus;
        for (int i = 0; i < ((serviceNames != null) ? serviceNames.Length : 0); i++)
        {
            string serviceName = serviceNames[i].ServiceName;
            string displayName = serviceNames[i].DisplayName;
            cRServiceStatus = serviceNames[i].Status;
            // Keeps services whose name or display name contains mysql in any letter case; Pos
            // returns 0 when the text is absent. Each kept item stores its status as an int
            // object. A null array from TCRNetManager gives no iterations, leaving the list empty.
            if (Pos("mysql", LowerCase(serviceName)) != 0 || Pos("mysql", LowerCase(displayName)) != 0)
            {
                List.AddObject(serviceName, (int)cRServiceStatus);
            }
        }
    }

    public TCRServiceStatus ServiceStatus([In] string ServiceName)
    {
        return TCRNetManager.GetServiceStatus(TCRNetManager.__n5d4e14cfe783740196c11f47.__nb235c1e93c71e7796b98d39c, GetServerName(), ServiceName);
    }

    public void ServiceStart([In] string ServiceName, [DefaultParameterValue("")] string ParamStr)
    {
        TCRNetManager.ServiceStart(TCRNetManager.__n5d4e14cfe783740196c11f47.__nb235c1e93c71e7796b98d39c, GetServerName(), ServiceName, ParamStr);
    }

    public void ServiceStop([In] string ServiceName)
    {
        TCRNetManager.ServiceStop(TCRNetManager.__n5d4e14cfe783740196c11f47.__nb235c1e93c71e7796b98d39c, GetServerName(), ServiceName);
    }

    [Browsable(true)]
    public TCustomMyConnection Connection
    {
        get
        {
            return base.Connection;
        }

        set
        {
            base.Connection = value;
        }
    }

    [Browsable(true)]
    [DefaultValue((short)0)]
    public new bool Debug
    {
        get
        {
            return base.Debug;
        }

        set
        {
            base.Debug = value;
        }
    }

    [Browsable(true)]
    [DefaultValue(0)]
    public new int CommandTimeout
    {
        get
        {
            return base.CommandTimeout;
        }

        [param: In]
        set
        {
            base.CommandTimeout = value;
        }
    }

    [Browsable(true)]
    public string TableNames
    {
        get
        {
            return GetTableNames();
        }

        set
        {
            SetTableNames(value);
        }
    }

    /// <summary>
    /// Forces the MyServerControl class constructor to run before this type is first used.
    /// </summary>
    static TMyServerControl()
    {
        RuntimeHelpers.RunClassConstructor(typeof(MyServerControl).TypeHandle);
    }
}
