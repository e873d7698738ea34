/*
 * Maps provider-specific schema DataTables onto a common set of column names. Each SchemaTable
 * subclass records in its constructor the required column names, which source column names rename
 * to them, which missing ones are copied from another column, and which are replaced by DataColumn
 * expressions. GetRenamedTable then applies those rules, in that order, to a copy of the source
 * table. SchemaColumnUtils keeps one instance per collection name in a static case-insensitive
 * Hashtable, with some names sharing an instance, and RenameColumns picks the instance by name.
 * GetUniversalTable separately builds an empty table with a fixed set of typed columns.
 */
namespace JallaRel.UniDirect
{
  #region Using directives

  using System;
  using System.Data;
  using System.Collections;

  #endregion

  /// <summary>
  /// Base for the per-collection mappings: subclasses call the Add methods in their constructors,
  /// and GetRenamedTable only reads the resulting lists, so one instance can serve any number of
  /// calls.
  /// </summary>
  internal class SchemaTable
  {
    #region struct Expr

    /// <summary>
    /// One expression rule: the column that must be present for the rule to apply, the DataColumn
    /// expression text, and whether the target column's original values are first kept in a SRC_
    /// column.
    /// </summary>
    private struct Expr
    {
      public Expr(string field, string Expr) : this(field, Expr, false)
      {
      }

      public Expr(string field, string Expr, bool useSrcColumn)
      {
        existingField = field;
        expression = Expr;
        this.useSrcColumn = useSrcColumn;
      }

      public string existingField;
      public string expression;
      public bool useSrcColumn;
    }

    #endregion

    /// <summary>
    /// The name is given to every table GetRenamedTable returns; FunctionsTable changes it
    /// afterwards through SchemaTableName.
    /// </summary>
    public SchemaTable(string tableName)
    {
      this.tableName = tableName;
    }

    /// <summary>
    /// Returns a new table built from a structural clone of the source plus copies of its rows,
    /// leaving the source untouched. Renamings, the filling of missing required columns and the
    /// expressions run in that order, so copy and expression rules must use the common names, not
    /// the provider's. Source columns with no renaming are kept, so the result can hold extra
    /// columns.
    /// </summary>
    public DataTable GetRenamedTable(DataTable srcSchemaDataTable)
    {
      // Used only for its column list: one string column per required name, in the order
      // AddRequired was called.
      DataTable defaultTable = GetDefaultTable();

      DataTable schmTable = srcSchemaDataTable.Clone();
      schmTable.TableName = tableName;
      // Clone copies the columns but no rows, so each row is rebuilt here value by value, matched
      // by column name.
      foreach (DataRow srtRow in srcSchemaDataTable.Rows)
      {
        DataRow newRow = schmTable.NewRow();

        foreach (DataColumn srcColumn in srtRow.Table.Columns)
        {
          newRow[srcColumn.ColumnName] = srtRow[srcColumn.ColumnName];
        }
        schmTable.Rows.Add(newRow);
      }

      // Lookups in renamings ignore case under the current culture, so TABLE_SCHEMA and
      // table_schema both become Schema in TablesTable; a name not in the map is kept as it is.
      foreach (DataColumn col in schmTable.Columns)
      {
        if (renamings[col.ColumnName] != null)
        {
          col.ColumnName = (string)renamings[col.ColumnName];
        }
      }

      // Every required column still absent after renaming is added, so the result holds the full
      // required set; columns added earlier in this loop already count as existing for later copy
      // rules.
      foreach (DataColumn defaultCol in defaultTable.Columns)
      {
        if (schmTable.Columns.IndexOf(defaultCol.ColumnName) == -1)
        {
          // A copy rule fills the new column with another column's values and type; for example,
          // TablesTable's DisplaySchema receives the values of Schema once TABLE_SCHEMA has been
          // renamed to Schema.
          if (columnsToCopy[defaultCol.ColumnName] != null)
          {
            string existingColumnName = (string)columnsToCopy[defaultCol.ColumnName];// field in schema
            // If the copy source is absent too, or no rule exists, the column is added as an empty
            // string column, and every existing row holds DBNull in it.
            if (schmTable.Columns.IndexOf(existingColumnName) != -1)
              AddColumn(schmTable, defaultCol, existingColumnName);
            else
              schmTable.Columns.Add(defaultCol.ColumnName);
          }
          else
            schmTable.Columns.Add(defaultCol.ColumnName);
        }
      }

      // Hashtable enumeration does not follow the order in which rules were added. A rule applies
      // only when both its target column and its guard column exist after the steps above;
      // otherwise it is skipped without error.
      foreach (DictionaryEntry de in expressions)
      {
        string fieldName = (string)de.Key;
        Expr expr = (Expr)de.Value;
        if (schmTable.Columns.Contains(fieldName) && schmTable.Columns.Contains(expr.existingField))
        {
          // Setting Expression makes the column computed, so its previous values are replaced by
          // the expression's result.
          if (!expr.useSrcColumn)
          {
            schmTable.Columns[fieldName].Expression = expr.expression;
          }
          else
          {
            // With useSrcColumn set, the target's values are first copied into SRC_ plus its name,
            // so the expression can still read the original values there. AddColumn takes the
            // target's type, so the string type given to this placeholder is not used.
            string newColumnName = "SRC_" + fieldName;
            DataColumn column = new DataColumn(newColumnName, typeof(string));
            AddColumn(schmTable, column, fieldName);
            schmTable.Columns[fieldName].Expression = expr.expression;
          }
        }
      }

      return schmTable;
    }

    /// <summary>
    /// Declares a column the result must contain. The duplicate check is exact and case-sensitive,
    /// because ArrayList.IndexOf uses Equals, and a repeated name throws DuplicateNameException.
    /// </summary>
    public void AddRequired(string fieldName)
    {
      if (requiredFields.IndexOf(fieldName) == -1)
        requiredFields.Add(fieldName);
      else
        throw new DuplicateNameException("Column with specified name has been already defined: " + fieldName);
    }

    /// <summary>
    /// Keys are provider column names and values are common names, so several provider names may
    /// map to one common name; adding the same provider name twice makes Hashtable.Add throw.
    /// </summary>
    public void AddRenaming(string requiredFieldName, string specificFieldName)
    {
      renamings.Add(specificFieldName, requiredFieldName);
    }

    /// <summary>
    /// Keyed by the required column, so each required column has at most one copy source; a second
    /// rule for the same column throws.
    /// </summary>
    public void AddColumnToCopy(string requiredFieldName, string srcFieldName)
    {
      columnsToCopy.Add(requiredFieldName, srcFieldName);
    }

    public void AddExpression(string fieldName, string mustExistField, string expr)
    {
      AddExpression(fieldName, mustExistField, expr, false);
    }

    /// <summary>
    /// fieldName is the column to compute and mustExistField is the guard checked in
    /// GetRenamedTable; only one rule per fieldName is allowed, because a duplicate key throws.
    /// </summary>
    public void AddExpression(string fieldName, string mustExistField, string expr, bool useSrcColumn)
    {
      expressions.Add(fieldName, new Expr(mustExistField, expr, useSrcColumn));
    }

    /// <summary>
    /// Columns follow requiredFields order, which sets the order in which missing columns are
    /// filled in GetRenamedTable.
    /// </summary>
    private DataTable GetDefaultTable()
    {
      DataTable table = new DataTable(tableName);
      foreach (string str in requiredFields)
        table.Columns.Add(str);
      return table;
    }

    /// <summary>
    /// Adds a column under defaultCol's name with the existing column's type and copies that
    /// column's value row by row; only defaultCol's name is read.
    /// </summary>
    private void AddColumn(DataTable schmTable, DataColumn defaultCol, string existingColumnName)
    {
      Type colType = schmTable.Columns[existingColumnName].DataType;
      schmTable.Columns.Add(defaultCol.ColumnName, colType);
      foreach (DataRow row in schmTable.Rows)
      {
        row[defaultCol.ColumnName] = row[existingColumnName];
      }
    }

    #region Properties

    /// <summary>
    /// Protected so a subclass can rename the output table after its base constructor has run, as
    /// FunctionsTable does.
    /// </summary>
    protected string SchemaTableName
    {
      get { return tableName; }
      set { tableName = value; }
    }

    #endregion

    /// <summary>
    /// This list is compared case-sensitively, while the three maps below use
    /// StringComparer.CurrentCultureIgnoreCase.
    /// </summary>
    private ArrayList requiredFields = new ArrayList();
    private Hashtable renamings = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
    private Hashtable columnsToCopy = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
    private Hashtable expressions = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
    private string tableName = String.Empty;
  }

  /// <summary>
  /// Holds the common column names as constants, the per-collection mapping instances, and the two
  /// static entry points.
  /// </summary>
  internal class SchemaColumnUtils
  {
    #region Table names

    public const string Schema = "Schema";
    public const string Database = "Database";

    public const string Name = "Name";
    public const string TableType = "TableType";
    public const string TableName = "TableName";
    public const string Position = "Position";
    public const string TypeName = "TypeName";
    public const string Length = "Length";
    public const string Precision = "Precision";
    public const string Scale = "Scale";
    public const string DefaultValue = "DefaultValue";
    public const string Nullable = "Nullable";
    public const string IndexName = "IndexName";
    public const string ForeignKey = "ForeignKey";
    public const string Routine = "Routine";
    public const string DataType = "DataType";
    public const string Direction = "Direction";

    public const string ReferencedTable = "ReferencedTable";
    public const string ReferencedSchema = "ReferencedSchema";
    #endregion

    #region collectionTables

    /// <summary>
    /// Keyed by collection name with case ignored; the static constructor fills it once and later
    /// code only reads it, so every caller shares each instance.
    /// </summary>
    private static Hashtable collectionTables;

    static SchemaColumnUtils()
    {
      collectionTables = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
      collectionTables.Add("Tables", new TablesTable());
      collectionTables.Add("Columns", new ColumnsTable());
      collectionTables.Add("Views", new ViewsTable());
      collectionTables.Add("Indexes", new IndexesTable());
      collectionTables.Add("Databases", new DatabasesTable());
      collectionTables.Add("ForeignKeyColumns", new ForeignKeyColumnsTable());
      collectionTables.Add("Procedures", new ProceduresTable());
      collectionTables.Add("Functions", new FunctionsTable());
      collectionTables.Add("Arguments", new ProcedureParametersTable());
      // Alias: both keys hold the same ProcedureParametersTable instance, as udfs and Generators
      // below do with their targets.
      collectionTables.Add("ProcedureParameters", collectionTables["Arguments"]);
      collectionTables.Add("UserDefinedTypes", new UserDefinedTypesTable());
      collectionTables.Add("udfs", collectionTables["UserDefinedTypes"]);
      collectionTables.Add("Sequences", new SequencesTable());
      collectionTables.Add("Generators", collectionTables["Sequences"]);
      collectionTables.Add("ForeignKeys", new ForeignKeyTable());
      collectionTables.Add("IndexColumns", new IndexColumnsTable());
      collectionTables.Add("Synonyms", new SynonymsTable());
    }
    #endregion

    #region UniversalTable map
    internal class TablesTable : SchemaTable
    {
      public TablesTable() : base("Tables")
      {
        AddRequired(Schema);
        AddRequired(Database);
        AddRequired(Name);
        AddRequired(TableType);

        // DisplaySchema is an extra required column that takes Schema's values through the copy
        // rule below.
        string dispSchma = "DisplaySchema";
        AddRequired(dispSchma);
        AddRenaming(Schema, "TABLE_SCHEMA");
        AddRenaming(Database, "TABLE_CATALOG");
        AddRenaming(Name, "TABLE_NAME");
        AddRenaming(TableType, "TABLE_TYPE");
        AddRenaming(Schema, "OWNER");
        AddRenaming(TableType, "TYPE");
        AddColumnToCopy(dispSchma, Schema);
        // Applies only when an AutoIncrementSeed column exists; Schema then becomes computed from
        // the Database column, so a row with Database Main shows Schema Main.
        AddExpression(Schema, "AutoIncrementSeed", Database);
      }
    }

    internal class ColumnsTable : SchemaTable
    {

      public ColumnsTable() : base("Columns")
      {
        AddRequired(Schema);
        AddRequired(TableName);
        AddRequired(Name);
        AddRequired(Position);
        AddRequired(TypeName);
        AddRequired(Length);
        AddRequired(Precision);
        AddRequired(Scale);
        AddRequired(DefaultValue);
        AddRequired(Nullable);

        AddRenaming(Schema, "TABLE_SCHEMA");
        AddRenaming(TableName, "TABLE_NAME");
        AddRenaming(Name, "COLUMN_NAME");
        AddRenaming(Position, "ORDINAL_POSITION");
        AddRenaming(TypeName, "DATA_TYPE");
        AddRenaming(Length, "CHARACTER_MAXIMUM_LENGTH");
        AddRenaming(Precision, "NUMERIC_PRECISION");
        AddRenaming(Scale, "NUMERIC_SCALE");
        AddRenaming(DefaultValue, "COLUMN_DEFAULT");
        AddRenaming(Nullable, "IS_NULLABLE");
        AddRenaming(Schema, "OWNER");
        AddRenaming(Position, "ID");
        AddRenaming(TypeName, "DATATYPE");
        AddRenaming(TableName, "Table");
        // A source column already named Database is treated as Schema here, as it is in
        // IndexesTable.
        AddRenaming(Schema, SchemaColumnUtils.Database);

        AddRenaming(TypeName, "COLUMN_DATA_TYPE");
        AddRenaming(Length, "COLUMN_SIZE");
      }
    }
    internal class ViewsTable : SchemaTable
    {
      public ViewsTable() : base("Views")
      {
        AddRequired(Schema);
        AddRequired(Name);
        AddRenaming(Schema, "TABLE_SCHEMA");
        AddRenaming(Name, "TABLE_NAME");
        AddRenaming(Schema, "OWNER");
        AddRenaming(Name, "VIEW_NAME");
      }
    }
    internal class IndexesTable : SchemaTable
    {
      public IndexesTable() : base("Indexes")
      {
        AddRequired(Schema);
        AddRequired(TableName);
        AddRequired(Name);
        AddRequired("IsUnique");
        AddRequired("IsPrimary");

        AddRenaming(Schema, "CONSTRAINT_SCHEMA");
        AddRenaming(TableName, "TABLE_NAME");
        AddRenaming(Name, "INDEX_NAME");
        AddRenaming(Schema, "OWNER");
        AddRenaming(Schema, SchemaColumnUtils.Database);
        AddRenaming(TableName, "Table");
        AddRenaming(Name, "Index");
        AddRenaming(Name, SchemaColumnUtils.IndexName);
        // Applies only when a table_catalog column is present. Name was renamed before expressions
        // run, so the pattern tests the common name; for example, PK_Orders gives true.
        AddExpression("IsPrimary", "table_catalog", "Name LIKE 'PK_%' OR Name LIKE '%primary%'");
        // The original IsUnique value moves to SRC_IsUnique, and IsUnique becomes true when that
        // value, converted to text, is true or Yes.
        AddExpression("IsUnique", "IsUnique", "CONVERT(SRC_IsUnique, 'System.String') LIKE 'true' OR CONVERT(SRC_IsUnique, 'System.String') LIKE 'Yes'", true);
      }
    }
    internal class IndexColumnsTable : SchemaTable
    {
      public IndexColumnsTable() : base("IndexColumns")
      {
        AddRequired(Schema);
        AddRequired("Table");
        AddRequired("Index");
        AddRequired(Name);
        AddRequired(Position);

        AddRenaming(Schema, "CONSTRAINT_SCHEMA");
        AddRenaming("Table", "TABLE_NAME");
        AddRenaming("Index", "INDEX_NAME");
        AddRenaming(Schema, "INDEX_OWNER");
        AddRenaming(Name, "COLUMN_NAME");
        AddRenaming(Position, "Ordinal");
        AddRenaming(Name, "COLUMN");
      }
    }
    internal class ProceduresTable : SchemaTable
    {
      public ProceduresTable() : base("Procedures")
      {
        AddRequired(Database);
        AddRequired(Schema);
        AddRequired(Name);

        AddRenaming(Database, "SPECIFIC_CATALOG");
        AddRenaming(Schema, "SPECIFIC_SCHEMA");
        AddRenaming(Name, "SPECIFIC_NAME");
        AddRenaming(Schema, "OWNER");
        AddRenaming(Name, "OBJECT_NAME");

        // These two rules fill whichever of Database and Schema is missing from the other.
        // Database is required first, so when both are missing Database is added empty and Schema
        // then copies that empty column.
        AddColumnToCopy(Schema, SchemaColumnUtils.Database);
        AddColumnToCopy(SchemaColumnUtils.Database, Schema);

        // Applies when a PACKAGE column exists: Name becomes the package, a dot and the original
        // name, so PKG and P1 give PKG.P1.
        AddExpression(Name, "PACKAGE", "PACKAGE + '.' + SRC_NAME", true);

        AddRenaming(Database, "PROCEDURE_CATALOG");
        AddRenaming(Schema, "PROCEDURE_SCHEMA");
        AddRenaming(Name, "PROCEDURE_NAME");
      }
    }
    /// <summary>
    /// Runs ProceduresTable's constructor first, so it keeps all of those rules, then renames the
    /// output table and adds the FUNCTION_ names.
    /// </summary>
    internal class FunctionsTable : ProceduresTable
    {
      public FunctionsTable()
      {
        this.SchemaTableName = "Functions";
        AddRenaming(SchemaColumnUtils.Database, "FUNCTION_CATALOG");
        AddRenaming(Schema, "FUNCTION_SCHEMA");
        AddRenaming(Name, "FUNCTION_NAME");
      }
    }
    internal class ProcedureParametersTable : SchemaTable
    {
      public ProcedureParametersTable() : base("ProcedureParameters")
      {
        AddRequired(Schema);
        AddRequired(Routine);
        AddRequired(Name);
        AddRequired(DataType);
        AddRequired(Length);
        AddRequired(Precision);
        AddRequired(Scale);
        AddRequired(Direction);

        AddRenaming(Schema, "SPECIFIC_CATALOG");
        AddRenaming(Routine, "SPECIFIC_NAME");
        AddRenaming(Name, "PARAMETER_NAME");
        AddRenaming(DataType, "DATA_TYPE");
        AddRenaming(Length, "CHARACTER_MAXIMUM_LENGTH");
        AddRenaming(Precision, "NUMERIC_PRECISION");
        AddRenaming(Scale, "NUMERIC_SCALE");
        AddRenaming(Direction, "PARAMETER_MODE");
        AddRenaming(Schema, "OWNER");
        AddRenaming(Routine, "OBJECT_NAME");
        AddRenaming(Name, "ARGUMENT_NAME");
        AddRenaming(Length, "CHAR_LENGTH");
        AddRenaming(Precision, "DATA_PRECISION");
        AddRenaming(Scale, "DATA_SCALE");
        AddRenaming(Direction, "IN_OUT");
        AddRenaming(Routine, "Procedure");

        // Unlike the Procedures rule, an empty PACKAGE leaves the routine name as it was: an empty
        // package with routine P1 gives P1, while PKG gives PKG.P1.
        AddExpression(Routine, "PACKAGE", "IIF(LEN(PACKAGE) > 0, PACKAGE + '.' + SRC_Routine, SRC_Routine)", true);

        // A source column named Schema becomes Database, and the copy rule below then fills Schema
        // from it when Schema is missing.
        AddRenaming(SchemaColumnUtils.Database, Schema);
        AddColumnToCopy(Schema, SchemaColumnUtils.Database);

        AddRenaming(SchemaColumnUtils.Database, "PROCEDURE_CATALOG");
        AddRenaming(Schema, "PROCEDURE_SCHEMA");
        AddRenaming(Routine, "PROCEDURE_NAME");

        AddRenaming(DataType, "PARAMETER_DATA_TYPE");
        AddRenaming(Length, "PARAMETER_SIZE");
        AddRenaming(Direction, "PARAMETER_DIRECTION");
      }
    }
    internal class UserDefinedTypesTable : SchemaTable
    {
      public UserDefinedTypesTable() : base("UserDefinedTypes")
      {
        AddRequired(Schema);
        AddRequired(Name);

        AddRenaming(Name, "UDT_name");
      }
    }

    internal class SequencesTable : SchemaTable
    {
      public SequencesTable() : base("Sequences")
      {
        AddRequired(Schema);
        AddRequired(Name);
        AddRenaming(Schema, "SEQUENCE_OWNER");
        AddRenaming(Name, "SEQUENCE_NAME");
        AddRenaming(Name, "GENERATOR_NAME");
      }
    }
    internal class ForeignKeyTable : SchemaTable
    {
      public ForeignKeyTable() : base("ForeignKey")
      {
        AddRequired(Schema);
        AddRequired("Table");
        AddRequired(Name);
        AddRequired(ReferencedSchema);
        AddRequired(ReferencedTable);
        AddRequired("ReferencedKey");

        AddRenaming(Schema, "TABLE_CATALOG");
        AddRenaming("Table", "TABLE_NAME");
        AddRenaming(Name, "CONSTRAINT_NAME");
        AddRenaming(ReferencedSchema, "CONSTRAINT_CATALOG");
        AddRenaming(Schema, "FOREIGN_KEY_OWNER");
        AddRenaming("Table", "FOREIGN_KEY_TABLE_NAME");
        AddRenaming(Name, "FOREIGN_KEY_CONSTRAINT_NAME");
        AddRenaming(ReferencedSchema, "PRIMARY_KEY_OWNER");
        AddRenaming(ReferencedTable, "PRIMARY_KEY_TABLE_NAME");
        AddRenaming("ReferencedKey", "PRIMARY_KEY_CONSTRAINT_NAME");
        AddRenaming("Table", "tablename");
        AddRenaming(ReferencedSchema, "foreignschema");
        AddRenaming(ReferencedTable, "foreigntable");
      }
    }
    internal class DatabasesTable : SchemaTable
    {
      public DatabasesTable() : base("Databases")
      {
        AddRequired(Name);

        AddRenaming(Name, "DATABASE_NAME");
        // If no DATABASE_NAME column was renamed to Name, Name takes OWNER's values and type.
        AddColumnToCopy(Name, "OWNER");
      }
    }
    internal class ForeignKeyColumnsTable : SchemaTable
    {
      public ForeignKeyColumnsTable() : base("ForeignKeyColumns")
      {
        AddRequired(Schema);
        AddRequired("Table");
        AddRequired(Name);
        AddRequired(ForeignKey);
        AddRequired(Position);

        AddRenaming(Schema, "OWNER");
        AddRenaming("Table", "TABLE_NAME");
        AddRenaming(Name, "COLUMN_NAME");
        AddRenaming(ForeignKey, "CONSTRAINT");
        AddRenaming(ForeignKey, "CONSTRAINT_NAME");
        AddRenaming(Name, "Column");
        AddRenaming(ForeignKey, "Index");
      }
    }
    internal class SynonymsTable : SchemaTable
    {
      public SynonymsTable() : base("Synonyms")
      {
        AddRequired(Schema);
        AddRequired(Name);
        AddRequired("ObjectSchema");
        AddRequired("ObjectName");

        AddRenaming(Schema, "OWNER");
        AddRenaming(Name, "SYNONYM_NAME");
        AddRenaming("ObjectSchema", "TABLE_OWNER");
        AddRenaming("ObjectName", "TABLE_NAME");
      }
    }
    #endregion


    /// <summary>
    /// A known name returns a new table from the matching mapping; the lookup ignores case, so
    /// tables and Tables pick the same instance.
    /// </summary>
    public static DataTable RenameColumns(DataTable table, string collectionName)
    {
      if (collectionTables[collectionName] != null)
      {
        SchemaTable st = (SchemaTable)collectionTables[collectionName];
        return st.GetRenamedTable(table);
      }

      // An unknown collection name returns the same table object, unchanged.
      return table;
    }

    /// <summary>
    /// Builds a new empty table on every call; all its columns are strings except Position (int)
    /// and IsPrimary and IsUnique (bool).
    /// </summary>
    public static DataTable GetUniversalTable()
    {
      DataTable universalTable = new DataTable("UniversalTable");

      universalTable.Columns.Add(new DataColumn(Schema, typeof(string)));
      universalTable.Columns.Add(new DataColumn(Database, typeof(string)));
      universalTable.Columns.Add(new DataColumn(TableType, typeof(string)));
      universalTable.Columns.Add(new DataColumn(Name, typeof(string)));
      universalTable.Columns.Add(new DataColumn(TableName, typeof(string)));
      universalTable.Columns.Add(new DataColumn(Position, typeof(int)));
      universalTable.Columns.Add(new DataColumn(TypeName, typeof(string)));
      universalTable.Columns.Add(new DataColumn(Length, typeof(string)));
      universalTable.Columns.Add(new DataColumn(Scale, typeof(string)));
      universalTable.Columns.Add(new DataColumn(DefaultValue, typeof(string)));
      universalTable.Columns.Add(new DataColumn(Nullable, typeof(string)));
      universalTable.Columns.Add(new DataColumn(IndexName, typeof(string)));
      universalTable.Columns.Add(new DataColumn("Comment", typeof(string)));
      universalTable.Columns.Add(new DataColumn("Definer", typeof(string)));
      universalTable.Columns.Add(new DataColumn("DimentionsNumber", typeof(string)));
      universalTable.Columns.Add(new DataColumn("TypeNotNull", typeof(string)));
      universalTable.Columns.Add(new DataColumn("Body", typeof(string)));
      universalTable.Columns.Add(new DataColumn(Direction, typeof(string)));
      universalTable.Columns.Add(new DataColumn("Delimiter", typeof(string)));
      universalTable.Columns.Add(new DataColumn(Routine, typeof(string)));
      universalTable.Columns.Add(new DataColumn(DataType, typeof(string)));
      universalTable.Columns.Add(new DataColumn("ForeignSchema", typeof(string)));
      universalTable.Columns.Add(new DataColumn("ForeignTable", typeof(string)));
      universalTable.Columns.Add(new DataColumn("Column", typeof(string)));
      universalTable.Columns.Add(new DataColumn("IsPrimary", typeof(bool)));
      universalTable.Columns.Add(new DataColumn("IsUnique", typeof(bool)));

      return universalTable;
    }

    
  }
}
