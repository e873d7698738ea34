/*
 * Implements a SQL query document with four views: a visual query designer, a SQL text editor, a
 * data results view and an execution-plan grid. The SQL text and its parameters live in a
 * QueryState history. The designer and the editor are kept in step: the SQL is rebuilt from the
 * designer's SqlBuilder through the SqlGenerator, and the diagram is rebuilt from the SQL through
 * the SelectParser when the user switches views. Open and Save handle two formats, chosen by file
 * extension: an XML query document holding provider, connection, SQL, parameters, diagram state
 * and views, or a plain SQL script. Queries run through one cached SqlScriptRunner, whose events
 * record each run into the history. Static command handlers registered once in RegisterCommands
 * act on whichever SqlQueryDocument is currently active.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

using VelneNo.Syntax;

class SqlQueryDocument : DbDocumentBase, ISqlDocument
{
    /// <summary>
    /// The view most recently switched to. The constructor sets it from the requested view name,
    /// and ActiveViewChanging sets it at its end. The Sql getter and SyncText read it to decide
    /// whether the designer or the editor holds the current query.
    /// </summary>
    private IDocumentView dataActiveView;
    /// <summary>
    /// Backing field for IsDirty. Save takes its full write path only when this is false, unless
    /// SchemaChecker rejects the file name.
    /// </summary>
    private bool dirty;
    /// <summary>
    /// History of query texts and parameter sets. Current is the present entry, and MoveBack and
    /// MoveForward step through the history for the Previous and Next commands.
    /// </summary>
    private QueryState queryState;
    /// <summary>
    /// Null until InitDocumentView first builds the design view, so members that use it either
    /// check for null or depend on the design view being active.
    /// </summary>
    private QueryDesigner dataDiagramDoc;
    private SelectParser selectParser;
    private SqlGenerator sqlGenerator;
    /// <summary>
    /// The builder the designer edits and the parser fills. The Generator turns it back into SQL
    /// text.
    /// </summary>
    private SqlBuilder diagramActionTarget;
    /// <summary>
    /// Set by every designer change and cleared when the Sql getter regenerates text from the
    /// builder. While it is set, CanExecute counts tables in the builder instead of checking the
    /// stored text.
    /// </summary>
    private bool diagramModifiedAfterSqlRetrieve;
    /// <summary>
    /// Created with the plan view. The plan commands treat null as meaning the plan view has not
    /// been initialized yet.
    /// </summary>
    private ResultsGrid planViewer;
    /// <summary>
    /// Raised after each successful Open, and cleared together with autoSync the next time the SQL
    /// editor view is entered.
    /// </summary>
    private bool incompleteSqlGeneration;
    /// <summary>
    /// True only for the duration of Execute(). It makes StartExecution run the query with Invoke
    /// and text mode off, instead of with Start.
    /// </summary>
    private bool executeSynchronously;
    /// <summary>
    /// Ored into every SetModified call, so a pending designer change keeps the document marked
    /// modified.
    /// </summary>
    private bool diagramModified;

    /// <summary>
    /// Each command gets an executing handler and a status handler. The handlers are static and
    /// look up the active document each time, so one registration serves all open query documents.
    /// Execute, Parameters, ExecutionPlan and ShowPlan share the same status check.
    /// </summary>
    public static void RegisterCommands(ICommandTarget commandTarget)
    {
        commandTarget.RegisterCommandHandlers(CommandIds.Execute, CommandIds.Global, new CommandHandler(ExecuteCommand), new CommandHandler(ExecuteQueryCommandStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.Cancel, CommandIds.Global, new CommandHandler(CancelCommand), new CommandHandler(CancelQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.Parameters, CommandIds.Global, new CommandHandler(ParametersCommand), new CommandHandler(ExecuteQueryCommandStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.TextMode, CommandIds.Global, new CommandHandler(TextModeCommand), new CommandHandler(TextModeQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.NextQuery, CommandIds.Global, new CommandHandler(NextQueryCommand), new CommandHandler(NextQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.PreviousQuery, CommandIds.Global, new CommandHandler(PreviousQueryCommand), new CommandHandler(PreviousQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.LastQuery, CommandIds.Global, new CommandHandler(LastQueryCommand), new CommandHandler(LastQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.ExecutionPlan, CommandIds.Global, new CommandHandler(ExecutionPlanCommand), new CommandHandler(ExecuteQueryCommandStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.ShowPlan, CommandIds.Global, new CommandHandler(ShowPlanCommand), new CommandHandler(ExecuteQueryCommandStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.PlanGrid, CommandIds.Global, new CommandHandler(PlanGridCommand), new CommandHandler(PlanGridQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.PlanText, CommandIds.Global, new CommandHandler(PlanTextCommand), new CommandHandler(PlanTextQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.PlanLayout, CommandIds.Global, new CommandHandler(PlanLayoutCommand), new CommandHandler(PlanLayoutQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.PlanOriginalSize, CommandIds.Global, new CommandHandler(PlanOriginalSizeCommand), new CommandHandler(PlanOriginalSizeQueryStatus));
        commandTarget.RegisterCommandHandlers(CommandIds.PlanProperties, CommandIds.Global, new CommandHandler(PlanPropertiesCommand), new CommandHandler(PlanPropertiesQueryStatus));
    }

    public SqlQueryDocument(IDatabaseProviderObjectFactory factory, string filename, string viewName, IHierarchy parentObject, INode parentNode)
        : base(factory, parentObject, parentNode, viewName)
    {
        // The history is created before any view or connection work, because the Sql accessors
        // read queryState.Current.
        queryState = new QueryState();
        this.factory = factory;
        file = filename;
        FileToTitle(filename);

        // The views are added in the order design, SQL, data, plan. The design and plan controls
        // are built later, in InitDocumentView.
        views.Add(new CommandDocumentView(CommandIds.DesignView, UiStrings.DesignViewCaption(), ServiceManager.Commands.Contexts[CommandIds.DesignContext], string.Empty, IconCatalog.GetImage(1301), IconCatalog.GetImage(1401)));
        views.Add(new CommandDocumentView(CommandIds.SqlView, UiStrings.SqlViewCaption(), ServiceManager.Commands.Contexts[CommandIds.SqlContext], string.Empty, IconCatalog.GetImage(1300), IconCatalog.GetImage(1400)));
        views.Add(new CommandDocumentView(CommandIds.DataView, UiStrings.DataViewCaption(), ServiceManager.Commands.Contexts[CommandIds.DataContext], string.Empty, IconCatalog.GetImage(1302), IconCatalog.GetImage(1402)));
        views.Add(new CommandDocumentView(CommandIds.PlanView, UiStrings.PlanViewCaption(), ServiceManager.Commands.Contexts[CommandIds.PlanContext], string.Empty, IconCatalog.GetImage(1303), IconCatalog.GetImage(1403)));

        // The active view is assigned in several steps, and later assignments override earlier
        // ones. For example, with viewName equal to DesignView and the ShowDataView option on, the
        // view becomes design, then data, then SQL, so SQL is the final active view.
        if (viewName != "")
        {
            ActiveView = views.Find(viewName);
        }

        if ((bool)ServiceManager.Options.GetValue("ShowDataView") && viewName != CommandIds.DataView)
        {
            ActiveView = views.Find(CommandIds.DataView);
        }

        if (viewName == CommandIds.DesignView)
        {
            ActiveView = views.Find(CommandIds.SqlView);
        }

        // Unlike the check above, this one also skips a null name, so dataActiveView stays null
        // when no view name is given.
        if (viewName != "" && viewName != null)
            dataActiveView = views.Find(viewName);

        // Connection choice: the project's connection when the parent is a project and a parent
        // node exists, otherwise the global current connection. That connection is used only if
        // its provider matches this factory. If it does not match, the first registered connection
        // with a matching provider is taken. If none matches, ConnectionSupport is not assigned
        // here.
        IDataConnection currentConnection = null;
        if (parentObject is IProject && parentNode != null)
            currentConnection = ((IProject)parentObject).Connection;

        if (currentConnection == null)
            currentConnection = ServiceManager.Connections.CurrentConnection;

        if (currentConnection != null && currentConnection.Provider == factory.Guid)
        {
            ConnectionSupport = currentConnection.ConnectionSupport;
        }
        else
        {
            //search for the first connection
            for (int i = 0; i < ServiceManager.Connections.Count; i ++)
            {
                if (ServiceManager.Connections[i].Provider == factory.Guid)
                {
                    ConnectionSupport = ServiceManager.Connections[i].ConnectionSupport;
                    break;
                }
            }
        }

        // Initial text-versus-grid mode for asynchronous runs. TextModeCommand toggles it, and
        // StartExecution passes it to the runner.
        textDataViewMode = (bool)ServiceManager.Options.GetValue("TextDataViewMode");

        // When the document opens directly in the data view, that view's control is given this
        // document's runner to execute its SQL.
        if (viewName == CommandIds.DataView)
        {
            ((IDataView)views.Find(CommandIds.DataView).Control).SqlExecutor = AsyncSqlOperation;
        }
    }

    /// <summary>
    /// Runs its work only while the view has no control, so a second initialization of the same
    /// view does nothing. The design and plan controls are assigned before calling the base, and
    /// the SQL view is set up after it.
    /// </summary>
    protected override void InitDocumentView(IDocumentView view)
    {
        if (view.Control == null)
        {
            if (view.Name == CommandIds.DesignView)
            {
                // The designer is wired to this document, the lazily created generator and a new
                // SqlBuilder. Later diagram parses and SQL regeneration go through that builder,
                // diagramActionTarget. OnDesignerChanged then flags every edit.
                dataDiagramDoc = new QueryDesigner();
                dataDiagramDoc.DocumentProvider = this;
                dataDiagramDoc.Generator = Generator;
                diagramActionTarget = new SqlBuilder();
                dataDiagramDoc.ActionTarget = diagramActionTarget;
                dataDiagramDoc.Diagram.ConnectionSupport = ConnectionSupport;

                dataDiagramDoc.Changed += new EventHandler(OnDesignerChanged);

                ((CommandDocumentView)view).Control = dataDiagramDoc;
            }
            else if (view.Name == CommandIds.PlanView)
            {
                planViewer = new ResultsGrid();
                planViewer.Document = this;
                ((CommandDocumentView)view).Control = planViewer;
            }

            base.InitDocumentView(view);

            if (view.Name == CommandIds.SqlView)
            {
                // The completion source depends on the container. Inside a CodeDocument that has a
                // parent node, the owner's repository is used. Otherwise the repository is fed by
                // the current connection's completion provider, or by null when there is no
                // connection.
                SyntaxParser par = (SyntaxParser)factory.CreateObject("SyntaxParser");

                if (Container is CodeDocument)
                {
                    CodeDocument owner = Container as CodeDocument;

                    if (ParentNode != null)
                        par.CompletionRepository = (ICodeCompletionRepository)owner.CompletionRepository;
                }
                else
                {
                    DataConnectionSupport connection = (DataConnectionSupport)ConnectionSupport;
                    (par.CompletionRepository as IDbCompletionRepository).CodeCompletionProvider = connection == null ? null : connection.CompletionProvider;
                }

                par.SetFileName(Document);

                // sqlBeautifier is true only while the stored SQL is copied into the editor. The
                // parser is attached after the text is in place.
                sqlBeautifier = true;
                sqlEditor.Text = Sql;
                sqlBeautifier = false;

                sqlEditor.Parser = par;
            }
        }
    }

    #region ISqlDocument Members

    IAsyncSqlOperation ISqlDocument.AsyncSqlOperation
    {
        get
        {
            return AsyncSqlOperation;
        }
    }

    /// <summary>
    /// Returns the current SQL from the history. When the designer is the current view and has
    /// changed since the last read, the text is first regenerated from the builder and stored, and
    /// the flag is cleared. Later reads therefore reuse that text until the next designer edit.
    /// </summary>
    string ISqlDocument.Sql
    {
        get
        {
            if (diagramModifiedAfterSqlRetrieve && dataActiveView != null && dataActiveView.Control == dataDiagramDoc)
            {
                queryState.SetText(Generator.Generate(diagramActionTarget));
                diagramModifiedAfterSqlRetrieve = false;
            }
            return queryState.Current.Text;
        }
        // Stores the text in the history and mirrors it into the editor if one exists. If the
        // designer is current, the diagram is then rebuilt from the text. GenerateDiagramFromSql
        // clears sqlModified only on success or empty text. If it is still true afterwards,
        // because the parse failed or there is no connection, the SQL view is activated so the
        // user can see the text.
        set
        {
            queryState.SetText(value);
            if (sqlEditor != null)
            {
                SetSqlEditorSql(value);
            }

            sqlModified = true;

            if (dataActiveView != null && ParentView != null && dataActiveView.Control == dataDiagramDoc)
            {
                dataDiagramDoc.BeginUpdate();
                bool cancelled;
                GenerateDiagramFromSql(value, diagramActionTarget, out cancelled);
                dataDiagramDoc.EndUpdate();
                if (sqlModified)
                {
                    ParentView.ActiveView = views.Find(CommandIds.SqlView);
                }

                dataDiagramDoc.HideActionObjects();
            }
        }
    }

    #endregion

    /// <summary>
    /// The tab icon follows the view the document starts in: design, data, or SQL as the default.
    /// </summary>
    public override Image Icon
    {
        get
        {
            if (startViewName == CommandIds.DesignView)
                return IconCatalog.GetImage(508);
            if (startViewName == CommandIds.DataView)
                return IconCatalog.GetImage(510);
            return IconCatalog.GetImage(509);
        }
    }

    /// <summary>
    /// The command belongs to the runner. Open, Save, the parameter dialog and the history commands
    /// all read and replace its Parameters collection.
    /// </summary>
    public IDbCommand Command
    {
        get
        {
            return AsyncSqlOperation.GetCommand();
        }
    }

    /// <summary>
    /// Created on first use by the provider factory and then reused.
    /// </summary>
    public SelectParser QueryParser
    {
        get
        {
            if (selectParser == null)
                selectParser = (SelectParser)factory.CreateObject("SelectParser");
            return selectParser;
        }
    }

    public SqlGenerator Generator
    {
        get
        {
            if (sqlGenerator == null)
                sqlGenerator = (SqlGenerator)factory.CreateObject("SqlGenerator");
            return sqlGenerator;
        }
    }

    /// <summary>
    /// Setting true also clears the new-document flag through SetIsNew(false). Setting false leaves
    /// that flag as it is.
    /// </summary>
    public override bool IsDirty
    {
        get
        {
            return dirty;
        }
        set
        {
            dirty = value;
            if (dirty)
            {
                SetIsNew(false);
            }
        }
    }

    /// <summary>
    /// For example, SetModified(false) while diagramModified is true still passes true to the base.
    /// Only DiagramModified = false passes false | false = false.
    /// </summary>
    public override void SetModified(bool value)
    {
        base.SetModified(value | diagramModified);
    }

    public bool DiagramModified
    {
        get
        {
            return diagramModified;
        }
        set
        {
            diagramModified = value;
            SetModified(value);
        }
    }

    /// <summary>
    /// On first access, the base runner is cached in sqlRunner and the started, completed and
    /// failed handlers are attached once. Later accesses return the same instance. Code that reads
    /// sqlRunner directly relies on this getter having run first.
    /// </summary>
    public override SqlScriptRunner AsyncSqlOperation
    {
        get
        {
            if (sqlRunner == null)
            {
                sqlRunner = base.AsyncSqlOperation;
                sqlRunner.Started += new AsyncOperationEventHandler(OnOperationStarted);
                sqlRunner.Completed += new AsyncOperationEventHandler(OnOperationCompleted);
                sqlRunner.Failed += new AsyncExceptionEventHandler(OnOperationFailed);
            }

            return sqlRunner;
        }
    }

    /// <summary>
    /// Finds the parameter's provider-specific type property. This is the first enum-typed
    /// property, in the order TypeDescriptor returns them, whose type is declared in the same
    /// assembly as the parameter class. Returns null if there is none. Open and Save use it to read
    /// and write the DbType attribute by enum name.
    /// </summary>
    private PropertyDescriptor GetParamTypeDescriptor(IDbDataParameter param)
    {
        foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(param))
        {
            if (property.PropertyType.IsEnum && property.PropertyType.Assembly == param.GetType().Assembly)
            {
                return property;
            }
        }
        return null;
    }

    /// <summary>
    /// Files with the query-document extension are parsed as XML, and any other file is loaded as
    /// plain SQL text. Any exception, including the structure checks below, is reported through
    /// HandleException and makes Open return false. The file and title assigned at the start stay
    /// set in that case.
    /// </summary>
    public override bool Open(string filename)
    {
        try
        {
            file = filename;
            title = Path.GetFileName(filename);

            if (Path.GetExtension(filename) == UiStrings.SqlDocumentExtension())
            {
                XmlDocument xml = new XmlDocument();
                // With the resolver set to null, XmlDocument does not fetch any external resources
                // while loading.
                xml.XmlResolver = null;
                xml.Load(filename);

                XmlElement sqlDocNode = xml.DocumentElement;

                // The Sql, Properties and Properties/DatabaseProvider elements are required. The
                // provider named there must have the same Guid as this document's Provider,
                // otherwise the load fails with an incompatible-provider message.
                XmlElement node = sqlDocNode["Sql"];
                if (node == null)
                    throw new ApplicationException(UiStrings.InvalidDocumentStructure());

                node = sqlDocNode["Properties"];
                if (node == null)
                    throw new ApplicationException(UiStrings.InvalidDocumentStructure());

                node = node["DatabaseProvider"];
                if (node == null)
                    throw new ApplicationException(UiStrings.InvalidDocumentStructure());

                IDatabaseProvider provider = ServiceManager.Providers[node.InnerText];

                if (provider.Guid != Provider)
                    throw new ApplicationException(string.Format(UiStrings.IncompatibleProvider(), provider.DisplayName));

                // The Connection element is optional. Without it, the connection is created from a
                // null name and an empty connection string.
                string connectionName = null;
                string connectionString = "";
                node = sqlDocNode["Connection"];
                XmlAttribute attr;
                if (node != null)
                {
                    attr = node.Attributes["Name"];
                    if (attr != null)
                    {
                        connectionName = attr.InnerText;
                    }

                    node = node["ConnectionString"];
                    if (node != null)
                    {
                        connectionString = node.InnerText;
                    }
                }

                //read preferred connection if it exists
                ConnectionSupport = DataConnectionSupport.Create(provider.Guid, connectionString, connectionName).ConnectionSupport;

                // A false answer from ConfirmLongLines cancels the open.
                LoadText(sqlDocNode["Sql"].InnerText);
                if (!ConfirmLongLines(Sql))
                    return false;

                // The command text is set first so the command reflects the loaded SQL before its
                // parameters are read. Each Parameter element reuses the command's parameter with
                // the same name, or creates and adds one. Direction and DbType are parsed from
                // their enum names, and the element's text becomes the value as a string.
                node = sqlDocNode["Parameters"];
                if (node != null)
                {
                    //set parameters
                    Command.CommandText = Sql;
                    string name = "";
                    IDbDataParameter param = null;
                    foreach (XmlNode n in node.ChildNodes)
                    {
                        param = null;
                        attr = n.Attributes["Name"];
                        if (attr != null)
                        {
                            name = attr.InnerText;
                            param = (IDbDataParameter)Command.Parameters[name];
                        }

                        if (param == null)
                        {
                            param = Command.CreateParameter();
                            param.ParameterName = name;
                            Command.Parameters.Add(param);
                        }

                        attr = n.Attributes["Direction"];
                        if (attr != null)
                            param.Direction = (ParameterDirection)Enum.Parse(typeof(ParameterDirection), attr.InnerText);

                        attr = n.Attributes["DbType"];
                        if (attr != null)
                        {
                            PropertyDescriptor desc = GetParamTypeDescriptor(param);
                            desc.SetValue(param, Enum.Parse(desc.PropertyType, attr.InnerText));
                        }

                        param.Value = n.InnerText;
                    }
                }
                //end parameters

                XmlElement viewNodes = sqlDocNode["Views"];

                // The SQL view is the default start. A DataDiagram element activates the design
                // view. Without that element, the design view is hidden.
                startViewName = CommandIds.SqlView;
                ActiveView = views.Find(CommandIds.SqlView);
                node = sqlDocNode["DataDiagram"];

                if (node != null)
                {
                    ActiveView = views.Find(CommandIds.DesignView);
                }
                else
                {
                    views.Find(CommandIds.DesignView).Visible = false;
                }

                // The diagram is rebuilt only when there is both a connection and saved diagram
                // state. StopUpdates and BeginUpdate are held for the whole rebuild and released
                // in the finally block even if loading throws.
                if (ConnectionSupport != null && node != null)
                {
                    dataDiagramDoc.StopUpdates = true;

                    dataDiagramDoc.BeginUpdate();
                    try
                    {
                        bool error;
                        GenerateDiagramFromSql(Sql, diagramActionTarget, out error);

                        // After the parse, sqlModified is true only if the parse failed. The start
                        // view becomes design only when the Views list contains a design entry and
                        // the parse succeeded. Otherwise the design view is hidden. If there is no
                        // Views element at all, neither change is made.
                        bool failed = sqlModified;
                        if (viewNodes != null)
                        {
                            bool diagramWasGenerated = false;
                            foreach (XmlNode n in viewNodes.ChildNodes)
                            {
                                attr = n.Attributes["Name"];
                                if (attr != null && attr.Value == CommandIds.DesignView)
                                {
                                    diagramWasGenerated = true;
                                    if (failed) break;
                                    startViewName = CommandIds.DesignView;
                                    break;
                                }
                            }

                            if (!diagramWasGenerated || failed)
                                views.Find(CommandIds.DesignView).Visible = false;
                        }

                        // The saved diagram layout is applied after the parse, whether or not the
                        // parse succeeded.
                        dataDiagramDoc.Diagram.LoadState(node);
                    }
                    finally
                    {
                        dataDiagramDoc.EndUpdate();
                        dataDiagramDoc.StopUpdates = false;
                    }
                }
            }
            else
            {
                //if it isn't a query document then it is just a simple sql script
                //and we load it into the sql editor
                startViewName = CommandIds.SqlView;

                // Plain scripts are read with Encoding.Default, the same encoding Save uses for
                // them, so an open-save round trip keeps the bytes' meaning.
                StreamReader sr = new StreamReader(filename, Encoding.Default);
                if (sr != null)
                {
                    LoadText(sr.ReadToEnd());
                    sr.Close();
                    if (!ConfirmLongLines(Sql))
                        return false;
                }

                ActiveView = views.Find(CommandIds.SqlView);
            }

            // Both load paths end here. The document is no longer new, it becomes read-only when
            // the file has the read-only attribute, and DiagramModified = false clears the
            // modified state through SetModified(false).
            incompleteSqlGeneration = true;
            newFile = false;

            SetReadOnly(File.Exists(filename) && (File.GetAttributes(filename) & FileAttributes.ReadOnly) != 0);

            DiagramModified = false;
            return true;
        }
        catch (Exception ex)
        {
            ServiceManager.HandleException(this, ex);
            return false;
        }
    }

    /// <summary>
    /// Builds an unattached View element named after the view, or returns null when the collection
    /// has no such view.
    /// </summary>
    private XmlNode GetViewNode(XmlDocument xml, string view)
    {
        XmlElement node = null;

        if (views.Find(view) != null)
        {
            node = (XmlElement)xml.CreateNode(XmlNodeType.Element, "View", "");
            node.SetAttribute("Name", view);
        }

        return node;
    }

    /// <summary>
    /// The file is written when the document is not dirty, or when SchemaChecker.Check rejects the
    /// file name. Otherwise only the diagram-modified flag is cleared. On every path the history is
    /// marked saved and the editor's parser is given the new file name.
    /// </summary>
    public override void Save(string filename)
    {
        if (!dirty || !SchemaChecker.Check(filename))
        {
            string sql = Sql;

            // A null or empty name saves back to the current file.
            if (filename == "" || filename == null)
                filename = file;

            if (Path.GetExtension(filename) == UiStrings.SqlDocumentExtension())
            {
                XmlDocument xml = new XmlDocument();
                // Children are appended in this order: Properties, Connection, Sql, Parameters,
                // diagram state, Views. Open looks elements up by name, so it does not depend on
                // this order.
                xml.LoadXml("<?xml version = '1.0' encoding='utf-8' ?> <SqlDocument> </SqlDocument>");
                XmlElement node = xml.DocumentElement;
                XmlNode top = node;

                XmlNode child;
                XmlNode n = xml.CreateNode(XmlNodeType.Element, "Properties", "");
                top.AppendChild(n);

                child = xml.CreateNode(XmlNodeType.Element, "DatabaseProvider", "");
                child.InnerText = Provider.ToString();
                n.AppendChild(child);

                child = xml.CreateNode(XmlNodeType.Element, "ProviderVersion", "");
                // ProviderVersion is this assembly's version, and SchemaVersion is a fixed "1.0".
                // Open reads neither of them.
                child.InnerText = GetType().Assembly.GetName().Version.ToString();
                n.AppendChild(child);

                child = xml.CreateNode(XmlNodeType.Element, "SchemaVersion", "");
                child.InnerText = "1.0";
                n.AppendChild(child);

                //Connection
                if (ConnectionSupport != null)
                {
                    XmlElement conn = (XmlElement)xml.CreateNode(XmlNodeType.Element, "Connection", "");
                    top.AppendChild(conn);
                    IDataConnection connSupport = ConnectionSupport.DataConnection;

                    conn.SetAttribute("Name", connSupport.Name);

                    child = xml.CreateNode(XmlNodeType.Element, "ConnectionString", "");
                    // The display form of the connection string is written here, and Open passes
                    // this text back to DataConnectionSupport.Create.
                    child.InnerText = connSupport.DisplayConnectionString;
                    conn.AppendChild(child);
                }
                //end Connection

                child = xml.CreateNode(XmlNodeType.Element, "Sql", "");
                child.InnerText = sql;
                top.AppendChild(child);

                // Each parameter is written with its Direction and provider type as enum names,
                // which match the Enum.Parse calls in Open. Convert.ToString turns a null value
                // into an empty string. Open restores every value as a string, so a value of 5
                // comes back as "5".
                if (Command != null && Command.Parameters.Count > 0)
                {
                    XmlNode parameters = xml.CreateNode(XmlNodeType.Element, "Parameters", "");
                    top.AppendChild(parameters);

                    for (int i = 0; i < Command.Parameters.Count; i++)
                    {
                        IDbDataParameter parameter = (IDbDataParameter)Command.Parameters[i];

                        child = xml.CreateNode(XmlNodeType.Element, "Parameter", "");
                        ((XmlElement)child).SetAttribute("Name", parameter.ParameterName);
                        ((XmlElement)child).SetAttribute("Direction", parameter.Direction.ToString());

                        PropertyDescriptor desc = GetParamTypeDescriptor(parameter);
                        ((XmlElement)child).SetAttribute("DbType", desc.GetValue(parameter).ToString());
                        child.InnerText = Convert.ToString(parameter.Value);

                        parameters.AppendChild(child);
                    }
                }

                // Diagram state is written only if the designer control has been created.
                if (dataDiagramDoc != null)
                {
                    dataDiagramDoc.Diagram.SaveState(xml, top);
                }

                // Entries are added for the design and SQL views when they exist in the
                // collection. On load, a design entry lets the document start in the design view.
                XmlNode viewsNode = xml.CreateNode(XmlNodeType.Element, "Views", "");
                top.AppendChild(viewsNode);

                XmlNode viewNode = GetViewNode(xml, CommandIds.DesignView);
                if (viewNode != null)
                    viewsNode.AppendChild(viewNode);

                viewNode = GetViewNode(xml, CommandIds.SqlView);
                if (viewNode != null)
                    viewsNode.AppendChild(viewNode);

                xml.Save(filename);
            }
            else
            {
                // The file is overwritten rather than appended to, and the writer is closed in
                // finally even if the write fails.
                StreamWriter stream = new StreamWriter(filename, false, Encoding.Default);
                try
                {
                    stream.Write(sql);
                    stream.Flush();
                }
                finally
                {
                    stream.Close();
                }
            }

            newFile = false;
            // Only a save under a different name that did not take the dirty path renames the
            // document and notifies the parent view. The notification is skipped for collections.
            if (filename != file && !dirty)
            {
                file = filename;
                title = Path.GetFileName(filename);
                if (!IsCollection && ParentView != null)
                    ParentView.OnDocumentStateChanged();
            }

            if (!dirty) DiagramModified = false;
        }
        else
        {
            DiagramModified = false;
        }

        queryState.MarkSaved();
        if (sqlEditor != null && sqlEditor.Parser != null)
            ((SyntaxParser)sqlEditor.Parser).SetFileName(filename);
    }

    /// <summary>
    /// Runs before the switch. Leaving the data view first calls EndEdit on its control. Entering
    /// the SQL view pushes designer changes into the editor. Entering the designer rebuilds the
    /// diagram if the SQL changed. Entering the data view from the designer copies the SQL into the
    /// editor. Afterwards the view is enumerated when the runner is idle, and the view is
    /// remembered in dataActiveView.
    /// </summary>
    public override void ActiveViewChanging(IDocumentView view, ref bool cancel)
    {
        if (ParentView.ActiveView != null && ParentView.ActiveView.Control == views.Find(CommandIds.DataView).Control)
            ((IDataView)views.Find(CommandIds.DataView).Control).EndEdit();

        if (view.Control == this.sqlEditor)
        {
            sqlEditor.ShowNavigationBar = true;

            // The editor is refreshed only when the previous view was the designer and it has
            // unsaved changes. Reading Sql here regenerates the text from the builder.
            if (dataActiveView != null && dataActiveView.Control == dataDiagramDoc && diagramModified)
                SetSqlEditorSql(Sql);

            if (autoSync || incompleteSqlGeneration)
            {
                autoSync = false;
                incompleteSqlGeneration = false;
            }
        }
        else if (view.Control == dataDiagramDoc)
        {
            // The diagram is rebuilt only after the SQL was edited. If SchemaChecker.Check accepts
            // the trimmed text, the builder is cleared instead of parsed. The cancel argument
            // receives the parse's aborted flag, so a parse ended by OperationAbortedException
            // cancels the view switch.
            if (sqlModified)
            {
                dataDiagramDoc.BeginUpdate();

                try
                {
                    string sql = Sql.Trim();
                    if (!SchemaChecker.Check(sql))
                    {
                        GenerateDiagramFromSql(Sql, diagramActionTarget, out cancel);
                    }
                    else
                        dataDiagramDoc.Diagram.Builder.Clear();
                }
                finally
                {
                    dataDiagramDoc.EndUpdate();
                }
            }
        }
        else if (ParentView.ActiveView != null && ParentView.ActiveView == views.Find(CommandIds.DesignView) && view.Name == CommandIds.DataView && sqlEditor != null)
        {
            SetSqlEditorSql(Sql);
        }

        if (AsyncSqlOperation.IsIdle())
            OnEnumerating(view);

        dataActiveView = view;

        if (view.Control == dataDiagramDoc)
            dataDiagramDoc.Diagram.FlushSizeActions();
    }

    public override void Dispose()
    {
        // A collection hosted in a CodeDocument releases its entry in that container before the
        // base disposal.
        if (IsCollection && Container is CodeDocument)
        {
            (Container as CodeDocument).Release(Document);
        }
        base.Dispose();
    }

    /// <summary>
    /// Copies the editor text into the history, but only while the SQL editor is the current view.
    /// stateChanged is computed before the new text is stored. Because &amp;&amp; binds tighter
    /// than ||, it is true for a new file that has history to go back to, an empty editor, or an
    /// empty stored text, and in those cases the parent view is told the document state changed.
    /// </summary>
    protected override void SyncText()
    {
        if (dataActiveView != null && dataActiveView.Control == sqlEditor)
        {
            string text = sqlEditor.Text;
            bool stateChanged = newFile && queryState.CanGoBack || text == "" || queryState.Current.Text == string.Empty;
            queryState.SetText(text);
            if (stateChanged)
                ParentView.OnDocumentStateChanged();
        }
    }

    /// <summary>
    /// Returns true when there is SQL. ActiveViewChanged uses this to decide whether the plan view
    /// has anything to fill.
    /// </summary>
    protected override bool ResetText()
    {
        return Sql != string.Empty;
    }

    public override void ActiveViewChanged(IDocumentView view)
    {
        base.ActiveViewChanged(view);

        if (view.Name == CommandIds.PlanView && ResetText())
        {
            ShowExecutionPlan();
        }
    }

    /// <summary>
    /// Rebuilds the builder from SQL and reports in cancelled whether the parse was aborted. The
    /// error list entries for this document are cleared first. Empty text clears the builder.
    /// Missing a connection shows a message and leaves sqlModified unchanged. Success sets
    /// sqlModified to false, and any failure sets it to true.
    /// </summary>
    private void GenerateDiagramFromSql(string sql, SqlBuilder builder, out bool cancelled)
    {
        cancelled = false;
        ServiceManager.ErrorList.RemoveErrors(this);

        if (sql == "")
        {
            builder.Clear();
        }
        else if (ConnectionSupport != null)
        {
            ServiceManager.Wait.Start();
            // The builder is copied into backup before parsing so that a failed parse can put the
            // previous diagram back.
            SqlBuilder backup = new SqlBuilder();
            try
            {
                try
                {
                    ConnectionSupport.Open();
                    QueryParser.SetConnection(ConnectionSupport);
                    QueryParser.SetBuilder(builder);
                    builder.CopyTo(backup);
                    // Trailing blanks, line breaks and semicolons are removed before parsing. For
                    // example, "SELECT 1;\r\n" becomes "SELECT 1".
                    sql = sql.TrimEnd(' ', '\t', '\r', '\n', ';');
                    ((ExecutableParser)QueryParser).Parse(sql);
                }
                catch (Exception ex)
                {
                    // Only OperationAbortedException counts as a cancellation. Every failure
                    // restores the snapshot into diagramActionTarget.
                    cancelled = ex is OperationAbortedException;
                    backup.CopyTo(diagramActionTarget);

                    SyntaxException syntaxError = ex as SyntaxException;
                    if (syntaxError != null)
                    {
                        int position = 0;
                        int line = 0;
                        while (position > -1 && position < syntaxError.Position && sqlEditor.Text.Length > position + 1)
                        {
                            position = sqlEditor.Text.IndexOf('\n', position + 1);
                            line++;
                        }

                        if (line == 0)
                            line = 1;

                        AddError(ErrorCategory.Error, ex.Message, Document, line, 1, 1);
                        ServiceManager.ErrorList.Window.Activate();
                    }
                    else
                    {
                        ServiceManager.Messages.ShowError(null, ex);
                    }

                    sqlModified = true;
                    return;
                }
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }
        else
        {
            ServiceManager.Messages.ShowError(null, UiStrings.NoConnection());
            return;
        }

        sqlModified = false;
    }

    /// <summary>
    /// Every designer edit marks the document modified and tells the Sql getter to regenerate the
    /// text.
    /// </summary>
    private void OnDesignerChanged(object sender, EventArgs args)
    {
        DiagramModified = true;
        diagramModifiedAfterSqlRetrieve = true;
    }

    #region Execution

    /// <summary>
    /// Does nothing unless the runner is idle. The whole text is run, with selection-only off.
    /// Execute() makes this a blocking Invoke with text mode off, and any other caller gets an
    /// asynchronous Start using the document's text mode. AlreadyRunningException is only logged,
    /// and other exceptions propagate to the caller.
    /// </summary>
    public override void StartExecution()
    {
        try
        {
            if (AsyncSqlOperation.IsIdle())
            {
                AsyncSqlOperation.SetCommand(ExecutionCommand);
                AsyncSqlOperation.SetFileName(Document);
                AsyncSqlOperation.SetSql(Sql);
                AsyncSqlOperation.SetSelectionOnly(false);
                BeforeExecute();

                if (executeSynchronously)
                {
                    sqlRunner.SetTextMode(false);
                    AsyncSqlOperation.Invoke();
                }
                else
                {
                    sqlRunner.SetTextMode(textDataViewMode);
                    AsyncSqlOperation.Start();
                }
            }
        }
        catch (AlreadyRunningException ex)
        {
            ErrorLog.Write(ex);
        }
    }

    /// <summary>
    /// Rectangle.Empty means run the editor's current selection. Any other rectangle runs the text
    /// inside those bounds. Selection runs are always asynchronous.
    /// </summary>
    public void ExecuteSelection(Rectangle bounds)
    {
        if (AsyncSqlOperation.IsIdle())
        {
            AsyncSqlOperation.SetCommand(ExecutionCommand);
            AsyncSqlOperation.SetFileName(Document);
            AsyncSqlOperation.SetSql(Sql);
            AsyncSqlOperation.SetSelectionOnly(true);

            if (bounds == Rectangle.Empty)
            {
                AsyncSqlOperation.SetStatementBounds(sqlEditor.Selection);
                AsyncSqlOperation.SetFragmentText(sqlEditor.SelectedText);
            }
            else
            {
                AsyncSqlOperation.SetStatementBounds(bounds);
                AsyncSqlOperation.SetFragmentText(sqlEditor.GetText(bounds));
            }

            sqlRunner.SetTextMode(textDataViewMode);
            BeforeExecute();
            AsyncSqlOperation.Start();
        }
    }

    /// <summary>
    /// The flag and the wait cursor are reset in finally, so a throwing run does not leave later
    /// runs synchronous.
    /// </summary>
    public void Execute()
    {
        if (AsyncSqlOperation.IsIdle())
        {
            ServiceManager.Wait.Start();
            executeSynchronously = true;
            try
            {
                StartExecution();
            }
            finally
            {
                executeSynchronously = false;
                ServiceManager.Wait.Stop();
            }
        }
    }

    /// <summary>
    /// Started and completed runs are recorded as successes and failed runs as failures. A run is
    /// recorded only while the document is active or dirty. Failures also require a parent view.
    /// </summary>
    private void OnOperationStarted(object sender, AsyncOperationEventArgs args)
    {
        if (IsActive || IsDirty)
            queryState.Record(true, AsyncSqlOperation.GetCommand());
    }

    private void OnOperationCompleted(object sender, AsyncOperationEventArgs args)
    {
        if (IsActive || IsDirty)
            queryState.Record(true, AsyncSqlOperation.GetCommand());
    }

    private void OnOperationFailed(object sender, AsyncExceptionEventArgs args)
    {
        if (ParentView != null)
        {
            if (IsActive || IsDirty)
                queryState.Record(false, AsyncSqlOperation.GetCommand());
        }
    }

    /// <summary>
    /// The plan object comes from the provider factory and analyzes the contents of the plan grid.
    /// </summary>
    public ExecutionPlan GetExecutionPlan()
    {
        ExecutionPlanFactory plan = (ExecutionPlanFactory)factory.CreateObject("ExecutionPlan");
        plan.Analyze(planViewer);
        return plan;
    }

    /// <summary>
    /// On success the plan view is shown. If filling the grid throws, the grid is cleared, the SQL
    /// view is activated and the exception is rethrown to the caller.
    /// </summary>
    private void ShowExecutionPlan()
    {
        ServiceManager.Wait.Start();
        try
        {
            try
            {
                planViewer.Fill();
                ParentView.ActiveView = views.Find(CommandIds.PlanView);
            }
            catch (Exception)
            {
                planViewer.Clear();
                ParentView.ActiveView = views.Find(CommandIds.SqlView);
                throw;
            }
        }
        finally
        {
            ServiceManager.Wait.Stop();
        }
    }

    /// <summary>
    /// Requires a connection and an idle runner. When the designer has changed since the SQL was
    /// last read, the builder must contain at least one table. Otherwise the stored text must not
    /// be empty.
    /// </summary>
    public override bool CanExecute()
    {
        bool result = ConnectionSupport != null && AsyncSqlOperation.IsIdle();
        if (result)
        {
            if (diagramModifiedAfterSqlRetrieve)
                result = diagramActionTarget.Tables.Count > 0;
            else
                result = queryState.Current.Text != string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Also requires the SQL view to be active and the editor to have a non-empty selection.
    /// </summary>
    public bool CanExecuteSelection()
    {
        bool result = CanExecute();
        if (result)
        {
            result = ParentView != null && ParentView.ActiveView == Views[CommandIds.SqlView] && sqlEditor != null && sqlEditor.SelectedText != string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Restore may replace queryState through the ref argument, so Current is read only afterwards.
    /// None does nothing. Replace loads the entry's text and clones of its parameters. Any other
    /// result appends the entry to the editor text, so "SELECT 1" plus "SELECT 2" becomes "SELECT 1
    /// \nSELECT 2". The window and the SQL view are then activated.
    /// </summary>
    private void RestoreLastQuery()
    {
        ParseResult result = ParseResultHelper.Restore(ref queryState);
        if (result == ParseResult.None)
            return;

        if (ParentView != null)
            ParentView.ActiveView = views.Find(CommandIds.SqlView);

        if (result == ParseResult.Replace)
        {
            SetSqlEditorSql(queryState.Current.Text);
            if (queryState.Current.Parameters != null)
            {
                Command.Parameters.Clear();
                for (int i = 0; i < queryState.Current.Parameters.Count; i++)
                    Command.Parameters.Add(((ICloneable)((IList)queryState.Current.Parameters)[i]).Clone());
            }
        }
        else
        {
            SetSqlEditorSql(string.Format("{0} \n{1}", EditorText, queryState.Current.Text));
        }

        sqlModified = true;
        ((IWindow)ParentView).Activate();
        ParentView.ActiveView = views.Find(CommandIds.SqlView);
    }

    #endregion

    #region Command handlers

    /// <summary>
    /// Null when the active document is not a SqlQueryDocument. The command handlers check for this
    /// before using it.
    /// </summary>
    protected static SqlQueryDocument ActiveDocument
    {
        get
        {
            return (ServiceManager.Documents.ActiveDocument as SqlQueryDocument);
        }
    }

    /// <summary>
    /// Accepts any DbDocumentBase, so the Execute command also runs other database document types.
    /// </summary>
    private static void ExecuteCommand(ICommand cmd, ref CommandStatus status)
    {
        DbDocumentBase doc = ServiceManager.Documents.ActiveDocument as DbDocumentBase;
        if (doc != null)
            doc.StartExecution();
    }

    /// <summary>
    /// For database-object documents, Execute is enabled only for stored procedures and only while
    /// IsActive is false. All other cases ask CanExecute.
    /// </summary>
    protected static void ExecuteQueryCommandStatus(ICommand cmd, ref CommandStatus status)
    {
        DbDocumentBase doc = ServiceManager.Documents.ActiveDocument as DbDocumentBase;

        if (doc is IDbObjectDocument && cmd.Name == CommandIds.Execute)
        {
            cmd.Enabled = !doc.IsActive && IsExecutableObject(((IDbObjectDocument)doc).DbObject);
            return;
        }

        cmd.Enabled = doc != null && doc.CanExecute();
    }

    private static bool IsExecutableObject(IDbObject dbObject)
    {
        return dbObject is DbStoredProcedure;
    }

    private static void CancelCommand(ICommand cmd, ref CommandStatus status)
    {
        ActiveDocument.AsyncSqlOperation.Cancel();
    }

    /// <summary>
    /// Enabled while a query is running, unless the debugger service is loaded and debugging this
    /// document. The service check comes first so the Debugger is touched only when it is loaded.
    /// </summary>
    private static void CancelQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        cmd.Enabled = ActiveDocument != null && !ActiveDocument.AsyncSqlOperation.IsIdle()
            && (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.IsDocumentDebugging(ActiveDocument.Document));
    }

    private static void LastQueryCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc != null)
            doc.RestoreLastQuery();
    }

    private static void LastQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        // Needs an idle runner, an active or dirty document and a non-empty history.
        cmd.Enabled = doc != null && doc.AsyncSqlOperation.IsIdle() && (doc.IsActive || doc.IsDirty) && !doc.queryState.IsEmpty;
    }

    /// <summary>
    /// A locked connection is attached to the command and the current SQL is set as its text before
    /// the dialog opens. Confirming with changes marks the document modified through
    /// DiagramModified. Errors are shown, and the provider's verdict on whether the error is fatal
    /// is passed back when the connection is unlocked and detached in finally.
    /// </summary>
    private static void ParametersCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        bool fatal = false;
        if (doc != null)
        {
            try
            {
                try
                {
                    doc.Command.Connection = doc.ConnectionSupport.LockIDbConnection();
                    doc.Command.CommandText = doc.Sql;
                    ParameterEditor editor = (ParameterEditor)doc.ConnectionSupport.Factory.CreateObject("ParametersEditor");
                    ParameterDialog dialog = new ParameterDialog(doc.Command, editor);
                    if (dialog.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK && editor.IsModified)
                        doc.DiagramModified = true;
                }
                catch (Exception ex)
                {
                    fatal = doc.ConnectionSupport.IsFatalError(ex);
                    ServiceManager.Messages.ShowError(null, ex);
                }
            }
            finally
            {
                if (doc.ConnectionSupport != null)
                {
                    doc.ConnectionSupport.UnlockIDbConnection(doc.Command.Connection, fatal);
                    doc.Command.Connection = null;
                }
            }
        }
    }

    private static void TextModeCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        // The mode toggles only after the runner has been created.
        if (doc.sqlRunner != null)
            doc.textDataViewMode = !doc.textDataViewMode;
    }

    private static void TextModeQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        cmd.Enabled = (doc != null);
        cmd.Checked = (doc != null && doc.textDataViewMode);
    }

    /// <summary>
    /// Moves forward in the history and loads that entry's text. If the entry has parameters,
    /// clones of them replace the command's parameters, so later edits to the command leave the
    /// stored entry unchanged. If the entry has none, the current parameters are kept.
    /// </summary>
    private static void NextQueryCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc != null && doc.queryState.CanGoForward)
        {
            doc.SetSqlEditorSql(doc.queryState.MoveForward().Text);
            if (doc.queryState.Current.Parameters != null)
            {
                doc.Command.Parameters.Clear();
                for (int i = 0; i < doc.queryState.Current.Parameters.Count; i++)
                    doc.Command.Parameters.Add(((ICloneable)((IList)doc.queryState.Current.Parameters)[i]).Clone());
            }

            doc.sqlModified = true;
            ((IWindow)doc.ParentView).Activate();
            doc.ParentView.ActiveView = doc.views.Find(CommandIds.SqlView);
        }
    }

    private static void NextQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        cmd.Enabled = doc != null && doc.sqlEditor != null && doc.AsyncSqlOperation.IsIdle() &&
            (doc.IsActive || doc.IsDirty) && doc.queryState.CanGoForward;
    }

    /// <summary>
    /// Mirror of NextQueryCommand that steps back in the history instead.
    /// </summary>
    private static void PreviousQueryCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc != null && doc.queryState.CanGoBack)
        {
            doc.SetSqlEditorSql(doc.queryState.MoveBack().Text);
            if (doc.queryState.Current.Parameters != null)
            {
                doc.Command.Parameters.Clear();
                for (int i = 0; i < doc.queryState.Current.Parameters.Count; i++)
                    doc.Command.Parameters.Add(((ICloneable)((IList)doc.queryState.Current.Parameters)[i]).Clone());
            }

            doc.sqlModified = true;
            ((IWindow)doc.ParentView).Activate();
            doc.ParentView.ActiveView = doc.views.Find(CommandIds.SqlView);
        }
    }

    private static void PreviousQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        cmd.Enabled = doc != null && doc.sqlEditor != null && doc.AsyncSqlOperation.IsIdle() &&
            (doc.IsActive || doc.IsDirty) && doc.queryState.CanGoBack;
    }

    private static void ExecutionPlanCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc == null)
            return;
        // If the plan grid does not exist yet, the plan view is activated and the parent is told
        // it opened, before the grid is filled.
        if (doc.planViewer == null)
        {
            doc.ActiveView = doc.views.Find(CommandIds.PlanView);
            if (doc.ParentView != null)
                doc.ParentView.OnViewOpen(doc.views.Find(CommandIds.PlanView));
        }

        doc.ShowExecutionPlan();
    }

    /// <summary>
    /// Same steps as ExecutionPlanCommand.
    /// </summary>
    private static void ShowPlanCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc == null)
            return;
        if (doc.planViewer == null)
        {
            doc.ActiveView = doc.views.Find(CommandIds.PlanView);
            if (doc.ParentView != null)
                doc.ParentView.OnViewOpen(doc.views.Find(CommandIds.PlanView));
        }

        doc.ShowExecutionPlan();
    }

    #region PlanGrid

    /// <summary>
    /// Each plan command forwards to the ResultsGrid. Its status handler requires the plan control
    /// to exist, the grid to report the action as possible and the control to be visible.
    /// </summary>
    private static void PlanGridCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc != null)
            ((ResultsGrid)doc.Views[CommandIds.PlanView].Control).ShowGrid();
    }

    private static void PlanGridQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        cmd.Enabled = doc != null && doc.Views[CommandIds.PlanView] != null && doc.Views[CommandIds.PlanView].Control != null
            && ((ResultsGrid)doc.Views[CommandIds.PlanView].Control).CanShowGrid();
        cmd.Enabled = cmd.Enabled && doc.Views[CommandIds.PlanView].Control.Visible;
    }

    private static void PlanTextCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc != null)
            ((ResultsGrid)doc.Views[CommandIds.PlanView].Control).ShowText();
    }

    private static void PlanTextQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        cmd.Enabled = doc != null && doc.Views[CommandIds.PlanView] != null && doc.Views[CommandIds.PlanView].Control != null
            && ((ResultsGrid)doc.Views[CommandIds.PlanView].Control).CanShowText();
        cmd.Enabled = cmd.Enabled && doc.Views[CommandIds.PlanView].Control.Visible;
    }

    private static void PlanLayoutCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc != null)
            ((ResultsGrid)doc.Views[CommandIds.PlanView].Control).DoLayout();
    }

    private static void PlanLayoutQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        cmd.Enabled = doc != null && doc.Views[CommandIds.PlanView] != null && doc.Views[CommandIds.PlanView].Control != null
            && ((ResultsGrid)doc.Views[CommandIds.PlanView].Control).CanDoLayout();
        cmd.Enabled = cmd.Enabled && doc.Views[CommandIds.PlanView].Control.Visible;
    }

    private static void PlanOriginalSizeCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        if (doc != null)
            ((ResultsGrid)doc.Views[CommandIds.PlanView].Control).DoOriginalSize();
    }

    private static void PlanOriginalSizeQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        cmd.Enabled = doc != null && doc.Views[CommandIds.PlanView] != null && doc.Views[CommandIds.PlanView].Control != null
            && ((ResultsGrid)doc.Views[CommandIds.PlanView].Control).CanDoOriginalSize();
        cmd.Enabled = cmd.Enabled && doc.Views[CommandIds.PlanView].Control.Visible;
    }

    /// <summary>
    /// Toggles the plan properties display and sets the check mark from the grid's new state.
    /// </summary>
    private static void PlanPropertiesCommand(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        ResultsGrid grid = null;
        if (doc != null && doc.Views[CommandIds.PlanView] != null)
            grid = doc.Views[CommandIds.PlanView].Control as ResultsGrid;

        if (grid != null)
        {
            grid.ToggleProperties();
            cmd.Checked = grid.IsPropertiesVisible();
        }
    }

    private static void PlanPropertiesQueryStatus(ICommand cmd, ref CommandStatus status)
    {
        SqlQueryDocument doc = ActiveDocument;
        ResultsGrid grid = null;
        if (doc != null && doc.Views[CommandIds.PlanView] != null)
            grid = doc.Views[CommandIds.PlanView].Control as ResultsGrid;

        cmd.Enabled = grid != null && grid.CanToggleProperties();
        cmd.Checked = grid != null && grid.IsPropertiesVisible();
        // The visibility check is reached only when the earlier terms found a grid, so the plan
        // view lookup cannot be null here.
        cmd.Enabled = cmd.Enabled && doc.Views[CommandIds.PlanView].Control.Visible;
    }

    #endregion

    #endregion

    public override bool HasViews
    {
        get
        {
            return true;
        }
    }

    public override IDataConnectionSupport ConnectionSupport
    {
        get
        {
            return base.ConnectionSupport;
        }
        set
        {
            // Any assignment, even of the same value, throws while a query is running.
            if (!AsyncSqlOperation.IsIdle())
                throw new ApplicationException(UiStrings.CannotChangeConnectionWhileExecuting());

            // A new connection is passed to the data view, the designer, the runner and the
            // editor's completion repository, each only if it already exists. The editor is
            // skipped when the document is hosted in a CodeDocument, which supplies its own
            // completion.
            if (ConnectionSupport != value)
            {
                if (views.Find(CommandIds.DataView) != null && views.Find(CommandIds.DataView).Control != null)
                    ((IConnectable)(IDataView)views.Find(CommandIds.DataView).Control).ConnectionSupport = value;

                if (dataDiagramDoc != null)
                    dataDiagramDoc.Diagram.ConnectionSupport = value;

                if (sqlRunner != null)
                    sqlRunner.SetConnection(value);

                if (!(Container is CodeDocument) && sqlEditor != null)
                {
                    SyntaxParser par = sqlEditor.Parser as SyntaxParser;
                    if (par != null)
                    {
                        (par.CompletionRepository as IDbCompletionRepository).CodeCompletionProvider = value != null ? (value as DataConnectionSupport).CompletionProvider : null;
                    }
                }
            }

            base.ConnectionSupport = value;
        }
    }

    public override bool CanEnumerate
    {
        get
        {
            // Also allowed before the runner has been created. Once created, the runner must be
            // idle.
            return base.CanEnumerate && ((sqlRunner != null && sqlRunner.IsIdle()) || sqlRunner == null);
        }
    }

    public override bool UpdateAfterSave
    {
        get
        {
            return true;
        }
    }
}
