/*
 * Tree nodes for indexes, foreign keys, and unique or primary keys, each picking its icon from the
 * object's state and offering one edit item in the context menu. DbForeignKeyNode and
 * DbUniqueKeyNode derive from DbIndexNode, reuse its delete handling and fall back to its
 * unique/non-unique icon choice. Every edit handler follows the same order: validate the object,
 * describe the owner and open the editor. After a saved edit it renames the object in the manager
 * if the full name changed, refreshes the owner in the hierarchy, updates the node status and logs
 * that the table was altered.
 */
#define RELEASE
#define TRACE
#undef CaseSensitive
#define MONOTOUCH
namespace JallaRel.DbTools.DbObjects
{
    using System;
    using System.Collections;

    using JallaRel.XUtils;
    using JallaRel.DbTools.Controls;
    using JallaRel.DbTools.Security;
    using JallaRel.DbTools.DbEditors;
    using JallaRel.DbTools.Utils;
    using JallaRel.DbTools.DbEditors.MySql;
    using JallaRel.XData;
    using JallaRel.DbTools.Data;
    using System.Windows.Forms;
    using JallaRel.Common;

    internal class DbIndexNode : DbObjectNode
    {
        /// <summary>
        /// Protected so derived nodes can change the message. The delete and edit handlers here and
        /// DbUniqueKeyNode's edit use it, while the foreign key edit formats
        /// StringsRes.TableAltered directly.
        /// </summary>
        protected string alteredText = StringsRes.TableAltered;

        public DbIndexNode(IContainerObject containerObject)
            : base(containerObject)
        {
            confirmDropText = SR.ConfirmDropIndex;
            // Not forced to be a leaf, so the node can show children.
            IsAlwaysLeaf = false;
            CanDeleteNode = true;
        }

        public override int IconIndex
        {
            get
            {
                // The field is set before base.IconIndex is read, so a unique index shows icon 7
                // and any other index shows 8.
                if ((NodeObject as DbIndex).Unique)
                    iconIndex = 7;
                else
                    iconIndex = 8;
                return base.IconIndex;
            }
        }

        DbIndex DbIndex
        {
            get { return (DbIndex)NodeObject; }
        }

        public override bool HasReferences
        {
            get { return true; }
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            ContextMenuItem item = new ContextMenuItem(SR.DbIndex_Edit, new EventHandler(EditIndexClick));
            menuItems.Add(item);
        }

        public override bool OnDoubleClick()
        {
            EditIndexClick(NodeObject, new EventArgs());
            return true;
        }

        public override void OnDelete()
        {
            DeleteObject();

            base.OnDelete();
            ServiceManager.Output.OutputString("General",
                String.Format(alteredText, DbIndex.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
        }

        protected void EditIndexClick(Object sender, EventArgs e)
        {
            // False from just before Describe until the owner has been refreshed after a saved
            // edit, so a cancel or a failure after Describe still refreshes the owner in finally,
            // and a failure before it refreshes nothing.
            bool uiHier_Modified = true;
            try
            {
                DbIndex.CheckObjectValid();

                DbObject ownObj = (DbObject)DbIndex.OwnerObject;
                uiHier_Modified = false;
                ownObj.Describe(false);
                string oldName = DbIndex.FullName;
                if (DbObjectEditorForm.EditObject(DbIndex, ownObj))
                {
                    // RenameObject gets the new full name first, then the old one.
                    if (oldName != DbIndex.FullName)
                        DbIndex.ConnectionSupport.DbObjectManager.RenameObject(
                            DbIndex, DbIndex.FullName, oldName);
                    (ParentHierarchy as HierarchyBase).ModifyObject(ownObj);

                    uiHier_Modified = true;
                    ParentHierarchy.UpdateNodeStatus(this);
                    ServiceManager.Output.OutputString("General",
                        String.Format(alteredText, (ownObj as DbObject).FullName), ServiceManager.Output.ActivePane != "SQL Log");
                }
            }
            catch (Exception except)
            {
                ServiceManager.Messages.ShowError(DbExplorerWindow, except);
            }
            finally
            {
                if (!uiHier_Modified)
                    (ParentHierarchy as HierarchyBase).ModifyObject(DbIndex.OwnerObject);
            }
        }
    }

    internal class DbForeignKeyNode : DbIndexNode
    {
        public DbForeignKeyNode(IContainerObject containerObject)
            : base(containerObject)
        {
            confirmDropText = SR.ConfirmDropConstraint;
        }

        public override int IconIndex
        {
            get
            {
                // A valid foreign key always shows icon 6; otherwise DbIndexNode's choice of 7 or
                // 8 applies.
                if (IsValid)
                {
                    iconIndex = 6;
                    return iconIndex;
                }
                return base.IconIndex;
            }
        }

        DbForeignKey DbForeignKey
        {
            get { return (DbForeignKey)NodeObject; }
        }
        public override void GetContextMenuItems(IList menuItems)
        {
            ContextMenuItem item = new ContextMenuItem(SR.DbForeignKey_Edit, new EventHandler(EditForeignKeyClick));
            menuItems.Add(item);
        }

        public override bool OnDoubleClick()
        {
            EditForeignKeyClick(NodeObject, new EventArgs());
            return true;
        }

        protected void EditForeignKeyClick(Object sender, EventArgs e)
        {
            bool uiHier_Modified = true;
            try
            {
                DbForeignKey.CheckObjectValid();

                // Unlike the other handlers, the owner is cast to DbTable for Describe, while the
                // editor and the later refresh use OwnerObject directly.
                DbTable ownObj = (DbForeignKey.OwnerObject as DbTable);
                uiHier_Modified = false;
                ownObj.Describe(false);
                string oldName = DbForeignKey.FullName;
                if (DbObjectEditorForm.EditObject(DbForeignKey, DbForeignKey.OwnerObject))
                {
                    if (oldName != DbForeignKey.FullName)
                        DbForeignKey.ConnectionSupport.DbObjectManager.RenameObject(
                            DbForeignKey, DbForeignKey.FullName, oldName);
                    (ParentHierarchy as HierarchyBase).ModifyObject(DbForeignKey.OwnerObject);

                    uiHier_Modified = true;
                    ParentHierarchy.UpdateNodeStatus(this);
                    ServiceManager.Output.OutputString("General",
                        String.Format(StringsRes.TableAltered, DbForeignKey.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
                }
            }
            catch (Exception except)
            {
                ServiceManager.Messages.ShowError(DbExplorerWindow, except);
            }
            finally
            {
                if (!uiHier_Modified)
                    (ParentHierarchy as HierarchyBase).ModifyObject(DbForeignKey.OwnerObject);
            }
        }
    }

    internal class DbUniqueKeyNode : DbIndexNode
    {
        public DbUniqueKeyNode(IContainerObject containerObject)
            : base(containerObject)
        {
            // Overwritten by IconIndex on each read, which gives 5 for a primary key and otherwise
            // 7 or 8 from DbIndexNode.
            iconIndex = 7;
            confirmDropText = SR.ConfirmDropConstraint;
        }

        public override int IconIndex
        {
            get
            {
                if (DbUniqueKey.IsPrimary)
                {
                    iconIndex = 5;
                    return iconIndex;
                }
                return base.IconIndex;
            }
        }

        DbUniqueKey DbUniqueKey
        {
            get { return (DbUniqueKey)NodeObject; }
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            String editMenuText;
            // The same handler edits both kinds of key; only the menu text differs.
            if (DbUniqueKey.IsPrimary)
                editMenuText = SR.DbPrimaryKey_Edit;
            else
                editMenuText = SR.DbUniqueKey_Edit;
            ContextMenuItem editItem = new ContextMenuItem(editMenuText, new EventHandler(EditUniqueKeyClick));
            menuItems.Add(editItem);
        }

        public override bool OnDoubleClick()
        {
            EditUniqueKeyClick(NodeObject, EventArgs.Empty);
            return true;
        }

        void EditUniqueKeyClick(Object sender, EventArgs e)
        {
            // Same pattern as EditIndexClick: once the owner has been described, any exit other
            // than a saved edit refreshes the owner in finally.
            bool uiHier_Modified = true;
            try
            {
                DbUniqueKey.CheckObjectValid();

                DbObject ownObj = DbUniqueKey.OwnerObject;
                uiHier_Modified = false;
                ownObj.Describe(false);
                string oldName = DbUniqueKey.FullName;
                if (DbObjectEditorForm.EditObject(DbUniqueKey, ownObj))
                {
                    if (oldName != DbUniqueKey.FullName)
                        DbUniqueKey.ConnectionSupport.DbObjectManager.RenameObject(
                            DbUniqueKey, DbUniqueKey.FullName, oldName);
                    (ParentHierarchy as HierarchyBase).ModifyObject(ownObj);

                    uiHier_Modified = true;
                    ParentHierarchy.UpdateNodeStatus(this);
                    ServiceManager.Output.OutputString("General",
                        String.Format(alteredText, ownObj.FullName), ServiceManager.Output.ActivePane != "SQL Log");
                }
            }
            catch (Exception except)
            {
                ServiceManager.Messages.ShowError(DbExplorerWindow, except);
            }
            finally
            {
                if (!uiHier_Modified)
                    (ParentHierarchy as HierarchyBase).ModifyObject(DbUniqueKey.OwnerObject);
            }
        }
    }
}
