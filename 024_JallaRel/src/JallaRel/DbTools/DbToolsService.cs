/*
 * Connects a host environment's SQL sources and database object requests to a single database
 * provider's connections, documents, explorer tree and debugger. A derived class supplies
 * ProviderId and Compile, and the constructor looks up that provider's object factory and
 * subscribes to document save and close events. Public entry points get or create a matching
 * connection, open it with any password in the request, and then run SQL, fetch data, open editors
 * or select explorer nodes. SqlSourceNotifier objects kept in sourceNotifers tie each editor
 * document to its ISqlSource. Saves and closes of those documents are pushed back to the source,
 * and ExecuteSql and RetrieveData close a source only when no notifier tracks it.
 */
namespace JallaRel.DbTools
{
  using System;
  using System.Collections;
  using System.Windows.Forms;

  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.DbObjects;
  using JallaRel.DbTools.Data;
  using JallaRel.DbTools.Utils;

  /// <summary>
  /// Base for one provider's tools service. ProviderId is read from the constructor through
  /// Initialize, so an override must not depend on state that a derived constructor sets.
  /// </summary>
  public abstract class DbToolsService : IDbToolsService
  {
    /// <summary>
    /// Created in Initialize from the provider registered under ProviderId. It builds
    /// connection-string builders, connection supports and syntax parsers for the rest of the
    /// class.
    /// </summary>
    protected IDatabaseProviderObjectFactory objectFactory;
    /// <summary>
    /// Copied into every DebugTarget that ExecuteSql starts. Nothing here assigns it, so it stays
    /// Guid.Empty unless a derived class sets it.
    /// </summary>
    protected Guid dbObjectDebuggerId = Guid.Empty;
    /// <summary>
    /// SqlSourceNotifier entries for editor documents opened by EditSql. An entry is added only
    /// after its window exists and is removed on document close or source deletion.
    /// </summary>
    protected ArrayList sourceNotifers = new ArrayList();

    /// <summary>
    /// Selects the provider in Initialize and filters connections in GetDataConnection and
    /// GetConnections, so only this provider's connections are matched.
    /// </summary>
    protected abstract Guid ProviderId
    {
      get;
    }

    /// <summary>
    /// Called by ExecuteSql only for SQL of the form "compile:Procedure:name" or
    /// "compile:Function:name", after the object has been resolved.
    /// </summary>
    protected abstract void Compile(IDbObject dbObject, bool debug);

    /// <summary>
    /// Any failure in Initialize, including its own "no provider service" exception, is rethrown as
    /// a new Exception with the original kept as the inner exception, so the object cannot be
    /// created outside a working host.
    /// </summary>
    public DbToolsService()
    {
      try
      {
        Initialize();
      }
      catch (Exception err)
      {
        throw new Exception("This COM object must be created either under Borland BDS or under MSVS IDE\r\nwith installed \"Devart Database Developer Tools\" product only.", err);
      }
    }

    /// <summary>
    /// Needs the host outside design mode with a provider list present, and throws otherwise. The
    /// two event subscriptions drive OnDocumentSaved and OnDocumentClosed, which keep notifiers and
    /// sources in step.
    /// </summary>
    private void Initialize()
    {
      if (!ServiceManager.DesignMode && ServiceManager.Providers != null)
      {
        objectFactory = ServiceManager.Providers[ProviderId].CreateObject("Factory") as IDatabaseProviderObjectFactory;
        ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(OnDocumentSaved);
        ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(OnDocumentClosed);
        return;
      }
      throw new Exception("no provider service");
    }

    /// <summary>
    /// Returns null for an empty string. Otherwise it returns the first registered connection of
    /// this provider whose login is equivalent to the string. Only when none matches, forceCreate
    /// is set and the user agrees does it create, register and persist a new connection; if the
    /// user declines, the result is null.
    /// </summary>
    protected IDataConnection GetDataConnection(string connectionString, bool forceCreate)
    {
      if (MiscUtils.IsEmpty(connectionString))
        return null;

      IDataConnection connection = null;
      System.Data.Common.DbConnectionStringBuilder builder = (JallaRel.Common.DbConnectionStringBuilder)objectFactory.CreateObject("ConnectionString");
      builder.ConnectionString = connectionString;
      // A new connection saves its password only when the requested string carries a non-empty
      // one. For example, "...;Password=x" gives true, while "...;Password=" gives false.
      bool savePassword = !MiscUtils.IsEmpty((string)builder["Password"]);

      foreach (IDataConnection item in (IEnumerable)ServiceManager.Connections)
      {
        if (item.Provider == ProviderId && item.ConnectionSupport.LoginEquivalentTo(connectionString))
        {
          connection = item;
          break;
        }
      }

      // The && order means the question is shown only when no match was found and creation was
      // requested.
      if (connection == null && forceCreate && ServiceManager.Messages.AskQuestion((IWin32Window)null, ResourceStrings2.CreateConnectionQuestion()))
      {
        IDataConnectionSupport support = (IDataConnectionSupport)objectFactory.CreateObject("DataConnectionSupport");
        support.ConnectionString = connectionString;
        connection = ServiceManager.Connections.AddConnection(support);
        connection.SavePassword = savePassword;
        // Persists the connection list as soon as the new entry has been added.
        ServiceManager.Connections.SaveConnections();
      }
      return connection;
    }

    /// <summary>
    /// Does nothing for an empty string, a null connection or a connection that is already open. A
    /// connection is opened as it stands when the request has no password, or when the password
    /// matches and is saved. Otherwise the requested password is written into the connection's own
    /// string before opening.
    /// </summary>
    internal void OpenConnection(string connectionString, IDataConnection connection)
    {
      if (MiscUtils.IsEmpty(connectionString) || connection == null || connection.IsOpen)
        return;

      IDataConnectionSupport support = connection.ConnectionSupport;
      System.Data.Common.DbConnectionStringBuilder current = new JallaRel.Common.DbConnectionStringBuilder();
      System.Data.Common.DbConnectionStringBuilder requested = new JallaRel.Common.DbConnectionStringBuilder();
      current.ConnectionString = support.ConnectionString;
      requested.ConnectionString = connectionString;

      string currentPassword = null;
      string requestedPassword = null;
      if (current.ContainsKey("Password"))
        currentPassword = current["Password"] as string;
      if (requested.ContainsKey("Password"))
        requestedPassword = requested["Password"] as string;

      bool savePassword = connection.SavePassword;
      // Example: if the stored string has Password=a with SavePassword true and the request has
      // Password=a, the connection opens directly. If the request has Password=b, the branch is
      // skipped and b is merged in.
      if (requestedPassword == null || (requestedPassword == currentPassword && savePassword))
      {
        connection.Open();
        return;
      }

      // Only the password key is replaced, so every other setting of the existing connection
      // string is kept. The support keeps this updated string after the call; only SavePassword is
      // put back.
      current["Password"] = requestedPassword;
      try
      {
        // SavePassword is forced to true while the new string is applied and the connection opens.
        // The finally block restores the caller's value even if Open throws.
        connection.SavePassword = true;
        support.ConnectionString = current.ConnectionString;
        connection.Open();
      }
      finally
      {
        connection.SavePassword = savePassword;
      }
    }

    /// <summary>
    /// Linear search by reference over the registered notifiers, returning null when the source is
    /// not tracked.
    /// </summary>
    protected SqlSourceNotifier FindSource(ISqlSource source)
    {
      foreach (SqlSourceNotifier notifier in sourceNotifers)
      {
        if (notifier.Source == source)
          return notifier;
      }
      return null;
    }

    /// <summary>
    /// Copies the source's parameters into an ADO.NET parameter collection. When either argument is
    /// null or the count is zero or less, the collection is left as it is. Otherwise it is cleared
    /// first, so it ends up holding only what AddCommandParamter adds for each index.
    /// </summary>
    protected void AssignCommandParameters(System.Data.IDataParameterCollection parameters, ISqlSource source)
    {
      if (parameters == null || source == null || source.ParameterCount <= 0)
        return;

      parameters.Clear();
      for (int i = 0; i < source.ParameterCount; i++)
      {
        CommandParameterInfo info;
        source.GetParameter(i, out info);
        System.Data.ParameterDirection direction = System.Data.ParameterDirection.Input;
        // Maps each ParameterType to the ADO.NET direction of the same name; any other value keeps
        // the Input default.
        if (info.ParameterType == ParameterType.Input)
          direction = System.Data.ParameterDirection.Input;
        else if (info.ParameterType == ParameterType.InputOutput)
          direction = System.Data.ParameterDirection.InputOutput;
        else if (info.ParameterType == ParameterType.Output)
          direction = System.Data.ParameterDirection.Output;
        else if (info.ParameterType == ParameterType.ReturnValue)
          direction = System.Data.ParameterDirection.ReturnValue;
        AddCommandParamter(parameters, info.Name, info.DataType, direction, info.Value);
      }
    }

    /// <summary>
    /// Empty in this class, so AssignCommandParameters leaves the cleared collection empty unless a
    /// derived class creates the provider parameter here. The int type is the same value that
    /// GetParameterType produces.
    /// </summary>
    protected virtual void AddCommandParamter(System.Data.IDataParameterCollection parameters, string name, int type, System.Data.ParameterDirection dir, object val)
    {
    }

    /// <summary>
    /// Default type code is the numeric DbType. RetrieveCommandParameters stores it in
    /// CommandParameterInfo.DataType, and AssignCommandParameters later hands it back to
    /// AddCommandParamter.
    /// </summary>
    protected virtual int GetParameterType(System.Data.IDbDataParameter parameter)
    {
      return (int)parameter.DbType;
    }

    /// <summary>
    /// Reverse of AssignCommandParameters: writes each parameter back into the source at the same
    /// index. A null or empty collection sets the source's count to 0.
    /// </summary>
    protected void RetrieveCommandParameters(ISqlSource source, System.Data.IDataParameterCollection parameters)
    {
      if (parameters != null && parameters.Count > 0)
      {
        int count = parameters.Count;
        // Count is set before any SetParameter call, so indices 0 to count-1 exist on the source
        // when they are written.
        source.ParameterCount = count;
        for (int i = 0; i < count; i++)
        {
          System.Data.IDbDataParameter parameter = (System.Data.IDbDataParameter)((IList)parameters)[i];
          CommandParameterInfo info = new CommandParameterInfo();
          info.Name = parameter.ParameterName;
          if (parameter.Direction == System.Data.ParameterDirection.Input)
            info.ParameterType = ParameterType.Input;
          else if (parameter.Direction == System.Data.ParameterDirection.InputOutput)
            info.ParameterType = ParameterType.InputOutput;
          else if (parameter.Direction == System.Data.ParameterDirection.Output)
            info.ParameterType = ParameterType.Output;
          else if (parameter.Direction == System.Data.ParameterDirection.ReturnValue)
            info.ParameterType = ParameterType.ReturnValue;
          info.DataType = GetParameterType(parameter);
          info.Value = parameter.Value;
          source.SetParameter(i, info);
        }
        return;
      }
      source.ParameterCount = 0;
    }

    /// <summary>
    /// Resolves the object by full name, trying the given candidate types, and opens it as a
    /// document with no explorer node. It is virtual so a provider can open a different editor.
    /// </summary>
    protected virtual void OpenDbObjectEditor(IDataConnectionSupport connection, string[] objectTypes, string fullName)
    {
      IDbObject dbObject = ((DataConnectionSupport)connection).DescribeDatabaseObject(fullName, true, objectTypes);
      DocumentHelper.OpenDbObjectDocument((IDbObjectNode)null, dbObject);
    }

    /// <summary>
    /// Always throws OperationAbortedException after the message, so no code after a ShowWarning
    /// call runs. Each public method's catch passes the exception to
    /// ServiceManager.HandleException.
    /// </summary>
    protected void ShowWarning(string text)
    {
      ServiceManager.Messages.ShowWarning((IWin32Window)null, text);
      throw new OperationAbortedException();
    }

    /// <summary>
    /// With both objectType and fullName empty, it selects, opens and expands the connection node.
    /// Otherwise it resolves the named object and expands the explorer tree down to it.
    /// </summary>
    public void FindInDatabaseExplorer(string connectionString, string objectType, string fullName)
    {
      try
      {
        IDataConnection connection = GetDataConnection(connectionString, true);
        if (connection == null)
          ShowWarning(ResourceStrings2.ConnectionNotFound());

        if (MiscUtils.IsEmpty(objectType) && MiscUtils.IsEmpty(fullName))
        {
          ServiceManager.Explorer.Window.Activate();
          // The node is selected first, and expanded only after OpenConnection has run.
          ServiceManager.Explorer.HierarchyWindow.SelectNode((INode)connection, true);
          OpenConnection(connectionString, connection);
          ServiceManager.Explorer.HierarchyWindow.ExpandNode((INode)connection);
        }
        else
        {
          // A type without a name is refused, while a name with no type falls through to object
          // lookup.
          if (MiscUtils.IsEmpty(fullName))
            ShowWarning(ResourceStrings2.ObjectNameNotSpecified());
          if (connection == null || !connection.IsValid)
            ShowWarning(string.Format(ResourceStrings2.InvalidConnection(), fullName));

          // The finally block stops the wait indicator even when a ShowWarning inside throws.
          ServiceManager.Wait.Start();
          try
          {
            DataConnectionSupport support = connection.ConnectionSupport as DataConnectionSupport;
            OpenConnection(connectionString, connection);
            // objectType is a comma-separated list of candidate types; for example,
            // "Procedure,Function" yields two entries.
            string[] objectTypes = objectType.Split(',');
            JallaRel.DbTools.DbObjects.DbObject dbObject = support.CreateObjectByType(fullName, true, true, objectTypes) as JallaRel.DbTools.DbObjects.DbObject;
            if (dbObject == null)
              ShowWarning(string.Format(ErrorsRes.ObjectNotExists, fullName));
            dbObject.CheckObjectValid();
            // In CurrentSchema mode, an object whose Owner differs from the connection's Database
            // is refused, even though it was found.
            if (support.SchemaType == SchemaType.CurrentSchema && dbObject.Owner != support.Database)
              ShowWarning(string.Format(ErrorsRes.ObjectCouldNotBeShown, fullName));
            // ExpandPath returns null when the object's path cannot be reached in the tree, which
            // ends in a warning.
            INode node = ((HierarchyBase)support.Hierarchy).ExpandPath(dbObject.GetPath(), false, true);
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
      catch (Exception err)
      {
        ServiceManager.HandleException(this, err);
      }
    }

    /// <summary>
    /// The SQL text chooses the mode. "compile:" followed by "Procedure:" or "Function:" and a name
    /// compiles that object. Without debug or the compile prefix, the SQL is run asynchronously.
    /// With debug, a Procedure/Function prefix starts a debug session on the object; any other text
    /// opens a new text document and invokes Step Into on it.
    /// </summary>
    public void ExecuteSql(ISqlSource source, bool debug)
    {
      try
      {
        try
        {
          if (MiscUtils.IsEmpty(source.ConnectionString))
            ShowWarning(ResourceStrings2.ConnectionNotFound());
          if (source.Sql == null || source.Sql == string.Empty)
            ShowWarning(debug ? ResourceStrings2.NothingToDebug() : ResourceStrings2.NothingToExecute());

          IDataConnection connection = GetDataConnection(source.ConnectionString, true);
          if (connection == null)
            ShowWarning(ResourceStrings2.ConnectionNotFound());
          OpenConnection(source.ConnectionString, connection);

          IDataConnectionSupport support = connection.ConnectionSupport;
          string sql = source.Sql;
          // Remove(0, 8) strips exactly the eight characters of "compile:". For example,
          // "compile:Procedure:PKG.P1" becomes "Procedure:PKG.P1".
          bool compile = source.Sql.StartsWith("compile:");
          if (compile)
            sql = source.Sql.Remove(0, 8);

          if (debug || compile)
          {
            if (sql.StartsWith("Procedure") || sql.StartsWith("Function"))
            {
              // Splitting into at most two parts keeps any later colons in the name. For example,
              // "Function:a:b" gives types "Function" and name "a:b", and "Procedure,Function:x"
              // gives two candidate types.
              string[] parts = sql.Split(new char[] { ':' }, 2);
              if (parts.Length < 2 || parts[1] == string.Empty)
              {
                ShowWarning(ResourceStrings2.NothingToDebug());
              }
              else
              {
                string[] objectTypes = parts[0].Split(',');
                string objectName = parts[1];
                if (MiscUtils.IsEmpty(objectName))
                  ShowWarning(ResourceStrings2.ObjectNameNotSpecified());
                IDbObject dbObject = ((DataConnectionSupport)support).CreateObjectByType(objectName, true, false, objectTypes);
                if (dbObject == null)
                {
                  ShowWarning(string.Format(ErrorsRes.ObjectNotExists, objectName));
                }
                else if (!compile)
                {
                  DebugTarget debugTarget = new DebugTarget();
                  debugTarget.DebugEngineId = dbObjectDebuggerId;
                  debugTarget.TargetType = DebugTargetType.DbObject;
                  debugTarget.TargetData = dbObject;
                  ServiceManager.Debugger.StartDebugSession(debugTarget);
                }
                else
                {
                  // Reached only with compile set, and in that case debug is passed through to
                  // Compile unchanged.
                  Compile(dbObject, debug);
                }
              }
            }
            else
            {
              // Returning here still runs the outer finally, which may close the source.
              IDebugDocument document = ServiceManager.Documents.CreateDocument(DocumentHelper.BuildDocumentName(source.Name, ConfigRes.Text), ProviderId, ConfigRes.Text, true, (IHierarchy)null, (INode)null) as IDebugDocument;
              if (document == null)
                return;
              ((ISqlDocument)document).Sql = sql;
              ((IConnectable)document).ConnectionSupport = support;
              AssignCommandParameters(((SqlDocument)document).SqlExecutor.Parameters, source);

              IWindow window = ServiceManager.Windows.CreateDocumentWindow((IDocument)document);
              if (window == null)
                return;
              ((SqlSyntaxParser)((ITextEditor)((IDocument)document).Views[ConfigRes.Text].Control).Parser).ReparseText();

              ICommand command = ServiceManager.Commands.FindCommand(ConfigRes.CmdDebugStepInto, ConfigRes.GroupDebugger);
              ICommandTarget commandTarget = document as ICommandTarget;
              // Step Into is invoked only when the command exists, the document handles it,
              // reports it Supported and it is enabled; otherwise a warning aborts.
              if (command != null && commandTarget != null && commandTarget.UpdateCommand(command) == CommandStatus.Supported && command.Enabled)
                commandTarget.InvokeCommand(command);
              else
                ShowWarning(ResourceStrings2.NothingToDebug());
            }
          }
          else
          {
            // Plain execution creates a fresh executor from the connection's factory instead of
            // opening a document.
            SqlExecutor executor = support.Factory.CreateObject("SqlExecutor") as SqlExecutor;
            if (executor == null)
              return;
            executor.ConnectionSupport = support;
            executor.Sql = sql;
            AssignCommandParameters(executor.Parameters, source);
            new DataOperationObserver(executor);
            ((AsyncOperation)executor).Invoke();
          }
        }
        catch (Exception err)
        {
          ServiceManager.HandleException(this, err);
        }
      }
      finally
      {
        // Runs after every path, including early returns and handled exceptions. The source is
        // closed unless an open EditSql document still tracks it through a notifier.
        if (source != null && FindSource(source) == null)
          source.Close();
      }
    }

    /// <summary>
    /// Runs the source's SQL either into a new virtual data document or into the shared default
    /// data view, which is then activated.
    /// </summary>
    public void RetrieveData(ISqlSource source, bool asDocument)
    {
      try
      {
        try
        {
          IDataConnection connection = GetDataConnection(source.ConnectionString, true);
          if (connection == null)
            ShowWarning(ResourceStrings2.ConnectionNotFound());
          OpenConnection(source.ConnectionString, connection);

          ISqlDocument document = null;
          SqlExecutor executor = null;
          if (asDocument)
          {
            document = ServiceManager.Documents.CreateDocument(DocumentHelper.BuildDocumentName(source.Name, ConfigRes.Data), ProviderId, ConfigRes.Data, true, (IHierarchy)null, (INode)null) as ISqlDocument;
            if (document == null)
              return;
            document.Sql = source.Sql;
            ((IConnectable)document).ConnectionSupport = connection.ConnectionSupport;
            ((IDocument)document).Virtual = true;
            executor = ((SqlDocument)document).SqlExecutor;
          }
          else
          {
            IDataView dataView = ServiceManager.DataView.DefaultDataView;
            ((IConnectable)dataView).ConnectionSupport = connection.ConnectionSupport;
            executor = dataView.SqlExecutor as SqlExecutor;
          }

          // TextMode and IsFragmentaryExecute are both cleared so the whole SQL runs as one
          // statement set in data mode, with parameters from the source.
          executor.Sql = source.Sql;
          executor.TextMode = false;
          executor.IsFragmentaryExecute = false;
          AssignCommandParameters(executor.Parameters, source);

          // The executor's Moniker is blanked only for the duration of Invoke and restored in the
          // finally block, whether or not Invoke succeeds.
          string moniker = executor.Moniker;
          executor.Moniker = string.Empty;
          try
          {
            try
            {
              ((AsyncOperation)executor).Invoke();
            }
            catch (System.Data.Common.DbException)
            {
              // A database error ends the method without opening a window or activating the data
              // view, and without a call to HandleException. Other exceptions still reach the
              // outer catch.
              return;
            }
          }
          finally
          {
            executor.Moniker = moniker;
          }

          // The window is created, or the data view activated, only after Invoke has returned
          // without a DbException.
          if (asDocument)
          {
            IWindow window = ServiceManager.Windows.CreateDocumentWindow((IDocument)document);
            if (window == null)
              return;
          }
          else
          {
            ServiceManager.DataView.Window.Activate();
          }
        }
        catch (Exception err)
        {
          ServiceManager.HandleException(this, err);
        }
      }
      finally
      {
        if (source != null && FindSource(source) == null)
          source.Close();
      }
    }

    /// <summary>
    /// Checks the connection, name and validity in that order; each failed check aborts through
    /// ShowWarning. It then opens the connection and passes the comma-split objectType list to
    /// OpenDbObjectEditor.
    /// </summary>
    public void EditDatabaseObject(string connectionString, string objectType, string fullName)
    {
      try
      {
        IDataConnection connection = GetDataConnection(connectionString, true);
        if (connection == null)
          ShowWarning(ResourceStrings2.ConnectionNotFound());
        if (MiscUtils.IsEmpty(fullName))
          ShowWarning(ResourceStrings2.ObjectNameNotSpecified());
        if (!connection.IsValid)
          ShowWarning(string.Format(ResourceStrings2.InvalidConnection(), fullName));
        OpenConnection(connectionString, connection);
        OpenDbObjectEditor((DataConnectionSupport)connection.ConnectionSupport, objectType.Split(','), fullName);
      }
      catch (Exception err)
      {
        ServiceManager.HandleException(this, err);
      }
    }

    /// <summary>
    /// When a notifier already tracks the source, its window is reused and switched to the Design
    /// view for asQuery or the Text view otherwise. A new document needs a connection only in query
    /// mode, and notifier stays null on every failure path.
    /// </summary>
    public void EditSql(ISqlSource sqlSource, bool asQuery, out ISqlSourceNotifier notifier)
    {
      notifier = null;
      try
      {
        SqlSourceNotifier sourceNotifier = FindSource(sqlSource);
        if (sourceNotifier != null)
        {
          ((IWindow)((IDocument)sourceNotifier.Document).Window).Activate();
          if (asQuery)
            ((IDocument)sourceNotifier.Document).Window.ActiveView = ((IDocument)sourceNotifier.Document).Views[ConfigRes.Design];
          else
            ((IDocument)sourceNotifier.Document).Window.ActiveView = ((IDocument)sourceNotifier.Document).Views[ConfigRes.Text];
          notifier = sourceNotifier;
          return;
        }

        IDataConnection connection = GetDataConnection(sqlSource.ConnectionString, true);
        if (connection == null && asQuery)
        {
          // Calls Messages.ShowWarning directly rather than the throwing ShowWarning, so the
          // method just returns with notifier null.
          ServiceManager.Messages.ShowWarning((IWin32Window)null, ResourceStrings2.ConnectionNotFound());
          return;
        }
        if (connection != null)
          OpenConnection(sqlSource.ConnectionString, connection);

        string viewName = asQuery ? ConfigRes.Design : ConfigRes.Text;
        string documentName = DocumentHelper.BuildDocumentName(sqlSource.Name, viewName);
        ISqlDocument document = ServiceManager.Documents.CreateDocument(documentName, ProviderId, viewName, true, (IHierarchy)null, (INode)null) as ISqlDocument;
        if (document == null)
          return;
        if (connection != null)
          ((IConnectable)document).ConnectionSupport = connection.ConnectionSupport;
        ((IDocument)document).Virtual = true;

        // The notifier's constructor renames the document and loads the source's SQL and
        // parameters before any window exists.
        sourceNotifier = new SqlSourceNotifier(this, document, sqlSource);
        IWindow window = ServiceManager.Windows.CreateDocumentWindow((IDocument)document);
        if (window == null)
          return;
        // Registered only once a window exists. If window creation fails, the notifier is not
        // tracked, so save and close events will not sync it.
        sourceNotifers.Add(sourceNotifier);
        notifier = sourceNotifier;
      }
      catch (Exception err)
      {
        ServiceManager.HandleException(this, err);
      }
    }

    /// <summary>
    /// Lists valid connections of this provider. The full connection string is given only when the
    /// password is saved, and the display string otherwise. Returns null if anything fails.
    /// </summary>
    public ConnectionInfo[] GetConnections()
    {
      try
      {
        ArrayList connections = new ArrayList();
        IDataConnectionService service = ServiceManager.Connections;
        foreach (IDataConnection item in (IEnumerable)service)
        {
          if (item.Provider == ProviderId && item.IsValid)
            connections.Add(item);
        }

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
      catch (Exception err)
      {
        ServiceManager.HandleException(this, err);
        return null;
      }
    }

    /// <summary>
    /// Returns a new InplaceSqlEditor bound to this service, or null in editor when construction
    /// fails.
    /// </summary>
    public void CreateSqlEditor(out ISqlEditor editor)
    {
      try
      {
        InplaceSqlEditor inplaceEditorImp = new InplaceSqlEditor(this);
        editor = inplaceEditorImp;
      }
      catch (Exception err)
      {
        ServiceManager.HandleException(this, err);
        editor = null;
      }
    }

    /// <summary>
    /// Gathers every modified document whose source belongs to the closing designer and asks the
    /// user to save them, with Cancel disabled. The form and list are built lazily on the first
    /// match, so no dialog appears when nothing is modified.
    /// </summary>
    public void DesignerClosing(string designerName)
    {
      try
      {
        ArrayList documents = null;
        SavePromptForm form = null;
        ListBox listBox = null;
        for (int i = 0; i < sourceNotifers.Count; i++)
        {
          SqlSourceNotifier notifier = (SqlSourceNotifier)sourceNotifers[i];
          if (notifier.Source.DesignerName == designerName && ((IDocument)notifier.Document).Modified)
          {
            if (documents == null)
            {
              documents = new ArrayList();
              form = new SavePromptForm();
              form.btCancel.Enabled = false;
              listBox = form.lbxDocuments;
            }
            documents.Add(notifier.Document);
            // documents and the list box get entries in the same order, so a selected list index
            // also indexes documents.
            listBox.Items.Add(((IDocument)notifier.Document).Name);
          }
        }

        if (form != null && form.ShowDialog() == DialogResult.Yes)
        {
          foreach (int index in listBox.SelectedIndices)
            ServiceManager.Documents.SaveDocument((IDocument)documents[index], false, (string)null);
        }
      }
      catch (Exception err)
      {
        ServiceManager.HandleException(this, err);
      }
    }

    /// <summary>
    /// Disposes the notifier before removal, which clears its references. The Contains check makes
    /// a second removal, such as one from OnDocumentClosed, harmless.
    /// </summary>
    protected void OnSqlSourceDeleted(SqlSourceNotifier notifier)
    {
      notifier.Dispose();
      if (sourceNotifers.Contains(notifier))
        sourceNotifers.Remove(notifier);
    }

    /// <summary>
    /// Only the first notifier bound to the saved document writes its SQL and parameters back to
    /// the source.
    /// </summary>
    private void OnDocumentSaved(object sender, DocumentSavedEventArgs e)
    {
      foreach (SqlSourceNotifier notifier in sourceNotifers)
      {
        if (notifier.Document == e.Document)
        {
          notifier.SaveToSource();
          break;
        }
      }
    }

    /// <summary>
    /// Closes and disposes the matching notifier's source link. RemoveAt(i) runs only while the
    /// notifier is still in the list, so an earlier removal during CloseSource leaves the list
    /// untouched.
    /// </summary>
    private void OnDocumentClosed(object sender, DocumentEventArgs e)
    {
      for (int i = 0; i < sourceNotifers.Count; i++)
      {
        SqlSourceNotifier notifier = (SqlSourceNotifier)sourceNotifers[i];
        if (notifier.Document == e.Document)
        {
          notifier.CloseSource();
          notifier.Dispose();
          if (!sourceNotifers.Contains(notifier))
            break;
          sourceNotifers.RemoveAt(i);
          return;
        }
      }
    }

    /// <summary>
    /// Binds one editor document to one ISqlSource in both directions. Source callbacks reload,
    /// rename or close the document, and the service's save and close handlers call SaveToSource
    /// and CloseSource. After Dispose every reference is null, so the Source checks in later
    /// callbacks make them do nothing.
    /// </summary>
    protected class SqlSourceNotifier : ISqlSourceNotifier, IDisposable
    {
      public ISqlDocument Document;
      public ISqlSource Source;
      protected DbToolsService Owner;

      public SqlSourceNotifier(DbToolsService owner, ISqlDocument document, ISqlSource source)
      {
        Source = source;
        Document = document;
        Owner = owner;
        RefreshName();
        ReloadFromSource();
      }

      public void Dispose()
      {
        Source = null;
        Document = null;
        Owner = null;
      }

      /// <summary>
      /// For a virtual document, the current Name is copied into FileName before Name takes the
      /// source's name, so that order must be kept.
      /// </summary>
      public void RefreshName()
      {
        if (((IDocument)Document).Virtual)
          ((IDocument)Document).FileName = ((IDocument)Document).Name;
        ((IDocument)Document).Name = Source.Name;
      }

      /// <summary>
      /// When the document has unsaved edits and the user declines the reload, it activates the
      /// window and keeps the edits. Otherwise it rebinds the connection without offering to create
      /// one, then loads the SQL and parameters. A connection failure is reported but does not stop
      /// the reload.
      /// </summary>
      public void ReloadFromSource()
      {
        if (((IDocument)Document).Modified && !ServiceManager.Messages.AskQuestion((IWin32Window)null, ResourceStrings2.ReloadDocumentQuestion(), ((IDocument)Document).Name))
        {
          ((IWindow)((IDocument)Document).Window).Activate();
          return;
        }

        try
        {
          IDataConnection connection = Owner.GetDataConnection(Source.ConnectionString, false);
          if (connection != null)
          {
            // The connection support is replaced only when the document has none or is bound to a
            // different connection.
            if (((IConnectable)Document).ConnectionSupport == null || connection != ((IConnectable)Document).ConnectionSupport.DataConnection)
              ((IConnectable)Document).ConnectionSupport = connection.ConnectionSupport;
          }
        }
        catch (Exception err)
        {
          ServiceManager.HandleException(this, err);
        }

        // Modified is cleared after the SQL and parameters are set, so the freshly loaded text
        // does not count as an unsaved edit.
        Document.Sql = Source.Sql;
        Owner.AssignCommandParameters(((SqlDocument)Document).SqlExecutor.Parameters, Source);
        ((SqlDocument)Document).Modified = false;
      }

      /// <summary>
      /// Reverse of ReloadFromSource: pushes the document's SQL, and its executor's parameters,
      /// into the source.
      /// </summary>
      public void SaveToSource()
      {
        Source.Sql = Document.Sql;
        Owner.RetrieveCommandParameters(Source, ((SqlDocument)Document).SqlExecutor.Parameters);
      }

      public void CloseSource()
      {
        if (Source != null)
          Source.Close();
      }

      public void OnSqlSourceChanged()
      {
        try
        {
          if (Source != null)
            ReloadFromSource();
        }
        catch (Exception err)
        {
          ServiceManager.HandleException(this, err);
        }
      }

      /// <summary>
      /// Source is nulled before the document is closed. If the close raises DocumentClosed,
      /// CloseSource finds Source null and does not call Close on the deleted source.
      /// </summary>
      public void OnSqlSourceDeleted()
      {
        try
        {
          if (Source != null)
          {
            Source = null;
            ServiceManager.Documents.CloseDocument((IDocument)Document, SaveChanges.No);
            if (Owner != null)
              Owner.OnSqlSourceDeleted(this);
          }
        }
        catch (Exception err)
        {
          ServiceManager.HandleException(this, err);
        }
      }

      /// <summary>
      /// The new name is read from Source.Name, so prevName does not affect the result.
      /// </summary>
      public void OnSqlSourceRenamed(string prevName)
      {
        try
        {
          if (Source != null)
            RefreshName();
        }
        catch (Exception err)
        {
          ServiceManager.HandleException(this, err);
        }
      }
    }

    /// <summary>
    /// Embeddable SQL text editor for the host. It takes its syntax parser from the provider
    /// factory and gets code completion from the connection set through SetConnection. Each
    /// property catches errors, reports them and returns a fallback value.
    /// </summary>
    protected class InplaceSqlEditor : ISqlEditor
    {
      private ITextEditor textEditor;
      private DbToolsService service;
      /// <summary>
      /// Background colour captured at construction as an ARGB int, so turning ReadOnly off
      /// restores the editor's original colour.
      /// </summary>
      private int defaultBackColor;
      /// <summary>
      /// Set true by each TextChanged event and cleared only through the Modified setter.
      /// </summary>
      private bool modified;

      public InplaceSqlEditor(DbToolsService service)
      {
        this.service = service;
        textEditor = ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor") as ITextEditor;
        textEditor.SetProperty(TextEditorProperty.BorderStyle, 0);
        defaultBackColor = textEditor.GetProperty(TextEditorProperty.BackColor);
        ICodeSyntaxParser parser = service.objectFactory.CreateObject("SyntaxParser") as ICodeSyntaxParser;
        parser.DocumentMoniker = "InplaceSqlEditor";
        textEditor.Parser = parser;
        textEditor.TextChanged += new EventHandler(OnTextChanged);
      }

      private void OnTextChanged(object sender, EventArgs e)
      {
        modified = true;
      }

      /// <summary>
      /// An empty or unmatched connection string clears completion by setting a null provider. No
      /// connection is created here, since forceCreate is false; a matched connection is opened
      /// before its completion provider is taken.
      /// </summary>
      public void SetConnection(string connectionString)
      {
        try
        {
          IDataConnection connection = null;
          if (!MiscUtils.IsEmpty(connectionString))
            connection = service.GetDataConnection(connectionString, false);

          IDbCompletionProvider provider = null;
          if (connection != null)
          {
            service.OpenConnection(connectionString, connection);
            provider = ((DataConnectionSupport)connection.ConnectionSupport).CompletionProvider;
          }
          ((CompletionRepository2)((SqlSyntaxParser)textEditor.Parser).CompletionRepository).CodeCompletionProvider = provider;
        }
        catch (Exception err)
        {
          ServiceManager.HandleException(this, err);
        }
      }

      /// <summary>
      /// The getter falls back to false on error.
      /// </summary>
      public bool Modified
      {
        get
        {
          try
          {
            return modified;
          }
          catch (Exception err)
          {
            ServiceManager.HandleException(this, err);
            return false;
          }
        }
        set
        {
          try
          {
            modified = value;
          }
          catch (Exception err)
          {
            ServiceManager.HandleException(this, err);
          }
        }
      }

      /// <summary>
      /// Native window handle of the text editor, or IntPtr.Zero when it cannot be read.
      /// </summary>
      public IntPtr Handle
      {
        get
        {
          try
          {
            return ((IWin32Window)textEditor).Handle;
          }
          catch (Exception err)
          {
            ServiceManager.HandleException(this, err);
            return IntPtr.Zero;
          }
        }
      }

      /// <summary>
      /// The getter falls back to an empty string on error.
      /// </summary>
      public string Text
      {
        get
        {
          try
          {
            return textEditor.Text;
          }
          catch (Exception err)
          {
            ServiceManager.HandleException(this, err);
            return string.Empty;
          }
        }
        set
        {
          try
          {
            textEditor.Text = value;
          }
          catch (Exception err)
          {
            ServiceManager.HandleException(this, err);
          }
        }
      }

      /// <summary>
      /// The getter falls back to true on error. Setting true paints the system Control colour, and
      /// setting false restores defaultBackColor.
      /// </summary>
      public bool ReadOnly
      {
        get
        {
          try
          {
            return textEditor.ReadOnly;
          }
          catch (Exception err)
          {
            ServiceManager.HandleException(this, err);
            return true;
          }
        }
        set
        {
          try
          {
            textEditor.ReadOnly = value;
            if (value)
              textEditor.SetProperty(TextEditorProperty.BackColor, System.Drawing.SystemColors.Control.ToArgb());
            else
              textEditor.SetProperty(TextEditorProperty.BackColor, defaultBackColor);
          }
          catch (Exception err)
          {
            ServiceManager.HandleException(this, err);
          }
        }
      }
    }
  }
}
