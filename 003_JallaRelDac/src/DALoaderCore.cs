using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The DALoader unit's pieces that no file declares, written from their callers.

	// The DALoader unit's events (TGetColumnDataEvent is the one CLDAC.pas.cs declared).
	/// <summary>
	/// The handler supplies Value for the given Column and Row, and sets IsEOF to signal that there
	/// are no more rows.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Dac.DALoader")]
	public delegate void TGetColumnDataEvent(object Sender, JallaRel.Dac.TDAColumn Column, int Row, [Borland.Vcl.Variant()] ref object Value, ref bool IsEOF);
	/// <summary>Called when the loader asks for the rows to load.</summary>
	public delegate void TDAPutDataEvent(TDALoader Sender);

	public partial class TDAColumn
	{
		public class ColumnClassKind : __na21253d601aa31a4612b438b
		{
			public static ColumnClassKind mm = new ColumnClassKind();
			public ColumnClassKind() : base(typeof(TDAColumn)) { }
			public virtual TDAColumn Create(TCollection Collection) => new TDAColumn(Collection);
		}
	}
	/// <summary>The loader's columns.</summary>
	public class TDAColumns : TOwnedCollection
	{
		public TDAColumns(TPersistent AOwner, TCollectionItem.__n60825413b35711fca7359582 ItemClass) : base(AOwner, ItemClass) { }
		public new TDAColumn this[int Index] { get => (TDAColumn)get_Items(Index); set => set_Items(Index, value); }
	}

}
