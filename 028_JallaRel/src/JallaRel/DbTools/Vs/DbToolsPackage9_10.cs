using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using System.Resources;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using Marshal = System.Runtime.InteropServices.Marshal;
using DevExpress.XtraBars;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools;
using System.Diagnostics;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Design;
using System.IO;
using VSLangProj;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.CommonRes;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using JallaRel.DbTools.Common;
using JallaRel.Common;
using Process = System.Diagnostics.Process;

namespace JallaRel.DbTools.Vs {
  /// <summary>
  /// Option pages are grouped by their path string; pages sharing a path appear under the same tree
  /// node.
  /// </summary>
  [Guid("39E9E59C-8300-4c33-8891-EC7769533530")]
  [ProvideToolWindow(typeof(DbDataWindowPane))]
  [ProvideToolWindow(typeof(DbExplorerPane))]
  [ProvideToolWindow(typeof(FindObjectsPane))]
  [ProvideToolWindow(typeof(FindResultsPane))]
  [ProvideToolWindow(typeof(LobViewerPane))]
  [ProvideOptionPageAttribute(typeof(DataEditorColorsOptionsPage), "Devart Developer Tools\\Data Editor", "Colors", 165, 166, true)]
  [ProvideOptionPageAttribute(typeof(CodeFormattingGeneralOptionsPage), "Devart Developer Tools\\Code Formatting", "General", 164, 161, true)]
  [ProvideOptionPageAttribute(typeof(DataEditorFormatOptionsPage), "Devart Developer Tools\\Data Editor", "Formatting", 165, 168, true)]
  [ProvideOptionPageAttribute(typeof(DataEditorPrintOptionsPage), "Devart Developer Tools\\Data Editor", "Printing", 165, 167, true)]
  [ProvideOptionPageAttribute(typeof(GenerateDdlGeneralOptionsPage), "Devart Developer Tools\\Generate DDL", "General", 169, 161, true)]
  [ProvideOptionPageAttribute(typeof(EnvGeneralOptionsPage), "Devart Developer Tools", "General", 160, 161, true)]
  [ProvideOptionPageAttribute(typeof(DbExplorerGeneralOptionsPage), "Devart Developer Tools\\Database Explorer", "General", 163, 161, true)]
  [ProvideOptionPageAttribute(typeof(EnvOutputOptionsPage), "Devart Developer Tools", "Output", 160, 162, true)]
  [ProvideOptionPageAttribute(typeof(DataEditorGeneralOptionsPage), "Devart Developer Tools\\Data Editor", "General", 165, 161, true)]
  public sealed class DbToolsPackage : Package, IOleCommandTarget,
    IOleComponent, IVsUserData {
    // Set during initialization only when the IDE is not running in setup mode, so it stays null
    // in that case.
    public static DbToolsPackage Instance = null;
    
    IServiceProvider m_Sp;
    EnvDTE.DTE m_Dte = null;

    // Cached reference is returned when present; otherwise the DTE is queried through the OLE
    // service provider each call.
    public EnvDTE.DTE GetDTE() {
      if (m_Dte != null)
        return m_Dte;

      Guid s = new Guid("04a72314-32e9-48e2-9b87-a63603454f3e");
      IntPtr ppIUnknown;

      m_Sp.QueryService(ref s, ref s, out ppIUnknown);
      if (IntPtr.Zero == ppIUnknown)
        return null;

      // The runtime wrapper holds its own reference, so the raw pointer from QueryService is
      // released right away.
      EnvDTE.DTE res = (EnvDTE.DTE)Marshal.GetObjectForIUnknown(ppIUnknown);
      Marshal.Release(ppIUnknown);
      return res;
    }

    public IServiceProvider VsServiceProvider {
      get { return m_Sp; }
    }

    public object GetPkgService(Type serviceType) {
      return GetService(serviceType);
    }

    IVsUIShell m_VsUiShell = null;

    // The UI shell interface is cached after the first successful query; all other services are
    // queried anew on each call.
    public object GetVsService(Type service, Type interf) {
      if (m_Sp == null)
        return null;

      Guid sid = service.GUID;
      Guid riid = interf.GUID;
      object serviceObject = null;
      IntPtr ppIUnknown;

      if (interf == typeof(IVsUIShell)) {
        if (m_VsUiShell == null) {
          m_Sp.QueryService(ref sid, ref riid, out ppIUnknown);
          if (IntPtr.Zero == ppIUnknown)
            return null;
          serviceObject = Marshal.GetObjectForIUnknown(ppIUnknown);
          Marshal.Release(ppIUnknown);
          m_VsUiShell = (IVsUIShell)serviceObject;
        }
        return m_VsUiShell;
      }

      m_Sp.QueryService(ref sid, ref riid, out ppIUnknown);
      if (IntPtr.Zero == ppIUnknown)
        return null;
      serviceObject = Marshal.GetObjectForIUnknown(ppIUnknown);
      Marshal.Release(ppIUnknown);
      return serviceObject;
    }

    // Asks for the service by IUnknown, so the caller gets an untyped object and must cast it.
    public object GetVsService(Guid sid) {
      if (m_Sp == null)
        return null;

      object serviceObject = null;
      Guid riid = new Guid("00000000-0000-0000-C000-000000000046");

      IntPtr ppIUnknown;
      m_Sp.QueryService(ref sid, ref riid, out ppIUnknown);
      if (IntPtr.Zero == ppIUnknown)
        return null;
      serviceObject = Marshal.GetObjectForIUnknown(ppIUnknown);
      Marshal.Release(ppIUnknown);

      return serviceObject;
    }

    // Static variant for callers that hold their own service provider; returns null when the
    // provider is null or the service is absent.
    public static object GetVsService(IServiceProvider sp, Type service, Type interf) {
      if (sp == null)
        return null;

      Guid sid = service.GUID;
      Guid riid = interf.GUID;

      IntPtr ppIUnknown;
      sp.QueryService(ref sid, ref riid, out ppIUnknown);
      if (IntPtr.Zero == ppIUnknown)
        return null;

      object res = Marshal.GetObjectForIUnknown(ppIUnknown);
      Marshal.Release(ppIUnknown);
      return res;
    }

    protected override void Initialize() {
      Tracer.WriteLine("Initializing Common Package...");
      base.Initialize();

      // Any failure is reported and rethrown wrapped, so the shell sees the package load as
      // failed.
      try {
        InitializeInternal();
      }
      catch (Exception ex) {
        UnhandledExceptionHelper.HandleException(this, ex);
        throw new Exception(ex.Message, ex);
      }
    }

    private void InitializeInternal() {
      int isInSetup = 0;
      string val;
      IVsAppCommandLine cmdLine = GetService(typeof(SVsAppCommandLine)) as IVsAppCommandLine;
      // When started with the setup switch, the IDE only runs setup, so nothing else is loaded.
      cmdLine.GetOption("setup", out isInSetup, out val);
      if (isInSetup != 0)
        return;

      // Resolves assembly requests by matching full names against assemblies already loaded in
      // this domain.
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnRasdHack);
      
      DbToolsPackage.Instance = this;

      Tracer.WriteLine("Setup exception handler...");
      UnhandledExceptionHelper.Initialize();
      // Without the OLE service provider none of the services below can reach the shell, so
      // loading stops here.
      m_Sp = GetService(typeof(IServiceProvider)) as IServiceProvider;
      if (m_Sp == null)
        return;
      Application.SafeTopLevelCaptionFormat = ConfigRes.ToolsProductName;
      VisualStyle barStyle = VisualStyle.Office2003;

      Tracer.WriteLine("Setup global settings...");    
      // global settings
      WindowFinder finder = new WindowFinder();
      // Must run on the UI thread: the finder matches windows by the current thread and process
      // ids.
      ServiceManager.MainWindow = finder.FindMainWindow();

      ServiceManager.AddService(typeof(IGlobalsService), new GlobalsService());
      ServiceManager.Globals[ConfigRes.IdeType] = ConfigRes.IdeTypeVs;
      ServiceManager.Globals[ConfigRes.IdeName] = "Microsoft Visual Studio 2010";
      ServiceManager.Globals[ConfigRes.IdeVersion] = 4096u;

      // Hidden control parented to the desktop and styled as a tool window, so it has a handle for
      // marshalling to the UI thread without showing in the taskbar.
      Control mf = new MarshalHostControl();
      mf.Visible = false;
      mf.CreateControl();
      UnsafeNativeMethods.SetWindowLong(mf.Handle, UnsafeNativeMethods.GWL_EXSTYLE, (int)UnsafeNativeMethods.WindowStylesEx.WS_EX_TOOLWINDOW);
      UnsafeNativeMethods.SetParent(mf.Handle, UnsafeNativeMethods.GetDesktopWindow());
      ServiceManager.Globals[ConfigRes.MarshalControl] = mf;
      ServiceManager.MarshalingControl = mf;

      ServiceManager.AddService(typeof(IImageRepository), ImageRepositoryFactory.GetImageRepository());

      ServiceManager.Globals[ConfigRes.ProductKey] = ConfigRes.ToolsProductRootKey;
      ServiceManager.Globals[ConfigRes.ProvidersKey] = ConfigRes.ToolsProductRootKey + @"DatabaseProviders\Vs10";
      // Bars are hosted on the hidden control and share the image repository, so the repository
      // must be registered first.
      BarManager bm = new BarManager();
      bm.Form = mf;
      bm.Images = ServiceManager.ImageRepository.Images;
      ServiceManager.Globals[ConfigRes.BarManager] = bm;
      ServiceManager.Globals[VsConfigRes.VsServiceProvider] = m_Sp;

      string folder = @"JallaRel\Database Developer Tools\VS10\";
      folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folder);
      ServiceManager.Globals[ConfigRes.ConfigFolder] = folder;
      // Config folder is created on first run so later settings and connection files can be
      // written.
      if (!Directory.Exists(folder)) {
        Directory.CreateDirectory(folder);
      }

      Tracer.WriteLine("Initilize 'VsDatabaseProviderService' service...");
      // Services are registered before providers, UI and connections are loaded, since those steps
      // look them up through ServiceManager.
      ServiceManager.AddService(typeof(IDatabaseProviderService), new VsDatabaseProviderService(this));
      
      Tracer.WriteLine("Initilize 'VsCommandService' service...");
      ServiceManager.AddService(typeof(ICommandService), new VsCommandService(this));

      Tracer.WriteLine("Initilize Module Service...");
      ServiceManager.AddService(typeof(IModuleManager), new ModuleManager());
      Tracer.WriteLine("Initilize 'VsFileChangeService' service...");
      ServiceManager.AddService(typeof(IFileChangeService), new VsFileChangeService(this));

      Tracer.WriteLine("Initilize 'OptionService' service...");
      ServiceManager.AddService(typeof(IOptionService), new OptionService());
      Tracer.WriteLine("Initilize 'MessageService' service...");
      ServiceManager.AddService(typeof(IMessageService), new MessageService());
      Tracer.WriteLine("Initilize 'AsyncOperationService' service...");
      ServiceManager.AddService(typeof(IAsyncOperationService), new AsyncOperationService());
      Tracer.WriteLine("Initilize 'WaitService' service...");
      ServiceManager.AddService(typeof(IWaitService), new WaitService());
      Tracer.WriteLine("Initilize 'VsWindowService' service...");
      ServiceManager.AddService(typeof(IWindowService), new VsWindowService(this, barStyle));
      Tracer.WriteLine("Initilize 'VsTextEditorService' service...");
      ServiceManager.AddService(typeof(ITextEditorService), new VsTextEditorService());
      Tracer.WriteLine("Initilize 'VsCommandBarService' service...");
      ServiceManager.AddService(typeof(ICommandBarService), new VsCommandBarService(this));
      Tracer.WriteLine("Initilize 'VsStatusBarService' service...");
      ServiceManager.AddService(typeof(IStatusBarService), new VsStatusBarService(this));
      Tracer.WriteLine("Initilize 'VsDocumentService' service...");
      ServiceManager.AddService(typeof(IDocumentService), new VsDocumentService(this));
      Tracer.WriteLine("Initilize 'ExplorerControl' service...");
#if VS_EXPLORER
      ServiceManager.AddService(typeof(IExplorerService), new ExplorerService());
#endif
      Tracer.WriteLine("Initilize 'DataConnectionService' service...");
#if VS_EXPLORER
      ServiceManager.AddService(typeof(IDataConnectionService), new ConnectionManager());
#endif
      Tracer.WriteLine("Initilize 'DataViewService' service...");
      ServiceManager.AddService(typeof(IDataViewService), new DataViewService());
      Tracer.WriteLine("Initilize 'VsErrorListService' service...");
      ServiceManager.AddService(typeof(IErrorListService), new VsErrorListService(this));
      Tracer.WriteLine("Initilize 'VsOutputService' service...");
      ServiceManager.AddService(typeof(IOutputService), new VsOutputService(this));
      Tracer.WriteLine("Initilize 'VsPropertyBrowserService' service...");
      ServiceManager.AddService(typeof(IPropertyBrowserService), new VsPropertyBrowserService(this));
      Tracer.WriteLine("Initilize 'VsDebuggerService' service...");
#if VS_DEBUGGER
      ServiceManager.AddService(typeof(IDebuggerService), new VsDebugSessionManager(this));
#endif
      Tracer.WriteLine("Initilize 'VsProjectService' service...");
      ServiceManager.AddService(typeof(IProjectService), new VsProjectService(this));
      Tracer.WriteLine("Initilize 'VsHelpService' service...");
      ServiceManager.AddService(typeof(IHelpService), new VsHelpService(this));
      Tracer.WriteLine("Initilize 'VsFormDesignerService' service...");
      // Designer host needs the DTE; GetDTE can return null if the shell does not provide it.
      ServiceManager.AddService(typeof(IFormDesignerService), new VsFormDesignerService(GetDTE()));

      Tracer.WriteLine("Loading providers...");
      ((DatabaseProviderService)ServiceManager.Providers).LoadProviders();

      Tracer.WriteLine("Setup UI...");

      VsCommandRegistrar.RegisterCommands();
      ShellCommandSetup.RegisterStandardCommands((ICommandTarget)CommandTargetHelper.Default);
      // MenuSetup, ToolbarSetup, ShortcutSetup, ResourceSetup and CodeEditorSetup stand nowhere (VS_UI_SETUP).
#if VS_UI_SETUP
      MenuSetup.SetupUI();
      ToolbarSetup.SetupUI();
      ShortcutSetup.SetupUI();
      ResourceSetup.SetupUI();
#endif

      StoredCodeCommandBar.SetupUI(CommandTargetHelper.Default);

      ConnectionManager.SetupUI((ICommandTarget)CommandTargetHelper.Default);
#if VS_UI_SETUP
      CodeEditorSetup.SetupUI((ICommandTarget)CommandTargetHelper.Default);
#endif
      
      // Commands are registered after menus and toolbars are set up.
      CommandRegistrar.RegisterCommands();
#if VS_DEBUGGER
      ((VsDebugSessionManager)ServiceManager.Debugger).RegisterDebugCommands();
#endif
#if VS_EXPLORER
      ((HierarchyControl)ServiceManager.Explorer.HierarchyWindow).SetupUI();
#endif

      IVsRegisterPriorityCommandTarget regTarget =
        GetService(typeof(SVsRegisterPriorityCommandTarget)) as IVsRegisterPriorityCommandTarget;
      // Priority target sees shell commands before other handlers; the cookie is kept so Dispose
      // can unregister it.
      regTarget.RegisterPriorityCommandTarget(0, new OleCommandTarget(), out m_dwCteid);

      Tracer.WriteLine("Loading connections...");
#if VS_EXPLORER
      ((ConnectionManager)ServiceManager.Connections).LoadConnections();
#endif

      Tracer.WriteLine("Registering 'VsSQLEditorFactory'...");
      RegisterEditorFactory(new VsSQLEditorFactory());

      Tracer.WriteLine("Registering 'VsQueryEditorFactory'...");
      RegisterEditorFactory(new VsQueryEditorFactory());

      Tracer.WriteLine("Registering 'VsDbObjectEditorFactory'...");
      RegisterEditorFactory(new VsDbObjectEditorFactory());

      Tracer.WriteLine("Proffering 'VsLanguageService' service...");
      Guid guid = typeof(VsLanguageService).GUID;
      IProfferService proferService =
        this.GetService(typeof(IProfferService)) as IProfferService;
      // Cookie from proffering is kept in m_dwLang.
      proferService.ProfferService(ref guid, this, out m_dwLang);

      ((IServiceContainer)this).AddService(typeof(VsLanguageService), new VsLanguageService(this));

      Tracer.WriteLine("Registering the package as OLE component...");
      // Registered last, so idle processing starts only after everything else is in place.
      RegisterPackage();

      Tracer.WriteLine("Common Package loaded.");
    }

    public int GetAutomationObject(string pszPropName, out object ppAObj) {      
      ppAObj = null;
      return VSConstants.E_NOTIMPL;
    }

    public int ResetDefaults(uint grfFlags) {
      return VSConstants.E_NOTIMPL;
    }

    public int GetPropertyPage(ref Guid rguidPage, VSPROPSHEETPAGE[] ppage) {
      return VSConstants.E_NOTIMPL;
    }
    
    // Closes every open document window in turn, preferring the active one, until none with a
    // document remains; any error cancels IDE shutdown.
    protected override int QueryClose(out bool canClose) {
      canClose = true;
      try {
        ServiceManager.Output.Clear(ServiceManager.Output.ActivePane);
        while (true) {
          VsDocumentWindow wnd = ServiceManager.Windows.ActiveDocumentWindow as VsDocumentWindow;
          if (wnd == null) {
            foreach (IWindow window in ServiceManager.Windows) {
              if (window is VsDocumentWindow)
                wnd = (VsDocumentWindow)window;
            }
          }
          // The loop ends only when no document window is found; a window that does not close
          // keeps it running.
          if (wnd == null || wnd.Document == null)
            break;
          wnd.Editor.Clear();
          wnd.Document.OnClose();
          wnd.Close();
        }
        
#if VS_EXPLORER
        ((ConnectionManager)ServiceManager.Connections).ResolveOpenTransactions();
#endif
      }
      catch (Exception ex) {
        ServiceManager.HandleException(this, ex);
        // Returning 0 with canClose false keeps the IDE open after a failed cleanup.
        canClose = false;
      }
      return 0;
    }

    protected override void Dispose(bool disposing) {
      try {
        // Bar manager and marshal control are fetched before all services are removed, since
        // Globals is reached through ServiceManager.
        BarManager barManager = (BarManager)ServiceManager.Globals[ConfigRes.BarManager];
        Control ctrl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
        // release all services
        ServiceManager.RemoveAllServices();
        ((IServiceContainer)this).RemoveService(typeof(VsLanguageService));
        barManager.Dispose();
        ctrl.Dispose();
        if (m_dwComponentID != 0) {
          IOleComponentManager mgr = GetService(typeof(SOleComponentManager)) as IOleComponentManager;
          if (mgr != null)
            mgr.FRevokeComponent(m_dwComponentID);
          m_dwComponentID = 0;
        }
        if (m_dwCteid != 0) {
          IVsRegisterPriorityCommandTarget regTarget =
            GetService(typeof(SVsRegisterPriorityCommandTarget)) as IVsRegisterPriorityCommandTarget;
          regTarget.UnregisterPriorityCommandTarget(m_dwCteid);
          m_dwCteid = 0;
        }
      }
      finally {
        // Runs even when cleanup throws, so exception handlers are always removed and the base
        // package disposed.
        UnhandledExceptionHelper.Terminate();
        base.Dispose(disposing);
      }
    }

    // Returns null for names not yet loaded, letting normal resolution fail as usual.
    private System.Reflection.Assembly OnRasdHack(object sender, ResolveEventArgs args) {
      System.Reflection.Assembly[] ass = AppDomain.CurrentDomain.GetAssemblies();
      foreach (System.Reflection.Assembly a in ass) {
        if (a.FullName == args.Name)
          return a;
      }
      return null;
    }

    // IOleCommandTarget
    public int QueryStatus(ref Guid guidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText) {
      if (ServiceManager.Commands == null)
        return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;

      return ((IVsCommandService)ServiceManager.Commands).QueryStatus(
        ref guidCmdGroup, cCmds, prgCmds, pCmdText, null, null);
    }

    public int Exec(ref Guid guidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut) {
      if (ServiceManager.Commands == null)
        return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;

      return ((IVsCommandService)ServiceManager.Commands).Exec(
        ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, null, null);
    }

    // IOleComponent

    uint m_dwComponentID;
    uint m_dwCteid;
    uint m_dwLang;

    private void RegisterPackage() {
      // Register the component. This is neccessary for Package to be able to run a modal dialog
      IOleComponentManager componentManager =
          GetService(typeof(SOleComponentManager)) as IOleComponentManager;
      // Registers once only; a nonzero id means the component is already registered.
      if (m_dwComponentID == 0 && componentManager != null) {
        OLECRINFO[] crinfo = new OLECRINFO[1];
        crinfo[0].cbSize = (uint)Marshal.SizeOf(typeof(OLECRINFO));
        crinfo[0].grfcrf = (uint)_OLECRF.olecrfNeedIdleTime | (uint)_OLECRF.olecrfNeedPeriodicIdleTime;
        crinfo[0].grfcadvf = (uint)(_OLECADVF.olecadvfModal | _OLECADVF.olecadvfRedrawOff | _OLECADVF.olecadvfWarningsOff);
        // Periodic idle time is requested at a 1000 ms interval.
        crinfo[0].uIdleTimeInterval = 1000;
        componentManager.FRegisterComponent(this, crinfo, out m_dwComponentID);
      }
    }

    private bool m_bAppIdleHandled = true;
    public int FContinueMessageLoop(uint uReason, IntPtr pvLoopData, MSG[] pMsgPeeked) {
      return 1;
    }

    // Exception handlers are installed on the first idle call only, once the shell message loop is
    // running.
    public int FDoIdle(uint grfidlef) {
      if (m_bAppIdleHandled) {
        m_bAppIdleHandled = false;
        UnhandledExceptionHelper.SetupExceptionHandlers();
      }
      return 0;
    }

    public int FPreTranslateMessage(MSG[] pMsg) {
      return 0;
    }

    public int FQueryTerminate(int fPromptUser) {
      return 1;
    }

    public int FReserved1(uint dwReserved, uint message, IntPtr wParam, IntPtr lParam) {
      return 1;
    }

    public IntPtr HwndGetWindow(uint dwWhich, uint dwReserved) {
      return new IntPtr();
    }

    public void OnActivationChange(IOleComponent pic, int fSameComponent, OLECRINFO[] pcrinfo, int fHostIsActivating, OLECHOSTINFO[] pchostinfo, uint dwReserved) {
    }

    public void OnAppActivate(int fActive, uint dwOtherThreadID) {
    }

    public void OnEnterState(uint uStateID, int fEnter) {
    }

    public void OnLoseActivation() {
    }

    public void Terminate() {
    }

    public int GetData(ref Guid riidKey, out object pvtData) {
      pvtData = null;
      return VSConstants.E_INVALIDARG;
    }

    // Channel through which provider packages report back, keyed by provider guid: a load error,
    // an object factory or their shell package.
    public int SetData(ref Guid riidKey, object vtData) {
      try {
        if (ServiceManager.Providers[riidKey] != null) {
          if (vtData is Exception) {
            ((VsDatabaseProvider)ServiceManager.Providers[riidKey]).SetLoadException((Exception)vtData);
            return VSConstants.S_OK;
          }
          if (vtData is IDatabaseProviderObjectFactory) {
            ((VsDatabaseProvider)ServiceManager.Providers[riidKey]).
              SetFactory((IDatabaseProviderObjectFactory)vtData);
            return VSConstants.S_OK;
          }
          if (vtData is IVsPackage) {
            ((VsDatabaseProvider)ServiceManager.Providers[riidKey]).
              SetPackage((IVsPackage)vtData);
            return VSConstants.S_OK;
          }          
        }
      }
      catch(Exception ex) {
        Tracer.WriteException(ex);
      }
      // Unknown provider guids, unsupported data types and failures all yield E_INVALIDARG.
      return VSConstants.E_INVALIDARG;
    }

    // Finds the first top-level window with a system menu owned by the current thread and process,
    // taken as the IDE main window.
    private sealed class WindowFinder {
      private const int GWL_STYLE = -16;
      private const int WS_SYSMENU = 0x80000;

      private int m_ThreadId;
      private int m_ProcessId;

      internal Win32Window FindMainWindow() {
        object ownerObj = null;
        m_ThreadId = UnsafeNativeMethods.GetCurrentThreadId();
        m_ProcessId = Process.GetCurrentProcess().Id;
        UnsafeNativeMethods.EnumWindows(new UnsafeNativeMethods.EnumWindowsCallback2(IsMainWindow), ref ownerObj);
        return ownerObj as Win32Window;
      }

      private bool IsMainWindow(IntPtr hwnd, ref object control) {
        int wndPid;
        int wndTid = UnsafeNativeMethods.GetWindowThreadProcessId(hwnd, out wndPid);
        if ((wndPid == m_ProcessId) && (wndTid == m_ThreadId)) {
          int style = UnsafeNativeMethods.GetWindowLong(hwnd, GWL_STYLE);
          if ((style & WS_SYSMENU) != 0) {
            control = new Win32Window(hwnd);
            // Returning false stops EnumWindows at the first match.
            return false;
          }
        }
        return true;
      }
    }
  }
}

internal sealed class MarshalHostControl : Control { }
