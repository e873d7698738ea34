/*
 * Adapts the shared database-tools service base to MySQL. A lazily created shared instance is
 * exposed, and the provider id is the COM GUID of the MySQL provider module. Commands that are
 * CommandWrapper instances get MySqlParameter objects, while other commands and parameter types
 * fall back to the base class.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using JallaRel.MySql;

namespace JallaRel.DbTools.MySql {
  [ComVisible(true), Guid("DD06A3A9-B493-4a68-AB0E-038B90BFD080")]
  public class MySqlDbToolsService : DbToolsServiceBase {
    private static MySqlDbToolsService instance;

    #region Singleton
    /// <summary>
    /// Lazily created shared instance.
    /// </summary>
    public static MySqlDbToolsService Instance {
      get {
        if (instance == null) {
          instance = new MySqlDbToolsService();
        }

        // Return singleton instance.
        return instance;
      }
    }
    #endregion

    #region Constructor
    public MySqlDbToolsService()
      : base() {
      FrameworkIdFixed = new Guid("AA5E492F-FF34-4f23-80DC-672C0180A5E6");
    }

    #endregion

    #region Protected methods
    
    protected override Guid ProviderId {
      get {
        return typeof(MySqlProviderModule).GUID;
      }
    }

    /// <summary>
    /// The int type is cast straight to MySqlType, so callers must pass a MySqlType value. No range
    /// check is made before the cast.
    /// </summary>
    protected override void AddParameter(IDbCommand command, string name, int type, ParameterDirection direction, object value) {
      var cmd = command as CommandWrapper;

      if (cmd != null) {
        MySqlParameter parameter = cmd.CreateParameter();
        parameter.ParameterName = name;
        parameter.MySqlType = (MySqlType)type;
        parameter.Direction = direction;
        parameter.Value = value;

        cmd.Parameters.Add(parameter);
      } else
        base.AddParameter(command, name, type, direction, value);
    }

    /// <summary>
    /// Only a MySqlParameter has its Size read directly; any other parameter is sized by the base
    /// class.
    /// </summary>
    protected override int GetParameterSize(IDbDataParameter parameter) {
      if (parameter is MySqlParameter)
        return parameter.Size;
      else
        return base.GetParameterSize(parameter);
    }
    #endregion
  }
}
