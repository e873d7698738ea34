using System;
using System.Data;
using JallaRel.Common;

namespace JallaRel.MySql
{
  /// <summary>
  /// Represents a SQL transaction to be made in a MySQL database. 
  /// </summary>
  /// <seealso cref="MySqlConnection.BeginTransaction()"/>
  /// <seealso cref="MySqlConnection.BeginTransaction(IsolationLevel)"/>
  public class MySqlTransaction : DbTransaction
  {
    #region Internal constructor

    /// <summary>
    /// Leaves the isolation level to the server; no SET TRANSACTION statement is sent.
    /// </summary>
    internal MySqlTransaction(MySqlConnection connection)
      : this(connection, IsolationLevel.Unspecified)
    {
    }

    /// <summary>
    /// Sends the isolation statement (if any) and BEGIN, then registers itself as the connection's
    /// current transaction.
    /// </summary>
    internal MySqlTransaction(MySqlConnection connection, IsolationLevel isolationLevel)
    {
      this.connection = connection;
      this.isolationLevel = isolationLevel;

      MySqlCommand cmd = new MySqlCommand("", this);

      try
      {
        if (isolationLevel != IsolationLevel.Unspecified)
        {
          string isolationLevelString;

          // Chaos, Snapshot and other levels throw here, before BEGIN is sent, so no transaction
          // is started and the connection is not touched.
          switch (isolationLevel)
          {
            case IsolationLevel.ReadCommitted:
              isolationLevelString = "READ COMMITTED";
              break;
            case IsolationLevel.ReadUncommitted:
              isolationLevelString = "READ UNCOMMITTED";
              break;
            case IsolationLevel.RepeatableRead:
              isolationLevelString = "REPEATABLE READ";
              break;
            case IsolationLevel.Serializable:
              isolationLevelString = "SERIALIZABLE";
              break;
            default:
              throw new NotSupportedException("Isolation level " + isolationLevel.ToString() +
                " is not supported.");
          }

          // This must run before BEGIN, because it applies to the next transaction started on the
          // session.
          cmd.CommandText = "SET TRANSACTION ISOLATION LEVEL " + isolationLevelString;
          cmd.ExecuteNonQuery();
        }

        cmd.CommandText = "BEGIN";
        cmd.ExecuteNonQuery();
      }
      finally
      {
        // The command is disposed whether or not BEGIN succeeds.
        cmd.Dispose();
      }

      // These are set only after BEGIN returns, so a failed BEGIN leaves the connection's current
      // transaction unchanged.
      open = true;
      connection.transaction = this;
    }

    #endregion

    #region DbTransaction overridden methods

    /// <summary>
    /// Does nothing when called with false, so finalization never talks to the server.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!disposing)
        return;

      if (connection != null)
      {
        // Detaches before rolling back; once disposed, Connection returns null and later calls see
        // a closed transaction.
        connection.transaction = null;

        // Commit clears this flag first, so only an uncommitted transaction is rolled back here.
        if (open)
          connection.Rollback();
      }

      connection = null;
    }

    protected override DbConnection GetDbConnection()
    {
      return connection;
    }

    #endregion

    #region IDbTransaction implementation

    /// <summary>
    /// Permanently commits all changes made in the database in the context of the 
    /// current transaction.
    /// </summary>
    public override void Commit()
    {
      Utils.CheckConnectionOpen(connection);

      connection.Commit();
      // Must be cleared before Dispose, or Dispose would roll back the work just committed.
      open = false;
      Dispose(true);
    }

    /// <summary>
    /// Undos all changes made in the database in the context of the 
    /// current transaction and ends the transaction.
    /// </summary>
    public override void Rollback()
    {
      Utils.CheckConnectionOpen(connection);

      // The rollback itself happens in Dispose because open is still true at this point.
      Dispose(true);
    }

    /// <summary>
    /// Specifies the IsolationLevel for this transaction.
    /// </summary>
    public override IsolationLevel IsolationLevel
    {
      get
      {
        return isolationLevel;
      }
    }

    #endregion

    #region Additional methods

    /// <summary>
    /// Sets a savepoint with the specified name in the current transaction.
    /// </summary>
    /// <param name="savepointName">
    /// Name of the savepoint to set.
    /// </param>
    public void Save(string savepointName)
    {
      // The name is passed through TypeMapper.QuoteString before being placed in the statement.
      MySqlCommand cmd = new MySqlCommand("SAVEPOINT " + TypeMapper.QuoteString(savepointName), connection);
      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Rolls back to a savepoint in the current transaction.
    /// </summary>
    /// <param name="savepointName">
    /// Name of the a savepoint where the transaction will be rolled back to.
    /// </param>
    public void Rollback(string savepointName)
    {
      MySqlCommand cmd = new MySqlCommand("ROLLBACK TO SAVEPOINT " + TypeMapper.QuoteString(savepointName), connection);
      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Releases a previously saved savepoint of the current transaction.
    /// </summary>
    /// <param name="savepointName">
    /// Name of the a previously saved savepoint.
    /// </param>
    public void Release(string savepointName)
    {
      MySqlCommand cmd = new MySqlCommand("RELEASE SAVEPOINT " + TypeMapper.QuoteString(savepointName), connection);
      cmd.ExecuteNonQuery();
    }

    #endregion

    #region Private fields

    private MySqlConnection connection;
    private IsolationLevel isolationLevel;
    private bool open;
    #endregion

    #region Public properties

    /// <summary>
    /// Gets the <see cref="MySqlConnection"/> object associated with the transaction, 
    /// or a null reference if the transaction is no longer valid.
    /// </summary>
    public new MySqlConnection Connection
    {
      get
      {
        return connection;
      }
    }
    #endregion
  }
}
