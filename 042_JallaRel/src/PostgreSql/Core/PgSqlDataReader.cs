using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// The rows of a statement, read forward. The command executor holds the received rows; each
	/// value is turned into its .NET value in the format (binary or text) it was asked for.
	/// </summary>
	public class PgSqlDataReader : DbDataReader
	{
		private readonly ProtocolConnection connection;
		private readonly PgSqlCommandExecutor executor;
		private int row = -1;
		private bool closed;
		internal PgSqlCommand Command;

		/// <summary>The executor of the statement (the loader ends a COPY through it).</summary>
		internal PgSqlCommandExecutor QueryExecutor
		{
			get { return executor; }
		}

		internal CommandBehavior Behavior;

		internal PgSqlDataReader(ProtocolConnection connection, PgSqlCommandExecutor executor)
		{
			this.connection = connection;
			this.executor = executor;
		}

		/// <summary>Runs the bound statement and reads its rows (protocol 2.0: sends the query).</summary>
		internal void Execute()
		{
			if (connection.ProtocolVersion == ProtocolVersion.Ver30)
				executor.SendExecute(true, 0);
			else
			{
				executor.SendCommandText(true);
				while (!executor.AtReadyState)
					executor.ReadResponses(true);
			}
		}

		private ColumnDescriptor Column(int ordinal)
		{
			ColumnDescriptor[] columns = executor.GetFieldDescriptors();
			if (columns == null || ordinal < 0 || ordinal >= columns.Length)
				throw new IndexOutOfRangeException(ErrorMessages.GetString("InvalidColumnIndex", ordinal));
			return columns[ordinal];
		}

		private void CheckRow()
		{
			if (closed)
				throw new InvalidOperationException(ErrorMessages.GetString("ReaderClosed"));
			if (row < 0 || row >= executor.GetRowCount())
				throw new InvalidOperationException(ErrorMessages.GetString("NoCurrentRow"));
		}

		public override int FieldCount
		{
			get
			{
				ColumnDescriptor[] columns = executor.GetFieldDescriptors();
				return columns == null ? 0 : columns.Length;
			}
		}

		public override bool HasRows
		{
			get { return executor.GetRowCount() > 0; }
		}

		public override bool IsClosed
		{
			get { return closed; }
		}

		public override int RecordsAffected
		{
			get { return executor.GetRecordsAffected(); }
		}

		public override int Depth
		{
			get { return 0; }
		}

		public override bool Read()
		{
			if (closed)
				throw new InvalidOperationException(ErrorMessages.GetString("ReaderClosed"));
			if (row < executor.GetRowCount())
				row++;
			return row < executor.GetRowCount();
		}

		public override bool NextResult()
		{
			row = -1;
			return executor.AdvanceResultSet();
		}

		public override void Close()
		{
			if (closed)
				return;
			closed = true;
			// The first close marks the portal closed; the second closes portal and statement on the server.
			executor.Close(true);
			executor.Close(true);
			GC.SuppressFinalize(executor);
			if ((Behavior & CommandBehavior.CloseConnection) != 0 && Command != null && Command.Connection != null)
				Command.Connection.Close();
		}

		public override string GetName(int ordinal)
		{
			return Column(ordinal).Name;
		}

		public override int GetOrdinal(string name)
		{
			for (int i = 0; i < FieldCount; i++)
				if (string.Compare(GetName(i), name, StringComparison.OrdinalIgnoreCase) == 0)
					return i;
			throw new IndexOutOfRangeException(ErrorMessages.GetString("ColumnNotFound", name));
		}

		public override Type GetFieldType(int ordinal)
		{
			return PgSqlTypeConverter.GetClrType(Column(ordinal).Type);
		}

		public override string GetDataTypeName(int ordinal)
		{
			int type = Column(ordinal).Type;
			return Enum.IsDefined(typeof(PgSqlType), type) ? ((PgSqlType)type).ToString() : PgSqlTypeMapper.GetTypeName(Column(ordinal).TypeOid);
		}

		public override bool IsDBNull(int ordinal)
		{
			CheckRow();
			Column(ordinal);
			return executor.IsValueNull(row, ordinal);
		}

		public override object GetValue(int ordinal)
		{
			if (IsDBNull(ordinal))
				return DBNull.Value;
			ColumnDescriptor column = Column(ordinal);
			int offset, length;
			byte[] data = executor.GetFieldValueWithOffsets(row, ordinal, out offset, out length);
			if (connection.ProtocolVersion == ProtocolVersion.Ver30 && column.FormatCode == 1)
				return PgSqlTypeConverter.FromBinary(column.Type, data, offset, length, connection.GetProtocol().Encoding);
			return PgSqlTypeConverter.FromText(column.Type, connection.GetProtocol().Encoding.GetString(data, offset, length));
		}

		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
				values[i] = GetValue(i);
			return count;
		}

		/// <summary>The value of an oid-vector or oid-array column as numbers.</summary>
		public int[] GetValues(int ordinal)
		{
			object value = GetValue(ordinal);
			return value == DBNull.Value ? null : (int[])value;
		}

		public override object this[int ordinal]
		{
			get { return GetValue(ordinal); }
		}

		public override object this[string name]
		{
			get { return GetValue(GetOrdinal(name)); }
		}

		public override string GetString(int ordinal)
		{
			object value = GetValue(ordinal);
			return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return GetString(ordinal)[0]; }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
		public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			byte[] data = (byte[])GetValue(ordinal);
			if (buffer == null)
				return data.Length;
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			Buffer.BlockCopy(data, (int)dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			string data = GetString(ordinal);
			if (buffer == null)
				return data.Length;
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override IEnumerator GetEnumerator()
		{
			return new DbEnumerator(this, (Behavior & CommandBehavior.CloseConnection) != 0);
		}

		/// <summary>
		/// One row per column: name, ordinal, .NET and server type, size, and the table column it comes
		/// from; with KeyInfo the catalog gives the table's name, the key, the unique and the serial
		/// columns.
		/// </summary>
		public override DataTable GetSchemaTable()
		{
			DataTable table = new DataTable("SchemaTable");
			foreach (string name in new string[] { "ColumnName", "BaseServerName", "BaseCatalogName", "BaseSchemaName", "BaseTableName", "BaseColumnName" })
				table.Columns.Add(name, typeof(string));
			foreach (string name in new string[] { "ColumnOrdinal", "ColumnSize", "ProviderType", "BaseTableOid" })
				table.Columns.Add(name, typeof(int));
			table.Columns.Add("NumericPrecision", typeof(short));
			table.Columns.Add("NumericScale", typeof(short));
			table.Columns.Add("DataType", typeof(Type));
			foreach (string name in new string[] { "IsLong", "AllowDBNull", "IsReadOnly", "IsUnique", "IsKey", "IsAutoIncrement", "IsRowVersion", "IsExpression", "IsHidden", "IsAliased" })
				table.Columns.Add(name, typeof(bool));
			for (int i = 0; i < FieldCount; i++)
			{
				ColumnDescriptor column = Column(i);
				DataRow row = table.NewRow();
				int size = column.TypeSize > 0 ? column.TypeSize : column.TypeModifier > 4 ? column.TypeModifier - 4 : -1;
				bool numeric = column.Type == (int)PgSqlType.Numeric && column.TypeModifier > 4;
				row["ColumnName"] = column.Name;
				row["ColumnOrdinal"] = i;
				row["ColumnSize"] = numeric ? -1 : size;
				row["NumericPrecision"] = (short)(numeric ? (column.TypeModifier - 4) >> 16 : 0);
				row["NumericScale"] = (short)(numeric ? (column.TypeModifier - 4) & 0xFFFF : 0);
				row["DataType"] = GetFieldType(i);
				row["ProviderType"] = column.Type;
				row["BaseTableOid"] = column.TableOid;
				row["IsLong"] = size < 0 && !numeric;
				row["AllowDBNull"] = true;
				row["IsReadOnly"] = column.TableOid == 0;
				row["IsExpression"] = column.TableOid == 0;
				row["IsUnique"] = row["IsKey"] = row["IsAutoIncrement"] = row["IsRowVersion"] = row["IsHidden"] = row["IsAliased"] = false;
				table.Rows.Add(row);
			}
			if ((Behavior & CommandBehavior.KeyInfo) != 0 && Command != null)
				AddKeyInfo(table);
			return table;
		}

		private void AddKeyInfo(DataTable table)
		{
			Hashtable done = new Hashtable();
			foreach (DataRow row in table.Rows)
			{
				int oid = (int)row["BaseTableOid"];
				if (oid == 0 || done.ContainsKey(oid))
					continue;
				done[oid] = oid;
				PgSqlCommand catalog = new PgSqlCommand(
					"select a.attnum, a.attname, n.nspname, c.relname, a.attnotnull, " +
					"exists(select 1 from pg_index i where i.indrelid = c.oid and i.indisprimary and a.attnum = any(i.indkey)), " +
					"exists(select 1 from pg_index i where i.indrelid = c.oid and i.indisunique and a.attnum = any(i.indkey)), " +
					"coalesce(pg_get_expr(d.adbin, d.adrelid) like 'nextval(%', false) " +
					"from pg_attribute a join pg_class c on c.oid = a.attrelid join pg_namespace n on n.oid = c.relnamespace " +
					"left join pg_attrdef d on d.adrelid = a.attrelid and d.adnum = a.attnum " +
					"where a.attrelid = :oid and a.attnum > 0", Command.Connection);
				catalog.Parameters.AddWithValue("oid", oid);
				using (PgSqlDataReader reader = catalog.ExecuteReader())
				{
					while (reader.Read())
					{
						foreach (DataRow column in table.Rows)
						{
							if ((int)column["BaseTableOid"] != oid || Column((int)column["ColumnOrdinal"]).ColumnNumber != reader.GetInt16(0))
								continue;
							column["BaseColumnName"] = reader.GetString(1);
							column["BaseSchemaName"] = reader.GetString(2);
							column["BaseTableName"] = reader.GetString(3);
							column["AllowDBNull"] = !reader.GetBoolean(4);
							column["IsKey"] = reader.GetBoolean(5);
							column["IsUnique"] = reader.GetBoolean(6);
							column["IsAutoIncrement"] = reader.GetBoolean(7);
							column["IsAliased"] = reader.GetString(1) != (string)column["ColumnName"];
						}
					}
				}
			}
		}
	}
}
