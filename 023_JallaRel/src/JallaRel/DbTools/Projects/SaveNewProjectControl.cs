using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// The name and location of a new project (the project wizard's name page):
	/// the project file is Location\[Name\]Name + the factory's extension. Written from its callers.
	/// </summary>
	internal class SaveNewProjectControl : ScalableControl
	{
		private const string CreateDirectoryValue = "Create Project Directory";
		private Label lbName;
		private Label lbLocation;
		private TextBox edName;
		private TextBox edLocation;
		private Button btBrowse;
		private CheckBox chkCreateDirectory;
		private IProject project;
		private string extension = String.Empty;
		private bool forceCreateDirectory;

		public SaveNewProjectControl()
		{
			InitializeComponent();
			lbName.Text = WizardsRes.GetString("SaveNewProjectControl_lbNameText");
			lbLocation.Text = WizardsRes.GetString("SaveNewProjectControl_lbLocationText");
			chkCreateDirectory.Text = WizardsRes.GetString("SaveNewProjectControl_chkCreateDirectoryForProjectText");
		}

		/// <summary>Setting it takes the name and location from the project's generated path.</summary>
		public IProject Project
		{
			get { return project; }
			set
			{
				project = value;
				string path = project.ProjectPath;
				extension = project.Factory != null ? project.Factory.Extension : Path.GetExtension(path);
				edName.Text = Path.GetFileNameWithoutExtension(path);
				string folder = Path.GetDirectoryName(path);
				// A generated path lies in a folder named after the project when the directory is created.
				if (chkCreateDirectory.Checked && Path.GetFileName(folder) == edName.Text)
					folder = Path.GetDirectoryName(folder);
				edLocation.Text = folder;
			}
		}

		/// <summary>When set, the project always gets a directory of its own.</summary>
		public bool ForceCreateDirectory
		{
			get { return forceCreateDirectory; }
			set
			{
				forceCreateDirectory = value;
				if (value)
					chkCreateDirectory.Checked = true;
				chkCreateDirectory.Enabled = !value;
			}
		}

		/// <summary>The project file chosen; null before a project is given.</summary>
		public string FullPath
		{
			get
			{
				if (project == null)
					return null;
				string name = edName.Text.Trim();
				string folder = edLocation.Text.Trim();
				if (chkCreateDirectory.Checked)
					folder = Path.Combine(folder, name);
				return Path.Combine(folder, name + extension);
			}
		}

		/// <summary>Whether the name and location make a path for a new project; a fault is shown to the user.</summary>
		public bool CheckPath()
		{
			string name = edName.Text.Trim();
			string message = null;
			if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
				edLocation.Text.Trim().Length == 0 || edLocation.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				message = SR.TypeProjectFileName;
			else if (FullPath.Length > FileUtils.MaxFolderLength)
				message = SR.ProjectNameTooLong;
			else if (File.Exists(FullPath))
				message = SR.ObjectExists;
			if (message == null)
				return true;
			ServiceManager.Messages.ShowError(this, message, GlossaryRes.Project, FullPath);
			return false;
		}

		public void InitializeSelection()
		{
			edName.Select();
			edName.SelectAll();
		}

		public void LoadRegistryInfo(RegistryKey key)
		{
			if (!forceCreateDirectory)
				chkCreateDirectory.Checked = Convert.ToBoolean(key.GetValue(CreateDirectoryValue, chkCreateDirectory.Checked));
		}

		public void SaveRegistryInfo(RegistryKey key)
		{
			key.SetValue(CreateDirectoryValue, chkCreateDirectory.Checked);
		}

		private void btBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = edLocation.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					edLocation.Text = dialog.SelectedPath;
			}
		}

		private void InitializeComponent()
		{
			lbName = new Label();
			lbLocation = new Label();
			edName = new TextBox();
			edLocation = new TextBox();
			btBrowse = new Button();
			chkCreateDirectory = new CheckBox();
			SuspendLayout();
			lbName.Location = new System.Drawing.Point(8, 8);
			lbName.Size = new System.Drawing.Size(80, 16);
			edName.Location = new System.Drawing.Point(8, 26);
			edName.Size = new System.Drawing.Size(440, 20);
			edName.TabIndex = 1;
			lbLocation.Location = new System.Drawing.Point(8, 56);
			lbLocation.Size = new System.Drawing.Size(80, 16);
			edLocation.Location = new System.Drawing.Point(8, 74);
			edLocation.Size = new System.Drawing.Size(352, 20);
			edLocation.TabIndex = 3;
			btBrowse.FlatStyle = FlatStyle.System;
			btBrowse.Location = new System.Drawing.Point(368, 72);
			btBrowse.Size = new System.Drawing.Size(80, 23);
			btBrowse.TabIndex = 4;
			btBrowse.Text = "...";
			btBrowse.Click += new EventHandler(btBrowse_Click);
			chkCreateDirectory.Checked = true;
			chkCreateDirectory.FlatStyle = FlatStyle.System;
			chkCreateDirectory.Location = new System.Drawing.Point(8, 106);
			chkCreateDirectory.Size = new System.Drawing.Size(440, 20);
			chkCreateDirectory.TabIndex = 5;
			Controls.AddRange(new Control[] { lbName, edName, lbLocation, edLocation, btBrowse, chkCreateDirectory });
			Name = "SaveNewProjectControl";
			Size = new System.Drawing.Size(464, 154);
			ResumeLayout(false);
		}
	}
}
