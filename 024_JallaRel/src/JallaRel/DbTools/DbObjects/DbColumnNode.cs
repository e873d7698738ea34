/*
 * Explorer tree node for a table or view column. It picks its label from the ShowColumnDetails
 * option and allows deletion and renaming only when the column is editable. It opens either an
 * editor or a read-only viewer. Editing describes the owning object first, applies any rename
 * through the connection's object manager, and asks the hierarchy to refresh the owner afterward,
 * even when the editor throws or is cancelled. Deletion is refused when the owning table has this
 * one column only.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <include file='doc\DbClasses.uex' path='docs/doc[@for="DbColumnNode"]/*'/>
	internal class DbColumnNode : DbObjectNode
	{
		/// <include file='doc\DbClasses.uex' path='docs/doc[@for="DbColumnNode.DbColumnNode"]/*'/>
		public DbColumnNode(object nodeObject) : base(nodeObject)
		{
			// Icon and drop prompt are fixed at construction; deletion is enabled here, but
			// CanDeleteNode below narrows it to editable columns.
			this.iconIndex = (int)DbInstanceImage.Column;
			this.confirmDropText = SR.ConfirmDropColumn;

			CanDeleteNode = true;
		}

		public override bool HasReferences
		{
			get
			{
				return true;
			}
		}
		
		public override bool CanDeleteNode
		{
			get
			{
				// Both the base flag and Editable must hold, so a virtual column or a column under
				// a view cannot be deleted even though the constructor enables deletion.
				return base.CanDeleteNode && Editable;
			}
		}

		public override string Text
		{
			get
			{
				// With no options service available, the plain base label is used.
				IOptionService optionService = ServiceManager.Options;
				if (optionService == null)
					return base.Text;

				// The option value is cast straight to bool, so the option must hold a boolean
				// value.
				bool showColumnDetails = (bool)optionService.GetValue("ShowColumnDetails");
				if (showColumnDetails)
				{
					return DbColumn.GetDetailedColumnInfo(false);
				}
				else
				{
					return base.Text;
				}
			}
		}

		public override string EditText
		{
			get
			{
				// The edit text is the column name run through the connection's name converter,
				// upper-cased and quoted where it contains spaces.
				SchemaObjectNameConverter dbObjectNameConerter = (SchemaObjectNameConverter)GetDbObject().ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
				return dbObjectNameConerter.Validate(GetDbObject().Name, ValidateOptions.ToUpper | ValidateOptions.QuoteSpaces);
			}
		}

		private DbColumn DbColumn
		{
			get
			{
				return (DbColumn)this.NodeObject;
			}
		}

		protected virtual bool Editable
		{
			get 
			{
				// All four conditions are needed: not virtual, owned by a DbTable, placed under a
				// collection node, and the owner not a view.
				return !DbColumn.IsVirtual && (DbColumn.OwnerObject is DbTable) && (ParentNode is DbCollectionNode) && !(DbColumn.OwnerObject is IDbView);
			}
		}

		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			// The message goes to the General pane; the third argument is true unless the SQL Log
			// pane is the active one.
			ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, DbColumn.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
		}
		
		public override bool OnDoubleClick()
		{
			// Virtual columns ignore the double-click, but the event is still reported as handled.
			if(!DbColumn.IsVirtual)
				EditClick(NodeObject, EventArgs.Empty);
			return true;
		}
		
		public override void GetContextMenuItems(IList menuItems)
		{
			menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage((int)DbInstanceImage.Privileges), new EventHandler(DbSecurityNode.GrantManagerClick)));
			string menuText = Editable ? SR.DbColumn_EditColumn : SR.DbColumn_ViewColumn;
			// The Privileges entry is always added; the edit entry reads Edit or View depending on
			// Editable, and it is disabled for virtual columns.
			menuItems.Add(new ContextMenuItem(menuText, new EventHandler(EditClick)){Enabled = !DbColumn.IsVirtual});
		}

		private void EditClick(object sender, EventArgs e)
		{
			bool operationCompleted = true;
			
			try
			{
				DbColumn.CheckObjectValid();
				
				if (Editable)
				{
					DbObject owner = DbColumn.OwnerObject;
					// Cleared before describing and editing, so the finally block refreshes the
					// owner if anything below throws or the editor returns false.
					operationCompleted = false;
					
					owner.Describe(false);
					string oldName = DbColumn.FullName;
					if (DbObjectEditorForm.EditObject(DbColumn, owner))
					{
						if (oldName != DbColumn.FullName)
						{
							// A changed full name is passed to the object manager together with
							// the old name.
							DbColumn.ConnectionSupport.DbObjectManager.RenameObject(DbColumn, DbColumn.FullName, oldName);
						}
						((HierarchyBase)ParentHierarchy).ModifyObject(owner);
						operationCompleted = true;
						ParentHierarchy.UpdateNodeStatus(this);
						
						ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, owner.FullName), ServiceManager.Output.ActivePane != "SQL Log");
					}
				}
				else
				{
					// View Column
					DbObjectEditorForm.ViewObject(DbColumn);
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
			finally
			{
				// Runs after a cancelled or failed edit, so the owner is still refreshed in the
				// hierarchy.
				if (!operationCompleted)
				{
					((HierarchyBase)ParentHierarchy).ModifyObject(DbColumn.OwnerObject);
				}
			}
		}

		public override bool ConfirmDeleteNode()
		{
			IDbTable table = DbColumn.OwnerObject as IDbTable;
			// Deleting a table's only column triggers a warning and the delete is refused; other
			// owners fall through to the base confirmation.
			if (table != null && table.Columns.Count == 1)
			{
				ServiceManager.Messages.ShowWarning(null, ErrorsRes.DbObjectEditor_EmptyColumns);
				return false;
			}
			return base.ConfirmDeleteNode();
		}
	}
}
