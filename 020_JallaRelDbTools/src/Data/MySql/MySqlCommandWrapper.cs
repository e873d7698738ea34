using System;
using System.Data;
using JallaRel.MySql;

namespace JallaRel.DbTools.Data.MySql
{
	/// <summary>
	/// The command the object model runs its catalog SQL through: the provider's MySqlCommand with
	/// the tools' extras (parameter check, page reader) mapped onto the provider's own members.
	/// </summary>
	public class MySqlCommandWrapper : MySqlCommand, IDbCommandWrapper, JallaRel.Data.IDbCommandExtension
	{
		private bool isExecuting;

		public MySqlCommandWrapper(string commandText, MySqlConnection connection)
			: base(commandText, connection)
		{
		}

		public bool IsExecuting
		{
			get { return isExecuting; }
		}

		/// <summary>Reads a stored procedure's parameters from the server before each call.</summary>
		public bool ParameterCheck
		{
			get { return AutoDeriveParameters; }
			set { AutoDeriveParameters = value; }
		}

		/// <summary>Fills Parameters with those of the procedure named by CommandText; a text's are those given to it.</summary>
		public void CreateParameters()
		{
			if (CommandType == CommandType.StoredProcedure)
				DeriveParameters(CommandText);
		}

		public IDataReader ExecutePageReader(CommandBehavior behavior, int startRecord, int maxRecords)
		{
			isExecuting = true;
			try
			{
				return new NullAsDefaultReader(ExecuteReader(behavior, startRecord, maxRecords));
			}
			finally
			{
				isExecuting = false;
			}
		}

		IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior)
		{
			isExecuting = true;
			try
			{
				return new NullAsDefaultReader(ExecuteReader(behavior));
			}
			finally
			{
				isExecuting = false;
			}
		}

		int IDbCommand.ExecuteNonQuery()
		{
			isExecuting = true;
			try
			{
				return ExecuteNonQuery();
			}
			finally
			{
				isExecuting = false;
			}
		}
	}

	/// <summary>
	/// The model reads catalog rows with typed getters and takes a NULL as the type's default (an
	/// empty string, DateTime.MinValue, 0), and GetChar as the first character of the value's text, as the
	/// provider it was written for gave them; this provider's reader throws instead.
	/// </summary>
	internal class NullAsDefaultReader : IDataReader
	{
		private readonly IDataReader reader;

		public NullAsDefaultReader(IDataReader reader) { this.reader = reader; }

		private T Get<T>(int i, Func<int, T> get) { return reader.IsDBNull(i) ? default(T) : get(i); }

		public string GetString(int i) { return reader.IsDBNull(i) ? string.Empty : reader.GetString(i); }
		public DateTime GetDateTime(int i) { return Get(i, reader.GetDateTime); }
		public bool GetBoolean(int i) { return Get(i, reader.GetBoolean); }
		public byte GetByte(int i) { return Get(i, reader.GetByte); }
		public char GetChar(int i)
		{
			object value = reader.GetValue(i);
			string text = value is byte[] ? System.Text.Encoding.UTF8.GetString((byte[])value) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			return text.Length > 0 ? text[0] : '\0';
		}
		public decimal GetDecimal(int i) { return Get(i, reader.GetDecimal); }
		public double GetDouble(int i) { return Get(i, reader.GetDouble); }
		public float GetFloat(int i) { return Get(i, reader.GetFloat); }
		public Guid GetGuid(int i) { return Get(i, reader.GetGuid); }
		public short GetInt16(int i) { return Get(i, reader.GetInt16); }
		public int GetInt32(int i) { return Get(i, reader.GetInt32); }
		public long GetInt64(int i) { return Get(i, reader.GetInt64); }

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
		public IDataReader GetData(int i) { return reader.GetData(i); }
		public string GetDataTypeName(int i) { return reader.GetDataTypeName(i); }
		public Type GetFieldType(int i) { return reader.GetFieldType(i); }
		public string GetName(int i) { return reader.GetName(i); }
		public int GetOrdinal(string name) { return reader.GetOrdinal(name); }
		public object GetValue(int i) { return reader.GetValue(i); }
		public int GetValues(object[] values) { return reader.GetValues(values); }
		public bool IsDBNull(int i) { return reader.IsDBNull(i); }
		public int FieldCount { get { return reader.FieldCount; } }
		public object this[int i] { get { return reader[i]; } }
		public object this[string name] { get { return reader[name]; } }
		public int Depth { get { return reader.Depth; } }
		public bool IsClosed { get { return reader.IsClosed; } }
		public int RecordsAffected { get { return reader.RecordsAffected; } }
		public void Close() { reader.Close(); }
		public DataTable GetSchemaTable() { return reader.GetSchemaTable(); }
		public bool NextResult() { return reader.NextResult(); }
		public bool Read() { return reader.Read(); }
		public void Dispose() { reader.Dispose(); }
	}
}
