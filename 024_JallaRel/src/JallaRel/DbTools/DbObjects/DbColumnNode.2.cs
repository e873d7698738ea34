/*
 * Shows a database column as a tree node whose edit, view and delete options depend on whether the
 * column may be changed. Double-click and the context menu both lead to OnEditColumn. That method
 * opens the object editor for editable columns and a read-only view otherwise. After a confirmed
 * edit it renames the column through the connection's object manager if the name changed, passes
 * the owning object to the hierarchy's e, and updates this node's status.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{   
    internal class DbColumnNode : DbObjectNode
    {
        public DbColumnNode(object dbObject)
            : base(dbObject)
        {
            ImageIndex = 4;
            SelectedImageIndex = global::ResourceStrings.zy();
            CanDeleteNode = true;
        }

        public override bool HasChildren
        {
            get
            {
                return true;
            }
        }

        public override bool IsDeletable
        {
            get
            {
                // With CanDeleteNode set true in the constructor, deletion then depends on
                // Editable.
                return base.CanDeleteNode && Editable;
            }
        }

        private DbColumn DbColumn
        {
            get
            {
                return (DbColumn)NodeObject;
            }
        }

        private bool Editable
        {
            get
            {
                // A column is editable only when it is not virtual, its owner is a DbTable that
                // does not also implement IDbView, and its parent node is a DbCollectionNode.
                return !DbColumn.IsVirtual && DbColumn.Owner is DbTable && ParentNode is DbCollectionNode && !(DbColumn.Owner is IDbView);
            }
        }

        public override void Refresh()
        {
            ResetChildNodesDisconnected();
            base.Refresh();
            ServiceManager.Output.OutputString("General", string.Format(global::ResourceStrings.bt(), DbColumn.Owner.Name), ServiceManager.Output.ActivePane != "SQL Log");
        }

        public override bool HandleDoubleClick()
        {
            if (!DbColumn.IsVirtual)
            {
                OnEditColumn(NodeObject, EventArgs.Empty);
            }
            return true;
        }

        public override void BuildContextMenu(IList menuItems)
        {
            // A non-virtual column that fails Editable keeps the item enabled under the other
            // label, and choosing it opens the read-only view.
            JallaRel.DbTools.ContextMenuItem contextMenuItem = new JallaRel.DbTools.ContextMenuItem(Editable ? global::ResourceStrings.xj() : global::ResourceStrings.xh(), new EventHandler(OnEditColumn));

            contextMenuItem.Enabled = !DbColumn.IsVirtual;
            menuItems.Add(contextMenuItem);
        }

        private void OnEditColumn(object sender, EventArgs e)
        {
            bool flag = true;
            try
            {
                DbColumn.BeginUpdatingObject();

                if (this.Editable)
                {
                    DbObject owner = DbColumn.Owner;
                    flag = false;
                    owner.IsPlsqlValid = false;
                    // The name is saved before the editor runs so that a rename made in the dialog
                    // can be detected; RenameObject receives the new name, then the old one.
                    string nameFromDbTableDialog = DbColumn.Name;

                    if (global::DbObjectEditorForm.ShowObjectEditor(DbColumn, owner))
                    {
                        if (nameFromDbTableDialog != DbColumn.Name)
                        {
                            DbColumn.DbConnection.DbObjectManager.RenameObject(DbColumn, DbColumn.Name, nameFromDbTableDialog);
                        }

                        ((global::ExplorerHierarchy)ParentHierarchy).e(owner);
                        flag = true;
                        ParentHierarchy.UpdateNodeStatus(this);
                        ServiceManager.Output.OutputString("General", string.Format(global::ResourceStrings.bt(), owner.Name), ServiceManager.Output.ActivePane != "SQL Log");
                    }
                    return;
                }
                global::DbObjectEditorForm.ViewObject(DbColumn);
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
            }
            finally
            {
                // flag is false only when editing began but did not complete, so a cancelled or
                // failed edit still passes the owner to e.
                if (!flag)
                {
                    ((global::ExplorerHierarchy)ParentHierarchy).e(DbColumn.Owner);
                }
            }
        }
    }
}
