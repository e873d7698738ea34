using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
	// What the InterBase design package (031) reads of the run-time components: whether a component was created by
	// the designer, through the utilities classes and their class references.
	public partial class TIBCTransactionUtils
	{
		public class MetaTIBCTransactionUtils : _Class { public static MetaTIBCTransactionUtils __nb235c1e93c71e7796b98d39c = new MetaTIBCTransactionUtils(); }
		public static bool GetDesignCreate(_Class Self, TIBCTransaction Obj) => TDBAccessUtils.GetDesignCreate(TDBAccessUtils.TAccessKey.Default, Obj);
		public static void SetDesignCreate(_Class Self, TIBCTransaction Obj, bool Value) => TDBAccessUtils.SetDesignCreate(TDBAccessUtils.TAccessKey.Default, Obj, Value);
	}

	public partial class TIBCAlerter
	{
		// Set by the designer on the alerters it creates.
		protected internal bool FDesignCreate;
	}

	public class TIBCAlerterUtils
	{
		public class MetaTIBCAlerterUtils : __na21253d601aa31a4612b438b
		{
			public static MetaTIBCAlerterUtils __nb235c1e93c71e7796b98d39c = new MetaTIBCAlerterUtils();
			public MetaTIBCAlerterUtils() : base(typeof(TIBCAlerterUtils)) { }
		}
		public static bool GetDesignCreate(MetaTIBCAlerterUtils Self, TIBCAlerter Obj) => Obj.FDesignCreate;
		public static void SetDesignCreate(MetaTIBCAlerterUtils Self, TIBCAlerter Obj, bool Value) => Obj.FDesignCreate = Value;
	}

	// The transactions as set on the component itself (null when it uses its connection's default one), which the
	// design package's transaction property shows as "<Default>".
	public partial class TIBCUtils
	{
		public static TIBCTransaction GetTransaction(TCustomIBCDataSet Obj) => Obj.ExplicitTransaction;
		public static TIBCTransaction GetTransaction(TIBCSQL Obj) => Obj.ExplicitTransaction;
		public static void SetTransaction(TCustomIBCDataSet Obj, TIBCTransaction Value) => Obj.Transaction = Value;
		public static void SetTransaction(TIBCSQL Obj, TIBCTransaction Value) => Obj.Transaction = Value;
		public static TIBCTransaction GetDefaultTransaction(TIBCConnection Obj) => Obj.ExplicitDefaultTransaction;
		public static void SetDefaultTransaction(TIBCConnection Obj, TIBCTransaction Value) => Obj.DefaultTransaction = Value;
	}
	public partial class TCustomIBCDataSet { internal TIBCTransaction ExplicitTransaction => (TIBCTransaction)FTransaction; }
	public partial class TIBCSQL { internal TIBCTransaction ExplicitTransaction => (TIBCTransaction)FTransaction; }
	public partial class TIBCConnection { internal TIBCTransaction ExplicitDefaultTransaction => (TIBCTransaction)FDefaultTransaction; }
}
