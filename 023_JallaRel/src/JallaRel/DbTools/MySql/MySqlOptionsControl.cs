/*
 * Options page control for choosing the MySQL provider. The constructor fills a drop-down list
 * with the provider names. LoadToControls selects the stored provider from the MySqlOptions group,
 * and ApplyChanges writes the selection back to that group. OnLoad stretches the separator line to
 * the client width. With large system fonts, both OnLoad and LoadToControls right-align the combo
 * box with that separator.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql {
    /// <summary>
    /// Summary description for MySqlOptionsControl.
    /// </summary>
    internal class MySqlOptionsControl : BaseOptionsControl {
        private System.Windows.Forms.ComboBox cbCurrentProvider;
        private System.Windows.Forms.Label lbCurrentProvider;
        private System.Windows.Forms.Label lbSettings;
        private System.Windows.Forms.Label lbSettingsPan;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public MySqlOptionsControl() {
            /// Required for Windows.Forms Class Composition Designer support
            InitializeComponent();

            id = "MySqlDatabaseProvider";
            cbCurrentProvider.Items.AddRange(MySqlOptionGroup.AdoNetProviders);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Leaves the separator 8 pixels short of the right edge: at the designed width of 296,
            // with its left at 52, it becomes 236 wide.
            lbSettingsPan.Width = ClientRectangle.Right - lbSettingsPan.Left - 8;
            if (WinUtils.SystemHasLargeFonts)
                cbCurrentProvider.Left = lbSettingsPan.Left + lbSettingsPan.Width - cbCurrentProvider.Width;
        }

        public override void LoadToControls() {
            if (WinUtils.SystemHasLargeFonts)
                cbCurrentProvider.Left = lbSettingsPan.Left + lbSettingsPan.Width - cbCurrentProvider.Width;

            MySqlOptionGroup group = (MySqlOptionGroup)ServiceManager.Options.GetOptionGroup("MySqlOptions");
            // A stored name that is not in the list makes IndexOf return -1, which leaves nothing
            // selected.
            cbCurrentProvider.SelectedIndex = cbCurrentProvider.Items.IndexOf(group.CurrentProvider);
        }

        public override void ApplyChanges() {
            MySqlOptionGroup group = (MySqlOptionGroup)ServiceManager.Options.GetOptionGroup("MySqlOptions");

            // With nothing selected, SelectedItem is null, so null is stored.
            group.CurrentProvider = (string)cbCurrentProvider.SelectedItem;
        }

        private void InitializeComponent() {
            this.cbCurrentProvider = new System.Windows.Forms.ComboBox();
            this.lbCurrentProvider = new System.Windows.Forms.Label();
            this.lbSettings = new System.Windows.Forms.Label();
            this.lbSettingsPan = new System.Windows.Forms.Label();
            this.SuspendLayout();

            //
            // cbCurrentProvider
            //
            this.cbCurrentProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCurrentProvider.Location = new System.Drawing.Point(144, 28);
            this.cbCurrentProvider.Name = "cbCurrentProvider";
            this.cbCurrentProvider.Size = new System.Drawing.Size(180, 21);
            this.cbCurrentProvider.TabIndex = 1;


            //
            // lbCurrentProvider
            //
            this.lbCurrentProvider.AutoSize = true;
            this.lbCurrentProvider.Location = new System.Drawing.Point(8, 32);
            this.lbCurrentProvider.Name = "lbCurrentProvider";
            this.lbCurrentProvider.Size = new System.Drawing.Size(136, 13);
            this.lbCurrentProvider.TabIndex = 0;
            this.lbCurrentProvider.Text = "Generate components for:";

            //
            // lbSettings
            //
            this.lbSettings.AutoSize = true;
            this.lbSettings.Location = new System.Drawing.Point(8, 0);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(45, 13);
            this.lbSettings.TabIndex = 2;
            this.lbSettings.Text = "Settings";

            //
            // lbSettingsPan
            //
            this.lbSettingsPan.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.lbSettingsPan.TabIndex = 2;

            // 
            // MySqlOptionsControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.lbSettings,
                                                                          this.cbCurrentProvider,
                                                                          this.lbCurrentProvider,
                                                                          this.lbSettingsPan});
            this.Name = "MySqlOptionsPage";
            this.Size = new System.Drawing.Size(296, 56);
            this.ResumeLayout(false);
        }
    }
}
