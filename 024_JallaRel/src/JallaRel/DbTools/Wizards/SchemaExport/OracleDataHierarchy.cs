/*
 * Export tree for one Oracle schema, whose root is looked up on the connection by the schema's
 * name.
 */
namespace JallaRel.DbTools.Wizards.SchemaExport
{
	using JallaRel.DbTools;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Oracle;

	internal class OracleDataHierarchy : DataHierarchy
	{
		public OracleDataHierarchy(IDataConnectionSupport connectionSupport, string databaseName) : base (connectionSupport, databaseName)
		{
			OracleDataConnectionSupport connection = (OracleDataConnectionSupport) connectionSupport;
			// For a schema other than the connection's own (for example, connected as A and
			// exporting B), schemaType is set to SchemaType.All; for the connection's own schema
			// it keeps the base value.
			if (connection.Database != databaseName)
				schemaType = SchemaType.All;

		}

		protected override IContainerObject GetDatabase()
		{
			OracleDataConnectionSupport connection = (OracleDataConnectionSupport)connectionSupport;
			return connection.GetSchema (databaseName);

		}

	}

}
