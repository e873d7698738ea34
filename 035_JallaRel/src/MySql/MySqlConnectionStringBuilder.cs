using System;
using System.Data.Common;

namespace JallaRel.MySql
{
	/// <summary>
	/// Builds and reads MySqlConnection strings by keyword.
	/// </summary>
	public class MySqlConnectionStringBuilder : DbConnectionStringBuilder
	{
		public MySqlConnectionStringBuilder()
		{
		}

		public MySqlConnectionStringBuilder(string connectionString)
		{
			ConnectionString = connectionString;
		}

		/// <summary>The account the string logs in as (under any of the names the connection reads for it).</summary>
		public string UserId
		{
			get
			{
				foreach (string key in new string[] { "user id", "user", "uid" })
					if (ContainsKey(key))
						return Convert.ToString(this[key]);
				return string.Empty;
			}
			set { Set(value, "user id", "user", "uid"); }
		}

		/// <summary>The server's host (under any of the names the connection reads for it; "" when none is given).</summary>
		public string Host
		{
			get
			{
				foreach (string key in new string[] { "host", "data source", "server" })
					if (ContainsKey(key))
						return Convert.ToString(this[key]);
				return string.Empty;
			}
			set { Set(value, "host", "data source", "server"); }
		}

		/// <summary>The database the string opens ("" when none is given).</summary>
		public string Database
		{
			get { return ContainsKey("database") ? Convert.ToString(this["database"]) : string.Empty; }
			set { Set(value, "database"); }
		}

		/// <summary>The password the string logs in with ("" when none is given).</summary>
		public string Password
		{
			get
			{
				foreach (string key in new string[] { "password", "pwd" })
					if (ContainsKey(key))
						return Convert.ToString(this[key]);
				return string.Empty;
			}
			set { Set(value, "password", "pwd"); }
		}

		/// <summary>The server's port (3306 when none is given).</summary>
		public int Port
		{
			get { return ContainsKey("port") ? Convert.ToInt32(this["port"]) : 3306; }
			set { Set(value, "port"); }
		}

		/// <summary>Whether the server runs in the client's process ("Embedded", read as the connection reads it).</summary>
		public bool Embedded
		{
			get
			{
				string value = ContainsKey("embedded") ? Convert.ToString(this["embedded"]).Trim().ToLowerInvariant() : "";
				return value == "true" || value == "yes" || value == "1";
			}
			set { Set(value, "embedded"); }
		}

		/// <summary>The options the connection reads from the string (its defaults for the keywords not given).</summary>
		private MySqlConnectionOptions Options
		{
			get { return new MySqlConnectionOptions(ConnectionString); }
		}

		public bool Unicode
		{
			get { return Options.Unicode(); }
			set { Set(value, "unicode"); }
		}

		public int ConnectionTimeout
		{
			get { return Options.ConnectionTimeout(); }
			set { Set(value, "connection timeout", "connect timeout"); }
		}

		public string ServerParameters
		{
			get { return Options.ServerParameters(); }
			set { Set(value, "server parameters"); }
		}

		public MySqlProtocol Protocol
		{
			get { return Options.Protocol(); }
			set { Set(value, "protocol"); }
		}

		public string SslCACert
		{
			get { return Options.SslCaCert(); }
			set { Set(value, "ssl ca cert"); }
		}

		public string SslCert
		{
			get { return Options.SslCert(); }
			set { Set(value, "ssl cert"); }
		}

		public string SslKey
		{
			get { return Options.SslKey(); }
			set { Set(value, "ssl key"); }
		}

		public string SslCipherList
		{
			get { return Options.SslCipherList(); }
			set { Set(value, "ssl cipher list", "ssl ciphers", "ssl cipher"); }
		}

		public string SshHost
		{
			get { return Options.SshHost(); }
			set { Set(value, "ssh host"); }
		}

		public string SshUser
		{
			get { return Options.SshUser(); }
			set { Set(value, "ssh user"); }
		}

		public string SshPassword
		{
			get { return Options.SshPassword(); }
			set { Set(value, "ssh password"); }
		}

		public int SshPort
		{
			get { return Options.SshPort(); }
			set { Set(value, "ssh port"); }
		}

		/// <summary>Sets a keyword under its first name, dropping the value given under any other of its names.</summary>
		private void Set(object value, params string[] keys)
		{
			foreach (string key in keys)
				Remove(key);
			this[keys[0]] = value;
		}

		/// <summary>The protocol a "Protocol" value names (case-insensitive; "socket" and "unix" are pipes).</summary>
		internal static MySqlProtocol a(string value)
		{
			switch (value)
			{
				case "tcp": return MySqlProtocol.Tcp;
				case "pipe": case "socket": case "unix": return MySqlProtocol.Pipe;
				case "memory": return MySqlProtocol.Memory;
				case "ssh": return MySqlProtocol.Ssh;
				case "ssl": return MySqlProtocol.Ssl;
			}
			throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "protocol"));
		}
	}
}
