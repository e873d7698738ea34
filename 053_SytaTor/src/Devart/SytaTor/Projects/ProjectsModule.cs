/*
 * Plugs the projects feature into the shell. Attach registers command handlers. SetupUI registers
 * the Project command group, an options page and two tool windows, and the shell then calls back
 * for the window controls, the option page and the services. The project service and the update
 * manager are each created on first use and shared by command registration and GetService, so
 * every caller gets the same instance.
 */
using System;
using System.Runtime.InteropServices;
using Devart.SytaTor;
using JallaRel.DbTools.Utils;

namespace Devart.SytaTor.Projects {

	[Guid("3A8B0E94-DF3A-4b19-9ED6-4C543155EFDB")]
	public class ProjectsModule : CommandTargetHelper, IModule, IModuleServiceProvider, IOptionProvider {

		private ProjectService projectService;
		private ProjectUpdateManager updateManager;

		public ProjectsModule() {
		}

		/// <summary>
		/// Created lazily on first read; Attach and GetService both go through this property, so
		/// they share one object.
		/// </summary>
		private ProjectService ProjectService {
			get {
				if (projectService == null)
					projectService = new ProjectService();
				return projectService;
			}
		}

		private ProjectUpdateManager UpdateManager {
			get {
				if (updateManager == null)
					updateManager = new ProjectUpdateManager();
				return updateManager;
			}
		}

        #region IModule Implementation

		/// <summary>The module's id is its Guid, which also names its "Project" command group.</summary>
		public ModuleInfo Info {
			get {
				ModuleInfo info = new ModuleInfo();
				info.Id = typeof(ProjectsModule).GUID;
				info.Name = "Projects";
				info.CommandGroup = "Project";
				info.AssemblyFile = typeof(ProjectsModule).Assembly.GetName().Name;
				info.ClassName = typeof(ProjectsModule).FullName;
				return info;
			}
		}

		/// <summary>
		/// Reading ProjectService and UpdateManager here creates both objects, unless GetService
		/// has already done so.
		/// </summary>
		public void Attach() {
			ProjectCommands.RegisterCommandHandlers(this);
            this.ProjectService.RegisterProjectCommands(this);
            UpdateManager.RegisterCommands(this);
		}

		public void Detach() {

        }

		public void SetupUI() {
			ServiceManager.Commands.RegisterCommandGroup("Project", typeof(ProjectsModule).GUID);
			ProjectCommands.RegisterProjectCommands();
			// The "EnvProject" id must match the one that CreateOptionPage checks when it builds
			// the page.
			ServiceManager.Options.RegisterOptionPage(typeof(ProjectsModule).GUID, ConfigRes.OptionId_EnvironmentFolder, "EnvProject",
				GlossaryRes.Project, CommonHelpKeywords.OptionsProjects, 300);
			// The Project Explorer, which the project service shows when a project opens; its control
			// comes from CreateToolWindowControl.
			ServiceManager.Windows.CreateToolWindow(typeof(ProjectsModule).GUID, ProjectsSR.ViewProjectManagerCmdText,
				ServiceManager.ImageRepository.GetImage(136), ConfigRes.ProjectManagerWindowId);
			// The Object View, which the View menu's Object View command activates.
			ServiceManager.Windows.CreateToolWindow(typeof(ProjectsModule).GUID, ProjectsSR.ViewObjectViewCmdText,
				ServiceManager.ImageRepository.GetImage(2404), ConfigRes.ObjectViewWindowId);
			// The returned object is discarded; the call only asks for the project service at the
			// end of setup.
			ServiceManager.GetService(typeof(IProjectService));
		}

		public IToolWindowControl CreateToolWindowControl(Guid id) {
			// Each call builds a new control, and an id that matches neither window gives null.
			if (id == new Guid(ConfigRes.ProjectManagerWindowId))
				return new ProjectManagerControl();
            if (id == new Guid(ConfigRes.ObjectViewWindowId))
                return new ObjectViewControl();
			return null;
		}

        /// <summary>
        /// The framework names tool windows by their id string.
        /// </summary>
        IToolWindowControl IModule.CreateToolWindowControl(string id) {
            // new Guid throws FormatException when id is not in GUID format.
            return CreateToolWindowControl(new Guid(id));
        }

        /// <summary>
        /// Nothing to publish: the shell registers IProjectService and IProjectUpdateManager under
        /// this module's id, and ServiceManager asks GetService for them.
        /// </summary>
        void IModuleServiceProvider.PublishServices() {
        }

        public object GetService(Guid serviceId)
        {
            // Services are matched by the GUID of their interface type, and any other id gives
            // null.
            if (serviceId == typeof(IProjectService).GUID)
                return this.ProjectService;
            if (serviceId == typeof(IProjectUpdateManager).GUID)
                return UpdateManager;

            return null;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == null)
                return null;
            // Passes on to the Guid overload with the type's GUID, so both lookups return the same
            // instance.
            return this.GetService(serviceType.GUID);
        }

		#endregion

        #region IOptionProvider Members

        public IOptionGroup CreateOptionGroup(string id)
        {
            // The module supplies no option groups.
            return null;
        }

        public IOptionPage CreateOptionPage(string id)
        {
            // Only the page registered in SetupUI is known; the comparison is case-sensitive, and
            // each call creates a new page.
            if (id == "EnvProject")
                return new ProjectOptions();
            return null;
        }

        #endregion
    }
}
