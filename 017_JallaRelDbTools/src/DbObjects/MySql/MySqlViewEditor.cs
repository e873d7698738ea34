/*
 * Extends the generic view editor with an Advanced tab. That tab holds a check-option box, a
 * cascaded/local radio pair and a SQL security control. LoadToControls binds the security control
 * to the view and makes it read-only when the connection does not report
 * "SupportsViewDefinerClause". It also mirrors CheckOption and Cascaded into the controls. The
 * handlers write those flags back and call OnDbObjectChanged unless loading is set. AddColumn
 * turns each ColumnInfo into a MySqlColumn owned by the view. BeforeApplyChanges requires a
 * database before the base validation runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Resources;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.UI;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Editors;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Utils.MySql;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Controls.Dialogs;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlViewEditor : DbViewEditor
	{
		private IContainer components = null;
		private Crownwood.DotNetMagic.Controls.TabPage tpAdvanced;
		private System.Windows.Forms.GroupBox gbOptions;
		private System.Windows.Forms.CheckBox chkCheckOption;
		private System.Windows.Forms.RadioButton rbCascaded;
		private System.Windows.Forms.RadioButton rbLocal;
		private MySqlSqlSecurityControl sqlSecurityControl;

		public MySqlViewEditor()
		{
			InitializeComponent();
			ApplyLanguage();

			// Gives the security control a reference back to this editor.
			sqlSecurityControl.Editor = this;
			allowEditAliases = false;

			// InitializeComponent has already added tpAdvanced, so the base class's columns page
			// is appended after it.
			tabControl.TabPages.Add(tpColumns);

			tpGeneral.Tag = HelpKeywords.ViewEditorGeneral;
			// The help keyword reaches the query editor only when it implements ITextEditor.
			if (edQueryText is ITextEditor) ((ITextEditor)edQueryText).HelpKeyword = this.HelpKeyword;

			// Replaces the designer's image index with one from the shared image repository.
			tpAdvanced.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
			tpAdvanced.Tag = HelpKeywords.ViewEditorAdvanced;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Utility Properties

		private MySqlView LocalView
		{
			get { return (MySqlView)localObject; }
		}

		#endregion

		protected override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);

			// Throws InvalidCastException if the local object does not implement
			// IMySqlSequrityContext.
			sqlSecurityControl.SequrityContext = (IMySqlSequrityContext)LocalObject;
			sqlSecurityControl.ReadOnly = !LocalObject.ConnectionSupport.IsSupported(
				"SupportsViewDefinerClause");

			chkCheckOption.Checked = LocalView.CheckOption;
			rbCascaded.Enabled = chkCheckOption.Checked;
			rbLocal.Enabled = rbCascaded.Enabled;

			// With the check option on, Cascaded picks the radio. Otherwise the display falls back
			// to Cascaded and both radios stay disabled.
			if (chkCheckOption.Checked)
			{
				rbCascaded.Checked = LocalView.Cascaded;
				if (!rbCascaded.Checked)
					rbLocal.Checked = true;
			}
			else
			{
				rbCascaded.Checked = true;
				rbLocal.Checked = false;
			}
		}

		protected override void BeforeApplyChanges()
		{
			// The owner is checked before the base validation, and the General tab is selected
			// first so the focused combo is visible.
			if (cbOwner.Text == "")
			{
				tabControl.SelectedTab = tpGeneral;
				cbOwner.Focus();
				throw new DbToolsException(ErrorsRes.DbTableEditor_EmptyDatabase);
			}
			base.BeforeApplyChanges();
		}

		protected override void AfterApplyChanges()
		{
			base.AfterApplyChanges();
		}

		protected override void AddColumn(ColumnInfo columnInfo)
		{
			MySqlColumn newColumn = new MySqlColumn(columnInfo.Name, LocalView);
			// The MySQL type name is resolved from both the reported type name and the provider
			// type code.
			newColumn.DataType.Name = MySqlColumnType.GetTypeName(columnInfo.TypeName, columnInfo.ProviderType);
			newColumn.Length = columnInfo.Size;
			newColumn.Scale = columnInfo.Scale;
			newColumn.Precision = columnInfo.Precision;
			newColumn.IsPrimary = columnInfo.IsKey;
			newColumn.IsUnique = columnInfo.IsUnique;
			newColumn.Nullable = columnInfo.Nullable;
			LocalView.Columns.Add(newColumn);
		}

		#region Event Handlers

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (gbOptions != null)
			{
				// About 61.8% of the editor width, less the group's left offset, with a floor of
				// 400. Width 1000 gives (int)(381.68 × 1.62) = 618, minus 8 = 610. Width 600 gives
				// 370 − 8 = 362, which is raised to 400.
				int newWidth = (int)((Width / 2.62) * 1.62) - gbOptions.Left;
				gbOptions.Width = sqlSecurityControl.Width = (newWidth < 400) ? 400 : newWidth;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// 400 − 8 − 16 = 376, so the check box fits inside the 400-pixel minimum group width.
			chkCheckOption.Width = 400 - gbOptions.Left - 16;
		}

		/// <summary>
		/// Both radios share this handler, so switching fires it twice. Each call reads
		/// rbCascaded.Checked, so the final value is the same either way.
		/// </summary>
		private void rbLocal_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!loading)
			{
				LocalView.Cascaded = rbCascaded.Checked;
				this.OnDbObjectChanged();
			}
		}

		private void tpGeneral_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
		}

		private void chkCheckOption_CheckedChanged(object sender, System.EventArgs e)
		{
			// Enablement is updated even while loading, so LoadToControls setting Checked also
			// updates the radios.
			rbCascaded.Enabled = chkCheckOption.Checked;
			rbLocal.Enabled = rbCascaded.Enabled;

			if(!loading)
			{
				LocalView.CheckOption = chkCheckOption.Checked;
				// Turning the check option off forces Cascaded to false in the model, while the
				// radios keep their displayed state.
				if(LocalView.CheckOption)
					LocalView.Cascaded = rbCascaded.Checked;
				else
					LocalView.Cascaded = false;
				this.OnDbObjectChanged();
			}
		}

		#endregion

		#region Windows Forms Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new System.Resources.ResourceManager(typeof(MySqlViewEditor));
			this.tpAdvanced = new Crownwood.DotNetMagic.Controls.TabPage();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.chkCheckOption = new System.Windows.Forms.CheckBox();
			this.rbCascaded = new System.Windows.Forms.RadioButton();
			this.rbLocal = new System.Windows.Forms.RadioButton();
			this.sqlSecurityControl = new JallaRel.DbTools.DbObjects.MySql.MySqlSqlSecurityControl();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpAdvanced.SuspendLayout();
			this.gbOptions.SuspendLayout();
			this.SuspendLayout();
			//
			// tabControl
			//
			this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
																					  this.tpAdvanced});
			this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tpGeneral_SelectionChanged);
			//
			// lbName
			//
			this.lbName.Size = new System.Drawing.Size(38, 13);
			//
			// edName
			//
			this.edName.Size = new System.Drawing.Size(167, 20);
			//
			// lbOwner
			//
			this.lbOwner.Size = new System.Drawing.Size(41, 13);
			//
			// tpAdvanced
			//
			this.tpAdvanced.Controls.AddRange(new System.Windows.Forms.Control[] {
																			this.gbOptions,
																			this.sqlSecurityControl});
			this.tpAdvanced.AutoScroll = true;
			this.tpAdvanced.ImageIndex = 2;
			this.tpAdvanced.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Location = new System.Drawing.Point(0, 30);
			this.tpAdvanced.Name = "tpAdvanced";
			this.tpAdvanced.SelectBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Selected = false;
			this.tpAdvanced.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.SelectTextColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Size = new System.Drawing.Size(400, 266);
			this.tpAdvanced.TabIndex = 6;
			//
			// gbOptions
			//
			this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chkCheckOption,
																					this.rbCascaded,
																					this.rbLocal});
			this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbOptions.Location = new System.Drawing.Point(8, 8);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(150, 112);
			this.gbOptions.TabIndex = 7;
			this.gbOptions.TabStop = false;
			//
			// chkCheckOption
			//
			this.chkCheckOption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCheckOption.Location = new System.Drawing.Point(16, 16);
			this.chkCheckOption.Name = "chkCheckOption";
			this.chkCheckOption.Size = new System.Drawing.Size(148, 24);
			this.chkCheckOption.TabIndex = 0;
			this.chkCheckOption.CheckedChanged += new System.EventHandler(this.chkCheckOption_CheckedChanged);
			//
			// rbCascaded
			//
			this.rbCascaded.Checked = true;
			this.rbCascaded.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbCascaded.Location = new System.Drawing.Point(32, 40);
			this.rbCascaded.Name = "rbCascaded";
			this.rbCascaded.Size = new System.Drawing.Size(120, 24);
			this.rbCascaded.TabIndex = 1;
			this.rbCascaded.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
			//
			// rbLocal
			//
			this.rbLocal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbLocal.Location = new System.Drawing.Point(32, 64);
			this.rbLocal.Name = "rbLocal";
			this.rbLocal.Size = new System.Drawing.Size(120, 24);
			this.rbLocal.TabIndex = 2;
			this.rbLocal.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
			//
			// sqlSecurityControl
			//
			this.sqlSecurityControl.Location = new System.Drawing.Point(8, 132);
			this.sqlSecurityControl.Name = "sqlSecurityControl";
			this.Controls.Add(this.tabControl);
			this.Name = "MySqlViewEditor";
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpAdvanced.ResumeLayout(false);
			this.gbOptions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Initializing

		private void ApplyLanguage()
		{
			tpAdvanced.Title = MySqlObjectEditorsRes.MySqlViewEditor_tpAdvancedTitle;
			gbOptions.Text = MySqlObjectEditorsRes.MySqlViewEditor_gbOptionsText;
			chkCheckOption.Text = MySqlObjectEditorsRes.MySqlViewEditor_chkCheckOptionText;
			rbCascaded.Text = MySqlObjectEditorsRes.MySqlViewEditor_rbCascadedText;
			rbLocal.Text = MySqlObjectEditorsRes.MySqlViewEditor_rbLocalText;
		}

		#endregion
	}
}
