using Borland.Vcl;

namespace JallaRel.Dac
{
	// Temporary: types that the unit classes of JallaRel/units.cs name (DALoader's and DAScript's type lists) and whose
	// files are not built yet (TDAStatement.cs, DALoader.cs, DALoaderCore.cs stand on TDAScript and TDALoader, which
	// do not compile yet). Each goes when its file joins.
	public class TDAStatement : TCollectionItem { public TDAStatement(TCollection Collection) : base(Collection) { } }
	public partial class TDAColumn : TCollectionItem { public TDAColumn(TCollection Collection) : base(Collection) { } }
	public delegate void TGetColumnDataEvent(object Sender, TDAColumn Column, int Row, [Variant] ref object Value, ref bool IsEOF);
}
