/*
 * Describes Oracle column types by their type-name strings, sorting a name into blob, float,
 * string, timestamp and interval groups and picking which names to offer for a given server
 * version. GetTypeName turns a provider type code into one of the name constants. GetNames chooses
 * one of four static name lists from the server version of the attached column's connection.
 * GetStringFormat gives format templates for the types whose names carry precision arguments.
 * ToString puts the owner of a user-defined type in front of the base text when the column records
 * one.
 */
using System;
using JallaRel.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Column type for Oracle database.
	/// </summary>
	public class OracleColumnType : DbColumnType
	{
		#region static strings
		public const string Char = "CHAR";
		public const string Varchar2 = "VARCHAR2";
		public const string NChar = "NCHAR";
		public const string NVarChar2 = "NVARCHAR2";
		public const string Long = "LONG";
		public const string Number = "NUMBER";
		public const string Float = "FLOAT"; 
		public const string BinaryFloat = "BINARY_FLOAT";
		public const string BinaryDouble = "BINARY_DOUBLE";
		public const string Date = "DATE";
		public const string TimeStamp = "TIMESTAMP";
		public const string TimeStampTZ = "TIMESTAMP WITH TIME ZONE";
		public const string TimeStampLTZ = "TIMESTAMP WITH LOCAL TIME ZONE";
		public const string IntervalYM = "INTERVAL YEAR TO MONTH";
		public const string IntervalDS = "INTERVAL DAY TO SECOND";
		public const string Raw = "RAW"; 
		public const string LongRaw = "LONG RAW";
		public const string Blob = "BLOB";
		public const string Clob = "CLOB";
		public const string NClob = "NCLOB";
		public const string BFile = "BFILE";
		public const string Rowid = "ROWID";
		public const string URowid = "UROWID";
		public const string XmlType = "XMLTYPE";
		public const string RefCursor = "REF CURSOR";
		public const string Ref = "REF";

		/// <summary>
		/// These are composite format templates for String.Format; for example, formatting
		/// TimeStampFormat with 6 gives "TIMESTAMP(6)". IntervalDSFormat takes two arguments, the
		/// day precision and the fractional-second precision.
		/// </summary>
		public const string TimeStampFormat = "TIMESTAMP({0})";
		public const string TimeStampTZFormat = "TIMESTAMP({0}) WITH TIME ZONE";
		public const string TimeStampLTZFormat = "TIMESTAMP({0}) WITH LOCAL TIME ZONE";
		public const string IntervalYMFormat = "INTERVAL YEAR({0}) TO MONTH";
		public const string IntervalDSFormat = "INTERVAL DAY({0}) TO SECOND({1})";

		/// <summary>
		/// One name list per server generation, and only this one holds BINARY_FLOAT and
		/// BINARY_DOUBLE. REF CURSOR and REF appear in no list, although GetTypeName can return
		/// them.
		/// </summary>
		static string[] arCurrent = {Char, Varchar2, NChar, NVarChar2, Number, Float, BinaryFloat, BinaryDouble, Date, Long, Raw, LongRaw, 
						Blob, Clob, NClob, BFile, TimeStamp, TimeStampTZ, TimeStampLTZ, IntervalYM, IntervalDS, Rowid, URowid, XmlType};
		static string[] ar9i = {Char, Varchar2, NChar, NVarChar2, Number, Float, Date, Long, Raw, LongRaw, 
						Blob, Clob, NClob, BFile, TimeStamp, TimeStampTZ, TimeStampLTZ, IntervalYM, IntervalDS, Rowid, URowid, XmlType};
		/// <summary>
		/// Compared with ar9i, this list drops the timestamp, interval and XMLTYPE names.
		/// </summary>
		static string[] ar8i = {Char, Varchar2, NChar, NVarChar2, Number, Float, Date, Long, Raw, LongRaw, 
						Blob, Clob, NClob, BFile, Rowid, URowid};
		/// <summary>
		/// Compared with ar8i, this list also drops the national character types, the LOB types,
		/// BFILE and UROWID.
		/// </summary>
		static string[] ar7 = {Char, Varchar2, Number, Float, Date, Long, Raw, LongRaw, Rowid};
		#endregion

		#region operators
		/// <summary>
		/// Builds a new instance holding only the name. No Column is attached, so GetNames on the
		/// result falls back to version 0.
		/// </summary>
		public static explicit operator OracleColumnType(string columnType)
		{
			OracleColumnType ct = new OracleColumnType();
			ct.name = columnType;
			return ct;
		}
		#endregion

		#region operator bool
		public override bool IsBlob
		{
			// Comparisons are exact, case-sensitive string equality against the constants, so a
			// lowercase "clob" matches no group.
			get{return Name == Blob || Name == Clob || Name == NClob || Name == BFile|| Name == Long || Name == LongRaw || 
					Name == XmlType;}
		}

		public override bool IsFloat
		{
			// NUMBER counts as float because the name alone carries no scale, and IsInteger below
			// is false for every name.
			get{return Name == Number || Name == Float;}
		}

		public override bool IsInteger
		{
			get{return false;}
		}

		public override bool IsString
		{
			get{return (Name == Char || Name == Varchar2 || Name == NChar|| Name == NVarChar2);}
		}

		public bool IsTimeStamp
		{
			get{return (Name == TimeStamp || Name == TimeStampTZ || Name == TimeStampLTZ);}
		}

		public bool IsInterval
		{
			get{return Name == IntervalDS || Name == IntervalYM;}
		}

		public bool IsNumber
		{
			get{return Name == Number;}
		}
		#endregion

		#region Name mapping
		/// <summary>
		/// Maps a provider type code to a name constant. Codes that are not defined OracleDbType
		/// members return typeName unchanged, and so do Array, Table and Object, which lets
		/// user-defined type names pass through. Int16 and Int32 both become NUMBER. Any defined
		/// member without its own case returns an empty string.
		/// </summary>
		public static string GetTypeName(string typeName, int providerType)
		{
			if (Enum.IsDefined(typeof(OracleDbType), providerType))
			{
				OracleDbType dbType = (OracleDbType) providerType;
				switch (dbType)
				{
					case OracleDbType.Array:
					case OracleDbType.Table:
					case OracleDbType.Object: return typeName;
					case OracleDbType.BFile: return BFile; 
					case OracleDbType.Blob: return Blob;
					case OracleDbType.Char: return Char;
					case OracleDbType.Clob: return Clob;
					case OracleDbType.RefCursor: return RefCursor;
					case OracleDbType.Date: return Date;
					case OracleDbType.Number: return Number;
					case OracleDbType.Float: return Float;
					case OracleDbType.Int16: return Number;
					case OracleDbType.IntervalDS: return IntervalDS;
					case OracleDbType.IntervalYM: return IntervalYM;
					case OracleDbType.Long: return Long;
					case OracleDbType.LongRaw: return LongRaw;
					case OracleDbType.NChar: return NChar;
					case OracleDbType.NClob: return NClob;
					case OracleDbType.Int32: return Number;
					case OracleDbType.NVarchar2: return NVarChar2;
					case OracleDbType.Raw: return Raw;
					case OracleDbType.Ref: return Ref;
					case OracleDbType.Rowid: return Rowid;
					case OracleDbType.TimeStamp: return TimeStamp;
					case OracleDbType.TimeStampLTZ: return TimeStampLTZ;
					case OracleDbType.TimeStampTZ: return TimeStampTZ;
					case OracleDbType.Varchar2: return Varchar2;
					case OracleDbType.XmlType: return XmlType;
					default: return String.Empty;
				}
			}
			return typeName;
		}

		/// <summary>
		/// Uses the server version of the attached column's connection, or 0 when there is no
		/// column or no connection.
		/// </summary>
		public override string[] GetNames() 
		{
			int sn;
			if (Column != null && Column.ConnectionSupport != null)
				sn = Column.ConnectionSupport.ServerVersionNumber;
			else
				sn = 0;
			return GetNames(sn);
		}


		/// <summary>
		/// Versions strictly between 70000 and 80000 get ar7. Everything else below 90000 gets
		/// ar8i, including 0 and values of 70000 or less. For example, 81700 gives ar8i, 92000
		/// gives ar9i, and 100000 or more gives arCurrent. The shared static arrays themselves are
		/// returned, so a change a caller makes is seen by every later call.
		/// </summary>
		public static string[] GetNames(int serverVersionNumber) 
		{
			if (serverVersionNumber > 70000 && serverVersionNumber < 80000)
				return ar7;
			else if (serverVersionNumber < 90000)
				return ar8i;
			else if (serverVersionNumber < 100000)
				return ar9i;
			else 
				return arCurrent;
		}
		#endregion
		
		#region public functions
		/// <summary>
		/// Assumes Column is an OracleColumn. The owner prefix is added only when DataTypeOwner is
		/// non-empty, giving "owner.name" text.
		/// </summary>
		public override string ToString()
		{
			if (Column == null || ((OracleColumn)Column).DataTypeOwner == null || ((OracleColumn)Column).DataTypeOwner == "")
				return base.ToString ();
			else
				return ((OracleColumn)Column).DataTypeOwner + "." + base.ToString();
		}

		/// <summary>
		/// Returns an empty string for every name outside the three timestamp types and the two
		/// interval types, so callers can test for "" to know that no precision arguments apply.
		/// </summary>
		public string GetStringFormat()
		{
			if (Name == TimeStamp)
				return TimeStampFormat;
			if (Name == TimeStampLTZ)
				return TimeStampLTZFormat;
			if (Name == TimeStampTZ)
				return TimeStampTZFormat;
			if (Name == IntervalDS)
				return IntervalDSFormat;
			if (Name == IntervalYM)
				return IntervalYMFormat;
			return "";
		}
		#endregion

	}
}
