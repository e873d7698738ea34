/*
 * Supplies Oracle-specific pieces to the shared ADO.NET provider base: a single lazily created
 * instance, Oracle parameters, a compacted connection string and a PL/SQL block that calls a
 * stored procedure.
 */
using System.Data;
using System.Text;
using JallaRel.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

class OracleProviderFactory2 : AdoNetProviderBase
{
  private static OracleProviderFactory2 instance;

  public static OracleProviderFactory2 Instance
  {
    get
    {
      if (instance == null)
      {
        instance = new OracleProviderFactory2();
        // ObjectFactory is set right after construction, before this first access returns the
        // instance.
        instance.ObjectFactory = OracleProviderModule.Instance;
      }
      return instance;
    }
  }

  private OracleProviderFactory2()
  {
    AddAssemblyCandidate("Oracle.DataAccess", "Oracle.DataAccess.Client.Oracle");
  }

  protected override IDbDataParameter CreateParameter()
  {
    return new OracleParameter();
  }

  /// <summary>
  /// Rebuilds the string keeping only non-empty text values and numbers that differ from 0, 15, 100
  /// and 1; e.g. Server db1, UserId u1, ConnectionTimeout 30, other numbers at those values and
  /// Pooling on give "Data Source=db1;User ID=u1;Connection Timeout=30;".
  /// </summary>
  public override string ConvertConnectionString(string connectionString)
  {
    StringBuilder result = new StringBuilder();
    OracleConnectionStringBuilder csb = new OracleConnectionStringBuilder(connectionString);

    if (!MiscUtils.IsEmpty(csb.Server))
    {
      result.Append("Data Source=");
      result.Append(csb.Server);
      result.Append(";");
    }
    if (!MiscUtils.IsEmpty(csb.UserId))
    {
      result.Append("User ID=");
      result.Append(csb.UserId);
      result.Append(";");
    }
    if (!MiscUtils.IsEmpty(csb.Password))
    {
      result.Append("Password=");
      result.Append(csb.Password);
      result.Append(";");
    }
    if (csb.ConnectionLifetime != 0)
    {
      result.Append("Connection Lifetime=");
      result.Append(csb.ConnectionLifetime.ToString());
      result.Append(";");
    }
    if (csb.ConnectionTimeout != 15)
    {
      result.Append("Connection Timeout=");
      result.Append(csb.ConnectionTimeout.ToString());
      result.Append(";");
    }
    if (csb.MaxPoolSize != 100)
    {
      result.Append("Max Pool Size=");
      result.Append(csb.MaxPoolSize.ToString());
      result.Append(";");
    }
    if (csb.MinPoolSize != 1)
    {
      result.Append("Min Pool Size=");
      result.Append(csb.MinPoolSize.ToString());
      result.Append(";");
    }
    // Pooling is written only when turned off, so an enabled pool adds nothing.
    if (!csb.Pooling)
      result.Append("Pooling=false;");

    return result.ToString();
  }

  /// <summary>
  /// Wraps the call in an anonymous block with the parameter names as arguments: CommandText P1
  /// with parameters A and B yields "DECLARE\nBEGIN\nP1(A, B);\nend;", and with no parameters the
  /// call becomes "P1();".
  /// </summary>
  public override string CreateProcCall(IDbCommand command)
  {
    StringBuilder result = new StringBuilder();
    result.Append("DECLARE\nBEGIN\n");
    result.Append(command.CommandText);
    result.Append('(');
    for (int index = 0; index < command.Parameters.Count; index++)
    {
      if (index > 0)
        result.Append(", ");
      result.Append(((IDbDataParameter)command.Parameters[index]).ParameterName);
    }
    result.Append(");\nend;");
    return result.ToString();
  }
}
