using System;
using System.Collections;

/// <summary>
/// The MySQL dialect tables the parsers and the identifier quoting share: the reserved words
/// (upper case) and the tokenizer's keyword and symbol tables.
/// </summary>
internal static class DialectSettings
{
  public static readonly Hashtable ReservedWords = new Hashtable();
  public static readonly Hashtable Keywords = TokenizerTables.Keywords;
  public static readonly Hashtable Symbols = TokenizerTables.Symbols;
  public static readonly Hashtable Delimiters = TokenizerTables.Symbols;

  /// <summary>
  /// The script reader's keywords: those that open a routine body (after which ';' no longer
  /// ends the statement) and the END that pairs with them.
  /// </summary>
  public static readonly Hashtable acz = new Hashtable(StringComparer.OrdinalIgnoreCase);

  /// <summary>The script reader's symbols: ';' ends a statement, '/' on its own line ends a block.</summary>
  public static readonly Hashtable ada = new Hashtable();

  static DialectSettings()
  {
    string words = "ACCESSIBLE ADD ALL ALTER ANALYZE AND AS ASC ASENSITIVE BEFORE BETWEEN BIGINT BINARY BLOB BOTH BY CALL " +
      "CASCADE CASE CHANGE CHAR CHARACTER CHECK COLLATE COLUMN CONDITION CONSTRAINT CONTINUE CONVERT CREATE CROSS " +
      "CURRENT_DATE CURRENT_TIME CURRENT_TIMESTAMP CURRENT_USER CURSOR DATABASE DATABASES DAY_HOUR DAY_MICROSECOND " +
      "DAY_MINUTE DAY_SECOND DEC DECIMAL DECLARE DEFAULT DELAYED DELETE DESC DESCRIBE DETERMINISTIC DISTINCT " +
      "DISTINCTROW DIV DOUBLE DROP DUAL EACH ELSE ELSEIF ENCLOSED ESCAPED EXISTS EXIT EXPLAIN FALSE FETCH FLOAT FLOAT4 " +
      "FLOAT8 FOR FORCE FOREIGN FROM FULLTEXT GRANT GROUP HAVING HIGH_PRIORITY HOUR_MICROSECOND HOUR_MINUTE HOUR_SECOND " +
      "IF IGNORE IN INDEX INFILE INNER INOUT INSENSITIVE INSERT INT INT1 INT2 INT3 INT4 INT8 INTEGER INTERVAL INTO IS " +
      "ITERATE JOIN KEY KEYS KILL LEADING LEAVE LEFT LIKE LIMIT LINEAR LINES LOAD LOCALTIME LOCALTIMESTAMP LOCK LONG " +
      "LONGBLOB LONGTEXT LOOP LOW_PRIORITY MATCH MEDIUMBLOB MEDIUMINT MEDIUMTEXT MIDDLEINT MINUTE_MICROSECOND " +
      "MINUTE_SECOND MOD MODIFIES NATURAL NOT NO_WRITE_TO_BINLOG NULL NUMERIC ON OPTIMIZE OPTION OPTIONALLY OR ORDER " +
      "OUT OUTER OUTFILE PRECISION PRIMARY PROCEDURE PURGE RANGE READ READS READ_WRITE REAL REFERENCES REGEXP RELEASE " +
      "RENAME REPEAT REPLACE REQUIRE RESTRICT RETURN REVOKE RIGHT RLIKE SCHEMA SCHEMAS SECOND_MICROSECOND SELECT " +
      "SENSITIVE SEPARATOR SET SHOW SMALLINT SPATIAL SPECIFIC SQL SQLEXCEPTION SQLSTATE SQLWARNING SQL_BIG_RESULT " +
      "SQL_CALC_FOUND_ROWS SQL_SMALL_RESULT SSL STARTING STRAIGHT_JOIN TABLE TERMINATED THEN TINYBLOB TINYINT TINYTEXT " +
      "TO TRAILING TRIGGER TRUE UNDO UNION UNIQUE UNLOCK UNSIGNED UPDATE USAGE USE USING UTC_DATE UTC_TIME " +
      "UTC_TIMESTAMP VALUES VARBINARY VARCHAR VARCHARACTER VARYING WHEN WHERE WHILE WITH WRITE XOR YEAR_MONTH ZEROFILL";
    foreach (string word in words.Split(' '))
      ReservedWords[word] = word;
    acz.Add("BEGIN", 3001);
    acz.Add("DECLARE", 3002);
    acz.Add("CREATE", 3003);
    acz.Add("PROCEDURE", 3004);
    acz.Add("OR", 3005);
    acz.Add("REPLACE", 3006);
    ada.Add(";", 1009);
    ada.Add("/", 1006);
    ada.Add("(", 1008);
    ada.Add(")", 1007);
  }
}
