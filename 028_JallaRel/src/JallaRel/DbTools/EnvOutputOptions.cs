/*
 * Options-page control with five check boxes, each mirroring one flag of ServiceManager.Options
 * viewed as CodeFormattingOptions. LoadToControls copies the flags into the check boxes, and
 * ApplyChanges copies them back in memory only, so the two methods must stay in step. Captions are
 * not set in the designer code but are filled in afterwards from FormattingLabels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Represents a control object that is used to define options for the process
    /// of data results reading,
    /// display and save results. It is a part
    /// of Environment page in options dialog box.
    /// </summary>
    public class EnvOutputOptions : BaseOptionsControl {

        /// <summary>
        /// lbSettings and lbSqlLog are section captions; lbSettingsPan and lbSqlLogPan are 352-by-2
        /// labels with a 3D border that act as horizontal rules beside them.
        /// </summary>
        private Label lbSettings;
        private Label lbSettingsPan;
        private CheckBox chkShowEventTime;
        private CheckBox chkTextDataView;
        private Label lbSqlLog;
        private Label lbSqlLogPan;
        private CheckBox chkSchemaObjects;
        private CheckBox chkSqlDocument;
        private CheckBox chkInternalOperations;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the EnvOutputOptions class.
        /// </summary>
        public EnvOutputOptions()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it assigns Text to the controls that method
            // creates.
            InitializeAppearance();

            id = ConfigRes.OptionPageOutput;
            position = 2;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        /// <summary>
        /// Loads the options from storage and applies to the controls.
        /// </summary>
        public override void LoadToControls()
        {
            // The cast through object compiles for any declared type of Options but throws
            // InvalidCastException at run time if the object is not a CodeFormattingOptions.
            CodeFormattingOptions options = (CodeFormattingOptions)(object)ServiceManager.Options;
            
            chkTextDataView.Checked = options.TextDataViewMode;
            chkShowEventTime.Checked = options.ShowEventTime;
            chkSchemaObjects.Checked = options.SqlLogSchemaObjectEditor;
            chkSqlDocument.Checked = options.SqlLogSqlDocument;
            chkInternalOperations.Checked = options.SqlLogInternalOperation;

        }

        /// <summary>
        /// Gathers the options from the controls and stores it in memory.
        /// The options are not written to the storage device.
        /// </summary>
        public override void ApplyChanges()
        {
            CodeFormattingOptions options = (CodeFormattingOptions)(object)ServiceManager.Options;
            // Each assignment is the reverse of one in LoadToControls; a new check box needs a
            // line in both methods, or its value is either not shown or not saved.
            options.TextDataViewMode = chkTextDataView.Checked;
            options.ShowEventTime = chkShowEventTime.Checked;
            options.SqlLogSchemaObjectEditor = chkSchemaObjects.Checked;
            options.SqlLogSqlDocument = chkSqlDocument.Checked;
            options.SqlLogInternalOperation = chkInternalOperations.Checked;
        }

        /// <summary>
        /// This method is used to initialize controls and their properties.
        /// </summary>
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

        /// <summary>
        /// The two separator labels get no text; the captions and check-box texts all come from
        /// FormattingLabels.
        /// </summary>
        private void InitializeAppearance()
        {
            lbSqlLog.Text = FormattingLabels.SqlLogSectionCaption();
            chkSchemaObjects.Text = FormattingLabels.SqlLogForSchemaObjects();
            chkSqlDocument.Text = FormattingLabels.SqlLogForSqlDocument();
            chkInternalOperations.Text = FormattingLabels.SqlLogForInternalOperations();
            chkShowEventTime.Text = FormattingLabels.ShowSqlEventTime();
            chkTextDataView.Text = FormattingLabels.TextDataViewMode();
            lbSettings.Text = FormattingLabels.DataSetting();
        }
    }
}
