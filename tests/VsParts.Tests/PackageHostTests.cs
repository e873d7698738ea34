using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Moq;
using Xunit;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VsParts.Tests
{
    /// <summary>
    /// Visual Studio's part, played by Moq: the site answers each service the packages ask for with a plain mock of
    /// its interface, and sites them as the IDE does (IVsPackage.SetSite, which runs Initialize).
    /// </summary>
    public class PackageHostTests
    {
        internal sealed class Site : IServiceProvider
        {
            public readonly Dictionary<Guid, object> Services = new Dictionary<Guid, object>();

            public void Add<TService, TInterface>(Mock<TInterface> mock) where TInterface : class
            {
                Services[typeof(TService).GUID] = mock.Object;
            }

            public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
            {
                object service;
                if (guidService == typeof(IServiceProvider).GUID)
                    service = this;
                else if (!Services.TryGetValue(guidService, out service))
                {
                    ppvObject = IntPtr.Zero;
                    return VSConstants.E_NOINTERFACE;
                }
                ppvObject = Marshal.GetIUnknownForObject(service);
                return VSConstants.S_OK;
            }
        }

        internal static Mock<T> Plain<T>() where T : class
        {
            return new Mock<T> { DefaultValue = DefaultValue.Mock };
        }

        internal static Site HostSite()
        {
            var site = new Site();
            var cmdLine = Plain<IVsAppCommandLine>();
            int inSetup = 0;
            string value = null;
            cmdLine.Setup(c => c.GetOption("setup", out inSetup, out value)).Returns(VSConstants.S_OK);
            site.Add<SVsAppCommandLine, IVsAppCommandLine>(cmdLine);
            var uiShell = Plain<IVsUIShell>();
            IEnumWindowFrames frames = Plain<IEnumWindowFrames>().Object;
            uiShell.Setup(u => u.GetToolWindowEnum(out frames)).Returns(VSConstants.S_OK);
            site.Add<SVsUIShell, IVsUIShell>(uiShell);
            site.Add<SVsShell, IVsShell>(Plain<IVsShell>());
            site.Add<SVsActivityLog, IVsActivityLog>(Plain<IVsActivityLog>());
            site.Add<SVsFileChangeEx, IVsFileChangeEx>(Plain<IVsFileChangeEx>());
            site.Add<SVsShellMonitorSelection, IVsMonitorSelection>(Plain<IVsMonitorSelection>());
            site.Add<SVsStatusbar, IVsStatusbar>(Plain<IVsStatusbar>());
            site.Add<SVsSolution, IVsSolution>(Plain<IVsSolution>());
            site.Add<SVsUIShellOpenDocument, IVsUIShellOpenDocument>(Plain<IVsUIShellOpenDocument>());
            var output = Plain<IVsOutputWindow>();
            IVsOutputWindowPane pane = Plain<IVsOutputWindowPane>().Object;
            output.Setup(o => o.GetPane(ref It.Ref<Guid>.IsAny, out pane)).Returns(VSConstants.S_OK);
            site.Add<SVsOutputWindow, IVsOutputWindow>(output);
            site.Add<SVsShellDebugger, IVsDebugger>(Plain<IVsDebugger>());
            site.Add<SVsRegisterPriorityCommandTarget, IVsRegisterPriorityCommandTarget>(Plain<IVsRegisterPriorityCommandTarget>());
            site.Add<SVsRegisterEditors, IVsRegisterEditors>(Plain<IVsRegisterEditors>());
            site.Add<SProfferService, IProfferService>(Plain<IProfferService>());
            site.Add<SUIHostLocale, IUIHostLocale>(Plain<IUIHostLocale>());
            site.Add<SOleComponentManager, IOleComponentManager>(Plain<IOleComponentManager>());
            return site;
        }

        internal static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>The children of a node as the explorer gets them: loaded in the background, handed over on the UI thread.</summary>
        internal static INode[] Children(IHierarchy tree, INode node)
        {
            IList children = null;
            for (DateTime end = DateTime.Now.AddSeconds(20); children == null && DateTime.Now < end; )
            {
                try { children = tree.GetChildren(node); }
                catch (InvalidOperationException) { }
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.NotNull(children);
            return children.Cast<INode>().ToArray();
        }

        /// <summary>
        /// The common package sited as Visual Studio does (VsHost): Initialize completes with the Database Explorer's
        /// connection service. The MySQL provider is listed as its registry entry lists it, its factory answered by
        /// the host under the provider's id (the module as the tests start it, behind its trial check); a MariaDB
        /// connection added to the explorer lists its tables.
        /// </summary>
        [Fact]
        public void PackagesInitializeInTheHost()
        {
            var package = VsHost.Package;
            var ide = VsHost.Ide;
            int hr = VsHost.SiteResult;

            Assert.Equal(VSConstants.S_OK, hr);
            Assert.Same(package, DbToolsPackage.Instance);
            Assert.Equal(ide.Handle, ServiceManager.MainWindow.Handle);
            Assert.IsType<ConnectionManager>(ServiceManager.Connections);

            Guid mySql = VsHost.MySql;
            VsHost.ListMySql();
            IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[mySql].CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
            support.ExecuteNonQuery("DROP TABLE IF EXISTS vs_explorer_listed; CREATE TABLE vs_explorer_listed (id INT)");
            IDataConnection connection = ServiceManager.Connections.AddConnection(support);
            try
            {
                Assert.Contains((INode)connection, Children((IHierarchy)ServiceManager.Connections, null));
                IHierarchy tree = ((INode)connection).GetNestedHierarchy();
                INode[] folders = Children(tree, null);
                Assert.Contains("vs_explorer_listed", Children(tree, folders.Single(f => f.Text == "Tables")).Select(n => n.Text));
            }
            finally
            {
                ServiceManager.Connections.RemoveConnection(connection);
                support.ExecuteNonQuery("DROP TABLE IF EXISTS vs_explorer_listed");
            }

            // The MySQL package: the host loads the common package for it, its provider's module is registered as
            // the provider's registry entry registers it; its load ends at the module's trial check (the trial window,
            // closed with its own button), and the common package is told of the load error.
            ((ModuleManager)ServiceManager.Modules).RegisterModule(new ModuleInfo { Id = mySql, Name = "MySQL", CommandGroup = "MySQLDatabase" }, null);
            // Visual Studio hands every package the same services (a site of its own would leave the window service
            // asking another shell for the windows the later tests open).
            var mySqlSite = VsHost.Site;
            IVsPackage common = package;
            Mock.Get((IVsShell)mySqlSite.Services[typeof(SVsShell).GUID]).Setup(v => v.LoadPackage(ref It.Ref<Guid>.IsAny, out common)).Returns(VSConstants.S_OK);
            mySqlSite.Add<SVsRegisterProjectTypes, IVsRegisterProjectTypes>(Plain<IVsRegisterProjectTypes>());
            mySqlSite.Add<SVsObjectManager, IVsObjectManager>(Plain<IVsObjectManager>());
            bool trialShown = false;
            var closer = new Timer { Interval = 200 };
            closer.Tick += delegate
            {
                Form trial = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "TrialForm");
                if (trial != null)
                {
                    closer.Stop();
                    trialShown = true;
                    ((Button)trial.GetType().GetField("btClose", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trial)).PerformClick();
                }
            };
            closer.Start();
            hr = ((IVsPackage)new DbToolsMySqlPackage()).SetSite(mySqlSite);
            closer.Dispose();

            Assert.Equal(VSConstants.S_OK, hr);
            Assert.True(trialShown);
            Assert.Throws<OperationAbortedException>(() => ServiceManager.Providers[mySql].CreateObject("DataConnectionSupport"));
        }
    }
}
