using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	/// <summary>
	/// Maps the VCL field types to the record store's data types (MemData dt* codes) and back (MemDS). Its class methods
	/// live on the class reference; a client family's map overrides them for its server's types.
	/// </summary>
	[TUnitName("JallaRel.Dac.MemDS")]
	public partial class TDataTypesMap
	{
		public class __n5ec1a0dd4ae8e5508c74ec5e : __na21253d601aa31a4612b438b
		{
			public static __n5ec1a0dd4ae8e5508c74ec5e __nb235c1e93c71e7796b98d39c = new __n5ec1a0dd4ae8e5508c74ec5e();
			public __n5ec1a0dd4ae8e5508c74ec5e() : base(typeof(TDataTypesMap)) { }
			public virtual object __n44d8890f883820620ec58307() => Activator.CreateInstance(InstanceType());
			/// <summary>The record store's type of a field type (0 when it has none).</summary>
			public virtual int GetDataType(TFieldType FieldType)
			{
				switch (FieldType)
				{
					case TFieldType.ftString: case TFieldType.ftFixedChar: return MemData.dtString;
					case TFieldType.ftWideString: return MemData.dtWideString;
					case TFieldType.ftSmallint: return MemData.dtInt16;
					case TFieldType.ftInteger: case TFieldType.ftAutoInc: return MemData.dtInt32;
					case TFieldType.ftWord: return MemData.dtUInt16;
					case TFieldType.ftLargeint: return MemData.dtInt64;
					case TFieldType.ftFloat: return MemData.dtFloat;
					case TFieldType.ftCurrency: return MemData.dtCurrency;
					case TFieldType.ftBoolean: return MemData.dtBoolean;
					case TFieldType.ftDate: return MemData.dtDate;
					case TFieldType.ftTime: return MemData.dtTime;
					case TFieldType.ftDateTime: return MemData.dtDateTime;
					case TFieldType.ftBlob: return MemData.dtBlob;
					case TFieldType.ftMemo: return MemData.dtMemo;
					default: return 0;
				}
			}
			/// <summary>The field type of a record-store type.</summary>
			public virtual TFieldType GetFieldType(ushort DataType) => TMemDataSet.FieldTypeOf(DataType);
		}
		/// <summary>The same class reference under the names the families spell.</summary>
		public class MetaClass : __n5ec1a0dd4ae8e5508c74ec5e { public static new MetaClass __nb235c1e93c71e7796b98d39c = new MetaClass(); }
		public class bv : __n5ec1a0dd4ae8e5508c74ec5e { public static new bv __nb235c1e93c71e7796b98d39c = new bv(); }
	}

	public partial class TDataTypesMap
	{
		// The map's class methods, called on an instance.
		public virtual int GetDataType(TFieldType FieldType) => ((__n5ec1a0dd4ae8e5508c74ec5e)Borland.Delphi.Units.System.GetMetaFromObject(this)).GetDataType(FieldType);
		public virtual TFieldType GetFieldType(ushort DataType) => ((__n5ec1a0dd4ae8e5508c74ec5e)Borland.Delphi.Units.System.GetMetaFromObject(this)).GetFieldType(DataType);
	}

	public partial class TMemDataSet
	{
		/// <summary>The map between field types and the record store's types (the families return their server's).</summary>
		protected internal virtual TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e GetDataTypesMap() => TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e.__nb235c1e93c71e7796b98d39c;
	}

	public partial class TCustomDASQL
	{
		protected internal virtual TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e GetDataTypesMap() => TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e.__nb235c1e93c71e7796b98d39c;
	}
}
