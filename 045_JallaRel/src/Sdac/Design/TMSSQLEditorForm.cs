/*
 * Provides a design-time editor for TMSSQL components with four tabs: SQL, parameters, macros and
 * stored-procedure call. After the base initialisation, each external tool button is shown only if
 * its tool is installed and the component's connection, when set, is a TMSConnection not using the
 * prCompact provider. DoError sends OLE DB errors to a dedicated handler in MSSQLEditor and leaves
 * every other exception to the base form. The click handlers pass the edited TMSSQL to the chosen
 * tool.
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

	public partial class TMSSQLEditorForm : TDASQLEditorForm
	{
		public void  btQueryAnalyzerClick(System.Object Sender)
		{
			// LocalComponent must be a TMSSQL; any other type throws InvalidCastException before
			// the tool is started.
			JallaRel.Sdac.Design.Units.MSDesign.RunServerToolMSSQL(JallaRel.Sdac.Design.TServerTool.stQueryAnalyser, (JallaRel.Sdac.TMSSQL) LocalComponent);
		}
		
		public void  btManagementStudioClick(System.Object Sender)
		{
			JallaRel.Sdac.Design.Units.MSDesign.RunServerToolMSSQL(JallaRel.Sdac.Design.TServerTool.stManagementStudio, (JallaRel.Sdac.TMSSQL) LocalComponent);
		}
		
		protected internal override void  DoInit()
		{
			// Unlike the query editor, no update-SQL or generator tabs are added; only these four
			// frames are built before base.DoInit.
			FSQLFrame = ((JallaRel.Dac.Design.TDASQLFrame) AddTab(JallaRel.Dac.Design.TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c, shSQL));
			FParamsFrame = ((JallaRel.Dac.Design.TDAParamsFrame) AddTab(TMSParamsFrame.j.bn, shParameters));
			FMacrosFrame = ((JallaRel.Dac.Design.TDAMacrosFrame) AddTab(JallaRel.Dac.Design.TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros));
			FSPCallFrame = ((JallaRel.Dac.Design.TDASPCallFrame) AddTab(JallaRel.SDac.Design.TMSSPCallFrame.k.bo, shGeneratorSPC));
			
			base.DoInit();
			
			// Both install checks run first and both connection checks follow. A null
			// SQL.Connection leaves a button as the install check set it, while a
			// non-TMSConnection or a prCompact provider hides it.
			btQueryAnalyzer.Visible = JallaRel.Sdac.Design.Units.MSDesign.IsServerToolInstalled(JallaRel.Sdac.Design.TServerTool.stQueryAnalyser);
			btManagementStudio.Visible = JallaRel.Sdac.Design.Units.MSDesign.IsServerToolInstalled(JallaRel.Sdac.Design.TServerTool.stManagementStudio);
			
			if (btQueryAnalyzer.Visible && SQL.Connection != null)
				btQueryAnalyzer.Visible = (SQL.Connection is JallaRel.Sdac.TMSConnection) && ((JallaRel.Sdac.TMSConnection) (SQL.Connection as JallaRel.Sdac.TMSConnection)).Options.Provider != JallaRel.Sdac.TOLEDBProvider.prCompact;
			
			if (btManagementStudio.Visible && SQL.Connection != null)
				btManagementStudio.Visible = (SQL.Connection is JallaRel.Sdac.TMSConnection) && ((JallaRel.Sdac.TMSConnection) (SQL.Connection as JallaRel.Sdac.TMSConnection)).Options.Provider != JallaRel.Sdac.TOLEDBProvider.prCompact;
		}
		
		protected internal override void  DoError(System.Exception E)
		{
			// Only EOLEDBError instances take the MSSQLEditor path, receiving this form and the
			// typed error. Other exceptions, including ones from other providers, fall through to
			// base.DoError.
			if (E is JallaRel.Sdac.EOLEDBError)
				JallaRel.SDac.Design.Units.MSSQLEditor.DoError(this, (JallaRel.Sdac.EOLEDBError) (E as JallaRel.Sdac.EOLEDBError));
			else
				base.DoError(E);
		}
		
		/// <summary>
		/// Re-declared with new and hidden from the property browser; reads and writes go straight
		/// to base.SQL.
		/// </summary>
		[Browsable(false)]
		public new JallaRel.Dac.TCustomDASQL SQL
		{
			get
			{
				return base.SQL;
			}
			
			set
			{
				base.SQL = value;
			}
		}
		
		public TMSSQLEditorForm(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass):base(Owner, DADesignUtilsClass)
		{
		}
		
		[TIdentifier("CreateNew")]
		public TMSSQLEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode):base(AOwner, Dummy, CreateMode)
		{
		}
		
		/// <summary>
		/// Forces the class constructor of MSSQLEditor to run before this form type is used, so the
		/// unit behind DoError is set up.
		/// </summary>
		static TMSSQLEditorForm()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.Units.MSSQLEditor).TypeHandle);
		}
		
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class ClassInfo: TDASQLEditorForm.__n442d365ebfb2ff409c9b6e33
		{
			/// <summary>
			/// Records this form's type handle and links to the base SQL editor's class info as its
			/// parent.
			/// </summary>
			public ClassInfo()
			{
				FInstanceTypeHandle = typeof(JallaRel.SDac.Design.TMSSQLEditorForm).TypeHandle;
				FClassParent = JallaRel.Dac.Design.TDASQLEditorForm.__n442d365ebfb2ff409c9b6e33.__nb235c1e93c71e7796b98d39c;
			}
			
			
			/// <summary>
			/// Factory hook that builds the form through the constructor taking the design-utils
			/// class.
			/// </summary>
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
			{
				return new TMSSQLEditorForm(Owner, DADesignUtilsClass);
			}

			/// <summary>
			/// Factory hook for the CreateNew constructor, forwarding its arguments unchanged.
			/// </summary>
			public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				return new TMSSQLEditorForm(AOwner, Dummy, CreateMode);
			}

			static ClassInfo()
			{
				// Publishes the shared Instance first, then forces the form's own class
				// constructor, so that the form's static setup has also run.
				JallaRel.SDac.Design.TMSSQLEditorForm.ClassInfo.Instance = new JallaRel.SDac.Design.TMSSQLEditorForm.ClassInfo();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.TMSSQLEditorForm).TypeHandle);
			}
		}

	}
}
