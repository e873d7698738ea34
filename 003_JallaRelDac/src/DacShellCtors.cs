using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// Temporary: the constructor of TDADataSetUpdater, whose body stands in TDADataSetUpdater.cs (not built yet);
	// the class shell of CRConnectionPool.pas.cs creates through it. It goes when that file joins.
	public partial class TDADataSetUpdater { public TDADataSetUpdater(TDataSetService AOwner) : base(AOwner) { } }
}
