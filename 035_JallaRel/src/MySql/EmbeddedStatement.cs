/*
 * Executes a prepared statement on the embedded server and returns its rows as an
 * EmbeddedResultSet that shares the statement handle. Execute checks the state, binds parameters,
 * executes, optionally buffers the rows and wraps the metadata. ReleaseStatement frees the pinned
 * buffers and closes the handle, using the Closed state so that later calls do nothing.
 */
using System;
using JallaRel.Common;

namespace JallaRel.MySql
{
	internal class EmbeddedStatement : StatementBase
	{
		public EmbeddedStatement(IntPtr stmt, EmbeddedConnection connection)
			: base(connection, stmt)
		{
		}

		protected override void ReleaseStatement()
		{
			// The state changes to Closed only after a successful close. A failed close throws
			// with the buffers already freed but the state unchanged.
			if (_state != StatementState.Closed)
			{
				StatementBase.FreeBuffers(ref _bindHandle, ref _dataHandle);

				if (NativeMethods.EmbeddedNativeMethods.mysql_stmt_close(_handle) != 0)
					EmbeddedConnection.ThrowLastError(_connectionHandle);

				_state = StatementState.Closed;
			}
		}

		public override ResultReader Execute(bool buffer)
		{
			// The statement must be prepared, and the connection must have no pending results from
			// an earlier reply.
			if (_state != StatementState.Prepared)
				throw new MySqlException(2029);

			if (_connection.HasMoreResults)
				throw new MySqlException(2014);

			_connection.VerifyUsed();

			byte[] bind = BindParameter();
			if (bind != null)
			{
				byte ret = NativeMethods.EmbeddedNativeMethods.mysql_stmt_bind_param(_handle, bind, _bufferLength);
				if (ret != 0)
					EmbeddedConnection.ThrowLastError(_connectionHandle);
			}

			if (NativeMethods.EmbeddedNativeMethods.mysql_stmt_execute(_handle, _bufferLength) != 0)
				EmbeddedConnection.ThrowLastError(_connectionHandle);

			_rowsAffected = NativeMethods.EmbeddedNativeMethods.mysql_stmt_affected_rows(_handle);
			// Buffering stores all rows client-side, so the row count is known and SeekRow can
			// move within them. Unbuffered execution leaves _rows at 0.
			if (buffer)
			{
				if ((NativeMethods.EmbeddedNativeMethods.mysql_stmt_store_result(_handle)) != 0)
					EmbeddedConnection.ThrowLastError(_connectionHandle);

				_rows = NativeMethods.EmbeddedNativeMethods.mysql_stmt_num_rows(_handle);
			}
			else
				_rows = 0;

			try
			{
				// The result set fetches through _handle, so the statement must stay open while
				// rows are read. The connection's BindSize sets the size of the bind records the
				// result set builds.
				return new EmbeddedResultSet(NativeMethods.EmbeddedNativeMethods.mysql_stmt_result_metadata(_handle, _bufferLength), (ConnectionBase)_connection, _handle, ((ConnectionBase)_connection).BindSize);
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
			NativeMethods.EmbeddedNativeMethods.mysql_stmt_data_seek(_handle, offset);
		}

		public override int ParamCount
		{
			get { return NativeMethods.EmbeddedNativeMethods.mysql_stmt_param_count(_handle, _bufferLength); }
		}

		public override object GetValue
		{
			get { return NativeMethods.EmbeddedNativeMethods.mysql_stmt_get_value(_handle, _bufferLength); }
		}
	}
}
