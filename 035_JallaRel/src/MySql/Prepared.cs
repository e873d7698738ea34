/*
 * Executes prepared statements for the client and embedded libraries and fetches embedded
 * statement rows. Execute requires a Bound statement. It pushes the parameter buffer, records
 * affected rows and, when storing, the row count, then builds a result set from the statement's
 * metadata. EmbeddedResultSet binds output columns into one pinned byte array. get_fetch_buffers
 * lays out each column's length slot, null-flag slot and data area there and builds the native
 * bind records that point into it. After each fetch, update_offsets copies those slots into
 * value_offsets and value_lengths, so BindOutputs has to run before TryGetRow.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.MySql
{
    internal class NativePreparedStatement : StatementBase
    {
		#region constructors and destructors
		public NativePreparedStatement(IntPtr stmt_, NativeConnection parent_, byte[] text_)
			: base(parent_, stmt_)
		{
		}
		#endregion

		#region protected members
		protected override void ReleaseStatement()
		{
			// Repeated calls do nothing once the status is Closed. Bind data is freed before the
			// native handle is closed, and the status becomes Closed only if the close succeeded.
			if (status != StatementState.Closed)
			{
                free_bind_data(ref binds, ref binds_handle);

                if (MySqlNative.ClientLibrary.mysql_stmt_close(stmt) != 0)
					NativeConnection.ThrowLastError(mysql);

				status = StatementState.Closed;
			}
		}

		public override ResultSet Execute(bool store_)
		{
			// Parameters must be bound first. Otherwise a MySqlException with code 2029 is thrown
			// before the connection is touched.
			if (status != StatementState.Bound) throw new MySqlException(2029);

			connection.check();

			byte[] buf = get_bind_buffer();

			// The buffer step is skipped when get_bind_buffer returns null, but prepare_param_bind
			// still runs.
			if (buf!=null && MySqlNative.ClientLibrary.stmt_bind_buffers(stmt, buf, bind_size)!=0) 
				NativeConnection.ThrowLastError(mysql);

			if (MySqlNative.ClientLibrary.prepare_param_bind(stmt, bind_size) != 0)
				NativeConnection.ThrowLastError(mysql);

			// num_rows is filled only when store_ buffers the rows, and it is 0 otherwise.
			affected_rows=MySqlNative.ClientLibrary.mysql_stmt_affected_rows(stmt);

			if (store_) 
			{
				if (MySqlNative.ClientLibrary.mysql_stmt_store_result(stmt)!=0) 
					NativeConnection.ThrowLastError(mysql);
				num_rows = MySqlNative.ClientLibrary.mysql_stmt_num_rows(stmt);
			}
			else num_rows=0;

			try
			{
				return new NativeResultSet(
					MySqlNative.ClientLibrary.mysql_stmt_result_metadata(stmt, bind_size), 
					connection, stmt, connection.stmt_version());
			}
			catch (System.NotSupportedException e)
			{
				// For the geometry message the statement is released, and so left Closed, before
				// the exception is rethrown.
				if (e.Message==Common.ResourceStrings.GetString("GeometryException"))
					ReleaseStatement();

				throw;
			}
		}

		public override void SeekRow(long new_row)
		{
			MySqlNative.ClientLibrary.mysql_stmt_data_seek(stmt, new_row);
		}

		public override int ColumnCount()
		{
			return MySqlNative.ClientLibrary.stmt_column_count(stmt, bind_size);
		}

		public override object BoundValue()
		{
			return MySqlNative.ClientLibrary.stmt_bound_value(stmt, bind_size);
		}
		#endregion
    }

    internal class EmbeddedPreparedStatement : StatementBase
    {
		#region constructors and destructors
		public EmbeddedPreparedStatement(IntPtr stmt_, EmbeddedConnection parent_)
			: base(parent_, stmt_)
		{
		}
		#endregion

		#region protected members
		protected override void ReleaseStatement()
		{
			if (status != StatementState.Closed)
			{
                free_bind_data(ref binds, ref binds_handle);

                if (MySqlNative.EmbeddedLibrary.mysql_stmt_close(stmt) != 0)
					EmbeddedConnection.ThrowLastError(mysql);

				status = StatementState.Closed;
			}
		}

		public override ResultSet Execute(bool store_)
		{
			// Same sequence as the client-library statement, using the embedded library.
			if (status != StatementState.Bound) throw new MySqlException(2029);

			connection.check();

			byte[] buf = get_bind_buffer();

			if (buf!=null)
				if (MySqlNative.EmbeddedLibrary.stmt_bind_buffers(stmt, buf, bind_size)!=0) 
					EmbeddedConnection.ThrowLastError(mysql);

			if (MySqlNative.EmbeddedLibrary.prepare_param_bind(stmt, bind_size) != 0)
				EmbeddedConnection.ThrowLastError(mysql);

			affected_rows=MySqlNative.EmbeddedLibrary.mysql_stmt_affected_rows(stmt);

			if (store_) 
			{
				if (MySqlNative.EmbeddedLibrary.mysql_stmt_store_result(stmt)!=0) 
					EmbeddedConnection.ThrowLastError(mysql);
				num_rows = MySqlNative.EmbeddedLibrary.mysql_stmt_num_rows(stmt);
			}
			else num_rows=0;

			try
			{
				return new EmbeddedResultSet(
					MySqlNative.EmbeddedLibrary.mysql_stmt_result_metadata(stmt, bind_size), 
					connection, stmt, connection.stmt_version());
			}
			catch (System.NotSupportedException e)
			{
				if (e.Message==Common.ResourceStrings.GetString("GeometryException"))
					ReleaseStatement();

				throw;
			}
		}

		public override void SeekRow(long new_row)
		{
			MySqlNative.EmbeddedLibrary.mysql_stmt_data_seek(stmt, new_row);
		}

		public override int ColumnCount()
		{
			return MySqlNative.EmbeddedLibrary.stmt_column_count(stmt, bind_size);
		}

		public override object BoundValue()
		{
			return MySqlNative.EmbeddedLibrary.stmt_bound_value(stmt, bind_size);
		}
		#endregion
    }

    internal class EmbeddedResultSet : ResultSetBase
    {
		private IntPtr stmt;
		/// <summary>
		/// Selects the bind-record layout, and it is also used as the byte size of each bind
		/// record.
		/// </summary>
		private int version;
		/// <summary>
		/// Pinned through buffer_handle so the native fetch can write into it by address. For each
		/// column it holds a 4-byte length, a 4-byte null flag and then the data.
		/// </summary>
		private byte[] buffer;
		private GCHandle buffer_handle;
		/// <summary>
		/// Start of each column's data inside buffer, 8 bytes after that column's length slot.
		/// </summary>
		private int[] offsets;

		#region constructors and destructors
		public EmbeddedResultSet(IntPtr res_, ConnectionBase parent_, IntPtr stmt_, int stmt_version_)
			: base(res_, parent_)
		{
			stmt = stmt_;
			version = stmt_version_;
		}
		#endregion

		#region public members
		public override bool TryGetRow(out byte[] row)
		{
			row = null;
			// Returns true with a null row at end of data, and false with a row otherwise. Once
			// eof is set, no fetch is attempted until SeekRow clears it.
			if (eof)
				return true;

			// The flag is true for versions below 56. A result of 1 is an error read from the
			// statement, 100 marks the end of rows, and any other value means a row was fetched.
			int result = MySqlNative.EmbeddedLibrary.stmt_fetch(stmt, version < 56);
			if (result == 1)
				throw new MySqlException(MySqlNative.EmbeddedLibrary.mysql_stmt_errno(stmt),
					MySqlNative.EmbeddedLibrary.mysql_stmt_error(stmt));

			if (result == 100)
			{
				eof = true;
				connection.change_status(ConnectionState2.Fetched);
				return true;
			}

			// The row is the shared pinned buffer itself, which the next fetch overwrites, so read
			// it before fetching again.
			row = buffer;
			update_offsets();
			return false;
		}

		public override void FreeResult()
		{
			MySqlNative.EmbeddedLibrary.mysql_stmt_free_result(stmt);
			// Only the statement's result is freed here; the two handles are zeroed so they no
			// longer point at it.
			result = IntPtr.Zero;
			current_row = IntPtr.Zero;
		}

		public override void SeekRow(int new_row)
		{
			MySqlNative.EmbeddedLibrary.mysql_stmt_data_seek(stmt, new_row);
			// Clearing eof lets TryGetRow fetch again after a seek.
			eof = false;
		}

		public override int RowCount()
		{
			return (int)MySqlNative.EmbeddedLibrary.mysql_stmt_num_rows(stmt);
		}

		public override int FieldCount()
		{
			return MySqlNative.EmbeddedLibrary.mysql_stmt_field_count(stmt);
		}

		public void ReleaseBuffers()
		{
			// Checking IsAllocated makes a second call harmless. Dropping the array lets
			// get_fetch_buffers allocate a new one.
			if (buffer_handle.IsAllocated)
			{
				buffer_handle.Free();
				buffer=null;
			}
		}

		public override void BindOutputs(int[] value_offsets_, int[] value_lengths_)
		{
			base.BindOutputs(value_offsets_, value_lengths_);
			// Base binding runs first, then the fetch buffers are laid out and bound with the same
			// version-below-56 flag that stmt_fetch uses.
			MySqlNative.EmbeddedLibrary.stmt_bind_result(stmt, get_fetch_buffers(), version < 56);
		}
		#endregion

		#region private members
		private byte[] get_fetch_buffers()
		{
			ColumnInfo[] fields = columns;
			// With no columns, the bind array, offsets and buffer are all empty.
			int count = fields == null ? 0 : fields.Length;			

			int[] field_offsets = offsets = new int[count];
			int[] buffer_sizes = new int[count];
			byte[] bind = new byte[count * version];

			int size = 0;
			int current_size=0;
			// The first pass sizes each data area. Numeric types get fixed sizes, date and time
			// types 36 bytes and DECIMAL 255. Other types get their declared length, or 65536 when
			// that length is 0 or less, or 65536 or more. Each column adds 8 bytes for its length
			// and null-flag slots.
			for (int i = 0; i < count; i++)
			{
				switch(fields[i].type)
				{
					case ColumnType.TINY:
					case ColumnType.UTINY:
						current_size=1;
						break;
					case ColumnType.SHORT:
					case ColumnType.YEAR:
					case ColumnType.USHORT:
						current_size=2;
						break;
					case ColumnType.LONG:
					case ColumnType.INT24:
					case ColumnType.ULONG:
						current_size=4;
						break;
					case ColumnType.LONGLONG:
					case ColumnType.ULONGLONG:
						current_size=8;
						break;
					case ColumnType.FLOAT:
						current_size=4;
						break;
					case ColumnType.DOUBLE:
						current_size=8;
						break;
					case ColumnType.TIMESTAMP:
					case ColumnType.DATE:
					case ColumnType.TIME:
					case ColumnType.DATETIME:
						current_size = 36;
						break;
					case ColumnType.DECIMAL:
						current_size=255;
						break;
					default:
						if (fields[i].length > 0 && fields[i].length < 65536)
							current_size = fields[i].length;
						else current_size=65536;
						break;
				}

				buffer_sizes[i]=current_size;
				size+=current_size + 8;
			}
				
			// The pinned buffer is reused when the total size is unchanged, and is otherwise
			// unpinned and replaced. Example: a LONG column plus a string column of length 20
			// gives 4+8 + 20+8 = 40 bytes.
			if (buffer==null || buffer.Length!=size)
			{
				ReleaseBuffers();
				buffer = new byte[size];
				buffer_handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			}

			// Addresses are written into the bind records as 32-bit ints, and buff advances column
			// by column.
			int buff = buffer_handle.AddrOfPinnedObject().ToInt32();

			int bind_begin = 0;
			int databuffer_begin = 0;
			for (int i = 0; i < count; i++)
			{
				current_size=buffer_sizes[i];
				int pre_skip=0; // space to be skipped at the beginning of line

				// The first three fields of a record point at the column's length slot, null-flag
				// slot and data area, at buff, buff+4 and buff+8.
				write_int_to_buffer(bind, bind_begin, buff);
				write_int_to_buffer(bind, bind_begin+4, buff+4);
				write_int_to_buffer(bind, bind_begin+8, buff+8);
				// From version 60 a zeroed 4-byte field is inserted here, which moves the type and
				// size fields 4 bytes later.
				if (version >= 60)
				{
					pre_skip=4;
					write_int_to_buffer(bind, bind_begin+8+pre_skip, 0);
				}

				ColumnType buffer_type = fields[i].type;
				// Some types are bound as another buffer type: INT24 as LONG, DECIMAL and UDECIMAL
				// as NEWDECIMAL, GUID as STRING and YEAR as USHORT. DECIMAL also clears flag bit
				// 32.
				switch (buffer_type)
				{
					case ColumnType.INT24:
						buffer_type = ColumnType.LONG;
						break;
					case ColumnType.DECIMAL:
						buffer_type = ColumnType.NEWDECIMAL;
						fields[i].flags &= ~32;
						break;
					case ColumnType.GUID:
						buffer_type = ColumnType.STRING;
						break;
					case ColumnType.UDECIMAL:
						buffer_type = ColumnType.NEWDECIMAL;
						break;
					case ColumnType.YEAR:
						buffer_type = ColumnType.USHORT;
						break;
				}
				if (fields[i].is_unsigned())
					ColumnTypeConverter.ToUnsigned(ref buffer_type);

				write_int_to_buffer(bind, bind_begin+12+pre_skip, (int)buffer_type);
				write_int_to_buffer(bind, bind_begin+16+pre_skip, current_size);
				// From version 56, two flag bytes are written at offsets 40 and 42, or 45 and 47
				// from version 60. The first is 1 for unsigned columns, the second 1 when the
				// column is not deferred.
				if (version >= 56)
				{
					pre_skip = version < 60 ? 0 : 5;
					bind[bind_begin+40+pre_skip] = (byte)(fields[i].is_unsigned() ? 1 : 0);
					bind[bind_begin+42+pre_skip] = (byte)(fields[i].is_deferred() ? 0 : 1);
				}

				// The length slot is preset to the data capacity, and the data starts 8 bytes
				// later. In the example above, the data offsets are 8 and 20.
				write_int_to_buffer(buffer, databuffer_begin, current_size);
				field_offsets[i] = databuffer_begin+8;

				// Records advance by version bytes, and the data cursor and the address both
				// advance by the column's capacity plus 8.
				bind_begin+=version;
				current_size+=8;
				databuffer_begin+=current_size;

				buff+=current_size;
			}

			return bind;
		}

		/// <summary>
		/// Writes value little-endian: 0x01020304 becomes the bytes 04 03 02 01 at pos through
		/// pos+3.
		/// </summary>
		private static void write_int_to_buffer(byte[] buffer, int pos, int value)
		{
			buffer[pos]=(byte)value;
			buffer[pos+1]=(byte)(value >> 8);
			buffer[pos+2]=(byte)(value >> 16);
			buffer[pos+3]=(byte)(value >> 24);
		}

		private void update_offsets()
		{
			for (int i = 0; i < columns.Length; i++)
			{
				int offset = offsets[i];
				// Reads the length and null flag that the fetch left in the 8 bytes before the
				// data. A nonzero null flag gives offset -1, and the length is copied in either
				// case.
				int length = BitConverter.ToInt32(buffer, offset - 8);
				int is_null = BitConverter.ToInt32(buffer, offset - 4);
				value_offsets[i] = is_null == 0 ? offsets[i] : -1;
				value_lengths[i] = length;
			}
		}
		#endregion
	}
}
