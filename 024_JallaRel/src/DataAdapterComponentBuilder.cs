/*
 * Builds a designer data adapter whose select command reads every row of one table. It creates the
 * adapter from the provider, links its select command to a connection, and adds both the adapter
 * and the command to the designer host's container. Only the adapter is returned. Errors are
 * traced and shown, and the method then returns an empty array.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;

internal class DataAdapterComponentBuilder : ConnectionToolboxItem
{
	/// <summary>
	/// The table the generated select statement reads from.
	/// </summary>
	DbObject m_table;

	public DataAdapterComponentBuilder(IDataConnectionSupport support, DbObject table) : base(support) 
	{
		m_table = table;
	}

    protected override IComponent[] CreateComponentsCore(IDesignerHost host) 
	{
		try
		{
			AdoNetProviderBase provider = (AdoNetProviderBase) ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
			string selectText;
			// A table owned by someone other than the connection's database is referenced by its
			// full name. A table owned by that database uses its short name, checked by the
			// converter. For example, with Database A and owner B, FullName is used.
			if (((DataConnectionSupport)ConnectionSupport).Database != m_table.Owner)
				selectText = m_table.FullName;
			else
				selectText = ((SchemaObjectNameConverter) ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter")).Validate(m_table.Name);
			// ConfigRes.SelectAllFrom is a format string whose {0} receives the table reference
			// built above.
			selectText = string.Format(ConfigRes.SelectAllFrom, selectText);

			IDataConnection connection =  ConnectionSupport.DataConnection;
			string connectionString;
			if (connection.SavePassword)
				connectionString = this.ConnectionSupport.ConnectionString;
			else
				connectionString = connection.DisplayConnectionString;

			provider = (AdoNetProviderBase) ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
			Target = provider.CreateDataAdapterWithSelect(selectText, connectionString);
		}
		catch (Exception e)
		{
			Tracer.WriteException(e);
			ServiceManager.Messages.ShowError(null,e);
		}

		if (Target != null && AddProviderReferences())
		{
			// The connection is assigned to the select command, not to the adapter, before both
			// objects are added to the container.
			AssignConnection(host, ((IDbDataAdapter)Target).SelectCommand);
			host.Container.Add((IComponent)Target);
			host.Container.Add((IComponent)((IDbDataAdapter)Target).SelectCommand);            
			return new IComponent[] { (IComponent)Target };
		}

		return new IComponent[0];
	}
}
