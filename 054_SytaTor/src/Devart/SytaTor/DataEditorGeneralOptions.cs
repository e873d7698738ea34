/*
 * A property page that edits the "DataEditor" option group. LoadToControls opens the group for
 * editing and copies its values into check boxes and a page-size text box. ApplyChanges writes
 * them back and finishes the edit with true, and DiscardChanges finishes it with false. The
 * activate-data box is enabled only while the redirect box is checked, kept in step both on load
 * and by a change handler. ValidateControls checks the page-size text that ApplyChanges later
 * parses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
    public class DataEditorGeneralOptions : BaseOptionsControl
    {
        private System.Windows.Forms.Label lbSettings;
        private System.Windows.Forms.CheckBox chkShowDataView;
        private System.Windows.Forms.CheckBox chkRedirectData;
        private System.Windows.Forms.CheckBox chkActivateData;
        private Devart.SytaTor.LineControl lbSettingsPan;
        private System.Windows.Forms.CheckBox chkShowTableDataView;
        private System.Windows.Forms.CheckBox chkBestFitColumns;
        private System.Windows.Forms.CheckBox chkAutoSearchMode;
        private System.Windows.Forms.CheckBox chkCachedMode;
        private System.Windows.Forms.CheckBox chkUsePaginalMode;
        private System.Windows.Forms.TextBox edPageSize;
        private System.Windows.Forms.Label lbPageSize;
        private Devart.SytaTor.LineControl lbDataViewPan;
        private System.Windows.Forms.Label lbDataView;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Null until LoadToControls casts the group returned by StartEditGroup into it, so
        /// LoadToControls has to run before ApplyChanges reads it.
        /// </summary>
        private DataEditorOptionGroup dataEditorGroup = null;

        public DataEditorGeneralOptions()
        {
            InitializeComponent();
            // Captions come from resources and can only be assigned after InitializeComponent has
            // created the controls.
            SetCaptions();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override string HelpKeyword
        {
            get { return CommonHelpKeywords.OptionsDataEditorGeneral; }
        }

        public override void LoadToControls()
        {
            dataEditorGroup = (DataEditorOptionGroup) ServiceManager.Options.StartEditGroup("DataEditor");

            chkShowDataView.Checked = dataEditorGroup.ShowDataView;
            chkShowTableDataView.Checked = dataEditorGroup.ShowTableDataView;
            chkAutoSearchMode.Checked = dataEditorGroup.DefaultAutoSearchMode;
            chkCachedMode.Checked = dataEditorGroup.DefaultCachedUpdates;
            chkRedirectData.Checked = dataEditorGroup.RedirectToDataWindow;
            // Setting Checked raises CheckedChanged only when the value changes, so the enabled
            // state is set here directly for the case where the loaded value equals the box's
            // current state.
            chkActivateData.Enabled = chkRedirectData.Checked;
            chkActivateData.Checked = dataEditorGroup.ActivateDataWindow;
            chkUsePaginalMode.Checked = dataEditorGroup.DefaultPaginalMode;
            edPageSize.Text = Convert.ToString(dataEditorGroup.DefaultPageLength);
            chkBestFitColumns.Checked = dataEditorGroup.BestFitColumns;
        }

        public override void ApplyChanges()
        {
            dataEditorGroup.ShowDataView = chkShowDataView.Checked;
            dataEditorGroup.ShowTableDataView = chkShowTableDataView.Checked;
            dataEditorGroup.DefaultCachedUpdates = chkCachedMode.Checked;
            dataEditorGroup.DefaultAutoSearchMode = chkAutoSearchMode.Checked;
            dataEditorGroup.RedirectToDataWindow = chkRedirectData.Checked;
            // The activate value is stored as shown even while its box is disabled.
            dataEditorGroup.ActivateDataWindow = chkActivateData.Checked;
            dataEditorGroup.DefaultPaginalMode = chkUsePaginalMode.Checked;
            // Parsed with ToInt32 and no catch of its own; ValidateControls checks the same text
            // with ToUInt32.
            dataEditorGroup.DefaultPageLength = Convert.ToInt32(edPageSize.Text);
            dataEditorGroup.BestFitColumns = chkBestFitColumns.Checked;

            ServiceManager.Options.FinishEditGroup("DataEditor", true);
        }

        public override void DiscardChanges()
        {
            base.DiscardChanges();

            ServiceManager.Options.FinishEditGroup("DataEditor", false);
        }

        /// <summary>
        /// Convert.ToUInt32 throws for text such as "abc", "" or "-5", and each of these becomes an
        /// Exception carrying SR.InvalidPageSize, while "0" or "250" pass; the parsed value itself
        /// is discarded.
        /// </summary>
        public override void ValidateControls()
        {
            try
            {
                Convert.ToUInt32(edPageSize.Text);
            }
            catch
            {
                throw new Exception( SR.InvalidPageSize );
            }
        }

        /// <summary>
        /// Controls are placed at fixed pixel positions between SuspendLayout and
        /// ResumeLayout(false); the auto-sized labels start with zero width and grow once
        /// SetCaptions gives them text.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSettings = new System.Windows.Forms.Label();
            this.chkShowDataView = new System.Windows.Forms.CheckBox();
            this.chkRedirectData = new System.Windows.Forms.CheckBox();
            this.chkActivateData = new System.Windows.Forms.CheckBox();
            this.lbSettingsPan = new Devart.SytaTor.LineControl();
            this.chkShowTableDataView = new System.Windows.Forms.CheckBox();
            this.chkBestFitColumns = new System.Windows.Forms.CheckBox();
            this.chkAutoSearchMode = new System.Windows.Forms.CheckBox();
            this.chkCachedMode = new System.Windows.Forms.CheckBox();
            this.chkUsePaginalMode = new System.Windows.Forms.CheckBox();
            this.edPageSize = new System.Windows.Forms.TextBox();
            this.lbPageSize = new System.Windows.Forms.Label();
            this.lbDataViewPan = new Devart.SytaTor.LineControl();
            this.lbDataView = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.lbSettings.AutoSize = true;
            this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbSettings.Location = new System.Drawing.Point(8, 0);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(0, 16);
            this.lbSettings.TabIndex = 2;
            this.chkShowDataView.AutoSize = true;
            this.chkShowDataView.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowDataView.Location = new System.Drawing.Point(16, 24);
            this.chkShowDataView.Name = "chkShowDataView";
            this.chkShowDataView.TabIndex = 3;
            this.chkRedirectData.AutoSize = true;
            this.chkRedirectData.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkRedirectData.Location = new System.Drawing.Point(16, 66);
            this.chkRedirectData.Name = "chkRedirectData";
            this.chkRedirectData.TabIndex = 5;
            this.chkRedirectData.CheckedChanged += new System.EventHandler(chkRedirectData_CheckedChanged);
            this.chkActivateData.AutoSize = true;
            this.chkActivateData.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkActivateData.Location = new System.Drawing.Point(32, 87);
            this.chkActivateData.Name = "chkActivateData";
            this.chkActivateData.TabIndex = 6;
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.chkShowTableDataView.AutoSize = true;
            this.chkShowTableDataView.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowTableDataView.Location = new System.Drawing.Point(16, 45);
            this.chkShowTableDataView.Name = "chkShowTableDataView";
            this.chkShowTableDataView.TabIndex = 4;
            this.chkBestFitColumns.AutoSize = true;
            this.chkBestFitColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkBestFitColumns.Location = new System.Drawing.Point(16, 108);
            this.chkBestFitColumns.Name = "chkBestFitColumns";
            this.chkBestFitColumns.TabIndex = 7;
            this.chkCachedMode.AutoSize = true;
            this.chkCachedMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkCachedMode.Location = new System.Drawing.Point(16, 165);
            this.chkCachedMode.Name = "chkCachedMode";
            this.chkCachedMode.TabIndex = 9;
            this.chkAutoSearchMode.AutoSize = true;
            this.chkAutoSearchMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAutoSearchMode.Location = new System.Drawing.Point(16, 240);
            this.chkAutoSearchMode.Name = "chkAutoSearchMode";
            this.chkAutoSearchMode.TabIndex = 13;
            this.chkUsePaginalMode.AutoSize = true;
            this.chkUsePaginalMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkUsePaginalMode.Location = new System.Drawing.Point(16, 186);
            this.chkUsePaginalMode.Name = "chkUsePaginalMode";
            this.chkUsePaginalMode.TabIndex = 10;
            this.edPageSize.Location = new System.Drawing.Point(144, 213);
            this.edPageSize.Name = "edPageSize";
            this.edPageSize.Size = new System.Drawing.Size(72, 20);
            this.edPageSize.TabIndex = 12;
            this.edPageSize.Text = "";
            this.lbPageSize.AutoSize = true;
            this.lbPageSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbPageSize.Location = new System.Drawing.Point(32, 217);
            this.lbPageSize.Name = "lbPageSize";
            this.lbPageSize.Size = new System.Drawing.Size(0, 16);
            this.lbPageSize.TabIndex = 11;
            this.lbDataViewPan.Location = new System.Drawing.Point(52, 147);
            this.lbDataViewPan.Name = "lbDataViewPan";
            this.lbDataViewPan.Size = new System.Drawing.Size(352, 2);
            this.lbDataView.AutoSize = true;
            this.lbDataView.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbDataView.Location = new System.Drawing.Point(8, 141);
            this.lbDataView.Name = "lbDataView";
            this.lbDataView.Size = new System.Drawing.Size(0, 16);
            this.lbDataView.TabIndex = 22;
            this.Controls.Add(this.lbDataView);
            this.Controls.Add(this.lbDataViewPan);
            this.Controls.Add(this.chkCachedMode);
            this.Controls.Add(this.chkAutoSearchMode);
            this.Controls.Add(this.chkUsePaginalMode);
            this.Controls.Add(this.edPageSize);
            this.Controls.Add(this.lbPageSize);
            this.Controls.Add(this.chkShowTableDataView);
            this.Controls.Add(this.lbSettings);
            this.Controls.Add(this.chkShowDataView);
            this.Controls.Add(this.chkRedirectData);
            this.Controls.Add(this.chkActivateData);
            this.Controls.Add(this.lbSettingsPan);
            this.Controls.Add(this.chkBestFitColumns);
            this.Name = "DataEditorGeneralOptions";
            this.ResumeLayout(false);
        }

        private void SetCaptions()
        {
            lbDataView.Text = OptionsRes.DataEditorGeneralOptions_lbDataViewText;
            chkShowTableDataView.Text = OptionsRes.DataEditorGeneralOptions_chkShowTableDataViewText;
            lbSettings.Text = OptionsRes.DataEditorGeneralOptions_lbSettingsText;
            chkShowDataView.Text = OptionsRes.DataEditorGeneralOptions_chkShowDataViewText;
            chkRedirectData.Text = OptionsRes.DataEditorGeneralOptions_chkRedirectDataText;
            chkActivateData.Text = OptionsRes.DataEditorGeneralOptions_chkActivateDataText;
            chkCachedMode.Text = OptionsRes.DataEditorGeneralOptions_chkCachedModeText;
            chkAutoSearchMode.Text = OptionsRes.DataEditorGeneralOptions_chkAutoSearchModeText;
            chkUsePaginalMode.Text = OptionsRes.DataEditorGeneralOptions_chkUsePaginalModeText;
            lbPageSize.Text = OptionsRes.DataEditorGeneralOptions_lbPageSizeText;
            chkBestFitColumns.Text = OptionsRes.DataEditorGeneralOptions_chkBestFitColumnsText;
        }

        /// <summary>
        /// Unchecking redirect disables the activate box but leaves its Checked value as it was,
        /// and ApplyChanges still saves that value.
        /// </summary>
        private void chkRedirectData_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            chkActivateData.Enabled = chkRedirectData.Checked;
        }
    }
}
