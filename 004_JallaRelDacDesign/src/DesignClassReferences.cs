using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac.Design
{
	// The class references (metaclasses) of the design utilities, which the editors take to reach the product
	// layer's design rules. h (TCRDesignUtilsAlias, here) and k (TDADesignUtilsAlias, DADesignUtils.cs) are the ones
	// built; the other names the callers spell derive from them, so each passes wherever h or k is taken.
	// __nb235c1e93c71e7796b98d39c is the class reference's instance, the parent a product layer chains its own to.

	// The statement kinds the design utilities read and write SQL for (stQuery is the select statement too).
	public enum TStatementType : byte { stSelect = 0, stQuery = 0, stInsert = 1, stUpdate = 2, stDelete = 3, stLock = 4, stRefresh = 5, stUnknown = 6 }

	[Flags]
	public enum TStatementTypes : ushort { stSelect = 1, stQuery = 1, stInsert = 2, stUpdate = 4, stDelete = 8, stLock = 16, stRefresh = 32, stUnknown = 64 }

	public partial class TCRDesignUtilsAlias
	{
		// The class methods: the base rules are the instance methods of TCRDesignUtilsAlias; a product layer overrides them.
		public class h : __na21253d601aa31a4612b438b
		{
			public static h ey = new h();
			TCRDesignUtilsAlias FUtils;
			public h() : base(typeof(TCRDesignUtilsAlias)) { }
			protected TCRDesignUtilsAlias Utils => FUtils ??= new TCRDesignUtilsAlias();
			public virtual string GetProjectName() => Utils.GetProjectName();
			public virtual bool GetDesignCreate(Component Obj) => Utils.GetDesignCreate(Obj);
			public virtual void SetDesignCreate(Component Obj, bool Value) => Utils.SetDesignCreate(Obj, Value);
			public virtual object GetConnectionList() => Utils.GetConnectionList();
			public virtual bool HasConnection(Component Obj) => Utils.HasConnection(Obj);
			public virtual bool DBToolsAvailable() => Utils.DBToolsAvailable();
			public virtual object DBToolsService() => Utils.DBToolsService();
			public virtual TNeedToCheckDbTools NeedToCheckDbTools() => Utils.NeedToCheckDbTools();
			public virtual long GetDBToolsServiceVersion() => Utils.GetDBToolsServiceVersion();
			public virtual string GetDBToolsMenuCaption() => Utils.GetDBToolsMenuCaption();
			public virtual string GetFullName(Component Obj) => Utils.GetFullName(Obj);
			public virtual string GetObjectType(Component Obj) => Utils.GetObjectType(Obj);
			public virtual void SetDBToolsDownloadParams(bool VerbCheck, bool Incompatible) => Utils.SetDBToolsDownloadParams(VerbCheck, Incompatible);
		}
		public class __n0d74a271f3421e225e322abc : h { public static new __n0d74a271f3421e225e322abc __nb235c1e93c71e7796b98d39c = new __n0d74a271f3421e225e322abc(); }
	}
}
