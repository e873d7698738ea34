using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace JallaRel.Common
{
	/// <summary>
	/// The bulk loader base: a table name, its columns and a connection; Open starts the load,
	/// SetValue and NextRow send rows, Close ends it.
	/// </summary>
	public abstract class DbLoader : Component
	{
		protected static readonly object errorEventKey = new object();
		protected bool isOpened;
		protected int loaderBufferSize = 32 * 1024;
		private IDbConnection connection;
		private string tableName = string.Empty;
		private DbLoaderColumnCollection columns;

		protected DbLoader()
		{
			columns = NewColumnCollection();
		}

		public IDbConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		public string TableName
		{
			get { return tableName; }
			set { tableName = value ?? string.Empty; }
		}

		public DbLoaderColumnCollection Columns
		{
			get { return columns; }
		}

		protected abstract DbLoaderColumnCollection NewColumnCollection();

		protected abstract string QuoteIfNeed(string name);

		protected abstract string QuoteTableName(string name);

		protected abstract DbLoaderColumn CreateColumn(string columnName, Type type);

		public abstract void CreateColumns();

		/// <summary>Makes the columns from those of a data table.</summary>
		public void CreateColumns(DataTable table)
		{
			columns.Clear();
			foreach (DataColumn column in table.Columns)
				columns.Add(CreateColumn(column.ColumnName, column.DataType));
		}

		public abstract void Open();

		public abstract void Close();

		public abstract void SetValue(int i, object value);

		public void SetValue(string name, object value)
		{
			SetValue(columns.IndexOf(name), value);
		}

		public abstract void NextRow();

		/// <summary>Loads every row of the table.</summary>
		public void LoadTable(DataTable table)
		{
			Open();
			foreach (DataRow row in table.Rows)
			{
				for (int i = 0; i < columns.Count; i++)
					SetValue(i, row[columns[i].Name.Trim('"')]);
				NextRow();
			}
			Close();
		}

		protected void CheckTableName()
		{
			if (Utils.IsEmpty(tableName))
				throw new InvalidOperationException(ErrorMessages.GetString("TableNameNotSet"));
		}

		protected void CheckConnection()
		{
			Utils.CheckConnectionOpen(connection);
		}

		protected void CheckOpen()
		{
			if (!isOpened)
				throw new InvalidOperationException(ErrorMessages.GetString("LoaderNotOpen"));
		}
	}

	/// <summary>A column of a loader: its name, size, precision and scale.</summary>
	public class DbLoaderColumn
	{
		public string Name { get; set; }
		public int Size { get; set; }
		public int Precision { get; set; }
		public int Scale { get; set; }

		public DbLoaderColumn()
		{
			Name = string.Empty;
		}

		public DbLoaderColumn(string name, int size, int precision, int scale)
		{
			Name = name;
			Size = size;
			Precision = precision;
			Scale = scale;
		}
	}

	/// <summary>The columns of a loader, found by index or by name.</summary>
	public class DbLoaderColumnCollection : CollectionBase
	{
		public DbLoaderColumn this[int index]
		{
			get { return (DbLoaderColumn)List[index]; }
			set { List[index] = value; }
		}

		public DbLoaderColumn this[string name]
		{
			get { return this[IndexOf(name)]; }
			set { this[IndexOf(name)] = value; }
		}

		public int Add(DbLoaderColumn column)
		{
			return List.Add(column);
		}

		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
				if (string.Compare(this[i].Name.Trim('"'), name.Trim('"'), StringComparison.OrdinalIgnoreCase) == 0)
					return i;
			throw new IndexOutOfRangeException(ErrorMessages.GetString("ColumnNotFound", name));
		}
	}
}
