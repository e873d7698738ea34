/*
 * Represents a transaction whose Commit and Rollback go straight to the owning connection. It
 * reports the isolation level it was created with, and Dispose does nothing.
 */
using System;
using System.Data;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// Provides transactions support.
	/// </summary>
	public class PgSqlTransaction : MarshalByRefObject, IDbTransaction
	{

		private PgSqlConnection connection;
		private IsolationLevel iso;

		internal PgSqlTransaction(PgSqlConnection connection, IsolationLevel iso)
		{
			this.connection = connection;
			this.iso = iso;
		}

		public void Dispose()
		{
		}


		public void Commit()
		{
			connection.Commit();
		}

		public void Rollback()
		{
			connection.Rollback();
		}

		/// <summary>
		/// The untyped interface member returns the same PgSqlConnection as the typed property.
		/// </summary>
		IDbConnection IDbTransaction.Connection
		{
			get { return Connection; }
		}

		public PgSqlConnection Connection
		{
			get
			{
				return connection;
			}
		}

		public IsolationLevel IsolationLevel
		{
			get
			{
				return iso;
			}
		}
	}

}
