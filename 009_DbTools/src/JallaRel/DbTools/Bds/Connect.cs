using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

using Microsoft.Win32;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;

using Borland.Studio.ToolsAPI;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.CodeTemplates;

namespace JallaRel.DbTools.Bds
{
    /// <summary>
    /// COM entry point the IDE host drives: StartInitialize, then EndInitialize, then
    /// FinalizeConnection on unload.
    /// </summary>
    [ComVisible(true)]
    [ProgId("JallaRel.DbTools.Bds.Connect.7")]
    [Guid("6CC717DC-060C-4d4c-A4D4-2D0BC19AD3F2")]
    public class Connect : IBdsConnect
    {
        #region Private Fields

        /// <summary>
        /// Static so GetService works from anywhere; stays null before StartInitialize and after
        /// FinalizeConnection.
        /// </summary>
        private static IBdsServices _bds;
        private Hashtable _dragDropHelpers;
        private ArrayList _dataSources = new ArrayList();

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null instead of throwing when called before StartInitialize or after
        /// FinalizeConnection has released the host services.
        /// </summary>
        public static object GetService(Guid sid)
        {
            if (_bds == null)
                return null;
            else
            {
                object service = _bds.GetService(ref sid);
                return service;
            }
            
        }
        #endregion

        #region Public Constructors

        public Connect()
        {
            Tracer.WriteStartLine();

            _dragDropHelpers = new Hashtable();
            // Keys are upper-cased because GetDragDropHelper upper-cases the incoming name, which
            // makes the lookup case-insensitive. Several component classes share one provider
            // GUID.
            _dragDropHelpers.Add("TOraSession".ToUpper(), new Guid("{CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB}"));
            _dragDropHelpers.Add("TOraQuery".ToUpper(), new Guid("{CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB}"));
            _dragDropHelpers.Add("TOraStoredProc".ToUpper(), new Guid("{CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB}"));
            _dragDropHelpers.Add("TOraPackage".ToUpper(), new Guid("{CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB}"));
            _dragDropHelpers.Add("TMyConnection".ToUpper(), new Guid("{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}"));
            _dragDropHelpers.Add("TMyQuery".ToUpper(), new Guid("{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}"));
            _dragDropHelpers.Add("TMyStoredProc".ToUpper(), new Guid("{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}"));
			_dragDropHelpers.Add("TMyEmbConnection".ToUpper(), new Guid("{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}"));

            // Resolves assembly requests only against assemblies already loaded in the domain,
            // matching on the exact full name; anything else stays unresolved.
            AppDomain.CurrentDomain.AssemblyResolve += 
                new ResolveEventHandler(this.CurrentDomain_AssemblyResolve);
        }

        #endregion

        #region IBdsConnect Members

        public bool IsDotNetIdeServicesInitialized()
        {
            return (BorlandIDE.GetService(typeof(IOTAMainMenuService)) != null);
        }

        /// <summary>
        /// The host services must be stored before step1 runs, because step1 reads _bds for the
        /// window, help and shortcut services.
        /// </summary>
        public void StartInitialize(IBdsServices bdsServices)
        {
            _bds = bdsServices;

            try
            {
                step1();
            }
            catch (Exception ex)
            {
                UnhandledExceptionHelper.HandleException(this, ex);
            }
        }

        public void EndInitialize()
        {
            try
            {
                step2();
            }
            catch (Exception ex)
            {
                UnhandledExceptionHelper.HandleException(this, ex);
            }
        }

        /// <summary>
        /// Order matters here: connections close while their services still exist, the controls are
        /// taken from Globals before RemoveAllServices, and they are disposed only after it.
        /// </summary>
        public void FinalizeConnection()
        {
            int taskId = Tracer.Enter("FinalizeConnection");

            try
            {
                if (_dataSources.Count > 0)
                {
                    _dataSources.Clear();
                }

                int taskId2;
#if BDS_EXPLORER
                // close all connections
                taskId2 = Tracer.Begin("Closing connections");

                foreach (IDataConnection conn in ServiceManager.Connections)
                {
                    conn.Close();
                }

                Tracer.End(taskId2);
#endif

                // clean up
                BarManager barManager = (BarManager)ServiceManager.Globals[ConfigRes.BarManager];
                Control marshalControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];

                taskId2 = Tracer.Begin("Unloading all services");

                ServiceManager.RemoveAllServices();

                Tracer.End(taskId2);

                // These were fetched before the services were removed, since Globals may be gone
                // by now.
                barManager.Dispose();
                marshalControl.Dispose();

                if (_bds != null)
                {
                    // Releases the COM reference to the host so the IDE can unload; _bds is nulled
                    // so GetService returns null afterwards.
                    UnsafeNativeMethods.ReleaseComObject(_bds);
                    _bds = null;
                    GC.SuppressFinalize(this);
                }

                UnhandledExceptionHelper.Terminate();
            }
            catch (Exception exc)
            {
                UnhandledExceptionHelper.HandleException(this, exc);
            }
            finally
            {
                Tracer.Leave(taskId);
                Tracer.WriteFinishLine();
            }
        }

        public void DocumentDeactivated()
        {
            ((DocumentService)ServiceManager.Documents).ActiveDocument = null;
            ((BdsWindowService)ServiceManager.Windows).ActiveWindow = null;
            BdsWindowService.EditorMenusVisible(true);
            ((BdsWindowService)ServiceManager.Windows).DiscardFocusChanges();
        }

        /// <summary>
        /// Returns null for an empty name, an unknown component class or a provider failure, so the
        /// caller has to handle null.
        /// </summary>
        public object GetDragDropHelper(string name)
        {
            
            object retvalue = null;
            

            if (!MiscUtils.IsEmpty(name))
            {
                object provKey = _dragDropHelpers[name.ToUpper()];

                if ((provKey is Guid))
                {
                    Guid provID = (Guid)provKey;

                    if (provID != Guid.Empty)
                    {
                        try
                        {
                            // The provider indexer throws when no provider matches the GUID; the
                            // catch turns that into a null result.
                            IDatabaseProvider prov = ServiceManager.Providers[provID];
                            retvalue = prov.CreateObject("ComponentBuilder");
                        }
                        catch (Exception ex)
                        {
                            ServiceManager.HandleException(this, ex);
                        }
                    }
                }
            }

            
            return retvalue;
        }

        #endregion

        /// <summary>
        /// Returning true means the message was translated and dispatched here and the IDE must
        /// skip its own handling.
        /// </summary>
        public bool HandleMessage(ref NativeMethods.Message msg, ref bool callDefaultHandler)
        {
            // we're only interested in keyboard messages
            if ((msg.message < 256) || (msg.message > 265))
                return false;

            bool isSqlEditorWindow = false;
            bool isIdeWindow = false;


            // When the dialog owner is the main window, keys go to our tool windows; otherwise a
            // modal SQL editor frame may own the focus.
            if (ServiceManager.Windows.DialogOwner.Handle == ServiceManager.MainWindow.Handle)
            {
                if (ServiceManager.Windows.ActiveWindow != null)
                    isIdeWindow = true;
            }
            else
            {
                ITextEditor editor = ServiceManager.TextEditors.ActiveEditor;

                if (editor != null)
                {
                    IntPtr hWindow = msg.hWnd;
                    StringBuilder sb = new StringBuilder(32);

                    // Walks up to 4 ancestors of the target window; the window itself (i = 0) is
                    // skipped. The buffer holds 31 characters, enough for the frame class name.
                    for (int i = 0; i < 5 && hWindow != IntPtr.Zero; hWindow = UnsafeNativeMethods.GetParent(hWindow), i++)
                    {
                        if (i > 0)
                        {
                            UnsafeNativeMethods.GetClassName(hWindow.ToInt32(), sb, 31);

                            if (string.Compare(sb.ToString(),
                                "TDACSqlEditorFrame", true) == 0)
                            {
                                isSqlEditorWindow = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!isIdeWindow && !isSqlEditorWindow)
                return false;                

            Keys keyCode = (Keys)msg.wParam.ToInt32();
            // keyData combines the key code with the modifier state read from the keyboard;
            // keyCode stays as the plain key for the Tab test.
            Keys keyData = keyCode;

            bool isShitDown, isCtrlDown, isAltDown;
            WinUtils.GetControlKeys(out isShitDown, out isCtrlDown, out isAltDown);

            if (isShitDown) keyData |= Keys.Shift;
            if (isCtrlDown) keyData |= Keys.Control;
            if (isAltDown) keyData |= Keys.Alt;

            // These chords are always left to the IDE, for example Ctrl+F4 to close a window.
            if ((keyData == (Keys.Control | Keys.F4)) ||
                (keyData == (Keys.Control | Keys.Back | Keys.LButton)) ||
                (keyData == (Keys.Control | Keys.Shift | Keys.Back | Keys.LButton)))
                return false;

            // brute force handling these window shortcut keys within IDE window
            if (isSqlEditorWindow)
            {
                // Escape and Tab must reach the dialog so it can close and move focus.
                if ((keyData == Keys.Escape) || (keyCode == Keys.Tab))
                    return false;
            }
            else
            {

                // Keys bound to IDE shortcuts are handed back so IDE commands keep working over
                // our windows.
                if (_bds.IsShortcut(keyData))
                    return false;
            }


            // The W or A dispatch must match the window's character set, or characters from
            // TranslateMessage get garbled.
            bool unicodeWindow = UnsafeNativeMethods.IsWindowUnicode(msg.hWnd);

            UnsafeNativeMethods.TranslateMessage(ref msg);

            if (unicodeWindow)
                UnsafeNativeMethods.DispatchMessageW(ref msg);
            else
                UnsafeNativeMethods.DispatchMessageA(ref msg);
            
            callDefaultHandler = false;

            return true;
        }

        #region Private Methods

        /// <summary>
        /// Only returns assemblies already loaded in the domain; it never loads from disk.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(
            object sender, ResolveEventArgs args)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                if (assembly.FullName == args.Name)
                {
                    return assembly;
                }
            }

            return null;
        }
        /// <remarks>
        /// Built in 009 on the newer Borland classes (BdsWindowService, BdsCommandBarService, BdsToolWindow,
        /// 026's TextEditorModule, DocumentService, CommandService, OptionService, ShortcutManager). Lines under
        /// #if stay out: BDS_PART028_SERVICES, services built only above this part (028's message, wait and data view
        /// services and windows) or nowhere (a Borland status bar
        /// service, ProjectManager2's generation); BDS_EXPLORER, the explorer and its connection manager (028's,
        /// left out: its DataConnection stands in 054); BDS_COMMAND_SETUP, CommandSetup (its texts are hidden);
        /// BDS_TOOLS_MODULE, ToolsModule, MenuBuilder, ToolbarBuilder and ContextMenuSetup, which stand nowhere and
        /// whose work is known only by their names.
        /// </remarks>
        /// <summary>
        /// Registration order matters: Globals comes first, since everything after reads it; the
        /// image repository comes before the BarManager; the module manager comes before providers
        /// register modules; providers load before modules, and modules before the explorer setup.
        /// </summary>
        private void step1()
        {
            Tracer.WriteLine("Common BDS package initializing started (step 1)...");
            Tracer.WriteLine("Setup exception handler...");
            UnhandledExceptionHelper.Initialize();
           
            Application.SafeTopLevelCaptionFormat = ConfigRes.ToolsProductName;
            // Resets FPU state, which the native host can leave in a mode .NET code does not
            // expect.
            WinUtils.FixFPU();

            Tracer.WriteLine("Initialize Global service and global constants...");

            ServiceManager.AddService(typeof(IGlobalsService), new GlobalsService());
            ServiceManager.Globals[ConfigRes.IdeType] = ConfigRes.IdeTypeBds;
            ServiceManager.Globals[ConfigRes.IdeName] = "CodeGear RAD Studio 2010";
            // Stored as uint; readers have to unbox it as uint.
            ServiceManager.Globals[ConfigRes.IdeVersion] = 1792u;

            ServiceManager.Globals[ConfigRes.ProvidersKey] =
                ConfigRes.ToolsProductRootKey + @"DatabaseProviders\BDS7";

            string productFilesPath = @"JallaRel\Database Developer Tools\BDS7\";

            Tracer.WriteLine("Initialize Image Service...");

            // Hidden control used as the thread-marshalling target and as the BarManager form; it
            // is given a parent and a handle later in this method.
            var marshalControl = new Control();
            marshalControl.Visible = false;

            ServiceManager.Globals[ConfigRes.MarshalControl] = marshalControl;
            ServiceManager.AddService(typeof(IImageRepository), ImageRepositoryFactory.GetImageRepository());
            ServiceManager.Globals[BdsConfigRes.BdsServices] = _bds;
            ServiceManager.Globals[ConfigRes.ProductKey] = ConfigRes.ToolsProductRootKey;
            ServiceManager.Globals[BdsConfigRes.DelphiClipboardFormat] =
                UnsafeNativeMethods.RegisterClipboardFormat("Delphi Components");

            var barManager = new BarManager();
            barManager.Form = marshalControl;
            barManager.Images = ServiceManager.ImageRepository.Images;

       
            ServiceManager.Globals[ConfigRes.BarManager] = barManager;

            productFilesPath = Path.Combine(Environment
                .GetFolderPath(Environment.SpecialFolder.ApplicationData), productFilesPath);

            ServiceManager.Globals[ConfigRes.ConfigFolder] = productFilesPath;

            if (!Directory.Exists(productFilesPath))
            {
                Directory.CreateDirectory(productFilesPath);
            }

            Tracer.WriteLine("Initialize Database Provider Service...");
            DatabaseProviderCollection dbProviderService = new DatabaseProviderCollection();
            ServiceManager.AddService(typeof(IDatabaseProviderService), dbProviderService);
            Tracer.WriteLine("Initialize Command Service...");
            ServiceManager.AddService(typeof(ICommandService), new CommandService());
            Tracer.WriteLine("Initilize Module Service...");
            ServiceManager.AddService(typeof(IModuleManager), new ModuleManager());
            Tracer.WriteLine("Initialize File Change Service...");
            ServiceManager.AddService(typeof(IFileChangeService), new FileChangeService(marshalControl));
            Tracer.WriteLine("Initialize Option Service...");
            ServiceManager.AddService(typeof(IOptionService), new OptionService());
#if BDS_PART028_SERVICES
            Tracer.WriteLine("Initialize Message Service...");
            ServiceManager.AddService(typeof(IMessageService), new MessageService());
            Tracer.WriteLine("Initialize Wait Service...");
            ServiceManager.AddService(typeof(IWaitService), new WaitService());
#endif
            Tracer.WriteLine("Initialize Window Service...");
            ServiceManager.AddService(typeof(IWindowService),
                new BdsWindowService(VisualStyle.Office2003, _bds.BdsWindowsService));
            Tracer.WriteLine("Initialize Command Bar Service...");
            ServiceManager.AddService(typeof(ICommandBarService), new BdsCommandBarService());
            Tracer.WriteLine("Initialize Document Service...");
            ServiceManager.AddService(typeof(IDocumentService), new DocumentService());
#if BDS_EXPLORER
            Tracer.WriteLine("Initialize Explorer Service...");
            ServiceManager.AddService(typeof(IExplorerService), new ExplorerService());
            Tracer.WriteLine("Initialize Data Connection Service...");
            ServiceManager.AddService(typeof(IDataConnectionService), new ConnectionAdapter());
#endif
#if BDS_PART028_SERVICES
            Tracer.WriteLine("Initialize Data View Service...");
            ServiceManager.AddService(typeof(IDataViewService), new DataViewService());
#endif
            Tracer.WriteLine("Initilize Error List Service...");
            ServiceManager.AddService(typeof(IErrorListService), new ErrorListService());
            Tracer.WriteLine("Initialize Output Service...");
            ServiceManager.AddService(typeof(IOutputService), new BdsOutputService());
            Tracer.WriteLine("Initialize Property Browser Service...");
            ServiceManager.AddService(typeof(IPropertyBrowserService), new BdsPropertyBrowserService());
#if BDS_PART028_SERVICES
            Tracer.WriteLine("Initialize Status Bar Service...");
            ServiceManager.AddService(typeof(IStatusBarService), new StatusBarService());
            Tracer.WriteLine("Initialize Asynchronous Operation Service...");
            ServiceManager.AddService(typeof(IAsyncOperationService), new AsyncOperationService());
            Tracer.WriteLine("Initialize Project Service...");
            ServiceManager.AddService(typeof(IProjectService), new ProjectManager2());
#endif
            Tracer.WriteLine("Initialize Help Service...");
            ServiceManager.AddService(typeof(IHelpService), new BdsHelpManager(_bds.BdsHelpService));
            Tracer.WriteLine("Initialize Form Designer Service...");
            ServiceManager.AddService(typeof(IFormDesignerService), new BdsFormDesignerService());

            Tracer.WriteLine("Register native modules...");

            TextEditorModule editorModule = new TextEditorModule();
            ((ModuleManager)ServiceManager.Modules).RegisterModule(editorModule.Info, null);
            // The editor module serves the text editors when first asked for, as the shell registers it.
            ServiceManager.RegisterService(typeof(ITextEditorService), editorModule.Info.Id);
#if BDS_TOOLS_MODULE
            ((ModuleManager)ServiceManager.Modules).RegisterModule(ToolsModule.GetModuleInfo(), null);
#endif

            Tracer.WriteLine("Loading providers...");

            // load installed providers
            dbProviderService.LoadProviders();

            Tracer.WriteLine("Initialize Code Template Manager...");

            ServiceManager.AddService(typeof(ICodeTemplateManager), new CodeTemplateManager());

            Tracer.WriteLine("Setup UI...");

#if BDS_COMMAND_SETUP
            // setup command targets
            CommandSetup.RegisterStandardCommands(CommandTargetHelper.Default);
#endif
            editorModule.SetupUI();
#if BDS_TOOLS_MODULE
            ToolsModule.SetupUI();

            MenuBuilder.SetupCommands();
            ToolbarBuilder.SetupUI();
#endif
#if BDS_PART028_SERVICES
            StoredCodeCommandBar.SetupUI(CommandTargetHelper.Default);
#endif
#if BDS_EXPLORER
            ConnectionAdapter.SetupCommands(CommandTargetHelper.Default);
#endif
#if BDS_TOOLS_MODULE
            ContextMenuSetup.AddContextMenuHandler(CommandTargetHelper.Default);
#endif

#if BDS_PART028_SERVICES
            ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(
                OutlineWindowFactory.CreateControl), ResourceStrings.StructureWindowCaption(),
                ServiceManager.ImageRepository.GetImage(1713), ConfigRes.OutlineWindowId);

            ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(
                ObjectViewControl.Create), ResourceStrings.ObjectViewWindowCaption(),
                ServiceManager.ImageRepository.GetImage(137), ConfigRes.ObjectViewWindowId);

            ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(
                FindResultsWindowFactory.CreateFindObjectResultsWindowControl), ResourceStrings.FindObjectResultsWindowCaption(),
                ServiceManager.ImageRepository.GetImage(304), ConfigRes.FindObjectResultsWindowId);
#endif

            ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(
                CodeTemplatesControl.ShowControlCallback), ResourceStrings.CodeTemplatesWindowCaption(),
                ServiceManager.ImageRepository.GetImage(138), ConfigRes.CodeTemplatesWindowId);

#if BDS_PART028_SERVICES
            FindObjectWindowFactory.SetFindObjectWindowId(ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(
                FindObjectWindowFactory.CreateControl), ResourceStrings.FindObjectWindowCaption(),
                ServiceManager.ImageRepository.GetImage(303), ConfigRes.FindObjectWindowId));
#endif

            // loading modules
            for (int i = ((ICollection)ServiceManager.Providers).Count - 1; i >= 0; i--)
            {
                IDatabaseProvider prov = ServiceManager.Providers[i];

                try
                {
                   ServiceManager.Modules.LoadModule(prov.ModuleId);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);

                    try
                    {
                        ServiceManager.Modules.UnloadModule(prov.ModuleId);
                    }
                    catch { /* ignore it */ }
                }
            }

#if BDS_EXPLORER
            // setup objects explorer
            ServiceManager.AddService(typeof(HierarchyService),
                GetService(typeof(HierarchyService).GUID));
            ((ExplorerWindow)ServiceManager.Explorer.Window).SetupControl();
            marshalControl.Parent = (Control)
              ServiceManager.Explorer.HierarchyWindow;
#endif
            // CreateControl forces the window handle so marshalling through this control works
            // before it is ever shown.
            marshalControl.CreateControl();
#if BDS_EXPLORER
            ((HierarchyControl)ServiceManager.Explorer.HierarchyWindow).SetupUI();
#endif

            // load custom shortcuts
            ((ShortcutManager)ServiceManager.CommandBars.ShortcutManager).LoadShortcuts();

            Tracer.WriteLine("Common BDS package initializing finished (step 1).");
        }

        /// <summary>
        /// Runs once the IDE UI exists: the main window handle and command bars are only available
        /// at this point.
        /// </summary>
        private void step2()
        {
            try
            {
                Tracer.WriteLine("Common BDS package initializing started (step 2)...");

                ServiceManager.MainWindow = BorlandIDE.UIService.GetDialogOwnerWindow();
                ((BdsCommandBarService)ServiceManager.CommandBars).Initialize();
                ((BdsOutputService)ServiceManager.Output).Initialize();
                ((BdsWindowService)ServiceManager.Windows).Initialize();

#if BDS_EXPLORER
                Tracer.WriteLine("Loading connections...");

                // load connections
                ((ConnectionAdapter)ServiceManager.Connections).LoadConnections();
#endif

                Tracer.WriteLine("Common BDS package initializing finished (step 2).");
            }
            catch (Exception ex)
            {
                UnhandledExceptionHelper.HandleException(this, ex);
            }
        }

        #endregion
    }
}
