/*
 * Sets up the generic schema-export wizard for MySQL: provider GUID, option page type, single
 * output, no retry, and a MySqlDump that includes the database and locks, writes a header and
 * leaves out drops. Database names come from the MySQL connection support, and a MySQL hierarchy
 * is built for the selected database.
 */
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Wizards.SchemaExport;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	internal class MySqlSchemaExportWizard : SchemaExportWizard
	{
		#region Constructors

		public MySqlSchemaExportWizard()
		{
			this.provider = typeof(MySqlProviderModule).GUID;
			this.optionsPageType = typeof(OptionPage);
			this.separateOutput = false;
			this.allowRetry = false;
			this.dump = new MySqlDump();

			MySqlDump.IncludeDatabase = true;
			MySqlDump.IncludeDrop = false;
			MySqlDump.IncludeLock = true;
			MySqlDump.GenerateHeader = true;
		}

		#endregion

		#region Public properties

		public MySqlDump MySqlDump
		{
			get
			{
				// Casts the dump held by the base class, which the constructor sets to a
				// MySqlDump.
				return (MySqlDump)dump;
			}
		}

		#endregion
				
		#region Public methods

		public override string[] GetDatabases(IDataConnection connection)
		{
			if (connection != null)
			{
				return ((MySqlDataConnectionSupport)connection.ConnectionSupport).
						GetDatabaseNames(false);
			}
			else
			{
				// Without a connection, the base class supplies the list.
				return base.GetDatabases (connection);
			}
		}

		public override DataHierarchy CreateDataHierarchy(IDataConnectionSupport connectionSupport, 
			string databaseName)
		{
			return new MySqlDataHierarchy(connectionSupport, databaseName);
		}

		#endregion

		protected override string GetOutput(DumpProgressEventArgs e)
		{
			return string.Format(SR.Exporting, e.ObjectName);
		}
	}
}
