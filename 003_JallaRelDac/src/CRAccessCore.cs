using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The abstract cores of the CRAccess and CRConnectionPool units that no file declares (the server connection
	// the client families derive from, the pool manager, a sort column), and the class references (metaclasses)
	// the MemData/MemDS/CRAccess files spell under their own names. Each creates instances of its class where
	// callers create through it (__n44d8890f… is the constructor).

	/// <summary>A connection to a server, as the client families implement it (CRAccess).</summary>
	[TUnitName("JallaRel.Dac.CRAccess")]
	public abstract partial class TCRConnection : IDisposable
	{
		public class MetaClass : __na21253d601aa31a4612b438b
		{
			public static MetaClass Instance = new MetaClass();
			public MetaClass() : base(typeof(TCRConnection)) { }
			public virtual object CreateInstance() => Activator.CreateInstance(InstanceType());
			public virtual object __n44d8890f883820620ec58307() => CreateInstance();
		}
		public void Free() => Dispose();
		public virtual void Dispose() => Destroy();
	}

	/// <summary>Keeps the connection pools, one for each set of connection parameters (CRConnectionPool).</summary>
	[TUnitName("JallaRel.Dac.CRConnectionPool")]
	public partial class TCRConnectionPoolManager : IDisposable
	{
		public void Free() => Dispose();
		public virtual void Dispose() { }
	}

	/// <summary>One column of a record set's sort order (MemData).</summary>
	[TUnitName("JallaRel.Dac.MemData")]
	public class TSortColumn
	{
		public TFieldDesc FieldDesc;
		public bool DescendingOrder;
		public bool CaseSensitive;
		public TSortType SortType;
	}

	public partial class TMemData
	{
		/// <summary>Sets a new sort column's defaults (case-sensitive); record sets change them.</summary>
		protected internal virtual void SetSortDefaults(TSortColumn SortColumn) { SortColumn.CaseSensitive = true; }
		public partial class br
		{
			public virtual object __n44d8890f883820620ec58307() => new TMemData();
		}
	}

	public abstract partial class TCRCommand
	{
		public class MetaClass : CommandInfoProvider { public static new MetaClass Instance = new MetaClass(); public object Create() => Activator.CreateInstance(InstanceType()); }
		public void Free() => Dispose();
		public virtual void Dispose() => Destroy();
	}
	public abstract partial class TCRRecordSet
	{
		public class MetaClass : TCRRecordSetClass
		{
			public static new MetaClass Instance = new MetaClass();
			public object Create() => Activator.CreateInstance(InstanceType());
			/// <summary>The table-info class of the record set's server (the families return theirs).</summary>
			protected internal virtual TCRTableInfo.TCRTableInfoClass GetTableInfoClass() => TCRTableInfo.NameNormalizer.Instance;
		}
	}
	public abstract partial class TCRMetaData
	{
		public class MetaClass : TCRMetaDataClass { public static new MetaClass Instance = new MetaClass(); }
		public void Free() => Dispose();
		public virtual void Dispose() => Destroy();
	}
	public partial class TDataHelper
	{
		public void Free() => Dispose();
		public virtual void Dispose() { }
	}
	public partial class TCRNetManager
	{
		public void Free() => Dispose();
		public virtual void Dispose() { }
	}

	public partial class TSharedObject
	{
		public class bd : MetaTSharedObject { public static bd jn = new bd(); }
	}
	public partial class TFieldDesc
	{
		public partial class bb
		{
			public static bb jl => jk;
			public virtual object __n44d8890f883820620ec58307() => Create();
		}
	}
	public partial class TMemDataSet
	{
		public partial class bt
		{
			public static bt kd => ki;
			public virtual object __n44d8890f883820620ec58307(Component AOwner) => new TMemDataSet(AOwner);
		}
	}
	public partial class TDataSetService
	{
		public partial class bs
		{
			public override object __n44d8890f883820620ec58307(TMemDataSet AOwner) => new TDataSetService(AOwner);
		}
	}
	public partial class TDataSetUpdater
	{
		public partial class bu
		{
			public virtual object __n44d8890f883820620ec58307(TDataSetService AOwner) => new TDataSetUpdater(AOwner);
		}
	}
	public partial class TCRTableInfo
	{
		public partial class TCRTableInfoClass
		{
			public virtual TCRTableInfo Create(TCRTablesInfo Owner) => (TCRTableInfo)__n44d8890f883820620ec58307(Owner);
		}
		// The same class reference under the names other files spell.
		public class cn : TCRTableInfoClass { }
		/// <summary>The class reference through which table-info objects of a server family are made.</summary>
		public class NameNormalizer : cn { public static NameNormalizer Instance = new NameNormalizer(); public static NameNormalizer kv => Instance; }
		public class MetaClass : NameNormalizer { }
	}
	public partial class TCRTablesInfo
	{
		public class co : __na21253d601aa31a4612b438b { public co() : base(typeof(TCRTablesInfo)) { } }
		protected internal TCRTableInfo.TCRTableInfoClass FTableInfoClass;
	}
	public partial class TParamDesc
	{
		public class cq : __na21253d601aa31a4612b438b { public cq() : base(typeof(TParamDesc)) { } }
	}
	public partial class EFailOver
	{
		public class MetaClass : Borland.Vcl.EDatabaseError.__n39a486dc23cae4b577812dc3 { public MetaClass() { FInstanceTypeHandle = typeof(EFailOver).TypeHandle; } }
	}
	public partial class TCRTransaction
	{
		public class MetaClass : __na21253d601aa31a4612b438b
		{
			public MetaClass() : base(typeof(TCRTransaction)) { }
			public virtual TCRTransaction Create() => (TCRTransaction)Activator.CreateInstance(InstanceType());
			public virtual object __n44d8890f883820620ec58307() => Create();
		}
		/// <summary>The class reference under the name the client families' transactions return.</summary>
		public class MetaTCRTransaction : MetaClass { public static MetaTCRTransaction Instance = new MetaTCRTransaction(); }
	}
	public partial class TCRConnectionPool
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TCRConnectionPool)) { } }
		public class cj : MetaClass
		{
			public static cj ks = new cj();
			public virtual object __n44d8890f883820620ec58307(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters) =>
				Activator.CreateInstance(InstanceType(), Manager, ConnectionParameters);
		}
	}
	public partial class TCRTransactionLink
	{
		public class MetaClass : __na21253d601aa31a4612b438b
		{
			public MetaClass() : base(typeof(TCRTransactionLink)) { }
			public virtual object CreateInstance() => new TCRTransactionLink();
		}
	}
	public partial class TCRTransactionLinks
	{
		public class MetaClass : TDAList.ax
		{
			public static MetaClass Instance = new MetaClass();
			public virtual TCRTransactionLink.MetaClass GetTransactionLinkClass() => new TCRTransactionLink.MetaClass();
		}
	}

}
