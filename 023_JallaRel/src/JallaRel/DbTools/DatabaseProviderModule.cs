/*
 * Base class for a database provider module that plugs into the IDE's command, window, option and
 * service framework. A concrete subclass supplies ShowHelp and CreateObject, which turns a
 * type-name string such as "SqlEditor", "DdlWizard" or "ProductInfo" into an object. Attach runs
 * Initialize, and SetupUI registers the module's commands, each paired with an exec handler and,
 * for some, a status handler. The handlers act on ServiceManager.Connections.CurrentConnection and
 * on objects built through CreateObject. Command registration and lookup read info.CommandGroup,
 * which FillModuleInfo builds from ContextPrefix.
 */
namespace JallaRel.DbTools
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.OLE.Interop;
	using Microsoft.VisualStudio.TextManager.Interop;
	using Microsoft.Win32;
	
	using JallaRel.DbTools.Forms.Dockable;
	using JallaRel.DbTools.Utils;
	using JallaRel.VsUI;
	
	public abstract class DatabaseProviderModule : CommandTargetHelper, IDatabaseProviderObjectFactory, IModule, ICommandTarget, IModuleServiceProvider, IOptionProvider
	{
		/// <summary>
		/// Static, so every module instance and subclass shares it; it is prepended to each command
		/// name registered here and to the command group, so it must be set before FillModuleInfo
		/// and SetupUI run.
		/// </summary>
		public static string ContextPrefix = string.Empty;
		protected ModuleInfo info;
		
		/// <summary>
		/// Callers here cast the result straight to ProductInfo, Form, IDocument or a wizard type,
		/// so each name used in this class needs a matching object from the subclass.
		/// </summary>
		public abstract object CreateObject(string objectType);
		
		protected abstract void ShowHelp();

		public Guid Guid 
		{ 
			get 
			{ 
				// GetType() gives the runtime subclass, so each concrete provider gets its own id;
				// that id is compared with connection providers, passed to CreateProject and
				// written to the registry.
				return this.GetType().GUID; 
			}
		}
		
		protected void FillModuleInfo(string moduleName, string description)
		{
			info.Description = description;
			info.Name = moduleName;
			info.Id = Guid;
			
			// With ContextPrefix "P" the group is "P" followed by ConfigRes.GroupDatabase;
			// GetCommand and the AddCommand overloads look commands up in this group.
			info.CommandGroup = ContextPrefix + ConfigRes.GroupDatabase;
		}
						                 
		protected virtual void Initialize()
		{   
			// The feedback link is taken from the subclass's ProductInfo and set before
			// TrialUtils.CheckTrialPeriod and TrialForm.Show run.
			TrialForm.FeedBackLink = ((ProductInfo)CreateObject("ProductInfo")).Feedback;
			
			TrialUtils.CheckTrialPeriod();
			TrialForm.Show(0);
		}
		
		public virtual void SetupUI()
		{			
			// Setup UI for editors
			SqlDocument.SetupUI(this);

			ICommand command;
			ICommandService cs = ServiceManager.Commands;

			// New SQL
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdNewSqlEditor, info.CommandGroup, ConfigRes.CategoryFile,
				SR.NewSqlEditorCmdText2, SR.NewSqlEditorCmdToolTip, 200, true, true);
			// The third argument is the handler run when the command executes and the fourth an
			// optional status handler; null means the command is registered with no status
			// handler.
			this.RegisterCommandHandlers(command.Name, command.Group, 
				new CommandHandler(CmdNewSqlEditor), null);

			// New Query Builder
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdNewQueryBuilder, info.CommandGroup, ConfigRes.CategoryFile,
				SR.NewQueryBuilderCmdText2, SR.NewQueryBuilderCmdToolTip, 201, true, true);
			this.RegisterCommandHandlers(command.Name, command.Group, 
				new CommandHandler(CmdNewQueryBuilder), null);
						
			// Projct From Existing Code
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdFileProjectNew, info.CommandGroup, ConfigRes.CategoryFile,
				SR.FileProjectNewCmdText, SR.FileProjectNewCmdTooltip, 148, true, true);
			this.RegisterCommandHandlers(command.Name, command.Group, 
				new CommandHandler(CmdNewProject), null);

			// Blank Solution
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdFileBlankProject, info.CommandGroup, ConfigRes.CategoryFile,
				SR.FileBlankProjectCmdText, SR.FileBlankProjectCmdTooltip, 132, true, true);
			this.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(CmdNewBlankProject), 
				null);

			// Help
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdHelp, info.CommandGroup, ConfigRes.CategoryHelp, 
				SR.HelpCmdText, SR.HelpCmdTooltip, 915, true, true);
			this.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(CmdDbToolsHelp), null);

			// New Connection
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdNewConnection, info.CommandGroup, ConfigRes.CategoryDatabase, 
				SR.NewConnectionCmdText, SR.NewConnectionCmdToolTip, 206, true, true);
			this.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(CmdNewConnection), null);

			// New Database Object
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdNewObject, info.CommandGroup, ConfigRes.CategoryFile, 
				SR.NewObjectCmdText, SR.NewObjectCmdToolTip, 202, true, false);
			// OnNewObjectStatus is the exec handler here, and OnDatabaseCommandStatus keeps the
			// command disabled unless a valid connection of this provider is current.
			this.RegisterCommandHandlers(command.Name, command.Group,
				new CommandHandler(OnNewObjectStatus), new CommandHandler(OnDatabaseCommandStatus));

			// Tools - Security Manager
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdDatabaseSecurity, info.CommandGroup, 
				ConfigRes.CategoryDatabase, SR.ToolsSecurityManagerCmdText, SR.ToolsSecurityManagerCmdTooltip, 305, true, false);
			// The Security and Session Manager commands have no status handler, so
			// OnDatabaseCommandStatus does not gate them.
			this.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(OnToolsSecurityManagerExec), null);
			
			// Tools - Session Manager
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdDatabaseSessions, info.CommandGroup, 
				ConfigRes.CategoryDatabase, SR.ToolsSessionManagerCmdText, SR.ToolsSessionManagerCmdTooltip, 2000, true, false);
			this.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(OnToolsSessionManagerExec), null);
			
			// Schema Export Wizard
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdSchemaExport, info.CommandGroup, 
				ConfigRes.CategoryDatabase, SR.SchemaExportMenuText, SR.DatabaseSchemaExportCmdTooltip, 307, true, false);
			this.RegisterCommandHandlers(command.Name, command.Group,
				new CommandHandler(OnSchemaExportExec), new CommandHandler(OnDatabaseCommandStatus));

			// Schema Import Wizard
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdSchemaImport, info.CommandGroup, 
				ConfigRes.CategoryDatabase, SR.SchemaImportMenuText, SR.DatabaseSchemaImportCmdTooltip, 306, true, false);
			this.RegisterCommandHandlers(command.Name, command.Group,
				new CommandHandler(OnSchemaImportExec), new CommandHandler(OnDatabaseCommandStatus));
				
			// Database Ddl Wizard
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdDatabaseDdl, info.CommandGroup, ConfigRes.CategoryDatabase, 
				SR.DatabaseDdlCmdText, SR.DatabaseDdlCmdTooltip, -1, true, false);
			this.RegisterCommandHandlers(command.Name, command.Group, 
				new CommandHandler(OnDatabaseDdlExec), new CommandHandler(OnDatabaseCommandStatus));

			// Feedback
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdHelpFeedback, info.CommandGroup, ConfigRes.CategoryHelp,
				SR.HelpFeedBackPageCmdText, SR.HelpFeedBackPageCmdTooltip, -1, true, true);
			this.RegisterCommandHandlers(command.Name, command.Group,
				new CommandHandler(feedback_Exec), null);

			// About
			command = cs.AddCommand(ContextPrefix + ConfigRes.CmdHelpAbout, info.CommandGroup, ConfigRes.CategoryHelp,
				SR.HelpAboutCmdText, SR.HelpAboutCmdTooltip, -1, true, true);
			this.RegisterCommandHandlers(command.Name, command.Group,
				new CommandHandler(about_Exec), null);
		}

		protected ICommand GetCommand(string cmdName, string groupName)
		{	
			// The prefixed name is tried first and the bare name second; with prefix "P" and
			// cmdName "X" the lookups are "PX" and then "X". If neither exists an
			// ArgumentException is thrown.
			ICommand command = ServiceManager.Commands.FindCommand(ContextPrefix + cmdName, groupName);
			
			if (command == null)
			{
				// Using build in commands (File, Edit, ..)
				command = ServiceManager.Commands.FindCommand(cmdName, groupName);
			}
			
			if (command == null) 
			{
				throw new ArgumentException("invalid command/group");
			}
			
			return command;
		}
		
		protected void AddMenuButton(ICommandBar menu, string cmdName, string groupName, int position)
		{	
			menu.AddControl(GetCommand(cmdName, groupName), 
				CommandBarControlType.Button, position);
		}
		
		void feedback_Exec(ICommand sender, ref CommandStatus status)
		{
			MiscUtils.OpenLinkNewWindow(((ProductInfo)CreateObject("ProductInfo")).Feedback);
		}
		
		void about_Exec(ICommand command, ref CommandStatus status)
		{
			Form aboutForm = (Form)CreateObject("AboutForm");
			aboutForm.ShowDialog(ServiceManager.MainWindow);
		}
		
		/// <summary>
		/// Overload that looks the command up in this module's own group; the next overload takes
		/// the group explicitly.
		/// </summary>
		void AddCommand(ICommandBar bar, string cmdName, bool delete)
		{
			bar.AddControl(GetCommand(cmdName, info.CommandGroup), delete);
		}
        
		void AddCommand(ICommandBar bar, string cmdName, string groupName, bool delete)
		{
			bar.AddControl(GetCommand(cmdName, groupName), delete);
		}

		protected void ShowToolWindow(string id, bool allowRenewConnection)
		{
			IToolWindow tw = ServiceManager.Windows.FindToolWindow(id);
			// A reset is considered only when the caller allows it and the window's control was
			// already created but is hidden; a window never created, or one still visible, is just
			// activated.
			bool reset = (allowRenewConnection && tw.IsControlCreated && !tw.Visible);
			IConnectable hostedControl = (IConnectable)tw.HostedControl;
            IDataConnectionSupport cs = ServiceManager.Connections.CurrentConnection != null
                ? ServiceManager.Connections.CurrentConnection.ConnectionSupport : null;
			
			// If the hosted control already holds the current connection support, nothing needs
			// resetting.
			if (reset && (cs == hostedControl.ConnectionSupport))
			{
				// the connection is already setted to the window, do not reset
				reset = false;
			}

			if (!reset)
			{
				// On this path the control connects by itself when activated.
				hostedControl.ConnectOnActivate = true;
				tw.Activate();
				return;
			}
								
			// On the reset path, ConnectOnActivate is turned off before Activate, and the
			// connection is then assigned explicitly below.
			hostedControl.ConnectOnActivate = false;
			tw.Activate();
						
			// If cs is null here (no current connection), the window's connection is cleared.
			// A control with an empty Provider takes any
			// connection; one bound to another provider is cleared rather than given a foreign
			// connection.
			if (cs != null && (hostedControl.Provider == Guid.Empty || hostedControl.Provider == cs.Provider))
			{
				hostedControl.ConnectionSupport = cs;
			}
			else
			{
				hostedControl.ConnectionSupport = null;
			}
		}
		
		void OnDatabaseCommandStatus(ICommand sender, ref CommandStatus status)
        {
			IDataConnection dataConnection = ServiceManager.Connections.CurrentConnection;
			// Enabled only when a current connection exists, is valid and belongs to this
			// provider, as its Provider equals this module's Guid.
			sender.Enabled = dataConnection != null && dataConnection.IsValid && dataConnection.Provider == this.Guid;  
        }
		
		void OnNewObjectStatus(ICommand sender, ref CommandStatus status)
        {
			// Runs only when the command is enabled, and the status handler registered with it in
			// SetupUI enables it only when a valid connection of this provider is current.
			ServiceManager.Connections.CurrentConnection.ConnectionSupport.CreateDatabaseObject();
        }
		
        void OnDatabaseDdlExec(ICommand sender, ref CommandStatus state)
        {
            try
            {
                IDataConnection dataConnection = ServiceManager.Connections.CurrentConnection;
    
    			JallaRel.DbTools.Wizards.Ddl.DdlWizard ddlWizard = 
                    CreateObject("DdlWizard") as JallaRel.DbTools.Wizards.Ddl.DdlWizard;
    			ddlWizard.ConnectionSupport = dataConnection.ConnectionSupport;
    			
    			// Only the first selected node in the connection's hierarchy window is considered.
    			System.Collections.Generic.IList<INode> selected = dataConnection.ParentHierarchy.HierarchyWindow.SelectedNodes;
    			
    			if (selected.Count > 0)
    			{
    				// When the first node is the connection itself or a Schema object, the wizard
    				// gets no initial node; any other node becomes its starting point.
    				bool nodeSelected = selected[0] is IDataConnection ||
    					selected[0] is IDbObjectNode && ((IDbObject)selected[0].NodeObject).ObjectType == "Schema";
    				
    				if(!nodeSelected)
    					ddlWizard.SetInitialNode(selected[0]);
    			}
    			
    			JallaRel.DbTools.Wizards.WizardForm.Execute(ddlWizard);
            }
            catch (Exception ex)
            {
                // Any failure while building or running the wizard is shown through the message
                // service rather than thrown to the command system.
                ServiceManager.Messages.ShowError(null, ex);
            }
        }				
        
        void OnSchemaExportExec(ICommand sender, ref CommandStatus state)
        {
            // The connection support is cast to the concrete DataConnectionSupport, so a support
            // of any other type makes the cast throw.
            var cs = (DataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport;
            
            cs.ExportSchema();
        }
        
        void OnSchemaImportExec(ICommand sender, ref CommandStatus state)
        {
            var cs = (DataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport;
            
            cs.ImportSchema();
        }
		void OnToolsSecurityManagerExec(ICommand sender, ref CommandStatus status)
		{
			// False, so an existing security window keeps its connection and is only activated.
			ShowToolWindow(Security.DbSecurityNode.SecurityManagerId, false);
		}
		
		void OnToolsSessionManagerExec(ICommand sender, ref CommandStatus status)
		{
			// True, so a hidden session window is reattached to the current connection when it is
			// shown again.
			ShowToolWindow("{8C83D246-9831-48ea-8E08-4DEC47EB33F5}", true);
		}
		
		void CmdDbToolsHelp(ICommand sender, ref CommandStatus status)
		{
			ShowHelp();
		}
		
		void CmdNewSqlEditor(ICommand sender, ref CommandStatus state)
		{
			ServiceManager.Windows.CreateDocumentWindow((IDocument)CreateObject("SqlEditor"));
		}
		
		void CmdNewQueryBuilder(ICommand sender, ref CommandStatus state)
		{
			ServiceManager.Windows.CreateDocumentWindow((IDocument)CreateObject("QueryBuilder"));
		}
		
		void CmdNewConnection(ICommand sender, ref CommandStatus state)
		{
			// CreateSubKey opens the key or creates it if missing; this provider's Guid is stored
			// as LastUsedProvider before the connection prompt opens.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(
				ServiceManager.Globals[ConfigRes.ProductKey] + @"Dialogs\IdeConnectionEditorForm"))
			{
				key.SetValue("LastUsedProvider", this.Guid.ToString());
			}
			
			ServiceManager.Connections.PromptAndAddConnection();
		}
		
		void CmdNewBlankProject(ICommand sender, ref CommandStatus state)
		{
		    try 
		    {       
                JallaRel.DbTools.Wizards.ProjectWizard.ProjectWizard wizard =  
                    CreateObject("ProjectWizard") as JallaRel.DbTools.Wizards.ProjectWizard.ProjectWizard;
                                                        
		        JallaRel.DbTools.Wizards.WizardForm.Execute(wizard);
                     
                // The project is opened only when the wizard reports success, so a cancelled
                // wizard opens nothing.
                if(wizard.Succeeded)
                { 
                    ServiceManager.ProjectManager.OpenProject(wizard.Project.ProjectPath);
                }
            }
            catch (Exception ex) 
			{
                ServiceManager.Messages.ShowError(null, ex);
			}
		}
		
		void CmdNewProject(ICommand sender, ref CommandStatus state)
		{
			// The new project is bound to this provider through its Guid and then opened at once.
			IProject project = ServiceManager.ProjectManager.CreateProject(this.Guid);
			ServiceManager.ProjectManager.OpenProject(project);
		}

		public ModuleInfo Info { 
			get { return info; }
		}					
		
		/// <summary>
		/// By default no tool window controls come from the base class; subclasses override to
		/// supply them.
		/// </summary>
		public virtual IToolWindowControl CreateToolWindowControl(string id)
		{
			return null;
		}
		
		public void Attach()
		{    
			// Attach runs Initialize, and Detach does nothing.
			this.Initialize();
		}
		
		public void Detach()
		{
		}
		
		public virtual void PublishServices()
		{
		}
		
		public virtual object GetService(Guid serviceId)
		{
			return null;
		}     		
   
        public object GetService(Type serviceType)
        {
            // Forwards by the type's GUID, so a subclass that overrides the Guid overload serves
            // both forms; the base returns null for every service.
            return GetService(serviceType.GUID);
        }

		public virtual IOptionPage CreateOptionPage(string id)
		{
			// The base knows only the dynamic help page; any other id throws, so overrides handle
			// their own ids and can fall back to this method.
			if (id == ConfigRes.OptionPageDynamicHelp)
			{
				return new EnvHelpOptions();
			}
							
			throw new NotImplementedException(string.Format("Unknown option page \"{0}\".", id));
		}
	
		public virtual IOptionGroup CreateOptionGroup(string id)
		{			
			// The base knows no option groups and throws for every id.
			throw new NotImplementedException(string.Format("Unknown option group \"{0}\".", id));
		}
	}
}
