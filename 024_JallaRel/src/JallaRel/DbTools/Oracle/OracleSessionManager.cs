using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Text;
using Crownwood.DotNetMagic.Controls;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using JallaRel.Oracle;
using JallaRel.XData;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace JallaRel.DbTools.Oracle
{
	internal class OracleSessionManager : SessionManager
	{
		static OracleSessionManager()
		{
			columnsSessions.Add("USERNAME");
			columnsSessions.Add("SID");
			columnsSessions.Add("SERIAL#");
			columnsSessions.Add("OSUSER");
			columnsSessions.Add("STATUS");
			columnsSessions.Add("MACHINE");
			columnsSessions.Add("PROGRAM");
			columnsSessions.Add("SCHEMANAME");
			columnsSessions.Add("SQL_ADDRESS");
			columnsSessions.Add("SQL_HASH_VALUE");
			columnsSessions.Add("LOGON_TIME");
		}

		private const string cursorsTableName = "Cursors";
		private const string statisticsTableName = "Statistics";
		private const string colUserName = "USERNAME";
		private const string colSid = "SID";
		private const string colSerial = "SERIAL#";
		private const string colStatementType = "STATEMENT_TYPE";
		private const string colSqlText = "SQL_TEXT";
		private const string colHashValue = "HASH_VALUE";
		private const string colStatName = "STAT_NAME";

		private enum KillSessionType
		{ 
			Kill,
			Disconnect
		}

		private BarButtonItem btDisconnectSession;
		private BarButtonItem miDisconnectSession;
		private BarButtonItem btTraceEnable;
		private BarButtonItem miTraceEnable;
		private BarButtonItem btTraceDisable;
		private BarButtonItem miTraceDisable;
		private TabControl tcAdditional;
		private TabPage tpCursors;
		private TabPage tpStatistics;
		private Panel pnAreaCursors;
		private Splitter splitterCursors;
		private DevExpress.XtraGrid.GridControl dgAdditional;
		private DevExpress.XtraGrid.Views.Grid.GridView dgAdditionalView;
		private System.ComponentModel.IContainer components;

		#region Values

		private StringBuilder textBuilder = new StringBuilder(16);
		private StringCollection hashValues = new StringCollection();

		private Image image;
		// hash value for save while update cursor's list
		private object currentCursor = 0;
		// stat name for save while update statistics list
		private object currentStat = null;

		// filters
		private ArrayList statisticsFilter;

		#endregion

		public OracleSessionManager()
		{
			InitializeComponent();
			LocalizeComponent();
			tcAdditional.Font = WinUtils.FontTahoma;

			btDisconnectSession.ImageIndex = miDisconnectSession.ImageIndex =
				ServiceManager.ImageRepository.GetImageIndex(5002);
			btTraceEnable.ImageIndex = miTraceEnable.ImageIndex =
				ServiceManager.ImageRepository.GetImageIndex(5003);
			btTraceDisable.ImageIndex = miTraceDisable.ImageIndex =
				ServiceManager.ImageRepository.GetImageIndex(5004);

			if (ServiceManager.Windows.Style == VisualStyle.Office2007)
				dgAdditionalView.BorderStyle = BorderStyles.NoBorder;
			else
				dgAdditionalView.BorderStyle = BorderStyles.Default;

			tcAdditional.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
			dgAdditionalView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(dgAdditionalView_FocusedRowChanged);
			// The height is changed by one and then set back, which forces the tab control to lay
			// itself out again with the style applied above.
			tcAdditional.Height++;
			tcAdditional.Height--;

			AllowFullSessionInformation = true;

			image = ServiceManager.ImageRepository.GetImage(1505);
			// Rows in the sessions grid are identified by SID.
			idColumnName = colSid;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		public override Guid Provider
		{
			get
			{
#if PROVIDER_PARTS
				return OracleProviderModule.Instance.GetType().GUID;
#else
				// The Guid of the provider module (OracleProviderModule, of the other generation, is not built).
				return new Guid("CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB");
#endif
			}
		}

		protected override void UpdateButtons()
		{
			base.UpdateButtons();

			if (btDisconnectSession != null)
			{
				// All six session actions need a connection, no running action, and at least one
				// selected row. Grouping must also be off, because with grouping the focused
				// handle may be a group row.
				btDisconnectSession.Enabled = miDisconnectSession.Enabled = btTraceEnable.Enabled = miTraceEnable.Enabled = btTraceDisable.Enabled = miTraceDisable.Enabled =
					(ConnectionSupport != null) && !inAction && (dgSessionsView.RowCount > 0) && (dgSessionsView.SelectedRowsCount > 0) && (dgSessionsView.GroupCount == 0);
				// Disconnect session requires server version number 81741 or later
				btDisconnectSession.Enabled = miDisconnectSession.Enabled =
					btDisconnectSession.Enabled && ConnectionSupport.ServerVersionNumber >= 81741;
			}
		}

		protected override void DoUpdateSessions()
		{
			base.DoUpdateSessions();

			// The short query skips background sessions by requiring a non-null username. The flag
			// stored in ExtendedProperties records which form the table holds.
			FillTable(tableNameSessions, fullSessions ? "SELECT * FROM v$session" :
				"SELECT username, sid, serial#, status, osuser, machine, \r\n" +
				"program, schemaname, sql_address, sql_hash_value, logon_time \r\n" +
				"FROM v$session \r\n" +
				"WHERE username IS NOT NULL");
			dataSet.Tables[tableNameSessions].ExtendedProperties[fullSessionsData] = fullSessions;
		}

		protected override void DoUpdateAdditional()
		{
			ClearTable(cursorsTableName);
			ClearTable(statisticsTableName);

			UpdateAdditional();
		}

		private void UpdateAdditional()
		{
			DataRow row = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
			if (row == null)
				return;

			string colSidValue = row[colSid].ToString();

			if (tcAdditional.SelectedIndex == 0)
			{
				// A table already present means the data was loaded for this session;
				// DoUpdateAdditional clears both tables before a reload.
				if (dataSet.Tables.Contains(cursorsTableName))
					return;
				// Lists the session's current or last statement (order_column 0) ahead of its open
				// cursors (order_column 1). Only statements whose hash is still present in v$sql
				// are kept. The sid is inserted as text taken from the focused session row.
				string cmdText = string.Format("SELECT statement_type, hash_value, sql_text FROM (\r\n" +
"SELECT distinct s.hash_value, s.statement_type, SUBSTR(q.sql_text, 1, 60) AS sql_text, sid, 0 AS order_column FROM \r\n" +
"(SELECT sid, DECODE(sql_hash_value, 0, prev_hash_value, sql_hash_value) AS hash_value, DECODE(sql_hash_value, 0, 'LAST', 'CURRENT') AS statement_type FROM v$session \r\n" +
"WHERE sql_hash_value <> 0 OR prev_hash_value <> 0) s, \r\n" +
"v$sql q \r\n" +
"WHERE s.hash_value=q.hash_value \r\n" +
"UNION ALL \r\n" +
"SELECT distinct hash_value AS hash_value, 'CURSOR' AS statement_type, RTRIM(sql_text, '\0') AS sql_text, sid, 1 AS order_column FROM v$open_cursor\r\n" +
") statements WHERE sid={0} AND EXISTS (SELECT hash_value FROM v$sql \r\n" +
"WHERE hash_value=statements.hash_value) ORDER by order_column",
						colSidValue);
				FillTable(cursorsTableName, cmdText);
				// full sql text
				DataTable ptab = dataSet.Tables[cursorsTableName];
				// The new column's index equals the column count before Add, so it becomes the
				// last column.
				int fullsqlColumnIndex = ptab.Columns.Count;
				ptab.Columns.Add("FULL_SQL_TEXT", typeof(string));

				hashValues.Clear();
				foreach (DataRow prow in ptab.Rows)
				{
					string hashValue = prow[colHashValue].ToString();
					// Duplicates are dropped, because the same hash can appear both as the current
					// statement and as an open cursor.
					if (hashValue != string.Empty && !hashValues.Contains(hashValue))
						hashValues.Add(hashValue);
				}

				Hashtable ht = null;
				if (hashValues.Count > 0)
				{
					ht = new Hashtable();
					// Hash values go into the IN list in batches of at most 500 so that one
					// statement's list stays bounded. Example: 1234 values give batchCount 2 and rem 234,
					// so the batches are 500, 500 and 234 long.
					const int maxCount = 500;
					int rem;
					int batchCount = Math.DivRem(hashValues.Count, maxCount, out rem);
					// DivRem returns 0 when there are fewer than 500 values, and without this at
					// least one batch would never run.
					if (batchCount == 0 && rem > 0) // rem<500 and batchCount=0
						batchCount++; // batchCount=1

					// With batchCount taken from DivRem, values beyond batchCount * 500 are never reached when
					// the count is at least 500 and not a multiple of it, because the last batch
					// only takes up to index batchCount * 500 - 1 plus the leftover computed from i.
					for (int i = 0; i < batchCount; i++)
					{
						// Every batch but the last takes exactly maxCount values; the last takes
						// whatever is left, including the remainder.
						int batchSize = (i + 1 < batchCount) ? maxCount : (hashValues.Count - maxCount * i);
						textBuilder.Length = 0;
						for (int j = 0; j < batchSize; j++)
						{
							textBuilder.Append(hashValues[i * maxCount + j]);
							if (j < batchSize - 1)
								textBuilder.Append(",");
						}

						string ids = textBuilder.ToString();
						// The two text queries differ only in the GROUP BY, which is used for
						// server versions below 81741.
						cmdText = string.Format((ConnectionSupport.ServerVersionNumber < 81741) ?
							"SELECT hash_value, sql_text AS piece_sql_text, piece FROM \r\n" +
							"v$sqltext_with_newlines \r\n" +
							"WHERE hash_value IN ({0}) \r\n" +
							"GROUP BY hash_value, sql_text, piece ORDER BY hash_value, piece" :
							"SELECT hash_value, sql_text AS piece_sql_text, piece FROM \r\n" +
							"v$sqltext_with_newlines \r\n" +
							"WHERE hash_value IN ({0}) \r\n" +
							"ORDER BY hash_value, piece", ids);
						using (IDataReader cursor = ExecuteReader(cmdText))
						{
							textBuilder.Length = 0;
							var read = cursor.Read();
							bool firstIteration = true;
							decimal currentHashValue = -1;
							// The full text of one statement arrives as several rows sharing a
							// hash value, ordered by piece. The loop concatenates consecutive rows
							// until the hash value changes, stores the joined text under that
							// hash, then starts the next group with the value that ended the
							// previous one.
							while (read)
							{
								decimal currentPiece = -1M;
								do
								{
									// The first row only seeds the current hash value and is not
									// consumed here; the next pass through the else branch appends
									// its text and then advances the reader.
									if (firstIteration)
									{
										currentPiece = currentHashValue = cursor.GetDecimal(0);
										firstIteration = false;
									}
									else
									{
										textBuilder.Append(cursor.GetString(1));
										read = cursor.Read();
										if (read)
											currentPiece = cursor.GetDecimal(0);
									}
								} while(read && (currentPiece == currentHashValue));

								// Keys are the decimal hash values read from the reader, so the
								// lookup below only matches when the cursor table's hash column
								// boxes to an equal decimal.
								ht[currentHashValue] = textBuilder.ToString().TrimEnd(' ', '\0');
								// currentPiece already holds the hash of the row that broke the
								// inner loop, so that row becomes the first piece of the next
								// group without being read twice.
								currentHashValue = currentPiece;
								textBuilder.Length = 0;
							}
						}
					}
				}

				if (ht != null)
				{
					foreach (DataRow prow in ptab.Rows)
					{
						// Index 1 is HASH_VALUE, second in the select list of the cursor query.
						object key = prow[1];
						prow[fullsqlColumnIndex] = ht.Contains(key) ? ht[key] : string.Empty;
					}
					// The computed column is filled locally, so the changes are accepted to keep
					// the rows in the unchanged state.
					ptab.AcceptChanges();
				}
			}
			else
			{
				if (dataSet.Tables.Contains(statisticsTableName))
					return;
				// Decodes the bits of the statistic class into a comma-separated list. For
				// example, class 9 yields "User, Cache"; RTRIM removes the trailing separator.
				string cmdText = string.Format("SELECT RTRIM(\r\n" +
"CONCAT(DECODE(BITAND(names.class, 1), 1, 'User, ', ''),\r\n" +
"CONCAT(DECODE(BITAND(names.class, 2), 2, 'Redo, ', ''),\r\n" +
"CONCAT(DECODE(BITAND(names.class, 4), 4, 'Enqueue, ', ''),\r\n" +
"CONCAT(DECODE(BITAND(names.class, 8), 8, 'Cache, ', ''),\r\n" +
"CONCAT(DECODE(BITAND(names.class, 16), 16, 'OS, ', ''),\r\n" +
"CONCAT(DECODE(BITAND(names.class, 32), 32, 'Real Application Clusters, ', ''),\r\n" +
"CONCAT(DECODE(BITAND(names.class, 64), 64, 'SQL, ', ''),\r\n" +
"DECODE(BITAND(names.class, 128), 128, 'Debug, ', '')))))))), ', ') AS class_name,\r\n" +
"names.name AS stat_name, stats.value \r\n" +
"FROM v$sesstat stats, v$statname names \r\n" +
"WHERE stats.sid = {0} \r\n" +
"AND names.statistic# = stats.statistic# \r\n" +
"ORDER BY stats.statistic#", colSidValue);
				FillTable(statisticsTableName, cmdText);
			}
		}

		protected override void AfterUpdateAdditional()
		{
			base.AfterUpdateAdditional();

			string tableName = (tcAdditional.SelectedIndex == 0) ? cursorsTableName : statisticsTableName;

			//Set specific property
			dgAdditionalView.OptionsCustomization.AllowSort = dgAdditionalView.OptionsCustomization.AllowGroup =
				dgAdditionalView.OptionsCustomization.AllowFilter = tcAdditional.SelectedIndex == 1;

			// The handler is detached while the data source is swapped, so that focus changes made
			// by the rebinding do not overwrite the saved cursor or statistic key.
			dgAdditionalView.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(dgAdditionalView_FocusedRowChanged);
			SaveState();
			// filter
			dgAdditionalView.ActiveFilter.Clear();
			dgAdditionalView.BeginInit();
			try
			{
				dgAdditional.DataSource = dataSet.Tables[tableName];
				dgAdditionalView.PopulateColumns();
			}
			finally
			{
				dgAdditionalView.EndInit();
				RestoreState();
				dgAdditionalView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(dgAdditionalView_FocusedRowChanged);
			}
			CustomizeColumns(tableName);

			// set sql_text
			if (tcAdditional.SelectedIndex == 0)
				UpdateSqlText();
		}

		protected override void DoClearAdditional()
		{
			base.DoClearAdditional();
			dgAdditional.DataSource = null;
			ClearTable(cursorsTableName);
			ClearTable(statisticsTableName);
		}

		protected override string GetColumnName(string fieldName)
		{
			if (string.Compare(fieldName, colUserName, true) == 0)
				return OracleSR.UserName;
			if (string.Compare(fieldName, colSid, true) == 0)
				return OracleSR.Sid;
			if (string.Compare(fieldName, colSerial, true) == 0)
				return OracleSR.Serial;
			if (string.Compare(fieldName, "OSUSER", true) == 0)
				return OracleSR.OSUser;
			if (string.Compare(fieldName, "STATUS", true) == 0)
				return GlossaryRes.Status;
			if (string.Compare(fieldName, "MACHINE", true) == 0)
				return OracleSR.Machine;
			if (string.Compare(fieldName, "PROGRAM", true) == 0)
				return GlossaryRes.Program;
			if (string.Compare(fieldName, "SCHEMANAME", true) == 0)
				return OracleSR.SchemaName;
			if (string.Compare(fieldName, "SQL_ADDRESS", true) == 0)
				return OracleSR.SqlAddress;
			if (string.Compare(fieldName, "SQL_HASH_VALUE", true) == 0)
				return OracleSR.SqlHashValue;
			if (string.Compare(fieldName, "LOGON_TIME", true) == 0)
				return OracleSR.LogonTime;

			if (string.Compare(fieldName, "ADDRESS", true) == 0)
				return OracleSR.SqlAddress;
			if (string.Compare(fieldName, "NAME", true) == 0 || string.Compare(fieldName, "STAT_NAME", true) == 0)
				return OracleSR.Name;
			if (string.Compare(fieldName, "VALUE", true) == 0)
				return GlossaryRes.Value;
			if (string.Compare(fieldName, colSqlText, true) == 0)
				return GlossaryRes.Query;
			if (string.Compare(fieldName, "CLASS_NAME", true) == 0)
				return OracleSR.ClassName;

			return fieldName;
		}

		protected override void CustomizeColumns(string tableName)
		{
			if (tableName.Equals(tableNameSessions))
			{
				GridColumnCollection columns = dgSessionsView.Columns;
				if (!fullSessions)
					foreach (GridColumn column in columns)
						if (column != null)
						{
							column.Caption = GetColumnName(column.FieldName);
							if (string.Compare(column.FieldName, "LOGON_TIME", true) == 0)
								column.DisplayFormat.Format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
						}
			}
			else
			{
				if (tableName.Equals(cursorsTableName))
				{
					GridColumnCollection columns = dgAdditionalView.Columns;
					foreach (GridColumn column in columns)
						if (column != null)
						{
							if (column.FieldName == colSqlText)
								column.Caption = GetColumnName(column.FieldName);
							else if (column.FieldName == colStatementType)
							{
								column.Caption = String.Empty;
								column.OptionsColumn.AllowSize = false;
								column.OptionsColumn.FixedWidth = true;
								column.Width = 20;
							}
							else
								column.Visible = false;
						}
				}
				else if (tableName.Equals(statisticsTableName))
				{
					GridColumnCollection columns = dgAdditionalView.Columns;
					foreach (GridColumn column in columns)
						if (column != null)
						{
							if (column.FieldName == "CLASS_NAME" || column.FieldName == colStatName || column.FieldName == "VALUE")
							{
								column.Caption = GetColumnName(column.FieldName);
								column.OptionsColumn.AllowSort = column.OptionsColumn.AllowGroup = DefaultBoolean.True;
							}
							else
								column.Visible = false;
						}
				}
			}
		}

		protected override void ActionKillSession()
		{
			Kill(KillSessionType.Kill);
		}

		protected override void ActionKillUser()
		{
			KillUser();
		}

		protected override Exception ProcessError(Exception exception)
		{
			// Oracle error 942 (table or view does not exist) is reported as missing privileges to
			// manage sessions, since these queries read the v$ views.
			if (exception is OracleException && ((OracleException)exception).Code == 942)
				return new DbToolsException(OracleSR.NoPrivilegesToManageSesessions, exception);
			return base.ProcessError(exception);
		}

		private string GetKillText(KillSessionType killSessionType, string Sid, string Serial)
		{
			// Sid and serial are formatted into the SQL text directly from the grid row values.
			string text = killSessionType == KillSessionType.Kill ? "ALTER SYSTEM KILL SESSION '{0}, {1}'" :
				"ALTER SYSTEM DISCONNECT SESSION '{0}, {1}' POST_TRANSACTION";

			return string.Format(text, Sid, Serial);
		}

		private void Kill(KillSessionType killSessionType)
		{
			Boolean complete = false;
			// inAction disables the buttons through UpdateButtons. It is reset in finally so that
			// a failing statement does not leave them disabled, and the refresh runs only after
			// the user has confirmed.
			inAction = true;
			try
			{
				DataRow dataRow = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
				if (dataRow != null)
				{
					string question = killSessionType == KillSessionType.Kill ? SR.SessionManagerKillSession : OracleSR.SessionManagerDisconnectSession;
					if (ServiceManager.Messages.AskQuestion(this, question, SR.SessionManager))
					{
						complete = true;
						string sid = dataRow[colSid].ToString();
						string serial = dataRow[colSerial].ToString();
						string cmdText = GetKillText(killSessionType, sid, serial);
						ExecuteNonQuery(cmdText);
					}
				}
			}
			finally
			{
				inAction = false;
			}
			if (complete)
				UpdateManager();
		}

		private void KillUser()
		{
			Boolean complete = false;
			inAction = true;
			try
			{
				DataRow dataRow = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
				if (dataRow != null)
				{
					string username = dataRow[colUserName].ToString();
					string question = SR.SessionManagerKillUser;
					if (ServiceManager.Messages.AskQuestion(this, string.Format(question, username), SR.SessionManager))
					{
						complete = true;
						DataTable sessions = dataSet.Tables[tableNameSessions];
						// Every loaded session whose username matches is killed one by one. The
						// first failing statement stops the loop and skips the refresh.
						foreach (DataRow row in sessions.Rows)
						{
							object value = row[colUserName];
							if (value != null && value != DBNull.Value && value.ToString() == username)
							{
								string cmdText = GetKillText(KillSessionType.Kill, row[colSid].ToString(), row[colSerial].ToString());
								ExecuteNonQuery(cmdText);
							}
						}
					}
				}
			}
			finally
			{
				inAction = false;
			}
			if (complete)
				UpdateManager();
		}

		private void Trace(bool enable)
		{
			Boolean complete = false;
			inAction = true;
			try
			{
				DataRow dataRow = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
				if (dataRow != null)
				{
					string question = enable ? OracleSR.SessionManagerTraceEnable : OracleSR.SessionManagerTraceDisable;
					if (ServiceManager.Messages.AskQuestion(this, question, SR.SessionManager))
					{
						complete = true;
						string sid = dataRow[colSid].ToString();
						string serial = dataRow[colSerial].ToString();
						// The boolean is passed as a PL/SQL literal, true or false.
						string cmdText = string.Format("BEGIN SYS.DBMS_SYSTEM.SET_SQL_TRACE_IN_SESSION({0}, {1}, {2}); END;", 
							sid, serial, enable ? "true" : "false");
						ExecuteNonQuery(cmdText);
					}
				}
			}
			finally
			{
				inAction = false;
			}
			if (complete)
				UpdateManager();
		}

		private void UpdateSqlText()
		{
			DataRow row = dgAdditionalView.GetDataRow(dgAdditionalView.FocusedRowHandle);

			if (row != null)
				try
				{
					// A row without a FULL_SQL_TEXT column throws, and the text is then cleared.
					SetSqlText(row["FULL_SQL_TEXT"]);
				}
				catch
				{
					SetSqlText(string.Empty);
				}
			else
				SetSqlText(string.Empty);
		}

		private void SaveState()
		{
			if (dgAdditional.DataSource == null)
				return;

			// Column layouts are saved only for statistics; RestoreState applies them again only
			// when the column count is unchanged.
			if (((DataTable)dgAdditional.DataSource).TableName == statisticsTableName)
			{
				if (statisticsFilter == null)
					statisticsFilter = new ArrayList();

				foreach (GridColumn column in dgAdditionalView.Columns)
					statisticsFilter.Add(new ColumnInfo(column));
			}
		}

		private void RestoreState()
		{
			if (dgAdditional.DataSource == null)
				return;

			if (((DataTable)dgAdditional.DataSource).TableName == cursorsTableName)
			{
				if (currentCursor != null)
				{
					DataTable dataTable = dataSet.Tables[cursorsTableName];
					int newIndex = GetRowIndex(dataTable, colHashValue, currentCursor);
					// The saved key becomes null when the row has disappeared, and focus then
					// falls back to the first row.
					currentCursor = (newIndex == -1) ? null : dataTable.Rows[newIndex][colHashValue];
					newIndex = dgAdditionalView.GetRowHandle((newIndex == -1) ? 0 : newIndex);
					dgAdditionalView.FocusedRowHandle = newIndex;
				}
			}
			else
			{
				if (statisticsFilter != null && ((DataTable)dgAdditional.DataSource).TableName == statisticsTableName)
				{
					if (dgAdditionalView.Columns.Count == statisticsFilter.Count)
						for (int i = 0; i < dgAdditionalView.Columns.Count; i++)
						{
							if (((ColumnInfo)statisticsFilter[i]).Update(dgAdditionalView.Columns[i]) == false)
								break;
						}
					statisticsFilter.Clear();

					if (currentStat != null)
					{
						DataTable dataTable = dataSet.Tables[statisticsTableName];
						int newIndex = GetRowIndex(dataTable, colStatName, currentStat);
						currentStat = (newIndex == -1) ? null : dataTable.Rows[newIndex][colStatName];
						newIndex = dgAdditionalView.GetRowHandle((newIndex == -1) ? 0 : newIndex);
						dgAdditionalView.FocusedRowHandle = newIndex;
					}
				}
			}
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btDisconnectSession = new BarButtonItem();
			this.miDisconnectSession = new BarButtonItem();
			this.btTraceEnable = new BarButtonItem();
			this.miTraceEnable = new BarButtonItem();
			this.btTraceDisable = new BarButtonItem();
			this.miTraceDisable = new BarButtonItem();
			this.tcAdditional = new TabControl();
			this.tpCursors = new TabPage();
			this.tpStatistics = new TabPage();
			this.pnAreaCursors = new Panel();
			this.splitterCursors = new Splitter();
			this.dgAdditional = new DevExpress.XtraGrid.GridControl();
			this.dgAdditionalView = new DevExpress.XtraGrid.Views.Grid.GridView();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgAdditional)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgAdditionalView)).BeginInit();
			this.tcAdditional.SuspendLayout();
			this.tpCursors.SuspendLayout();
			this.tpStatistics.SuspendLayout();
			this.pnAreaCursors.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgSessionsView
			// 
			this.dgSessionsView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.dgSessionsView_CustomDrawCell);
			// 
			// pnAreaAdditional
			// 
			this.pnAreaAdditional.Controls.Add(this.tcAdditional);
			// 
			// barManager
			// 
			this.barManager.Items.AddRange(new BarItem[] {
				this.miDisconnectSession,
				this.btDisconnectSession,
				this.miTraceEnable,
				this.btTraceEnable,
				this.miTraceDisable,
				this.btTraceDisable});
			// 
			// barConnection
			// 
			this.barConnection.LinksPersistInfo.Insert(2, new LinkPersistInfo(this.btDisconnectSession));
			this.barConnection.LinksPersistInfo.Insert(4, new LinkPersistInfo(this.btTraceEnable, true));
			this.barConnection.LinksPersistInfo.Insert(5, new LinkPersistInfo(this.btTraceDisable));
			// 
			// btDisconnectSession
			// 
			this.btDisconnectSession.Enabled = false;
			this.btDisconnectSession.Id = 17;
			this.btDisconnectSession.Name = "btDisconnectSession";
			this.btDisconnectSession.ItemClick += new ItemClickEventHandler(this.OnDisconnectSession);
			// 
			// miDisconnectSession
			// 
			this.miDisconnectSession.Enabled = false;
			this.miDisconnectSession.ItemClick += new ItemClickEventHandler(this.OnDisconnectSession);
			// 
			// btTraceEnable
			// 
			this.btTraceEnable.Enabled = false;
			this.btTraceEnable.Id = 18;
			this.btTraceEnable.Name = "btTraceEnable";
			this.btTraceEnable.ItemClick += new ItemClickEventHandler(this.OnTraceEnable);
			// 
			// miTraceEnable
			// 
			this.miTraceEnable.Enabled = false;
			this.miTraceEnable.ItemClick += new ItemClickEventHandler(this.OnTraceEnable);
			// 
			// btTraceDisable
			// 
			this.btTraceDisable.Enabled = false;
			this.btTraceDisable.Id = 19;
			this.btTraceDisable.Name = "btTraceDisable";
			this.btTraceDisable.ItemClick += new ItemClickEventHandler(this.OnTraceDisable);
			// 
			// miTraceDisable
			// 
			this.miTraceDisable.Enabled = false;
			this.miTraceDisable.ItemClick += new ItemClickEventHandler(this.OnTraceDisable);
			// 
			// popupMenu
			// 
			this.popupMenu.LinksPersistInfo.Insert(2, new LinkPersistInfo(this.btDisconnectSession));
			this.popupMenu.LinksPersistInfo.Insert(4, new LinkPersistInfo(this.btTraceEnable, true));
			this.popupMenu.LinksPersistInfo.Insert(5, new LinkPersistInfo(this.btTraceDisable));
			// 
			// tcAdditional
			// 
			this.tcAdditional.Dock = DockStyle.Fill;
			this.tcAdditional.IDEPixelArea = false;
			this.tcAdditional.Name = "tcAdditional";
			this.tcAdditional.OfficeDockSides = false;
			this.tcAdditional.IDE2005PixelBorder = false;
			this.tcAdditional.IDE2005HeaderBorder = true;
			this.tcAdditional.IDEPixelBorder = false;
			this.tcAdditional.OfficePixelBorder = false;
			this.tcAdditional.PositionTop = true;
			this.tcAdditional.SelectedIndex = 0;
			this.tcAdditional.Location = new Point(4, 4);
			this.tcAdditional.Size = new Size(568, 144);
			this.tcAdditional.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
			this.tcAdditional.TabIndex = 1;
			this.tcAdditional.AllowDragReorder = false;
			this.tcAdditional.TabPages.AddRange(new TabPage[] {
				this.tpCursors,
				this.tpStatistics});
			this.tcAdditional.TextTips = true;
			this.tcAdditional.SelectionChanged += new SelectTabHandler(this.tcAdditional_SelectionChanged);
			// 
			// tpCursors
			// 
			this.tpCursors.Controls.Add(this.edSqlText);
			this.tpCursors.Controls.Add(this.splitterCursors);
			this.tpCursors.Controls.Add(this.pnAreaCursors);
			this.tpCursors.InactiveBackColor = Color.Empty;
			this.tpCursors.InactiveTextBackColor = Color.Empty;
			this.tpCursors.InactiveTextColor = Color.Empty;
			this.tpCursors.Location = new Point(0, 25);
			this.tpCursors.Name = "tpCursors";
			this.tpCursors.SelectBackColor = Color.Empty;
			this.tpCursors.SelectTextBackColor = Color.Empty;
			this.tpCursors.SelectTextColor = Color.Empty;
			this.tpCursors.Size = new Size(562, 118);
			this.tpCursors.Visible = false;
			// 
			// tpStatistics
			// 
			this.tpStatistics.AutoScroll = true;
			this.tpStatistics.Name = "tpStatistics";
			this.tpStatistics.Size = new Size(562, 118);
			this.tpStatistics.InactiveBackColor = Color.Empty;
			this.tpStatistics.InactiveTextBackColor = Color.Empty;
			this.tpStatistics.InactiveTextColor = Color.Empty;
			this.tpStatistics.Location = new Point(0, 25);
			this.tpStatistics.Name = "tpStatistics";
			this.tpStatistics.SelectBackColor = Color.Empty;
			this.tpStatistics.Selected = false;
			this.tpStatistics.SelectTextBackColor = Color.Empty;
			this.tpStatistics.SelectTextColor = Color.Empty;
			this.tpStatistics.Size = new Size(288, 315);
			this.tpStatistics.Visible = false;
			// 
			// pnAreaCursors
			// 
			this.pnAreaCursors.AutoScroll = true;
			this.pnAreaCursors.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.pnAreaCursors.Dock = DockStyle.Left;
			this.pnAreaCursors.Location = new Point(0, 0);
			this.pnAreaCursors.Name = "pnAreaCursors";
			this.pnAreaCursors.Size = new Size(300, 118);
			// 
			// splitterCursors
			// 
			this.splitterCursors.Dock = DockStyle.Left;
			this.splitterCursors.Location = new Point(300, 0);
			this.splitterCursors.MinSize = 40;
			this.splitterCursors.Name = "splitterCursors";
			this.splitterCursors.Size = new Size(4, 118);
			this.splitterCursors.Paint += new PaintEventHandler(this.splitterCursors_Paint);
			// 
			// dgAdditional
			// 
			this.dgAdditional.Dock = DockStyle.Fill;
			this.dgAdditional.DataSource = null;
			this.dgAdditional.EmbeddedNavigator.Name = "";
			this.dgAdditional.Location = new Point(0, 0);
			this.dgAdditional.MainView = this.dgAdditionalView;
			this.dgAdditional.Name = "dgAdditional";
			this.dgAdditional.Size = new Size(300, 118);
			this.dgAdditional.TabIndex = 2;
			this.dgAdditional.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.dgAdditional.LookAndFeel.UseDefaultLookAndFeel = false;
			this.dgAdditional.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
				this.dgAdditionalView});
			this.dgAdditional.DataSourceChanged += new EventHandler(this.OnContentResize);
			// 
			// dgAdditionalView
			// 
			this.dgAdditionalView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			this.dgAdditionalView.GridControl = this.dgAdditional;
			this.dgAdditionalView.Name = "dgAdditionalView";
			this.dgAdditionalView.OptionsBehavior.Editable = false;
			this.dgAdditionalView.OptionsCustomization.AllowColumnMoving = false;
			this.dgAdditionalView.OptionsCustomization.AllowFilter = false;
			this.dgAdditionalView.OptionsCustomization.AllowSort = false;
			this.dgAdditionalView.OptionsNavigation.UseTabKey = false;
			this.dgAdditionalView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.dgAdditionalView.OptionsMenu.EnableColumnMenu = false;
			this.dgAdditionalView.OptionsView.ShowGroupPanel = false;
			this.dgAdditionalView.OptionsView.ShowColumnHeaders = false;
			this.dgAdditionalView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.dgAdditionalView_CustomDrawCell);
			// 
			// timerNavigation
			// 
			this.timerNavigation.Interval = 100;
			this.tcAdditional.ResumeLayout(false);
			this.tpCursors.ResumeLayout(false);
			this.tpStatistics.ResumeLayout(false);
			this.pnAreaCursors.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgAdditional)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgAdditionalView)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Localization

		private void LocalizeComponent()
		{
			btDisconnectSession.Caption = OracleAdminToolsRes.OracleSessionManager_btDisconnectSessionCaption;
			btDisconnectSession.Hint = OracleAdminToolsRes.OracleSessionManager_btDisconnectSessionHint;
			miDisconnectSession.Caption = OracleAdminToolsRes.OracleSessionManager_miDisconnectSessionCaption;
			miDisconnectSession.Hint = OracleAdminToolsRes.OracleSessionManager_miDisconnectSessionHint;

			btTraceEnable.Caption = OracleAdminToolsRes.OracleSessionManager_btTraceEnableCaption;
			btTraceEnable.Hint = OracleAdminToolsRes.OracleSessionManager_btTraceEnableHint;
			miTraceEnable.Caption = OracleAdminToolsRes.OracleSessionManager_miTraceEnableCaption;
			miTraceEnable.Hint = OracleAdminToolsRes.OracleSessionManager_miTraceEnableHint;
			btTraceDisable.Caption = OracleAdminToolsRes.OracleSessionManager_btTraceDisableCaption;
			btTraceDisable.Hint = OracleAdminToolsRes.OracleSessionManager_btTraceDisableHint;
			miTraceDisable.Caption = OracleAdminToolsRes.OracleSessionManager_miTraceDisableCaption;
			miTraceDisable.Hint = OracleAdminToolsRes.OracleSessionManager_miTraceDisableHint;

			tpCursors.Title = OracleAdminToolsRes.OracleSessionManager_tpCursorsTitle;
			tpStatistics.Title = OracleAdminToolsRes.OracleSessionManager_tpStatisticsTitle;
		}

		private void OnContentResize(object sender, EventArgs e)
		{
			dgAdditionalView.OptionsView.ShowColumnHeaders = !(dgAdditional.DataSource == null);
		}

		private void OnDisconnectSession(object Sender, ItemClickEventArgs e)
		{
			Kill(KillSessionType.Disconnect);
		}

		private void OnTraceEnable(object Sender, ItemClickEventArgs e)
		{
			Trace(true);
		}

		private void OnTraceDisable(object Sender, ItemClickEventArgs e)
		{
			Trace(false);
		}

		/// <summary>
		/// RAW columns such as SQL_ADDRESS arrive as byte arrays and are shown as hex bytes, each
		/// padded to three characters.
		/// </summary>
		private void dgSessionsView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			if (e.CellValue is Byte[])
			{
				textBuilder.Length = 0;
				byte[] values = e.CellValue as byte[];
				if (values != null)
					foreach (byte value in values)
					{
						textBuilder.Append(string.Format("{0,-3:X}", value));
					}
				e.DisplayText = textBuilder.ToString();
			}
		}

		/// <summary>
		/// A single grid is moved between the two tab pages, and the data for the newly selected
		/// tab is then loaded and bound.
		/// </summary>
		private void tcAdditional_SelectionChanged(TabControl Sender, TabPage OldPage, TabPage NewPage)
		{
			dgAdditionalView.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(dgAdditionalView_FocusedRowChanged);
			try
			{
				switch (tcAdditional.SelectedIndex)
				{
					case 0:
						pnAreaCursors.Controls.Add(dgAdditional);
						break;
					case 1:
						tpStatistics.Controls.Add(dgAdditional);
						break;
				}
			}
			finally
			{
				dgAdditionalView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(dgAdditionalView_FocusedRowChanged);
			}

			UpdateAdditional();
			AfterUpdateAdditional();
		}

		private void splitterCursors_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, 0, 0,
				splitterCursors.Width - 1, splitterCursors.Height - 1);
			System.Drawing.Pen pen = new Pen(System.Drawing.SystemColors.ControlDark, 1);
			e.Graphics.DrawRectangle(pen, 0, 0,
				splitterCursors.Width - 1, splitterCursors.Height - 1);
		}

		private void dgAdditionalView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			if (tcAdditional.SelectedIndex == 0)
			{
				UpdateSqlText();
				DataRow row = dgAdditionalView.GetDataRow(e.FocusedRowHandle);

				if (row != null)
					currentCursor = row[colHashValue];
			}

			if (tcAdditional.SelectedIndex == 1)
			{
				DataRow row = dgAdditionalView.GetDataRow(e.FocusedRowHandle);

				if (row != null)
					currentStat = row[colStatName];
			}
		}

		private void dgAdditionalView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			if (e.Column.FieldName != "STATEMENT_TYPE")
				return;

			DataRow row = dgAdditionalView.GetDataRow(e.RowHandle);
			if (row == null)
				return;

			object value = row[colStatementType];
			// Only the current or last statement gets an icon. Every cell in this column is marked
			// handled, so cursor rows show a blank cell instead of their type text.
			if (object.Equals(value, "CURRENT") || object.Equals(value, "LAST"))
			{
				var cell = (GridCellInfo)e.Cell;
				e.Graphics.FillRectangle(new SolidBrush(cell.Appearance.BackColor),
					cell.CellValueRect.Left, cell.CellValueRect.Top, cell.CellValueRect.Width, cell.CellValueRect.Height);
				e.Graphics.DrawImage(image, new Point(cell.CellValueRect.Left, cell.CellValueRect.Top));
			}

			e.Handled = true;
		}

		#endregion
	}
}
