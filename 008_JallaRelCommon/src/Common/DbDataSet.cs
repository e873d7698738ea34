using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.Serialization;

namespace JallaRel.Common
{
  /// <summary>
  /// A data set whose tables read and write themselves through a connection: the base of the providers' data sets.
  /// </summary>
  public class DbDataSet : DataSet
  {
    private System.Data.Common.DbConnection connection;

    public DbDataSet()
    {
    }

    protected DbDataSet(SerializationInfo info, StreamingContext context, bool constructSchema)
      : base(info, context, constructSchema)
    {
    }

    /// <summary>
    /// The connection of the tables that have none of their own.
    /// </summary>
    [DefaultValue(null)]
    public System.Data.Common.DbConnection Connection
    {
      get { return connection; }
      set { connection = value; }
    }

    /// <summary>
    /// Makes a table of the provider's kind; the editor adds it to Tables.
    /// </summary>
    public virtual DbDataTable CreateDataTable()
    {
      return new DbDataTable();
    }
  }

  /// <summary>
  /// A table with its own commands and mapping: Active fills it from SelectCommand and clears it again.
  /// </summary>
  public partial class DbDataTable : DataTable
  {
    private System.Data.Common.DbConnection connection;
    private System.Data.Common.DbCommand selectCommand, insertCommand, updateCommand, deleteCommand;
    private DataTableMapping tableMapping = new DataTableMapping();
    private bool active;
    private bool designTimeVisible = true;

    public DbDataTable()
    {
    }

    public DbDataTable(string tableName)
      : base(tableName)
    {
    }

    public System.Data.Common.DbConnection Connection
    {
      get { return connection; }
      set { connection = value; }
    }

    public System.Data.Common.DbCommand SelectCommand
    {
      get { return selectCommand; }
      set { selectCommand = value; }
    }

    public System.Data.Common.DbCommand InsertCommand
    {
      get { return insertCommand; }
      set { insertCommand = value; }
    }

    public System.Data.Common.DbCommand UpdateCommand
    {
      get { return updateCommand; }
      set { updateCommand = value; }
    }

    public System.Data.Common.DbCommand DeleteCommand
    {
      get { return deleteCommand; }
      set { deleteCommand = value; }
    }

    public DataTableMapping TableMapping
    {
      get { return tableMapping; }
    }

    /// <summary>
    /// Whether a designer shows the table as a component of its own.
    /// </summary>
    [Browsable(false)]
    public bool DesignTimeVisible
    {
      get { return designTimeVisible; }
      set { designTimeVisible = value; }
    }

    /// <summary>
    /// Setting it fills the table through SelectCommand (on the table's connection when the command has none);
    /// clearing it drops the rows.
    /// </summary>
    [DefaultValue(false)]
    public bool Active
    {
      get { return active; }
      set
      {
        if (value == active)
          return;
        if (value)
          Fill();
        else
          Clear();
        active = value;
      }
    }

    public int Fill()
    {
      if (selectCommand.Connection == null)
        selectCommand.Connection = connection;
      using (DbDataAdapter adapter = new DbDataAdapter())
      {
        adapter.SelectCommand = selectCommand;
        int count;
        filling = true;
        try { count = adapter.Fill(this); }
        finally { filling = false; }
        OnFetchFinished();
        return count;
      }
    }
  }

  /// <summary>
  /// The data adapter base of the JallaRel data classes; System.Data's adapter does the work.
  /// </summary>
  public class DbDataAdapter : System.Data.Common.DbDataAdapter
  {
  }
}
