/*
 * Defines the Visual Studio package for MySQL. Attributes register its options page and four tool
 * windows, and the class overrides hooks of VsDatabasePackage to supply product strings, the
 * provider module, a project factory, UI setup and services. Services are registered by type in
 * RegisterServices and built on request in ServiceCreator, which hands back shared instances and
 * passes unknown types to the base.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Vs.Common;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools.MySql
{
	#region Options pages

	[ProvideOptionPage(typeof(MySqlOptionsPage),
		"JallaRel Developer Tools\\Databases", "MySQL", 164, 165, true)
	] 

	#endregion

	#region Tool Windows

	[ProvideToolWindow(typeof(JallaRel.DbTools.MySql.SecurityManagerPane))]
	[ProvideToolWindow(typeof(JallaRel.DbTools.MySql.ServerVariablesPane))]
	[ProvideToolWindow(typeof(JallaRel.DbTools.MySql.ServiceManagerPane))]
	[ProvideToolWindow(typeof(JallaRel.DbTools.MySql.SessionManagerPane))]

	#endregion

	[ Guid("b593d99d-094e-4bfe-be32-a52744872d82") ]
	public class DbToolsMySqlPackage : VsDatabasePackage
	{
		#region Constructor

		public DbToolsMySqlPackage() : base()
		{
		}

		#endregion

		#region Protected members

		protected override string ProviderName
		{
			get { return "MySQL"; }
		}

		protected override string ProductName
		{
			get { return "MyDeveloper Tools"; }
		}

		protected override string ProductFullName
		{
			get { return "JallaRel MyDeveloper Tools"; }
		}

		protected override string ProductHomePage
		{
			get { return "www.devtools-vendor.example/mysqldevtools"; }
		}

		protected override string ProductEmail
		{
			get { return "mysqldev@devtools-vendor.example"; }
		}

		protected override DatabaseProviderModule Module
		{
			// Returns the shared provider module rather than a new one, so every caller sees the
			// same object.
			get { return MySqlProviderModule.Instance; }
		}

		protected override IVsProjectFactory CreateProjectFactory()
		{
			return new VsMySqlProjectFactory(this);
		}

		protected override void SetupUI()
		{
			// Base UI setup runs before the MySQL command setup and command table initialization.
			base.SetupUI();
			MySqlUICommands.SetupUI();			
			VsCommandTable.InitializeTable();
		}

		protected override void RegisterServices()
		{
			// Base services are registered first; the two MySQL types added here are resolved in
			// ServiceCreator.
			base.RegisterServices();
			RegisterService(typeof(MySqlDirectSupport));
			RegisterService(typeof(MySqlDbToolsService));
		}

		protected override object ServiceCreator(IServiceContainer container, Type serviceType)
		{
			// Each registered MySQL service type maps to its singleton Instance, so repeated
			// requests return the same object.
			if (serviceType == typeof(MySqlDirectSupport))
				return MySqlDirectSupport.Instance;
			else
			if (serviceType == typeof(MySqlDbToolsService))
				return MySqlDbToolsService.Instance;
			else
				return base.ServiceCreator(container, serviceType);
		}

		protected override bool IsCommandAvailableWhenLoadFailed(Guid guidCmdGroup, int cmdId)
		{
			// Commands from any other command group are never available after a failed load; in
			// this group only three IDs are.
			if (guidCmdGroup != GuidList.guidDbToolsMySqlCmdSet)
				return false;

			return (cmdId == 257 ||
					cmdId == 258 ||
					cmdId == 256);
		}

		#endregion
	}
}
