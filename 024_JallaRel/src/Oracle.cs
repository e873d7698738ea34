/*
 * Produces an Oracle schema and data dump as a UTF-8 SQL script, and restores a database by
 * executing such a script, alongside a schema node container and a project wizard factory for
 * Oracle. Setting ConnectionSupport opens the connection and creates the DdlGenerator that Backup
 * needs; Options feeds flags to the session and the generator in either order. Backup registers
 * the selected objects with the generator and calls ExportToFile, whose OnObjectProcessed callback
 * writes each DDL chunk and either dumps table rows as INSERT statements at once or queues the
 * tables for after the DDL. Restore feeds each statement of a script through a DebugErrorHandler,
 * recording statement positions that CorrectErrorPos later uses to place error locations.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Globalization;
using System.Text;
using JallaRel.Oracle;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Wizards;

internal class OracleDumpSession : DumpOperationBase
{
	/// <summary>
	/// Session formats written into the script by GetNlsSettingsCommand and applied to the client
	/// globalization, so dumped literals and the restoring session agree on date, timestamp and
	/// number layout.
	/// </summary>
	internal const string DateFormat = "DD.MM.YYYY";
	internal const string TimeFormat = "HH24:MI:SS.FF";
	internal const string TimestampFormat = "DD.MM.YYYY HH24:MI:SS.FF";
	internal const string TimestampTzFormat = "DD.MM.YYYY HH24:MI:SS.FF TZR";
	/// <summary>
	/// Decimal separator first, group separator second; GenerateDataRow relies on '.' being the
	/// decimal point.
	/// </summary>
	internal const string NumericCharacters = ".,";
	internal const string TimeZoneOffset = "+00:00";

	IDbConnection con_;
	private bool dumpColumnNames_;
	private bool dataBeforeIndexes_;
	/// <summary>
	/// Rows between generated COMMIT statements; zero turns commits off.
	/// </summary>
	private long useInsertCommit_;
	private bool dropConstraintsBeforeInsert_;
	/// <summary>
	/// Set before an export in non-schema modes so the NLS session block is written once, at the
	/// first suitable chunk, then cleared.
	/// </summary>
	private bool firstStatementExecution_;
	/// <summary>
	/// Start line and column of the statement being restored, used by CorrectErrorPos to turn
	/// statement-relative error positions into script positions.
	/// </summary>
	private int statementRow_;
	private int statementColumn_;
	private DebugErrorHandler restoreMethodInvoker_;
	private long scriptFileLength_;
	private DdlGenerator ddlGenerator_;
	private StreamWriter writer_;
	/// <summary>
	/// Tables queued by OnObjectProcessed when data goes after all DDL; rebuilt by every
	/// ExportToFile call.
	/// </summary>
	private ArrayList tables_;
	/// <summary>
	/// The "Table Data" filter from Backup; its names decide which tables get rows and which are
	/// left for the second pass.
	/// </summary>
	private ObjectFilter dataFilter_;
	private ObjectFilter secondLevelFilter_;
	/// <summary>
	/// Names of tables whose data has already been dumped, so the second pass in ExportToFile can
	/// skip them.
	/// </summary>
	private StringCollection tableNames_;
	/// <summary>
	/// Set once the user picks the Idle choice in an error prompt; later errors then return Stopped
	/// without asking again.
	/// </summary>
	private bool hideExceptions_;
	private bool useSplitScriptConnectCommand_ = true;
	private bool alwaysConnect_ = true;
	/// <summary>
	/// Globalization captured when the session is created and put back at the end of ExportToFile,
	/// undoing the changes made by GetNlsSettingsCommand.
	/// </summary>
	private OracleGlobalization nlsSettings_ = OracleGlobalization.Current;

	/// <summary>
	/// Creates new instance of OracleDumpSession.
	/// </summary>
	public OracleDumpSession()
	{
		this.ScriptWriter = new TextTransformer(new OracleSqlSyntaxParser());
		this.tableNames_ = new StringCollection();
	}

	#region class implementation

	/// <summary>
	/// Gets or sets options to be used for script generation.
	/// </summary>
	public override IOptionGroup Options
	{
		get
		{
			return this.OptionGroup;
		}
		set
		{
			this.OptionGroup = value;
			if (this.ddlGenerator_ != null)
			{
				this.ddlGenerator_.Options = this.OptionGroup;
			}
			if (this.OptionGroup == null)
			{
				return;
			}
			this.alwaysConnect_ = 
				(bool)this.OptionGroup.GetValue("IncludeConnectCommand");
			this.dataBeforeIndexes_ = 
				(bool)this.OptionGroup.GetValue("PlaceDataJustAfterTableDefinition");
			// A split connect command is needed whenever user or grant statements are part of the
			// script.
			this.useSplitScriptConnectCommand_ = 
				(bool)this.OptionGroup.GetValue("IncludeUserInfo") ||
				(bool)this.OptionGroup.GetValue("IncludeObjectGrants") ||
				(bool)this.OptionGroup.GetValue("IncludeGrants");
			// Zero means no periodic COMMIT; otherwise the value is the number of INSERT rows per
			// commit.
			this.useInsertCommit_ = ((bool)this.OptionGroup.GetValue("InsertCommit")) ?
				(int)this.OptionGroup.GetValue("InsertCommitAfter") : 0;
			this.dropConstraintsBeforeInsert_ = (bool)this.OptionGroup.GetValue("DisableConstraints");
			this.dumpColumnNames_ = (bool)this.OptionGroup.GetValue("IncludeColumnNames");
		}
	}

	/// <summary>
	/// Gets or sets object that provides access to database.
	/// </summary>
	public override IDataConnectionSupport ConnectionSupport
	{
		get
		{
			return this.DataConnection;
		}
		set
		{
			// The connection is opened here, and the generator created here is what Backup and
			// Abort dereference, so this property must be set first.
			this.DataConnection = value;
			this.DataConnection.Open();
			this.ddlGenerator_ = (DdlGenerator)this.DataConnection.Factory.CreateObject("DdlGenerator");
			this.ddlGenerator_.ConnectionSupport = this.DataConnection;
			this.ddlGenerator_.AnalyseDependencies = true;
			// Options may have been assigned before the connection; copying them here makes the
			// order of the two setters irrelevant.
			if (this.OptionGroup != null)
			{
				this.ddlGenerator_.Options = this.OptionGroup;
			}
		}
	}

	/// <summary>
	/// Abort backup/restore operation.
	/// </summary>
	public override void Abort()
	{
		this.ddlGenerator_.Abort();
		if (this.restoreMethodInvoker_ != null)
		{
			restoreMethodInvoker_.Cancel();
		}
		base.Abort ();
	}

	/// <summary>
	/// Creates a backup of database schema to a file.
	/// </summary>
	/// <param name="fileName">Name of the file, to which the backup will be made.</param>
	/// <param name="objectsCollection">List of database objects selected to be included into backup.</param>
	public override void Backup(string fileName,
		ObjectFilterCollection objectsCollection)
	{
		if (this.ddlGenerator_ == null)
		{
			throw new InvalidOperationException();
		}
		if (this.GetMode() == DumpMode.Data)
		{
			// Data-only dumps use a cloned option set with constraints forced on and partitions,
			// users and triggers off, leaving OptionGroup itself unchanged.
			this.ddlGenerator_.Options = GetDynamicOptions(this.OptionGroup);
		}
		if (this.useSplitScriptConnectCommand_)
		{
			this.ddlGenerator_.AddObjectInfo(String.Empty, "User",
				new string[] { this.GetCurrentOperation() });
		}
		// While busy, the caller's selection is discarded and the whole current schema is
		// registered: only tables in Data mode, every object type otherwise.
		if (this.GetIsBusy())
		{
			objectsCollection.Clear();
			if (this.GetMode() == DumpMode.Data)
			{
				this.ddlGenerator_.AddObjectInfo(this.GetCurrentOperation(), "Table", null);
			}
			else
			{
				this.ddlGenerator_.AddObjectInfo(this.GetCurrentOperation(), null, null);
			}
		}
		else
		{
			foreach (ObjectFilter filter in objectsCollection)
			{
				// The "Table Data" pseudo-type is not a DDL object; it is kept as the data filter,
				// and when several are present the last one wins.
				if (filter.ObjectType != "Table Data")
				{
					this.ddlGenerator_.AddObjectInfo(this.GetCurrentOperation(),
						filter.ObjectType, filter.ObjectNames);
				}
				else
				{
					this.dataFilter_ = filter;
				}
			}
		}
		this.ExportToFile(fileName);
	}

	public void ExportToFile(string fileName)
	{
		// Queued tables from an earlier export are dropped before the generator starts calling
		// OnObjectProcessed.
		this.tables_ = new ArrayList();
		try
		{
			this.writer_ = new StreamWriter(fileName, false, Encoding.UTF8);
			if (this.GetMode() != DumpMode.Schema)
			{
				//force to generate reconnect string for next commit
				this.firstStatementExecution_ = true;
			}
			this.ddlGenerator_.ObjectProcessed += new ObjectPositionHandler(OnObjectProcessed);
			this.ddlGenerator_.Error += new ResultEventHandler(OnDdlGenerateError);

			if (this.GetMode() == DumpMode.Data)
			{
				this.ddlGenerator_.Options = GetDynamicOptions(this.OptionGroup);
			}
			// Dumping the schema the connection is logged into yields a restricted schema; any
			// other schema is treated as a full one.
			if (this.DataConnection.Database == this.GetCurrentOperation())
			{
				this.ddlGenerator_.SchemaType = SchemaType.Restricted;
			}
			else
			{
				this.ddlGenerator_.SchemaType = SchemaType.Full;
			}
			Boolean noObjectsToExport = false;
			IDdlScript result = this.ddlGenerator_.GenerateDDL(
				new ObjectInfoHandler(OnObjectProcessed));
			noObjectsToExport = NoObjectsToExport(result);

			// With data placed after all DDL, the queued tables are dumped here, once every object
			// definition is already in the file.
			if (this.GetMode() != DumpMode.Schema && !this.dataBeforeIndexes_)
			{
				foreach (OracleTable item in tables_)
				{
					this.tableNames_.Add(item.Name);
					this.DumpTableData(item, false);
				}
			}
			// Tables named in the data filter but never reached in the first pass get a second,
			// data-only pass. Example: the filter names A, B and C and only A was dumped, so a
			// two-element filter holding B and C is built.
			if (this.dataFilter_ != null &&
				(this.dataFilter_.ObjectNames.Length - this.tableNames_.Count > 0))
			{
				//dump the reminaing tables only
				base.SetMode(DumpMode.Data);
				// Forcing inline dumping makes OnObjectProcessed write each remaining table's rows
				// as soon as the generator reports it.
				this.dataBeforeIndexes_ = true;

				//save filter into field and apply it again
				this.secondLevelFilter_ = new ObjectFilter();
				this.secondLevelFilter_.ObjectType = "Table";
				this.secondLevelFilter_.ObjectNames = new 
					String[this.dataFilter_.ObjectNames.Length - this.tableNames_.Count];
				int j = 0;
				foreach (string objectName in this.dataFilter_.ObjectNames)
				{
					if(!this.tableNames_.Contains(objectName))
						this.secondLevelFilter_.ObjectNames[j++] = objectName;
				}
				this.ddlGenerator_.ClearObjectInfo();
				this.ddlGenerator_.AddObjectInfo(this.GetCurrentOperation(),
					this.secondLevelFilter_.ObjectType, this.secondLevelFilter_.ObjectNames);
				this.ddlGenerator_.Options = GetDynamicOptions(this.OptionGroup);
				// Comments and the connect command are suppressed so the second pass appends rows
				// without repeating header text.
				this.ddlGenerator_.Options.SetValue("GenerateComments", false);
				this.ddlGenerator_.Options.SetValue("IncludeConnectCommand", false);
				this.ddlGenerator_.GenerateDDL(
					new ObjectInfoHandler(OnObjectProcessed));

				noObjectsToExport &= NoObjectsToExport(result);
			}
			if (noObjectsToExport)
			{
				writer_.WriteLine(StringsRes.NoObjectsToExport);
				writer_.WriteLine();
			}
		}
		finally
		{
			// Runs even on failure, so the client globalization changed for the script is always
			// put back.
			OracleGlobalization.Current = nlsSettings_;
			if (this.writer_ != null)
			{
				this.writer_.Close();
			}
		}
	}

	/// <summary>
	/// Restores database into initial state from a backup file.
	/// </summary>
	/// <param name="fileName">Name of the backup file.</param>
	public override void Restore(string fileName)
	{
		StreamReader reader = null;
		if (this.DataConnection != null)
		{
			// The raw connection stays locked for the whole restore and is unlocked in the finally
			// block.
			this.con_ = DataConnection.LockIDbConnection();
		}
		try
		{
			this.restoreMethodInvoker_ = new DebugErrorHandler();
			this.restoreMethodInvoker_.Moniker = ConfigRes.Restore;
			this.restoreMethodInvoker_.ConnectionSupport = DataConnection;
			this.restoreMethodInvoker_.ErrorProvider = this;
			// Every failing statement is skipped instead of stopping the script; the error is
			// still reported through this session as ErrorProvider.
			this.restoreMethodInvoker_.SetSkipAllErrors(true);
			this.restoreMethodInvoker_.NavigateToError = false;
			this.restoreMethodInvoker_.SetConnection(this.con_);

			reader = new StreamReader(fileName, FileUtils.GetFileEncoding(fileName));
			// The file length is the denominator of the restore progress percentage in
			// OnScriptProgress.
			this.scriptFileLength_ = reader.BaseStream.Length;

			// Throws if the locked connection is missing or not open, before any statement runs.
			LockConnection();

			OracleScript script = new OracleScript();
			script.Connection = (OracleConnection)this.con_;
			script.Open(reader);
			// Handlers are attached after Open and before Execute, so progress and execution
			// events are seen for every statement.
			script.Progress += new ScriptProgressEventHandler(OnScriptProgress);
			script.StatementExecute +=  new SqlStatementExecuteEventHandler(OnStatementExecute);
			script.Execute();
		}
		finally
		{
			if (reader != null)
			{
				reader.Close();
			}
			this.DataConnection.UnlockIDbConnection(this.con_, false);
		}
	}

	/// <summary>
	/// Returns false as soon as one generated entry has a non-empty file name, database name and
	/// object type; a null or empty result counts as nothing exported.
	/// </summary>
	private Boolean NoObjectsToExport(IDdlScript result)
	{
		if (result != null)
		{
			string fileName = null;
			string databaseName = null;
			string objectType = null;
			for (int i = 0; i < result.Count; i++)
			{
				result.GetObjectInfo(i, out fileName, out databaseName,
					out objectType);
				if (fileName != null && fileName != string.Empty &&
					databaseName != null && databaseName != string.Empty &&
					objectType != null && objectType != string.Empty)
				{
					return false;
				}
			}
		}
		return true;
	}

	private void LockConnection()
	{
		if (this.con_ == null)
		{
			throw new InvalidOperationException();
		}
		if (this.con_.State != ConnectionState.Open)
		{
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Character types whose text needs quote doubling in the SELECT and quotes around it in the
	/// INSERT.
	/// </summary>
	private bool IsCharType(OracleColumn column)
	{
		switch (column.DataType.Name)
		{
			case "NCHAR":
			case "NVARCHAR2":
			case "CHAR":
			case "VARCHAR2":
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Columns of user-defined types, where an owner is set, and LOB, LONG, BFILE, XMLTYPE and
	/// UROWID columns cannot be written as literals here, so they are left out of the dump.
	/// </summary>
	private bool DumpColumn(OracleColumn column)
	{
		if (!MiscUtils.IsEmpty(column.DataTypeOwner))
		{
			return false;
		}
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
			default:
				return true;
		}
	}

	/// <summary>
	/// While busy in a non-schema mode, every table gets data; otherwise only tables listed in the
	/// data filter do, and with no filter none do.
	/// </summary>
	private bool ObjectFromTable(string objectName)
	{
		if ((this.GetIsBusy() && this.GetMode() != DumpMode.Schema))
		{
			return true;
		}
		if (this.dataFilter_ == null)
		{
			return false;
		}
		//Process only tables in filter
		foreach (string name in this.dataFilter_.ObjectNames)
		{
			if (name == objectName)
			{
				return true;
			}
		}
		return false;
	}

	#region Events

	private void OnObjectProcessed(ScriptChunk ev, IDbObject databaseObject)
	{
		// Chunks carrying no file, type, name or object have nothing to write.
		if ((ev.fileName == null || ev.fileName == String.Empty) &&
			(ev.objectType == null || ev.objectType == String.Empty) &&
			(ev.objectName == null || ev.objectName == String.Empty) &&
			databaseObject == null)
		{
			return;
		}
		// The NLS block goes straight after the connect command so the restoring session switches
		// formats right after connecting.
		if (ev.objectType == "ScriptConnectCommand")
		{
			this.writer_.WriteLine(ev.ddl);
			if (this.firstStatementExecution_)
			{
				this.writer_.Write(this.ScriptWriter.TransformText(GetNlsSettingsCommand()));
				this.firstStatementExecution_ = false;
			}
			return;
		}
		if (ev.objectType == "ScriptCommentGeneral")
		{
			this.writer_.WriteLine(ev.ddl);
			// When no connect command is written, the general header comment is the first place
			// the NLS block can go.
			if (this.firstStatementExecution_ && !this.alwaysConnect_)
			{
				this.writer_.Write(this.ScriptWriter.TransformText(GetNlsSettingsCommand()));
				this.firstStatementExecution_ = false;
			}
			return;
		}
		if (this.firstStatementExecution_ && !this.alwaysConnect_)
		{
			this.writer_.Write(this.ScriptWriter.TransformText(GetNlsSettingsCommand()));
			this.firstStatementExecution_ = false;
		}
		// Data-only mode uses the generator to walk tables, not to write their DDL.
		if (this.GetMode() != DumpMode.Data)
		{
			this.writer_.WriteLine(ev.ddl);
		}

		if (databaseObject is OracleTable && ev.objectType.IndexOf("Table") >= 0 && ObjectFromTable(ev.objectName))
		{
			// Inline dumping puts a table's rows right after its definition, optionally wrapped in
			// foreign key disable and enable statements; otherwise the table is queued for
			// ExportToFile.
			if (this.dataBeforeIndexes_)
			{
				this.DumpTableData(databaseObject as OracleTable, this.GetMode() == DumpMode.Data && this.dropConstraintsBeforeInsert_);
				this.tableNames_.Add(databaseObject.Name);
			}
			else
			{
				//it's better to dump after all objects will be created
				this.tables_.Add(databaseObject);
			}
		}
		this.writer_.Flush();
	}

	/// <summary>
	/// Builds the SELECT list whose values GenerateDataRow turns into literals, escaping in SQL so
	/// the reader returns text ready to quote.
	/// </summary>
	private string GenerateColumnNames(ArrayList columns)
	{
		string columnNames = string.Empty;
		for (int i = 0; i < columns.Count; i++)
		{
			string columnName = OracleNameConverter.Instance.Validate(
					((OracleColumn)columns[i]).Name);
			if (columnNames != string.Empty)
			{
				columnNames += ", ";
			}
			// Positional INSERTs need a value for every column, so an undumpable column becomes
			// "null as NAME" and is still read, as NULL.
			if (!DumpColumn(columns[i] as OracleColumn) && !this.dumpColumnNames_)
			{
				columnNames += " null as ";
			}
			// RAW values are read as hex text and turned back with hextoraw in GenerateDataRow.
			if ((string)((OracleColumn)columns[i] as OracleColumn).DataType == "RAW")
			{
				columnName = String.Format("rawtohex({0})", columnName);
			}
			if (IsCharType((OracleColumn)columns[i]))
			{
				if (((OracleColumn)columns[i]).DataType.Name == "NCHAR" ||
					((OracleColumn)columns[i]).DataType.Name == "NVARCHAR2")
				{
					columnName = String.Format("REPLACE({0}, TRANSLATE('''' USING NCHAR_CS), TRANSLATE('''''' USING NCHAR_CS))", columnName);
				}
				else
				{
					// Doubling single quotes makes the value a valid literal once GenerateDataRow
					// wraps it: O'Neil is read as O''Neil and written as 'O''Neil'.
					columnName = String.Format("REPLACE({0}, '''', '''''')", columnName);
				}
			}
			// With escaping supported, ASCIISTR turns non-ASCII characters into backslash escapes
			// that UNISTR decodes on restore; existing backslashes are doubled first so UNISTR
			// reads them as literal backslashes.
			if (((((OracleColumn)columns[i]).DataType.Name == "NCHAR") ||
				((OracleColumn)columns[i]).DataType.Name == "NVARCHAR2") &&
				this.DataConnection.IsSupported("SupportsNcharEscaping"))
			{
				columnNames += String.Format("ASCIISTR(REPLACE({0}, '\\', '\\\\'))", columnName);
			}
			else
			{
				columnNames += columnName;
			}
		}
		return columnNames;
	}

	/// <summary>
	/// Retries the whole table for as long as the error prompt answers Paused; any other answer
	/// gives up on the table and moves on.
	/// </summary>
	private void DumpTableData(OracleTable table, bool recreateTables)
	{
		ExecutionState result = ExecutionState.Paused;
		do
		{
			try
			{
				DumpTableDataInternal(table, recreateTables);
				break;
			}
			catch (Exception ex)
			{
				result = ShowBackupErrorMessage(ConfigRes.DataBackup, table.Name, ex);
			}
		} while (result == ExecutionState.Paused);
	}

	private void DumpTableDataInternal(OracleTable table, bool recreateTables)
	{
		ExecutionState result = ExecutionState.Paused;
		OracleDataReader reader = null;
		try
		{
			writer_.Write(writer_.NewLine);

			string tableName = OracleNameConverter.Instance.Validate(table.Name);
			if(this.OptionGroup != null && 
				(bool)this.OptionGroup.GetValue("GenerateComments"))
			{
				writer_.Write(ResourceStrings2.TableDataComment, tableName);	
			}
			// The row count is taken first so progress can be a percentage and empty tables get a
			// note instead of a query.
			IDataReader countReader = QueryHelper.ExecuteReader(
				ConnectionSupport, "SELECT COUNT(*) FROM " + table.FullName);
			countReader.Read();
			long count = Convert.ToInt64(countReader.GetInt64(0));
			countReader.Close();
			this.RaiseProgress(
				this.GetCurrentOperation(), tableName, "Table Data",
				"", 100, 0);
			// This returns before any constraint change is written, so empty tables never get the
			// disable and re-enable pair.
			if(count == 0)
			{
				writer_.WriteLine(WizardText.NoDataFound);
				return;
			}
			OracleTable changedTable = null;
			// A clone with its foreign keys disabled gives the ALTER text that turns them off
			// before the inserts; the reverse ALTER after the rows turns them back on.
			if (recreateTables)
			{
				changedTable = (OracleTable)table.Clone();
				foreach (IOracleConstraint constraint in changedTable.Constraints)
				{
					if (constraint is OracleForeignKey)
					{
						constraint.Enabled = false;
					}
				}
				writer_.WriteLine(this.ScriptWriter.TransformText(changedTable.GetAlterText(table, this.OptionGroup)));
			}
			ArrayList dumpColumns = new ArrayList();
			for (int i = 0; i < table.Columns.Count; i++)
			{
				// When column names are listed, undumpable columns are simply dropped; without
				// names, every column is kept so values line up by position.
				if (DumpColumn(table.Columns[i] as OracleColumn) ||
					!dumpColumnNames_)
				{
					dumpColumns.Add(table.Columns[i]);
				}
			}
			if(dumpColumns.Count == 0 && dumpColumnNames_)
			{
				writer_.WriteLine(WizardText.NoColumnsToDump);
				return;
			}
			String sqlScript = String.Format("select {0} from ", 
				GenerateColumnNames(dumpColumns)) + table.FullName;
			long c = 0;
			// With no option group, names are written with the schema prefix.
			bool prependSchemaName = this.OptionGroup == null ||
				(bool)this.OptionGroup.GetValue("UseSchemaNamePrefix");
			string tableToQuery = prependSchemaName ? 
				table.FullName : tableName;
			if(dumpColumnNames_)
			{
				tableToQuery += "(";
				for (int i = 0; i < dumpColumns.Count; i++)
				{
					if (i != 0) 
						tableToQuery += ", ";
					tableToQuery += OracleNameConverter.Instance.Validate(((OracleColumn)dumpColumns[i]).Name);
				}
				tableToQuery += ") ";
			}
			reader = (OracleDataReader)QueryHelper.ExecuteReader(
				ConnectionSupport, sqlScript);
			if(reader.HasRows)
			{
				// The "{0}" argument keeps a placeholder for the row values. Example: table HR.EMP
				// with names on gives "INSERT INTO HR.EMP(ID, NAME)  VALUES ({0})".
				string insertScript = string.Format(
					"INSERT INTO {0} VALUES ({1})", 
					tableToQuery, "{0}");
				c = 0;
				long wc = 0;
				while (reader.Read())
				{
					result = ExecutionState.Paused;
					// A failing row is retried while the prompt answers Paused; Stopped skips the
					// row and the dump continues.
					while (result == ExecutionState.Paused)
					{
						try
						{
							String valuesScript =
								this.ScriptWriter.TransformText(String.Format(
								insertScript, (object)GenerateDataRow(reader,
								dumpColumns))) + ";";
							this.writer_.WriteLine(valuesScript);
							break;
						}
						catch (Exception ex)
						{
							result = ShowBackupErrorMessage(
								ConfigRes.DataBackup, 
								table.Name, ex);
						}
					}
					// Percentage of rows done, for example the 3rd of 12 rows reports 25.
					this.RaiseProgress(
						this.GetCurrentOperation(), tableName,
						"Table Data",
						"", 100, Convert.ToInt32(
						(float)(++c) / (float) count * 100));
					
					if(this.useInsertCommit_ != 0)
					{
						// With 100 rows per commit, a COMMIT follows rows 100, 200 and so on; any
						// rows after the last multiple have none.
						if((++wc) % this.useInsertCommit_ == 0)
						{
							this.writer_.WriteLine(
								this.ScriptWriter.TransformText("COMMIT;"));
							result = ExecutionState.Paused;
							while (result == ExecutionState.Paused)
							{
								try
								{
									this.writer_.Flush();
									break;
								}
								catch (Exception ex)
								{
									result = ShowBackupErrorMessage(
										ConfigRes.DataBackup, 
										table.Name, ex);
								}
							}
						}
					}
				}
			}
			if (recreateTables)
			{
				this.writer_.WriteLine(this.ScriptWriter.TransformText(
					table.GetAlterText(changedTable, this.OptionGroup)) + this.writer_.NewLine);
			}
		}
		finally
		{
			if (reader != null)
			{
				reader.Close();
			}
		}
	}

	/// <summary>
	/// Correct row and col before displaying error message
	/// </summary>
	/// <param name="row">Row number</param>
	/// <param name="col">Column number</param>
	protected override void CorrectErrorPos(ref int row, ref int col)
	{
		// Row 0 is taken as no position and left as it is.
		if (row == 0)
		{
			return;
		}
		if (row == 1)
		{
			col += this.statementColumn_;
		}
		row += this.statementRow_;
	}

	/// <summary>
	/// Returns the ALTER SESSION block for the script and, as a side effect, sets the same formats
	/// on the current client globalization so text read from the database follows the layout the
	/// script declares.
	/// </summary>
	private string GetNlsSettingsCommand()
	{
		OracleGlobalization oldSettings = OracleGlobalization.Current;

		string scriptText = String.Format("ALTER SESSION SET {0} = '{1}'",
			"NLS_DATE_FORMAT", DateFormat) + ";\r\n";
		oldSettings.DateFormat = DateFormat;
		
		scriptText += String.Format("ALTER SESSION SET {0} = '{1}'",
			"NLS_TIME_FORMAT", TimeFormat) + ";\r\n";

		scriptText += String.Format("ALTER SESSION SET {0} = '{1}'",
			"NLS_TIMESTAMP_FORMAT", TimestampFormat) + ";\r\n";
		oldSettings.TimestampFormat = TimestampFormat;
		
		scriptText += String.Format("ALTER SESSION SET {0} = '{1}'",
			"NLS_TIMESTAMP_TZ_FORMAT", TimestampTzFormat) + ";\r\n";
		oldSettings.TimestampWithTxFormat = TimestampTzFormat;
		
		scriptText += String.Format("ALTER SESSION SET {0} = '{1}'",
			"NLS_NUMERIC_CHARACTERS", NumericCharacters) + ";\r\n";
		oldSettings.NumericCharacters = NumericCharacters;
		
		scriptText += String.Format("ALTER SESSION SET {0} = '{1}'",
			"TIME_ZONE", TimeZoneOffset) + ";\r\n";
		oldSettings.TimeZone = TimeZoneOffset;
		
		OracleGlobalization.Current = oldSettings;
		return scriptText;
	}

	/// <summary>
	/// Wraps the text as a literal converted to the national character set with TRANSLATE ... USING
	/// NCHAR_CS.
	/// </summary>
	private string MapStringPercentage(OracleString data)
	{
		return String.Format("TRANSLATE('{0}' USING NCHAR_CS)", data.ToString());
	}

	/// <summary>
	/// Joins one literal per reader field, comma separated, relying on the reader's fields being in
	/// the same order as the columns list; NULL values become the keyword NULL.
	/// </summary>
	private string GenerateDataRow(OracleDataReader reader, ArrayList columns)
	{
		string dataRow = "";

		OracleGlobalization currentSettings = OracleGlobalization.Current;

		for (int i = 0; i < reader.FieldCount; i++)
		{
			string logonValue;
			if (reader.IsDBNull(i))
			{
				logonValue = "NULL";
			}
			else
			{
				string dataTypeName = 
					((OracleColumn)columns[i] as OracleColumn).DataType.Name;
				// All TIMESTAMP and INTERVAL variants share one literal form, so their names are
				// folded before the switch.
				if (dataTypeName.IndexOf("TIMESTAMP") >= 0)
				{
					dataTypeName = "TIMESTAMP";
				}
				if (dataTypeName.IndexOf("INTERVAL") >= 0)
				{
					dataTypeName = "INTERVAL";
				}
				switch (dataTypeName)
				{
					case "CHAR": case "VARCHAR2":
						// Quotes were already doubled by the SELECT built in GenerateColumnNames,
						// so wrapping in quotes is enough.
						logonValue = "'" + ((OracleDataReader)reader).GetString(i) + "'";
						break;
					case "NCHAR": case "NVARCHAR2":
						if (DataConnection.IsSupported("SupportsNcharEscaping"))
						{
							logonValue = "UNISTR('" + ((OracleDataReader)reader).GetString(i) + "')";
						}
						else
						{
							logonValue = MapStringPercentage(
								(OracleString)((OracleDataReader)reader).GetProviderSpecificValue(i));
						}
						break;
					case "DATE":
						// Formatted with the invariant culture and a matching TO_DATE mask, so the
						// literal does not depend on the client or session date format.
						logonValue = "TO_DATE('" + reader.GetDateTime(i).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "', 'DD.MM.YYYY HH24:MI:SS')";
						break;
					case "INTERVAL": 
					case "TIMESTAMP": 
					case "ROWID":
					case "UROWID":
						logonValue = "'" + ((OracleDataReader)reader).GetString(i) + "'";
						break;
					case "NUMBER": 
					case "FLOAT":
						// The separator is normalised to '.', matching the decimal character the
						// script sets for the session.
						logonValue = ((OracleDataReader)reader).GetOracleNumber(i).ToString().Replace(',', '.');
						break;
					case "RAW":
						logonValue = "hextoraw('" + ((OracleDataReader)reader).GetString(i) + "')";
						break;
					default:
						logonValue = ((OracleDataReader)reader).GetString(i);
						break;

				}
			}
			if (i != 0) dataRow += ", ";
			dataRow += logonValue;
		}
		return dataRow;
	}

	private IOptionGroup GetDynamicOptions(IOptionGroup options)
	{
		// Working on a clone keeps the user's option group untouched for later schema exports.
		IOptionGroup newOptions = (IOptionGroup)options.Clone();
		newOptions.SetValue("IncludeConstraints", true);
		newOptions.SetValue("IncludePartitionClause", false);
		newOptions.SetValue("IncludePartitionTablespace", false);
		newOptions.SetValue("ListIndividualHashPartitions", false);
		newOptions.SetValue("IncludeUserInfo", false);
		newOptions.SetValue("IncludeTriggers", false);
		return newOptions;
	}

	private ExecutionState ShowBackupErrorMessage(string operation, 
		string frameText, Exception exception)
	{
		// After the Idle choice, every later error is treated as Stopped without a prompt.
		if (this.hideExceptions_)
		{
			return ExecutionState.Stopped;
		}
		ObjectErrorEventArgs2 ev = new ObjectErrorEventArgs2(
			operation, frameText, exception, ExecutionState.Stopped);
		ExecutionState result = base.HandleOperationError(this, ev);
		// Running from the handler means abort, raised as OperationAbortedException so it escapes
		// the retry loops; Idle stops this error and silences the rest.
		if (result == ExecutionState.Running)
		{
			throw new OperationAbortedException();
		}
		else if (result == ExecutionState.Idle)
		{
			this.hideExceptions_ = true;
			return ExecutionState.Stopped;
		}
		return result;
	}

	private void OnScriptProgress(object sender, ScriptProgressEventArgs e)
	{
		// Progress is the byte offset as a share of the file length: offset 512 of a 2048-byte
		// script reports 25.
		RaiseProgress(
			String.Empty, e.Text, e.StatementType.ToString(),
			String.Empty, Convert.ToInt32((float)e.Offset / scriptFileLength_ * 100), 0);
	}

	private void OnStatementExecute(object sender, SqlStatementExecuteEventArgs e)
	{
		// Throwing from the event stops the script once Abort has been called.
		if (this.IsAborted)
		{
			throw new OperationAbortedException();
		}
		// Kept so CorrectErrorPos can turn an error position inside this statement into one in the
		// whole script.
		this.statementRow_ = e.LineNumber;
		this.statementColumn_ = e.LinePosition;
		e.StatementStatus = SqlStatementStatus.FailOnError;
		this.restoreMethodInvoker_.Sql = e.Text;
		try
		{
			// Database errors are reported through the invoker, which skips all errors, and are
			// swallowed here so the next statement still runs.
			this.restoreMethodInvoker_.Invoke();
		}
		catch (System.Data.Common.DbException)
		{
		}
	}

	private void OnDdlGenerateError(object sender, ObjectErrorEventArgs e)
	{
		ObjectErrorEventArgs2 ev = new ObjectErrorEventArgs2(
			ConfigRes.GenerateDdl,
			e.ObjectName, e.Error, e.Action);
		base.HandleOperationError(sender, ev);
		// The level chosen by the error handler is copied back so the generator continues, skips
		// or stops as decided.
		e.Action = ev.Level;
	}
	#endregion

	#endregion
}

internal class OracleSchemaContainer : DbNodeFactoryBase
{
	public OracleSchemaContainer(
		IDataConnectionSupport connection, String schema) 
		: 
		base(connection, schema)
	{
		// A schema other than the connection's own database is treated as a full schema.
		if (((OracleDataConnectionSupport)connection).Database != schema)
		{
			this.SchemaKind = SchemaType.Full;
		}
	}

	protected override IContainerObject GetDatabase()
	{
		// The database object is looked up through the Oracle connection support by this
		// container's connection string.
		return ((OracleDataConnectionSupport)this.ConnectionSupport).GetDatabase(this.ConnectionString);
	}
}

#region Oracle project wizard
internal class OracleProjectFactory : DdlWizardBase
{
	/// <summary>
	/// Class constructor
	/// </summary>
	public OracleProjectFactory() : base(typeof(OracleProviderModule).GUID)
	{
		this.optionGroupName = "OracleProjectWizard";
	}

	public OracleProjectFactory(String projectPath) : this()
	{
		this.GetProject().ProjectPath = projectPath;
	}

	/// <summary>
	/// Maps each object type to its project folder path; bodies share the folder of their
	/// specification, and user-defined types nest under a common folder separated by a backslash.
	/// </summary>
	protected override void InitObjectTypes()
	{
		this.folderByObjectType = ObjectTypeLabels();
		this.folderByObjectType["Package Body"] = 
			this.folderByObjectType["Package"];
		this.folderByObjectType["Array Type"] = 
			GlossaryRes.UserTypes + "\\" + GlossaryRes.ArrayTypes;
		this.folderByObjectType["Object Type"] =
			GlossaryRes.UserTypes + "\\" + GlossaryRes.ObjectTypes;
		this.folderByObjectType["Type Body"] =
			this.folderByObjectType["Object Type"];
		this.folderByObjectType["Table Type"] =
			GlossaryRes.UserTypes + "\\" + GlossaryRes.TableTypes;
	}
	
	/// <summary>
	/// Object and XML tables use the same label as ordinary tables.
	/// </summary>
	public static Hashtable ObjectTypeLabels()
	{ 
		Hashtable objectTypes = new Hashtable();
		
		objectTypes["Table"]					= GlossaryRes.Tables;
		objectTypes["Object Table"]				= objectTypes["Table"];
		objectTypes["Xml Table"]				= objectTypes["Table"];
		objectTypes["View"]						= GlossaryRes.Views;
		objectTypes["Package"]					= GlossaryRes.Packages;
		objectTypes["Procedure"]				= GlossaryRes.Procedures;
		objectTypes["Function"]					= GlossaryRes.Functions;
		objectTypes["Trigger"]					= GlossaryRes.Triggers;
		objectTypes["Sequence"]					= GlossaryRes.Sequences;
		objectTypes["Materialized View"]		= GlossaryRes.MaterializedViews;
		objectTypes["Materialized View Log"]	= GlossaryRes.MaterializedViewLogs;
		objectTypes["Synonym"]					= GlossaryRes.Synonyms;
		objectTypes["Database Link"]			= GlossaryRes.DbLinks;
		objectTypes["Cluster"]					= GlossaryRes.Clusters;
		objectTypes["Package Body"]				= GlossaryRes.PackageBodies;
		objectTypes["Array Type"]				= GlossaryRes.ArrayTypes;
		objectTypes["Object Type"]				= GlossaryRes.ObjectTypes;
		objectTypes["Type Body"]				= GlossaryRes.ObjectTypeBodies;
		objectTypes["Table Type"]				= GlossaryRes.TableTypes;

		return objectTypes;
	}

	/// <summary>
	/// Gets a list of databases the given connection points to.
	/// </summary>
	/// <param name="connection">The connection object.</param>
	/// <returns>Array of strings with database names.</returns>
	public override string[] GetDatabases(IDataConnection connection)
	{
		// Without a connection the base list is used.
		if (connection != null)
		{
			return ((OracleDataConnectionSupport)connection.ConnectionSupport).GetDatabases();
		}
		return base.GetDatabases(connection);
	}

	protected override SchemaType GetSchemaType()
	{
		SchemaType type = base.GetSchemaType();
		// Mirrors ExportToFile: a full schema that is the connection's own database is downgraded
		// to restricted.
		if (type == SchemaType.Full)
		{
			if (this.connection.ConnectionSupport.Database 
				== this.GetDatabaseName())
			{
				type = SchemaType.Restricted;
			}
		}
		return type;
	}
}
#endregion
