using System.Data;
using System.Data.OleDb;
using System.Text;
using JallaRel.MySql;
using JallaRel.DbTools.MySql;

internal class OleDbConnectionStringFormatter : ProviderFormatterBase
{
  private static OleDbConnectionStringFormatter _instance;

  #region ICrud impl
  public static OleDbConnectionStringFormatter GetInstance()
  {
    if (_instance == null)
    {
      _instance = new OleDbConnectionStringFormatter();

      // Registro do Factory para plataforma MySql.
      _instance.a(MySqlProviderModule.Instance);
    }

    return _instance;
  }
  #endregion

  #region Constructor

  /// <summary>
  /// Default Constructor
  /// </summary>
  private OleDbConnectionStringFormatter()
  {
    BaseAssemblyName = "System.Data";
    BaseTypeName = "System.Data.OleDb.OleDb";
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
    var connStr = new MySqlConnectionStringBuilder(connectionString);

    //String de conexão OLEDB para MySql.
    sb.Append("Provider=MySQLProv;");

    // The client settings are nested inside one quoted Data Source value, so their inner
    // semicolons stay part of that value. Example: Provider=MySQLProv;Data
    // Source="Server=h;Db=d;Uid=u;"
    sb.Append("Data Source=\"");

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
      // This format uses "Db=" where the native format uses "Database=".
      sb.Append("Db=");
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
    
    // Closes the quote opened before the first key, even when no key was written.
    sb.Append("\"");
    return sb.ToString();
  }

  /// <summary>
  /// Método para realização de Call em Stored Procedures para a plataforma MySql.
  /// </summary>
  /// <param name="cmd">IDbDataCommand a ser trabalhado.</param>
  public override string CreateProcCall(IDbCommand cmd)
  {
    StringBuilder sb = new StringBuilder();
    sb.Append("CALL ");
    sb.Append(cmd.CommandText);
    // OLE DB binds parameters by position, so each one is written as a "?" placeholder.
    sb.Append('(');

    for (int i = 0; i < cmd.Parameters.Count; i++)
    {
      if (i > 0)
        sb.Append(", ");

      sb.Append('?');
    }

    sb.Append(')');

    return sb.ToString();
  }

  #endregion
}
