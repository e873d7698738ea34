/*
 * Wraps an embedded-library result handle as a row source, with the same flow as the
 * client-library wrapper. The constructor builds column metadata through BuildFieldMetadata.
 * TryReadRow fetches rows until the first miss, which sets isEndReached and moves the connection
 * to ReaderFinished, and SeekRow resets that flag. Unlike the client-library version, ParseRow
 * copies each column's value separately into a packed managed buffer, so no native block layout is
 * assumed.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.MySql
{
  internal class ResultSetBase : ResultSetBase2
  {
    public ResultSetBase(IntPtr res, ConnectionBase conn)
      : base(res, conn, BuildFieldMetadata(res))
    {
    }
    protected static ColumnInfo[] BuildFieldMetadata(IntPtr res)
    {
      if (res == IntPtr.Zero)
        return null;
      IntPtr fieldsPtr = MySqlNative.EmbeddedLibrary.mysql_fetch_fields(res);
      string clientVersion = MySqlNative.EmbeddedLibrary.mysql_get_client_info();
      int num_fields = MySqlNative.EmbeddedLibrary.mysql_num_fields(res);
      return ParseFields(num_fields, fieldsPtr, clientVersion, null);
    }

    public override void FreeResult()
    {
      MySqlNative.EmbeddedLibrary.mysql_free_result(mySql);
      mySql = IntPtr.Zero;
      mySqlStmt = IntPtr.Zero;
    }

    public override void SeekRow(int offset)
    {
      MySqlNative.EmbeddedLibrary.mysql_data_seek(mySql, offset);
      isEndReached = false;
    }

    /// <summary>
    /// Returns true when no row is available and false when row holds a new one.
    /// </summary>
    public override bool TryReadRow(out byte[] row)
    {
      row = null;
      if (isEndReached)
        return true;
      IntPtr resLocal = mySql;
      IntPtr pRow = MySqlNative.EmbeddedLibrary.mysql_fetch_row(resLocal);

      if (pRow == IntPtr.Zero)
      {
        isEndReached = true;
        conn.SetState(ConnectionState2.ReaderFinished);
        return true;
      }

      int numFieldsLocal = MySqlNative.EmbeddedLibrary.mysql_num_fields(resLocal);
      IntPtr pLengths = MySqlNative.EmbeddedLibrary.mysql_fetch_lengths(resLocal);
      row = ParseRow(numFieldsLocal, pRow, pLengths);

      return false;
    }

    /// <summary>
    /// Packs the column values back to back in the order of the columns. A zero length gives offset
    /// -1 and copies nothing. Example: lengths 3, 0 and 5 give offsets 0, -1 and 3 in an 8-byte
    /// buffer.
    /// </summary>
    private byte[] ParseRow(int num_fields, IntPtr m_row, IntPtr m_lengths)
    {
      int[] lengths = new int[num_fields];
      IntPtr[] pointers = new IntPtr[num_fields];
      
      Marshal.Copy(m_row, pointers, 0, num_fields);
      Marshal.Copy(m_lengths, lengths, 0, num_fields);

      byte[] bytes;

      //calculate length
      int index = 0;
      for (int i = 0; i < num_fields; i++)
      {
        int currentLength = lengths[i];
        if (currentLength == 0)
          colOffsets[i] = -1;
        else
          colOffsets[i] = index;
        colLengths[i] = currentLength;
        index += currentLength;
      }
      
      bytes = new byte[index];

      //copy
      for (int i = 0; i < num_fields; i++)
      {
        // Columns with a zero pointer or a zero length are left out of the copy.
        if (pointers[i] != IntPtr.Zero && colOffsets[i] != -1)
        {
          Marshal.Copy(pointers[i], bytes, colOffsets[i], colLengths[i]);
        }
      }
      buffer = bytes;

      return buffer;
    }

    public override int RowCount
    {
      get { return (int)MySqlNative.EmbeddedLibrary.mysql_num_rows(mySql); }
    }

    public override bool IsEndOfData
    {
      get { return MySqlNative.EmbeddedLibrary.mysql_eof(mySql) != 0; }
    }

    public override int FieldCount
    {
      get { return MySqlNative.EmbeddedLibrary.mysql_field_count(mySqlStmt); }
    }
  }
}
