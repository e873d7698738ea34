using System;
using System.Collections;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// The statement side of a server session: runs text statements (BindArray) and prepares
/// statements (BindData) on the driver's engine, tracks the affected rows, the results still
/// pending on the connection, and forwards the server's warnings to the info-message callbacks.
/// </summary>
internal class ConnectionHandle
{
  internal delegate void DriverEventCallback(string message);

  private readonly DbConnectionBase engine;
  private readonly object virtualMemoryHandle = new object();
  private DriverEventCallback callbacks;
  private bool skipResults;
  private bool fetchAll;
  private long rowsAffected;
  private long affectedRows;
  private ConnectionStatus status = ConnectionStatus.Idle;
  internal ConnectionDriver Driver;

  internal ConnectionHandle(ConnectionDriver driver, DbConnectionBase engine)
  {
    Driver = driver;
    this.engine = engine;
  }

  internal object VirtualMemoryHandle
  {
    get { return virtualMemoryHandle; }
  }

  /// <summary>Affected rows of the last statement run.</summary>
  internal long RowsAffected
  {
    get { return rowsAffected; }
  }

  /// <summary>Affected rows of all statements since the last ClearResults.</summary>
  internal long AffectedRows
  {
    get { return affectedRows; }
  }

  internal ConnectionStatus Status
  {
    get { return status; }
  }

  internal string DBVersion()
  {
    return Driver.DBVersion;
  }

  internal void AddMessageCallback(DriverEventCallback callback)
  {
    callbacks -= callback;
    callbacks += callback;
  }

  internal void RemoveMessageCallback(DriverEventCallback callback)
  {
    callbacks -= callback;
  }

  /// <summary>When set, text results are read whole onto the client.</summary>
  internal void SetFetchAll(bool value)
  {
    fetchAll = value;
  }

  internal bool SkipResultsDqb()
  {
    return skipResults;
  }

  /// <summary>Marks that the last statement may still have results pending on the connection.</summary>
  internal void SkipResultsDqb(bool value)
  {
    skipResults = value;
  }

  internal void SetStatus(ConnectionStatus value)
  {
    status = value;
  }

  /// <summary>Reads and drops every result still pending on the connection.</summary>
  internal void CancelResult()
  {
    engine.FlushResults();
    skipResults = false;
  }

  internal void ClearResults()
  {
    CancelResult();
    affectedRows = 0;
    rowsAffected = 0;
  }

  /// <summary>
  /// Runs one text statement and returns its first result, or null when it has none. With a null
  /// statement, the next pending result of the statement run before is returned (null when there
  /// are no more).
  /// </summary>
  internal RowReader BindArray(byte[] statement, int parameters, bool cache)
  {
    status = ConnectionStatus.Executing;
    MySqlClientRecordSet result;
    if (statement != null)
    {
      engine.FlushResults();
      result = engine.ExecuteQuery(statement, statement.Length, cache || fetchAll);
    }
    else
      result = engine.NextResult(cache || fetchAll);
    rowsAffected = result == null ? Math.Max(0, engine.GetAffectedRows()) : 0;
    affectedRows += rowsAffected;
    status = result == null ? ConnectionStatus.Idle : ConnectionStatus.Fetching;
    if (result == null && engine.WarningCount > 0 && callbacks != null && !engine.HasMoreResults())
      ReportWarnings();
    return result;
  }

  /// <summary>Prepares one statement on the server.</summary>
  internal Command BindData(byte[] statement, int parameters)
  {
    engine.FlushResults();
    return engine.PrepareStatement(statement, statement.Length);
  }

  /// <summary>Runs a statement that returns no rows (session settings).</summary>
  internal void Execute(string sql)
  {
    RowReader result = BindArray(Encoding.UTF8.GetBytes(sql), 0, true);
    if (result != null)
      result.Reset();
    engine.FlushResults();
  }

  private void ReportWarnings()
  {
    RowReader warnings = engine.ExecuteQuery(Encoding.ASCII.GetBytes("SHOW WARNINGS"), 13, true);
    if (warnings == null)
      return;
    try
    {
      while (warnings.Read())
        callbacks(Encoding.UTF8.GetString(warnings.GetBytes(0)) + " " + Encoding.UTF8.GetString(warnings.GetBytes(1)) + ": " + Encoding.UTF8.GetString(warnings.GetBytes(2)));
    }
    finally
    {
      warnings.Reset();
    }
  }
}
