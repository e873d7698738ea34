/*
 * Sets up the generic schema-import wizard for MySQL, using a MySqlDump and no retry, and it
 * always allows the user to pick a database.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Data.MySql;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	internal class MySqlSchemaImportWizard : SchemaImportWizard
	{
		#region Constructors

		public MySqlSchemaImportWizard() : base()
		{
			this.provider = typeof(MySqlProviderModule).GUID;
			this.dump = new MySqlDump();
			this.allowRetry = false;
		}

		#endregion

		#region Properties
		public override bool AllowDatabaseSelection
		{
			get
			{
				return true;
			}
		}
		#endregion
	}
}
