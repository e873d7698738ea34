/*
 * Options page for dynamic help with a single check box tied to the "DynamicHelpEnabled" option.
 * LoadToControls copies the stored value into the box, and ApplyChanges writes the box's state
 * back. The constructor builds the controls first, then sets their localized texts, then sets the
 * page id and position 1.
 */
namespace JallaRel.DbTools
{
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
	using JallaRel.DbTools.Utils;

    /// <summary>
    /// Summary description for EnvHelpOptions.
    /// </summary>
    public class EnvHelpOptions : BaseOptionsControl
    {
        protected System.Windows.Forms.Label lbSettings;
        private System.Windows.Forms.CheckBox cbDynamicHelpEnabled;
        protected System.Windows.Forms.Label lbSettingsPan;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public EnvHelpOptions()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Must run after InitializeComponent, because it sets Text on controls that
            // InitializeComponent creates. Called earlier, it would hit null references.
            InitializeAppearance();
			this.id = ConfigRes.OptionPageDynamicHelp;
            position = 1;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer code never assigns components, so here it stays null and only the base
            // disposal runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region BaseOptionsControl implementation

        public override void LoadToControls()
        {
            // The unboxing cast throws if the stored value is missing or is not a bool.
            cbDynamicHelpEnabled.Checked =
            (bool)ServiceManager.Options.GetValue("DynamicHelpEnabled");
        }

        public override void ApplyChanges()
        {
            // Writes the box's state back as a boxed bool under the same key that LoadToControls
            // reads.
            ServiceManager.Options.SetValue("DynamicHelpEnabled", cbDynamicHelpEnabled.Checked);
        }

        #endregion

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSettings = new System.Windows.Forms.Label();
            this.cbDynamicHelpEnabled = new System.Windows.Forms.CheckBox();
            this.lbSettingsPan = new System.Windows.Forms.Label();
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
            this.lbSettingsPan.TabIndex = 2;
            // 
            // cbDynamicHelpEnabled
            // 
            this.cbDynamicHelpEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbDynamicHelpEnabled.Location = new System.Drawing.Point(16, 16);
            this.cbDynamicHelpEnabled.Name = "cbDynamicHelpEnabled";
            this.cbDynamicHelpEnabled.Size = new System.Drawing.Size(300, 24);
            this.cbDynamicHelpEnabled.TabIndex = 1;
            // 
            // EnvHelpOptions
            // 
            this.Controls.Add(this.cbDynamicHelpEnabled);
            this.Controls.Add(this.lbSettings);
            this.Controls.Add(this.lbSettingsPan);
            this.Name = "EnvHelpOptions";
            this.Size = new System.Drawing.Size(428, 307);
            this.ResumeLayout(false);

        }
        #endregion

        private void InitializeAppearance()
        {
            cbDynamicHelpEnabled.Text = OptionsRes.EnvHelpOptions_cbDynamicHelpEnabledText;
            lbSettings.Text = OptionsRes.EnvHelpOptions_lbSettingsText;
        }

    }
}
