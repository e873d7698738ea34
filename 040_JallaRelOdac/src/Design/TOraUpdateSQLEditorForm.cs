/*
 * Builds the update-SQL editor for this data access layer by filling in the two tab frames that
 * TDAUpdateSQLEditorForm works with. DoInit adds the generic update SQL frame to shEditSQL and the
 * TOraSQLGeneratorFrame to shGenerator. It stores them in FUpdateSQLFrame and FSQLGeneratorFrame
 * and only then calls base.DoInit, so both fields are set before the base initialization runs. The
 * nested class object gives the form its class reference, parented to the base editor's class, and
 * creates instances through either constructor overload.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Odac;
using JallaRel.Odac.Design.Units;
namespace JallaRel.Odac.Design
{
#pragma warning disable 1591
#pragma warning disable 169
#pragma warning disable 649
    [Borland.Delphi.TUnitName("JallaRel.Odac.Design.OraUpdateSQLEditor")]
    public partial class TOraUpdateSQLEditorForm : TDAUpdateSQLEditorForm
    {
		protected internal override void DoInit()
		{
			// AddTab returns the created frame, which is cast to the field's type; the generator
			// frame is stored as its TDASQLGeneratorFrame base.
			FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
			FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TOraSQLGeneratorFrame.__TOraSQLGeneratorFrameClass.TypeInstance, shGenerator);
			base.DoInit();
		}

        public TOraUpdateSQLEditorForm(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.h))] TCRDesignUtilsAlias.h CRDesignUtilsClass)
			: base(Owner, CRDesignUtilsClass)
		{
		}

		[Borland.Delphi.TIdentifier("CreateNew")]
		public TOraUpdateSQLEditorForm(Component AOwner, [DefaultParameterValue((int)0)] int Dummy, [In, DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.bsNone)] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
			: base(AOwner, Dummy, CreateNew)
		{
		}


		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __TOraUpdateSQLEditorFormClass : TDAUpdateSQLEditorForm.__n6c14c6888b6313789db104e4
		{
			public __TOraUpdateSQLEditorFormClass() 
			{
				FInstanceTypeHandle = typeof(TOraUpdateSQLEditorForm).TypeHandle;
				FClassParent = TDAUpdateSQLEditorForm.__n6c14c6888b6313789db104e4.__nb235c1e93c71e7796b98d39c;
			}

			/// <summary>
			/// Makes the single TypeInstance and runs the form's static constructor.
			/// </summary>
			static __TOraUpdateSQLEditorFormClass()
			{
				TypeInstance = new TOraUpdateSQLEditorForm.__TOraUpdateSQLEditorFormClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraUpdateSQLEditorForm).TypeHandle);
			}

			/// <summary>
			/// Factory overloads forward to the matching form constructors.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.h))] TCRDesignUtilsAlias.h CRDesignUtilsClass)
			{
				object Result = new TOraUpdateSQLEditorForm(Owner, CRDesignUtilsClass);
				return Result;
			}


			public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue((int)0)] int Dummy, [In, DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.bsNone)] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
			{
				object Result = new TOraUpdateSQLEditorForm(AOwner, Dummy, CreateNew);
				return Result;
			}
		}
#pragma warning restore 1591
	}
}
