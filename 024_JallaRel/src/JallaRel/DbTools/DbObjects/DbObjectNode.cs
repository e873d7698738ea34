/*
 * Wraps a single database object as an explorer tree node, providing rename, delete confirmation,
 * clipboard, property-browser and context-menu behaviour for the object held in NodeObject. A
 * rename is converted through the connection's name converter, applied on the server through
 * generated DDL and then mirrored in the node. Refresh clears the completion cache entry, the
 * hierarchy listener and the open documents tied to the object. Subclasses turn context-menu
 * entries on through the protected flags, and the menu handlers open the DDL wizard, copy the name
 * or link the object into a project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.DbObjects
{
	#region DbObjectNode

	/// <summary>
	/// General implementation of Node interface for objects.
	/// </summary>
	internal class DbObjectNode : Node, IDbObjectNode
	{
		/// <summary>
		/// Clipboard identification.
		/// </summary>
		private static System.Windows.Forms.DataFormats.Format DatabaseNodeFormat = System.Windows.Forms.DataFormats.GetFormat(AppKeys.DatabaseNodeFormat);

		protected bool generateDdlWizardMenu;
		protected bool copyNameToClipboardMenu;
		protected bool addObjectToProject;
		/// <summary>
		/// When set, Refresh also removes this object from the connection's completion provider.
		/// </summary>
		protected bool m_nodeContextCache;

		/// <summary>
		/// Create a new DbObjectNode.
		/// </summary>
		/// <param name="nodeObject">Node object</param>
		public DbObjectNode(object nodeObject)
			: base(nodeObject)
		{
			// delete message
			m_deleteMessageText = ResourceStrings.DeleteObjectMessageFormat;
		}

		protected static IWin32Window DbExplorerWindow
		{
			get { return ((IToolWindow)ServiceManager.Explorer.Window).HostedControl; }
		}

		#region implements Node

		/// <summary>
		/// Return true if node is editable.
		/// </summary>
		public override bool IsEditable
		{
			get { return DbObject.IsRenamable; }
		}

		/// <summary>
		/// Indicate if node is valid (exists on connection).
		/// </summary>
		protected override bool IsValid
		{
			get { return DbObject.IsValid; }
		}

		/// <summary>
		/// A containing connection hierarchy takes precedence over the object's own schema type.
		/// </summary>
		protected SchemaType SchemaType
		{
			get
			{
				if (ParentHierarchy is ConnectionHierarchy)
				{
					return ((ConnectionHierarchy)ParentHierarchy).SchemaType;
				}
				else
				{
					return DbObject.SchemaType;
				}
			}
		}

		private DbObject DbObject
		{
			get { return (DbObject)NodeObject; }
		}

		public override System.Windows.Forms.IDataObject GetClipboardObject()
		{
			// Two formats are stored: the object itself under the node format registered from
			// AppKeys, and its full name as plain text, so a plain-text paste yields the qualified
			// name.
			System.Windows.Forms.IDataObject dataObject = new System.Windows.Forms.DataObject(DatabaseNodeFormat.Name, DbObject);
			dataObject.SetData(System.Windows.Forms.DataFormats.Text, DbObject.FullName);
			return dataObject;
		}

		public override string EditText
		{
			get
			{
				IdentifierQuoter objectNameInEditor = (IdentifierQuoter)DbObject.DataConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
				// The base text is converted to the editor's quoting style; RenameTo applies the
				// reverse conversion (FromEdit) to what the user typed.
				return objectNameInEditor.Format(base.EditText, IdentifierQuoteStyle.ToEdit);
			}
		}

		public override void RenameTo(string txt)
		{
			string newName = txt;

			string name = DbObject.Name;

			// The comparison uses the raw edited text before conversion, so text that differs only
			// in quoting still goes through conversion and the confirmation prompt.
			if (name != newName)
			{
				try
				{
					IdentifierQuoter objectNameInEditor = (IdentifierQuoter)DbObject.DataConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
					newName = objectNameInEditor.Format(newName, IdentifierQuoteStyle.FromEdit);

					if (ServiceManager.Messages.AskQuestion(null, String.Format(
						ResourceStrings.QueryObjectNameChangeFormat, name, newName)))
					{
						// Quotes are removed before the DDL is built and the name is stored, so
						// the object keeps its bare name.
						if (objectNameInEditor.IsNameEnclosedInQuotes(newName))
						{
							newName = objectNameInEditor.RemoveAllQuotes(newName);
						}

						// rename on the server
						String ddlBeforeRename = DbObject.GetDdlSetName(newName);

						// An empty DDL string means nothing runs on the server, and only the
						// object's own names are changed.
						if (ddlBeforeRename != String.Empty)
						{
							DbObjectDocument.ExecuteIntoSqlLogFormatted(null, ddlBeforeRename, true);
						}

						DbObject.SetName(newName);

						DbObject.SetLogicalName(newName);

						ParentHierarchy.UpdateNodeStatus(this);

						ServiceManager.Output.OutputString("General", String.Format(
							ResourceStrings.NameChange_SuccessfullyMessageFormat, name, newName),
							(ServiceManager.Output.ActivePane != "SQL Log"));
					}
				}
				catch (Exception e)
				{
					// The failure is logged to the SQL Log pane and then rethrown, so the caller
					// still sees the exception.
					ServiceManager.Output.OutputString("SQL Log", String.Format(
						ResourceStrings.WriteIntoSqlLogFormat, e.Message));
					throw;
				}
			}
		}

		public override void Refresh()
		{
			// The base delete handling runs first, then the cache, listener and document cleanup.
			base.OnDelete();

			if (m_nodeContextCache)
			{
				CompletionSource cp = ((DataConnectionSupport)DbObject.DataConnectionSupport).CompletionProvider;

				if (cp != null)
				{
					cp.RemoveDbObject(DbObject.Name, DbObject.Owner, DbObject.ObjectType);
				}
			}

			if (DbObject.ParentHierarchy != null)
			{
				((ExplorerHierarchy)ParentHierarchy).RemoveHierarchyListener(DbObject.ParentHierarchy);
			}

			// close alll dependent documents which are not closed here
			IDocument doc;
			// Both the object's editor document and its data document are closed without saving.
			doc = ServiceManager.Documents.FindDocument(DocumentManager.GetDocumentName(DbObject));
			if (doc != null)
			{
				ServiceManager.Documents.CloseDocument(doc, SaveChanges.No);
			}

			doc = DocumentManager.GetDataDocument(DbObject);
			if (doc != null)
			{
				ServiceManager.Documents.CloseDocument(doc, SaveChanges.No);
			}
		}

		public virtual void ShowObject()
		{
			DocumentManager.ActivateIDbObject(this, DbObject);
		}

		public override bool DeleteQuestion()
		{
			return ServiceManager.Messages.AskQuestionFormatted((ParentHierarchy.HierarchyWindow as IWin32Window), m_deleteMessageText, DbObject.FullName);
		}

		public void CheckObjectValid()
		{
			// Validity is read before and after ForceIsValid. The finally block compares the two
			// values even if ForceIsValid throws, and the node status is refreshed only when the
			// value changed.
			bool iv = IsValid;
			try
			{
				DbObject.ForceIsValid();
			}
			finally
			{
				if (iv != IsValid)		// changed, so send a notification ...
				{
					ParentHierarchy.UpdateNodeStatus(this);
				}
			}
		}

		public override object GetBrowseObject()
		{
			return BrowseObjects.CreateBrowseObject(DbObject.ObjectType, DbObject, DbObject.FullName);
		}

		public override void BuildContextMenu(IList pMenuList)
		{
			ContextMenuItem item = null;

			// The Add to Project entry appears only when the flag is set and at least one project
			// is open.
			if (addObjectToProject && ServiceManager.ProjectManager.Projects != null && ServiceManager.ProjectManager.Projects.Length > 0)
			{
				item = new ContextMenuItem(ResourceStrings.CommandText_AddToProject);

				bool enabled = false;

				// With one project, the entry is clicked directly and its text gets the project
				// name appended. With several, each project becomes a sub-item, enabled when that
				// project has no connection or shares this object's connection support.
				if (ServiceManager.ProjectManager.Projects.Length == 1)
				{
					IProject project = ServiceManager.ProjectManager.Projects[0];

					enabled = project != null
						&& (project.Connection == null || project.Connection.ConnectionSupport == DbObject.DataConnectionSupport);

					if (enabled)
					{
						item.Click += new EventHandler(onAddToProject);
						item.Text += String.Format(" '{0}'", ServiceManager.ProjectManager.Projects[0].Name);
					}
				}
				else
				{
					foreach (IProject project in ServiceManager.ProjectManager.Projects)
					{
						ContextMenuItem itemProject = new ContextMenuItem(project.Name, new EventHandler(onAddToProject));
						itemProject.Enabled = project.Connection == null || project.Connection.ConnectionSupport == DbObject.DataConnectionSupport;
						item.MenuItems.Add(itemProject);
					}

					enabled = item.MenuItems.Count > 0;
				}

				item.Enabled = enabled;
				pMenuList.Add(item);
			}

			if (generateDdlWizardMenu)
			{
				pMenuList.Add(new ContextMenuItem(ResourceStrings.GenerateDdlWizardPopupMenu, false, new EventHandler(OnGenerateDdlWizardCommand)));
			}

			if (copyNameToClipboardMenu)
			{
				pMenuList.Add(new ContextMenuItem(ResourceStrings.CommandText_CopyNameToClipboard, false, new EventHandler(onCopyNameToClipboard)));
			}

			// add separator, if there is any item in the general part of menu
			if (pMenuList.Count > 0)
			{
				((ContextMenuItem)pMenuList[pMenuList.Count - 1]).BeginGroup = true;
			}
		}

		#endregion

		protected void RefreshDdl()
		{
			// The object's current DDL is executed into the SQL log before the object reloads its
			// DDL.
			DbObjectDocument.ExecuteIntoSqlLogFormatted(null, DbObject.Ddl, true);
			DbObject.RefreshDdl();
		}

		/// <summary>
		/// Executes generate ddl wizard command.
		/// </summary>
		protected void OnGenerateDdlWizardCommand(object sender, EventArgs e)
		{
			try
			{
				GenerateDdlWizard wizard
					= (GenerateDdlWizard)DbObject.DataConnectionSupport.Factory.CreateObject("GenerateDdlWizard");

				// The wizard is bound to the object's own connection support, whereas the
				// collection node may fall back to the current connection.
				wizard.SetDataConnectionSupport(DbObject.DataConnectionSupport);
				wizard.Node = this;

				OperationRunner.Run(wizard);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		private void onCopyNameToClipboard(Object sender, System.EventArgs e)
		{
			ClipboardHelper.CopyName(DbObject);
		}

		private void onAddToProject(Object sender, System.EventArgs e)
		{
			IProject prj = null;
			foreach (IProject p in ServiceManager.ProjectManager.Projects)
			{
				// Sub-items carry the bare project name and match here. The single-project item's
				// text has extra wording, so it matches no project and falls through to the first
				// project below.
				if (p.Name == ((ContextMenuItem)sender).Text)
				{
					prj = p;
					break;
				}
			}

			if (prj == null && ServiceManager.ProjectManager.Projects.Length > 0)
			{
				prj = ServiceManager.ProjectManager.Projects[0];
			}

			if (prj != null)
			{
				try
				{
					prj.AddDbObjectLink(DbObject);
				}
				catch (Exception ex)
				{
					// Errors are shown against the explorer window instead of being thrown back to
					// the menu.
					ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
				}
			}
		}
	}

	#endregion
}
