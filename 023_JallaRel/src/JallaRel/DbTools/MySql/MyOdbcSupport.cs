using System;
using System.Data;
using System.Data.Odbc;
using System.Text;
using JallaRel.DbTools.Utils;
using JallaRel.MySql;


namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// Lazily created singleton that adapts MySQL connection settings to the ODBC provider (the MySQL
	/// ODBC driver). Written like its sibling MyOleDbProviderSupport, from the module's
	/// "AdoNetProviderSupport" choice (MySqlOptionGroup.OdbcDataProvider).
	/// </summary>
	internal class MyOdbcSupport: AdoNetProviderSupport
	{
		#region Constructors

		private MyOdbcSupport() : base()
		{
			assemblyName = "System.Data";
			namespascePrefix = "System.Data.Odbc.Odbc";
		}

		#endregion

		#region Static 

		public static MyOdbcSupport Instance
		{
			get
			{
				if (MyOdbcSupport.instance == null)
				{
					MyOdbcSupport.instance = new MyOdbcSupport();
					instance.Factory = MySqlProviderModule.Instance;
				}
				
				return instance;
			}
		}

		#endregion

		#region Protected methods

		public override string ConvertConnectionString(string connectionString)
		{
			// The MySQL provider's string as an OdbcConnection string, e.g.
			// Driver={MySQL ODBC 3.51 Driver};Server=h;Database=d;Uid=u;Pwd=p;Port=3307;
			StringBuilder connection = new StringBuilder();
			MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder(connectionString);

			connection.Append("Driver={MySQL ODBC 3.51 Driver};");
			Append(connection, "Server", csb.Host);
			Append(connection, "Database", csb.Database);
			Append(connection, "Uid", csb.UserId);
			Append(connection, "Pwd", csb.Password);
			// Port is written only when it differs from 3306.
			if (csb.Port != 3306)
				Append(connection, "Port", csb.Port.ToString());

			return connection.ToString();
		}

		private static void Append(StringBuilder connection, string name, string value)
		{
			if (!MiscUtils.IsEmpty(value))
			{
				connection.Append(name);
				connection.Append('=');
				// A value with a separator or brace, or edge spaces, is braced; an inner } is doubled.
				if (value.IndexOfAny(new[] { ';', '{', '}' }) < 0 && value.Trim().Length == value.Length)
					connection.Append(value);
				else
					connection.Append("{" + value.Replace("}", "}}") + "}");
				connection.Append(';');
			}
		}

		public override string CreateProcCall(IDbCommand command)		
		{
			// ODBC's call escape with one ? marker per parameter, e.g. {CALL p(?, ?)}.
			StringBuilder call = new StringBuilder();

			call.Append("{CALL ");
			call.Append(command.CommandText);
			call.Append('(');
			for (int i = 0; i < command.Parameters.Count; i++)
				call.Append(i > 0 ? ", ?" : "?");
			call.Append(")}");

			return call.ToString();
		}

		protected override IDbDataParameter CreateParameter()
		{
			return new OdbcParameter();
		}

		#endregion
		
		#region Fields

		private static MyOdbcSupport instance = null;
		
		#endregion
	}
}
