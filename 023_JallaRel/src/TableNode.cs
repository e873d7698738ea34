/*
 * Adds MySQL table behaviour to a tree node. After the inherited children load, the Constraints
 * and Triggers folders get their own menus, and the table menu gains Flush Table and Show All.
 * Both new-key items go through AddConstraint, which creates the constraint, lets the user edit it
 * and refreshes the tree. The new-trigger item takes a free name from an information_schema query
 * and opens the trigger. Failures in constraint creation and flushing are reported through
 * ShowError, not thrown.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using System;
using System.Collections;

internal class TableNode : TableNodeBase
{
    public TableNode(IContainerObject collection) : base(collection)
    {
    }

    public override void LoadChildren(IList list)
    {
        base.LoadChildren(list);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ObjectFolderNode node = list[i] as ObjectFolderNode;
                if (node != null)
                {
                    // Folders are matched by reference to the table's own collections, not by
                    // name.
                    if (node.GetContainerObject() == (object) this.Table.Constraints)
                    {
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(UiStrings.NewForeignKey(), IconCatalog.GetImage(6), new EventHandler(this.AddForeignKey)), new ContextMenuItem(UiStrings.NewPrimaryKey(), IconCatalog.GetImage(5), new EventHandler(this.AddPrimaryKey)) });
                        // Index 0 is the foreign key item, because SetMenuItems keeps the given
                        // order and only appends a DDL item; the item is enabled only when
                        // SupportsForeignKeys holds.
                        node.GetMenuItems()[0].Enabled = this.SupportsForeignKeys;
                    }
                    else if (node.GetContainerObject() == (object) this.Table.Triggers)
                    {
                        // Must come before SetMenuItems, which appends a Generate DDL item only
                        // while generation is enabled on the collection.
                        node.SetDdlGenerationEnabled(false);
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(UiStrings.NewTrigger(), IconCatalog.GetImage(9), new EventHandler(this.CreateNewTrigger)) });
                    }
                }
            }
        }
    }

    private bool SupportsForeignKeys
    {
        get
        {
            // Requires the engine string to be exactly INNODB and the server version number to
            // exceed 32343.
            return (this.Table.GetEngine() == "INNODB") && (this.Table.ConnectionSupport.ServerVersionNumber > 32343);
        }
    }

    public override void BuildContextMenu(IList c)
    {
        base.BuildContextMenu(c);
        ((ContextMenuItem) c[c.Count - 3]).BeginGroup = false;
        c.Insert(c.Count - 2, new ContextMenuItem(ErrorMessages.FlushTable(), new EventHandler(this.Flush)));
        c.Insert(c.Count - 2, new ContextMenuItem(ErrorMessages.ShowAll(), true, new EventHandler(this.OnAllDatabases)));
    }

    private void AddConstraint(string type)
    {
        try
        {
            this.CheckObjectValid();
            if (type == "Primary")
            {
                // For a primary key, the constraint collection's children are created first.
                this.Table.Constraints.CreateChildren(null, null, false, this.GetActiveSchemaType(), null);
            }
            DbObject dbObject = this.Table.CreateConstraint(type);
            if (dbObject != null)
            {
                // Marked as not yet created before editing; the table is refreshed only if Edit
                // reports success.
                dbObject.IsNotCreated = true;
                if (ConstraintValidator.Edit(dbObject, this.Table, this.Table.Constraints))
                {
                    if ((dbObject is DbUniqueKey) && ((DbUniqueKey) dbObject).IsPrimary)
                    {
                        this.Table.PrimaryKey = (DbUniqueKey) dbObject;
                    }
                    ((HierarchyAdapter) this.GetCurrentContainer()).RefreshObject(this.Table);
                    this.GetCurrentContainer().UpdateNodeStatus(this);
                    ServiceManager.Output.OutputString("General", string.Format(UiStrings.ObjectCreatedFormat(), this.Table.FullName), ServiceManager.Output.ActivePane != "SQL Log");
                }
            }
        }
        catch (Exception exception)
        {
            ServiceManager.Messages.ShowError(DbObjectNodeBase.GetMainForm(), exception);
        }
    }

    private void AddForeignKey(object sender, EventArgs e)
    {
        this.AddConstraint("ForeignKey");
    }

    private void AddPrimaryKey(object sender, EventArgs e)
    {
        this.AddConstraint("Primary");
    }

    private void CreateNewTrigger(object sender, EventArgs e)
    {
        // A null owner becomes empty, and backslashes and single quotes are doubled before the
        // value goes inside a quoted SQL literal; for example a'b becomes a''b.
        string owner = (this.Table.Owner ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        string name = DatabaseNameFetcher.FetchNewName(string.Format("SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name", owner), this.Table.ConnectionSupport, this.Table.Owner, "trigger");
        MySqlTrigger trigger = this.Table.CreateTrigger(name);
        DocumentTitleFormatter.OpenObject(null, trigger);
    }

    private void Flush(object sender, EventArgs e)
    {
        string sqlText = string.Concat("FLUSH TABLE ", this.Table.FullName);
        try
        {
            // The statement is logged before it runs, so it appears in the SQL Log even when
            // execution fails; the confirmation appears only after success.
            ServiceManager.Output.OutputString("SQL Log", sqlText, false);
            this.Table.ConnectionSupport.ExecuteNonQuery(sqlText);
            ServiceManager.Messages.ShowMessageFormatted(DbObjectNodeBase.GetMainForm(), ErrorMessages.TableFlushed(), new object[] { this.Table.FullName });
        }
        catch (Exception exception)
        {
            ServiceManager.Messages.ShowError(DbObjectNodeBase.GetMainForm(), exception);
        }
    }

    private void OnAllDatabases(object sender, EventArgs e)
    {
        ((MySqlDataConnectionSupport) this.Table.ConnectionSupport).RunNodeAction(this);
    }

    private MySqlTable Table
    {
        get
        {
            return (MySqlTable) this.GetContainerObject();
        }
    }
}
