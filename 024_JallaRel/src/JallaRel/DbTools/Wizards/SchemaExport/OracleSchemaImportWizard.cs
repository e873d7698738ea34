/*
 * Configures the schema import wizard for Oracle with the Oracle provider and dump, and disallows
 * database selection.
 */
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Oracle;


namespace JallaRel.DbTools.Wizards.SchemaExport
{
	internal class OracleSchemaImportWizard : SchemaImportWizard
	{
		public OracleSchemaImportWizard() : base()
		{
			provider = typeof(OracleProviderModule).GUID;
			dump = new OracleDump();
		}

		public override bool AllowDatabaseSelection
		{
			get { return false; }
		}
	}
}
