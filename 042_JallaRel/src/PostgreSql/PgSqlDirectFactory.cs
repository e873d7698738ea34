/*
 * Supplies the PostgreSQL versions of the ADO.NET provider objects through one shared factory, and
 * finds an optional entity-services object by reflection. Each create method returns a new object,
 * and only connection creation runs license checks first. Until an entity-services instance is
 * cached in a static field, GetService repeats the type lookup on each call.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

using JallaRel.Common;
using DbConnectionStringBuilder = System.Data.Common.DbConnectionStringBuilder;
using DbDataSourceEnumerator = System.Data.Common.DbDataSourceEnumerator;
using DbCommandBuilder = System.Data.Common.DbCommandBuilder;

#endregion

namespace JallaRel.PostgreSql
{
	public class PgSqlDirectFactory : DbProviderFactory, IServiceProvider
	{
		private const string EntityProviderServicesTypeName = "JallaRel.PostgreSql.Entity.PgSqlEntityProviderServices";
		private const string EntityAssemblyStrongName = "JallaRel.PostgreSql.Entity, Version=3.75.33.0, Culture=neutral, PublicKeyToken=09af7300eec23701";

		/// <summary>
		/// Shared factory object; the cached entity services are static, so every instance of this
		/// class sees the same cache.
		/// </summary>
		public static PgSqlDirectFactory Instance = new PgSqlDirectFactory();

		public PgSqlDirectFactory() : base() {}

		public override DbCommand CreateCommand()
		{
			return new PgSqlCommand();
		}

		public override DbConnection CreateConnection()
		{
			// Both checks run before the connection is constructed, so a failing check returns no
			// connection.
			LicenseCheck.CheckRedistribute();
			JallaRelLicenseProvider.GetInstance().CheckLicense(LicenseManager.CurrentContext, typeof(PgSqlConnection), true);

			return new PgSqlConnection();
		}

		public override DbDataAdapter CreateDataAdapter()
		{
			return new PgSqlDataAdapter();
		}

		public override DbParameter CreateParameter()
		{
			return new PgSqlParameter();
		}

		public override DbDataSourceEnumerator CreateDataSourceEnumerator()
		{
			return new PgSqlDataSourceEnumerator();
		}

		public override bool CanCreateDataSourceEnumerator
		{
			get
			{
				return true;
			}
		}

		public override DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			return new PgSqlConnectionStringBuilder();
		}

		public override DbCommandBuilder CreateCommandBuilder()
		{
			PgSqlCommandBuilder commandBuilder = new PgSqlCommandBuilder();
			commandBuilder.Quoted = true;
			return commandBuilder; 
		}

		private static object entityProviderServices = null;

		object IServiceProvider.GetService(Type serviceType)
		{
			// Type.GetType with throwOnError false returns null when the type or assembly cannot
			// be resolved, and that null leads to the explicit load below.
			Type entityProviderServicesType = (entityProviderServices == null) ? Type.GetType(EntityProviderServicesTypeName + ", " + EntityAssemblyStrongName, false) : entityProviderServices.GetType();

			if (entityProviderServicesType == null)
			{
				System.Reflection.Assembly assembly = null;
				try
				{
					// Only FileNotFoundException is caught; any other load failure reaches the
					// caller.
					assembly = System.Reflection.Assembly.Load(EntityAssemblyStrongName);
				}
				catch (System.IO.FileNotFoundException)
				{
				}
				if (assembly != null)
					entityProviderServicesType = assembly.GetType(EntityProviderServicesTypeName);
			}

			// Matches only when the requested type is exactly the entity type's direct base type;
			// any other request returns null.
			if (entityProviderServicesType != null && serviceType == entityProviderServicesType.BaseType)
			{
				if (entityProviderServices == null)
				{
					// Reads a non-public field named Instance with a null target; if there is no
					// such field the cache stays null and the next call repeats the whole lookup.
					System.Reflection.FieldInfo instanceField = entityProviderServicesType.GetField("Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
					if (instanceField != null)
						entityProviderServices = instanceField.GetValue(null);
				}
				return entityProviderServices;
			}

			return null;
		}
	}
}
