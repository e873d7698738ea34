/*
 * Base ISQLMetaData implementation whose metadata, property and schema methods return null or do
 * nothing, while schema-create and extended metadata throw NotImplementedException, so subclasses
 * override what they support. Protected helpers split owner-qualified names, quote identifiers
 * with the quote string a subclass supplies through GetQuoteString, and reshape schema tables.
 */
using System;
using System.Data;
using System.Data.Common;
using Borland.Data.Schema;
using Borland.Data.Common;
using JallaRel.MySql;

public class SchemaMetaData : ISQLMetaData
{
  #region Protected methods

  /// <summary>
  /// An empty string turns QuoteIdentifier into a no-op; overrides return the quote character.
  /// </summary>
  protected virtual string GetQuoteString()
  {
    return "";
  }

  protected void SplitQualifiedName(string owner_table_, out string owner_,
    out string table_)
  {
    SplitQualifiedName(owner_table_, out owner_, out table_, false);
  }

  /// <summary>
  /// Only the last two dot-separated parts are used, so "a.b.c" yields owner "b" and table "c". An
  /// unqualified name gets owner "%", which is never quoted.
  /// </summary>
  protected void SplitQualifiedName(string owner_table_, out string owner_,
    out string table_, bool quote_)
  {
    string[] s = owner_table_.Split('.');

    if (s.Length == 1)
    {
      table_ = quote_?QuoteIdentifier(owner_table_):owner_table_;
      owner_ = "%";
    }
    else
    {
      table_ = quote_?QuoteIdentifier(s[s.Length - 1]):s[s.Length - 1];
      owner_ = quote_?QuoteIdentifier(s[s.Length - 2]):s[s.Length - 2];
    }
  }

  /// <summary>
  /// Adds the quote only on a side that lacks it, comparing just the first character of the quote
  /// string; with "`", both "t" and "`t" become "`t`". Null or empty input comes back unchanged.
  /// </summary>
  protected string QuoteIdentifier(string word_)
  {
    if (ArgumentChecker.IsEmpty(word_))
      return word_;

    string quote_char_ = GetQuoteString();

    if (ArgumentChecker.IsEmpty(quote_char_))
      return word_;

    if (word_[0] != quote_char_[0])
      word_ = quote_char_ + word_;

    if (word_[word_.Length - 1] != quote_char_[0])
      word_ = word_ + quote_char_;

    return word_;
  }

  /// <summary>
  /// Rows whose DataType is TimeSpan are reported as string with ColumnSize 255; the table must
  /// already have DataType, ColumnSize and IsKey columns.
  /// </summary>
  protected void NormalizeSchemaTable(DataTable table_)
  {
    for (int i = 0; i < table_.Rows.Count; i++)
    {
      if ((Type)table_.Rows[i]["DataType"] == typeof(TimeSpan))
      {
        // ReadOnly is lifted only for the write and then restored to its prior value.
        bool readOnly0_ = table_.Columns["DataType"].ReadOnly;
        table_.Columns["DataType"].ReadOnly = false;
        table_.Rows[i]["DataType"] = typeof(string);
        table_.Columns["DataType"].ReadOnly = readOnly0_;

        readOnly0_ = table_.Columns["ColumnSize"].ReadOnly;
        table_.Columns["ColumnSize"].ReadOnly = false;
        table_.Rows[i]["ColumnSize"] = 255;
        table_.Columns["ColumnSize"].ReadOnly = readOnly0_;
      }
    }

    table_.Columns["IsKey"].ColumnName = "IsKeyColumn";

    // Commits the edits so the rows are not left marked as modified.
    table_.AcceptChanges();
  }

  #endregion

  #region General

  public virtual void GetProperty(MetaDataProps prop_, out Object value_)
  {
    value_ = null;
  }

  public virtual void SetProperty(MetaDataProps prop_, Object value_)
  {
  }

  #endregion

  #region Metadata methods

  public virtual DataTable GetIndices(
    string table_,
    IndexType index_type_)
  {
    return null;
  }

  public virtual DataTable GetColumns(
    string database_,
    string table_,
    ColumnType column_type_)
  {
    return null;
  }

  public virtual DataTable GetProcedures(
    string procedure_,
    ProcedureType procedure_type_)
  {
    return null;
  }

  public virtual DataTable GetTables(
    string database_,
    TableType table_type_)
  {
    return null;
  }

  public virtual DataTable GetObjectList(ObjectType object_type_)
  {
    return null;
  }

  #endregion

  #region SQL high level methods

  public virtual DataTable GetCommandSchema(string statement_, CommandType statement_type_)
  {
    return null;
  }

  public virtual DataTable GetProcedureParams(string proc_, string param_)
  {
    return null;
  }

  #endregion

  #region Schema DDL/DML helper

  public virtual ISQLSchemaCreate GetSchemaCreate()
  {
    throw new NotImplementedException("SQLMetaData::GetSchemaCreate");
  }
  #endregion

  #region Extended meta data support

  public virtual ISQLExtendedMetaData GetExtendedMetaData()
  {
    throw new NotImplementedException("SQLMetaData::GetExtendedMetaData");
  }

  #endregion

  #region Schema table support

  public virtual DataTable GetSchemaTable(IDataReader reader_, IDbCommand command_, ISQLCursor cursor_)
  {
    return null;
  }

  #endregion
}
