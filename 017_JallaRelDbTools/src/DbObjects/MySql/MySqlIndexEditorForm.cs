/*
 * Extends the generic index editor with a MySQL index type chosen by radio buttons and a key
 * prefix length for each selected column. Each button's Tag holds the type string that is written
 * to LocalIndex.Type. LoadToControls checks the button for the stored type and enables FULLTEXT
 * only for MYISAM tables, and HASH only for MEMORY or HEAP tables on a server version number of
 * 50000 or more. Choosing a column in the selection list shows its key length, and leaving the
 * spin editor stores it. FULLTEXT and Unique exclude each other.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

#pragma warning disable 1591

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlIndexEditorForm : DbIndexEditorForm
	{
		Label lbLength;
		RadioButton rbFullText;
		RadioButton rbBTree;
		RadioButton rbHash;
		Label lbIndexType;
		SpinEdit udLength;
		Container components = null;

		public MySqlIndexEditorForm() : base()
		{
			InitializeComponent();
			LoadLanguageResources();

			HelpKeyword = HelpKeywords.IndexEditor;
			supportEmptyName = true;
			// Hooks the base column picker's selection list so the length editor follows the
			// highlighted column.
			icColumns.lbxSelection.SelectedIndexChanged += new System.EventHandler(this.LBSelection_SelectedIndexChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		MySqlIndex LocalIndex
		{
			get { return (MySqlIndex) this.LocalObject; }
		}
	
		protected override void LoadToControls()
		{
			base.LoadToControls();

			// A type matching no case leaves rbBTree checked as set in InitializeComponent,
			// without writing BTREE back to the index.
			switch (LocalIndex.Type)
			{
				case "FULLTEXT": 
					// Checking FULLTEXT here raises rbIndexType_CheckedChanged, which also
					// unchecks chkUnique.
					rbFullText.Checked = true; 
					break;
				case "BTREE":	
					rbBTree.Checked = true;
					break;
				case "HASH" :	
					rbHash.Checked = true;
					break;
			}

			string tableType = ((MySqlTable) LocalIndex.OwnerObject).TableType;
			
			rbFullText.Enabled = (tableType == "MYISAM");
			rbHash.Enabled = LocalIndex.ConnectionSupport.ServerVersionNumber >= 50000 && (tableType == "MEMORY" || tableType == "HEAP");
		}

		protected override void UpdateControls()
		{
			// Highlights the last selected column when none is highlighted; the resulting
			// selection event loads that column's key length.
			if (this.icColumns.lbxSelection.Items.Count > 0 && this.icColumns.lbxSelection.SelectedIndex == -1)
				icColumns.lbxSelection.SelectedIndex = this.icColumns.lbxSelection.Items.Count - 1;

			base.UpdateControls();
		}

		protected override bool ConfirmApplyChanges()
		{
			// The first column whose type is not CHAR, VARCHAR or TEXT shows a warning and stops
			// the apply, and base checks are skipped.
			if (LocalIndex.Type == "FULLTEXT")
				foreach (DbColumn column in LocalIndex.Columns)
				{
					string dataType = (string) column.DataType;
					if (dataType != "CHAR" && dataType != "VARCHAR" && dataType != "TEXT")
					{
						ServiceManager.Messages.ShowWarning(this, string.Format(JallaRel.DbTools.MySql.MySqlSR.FulltextIndexColumnError, column.Name));
						return false;
					}
				}

			return base.ConfirmApplyChanges();
		}

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(MySqlIndexEditorForm));
			this.lbLength = new System.Windows.Forms.Label();
			this.udLength = new DevExpress.XtraEditors.SpinEdit();
			this.rbFullText = new System.Windows.Forms.RadioButton();
			this.rbBTree = new System.Windows.Forms.RadioButton();
			this.rbHash = new System.Windows.Forms.RadioButton();
			this.lbIndexType = new System.Windows.Forms.Label();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.lbIndexType,
                                                                                    this.udLength,
                                                                                    this.lbLength,
                                                                                    this.rbHash,
                                                                                    this.rbBTree,
                                                                                    this.rbFullText});
			this.tpGeneral.AutoScroll = true;
			// 
			// chkUnique
			// 
			this.chkUnique.Location = new System.Drawing.Point(8, 224);
			this.chkUnique.TabIndex = 10;
			this.chkUnique.Visible = true;
			this.chkUnique.CheckedChanged += new System.EventHandler(this.chkUnique_CheckedChanged);
			// 
			// lbLength
			// 
			this.lbLength.AutoSize = true;
			this.lbLength.Enabled = false;
			this.lbLength.Location = new System.Drawing.Point(8, 175);
			this.lbLength.Name = "lbLength";
			this.lbLength.Size = new System.Drawing.Size(64, 14);
			this.lbLength.TabIndex = 8;
			// 
			// udLength
			// 
			this.udLength.Enabled = false;
			this.udLength.Location = new System.Drawing.Point(8, 191);
			this.udLength.EditValue = new decimal(0);
			this.udLength.Name = "udLength";
			this.udLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
			this.udLength.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.udLength.Properties.Mask.EditMask = @"\d{1,4}";
			this.udLength.Properties.IsFloatValue = false;
			this.udLength.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udLength.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udLength.Properties.MaxValue = new decimal(256);
			this.udLength.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.udLength.Size = new System.Drawing.Size(146, 21);
			this.udLength.TabIndex = 9;
			this.udLength.Leave += new System.EventHandler(this.udLength_Leave);
			// 
			// rbFullText
			// 
			this.rbFullText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbFullText.Location = new System.Drawing.Point(200, 195);
			this.rbFullText.Name = "rbFullText";
			this.rbFullText.Size = new System.Drawing.Size(140, 16);
			this.rbFullText.TabIndex = 12;
			this.rbFullText.Tag = "FULLTEXT";
			this.rbFullText.CheckedChanged += new System.EventHandler(this.rbIndexType_CheckedChanged);
			// 
			// rbBTree
			// 
			this.rbBTree.Checked = true;
			this.rbBTree.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbBTree.Location = new System.Drawing.Point(200, 215);
			this.rbBTree.Name = "rbBTree";
			this.rbBTree.Size = new System.Drawing.Size(140, 16);
			this.rbBTree.TabIndex = 13;
			this.rbBTree.TabStop = true;
			this.rbBTree.Tag = "BTREE";
			this.rbBTree.CheckedChanged += new System.EventHandler(this.rbIndexType_CheckedChanged);
			// 
			// rbHash
			// 
			this.rbHash.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbHash.Location = new System.Drawing.Point(200, 235);
			this.rbHash.Name = "rbHash";
			this.rbHash.Size = new System.Drawing.Size(130, 16);
			this.rbHash.TabIndex = 14;
			this.rbHash.Tag = "HASH";
			this.rbHash.CheckedChanged += new System.EventHandler(this.rbIndexType_CheckedChanged);
			// 
			// lbIndexType
			// 
			this.lbIndexType.AutoSize = true;
			this.lbIndexType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbIndexType.Location = new System.Drawing.Point(192, 175);
			this.lbIndexType.Name = "lbIndexType";
			this.lbIndexType.Size = new System.Drawing.Size(65, 14);
			this.lbIndexType.TabIndex = 11;
			// 
			// MySqlIndexEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(346, 295);
			this.Name = "MySqlIndexEditorForm";
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		void LoadLanguageResources()
		{
			lbLength.Text = MySqlObjectEditorsRes.MySqlIndexEditorForm_lbLengthText;
			rbFullText.Text = MySqlObjectEditorsRes.MySqlIndexEditorForm_rbFullTextText;
			rbBTree.Text = MySqlObjectEditorsRes.MySqlIndexEditorForm_rbBTreeText;
			rbHash.Text = MySqlObjectEditorsRes.MySqlIndexEditorForm_rbHashText;
			lbIndexType.Text = MySqlObjectEditorsRes.MySqlIndexEditorForm_lbIndexTypeText;
		}
		
		private void LBSelection_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (icColumns.lbxSelection.SelectedIndex != -1)
			{
				string column = (string) icColumns.lbxSelection.Items[icColumns.lbxSelection.SelectedIndex];
				DbColumnType dataType = ((MySqlTable) LocalIndex.OwnerObject).Columns[column].DataType;
				// Only blob and string columns take a prefix length; for other types the editor
				// still shows the stored value but stays disabled.
				lbLength.Enabled = dataType.IsBlob || dataType.IsString;
				udLength.Value = (decimal) LocalIndex.GetKeyLength(column);
				udLength.Enabled = lbLength.Enabled;
			}
			else
			{
				lbLength.Enabled = false;
				udLength.Enabled = false;
				udLength.Value = 0;
			}
		}

		private void udLength_Leave(object sender, System.EventArgs e)
		{
			// The length is committed only when focus leaves the spin editor, not on each change.
			if (icColumns.lbxSelection.SelectedIndex != -1)
				LocalIndex.SetKeyLength((string) icColumns.lbxSelection.Items[icColumns.lbxSelection.SelectedIndex], (int) udLength.Value);
		}

		private void rbIndexType_CheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton rb = (RadioButton) sender;
			// Both the button being cleared and the one being set raise this event; only the
			// checked one updates the type.
			if (rb.Checked)
			{
				LocalIndex.Type = (string) rb.Tag;

                if (ReferenceEquals(rb, rbFullText))
                    chkUnique.Checked = false;

				icColumns.UpdateAvailableColumns();
			}
		}

        private void chkUnique_CheckedChanged(object sender, System.EventArgs e)
        {
            // Turning on Unique while FULLTEXT is chosen switches to BTREE, which through
            // rbIndexType_CheckedChanged sets the type to "BTREE".
            if (this.chkUnique.Checked && this.rbFullText.Checked)
                this.rbBTree.Checked = true;
        }
	}
}
