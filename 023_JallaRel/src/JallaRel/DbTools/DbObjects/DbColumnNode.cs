/*
 * Shows a database column as a node in the explorer tree and lets the user edit, view or drop it.
 * Editable decides whether the column can be changed; it also gates deletion and chooses between
 * the edit and view forms. An edit describes the owning table, opens the editor, renames the
 * object in the manager if the full name changed, and then refreshes the owner in the hierarchy.
 * The finally block refreshes the owner even when the edit is cancelled or fails after the
 * describe step.
 */
#define RELEASE
#define TRACE
#undef CaseSensitive
#define MONOTOUCH
namespace JallaRel.DbTools.DbObjects
{
    using System;
    using System.Collections;
    using System.Data;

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

    internal class DbColumnNode : DbObjectNode
    {
        public DbColumnNode(Object nodeObject)
            : base(nodeObject)
        {
            // Fixed icon for every column node.
            iconIndex = 4;
            confirmDropText = SR.ConfirmDropColumn;
            // Sets the base flag; the overriding getter still ANDs it with Editable.
            CanDeleteNode = true;
        }

        public override bool HasReferences
        {
            get { return true; }
        }

        public override bool CanDeleteNode
        {
            get
            {
                return base.CanDeleteNode && Editable;
            }
        }

        /// <summary>
        /// With the ShowColumnDetails option on, shows detailed column info in place of the plain
        /// name; with no option service it falls back to the plain name.
        /// </summary>
        public override string Text
        {
            get
            {
                IOptionService _optionService = ServiceManager.Options;
                if (_optionService == null)
                    return base.Text;
                bool showColumnDetails = (bool)_optionService.GetValue("ShowColumnDetails");
                if (showColumnDetails)
                    return DbColumn.GetDetailedColumnInfo(false);
                else
                    return base.Text;
            }
        }

        public override string EditText
        {
            get
            {
                // The column name is run through the provider's name converter with strict
                // validation.
                SchemaObjectNameConverter converter = GetDbObject().ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter") as SchemaObjectNameConverter;
                return converter.Validate(GetDbObject().Name, ValidateOptions.Strictly);
            }
        }

        DbColumn DbColumn
        {
            get { return (DbColumn)NodeObject; }
        }

        protected virtual bool Editable
        {
            get
            {
                // Editable only for a non-virtual column whose owner is a DbTable but not an
                // IDbView and whose node sits under a DbCollectionNode; for example, a virtual
                // column or a column of a view is view-only.
                return !DbColumn.IsVirtual && (DbColumn.OwnerObject is DbTable) && ParentNode is DbCollectionNode && !(DbColumn.OwnerObject is IDbView);
            }
        }

        public override void OnDelete()
        {
            DeleteObject();

            // DeleteObject runs before base.OnDelete, and the message names the owner table, since
            // dropping a column alters that table.
            base.OnDelete();
            ServiceManager.Output.OutputString("General",
                String.Format(StringsRes.TableAltered, DbColumn.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
        }

        public override bool OnDoubleClick()
        {
            // A virtual column ignores the double click, but the click is still reported as
            // handled.
            if (!DbColumn.IsVirtual)
                EditColumnClick(NodeObject, EventArgs.Empty);
            return true;
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            ContextMenuItem privilegeItem = new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage((int)ObjectIcon.Grant), new EventHandler(DbSecurityNode.GrantManagerClick));
            menuItems.Add(privilegeItem);

            String menuText = Editable ? SR.DbColumn_EditColumn : SR.DbColumn_ViewColumn;
            ContextMenuItem editItem = new ContextMenuItem(menuText, new EventHandler(EditColumnClick));
            // Kept in the menu for virtual columns, but disabled.
            editItem.Enabled = !DbColumn.IsVirtual;
            menuItems.Add(editItem);
        }

        void EditColumnClick(Object sender, EventArgs e)
        {
            // Starts true, so a failure before the owner is described triggers no refresh. It is
            // set to false just before Describe and back to true only once a saved edit has
            // refreshed the owner, so a cancel or an exception after Describe refreshes the owner
            // in finally.
            bool uiHier_Modified = true;
            try
            {
                DbColumn.CheckObjectValid();

                if (Editable)
                {
                    DbObject ownObj = (DbObject)DbColumn.OwnerObject;
                    uiHier_Modified = false;
                    ownObj.Describe(false);

                    string oldName = DbColumn.FullName;
                    if (DbObjectEditorForm.EditObject(DbColumn, ownObj))
                    {
			            // RenameObject receives the new full name first, then the old one.
			            if (oldName != DbColumn.FullName)
					        DbColumn.ConnectionSupport.DbObjectManager.RenameObject(
						        DbColumn, DbColumn.FullName, oldName);
                        (ParentHierarchy as HierarchyBase).ModifyObject(ownObj);

						uiHier_Modified = true;
                        ParentHierarchy.UpdateNodeStatus(this);
                        ServiceManager.Output.OutputString("General",
                            String.Format(StringsRes.TableAltered, ownObj.FullName), ServiceManager.Output.ActivePane != "SQL Log");
                    }
                }
                else
                    DbObjectEditorForm.ViewObject(DbColumn);
            }
            catch (Exception except)
            {
                ServiceManager.Messages.ShowError(DbExplorerWindow, except);
            }
            finally
            {
                if (!uiHier_Modified)
                    (ParentHierarchy as HierarchyBase).ModifyObject((DbColumn as DbObject).OwnerObject);
            }
        }

        public override bool ConfirmDeleteNode()
        {
            IDbTable ownObj = DbColumn.OwnerObject as IDbTable;
            // Refuses to drop a table's only column: with Columns.Count == 1 a warning is shown
            // and false is returned, and base confirmation never runs.
            if (ownObj != null && ownObj.Columns.Count == 1)
            {
                ServiceManager.Messages.ShowWarning(null, ErrorsRes.DbObjectEditor_EmptyColumns);
                return false;
            }
            return base.ConfirmDeleteNode();
        }
    }

}
