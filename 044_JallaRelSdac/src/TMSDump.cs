/*
 * Writes the data of MS SQL tables, or of one custom query, into the script as INSERT statements.
 * InternalBackup opens the connection, rejects a custom query that is combined with several
 * tables, and optionally writes a header. It then creates one TMSQuery, carried in DumpInfo and
 * reused throughout, and calls BackupTables. BackupTables picks the tables and calls DumpTable for
 * each one. DumpTable reads the column metadata with a query that returns no rows, counts the
 * rows, and emits one INSERT per row through BuildInsertRecord and AddFieldAndValID. Progress goes
 * to FOnBackupProgress. Names are quoted with the brackets set in the constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
  [TUnitName("JallaRel.Sdac.MSDump")]
  public partial class TMSDump : TDADump
  {
    /// <summary>
    /// Only calls the base class; TMSDump adds no state of its own to copy.
    /// </summary>
    protected override void AssignTo(MarshalByRefObject Dest)
    {
      base.AssignTo(Dest);
    }

    [return: TAliasType(typeof(TCRTableInfo.TCRTableInfoClass))]
    protected override TCRTableInfo.TCRTableInfoClass GetTableInfoClass()
    {
      return TOLEDBTableInfo.MetaClass.Instance;
    }

    protected internal TMSConnection GetConnection()
    {
      return base.Connection as TMSConnection;
    }

    protected internal void SetConnection([In] TMSConnection Value)
    {
      base.Connection = Value;
    }

    /// <summary>
    /// The table selection is kept as a list in FTables and converted to and from a single string
    /// by the MSAccess helpers.
    /// </summary>
    protected override string GetTableNames()
    {
      return MSAccess.TableNamesFromList(this.FTables);
    }

    protected override void SetTableNames([In] string Value)
    {
      MSAccess.TableNamesToList(Value, this.FTables);
    }

    protected override TDADumpOptions CreateOptions()
    {
      return new TMSDumpOptions(null);
    }

    protected override TDAScript CreateScript()
    {
      return new TMSScript(null);
    }

    protected internal TMSDumpOptions GetOptions()
    {
      return base.Options as TMSDumpOptions;
    }

    protected internal void SetOptions([In] TMSDumpOptions Value)
    {
      base.Options = Value;
    }

    /// <summary>
    /// The query object is freed in the inner finally and the connection is ended in the outer one,
    /// so both are released if any step throws. FSQL updates are bracketed by BeginUpdate and
    /// EndUpdate.
    /// </summary>
    protected override void InternalBackup([In] string Query)
    {
      DumpInfo DumpInfo = new DumpInfo();
      DumpInfo.Query = Query;
      BeginConnection();
      try
      {
        // A query made only of whitespace trims to "" and therefore takes the whole-table path.
        DumpInfo.Query = Borland.Vcl.Units.SysUtils.Trim(DumpInfo.Query);
        // A custom query may name at most one table. For example, a query together with FTables
        // holding a and b raises SWrongTblCount before anything is written.
        if (DumpInfo.Query != "" && (this.FTables.Count > 1))
        {
          throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SWrongTblCount));
        }
        DumpInfo.MSQuery = null;
        this.FSQL.BeginUpdate();
        try
        {
          this.FSQL.Text = "";
          if (Options.GenerateHeader)
          {
            AddLineToSQL(Borland.Vcl.Units.SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SBHCaption), new object[] { "Sdac", "4.30.0.13", "MS SQL", Connection.ServerVersion, "MS SQL", Connection.ClientVersion, Borland.Vcl.Units.SysUtils.DateTimeToStr(Borland.Vcl.Units.SysUtils.Now()), Connection.Server, Connection.Database }));
          }
          // This one query object serves the metadata probe, the row count and the data read for
          // every table.
          DumpInfo.MSQuery = new TMSQuery(null);
          DumpInfo.MSQuery.Connection = Connection;
          DumpInfo.MSQuery.ReadOnly = false;
          DumpInfo.MSQuery.FetchAll = true;
          DumpInfo.MSQuery.UniDirectional = true;
          DumpInfo.MSQuery.Options.SetFieldsReadOnly = true;
          DumpInfo.MSQuery.Options.QueryRecCount = false;
          BackupTables(this, ref DumpInfo);
        }
        finally
        {
          this.FSQL.EndUpdate();
          DumpInfo.MSQuery.Free();
        }
      }
      finally
      {
        EndConnection();
      }
    }

    public TMSDump(Component Owner) : base(Owner)
    {
      // QuoteName wraps names in these brackets, so a table named Order becomes [Order].
      this.FLeftQuote = '[';
      this.FRightQuote = ']';
    }

    [Browsable(true)]
    public new TMSConnection Connection
    {
      get
      {
        return GetConnection();
      }
      set
      {
        SetConnection(value);
      }
    }

    [Browsable(true)]
    public new TMSDumpOptions Options
    {
      get
      {
        return GetOptions();
      }
      set
      {
        SetOptions(value);
      }
    }

    static TMSDump()
    {
      RuntimeHelpers.RunClassConstructor(typeof(MSDump).TypeHandle);
    }

    /// <summary>
    /// Without a custom query, the tables come from FTables or, when FTables is empty, from the
    /// connection's full table list. Each table is quoted, reported at 0 percent, dumped, and
    /// followed by a blank line. With a custom query, a single entry in FTables supplies the table
    /// name; otherwise the name stays "" and DumpTable takes it from the query's metadata.
    /// </summary>
    private static void BackupTables([In] TMSDump Self, [In] ref DumpInfo DumpInfo)
    {
      TStringList TableList;
      int I;
      string TableName;
      if (DumpInfo.Query == "")
      {
        TableList = null;
        try
        {
          TableList = new TStringList();
          if (Self.FTables.Count == 0)
          {
            MSAccess.GetTablesList(Self.Connection, TableList);
          }
          else
          {
            TableList.Assign(Self.FTables);
          }
          for (I = 0; I < TableList.Count; I++)
          {
            TableName = Self.QuoteName(TableList[I]);
            if (Self.FOnBackupProgress != null)
            {
              Self.FOnBackupProgress(Self, TableName, I, TableList.Count, 0);
            }
            DumpInfo.TableCount = TableList.Count;
            DumpTable(Self, ref DumpInfo, TableName, I);
            Self.Add("");
          }
        }
        finally
        {
          TableList.Free();
        }
      }
      else
      {
        if (Self.FTables.Count == 1)
        {
          TableName = Self.QuoteName(Self.FTables[0]);
        }
        else
        {
          TableName = "";
        }
        if (Self.FOnBackupProgress != null)
        {
          Self.FOnBackupProgress(Self, TableName, 0, 1, 0);
        }
        DumpInfo.TableCount = 1;
        DumpTable(Self, ref DumpInfo, TableName, 0);
        Self.Add("");
      }
    }

    private static bool IsAutoIncrementField([In] ref DumpInfo DumpInfo, TField Field)
    {
      // The cast assumes the field descriptor is an OLE DB descriptor.
      var lDesc = (TOLEDBFieldDesc)DumpInfo.MSQuery.GetFieldDesc(Field);
      return lDesc.IsAutoIncrement;
    }

    private static void DumpTable([In] TMSDump Self, [In] ref DumpInfo DumpInfo, string TableName, int TableNum)
    {
      DumpTableInfo TableInfo = new DumpTableInfo();
      StringBuilder sb;
      int i;
      int DescCount;
      int C;
      string SQLHeader;
      string Identity = "";
      string SelectSQL;
      if (DumpInfo.Query == "")
      {
        SelectSQL = "SELECT * FROM " + TableName;
      }
      else
      {
        SelectSQL = DumpInfo.Query;
      }
      DumpInfo.MSQuery.SQL.Text = SelectSQL;
      // The always-false condition lets Open return metadata only, with no rows.
      DumpInfo.MSQuery.AddWhere("0=1");
      try
      {
        DumpInfo.MSQuery.Open();
        // When no table name was given, the first table found in the query's metadata is used.
        if (TableName == "" && (TDBAccessUtils.GetTablesInfo(TDBAccessUtils.MetaTDBAccessUtils.Instance, DumpInfo.MSQuery).Count > 0))
        {
          TableName = TDBAccessUtils.GetTablesInfo(TDBAccessUtils.MetaTDBAccessUtils.Instance, DumpInfo.MSQuery)[0].TableName;
        }
        if (TDBAccessUtils.GetIdentityField(TDBAccessUtils.MetaTDBAccessUtils.Instance, DumpInfo.MSQuery) != null && Self.Options.IdentityInsert)
        {
          Identity = Self.QuoteName(TDBAccessUtils.GetIdentityField(TDBAccessUtils.MetaTDBAccessUtils.Instance, DumpInfo.MSQuery).FieldName);
        }
        // Despite its name, Identity becomes the comma-separated list of quoted target columns.
        // Auto-increment columns are left out unless IdentityInsert is set. For example, with
        // columns id (auto-increment), name and qty and IdentityInsert off, the list is "[name],
        // [qty]".
        TDBAccessUtils.GetKeyAndDataFields(TDBAccessUtils.MetaTDBAccessUtils.Instance, DumpInfo.MSQuery, out TableInfo.KeyAndDataFields, false);
        DescCount = TableInfo.KeyAndDataFields.DataFieldDescs == null ? 0 : TableInfo.KeyAndDataFields.DataFieldDescs.Length;
        for (i = 0; i < DescCount; i++)
        {
          if (!(TableInfo.KeyAndDataFields.DataFieldDescs[i] as TOLEDBFieldDesc).IsAutoIncrement || Self.Options.IdentityInsert)
          {
            if (Identity == "")
            {
              Identity = Self.QuoteName(TableInfo.KeyAndDataFields.DataFieldDescs[i].Name);
            }
            else
            {
              Identity = Identity + ", " + Self.QuoteName(TableInfo.KeyAndDataFields.DataFieldDescs[i].Name);
            }
          }
        }
      }
      finally
      {
        DumpInfo.MSQuery.Close();
      }
      if (Self.Options.GenerateHeader)
      {
        Self.AddLineToSQL(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SBHTableData), new object[] { TableName });
      }
      // AddDrop emits a TRUNCATE, so existing rows are removed before the inserts rather than the
      // table being dropped.
      if (Self.Options.AddDrop)
      {
        Self.Add("TRUNCATE TABLE " + TableName + ";");
      }
      // IdentityInsert wraps the inserts in SET IDENTITY_INSERT ON and OFF, so explicit values can
      // be written to the identity column.
      if (Self.Options.IdentityInsert)
      {
        Self.Add(Borland.Vcl.Units.SysUtils.Format("SET IDENTITY_INSERT %s ON;", new object[] { TableName }));
      }
      // Replacing SQL.Text also discards the earlier "0=1" filter. C drives the percentage, and
      // when C is 0 no INSERTs are written.
      DumpInfo.MSQuery.SQL.Text = "SELECT COUNT(*) FROM " + TableName;
      DumpInfo.MSQuery.Execute();
      C = DumpInfo.MSQuery.Fields[0].AsInteger;
      if (Self.FOnBackupProgress != null)
      {
        Self.FOnBackupProgress(Self, TableName, TableNum, DumpInfo.TableCount, 0);
      }
      if (C > 0)
      {
        if (Identity == "")
        {
          SQLHeader = TableName;
        }
        else
        {
          SQLHeader = TableName + "(" + Identity + ")";
        }
        SQLHeader = "INSERT INTO " + SQLHeader + " VALUES";
        // The query is reopened without the filter to fetch every row.
        DumpInfo.MSQuery.SQL.Text = SelectSQL;
        DumpInfo.MSQuery.Open();
        // When a column list was built, the field descriptors are read again from the reopened
        // query. BuildInsertRecord maps them to fields with GetField.
        if (Identity != "")
        {
          TDBAccessUtils.GetKeyAndDataFields(TDBAccessUtils.MetaTDBAccessUtils.Instance, DumpInfo.MSQuery, out TableInfo.KeyAndDataFields, false);
        }
        sb = new StringBuilder();
        try
        {
          while (!DumpInfo.MSQuery.Eof)
          {
            if (Self.FOnBackupProgress != null)
            {
              // The percentage is RecNo*100/C. For example, row 3 of 12 reports 25. C is above 0
              // inside this branch.
              Self.FOnBackupProgress(Self, TableName, TableNum, DumpInfo.TableCount, (int)(DumpInfo.MSQuery.RecNo * 100 / (double)(C)));
            }
            // The builder is cleared and reused for each row, producing lines such as "INSERT INTO
            // [t]([name], [qty]) VALUES ([values]);".
            sb.Length = 0;
            sb.Append(SQLHeader);
            sb.Append(" (");
            BuildInsertRecord(Self, ref TableInfo, ref DumpInfo, sb);
            sb.Append(");");
            Self.Add(sb.ToString());
            DumpInfo.MSQuery.Next();
          }
        }
        finally
        {
          TObjectHelper.Free(sb);
        }
      }
      if (Self.Options.IdentityInsert)
      {
        Self.Add(Borland.Vcl.Units.SysUtils.Format("SET IDENTITY_INSERT %s OFF;", new object[] { TableName }));
      }
    }

    /// <summary>
    /// sbOldLen records the builder length after "VALUES (", so AddFieldAndValID can tell whether a
    /// value has already been written. Without descriptors, every dataset field is written in
    /// order. With descriptors, the identity field comes first when IdentityInsert is set, followed
    /// by the descriptors in the order DumpTable used for the column list. Auto-increment fields
    /// are skipped unless IdentityInsert is set.
    /// </summary>
    private static void BuildInsertRecord([In] TMSDump Self, [In] ref DumpTableInfo TableInfo, [In] ref DumpInfo DumpInfo, StringBuilder sb)
    {
      BuildInsertRecordInfo InfoRec = new BuildInsertRecordInfo();
      InfoRec.sb = sb;
      InfoRec.sbOldLen = InfoRec.sb.Length;
      int I;
      int DescCount = TableInfo.KeyAndDataFields.DataFieldDescs == null ? 0 : TableInfo.KeyAndDataFields.DataFieldDescs.Length;
      if (DescCount == 0)
      {
        for (I = 0; I < DumpInfo.MSQuery.FieldCount; I++)
        {
          if (!IsAutoIncrementField(ref DumpInfo, DumpInfo.MSQuery.Fields[I]) || Self.Options.IdentityInsert)
          {
            AddFieldAndValID(ref DumpInfo, ref InfoRec, DumpInfo.MSQuery.Fields[I]);
          }
        }
      }
      else
      {
        if (TDBAccessUtils.GetIdentityField(TDBAccessUtils.MetaTDBAccessUtils.Instance, DumpInfo.MSQuery) != null && Self.Options.IdentityInsert)
        {
          AddFieldAndValID(ref DumpInfo, ref InfoRec, TDBAccessUtils.GetIdentityField(TDBAccessUtils.MetaTDBAccessUtils.Instance, DumpInfo.MSQuery));
        }
        for (I = 0; I < DescCount; I++)
        {
          if (!(TableInfo.KeyAndDataFields.DataFieldDescs[I] as TOLEDBFieldDesc).IsAutoIncrement || Self.Options.IdentityInsert)
          {
            AddFieldAndValID(ref DumpInfo, ref InfoRec, DumpInfo.MSQuery.GetField(TableInfo.KeyAndDataFields.DataFieldDescs[I]));
          }
        }
      }
    }

    /// <summary>
    /// The first value in a row adds no comma because the length still equals sbOldLen. An empty
    /// variant, a null variant or an IsNull field is written as NULL. Any other value is formatted
    /// by DumpFormatField using the field's OLE DB descriptor.
    /// </summary>
    private static void AddFieldAndValID([In] ref DumpInfo DumpInfo, [In] ref BuildInsertRecordInfo InfoRec, TField Field)
    {
      if (InfoRec.sbOldLen != InfoRec.sb.Length)
      {
        InfoRec.sb.Append(", ");
      }
      object V = Field.AsVariant;
      if (Borland.Vcl.Units.Variants.VarIsEmpty(V) || Borland.Vcl.Units.Variants.VarIsNull(V) || Field.IsNull)
      {
        InfoRec.sb.Append("NULL");
      }
      else
      {
        var lDesc = (TOLEDBFieldDesc)DumpInfo.MSQuery.GetFieldDesc(Field);
        DumpFormatField(ref DumpInfo, Field, lDesc, InfoRec.sb);
      }
    }
  }
}
