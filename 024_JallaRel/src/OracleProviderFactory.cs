/*
 * Provides the provider-specific parts of a connection layer built on System.Data.OracleClient.
 * These are one shared factory instance, parameter creation, a connection string rewritten to hold
 * only non-default settings, and a PL/SQL block that calls a procedure. The constructor is
 * private, so GetInstance is the only way to get the object, and it attaches the module's object
 * factory on first use.
 */
using System;
using System.Data;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;

internal class OracleProviderFactory : AdoNetProviderBase
{
	/// <summary>
	/// Created lazily by GetInstance and never reset here.
	/// </summary>
	private static OracleProviderFactory m_instance = null;

	public static OracleProviderFactory GetInstance()
	{
		if (m_instance == null)
		{
			m_instance = new OracleProviderFactory();
			// ObjectFactory is set right after construction on the first call, so every instance
			// GetInstance returns already has it.
			m_instance.ObjectFactory = (IDatabaseProviderObjectFactory) OracleProviderModule.Instance;
		}
		return m_instance;
	}

	private OracleProviderFactory()
	{
		AddAssemblyCandidate("System.Data.OracleClient", "System.Data.OracleClient.Oracle");
		ProviderId = new Guid("8F5C5018-AE09-42cf-B2CC-2CCCC7CFC2BB");
	}

	protected override IDbDataParameter CreateParameter()
	{
		return new OracleParameter();
	}

	/// <summary>
	/// Writes only the values that differ from the defaults tested below, each as "Key=value;". For
	/// Server "db1", UserId "u1", MaxPoolSize 50 and everything else at default, the result is
	/// "Data Source=db1;User ID=u1;Max Pool Size=50;". With every value at default the result is an
	/// empty string.
	/// </summary>
	public override string ConvertConnectionString(string connectionString)
	{
		StringBuilder customConnectionString = new StringBuilder();
		OracleConnectionStringBuilder connectionStringBuilder = new OracleConnectionStringBuilder(connectionString);

		if (!MiscUtils.IsEmpty(connectionStringBuilder.Server))
		{
			customConnectionString.Append("Data Source=");
			customConnectionString.Append(connectionStringBuilder.Server);
			customConnectionString.Append(";");
		}
		if (!MiscUtils.IsEmpty(connectionStringBuilder.UserId))
		{
			customConnectionString.Append("User ID=");
			customConnectionString.Append(connectionStringBuilder.UserId);
			customConnectionString.Append(";");
		}
		if (!MiscUtils.IsEmpty(connectionStringBuilder.Password))
		{
			customConnectionString.Append("Password=");
			customConnectionString.Append(connectionStringBuilder.Password);
			customConnectionString.Append(";");
		}
		if (connectionStringBuilder.ConnectionLifetime != 0)
		{
			customConnectionString.Append("Connection Lifetime=");
			customConnectionString.Append(connectionStringBuilder.ConnectionLifetime.ToString());
			customConnectionString.Append(";");
		}
		// 100 is taken as the default maximum and 0 as the default minimum, so only other pool
		// sizes are written.
		if (connectionStringBuilder.MaxPoolSize != 100)
		{
			customConnectionString.Append("Max Pool Size=");
			customConnectionString.Append(connectionStringBuilder.MaxPoolSize.ToString());
			customConnectionString.Append(";");
		}
		if (connectionStringBuilder.MinPoolSize != 0)
		{
			customConnectionString.Append("Min Pool Size=");
			customConnectionString.Append(connectionStringBuilder.MinPoolSize.ToString());
			customConnectionString.Append(";");
		}
		if (!connectionStringBuilder.Pooling)
		{
			customConnectionString.Append("Pooling=false;");
		}
		if (connectionStringBuilder.Unicode)
		{
			customConnectionString.Append("Unicode=true;");
		}

		return customConnectionString.ToString();
	}

	/// <summary>
	/// Wraps the command text as a call inside an anonymous block and passes the parameter names in
	/// collection order. CommandText "P" with parameters ":a" and ":b" gives "DECLARE\nBEGIN\nP(:a,
	/// :b);\nend;". With no parameters the call is "P()".
	/// </summary>
	public override string CreateProcCall(IDbCommand command)
	{
		StringBuilder call = new StringBuilder();
		call.Append("DECLARE\nBEGIN\n");
		call.Append(command.CommandText);
		call.Append('(');
		for (int i = 0; i < command.Parameters.Count; i++)
		{
			if (i > 0)
			{
				call.Append(", ");
			}
			call.Append(((IDbDataParameter)command.Parameters[i]).ParameterName);
		}
		call.Append(");\nend;");
		return call.ToString();
	}
}
