using System;
using System.Collections;
using System.Data;
using System.Text;

/// <summary>
/// Base of the provider's data reader.
/// </summary>
public abstract class DataReaderBase : MarshalByRefObject, IDataReader, IEnumerable
{
  /// <summary>True when closing the reader ends the command's work (it was not prepared).</summary>
  internal bool OwnsWork;

  public abstract bool Read();
  public abstract bool NextResult();
  public abstract void Close();
  public abstract int Depth { get; }
  public abstract bool IsClosed { get; }
  public abstract int RecordsAffected { get; }
  public abstract int FieldCount { get; }
  public abstract DataTable GetSchemaTable();
  public abstract string GetName(int i);
  public abstract string GetDataTypeName(int i);
  public abstract Type GetFieldType(int i);
  public abstract object GetValue(int i);
  public abstract int GetOrdinal(string name);
  public abstract bool IsDBNull(int i);
  public abstract long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length);

  public object this[int i] { get { return GetValue(i); } }
  public object this[string name] { get { return GetValue(GetOrdinal(name)); } }

  public virtual int GetValues(object[] values)
  {
    int count = Math.Min(values.Length, FieldCount);
    for (int i = 0; i < count; i++)
      values[i] = GetValue(i);
    return count;
  }

  public virtual bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i)); }
  public virtual byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
  public virtual char GetChar(int i) { return Convert.ToChar(GetValue(i)); }
  public virtual DateTime GetDateTime(int i) { return Convert.ToDateTime(GetValue(i)); }
  public virtual decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i)); }
  public virtual double GetDouble(int i) { return Convert.ToDouble(GetValue(i)); }
  public virtual float GetFloat(int i) { return Convert.ToSingle(GetValue(i)); }
  public virtual Guid GetGuid(int i) { object v = GetValue(i); return v is Guid ? (Guid)v : new Guid(Convert.ToString(v)); }
  public virtual short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
  public virtual int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
  public virtual long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
  public virtual string GetString(int i) { return Convert.ToString(GetValue(i)); }

  public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
  {
    string text = GetString(i);
    if (buffer == null)
      return text.Length;
    int count = (int)Math.Max(0, Math.Min(length, text.Length - fieldoffset));
    text.CopyTo((int)fieldoffset, buffer, bufferoffset, count);
    return count;
  }

  public IDataReader GetData(int i)
  {
    throw new NotSupportedException();
  }

  public void Dispose()
  {
    Close();
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return new System.Data.Common.DbEnumerator(this);
  }
}

namespace JallaRel.MySql
{
  /// <summary>
  /// Reads the results of a MySqlCommand forward: the rows of the current result, then the next
  /// result. Values come as the column's .NET type (see GetFieldType).
  /// </summary>
  public class MySqlDataReader : DataReaderBase, JallaRel.Data.IDbDataReader
  {
    private readonly MySqlCommand command;
    private readonly ReaderWrapper work;
    private readonly CommandBehavior behavior;
    private RowReader current;
    private RawValueConverter[] converters;
    private bool hasRow;
    private bool repeatRow;
    private bool closed;
    private int rowsRead;

    internal MySqlDataReader(MySqlCommand command, ReaderWrapper work, CommandBehavior behavior)
    {
      this.command = command;
      this.work = work;
      this.behavior = behavior;
    }

    /// <summary>Takes the first result of the run.</summary>
    internal void PerformMakeWork()
    {
      SetCurrent(work.Started ? work.Record : null);
    }

    private void SetCurrent(RowReader reader)
    {
      current = reader;
      converters = null;
      hasRow = repeatRow = false;
      rowsRead = 0;
      if (reader != null)
      {
        converters = new RawValueConverter[reader.FieldCount];
        for (int i = 0; i < converters.Length; i++)
          converters[i] = RawValueConverter.ForColumn(reader.GetColumn(i), command.Encoding);
      }
    }

    internal object CurrentResult
    {
      get { return current; }
    }

    internal int ResultCount
    {
      get { return work.ResultCount; }
    }

    internal void SetCurrentResult(int index)
    {
      work.Seek(index);
      SetCurrent(work.Record);
    }

    /// <summary>The row read last is read again by the next Read.</summary>
    internal void Reset()
    {
      if (hasRow)
        repeatRow = true;
    }

    public override bool Read()
    {
      if (closed || current == null)
        return false;
      if (repeatRow)
      {
        repeatRow = false;
        return true;
      }
      if ((behavior & CommandBehavior.SingleRow) != 0 && rowsRead > 0)
        return hasRow = false;
      hasRow = current.Read();
      if (hasRow)
        rowsRead++;
      return hasRow;
    }

    /// <summary>A Read went past the last row (the DDL generator stops a complex reader's objects there).</summary>
    public bool EndOfData
    {
      get { return closed || current == null || !hasRow; }
    }

    public override bool NextResult()
    {
      if (closed)
        return false;
      if ((behavior & CommandBehavior.SingleResult) != 0)
      {
        SetCurrent(null);
        return false;
      }
      bool more = work.MoveNext();
      SetCurrent(more ? work.Record : null);
      return more;
    }

    public override void Close()
    {
      if (closed)
        return;
      try
      {
        while (NextResult())
        {
        }
        work.ReleaseCurrent();
        command.Connection.DriverEventSource.CancelResult();
      }
      finally
      {
        closed = true;
        if (OwnsWork)
          work.Shutdown(true);
        if ((behavior & CommandBehavior.CloseConnection) != 0)
          command.Connection.Close();
      }
    }

    public override int Depth
    {
      get { return 0; }
    }

    public override bool IsClosed
    {
      get { return closed; }
    }

    public override int RecordsAffected
    {
      get { return (int)command.Connection.DriverEventSource.AffectedRows; }
    }

    public override int FieldCount
    {
      get { return current == null ? 0 : current.FieldCount; }
    }

    public bool HasRows
    {
      get
      {
        // A streamed result counts its rows only once all are read: its first row is read ahead
        // and given again by the next Read.
        if (current != null && !hasRow && rowsRead == 0 && current.RowCount <= 0 && Read())
          repeatRow = true;
        return current != null && (hasRow || current.RowCount > 0);
      }
    }

    internal ColumnDefinition GetColumn(int i)
    {
      if (current == null)
        throw new InvalidOperationException(ResourceText.GetString("NoCurrentResult"));
      return current.GetColumn(i);
    }

    public override string GetName(int i)
    {
      return GetColumn(i).ColumnName;
    }

    public override string GetDataTypeName(int i)
    {
      return GetColumn(i).ProviderType.ToString().ToUpperInvariant();
    }

    public MySqlType GetMySqlType(int i)
    {
      return GetColumn(i).ProviderType;
    }

    public override Type GetFieldType(int i)
    {
      switch (MySqlParameter.ToDbType(GetColumn(i).ProviderType))
      {
        case DbType.Int64: return typeof(long);
        case DbType.Int32: return typeof(int);
        case DbType.Int16: case DbType.SByte: return typeof(short);
        case DbType.Binary: return typeof(byte[]);
        case DbType.Date: case DbType.DateTime: return typeof(DateTime);
        case DbType.Decimal: return typeof(decimal);
        case DbType.Double: return typeof(double);
        case DbType.Single: return typeof(float);
        case DbType.Time: return typeof(TimeSpan);
        default: return typeof(string);
      }
    }

    public override int GetOrdinal(string name)
    {
      for (int i = 0; i < FieldCount; i++)
        if (string.Compare(GetName(i), name, StringComparison.OrdinalIgnoreCase) == 0)
          return i;
      throw new IndexOutOfRangeException(name);
    }

    private byte[] Raw(int i)
    {
      if (!hasRow)
        throw new InvalidOperationException(ResourceText.GetString("NoCurrentRow"));
      return current.GetBytes(i);
    }

    public override bool IsDBNull(int i)
    {
      return Raw(i) == null;
    }

    public override object GetValue(int i)
    {
      byte[] data = Raw(i);
      if (data == null)
        return DBNull.Value;
      object value = converters[i].GetValue(data, 0, data.Length);
      // TINYINT reads as a 16-bit value, so unsigned 0..255 fits.
      return value is sbyte ? (short)(sbyte)value : value;
    }

    private byte[] NotNull(int i)
    {
      byte[] data = Raw(i);
      if (data == null)
        throw new InvalidCastException(ResourceText.GetString("DataIsNull"));
      return data;
    }

    public override string GetString(int i)
    {
      byte[] data = NotNull(i);
      return converters[i].GetString(data, 0, data.Length);
    }

    public override int GetInt32(int i)
    {
      byte[] data = NotNull(i);
      return converters[i].GetInt32(data, 0, data.Length);
    }

    public override long GetInt64(int i)
    {
      byte[] data = NotNull(i);
      return converters[i].GetInt64(data, 0, data.Length);
    }

    public override short GetInt16(int i)
    {
      byte[] data = NotNull(i);
      return converters[i].GetInt16(data, 0, data.Length);
    }

    public override decimal GetDecimal(int i)
    {
      byte[] data = NotNull(i);
      return converters[i].GetDecimal(data, 0, data.Length);
    }

    public override double GetDouble(int i)
    {
      byte[] data = NotNull(i);
      return converters[i].GetDouble(data, 0, data.Length);
    }

    public override DateTime GetDateTime(int i)
    {
      byte[] data = NotNull(i);
      return converters[i].GetDateTime(data, 0, data.Length);
    }

    public TimeSpan GetTimeSpan(int i)
    {
      byte[] data = NotNull(i);
      return converters[i].GetTimeSpan(data, 0, data.Length);
    }

    /// <summary>The value's bytes as stored (a BLOB's content, or a value's text).</summary>
    public byte[] GetBytes(int i)
    {
      byte[] data = Raw(i);
      return data == null ? null : (byte[])data.Clone();
    }

    public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
    {
      byte[] data = NotNull(i);
      if (buffer == null)
        return data.Length;
      int count = (int)Math.Max(0, Math.Min(length, data.Length - fieldOffset));
      Buffer.BlockCopy(data, (int)fieldOffset, buffer, bufferoffset, count);
      return count;
    }

    /// <summary>
    /// The columns of the current result as ADO.NET describes them (name, size, type, key and
    /// base table), for the data adapter and the command builder.
    /// </summary>
    public override DataTable GetSchemaTable()
    {
      if (current == null)
        return null;
      DataTable table = new DataTable("SchemaTable");
      table.Columns.Add("ColumnName", typeof(string));
      table.Columns.Add("ColumnOrdinal", typeof(int));
      table.Columns.Add("ColumnSize", typeof(int));
      table.Columns.Add("NumericPrecision", typeof(int));
      table.Columns.Add("NumericScale", typeof(int));
      table.Columns.Add("DataType", typeof(Type));
      table.Columns.Add("ProviderType", typeof(int));
      table.Columns.Add("IsLong", typeof(bool));
      table.Columns.Add("AllowDBNull", typeof(bool));
      table.Columns.Add("IsReadOnly", typeof(bool));
      table.Columns.Add("IsUnique", typeof(bool));
      table.Columns.Add("IsKey", typeof(bool));
      table.Columns.Add("IsAutoIncrement", typeof(bool));
      table.Columns.Add("BaseSchemaName", typeof(string));
      table.Columns.Add("BaseCatalogName", typeof(string));
      table.Columns.Add("BaseTableName", typeof(string));
      table.Columns.Add("BaseColumnName", typeof(string));
      for (int i = 0; i < FieldCount; i++)
      {
        ColumnDefinition column = GetColumn(i);
        DataRow row = table.NewRow();
        row["ColumnName"] = column.ColumnName;
        row["ColumnOrdinal"] = i;
        row["ColumnSize"] = column.Length;
        row["NumericPrecision"] = column.Precision;
        row["NumericScale"] = column.Scale;
        row["DataType"] = GetFieldType(i);
        row["ProviderType"] = (int)column.ProviderType;
        row["IsLong"] = column.ProviderType == MySqlType.Blob || column.ProviderType == MySqlType.Text;
        row["AllowDBNull"] = column.IsNullable();
        row["IsReadOnly"] = column.TableName == null || column.TableName.Length == 0;
        row["IsUnique"] = column.IsUnique();
        row["IsKey"] = column.IsKey();
        row["IsAutoIncrement"] = column.IsAutoIncrement();
        row["BaseSchemaName"] = column.SchemaName;
        row["BaseCatalogName"] = column.SchemaName;
        row["BaseTableName"] = column.TableName;
        row["BaseColumnName"] = column.ColumnName;
        table.Rows.Add(row);
      }
      return table;
    }
  }
}
