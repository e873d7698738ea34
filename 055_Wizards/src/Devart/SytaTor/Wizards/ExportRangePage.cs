/*
 * A wizard page for choosing which records to export: all of them, only the selected ones, or a
 * range given by a 1-based start and a count. LoadStateInternal copies the wizard's RangeType and
 * the export instance's start index and count into the radio buttons and spin editors. SaveState
 * writes the choice back to the same places. The browse button picks a file through a save dialog
 * and writes the current export options to it. UpdateUI keeps the two spin editors enabled only
 * while the range option is checked.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Devart.Data.Export;
using DevExpress.XtraEditors;
using Devart.SytaTor;
using JallaRel.DbTools.Utils;

namespace Devart.SytaTor.Wizards
{
  public class ExportRangePage : WizardPage
	{
		private System.Windows.Forms.Label lbStart;
		private System.Windows.Forms.RadioButton btAll;
		private System.Windows.Forms.RadioButton btSelected;
		private System.Windows.Forms.RadioButton btRange;
		private System.Windows.Forms.TextBox edTempFile;
		private System.Windows.Forms.Button btTempFile;
		private System.Windows.Forms.Label lbTemplate;
		private DevExpress.XtraEditors.SpinEdit edSkip;
		private DevExpress.XtraEditors.SpinEdit edCount;
		private System.Windows.Forms.Label lbCount;

		public ExportRangePage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
      InitializeStrings();
		}


    public override void SaveState()
    {
      base.SaveState ();

      DataExportWizard wizard = (DataExportWizard)Wizard;

      if (this.btAll.Checked) 
      {
        wizard.RangeType = RangeType.All;
      }
      else if (this.btSelected.Checked) 
      {
        wizard.RangeType = RangeType.Selected; 
      }
      else if (this.btRange.Checked) 
      {
        wizard.RangeType = RangeType.Range;
        // The editor shows a 1-based start with a minimum of 1, but StartRecordIndex is 0-based,
        // so entering 5 stores 4. Start and count are written only when Range is checked.
        wizard.ExportInstance.StartRecordIndex = (int)this.edSkip.Value - 1;
        wizard.ExportInstance.ExportRecordCount = (int)this.edCount.Value;
      }
      
      // The template path box is emptied on every save.
      this.edTempFile.Text = String.Empty;
    }

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal (reload);

			if (reload) 
			{
				DataExportWizard wizard = (DataExportWizard)Wizard;
        
				// "Selected" can only be chosen when the data source is a DataTable.
				this.btSelected.Enabled = (wizard.DataSource is System.Data.DataTable);

				if (wizard.RangeType == RangeType.All) 
				{
					this.btAll.Checked = true;
				}
				else if (wizard.RangeType == RangeType.Range) 
				{
					this.btRange.Checked = true;
				}
				else if (wizard.RangeType == RangeType.Selected) 
				{
					this.btSelected.Checked = true;
				}

        // A negative stored count is shown as 0, which matches the editor's minimum.
        this.edCount.Value = Math.Max(0, wizard.ExportInstance.ExportRecordCount);
        // Converts back to 1-based for display, so a StartRecordIndex of 0 appears as 1.
        edSkip.Text = (wizard.ExportInstance.StartRecordIndex + 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
				// CheckedChanged fires only when a button's state actually changes, so this direct
				// call makes sure the editors' enabled state matches the checked button after a
				// reload.
				this.UpdateUI(null, EventArgs.Empty);
			}
		}
		
		private bool ChooseTemplateFile(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = StringsRes.DateExportFileFilter;
			saveFileDialog.RestoreDirectory = true;
			saveFileDialog.CheckPathExists = true;

			try
			{
        // If the text names an existing folder, or ends without a file name, the dialog opens in
        // that folder. Otherwise only the file name is prefilled. Path errors are logged and the
        // dialog still opens.
        if (System.IO.Directory.Exists(this.edTempFile.Text) || System.IO.Path.GetFileName(this.edTempFile.Text).Length == 0)
				{
          saveFileDialog.InitialDirectory = this.edTempFile.Text;
				}
				else
				{
          saveFileDialog.FileName = System.IO.Path.GetFileName(this.edTempFile.Text);
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			// Choosing an existing file brings up no overwrite prompt.
			saveFileDialog.OverwritePrompt = false;
			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				this.edTempFile.Text = saveFileDialog.FileName;
				return true;
			}
			
			return false;
		}

		private void UpdateUI(object sender, EventArgs e)
		{			
			this.edSkip.Enabled = this.btRange.Checked;
			this.edCount.Enabled = this.btRange.Checked;			
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbStart = new System.Windows.Forms.Label();
			this.btAll = new System.Windows.Forms.RadioButton();
			this.btSelected = new System.Windows.Forms.RadioButton();
			this.btRange = new System.Windows.Forms.RadioButton();
			this.lbCount = new System.Windows.Forms.Label();
			this.edTempFile = new System.Windows.Forms.TextBox();
			this.btTempFile = new System.Windows.Forms.Button();
			this.lbTemplate = new System.Windows.Forms.Label();
			this.edSkip = new DevExpress.XtraEditors.SpinEdit();
			this.edCount = new DevExpress.XtraEditors.SpinEdit();
			((System.ComponentModel.ISupportInitialize)(this.edSkip.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edCount.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbStart
			// 
			this.lbStart.AutoSize = true;
			this.lbStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStart.Location = new System.Drawing.Point(48, 140);
			this.lbStart.Name = "lbStart";
			this.lbStart.Size = new System.Drawing.Size(59, 14);
			this.lbStart.TabIndex = 3;
			// 
			// btAll
			// 
			this.btAll.Checked = true;
			this.btAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAll.Location = new System.Drawing.Point(24, 24);
			this.btAll.Name = "btAll";
			this.btAll.Size = new System.Drawing.Size(360, 24);
			this.btAll.TabIndex = 0;
			this.btAll.TabStop = true;
			this.btAll.CheckedChanged += new EventHandler(this.UpdateUI);
			// 
			// btSelected
			// 
			this.btSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSelected.Location = new System.Drawing.Point(24, 64);
			this.btSelected.Name = "btSelected";
			this.btSelected.Size = new System.Drawing.Size(360, 24);
			this.btSelected.TabIndex = 1;
			this.btSelected.CheckedChanged += new EventHandler(this.UpdateUI);
			// 
			// btRange
			// 
			this.btRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btRange.Location = new System.Drawing.Point(24, 104);
			this.btRange.Name = "btRange";
			this.btRange.Size = new System.Drawing.Size(360, 24);
			this.btRange.TabIndex = 2;
			this.btRange.CheckedChanged += new EventHandler(this.UpdateUI);
			// 
			// lbCount
			// 
			this.lbCount.Size = new System.Drawing.Size(38, 14);
			this.lbCount.AutoSize = true;
			this.lbCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCount.Location = new System.Drawing.Point(230, 140);
			this.lbCount.Name = "lbCount";
			this.lbCount.TabIndex = 5;
			// 
			// edTempFile
			// 
			this.edTempFile.Location = new System.Drawing.Point(24, 224);
			this.edTempFile.Name = "edTempFile";
			this.edTempFile.Size = new System.Drawing.Size(369, 21);
			this.edTempFile.TabIndex = 8;
			// 
			// btTempFile
			// 
			this.btTempFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btTempFile.Location = new System.Drawing.Point(400, 223);
			this.btTempFile.Name = "btTempFile";
			this.btTempFile.Size = new System.Drawing.Size(75, 23);
			this.btTempFile.TabIndex = 9;
			this.btTempFile.Click += new EventHandler(this.BrowseFile);
			// 
			// lbTemplate
			// 
			this.lbTemplate.AutoSize = true;
			this.lbTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTemplate.Location = new System.Drawing.Point(24, 208);
			this.lbTemplate.Name = "lbTemplate";
			this.lbTemplate.Size = new System.Drawing.Size(186, 14);
			this.lbTemplate.TabIndex = 7;
			// 
			// edSkip
			// 
			this.edSkip.EditValue = new decimal(new int[] {
																											0,
																											0,
																											0,
																											0});
			this.edSkip.Location = new System.Drawing.Point(127, 136);
			this.edSkip.Name = "edSkip";
			this.edSkip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																		 new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edSkip.Properties.IsFloatValue = false;
			this.edSkip.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edSkip.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edSkip.Properties.Mask.EditMask = "N00";
			this.edSkip.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.edSkip.Properties.MinValue = new decimal(new int[] {
																															1,
																															0,
																															0,
																															0});
			this.edSkip.Properties.MaxValue = new decimal(new int[] {
																																0X7FFFFFFF,
																																0,
																																0,
																																0});
			this.edSkip.Size = new System.Drawing.Size(73, 22);
			this.edSkip.TabIndex = 4;
			// 
			// edCount
			// 
			this.edCount.EditValue = new decimal(new int[] {
																											 0,
																											 0,
																											 0,
																											 0});
			this.edCount.Location = new System.Drawing.Point(300, 136);
			this.edCount.Name = "edCount";
			this.edCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																			new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edCount.Properties.IsFloatValue = false;
			this.edCount.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edCount.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edCount.Properties.Mask.EditMask = "N00";
			this.edCount.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.edCount.Properties.MinValue = new decimal(new int[] {
																															 0,
																															 0,
																															 0,
																															 0});
			this.edCount.Properties.MaxValue = new decimal(new int[] {
																																 0X7FFFFFFF,
																																 0,
																																 0,
																																 0});
			this.edCount.Size = new System.Drawing.Size(73, 22);
			this.edCount.TabIndex = 6;
			// 
			// ExportRangePage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.edCount,
			this.edSkip,
			this.edTempFile,
			this.btTempFile,
			this.lbTemplate,
			this.lbCount,
			this.btRange,
			this.btSelected,
			this.btAll,
			this.lbStart});
			this.Name = "ExportRangePage";
			this.Location = new System.Drawing.Point(0, 72);
			this.Size = new System.Drawing.Size(495, 268);
			((System.ComponentModel.ISupportInitialize)(this.edSkip.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edCount.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

    private void InitializeStrings()
    {
      this.lbStart.Text = WizardsRes.ExportRangePage_lbStartText;
      this.btAll.Text = WizardsRes.ExportRangePage_btAllText;
      this.btSelected.Text = WizardsRes.ExportRangePage_btSelectedText;
      this.btRange.Text = WizardsRes.ExportRangePage_btRangeText;
      this.lbCount.Text = WizardsRes.ExportRangePage_lbCountText;
      btTempFile.Text = WizardsRes.ExportRangePage_btTempFileText;
      lbTemplate.Text = WizardsRes.ExportRangePage_lbTemplateText;
    }
    
    /// <summary>
    /// Runs after a file has been chosen and saves the export options to it. An ArgumentException
    /// from saving is shown to the user; other exceptions are not caught here.
    /// </summary>
    void BrowseFile(object sender, System.EventArgs e)
    {
      if (ChooseTemplateFile(sender, e))
      {
        DataExportWizard wizard = (DataExportWizard)Wizard;
        try
        {
          wizard.ExportInstance.SaveOptions(this.edTempFile.Text);
        }
        catch (ArgumentException ex)
        {
          ServiceManager.Messages.ShowError(this, ex);
        }
      }
    }
	}
}
