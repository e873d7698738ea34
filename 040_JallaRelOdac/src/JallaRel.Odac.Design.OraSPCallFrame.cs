/*
 * Extends the shared stored-procedure call frame with the overload number of an Oracle stored
 * procedure and an option to list all procedures. In assign-name mode, DoActivate loads the
 * component's Overload into edOverload, and edOverloadChange writes edits back to it. In
 * create-call mode, the generate button first sets the procedure name on the editor's local
 * dataset. The second overload edit only copies its text into the first.
 */
using global::System;
using global::Borland.Delphi;
using global::JallaRel.Odac;
using global::Borland.Vcl;
using global::Borland.Delphi.Units;
using global::Borland.Vcl.Units;
using global::JallaRel.Dac;
using global::JallaRel.Dac.Design;
namespace JallaRel.Odac{
	namespace Design
	{
			[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OraSPCallFrame")]
			public partial class TOraSPCallFrame : JallaRel.Dac.Design.TDASPCallFrame {/* JallaRel.Odac.Design.OraSPCallFrame.TOraSPCallFrame */
				
				public Borland.Vcl.TEdit edOverload;
				public Borland.Vcl.TLabel lblOverload;
				public Borland.Vcl.TCheckBox cbAllProcs;
				public Borland.Vcl.TLabel lblOverload2;
				public Borland.Vcl.TEdit edOverload2;
				public Borland.Vcl.TSpeedButton btCreateSQL;
				public Borland.Vcl.TUpDown udOverload;
				public Borland.Vcl.TUpDown udOverload2;
				public void btGenerateClick(object Sender) {
					// The stored-procedure name is set on the editor's local dataset before the
					// base generation, so the generated call uses that name.
					if (base.Mode == TDASPCallFrameMode.smCreateSPCall) {
						((JallaRel.Dac.Design.TCREditorForm) base.Editor).DADesignUtilsClass.SetStoredProcName(((object) ((JallaRel.Dac.Design.TCREditorForm) (base.Editor)).LocalComponent) as JallaRel.Dac.TCustomDADataSet, base.GetSPName());
					}
					base.btGenerateClick(Sender);
				}
				public void edOverloadChange(object Sender) {
					if (base.Mode == TDASPCallFrameMode.smAssignSPName) {
						int Overload = 0;
						// A blank edit counts as overload 0, and text that is not a number makes
						// StrToInt throw. The component is written and the frame marked modified
						// only when the value actually differs, so reloading the same value in
						// DoActivate leaves Modified unchanged.
						if (Borland.Vcl.Units.SysUtils.Trim(edOverload.Text) != "") {
							Overload = Borland.Vcl.Units.SysUtils.StrToInt(edOverload.Text);
						}
						else {
							Overload = 0;
						}
						if (((TCREditorForm) (base.Editor)).Component != null && Overload != ((JallaRel.Odac.TOraStoredProc) (object) (((JallaRel.Dac.Design.TCREditorForm) (base.Editor)).Component)).Overload) {
							((JallaRel.Odac.TOraStoredProc) (object) (((JallaRel.Dac.Design.TCREditorForm) (base.Editor)).Component)).Overload = Overload;
							base.Modified = true;
						}
					}
				}
				public void cbAllProcsClick(object Sender) {
					// Clearing FListGot marks the procedure list as not yet fetched, so a change
					// of the all-procedures option is used the next time the list is needed.
					base.FListGot = false;
				}
				public void edOverload2Change(object Sender) {
					// The text is copied into edOverload, so the same overload rules apply to both
					// edits.
					edOverload.Text = edOverload2.Text;
				}
				public void btCreateSQLClick(object Sender) {
					base.CreateProcedureCall();
				}
				protected internal override void DoActivate() {
					base.DoActivate();
					if (base.FMode == TDASPCallFrameMode.smAssignSPName) {
						edOverload.Text = Borland.Vcl.Units.SysUtils.IntToStr(((JallaRel.Odac.TOraStoredProc) (object) (((JallaRel.Dac.Design.TCREditorForm) (base.Editor)).Component)).Overload);
					}
				}
				protected internal override bool ShowAllProc() {
					bool Result = cbAllProcs.Checked;
					return Result;
				}
				static TOraSPCallFrame(){
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraSPCallFrame).TypeHandle);
				}
				public TOraSPCallFrame(System.ComponentModel.Component AOwner) : base(AOwner) {
				}
			} /* TOraSPCallFrame */
	} // namespace Design
} // namespace JallaRel.Odac
