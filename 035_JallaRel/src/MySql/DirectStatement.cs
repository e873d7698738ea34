/*
 * Runs one prepared statement through the native client. Execute binds parameters, executes,
 * optionally buffers the rows and wraps the result metadata in a PreparedResult that shares the
 * statement handle. ReleaseStatement frees the pinned parameter buffers and closes the handle,
 * using the Closed state so that repeat calls do nothing.
 */
using System;
using JallaRel.Common;

namespace JallaRel.MySql
{
	internal class DirectStatement : StatementBase
	{
		public DirectStatement(IntPtr stmt, DirectConnection connection)
			: base(connection, stmt)
		{
		}

		protected override void ReleaseStatement()
		{
			// The state becomes Closed only after mysql_stmt_close succeeds. A failed close throws
			// with the state unchanged, although the buffers have already been freed.
			if (_state != StatementState.Closed)
			{
				StatementBase.FreeBuffers(ref _bindHandle, ref _dataHandle);

				if (NativeMethods.DirectNativeMethods.mysql_stmt_close(_handle) != 0)
					DirectConnection.ThrowLastError(_connectionHandle);

				_state = StatementState.Closed;
			}
		}

		public override ResultReader Execute(bool buffer)
		{
			// Execution requires a prepared statement and no results pending on the connection,
			// because a new statement cannot run while an earlier reply is still unread.
			if (_state != StatementState.Prepared)
				throw new MySqlException(2029);

			if (_connection.HasMoreResults)
				throw new MySqlException(2014);

			_connection.VerifyUsed();

			byte[] bind = BindParameter();
			// A null from BindParameter skips binding entirely, so mysql_stmt_bind_param runs only
			// when there is something to bind.
			if (bind != null && NativeMethods.DirectNativeMethods.mysql_stmt_bind_param(_handle, bind, _bufferLength) != 0)
				DirectConnection.ThrowLastError(_connectionHandle);

			if (NativeMethods.DirectNativeMethods.mysql_stmt_execute(_handle, _bufferLength) != 0)
				DirectConnection.ThrowLastError(_connectionHandle);

			_rowsAffected = NativeMethods.DirectNativeMethods.mysql_stmt_affected_rows(_handle);
			if (buffer)
			{
				// Buffering fetches all rows to the client, so the row count is known and SeekRow
				// can move within them. Unbuffered execution leaves _rows at 0.
				if (NativeMethods.DirectNativeMethods.mysql_stmt_store_result(_handle) != 0)
					DirectConnection.ThrowLastError(_connectionHandle);

				_rows = NativeMethods.DirectNativeMethods.mysql_stmt_num_rows(_handle);
			}
			else
				_rows = 0;

			try
			{
				// The result reads rows through the same statement handle, so the statement must
				// stay open while the result is in use.
				return new PreparedResult(NativeMethods.DirectNativeMethods.mysql_stmt_result_metadata(_handle, _bufferLength), (ConnectionBase)_connection, _handle, ((ConnectionBase)_connection).BindSize);
			}
			catch (NotSupportedException e)
			{
				// On the geometry NotSupportedException, the statement is released before the
				// exception is rethrown.
				if (e.Message == ErrorMessages.GetString("GeometryException"))
					ReleaseStatement();
				throw;
			}
		}

		public override void SeekRow(long offset)
		{
			NativeMethods.DirectNativeMethods.mysql_stmt_data_seek(_handle, offset);
		}

		public override int ParamCount
		{
			get { return NativeMethods.DirectNativeMethods.mysql_stmt_param_count(_handle, _bufferLength); }
		}

		public override object GetValue
		{
			get { return NativeMethods.DirectNativeMethods.mysql_stmt_get_value(_handle, _bufferLength); }
		}
	}
}
