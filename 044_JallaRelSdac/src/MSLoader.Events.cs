/*
 * Declares the loader callbacks: a per-cell data provider whose handler writes Value and sets
 * IsEOF by reference, and a data-put notification.
 */
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.Sdac {
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSLoader")]
	public delegate void TMSGetColumnDataEvent(object Sender, TMSColumn Column, int Row, [Borland.Vcl.Variant] ref object Value, ref bool IsEOF);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSLoader")]
	public delegate void TMSPutDataEvent(TMSLoader Sender);
}
