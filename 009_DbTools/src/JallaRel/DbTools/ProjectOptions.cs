/*
 * Options page for the default projects folder, kept as the "Projects" value under the product's
 * "Folders" key in the current user's registry. LoadToControls reads it into the text box, falling
 * back to the user's Personal folder, and ApplyChanges writes the text box back. The browse button
 * only fills the box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	public class ProjectOptions : BaseOptionsControl
	{
        private System.Windows.Forms.Label LabelHeading;
		private System.Windows.Forms.Label LabelSpan;
		private System.Windows.Forms.Label LabelLocation;
        private System.Windows.Forms.TextBox EditLocation;
        private System.Windows.Forms.Button btSelectPath;
		private System.ComponentModel.Container components = null;
		
		public ProjectOptions()
        {
            InitializeComponent();
            InitializeStrings();
		}
		/// <summary>
		/// The setter writes EditLocation.Text itself, so this assignment just triggers the
		/// registry write.
		/// </summary>
		public override void ApplyChanges() 
        {
            ProjectPath = EditLocation.Text;
            base.ApplyChanges();
        }
		
		/// <summary>
		/// Selection start 0 keeps the start of a long path in view.
		/// </summary>
		public override void LoadToControls() 
        {
            EditLocation.Text = ProjectPath;
            EditLocation.SelectionStart = 0;
            base.LoadToControls();
        }
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Reads and trims the registry value. A missing key or value, an exception (logged through
		/// Tracer) or an all-space value all fall back to the Personal folder. The key is always
		/// closed in finally.
		/// </summary>
		private string ProjectPath 
        {
			get 
            {
                // Project path in the registry
                string projectPath = String.Empty;
                Microsoft.Win32.RegistryKey foldersKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey] + "Folders\\");
                try
                {
                    if (foldersKey != null && foldersKey.GetValue("Projects") != null) 
                    {
                        projectPath = ((string)foldersKey.GetValue("Projects")).Trim();
				    }
                }
                catch (Exception ex)
                {
                    Utils.Tracer.WriteException(ex);
                }
                finally
                {
                    if (foldersKey != null)
                    {
                        foldersKey.Close();
                    }
                }
                if (projectPath != String.Empty) 
                {
                    return projectPath;
                }
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			}
			set 
            {
                // OpenSubKey returns null for a missing key, so nothing is written and no key is
                // created; write errors are logged, not thrown.
                Microsoft.Win32.RegistryKey foldersKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey] + "Folders\\", true);
                try
                {
                    if (foldersKey != null)
                    {
                        foldersKey.SetValue("Projects", EditLocation.Text);
                    }
                }
                catch (Exception ex)
                {
                    Utils.Tracer.WriteException(ex);
                }
                finally
                {
                    if (foldersKey != null)
                    {
                        foldersKey.Close();
                    }
                }
			}
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.EditLocation = new System.Windows.Forms.TextBox();
			this.LabelLocation = new System.Windows.Forms.Label();
			this.btSelectPath = new System.Windows.Forms.Button();
            this.LabelHeading = new System.Windows.Forms.Label();
            this.LabelSpan = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// EditLocation
			// 
			this.EditLocation.Location = new System.Drawing.Point(16, 36);
			this.EditLocation.Name = "edLocation";
			this.EditLocation.Size = new System.Drawing.Size(334, 20);
			this.EditLocation.TabIndex = 1;
			this.EditLocation.Text = "";
			// 
			// lbLocation
			// 
			this.LabelLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.LabelLocation.Location = new System.Drawing.Point(16, 20);
			this.LabelLocation.Name = "lbLocation";
			this.LabelLocation.TabIndex = 0;
			// 
			// btSelectPath
			// 
			this.btSelectPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSelectPath.Location = new System.Drawing.Point(355, 36);
			this.btSelectPath.Name = "btSelectPath";
			this.btSelectPath.Size = new System.Drawing.Size(22, 21);
			this.btSelectPath.TabIndex = 2;
			this.btSelectPath.Click += new System.EventHandler(this.btSelectPath_Click);
			// 
			// lbSettings1
			// 
			this.LabelHeading.AutoSize=true;
			this.LabelHeading.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.LabelHeading.Location = new System.Drawing.Point(10, 0);
			this.LabelHeading.Name = "lbSettings1";
			this.LabelHeading.Size = new System.Drawing.Size(0,16);
			this.LabelHeading.TabIndex = 101;
			// 
			// lbSettingsPan
			// 
			this.LabelSpan.BorderStyle=System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelSpan.Location = new System.Drawing.Point(52,6);
			this.LabelSpan.Name = "lbSettingsPan";
			this.LabelSpan.Size = new System.Drawing.Size(352,2);
			this.LabelSpan.TabIndex=102;
			// 
			// ProjectOptions
			// 
			this.Controls.Add(this.LabelHeading);
            this.Controls.Add(this.LabelSpan);
			this.Controls.Add(this.btSelectPath);
			this.Controls.Add(this.EditLocation);
			this.Controls.Add(this.LabelLocation);
			this.Name = "ProjectOptions";
			this.Size = new System.Drawing.Size(384, 280);
			this.ResumeLayout(false);

		}
		#endregion
		private void InitializeStrings() 
        {
			LabelHeading.Text	= OptionLabelTexts.SettingsText();
            LabelLocation.Text	= OptionLabelTexts.LocationText();
            btSelectPath.Text	= OptionLabelTexts.SelectPathText();
		}
		
		/// <summary>
		/// Starts the dialog at the current text and copies the chosen folder back only on OK;
		/// nothing is stored until ApplyChanges.
		/// </summary>
		private void btSelectPath_Click(object sender, System.EventArgs e) 
        {
			FolderBrowserDialog folderDialog = new FolderBrowserDialog();
			folderDialog.SelectedPath = EditLocation.Text;
			folderDialog.Description = ResourceStrings.FolderBrowserDescription();
			if (folderDialog.ShowDialog(this) == DialogResult.OK)
            {
                EditLocation.Text = folderDialog.SelectedPath;
            }
		}
	}
}
