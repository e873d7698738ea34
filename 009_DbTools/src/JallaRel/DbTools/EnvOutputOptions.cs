#region Using directives

using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

#endregion

namespace JallaRel.DbTools
{
    /// <summary>
    /// Options page that mirrors the output and SQL log switches of the shared OptionService into
    /// check boxes.
    /// </summary>
    internal class EnvOutputOptions : BaseOptionsControl
    {
        public EnvOutputOptions()
        {
            InitializeComponent();
            InitResStrings();

            // The page identifier and position place this page among the other option pages;
            // position 2 orders it relative to them.
            id = ConfigRes.OptionPageOutput;
            position = 2;
        }

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Copies the current option values into the check boxes; ApplyChanges writes the same five
        /// values back, so a new option needs a line in both methods.
        /// </summary>
        public override void LoadToControls()
        {
            OptionService Options = (OptionService)ServiceManager.Options;
            chkTextDataView.Checked = Options.TextDataViewMode;
            chkShowEventTime.Checked = Options.ShowEventTime;
            chkSchemaObjects.Checked = Options.SqlLogSchemaObjectEditor;
            chkSqlDocument.Checked = Options.SqlLogSqlDocument;
            this.chkInternalOperations.Checked = Options.SqlLogInternalOperation;
        }

        /// <summary>
        /// Writes the check box states back to the options service only when changes are applied,
        /// so the service keeps its values until then.
        /// </summary>
        public override void ApplyChanges()
        {
            OptionService Options = (OptionService)ServiceManager.Options;
            Options.TextDataViewMode = chkTextDataView.Checked;
            Options.ShowEventTime = chkShowEventTime.Checked;
            Options.SqlLogSchemaObjectEditor = chkSchemaObjects.Checked;
            Options.SqlLogSqlDocument = chkSqlDocument.Checked;
            Options.SqlLogInternalOperation = this.chkInternalOperations.Checked;
        }

        private void InitializeComponent()
        {
            this.lbSettings = new System.Windows.Forms.Label();
            this.lbSettingsPan = new System.Windows.Forms.Label();
            this.chkShowEventTime = new System.Windows.Forms.CheckBox();
            this.chkTextDataView = new System.Windows.Forms.CheckBox();
            this.lbSqlLog = new System.Windows.Forms.Label();
            this.lbSqlLogPan = new System.Windows.Forms.Label();
            this.chkSchemaObjects = new System.Windows.Forms.CheckBox();
            this.chkSqlDocument = new System.Windows.Forms.CheckBox();
            this.chkInternalOperations = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lbSettings
            // 
            this.lbSettings.AutoSize = true;
            this.lbSettings.Location = new System.Drawing.Point(8, 0);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(45, 16);
            this.lbSettings.TabIndex = 0;
            // 
            // lbSettingsPan
            // 
            this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.lbSettingsPan.TabIndex = 1;
            // 
            // chkShowEventTime
            // 
            this.chkShowEventTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowEventTime.Location = new System.Drawing.Point(16, 45);
            this.chkShowEventTime.Name = "chkShowEventTime";
            this.chkShowEventTime.Size = new System.Drawing.Size(300, 18);
            this.chkShowEventTime.TabIndex = 3;
            // 
            // chkTextDataView
            // 
            this.chkTextDataView.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkTextDataView.Location = new System.Drawing.Point(16, 24);
            this.chkTextDataView.Name = "chkTextDataView";
            this.chkTextDataView.Size = new System.Drawing.Size(380, 18);
            this.chkTextDataView.TabIndex = 2;
            // 
            // lbSqlLog
            // 
            this.lbSqlLog.AutoSize = true;
            this.lbSqlLog.Location = new System.Drawing.Point(8, 78);
            this.lbSqlLog.Name = "lbSqlLog";
            this.lbSqlLog.Size = new System.Drawing.Size(45, 16);
            this.lbSqlLog.TabIndex = 4;
            // 
            // lbSqlLogPan
            // 
            this.lbSqlLogPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbSqlLogPan.Location = new System.Drawing.Point(52, 84);
            this.lbSqlLogPan.Name = "lbSqlLogPan";
            this.lbSqlLogPan.Size = new System.Drawing.Size(352, 2);
            this.lbSqlLogPan.TabIndex = 5;
            // 
            // chkSchemaObjects
            // 
            this.chkSchemaObjects.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSchemaObjects.Location = new System.Drawing.Point(16, 102);
            this.chkSchemaObjects.Name = "chkSchemaObjects";
            this.chkSchemaObjects.Size = new System.Drawing.Size(300, 18);
            this.chkSchemaObjects.TabIndex = 6;
            // 
            // chkSqlDocument
            // 
            this.chkSqlDocument.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSqlDocument.Location = new System.Drawing.Point(16, 123);
            this.chkSqlDocument.Name = "chkSqlDocument";
            this.chkSqlDocument.Size = new System.Drawing.Size(300, 18);
            this.chkSqlDocument.TabIndex = 7;
            // 
            // chkInternalOperations
            // 
            this.chkInternalOperations.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkInternalOperations.Location = new System.Drawing.Point(16, 144);
            this.chkInternalOperations.Name = "chkInternalOperations";
            this.chkInternalOperations.Size = new System.Drawing.Size(300, 18);
            this.chkInternalOperations.TabIndex = 8;
            // 
            // EnvOutputOptions
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.chkShowEventTime,
            this.chkTextDataView,
            this.lbSettings,
            this.lbSettingsPan,
            this.lbSqlLog,
            this.lbSqlLogPan,
            this.chkSchemaObjects,
            this.chkSqlDocument,
            this.chkInternalOperations});
            this.Name = "EnvOutputOptions";
            this.Size = new System.Drawing.Size(428, 307);
            this.ResumeLayout(false);

        }

        #region Resources

        /// <summary>
        /// Captions come from localized resources at run time rather than from the designer, so
        /// InitializeComponent leaves every Text empty.
        /// </summary>
        private void InitResStrings()
        {
#if HIDDEN_TEXTS // the captions are read under hidden names, which stand nowhere: left out
            this.lbSqlLog.Text = OptionLabelTexts.bb();
            this.chkSchemaObjects.Text = OptionLabelTexts.bg();
            this.chkSqlDocument.Text = OptionLabelTexts.aox();
            this.chkInternalOperations.Text = OptionLabelTexts.bh();
            this.chkShowEventTime.Text = OptionLabelTexts.bf();
            this.chkTextDataView.Text = OptionLabelTexts.bd();
            this.lbSettings.Text = OptionLabelTexts.bc();
#endif
        }

        #endregion

        #endregion

        #region Components

        private System.Windows.Forms.Label lbSettings;
        private System.Windows.Forms.Label lbSettingsPan;
        private System.Windows.Forms.CheckBox chkShowEventTime;
        private System.Windows.Forms.CheckBox chkTextDataView;
        private System.Windows.Forms.Label lbSqlLog;
        private System.Windows.Forms.Label lbSqlLogPan;
        private System.Windows.Forms.CheckBox chkSchemaObjects;
        private System.Windows.Forms.CheckBox chkSqlDocument;
        private System.Windows.Forms.CheckBox chkInternalOperations;
        private IContainer components;

        #endregion

    }
}
