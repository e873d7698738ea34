using System.Data;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// Helper classe for ADO.NET provider support
/// </summary>
internal class MySqlConnectionStringFormatter : ProviderFormatterBase
{
  /// <summary>
  /// Shared instance, created on the first GetInstance call and reused after that.
  /// </summary>
  private static MySqlConnectionStringFormatter _instance;

  #region ICrud impl
  public static MySqlConnectionStringFormatter GetInstance()
  {
    if (_instance == null)
      _instance = new MySqlConnectionStringFormatter();

    return _instance;
  }
  #endregion   

  #region Constructor

  /// <summary>
  /// Default Constructor
  /// </summary>
  private MySqlConnectionStringFormatter()
  {
    BaseAssemblyName = "MySql.Data";
    BaseTypeName = "MySql.Data.MySqlClient.MySql";
  }

  #endregion

  #region Methods

  /// <summary>
  /// Método que deve ser implementado para converter a connectionString Ado.Net para uma connectionString própria da plataforma. Nesse método é usado timbém a nova ConnectionStringBuilder 
  /// para validar os parametros da Connection String Ado.Net
  /// </summary>
  /// <param name="connectionString">A ClientConnectionString formada pelos parametros encontrados nas tags de Develop</param>
  public override string BuildConnectionString(string connectionString)
  {
    StringBuilder sb = new StringBuilder();
    // Only host, database, user, password and port are carried into the result; any other key in
    // the input is dropped.
    var connStr = new MySqlConnectionStringBuilder(connectionString);

    // Host/Server
    if (!JallaRel.Common.Utils.IsEmpty(connStr.Host))
    {
      sb.Append("Server=");
      sb.Append(connStr.Host);
      sb.Append(";");
    }

    // Database
    if (!JallaRel.Common.Utils.IsEmpty(connStr.Database))
    {
      sb.Append("Database=");
      sb.Append(connStr.Database);
      sb.Append(";");
    }

    // UserName/UserId
    if (!JallaRel.Common.Utils.IsEmpty(connStr.UserId))
    {
      sb.Append("Uid=");
      sb.Append(connStr.UserId);
      sb.Append(";");
    }

    // Password
    if (!JallaRel.Common.Utils.IsEmpty(connStr.Password))
    {
      sb.Append("Password=");
      sb.Append(connStr.Password);
      sb.Append(";");
    }

    // Port
    if (connStr.Port != 3306)
    {
      sb.Append("Port=");
      sb.Append(connStr.Port.ToString());
      sb.Append(";");
    }

    // Each written pair ends in ";", e.g. "Server=h;Database=d;Uid=u;". If no key is set, the
    // result is an empty string.
    return sb.ToString();
  }

  /// <summary>
  /// Método para realização de Call em Stored Procedures para a plataforma MySql.
  /// </summary>
  /// <param name="cmd">IDbDataCommand a ser trabalhado.</param>
  public override string CreateProcCall(IDbCommand cmd)
  {
    StringBuilder sb = new StringBuilder();
    // Builds "CALL name(p1, p2)" from CommandText and the parameter names in collection order.
    // With no parameters the result is "CALL name()".
    sb.Append("CALL ");
    sb.Append(cmd.CommandText);
    sb.Append('(');

    for (int i = 0; i < cmd.Parameters.Count; i++)
    {
      if (i > 0)
        sb.Append(", ");

      sb.Append(((IDbDataParameter)cmd.Parameters[i]).ParameterName);
    }

    sb.Append(')');

    return sb.ToString();
  }

  #endregion
}
