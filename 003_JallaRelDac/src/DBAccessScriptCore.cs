using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The TCustomDASQL, DASQLMonitor, DAScript and DADump classes' pieces written from their callers: built with those units.

	public class TCustomDASQLClass : __na21253d601aa31a4612b438b { public static TCustomDASQLClass Instance = new TCustomDASQLClass(); public TCustomDASQLClass() : base(typeof(TCustomDASQL)) { } }

	public partial class TCustomDASQLMonitor { public class MonitorClass : Meta { } }
	/// <summary>The statements a script was split into (DAScript).</summary>
	[TUnitName("JallaRel.Dac.DAScript")]
	public partial class TDAStatements : TCollection
	{
		public TDAStatements(TClass ItemClass) : base(ItemClass) { }
		public new TDAStatement this[int Index] { get => (TDAStatement)get_Items(Index); set => set_Items(Index, value); }
	}

	/// <summary>What a dump writes: which objects and how (DADump).</summary>
	[TUnitName("JallaRel.Dac.DADump")]
	public partial class TDADumpOptions : TPersistent
	{
		protected internal TDADump FOwner;
		public TDADumpOptions(TDADump Owner) { FOwner = Owner; }
	}

}
