using System;
using System.Data;

namespace JallaRel.Common
{
  /// <summary>
  /// What the data view asks of a table besides filling it: cached updates, writing the changes back through
  /// the table's commands, closing, and the fetch events (the fill here reads all rows at once, so
  /// FetchFinished follows each Fill and there is no fetch to cancel).
  /// </summary>
  public partial class DbDataTable
  {
    private bool cachedUpdates = true;
    private bool filling;

    public event EventHandler RowFetched;
    public event EventHandler FetchFinished;

    /// <summary>
    /// Whether the changes wait for Update (true, the default) or are written as each row is changed (false).
    /// </summary>
    public bool CachedUpdates
    {
      get { return cachedUpdates; }
      set { cachedUpdates = value; }
    }

    public void CancelFetch()
    {
    }

    public void Close()
    {
      Active = false;
      Clear();
    }

    /// <summary>
    /// Writes the changed rows back with the insert, update and delete commands, on the select command's
    /// connection where a command has none.
    /// </summary>
    public int Update()
    {
      using (DbDataAdapter adapter = new DbDataAdapter())
      {
        adapter.SelectCommand = selectCommand;
        adapter.InsertCommand = WithConnection(insertCommand);
        adapter.UpdateCommand = WithConnection(updateCommand);
        adapter.DeleteCommand = WithConnection(deleteCommand);
        return adapter.Update(this);
      }
    }

    protected override void OnRowChanged(DataRowChangeEventArgs e)
    {
      base.OnRowChanged(e);
      WriteThrough(e.Row);
    }

    protected override void OnRowDeleted(DataRowChangeEventArgs e)
    {
      base.OnRowDeleted(e);
      WriteThrough(e.Row);
    }

    /// <summary>
    /// Without cached updates a changed, added or deleted row is written at once (not while filling, and
    /// only where the table has the command for that change).
    /// </summary>
    private void WriteThrough(DataRow row)
    {
      if (cachedUpdates || filling)
        return;
      if ((row.RowState == DataRowState.Modified && updateCommand != null)
          || (row.RowState == DataRowState.Added && insertCommand != null)
          || (row.RowState == DataRowState.Deleted && deleteCommand != null))
        Update();
    }

    protected virtual void OnRowFetched()
    {
      if (RowFetched != null)
        RowFetched(this, EventArgs.Empty);
    }

    protected virtual void OnFetchFinished()
    {
      if (FetchFinished != null)
        FetchFinished(this, EventArgs.Empty);
    }

    private System.Data.Common.DbCommand WithConnection(System.Data.Common.DbCommand command)
    {
      if (command != null && command.Connection == null && selectCommand != null)
        command.Connection = selectCommand.Connection ?? connection;
      return command;
    }
  }
}
