/*
 * Writes an Oracle schema, its table data, or both into a SQL script file, and can replay such a
 * script against a connection. Backup drives an OracleDdlGenerator. Its ObjectProcessed callback,
 * OnDdlProcessed, writes each object's DDL to the shared StreamWriter and emits a session-format
 * header once. It then either dumps the table's rows at once as INSERT statements or queues the
 * table for later. Row dumping builds a SELECT whose column expressions pre-escape text, so
 * FormatDataValues can quote values directly. Restore opens the file as an OracleScript and runs
 * each statement through an OracleSqlExecutor on a locked connection.
 */
namespace JallaRel.DbTools.Data.Oracle
{
  #region using

  using System;
  using System.Collections;
  using System.Collections.Specialized; 
  using System.Data;
  using System.Data.Common;
  using System.IO;
  using System.Text;
  using System.Windows.Forms;

  using BorCommon = Borland.Studio.ToolsAPI;
  using JallaRel.Common;
  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.DbObjects;
  using JallaRel.DbTools.DbObjects.Oracle;
  using JallaRel.DbTools.Oracle;
  using JallaRel.DbTools.Utils;
  using JallaRel.DbTools.Wizards;
  using JallaRel.Oracle;
  using JallaRel.XUtils;

  #endregion // using

  internal class OracleDump : Dump
  {
    #region Constructor

    public OracleDump()
    {
      // The formatter pretty-prints every statement written to the backup file using Oracle syntax
      // rules.
      sqlFormatter = new SqlFormatter(new OracleSyntaxParser());
      // Collects names of tables whose data has already been written, so the second data pass in
      // Backup(fileName) leaves them out.
      skippedTables = new StringCollection();
    }

    #endregion // Constructor

    #region Public properties

    /// <summary>
    /// The setter caches the option values into fields that the backup routines read later. A null
    /// group is still forwarded to the generator, but then the cached fields keep their previous
    /// values.
    /// </summary>
    public override IOptionGroup Options
    {
      set
      {
        options = value;
        if (ddlGenerator != null)
        {
          ddlGenerator.Options = options;
        }

        if(options == null)
          return;

        includeConnectCommand = (bool)options.GetValue("IncludeConnectCommand");

        placeDataAfterTableDefinition = (bool)options.GetValue("PlaceDataJustAfterTableDefinition");
        // Any one of the three user or grant options is enough to make Backup register the user
        // object.
        includeUserInfo = (bool)options.GetValue("IncludeUserInfo") ||
          (bool)options.GetValue("IncludeObjectGrants") ||
          (bool)options.GetValue("IncludeGrants");
        if ((bool)options.GetValue("InsertCommit"))
        {
          insertCommitAfter = (int)options.GetValue("InsertCommitAfter");
        }
        else
        {
          // Zero means BackupDataCore writes no intermediate COMMIT lines.
          insertCommitAfter = 0;
        }
        disableConstraints = (bool)options.GetValue("DisableConstraints");
        includeColumnNames = (bool)options.GetValue("IncludeColumnNames");
      }
      get
      {
        return options;
      }
    }

    /// <summary>
    /// Opens the connection and creates the generator. Options set before this point are applied
    /// here, and options set later are forwarded by the Options setter, so either order works.
    /// </summary>
    public override IDataConnectionSupport ConnectionSupport
    {
      set
      {
        this.connectionSupport = value;

        connectionSupport.Open();
        ddlGenerator = (OracleDdlGenerator)connectionSupport.Factory.CreateObject("DdlGenerator");
        ddlGenerator.ConnectionSupport = connectionSupport;
        ddlGenerator.AnalyseDependencies = true;
        if (options != null)
        {
          ddlGenerator.Options = options;
        }
      }
      get
      {
        return connectionSupport;
      }
    }

    #endregion // Public properties

    #region Public methods

    /// <summary>
    /// Stops DDL generation, then cancels the statement a running Restore may be executing.
    /// </summary>
    public override void Abort()
    {
      ddlGenerator.Abort();
      if (sqlExecutor != null)
        sqlExecutor.Cancel();
      base.Abort();
    }

    /// <summary>
    /// Registers the objects to dump with the generator, then writes the file. With ExportAll the
    /// caller's collection is emptied and the whole schema is registered, or only its tables in
    /// Data mode. Otherwise the "Table Data" filter is not passed to the generator. It is kept as
    /// dataWizard, which IsTableAcceptable and the second pass consult.
    /// </summary>
    public override void Backup(String fileName, ObjectFilterCollection objectsCollection)
    {
      if (ddlGenerator == null)
        throw new InvalidOperationException();

      if (Mode == DumpMode.Data)
      {
        ddlGenerator.Options = PrepareDdlOptions(options);
      }

      if (includeUserInfo)
      {
        // The user object is registered under an empty schema, with the target database name as
        // its object name.
        ddlGenerator.AddObjectInfo(String.Empty, "User", new string[] { Database });
      }

      if(ExportAll)
      {
        objectsCollection.Clear();
        if (Mode == DumpMode.Data)
          ddlGenerator.AddObjectInfo(Database, "Table", null);
        else
          ddlGenerator.AddObjectInfo(Database, null, null); // Add all types
      }
      else // skip objects that don't need to be backuped, including special ones like schema info or user
      {
        foreach (ObjectFilter wiz in objectsCollection)
        {
          if (wiz.ObjectType != "Table Data")
            ddlGenerator.AddObjectInfo(Database, wiz.ObjectType, wiz.ObjectNames);
          else 
            dataWizard = wiz;
        }
      }

      Backup(fileName);
    }

    /// <summary>
    /// The first GenerateDDL pass calls OnDdlProcessed for each object. Tables queued during that
    /// pass are dumped after all the DDL. A second pass then writes data for the "Table Data" names
    /// that no earlier step has dumped. The file is closed even when generation throws.
    /// </summary>
    public void Backup(String fileName)
    {
      tables = new ArrayList();
      try
      {
        // Overwrites any existing file, using the same Encoding.Default that Restore reads with.
        fileStream = new StreamWriter(fileName, false, Encoding.Default);
        if (Mode != DumpMode.Schema)
        {
          // Arms the one-time ALTER SESSION header, which OnDdlProcessed writes before any data. A
          // schema-only dump never gets it.
          isNewDataPageBlock = true; 
        }

        ddlGenerator.ObjectProcessed += new ObjectProcessedEventHandler(OnDdlProcessed);
        ddlGenerator.Error += new DdlErrorEventHandler(OnDdlError);
        if (Mode == DumpMode.Data)
        {
          ddlGenerator.Options = PrepareDdlOptions(options);
        }

        // The generator is told whether the dumped schema is the one the connection is attached
        // to.
        if (connectionSupport.Database == Database)
          ddlGenerator.SchemaType = SchemaType.Local;
        else
          ddlGenerator.SchemaType = SchemaType.Remote;

        ddlGenerator.GenerateDDL(new ObjectEnumerator(OnDdlProcessed));

        // The tables list is filled by OnDdlProcessed only when data does not follow each table
        // definition.
        if (Mode != DumpMode.Schema)
          if ( !placeDataAfterTableDefinition ) 
            foreach (OracleTable table in tables)
            {
              skippedTables.Add(table.Name);
              BackupData(table, false);
            }

        // process normal tables
        if (dataWizard != null && dataWizard.ObjectNames.Length - skippedTables.Count > 0)
        {
          // The remaining tables are handled in Data mode with data placed inline, so
          // OnDdlProcessed writes rows without DDL. Example: 5 names in the filter and 2 already
          // dumped gives an array of 3.
          Mode = DumpMode.Data;
          placeDataAfterTableDefinition = true;

          dataWizard2 = new ObjectFilter();
          dataWizard2.ObjectType = "Table";
          dataWizard2.ObjectNames = new String[dataWizard.ObjectNames.Length - skippedTables.Count];

          // The index advances only for names not yet dumped, packing them into the front of the
          // array.
          int i = 0;
          foreach (string name in dataWizard.ObjectNames)
          {
            if ( !skippedTables.Contains(name) )
              dataWizard2.ObjectNames[i++] = name;
          }

          // Drops the first pass's objects so only the remaining tables are generated.
          ddlGenerator.ClearObjectInfo();
          ddlGenerator.AddObjectInfo(Database, dataWizard2.ObjectType, dataWizard2.ObjectNames);

          ddlGenerator.Options = PrepareDdlOptions(options);
          // These are set on the group returned by PrepareDdlOptions, not on options, so the
          // caller's settings stay as they were.
          ddlGenerator.Options.SetValue("GenerateComments", false);
          ddlGenerator.Options.SetValue("IncludeConnectCommand", false);

          ddlGenerator.GenerateDDL(new ObjectEnumerator(OnDdlProcessed));
        }
      }
      finally
      {
        OracleGlobalization.a(oldGlobalization);
        if(fileStream != null)
          fileStream.Close();
      }
    }

    /// <summary>
    /// Replays a backup file. The executor ignores all errors and does not jump to them, so one
    /// failing statement does not stop the script.
    /// </summary>
    public override void Restore(string fileName)
    {
      StreamReader fileStream;
      fileStream = null;

      if (connectionSupport != null)
        externalConnection = connectionSupport.LockIDbConnection();
      try
      {
        sqlExecutor = new OracleSqlExecutor();
        sqlExecutor.Moniker = ConfigRes.Restore;
        sqlExecutor.ConnectionSupport = connectionSupport;
        sqlExecutor.ErrorProvider = this;
        sqlExecutor.IgnoreAllErrors = true;
        sqlExecutor.NavigateToError = false;
        sqlExecutor.ExternalConnection = externalConnection;

        // open backup file
        fileStream = new StreamReader(fileName, Encoding.Default);
        // Stored as the denominator for OnScriptProgress percentages.
        fileLength = fileStream.BaseStream.Length;
        // Throws unless a locked connection exists and is open.
        PreparePageBlock();

        OracleScript script = new OracleScript();
        script.a((OracleConnection)externalConnection);
        script.Open(fileStream);
        script.Progress += new ScriptProgressEventHandler(OnScriptProgress);
        script.b(new SqlStatementExecuteEventHandler(OnScriptStatementExecute));
        script.Execute();
      }
      finally
      {
        if (fileStream != null)
          fileStream.Close();
        connectionSupport.UnlockIDbConnection(externalConnection, false);
      }
    }

    #endregion // Public methods

    #region Nonpublic methods

    /// <summary>
    /// Precondition check for Restore: the locked external connection must exist and be open.
    /// </summary>
    private void PreparePageBlock()
    {
      if (externalConnection == null)
        throw new InvalidOperationException();

      if (externalConnection.State != ConnectionState.Open)
        throw new InvalidOperationException();
    }

    #region FormatData helpers

    /// <summary>
    /// Returns true for both national and plain character types. FormatDataNames uses it to decide
    /// which columns get quote doubling.
    /// </summary>
    private bool IsNCharType(OracleColumn column)
    {
      switch (column.DataType.Name)
      {
        case "NCHAR":
        case "NVARCHAR2":
        case "CHAR":
        case "VARCHAR2":
          return true;
      }
      return false;
    }

    /// <summary>
    /// Rejects columns of user-defined types (a non-empty DataTypeOwner) and the large-object,
    /// LONG, XMLTYPE and UROWID types listed. Such columns are dropped from the dump or selected as
    /// null.
    /// </summary>
    private bool ShouldBackupColumnData(OracleColumn column)
    {
      if (!MiscUtils.IsEmpty(column.DataTypeOwner))
        return false;

      switch (column.DataType.Name)
      {
        case "LONG":
        case "LONG RAW":
        case "BLOB":
        case "CLOB":
        case "NCLOB":
        case "BFILE":
        case "XMLTYPE":
        case "UROWID":
          return false;
      }

      return true;
    }

    /// <summary>
    /// In ExportAll with data, every table qualifies. Otherwise a table qualifies only by an exact,
    /// case-sensitive name match in the "Table Data" filter. Without that filter, no table
    /// qualifies.
    /// </summary>
    private bool IsTableAcceptable(String tableName)
    {
      if (ExportAll && Mode != DumpMode.Schema)
        return true;
      if (dataWizard == null)
        return false;

      foreach (String name in dataWizard.ObjectNames)
      {
        if (name == tableName)
          return true;
      }

      return false;
    }
    #endregion // FormatData helpers

    /// <summary>
    /// Writes the session header after the connect command if there is one. Otherwise it goes after
    /// the general comment or before the first other object. In Data mode only rows are written,
    /// not DDL.
    /// </summary>
    private void OnDdlProcessed(ObjectInfo objectInfo, IDbObject dbObject)
    {
      if (objectInfo.ObjectType == "ScriptConnectCommand")
      {
        fileStream.WriteLine(objectInfo.Ddl);
        if (isNewDataPageBlock)
        {
          fileStream.Write(sqlFormatter.FormatText(FormatSession()));
          isNewDataPageBlock = false;
        }
        return;
      }

      if (objectInfo.ObjectType == "ScriptCommentGeneral")
      {
        fileStream.WriteLine(objectInfo.Ddl);
        if (isNewDataPageBlock && !includeConnectCommand)
        {
          fileStream.Write(sqlFormatter.FormatText(FormatSession()));
          isNewDataPageBlock = false;
        }
        return;
      }

      if (isNewDataPageBlock && !includeConnectCommand)
      {
        fileStream.Write(sqlFormatter.FormatText(FormatSession()));
        isNewDataPageBlock = false;
      }

      if (Mode != DumpMode.Data)
        fileStream.WriteLine(objectInfo.Ddl);

      // IndexOf accepts any object type whose name contains "Table".
      if (dbObject is OracleTable &&
        objectInfo.ObjectType.IndexOf("Table") >= 0 &&
        IsTableAcceptable(objectInfo.Name))
      {
        if (placeDataAfterTableDefinition)
        {
          // Foreign keys are disabled only for data-only dumps, where the tables already exist on
          // restore.
          BackupData(dbObject as OracleTable, (Mode == DumpMode.Data && disableConstraints));
          skippedTables.Add(((IDbObject)dbObject).Name);
        }
        else
          tables.Add(dbObject);
      }

      // Flushing after each object keeps completed output on disk if a later object fails.
      fileStream.Flush();

      return;
    }
    /// <summary>
    /// Builds the SELECT list in the same order as the columns argument. When column names are
    /// omitted, each unsupported column becomes "null as NAME", so the value count still matches
    /// the table in a plain INSERT. Character columns get single quotes doubled by the server, so
    /// FormatDataValues can wrap values in quotes directly. Example: O'Neil comes back as O''Neil
    /// and is written as 'O''Neil'.
    /// </summary>
    private string FormatDataNames(ArrayList columns)
    {
      string result = string.Empty;
      for (int i = 0; i < columns.Count; i++)
      {
        string columnName = OracleNameConverter.Instance.Validate(((OracleColumn)columns[i]).Name);

        if (result != string.Empty)
          result += ", ";

        if (!ShouldBackupColumnData((OracleColumn)columns[i]) && !includeColumnNames)
          result += " null as ";

        // RAW is fetched as hex text, and FormatDataValues turns it back with hextoraw.
        if ((string)((columns[i] as OracleColumn).DataType) == "RAW")
          columnName = string.Format("rawtohex({0})", columnName);

        if(IsNCharType((OracleColumn)columns[i]))
        {
          if (((OracleColumn)columns[i]).DataType.Name == "NCHAR" || ((OracleColumn)columns[i]).DataType.Name == "NVARCHAR2")
          {
            // National columns use quote literals translated to the national character set, so
            // REPLACE compares like with like.
            columnName = string.Format(@"REPLACE({0}, TRANSLATE('''' USING NCHAR_CS), TRANSLATE('''''' USING NCHAR_CS))", columnName);
          }
          else
          {            
            columnName = string.Format(@"REPLACE({0}, '''', '''''')", columnName);
          }
        }
        
        if ((((OracleColumn)columns[i]).DataType.Name == "NCHAR" ||
          ((OracleColumn)columns[i]).DataType.Name == "NVARCHAR2") && 
          connectionSupport.IsSupported("SupportsNcharEscaping"))
        {
          // Backslashes are doubled before ASCIISTR, because the UNISTR used in FormatDataValues
          // treats a backslash as the start of an escape.
          result += string.Format(@"ASCIISTR(REPLACE({0}, '\', '\\'))", columnName);
        }
        else
          result += columnName;
      }
      return result;
    }
    /// <summary>
    /// Retries the whole table while the error dialog answers Retry. Any other answer ends the
    /// loop, and Abort throws from PerformDataBackupDialog.
    /// </summary>
    private void BackupData(OracleTable table, bool disableConstraints)
    {
      DdlErrorDialogResult continueBackup = DdlErrorDialogResult.Retry;
      while (continueBackup == DdlErrorDialogResult.Retry)
      {
        try
        {
          BackupDataCore(table, disableConstraints);
        }
        catch (Exception e)
        {
          continueBackup = PerformDataBackupDialog(ConfigRes.DataBackup, table.Name, e);
          continue;
        }
        break;
      }
    }
    /// <summary>
    /// Counts rows for progress, optionally disables foreign keys, and writes one formatted INSERT
    /// per row. Foreign keys are re-enabled at the end. The reader is closed even on failure.
    /// </summary>
    private void BackupDataCore(OracleTable table, bool isDisableConstraints)
    {
      DdlErrorDialogResult continueBackup = DdlErrorDialogResult.Retry;
      OracleDataReader dataReader = null;
      try
      {
        fileStream.Write(fileStream.NewLine);

        string tableName = OracleNameConverter.Instance.Validate(table.Name);
        if ((options != null) && (bool)options.GetValue("GenerateComments"))
          fileStream.Write(SR.CommentTableData, tableName);

        // calculate the number of rows
        IDataReader idr = QueryHelper.ExecuteReader(ConnectionSupport, "SELECT COUNT(*) FROM " + table.FullName);
        idr.Read();
        // The count is the progress denominator. The early return for zero keeps the division
        // below from dividing by zero.
        long rowCount = Convert.ToInt64(idr.GetInt64(0));
        idr.Close();

        // report progress
        OnProgress(Database, tableName, "Table Data", "", 100, 0);

        if (rowCount == 0)
        {
          fileStream.WriteLine(OracleSR.NoData);
          return;
        }

        // Disable constraints
        OracleTable tempTable = null;
        if (isDisableConstraints)
        {
          // The clone has its foreign keys disabled. GetAlterText then yields the statements
          // moving the table to that state, and the reverse call at the end moves it back.
          tempTable = (OracleTable)table.Clone();
          foreach (IOracleConstraint constraint in tempTable.Constraints)
          {
            if (constraint is OracleForeignKey)
            {
              constraint.Enabled = false;
            }
          }
          fileStream.WriteLine(sqlFormatter.FormatText(tempTable.GetAlterText(table, options)));
        }

        // get columns to backup
        ArrayList backupableColumns = new ArrayList();
        // With column names omitted, every column is kept and unsupported ones are nulled. With
        // names included, unsupported columns are simply dropped.
        for (int i = 0; i < table.Columns.Count; i++)
          if (ShouldBackupColumnData(table.Columns[i] as OracleColumn) || 
            !includeColumnNames)
            backupableColumns.Add(table.Columns[i]);

        if (backupableColumns.Count == 0 && includeColumnNames)
        {
          fileStream.WriteLine(OracleSR.NoSupportedColumns);
          return;
        }

        // build query
        string backupSql = String.Format("select {0} from ", FormatDataNames(backupableColumns)) + table.FullName;

        // Without options, the schema prefix is used.
        bool isUseSchemaNamePrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
        string tableLoader = (isUseSchemaNamePrefix ? table.FullName : tableName);
        if (includeColumnNames)
        {
          tableLoader += "(";
          for (int i = 0; i < backupableColumns.Count; i++)
          {
            if (i != 0)
              tableLoader += ", ";
            tableLoader += OracleNameConverter.Instance.Validate(((OracleColumn)backupableColumns[i]).Name);
          }
          tableLoader += ") ";
        }

        // perform data retrieval
        dataReader = (OracleDataReader)QueryHelper.ExecuteReader(ConnectionSupport, backupSql);

        if (dataReader.HasRows)
        {
          // Leaves a {0} slot for the values. Example: INSERT INTO SCOTT.EMP(ID, NAME) VALUES
          // ({0}).
          string template = String.Format("INSERT INTO {0} VALUES ({1})", tableLoader, "{0}");
          long rowCounter = 0;
          long commitCounter = 0;
          while (dataReader.Read())
          {
            // Per-row retry. An Ignore answer skips that row's line, but the row still counts
            // toward progress and commits.
            continueBackup = DdlErrorDialogResult.Retry;
            while (continueBackup == DdlErrorDialogResult.Retry)
            {
              try
              {
                fileStream.WriteLine(sqlFormatter.FormatText(String.Format(template, FormatDataValues(dataReader, backupableColumns))) + ";");                
                break;
              }
              catch (Exception e)
              {
                continueBackup = PerformDataBackupDialog(ConfigRes.DataBackup, table.Name, e);
              }
            }

            // report progress
            OnProgress(Database, tableName, "Table Data", "", 100, Convert.ToInt32((float)(++rowCounter) / rowCount * 100));

            // With insertCommitAfter = 500, a COMMIT follows rows 500, 1000 and so on.
            if (insertCommitAfter != 0)
            {
              if ((++commitCounter) % insertCommitAfter == 0)
              {
                fileStream.WriteLine(sqlFormatter.FormatText("COMMIT;"));
                continueBackup = DdlErrorDialogResult.Retry;
                while (continueBackup == DdlErrorDialogResult.Retry)
                {
                  try
                  {
                    fileStream.Flush();
                    break;
                  }
                  catch (Exception e)
                  {
                    continueBackup = PerformDataBackupDialog(ConfigRes.DataBackup, table.Name, e);
                  }
                }                
              }
            }
          }
        }

        // Reverse alter: restores the original constraint states after the inserts.
        if (isDisableConstraints)
          fileStream.WriteLine(sqlFormatter.FormatText(table.GetAlterText(tempTable, options)) + fileStream.NewLine);
      }
      finally
      {
        if (dataReader != null)
          dataReader.Close();
      }
    }

    /// <summary>
    /// Translates an error position inside one statement into a file position, using offsets stored
    /// by OnScriptStatementExecute. Only the first row is shifted by columns. Example: offsets 40
    /// rows and 5 columns, error at row 1 col 3, gives row 41 col 8.
    /// </summary>
    protected override void CorrectErrorPos(ref int row, ref int col)
    {
      if (row == 0)
        return;

      if (row == 1)
        col = col + errorOffsetLength;

      row = row + errorOffsetRows;
    }

    #region Hard-Coded formatting backup

    // there are three types of numeric characters: Decimal characters, group (or thousands) separators, and list item separators.
    private const string NLS_NUMERIC_CHARACTERS = ".,";
    // specify an ANSI format mask for the default date of a session. The default value of this parameter is determined by NLS_TERRITORY
    private const string NLS_DATE_FORMAT = "DD.MM.YYYY HH24:MI:SS";
    // sets the default time format for dates used for output
    private const string NLS_TIME_FORMAT = "HH24:MI:SS.FF";
    // specify the default format for the TIMESTAMP and TIMESTAMP WITH LOCAL TIME ZONE datatypes
    private const string NLS_TIMESTAMP_FORMAT = "DD.MM.YYYY HH24:MI:SS.FF";
    // specify the default time zone for a database session
    private const string TIME_ZONE = "+00:00";
    // specify the default format for the TIMESTAMP WITH TIME ZONE datatype
    private const string NLS_TIMESTAMP_TZ_FORMAT = "DD.MM.YYYY HH24:MI:SS.FF TZR";

    /// <summary>
    /// Builds six ALTER SESSION statements, each ending in ";\r\n". They fix the date, time,
    /// timestamp, numeric and time-zone formats, so values written by FormatDataValues are parsed
    /// the same way on restore.
    /// </summary>
    private string FormatSession()
    {
      OracleGlobalization oldGlob = OracleGlobalization.b();
            
      string result = String.Format("ALTER SESSION SET {0} = '{1}'", "NLS_DATE_FORMAT", NLS_DATE_FORMAT) + ";\r\n"; 
      oldGlob.i(NLS_DATE_FORMAT);
      
      result += String.Format("ALTER SESSION SET {0} = '{1}'", "NLS_TIME_FORMAT", NLS_TIME_FORMAT) + ";\r\n"; 

      result += String.Format("ALTER SESSION SET {0} = '{1}'", "NLS_TIMESTAMP_FORMAT", NLS_TIMESTAMP_FORMAT) + ";\r\n";
      oldGlob.b(NLS_TIMESTAMP_FORMAT);
      
      result += String.Format("ALTER SESSION SET {0} = '{1}'", "NLS_TIMESTAMP_TZ_FORMAT", NLS_TIMESTAMP_TZ_FORMAT) + ";\r\n"; 
      oldGlob.f(NLS_TIMESTAMP_TZ_FORMAT);
      
      // ".," makes the dot the decimal character, matching the comma-to-dot replacement applied to
      // NUMBER values.
      result += String.Format("ALTER SESSION SET {0} = '{1}'", "NLS_NUMERIC_CHARACTERS", NLS_NUMERIC_CHARACTERS) + ";\r\n"; 
      oldGlob.k(NLS_NUMERIC_CHARACTERS);
      
      result += String.Format("ALTER SESSION SET {0} = '{1}'", "TIME_ZONE", TIME_ZONE) + ";\r\n";
      oldGlob.a(TIME_ZONE);
      
      OracleGlobalization.a(oldGlob);
      return result;
    }
    
    /// <summary>
    /// Utility method, that wraps a string with TRANSLATE ... USING NCHAR_CS
    /// </summary>
    /// <param name="val">The string to wrap</param>
    /// <returns>TRANSLATE representation</returns>
    private string UnistrWrapper(OracleString val)
    {
        // No quote escaping happens here; the value was already escaped by the REPLACE in the
        // SELECT list.
        return string.Format("TRANSLATE('{0}' USING NCHAR_CS)", val.ToString());
    }

    /// <summary>
    /// Field i lines up with backupableColumns[i] because the SELECT list was built from that list
    /// in order. Every TIMESTAMP and INTERVAL variant is folded into one case by substring match.
    /// Nulls become an unquoted NULL.
    /// </summary>
    private string FormatDataValues(OracleDataReader dataReader, ArrayList backupableColumns)
    {
      string result = "";
      OracleGlobalization.b();

      for (int i = 0; i < dataReader.FieldCount; i++)
      {
        string element;
        if (dataReader.IsDBNull(i))
          element = "NULL";
        else
        {
          String dataTypeName = ((OracleColumn)backupableColumns[i]).DataType.Name;
          if (dataTypeName.IndexOf("TIMESTAMP") >= 0)
            dataTypeName = "TIMESTAMP";
          if (dataTypeName.IndexOf("INTERVAL") >= 0)
            dataTypeName = "INTERVAL";
          switch (dataTypeName)
          {
            case "CHAR":
            case "VARCHAR2":
              element = "'" + dataReader.GetString(i) + "'";
              break;
            case "NCHAR":
            case "NVARCHAR2":
              if (connectionSupport.IsSupported("SupportsNcharEscaping"))
              {
                // The text is already ASCII-escaped by ASCIISTR in the query, so UNISTR rebuilds
                // the original characters.
                element = "UNISTR('" + dataReader.GetString(i) + "')";
              }
              else
              {
                OracleString val = (OracleString)dataReader.GetProviderSpecificValue(i);
                element = UnistrWrapper(val);
              }
              break;
            case "DATE":
              element = "'" + dataReader.i(i).ToString() + "'";
              break;
            case "INTERVAL":
            case "TIMESTAMP":
            case "ROWID":
            case "UROWID":
              element = "'" + dataReader.GetString(i) + "'";
              break;
            case "FLOAT":
            case "NUMBER":
              // Commas become dots so the literal matches the session's "." decimal character.
              element = dataReader.y(i).ToString().Replace(',', '.');
              break;
            case "RAW":
              element = "hextoraw('" + dataReader.GetString(i) + "')";
              break;
            default:
              // Other types are written unquoted, exactly as the reader returns them.
              element = dataReader.GetString(i);
              break;
          }
        }
        if (i != 0)
          result += ", ";
        result += element;
      }

      return result;
    }

    /// <summary>
    /// Works on a clone of the options, forcing constraints on and turning off partition clauses,
    /// user info and triggers.
    /// </summary>
    private IOptionGroup PrepareDdlOptions(IOptionGroup options)
    {
      IOptionGroup newOptions = (IOptionGroup)options.Clone();
      newOptions.SetValue("IncludeConstraints", true);
      newOptions.SetValue("IncludePartitionClause", false);
      newOptions.SetValue("IncludePartitionTablespace", false);
      newOptions.SetValue("ListIndividualHashPartitions", false);
      newOptions.SetValue("IncludeUserInfo", false);
      newOptions.SetValue("IncludeTriggers", false);
      return newOptions;
    }
    
    #endregion // Hard-Coded formatting backup

    
    /// <summary>
    /// Abort throws. IgnoreAll latches skipDataBackupErrors, so every later data error returns
    /// Ignore without raising OnError again.
    /// </summary>
    private DdlErrorDialogResult PerformDataBackupDialog(string commandName, String objectName, Exception exception)
    {
      if (skipDataBackupErrors)
        return DdlErrorDialogResult.Ignore;

      DumpErrorEventArgs args = new DumpErrorEventArgs(commandName, objectName, exception,
        DdlErrorDialogResult.Ignore);
      DdlErrorDialogResult result = OnError(this, args);

      if (result == DdlErrorDialogResult.Abort)
        throw new OperationAbortedException();
      else if (result == DdlErrorDialogResult.IgnoreAll)
      {
        skipDataBackupErrors = true;
        return DdlErrorDialogResult.Ignore;
      }
      return result;
    }

    private void OnProgress(String database, String objName, String objType, String actionName,
      int stepProgressMax, int stepProgress, int progress)
    {
      // Passes 0 for the argument the shorter signature omits.
      OnProgress(database, objName, objType, actionName, stepProgressMax, 0,
        stepProgress, progress);
    }

    private void OnScriptProgress(object sender, ScriptProgressEventArgs args)
    {
      // Percent of file bytes consumed. Example: offset 2500 of 10000 gives 25.
      OnProgress("", args.Text, args.StatementType.ToString(), "",
        Convert.ToInt32((float)args.Offset / fileLength * 100), 0);
    }

    /// <summary>
    /// Runs one script statement. A DbException is swallowed so the script continues; errors go to
    /// this object as ErrorProvider.
    /// </summary>
    private void OnScriptStatementExecute(object sender, SqlStatementExecuteEventArgs args)
    {
      if (aborted)
        throw new OperationAbortedException();
      
      errorOffsetRows = args.f();
      errorOffsetLength = args.d();

      args.a(OracleSqlStatementStatus.Prepared);
      sqlExecutor.Sql = args.e();
      try
      {
        sqlExecutor.Invoke();
      }
      catch (DbException)
      {
      }
    }

    private void OnDdlError(object sender, DdlErrorEventArgs e)
    {
      DumpErrorEventArgs args = new DumpErrorEventArgs(ConfigRes.GenerateDdl, e.ObjectName, e.Exception,
        e.DialogResult);
      OnError(sender, args);
      // Copies the user's choice back, so the generator acts on it.
      e.DialogResult = args.DialogResult;
    }

    #endregion // Nonpublic methods

    #region Fields

    private IDbConnection externalConnection;

    private bool includeColumnNames;
    /// <summary>
    /// Both default to true until Options is set.
    /// </summary>
    private bool includeConnectCommand = true;
    private bool includeUserInfo = true;
    private long insertCommitAfter;
    private bool disableConstraints;
    private bool placeDataAfterTableDefinition;

    private bool isNewDataPageBlock;

    private bool skipDataBackupErrors;

    private long fileLength;

    OracleGlobalization oldGlobalization = OracleGlobalization.b();

    int errorOffsetRows;
    int errorOffsetLength;

    OracleSqlExecutor sqlExecutor;

    private OracleDdlGenerator ddlGenerator;

    StreamWriter fileStream;

    /// <summary>
    /// Tables whose data is dumped after all DDL.
    /// </summary>
    ArrayList tables; // Added at preprocessing step

    // dump data only
    ObjectFilter dataWizard;
    ObjectFilter dataWizard2; // tables left from first pass
    /// <summary>
    /// Filled in both passes; never cleared by this class.
    /// </summary>
    StringCollection skippedTables;

    #endregion // Fields
  }
}
