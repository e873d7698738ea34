// Stand-in for the BDP helpers of Borland.Data.Common that drivers call: the mapping between BDP
// types, .NET types and DbType, and the rewriting of '?' parameter markers.
using System;
using System.Data;
using System.Text;

namespace Borland.Data.Common
{
    /// <summary>Maps .NET column types to BDP types.</summary>
    public static class TypeConvertor
    {
        public static BdpType GetSQLType(Type type, out BdpType subType)
        {
            subType = BdpType.Unknown;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.String: return BdpType.String;
                case TypeCode.Int16: case TypeCode.SByte: return BdpType.Int16;
                case TypeCode.Byte: return BdpType.Byte;
                case TypeCode.Int32: case TypeCode.UInt16: return BdpType.Int32;
                case TypeCode.Int64: case TypeCode.UInt32: return BdpType.Int64;
                case TypeCode.Single: return BdpType.Float;
                case TypeCode.Double: return BdpType.Double;
                case TypeCode.Decimal: case TypeCode.UInt64: return BdpType.Decimal;
                case TypeCode.DateTime: return BdpType.DateTime;
                case TypeCode.Boolean: return BdpType.Boolean;
            }
            if (type == typeof(byte[]))
                return BdpType.Blob;
            if (type == typeof(TimeSpan))
                return BdpType.Time;
            if (type == typeof(Guid))
                return BdpType.Guid;
            return BdpType.Unknown;
        }
    }

    /// <summary>Maps BDP types to DbType and rewrites parameter markers in SQL text.</summary>
    public static class SqlTranslator
    {
        public static DbType ToDbType(BdpType type)
        {
            switch (type)
            {
                case BdpType.String: return DbType.String;
                case BdpType.Int16: return DbType.Int16;
                case BdpType.Int32: return DbType.Int32;
                case BdpType.Int64: return DbType.Int64;
                case BdpType.Float: return DbType.Single;
                case BdpType.Double: return DbType.Double;
                case BdpType.Decimal: return DbType.Decimal;
                case BdpType.Date: return DbType.Date;
                case BdpType.Time: return DbType.Time;
                case BdpType.DateTime: return DbType.DateTime;
                case BdpType.Boolean: return DbType.Boolean;
                case BdpType.Blob: return DbType.Binary;
                case BdpType.Guid: return DbType.Guid;
                case BdpType.Byte: return DbType.Byte;
            }
            return DbType.Object;
        }

        /// <summary>
        /// Turns each '?' outside quotes into marker + "p" + its number ("?" then "?" become ":p1",
        /// ":p2"); with restore set, turns such names back into '?'.
        /// </summary>
        public static string ParseSQL(string sql, bool restore, char marker)
        {
            StringBuilder result = new StringBuilder(sql.Length + 8);
            char quote = '\0';
            int number = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    result.Append(c);
                }
                else if (c == '\'' || c == '"' || c == '`')
                {
                    quote = c;
                    result.Append(c);
                }
                else if (!restore && c == '?')
                    result.Append(marker).Append('p').Append(++number);
                else if (restore && c == marker && i + 2 < sql.Length && sql[i + 1] == 'p' && char.IsDigit(sql[i + 2]))
                {
                    result.Append('?');
                    i += 2;
                    while (i + 1 < sql.Length && char.IsDigit(sql[i + 1]))
                        i++;
                }
                else
                    result.Append(c);
            }
            return result.ToString();
        }
    }
}
