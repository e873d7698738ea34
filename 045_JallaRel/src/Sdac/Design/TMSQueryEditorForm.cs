/*
 * Provides a tabbed design-time editor for SQL Server datasets. DoInit builds six tabs, using SQL
 * Server specific frames for parameters and stored-procedure calls, then runs the base
 * initialisation. Afterwards it decides whether the two external tool buttons appear. A button
 * shows only when its tool is installed and the dataset's connection, if any, is a TMSConnection
 * whose provider is not prCompact. The click handlers hand the edited dataset to the chosen tool.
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

	public partial class TMSQueryEditorForm : TDAQueryEditorForm
	{
		/// <summary>
		/// LocalComponent must be a TCustomMSDataSet; any other type throws InvalidCastException
		/// before the tool is started.
		/// </summary>
		public void  btQueryAnalyzerClick(System.Object Sender)
		{
			JallaRel.Sdac.Design.Units.MSDesign.RunServerToolDataSet(JallaRel.Sdac.Design.TServerTool.stQueryAnalyser, (JallaRel.Sdac.TCustomMSDataSet) LocalComponent);
		}
		
		public void  btManagementStudioClick(System.Object Sender)
		{
			JallaRel.Sdac.Design.Units.MSDesign.RunServerToolDataSet(JallaRel.Sdac.Design.TServerTool.stManagementStudio, (JallaRel.Sdac.TCustomMSDataSet) LocalComponent);
		}
		
		protected internal override void  DoInit()
		{
			// Tabs are added in this order and each result is cast to its field's frame type. The
			// parameter and stored-procedure call tabs use the TMSParamsFrame and TMSSPCallFrame
			// classes, and the other tabs use the shared base frames.
			FSQLFrame = ((JallaRel.Dac.Design.TDASQLFrame) AddTab(JallaRel.Dac.Design.TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c, shSQL));
			FParamsFrame = ((JallaRel.Dac.Design.TDAParamsFrame) AddTab(TMSParamsFrame.j.bn, shParameters));
			FMacrosFrame = ((JallaRel.Dac.Design.TDAMacrosFrame) AddTab(JallaRel.Dac.Design.TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros));
			FSPCallFrame = ((JallaRel.Dac.Design.TDASPCallFrame) AddTab(JallaRel.SDac.Design.TMSSPCallFrame.k.bo, shGeneratorSPC));
			FUpdateSQLFrame = ((JallaRel.Dac.Design.TDAUpdateSQLFrame) AddTab(JallaRel.Dac.Design.TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL));
			FSQLGeneratorFrame = ((JallaRel.Dac.Design.TDASQLGeneratorFrame) AddTab(JallaRel.Dac.Design.TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator));
			
			base.DoInit();
			
			// For example, if the tool is installed and Query.Connection is null, the button stays
			// visible. A TMSConnection with provider prCompact hides it. A connection of another
			// type also hides it, because the is test fails before any cast is tried.
			btQueryAnalyzer.Visible = JallaRel.Sdac.Design.Units.MSDesign.IsServerToolInstalled(JallaRel.Sdac.Design.TServerTool.stQueryAnalyser);
			if (btQueryAnalyzer.Visible && Query.Connection != null)
				btQueryAnalyzer.Visible = (Query.Connection is JallaRel.Sdac.TMSConnection) && ((JallaRel.Sdac.TMSConnection) (Query.Connection as JallaRel.Sdac.TMSConnection)).Options.Provider != JallaRel.Sdac.TOLEDBProvider.prCompact;
			
			btManagementStudio.Visible = JallaRel.Sdac.Design.Units.MSDesign.IsServerToolInstalled(JallaRel.Sdac.Design.TServerTool.stManagementStudio);
			if (btManagementStudio.Visible && Query.Connection != null)
				btManagementStudio.Visible = (Query.Connection is JallaRel.Sdac.TMSConnection) && ((JallaRel.Sdac.TMSConnection) (Query.Connection as JallaRel.Sdac.TMSConnection)).Options.Provider != JallaRel.Sdac.TOLEDBProvider.prCompact;
			
			// The wider minimum width applies only when both buttons are shown; with one or none
			// the base constraint stays.
			if (btQueryAnalyzer.Visible && btManagementStudio.Visible)
				Constraints.MinWidth = 619;
		}
		
		/// <summary>
		/// Re-declared with new and hidden from the property browser; reads and writes go straight
		/// to base.Query.
		/// </summary>
		[Browsable(false)]
		public new JallaRel.Dac.TCustomDADataSet Query
		{
			get
			{
				return base.Query;
			}
			
			set
			{
				base.Query = value;
			}
		}
		
		public TMSQueryEditorForm(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass):base(Owner, DADesignUtilsClass)
		{
		}
		
		[TIdentifier("CreateNew")]
		public TMSQueryEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode):base(AOwner, Dummy, CreateMode)
		{
		}

		/// <summary>
		/// Forces the class constructor of MSQueryEditor to run before this form type is used.
		/// </summary>
		static TMSQueryEditorForm()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.Units.MSQueryEditor).TypeHandle);
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class ClassInfo: TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f
		{
			/// <summary>
			/// Records this form's type handle and links to the base query editor's class info as
			/// its parent.
			/// </summary>
			public ClassInfo()
			{
				FInstanceTypeHandle = typeof(JallaRel.SDac.Design.TMSQueryEditorForm).TypeHandle;
				FClassParent = JallaRel.Dac.Design.TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f.__nb235c1e93c71e7796b98d39c;
			}
			
			
			/// <summary>
			/// Factory hook that builds the form through the constructor taking the design-utils
			/// class.
			/// </summary>
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
			{
				return new TMSQueryEditorForm(Owner, DADesignUtilsClass);
			}

			public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				return new TMSQueryEditorForm(AOwner, Dummy, CreateMode);
			}

			static ClassInfo()
			{
				// Publishes the shared Instance first, then forces the form's own class
				// constructor, so that the form's static setup has also run.
				JallaRel.SDac.Design.TMSQueryEditorForm.ClassInfo.Instance = new JallaRel.SDac.Design.TMSQueryEditorForm.ClassInfo();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.TMSQueryEditorForm).TypeHandle);
			}
		}
	}
}
