using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using JallaRel.XUtils;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools;
using DataConnection = Devart.SytaTor.DataConnection;
using JallaRel.Common;
using SchemaType = JallaRel.DbTools.SchemaType;
using OperationAbortedException = JallaRel.DbTools.OperationAbortedException;

[DataConnectionEditorForm(typeof(IdeConnectionEditorForm))]
internal class ConnectionManager : CollectionBase, IDataConnectionService, IHierarchyDropTarget
{

    private static ICommandBar documentsBar;

    private IDataConnection fCurrentConnection;
    private IDatabaseProvider fCurrentProvider;
    private bool fMoving;
    private IHierarchyWindow fHierarchyWindow;
    private IHierarchy nestedHierarchy;
    private ContextMenuItem fAddMenuItem;
    private ContextMenuItem fRefreshMenuItem;
    private ContextMenuItem fDeleteMenuItem;
    private ContextMenuItem fPropertiesMenuItem;
    private ContextMenuItem fRenameMenuItem;

    public static void SetupUI(ICommandTarget commandTarget)
    {
        int tracerInd = Tracer.Enter("DocumentsService.SetupUI");

        documentsBar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar,
          ConfigRes.Connection, ButtonCaptions.CnnBar_TitleConnection);
#if VS_UI_SETUP
        CommandBarStyler.Apply(documentsBar);
#endif


        ICommand command;

        command = ServiceManager.Commands.AddCommand(ConfigRes.CmdFreezeView,
          ConfigRes.GroupStandard, ConfigRes.CategoryDocument,
          ButtonCaptions.Cmd_PinToSchema, "", 0x1b4);
        commandTarget.RegisterCommandHandlers(ConfigRes.CmdFreezeView,
          ConfigRes.GroupStandard,
          new CommandHandler(ConnectionManager.TogglePinned),
          new CommandHandler(ConnectionManager.UpdatePinnedState));
        documentsBar.AddControl(command, true);


        command = ServiceManager.Commands.AddCommand(ConfigRes.CmdBeginTrans,
          ConfigRes.GroupStandard, ConfigRes.CategoryDocument,
          ButtonCaptions.Cmd_BeginTransaction_Label, ButtonCaptions.Cmd_BeginTransaction_ToolTip, 0xcb);
        commandTarget.RegisterCommandHandlers(ConfigRes.CmdBeginTrans,
          ConfigRes.GroupStandard,
          new CommandHandler(ConnectionManager.BeginTransactionCommand),
          new CommandHandler(ConnectionManager.UpdateBeginTransactionState));
        documentsBar.AddControl(command, true);


        command = ServiceManager.Commands.AddCommand(ConfigRes.CmdCommitTrans,
          ConfigRes.GroupStandard, ConfigRes.CategoryDocument,
          ButtonCaptions.Cmd_CommitTransaction_Label, ButtonCaptions.Cmd_CommitTransaction_ToolTip, 0xcc);
        commandTarget.RegisterCommandHandlers(ConfigRes.CmdCommitTrans,
          ConfigRes.GroupStandard,
          new CommandHandler(ConnectionManager.CommitTransactionCommand), 
          new CommandHandler(ConnectionManager.UpdateCommitTransactionState));
        documentsBar.AddControl(command, false);



        command = ServiceManager.Commands.AddCommand(ConfigRes.CmdRollbackTrans,
          ConfigRes.GroupStandard, ConfigRes.CategoryDocument,
          ButtonCaptions.Cmd_RollbackTransaction_Label, ButtonCaptions.Cmd_RollbackTransaction_ToolTip, 0xcd);
        commandTarget.RegisterCommandHandlers(ConfigRes.CmdRollbackTrans,
          ConfigRes.GroupStandard,
          new CommandHandler(ConnectionManager.RollbackTransactionCommand), 
          new CommandHandler(ConnectionManager.UpdateRollbackTransactionState));
        documentsBar.AddControl(command, false);


        documentsBar.Visible = true;

        Tracer.Leave(tracerInd);
    }


    public static void TogglePinned(ICommand cmd, ref CommandStatus status)
    {
        IDbObjectDocument doc = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;
        if (doc != null)
        {
            // The new pin state is written to both the document and the button check mark in one
            // step.
            cmd.Checked = doc.IsPinned = !doc.IsPinned;
        }
    }

    public static void UpdatePinnedState(ICommand cmd, ref CommandStatus status)
    {
        IDbObjectDocument doc = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;
        cmd.Enabled = (doc != null);
        if (doc != null)
        {
            cmd.Checked = doc.IsPinned;
            cmd.Text = doc.IsPinned ? ButtonCaptions.Cmd_UnpinSchema : ButtonCaptions.Cmd_PinToSchema;
        }

        IWindow window = ServiceManager.Windows.ActiveWindow;
        // The pin command is only shown while a document window is active.
        cmd.Visible = window is IDocumentWindow;
    }


    public static void BeginTransactionCommand(ICommand cmd, ref CommandStatus status)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        // The guard repeats the update-state check because a command can run after its state was
        // last computed.
        if (conn != null && !conn.InTransaction)
        {
            try
            {
                conn.ConnectionSupport.BeginTransaction();
                ServiceManager.Output.OutputString(
                  "General", string.Format(ButtonCaptions.Cnn_TransactionStarted, conn.Name), true);
            }
            catch (Exception exception)
            {
                ServiceManager.Messages.ShowError(null, exception);
            }
        }
    }

    public static void UpdateBeginTransactionState(ICommand cmd, ref CommandStatus status)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        // Begin needs an open connection with no transaction in progress; commit and rollback need
        // only a transaction.
        cmd.Enabled = (conn != null && conn.IsOpen && ! conn.InTransaction);
    }


    public static void CommitTransactionCommand(ICommand cmd, ref CommandStatus status)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        if (conn != null && conn.InTransaction)
        {
            try
            {
                conn.ConnectionSupport.Commit();
                ServiceManager.Output.OutputString("General", string.Format(ButtonCaptions.Cnn_TransactionCommitted, conn.Name), true);
            }
            catch (Exception exception)
            {
                ServiceManager.Messages.ShowError(null, exception);
            }
        }
    }

    public static void UpdateCommitTransactionState(ICommand cmd, ref CommandStatus status)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        cmd.Enabled = (conn != null && conn.InTransaction);
    }


    public static void RollbackTransactionCommand(ICommand cmd, ref CommandStatus status)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        if (conn != null && conn.InTransaction)
        {
            try
            {
                conn.ConnectionSupport.Rollback();
                ServiceManager.Output.OutputString("General", string.Format(ButtonCaptions.Cnn_TransactionRolledBack, conn.Name), true);
            }
            catch (Exception exception)
            {
                ServiceManager.Messages.ShowError(null, exception);
            }
        }
    }

    public static void UpdateRollbackTransactionState(ICommand cmd, ref CommandStatus status)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        cmd.Enabled = (conn != null && conn.InTransaction);
    }





	#region Constructor

	public ConnectionManager()
	{
		// With a single installed provider it is the active one before any connection is selected.
		if (ServiceManager.Providers.Count == 1)
		{
			fCurrentProvider = ServiceManager.Providers[0];
		}

		((HierarchyControl)ServiceManager.Explorer.HierarchyWindow).AddHierarchy(this);

        fAddMenuItem = new ContextMenuItem(ButtonCaptions.Cnn_AddConnectionMenu, 0xce, new EventHandler(this.AddConnectionClick));
        fRefreshMenuItem = new ContextMenuItem(StringsRes.RefreshCaption, 0xcf, true, new EventHandler(this.RefreshClick));
        fPropertiesMenuItem = new ContextMenuItem(StringsRes.PropertiesCaption, 210, false, new EventHandler(this.PropertiesClick));
        fDeleteMenuItem = new ContextMenuItem(StringsRes.DeleteCaption, 0xd1, new EventHandler(this.DeleteClick));
        fRenameMenuItem = new ContextMenuItem(StringsRes.RenameCaption, new EventHandler(this.RenameClick));
	}

	#endregion Constructor



	#region Public Members

	public IDataConnection this[int index]
	{
		get
		{
			return (IDataConnection)(List[index]);
		}
	}

	public IDataConnection CurrentConnection
	{
		get { return fCurrentConnection; }
	}

	#endregion Public Members

	#region Providers

	public IDatabaseProvider ActiveProvider
	{
		get { return fCurrentProvider; }
	}

	#endregion Providers

	#region Connection Management

	public IDataConnection AddConnection(IDataConnectionSupport connection)
	{
		IDataConnection dataConnection = new DataConnection(this, connection); 
		dataConnection.ParentHierarchy = this;
        List.Add(dataConnection);
		return dataConnection;
	}

	/// <summary>
	/// Asks about each connection in an open transaction, in list order. Yes commits and No rolls
	/// back. Any other answer throws OperationAbortedException, so the caller can cancel closing.
	/// Connections answered before the cancel stay committed or rolled back.
	/// </summary>
	public void ResolveOpenTransactions()
	{
		int res;

		foreach (DataConnection conn in this)
		{
			if (conn.InTransaction)
			{
				IMessageService messages = ServiceManager.Messages;
				string text = string.Format(ButtonCaptions.Cnn_TransactionOnClose, conn.Name);
        string safeCaption = Application.SafeTopLevelCaptionFormat;

				res = messages.ShowCustomMessage(null, text, safeCaption,  
          new string[]{GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton},  // buttons
          0, 2, MessageBoxIcon.Question);

				if (res == 0) //yes
				{
					conn.ConnectionSupport.Commit();
				}
				else if (res == 1) //no
				{
					conn.ConnectionSupport.Rollback();
				}
				else //cancel
				{
					throw new OperationAbortedException();
				}
			}
		}
	}


  // The shell's form of the call (a provider chosen first; it passes none): this generation's editor form lets
  // the user choose the provider.
  public IDataConnection PromptAndAddConnection(Guid provider)
  {
      return PromptAndAddConnection();
  }

  // The connection service's hierarchy has no properties by name, as the project's other hierarchies.
  public object GetProperty(string propertyName)
  {
      throw new NotSupportedException();
  }

  public void SetProperty(string propertyName, object propertyValue)
  {
      throw new NotSupportedException();
  }

  public virtual IDataConnection PromptAndAddConnection()
  {
      // Without any provider no connection can be created, so the dialog is not shown.
      if (ServiceManager.Providers.Count == 0)
      {
          ServiceManager.Messages.ShowMessage(null, ButtonCaptions.Cnn_NoInstalledProviders, ButtonCaptions.Cnn_MustInstallProvider);
          return null;
      }

      IDataConnection conn;

      conn = ShowNewConnectionDialog();
      // A null result means the dialog was cancelled or no editor form is declared; nothing is
      // added or saved.
      if (conn != null)
      {
          conn.ParentHierarchy = this;
          List.Add(conn);
          this.HierarchyWindow.SelectNode(conn, true);

          // When the active document connects on activation to this same unopened connection, the
          // connection is left for that document to open, instead of being opened here.
          IConnectable connectable = ActiveConnectableProvider.GetActiveConnectable();
          bool activeWhenOpened = (connectable != null && connectable.ConnectionSupport == conn.ConnectionSupport && ! conn.IsOpen && connectable.ConnectOnActivate);

          if (!activeWhenOpened)
          {
              if (TryOpen(conn))
              {
                  HierarchyWindow.ExpandNode(conn);
                  UpdateNodeStatus(conn);
              }
          }

          SaveConnections();
          ServiceManager.Output.OutputString("General", string.Format(ButtonCaptions.Cnn_ConnectionCreated, conn.Name));

          ServiceManager.Explorer.Window.Activate();
      }
      return conn;
  }

  public virtual void ModifyConnection(IDataConnection connection)
  {
      IDataConnection newConn = connection;

      string oldName;
      bool oldOpen;
      string oldConnString;
      SchemaType oldSchemaType;
      bool oldUnicode;

      // The old values are captured before the editor runs because the editor can change the same
      // object in place through the ref argument.
      oldName = connection.Name;
      oldOpen = connection.IsOpen;
      oldConnString = connection.ConnectionSupport.ConnectionString;
      oldSchemaType = connection.ConnectionSupport.SchemaType;
      oldUnicode = (bool)connection.ConnectionSupport.GetProperty(ConfigRes.Unicode);


      if (EditConnection(ref newConn))
      {
          bool oldNewConn;
          // A changed login makes open documents bound to this connection invalid. Those that
          // cannot switch to another connection are closed without saving.
          oldNewConn = !newConn.ConnectionSupport.LoginEquivalentTo(oldConnString);

          if (oldNewConn)
          { // close documents bound to the old connection that cannot change it
              ArrayList docList = new ArrayList();
              foreach (IDocument doc in ServiceManager.Documents)
              {
                  IConnectable conn = doc as IConnectable;
                  if (conn != null && conn.ConnectionSupport == connection.ConnectionSupport && !conn.AllowChangeConnection)
                  {
                      docList.Add(conn);
                  }
              }

              if (docList.Count > 0)
              {
                  IDocument[] docs = new IDocument[docList.Count];
                  docList.CopyTo(docs);
                  ServiceManager.Documents.CloseDocuments(docs, SaveChanges.No);
              }
          }


          if (newConn != connection)
          {
              if (!connection.ConfirmDeleteNode())
                  return;

              ((DataConnection)connection).AssignConnectionSupport(newConn.ConnectionSupport);
          }

          // A change of schema type or the Unicode setting also requires the tree to be rebuilt,
          // even when the login is unchanged.
          oldNewConn |= newConn.ConnectionSupport.SchemaType != oldSchemaType || 
																							(bool)newConn.ConnectionSupport.GetProperty(ConfigRes.Unicode) != oldUnicode;

          if (oldNewConn)
          {
              // The node is re-expanded only if it was both open and expanded before and reopening
              // succeeds. Otherwise it is collapsed and its children cleared.
              bool reopen = connection.IsExpanded && oldOpen;
              if (oldOpen)
                  reopen = TryOpen(connection) && reopen;
              SetNodeExpanded(connection, reopen);
              UpdateNodeStatus(connection);
          }

          SaveConnections();

          if (oldName != connection.Name)
              ServiceManager.Output.OutputString("General", string.Format(ButtonCaptions.Cnn_ConnectionNameChanged, oldName, connection.Name));
          else
              ServiceManager.Output.OutputString("General", string.Format(ButtonCaptions.Cnn_ConnectionModified, oldName));
      }
  }

  /// <summary>
  /// Sets IsExpanded of a node, clears its nested hierarchy and refreshes it when expanded
  /// </summary>
	public void SetNodeExpanded(IDataConnection conn, bool connOpen)
	{
		conn.IsExpanded = connOpen;
    conn.GetNestedHierarchy().ClearHierarchy();
		if (connOpen)
		{
			StartRefresh(conn);
			// Lets pending messages run so the tree shows the refresh started by StartRefresh.
			Application.DoEvents();
		}
	}

	public void RemoveConnection(IDataConnection connection)
	{
		//remove only if it belongs to this list
		if (!List.Contains(connection))
        return;

    // The connection support is disposed only if it was already created, so removing a connection
    // does not create it just to dispose it.
    if (((DataConnection) connection).IsConnectionSupportCreated)
			((IDataConnection) connection).ConnectionSupport.Dispose();
	
    List.Remove(((IDataConnection) connection));
    // The tree raises no selection change when its selected node goes and none is left: the
    // removed connection stops being the current one here.
    if (connection == fCurrentConnection)
        UpdateActiveConnection();
		SaveConnections();
    ServiceManager.Output.OutputString("General", string.Format(ButtonCaptions.Cnn_ConnectionRemoved, connection.Name));
	}

  public virtual void LoadConnections()
  {
    int tracerInd = Tracer.Enter("LoadConnections");

      string productKey = (string) ServiceManager.Globals[ConfigRes.ProductKey]; 

      RegistryKey options = Registry.CurrentUser.OpenSubKey(productKey + "Connections");
      if (options != null)
      {
          try
          {
              // An existing key with no subkeys selects nothing.
              if (options.SubKeyCount > 0)
              {
                  // get active connection
                  string active = (string)options.GetValue("ActiveConnection");
                  int activeInd = -1;

                  string[] ids = options.GetSubKeyNames();
                  Array.Sort(ids, new StringToIntComparer());

                  for (int i = 0; i < ids.Length; i++)
                  {
                      IDataConnection conn;
                      using (RegistryKey cnnKey = options.OpenSubKey(ids[i]))
                      {
                          try
                          {
                              conn = new DataConnection(this, cnnKey);
                              conn.ParentHierarchy = this;
                              List.Add(conn);

                              if (conn.Name == active)
                                  activeInd = this.Count - 1;
                          }
                          catch (Exception exception)
                          {
                              Tracer.WriteException(exception);
                              continue;
                          }
                      }
                  }

                  if (activeInd == -1 && this.Count > 0)
                      activeInd = 0;

                  if (activeInd > -1)
                      this.HierarchyWindow.SelectNode(this[activeInd], true);
              }
          }
          finally
          {
              options.Close();
          }
      }

        Tracer.Leave(tracerInd);
	}

	public void SaveConnections()
	{
		//cleanup previous entries
		string productKey = (string) ServiceManager.Globals[ConfigRes.ProductKey]; 

		RegistryKey tempKey = Registry.CurrentUser.OpenSubKey(productKey + "Connections");

		if (tempKey != null)
		{  
			tempKey.Close();
			try
			{
        Registry.CurrentUser.DeleteSubKeyTree(productKey + "Connections");
      }
			catch (System.ArgumentException e)
			{
				Tracer.WriteException(e);
				// If the old entries cannot be deleted, nothing is written and the stored list
				// stays as it was.
				return;
			}
			catch (System.IO.IOException e)
			{
				Tracer.WriteException(e);
				return;
			}
		}


		RegistryKey options = Registry.CurrentUser.CreateSubKey(productKey + "Connections");

		if (options != null)
		{
			try
			{
				if (this.CurrentConnection != null)
					options.SetValue("ActiveConnection", this.CurrentConnection.Name);

        RegistryKey cnnKey;
        for (int i = 0; i < List.Count; i++)
        {
            IDataConnection conn = (IDataConnection)List[i];
            // Subkeys are named by list position 0..n-1, so the saved order is the display order.
            // LoadConnections sorts them numerically, so "10" follows "9".
            using (cnnKey = options.CreateSubKey(i.ToString()))
            {
                conn.SaveOptions(cnnKey);
            }
        }
			}
			catch (System.IO.IOException e)
			{
				Tracer.WriteException(e);
			}
			catch (System.Security.SecurityException e)
			{
				Tracer.WriteException(e);
			}
			finally
			{
				options.Close();
			}
		}
	}

	#endregion

  #region Helper Bridges
  /// <summary>
  /// Assures connection to server object node
  /// </summary>
  public bool TryOpen(IDataConnection conn)
  {
      // SavePassword is forced on only for the duration of Open and restored in finally, so the
      // user's setting survives both success and failure.
      bool oldSavePassword = conn.SavePassword;

      ServiceManager.Wait.Start();
      try
      {
          conn.SavePassword = true;
          conn.Open();
          return true;
      }
      catch (Exception ex)
      {
          // Errors are shown rather than thrown; callers rely on the bool result.
          ServiceManager.Messages.ShowError(((IToolWindow)ServiceManager.Explorer.Window).HostedControl, ex);
          return false;
      }
      finally
      {
          ServiceManager.Wait.Stop();
          conn.SavePassword = oldSavePassword;
      }
  }

  public void UpdateActiveConnection()
  {
      INode node = null;
      if (HierarchyWindow.SelectedNodes.Count > 0)
          node = HierarchyWindow.SelectedNodes[0];

      if (node != null)
          node = ((HierarchyControl)HierarchyWindow).GetTopLevelNode(node);

      if (node != null)
      {
          // The top-level node of the selection is always a connection, since connections are the
          // only roots of this hierarchy.
          fCurrentConnection = (IDataConnection)node;
          try
          {
              // An unknown provider id throws ArgumentException; the connection stays current with
              // no provider.
              fCurrentProvider = ServiceManager.Providers[fCurrentConnection.Provider];
          }
          catch (ArgumentException e)
          {
              fCurrentProvider = null;
              Tracer.WriteException(e);
          }
      }
      else
      {
          fCurrentConnection = null;
          // With nothing selected the provider is kept only when exactly one is installed,
          // matching the constructor.
          if (ServiceManager.Providers.Count == 1)
              fCurrentProvider = ServiceManager.Providers[0];
          else
              fCurrentProvider = null;
      }

      OnCurrentConnectionChanged();
  }

  protected IDataConnection ShowNewConnectionDialog()
  {
      IDataConnection conn = null;
      IDataConnectionEditorForm form = null;
      try
      {
          form = CreateEditorForm();
          if (form != null)
              conn = form.CreateConnection();
      }
      finally
      {
          if (form != null)
          {
              (form as Form).Dispose();
              form = null;
          }
      }
      return conn;
  }

  protected bool EditConnection(ref IDataConnection connection)
  {
      bool modified = false;
      IDataConnectionEditorForm form = null;
      try
      {
          form = CreateEditorForm();
          if (form != null)
              modified = form.ModifyConnection(ref connection);
      }
      finally
      {
          if (form != null)
          {
              (form as Form).Dispose();
              form = null;
          }
      }
      return modified;
  }

  protected IDataConnectionEditorForm CreateEditorForm()
  {
      // The editor type comes from the DataConnectionEditorForm attribute on this class (or a
      // derived one) and must have a public parameterless constructor. With no attribute there is
      // no form, and the callers then create or modify nothing.
      object[] attributes = this.GetType().GetCustomAttributes(typeof(DataConnectionEditorFormAttribute), true);
      if (attributes.Length > 0)
      {
          ConstructorInfo constructor = (attributes[0] as DataConnectionEditorFormAttribute).ControlType.GetConstructor(Type.EmptyTypes);
          return constructor.Invoke(new object[0]) as IDataConnectionEditorForm;
      }
      return null;
  }

  protected override void OnInsertComplete(int index, object value)
  {
      DatabaseProviderService providers = (DatabaseProviderService)ServiceManager.Providers;
      // Connections whose provider is not installed are never announced to the tree, and a move
      // made by MoveConnection raises no add event.
      if (!fMoving && providers.GetProvider(((IDataConnection)value).Provider) != null)
      {
          INode previous = null;
          if (index > 0)
          {
              // The predecessor passed to the tree must be a node it actually shows, so
              // connections with an uninstalled provider are skipped when walking back. Null means
              // the node goes first.
              for (int i = index - 1; i >= 0 && previous == null; i--)
              {
                  previous = (INode)List[i];
                  if (providers.GetProvider(((IDataConnection)previous).Provider) == null)
                      previous = null;
              }
          }
          OnNodeAdded(null, previous, (INode)value);
      }
  }

  protected override void OnRemoveComplete(int index, object value)
  {
      if (!fMoving)
          OnNodeDeleted((INode)value);
  }

  private void MoveConnection(IDataConnection target, IDataConnection connection)
  {
      // While set, OnInsertComplete and OnRemoveComplete raise no NodeAdded or NodeDeleted, so the
      // tree sees a move (Drop raises NodeMoved) rather than a delete plus add.
      fMoving = true;
      int index = List.IndexOf(target);
      // Reordering rule: the dragged connection lands just after the target when it moves down and
      // just before it's gone... in effect beside the target. With [A,B,C,D], dropping A on C
      // gives index 2, and after removal [B,C,A,D]; dropping D on B gives 1+1=2, so [A,B,D,C]. A
      // null target gives -1, bumped to 0, so dropping on empty space moves the connection to the
      // top.
      if (index == -1 || List.IndexOf(connection) > index)
          index++;

      List.Remove(connection);
      // After the removal the computed index can equal Count, for example when moving onto the
      // last item, so Add is used to append.
      if (index < List.Count)
          List.Insert(index, connection);
      else
          List.Add(connection);
      fMoving = false;
  }

	#endregion

  #region " Event Handlers "

  private void RefreshClick(object sender, EventArgs e)
  {
      StartRefresh(((ContextMenuItem)sender).Tag as INode);
  }

  public void Unload()
  {
	  // Saved before closing so the stored list reflects the session. Close errors are logged so
	  // every connection is still closed and disposed.
	  SaveConnections();

      foreach (DataConnection conn in List)
      {
          try
          {
              conn.Close();
          }
          catch (Exception ex)
          {
              Tracer.WriteException(ex);
          }
          if (conn.IsConnectionSupportCreated)
              conn.ConnectionSupport.Dispose();
      }
  }


  public event EventHandler CurrentConnectionChanged;

  public ImageList Images
  {
      get { return ServiceManager.ImageRepository.Images; }
  }

  public IHierarchyWindow HierarchyWindow
  {
      get { return this.fHierarchyWindow; }
      set { this.fHierarchyWindow = value; }
  }

  public bool IsRefreshing
  {
      get { return false; }
  }

  private void AddConnectionClick(object sender, EventArgs e)
  {
      this.PromptAndAddConnection();
  }

  private void RenameClick(object sender, EventArgs e)
  {
      if (this.fHierarchyWindow != null)
      {
          this.fHierarchyWindow.EditNodeText((sender as Menu).Tag as INode);
      }
  }

  private void DeleteClick(object sender, EventArgs e)
  {
      if (this.fHierarchyWindow != null)
      {
          this.fHierarchyWindow.DeleteNode((sender as Menu).Tag as INode);
      }
  }

  private void PropertiesClick(object sender, EventArgs e)
  {
      ServiceManager.PropertyBrowser.Window.Activate();
  }

  private void OnCurrentConnectionChanged()
  {
      if (CurrentConnectionChanged != null)
      {
          CurrentConnectionChanged(this, new EventArgs());
      }
  }


  #endregion

  #region " IHierarchy Members "

  public IList GetChildren(INode parentNode)
  {
      // The connections are the only level here; parentNode is ignored and the list itself is
      // returned.
      return this;
  }

  public IList GetChildrenRecursive(INode parentNode)
  {
      throw new NotImplementedException();
  }

  public INode GetChild(INode parentNode, int childIndex)
  {
      return this[childIndex];
  }

  public int GetChildCount(INode parentNode)
  {
      return this.Count;
  }

  public void StartRefresh(INode node)
  {
      if (node == null)
          return;

      OnRefreshStarted(node);

      try
      {
          DataConnection conn = (DataConnection)node;

          // An open connection is pinged to detect a dropped session; a closed one is opened
          // first, so refreshing connects.
          if (conn.IsOpen)
          {
              conn.ConnectionSupport.Ping();
          }
          else
          {
              conn.Open();
          }

          nestedHierarchy = node.GetNestedHierarchy();
          // These handlers are detached again in nestedHierarchy_Refreshed, which the async error
          // path also calls, so repeated refreshes do not pile up subscriptions.
          nestedHierarchy.Refreshed += new EventHandler(nestedHierarchy_Refreshed);
          nestedHierarchy.AsyncError += new AsyncErrorHandler(nestedHierarchy_AsyncError);
          nestedHierarchy.StartRefresh(null);
      }
      catch (Exception exception)
      {
          // On failure the error goes to AsyncError subscribers and the node is redrawn to show
          // its state. Refreshed is still raised from finally.
          OnAsyncError(exception);
          UpdateNodeStatus(node);
      }
      finally
      {
          OnRefreshed();
      }
  }

  public void StopRefresh()
  {
      if (nestedHierarchy != null)
          nestedHierarchy.StopRefresh();
      OnRefreshed();
  }

  public void ClearHierarchy()
  {
      //nothing happens here
  }

  public IList GetContextMenuItems(INode node)
  {
      ArrayList menuItems = new ArrayList();

      //Properties
      menuItems.Add(fPropertiesMenuItem);
      // With no node the Properties item stays enabled.
      fPropertiesMenuItem.Enabled = node == null || node.GetBrowseObject() != null;

      //Refresh
      menuItems.Add(fRefreshMenuItem);
      fRefreshMenuItem.Enabled = this.Count > 0;

      //Delete
      menuItems.Add(fDeleteMenuItem);
      fDeleteMenuItem.Enabled = (node != null && node.CanDeleteNode);

      //Rename
      if (node != null && node.CanEditText)
      {
          menuItems.Add(fRenameMenuItem);
          fRenameMenuItem.BeginGroup = true;
      }
      // Delete starts the separator group only when Rename is absent, so exactly one separator
      // precedes the editing items.
      fDeleteMenuItem.BeginGroup = !menuItems.Contains(fRenameMenuItem);

      if (node != null)
      {
          ArrayList list = new ArrayList();
          node.GetContextMenuItems(list);
          menuItems.AddRange(list);
      }

      //Add Connection
      menuItems.Add(fAddMenuItem);

      // Each item carries the clicked node in Tag, which the click handlers read; it is null when
      // the click was on empty space.
      foreach (ContextMenuItem item in menuItems)
      {
          item.Tag = node;
      }

      return menuItems;
  }

  public void DeleteNode(INode node)
  {
      node.OnDelete();
  }

  public bool DeleteObject(object nodeObject)
  {
      if (nodeObject is IDataConnection)
      {
          IDataConnection conn = (IDataConnection)nodeObject;
          if (conn.ConfirmDeleteNode())
          {
              DeleteNode(conn);
              return true;
          }
      }
      return false;
  }

  public void UpdateNodeStatus(INode node)
  {
      if (NodeChanged != null)
      {
          NodeEventArgs ea = new NodeEventArgs(this, node);
          NodeChanged(this, ea);
      }
  }

  public INode ExpandPath(string path, bool expand, bool exactPath)
  {
      foreach (IDataConnection conn in this)
      {
          if (conn.Text == path)
          {
              if (expand && !conn.IsExpanded)
              {
                  conn.IsExpanded = true;
                  UpdateNodeStatus(conn);
              }

              return conn;
          }
      }

      return null;
  }

  public event NodeAddedEventHandler NodeMoved;
  public event NodeAddedEventHandler NodeAdded;
  public event NodeEventHandler NodeChanged;
  public event NodeEventHandler NodeChildrenInvalidated;
  public event NodeEventHandler NodeDeleted;
  public event AsyncErrorHandler AsyncError;
  public event NodeEventHandler NodeChildrenRemoved;
  public event NodeEventHandler RefreshStarted;
  public event EventHandler Refreshed;

  void nestedHierarchy_Refreshed(object sender, EventArgs e)
  {
      if (nestedHierarchy != null)
      {
          nestedHierarchy.Refreshed -= new EventHandler(nestedHierarchy_Refreshed);
          nestedHierarchy.AsyncError -= new AsyncErrorHandler(nestedHierarchy_AsyncError);
          nestedHierarchy = null;
      }
  }

  void nestedHierarchy_AsyncError(object sender, AsyncExceptionEventArgs e)
  {
      nestedHierarchy_Refreshed(sender, EventArgs.Empty);
  }

  internal void OnNodeMoved(INode parentNode, INode changeNode, INode node)
  {
      if (NodeMoved != null)
      {
          NodeAddedEventArgs ea = new NodeAddedEventArgs(this, parentNode, changeNode, node);
          NodeMoved(this, ea);
      }
  }

  internal void OnNodeAdded(INode parentNode, INode changeNode, INode node)
  {
      if (NodeAdded != null)
      {
          NodeAddedEventArgs ea = new NodeAddedEventArgs(this, parentNode, changeNode, node);
          NodeAdded(this, ea);
      }
  }

  internal void OnNodeChildrenInvalidated(INode node)
  {
      if (NodeChildrenInvalidated != null)
      {
          NodeEventArgs ea = new NodeEventArgs(this, node);
          NodeChildrenInvalidated(this, ea);
      }
  }

  internal void OnNodeDeleted(INode node)
  {
      if (NodeDeleted != null)
      {
          NodeEventArgs ea = new NodeEventArgs(this, node);
          NodeDeleted(this, ea);
      }
  }

  protected void OnAsyncError(Exception exception)
  {
      if (AsyncError != null)
      {
          AsyncError(this, new AsyncExceptionEventArgs(null, exception));
      }
  }

  internal void OnNodeChildrenRemoved(INode node)
  {
      if (NodeChildrenRemoved != null)
      {
          NodeEventArgs ea = new NodeEventArgs(this, node);
          NodeChildrenRemoved(this, ea);
      }
  }

  internal void OnRefreshStarted(INode node)
  {
      if (RefreshStarted != null)
      {
          NodeEventArgs ea = new NodeEventArgs(this, node);
          RefreshStarted(this, ea);
      }
  }

  internal void OnRefreshed()
  {
      if (Refreshed != null)
      {
          Refreshed(this, EventArgs.Empty);
      }
  }
  #endregion

  #region " IHierarchyDragDrop Members "

  public int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
  {
      if (dataObject.GetDataPresent(ConfigRes.DataConnectionFormat))
          effect = DragDropEffects.Move;
      else
          effect = DragDropEffects.None;

      return 0;
  }

  public int DragLeave()
  {
      return 0;
  }

  public int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
  {
      effect = DragDropEffects.None;
      // Hover shows Move only over a connection node, though Drop also accepts empty space (a null
      // node).
      if (dataObject.GetDataPresent(ConfigRes.DataConnectionFormat) 
		    && node != null 
		    && node is IDataConnection
		)
          effect = DragDropEffects.Move;
      
      return 0;
  }

  public int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect)
  {
      effect = DragDropEffects.None;
      if (node == null || node is IDataConnection)
      {
          // The dragged object is expected to be a connection belonging to this list.
          IDataConnection oldConnection = (IDataConnection)dataObject.GetData(ConfigRes.DataConnectionFormat);

          MoveConnection(node as IDataConnection, oldConnection);
          OnNodeMoved(parentNode, node, oldConnection);
          effect = DragDropEffects.Move;
      }
      return 0;
  }

  #endregion
}
