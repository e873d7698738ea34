/*
 * Defines a query editor form that reuses everything from TOraQueryEditorForm and changes only the
 * options frame. TOraQueryEditorForm.DoInit calls OptionsFrameClass virtually, so the options tab
 * of this form is built from TSmartQueryOptionsFrame.p.ct. The designer and builder buttons, the
 * error handling and the other tabs are inherited unchanged.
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
	[TUnitName("JallaRel.Odac.Design.SmartQueryEditor")]
	public class TSmartQueryEditorForm : TOraQueryEditorForm
	{
		/// <summary>
		/// Runs the static constructor of the SmartQueryEditor unit type before this form type is
		/// used.
		/// </summary>
		static TSmartQueryEditorForm()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.SmartQueryEditor).TypeHandle);
		}

		/// <summary>
		/// Class reference for TSmartQueryEditorForm. Its parent reference is the cp instance set
		/// by TOraQueryEditorForm.l, so it chains below the query editor's reference, and its
		/// static constructor stores an instance in cs.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new class o : TOraQueryEditorForm.l // generated class
		{
			public o()
			{
				FInstanceTypeHandle = typeof(TSmartQueryEditorForm).TypeHandle;
				FClassParent = TOraQueryEditorForm.l.cp;
			}

			static o()
			{
				cs = new TSmartQueryEditorForm.o();
				RuntimeHelpers.RunClassConstructor(typeof(TSmartQueryEditorForm).TypeHandle);
			}
			
			public override object __n44d8890f883820620ec58307( // Create (Virtual)
				Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc))] TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc CRDesignUtilsClass)
			{
				object __result = new TSmartQueryEditorForm(Owner, CRDesignUtilsClass);
				return __result;
			}

			public override object __n031d950c2947446590b0e203( // CreateNew (Virtual)
				Component AOwner, [DefaultParameterValue((int) 0)] int Dummy, 
				[In] [DefaultParameterValue((object) 0)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				object __result = new TSmartQueryEditorForm(AOwner, Dummy, CreateMode);
				return __result;
			}
		}

		[return: TAliasType(typeof(TCRFrame.__nc7acfba27065a07c3158605c))]
		protected internal override TCRFrame.__nc7acfba27065a07c3158605c OptionsFrameClass()
		{
			TCRFrame.__nc7acfba27065a07c3158605c __result = TSmartQueryOptionsFrame.p.ct;
			return __result;
		}
		
		public TSmartQueryEditorForm(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc))] TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass)
		{
		}

		[TIdentifier("CreateNew")]
		public TSmartQueryEditorForm(Component AOwner, [DefaultParameterValue((int) 0)] int Dummy, [In] [DefaultParameterValue((object) 0)] TCustomForm.__n0be0df517a220723ab663310 @as) : base(AOwner, Dummy, @as)
		{
		}
	}
}
