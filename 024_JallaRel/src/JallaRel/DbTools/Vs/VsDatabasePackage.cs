/*
 * Base Visual Studio package for a database provider: derived packages supply the product strings
 * and a DatabaseProviderModule. Unless the IDE was started with the setup option, Initialize runs
 * a fixed load sequence: companion package, services, project factory and library manager, UI,
 * module registration, attach, publish. Any exception from it is recorded by OnError, after which
 * QueryStatus and Exec disable commands, the project factory refuses to create projects, and
 * ShowLoadError displays the failure at most once per 0.4 seconds. The package also answers
 * About-box queries and forwards commands to ServiceManager.Commands once that exists.
 */
using System;
using System.ComponentModel.Design;
using System.Resources;
using Microsoft.Win32;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

using VsCommands = Microsoft.VisualStudio.VSConstants.VSStd97CmdID;
using VsMenus = Microsoft.VisualStudio.Shell.VsMenus;
using System.Runtime.InteropServices;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.Vs
{
    /// <summary>
    /// Every member under Abstracts throws NotImplementedException, so a derived package must
    /// override those its load path and About box read.
    /// </summary>
    public class VsDatabasePackage : Package, IVsDatabasePackage, IVsInstalledProduct, IOleCommandTarget
    {
        #region Abstracts
        protected virtual string ProviderName
        {
            get{ throw new NotImplementedException();}
        }

        protected virtual string ProductName
        {
            get{ throw new NotImplementedException();}
        }

        protected virtual string ProductFullName
        {
            get{ throw new NotImplementedException();}
        }

        protected virtual string ProductHomePage
        {
            get{ throw new NotImplementedException();}
        }

        protected virtual string ProductSupport
        {
            get{ throw new NotImplementedException();}
        }

        protected virtual DatabaseProviderModule Module
        {
            get { throw new NotImplementedException(); }
        }
        #endregion

        #region Initialization
        protected override void Initialize()
        {
            // Under the setup option the method returns before base.Initialize, so nothing is
            // registered.
            if (IsSetup)
            {
                return;
            }

            base.Initialize();

            try
            {
                // Exceptions are recorded instead of propagated, so the package stays loaded in a
                // failed state that the command handlers check.
                OnInitialize();
            }
            catch (Exception ex)
            {
                OnError(ex); 
            }
        }

        private void OnInitialize()
        {
            // Set first because the static LoadPackageString reads this resource GUID, and it
            // stays Guid.Empty until a package has initialized. The static field is shared, so the
            // last initialized package's GUID wins.
            bResourceGuid = this.GetType().GUID;

            CreateVsShellService();

            WriteTraceLine("Initializing " + ProviderName + " package...");

            RegisterServices();

            SetupProjectFactory();

            SetupUI();

            // The module is registered with ServiceManager before Attach and PublishServices run;
            // an exception at any step skips every later one.
            RaiseModuleLoaded();

            AttachModule();

            PublishModuleServices();

            CompleteLoad();
        }

        private bool IsSetup
        {
            get
            {
                int iAppli = 0;
                string pszAppliArg = null;

                IVsAppCommandLine appCmdLineArg = (IVsAppCommandLine)GetService(typeof(SVsAppCommandLine));

                // iAppli is nonzero when the command line carries the setup option.
                appCmdLineArg.GetOption("setup", out iAppli, out pszAppliArg);

                return iAppli != 0;
            }
        }

        private void CreateVsShellService()
        {
            if (m_privatePackage == null)
            {
                IVsShell shell = GetService(typeof(SVsShell)) as IVsShell;

                Guid cS = CommandGuids.ServiceGuid;
                // m_privatePackage is also used by RaiseModuleLoaded and RaiseModuleLoadError. If
                // the shell returns none, the ApplicationException below reaches OnError and is
                // shown in a message box.
                shell.LoadPackage(ref cS, out m_privatePackage);
            }

            if (m_privatePackage == null)
            {
                throw new ApplicationException(string.Format(ResourceStrings2.PackageProductNotFound(), ProductFullName));
            }
        }

        protected virtual void RegisterServices()
        {
            WriteTraceLine("Proffering and registering " + ProviderName + " package services...");

            RegisterService(Module.GetType());
        }

        protected void RegisterService(Type serviceType)
        {
            ((IServiceContainer)(this)).AddService(serviceType, ServiceCreator, true);
        }

        protected virtual object ServiceCreator(IServiceContainer container, Type serviceType)
        {
            // Only the module's exact runtime type is served; any other type yields null unless an
            // override handles it.
            if (serviceType == Module.GetType())
            {
                return Module;
            }

            return null;
        }

        /// <summary>
        /// This virtual method must be overriden to supply a project factory
        /// </summary>
        protected virtual IVsProjectFactory CreateProjectFactory()
        {
            return null;
        }

        private void SetupProjectFactory()
        {
            WriteTraceLine("Registering '" + ProviderName + "ProjectFactory'...");

            IVsProjectFactory projectFactory = CreateProjectFactory();

            // A factory is optional, but the library manager is always registered. Its cookie is
            // kept so Dispose can unregister it.
            if (projectFactory != null)
            {
                RegisterProjectFactory(projectFactory);
            }

            WriteTraceLine("Registering object library manager...");

            VsLibraryManager mgr = new VsLibraryManager();
            Guid libId = mgr.GetLibraryGuid();

            IVSObjectManager iVsObjectManager = GetService(typeof(SVsObjectManager)) as IVSObjectManager;

            iVsObjectManager.RegisterLibMgr(ref libId, mgr, out m_dwLibRefCookie);

        }

        private void UnRegisterLibraryManager()
        {
            // A zero cookie means nothing is registered. It is reset afterwards so a second call
            // does nothing.
            if (m_dwLibRefCookie != 0)
            {
                IVSObjectManager iVsObjectManager = GetService(typeof(SVsObjectManager)) as IVSObjectManager;

                iVsObjectManager.UnregisterLibMgr(m_dwLibRefCookie);

                m_dwLibRefCookie = 0;
            }
        }


        #endregion

        #region UI Setup
        protected virtual void SetupUI()
        {
            WriteTraceLine("Setup UI...");
            Module.SetupUI();

            AnyPackageProjectNode.AddThreadTerminateHandler();
        }
        #endregion

        #region Services
        private void AttachModule()
        {
            DatabaseProviderModule module = Module;
            module.Attach();
        }

        private void PublishModuleServices()
        {
            DatabaseProviderModule module = Module;
            module.PublishServices();
        }
        #endregion

        #region Moudle messaging
        private void RaiseModuleLoaded()
        {
            // An entry with the same module id is replaced.
            ServiceManager.Modules[Module.Info.Id] = Module;

            IVsUserData userData = m_privatePackage as IVsUserData;
            if (userData != null)
            {
                Guid guid = Module.Guid;

                // Both the module and the package are passed under the module's GUID, and only if
                // the companion package implements IVsUserData.
                userData.SetData(ref guid, Module);
                userData.SetData(ref guid, this);
            }
        }
        #endregion

        #region Initialization Completion
        private void CompleteLoad()
        {            
            WriteTraceLine(this.ProviderName + " package loaded successfully.");
        }
        #endregion
        
        #region Misc
        private void RaiseModuleLoadError(Exception ex)
        {
            IVsUserData userData = m_privatePackage as IVsUserData;
            if (userData != null)
            {
                Guid guid = Module.Guid;
                // The load exception goes to the companion package under the same module GUID used
                // for the module itself.
                userData.SetData(ref guid, ex);
            }
        }

        /// <summary>
        /// The counter and frequency drive ErrorElapsedTime and the time stamp recorded by
        /// ShowLoadError.
        /// </summary>
        [DllImport("kernel32.dll")] 
            private static extern short QueryPerformanceCounter(ref long x); 
        [DllImport("kernel32.dll")] 
            private static extern short QueryPerformanceFrequency(ref long x);


        /// <summary>
        /// Static so the project factories can read strings without a package instance. If the
        /// shell service is unavailable, String.Empty is returned.
        /// </summary>
        internal static string LoadPackageString(int resId)
        {
            string resourceValue = String.Empty;
            IVsShell shell = Package.GetGlobalService(typeof(SVsShell)) as IVsShell;
            if (shell != null)
            {
                shell.LoadPackageString(
                    ref bResourceGuid,
                    (uint)resId,
                    out resourceValue);
            }

            return resourceValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Dispose must not throw, so unregistration failures are only traced.
                    UnRegisterLibraryManager();
                }
                catch (Exception ex)
                {
                    WriteErrorToLog(ex);
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Error handling

        private void OnError(Exception ex)
        {
            // Missing-assembly and type-load failures become an ApplicationException with the
            // product-not-installed message, which ShowLoadError displays directly.
            if (ex is System.IO.FileNotFoundException || ex is TypeLoadException || ex is TypeInitializationException)
            {
                ex = new ApplicationException(string.Format(ResourceStrings2.ProductNotInstalled(), ProductName, ProductHomePage), ex);
            }

            mLastLoadError = ex;
            // HandleUserException is true only for OperationAbortedException, so mUserError is
            // false only then; for every other error all commands are disabled.
            mUserError = !HandleUserException(ex);

            RaiseModuleLoadError(ex);

            WriteErrorToLog(ex);

            ShowLoadError(false);
        }

        /// <summary>
        /// Seconds since the last displayed error, or MaxValue if none was shown. Example: a
        /// counter difference of 2,000,000 at a frequency of 10,000,000 gives 0.2 s.
        /// </summary>
        private double ErrorElapsedTime
        {
            get
            {
                if (mLastErrorTime == 0)
                {
                    return double.MaxValue;
                }

                long liCounter = 0; long liFrequency = 0;

                QueryPerformanceCounter(ref liCounter);
                QueryPerformanceFrequency(ref liFrequency);

                return ((double)(liCounter - mLastErrorTime)) / liFrequency;
            }
        }

        /// <summary>
        /// Returns true whenever a load error is recorded, even if display is suppressed, and false
        /// otherwise; the project factory treats true as a refusal.
        /// </summary>
        public bool ShowLoadError(bool forceShow)
        {
            if (mLastLoadError == null)
            {
                return false;
            }

            // Repeated calls within 0.4 s skip the dialog but still report the error.
            if (ErrorElapsedTime < 0.4)
            {
                return true;
            }

            if (HandleUserException(mLastLoadError))
            {
                // For an OperationAbortedException nothing is shown unless forced. Even then any
                // failure of the trial form is ignored.
                if (forceShow)
                {
                    try
                    {
                        TrialForm.ShowIfDaysBelow(0);
                    }
                    catch
                    { }
                }
            }
            else
            {
                if (mLastLoadError is ApplicationException)
                {
                    System.Windows.Forms.MessageBox.Show(mLastLoadError.Message,
                        ProductFullName,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);
                }
                else if(!ShowUserException(mLastLoadError))
                {
                    System.Windows.Forms.MessageBox.Show("A critical error occured:" + Environment.NewLine + mLastLoadError.Message, 
                        ProductFullName, 
                        System.Windows.Forms.MessageBoxButtons.OK, 
                        System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

            // The counter is stamped after any display so the 0.4 s window starts from now.
            QueryPerformanceCounter(ref mLastErrorTime);

            return true;
        }

        protected void WriteErrorToLog(Exception ex)
        {
            // Trace failures are swallowed so logging never throws out of error handling or
            // Dispose.
            try
            {
                OnWriteErrorToLog(ex);
            }
            catch { }
        }

        private void OnWriteErrorToLog(Exception ex)
        {
            Tracer.WriteException(ex);
        }

        protected void WriteTraceLine(string text)
        {
            try
            {
                OnWriteTraceLine(text);
            }
            catch { }
        }

        private void OnWriteTraceLine(string text)
        {
            Tracer.WriteLine(text);
        }

        /// <summary>
        /// Returns false only when handing the exception to ServiceManager throws.
        /// </summary>
        private bool ShowUserException(Exception ex)
        {
            try
            {
                OnShowUserException(ex);
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        private void OnShowUserException(Exception ex)
        {
            ServiceManager.HandleException(this, ex);
        }

        private bool HandleUserException(Exception ex)
        {
            try
            {
                return OnHandleUserException(ex);
            }
            catch
            {
                return false;
            }
        }

        private bool OnHandleUserException(Exception ex)
        {
            // OperationAbortedException is the only exception counted as already handled.
            if (ex is OperationAbortedException)
                return true;

            return false;
        }
        #endregion

        #region Services Supplies
        #region Commands

        /// <summary>
        /// A virtual method allowing the derived classes to handle a few gracefully processed 
        /// commands even after the package has suffered an initialization failure.
        /// </summary>
        protected virtual bool IsCommandAvailableWhenLoadFailed(Guid guidCmdGroup, int cmdId)
        {
            return false;
        }
        #endregion
        #region IVsInstalledProduct Members

        public int IdBmpSplash(out uint pIdBmp)
        {
            // The splash bitmap reuses the About-box icon id.
            return IdIcoLogoForAboutbox(out pIdBmp);
        }

        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            pIdIco = 400;
            return VSConstants.S_OK;
        }

        public int OfficialName(out string pbstrName)
        {
            pbstrName = this.ProductFullName;
            return VSConstants.S_OK;
        }

        public int ProductDetails(out string pbstrProductDetails)
        {
            pbstrProductDetails = ProductFullName;
  
            pbstrProductDetails += Environment.NewLine + ResourceStrings2.ThankYouForUsingTheToolset();

            // Each version line has its own try, so a failure omits only that line while the rest
            // of the details still build.
            try
            {
                pbstrProductDetails += GetVersionString(0);
            }
            catch (Exception ex)
            {
                WriteErrorToLog(ex);
            }

            pbstrProductDetails += Environment.NewLine + ResourceStrings2.MoreInformation() + this.ProductHomePage;
            pbstrProductDetails += Environment.NewLine + ResourceStrings2.TechSupport() + this.ProductSupport;

            try
            {
                pbstrProductDetails += GetVersionString(1);
            }
            catch (Exception ex)
            {
                WriteErrorToLog(ex);
            }

            return VSConstants.S_OK;
        }

        private string GetVersionString(int idx)
        {
            // idx 0 gives the trial days line and idx 1 the registered name from the module's
            // ProductInfo; any other idx yields an empty string.
            if (idx == 0)
            {
                return Environment.NewLine + String.Format(ResourceStrings2.VersionComment() + TrialForm.DaysLeftFormat, TrialForm.DaysLeft, TrialForm.TrialDays);
            }
            else if (1 == idx)
            {
                DbTools.ProductInfo li = (DbTools.ProductInfo)Module.CreateObject("ProductInfo");
                return Environment.NewLine + ResourceStrings2.RegisteredTo() + li.OrderName;
            }

            return string.Empty;
        }

        public int ProductID(out string pbstrPID)
        {
            Version asmVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            pbstrPID = asmVer.Major + "." + asmVer.Minor;
            return VSConstants.S_OK;
        }
        #endregion

        #region IOleCommandTarget Members        
        public int QueryStatus(ref Guid guidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            if (mLastLoadError != null)
            {
                // package failed to load so just silently disable all the requests
                //
                if (mUserError || !IsCommandAvailableWhenLoadFailed(guidCmdGroup, (int)prgCmds[0].cmdID))
                    return OLECMDERR_E_UNKNOWNGROUP;
            }

            // if dispatcher is not ready, just silently disable the commands
            //
            if (ServiceManager.Commands == null)
                return OLECMDERR_E_UNKNOWNGROUP;

            // Both trailing nulls are passed as shown to the command service.
            return ((IVsCommandService)ServiceManager.Commands).QueryStatus(ref guidCmdGroup, cCmds, prgCmds, pCmdText, null, null);
        }

        public int Exec(ref Guid guidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (mLastLoadError != null)
            {
                // package failed to load so just silently disable all the requests
                //
                if (mUserError || !IsCommandAvailableWhenLoadFailed(guidCmdGroup, (int)nCmdID))
                {
                    // A call with neither input nor output arguments also forces the load error to
                    // be displayed.
                    if (pvaIn == IntPtr.Zero && pvaOut == IntPtr.Zero)
                    {                    
                        ShowLoadError(true);
                    }

                    return OLECMDERR_E_UNKNOWNGROUP;
                }
            }

            // if dispatcher is not ready, just silently disable the commands
            //
            if (ServiceManager.Commands == null)
                return OLECMDERR_E_UNKNOWNGROUP;

            return ((IVsCommandService)ServiceManager.Commands).Exec(ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, null, null);
        }
        #endregion
        #endregion

        #region Private Date Members
        /// <summary>
        /// HRESULT returned to the shell to mark commands as not handled.
        /// </summary>
        private const int OLECMDERR_E_UNKNOWNGROUP = unchecked((int)0x80040104);

        private static Guid bResourceGuid = Guid.Empty;

        private IVsPackage m_privatePackage;
        private Exception mLastLoadError;
        /// <summary>
        /// Performance-counter value when an error was last displayed; 0 means never.
        /// </summary>
        private long mLastErrorTime;
        private bool mUserError;
        private uint m_dwLibRefCookie;
        #endregion
    }
}
