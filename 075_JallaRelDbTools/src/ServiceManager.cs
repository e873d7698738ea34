#region Using Directives

using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;

#endregion

namespace JallaRel.DbTools
{
	#region Service Class

	/// <summary>
	/// Used to stand in for a MainWindow if none was given.
	/// </summary>
	public class Win32Window : IWin32Window
	{
		/// <summary>
		/// Handle wrapped unchanged; IntPtr.Zero is used by MainWindow as the "no owner window"
		/// value.
		/// </summary>
		private IntPtr hWnd;

		public Win32Window(IntPtr hWnd)
		{
			this.hWnd = hWnd;
		}

		#region IWin32Window Members

		public IntPtr Handle
		{
			get
			{
				return hWnd;
			}
		}

		#endregion
	}
	
	/// <summary>
	/// Manages the standard services which are available to addin
	/// developers.  It provides a construct where a service is only
	/// loaded if necessary and if that service is not used then it
	/// has no effect on the overall speed of the application.
	/// </summary>
	public class ServiceManager
	{
		private static IWin32Window mainWindow;
		private static Hashtable services;
		private static ArrayList loadSequenceList;

		public static ExceptionHandler HandleExceptionDelegate = null;
		public static ExceptionHandler TraceExceptionDelegate = null;

		private static CultureInfo cultureInfo = null;
		private static CultureInfo originalCulture = null;

		/// <summary>
		/// Runs once before first use. The current thread gets an invariant culture that keeps the
		/// user's date and number formats.
		/// </summary>
		static ServiceManager()
		{
			// The invariant culture is read-only, so a clone is needed before its format
			// properties can be assigned.
			cultureInfo = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			originalCulture = CultureInfo.CurrentCulture;
			cultureInfo.DateTimeFormat = originalCulture.DateTimeFormat;
			cultureInfo.NumberFormat = originalCulture.NumberFormat;
			// Only the thread that triggers this static constructor is switched; other threads
			// keep their own culture.
			System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;

			services = new Hashtable();
			loadSequenceList = new ArrayList();
		}

		/// <summary> 
		/// Get- / set current culture info
		/// </summary> 
		public static CultureInfo CultureInfo
		{
			// The setter only replaces the stored value; no thread's CurrentCulture is changed by
			// it.
			get
			{
				return cultureInfo;
			}
			set
			{
				cultureInfo = value;
			}
		}

		/// <summary> 
		/// Gets original current culture info.
		/// </summary> 
		public static CultureInfo OriginalCulture
		{
			get
			{
				return originalCulture;
			}
		}

		/// <summary>
		/// This is the main window property.
		/// </summary>
		public static IWin32Window MainWindow
		{
			get 
			{
				if (mainWindow == null || mainWindow.Handle != IntPtr.Zero && !IsWindow(mainWindow.Handle))
					mainWindow = new Win32Window(IntPtr.Zero);
				return mainWindow;
			}
			set
			{
				mainWindow = value;
			}
		}

		/// <summary>
		/// Adds a created service to the ServiceManagers internal list of
		/// services so that the ServiceManager will return the same
		/// instance whenever that service is requested.
		/// </summary>
		/// <param name="serviceType">Type to use as the key for the service manager.</param>
		/// <param name="serviceInstance">Service to add.</param>
		public static void AddService(Type serviceType, object serviceInstance)
		{
			// Keys are Type.GUID, so two types with the same GUID collide. Hashtable.Add throws on
			// a duplicate key, so each service can be added only once.
			services.Add(serviceType.GUID, serviceInstance);
			// The registration order is recorded so RemoveAllServices can unload in reverse order.
			loadSequenceList.Add(serviceType.GUID);
		}

		/// <summary>
		/// Adds a service creatorCallback that will be called the
		/// first time the service is requested to provide an instance
		/// of that service.
		/// </summary>
		/// <param name="serviceType">Type to use as the key for the service manager.</param>
		/// <param name="callback">Callback that is envoked to create the service the first time it is needed.</param>
		public static void AddService(Type serviceType, ServiceCreatorCallback callback)
		{
			// The callback is stored in place of the instance and is replaced by its result on
			// first GetService.
			services.Add(serviceType.GUID, callback);
			loadSequenceList.Add(serviceType.GUID);
		}

		/// <summary>
		/// Registers a service instance provided by a module which must be
		/// loaded when the service is first requested.
		/// </summary>
		/// <param name="serviceType">Type to use as the key for the service manager.</param>
		/// <param name="moduleId">ID of module which provides the service.</param>
		public static void RegisterService(Type serviceType, Guid moduleId)
		{
			Guid serviceId = serviceType.GUID;

			// Types whose GUID is Guid.Empty are silently ignored, unlike both AddService
			// overloads.
			if (serviceId != Guid.Empty)
			{
				// The module id is stored as the value; GetService tells it apart from a callback
				// or an instance by its type.
				services.Add(serviceId, moduleId);
				loadSequenceList.Add(serviceId);
			}
		}

		/// <summary>
		/// Gets a service for a specific type that was added with either a service
		/// instance or a creatorCallback method.  If the services was registered 
		/// with a creatorCallback method, it will create the service via a call
		/// to the callback function.
		/// </summary>
		/// <param name="serviceType">Service type to retrieve.</param>
		/// <returns></returns>
		public static object GetService(Type serviceType)
		{
			return GetService(serviceType.GUID);
		}

		/// <summary>
		/// Gets a service for a specific type that was added with either a service
		/// instance or a creatorCallback method.  If the services was registered 
		/// with a creatorCallback method, it will create the service via a call
		/// to the callback function.
		/// </summary>
		/// <param name="serviceId">Service identifier to retrieve.</param>
		/// <returns></returns>
		public static object GetService(Guid serviceId)
		{
			// An unknown id gives null from the Hashtable indexer, and null is returned.
			object service = services[serviceId];

			if (service is ServiceCreatorCallback)
			{
				// The callback receives the service GUID, not the Type.
				service = ((ServiceCreatorCallback)service)(serviceId);
				// Caching the result means the callback runs at most once, unless it throws, in
				// which case the callback stays for the next call.
				services[serviceId] = service;

				OnServiceCreated(service);
			}
			else if (service is Guid)
			{
				// Modules is itself resolved through GetService, so IModuleManager must be
				// registered before any module-backed service is requested.
				IModuleServiceProvider provider = 
					Modules.LoadModule((Guid)service) as IModuleServiceProvider;

				if (provider != null)
				{
					service = provider.GetService(serviceId);
					// If the module yields nothing, the Guid entry stays and the boxed Guid itself
					// is returned to the caller.
					if (service != null)
					{
						services[serviceId] = service;
					
						OnServiceCreated(service);
					}
				}
			}
			return service;
		}

		/// <summary>
		/// Determines if the ServiceManager has been destroyed.  This property can
		/// be used from an object's destructor to determine if it's safe to 
		/// reference any services as they all might not exist.
		/// </summary>
		public static bool DesignMode
		{
			get
			{
				// Services is set only in the static constructor and is never assigned null in
				// this class, so this is false once the class is initialized.
				return (services == null);
			}
		}

		/// <summary>
		/// Determines if a service has been created.  This is used by services
		/// to test if another service has been created so that it can add itself
		/// as a listener to that service.
		/// 
		/// Note: this method will not return true if a service has been registered
		/// but not created.
		/// </summary>
		/// <param name="serviceType"></param>
		/// <returns></returns>
		public static bool IsServiceLoaded(Type serviceType)
		{
			return IsServiceLoaded(serviceType.GUID);
		}

		/// <summary>
		/// Determines if a service has been created.  This is used by services
		/// to test if another service has been created so that it can add itself
		/// as a listener to that service.
		/// 
		/// Note: this method will not return true if a service has been registered
		/// but not created.
		/// </summary>
		/// <param name="serviceId"></param>
		/// <returns></returns>
		public static bool IsServiceLoaded(Guid serviceId)
		{
			object service = services[serviceId];
		
			// Only a materialized instance counts; pending callbacks and module Guids are
			// excluded.
			return (service != null) 
				&& !(service is ServiceCreatorCallback)
				&& !(service is Guid);
		}

		/// <summary>
		/// Determine if a service has been registered but might or might not
		/// have been loaded yet
		/// </summary>
		/// <param name="serviceType"></param>
		/// <returns></returns>
		public static bool IsServiceRegistered(Type serviceType)
		{
			return IsServiceRegistered(serviceType.GUID);
		}

		public static bool IsServiceRegistered(Guid serviceId)
		{
			// True for any entry, whether an instance, a pending callback or a module Guid.
			return (services[serviceId] != null);
		}

		/// <summary>
		/// Removes all services.
		/// </summary>
		public static void RemoveAllServices()
		{
			// Unloads in reverse registration order, so later services, which may depend on
			// earlier ones, go first.
			for (int i = loadSequenceList.Count - 1; i >= 0; i--)
			{
				// Entries not yet created, such as callbacks and Guids, are not IService and are
				// skipped.
				IService service = services[loadSequenceList[i]] as IService;
				if (service != null)
				{
					try
					{
						service.Unload();
					}
					catch (Exception exc)
					{
						// With no HandleExceptionDelegate this rethrows, and the clear below is
						// then skipped.
						HandleException(service, exc);
					}
				}
			}
			services.Clear();
			loadSequenceList.Clear();
		}

		/// <summary>
		/// Removes a service given its type
		/// </summary>
		/// <param name="serviceType"></param>
		public static void RemoveService(Type serviceType)
		{
			// Unlike RemoveAllServices, an Unload exception here propagates and leaves the entry
			// registered.
			IService service = services[serviceType.GUID] as IService;
			if (service != null)
				service.Unload();

			// Hashtable.Remove and ArrayList.Remove do nothing when the key is absent.
			services.Remove(serviceType.GUID);
			loadSequenceList.Remove(serviceType.GUID);
		}

		public static event EventHandler ServiceCreated;

		private static void OnServiceCreated(object service)
		{
			// The sender is the newly created service instance.
			if (ServiceCreated != null)
				ServiceCreated(service, EventArgs.Empty);
		}

		public static void HandleException(object sender, Exception exception)
		{
			// Without a handler the exception is rethrown, which resets its stack trace.
			if (HandleExceptionDelegate != null)
				HandleExceptionDelegate(sender, exception);
			else
				throw exception;
		}

		/// <summary>
		/// Hands the exception to HandleException on the thread of MarshalingControl; called from
		/// worker threads.
		/// </summary>
		public static void HandleExceptionThreadSafe(object sender, Exception exception)
		{
			Control control = MarshalingControl;
			if (control != null && control.InvokeRequired)
				control.BeginInvoke(new ExceptionHandler(HandleException), new object[] { sender, exception });
			else
				HandleException(sender, exception);
		}

		/// <summary>
		/// The ids of all registered services, loaded or not, in the order they were added.
		/// </summary>
		public static ICollection GetServiceList()
		{
			return (ICollection)loadSequenceList.Clone();
		}

		/// <summary>
		/// A control created on the user-interface thread, through which other threads reach it.
		/// </summary>
		public static Control MarshalingControl
		{
			get { return marshalingControl; }
			set { marshalingControl = value; }
		}

		private static Control marshalingControl;

		public static void TraceException(object sender, Exception exception)
		{
			// With no handler the exception is silently dropped.
			if (TraceExceptionDelegate != null)
				TraceExceptionDelegate(sender, exception);
		}

		/// <summary>
		/// Instructs Windows on whether the provided handle points to a valid window
		/// </summary>
		/// <param name="hWnd">Window handle</param>
		/// <returns>Whether the handle points to a valid window</returns>
		private static Boolean IsWindow(IntPtr hWnd)
		{
			// Off Windows (Mono) there is no user32; a handle is then a window while a control has it.
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return Control.FromHandle(hWnd) != null;
			return NativeIsWindow(hWnd);
		}

		[DllImport("user32.dll", EntryPoint = "IsWindow")]
		private static extern Boolean NativeIsWindow(IntPtr hWnd);
		#endregion

		#region Service Accesors

		public static IGlobalsService Globals
		{
			get
			{
				return (IGlobalsService)GetService(typeof(IGlobalsService));
			}
		}

		public static IDatabaseProviderService Providers
		{
			get
			{
				return (IDatabaseProviderService)GetService(
					typeof(IDatabaseProviderService));
			}
		}

		public static IDataConnectionService Connections
		{
			get
			{
				return (IDataConnectionService)GetService(
					typeof(IDataConnectionService));
			}
		}

		public static IWindowService Windows
		{
			get
			{
				return (IWindowService)GetService(typeof(IWindowService));
			}
		}

		public static ITextEditorService TextEditors
		{
			get
			{
				return (ITextEditorService)GetService(typeof(ITextEditorService));
			}
		}

		public static IDocumentService Documents
		{
			get
			{
				return (IDocumentService)GetService(typeof(IDocumentService));
			}
		}

		public static ICommandService Commands
		{
			get 
			{
				return (ICommandService)GetService(typeof(ICommandService));
			}
		}

		public static ICommandBarService CommandBars
		{
			get 
			{
				return (ICommandBarService)GetService(typeof(ICommandBarService));
			}
		}

		public static IExplorerService Explorer
		{
			get 
			{
				return (IExplorerService)GetService(typeof(IExplorerService));
			}
		}

		public static IOutputService Output
		{
			get 
			{
				return (IOutputService)GetService(typeof(IOutputService));
			}
		}

		public static IDataViewService DataView
		{
			get 
			{
				return (IDataViewService)GetService(typeof(IDataViewService));
			}
		}

		public static IStatusBarService StatusBar
		{
			get 
			{
				return (IStatusBarService)GetService(typeof(IStatusBarService));
			}
		}

		public static IErrorListService ErrorList
		{
			get 
			{
				return (IErrorListService)GetService(typeof(IErrorListService));
			}
		}

		public static IPropertyBrowserService PropertyBrowser
		{
			get 
			{
				return (IPropertyBrowserService)GetService(typeof(IPropertyBrowserService));
			}
		}

		public static IFormDesignerService FormDesigner
		{
			get 
			{
				return (IFormDesignerService)GetService(typeof(IFormDesignerService));
			}
		}
		
		public static IOptionService Options
		{
			get 
			{
				return (IOptionService)GetService(typeof(IOptionService));
			}
		}

		public static IHelpService Help
		{
			get 
			{
				return (IHelpService)GetService(typeof(IHelpService));
			}
		}
		
		public static IMessageService Messages
		{
			get 
			{
				return (IMessageService)GetService(typeof(IMessageService));
			}
		}	
	
		public static IWaitService Wait
		{
			get 
			{
				return (IWaitService)GetService(typeof(IWaitService));
			}
		}

		public static IDebuggerService Debugger
		{
			get 
			{
				return (IDebuggerService)GetService(typeof(IDebuggerService));
			}
		}		

		public static IFileChangeService FileChange
		{
			get 
			{
				return (IFileChangeService)GetService(typeof(IFileChangeService));
			}
		}

		public static IAsyncOperationService AsyncOperationService
		{
			get 
			{
				return (IAsyncOperationService)GetService(typeof(IAsyncOperationService));
			}
		}

		public static IProjectService ProjectManager
		{
			get 
			{
				return (IProjectService)GetService(typeof(IProjectService));
			}
		}
		
		/// <summary>
		/// GetService uses this to load module-provided services.
		/// </summary>
		public static IModuleManager Modules
		{
			get 
			{
				return (IModuleManager)GetService(typeof(IModuleManager));
			}
		}

		public static IImageRepository ImageRepository
		{
			get 
			{
				return (IImageRepository)GetService(typeof(IImageRepository));
			}
		}

		/// <summary>The same service as ImageRepository.</summary>
		public static IImageRepository Images
		{
			get { return ImageRepository; }
		}

		/// <summary>The same service as ProjectManager.</summary>
		public static IProjectService Projects
		{
			get { return ProjectManager; }
		}

		public static IShellService Shell
		{
			get { return (IShellService)GetService(typeof(IShellService)); }
		}

		public static IUIShellService UIShell
		{
			get { return (IUIShellService)GetService(typeof(IUIShellService)); }
		}

		#endregion
	}
}
