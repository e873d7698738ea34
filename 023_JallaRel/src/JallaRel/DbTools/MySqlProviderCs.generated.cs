/*
 * Turns a dropped toolbox item into a connection component on a designer surface. It asks the data
 * connection's object factory for the ADO.NET provider support object, creates a runtime
 * connection from the stored connection string, and adds that connection to the host's container.
 * Failures are traced and shown to the user. The method then returns an empty array, so nothing is
 * added to the form.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools;

namespace JallaRel.DbTools
{
	internal class ConnectionToolBoxItem : IDbToolBoxItem
	{
		public ConnectionToolBoxItem(IDataConnectionSupport dataConnectionSupport) : base(dataConnectionSupport) {}

		protected override System.ComponentModel.IComponent[] CreateComponentsCore(System.ComponentModel.Design.IDesignerHost host)
		{
			try
			{
				// There is no error message if there is no runtime, because it has already been warned
				AdoNetProviderSupport adoNetProvSpt = (AdoNetProviderSupport)dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
				// A null result here means the provider runtime assembly could not be loaded, so
				// the component is silently skipped below.
				obj = adoNetProvSpt.CreateConnection(dataConnectionSupport.ConnectionString);
			}
			catch(Exception e)
			{
				JallaRel.DbTools.Utils.Tracer.WriteException(e);
				ServiceManager.Messages.ShowError(null, e);
			}
			// AddReference is only evaluated when a connection exists, because && short-circuits;
			// if it returns false the created connection is dropped and no component is added.
			if (obj != null && AddReference())
			{
				// The component is registered with the designer container before being returned,
				// so it gets a site and a name on the form.
				host.Container.Add((System.ComponentModel.IComponent)obj);
				return new System.ComponentModel.IComponent[] { (System.ComponentModel.IComponent)obj };
			}
			return new System.ComponentModel.IComponent[0];
		}
	}
}
