/*
 * Supplies Meta companions for the Oracle data-type map, SQL generator, dataset service, dataset
 * updater and server enumerator. Besides the usual shared instance, type handle, parent link and
 * factory, the data-type map's meta translates in both directions. GetDataType looks a field type
 * up in the OraDataTypeMap table, and GetFieldType maps numeric data-type codes back to field
 * types, deferring to the base map for codes it does not list. The service-related factories each
 * take their owner and pass it to the constructor.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Odac;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Odac
{
	[TUnitNameAttribute("JallaRel.Odac.OraServices")]
	public partial class TCustomOraDataTypesMap : TDataTypesMap
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e
		{ public static Meta nm;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TCustomOraDataTypesMap).TypeHandle;
				FClassParent = TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nm = new TCustomOraDataTypesMap.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomOraDataTypesMap).TypeHandle);
			}
			
			public override int GetDataType(TFieldType FieldType)
			{
				int result;
				// Uses the enum's integer value as the index, so the table must hold an entry for
				// every TFieldType passed in. For example, a field type with ordinal 5 reads entry
				// 5. No range check is made here.
				result = JallaRel.Odac.Units.OraServices.OraDataTypeMap[(int)FieldType];
				return result;
			}
			
			public override TFieldType GetFieldType(ushort DataType)
			{
				TFieldType result;
				// Only the codes listed in this switch are handled here, and every other code goes
				// to the base map. For example, 123 gives ftOraClob just as 103 does. Codes 105
				// and 114 lie between codes mapped to ftUnknown but are not listed, so they go to
				// base.GetFieldType.
				switch (DataType)
				{
					case 102:
						result = TFieldType.ftOraBlob;
						break;
					case 103:
					case 123:
						result = TFieldType.ftOraClob;
						break;
					case 107:
						result = TFieldType.ftFixedChar;
						break;
					case 117:
						result = TFieldType.ftFixedWideChar;
						break;
					case 101:
						result = TFieldType.ftCursor;
						break;
					case 31:
						result = TFieldType.ftTimeStamp;
						break;
					case 104:
					case 106:
					case 108:
					case 109:
					// These ten codes are reported as ftUnknown instead of being passed to the
					// base map.
					case 110:
					case 111:
					case 112:
					case 113:
					case 115:
					case 116:
						result = TFieldType.ftUnknown;
						break;
					default:
						result = base.GetFieldType(DataType);
						break;
				}
				return result;
			}
			
			/// <summary>
			/// A virtual factory with no arguments that returns a new map each time; it does not
			/// return the shared instance nm.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TCustomOraDataTypesMap();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraServices")]
	public partial class TCustomOraSQLGenerator : TDASQLGenerator
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TDASQLGenerator.__ne5a5b877914b313367575425
		{ public static Meta nn;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TCustomOraSQLGenerator).TypeHandle;
				FClassParent = TDASQLGenerator.__ne5a5b877914b313367575425.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nn = new TCustomOraSQLGenerator.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomOraSQLGenerator).TypeHandle);
			}
			
			/// <summary>
			/// The generator receives its owning dataset service. The service and updater metas
			/// below follow the same pattern, with a TMemDataSet owner and a TDataSetService owner
			/// respectively.
			/// </summary>
			public override Object __n44d8890f883820620ec58307(TDADataSetService Owner)
			{
				Object result = null;
				result = new TCustomOraSQLGenerator(Owner);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraServices")]
	public partial class TCustomOraDataSetService : TDADataSetService
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TDADataSetService.__ne518c55cab910aed6b8122cc
		{ public static Meta no;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TCustomOraDataSetService).TypeHandle;
				FClassParent = TDADataSetService.__ne518c55cab910aed6b8122cc.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				no = new TCustomOraDataSetService.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomOraDataSetService).TypeHandle);
			}
			
			public override Object __n44d8890f883820620ec58307(TMemDataSet AOwner)
			{
				Object result = null;
				result = new TCustomOraDataSetService(AOwner);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraServices")]
	public partial class TCustomOraDataSetUpdater : TDADataSetUpdater
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TDADataSetUpdater.__n11efdaa9a6da4c8c78702e58
		{ public static Meta np;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TCustomOraDataSetUpdater).TypeHandle;
				FClassParent = TDADataSetUpdater.__n11efdaa9a6da4c8c78702e58.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				np = new TCustomOraDataSetUpdater.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomOraDataSetUpdater).TypeHandle);
			}
			
			/// <summary>
			/// Overrides the updater factory, so a call through the TDADataSetUpdater meta produces
			/// the Oracle updater for AOwner.
			/// </summary>
			public override Object __n44d8890f883820620ec58307(TDataSetService AOwner)
			{
				Object result = null;
				result = new TCustomOraDataSetUpdater(AOwner);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraServices")]
	public partial class TOraServerEnumerator : TCRServerEnumerator
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRServerEnumerator.__n034ef829da5dfc445c8af38e
		{ public static Meta nr;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraServerEnumerator).TypeHandle;
				FClassParent = TCRServerEnumerator.__n034ef829da5dfc445c8af38e.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nr = new TOraServerEnumerator.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraServerEnumerator).TypeHandle);
			}
			
			/// <summary>
			/// Overrides the parameterless enumerator factory, so generic code asking the base meta
			/// for a server enumerator gets a TOraServerEnumerator.
			/// </summary>
			public override Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TOraServerEnumerator();
				return result;
			}
		}
		
	}
}
