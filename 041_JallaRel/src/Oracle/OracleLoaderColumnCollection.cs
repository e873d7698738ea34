namespace JallaRel.Oracle
{
	using JallaRel.Common;
	using JallaRel.Data;

	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents a collection of <see cref="OracleLoaderColumn"/> objects
	/// associated with a <see cref="OracleLoader"/>.
	/// </summary>
	[ListBindable(false)]
	public class OracleLoaderColumnCollection : DbLoaderColumnCollection
	{
		internal IntPtr NativeHandle;
		internal int LoaderFlags;
		internal int LoaderState;
		internal HandleRef ConnectionHandle;
		private string objectTypeName;
		private OracleType objectType;

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleLoaderColumnCollection"/> class.
		/// </summary>
		public OracleLoaderColumnCollection()
		{
		}

		/// <summary>
		/// Gets or sets the name of the ObjectType of the specified columns.
		/// </summary>
		/// <value>The name of the object type used in the columns of this collection.</value>
		/// <remarks>An object that can be instantiated as a user-defined type or collection in the database. An object type is also known as an ADT (abstract data type).</remarks>
		internal string ObjectTypeName
		{
			get { return objectTypeName; }
			set
			{
				// Only a real change of name drops the cached type. Setting the same name again
				// keeps it and avoids another lookup.
				if (objectTypeName != value)
				{
					objectTypeName = value;
					objectType = null; // cached type belongs to the previous name
				}
			}
		}

		/// <summary>
		/// Returns the cached type when there is one. Otherwise it looks up the type named by
		/// objectTypeName on the given connection. The lookup happens once per name, and the setter
		/// clears the cache when the name changes.
		/// </summary>
		internal OracleType ResolveObjectType(OracleConnection connection)
		{
			// A cached type is returned whatever connection is passed, so later calls with another
			// connection reuse the type found through the first.
			if (objectType != null)
				return objectType;

			// A null or empty name means the columns have no object type. No lookup is made and
			// the result stays null, so the next call checks again.
			if (null != objectTypeName && objectTypeName != "")
				objectType = OracleType.GetObjectType(objectTypeName, connection);

			return objectType;
		}

		/// <summary>
		/// Gets the <see cref="OracleLoaderColumn"/> at the specified index.
		/// </summary>
		/// <remarks>
		/// In C#, this property is the indexer for the <see cref="OracleLoaderColumnCollection"/> class.
		/// </remarks>
		/// <value>A <see cref="OracleLoaderColumn"/>.</value>
		public new OracleLoaderColumn this[int index]
		{
			// The cast throws InvalidCastException if the slot holds a column of another type.
			get { return (OracleLoaderColumn)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Gets an <see cref="OracleLoaderColumn"/> from the collection with a specified name.
		/// </summary>
		/// <remarks>
		/// In C#, this property is the indexer for the <see cref="OracleLoaderColumnCollection"/> class.
		/// </remarks>
		/// <param name="name">The name of the column to get from the collection.</param>
		public new OracleLoaderColumn this[string name]
		{
			get { return (OracleLoaderColumn)base[name]; }
			set { base[name] = value; }
		}

		/// <summary>
		/// Adds an <see cref="OracleLoaderColumn"/> to the collection with the specified attributes.
		/// </summary>
		/// <param name="name">The name of the column.</param>
		/// <param name="dbType">One of the <see cref="OracleDbType"/> values.</param>
		/// <param name="size">The length of the column.</param>
		/// <param name="precision">Numeric precision for <see cref="OracleDbType.Decimal"/>, <see cref="OracleDbType.Float"/> columns.</param>
		/// <param name="scale">Numeric scale for <see cref="OracleDbType.Decimal"/>, <see cref="OracleDbType.Float"/> columns.</param>
		/// <param name="dateFormat">Format String for <see cref="OracleDbType.Char"/> columns.</param>
		/// <returns>The index of the newly added column.</returns>
		public int Add(string name, OracleDbType dbType, int size, int precision, int scale, string dateFormat)
		{
			// Returns the index given by the base collection, so callers can use it with the int
			// indexer.
			OracleLoaderColumn column = new OracleLoaderColumn(name, dbType, size, precision, scale, dateFormat);
			return base.Add(column);
		}
	}
}

namespace JallaRel.Oracle
{
	using JallaRel.Data;

	using System;

	/// <summary>
	/// Provides data for the OracleLoaderError event.
	/// </summary>
	public class OracleLoaderErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the OracleLoaderErrorEventArgs class.
		/// </summary>
		internal OracleLoaderErrorEventArgs(OracleException exp, int column, int row)
		{
			this.exp = exp;
			this.column = column;
			this.row = row;
		}

		private OracleException exp;

		/// <summary>
		/// Gets the exception thrown for the load fail.
		/// </summary>
		/// <value>An <see cref="OracleException"/> exception.</value>
		public OracleException Exception
		{
			get { return this.exp; }
		}

		private int column;

		/// <summary>
		/// Gets the column index with the error condition.
		/// </summary>
		/// <value>An <b>Int32</b>.</value>
		public int Column
		{
			get { return this.column; }
		}

		private int row;

		/// <summary>
		/// Gets the current row out of all the rows sent to the data source.
		/// </summary>
		/// <value>An <b>Int32</b>.</value>
		public int Row
		{
			get { return this.row; }
		}

		/// <summary>
		/// Starts as false, and only an event handler setting it changes it for this error.
		/// </summary>
		private bool ignore = false;

		/// <summary>
		/// Specifies whether or not the current load operation should skip to continue the next row.
		/// </summary>
		/// <value><b>true</b> if the error Should be ignored; otherwise, <b>false</b>.</value>
	    public bool Ignore
		{
			get { return this.ignore; }
			set { this.ignore = value; }
		}
	}
}

namespace JallaRel.Oracle
{
	using System;

	/// <summary>
	/// Provides the names of the metadata collections.
	/// </summary>
	public class OracleMetaDataCollectionNames
	{
		/// <summary>
		/// These are const fields, so their values are compiled into calling assemblies. Changing a
		/// value needs those callers rebuilt.
		/// </summary>
		public const string MetaDataCollections = "MetaDataCollections";
		public const string Restrictions = "Restrictions";
		public const string ReservedWords = "ReservedWords";
		public const string Users = "Users";
		public const string Tables = "Tables";
		public const string Views = "Views";
		public const string Columns = "Columns";
		public const string Indexes = "Indexes";
		public const string IndexColumns = "IndexColumns";
		public const string Functions = "Functions";
		public const string Procedures = "Procedures";
		public const string Arguments = "Arguments";
		public const string Synonyms = "Synonyms";
		public const string Sequences = "Sequences";
		public const string Packages = "Packages";
		public const string PackageBodies = "PackageBodies";
		public const string PrimaryKeys = "PrimaryKeys";
		public const string PrimaryKeyColumns = "PrimaryKeyColumns";
		public const string ForeignKeys = "ForeignKeys";
		public const string ForeignKeyColumns = "ForeignKeyColumns";
		public const string Triggers = "Triggers";
		public const string Clusters = "Clusters";
		public const string QueuePublishers = "QueuePublishers";
		public const string Queues = "Queues";
		public const string QueueTables = "QueueTables";
		public const string QueueSubscribers = "QueueSubscribers";

		/// <summary>
		/// The private constructor stops instances being made, because the class only holds
		/// constants.
		/// </summary>
		private OracleMetaDataCollectionNames()
		{
		}
	}
}
