using System;
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>The options of a PostgreSQL connection string, read through PgSqlConnectionStringBuilder.</summary>
	internal sealed class PgSqlConnectionOptions : DbConnectionOptions
	{
		private readonly PgSqlConnectionStringBuilder builder;
		private readonly DbConnectionPoolOptions poolOptions;

		public PgSqlConnectionOptions(string connectionString) : base(connectionString)
		{
			builder = new PgSqlConnectionStringBuilder(connectionString);
			poolOptions = new DbConnectionPoolOptions(builder.MinPoolSize, builder.MaxPoolSize, builder.ConnectionLifetime);
		}

		public override bool Pooling { get { return builder.Pooling; } }
		public override DbConnectionPoolOptions PoolOptions { get { return poolOptions; } }
		public string UserId { get { return builder.UserId; } }
		public string Password { get { return builder.Password; } }
		public string Host { get { return builder.Host; } }
		public int Port { get { return builder.Port; } }
		public string Database { get { return builder.Database; } }
		public string Schema { get { return builder.Schema; } }
		public int ConnectionTimeout { get { return builder.ConnectionTimeout; } }
		public bool Unicode { get { return builder.Unicode; } }
		public string Charset { get { return builder.Charset; } }
		public ProtocolVersion Protocol { get { return builder.Protocol; } }
	}

	/// <summary>Makes the PostgreSQL sessions.</summary>
	internal sealed class PgSqlConnectionFactory : DbConnectionFactory
	{
		public override DbConnectionOptions CreateOptions(string connectionString)
		{
			return new PgSqlConnectionOptions(connectionString);
		}

		public override DbConnectionInternal Create(DbConnectionPool pool, DbConnectionOptions options)
		{
			PgSqlConnectionContext context = new PgSqlConnectionContext(pool, (PgSqlConnectionOptions)options);
			context.Connect();
			return context;
		}

		/// <summary>
		/// A pooled session loads its data once, on its first open (PgSqlConnection.Open loads it on
		/// every open of a session that is not pooled).
		/// </summary>
		protected override void Activated(DbConnectionInternal connection)
		{
			PgSqlConnectionContext context = (PgSqlConnectionContext)connection;
			if (context.Pool != null && !context.DataLoaded)
				context.LoadData();
		}
	}

	internal static class ConnectionFactories
	{
		public static readonly DbConnectionFactory Default = new PgSqlConnectionFactory();
	}

	/// <summary>
	/// A session over the frontend/backend protocol: the message stream, the protocol version
	/// spoken, and what the server sends besides replies (notices, notifications).
	/// </summary>
	internal abstract class ProtocolConnection : DbConnectionInternal
	{
		protected PgSqlMessageStream stream;
		protected ProtocolVersion protocolVersion = ProtocolVersion.Ver30;
		private readonly ArrayList staleNames = new ArrayList();
		private PgSqlCommandExecutor pendingExecutor;
		private bool broken;

		protected ProtocolConnection(DbConnectionPool pool, DbConnectionOptions options) : base(pool, options)
		{
		}

		public PgSqlMessageStream GetProtocol()
		{
			return stream;
		}

		public ProtocolVersion ProtocolVersion
		{
			get { return protocolVersion; }
		}

		public override bool CanBePooled
		{
			get { return !broken && stream != null && !stream.IsClosed; }
		}

		/// <summary>Keeps the statement and portal names of an executor closed while the session was busy.</summary>
		public void KeepStaleNames(PgSqlCommandExecutor executor)
		{
			lock (staleNames)
			{
				if (executor.PortalName != null)
					staleNames.Add(new object[] { 'P', executor.PortalName });
				if (executor.StatementName != null)
					staleNames.Add(new object[] { 'S', executor.StatementName });
			}
			executor.PortalName = null;
			executor.StatementName = null;
		}

		/// <summary>Closes on the server the names kept by KeepStaleNames.</summary>
		public void ReleaseStaleNames()
		{
			object[] names;
			lock (staleNames)
			{
				names = staleNames.ToArray();
				staleNames.Clear();
			}
			if (names.Length == 0 || protocolVersion != ProtocolVersion.Ver30)
				return;
			PgSqlCommandExecutor executor = new PgSqlCommandExecutor(this);
			foreach (object[] name in names)
			{
				if ((char)name[0] == 'P')
					executor.SendClosePortal((string)name[1]);
				else
					executor.SendCloseStatement((string)name[1]);
			}
			executor.SendSync(true, false);
			GC.SuppressFinalize(executor);
		}

		/// <summary>Registers the executor whose replies are still to be read.</summary>
		public void SetPendingExecutor(PgSqlCommandExecutor executor)
		{
			pendingExecutor = executor;
		}

		/// <summary>The session can no longer be trusted (a cancel failed): it is closed.</summary>
		public void MarkBroken()
		{
			broken = true;
			if (stream != null)
				stream.Close();
		}

		public void SaveWarnings(PgSqlErrorCollection warnings)
		{
			PgSqlConnection owner = Owner as PgSqlConnection;
			if (owner != null)
				owner.OnInfoMessage(warnings);
		}

		public void SaveNotifications(int processId, string condition, string additionalInformation)
		{
			PgSqlConnection owner = Owner as PgSqlConnection;
			if (owner != null)
				owner.OnNotification(processId, condition, additionalInformation);
		}

		public void OnExceptionCaught(Exception exception)
		{
			if (stream == null || stream.IsClosed)
				broken = true;
		}

		/// <summary>Notes the exception; true when it broke the session.</summary>
		public bool CatchException(Exception exception)
		{
			OnExceptionCaught(exception);
			return !CanBePooled;
		}

		public override void Dispose()
		{
			if (stream == null || stream.IsClosed)
				return;
			try
			{
				stream.WriteMessageType('X');
				stream.WriteInt32(4);
				stream.SendMessage();
			}
			catch (PgSqlException)
			{
				// The server went away first.
			}
			stream.Close();
		}
	}

	/// <summary>A PostgreSQL session: signs in with the options of its connection string.</summary>
	internal sealed class PgSqlConnectionContext : ProtocolConnection
	{
		private string serverVersion = string.Empty;
		private string serverVersionNormalized = string.Empty;
		private string databaseName = string.Empty;
		private int processId;
		private int secretKey;
		private PgSqlMetaDataFactory metaDataFactory;
		private bool dataLoaded;

		public PgSqlConnectionContext(DbConnectionPool pool, PgSqlConnectionOptions options) : base(pool, options)
		{
		}

		public new PgSqlConnectionOptions ConnectionOptions
		{
			get { return (PgSqlConnectionOptions)base.ConnectionOptions; }
		}

		public override string ServerVersion { get { return serverVersion; } }
		public override string ServerVersionNormalized { get { return serverVersionNormalized; } }
		public string DatabaseNameCurrent { get { return databaseName; } }
		public int ProcessId { get { return processId; } }

		/// <summary>
		/// Opens the socket, sends the start-up message (protocol 3.0 unless 2.0 is asked for),
		/// signs in and reads the server's start-up replies; then reads the server's version and the
		/// current database.
		/// </summary>
		public void Connect()
		{
			PgSqlConnectionOptions options = ConnectionOptions;
			Encoding encoding = options.Unicode || options.Charset.ToUpperInvariant() == "UTF8" || options.Charset.ToUpperInvariant() == "UNICODE"
				? Encoding.UTF8 : Encoding.Default;
			protocolVersion = options.Protocol == ProtocolVersion.Ver20 ? ProtocolVersion.Ver20 : ProtocolVersion.Ver30;
			stream = new PgSqlMessageStream(options.Host, options.Port, options.ConnectionTimeout, encoding);
			try
			{
				SendStartup(options, encoding);
				PgSqlMessageProcessor processor = new PgSqlMessageProcessor(this, protocolVersion);
				processor.Authenticate(options.UserId, options.Password);
				processor.ProcessStartupResponses(ref processId, ref secretKey);
				processor.ReadUntilReady();
				string[] row = QueryRow("select current_setting('server_version'), current_database()");
				serverVersion = row[0];
				serverVersionNormalized = PgSqlTypeConverter.NormalizeVersionString(serverVersion);
				databaseName = row[1];
			}
			catch
			{
				stream.Close();
				throw;
			}
		}

		private void SendStartup(PgSqlConnectionOptions options, Encoding encoding)
		{
			string charset = encoding == Encoding.UTF8 ? "UTF8" : options.Charset;
			if (protocolVersion == ProtocolVersion.Ver30)
			{
				ArrayList pairs = new ArrayList();
				pairs.Add("user"); pairs.Add(options.UserId);
				if (!Utils.IsEmpty(options.Database)) { pairs.Add("database"); pairs.Add(options.Database); }
				if (!Utils.IsEmpty(charset)) { pairs.Add("client_encoding"); pairs.Add(charset); }
				int length = 4 + 4 + 1;
				foreach (string item in pairs)
					length += encoding.GetByteCount(item) + 1;
				stream.WriteInt32(length);
				stream.WriteInt32(3 << 16);
				foreach (string item in pairs)
					stream.WriteString(item);
				stream.WriteBytes(new byte[1]);
			}
			else
			{
				// The 2.0 start-up packet: fixed fields of 64 bytes (user 32) after the version.
				stream.WriteInt32(296);
				stream.WriteInt32(2 << 16);
				WriteFixed(options.Database, 64);
				WriteFixed(options.UserId, 32);
				WriteFixed(string.Empty, 64);
				WriteFixed(string.Empty, 64);
				WriteFixed(string.Empty, 64);
			}
			stream.SendMessage();
		}

		private void WriteFixed(string value, int length)
		{
			byte[] bytes = new byte[length];
			stream.Encoding.GetBytes(value, 0, Math.Min(value.Length, length - 1), bytes, 0);
			stream.WriteBytes(bytes);
		}

		/// <summary>Runs a statement through the simple query; returns the first row as text, or null.</summary>
		internal string[] QueryRow(string sql)
		{
			PgSqlCommandExecutor executor = new PgSqlCommandExecutor(this, sql);
			executor.SendCommandText(true);
			while (!executor.AtReadyState)
				executor.ReadResponses(true);
			GC.SuppressFinalize(executor);
			if (executor.GetRowCount() == 0)
				return null;
			string[] row = new string[executor.GetColumnCount()];
			for (int i = 0; i < row.Length; i++)
			{
				int offset, length;
				byte[] data = executor.GetFieldValueWithOffsets(0, i, out offset, out length);
				row[i] = data == null || length < 0 ? null : stream.Encoding.GetString(data, offset, length);
			}
			return row;
		}

		/// <summary>
		/// Runs a statement through the extended query: parse and describe (the server gives the
		/// parameter types), bind the values (binary for the types the type mapper knows, else text),
		/// execute; the reader holds the rows.
		/// </summary>
		internal PgSqlDataReader ExecuteReader(PgSqlCommand command, string text, object[] values, int timeout, CommandBehavior behavior)
		{
			ReleaseStaleNames();
			PgSqlCommandExecutor executor = new PgSqlCommandExecutor(this, text, true);
			executor.SetTimeout(timeout);
			if (protocolVersion == ProtocolVersion.Ver30)
			{
				executor.PrepareStatement();
				ColumnDescriptor[] types = executor.GetParameterDescriptors();
				int count = types == null ? 0 : types.Length;
				if (count != values.Length)
				{
					executor.Dispose();
					throw new PgSqlException(ErrorMessages.GetString("ParameterCountMismatch", count, values.Length));
				}
				byte[][] data = new byte[count][];
				for (int i = 0; i < count; i++)
				{
					object value = values[i];
					if (value == null || value == DBNull.Value)
						continue;
					data[i] = PgSqlTypeMapper.NeedsStringConversion(types[i].Type)
						? stream.Encoding.GetBytes(PgSqlTypeConverter.ToText(value))
						: PgSqlTypeConverter.ToBinary(types[i].Type, value, stream.Encoding);
				}
				executor.SetParameterValues(data);
				executor.SendBind();
			}
			else if (values.Length > 0)
				throw new PgSqlException(ErrorMessages.GetString("ParametersNeedProtocol30"));
			PgSqlDataReader reader = new PgSqlDataReader(this, executor);
			reader.Command = command;
			reader.Behavior = behavior;
			reader.Execute();
			return reader;
		}

		/// <summary>
		/// Runs text without parameters through the simple query (which takes several statements,
		/// e.g. a script's block); returns the rows the last statement changed.
		/// </summary>
		internal int ExecuteNonQuery(string text, int timeout)
		{
			ReleaseStaleNames();
			PgSqlCommandExecutor executor = new PgSqlCommandExecutor(this, text);
			executor.SetTimeout(timeout);
			try
			{
				executor.SendCommandText(true);
				while (!executor.AtReadyState)
					executor.ReadResponses(true);
			}
			catch (PgSqlException)
			{
				// The executor answers an error with a sync; the server's reply to it is read here.
				if (protocolVersion == ProtocolVersion.Ver30 && !stream.IsClosed)
				{
					executor.AtReadyState = false;
					executor.ReadResponses(true);
				}
				throw;
			}
			finally
			{
				GC.SuppressFinalize(executor);
			}
			return executor.GetRecordsAffected();
		}

		/// <summary>Puts the session in the state its options ask for: the initial schema.</summary>
		public bool DataLoaded { get { return dataLoaded; } }

		public void LoadData()
		{
			dataLoaded = true;
			string schema = ConnectionOptions.Schema;
			if (Utils.IsEmpty(schema))
				return;
			ExecuteReader(null, "select set_config('search_path', $1, false)", new object[] { schema }, 0, CommandBehavior.Default).Close();
		}

		/// <summary>Servers before 7.4 switch autocommit with a setting; later ones always commit each statement.</summary>
		public void SetAutoCommit(bool autoCommit)
		{
			if (serverVersionNormalized.CompareTo("07.04") < 0)
				QueryRow(autoCommit ? "SET autocommit TO on" : "SET autocommit TO off");
		}

		public override IDbTransaction BeginTransaction(DbConnectionBase connection, IsolationLevel isolationLevel)
		{
			string level;
			switch (isolationLevel)
			{
				case IsolationLevel.Serializable: case IsolationLevel.Snapshot: level = " ISOLATION LEVEL SERIALIZABLE"; break;
				case IsolationLevel.RepeatableRead: level = " ISOLATION LEVEL REPEATABLE READ"; break;
				case IsolationLevel.ReadUncommitted: level = " ISOLATION LEVEL READ UNCOMMITTED"; break;
				case IsolationLevel.ReadCommitted: level = " ISOLATION LEVEL READ COMMITTED"; break;
				default: level = string.Empty; break;
			}
			QueryRow("BEGIN" + level);
			return new PgSqlTransaction((PgSqlConnection)connection, isolationLevel);
		}

		public override DbMetaDataFactory GetMetaDataFactory()
		{
			if (metaDataFactory == null)
				metaDataFactory = new PgSqlMetaDataFactory(serverVersion, serverVersionNormalized);
			return metaDataFactory;
		}
	}
}
