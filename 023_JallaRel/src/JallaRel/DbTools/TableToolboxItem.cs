/*
 * Toolbox item that, when dropped on a designer, creates an ADO.NET data adapter selecting all
 * rows of the dragged table or view. CreateComponentsCore builds the select text and connection
 * string and asks the provider support object for the adapter. It then adds the connection, the
 * adapter and its select command to the designer container, returning only the adapter; if any
 * step fails, it returns an empty component array.
 */
#define RELEASE
#define TRACE
#undef CaseSensitive
#define MONOTOUCH
namespace JallaRel.DbTools
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Data;

    using JallaRel.DbTools.DbObjects;

    internal class TableToolboxItem : IDbToolBoxItem
    {
        /// <summary>
        /// The table or view whose rows the generated adapter selects.
        /// </summary>
        DbObject draggingObject;

        public TableToolboxItem(
            IDataConnectionSupport dataConnectionSupport,
            DbObject draggingObject
            )
            : base(dataConnectionSupport)
        {
            this.draggingObject = draggingObject;
        }

        protected override System.ComponentModel.IComponent[] CreateComponentsCore(System.ComponentModel.Design.IDesignerHost host)
        {
            //添加AdoNet组件
            AdoNetProviderSupport providerSupport = dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport") as AdoNetProviderSupport;
            IDbDataAdapter dataAdapter = null;
            String selectCommandText;
            // Qualifies the name only when the object's owner differs from the connection's
            // database. For example, database "shop" with owner "shop" gives just the validated
            // name, while owner "hr" gives the full name.
            if ((dataConnectionSupport as DataConnectionSupport).Database != draggingObject.Owner)
                selectCommandText = draggingObject.FullName;
            else
                selectCommandText = (dataConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter") as Utils.SchemaObjectNameConverter).Validate(draggingObject.Name);
            selectCommandText = String.Format(Utils.ConfigRes.SelectAllFrom, selectCommandText);
            IDataConnection dataConnection = dataConnectionSupport.DataConnection;
            String connectionString;
            // The real connection string goes into the form only when the connection saves
            // passwords; otherwise the display form is used.
            if (dataConnection.SavePassword)
                connectionString = dataConnectionSupport.ConnectionString;
            else
                connectionString = dataConnection.DisplayConnectionString;

            // A failure is traced and shown to the user; dataAdapter then stays null and an empty
            // array is returned.
            try
            {
                providerSupport = dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport") as AdoNetProviderSupport;
                dataAdapter = providerSupport.CreateDataAdapter(selectCommandText, connectionString);
            }
            catch (Exception ex)
            {
                Utils.Tracer.WriteException(ex);
                ServiceManager.Messages.ShowError(null, ex);
            }

            // AddReference is called only when an adapter exists, because && stops at a null
            // adapter.
            if (dataAdapter != null && AddReference())
            {
                AddConnectionOnForm(host, dataAdapter.SelectCommand);

                host.Container.Add(dataAdapter as IComponent);
                host.Container.Add(dataAdapter.SelectCommand as IComponent);

                return new IComponent[] { dataAdapter as IComponent };
            }
            else
            {
                return new IComponent[] { };
            }
        }
    }
}
