/*
 * Defines the design-time editor form for a table dataset, built on TDATableEditorForm. The only
 * behavior it adds is GetSQLFrameClass. The nested class r stands for this form type and
 * constructs it, and both constructors pass straight to the base.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac.Design;
using JallaRel.Odac.Design.Units;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using System.ComponentModel;

namespace JallaRel.Odac.Design
{
	[TUnitName("JallaRel.Odac.Design.OraTableEditor")]
	public class TOraTableEditorForm : TDATableEditorForm
	{
		/// <summary>
		/// Runs the static constructor of OraTableEditor before this form type is used.
		/// </summary>
		static TOraTableEditorForm()
		{
			RuntimeHelpers.RunClassConstructor(typeof(OraTableEditor).TypeHandle);
		}
		
		/// <summary>
		/// Class reference for TOraTableEditorForm: it records the form's type handle and parent
		/// reference, and its static constructor stores one instance in cv.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public new class r : TDATableEditorForm.__n8c65062d1fca1ddca4927de2 // generated class
		{
			public r()
			{
				FInstanceTypeHandle = typeof(TOraTableEditorForm).TypeHandle;
				FClassParent = TDATableEditorForm.__n8c65062d1fca1ddca4927de2.__nb235c1e93c71e7796b98d39c;
			}

			static r()
			{
				cv = new TOraTableEditorForm.r();
				RuntimeHelpers.RunClassConstructor(typeof(TOraTableEditorForm).TypeHandle);
			}
			
			/// <summary>
			/// Reached through r, so callers that hold a TDATableEditorForm class reference end up
			/// with a TOraTableEditorForm.
			/// </summary>
			public override object __n44d8890f883820620ec58307( // Create (Virtual)
				Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc))] TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc CRDesignUtilsClass)
			{
				object __result = new TOraTableEditorForm(Owner, CRDesignUtilsClass);
				return __result;
			}

			public override object __n031d950c2947446590b0e203( // CreateNew (Virtual)
				Component AOwner, [DefaultParameterValue((int) 0)] int Dummy, 
				[In] [DefaultParameterValue((object) 0)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				object __result = new TOraTableEditorForm(AOwner, Dummy, CreateMode);
				return __result;
			}
		}

		/// <summary>
		/// Because of virtual dispatch, any call to GetSQLFrameClass on this form, including a call
		/// from the base class, receives TOraTableSQLFrame.q.cu.
		/// </summary>
		[return: TAliasType(typeof(TDATableSQLFrame.__n07bd9d773d0c6353b8206142))]
		protected internal override TDATableSQLFrame.__n07bd9d773d0c6353b8206142 GetSQLFrameClass()
		{
			TDATableSQLFrame.__n07bd9d773d0c6353b8206142 __result = TOraTableSQLFrame.q.cu;
			return __result;
		}
		
		public TOraTableEditorForm(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc))] TCRDesignUtilsAlias.__n0d74a271f3421e225e322abc CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass)
		{
		}

		[TIdentifier("CreateNew")]
		public TOraTableEditorForm(Component AOwner, [DefaultParameterValue((int) 0)] int Dummy, [In] [DefaultParameterValue((object) 0)] TCustomForm.__n0be0df517a220723ab663310 @as) : base(AOwner, Dummy, @as)
		{
		}
	}
}
