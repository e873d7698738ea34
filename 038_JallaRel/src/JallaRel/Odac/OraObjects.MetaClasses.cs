/*
 * Declares Meta companions for the Oracle object, reference, collection, XML and type classes,
 * plus a thread list and two data containers. The metas mirror the class tree. The TOraRef,
 * TOraArray and TOraXML metas extend TOraObject.Meta and link to its instance mu, and
 * TOraNestTable.Meta extends TOraArray.Meta and links to mw. Each static constructor stores its
 * shared instance before forcing the outer class's static initialization. Most factories forward a
 * TOraType to the matching constructor, while TOraType's own factory takes a service context
 * handle and a name.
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
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraObject : TDBObject
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TDBObject.__nf9603910797327e52f700c92
		{ public static Meta mu;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraObject).TypeHandle;
				FClassParent = TDBObject.__nf9603910797327e52f700c92.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				mu = new TOraObject.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraObject).TypeHandle);
			}
			
			/// <summary>
			/// Introduces the factory that takes a TOraType. DefaultParameterValue records null as
			/// the default in metadata, and ObjectType, null included, is passed to the TOraObject
			/// constructor as given.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307([DefaultParameterValue(null)] TOraType ObjectType)
			{
				Object result = null;
				result = new TOraObject(ObjectType);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraRef : TOraObject
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : TOraObject.Meta
		{ public static Meta mv;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraRef).TypeHandle;
				// Reading TOraObject.Meta.mu first runs that class's static constructor if needed,
				// so the parent link refers to its shared instance.
				FClassParent = TOraObject.Meta.mu;
			}
			
			static Meta()
			{
				mv = new TOraRef.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraRef).TypeHandle);
			}
			
			/// <summary>
			/// Has the same signature as TOraObject.Meta's factory but is declared virtual without
			/// override, so it opens a new slot. Only calls made through a TOraRef.Meta-typed
			/// reference reach it. Unlike the others, it records no null default for ObjectType.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307(TOraType ObjectType)
			{
				Object result = null;
				result = new TOraRef(ObjectType);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraArray : TOraObject
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : TOraObject.Meta
		{ public static Meta mw;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraArray).TypeHandle;
				// TOraArray sits at the same level as TOraRef and TOraXML, all three linking to
				// mu.
				FClassParent = TOraObject.Meta.mu;
			}
			
			static Meta()
			{
				mw = new TOraArray.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraArray).TypeHandle);
			}
			
			public virtual Object __n44d8890f883820620ec58307([DefaultParameterValue(null)] TOraType ObjectType)
			{
				Object result = null;
				result = new TOraArray(ObjectType);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraNestTable : TOraArray
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : TOraArray.Meta
		{ public static Meta mx;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraNestTable).TypeHandle;
				// Links to TOraArray's shared instance mw, so the parent chain runs from
				// TOraNestTable to TOraArray to TOraObject.
				FClassParent = TOraArray.Meta.mw;
			}
			
			static Meta()
			{
				mx = new TOraNestTable.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraNestTable).TypeHandle);
			}
			
			/// <summary>
			/// Also virtual rather than override, so it hides TOraArray.Meta's factory instead of
			/// replacing it.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307([DefaultParameterValue(null)] TOraType ObjectType)
			{
				Object result = null;
				result = new TOraNestTable(ObjectType);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TObjectTypes : TThreadList
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : Borland.Vcl.TThreadList.__n5713730ce5b3e8d9e5f6d7e3
		{ public static Meta my;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TObjectTypes).TypeHandle;
				// This is the only meta in this group that extends a Borland.Vcl meta class, the
				// one for TThreadList.
				FClassParent = TThreadList.__n5713730ce5b3e8d9e5f6d7e3.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				my = new TObjectTypes.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TObjectTypes).TypeHandle);
			}
			
			public virtual Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TObjectTypes();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraXML : TOraObject
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : TOraObject.Meta
		{ public static Meta na;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraXML).TypeHandle;
				FClassParent = TOraObject.Meta.mu;
			}
			
			static Meta()
			{
				na = new TOraXML.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraXML).TypeHandle);
			}
			
			public virtual Object __n44d8890f883820620ec58307([DefaultParameterValue(null)] TOraType ObjectType)
			{
				Object result = null;
				result = new TOraXML(ObjectType);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraType : TObjectType
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TObjectType.__n047d0d83f2785b0eed5de68f
		{ public static Meta nc;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraType).TypeHandle;
				FClassParent = TObjectType.__n047d0d83f2785b0eed5de68f.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nc = new TOraType.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraType).TypeHandle);
			}
			
			/// <summary>
			/// Passes the service context handle and type name straight to the TOraType
			/// constructor. No existing TOraType is looked up or reused here, so each call yields a
			/// new object.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307(IntPtr SvcCtx, string Name)
			{
				Object result = null;
				result = new TOraType(SvcCtx, Name);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TRefData : TData
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TData.__nee38d13592ef3289f5819d7a
		{ public static Meta nd;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TRefData).TypeHandle;
				FClassParent = TData.__nee38d13592ef3289f5819d7a.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nd = new TRefData.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TRefData).TypeHandle);
			}
			
			/// <summary>
			/// Returns a new TRefData, whose meta chains to the TData meta class.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TRefData();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TTableData : TMemData
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TMemData.__ne93f03eb4fd51cfc03939b91
		{ public static Meta ne;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TTableData).TypeHandle;
				FClassParent = TMemData.__ne93f03eb4fd51cfc03939b91.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				ne = new TTableData.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TTableData).TypeHandle);
			}
			
			/// <summary>
			/// Returns a new TTableData. Its meta chains to the TMemData meta rather than to the
			/// TData meta that TRefData uses.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TTableData();
				return result;
			}
		}
		
	}
}
