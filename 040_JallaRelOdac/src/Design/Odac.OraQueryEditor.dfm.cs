/*
 * Defines the design-time editor form for a query dataset on top of TDAQueryEditorForm. DoInit
 * fills the tabs with frames and enables the designer and builder buttons from
 * OraDesign.OraToolsAvailable. Both button handlers save the control data, open a tool on the
 * edited component, copy its SQL back into the memo and reactivate the SQL tab. The nested class l
 * stands for this form type and constructs it.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Odac.Design.Units;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace JallaRel.Odac.Design
{
	[TUnitName("JallaRel.Odac.Design.OraQueryEditor")]
	public class TOraQueryEditorForm : TDAQueryEditorForm
	{
		static TOraQueryEditorForm()
		{
			RuntimeHelpers.RunClassConstructor(typeof(OraQueryEditor).TypeHandle);
		}
		
		/// <summary>
		/// Class reference for TOraQueryEditorForm: it records the form's type handle and its
		/// parent reference, and both overrides construct this form through the matching
		/// constructor.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new class l : TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f // generated class
		{
			public l()
			{
				FInstanceTypeHandle = typeof(TOraQueryEditorForm).TypeHandle;
				FClassParent = TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f.__nb235c1e93c71e7796b98d39c;
			}

			static l()
			{
				// cp keeps the instance built here, and TSmartQueryEditorForm.o reads it as its
				// FClassParent.
				cp = new TOraQueryEditorForm.l();
				RuntimeHelpers.RunClassConstructor(typeof(TOraQueryEditorForm).TypeHandle);
			}
			
			public override object __n44d8890f883820620ec58307( // Create (Virtual)
				Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc))] TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc CRDesignUtilsClass)
			{
				object __result = new TOraQueryEditorForm(Owner, CRDesignUtilsClass);
				return __result;
			}

			public override object __n031d950c2947446590b0e203( // CreateNew (Virtual)
				Component AOwner, [DefaultParameterValue((int) 0)] int Dummy, 
				[In] [DefaultParameterValue((object) 0)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				object __result = new TOraQueryEditorForm(AOwner, Dummy, CreateMode);
				return __result;
			}
		}

		/// <summary>
		/// Debug on the edited dataset is off while the designer tool runs and is restored in
		/// finally, even if the tool throws.
		/// </summary>
		public void btDesignerClick(object Sender)
		{
			int OldSelStart;
			bool OldDebug;
			SaveControlData();
			OldDebug = ((TCustomDADataSet)FLocalComponent).Debug;
			((TCustomDADataSet)FLocalComponent).Debug = false;
			try
			{
				// The tool call sits left of || so it always runs; Modified can become true here
				// but is never reset to false.
				Modified = OraToolsClient.ShowOraDesigner((TCustomDADataSet)FLocalComponent, true) || Modified;
				// Caret trace: an old start of 10 and a start of 25 after the text swap puts it
				// back at 10, while an old start of 40 against 25 leaves it at 25.
				OldSelStart = CREditor.GetSelStart(SQLFrame.meSQL);
				CREditor.SetMemoText(SQLFrame.meSQL, ((TCustomDADataSet)FLocalComponent).SQL.Text);
				if (OldSelStart <= CREditor.GetSelStart(SQLFrame.meSQL))
					CREditor.SetSelStart(SQLFrame.meSQL, OldSelStart);
			}
			finally
			{
				((TCustomDADataSet)FLocalComponent).Debug = OldDebug;
				ActivateFrame(SQLFrame);
			}
		}

		public void btBuilderClick(object Sender)
		{
			int OldSelStart;
			SaveControlData();
			try
			{
				// The cast needs the component to be a TOraDataSet, or an InvalidCastException is
				// thrown before the tool opens; unlike btDesignerClick, Debug is left alone.
				Modified = OraToolsClient.ShowOraBuilder((TOraDataSet)FLocalComponent, true) || Modified;
				OldSelStart = CREditor.GetSelStart(SQLFrame.meSQL);
				CREditor.SetMemoText(SQLFrame.meSQL, ((TOraDataSet)FLocalComponent).SQL.Text);
				if (OldSelStart <= CREditor.GetSelStart(SQLFrame.meSQL))
					CREditor.SetSelStart(SQLFrame.meSQL, OldSelStart);
			}
			finally
			{
				ActivateFrame(SQLFrame);
			}
		}

		[Browsable(false)]
		public new TCustomDADataSet Query
		{
			get
			{
				TCustomDADataSet __result = base.Query;
				return __result;
			}
			set
			{
				base.Query = value;
			}
		}

		/// <summary>
		/// Virtual so that a subclass can choose the options frame; DoInit uses it for the options
		/// tab.
		/// </summary>
		[return: TAliasType(typeof(TCRFrame.__nc7acfba27065a07c3158605c))]
		protected internal virtual TCRFrame.__nc7acfba27065a07c3158605c OptionsFrameClass()
		{
			TCRFrame.__nc7acfba27065a07c3158605c __result = TOraQueryOptionsFrame.m.cq;
			return __result;
		}

		/// <summary>
		/// The frame fields are filled before base.DoInit runs; the options frame is added as a tab
		/// but not kept in a field.
		/// </summary>
		protected internal override void DoInit()
		{
			FSQLFrame = (TDASQLFrame)AddTab(TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c, shSQL);
			FParamsFrame = (TDAParamsFrame)AddTab(TOraParamsFrame.d.ch, shParameters);
			FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
			FSPCallFrame = (TDASPCallFrame)AddTab(TOraSPCallFrame.b.cf, shGeneratorSPC);
			FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
			FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TOraSQLGeneratorFrame.n.cr, shGenerator);
			AddTab(OptionsFrameClass(), shOptions);
			base.DoInit();
			btDesigner.Enabled = OraDesign.OraToolsAvailable();
			btBuilder.Enabled = OraDesign.OraToolsAvailable();
		}

		/// <summary>
		/// EOraError goes to OraSQLEditor.DoError together with this form; any other exception
		/// takes the base path.
		/// </summary>
		protected internal override void DoError(Exception E)
		{
			if (E is EOraError)
				OraSQLEditor.DoError(this, (EOraError)E);
			else
				base.DoError(E);
		}

		/// <summary>
		/// A 0 result from comparing InitialProperty with "SQLLock" switches the update SQL frame
		/// to a lock statement and opens it; anything else is left to the base.
		/// </summary>
		protected internal override TCRFrame GetFrameByInitProp()
		{
			TCRFrame Result;
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(InitialProperty, "SQLLock") == 0)
			{
				FUpdateSQLFrame.SetStatementType(TStatementType.stLock);
				Result = FUpdateSQLFrame;
			}
			else
				Result = base.GetFrameByInitProp();
			return Result;
		}
		
		public TOraQueryEditorForm(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc))] TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass)
		{
		}

		[TIdentifier("CreateNew")]
		public TOraQueryEditorForm(Component AOwner, [DefaultParameterValue((int) 0)] int Dummy, [In] [DefaultParameterValue((object) 0)] TCustomForm.__n0be0df517a220723ab663310 @as) : base(AOwner, Dummy, @as)
		{
		}
	}
}
