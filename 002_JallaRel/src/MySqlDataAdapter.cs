using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// Handler of the adapter's RowUpdating event.
/// </summary>
public delegate void RowUpdatingEventHandler(object sender, MySqlRowUpdatingEventArgs e);

/// <summary>
/// Handler of the adapter's RowUpdated event.
/// </summary>
public delegate void RowUpdatedEventHandler(object sender, MySqlRowUpdatedEventArgs e);

/// <summary>
/// Data of the RowUpdating event: the row and the command about to write it.
/// </summary>
public class MySqlRowUpdatingEventArgs : RowUpdatingEventArgs
{
  public MySqlRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
    : base(row, command, statementType, tableMapping)
  {
  }
}

/// <summary>
/// Data of the RowUpdated event: the row and the command that wrote it.
/// </summary>
public class MySqlRowUpdatedEventArgs : RowUpdatedEventArgs
{
  public MySqlRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
    : base(row, command, statementType, tableMapping)
  {
  }
}

/// <summary>
/// Base of the provider's data adapter: the four commands as the provider's command type, and
/// the row events a command builder hooks into.
/// </summary>
public abstract class DataAdapterBase : DbDataAdapter, IDbDataAdapter
{
  private CommandBuilder selectCommand, insertCommand, updateCommand, deleteCommand;
  private RowUpdatingEventHandler rowUpdating;
  private RowUpdatedEventHandler rowUpdated;

  internal CommandBuilder SelectCommandBase { get { return selectCommand; } set { selectCommand = value; } }
  internal CommandBuilder InsertCommandBase { get { return insertCommand; } set { insertCommand = value; } }
  internal CommandBuilder UpdateCommandBase { get { return updateCommand; } set { updateCommand = value; } }
  internal CommandBuilder DeleteCommandBase { get { return deleteCommand; } set { deleteCommand = value; } }

  IDbCommand IDbDataAdapter.SelectCommand { get { return selectCommand; } set { selectCommand = (CommandBuilder)value; } }
  IDbCommand IDbDataAdapter.InsertCommand { get { return insertCommand; } set { insertCommand = (CommandBuilder)value; } }
  IDbCommand IDbDataAdapter.UpdateCommand { get { return updateCommand; } set { updateCommand = (CommandBuilder)value; } }
  IDbCommand IDbDataAdapter.DeleteCommand { get { return deleteCommand; } set { deleteCommand = (CommandBuilder)value; } }

  internal void AddRowUpdatingHandler(RowUpdatingEventHandler handler)
  {
    rowUpdating += handler;
  }

  internal void RemoveRowUpdatingHandler(RowUpdatingEventHandler handler)
  {
    rowUpdating -= handler;
  }

  public event RowUpdatingEventHandler RowUpdating
  {
    add { rowUpdating += value; }
    remove { rowUpdating -= value; }
  }

  public event RowUpdatedEventHandler RowUpdated
  {
    add { rowUpdated += value; }
    remove { rowUpdated -= value; }
  }

  protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
  {
    return new MySqlRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
  }

  protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
  {
    return new MySqlRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
  }

  protected override void OnRowUpdating(RowUpdatingEventArgs value)
  {
    if (rowUpdating != null)
      rowUpdating(this, (MySqlRowUpdatingEventArgs)value);
  }

  protected override void OnRowUpdated(RowUpdatedEventArgs value)
  {
    if (rowUpdated != null)
      rowUpdated(this, (MySqlRowUpdatedEventArgs)value);
  }
}

namespace JallaRel.MySql
{
  /// <summary>
  /// Fills a DataSet from a MySqlCommand and writes its changes back with the insert, update and
  /// delete commands (which a MySqlCommandBuilder can make).
  /// </summary>
  [DesignerCategory("Code")]
  public class MySqlDataAdapter : DataAdapterBase
  {
    public MySqlDataAdapter()
    {
    }

    public MySqlDataAdapter(MySqlCommand selectCommand)
    {
      SelectCommand = selectCommand;
    }

    public MySqlDataAdapter(string selectCommandText, MySqlConnection connection)
    {
      SelectCommand = new MySqlCommand(selectCommandText, connection);
    }

    public MySqlDataAdapter(string selectCommandText, string connectionString)
    {
      SelectCommand = new MySqlCommand(selectCommandText, new MySqlConnection(connectionString));
    }

    public MySqlCommand SelectCommand
    {
      get { return (MySqlCommand)SelectCommandBase; }
      set { SelectCommandBase = value; }
    }

    public MySqlCommand InsertCommand
    {
      get { return (MySqlCommand)InsertCommandBase; }
      set { InsertCommandBase = value; }
    }

    public MySqlCommand UpdateCommand
    {
      get { return (MySqlCommand)UpdateCommandBase; }
      set { UpdateCommandBase = value; }
    }

    public MySqlCommand DeleteCommand
    {
      get { return (MySqlCommand)DeleteCommandBase; }
      set { DeleteCommandBase = value; }
    }
  }
}

/// <summary>
/// Makes the insert, update and delete commands of a data adapter from its select command: the
/// select's result names the table and its columns; the key (or unique) columns find the row to
/// update or delete. The commands are made when the adapter first writes a row.
/// </summary>
public abstract class DbCommandBuilderBase : Component
{
  private DbDataAdapter dataAdapter;
  private string quotePrefix = string.Empty;
  private string quoteSuffix = string.Empty;
  private DataTable schema;
  private string tableName;
  private IDbCommand insertCommand, updateCommand, deleteCommand;
  protected string[] separatedNames;

  public DbDataAdapter DataAdapter
  {
    get { return dataAdapter; }
    set
    {
      if (dataAdapter == value)
        return;
      RefreshSchema();
      dataAdapter = value;
      if (value != null)
        SetRowUpdatingHandler(value);
    }
  }

  public string QuotePrefix
  {
    get { return quotePrefix; }
    set { quotePrefix = value ?? string.Empty; RefreshSchema(); }
  }

  public string QuoteSuffix
  {
    get { return quoteSuffix; }
    set { quoteSuffix = value ?? string.Empty; RefreshSchema(); }
  }

  private bool quoted = true;

  /// <summary>Whether identifiers are quoted (with backticks unless a prefix/suffix is set); they are unless cleared.</summary>
  public bool Quoted
  {
    get { return quoted; }
    set { quoted = value; RefreshSchema(); }
  }

  protected string ActualQuotePrefix
  {
    get { return quotePrefix.Length == 0 ? "`" : quotePrefix; }
  }

  protected string ActualQuoteSuffix
  {
    get { return quoteSuffix.Length == 0 ? "`" : quoteSuffix; }
  }

  public virtual string CatalogSeparator { get { return "."; } set { } }
  public virtual string SchemaSeparator { get { return "."; } set { } }

  /// <summary>The columns (';'-separated) that find a row in place of its key.</summary>
  public virtual string SeparatedNames { get { return separatedNames == null ? string.Empty : string.Join(";", separatedNames); } set { } }

  public virtual string QuoteIdentifier(string unquotedIdentifier)
  {
    return ActualQuotePrefix + unquotedIdentifier + ActualQuoteSuffix;
  }

  public virtual string UnquoteIdentifier(string quotedIdentifier)
  {
    return quotedIdentifier;
  }

  /// <summary>Forgets the select's schema and the commands made from it.</summary>
  public void RefreshSchema()
  {
    schema = null;
    tableName = null;
    insertCommand = updateCommand = deleteCommand = null;
  }

  protected abstract void ApplyRowUpdate(IDbDataParameter dbParameter, DataRow row, StatementType statementType, bool columnsMapping);
  protected abstract string GetParameterName(int parameterOrdinal);
  protected abstract string GetParameterName(string parameterName);
  protected abstract string GetUniqueParameterName(string parameterName, IList parameters);
  protected abstract string GetParameterPlaceholder(int parameterOrdinal);
  protected abstract void SetRowUpdatingHandler(DbDataAdapter adapter);

  protected virtual IDbCommand ConfigureCommand(IDbCommand command)
  {
    return command;
  }

  private IDbCommand SelectCommand
  {
    get
    {
      IDbCommand select = dataAdapter == null ? null : ((IDbDataAdapter)dataAdapter).SelectCommand;
      if (select == null)
        throw new InvalidOperationException(ResourceText.GetString("SelectCommandNotSet"));
      return select;
    }
  }

  private void BuildSchema()
  {
    if (schema != null)
      return;
    IDbCommand select = SelectCommand;
    bool close = select.Connection.State != ConnectionState.Open;
    if (close)
      select.Connection.Open();
    try
    {
      using (IDataReader reader = select.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
        schema = reader.GetSchemaTable();
    }
    finally
    {
      if (close)
        select.Connection.Close();
    }
    foreach (DataRow row in schema.Rows)
    {
      string table = row["BaseTableName"] as string;
      if (string.IsNullOrEmpty(table))
        continue;
      if (tableName == null)
        tableName = table;
      else if (tableName != table)
        throw new InvalidOperationException(ResourceText.GetString("CommandBuilderMultipleTables"));
    }
    if (tableName == null)
      throw new InvalidOperationException(ResourceText.GetString("CommandBuilderNoTable"));
  }

  private bool IsKeyColumn(DataRow row, bool anyKey)
  {
    if (separatedNames != null)
      return Array.IndexOf(separatedNames, (string)row["BaseColumnName"]) >= 0;
    return anyKey ? (bool)row["IsKey"] : true;
  }

  private bool HasKey()
  {
    if (separatedNames != null)
      return true;
    foreach (DataRow row in schema.Rows)
      if ((bool)row["IsKey"])
        return true;
    return false;
  }

  private IDbDataParameter AddParameter(IDbCommand command, DataRow column, int ordinal, bool useColumnNames, DataRowVersion version, StatementType type, bool where)
  {
    IDbDataParameter parameter = command.CreateParameter();
    string columnName = (string)column["BaseColumnName"];
    parameter.ParameterName = useColumnNames ? GetUniqueParameterName(GetParameterName(columnName), (IList)command.Parameters) : GetParameterName(ordinal);
    parameter.SourceColumn = (string)column["ColumnName"];
    parameter.SourceVersion = version;
    ApplyRowUpdate(parameter, column, type, where);
    command.Parameters.Add(parameter);
    return parameter;
  }

  private string Placeholder(IDbDataParameter parameter, int ordinal, bool useColumnNames)
  {
    return useColumnNames ? ":" + parameter.ParameterName : GetParameterPlaceholder(ordinal);
  }

  private IDbCommand NewCommand()
  {
    IDbCommand select = SelectCommand;
    IDbCommand command = select.Connection.CreateCommand();
    command.Transaction = select.Transaction;
    return command;
  }

  private string QuotedTable
  {
    get { return QuoteIdentifier(tableName); }
  }

  private string WhereClause(IDbCommand command, ref int ordinal, bool useColumnNames)
  {
    StringBuilder where = new StringBuilder();
    bool anyKey = HasKey();
    foreach (DataRow column in schema.Rows)
    {
      if ((bool)column["IsLong"] && !(bool)column["IsKey"] || !IsKeyColumn(column, anyKey) || string.IsNullOrEmpty(column["BaseTableName"] as string))
        continue;
      if (where.Length > 0)
        where.Append(" AND ");
      IDbDataParameter parameter = AddParameter(command, column, ++ordinal, useColumnNames, DataRowVersion.Original, StatementType.Batch, true);
      where.Append(QuoteIdentifier((string)column["BaseColumnName"])).Append(" <=> ").Append(Placeholder(parameter, ordinal, useColumnNames));
    }
    return where.ToString();
  }

  public IDbCommand GetInsertCommand() { return GetInsertCommand(null, false); }
  public IDbCommand GetInsertCommand(bool useColumnsForParameterNames) { return GetInsertCommand(null, useColumnsForParameterNames); }

  public IDbCommand GetInsertCommand(string[] columnNames, bool useColumnsForParameterNames)
  {
    BuildSchema();
    IDbCommand command = NewCommand();
    StringBuilder names = new StringBuilder();
    StringBuilder values = new StringBuilder();
    int ordinal = 0;
    foreach (DataRow column in schema.Rows)
    {
      string name = (string)column["BaseColumnName"];
      if ((bool)column["IsAutoIncrement"] || (bool)column["IsReadOnly"] || columnNames != null && Array.IndexOf(columnNames, name) < 0)
        continue;
      if (names.Length > 0) { names.Append(", "); values.Append(", "); }
      IDbDataParameter parameter = AddParameter(command, column, ++ordinal, useColumnsForParameterNames, DataRowVersion.Current, StatementType.Insert, false);
      names.Append(QuoteIdentifier(name));
      values.Append(Placeholder(parameter, ordinal, useColumnsForParameterNames));
    }
    command.CommandText = "INSERT INTO " + QuotedTable + " (" + names + ") VALUES (" + values + ")";
    return insertCommand = ConfigureCommand(command);
  }

  public IDbCommand GetUpdateCommand() { return GetUpdateCommand(null, false); }
  public IDbCommand GetUpdateCommand(bool useColumnsForParameterNames) { return GetUpdateCommand(null, useColumnsForParameterNames); }

  public IDbCommand GetUpdateCommand(string[] columnNames, bool useColumnsForParameterNames)
  {
    BuildSchema();
    IDbCommand command = NewCommand();
    StringBuilder set = new StringBuilder();
    int ordinal = 0;
    foreach (DataRow column in schema.Rows)
    {
      string name = (string)column["BaseColumnName"];
      if ((bool)column["IsAutoIncrement"] || (bool)column["IsReadOnly"] || columnNames != null && Array.IndexOf(columnNames, name) < 0)
        continue;
      if (set.Length > 0)
        set.Append(", ");
      IDbDataParameter parameter = AddParameter(command, column, ++ordinal, useColumnsForParameterNames, DataRowVersion.Current, StatementType.Update, false);
      set.Append(QuoteIdentifier(name)).Append(" = ").Append(Placeholder(parameter, ordinal, useColumnsForParameterNames));
    }
    command.CommandText = "UPDATE " + QuotedTable + " SET " + set + " WHERE " + WhereClause(command, ref ordinal, useColumnsForParameterNames);
    return updateCommand = ConfigureCommand(command);
  }

  public IDbCommand GetDeleteCommand() { return GetDeleteCommand(null, false); }
  public IDbCommand GetDeleteCommand(bool useColumnsForParameterNames) { return GetDeleteCommand(null, useColumnsForParameterNames); }

  public IDbCommand GetDeleteCommand(string[] columnNames, bool useColumnsForParameterNames)
  {
    BuildSchema();
    IDbCommand command = NewCommand();
    int ordinal = 0;
    command.CommandText = "DELETE FROM " + QuotedTable + " WHERE " + WhereClause(command, ref ordinal, useColumnsForParameterNames);
    return deleteCommand = ConfigureCommand(command);
  }

  public IDbCommand GetSelectCommand()
  {
    return SelectCommand;
  }

  /// <summary>
  /// Gives the adapter the command for a row about to be written (when it has none of its own)
  /// and fills the command's parameters from the row.
  /// </summary>
  protected void RowUpdatingHandler(RowUpdatingEventArgs e)
  {
    if (e.Status != UpdateStatus.Continue || e.Command != null && !IsOwnCommand(e.Command))
      return;
    IDbCommand command;
    switch (e.StatementType)
    {
      case StatementType.Insert: command = insertCommand ?? GetInsertCommand(); break;
      case StatementType.Update: command = updateCommand ?? GetUpdateCommand(); break;
      case StatementType.Delete: command = deleteCommand ?? GetDeleteCommand(); break;
      default: return;
    }
    foreach (IDataParameter parameter in command.Parameters)
    {
      DataRowVersion version = e.StatementType == StatementType.Insert ? DataRowVersion.Current : parameter.SourceVersion;
      if (e.StatementType == StatementType.Delete)
        version = DataRowVersion.Original;
      parameter.Value = e.Row[parameter.SourceColumn, version];
    }
    e.Command = command;
  }

  private bool IsOwnCommand(IDbCommand command)
  {
    return command == insertCommand || command == updateCommand || command == deleteCommand;
  }
}
