/*
 * Represents a database stored procedure or function as a node in an explorer tree. It supplies
 * the node's icon, caption, path, context menu and drag data, and can run the routine. Parameters
 * are loaded lazily through a collection whose loader calls the overridable InitializeParameters
 * hook. When run, the user first edits input values in a dialog. A returned result set goes to the
 * data view; otherwise any output values appear in a read-only dialog.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Design;

namespace JallaRel.DbTools.DbObjects
{
  internal class DbStoredProcedure : DbSchemaObject
  {
    /// <summary>
    /// Assigning through the IsFunction property, not the field, also records the FUNCTION or
    /// PROCEDURE keyword. The same flag picks the icon, caption and default command text.
    /// </summary>
    public DbStoredProcedure(string name, string owner, bool isFunction, IDataConnectionSupport connection)
      : base(name, owner, connection)
    {
      IsFunction = isFunction;
      if (isFunction)
      {
        ImageIndex = 11;
        Caption = "Function";
        DefaultDbCommand = ResourceStrings.ExecuteFunction;
      }
      else
      {
        ImageIndex = 10;
        Caption = "Procedure";
        DefaultDbCommand = ResourceStrings.ExecuteProcedure;
      }
      CanOpen = true;
      CanChangeName = true;
    }

    bool isFunction;
    DbObjectCollection parameters;

    [BrowsableAttribute(false)]
    public virtual bool IsFunction
    {
      get => isFunction;
      // The setter registers the matching keyword and stores the current Keyword in the first slot
      // of foundWords, creating a one-element array if none exists yet.
      set
      {        
        isFunction = value;
        if (isFunction)
          AddKeyword("FUNCTION");
        else
          AddKeyword("PROCEDURE");
        if (foundWords == null)
          foundWords = new string[1];
        foundWords[0] = Keyword;
      }
    }

    /// <summary>
    /// Builds a backslash-separated tree path from the connection node's text, the owner and the
    /// folder name, for example "MyConn\dbo\" followed by the functions or procedures folder name.
    /// </summary>
    public override string GetPath()
    {
      string type;
      if (IsFunction)
        type = ResourceStrings.FunctionsName;
      else
        type = ResourceStrings.ProceduresName;
      return string.Format("{0}\\{1}\\{2}", ((INode)ServiceManager.Connections.GetConnection(ConnectionSupport)).Text, Owner, type);
    }

    /// <summary>
    /// The target must be a DbStoredProcedure or the cast throws. Its parameter list is cleared and
    /// refilled with new DbParameter objects that copy only name, data type and direction. Reading
    /// Parameters may first run the lazy loader on either object.
    /// </summary>
    public override void CopyTo(DbObject toObject)
    {
      base.CopyTo(toObject);
      DbStoredProcedure proc = (DbStoredProcedure)toObject;
      proc.IsFunction = isFunction;
      proc.commandText = commandText;
      proc.Parameters.Clear();
      DbParameter param;
      foreach (DbParameter par in Parameters)
      {
        param = new DbParameter(par.Name, ConnectionSupport);
        param.DataType = par.DataType;
        param.Direction = par.Direction;
        proc.Parameters.AddObject(param);
      }
    }

    /// <summary>
    /// Created on first access with an empty name and a loader bound to InitializeParameters. That
    /// loader does nothing here, so subclasses must override it to supply parameters.
    /// </summary>
    protected DbObjectCollection Parameters
    {
      get
      {
        if (parameters == null)
          parameters = new DbObjectCollection("", new ListLoader(InitializeParameters));
        return parameters;
      }
    }
    protected virtual void InitializeParameters(IList parameters)
    {
    }

    protected virtual void PrepareCommand(IDbCommand cmd) { }
    protected virtual IDataReader ExecuteReader(IDbCommand cmd) => cmd.ExecuteReader();

    /// <summary>
    /// Shows the wait indicator for the whole run; the finally block stops it on every path,
    /// including a cancelled dialog.
    /// </summary>
    protected virtual void ExecuteProcedure()
    {
      IDbCommand Cmd = null;
      Cmd = ConnectionSupport.CreateCommand(FullName);
      Cmd.CommandType = CommandType.StoredProcedure;
      string message = "";
      ServiceManager.Wait.Start();
      IDataReader dr = null;
      try
      {
        PrepareCommand(Cmd);
        // The first input or input-output parameter opens one editor dialog for the whole command,
        // then the loop stops. Cancelling returns before the connection is opened, so nothing
        // executes.
        if (!(Cmd.Parameters == null) && (Cmd.Parameters.Count != 0))
        {
          foreach (IDbDataParameter Param in Cmd.Parameters)
          {
            if (Param.Direction == ParameterDirection.Input ||
              Param.Direction == ParameterDirection.InputOutput)
            {
              var ParametersForm = (ParameterEditorObject)ConnectionSupport.Factory.CreateObject(ObjectTypes.ParametersForm);
              var ExecSPEditor = new ParameterEditorDialog(Cmd, ParametersForm);
              if (ExecSPEditor.ShowDialog() != DialogResult.Cancel)
                break;
              return;
            }
          }
        }
        // Errors listed for the active document are cleared before execution, so only errors from
        // this run remain.
        ConnectionSupport.Open();
        ServiceManager.ErrorList.Clear(ServiceManager.Documents.ActiveDocument);
        {
          double Elapsed;
          long T = DataTableHelper.GetTimestamp();
          dr = ExecuteReader(Cmd);
          // Elapsed time is rounded to three decimals. A run measuring 0.0004 rounds to 0 and
          // reports the LessOne text instead of a number.
          Elapsed = Math.Round(DataTableHelper.GetElapsedMilliseconds(T), 3);
          message = ResourceStrings.Executed;
          if (Elapsed >= 0.001)
            message = message + string.Format(ResourceStrings.RecordsAffected, Elapsed);
          else
            message = message + string.Format(ResourceStrings.RecordsAffected, ResourceStrings.LessOne);
          // A positive field count means the reader returned a result set. The adapter fills the
          // DataSet table "Table" straight from the open reader. It is then passed to the data
          // view so edits can be written back.
          if (dr.FieldCount > 0)
          {
            ServiceManager.StatusBar.Text = "";
            var dataSet = new DataSet();
            IDbDataAdapterWrapper adapter = ConnectionSupport.CreateDataAdapter(Cmd.CommandText);
            adapter.SelectCommand.CommandType = Cmd.CommandType;
            adapter.Fill(dataSet, "Table", dr);
            IDataView dataview = ServiceManager.DataView.DefaultDataView;
            dataview.ViewData(dataSet);
            dataview.Connection = ServiceManager.Connections.GetConnection(ConnectionSupport);
            dataview.SetUpdateInfo(adapter);
            ServiceManager.DataView.Window.Activate();
          }
          else
          {
            ServiceManager.Output.Window.Activate();
            dr.Close();
            // The reader is closed before this loop. If any parameter returns data, one read-only
            // dialog shows the command's parameters, then the loop stops.
            foreach (IDbDataParameter par in Cmd.Parameters)
            {
              if (par.Direction == ParameterDirection.Output ||
                par.Direction == ParameterDirection.InputOutput ||
                par.Direction == ParameterDirection.ReturnValue)
              {
                ParameterEditorObject ParametersForm = (ParameterEditorObject)ConnectionSupport.Factory.CreateObject(ObjectTypes.ParametersForm);
                ParametersForm.ReadOnly = true;
                var ExecSPEditor = new ParameterEditorDialog(Cmd, ParametersForm);
                ExecSPEditor.ShowDialog();
                break;
              }
            }
          }
          ServiceManager.Output.OutputString(string.Format(message, Caption, FullName));
        }
      }
      catch (Exception ex)
      {
        // Fatal errors close the connection. Only SystemException-derived errors are written to
        // output and shown to the user.
        if (ConnectionSupport.IsFatalError(ex))
          ConnectionSupport.Close();
        if (ex is SystemException)
        {
          message = string.Format(ResourceStrings.ExecutingObjError, Caption, FullName);
          message += ex.Message;
          ServiceManager.Output.OutputString(message);
          ServiceManager.Output.Window.Activate();
          ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
        }
      }
      finally
      {
        if (dr != null)
          dr.Close();
        ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Loads the parameter collection, then raises changed and children-invalidated events so the
    /// tree redraws this node and its parameter children.
    /// </summary>
    public override void Describe()
    {
      ServiceManager.Wait.Start();
      try
      {
        Parameters.LoadObjects();
        ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
        ServiceManager.DbObjectEvents.OnChildrenInvalidated(this);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    protected void HandleExecute(object sender, EventArgs e) => ExecuteProcedure();

    public override INode[] GetChildNodes() => Parameters.CreateChildren();

    /// <summary>
    /// Starts with the base data object, or a serialized toolbox item when a form designer can
    /// serialize. If the command copier produces its own object, every format from the first object
    /// is copied onto it, and that object is returned.
    /// </summary>
    public override IDataObject CreateScriptDataObject()
    {
      IDataObject dataObj = base.CreateDataObject();
      IFormDesignerService service = ServiceManager.FormDesigner;
      if ((service != null) && service.CanSerialize)
        dataObj = service.SerializeToolboxItem(new CommandParameterDeriver(ConnectionSupport, this));
      
      IDataObject DropHelperObject = null;
      DataObjectCopier MetaData = (DataObjectCopier)ConnectionSupport.Factory.CreateObject(ObjectTypes.Command);
      if (MetaData.Supported)
        MetaData.FillWithExecuteProcedure(ConnectionSupport.ConnectionString, FullName, ref DropHelperObject);
      if (DropHelperObject != null)
      {
        var DataFormats = dataObj.GetFormats();
        foreach (string DataFormat in DataFormats)
          DropHelperObject.SetData(DataFormat, false, dataObj.GetData(DataFormat));
        return DropHelperObject;
      }
      return dataObj;
    }

    /// <summary>
    /// The two new entries take slots 0 and 1, and the base items are shifted to start at index 2.
    /// Marking index 2 with BeginGroup sets the base items apart from the added ones.
    /// </summary>
    public override ContextMenuItem[] GetContextMenuItems()
    {
      var items = base.GetContextMenuItems();
      ContextMenuItem[] newItems = new ContextMenuItem[items.Length + 2];
      items.CopyTo(newItems, 2);
      newItems[0] = new ContextMenuItem(ResourceStrings.OpenParameters, ModifyParametersHandler);
      newItems[1] = new ContextMenuItem(ResourceStrings.ExecuteLabel, IconProvider.GetImage(404), HandleExecute);
      newItems[2].BeginGroup = true;
      return newItems;
    }

    public override bool CanExecute() => true;
    public override bool CanEditSource() => false;
    /// <summary>
    /// Ensures the object exists, then reloads its parameters through Describe. Describe runs its
    /// own wait start and stop inside this one.
    /// </summary>
    public override void Refresh()
    {
      ServiceManager.Wait.Start();
      try
      {
        EnsureCreated();
        Describe();
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }
  }
}
