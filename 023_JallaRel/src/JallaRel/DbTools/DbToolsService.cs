/*
 * Implements the IDbToolsService calls an outside host makes to find, edit, execute, debug and
 * fetch data for SQL text and database objects. Provider-specific compilation and parameter
 * creation are left to subclasses identified by ProviderId. Most public methods first resolve a
 * registered connection through GetDataConnection and open it with EnsureConnection. They then
 * drive documents, the explorer, the debugger or a SqlExecutor through ServiceManager. Failed
 * checks go through ShowWarning, which throws, so each public method's catch passes them to
 * ServiceManager.HandleException. SqlSourceNotifier pairs an external ISqlSource with an open SQL
 * document; these pairs live in sourceNotifers and are updated from the document saved and closed
 * events subscribed in Init.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using JallaRel.Common;
using SR = JallaRel.DbTools.SR;
using ConfigRes = JallaRel.DbTools.Utils.ConfigRes;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Base for provider services: a subclass supplies ProviderId, Compile and AddCommandParamter,
	/// and construction needs the provider registered under ProviderId.
	/// </summary>
	public abstract class DbToolsService: IDbToolsService
	{
        #region Общие свойства

        /// <summary>
        /// Provider factory set in Init from the provider registered under ProviderId. It creates
        /// connection string builders, connection supports and syntax parsers by name.
        /// </summary>
        protected IDatabaseProviderObjectFactory objectFactory;

        /// <summary>
        /// Read by Init from inside the base constructor, so a subclass must return it without
        /// relying on its own constructor body having run.
        /// </summary>
        protected abstract Guid ProviderId { get; }

        #endregion

        #region Общие методы

		/// <summary>
		/// Any failure in Init is rewrapped with a message about the required host environment,
		/// keeping the original exception as the inner one. This includes design mode or a missing
		/// provider registry.
		/// </summary>
		public DbToolsService()
		{
            try
            {
                Init();
            }
            catch (Exception E)
            {
                throw new Exception(
                    "This COM object must be created either under Borland BDS or under MSVS IDE\r\n" +
                    "with installed \"JallaRel Database Developer Tools\" product only.", E);
            }
		}

        /// <summary>
        /// Called by ExecuteSql for a 'compile:' request naming a procedure or function; debug
        /// carries whether the request was also a debug request.
        /// </summary>
        protected abstract void Compile(IDbObject dbObject, bool debug);

        #endregion

        #region IDbToolsService Members
        /// <summary>
        /// Empty unless a subclass assigns it; ExecuteSql copies it into every DebugTarget it
        /// starts a session with.
        /// </summary>
        protected Guid dbObjectDebuggerId = Guid.Empty;
        /// <summary>
        /// Live SqlSourceNotifier objects, one per source opened by EditSql, searched by reference
        /// in FindSource. Entries leave on document close or source deletion. While a source has an
        /// entry here, ExecuteSql and RetrieveData don't close it.
        /// </summary>
        protected ArrayList sourceNotifers = new ArrayList();

        /// <summary>
        /// Looks for a registered connection of this provider whose login is equivalent to
        /// connectionString; the first match in ServiceManager.Connections wins. With no match and
        /// forceCreate true, the user is asked; on yes, a new connection is registered from the
        /// string and the connection list saved. Returns null for an empty string, a refusal, or no
        /// match with forceCreate false.
        /// </summary>
        protected IDataConnection GetDataConnection(string connectionString, bool forceCreate)
        {
            if (Utils.MiscUtils.IsEmpty(connectionString))
                return null;
            IDataConnection result = null;
            bool savePassword = false;
            // The provider's builder parses the string only to see whether it carries a password.
            // A created connection keeps its password exactly when one was present, e.g. a string
            // with a non-empty Password gives SavePassword true.
            DbConnectionStringBuilder rebuilder =
                (DbConnectionStringBuilder)objectFactory.CreateObject(
                    "ConnectionString");
            rebuilder.ConnectionString = connectionString;
            savePassword = !Utils.MiscUtils.IsEmpty((string)rebuilder["Password"]);
            foreach (IDataConnection cnn in ServiceManager.Connections)
                if (cnn.Provider == ProviderId &&
                    cnn.ConnectionSupport.LoginEquivalentTo(connectionString))
                {
                    result = cnn;
                    break;
                }
            if (result == null &&
                forceCreate && ServiceManager.Messages.AskQuestion(null, SR.NoSuitableConnection))
            {
                IDataConnectionSupport support =
                    (IDataConnectionSupport)objectFactory.CreateObject(
                        "DataConnectionSupport");
                support.ConnectionString = connectionString;
                result = ServiceManager.Connections.AddConnection(support);
                // Set after AddConnection and before SaveConnections, so the saved list records
                // whether the password is kept.
                result.SavePassword = savePassword;
                ServiceManager.Connections.SaveConnections();
            }
            return result;
        }

        /// <summary>
        /// Opens cnn if it is not open yet, preferring the password carried by connectionString.
        /// Returns at once for an empty string, a null connection or a connection already open.
        /// </summary>
        internal void EnsureConnection(string connectionString, IDataConnection cnn)
        {
            if (Utils.MiscUtils.IsEmpty(connectionString) || cnn == null || cnn.IsOpen)
                return;
            IDataConnectionSupport support = cnn.ConnectionSupport;
            
            // Plain builders parse both strings, so the password keys can be compared and the
            // stored string rewritten with only that key changed.
            DbConnectionStringBuilder oldCnn = new DbConnectionStringBuilder();
            DbConnectionStringBuilder newCnn = new DbConnectionStringBuilder();
            oldCnn.ConnectionString = support.ConnectionString;
            newCnn.ConnectionString = connectionString;

            string oldPwd = null;
            string newPwd = null;
            if (oldCnn.ContainsKey("Password"))
                oldPwd = oldCnn["Password"] as string;
            if (newCnn.ContainsKey("Password"))
                newPwd = newCnn["Password"] as string;
            
            bool savePwd = cnn.SavePassword;
            // No change is needed when the request has no password, or has the same password
            // already saved with the connection; the stored string is then opened as is.
            if (newPwd == null ||
                (newPwd == oldPwd && savePwd == true))
            {
                cnn.Open();
                return;
            }
            // Any other case writes the requested password into the stored string. E.g. stored
            // Password=a and requested Password=b leave the connection's string holding b after
            // the call, whether or not Open succeeds.
            oldCnn["Password"] = newPwd;
            try
            {
                // SavePassword is forced on around the assignment and Open, and the finally
                // restores the user's earlier choice even when Open throws.
                cnn.SavePassword = true;
                support.ConnectionString = oldCnn.ConnectionString;                
                cnn.Open();
            }
            finally
            {
                cnn.SavePassword = savePwd;
            }
        }

        /// <summary>
        /// Compares by reference, so a different ISqlSource object with the same SQL is not found;
        /// returns null when no notifier owns the source.
        /// </summary>
        protected SqlSourceNotifier FindSource(ISqlSource source)
        {
            foreach (SqlSourceNotifier notifier in sourceNotifers)
                if (notifier.source == source)
                    return notifier;
            return null;
        }

        /// <summary>
        /// Copies the source's parameters into a command's collection, mapping ParameterType to
        /// ParameterDirection; a type outside the four known ones stays Input. The collection is
        /// cleared only when the source has at least one parameter, so with zero parameters
        /// existing entries remain.
        /// </summary>
        protected void AssignCommandParameters(IDataParameterCollection parameters, ISqlSource source)
        {
            if (parameters == null || source == null || source.ParameterCount <= 0) return;
            parameters.Clear();
            for (int i = 0; i < source.ParameterCount; i++)
            {
                CommandParameterInfo pinfo;
                source.GetParameter(i, out pinfo);
                ParameterDirection dir = ParameterDirection.Input;

                if (pinfo.ParameterType == ParameterType.ptInput)
                    dir = ParameterDirection.Input;
                else if (pinfo.ParameterType == ParameterType.ptInputOutput)
                    dir = ParameterDirection.InputOutput;
                else if (pinfo.ParameterType == ParameterType.ptOutput)
                    dir = ParameterDirection.Output;
                else if (pinfo.ParameterType == ParameterType.ptResult)
                    dir = ParameterDirection.ReturnValue;

                // The provider subclass builds the real parameter object from the data type code,
                // direction and value.
                AddCommandParamter(parameters,
                    pinfo.Name, pinfo.DataType, dir, pinfo.Value);
            }
        }

        protected abstract void AddCommandParamter(IDataParameterCollection parameters, string name, int type, ParameterDirection dir, object val);

        /// <summary>
        /// Type code stored in CommandParameterInfo.DataType and later passed back to
        /// AddCommandParamter. The base uses the DbType number; a subclass can override it to use
        /// its own numbering.
        /// </summary>
        protected virtual int GetParameterType(System.Data.IDbDataParameter parameter)
        {
            return (int)parameter.DbType;
        }

        /// <summary>
        /// Reverse of AssignCommandParameters, writing a command's parameters back into the source.
        /// A null or empty collection sets the source's count to zero. Otherwise the count is set
        /// first, then indexes 0 to count-1 are filled in collection order.
        /// </summary>
        protected void RetrieveCommandParameters(ISqlSource source, IDataParameterCollection parameters)
        {
            if (parameters == null || parameters.Count <= 0)
            {
                source.ParameterCount = 0;
                return;
            }
            int i;
            int sz = parameters.Count;
            source.ParameterCount = sz;
            for (i = 0; i < sz; i++)
            {
                IDbDataParameter parameter = (IDbDataParameter)parameters[i];
                CommandParameterInfo pinfo = new CommandParameterInfo();
                pinfo.Name = parameter.ParameterName;

                if (parameter.Direction == ParameterDirection.Input)
                    pinfo.ParameterType = ParameterType.ptInput;
                else if (parameter.Direction == ParameterDirection.InputOutput)
                    pinfo.ParameterType = ParameterType.ptInputOutput;
                else if (parameter.Direction == ParameterDirection.Output)
                    pinfo.ParameterType = ParameterType.ptOutput;
                else if (parameter.Direction == ParameterDirection.ReturnValue)
                    pinfo.ParameterType = ParameterType.ptResult;

                pinfo.DataType = GetParameterType(parameter);
                pinfo.Value = parameter.Value;

                source.SetParameter(i, pinfo);
            }
        }

        /// <summary>
        /// Describes the object by name and type list through the connection support and opens it
        /// in a document. The cast needs the support to be a DataConnectionSupport.
        /// </summary>
        protected virtual void OpenDbObjectEditor(IDataConnectionSupport connection, string[] objectTypes, string fullName)
        {
            IDbObject dbObject = ((DataConnectionSupport)connection).DescribeDatabaseObject(fullName, true, objectTypes);
            DocumentUtils.ShowDbObject(null, dbObject);
        }

        /// <summary>
        /// Never returns normally. After the warning it throws OperationAbortedException, so
        /// callers use it as a guard and the lines after a failed check don't run.
        /// </summary>
        protected void ShowWarning(string text)
        {
            ServiceManager.Messages.ShowWarning(null, text);
            throw new OperationAbortedException();
        }

        /// <summary>
        /// With neither type nor name, selects, opens and expands the connection node in the
        /// explorer; otherwise resolves the object and selects its node. All failures end in
        /// HandleException rather than propagating to the caller.
        /// </summary>
        public void FindInDatabaseExplorer(string connectionString, string objectType, string fullName)
        {
            try
            {
                IDataConnection dataCon = GetDataConnection(connectionString, true);
                if (dataCon == null)
                    ShowWarning(SR.NoConnection);
                if (Utils.MiscUtils.IsEmpty(objectType) &&
                    Utils.MiscUtils.IsEmpty(fullName))
                {
                    ServiceManager.Explorer.Window.Activate();
                    ServiceManager.Explorer.HierarchyWindow.SelectNode(dataCon, true);
                    // The connection is opened after selecting its node and before ExpandNode runs
                    // on it.
                    EnsureConnection(connectionString, dataCon);
                    ServiceManager.Explorer.HierarchyWindow.ExpandNode(dataCon);
                }
                else
                {
                    if (Utils.MiscUtils.IsEmpty(fullName))
                        ShowWarning(SR.ObjectNameIsNotSpecified);
                    if (dataCon == null || !dataCon.IsValid)
                        ShowWarning(string.Format(SR.InvalidObjectLink, fullName));
                    // The wait indicator starts only after the checks above, and the finally stops
                    // it on every exit from the inner block, including warnings thrown there.
                    ServiceManager.Wait.Start();
                    try
                    {
                        DataConnectionSupport support = 
                                dataCon.ConnectionSupport as DataConnectionSupport;
                        EnsureConnection(connectionString, dataCon);
                        // objectType may list several comma-separated types, e.g. 'TABLE,VIEW'
                        // becomes two entries handed to CreateObjectByType.
                        DbObjects.DbObject obj = support.CreateObjectByType(fullName, true, true,
                            objectType.Split(',')) as DbObjects.DbObject;
                        if (obj == null)
                            ShowWarning(string.Format(ErrorsRes.ObjectNotExists, fullName));
                        obj.CheckObjectValid();
                        // In user-schema mode an object whose Owner differs from the connection's
                        // Database value is rejected as not showable.
                        if (support.SchemaType == SchemaType.stUserSchema &&
                            obj.Owner != support.Database)
                            ShowWarning(string.Format(ErrorsRes.ObjectCouldNotBeShown, fullName));
                        // ExpandPath walks the hierarchy along the object's path; a null node
                        // means the path could not be reached.
                        INode node = 
                            support.Hierarchy.ExpandPath(obj.GetPath(), false, true);
                        if (node == null)
                            ShowWarning(string.Format(ErrorsRes.ObjectCouldNotBeShown, fullName));
                        ServiceManager.Explorer.HierarchyWindow.SelectNode(node, true);
                        ServiceManager.Explorer.Window.Activate();
                    }
                    finally
                    {
                        ServiceManager.Wait.Stop();
                    }
                }
            }
            catch (Exception E)
            {
                ServiceManager.HandleException(this, E);
            }
        }

		/// <summary>
		/// Chooses among four paths by the Sql text and flags. A 'compile:' prefix followed by a
		/// Procedure or Function reference compiles. Debug with such a reference starts a debug
		/// session. Debug or compile on other text opens a temporary SQL document and steps into
		/// it. Anything else runs in the background through a SqlExecutor.
		/// </summary>
		public void ExecuteSql(ISqlSource source, bool debug)
		{
            try
            {
                if (source.Sql == null || source.Sql == string.Empty)
                    ShowWarning(debug ? SR.NothingToDebug : SR.NothingToExecute);
                IDataConnection dataCon = GetDataConnection(source.ConnectionString, true);
                if (dataCon == null)
                    ShowWarning(SR.NoConnection);
                EnsureConnection(source.ConnectionString, dataCon);
                IDataConnectionSupport dataConSup = dataCon.ConnectionSupport;
                string sqlText = source.Sql;
                // 'compile:' is eight characters, so Remove(0, 8) keeps the rest, e.g.
                // 'compile:Procedure:P1' becomes 'Procedure:P1'.
                bool compile = source.Sql.StartsWith("compile:");
                if (compile) sqlText = source.Sql.Remove(0, 8);
                if ((debug || compile) && (
                        sqlText.StartsWith("Procedure") ||
                        sqlText.StartsWith("Function")))
                {
                    // Splits at the first colon only, so the name may itself contain colons. E.g.
                    // 'Procedure,Function:PKG.F' gives types Procedure and Function and name
                    // PKG.F.
                    string[] parts = sqlText.Split(new char[] {':'}, 2);
                    if (parts.Length < 2 || parts[1] == string.Empty)
                        ShowWarning(SR.NothingToDebug);

                    string[] dboTypes = parts[0].Split(new char[] { ',' });
                    string dboName = parts[1];

                    if (Utils.MiscUtils.IsEmpty(dboName))
                        ShowWarning(SR.ObjectNameIsNotSpecified);

                    IDbObject dbObject = ((DataConnectionSupport)dataConSup).CreateObjectByType(dboName, true, false, dboTypes);
                    if (dbObject == null)
                        ShowWarning(string.Format(ErrorsRes.ObjectNotExists, dboName));
                    // A debug request without compile hands the object to the debugger with this
                    // service's engine id. A compile request goes to the provider's Compile with
                    // the debug flag.
                    if (!compile)
                    {
                        DebugTarget target = new DebugTarget();
                        target.DebugEngineId = this.dbObjectDebuggerId;
                        target.TargetType = DebugTargetType.TargetFile;
                        target.TargetData = dbObject;

                        ServiceManager.Debugger.StartDebugSession(target);
                    }
                    else
                        Compile(dbObject, debug);
                }
                else
                if (debug || compile)
                {
                    // Debugging free text: a document with the text view is created, filled with
                    // the SQL, connection and parameters, and shown in a window before stepping
                    // in.
                    IDebugDocument document = ServiceManager.Documents.CreateDocument(
                        DocumentUtils.GenerateSqlMoniker(source.Name, ConfigRes.Text), 
                        ProviderId, 
                        ConfigRes.Text, 
                        true, 
                        null, 
                        null) as IDebugDocument;
                    if (document == null) return;
                    ((ISqlDocument)document).Sql = sqlText;
                    document.ConnectionSupport = dataConSup;
                    AssignCommandParameters(((SqlDocument)document).SqlExecutor.Parameters, source);
                    IWindow window = ServiceManager.Windows.CreateDocumentWindow(document);
                    if (window == null) return;
                    ((SqlSyntaxParser)(document.Views[ConfigRes.Text].Control as 
                        ITextEditor).Parser).ReparseText();
                    ICommand command = ServiceManager.Commands.FindCommand(ConfigRes.CmdDebugStepInto, ConfigRes.GroupDebugger);
                    ICommandTarget target1 = document as ICommandTarget;
                    if (command != null && target1 != null &&
                        target1.UpdateCommand(command) == CommandStatus.csEnabled && command.Enabled)
                        target1.InvokeCommand(command);
                    else
                        ShowWarning(SR.NothingToDebug);
                }
                else
                {
                    // The executor is not stored here. The SqlExecutorEventHandler created below
                    // stays reachable through the executor's event subscriptions until Done and
                    // routes results to the data view.
                    SqlExecutor executor = dataConSup.Factory.CreateObject("SqlExecutor")
                        as SqlExecutor;
                    if (executor == null) return;
                    executor.ConnectionSupport = dataConSup;
                    executor.Sql = sqlText;
                    AssignCommandParameters(executor.Parameters, source);
                    new SqlExecutorEventHandler(executor);
                    executor.Invoke();
                }
            }
            catch (Exception E)
            {
                ServiceManager.HandleException(this, E);
            }
            finally
            {
                // Runs even after warnings and errors. The source is closed unless an EditSql
                // notifier still owns it.
                if (source != null && FindSource(source) == null)
                    source.Close();
            }
		}

        /// <summary>
        /// Runs the source's SQL into a new data document or into the default data view. The target
        /// is shown only when execution did not throw a DbException.
        /// </summary>
        public void RetrieveData(ISqlSource source, bool asDocument)
        {
            try
            {
                IDataConnection dataCon = GetDataConnection(source.ConnectionString, true);
                if (dataCon == null)
                    ShowWarning(SR.NoConnection);
                EnsureConnection(source.ConnectionString, dataCon);

                ISqlDocument document = null;
                SqlExecutor executor = null;
                if (asDocument)
                {
                    document = ServiceManager.Documents.CreateDocument(
                        DocumentUtils.GenerateSqlMoniker(source.Name, ConfigRes.Data), 
                        this.ProviderId, 
                        ConfigRes.Data, 
                        true, 
                        null, 
                        null) as ISqlDocument;
                    if (document == null) return;
                    document.Sql = source.Sql;
                    document.ConnectionSupport = dataCon.ConnectionSupport;
                    document.Virtual = true;
                    executor = ((SqlDocument)document).SqlExecutor;
                }
                else
                {
                    IDataView dataView = ServiceManager.DataView.DefaultDataView;
                    dataView.ConnectionSupport = dataCon.ConnectionSupport;
                    executor = dataView.SqlExecutor as SqlExecutor;
                }
                executor.Sql = source.Sql;
                // Both flags are cleared before Invoke, so this path never runs in text mode or as
                // a fragmentary execution.
                executor.TextMode = false;
                executor.IsFragmentaryExecute = false;
                this.AssignCommandParameters(executor.Parameters, source);

                // отключаем выброс исключений в окно Messages
                string moniker = executor.Moniker;
                executor.Moniker = string.Empty;
                try
                {
                    try
                    {
                        // A DbException returns without creating the document window or activating
                        // the data view; other exceptions go on to the outer catch.
                        executor.Invoke();
                    }
                    // отключить отображение ошибок в контроле данных
                    catch (System.Data.Common.DbException)
                    {
                        // Специально обрубаем исключение вложенных процедур,
                        // считая что вызывающая программа отображывает его сама
                        return;
                    }
                }
                finally
                {
                    // восстанавливаем отображение исключение в окне Output
                    executor.Moniker = moniker;
                }

                // The document window is created only after data arrived; the data view case only
                // activates its window.
                if (asDocument)
                {
                    IWindow window = ServiceManager.Windows.CreateDocumentWindow(document);
                    if (window == null) return;
                }
                else
                {
                    ServiceManager.DataView.Window.Activate();
                }
             }
            catch (Exception E)
            {
                ServiceManager.HandleException(this, E);
            }
            finally
            {
                if (source != null && FindSource(source) == null)
                    source.Close();
            }
        }

        /// <summary>
        /// Opens the named object in an editor once the connection is found, validated and opened;
        /// objectType is split on commas into the type list.
        /// </summary>
        public void EditDatabaseObject(string connectionString, string objectType, string fullName)
        {
            try
            {
                IDataConnection dataCon = GetDataConnection(connectionString, true);
                if (dataCon == null)
                    ShowWarning(SR.NoConnection);
                if (Utils.MiscUtils.IsEmpty(fullName))
                    ShowWarning(SR.ObjectNameIsNotSpecified);
                if (!dataCon.IsValid)
                    ShowWarning(string.Format(SR.InvalidObjectLink, fullName));
                EnsureConnection(connectionString, dataCon);
                OpenDbObjectEditor(
                    (DataConnectionSupport)dataCon.ConnectionSupport,
                    objectType.Split(','), fullName);
            }
            catch (Exception E)
            {
                ServiceManager.HandleException(this, E);
            }
        }

        /// <summary>
        /// Reuses an existing notifier for the same source, switching its window to the design view
        /// for asQuery or the text view otherwise. Otherwise a new virtual document is created and
        /// bound to the source through a SqlSourceNotifier. It is registered only once its window
        /// exists. notifier stays null whenever no document ends up shown.
        /// </summary>
        public void EditSql(ISqlSource sqlSource, bool asQuery, out ISqlSourceNotifier notifier)
        {
            notifier = null;
            try
            {
                SqlSourceNotifier notif = FindSource(sqlSource);
                if (notif != null)
                {
                    notif.document.Window.Activate();
                    if (asQuery)
                        notif.document.Window.ActiveView = notif.document.Views[ConfigRes.Design];
                    else
                        notif.document.Window.ActiveView = notif.document.Views[ConfigRes.Text];
                    notifier = notif;
                    return;
                }

                IDataConnection dataCon = GetDataConnection(sqlSource.ConnectionString, true);
                // The query designer needs a connection, so it warns and returns without one; a
                // text editor opens even with no connection.
                if (dataCon == null && asQuery)
                {
                    ServiceManager.Messages.ShowWarning(null, SR.NoConnection);
                    return;
                }
                if (dataCon != null)
                    EnsureConnection(sqlSource.ConnectionString, dataCon);
                string viewId = asQuery ? ConfigRes.Design : ConfigRes.Text;
                string sqlMoniker = DocumentUtils.GenerateSqlMoniker(sqlSource.Name, viewId);
                ISqlDocument newDocument = ServiceManager.Documents.CreateDocument(
                    sqlMoniker, this.ProviderId, viewId, true, null, null) as ISqlDocument;
                if (newDocument == null) return;
                if (dataCon != null)
                    newDocument.ConnectionSupport = dataCon.ConnectionSupport;
                newDocument.Virtual = true;
                // The notifier constructor already names the document and loads SQL and parameters
                // from the source through Reload.
                notif = new SqlSourceNotifier(this, newDocument, sqlSource);
                IWindow window = ServiceManager.Windows.CreateDocumentWindow(newDocument);
                if (window == null) return;
                // Added only when a window was created, so a document without a window is not
                // tracked by the save and close handlers.
                sourceNotifers.Add(notif);
                notifier = notif;
            }
            catch (Exception E)
            {
                ServiceManager.HandleException(this, E);
            }
        }

        /// <summary>
        /// Lists valid connections of this provider. The full connection string is returned only
        /// for connections that save their password, otherwise the display string. Returns null
        /// after an error.
        /// </summary>
        public ConnectionInfo[] GetConnections()
        {
            try
            {
                ArrayList connections = new ArrayList();
                foreach (IDataConnection cnn in ServiceManager.Connections)
                    if (cnn.Provider == ProviderId && cnn.IsValid)
                        connections.Add(cnn);
                ConnectionInfo[] result = new ConnectionInfo[connections.Count];
                for (int i = 0; i < connections.Count; i++)
                {
                    IDataConnection connection = connections[i] as IDataConnection;
                    result[i].Name = connection.Name;
                    if (connection.SavePassword)
                        result[i].ConnectionString = connection.ConnectionSupport.ConnectionString;
                    else
                        result[i].ConnectionString = connection.DisplayConnectionString;
                }
                return result;
            }
            catch (Exception E)
            {
                ServiceManager.HandleException(this, E);
                return null;
            }
        }

        /// <summary>
        /// Creates an inplace SQL editor bound to this service; on failure editor is null and the
        /// error goes to HandleException.
        /// </summary>
        public void CreateSqlEditor(out ISqlEditor editor)
        {
            try
            {
                editor = new SqlEditorControl(this);
            }
            catch (Exception E)
            {
                ServiceManager.HandleException(this, E);
                editor = null;
            }
        }

        /// <summary>
        /// Collects the modified documents whose source belongs to the closing designer and shows
        /// one save prompt listing them, with Cancel disabled. On Yes only the entries selected in
        /// the list are saved. The list and documents were filled in the same order, so a list
        /// index finds its document. No dialog appears when nothing matches.
        /// </summary>
        public void DesignerClosing(string designerName)
        {
            try
            {
                ArrayList documents = null;
                Controls.SavePromptForm form = null;
                System.Windows.Forms.ListBox listBox = null;
                // documents, form and listBox are created together on the first match, so they are
                // either all null or all set.
                for (int i = 0; i < sourceNotifers.Count; i++)
                {
                    SqlSourceNotifier notifier = (SqlSourceNotifier)sourceNotifers[i];
                    if (notifier.source.DesignerName == designerName && notifier.document.Modified)
                    {
                        if (documents == null)
                        {
                            documents = new ArrayList();
                            form = new Controls.SavePromptForm();
                            form.btCancel.Enabled = false;
                            listBox = form.lbxDocuments;
                        }
                        documents.Add(notifier.document);
                        listBox.Items.Add(notifier.document.Name);
                    }
                }
                if (form != null && form.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    foreach (int index in listBox.SelectedIndices)
                        ServiceManager.Documents.SaveDocument((IDocument)documents[index], false, null);
                }
            }
            catch (Exception E)
            {
                ServiceManager.HandleException(this, E);
            }
        }

        /// <summary>
        /// Links an external ISqlSource with the document editing it. Source changes reload the
        /// document, document saves write SQL and parameters back, and deleting the source closes
        /// the document. Dispose clears all three references, and the source handlers check source
        /// for null to ignore calls after that.
        /// </summary>
        protected class SqlSourceNotifier : ISqlSourceNotifier, IDisposable
        {
            public ISqlDocument document;
            public ISqlSource source;
            protected DbToolsService service;

            public SqlSourceNotifier(DbToolsService service, ISqlDocument document, ISqlSource source)
            {
                this.source = source;
                this.document = document;
                this.service = service;
                UpdateDocumentName();
                Reload();
            }

            public void Dispose()
            {
                source = null;
                document = null;
                service = null;
            }

            /// <summary>
            /// A virtual document keeps its previous name as FileName before taking the source's
            /// name.
            /// </summary>
            public void UpdateDocumentName()
            {
                if (document.Virtual)
                    document.FileName = document.Name;
                document.Name = source.Name;
            }

            /// <summary>
            /// If the document has unsaved changes and the user declines the reload, the document
            /// is only activated. Otherwise SQL and parameters are copied from the source and the
            /// document marked unmodified. A connection error along the way is reported but does
            /// not stop the reload.
            /// </summary>
            public void Reload()
            {
                if (document.Modified &&
                    !ServiceManager.Messages.AskQuestion(null, SR.AskReloadSql, document.Name))
                {
                    document.Window.Activate();
                    return;
                }
                try
                {
                    // forceCreate is false, so a reload never prompts to create a connection.
                    IDataConnection cnn = service.GetDataConnection(source.ConnectionString, false);
                    if (cnn != null)
                    {
                        // ConnectionSupport is replaced only when it is missing or belongs to
                        // another connection.
                        if (document.ConnectionSupport == null ||
                            !(cnn == document.ConnectionSupport.DataConnection))
                            document.ConnectionSupport = cnn.ConnectionSupport;
                    }
                }
                catch (Exception e)
                {
                    ServiceManager.HandleException (this, e);
                }
                
                document.Sql = source.Sql;
                // Parameters are assigned after the SQL, and Modified is cleared last so the
                // loaded content counts as unchanged.
                service.AssignCommandParameters(
                    ((SqlDocument)document).SqlExecutor.Parameters, source);
                ((SqlDocument)document).Modified = false;
            }

            /// <summary>
            /// Writes the document's SQL and then the executor's parameters back to the source;
            /// reached through the service's DocumentSaved handler.
            /// </summary>
            public void OnDocumentSaved()
            {
                source.Sql = document.Sql;
                service.RetrieveCommandParameters(source,
                    ((SqlDocument)document).SqlExecutor.Parameters);
            }

            /// <summary>
            /// Does nothing once source is null, which is the case after Dispose or after
            /// OnSqlSourceDeleted has detached it.
            /// </summary>
            public void OnDocumentClosed()
            {
                if (source != null)
                    source.Close();
            }

            public void OnSqlSourceChanged()
            {
                try
                {
                    if (source == null)
                        return; // Notifier has been disposed by client program
                    Reload();
                }
                catch (Exception e)
                {
                    ServiceManager.HandleException(this, e);
                }
            }

            /// <summary>
            /// Closes the document discarding changes, then asks the service to dispose this
            /// notifier and drop it from sourceNotifers.
            /// </summary>
            public void OnSqlSourceDeleted()
            {
                try
                {
                    if (source == null)
                        return; // Notifier has been disposed by client program
                    source = null; // предотвратим обратный вызов для sourceNotifier
                    ServiceManager.Documents.CloseDocument(document, SaveChanges.scDiscardChanges);
                    if (service != null)
                        service.OnSqlSourceDeleted(this);
                }
                catch (Exception e)
                {
                    ServiceManager.HandleException(this, e);
                }
            }

            public void OnSqlSourceRenamed(string prevName)
            {
                try
                {
                    if (source == null)
                        return; // Notifier has been disposed by client program
                    UpdateDocumentName();
                }
                catch (Exception e)
                {
                    ServiceManager.HandleException(this, e);
                }
            }
        }

        /// <summary>
        /// Disposes first, then removes, so the removed notifier holds no references; a notifier
        /// not in the list is only disposed.
        /// </summary>
        protected void OnSqlSourceDeleted(SqlSourceNotifier notifier)
        {
            notifier.Dispose();
            if (sourceNotifers.Contains(notifier))
                sourceNotifers.Remove(notifier);
        }

        /// <summary>
        /// Only the first notifier whose document is the saved one writes back to its source; saves
        /// of untracked documents are ignored.
        /// </summary>
        private void docments_DocumentSaved(object sender, DocumentSavedEventArgs e)
        {
            foreach (SqlSourceNotifier notifier in sourceNotifers)
                if (notifier.document == e.Document)
                {
                    notifier.OnDocumentSaved();
                    break;
                }
        }

        /// <summary>
        /// Closes the matching notifier's source, disposes it and removes it by index. If closing
        /// already took the notifier out of the list, the loop stops instead of calling RemoveAt on
        /// a list that has changed.
        /// </summary>
        private void docments_DocumentClosed(object sender, DocumentEventArgs e)
        {
            for (int i = 0; i < sourceNotifers.Count; i++)
            {
                SqlSourceNotifier notifier = (SqlSourceNotifier)sourceNotifers[i];
                if (notifier.document == e.Document)
                {
                    notifier.OnDocumentClosed();
                    notifier.Dispose();
                    if (!sourceNotifers.Contains(notifier))
                        break;
                    sourceNotifers.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Inplace SQL editor for an external host using this provider's syntax parser. Each member
        /// catches its own errors and falls back to false, zero, an empty string or read-only.
        /// </summary>
        protected class SqlEditorControl : ISqlEditor
        {
            private ITextEditor control;
            private DbToolsService service;
            /// <summary>
            /// Read-only background color the editor had at creation, restored when ReadOnly is
            /// turned off.
            /// </summary>
            private int oldReadOnlyColor;
            /// <summary>
            /// Set by every TextChanged event through ParserChange and cleared only when the host
            /// assigns Modified.
            /// </summary>
            private bool modified;

            public SqlEditorControl(DbToolsService service)
            {
                this.service = service;
                // Active-line highlighting is switched off. A parser from this provider's factory
                // is attached under the inplace moniker before TextChanged is hooked.
                this.control = ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor") as ITextEditor;
                this.control.SetProperty(TextEditorProperty.epHighlightActiveLine, 0);
                this.oldReadOnlyColor = this.control.GetProperty (TextEditorProperty.epReadOnlyBackColor);
                ICodeSyntaxParser parser = service.objectFactory.CreateObject("SyntaxParser") as ICodeSyntaxParser;
                parser.DocumentMoniker = "InplaceSqlEditor";
                this.control.Parser = parser;
                this.control.TextChanged += new EventHandler(this.ParserChange);
            }

            private void ParserChange(object sender, EventArgs e)
            {
                modified = true;
            }

            /// <summary>
            /// Points code completion at the matching registered connection, opening it first. An
            /// empty string or no match sets the completion provider to null. No connection is ever
            /// created here.
            /// </summary>
            public void SetConnection(string connectionString)
            {
                try
                {
                    IDataConnection dataCon = null;
                    // источники неизвестного типа могут иметь пустую строку соединения
                    if (!Utils.MiscUtils.IsEmpty(connectionString))
                        dataCon = service.GetDataConnection(connectionString, false);
                    IDbCompletionProvider compProvider = null;
                    if (dataCon != null)
                    {
                        service.EnsureConnection (connectionString, dataCon);
                        compProvider = 
                            ((DataConnectionSupport)dataCon.ConnectionSupport).CompletionProvider;
                    }
                    ((IntelliSense.SqlCompletionRepository)((SqlSyntaxParser)control.Parser).CompletionRepository).CodeCompletionProvider =
                        compProvider;
                }
                catch (Exception e)
                {
                    ServiceManager.HandleException (this, e); 
                }
            }

            public bool Modified
            {
                get
                {
                    try
                    {
                        return modified;
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException (this, e); 
                        return false;
                    }
                }
                set
                {
                    try
                    {
                        modified = value;
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException (this, e); 
                    }
                }
            }

            /// <summary>
            /// Window handle of the inner editor, or IntPtr.Zero when reading it fails.
            /// </summary>
            public IntPtr Handle
            {
                get
                {
                    try
                    {
                        return control.Handle;
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException (this, e); 
                        return IntPtr.Zero;
                    }
                }
            }

            public string Text
            {
                get
                {
                    try
                    {
                        return control.Text;
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException (this, e); 
                        return string.Empty;
                    }
                }
                set
                {
                    try
                    {
                        control.Text = value;
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException (this, e); 
                    }
                }
            }

            /// <summary>
            /// A failed read reports true, so an unreadable state is treated as read-only.
            /// </summary>
            public bool ReadOnly
            {
                get
                {
                    try
                    {
                        return control.ReadOnly;
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException (this, e); 
                        return true;
                    }
                }
                set
                {
                    try
                    {
                        control.ReadOnly = value;
                        // Read-only shows the system control color as background; turning it off
                        // restores the color saved at construction.
                        if (value)
                            control.SetProperty(TextEditorProperty.epReadOnlyBackColor,
                                System.Drawing.SystemColors.Control.ToArgb());
                        else
                            control.SetProperty(TextEditorProperty.epReadOnlyBackColor, this.oldReadOnlyColor);
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException (this, e); 
                    }
                }
            }
        }
        #endregion

        #region Other methods

        /// <summary>
        /// Outside design mode and with a provider registry, fetches this provider's factory and
        /// subscribes to document saved and closed events that drive the notifiers. Otherwise it
        /// throws, and the constructor rewraps the exception.
        /// </summary>
        private void Init()
        {
            if (!ServiceManager.DesignMode && ServiceManager.Providers != null)
            {
                this.objectFactory = 
                    ServiceManager.Providers[this.ProviderId].CreateObject("Factory") 
                    as IDatabaseProviderObjectFactory;
                ServiceManager.Documents.DocumentSaved += 
                    new DocumentSavedEventHandler(docments_DocumentSaved);
                ServiceManager.Documents.DocumentClosed += 
                    new DocumentEventHandler(docments_DocumentClosed);
            }
            else
                throw new Exception("no provider service");
        }

        #endregion
	}

    #region SqlExecutorEventHandler class

    /// <summary>
    /// Carries results of a plain ExecuteSql run to the default data view until the executor
    /// reports Done. The instance is reachable only through the executor's event delegates.
    /// </summary>
    internal class SqlExecutorEventHandler
    {
        private SqlExecutor executor;

        /// <summary>
        /// Finalization stays suppressed while both handlers are subscribed and is re-registered in
        /// executor_Done after they are removed.
        /// </summary>
        public SqlExecutorEventHandler (SqlExecutor executor)
        {
            System.GC.SuppressFinalize (this);   // отключаем деструктор
            this.executor = executor;
            executor.Done += new AsyncOperationEventHandler (executor_Done);
            executor.ShowData += new ShowDataEventHandler(executor_ShowData);
        }

        /// <summary>
        /// Removing freshly built delegates works because delegate equality compares target and
        /// method. Clearing executor ends the link between the two objects.
        /// </summary>
        void executor_Done (object sender, AsyncOperationEventArgs e)
        {
            this.executor.ShowData -= new ShowDataEventHandler(executor_ShowData);
            this.executor.Done -= new AsyncOperationEventHandler (this.executor_Done);
            this.executor = null;
            System.GC.ReRegisterForFinalize (this);  // восстанавливаем деструктор
        }

        /// <summary>
        /// Results arriving while the data view is refreshing are dropped; otherwise the view takes
        /// the executor's connection and shows the DataSet.
        /// </summary>
        private void executor_ShowData(System.Data.DataSet result)
        {
            IDataView dataView = ServiceManager.DataView.DefaultDataView;
            if (dataView.IsRefreshing)
                return; // идет выполнение запроса, результаты которого нас больше не интересуют.
            dataView.ConnectionSupport = executor.ConnectionSupport;
            dataView.ViewData(result);
        }
    }

    #endregion
}
