using System;
using System.Xml;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.Controls;
using XData = JallaRel.XData;

namespace JallaRel.DbTools.Wizards.Ddl
{
	/// <summary>
	/// Options page of the script wizard. Works on a clone of the stored option group, so edits
	/// only reach the stored defaults when the user ticks the save-as-default box.
	/// </summary>
	public class DdlOptionsPage : ScalableControl, IWizardPage
	{
		private CheckBox chkSaveAsDefault;
		private OptionsControl ddlOptions;
		private string caption;
		private string description;
		private EventHandler eCanContinueChanged;	//Controls, such as the "Next" button, that depend on whether the page is complete
		private EventHandler eImmediateChanges;
		private bool optionsSet;
		private OptionGroup options;
		private OptionGroup defaults;

		#region Events
		/// <summary>
		/// Event raised when the state of the object used to control if the page is 
		/// complete change
		/// </summary>
		public event EventHandler CanContinueChanged
		{
			add { eCanContinueChanged = (EventHandler)(Delegate.Combine(eCanContinueChanged, value)); }
			remove { eCanContinueChanged = (EventHandler)(Delegate.Remove(eCanContinueChanged, value)); }
		}
		/// <summary>
		/// Event raised when state is changed to other controls, such as the node tree
		/// </summary>
		public event EventHandler ImmediateChanges
		{
			add { eImmediateChanges = (EventHandler)(Delegate.Combine(eImmediateChanges, value)); }
			remove { eImmediateChanges = (EventHandler)(Delegate.Remove(eImmediateChanges, value)); }
		}
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// Initializes the DDL Options page
		/// </summary>
		public DdlOptionsPage() { InitializeComponent(); Localize(); }
		#endregion

		#region Public Properties
		/// <summary>
		/// The title of the page (shown at the top)
		/// </summary>
		public string Caption { get { return caption; } }

		/// <summary>
		/// The description of the page (note that this is shown only in Windows XP style formatting
		/// </summary>
		public string Description { get { return description; } }

		/// <summary>
		/// The help keyword that shall be used to provide context help
		/// for this page. If <c>String.Empty</c> is returned, no
		/// context help shall be displayed when the user presses F1 for
		/// this page		
		/// </summary>
		public string HelpKeyword { get { return CommonHelpKeywords.DdlOptionsPage; } }

		/// <summary>
		/// Indicates if the 'Next' button should be enabled. If true, the
		/// next button shall be enabled. If false, the 'Next' button shall
		/// be disabled.
		/// </summary>
		public bool CanContinue { get { return true; } }
		#endregion

		#region Public Methods
		/// <summary>
		/// Method automatically called by the wizard container to open the page and retrieve state created in any package
		/// </summary>
		/// <param name="wizard">The current wizard that handles all the logic for this page</param>
		public void LoadState(IWizard wizard)
		{
            // Caption and description are picked once, on the first LoadState, and kept for later
            // visits to the page.
            if (caption == null)
            {
                if (wizard is SchemaExportWizardBase)
                {
                    caption = ResourceStrings2.DdlWizard_OptionsPageTitle();
                    description = ResourceStrings2.DdlWizard_OptionsPageDescription();
                }
                else
                {
                    caption = ResourceStrings2.DdlWizard_ScriptOptionsPageTitle();
                    description = ResourceStrings2.DdlWizard_ScriptOptionsPageDescription();
                }
            }

			// The allowed options are reset to All on every load, so a Create flag added on an
			// earlier visit does not linger; export wizards then add Create on top.
			ddlOptions.SetDbDdlOptions(AccessFlags.All);
			if (wizard is SchemaExportWizardBase)
				ddlOptions.SetDbDdlOptions(ddlOptions.GetDbDdlOptions() | AccessFlags.Create);
			ddlOptions.LoadToControls();

			// The option group is cloned only on the first load. Later visits keep the clone the
			// wizard already holds, so the user's edits survive going Back and Next.
			if(!optionsSet)
			{
				// An IWizard of any other type leaves the name empty, and the lookup below is then
				// made with an empty name.
				string optionGroupName = string.Empty;
				if(wizard is DdlWizard)
					optionGroupName = ((DdlWizard) wizard).GetOptionGroupName();
				else if(wizard is DdlWizardBase)
					optionGroupName = ((DdlWizardBase) wizard).GetOptionGroupName();
				else if(wizard is SchemaExportWizardBase)
					optionGroupName = ((SchemaExportWizardBase) wizard).OptionGroupName;

                options = (OptionGroup)ServiceManager.Options.GetOptionGroup(optionGroupName);
				// The wizard gets the clone, never the stored group, so script options can change
				// for one run without touching the saved options.
				defaults = (OptionGroup) options.Clone();
				// The control values are written into the clone before it is handed to the wizard.
				ddlOptions.StoreControlValues(defaults);
				if(wizard is DdlWizard)
					((DdlWizard) wizard).SetOptionGroup(defaults);
				else if(wizard is DdlWizardBase)
					((DdlWizardBase) wizard).SetOptionGroup(defaults);
				else if(wizard is SchemaExportWizardBase)
					((SchemaExportWizardBase) wizard).SetOptionGroup(defaults);
				optionsSet = true;
			}

			DdlWizard relWiz = wizard as DdlWizard;
			if (relWiz != null)
			{
                // Read is the default script type. Delete is used when the first selected node
                // sits in the security hierarchy, or is a User, Role or Profile object.
                AccessFlags ddlScriptType = AccessFlags.Read;
                if (relWiz.GetNodes().Count > 0)
                {
                    // Only the first node is checked, so a mixed selection takes its script type
                    // from whichever node is first.
                    INode refNode = relWiz.GetNodes()[0] as INode;
                    if (refNode.ParentHierarchy is SecurityHierarchy)
                        ddlScriptType = AccessFlags.Delete;
                    else
                    {
                        IDbObject dbObj = refNode.NodeObject as IDbObject;
                        if (dbObj != null)
                        {
                            if (dbObj.ObjectType == "User" || dbObj.ObjectType == "Role"
                                || dbObj.ObjectType == "Profile")
                                ddlScriptType = AccessFlags.Delete;
                        }
                    }
                }
                ddlOptions.SetDdlScriptType (ddlScriptType);
			}
		}

		/// <summary>
		/// Automatically called by the wizard container after state is requested to the page
		/// </summary>
		/// <param name="wizard">The current wizard that handles all the logic for this page</param>
		public void SaveState(IWizard wizard)
		{
			ddlOptions.StoreControlValues(defaults);
			// Only when the box is ticked are the edited values copied back into the stored group,
			// saved, and other listeners told the options changed.
			if(chkSaveAsDefault.Checked)
			{
				defaults.CopyTo(options);
				ServiceManager.Options.Save();
				ServiceManager.Options.OnOptionsChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Restores the state of the page from its XML (XSD based) format
		/// </summary>
		/// <param name="reader">A reader the wizard container passes to the page</param>
		public void LoadFromXml(XmlTextReader reader) {}
		public void SaveToXml(XmlTextWriter writer) {}
		#endregion

		#region Private Events and Methods
		private void InitializeComponent()
		{
            this.ddlOptions = new OptionsControl();
            this.chkSaveAsDefault = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();

            this.ddlOptions.Location = new System.Drawing.Point(0, 0);
            this.ddlOptions.Name = "ddlOptions";
            this.ddlOptions.Size = new System.Drawing.Size(497, 245);
            this.ddlOptions.TabIndex = 0;

            this.chkSaveAsDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSaveAsDefault.Location = new System.Drawing.Point(8, 248);
            this.chkSaveAsDefault.Name = "chkSaveAsDefault";
            this.chkSaveAsDefault.Size = new System.Drawing.Size(206, 16);
            this.chkSaveAsDefault.TabIndex = 1;
            this.chkSaveAsDefault.Checked = false;

            this.Location = new System.Drawing.Point(0, 72);
            this.Controls.Add(this.ddlOptions);
            this.Controls.Add(this.chkSaveAsDefault);
            this.Name = "OracleDdlOptionsPage";
            this.Size = new System.Drawing.Size(497, 268);
            this.ResumeLayout(false);
		}
		private void Localize()
		{
            chkSaveAsDefault.Text = ControlTexts.DdlWizard_OptionsSaveAsDefault();
		}
		/// <summary>
		/// Raises the CanContinueChanged event
		/// </summary>
		/// <param name="e">Event parameter</param>
		protected virtual void OnCanContinueChanged(EventArgs e) { if (eCanContinueChanged != null) eCanContinueChanged(this, e); }
		/// <summary>
		/// Raises the ImmediateChanges event
		/// </summary>
		/// <param name="e">Event parameter</param>
		protected virtual void OnImmediateChanges(EventArgs e) { if (eImmediateChanges != null) eImmediateChanges(this, e); }
		#endregion
	}
}
