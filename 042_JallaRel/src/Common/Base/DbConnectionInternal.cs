using System;
using System.Data;

namespace JallaRel.Common
{
	/// <summary>
	/// The options parsed from one connection string. Two options are equal when their connection
	/// strings are: the pools are found by them.
	/// </summary>
	internal abstract class DbConnectionOptions
	{
		private readonly string connectionString;

		protected DbConnectionOptions(string connectionString)
		{
			this.connectionString = connectionString ?? string.Empty;
		}

		public string ConnectionString
		{
			get { return connectionString; }
		}

		public abstract bool Pooling { get; }

		public abstract DbConnectionPoolOptions PoolOptions { get; }

		public override bool Equals(object obj)
		{
			DbConnectionOptions other = obj as DbConnectionOptions;
			return other != null && other.GetType() == GetType() && other.connectionString == connectionString;
		}

		public override int GetHashCode()
		{
			return connectionString.GetHashCode();
		}
	}

	/// <summary>The sizes and lifetime of a pool; pools with equal options share one pool group.</summary>
	internal sealed class DbConnectionPoolOptions
	{
		public readonly int MinPoolSize;
		public readonly int MaxPoolSize;
		public readonly int ConnectionLifetime;

		public DbConnectionPoolOptions(int minPoolSize, int maxPoolSize, int connectionLifetime)
		{
			MinPoolSize = minPoolSize;
			MaxPoolSize = maxPoolSize;
			ConnectionLifetime = connectionLifetime;
		}

		public override bool Equals(object obj)
		{
			DbConnectionPoolOptions other = obj as DbConnectionPoolOptions;
			return other != null && other.MinPoolSize == MinPoolSize && other.MaxPoolSize == MaxPoolSize &&
				other.ConnectionLifetime == ConnectionLifetime;
		}

		public override int GetHashCode()
		{
			return MinPoolSize ^ (MaxPoolSize << 8) ^ (ConnectionLifetime << 16);
		}
	}

	/// <summary>
	/// One live server session, owned by at most one DbConnectionBase at a time; a pooled session
	/// goes back to its pool when its owner closes.
	/// </summary>
	internal abstract class DbConnectionInternal : IDisposable
	{
		private WeakReference owner;
		private readonly DbConnectionOptions connectionOptions;
		private readonly DbConnectionPool pool;
		private readonly int createdTime = Environment.TickCount;

		protected DbConnectionInternal(DbConnectionPool pool, DbConnectionOptions connectionOptions)
		{
			this.pool = pool;
			this.connectionOptions = connectionOptions;
		}

		public DbConnectionOptions ConnectionOptions
		{
			get { return connectionOptions; }
		}

		public DbConnectionPool Pool
		{
			get { return pool; }
		}

		public int CreatedTime
		{
			get { return createdTime; }
		}

		/// <summary>The connection object that uses this session, or null.</summary>
		public DbConnectionBase Owner
		{
			get { return owner == null ? null : (DbConnectionBase)owner.Target; }
		}

		/// <summary>True when the owner was collected without closing the connection.</summary>
		public bool IsEmancipated
		{
			get { return owner != null && !owner.IsAlive; }
		}

		/// <summary>False once the session is broken.</summary>
		public abstract bool CanBePooled { get; }

		public abstract string ServerVersion { get; }

		public abstract string ServerVersionNormalized { get; }

		public void Activate(DbConnectionBase newOwner)
		{
			owner = new WeakReference(newOwner);
		}

		public void Deactivate()
		{
			owner = null;
		}

		/// <summary>Sessions take part in no distributed transaction; detaching only drops the owner's.</summary>
		public void TransactionDeattach(object transaction)
		{
			DbConnectionBase current = Owner;
			if (current != null)
				current.DbTransaction = null;
		}

		public abstract IDbTransaction BeginTransaction(DbConnectionBase connection, IsolationLevel isolationLevel);

		public abstract DbMetaDataFactory GetMetaDataFactory();

		public abstract void Dispose();
	}
}
