/*
 * Answers the data provider's enumeration requests by mapping a requested object type to a schema
 * collection, building restrictions suited to the connected provider, fetching the collection with
 * GetSchema, renaming its columns and returning it in a data reader. The UniConnection comes from
 * a locked provider object. The lock is released after a failed open, after the root row is built,
 * and otherwise in the outer finally. Errors while choosing or fetching a collection are not
 * passed on; the caller gets an empty table with generic columns instead. Helpers split Oracle
 * package-qualified procedure names, convert restriction arrays, and call methods or set fields by
 * reflection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Windows.Forms;
using DOEN = Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace JallaRel.UniDirect.DDEX
{
  internal class UniDataObjectEnumerator : DOEN.DataObjectEnumerator
  {

    /// <summary>
    /// Object type names accepted by EnumerateObjects, compared case-insensitively with typeName.
    /// Function carries the name StoredFunction, which is the string the procedure-function branch
    /// tests for.
    /// </summary>
    private static class SqlDataObjectTypes
    {
      public const string Root = "";
      public const string Domain = "Domain";

      public const string Table = "Table";
      public const string Type = "Type";
      public const string Sequence = "Sequence";
      public const string Column = "Column";
      public const string Index = "Index";
      public const string IndexColumn = "IndexColumn";
      public const string ForeignKey = "ForeignKey";
      public const string ForeignKeyColumn = "ForeignKeyColumn";

      public const string View = "View";
      public const string ViewColumn = "ViewColumn";

      public const string StoredProcedure = "StoredProcedure";
      public const string StoredProcedureParameter = "StoredProcedureParameter";
      public const string StoredProcedureColumn = "StoredProcedureColumn";

      public const string Function = "StoredFunction";

      public const string Synonym = "Synonym";
    }


    private const int SchemaIndex = 0;
    private const int TableIndex = 1;
    private const int ProcedureIndex = 1;
    private const string MessageTitle = "UniDirectDirect.NET Data Provider";

    /// <summary>
    /// Data provider calls EnumerateObjects method with a name of type to select.
    /// Supported types: Root, Domain, Table, Type, Sequence,
    /// Column, Index, IndexColumn, ForeignKey, ForeignKeyColumn, View, ViewColumn, 
    /// StoredProcedure, StoredProcedureParameter, StoredFunction, Synonym.
    /// </summary>
    /// <param name="typeName">Type that must be selected.</param>
    /// <param name="items">Array of identifiers such as schema name, table name etc.</param>
    /// <param name="restrictionsObj">Restriction when selecting.</param>
    /// <param name="sort">Sort command.</param>
    /// <param name="parameters">Another parameters.</param>
    /// <returns>A data reader that contains objects.</returns>
    public override DOEN.DataReader EnumerateObjects(string typeName, object[] items, object[] restrictionsObj, string sort, object[] parameters)
    {
      if (typeName == null)
        throw new ArgumentNullException("typeName");

      // The provider object stays locked until UnlockProviderObject is called. Each path below
      // must release it once, so a failed open releases it before rethrowing the open error.
      UniConnection conn = Connection.GetLockedProviderObject() as UniConnection;

      if (conn.State != ConnectionState.Open)
      {
        try
        {
          Connection.ConnectionSupport.Open(true);
        }
        catch
        {
          Connection.UnlockProviderObject();
          throw;
        }
      }

      // A root request skips the collection lookup and returns one row built from the connection
      // string. Its own finally releases the lock, and the outer try is never entered.
      if (typeName.Equals(SqlDataObjectTypes.Root, StringComparison.InvariantCultureIgnoreCase))
      {
        try
        {
          return GetRootValues(conn);
        }
        finally
        {
          Connection.UnlockProviderObject();
        }
      }

      string schemaName = conn.Database;

      string collectionName = null;

      // Stays null when a branch builds no named restrictions. Later a default RestrictionArray is
      // created, or the caller's positional restrictionsObj is used instead, depending on the
      // provider.
      RestrictionArray restrictions = null;

      // Each branch only picks collectionName and may fill restrictions. An unknown type, an
      // unsupported collection or a restrictions array that is too short all throw, and the catch
      // below answers them with the empty universal table.
      try
      {

        if (typeName.Equals(SqlDataObjectTypes.Table, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "Tables";

          // Firebird gets a name filter only when the caller passed a second element, and
          // TableType TABLE. SQL Server filters on BASE TABLE so that views are left out of
          // Tables.
          if (UniUtils.IsFirebird(conn))
          {
            restrictions = CreateRestrictionArray(collectionName, conn);
            if (restrictionsObj.Length > 1)
            {
              restrictions["Name"] = (string)restrictionsObj[1];
            }
            restrictions["TableType"] = "TABLE";
          }
          else if (UniUtils.IsSqlServer(conn))
          {
            restrictions = CreateRestrictionArray(collectionName, conn);
            restrictions["TableType"] = "BASE TABLE";
          }
        }
        else if (typeName.Equals(SqlDataObjectTypes.View, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "Views";

          if (string.Compare(conn.Provider, "FirebirdClient", true) == 0)
          {
            restrictions = CreateRestrictionArray(collectionName, conn);
            if (restrictionsObj.Length > 1)
            {
              restrictions["Name"] = (string)restrictionsObj[1];
            }
          }
        }
        else if (typeName.Equals(SqlDataObjectTypes.Type, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "Types";

          // Uses the first collection the connection supports, in the order Types,
          // UserDefinedTypes, udfs. If none is supported, the ArgumentException ends in the catch
          // below.
          if (SchemaRestrictionUtils.IsSupportedCollection("Types", conn))
          {
            collectionName = "Types";
          }
          else if (SchemaRestrictionUtils.IsSupportedCollection("UserDefinedTypes", conn))
          {
            collectionName = "UserDefinedTypes";
          }
          else if (SchemaRestrictionUtils.IsSupportedCollection("udfs", conn))
          {
            collectionName = "udfs";
          }
          else
          {
            throw new ArgumentException("Not supported collection: " + collectionName);
          }
        }
        else if (typeName.Equals(SqlDataObjectTypes.Column, StringComparison.InvariantCultureIgnoreCase) ||
          typeName.Equals(SqlDataObjectTypes.ViewColumn, StringComparison.InvariantCultureIgnoreCase))
        {

          collectionName = "Columns";

        }
        else if (typeName.Equals("StoredFunction", StringComparison.InvariantCultureIgnoreCase))
        {

          collectionName = "Functions";

        }
        else if (typeName.Equals(SqlDataObjectTypes.StoredProcedure, StringComparison.InvariantCultureIgnoreCase))
        {

          collectionName = "Procedures";
        }
        else if (typeName.Equals(SqlDataObjectTypes.StoredProcedureParameter, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "Arguments";
          // Same fallback order as for types: Arguments first, then ProcedureParameters, otherwise
          // an exception that the catch turns into the empty table.
          if (SchemaRestrictionUtils.IsSupportedCollection("Arguments", conn))
          {
            collectionName = "Arguments";
          }
          else if (SchemaRestrictionUtils.IsSupportedCollection("ProcedureParameters", conn))
          {
            collectionName = "ProcedureParameters";
          }
          else
          {
            throw new ArgumentException("Not supported collection: " + collectionName);
          }

          restrictions = CreateRestrictionArray(collectionName, conn);
          // Element 0 is the owner and element 1 the procedure name. An array with fewer than two
          // elements raises IndexOutOfRangeException, which the outer catch turns into the empty
          // table.
          string s1 = (string)restrictionsObj[0];
          string s2 = (string)restrictionsObj[1];

          // The same two values are written under several restriction names because collections
          // use different names for these positions. RestrictionTable, for example, lists
          // Schema/Package/Procedure for Oracle and Database/Procedure for MySQL.
          restrictions["Owner"] = s1;
          restrictions["ObjectName"] = s2;

          restrictions["Schema"] = s1;
          restrictions["Procedure"] = s2;


          // Owner and Schema were assigned above and keep a null owner. Only Catalog and Database
          // below receive the conn.Database fallback.
          if (s1 == null)
          {
            try
            {
              s1 = conn.Database;
            }
            catch { }
          }

          restrictions["Catalog"] = s1;

          if (string.Compare(conn.Provider, "FirebirdClient", true) != 0)
          {
            restrictions["Name"] = s2;
          }

          restrictions["Database"] = s1;


          restrictions["Routine"] = s2;


          // Oracle splits a package-qualified name: "PKG.PROC" gives Procedure "PROC" and Package
          // "PKG". A plain "PROC" gives Procedure "PROC" and Package null.
          if (string.Compare(conn.Provider, "Oracle", true) == 0)
          {
            restrictions["Procedure"] = GetProcName(s2);
            restrictions["Package"] = GetPackageName(s2);
          }

          restrictions["ProcedureName"] = s2;

        }
        else if (typeName.Equals(SqlDataObjectTypes.Domain, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "Domains";
        }
        else if (typeName.Equals(SqlDataObjectTypes.Sequence, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "Sequences";

          // Firebird lists sequences under the Generators collection instead of Sequences.
          if (string.Compare(conn.Provider, "FirebirdClient", true) == 0)
          {
            collectionName = "Generators";
          }

        }
        else if (typeName.Equals(SqlDataObjectTypes.Index, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "Indexes";
          restrictions = CreateRestrictionArray(collectionName, conn);

          // The table name from element 1 is written under both Table and TableName, covering both
          // naming schemes.
          restrictions["Table"] = (string)restrictionsObj[1];

          restrictions["TableName"] = (string)restrictionsObj[1];
        }
        else if (typeName.Equals(SqlDataObjectTypes.IndexColumn, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "IndexColumns";
          restrictions = CreateRestrictionArray(collectionName, conn);

          restrictions["Table"] = (string)restrictionsObj[1];

          restrictions["TableName"] = (string)restrictionsObj[1];
        }
        else if (typeName.Equals(SqlDataObjectTypes.ForeignKey, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "ForeignKeys";
          // Named foreign-key restrictions are built only for providers that publish a
          // Restrictions collection. Otherwise restrictions stays null and the positional path
          // below is used.
          if (SchemaRestrictionUtils.IsSupportedCollection("Restrictions", conn))
          {
            restrictions = CreateRestrictionArray(collectionName, conn);

            restrictions["Foreign_Key_Owner"] = (string)restrictionsObj[0];
            restrictions["Foreign_Key_Table_Name"] = (string)restrictionsObj[1];
          }
        }
        else if (typeName.Equals(SqlDataObjectTypes.ForeignKeyColumn, StringComparison.InvariantCultureIgnoreCase))
        {

          collectionName = "ForeignKeyColumns";
          if (SchemaRestrictionUtils.IsSupportedCollection("Restrictions", conn))
          {
            restrictions = CreateRestrictionArray(collectionName, conn);

            restrictions["Table_Name"] = (string)restrictionsObj[1];

          }

        }
        else if (typeName.Equals(SqlDataObjectTypes.Synonym, StringComparison.InvariantCultureIgnoreCase))
        {
          collectionName = "Synonyms";
        }
        else
        {
          // This exception is also caught below, so an unsupported type reaches the caller as an
          // empty universal table.
          throw new Exception("Required enumeration is not supported.");
        }

        DataTable table = null;

        // There are two fetch strategies. Providers that publish a Restrictions collection get
        // named restrictions; all others get positional string arrays.
        if (SchemaRestrictionUtils.IsSupportedCollection("Restrictions", conn))
        {
          if (restrictions == null)
          {
            restrictions = new RestrictionArray(collectionName, conn);
          }

          // With two or more elements, element 1 overwrites Table and TableName set above, and for
          // Oracle element 0 becomes Owner. For example, {"HR","EMP"} on Oracle gives Owner HR,
          // Table EMP and TableName EMP.
          if (restrictionsObj.Length > 1)
          {
            if (IsOracle(conn))
            {
              restrictions["Owner"] = (string)restrictionsObj[0];
            }
            restrictions["Table"] = (string)restrictionsObj[1];
            restrictions["TableName"] = (string)restrictionsObj[1];
          }

          table = conn.GetSchema(collectionName, (string[])restrictions);

          // The column renaming also runs on the positional path below, so both paths hand back
          // tables processed by SchemaColumnUtils.RenameColumns.
          table = SchemaColumnUtils.RenameColumns(table, collectionName);

          return new AdoDotNetDataTableReader(table);
        }
        else
        {
          UniConnectionStringBuilder sb = new UniConnectionStringBuilder(conn.ConnectionString);
          string database = null;
          // PostgreSQL passes the caller's restrictions positionally as they are, with no database
          // substituted.
          if (UniUtils.IsPostgreSql(conn))
          {
            table = conn.GetSchema(collectionName, ArrayObj2String(restrictionsObj));
          }
          else
          {
            // The database is the caller's first element when it is set, and otherwise the
            // connection string's database value.
            if (restrictionsObj[0] != null)
            {
              database = (string)restrictionsObj[0];

            }
            else
            {
              database = (string)sb["database"];
            }
            // A provider registered in RestrictionTable that already has a restrictions array
            // built above gets the database as its named Schema restriction.
            if (RestrictionTable.IsSupportedProvider(conn.Provider) &&
              restrictions != null)
            {
              restrictions["Schema"] = database;

              table = conn.GetSchema(collectionName, (string[])restrictions);
            }
            else
            {
              // Otherwise a null first element is replaced in the caller's own array. For example,
              // {null,"EMP"} with database "shop" becomes {"shop","EMP"} before GetSchema.
              if (restrictionsObj.Length > 0 && restrictionsObj[0] == null &&
                database != null && database != string.Empty)
              {
                restrictionsObj[0] = database;
              }

              table = conn.GetSchema(collectionName, ArrayObj2String(restrictionsObj));
            }
          }

          table = SchemaColumnUtils.RenameColumns(table, collectionName);

          return new AdoDotNetDataTableReader(table);
        }
      }
      catch
      {
        // Any exception from the collection choice or GetSchema is swallowed here. The finally
        // still releases the lock.
        return new AdoDotNetDataTableReader(GetUniversalTable());
      }
      finally
      {
        Connection.UnlockProviderObject();
      }
    }


    /// <summary>
    /// Returns the part before the dot only when there is exactly one dot: "PKG.PROC" gives "PKG",
    /// while "PROC" and "A.B.C" give null. Null or empty input also gives null.
    /// </summary>
    private string GetPackageName(string procedureName)
    {
      if (procedureName == null || procedureName == string.Empty)
        return null;

      string aName = procedureName;
      string[] parts = aName.Split(new char[] { '.' });
      if (parts.Length == 2)
        return parts[0];
      else
        return null;
    }

    /// <summary>
    /// Mirrors GetPackageName: "PKG.PROC" gives "PROC", and any other shape is returned unchanged.
    /// Null or empty input gives an empty string.
    /// </summary>
    private string GetProcName(string procedureName)
    {
      if (procedureName == null || procedureName == string.Empty)
        return string.Empty;

      string aName = procedureName;
      string[] parts = aName.Split(new char[] { '.' });
      if (parts.Length == 2)
        return parts[1];
      else
        return procedureName;
    }

    private RestrictionArray CreateRestrictionArray(string collectionName, UniConnection connection)
    {
      return RestrictionTableArray.CreateRestrictionArray(collectionName, connection);
    }

    /// <summary>
    /// Builds a single row. A connection-string value that is missing becomes an empty string.
    /// </summary>
    private DOEN.DataReader GetRootValues(UniConnection conn)
    {
      DataTable table = new DataTable("ProcedureColumns");
      table.Columns.Add("Data Source", typeof(string));
      table.Columns.Add("Schema", typeof(string));
      table.Columns.Add("Database", typeof(string));

      UniConnectionStringBuilder builder = new UniConnectionStringBuilder(conn.ConnectionString);
      DataRow row = table.NewRow();
      string dataSource = builder["data source"] == null ?
        string.Empty : (string)builder["data source"];
      row["Data Source"] = dataSource;
      row["Database"] = builder["database"] == null ?
        string.Empty : (string)builder["database"];
      // For Oracle, both Schema and Database become the upper-cased user id. "database" resolves
      // to the Database column because a DataRow column lookup falls back to a case-insensitive
      // match.
      if (IsOracle(conn))
      {
        object userId = builder["user id"];
        if (userId != null)
        {
          row["Schema"] = userId.ToString().ToUpper();
          row["database"] = userId.ToString().ToUpper();
        }
      }

      table.Rows.Add(row);

      AdoDotNetDataTableReader reader = new AdoDotNetDataTableReader(table);

      return reader;
    }

    /// <summary>
    /// Matches the three provider names without regard to case; any other provider, including null,
    /// gives false.
    /// </summary>
    private bool IsOracle(UniConnection conn)
    {
      string provider = conn.Provider;
      if (string.Compare(provider, "OracleClient", true) == 0 ||
        string.Compare(provider, "Oracle", true) == 0 ||
        string.Compare(provider, "ODP", true) == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Keeps the array length. Null and DBNull entries stay null. Any other element must be a
    /// string, or the cast throws InvalidCastException.
    /// </summary>
    private string[] ArrayObj2String(object[] objs)
    {
      string[] ret = new string[objs.Length];
      for (int i = 0; i < objs.Length; i++)
      {
        if (objs[i] != null && objs[i] != DBNull.Value)
        {
          ret[i] = (string)objs[i];
        }
      }
      return ret;
    }

    private static object GetDefaultValue(string UniTypeName)
    {
      object result = null;
      switch (UniTypeName.ToLower())
      {
        case "varchar":
        case "varcharacter":
        case "char":
        case "test":
        case "char varying":
        case "character":
        case "character varying":
        case "longtext":
        case "mediumtext":
        case "national char":
        case "nchar":
        case "text":
        case "tinytext":
        case "set":
        case "enum":
          result = string.Empty;
          break;

        case "year":
        case "int":
        case "integer":
        case "mediumint":
        case "numeric":
        case "smallint":
        case "tinyint":
        case "long":
        case "bigint":
        case "bit":
        case "decimal":
        case "dec":
        case "real":
        case "double":
        case "double precision":
        case "fixed":
          result = 0;
          break;

        case "date":
        case "timestamp":
        case "time":
          result = DateTime.MinValue;
          break;

        default:
          result = null;
          break;
      }
      return result;
    }

    /// <summary>
    /// Builds a table with a fixed set of columns and no rows. It is the reply EnumerateObjects
    /// gives whenever enumeration fails.
    /// </summary>
    private DataTable GetUniversalTable()
    {
      DataTable table = new DataTable("UniversalTable");
      table.Columns.Add(new DataColumn("Schema", typeof(string)));
      table.Columns.Add(new DataColumn("Database", typeof(string)));
      table.Columns.Add(new DataColumn("TableType", typeof(string)));
      table.Columns.Add(new DataColumn("Name", typeof(string)));
      table.Columns.Add(new DataColumn("TableName", typeof(string)));
      table.Columns.Add(new DataColumn("Position", typeof(int)));
      table.Columns.Add(new DataColumn("TypeName", typeof(string)));
      table.Columns.Add(new DataColumn("Length", typeof(string)));
      table.Columns.Add(new DataColumn("Scale", typeof(string)));
      table.Columns.Add(new DataColumn("DefaultValue", typeof(string)));
      table.Columns.Add(new DataColumn("Nullable", typeof(string)));
      table.Columns.Add(new DataColumn("IndexName", typeof(string)));
      table.Columns.Add(new DataColumn("Comment", typeof(string)));

      table.Columns.Add(new DataColumn("Definer", typeof(string)));
      table.Columns.Add(new DataColumn("DimentionsNumber", typeof(string)));
      table.Columns.Add(new DataColumn("TypeNotNull", typeof(string)));

      table.Columns.Add(new DataColumn("Body", typeof(string)));
      table.Columns.Add(new DataColumn("Direction", typeof(string)));
      table.Columns.Add(new DataColumn("Delimiter", typeof(string)));
      table.Columns.Add(new DataColumn("Routine", typeof(string)));
      table.Columns.Add(new DataColumn("DataType", typeof(string)));

      table.Columns.Add(new DataColumn("ForeignSchema", typeof(string)));
      table.Columns.Add(new DataColumn("ForeignTable", typeof(string)));
      table.Columns.Add(new DataColumn("Column", typeof(string)));
      table.Columns.Add(new DataColumn("IsPrimary", typeof(bool)));
      table.Columns.Add(new DataColumn("IsUnique", typeof(bool)));

      return table;
    }

    private static bool NeedQuote(string name)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      const char quote = '`';
      const char doubleQuote = '\"';

      bool digitOnly = true;
      char ch = '\0';

      string str = name.Trim();

      int length = str.Length;
      const bool needQuote = true;

      if (length > 0)
      {
        if (str[0] != quote || str[length - 1] != quote)
        {
          if (str[0] != doubleQuote || str[length - 1] != doubleQuote)
          {

            for (int i = 0; i < length; i++)
            {
              ch = str[i];
              if (digitOnly && !char.IsDigit(ch))
                digitOnly = false;

              if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '$')
                return needQuote;
            }

            if (digitOnly)
              return needQuote;
          }
        }
      }
      return !needQuote;
    }

    private static string QuoteIfNeed(string name)
    {
      if (NeedQuote(name))
        return "`" + name + "`";
      return name;
    }

    /// <summary>
    /// Member filter for FindMembers that keeps only entries that are MethodInfo.
    /// </summary>
    private static bool Methods(System.Reflection.MemberInfo m, object FilterCriteria)
    {
      System.Reflection.MethodInfo Method = m as System.Reflection.MethodInfo;
      if (Method != null)
        return true;
      else
        return false;
    }

    /// <summary>
    /// Searches public and non-public instance methods of the runtime type and invokes the first
    /// one whose name matches exactly and whose parameter count equals parameters.Length. Null is
    /// returned when nothing is invoked, and also when the invoked method returns null or void.
    /// </summary>
    internal static object CallObjMethod(object instance, string methodName, object[] parameters,
      string firstParamName, Type firstParamType)
    {
      Type aType = instance.GetType();

      System.Reflection.BindingFlags bindingFlags = 
        System.Reflection.BindingFlags.Public | 
        System.Reflection.BindingFlags.Instance | 
        System.Reflection.BindingFlags.NonPublic;

      System.Reflection.MemberInfo[] mi =
        aType.FindMembers(System.Reflection.MemberTypes.Method, 
        bindingFlags, new System.Reflection.MemberFilter(Methods), null);
      foreach (System.Reflection.MemberInfo m in mi)
      {
        if (m.Name == methodName)
        {
          System.Reflection.ParameterInfo[] pi;
          System.Reflection.MethodInfo mth = (System.Reflection.MethodInfo)m;
          pi = mth.GetParameters();
          if (pi.Length == parameters.Length)
          {
            bool bFind = true;

            if (firstParamName != null && string.Compare(pi[0].Name, firstParamName, true) == 0)
            {
              bFind = true;
            }
            try
            {
              // When both a first-parameter name and a type are given, a candidate is invoked only
              // if its first parameter matches the name, ignoring case, and has exactly that type.
              // Non-matching overloads are skipped.
              if (firstParamName != null && firstParamType != null)
              {
                if (string.Compare(pi[0].Name, firstParamName, true) == 0 && pi[0].ParameterType == firstParamType)
                {
                  return mth.Invoke(instance, parameters);
                }
              }
              else
              {
                return mth.Invoke(instance, parameters);
              }
            }
            catch (System.Reflection.TargetInvocationException te)
            {
              // The exception thrown inside the invoked method is rethrown in place of the
              // reflection wrapper.
              if (te.InnerException != null)
                throw te.InnerException;
              throw te;
            }
          }
        }
      }
      return null;
    }

    private static bool Fields(System.Reflection.MemberInfo m, object FilterCriteria)
    {
      System.Reflection.FieldInfo fi = m as System.Reflection.FieldInfo;
      if (fi != null)
        return true;
      else
        return false;
    }

    /// <summary>
    /// Sets the first public or non-public instance field of the runtime type whose name matches
    /// exactly. An unknown name changes nothing and raises no error.
    /// </summary>
    internal static void SetObjField(object instance, string fieldName, object value)
    {

      System.Reflection.BindingFlags bindingFlags = 
        System.Reflection.BindingFlags.Public | 
        System.Reflection.BindingFlags.Instance | 
        System.Reflection.BindingFlags.NonPublic;

      Type aType = instance.GetType();
      System.Reflection.MemberInfo[] mi =
        aType.FindMembers(System.Reflection.MemberTypes.Field, bindingFlags,
            new System.Reflection.MemberFilter(Fields), null);
      foreach (System.Reflection.MemberInfo m in mi)
      {
        if (m.Name == fieldName)
        {
          System.Reflection.FieldInfo fi = (System.Reflection.FieldInfo)m;
          fi.SetValue(instance, value);
          break;
        }
      }
    }
  }
}
