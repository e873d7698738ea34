/*
 * Runs a Visual Studio package for one database provider. Initialize loads a parent package,
 * registers services, a project factory and an object library manager, sets up the UI, publishes
 * the module and attaches it. An exception from any of these steps is kept as a load error instead
 * of being thrown. That error then gates QueryStatus and Exec, which otherwise forward to
 * ServiceManager.Commands. ShowLoadError reports the error, throttled by a performance-counter
 * timestamp, and Dispose unregisters the library manager through the cookie saved at registration.
 */
namespace JallaRel.DbTools.Vs
{
    using JallaRel.DbTools;
    using JallaRel.DbTools.Utils;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.TextManager.Interop;
    using System;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using ServiceCreatorCallback = System.ComponentModel.Design.ServiceCreatorCallback;
    using VsObjectManager = Microsoft.VisualStudio.Shell.Interop.IVsObjectManager;

    public partial class VsDatabasePackage : Package, IVsInstalledProduct, IOleCommandTarget, IVsDatabasePackage
    {
        /// <summary>
        /// Parent package loaded by LoadParentPackage; when it supports IVsUserData it stores the
        /// module, this package or the load error under the module Guid.
        /// </summary>
        private IVsPackage _vsPackage;
        /// <summary>
        /// Set to this package type's GUID as the first initialization step; GetResourceString uses
        /// it, so lookups made before Initialize use Guid.Empty.
        /// </summary>
        private static Guid _guidVsPackage = Guid.Empty;
        /// <summary>
        /// Cookie returned by RegisterLibMgr; zero means no library manager is registered.
        /// </summary>
        private uint _libCookie;
        /// <summary>
        /// Exception captured during Initialize; null means the package loaded without error.
        /// </summary>
        private Exception _loadError;
        /// <summary>
        /// True when the load error cannot be handled offline, meaning it is not an
        /// OperationAbortedException; every command is then blocked.
        /// </summary>
        private bool _loadErrorFatal;
        /// <summary>
        /// Performance-counter ticks at the last report of the load error; zero means it has not
        /// been reported yet.
        /// </summary>
        private long _timestamp;

        // The counter of 075 (the one Stopwatch reads), which also answers where kernel32 is absent.
        private static short QueryPerformanceCounter(ref long A_0) { return (short)JallaRel.Common.UnsafeNativeMethods.QueryPerformanceCounter(ref A_0); }
        private static short QueryPerformanceFrequency(ref long A_0) { return (short)JallaRel.Common.UnsafeNativeMethods.QueryPerformanceFrequency(ref A_0); }
        /// <summary>
        /// Seconds since the load error was last reported: tick difference divided by ticks per
        /// second, e.g. 2,000,000 ticks at a frequency of 10,000,000 gives 0.2 s. With no earlier
        /// report it returns 1E+13, which always passes the 0.4 s throttle in ShowLoadError.
        /// </summary>
        private double ErrorElapsedTime
        {
            get
            {
                if (this._timestamp == 0L)
                {
                    return 1E+13;
                }
                long large = 0L;
                long large2 = 0L;
                QueryPerformanceCounter(ref large);
                QueryPerformanceFrequency(ref large2);
                return (((double)(large - this._timestamp)) / ((double)large2));
            }
        }

        /// <summary>
        /// True when Visual Studio was started with the "setup" command-line option.
        /// </summary>
        private bool IsSetup
        {
            get
            {
                int setup = 0;
                string str = null;
                IVsAppCommandLine line = (IVsAppCommandLine) base.GetService(typeof(SVsAppCommandLine));
                line.GetOption("setup", out setup, out str);
                return (setup != 0);
            }
        }

        /// <summary>
        /// Unregistration failures are logged so that base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.UnregisterLibraryManager();
                }
                catch (Exception exception)
                {
                    this.WriteErrorToLog(exception);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns an empty string when the shell service cannot be obtained.
        /// </summary>
        internal static string GetResourceString(int resourceId)
        {
            string empty = string.Empty;
            IVsShell globalService = GetGlobalService(typeof(SVsShell)) as IVsShell;
            if (globalService != null)
            {
                globalService.LoadPackageString(ref _guidVsPackage, (uint) resourceId, out empty);
            }
            return empty;
        }

        protected override void Initialize()
        {
            // During a setup run nothing is initialized, not even base.Initialize.
            if (!this.IsSetup)
            {
                base.Initialize();
                try
                {
                    // A step that throws leaves the earlier steps done and the later ones skipped,
                    // and the exception becomes the load error.
                    this.DoInitializeInternal();
                }
                catch (Exception exception)
                {
                    this.ShowLoadError(exception);
                }
            }
        }

        /// <summary>
        /// Callback behind RegisterService: it returns Module only when the requested type is
        /// exactly the module's runtime type, and null for any other type.
        /// </summary>
        protected virtual object ServiceCreator(IServiceContainer container, Type serviceType)
        {
            if (serviceType == this.Module.GetType())
            {
                return this.Module;
            }
            return null;
        }

        /// <summary>
        /// Returning null makes RegisterLibraryManager skip project-factory registration;
        /// subclasses override this to supply one.
        /// </summary>
        protected virtual IVsProjectFactory CreateProjectFactory()
        {
            return null;
        }

        /// <summary>
        /// The GUID is set first so resource strings resolve. The parent package is loaded before
        /// anything that stores data in it, and services are registered before the module is
        /// attached.
        /// </summary>
        private void DoInitializeInternal()
        {
            _guidVsPackage = base.GetType().GUID;
            this.LoadParentPackage();
            this.WriteTraceLine("Initializing " + this.ProviderName + " package...");
            this.RegisterServices();
            this.RegisterLibraryManager();
            this.SetupUI();
            this.PublishServices();
            this.ModulesLoad();
            this.DoInitializeComplete();
        }

        private void DoInitializeComplete()
        {
            this.WriteTraceLine(this.ProviderName + " package loaded successfully.");
        }

        private void ModulesLoad()
        {
            DatabaseProviderModule module = this.Module;
            module.Attach();
            module.PublishServices();
        }

        private void PublishServices()
        {
            // Stores the module under its Info.Id, replacing any module already held under that
            // id.
            ServiceManager.Modules[this.Module.Info.Id] = (IModule)this.Module;
            IVsUserData parentPackage = this._vsPackage as IVsUserData;
            if (parentPackage != null)
            {
                Guid guid = this.Module.Guid;
                Guid riidKey = guid;
                // SetData takes the key by ref, so riidKey is copied back from guid before each
                // call.
                parentPackage.SetData(ref riidKey, this.Module);
                riidKey = guid;
                parentPackage.SetData(ref riidKey, this);
            }
        }

        /// <summary>
        /// Loads the package identified by GuidList.guidDbToolsPkg unless it is already loaded. If
        /// it still is null, the thrown ApplicationException becomes a fatal load error that is
        /// shown in a message box.
        /// </summary>
        private void LoadParentPackage()
        {
            if (this._vsPackage == null)
            {
                IVsShell service = base.GetService(typeof(SVsShell)) as IVsShell;
                Guid guidDbToolsPkg = GuidList.guidDbToolsPkg;
                service.LoadPackage(ref guidDbToolsPkg, out this._vsPackage);
            }
            if (this._vsPackage == null)
            {
                throw new ApplicationException(string.Format(SR.CommonPackageLoadFailed, this.ProductFullName));
            }
        }

        protected virtual void RegisterServices()
        {
            this.WriteTraceLine("Proffering and registering " + this.ProviderName + " package services...");
            // Only the module's own type is offered; ServiceCreator answers for exactly that type.
            this.RegisterService(this.Module.GetType());
        }

        private void RegisterLibraryManager()
        {
            this.WriteTraceLine("Registering '" + this.ProviderName + "ProjectFactory'...");
            // Registers the project factory, when a subclass supplies one, before the object
            // library manager.
            IVsProjectFactory projectFactory = this.CreateProjectFactory();
            if (projectFactory != null)
            {
                base.RegisterProjectFactory(projectFactory);
            }
            this.WriteTraceLine("Registering object library manager...");
            VsLibraryManager manager2 = new VsLibraryManager();
            Guid libManGuid = manager2.LibManGuid;
            VsObjectManager service = base.GetService(typeof(SVsObjectManager)) as VsObjectManager;
            // The cookie is kept so that UnregisterLibraryManager can undo this registration.
            service.RegisterLibMgr(ref libManGuid, manager2, out this._libCookie);
        }

        protected void RegisterService(Type serviceType)
        {
            ((IServiceContainer)this).AddService(serviceType, new ServiceCreatorCallback(this.ServiceCreator), true);
        }

        protected virtual void SetupUI()
        {
            this.WriteTraceLine("Setup UI...");
            this.Module.SetupUI();
            VsUICommands.SetupUI();
        }

        private void UnregisterLibraryManager()
        {
            // Checking for zero and then resetting it makes repeated calls harmless.
            if (this._libCookie != 0)
            {
                VsObjectManager service = base.GetService(typeof(SVsObjectManager)) as VsObjectManager;
                service.UnregisterLibMgr(this._libCookie);
                this._libCookie = 0;
            }
        }

        /// <summary>
        /// Any exception from Tracer is swallowed, so logging can never break the caller.
        /// </summary>
        protected void WriteErrorToLog(Exception ex)
        {
            try
            {
                Tracer.WriteException(ex);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any exception from Tracer is swallowed, like in WriteErrorToLog.
        /// </summary>
        protected void WriteTraceLine(string text)
        {
            try
            {
                Tracer.WriteLine(text);
            }
            catch
            {
            }
        }

        /// <summary>
        /// By default every command is unavailable once a load error exists; subclasses can allow
        /// chosen commands.
        /// </summary>
        protected virtual bool IsCommandAvailableWhenLoadFailed(Guid guidCmdGroup, int cmdId)
        {
            return false;
        }

        /// <summary>
        /// The splash bitmap uses the same resource id as the about-box icon.
        /// </summary>
        public int IdBmpSplash(out uint pIdBmp)
        {
            return this.IdIcoLogoForAboutbox(out pIdBmp);
        }

        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            pIdIco = 400;
            return 0;
        }

        public int OfficialName(out string pbstrName)
        {
            pbstrName = this.ProductFullName;
            return 0;
        }

        public int ProductDetails(out string pbstrProductDetails)
        {
            pbstrProductDetails = this.ProductFullName;
            pbstrProductDetails = pbstrProductDetails + Environment.NewLine + SR.Copyright;
            try
            {
                pbstrProductDetails = pbstrProductDetails + this.GetProductInfo(0);
            }
            catch (Exception exception)
            {
                this.WriteErrorToLog(exception);
            }
            pbstrProductDetails = pbstrProductDetails + Environment.NewLine + SR.WebLabel + this.ProductHomePage;
            pbstrProductDetails = pbstrProductDetails + Environment.NewLine + SR.eMailLabel + this.ProductEmail;
            try
            {
                pbstrProductDetails = pbstrProductDetails + this.GetProductInfo(1);
            }
            catch (Exception exception2)
            {
                this.WriteErrorToLog(exception2);
            }
            return 0;
        }

        /// <summary>
        /// Type 0 gives the trial line formatted with the days left and the trial period. Type 1
        /// gives the order name from a ProductInfo object created by the module, and any other
        /// value gives an empty string.
        /// </summary>
        private string GetProductInfo(int type)
        {
            if (type == 0)
            {
                return (Environment.NewLine + string.Format(SR.TrialVersion + TrialForm.TrialDaysLeftText, TrialForm.DaysLeft, TrialForm.TrialPeriod));
            }
            if (1 == type)
            {
                ProductInfo info = (ProductInfo) this.Module.CreateObject("ProductInfo");
                return (Environment.NewLine + SR.OrderLabel + info.OrderName);
            }
            return string.Empty;
        }

        /// <summary>
        /// Major and minor version of the executing assembly, e.g. "3.1".
        /// </summary>
        public int ProductID(out string pbstrPID)
        {
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            pbstrPID = version.Major + "." + version.Minor;
            return 0;
        }

        public int QueryStatus(ref Guid guidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            // Only the first command's id is checked against IsCommandAvailableWhenLoadFailed, so
            // it decides for the whole batch.
            if ((this._loadError != null) && (this._loadErrorFatal || !this.IsCommandAvailableWhenLoadFailed(guidCmdGroup, (int) prgCmds[0].cmdID)))
            {
                // The same code is returned for a blocked command as for a missing command
                // service.
                return -2147221244;
            }
            if (ServiceManager.Commands == null)
            {
                return -2147221244;
            }
            return ((IVsCommandService)ServiceManager.Commands).QueryStatus(ref guidCmdGroup, cCmds, prgCmds, pCmdText, (ICommandTarget)null, (ICommandTarget)null);
        }

        public int Exec(ref Guid guidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if ((this._loadError != null) && (this._loadErrorFatal || !this.IsCommandAvailableWhenLoadFailed(guidCmdGroup, (int) nCmdID)))
            {
                // A call with no input or output arguments shows the load error with forceShow set
                // to true.
                if ((pvaIn == IntPtr.Zero) && (pvaOut == IntPtr.Zero))
                {
                    this.ShowLoadError(true);
                }
                return -2147221244;
            }
            if (ServiceManager.Commands == null)
            {
                return -2147221244;
            }
            return ((IVsCommandService)ServiceManager.Commands).Exec(ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, (ICommandTarget)null, (ICommandTarget)null);
        }

        /// <summary>
        /// Returns false only when there is no load error; within 0.4 s of the last report it
        /// returns true without showing anything. An error that can be handled offline opens the
        /// trial form, but only when forceShow is set. An ApplicationException gets a message box,
        /// and any other error goes to ServiceManager.HandleException, with a generic box if that
        /// throws. Each report past the throttle resets the timestamp.
        /// </summary>
        public bool ShowLoadError(bool forceShow)
        {
            if (this._loadError == null)
            {
                return false;
            }
            if (this.ErrorElapsedTime < 0.4)
            {
                return true;
            }
            if (this.CanOperateOffline())
            {
                if (forceShow)
                {
                    try
                    {
                        TrialForm.Show(0);
                    }
                    catch
                    {
                    }
                }
            }
            else if (this._loadError is ApplicationException)
            {
                MessageBox.Show(this._loadError.Message, this.ProductFullName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (!this.TryShowUserException(this._loadError))
            {
                MessageBox.Show("A critical error occured:" + Environment.NewLine + this._loadError.Message, this.ProductFullName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            QueryPerformanceCounter(ref this._timestamp);
            return true;
        }

        /// <summary>
        /// If the check throws, the error is treated as not handled offline, so it becomes fatal.
        /// </summary>
        private bool CanOperateOffline()
        {
            try
            {
                return this.InternalCanOperateOffline(this._loadError);
            }
            catch
            {
                return false;
            }
        }

        private void ShowUserException(Exception ex)
        {
            ServiceManager.HandleException(this, ex);
        }

        private bool InternalCanOperateOffline(Exception ex)
        {
            return (ex is OperationAbortedException);
        }

        /// <summary>
        /// Missing files and type-load failures are wrapped in an ApplicationException carrying the
        /// out-of-date message. The error is stored, marked fatal unless it can be handled offline,
        /// passed to the parent package under the module Guid, logged and shown with forceShow set
        /// to false. So an offline-capable error shows nothing at load time.
        /// </summary>
        private void ShowLoadError(Exception ex)
        {
            if ((ex is FileNotFoundException) || ((ex is TypeLoadException) || (ex is TypeInitializationException)))
            {
                ex = new ApplicationException(string.Format(SR.OutOfDateMessage, this.ProductName, this.ProductHomePage), ex);
            }
            this._loadError = ex;
            this._loadErrorFatal = !this.CanOperateOffline();
            IVsUserData parentPackage = this._vsPackage as IVsUserData;
            if (parentPackage != null)
            {
                Guid guid = this.Module.Guid;
                Guid riidKey = guid;
                parentPackage.SetData(ref riidKey, ex);
            }
            this.WriteErrorToLog(ex);
            this.ShowLoadError(false);
        }

        /// <summary>
        /// Returns false when HandleException throws, which lets ShowLoadError fall back to its own
        /// message box.
        /// </summary>
        private bool TryShowUserException(Exception ex)
        {
            try
            {
                this.ShowUserException(ex);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
