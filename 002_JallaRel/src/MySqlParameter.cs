using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;

namespace JallaRel.MySql
{
  /// <summary>
  /// A parameter of a MySqlCommand: name (":name" in the text), MySQL type, direction and value.
  /// The type follows the value until it is set.
  /// </summary>
  public class MySqlParameter : JallaRel.Common.DbParameter, ICloneable
  {
    /// <summary>The direction keywords of a routine's parameter list.</summary>
    internal enum ParmSchema
    {
      InParm,
      OutParm,
      InOutParm
    }

    private string parameterName = string.Empty;
    private MySqlType mySqlType = MySqlType.VarChar;
    private bool typeSet;
    private ParameterDirection direction = ParameterDirection.Input;
    private bool isNullable;
    private int size;
    private string sourceColumn = string.Empty;
    private bool sourceColumnNullMapping;
    private DataRowVersion sourceVersion = DataRowVersion.Current;
    private object value;

    public MySqlParameter()
    {
    }

    public MySqlParameter(string parameterName, object value)
    {
      ParameterName = parameterName;
      Value = value;
    }

    public MySqlParameter(string parameterName, MySqlType mySqlType)
    {
      ParameterName = parameterName;
      MySqlType = mySqlType;
    }

    public MySqlParameter(string parameterName, MySqlType mySqlType, int size) : this(parameterName, mySqlType)
    {
      this.size = size;
    }

    public MySqlParameter(string parameterName, MySqlType mySqlType, int size, string sourceColumn) : this(parameterName, mySqlType, size)
    {
      SourceColumn = sourceColumn;
    }

    [DefaultValue("")]
    public override string ParameterName
    {
      get { return parameterName; }
      set { parameterName = value ?? string.Empty; }
    }

    /// <summary>The name without a leading ':' or '@', as it stands after ':' in the text.</summary>
    internal string BareName
    {
      get { return parameterName.TrimStart(':', '@'); }
    }

    public MySqlType MySqlType
    {
      get { return mySqlType; }
      set
      {
        mySqlType = value;
        typeSet = true;
      }
    }

    public void ResetType()
    {
      typeSet = false;
      mySqlType = value == null || value == DBNull.Value ? MySqlType.VarChar : MySqlTypeHelper.ToMySqlType(value.GetType());
    }

    public override void ResetDbType()
    {
      ResetType();
    }

    public override DbType DbType
    {
      get { return ToDbType(mySqlType); }
      set { MySqlType = MySqlTypeHelper.ToMySqlType(value); }
    }

    public override ParameterDirection Direction
    {
      get { return direction; }
      set { direction = value; }
    }

    public override bool IsNullable
    {
      get { return isNullable; }
      set { isNullable = value; }
    }

    public override int Size
    {
      get { return size; }
      set { size = value; }
    }

    public override string SourceColumn
    {
      get { return sourceColumn; }
      set { sourceColumn = value ?? string.Empty; }
    }

    public override bool SourceColumnNullMapping
    {
      get { return sourceColumnNullMapping; }
      set { sourceColumnNullMapping = value; }
    }

    public override DataRowVersion SourceVersion
    {
      get { return sourceVersion; }
      set { sourceVersion = value; }
    }

    public override object Value
    {
      get { return value; }
      set
      {
        this.value = value;
        if (!typeSet && value != null && value != DBNull.Value)
          mySqlType = MySqlTypeHelper.ToMySqlType(value.GetType());
      }
    }

    public MySqlParameter Clone()
    {
      MySqlParameter copy = (MySqlParameter)MemberwiseClone();
      return copy;
    }

    object ICloneable.Clone()
    {
      return Clone();
    }

    public override string ToString()
    {
      return parameterName;
    }

    /// <summary>The .NET type a value of this MySQL type is read as.</summary>
    internal static DbType ToDbType(MySqlType type)
    {
      switch (type)
      {
        case MySqlType.BigInt: return DbType.Int64;
        case MySqlType.Bit: return DbType.Int64;
        case MySqlType.Blob: return DbType.Binary;
        case MySqlType.Date: return DbType.Date;
        case MySqlType.DateTime: return DbType.DateTime;
        case MySqlType.TimeStamp: return DbType.DateTime;
        case MySqlType.Decimal: return DbType.Decimal;
        case MySqlType.Double: return DbType.Double;
        case MySqlType.Float: return DbType.Single;
        case MySqlType.Int: return DbType.Int32;
        case MySqlType.SmallInt: return DbType.Int16;
        case MySqlType.TinyInt: return DbType.SByte;
        case MySqlType.Year: return DbType.Int16;
        case MySqlType.Time: return DbType.Time;
        default: return DbType.String;
      }
    }

    /// <summary>The value written into statement text: NULL, a number, or a quoted, escaped literal.</summary>
    internal string ToSqlLiteral()
    {
      object v = ValueToSend;
      if (v == null)
        return "NULL";
      byte[] bytes = v as byte[];
      if (bytes != null)
      {
        StringBuilder hex = new StringBuilder("X'", bytes.Length * 2 + 3);
        foreach (byte b in bytes)
          hex.Append(b.ToString("X2"));
        return hex.Append('\'').ToString();
      }
      if (v is bool)
        return (bool)v ? "1" : "0";
      if (v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong ||
        v is float || v is double || v is decimal)
        return Convert.ToString(v, CultureInfo.InvariantCulture);
      string text = ToText(v);
      MySqlTypeHelper.EscapeString(ref text);
      return "'" + text + "'";
    }

    /// <summary>The value bound to a prepared statement: null, bytes for binary values, else text.</summary>
    internal object ToBindValue()
    {
      object v = ValueToSend;
      if (v == null || v is byte[])
        return v;
      if (v is bool)
        return (bool)v ? "1" : "0";
      return ToText(v);
    }

    private object ValueToSend
    {
      get
      {
        if (value == null || value == DBNull.Value)
          return null;
        return value;
      }
    }

    private static string ToText(object v)
    {
      if (v is DateTime)
        return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
      if (v is TimeSpan)
      {
        TimeSpan t = (TimeSpan)v;
        return (t < TimeSpan.Zero ? "-" : "") + ((long)Math.Abs(t.TotalHours)).ToString(CultureInfo.InvariantCulture) + t.ToString(@"\:mm\:ss\.ffffff");
      }
      return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
  }
}

/// <summary>
/// The list behind a command's parameters.
/// </summary>
public abstract class DbParameterCollection : MarshalByRefObject, IDataParameterCollection
{
  private readonly ArrayList items = new ArrayList();

  protected abstract Type GetItemType();

  /// <summary>Called after the list was cleared.</summary>
  protected virtual void OnClear()
  {
  }

  public int Count
  {
    get { return items.Count; }
  }

  public object this[int index]
  {
    get { return items[index]; }
    set { items[index] = Check(value); }
  }

  object IDataParameterCollection.this[string parameterName]
  {
    get { return items[IndexOf(parameterName)]; }
    set { items[IndexOf(parameterName)] = Check(value); }
  }

  private object Check(object value)
  {
    if (value == null || !GetItemType().IsInstanceOfType(value))
      throw new InvalidCastException(ResourceText.GetString("InvalidParameterType"));
    return value;
  }

  public int Add(object value)
  {
    return items.Add(Check(value));
  }

  public void Insert(int index, object value)
  {
    items.Insert(index, Check(value));
  }

  public void Remove(object value)
  {
    items.Remove(value);
  }

  public void RemoveAt(int index)
  {
    items.RemoveAt(index);
  }

  public void RemoveAt(string parameterName)
  {
    items.RemoveAt(IndexOf(parameterName));
  }

  public void Clear()
  {
    items.Clear();
    OnClear();
  }

  public bool Contains(object value)
  {
    return items.Contains(value);
  }

  public bool Contains(string parameterName)
  {
    return IndexOf(parameterName) >= 0;
  }

  public int IndexOf(object value)
  {
    return items.IndexOf(value);
  }

  /// <summary>Index by name, case-insensitive, with or without a leading ':' or '@'; -1 if absent.</summary>
  public int IndexOf(string parameterName)
  {
    string name = (parameterName ?? string.Empty).TrimStart(':', '@');
    for (int i = 0; i < items.Count; i++)
      if (string.Compare(((IDataParameter)items[i]).ParameterName.TrimStart(':', '@'), name, StringComparison.OrdinalIgnoreCase) == 0)
        return i;
    return -1;
  }

  public void CopyTo(Array array, int index)
  {
    items.CopyTo(array, index);
  }

  public IEnumerator GetEnumerator()
  {
    return items.GetEnumerator();
  }

  bool IList.IsFixedSize { get { return false; } }
  bool IList.IsReadOnly { get { return false; } }
  bool ICollection.IsSynchronized { get { return false; } }
  object ICollection.SyncRoot { get { return items.SyncRoot; } }
}

/// <summary>
/// Parameter list that belongs to a command.
/// </summary>
public abstract class ParameterCollectionBase : DbParameterCollection
{
  internal MySqlCommand _that;

  protected internal abstract CloseTarget GetOwner();
}
