/*
 * Handles an SQL error in the SQL editor form by switching the form to its SQL frame and focusing
 * the SQL memo, so the statement can be corrected.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.ComCtrls;
using Borland.Vcl.Controls;
using Borland.Vcl.Db;
using Borland.Vcl.DBCtrls;
using Borland.Vcl.Design;
using Borland.Vcl.Forms;
using Borland.Vcl.Types;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Design.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac.Design.Units
{
	public sealed class IBCSQLEditor
	{
		#region Interface

		#region IBCSQLEditor

		public static void DoError(TDASQLEditorForm Sender, EIBCError E)
		{
			// The frame is activated first so its memo is showing before focus moves to it.
			Sender.ActivateFrame(Sender.SQLFrame);
			Sender.ActiveControl = Sender.SQLFrame.meSQL;
		}

		#endregion
		#endregion
	}
}
