using System;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.Ddl
{
	/// <summary>
	/// The DDL wizard's options page (written from the wizard, which shows it between the object and progress pages):
	/// the script options of the wizard's option group, edited on a copy that the wizard then uses; "save as
	/// default" writes the copy back to the stored options.
	/// </summary>
	public class DdlOptionsPage : ScalableControl, IWizardPage
	{
		private readonly PropertyGrid grid = new PropertyGrid();
		private readonly CheckBox chkSaveAsDefault = new CheckBox();
		private IOptionGroup options;

		public DdlOptionsPage()
		{
			grid.Location = new System.Drawing.Point(8, 8);
			grid.Size = new System.Drawing.Size(484, 232);
			grid.ToolbarVisible = false;
			chkSaveAsDefault.FlatStyle = FlatStyle.System;
			chkSaveAsDefault.Location = new System.Drawing.Point(8, 248);
			chkSaveAsDefault.Size = new System.Drawing.Size(206, 16);
			chkSaveAsDefault.Text = WizardsRes.DdlOptionsPage_chkSaveAsDefaultText;
			Controls.Add(grid);
			Controls.Add(chkSaveAsDefault);
			Location = new System.Drawing.Point(0, 72);
			Size = new System.Drawing.Size(500, 270);
		}

		public string Caption { get { return WizardsRes.DdlOptionsPage_Caption; } }

		public string Description { get { return WizardsRes.DdlOptionsPage_Description; } }

		public bool CanContinue { get { return true; } }

		public string HelpKeyword { get { return CommonHelpKeywords.DdlDocumentPage; } }

		public void LoadState(IWizard wizard)
		{
			DdlWizard ddlWizard = (DdlWizard)wizard;
			if (options == null)
			{
				options = ServiceManager.Options.GetOptionGroup(ddlWizard.OptionGroupName);
				ddlWizard.OptionGroup = (IOptionGroup)((ICloneable)options).Clone();
			}
			grid.SelectedObject = ddlWizard.OptionGroup;
		}

		public void SaveState(IWizard wizard)
		{
			if (chkSaveAsDefault.Checked)
			{
				((OptionGroup)((DdlWizard)wizard).OptionGroup).CopyTo((OptionGroup)options);
				ServiceManager.Options.Save();
				ServiceManager.Options.OnOptionsChanged(EventArgs.Empty);
			}
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;
	}
}
