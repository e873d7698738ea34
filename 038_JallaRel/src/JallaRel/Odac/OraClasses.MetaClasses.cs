/*
 * Gives each class of this unit a nested Meta that acts as a class-level companion for it. Each
 * Meta keeps a shared instance in a static field, created by its static constructor. It also
 * stores the outer type's handle in FInstanceTypeHandle. When the outer type derives from a
 * library class, it sets FClassParent to a value taken from the parent's meta class. Each
 * __n44d8890f883820620ec58307 method builds a new outer-type instance from its arguments, so a
 * caller holding a Meta can create objects without naming the concrete type. Where a Meta
 * overrides its base factory, a call through a base-typed reference yields the derived type.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Odac;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Timers;

namespace JallaRel.Odac
{
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TNotifyChange : IDisposable
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{ public static Meta ml;
			public Meta() : base()
			{
				// Records the concrete type this meta describes. No FClassParent is set, because
				// this meta derives directly from the Borland.Delphi base meta class rather than
				// from a parent type's meta.
				FInstanceTypeHandle = typeof(TNotifyChange).TypeHandle;
			}
			
			/// <summary>
			/// Runs once, on first use of Meta. The shared instance ml is assigned before the outer
			/// type's static constructor is forced to run, so ml is already set while that
			/// initialization executes. RunClassConstructor does nothing if TNotifyChange was
			/// already initialized.
			/// </summary>
			static Meta()
			{
				ml = new TNotifyChange.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TNotifyChange).TypeHandle);
			}
			
			/// <summary>
			/// Declared virtual rather than override, since its IntPtr parameter gives it a
			/// signature of its own. The descriptor goes unchanged to the TNotifyChange
			/// constructor, and every call returns a new object.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307(IntPtr ChangeDescriptor)
			{
				Object result = null;
				result = new TNotifyChange(ChangeDescriptor);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCIConnection : TCRConnection
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2
		{ public static Meta mn;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOCIConnection).TypeHandle;
				// Assigned after base() has finished, so this value replaces whatever the base
				// constructor stored in FClassParent. It links this meta to the member exposed by
				// the TCRConnection meta class.
				FClassParent = TCRConnection.__nbc6aaa1ce336c8605f8503d2.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				mn = new TOCIConnection.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOCIConnection).TypeHandle);
			}
			
			/// <summary>
			/// Overrides the parameterless factory of the TCRConnection meta. A call made through a
			/// base-typed reference to mn therefore creates a TOCIConnection.
			/// </summary>
			public override Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TOCIConnection();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraParamDesc : TParamDesc
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TParamDesc.__nafe39093fcddf54f98bc6cdf
		{ public static Meta mo;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraParamDesc).TypeHandle;
				FClassParent = TParamDesc.__nafe39093fcddf54f98bc6cdf.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				mo = new TOraParamDesc.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraParamDesc).TypeHandle);
			}
			
			public override Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TOraParamDesc();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraTimeStamp : TSharedObject
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b
		{ public static Meta mp;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraTimeStamp).TypeHandle;
				FClassParent = TSharedObject.__n0f4719e2c753ecf787c1e95b.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				mp = new TOraTimeStamp.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraTimeStamp).TypeHandle);
			}
			
			/// <summary>
			/// TOraTimeStamp, TOraNumber and TOraInterval all extend the same TSharedObject meta.
			/// This factory is virtual with a ushort parameter, so it is reached only through
			/// TOraTimeStamp.Meta, and DataType is forwarded unchanged.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307(ushort DataType)
			{
				Object result = null;
				result = new TOraTimeStamp(DataType);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraNumber : TSharedObject
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b
		{ public static Meta mq;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraNumber).TypeHandle;
				FClassParent = TSharedObject.__n0f4719e2c753ecf787c1e95b.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				mq = new TOraNumber.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraNumber).TypeHandle);
			}
			
			public virtual Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				// Unlike its two siblings, this factory takes no data type and simply returns a
				// fresh TOraNumber.
				result = new TOraNumber();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraInterval : TSharedObject
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b
		{ public static Meta mr;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraInterval).TypeHandle;
				FClassParent = TSharedObject.__n0f4719e2c753ecf787c1e95b.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				mr = new TOraInterval.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraInterval).TypeHandle);
			}
			
			public virtual Object __n44d8890f883820620ec58307(ushort DataType)
			{
				Object result = null;
				result = new TOraInterval(DataType);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraFile : TOraLob
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : TOraLob.Meta
		{ public static Meta ms;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraFile).TypeHandle;
				// Uses TOraLob's shared instance mt as the parent link. Reading mt first runs
				// TOraLob.Meta's static constructor if it has not run yet.
				FClassParent = TOraLob.Meta.mt;
			}
			
			static Meta()
			{
				ms = new TOraFile.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraFile).TypeHandle);
			}
			
			/// <summary>
			/// Overrides the LOB factory with the same signature. A call through a
			/// TOraLob.Meta-typed reference binds to this version and creates a TOraFile.
			/// </summary>
			public override Object __n44d8890f883820620ec58307(IntPtr ASvcCtx)
			{
				Object result = null;
				result = new TOraFile(ASvcCtx);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraLob : TCompressedBlob
	{
		[ComVisible(false), CLSCompliant(false)]
		public partial class Meta : JallaRel.Dac.TCompressedBlob.__nf03cf74ad280e595c901d663
		{ public static Meta mt;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraLob).TypeHandle;
				FClassParent = TCompressedBlob.__nf03cf74ad280e595c901d663.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				mt = new TOraLob.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraLob).TypeHandle);
			}
			
			/// <summary>
			/// Introduces the IntPtr factory as a virtual slot that TOraFile.Meta overrides, so the
			/// class built depends on the runtime meta object. For example, for the same service
			/// context handle, mt produces a TOraLob while TOraFile.Meta.ms produces a TOraFile.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307(IntPtr ASvcCtx)
			{
				Object result = null;
				result = new TOraLob(ASvcCtx);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCITransaction : TCRTransaction
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRTransaction.__n06d4a1f28db97cde30976b5c
		{ public static Meta mz;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOCITransaction).TypeHandle;
				// Follows the same pattern as the connection meta: the parent link comes from the
				// TCRTransaction meta class, and the parameterless factory below overrides the
				// base one.
				FClassParent = TCRTransaction.__n06d4a1f28db97cde30976b5c.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				mz = new TOCITransaction.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOCITransaction).TypeHandle);
			}
			
			public override Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TOCITransaction();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCIFieldDesc : TCRFieldDesc
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRFieldDesc.__n37d499c68cd5d73d4f0d5444
		{ public static Meta nb;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOCIFieldDesc).TypeHandle;
				FClassParent = TCRFieldDesc.__n37d499c68cd5d73d4f0d5444.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nb = new TOCIFieldDesc.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOCIFieldDesc).TypeHandle);
			}
			
			public override Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TOCIFieldDesc();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCIMetaData : TCRMetaData
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRMetaData.__n7db3de2d99b57bcf7c9630dc
		{ public static Meta nf;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOCIMetaData).TypeHandle;
				FClassParent = TCRMetaData.__n7db3de2d99b57bcf7c9630dc.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nf = new TOCIMetaData.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOCIMetaData).TypeHandle);
			}
			
			public override Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				// Overrides the TCRMetaData meta's factory, so the metadata object produced
				// through a base-typed reference is a TOCIMetaData.
				result = new TOCIMetaData();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraClassesUtils
	{
		[ComVisible(false), CLSCompliant(false)]
		public partial class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{ public static Meta ng;
			public Meta() : base()
			{
				// Like TNotifyChange's meta, this one sets no FClassParent, because it extends the
				// Borland.Delphi base meta class directly.
				FInstanceTypeHandle = typeof(TOraClassesUtils).TypeHandle;
			}
			
			static Meta()
			{
				ng = new TOraClassesUtils.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraClassesUtils).TypeHandle);
			}
			
			public virtual Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TOraClassesUtils();
				return result;
			}
		}
		
	}
}
