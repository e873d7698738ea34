using System;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace Devart.SytaTor.Projects
{
	/// <summary>
	/// A tool window control that shows the open projects as trees. Commands that a project does
	/// not handle go to the tree view (ProjectTreeView), which passes them to its active control.
	/// </summary>
	internal class HostControl : ToolWindowControl
	{
		protected readonly HierarchyControl hierarchyControl = new HierarchyControl();

		public HostControl()
		{
			hierarchyControl.Dock = DockStyle.Fill;
			Controls.Add(hierarchyControl);
		}

		public ICommandTarget ProjectTreeView
		{
			get { return this; }
		}

		public IHierarchyWindow HierarchyWindow
		{
			get { return hierarchyControl; }
		}
	}

	/// <summary>
	/// The Project Explorer: the projects of the project service, added and removed as they open
	/// and close.
	/// </summary>
	internal sealed class ProjectManagerControl : HostControl
	{
		public ProjectManagerControl()
		{
			HelpKeyword = CommonHelpKeywords.ProjectExplorer;
			IProjectService service = ServiceManager.Projects;
			foreach (IProject project in service.Projects)
				hierarchyControl.AddHierarchy(project);
			service.ProjectAdded += OnProjectAdded;
			service.ProjectRemoved += OnProjectRemoved;
			hierarchyControl.SetupUI();
		}

		public override string ShortcutContext
		{
			get { return "ProjectManager"; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !ServiceManager.DesignMode && ServiceManager.IsServiceLoaded(typeof(IProjectService)))
			{
				ServiceManager.Projects.ProjectAdded -= OnProjectAdded;
				ServiceManager.Projects.ProjectRemoved -= OnProjectRemoved;
			}
			base.Dispose(disposing);
		}

		private void OnProjectAdded(IProject project)
		{
			hierarchyControl.AddHierarchy(project);
		}

		private void OnProjectRemoved(IProject project)
		{
			hierarchyControl.RemoveHierarchy(project);
		}
	}

	/// <summary>
	/// Asks where a new project is to be saved.
	/// </summary>
	internal static class SaveNewProjectForm
	{
		/// <summary>projectPath changes only when the user confirms; addToWorkspace shows that the project joins the open ones.</summary>
		public static bool Show(IProject project, ref string projectPath, bool addToWorkspace)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Title = project.Name;
				dialog.FileName = projectPath;
				if (project.Factory != null && !string.IsNullOrEmpty(project.Factory.Filter))
					dialog.Filter = project.Factory.Filter;
				if (dialog.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					return false;
				projectPath = dialog.FileName;
				return true;
			}
		}
	}
}
