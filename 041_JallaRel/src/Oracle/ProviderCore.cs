// A stand-in for the Oracle provider's core (connection, command, parameters, reader, adapter, command builder,
// transaction, connection string builder, LOB, value types): the provider's core is not in the tree
// and no Oracle client can be had. It holds what needs no server (connection strings, commands with their text and
// parameters, values parsed from text) with the members its callers call; opening a connection, and so all that
// needs the server, throws an OracleException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace JallaRel.Oracle
{
	public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
	{
		public const int DefaultPort = 1521;

		public OracleConnectionStringBuilder()
		{
		}

		public OracleConnectionStringBuilder(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string Server { get { return GetString("Server"); } set { this["Server"] = value; } }
		public string UserId { get { return GetString("User Id"); } set { this["User Id"] = value; } }
		public string Password { get { return GetString("Password"); } set { this["Password"] = value; } }
		public string Home { get { return GetString("Home"); } set { this["Home"] = value; } }
		public string Sid { get { return GetString("Sid"); } set { this["Sid"] = value; } }
		public bool Direct { get { return GetBool("Direct", false); } set { this["Direct"] = value; } }
		public bool Unicode { get { return GetBool("Unicode", false); } set { this["Unicode"] = value; } }
		public bool Pooling { get { return GetBool("Pooling", true); } set { this["Pooling"] = value; } }
		public int Port { get { return GetInt("Port", DefaultPort); } set { this["Port"] = value; } }
		public int ConnectionTimeout { get { return GetInt("Connection Timeout", 15); } set { this["Connection Timeout"] = value; } }

		public OracleConnectMode ConnectMode
		{
			get
			{
				string mode = GetString("Connect Mode");
				return mode.Length == 0 ? OracleConnectMode.Default : (OracleConnectMode)Enum.Parse(typeof(OracleConnectMode), mode, true);
			}
			set { this["Connect Mode"] = value.ToString(); }
		}

		private string GetString(string key)
		{
			object value;
			return TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
		}

		private bool GetBool(string key, bool byDefault)
		{
			string value = GetString(key);
			return value.Length == 0 ? byDefault : (value == "1" || string.Compare(value, "true", true, CultureInfo.InvariantCulture) == 0 || string.Compare(value, "yes", true, CultureInfo.InvariantCulture) == 0);
		}

		private int GetInt(string key, int byDefault)
		{
			string value = GetString(key);
			return value.Length == 0 ? byDefault : int.Parse(value, CultureInfo.InvariantCulture);
		}
	}

	public class OracleConnection : DbConnection, ICloneable
	{
		private string connectionString = "";
		private ConnectionState state = ConnectionState.Closed;

		public OracleConnection()
		{
		}

		public OracleConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public static string[] GetDataSources()
		{
			return new string[0];
		}

		/// <summary>
		/// The error every call that needs the server throws.
		/// </summary>
		internal static OracleException NoClient()
		{
			return new OracleException(0, "No Oracle client is available: the connection cannot be opened.");
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value ?? ""; }
		}

		private OracleConnectionStringBuilder Options
		{
			get { return new OracleConnectionStringBuilder(connectionString); }
		}

		public override string DataSource { get { return Options.Server; } }
		public override string Database { get { return Options.UserId; } }
		public override int ConnectionTimeout { get { return Options.ConnectionTimeout; } }
		public override ConnectionState State { get { return state; } }
		public string UserId { get { return Options.UserId; } }

		public string Password
		{
			get { return Options.Password; }
			set
			{
				OracleConnectionStringBuilder options = Options;
				options.Password = value;
				connectionString = options.ConnectionString;
			}
		}


		public override string ServerVersion
		{
			get { throw new InvalidOperationException("The connection is closed."); }
		}

		public override void Open()
		{
			throw NoClient();
		}

		public override void Close()
		{
			state = ConnectionState.Closed;
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw NoClient();
		}

		public new OracleTransaction BeginTransaction()
		{
			return (OracleTransaction)BeginDbTransaction(IsolationLevel.ReadCommitted);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw NoClient();
		}

		public new OracleCommand CreateCommand()
		{
			return new OracleCommand(null, this);
		}

		protected override DbCommand CreateDbCommand()
		{
			return CreateCommand();
		}

		public object Clone()
		{
			return new OracleConnection(connectionString);
		}
	}

	public sealed class OracleTransaction : DbTransaction
	{
		private readonly OracleConnection connection;
		private readonly IsolationLevel isolationLevel;

		internal OracleTransaction(OracleConnection connection, IsolationLevel isolationLevel)
		{
			this.connection = connection;
			this.isolationLevel = isolationLevel;
		}

		public new OracleConnection Connection { get { return connection; } }
		protected override DbConnection DbConnection { get { return connection; } }
		public override IsolationLevel IsolationLevel { get { return isolationLevel; } }

		public override void Commit()
		{
			throw OracleConnection.NoClient();
		}

		public override void Rollback()
		{
			throw OracleConnection.NoClient();
		}
	}

	public class OracleCommand : DbCommand, ICloneable
	{
		private string commandText = "";
		private CommandType commandType = CommandType.Text;
		private int commandTimeout = 30;
		private OracleConnection connection;
		private OracleTransaction transaction;
		private readonly OracleParameterCollection parameters = new OracleParameterCollection();
		private UpdateRowSource updatedRowSource = UpdateRowSource.Both;
		private bool designTimeVisible = true;

		public OracleCommand()
		{
		}

		public OracleCommand(string commandText)
		{
			CommandText = commandText;
		}

		public OracleCommand(string commandText, OracleConnection connection)
		{
			CommandText = commandText;
			this.connection = connection;
		}

		public override string CommandText
		{
			get { return commandText; }
			set { commandText = value ?? ""; }
		}

		public override CommandType CommandType
		{
			get { return commandType; }
			set { commandType = value; }
		}

		public override int CommandTimeout
		{
			get { return commandTimeout; }
			set { commandTimeout = value; }
		}

		public new OracleConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set { connection = (OracleConnection)value; }
		}

		public new OracleParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction
		{
			get { return transaction; }
			set { transaction = (OracleTransaction)value; }
		}

		public override UpdateRowSource UpdatedRowSource
		{
			get { return updatedRowSource; }
			set { updatedRowSource = value; }
		}

		public override bool DesignTimeVisible
		{
			get { return designTimeVisible; }
			set { designTimeVisible = value; }
		}

		public new OracleParameter CreateParameter()
		{
			return new OracleParameter();
		}

		protected override DbParameter CreateDbParameter()
		{
			return CreateParameter();
		}

		/// <summary>
		/// All execution needs the server: it fails on a closed connection with the provider's error.
		/// </summary>
		private void CheckConnection()
		{
			if (connection == null)
				throw new InvalidOperationException("The command has no connection.");
			throw OracleConnection.NoClient();
		}

		public override int ExecuteNonQuery()
		{
			CheckConnection();
			return 0;
		}

		public override object ExecuteScalar()
		{
			CheckConnection();
			return null;
		}

		public new OracleDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		public new OracleDataReader ExecuteReader(CommandBehavior behavior)
		{
			CheckConnection();
			return null;
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return ExecuteReader(behavior);
		}

		public override void Prepare()
		{
			CheckConnection();
		}

		/// <summary>
		/// Fills Parameters with the arguments of the stored procedure CommandText names, as the server
		/// describes them (OraclePackageBase calls it under this name).
		/// </summary>
		internal void i()
		{
			CheckConnection();
		}

		public override void Cancel()
		{
		}

		public object Clone()
		{
			OracleCommand clone = new OracleCommand(commandText, connection);
			clone.commandType = commandType;
			clone.commandTimeout = commandTimeout;
			foreach (OracleParameter parameter in parameters)
				clone.parameters.Add(parameter.Clone());
			return clone;
		}
	}

	[TypeConverter(typeof(OracleParameterConverter))]
	public sealed class OracleParameter : DbParameter, ICloneable
	{
		private string parameterName = "";
		private OracleDbType oracleDbType = OracleDbType.VarChar;
		private DbType dbType = DbType.String;
		private ParameterDirection direction = ParameterDirection.Input;
		// Nullable unless told otherwise: OracleParameterConverter writes the short constructor calls for that default.
		private bool isNullable = true;
		private int size;
		private string sourceColumn = "";
		private bool sourceColumnNullMapping;
		private DataRowVersion sourceVersion = DataRowVersion.Current;
		private object value;
		private int arrayLength;
		private string objectTypeName;
		private byte precision, scale;

		public OracleParameter()
		{
		}

		public OracleParameter(string parameterName, object value)
		{
			ParameterName = parameterName;
			this.value = value;
		}

		public OracleParameter(string parameterName, OracleDbType oracleDbType)
		{
			ParameterName = parameterName;
			OracleDbType = oracleDbType;
		}

		public OracleParameter(string parameterName, OracleDbType oracleDbType, int size)
			: this(parameterName, oracleDbType)
		{
			this.size = size;
		}

		public OracleParameter(string parameterName, OracleDbType oracleDbType, int size, string sourceColumn)
			: this(parameterName, oracleDbType, size)
		{
			SourceColumn = sourceColumn;
		}

		public OracleParameter(string parameterName, OracleDbType oracleDbType, int size, ParameterDirection direction,
			bool isNullable, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value)
			: this(parameterName, oracleDbType, size, sourceColumn)
		{
			this.direction = direction;
			this.isNullable = isNullable;
			this.precision = precision;
			this.scale = scale;
			this.sourceVersion = sourceVersion;
			this.value = value;
		}

		public OracleParameter(string parameterName, OracleDbType oracleDbType, int size, ParameterDirection direction,
			bool isNullable, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value,
			int arrayLength, string objectTypeName)
			: this(parameterName, oracleDbType, size, direction, isNullable, precision, scale, sourceColumn, sourceVersion, value)
		{
			this.arrayLength = arrayLength;
			this.objectTypeName = objectTypeName;
		}

		public override string ParameterName
		{
			get { return parameterName; }
			set { parameterName = value ?? ""; }
		}

		public OracleDbType OracleDbType
		{
			get { return oracleDbType; }
			set { oracleDbType = value; dbType = ToDbType(value); }
		}

		public override DbType DbType
		{
			get { return dbType; }
			set { dbType = value; oracleDbType = ToOracleDbType(value); }
		}

		public override ParameterDirection Direction { get { return direction; } set { direction = value; } }
		public override bool IsNullable { get { return isNullable; } set { isNullable = value; } }
		public override int Size { get { return size; } set { size = value; } }
		public override string SourceColumn { get { return sourceColumn; } set { sourceColumn = value ?? ""; } }
		public override bool SourceColumnNullMapping { get { return sourceColumnNullMapping; } set { sourceColumnNullMapping = value; } }
		public override DataRowVersion SourceVersion { get { return sourceVersion; } set { sourceVersion = value; } }
		public override object Value { get { return value; } set { this.value = value; } }
		/// <summary>The number of elements bound when the value is an array (PL/SQL table).</summary>
		public int ArrayLength { get { return arrayLength; } set { arrayLength = value; } }
		/// <summary>The server's name of the object type an Object parameter holds.</summary>
		public string ObjectTypeName { get { return objectTypeName; } set { objectTypeName = value; } }
		public override byte Precision { get { return precision; } set { precision = value; } }
		public override byte Scale { get { return scale; } set { scale = value; } }

		public override void ResetDbType()
		{
			OracleDbType = OracleDbType.VarChar;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return parameterName;
		}

		private static DbType ToDbType(OracleDbType type)
		{
			switch (type)
			{
				case OracleDbType.Integer: return DbType.Int32;
				case OracleDbType.Int16: return DbType.Int16;
				case OracleDbType.Number: return DbType.Decimal;
				case OracleDbType.Double: return DbType.Double;
				case OracleDbType.Float: return DbType.Single;
				case OracleDbType.Date:
				case OracleDbType.TimeStamp:
				case OracleDbType.TimeStampLTZ:
				case OracleDbType.TimeStampTZ: return DbType.DateTime;
				case OracleDbType.Blob:
				case OracleDbType.BFile:
				case OracleDbType.Raw:
				case OracleDbType.LongRaw: return DbType.Binary;
				case OracleDbType.Boolean: return DbType.Boolean;
				case OracleDbType.Char:
				case OracleDbType.NChar: return DbType.StringFixedLength;
				case OracleDbType.Cursor:
				case OracleDbType.Object:
				case OracleDbType.Array:
				case OracleDbType.Table:
				case OracleDbType.Ref: return DbType.Object;
				default: return DbType.String;
			}
		}

		private static OracleDbType ToOracleDbType(DbType type)
		{
			switch (type)
			{
				case DbType.Int16: return OracleDbType.Int16;
				case DbType.Int32: return OracleDbType.Integer;
				case DbType.Byte:
				case DbType.SByte:
				case DbType.UInt16:
				case DbType.UInt32:
				case DbType.Int64:
				case DbType.UInt64:
				case DbType.Decimal:
				case DbType.Currency:
				case DbType.VarNumeric: return OracleDbType.Number;
				case DbType.Double: return OracleDbType.Double;
				case DbType.Single: return OracleDbType.Float;
				case DbType.Date:
				case DbType.DateTime: return OracleDbType.Date;
				case DbType.DateTime2:
				case DbType.Time: return OracleDbType.TimeStamp;
				case DbType.DateTimeOffset: return OracleDbType.TimeStampTZ;
				case DbType.Binary: return OracleDbType.Raw;
				case DbType.Boolean: return OracleDbType.Boolean;
				case DbType.StringFixedLength:
				case DbType.AnsiStringFixedLength: return OracleDbType.Char;
				case DbType.Xml: return OracleDbType.Xml;
				default: return OracleDbType.VarChar;
			}
		}
	}

	public sealed class OracleParameterCollection : DbParameterCollection
	{
		private readonly List<OracleParameter> items = new List<OracleParameter>();

		public new OracleParameter this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public new OracleParameter this[string parameterName]
		{
			get { return items[IndexOfName(parameterName)]; }
			set { items[IndexOfName(parameterName)] = value; }
		}

		public OracleParameter Add(OracleParameter parameter)
		{
			items.Add(parameter);
			return parameter;
		}

		public OracleParameter Add(string parameterName, object value)
		{
			return Add(new OracleParameter(parameterName, value));
		}

		public OracleParameter Add(string parameterName, OracleDbType type)
		{
			return Add(new OracleParameter(parameterName, type));
		}

		public OracleParameter Add(string parameterName, OracleDbType type, int size)
		{
			return Add(new OracleParameter(parameterName, type, size));
		}

		public override int Add(object value)
		{
			items.Add((OracleParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach (object value in values)
				Add(value);
		}

		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains(value as OracleParameter); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
		public override int Count { get { return items.Count; } }
		public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override int IndexOf(object value) { return items.IndexOf(value as OracleParameter); }
		public override void Insert(int index, object value) { items.Insert(index, (OracleParameter)value); }
		public override bool IsFixedSize { get { return false; } }
		public override bool IsReadOnly { get { return false; } }
		public override bool IsSynchronized { get { return false; } }
		public override void Remove(object value) { items.Remove((OracleParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOfName(parameterName)); }
		public override object SyncRoot { get { return items; } }

		/// <summary>
		/// Names match without case and without a leading ':' (the bind mark of Oracle SQL).
		/// </summary>
		public override int IndexOf(string parameterName)
		{
			string name = (parameterName ?? "").TrimStart(':');
			for (int i = 0; i < items.Count; i++)
				if (string.Compare(items[i].ParameterName.TrimStart(':'), name, true, CultureInfo.InvariantCulture) == 0)
					return i;
			return -1;
		}

		private int IndexOfName(string parameterName)
		{
			int index = IndexOf(parameterName);
			if (index < 0)
				throw new IndexOutOfRangeException("Parameter '" + parameterName + "' is not found.");
			return index;
		}

		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string parameterName) { return items[IndexOfName(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { items[index] = (OracleParameter)value; }
		protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOfName(parameterName)] = (OracleParameter)value; }
	}

	/// <summary>
	/// A BLOB, CLOB or NCLOB value. A new one is a temporary LOB on the server, so making one fails here.
	/// </summary>
	public sealed class OracleLob : System.IO.Stream
	{
		public OracleLob(OracleConnection connection, OracleDbType type)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			if (type != OracleDbType.Blob && type != OracleDbType.Clob && type != OracleDbType.NClob)
				throw new ArgumentException("A LOB is a Blob, Clob or NClob.", "type");
			throw OracleConnection.NoClient();
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { return 0; } }
		public override long Position { get { return 0; } set { throw OracleConnection.NoClient(); } }
		public override void Flush() { }
		public override int Read(byte[] buffer, int offset, int count) { throw OracleConnection.NoClient(); }
		public override long Seek(long offset, System.IO.SeekOrigin origin) { throw OracleConnection.NoClient(); }
		public override void SetLength(long value) { throw OracleConnection.NoClient(); }
		public override void Write(byte[] buffer, int offset, int count) { throw OracleConnection.NoClient(); }
	}

	/// <summary>
	/// A reader comes only from a command run on the server, so none is ever made here.
	/// </summary>
	public sealed class OracleDataReader : DbDataReader
	{
		private OracleDataReader()
		{
		}

		public override int Depth { get { return 0; } }
		public override int FieldCount { get { return 0; } }
		public override bool HasRows { get { return false; } }
		public override bool IsClosed { get { return true; } }
		public override int RecordsAffected { get { return -1; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public override bool NextResult() { return false; }
		public override bool Read() { return false; }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
		public override DataTable GetSchemaTable() { return null; }
		public override string GetName(int ordinal) { throw new IndexOutOfRangeException(); }
		public override int GetOrdinal(string name) { throw new IndexOutOfRangeException(name); }
		public override string GetDataTypeName(int ordinal) { throw new IndexOutOfRangeException(); }
		public override Type GetFieldType(int ordinal) { throw new IndexOutOfRangeException(); }
		public override object GetValue(int ordinal) { throw new IndexOutOfRangeException(); }
		public override int GetValues(object[] values) { return 0; }
		public override bool IsDBNull(int ordinal) { return GetValue(ordinal) == null; }
		public override bool GetBoolean(int ordinal) { return (bool)GetValue(ordinal); }
		public override byte GetByte(int ordinal) { return (byte)GetValue(ordinal); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { GetValue(ordinal); return 0; }
		public override char GetChar(int ordinal) { return (char)GetValue(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { GetValue(ordinal); return 0; }
		public override DateTime GetDateTime(int ordinal) { return (DateTime)GetValue(ordinal); }
		public override decimal GetDecimal(int ordinal) { return (decimal)GetValue(ordinal); }
		public override double GetDouble(int ordinal) { return (double)GetValue(ordinal); }
		public override float GetFloat(int ordinal) { return (float)GetValue(ordinal); }
		public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
		public override short GetInt16(int ordinal) { return (short)GetValue(ordinal); }
		public override int GetInt32(int ordinal) { return (int)GetValue(ordinal); }
		public override long GetInt64(int ordinal) { return (long)GetValue(ordinal); }
		public override string GetString(int ordinal) { return (string)GetValue(ordinal); }
	}

	/// <summary>
	/// Builds the insert, update and delete commands of an adapter from its select command (System.Data's
	/// builder does the work; it reads the select's schema, so it needs the server too).
	/// </summary>
	public sealed class OracleCommandBuilder : DbCommandBuilder
	{
		public OracleCommandBuilder()
		{
			Quoted = true;
		}

		public OracleCommandBuilder(OracleDataAdapter adapter)
			: this()
		{
			DataAdapter = adapter;
		}

		public new OracleDataAdapter DataAdapter
		{
			get { return (OracleDataAdapter)base.DataAdapter; }
			set { base.DataAdapter = value; }
		}

		/// <summary>
		/// Whether the built commands put table and column names in double quotes.
		/// </summary>
		public bool Quoted
		{
			get { return QuotePrefix == "\""; }
			set { QuotePrefix = QuoteSuffix = value ? "\"" : ""; }
		}

		public new OracleCommand GetInsertCommand() { return (OracleCommand)base.GetInsertCommand(); }
		public new OracleCommand GetUpdateCommand() { return (OracleCommand)base.GetUpdateCommand(); }
		public new OracleCommand GetDeleteCommand() { return (OracleCommand)base.GetDeleteCommand(); }

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
		{
		}

		protected override string GetParameterName(int parameterOrdinal)
		{
			return ":p" + parameterOrdinal.ToString(CultureInfo.InvariantCulture);
		}

		protected override string GetParameterName(string parameterName)
		{
			return ":" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal)
		{
			return GetParameterName(parameterOrdinal);
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
		{
			// Called with the old adapter (to let it go) before the new one is taken.
			OracleDataAdapter oracleAdapter = (OracleDataAdapter)adapter;
			if (adapter == base.DataAdapter)
				oracleAdapter.Updating -= OnRowUpdating;
			else
				oracleAdapter.Updating += OnRowUpdating;
		}

		private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
		{
			RowUpdatingHandler(e);
		}
	}

	public class OracleDataAdapter : DbDataAdapter
	{
		internal event EventHandler<RowUpdatingEventArgs> Updating;

		protected override void OnRowUpdating(RowUpdatingEventArgs value)
		{
			if (Updating != null)
				Updating(this, value);
		}

		protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			return new OracleRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			return new OracleRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
		}

		public OracleDataAdapter()
		{
		}

		public OracleDataAdapter(OracleCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}

		public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
		{
			SelectCommand = new OracleCommand(selectCommandText, selectConnection);
		}

		public new OracleCommand SelectCommand
		{
			get { return (OracleCommand)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}

		public new OracleCommand InsertCommand
		{
			get { return (OracleCommand)base.InsertCommand; }
			set { base.InsertCommand = value; }
		}

		public new OracleCommand UpdateCommand
		{
			get { return (OracleCommand)base.UpdateCommand; }
			set { base.UpdateCommand = value; }
		}

		public new OracleCommand DeleteCommand
		{
			get { return (OracleCommand)base.DeleteCommand; }
			set { base.DeleteCommand = value; }
		}
	}

	// The value types, as the type converters (OracleDbTypeConverter, OracleRawTypeConverter) make them from
	// the text typed in a property grid; each shows as the text it is parsed from.

	public struct OracleNumber
	{
		private readonly decimal value;

		public OracleNumber(decimal value)
		{
			this.value = value;
		}

		public static OracleNumber Parse(string s)
		{
			return new OracleNumber(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		public override string ToString()
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}

	public struct OracleDate
	{
		private readonly DateTime value;

		public OracleDate(DateTime value)
		{
			this.value = value;
		}

		public static OracleDate Parse(string s)
		{
			return new OracleDate(DateTime.Parse(s, CultureInfo.InvariantCulture));
		}

		public override string ToString()
		{
			return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A TIMESTAMP, TIMESTAMP WITH TIME ZONE or WITH LOCAL TIME ZONE value. Only a text with a zone (+hh:mm,
	/// -hh:mm or Z at its end) is a TimeStampTZ.
	/// </summary>
	public struct OracleTimeStamp
	{
		private static readonly Regex Zone = new Regex(@"(Z|[+-]\d{1,2}:\d{2})$");
		private readonly DateTimeOffset value;
		private readonly OracleDbType type;

		public OracleTimeStamp(DateTimeOffset value, OracleDbType type)
		{
			this.value = value;
			this.type = type;
		}

		public static OracleTimeStamp Parse(string s, OracleDbType type)
		{
			string text = (s ?? "").Trim();
			if (type == OracleDbType.TimeStampTZ)
			{
				if (!Zone.IsMatch(text))
					throw new FormatException("A TIMESTAMP WITH TIME ZONE needs its zone: " + s);
				return new OracleTimeStamp(DateTimeOffset.Parse(text, CultureInfo.InvariantCulture), type);
			}
			DateTime local = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.None);
			return new OracleTimeStamp(new DateTimeOffset(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), TimeSpan.Zero), type);
		}

		public override string ToString()
		{
			string text = value.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
			return type == OracleDbType.TimeStampTZ ? text + " " + value.ToString("zzz", CultureInfo.InvariantCulture) : text;
		}
	}

	/// <summary>
	/// INTERVAL DAY TO SECOND, written [+|-]D HH:MI:SS[.FF].
	/// </summary>
	public struct OracleIntervalDS
	{
		private static readonly Regex Text = new Regex(@"^([+-])?(\d+) (\d{1,2}):(\d{1,2}):(\d{1,2})(\.\d{1,9})?$");
		private readonly TimeSpan value;

		public OracleIntervalDS(TimeSpan value)
		{
			this.value = value;
		}

		public static OracleIntervalDS Parse(string s)
		{
			Match m = Text.Match((s ?? "").Trim());
			if (!m.Success || int.Parse(m.Groups[3].Value) > 23 || int.Parse(m.Groups[4].Value) > 59 || int.Parse(m.Groups[5].Value) > 59)
				throw new FormatException("Not an INTERVAL DAY TO SECOND: " + s);
			double fraction = m.Groups[6].Success ? double.Parse("0" + m.Groups[6].Value, CultureInfo.InvariantCulture) : 0;
			TimeSpan span = new TimeSpan(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value),
				int.Parse(m.Groups[5].Value)) + TimeSpan.FromTicks((long)Math.Round(fraction * TimeSpan.TicksPerSecond));
			return new OracleIntervalDS(m.Groups[1].Value == "-" ? span.Negate() : span);
		}

		public override string ToString()
		{
			TimeSpan span = value.Duration();
			return (value < TimeSpan.Zero ? "-" : "+") + span.Days.ToString(CultureInfo.InvariantCulture) + " " +
				span.ToString(@"hh\:mm\:ss\.fffffff", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// INTERVAL YEAR TO MONTH, written [+|-]Y-M.
	/// </summary>
	public struct OracleIntervalYM
	{
		private static readonly Regex Text = new Regex(@"^([+-])?(\d+)-(\d{1,2})$");
		private readonly int months;

		public OracleIntervalYM(int years, int months)
		{
			this.months = years * 12 + months;
		}

		public static OracleIntervalYM Parse(string s)
		{
			Match m = Text.Match((s ?? "").Trim());
			if (!m.Success || int.Parse(m.Groups[3].Value) > 11)
				throw new FormatException("Not an INTERVAL YEAR TO MONTH: " + s);
			int sign = m.Groups[1].Value == "-" ? -1 : 1;
			return new OracleIntervalYM(sign * int.Parse(m.Groups[2].Value), sign * int.Parse(m.Groups[3].Value));
		}

		public override string ToString()
		{
			int total = Math.Abs(months);
			return (months < 0 ? "-" : "+") + (total / 12).ToString(CultureInfo.InvariantCulture) + "-" + (total % 12).ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A RAW value, written as its bytes in hex.
	/// </summary>
	public struct OracleBinary
	{
		private readonly byte[] value;

		public OracleBinary(byte[] value)
		{
			this.value = value;
		}

		public byte[] Value { get { return value; } }

		public static OracleBinary Parse(string s)
		{
			string text = (s ?? "").Trim();
			if (text.Length % 2 != 0)
				throw new FormatException("A RAW value has two hex digits a byte: " + s);
			byte[] bytes = new byte[text.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = byte.Parse(text.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return new OracleBinary(bytes);
		}

		public override string ToString()
		{
			if (value == null)
				return "";
			StringBuilder text = new StringBuilder(value.Length * 2);
			foreach (byte b in value)
				text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
			return text.ToString();
		}
	}

	/// <summary>
	/// An instance of an object type; describing the type needs the server, so making one fails here.
	/// </summary>
	public sealed class OracleObject
	{
		private readonly Dictionary<string, object> attributes = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public OracleObject(string typeName, OracleConnection connection)
		{
			if (string.IsNullOrEmpty(typeName))
				throw new ArgumentException("The object type name is empty.", "typeName");
			if (connection == null)
				throw new ArgumentNullException("connection");
			throw OracleConnection.NoClient();
		}

		public object this[string attributeName]
		{
			get { return attributes[attributeName]; }
			set { attributes[attributeName] = value; }
		}
	}

	/// <summary>
	/// A REF, by the text the server gives it; following it needs the server.
	/// </summary>
	public sealed class OracleRef
	{
		private readonly string text;

		public OracleRef(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}

	/// <summary>
	/// An XMLType value, by its text.
	/// </summary>
	public sealed class OracleXml
	{
		private readonly string value;

		public OracleXml(string value)
		{
			this.value = value;
		}

		public override string ToString()
		{
			return value;
		}
	}
}
