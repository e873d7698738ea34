using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle {
  /// <summary>
  /// The numeric values are explicit, so stored settings that keep the number stay valid. Do not
  /// renumber them.
  /// </summary>
  public enum GenerateComment : int {
    /// <summary>
    /// Always inform objects comments.
    /// </summary>
    Force = 0,
    /// <summary>
    /// Only sets comments for table, table columns, synonyms and index.
    /// </summary>
    Smart = 1,
    /// <summary>
    /// Not generate comments.
    /// </summary>
    Never = 2
  }

  /// <summary>
  /// The numbers are explicit. Keep them fixed if these values are stored or compared as integers.
  /// </summary>
  public enum TableMode {
    /// <summary>
    /// Normal table
    /// </summary>
    NORMAL = 0,
    /// <summary>
    /// Index organized table
    /// </summary>
    IOT = 1,
    /// <summary>
    /// Table organized with clusters
    /// </summary>
    CLUSTERED = 2,
    /// <summary>
    /// Global temporary table (its TEMPORARY column is Y)
    /// </summary>
    Temporary = 3,
    // Names the Oracle editors (018) give the same modes.
    Normal = NORMAL,
    IndexOrganized = IOT,
    External = IOT,
    Clustered = CLUSTERED
  }

  /// <summary>
  /// None is 0, so a default or unset value means the table is not partitioned.
  /// </summary>
  public enum PartitionType {
    /// <summary>
    /// Not partitioned table
    /// </summary>
    None = 0,
    /// <summary>
    /// Range Partitioned Table
    /// Each partition has a VALUES LESS THAN phrase
    /// which defines a non-inclusive upper bound for
    /// the partition
    /// </summary>
    Range = 1,
    /// <summary>
    /// List Partitioned Table
    /// Each partition has a VALUES phrase
    /// which defines a discrete list of values for
    /// the partitioning column that qualify a row
    /// to be included in the partition
    /// </summary>
    List = 2,
    /// <summary>
    /// Hash Partitioned Table
    /// </summary>
    Hash = 3,
    // The name the Oracle editors (018) give it.
    NotPartitioned = None
  }

  /// <summary>
  /// Template marks a subpartition template, which is separate from any real subpartition.
  /// </summary>
  public enum PartitionLevel {
    /// <summary>
    /// Partition level definition
    /// </summary>
    Partition = 0,
    /// <summary>
    /// Subpartition level definition
    /// </summary>
    SubPartition = 1,
    /// <summary>
    /// Subpartition template definition
    /// </summary>
    Template = 2
  }

  #region XmlSchemaDeleteMode

  /// <summary>
  /// Provides delete modes for XML Schemas
  /// </summary>
  public enum XmlSchemaDeleteMode : int
  {
    /// <summary>
    /// No objects were edited or had code generated that refers to the specified XML schema.
    /// Specific objects must be specified.
    /// </summary>
    DELETE_RESTRICT = 1,
    /// <summary>
    /// No objects were edited or had code generated that refers to the specified XML schema.
    /// Specific objects in the list are marked INVALID. If any table objects were created where
    /// one of its columns maps to the specified XML schema, then the table object 
    /// must be dropped before the schema can be deleted.
    /// </summary>
    DELETE_INVALIDATE = 2,
    /// <summary>
    /// Tables or views where there are XMLTypes present which refer to the specified XML schema.
    /// Specific objects are allowed to be dropped.
    /// </summary>
    DELETE_CASCADE = 3,
    /// <summary>
    /// The values start at 1, so 0 is not a valid delete mode.
    /// </summary>
    DELETE_CASCADE_FORCE = 4
  }

  #endregion XmlSchemaDeleteMode

  /// <summary>
  /// Database link types
  /// </summary>
  [FlagsAttribute]
  public enum DbLinkType
  {
    /// <summary>
    /// Use the password of the current database user when you create database link
    /// </summary>
    Current_user = 0x0001,
    /// <summary>
    /// Use the password of every connected user as needed
    /// </summary>
    Connected_user = 0x0002,
    /// <summary>
    /// Use a fixed user name and password when you create database link
    /// </summary>
    Fixed_user = 0x0004,
    // Names the Oracle editors (018) give the same kinds.
    lkCurrent = Current_user,
    lkConnected = Connected_user,
    lkFixed = Fixed_user
  }

  /// <summary>
  /// Created and Modified are settable here, even though the summaries describe them as read-only.
  /// </summary>
  public interface IOracleObject : IDbObject{
    /// <summary>
    /// Gets the Oracle object identifier.
    /// </summary>
    long ObjectId   { get; }
    /// <summary>
    /// Gets the creation time for the Oracle object.
    /// </summary>
    DateTime Created    { get; set; }
    /// <summary>
    /// Gets the last modification time for the Oracle object.
    /// </summary>
    DateTime Modified   { get; set; }
    /// <summary>
    /// Gets or sets the status of the Oracle object.
    /// </summary>
    string Status   { get; set; }
  }

  /// <summary>
  /// Columns holds the partition key columns. It exposes only a getter, so callers change its
  /// contents rather than replacing the list.
  /// </summary>
  public interface IOraclePartitionedObject : IOracleObject
  {
    /// <summary>
    /// List of partition keys columns
    /// </summary>
    IList Columns { get; }

    /// <summary>
    /// Partitioned or not
    /// </summary>
    bool Partitioned { get; set; }
  }

  /// <summary>
  /// Deferrable and Deferred hold keyword strings, not flags. They should match the constants in
  /// CommonConstants.
  /// </summary>
  public interface IOracleConstraint : IDbObject
  {
    /// <summary>
    /// Is enable at the time of constraint creation
    /// </summary>
    bool Enabled { get; set; }
    /// <summary>
    /// Constraint whether can be deferred.
    /// Variable in (NOT DEFERRABLE, DEFERRABLE).
    /// </summary>
    string Deferrable{ get; set; }
    /// <summary>
    /// Constraint whether is check at the end of transaction.
    /// Variable in (IMMEDIATE, DEFERRED)
    /// </summary>
    string Deferred{ get; set; }
    /// <summary>
    /// All rows in the table conform to the constraint.
    /// </summary>
    bool Validated{ get; set; }
    /// <summary>
    /// Name was system generated.
    /// </summary>
    string Generated { get; }
    /// <summary>
    /// The constrain is enforced for newly inserted or updated rows.
    /// </summary>
    bool Bad { get; }
    /// <summary>
    /// Is constraint enforced even when <b>Enabled</b>  = <b>false</b>.
    /// </summary>
    bool Rely { get; set; }
    /// <summary>
    /// This Modified is get-only. IOracleConstraint does not derive from IOracleObject, so this
    /// member is its own and separate.
    /// </summary>
    DateTime Modified { get; }
    string Type { get; }
    /// <summary>
    /// Copy the content of <b>IOracleConstrint</b> to the parameter <b>o</b>. 
    /// </summary>
    /// <param name="o">
    /// Destination parameter.
    /// </param>
    /// <param name="destTable">
    /// Table reference for destination parameter <b>o</b>.
    /// </param>
    void CopyTo(DbObject o, DbTable destTable); 
  }
}
