/*
 * Presents several database connections as one logical connection. AcquireConnection hands them
 * out and ReleaseConnection takes them back, while State tracks the group as a whole. Connections
 * are created on demand through the IDataConnectionSupport object and all share one connection
 * string. Each new connection's StateChange is routed into ConnectionStateChange, which moves
 * mState and forwards the event to subscribers. StartTransaction only sets a flag: the next
 * AcquireConnection begins the transaction and pins its slot, so later acquires wait for that slot
 * and reuse it until commit or rollback. Most members lock on the instance.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class MultiConnection
	{
		/// <summary>
		/// Pairs a connection with InUse, which is true from AcquireConnection until the matching
		/// ReleaseConnection.
		/// </summary>
		private class ConnectionSlot
		{
			public IDbConnection Connection;
			public bool InUse;

			public ConnectionSlot(IDbConnection conn, bool inUse)
			{
				this.Connection = conn;
				this.InUse = inUse;
			}
		}

		public MultiConnection(IDataConnectionSupport dataObj)
		{
			mDataObj = dataObj;
		}

		public Exception ConnectError
		{
			get{ return mConnectError; }
			set{ mConnectError = value; }
		}

		public string ConnectionString
		{
			get
			{
				lock(this)
				{
					return mConnectionStr;
				}
			}
			set
			{
				lock(this)
				{
					// An unchanged value does nothing; a new one is also pushed to every existing
					// connection so the list stays on one string.
					if (mConnectionStr != value)
					{
						mConnectionStr = value;
						if (mConnections.Count > 0)
						{
							for(int i = 0; i < mConnections.Count; i++)
							{
								((ConnectionSlot) mConnections[i]).Connection.ConnectionString = value;
							}
						}
					}
				}
			}
		}

		public string Database
		{
			get
			{ 
				lock(this)
				{ 
					// When the list is empty this creates the first, still unopened, connection as
					// a side effect.
					return GetActiveConnection().Database;
				}
			}
		}

		public bool InTransaction
		{
			get{ return mInTransaction; }
		}

		public string ServerVersion
		{
			get
			{
				lock(this)
				{
					string serverVer = string.Empty;
					// The version is read only when both the logical state and the chosen
					// connection are Open. A DbException closes every connection, and an empty
					// string is returned.
					if (mState == ConnectionState.Open)
					{
						try
						{
							DbConnection conn = (DbConnection) GetActiveConnection();
							if (conn.State == ConnectionState.Open)
							{
								serverVer = conn.ServerVersion.Replace("\n", " "); 
							}
						}
						catch(DbException ex)
						{
							Tracer.WriteException(ex);
							CloseConnections();
						}
					}

					return serverVer;
				}
			}
		}

		public ConnectionState State
		{
			get{ return mState; }
		}

		public void StartTransaction()
		{
			lock(this)
			{
				// No database work is done here; the transaction is begun lazily by the next
				// AcquireConnection.
				if (mState == ConnectionState.Closed)
				{
					throw new InvalidOperationException("Cannot start transaction on closed connection.");
				}
		
				mInTransaction = true;
			}
		}

		public void OpenConnections()
		{
			lock(this)
			{
				if (mState == ConnectionState.Closed)
				{
					try
					{
						// Opens every existing connection, or, with none yet, creates the first
						// one through GetActiveConnection and opens it. Provider errors are
						// rethrown as DbToolsException.
						if (mConnections.Count > 0)
						{
							for(int i = 0; i < mConnections.Count; i++)
							{
								((ConnectionSlot)mConnections[i]).Connection.Open();
							}
						}
						else
						{
							GetActiveConnection().Open();
						}
					}
					catch(InvalidOperationException ex)
					{
						throw new DbToolsException(ex.Message, ex);
					}
					catch(DbException ex)
					{
						throw new DbToolsException(ex.Message, ex);
					}

					// ConnectionStateChange ignores Open transitions while an error is pending, so
					// mState is still Closed here. It is forced to Open so CloseConnections does
					// not return early; the error is then handed to ServiceManager and cleared
					// before the abort is thrown.
					if (mConnectError != null)
					{
						mState = ConnectionState.Open;
						CloseConnections();
						ServiceManager.HandleException(this, mConnectError);
						mConnectError = null;
						throw new OperationAbortedException();
					}					
				}
			}
		}

		public void CloseConnections()
		{
			lock(this)
			{
				// mClosing makes nested or concurrent close calls return at once; the BeforeClose
				// handlers below run without the lock held.
				if (mState == ConnectionState.Closed || mClosing)
				{
					return;
				}
				mClosing = true;
			}
			
			try
			{
				if (mBeforeClose != null)
				{
					mBeforeClose(this, EventArgs.Empty);
				}

				lock(this)
				{
					// Each connection is closed separately so one failure does not stop the rest.
					// With mClosing set, their Closed events move mState and notify subscribers.
					for(int i = 0; i < mConnections.Count; i++)
					{
						try
						{
							((ConnectionSlot) mConnections[i]).Connection.Close();
						}
						catch(Exception ex)
						{
							Tracer.WriteException(ex);
						}
					}

					// Emptying the list means the next use creates fresh connections.
					mConnections.Clear();

					ReleaseTransaction();

					mState = ConnectionState.Closed;
				}
			}
			finally
			{
				mClosing = false;
			}
		}

		public void CommitTransaction()
		{
			lock(this)
			{
				try
				{
					// If no connection was acquired since StartTransaction, only the flag is
					// cleared. The finally block clears state even when Commit throws.
					if (mTransaction != null)
					{
						mTransaction.Commit();
					}
				}
				finally
				{
					ReleaseTransaction();
				}
			}
		}

		/// <summary>
		/// Takes no lock itself and relies on callers holding it. Example: with slots [A closed, B
		/// open] it returns B; with all slots closed it returns A.
		/// </summary>
		public IDbConnection GetActiveConnection()
		{
			if (mConnections.Count == 0)
			{
				IDbConnection mainConn = mDataObj.CreateIDbConnection();
				mainConn.ConnectionString = mConnectionStr;
				((DbConnection) mainConn).StateChange += new StateChangeEventHandler(this.ConnectionStateChange);

				mConnections.Add(new ConnectionSlot(mainConn, false));	
				return mainConn;
			}
			else
			{
				foreach(ConnectionSlot connInfo in mConnections)
				{
					if (connInfo.Connection.State == ConnectionState.Open)
					{
						return connInfo.Connection;
					}
				}
				return ((ConnectionSlot)mConnections[0]).Connection; 
			}
		}

		public IDbConnection AcquireConnection()
		{
			lock(this)
			{
				// Monitor.Wait releases the lock and times out after 500 ms, so the loop keeps
				// re-checking whether the pinned slot was released.
				while(mActiveInfo != null && mActiveInfo.InUse)
				{
					System.Threading.Monitor.Wait(this, 500);
				}

				// Inside a transaction every acquire gets the same pinned connection.
				if (mActiveInfo != null)
				{
					mActiveInfo.InUse = true;
					return mActiveInfo.Connection;
				}
				else
				{
					for(int i = 0; i < mConnections.Count; i++)
					{
						ConnectionSlot connInfo = (ConnectionSlot)mConnections[i];

						// The first free slot is reused and reopened if the group is Open but this
						// connection closed. A pending transaction starts on it, and the slot is
						// pinned.
						if (!connInfo.InUse)
						{
							connInfo.InUse = true;
							if (mState == ConnectionState.Open && connInfo.Connection.State == ConnectionState.Closed)
							{
								connInfo.Connection.Open();
							}

							if (mInTransaction)
							{
								mTransaction = connInfo.Connection.BeginTransaction();
								mActiveInfo = connInfo;
							}
							return connInfo.Connection;
						}
					}

					// With no free slot, a new one is added already marked in use. It is opened,
					// and a pending transaction started, only when the group is Open; otherwise it
					// is returned closed.
					IDbConnection conn = mDataObj.CreateIDbConnection();

					conn.ConnectionString = mConnectionStr;
					((DbConnection) conn).StateChange += new StateChangeEventHandler(this.ConnectionStateChange);
					ConnectionSlot newConnInfo = new ConnectionSlot(conn, true);
					mConnections.Add(newConnInfo);

					try
					{
						if (mState == ConnectionState.Open)
						{
							conn.Open();
							if (mInTransaction)
							{
								mTransaction = conn.BeginTransaction();
								mActiveInfo = newConnInfo;
							}
						}
					}
					catch(Exception ex)
					{
						// A failed open closes every connection, including those held by other
						// callers.
						CloseConnections();
						if (ex is DbException || ex is InvalidOperationException)
							throw new DbToolsException(ex.Message, ex);
						else
							throw;
					}
					return conn;
				}
			}
		}

		public void RollbackTransaction()
		{
			lock(this)
			{
				try
				{
					if (mTransaction != null)
					{
						mTransaction.Rollback();
					}
				}
				finally
				{
					ReleaseTransaction();
				}
			}
		}

		public void ReleaseConnection(IDbConnection conn, bool dropConnection)
		{
			// Dropping closes and discards all connections, not just conn. Otherwise the matching
			// slot is freed, and a connection not in the list is ignored.
			if (dropConnection)
			{
				CloseConnections();
				return;
			}

			lock(this)
			{
				// Inside a transaction, releasing the owning connection frees the owning slot.
				if (mActiveInfo != null && mActiveInfo.Connection == conn)
				{
					mActiveInfo.InUse = false;
				}
				else
				{
					for(int i=0; i < mConnections.Count; i++)
					{
						ConnectionSlot connInfo = (ConnectionSlot)mConnections[i];
						if (connInfo.Connection == conn)
						{
							connInfo.InUse = false;
							break;
						}
					}
				}
			}
		}

		private void ReleaseTransaction()
		{
			// Does nothing unless a transaction flag is set; the pinned slot stays in the list as
			// an ordinary slot.
			if (mInTransaction)
			{
				mTransaction = null;
				mActiveInfo = null;
				mInTransaction = false;
			}
		}

		private void ConnectionStateChange(object sender, StateChangeEventArgs e)
		{			
			lock(this)
			{
				if (e.CurrentState != mState)
				{
					// While closing, any change is accepted. Otherwise only Open is accepted, and
					// only with no pending connect error, so a single connection closing on its
					// own leaves mState unchanged.
					if (mClosing || (e.CurrentState == ConnectionState.Open && mConnectError == null))
					{
						mState =  e.CurrentState;
						if (mStateChange != null)
						{
							mStateChange(sender, e);
						}
					}
				}
			}
		}
		
		public event EventHandler BeforeClose
		{
			add{ mBeforeClose = (EventHandler)Delegate.Combine(mBeforeClose, value); }
			remove{ mBeforeClose = (EventHandler)Delegate.Remove(mBeforeClose, value); }
		}

		public event StateChangeEventHandler StateChange
		{
			add{ mStateChange = (StateChangeEventHandler)Delegate.Combine(mStateChange, value); }
			remove{ mStateChange = (StateChangeEventHandler)Delegate.Remove(mStateChange, value); }
		}
		#region Fields
		private IDataConnectionSupport mDataObj;
		private string mConnectionStr = "";
		private ArrayList mConnections = new ArrayList();
		private volatile ConnectionState mState = ConnectionState.Closed;
		private Exception mConnectError = null;
		private volatile bool mInTransaction = false;
		private IDbTransaction mTransaction = null;
		private bool mClosing = false;
		/// <summary>
		/// Slot pinned to the current transaction; null when none has begun.
		/// </summary>
		private ConnectionSlot mActiveInfo = null;
		private EventHandler mBeforeClose;
		private StateChangeEventHandler mStateChange;
		#endregion
	}
}
