/*
 * Declares two static lookup tables for a transaction editor: transaction parameter names as text
 * and isolation levels as enum values.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Classes;
using Borland.Vcl.Controls;
using Borland.Vcl.Db;
using Borland.Vcl.Design;
using Borland.Vcl.Forms;
using Borland.Vcl.Registry;
using Borland.Vcl.Types;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Design.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac.Design.Units
{
	public sealed class IBCTransactionEditor
	{
		#region Interface

		#region Constants declarations

		#region TIBCTransactionEditor

		/// <summary>
		/// Eight names in fixed order; "read" appears both fifth and eighth, so the entries are not
		/// unique.
		/// </summary>
		internal static string[] ParamConstNames = { "concurrency", "nowait", "read_committed", "rec_version", "read", "write", "consistency", "read" };
		/// <summary>
		/// Five values made by casting integers to ISOLATION_LEVELS; the length differs from
		/// ParamConstNames, so the two arrays do not pair up one to one.
		/// </summary>
		internal static ISOLATION_LEVELS[] ILConsts = { (ISOLATION_LEVELS) 3, (ISOLATION_LEVELS) 14, (ISOLATION_LEVELS) 30, (ISOLATION_LEVELS) 96, (ISOLATION_LEVELS) 192 };

		#endregion

		#endregion
		#endregion
	}
}
