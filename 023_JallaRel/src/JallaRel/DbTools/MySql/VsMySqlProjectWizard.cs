using System;
using System.Runtime.InteropServices;
using OLE = Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using JallaRel.DbTools.Vs;
using DbObjects = JallaRel.DbTools.DbObjects;
using Wizards = JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// This class implements the IDTWizard interface whichigures in the
	/// ItemTemplate node of the .vsz file. Visual Studio will create an
	/// instance of this class, initialize it, and call the Execute methods
	/// after the user has selected the desired template to instantiate.
	/// </summary>
	[ComVisible(true), Guid("A97D8D05-7CB3-460a-9A68-C288762E5654")]
	public class VsMySqlProjectWizard : VsDatabaseProjectWizard
	{
		#region Constructors

		public VsMySqlProjectWizard()
		{
		}

		#endregion

		protected override Guid OwnerPackage
		{
			// The package that the base wizard loads and checks before anything else runs.
			get { return GuidList.guidDbToolsMySqlPkg; }
		}

		/// <summary>
		/// Runs the MySQL project wizard on the path with ".mydev" appended. On success,
		/// projectPath becomes the project's actual path. On cancel or failure it is set to null.
		/// </summary>
		protected override bool ExecuteWizard(ref string projectPath)
		{
			Wizards.ProjectWizard.MySqlProjectWizard wizard = new Wizards.ProjectWizard.MySqlProjectWizard(projectPath +
				".mydev");
			Wizards.WizardForm.Execute(wizard);
			if (wizard.Succeeded)
				projectPath = wizard.Project.ProjectPath;
			else
				projectPath = null;
			return wizard.Succeeded;
		}
	}
}
