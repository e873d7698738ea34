/*
 * Provides helper types for the data-type map, the SQL generator and the dataset service, each
 * able to create its outer class. The data-type map helper also converts between VCL field types
 * and numeric data-type codes. One direction is a lookup in the OraDataTypeMap table. The other is
 * a switch that answers a fixed set of codes itself and passes the rest to the base helper.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Borland.Delphi;

namespace JallaRel.Odac
{
	[TUnitNameAttribute("JallaRel.Odac.OraServices")]
	public partial class TCustomOraDataTypesMap : JallaRel.Dac.TDataTypesMap
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class dn : JallaRel.Dac.TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e
		{ public static dn nm;
			public dn()
			{
				FInstanceTypeHandle = typeof(TCustomOraDataTypesMap).TypeHandle;
				FClassParent = JallaRel.Dac.TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e.__nb235c1e93c71e7796b98d39c;
			}
			static dn()
			{
				nm = new dn();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomOraDataTypesMap).TypeHandle);
			}

			public override int GetDataType(Borland.Vcl.TFieldType FieldType)
			{
				// Uses the field type's ordinal as the index into OraDataTypeMap, so the table
				// must have an entry for every TFieldType value that can be passed in.
				int Result = JallaRel.Odac.Units.OraServices.OraDataTypeMap[(int)FieldType];
				return Result;
			}


			public override Borland.Vcl.TFieldType GetFieldType(ushort DataType)
			{
				Borland.Vcl.TFieldType Result;
				// Codes listed here get a fixed answer; several codes can share one result by
				// falling into the same case group.
				switch (DataType)
				{
					case 102: 
						Result = Borland.Vcl.TFieldType.ftOraBlob;
						break;
					case 103: 
					// 123 shares the 103 branch, so both return ftOraClob.
					case 123: 
						Result = Borland.Vcl.TFieldType.ftOraClob;
						break;
					case 107: 
						Result = Borland.Vcl.TFieldType.ftFixedChar;
						break;
					case 117: 
						Result = Borland.Vcl.TFieldType.ftFixedWideChar;
						break;
					case 101: 
						Result = Borland.Vcl.TFieldType.ftCursor;
						break;
					case 31: 
						Result = Borland.Vcl.TFieldType.ftTimeStamp;
						break;
					case 104: 
					case 106: 
					case 108: 
					case 109: 
					case 110: 
					case 111: 
					case 112: 
					case 113: 
					case 115: 
					case 116: 
						// These ten codes map to ftUnknown here rather than to whatever the base
						// helper would give them.
						Result = Borland.Vcl.TFieldType.ftUnknown;
						break;
					default: 
						// Any other code, such as 105 or 114, is resolved by the base helper's
						// GetFieldType.
						Result = base.GetFieldType(DataType);
						break;
				}
				return Result;
			}

			public virtual object __n44d8890f883820620ec58307()
			{
				object Result = new TCustomOraDataTypesMap();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraServices")]
	public partial class TCustomOraSQLGenerator : JallaRel.Dac.TDASQLGenerator
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class dp : JallaRel.Dac.TDASQLGenerator.__ne5a5b877914b313367575425
		{ public static dp nn;
			public dp()
			{
				FInstanceTypeHandle = typeof(TCustomOraSQLGenerator).TypeHandle;
				FClassParent = JallaRel.Dac.TDASQLGenerator.__ne5a5b877914b313367575425.__nb235c1e93c71e7796b98d39c;
			}
			static dp()
			{
				nn = new dp();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomOraSQLGenerator).TypeHandle);
			}

			/// <summary>
			/// Owner is forwarded unchanged to the TCustomOraSQLGenerator constructor.
			/// </summary>
			public override object __n44d8890f883820620ec58307(JallaRel.Dac.TDADataSetService Owner)
			{
				object Result = new TCustomOraSQLGenerator(Owner);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraServices")]
	public partial class TCustomOraDataSetService : JallaRel.Dac.TDADataSetService
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class dq : JallaRel.Dac.TDADataSetService.__ne518c55cab910aed6b8122cc
		{ public static dq no;
			public dq()
			{
				FInstanceTypeHandle = typeof(TCustomOraDataSetService).TypeHandle;
				FClassParent = JallaRel.Dac.TDADataSetService.__ne518c55cab910aed6b8122cc.__nb235c1e93c71e7796b98d39c;
			}
			static dq()
			{
				no = new dq();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomOraDataSetService).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307(JallaRel.Dac.TMemDataSet AOwner)
			{
				object Result = new TCustomOraDataSetService(AOwner);
				return Result;
			}
		}
	}
}
