using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The DALoader unit's pieces that no file declares, written from their callers.

	/// <summary>The loader's fields (its methods stand in JallaRel.Dac.DALoader.cs and DALoader.cs).</summary>
	public partial class TDALoader
	{
		public partial class LoaderMetaclass
		{
			public static LoaderMetaclass SharedMetaclass;
			public virtual object __n44d8890f883820620ec58307(Component Owner) => CreateInstance(Owner);
		}
		protected internal TDAColumns FColumns;
		protected internal TCustomDAConnection FConnection;
		protected internal string FTableName = "";
		/// <summary>The last row the OnGetColumnData handler gave (-1: none yet).</summary>
		protected internal int FLastRow = -1;
		protected internal bool FDesignCreate, FSkipReadOnlyFieldDescs, Disposed_;
		protected internal TGetColumnDataEvent FOnGetColumnData;
		protected internal TDAPutDataEvent FOnPutData;
		protected internal TLoaderProgressEvent FOnLoaderProgress;
		/// <summary>The Delphi destructor the families override; Dispose runs it first.</summary>
		public virtual void Destroy() { }
	}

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
			public virtual TDAColumn Create(TCollection Collection) => (TDAColumn)__n44d8890f883820620ec58307(Collection);
			public virtual object __n44d8890f883820620ec58307(TCollection Collection) => Activator.CreateInstance(InstanceType(), Collection);
		}
	}
	/// <summary>The loader's columns.</summary>
	public class TDAColumns : TOwnedCollection
	{
		public TDAColumns(TPersistent AOwner, TCollectionItem.__n60825413b35711fca7359582 ItemClass) : base(AOwner, (TClass)ItemClass) { }
		public TDAColumns(TDALoader AOwner, TDAColumn.ColumnClassKind ItemClass) : base(AOwner, (TClass)ItemClass) { }
		public new TDAColumn this[int Index] { get => (TDAColumn)get_Items(Index); set => set_Items(Index, value); }
	}

}
