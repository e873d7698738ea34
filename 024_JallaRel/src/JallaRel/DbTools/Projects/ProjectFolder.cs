/*
 * Represents a folder node in a database project and lets the user add files to it. The context
 * menu adds existing files through a file dialog, or hands new-item creation to Visual Studio's
 * Add New Item command via the project's command target. AddFile builds a ProjectFile, optionally
 * opens an unsaved document for it, and registers it with the hierarchy. Subfolders created
 * through CreateNewFolder keep the same projectNode, so every file below shares one project.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;

using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// Provides a project folder.
	/// </summary>
	internal class ProjectFolder : FolderItem, IProjectItem
	{
		#region Variables
		/// <summary>
		/// Passed on to each new file and subfolder, and named in warnings and delete prompts.
		/// </summary>
		protected ProjectNode projectNode;
		#endregion Variables
		
		/// <summary>
		/// Initializes a new instance of ProjectFolder.
		/// </summary>
		public ProjectFolder(string path, ProjectNode parentNode) : base(path, true)
		{
			projectNode = parentNode;
		}

		private void AddFile(object sender, EventArgs e)
		{
			AddItems(false);
		}

		private void NewFile(object sender, EventArgs e)
		{
			AddItems(true);
		}

		#region Private Methods
		public void AddItems(bool newItem)
		{
			// Check folder exists - it'll be a shell node if it doesn't
			if (!Exists)
			{
				// A folder missing on disk gets an overlay marker and accepts no files.
				OverlayIndex = 215;
				return;
			}

			if (!newItem)
			{
				// Add existing files
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = ResourceStrings2.ModelFileFilter() + "|" + ResourceStrings2.ScriptSqlFilter() + "|" + ResourceStrings2.ExecutableQueryFilter()
					+ "|" + ResourceStrings2.QueryFileFilter() + "|" + ResourceStrings2.TextFileFilter() + "|" + GlossaryRes.AnyFileFilter;
				// Filter indexes are 1-based, so the first of the six joined filters is
				// preselected.
				dlg.FilterIndex = 1;
				dlg.Multiselect = true;
				dlg.RestoreDirectory = true;
				
				if (dlg.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
					try
					{
						// Files already in the hierarchy are skipped with a warning; an exception
						// stops the loop, leaving files added so far in place.
						foreach (string fileName in dlg.FileNames)
							if ((ParentHierarchy as DatabaseProjectHierarchy).GetFileByMoniker(fileName, false) != null)
								ServiceManager.Messages.ShowWarning(null, string.Format(ResourceStrings2.AddFileExistsInHierarchy(), fileName, projectNode.Name));
							else
								AddFile(fileName);
					}
					catch (Exception e)
					{
						ServiceManager.Messages.ShowMessage(null, e.Message);
					}
			}
			else
			{
				// Add new item
				Guid std97CmdId = typeof(VSConstants.VSStd97CmdID).GUID;
				((IOleCommandTarget)((DatabaseProjectHierarchy)ParentHierarchy).VsProjectHandle).Exec(ref std97CmdId,
					(uint)VSConstants.VSStd97CmdID.AddNewItem, 0, IntPtr.Zero, IntPtr.Zero);
			}
		}

		public ProjectFile AddFile(string fileName)
		{
			return AddFile(fileName, false, false);
		}

		public ProjectFile AddFile(string fileName, bool dummyFile, bool saveChanges)
		{
			// Create new file node
			ProjectFile newFile = new ProjectFile(fileName, projectNode);
			// The parent is set before any document is created so the new node already belongs to
			// this folder.
			newFile.ParentNode = this;
			
			if (dummyFile)
			{
				// Create a new file (dummy)
				string documentType = string.Compare(System.IO.Path.GetExtension(fileName), ".qry", true) == 0 ? ConfigRes.Design : ConfigRes.Text;
				IDocument doc = ServiceManager.Documents.CreateDocument(newFile.Name, (ParentHierarchy as DatabaseProjectHierarchy).Factory.Provider,
					documentType, saveChanges, ParentHierarchy, newFile);

				// Marked modified so the new document is treated as unsaved and will prompt to
				// save.
				doc.Modified = true;

				// Create a window
				if (doc.Window == null)
					ServiceManager.Windows.CreateDocumentWindow(doc);

				doc.Window.Activate();
			}
			else
			{
				// Find doc and reassociates item so Save As works
				IDocument doc = ServiceManager.Documents.FindDocument(fileName);
				// Rebinding an already open document to the new node makes a later Save As act on
				// it.
				if (doc != null)
					doc.Item = newFile;
			}

			((HierarchyBase)ParentHierarchy).AddObject(newFile);
      
			return newFile;
		}   

		protected override FolderItem CreateNewFolder(string path)
		{
			return new ProjectFolder(path, projectNode);
		}
		#endregion

		#region IProjectItem Members
		[Browsable(false)]
		public IProject Project
		{
			get { return ParentHierarchy as IProject; }
		}

		[Browsable(false)]
		public string Type
		{
			get { return "ProjectFolder"; }
		}

		public object GetProperty(string propertyName)
		{
			throw new NotSupportedException();
		}
		#endregion IProjectItem Members

		#region INode Members
		[Browsable(false)]
		public override bool CanDeleteNode
		{
			// Deleting and renaming are blocked while the project is deploying.
			get{ return base.CanDeleteNode && !(ParentHierarchy as DatabaseProjectHierarchy).IsDeploying; }
		}

		[Browsable(false)]
		public override bool CanEditText
		{
			get{ return base.CanEditText && !(ParentHierarchy as DatabaseProjectHierarchy).IsDeploying; }
		}

		public override bool ConfirmDeleteNode()
		{
			// Ask user if wants a node deleted
			return ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings2.FolderDeleteQuestion(), Name, projectNode.Name);
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			// Base entries come first, then the two add commands.
			base.GetContextMenuItems(menuItems);
			
			// Add items
			menuItems.Add(new ContextMenuItem(ResourceStrings2.AddExistingFile(), 100, false, new EventHandler(AddFile)));
			menuItems.Add(new ContextMenuItem(ResourceStrings2.AddNewFile(), 135, false, new EventHandler(NewFile)));
		}
		#endregion INode Members
	}
}
