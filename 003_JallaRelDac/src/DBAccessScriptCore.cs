using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The TCustomDASQL, DASQLMonitor and DAScript classes' pieces written from their callers: built with those units.

	public class TCustomDASQLClass : TCustomDASQL.cz { public static TCustomDASQLClass Instance = new TCustomDASQLClass(); }

	public partial class TCustomDASQLMonitor { public class MonitorClass : Meta { } }
	/// <summary>The statements a script was split into (DAScript).</summary>
	[TUnitName("JallaRel.Dac.DAScript")]
	public partial class TDAStatements : TCollection
	{
		public TDAStatements(TClass ItemClass) : base(ItemClass) { }
		public new TDAStatement this[int Index] { get => (TDAStatement)get_Items(Index); set => set_Items(Index, value); }
	}


}
