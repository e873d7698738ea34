/*
 * Specialises DataHierarchy for MySQL. It casts the connection support to
 * MySqlDataConnectionSupport to pick the schema type and to fetch the database container.
 */
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Summary description for MySqlDataHierarchy.
	/// </summary>
	internal class MySqlDataHierarchy : DataHierarchy
	{
		#region Constructors

		public MySqlDataHierarchy(IDataConnectionSupport connectionSupport, string databaseName)
            : base(connectionSupport, databaseName)
		{
			// If the requested database is not the connection's current one, the schema type
			// becomes Database; otherwise the value set by the base stays.
			if (((MySqlDataConnectionSupport)connectionSupport).Database != databaseName)
				schemaType = SchemaType.Database;
		}

		#endregion

		#region Methods

		protected override IContainerObject GetDatabase()
		{
            return ((MySqlDataConnectionSupport)connectionSupport).GetDatabase(databaseName);
		}

		#endregion
	}
}
