using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using JallaRel.Common;
using JallaRel.Common.Design;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    internal abstract partial class AdoNetProviderSupport : IAdoNetProviderSupport
    {
        private IDatabaseProviderObjectFactory _factory;

        /// <summary>
        /// Set on the first call even when the load fails, so a missing assembly is looked up once
        /// and later calls return null without retrying.
        /// </summary>
        private bool _assemblyTested = false; // don't reevaluate assembly each time
        private Assembly _ormAssembly;

        /// <summary>
        /// Holds DictionaryEntry pairs of document (Key) and designer component (Value); one
        /// component maps to at most one SqlDocument, since EditSql reuses an existing entry.
        /// </summary>
        private ArrayList documentsToComponents = new ArrayList();

        protected string assemblyName = "";
        protected string namespascePrefix = "";

        private Guid _ddexProvider = Guid.Empty;

        /// <summary>
        /// Subscribes to document and form designer events for the lifetime of the instance; the
        /// designer handlers are only wired when a form designer service exists.
        /// </summary>
        protected AdoNetProviderSupport()
        {
            ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Documents_DocumentClosed);
            ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(Documents_DocumentSaved);
            if (ServiceManager.FormDesigner != null)
            {
                ServiceManager.FormDesigner.ComponentChanged += new ComponentChangedEventHandler(FormDesigner_ComponentChanged);
                ServiceManager.FormDesigner.ComponentDeleted += new ComponentEventHandler(FormDesigner_ComponentDeleted);
                ServiceManager.FormDesigner.DesignerClosing += new DesignerEventHandler(FormDesigner_DesignerClosing);
            }
        }

        #region IAdoNetProviderSupport Members

        public IDatabaseProviderObjectFactory Factory
        {
            get { return _factory; }
            set { _factory = value; }
        }

        public virtual string ConvertConnectionString(string connectionString)
        {
            return connectionString;
        }

        public string NamespascePrefix
        {
            get { return namespascePrefix; }
        }

        public Guid DdexProvider
        {
            get { return _ddexProvider; }
            set { _ddexProvider = value; }
        }

        /// <summary>
        /// True only when the provider runtime assembly is already loaded or can be loaded by name.
        /// </summary>
        public bool CanCreateComponents
        {
            get { return GetRuntimeAssembly() != null; }
        }

        /// <summary>
        /// Create clone of collections elements.
        /// </summary>
        /// <param name="sourceCollection"></param>
        /// <param name="destinationCollection"></param>
        private void CloneCollection(object sourceCollection, object destinationCollection)
        {
            // The destination is either a parameter collection or a command; existing parameters
            // are cleared first so repeated syncs never duplicate them.
            if (destinationCollection is IDataParameterCollection)
                ((IDataParameterCollection)destinationCollection).Clear();
            else if (destinationCollection is IDbCommand)
                ((IDbCommand)destinationCollection).Parameters.Clear();
            foreach (IDbDataParameter sourceParameter in (IEnumerable)sourceCollection)
            {
                IDbDataParameter destParameter = CreateParameter();
                destParameter.Direction = sourceParameter.Direction;
                destParameter.ParameterName = sourceParameter.ParameterName;
                destParameter.Size = sourceParameter.Size;
                destParameter.SourceColumn = sourceParameter.SourceColumn;
                destParameter.SourceVersion = sourceParameter.SourceVersion;

                // The provider-specific type property is found by reflection as the first public
                // enum property declared in the parameter's own assembly.
                PropertyDescriptor sourceDataTypeProperty = FindDataTypeProperty(sourceParameter);
                Debug.Assert(sourceDataTypeProperty != null, "Cannot find data type property of s parameter.");
                PropertyDescriptor destDataTypeProperty = FindDataTypeProperty(destParameter);
                Debug.Assert(destDataTypeProperty != null, "Cannot find data type property of t parameter.");

                // The source enum value is read as its underlying int, so both enums must share
                // numeric values for the copy to match.
                int iDbType = (int)sourceDataTypeProperty.GetValue(sourceParameter);

                // For new OracleParameter DbType and OracleDbType are different,
                // so for correct copy we should use OracleDbType type for new parameter instance
                foreach (FieldInfo field in destDataTypeProperty.PropertyType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    object fieldVal = field.GetValue(null);
                    if ((int)fieldVal == iDbType)
                    {
                        destDataTypeProperty.SetValue(destParameter, fieldVal);
                        break;
                    }
                }

                // Some providers can change size in value setter (i.e. ORA)
                // so we should set size first and then value
                destParameter.Value = sourceParameter.Value;

                if (destinationCollection is IDataParameterCollection)
                    ((IDataParameterCollection)destinationCollection).Add(destParameter);
                else if (destinationCollection is IDbCommand)
                    ((IDbCommand)destinationCollection).Parameters.Add(destParameter);
            }
        }

        /// <summary>
        /// Find public enumeration property of parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private PropertyDescriptor FindDataTypeProperty(IDbDataParameter parameter)
        {
            PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(parameter);
            PropertyDescriptor dataTypeProperty = null;
            foreach (PropertyDescriptor propertyDescriptor in propertyDescriptors)
            {
                if (propertyDescriptor.PropertyType.IsEnum &&
                    propertyDescriptor.PropertyType.Assembly == parameter.GetType().Assembly)
                {
                    dataTypeProperty = propertyDescriptor;
                    break;
                }
            }
            return dataTypeProperty;
        }


        /// <summary>
        /// Prefers an assembly already loaded in the AppDomain under the short name, then falls
        /// back to Assembly.Load; load failures are traced, not thrown.
        /// </summary>
        protected Assembly GetRuntimeAssembly()
        {
            if (!_assemblyTested)
            {
                _assemblyTested = true;
                Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
                for (int i = 0; i < asms.Length; i++)
                {
                    if (asms[i].GetName().Name == assemblyName)
                    {
                        _ormAssembly = asms[i];
                        break;
                    }
                }
                if (_ormAssembly == null)
                {
                    try
                    {
                        _ormAssembly = Assembly.Load(assemblyName);
                    }
                    catch (Exception e)
                    {
                        Tracer.WriteException(e);
                    }
                }
            }
            return _ormAssembly;
        }

        /// <summary>
        /// With a connection, returns a registered connection of this provider with an equivalent
        /// login, or, if forceCreate and the user agrees, registers a new one. Without a
        /// connection, returns the first registered connection of this provider. May return null.
        /// </summary>
        protected IDataConnection GetDataConnection(IDbConnection dbConnection, bool forceCreate)
        {
            IDataConnection dataConnection = null;
            bool savePassword = false;
            if (dbConnection != null)
            {
                DbConnectionStringBuilder connectionStringBuilder = (DbConnectionStringBuilder)_factory.CreateObject("ConnectionString");
                connectionStringBuilder.ConnectionString = dbConnection.ConnectionString;
                // Remembers whether the component's connection string carried a non-empty
                // password, so a newly registered connection keeps it only in that case.
                savePassword = (string)connectionStringBuilder["Password"] != "";
                foreach (IDataConnection dataConn in ServiceManager.Connections)
                {
                    if (dataConn.Provider == _factory.Guid &&
                        dataConn.ConnectionSupport.LoginEquivalentTo(dbConnection.ConnectionString))
                    {

                        dataConnection = dataConn;
                        break;
                    }
                }
            }

            if (dataConnection == null && dbConnection != null)
            {
                if (forceCreate && ServiceManager.Messages.AskQuestion(null, SR.NoSuitableConnection))
                {
                    IDataConnectionSupport support = (IDataConnectionSupport)_factory.CreateObject("DataConnectionSupport");
                    support.ConnectionString = dbConnection.ConnectionString;
                    dataConnection = ServiceManager.Connections.AddConnection(support);
                    dataConnection.SavePassword = savePassword;
                    // Persists the connection list at once so the new connection survives the
                    // session.
                    ServiceManager.Connections.SaveConnections();
                }
            }
            else if (dataConnection == null)
            {
                foreach (IDataConnection dataConn in ServiceManager.Connections)
                {
                    if (dataConn.Provider == _factory.Guid)
                    {
                        dataConnection = dataConn;
                        break;
                    }
                }
            }
            return dataConnection;
        }

        /// <summary>
        /// Reads the public property named exactly "Connection" by reflection; returns null if the
        /// component has none.
        /// </summary>
        protected IDbConnection GetComponentConnection(IComponent component)
        {
            IDbConnection dbConnection = null;
            // Try to get connection
            PropertyInfo[] componentProperties = component.GetType().GetProperties();
            for (int i = 0; i < componentProperties.Length; i++)
            {
                if (componentProperties[i].Name == "Connection")
                {
                    dbConnection = (IDbConnection)(componentProperties[i].GetValue(component, null));
                    break;
                }
            }
            return dbConnection;
        }

        /// <summary>
        /// Create document external component name (with owner if exists)
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private string DocumentName(IComponent component)
        {
            ISite componentSite = component.Site;
            if (componentSite != null)
            {
                IDesignerHost host = (IDesignerHost)componentSite.GetService(typeof(IDesignerHost));
                return string.Concat(host.RootComponent.Site.Name, ".", componentSite.Name);
            }
            return "";
        }

        #endregion

        #region Synchronization

        /// <summary>
        /// Changes to these members (compared case-insensitively) trigger a reload of the linked
        /// SQL document.
        /// </summary>
        private static readonly string[] sqlSyncProperties = new string[]
        {
            "CommandText",
            "CommandType",
            "Connection",
            "Parameters",
            "ScriptText",
            "SelectCommand"
        };

        /// <summary>
        /// Renames linked documents when a component is renamed; otherwise pushes the component's
        /// current SQL into any linked document, also when the change is on the adapter's
        /// SelectCommand or on the connection used by a linked command.
        /// </summary>
        private void FormDesigner_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Member != null)
            {
                if (e.Member.Name == "Name")
                {
                    foreach (DictionaryEntry item in documentsToComponents)
                    {
                        if (item.Value == e.Component)
                        {
                            ((IDocument)item.Key).Name = DocumentName((IComponent)e.Component);
                        }
                    }
                }
                else
                {
                    bool bFound = false;
                    foreach (string propertyName in sqlSyncProperties)
                    {
                        if (String.Compare(e.Member.Name, propertyName, true) == 0)
                        {
                            bFound = true;
                            break;
                        }
                    }

                    if (bFound || e.Component is IDbConnection)
                    {
                        foreach (DictionaryEntry item in documentsToComponents)
                        {
                            if (item.Value == e.Component ||
                                e.Component is IDbDataAdapter && ((IDbDataAdapter)e.Component).SelectCommand == item.Value ||
                                e.Component is IDbConnection && item.Value is IDbCommand && ((IDbCommand)item.Value).Connection == e.Component)
                            {
                                if (item.Key is SqlDocument)
                                {
                                    Type objectType = item.Value.GetType();
                                    SqlDocument document = item.Key as SqlDocument;

                                    string sqlText;
                                    IDbCommand command = null;
                                    if (item.Value is IDbCommand)
                                    {
                                        command = item.Value as IDbCommand;
                                        if (command.CommandType == CommandType.Text)
                                            sqlText = command.CommandText;
                                        else if (command.CommandType == CommandType.TableDirect)
                                            sqlText = "SELECT * FROM " + command.CommandText;
                                        else
                                            sqlText = CreateProcCall(command);
                                    }
                                    else
                                    {
                                        PropertyInfo scriptTextProperty = objectType.GetProperty("ScriptText");
                                        if (scriptTextProperty == null)
                                        {
                                            ServiceManager.Messages.ShowWarning(null, SR.AdoNetProviderSupport_UnknownObject);
                                            return;
                                        }
                                        sqlText = (string)scriptTextProperty.GetValue(item.Value, null);
                                    }

                                    IDataConnection dataConnection = GetDataConnection(GetComponentConnection((IComponent)item.Value), false);
                                    // Null connection support is assigned when no matching
                                    // registered connection exists; no new connection is created
                                    // here.
                                    if (dataConnection == null)
                                        document.ConnectionSupport = null;
                                    else
                                        document.ConnectionSupport = dataConnection.ConnectionSupport;
                                    {
                                        if (document.Sql != sqlText)
                                        {
                                            // A modified document is overwritten only after the
                                            // user confirms; on refusal its window is brought
                                            // forward and the edits stay.
                                            if (document.Modified &&
                                                !ServiceManager.Messages.AskQuestion(null, SR.AskReloadSql, document.Name))
                                            {
                                                document.Window.Activate();
                                            }
                                            else
                                            {
                                                document.Sql = sqlText;
                                                // Update the parameters if available
                                                if (command != null && command.Parameters.Count > 0)
                                                    CloneCollection(command.Parameters, document.SqlExecutor.Parameters);
                                                // Cleared after the reload so the document is not
                                                // reported as unsaved against text it just received.
                                                document.Modified = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes and discards the documents of a deleted component, or of the SelectCommand of a
        /// deleted adapter.
        /// </summary>
        private void FormDesigner_ComponentDeleted(object sender, ComponentEventArgs e)
        {
            ArrayList list = new ArrayList();
            foreach (DictionaryEntry item in documentsToComponents)
            {
                if (item.Value == e.Component ||
                    e.Component is IDbDataAdapter && ((IDbDataAdapter)e.Component).SelectCommand == item.Value)
                {
                    list.Add(item.Key);
                }
            }
            // Closing raises DocumentClosed, which removes the entries; closure happens after the
            // loop so the list is not changed while it is enumerated.
            ServiceManager.Documents.CloseDocuments(list, SaveChanges.No);
        }

        private void FormDesigner_DesignerClosing(object sender, DesignerEventArgs e)
        {
            ArrayList list = new ArrayList();
            foreach (DictionaryEntry item in documentsToComponents)
            {
                IDesignerHost host = (IDesignerHost)((IComponent)item.Value).Site.GetService(typeof(IDesignerHost));
                if (e.Designer == host)
                {
                    IDocument document = (IDocument)item.Key;
                    if (document.Modified)
                        list.Add(document.Name);
                }
            }

            if (list.Count > 0)
            {
                SavePromptForm form = new SavePromptForm();
                foreach (string documentName in list)
                    form.lbxDocuments.Items.Add(documentName);
                // Cancel is disabled because the designer is closing anyway; the user can only
                // save or skip.
                form.btCancel.Enabled = false;
                if (form.ShowDialog() == DialogResult.Yes)
                {
                    // Selected list indices are matched back to documents by name, so two modified
                    // documents with the same name map to the first one.
                    foreach (IDocument document in ServiceManager.Documents)
                    {
                        if (document.Modified &&
                            form.lbxDocuments.SelectedIndices.Contains(list.IndexOf(document.Name)))
                            ServiceManager.Documents.SaveDocument(document, false, null);
                    }
                }
            }
        }

        /// <summary>
        /// Writes saved SQL back into the linked component through CommandText, or ScriptText for
        /// non-command components.
        /// </summary>
        private void Documents_DocumentSaved(object sender, DocumentSavedEventArgs e)
        {
            foreach (DictionaryEntry item in documentsToComponents)
            {
                if (item.Key == e.Document)
                {
                    IComponentChangeService componentChangeService =
                        (IComponentChangeService)((IComponent)item.Value).Site.GetService(typeof(IComponentChangeService));

                    IDbCommand sqlCommand = item.Value as IDbCommand;
                    PropertyInfo commandTextProperty;
                    if (sqlCommand != null)
                    {
                        commandTextProperty = sqlCommand.GetType().GetProperty("CommandText");
                    }
                    else
                    {
                        commandTextProperty = item.Value.GetType().GetProperty("ScriptText");
                    }
                    if (commandTextProperty != null && e.Document is SqlDocument)
                    {
                        // The designer is told of the new text, so it marks the form changed and keeps the SQL.
                        PropertyDescriptor textProperty = TypeDescriptor.GetProperties(item.Value)[commandTextProperty.Name];
                        object oldText = commandTextProperty.GetValue(item.Value, null);
                        componentChangeService.OnComponentChanging(item.Value, textProperty);
                        commandTextProperty.SetValue(item.Value, ((SqlDocument)e.Document).Sql, null);
                        componentChangeService.OnComponentChanged(item.Value, textProperty, oldText, ((SqlDocument)e.Document).Sql);
                        // Odd, but SqlCommand setter for CommandType simply sets InternalCommand
                        // property without any synchronization with its text, so this is workaround
                        if (sqlCommand != null)
                        {
                            CommandType commandType = sqlCommand.CommandType;
                            // CommandType is forced to Text because the document now holds plain
                            // SQL, and the designer is told of the change so it serializes the new
                            // type.
                            sqlCommand.CommandType = CommandType.Text;
                            CloneCollection(((SqlDocument)e.Document).SqlExecutor.Parameters, sqlCommand);
                            componentChangeService.OnComponentChanged(
                                sqlCommand,
                                TypeDescriptor.GetProperties(sqlCommand)["CommandType"],
                                commandType,
                                CommandType.Text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Several entries for the same document are all removed.
        /// </summary>
        private void Documents_DocumentClosed(object sender, DocumentEventArgs e)
        {
            for (int i = 0; i < documentsToComponents.Count; i++)
            {
                // After RemoveAt the next entry shifts to index i and is skipped by i++, so
                // back-to-back duplicates of a document can remain.
                if (((DictionaryEntry)documentsToComponents[i]).Key == e.Document)
                {
                    documentsToComponents.RemoveAt(i);
                }
            }
        }

        #endregion

        public IDbConnection CreateConnection()
        {
            return CreateConnection("");
        }

        public IDataConnection[] GetConnections()
        {

            IDataConnectionService dataConnService = ServiceManager.Connections;
            int count = dataConnService.Count;
            int matchingConnectionsCount = 0;
            for (int i = 0; i < count; i++)
            {
                if (dataConnService[i].Provider == _factory.Guid)
                {
                    matchingConnectionsCount++;
                }
            }

            IDataConnection[] dataConns = new IDataConnection[matchingConnectionsCount];
            if (matchingConnectionsCount > 0)
            {
                int j = 0;
                for (int i = 0; i < count; i++)
                {
                    if (dataConnService[i].Provider == _factory.Guid)
                    {
                        dataConns[j] = dataConnService[i];
                        j++;
                    }
                }
            }
            return dataConns;
        }

        #region IDataComponentSupport Members

        public IDbConnection CreateConnection(string connectionString)
        {
            Assembly dataAssembly = GetRuntimeAssembly();
            if (dataAssembly != null)
            {
                // The connection type is looked up as prefix + "Connection" in the runtime
                // assembly.
                Type connectionType = dataAssembly.GetType(namespascePrefix + "Connection");
                IDbConnection connection = (IDbConnection)Activator.CreateInstance(connectionType);
                // Do set connection string only when it is not empty
                if (!MiscUtils.IsEmpty(connectionString))
                {
                    connection.ConnectionString = ConvertConnectionString(connectionString);
                }
                return connection;
            }
            return null;
        }

        public IDbDataAdapter CreateDataAdapter(string selectComandText)
        {
            return CreateDataAdapter(selectComandText, "");
        }

        public IDbDataAdapter CreateDataAdapter(string selectComandText, string connectionString)
        {
            Assembly dataAssembly = GetRuntimeAssembly();
            if (dataAssembly != null)
            {
                Type adapterType = dataAssembly.GetType(namespascePrefix + "DataAdapter");
                // The adapter is built with its (select text, connection) constructor; the
                // auto-created SelectCommand is hidden from the component tray.
                IDbDataAdapter adapter = (IDbDataAdapter)Activator.CreateInstance(adapterType, selectComandText, CreateConnection(connectionString));
                DesignUtils.SetDesignTimeVisible(adapter.SelectCommand, false);
                return adapter;
            }
            return null;
        }

        public Control CreateSqlEditor(IDbConnection connection)
        {
            ITextEditor editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
            editor.SetProperty(TextEditorProperty.TextFormat, 0);
            SetSqlEditorConnection((Control)editor, connection);
            return editor as Control;
        }

        public bool SetSqlEditorConnection(Control editor, IDbConnection connection)
        {
            ITextEditor textEditor = editor as ITextEditor;
            if (textEditor != null)
            {
                IDataConnection dataConnection = GetDataConnection(connection, false);
                if (dataConnection != null)
                {
#if SYNTAX_PARSER
                    SqlSyntaxParser syntaxParser = _factory.CreateObject("SyntaxParser") as SqlSyntaxParser;
                    textEditor.Parser = syntaxParser;
                    // A fixed moniker marks the parser as serving the inplace editor.
                    syntaxParser.DocumentMoniker = "InplaceSqlEditor";
                    if (dataConnection.ConnectionSupport != null)
                    {
                        ((SqlCompletionRepository)syntaxParser.CompletionRepository).CodeCompletionProvider =
                            ((DataConnectionSupport)dataConnection.ConnectionSupport).CompletionProvider;
                    }
#endif
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the database object editor for a non-Text command: TableDirect resolves to a table
        /// or view, other types to a procedure or function. Non-command components and Text
        /// commands do nothing.
        /// </summary>
        public virtual void EditDatabaseObject(IComponent component)
        {
            ISite componentSite = component.Site;
            IDbCommand storedProcCall = component as IDbCommand;
            if (storedProcCall == null)
                return;
            if (MiscUtils.IsEmpty(storedProcCall.CommandText))
            {
                ServiceManager.Messages.ShowWarning(null, SR.AdoNetProviderSupport_NoObjectName);
                return;
            }

            IDataConnection dataConnection = GetDataConnection(storedProcCall.Connection, true);
            if (dataConnection == null)
            {
                ServiceManager.Messages.ShowWarning(null, SR.NoConnection);
                return;
            }

            if (componentSite != null && storedProcCall.CommandType != CommandType.Text)
            {
                DbObjects.DbObject dbObject;
                if (storedProcCall.CommandType == CommandType.TableDirect)
                {
                    dbObject = (DbObjects.DbObject)((DataConnectionSupport)dataConnection.ConnectionSupport).DescribeDatabaseObject(
                        storedProcCall.CommandText, false, "Table", "View");
                    if (dbObject == null)
                    {
                        ServiceManager.Messages.ShowWarning(null, SR.UnknownTable, storedProcCall.CommandText);
                        return;
                    }
                }
                else
                {
                    dbObject = (DbObjects.DbObject)((DataConnectionSupport)dataConnection.ConnectionSupport).DescribeDatabaseObject(
                        storedProcCall.CommandText, false, "Procedure", "Function");
                    if (dbObject == null)
                    {
                        ServiceManager.Messages.ShowWarning(null, SR.UnknownStoredProc, storedProcCall.CommandText);
                        return;
                    }
                }
                DocumentUtils.ShowDbObject(null, dbObject);
            }
        }

        /// <summary>
        /// Opens a SQL document linked to the component, or activates the existing one, so designer
        /// and document edits stay in sync.
        /// </summary>
        public void EditSql(IComponent component, bool asQuery)
        {
            ISite componentSite = component.Site;
            if (componentSite == null)
                return;

            Type objectType = component.GetType();
            IDataConnection dataConnection = GetDataConnection(GetComponentConnection(component), true);
            if (dataConnection == null)
            {
                ServiceManager.Messages.ShowWarning(null, SR.NoConnection);
                return;
            }

            foreach (DictionaryEntry item in documentsToComponents)
            {
                if (item.Value == component &&
                    item.Key is SqlDocument)
                {
                    ((SqlDocument)item.Key).Window.Activate();
                    return;
                }
            }

            // Create the document
            IDesignerHost host = (IDesignerHost)componentSite.GetService(typeof(IDesignerHost));
            ServiceManager.FormDesigner.RegisterFormDesigner(host);
            SqlDocument document = null;
            string sqlText;
            bool isProcedure = false;
            IDbCommand command = component as IDbCommand;
            if (command != null)
            {
                if (command.CommandText == "")
                    sqlText = "";
                else if (command.CommandType == CommandType.Text)
                    sqlText = command.CommandText;
                else if (command.CommandType == CommandType.TableDirect)
                    sqlText = "SELECT * FROM " + command.CommandText;
                else
                    sqlText = CreateProcCall(command);
                // Design mode applies only when a query is requested and the command is not a
                // stored procedure.
                isProcedure = asQuery && command.CommandType != CommandType.StoredProcedure;
            }
            else
            {
                PropertyInfo scriptTextProperty = objectType.GetProperty("ScriptText");
                if (scriptTextProperty == null)
                {
                    ServiceManager.Messages.ShowWarning(null, SR.AdoNetProviderSupport_UnknownObject);
                    return;
                }
                sqlText = (string)scriptTextProperty.GetValue(component, null);
            }

            if (isProcedure)
            {
                document = (SqlDocument)ServiceManager.Documents.CreateDocument(
                    DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Design), _factory.Guid, ConfigRes.Design, true, null, null);
            }
            else
            {
                document = (SqlDocument)ServiceManager.Documents.CreateDocument(
                    DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Text), _factory.Guid, ConfigRes.Text, true, null, null);
            }

            document.ConnectionSupport = dataConnection.ConnectionSupport;
            document.Sql = sqlText;
            // Virtual marks the document as backed by the component, not by a file.
            document.Virtual = true;

            // Initialize the parameters if available
            if (command != null && command.Parameters.Count > 0)
                CloneCollection(command.Parameters, document.SqlExecutor.Parameters);

            document.Name = DocumentName(component);
            // Hook sync events
            documentsToComponents.Add(new DictionaryEntry(document, component));

            ServiceManager.Windows.CreateDocumentWindow(document);
        }

        public virtual void SynchronizeWithExplorer(IComponent component)
        {
            IDbConnection dbConnection = component as IDbConnection;
            if (dbConnection == null)
            {
                dbConnection = GetComponentConnection(component);
            }
            // May prompt to register a new connection; with no connection nothing is selected.
            IDataConnection dataConnection = GetDataConnection(dbConnection, true);
            IToolWindow explorer = (IToolWindow)ServiceManager.Explorer.Window;

            try
            {
                if (dataConnection != null)
                {
                    explorer.Activate();
                    ServiceManager.Explorer.HierarchyWindow.SelectNode(dataConnection, true);
                    // Opened before expanding so the node can list its children; failures are
                    // shown in the explorer.
                    dataConnection.Open();
                    ServiceManager.Explorer.HierarchyWindow.ExpandNode(dataConnection);
                }
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(explorer.HostedControl, ex);
            }
        }

        #endregion
    }
}
