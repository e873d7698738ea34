/*
 * Builds a stored-procedure command component for a form designer from a database object. It opens
 * a provider connection, fills the command's parameters through the provider's CommandBuilder,
 * found by reflection, then closes the connection and resets its connection string. The command is
 * added to the designer container only when a reference can be added; otherwise no components are
 * returned.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;

namespace JallaRel.DbTools
{
	using DbObjects;
	using Utils;

	internal class ProcedureToolboxItem : IDbToolBoxItem
	{
		private DbObject procedureObject;

		public ProcedureToolboxItem(IDataConnectionSupport dataConnectionSupport, DbObject draggingObject)
			: base(dataConnectionSupport)
		{
			this.procedureObject = draggingObject;
		}

		protected override IComponent[] CreateComponentsCore(IDesignerHost host)
		{
			IDbCommand command = null;
			try
			{
				AdoNetProviderSupport providerSupport = (AdoNetProviderSupport)this.dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
				IDataConnection dataConnection = this.dataConnectionSupport.DataConnection;

				IDbConnection conn = providerSupport.CreateConnection(this.dataConnectionSupport.ConnectionString);
				if (conn != null)
				{
					IDbCommand cmd = conn.CreateCommand();
					cmd.CommandText = this.procedureObject.FullName;
					cmd.CommandType = CommandType.StoredProcedure;

					try
					{
						cmd.Connection.Open();
						// The builder type is found by name in the command's own assembly, and its
						// static DeriveParameters fills the parameters from the open connection.
						Type CommandBuilder = cmd.GetType().Assembly.GetType(providerSupport.NamespascePrefix + "CommandBuilder");
						CommandBuilder.InvokeMember("DeriveParameters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, null, new object[] { cmd });
					}
					catch (System.Reflection.TargetInvocationException tie)
					{
						// Reflection wraps the provider's error, so the inner exception is
						// reported.
						Tracer.WriteException(tie.InnerException);
						ServiceManager.Messages.ShowError(null, tie.InnerException);
					}
					catch (Exception ex)
					{
						Tracer.WriteException(ex);
						ServiceManager.Messages.ShowError(null, ex);
					}
					finally
					{
						conn.Close();
						string connectionString;
						// The password-bearing string is kept only when the connection saves its
						// password; otherwise the display string is used.
						if (dataConnection.SavePassword)
						{
							connectionString = this.dataConnectionSupport.ConnectionString;
						}
						else
						{
							connectionString = dataConnection.DisplayConnectionString;
						}

						conn.ConnectionString = providerSupport.ConvertConnectionString(connectionString);
					}

					// The command is kept even when parameter derivation failed, so it may have no
					// parameters.
					command = cmd;
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				ServiceManager.Messages.ShowError(null, ex);
			}

			if (command != null && AddReference())
			{
				AddConnectionOnForm(host, command);
				host.Container.Add((IComponent)command);
				return new IComponent[] { (IComponent)command };
			}

			return new IComponent[0];
		}
	}
}
