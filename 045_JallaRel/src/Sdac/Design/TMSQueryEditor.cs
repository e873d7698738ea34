/*
 * Design-time editor for MS dataset components that builds the component's context-menu verbs and
 * carries them out. InitVerbs adds the fields, query and data editor verbs. It then adds external
 * server tool verbs only when a connection exists, its provider is not prCompact and the tool is
 * installed, and keeps the indexes AddVerb returns for them. ExecuteVerb matches the chosen index
 * against those stored indexes to launch the tool for the dataset, and hands any other index to
 * the base editor, so InitVerbs must run first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;
using Borland.Vcl.Design;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Design;
using JallaRel.SDac.Design;

namespace JallaRel.Sdac.Design {
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSQueryEditor : TMSDataSetEditor {
		/// <summary>
		/// Index of the Query Analyzer verb, or -1 when that verb was not added.
		/// </summary>
		protected internal int FQueryAnalyserIndex;
		protected internal int FManagementStudioIndex;
		
		protected internal override void InitVerbs() {
			this.AddVerb("Fields &Editor...", new JallaRel.Dac.Design.TVerbMethod(base.ShowFieldsEditor));
			base.AddVerb("MSQuery E&ditor...", JallaRel.SDac.Design.TMSQueryEditorForm.@MetaTMSQueryEditorForm.@Instance, TMSDesignUtilsAlias.@MetaTMSDesignUtilsAlias.@Instance);
			this.AddVerb("Data Editor...", new JallaRel.Dac.Design.TVerbMethod(base.ShowDataEditor));
			TCustomMSConnection _connection = ((TCustomMSDataSet)(base.Component)).Connection;
			JallaRel.Dac.Design.TVerbMethod del = null;
			// Reset on each call so indexes from an earlier build never match a verb that is now
			// absent.
			FQueryAnalyserIndex = -1;
			FManagementStudioIndex = -1;
			if (((_connection != null) && (_connection.@Options.@Provider != TOLEDBProvider.prCompact))) {
				if (JallaRel.Sdac.Design.Units.MSDesign.IsServerToolInstalled(TServerTool.stQueryAnalyser)) {
					FQueryAnalyserIndex = this.AddVerb("Query Analyzer...", del);
				}
				if (JallaRel.Sdac.Design.Units.MSDesign.IsServerToolInstalled(TServerTool.stManagementStudio)) {
					FManagementStudioIndex = this.AddVerb("Management Studio...", del);
				}
			}
			base.InitVerbs();
		}
		
		public override void ExecuteVerb(int Index) {
			// The -1 check stops an index of -1 from being treated as a tool verb when the tool
			// was not added.
			if (((Index == FQueryAnalyserIndex) 
						&& (FQueryAnalyserIndex != -1))) {
				JallaRel.Sdac.Design.Units.MSDesign.RunServerToolDataSet(TServerTool.stQueryAnalyser, ((TCustomMSDataSet)(base.Component)));
			}
			else {
				if (((Index == FManagementStudioIndex) 
							&& (FManagementStudioIndex != -1))) {
					JallaRel.Sdac.Design.Units.MSDesign.RunServerToolDataSet(TServerTool.stManagementStudio, ((TCustomMSDataSet)(base.Component)));
				}
				else {
					base.ExecuteVerb(Index);
				}
			}
		}
		
		static TMSQueryEditor() {
			// Runs the MSDesign class constructor before this editor is used, since its verbs call
			// MSDesign methods.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
		}
		
		public TMSQueryEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : 
				base(AComponent, ADesigner) {
		}
	}
}
