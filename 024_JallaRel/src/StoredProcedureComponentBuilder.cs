/*
 * Builds a designer command that calls one stored procedure with its parameters filled in. It
 * opens a live connection with the full connection string and uses reflection to call the
 * provider's static CommandBuilder.DeriveParameters on the command. It then closes the connection
 * and swaps in the string allowed to be stored. The command is added to the designer host's
 * container even when deriving the parameters failed.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;

internal class StoredProcedureComponentBuilder : ConnectionToolboxItem
{
	/// <summary>
	/// The stored procedure whose full name becomes the command text.
	/// </summary>
	DbObject m_table;

	public StoredProcedureComponentBuilder(IDataConnectionSupport support, DbObject table) : base(support) 
	{
		m_table = table;
	}

    /// <summary>
	/// Overridden CreateComponentsCore.
	/// </summary>
	protected override IComponent[] CreateComponentsCore(IDesignerHost host) 
	{
		try
		{
			AdoNetProviderBase provider = (AdoNetProviderBase) ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
			IDataConnection dataConnection = ConnectionSupport.DataConnection;
			// The full connection string is used whatever SavePassword says, because the
			// connection is opened below to query the server.
			IDbConnection connection = provider.CreateConnectionFromString(ConnectionSupport.ConnectionString);
			if (connection != null)
			{
				IDbCommand command = connection.CreateCommand();
						
				command.CommandText = m_table.FullName;
				command.CommandType = CommandType.StoredProcedure;
				try
				{
					command.Connection.Open();						
					// The builder type is found by name in the command's assembly: prefix P gives
					// PCommandBuilder. If no such type exists, builderType is null, and the
					// resulting NullReferenceException is caught by the general handler below.
					Type builderType = command.GetType().Assembly.GetType(provider.GetTypePrefix()+"CommandBuilder");	
					builderType.InvokeMember("DeriveParameters", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, new object[] { command });
				}
				catch (TargetInvocationException invocationException)
				{
					Tracer.WriteException(invocationException.InnerException);
					ServiceManager.Messages.ShowError(null,invocationException.InnerException);
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
					ServiceManager.Messages.ShowError(null,e);
				}
				finally
				{
					// This always runs. The connection is closed, and its string is replaced by
					// the converted display string unless the password may be saved.
					connection.Close();
					string connectionString;
					if (dataConnection.SavePassword)
						connectionString = this.ConnectionSupport.ConnectionString;
					else
						connectionString = dataConnection.DisplayConnectionString;
					connection.ConnectionString = provider.ConvertConnectionString(connectionString);
				}                    
				// Target is set even when derivation failed, so the command may carry no
				// parameters.
				Target = command;
			}
		}
		catch (Exception e)
		{
			Tracer.WriteException(e);
			ServiceManager.Messages.ShowError(null,e);
		}
		if (Target != null && AddProviderReferences())
		{
			AssignConnection(host, Target);
			host.Container.Add((IComponent)Target);
            return new IComponent[] { (IComponent)Target };
		}
		return new IComponent[0];
	}
}
