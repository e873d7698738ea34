/*
 * Makes a MySqlConnection usable as a Reporting Services data extension connection. The base
 * wrapper holds a new MySqlConnection, and the user name and password set on the wrapper are
 * passed on to it. Impersonation and integrated security are accepted but ignored.
 */
using Microsoft.ReportingServices.DataExtensions;
using Microsoft.ReportingServices.DataProcessing;
using Microsoft.ReportingServices.Diagnostics;
using JallaRel.MySql;


namespace JallaRel.MySql.ReportingServices
{
  [ExtensionLocalizedName(typeof(MySqlConnectionWrapper), "MySqlProviderLocalizedName")]
  public class MySqlConnectionWrapper : ConnectionWrapper, IDbConnectionExtension
  {
    public MySqlConnectionWrapper() : 
      base((System.Data.IDbConnection) new MySqlConnection())
    {
    }

    public static string MySqlProviderLocalizedName 
    { 
      get 
      {
        return "JallaRel.MySql";
      } 
    }

    public override string LocalizedName
    {
      get
      {
        return MySqlConnectionWrapper.MySqlProviderLocalizedName;
      }
    }

    /// <summary>
    /// The setter throws the value away, so no impersonation is applied.
    /// </summary>
    public string Impersonate
    {
      set
      {
      }
    }

    /// <summary>
    /// Always reports false, and assignments are dropped.
    /// </summary>
    public bool IntegratedSecurity
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    /// <summary>
    /// The cast holds because the constructor passed a MySqlConnection to the base.
    /// </summary>
    public string Password
    {
      set
      {
        ((MySqlConnection) base.UnderlyingConnection).Password = value;
      }
    }

    public string UserName
    {
      set
      {
        ((MySqlConnection) base.UnderlyingConnection).UserId = value;
      }
    }
  }
}
