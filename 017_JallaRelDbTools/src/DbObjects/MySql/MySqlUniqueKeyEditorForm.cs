/*
 * Adds a per-column key length to the base unique-key dialog. Selecting a column in icColumns'
 * selection list shows that column's stored length. The spin editor is enabled only when the
 * column's data type is a blob. Leaving the spin editor stores its value for the selected column
 * through SetKeyLength. Primary keys keep their name locked, and OK needs at least one column.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.UI;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlUniqueKeyEditorForm : DbUniqueKeyEditorForm
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lbLength;
		private SpinEdit udLength;

		public MySqlUniqueKeyEditorForm()
		{
			InitializeComponent();
			ApplyLanguage();

			this.HelpKeyword = HelpKeywords.UniqueKeyEditor;
			// Hooked after InitializeComponent, so the selection list and the length controls both
			// exist.
			this.icColumns.lbxSelection.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Utility Properties

		private MySqlUniqueKey LocalConstraint
		{
			get { return (MySqlUniqueKey)localObject; }
		}

		#endregion

		#region Overrides

		protected override void LoadToControls()
		{
			base.LoadToControls();
			edName.Enabled = !LocalConstraint.IsPrimary;
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();
			// This can only turn OK off: the base decides first, then an empty column list
			// overrides it.
			if(btOK.Enabled)
				btOK.Enabled = LocalConstraint.Columns.Count > 0;
		}

		#endregion

		#region Event Handlers

		private void SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (icColumns.lbxSelection.SelectedIndex != -1)
			{
				string name = (string)icColumns.lbxSelection.Items[icColumns.lbxSelection.SelectedIndex];
				// The owner is cast to MySqlTable and the column is looked up by the selected
				// item's text. The label's state then drives the spin editor.
				lbLength.Enabled = ((MySqlTable)this.LocalConstraint.OwnerObject).Columns[name].DataType.IsBlob;
				// The stored length is shown even for non-blob columns, where the editor stays
				// disabled.
				udLength.Value = LocalConstraint.GetKeyLength(name);
				udLength.Enabled = lbLength.Enabled;
			}
			else
			{
				// With nothing selected, the editor is reset to 0 and disabled.
				lbLength.Enabled = false;
				udLength.Enabled = false;
				udLength.Value = 0;
			}
		}

		/// <summary>
		/// The value goes to whichever column is selected when focus leaves. The designer limits it
		/// to whole numbers from 0 to 256.
		/// </summary>
		private void udLength_Leave(object sender, System.EventArgs e)
		{
			if (icColumns.lbxSelection.SelectedIndex != -1)
				LocalConstraint.SetKeyLength((string)(icColumns.lbxSelection.Items[icColumns.lbxSelection.SelectedIndex]),
					(int)udLength.Value);
		}

		#endregion

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lbLength = new System.Windows.Forms.Label();
            this.udLength = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lbLength
            // 
            this.lbLength.AutoSize = true;
            this.lbLength.Enabled = false;
            this.lbLength.Location = new System.Drawing.Point(8, 191);
            this.lbLength.Name = "lbLength";
            this.lbLength.Size = new System.Drawing.Size(64, 14);
            this.lbLength.TabIndex = 8;
            // 
            // udLength
            // 
            this.udLength.Enabled = false;
            this.udLength.Location = new System.Drawing.Point(8, 207);
            this.udLength.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udLength.Name = "udLength";
            this.udLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udLength.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.udLength.Properties.Mask.EditMask = "\\d{1,4}";
            this.udLength.Properties.IsFloatValue = false;
            this.udLength.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.udLength.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.udLength.Properties.MaxValue = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.udLength.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.udLength.Size = new System.Drawing.Size(146, 21);
            this.udLength.TabIndex = 9;
            this.udLength.Leave += new System.EventHandler(this.udLength_Leave);
            // 
            // MySqlUniqueKeyEditorForm
            // 
            this.Controls.Add(this.udLength);
            this.Controls.Add(this.lbLength);
            this.Name = "MySqlUniqueKeyEditorForm";
            ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region Initializing

		private void ApplyLanguage()
		{
			lbLength.Text = MySqlObjectEditorsRes.MySqlUniqueKeyEditorForm_lbLengthText;
		}

		#endregion
	}
}
