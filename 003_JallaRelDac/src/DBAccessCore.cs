using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// Classes of the DBAccess, DALoader, DADump and DAScript units that the files use and no file declares, written
	// from their callers, with the class references under the names the callers spell. Built with those units.

	public partial class TDALoaderUtils { public class MetaClass : __na21253d601aa31a4612b438b { public static MetaClass Instance = new MetaClass(); } }
	public partial class TCRServerEnumerator { public class MetaClass : __na21253d601aa31a4612b438b { public static MetaClass Instance = new MetaClass(); public MetaClass() : base(typeof(TCRServerEnumerator)) { } public object CreateInstance() => Activator.CreateInstance(InstanceType()); public virtual object __n44d8890f883820620ec58307() => CreateInstance(); } }
	public partial class TDADataSetUtils { public class MetaClass : __na21253d601aa31a4612b438b { public static MetaClass Instance = new MetaClass(); } }
	public partial class TDASQLGenerator { public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TDASQLGenerator)) { } } }
	public partial class TCustomDAConnection { public class MetaClass : TCustomDAConnectionClass { } }
	public partial class TCustomConnectDialog { public partial class MetaClass { } }
	public partial class TDAScriptUtils { public class en : __na21253d601aa31a4612b438b { public static en Instance = new en(); public static en mu => Instance; } }
	public partial class TDAScriptProcessor { public class el : __na21253d601aa31a4612b438b { public el() : base(typeof(TDAScriptProcessor)) { } public virtual object __n44d8890f883820620ec58307(TDAScript Owner) => Activator.CreateInstance(InstanceType(), Owner); } }
	public partial class TDADumpUtils { public class eq : __na21253d601aa31a4612b438b { public static eq Instance = new eq(); } }
	/// <summary>The class references TDBAccessUtils hands out (the VCL class of a component's dataset, SQL and dialog).</summary>
	public class TCustomDADataSetClass : TCustomDADataSet.TCustomDADataSetClass { public static new TCustomDADataSetClass Instance = new TCustomDADataSetClass(); }

	public class TCustomConnectDialogClass : TCustomConnectDialog.MetaClass
	{
		public TCustomConnectDialogClass() { }
		public TCustomConnectDialogClass(Type t) { FInstanceTypeHandle = t.TypeHandle; }
		public static implicit operator TCustomConnectDialogClass(Type t) => t == null ? null : new TCustomConnectDialogClass(t);
		public override object CreateInstance(Component Owner) => Activator.CreateInstance(InstanceType(), Owner);
	}

	/// <summary>Description of a server-side service (name, display name, status) found by the server enumerator.</summary>
	public class TCRServiceInfo
	{
		public string ServiceName;
		public string DisplayName;
		public TCRServiceStatus Status;
	}

	public partial class TDAParamInfo
	{
		public class MetaClass : TCollectionItem.__n60825413b35711fca7359582 { public static MetaClass Instance = new MetaClass(); public MetaClass() : base(typeof(TDAParamInfo)) { } }
	}

	/// <summary>The transaction component: starts, commits and rolls back on its connections (DBAccess).</summary>
	[TUnitName("JallaRel.Dac.DBAccess")]
	public partial class TDATransaction : TComponent
	{
		public TDATransaction(Component AOwner) : base(AOwner) { }
	}

	/// <summary>The SQL statements a dataset runs to apply its changes (DBAccess).</summary>
	[TUnitName("JallaRel.Dac.DBAccess")]
	public partial class TCustomDAUpdateSQL : TComponent
	{
		public TCustomDAUpdateSQL(Component AOwner) : base(AOwner) { }
	}

	/// <summary>Descriptions of the parameters of a statement (DBAccess).</summary>
	[TUnitName("JallaRel.Dac.DBAccess")]
	public partial class TDAParamsInfo : TCollection
	{
		public TDAParamsInfo(TClass ItemClass) : base(ItemClass) { }
		public new TDAParamInfo this[int Index] { get => (TDAParamInfo)get_Items(Index); set => set_Items(Index, value); }
	}

	/// <summary>The pooling settings of a connection (DBAccess).</summary>
	[TUnitName("JallaRel.Dac.DBAccess")]
	public partial class TPoolingOptions : TPersistent
	{
		protected internal TCustomDAConnection FOwner;
		public TPoolingOptions(TCustomDAConnection Owner) { FOwner = Owner; }
	}

}
