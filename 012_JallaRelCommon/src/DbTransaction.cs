/*
 * Abstract transaction base exposing its connection both as the typed DbConnection and, through an
 * explicit IDbTransaction implementation, as IDbConnection; subclasses supply the connection,
 * isolation level, commit and rollback.
 */
using System;
using System.Data;
using System.ComponentModel;
using JallaRel.Common;

namespace JallaRel.Common
{

	/// <include file='docs/DbTransaction.xml' path='docs/Class/doc[@for="DbTransaction"]/*' />
	public abstract class DbTransaction : MarshalByRefObject, IDbTransaction
	{
		/// <include file='docs/DbTransaction.xml' path='docs/Property/doc[@for="DbTransaction.Connection"]/*' />
		public DbConnection Connection
		{
			// Both Connection views read the one abstract DbConnection property, so a subclass
			// overrides only that.
			get { return DbConnection; }
		}

		IDbConnection IDbTransaction.Connection
		{
			get { return DbConnection; }
		}

		/// <include file='docs/DbTransaction.xml' path='docs/Property/doc[@for="DbTransaction.DbConnection"]/*' />
		protected abstract DbConnection DbConnection { get; }
    
		/// <include file='docs/DbTransaction.xml' path='docs/Property/doc[@for="DbTransaction.IsolationLevel"]/*' />
		public abstract IsolationLevel IsolationLevel { get; }

		/// <include file='docs/DbTransaction.xml' path='docs/Method/doc[@for="DbTransaction.Commit"]/*' />
		public abstract void Commit();

		/// <include file='docs/DbTransaction.xml' path='docs/Method/doc[@for="DbTransaction.Dispose"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Dispose()
		{
			// Forwards with true to the virtual overload, which does nothing here; subclasses
			// override Dispose(bool) to release resources.
			Dispose(true);
		}

		/// <include file='docs/DbTransaction.xml' path='docs/Method/doc[@for="DbTransaction.Dispose1"]/*' />
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <include file='docs/DbTransaction.xml' path='docs/Method/doc[@for="DbTransaction.Rollback"]/*' />
		public abstract void Rollback();
	}
}
