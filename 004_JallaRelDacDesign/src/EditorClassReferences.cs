using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac.Design
{
	// The class references (metaclasses) of the editor forms and frames under every name their callers spell. The
	// generations of the editor files name them apart: MetaTCREditorForm with the form's factories, TCREditorFormClass
	// with CreateInstance/CreateNew, and the __n… names the product design packages derive their own from. Each name
	// derives from the one before, so any of them passes where the base is taken; __nb235c1e93c71e7796b98d39c is the
	// instance a product package chains its class reference to.

	public partial class TCREditorForm
	{
		// The (owner, dummy, mode) form constructor under the creation-mode name most editors pass.
		[TIdentifier("CreateNew")]
		public TCREditorForm(Component AOwner, int Dummy, TCustomForm.__n0be0df517a220723ab663310 Mode) : base(AOwner, Dummy, Mode) { }

		public partial class MetaTCREditorForm
		{
			public MetaTCREditorForm(Type t) : base(t) { }
			// The factory under the design-utilities class reference the product packages take: builds the form of this
			// class reference through its (owner, design utilities) constructor.
			public virtual object __n44d8890f883820620ec58307(Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) =>
				Activator.CreateInstance(InstanceType(), Owner, DADesignUtilsClass);
		}

		public partial class TCREditorFormClass : MetaTCREditorForm
		{
			public static new TCREditorFormClass Instance = new TCREditorFormClass(typeof(TCREditorForm));
			public TCREditorFormClass() { }
			public TCREditorFormClass(Type t) : base(t) { }
			public virtual object CreateInstance(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass) =>
				Activator.CreateInstance(InstanceType(), Owner, DADesignUtilsClass);
			public virtual object CreateNew(Component AOwner, int Dummy, TCustomForm.__n0be0df517a220723ab663310 CreateMode) =>
				Activator.CreateInstance(InstanceType(), AOwner, Dummy, CreateMode);
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				CRDesignUtilsClass is TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f u ? __n44d8890f883820620ec58307(Owner, u) : CreateInstance(Owner, CRDesignUtilsClass);
			public override object __n031d950c2947446590b0e203(Component AOwner, int Dummy = 0, TCustomForm.__n0be0df517a220723ab663310 AFormClass = default) =>
				CreateNew(AOwner, Dummy, AFormClass);
		}

		public class __n0b3227215f930821141595b5 : TCREditorFormClass
		{
			public static new __n0b3227215f930821141595b5 __nb235c1e93c71e7796b98d39c = new __n0b3227215f930821141595b5(typeof(TCREditorForm));
			public __n0b3227215f930821141595b5() { }
			public __n0b3227215f930821141595b5(Type t) : base(t) { }
		}
	}

	public partial class TCRTabEditorForm
	{
		public partial class TCRTabEditorFormClass { public static new TCRTabEditorFormClass Instance; }
		// The tab editor's class reference as the SQL and update SQL editors name it (hc: its instance).
		public class bu : TCRTabEditorFormClass
		{
			public static TCRTabEditorFormClass hc => Instance;
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				CRDesignUtilsClass is TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f u ? __n44d8890f883820620ec58307(Owner, u) : CreateInstance(Owner, CRDesignUtilsClass);
		}
	}

	public partial class TCRDataEditorForm
	{
		public partial class TCRDataEditorFormClass { public static new TCRDataEditorFormClass Instance; }
	}

	public partial class TDATableEditorForm
	{
		public partial class TDATableEditorFormClass { public static new TDATableEditorFormClass Instance; }
		public class __n8c65062d1fca1ddca4927de2 : TDATableEditorFormClass
		{
			public static new __n8c65062d1fca1ddca4927de2 __nb235c1e93c71e7796b98d39c = new __n8c65062d1fca1ddca4927de2();
		}
	}

	public partial class TDADataEditorForm
	{
		public partial class TDADataEditorFormClass { public static new TDADataEditorFormClass Instance; }
	}

	public partial class TDASQLEditorForm
	{
		public partial class TDASQLEditorFormClass { public static TDASQLEditorFormClass hj; }
		public class __n442d365ebfb2ff409c9b6e33 : TDASQLEditorFormClass
		{
			public static new __n442d365ebfb2ff409c9b6e33 __nb235c1e93c71e7796b98d39c = new __n442d365ebfb2ff409c9b6e33();
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				CRDesignUtilsClass is TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f u ? __n44d8890f883820620ec58307(Owner, u) : base.__n44d8890f883820620ec58307(Owner, CRDesignUtilsClass);
		}
	}

	public partial class TDAQueryEditorForm
	{
		public partial class TDAQueryEditorFormClass { public static TDAQueryEditorFormClass hi; }
		public class __nd7b94f933ea8d546b9ea7d2f : TDAQueryEditorFormClass
		{
			public static new __nd7b94f933ea8d546b9ea7d2f __nb235c1e93c71e7796b98d39c = new __nd7b94f933ea8d546b9ea7d2f();
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				CRDesignUtilsClass is TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f u ? __n44d8890f883820620ec58307(Owner, u) : base.__n44d8890f883820620ec58307(Owner, CRDesignUtilsClass);
		}
	}

	public partial class TDAUpdateSQLEditorForm
	{
		public partial class TDAUpdateSQLEditorFormClass { public static TDAUpdateSQLEditorFormClass ho; }
		public class __n6c14c6888b6313789db104e4 : TDAUpdateSQLEditorFormClass
		{
			public static new __n6c14c6888b6313789db104e4 __nb235c1e93c71e7796b98d39c = new __n6c14c6888b6313789db104e4();
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				CRDesignUtilsClass is TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f u ? __n44d8890f883820620ec58307(Owner, u) : base.__n44d8890f883820620ec58307(Owner, CRDesignUtilsClass);
		}
	}

	public partial class TCRFrame
	{
		// The editor the frame is a tab of.
		protected internal TDAEditorForm FEditor;

		public class TCRFrameClass : TWinControl.__n5ba6374a88a2a02f3be7817a
		{
			public TCRFrameClass() { }
			public TCRFrameClass(Type t) : base(t) { }
			public virtual object CreateInstance(Component AOwner) => __n44d8890f883820620ec58307(AOwner);
		}
		public class __nc7acfba27065a07c3158605c : TCRFrameClass
		{
			public static new __nc7acfba27065a07c3158605c __nb235c1e93c71e7796b98d39c = new __nc7acfba27065a07c3158605c(typeof(TCRFrame));
			public __nc7acfba27065a07c3158605c() { }
			public __nc7acfba27065a07c3158605c(Type t) : base(t) { }
		}
	}

	public partial class TCRColFrame
	{
		public class TCRColFrameClass : TCRFrame.__nc7acfba27065a07c3158605c
		{
			public static new TCRColFrameClass __nb235c1e93c71e7796b98d39c = new TCRColFrameClass(typeof(TCRColFrame));
			public TCRColFrameClass() { }
			public TCRColFrameClass(Type t) : base(t) { }
		}
	}

	public partial class TDAParamsFrame
	{
		public TDAParamsFrame(Component AOwner) : base(AOwner) { }
		public class __n6612461db8282018ef4e69bf : TCRColFrame.TCRColFrameClass
		{
			public static new __n6612461db8282018ef4e69bf __nb235c1e93c71e7796b98d39c = new __n6612461db8282018ef4e69bf(typeof(TDAParamsFrame));
			public __n6612461db8282018ef4e69bf() { }
			public __n6612461db8282018ef4e69bf(Type t) : base(t) { }
		}
	}

	public partial class TDAMacrosFrame
	{
		public TDAMacrosFrame(Component AOwner) : base(AOwner) { }
		public class __n412e6e4cdd6128658e18f6d9 : TCRColFrame.TCRColFrameClass
		{
			public static new __n412e6e4cdd6128658e18f6d9 __nb235c1e93c71e7796b98d39c = new __n412e6e4cdd6128658e18f6d9(typeof(TDAMacrosFrame));
			public __n412e6e4cdd6128658e18f6d9() { }
			public __n412e6e4cdd6128658e18f6d9(Type t) : base(t) { }
		}
	}

	public partial class TDASQLFrame
	{
		public class __nfc7782fb4ca98d44f467d424 : TCRFrame.__nc7acfba27065a07c3158605c
		{
			public static new __nfc7782fb4ca98d44f467d424 __nb235c1e93c71e7796b98d39c = new __nfc7782fb4ca98d44f467d424(typeof(TDASQLFrame));
			public __nfc7782fb4ca98d44f467d424() { }
			public __nfc7782fb4ca98d44f467d424(Type t) : base(t) { }
		}
	}

	public partial class TDAUpdateSQLFrame
	{
		public TDAUpdateSQLFrame(Component AOwner) : base(AOwner) { }
		public class __n96eade12fc363fce869dc461 : TDASQLFrame.__nfc7782fb4ca98d44f467d424
		{
			public static new __n96eade12fc363fce869dc461 __nb235c1e93c71e7796b98d39c = new __n96eade12fc363fce869dc461(typeof(TDAUpdateSQLFrame));
			public __n96eade12fc363fce869dc461() { }
			public __n96eade12fc363fce869dc461(Type t) : base(t) { }
		}
	}

	public partial class TDASPCallFrame
	{
		public TDASPCallFrame(Component AOwner) : base(AOwner) { }
		public class __n9abb57621a7a9a1c89975021 : TDAUpdateSQLFrame.__n96eade12fc363fce869dc461
		{
			public static new __n9abb57621a7a9a1c89975021 __nb235c1e93c71e7796b98d39c = new __n9abb57621a7a9a1c89975021(typeof(TDASPCallFrame));
			public __n9abb57621a7a9a1c89975021() { }
			public __n9abb57621a7a9a1c89975021(Type t) : base(t) { }
		}
	}

	public partial class TDASQLGeneratorFrame
	{
		public class __n9102cc6a3a036c8bf33002e4 : TCRFrame.__nc7acfba27065a07c3158605c
		{
			public static new __n9102cc6a3a036c8bf33002e4 __nb235c1e93c71e7796b98d39c = new __n9102cc6a3a036c8bf33002e4(typeof(TDASQLGeneratorFrame));
			public __n9102cc6a3a036c8bf33002e4() { }
			public __n9102cc6a3a036c8bf33002e4(Type t) : base(t) { }
		}
	}

	public partial class TDATableSQLFrame
	{
		public class __n07bd9d773d0c6353b8206142 : TCRFrame.__nc7acfba27065a07c3158605c
		{
			public static new __n07bd9d773d0c6353b8206142 __nb235c1e93c71e7796b98d39c = new __n07bd9d773d0c6353b8206142(typeof(TDATableSQLFrame));
			public __n07bd9d773d0c6353b8206142() { }
			public __n07bd9d773d0c6353b8206142(Type t) : base(t) { }
		}
	}
}

namespace JallaRel.Dac.Design
{
	// The class references of the DAC component editors, under the names the product design packages derive theirs from.
	public partial class TDAComponentEditor
	{
		public class __neebaf2e732f23238ad4cd2c6 : TCRComponentEditor.ab
		{
			public static new __neebaf2e732f23238ad4cd2c6 __nb235c1e93c71e7796b98d39c = new __neebaf2e732f23238ad4cd2c6(typeof(TDAComponentEditor));
			public __neebaf2e732f23238ad4cd2c6() { }
			public __neebaf2e732f23238ad4cd2c6(Type t) { FInstanceTypeHandle = t.TypeHandle; }
			// Builds the editor of the class this reference stands for (a product package overrides it with its own).
			public override object __n44d8890f883820620ec58307(Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) =>
				Activator.CreateInstance(InstanceType(), AComponent, ADesigner);
		}
	}
	public partial class TDAConnectionEditor
	{
		public class __n0daa8078b322c64f4b5bb2ef : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
		{ public static new __n0daa8078b322c64f4b5bb2ef __nb235c1e93c71e7796b98d39c = new __n0daa8078b322c64f4b5bb2ef(typeof(TDAConnectionEditor)); public __n0daa8078b322c64f4b5bb2ef() { } public __n0daa8078b322c64f4b5bb2ef(Type t) : base(t) { } }
	}
	public partial class TDASQLEditor
	{
		public class __n70c85409aa0a74fa862f86b4 : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
		{ public static new __n70c85409aa0a74fa862f86b4 __nb235c1e93c71e7796b98d39c = new __n70c85409aa0a74fa862f86b4(typeof(TDASQLEditor)); public __n70c85409aa0a74fa862f86b4() { } public __n70c85409aa0a74fa862f86b4(Type t) : base(t) { } }
	}
	public partial class TDAScriptEditor
	{
		public class __n089dd9fc4605a6ad039c9215 : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
		{ public static new __n089dd9fc4605a6ad039c9215 __nb235c1e93c71e7796b98d39c = new __n089dd9fc4605a6ad039c9215(typeof(TDAScriptEditor)); public __n089dd9fc4605a6ad039c9215() { } public __n089dd9fc4605a6ad039c9215(Type t) : base(t) { } }
	}
	public partial class TDAUpdateSQLEditor
	{
		public class __ne82910465057ada02a050037 : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
		{ public static new __ne82910465057ada02a050037 __nb235c1e93c71e7796b98d39c = new __ne82910465057ada02a050037(typeof(TDAUpdateSQLEditor)); public __ne82910465057ada02a050037() { } public __ne82910465057ada02a050037(Type t) : base(t) { } }
	}
	public partial class TDADataSetEditor
	{
		public class __n996631667d4a9131ecb5a1e4 : TCRDataSetEditor.ac
		{
			public static new __n996631667d4a9131ecb5a1e4 __nb235c1e93c71e7796b98d39c = new __n996631667d4a9131ecb5a1e4(typeof(TDADataSetEditor));
			public __n996631667d4a9131ecb5a1e4() { }
			public __n996631667d4a9131ecb5a1e4(Type t) { FInstanceTypeHandle = t.TypeHandle; }
			public override object __n44d8890f883820620ec58307(Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) =>
				Activator.CreateInstance(InstanceType(), AComponent, ADesigner);
		}
	}
}

namespace JallaRel.Dac.Design
{
	public partial class TDADualListEditorForm
	{
		public class __n61a794e766261683d9e68577 : TCREditorForm.__n0b3227215f930821141595b5
		{
			public static new __n61a794e766261683d9e68577 __nb235c1e93c71e7796b98d39c = new __n61a794e766261683d9e68577(typeof(TDADualListEditorForm));
			public __n61a794e766261683d9e68577() { }
			public __n61a794e766261683d9e68577(Type t) : base(t) { }
		}
	}
}
