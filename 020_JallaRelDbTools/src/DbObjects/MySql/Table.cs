/*
 * Groups the MySQL storage engine names and row format names as upper-case string constants;
 * neither class holds state or logic.
 */
using System;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
  /// <summary>
  /// Engine names as upper-case text, including the different spellings given for the Berkeley DB
  /// engine.
  /// </summary>
  public class MySqlTableType
  {
    public const string Bdb = "BDB";
    public const string Berkley_Db = "BERKLEY_DB";
    public const string BerkleyDb = "BERKLEYDB";
    public const string Heap = "HEAP";
    public const string Isam = "ISAM";
    public const string InnoDb = "INNODB";
    public const string Memory = "MEMORY";
    public const string Merge = "MERGE";
    public const string MrgMyIsam = "MRG_MYISAM";
    public const string MyIsam = "MYISAM";
    public const string Csv = "CSV";
    public const string Archive = "ARCHIVE";
    public const string Example = "EXAMPLE";
    public const string Federated = "FEDERATED";
    public const string BlackHole = "BLACKHOLE";
  }

  /// <summary>
  /// Row format names for a table, also in upper case.
  /// </summary>
  public class MySqlRowFormat
  {
    public const string Compact = "COMPACT";
    public const string Dynamic = "DYNAMIC";
    public const string Fixed = "FIXED";
    public const string Compressed = "COMPRESSED";
    public const string Redundant = "REDUNDANT";
  }
}
