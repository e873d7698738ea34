/*
 * Runs queries against a MySQL server embedded in the process rather than reached over a network.
 * The first instance starts that server once per AppDomain under a lock and keeps an
 * EmbeddedServerLifetime whose finalizer shuts it down; each instance then gets its own handle.
 * The rest mirrors the direct connection: VerifyUsed, a native call and SetState(Unset) in a
 * finally, with errors raised through ThrowLastError. There are some differences. Connect ignores
 * the SSL, SSH, proxy and HTTP options. Ping always reports true. ThreadId asks the handle on each
 * access. The option setters skip VerifyUsed.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.Common;

namespace JallaRel.MySql
{
	class EmbeddedConnection : ConnectionBase
	{
		/// <summary>
		/// Shared by all instances. The static field keeps the lifetime object reachable, so its
		/// finalizer, and with it mysql_server_end, cannot run before the AppDomain unloads.
		/// </summary>
		private static EmbeddedServerLifetime _server;

		public EmbeddedConnection(string[] options)
		{
			// This is a double check. The outer test avoids taking the lock once the server has
			// started, and the inner test stops two threads that both saw null from starting the
			// server twice.
			if (_server == null)
			{
				lock (typeof(EmbeddedServerLifetime))
				{
					if (_server == null)
					{
						// The arguments mimic a command line, with the AppDomain's friendly name
						// in the program-name slot followed by the caller's options. Options {a,
						// b} give {program, a, b} with a count of 3, and null options give just
						// {program}.
						string program = AppDomain.CurrentDomain.FriendlyName;
                        int length = options == null ? 0 : options.Length;
						string[] args = new string[length + 1];
						args[0] = program;
						for (int i = 0; i < length; i++)
							args[i+1] = options[i];

						// These are the option-file groups the server reads settings from. The
						// trailing null ends the list, as the native API expects.
						string[] groups = {
											  "embedded",
											  "server",
											  program,
											  null
										  };

						if (NativeMethods.EmbeddedNativeMethods.mysql_server_init(args.Length, args, groups) != 0)
							throw new MySqlException(-1, "Error occurred while initializing embedded server.");

						// _server is assigned only after a successful init, so a failed start
						// leaves it null and the next constructor tries again.
						_server = new EmbeddedServerLifetime();
					}
				}
			}

			// Each connection gets its own handle even though every connection shares the one
			// embedded server.
			if ((_handle = NativeMethods.EmbeddedNativeMethods.mysql_init(IntPtr.Zero)) == IntPtr.Zero)
				throw new MySqlException(-1, "There was insufficient memory to allocate a new object.");
		}

		public override void Connect(string dataSource, string userID, string password, string database, int port,
			string socket, int flags, SshOptions sshOptions, SslOptions sslOptions,
			JallaRel.Common.ProxyOptions proxyOptions, JallaRel.Common.HttpOptions httpOptions)
		{
			if (NativeMethods.EmbeddedNativeMethods.mysql_real_connect(_handle, dataSource, userID, password, database, port, socket, flags) == IntPtr.Zero)
				ThrowLastError(_handle);
		}

		public override void Close()
		{
			VerifyUsed();
			NativeMethods.EmbeddedNativeMethods.mysql_close(_handle);

			SetState(ResultState.Failed);
			
			GC.SuppressFinalize(this);
		}

		public override void Kill(int id)
		{
			VerifyUsed();
			try
			{
				if (NativeMethods.EmbeddedNativeMethods.mysql_kill(_handle, id) != 0)
					ThrowLastError(_handle);
			}
			finally
			{
				SetState(ResultState.Unset);
			}
		}

		public override bool Ping()
		{
			// No round trip is made; the in-process server is reported alive unconditionally.
			return true;
		}

		public override void SelectDatabase(string database)
		{
			VerifyUsed();
			try
			{
				if (NativeMethods.EmbeddedNativeMethods.mysql_select_db(_handle, database) != 0)
					ThrowLastError(_handle);
			}
			finally
			{
				SetState(ResultState.Unset);
			}
		}

		public override DbCommand CreateStatement(byte[] sql, int sqlLength)
		{
			return new EmbeddedStatement(
				NativeMethods.EmbeddedNativeMethods.mysql_stmt_init(_handle, sql, sqlLength, IsLegacyServer()), this);
		}

		public override ResultReader ExecuteQuery(byte[] sql, int sqlLength, bool buffer)
		{
			VerifyUsed();

			// As in the direct connection, a result left pending from a multi-statement reply is
			// fetched instead of sending the new sql. A positive return from mysql_next_result is
			// an error.
			if (HasMoreResults)
			{
				if (NativeMethods.EmbeddedNativeMethods.mysql_next_result(_handle) > 0)
					ThrowLastError(_handle);
			}
			else
			{
				if (NativeMethods.EmbeddedNativeMethods.mysql_real_query(_handle, sql, sqlLength) != 0)
					ThrowLastError(_handle);
			}

			// Warnings
			if (Version >= 40100)
				RecordingWarnings(NativeMethods.EmbeddedNativeMethods.mysql_warning_count(_handle));

			_affectedRows = NativeMethods.EmbeddedNativeMethods.mysql_affected_rows(_handle);
			// With buffer set, the whole set is stored client-side and counted. Otherwise rows are
			// streamed and _rows stays 0.
			IntPtr result = buffer ? NativeMethods.EmbeddedNativeMethods.mysql_store_result(_handle) : NativeMethods.EmbeddedNativeMethods.mysql_use_result(_handle);
			_rows = buffer && result != IntPtr.Zero ? NativeMethods.EmbeddedNativeMethods.mysql_num_rows(result) : 0;
			// Field count 0 means the statement produced no result set, so null is returned. Any
			// other count with a null result is a fetch error.
			if (result == IntPtr.Zero)
			{
				if (NativeMethods.EmbeddedNativeMethods.mysql_field_count(_handle) == 0)
					return null;

				ThrowLastError(_handle);
			}

			try
			{
				return new StreamedResult(result, this);
			}
			catch (NotSupportedException e)
			{
				// The native result is freed and pending results are drained before the geometry
				// exception propagates.
				if (e.Message == ErrorMessages.GetString("GeometryException"))
				{
					NativeMethods.EmbeddedNativeMethods.mysql_free_result(result);
					ConsumeResults(true);
				}
				throw;
			}
		}

		public override void ConsumeResults(bool checkError)
		{
			try
			{
				int error = 0;
				// Each result still pending is fetched and freed unread until mysql_next_result
				// returns -1 (none left) or a positive error.
				while ((error = NativeMethods.EmbeddedNativeMethods.mysql_next_result(_handle)) == 0)
					NativeMethods.EmbeddedNativeMethods.mysql_free_result(NativeMethods.EmbeddedNativeMethods.mysql_use_result(_handle));

				if (error > 0 && !checkError)
					ThrowLastError(_handle);
			}
			finally
			{
				SetState(ResultState.Unset);
				
				base.ConsumeResults(checkError);
			}
		}

		protected override void ClearStatements()
		{
			lock (_stmtHandles.SyncRoot)
			{
				try
				{
					if (_stmtCount > 0)
					{
						for (int i = 0; i < _stmtCount; i++)
						{
							// Tracked statement handles up to _stmtCount are closed in order. A
							// failing close throws and leaves _stmtCount unchanged.
							if (NativeMethods.EmbeddedNativeMethods.mysql_stmt_close(_stmtHandles[i]) != 0)
								ThrowLastError(_handle);
						}

						// An array grown to 128 or more slots is replaced by an 8-slot array once
						// all tracked statements are closed.
						if (_stmtHandles.Length >= 128)
							_stmtHandles = new IntPtr[8];

						_stmtCount = 0;
					}
				}
				finally
				{
					GC.SuppressFinalize(this);
				}
			}
		}

		public override void ChangeUser(string userID, string password, string database)
		{
			if (NativeMethods.EmbeddedNativeMethods.mysql_change_user(_handle, userID, password, database) != 0)
				ThrowLastError(_handle);
		}

		public static void ThrowLastError(IntPtr handle)
		{
			throw new MySqlException(
				NativeMethods.EmbeddedNativeMethods.mysql_errno(handle),
				NativeMethods.EmbeddedNativeMethods.mysql_error(handle),
				NativeMethods.EmbeddedNativeMethods.mysql_sqlstate(handle));
		}

		public override long LastInsertId
		{
			get
			{
				VerifyUsed();
				try
				{
					return NativeMethods.EmbeddedNativeMethods.mysql_insert_id(_handle);
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override string Info
		{
			get
			{
				VerifyUsed();
				try
				{
					return NativeMethods.EmbeddedNativeMethods.mysql_info(_handle);
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override int ThreadId
		{
			get
			{ 
				VerifyUsed();
				try
				{
					// The thread id is read from the handle on every access rather than cached at
					// Connect.
					return NativeMethods.EmbeddedNativeMethods.mysql_thread_id(_handle);
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override string ServerVersion
		{
			get
			{
				VerifyUsed();
				try
				{
					// mysql_get_server_info comes back as a raw pointer here and is copied into a
					// managed string as ANSI text.
					return Marshal.PtrToStringAnsi(NativeMethods.EmbeddedNativeMethods.mysql_get_server_info(_handle));
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override string ProtocolVersion
		{
			get
			{
				VerifyUsed();
				try
				{
					return NativeMethods.EmbeddedNativeMethods.mysql_get_proto_info(_handle);
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override string ClientVersion
		{
			get
			{
				VerifyUsed();
				try
				{
					return NativeMethods.EmbeddedNativeMethods.mysql_get_client_info();
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override string Statistics
		{
			get
			{
				VerifyUsed();
				try
				{
					return NativeMethods.EmbeddedNativeMethods.mysql_stat(_handle);
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override string HostInfo
		{
			get
			{
				VerifyUsed();
				try
				{
					return NativeMethods.EmbeddedNativeMethods.mysql_get_host_info(_handle);
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override int MaxPacketSize
		{
			get { return -1; }
		}

		public override int SetCommandTimeout
		{
			set { }
		}

		public override ConnectionState SetProtocol
		{
			set
			{
				// These setters skip VerifyUsed but still reset the state in the finally. As with
				// mysql_options generally, they affect a connection only when set before Connect.
				try
				{
					int protocol = (int)value;
					if (NativeMethods.EmbeddedNativeMethods.mysql_options(_handle, ServerCommand.Statistics, ref protocol) != 0)
						throw new NotSupportedException("Unknown option.");
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override bool SetCompression
		{
			set
			{
				try
				{
					int compress = value ? 1 : 0;
					if (NativeMethods.EmbeddedNativeMethods.mysql_options(_handle, ServerCommand.Quit, ref compress) != 0)
						throw new NotSupportedException("Unknown option.");
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override int SetConnectTimeout
		{
			set
			{
				try
				{
					if (NativeMethods.EmbeddedNativeMethods.mysql_options(_handle, ServerCommand.Sleep, ref value) != 0)
						throw new NotSupportedException("Unknown option.");
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override bool HasMoreResults
		{
			get { return NativeMethods.EmbeddedNativeMethods.mysql_more_results(_handle) != 0; }
		}

		/// <summary>
		/// Exists only for its finalizer, which ends the embedded server when the single instance
		/// held in _server is collected.
		/// </summary>
		private class EmbeddedServerLifetime
		{
			~EmbeddedServerLifetime()
			{
				NativeMethods.EmbeddedNativeMethods.mysql_server_end();
			}
		}
	}
}
