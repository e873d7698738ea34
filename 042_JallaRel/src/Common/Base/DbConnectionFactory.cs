using System;
using System.Collections;
using System.Threading;

namespace JallaRel.Common
{
	/// <summary>
	/// Makes the sessions of a provider: each open takes one from the pool of its connection string
	/// (pool groups are kept per pool options), or makes a new one when pooling is off.
	/// </summary>
	internal abstract class DbConnectionFactory
	{
		private readonly Hashtable poolGroups = new Hashtable();

		public abstract DbConnectionOptions CreateOptions(string connectionString);

		/// <summary>Makes and opens a session; pool is null for a session that is not pooled.</summary>
		public abstract DbConnectionInternal Create(DbConnectionPool pool, DbConnectionOptions options);

		public virtual bool IsConnectionReusable(DbConnectionInternal connection)
		{
			return connection.CanBePooled;
		}

		public DbConnectionInternal GetConnection(DbConnectionBase owner)
		{
			DbConnectionOptions options = owner.ConnectionOptions;
			DbConnectionInternal connection;
			if (!options.Pooling)
				connection = Create(null, options);
			else
				connection = GetPool(options).GetObject();
			connection.Activate(owner);
			try
			{
				Activated(connection);
			}
			catch
			{
				ReturnConnection(connection);
				throw;
			}
			return connection;
		}

		/// <summary>Called when a session gets its owner, before the open completes.</summary>
		protected virtual void Activated(DbConnectionInternal connection)
		{
		}

		public void ReturnConnection(DbConnectionInternal connection)
		{
			connection.Deactivate();
			if (connection.Pool == null || !connection.Pool.PutObject(connection))
				connection.Dispose();
		}

		private DbConnectionPoolGroup GetPoolGroup(DbConnectionPoolOptions poolOptions)
		{
			lock (poolGroups)
			{
				DbConnectionPoolGroup group = (DbConnectionPoolGroup)poolGroups[poolOptions];
				if (group == null)
				{
					group = new DbConnectionPoolGroup(this, poolOptions);
					poolGroups[poolOptions] = group;
				}
				return group;
			}
		}

		private DbConnectionPool GetPool(DbConnectionOptions options)
		{
			DbConnectionPoolGroup group = GetPoolGroup(options.PoolOptions);
			lock (group)
			{
				DbConnectionPool pool = group.FindPoolByOptions(options);
				if (pool == null)
				{
					pool = group.GetOrCreatePool(options);
					group.AddPool(pool);
				}
				return pool;
			}
		}

		public void ClearAllPools()
		{
			lock (poolGroups)
			{
				foreach (DbConnectionPoolGroup group in poolGroups.Values)
					group.Clear();
			}
		}

		public void ClearPool(DbConnectionBase connection)
		{
			DbConnectionOptions options = connection.ConnectionOptions;
			if (options == null || !options.Pooling)
				return;
			DbConnectionPool pool = GetPoolGroup(options.PoolOptions).FindPoolByOptions(options);
			if (pool != null)
				pool.Clear(0);
		}
	}

	/// <summary>
	/// The sessions of one connection string: Objects holds every session of the pool, the idle
	/// list those waiting for an owner with the tick count at which each came back.
	/// </summary>
	internal sealed class DbConnectionPool
	{
		private readonly DbConnectionPoolGroup group;
		private readonly DbConnectionOptions connectionOptions;
		private readonly ArrayList objects = new ArrayList();
		private readonly ArrayList idle = new ArrayList();
		private int generation;
		private bool shutDown;

		public DbConnectionPool(DbConnectionPoolGroup group, DbConnectionOptions connectionOptions)
		{
			this.group = group;
			this.connectionOptions = connectionOptions;
		}

		public DbConnectionOptions ConnectionOptions
		{
			get { return connectionOptions; }
		}

		public ArrayList Objects
		{
			get { return objects; }
		}

		public int TotalCount
		{
			get { lock (objects) return objects.Count; }
		}

		/// <summary>The number of idle sessions.</summary>
		public int Count
		{
			get { lock (objects) return idle.Count; }
		}

		public DbConnectionInternal GetObject()
		{
			lock (objects)
			{
				while (idle.Count > 0)
				{
					object[] entry = (object[])idle[idle.Count - 1];
					idle.RemoveAt(idle.Count - 1);
					if (group.IsConnectionReusable(entry[0]))
						return (DbConnectionInternal)entry[0];
					RemoveObject(entry[0]);
				}
				if (objects.Count >= group.PoolOptions.MaxPoolSize)
					throw new InvalidOperationException(ErrorMessages.GetString("PoolExhausted", group.PoolOptions.MaxPoolSize));
				shutDown = false;
				DbConnectionInternal connection = (DbConnectionInternal)group.CreateConnection(this);
				objects.Add(connection);
				generations[connection] = generation;
				return connection;
			}
		}

		private readonly Hashtable generations = new Hashtable();

		/// <summary>
		/// Takes a session back as idle. A session made before the last Clear, or no longer the
		/// pool's, is removed instead and false returned.
		/// </summary>
		public bool PutObject(object connection)
		{
			return PutObject(connection, Environment.TickCount);
		}

		public bool PutObject(object connection, int time)
		{
			lock (objects)
			{
				if (!objects.Contains(connection))
					return false;
				if ((int)generations[connection] != generation || !((DbConnectionInternal)connection).CanBePooled)
				{
					RemoveObject(connection);
					return false;
				}
				((DbConnectionInternal)connection).Deactivate();
				for (int i = 0; i < idle.Count; i++)
					if (((object[])idle[i])[0] == connection)
						return true;
				idle.Add(new object[] { connection, time });
				return true;
			}
		}

		public void RemoveObject(object connection)
		{
			lock (objects)
			{
				objects.Remove(connection);
				generations.Remove(connection);
				for (int i = idle.Count - 1; i >= 0; i--)
					if (((object[])idle[i])[0] == connection)
						idle.RemoveAt(i);
			}
			group.DisposeConnection(connection);
		}

		/// <summary>
		/// Drops the idle sessions after delay milliseconds (at once for 0); sessions in use are
		/// dropped when they come back.
		/// </summary>
		public void Clear(int delay)
		{
			lock (objects)
				generation++;
			if (delay <= 0)
				DropIdle(null);
			else
				new Timer(DropIdle, null, delay, Timeout.Infinite);
		}

		private void DropIdle(object state)
		{
			object[] entries;
			lock (objects)
				entries = idle.ToArray();
			foreach (object[] entry in entries)
				RemoveObject(entry[0]);
		}

		/// <summary>Ends the pool when it holds no session.</summary>
		public bool Shutdown()
		{
			lock (objects)
			{
				if (objects.Count == 0)
					shutDown = true;
				return shutDown;
			}
		}

		/// <summary>
		/// Idle count; the tick count before which an idle session is too old (the connection
		/// lifetime, else a minute); now; how many sessions stand above the pool's maximum.
		/// </summary>
		public void EnqueueStatistics(out int count, out int idleTime, out int referenceTime, out int doomCount)
		{
			lock (objects)
			{
				referenceTime = Environment.TickCount;
				int lifetime = group.PoolOptions.ConnectionLifetime;
				idleTime = referenceTime - (lifetime > 0 ? lifetime * 1000 : 60 * 1000);
				count = idle.Count;
				doomCount = Math.Max(0, objects.Count - group.PoolOptions.MaxPoolSize);
			}
		}

		/// <summary>Takes the oldest idle session out, with the tick count at which it came back.</summary>
		public object PeekObject(int count, int referenceTime, out int objectTime)
		{
			lock (objects)
			{
				objectTime = 0;
				if (idle.Count == 0)
					return null;
				object[] entry = (object[])idle[0];
				idle.RemoveAt(0);
				objectTime = (int)entry[1];
				return entry[0];
			}
		}

		public void DoomObject()
		{
			object connection = null;
			lock (objects)
				if (idle.Count > 0)
					connection = ((object[])idle[0])[0];
			if (connection != null)
				RemoveObject(connection);
		}

		/// <summary>Marks the end of a pruning pass; the pool keeps its minimum size by making sessions on demand.</summary>
		public void PoolValidated()
		{
		}
	}
}
