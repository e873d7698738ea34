using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// Constructors of classes whose bodies stand in files not built yet (TDADataSetUpdater.cs,
	// JallaRel.Dac.DBAccess.cs, JallaRel.Dac.DBAccess.3.cs, DBAccess.2.cs, TDAParam.cs, Borland.Data.Dac.Partials83.cs):
	// the class shells of CRConnectionPool.pas.cs create through them. Each goes when its body file joins.
	public partial class TDADataSetUpdater { public TDADataSetUpdater(TDataSetService AOwner) : base(AOwner) { } }
	public partial class TDASQLGenerator { public TDASQLGenerator(TDADataSetService AOwner) { } }
	public partial class TCustomDAConnection { public TCustomDAConnection(Component Owner) : base(Owner) { } }
	public partial class TMacros { public TMacros(MarshalByRefObject Owner) : base(typeof(TMacro)) { } }
	public partial class TMacro { public TMacro(TCollection Collection) : base(Collection) { } }
	public partial class TDAParam
	{
		public TDAParam(TCollection Collection) : base(Collection) { }
		public TDAParam(TParams AParams, TParamType AParamType) : base(AParams, AParamType) { }
	}
	public partial class TDAParamInfo { public TDAParamInfo(TCollection Collection) : base(Collection) { } }
	public partial class TDADataSetService { public TDADataSetService(TMemDataSet AOwner) : base(AOwner) { } }
}
