/*
 * Gives each outer class a nested helper type with one shared instance, used to build instances of
 * that outer class through a method call instead of a direct constructor call. Each helper's
 * instance constructor records the outer type's handle in FInstanceTypeHandle and, for all but cl,
 * cm and dg, links FClassParent to the parent helper's shared instance, forming a chain that
 * mirrors the outer inheritance. The static constructor creates the shared instance first and only
 * then forces the outer type's static constructor. The __n44d8890f883820620ec58307 method forwards
 * its arguments to the outer constructor and returns the new object typed as object, so callers
 * must cast it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Borland.Delphi;

namespace JallaRel.Odac
{
	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TNotifyRowChange
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class cl : __na21253d601aa31a4612b438b
		{ public static cl mk;
			/// <summary>
			/// Stores only the outer type's handle and leaves FClassParent unset, as do cm and dg,
			/// which share the base __na21253d601aa31a4612b438b.
			/// </summary>
			public cl()
			{
				FInstanceTypeHandle = typeof(TNotifyRowChange).TypeHandle;
			}
			/// <summary>
			/// The runtime runs this once, before cl is first used, so every later reader of cl.mk
			/// sees the same instance.
			/// </summary>
			static cl()
			{
				mk = new cl();
				// Forces TNotifyRowChange's static constructor to run now if it has not already;
				// the runtime runs a type's static constructor at most once, so a repeated call
				// does nothing. It comes after mk is assigned, so code in that static constructor
				// that reads cl.mk finds it set.
				RuntimeHelpers.RunClassConstructor(typeof(TNotifyRowChange).TypeHandle);
			}

			/// <summary>
			/// Wraps the TNotifyRowChange constructor. ChangeDescriptor is passed on without any
			/// check, so IntPtr.Zero reaches that constructor unchanged. The result is typed as
			/// object, and the caller must cast it.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(IntPtr ChangeDescriptor)
			{
				object Result = new TNotifyRowChange(ChangeDescriptor);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TNotifyChange : IDisposable
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class cm : __na21253d601aa31a4612b438b
		{ public static cm ml;
			public cm()
			{
				FInstanceTypeHandle = typeof(TNotifyChange).TypeHandle;
			}
			static cm()
			{
				ml = new cm();
				RuntimeHelpers.RunClassConstructor(typeof(TNotifyChange).TypeHandle);
			}

			/// <summary>
			/// TNotifyChange implements IDisposable, and nothing here keeps a reference to the new
			/// object, so whoever calls this method must dispose what it returns.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(IntPtr ChangeDescriptor)
			{
				object Result = new TNotifyChange(ChangeDescriptor);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCIConnection : JallaRel.Dac.TCRConnection
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class cn : JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2
		{ public static cn mn;
			public cn()
			{
				FInstanceTypeHandle = typeof(TOCIConnection).TypeHandle;
				// Links this helper to the shared instance published by the TCRConnection helper
				// type, so FClassParent points one level up the same chain the outer classes form.
				FClassParent = JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2.__nb235c1e93c71e7796b98d39c;
			}
			static cn()
			{
				mn = new cn();
				RuntimeHelpers.RunClassConstructor(typeof(TOCIConnection).TypeHandle);
			}

			/// <summary>
			/// Overrides the base helper's parameterless factory, so a call made through a
			/// reference typed as the TCRConnection helper but holding mn yields a TOCIConnection.
			/// </summary>
			public override object __n44d8890f883820620ec58307()
			{
				object Result = new TOCIConnection();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraParamDesc : JallaRel.Dac.TParamDesc
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class co : JallaRel.Dac.TParamDesc.__nafe39093fcddf54f98bc6cdf
		{ public static co mo;
			public co()
			{
				FInstanceTypeHandle = typeof(TOraParamDesc).TypeHandle;
				FClassParent = JallaRel.Dac.TParamDesc.__nafe39093fcddf54f98bc6cdf.__nb235c1e93c71e7796b98d39c;
			}
			static co()
			{
				mo = new co();
				RuntimeHelpers.RunClassConstructor(typeof(TOraParamDesc).TypeHandle);
			}

			/// <summary>
			/// Each call builds a separate TOraParamDesc; no instance is cached or reused.
			/// </summary>
			public override object __n44d8890f883820620ec58307()
			{
				object Result = new TOraParamDesc();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraTimeStamp : JallaRel.Dac.TSharedObject
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class cp : JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b
		{ public static cp mp;
			public cp()
			{
				FInstanceTypeHandle = typeof(TOraTimeStamp).TypeHandle;
				FClassParent = JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b.__nb235c1e93c71e7796b98d39c;
			}
			static cp()
			{
				mp = new cp();
				RuntimeHelpers.RunClassConstructor(typeof(TOraTimeStamp).TypeHandle);
			}

			/// <summary>
			/// DataType is handed to the TOraTimeStamp constructor as is, with no range check here.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(ushort DataType)
			{
				object Result = new TOraTimeStamp(DataType);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraNumber : JallaRel.Dac.TSharedObject
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class cq : JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b
		{ public static cq mq;
			public cq()
			{
				FInstanceTypeHandle = typeof(TOraNumber).TypeHandle;
				FClassParent = JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b.__nb235c1e93c71e7796b98d39c;
			}
			static cq()
			{
				mq = new cq();
				RuntimeHelpers.RunClassConstructor(typeof(TOraNumber).TypeHandle);
			}

			/// <summary>
			/// Takes no arguments, unlike cp and cr, whose outer constructors need a DataType.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				object Result = new TOraNumber();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraInterval : JallaRel.Dac.TSharedObject
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class cr : JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b
		{ public static cr mr;
			public cr()
			{
				FInstanceTypeHandle = typeof(TOraInterval).TypeHandle;
				FClassParent = JallaRel.Dac.TSharedObject.__n0f4719e2c753ecf787c1e95b.__nb235c1e93c71e7796b98d39c;
			}
			static cr()
			{
				mr = new cr();
				RuntimeHelpers.RunClassConstructor(typeof(TOraInterval).TypeHandle);
			}

			public virtual object __n44d8890f883820620ec58307(ushort DataType)
			{
				// Same shape as cp: DataType passes untouched to the TOraInterval constructor.
				object Result = new TOraInterval(DataType);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraFile : TOraLob
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class cs : TOraLob.ct
		{ public static cs ms;
			public cs()
			{
				// The base constructor ct() runs first and sets FInstanceTypeHandle to TOraLob and
				// FClassParent to its own parent. These two lines then overwrite both, so ms ends
				// up describing TOraFile, with TOraLob's helper as its parent.
				FInstanceTypeHandle = typeof(TOraFile).TypeHandle;
				// ct's static constructor has already run, because building the ct base part
				// requires it, so mt holds ct's shared instance here.
				FClassParent = TOraLob.ct.mt;
			}
			static cs()
			{
				ms = new cs();
				RuntimeHelpers.RunClassConstructor(typeof(TOraFile).TypeHandle);
			}

			/// <summary>
			/// Overrides ct's IntPtr factory, so calling it on a ct-typed reference that holds ms
			/// creates a TOraFile rather than a TOraLob.
			/// </summary>
			public override object __n44d8890f883820620ec58307(IntPtr ASvcCtx)
			{
				object Result = new TOraFile(ASvcCtx);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraLob : JallaRel.Dac.TCompressedBlob
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class ct : JallaRel.Dac.TCompressedBlob.__nf03cf74ad280e595c901d663
		{ public static ct mt;
			public ct()
			{
				FInstanceTypeHandle = typeof(TOraLob).TypeHandle;
				FClassParent = JallaRel.Dac.TCompressedBlob.__nf03cf74ad280e595c901d663.__nb235c1e93c71e7796b98d39c;
			}
			static ct()
			{
				mt = new ct();
				RuntimeHelpers.RunClassConstructor(typeof(TOraLob).TypeHandle);
			}

			/// <summary>
			/// Virtual so that cs can replace it; ASvcCtx is forwarded unchanged.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(IntPtr ASvcCtx)
			{
				object Result = new TOraLob(ASvcCtx);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraObject : JallaRel.Dac.TDBObject
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class cu : JallaRel.Dac.TDBObject.__nf9603910797327e52f700c92
		{ public static cu mu;
			public cu()
			{
				FInstanceTypeHandle = typeof(TOraObject).TypeHandle;
				FClassParent = JallaRel.Dac.TDBObject.__nf9603910797327e52f700c92.__nb235c1e93c71e7796b98d39c;
			}
			static cu()
			{
				mu = new cu();
				RuntimeHelpers.RunClassConstructor(typeof(TOraObject).TypeHandle);
			}

			/// <summary>
			/// DefaultParameterValue(null) lets callers that honour it omit ObjectType, in which
			/// case null is what reaches the TOraObject constructor.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307([DefaultParameterValue(null)] TOraType ObjectType)
			{
				object Result = new TOraObject(ObjectType);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraRef : TOraObject
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class cv : cu
		{ public static cv mv;
			public cv()
			{
				FInstanceTypeHandle = typeof(TOraRef).TypeHandle;
				// Points at cu.mu, the instance cu's static constructor creates, so cv sits one
				// step below cu in the helper chain, matching TOraRef deriving from TOraObject.
				FClassParent = cu.mu;
			}
			static cv()
			{
				mv = new cv();
				RuntimeHelpers.RunClassConstructor(typeof(TOraRef).TypeHandle);
			}

			/// <summary>
			/// Unlike the cu, cw, cx and da factories, this one gives ObjectType no default value,
			/// so callers must supply it.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(TOraType ObjectType)
			{
				object Result = new TOraRef(ObjectType);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraArray : TOraObject
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class cw : TOraObject.cu
		{ public static cw mw;
			public cw()
			{
				FInstanceTypeHandle = typeof(TOraArray).TypeHandle;
				FClassParent = TOraObject.cu.mu;
			}
			static cw()
			{
				mw = new cw();
				RuntimeHelpers.RunClassConstructor(typeof(TOraArray).TypeHandle);
			}

			/// <summary>
			/// Keeps the null default for ObjectType, as cu's factory does.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307([DefaultParameterValue(null)] TOraType ObjectType)
			{
				object Result = new TOraArray(ObjectType);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraNestTable : TOraArray
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class cx : TOraArray.cw
		{ public static cx mx;
			public cx()
			{
				FInstanceTypeHandle = typeof(TOraNestTable).TypeHandle;
				// Worked chain: mx.FClassParent is mw, mw.FClassParent is cu.mu, and cu.mu's
				// parent is the TDBObject helper's instance. Following FClassParent from mx
				// therefore passes the helpers of TOraArray, TOraObject and TDBObject, in that
				// order.
				FClassParent = TOraArray.cw.mw;
			}
			static cx()
			{
				mx = new cx();
				RuntimeHelpers.RunClassConstructor(typeof(TOraNestTable).TypeHandle);
			}

			public virtual object __n44d8890f883820620ec58307([DefaultParameterValue(null)] TOraType ObjectType)
			{
				object Result = new TOraNestTable(ObjectType);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TObjectTypes : Borland.Vcl.TThreadList
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class cy : Borland.Vcl.TThreadList.__n5713730ce5b3e8d9e5f6d7e3
		{ public static cy my;
			public cy()
			{
				FInstanceTypeHandle = typeof(TObjectTypes).TypeHandle;
				FClassParent = Borland.Vcl.TThreadList.__n5713730ce5b3e8d9e5f6d7e3.__nb235c1e93c71e7796b98d39c;
			}
			static cy()
			{
				my = new cy();
				RuntimeHelpers.RunClassConstructor(typeof(TObjectTypes).TypeHandle);
			}

			/// <summary>
			/// Creates a TObjectTypes, whose base is the VCL TThreadList; each call returns a new
			/// object.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				object Result = new TObjectTypes();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCITransaction : JallaRel.Dac.TCRTransaction
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class cz : JallaRel.Dac.TCRTransaction.__n06d4a1f28db97cde30976b5c
		{ public static cz mz;
			public cz()
			{
				FInstanceTypeHandle = typeof(TOCITransaction).TypeHandle;
				FClassParent = JallaRel.Dac.TCRTransaction.__n06d4a1f28db97cde30976b5c.__nb235c1e93c71e7796b98d39c;
			}
			static cz()
			{
				mz = new cz();
				RuntimeHelpers.RunClassConstructor(typeof(TOCITransaction).TypeHandle);
			}

			/// <summary>
			/// Overrides the TCRTransaction helper's factory, as cn and db do for their bases, so
			/// base-typed calls produce a TOCITransaction.
			/// </summary>
			public override object __n44d8890f883820620ec58307()
			{
				object Result = new TOCITransaction();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraXML : TOraObject
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class da : TOraObject.cu
		{ public static da na;
			public da()
			{
				FInstanceTypeHandle = typeof(TOraXML).TypeHandle;
				// Like cw, da takes TOraObject's helper as its parent, so the TOraXML and
				// TOraArray helpers are siblings under cu.mu.
				FClassParent = TOraObject.cu.mu;
			}
			static da()
			{
				na = new da();
				RuntimeHelpers.RunClassConstructor(typeof(TOraXML).TypeHandle);
			}

			public virtual object __n44d8890f883820620ec58307([DefaultParameterValue(null)] TOraType ObjectType)
			{
				object Result = new TOraXML(ObjectType);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCIFieldDesc : JallaRel.Dac.TCRFieldDesc
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class db : JallaRel.Dac.TCRFieldDesc.__n37d499c68cd5d73d4f0d5444
		{ public static db nb;
			public db()
			{
				FInstanceTypeHandle = typeof(TOCIFieldDesc).TypeHandle;
				FClassParent = JallaRel.Dac.TCRFieldDesc.__n37d499c68cd5d73d4f0d5444.__nb235c1e93c71e7796b98d39c;
			}
			static db()
			{
				nb = new db();
				RuntimeHelpers.RunClassConstructor(typeof(TOCIFieldDesc).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307()
			{
				object Result = new TOCIFieldDesc();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TOraType : JallaRel.Dac.TObjectType
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class dc : JallaRel.Dac.TObjectType.__n047d0d83f2785b0eed5de68f
		{ public static dc nc;
			public dc()
			{
				FInstanceTypeHandle = typeof(TOraType).TypeHandle;
				FClassParent = JallaRel.Dac.TObjectType.__n047d0d83f2785b0eed5de68f.__nb235c1e93c71e7796b98d39c;
			}
			static dc()
			{
				nc = new dc();
				RuntimeHelpers.RunClassConstructor(typeof(TOraType).TypeHandle);
			}

			/// <summary>
			/// SvcCtx and Name both go straight to the TOraType constructor; neither is checked
			/// here.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(IntPtr SvcCtx, string Name)
			{
				object Result = new TOraType(SvcCtx, Name);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TRefData : JallaRel.Dac.TData
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class dd : JallaRel.Dac.TData.__nee38d13592ef3289f5819d7a
		{ public static dd nd;
			public dd()
			{
				FInstanceTypeHandle = typeof(TRefData).TypeHandle;
				FClassParent = JallaRel.Dac.TData.__nee38d13592ef3289f5819d7a.__nb235c1e93c71e7796b98d39c;
			}
			static dd()
			{
				nd = new dd();
				RuntimeHelpers.RunClassConstructor(typeof(TRefData).TypeHandle);
			}

			public virtual object __n44d8890f883820620ec58307()
			{
				object Result = new TRefData();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraObjects")]
	public partial class TTableData : JallaRel.Dac.TMemData
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class de : JallaRel.Dac.TMemData.__ne93f03eb4fd51cfc03939b91
		{ public static de ne;
			public de()
			{
				FInstanceTypeHandle = typeof(TTableData).TypeHandle;
				FClassParent = JallaRel.Dac.TMemData.__ne93f03eb4fd51cfc03939b91.__nb235c1e93c71e7796b98d39c;
			}
			static de()
			{
				ne = new de();
				RuntimeHelpers.RunClassConstructor(typeof(TTableData).TypeHandle);
			}

			public virtual object __n44d8890f883820620ec58307()
			{
				object Result = new TTableData();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCIMetaData : JallaRel.Dac.TCRMetaData
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class df : JallaRel.Dac.TCRMetaData.__n7db3de2d99b57bcf7c9630dc
		{ public static df nf;
			public df()
			{
				FInstanceTypeHandle = typeof(TOCIMetaData).TypeHandle;
				FClassParent = JallaRel.Dac.TCRMetaData.__n7db3de2d99b57bcf7c9630dc.__nb235c1e93c71e7796b98d39c;
			}
			static df()
			{
				nf = new df();
				RuntimeHelpers.RunClassConstructor(typeof(TOCIMetaData).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307()
			{
				// Overrides the TCRMetaData helper's factory, so base-typed calls yield a
				// TOCIMetaData.
				object Result = new TOCIMetaData();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOraClassesUtils
	{
		[CLSCompliant(false), ComVisible(false)]
		public partial class dg : __na21253d601aa31a4612b438b
		{ public static dg ng;
			public dg()
			{
				// Like cl, records only the type handle and sets no FClassParent.
				FInstanceTypeHandle = typeof(TOraClassesUtils).TypeHandle;
			}
			static dg()
			{
				ng = new dg();
				// Runs TOraClassesUtils' static constructor once the shared ng exists.
				RuntimeHelpers.RunClassConstructor(typeof(TOraClassesUtils).TypeHandle);
			}

			public virtual object __n44d8890f883820620ec58307()
			{
				object Result = new TOraClassesUtils();
				return Result;
			}
		}
	}
}
