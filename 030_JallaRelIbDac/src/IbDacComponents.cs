using System.ComponentModel;

namespace JallaRel.IbDac
{
	// What the classes lack: the published components' constructors (their class references create them with an owner;
	// everything else they have from the custom classes they derive from), the record set's wide-string buffer types.
	public partial class TIBCQuery { public TIBCQuery(Component Owner) : base(Owner) { } }
	public partial class TIBCTable { public TIBCTable(Component Owner) : base(Owner) { } }
	public partial class TIBCStoredProc { public TIBCStoredProc(Component Owner) : base(Owner) { } }
	public partial class TIBCDataSource { public TIBCDataSource(Component Owner) : base(Owner) { } }
	public partial class TIBCScript { public TIBCScript(Component Owner) : base(Owner) { } }

	public partial class TGDSRecordSet
	{
		/// <summary>The wide-string buffer FieldPtrToOle converts into, and the length it fills.</summary>
		internal struct e { public byte[] wsBuff; }
		internal struct t { public int wsLen; }
	}
}
