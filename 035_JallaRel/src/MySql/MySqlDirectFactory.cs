using System;
using System.Data;
using System.Data.Common;
using JallaRel.Common;

namespace JallaRel.MySql
{
	/// <summary>
	/// The provider's factory (MySqlConnectionFactory.ProviderFactory): makes connections, commands,
	/// parameters, data adapters, command builders and connection string builders.
	/// </summary>
	public sealed class MySqlDirectFactory : JallaRel.Common.DbProviderFactory
	{
		public static readonly MySqlDirectFactory Instance = new MySqlDirectFactory();

		private MySqlDirectFactory()
		{
		}

		public override DbProviderSupportedClasses SupportedClasses
		{
			get
			{
				return DbProviderSupportedClasses.DbConnection | DbProviderSupportedClasses.DbCommand |
					DbProviderSupportedClasses.DbParameter | DbProviderSupportedClasses.DbConnectionStringBuilder |
					DbProviderSupportedClasses.DbCommandBuilder | DbProviderSupportedClasses.DbDataAdapter;
			}
		}

		public override IDbConnection CreateConnection()
		{
			return new MySqlConnection();
		}

		public override IDbCommand CreateCommand()
		{
			return new MySqlCommand();
		}

		public override IDbDataParameter CreateParameter()
		{
			return new MySqlParameter();
		}

		public override IDbDataAdapter CreateDataAdapter()
		{
			return new MySqlDataAdapter();
		}

		public override System.ComponentModel.Component CreateCommandBuilder()
		{
			return new MySqlCommandBuilder();
		}

		public override DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			return new MySqlConnectionStringBuilder();
		}
	}
}
