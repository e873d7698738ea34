/*
 * Provides a tabbed design-time editor for SQL Server stored procedures, built like the query
 * editor with six tabs. The SQL tab is built from the stored-procedure call frame class, not the
 * plain SQL frame. After the base initialisation, the two external tool buttons are shown only
 * when their tool is installed and any connection is a TMSConnection not using prCompact. The
 * click handlers pass the edited dataset to the chosen tool.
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
	using JallaRel.SDac.Design.Units;

	public partial class TMSStoredProcEditorForm : JallaRel.Dac.Design.TDAStoredProcEditorForm
	{
		/// <summary>
		/// LocalComponent must be a TCustomMSDataSet; any other type throws InvalidCastException
		/// before the tool is started.
		/// </summary>
		public void  btnQuertAnalyzerClick(System.Object Sender)
		{
			JallaRel.Sdac.Design.Units.MSDesign.RunServerToolDataSet(JallaRel.Sdac.Design.TServerTool.stQueryAnalyser, (JallaRel.Sdac.TCustomMSDataSet) LocalComponent);
		}
		
		public void  btManagementStudioClick(System.Object Sender)
		{
			JallaRel.Sdac.Design.Units.MSDesign.RunServerToolDataSet(JallaRel.Sdac.Design.TServerTool.stManagementStudio, (JallaRel.Sdac.TCustomMSDataSet) LocalComponent);
		}
		
		protected internal override void  DoInit()
		{
			// The SQL tab uses TMSSPCallFrame, the same class as the stored-procedure call tab.
			// The cast to TDASQLFrame therefore depends on that frame class deriving from
			// TDASQLFrame.
			FSQLFrame = ((JallaRel.Dac.Design.TDASQLFrame) AddTab(JallaRel.SDac.Design.TMSSPCallFrame.k.bo, shSQL));
			// Parameters use the SQL Server specific frame. Macros, update SQL and the generator
			// use the shared base frames.
			FParamsFrame = ((JallaRel.Dac.Design.TDAParamsFrame) AddTab(TMSParamsFrame.j.bn, shParameters));
			FMacrosFrame = ((JallaRel.Dac.Design.TDAMacrosFrame) AddTab(JallaRel.Dac.Design.TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros));
			FSPCallFrame = ((JallaRel.Dac.Design.TDASPCallFrame) AddTab(JallaRel.SDac.Design.TMSSPCallFrame.k.bo, shGeneratorSPC));
			FUpdateSQLFrame = ((JallaRel.Dac.Design.TDAUpdateSQLFrame) AddTab(JallaRel.Dac.Design.TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL));
			FSQLGeneratorFrame = ((JallaRel.Dac.Design.TDASQLGeneratorFrame) AddTab(JallaRel.Dac.Design.TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator));
			
			base.DoInit();
			
			// For example, if the tool is installed and StoredProc.Connection is null, the button
			// stays visible. A TMSConnection with provider prCompact hides it, and any other
			// connection type hides it because the is test fails first.
			btnQuertAnalyzer.Visible = JallaRel.Sdac.Design.Units.MSDesign.IsServerToolInstalled(JallaRel.Sdac.Design.TServerTool.stQueryAnalyser);
			if (btnQuertAnalyzer.Visible && StoredProc.Connection != null)
				btnQuertAnalyzer.Visible = (StoredProc.Connection is JallaRel.Sdac.TMSConnection) && ((JallaRel.Sdac.TMSConnection) (StoredProc.Connection as JallaRel.Sdac.TMSConnection)).Options.Provider != JallaRel.Sdac.TOLEDBProvider.prCompact;
			
			// Same rule as the analyzer button, applied independently, so either button can show
			// without the other. No minimum width change is made here.
			btManagementStudio.Visible = JallaRel.Sdac.Design.Units.MSDesign.IsServerToolInstalled(JallaRel.Sdac.Design.TServerTool.stManagementStudio);
			if (btManagementStudio.Visible && StoredProc.Connection != null)
				btManagementStudio.Visible = (StoredProc.Connection is JallaRel.Sdac.TMSConnection) && ((JallaRel.Sdac.TMSConnection) (StoredProc.Connection as JallaRel.Sdac.TMSConnection)).Options.Provider != JallaRel.Sdac.TOLEDBProvider.prCompact;
		}
		
		/// <summary>
		/// Re-declared with new and hidden from the property browser; reads and writes go straight
		/// to base.StoredProc.
		/// </summary>
		[Browsable(false)]
		public new JallaRel.Dac.TCustomDADataSet StoredProc
		{
			get
			{
				return base.StoredProc;
			}
			
			set
			{
				base.StoredProc = value;
			}
		}
		
		public TMSStoredProcEditorForm(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass):base(Owner, DADesignUtilsClass)
		{
		}
		
		[TIdentifier("CreateNew")]
		public TMSStoredProcEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode):base(AOwner, Dummy, CreateMode)
		{
		}
		
		/// <summary>
		/// Forces the class constructor of MSStoredProcEditor to run before this form type is used.
		/// </summary>
		static TMSStoredProcEditorForm()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.Units.MSStoredProcEditor).TypeHandle);
		}
		
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class ClassInfo: JallaRel.Dac.Design.TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da
		{
			/// <summary>
			/// Records this form's type handle and links to the base stored-procedure editor's
			/// class info as its parent.
			/// </summary>
			public ClassInfo()
			{
				FInstanceTypeHandle = typeof(JallaRel.SDac.Design.TMSStoredProcEditorForm).TypeHandle;
				FClassParent = JallaRel.Dac.Design.TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da.__nb235c1e93c71e7796b98d39c;
			}
			
			
			/// <summary>
			/// Factory hook that builds the form through the constructor taking the design-utils
			/// class.
			/// </summary>
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
			{
				return new TMSStoredProcEditorForm(Owner, DADesignUtilsClass);
			}

			public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				return new TMSStoredProcEditorForm(AOwner, Dummy, CreateMode);
			}

			static ClassInfo()
			{
				// Publishes the shared Instance first, then forces the form's own class
				// constructor, so that the form's static setup has also run.
				JallaRel.SDac.Design.TMSStoredProcEditorForm.ClassInfo.Instance = new JallaRel.SDac.Design.TMSStoredProcEditorForm.ClassInfo();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.TMSStoredProcEditorForm).TypeHandle);
			}
		}
	}
}
