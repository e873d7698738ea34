// The MyClasses unit's writers of parameter values into SQL text (a literal per value), written from their callers
// in TMySQLCommand (unprepared statements), MyAccess (timestamp conditions) and MyLoader (insert rows).
using System;
using System.Globalization;
using System.Text;
using Borland.Delphi;
using MemData = JallaRel.Dac.Units.MemData;

namespace JallaRel.MyDac.Units
{
  public sealed partial class MyClasses
  {
    /// <summary>The value as a MySQL literal: NULL, a number, X'..' for bytes, or a quoted, escaped string or date.</summary>
    public static string ValueToSQL(int DataType, object Value, bool IsNull, bool UseUnicode, int ServerPrimaryVer)
    {
      if (IsNull || Value == null || Value is DBNull)
        return "NULL";
      if (Value is bool B)
        return B ? "1" : "0";
      if (Value is byte[] Bytes)
        return Bytes.Length == 0 ? "''" : "X'" + BitConverter.ToString(Bytes).Replace("-", "") + "'";
      if (Value is TDateTime || Value is DateTime)
      {
        DateTime D = Value is TDateTime T ? (DateTime)T : (DateTime)Value;
        string Format = DataType == MemData.dtDate ? "yyyy-MM-dd" : DataType == MemData.dtTime ? "HH:mm:ss" : "yyyy-MM-dd HH:mm:ss";
        return "'" + D.ToString(Format, CultureInfo.InvariantCulture) + "'";
      }
      if (Value is IConvertible C && !(Value is string) && !(Value is char))
        return C.ToString(CultureInfo.InvariantCulture);
      var SB = new StringBuilder("'");
      foreach (char Ch in Value.ToString())
        switch (Ch)
        {
          case '\0': SB.Append("\\0"); break;
          case '\n': SB.Append("\\n"); break;
          case '\r': SB.Append("\\r"); break;
          case '\x1a': SB.Append("\\Z"); break;
          case '\'': case '"': case '\\': SB.Append('\\').Append(Ch); break;
          default: SB.Append(Ch); break;
        }
      return SB.Append('\'').ToString();
    }

    public static void AppendValueToSQL(StringBuilder SQL, int DataType, object Value, bool IsNull, bool UseUnicode, int ServerPrimaryVer) =>
      SQL.Append(ValueToSQL(DataType, Value, IsNull, UseUnicode, ServerPrimaryVer));
  }
}
