/*
 * Shows a MySQL connection's contents by handing them to a DatabaseNode for one database: either
 * the one the connection names, matched without regard to case, or the first one listed when the
 * connection names none. LoadChildren makes that choice and stores it in databaseNode, which
 * GetChildren then reads, so the delegation applies only after LoadChildren has run with a list of
 * folder nodes. The context menu offers object search, new SQL and script documents, database
 * creation and, for dictionary schemas, Show All.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using System;
using System.Collections;

internal class DatabaseFolderNode : ContainerNodeBase
{
    /// <summary>
    /// Database chosen by the last LoadChildren call; null means the folder falls back to its base
    /// child handling.
    /// </summary>
    private DatabaseNode databaseNode;

    public DatabaseFolderNode(MySqlDataConnectionSupport dataConnection) : base(dataConnection)
    {
        this.SetShowSystemObjects(true);
    }

    public override IList GetChildren()
    {
        if (this.databaseNode != null)
        {
            return this.databaseNode.GetChildren();
        }
        return base.GetChildren();
    }

    public override void LoadChildren(IList list)
    {
        // Delegation is tried only when the list already begins with an ObjectFolderNode; any
        // other list clears the stored database, so GetChildren returns the base children again.
        if ((list != null) && (list.Count > 0) && (list[0] is ObjectFolderNode))
        {
            MySqlDataConnectionSupport dataConnection = (MySqlDataConnectionSupport) this.GetContainerObject();
            ArrayList databases = new ArrayList();
            this.databaseNode = null;
            try
            {
                // Fills the temporary list with the connection's databases, using the connection's
                // own schema type.
                dataConnection.Databases.CreateChildren(databases, null, false, dataConnection.SchemaType, null);
                // With a database named in the connection, pick it by case-insensitive name; if no
                // name matches, databaseNode stays null and the base listing is used below.
                if (dataConnection.Database != string.Empty)
                {
                    foreach (MySqlDatabase database in databases)
                    {
                        if (string.Compare(database.Name, dataConnection.Database, true) == 0)
                        {
                            this.databaseNode = new DatabaseNode(database);
                            break;
                        }
                    }
                }
                else
                {
                    // With no database named, the first database returned becomes the one shown.
                    this.databaseNode = new DatabaseNode((MySqlDatabase) databases[0]);
                }
            }
            finally
            {
                // Emptied even when enumeration throws; any DatabaseNode built above was handed
                // its database object before the list was cleared.
                databases.Clear();
            }
            if (this.databaseNode != null)
            {
                this.databaseNode.LoadChildren(list);
            }
            else
            {
                base.LoadChildren(list);
            }
        }
        else
        {
            this.databaseNode = null;
            base.LoadChildren(list);
        }
    }

    public override void BuildContextMenu(IList r)
    {
        r.Add(new ContextMenuItem(UiStrings.FindObject(), IconCatalog.GetImage(303), new EventHandler(this.OnFindObject)));
        ContextMenuItem item = new ContextMenuItem(ErrorMessages.NewDocumentMenu(), true, null);
        item.MenuItems.Add(new ContextMenuItem(ErrorMessages.SqlDocument(), IconCatalog.GetImage(302), new EventHandler(this.OnNewSqlDocument)));
        item.MenuItems.Add(new ContextMenuItem(ErrorMessages.ScriptDocument(), IconCatalog.GetImage(301), new EventHandler(this.OnNewScriptDocument)));
        r.Add(item);
        r.Add(new ContextMenuItem(ErrorMessages.NewDatabase(), IconCatalog.GetImage(300), true, new EventHandler(this.OnCreateDatabase)));
        // Show All is offered only when the connection uses the dictionary schema type.
        if (((MySqlDataConnectionSupport) this.GetContainerObject()).SchemaType == SchemaType.Dictionary)
        {
            r.Add(new ContextMenuItem(ErrorMessages.ShowAll(), new EventHandler(this.OnShowAll)));
        }
    }

    private void OnCreateDatabase(object sender, EventArgs e)
    {
        ((MySqlDataConnectionSupport) this.GetContainerObject()).CreateDatabase();
    }

    private void OnNewSqlDocument(object sender, EventArgs e)
    {
        DataConnectionSupport connectionSupport = (DataConnectionSupport) this.GetContainerObject();
        connectionSupport.OpenSqlDocument(null);
    }

    private void OnNewScriptDocument(object sender, EventArgs e)
    {
        DataConnectionSupport connectionSupport = (DataConnectionSupport) this.GetContainerObject();
        connectionSupport.OpenScriptDocument(null);
    }

    private void OnFindObject(object sender, EventArgs e)
    {
        IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(CommandIds.FindObjectWindow);
        IFindObjectControl hostedControl = (IFindObjectControl) toolWindow.HostedControl;
        ((IConnectable) hostedControl).ConnectOnActivate = true;
        DataConnectionSupport connectionSupport = (DataConnectionSupport) this.GetContainerObject();
        SchemaObjectNameConverter converter = (SchemaObjectNameConverter) connectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
        ((IConnectable) hostedControl).ConnectionSupport = (IDataConnectionSupport) connectionSupport;
        // The initial database is the connection's database passed through the schema name
        // converter with forced case matching and the server value ignored, rather than the raw
        // name that DatabaseNode passes.
        hostedControl.InitialDatabase = converter.Validate(connectionSupport.Database, ValidateOptions.ForceMatchCase | ValidateOptions.IgnoreServerValue);
        toolWindow.Activate();
    }

    /// <summary>
    /// Passes a null node to RunNodeAction, unlike TableNode and ViewNode, which pass themselves.
    /// </summary>
    private void OnShowAll(object sender, EventArgs e)
    {
        ((MySqlDataConnectionSupport) this.GetContainerObject()).RunNodeAction(null);
    }
}
