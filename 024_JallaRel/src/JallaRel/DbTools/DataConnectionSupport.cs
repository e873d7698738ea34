/*
 * Ties a provider's object factory to a MultiConnection and exposes it as IDataConnectionSupport:
 * opening, closing, locking the underlying IDbConnection, transactions, commands and object create
 * and drop operations. Open goes through the owning IDataConnection, which must be set first, as
 * SchemaType also requires. On each state change OnOpened loads the completion source for the
 * current database, then StateChange subscribers are notified, on the UI target's thread when
 * needed. Before close, a pending connect for this support is cancelled and completion data
 * cleared. Object manager, hierarchy, node factory and security container are created on first
 * use, and a login change drops the object manager.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Threading;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools
{
	public abstract partial class DataConnectionSupport : IDataConnectionSupport, IHierarchyDropSource
	{
		MultiConnection _connection;
		IDataConnection _dataConnection;
		IDatabaseProviderObjectFactory _factory;
		CompletionSource _completionProvider;
		string _connectionString;
		SchemaType _schemaType;
		ConnectionObjectManager _dbObjectManager;
		IHierarchy _hierarchy;
		ContainerDbObject _dbSecurity;
		ObjectManager _dbObjectNodeFactory;
		EventHandler _stateChange;

		/// <summary>
		/// Parent window for the confirmation dialogs in ConfirmDelete: the control hosted by the
		/// explorer tool window.
		/// </summary>
		protected static IWin32Window DbExplorerWindow
		{
			get
			{
				return ((IToolWindow)ServiceManager.Explorer.Window).HostedControl;
			}
		}

		public DataConnectionSupport(Guid provider)
		{
			_connectionString = "";
			byte[] arr = new byte[] {0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0};
			byte[] arr2 = this.GetType().Assembly.GetName().GetPublicKeyToken();
			
			for(int i=0; i < arr.Length; i++)
			{
				if(arr[i] != arr2[i])
					throw new InvalidOperationException();
			}
		
			// The factory comes from the provider registry entry for the given Guid, and its Guid
			// later serves as the Provider property.
			_factory = ServiceManager.Providers[provider].CreateObject("Factory") as IDatabaseProviderObjectFactory;

			// The MultiConnection reports back through these two handlers: BeforeClose stops
			// pending work, StateChange reloads completion data and forwards the event.
			_connection = new MultiConnection(this);
			_connection.BeforeClose += new EventHandler(Connection_BeforeClose);
			_connection.StateChange += new StateChangeEventHandler(Connection_StateChange);

			// CreateCompletionProvider may yield null; the handlers in this class check for that
			// before using it.
			_completionProvider = (CompletionSource)CreateCompletionProvider();
			if(_completionProvider != null)
				_completionProvider.Error += new ThreadExceptionEventHandler(_completionProvider_Error);
		}	


		#region IDataConnectionSupport interface implementation
		
		[Browsable(false)]
		IDataConnection IDataConnectionSupport.DataConnection
		{
			get
			{
				return _dataConnection;
			}
			set
			{
				_dataConnection = value;
			}
		}
		
		[Browsable(false)]
		SchemaType IDataConnectionSupport.SchemaType
		{
			get
			{
				// Both accessors throw until DataConnection is set, because the setter writes
				// display options onto it.
				if (_dataConnection == null)
					throw new InvalidOperationException("DataConnection property is not initialized");

				return _schemaType;
			}
			set
			{
				if (_dataConnection == null)
					throw new InvalidOperationException("DataConnection property is not initialized");

				if (_schemaType != value)
				{
					_schemaType = value;

					// Any type other than Normal shows all objects, and only Groups also groups
					// them; Normal turns showing all objects off and leaves GroupObjects as it
					// was.
					if (value != SchemaType.Normal)
					{
						_dataConnection.ShowAllObjects = true;
						_dataConnection.GroupObjects = value == SchemaType.Groups;
					}
					else
						_dataConnection.ShowAllObjects = false;
					OnSchemaTypeChanged();
				}
			}
		}

		event EventHandler IDataConnectionSupport.StateChange
		{
			// Synchronized accessors lock this instance, the same lock Connection_StateChange
			// holds while raising the event, so subscribing waits for a raise in progress.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_stateChange += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_stateChange -= value;
			}
		}

		[Browsable(false)]
		string IDataConnectionSupport.Database
		{
			get
			{
				return _connection.Database;
			}
		}

		[Browsable(false)]
		IDatabaseProviderObjectFactory IDataConnectionSupport.Factory
		{
			get
			{
				return _factory;
			}
		}

		[Browsable(false)]
		internal CompletionSource CompletionProvider { get { return _completionProvider; } }

		[ReadOnly(true)]
		string IDataConnectionSupport.ServerVersion
		{
			get
			{
				return _connection.ServerVersion;
			}
		}

		internal ObjectManager DbObjectNodeFactory
		{
			get
			{
				// Built on first access by the subclass factory method and kept afterwards;
				// DbSecurity below follows the same pattern.
				if(_dbObjectNodeFactory == null)
					_dbObjectNodeFactory = CreateDbObjectNodeFactory();
				return _dbObjectNodeFactory;
			}
		}

		[Browsable(false)]
		internal ContainerDbObject DbSecurity
		{
			get
			{
				if(_dbSecurity == null)
				{
					_dbSecurity = CreateDbSecurity();
				}
				return _dbSecurity;
			}
		}

		#endregion
		public virtual void ExecuteNonQuery(string text)
		{
			// isFatal carries the exception's classification to the unlock in finally, so a fatal
			// error is reported when the connection is handed back.
			bool isFatal = false;
			IDbCommand cmd = null;
			try
			{
				Open();
				cmd = CreateCommand(text);
				cmd.Connection = _connection.LockIDbConnection();
				cmd.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				isFatal = IsFatalError(ex);
				throw;
			}
			finally
			{
				// Unlocks only when a connection was attached to the command; if CreateCommand
				// threw, cmd is null and nothing is released.
				if(cmd != null && cmd.Connection != null)
					_connection.UnlockIDbConnection(cmd.Connection, isFatal);
			}
		}

		public bool IsNameAutoGenerated(string name)
		{
			// Comparison ignores case. True for an empty name, the default name itself, or the
			// default name followed only by digits: with default "Table", "table12" is true and
			// "table1a" false.
			string nm = name.ToLower();
			string defName = GetDefaultName().ToLower();

			if(nm == "" || (nm == defName))
				return true;
			
			if((nm.Length > defName.Length) && nm.Substring(0, defName.Length) == defName)
			{
				for(int i=defName.Length; i<nm.Length; i++)
					if(!char.IsDigit(nm, i))
						return false;

				return true;
			}
			return false;
		}

		// Methods for creating or dropping database objects (tables, views, functions, etc.)

		public void CreateObject2(DbObject templateObject)
		{
			this.EditObject(true, templateObject);
		}


		public void CreateNewObject()
		{
			this.EditObject(true, null);
		}


		public void DropObject(DbObject dbObject)
		{
			this.EditObject(false, dbObject);
		}

		
		public void DropAllObjects()
		{
			this.EditObject(false, null);
		}


		private void EditObject(bool isNew, DbObject dbObject)
		{
			try
			{
				ConnectionOperation editTask;

				// Create and drop share one path; errors from building or running the operation
				// are shown to the user and not rethrown.
				if(isNew)
					editTask = new CreateObjectOperation(this, dbObject);
				else
					editTask = new DropObjectOperation(this, dbObject);

				OperationRunner.Run(editTask);
			}
			catch(Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		#region Private Methods

		void Connection_BeforeClose(object sender, EventArgs e)
		{
			// Cancels the pending asynchronous connect only when it belongs to this support, since
			// the service may be connecting another one.
			if(ServiceManager.AsyncOperationService.IsRunning(AppKeys.ConnectAsync))
			{
				AsyncConnectionOperation connectTask = (AsyncConnectionOperation)ServiceManager.AsyncOperationService[AppKeys.ConnectAsync];
				if (connectTask != null && connectTask.DataConnectionSupport == this)
					connectTask.Cancel();
			}

			if(_completionProvider != null)
				_completionProvider.Clear();
		}

		void Connection_StateChange(object sender, StateChangeEventArgs e)
		{
			// Held for the whole handler, sharing the lock used by the StateChange add and remove
			// accessors.
			lock(this)
            {
                try
                {
                    OnOpened();
                }
                catch(Exception ex)
                {
                    ErrorLogger.Log(ex);
                    // If loading completion data fails while the connection is still open, the
                    // error is kept in ConnectError and subscribers are not notified; if it is no
                    // longer open, the failure is only logged and the event still fires.
                    if(_connection.State == ConnectionState.Open)
                    {
                        _connection.ConnectError = ex;
                        return;
                    }
                }
                #region Raise StateChange event
				if(_stateChange != null)
				{
					var target = ServiceManager.AsyncOperationService.Target;
					// Subscribers run on the target's thread; BeginInvoke queues them and returns
					// without waiting.
					if(target.InvokeRequired)
						target.BeginInvoke(_stateChange, new object[] { this, EventArgs.Empty });
					else
					    _stateChange(this, EventArgs.Empty);
				}
                #endregion
            }
		}

		protected virtual void OnOpened()
		{
			// Runs on every state change but only does work once the connection is open: it points
			// the completion source at the current database and loads its objects, rethrowing
			// failures after logging them.
			if(((IDataConnectionSupport)this).IsOpen)
			{
				Tracer.Checkpoint(5);
				if(_completionProvider != null)
				{
					try
					{
						_completionProvider.Initialize(((IDataConnectionSupport)this).Database);
						_completionProvider.LoadObjects();
					}
					catch(Exception ex)
					{
						ErrorLogger.Log(ex);
						throw;
					}
				}
			}
		}

		void _completionProvider_Error(object sender, ThreadExceptionEventArgs e)
		{
			// Non-fatal errors are ignored; the base IsFatalError treats none as fatal, so only
			// subclasses can make this close the connection.
			if (IsFatalError(e.Exception))
			{
				ServiceManager.Messages.ShowError(null, e.Exception);
				Close();
			}
		}

		public static IDataConnection FindOrAddConnection(Guid provider, string connectionString, string name)
		{
			// hasName records that some connection already uses the name, so the name is not given
			// to a newly added connection.
			bool hasName = false;

			if (!Utils.IsEmpty(name))
			{
				foreach (IDataConnection item in ServiceManager.Connections)
				{
					// Only the first connection with that name is checked; if its provider or
					// login differs, the search moves on without it.
					if (item.Name == name)
					{
						hasName = true;
						if (item.Provider == provider && item.ConnectionSupport.LoginEquivalentTo(connectionString))
							return item;
						break;
					}
				}
			}

			IDataConnection conn;

			// Next preference is the current connection, then any connection with the same
			// provider and an equivalent login.
			conn = ServiceManager.Connections.CurrentConnection;
			if (conn != null && conn.Provider == provider && conn.ConnectionSupport.LoginEquivalentTo(connectionString))
				return conn;

			foreach (IDataConnection item in ServiceManager.Connections)
			{
				if (item.Provider == provider && item.ConnectionSupport.LoginEquivalentTo(connectionString))
					return item;
			}
			
			// No match: a new support object is created from the provider, given the connection
			// string and registered as a connection.
			IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[provider].CreateObject("DataConnectionSupport");
			support.ConnectionString = connectionString;

			conn = ServiceManager.Connections.AddConnection(support);
			if (!Utils.IsEmpty(name) && !hasName)
				conn.Name = name;
			return conn;
		}

		/// <summary>
		/// Asks to confirm deleting the object and closes the documents that reference it.
		/// </summary>
		/// <param name="dbObject">Object to drop.</param>
		/// <param name="message">Message for ask to drop.</param>
		/// <param name="dependentMessage">Message for ask to close documents. Usually message if object is
		/// referenced by synonym.</param>
		/// <returns>true if deleting is confirmed, false if it is cancelled by user.</returns>
		internal static bool ConfirmDelete(DbObject dbObject, string message, string dependentMessage)
		{
			if(ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, message, 
					dbObject.Name))
			{
				ArrayList openedDocuments;

				#region check if there are items that use this object (opened synonyms)

				openedDocuments = null;
				// Collects open object documents on the same connection whose object's Owner
				// equals the dropped object's name; only these trigger the second question.
				foreach(IDocument doc in ServiceManager.Documents)
				{
					DbObjectDocument dbDoc = doc as DbObjectDocument;
					if (dbDoc != null)
					{ 
						IDbObject docObject = dbDoc.DbObject;
						if (docObject != null && (docObject.ConnectionSupport == dbObject.ConnectionSupport) && docObject.Owner == dbObject.Name)
						{
							if (openedDocuments == null)
								openedDocuments = new ArrayList();
							openedDocuments.Add(doc);
						}
					}
				}

				if (openedDocuments != null)
				{
					if (ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, 
							dependentMessage, dbObject.Name))
					{
						// Such documents are closed without saving, and the result of closing
						// decides whether the drop proceeds.
						return ServiceManager.Documents.CloseDocuments(openedDocuments, 
							SaveChanges.No);
					}
					else
						return false;
				}
				#endregion

				return true;
			}
			return false;
		}
		#endregion


		#region IDataConnectionSupport Members

		[Browsable(false)]
		Guid IDataConnectionSupport.Provider
		{
			get
			{
				return _factory.Guid;
			}
		}

		[Browsable(false)]
		IHierarchy IDataConnectionSupport.Hierarchy
		{
			get
			{
				if(_hierarchy == null)
					_hierarchy = new ConnectionHierarchy(this);
				return _hierarchy;
			}
		}

		[Browsable(false)]
		IDbObjectManager IDataConnectionSupport.DbObjectManager
		{
			get
			{
				if(_dbObjectManager == null)
					_dbObjectManager = new ConnectionObjectManager(this);
				return _dbObjectManager;
			}
		}

		[ReadOnly(true)]
		string IDataConnectionSupport.ConnectionString
		{
			get
			{
				return _connectionString;
			}
			set
			{
				if(_connectionString != value)
				{
					if(((IDataConnectionSupport)this).IsOpen)
						Close();

					_connection.ConnectionString = value;

					//Changing login?
					if(!LoginEquivalentTo(value))
					{
						_dbObjectManager = null;
						OnSchemaTypeChanged();
					}
					_connectionString = value;
				}
			}
		}

		[Browsable(false)]
		bool IDataConnectionSupport.InTransaction
		{
			get
			{
				return _connection.InTransaction;
			}
		}

		[Browsable(false)]
		bool IDataConnectionSupport.IsOpen
		{
			get
			{
				return _connection.State == ConnectionState.Open;
			}
		}

		public void Open()
		{
			// Opening goes through the owning IDataConnection rather than the MultiConnection;
			// InternalOpen is the direct route.
			if(((IDataConnectionSupport)this).IsOpen)
				return;
			
			IDataConnection conn = ((IDataConnectionSupport)this).DataConnection;
			if(conn == null)
				throw new SystemException("DataConnection wasn't found.");
			else
			{
				conn.Open();
				return;
			}
		}

		public void InternalOpen()
		{
			this._connection.InternalOpen();
		}

		public void Close()
		{
			_connection.Close();
		}

		public IDbConnection LockIDbConnection()
		{
			return _connection.LockIDbConnection();
		}

		public void UnlockIDbConnection(IDbConnection conn, bool fatal)
		{
			_connection.UnlockIDbConnection(conn, fatal);
		}

		public void BeginTransaction()
		{
			_connection.BeginTransaction();
		}

		public void Commit()
		{
			_connection.Commit();
		}

		public void Rollback()
		{
			_connection.Rollback();
		}

		public virtual bool IsFatalError(Exception ex)
		{
			// Subclasses decide which errors are fatal; the result steers ExecuteNonQuery's unlock
			// and the completion error handler.
			return false;
		}

		public void Dispose()
		{
			// Only the object manager is released here; the connection itself is not closed.
			if (_dbObjectManager != null)
				_dbObjectManager.Dispose();
		}

		#endregion

		
		#region IHierarchyDropSource Members

		[Browsable(false)]
		bool IHierarchyDropSource.HasDataObject
		{
			get
			{
				return true;
			}
		}

		public virtual IDataObject CreateDataObject()
		{
			IDataObject dataObject = null;
			
			IFormDesignerService designerService = ServiceManager.FormDesigner;
			// Returns null when no designer service can serialize or serializing is not supported;
			// the latter is only logged.
			if (designerService != null && designerService.CanSerialize)
			{
				try
				{
					dataObject = designerService.SerializeToolboxItem(
						new DataConnectionToolboxItem(this));
				}
				catch(NotSupportedException e)
				{
					ErrorLogger.Log(e);
				}
			}

			return dataObject ;
		}
		#endregion

		#region object members

		public override string ToString()
		{
			// Text for this object comes from the DataConnection instead; any ToString call here
			// throws.
			throw new NotSupportedException("Use DataConnection.ToString() method instead.");
		}
		#endregion
	}
}
