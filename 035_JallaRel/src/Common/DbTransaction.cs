/*
 * Abstract base for provider transactions: subclasses implement Commit, Rollback, the isolation
 * level and the owning connection, which both Connection properties return unchanged.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;

namespace JallaRel.Common
{
	public abstract class DbTransaction : MarshalByRefObject, System.Data.IDbTransaction
	{
		#region Abstract Members

		public abstract void Commit();

		public abstract void Rollback();

		protected abstract DbConnection DbConnection { get; }

		public abstract System.Data.IsolationLevel IsolationLevel { get; }
		#endregion


    	[EditorBrowsable(EditorBrowsableState.Never)]
		public void Dispose()
		{
			// This passes true to Dispose2, whose base body is empty, so disposal does nothing
			// unless a subclass overrides Dispose2.
			Dispose2(true);
		}

		protected virtual void Dispose2(bool disposing)
		{
		}

		public DbConnection Connection
		{
			get { return DbConnection; }
		}

		IDbConnection IDbTransaction.Connection
		{
			get { return DbConnection; }
		}
	}
}
