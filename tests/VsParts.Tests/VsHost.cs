using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio.Shell.Interop;
using static VsParts.Tests.PackageHostTests;

namespace VsParts.Tests
{
    /// <summary>
    /// The common package sited once a process in the Moq host (PackageHostTests.HostSite), as Visual Studio sites it
    /// once: its command handlers are kept per process (CommandTargetHelper.Default), so a second package's siting would
    /// register them again. The tests that need the package share it.
    /// </summary>
    static class VsHost
    {
        public static readonly Site Site = HostSite();
        public static readonly DbToolsPackage Package = new DbToolsPackage();
        /// <summary>The IDE's main window, which the package finds among the process's top-level windows.</summary>
        public static readonly Form Ide = new Form();
        public static readonly int SiteResult;
        public static readonly Guid MySql = MySqlProviderModule.Instance.Guid;

        static VsHost()
        {
            Ide.Show();
            SiteResult = ((IVsPackage)Package).SetSite(Site);
            Site.Services[MySql] = MySqlProviderModule.Instance;
        }

        /// <summary>
        /// Lists the MySQL provider as its registry entry lists it, its factory answered by the host under the provider's
        /// id (the module as the tests start it, behind its trial check); a listing a test has left is replaced.
        /// </summary>
        public static void ListMySql()
        {
            IList providers = (DatabaseProviderService)ServiceManager.Providers;
            foreach (IDatabaseProvider provider in providers.Cast<IDatabaseProvider>().Where(p => p.Guid == MySql).ToArray())
                providers.Remove(provider);
            ((DatabaseProviderService)providers).Add(new VsDatabaseProvider(Package, MySql, MySql) { DisplayName = "MySQL" });
        }
    }
}
