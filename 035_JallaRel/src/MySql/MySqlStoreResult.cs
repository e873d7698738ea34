/*
 * Wraps a client-library result handle as a row source. The constructor reads the column metadata
 * once through ParseFields. TryReadRow then fetches rows one at a time and copies each into a
 * managed buffer, filling the inherited colOffsets and colLengths arrays. Once the end has been
 * seen, the isEndReached flag stops further fetching until SeekRow clears it. FreeResult releases
 * the handle held in mySql and zeroes both handle fields.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.MySql
{
  internal class MySqlStoreResult : ResultSetBase2
  {
    public MySqlStoreResult(IntPtr res, ConnectionBase conn)
      : base(res, conn, ParseFields(res))
    {
    }
    private static ColumnInfo[] ParseFields(IntPtr res)
    {
      // A zero handle gives null column metadata, and the library is never called.
      if (res == IntPtr.Zero)
        return null;
      IntPtr fieldsPtr = MySqlNative.ClientLibrary.mysql_fetch_fields(res);
      string clientVersion = MySqlNative.ClientLibrary.mysql_get_client_info();
      int num_fields = MySqlNative.ClientLibrary.mysql_num_fields(res);
      return ResultSetBase2.ParseFields(num_fields, fieldsPtr, clientVersion, null);
    }

    public override void FreeResult()
    {
      MySqlNative.ClientLibrary.mysql_free_result(mySql);
      mySql = IntPtr.Zero;
      mySqlStmt = IntPtr.Zero;
    }

    public override void SeekRow(int offset)
    {
      MySqlNative.ClientLibrary.mysql_data_seek(mySql, offset);
      isEndReached = false;
    }

    /// <summary>
    /// Returns true when there is no row and false when row holds a new one. After the first miss
    /// it keeps returning true without calling the library.
    /// </summary>
    public override bool TryReadRow(out byte[] row)
    {
      row = null;

      if (isEndReached)
        return true;

      IntPtr resLocal = mySql;
      IntPtr pRow = MySqlNative.ClientLibrary.mysql_fetch_row(resLocal);
      if (pRow == IntPtr.Zero)
      {
        // Records the end locally and moves the connection to ReaderFinished.
        isEndReached = true;

        conn.SetState(ConnectionState2.ReaderFinished);

        return true;
      }

      int numFieldsLocal = MySqlNative.ClientLibrary.mysql_num_fields(resLocal);
      IntPtr pLengths = MySqlNative.ClientLibrary.mysql_fetch_lengths(resLocal);
      row = ParseRow(numFieldsLocal, pRow, pLengths);

      return false;
    }

    /// <summary>
    /// Copies the whole row as one native block, from the lowest non-null value address to the end
    /// of the highest-addressed value. This assumes the column values lie in one contiguous native
    /// region. Example: pointers 1000, 0 and 1010 with lengths 5, 0 and 3 give blockStart 1000 and
    /// a size of 1010 + 3 - 1000 = 13, so the offsets are 0, -1 and 10.
    /// </summary>
    private byte[] ParseRow(int num_fields, IntPtr m_row, IntPtr m_lengths)
    {
      int[] lengths = new int[num_fields];
      long[] pointers = new long[num_fields];
      for (int i = 0; i < num_fields; i++)
        pointers[i] = Marshal.ReadIntPtr(m_row, i * IntPtr.Size).ToInt64();
      Marshal.Copy(m_lengths, lengths, 0, num_fields);

      byte[] bytes;
      //calculate block size
      long blockStart = -1;
      // Null columns have a zero pointer and are skipped. A blockStart of -1 means no value has
      // been seen yet.
      for (int i = 0; i < num_fields; i++)
        if (pointers[i] != 0)
        {
          if (pointers[i] < blockStart || blockStart == -1)
            blockStart = pointers[i];
        }
      long lastPointer = 0;
      int lastLength = 0;
      for (int i = 0; i < num_fields; i++)
        if (pointers[i] > lastPointer)
        {
          lastPointer = pointers[i];
          lastLength = lengths[i];
        }
      // If every column is null, blockStart stays -1 and the row buffer is null. Every offset
      // below then becomes -1, because every pointer is zero.
      if (blockStart > 0)
      {
        int blockSize = (int)(lastPointer + lastLength - blockStart);
        bytes = new byte[blockSize];

        //copy
        Marshal.Copy(new IntPtr(blockStart), bytes, 0, blockSize);
      }
      else
        bytes = null;

      for (int i = 0; i < num_fields; i++)
      {
        // Each offset is relative to the copied block, and -1 marks a null column.
        colOffsets[i] = (pointers[i] == 0) ? -1 : (int)(pointers[i] - blockStart);
        colLengths[i] = lengths[i];
      }

      buffer = bytes;
      return buffer;
    }

    public override int RowCount
    {
      get { return (int)MySqlNative.ClientLibrary.mysql_num_rows(mySql); }
    }

    public override bool IsEndOfData
    {
      get { return MySqlNative.ClientLibrary.mysql_eof(mySql) != 0; }
    }

    public override int FieldCount
    {
      get { return MySqlNative.ClientLibrary.mysql_field_count(mySqlStmt); }
    }
  }
}
