using System;
using System.Collections;
using System.Data;

namespace JallaRel.DbTools.Data
{
	/// <summary>
	/// The connections of one connection support: the shared (non-exclusive) connection the explorer and
	/// the object model read through, and a pool of connections locked one caller at a time.
	/// </summary>
	public class ConnectionHolder
	{
		readonly DataConnectionSupport owner;
		IDbConnection shared;
		readonly ArrayList free = new ArrayList();
		readonly ArrayList locked = new ArrayList();

		public ConnectionHolder(DataConnectionSupport owner)
		{
			this.owner = owner;
		}

		/// <summary>Set by a state change handler that failed while a connection opened; Open throws it.</summary>
		public Exception ConnectError;

		public bool IsOpen
		{
			get { return shared != null && shared.State == ConnectionState.Open; }
		}

		public void Open()
		{
			if (IsOpen)
				return;
			ConnectError = null;
			shared = owner.CreateIDbConnection();
			try
			{
				shared.Open();
				if (ConnectError != null)
					throw ConnectError;
			}
			catch
			{
				shared.Dispose();
				shared = null;
				throw;
			}
		}

		public void Close()
		{
			lock (this)
			{
				foreach (IDbConnection connection in free)
					connection.Dispose();
				free.Clear();
				if (shared != null)
					shared.Close();
			}
		}

		public IDbConnection GetNonExclusiveConnection()
		{
			if (shared == null)
				shared = owner.CreateIDbConnection();
			return shared;
		}

		/// <summary>An open connection that no one else uses until UnlockConnection gives it back.</summary>
		public IDbConnection LockConnection()
		{
			IDbConnection connection = null;
			lock (this)
			{
				if (free.Count > 0)
				{
					connection = (IDbConnection)free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
				}
			}
			if (connection == null)
				connection = owner.CreateIDbConnection();
			if (connection.State != ConnectionState.Open)
				connection.Open();
			lock (this)
				locked.Add(connection);
			return connection;
		}

		/// <summary>A connection that met a fatal error is thrown away instead of being used again.</summary>
		public void UnlockConnection(IDbConnection connection, bool fatalError)
		{
			lock (this)
			{
				locked.Remove(connection);
				if (fatalError || connection.State != ConnectionState.Open)
					connection.Dispose();
				else
					free.Add(connection);
			}
		}
	}
}
