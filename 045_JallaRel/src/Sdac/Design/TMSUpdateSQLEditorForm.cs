/*
 * Provides a design-time editor for update SQL with two tabs: one for editing the statements and
 * one for generating them. Both are built from the shared base frames before the base
 * initialisation runs. Construction goes through the two constructors, either directly or through
 * the nested ClassInfo factory, whose static setup also forces this form's class constructor.
 */
namespace JallaRel.SDac.Design
{
	using System;
	using System.ComponentModel;
	using Borland.Vcl;
	using Borland.Delphi;
	using Borland.Vcl.Units;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using JallaRel.Dac.Design;
	using JallaRel.SDac.Design.Units;

	public partial class TMSUpdateSQLEditorForm : TDAUpdateSQLEditorForm
	{
		protected internal override void  DoInit()
		{
			// Only the edit and generator tabs are added, in this order; their fields must be set
			// before base.DoInit runs.
			FUpdateSQLFrame = ((JallaRel.Dac.Design.TDAUpdateSQLFrame) AddTab(JallaRel.Dac.Design.TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL));
			FSQLGeneratorFrame = ((JallaRel.Dac.Design.TDASQLGeneratorFrame) AddTab(JallaRel.Dac.Design.TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator));
			
			base.DoInit();
		}
		
		public TMSUpdateSQLEditorForm(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass):base(Owner, DADesignUtilsClass)
		{
		}
		
		[TIdentifier("CreateNew")]
		public TMSUpdateSQLEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode):base(AOwner, Dummy, CreateMode)
		{
		}

		/// <summary>
		/// Forces the class constructor of MSUpdateSQLEditor to run before this form type is used.
		/// </summary>
		static TMSUpdateSQLEditorForm()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.Units.MSUpdateSQLEditor).TypeHandle);
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class ClassInfo: TDAUpdateSQLEditorForm.__n6c14c6888b6313789db104e4
		{
			/// <summary>
			/// Records this form's type handle and links to the base update-SQL editor's class info
			/// as its parent.
			/// </summary>
			public ClassInfo()
			{
				FInstanceTypeHandle = typeof(JallaRel.SDac.Design.TMSUpdateSQLEditorForm).TypeHandle;
				FClassParent = JallaRel.Dac.Design.TDAUpdateSQLEditorForm.__n6c14c6888b6313789db104e4.__nb235c1e93c71e7796b98d39c;
			}
			
			
			/// <summary>
			/// Factory hook that builds the form through the constructor taking the design-utils
			/// class.
			/// </summary>
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
			{
				return new TMSUpdateSQLEditorForm(Owner, DADesignUtilsClass);
			}

			/// <summary>
			/// Factory hook for the CreateNew constructor, forwarding its arguments unchanged.
			/// </summary>
			public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				return new TMSUpdateSQLEditorForm(AOwner, Dummy, CreateMode);
			}

			static ClassInfo()
			{
				// Publishes the shared Instance first, then forces the form's own class
				// constructor, so that the form's static setup has also run.
				JallaRel.SDac.Design.TMSUpdateSQLEditorForm.ClassInfo.Instance = new JallaRel.SDac.Design.TMSUpdateSQLEditorForm.ClassInfo();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.TMSUpdateSQLEditorForm).TypeHandle);
			}
		}
	}
}
