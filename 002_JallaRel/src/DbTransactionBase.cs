using System;
using System.Data;
using System.Data.Common;

/// <summary>
/// A Transaction is used to wrap a group of commands in a transaction
/// that can then be committed or rolled back depending on the outcome
/// of the commands.
/// </summary>
public abstract class DbTransactionBase : MarshalByRefObject, IDbTransaction
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]		
	public void Dispose() 
	{
		// Always passes true; derived classes do their cleanup by overriding Dispose3.
		Dispose3(true);
	}

	protected virtual void Dispose3(bool disposing)
	{ }

	public ConnectionBase DbConnection 
	{
		get { return GetConnection(); }
	}

	/// <summary>
	/// The interface member and DbConnection both read the same abstract method, so both return the
	/// same connection.
	/// </summary>
	IDbConnection IDbTransaction.Connection 
	{
		get { return GetConnection(); }
	}
	
	protected abstract ConnectionBase GetConnection();

	public IsolationLevel IsolationLevel
	{
		get { return IsolationLevel2(); }
	}

	public abstract IsolationLevel IsolationLevel2();

	/// <summary>
	/// Commits the database transaction
	/// </summary>
	public abstract void Commit();
	
	/// <summary>
	/// Aborts the database transaction
	/// </summary>
	public abstract void Rollback();
}
