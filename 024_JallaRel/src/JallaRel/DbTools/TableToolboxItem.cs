/*
 * Handles a table or view dropped on a form designer by creating a data adapter that selects all
 * of its rows. It then adds the connection, the adapter and its select command to the designer
 * container and returns only the adapter. Failures while building the adapter are traced and
 * shown, and in that case no components are returned.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools
{
    internal class TableToolboxItem : IDbToolBoxItem
    {
        private DbObject _tableObject;

        public TableToolboxItem(IDataConnectionSupport dataConnectionSupport, DbObject draggingObject)
            : base(dataConnectionSupport)
        {
            this._tableObject = draggingObject;
        }

        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            IDbDataAdapter dataAdapter = null;

            try
            {
                AdoNetProviderSupport providerSupport =
                    (AdoNetProviderSupport)dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
                string tableName;
                // Add schema to object name only when schemas differ
                if (((DataConnectionSupport)dataConnectionSupport).Database != _tableObject.Owner)
                {
                    tableName = _tableObject.FullName;
                }
                else
                {
                    // When the schema matches, only the bare name is used, passed through the
                    // provider's name converter.
                    tableName = ((SchemaObjectNameConverter)dataConnectionSupport.Factory.CreateObject
                        ("SchemaObjectNameConverter")).Validate(_tableObject.Name);
                }
                tableName = string.Format(ConfigRes.SelectAllFrom, tableName);

                // Select all from table
                IDataConnection dataConnection = dataConnectionSupport.DataConnection;
                string connString;
                // The full connection string is used only when the connection saves its password;
                // otherwise the display string is used.
                if (dataConnection.SavePassword)
                    connString = dataConnectionSupport.ConnectionString;
                else
                    connString = dataConnection.DisplayConnectionString;

                providerSupport = (AdoNetProviderSupport)dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
                // CreateDataAdapter returns null when the runtime assembly cannot be loaded, which
                // leads to the empty result below.
                dataAdapter = providerSupport.CreateDataAdapter(tableName, connString);
            }
            catch (Exception e)
            {
                Tracer.WriteException(e);
                ServiceManager.Messages.ShowError(null, e);
            }

            if (dataAdapter != null && AddReference())
            {
                AddConnectionOnForm(host, dataAdapter.SelectCommand);
                host.Container.Add((IComponent)dataAdapter);
                // The select command is added on its own so that the container also holds it.
                host.Container.Add((IComponent)dataAdapter.SelectCommand);
                return new IComponent[] { (IComponent)dataAdapter };
            }
            return new IComponent[] { };
        }
    }
}
