/*
 * Provides the wizard page where the user sets the new project's name and path and chooses whether
 * to import existing database objects. LoadState gives the wizard's project to the embedded
 * SaveNewProjectControl. SaveState writes path validity, project path and the import choice back
 * to DdlWizardBase, which uses them to block navigation and pick the next page. SaveState also
 * stores the control's settings under the current user's registry, and they are read back when the
 * window handle is created.
 */
using System;
using System.Data;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectNamePage: ScalableControl, IWizardPage
	{
		private System.ComponentModel.Container components = null;

		private CheckBox chkImport;
		private Label lbImport;
		private JallaRel.DbTools.Projects.SaveNewProjectControl projectName;

		public ProjectNamePage()
		{
			InitializeComponent();
			InitNativeComponents();

			projectName.ForceCreateDirectory=false;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components!=null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region IWizardPage Members

		public string Caption
		{
			get{return ResourceStrings2.GetProjectNamePageCaption();}
		}

		public string Description
		{
			get{return string.Empty;}
		}

		public bool CanContinue
		{
			get{return true;}
		}

		public string HelpKeyword
		{
			get{return CommonHelpKeywords.ProjectNamePage;}
		}

		/// <summary>
		/// Assigns the project only while the control has no path, so a revisit does not reassign
		/// it.
		/// </summary>
		public void LoadState(IWizard wizard)
		{
			if (projectName.FullPath==null)
			{
				projectName.Project=((DdlWizardBase)wizard).GetProject();
			}
		}

		/// <summary>
		/// The wizard must be a DdlWizardBase. Validity is recorded before the path.
		/// SetImportExisting is what makes the wizard discard pages built for the other branch.
		/// </summary>
		public void SaveState(IWizard wizard)
		{
			DdlWizardBase _wizard=wizard as DdlWizardBase;

			_wizard.SetProjectPathInvalid(!projectName.CheckPath());

			_wizard.GetProject().ProjectPath=projectName.FullPath;
			_wizard.SetImportExisting(chkImport.Checked);

			SaveRegistryInfo();
		}

		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}

		#endregion

		private EventHandler canContinueChanged;

		/// <summary>
		/// The accessors lock on the page instance while changing the handler field.
		/// </summary>
		public event EventHandler CanContinueChanged
		{
			add
			{
				lock (this)
				{
					canContinueChanged+=value;
				}
			}
			remove
			{
				lock (this)
				{
					canContinueChanged-=value;
				}
			}
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (canContinueChanged!=null)
			{
				canContinueChanged(this, e);
			}
		}

		private EventHandler immediateChangesHandler;

		public event EventHandler ImmediateChanges
		{
			add
			{
				lock (this)
				{
					immediateChangesHandler+=value;
				}
			}
			remove
			{
				lock (this)
				{
					immediateChangesHandler-=value;
				}
			}
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (immediateChangesHandler!=null)
			{
				immediateChangesHandler(this, e);
			}
		}

		/// <summary>
		/// Runs once the handle exists: stored registry values are applied first, then the current
		/// directory is loaded, and the import check box takes focus.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			LoadRegistryInfo();
			projectName.LoadCurrentDir();
			chkImport.Select();
		}

		/// <summary>
		/// Both registry methods use one subkey under the product key from ServiceManager.Globals.
		/// On load a missing key is ignored; on save the key is created.
		/// </summary>
		private void LoadRegistryInfo()
		{
			Microsoft.Win32.RegistryKey key=Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
				ServiceManager.Globals[ConfigRes.ProductKey]+
				@"Dialogs\SaveNewProjectForm");
			if (key!=null)
			{
				projectName.LoadRegistryInfo(key);
				key.Close();
			}
		}

		private void SaveRegistryInfo()
		{
			Microsoft.Win32.RegistryKey key=Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
				ServiceManager.Globals[ConfigRes.ProductKey]+
				@"Dialogs\SaveNewProjectForm");
			if (key!=null)
			{
				projectName.SaveRegistryInfo(key);
				key.Close();
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.projectName = new JallaRel.DbTools.Projects.SaveNewProjectControl();
			this.chkImport = new System.Windows.Forms.CheckBox();
			this.lbImport = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// projectName
			// 
			this.projectName.AutoScale = true;
			this.projectName.Location = new System.Drawing.Point(16, 32);
			this.projectName.Name = "projectName";
			this.projectName.ScaleControls = true;
			this.projectName.Size = new System.Drawing.Size(464, 154);
			this.projectName.TabIndex = 0;
			// 
			// chkImport
			// 
			this.chkImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkImport.Location = new System.Drawing.Point(32, 232);
			this.chkImport.Name = "chkImport";
			this.chkImport.Size = new System.Drawing.Size(450, 16);
			this.chkImport.TabIndex = 2;
			// 
			// lbImport
			// 
			this.lbImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbImport.Location = new System.Drawing.Point(24, 200);
			this.lbImport.Name = "lbImport";
			this.lbImport.Size = new System.Drawing.Size(456, 32);
			this.lbImport.TabIndex = 1;
			// 
			// ProjectNamePage
			// 
			this.Controls.Add(this.chkImport);
			this.Controls.Add(this.projectName);
			this.Controls.Add(this.lbImport);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectNamePage";
			this.Size = new System.Drawing.Size(500, 270);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Visible texts come from ControlTexts at runtime rather than from the designer code.
		/// </summary>
		private void InitNativeComponents()
		{
			chkImport.Text=ControlTexts.GetImportObjectsCheckBoxCaption();
			lbImport.Text=ControlTexts.GetImportObjectsLabel();
		}
	}
}
