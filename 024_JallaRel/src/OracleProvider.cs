/*
 * Supplies the Oracle-specific parts of an ADO.NET provider. These are a lazily created shared
 * instance wired to the Oracle object factory, Oracle parameter objects, and an OLE DB connection
 * string built from an Oracle one. It also builds PL/SQL text that calls a stored procedure by its
 * parameter names.
 */
using System.Collections;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio.OLE.Interop;
using VSConstants = Microsoft.VisualStudio.VSConstants;

internal class OracleProvider : AdoNetProviderBase
{
	private static OracleProvider instance;

	public static OracleProvider Instance
	{
		get
		{
			// The factory is assigned right after construction, so every caller that goes through
			// this property gets an instance with ObjectFactory set.
			if (instance == null)
			{
				instance = new OracleProvider();
				instance.ObjectFactory = OracleProviderModule.Instance;
			}
			return instance;
		}
	}

	private OracleProvider()
		: base()
	{
		AddAssemblyCandidate("System.Data", "System.Data.OleDb.OleDb");
	}

	protected override System.Data.IDbDataParameter CreateParameter()
	{
		return new JallaRel.Oracle.OracleParameter();
	}

	public override string ConvertConnectionString(string connectionString)
	{
		StringBuilder result = new StringBuilder();

		JallaRel.Oracle.OracleConnectionStringBuilder oracleBuilder = new JallaRel.Oracle.OracleConnectionStringBuilder(connectionString);
        
        result.Append("Provider=\"OraOLEDB.Oracle.1\";");

		// Only non-empty parts are appended after the fixed Provider entry. With Server db1,
		// UserId u1 and an empty password, the result is Provider="OraOLEDB.Oracle.1";Data
		// Source=db1;User ID=u1;
		if (!MiscUtils.IsEmpty(oracleBuilder.Server))
		{
			result.Append("Data Source=");
			result.Append(oracleBuilder.Server);
			result.Append(';');
		}
		if (!MiscUtils.IsEmpty(oracleBuilder.UserId))
		{
			result.Append("User ID=");
			result.Append(oracleBuilder.UserId);
			result.Append(';');
		}
		if (!MiscUtils.IsEmpty(oracleBuilder.Password))
		{
			result.Append("Password=");
			result.Append(oracleBuilder.Password);
			result.Append(';');
		}
		return result.ToString();
	}

	public override string CreateProcCall(System.Data.IDbCommand command)
	{
		StringBuilder sb = new StringBuilder();

		sb.Append("DECLARE\nBEGIN\n");
		sb.Append(command.CommandText);
		sb.Append('(');
		// Only parameter names go into the text, never values. CommandText p with parameters a and
		// b gives DECLARE, BEGIN, p(a, b); and end; on separate lines. With no parameters the call
		// is p().
		for (int i = 0; i < command.Parameters.Count; i++)
		{
			if (i > 0)
			{
				sb.Append(", ");
			}
			System.Data.IDbDataParameter parameter = (System.Data.IDbDataParameter)((IList)command.Parameters)[i];
			sb.Append(parameter.ParameterName);
		}
		sb.Append(");\nend;");
		return sb.ToString();
	}
}
