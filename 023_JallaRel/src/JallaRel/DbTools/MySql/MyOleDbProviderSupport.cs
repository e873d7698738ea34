/*
 * A single shared instance adapts MySQL connection settings and stored-procedure calls to the OLE
 * DB provider. ConvertConnectionString parses a MySQL-style string and rewrites it as a
 * Provider=MySQLProv string with a quoted Data Source holding only the keys that have values.
 * CreateProcCall turns a command name into a CALL statement with positional placeholders. The
 * instance is created on first access, and its Factory is set to the MySQL provider module at that
 * point.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.MySql;


namespace JallaRel.DbTools.MySql
{
	internal class MyOleDbProviderSupport: AdoNetProviderSupport
	{
		#region Constructors

		/// <summary>
		/// Sets the assembly name and the type-name prefix that the base class uses. The
		/// constructor is private, so instances come only through Instance.
		/// </summary>
		private MyOleDbProviderSupport() : base()
		{
			assemblyName = "System.Data";
			namespascePrefix = "System.Data.OleDb.OleDb";
		}

		#endregion

		#region Static 

		public static MyOleDbProviderSupport Instance
		{
			get
			{
				// On the first access, creates the instance and attaches
				// MySqlProviderModule.Instance as its factory.
				if (MyOleDbProviderSupport.instance == null)
				{
					MyOleDbProviderSupport.instance = new MyOleDbProviderSupport();
					instance.Factory = MySqlProviderModule.Instance;
				}
				
				return instance;
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Example: host "db1", database "shop", user "u", an empty password and port 3307 give
		/// Provider=MySQLProv;Data Source="Server=db1;Db=shop;Uid=u;Port=3307;".
		/// </summary>
		public override string ConvertConnectionString(string connectionString)
		{
			// Convert Net Data Provider for MySql for Visual Studio .NET like string
			// to OleDbConnection like string
			StringBuilder connection = new StringBuilder();
			MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder(connectionString);

			connection.Append("Provider=MySQLProv;");
			connection.Append("Data Source=\"");

			if (!MiscUtils.IsEmpty(csb.Host))
			{
				connection.Append("Server=");
				connection.Append(csb.Host);
				connection.Append(";");
			}

			if (!MiscUtils.IsEmpty(csb.Database))
			{
				connection.Append("Db=");
				connection.Append(csb.Database);
				connection.Append(";");
			}

			if (!MiscUtils.IsEmpty(csb.UserId))
			{
				connection.Append("Uid=");
				connection.Append(csb.UserId);
				connection.Append(";");
			}

			if (!MiscUtils.IsEmpty(csb.Password))
			{
				connection.Append("Password=");
				connection.Append(csb.Password);
				connection.Append(";");
			}
            
			// The default port 3306 is left out, so only a non-default port is written.
			if (csb.Port != 3306)
			{
				connection.Append("Port=");
				connection.Append(csb.Port.ToString());
				connection.Append(";");
			}

			connection.Append("\"");

			return connection.ToString();
		}

		/// <summary>
		/// A command with no parameters still gets empty parentheses, e.g. "CALL p()".
		/// </summary>
		public override string CreateProcCall(IDbCommand command)		
		{
			StringBuilder call = new StringBuilder();

			call.Append("CALL ");
			call.Append(command.CommandText);
			call.Append('(');

			for (int i = 0; i < command.Parameters.Count; i++)
			{
				if (i > 0)
				{
					call.Append(", ");
				}

				// OLE DB binds parameters by position, so each one is a "?" placeholder, e.g. CALL p(?, ?).
				call.Append('?');
			}
			
			call.Append(')');

			return call.ToString();
		}

		protected override IDbDataParameter CreateParameter()
		{
			return new MySqlParameter();
		}

		#endregion
		
		#region Fields

		private static MyOleDbProviderSupport instance = null;
		
		#endregion
	}
}
