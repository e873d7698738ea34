/*
 * Wraps a MySQL client-library connection handle and sends each operation through
 * MySqlNative.ClientLibrary. The constructor only allocates the handle. Connect then applies SSL
 * settings, opens the session and caches the server thread id. Failed native calls mostly become a
 * MySqlException through ThrowLastError. Most informational calls and the option setters run
 * check() and set the status to Open in a finally block, so the status changes even when the call
 * throws.
 */
using System;

namespace JallaRel.MySql
{
    internal class NativeConnection : ConnectionBase
    {
        /// <summary>
        /// Filled by Connect so that ThreadId needs no native call. It is 0 until a connect
        /// succeeds.
        /// </summary>
        private int thread_id;

        public NativeConnection()
        	: base()
		{
			mysql = MySqlNative.ClientLibrary.mysql_init(IntPtr.Zero);
			if (mysql == IntPtr.Zero)
				throw new MySqlException(-1, "There was insufficient memory to allocate a new object.");
		}

        public override void Connect(String host, String user, String password, String db,
			int port, String unix_socket, int client_flag, SshOptions ssh_options, SslOptions ssl_options)
        {
			// The SSL key, certificate and CA certificate are set before mysql_real_connect. The
			// last two SSL arguments are passed as null.
			if (ssl_options != null)
				MySqlNative.ClientLibrary.mysql_ssl_set(mysql, ssl_options.Key, ssl_options.Cert, ssl_options.CACert, null, null);

			if (MySqlNative.ClientLibrary.mysql_real_connect(mysql, host, user, password,
				db, port, unix_socket, client_flag)==IntPtr.Zero)
				ThrowLastError(mysql);

			// Read once here; ThreadId returns this stored value.
			thread_id = MySqlNative.ClientLibrary.mysql_thread_id(mysql);
		}

        public override void Close()
        {
            check();
			MySqlNative.ClientLibrary.mysql_close(mysql);
			change_status(ConnectionState2.Closed);
			GC.SuppressFinalize(this);
        }

        public override void KillConnection(int pid)
        {
			check();
            try
            {
				if (MySqlNative.ClientLibrary.mysql_kill(mysql, pid) != 0)
					ThrowLastError(mysql);
            }
            finally
            {
				// The status returns to Open whether the kill succeeded or not.
				change_status(ConnectionState2.Open);
            }
        }

        public override bool Ping()
        {
            check();
			try
			{
				// mysql_ping returns 0 for a live connection, so any nonzero code gives false
				// rather than an exception.
				return MySqlNative.ClientLibrary.mysql_ping(mysql) == 0;
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
        }

        public override void SelectDatabase(String db)
        {
            check();
			try
			{
				if (MySqlNative.ClientLibrary.mysql_select_db(mysql, db) != 0)
					ThrowLastError(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
        }

        public override PreparedStatement CreatePreparedStatement(byte[] stmt_str, int length)
        {
			// The flag passed to stmt_init_and_prepare is true only for servers below 40102. The
			// statement text is also handed to the statement object.
			return new NativePreparedStatement(
				MySqlNative.ClientLibrary.stmt_init_and_prepare(mysql, stmt_str, length, server_version < 40102), this, stmt_str);
        }

        public override ResultSet ExecuteQuery(byte[] statement, int length, bool store)
        {
			check();

			if (MySqlNative.ClientLibrary.mysql_real_query(mysql, statement, length) != 0)
				ThrowLastError(mysql);

			// The warning count is read only when server_version is at least 40100.
			if (this.server_version >= 40100)
				warning_count(MySqlNative.ClientLibrary.mysql_warning_count(mysql));

			this.affected_rows = MySqlNative.ClientLibrary.mysql_affected_rows(mysql);

			// store buffers every row, so mysql_num_rows is meaningful. use streams the rows, and
			// num_rows stays 0.
			IntPtr result = store ? MySqlNative.ClientLibrary.mysql_store_result(mysql) : MySqlNative.ClientLibrary.mysql_use_result(mysql);
			this.num_rows=(store && result!=IntPtr.Zero)? MySqlNative.ClientLibrary.mysql_num_rows(result) : 0;

			// A null result with zero fields means the statement yields no rows, and the method
			// returns null. A null result while fields are expected means fetching failed, and
			// ThrowLastError is called.
			if (result == IntPtr.Zero)
			{
				if (MySqlNative.ClientLibrary.mysql_field_count(mysql) == 0)
					return null; // query does not produce a resultset

				ThrowLastError(mysql);
			}

			try
			{
				return new NativeQueryResultSet(result, this);
			}
            catch (System.NotSupportedException e)
            {
                // Only for the geometry message are the result freed and the remaining results
                // drained before the exception is rethrown.
                if (e.Message ==Common.ResourceStrings.GetString("GeometryException"))
                {
                    MySqlNative.ClientLibrary.mysql_free_result(result);

                    FlushResults();
                }

                throw;
            }
		}

        public override void FlushResults()
        {
			try
			{
				// mysql_next_result returns 0 while another result is pending. Each such result is
				// opened and freed unread, and the loop ends at the first nonzero return.
				while (MySqlNative.ClientLibrary.mysql_next_result(mysql) == 0)
				{
					IntPtr result = MySqlNative.ClientLibrary.mysql_use_result(mysql);
					MySqlNative.ClientLibrary.mysql_free_result(result);
				}

				change_status(ConnectionState2.Open);
			}
			finally
			{
				// The base cleanup runs even when draining throws.
				base.FlushResults();
			}
		}

		protected override void CloseStatements()
		{
			// Locking stmts.SyncRoot serializes this loop with any other code that locks the same
			// object.
			lock (stmts.SyncRoot)
			{
				try
				{
					if (stmts_num>0)
					{
						for (int i=0; i<stmts_num; i++)
						{
							if (MySqlNative.ClientLibrary.mysql_stmt_close(stmts[i])!=0)
								ThrowLastError(mysql);
						}

						// An array of 128 or more slots is swapped for a fresh 8-slot one once all
						// statements are closed.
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
			if (MySqlNative.ClientLibrary.mysql_change_user(mysql, user, password, db) != 0)
				ThrowLastError(mysql);
		}

		/// <summary>
		/// Always throws, using the handle's error number, message and SQLSTATE, so call it
		/// straight after the failing native call.
		/// </summary>
		public static void ThrowLastError(IntPtr mysql)
		{
			throw new MySqlException(
				MySqlNative.ClientLibrary.mysql_errno(mysql), 
				MySqlNative.ClientLibrary.mysql_error(mysql),
				MySqlNative.ClientLibrary.mysql_sqlstate(mysql)
				);
		}

		#region future driver properties

		public override long LastInsertId()
		{
			check();
			try
			{
				return MySqlNative.ClientLibrary.mysql_insert_id(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override string Info()
		{
			try
			{
				// check() is inside the try here, so the status is set to Open even when check
				// throws.
				check();
				return MySqlNative.ClientLibrary.mysql_info(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override int ThreadId()
		{
			// Returns the value cached by Connect without calling check() or the native library.
			return thread_id;
		}

		public override string ServerVersion()
		{
			check();
			try
			{
				return MySqlNative.ClientLibrary.mysql_get_server_info(mysql);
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
				return MySqlNative.ClientLibrary.mysql_get_proto_info(mysql);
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
				return MySqlNative.ClientLibrary.mysql_get_client_info();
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
				return MySqlNative.ClientLibrary.mysql_stat(mysql);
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
				return MySqlNative.ClientLibrary.mysql_get_host_info(mysql);
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		#endregion

		#region driver properties
		/// <summary>
		/// This driver reports no server status and always returns -1.
		/// </summary>
		public override int ServerStatus()
		{ 
			return -1;
		}

		public override void SetServerStatus(int timeout)
		{
		}

		/// <summary>
		/// The enum value is sent as the protocol option, and a nonzero return becomes a
		/// NotSupportedException.
		/// </summary>
		public override void SetOption(ConnectionOption option)
		{
			check();
			try
			{
				int value=(int)option;
				if (MySqlNative.ClientLibrary.mysql_options(mysql, MySqlOptions.MYSQL_OPT_PROTOCOL, ref value)!=0)
					throw new System.NotSupportedException("Unknown option.");
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override void SetBoolOption(bool option)
		{
			check();
			try
			{
				int value = option ? 1 : 0;
				if (MySqlNative.ClientLibrary.mysql_options(mysql, MySqlOptions.MYSQL_OPT_COMPRESS, ref value) != 0)
					throw new System.NotSupportedException("Unknown option.");
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}

		public override void SetIntOption(int option)
		{
			check();
			try
			{
				if (MySqlNative.ClientLibrary.mysql_options(mysql, MySqlOptions.MYSQL_OPT_CONNECT_TIMEOUT, ref option) != 0)
					throw new System.NotSupportedException("Unknown option.");
			}
			finally
			{
				change_status(ConnectionState2.Open);
			}
		}
		#endregion
	}
}
