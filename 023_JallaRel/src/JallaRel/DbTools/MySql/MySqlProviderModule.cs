/*
 * Plugs MySQL support into the host tool framework as one database provider module. The host
 * reaches it through the lazily created Instance, then calls Initialize to register document and
 * project factories, SetupUI to add images, commands, tool windows and option pages, and
 * PublishServices to add the debugger. Later the host asks for parts by string key through
 * CreateObject, and by id through CreateToolWindowControl, CreateOptionPage and CreateOptionGroup.
 * Those ids must match the ones registered in SetupUI. The "MySqlOptions" group registered there
 * is read back in CreateObject to pick the ADO.NET provider support.
 */
namespace JallaRel.DbTools.MySql
{
    using System;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.Reflection;
    using System.Drawing;
    using JallaRel.XData;
    using JallaRel.XGrid;
    using JallaRel.XUtils;
    using JallaRel.DbTools.Parser.MySql;
    using JallaRel.DbTools.Utils;
    using JallaRel.DbTools.Projects.MySql;
    using JallaRel.DbTools.Interfaces;
    using JallaRel.DbTools.Wizards;
    using JallaRel.DbTools.Wizards.Ddl;
    using JallaRel.DbTools.Wizards.ProjectWizard;
    using JallaRel.DbTools.Wizards.SchemaExport;
    using JallaRel.DbTools.DbObjects.MySql;
    using JallaRel.DbTools.ObjectBrowser;
    using JallaRel.DbTools.Controls;
    using JallaRel.MySql;
    using JallaRel.DbTools.POCOGenerators;
    // JallaRel.MySql has a ProductInfo of its own (the client library's).
    using ProductInfo = JallaRel.DbTools.ProductInfo;

    [Guid("59F90733-4D68-4fdf-82A7-F0FCBF5460AA")]
    public class MySqlProviderModule : DatabaseProviderModule
    {
        /// <summary>
        /// Holds the one module object; it stays null until Instance is first read.
        /// </summary>
        static MySqlProviderModule moduleInstance;

        public static MySqlProviderModule Instance
        {
            get
            {
                // The first read builds the module, which runs the constructor's setup, and every
                // later read returns that same object.
                if (moduleInstance == null)
                  moduleInstance = new MySqlProviderModule();
                return moduleInstance;
            }
        }

        /// <summary>
        /// The constructor is private, so the only way to get a module is Instance.
        /// </summary>
        private MySqlProviderModule()
          : base()
        {
            String id = "MySQL";
            // ContextPrefix is static on the base class, so this sets it for all modules; SetupUI
            // later reads it back to prefix window captions.
            DatabaseProviderModule.ContextPrefix = id;
            FillModuleInfo(id, id);
        }

        override protected void Initialize()
        {
            // The trial form title, order link and trial data folder are set before
            // base.Initialize runs. The folder sits under the machine-wide common application data
            // folder.
            TrialForm.ProductTitle = "MyDeveloper Tools";
            TrialForm.OrderLink = "http://www.vendor.example/mysqldevtools/ordering.html";
            TrialUtils.ProductTrialPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"JallaRel\MyDeveloper Tools for VS 2008");

            base.Initialize();

            // Three document factories are registered, all tied to this module's Guid and
            // differing only in their second argument.
            ServiceManager.Documents.RegisterDocumentFactory(new MySqlDocumentFactory(Guid, "sql"));
            ServiceManager.Documents.RegisterDocumentFactory(new MySqlDocumentFactory(Guid, "qry"));
            ServiceManager.Documents.RegisterDocumentFactory(new MySqlDocumentFactory(Guid, String.Empty));

            // A project factory is registered only when the host provides a project manager;
            // without one this step is skipped.
            if (ServiceManager.ProjectManager != null)
                ServiceManager.ProjectManager.RegisterProjectFactory(new MySqlProjectFactory(Guid));
        }

        override public void SetupUI()
        {
            base.SetupUI();

            // Loads an image strip from a resource embedded in this assembly. The image ids used
            // further down are looked up in the repository this fills.
            ServiceManager.ImageRepository.AddImageStrip(GetType().Assembly.FullName, "Images.ServiceManager.bmp", 80, Color.Fuchsia);

            MySqlCommands.SetupUI(this, Info.CommandGroup);
            // Binds the "Variables" command to OnShowHealth, which opens the server health window.
            RegisterCommandHandlers("Variables", Info.CommandGroup, OnShowHealth, null);

            string prefix = DatabaseProviderModule.ContextPrefix;
            // A space is added only when there is a prefix. With "MySQL", the caption becomes
            // "MySQL " plus the resource text; with an empty prefix, the caption is the resource
            // text alone.
            if (!MiscUtils.IsEmpty(prefix))
                prefix += " ";

            // Only this window and the next one get the prefix. Each window id here needs a
            // matching branch in CreateToolWindowControl, or that call falls through to the base
            // class.
            ServiceManager.Windows.CreateToolWindow(Info.Id, prefix + SR.SessionManager, ServiceManager.ImageRepository.GetImage(2000), "{8C83D246-9831-48ea-8E08-4DEC47EB33F5}");
            ServiceManager.Windows.CreateToolWindow(Info.Id, prefix + GlossaryRes.SecurityManager, ServiceManager.ImageRepository.GetImage(305), "{74861448-8EBF-4f36-964E-9D5C287B437F}");
            ServiceManager.Windows.CreateToolWindow(Info.Id, MySqlSR.ServerHealthCaption, ServiceManager.ImageRepository.GetImage(8007), "{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}");
            ServiceManager.Windows.CreateToolWindow(Info.Id, MySqlSR.MySqlServiceManagerCaption, ServiceManager.ImageRepository.GetImage(8000), "{60B6A4DA-B62B-4fc7-8D0D-3487C1DD2A55}");

            ServiceManager.Windows.CreateToolWindow(Info.Id, SR.DynamicHelpWindowCaption, ServiceManager.ImageRepository.GetImage(915), ConfigRes.DynamicHelpWindowId);

            ServiceManager.Options.RegisterOptionPage(Info.Id, ConfigRes.OptionId_EnvironmentFolder,
              ConfigRes.OptionPageDynamicHelp, SR.OptionsForm_Help, CommonHelpKeywords.OptionsEnvironmentHelp,
              1);

            // The option group must be registered before the page that follows. CreateOptionGroup
            // and CreateOptionPage build the objects for these two ids.
            ServiceManager.Options.RegisterOptionGroup(Info.Id, "MySqlOptions");
            ServiceManager.Options.RegisterOptionPage(Info.Id, ConfigRes.OptionId_Databases, "MySqlDatabaseProvider",
              Info.Name, HelpKeywords.OptionsDatabases, -1);
        }

        /// <summary>
        /// Acts as a factory keyed by string. Some keys return a shared Instance, while others
        /// build a new object on every call. Any key not listed throws NotSupportedException, with
        /// the key placed in the message.
        /// </summary>
        override public object CreateObject(string objectType)
        {
            switch (objectType)
            {
                case "SchemaObjectNameConverter":
                    return CreateSchemaObjectNameConverter();

                case "DataConnectionSupport":
                    return CreateDataConnectionSupport();

                case "ConnectionString":
                    return CreateConnectionString();

                case "DataConnectionPromptDialog":
                    return CreateDataConnectionPromptDialog();

                case "ExecutionPlan":
                    return new MySqlExecutionPlan();

                case "SyntaxParser":
                    return new MySqlSyntaxParser();

                case "LanguageService":
                    return new MySqlLanguageService();

                case "DataConnectionEditor":
                    return new MySqlDataConnectionEditor();

                case "SelectParser":
                    return CreateSelectParser();

                case "SqlGenerator":
                    return CreateSqlGenerator();

                case "SqlExecutor":
                    return new MySqlExecutor();

                case "ParametersEditor":
                    MySqlParametersControl paramsControl = new MySqlParametersControl();
                    paramsControl.HelpKeyword = HelpKeywords.ParametersEditor;
                    return paramsControl;

                case "ObjectEditorFactory":
                    return MySqlObjectEditorFactory.Instance;

                // Both keys share one filled-in ProductInfo. "AboutForm" wraps it in a dialog, and
                // "ProductInfo" returns the value itself.
                case "ProductInfo":
                case "AboutForm":
                    // ProductInfo is declared without new and then filled field by field. C# lets
                    // the whole value be used only once every field is assigned, so a field added
                    // to the type must also be set here.
                    ProductInfo pi;
                    pi.ProductName = "MyDeveloper Tools";
                    pi.WebAddressName = "www.vendor.example/mysqldevtools";
                    pi.WebAddress = "http://www.vendor.example/mysqldevtools";
                    pi.EmailName = "support@vendor.example";
                    pi.Email = "mailto:support@vendor.example";
                    pi.SupportName = pi.EmailName;
                    pi.Support = pi.Email;
                    pi.Forum = "http://forum.vendor.example/viewforum.php?f=23";
                    pi.OrderName = "www.vendor.example/mysqldevtools/ordering.html";
                    pi.Order = "http://www.vendor.example/mysqldevtools/ordering.html";

                    // The feedback address carries the product name, with each space replaced by
                    // "%20", and this assembly's version.
                    Version version = GetType().Assembly.GetName().Version;
                    pi.Feedback = String.Format("http://www.vendor.example/mysqldev/feedback/?pn={0}&pv={1}&s=2",
                      "MyDeveloper Tools for Visual Studio 2008".Replace(" ", "%20"), version);

                    pi.Beta = false;
                    pi.Trial = true;

                    if (objectType == "AboutForm")
                        return new AboutForm(pi);
                    else
                        return pi;
                case "DdlGenerator":
                    return new MySqlDdlGenerator();

                case "ProjectWizard":
                    return new MySqlProjectWizard();

                case "SchemaExportWizard":
                    return new MySqlSchemaExportWizard();

                case "SchemaImportWizard":
                    return new MySqlSchemaImportWizard();

                case "DdlWizard":
                    return new DdlWizard(ConfigRes.OptionGroupDdlGlobal, true);

                case "ObjectFindProvider":
                    return MySqlObjectFindProvider.Instance;

                case "DynamicHelpService":
                    return MySqlDynamicHelpService.Instance;

                case "AdoNetProviderSupport":
                    // The provider is chosen from the CurrentProvider option each time this key is
                    // requested. For example, "ODBC Data Provider" gives MyOdbcSupport. Any value
                    // other than the three listed, including an empty one, falls through to
                    // MyAdoNetProviderSupport.
                    MySqlOptionGroup options = (MySqlOptionGroup)ServiceManager.Options.GetOptionGroup("MySqlOptions");
                    if (options.CurrentProvider == "MySQLDirect .NET")
                        return MySqlDirectSupport.Instance;
                    else if (options.CurrentProvider == "ODBC Data Provider")
                        return MyOdbcSupport.Instance;
                    else if (options.CurrentProvider == "OLE DB Data Provider")
                        return MyOleDbProviderSupport.Instance;
                    else
                        return MyAdoNetProviderSupport.Instance;

                // Unlike "AdoNetProviderSupport", this key always returns the direct support,
                // whatever the option says.
                case "DirectSupport":
                    return MySqlDirectSupport.Instance;

                case "DbToolsService":
                    return MySqlDbToolsService.Instance;

                case "SqlEditor":
                    // The SQL editor and the query builder both open a new document for this
                    // module from a moniker with an empty name. They differ only in the view
                    // passed in: Text here, Design below.
                    return ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Text),
                      Guid, ConfigRes.Text, true, null, null);

                case "QueryBuilder":
                    return ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Design),
                      Guid, ConfigRes.Design, true, null, null);

                default:
                    throw new NotSupportedException(String.Format(SR.DatabaseProviderObjectFactory_NotSupported, objectType));
            }
        }

        /// <summary>
        /// Builds the control for each tool window id that SetupUI registered; other ids are left
        /// to the base class.
        /// </summary>
        override public IToolWindowControl CreateToolWindowControl(string id)
        {
            if (id == "{74861448-8EBF-4f36-964E-9D5C287B437F}")
                return new JallaRel.DbTools.Security.MySql.MySqlSecurityManager();
            else if (id == "{8C83D246-9831-48ea-8E08-4DEC47EB33F5}")
                return new MySqlSessionManager();
            else if (id == "{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}")
                return new MySqlHealthControl();
            else if (id == "{60B6A4DA-B62B-4fc7-8D0D-3487C1DD2A55}")
                return new MySqlServiceManagerControl();
            else if (id == ConfigRes.DynamicHelpWindowId)
                return new DatabaseHelpControl();
            else
                return base.CreateToolWindowControl(id);
        }

        override public void PublishServices()
        {
            // The debug engine and its commands are added only when the host has already
            // registered a debugger service. This happens before the base class publishes its own
            // services.
            if (ServiceManager.IsServiceRegistered(typeof(IDebuggerService)))
            {
                ServiceManager.RegisterService(typeof(JallaRel.DbTools.Debugging.MySql.MySqlDebugEngine), Guid);
                JallaRel.DbTools.Debugging.MySql.MySqlDebugEngine.SetupUI(this, Info.CommandGroup);
            }

            base.PublishServices();
        }

        override public object GetService(Guid serviceId)
        {
            // Type.GUID reads the engine type's Guid attribute. A new engine is returned for each
            // matching request.
            if (serviceId == typeof(JallaRel.DbTools.Debugging.MySql.MySqlDebugEngine).GUID)
                return new JallaRel.DbTools.Debugging.MySql.MySqlDebugEngine();
            else
            return base.GetService(serviceId);
        }

        object CreateSchemaObjectNameConverter()
        {
            return MySqlNameConverter.Instance;
        }

        object CreateDataConnectionSupport()
        {
            return new MySqlDataConnectionSupport(this);
        }

        object CreateDataConnectionPromptDialog()
        {
            return new MySqlConnectForm();
        }

        object CreateConnectionString()
        {
            return new MySqlConnectionStringBuilder();
        }

        object CreateSelectParser()
        {
            return new JallaRel.DbTools.Parser.MySql.MySqlParser();
        }

        object CreateSqlGenerator()
        {
            return new MySqlGenerator();
        }

        /// <summary>
        /// Passes true to ShowToolWindow for the health window id that SetupUI registered.
        /// </summary>
        void OnShowHealth(ICommand command, ref CommandStatus status)
        {
            ShowToolWindow("{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}", true );
        }

        void OnStopXML(ICommand command, ref CommandStatus status)
        {
            // Finds the dynamic help window and activates it. If no such window has been created,
            // nothing happens.
            IToolWindow xmlWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.DynamicHelpWindowId);
            if (xmlWindow != null)
              xmlWindow.Activate();
        }

        override protected void ShowHelp()
        {
            string helpUrl = string.Empty;
            // Opens a fixed overview page through the host's help service.
            helpUrl = "ms-help://JallaRel.DbTools.MySql.Vs8/MySqlToolsVs/Overview.html";
            ServiceManager.Help.ShowHelpFromUrl(helpUrl);
        }

        override public IOptionPage CreateOptionPage(string id)
        {
            // Matches the page id registered in SetupUI; any other id goes to the base class.
            if (id == "MySqlDatabaseProvider")
                return new MySqlOptionsControl();
            else
                return base.CreateOptionPage(id);
        }

        override public IOptionGroup CreateOptionGroup(string id)
        {
            // Builds the group that the "AdoNetProviderSupport" case casts to MySqlOptionGroup
            // when it reads CurrentProvider.
            if (id == "MySqlOptions")
                return new MySqlOptionGroup(Info.Id, "MySqlOptions", Info.Name);

            return base.CreateOptionGroup(id);
        }
    }
}
