/*
 * Supplies the Oracle-specific parts of the tool through one lazily created module. Initialize
 * sets licensing paths and registers an output pane and the script document and project factories.
 * SetupUI adds images, commands, tool windows, option groups and option pages. The id strings it
 * registers are the ones CreateToolWindowControl, CreateOptionGroup and CreateOptionPage later map
 * to concrete controls and groups. CreateObject is a string-keyed factory for connection, parsing,
 * generation, wizard and provider objects, and GetService hands out the debug engine that
 * PublishServices registers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Debugging.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;

namespace JallaRel.DbTools.Oracle
{
	[Guid("CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB")]
	public class OracleProviderModule : DatabaseProviderModule
	{
		/// <summary>
		/// Creates the module on first access and returns that same instance afterwards.
		/// </summary>
		public static OracleProviderModule Instance
		{
			get
			{
				if (OracleProviderModule.instance == null)
				{
					OracleProviderModule.instance = new OracleProviderModule();
				}
				return OracleProviderModule.instance;
			}
		}

		/// <summary>
		/// Private, so Instance is the only way to get the module; ContextPrefix is a static member
		/// of the base class, so setting it here affects every reader of
		/// DatabaseProviderModule.ContextPrefix.
		/// </summary>
		private OracleProviderModule()
		{
			string text = "Oracle";
			DatabaseProviderModule.ContextPrefix = text;
			base.FillModuleInfo(text, text);
		}

		protected override void Initialize()
		{
			TrialForm.ProductName = "OraDeveloper Tools";
			TrialForm.OrderUrl = "http://www.vendor.example/oracle/tools/ordering.html";
			// Trial licence data is kept in a folder under the common application data directory.
			TrialLicense.SetBasePath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "JallaRel\\OraDeveloper Tools for VS 2010"));
			base.Initialize();
			ServiceManager.Output.AddPane("DBMS_OUTPUT", WizardText.b7(), 146, true);
			// Script documents are registered for the sql and qry extensions and for an empty one,
			// which covers the .sql and .qry names that BuildDocumentName produces.
			ServiceManager.Documents.RegisterDocumentFactory(new ScriptDocumentFactory(base.Guid, "sql"));
			ServiceManager.Documents.RegisterDocumentFactory(new ScriptDocumentFactory(base.Guid, "qry"));
			ServiceManager.Documents.RegisterDocumentFactory(new ScriptDocumentFactory(base.Guid, string.Empty));
			// Project factory registration is skipped when the host has no project manager.
			if (ServiceManager.ProjectManager != null)
			{
				ServiceManager.ProjectManager.RegisterProjectFactory(new OraDevProjectFactory(base.Guid));
			}
			OracleGlobalization og = OracleGlobalization.c();
			OracleGlobalization.a(og);
		}

		public override void SetupUI()
		{
			base.SetupUI();
			ServiceManager.ImageRepository.AddImageStrip(base.GetType().Assembly.FullName, "Images.OracleAdminTools.bmp", 50, Color.Fuchsia);
			ServiceManager.ImageRepository.AddImageStrip(base.GetType().Assembly.FullName, "Images.OracleNodes.bmp", 51, Color.Fuchsia);
			OracleCommandBinder.RegisterOracleCommands(this, this.info.CommandGroup);
			// The prefix gets a trailing space only when it is non-empty, so the first two
			// captions read "Oracle " plus their title; the third window's caption takes no
			// prefix.
			string text = DatabaseProviderModule.ContextPrefix;
			if (!MiscUtils.IsEmpty(text))
			{
				text += " ";
			}
			// These id strings, in this order, are the ones CreateToolWindowControl maps to the
			// security manager, session monitor and event monitor controls.
			ServiceManager.Windows.CreateToolWindow(this.info.Id, text + GlossaryRes.SecurityManager, ServiceManager.ImageRepository.GetImage(305), "{72E2F95C-EFE2-4e36-AE24-FF716EF92EE2}");
			ServiceManager.Windows.CreateToolWindow(this.info.Id, text + ResourceStrings2.gs(), ServiceManager.ImageRepository.GetImage(5000), "{8BFD8DCF-49E0-428b-A443-365F82C567F3}");
			ServiceManager.Windows.CreateToolWindow(this.info.Id, WizardText.hf(), ServiceManager.ImageRepository.GetImage(5006), "{EBD84CA5-9008-41f3-BF8C-4E8A8DCF48F7}");
			// Each group id registered here is built by CreateOptionGroup when it is requested.
			ServiceManager.Options.RegisterOptionGroup(Info.Id, "OracleOptions");
			ServiceManager.Options.RegisterOptionGroup(Info.Id, "OracleDdlWizard");
			ServiceManager.Options.RegisterOptionGroup(Info.Id, "OracleProjectWizard");
			ServiceManager.Options.RegisterOptionGroup(Info.Id, "OracleBackupWizard");
			string name = Info.Name;
			// These page ids match the ones CreateOptionPage turns into pages; the last call reads
			// Info.Name again, which is the same value as name.
			ServiceManager.Options.RegisterOptionPage(this.Info.Id, ConfigRes.OptionId_DbExplorerFolder, "OracleDbExplorerAdvanced", name, OracleKeywords.DbExplorerAdvancedOptions, -1);
			ServiceManager.Options.RegisterOptionPage(this.Info.Id, ConfigRes.OptionId_DdlFolder, "OracleDdlOptions", name, OracleKeywords.GenerateDdlOptions, -1);
			ServiceManager.Options.RegisterOptionPage(this.Info.Id, ConfigRes.OptionId_Databases, "OracleDatabaseProvider", this.Info.Name, OracleKeywords.DatabasesOptions, -1);
		}

		/// <summary>
		/// Maps an object type string to an object. Some cases return an object from a static
		/// Instance or GetInstance member, and others construct a new one on each call. Unknown
		/// types throw NotSupportedException, and DynamicHelpService yields null.
		/// </summary>
		public override object CreateObject(string objectType)
		{
			switch (objectType)
			{
			case "SchemaObjectNameConverter":
				return this.GetNameConverter();
			case "DataConnectionSupport":
				return this.CreateConnectionSupport();
			case "ConnectionString":
				return this.CreateConnectionStringBuilder();
			case "DataConnectionEditor":
				return new OracleDataConnectionEditor();
			case "DataConnectionPromptDialog":
				return this.CreatePromptDialog();
			case "SyntaxParser":
				return new OracleSqlSyntaxParser();
			case "SelectParser":
				return this.CreateSelectParser();
			case "SqlGenerator":
				return this.CreateSqlGenerator();
			case "ExecutionPlan":
				return new ExecutionPlanProvider();
			case "SqlExecutor":
				return new DebugErrorHandler();
			case "ParametersEditor":
			{
				OracleParametersControl parametersControl = new OracleParametersControl();
				parametersControl.SetStatusText(OracleKeywords.ParametersEditor);
				return parametersControl;
			}
			case "ObjectEditorFactory":
				return this.GetObjectEditorFactory();
			case "ProductInfo":
			// ProductInfo and AboutForm share one block that fills the same product details;
			// AboutForm wraps them in a dialog, while ProductInfo returns the struct itself.
			case "AboutForm":
			{
				ProductInfo productInfo = default(ProductInfo);
				productInfo.ProductName = "OraDeveloper Tools";
				productInfo.WebAddressName = "www.vendor.example/oracle/tools";
				productInfo.WebAddress = "http://www.vendor.example/oracle/tools";
				productInfo.EmailName = "support@vendor.example";
				productInfo.Email = "mailto:support@vendor.example";
				productInfo.SupportName = "www.vendor.example/oracle/tools/support.html";
				productInfo.Support = "http://www.vendor.example/oracle/tools/support.html";
				productInfo.Forum = "http://forums.vendor.example/viewforum.php?f=22";
				productInfo.OrderName = "www.vendor.example/oracle/tools/ordering.html";
				productInfo.Order = "http://www.vendor.example/oracle/tools/ordering.html";
				Version version = base.GetType().Assembly.GetName().Version;
				// Spaces in the product title become %20 so the title can go into the feedback
				// address's query string, together with the assembly version.
				string text2 = "OraDeveloper Tools for Visual Studio 2010".Replace(" ", "%20");
				productInfo.Feedback = string.Format("http://www.vendor.example/oracle/studio/feedback/?pn={0}&pv={1}&s=2", text2, version);
				productInfo.Beta = false;
				productInfo.Trial = true;
				if (objectType == "AboutForm")
				{
					return new AboutDialog(productInfo);
				}
				return productInfo;
			}
			case "DdlGenerator":
				return new DdlGenerator();
			case "ProjectWizard":
				return new OracleProjectFactory();
			case "DdlWizard":
				return new DdlWizard("OracleDdlWizard");
			case "ObjectFindProvider":
				return ObjectFindProvider.a();
			case "DynamicHelpService":
				return null;
			case "SchemaExportWizard":
				return new OracleBackupWizard();
			case "SchemaImportWizard":
				return new OracleProviderDescriptor();
			case "AdoNetProviderSupport":
			{
				// The ADO.NET provider follows the CurrentProvider value of the OracleOptions
				// group, and any value other than the three named ones falls back to the last
				// provider. The cast relies on CreateOptionGroup returning an OracleOptionGroup
				// for that id.
				OracleOptionGroup oracleDataProviderOptionGroup = (OracleOptionGroup)ServiceManager.Options.GetOptionGroup("OracleOptions");
				if (oracleDataProviderOptionGroup.CurrentProvider == "OraDirect .NET")
				{
					return OracleDirectProvider.GetInstance();
				}
				if (oracleDataProviderOptionGroup.CurrentProvider == "OLE DB Data Provider")
				{
					return OracleProvider.Instance();
				}
				if (oracleDataProviderOptionGroup.CurrentProvider == "MS OracleClient")
				{
					return OracleProviderFactory.GetInstance();
				}
				return OracleProviderFactory2.Instance();
			}
			case "DirectSupport":
				return OracleDirectProvider.GetInstance();
			case "DbToolsService":
				return OracleDbToolsService.Instance;
			case "SqlEditor":
				// An empty name sends BuildDocumentName to its default base name, which gives a
				// .sql document here and a .qry document for QueryBuilder.
				return ServiceManager.Documents.CreateDocument(DocumentHelper.BuildDocumentName(string.Empty, ConfigRes.Text), base.Guid, ConfigRes.Text, true, null, null);
			case "QueryBuilder":
				return ServiceManager.Documents.CreateDocument(DocumentHelper.BuildDocumentName(string.Empty, ConfigRes.Design), base.Guid, ConfigRes.Design, true, null, null);
			default:
				throw new NotSupportedException(string.Format(ResourceStrings2.acr(), objectType));
			}
		}

		/// <summary>
		/// Returns null for any id other than the three registered in SetupUI.
		/// </summary>
		public override IToolWindowControl CreateToolWindowControl(string id)
		{
			if (id == "{72E2F95C-EFE2-4e36-AE24-FF716EF92EE2}")
			{
				return new SecurityManagerWindow();
			}
			if (id == "{8BFD8DCF-49E0-428b-A443-365F82C567F3}")
			{
				return new SessionMonitorView();
			}
			if (id == "{EBD84CA5-9008-41f3-BF8C-4E8A8DCF48F7}")
			{
				return new EventMonitorControl();
			}
			return null;
		}

		public override void PublishServices()
		{
			// The debug engine is published only when a debugger service is already registered,
			// and before the base services are published.
			if (ServiceManager.IsServiceRegistered(typeof(IDebuggerService)))
			{
				ServiceManager.RegisterService(typeof(OracleDebugEngine), base.Guid);
			}
			base.PublishServices();
		}

		public override object GetService(Guid serviceId)
		{
			// Each request for the debug engine's GUID gets a new engine; all other ids go to the
			// base module.
			if (serviceId == typeof(OracleDebugEngine).GUID)
			{
				return new OracleDebugEngine();
			}
			return base.GetService(serviceId);
		}

		private object GetNameConverter()
		{
			return OracleNameConverter.Instance;
		}

		private object GetObjectEditorFactory()
		{
			return OracleObjectEditorFactory.Instance;
		}

		private object CreateConnectionSupport()
		{
			return new OracleDataConnectionSupport(this);
		}

		private object CreatePromptDialog()
		{
			return new OracleDataConnectionSupport.aig();
		}

		private object CreateConnectionStringBuilder()
		{
			return new OracleConnectionStringBuilder();
		}

		private object CreateSelectParser()
		{
			return new SelectParser();
		}

		private object CreateSqlGenerator()
		{
			return new SqlGenerator();
		}

		protected override void ShowHelp()
		{
			// Opens the module's overview help topic by its F1 keyword.
			ServiceManager.Help.ShowHelpFromF1Keyword("Devart.SytaTor.Oracle.OverviewVS");
		}

		public override IOptionPage CreateOptionPage(string id)
		{
			if (id == "OracleDdlOptions")
			{
				return new DdlOptionPage();
			}
			if (id == "OracleDbExplorerAdvanced")
			{
				return new OracleAdvancedOptionsControl();
			}
			if (id == "OracleDatabaseProvider")
			{
				return new OracleProviderOptionsPage();
			}
			return base.CreateOptionPage(id);
		}

		/// <summary>
		/// The DDL and project wizard groups use the same group type and differ only in id and
		/// caption; unknown ids go to the base module.
		/// </summary>
		public override IOptionGroup CreateOptionGroup(string id)
		{
			if (id == "OracleOptions")
			{
				return new OracleOptionGroup(this.Info.Id, "OracleOptions", this.Info.Name);
			}
			if (id == "OracleDdlWizard")
			{
				return new OracleDdlOptionGroup(this.Info.Id, "OracleDdlWizard", ResourceStrings2.lk());
			}
			if (id == "OracleProjectWizard")
			{
				return new OracleDdlOptionGroup(this.Info.Id, "OracleProjectWizard", ResourceStrings2.li());
			}
			if (id == "OracleBackupWizard")
			{
				return new OracleDataOptionGroup(this.Info.Id, "OracleBackupWizard", ResourceStrings2.lj());
			}
			return base.CreateOptionGroup(id);
		}

		/// <summary>
		/// Backing field for Instance; it is null until the first access.
		/// </summary>
		private static OracleProviderModule instance;
	}
}
