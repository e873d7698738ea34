/*
 * Shows the wizard page where the user picks the new project's name and location and chooses
 * whether to import existing objects. The wizard calls LoadState when the page is shown and
 * SaveState when the user leaves it. SaveState writes the path, the inverted result of the path
 * check and the import flag back into ProjectWizard, then stores the name control's settings in
 * the registry. The same registry key is read back when the control's handle is created.
 * CanContinue is always true, so a bad path is reported through NameValidationFailed and not by
 * disabling Next.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbEditors;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectNamePage : ScalableControl, IWizardPage
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.CheckBox chkImport;
		private System.Windows.Forms.Label lbImport;

		private Projects.SaveNewProjectControl projectName;
		private System.EventHandler canContinueChanged;
		private EventHandler immediateChanges;

		public ProjectNamePage()
		{			
			InitializeComponent();
			SetResourceStrings();
			// Set after InitializeComponent, because the control does not exist before that call.
			projectName.ForceCreateDirectory = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
	
		public string Caption 
		{
			get{ return SR.ProjectWizard_NamePage_Caption; }
		}

		public string Description
		{
			get { return String.Empty; }
		}

		public bool CanContinue
		{
			get { return true; }
		}

		public string HelpKeyword
		{
            get { return CommonHelpKeywords.ProjectNamePage; }
		}

		public void LoadState(IWizard wizard)
		{
			// FullPath is still null only before the control has been given a project, so
			// returning to this page keeps what the user typed.
			if (projectName.FullPath == null) // Set initial value only
				projectName.Project = ((ProjectWizard)wizard).Project;
		}
		
		/// <summary>
		/// Assumes the wizard is a ProjectWizard. Setting Import to a different value makes the
		/// wizard drop the pages built after this one. A failed CheckPath makes
		/// ProjectWizard.GetNextPage return null and stay on this page.
		/// </summary>
		public void SaveState(IWizard wizard)
		{			
			ProjectWizard project = wizard as ProjectWizard;

			project.NameValidationFailed = !projectName.CheckPath();
			project.Project.ProjectPath = projectName.FullPath;
				
			project.Import = chkImport.Checked; 
			
			SaveRegistryInfo();
		}

		/// <summary>
		/// The page keeps no state in wizard templates, so both XML methods are empty.
		/// </summary>
		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{

		}

		/// <summary>
		/// Explicit accessors store subscribers in private delegate fields, which the protected On
		/// methods invoke.
		/// </summary>
		public event System.EventHandler CanContinueChanged
		{
			add{canContinueChanged += value;}
			remove{canContinueChanged -= value;}
		}

		public event System.EventHandler ImmediateChanges
		{
			add{immediateChanges += value;}
			remove{immediateChanges -= value;}
		}

		/// <summary>
		/// Saved settings are read only once a handle exists, and they are applied before
		/// InitializeSelection runs. Focus then goes to the import check box.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);

			LoadRegistryInfo();
			projectName.InitializeSelection();
			chkImport.Select();
		}
		
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (canContinueChanged != null)
				canContinueChanged(this, e);
		}  
    
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (immediateChanges != null)
				immediateChanges(this, e);
		}
		
		/// <summary>
		/// When the key is missing the control keeps its current values.
		/// </summary>
		private void LoadRegistryInfo()
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(
                ServiceManager.Globals[ConfigRes.ProductKey] + 
				@"Dialogs\SaveNewProjectForm");
			if (key != null)
			{
				projectName.LoadRegistryInfo(key);
				key.Close();
			}
		}

		/// <summary>
		/// CreateSubKey opens the key or creates it, so the settings are written on every
		/// SaveState.
		/// </summary>
		private void SaveRegistryInfo()
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(
				ServiceManager.Globals[ConfigRes.ProductKey] + 
				@"Dialogs\SaveNewProjectForm");
			if (key != null)
			{
				projectName.SaveRegistryInfo(key);
				key.Close();
			}
		}
		
		#region Component Designer generated code
		private void InitializeComponent()
		{									 
			this.projectName = new Projects.SaveNewProjectControl();
			this.chkImport = new System.Windows.Forms.CheckBox();
			this.lbImport = new System.Windows.Forms.Label();			             
			this.SuspendLayout();			             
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
			this.Controls.AddRange(new System.Windows.Forms.Control[] 
				{  				
					this.chkImport,
					this.projectName,
					this.lbImport
				});

			this.Location = new System.Drawing.Point(0, 72);				
			this.Name = "ProjectNamePage";											    												
			this.Size = new System.Drawing.Size(500, 270);			            
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Texts come from resources and are applied after InitializeComponent has created the
		/// controls.
		/// </summary>
		private void SetResourceStrings()
		{	
			chkImport.Text = WizardsRes.ProjectNamePage_chkImportText;
			lbImport.Text = WizardsRes.ProjectNamePage_lbImportText;			
		}
	}
}
