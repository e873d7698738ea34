using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

namespace JallaRel.Common
{
	/// <summary>
	/// The connection base of the provider: keeps the connection string and its parsed options,
	/// takes a session from the connection factory on open and gives it back on close.
	/// </summary>
	public abstract class DbConnectionBase : DbConnection
	{
		private readonly DbConnectionFactory connectionFactory;
		private string connectionString = string.Empty;
		private DbConnectionOptions connectionOptions;
		private DbConnectionInternal innerConnection;
		private ConnectionState state = ConnectionState.Closed;
		private IDbTransaction transaction;

		internal DbConnectionBase(DbConnectionFactory connectionFactory)
		{
			this.connectionFactory = connectionFactory;
		}

		internal DbConnectionInternal InnerConnection
		{
			get { return innerConnection; }
		}

		internal DbConnectionOptions ConnectionOptions
		{
			get
			{
				if (connectionOptions == null && !Utils.IsEmpty(connectionString))
					connectionOptions = connectionFactory.CreateOptions(connectionString);
				return connectionOptions;
			}
		}

		internal IDbTransaction DbTransaction
		{
			get { return transaction; }
			set { transaction = value; }
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set
			{
				if (state != ConnectionState.Closed)
					throw new InvalidOperationException(ErrorMessages.GetString("ConnectionStringChangeOpen"));
				string text = value ?? string.Empty;
				DbConnectionOptions options = Utils.IsEmpty(text) ? null : connectionFactory.CreateOptions(text);
				connectionString = text;
				connectionOptions = options;
			}
		}

		public override ConnectionState State
		{
			get { return state; }
		}

		/// <summary>Opens or closes the connection (the designer sets the state this way).</summary>
		internal ConnectionState ConnectionStateInternal
		{
			set
			{
				if (value == ConnectionState.Open)
					Open();
				else if (value == ConnectionState.Closed)
					Close();
			}
		}

		public override int ConnectionTimeout
		{
			get { return ConnectionTimeoutInternal; }
		}

		protected abstract int ConnectionTimeoutInternal { get; }

		public override string Database
		{
			get { return DatabaseInternal; }
		}

		protected abstract string DatabaseInternal { get; set; }

		public override string ServerVersion
		{
			get
			{
				if (innerConnection == null)
					throw new InvalidOperationException(ErrorMessages.GetString("ConnMustOpen"));
				return innerConnection.ServerVersion;
			}
		}

		public override void Open()
		{
			OpenSession();
		}

		/// <summary>Opens the connection: takes a session of the connection string.</summary>
		internal void OpenSession()
		{
			if (state == ConnectionState.Open)
				throw new InvalidOperationException(ErrorMessages.GetString("ConnectionAlreadyOpen"));
			if (ConnectionOptions == null)
				throw new InvalidOperationException(ErrorMessages.GetString("ConnectionStringEmpty"));
			innerConnection = connectionFactory.GetConnection(this);
			state = ConnectionState.Open;
			OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
		}

		/// <summary>Closes the connection: an open transaction is rolled back, the session goes back.</summary>
		public override void Close()
		{
			if (state == ConnectionState.Closed)
				return;
			DbConnectionInternal connection = innerConnection;
			try
			{
				if (transaction != null)
					transaction.Rollback();
			}
			catch
			{
				// The session is dropped below if the rollback broke it.
			}
			finally
			{
				transaction = null;
				innerConnection = null;
				state = ConnectionState.Closed;
				connectionFactory.ReturnConnection(connection);
			}
			OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
		}

		public new IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
		{
			Utils.CheckConnectionOpen(this);
			transaction = innerConnection.BeginTransaction(this, isolationLevel);
			return transaction;
		}

		/// <summary>The provider's transactions are IDbTransaction objects only: use BeginTransaction.</summary>
		protected override System.Data.Common.DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException(ErrorMessages.GetString("UseBeginTransaction"));
		}

		protected override DbCommand CreateDbCommand()
		{
			DbCommand command = DbProviderFactory.CreateCommand();
			command.Connection = this;
			return command;
		}

		public override DataTable GetSchema()
		{
			return GetSchema(null, null);
		}

		public override DataTable GetSchema(string collectionName)
		{
			return GetSchema(collectionName, null);
		}

		public override DataTable GetSchema(string collectionName, string[] restrictionValues)
		{
			Utils.CheckConnectionOpen(this);
			return innerConnection.GetMetaDataFactory().GetSchema(this, innerConnection, collectionName, restrictionValues);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}
	}
}
