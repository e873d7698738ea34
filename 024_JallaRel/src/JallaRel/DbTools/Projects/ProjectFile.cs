/*
 * Represents a file node inside a database project and ties the node's lifetime to the editor
 * documents. A new, never-saved document bound to the node makes the node count as existing.
 * Closing that document removes the node again through the DocumentClosed handler, which the
 * constructor subscribes to the global document service. Deletion is two-step: ConfirmDeleteNode
 * stores the user's choice in _confirm, and OnDelete later reads it to decide whether to save the
 * open document and whether to also delete the file on disk.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.ComponentModel;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;


namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// Provides a project file.
	/// </summary>
	internal class ProjectFile : FileItem, IProjectItem
	{
		#region Variables
		/// <summary>
		/// Supplies the project name for prompts and, through its hierarchy, the node's
		/// ParentHierarchy.
		/// </summary>
		private ProjectNode _projectNode;
		/// <summary>
		/// Choice from ConfirmDeleteNode: 0 removes only the node, 1 also deletes the file, 2 or -1
		/// cancels.
		/// </summary>
		private int _confirm;
		/// <summary>
		/// Set only while DeleteFromHierarchy runs, so ConfirmDeleteNode skips the prompt.
		/// </summary>
		private bool _deleteNode;
		/// <summary>
		/// Set during OnDelete so that closing the document there does not re-enter
		/// DeleteFromHierarchy.
		/// </summary>
		private bool _closing;
		private bool _deployable;
		#endregion Variables

		/// <summary>
		/// Initializes a new instance of ProjectFile.
		/// </summary>
		public ProjectFile(string path, ProjectNode projectNode) : base(path, 134)
		{
			// Lower-casing lets ".SQL" and ".sql" match alike; other extensions keep the icon set
			// by the base constructor.
			string sExt = System.IO.Path.GetExtension(path).ToLower();

			// Sets the icon index provided the file extension
			if (sExt == ".sql")
				iconIndex = 509;
			else
			if (sExt == ".qry")
				iconIndex = 508;
			else
			if (sExt == ".txt")
				iconIndex = 139;
			else
			if (sExt == ".xml")
				iconIndex = 140;
			
			_projectNode = projectNode;
			// projectNode must already belong to a hierarchy, since the node takes that hierarchy
			// as its own.
			ParentHierarchy = projectNode.ParentHierarchy;

			ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(DocumentClosed);
		}

		/// <summary>
		/// Gets or sets the Deployable.
		/// </summary>
		public bool Deployable
		{
			get { return _deployable; }
			set { _deployable = value; }
		}

		/// <summary>
		/// Gets the Exists information.
		/// </summary>
		[Browsable(false)]
		public override bool Exists
		{
			get
			{
				bool bResult = base.Exists;

				// A file that is not on disk still counts as existing when an unsaved new document
				// is bound to this node.
				if (!bResult)
				{
					// Check if the document exists
					foreach (IDocument doc in ServiceManager.Documents)
						if (doc.IsNew && doc.Item == (INode) this)
							return true;
				}

				return bResult;
			}
		}

		/// <summary>
		/// Deletes the node from the hierarchy without asking for confirmation.
		/// </summary>
		public void DeleteFromHierarchy()
		{
			// Reset in finally so that a failed delete does not leave later deletes unprompted.
			_deleteNode = true;
			try
			{
				ParentHierarchy.HierarchyWindow.DeleteNode(this);
			}
			finally
			{
				_deleteNode = false;
			}
		}

		private void OpenFile(object sender, EventArgs e)
		{
			OnDoubleClick();
		}

		private void DeleteNode(object sender, EventArgs e)
		{
			DeleteFromHierarchy();
		}

		private void DocumentClosed(object sender, DocumentEventArgs e)
		{
			// Only a new, unsaved document counts, because its node has no file behind it once the
			// document is gone.
			if (!_closing && e.Document.Item == this && e.Document.IsNew)
				DeleteFromHierarchy();
		}

		#region IProjectItem Members
		[Browsable(false)]
		public IProject Project
		{
			get { return ParentHierarchy as IProject; }
		}

		[Browsable(false)]
		public string Type
		{
			get { return "ProjectFile"; }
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
			get { return base.CanDeleteNode && !(ParentHierarchy as DatabaseProjectHierarchy).IsDeploying; }
		}

		[Browsable(false)]
		public override bool CanEditText
		{
			get { return false; }
		}

		[Browsable(false)]
		public override int IconIndex
		{
			get 
			{
				// Find file in project
				CompletionItem projectItem = (ParentHierarchy as DatabaseProjectHierarchy).FindCompletionMember(Path);
				// Files that are not completion members in the project keep the base icon.
				if (projectItem == null)
					return base.IconIndex;

				// Custom icon image
				switch (projectItem.Type)
				{
					case 8L: return 1712;
					case 32L: return 4;
					case 128L: return 2;
					case 256L: return 3;
					case 512L: return 28;
					case 1024L: return 11;
					case 2048L: return 10;
					case 4096L: return 22;
					case 8192L: return 21;
					case 32768L: return 17;
					// These three type values share one icon; any value not listed falls back to
					// the base icon.
					case 65536L:
					case 131072L:
					case 262144L: return 16;
					case 2097152L: return 9;
					case 4194304L: return 32;
					case 8388608L: return 31;
					case 16777216L: return 34;
					case 268435456L: return 35;
					case 17592186044416L: return 29;
					case 70368744177664L: return 11;
					case 140737488355328L: return 33;
					default: return base.IconIndex;
				}
			}
		}

		public override bool ConfirmDeleteNode()
		{
			// base.Exists checks the disk only, so an unsaved new document is removed without a
			// prompt, with _confirm 0.
			if (!_deleteNode && base.Exists)
				_confirm = ServiceManager.Messages.ShowCustomMessage(null, string.Format(ResourceStrings2.FileDeleteQuestion(), Name, _projectNode.Name), Application.SafeTopLevelCaptionFormat,
					new string[] {ResourceStrings2.RemoveNode(), ResourceStrings2.DeleteFile(), ResourceStrings2.Cancel()}, 0, 2, MessageBoxIcon.Warning);
			else
				_confirm = 0;
         
			return _confirm < 2 && _confirm != -1;
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			ContextMenuItem deleteItem = new ContextMenuItem(ResourceStrings2.Delete(), new EventHandler(DeleteNode));
			((MenuItem) deleteItem).Enabled = !(ParentHierarchy as DatabaseProjectHierarchy).IsDeploying;
			menuItems.Add(deleteItem);
			if (Exists)
				menuItems.Add(new ContextMenuItem(ResourceStrings2.Open(), new EventHandler(OpenFile)));
		}

		public override void OnDelete()
		{
			_closing = true;
			try
			{
				// Try to find and close document
				IDocument doc = ServiceManager.Documents.FindDocument(Path);
				// With choice 0 pending changes are saved; with choice 1 they are dropped because
				// the file is about to be deleted. A refused close aborts the whole delete.
				if (doc != null && !ServiceManager.Documents.CloseDocument(doc, _confirm == 0 ? SaveChanges.Save : SaveChanges.DontSaveChanges))
					throw new OperationAbortedException();

				// Delete the file
				if (_confirm == 1)
					try
					{
						// Errors from the file system are rethrown as DbToolsException with the
						// same message.
						File.Delete(Path);
					}
					catch (Exception e)
					{
						throw new DbToolsException(e.Message, e);
					}

				// Remove the node
				((FolderItem) ParentNode).RemoveNode(this);
				ParentNode = null;
			}
			finally
			{
				_closing = false;
			}
		}

		public override bool OnDoubleClick()
		{
			if (Exists)
			{
				// Open file
				if (DocumentHelper.CreateTextDocument(Path, ((DatabaseProjectHierarchy)ParentHierarchy).Factory.Provider, false, ParentHierarchy, this) == null)
					return false;
			}
			else
				ServiceManager.Messages.ShowWarning(null, String.Format(ResourceStrings2.FileCantOpen(), Name));

			// Runs even when the file was missing and only a warning was shown; false is returned
			// only when no document could be created.
			ParentHierarchy.UpdateNodeStatus(this);
			return true;
		}
		#endregion INode Members
	}
}
