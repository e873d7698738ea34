/*
 * A property page that edits two option groups at once: the text-view mode and three SQL log flags
 * from "Document", and the event-time flag from "Common". LoadToControls opens both groups,
 * ApplyChanges writes the check boxes back and finishes both with true, and DiscardChanges
 * finishes both with false, so each group opened on load is closed on either path.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools;
using JallaRel.DbTools;

namespace Devart.SytaTor
{
    public class EnvOutputOptions : BaseOptionsControl
    {
        private System.Windows.Forms.Label lbSettings;
        private Devart.SytaTor.LineControl lbSettingsPan;
        private System.Windows.Forms.CheckBox chkShowEventTime;
        private System.Windows.Forms.CheckBox chkTextDataView;
        private System.Windows.Forms.Label lbSqlLog;
        private Devart.SytaTor.LineControl lbSqlLogPan;
        private System.Windows.Forms.CheckBox chkSchemaObjects;
        private System.Windows.Forms.CheckBox chkSqlDocument;
        private System.Windows.Forms.CheckBox chkInternalOperations;

        private DocumentOptionGroup documentGroup = null;
        /// <summary>
        /// Both group fields are set only by LoadToControls, which must run before ApplyChanges
        /// uses them.
        /// </summary>
        private CommonOptionGroup commonGroup = null;

        private System.ComponentModel.IContainer components = null;

        public EnvOutputOptions()
        {
            InitializeComponent();
            SetCaptions();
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

        public override string HelpKeyword
        {
            get { return CommonHelpKeywords.OptionsEnvironmentOutput; }
        }

        public override void LoadToControls()
        {
            documentGroup = (DocumentOptionGroup)ServiceManager.Options.StartEditGroup("Document");
            // Two groups are opened here, so each exit path below finishes both names, "Document"
            // first and then "Common".
            commonGroup = (CommonOptionGroup)ServiceManager.Options.StartEditGroup("Common");

            chkTextDataView.Checked = documentGroup.TextDataViewMode;
            chkShowEventTime.Checked = commonGroup.ShowEventTime;
            chkSchemaObjects.Checked = documentGroup.SqlLogSchemaObjectEditor;
            chkSqlDocument.Checked = documentGroup.SqlLogSqlDocument;
            chkInternalOperations.Checked = documentGroup.SqlLogInternalOperation;
        }

        public override void ApplyChanges()
        {
            documentGroup.TextDataViewMode = chkTextDataView.Checked;
            commonGroup.ShowEventTime = chkShowEventTime.Checked;
            documentGroup.SqlLogSchemaObjectEditor = chkSchemaObjects.Checked;
            documentGroup.SqlLogSqlDocument = chkSqlDocument.Checked;
            documentGroup.SqlLogInternalOperation = chkInternalOperations.Checked;

            // Finished in the same order they were opened in LoadToControls.
            ServiceManager.Options.FinishEditGroup("Document", true);
            ServiceManager.Options.FinishEditGroup("Common", true);
        }

        /// <summary>
        /// Mirrors ApplyChanges without writing values: the base handler runs first, then both
        /// edits are closed with false.
        /// </summary>
        public override void DiscardChanges()
        {
            base.DiscardChanges();

            ServiceManager.Options.FinishEditGroup("Document", false);
            ServiceManager.Options.FinishEditGroup("Common", false);
        }

        /// <summary>
        /// Controls sit at fixed pixel positions; the text-view box is placed above the event-time
        /// box, and the SQL log boxes follow under their own label and line at y 78 and 84.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSettings = new System.Windows.Forms.Label();
            this.lbSettingsPan = new Devart.SytaTor.LineControl();
            this.chkShowEventTime = new System.Windows.Forms.CheckBox();
            this.chkTextDataView = new System.Windows.Forms.CheckBox();
            this.lbSqlLog = new System.Windows.Forms.Label();
            this.lbSqlLogPan = new Devart.SytaTor.LineControl();
            this.chkSchemaObjects = new System.Windows.Forms.CheckBox();
            this.chkSqlDocument = new System.Windows.Forms.CheckBox();
            this.chkInternalOperations = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            this.lbSettings.AutoSize = true;
            this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbSettings.Location = new System.Drawing.Point(8, 0);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(45, 16);
            this.lbSettings.TabIndex = 0;
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.chkShowEventTime.AutoSize = true;
            this.chkShowEventTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowEventTime.Location = new System.Drawing.Point(16, 45);
            this.chkShowEventTime.Name = "chkShowEventTime";
            this.chkShowEventTime.TabIndex = 3;
            this.chkTextDataView.AutoSize = true;
            this.chkTextDataView.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkTextDataView.Location = new System.Drawing.Point(16, 24);
            this.chkTextDataView.Name = "chkTextDataView";
            this.chkTextDataView.TabIndex = 2;
            this.lbSqlLog.AutoSize = true;
            this.lbSqlLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbSqlLog.Location = new System.Drawing.Point(8, 78);
            this.lbSqlLog.Name = "lbSqlLog";
            this.lbSqlLog.Size = new System.Drawing.Size(45, 16);
            this.lbSqlLog.TabIndex = 4;
            this.lbSqlLogPan.Location = new System.Drawing.Point(52, 84);
            this.lbSqlLogPan.Name = "lbSqlLogPan";
            this.lbSqlLogPan.Size = new System.Drawing.Size(352, 2);
            this.chkSchemaObjects.AutoSize = true;
            this.chkSchemaObjects.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSchemaObjects.Location = new System.Drawing.Point(16, 102);
            this.chkSchemaObjects.Name = "chkSchemaObjects";
            this.chkSchemaObjects.TabIndex = 6;
            this.chkSqlDocument.AutoSize = true;
            this.chkSqlDocument.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSqlDocument.Location = new System.Drawing.Point(16, 123);
            this.chkSqlDocument.Name = "chkSqlDocument";
            this.chkSqlDocument.TabIndex = 7;
            this.chkInternalOperations.AutoSize = true;
            this.chkInternalOperations.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkInternalOperations.Location = new System.Drawing.Point(16, 144);
            this.chkInternalOperations.Name = "chkInternalOperations";
            this.chkInternalOperations.TabIndex = 8;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.chkShowEventTime,
                this.chkTextDataView,
                this.lbSettings,
                this.lbSettingsPan,
                this.lbSqlLog,
				this.lbSqlLogPan,
                this.chkSchemaObjects,
                this.chkSqlDocument,
                this.chkInternalOperations,
            });
            this.Name = "EnvOutputOptions";
            this.ResumeLayout(false);
        }

        private void SetCaptions()
        {
            lbSqlLog.Text = OptionsRes.EnvOutputOptions_lbSqlLogText;
            chkSchemaObjects.Text = OptionsRes.EnvOutputOptions_chkSchemaObjectsText;
            chkSqlDocument.Text = OptionsRes.EnvOutputOptions_chkSqlDocumentText;
            chkInternalOperations.Text = OptionsRes.EnvOutputOptions_chkInternalOperationsText;
            chkShowEventTime.Text = OptionsRes.EnvOutputOptions_chkShowEventTimeText;
            chkTextDataView.Text = OptionsRes.EnvOutputOptions_chkTextDataViewText;
            lbSettings.Text = OptionsRes.EnvOutputOptions_lbSettingsText;
        }
    }
}
