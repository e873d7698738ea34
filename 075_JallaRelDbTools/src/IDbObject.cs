using System.Collections;
using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented by supported database
	/// objects. This interface represents the minimal members of any database
	/// table.
	/// </summary>
	public interface IDbObject
	{
		/// <summary>
		/// Gets or sets a string containing the unqualified object name
		/// of the current table.
		/// </summary>
		string Name { get; set; }

		/// <summary>Gets a string containing the fully-qualified name of the current IDbTable object.</summary>
		string FullName { get; }

		/// <summary>Gets or sets the object's name prefix.</summary>
		string Owner { get; set; }

		/// <summary>Gets a string containing the type of the current database object.</summary>
		string ObjectType { get; }

		/// <summary>Gets a reference to the owner object which contains the current table object.</summary>
		IDbObject OwnerObject { get; }

		/// <summary>Checks if object is valid and has been correctly retrieved from database.</summary>
		void CheckObjectValid();

		/// <summary>Gets connection support object with which object was retrieved.</summary>
		IDataConnectionSupport ConnectionSupport { get; }

		/// <summary>Fills in the contents of the dbObject with further database metadata.</summary>
		/// <param name="force">Forces re-describing the object even if already done.</param>
		void Describe(bool force);

		/// <summary>Copies description from the specified database object to the current one.</summary>
		/// <param name="dbObject">The database object from which data will be copied.</param>
		void DescribeAs(IDbObject dbObject);

		/// <summary>Gets provider-specific DDL text for the current table.</summary>
		/// <param name="options">Options indicating the type of text to retrieve.</param>
		/// <returns>A string containing the DDL text appropriate for the given provider.</returns>
		string GetDdlText(IOptionGroup options);

		/// <summary>Gets provider-specific ALTER script for the current table.</summary>
		/// <param name="originalObject">The original database object.</param>
		/// <param name="options">The options requested.</param>
		/// <returns>A string containing the altering statements appropriate for the given provider.</returns>
		string GetAlterText(IDbObject originalObject, IOptionGroup options);

		/// <summary>Gets the SQL statements which are required to DROP the current object from the database.</summary>
		/// <param name="options">Options controlling the generated statements.</param>
		/// <returns>A string containing the SQL statements appropriate for the given provider.</returns>
		string GetDropText(IOptionGroup options);

		/// <summary>Obtains the different parts of an objects' metadata.</summary>
		/// <returns>An array of strings containing the different groups.</returns>
		string[] GetSchemaInfoGroups();

		/// <summary>Returns information about the object acording to the desired SchemaType.</summary>
		IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria);

		/// <summary>Creates schema objects from the specified data reader.</summary>
		void CreateSchemaObjects(IDataReader reader, string groupName, IList list);
	}
}
