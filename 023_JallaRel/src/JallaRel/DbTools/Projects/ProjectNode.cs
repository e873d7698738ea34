/*
 * Represents the root node of a project tree and keeps it tied to the project file on disk.
 * Setting ProjectPath renames the node after the file and asks the parent hierarchy to refresh its
 * status. Rename moves or copies the project file and its ".user" companion to the new location,
 * then updates the path and status. The context menu offers export, save and connection
 * assignment; the connection item is enabled only when a connection's provider matches the
 * hierarchy factory's provider.
 */
namespace JallaRel.DbTools.Projects {
	using System;
	using System.IO;
	using System.Collections;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Drawing.Printing;
	using JallaRel.DbTools;
	using JallaRel.DbTools.Projects;
	using JallaRel.DbTools.Vs;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.Controls;

	internal class ProjectNode : ProjectFolder {
		private string projectPath;

		public ProjectNode(string projectPath) : base("", null) {
			// The node is its own project root.
			project = this;
			ProjectPath = projectPath;
			nodeType = "Project";
			CanDeleteNode = false;
			iconIndex = 131;
		}

		public string ProjectPath {
			get {
				return projectPath;
			}
			set {
				// Only a real change renames the node; the status refresh is skipped while no
				// hierarchy is attached.
				if (projectPath != value) {
					projectPath = value;
					Name = System.IO.Path.GetFileNameWithoutExtension(projectPath);
					if (ParentHierarchy != null) {
						ParentHierarchy.UpdateNodeStatus(this);
					}
				}
			}
		}

		[Browsable(false)]
		public override string Path {
			get {
				return base.Path;
			}
		}

		public void Rename(string text, bool copy, bool saving) {
			text = text.Trim();
			if (text == string.Empty) {
				throw new Exception(SR.TypeProjectFileName);
			}
			string oldPath = projectPath;
			string newName = System.IO.Path.GetFileNameWithoutExtension(text);
			string newPath;
			// "C:\p\Foo.proj" differs from its bare name "Foo", so the directory comes from text
			// ("C:\p"); a plain "Foo" keeps the current project directory.
			if (newName != text) {
				newPath = System.IO.Path.GetDirectoryName(text);
			} else {
				newPath = System.IO.Path.GetDirectoryName(projectPath);
			}
			// For a new project the last folder is replaced by one named after the project, so
			// "C:\p\Old" becomes "C:\p\Foo".
			if (((IProject)ParentHierarchy).IsNew) {
				newPath = System.IO.Path.GetDirectoryName(newPath);
				newPath = System.IO.Path.Combine(newPath, newName);
			}
			string extension = (ParentHierarchy as ProjectHierarchy).Factory.Extension;
			string fileName = System.IO.Path.Combine(newPath, newName + extension);
			if (fileName.Length > FileUtils.MaxFolderLength) {
				throw new DbToolsException(SR.ProjectNameTooLong);
			}
			// The length check runs first, so an over-long name throws even when nothing would
			// change.
			if (fileName == oldPath) {
				return;
			}
			// When no file exists yet, only the name and path are updated. Before a copy,
			// read-only is cleared on the target so the overwrite can succeed.
			if (File.Exists(oldPath)) {
				if (!Directory.Exists(newPath)) {
					Directory.CreateDirectory(newPath);
				}
				if (copy) {
					if (File.Exists(fileName)) {
						FileAttributes attr = File.GetAttributes(fileName);
						File.SetAttributes(fileName, attr & ~FileAttributes.ReadOnly);
					}
					File.Copy(oldPath, fileName, true);
				} else {
					File.Move(oldPath, fileName);
				}
			}
			// The old ".user" path is built before projectPath changes; an existing target is
			// deleted first because File.Move does not overwrite.
			oldPath = projectPath + ".user";
			Name = System.IO.Path.GetFileNameWithoutExtension(fileName);
			projectPath = fileName;
			fileName = System.IO.Path.Combine(newPath, newName + extension + ".user");
			if (File.Exists(oldPath)) {
				if (File.Exists(fileName)) {
					File.Delete(fileName);
				}
				File.Move(oldPath, fileName);
			}
			ParentHierarchy.UpdateNodeStatus(this);
		}

		protected override void RenameNode(string text) {
			Rename(text, false, false);
		}

		private void SaveProject_Click(object sender, EventArgs e) {
			ProjectHierarchy hier = ParentHierarchy as ProjectHierarchy;
			ServiceManager.ProjectManager.SaveProject(hier, ProjectSaveMode.RefreshFromRegistry);
		}
		private void AssignConnection_Click(object sender, EventArgs e) {
			(ParentHierarchy as ProjectHierarchy).PromptAndSetConnection();
		}

		private void ProjectExportToScript_Click(object sender, EventArgs e) {
			(ParentHierarchy as ProjectHierarchy).ExportToScript();
		}

		public override bool HasDataObject {
			get {
				return false;
			}
		}

		public override bool ConfirmDeleteNode() {
			return false;
		}

		public override void GetContextMenuItems(IList menuItems) {
			menuItems.Add(new ContextMenuItem(SR.ProjectExportToScript, new EventHandler(ProjectExportToScript_Click)));
			menuItems.Add(new ContextMenuItem(string.Format(SR.SaveProject, FileUtils.GetShortPath(Name, 40)), ServiceManager.ImageRepository.GetImage(101), true, new EventHandler(SaveProject_Click)));
			base.GetContextMenuItems(menuItems);
			ContextMenuItem item = new ContextMenuItem(SR.AssignConnectionProject, ServiceManager.ImageRepository.GetImage(206), false, new EventHandler(AssignConnection_Click));
			menuItems.Add(item);
			item.Enabled = false;
			foreach (IDataConnection conn in ServiceManager.Connections) {
				if (conn.Provider.Equals((ParentHierarchy as ProjectHierarchy).Factory.Provider)) {
					item.Enabled = true;
					break;
				}
			}
			// This runs last so that while deploying every item is disabled, including base items
			// and the connection item enabled above.
			foreach (ContextMenuItem it in menuItems) {
				it.Enabled &= !(ParentHierarchy as ProjectHierarchy).IsDeploying;
			}
		}
	}
}
