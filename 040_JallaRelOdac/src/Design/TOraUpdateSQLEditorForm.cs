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
    /// <summary>
    /// Update-SQL editor that uses the shared SQL editing tab together with an Oracle-specific
    /// generator tab.
    /// </summary>
    [Borland.Delphi.TUnitName("JallaRel.Odac.Design.OraUpdateSQLEditor")]
    public class TOraUpdateSQLEditorForm : TDAUpdateSQLEditorForm
    {
		/// <summary>
		/// The tabs are added before base.DoInit, which then works with these frames.
		/// </summary>
		protected internal override void DoInit()
		{
			FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__TDAUpdateSQLFrameClass.TypeInstance, shEditSQL);
			FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TOraSQLGeneratorFrame.__TOraSQLGeneratorFrameClass.TypeInstance, shGenerator);
			base.DoInit();
		}

        public TOraUpdateSQLEditorForm(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__TCRDesignUtilsClassAlias))] TCRDesignUtilsAlias.__TCRDesignUtilsClassAlias CRDesignUtilsClass)
			: base(Owner, CRDesignUtilsClass)
		{
		}

		[Borland.Delphi.TIdentifier("CreateNew")]
		public TOraUpdateSQLEditorForm(Component AOwner, [DefaultParameterValue((int)0)] int Dummy, [In, DefaultParameterValue(TCustomForm.__BorderStyleDefault.bsNone)] TCustomForm.__BorderStyleDefault CreateNew)
			: base(AOwner, Dummy, CreateNew)
		{
		}


		/// <summary>
		/// Class reference that creates this editor through either constructor.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class __TOraUpdateSQLEditorFormClass : TDAUpdateSQLEditorForm.__TDAUpdateSQLEditorFormClass
		{
			public __TOraUpdateSQLEditorFormClass() 
			{
				FInstanceTypeHandle = typeof(TOraUpdateSQLEditorForm).TypeHandle;
				FClassParent = TDAUpdateSQLEditorForm.__TDAUpdateSQLEditorFormClass.TypeInstance;
			}

			static __TOraUpdateSQLEditorFormClass()
			{
				TypeInstance = new TOraUpdateSQLEditorForm.__TOraUpdateSQLEditorFormClass();
				// Forces the form's static constructor to run once the class reference exists.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraUpdateSQLEditorForm).TypeHandle);
			}

			public override object Create(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.__TCRDesignUtilsClassAlias))] TCRDesignUtilsAlias.__TCRDesignUtilsClassAlias CRDesignUtilsClass)
			{
				object Result = new TOraUpdateSQLEditorForm(Owner, CRDesignUtilsClass);
				return Result;
			}


			public override object Create(Component AOwner, [DefaultParameterValue((int)0)] int Dummy, [In, DefaultParameterValue(TCustomForm.__BorderStyleDefault.bsNone)] TCustomForm.__BorderStyleDefault CreateNew)
			{
				object Result = new TOraUpdateSQLEditorForm(AOwner, Dummy, CreateNew);
				return Result;
			}
		}
#pragma warning restore 1591
	}
}
