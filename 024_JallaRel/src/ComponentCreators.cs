/*
 * Builds design-time data components for a database object and adds them to a designer host. It
 * creates an adapter that selects all rows of a table, a stored-procedure command whose parameters
 * are read from the server, or a query command built by the provider. Each CreateComponents builds
 * its component inside a try block that logs and shows any exception, and stores the result in the
 * inherited m_component. Only when m_component is non-null and ConfirmCreate() returns true is it
 * named, added to the host's container and returned as a one-element array. Otherwise an empty
 * array comes back.
 */
#region using

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Reflection;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

#endregion

#pragma warning disable 1591

internal class DataAdapterCreator : ComponentGenerator
{
    private DbObject m_dbObject;

    public DataAdapterCreator(IDataConnectionSupport connectionSupport, DbObject dbObject) : base(connectionSupport)
    {
        m_dbObject = dbObject;
    }

    protected override IComponent[] CreateComponents(IDesignerHost host)
    {
        try
        {
            string tableName;
            // When the connection's current database differs from the object's owner, the
            // owner-qualified FullName is used. Otherwise only the quoted bare name goes into the
            // SELECT.
            if ((ConnectionSupport as DataConnectionSupport).Database != m_dbObject.Owner)
            {
                tableName = m_dbObject.FullName;
            }
            else
            {
                IdentifierQuoter2 quoter = (IdentifierQuoter2) ConnectionSupport.Factory.CreateObject(ObjectTypes.IdentifierQuoter);
                tableName = quoter.Quote(m_dbObject.Name);
            }
            // ObjectTypes.SelectAllFormat takes the table name as its {0} argument.
            string selectText = string.Format(ObjectTypes.SelectAllFormat, tableName);

            IDataConnection connection = ServiceManager.Connections.GetConnection(ConnectionSupport);
            // The connection string given to the component is the full ConnectionString only when
            // the connection is set to save its password. Otherwise the DisplayConnectionString is
            // used.
            string connectionString = connection.SavePassword ? ConnectionSupport.ConnectionString : connection.DisplayConnectionString;

            ProviderFactory factory = (ProviderFactory) ConnectionSupport.Factory.CreateObject(ObjectTypes.ProviderFactory);
            m_component = factory.CreateDataAdapter(selectText, connectionString);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ex);
            ServiceManager.Messages.ShowError(null, ex);
        }

        // m_component stays unset here if anything in the try block threw, so ConfirmCreate is
        // asked only after creation succeeded.
        if (m_component != null && ConfirmCreate())
        {
            IDbDataAdapter adapter = (IDbDataAdapter) m_component;
            // Only the select command is passed to NameComponent. The adapter itself is added
            // without a call to NameComponent.
            NameComponent(host, adapter.SelectCommand);
            host.Container.Add((IComponent) adapter);
            // Both the adapter and its SelectCommand go into the container, but only the adapter
            // is returned to the caller.
            host.Container.Add((IComponent) adapter.SelectCommand);
            return new IComponent[] { (IComponent) adapter };
        }

        return new IComponent[0];
    }
}

internal class CommandParameterDeriver : ComponentGenerator
{
    private DbObject m_dbObject;

    public CommandParameterDeriver(IDataConnectionSupport connectionSupport, DbObject dbObject) : base(connectionSupport)
    {
        m_dbObject = dbObject;
    }

    protected override IComponent[] CreateComponents(IDesignerHost host)
    {
        try
        {
            ProviderFactory factory = (ProviderFactory) ConnectionSupport.Factory.CreateObject(ObjectTypes.ProviderFactory);
            IDataConnection connection = ServiceManager.Connections.GetConnection(ConnectionSupport);
            // The full ConnectionString is used here because this connection is actually opened to
            // query the procedure's parameters.
            IDbConnection dbConnection = factory.CreateConnection(ConnectionSupport.ConnectionString);

            if (dbConnection != null)
            {
                // The command comes from dbConnection, so command.Connection below is this same
                // connection.
                IDbCommand command = dbConnection.CreateCommand();
                command.CommandText = m_dbObject.FullName;
                command.CommandType = CommandType.StoredProcedure;

                try
                {
                    command.Connection.Open();
                    // The builder type is looked up by name in the command's own assembly. For
                    // example, a prefix "Foo" looks for "FooCommandBuilder". If no such type
                    // exists, builderType is null and the call below throws, which the general
                    // catch handles.
                    Type builderType = command.GetType().Assembly.GetType(factory.GetTypePrefix() + "CommandBuilder");
                    // The static DeriveParameters is invoked by reflection with the command as its
                    // only argument, and it fills the command's Parameters from the server.
                    builderType.InvokeMember("DeriveParameters",
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod,
                        null, null, new object[] { command });
                }
                catch (TargetInvocationException ex)
                {
                    ErrorLogger.Log(ex.InnerException);
                    ServiceManager.Messages.ShowError(null, ex.InnerException);
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log(ex);
                    ServiceManager.Messages.ShowError(null, ex);
                }
                finally
                {
                    dbConnection.Close();
                    string connectionString = connection.SavePassword ? ConnectionSupport.ConnectionString : connection.DisplayConnectionString;
                    dbConnection.ConnectionString = factory.PrepareConnectionString(connectionString);
                }

                // The command is kept even when parameter derivation failed, so the user can still
                // get a command, possibly without parameters.
                m_component = command;
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ex);
            ServiceManager.Messages.ShowError(null, ex);
        }

        if (m_component != null && ConfirmCreate())
        {
            NameComponent(host, m_component);
            host.Container.Add((IComponent) m_component);
            return new IComponent[] { (IComponent) m_component };
        }

        return new IComponent[0];
    }
}

internal class QueryCommandCreator : ComponentGenerator
{
    private DbObject m_dbObject;

    public QueryCommandCreator(IDataConnectionSupport connectionSupport, DbObject dbObject) : base(connectionSupport)
    {
        m_dbObject = dbObject;
    }

    protected override IComponent[] CreateComponents(IDesignerHost host)
    {
        try
        {
            IDataConnection connection = ServiceManager.Connections.GetConnection(ConnectionSupport);
            // This reads ConnectionString through connection.ConnectionSupport rather than the
            // generator's ConnectionSupport.
            string connectionString = connection.SavePassword ? connection.ConnectionSupport.ConnectionString : connection.DisplayConnectionString;

            ProviderFactory factory = (ProviderFactory) ConnectionSupport.Factory.CreateObject(ObjectTypes.ProviderFactory);
            IDbConnection dbConnection = factory.CreateConnection(connectionString);
            // Only a provider factory that also implements CommandFactory can build the command.
            // For any other factory m_component is not assigned here.
            if (dbConnection != null && factory is CommandFactory)
            {
                m_component = ((CommandFactory) (object) factory).CreateCommand(dbConnection, m_dbObject.Name);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ex);
            ServiceManager.Messages.ShowError(null, ex);
        }

        if (m_component != null && ConfirmCreate())
        {
            NameComponent(host, m_component);
            host.Container.Add((IComponent) m_component);
            return new IComponent[] { (IComponent) m_component };
        }

        return new IComponent[0];
    }
}
