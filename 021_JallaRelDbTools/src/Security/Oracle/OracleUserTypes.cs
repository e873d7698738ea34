using System.IO;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.Oracle;

namespace JallaRel.DbTools.Security.Oracle {
  /// <summary>
  /// NotIdentified is 0, so a default-valued field means the user is not externally authenticated.
  /// </summary>
  public enum Authentications {
    /// <summary>
    /// The user is not externally authenticated
    /// </summary>
    NotIdentified   = 0,
    /// <summary>
    /// Authenticated by the database
    /// </summary>
    Database        = 1,
    /// <summary>
    /// Authenticated by the operating system or a third-party service
    /// </summary>
    External        = 2,
    /// <summary>
    /// Authenticated by the SSL or Oracle Internet Directory
    /// </summary>
    Global          = 3
  }

  public interface IOraclePrivilegeGroup
  {
    #region Properties
    /// <summary>
    /// Granted roles collection object
    /// </summary>

    PrivilegeCollection RolePrivileges {get;}

    /// <summary>
    /// Authentication mode
    /// </summary>
    Authentications Authentication { get; set;}
    #endregion Properties
  }

  /// <summary>
  /// Unlimited and None carry no number of their own, so a numeric quota is only meaningful
  /// together with Value.
  /// </summary>
  public enum QuotaValue {
    /// <summary>Tablespace quota not present</summary>
    None      = 0,
    /// <summary>Tablespace quota set to UNLIMITED</summary>
    Unlimited = 1,
    /// <summary>Tablespace quota recived its value</summary>
    Value     = 2,
    // Names the Oracle editors (018) give the same values.
    Quota     = Value,
    NoQuota   = None
  }

  /// <summary>
  /// The units step through bytes, then kilobytes (K), then megabytes (M).
  /// </summary>
  public enum QuotaUnits{
    /// <summary>Tablespace value in bytes</summary>
    Bytes  = 0,
    /// <summary>Tablespace value in Kilo Bytes</summary>
    K      = 1,
    /// <summary>Tablespace value in Mega Bytes</summary>
    M      = 2,
    // Names the Oracle editors (018) give the same units.
    KBytes = K,
    MBytes = M
  }
}
