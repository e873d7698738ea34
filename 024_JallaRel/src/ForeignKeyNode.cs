/*
 * Adds foreign-key behaviour to the index tree node: a separate icon for valid keys, an edit menu
 * entry and double-click editing. Editing checks the key, reloads its owning table, opens the
 * editor dialog and applies any rename through the object manager. It then refreshes the table in
 * the parent hierarchy and logs the change.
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
using IDataObject=System.Windows.Forms.IDataObject;
#endregion

internal class ForeignKeyNode : IndexNode
{
	public ForeignKeyNode(IContainerObject containerObject)
		: base(containerObject)
	{
		this.confirmDropText = ResourceStrings2.DropForeignKeyQuestion;
	}

	public override int IconIndex
	{
		get
		{
			// Keys that are not valid fall through to IndexNode's getter, which picks the icon
			// from the Unique flag.
			if(IsValid)
			{
				iconIndex = (int)INodeIconIndexes.KeyConstraint;
				return iconIndex;
			}
			return base.IconIndex;
		}
	}

	#region Members

	DbForeignKey ForeignKey 
	{ 
		get { return (DbForeignKey)NodeObject; } 
	}

	#endregion

	#region Public methods
	#region ContextMenu

	/// <summary>
	/// Does not call the base method, so IndexNode's index edit entry is left out of this menu.
	/// </summary>
	public override void GetContextMenuItems(IList menuItems)
	{
		menuItems.Add(new ContextMenuItem(ResourceStrings2.EditForeignKeyMenuItem, new EventHandler(EditForeignKey)));
	}

	#endregion

	public override bool OnDoubleClick()
	{
		EditForeignKey(NodeObject, new EventArgs());
		return true;
	}

	#endregion

	#region Event Handlers
	protected void EditForeignKey(object sender, EventArgs e)
	{
		// Starts true so that a failure in CheckObjectValid skips the refresh in finally. It is
		// set false just before the owner is reloaded, so a later exception or a cancelled dialog
		// still runs ModifyObject on the owner.
		bool success = true;
		try
		{
			ForeignKey.CheckObjectValid();
			DbTable table = ForeignKey.OwnerObject as DbTable;
			success = false;
			table.Describe(false);
			string fullName = ForeignKey.FullName;
			if (DbObjectEditorForm.EditObject(ForeignKey, ForeignKey.OwnerObject))
			{
				// RenameObject gets the new name before the old one: renaming FK1 to FK2 passes
				// (key, FK2, FK1).
				if (fullName != ForeignKey.FullName)
					ForeignKey.ConnectionSupport.DbObjectManager.RenameObject(ForeignKey, ForeignKey.FullName, fullName);
				((HierarchyBase)ParentHierarchy).ModifyObject(ForeignKey.OwnerObject);
				success = true;
				ParentHierarchy.UpdateNodeStatus(this);
				ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, ForeignKey.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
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
				((HierarchyBase)ParentHierarchy).ModifyObject(ForeignKey.OwnerObject);
			}
		}
	}

	#endregion
}
