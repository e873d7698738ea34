/*
 * Moves the SQL editor form back to its SQL text after an Oracle error. The static constructor
 * makes the class initializers of each unit this one relies on run, in the listed order, before it
 * calls init, which has an empty body here. DoError takes the editor form as Sender and changes
 * only which frame and control are active on it. It switches the form to its SQL frame, then gives
 * keyboard focus to the editing control, preferring an editor frame supplied through DBTools over
 * the frame's own memo.
 */
namespace JallaRel.Odac.Design.Units {
	using Borland.Delphi;
	using Borland.Delphi.Units;
	using Borland.Vcl.Units;
	using JallaRel.Odac.Design.Writers;
	using JallaRel.Odac.Units;
	using JallaRel.Dac.Design;
	using JallaRel.Dac.Design.Units;
	using JallaRel.Dac.Design.Writers;
	using JallaRel.Dac.Units;
	using System = global::System;
	
	
	public sealed class OraSQLEditor {
		
		/// <summary>
		/// The dependent units' class constructors are run explicitly so their static state is
		/// ready before init, rather than on first use. The runtime runs each class constructor at
		/// most once, so asking for one that has already run does nothing.
		/// </summary>
		static OraSQLEditor() {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSQLEditor).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Messages).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Graphics).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Controls).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Dialogs).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.StdCtrls).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ExtCtrls).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ComCtrls).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Buttons).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DBCtrls).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DBToolsClient).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DASQLEditor).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DASQLFrame).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DAParamsFrame).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DAMacrosFrame).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DASPCallFrame).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSPCallFrame).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraError).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraParamsFrame).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.CREditor).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.CRDesignUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraDesign).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraToolsClient).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.CRTabEditor).TypeHandle);
			init();
		}
		
		public static void DoError(JallaRel.Dac.Design.TDASQLEditorForm Sender, EOraError E) {
			// The SQL frame is activated before focus changes, so the control chosen below belongs
			// to the frame now shown.
			Sender.ActivateFrame(Sender.SQLFrame);
			// When DBTools has an editor frame attached to meSQL, that frame gets focus instead of
			// the memo. It is cast to TWinControl because ActiveControl holds a windowed control.
			if (JallaRel.Dac.Design.Units.DBToolsClient.DBTools.HasDACSqlEditorFrame(Sender.SQLFrame.meSQL)) {
				Sender.ActiveControl = ((Borland.Vcl.TWinControl)(JallaRel.Dac.Design.Units.DBToolsClient.DBTools.GetDACSqlEditorFrame(Sender.SQLFrame.meSQL)));
			}
			else {
				// With no DBTools frame attached, focus goes straight to the SQL memo.
				Sender.ActiveControl = Sender.SQLFrame.meSQL;
			}
		}
		
		/// <summary>
		/// Called last by the static constructor; this unit has no further setup to do.
		/// </summary>
		public static void init() {
		}
	}
}
