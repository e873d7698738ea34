/*
 * Represents an index in the database explorer tree and handles editing and deleting it. Both
 * paths end by writing AlteredMessage, formatted with the owner's full name, to the General output
 * pane. Editing also refreshes the owning object through the parent hierarchy.
 */
#region Using Directives

using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using IDataObject = System.Windows.Forms.IDataObject;

#endregion

internal class IndexNode : DbObjectNode
{
	/// <summary>
	/// Format string with one placeholder for the owner's full name, shared by OnDelete and
	/// EditIndex.
	/// </summary>
	protected string AlteredMessage = StringsRes.TableAltered;

	public IndexNode(IContainerObject containerObject)
		: base(containerObject)
	{
		this.confirmDropText = ResourceStrings2.DropIndexQuestion;
		this.IsAlwaysLeaf = false;
		this.CanDeleteNode = true;
	}

	public override int IconIndex
	{
		get
		{
			// Unique indexes get the constraint icon and others the index icon. The choice is
			// stored in the inherited iconIndex field, and the value returned is whatever the base
			// getter yields.
			if (((DbIndex)NodeObject).Unique)
			{
				iconIndex = (int)INodeIconIndexes.Constraint;
			}
			else
			{
				iconIndex = (int)INodeIconIndexes.Index;
			}
			return base.IconIndex;
		}
	}

	DbIndex DbIndex
	{
		get { return (DbIndex)NodeObject; }
	}

	public override bool HasReferences
	{
		get
		{
			return true;
		}
	}

	#region Public methods
	#region ContextMenu
	public override void GetContextMenuItems(IList menuItems)
	{
		menuItems.Add(new ContextMenuItem(ResourceStrings2.EditIndexMenuItem, new EventHandler(EditIndex)));
	}

	#endregion

	public override bool OnDoubleClick()
	{
		EditIndex(NodeObject, new EventArgs());
		return true;
	}

	public override void OnDelete()
	{
		// The object is dropped before the base node removal runs. The message is written only if
		// both calls return without throwing.
		DeleteObject();
		base.OnDelete();
		ServiceManager.Output.OutputString("General", string.Format(AlteredMessage, DbIndex.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
	}

	#endregion

	#region Event Handlers
	protected void EditIndex(object sender, EventArgs e)
	{
		// Stays true if the validity check throws, so nothing is refreshed. From the owner reload
		// onward it is false until the edit completes, so a cancelled dialog or any exception
		// makes finally refresh the owner.
		bool success = true;
		try
		{
			DbIndex.CheckObjectValid();
			DbObject owner = DbIndex.OwnerObject;
			success = false;
			owner.Describe(false);
			string fullName = DbIndex.FullName;
			if (DbObjectEditorForm.EditObject(DbIndex, owner))
			{
				// The name captured before the dialog is compared afterwards, and RenameObject
				// receives the new name first and the old one second.
				if (fullName != DbIndex.FullName)
					DbIndex.ConnectionSupport.DbObjectManager.RenameObject(DbIndex, DbIndex.FullName, fullName);
				((HierarchyBase)ParentHierarchy).ModifyObject(owner);
				success = true;
				ParentHierarchy.UpdateNodeStatus(this);
				ServiceManager.Output.OutputString("General", string.Format(AlteredMessage, owner.FullName), ServiceManager.Output.ActivePane != "SQL Log");
			}
		}
		catch (Exception x)
		{
			ServiceManager.Messages.ShowError(DbObjectNode.ExplorerWindow, x);
		}
		finally
		{
			if (!success)
			{
				((HierarchyBase)ParentHierarchy).ModifyObject(DbIndex.OwnerObject);
			}
		}
	}

	#endregion
}
