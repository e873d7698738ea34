/*
 * Provides the options page for the default projects folder, stored as the Projects value under
 * the shell's registry root in Folders\. LoadToControls shows the stored folder, or the user's
 * personal folder when none is set. ApplyChanges writes the text box back to the registry before
 * calling the base class. The browse button opens a folder dialog seeded with the current text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.DbTools;
using Devart.SytaTor;
using JallaRel.DbTools.Utils;

namespace Devart.SytaTor.Projects
{
	internal sealed class ProjectsOptionGroup : OptionGroup
	{
	}
}

namespace Devart.SytaTor
{
    public class ProjectOptions : BaseOptionsControl
    {
        private TextBox edLocation;
        private Label lbLocation;
        private Button btSelectPath;
        private Label lbSettings1;
        private LineControl lbSettingsPan;
        private Container components;

        public ProjectOptions()
          : base()
        {
            InitializeComponent();
            InitializeStrings();

            btSelectPath.Text = "...";
        }

        public override void ApplyChanges()
        {
            ProjectPath = edLocation.Text;
            base.ApplyChanges();
        }

        public override void LoadToControls()
        {
            edLocation.Text = ProjectPath;
            edLocation.SelectionStart = 0;
            base.LoadToControls();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        public override string HelpKeyword
        {
            get { return CommonHelpKeywords.OptionsProjects; }
        }

        /// <summary>
        /// Registry errors are only traced in both directions, and the key is closed whether or not
        /// reading or writing succeeds.
        /// </summary>
        private string ProjectPath
        {
            get
            {
                // A missing key, a missing or blank value, or a read error leaves this empty,
                // which falls back to the user's personal folder.
                string folder = string.Empty;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(
                    ServiceManager.Shell.RegistryRoot + @"Folders\");
                try
                {
                    if (key != null && key.GetValue("Projects") != null)
                        folder = ((string)key.GetValue("Projects")).Trim();
                }
                catch (Exception e)
                { Tracer.WriteException(e); }
                finally
                {
                    if (key != null) key.Close();
                }

                if (folder == string.Empty)
                    return Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                return folder;
            }
            set
            {
                // CreateSubKey opens the key for writing and creates it if it does not exist yet.
                RegistryKey key = Registry.CurrentUser.CreateSubKey(
                    ServiceManager.Shell.RegistryRoot + @"Folders\");
                try
                {
                    if (key != null)
                        key.SetValue("Projects", edLocation.Text);
                }
                catch (Exception e)
                { Tracer.WriteException(e); }
                finally
                {
                    if (key != null) key.Close();
                }
            }
        }

        private void InitializeComponent()
        {
            this.edLocation = new System.Windows.Forms.TextBox();
            this.lbLocation = new System.Windows.Forms.Label();
            this.btSelectPath = new System.Windows.Forms.Button();
            this.lbSettings1 = new System.Windows.Forms.Label();
            this.lbSettingsPan = new LineControl();
            this.SuspendLayout();
            // 
            // edLocation
            // 
            this.edLocation.Location = new System.Drawing.Point(16, 36);
            this.edLocation.Name = "edLocation";
            this.edLocation.Size = new System.Drawing.Size(334, 20);
            this.edLocation.TabIndex = 1;
            this.edLocation.Text = "";
            // 
            // lbLocation
            // 
            this.lbLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbLocation.Location = new System.Drawing.Point(16, 20);
            this.lbLocation.Name = "lbLocation";
            this.lbLocation.TabIndex = 0;
            // 
            // btSelectPath
            // 
            this.btSelectPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btSelectPath.Location = new System.Drawing.Point(355, 36);
            this.btSelectPath.Name = "btSelectPath";
            this.btSelectPath.Size = new System.Drawing.Size(22, 21);
            this.btSelectPath.TabIndex = 2;
            this.btSelectPath.Click += new EventHandler(OnSelectPath);
            // 
            // lbSettings1
            // 
            this.lbSettings1.AutoSize = true;
            this.lbSettings1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbSettings1.Location = new System.Drawing.Point(8, 0);
            this.lbSettings1.Name = "lbSettings1";
            this.lbSettings1.Size = new System.Drawing.Size(0, 16);
            this.lbSettings1.TabIndex = 101;
            // 
            // lbSettingsPan
            // 
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            // 
            // ProjectOptions
            // 
            this.Controls.Add(this.lbSettings1);
            this.Controls.Add(this.lbSettingsPan);
            this.Controls.Add(this.btSelectPath);
            this.Controls.Add(this.edLocation);
            this.Controls.Add(this.lbLocation);
            this.Name = "ProjectOptions";
            this.Size = new System.Drawing.Size(384, 280);
            this.ResumeLayout(false);

        }

        private void InitializeStrings()
        {
            lbSettings1.Text = ProjectsRes.ProjectOptions_lbSettings1Text;
            lbLocation.Text = ProjectsRes.ProjectOptions_lbLocationText;
        }

        /// <summary>
        /// Only an OK result changes the text box; the registry is not written until the options
        /// are applied.
        /// </summary>
        private void OnSelectPath(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = edLocation.Text;
            dlg.Description = ProjectsSR.SelectProjectLocation;
            if (dlg.ShowDialog(this as IWin32Window) == DialogResult.OK)
                edLocation.Text = dlg.SelectedPath;
        }
    }

}
