/*
 * Pairs each type in this namespace with a nested descriptor class. The descriptor records the
 * type's runtime handle and a parent descriptor, keeps one shared instance of itself in a public
 * static field, and creates new instances of the outer type through an override of
 * __n44d8890f883820620ec58307 that takes the same arguments as the outer constructor. Each
 * descriptor's static constructor stores that shared instance first and then forces the outer
 * type's class constructor to run. A descriptor for a derived type takes its parent from a static
 * field of the base type's descriptor class, so the descriptors form a hierarchy parallel to the
 * types. Two descriptors add behaviour: the data type map translates between field types and
 * numeric data type codes, and the XML field descriptor reports itself as a blob.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Odac.Units;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Odac
{
	[TUnitName("JallaRel.Odac.OraServices")]
	public partial class TCustomOraDataTypesMap : TDataTypesMap
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class MetaTCustomOraDataTypesMap : TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e
		{ public static MetaTCustomOraDataTypesMap nv;
			/// <summary>
			/// These two values are used in both directions, so the pair round-trips: field type 52
			/// gives data type 117, and data type 117 gives field type 52.
			/// </summary>
			private const int ExtendedFieldType = 52;
			private const int ExtendedDataType = 117;
			
			#region Constructors
			
			/// <summary>
			/// The base constructor runs first and may fill both fields with its own values; the
			/// two assignments below then overwrite them, so the final values describe this type.
			/// </summary>
			public MetaTCustomOraDataTypesMap()
			  : base()
			{
				// The handle of the outer type, not of this nested class, is what marks this
				// descriptor as belonging to TCustomOraDataTypesMap.
				FInstanceTypeHandle = typeof(TCustomOraDataTypesMap).TypeHandle;
				// The parent is a static field on the base descriptor class, which links this
				// descriptor into the chain above TDataTypesMap.
				FClassParent = TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			/// <summary>
			/// Runs once per application domain, before the first use of this class.
			/// </summary>
			static MetaTCustomOraDataTypesMap()
			{
			  // The field is assigned before the next call, so any read of nv from the outer
			  // type's static initialisation, which runs on the same thread, already sees the
			  // instance.
			  nv = new TCustomOraDataTypesMap.MetaTCustomOraDataTypesMap();
			  // Ensures TCustomOraDataTypesMap's own static setup has run by the time its
			  // descriptor is in use, even if no instance of it has been created yet.
			  RuntimeHelpers.RunClassConstructor(typeof(TCustomOraDataTypesMap).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Special-cases the one extended field type. Every other value is looked up in
            /// OraServices.OraDataTypeMap by the enum's integer value, so a new field type needs an
            /// entry at that index.
            /// </summary>
            public override int GetDataType(TFieldType FieldType)
            {
                // Example: a field type whose integer value is 52 returns 117 without touching the
                // table; a value of 51 returns whatever OraDataTypeMap holds at index 51.
                if ((int)FieldType == ExtendedFieldType)
                    return ExtendedDataType;
                else
                    return OraServices.OraDataTypeMap[(int)(FieldType)];
            }

            /// <summary>
            /// Maps a numeric data type code back to a field type. Codes handled here take
            /// precedence; every other code goes to the base map.
            /// </summary>
            public override TFieldType GetFieldType(ushort DataType)
            {
                switch (DataType)
                {
                    case 102: return TFieldType.ftOraBlob;
                    // Both 103 and 123 become ftOraClob, so a field read as 123 cannot be told
                    // apart from one read as 103 once it has been converted.
                    case 103:
                    case 123: return TFieldType.ftOraClob;
                    case 107: return TFieldType.ftFixedChar;
                    // Casting the constant back to TFieldType gives the inverse of the first
                    // branch of GetDataType, so 117 maps to field type 52 and back again.
                    case ExtendedDataType: return (TFieldType)ExtendedFieldType;
                    case 101: return TFieldType.ftCursor;
                    // Code 31 maps to ftTimeStamp here and so never reaches the base mapping.
                    case 31:
                        {
                            return TFieldType.ftTimeStamp;
                        }
                    //Next types currently not supported:
                    case 104:
                    case 106:
                    case 108:
                    case 109:
                    case 110:
                    case 111:
                    case 112:
                    case 113:
                    case 115:
                    // Returning ftUnknown here stops the base map from assigning some other type
                    // to these ten codes.
                    case 116: return TFieldType.ftUnknown;
                    // Any code not listed above, such as 1 or 96, gets whatever field type the
                    // base map returns for it.
                    default: return base.GetFieldType(DataType);
                }
            }
            /// <summary>
            /// Takes no arguments, unlike most creators in this file, because the map is built
            /// without an owner.
            /// </summary>
            public override object __n44d8890f883820620ec58307()
            {
                object result = new TCustomOraDataTypesMap();
                return result;
            }

			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraDataSet : TCustomDADataSet
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTOraDataSet : TCustomDADataSet.__n4af6c788baceba2201b1ceba
		{ public static MetaTOraDataSet nw;
			
			#region Constructors
			
			/// <summary>
			/// Same pattern as the map descriptor: the base constructor runs first, then the type
			/// handle and parent are replaced with this type's values.
			/// </summary>
			public MetaTOraDataSet()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraDataSet).TypeHandle;
				// Reading this static field runs the base descriptor's static constructor if it
				// has not already run.
				FClassParent = TCustomDADataSet.__n4af6c788baceba2201b1ceba.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			/// <summary>
			/// Creates the shared descriptor nw, which MetaTCustomOraQuery later reads as its
			/// parent.
			/// </summary>
			static MetaTOraDataSet()
			{
			  nw = new TOraDataSet.MetaTOraDataSet();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraDataSet).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Passes the owner component straight to the TOraDataSet constructor and returns the
            /// new dataset as object.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component Owner)
            {
                object result = new TOraDataSet(Owner);
                return result;
            }

			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraDataSetOptions : TOraDataSetOptionsDS
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class MetaTOraDataSetOptions : TOraDataSetOptionsDS.MetaTOraDataSetOptionsDS
		{ public static MetaTOraDataSetOptions ny;
			
			#region Constructors
			
			/// <summary>
			/// The base() call runs MetaTOraDataSetOptionsDS's constructor, which sets both fields
			/// to the values of TOraDataSetOptionsDS; the body below then replaces them with this
			/// type's values.
			/// </summary>
			public MetaTOraDataSetOptions()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraDataSetOptions).TypeHandle;
				// Unlike most parents here, this one is a sibling descriptor declared in this
				// file, so the options class and its DS base are chained explicitly.
				FClassParent = TOraDataSetOptionsDS.MetaTOraDataSetOptionsDS.nz;
			}
			
			#endregion
			
			static MetaTOraDataSetOptions()
			{
			  ny = new TOraDataSetOptions.MetaTOraDataSetOptions();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraDataSetOptions).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// The options object is created for a given dataset owner rather than a component
            /// owner.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TCustomDADataSet Owner)
            {
                object result = new TOraDataSetOptions(Owner);
                return result;
            }

			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraDataSetOptionsDS : TDADataSetOptions
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class MetaTOraDataSetOptionsDS : TDADataSetOptions.__n89efcca105ee98282c5ff515
		{ public static MetaTOraDataSetOptionsDS nz;
			
			#region Constructors
			
			/// <summary>
			/// Sets up the descriptor that MetaTOraDataSetOptions uses as its parent and also as
			/// its base class.
			/// </summary>
			public MetaTOraDataSetOptionsDS()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraDataSetOptionsDS).TypeHandle;
				FClassParent = TDADataSetOptions.__n89efcca105ee98282c5ff515.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTOraDataSetOptionsDS()
			{
			  nz = new TOraDataSetOptionsDS.MetaTOraDataSetOptionsDS();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraDataSetOptionsDS).TypeHandle);
			}
			
			#region Methods
			/// <summary>
			/// Creates the base options class. MetaTOraDataSetOptions overrides this to create the
			/// derived class with the same owner.
			/// </summary>
			public override object __n44d8890f883820620ec58307(TCustomDADataSet Owner)
            {
                object result = new TOraDataSetOptionsDS(Owner);
                return result;
            }			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.OraServices")]
	public partial class TCustomOraDataSetService : TDADataSetService
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTCustomOraDataSetService : TDADataSetService.__ne518c55cab910aed6b8122cc
		{ public static MetaTCustomOraDataSetService oa;
			
			#region Constructors
			
			/// <summary>
			/// Base descriptor for the dataset service pair; MetaTOraDataSetService derives from it
			/// and reads its field oa.
			/// </summary>
			public MetaTCustomOraDataSetService()
			  : base()
			{
				FInstanceTypeHandle = typeof(TCustomOraDataSetService).TypeHandle;
				FClassParent = TDADataSetService.__ne518c55cab910aed6b8122cc.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTCustomOraDataSetService()
			{
			  oa = new TCustomOraDataSetService.MetaTCustomOraDataSetService();
			  RuntimeHelpers.RunClassConstructor(typeof(TCustomOraDataSetService).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// The owner is a TMemDataSet, matching the TCustomOraDataSetService constructor.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TMemDataSet AOwner)
            {
                object result = new TCustomOraDataSetService(AOwner);
                return result;
            }

			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.OraServices")]
	public partial class TCustomOraDataSetUpdater : TDADataSetUpdater
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTCustomOraDataSetUpdater : TDADataSetUpdater.__n11efdaa9a6da4c8c78702e58
		{ public static MetaTCustomOraDataSetUpdater ob;
			
			#region Constructors
			
			/// <summary>
			/// Parent descriptor for MetaTOraDataSetUpdater, which reads the shared instance ob.
			/// </summary>
			public MetaTCustomOraDataSetUpdater()
			  : base()
			{
				FInstanceTypeHandle = typeof(TCustomOraDataSetUpdater).TypeHandle;
				FClassParent = TDADataSetUpdater.__n11efdaa9a6da4c8c78702e58.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTCustomOraDataSetUpdater()
			{
			  ob = new TCustomOraDataSetUpdater.MetaTCustomOraDataSetUpdater();
			  RuntimeHelpers.RunClassConstructor(typeof(TCustomOraDataSetUpdater).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// The updater's owner is a TDataSetService, so an updater is created for a service and
            /// not directly for a dataset.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TDataSetService AOwner)
            {
                object result = new TCustomOraDataSetUpdater(AOwner);
                return result;
            }

			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.OraServices")]
	public partial class TCustomOraSQLGenerator : TDASQLGenerator
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTCustomOraSQLGenerator : TDASQLGenerator.__ne5a5b877914b313367575425
		{ public static MetaTCustomOraSQLGenerator oc;
			
			#region Constructors
			
			/// <summary>
			/// Parent descriptor for MetaTOraSQLGenerator through the shared instance oc.
			/// </summary>
			public MetaTCustomOraSQLGenerator()
			  : base()
			{
				FInstanceTypeHandle = typeof(TCustomOraSQLGenerator).TypeHandle;
				FClassParent = TDASQLGenerator.__ne5a5b877914b313367575425.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTCustomOraSQLGenerator()
			{
			  oc = new TCustomOraSQLGenerator.MetaTCustomOraSQLGenerator();
			  RuntimeHelpers.RunClassConstructor(typeof(TCustomOraSQLGenerator).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// The generator is owned by a TDADataSetService and is created with that owner.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TDADataSetService Owner)
            {
                object result = new TCustomOraSQLGenerator(Owner);
                return result;
            }

			#endregion
		}
	}

	internal partial class TOraServicesHelper
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		protected internal partial class MetaTOraServicesHelper : __na21253d601aa31a4612b438b
		{ public static MetaTOraServicesHelper od;
			#region constructors
			/// <summary>
			/// This constructor does not call base() explicitly and never sets FClassParent, so the
			/// parent is whatever the base constructor leaves; this is one of three descriptors
			/// with no parent chosen here.
			/// </summary>
			public MetaTOraServicesHelper()
			{
				FInstanceTypeHandle = typeof(TOraServicesHelper).TypeHandle;
			}
			#endregion
			/// <summary>
			/// Stores od first, then runs TOraServicesHelper's static constructor, the same order
			/// as elsewhere.
			/// </summary>
			static MetaTOraServicesHelper()
			{
				od = new TOraServicesHelper.MetaTOraServicesHelper();
				RuntimeHelpers.RunClassConstructor(typeof(TOraServicesHelper).TypeHandle);
			}
			#region Methods
			/// <summary>
			/// Declared virtual rather than override, so this descriptor introduces the creator
			/// method instead of replacing one from a base descriptor.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TOraServicesHelper();
			}
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraDataSetUpdater : TCustomOraDataSetUpdater
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTOraDataSetUpdater : TCustomOraDataSetUpdater.MetaTCustomOraDataSetUpdater
		{ public static MetaTOraDataSetUpdater oe;
			
			#region Constructors
			
			/// <summary>
			/// Derives from MetaTCustomOraDataSetUpdater, whose constructor runs first and sets
			/// that type's handle and parent; both are replaced below.
			/// </summary>
			public MetaTOraDataSetUpdater()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraDataSetUpdater).TypeHandle;
				// The parent is the custom updater's shared descriptor ob, which matches the class
				// inheritance of TOraDataSetUpdater.
				FClassParent = TCustomOraDataSetUpdater.MetaTCustomOraDataSetUpdater.ob;
			}
			
			#endregion
			
			static MetaTOraDataSetUpdater()
			{
			  oe = new TOraDataSetUpdater.MetaTOraDataSetUpdater();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraDataSetUpdater).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Overrides the custom updater's creator, so code calling it through this descriptor
            /// gets a TOraDataSetUpdater for the same service owner.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TDataSetService AOwner)
            {
                object result = new TOraDataSetUpdater(AOwner);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraDataSetService : TCustomOraDataSetService
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTOraDataSetService : TCustomOraDataSetService.MetaTCustomOraDataSetService
		{ public static MetaTOraDataSetService of;
			
			#region Constructors
			
			/// <summary>
			/// Same layering as the updater: the base descriptor's values are set first and then
			/// overwritten for TOraDataSetService.
			/// </summary>
			public MetaTOraDataSetService()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraDataSetService).TypeHandle;
				FClassParent = TCustomOraDataSetService.MetaTCustomOraDataSetService.oa;
			}
			
			#endregion
			
			static MetaTOraDataSetService()
			{
			  of = new TOraDataSetService.MetaTOraDataSetService();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraDataSetService).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Creates the concrete service for a TMemDataSet owner instead of the custom base
            /// service.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TMemDataSet AOwner)
            {
                object result = new TOraDataSetService(AOwner);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraSQLGenerator : TCustomOraSQLGenerator
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTOraSQLGenerator : TCustomOraSQLGenerator.MetaTCustomOraSQLGenerator
		{ public static MetaTOraSQLGenerator og;
			
			#region Constructors
			
			/// <summary>
			/// Chains below MetaTCustomOraSQLGenerator; its constructor runs first and sets that
			/// type's values, which are replaced below.
			/// </summary>
			public MetaTOraSQLGenerator()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraSQLGenerator).TypeHandle;
				FClassParent = TCustomOraSQLGenerator.MetaTCustomOraSQLGenerator.oc;
			}
			
			#endregion
			
			static MetaTOraSQLGenerator()
			{
			  og = new TOraSQLGenerator.MetaTOraSQLGenerator();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraSQLGenerator).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Overrides the custom generator's creator with one that returns TOraSQLGenerator for
            /// the same service owner.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TDADataSetService Owner)
            {
                object result = new TOraSQLGenerator(Owner);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraQuery : TCustomOraQuery
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTOraQuery : TCustomOraQuery.MetaTCustomOraQuery
		{ public static MetaTOraQuery oh;
			
			#region Constructors
			
			/// <summary>
			/// Descriptor for the leaf of the query chain TOraQuery, TCustomOraQuery, TOraDataSet.
			/// </summary>
			public MetaTOraQuery()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraQuery).TypeHandle;
				// MetaTCustomOraQuery is declared further down the file, but that order does not
				// matter: reading oi runs its static constructor on demand.
				FClassParent = TCustomOraQuery.MetaTCustomOraQuery.oi;
			}
			
			#endregion
			
			static MetaTOraQuery()
			{
			  oh = new TOraQuery.MetaTOraQuery();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraQuery).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Returns a TOraQuery for the given owner, so a caller holding this descriptor gets
            /// the leaf query type.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component Owner)
            {
                object result = new TOraQuery(Owner);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TCustomOraQuery : TOraDataSet
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTCustomOraQuery : TOraDataSet.MetaTOraDataSet
		{ public static MetaTCustomOraQuery oi;
			
			#region Constructors
			
			/// <summary>
			/// Middle link of the query chain; its base constructor sets TOraDataSet's values,
			/// which are then replaced.
			/// </summary>
			public MetaTCustomOraQuery()
			  : base()
			{
				FInstanceTypeHandle = typeof(TCustomOraQuery).TypeHandle;
				// Reads nw from MetaTOraDataSet, which matches TCustomOraQuery deriving from
				// TOraDataSet.
				FClassParent = TOraDataSet.MetaTOraDataSet.nw;
			}
			
			#endregion
			
			static MetaTCustomOraQuery()
			{
			  oi = new TCustomOraQuery.MetaTCustomOraQuery();
			  RuntimeHelpers.RunClassConstructor(typeof(TCustomOraQuery).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Creates the custom query class. MetaTOraQuery overrides this with the same Component
            /// owner argument.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component Owner)
            {
                object result = new TCustomOraQuery(Owner);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraNestedTable : TMemDataSet
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTOraNestedTable : TMemDataSet.__n7cf2a72976442a0f32918c09
		{ public static MetaTOraNestedTable oj;
			
			#region Constructors
			
			/// <summary>
			/// Links the nested table descriptor directly to the TMemDataSet descriptor, matching
			/// the class's base type.
			/// </summary>
			public MetaTOraNestedTable()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraNestedTable).TypeHandle;
				FClassParent = TMemDataSet.__n7cf2a72976442a0f32918c09.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTOraNestedTable()
			{
			  oj = new TOraNestedTable.MetaTOraNestedTable();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraNestedTable).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Creates the nested table with its owner component, like the dataset and query
            /// descriptors.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component Owner)
            {
                object result = new TOraNestedTable(Owner);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.OraObjects")]
	public partial class TTableData : TMemData
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTTableData : TMemData.__ne93f03eb4fd51cfc03939b91
		{ public static MetaTTableData ok;
			
			#region Constructors
			
			/// <summary>
			/// Descriptor for TTableData, chained to the TMemData descriptor.
			/// </summary>
			public MetaTTableData()
			  : base()
			{
				FInstanceTypeHandle = typeof(TTableData).TypeHandle;
				FClassParent = TMemData.__ne93f03eb4fd51cfc03939b91.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTTableData()
			{
			  ok = new TTableData.MetaTTableData();
			  RuntimeHelpers.RunClassConstructor(typeof(TTableData).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Parameterless, matching TTableData's constructor, so the table data has no owner
            /// passed at creation.
            /// </summary>
            public override object __n44d8890f883820620ec58307()
            {
                object result = new TTableData();
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.OraObjects")]
	public partial class TRefData : TData
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTRefData : TData.__nee38d13592ef3289f5819d7a
		{ public static MetaTRefData ol;
			
			#region Constructors
			
			/// <summary>
			/// Descriptor for TRefData, chained to the TData descriptor as TRefData derives from
			/// TData.
			/// </summary>
			public MetaTRefData()
			  : base()
			{
				FInstanceTypeHandle = typeof(TRefData).TypeHandle;
				FClassParent = TData.__nee38d13592ef3289f5819d7a.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTRefData()
			{
			  ol = new TRefData.MetaTRefData();
			  RuntimeHelpers.RunClassConstructor(typeof(TRefData).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Also parameterless, like the TTableData creator above.
            /// </summary>
            public override object __n44d8890f883820620ec58307()
            {
                object result = new TRefData();
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TBFileField : TBlobField
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTBFileField : TBlobField.__n637a8b8d7df93ea0319a9172
		{ public static MetaTBFileField om;
			
			#region Constructors
			
			/// <summary>
			/// The field descriptor chains to the TBlobField descriptor, matching TBFileField's
			/// base class.
			/// </summary>
			public MetaTBFileField()
			  : base()
			{
				FInstanceTypeHandle = typeof(TBFileField).TypeHandle;
				FClassParent = TBlobField.__n637a8b8d7df93ea0319a9172.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTBFileField()
			{
			  om = new TBFileField.MetaTBFileField();
			  RuntimeHelpers.RunClassConstructor(typeof(TBFileField).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Fields are created with a Component owner, the same signature used by the other
            /// field descriptors below.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component Owner)
            {
                object result = new TBFileField(Owner);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TLabelField : TField
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class MetaTLabelField : TField.__n0a334d9a714ffb93c2afa89e
		{ public static MetaTLabelField oo;

			#region Constructors
			/// <summary>
			/// TLabelField, TOraIntervalField and TOraXMLField all take their parent from the same
			/// TField descriptor field.
			/// </summary>
			public MetaTLabelField()
			  : base()
			{
				FInstanceTypeHandle = typeof(TLabelField).TypeHandle;
				FClassParent = TField.__n0a334d9a714ffb93c2afa89e.__nb235c1e93c71e7796b98d39c;
			}
			#endregion

			static MetaTLabelField()
			{
				oo = new TLabelField.MetaTLabelField();
				RuntimeHelpers.RunClassConstructor(typeof(TLabelField).TypeHandle);
			}

			#region Methods
			/// <summary>
			/// Returns the new field directly without a local, with the same behaviour as the
			/// creators that use one.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Component Owner)
			{
				return new TLabelField(Owner);
			}
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraIntervalField : TField
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class MetaTOraIntervalField : TField.__n0a334d9a714ffb93c2afa89e
		{ public static MetaTOraIntervalField op;

			#region Constructors
			/// <summary>
			/// Shares TField's descriptor as parent with the label and XML fields.
			/// </summary>
			public MetaTOraIntervalField()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraIntervalField).TypeHandle;
				FClassParent = TField.__n0a334d9a714ffb93c2afa89e.__nb235c1e93c71e7796b98d39c;
			}
			#endregion

			static MetaTOraIntervalField()
			{
				op = new TOraIntervalField.MetaTOraIntervalField();
				RuntimeHelpers.RunClassConstructor(typeof(TOraIntervalField).TypeHandle);
			}

			#region Methods
			/// <summary>
			/// Creates an interval field for the given owner.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Component Owner)
			{
				return new TOraIntervalField(Owner);
			}
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraNumberField : TNumericField
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class MetaTOraNumberField : TNumericField.__n2bf3990ccded6eebaa77257e
		{ public static MetaTOraNumberField oq;

			#region Constructors
			/// <summary>
			/// Chains to the TNumericField descriptor instead of TField, matching the number
			/// field's base class.
			/// </summary>
			public MetaTOraNumberField()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraNumberField).TypeHandle;
				FClassParent = TNumericField.__n2bf3990ccded6eebaa77257e.__nb235c1e93c71e7796b98d39c;
			}
			#endregion

			static MetaTOraNumberField()
			{
				oq = new TOraNumberField.MetaTOraNumberField();
				RuntimeHelpers.RunClassConstructor(typeof(TOraNumberField).TypeHandle);
			}

			#region Methods
			/// <summary>
			/// Creates a number field for the given owner.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Component Owner)
			{
				return new TOraNumberField(Owner);
			}
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraXMLField : TField
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class MetaTOraXMLField : TField.__n0a334d9a714ffb93c2afa89e
		{ public static MetaTOraXMLField os;

			#region Constructors
			/// <summary>
			/// TOraXMLField derives from TField and not from TBlobField, yet its descriptor reports
			/// it as a blob through the override below.
			/// </summary>
			public MetaTOraXMLField()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraXMLField).TypeHandle;
				FClassParent = TField.__n0a334d9a714ffb93c2afa89e.__nb235c1e93c71e7796b98d39c;
			}
			#endregion

			static MetaTOraXMLField()
			{
				os = new TOraXMLField.MetaTOraXMLField();
				RuntimeHelpers.RunClassConstructor(typeof(TOraXMLField).TypeHandle);
			}

			#region Methods
			/// <summary>
			/// Creates an XML field for the given owner.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Component Owner)
			{
				return new TOraXMLField(Owner);
			}
			/// <summary>
			/// Returning true means callers that check IsBlob on this descriptor handle XML fields
			/// as blobs, while the label and interval descriptors keep the base answer.
			/// </summary>
			public override bool IsBlob()
			{
				return true;
			}
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraUpdateSQL : TCustomDAUpdateSQL
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTOraUpdateSQL : TCustomDAUpdateSQL.__n40458232951bd96dfba3c046
		{ public static MetaTOraUpdateSQL ot;
			
			#region Constructors
			
			/// <summary>
			/// Chains to the TCustomDAUpdateSQL descriptor, matching TOraUpdateSQL's base class.
			/// </summary>
			public MetaTOraUpdateSQL()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraUpdateSQL).TypeHandle;
				FClassParent = TCustomDAUpdateSQL.__n40458232951bd96dfba3c046.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTOraUpdateSQL()
			{
			  ot = new TOraUpdateSQL.MetaTOraUpdateSQL();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraUpdateSQL).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Creates the update SQL component for the given owner.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component Owner)
            {
                object result = new TOraUpdateSQL(Owner);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraUtils
	{
		[CLSCompliantAttribute(false)]
		[ComVisible(false)]
		public partial class MetaTOraUtils : __na21253d601aa31a4612b438b
		{ public static MetaTOraUtils ou;
			
			#region Constructors
			
			/// <summary>
			/// Another root descriptor: it sets only the type handle and leaves FClassParent as the
			/// base constructor sets it.
			/// </summary>
			public MetaTOraUtils()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraUtils).TypeHandle;
			}
			
			#endregion
			
			static MetaTOraUtils()
			{
			  ou = new TOraUtils.MetaTOraUtils();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraUtils).TypeHandle);
			}
			
			#region Methods
			
			/// <summary>
			/// Virtual, not override, so it starts the creator method for this descriptor rather
			/// than replacing an inherited one.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
            {
                object result = new TOraUtils();
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TBFileStream : JallaRel.Dac.TBlobStream
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTBFileStream : JallaRel.Dac.TBlobStream.__n3a27107e06118df9a81100ca
		{ public static MetaTBFileStream ov;
			
			#region Constructors
			
			/// <summary>
			/// Chains to TBlobStream's descriptor; the full namespace JallaRel.Dac is written out,
			/// which keeps the reference bound to that TBlobStream.
			/// </summary>
			public MetaTBFileStream()
			  : base()
			{
				FInstanceTypeHandle = typeof(TBFileStream).TypeHandle;
				FClassParent = JallaRel.Dac.TBlobStream.__n3a27107e06118df9a81100ca.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTBFileStream()
			{
			  ov = new TBFileStream.MetaTBFileStream();
			  RuntimeHelpers.RunClassConstructor(typeof(TBFileStream).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Unlike the other creators, this one takes two arguments, the blob field and the
            /// stream mode, and passes both to the TBFileStream constructor.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TBlobField Field, TBlobStreamMode Mode)
            {
                object result = new TBFileStream(Field, Mode);
                return result;
            }
			
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.OraClasses")]
	public partial class TOraClassesUtils
	{
		[CLSCompliantAttribute(false)]
		[ComVisible(false)]
		public partial class MetaTOraClassesUtils : __na21253d601aa31a4612b438b
		{ public static MetaTOraClassesUtils ow;
			
			#region Constructors
			
			/// <summary>
			/// The third root descriptor, with no parent assigned and only the type handle set.
			/// </summary>
			public MetaTOraClassesUtils()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOraClassesUtils).TypeHandle;
			}
			
			#endregion
			
			static MetaTOraClassesUtils()
			{
			  ow = new TOraClassesUtils.MetaTOraClassesUtils();
			  RuntimeHelpers.RunClassConstructor(typeof(TOraClassesUtils).TypeHandle);
			}
			
			#region Methods
            /// <summary>
            /// Virtual, as in the other root descriptors, and creates TOraClassesUtils with no
            /// arguments.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307()
            {
                object result = new TOraClassesUtils();
                return result;
            }
			#endregion
		}
	}

	[TUnitName("JallaRel.Odac.OraClasses")]
	public partial class TOCIMetaData : TCRMetaData
	{
		[ComVisible(false)]
		[CLSCompliantAttribute(false)]
		public partial class MetaTOCIMetaData : TCRMetaData.__n7db3de2d99b57bcf7c9630dc
		{ public static MetaTOCIMetaData ox;
			
			#region Constructors
			
			/// <summary>
			/// Chains to the TCRMetaData descriptor, matching TOCIMetaData's base class.
			/// </summary>
			public MetaTOCIMetaData()
			  : base()
			{
				FInstanceTypeHandle = typeof(TOCIMetaData).TypeHandle;
				FClassParent = TCRMetaData.__n7db3de2d99b57bcf7c9630dc.__nb235c1e93c71e7796b98d39c;
			}
			
			#endregion
			
			static MetaTOCIMetaData()
			{
			  ox = new TOCIMetaData.MetaTOCIMetaData();
			  RuntimeHelpers.RunClassConstructor(typeof(TOCIMetaData).TypeHandle);
			}
			
			#region Methods
			
            /// <summary>
            /// Parameterless creator that returns a new TOCIMetaData, overriding the one inherited
            /// from the TCRMetaData descriptor.
            /// </summary>
            public override object __n44d8890f883820620ec58307()
            {
                object result = new TOCIMetaData();
                return result;
            }
			
			#endregion
		}
	}
}
