/*
 * Adapts Oracle data-link settings to the OleDb provider. The single instance is created on first
 * read and initialized with the Oracle object factory. BuildConnectionString rewrites a data-link
 * connection string into an OraOLEDB one, and CreateProcCall wraps a command in an anonymous
 * PL/SQL block.
 */
using System.Text;
using System.Data;
using JallaRel.Oracle;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

internal class OracleOleDbProvider : ProviderBase
{
	static OracleOleDbProvider _instance;
	public static new OracleOleDbProvider Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new OracleOleDbProvider();
				_instance.Init(OracleProviderObjectFactory.Instance);
			}
			return _instance;
		}
	}

	private OracleOleDbProvider()
	{
		_providerAssemblyName = "System.Data";

		_providerTypePrefix = "System.Data.OleDb.OleDb";
	}

	public override string BuildConnectionString(string dblinkConnectionString)
	{
		StringBuilder innerCs = new StringBuilder();
		OracleConnectionStringBuilder dsb = new OracleConnectionStringBuilder(dblinkConnectionString);
		// Only Server, UserId and Password are carried over, each only when non-empty, so server
		// "db1" and user "u1" give Provider="OraOLEDB.Oracle.1";Data Source=db1;User ID=u1;.
		innerCs.Append("Provider=\"OraOLEDB.Oracle.1\";");
		if (!Utils.IsEmpty(dsb.Server))
		{
			innerCs.Append("Data Source=");
			innerCs.Append(dsb.Server);
			innerCs.Append(";");
		}
		if (!Utils.IsEmpty(dsb.UserId))
		{
			innerCs.Append("User ID=");
			innerCs.Append(dsb.UserId);
			innerCs.Append(";");
		}
		if (!Utils.IsEmpty(dsb.Password))
		{
			innerCs.Append("Password=");
			innerCs.Append(dsb.Password);
			innerCs.Append(";");
		}
		return innerCs.ToString();
	}

	/// <summary>
	/// Parameter names are emitted as they stand, in collection order, so CommandText "p" with ":a"
	/// and ":b" gives "DECLARE\nBEGIN\np(:a, :b);\nend;".
	/// </summary>
	public override string CreateProcCall(IDbCommand cmd)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("DECLARE\nBEGIN\n");
		sb.Append(cmd.CommandText);
		sb.Append('(');
		for (int i = 0; i < cmd.Parameters.Count; i++)
		{
			if (i > 0)
				sb.Append(", ");
			sb.Append(((IDbDataParameter)cmd.Parameters[i]).ParameterName);
		}
		sb.Append(");\nend;");
		return sb.ToString();
	}
}
