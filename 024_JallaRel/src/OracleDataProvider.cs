/*
 * A single lazily created provider names the Oracle client assembly and connection class. It
 * rebuilds connection strings with only their non-default settings and wraps a procedure command
 * in an anonymous PL/SQL block.
 */
using System.Data;
using System.Text;
using JallaRel.Common;
using JallaRel.DbTools.Oracle;
using JallaRel.Oracle;

internal partial class OracleDataProvider : ProviderBase
{
	/// <summary>
	/// The first access creates the instance and attaches the object factory before returning it,
	/// and every later access returns that same object.
	/// </summary>
	public static OracleDataProvider Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new OracleDataProvider();
				mInstance.ObjectFactoryInstance = OracleProviderObjectFactory.Instance;
			}

			return mInstance;
		}
	}

	private OracleDataProvider()
	{
		providerAssemblyName = "Oracle.DataAccess";
		providerConnectionClassName = "Oracle.DataAccess.Client.Oracle";
	}

	/// <summary>
	/// A key is written only when it is set or differs from the default checked here: lifetime 0,
	/// timeout 15, max pool 100, min pool 1, pooling on. For example, server ORCL, user app and
	/// timeout 30 give "Data Source=ORCL;User ID=app;Connection Timeout=30;".
	/// </summary>
	public override string BuildConnectionString(string connectionString)
	{
		StringBuilder builder = new StringBuilder();
		OracleConnectionStringBuilder conBuilder = new OracleConnectionStringBuilder(connectionString);

		if (!Utils.IsEmpty(conBuilder.Server))
		{
			builder.Append("Data Source=");
			builder.Append(conBuilder.Server);
			builder.Append(';');
		}

		if (!Utils.IsEmpty(conBuilder.UserId))
		{
			builder.Append("User ID=");
			builder.Append(conBuilder.UserId);
			builder.Append(';');
		}

		if (!Utils.IsEmpty(conBuilder.Password))
		{
			builder.Append("Password=");
			builder.Append(conBuilder.Password);
			builder.Append(';');
		}

		if (conBuilder.ConnectionLifetime != 0)
		{
			builder.Append("Connection Lifetime=");
			builder.Append(conBuilder.ConnectionLifetime.ToString());
			builder.Append(';');
		}

		if (conBuilder.ConnectionTimeout != 15)
		{
			builder.Append("Connection Timeout=");
			builder.Append(conBuilder.ConnectionTimeout.ToString());
			builder.Append(';');
		}

		if (conBuilder.MaxPoolSize != 100)
		{
			builder.Append("Max Pool Size=");
			builder.Append(conBuilder.MaxPoolSize.ToString());
			builder.Append(';');
		}

		if (conBuilder.MinPoolSize != 1)
		{
			builder.Append("Min Pool Size=");
			builder.Append(conBuilder.MinPoolSize.ToString());
			builder.Append(';');
		}

		if (!conBuilder.Pooling)
		{
			builder.Append("Pooling=false;");
		}

		return builder.ToString();
	}

	/// <summary>
	/// Parameter names are inserted verbatim in collection order. For example, text P with :a and
	/// :b yields "DECLARE\nBEGIN\nP(:a, :b);\nend;".
	/// </summary>
	public override string CreateProcCall(IDbCommand command)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("DECLARE\nBEGIN\n");
		sb.Append(command.CommandText);
		sb.Append('(');

		for (int i = 0; i < command.Parameters.Count; i++)
		{
			if (i > 0) 
				sb.Append(", ");

			sb.Append(((IDbDataParameter)command.Parameters[i]).ParameterName);
		}

		sb.Append(");\nend;");
		return sb.ToString();
	}
}
