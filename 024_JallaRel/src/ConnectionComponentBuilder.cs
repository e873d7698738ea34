/*
 * Builds a designer connection component for the current data connection. It gets a provider from
 * the factory, creates a connection from the chosen connection string, and adds it to the designer
 * host's container once provider references are added. Any failure is traced and shown to the
 * user, and the method then returns an empty component array.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class ConnectionComponentBuilder : ConnectionToolboxItem
{
	public ConnectionComponentBuilder(IDataConnectionSupport support) : base(support) {}

    protected override IComponent[] CreateComponentsCore(IDesignerHost host) 
	{
		try
		{
			AdoNetProviderBase provider = (AdoNetProviderBase) ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
			string connectionString;
			// When the password is not to be saved, the display form of the connection string is
			// used instead of the full one.
			if (ConnectionSupport.DataConnection.SavePassword)
				connectionString = this.ConnectionSupport.ConnectionString;
			else
				connectionString = ConnectionSupport.DataConnection.DisplayConnectionString;

			Target = provider.CreateConnectionFromString(connectionString);
		}
		catch (Exception e)
		{
			Tracer.WriteException(e);
			ServiceManager.Messages.ShowError(null,e);
		}

		// Short-circuit evaluation means AddProviderReferences is called only when a target
		// exists; if either check fails, nothing is added to the container.
		if (Target != null && AddProviderReferences())
		{
			host.Container.Add((IComponent)Target);
            return new IComponent[] { (IComponent)Target };
		}

		return new IComponent[0];
	}
}
