using System;
using System.Drawing;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using JallaRel.DbTools;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Tool window whose hosted control wraps the existing solution explorer rather than a control
	/// of its own.
	/// </summary>
	internal class VsSolutionExplorerWindow : VsToolWindow
	{
		private VsHierarchyWindow hierarchyWindow;

		public VsSolutionExplorerWindow(DbToolsPackage package,
			Control control,
			ControlCreatorCallback cbFunction,
			string caption,
			Image icon,
			string id)
			: base(package, Guid.Empty, control, cbFunction, caption, icon, id)
		{
			// Create the hierarchy window wrapper.
			//
			// It needs no initialization function since by default it
			// gets access to the standard window of the solution explorer. 
			hierarchyWindow = new VsHierarchyWindow();
		}

		/// <summary>
		/// Returns the control to host inside of the VS tool window frame
		/// </summary>
		public override System.Windows.Forms.Control HostedControl
		{
			get { return hierarchyWindow; }
		}

		/// <summary>
		/// Reported as created at once, since the wrapper needs no deferred creation.
		/// </summary>
		public override bool IsControlCreated
		{
			get { return true; }
		}
	}
}
