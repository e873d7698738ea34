/*
 * Reads prepared-statement results through a fixed, pinned bind buffer rather than per-row copies.
 * BindResultBuffers asks AllocateBuffers to size one slot per column and build a native bind
 * record array, b, which points into the pinned bindBuffer, and hands b to StmtBindResult. Each
 * StmtFetch writes the current row into those slots. UnmanageOffsetsAndLengths then turns the
 * length and null words of each slot into colOffsets and colLengths. The stmt_version field serves
 * both as the byte stride of each record in b and as the selector of layout variants at the
 * thresholds 56 and 60.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.MySql
{
  internal partial class NativeResultSet : MySqlStoreResult
  {
    public NativeResultSet(IntPtr res, ConnectionBase conn, IntPtr stmt, int stmt_version)
      : base(res, conn)
    {
      this.stmt = stmt;
      this.stmt_version = stmt_version;
    }

    public override bool TryReadRow(out byte[] row)
    {
      row = null;
      if (isEndReached)
        return true;
      // StmtFetch returns 1 on error and 100 when there are no more rows.
      int eof = MySqlNative.ClientLibrary.StmtFetch(stmt, (stmt_version < 56));
      if (eof == 1)
        throw new MySqlException(MySqlNative.ClientLibrary.mysql_stmt_errno(stmt), MySqlNative.ClientLibrary.mysql_stmt_error(stmt));
      if (eof == 100)
      {
        isEndReached = true;
        conn.SetState(ConnectionState2.ReaderFinished);
        return true;
      }

      // The same array is returned for every row, and the next fetch overwrites it.
      row = this.bindBuffer;

      UnmanageOffsetsAndLengths();

      return false;
    }

    /// <summary>
    /// Frees only the statement's result rows. The stmt field itself is kept.
    /// </summary>
    public override void FreeStatementResult()
    {
      MySqlNative.ClientLibrary.mysql_stmt_free_result(stmt);
      mySql = IntPtr.Zero;
      mySqlStmt = IntPtr.Zero;
    }

    public override void SeekRow(int offset)
    {
      MySqlNative.ClientLibrary.mysql_stmt_data_seek(stmt, offset);
      isEndReached = false;
    }

    public override int RowCount
    {
      get { return (int)MySqlNative.ClientLibrary.mysql_stmt_num_rows(stmt); }
    }

    public override int FieldCount
    {
      get { return MySqlNative.ClientLibrary.mysql_stmt_field_count(stmt); }
    }

    /// <summary>
    /// Unpins the buffer so the garbage collector can move or collect it. The check makes repeated
    /// calls harmless.
    /// </summary>
    public void ReleaseBindBuffers()
    {
      if (bufferGCHandle.IsAllocated)
      {
        bufferGCHandle.Free();
        this.bindBuffer = null;
      }
    }

    public override void BindResultBuffers(int[] colOffsets, int[] colLengths)
    {
      base.BindResultBuffers(colOffsets, colLengths);
      MySqlNative.ClientLibrary.StmtBindResult(this.stmt, AllocateBuffers(), (stmt_version < 56));
    }

    /// <summary>
    /// Each column slot in bindBuffer is laid out as a 4-byte length, a 4-byte null flag, and then
    /// size data bytes. The data therefore begins 8 bytes into the slot. Example: a Long column
    /// followed by a Double gives slot sizes 12 and 16, for 28 bytes in total, with data at offsets
    /// 8 and 20.
    /// </summary>
    private byte[] AllocateBuffers()
    {
      ColumnInfo[] fields = columns;
      int columnsCount = fields == null ? 0 : fields.Length;

      int[] indexOffsets = this.indexOffsets = new int[columnsCount];
      int[] bufferIndexes = new int[columnsCount];

      byte[] b = new byte[columnsCount * stmt_version];

      int columnsLength = 0;
      for (int i = 0; i < columnsCount; i++)
      {
        int size = 0;
        switch (fields[i].ftype)
        {
          case ColumnType.Tiny:
          case ColumnType.UTiny:
            size = 1; break;
          case ColumnType.Short:
          case ColumnType.Year:
          case ColumnType.UShort: size = 2; break;
          case ColumnType.Long:
          case ColumnType.Int24:
          case ColumnType.ULong:
            size = 4; break;
          case ColumnType.LongLong:
          case ColumnType.ULongLong: size = 8; break;
          case ColumnType.Float: size = 4; break;
          case ColumnType.Double: size = 8; break;
          case ColumnType.Timestamp:
          case ColumnType.Date:
          case ColumnType.Time:
          case ColumnType.DateTime: size = 36; break;
          case ColumnType.Decimal:
            size = 255; break;
          // Other types use the declared field length. A length of 0 or of 65536 and above falls
          // back to 65536.
          default:
            if (fields[i].length > 0 && fields[i].length < 65536)
              size = fields[i].length;
            else
              size = 65536;
            break;
        }
        bufferIndexes[i] = size;
        columnsLength += size + 8;
      }

      // The buffer is reused when the total size is unchanged. Otherwise it is unpinned, replaced
      // and pinned again, so the library always writes into memory that cannot move.
      if (this.bindBuffer == null || this.bindBuffer.Length != columnsLength)
      {
        ReleaseBindBuffers();

        this.bindBuffer = new byte[columnsLength];
        this.bufferGCHandle = GCHandle.Alloc(this.bindBuffer, GCHandleType.Pinned);
      }

      // This is the native address of the pinned buffer. Each record in b receives the addresses
      // of its slot's length, null-flag and data parts as 32-bit values.
      int bufferIndex = ((IntPtr)bufferGCHandle.AddrOfPinnedObject()).ToInt32();

      int l = 0, index = 0;
      for (int i = 0; i < columnsCount; i++)
      {
        int size = bufferIndexes[i];
        int extra = 0;

        WriteInt32(b, l, bufferIndex);
        WriteInt32(b, l + 4, bufferIndex + 4);
        WriteInt32(b, l + 8, bufferIndex + 8);
        // From version 60 on, a 4-byte zero padding follows the data address, and the later fields
        // shift by 4.
        if (stmt_version >= 60)
        {
          extra = 4;
          WriteInt32(b, l + 8 + extra, 0); //padding
        }

        // Int24, Decimal and Year are bound as Long, NewDecimal and UShort. Unsigned columns are
        // then converted with MakeUnsigned.
        ColumnType enum_field_type = fields[i].ftype;
        switch (enum_field_type)
        {
          case ColumnType.Int24: enum_field_type = ColumnType.Long; break;
          case ColumnType.Decimal: enum_field_type = ColumnType.NewDecimal; break;
          case ColumnType.Year: enum_field_type = ColumnType.UShort; break;
        }
        if (fields[i].unsigned)
          ColumnTypeConverter.MakeUnsigned(ref enum_field_type);
        WriteInt32(b, l + 12 + extra, (int)enum_field_type);
        WriteInt32(b, l + 16 + extra, size);

        // From version 56 on, two flag bytes are written: 1 for an unsigned column, and 0 when the
        // column's @null flag is set. The extra shift becomes 5 from version 60 on.
        if (stmt_version >= 56)
        {
          extra = (stmt_version >= 60) ? 4 + 1 : 0;
          b[l + 20 + 20 + extra] = (byte)(fields[i].unsigned ? 1 : 0);
          b[l + 20 + 20 + 2 + extra] = (byte)(fields[i].@null ? 0 : 1);
        }

        // Seeds the slot's length word with the slot capacity.
        WriteInt32(this.bindBuffer, index, size);

        indexOffsets[i] = index + 8;

        l += stmt_version;

        size += 8;

        index += size;
        bufferIndex += size;
      }

      return b;
    }

    /// <summary>
    /// Writes value in little-endian byte order.
    /// </summary>
    private static void WriteInt32(byte[] b, int index, int value)
    {
      b[index] = (byte)value;
      b[index + 1] = (byte)(value >> 8);
      b[index + 2] = (byte)(value >> 16);
      b[index + 3] = (byte)(value >> 24);
    }

    /// <summary>
    /// The library has written each slot's length 8 bytes before its data and its null flag 4 bytes
    /// before it. A nonzero flag gives offset -1.
    /// </summary>
    private void UnmanageOffsetsAndLengths()
    {
      for (int i = 0; i < columns.Length; i++)
      {
        int p = indexOffsets[i];
        int value = BitConverter.ToInt32(bindBuffer, p - 8);
        int is_null = BitConverter.ToInt32(bindBuffer, p - 4);

        this.colOffsets[i] = (is_null == 0) ? indexOffsets[i] : -1;
        this.colLengths[i] = value;
      }
    }
  }
}
