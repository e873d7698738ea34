/*
 * Maps numeric type codes to PgSqlType values and display names. Fixed switches handle the codes
 * named below. Any other code is checked against the PgSqlType enum, the row types known to
 * PgSqlRowType, and a static cache of codes earlier found unresolvable. Only ResolveSqlType with a
 * connection adds to that cache; a cached code is then read as VarChar everywhere and reported as
 * text format.
 */
using System;
using System.Collections;

namespace JallaRel.PostgreSql
{
	internal class PgSqlTypeMapper
	{
		/// <summary>
		/// Codes that get their own names and mappings in the switches below.
		/// </summary>
		public const int OidCode = 26;
		public const int CidCode = 29;
		public const int CidrCode = 650;
		public const int OidVectorCode = 30;
		public const int Int2VectorCode = 22;
		public const int NameCode = 19;
		public const int MacAddrCode = 829;
		public const int InetCode = 869;
		public const int TimestampTzCode = 702;
		public const int Float4Code = 188;
		public const int CharacterCode = 18;
		public const int IntervalCode = 10000;
		public const int OidVectorArrayCode = 1028;
		public const int OidVectorAltCode = 10001;
		public const int UnknownCode = 705;

		private int typeCode;

		/// <summary>
		/// Shared by all callers for the life of the process, with the code as both key and value,
		/// so only membership matters. Entries are added and never removed.
		/// </summary>
		private static Hashtable cachedTypes = new Hashtable();
		private static Type sqlTypeEnum = typeof(PgSqlType);

		/// <summary>
		/// Unlisted codes fall back to their decimal text, so 1234 gives "1234". Three different
		/// codes all map to the name OIDVECTOR.
		/// </summary>
		public static string GetTypeName(int type)
		{
			switch (type)
			{
				case CharacterCode:
					return "CHARACTER";
				case NameCode:
					return "NAME";
				case OidCode:
					return "OID";
				case CidCode:
					return "CID";
				case CidrCode:
					return "CIDR";
				case Float4Code:
					return "FLOAT4";
				case UnknownCode:
					return "UNKNOWN";
				case TimestampTzCode:
					return "TIMESTAMPTZ";
				case IntervalCode:
					return "INTERVAL";
				case OidVectorCode:
					return "OIDVECTOR";
				case OidVectorArrayCode:
					return "OIDVECTOR";
				case OidVectorAltCode:
					return "OIDVECTOR";
				case MacAddrCode:
					return "MACADDR";
				case InetCode:
					return "INET";
				case Int2VectorCode:
					return "INT2VECTOR";
				default:
					return type.ToString();
			}
		}

		public static bool IsKnownTypeCode(int type)
		{
			switch (type)
			{
				case Int2VectorCode:
				case OidCode:
				case OidVectorCode:
				case Float4Code:
				case OidVectorArrayCode:
				case IntervalCode:
				case OidVectorAltCode:
					return true;
				default:
					// A cached code counts as known, so later calls do not try to resolve it
					// again.
					return Enum.IsDefined(sqlTypeEnum, type) || PgSqlRowType.GetRowType(type) != null ||
						cachedTypes.Contains(type);
			}
		}

		public static bool IsTextFormatType(int type)
		{
			PgSqlRowType rt;
			// Code 1043 counts as text format without any lookup. Cached codes count as text too,
			// because they are read as VarChar.
			if (type == 1043)
				return true;

			if (cachedTypes.Contains(type))
				return true;

			rt = PgSqlRowType.GetRowType(type);
			return (rt != null && rt.IsTextFormat);
		}

		public static PgSqlType GetSqlType(int type)
		{
			return ResolveSqlType(type, false);
		}

		/// <summary>
		/// With rowOnly true the row-type check is skipped. Any code matched nowhere is cast
		/// straight to PgSqlType, so 23 becomes (PgSqlType)23 whether or not the enum defines it.
		/// </summary>
		public static PgSqlType ResolveSqlType(int type, bool rowOnly)
		{
			switch (type)
			{
				case CharacterCode:
				case NameCode:
				case CidCode:
				case MacAddrCode:
					return PgSqlType.VarChar;

				case Float4Code:
					return PgSqlType.Real;
				case CidrCode:
				case InetCode:
					return PgSqlType.VarChar;
				case IntervalCode:
					return PgSqlType.Interval;
			}

			if (cachedTypes.Contains(type))
				return PgSqlType.VarChar;
			if (!rowOnly && PgSqlRowType.GetRowType(type) != null)
				return PgSqlType.Row;
			return (PgSqlType)type;
		}

		/// <summary>
		/// Only this overload may ask the connection about an unknown code, and when no row type
		/// comes back the code is cached. On the next call IsKnownTypeCode is true, and GetSqlType
		/// then returns VarChar through the cache without using the connection.
		/// </summary>
		public static PgSqlType ResolveSqlType(int type, PgSqlConnection conn, bool loadRowType)
		{
			if (!IsKnownTypeCode(type))
			{
				PgSqlRowType rt = PgSqlRowType.GetRowType(type, conn, loadRowType);
				if (rt == null)
				{
					AddToCache(type);
					return PgSqlType.VarChar;
				}
				else
					return PgSqlType.Row;
			}
			else
				return GetSqlType(type);
		}

		public static bool IsCached(int type)
		{
			return cachedTypes.Contains(type);
		}

		public static void AddToCache(int type)
		{
			// The check comes first because Hashtable.Add throws on a duplicate key.
			if (!cachedTypes.Contains(type))
				cachedTypes.Add(type, type);
		}

		/// <summary>
		/// Unlike ResolveSqlType, this skips both the fixed switch and the cache.
		/// </summary>
		public static PgSqlType ToSqlType(int type)
		{
			if (PgSqlRowType.GetRowType(type) != null)
				return PgSqlType.Row;
			else
				return (PgSqlType)type;
		}

		/// <summary>
		/// All four operators defer to Equals, so a mapper equals only an int matching its
		/// typeCode.
		/// </summary>
		public static bool operator ==(PgSqlTypeMapper left, object right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(PgSqlTypeMapper left, object right)
		{
			return !left.Equals(right);
		}

		public static bool operator ==(PgSqlTypeMapper left, int right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(PgSqlTypeMapper left, int right)
		{
			return !left.Equals(right);
		}

		public override bool Equals(object obj)
		{
			return obj is int && this.typeCode == (int)obj;
		}

		public int GetHashCode2()
		{
			return GetHashCode();
		}

		public static bool NeedsStringConversion(int type)
		{
			// A cached code is known but still text format, so it still needs string conversion.
			return !IsKnownTypeCode(type) || IsTextFormatType(type);
		}
	}
}
