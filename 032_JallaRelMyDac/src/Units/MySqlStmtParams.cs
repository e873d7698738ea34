// The statement unit's parameter writer (the binary protocol's COM_STMT_EXECUTE values) and the members of its
// shells no file declares, written from their callers in TMySqlStmt.Execute.
using System;
using System.Text;
using JallaRel.Dac;

namespace JallaRel.MyDac.Units
{
  public sealed partial class MyClasses { }
}

namespace JallaRel.MyDac
{
  public partial class TMySqlStmt
  {
    public partial class bp { public static bp kv; }

    internal struct TStmtExecContext
    {
      public bool Unicode;
      public TMySqlNet net;
    }

    private static void WriteLengthEncoded(TMySqlNet net, byte[] value)
    {
      long n = value.Length;
      if (n < 251) net.WriteByte((byte)n);
      else if (n < 65536) { net.WriteByte(252); net.WriteInt16((int)n); }
      else if (n < 16777216) { net.WriteByte(253); net.WriteInt24((int)n); }
      else { net.WriteByte(254); net.WriteInt32((int)n); net.WriteInt32(0); }
      net.WriteBytes(value);
    }

    /// <summary>Writes one non-null parameter value in the binary form of the type Execute announced for it.</summary>
    private static void pstore_param(ref TStmtExecContext cmd, TParamDesc param)
    {
      TMySqlNet net = cmd.net;
      object value = param.GetValue();
      System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
      switch (Units.MySqlApi.ConvertInternalTypeMySQLFormat(param.GetDataType()))
      {
        case TMySqlFieldType.MYSQL_TYPE_TINY: net.WriteByte((byte)Convert.ToInt32(value, inv)); break;
        case TMySqlFieldType.MYSQL_TYPE_SHORT: net.WriteInt16(Convert.ToInt32(value, inv)); break;
        case TMySqlFieldType.MYSQL_TYPE_LONG: net.WriteInt32((int)Convert.ToInt64(value, inv)); break;
        case TMySqlFieldType.MYSQL_TYPE_LONGLONG: net.WriteBytes(BitConverter.GetBytes(Convert.ToInt64(value, inv))); break;
        case TMySqlFieldType.MYSQL_TYPE_DOUBLE: net.WriteBytes(BitConverter.GetBytes(Convert.ToDouble(value, inv))); break;
        case TMySqlFieldType.MYSQL_TYPE_DATE:
        case TMySqlFieldType.MYSQL_TYPE_DATETIME:
          DateTime d = Convert.ToDateTime(value, inv);
          net.WriteByte(7);
          net.WriteInt16(d.Year);
          net.WriteByte((byte)d.Month); net.WriteByte((byte)d.Day);
          net.WriteByte((byte)d.Hour); net.WriteByte((byte)d.Minute); net.WriteByte((byte)d.Second);
          break;
        case TMySqlFieldType.MYSQL_TYPE_TIME:
          TimeSpan t = value is DateTime ? ((DateTime)value).TimeOfDay : (TimeSpan)value;
          net.WriteByte(8);
          net.WriteByte(t < TimeSpan.Zero ? (byte)1 : (byte)0);
          t = t.Duration();
          net.WriteInt32(t.Days);
          net.WriteByte((byte)t.Hours); net.WriteByte((byte)t.Minutes); net.WriteByte((byte)t.Seconds);
          break;
        default:
          byte[] bytes = value as byte[];
          if (bytes == null)
          {
            string s = value is IFormattable ? ((IFormattable)value).ToString(null, inv) : Convert.ToString(value);
            bytes = (cmd.Unicode ? Encoding.UTF8 : Encoding.Default).GetBytes(s ?? "");
          }
          WriteLengthEncoded(net, bytes);
          break;
      }
    }
  }
}
