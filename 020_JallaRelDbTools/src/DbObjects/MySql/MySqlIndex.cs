/*
 * Holds a MySQL index of a table and writes its definition, adding the index kind, a USING method
 * and key-prefix lengths for each column. Prefix lengths live in a table keyed by column name;
 * they are copied by CopyTo, compared by IsEquals and written by GetSqlText. FULLTEXT indexes
 * accept only CHAR, VARCHAR and TEXT columns. As with foreign keys, the index loads no columns of
 * its own.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Text;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
  // *******************************************************************
  // Class: MySqlIndex
  // *******************************************************************
  public class MySqlIndex : DbIndex
  {
    public const string FullTextType = "FULLTEXT";
    public const string BTreeType = "BTREE";
    public const string HashType = "HASH";

    /// <summary>
    /// Null or empty means no method is written; FullTextType marks a FULLTEXT index instead of a
    /// USING method.
    /// </summary>
    private string fType = null;
    /// <summary>
    /// Maps column name to key-prefix length; a missing entry reads as 0, meaning no prefix length
    /// is written for that column. Lookups are case-sensitive.
    /// </summary>
    private Hashtable fKeyLengths = new Hashtable();

    public MySqlIndex(string name, MySqlTable table)
      : base(name, table)
    {
    }

    public override object Clone()
    {
      MySqlIndex index = new MySqlIndex(Name, (MySqlTable)OwnerObject);
      CopyTo(index);
      return index;
    }

    /// <summary>
    /// Prefix lengths are copied entry by entry into the cleared table of the target, so the copies
    /// do not share one Hashtable.
    /// </summary>
    public override void CopyTo(DbObject o, DbTable destTable)
    {
      base.CopyTo(o, destTable);
      MySqlIndex index = (MySqlIndex)o;
      index.Type = Type;
      index.fKeyLengths.Clear();
      foreach (object key in fKeyLengths.Keys)
      {
        index.SetKeyLength((string)key, (int)fKeyLengths[key]);
      }
    }

    [ReadOnly(true)]
    public string Type
    {
      get { return fType; }
      set { fType = value; }
    }

    [Browsable(true)]
    public override bool Unique
    {
      get { return base.Unique; }
    }

    public int GetKeyLength(string columnName)
    {
      if (fKeyLengths.ContainsKey(columnName))
        return (int)fKeyLengths[columnName];
      return 0;
    }

    public void SetKeyLength(string columnName, int value)
    {
      fKeyLengths[columnName] = value;
    }

    /// <summary>
    /// Equality needs the same Type and base equality; the base hash is kept so that equal indexes
    /// hash alike.
    /// </summary>
    public override bool Equals(object obj)
    {
      bool result = false;
      if (obj is MySqlIndex)
      {
        MySqlIndex o = (MySqlIndex)obj;
        result = (o.Type == Type) && base.Equals(obj);
      }
      return result;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
    {
      return GetSqlText((MySqlIndex)originalObject, options);
    }

    public override string GetDdlText(IOptionGroup options)
    {
      return GetSqlText(null, options);
    }

    protected override void DoDescribe(bool force)
    {
    }

    /// <summary>
    /// Column order and prefix lengths both matter, so (a, b) and (b, a), or name(10) and name(20),
    /// count as different.
    /// </summary>
    protected override bool IsEquals(object obj)
    {
      MySqlIndex other = (MySqlIndex)obj;
      bool result = base.IsEquals(obj) && other.Type == Type &&
        other.Columns.Count == Columns.Count;
      if (result)
      {
        for (int i = 0; i < Columns.Count; i++)
        {
          string columnName = Columns[i].Name;
          if (columnName != other.Columns[i].Name ||
            GetKeyLength(columnName) != other.GetKeyLength(columnName))
            return false;
        }
      }
      return result;
    }

    /// <summary>
    /// The type name is compared exactly, so MEDIUMTEXT or LONGTEXT columns are refused for a
    /// FULLTEXT index.
    /// </summary>
    public override bool CanContainColumn(DbColumn column)
    {
      if ((Type == FullTextType) && ((string)column.DataType != "CHAR") &&
        ((string)column.DataType != "VARCHAR") && ((string)column.DataType != "TEXT"))
        return false;
      return base.CanContainColumn(column);
    }

    protected override string GetSqlTextByName()
    {
      return string.Empty;
    }

    // The columns come from the owner table's SHOW INDEX rows; the index has no query of its own.
    protected override string GetColumnsSql(SchemaType schemaType, object[] criteria)
    {
      return string.Empty;
    }

    protected override void InternalCreateColumns(IDataReader reader, IList list, IAsyncOperation asyncOperation)
    {
    }

    /// <summary>
    /// Returns empty for an unchanged index of the same name. UNIQUE wins over FULLTEXT, and USING
    /// is added only on servers at 50000 or above. For example, a unique BTREE index idx on name
    /// with prefix 10 gives "UNIQUE INDEX idx USING BTREE (name(10))", with names validated.
    /// </summary>
    private string GetSqlText(MySqlIndex originalObject, IOptionGroup options)
    {
      if ((originalObject != null) && IsEquals(originalObject) &&
        (Name == originalObject.Name))
        return string.Empty;

      StringBuilder result = new StringBuilder(256);
      if (Unique)
        result.Append("UNIQUE ");
      else if (Type == FullTextType)
        result.Append("FULLTEXT ");
      result.Append("INDEX ");
      result.Append(MySqlNameConverter.Instance.Validate(Name));

      if ((ConnectionSupport.ServerVersionNumber >= 50000) && (Type != null) &&
        (Type != string.Empty) && (Type != FullTextType))
      {
        result.Append(" USING " + Type);
      }

      result.Append(" (");
      for (int i = 0; i < Columns.Count; i++)
      {
        if (i > 0)
          result.Append(", ");
        result.Append(MySqlNameConverter.Instance.Validate(this[i]));
        int keyLength = GetKeyLength(this[i]);

        DbColumnType columnType = ((DbColumn)Columns[i]).DataType;
        // Prefix lengths are written only for blob, text, CHAR and VARCHAR columns; a stored
        // length on another type is ignored.
        if (keyLength != 0 && (columnType.IsBlob || columnType.IsString))
        {
          result.Append('(');
          result.Append(keyLength);
          result.Append(')');
        }
      }
      result.Append(')');
      return result.ToString();
    }

    public override void CreateChildren(IList list, IDbCommandWrapper command, bool force,
      SchemaType schemaType, IAsyncOperation asyncOperation)
    {
      base.CreateChildren(list, command, false, schemaType, asyncOperation);
    }

    public override void ClearChildren()
    {
    }
  }
}
