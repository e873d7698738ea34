/*
 * Tree node for a MySQL view that adds Show All and Show Data entries to the inherited context
 * menu.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using System;
using System.Collections;

internal class ViewNode : ViewNodeBase
{
    public ViewNode(IContainerObject collection) : base(collection)
    {
    }

    public override void BuildContextMenu(IList c)
    {
        base.BuildContextMenu(c);
        c.Insert(c.Count - 1, new ContextMenuItem(ErrorMessages.ShowAll(), new EventHandler(this.OnAllDatabases)));
        // The first insert raises the count by one, so base items [a, b, c, d] become [a, b, Show
        // Data, c, Show All, d]; at least two base items are needed.
        c.Insert(c.Count - 3, new ContextMenuItem(UiStrings.ShowData(), IconCatalog.GetImage(305), new EventHandler(ShowDataHandler.ShowData)));
    }

    private void OnAllDatabases(object sender, EventArgs e)
    {
        ((MySqlDataConnectionSupport) this.View.ConnectionSupport).RunNodeAction(this);
    }

    private MySqlView View
    {
        get
        {
            return (MySqlView) this.GetContainerObject();
        }
    }
}
