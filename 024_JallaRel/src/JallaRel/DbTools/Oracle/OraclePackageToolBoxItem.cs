/*
 * Toolbox item that creates a package component for a dragged Oracle package when it is dropped on
 * a designer. It builds a connection through the provider's ADO.NET support and creates the
 * component only when that support is OraDirectSupport. The component and its connection are then
 * added to the designer host.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using JallaRel.DbTools.Bds;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Oracle
{
	internal class OraclePackageToolBoxItem : IDbToolBoxItem
	{
		private DbObject packageObject;

		public OraclePackageToolBoxItem(IDataConnectionSupport dataConnectionSupport, DbObject draggingObject) 
			: base(dataConnectionSupport)
		{
			packageObject = draggingObject;
		}

		protected override IComponent[] CreateComponentsCore(IDesignerHost host)
		{
			try
			{
				string connStr;
				IDataConnection connection = dataConnectionSupport.DataConnection;
				// The real connection string is used only when the password is saved; otherwise
				// the display string is used.
				if (connection.SavePassword)
					connStr = connection.ConnectionSupport.ConnectionString;
				else
					connStr = connection.DisplayConnectionString;

				AdoNetProviderSupport adoNetProviderSupport =
					(AdoNetProviderSupport)
					this.dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
				System.Data.IDbConnection conn =
					adoNetProviderSupport.CreateConnection(connStr);
				if (conn != null && adoNetProviderSupport is OraDirectSupport)
					obj =
						((OraDirectSupport) adoNetProviderSupport).CreatePackage(conn, packageObject.Name);
			}
			catch (Exception e)
			{
				// Errors are traced and shown, and control then falls through to the checks below.
				Utils.Tracer.WriteException(e);
				ServiceManager.Messages.ShowError(null, e);
			}

			// The component is added to the host only after AddReference succeeds; otherwise an
			// empty array is returned.
			if (obj != null && AddReference())
			{
				AddConnectionOnForm(host, obj);

				host.Container.Add((IComponent) obj);
				return new IComponent[] {(IComponent) obj};
			}

			return new IComponent[0];
		}
	}
}
