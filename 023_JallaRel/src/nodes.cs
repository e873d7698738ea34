/*
 * Defines two tree nodes: a folder over a database object collection, and a node for a whole MySQL
 * database. A folder's menu is an array set through SetMenuItems, which appends a Generate DDL
 * item while the collection allows DDL generation; BuildContextMenu then copies that array into
 * the menu in reverse. DatabaseNode and TableNode fill these arrays for their own folders in
 * LoadChildren. DatabaseNode builds its own menu from the connection's feature flags, drops the
 * database and resets a default database that was dropped, and creates objects through
 * RunDdlScript, which picks a fresh name and opens a template script.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.MySql;
using System;
using System.Collections;
using System.Windows.Forms;

public class ObjectFolderNode : ContainerNodeBase
{
    /// <summary>
    /// Null until SetMenuItems runs; while it is null, BuildContextMenu empties the menu instead of
    /// adding items.
    /// </summary>
    private ContextMenuItem[] menuItems;

    public ObjectFolderNode(IContainerObject collection) : base(collection)
    {
        this.nodeKind = 0;
        this.SetReDisplayChildren(false);
    }

    public ContextMenuItem[] GetMenuItems()
    {
        return this.menuItems;
    }

    public void SetMenuItems(ContextMenuItem[] value)
    {
        // A null argument yields just the Generate DDL item when DDL generation is enabled, and an
        // empty array otherwise.
        if (value == null)
        {
            if (this.IsDdlGenerationEnabled())
            {
                this.menuItems = new ContextMenuItem[] { new ContextMenuItem(UiStrings.GenerateDdlScript(), new EventHandler(this.OnGenerateDdlScript)) };
            }
            else
            {
                this.menuItems = new ContextMenuItem[0];
            }
        }
        else if (this.IsDdlGenerationEnabled())
        {
            // Copies the given items and appends Generate DDL as the last element; the copy holds
            // the same item objects, so changing GetMenuItems()[i] also changes the caller's item.
            this.menuItems = new ContextMenuItem[value.Length + 1];
            value.CopyTo(this.menuItems, 0);
            this.menuItems[value.Length] = new ContextMenuItem(UiStrings.GenerateDdlScript(), null, true, new EventHandler(this.OnGenerateDdlScript));
        }
        else
        {
            // With DDL generation off, the caller's array is kept as given rather than copied.
            this.menuItems = value;
        }
    }

    public bool IsDdlGenerationEnabled()
    {
        // The flag is read from the collection object, so it must be set before SetMenuItems to
        // affect which items are built.
        return this.DbObjectCollection.CanGenerateDdl;
    }

    public void SetDdlGenerationEnabled(bool value)
    {
        this.DbObjectCollection.CanGenerateDdl = value;
    }

    public override string GetName()
    {
        return this.DbObjectCollection.Name;
    }

    public override bool IsLeaf()
    {
        return false;
    }

    private DbObjectCollection DbObjectCollection
    {
        get
        {
            return (DbObjectCollection) this.GetContainerObject();
        }
    }

    public override bool CanDrop()
    {
        // Always reports that dropping is allowed, while Drop below does nothing.
        return true;
    }

    public override object GetSourceObject()
    {
        return null;
    }

    public override void BuildContextMenu(IList list)
    {
        if (this.GetMenuItems() == null)
        {
            list.Clear();
        }
        else
        {
            // Walks the array backwards, so items [New Table, Show All, Generate DDL] are appended
            // as Generate DDL, Show All, New Table.
            for (int i = this.GetMenuItems().Length - 1; i >= 0; i--)
            {
                list.Add(this.GetMenuItems()[i]);
            }
        }
    }

    public override void Drop()
    {
    }

    private void OnGenerateDdlScript(object sender, EventArgs e)
    {
        try
        {
            IDataConnectionSupport connectionSupport;
            // The connection comes from the current container when that container is a
            // ConnectionSourceNode, and otherwise from the application's current connection.
            if (this.GetCurrentContainer() is ConnectionSourceNode)
            {
                connectionSupport = ((ConnectionSourceNode) this.GetCurrentContainer()).GetDataConnection();
            }
            else
            {
                connectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
            }
            // The request carries only this folder node and is handed to ActionRunner; any
            // exception is reported through ShowError.
            QueryWindowRequest request = new QueryWindowRequest(connectionSupport);
            request.AddNode(this);
            ActionRunner.Run(request);
        }
        catch (Exception exception)
        {
            ServiceManager.Messages.ShowError(null, exception);
        }
    }
}

internal class DatabaseNode : DbObjectNodeBase
{
    public DatabaseNode(IContainerObject collection) : base(collection)
    {
        this.nodeKind = 1;
        this.SetReDisplayChildren(false);
        this.isExpandable = true;
        this.isDeletable = true;
        this.dropMessageFormat = UiStrings.DatabaseDroppedFormat();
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
                    // Each database folder is recognised by reference to its matching collection
                    // and given its own New item; Tables and Views also get Show All, and
                    // SetMenuItems appends the DDL item when it is enabled.
                    if (node.GetContainerObject() == (object) this.Database.Tables)
                    {
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(UiStrings.NewTable(), IconCatalog.GetImage(2), new EventHandler(this.OnNewTable)), new ContextMenuItem(ErrorMessages.ShowAll(), new EventHandler(this.OnShowAll)) });
                    }
                    else if (node.GetContainerObject() == (object) this.Database.Views)
                    {
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(UiStrings.NewView(), IconCatalog.GetImage(3), new EventHandler(this.OnNewView)), new ContextMenuItem(ErrorMessages.ShowAll(), new EventHandler(this.OnShowAll)) });
                    }
                    else if (node.GetContainerObject() == (object) this.Database.Procedures)
                    {
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(UiStrings.NewProcedure(), IconCatalog.GetImage(10), new EventHandler(this.OnNewProcedure)) });
                    }
                    else if (node.GetContainerObject() == (object) this.Database.Functions)
                    {
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(UiStrings.NewFunction(), IconCatalog.GetImage(11), new EventHandler(this.OnNewFunction)) });
                    }
                    else if (node.GetContainerObject() == (object) this.Database.Triggers)
                    {
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(UiStrings.NewTrigger(), IconCatalog.GetImage(9), new EventHandler(this.OnNewTrigger)) });
                    }
                    else if (node.GetContainerObject() == (object) this.Database.UserFunctions)
                    {
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(ErrorMessages.NewUserDefinedFunction(), IconCatalog.GetImage(11), new EventHandler(this.OnNewUserDefinedFunction)) });
                    }
                    else if (node.GetContainerObject() == (object) this.Database.Events)
                    {
                        node.SetMenuItems(new ContextMenuItem[] { new ContextMenuItem(ErrorMessages.NewEvent(), IconCatalog.GetImage(33), new EventHandler(this.OnNewEvent)) });
                    }
                }
            }
        }
    }

    public override bool HasChildItems()
    {
        // Always claims to have children, whatever the database holds.
        return true;
    }

    private MySqlDatabase Database
    {
        get
        {
            return (MySqlDatabase) this.GetContainerObject();
        }
    }

    public override bool CanDrop()
    {
        // Whether the drop may proceed is decided entirely by DataConnectionSupport.ConfirmDrop,
        // using the drop caption and question.
        return DataConnectionSupport.ConfirmDrop(this.Database, UiStrings.DropDatabaseCaption(), UiStrings.DropDatabaseQuestion());
    }

    public override void BuildContextMenu(IList c)
    {
        c.Add(new ContextMenuItem(UiStrings.FindObject(), IconCatalog.GetImage(303), new EventHandler(this.OnFindObject)));
        c.Add(new ContextMenuItem(UiStrings.ShowData(), IconCatalog.GetImage(305), new EventHandler(ShowDataHandler.ShowData)));
        c.Add(new ContextMenuItem(UiStrings.GenerateDdlScript(), new EventHandler(this.OnGenerateDdl)));
        // The New document submenu groups the SQL and script document entries, which open on this
        // database.
        ContextMenuItem item = new ContextMenuItem(ErrorMessages.NewDocumentMenu(), true, null);
        item.MenuItems.Add(new ContextMenuItem(ErrorMessages.SqlDocument(), IconCatalog.GetImage(302), new EventHandler(this.OnNewSqlDocument)));
        item.MenuItems.Add(new ContextMenuItem(ErrorMessages.ScriptDocument(), IconCatalog.GetImage(301), new EventHandler(this.OnNewScriptDocument)));
        c.Add(item);
        c.Add(new ContextMenuItem(ErrorMessages.ShowAll(), new EventHandler(this.OnShowAll)));
        item = new ContextMenuItem(UiStrings.NewObjectMenu());
        item.MenuItems.Add(new ContextMenuItem(UiStrings.TableMenuItem(), IconCatalog.GetImage(2), new EventHandler(this.OnNewTable)));
        // View, procedure and function items depend on the stored-procedure flag, and trigger and
        // event items on their own flags; the table and user-defined function items are always
        // added.
        if (this.Database.GetConnectionSupport().IsSupported("SupportsStoredProcs"))
        {
            item.MenuItems.Add(new ContextMenuItem(UiStrings.ViewMenuItem(), IconCatalog.GetImage(3), new EventHandler(this.OnNewView)));
            item.MenuItems.Add(new ContextMenuItem(UiStrings.ProcedureMenuItem(), IconCatalog.GetImage(10), new EventHandler(this.OnNewProcedure)));
            item.MenuItems.Add(new ContextMenuItem(UiStrings.FunctionMenuItem(), IconCatalog.GetImage(11), new EventHandler(this.OnNewFunction)));
        }
        if (this.Database.GetConnectionSupport().IsSupported("SupportsTriggers"))
        {
            item.MenuItems.Add(new ContextMenuItem(UiStrings.TriggerMenuItem(), IconCatalog.GetImage(9), new EventHandler(this.OnNewTrigger)));
        }
        if (this.Database.GetConnectionSupport().IsSupported("SupportsEvents"))
        {
            item.MenuItems.Add(new ContextMenuItem(ErrorMessages.EventMenuItem(), IconCatalog.GetImage(33), new EventHandler(this.OnNewEvent)));
        }
        item.MenuItems.Add(new ContextMenuItem(ErrorMessages.UserDefinedFunctionMenuItem(), IconCatalog.GetImage(11), new EventHandler(this.OnNewUserDefinedFunction)));
        if (this.Database.GetConnectionSupport().IsSupported("SupportsInformationSchema"))
        {
            // The Properties item joins the top-level menu ahead of the New submenu, and only when
            // the information schema is supported.
            c.Add(new ContextMenuItem(ErrorMessages.DatabaseProperties(), null, true, new EventHandler(this.OnProperties)));
        }
        c.Add(item);
    }

    public override void Drop()
    {
        // The drop statement is logged before the database is deleted and before the inherited
        // drop runs.
        ObjectDocument.LogSql(null, this.Database.GetDropText(), true);
        this.Database.Delete();
        base.Drop();
        // If the dropped database was the connection's default, the displayed connection string is
        // rebuilt with its database cleared, so the connection no longer names a database that is
        // gone.
        if (this.Database.GetConnectionSupport().Database == this.Database.Name)
        {
            // The builder comes from the connection's factory and is loaded with the current
            // connection string before the database is blanked.
            MySqlConnectionStringBuilder builder = this.Database.GetConnectionSupport().Factory.CreateObject("ConnectionString") as MySqlConnectionStringBuilder;
            builder.ConnectionString = this.Database.GetConnectionSupport().ConnectionString;
            builder.Database = "";
            this.Database.GetConnectionSupport().DataConnection.DisplayConnectionString = builder.ToString();
        }
        // The third argument is true whenever the active output pane is anything other than the
        // SQL Log.
        ServiceManager.Output.OutputString("General", string.Format(this.dropMessageFormat, this.Database.FullName), ServiceManager.Output.ActivePane != "SQL Log");
    }

    /// <summary>
    /// Shared by all New item handlers: opens the connection if needed, falls back to the
    /// connection's default database when none is given, and throws when neither yields a name.
    /// </summary>
    public static void RunDdlScript(string database, string template, string objectType, IDataConnectionSupport connectionSupport)
    {
        if (!connectionSupport.IsOpen)
        {
            connectionSupport.Open();
        }
        if ((database == null) || database.Equals(string.Empty))
        {
            database = connectionSupport.Database;
        }
        if ((database == null) || database.Equals(string.Empty))
        {
            throw new ApplicationException(UiStrings.NoDatabaseSelected());
        }
        // Builds a query over the existing names of this object type, then asks for a new name
        // against it; a blank result opens nothing.
        string query = SchemaRefresher.GetExistingNamesQuery(connectionSupport, template, database, objectType);
        string name = DatabaseNameFetcher.FetchNewName(query, connectionSupport, database, objectType);
        if (name.Trim() != string.Empty)
        {
            // The script opens on the database found by name on the MySQL connection, so
            // connectionSupport must be a MySqlDataConnectionSupport.
            SchemaRefresher.OpenScript(name, ((MySqlDataConnectionSupport) connectionSupport).FindDatabase(database), template);
        }
    }

    private void OnNewTable(object sender, EventArgs e)
    {
        RunDdlScript(this.Database.Name, UiStrings.TableTemplate(), "table", this.Database.GetConnectionSupport());
    }

    private void OnNewView(object sender, EventArgs e)
    {
        RunDdlScript(this.Database.Name, UiStrings.ViewTemplate(), "view", this.Database.GetConnectionSupport());
    }

    private void OnNewProcedure(object sender, EventArgs e)
    {
        RunDdlScript(this.Database.Name, UiStrings.ProcedureTemplate(), "procedure", this.Database.GetConnectionSupport());
    }

    private void OnNewFunction(object sender, EventArgs e)
    {
        RunDdlScript(this.Database.Name, UiStrings.FunctionTemplate(), "function", this.Database.GetConnectionSupport());
    }

    private void OnNewTrigger(object sender, EventArgs e)
    {
        RunDdlScript(this.Database.Name, UiStrings.TriggerTemplate(), "trigger", this.Database.GetConnectionSupport());
    }

    private void OnNewEvent(object sender, EventArgs e)
    {
        RunDdlScript(this.Database.Name, UiStrings.EventTemplate(), "event", this.Database.GetConnectionSupport());
    }

    private void OnNewUserDefinedFunction(object sender, EventArgs e)
    {
        RunDdlScript(this.Database.Name, ErrorMessages.UserDefinedFunctionTemplate(), "udf", this.Database.GetConnectionSupport());
    }

    private void OnNewSqlDocument(object sender, EventArgs e)
    {
        ((DataConnectionSupport) this.Database.GetConnectionSupport()).OpenSqlDocument(this.Database);
    }

    private void OnNewScriptDocument(object sender, EventArgs e)
    {
        ((DataConnectionSupport) this.Database.GetConnectionSupport()).OpenScriptDocument(this.Database);
    }

    private void OnFindObject(object sender, EventArgs e)
    {
        IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(CommandIds.FindObjectWindow);
        IFindObjectControl hostedControl = (IFindObjectControl) toolWindow.HostedControl;
        ((IConnectable) hostedControl).ConnectOnActivate = true;
        ((IConnectable) hostedControl).ConnectionSupport = this.Database.GetConnectionSupport();
        // Unlike the folder node, this passes the raw database name without the name converter.
        hostedControl.InitialDatabase = this.Database.Name;
        toolWindow.Activate();
    }

    /// <summary>
    /// The target node comes from the clicked item's Tag; a Tag that is not an INode passes null.
    /// </summary>
    private void OnShowAll(object sender, EventArgs e)
    {
        ((MySqlDataConnectionSupport) this.Database.GetConnectionSupport()).RunNodeAction(((ContextMenuItem) sender).Tag as INode);
    }

    private void OnProperties(object sender, EventArgs e)
    {
        this.CheckObjectValid();
        // The wait indicator is stopped in finally, so it ends the same way on cancel, on OK and
        // on an exception.
        ServiceManager.Wait.Start();
        try
        {
            DatabaseDialog dialog = new DatabaseDialog();
            dialog.Initialize(this.Database);
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Node status is refreshed only when the dialog returns OK.
            this.GetCurrentContainer().UpdateNodeStatus(this);
        }
        finally
        {
            ServiceManager.Wait.Stop();
        }
    }
}
