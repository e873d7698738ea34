// The client unit's result set (MySqlResultSet) and the members of its session/hash shells no file declares, written
// from their callers. Rows are text-protocol row packets: each column a length-encoded string, 0xFB for NULL; a result
// ends with an EOF packet (0xFE, shorter than 9 bytes). Column definitions are read as rows of 7 (protocol 4.1) or
// 5 (older) columns and turned into TMySqlFieldInfo.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace JallaRel.MyDac.Units
{
  public sealed class MySqlResultSet { }
  public sealed class MySqlVioTcp { }
  public sealed class MySqlVioTcpSSL { }
  public sealed class MySqlVioPipe { }
  public sealed class MyCall
  {
    /// <summary>Splits "5.0.3-log" into 5, 0, 3 (missing parts are 0).</summary>
    public static void DecodeVersion(string Version, out int V, out int R, out int P)
    {
      int[] n = new int[3];
      string[] parts = (Version ?? "").Split('.');
      for (int i = 0; i < 3 && i < parts.Length; i++)
      {
        int len = 0;
        while (len < parts[i].Length && char.IsDigit(parts[i][len]))
          len++;
        n[i] = len == 0 ? 0 : int.Parse(parts[i].Substring(0, len));
      }
      V = n[0]; R = n[1]; P = n[2];
    }
  }
}

namespace JallaRel.MyDac
{
  public partial class TMySqlSession
  {
    public partial class bj { public static bj kp; }
    protected internal TMyIOHandler FIOHandler;
  }

  public partial class TSHA1Managed
  {
    public partial class bk { public static bk kq; }
    private readonly SHA1 FHash = SHA1.Create();
    public byte[] ComputeHash(byte[] buffer) { return FHash.ComputeHash(buffer); }
    public void Free() { FHash.Dispose(); }
  }

  public partial class TMySqlResultSet
  {
    public partial class bi { public static bi ko; }

    public TMySqlSession Session;
    public TMySqlFieldInfo[] Fields;
    public int FieldCount;
    /// <summary>The current row: its binds point into Bind.Buffer, pinned by GCHandleData while the row stands.</summary>
    public TMySqlBinds Bind;
    public TMySqlBinds ResultBind;
    public IntPtr GCHandleData;
    private readonly List<TMySqlBinds> FRows = new List<TMySqlBinds>();
    private bool FEof;

    public TMySqlResultSet() { }

    /// <summary>A result read row by row from the session's last query.</summary>
    public TMySqlResultSet(TMySqlSession session) : this(session, session.fields, session.fields == null ? 0 : session.fields.Length, null) { }

    public TMySqlResultSet(TMySqlSession session, TMySqlFieldInfo[] fields, int fieldCount, TMySqlBinds resultBind)
    {
      Session = session;
      Fields = fields;
      FieldCount = fieldCount;
      ResultBind = resultBind;
    }

    private void Unpin()
    {
      if (GCHandleData != IntPtr.Zero)
        GCHandle.FromIntPtr(GCHandleData).Free();
      GCHandleData = IntPtr.Zero;
    }

    public void Clear()
    {
      Unpin();
      FRows.Clear();
      Bind = null;
    }

    public void Dispose() { Clear(); }
    public void Free() { Dispose(); }

    /// <summary>Reads the next row packet into a new bind set; false at the end of the result.</summary>
    private bool ReadRow(out TMySqlBinds row)
    {
      row = null;
      if (FEof)
        return false;
      TMySqlNet net = Session.net;
      net.Receive();
      if (net.Length < 9 && net.Buffer[0] == 254)
      {
        FEof = true;
        if (net.Length >= 5)
        {
          net.Position = 1;
          Session.warningCount = net.ReadInt16();
          Session.serverStatus = net.ReadInt16();
        }
        return false;
      }
      row = new TMySqlBinds(FieldCount);
      row.Buffer = new byte[net.Length];
      System.Buffer.BlockCopy(net.Buffer, 0, row.Buffer, 0, net.Length);
      if (ResultBind != null)
      {
        ReadBinaryRow(net, row);
        return true;
      }
      for (int i = 0; i < FieldCount; i++)
      {
        TMySqlBind b = row.Binds[i];
        long len = net.Position < net.Length ? net.ReadFieldLength() : Units.MySqlNet.NullLength;
        b.IsNull = len == Units.MySqlNet.NullLength;
        b.Offset = b.IsNull ? 0 : net.Position;
        b.Length = b.IsNull ? 0 : (int)len;
        if (Fields != null && i < Fields.Length)
          b._Type = Fields[i]._Type;
        net.Position += b.Length;
      }
      return true;
    }

    /// <summary>
    /// A binary-protocol row (prepared statements): 0x00, a null bitmap with a 2-bit offset, then each non-null value in
    /// its type's binary form (fixed-size integers and floats, a length byte for temporal values, else length-encoded).
    /// </summary>
    private void ReadBinaryRow(TMySqlNet net, TMySqlBinds row)
    {
      int bitmap = 1;
      net.Position = bitmap + (FieldCount + 9) / 8;
      for (int i = 0; i < FieldCount; i++)
      {
        TMySqlBind b = row.Binds[i];
        b._Type = Fields[i]._Type;
        b.IsNull = (net.Buffer[bitmap + (i + 2) / 8] & (1 << ((i + 2) % 8))) != 0;
        if (b.IsNull)
          continue;
        switch (b._Type)
        {
          case TMySqlFieldType.MYSQL_TYPE_TINY: b.Length = 1; break;
          case TMySqlFieldType.MYSQL_TYPE_SHORT: case TMySqlFieldType.MYSQL_TYPE_YEAR: b.Length = 2; break;
          case TMySqlFieldType.MYSQL_TYPE_LONG: case TMySqlFieldType.MYSQL_TYPE_INT24: case TMySqlFieldType.MYSQL_TYPE_FLOAT: b.Length = 4; break;
          case TMySqlFieldType.MYSQL_TYPE_LONGLONG: case TMySqlFieldType.MYSQL_TYPE_DOUBLE: b.Length = 8; break;
          case TMySqlFieldType.MYSQL_TYPE_DATE: case TMySqlFieldType.MYSQL_TYPE_TIME: case TMySqlFieldType.MYSQL_TYPE_DATETIME:
          case TMySqlFieldType.MYSQL_TYPE_TIMESTAMP: b.Length = net.ReadByte(); break;
          default: b.Length = (int)net.ReadFieldLength(); break;
        }
        b.Offset = net.Position;
        net.Position += b.Length;
      }
      ResultBind.Buffer = row.Buffer;
      for (int i = 0; i < FieldCount && i < ResultBind.Binds.Length; i++)
      {
        ResultBind.Binds[i].IsNull = row.Binds[i].IsNull;
        ResultBind.Binds[i].Offset = row.Binds[i].Offset;
        ResultBind.Binds[i].Length = row.Binds[i].Length;
        ResultBind.Binds[i]._Type = row.Binds[i]._Type;
      }
    }

    /// <summary>Reads all rows up to the end packet (withData false: column or parameter definitions).</summary>
    public void ReadRows(bool withData)
    {
      TMySqlBinds row;
      while (ReadRow(out row))
        FRows.Add(row);
    }

    /// <summary>The next row in bind (the result's own Bind); false at the end, when the session is ready again.</summary>
    public bool Read(ref TMySqlBinds bind)
    {
      Unpin();
      if (!ReadRow(out Bind))
      {
        if (Session.status == TMySqlStatus.msUseResult)
          Session.status = TMySqlStatus.msReady;
        return false;
      }
      if (ResultBind != null)
        Bind = ResultBind;
      GCHandleData = GCHandle.ToIntPtr(GCHandle.Alloc(Bind.Buffer, GCHandleType.Pinned));
      bind = Bind;
      return true;
    }

    private string Text(TMySqlBinds row, int i)
    {
      TMySqlBind b = row.Binds[i];
      return b.IsNull ? "" : System.Text.Encoding.Default.GetString(row.Buffer, b.Offset, b.Length);
    }

    private static int Int(byte[] buf, int pos, int bytes)
    {
      int result = 0;
      for (int i = 0; i < bytes; i++)
        result |= buf[pos + i] << (8 * i);
      return result;
    }

    /// <summary>Turns the column definition rows read by ReadRows into field descriptions.</summary>
    public TMySqlFieldInfo[] ReadFieldsInfo(int count)
    {
      TMySqlFieldInfo[] result = new TMySqlFieldInfo[Math.Min(count, FRows.Count)];
      for (int i = 0; i < result.Length; i++)
      {
        TMySqlBinds row = FRows[i];
        TMySqlFieldInfo f = new TMySqlFieldInfo();
        if (FieldCount == 7)
        {
          f.Catalog = Text(row, 0); f.Db = Text(row, 1); f.Table = Text(row, 2); f.OrgTable = Text(row, 3);
          f.Name = Text(row, 4); f.OrgName = Text(row, 5);
          int p = row.Binds[6].Offset;
          f.CharsetNr = Int(row.Buffer, p, 2);
          f.Length = Int(row.Buffer, p + 2, 4);
          f._Type = (TMySqlFieldType)row.Buffer[p + 6];
          f.Flags = Int(row.Buffer, p + 7, 2);
          f.Scale = row.Buffer[p + 9];
        }
        else
        {
          f.Table = f.OrgTable = Text(row, 0);
          f.Name = f.OrgName = Text(row, 1);
          f.Length = Int(row.Buffer, row.Binds[2].Offset, 3);
          f._Type = (TMySqlFieldType)row.Buffer[row.Binds[3].Offset];
          int p = row.Binds[4].Offset;
          f.Flags = row.Binds[4].Length >= 3 ? Int(row.Buffer, p, 2) : row.Buffer[p];
          f.Scale = row.Buffer[p + row.Binds[4].Length - 1];
        }
        result[i] = f;
      }
      return result;
    }
  }
}

namespace JallaRel.MyDac.Units
{
  /// <summary>Unit holder of the API layer's helpers: native handles travel as boxed pointers.</summary>
  public sealed partial class MySqlApi
  {
    public static IntPtr ObjToIntPtr(object Obj) { return Obj == null ? IntPtr.Zero : (IntPtr)Obj; }
    public static object IntPtrToObj(IntPtr P) { return P == IntPtr.Zero ? null : (object)P; }

    /// <summary>The column type a parameter of the DAC's internal data type (MemData.dt*) is sent as.</summary>
    public static TMySqlFieldType ConvertInternalTypeMySQLFormat(int DataType)
    {
      switch (DataType)
      {
        case 0: return TMySqlFieldType.MYSQL_TYPE_NULL;
        case 2: case 10: return TMySqlFieldType.MYSQL_TYPE_TINY;
        case 3: case 9: return TMySqlFieldType.MYSQL_TYPE_SHORT;
        case 4: case 24: return TMySqlFieldType.MYSQL_TYPE_LONG;
        case 11: return TMySqlFieldType.MYSQL_TYPE_LONGLONG;
        case 5: case 12: return TMySqlFieldType.MYSQL_TYPE_DOUBLE;
        case 27: case 28: return TMySqlFieldType.MYSQL_TYPE_NEWDECIMAL;
        case 6: return TMySqlFieldType.MYSQL_TYPE_DATE;
        case 7: return TMySqlFieldType.MYSQL_TYPE_TIME;
        case 8: case 31: return TMySqlFieldType.MYSQL_TYPE_DATETIME;
        case 13: case 14: case 21: case 22: case 23: case 30: return TMySqlFieldType.MYSQL_TYPE_BLOB;
        default: return TMySqlFieldType.MYSQL_TYPE_VAR_STRING;
      }
    }
  }
}
