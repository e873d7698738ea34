/*
 * Reads the rows of an executed embedded prepared statement into one pinned managed buffer. The
 * constructor retypes date and time columns to struct variants. SetParameterLayout then builds one
 * native bind record per column, each pointing into the pinned buffer, and registers them with
 * mysql_stmt_bind_result. Each TryReadRow3 call fetches a row into that buffer, and
 * UpdateRowOffsets copies each column's length word and null flag into the base class arrays.
 * Dispose unpins the buffer and frees the statement's result but does not close the statement
 * handle.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.Common;

namespace JallaRel.MySql
{
	internal class EmbeddedResultSet : StreamedResult
	{
		private IntPtr _statement;
		private int _bindSize;
		private byte[] _bindBuffer;
		private GCHandle _bindHandle;
		private int[] _valueOffsets;

		public EmbeddedResultSet(IntPtr result, ConnectionBase connection, IntPtr statement, int bindSize) : base(result, connection)
		{
			_statement = statement;
			_bindSize = bindSize;

			// Date, time, datetime and timestamp columns are marked as struct types. BuildBindings
			// maps them back to the native types and reserves 36 bytes for each.
			if (fields != null)
			{
				for (int i = 0; i < fields.Length; i++)
				{
					switch (fields[i].DataType)
					{
						case ColumnType.Date:
							fields[i].DataType = ColumnType.DateStruct;
							break;

						case ColumnType.Time:
							fields[i].DataType = ColumnType.TimeStruct;
							break;

						case ColumnType.DateTime:
							fields[i].DataType = ColumnType.DateTimeStruct;
							break;

						case ColumnType.Timestamp:
							fields[i].DataType = ColumnType.TimestampStruct;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Returns true with row null when no row is available, either because the reader is
		/// already closed or the data has run out. Returns false when row holds the freshly fetched
		/// buffer.
		/// </summary>
		public override bool TryReadRow3(out byte[] row)
		{
			row = null;
			if (isClosed)
				return true;

			// mysql_stmt_fetch returns 1 on error and 100 when rows are exhausted; any other code
			// is treated as a fetched row.
			int status = NativeMethods.EmbeddedNativeMethods.mysql_stmt_fetch(_statement, _bindSize < 56);
			if (status == 1)
				throw new MySqlException(
					NativeMethods.EmbeddedNativeMethods.mysql_stmt_errno(_statement),
					NativeMethods.EmbeddedNativeMethods.mysql_stmt_error(_statement));

			if (status == 100)
			{
				isClosed = true;
				connection.SetState(ResultState.EndOfData);
				return true;
			}

			// row is the pinned bind buffer itself, so its contents are overwritten by the next
			// fetch.
			row = _bindBuffer;
			UpdateRowOffsets();
			return false;
		}

		public override void Dispose()
		{
			FreeBindBuffer();
			if (NativeMethods.EmbeddedNativeMethods.mysql_stmt_free_result(_statement) != 0)
				EmbeddedConnection.ThrowLastError(connectionHandle);
			nativeHandle = IntPtr.Zero;
			connectionHandle = IntPtr.Zero;
		}

		public override void SeekRow(int row)
		{
			// Clearing isClosed lets TryReadRow3 fetch again after the end of data had been
			// reached.
			NativeMethods.EmbeddedNativeMethods.mysql_stmt_data_seek(_statement, row);
			isClosed = false;
		}

		public override int Position
		{
			get { return (int)NativeMethods.EmbeddedNativeMethods.mysql_stmt_num_rows(_statement); }
		}

		public override int FieldCount2
		{
			get { return NativeMethods.EmbeddedNativeMethods.mysql_stmt_field_count(_statement); }
		}

		private void FreeBindBuffer()
		{
			// The buffer is unpinned only when it exists and its handle is allocated, so repeated
			// calls are harmless.
			if (_bindBuffer != null && _bindHandle.IsAllocated)
			{
				_bindHandle.Free();
				_bindBuffer = null;
			}
		}

		public override void SetParameterLayout(int[] lengths, int[] offsets)
		{
			base.SetParameterLayout(lengths, offsets);
			// Result bindings are registered only when the layout has at least one entry. A
			// failure is reported through the connection handle.
			if (lengths.Length > 0 && NativeMethods.EmbeddedNativeMethods.mysql_stmt_bind_result(_statement, BuildBindings(), _bindSize < 56) != 0)
				EmbeddedConnection.ThrowLastError(connectionHandle);
		}

		private byte[] BuildBindings()
		{
			ColumnMetadata[] columns = fields;
			int count = columns == null ? 0 : columns.Length;
			int[] valueOffsets = _valueOffsets = new int[count];
			int[] allocLengths = new int[count];
			byte[] binds = new byte[count * _bindSize];
			int packLength = 0;

			for (int i = 0; i < count; i++)
			{
				// AllocLength.
				int allocLength;

				switch (columns[i].DataType)
				{
					case ColumnType.Decimal:
						allocLength = 255;
						break;

					case ColumnType.Tiny:
					case ColumnType.UTiny:
						allocLength = 1;
						break;

					case ColumnType.Short:
					case ColumnType.Year:
					case ColumnType.UShort:
						allocLength = 2;
						break;

					case ColumnType.Long:
					case ColumnType.Int24:
					case ColumnType.Float:
					case ColumnType.ULong:
						allocLength = 4;
						break;

					case ColumnType.Double:
					case ColumnType.LongLong:
					case ColumnType.ULongLong:
						allocLength = 8;
						break;

					case ColumnType.Timestamp:
					case ColumnType.Date:
					case ColumnType.Time:
					case ColumnType.DateTime:
					case ColumnType.TimestampStruct:
					case ColumnType.DateStruct:
					case ColumnType.TimeStruct:
					case ColumnType.DateTimeStruct:
						allocLength = 36;
						break;

					default:
						// Other types use MaxLength when it lies between 1 and 65535, and 65536
						// otherwise. For example, MaxLength 300 gives 300, and MaxLength 0 gives
						// 65536.
						if (columns[i].MaxLength > 0 && columns[i].MaxLength < 65536)
							allocLength = columns[i].MaxLength;
						else
							allocLength = 65536;
						break;
				}

				allocLengths[i] = allocLength;
				// Each column slot is its allocation plus an 8-byte header. For a Long column and
				// a Double column, packLength is (4+8)+(8+8)=28.
				packLength += allocLength + 8;
			}

			// The pinned buffer is reused when its size matches. Otherwise the old buffer is
			// unpinned before a new one is pinned, so at most one is pinned at a time.
			if (_bindBuffer == null || _bindBuffer.Length != packLength)
			{
				FreeBindBuffer();

				_bindBuffer = new byte[packLength];
				_bindHandle = GCHandle.Alloc(_bindBuffer, GCHandleType.Pinned);
			}

			// The pinned address seeds the pointers written into each bind record, and it advances
			// in step with bufferIndex.
			int address = _bindHandle.AddrOfPinnedObject().ToInt32();
			int bindIndex = 0;
			int bufferIndex = 0;

			for (int i = 0; i < count; i++)
			{
				// BindLength
				int length = allocLengths[i];
				int offset = 0;

				// The record's first three words point at the slot's length word, at the word
				// after it (read back as the null flag) and at the value area.
				WriteInt32(binds, bindIndex, address);
				WriteInt32(binds, bindIndex + 4, address + 4);
				WriteInt32(binds, bindIndex + 8, address + 8);

				// When _bindSize is at least 60, the type and length words move 4 bytes further on
				// and the extra word after the pointers is zeroed.
				if (_bindSize >= 60)
				{
					offset = 4;
					WriteInt32(binds, bindIndex + 8 + offset, 0);
				}

				ColumnType bindType = columns[i].DataType;

				// Column types are mapped to types the bind record accepts. Year and Int24 are
				// widened; Char, VarChar, Text and Decimal bind as string or blob types; and the
				// struct date types revert to their native types.
				switch (bindType)
				{
					case ColumnType.Year:
						bindType = ColumnType.UShort;
						break;

					case ColumnType.Int24:
						bindType = ColumnType.Long;
						break;

					case ColumnType.Decimal:
						columns[i].Flags &= ~32;
						bindType = ColumnType.VarString;
						break;

					case ColumnType.Char:
						bindType = ColumnType.String;
						break;

					case ColumnType.VarChar:
						bindType = ColumnType.VarString;
						break;

					case ColumnType.Text:
						bindType = ColumnType.Blob;
						break;

					case ColumnType.DateStruct:
						bindType = ColumnType.Date;
						break;

					case ColumnType.DateTimeStruct:
						bindType = ColumnType.DateTime;
						break;

					case ColumnType.TimeStruct:
						bindType = ColumnType.Time;
						break;

					case ColumnType.TimestampStruct:
						bindType = ColumnType.Timestamp;
						break;
				}

				if (columns[i].IsUnsigned)
					NativeResultReader.NormalizeType(ref bindType);

				WriteInt32(binds, bindIndex + 12 + offset, (int)bindType);

				// BindLength
				WriteInt32(binds, bindIndex + 16 + offset, length);

				// Records of 56 bytes or more also carry an unsigned flag byte and a nullable flag
				// byte. These two bytes are shifted by 5 when _bindSize is 60 or more.
				if (_bindSize >= 56)
				{
					offset = _bindSize < 60 ? 0 : 5;
					binds[bindIndex + 40 + offset] = (byte)(columns[i].IsUnsigned ? 1 : 0);
					binds[bindIndex + 42 + offset] = (byte)(columns[i].IsNotNull ? 0 : 1);
				}

				WriteInt32(_bindBuffer, bufferIndex, length);

				// In the Long/Double example the length words land at 0 and 12, and valueOffsets
				// become 8 and 20.
				valueOffsets[i] = bufferIndex + 8;

				bindIndex += _bindSize;
				length += 8;
				bufferIndex += length;
				address += length;
			}

			return binds;
		}

		/// <summary>
		/// Writes the value little-endian, lowest byte first, regardless of the machine's byte
		/// order.
		/// </summary>
		private static void WriteInt32(byte[] buffer, int index, int value)
		{
			buffer[index] = (byte)value;
			buffer[index + 1] = (byte)(value >> 8);
			buffer[index + 2] = (byte)(value >> 16);
			buffer[index + 3] = (byte)(value >> 24);
		}

		private void UpdateRowOffsets()
		{
			// After each fetch, this reads every slot's length word and null word. A nonzero null
			// word stores -1 in paramLengths for that column.
			for (int i = 0; i < fields.Length; i++)
			{
				int offset = _valueOffsets[i];
				int length = BitConverter.ToInt32(_bindBuffer, offset - 8);
				int isNull = BitConverter.ToInt32(_bindBuffer, offset - 4);
				paramLengths[i] = isNull == 0 ? offset : -1;
				paramOffsets[i] = length;
			}
		}
	}
}
