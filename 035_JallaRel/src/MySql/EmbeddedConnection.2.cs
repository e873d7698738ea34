/*
 * Starts the in-process embedded MySQL server once per process and gives each instance its own
 * native handle in mysql, on which every later call works. Connect, queries, prepared statements,
 * result flushing and the informational calls go to MySqlNative.EmbeddedLibrary, and a failed
 * native call is usually turned into a MySqlException through ThrowLastError. The informational
 * calls run check() first and set the status in a finally block, so the status changes even when
 * the native call throws. A static EmbeddedServerShutdown instance outlives the connections, and
 * its finalizer ends the shared server.
 */
using System;
using System.Text;

namespace JallaRel.MySql
{
    internal class EmbeddedConnection : ConnectionBase
    {
        /// <summary>
        /// Becomes non-null as soon as the first constructor enters initialization. Later
        /// constructors then skip server start-up, and volatile keeps the unlocked first test from
        /// reading a stale value.
        /// </summary>
        private static volatile EmbeddedServerShutdown server_shutdown = null;

        public EmbeddedConnection(String[] args)
        	: base()
		{
			// Double-checked locking: the outer test avoids the lock on the usual path. The inner
			// test stops two threads that both passed it from initializing twice.
			if (server_shutdown == null)
			{
				lock (typeof(EmbeddedServerShutdown))
				{
					if (server_shutdown == null)
					{
						server_shutdown = new EmbeddedServerShutdown();
						// mysql_server_init()
						string executable_name = AppDomain.CurrentDomain.FriendlyName;
						// For args {"a","b"}, argc_ is 2 and argv_ becomes {name, "a", "b"}, with
						// length 3. A null args gives just {name}.
						int	argc_ = args != null ? args.Length : 0;
						String[] argv_ = new String[argc_ + 1];
						argv_[0] = executable_name;
						for (int i = 0; i < argc_; i++)
							argv_[i + 1] = args[i];
						// The group list is null-terminated, as mysql_server_init expects.
						String[] groups_ = { "embedded", "server", executable_name, null };
						if (MySqlNative.EmbeddedLibrary.mysql_server_init(argv_.Length, argv_, groups_) != 0)
							throw new System.ApplicationException("Error occurred while initializing embedded server.");
					}
				}
			}

			// Each connection gets its own handle even though the server is shared. A zero handle
			// means allocation failed.
			mysql = MySqlNative.EmbeddedLibrary.mysql_init(IntPtr.Zero);
			if (mysql == IntPtr.Zero)
				throw new MySqlException(-1, "There was insufficient memory to allocate a new object.");
		}

        public override void Connect(String host, String user, String password, String db,
			int port, String unix_socket, int client_flag, SshOptions ssh_options, SslOptions ssl_options)
        {
			if (MySqlNative.EmbeddedLibrary.mysql_real_connect(mysql, host, user, password,
				db, port, unix_socket, client_flag)==IntPtr.Zero)
				ThrowLastError(mysql);
		}

        public override void Close()
        {
            // The status becomes Closed and finalization is suppressed only after mysql_close has
            // run.
            check();
			MySqlNative.EmbeddedLibrary.mysql_close(mysql);
			change_status(ConnectionState2.Closed);
			GC.SuppressFinalize(this);
        }

        public override void KillConnection(int pid)
        {
			check();
            try
            {
				if (MySqlNative.EmbeddedLibrary.mysql_kill(mysql, pid) != 0)
					ThrowLastError(mysql);
            }
            finally
            {
				// The status is set to Closed whether or not the kill succeeded.
				change_status(ConnectionState2.Closed);
            }
        }

        public override bool Ping()
        {
			// Returns true without checking the handle or contacting the server.
			return true;
        }

        public override void SelectDatabase(String db)
        {
            check();
			try
			{
				if (MySqlNative.EmbeddedLibrary.mysql_select_db(mysql, db) != 0)
					ThrowLastError(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
        }

        public override PreparedStatement CreatePreparedStatement(byte[] stmt_str, int length)
        {
			return new EmbeddedPreparedStatement(
				MySqlNative.EmbeddedLibrary.stmt_init_and_prepare(mysql, stmt_str, length, supports_expired_password()), this);
        }

        public override ResultSet ExecuteQuery(byte[] statement, int length, bool store)
        {
			check();

			if (MySqlNative.EmbeddedLibrary.mysql_real_query(mysql, statement, length) != 0)
				ThrowLastError(mysql);

			// The warning count is read only when server_version is at least 40100.
			if (this.server_version >= 40100)
				warning_count(MySqlNative.EmbeddedLibrary.mysql_warning_count(mysql));

			this.affected_rows = MySqlNative.EmbeddedLibrary.mysql_affected_rows(mysql);
			MySqlNative.ClientLibrary.mysql_info(mysql);

			// store buffers the whole result, so mysql_num_rows is valid. use streams the rows,
			// and num_rows is left at 0.
			IntPtr result = store ? MySqlNative.EmbeddedLibrary.mysql_store_result(mysql) : MySqlNative.EmbeddedLibrary.mysql_use_result(mysql);
			this.num_rows=(store && result!=IntPtr.Zero)? MySqlNative.EmbeddedLibrary.mysql_num_rows(result) : 0;

			// A null result with zero fields means the statement returns no rows, so the method
			// gives null. A null result while fields are expected means fetching failed.
			if (result == IntPtr.Zero)
			{
				if (MySqlNative.EmbeddedLibrary.mysql_field_count(mysql) == 0)
					return null; // query does not produce a resultset

				ThrowLastError(mysql);
			}

			try
			{
				return new ResultSetBase(result, this);
			}
            catch (System.NotSupportedException e)
            {
                // For the geometry message, the result is freed and any pending results are
                // drained before the exception is rethrown.
                if (e.Message ==Common.ResourceStrings.GetString("GeometryException"))
                {
                    MySqlNative.EmbeddedLibrary.mysql_free_result(result);

                    FlushResults();
                }

                throw;
            }
		}

        public override void FlushResults()
        {
			try
			{
				// This loop continues while mysql_next_result returns 0, as
				// NativeConnection.FlushResults does.
				while (MySqlNative.EmbeddedLibrary.mysql_next_result(mysql) == 0)
				{
					// Each further result is opened in streaming mode only so it can be freed
					// unread.
					IntPtr result = MySqlNative.EmbeddedLibrary.mysql_use_result(mysql);
					MySqlNative.EmbeddedLibrary.mysql_free_result(result);
				}

				change_status(ConnectionState2.Open);
			}
			finally
			{
				base.FlushResults();
			}
		}

		protected override void CloseStatements()
		{
			lock (stmts.SyncRoot)
			{
				try
				{
					// The loop stops at the first failed close because ThrowLastError throws, and
					// that also skips the reset of stmts_num below.
					if (stmts_num>0)
					{
						for (int i=0; i<stmts_num; i++)
						{
							if (MySqlNative.EmbeddedLibrary.mysql_stmt_close(stmts[i])!=0)
								ThrowLastError(mysql);
						}

						// An array that has grown to 128 slots or more is replaced by a fresh
						// 8-slot one, so a single burst of statements does not keep a large array
						// alive.
						if (stmts.Length>=128)
							stmts=new IntPtr[8];

						stmts_num=0;
					}
				}
				finally
				{
					GC.SuppressFinalize(this);
				}
			}
		}

        public override void ChangeUser(string user, string password, string db)
        {
			if (MySqlNative.EmbeddedLibrary.mysql_change_user(mysql, user, password, db) != 0)
				ThrowLastError(mysql);
		}

		/// <summary>
		/// Always throws, using the handle's error number, message and SQLSTATE. Call it right
		/// after the failing native call, while those values still describe that failure.
		/// </summary>
		public static void ThrowLastError(IntPtr mysql)
		{
			throw new MySqlException(
				MySqlNative.EmbeddedLibrary.mysql_errno(mysql), 
				MySqlNative.EmbeddedLibrary.mysql_error(mysql),
				MySqlNative.EmbeddedLibrary.mysql_sqlstate(mysql)
				);
		}

		#region future driver properties

		public override long LastInsertId()
		{
			check();
			try
			{
				return MySqlNative.EmbeddedLibrary.mysql_insert_id(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override string Info()
		{
			check();
			try
			{
				return MySqlNative.EmbeddedLibrary.mysql_info(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override int ThreadId()
		{
			check();
			try
			{
				return MySqlNative.EmbeddedLibrary.mysql_thread_id(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override string ServerVersion()
		{
			check();
			try
			{
				return MySqlNative.EmbeddedLibrary.mysql_get_server_info(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override string ProtocolVersion()
		{
			check();
			try
			{
				return MySqlNative.EmbeddedLibrary.mysql_get_proto_info(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override string ClientVersion()
		{
			check();
			try
			{
				return MySqlNative.EmbeddedLibrary.mysql_get_client_info();
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override string Statistics()
		{
			check();
			try
			{
				return MySqlNative.EmbeddedLibrary.mysql_stat(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override string HostInfo()
		{
			check();
			try
			{
				return MySqlNative.EmbeddedLibrary.mysql_get_host_info(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		#endregion

		#region driver properties
		public override int ServerStatus()
		{ 
			return -1;
		}

		public override void SetServerStatus(int timeout)
		{
			// do nothing in embedded driver
		}

		/// <summary>
		/// The enum value is sent as the protocol option, and a nonzero return becomes a
		/// NotSupportedException.
		/// </summary>
		public override void SetOption(ConnectionOption option)
		{
			try
			{
				int value=(int)option;
				if (MySqlNative.EmbeddedLibrary.mysql_options(mysql, MySqlOptions.MYSQL_OPT_PROTOCOL, ref value)!=0)
					throw new System.NotSupportedException("Unknown option.");
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override void SetBoolOption(bool option)
		{
			try
			{
				int value = option ? 1 : 0;
				if (MySqlNative.EmbeddedLibrary.mysql_options(mysql, MySqlOptions.MYSQL_OPT_COMPRESS, ref value) != 0)
					throw new System.NotSupportedException("Unknown option.");
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override void SetIntOption(int option)
		{
			try
			{
				if (MySqlNative.EmbeddedLibrary.mysql_options(mysql, MySqlOptions.MYSQL_OPT_CONNECT_TIMEOUT, ref option) != 0)
					throw new System.NotSupportedException("Unknown option.");
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}
		#endregion

		/// <summary>
		/// This class has no members and exists only for its finalizer, which ends the embedded
		/// server when the shared instance is collected.
		/// </summary>
		private class EmbeddedServerShutdown
		{
			~EmbeddedServerShutdown()
			{
				MySqlNative.EmbeddedLibrary.mysql_server_end();
			}
		}
	}
}
