/*
 * Abstract base for provider connections. Subclasses implement opening, closing, schema queries
 * and the two protected factories. The public BeginTransaction and CreateCommand methods, and
 * their explicit IDbConnection counterparts, all forward to those factories. The typed overloads
 * return this namespace's DbTransaction and DbCommand, which the interface versions widen to
 * IDbTransaction and IDbCommand without casting.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;

namespace JallaRel.Common
{
	public abstract class DbConnection : System.ComponentModel.Component, System.Data.IDbConnection
	{
		#region Abstract Members
		protected abstract DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel);

		public abstract void ChangeDatabase(String databaseName);

		public abstract void Close();

		protected abstract DbCommand CreateDbCommand();

		public abstract DataTable GetSchema();

		public abstract DataTable GetSchema(string collectionName);

		public abstract DataTable GetSchema(string collectionName, string[] restrictionValues);

		public abstract void Open();

		public abstract String ConnectionString { get; set; }

		public abstract int ConnectionTimeout { get; }

		public abstract String Database { get; }

		public abstract String DataSource { get; }

		public abstract String ServerVersion { get; }

		public abstract System.Data.ConnectionState State { get; }
		#endregion

		#region Abstract Events

		public abstract event System.Data.StateChangeEventHandler StateChange;
		#endregion
		public DbTransaction BeginTransaction()
		{
			// Without an argument, the request goes through as IsolationLevel.Unspecified, and the
			// BeginDbTransaction override decides what that level means.
			return BeginDbTransaction(System.Data.IsolationLevel.Unspecified);
		}

		public DbTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel)
		{
			return BeginDbTransaction(isolationLevel);
		}

		public DbCommand CreateCommand()
		{
			return CreateDbCommand();
		}

		IDbTransaction IDbConnection.BeginTransaction()
		{
			// This keeps the same default as the typed BeginTransaction(), so both call paths
			// begin the same kind of transaction.
			return BeginDbTransaction(System.Data.IsolationLevel.Unspecified);
		}

		IDbTransaction IDbConnection.BeginTransaction(System.Data.IsolationLevel isolationLevel)
		{
			return BeginDbTransaction(isolationLevel);
		}

		IDbCommand IDbConnection.CreateCommand()
		{
			return CreateDbCommand();
		}
	}
}
