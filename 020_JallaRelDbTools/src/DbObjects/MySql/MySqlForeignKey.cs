/*
 * Holds a MySQL foreign key of a table and writes its CONSTRAINT clause and its DROP statement.
 * Both rules start as NO ACTION, and GetDdlText writes an ON DELETE or ON UPDATE part only for
 * other values. Columns are not loaded by the key itself: the column query, column reader,
 * describe and child clearing do nothing, and CreateChildren always passes force as false.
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
  // Class: MySqlForeignKey
  // *******************************************************************
  public class MySqlForeignKey : DbForeignKey
  {
    /// <summary>
    /// NO ACTION is the value GetDdlText treats as the default and leaves out of the clause.
    /// </summary>
    public MySqlForeignKey(string name, MySqlTable table) : base(name, table)
    {
      DeleteRule = "NO ACTION";
      UpdateRule = "NO ACTION";
    }

    [Browsable(true)]
    public override string UpdateRule
    { 
      get { return base.UpdateRule; }
      set { base.UpdateRule = value; }
    }

    /// <summary>
    /// The referenced owner and table are each validated with quoting and joined by a dot, for
    /// example owner.table.
    /// </summary>
    public string FullReferenceName
    {
      get
      {
        return MySqlNameConverter.Instance.Validate(ReferenceOwner,
          ValidateOptions.LeaveSeparatorAsIs | ValidateOptions.QuoteString) +
          "." + MySqlNameConverter.Instance.Validate(ReferencedTable,
            ValidateOptions.LeaveSeparatorAsIs | ValidateOptions.QuoteString);
      }
    }

    public override object Clone()
    {
      MySqlForeignKey result = new MySqlForeignKey(Name, (MySqlTable)OwnerObject);
      CopyTo(result);
      return result;
    }

    /// <summary>
    /// Only another MySqlForeignKey can be equal; the base hash is kept so equal keys hash alike.
    /// </summary>
    public override bool Equals(object obj)
    {
      bool result = false;
      if (obj is MySqlForeignKey)
        result = base.Equals(obj);
      return result;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    protected override void DoDescribe(bool force)
    {
    }

    /// <summary>
    /// Builds "CONSTRAINT name FOREIGN KEY (a, b)", then a line break and "REFERENCES
    /// owner.table(x, y)", plus any rules that are not NO ACTION. The clause has no ALTER TABLE
    /// prefix and no semicolon, unlike GetDropText.
    /// </summary>
    public override string GetDdlText(IOptionGroup options)
    {
      StringBuilder sql = new StringBuilder();
      MySqlNameConverter nameConverter = MySqlNameConverter.Instance;
      
      sql.Append("CONSTRAINT " + nameConverter.Validate(Name));
      sql.Append(" FOREIGN KEY (");
      for (int i = 0; i < Columns.Count; i++)
      {
        if (i > 0)
          sql.Append(", ");
        sql.Append(nameConverter.Validate(Columns[i].Name));
      }
      sql.Append(")");

      sql.Append("\r\n    REFERENCES ");
      sql.Append(FullReferenceName);
      sql.Append("(");
      for (int i = 0; i < refColumns.Count; i++)
      {
        if (i > 0)
          sql.Append(", ");
        sql.Append(nameConverter.Validate((string)RefColumns[i]));
      }
      sql.Append(")");

      if (DeleteRule != "NO ACTION")
        sql.Append(" ON DELETE " + DeleteRule);

      if (UpdateRule != "NO ACTION")
        sql.Append(" ON UPDATE " + UpdateRule);
        
      return sql.ToString();
    }

    public override string GetDropText(IOptionGroup options)
    {
      return "ALTER TABLE " + OwnerObject.FullName + " DROP FOREIGN KEY " + 
        MySqlNameConverter.Instance.Validate(Name) + ";";
    }

    /// <summary>
    /// Any difference, including a changed rule, yields the full clause again; equal keys defer to
    /// the base text.
    /// </summary>
    public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
    {
      if (!Equals(originalObject))
        return GetDdlText(options);
      else
        return base.GetAlterText(originalObject, options);
    }

    protected override string GetSqlTextByName()
    {
      return string.Empty;
    }

    // The columns come from the owner table's SHOW CREATE TABLE text; the index has no query of its own.
    protected override string GetColumnsSql(SchemaType schemaType, object[] criteria)
    {
      return string.Empty;
    }

    protected override void InternalCreateColumns(IDataReader reader, IList list, IAsyncOperation asyncOperation)
    {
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
