/*
 * Tree node for a MySQL column that drops only columns owned by a table, refuses to drop a table's
 * only column, and adds a Show Data entry to the inherited context menu.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;
using System;
using System.Collections;

internal class ColumnNode : ColumnNodeBase
{
    public ColumnNode(object dbObjectSupport) : base(dbObjectSupport)
    {
    }

    public override void Drop()
    {
        // When the owner is not a MySqlTable the call returns without dropping anything.
        if (this.Column.OwnerObject is MySqlTable)
        {
            base.Drop();
        }
    }

    public override bool CanDrop()
    {
        // The last-column rule applies only when the owner is a table.
        MySqlTable ownerTable = this.Column.OwnerObject as MySqlTable;
        if (ownerTable != null && ownerTable.Columns.Count == 1)
        {
            ServiceManager.Messages.ShowWarning(null, UiStrings.CannotDropLastColumn());
            return false;
        }
        return base.CanDrop();
    }

    public override void BuildContextMenu(IList r)
    {
        base.BuildContextMenu(r);
        // Inserts before the last inherited item, so the base menu needs at least one entry; for
        // example [a, b] becomes [a, Show Data, b].
        r.Insert(r.Count - 1, new ContextMenuItem(UiStrings.ShowData(), IconCatalog.GetImage(305), new EventHandler(ShowDataHandler.ShowData)));
    }

    private MySqlColumn Column
    {
        get
        {
            return (MySqlColumn) this.GetContainerObject();
        }
    }
}
