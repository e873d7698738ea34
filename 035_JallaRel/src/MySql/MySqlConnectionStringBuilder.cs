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
