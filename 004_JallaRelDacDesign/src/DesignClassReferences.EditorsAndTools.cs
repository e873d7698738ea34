using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac.Design
{
	// Second half of DesignClassReferences.cs: the class references and bases of the classes that do not build yet.
	// The class references (metaclasses) of the design utilities, which the editors take to reach the product
	// layer's design rules. h (TCRDesignUtilsAlias) and k (TDADesignUtilsAlias, DADesignUtils.cs) are the ones
	// built; the other names the callers spell derive from them, so each passes wherever h or k is taken.
	// __nb235c1e93c71e7796b98d39c is the class reference's instance, the parent a product layer chains its own to.

	public partial class TCustomSourceNotifier
	{
		public class p : __na21253d601aa31a4612b438b { public p() : base(typeof(TCustomSourceNotifier)) { } }
	}

	// A component's SQL as the database tools see it (written from its callers: the source list and TSqlSource).
	public abstract partial class TCustomSqlSource
	{
		protected internal Component FComponent;
		protected internal TCustomDBToolsService FDBToolsService;
		protected internal Borland.Vcl.Design.IDesigner FDesigner;
		protected internal string FSqlTextPrefix;
		protected internal TCustomSourceNotifier FSqlSourceNotifier;
		public Borland.Vcl.Design.IDesigner Designer => FDesigner;
		public string SqlTextPrefix => FSqlTextPrefix;
		public virtual void Dispose() { if (FSqlSourceNotifier != null) FreeSourceNotifier(); }
		public abstract void CheckRename();
		public abstract void CheckConnectionChange(bool InternalCheck);
		public abstract void CheckChanges();
		protected internal abstract TCustomSourceNotifier.p GetSourceNotifierClass();
		protected internal abstract void FreeSourceNotifier();
	}

	public partial class TDBTools
	{
		public class i : __na21253d601aa31a4612b438b { public i() : base(typeof(TDBTools)) { } }
	}

	public partial class TCREditorForm
	{
		// What FindAllMemos gathers: the memos of a form and of the frames on it.
		struct FindAllMemosArgClass { public TMemo[] MemoArr; }
		// The editor's state (TCREditorForm.Methods.cs) and the Windows constants it tests.
		const int IDYES = 6, IDNO = 7, MB_YESNOCANCEL = 3, MB_ICONQUESTION = 0x20, WA_INACTIVE = 0;
		const int VK_TAB = 9, VK_CONTROL = 17, VK_MENU = 18, VK_ESCAPE = 27, VK_F4 = 115;
		const uint WM_KEYFIRST = 0x100, WM_KEYLAST = 0x109;
		protected internal bool Disposed_;
		protected internal TMessageEvent OldMessageProcessing;
		protected internal TCRDesignUtilsAlias.h FCRDesignUtilsClass;
		protected internal bool FConfirmCancel, FModified, FOldCreateOrder;
		protected internal TPosition FOldPosition;
		protected internal string FolderName, FInitialProperty;
	}

	public partial class TDADesignUtilsAlias
	{
		public partial class k
		{
			public static k fa;
		}
		/// <summary>The class reference of the DAC design rules under the names the connection and dump editors spell.</summary>
		public class MetaTDADesignUtils : k { }
		public class TDADesignUtils : MetaTDADesignUtils { }
		public class __n4de4d4d89b3c32c55de11d1f : TDADesignUtils { public static new __n4de4d4d89b3c32c55de11d1f __nb235c1e93c71e7796b98d39c = new __n4de4d4d89b3c32c55de11d1f(); }
	}

	// The instances of the class references DADesignUtils.cs sets up (each static constructor stores its own).
	public partial class TDownloadForm { public partial class l { public static l fb; } }
	public partial class TCustomDBToolsService { public partial class m { public static m fc; } }
	public partial class TDBToolsDesignNotification { public partial class q { public static q fg; } }
	public partial class TSqlSourceList { public partial class r { public static r fh; } }
	public partial class TModuleList { public partial class t { public static t fi; } }
	public partial class TModuleNotifier { public partial class u { public static u fj; } }
	public partial class TDAMemo { public partial class x { public static x fm; } }
	public partial class TCRConnectionList { public partial class aa { public static aa fp; } }
	public partial class TCRComponentEditor
	{
		public partial class ab { public static ab fq; }
	}
	public partial class TCRDataSetEditor
	{
		public partial class ac { public static ac fr; }
	}
	public partial class TDAFieldsEditor
	{
		public partial class z { public static z fo; }
		public TDAFieldsEditor(Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
	}
	public partial class TCREditorForm { public partial class MetaTCREditorForm { public static MetaTCREditorForm Instance; } }
}
