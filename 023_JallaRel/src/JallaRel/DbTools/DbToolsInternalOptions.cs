/*
 * Provides an options page with one checkbox that loads and saves the boolean "DynamicHelpEnabled"
 * setting through ServiceManager.Options. It also declares an attribute that attaches a property
 * name to a property.
 */
using System;
using JallaRel.DbTools.Utils;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
    public class EnvHelpOptions : BaseOptionsControl
    {
        private CheckBox? cbDynamicHelpEnabled;
        protected Label? lbSettings;
        protected Label? lbSettingsPan;
        private IContainer? components;

        private void InitializeComponent()
        {
            lbSettings = new Label();
            cbDynamicHelpEnabled = new CheckBox();
            lbSettingsPan = new Label();
            SuspendLayout();
            // 
            // lbSettings
            // 
            lbSettings!.AutoSize = true;
            lbSettings.Location = new System.Drawing.Point(8, 0);
            lbSettings.Name = "lbSettings";
            lbSettings.Size = new System.Drawing.Size(45, 16);
            lbSettings.TabIndex = 0;
            // 
            // lbSettingsPan
            // 
            lbSettingsPan!.BorderStyle = BorderStyle.Fixed3D;
            lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            lbSettingsPan.Name = "lbSettingsPan";
            lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            lbSettingsPan.TabIndex = 2;
            // 
            // cbDynamicHelpEnabled
            // 
            cbDynamicHelpEnabled!.FlatStyle = FlatStyle.System;
            cbDynamicHelpEnabled.Location = new System.Drawing.Point(16, 16);
            cbDynamicHelpEnabled.Name = "cbDynamicHelpEnabled";
            cbDynamicHelpEnabled.Size = new System.Drawing.Size(300, 24);
            cbDynamicHelpEnabled.TabIndex = 1;
            // 
            // EnvHelpOptions
            // 
            Controls.AddRange(new System.Windows.Forms.Control[] {
			cbDynamicHelpEnabled,
            lbSettings,
            lbSettingsPan});
            Name = "EnvHelpOptions";
            Size = new System.Drawing.Size(428, 307);
            ResumeLayout(false);

        }

        public EnvHelpOptions()
        {
            InitializeComponent();

            InitAmbientProperties();

            // Fields of BaseOptionsControl set for this page: the page id comes from ConfigRes and
            // the position is 1.
            id = ConfigRes.OptionPageDynamicHelp;
            position = 1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitAmbientProperties()
        {
            cbDynamicHelpEnabled!.Text = OptionsRes.EnvHelpOptions_cbDynamicHelpEnabledText;
            lbSettings!.Text = OptionsRes.EnvHelpOptions_lbSettingsText;
        }

        /// <summary>
        /// Unboxes the stored value, so a missing or non-bool "DynamicHelpEnabled" entry throws
        /// here.
        /// </summary>
        public override void LoadToControls()
        {
            cbDynamicHelpEnabled!.Checked = (bool)ServiceManager.Options!.GetValue("DynamicHelpEnabled")!;
        }

        /// <summary>
        /// Saves the checkbox state back under the same key that LoadToControls reads.
        /// </summary>
        public override void ApplyChanges()
        {
            ServiceManager.Options!.SetValue("DynamicHelpEnabled", cbDynamicHelpEnabled!.Checked);
        }
    } // class EnvHelpOptions

    /// <summary>
    /// Only valid on properties, at most once each, and not inherited. The constructor argument is
    /// returned unchanged by PropertyName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class MergablePropertyAttribute : Attribute
    {
        string? propertyName;

        public MergablePropertyAttribute(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public string PropertyName
        {
            get
            {
                return propertyName!;
            }
        }
    }
}
