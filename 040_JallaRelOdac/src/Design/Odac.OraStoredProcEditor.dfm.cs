/*
 * Defines the design-time editor form for a stored procedure dataset, built on
 * TDAStoredProcEditorForm. DoInit adds its frames and hides the generator tab. The nested class s
 * stands for this form type and builds it through either constructor. GetFrameByInitProp maps
 * "SQLLock" to the update SQL frame in lock mode.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Odac.Design.Units;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using System.ComponentModel;

namespace JallaRel.Odac.Design
{
	[TUnitName("JallaRel.Odac.Design.OraStoredProcEditor")]
	public class TOraStoredProcEditorForm : TDAStoredProcEditorForm
	{
		/// <summary>
		/// Runs the static constructor of the OraStoredProcEditor unit type before this form type
		/// is used.
		/// </summary>
		static TOraStoredProcEditorForm()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraStoredProcEditor).TypeHandle);
		}
		
		/// <summary>
		/// Class reference for TOraStoredProcEditorForm; its static constructor stores an instance
		/// in cw and then runs the form's static constructor.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public new class s : TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da // generated class
		{
			public s()
			{
				FInstanceTypeHandle = typeof(TOraStoredProcEditorForm).TypeHandle;
				FClassParent = TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da.__nb235c1e93c71e7796b98d39c;
			}

			static s()
			{
				cw = new TOraStoredProcEditorForm.s();
				RuntimeHelpers.RunClassConstructor(typeof(TOraStoredProcEditorForm).TypeHandle);
			}
			
			public override object __n44d8890f883820620ec58307( // Create (Virtual)
				Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc))] TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc CRDesignUtilsClass)
			{
				object __result = new TOraStoredProcEditorForm(Owner, CRDesignUtilsClass);
				return __result;
			}

			public override object __n031d950c2947446590b0e203( // CreateNew (Virtual)
				Component AOwner, [DefaultParameterValue((int) 0)] int Dummy, 
				[In] [DefaultParameterValue((object) 0)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				object __result = new TOraStoredProcEditorForm(AOwner, Dummy, CreateMode);
				return __result;
			}
		}

		protected internal override void DoInit()
		{
			// The SQL tab and the stored-procedure call tab are both given the same frame class,
			// TOraSPCallFrame.b.cf.
			FSQLFrame = (TDASQLFrame)AddTab(TOraSPCallFrame.b.cf, shSQL);
			FParamsFrame = (TDAParamsFrame)AddTab(TOraParamsFrame.d.ch, shParameters);
			FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
			FSPCallFrame = (TDASPCallFrame)AddTab(TOraSPCallFrame.b.cf, shGeneratorSPC);
			FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
			FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator);
			// The generator frame is still added and stored in FSQLGeneratorFrame; only its tab is
			// hidden, and this happens before base.DoInit runs.
			shGenerator.TabVisible = false;
			base.DoInit();
		}

		/// <summary>
		/// This is the same lookup as in the query editor: a 0 result against "SQLLock" puts the
		/// update SQL frame in lock mode and returns it.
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

		/// <summary>
		/// Hides the inherited StoredProc from the property browser while passing reads and writes
		/// straight to the base property.
		/// </summary>
		[Browsable(false)]
		public new TCustomDADataSet StoredProc
		{
			get
			{
				TCustomDADataSet __result = base.StoredProc;
				return __result;
			}
			set
			{
				base.StoredProc = value;
			}
		}
		
		public TOraStoredProcEditorForm(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc))] TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass)
		{
		}

		[TIdentifier("CreateNew")]
		public TOraStoredProcEditorForm(Component AOwner, [DefaultParameterValue((int) 0)] int Dummy, [In] [DefaultParameterValue((object) 0)] TCustomForm.__n0be0df517a220723ab663310 @as) : base(AOwner, Dummy, @as)
		{
		}
	}
}
