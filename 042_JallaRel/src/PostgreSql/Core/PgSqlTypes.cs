using System;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// The frontend/backend protocol of a connection. Undefined carries both bits: the connection
	/// speaks 3.0 (see PgSqlConnection.ForceProtocol20).
	/// </summary>
	[Flags]
	public enum ProtocolVersion
	{
		Ver20 = 1,
		Ver30 = 2,
		Undefined = Ver20 | Ver30
	}

	/// <summary>The authentication request codes of the server's 'R' message.</summary>
	internal enum AuthenticationMethod
	{
		AuthenticationOk = 0,
		AuthenticationKerberosV4 = 1,
		AuthenticationKerberosV5 = 2,
		AuthenticationCleartextPassword = 3,
		AuthenticationCryptPassword = 4,
		AuthenticationMD5Password = 5,
		AuthenticationSCMCredential = 6
	}

	/// <summary>The severity of a server error or notice.</summary>
	public enum Severity
	{
		Error,
		Fatal,
		Panic,
		Warning,
		Notice,
		Debug,
		Info,
		Log
	}

	/// <summary>
	/// The server's data types; each value is the type's oid (the type mapper casts oids to this
	/// enum), except Row, which stands for any composite type.
	/// </summary>
	public enum PgSqlType
	{
		Row = -1,
		Boolean = 16,
		ByteA = 17,
		BigInt = 20,
		SmallInt = 21,
		Int = 23,
		Text = 25,
		Point = 600,
		LSeg = 601,
		Path = 602,
		Box = 603,
		Polygon = 604,
		Line = 628,
		Real = 700,
		Double = 701,
		Circle = 718,
		Money = 790,
		BpChar = 1042,
		VarChar = 1043,
		Date = 1082,
		Time = 1083,
		TimeStamp = 1114,
		TimeStampTZ = 1184,
		Interval = 1186,
		TimeTZ = 1266,
		Bit = 1560,
		VarBit = 1562,
		Numeric = 1700,
		Uuid = 2950
	}

	/// <summary>
	/// One column (or parameter) described by the server: its name, table oid, column number,
	/// PgSqlType, type oid, type size, type modifier, and the format code (0 text, 1 binary) this
	/// client asks for.
	/// </summary>
	internal class ColumnDescriptor
	{
		public string Name;
		public int TableOid;
		public short ColumnNumber;
		public int Type;
		public int TypeOid;
		public short TypeSize;
		public int TypeModifier;
		public short FormatCode;
	}

	/// <summary>Reads big-endian integers out of a received buffer.</summary>
	internal static class BigEndianReader
	{
		public static int ReadInt32(byte[] buffer, int offset)
		{
			return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
		}

		public static long ReadInt64(byte[] buffer, int offset)
		{
			return ((long)ReadInt32(buffer, offset) << 32) | (uint)ReadInt32(buffer, offset + 4);
		}
	}
}
