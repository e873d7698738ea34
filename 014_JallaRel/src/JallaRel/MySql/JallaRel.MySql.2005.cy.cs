/*
 * Supplies MySQL-specific pieces for the shared SQL script layer: an integer type-widening step,
 * lexer symbol and keyword tables covering MySQL client commands, and a statement carrying a MySQL
 * classification. The lexer tables are built once by copying the SqlLexem tables and adding MySQL
 * entries. Short command tokens that share the generic command id are later narrowed to a specific
 * id by ResolveCommand.
 */
using System;
using System.Collections;

using JallaRel.Common;

namespace JallaRel.MySql {

internal class MySqlInternalType {
  /// <summary>
  /// Steps a type up one size: TinyInt gives SmallInt, SmallInt gives Int, BigInt gives Decimal,
  /// and any other type is returned unchanged.
  /// </summary>
  public static MySqlType WidenType(MySqlType type, string typeName) {
    switch (type) {
      case MySqlType.TinyInt:
        return MySqlType.SmallInt;

      case MySqlType.SmallInt:
        return MySqlType.Int;

      case MySqlType.Int:
        // An Int stays Int only when typeName is exactly "MEDIUMINT"; the comparison is
        // case-sensitive, so "mediumint" or "INT" gives BigInt.
        if (string.Compare(typeName, "MEDIUMINT") == 0) {
          return MySqlType.Int;
        }
        return MySqlType.BigInt;

      case MySqlType.BigInt:
        return MySqlType.Decimal;
    }
    return type;
  }
}

internal class MySqlScriptLexem {
  // Static fields
   public static Hashtable symbols;
   public static Hashtable keywords;
   public const int StatementDelimiter = 10010;
   public const int Begin = 3001;
   public const int Call = 3002;
   /// <summary>
   /// Client commands use ids 4001 to 4024; MySqlCommandBaseId doubles as the shared id for short
   /// forms, and MySqlCommandMaxId equals Nowarning as the top of the range.
   /// </summary>
   public const int MySqlCommandBaseId = 4001;
   public const int Charset = 4002;
   public const int Clear = 4003;
   public const int Connect = 4004;
   public const int Delimiter = 4005;
   public const int Edit = 4006;
   public const int Ego = 4007;
   public const int Exit = 4008;
   public const int Go = 4009;
   public const int Help = 4010;
   public const int Nopager = 4011;
   public const int Notee = 4012;
   public const int Pager = 4013;
   public const int Print = 4014;
   public const int Prompt = 4015;
   public const int Quit = 4016;
   public const int Rehash = 4017;
   public const int Source = 4018;
   public const int Status = 4019;
   public const int System = 4020;
   public const int Tee = 4021;
   public const int Use = 4022;
   public const int Warnings = 4023;
   public const int Nowarning = 4024;
   public const int MySqlCommandMaxId = 4024;

  // Methods
  public static int ResolveCommand(Token token) {
    // Starting from the token's id means text not listed below, such as backslash-d, keeps the id
    // the symbol table gave it.
    int id = token.Id;
    // Matched by exact text: the backslash-p token, stored as MySqlCommandBaseId, comes back as
    // Print (4014), while backslash-P gives Pager (4013).
    switch (token.Value.ToString()) {
      case "\\C":
        id = Charset;
        break;
      case "\\c":
        id = Clear;
        break;
      case "\\r":
        id = Connect;
        break;
      case "\\t":
        id = Notee;
        break;
      case "\\P":
        id = Pager;
        break;
      case "\\p":
        id = Print;
        break;
      case "\\R":
        id = Prompt;
        break;
      case "\\T":
        id = Tee;
        break;
      case "\\W":
        id = Warnings;
        break;
      case "\\w":
        id = Nowarning;
        break;
    }
    return id;
  }

  // Constructors
  static MySqlScriptLexem() {
    symbols = Utils.CreateHashtable(true);
    foreach (DictionaryEntry current in SqlLexem.symbols) {
      symbols.Add(current.Key, current.Value);
    }
    keywords = Utils.CreateHashtable(true);
    foreach (DictionaryEntry current2 in SqlLexem.keywords) {
      keywords.Add(current2.Key, current2.Value);
    }
    // Hashtable.Add throws ArgumentException on an existing key, so these keys must be absent from
    // the SqlLexem tables; the semicolon uses the indexer instead to replace the generic id.
    symbols.Add("`", 10002);
    symbols.Add("--", 10005);
    symbols.Add("#", 10005);
    symbols.Add("/*!", 10009);
    symbols[";"] = StatementDelimiter;
    // These five short forms share MySqlCommandBaseId and are told apart only by ResolveCommand.
    symbols.Add("\\c", MySqlCommandBaseId);
    symbols.Add("\\p", MySqlCommandBaseId);
    symbols.Add("\\r", MySqlCommandBaseId);
    symbols.Add("\\t", MySqlCommandBaseId);
    symbols.Add("\\w", MySqlCommandBaseId);
    symbols.Add("\\d", Delimiter);
    symbols.Add("\\e", Edit);
    symbols.Add("\\q", Exit);
    symbols.Add("\\g", Go);
    symbols.Add("\\h", Help);
    symbols.Add("\\n", Nopager);
    symbols.Add("\\#", Rehash);
    symbols.Add("\\.", Source);
    symbols.Add("\\s", Status);
    symbols.Add("\\!", System);
    symbols.Add("\\u", Use);
    // Long command names map straight to their ids; BEGIN and CALL get 3001 and 3002, outside the
    // client-command range.
    keywords.Add("BEGIN", Begin);
    keywords.Add("CALL", Call);
    keywords.Add("CHARSET", Charset);
    keywords.Add("CLEAR", Clear);
    keywords.Add("CONNECT", Connect);
    keywords.Add("DELIMITER", Delimiter);
    keywords.Add("EDIT", Edit);
    keywords.Add("EGO", Ego);
    keywords.Add("EXIT", Exit);
    keywords.Add("GO", Go);
    keywords.Add("HELP", Help);
    keywords.Add("NOPAGER", Nopager);
    keywords.Add("NOTEE", Notee);
    keywords.Add("PAGER", Pager);
    keywords.Add("PRINT", Print);
    keywords.Add("PROMPT", Prompt);
    keywords.Add("QUIT", Quit);
    keywords.Add("REHASH", Rehash);
    keywords.Add("SOURCE", Source);
    keywords.Add("STATUS", Status);
    keywords.Add("SYSTEM", System);
    keywords.Add("TEE", Tee);
    keywords.Add("USE", Use);
    keywords.Add("WARNINGS", Warnings);
    keywords.Add("NOWARNING", Nowarning);
  }
}

public class MySqlStatement : JallaRel.Common.SqlStatement {
  // Fields
  private readonly MySqlStatementType statementType;

  // Methods
  public MySqlDataReader ExecuteReader() {
    // The cast throws InvalidCastException if Execute returns another type; a null result passes
    // through as null.
    return (MySqlDataReader)base.Execute();
  }

  // Constructors
  internal MySqlStatement(MySqlScript script, int startLine, int startColumn, int endLine, int endColumn, string text, SqlStatementType sqlStatementType, MySqlStatementType mySqlStatementType)
  : base(script, startLine, startColumn, endLine, endColumn, text, sqlStatementType) {
    // Kept beside the generic type passed to the base and fixed for the statement's lifetime, as
    // the field is readonly.
    this.statementType = mySqlStatementType;
  }

  // Properties
  public MySqlStatementType MySqlStatementType {
    get { return this.statementType; }
  }
}
}
