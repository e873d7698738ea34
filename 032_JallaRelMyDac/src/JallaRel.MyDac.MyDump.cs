/*
 * Builds a MySQL script in FSQL that can recreate a database, its account grants, its stored
 * routines, and its table structures and rows. The Objects flags choose which of these parts are
 * written, and Options controls how they are written. InternalBackup opens the connection and
 * writes the charset and foreign-key preamble. It then creates one shared TMyQuery inside a
 * BackupFrame and passes that frame by reference to DoUsers, DoStoredProcs and DoTablesAndData,
 * after DoDatabase, in that fixed order. Finally it writes the matching restore lines and frees
 * the query. DoTablesAndData marks each table name as a view or a table, and DoTableAndData writes
 * the CREATE text and the INSERT text for each table.
 */
namespace JallaRel.MyDac
{
  using Borland.Vcl;
  using Borland.Vcl.Units;
  using System;
  using JallaRel.Dac;
  using JallaRel.Dac.Units;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  using System.Text;
  using JallaRel.MyDac.Units;

  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.MyDump")]
  public partial class TMyDump : JallaRel.Dac.TDADump
  {
    /// <summary>
    /// Bit flags read by InternalBackup and DoTableAndData to pick which sections are emitted; the
    /// constructor starts it as doTables | doData.
    /// </summary>
    protected internal TMyDumpObjects FObjects;
    /// <summary>
    /// Routine names to dump, owned by this component and freed in Destroy; an empty list makes
    /// DoStoredProcs ask the connection for every routine name.
    /// </summary>
    protected internal TStringList FStoredProcs;

    /// <summary>
    /// Copies the base settings, then the Objects flags and the routine list only when the target
    /// is also a TMyDump; the list travels as the joined string, so the target re-parses it into
    /// its own FStoredProcs.
    /// </summary>
    protected override void AssignTo(System.MarshalByRefObject Dest)
    {
      base.AssignTo(Dest);
      if (Dest is TMyDump)
      {
        (Dest as TMyDump).Objects = Objects;
        (Dest as TMyDump).StoredProcNames = StoredProcNames;
      }
    }

    [return: Borland.Delphi.TAliasTypeAttribute(typeof(JallaRel.Dac.TCRTableInfo.__n70839da1c91b10f6441df297))]
    protected override JallaRel.Dac.TCRTableInfo.TCRTableInfoClass GetTableInfoClass()
    {
      JallaRel.Dac.TCRTableInfo.TCRTableInfoClass Result;
      Result = TMyTableInfo.bx.lb;
      return Result;
    }

    /// <summary>
    /// GetOptions casts base.Options with "as", which yields null unless the options object is a
    /// TMyDumpOptions like the one made here; callers then read Options members without a null
    /// check.
    /// </summary>
    protected override JallaRel.Dac.TDADumpOptions CreateOptions()
    {
      JallaRel.Dac.TDADumpOptions Result;
      Result = new TMyDumpOptions(this);
      return Result;
    }

    /// <summary>
    /// The script object is created without an owner.
    /// </summary>
    protected override JallaRel.Dac.TDAScript CreateScript()
    {
      JallaRel.Dac.TDAScript Result;
      Result = new TMyScript(null);
      return Result;
    }

    /// <summary>
    /// The "as" cast gives null for a missing or non-MySQL connection, and the backup code reads
    /// Connection members directly, so a TCustomMyConnection must be assigned before a backup runs.
    /// </summary>
    protected internal TCustomMyConnection GetConnection()
    {
      TCustomMyConnection Result;
      Result = base.Connection as TCustomMyConnection;
      return Result;
    }

    protected internal void SetConnection(TCustomMyConnection Value)
    {
      base.Connection = Value;
    }

    protected internal TMyDumpOptions GetOptions()
    {
      TMyDumpOptions Result;
      Result = base.Options as TMyDumpOptions;
      return Result;
    }

    protected internal void SetOptions([In] TMyDumpOptions Value)
    {
      base.Options = Value;
    }

    /// <summary>
    /// Joins FTables into one string through MyAccess; SetTableNames below parses a string back
    /// into the same list, which DoTablesAndData uses and which, when empty, means every table on
    /// the server.
    /// </summary>
    protected override string GetTableNames()
    {
      string Result;
      Result = MyAccess.TableNamesFromList(FTables);
      return Result;
    }

    protected override void SetTableNames(string Value)
    {
      MyAccess.TableNamesToList(Value, FTables);
    }

    /// <summary>
    /// Same round trip as the table names, but over FStoredProcs.
    /// </summary>
    protected internal string GetStoredProcNames()
    {
      string Result;
      Result = MyAccess.TableNamesFromList(FStoredProcs);
      return Result;
    }

    protected internal void SetStoredProcNames(string Value)
    {
      MyAccess.TableNamesToList(Value, FStoredProcs);
    }

    /// <summary>
    /// A non-empty Query switches table output to a single custom SELECT instead of a table list;
    /// the BackupFrame struct carries the query text, the server major version, the shared TMyQuery
    /// and the table count to every helper by reference.
    /// </summary>
    protected override void InternalBackup(string Query)
    {
      var Backup = default(BackupFrame);
      Backup.Query = Query;
      // Paired with EndConnection in the outer finally, so the connection is released even when a
      // helper throws.
      BeginConnection();
      try
      {
        int MinorVer = 0, Release = 0;
        // Only the major version is kept; DoTablesAndData_IsTableView skips view detection when it
        // is below 5.
        MyCall.DecodeVersion(Connection.ServerVersion, out Backup.ServerPrimaryVer, out MinorVer, out Release);
        // Trimming first makes a whitespace-only Query count as empty, i.e. the normal table-list
        // mode.
        Backup.Query = SysUtils.Trim(Backup.Query);
        // A custom query may come with at most one listed table: with Query "SELECT * FROM a" and
        // FTables holding a and b, Count is 2 and the backup fails here before any text is
        // written.
        if (!System.String.IsNullOrEmpty(Backup.Query) && FTables.Count > 1)
        {
          throw new System.Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SWrongTblCount"));
        }

        // Cleared before the inner try so the finally can tell whether the query object was ever
        // created.
        Backup.MyQuery = null;
        // All Add calls below happen between BeginUpdate and EndUpdate, and the finally guarantees
        // EndUpdate even on failure.
        FSQL.BeginUpdate();
        try
        {
          // Each backup starts from empty script text rather than appending to a previous run.
          FSQL.Text = "";
          if (Options.GenerateHeader)
          {
            AddLineToSQL(SysUtils.Format(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Units.MyConsts), "JallaRel.MyDac.MyConsts:SBHCaption"), 
              new object[]{"5.20.0.12", Connection.ServerVersion, Connection.ClientVersion, SysUtils.DateTimeToStr(SysUtils.Now()), Connection.Server, Connection.Database}));
          }

          // utf8 is forced when UseUnicode is on; otherwise the connection's Charset is used, and
          // an empty result suppresses both the charset save lines and the restore lines at the
          // end.
          var Source = "";
          if (Connection.Options.UseUnicode)
          {
            Source = "utf8";
          }
          else
          {
            Source = Connection.Options.Charset;
          }

          if (!System.String.IsNullOrEmpty(Source))
          {
            Add("/*!40101 SET @OLD_CHARACTER_SET_CLIENT=@@CHARACTER_SET_CLIENT */;");
            Add("/*!40101 SET @OLD_CHARACTER_SET_RESULTS=@@CHARACTER_SET_RESULTS */;");
            Add("/*!40101 SET @OLD_COLLATION_CONNECTION=@@COLLATION_CONNECTION */;");
            Add("/*!40101 SET NAMES " + Source + " */;");
          }

          // Foreign key checks are switched off whenever tables or data are written, so CREATE and
          // INSERT statements can run in list order even when they reference each other; the same
          // condition below writes the restore line.
          if ((FObjects & TMyDumpObjects.doTables) != 0 || (FObjects & TMyDumpObjects.doData) != 0)
          {
            Add("/*!40014 SET @OLD_FOREIGN_KEY_CHECKS=@@FOREIGN_KEY_CHECKS, FOREIGN_KEY_CHECKS=0 */;");
          }

          // One query object serves every section; each helper overwrites its SQL.Text, so no
          // helper may expect an earlier result to still be open.
          Backup.MyQuery = new TMyQuery(null);
          Backup.MyQuery.Connection = Connection;
          Backup.MyQuery.ReadOnly = true;
          Backup.MyQuery.UniDirectional = true;
          Backup.MyQuery.Options.NullForZeroDate = false;
          Backup.MyQuery.Options.QueryRecCount = false;
          Backup.MyQuery.Options.LongStrings = false;
          Backup.MyQuery.Options.CreateConnection = false;
          // Sections are emitted in a fixed order: database, users, routines, then tables and
          // data, so a restore creates the database before anything placed in it.
          if ((FObjects & TMyDumpObjects.doDatabase) != 0)
          {
            DoDatabase(this);
          }

          if ((FObjects & TMyDumpObjects.doUsers) != 0)
          {
            DoUsers(this, ref Backup);
          }

          if ((FObjects & TMyDumpObjects.doStoredProcs) != 0)
          {
            DoStoredProcs(this, ref Backup);
          }

          if ((FObjects & TMyDumpObjects.doTables) != 0 || (FObjects & TMyDumpObjects.doData) != 0)
          {
            DoTablesAndData(this, ref Backup);
            // Written only under the same flag test as the save line above, keeping the pair
            // balanced.
            Add("/*!40014 SET FOREIGN_KEY_CHECKS=@OLD_FOREIGN_KEY_CHECKS */;");
          }

          if (!System.String.IsNullOrEmpty(Source))
          {
            // Mirrors the condition at the start of the script, so these lines appear only if the
            // old values were saved.
            Add("/*!40101 SET CHARACTER_SET_CLIENT=@OLD_CHARACTER_SET_CLIENT */;");
            Add("/*!40101 SET CHARACTER_SET_RESULTS=@OLD_CHARACTER_SET_RESULTS */;");
            Add("/*!40101 SET COLLATION_CONNECTION=@OLD_COLLATION_CONNECTION */;");
          }
        }
        finally
        {
          FSQL.EndUpdate();
          if (Backup.MyQuery != null)
          {
            // The query is created inside the try, so it can still be null here when an earlier
            // step threw.
            Backup.MyQuery.Free();
          }
        }
      }
      finally
      {
        EndConnection();
      }
    }

    /// <summary>
    /// Defaults to dumping tables and data; the backquote set as both quote characters is what
    /// QuoteName wraps identifiers in throughout this class.
    /// </summary>
    public TMyDump(System.ComponentModel.Component Owner) : 
        base(Owner)
    {
      FObjects = TMyDumpObjects.doTables | TMyDumpObjects.doData;
      FStoredProcs = new TStringList();
      FLeftQuote = '`';
      FRightQuote = '`';
    }

    /// <summary>
    /// The Disposed_ flag makes a second call a no-op; the routine list is freed before the base
    /// teardown.
    /// </summary>
    public override void Destroy()
    {
      if (!Disposed_)
      {
        FStoredProcs.Free();
        base.Destroy();
        Disposed_ = true;
      }
    }

    [System.ComponentModel.BrowsableAttribute(true)]
    public TCustomMyConnection Connection
    {
      get
      {
        TCustomMyConnection Result;
        Result = GetConnection();
        return Result;
      }

      set
      {
        SetConnection(value);
      }
    }

    [System.ComponentModel.BrowsableAttribute(true)]
    public string StoredProcNames
    {
      get
      {
        string Result;
        Result = GetStoredProcNames();
        return Result;
      }

      set
      {
        SetStoredProcNames(value);
      }
    }

    [System.ComponentModel.BrowsableAttribute(true), System.ComponentModel.DefaultValueAttribute(((
            short)(24)))]
    public TMyDumpObjects Objects
    {
      get
      {
        TMyDumpObjects Result;
        Result = FObjects;
        return Result;
      }

      // Stored as given; any combination of flags is accepted and is tested bit by bit in
      // InternalBackup.
      set
      {
        FObjects = value;
      }
    }

    [System.ComponentModel.BrowsableAttribute(true)]
    public TMyDumpOptions Options
    {
      get
      {
        TMyDumpOptions Result;
        Result = GetOptions();
        return Result;
      }

      [param: In]
      set
      {
        SetOptions(value);
      }
    }

    /// <summary>
    /// Forces the type initializer of Units.MyDump to run before any TMyDump member is used.
    /// </summary>
    static TMyDump()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyDump).TypeHandle);
    }

    /// <summary>
    /// With AddDrop the script switches to the mysql database before dropping the target, then
    /// creates it and switches into it; without AddDrop no USE is emitted, so later statements run
    /// in whatever database the restoring client has current.
    /// </summary>
    private static void DoDatabase([In] TMyDump Self)
    {
      string DatabaseName = Self.QuoteName(Self.Connection.Database);
      if (Self.Options.GenerateHeader)
      {
        Self.AddLineToSQL(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Units.MyConsts), "JallaRel.MyDac.MyConsts:SBHDatabase"), 
          new object[]{DatabaseName});
      }

      if (Self.Options.AddDrop)
      {
        Self.Add("USE mysql;");
        Self.Add("DROP DATABASE IF EXISTS " + DatabaseName + ";");
      }

      Self.Add("CREATE DATABASE " + DatabaseName + ";");
      if (Self.Options.AddDrop)
      {
        Self.Add("USE " + DatabaseName + ";");
      }

      Self.Add("");
    }

    /// <summary>
    /// Depends on Backup.MyQuery already being created by InternalBackup; the account list is
    /// filled first and then queried one entry at a time with the same query object.
    /// </summary>
    private static void DoUsers([In] TMyDump Self, [In] ref BackupFrame Backup)
    {
      if (Self.Options.GenerateHeader)
      {
        Self.AddLineToSQL(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Units.MyConsts), "JallaRel.MyDac.MyConsts:SBHUsers"));
      }

      var Users = default(UsersFrame);
      Users.UsersList = new TStringList();
      try
      {
        DoUsers_FillUsersList(ref Backup, ref Users);
        int _Stop = Users.UsersList.Count - 1;
        int I = 0;
        if (_Stop >= 0)
        {
          for (;;)
          {
            // Each entry is User@Host with backquotes added as needed; the first field of the SHOW
            // GRANTS row becomes one GRANT statement.
            Backup.MyQuery.SQL.Text = "SHOW GRANTS FOR " + Users.UsersList.get_Strings(I);
            Backup.MyQuery.Execute();
            while (!Backup.MyQuery.Eof)
            {
              Self.AddLineToSQL(Backup.MyQuery.Fields.get_Fields(0).AsString + ";");
              Backup.MyQuery.Next();
            }
            if (I == _Stop)
            {
              break;
            }

            I++;
          }
        }
      }
      finally
      {
        Users.UsersList.Free();
      }

      Self.Add("");
    }

    /// <summary>
    /// Reads every row of mysql.user and builds one User@Host entry per row, bracketing each part
    /// as needed.
    /// </summary>
    private static void DoUsers_FillUsersList([In] ref BackupFrame Backup, [In] ref UsersFrame Users)
    {
      Users.UsersList.Clear();
      Backup.MyQuery.SQL.Text = "SELECT * FROM mysql.user";
      Backup.MyQuery.Execute();
      var UserField = ((TStringField)(Backup.MyQuery.FieldByName("User")));
      var HostField = ((TStringField)(Backup.MyQuery.FieldByName("Host")));
      while (!Backup.MyQuery.Eof)
      {
        string User = MyClasses.BracketIfNeed(UserField.AsString, false);
        string Host = MyClasses.BracketIfNeed(HostField.AsString, false);

        // An empty user name (an anonymous account) becomes `` so the entry still has two parts,
        // for example ``@ followed by the host.
        if (System.String.IsNullOrEmpty(User))
        {
          User = "``";
        }

        if (System.String.IsNullOrEmpty(Host))
        {
          Host = "``";
        }

        Users.UsersList.Add(User + "@" + Host);
        Backup.MyQuery.Next();
      }
    }

    /// <summary>
    /// Uses the configured routine names when there are any, otherwise every name the connection
    /// reports; each routine is preceded by a progress event with its index, the total count and 0
    /// percent.
    /// </summary>
    private static void DoStoredProcs([In] TMyDump Self, [In] ref BackupFrame Backup)
    {
      TStringList StoredProcs = null;
      try
      {
        StoredProcs = new TStringList();
        if (Self.FStoredProcs.Count == 0)
        {
          Self.Connection.GetStoredProcNames(StoredProcs);
        }
        else
        {
          // Works on a copy, so the configured list itself is never modified by the backup.
          StoredProcs.Assign(Self.FStoredProcs);
        }

        int _Stop = StoredProcs.Count - 1;
        int I = 0;
        if (_Stop >= 0)
        {
          for (;;)
          {
            string SPName = MyClasses.BracketIfNeed(StoredProcs.get_Strings(I), false);
            if (Self.FOnBackupProgress != null)
            {
              Self.FOnBackupProgress(Self, SPName, I, StoredProcs.Count, 0);
            }

            DoStoredProc(Self, ref Backup, SPName);
            Self.Add("");
            if (I == _Stop)
            {
              break;
            }

            I++;
          }
        }
      }
      finally
      {
        StoredProcs.Free();
      }
    }

    /// <summary>
    /// The type column from mysql.proc (such as PROCEDURE or FUNCTION) is spliced into both the
    /// DROP and the SHOW CREATE statements as the object keyword.
    /// </summary>
    private static void DoStoredProc([In] TMyDump Self, [In] ref BackupFrame Backup, string StoredProcName)
    {
      Backup.MyQuery.SQL.Text = "SELECT type FROM mysql.proc WHERE name = :Name";
      Backup.MyQuery.ParamByName("Name").AsString = StoredProcName;
      Backup.MyQuery.Execute();
      string ProcType = Backup.MyQuery.Fields.get_Fields(0).AsString;
      if (Self.Options.GenerateHeader)
      {
        Self.AddLineToSQL(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Units.MyConsts), "JallaRel.MyDac.MyConsts:SBHStoredProcStruct"), 
          new object[]{StoredProcName});
      }

      // The $$ delimiter lets semicolons inside the routine body stay part of one statement for
      // the client; the body ends with $$ and the delimiter is switched back to ; afterwards.
      Self.Add("DELIMITER $$");
      if (Self.Options.AddDrop)
      {
        Self.Add("DROP " + ProcType + " IF EXISTS " + Self.QuoteName(StoredProcName) + " $$");
      }

      Backup.MyQuery.SQL.Text = "SHOW CREATE " + ProcType + " " + StoredProcName;
      Backup.MyQuery.Execute();
      // Column 2 of the SHOW CREATE result holds the CREATE statement text, and bare \n breaks are
      // turned into \r\n so the script uses one line-break style.
      string Create = Backup.MyQuery.Fields.get_Fields(2).AsString + " $$";
      Create = SysUtils.StringReplace(Create, "\n", "\r\n", TReplaceFlags.rfReplaceAll);
      Self.AddLineToSQL(Create);
      Self.Add("DELIMITER ;");
      Self.Add("");
    }

    /// <summary>
    /// In list mode, a first pass marks every name as view or table and a second pass writes each
    /// one; in custom-query mode a single empty table name is passed and resolved later from the
    /// query's metadata. MyQueryView is created lazily by IsTableView and freed here.
    /// </summary>
    private static void DoTablesAndData([In] TMyDump Self, [In] ref BackupFrame Backup)
    {
      var Tables = default(TablesFrame);
      Tables.MyQueryView = null;
      try
      {
        if (System.String.IsNullOrEmpty(Backup.Query))
        {
          {
            TStringList TablesList = null;
            try
            {
              TablesList = new TStringList();
              // An empty FTables means every table the connection lists; otherwise the configured
              // names are copied so the stored list is untouched.
              if (Self.FTables.Count == 0)
              {
                MyAccess.GetTablesList(Self.Connection, TablesList);
              }
              else
              {
                TablesList.Assign(Self.FTables);
              }

              int _Stop = TablesList.Count - 1;
              int I = 0;
              if (_Stop >= 0)
              {
                for (;;)
                {
                  // The view flag is boxed into the list's Objects slot and unboxed by the cast in
                  // the second pass.
                  TablesList.set_Objects(I, DoTablesAndData_IsTableView(Self, ref Tables, ref Backup, TablesList.get_Strings(I)));
                  if (I == _Stop)
                  {
                    break;
                  }

                  I++;
                }
              }

              int _Stop1 = TablesList.Count - 1;
              I = 0;
              if (_Stop1 >= 0)
              {
                string TableName;
                for (;;)
                {
                  TableName = Self.QuoteName(TablesList.get_Strings(I));
                  if (Self.FOnBackupProgress != null)
                  {
                    Self.FOnBackupProgress(Self, TableName, I, TablesList.Count, 0);
                  }

                  // Set before each call so the progress events inside DoTableAndData report the
                  // right total.
                  Backup.TableCount = TablesList.Count;
                  DoTableAndData(ref Tables, Self, ref Backup, TableName, I, (bool)TablesList.get_Objects(I));
                  Self.Add("");
                  if (I == _Stop1)
                  {
                    break;
                  }

                  I++;
                }
              }
            }
            finally
            {
              TablesList.Free();
            }
          }
        }
        else
        {
          // Custom-query mode always counts as one table with index 0 and starts as not a view.
          Backup.TableCount = 1;
          DoTableAndData(ref Tables, Self, ref Backup, "", 0, false);
          Self.Add("");
        }
      }
      finally
      {
        if (Tables.MyQueryView != null)
        {
          Tables.MyQueryView.Free();
        }
      }
    }

    /// <summary>
    /// Returns true only when the server is version 5 or later, the name is non-empty, a row with
    /// that name exists in SHOW TABLE STATUS for its database, and that row's Engine is empty;
    /// every other case gives false.
    /// </summary>
    private static bool DoTablesAndData_IsTableView([In] TMyDump Self, [In] ref TablesFrame Tables, [In] ref BackupFrame Backup, [In] string TableName)
    {
      bool Result = false;
      if (Backup.ServerPrimaryVer < 5 || System.String.IsNullOrEmpty(TableName))
      {
      }
      else
      {
        if (Tables.MyQueryView == null)
        {
          Tables.MyQueryView = new TMyQuery(null);
          Tables.MyQueryView.Connection = Self.Connection;
          Tables.MyQueryView.ReadOnly = true;
          Tables.MyQueryView.FetchAll = true;
        }

        string DatabaseName = null;
        string TableName1 = null;
        // Splits an optional database prefix from the table name; a bare name falls back to the
        // connection's current database.
        MyClasses.UnbracketIfPossible(TableName, out DatabaseName, out TableName1);
        if (System.String.IsNullOrEmpty(DatabaseName))
        {
          DatabaseName = Self.Connection.Database;
        }

        string SQL = "SHOW TABLE STATUS FROM " + Self.QuoteName(DatabaseName);
        // The status query is re-opened only when its text changes, so checking ten tables of one
        // database costs one SHOW TABLE STATUS call; FetchAll keeps every row available for
        // LocateEx.
        if (System.String.CompareOrdinal(SQL, SysUtils.TrimRight(Tables.MyQueryView.SQL.Text)) != 0)
        {
          Tables.MyQueryView.SQL.Text = SQL;
          Tables.MyQueryView.Open();
        }

        if (Tables.MyQueryView.LocateEx("Name", TableName1, JallaRel.Dac.TLocateExOptions.lxCaseInsensitive))
        {
          Result = System.String.IsNullOrEmpty(Tables.MyQueryView.FieldByName("Engine").AsString);
        }
      }

      return Result;
    }

    /// <summary>
    /// Writes the structure part when doTables is set and the data part when doData is set and the
    /// object is not a view; FieldName collects the optional column list for INSERT headers.
    /// </summary>
    private static void DoTableAndData([In] ref TablesFrame Tables, [In] TMyDump Self, [In] ref BackupFrame Backup, string TableName, int TableNum, bool IsView)
    {
      var Table = default(TableFrame);
      Table.IsView = IsView;
      Table.TableName = TableName;
      StringBuilder CurrentRowSB;
      int NumRows = 0, RowFullSize = 0;
      string RowHeader, FieldName = "";
      bool NewQueryAdded;
      // In custom-query mode TableName arrives empty, so the table name, view flag and column list
      // are taken from the query's metadata before any structure is written.
      if (!System.String.IsNullOrEmpty(Backup.Query))
      {
        Table.SQLSelect1 = Backup.Query;
        DoTableAndData_FillKeyAndDataFields(ref Tables, Self, ref Table, ref Backup, ref FieldName);
      }

      string TrueTableName = default(string);
      if ((Self.Objects & TMyDumpObjects.doTables) != 0)
      {
        string DBName;
        bool DifferentDBName = false;
        // Pos is 1-based: for "other.t" P is 6, so Substring(0, 5) gives "other" and Substring(6,
        // 1) gives "t", both before unbracketing.
        int P = Borland.Delphi.Units.System.Pos(".", Table.TableName);
        if (P != 0)
        {
          DBName = MyClasses.UnbracketIfPossible(Table.TableName.Substring(0, P - 1));
          // Only a prefix that differs from the connection's database triggers the rewrite; a
          // prefix equal to it leaves the name as it was.
          if (System.String.CompareOrdinal(DBName, Self.Connection.Database) != 0)
          {
            DifferentDBName = true;
            TrueTableName = "`" + MyClasses.UnbracketIfPossible(Table.TableName.Substring(P, Table.TableName.Length - P)) + "`";
            Table.TableName = "`" + DBName + "`" + "." + TrueTableName;
          }
        }

        if (Self.Options.GenerateHeader)
        {
          Self.AddLineToSQL(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Units.MyConsts), "JallaRel.MyDac.MyConsts:SBHTableStruct"), 
            new object[]{Table.TableName});
        }

        if (Self.Options.AddDrop)
        {
          if (Table.IsView)
          {
            Self.Add("DROP VIEW IF EXISTS " + Table.TableName + ";");
          }
          else
          {
            Self.Add("DROP TABLE IF EXISTS " + Table.TableName + ";");
          }
        }

        Backup.MyQuery.SQL.Text = "SHOW CREATE TABLE " + Table.TableName;
        Backup.MyQuery.Execute();
        // Column 1 of SHOW CREATE TABLE holds the statement, which names only the bare table; the
        // replace below has flags 0, so it swaps just the first case-sensitive match for the
        // qualified name, making the restore create the table in its own database.
        string Create = Backup.MyQuery.Fields.get_Fields(1).AsString + ";";
        Create = SysUtils.StringReplace(Create, "\n", "\r\n", TReplaceFlags.rfReplaceAll);
        if (DifferentDBName)
        {
          Create = SysUtils.StringReplace(Create, TrueTableName, Table.TableName, 0);
        }

        Self.AddLineToSQL(Create);
        Self.Add("");
        // Reports the table with 0 percent once its structure is written.
        if (Self.FOnBackupProgress != null)
        {
          Self.FOnBackupProgress(Self, Table.TableName, TableNum, Backup.TableCount, 0);
        }
      }

      if ((Self.Objects & TMyDumpObjects.doData) != 0 && !Table.IsView)
      {
        if (Self.Options.GenerateHeader)
        {
          Self.AddLineToSQL(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SBHTableData"), 
            new object[]{Table.TableName});
        }

        // TRUNCATE is written only when structure is not also dumped, since the CREATE path
        // already starts the table empty.
        if (Self.Options.AddDrop && (Self.Objects & TMyDumpObjects.doTables) == 0)
        {
          Self.Add("TRUNCATE TABLE " + Table.TableName + ";");
        }

        // The row count drives the progress percentage, and a count of 0 skips the LOCK, key and
        // INSERT lines entirely.
        Backup.MyQuery.SQL.Text = "SELECT COUNT(*) FROM " + Table.TableName;
        Backup.MyQuery.Execute();
        NumRows = Backup.MyQuery.Fields.get_Fields(0).AsInteger;
        if (Self.FOnBackupProgress != null)
        {
          Self.FOnBackupProgress(Self, Table.TableName, TableNum, Backup.TableCount, 0);
        }

        if (NumRows > 0)
        {
          // A table lock is not written together with delayed inserts.
          if (Self.Options.AddLock && !Self.Options.UseDelayedIns)
          {
            Self.Add("LOCK TABLES " + Table.TableName + " WRITE;");
          }

          if (Self.Options.DisableKeys)
          {
            Self.Add("/*!40000 ALTER TABLE " + Table.TableName + " DISABLE KEYS */;");
          }

          if (System.String.IsNullOrEmpty(Backup.Query))
          {
            Table.SQLSelect1 = "SELECT * FROM " + Table.TableName;
          }
          else
          {
            Table.SQLSelect1 = Backup.Query;
          }

          Backup.MyQuery.SQL.Text = Table.SQLSelect1;
          Backup.MyQuery.Execute();
          // In list mode the column list is built only when CompleteInsert is on; in custom-query
          // mode it was already built before the structure step.
          if (System.String.IsNullOrEmpty(Backup.Query) && Self.Options.CompleteInsert)
          {
            DoTableAndData_FillKeyAndDataFields(ref Tables, Self, ref Table, ref Backup, ref FieldName);
          }

          if (System.String.IsNullOrEmpty(FieldName))
          {
            RowHeader = Table.TableName;
          }
          else
          {
            RowHeader = Table.TableName + "(" + FieldName + ")";
          }

          if (Self.Options.UseDelayedIns)
          {
            RowHeader = "INSERT DELAYED INTO " + RowHeader + " VALUES";
          }
          else
          {
            RowHeader = "INSERT INTO " + RowHeader + " VALUES";
          }

          // The key and data fields are read again from the data query just executed, so the field
          // descriptors used for row output belong to that open result.
          if (!System.String.IsNullOrEmpty(FieldName))
          {
            TDBAccessUtils.GetKeyAndDataFields(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Backup.MyQuery, out Table.KeyAndDataFields, false);
          }

          CurrentRowSB = new StringBuilder();
          try
          {
            if (!Self.Options.UseExtSyntax)
            {
              while (!Backup.MyQuery.Eof)
              {
                if (Self.FOnBackupProgress != null)
                {
                  // Percent is RecNo * 100 / NumRows before conversion to int; row 25 of 200 gives
                  // 12.5 before conversion.
                  Self.FOnBackupProgress(Self, Table.TableName, TableNum, Backup.TableCount, (int)Borland.Delphi.Units.System.__nc995c433d07adee8dfab3c3e((double)(Backup.MyQuery.RecNo * 100) / NumRows));
                }

                CurrentRowSB.Length = 0;
                CurrentRowSB.Append(RowHeader);
                CurrentRowSB.Append(" (");
                DoTableAndData_FillCurrentRowSB(ref Table, Self, ref Backup, CurrentRowSB);
                CurrentRowSB.Append(");");
                Self.Add(CurrentRowSB.ToString());
                Backup.MyQuery.Next();
              }
            }
            else
            {
              // Multi-row mode: a header line, then one "  (...)" line per row ending in a comma,
              // and a semicolon on the row that closes the statement. The next row then starts a
              // new header.
              RowFullSize = 0;
              NewQueryAdded = true;
              while (!Backup.MyQuery.Eof)
              {
                if (Self.FOnBackupProgress != null)
                {
                  Self.FOnBackupProgress(Self, Table.TableName, TableNum, Backup.TableCount, (int)Borland.Delphi.Units.System.__nc995c433d07adee8dfab3c3e((double)(Backup.MyQuery.RecNo * 100) / NumRows));
                }

                if (NewQueryAdded)
                {
                  Self.Add(RowHeader);
                  // The running size counts the header plus 2, and each row adds its length plus
                  // 2.
                  RowFullSize = RowHeader.Length + 2;
                  NewQueryAdded = false;
                }

                CurrentRowSB.Length = 0;
                CurrentRowSB.Append("  (");
                DoTableAndData_FillCurrentRowSB(ref Table, Self, ref Backup, CurrentRowSB);
                CurrentRowSB.Append(')');
                Backup.MyQuery.Next();
                RowFullSize = RowFullSize + CurrentRowSB.Length + 2;
                // Next is called before this test so the last row always gets the semicolon. With
                // a 40-character header (42) and a 100-character row, the total is 144, which is
                // not above 16384 - 200 = 16184, so the row ends with a comma.
                if (Backup.MyQuery.Eof || RowFullSize > 16384 - 2 * CurrentRowSB.Length)
                {
                  NewQueryAdded = true;
                  CurrentRowSB.Append(';');
                }
                else
                {
                  CurrentRowSB.Append(',');
                }

                Self.Add(CurrentRowSB.ToString());
              }
            }
          }
          finally
          {
            Borland.Delphi.TObjectHelper.Free(CurrentRowSB);
          }

          // Key re-enabling and the unlock mirror the disable and lock lines above under the same
          // conditions.
          if (Self.Options.DisableKeys)
          {
            Self.Add("/*!40000 ALTER TABLE " + Table.TableName + " ENABLE KEYS */;");
          }

          if (Self.Options.AddLock && !Self.Options.UseDelayedIns)
          {
            Self.Add("UNLOCK TABLES;");
          }
        }
      }
    }

    /// <summary>
    /// Appends every field of the query when no data field descriptors are known, otherwise only
    /// the described data fields in their listed order. The starting builder length is kept in the
    /// RowFrame for DoTableAndData_DataSetFieldToSB.
    /// </summary>
    private static void DoTableAndData_FillCurrentRowSB([In] ref TableFrame Table, [In] TMyDump Self, [In] ref BackupFrame Backup, StringBuilder CurrentRowSB)
    {
      var Row = default(RowFrame);
      Row.CurrentRowSB = CurrentRowSB;
      Row.OldCurrentRowSBLen = Row.CurrentRowSB.Length;
      int _Stop;
      int I;
      if ((Table.KeyAndDataFields.DataFieldDescs != null?Table.KeyAndDataFields.DataFieldDescs.Length:0) == 0)
      {
        int StartIndex = 0;
        _Stop = Backup.MyQuery.FieldCount - 1;
        I = StartIndex;
        if (_Stop >= I)
        {
          _Stop++;
          do
          {
            DoTableAndData_DataSetFieldToSB(Self, ref Backup, ref Row, Backup.MyQuery.Fields.get_Fields(I));
            I++;
          }
           while (I != _Stop);
        }
      }
      else
      {
        int StartIndex1 = 0;
        _Stop = (Table.KeyAndDataFields.DataFieldDescs != null?Table.KeyAndDataFields.DataFieldDescs.Length:0) - 1;
        I = StartIndex1;
        if (_Stop >= I)
        {
          _Stop++;
          do
          {
            DoTableAndData_DataSetFieldToSB(Self, ref Backup, ref Row, Backup.MyQuery.GetField(Table.KeyAndDataFields.DataFieldDescs[I]));
            I++;
          }
           while (I != _Stop);
        }
      }
    }

    /// <summary>
    /// Remembers whether the shared query was already open and closes it at the end only if this
    /// method opened it. A closed query is opened with the extra condition 0=1, so metadata is read
    /// without fetching rows.
    /// </summary>
    private static void DoTableAndData_FillKeyAndDataFields([In] ref TablesFrame Tables, [In] TMyDump Self, [In] ref TableFrame Table, [In] ref BackupFrame Backup, ref string List)
    {
      int _Stop;
      int i;
      bool Source = Backup.MyQuery.Active;
      try
      {
        if (!Backup.MyQuery.Active)
        {
          Backup.MyQuery.SQL.Text = Table.SQLSelect1;
          Backup.MyQuery.AddWhere("0=1");
          Backup.MyQuery.Open();
        }

        // Custom-query mode takes the first table in the query's table info, quotes it, checks
        // whether it is a view and reports progress as table 0 of 1.
        if (System.String.IsNullOrEmpty(Table.TableName) && TDBAccessUtils.GetTablesInfo(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Backup.MyQuery).Count > 0)
        {
          Table.TableName = Self.QuoteName(TDBAccessUtils.GetTablesInfo(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Backup.MyQuery)[0].TableName);
          Table.IsView = DoTablesAndData_IsTableView(Self, ref Tables, ref Backup, Table.TableName);
          if (Self.FOnBackupProgress != null)
          {
            Self.FOnBackupProgress(Self, Table.TableName, 0, 1, 0);
          }
        }

        TDBAccessUtils.GetKeyAndDataFields(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Backup.MyQuery, out Table.KeyAndDataFields, false);
        int StartIndex = 0;
        _Stop = (Table.KeyAndDataFields.DataFieldDescs != null?Table.KeyAndDataFields.DataFieldDescs.Length:0) - 1;
        i = StartIndex;
        if (_Stop >= i)
        {
          _Stop++;
          do
          {
            // Table.FieldName is reused as scratch for each column while List, which is the
            // caller's FieldName, accumulates; columns "id" and "a.b" give "id, `a.b`", since a
            // name containing a dot is always backquoted.
            Table.FieldName = Table.KeyAndDataFields.DataFieldDescs[i].Name;
            if (Borland.Delphi.Units.System.Pos(".", Table.FieldName) != 0 || TMyTableInfo.bx.lb.QuotesNeeded(Table.FieldName))
            {
              Table.FieldName = "`" + Table.FieldName + "`";
            }

            if (System.String.IsNullOrEmpty(List))
            {
              List = Table.FieldName;
            }
            else
            {
              List = List + ", " + Table.FieldName;
            }

            i++;
          }
           while (i != _Stop);
        }
      }
      finally
      {
        if (!Source)
        {
          Backup.MyQuery.Close();
        }
      }
    }
  }
}
