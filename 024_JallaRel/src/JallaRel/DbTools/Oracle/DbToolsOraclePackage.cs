/*
 * Registers a database tools package with the Visual Studio shell. The attributes declare three
 * options pages and three tool windows, and the overrides give the shared VsDatabasePackage base
 * its provider name, product strings, provider module and project factory. Two extra services are
 * registered after the base ones and are answered in ServiceCreator; every other service type
 * falls back to the base.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.Oracle
{
	[ProvideOptionPage(typeof (ToolsOptionsPage), "Devart Developer Tools\\Generate DDL", "Oracle", -1, 160, true)]
	[ProvideOptionPage(typeof (GeneralOptionsPage), "Devart Developer Tools\\Database Explorer", "Oracle", -1, 160, true)]
	[ProvideOptionPage(typeof (SqlOptionsPage), "Devart Developer Tools\\Databases", "Oracle", -1, 160, true)]
	[ProvideToolWindow(typeof (SessionManagerPane))]
	[ProvideToolWindow(typeof (SecurityManagerPane))]
	[ProvideToolWindow(typeof (EventMonitorPane))]
	[PackageRegistration(UseManagedResourcesOnly = true)]
	[Guid("7FA1F9F2-9CC3-48eb-90CE-E3A7CA71B18D")]
	public sealed class DbToolsOraclePackage : VsDatabasePackage
	{
		protected override string ProviderName
		{
			get { return "Oracle"; }
		}

		protected override string ProductName
		{
			get { return "OraDeveloper Tools"; }
		}

		protected override string ProductFullName
		{
			get { return "Devart OraDeveloper Tools"; }
		}

		protected override string ProductHomePage
		{
			get { return "www.vendor.example/oracle/tools"; }
		}

		protected override string ProductSupport
		{
			get { return "www.vendor.example/oracle/tools/support.html"; }
		}

		protected override DatabaseProviderModule Module
		{
			get { return OracleProviderModule.Instance; }
		}

		protected override IVsProjectFactory CreateProjectFactory()
		{
			return new VsOraProjectFactory(this);
		}

		protected override void SetupUI()
		{
			// The extra UI setup and command registration run only after the base setup has
			// returned.
			base.SetupUI();
			UiBootstrapper.a();
			CommandRegistrar.RegisterCommands();
		}

		protected override void RegisterServices()
		{
			base.RegisterServices();
			RegisterService(typeof (OracleDirectProvider));
			RegisterService(typeof (OracleDbToolsService));
		}

		/// <summary>
		/// Maps the two types registered in RegisterServices to OracleDirectProvider.GetInstance()
		/// and OracleDbToolsService.Instance; any other type goes to the base creator.
		/// </summary>
		protected override object ServiceCreator(IServiceContainer container, Type serviceType)
		{
			if (serviceType == typeof (OracleDirectProvider)) {
				return OracleDirectProvider.GetInstance();
			}
			if (serviceType == typeof (OracleDbToolsService)) {
				return OracleDbToolsService.Instance;
			}
			return base.ServiceCreator(container, serviceType);
		}

		/// <summary>
		/// When the package failed to load, only commands 256, 257 and 258 in
		/// CommandGuids.CommandSetGuid stay available; any other group or id returns false.
		/// </summary>
		protected override bool IsCommandAvailableWhenLoadFailed(Guid guidCmdGroup, int cmdId)
		{
			if (guidCmdGroup != CommandGuids.CommandSetGuid) {
				return false;
			}
			return cmdId == 257 || cmdId == 258 || cmdId == 256;
		}
	}
}
