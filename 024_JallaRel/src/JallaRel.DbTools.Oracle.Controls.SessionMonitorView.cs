/*
 * Oracle session monitor. It lists sessions from v$session into the "Sessions" table, and for the
 * focused session loads either its statements and open cursors or its statistics into the shared
 * cursors grid. Loading runs in order: DoUpdateAdditional drops the cached tables,
 * UpdateAdditional queries only the current tab's table when it is absent, and
 * AfterUpdateAdditional binds it while saving and restoring column state and focus. Full SQL text
 * is gathered in pages of hash values from v$sqltext_with_newlines and joined piece by piece.
 * Kill, disconnect, kill-user and trace actions confirm with the user, run a statement, then queue
 * a session refresh.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;

using JallaRel.Oracle;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Oracle;


internal partial class SessionMonitorView : SessionMonitorBase
{
	/// <summary>
	/// Column names as Oracle returns them. GetColumnName matches them case-insensitively, but
	/// CustomizeColumns and the focus lookups compare them exactly.
	/// </summary>
	private const string UsernameColumn = "USERNAME";
	private const string SidColumn = "SID";
	private const string SerialNoColumn = "SERIAL#";
	private const string StatementTypeColumn = "STATEMENT_TYPE";
	private const string SqlTextColumn = "SQL_TEXT";
	private const string HashValueColumn = "HASH_VALUE";
	private const string StatNameColumn = "STAT_NAME";

	/// <summary>
	/// Registers in the shared sessionColumns list the same eleven columns the short session query
	/// selects.
	/// </summary>
	static SessionMonitorView()
	{
		sessionColumns.Add(UsernameColumn);
		sessionColumns.Add(SidColumn);
		sessionColumns.Add(SerialNoColumn);
		sessionColumns.Add("OSUSER");
		sessionColumns.Add("STATUS");
		sessionColumns.Add("MACHINE");
		sessionColumns.Add("PROGRAM");
		sessionColumns.Add("SCHEMANAME");
		sessionColumns.Add("SQL_ADDRESS");
		sessionColumns.Add("SQL_HASH_VALUE");
		sessionColumns.Add("LOGON_TIME");
	}

	/// <summary>
	/// Scratch buffer shared by hex cell drawing, the hash-value list builder and the SQL text
	/// assembler. Every user resets Length before appending.
	/// </summary>
	private StringBuilder strBuilder = new StringBuilder(16);
	/// <summary>
	/// Distinct non-empty hash values of the last Cursors load, in first-seen order; they drive the
	/// paged full-text queries.
	/// </summary>
	private StringCollection queryStatements = new StringCollection();

	private BarButtonItem barButtonDisconnectSesion;
	private BarButtonItem barButtonDisconnectSesionAlt;
	private BarButtonItem barButtonTraceEnable;
	private BarButtonItem barButtonTraceEnableAlt;
	private BarButtonItem barButtonTraceDisable;
	private BarButtonItem barButtonTraceDisableAlt;
	private Crownwood.DotNetMagic.Controls.TabControl tabControl;
	private Crownwood.DotNetMagic.Controls.TabPage tpCursors;
	private Crownwood.DotNetMagic.Controls.TabPage tpStatistic;
	private System.Windows.Forms.Panel pnAreaCursors;
	private System.Windows.Forms.Splitter splitterCursors;
	private DevExpress.XtraGrid.GridControl gridControlCursors;
	private DevExpress.XtraGrid.Views.Grid.GridView gridViewCursors;

	private const string CursorsTableName = "Cursors";
	private const string StatisticTableName = "Statistics";

	private Image statementImage;
	/// <summary>
	/// Key of the focused cursors row. Null means there is no row to restore.
	/// </summary>
	private object focusedHashValue = 0;
	private object focusedStatName;
	/// <summary>
	/// ColumnInfo snapshots of the statistics grid columns, kept from SaveFilter until
	/// RestoreFilter applies and clears them.
	/// </summary>
	private ArrayList savedColumns;
	/// <summary>
	/// Held in a field so that the exact same delegate can be removed and re-added around
	/// rebinding.
	/// </summary>
	private FocusedRowChangedEventHandler focusedRowChangedHandler;
	private System.ComponentModel.IContainer components;

	/// <summary>
	/// Builds and localizes the controls, then applies images and the active visual style. Each
	/// button shares its image index with its Alt twin.
	/// </summary>
	public SessionMonitorView()
	{
		this.InitializeComponent();
		this.DoLocalize();
		tabControl.Font = WinUtils.FontTahoma;

		barButtonDisconnectSesion.ImageIndex = barButtonDisconnectSesionAlt.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(5002);
		barButtonTraceEnable.ImageIndex = barButtonTraceEnableAlt.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(5003);
		barButtonTraceDisable.ImageIndex = barButtonTraceDisableAlt.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(5004);

		JallaRel.DbTools.VisualStyle activeStyle = ServiceManager.Windows.Style;
		if (activeStyle == JallaRel.DbTools.VisualStyle.MsVs2005_Blue)
		{
			gridViewCursors.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		}
		else
		{
			gridViewCursors.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		}

		tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(activeStyle);

		// Attached only after InitializeComponent, so setup does not fire focus bookkeeping.
		this.focusedRowChangedHandler = new FocusedRowChangedEventHandler(SessionMonitorView_FocusedRowChanged);
		this.gridViewCursors.FocusedRowChanged += this.focusedRowChangedHandler;

		// make redraw
		tabControl.Height = tabControl.Height + 1;
		tabControl.Height = tabControl.Height - 1;

		// Turns the additional area on; the data for it loads later, through DoUpdateAdditional
		// and UpdateAdditional.
		this.EnableAdditional(true);

		statementImage = ServiceManager.ImageRepository.GetImage(1505);

		// Sessions are identified by SID.
		this.sessionKeyColumn = SidColumn;
	}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

	/// <summary>
	/// Identifies this view by the type GUID of the Oracle provider module.
	/// </summary>
	public override Guid Provider
	{
		get
		{
			return OracleProviderModule.Instance.GetType().GUID;
		}
	}

	/// <summary>
	/// Skips the work while the buttons do not yet exist. Trace buttons need a connection, no
	/// action in progress, at least one row, a selection and no grouping. Disconnect buttons need
	/// only a connection whose server version number is at least 81741.
	/// </summary>
	protected override void UpdateButtons()
	{
		base.UpdateButtons();
		if (barButtonDisconnectSesion != null)
		{
			this.barButtonTraceEnable.Enabled = this.barButtonTraceEnableAlt.Enabled = this.barButtonTraceDisable.Enabled = this.barButtonTraceDisableAlt.Enabled =
				this.GetConnectionSupport() != null && !this.isWaiting && this.gridViewSessions.RowCount > 0 && this.gridViewSessions.SelectedRowsCount > 0 && this.gridViewSessions.GroupCount == 0;
			this.barButtonDisconnectSesion.Enabled = this.barButtonDisconnectSesionAlt.Enabled = this.GetConnectionSupport() != null && this.GetConnectionSupport().ServerVersionNumber >= 81741;
		}
	}

	/// <summary>
	/// With sessionFullData set, the query selects every v$session column. Otherwise it selects the
	/// eleven listed columns, and only for sessions with a username. The flag is stored on the
	/// table's ExtendedProperties so it travels with the data.
	/// </summary>
	protected override void DoUpdateSessions()
	{
		base.DoUpdateSessions();
		string commandText;
		if (this.sessionFullData)
		{
			commandText = string.Format("SELECT * FROM v$session");
		}
		else
		{
			commandText = string.Format(@"SELECT username, sid, serial#, status, osuser, machine, 
program, schemaname, sql_address, sql_hash_value, logon_time 
FROM v$session 
WHERE username IS NOT NULL");
		}

		this.SetQueryResult("Sessions", commandText);
		this.ds.Tables["Sessions"].ExtendedProperties["FullSessionsData"] = this.sessionFullData;
	}

	/// <summary>
	/// Dropping both tables forces UpdateAdditional to query the current tab again instead of using
	/// its cache.
	/// </summary>
	protected override void DoUpdateAdditional()
	{
		this.RemoveQueryResult(CursorsTableName);
		this.RemoveQueryResult(StatisticTableName);
		this.UpdateAdditional();
	}

	/// <summary>
	/// Does nothing when no session is focused. Each tab's table acts as a cache, so an existing
	/// table means there is no query.
	/// </summary>
	private void UpdateAdditional()
	{
		DataRow dataRow = this.gridViewSessions.GetDataRow(this.gridViewSessions.FocusedRowHandle);
            if (dataRow == null)
		{
			return;
		}

		// Makes the SID a numeric literal or NULL, for example 57 becomes "57".
		string sid = ToSqlNumber(dataRow[SidColumn]);
		string commandText;

		if (this.tabControl.SelectedIndex == 0)
		{
			if (this.ds.Tables.Contains(CursorsTableName))
			{
				return;
			}

			// The first branch takes the session's current statement or, when sql_hash_value is 0,
			// its previous one labelled LAST. The second lists its open cursors labelled CURSOR.
			// The order_column value 0 or 1 puts statement rows first. Both keep only hashes still
			// present in v$sql, and statement text is cut to 60 characters.
			commandText = string.Format(@"SELECT statement_type, hash_value, sql_text FROM (
SELECT distinct s.hash_value, s.statement_type, SUBSTR(q.sql_text, 1, 60) AS sql_text, sid, 0 AS order_column FROM 
(SELECT sid, DECODE(sql_hash_value, 0, prev_hash_value, sql_hash_value) AS hash_value, DECODE(sql_hash_value, 0, 'LAST', 'CURRENT') AS statement_type FROM v$session 
WHERE sql_hash_value <> 0 OR prev_hash_value <> 0) s, 
v$sql q 
WHERE s.hash_value=q.hash_value 
UNION ALL 
SELECT distinct hash_value AS hash_value, 'CURSOR' AS statement_type, RTRIM(sql_text, '\0') AS sql_text, sid, 1 AS order_column FROM v$open_cursor
) statements WHERE sid={0} AND EXISTS (SELECT hash_value FROM v$sql 
WHERE hash_value=statements.hash_value) ORDER by order_column", sid);

			this.SetQueryResult(CursorsTableName, commandText);
			DataTable table = ds.Tables[CursorsTableName];
			int initialColumnCount = table.Columns.Count;
			// The extra column sits at index initialColumnCount and receives the full text
			// assembled below.
			table.Columns.Add("FULL_SQL_TEXT", typeof(string));

			this.queryStatements.Clear();
			foreach (DataRow row in table.Rows)
			{
				string hashValue = row["hash_value"].ToString();
				if (hashValue != string.Empty && !queryStatements.Contains(hashValue))
				{
					queryStatements.Add(hashValue);
				}
			}

			Hashtable sqlStatements = null;
			// Hash values are sent in IN lists of at most 500. For example, 1000 hashes give two
			// pages of 500. 300 hashes give a quotient of 0 with remainder 300, which is bumped to
			// one page of 300.
			if (this.queryStatements.Count > 0)
			{
				sqlStatements = new Hashtable();
				int maxItems = 500;
				int pagesCount = Math.DivRem(this.queryStatements.Count, maxItems, out int recordsInLastPage);
				if (pagesCount == 0 && recordsInLastPage > 0)
					pagesCount++;

				for (int page = 0; page < pagesCount; page++)
				{
					int itemsCount = page + 1 < pagesCount ? maxItems : this.queryStatements.Count - maxItems * page;
					this.strBuilder.Length = 0;
					for (int item = 0; item < itemsCount; item++)
					{
						this.strBuilder.Append(ToSqlNumber(this.queryStatements[page * maxItems + item]));
						if (item < itemsCount - 1)
							this.strBuilder.Append(",");
					}

					string hashValues = this.strBuilder.ToString();
					// Servers numbered below 81741 get a variant of the query that adds GROUP BY.
					commandText = string.Format(this.GetConnectionSupport().ServerVersionNumber < 81741
						? @"SELECT hash_value, sql_text AS piece_sql_text, piece FROM 
v$sqltext_with_newlines 
WHERE hash_value IN ({0}) 
GROUP BY hash_value, sql_text, piece ORDER BY hash_value, piece"
						: @"SELECT hash_value, sql_text AS piece_sql_text, piece FROM 
v$sqltext_with_newlines 
WHERE hash_value IN ({0}) 
ORDER BY hash_value, piece", hashValues);

					IDataReader reader = this.ExecuteReader(commandText);
					try
					{
						// The first pass only records the first row's hash. Each later pass
						// appends that row's text piece and reads ahead, ending when the hash
						// changes or the rows run out. For example, rows (7,"SELECT "), (7,"1 FROM
						// dual") and (9,"x") store "SELECT 1 FROM dual" under 7, then "x" under 9.
						this.strBuilder.Length = 0;
						bool hasRow = reader.Read();
						bool firstRow = true;
						decimal currentHash = -1;
						while (hasRow)
						{
							decimal nextHash = -1;
							do
							{
								if (firstRow)
								{
									nextHash = currentHash = reader.GetDecimal(0);
									firstRow = false;
								}
								else
								{
									this.strBuilder.Append(reader.GetString(1));
									hasRow = reader.Read();
									if (hasRow)
										nextHash = reader.GetDecimal(0);
								}
							}
							while (hasRow && nextHash == currentHash);

							// Trailing NUL characters and spaces are trimmed from each joined
							// text.
							sqlStatements[currentHash] = this.strBuilder.ToString().TrimEnd('\0', ' ');
							currentHash = nextHash;
							this.strBuilder.Length = 0;
						}
					}
					finally
					{
						if (reader != null)
							reader.Close();
					}
				}
			}

			if (sqlStatements != null)
			{
				foreach (DataRow row in table.Rows)
				{
					// Column 1 is hash_value. Rows with no fetched text get an empty string, and
					// AcceptChanges leaves the filled column unmarked as edits.
					object hashValue = row[1];
					row[initialColumnCount] = sqlStatements.Contains(hashValue) ? sqlStatements[hashValue] : string.Empty;
				}
				table.AcceptChanges();
			}
		}
		else
		{
			if (ds.Tables.Contains(StatisticTableName))
			{
				return;
			}

			// Turns the class bitmask into a comma list; RTRIM removes the trailing ", ". For
			// example, class 3 becomes "User, Redo".
			commandText = string.Format(@"SELECT RTRIM(
CONCAT(DECODE(BITAND(names.class, 1), 1, 'User, ', ''),
CONCAT(DECODE(BITAND(names.class, 2), 2, 'Redo, ', ''),
CONCAT(DECODE(BITAND(names.class, 4), 4, 'Enqueue, ', ''),
CONCAT(DECODE(BITAND(names.class, 8), 8, 'Cache, ', ''),
CONCAT(DECODE(BITAND(names.class, 16), 16, 'OS, ', ''),
CONCAT(DECODE(BITAND(names.class, 32), 32, 'Real Application Clusters, ', ''),
CONCAT(DECODE(BITAND(names.class, 64), 64, 'SQL, ', ''),
DECODE(BITAND(names.class, 128), 128, 'Debug, ', '')))))))), ', ') AS class_name,
names.name AS stat_name, stats.value 
FROM v$sesstat stats, v$statname names 
WHERE stats.sid = {0} 
AND names.statistic# = stats.statistic# 
ORDER BY stats.statistic#", sid);

			this.SetQueryResult(StatisticTableName, commandText);
		}
	}

	/// <summary>
	/// Sort, group and filter are allowed only on the statistics tab. The handler is detached while
	/// rebinding. SaveFilter snapshots statistics columns of the old source before the filter is
	/// cleared. RestoreFilter runs after EndInit so the new columns exist. The cursors tab then
	/// shows the focused row's text.
	/// </summary>
	protected override void AfterUpdateAdditional()
	{
		base.AfterUpdateAdditional();
		string sourceName = this.tabControl.SelectedIndex == 0 ? CursorsTableName : StatisticTableName;

		// grid customization
		this.gridViewCursors.OptionsCustomization.AllowSort =
			this.gridViewCursors.OptionsCustomization.AllowGroup =
			this.gridViewCursors.OptionsCustomization.AllowFilter = this.tabControl.SelectedIndex == 1;

		this.gridViewCursors.FocusedRowChanged -= this.focusedRowChangedHandler;
		this.SaveFilter();
		this.gridViewCursors.ActiveFilter.Clear();

		this.gridViewCursors.BeginInit();
		try
		{
			this.gridControlCursors.DataSource = this.ds.Tables[sourceName];
			this.gridViewCursors.PopulateColumns();
		}
		finally
		{
			this.gridViewCursors.EndInit();
			this.RestoreFilter();

			this.gridViewCursors.FocusedRowChanged += this.focusedRowChangedHandler;
		}

		this.CustomizeColumns(sourceName);
		if (this.tabControl.SelectedIndex == 0)
		{
			this.ShowQueryText();
		}
	}

	/// <summary>
	/// Unbinds the grid before dropping the tables it shows.
	/// </summary>
	protected override void DoClearAdditional()
	{
		base.DoClearAdditional();
		this.gridControlCursors.DataSource = null;
		this.RemoveQueryResult(CursorsTableName);
		this.RemoveQueryResult(StatisticTableName);
	}

	/// <summary>
	/// Maps field names to localized captions, ignoring case. NAME and STAT_NAME share a caption,
	/// as do ADDRESS and SQL_ADDRESS. Unknown names come back unchanged.
	/// </summary>
	protected override string GetColumnName(string fieldName)
	{
		if (string.Compare(fieldName, UsernameColumn, true) == 0)
			return WizardText.UserColumnCaption();
		else if (string.Compare(fieldName, SidColumn, true) == 0)
			return WizardText.SidColumnCaption();
		else if (string.Compare(fieldName, SerialNoColumn, true) == 0)
			return WizardText.SerialNumberColumnCaption();
		else if (string.Compare(fieldName, "OSUSER", true) == 0)
			return WizardText.OSUserColumnCaption();
		else if (string.Compare(fieldName, "STATUS", true) == 0)
			return GlossaryRes.Status;
		else if (string.Compare(fieldName, "MACHINE", true) == 0)
			return WizardText.MachineColumnCaption();
		else if (string.Compare(fieldName, "PROGRAM", true) == 0)
			return GlossaryRes.Program;
		else if (string.Compare(fieldName, "SCHEMANAME", true) == 0)
			return WizardText.SchemaColumnCaption();
		else if (string.Compare(fieldName, "SQL_ADDRESS", true) == 0)
			return WizardText.SqlAddressColumnCaption();
		else if (string.Compare(fieldName, "SQL_HASH_VALUE", true) == 0)
			return WizardText.SqlHashValueColumnCaption();
		else if (string.Compare(fieldName, "LOGON_TIME", true) == 0)
			return WizardText.LogonTimeColumnCaption();
		else if (string.Compare(fieldName, "ADDRESS", true) == 0)
			return WizardText.SqlAddressColumnCaption();
		else if (string.Compare(fieldName, "NAME", true) == 0
			|| string.Compare(fieldName, StatNameColumn, true) == 0)
			return WizardText.NameColumnCaption();
		else if (string.Compare(fieldName, "VALUE", true) == 0)
			return GlossaryRes.Value;
		else if (string.Compare(fieldName, SqlTextColumn, true) == 0)
			return GlossaryRes.Query;
		else if (string.Compare(fieldName, "CLASS_NAME", true) == 0)
			return WizardText.ClassNameColumnCaption();
		else
			return fieldName;
	}

	/// <summary>
	/// Session columns are renamed only for the short query, so full data keeps raw names. Cursors
	/// show just SQL_TEXT and a fixed 20-pixel STATEMENT_TYPE icon column, which hides hash values
	/// and FULL_SQL_TEXT. Statistics show class, name and value with sorting and grouping.
	/// </summary>
	protected override void CustomizeColumns(string tableName)
	{
		if (tableName.Equals("Sessions"))
		{
			GridColumnCollection columns = this.gridViewSessions.Columns;
			if (!this.sessionFullData)
				foreach (GridColumn column in columns)
				{
					if (column != null)
					{
						column.Caption = this.GetColumnName(column.FieldName);
						if (string.Compare(column.FieldName, "LOGON_TIME", true) == 0)
							column.DisplayFormat.Format = CultureInfo.CurrentCulture.DateTimeFormat;
					}
				}
		}
		else if (tableName.Equals(CursorsTableName))
		{
			GridColumnCollection columns = this.gridViewCursors.Columns;
			foreach (GridColumn column in columns)
			{
				if (column != null)
				{
					if (column.FieldName == SqlTextColumn)
						column.Caption = this.GetColumnName(column.FieldName);
					else if (column.FieldName == StatementTypeColumn)
					{
						column.Caption = string.Empty;
						column.OptionsColumn.AllowSize = false;
						column.OptionsColumn.FixedWidth = true;
						column.Width = 20;
					}
					else
						column.Visible = false;
				}
			}
		}
		else if (tableName.Equals(StatisticTableName))
		{
			GridColumnCollection columns = this.gridViewCursors.Columns;
			foreach (GridColumn column in columns)
			{
				if (column != null)
				{
					if (column.FieldName == "CLASS_NAME" || column.FieldName == StatNameColumn || column.FieldName == "VALUE")
					{
						column.Caption = this.GetColumnName(column.FieldName);
						column.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
						column.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
					}
					else
						column.Visible = false;
				}
			}
		}
	}

	protected override void ActionKillSession()
	{
		this.ActionSessionKiller(KillMode.Kill);
	}

	protected override void ActionKillUser()
	{
		this.ActionUserKiller();
	}

	/// <summary>
	/// Oracle error 942 becomes a DbToolsException with its own message wrapping the original.
	/// Other errors go to the base handler.
	/// </summary>
	protected override Exception ProcessError(Exception exception)
	{
		if (exception is OracleException && ((OracleException)exception).Number == 942)
		{
			return new DbToolsException(WizardText.TableOrViewDoesNotExistError(), exception);
		}
		else
			return base.ProcessError(exception);
	}

	/// <summary>
	/// Parses with the invariant culture and returns the decimal's invariant text, or the literal
	/// NULL when the value is null or not a number. For example, "42" gives "42" and "abc" gives
	/// "NULL".
	/// </summary>
	private static string ToSqlNumber(object value)
	{
		decimal number;
		if (value != null && decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
			return number.ToString(CultureInfo.InvariantCulture);
		return "NULL";
	}

	/// <summary>
	/// For example, SID 12 and serial 345 in Kill mode give ALTER SYSTEM KILL SESSION '12, 345'.
	/// </summary>
	private string GetKillerAction(KillMode killerAction, string sid, string serialNo)
	{
		string strFormat = killerAction == KillMode.Kill ? @"ALTER SYSTEM KILL SESSION '{0}, {1}'" : "ALTER SYSTEM DISCONNECT SESSION '{0}, {1}' POST_TRANSACTION";
		return string.Format(strFormat, ToSqlNumber(sid), ToSqlNumber(serialNo));
	}

	/// <summary>
	/// isWaiting is set during the action so UpdateButtons keeps the trace buttons off, and it is
	/// reset in finally. A refresh is queued only when the user confirmed. If execution throws, the
	/// exception leaves after the reset and no refresh is queued.
	/// </summary>
	private void ActionSessionKiller(KillMode killerAction)
	{
		bool updateSessions = false;
		this.isWaiting = true;
		try
		{
			DataRow dataRow = this.gridViewSessions.GetDataRow(this.gridViewSessions.FocusedRowHandle);
			if (dataRow != null)
			{
				string message = killerAction == KillMode.Kill ? ResourceStrings2.KillSessionQuestion() : WizardText.DisconnectSessionQuestion();
				if (ServiceManager.Messages.AskQuestion(this, message, ResourceStrings2.QuestionCaption()))
				{
					updateSessions = true;
					string sid = dataRow[SidColumn].ToString();
					string serialNo = dataRow[SerialNoColumn].ToString();
					string commandText = this.GetKillerAction(killerAction, sid, serialNo);
					this.DoExecuteNonQuery(commandText);
				}
			}

		}
		finally
		{
			this.isWaiting = false;
		}

		if (updateSessions)
			this.QueueUpdateSessions();
	}

	/// <summary>
	/// Kills every session in the loaded Sessions snapshot whose USERNAME text equals the focused
	/// row's, skipping DBNull usernames. Each kill is its own statement, so a failure stops the
	/// remaining ones.
	/// </summary>
	private void ActionUserKiller()
	{
		bool updateSessions = false;
		this.isWaiting = true;
		try
		{
			DataRow dataRow = this.gridViewSessions.GetDataRow(this.gridViewSessions.FocusedRowHandle);
			if (dataRow != null)
			{
				string username = dataRow[UsernameColumn].ToString();
				string template = ResourceStrings2.KillUserQuestion();
				if (ServiceManager.Messages.AskQuestion(this, string.Format(template, username), ResourceStrings2.QuestionCaption()))
				{
					updateSessions = true;
					DataTable sessionTable = ds.Tables["Sessions"];
					foreach (DataRow row in sessionTable.Rows)
					{
						object rowUsername = row[UsernameColumn];
						if (rowUsername != null && rowUsername != DBNull.Value && rowUsername.ToString() == username)
						{
							string commandText = this.GetKillerAction(KillMode.Kill, row[SidColumn].ToString(), row[SerialNoColumn].ToString());
							this.DoExecuteNonQuery(commandText);
						}
					}
				}
			}
		}
		finally
		{
			this.isWaiting = false;
		}

		if (updateSessions)
			this.QueueUpdateSessions();
	}

	/// <summary>
	/// Turns SQL trace on or off for the focused session by its SID and serial number, after the
	/// same confirm, flag and refresh steps as the kill actions.
	/// </summary>
	private void ActionTraceEnable(bool traceEnabled)
	{
		bool updateSessions = false;
		this.isWaiting = true;
		try
		{
			DataRow dataRow = this.gridViewSessions.GetDataRow(this.gridViewSessions.FocusedRowHandle);
			if (dataRow != null)
			{
				string message = traceEnabled ? WizardText.EnableTraceQuestion() : WizardText.DisableTraceQuestion();
				if (ServiceManager.Messages.AskQuestion(this, message, ResourceStrings2.QuestionCaption()))
				{
					updateSessions = true;
					string sid = dataRow[SidColumn].ToString();
					string serialNo = dataRow[SerialNoColumn].ToString();
					string commandText = string.Format("BEGIN SYS.DBMS_SYSTEM.SET_SQL_TRACE_IN_SESSION({0}, {1}, {2}); END;", ToSqlNumber(sid), ToSqlNumber(serialNo), traceEnabled ? "true" : "false");
					this.DoExecuteNonQuery(commandText);
				}
			}

		}
		finally
		{
			this.isWaiting = false;
		}

		if (updateSessions)
			this.QueueUpdateSessions();
	}

	/// <summary>
	/// The statistics table has no FULL_SQL_TEXT column, so the lookup throws there and the text is
	/// cleared. The text is also cleared when no row is focused.
	/// </summary>
	private void ShowQueryText()
	{
		DataRow dataRow = this.gridViewCursors.GetDataRow(this.gridViewCursors.FocusedRowHandle);
		if (dataRow != null)
		{
			try
			{
				this.SetQueryText(dataRow["FULL_SQL_TEXT"]);
			}
			catch
			{
				this.SetText(string.Empty);
			}
		}
		else
		{
			this.SetText(string.Empty);
		}
	}

	/// <summary>
	/// Snapshots columns only when the bound table is the statistics one; RestoreFilter clears the
	/// list afterwards.
	/// </summary>
	private void SaveFilter()
	{
		if (this.gridControlCursors.DataSource == null)
			return;

		if (((DataTable)this.gridControlCursors.DataSource).TableName == StatisticTableName)
		{
			if (this.savedColumns == null)
				this.savedColumns = new ArrayList();

			foreach (GridColumn column in this.gridViewCursors.Columns)
			{
				this.savedColumns.Add(new JallaRel.DbTools.Controls.ColumnInfo(column));
			}
		}
	}

	/// <summary>
	/// On cursors, re-focuses the row with the saved hash. If it is gone, focus falls to the first
	/// row and the saved key is dropped. On statistics, saved column state is applied only when the
	/// column counts match, stopping at the first Update that returns false, then focus is restored
	/// by STAT_NAME the same way.
	/// </summary>
	private void RestoreFilter()
	{
		if (this.gridControlCursors.DataSource == null)
			return;

		string sourceName = ((DataTable)this.gridControlCursors.DataSource).TableName;
		if (sourceName == CursorsTableName)
		{
			if (this.focusedHashValue != null)
			{
				DataTable table = this.ds.Tables[CursorsTableName];
				int rowIndex = this.FindRowIndex(table, HashValueColumn, this.focusedHashValue);
				this.focusedHashValue = rowIndex == -1 ? null : table.Rows[rowIndex][HashValueColumn];
				this.gridViewCursors.FocusedRowHandle = this.gridViewCursors.GetRowHandle(rowIndex == -1 ? 0 : rowIndex);
			}
		}
		else if (this.savedColumns != null && sourceName == StatisticTableName)
		{
			if (this.gridViewCursors.Columns.Count == this.savedColumns.Count)
			{
				for (int i = 0; i < this.gridViewCursors.Columns.Count; i++)
				{
					if (!((JallaRel.DbTools.Controls.ColumnInfo)this.savedColumns[i]).Update(this.gridViewCursors.Columns[i]))
						break;
				}
			}
			this.savedColumns.Clear();

			if (this.focusedStatName != null)
			{
				DataTable table = this.ds.Tables[StatisticTableName];
				int rowIndex = this.FindRowIndex(table, StatNameColumn, this.focusedStatName);
				this.focusedStatName = rowIndex == -1 ? null : table.Rows[rowIndex][StatNameColumn];
				this.gridViewCursors.FocusedRowHandle = this.gridViewCursors.GetRowHandle(rowIndex == -1 ? 0 : rowIndex);
			}
		}
	}

}
