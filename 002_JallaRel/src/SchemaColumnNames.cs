/// <summary>
/// Names the columns of the schema table that ADO.NET returns from IDataReader.GetSchemaTable, so
/// schema rows can be indexed by a named static field rather than a string literal. The fields are
/// static readonly rather than const, so their values are read at run time and not copied into
/// callers when compiled.
/// </summary>
public sealed class SchemaColumnNames
{
    public static readonly string AllowDBNull = "AllowDBNull";

    public static readonly string BaseColumnName = "BaseColumnName";

    public static readonly string BaseSchemaName = "BaseSchemaName";

    public static readonly string BaseTableName = "BaseTableName";

    public static readonly string ColumnName = "ColumnName";

    public static readonly string ColumnOrdinal = "ColumnOrdinal";

    public static readonly string ColumnSize = "ColumnSize";

    public static readonly string DataType = "DataType";

    public static readonly string IsAliased = "IsAliased";

    public static readonly string IsExpression = "IsExpression";

    public static readonly string IsKey = "IsKey";

    public static readonly string IsLong = "IsLong";

    public static readonly string IsUnique = "IsUnique";

    public static readonly string NumericPrecision = "NumericPrecision";

    public static readonly string NumericScale = "NumericScale";

    public static readonly string ProviderType = "ProviderType";
}
