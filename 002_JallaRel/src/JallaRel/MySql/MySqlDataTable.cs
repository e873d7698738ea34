using System;
using System.Data;

namespace JallaRel.MySql
{
  /// <summary>
  /// A table that fills itself from its select command and, unless CachedUpdates is set, writes each
  /// row the user changes back at once through its update command, raising RowUpdating before and
  /// RowUpdated after the write.
  /// </summary>
  public class MySqlDataTable : DataTable
  {
    private readonly MySqlDataAdapter adapter = new MySqlDataAdapter();
    private bool cachedUpdates;
    private bool fetchAll = true;

    public MySqlDataTable()
    {
      adapter.RowUpdating += delegate(object sender, MySqlRowUpdatingEventArgs e) { if (RowUpdating != null) RowUpdating(this, e); };
      adapter.RowUpdated += delegate(object sender, MySqlRowUpdatedEventArgs e) { if (RowUpdated != null) RowUpdated(this, e); };
    }

    public event MySqlRowUpdatingEventHandler RowUpdating;
    public event MySqlRowUpdatedEventHandler RowUpdated;

    public event FillErrorEventHandler FillError
    {
      add { adapter.FillError += value; }
      remove { adapter.FillError -= value; }
    }

    public MySqlCommand SelectCommand
    {
      get { return adapter.SelectCommand; }
      set { adapter.SelectCommand = value; }
    }

    public MySqlCommand UpdateCommand
    {
      get { return adapter.UpdateCommand; }
      set { adapter.UpdateCommand = value; }
    }

    /// <summary>When set, changed rows stay in the table until the caller writes them.</summary>
    public bool CachedUpdates
    {
      get { return cachedUpdates; }
      set { cachedUpdates = value; }
    }

    /// <summary>Whether Fill reads the select's result whole onto the client first.</summary>
    public bool FetchAll
    {
      get { return fetchAll; }
      set { fetchAll = value; }
    }

    public bool ReturnProviderSpecificTypes
    {
      get { return adapter.ReturnProviderSpecificTypes; }
      set { adapter.ReturnProviderSpecificTypes = value; }
    }

    /// <summary>The adapter that reads and writes the rows (for paged reads).</summary>
    protected MySqlDataAdapter Adapter
    {
      get { return adapter; }
    }

    public int Fill()
    {
      SelectCommand.FetchAll = fetchAll;
      return adapter.Fill(this);
    }

    protected override void OnRowChanged(DataRowChangeEventArgs e)
    {
      base.OnRowChanged(e);
      if (!cachedUpdates && e.Action == DataRowAction.Change)
        adapter.Update(new DataRow[] { e.Row });
    }
  }
}
