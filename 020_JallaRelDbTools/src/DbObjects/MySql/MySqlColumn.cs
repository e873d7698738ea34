/*
 * Models one MySQL table or view column: it loads the column from a reader row with Field, Type,
 * Null, Key, Default and Extra, and writes the column back out as a column definition for CREATE
 * or ALTER statements. InitializeFromReader sets the name first, then calls ParseType to fill
 * DataType, precision, scale, length, ENUM or SET values and the UNSIGNED, ZEROFILL and BINARY
 * flags. After that it reads nullability, key, default, auto-increment, collation, charset and
 * comment. GetSqlText reads those same fields back to build the definition text. For tables it
 * also checks the owner table's charset, collation, indexes and column order.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
using System.Windows.Forms;
using JallaRel.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
  // *******************************************************************
  // Class: MySqlColumn
  // *******************************************************************
  public class MySqlColumn : DbColumn
  {
    /// <summary>
    /// Marker stored in DefaultValue when the server reports a DBNull default for a nullable
    /// column; GetSqlText turns it back into the NULL keyword.
    /// </summary>
    public static string DefaultNullText = "NULL";

    // Parameters passed in the create DDL statement
    private bool fIsAutoIncrement;
    private bool fIsBinary;
    private bool fIsPrimary;
    /// <summary>
    /// Raw Key text from the reader, such as "PRI" or "UNI"; IsPrimary and IsUnique are derived
    /// from it but not kept in sync with it afterwards.
    /// </summary>
    private string fKey = string.Empty;
    private bool fIsUnsigned;
    private bool fZeroFill;
    /// <summary>
    /// ENUM or SET members in the order ParseType found them; IsEquals compares them by position,
    /// so reordering counts as a change.
    /// </summary>
    private StringCollection fValues = new StringCollection();

    // Other output info
    private string fCharset = "";
    /// <summary>
    /// Both stay empty when the server reports no collation, or reports the text "null";
    /// AppendCharsetAndCollate then writes nothing.
    /// </summary>
    private string fCollation = "";

    public MySqlColumn(string columnName, DbObject owner)
      : base(columnName, owner)
    {
    }

    /// <summary>
    /// The name starts empty and is filled from the "Field" value by InitializeFromReader.
    /// </summary>
    public MySqlColumn(IDataReader reader, DbObject owner)
      : this(string.Empty, owner)
    {
      InitializeFromReader(reader);
    }

    [Browsable(false)]
    public override bool IsPrimary
    {
      get { return base.IsPrimary; }
    }

    [ReadOnly(true)]
    public override bool IsUnique
    {
      get { return base.IsUnique; }
      // Setting the column to neither unique nor primary also clears AUTO_INCREMENT.
      // InitializeFromReader sets IsPrimary before IsUnique and reads Extra only afterwards, so
      // this reset cannot undo the flag read from Extra.
      set
      {
        base.IsUnique = value;
        if (!IsUnique && !IsPrimary)
          IsAutoIncrement = false;
      }
    }

    [Browsable(false)]
    public StringCollection Values
    {
      get { return fValues; }
    }

    [ReadOnly(true)]
    public bool IsAutoIncrement
    {
      get { return fIsAutoIncrement; }
      set { fIsAutoIncrement = value; }
    }

    [ReadOnly(true)]
    public bool IsBinary
    {
      get { return fIsBinary; }
      set { fIsBinary = value; }
    }

    [Browsable(false)]
    public string Key
    {
      get { return fKey; }
      set { fKey = value; }
    }

    [ReadOnly(true)]
    public bool IsUnsigned
    {
      get { return fIsUnsigned; }
      set { fIsUnsigned = value; }
    }

    [ReadOnly(true)]
    public bool ZeroFill
    {
      get { return fZeroFill; }
      set { fZeroFill = value; }
    }

    [ReadOnly(true)]
    public string Charset
    {
      get { return fCharset; }
      set { fCharset = value; }
    }

    [ReadOnly(true)]
    public string Collation
    {
      get { return fCollation; }
      set { fCollation = value; }
    }

    public override string GetPath(SchemaType schemaType)
    {
      if (OwnerObject.ObjectType == "View")
      {
        bool showDetails = (ServiceManager.Options != null) &&
          (bool)ServiceManager.Options.GetValue("ShowColumnDetails");

        return string.Format("{1}{0}{2}", '\u0001', OwnerObject.GetPath(
          schemaType), showDetails ? GetDetailedColumnInfo(false) : Name);
      }

      return base.GetPath(schemaType);
    }

    public override object Clone()
    {
      MySqlColumn result = new MySqlColumn(Name, OwnerObject);
      CopyTo(result);
      return result;
    }

    /// <summary>
    /// The target's value list is cleared and refilled with the same strings, so the two columns do
    /// not share a StringCollection and editing one leaves the other unchanged.
    /// </summary>
    public override void CopyTo(DbObject o)
    {
      base.CopyTo(o);
      MySqlColumn column = (MySqlColumn)o;
      column.fIsAutoIncrement = fIsAutoIncrement;
      column.fIsBinary = fIsBinary;
      column.IsPrimary = IsPrimary;
      column.fKey = fKey;
      column.fIsUnsigned = fIsUnsigned;
      column.fZeroFill = fZeroFill;
      column.fCharset = fCharset;
      column.fCollation = fCollation;
      column.fValues.Clear();
      foreach (string s in fValues)
      {
        column.fValues.Add(s);
      }
    }

    public override void InitializeFromReader(IDataReader reader)
    {
      // Field, Type, Null, Key, Default, Extra 
      Name = (reader.GetString(reader.GetOrdinal("Field")));
      // ParseType must run before the default handling below, because the quoting rules there
      // depend on the DataType it sets.
      ParseType((string)reader.GetValue(reader.GetOrdinal("Type")));

      string columnValue = reader.GetString(reader.GetOrdinal("Null"));
      Nullable = (columnValue == "YES");

      columnValue = reader.GetString(reader.GetOrdinal("Key"));
      Key = columnValue;
      IsPrimary = (columnValue == "PRI");
      IsUnique = (IsPrimary || columnValue == "UNI");

      // A null default becomes DefaultNullText for nullable columns and the empty string
      // otherwise. Non-null defaults of string, binary, date, time, ENUM, SET, CHAR, YEAR and
      // TIMESTAMP types are single-quoted, except a TIMESTAMP default of CURRENT_TIMESTAMP, which
      // stays bare. For example, CHAR default abc becomes 'abc'.
      object value = reader.GetValue(reader.GetOrdinal("Default"));
      if (Convert.IsDBNull(value))
      {
        if (Nullable)
          DefaultValue = DefaultNullText;
        else
          DefaultValue = string.Empty;
      }
      else if (value != null)
      {
        DefaultValue = value.ToString();
        MySqlColumnType type = (MySqlColumnType)DataType;
        if (type.IsString || type.IsBinary || type.IsDateOrTime || type.IsEnumOrSet ||
          (type.Name == MySqlColumnType.Char) || (type.Name == MySqlColumnType.Year) || (type.IsTimeStamp &&
          DefaultValue != "CURRENT_TIMESTAMP"))
        {
          DefaultValue = "'" + MySqlNameConverter.Instance.DoubleStringQuote(DefaultValue) + "'";
        }
        else if (type.Name == MySqlColumnType.Bit)
        {
          string integer = string.Empty;
          byte[] bytes = System.Text.Encoding.Default.GetBytes(DefaultValue);
          foreach (byte b in bytes)
          {
            integer += GetBytes(b);
          }
          DefaultValue = "b'" + integer.TrimStart('0') + "'";
        }
      }

      columnValue = reader.GetString(reader.GetOrdinal("Extra"));
      // The search ignores case and only ever sets the flag; it never clears a value that is
      // already set.
      if (columnValue.ToUpper().IndexOf("AUTO_INCREMENT") >= 0)
        IsAutoIncrement = true;

      // Get advanced column information
      if (ConnectionSupport.ServerVersionNumber >= 40100)
      {
        fCollation = reader.GetString(reader.GetOrdinal("Collation"));
      }

      if (fCollation != null && fCollation != "" && fCollation.ToLower() != "null")
        fCharset = (string)ConnectionSupport.GetProperty("CharsetByCollation", fCollation);
      else
      {
        fCollation = "";
        fCharset = "";
      }

      // When the server lacks column comments, Comment is null so GetSqlText writes no COMMENT
      // clause.
      if (ConnectionSupport.IsSupported("SupportsColumnComments"))
        Comment = reader.GetString(reader.GetOrdinal("Comment"));
      else
        Comment = null;
    }

    /// <summary>
    /// The original must be a MySqlColumn; the result is empty when nothing but unchanged values
    /// would be written.
    /// </summary>
    public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
    {
      return GetSqlText((MySqlColumn)originalObject, options);
    }

    public override string GetDdlText(IOptionGroup options)
    {
      return GetSqlText(null, options);
    }

    /// <summary>
    /// The type comes from GetTypeString, and the name and NOT NULL are added unless only the type
    /// is wanted. NOT NULL is left out for primary columns on servers at 40013 or above. For
    /// example, a non-nullable, non-primary INT column id with precision 11 gives "id INT(11) NOT
    /// NULL".
    /// </summary>
    public override string GetDetailedColumnInfo(bool dataTypeOnly)
    {
      string result = GetTypeString(DataType, Length, Precision, Scale);
      if (!dataTypeOnly)
      {
        result = string.Format("{0} {1}", Name, result);
        if (!Nullable)
        {
          if (ConnectionSupport.ServerVersionNumber < 40013 || !IsPrimary)
            result += " NOT NULL";
        }
      }
      return result;
    }

    // Data Type or Precision, Scale Type
    protected override string GetTypeString(DbColumnType columnType, int length, int precision, int scale)
    {
      MySqlColumnType type = (MySqlColumnType)columnType;
      string result = (string)type;
      if (type.IsInteger && (precision > 0))
        result = result + "(" + Precision + ")";
      else if (type.IsFloat && (precision != 0 || scale != 0))
        result = result + string.Format("({0}, {1})", precision, scale);
      else if (type.IsString)
        result = result + "(" + Length + ")";
      else if ((string)type == MySqlColumnType.TimeStamp || (string)type == MySqlColumnType.Year ||
        type.IsBinary)
      {
        result = result + "(" + Length + ")";
      }
      return result;
    }

    /// <summary>
    /// The key and the name are not compared here; GetSqlText checks the name on its own. ENUM and
    /// SET values must match one for one in the same order.
    /// </summary>
    protected override bool IsEquals(object obj)
    {
      MySqlColumn other = (MySqlColumn)obj;
      bool result = base.IsEquals(obj) && other.fIsAutoIncrement == fIsAutoIncrement &&
        other.fIsBinary == fIsBinary && other.fIsUnsigned == fIsUnsigned &&
        other.fZeroFill == fZeroFill && other.fValues.Count == fValues.Count &&
        other.fCharset == fCharset && other.fCollation == fCollation;
      if (result)
      {
        for (int i = 0; i < fValues.Count; i++)
        {
          if ((other.fValues[i] != fValues[i]))
            return false;
        }
      }
      return result;
    }

    protected override Type GetDbColumnType()
    {
      return typeof(MySqlColumnType);
    }

    /// <summary>
    /// Builds eight characters from the most significant bit down: the mask i runs 128, 64, ..., 1,
    /// so 5 gives "00000101".
    /// </summary>
    private string GetBytes(byte aByte)
    {
      string result = string.Empty;
      for (int i = 128; i > 0; i >>= 1)
        result += (aByte & i) == i ? "1" : "0";

      return result;
    }

    /// <summary>
    /// Tokenises a type string from the server. The first token, upper-cased, is the type name. For
    /// numeric types, "(p)" or "(p,s)" fills Precision and Scale; the token after the precision is
    /// taken as the separator when it is not ")". ENUM and SET read value and separator pairs until
    /// ")". Other types read "(n)" as Length. Any remaining keywords set UNSIGNED, ZEROFILL or
    /// BINARY. For example, "decimal(10,2) unsigned" gives DECIMAL, 10, 2 and IsUnsigned.
    /// </summary>
    private void ParseType(string aColumnType)
    {
      Lexer lexer = new Lexer(aColumnType, SqlLexem.Symbols, JallaRel.DbTools.MySql.MySqlLexem.keywords,
        LexerBehavior.Defaults | LexerBehavior.CaseInsensitive | LexerBehavior.StringsSingleQuoted |
        LexerBehavior.Comments);

      Token token = lexer.GetNextToken();
      DataType = (MySqlColumnType)token.ToString().ToUpper();

      token = lexer.GetNextToken();
      if (token.Type != TokenType.EndOfStream)
      {
        if (token.Id == (int)LexFlowDelimitersConstants.fdlOPAREN)
        {
          if (DataType.IsNumeric)
          {
            Precision = Convert.ToInt32(lexer.GetNextToken().Value);
            token = lexer.GetNextToken();

            if (token.Id != (int)LexFlowDelimitersConstants.fdlCPAREN)
            {
              Scale = Convert.ToInt32(lexer.GetNextToken().Value);
              token = lexer.GetNextToken();
            }
          }
          else if (((MySqlColumnType)DataType).IsEnumOrSet)
          {
            while (token.Id != (int)LexFlowDelimitersConstants.fdlCPAREN)
            {
              token = lexer.GetNextToken();
              Values.Add(token.ToString());
              token = lexer.GetNextToken();
            }
          }
          else
          {
            Length = Convert.ToInt32(lexer.GetNextToken().Value);
            token = lexer.GetNextToken();
          }
        }

        while (token.Type != TokenType.EndOfStream)
        {
          if (token.Type == TokenType.Keyword)
          {
            if (token.Value.ToString() == "UNSIGNED")
              IsUnsigned = true;
            else if (token.Value.ToString() == "ZEROFILL")
              ZeroFill = true;
            else if (token.Value.ToString() == "BINARY")
              IsBinary = true;
          }

          token = lexer.GetNextToken();
        }
      }
    }

    /// <summary>
    /// Returns empty when an original is given that is equal and has the same name. Otherwise it
    /// writes name, type, charset and collation or the value list, numeric flags, NOT NULL,
    /// AUTO_INCREMENT, UNIQUE, DEFAULT and COMMENT, in that order.
    /// </summary>
    private string GetSqlText(MySqlColumn originalObject, IOptionGroup options)
    {
      if ((originalObject != null) && IsEquals(originalObject) && (Name == originalObject.Name))
        return string.Empty;

      StringBuilder result = new StringBuilder(256);

      MySqlColumnType columnType = (MySqlColumnType)DataType;
      result.Append(MySqlNameConverter.Instance.Validate(Name));
      result.Append(" ");
      result.Append(GetTypeString(columnType, Length, Precision, Scale));

      if (columnType.IsString)
      {
        AppendCharsetAndCollate(result);
        if (fIsBinary)
          result.Append(" BINARY");
      }
      else if (columnType.IsText)
      {
        AppendCharsetAndCollate(result);
      }
      else if (columnType.IsEnumOrSet)
      {
        result.Append('(');
        for (int j = 0; j < fValues.Count; j++)
        {
          if (j > 0)
            result.Append(',');

          result.Append("'" + MySqlNameConverter.Instance.DoubleStringQuote(
            fValues[j]) + "'");
        }
        result.Append(')');
        AppendCharsetAndCollate(result);
      }

      // ZEROFILL only works on INTEGER or FLOAT. 
      // BIT is an exception
      if (columnType.IsNumeric && ((string)columnType != MySqlColumnType.Bit))
      {
        if (fIsUnsigned)
          result.Append(" UNSIGNED");
        if (fZeroFill)
          result.Append(" ZEROFILL");
      }

      if (!Nullable)
      {
        if (ConnectionSupport.ServerVersionNumber < 40013 || !IsPrimary)
          result.Append(" NOT NULL");
      }

      if (fIsAutoIncrement)
        result.Append(" AUTO_INCREMENT");

      // The owner must be a MySqlTable here. The inline UNIQUE is written only when no unique
      // index of the table already contains this column, so the constraint is declared once.
      if (IsUnique && !IsPrimary)
      {
        bool uniqueExists = true;
        foreach (MySqlIndex index in ((MySqlTable)OwnerObject).Indexes)
          if (index.Unique && index.ContainsColumn(Name))
          {
            uniqueExists = false;
            break;
          }
        if (uniqueExists)
          result.Append(" UNIQUE");
      }

      if (!MiscUtils.IsEmpty(DefaultValue))
      {
        string defaultValue = DefaultValue;
        if (defaultValue == DefaultNullText)
          defaultValue = "NULL";
        else if (defaultValue == string.Empty)
        {
          // An empty stored default picks a fallback: NULL for nullable non-TIMESTAMP columns, and
          // nothing for CHAR, VARCHAR and SET. DATE, TIME and DATETIME get "0". FLOAT types and
          // integers that are not auto-increment get "0"; auto-increment integers get nothing.
          if (Nullable && !columnType.IsTimeStamp)
            defaultValue = "NULL";
          else if (columnType.IsTimeStamp)
          {
            // Only the first TIMESTAMP column gets this default
            bool currentTimeStamp = false;
            // Only when the whole table is being created does the first TIMESTAMP column in the
            // table's column order get CURRENT_TIMESTAMP; in an ALTER, every TIMESTAMP column gets
            // "0".
            if (originalObject == null)
            {
              MySqlTable aTable = (MySqlTable)OwnerObject;
              foreach (MySqlColumn aColumn in aTable.Columns)
              {
                if (((MySqlColumnType)aColumn.DataType).IsTimeStamp)
                {
                  currentTimeStamp = (aColumn == this);
                  break;
                }
              }
            }

            defaultValue = (currentTimeStamp) ? "CURRENT_TIMESTAMP" : "0";
          }
          else if (columnType.IsString || columnType.Name == MySqlColumnType.Set)
            defaultValue = string.Empty;
          else if (columnType.IsDateOrTime)
            defaultValue = "0";
          else if (columnType.IsNumeric)
          {
            if (columnType.IsFloat || (columnType.IsInteger && !IsAutoIncrement))
              defaultValue = "0";
          }
        }

        if (defaultValue != string.Empty)
        {
          result.Append(" DEFAULT ");
          result.Append(defaultValue);
        }
      }

      if (!string.IsNullOrEmpty(Comment))
        result.AppendFormat(" COMMENT '{0}'", MySqlNameConverter.Instance.DoubleStringQuote(Comment));

      return result.ToString();
    }

    /// <summary>
    /// Writes nothing when both charset and collation match the owner table's, which must be a
    /// MySqlTable. A binary column or an empty charset also suppresses the clause, and an empty or
    /// BINARY collation drops only the COLLATE part.
    /// </summary>
    private void AppendCharsetAndCollate(StringBuilder text)
    {
      if ((Charset != ((MySqlTable)(OwnerObject)).Charset) || (Collation != ((MySqlTable)(OwnerObject)).Collation))
      {
        if ((Charset != null) && (Charset != "") && !fIsBinary)
        {
          text.Append(" CHARACTER SET ");
          text.Append(Charset);
          if ((Collation != null) && (Collation != "") && (fCollation.ToUpper() != "BINARY"))
          {
            text.Append(" COLLATE ");
            text.Append(Collation);
          }
        }
      }
    }
  }
}
