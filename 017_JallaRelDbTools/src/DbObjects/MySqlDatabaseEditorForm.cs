/*
 * A WinForms dialog for creating or editing a MySQL database's name, character set and collation.
 * LoadToControls fills the name box and two combo boxes from the edited copy (localObject) and
 * from the connection's Charsets, DefaultCharset and Collations properties. The event handlers
 * write the user's choices back onto that copy. ApplyChanges builds DDL or alter text from the
 * copy against DbObject, echoes it to the output, executes it and copies the copy onto DbObject.
 * Both combo handlers do nothing while the inherited loading flag is set, so filling the lists
 * during load leaves the copy unchanged.
 */
using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using JallaRel.XEditors;
	using JallaRel.XGrid;
	using JallaRel.XUtils;

	using JallaRel.DbTools.DbObjects.MySql;
	using JallaRel.DbTools.Utils;


	internal class MySqlDatabaseEditorForm : DbObjectEditorForm
	{
		private System.Windows.Forms.ComboBox cbCollation;
		private System.Windows.Forms.ComboBox cbCharset;
		private System.Windows.Forms.GroupBox gbProperties;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.TextBox edName;
		private System.Windows.Forms.Label lbCharset;
		private System.Windows.Forms.Label lbCollation;

		private System.ComponentModel.Container components = null;

		public MySqlDatabaseEditorForm()
		{
			InitializeComponent();

			InitializeResources();

			HelpKeyword = JallaRel.DbTools.HelpKeywords.DatabaseEditor;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void ApplyChanges()
		{
			// Read once so the choice between DDL and alter text and the later message branch both
			// use the state from before execution.
			bool createNew = DbObject.IsNotCreated;

			string lcAlterText = createNew ? LocalObject.GetDdlText(null) : LocalObject.GetAlterText(DbObject, null);
			// An empty script means nothing differs, so nothing is echoed or executed.
			if (lcAlterText == string.Empty) 
				return;

			MiscUtils.AddSqlToOutput(DbObject, "", false);
			MiscUtils.AddSqlToOutput(null, lcAlterText, false);
			try 
			{
				DbObject.ConnectionSupport.ExecuteNonQuery(lcAlterText);

				if (!createNew)
					ServiceManager.Output.OutputString("General", string.Format(StringsRes.DatabaseAltered, DbObject.FullName), false);
				else
					LocalObject.IsNotCreated = false;

				// Only reached if the statement succeeded, so DbObject takes the edited values
				// only after the server accepted them.
				LocalObject.CopyTo(DbObject);
			} 
			catch (System.Exception ex)
			{
				MiscUtils.AddSqlToOutput(null, string.Format(ErrorsRes.ErrorGeneral, ex.Message), false);
				// The error is logged and then rethrown so the caller sees the failure. The
				// finally block still writes the done message.
				throw;
			} 
			finally
			{
				MiscUtils.AddSqlToOutput(null, string.Format(StringsRes.DbObjectDocument_SavingObjectDone, DbObject.FullName), false);
			}
		}

		protected override void LoadToControls()
		{
			Text = DbObject.IsNotCreated ? JallaRel.DbTools.MySql.MySqlSR.DatabaseCreateCaption : JallaRel.DbTools.MySql.MySqlSR.DatabaseEditCaption;
		
			base.LoadToControls();

			MySqlDatabase db = this.LocalDatabase;
			edName.Text = db.Name;
			// The name can be edited only for a new database or when the connection reports rename
			// support.
			edName.ReadOnly = !(db.IsNotCreated || db.ConnectionSupport.IsSupported("SupportsRenameDatabase"));

			string[] charsets = this.localObject.ConnectionSupport.GetProperty("Charsets") as string[];
			if (charsets != null && charsets.Length > 0)
			{
				cbCharset.Items.Clear();
				cbCharset.Items.AddRange(charsets);
				string defCharset = this.localObject.ConnectionSupport.GetProperty("DefaultCharset") as string;
				// The default entry is inserted at index 0 after the real list is filled, so
				// SelectedIndex 0 means the default. For example, if DefaultCharset is "utf8", the
				// entry reads "Default (utf8)".
				cbCharset.Items.Insert(0, "Default (" + defCharset + ")");
				if (cbCharset.Items.Contains(db.Charset))
					cbCharset.SelectedItem = db.Charset;
				else
					cbCharset.SelectedIndex = 0;

				cbCollation.Items.Clear();
				// Collations are fetched for the displayed charset text, which may be the default
				// entry.
				charsets = this.localObject.ConnectionSupport.GetProperty("Collations", new object[] { cbCharset.Text }) as string[];
				cbCollation.Items.AddRange(charsets);
				
				if (!db.IsNotCreated && db.Collation == string.Empty)
					cbCollation.SelectedItem = string.Empty;
				else if (cbCollation.Items.Contains(db.Collation))
					cbCollation.SelectedItem = db.Collation;
				else 
					cbCollation.SelectedIndex = 0;
			}
			else 
			{
				// With no charset list, the copy's charset and collation are blanked so generated
				// text carries neither, and the controls are disabled.
				LocalDatabase.Charset = "";
				LocalDatabase.Collation = "";
				this.cbCharset.Items.Clear();
				this.cbCollation.Items.Clear();
				this.cbCharset.Enabled = false;
				this.lbCharset.Enabled = false;
				this.cbCollation.Enabled = false;
				this.lbCollation.Enabled = false;
			}
			return;
		}

		/// <summary>
		/// A direct cast, so it throws if localObject is not a MySqlDatabase.
		/// </summary>
		private JallaRel.DbTools.DbObjects.MySql.MySqlDatabase LocalDatabase
		{
			get {return ((MySqlDatabase)(localObject));}
		}

		private void InitializeComponent()
		{
			this.lbName = new System.Windows.Forms.Label();
			this.lbCharset = new System.Windows.Forms.Label();
			this.lbCollation = new System.Windows.Forms.Label();
			this.edName = new System.Windows.Forms.TextBox();
			this.cbCollation = new System.Windows.Forms.ComboBox();
			this.cbCharset = new System.Windows.Forms.ComboBox();
			this.gbProperties = new System.Windows.Forms.GroupBox();
			this.gbProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// btHelp
			// 
			this.btHelp.Location = new System.Drawing.Point(236, 157);
			this.btHelp.TabIndex = 8;
			this.btHelp.Visible = true;
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(156, 157);
			this.btCancel.TabIndex = 7;
			this.btCancel.Visible = true;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(76, 157);
			this.btOK.TabIndex = 6;
			this.btOK.Visible = true;
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(16, 20);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(87, 14);
			this.lbName.TabIndex = 0;
			// 
			// lbCharset
			// 
			this.lbCharset.AutoSize = true;
			this.lbCharset.Location = new System.Drawing.Point(8, 28);
			this.lbCharset.Name = "lbCharset";
			this.lbCharset.Size = new System.Drawing.Size(75, 14);
			this.lbCharset.TabIndex = 0;
			// 
			// lbCollation
			// 
			this.lbCollation.AutoSize = true;
			this.lbCollation.Location = new System.Drawing.Point(8, 60);
			this.lbCollation.Name = "lbCollation";
			this.lbCollation.Size = new System.Drawing.Size(51, 14);
			this.lbCollation.TabIndex = 2;
			// 
			// edName
			// 
			this.edName.Location = new System.Drawing.Point(104, 16);
			this.edName.Name = "edName";
			this.edName.Size = new System.Drawing.Size(200, 21);
			this.edName.TabIndex = 1;
			this.edName.Text = "";
			this.edName.Leave += new System.EventHandler(this.edDatabaseName_Leave);
			// 
			// cbCollation
			// 
			this.cbCollation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCollation.Location = new System.Drawing.Point(96, 56);
			this.cbCollation.Name = "cbCollation";
			this.cbCollation.Size = new System.Drawing.Size(200, 21);
			this.cbCollation.TabIndex = 3;
			this.cbCollation.SelectedIndexChanged += new System.EventHandler(this.cbCollation_SelectedIndexChanged);
			// 
			// cbCharset
			// 
			this.cbCharset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCharset.Location = new System.Drawing.Point(96, 24);
			this.cbCharset.Name = "cbCharset";
			this.cbCharset.Size = new System.Drawing.Size(200, 21);
			this.cbCharset.TabIndex = 1;
			this.cbCharset.SelectedIndexChanged += new System.EventHandler(this.cbCharset_SelectedIndexChanged);
			// 
			// gbProperties
			// 
			this.gbProperties.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.cbCharset,
																					   this.lbCharset,
																					   this.cbCollation,
																					   this.lbCollation});
			this.gbProperties.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbProperties.Location = new System.Drawing.Point(8, 48);
			this.gbProperties.Name = "gbProperties";
			this.gbProperties.Size = new System.Drawing.Size(304, 96);
			this.gbProperties.TabIndex = 2;
			this.gbProperties.TabStop = false;
			// 
			// MySqlDatabaseEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(320, 191);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btHelp,
																		  this.btCancel,
																		  this.btOK,
																		  this.edName,
																		  this.lbName,
																		  this.gbProperties});
			this.Name = "MySqlDatabaseEditorForm";
			this.gbProperties.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void InitializeResources()
		{
			this.gbProperties.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlDatabaseEditorForm_gbPropertiesText;
			this.lbName.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlDatabaseEditorForm_lbNameText;
			this.lbCharset.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlDatabaseEditorForm_lbCharsetText;
			this.lbCollation.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlDatabaseEditorForm_lbCollationText;
		}

		private void edDatabaseName_Leave(object sender, System.EventArgs e)
		{
			// The name reaches the copy only when focus leaves the box, not on each keystroke.
			LocalDatabase.Name = edName.Text;
		}

		private void cbCharset_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!loading)
			{
				// The displayed text, including the "Default (...)" entry, is mapped to a charset
				// name by the connection. The collation list is then rebuilt and its first item
				// selected.
				this.LocalDatabase.Charset = (string)this.LocalDatabase.ConnectionSupport.GetProperty("ResolveCharsetName", new object[] { cbCharset.Text });
				string[] charsets = (string[])this.LocalDatabase.ConnectionSupport.GetProperty("Collations", new object[] { cbCharset.Text });
				cbCollation.Items.Clear();
				cbCollation.Items.AddRange(charsets);
				cbCollation.SelectedIndex = 0;
			}
		}

		private void cbCollation_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!loading)
			{
				this.LocalDatabase.Collation = this.LocalDatabase.ConnectionSupport.GetProperty("ResolveCharsetName", new object[] { cbCollation.Text }) as string;
			}
		}
	}
}
