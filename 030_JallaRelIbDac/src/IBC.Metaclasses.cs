/*
 * Defines a nested Meta class for each IBC data-access type and a few helper types, giving each
 * type a runtime class object that can create instances and report a parent class object. Each
 * Meta constructor records the outer type's handle in FInstanceTypeHandle and, except for
 * TIBCArrayUtils, links FClassParent to the Meta of the base type, either through MetaOf or
 * through a static member of the base Meta. The static constructor first stores a new Meta in a
 * short-named field and then forces the outer type's static constructor to run. The
 * __n44d8890f883820620ec58307 overloads each return a new outer-type instance built from the
 * arguments they receive, so code holding only a Meta can construct objects.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TCustomIBCDataSet : JallaRel.Dac.TCustomDADataSet
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TCustomDADataSet.TCustomDADataSetClass
		{
			/// <summary>
			/// The type handle ties this class object to TCustomIBCDataSet, and the parent link
			/// makes the TCustomDADataSet class object reachable from this one.
			/// </summary>
			public Meta()
			{
				FInstanceTypeHandle = typeof(TCustomIBCDataSet).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCustomDADataSet));
			}
			/// <summary>
			/// A static constructor runs once, before Meta is first used, so ep is set before any
			/// reader sees it. RunClassConstructor then makes sure TCustomIBCDataSet's own static
			/// initialization has completed; calling it again later has no further effect.
			/// </summary>
			static Meta()
			{
				ep = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomIBCDataSet).TypeHandle);
			}
			/// <summary>
			/// Overrides the parent's Component-taking overload, so a call made through a
			/// TCustomDADataSet class object that refers to this Meta yields a TCustomIBCDataSet
			/// built with Owner.
			/// </summary>
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
			{
				return new TCustomIBCDataSet(Owner);
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TIBCConnections : JallaRel.Dac.TDAList
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4
		{
			/// <summary>
			/// The parent link is read from a static member of the TDAList base Meta instead of
			/// through MetaOf. The runtime initializes that class's statics before the read.
			/// </summary>
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCConnections).TypeHandle;
				FClassParent = JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				er = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnections).TypeHandle);
			}
			/// <summary>
			/// Declared virtual, not override, so it replaces no base member; derived Meta classes
			/// can override it in turn.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TIBCConnections();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TIBCConnection : JallaRel.Dac.TCustomDAConnection
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCConnection).TypeHandle;
				FClassParent = JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				es = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnection).TypeHandle);
			}
			/// <summary>
			/// Overrides the base connection class object's overload, so creation through it gives
			/// a TIBCConnection.
			/// </summary>
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
			{
				return new TIBCConnection(Owner);
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TIBCConnectionOptions : JallaRel.Dac.TDAConnectionOptions
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TDAConnectionOptions.MetaClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCConnectionOptions).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TDAConnectionOptions));
			}
			static Meta()
			{
				et = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectionOptions).TypeHandle);
			}
			/// <summary>
			/// Owner is typed as TCustomDAConnection, so any connection subclass is accepted here,
			/// not only TIBCConnection.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(JallaRel.Dac.TCustomDAConnection Owner)
			{
				return new TIBCConnectionOptions(Owner);
			}
		}
	}
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TIBCTransactions : JallaRel.Dac.TDAList
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCTransactions).TypeHandle;
				FClassParent = JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				eu = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTransactions).TypeHandle);
			}
			/// <summary>
			/// Follows the same pattern as TIBCConnections: there are no constructor arguments, and
			/// the parent link comes from the TDAList Meta.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TIBCTransactions();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TIBCSQL : TCustomDASQL
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCSQL).TypeHandle;
				FClassParent = JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				ev = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCSQL).TypeHandle);
			}
			/// <summary>
			/// Overrides the TCustomDASQL class object's overload, so creation through a base-typed
			/// reference gives a TIBCSQL.
			/// </summary>
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
			{
				return new TIBCSQL(Owner);
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TIBCParams : JallaRel.Dac.TDAParams
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TDAParams.TDAParamsClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCParams).TypeHandle;
				FClassParent = JallaRel.Dac.TDAParams.TDAParamsClass.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				ew = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCParams).TypeHandle);
			}
			/// <summary>
			/// Owner is typed as MarshalByRefObject and is forwarded unchanged to the TIBCParams
			/// constructor.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(System.MarshalByRefObject Owner)
			{
				return new TIBCParams(Owner);
			}
		}
	}
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TIBCParam : JallaRel.Dac.TDAParam
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : TDAParam.TDAParamClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCParam).TypeHandle;
				FClassParent = JallaRel.Dac.TDAParam.TDAParamClass.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				ex = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCParam).TypeHandle);
			}
			/// <summary>
			/// This override replaces the collection-based overload of TDAParamClass, while the
			/// next overload adds a form that takes the TParams and a parameter direction.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Borland.Vcl.TCollection Collection)
			{
				return new TIBCParam(Collection);
			}
			public virtual object __n44d8890f883820620ec58307(Borland.Vcl.TParams AParams, Borland.Vcl.TParamType AParamType)
			{
				return new TIBCParam(AParams, AParamType);
			}
		}
	}
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TIBCBlob : JallaRel.Dac.TCompressedBlob
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : TCompressedBlob.__nf03cf74ad280e595c901d663
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCBlob).TypeHandle;
				FClassParent = JallaRel.Dac.TCompressedBlob.__nf03cf74ad280e595c901d663.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				ey = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCBlob).TypeHandle);
			}
			/// <summary>
			/// Both handles are passed straight to the TIBCBlob constructor, and this Meta does not
			/// check them, so IntPtr.Zero reaches the constructor unchanged.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(System.IntPtr DbHandle, System.IntPtr TrHandle)
			{
				return new TIBCBlob(DbHandle, TrHandle);
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCArray")]
	public partial class TIBCArrayUtils
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			/// <summary>
			/// Unlike the other Meta classes in this file, this one sets no FClassParent and leaves
			/// it as the base Meta class leaves it.
			/// </summary>
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCArrayUtils).TypeHandle;
			}
			static Meta()
			{
				ez = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCArrayUtils).TypeHandle);
			}
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TIBCArrayUtils();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TIBCDataSetOptions : JallaRel.Dac.TDADataSetOptions
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TDADataSetOptions.MetaClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCDataSetOptions).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TDADataSetOptions));
			}
			static Meta()
			{
				fc = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCDataSetOptions).TypeHandle);
			}
			/// <summary>
			/// Owner is typed as TCustomDADataSet, so options can be built for any data set
			/// subclass passed in.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(JallaRel.Dac.TCustomDADataSet Owner)
			{
				return new TIBCDataSetOptions(Owner);
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TConnectionList : Borland.Vcl.TThreadList
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : TThreadList.__n5713730ce5b3e8d9e5f6d7e3
		{
			/// <summary>
			/// The parent link is taken from the Borland.Vcl TThreadList Meta, not from a
			/// data-access base class.
			/// </summary>
			public Meta()
			{
				FInstanceTypeHandle = typeof(TConnectionList).TypeHandle;
				FClassParent = Borland.Vcl.TThreadList.__n5713730ce5b3e8d9e5f6d7e3.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				fd = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TConnectionList).TypeHandle);
			}
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TConnectionList();
			}
		}
	}
}
