/*
 * Toolbox item that, when dropped on a form designer, creates a provider command set up to call a
 * stored procedure by its full name. It opens a connection, derives the parameters through the
 * provider's CommandBuilder found by reflection, then closes the connection and resets its
 * connection string for storing in the form. Failures are traced and shown but do not abort the
 * drop.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class ProcedureToolboxItem : IDbToolBoxItem
	{
		/// <summary>
		/// The procedure or function whose full name becomes the command text.
		/// </summary>
		private DbObject draggingObject;

		public ProcedureToolboxItem(IDataConnectionSupport dataConnectionSupport, DbObject draggingObject)
			: base(dataConnectionSupport)
		{
			this.draggingObject = draggingObject;
		}

		protected override IComponent[] CreateComponentsCore(IDesignerHost host)
		{
			try
			{
				AdoNetProviderSupport adoNetProviderSupport = (AdoNetProviderSupport)dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
				IDataConnection dataConnection = dataConnectionSupport.DataConnection;
				// The provider support builds a fresh connection from the connection string; a
				// null result skips command creation.
				IDbConnection connection = adoNetProviderSupport.CreateConnection(dataConnectionSupport.ConnectionString);
				if (connection != null)
				{
					IDbCommand command = connection.CreateCommand();
					command.CommandText = draggingObject.FullName;
					command.CommandType = CommandType.StoredProcedure;
					
					try
					{
						command.Connection.Open();
						// The builder type is looked up by name in the command's own assembly, as
						// the provider's namespace prefix plus "CommandBuilder".
						Type commandBuilderType = command.GetType().Assembly.GetType(adoNetProviderSupport.NamespascePrefix + "CommandBuilder");
						// DeriveParameters is invoked as a public static method with the command
						// as its only argument, filling the command's parameters from the server.
						commandBuilderType.InvokeMember("DeriveParameters", BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[] { command });
					}
					catch (TargetInvocationException ex)
					{
						// Exceptions thrown inside the reflected call arrive wrapped, so the inner
						// exception is the one logged and shown.
						Tracer.WriteException(ex.InnerException);
						ServiceManager.Messages.ShowError((IWin32Window)null, ex.InnerException);
					}
					catch (Exception ex)
					{
						Tracer.WriteException(ex);
						ServiceManager.Messages.ShowError((IWin32Window)null, ex);
					}
					finally
					{
						connection.Close();
						string connectionString;
						// The stored connection string keeps the password only when the connection
						// is set to save it; otherwise the display form is used, converted by the
						// provider.
						if (dataConnection.SavePassword)
							connectionString = dataConnectionSupport.ConnectionString;
						else
							connectionString = dataConnection.DisplayConnectionString;
						connection.ConnectionString = adoNetProviderSupport.ConvertConnectionString(connectionString);
					}
					
					// The command is kept even when parameter derivation failed.
					obj = command;
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				ServiceManager.Messages.ShowError((IWin32Window)null, ex);
			}
			
			// Components are added only when AddReference succeeds; the connection is placed on
			// the form before the command joins the container.
			if (obj != null && AddReference())
			{
				AddConnectionOnForm(host, obj);
				host.Container.Add((IComponent)obj);
				return new IComponent[] { (IComponent)obj };
			}
			
			// An empty array means nothing is placed on the form.
			return new IComponent[0];
		}
	}
}
