/*
 * Describes an Oracle column type by its type name. It classifies the type as blob, string, float,
 * timestamp or interval, and picks the type names a server version offers. OracleColumn uses
 * IsTimeStamp, IsInterval and GetFormat to render types. GetSupportedTypeNames reads the version
 * through the owning column's connection.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleColumnType : ColumnDataType
	{
		public OracleColumnType()
		{
		}

		/// <summary>
		/// Stores the type name as given, without parsing.
		/// </summary>
		public static OracleColumnType FromTypeName(string columnTypeName)
		{
			OracleColumnType type = new OracleColumnType();
			type.columnType = columnTypeName;
			return type;
		}
		
		public override bool IsBlob
		{
			get
			{
				return this.GetColumnType() == Blob || this.GetColumnType() == Clob || this.GetColumnType() == NClob || this.GetColumnType() == BFile
					|| this.GetColumnType() == Long || this.GetColumnType() == LongRaw;
			}
		}
		
		public override bool IsFloat
		{
			get { return this.GetColumnType() == Number || this.GetColumnType() == Float; }
		}

		/// <summary>
		/// No Oracle type reports as integer; NUMBER counts as float in IsFloat.
		/// </summary>
		public override bool IsInteger
		{
			get { return false; }
		}
		
		public override bool IsString
		{
			get { return this.GetColumnType() == Char || this.GetColumnType() == Varchar2 || this.GetColumnType() == NChar || this.GetColumnType() == NVarChar2; }
		}
		
		public bool IsTimeStamp
		{
			get { return this.GetColumnType() == TimeStamp || this.GetColumnType() == TimeStampTZ || this.GetColumnType() == TimeStampLTZ; }
		}
		
		public bool IsInterval
		{
			get { return this.GetColumnType() == IntervalDS || this.GetColumnType() == IntervalYM; }
		}

		public static readonly string[] Oracle10gTypes = new string[]
			{Char, Varchar2, NChar, NVarChar2, Number, Float, BinaryFloat, BinaryDouble, Date, Long, Raw, LongRaw, Blob, Clob, NClob, BFile, 
				 TimeStamp, TimeStampTZ, TimeStampLTZ, IntervalYM, IntervalDS, Rowid, URowid};
		public static readonly string[] Oracle9iTypes = new string[]
			{Char, Varchar2, NChar, NVarChar2, Number, Float, Date, Long, Raw, LongRaw, Blob, Clob, NClob, BFile, 
				 TimeStamp, TimeStampTZ, TimeStampLTZ, IntervalYM, IntervalDS, Rowid, URowid};
		public static readonly string[] Oracle8iTypes = new string[]
			{Char, Varchar2, NChar, NVarChar2, Number, Float, Date, Long, Raw, LongRaw, Blob, Clob, NClob, BFile, Rowid, URowid};
		public static readonly string[] Oracle8Types = new string[]
			{Char, Varchar2, Number, Float, Date, Long, Raw, LongRaw, Rowid};
						
		/// <summary>
		/// Versions compare as plain integers: 81700 gives the 8i list, 92000 the 9i list, and
		/// 100000 or more the 10g list. Any value of 70000 or less, including 0, also falls to the
		/// 8i list.
		/// </summary>
		public static string[] GetTypeNamesByVersion(int version)
		{
			if(version > 70000 && version < 80000)
				return Oracle8Types;
			else if(version < 90000)
				return Oracle8iTypes;
			else if(version < 100000)
				return Oracle9iTypes;
			else
				return Oracle10gTypes;
		}		
		
		public override string[] GetSupportedTypeNames()
		{
			// Without a column or connection the version is 0, which selects the 8i list.
			int version = (GetColumn() != null && GetColumn().ConnectionSupport != null) ? ((OracleDataConnectionSupport)GetColumn().ConnectionSupport).ServerVersionNumber : 0;
			return GetTypeNamesByVersion(version);
		}

		/// <summary>
		/// OracleColumn.GetColumnTypeString fills this format with the scale for timestamps, or
		/// precision and scale for intervals; other types get an empty string.
		/// </summary>
		public string GetFormat()
		{
			if(GetColumnType() == TimeStamp)
				return TimeStampFormat;
			else if(GetColumnType() == TimeStampLTZ)
				return TimeStampLTZFormat;
			else if(GetColumnType() == TimeStampTZ)
				return TimeStampTZFormat;
			else if(GetColumnType() == IntervalDS)
				return IntervalDSFormat;
			else if(GetColumnType() == IntervalYM)
				return IntervalYMFormat;
			else
				return "";
		}
		
		public override string GetQualifiedName()
		{
			// Casts the owning column to OracleColumn; a set type owner becomes an owner. prefix.
			if(StringUtil.IsNullOrEmpty(((OracleColumn)GetColumn()).DataTypeOwner))
				return base.GetQualifiedName();
			return ((OracleColumn)GetColumn()).DataTypeOwner + "." + base.GetQualifiedName();
		}
	}
}
