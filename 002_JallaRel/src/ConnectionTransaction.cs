/*
 * Begins a server transaction on a connection as soon as the object is built, optionally setting
 * the isolation level first, and registers itself as that connection's active transaction. Commit
 * asks the connection to commit and then detaches. Rollback and disposal detach too, and roll back
 * if the transaction is still marked active. Once detached, the connection field is null.
 */
using System;
using System.Data;

public class ConnectionTransaction : DbTransactionBase
{
    private MySqlConnection connection;
    private IsolationLevel isolationLevel;
    private bool isActive;

    internal ConnectionTransaction(MySqlConnection owner) : this(owner, IsolationLevel.Unspecified)
    {
    }

    internal ConnectionTransaction(MySqlConnection owner, IsolationLevel level)
    {
        connection = owner;
        isolationLevel = level;
        // The command belongs to this transaction and is disposed in finally, so it is released
        // even if SET or BEGIN throws. In that case isActive stays false and the connection's
        // ActiveTransaction is never set.
        MySqlCommand command = new MySqlCommand("", this);
        try
        {
            if (level != IsolationLevel.Unspecified)
            {
                string levelText = "";
                switch (level)
                {
                    case IsolationLevel.ReadCommitted:
                        levelText = "READ COMMITTED";
                        break;
                    case IsolationLevel.ReadUncommitted:
                        levelText = "READ UNCOMMITTED";
                        break;
                    case IsolationLevel.RepeatableRead:
                        levelText = "REPEATABLE READ";
                        break;
                    case IsolationLevel.Serializable:
                        levelText = "SERIALIZABLE";
                        break;
                }

                // For example, Serializable sends "SET TRANSACTION ISOLATION LEVEL SERIALIZABLE",
                // which applies to the transaction begun by the BEGIN below.
                command.CommandText = "SET TRANSACTION ISOLATION LEVEL " + levelText;
                command.ExecuteNonQuery();
            }

            command.CommandText = "BEGIN";
            command.ExecuteNonQuery();
        }
        finally
        {
            command.Dispose();
        }

        isActive = true;
        owner.ActiveTransaction = this;
    }

    /// <summary>
    /// Only the disposing path does work. It clears the connection's ActiveTransaction, rolls back
    /// if the transaction is still active, then drops the connection so later Commit or Rollback
    /// calls pass null to ArgumentChecker.CheckConnection.
    /// </summary>
    protected override void Dispose3(bool disposing)
    {
        if (!disposing)
            return;
        if (DbConnection() != null)
        {
            DbConnection().ActiveTransaction = null;
            if (isActive)
            {
                DbConnection().RollbackTransaction();
            }
        }

        connection = null;
    }

    public override void Commit()
    {
        ArgumentChecker.CheckConnection(connection);
        connection.CommitTransaction();
        // Clearing isActive before Dispose3 stops it from rolling back the work that was just
        // committed.
        isActive = false;
        Dispose3(true);
    }

    public override void Rollback()
    {
        ArgumentChecker.CheckConnection(connection);
        // Rollback sends no command of its own: isActive is still true here, so Dispose3 calls
        // RollbackTransaction.
        Dispose3(true);
    }

    protected override ConnectionBase GetConnection()
    {
        return connection;
    }

    public override IsolationLevel IsolationLevel2()
    {
        return isolationLevel;
    }

    public MySqlConnection DbConnection()
    {
        return connection;
    }
}
