/*
 * Lets the user add, remove, rename and choose the active project configuration. The dialog works
 * on a clone of the provider, so Cancel leaves the real configurations untouched. List item i
 * always stands for configurations[i], so every handler must change both in step. The active entry
 * is shown in bold, and the updated flag records whether any edit took place.
 */
using System;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
namespace Devart.SytaTor.Projects {

    public class ConfigurationManagerForm : SizeableDialog {
        private System.Windows.Forms.Button btAdd;
        private System.Windows.Forms.Button btRemove;
        private System.Windows.Forms.Button btRename;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ColumnHeader colConfiguration;
        private System.Windows.Forms.ListView lvConfigurations;
        private IProjectConfigurationProvider configurations;
        /// <summary>
        /// Set by each successful add, remove, rename or activation; EditCfgs combines it with the
        /// dialog result.
        /// </summary>
        private bool updated = false;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.Button btActive;
        private Font boldFont;
        private System.ComponentModel.Container components;

        protected ConfigurationManagerForm(IProjectConfigurationProvider cfgs ) {
            InitializeComponent();
            LocalizeForm();
            this.HelpButton = true;
            boldFont = WinUtils.FontTahomaBold;
            configurations = cfgs;

            // Items are added in provider order, and the active one is found by comparing
            // references with ActiveConfiguration.
            foreach (IProjectConfiguration cfg in configurations) {
                ListViewItem item = lvConfigurations.Items.Add(cfg.Name);
                if (cfg == configurations.ActiveConfiguration)
                    item.Font = boldFont;
            }

            // Nothing is selected yet, so Remove, Rename and Active start disabled and only Add
            // can be used.
            UpdateButtons();

            lvConfigurations.HeaderStyle = ColumnHeaderStyle.None;
            lvConfigurations.View = View.Details;
            lvConfigurations.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            lvConfigurations.Columns[0].Width -= 5;

            lvConfigurations.AfterLabelEdit += new LabelEditEventHandler(lvConfigurations_AfterLabelEdit);
            lvConfigurations.SelectedIndexChanged += new EventHandler(lvConfigurations_SelectedIndexChanged);
            lvConfigurations.KeyDown += new KeyEventHandler(lvConfigurations_KeyDown);

        }

        /// <summary>
        /// Rejects null, empty and any name that contains one of the listed characters; for example
        /// "Release" passes, and "Release.x" fails because of the dot.
        /// </summary>
        public static bool IsNameValid(string name) {
            return !string.IsNullOrEmpty(name) && name.IndexOfAny(new char[] { '#', '%', '&', '*', '|', '\\', ':', '"', '<', '>', '.', '?', '/' }) < 0;
        }

        public static bool EditCfgs(IProjectConfigurationProvider cfgs) {
            // The provider must implement ICloneable, or this cast throws InvalidCastException.
            IProjectConfigurationProvider editCfgs = (IProjectConfigurationProvider)((ICloneable)cfgs).Clone();
            ConfigurationManagerForm frm = new ConfigurationManagerForm(editCfgs);
            bool res = false;
            if (frm.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK) {
                cfgs.Reload(editCfgs);
                res = true;
            }
            // True only when OK was pressed and at least one edit was made; pressing OK with no
            // edits still reloads but returns false.
            return frm.updated && res;
        }

        protected override void Dispose( bool disposing ) {
            if ( disposing ) {

                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        protected override string HelpKeyword {
            get {
                return CommonHelpKeywords.ProjectConfigurationManager;
            }
        }
        private void InitializeComponent() {

            this.btAdd = new System.Windows.Forms.Button();
            this.btRemove = new System.Windows.Forms.Button();
            this.btRename = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.lvConfigurations = new System.Windows.Forms.ListView();
            this.colConfiguration = new System.Windows.Forms.ColumnHeader();
            this.lbName = new System.Windows.Forms.Label();
            this.btActive = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btAdd.Location = new System.Drawing.Point( 293, 24 );
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size( 75, 25 );
            this.btAdd.TabIndex = 3;
            this.btAdd.Click += new System.EventHandler( this.btAdd_Click );

            this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btRemove.Location = new System.Drawing.Point( 293, 56 );
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size( 75, 25 );
            this.btRemove.TabIndex = 4;
            this.btRemove.Click += new System.EventHandler( this.btRemove_Click );

            this.btRename.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btRename.Location = new System.Drawing.Point( 293, 88 );
            this.btRename.Name = "btRename";
            this.btRename.Size = new System.Drawing.Size( 75, 25 );
            this.btRename.TabIndex = 5;
            this.btRename.Click += new System.EventHandler( this.btRename_Click );

            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOk.Location = new System.Drawing.Point( 213, 254 );
            this.btOk.Name = "btOk";
            this.btOk.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.btOk.Size = new System.Drawing.Size( 75, 25 );
            this.btOk.TabIndex = 7;

            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point( 293, 254 );
            this.btCancel.Name = "btCancel";
            this.btCancel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.btCancel.Size = new System.Drawing.Size( 75, 25 );
            this.btCancel.TabIndex = 8;

            this.lvConfigurations.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.colConfiguration} );
            this.lvConfigurations.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvConfigurations.HideSelection = false;
            this.lvConfigurations.LabelEdit = true;
            this.lvConfigurations.Location = new System.Drawing.Point( 8, 24 );
            this.lvConfigurations.MultiSelect = false;
            this.lvConfigurations.Name = "lvConfigurations";
            this.lvConfigurations.Size = new System.Drawing.Size( 272, 216 );
            this.lvConfigurations.TabIndex = 2 ;
            this.lvConfigurations.View = System.Windows.Forms.View.Details;
            this.lvConfigurations.DoubleClick += new System.EventHandler( this.lvConfig_DoubleClick );

            this.colConfiguration.Width = 236;

            this.lbName.Location = new System.Drawing.Point( 8, 7 );
            this.lbName.Name = "lbName";
            this.lbName.TabIndex = 1;

            this.btActive.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btActive.Location = new System.Drawing.Point( 293, 120 );
            this.btActive.Name = "btActive";
            this.btActive.Size = new System.Drawing.Size( 75, 25 );
            this.btActive.TabIndex = 6;
            this.btActive.Click += new System.EventHandler( this.btActive_Click );

            this.AcceptButton = this.btOk;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size( 378, 288 );
            this.Controls.Add( this.btActive );
            this.Controls.Add( this.lvConfigurations );
            this.Controls.Add( this.lbName );
            this.Controls.Add( this.btCancel );
            this.Controls.Add( this.btOk );
            this.Controls.Add( this.btRename );
            this.Controls.Add( this.btRemove );
            this.Controls.Add( this.btAdd );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationManagerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout( false );

        }
        #endregion

        private void LocalizeForm() {
            colConfiguration.Text = ProjectsRes.ConfigurationManagerForm_colConfigurationText;
            lbName.Text = ProjectsRes.ConfigurationManagerForm_lbNameText;
            btActive.Text = ProjectsRes.ConfigurationManagerForm_btActiveText ;
            btAdd.Text = ProjectsRes.ConfigurationManagerForm_btAddText;
            btRemove.Text = ProjectsRes.ConfigurationManagerForm_btRemoveText;
            btRename.Text = ProjectsRes.ConfigurationManagerForm_btRenameText;
            btOk.Text = ProjectsRes.ConfigurationManagerForm_btOkText;
            btCancel.Text = ProjectsRes.ConfigurationManagerForm_btCancelText;
            colConfiguration.Text = ProjectsRes.ConfigurationManagerForm_colConfigurationText;
            this.Text = ProjectsRes.ConfigurationManagerForm_Text; 
        }

        /// <summary>
        /// Gives -1 when nothing is selected; MultiSelect is off, so there is at most one index.
        /// The setter ignores negative values.
        /// </summary>
        int SelectedIndex {
            get { return lvConfigurations.SelectedIndices.Count <= 0 ? -1 : lvConfigurations.SelectedIndices[0]; }
            set {
                if (value >= 0)
                    lvConfigurations.Items[value ].Selected = true;
            }
        }

        private void DoRename() {
            if (SelectedIndex >= 0)
                lvConfigurations.SelectedItems[0].BeginEdit();
        }

        private void DoRemove() {
            // At least one configuration must remain, so removal is refused while the list holds a
            // single item.
            if (lvConfigurations.Items.Count > 1 && SelectedIndex >= 0) {
                lvConfigurations.BeginUpdate();
                // The index is kept because after RemoveAt the selection is gone and SelectedIndex
                // returns -1.
                int index = SelectedIndex;
                bool isActive = configurations[SelectedIndex] == configurations.ActiveConfiguration;
                configurations.RemoveConfiguration(configurations[SelectedIndex]);
                lvConfigurations.Items.RemoveAt(SelectedIndex);
                // Selects the item that moved into the freed slot, or the new last item: with
                // three items, removing index 2 selects 1, and removing index 0 selects 0.
                SelectedIndex = index == lvConfigurations.Items.Count ? index - 1 : index;
                // If the removed configuration was active, the newly selected one becomes active,
                // so a bold active entry remains.
                if (isActive) DoActive();
                updated = true;
                lvConfigurations.EndUpdate();
            }
        }

        private void DoActive() {
            if (SelectedIndex < 0)
                return;
            // Every item is reset to the normal font first, so only one entry stays bold.
            foreach (ListViewItem item in lvConfigurations.Items) {
                item.Font = lvConfigurations.Font;
            }
            lvConfigurations.Items[SelectedIndex].Font = boldFont;
            configurations.ActiveConfiguration = configurations[SelectedIndex];
            updated = true;
        }

        private void UpdateButtons() {
            // Remove needs a selection and more than one item, the same as the guard in DoRemove;
            // Rename and Active need only a selection.
            btRemove.Enabled = SelectedIndex >= 0 && lvConfigurations.Items.Count > 1;
            btRename.Enabled = SelectedIndex >= 0;
            btActive.Enabled = btRename.Enabled;
        }

        private void btRemove_Click(object sender, System.EventArgs e) {
            DoRemove();
        }

        private void btRename_Click(object sender, System.EventArgs e) {
            DoRename();
        }

        private void btAdd_Click(object sender, System.EventArgs e) {
            if (ConfigurationAddGuard.ConfirmNewConfiguration(configurations)) {
                // The new configuration is read from the last provider index, which keeps list and
                // provider indexes aligned.
                lvConfigurations.Items.Add(configurations[configurations.ConfigurationCount - 1].Name);
                updated = true;
            }
        }

        private void lvConfigurations_AfterLabelEdit(object sender, LabelEditEventArgs e) {
            // A null label means the edit was cancelled, and nothing changes.
            if (e.Label == null)
                return;
            string newName = e.Label.Trim();
            // A name that is empty after trimming, or not valid as a directory name, brings a
            // warning; cancelling the edit restores the old text.
            if (newName == string.Empty || !FileUtils.IsDirectoryNameValid(newName, false, string.Empty)) {
                ServiceManager.Messages.ShowWarning(ServiceManager.MainWindow, ProjectsSR.ConfigurationNameNotValid);
                e.CancelEdit = true;
                return;
            }
            for (int i = 0; i < configurations.ConfigurationCount; i++) {
                // The check ignores case and skips the edited item itself, so "debug" can become
                // "Debug" but not an existing "Release".
                if (string.Compare(configurations[i].Name, newName, true) == 0 && i != e.Item) {
                    ServiceManager.Messages.ShowWarning(ServiceManager.MainWindow, ProjectsSR.ConfigurationAlreadyExists);
                    e.CancelEdit = true;
                    return;
                }
            }
            configurations[e.Item].Name = newName;
            updated = true;
        }

        private void lvConfigurations_SelectedIndexChanged(object sender, System.EventArgs e) {
            UpdateButtons();
        }

        private void lvConfigurations_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F2)
                DoRename();
            else if (e.KeyCode == Keys.Delete)
                DoRemove();
            else if (e.KeyCode == Keys.Space)
                DoActive();
            // Runs after every key, because Delete can change the item count and so which buttons
            // apply.
            UpdateButtons();
        }

        private void lvConfig_DoubleClick(object sender, EventArgs e) {
            DoActive();
        }

        private void btActive_Click(object sender, EventArgs e) {
            DoActive() ;
        }

    }
}
