/*
 * Reads ADO.NET schema metadata, from the "MetaDataCollections" and "Restrictions" collections, to
 * map the restriction names of a schema collection to their positions in the string array that
 * GetSchema takes. SchemaRestrictionUtils finds rows by collection name without regard to case and
 * throws NotImplementedException when a collection or a required column is missing.
 * RestrictionArray sizes its array from NumberOfRestrictions and maps each RestrictionName to its
 * slot; callers fill slots by name and pass the object on as string[] through an implicit
 * conversion. When a connection has no "Restrictions" collection, RestrictionTableArray wraps it
 * so that this collection comes from RestrictionTable instead.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;

namespace JallaRel.UniDirect
{
  /// <summary>
  /// Only static members, so it is never instantiated.
  /// </summary>
  internal sealed class SchemaRestrictionUtils
  {
    public const string CollectionColumnName = "CollectionName";
    public const string RestrictionColumnName = "RestrictionName";
    public const string RestrictionNumberColumnName = "RestrictionNumber";

    private const string NotImplementedSchemaColumnNameFmt = "Not implemented {0} column in MetaDataCollections";
    private const string NotImplementedCollectionFmt = "Not implemented collection: {0}";

    /// <summary>
    /// Returns NumberOfRestrictions from the first matching MetaDataCollections row; the cast needs
    /// that column to hold a boxed int.
    /// </summary>
    public static int GetRestrictionCount(string collectionName, DbConnection conn)
    {
      string collectionColumnName = CollectionColumnName;
      string numberOfRestrictionsColumnName = "NumberOfRestrictions";

      DataTable tbl = conn.GetSchema("MetaDataCollections");
      CheckColumn(tbl, collectionColumnName);
      bool found = false;
      int i;
      for (i = 0; i < tbl.Rows.Count; i++)
        if (string.Compare(tbl.Rows[i][collectionColumnName].ToString(), collectionName, true) == 0)
        {
          found = true;
          break;
        }
      // An unknown collection throws rather than reporting zero restrictions.
      if (!found)
        throw new NotImplementedException(string.Format(NotImplementedCollectionFmt, collectionName));

      CheckColumn(tbl, numberOfRestrictionsColumnName);

      return (int)tbl.Rows[i][numberOfRestrictionsColumnName];
    }

    /// <summary>
    /// Returns the RestrictionNumber as stored in the Restrictions table, or -1 when the collection
    /// has no such restriction name.
    /// </summary>
    public static int GetRestrictionNumber(string collectionName, string restrictionName, DbConnection conn)
    {
      DataTable tbl = conn.GetSchema("Restrictions");
      CheckColumn(tbl, CollectionColumnName);
      bool found = false;
      int i;
      for (i = 0; i < tbl.Rows.Count; i++)
        if (string.Compare(tbl.Rows[i][CollectionColumnName].ToString(), collectionName, true) == 0)
        {
          found = true;
          break;
        }
      if (!found)
        throw new NotImplementedException(string.Format(NotImplementedCollectionFmt, collectionName));

      CheckColumn(tbl, RestrictionNumberColumnName);

      // Assumes each collection's rows are contiguous: the scan starts at the first matching row
      // and stops at the first row that belongs to another collection.
      for (; i < tbl.Rows.Count; i++)
      {
        if (string.Compare(tbl.Rows[i][CollectionColumnName].ToString(), collectionName, true) != 0)
          break;
        if (string.Compare(tbl.Rows[i][RestrictionColumnName].ToString(), restrictionName, true) == 0)
        {
          CheckColumn(tbl, RestrictionNumberColumnName);
          return (int)tbl.Rows[i][RestrictionNumberColumnName];
        }
      }

      return -1;
    }

    public static DataTable GetRestrictionRows(string collectionName, DbConnection conn)
    {
      DataTable buf = conn.GetSchema("Restrictions");
      return GetRestrictionRows(collectionName, buf);
    }

    // Form the public Schema Rowset return a DataTable with the restriction rows
    // related to the collection name.
    internal static DataTable GetRestrictionRows(string collectionName, DataTable restrictionsTable)
    {
      /*
       * MetaDataCollections Rowset Schema Restrictions Rowset Columns 
       * CollectionName 
       * RestrictionName 
       * RestrictionDefault 
       * RestrictionNumber
       */
      DataTable tbl = restrictionsTable;
      // Builds a new table with the same columns, holding only the block of rows for the named
      // collection. For example, rows Tables, Tables, Tables, Columns give three rows for
      // "Tables".
      CheckColumn(tbl, CollectionColumnName);
      bool found = false;
      int i;
      for (i = 0; i < tbl.Rows.Count; i++)
        if (string.Compare(tbl.Rows[i][CollectionColumnName].ToString(), collectionName, true) == 0)
        {
          found = true;
          break;
        }
      if (!found)
        throw new NotImplementedException(string.Format(NotImplementedCollectionFmt, collectionName));

      // Every column name and type is copied so that callers can read the same columns, such as
      // RestrictionName and RestrictionNumber, from the result.
      DataTable outTbl = new DataTable(collectionName + " restrictions");
      foreach (DataColumn col in tbl.Columns)
      {
        DataColumn outCol = new DataColumn(col.ColumnName, col.DataType);
        outTbl.Columns.Add(outCol);
      }

      for (; i < tbl.Rows.Count; i++)
      {
        if (string.Compare(tbl.Rows[i][CollectionColumnName].ToString(), collectionName, true) != 0)
          break;

        DataRow row = outTbl.NewRow();
        row.ItemArray = (Object[])tbl.Rows[i].ItemArray.Clone();
        outTbl.Rows.Add(row);
      }

      return outTbl;
    }

    /// <summary>
    /// Uses the same lookup as GetRestrictionCount but returns false instead of throwing for an
    /// unknown collection; a missing CollectionName column still throws.
    /// </summary>
    public static bool IsSupportedCollection(string collectionName, DbConnection conn)
    {
      string collectionColumnName = CollectionColumnName;
      DataTable tbl = conn.GetSchema("MetaDataCollections");
      CheckColumn(tbl, collectionColumnName);
      bool found = false;

      for (int i = 0; i < tbl.Rows.Count; i++)
        if (string.Compare(tbl.Rows[i][collectionColumnName].ToString(), collectionName, true) == 0)
        {
          found = true;
          break;
        }


      return found;
    }

    /// <summary>
    /// Throws NotImplementedException with the column name as the message argument.
    /// </summary>
    private static void CheckColumn(DataTable collectionTbl, string columnName)
    {
      if (collectionTbl.Columns.IndexOf(columnName) == -1)
        throw new NotImplementedException(string.Format(NotImplementedCollectionFmt, columnName));
    }
  }

  /// <summary>
  /// Holds the restriction values for one collection, addressed either by restriction name or by
  /// zero-based position.
  /// </summary>
  internal class RestrictionArray
  {
    private const string InvalidIndexStr = "RestrictionArray[] invalid argument";

    /// <summary>
    /// Lookups by restriction name ignore case under the current culture.
    /// </summary>
    private Hashtable restIndexes =
        new Hashtable(StringComparer.CurrentCultureIgnoreCase);
    private String[] restArr;
    private DbConnection conn;

    public RestrictionArray(string collectionName, DbConnection connection)
    {
      conn = connection;
      int count = SchemaRestrictionUtils.GetRestrictionCount(collectionName, conn);
      // Every slot starts as null, which GetSchema treats as no restriction in that position.
      restArr = new string[count];

      DataTable rest = SchemaRestrictionUtils.GetRestrictionRows(collectionName, conn);
      foreach (DataRow row in rest.Rows)
        restIndexes.Add(row["RestrictionName"], (((int)row["RestrictionNumber"]) - 1));
    }

    public bool HasRestriction(string parameterName)
    {
      // The Hashtable indexer returns null for a missing key, so this is false for names the
      // collection lacks.
      return (restIndexes[parameterName] != null);
    }

    public String this[String parameterName]
    {
      get
      {
        // Unlike the setter, the getter does not skip unknown names: the cast of a missing entry
        // throws.
        int index = (int)restIndexes[parameterName];
        if (index > restArr.Length || index < 0)
          throw new ArgumentOutOfRangeException(InvalidIndexStr);
        return restArr[index];
      }
      set
      {
        object o = restIndexes[parameterName];
        // Names the collection does not define are ignored, so callers can set restrictions that a
        // provider lacks without checking first.
        if (o == null)
          return;

        int index = (int)o;
        if (index > restArr.Length || index < 0)
          throw new ArgumentOutOfRangeException(InvalidIndexStr);
        restArr[index] = value;
      }
    }

    public String this[int index]
    {
      get
      {
        if (index > restArr.Length || index < 0)
          throw new ArgumentOutOfRangeException(InvalidIndexStr);
        return restArr[index];
      }
      set
      {
        if (index > restArr.Length || index < 0)
          throw new ArgumentOutOfRangeException(InvalidIndexStr);
        restArr[index] = value;
      }
    }

    /// <summary>
    /// Gives the zero-based slot for the name, or -1 when the collection has no such restriction.
    /// </summary>
    public int Position(string parameterName)
    {
      if (restIndexes[parameterName] == null)
        return -1;
      return (int)restIndexes[parameterName];
    }

    /// <summary>
    /// Returns the backing array itself, so later writes through the indexers are visible in it.
    /// </summary>
    public String[] ToStringArray()
    {
      return restArr;
    }

    public static implicit operator String[](RestrictionArray ra)
    {
      return ra.ToStringArray();
    }
  }

  /// <summary>
  /// Builds its name-to-slot map from RestrictionTable data when the connection reports no
  /// "Restrictions" collection.
  /// </summary>
  internal class RestrictionTableArray : RestrictionArray
  {
    public RestrictionTableArray(string collectionName, UniConnection connection) :
      base(collectionName, new DbConnectionRestrictionGetSchema(connection))
    { }

    /// <summary>
    /// The connection's own "Restrictions" collection is used when it lists one; otherwise the
    /// table-based fallback is used.
    /// </summary>
    internal static RestrictionArray CreateRestrictionArray(string collectionName, UniConnection connection)
    {
      if (SchemaRestrictionUtils.IsSupportedCollection("Restrictions", connection))
        return new RestrictionArray(collectionName, connection);
      RestrictionTable.GetProviderTable(connection.Provider);
      return new RestrictionTableArray(collectionName, connection);
    }
  }

  /// <summary>
  /// Wraps a UniConnection so that only the "Restrictions" collection is answered from
  /// RestrictionTable, while "MetaDataCollections" and all others still come from the wrapped
  /// connection.
  /// </summary>
  internal class DbConnectionRestrictionGetSchema : UniConnection
  {
    public DbConnectionRestrictionGetSchema(UniConnection uniConnection)
    {
      connection = uniConnection;
    }

    public override DataTable GetSchema(string collectionName)
    {
      // The name must match exactly, including case, to be redirected.
      if (collectionName == "Restrictions")
        return RestrictionTable.GetProviderTable(connection.Provider);
      return connection.GetSchema(collectionName);
    }

    UniConnection connection;
  }
}
