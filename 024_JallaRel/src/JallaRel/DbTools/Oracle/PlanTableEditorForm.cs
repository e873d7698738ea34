/*
 * Lets the user create a new Oracle plan table with a fixed 23-column layout, or assign an
 * existing table that already has that layout. GetPlanTables finds matching tables when the dialog
 * opens, and if any exist the form starts in assign mode with them listed. On OK, create mode runs
 * CREATE TABLE and assign mode checks the choice with ValidateTableName. On success PlanTableName
 * holds the unqualified name and the dialog closes with OK. Outside Normal connect mode, lookups
 * read the all_ dictionary views filtered by the connected user instead of the user_ views.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using JallaRel.DbTools.Connections;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Utils.Win;
using JallaRel.DbTools.Options;
using JallaRel.Oracle;

namespace JallaRel.DbTools.Oracle
{
	/// <summary>
	/// Dialog that creates a new plan table or assigns an existing one.
	/// </summary>
	internal class PlanTableEditorForm : SizeableDialog
	{
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Label lbName;
		/// <summary>
		/// Holds the chosen name once OK succeeds, and meanwhile keeps the text typed in create
		/// mode so it can be restored when the user switches back from assign mode.
		/// </summary>
		private string planTableName = "";
		private string[] planTables;
		private IDataConnectionSupport connectionSupport;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.RadioButton rbCreate;
		private System.Windows.Forms.RadioButton rbAssign;
		private DevExpress.XtraEditors.ComboBoxEdit cbTables;
		private System.ComponentModel.Container components;

		public PlanTableEditorForm(IDataConnectionSupport connectionSupport) : base()
		{
			this.connectionSupport = connectionSupport;
			InitializeComponent();
			SetResources();
			Font = WinUtils.FontTahoma;
			cbTables.Properties.Buttons[0].Visible = false;
			planTables = GetPlanTables(connectionSupport);
			// rbAssign starts unchecked, so checking it here raises rbAssign_CheckedChanged, which
			// fills the combo box from the cached planTables; with no tables found the dialog
			// stays in create mode with the default name.
			rbAssign.Enabled = planTables != null && planTables.Length > 0;
			rbAssign.Checked = planTables != null && planTables.Length > 0;
		}

#region Overrides
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
#endregion

		/// <summary>
		/// Gets the name of the created or assigned plan table.
		/// </summary>
		public string PlanTableName
		{
			get { return planTableName; }
		}

		private static string EscapeLiteral(string value)
		{
			// Doubles each single quote so a value can sit inside a SQL string literal, e.g.
			// O'NEIL becomes O''NEIL; a null value stays null.
			return value == null ? null : value.Replace("'", "''");
		}

		public static bool ValidateTableName(string name, IDataConnectionSupport connectionSupport, string connectedUserName)
		{
			int expectedFieldIndex = 0;
			
			try
			{
				IDataReader reader = null;
				string primaryState = "";
				// The literal Y is always passed for the IS NULL test, so that test is false and
				// the IN list always limits both queries to the one given table.
				if (connectedUserName == null)
					reader = QueryHelper.ExecuteReader(connectionSupport, String.Format(
						"SELECT t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\n" + 
						"FROM sys.user_tab_columns t, \r\n" + 
						"    (SELECT col.table_name, col.column_name \r\n" + 
						"     FROM sys.user_cons_columns col, \r\n" + 
						"        (SELECT table_name, constraint_name FROM sys.user_constraints \r\n" + 
						"         WHERE ('{0}' IS NULL OR table_name IN ({1})) AND constraint_type = 'P') constr \r\n" + 
						"     WHERE col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col \r\n" + 
						"WHERE ('{0}' IS NULL OR t.table_name IN ({1})) AND \r\n" + 
						"  t.table_name = constr_col.table_name(+) AND t.column_name = constr_col.Column_name (+) \r\n" + 
						"ORDER BY t.table_name, column_id", "Y", "'" + EscapeLiteral(name) + "'"));
				else
					reader = QueryHelper.ExecuteReader(connectionSupport, String.Format(
						"SELECT t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\n" + 
						"FROM sys.all_tab_columns t, \r\n" + 
						"    (SELECT col.table_name, col.column_name \r\n" + 
						"     FROM sys.all_cons_columns col, \r\n" + 
						"        (SELECT table_name, constraint_name FROM sys.all_constraints \r\n" + 
						"         WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) AND constraint_type = 'P') constr \r\n" + 
						"     WHERE col.owner = '{0}' AND col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col \r\n" + 
						"WHERE t.owner = '{0}' AND ('{1}' IS NULL OR t.table_name IN ({2})) AND \r\n" + 
						"   t.table_name = constr_col.table_name(+) AND t.column_name = constr_col.Column_name (+) \r\n" + 
						"ORDER BY t.table_name, column_id", EscapeLiteral(connectedUserName), "Y", "'" + EscapeLiteral(name) + "'"));
				if (reader != null)
				{
					while (reader.Read())
					{
						// In user_tab_columns the column name is the second field of t.*, while
						// all_tab_columns puts OWNER first, hence ordinal 1 or 2.
						primaryState = reader.GetString(connectedUserName == null ? 1 : 2);
						// Rows come ordered by column_id, so the first place where the table's
						// column sequence differs from the expected names rejects the table at
						// once.
						if (primaryState != planTableColumnNames[expectedFieldIndex])
							return false;
						expectedFieldIndex++;
					}
					reader.Close();
				}
			}
			catch (Exception ex)
			{
				// A failing query is only traced; control falls through to the count check, which
				// rejects the table unless 22 rows had already matched.
				Tracer.WriteException(ex);
			}
			// A table whose first 22 columns run from STATEMENT_ID to PARTITION_ID in order passes
			// this check even without OTHER.
			if (expectedFieldIndex < 22)
				return false;
			return true;
		}

		public static string[] GetPlanTables(IDataConnectionSupport connectionSupport)
		{
			StringCollection resultList = new StringCollection();
			// A Normal connect mode leaves the name null and the query reads user_tab_columns; any
			// other mode reads all_tab_columns filtered by that user as owner.
			string connectedUserName = (OracleConnectMode)connectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal ?
				(connectionSupport as OracleDataConnectionSupport).GetConnectedUserName(true) : null;
			StringBuilder conditions = new StringBuilder();
			int i;
			// Builds one OR condition per expected column, pairing its name with its 1-based
			// position, e.g. column_name = 'STATEMENT_ID' AND column_id = 1.
			for (i = 0; i < planTableColumnNames.Length; i++)
			{
				if (i > 0)
					conditions.Append("\r\n  OR ");
				conditions.AppendFormat("column_name = '{0}' AND column_id = {1}", planTableColumnNames[i], (i + 1).ToString());
			}
			string sqlText = null;
			// Each column row can meet at most one condition, so HAVING count = 23 keeps only
			// tables that have all 23 names at exactly the expected positions.
			if (connectedUserName == null)
				sqlText = String.Format(	//count(distinct(t.column_name)) is unsupported by Oracle9i 
					"SELECT DISTINCT table_name FROM sys.user_tab_columns t WHERE {0} \r\n" +
					"GROUP BY t.table_name HAVING count(t.table_name) = {1} ORDER BY t.table_name",
					conditions.ToString(), planTableColumnNames.Length.ToString());
			else
				sqlText = String.Format(
					"SELECT DISTINCT table_name FROM sys.all_tab_columns t WHERE owner = '{0}' AND ({1}) \r\n" +
					"GROUP BY t.table_name HAVING count(t.table_name) = {2} ORDER BY t.table_name",
					EscapeLiteral(connectedUserName), conditions.ToString(), planTableColumnNames.Length.ToString());
			IDataReader reader = null;
			try
			{
				ServiceManager.Wait.Start();
				//Find plan tables in current user's tables
				try	{
					reader = QueryHelper.ExecuteReader(connectionSupport, sqlText);
					if (reader != null)
						while (reader.Read())
							resultList.Add(reader.GetString(0));
				} 
				catch (Exception excep)
				{
					ServiceManager.Messages.ShowError(null, excep);
					// The error is shown here and then rethrown, so the caller gets it after the
					// finally block has stopped the wait indicator and closed the reader.
					throw;
				}
				// Second pass: the matched names become a quoted, escaped IN list such as
				// 'PLAN_TABLE','MY_PLAN', which is run through the table-listing SQL for the
				// server version; only the names that query returns go into the result.
				if (resultList.Count > 0)
				{
					conditions.Length = 0;
					for (i = 0; i < resultList.Count; i++)
					{
						if (i != 0)
							conditions.Append(",");
						conditions.Append("'" + EscapeLiteral(resultList[i]) + "'");
					}
					resultList.Clear();
					if (reader != null && !reader.IsClosed)
						reader.Close();
					if (connectedUserName == null)
						sqlText = String.Format(OracleMetaDataSql.GetTablesSqlText(connectionSupport.ServerVersionNumber,
							SchemaType.Undefined), "N", conditions.ToString());
					else
						sqlText = String.Format(OracleMetaDataSql.GetTablesSqlText(connectionSupport.ServerVersionNumber,
							SchemaType.User), EscapeLiteral(connectedUserName), "N", conditions.ToString());
					try	{
						reader = QueryHelper.ExecuteReader(connectionSupport, sqlText);
						if (reader != null)
							while (reader.Read())
								resultList.Add(reader.GetString(0));
					} 
					catch (Exception excep)
					{
						ServiceManager.Messages.ShowError(null, excep);
						throw;
					}
				}
			} 
			finally 
			{ 
				ServiceManager.Wait.Stop();
				if(reader != null && !reader.IsClosed)
					reader.Close();
			}
			string[] resultArray = new string[resultList.Count];
			resultList.CopyTo(resultArray, 0);
			return resultArray;
		}

#region Visual component implementation
		private void InitializeComponent()
		{
			this.btOk = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.lbName = new System.Windows.Forms.Label();
			this.rbCreate = new System.Windows.Forms.RadioButton();
			this.rbAssign = new System.Windows.Forms.RadioButton();
			this.cbTables = new DevExpress.XtraEditors.ComboBoxEdit();
			this.SuspendLayout();
			// 
			// btOk
			// 
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(80, 112);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(75, 24);
			this.btOk.TabIndex = 4;
			this.btOk.Click += new System.EventHandler(this.btOk_Click);
			// 
			// btHelp
			// 
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Location = new System.Drawing.Point(240, 112);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(75, 24);
			this.btHelp.TabIndex = 6;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(160, 112);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 24);
			this.btCancel.TabIndex = 5;
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point(8, 8);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(152, 23);
			this.lbName.TabIndex = 0;
			// 
			// rbCreate
			// 
			this.rbCreate.Checked = true;
			this.rbCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbCreate.Location = new System.Drawing.Point(16, 56);
			this.rbCreate.Name = "rbCreate";
			this.rbCreate.Size = new System.Drawing.Size(280, 24);
			this.rbCreate.TabIndex = 2;
			this.rbCreate.TabStop = true;
			// 
			// rbAssign
			// 
			this.rbAssign.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbAssign.Location = new System.Drawing.Point(16, 80);
			this.rbAssign.Name = "rbAssign";
			this.rbAssign.Size = new System.Drawing.Size(280, 24);
			this.rbAssign.TabIndex = 3;
			this.rbAssign.CheckedChanged += new System.EventHandler(this.rbAssign_CheckedChanged);
			// 
			// cbTables
			// 
			this.cbTables.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbTables.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbTables.EditValue = "PLAN_TABLE";
			this.cbTables.Location = new System.Drawing.Point(8, 24);
			this.cbTables.Name = "cbTables";
			this.cbTables.Size = new System.Drawing.Size(310, 22);
			this.cbTables.TabIndex = 1;
			// 
			// PlanTableEditorForm
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(326, 146);
			this.Controls.Add(this.rbAssign);
			this.Controls.Add(this.rbCreate);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.cbTables);
			this.Controls.Add(this.lbName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PlanTableEditorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
#endregion

		private void SetResources()
		{
			btOk.Text = OracleRes.AssignPlanTableForm_btOkText;
			btHelp.Text = OracleRes.AssignPlanTableForm_btHelpText;
			btCancel.Text = OracleRes.AssignPlanTableForm_btCancelText;
			lbName.Text = OracleRes.AssignPlanTableForm_lbNameText;
			rbCreate.Text = OracleRes.AssignPlanTableForm_rbCreateText;
			rbAssign.Text = OracleRes.AssignPlanTableForm_rbAssignText;
			Text = OracleRes.AssignPlanTableForm_Text;
		}

		private void btOk_Click(object sender, System.EventArgs e)
		{
			string name = cbTables.Text, userTable = name;
			string connectedUserName = (OracleConnectMode)connectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal ?
				(connectionSupport as OracleDataConnectionSupport).GetConnectedUserName(rbAssign.Checked) : null;
			if (rbCreate.Checked)
			{
				// userTable keeps the normalized unqualified name for PlanTableName, while name
				// gets the connected user's schema prefix when one is set.
				name = OracleNameConverter.Instance.Validate(name, ValidateOptions.Error | ValidateOptions.RootTrim | ValidateOptions.LastTrimmed);
				userTable = name;
				if (connectedUserName != null)
					name = OracleNameConverter.Instance.Build(connectedUserName, name);
				if (connectionSupport != null)
					try
					{
						// The columns and their order here must match planTableColumnNames, or
						// GetPlanTables would not find the new table and ValidateTableName would
						// not accept it.
						connectionSupport.ExecuteNonQuery(String.Format(
@"create table {0} (statement_id 	varchar2(30), timestamp date, 
remarks varchar2(80), operation varchar2(30), options varchar2(30), 
object_node	varchar2(128), object_owner	varchar2(30), object_name	varchar2(30), 
object_instance numeric, object_type varchar2(30), optimizer varchar2(255), 
search_columns number, id	numeric, parent_id	numeric, position	numeric, 
cost	numeric, cardinality numeric, bytes	numeric, other_tag varchar2(255), 
partition_start varchar2(255), partition_stop  varchar2(255), partition_id numeric, other long)", name));
						planTableName = userTable;
						// Setting DialogResult closes the modal dialog; after an OracleException
						// it stays unset, so the dialog stays open once the error is shown.
						DialogResult = DialogResult.OK;
					}
					catch (OracleException excep)
					{
						ServiceManager.Messages.ShowError(this, excep);
					}
			}
			else if (rbAssign.Checked)
			{
				// Validation runs on the raw combo text, and only after it passes is the name
				// normalized into planTableName.
				if (ValidateTableName(name, connectionSupport, connectedUserName))
				{
					planTableName = OracleNameConverter.Instance.Validate(name, ValidateOptions.Error | ValidateOptions.RootTrim | ValidateOptions.LastTrimmed);
					DialogResult = DialogResult.OK;
				}
				else
					ServiceManager.Messages.ShowError(this, OracleSR.NoPlanDataTable);
			}
		}

		private void btHelp_Click(object sender, System.EventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeywords.AssignPlanTable);
		}

		private void rbAssign_CheckedChanged(object sender, System.EventArgs e)
		{
			// Runs on both check and uncheck. Entering assign mode saves the typed text to
			// planTableName, limits the editor to list choices and shows the drop-down button;
			// leaving it restores the saved text for editing.
			string tableName = cbTables.Text;
			cbTables.Properties.Buttons[0].Visible = rbAssign.Checked;
			cbTables.Properties.Items.Clear();
			if (rbAssign.Checked)
			{
				planTableName = tableName;
				cbTables.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
				if (planTables == null || planTables.Length == 0)
					planTables = GetPlanTables(connectionSupport);
				cbTables.Properties.Items.AddRange(planTables);
				if (planTables.Length > 0)
					cbTables.SelectedIndex = 0;
				else
					cbTables.Text = "";
			}
			else
			{
				cbTables.Properties.TextEditStyle = TextEditStyles.Standard;
				cbTables.Text = planTableName;
			}
		}

		/// <summary>
		/// The 23 expected plan-table columns in column_id order; ValidateTableName compares them
		/// by index, and GetPlanTables uses index plus one as the column_id.
		/// </summary>
		private static string[] planTableColumnNames = new string[]{"STATEMENT_ID", "TIMESTAMP", "REMARKS", 
		"OPERATION", "OPTIONS", "OBJECT_NODE", "OBJECT_OWNER", "OBJECT_NAME", "OBJECT_INSTANCE", 
		"OBJECT_TYPE", "OPTIMIZER", "SEARCH_COLUMNS", "ID", "PARENT_ID", "POSITION", "COST", 
		"CARDINALITY", "BYTES", "OTHER_TAG", "PARTITION_START", "PARTITION_STOP", "PARTITION_ID", "OTHER"};	
	}
}
