/*
 * Holds column and parameter metadata records and converts each into a ColumnDefinition, whose
 * constructor decodes a flag bitmask and derives the final field type and provider type. The three
 * record structs differ in which fields they carry, and their ToColumnDefinition methods pass
 * empty strings for the names they lack. CharsetInfo pairs a code page and names with an Encoding
 * resolved at construction.
 */
using System;
using System.Text;
using JallaRel.MySql;

internal struct CharsetInfo
{
  public int CodePage;
  public string Name;
  public string Alias;
  public System.Text.Encoding Encoding;

  /// <summary>
  /// Encoding.GetEncoding throws if charSet names no encoding the runtime knows, so an unknown
  /// charset fails here rather than at first use.
  /// </summary>
  internal CharsetInfo(int codePage, string name, string alias, string charSet)
  {
    this.CodePage = codePage;
    this.Name = name;
    this.Alias = alias;
    this.Encoding = System.Text.Encoding.GetEncoding(charSet);
  }
}

internal struct ColumnRecord
{
  public string ColumnName;
  public string TableName;
  public string DefaultValue;
  public FieldType DataType;
  public int Length;
  public int Precision;
  public int Scale;
  public int Ordinal;

  /// <summary>
  /// Catalog, schema and comment are passed as empty strings and flags as 0, so the definition
  /// reports the column as nullable and signed and skips the unsigned type conversion.
  /// </summary>
  internal ColumnDefinition ToColumnDefinition()
  {
    return new ColumnDefinition(this.ColumnName, string.Empty, this.TableName, string.Empty, string.Empty, this.DataType, this.DefaultValue, this.Length, this.Precision, this.Scale, 0, this.Ordinal);
  }
}

internal struct ViewColumnRecord
{
  public string ColumnName;
  public string TableName;
  public nint BufferOffset;
  public nint BufferSize;
  public string DefaultValue;
  public int Precision;
  public int Scale;
  public int Ordinal;
  public int Length;
  public FieldType DataType;
  /// <summary>
  /// Same mapping as ColumnRecord; BufferOffset and BufferSize are not carried into the definition.
  /// </summary>
  internal ColumnDefinition ToColumnDefinition()
  {
    return new ColumnDefinition(this.ColumnName, string.Empty, this.TableName, string.Empty, string.Empty, this.DataType, this.DefaultValue, this.Length, this.Precision, this.Scale, 0, this.Ordinal);
  }
}

internal struct ProcedureParamRecord
{
  public string ColumnName;
  public string CatalogName;
  public string TableName;
  public string SchemaName;
  public string Comment;
  public string Remarks;
  public string DefaultValue;
  public int Precision;
  public int Scale;
  public int MaxLength;
  public int CharOctetLength;
  public int Radix;
  public int IsUnsigned;
  public int NumericPrecision;
  public int NumericScale;
  public int Nullable;
  public int Flags;
  public int Length;
  public int Position;
  public FieldType DataType;
  /// <summary>
  /// Unlike the other records, Flags and Position are forwarded, so key, nullability and unsigned
  /// bits reach the definition; Comment is still passed as empty.
  /// </summary>
  internal ColumnDefinition ToColumnDefinition()
  {
    return new ColumnDefinition(this.ColumnName, this.CatalogName, this.TableName, this.SchemaName, string.Empty, this.DataType, this.DefaultValue, this.Length, this.Precision, this.Scale, this.Flags, this.Position);
  }
}

/// <summary>
/// Immutable except Flags, DataType and ProviderType, which the constructor adjusts after storing
/// the raw values.
/// </summary>
internal struct ColumnDefinition
{
  public readonly string ColumnName;
  public readonly string CatalogName;
  public readonly string TableName;
  public readonly string SchemaName;
  public readonly string Comment;
  public readonly string DefaultValue;
  public readonly int Length;
  public readonly int Precision;
  public readonly int Scale;
  public readonly int Position;
  public int Flags;
  public FieldType DataType;
  public JallaRel.MySql.MySqlType ProviderType;

  public ColumnDefinition(string columnName, string catalogName, string tableName, string schemaName, string comment, FieldType dataType, string defaultValue, int length, int precision, int scale, int flags, int position)
  {
    this.ColumnName = columnName;
    this.CatalogName = catalogName;
    this.TableName = tableName;
    this.SchemaName = schemaName;
    this.Comment = comment;
    this.DefaultValue = defaultValue;
    this.DataType = dataType;
    this.Length = length;
    this.Precision = precision;
    this.Scale = scale;
    this.Flags = flags;

    // Order matters: the unsigned conversion runs before AdjustFieldType, and ProviderType is
    // computed last from the adjusted DataType; with flags 33 the type becomes unsigned and
    // IsNullable returns false.
    if ((this.Flags & 32) != 0)
      MySqlTypeHelper.ToUnsignedFieldType(ref DataType);

    // Bit 128 (the binary flag, which IsBinary reads) is passed to the type adjustment.
    MySqlTypeHelper.AdjustFieldType(ref DataType, ((Flags & 128) != 0));

    this.Position = position;
    this.ProviderType = MySqlTypeHelper.ToMySqlType(DataType);
  }

  /// <summary>
  /// Always true for NewDecimal; otherwise the type must sit at or below Int24 or at or above
  /// UnsignedTiny in enum order, and a Timestamp qualifies only with a length of 14 or 8.
  /// </summary>
  public bool CanUseLength(int length)
  {
    return (DataType <= FieldType.Int24 || DataType >= FieldType.UnsignedTiny) && (DataType != FieldType.Timestamp || length == 14 || length == 8) || DataType == FieldType.NewDecimal;
  }

  #region Flag accessors

  public bool IsKey()
  {
    return (Flags & 2) != 0;
  }

  public bool IsUnique()
  {
    return (Flags & 4) != 0;
  }

  public bool IsIndexed()
  {
    return (Flags & 8) != 0;
  }

  /// <summary>
  /// Bit 1 marks a NOT NULL column, so the test is inverted: a clear bit means nullable.
  /// </summary>
  public bool IsNullable()
  {
    return (Flags & 1) == 0;
  }

  public bool IsBinary()
  {
    return (Flags & 128) != 0;
  }

  public bool IsUnsigned()
  {
    return (Flags & 32) != 0;
  }

  public bool IsAutoIncrement()
  {
    return (Flags & 512) != 0;
  }

  public bool IsComputed()
  {
    return (Flags & 512) != 0;
  }

  #endregion
}
