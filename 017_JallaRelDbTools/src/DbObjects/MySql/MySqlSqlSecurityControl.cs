/*
 * Edits the SQL SECURITY choice (Definer or Invoker) and the definer account of an
 * IMySqlSequrityContext. Setting SequrityContext fills the combo box with "CURRENT_USER" followed
 * by the user@host accounts read over the context's connection, then syncs the radio buttons and
 * the selection from the context. The radio and combo handlers write the user's choice back into
 * the context and call editor.OnDbObjectChanged, but only once Editor is set and the editor is not
 * loading. ReadOnly and the radio choice together decide whether the combo box can be used.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.MySql
{
	public class MySqlSqlSecurityControl : UserControl
	{
		private RadioButton rbDefiner;
		private RadioButton rbInvoker;
		private ComboBox cbSqlSecurity;
		private GroupBox gbSecurity;
		/// <summary>
		/// Null until SequrityContext is first set; the event handlers below read and write it.
		/// </summary>
		private IMySqlSequrityContext context = null;
		/// <summary>
		/// While this is null or its Loading flag is set, the radio and combo handlers do nothing,
		/// so filling the controls from a context does not count as a user change.
		/// </summary>
		private DbObjectEditor editor = null;
		private bool readOnly = false;

		private System.ComponentModel.Container components = null;

		public MySqlSqlSecurityControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			InitializeLocalization();
		}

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

		public DbObjectEditor Editor
		{
			get { return editor; }
			set { editor = value; }
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			set 
			{ 
				readOnly = value;
				// Reads the context rather than the radio buttons, so the combo is enabled only
				// with a context whose Security is Definer and no read-only mode.
				cbSqlSecurity.Enabled = !readOnly && context != null && context.Security == SqlSecurity.Definer;
			}
		}

		public IMySqlSequrityContext SequrityContext
		{
			get { return context; }
			set 
			{ 
				if (context != value)
				{
					// The account list is queried only for the first context or when the
					// connection support changes; a new context on the same connection keeps the
					// current items.
					if (context == null || value.ConnectionSupport != context.ConnectionSupport)
					{
						//refresh user list
						cbSqlSecurity.Items.Clear();
						// Kept as the first item so that RefreshUI can select it for a context
						// with no Definer.
						cbSqlSecurity.Items.Add("CURRENT_USER");
						cbSqlSecurity.Items.AddRange(this.GetUsers(value.ConnectionSupport));
					}
					context = value;
					// RefreshUI runs before the radio buttons are synced, so its Enabled test sees
					// the radio state left from the previous context.
					RefreshUI();
					rbInvoker.Checked = context.Security == SqlSecurity.Invoker;
					rbDefiner.Checked = !rbInvoker.Checked;
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			if (gbSecurity != null)
			{
				gbSecurity.Width = Width;
				// Stretches the combo to 10 pixels short of the right edge: at width 456 with Left
				// 80 it becomes 456 - 80 - 10 = 366 wide.
				cbSqlSecurity.Width = Width - cbSqlSecurity.Left - 10;
			}
		}

		private void RefreshUI()
		{
			cbSqlSecurity.Enabled = rbDefiner.Checked && !ReadOnly;
			if (context != null)
			{
				if (context.Security == SqlSecurity.Definer)
				{
					string definer = context.Definer;
					// A null Definer is shown as the "CURRENT_USER" item.
					if (definer == null)
						definer = "CURRENT_USER";
					cbSqlSecurity.SelectedItem = definer;
				}
				else
					cbSqlSecurity.SelectedItem = null;
			}
		}

		private object[] GetUsers(IDataConnectionSupport connectionSupport)
		{
			System.Collections.ArrayList users = new System.Collections.ArrayList();
			System.Data.IDataReader reader = null;
			try
			{
				// Each row is one "user@host" string, ordered by lower-cased user name.
				reader = QueryHelper.ExecuteReader(connectionSupport, "SELECT concat(user, '@', host) FROM mysql.user order by LOWER(user)");
				while (reader.Read())
					users.Add(reader.GetString(0));
			}
			finally
			{
				// Runs even when the query or a Read throws, so the reader is closed on both
				// paths.
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}
			return users.ToArray();
		}

		private void InitializeComponent()
		{
			this.gbSecurity = new System.Windows.Forms.GroupBox();
			this.rbDefiner = new System.Windows.Forms.RadioButton();
			this.rbInvoker = new System.Windows.Forms.RadioButton();
			this.cbSqlSecurity = new System.Windows.Forms.ComboBox();
			this.gbSecurity.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbSecurity
			// 
			this.gbSecurity.Controls.Add(this.rbDefiner);
			this.gbSecurity.Controls.Add(this.rbInvoker);
			this.gbSecurity.Controls.Add(this.cbSqlSecurity);
			this.gbSecurity.Location = new System.Drawing.Point(0, 0);
			this.gbSecurity.Name = "gbSecurity";
			this.gbSecurity.Size = new System.Drawing.Size(448, 112);
			this.gbSecurity.TabIndex = 6;
			this.gbSecurity.TabStop = false;
			this.gbSecurity.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// rbDefiner
			// 
			this.rbDefiner.Checked = true;
			this.rbDefiner.Location = new System.Drawing.Point(24, 24);
			this.rbDefiner.Name = "rbDefiner";
			this.rbDefiner.Size = new System.Drawing.Size(150, 16);
			this.rbDefiner.TabIndex = 3;
			this.rbDefiner.TabStop = true;
			this.rbDefiner.CheckedChanged += new System.EventHandler(this.rbDefiner_CheckedChanged);
			this.rbDefiner.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// rbInvoker
			// 
			this.rbInvoker.Location = new System.Drawing.Point(24, 80);
			this.rbInvoker.Name = "rbInvoker";
			this.rbInvoker.Size = new System.Drawing.Size(150, 16);
			this.rbInvoker.TabIndex = 4;
			this.rbInvoker.CheckedChanged += new System.EventHandler(this.rbDefiner_CheckedChanged);
			this.rbInvoker.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// cbSqlSecurity
			// 
			this.cbSqlSecurity.Location = new System.Drawing.Point(80, 48);
			this.cbSqlSecurity.Name = "cbSqlSecurity";
			this.cbSqlSecurity.Size = new System.Drawing.Size(360, 21);
			this.cbSqlSecurity.TabIndex = 5;
			this.cbSqlSecurity.TabStop = true;
			this.cbSqlSecurity.SelectedIndexChanged += new System.EventHandler(this.cbSqlSecurity_SelectedIndexChanged);
			this.cbSqlSecurity.TextChanged += new System.EventHandler(this.cbSqlSecurity_TextChanged);
			this.cbSqlSecurity.Leave += new System.EventHandler(this.cbSqlSecurity_Leave);
			// 
			// MySqlSqlSecurityControl
			// 
			this.Controls.Add(this.gbSecurity);
			this.Name = "MySqlSqlSecurityControl";
			this.Size = new System.Drawing.Size(456, 112);
			this.gbSecurity.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		private void InitializeLocalization()
		{
			this.gbSecurity.Text = MySqlObjectEditorsRes.MySqlSqlSecurityControl_gbSecurityText;
			this.rbDefiner.Text = MySqlObjectEditorsRes.MySqlSqlSecurityControl_rbDefinerText;
			this.rbInvoker.Text = MySqlObjectEditorsRes.MySqlSqlSecurityControl_rbInvokerText;
		}

		private void rbDefiner_CheckedChanged(object sender, System.EventArgs e)
		{
			if (editor != null && !editor.Loading)
			{
				// Both radio buttons share this handler, and the value is always taken from
				// rbInvoker, so either button's event stores the same result.
				context.Security = rbInvoker.Checked ? SqlSecurity.Invoker : SqlSecurity.Definer;
				RefreshUI();
				editor.OnDbObjectChanged();
			}
		}

		private void cbSqlSecurity_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (editor != null && !editor.Loading)
			{
				// An empty text is not stored as the definer, and in read-only mode nothing is
				// stored, but the change is still signalled.
				if (!ReadOnly && cbSqlSecurity.Text != String.Empty)
					context.Definer = cbSqlSecurity.Text;
				
				editor.OnDbObjectChanged();
			}
		}

		/// <summary>
		/// Typing only marks the object as changed; the typed text reaches the context on selection
		/// change or when focus leaves.
		/// </summary>
		private void cbSqlSecurity_TextChanged(object sender, System.EventArgs e)
		{
			if (editor != null && !editor.Loading)
				editor.OnDbObjectChanged();
		}

		private void cbSqlSecurity_Leave(object sender, System.EventArgs e)
		{
			// Copies the text as it is, even when empty, with no editor or read-only check.
			context.Definer = cbSqlSecurity.Text;
		}
	}
}
