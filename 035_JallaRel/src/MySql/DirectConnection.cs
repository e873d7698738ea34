/*
 * Wraps one native client connection handle: the constructor allocates it, Connect opens it, and
 * every later query, option and status call goes through it. Most members follow one pattern:
 * VerifyUsed, then a native call, then SetState(Unset) in a finally, so the state is reset even
 * when the call throws. ExecuteQuery and ConsumeResults share the work of multi-result replies.
 * ExecuteQuery moves to a pending result instead of sending new SQL, and ConsumeResults drains
 * whatever is left. Failures become MySqlException through ThrowLastError, which reads the error
 * number, message and SQLSTATE from the handle.
 */
using System;
using JallaRel.Common;

namespace JallaRel.MySql
{
	class DirectConnection : ConnectionBase
	{
		public DirectConnection()
		{
			// mysql_init returns a null pointer when it cannot allocate the handle structure,
			// which is why a null result is reported as a memory error.
			if ((_handle = NativeMethods.DirectNativeMethods.mysql_init(IntPtr.Zero)) == IntPtr.Zero)
				throw new MySqlException(-1, "There was insufficient memory to allocate a new object.");
		}

		public override void Connect(string dataSource, string userID, string password, string database, int port,
			string socket, int flags, SshOptions sshOptions, SslOptions sslOptions,
			JallaRel.Common.ProxyOptions proxyOptions, JallaRel.Common.HttpOptions httpOptions)
		{
			// SSL settings must be applied before mysql_real_connect. Only the key, certificate
			// and CA file are passed; the CA path and cipher list are left null.
			if (sslOptions != null)
				NativeMethods.DirectNativeMethods.mysql_ssl_set(_handle, sslOptions.Key, sslOptions.Cert, sslOptions.CACert, null, null);

			if (NativeMethods.DirectNativeMethods.mysql_real_connect(_handle, dataSource, userID, password, database, port, socket, flags) == IntPtr.Zero)
				ThrowLastError(_handle);

			// The thread id is read once here and cached, so ThreadId returns this value rather
			// than asking the handle again.
			_threadId = NativeMethods.DirectNativeMethods.mysql_thread_id(_handle);
		}

		public override void Close()
		{
			VerifyUsed();
			NativeMethods.DirectNativeMethods.mysql_close(_handle);

			// The state is set to Failed after the handle is closed, and finalization is
			// suppressed because the native handle has already been released here.
			SetState(ResultState.Failed);

			GC.SuppressFinalize(this);
		}

		public override void Kill(int id)
		{
			VerifyUsed();
			try
			{
				if (NativeMethods.DirectNativeMethods.mysql_kill(_handle, id) != 0)
					ThrowLastError(_handle);
			}
			finally
			{
				SetState(ResultState.Unset);
			}
		}

		public override bool Ping()
		{
			VerifyUsed();
			try
			{
				// mysql_ping returns 0 when the connection is alive, so any nonzero result maps to
				// false instead of an exception.
				return NativeMethods.DirectNativeMethods.mysql_ping(_handle) == 0;
			}
			finally
			{
				SetState(ResultState.Unset);
			}
		}

		public override void SelectDatabase(string database)
		{
			VerifyUsed();
			try
			{
				if (NativeMethods.DirectNativeMethods.mysql_select_db(_handle, database) != 0)
					ThrowLastError(_handle);
			}
			finally
			{
				SetState(ResultState.Unset);
			}
		}

		public override DbCommand CreateStatement(byte[] sql, int sqlLength)
		{
			return new DirectStatement(
				NativeMethods.DirectNativeMethods.mysql_stmt_init(_handle, sql, sqlLength, Version < 40102), this);
		}

		public override ResultReader ExecuteQuery(byte[] sql, int sqlLength, bool buffer)
		{
			VerifyUsed();

			// When an earlier multi-statement reply still has results pending, the sql bytes are
			// ignored and the next pending result is fetched instead. mysql_next_result returns 0
			// for another result, -1 for none and a positive value on error.
			if (HasMoreResults)
			{
				if (NativeMethods.DirectNativeMethods.mysql_next_result(_handle) > 0)
					ThrowLastError(_handle);
			}
			else
			{
				if (NativeMethods.DirectNativeMethods.mysql_real_query(_handle, sql, sqlLength) != 0)
					ThrowLastError(_handle);
			}

			// Warnings
			if (Version >= 40100)
				RecordingWarnings(NativeMethods.DirectNativeMethods.mysql_warning_count(_handle));

			_affectedRows = NativeMethods.DirectNativeMethods.mysql_affected_rows(_handle);
			// With buffer set, mysql_store_result pulls the whole set into client memory, so the
			// row count is known. Otherwise mysql_use_result streams rows and _rows stays 0.
			IntPtr result = buffer ? NativeMethods.DirectNativeMethods.mysql_store_result(_handle) : NativeMethods.DirectNativeMethods.mysql_use_result(_handle);
			_rows = buffer && result != IntPtr.Zero ? NativeMethods.DirectNativeMethods.mysql_num_rows(result) : 0;
			// A null result is normal for statements without columns. A field count of 0 means
			// there is no result set and null is returned; a nonzero field count means fetching
			// failed, so the error is thrown.
			if (result == IntPtr.Zero)
			{
				if (NativeMethods.DirectNativeMethods.mysql_field_count(_handle) == 0)
					return null;

				ThrowLastError(_handle);
			}

			try
			{
				return new BufferedResult(result, this);
			}
			catch (NotSupportedException e)
			{
				// For the geometry NotSupportedException, the native result is freed and any
				// remaining results are drained before rethrowing, so the connection is not left
				// holding unread results.
				if (e.Message == ErrorMessages.GetString("GeometryException"))
				{
					NativeMethods.DirectNativeMethods.mysql_free_result(result);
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
				// mysql_next_result returns 0 while another result exists. Each such result is
				// fetched and freed unread until the call returns -1 (no more) or a positive error
				// code.
				while ((error = NativeMethods.DirectNativeMethods.mysql_next_result(_handle)) == 0)
					NativeMethods.DirectNativeMethods.mysql_free_result(NativeMethods.DirectNativeMethods.mysql_use_result(_handle));

				if (error > 0 && !checkError)
					ThrowLastError(_handle);
			}
			finally
			{
				// The finally resets the state and lets the base class finish its own cleanup even
				// if draining threw.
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
					// Every tracked prepared-statement handle up to _stmtCount is closed. If one
					// close fails, the exception leaves _stmtCount and the array unchanged.
					if (_stmtCount > 0)
					{
						for (int i = 0; i < _stmtCount; i++)
						{
							if (NativeMethods.DirectNativeMethods.mysql_stmt_close(_stmtHandles[i]) != 0)
								ThrowLastError(_handle);
						}

						// An array that has grown to 128 or more slots is replaced by a fresh
						// 8-slot array, so a past burst of statements does not keep a large array
						// alive.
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
			if (NativeMethods.DirectNativeMethods.mysql_change_user(_handle, userID, password, database) != 0)
				ThrowLastError(_handle);
		}

		/// <summary>
		/// This method always throws. Callers place it after a failed check, and control never
		/// continues past it.
		/// </summary>
		public static void ThrowLastError(IntPtr handle)
		{
			throw new MySqlException(
				NativeMethods.DirectNativeMethods.mysql_errno(handle),
				NativeMethods.DirectNativeMethods.mysql_error(handle),
				NativeMethods.DirectNativeMethods.mysql_sqlstate(handle));
		}

		public override long LastInsertId
		{
			get
			{
				VerifyUsed();
				try
				{
					return NativeMethods.DirectNativeMethods.mysql_insert_id(_handle);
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
				// VerifyUsed sits inside the try here, so SetState(Unset) runs even when
				// VerifyUsed itself throws.
				try
				{
					VerifyUsed();
					return NativeMethods.DirectNativeMethods.mysql_info(_handle);
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override int ThreadId
		{
			get { return _threadId; }
		}

		public override string ServerVersion
		{
			get
			{
				VerifyUsed();
				try
				{
					return NativeMethods.DirectNativeMethods.mysql_get_server_info(_handle);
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
					return NativeMethods.DirectNativeMethods.mysql_get_proto_info(_handle);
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
					return NativeMethods.DirectNativeMethods.mysql_get_client_info();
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
					return NativeMethods.DirectNativeMethods.mysql_stat(_handle);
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
					return NativeMethods.DirectNativeMethods.mysql_get_host_info(_handle);
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		/// <summary>
		/// This connection type reports no packet size and returns -1; the command timeout setter
		/// below discards its value.
		/// </summary>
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
			// The option setters pass their value to mysql_options and turn a nonzero return into
			// NotSupportedException. mysql_options settings take effect only when applied before
			// Connect.
			set
			{
				VerifyUsed();
				try
				{
					int protocol = (int)value;
					if (NativeMethods.DirectNativeMethods.mysql_options(_handle, ServerCommand.Statistics, ref protocol) != 0)
						throw new NotSupportedException("Unknown option (protocol).");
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
				VerifyUsed();
				try
				{
					int compress = value ? 1 : 0;
					if (NativeMethods.DirectNativeMethods.mysql_options(_handle, ServerCommand.Quit, ref compress) != 0)
						throw new NotSupportedException("Unknown option (compress).");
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
				VerifyUsed();
				try
				{
					if (NativeMethods.DirectNativeMethods.mysql_options(_handle, ServerCommand.Sleep, ref value) != 0)
						throw new NotSupportedException("Unknown option (connect timeout).");
				}
				finally
				{
					SetState(ResultState.Unset);
				}
			}
		}

		public override bool HasMoreResults
		{
			// Reports whether the server still has results queued from a multi-statement reply.
			// ExecuteQuery and prepared-statement execution both check it.
			get { return NativeMethods.DirectNativeMethods.mysql_more_results(_handle) != 0; }
		}
	}
}
