/*
 * Holds, per provider name, a table that lists each schema collection's restriction names with
 * their positions. It is filled once in the static constructor for Oracle, MySQL and PostgreSQL.
 * IsSupportedProvider lets callers choose named restrictions only for these registered providers.
 * Unknown providers get an empty table of the same shape.
 */
using System;
using System.Data;
using System.Collections;

namespace JallaRel.UniDirect
{
  internal class RestrictionTable
  {
    /// <summary>
    /// Maps a provider name to its restriction DataTable. The hashtable comes from
    /// UniUtils.CreateHashtable, and lookups here depend on how that helper compares keys.
    /// </summary>
    static Hashtable providerTables;

    static RestrictionTable()
    {
      providerTables = UniUtils.CreateHashtable(true);

      providerTables.Add("Oracle", GetOraDirectTable());
      providerTables.Add("MySQL", GetMySqlDirectTable());
      providerTables.Add("PostgreSQL", GetPostgreSqlTable());

    }

    /// <summary>
    /// A registered provider gets back the single shared table instance, so every caller sees
    /// changes made to it. An unregistered provider gets a new empty table on each call.
    /// </summary>
    public static DataTable GetProviderTable(string providerName)
    {
      if (providerTables.ContainsKey(providerName))
        return (DataTable)providerTables[providerName];
      else
        return GetEmptyTable();
    }

    public static bool IsSupportedProvider(string providerName)
    {
      return providerTables.ContainsKey(providerName);
    }

    public static DataTable GetOraDirectTable()
    {
      DataTable table = GetEmptyTable();

      string collectionName;

      collectionName = "Arguments";
      // Each row holds a collection name, a restriction name and that restriction's 1-based
      // position in the collection's restriction list. Oracle's Arguments, for example, expects
      // Schema first and Argument fourth.
      table.Rows.Add(new object[] { collectionName, "Schema", 1 });
      table.Rows.Add(new object[] { collectionName, "Package", 2 });
      table.Rows.Add(new object[] { collectionName, "Procedure", 3 });
      table.Rows.Add(new object[] { collectionName, "Argument", 4 });

      collectionName = "Indexes";
      table.Rows.Add(new object[] { collectionName, "Schema", 1 });
      table.Rows.Add(new object[] { collectionName, "Index", 2 });
      table.Rows.Add(new object[] { collectionName, "TableSchema", 3 });
      table.Rows.Add(new object[] { collectionName, "Table", 4 });

      collectionName = "IndexColumns";
      table.Rows.Add(new object[] { collectionName, "Schema", 1 });
      table.Rows.Add(new object[] { collectionName, "Index", 2 });
      table.Rows.Add(new object[] { collectionName, "TableSchema", 3 });
      table.Rows.Add(new object[] { collectionName, "Table", 4 });
      table.Rows.Add(new object[] { collectionName, "Column", 5 });

      collectionName = "Databases";
      table.Rows.Add(new object[] { collectionName, "Name", 1 });

      return table;
    }

    public static DataTable GetMySqlDirectTable()
    {
      DataTable table = GetEmptyTable();

      string collectionName;

      collectionName = "Arguments";
      // MySQL orders procedure arguments by Database and Procedure, and indexes by Schema and
      // Table. These are fewer positions than the Oracle table has.
      table.Rows.Add(new object[] { collectionName, "Database", 1 });
      table.Rows.Add(new object[] { collectionName, "Procedure", 2 });

      collectionName = "Indexes";
      table.Rows.Add(new object[] { collectionName, "Schema", 1 });
      table.Rows.Add(new object[] { collectionName, "Table", 2 });


      collectionName = "IndexColumns";
      table.Rows.Add(new object[] { collectionName, "Schema", 1 });
      table.Rows.Add(new object[] { collectionName, "Table", 2 });
      table.Rows.Add(new object[] { collectionName, "Column", 3 });

      collectionName = "Databases";
      table.Rows.Add(new object[] { collectionName, "Name", 1 });

      return table;
    }

    public static DataTable GetPostgreSqlTable()
    {
      DataTable table = GetEmptyTable();


      string collectionName;

      collectionName = "Indexes";
      // PostgreSQL's index collections carry an OID position between Index and Column.
      table.Rows.Add(new object[] { collectionName, "Schema", 1 });
      table.Rows.Add(new object[] { collectionName, "Table", 2 });
      table.Rows.Add(new object[] { collectionName, "Index", 3 });
      table.Rows.Add(new object[] { collectionName, "OID", 4 });

      collectionName = "IndexColumns";
      table.Rows.Add(new object[] { collectionName, "Schema", 1 });
      table.Rows.Add(new object[] { collectionName, "Table", 2 });
      table.Rows.Add(new object[] { collectionName, "Index", 3 });
      table.Rows.Add(new object[] { collectionName, "OID", 4 });
      table.Rows.Add(new object[] { collectionName, "Column", 5 });

      collectionName = "Databases";
      table.Rows.Add(new object[] { collectionName, "Name", 3 });

      return table;
    }

    /// <summary>
    /// Builds the shape shared by all provider tables: CollectionName and RestrictionName as
    /// untyped string columns, and RestrictionNumber as an int. It has no rows.
    /// </summary>
    private static DataTable GetEmptyTable()
    {
      DataTable table = new DataTable();

      table.Columns.AddRange(new DataColumn[] {
       new DataColumn("CollectionName"),
       new DataColumn("RestrictionName"),
       new DataColumn("RestrictionNumber", typeof(int)),
      });

      return table;
    }

  }
}
