using System;
using System.Data;
using System.Data.Common;

namespace JallaRel.Common
{
	/// <summary>
	/// Creates a provider's objects without naming its classes; SupportedClasses tells which of
	/// them the provider has (the others throw NotSupportedException).
	/// </summary>
	public abstract class DbProviderFactory
	{
		public virtual DbProviderSupportedClasses SupportedClasses
		{
			get { return DbProviderSupportedClasses.None; }
		}

		public virtual IDbConnection CreateConnection()
		{
			throw new NotSupportedException();
		}

		public virtual IDbCommand CreateCommand()
		{
			throw new NotSupportedException();
		}

		public virtual IDbDataParameter CreateParameter()
		{
			throw new NotSupportedException();
		}

		public virtual IDbDataAdapter CreateDataAdapter()
		{
			throw new NotSupportedException();
		}

		public virtual System.ComponentModel.Component CreateCommandBuilder()
		{
			throw new NotSupportedException();
		}

		public virtual DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			throw new NotSupportedException();
		}
	}
}
