using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// Turns wire values into .NET values and back: the binary format of the types the type mapper
	/// knows, the text format of the rest; and the provider's text helpers (severities, server
	/// versions, SQL literals).
	/// </summary>
	internal static class PgSqlTypeConverter
	{
		private static readonly DateTime Epoch = new DateTime(2000, 1, 1);
		private const int Int2Vector = PgSqlTypeMapper.Int2VectorCode;
		private const int OidVector = PgSqlTypeMapper.OidVectorCode;
		private const int OidArray = PgSqlTypeMapper.OidVectorArrayCode;
		private const int Oid = PgSqlTypeMapper.OidCode;

		public static Severity ParseSeverity(string text)
		{
			switch (text.ToUpperInvariant())
			{
				case "FATAL": return Severity.Fatal;
				case "PANIC": return Severity.Panic;
				case "WARNING": return Severity.Warning;
				case "NOTICE": return Severity.Notice;
				case "DEBUG": return Severity.Debug;
				case "INFO": return Severity.Info;
				case "LOG": return Severity.Log;
				default: return Severity.Error;
			}
		}

		/// <summary>True for the server's "too many connections" error (SQLSTATE 53300).</summary>
		public static bool CheckTooManyConnectionsError(PgSqlException exception)
		{
			return exception.Error != null && exception.Error.Code == "53300";
		}

		/// <summary>
		/// The first two parts of a version, each zero-padded to two digits, so that versions sort as
		/// text: "8.1.4" gives "08.01", "15.2 (Debian)" gives "15.02".
		/// </summary>
		public static string NormalizeVersionString(string version)
		{
			string[] parts = (version ?? string.Empty).Split('.', ' ');
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < 2; i++)
			{
				int number = 0;
				if (i < parts.Length)
				{
					string digits = parts[i];
					int length = 0;
					while (length < digits.Length && char.IsDigit(digits[length]))
						length++;
					if (length > 0)
						number = int.Parse(digits.Substring(0, length), CultureInfo.InvariantCulture);
				}
				if (i > 0)
					result.Append('.');
				result.Append(number.ToString("00", CultureInfo.InvariantCulture));
			}
			return result.ToString();
		}

		public static string GetNormalizedServerVersion(string version)
		{
			return NormalizeVersionString(version);
		}

		/// <summary>Doubles the single quotes of a value put into a quoted SQL literal.</summary>
		public static string FormatSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>A routine name without its overload suffix ("name;2"); kind is the overload number, else 0.</summary>
		public static string GetProcOriginName(string name, out int kind)
		{
			kind = 0;
			int separator = name == null ? -1 : name.LastIndexOf(';');
			if (separator < 0 || !int.TryParse(name.Substring(separator + 1), NumberStyles.None, CultureInfo.InvariantCulture, out kind))
				return name;
			return name.Substring(0, separator);
		}

		/// <summary>The server type of values of a .NET type.</summary>
		public static PgSqlType ToPgSqlType(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: return PgSqlType.Boolean;
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: return PgSqlType.SmallInt;
				case TypeCode.UInt16: case TypeCode.Int32: return PgSqlType.Int;
				case TypeCode.UInt32: case TypeCode.Int64: return PgSqlType.BigInt;
				case TypeCode.UInt64: case TypeCode.Decimal: return PgSqlType.Numeric;
				case TypeCode.Single: return PgSqlType.Real;
				case TypeCode.Double: return PgSqlType.Double;
				case TypeCode.DateTime: return PgSqlType.TimeStamp;
			}
			if (type == typeof(byte[])) return PgSqlType.ByteA;
			if (type == typeof(TimeSpan)) return PgSqlType.Interval;
			if (type == typeof(Guid)) return PgSqlType.Uuid;
			return PgSqlType.VarChar;
		}

		/// <summary>The .NET type of the values of a column.</summary>
		public static Type GetClrType(int type)
		{
			switch (type)
			{
				case (int)PgSqlType.Boolean: return typeof(bool);
				case (int)PgSqlType.ByteA: return typeof(byte[]);
				case (int)PgSqlType.BigInt: return typeof(long);
				case (int)PgSqlType.SmallInt: return typeof(short);
				case (int)PgSqlType.Int: case Oid: return typeof(int);
				case (int)PgSqlType.Real: return typeof(float);
				case (int)PgSqlType.Double: return typeof(double);
				case (int)PgSqlType.Money: case (int)PgSqlType.Numeric: return typeof(decimal);
				case (int)PgSqlType.Date: case (int)PgSqlType.TimeStamp: case (int)PgSqlType.TimeStampTZ: return typeof(DateTime);
				case (int)PgSqlType.Time: case (int)PgSqlType.TimeTZ: case (int)PgSqlType.Interval: return typeof(TimeSpan);
				case (int)PgSqlType.Uuid: return typeof(Guid);
				case Int2Vector: return typeof(short[]);
				case OidVector: case OidArray: return typeof(int[]);
				default: return typeof(string);
			}
		}

		private static short Int16(byte[] b, int o) { return (short)((b[o] << 8) | b[o + 1]); }
		private static double Float8(byte[] b, int o) { return BitConverter.Int64BitsToDouble(BigEndianReader.ReadInt64(b, o)); }
		private static string Point(byte[] b, int o)
		{
			return "(" + Float8(b, o).ToString("R", CultureInfo.InvariantCulture) + "," + Float8(b, o + 8).ToString("R", CultureInfo.InvariantCulture) + ")";
		}

		private static string Points(byte[] b, int o, int count)
		{
			string[] points = new string[count];
			for (int i = 0; i < count; i++)
				points[i] = Point(b, o + i * 16);
			return string.Join(",", points);
		}

		/// <summary>A value sent in binary format (length bytes at offset) as its .NET value.</summary>
		public static object FromBinary(int type, byte[] b, int o, int length, Encoding encoding)
		{
			switch (type)
			{
				case (int)PgSqlType.Boolean: return b[o] != 0;
				case (int)PgSqlType.ByteA:
					byte[] bytes = new byte[length];
					Buffer.BlockCopy(b, o, bytes, 0, length);
					return bytes;
				case (int)PgSqlType.BigInt: return BigEndianReader.ReadInt64(b, o);
				case (int)PgSqlType.SmallInt: return Int16(b, o);
				case (int)PgSqlType.Int: case Oid: return BigEndianReader.ReadInt32(b, o);
				case (int)PgSqlType.Real: return BitConverter.ToSingle(BitConverter.GetBytes(BigEndianReader.ReadInt32(b, o)), 0);
				case (int)PgSqlType.Double: return Float8(b, o);
				case (int)PgSqlType.Money: return BigEndianReader.ReadInt64(b, o) / 100m;
				case (int)PgSqlType.Numeric: return ReadNumeric(b, o);
				case (int)PgSqlType.Date:
					int days = BigEndianReader.ReadInt32(b, o);
					return days == int.MaxValue ? DateTime.MaxValue : days == int.MinValue ? DateTime.MinValue : Epoch.AddDays(days);
				case (int)PgSqlType.TimeStamp:
				case (int)PgSqlType.TimeStampTZ:
					long micro = BigEndianReader.ReadInt64(b, o);
					if (micro == long.MaxValue) return DateTime.MaxValue;
					if (micro == long.MinValue) return DateTime.MinValue;
					DateTime time = Epoch.AddTicks(micro * 10);
					return type == (int)PgSqlType.TimeStamp ? time : DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime();
				case (int)PgSqlType.Time: case (int)PgSqlType.TimeTZ: return new TimeSpan(BigEndianReader.ReadInt64(b, o) * 10);
				case (int)PgSqlType.Interval:
					return new TimeSpan(BigEndianReader.ReadInt64(b, o) * 10) + TimeSpan.FromDays(BigEndianReader.ReadInt32(b, o + 8) + 30L * BigEndianReader.ReadInt32(b, o + 12));
				case (int)PgSqlType.Uuid:
					StringBuilder hex = new StringBuilder();
					for (int i = 0; i < 16; i++)
						hex.Append(b[o + i].ToString("x2"));
					return new Guid(hex.ToString());
				case (int)PgSqlType.Bit: case (int)PgSqlType.VarBit:
					int bits = BigEndianReader.ReadInt32(b, o);
					StringBuilder text = new StringBuilder(bits);
					for (int i = 0; i < bits; i++)
						text.Append((b[o + 4 + i / 8] & (0x80 >> (i % 8))) != 0 ? '1' : '0');
					return text.ToString();
				case (int)PgSqlType.Point: return Point(b, o);
				case (int)PgSqlType.LSeg: return "[" + Points(b, o, 2) + "]";
				case (int)PgSqlType.Box: return Points(b, o, 2);
				case (int)PgSqlType.Line:
					return "{" + Float8(b, o).ToString("R", CultureInfo.InvariantCulture) + "," + Float8(b, o + 8).ToString("R", CultureInfo.InvariantCulture) +
						"," + Float8(b, o + 16).ToString("R", CultureInfo.InvariantCulture) + "}";
				case (int)PgSqlType.Circle: return "<" + Point(b, o) + "," + Float8(b, o + 16).ToString("R", CultureInfo.InvariantCulture) + ">";
				case (int)PgSqlType.Path:
					string path = Points(b, o + 5, BigEndianReader.ReadInt32(b, o + 1));
					return b[o] != 0 ? "(" + path + ")" : "[" + path + "]";
				case (int)PgSqlType.Polygon: return "(" + Points(b, o + 4, BigEndianReader.ReadInt32(b, o)) + ")";
				case Int2Vector: case OidVector: case OidArray: return ReadArray(type, b, o);
				default: return encoding.GetString(b, o, length);
			}
		}

		// Binary numeric: digit count, weight (of the first base-10000 digit), sign, scale, digits.
		private static object ReadNumeric(byte[] b, int o)
		{
			int count = Int16(b, o), weight = Int16(b, o + 2), sign = (ushort)Int16(b, o + 4), scale = Int16(b, o + 6);
			if (sign == 0xC000)
				return double.NaN;
			decimal value = 0;
			for (int i = 0; i < count; i++)
			{
				decimal digit = Int16(b, o + 8 + i * 2);
				int exponent = weight - i;
				for (; exponent > 0; exponent--) digit *= 10000;
				for (; exponent < 0; exponent++) digit /= 10000;
				value += digit;
			}
			value = decimal.Round(value, Math.Min(scale, 28));
			if (scale > 0 && scale <= 28)
				value += new decimal(0, 0, 0, false, (byte)scale);
			return sign == 0x4000 ? -value : value;
		}

		// A one-dimensional binary array of int2 (short[]) or oid (int[]).
		private static object ReadArray(int type, byte[] b, int o)
		{
			int dimensions = BigEndianReader.ReadInt32(b, o);
			int count = dimensions == 0 ? 0 : BigEndianReader.ReadInt32(b, o + 12);
			int position = o + 12 + dimensions * 8;
			short[] shorts = type == Int2Vector ? new short[count] : null;
			int[] ints = type == Int2Vector ? null : new int[count];
			for (int i = 0; i < count; i++)
			{
				int length = BigEndianReader.ReadInt32(b, position);
				position += 4;
				if (shorts != null)
					shorts[i] = Int16(b, position);
				else
					ints[i] = BigEndianReader.ReadInt32(b, position);
				position += Math.Max(length, 0);
			}
			return shorts != null ? (object)shorts : ints;
		}

		/// <summary>A value sent in text format as its .NET value.</summary>
		public static object FromText(int type, string text)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			switch (type)
			{
				case (int)PgSqlType.Boolean: return text == "t" || text == "true";
				case (int)PgSqlType.BigInt: return long.Parse(text, c);
				case (int)PgSqlType.SmallInt: return short.Parse(text, c);
				case (int)PgSqlType.Int: return int.Parse(text, c);
				case Oid: return unchecked((int)uint.Parse(text, c));
				case (int)PgSqlType.Real: return float.Parse(text, c);
				case (int)PgSqlType.Double: return double.Parse(text, c);
				case (int)PgSqlType.Numeric: return decimal.Parse(text, NumberStyles.Float, c);
				case (int)PgSqlType.Date: case (int)PgSqlType.TimeStamp: return DateTime.Parse(text, c);
				case (int)PgSqlType.Uuid: return new Guid(text);
				default: return text;
			}
		}

		/// <summary>
		/// A value in the text format of COPY: null for NULL; backslash, tab and line ends escaped.
		/// </summary>
		public static string ToText(Encoding encoding, PgSqlType type, object value, bool quote)
		{
			if (value == null || value == DBNull.Value)
				return null;
			string text = value is DateTime && type == PgSqlType.Date
				? ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : ToText(value);
			text = text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
			return quote ? "'" + FormatSql(text) + "'" : text;
		}

		/// <summary>A name as it is written in SQL: quoted unless it is lower case letters, digits and '_'.</summary>
		public static string QuoteIfNeed(string name)
		{
			if (string.IsNullOrEmpty(name) || name[0] == '"')
				return name;
			bool plain = !char.IsDigit(name[0]);
			foreach (char c in name)
				plain = plain && ((c >= 'a' && c <= 'z') || char.IsDigit(c) || c == '_');
			return plain ? name : "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>A table name as it is written in SQL: each part of schema.table quoted if needed.</summary>
		public static string ConvertToPgDbTypeTypeName(string name)
		{
			string[] parts = name.Split('.');
			for (int i = 0; i < parts.Length; i++)
				parts[i] = QuoteIfNeed(parts[i]);
			return string.Join(".", parts);
		}

		/// <summary>A parameter value in the text format.</summary>
		public static string ToText(object value)
		{
			if (value is bool)
				return (bool)value ? "t" : "f";
			if (value is DateTime)
				return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
			if (value is byte[])
				return "\\x" + BitConverter.ToString((byte[])value).Replace("-", "");
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static byte[] Big(long value, int size)
		{
			byte[] bytes = new byte[size];
			for (int i = size - 1; i >= 0; i--, value >>= 8)
				bytes[i] = (byte)value;
			return bytes;
		}

		/// <summary>A parameter value in the binary format of the type the server gave the parameter.</summary>
		public static byte[] ToBinary(int type, object value, Encoding encoding)
		{
			IFormatProvider c = CultureInfo.InvariantCulture;
			switch (type)
			{
				case (int)PgSqlType.Boolean: return new byte[] { (byte)(Convert.ToBoolean(value, c) ? 1 : 0) };
				case (int)PgSqlType.ByteA: return value as byte[] ?? encoding.GetBytes(ToText(value));
				case (int)PgSqlType.BigInt: return Big(Convert.ToInt64(value, c), 8);
				case (int)PgSqlType.SmallInt: return Big(Convert.ToInt16(value, c), 2);
				case (int)PgSqlType.Int: case Oid: return Big(Convert.ToInt64(value, c), 4);
				case (int)PgSqlType.Real: return Big(BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(value, c)), 0), 4);
				case (int)PgSqlType.Double: return Big(BitConverter.DoubleToInt64Bits(Convert.ToDouble(value, c)), 8);
				case (int)PgSqlType.Money: return Big((long)decimal.Round(Convert.ToDecimal(value, c) * 100), 8);
				case (int)PgSqlType.Numeric: return WriteNumeric(Convert.ToDecimal(value, c));
				case (int)PgSqlType.Date: return Big((long)(Convert.ToDateTime(value, c).Date - Epoch).TotalDays, 4);
				case (int)PgSqlType.TimeStamp: return Big((Convert.ToDateTime(value, c) - Epoch).Ticks / 10, 8);
				case (int)PgSqlType.TimeStampTZ: return Big((Convert.ToDateTime(value, c).ToUniversalTime() - Epoch).Ticks / 10, 8);
				case (int)PgSqlType.Time: return Big(((TimeSpan)value).Ticks / 10, 8);
				case (int)PgSqlType.Interval:
					TimeSpan span = (TimeSpan)value;
					MemoryStream interval = new MemoryStream();
					interval.Write(Big((span - TimeSpan.FromDays(span.Days)).Ticks / 10, 8), 0, 8);
					interval.Write(Big(span.Days, 4), 0, 4);
					interval.Write(Big(0, 4), 0, 4);
					return interval.ToArray();
				case (int)PgSqlType.Uuid:
					string hex = (value is Guid ? (Guid)value : new Guid(value.ToString())).ToString("N");
					byte[] uuid = new byte[16];
					for (int i = 0; i < 16; i++)
						uuid[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
					return uuid;
				case (int)PgSqlType.Text: case (int)PgSqlType.BpChar: case (int)PgSqlType.VarChar:
					return encoding.GetBytes(ToText(value));
				default:
					throw new PgSqlException(ErrorMessages.GetString("ParameterTypeNotSupported", (PgSqlType)type));
			}
		}

		// Binary numeric of a decimal: base-10000 digits around the decimal point.
		private static byte[] WriteNumeric(decimal value)
		{
			int scale = (decimal.GetBits(value)[3] >> 16) & 0xFF;
			bool negative = value < 0;
			string text = Math.Abs(value).ToString(CultureInfo.InvariantCulture);
			int point = text.IndexOf('.');
			string integer = point < 0 ? text : text.Substring(0, point);
			string fraction = point < 0 ? string.Empty : text.Substring(point + 1);
			integer = integer.TrimStart('0');
			integer = integer.PadLeft((integer.Length + 3) / 4 * 4, '0');
			fraction = fraction.PadRight((fraction.Length + 3) / 4 * 4, '0');
			string digits = integer + fraction;
			int count = digits.Length / 4;
			MemoryStream numeric = new MemoryStream();
			numeric.Write(Big(count, 2), 0, 2);
			numeric.Write(Big(integer.Length / 4 - 1, 2), 0, 2);
			numeric.Write(Big(negative ? 0x4000 : 0, 2), 0, 2);
			numeric.Write(Big(scale, 2), 0, 2);
			for (int i = 0; i < count; i++)
				numeric.Write(Big(short.Parse(digits.Substring(i * 4, 4), CultureInfo.InvariantCulture), 2), 0, 2);
			return numeric.ToArray();
		}
	}

	/// <summary>
	/// A composite (row) type of the server, known by its oid once loaded through a connection;
	/// its values are read as text.
	/// </summary>
	public sealed class PgSqlRowType
	{
		private static readonly Hashtable rowTypes = new Hashtable();
		private readonly int oid;
		private readonly string name;

		private PgSqlRowType(int oid, string name)
		{
			this.oid = oid;
			this.name = name;
		}

		public int Oid { get { return oid; } }

		public string Name { get { return name; } }

		internal bool IsTextFormat
		{
			get { return true; }
		}

		internal static PgSqlRowType GetRowType(int oid)
		{
			lock (rowTypes)
				return (PgSqlRowType)rowTypes[oid];
		}

		internal static PgSqlRowType FromOID(int oid)
		{
			return GetRowType(oid);
		}

		/// <summary>The row type of oid; when load is set and it is not known yet, the server's catalog is asked.</summary>
		internal static PgSqlRowType GetRowType(int oid, PgSqlConnection connection, bool load)
		{
			PgSqlRowType rowType = GetRowType(oid);
			if (rowType != null || !load || connection == null)
				return rowType;
			PgSqlCommand command = new PgSqlCommand("select typname from pg_type where oid = :oid and typtype = 'c'", connection);
			command.Parameters.AddWithValue("oid", oid);
			object name = command.ExecuteScalar();
			if (name == null || name == DBNull.Value)
				return null;
			rowType = new PgSqlRowType(oid, (string)name);
			lock (rowTypes)
				rowTypes[oid] = rowType;
			return rowType;
		}
	}
}
