namespace JallaRel.IbDac
{
	// The static instances the class references' static constructors set (Meta.ep, _Class.fContainer, Meta<Class>.Instance ...):
	// the shells assign them, none declares them.
	public partial class TIBCConnectionOptions { public partial class Meta { public static new Meta et; } }
	public partial class TIBCTransactions { public partial class Meta { public static new Meta eu; } }
	public partial class TIBCSQL { public partial class Meta { public static new Meta ev; } }
	public partial class TIBCParams { public partial class Meta { public static new Meta ew; } }
	public partial class TIBCParam { public partial class Meta { public static new Meta ex; } }
	public partial class TIBCBlob { public partial class Meta { public static new Meta ey; } }
	public partial class TIBCArrayUtils { public partial class Meta { public static new Meta ez; } }
	public partial class TIBCDataSetOptions { public partial class Meta { public static new Meta fc; } }
	public partial class TCustomIBCDataSet { public partial class Meta { public static new Meta ep; } }
	public partial class TConnectionList { public partial class Meta { public static new Meta fd; } }
	public partial class TIBCConnections { public partial class Meta { public static new Meta er; } }
	public partial class TIBCConnection { public partial class Meta { public static new Meta es; } }
	public partial class TIBCArray { public partial class Meta { public static new Meta en; } }
	public partial class TDescAccessor { public partial class Meta { public static new Meta eo; } }
	public partial class TGDSRecordSet { public partial class Meta { public static new Meta eh; } }
	public partial class TIBCTableInfo { public partial class Meta { public static new Meta ei; } }
	public partial class TSQLDA { public partial class Meta { public static new Meta ej; } }
	public partial class TGDSConnection { public partial class Meta { public static new Meta ee; } }
	public partial class TSQLVARAccessor { public partial class Meta { public static new Meta ek; } }
	public partial class TGDSCommand { public partial class Meta { public static new Meta el; } }
	public partial class TIBCParamDesc { public partial class Meta { public static new Meta em; } }
	public partial class TGDSTransaction { public partial class Meta { public static new Meta ef; } }
	public partial class TGDSConnections { public partial class Meta { public static new Meta eg; } }
	public partial class TIBCConnectionPoolManager { public partial class Meta { public static new Meta ec; } }
	public partial class TIBCLocalConnectionPool { public partial class Meta { public static new Meta ed; } }
	public partial class TCustomIBCQuery { public partial class _Class { public static new _Class fContainer; } }
	public partial class TCustomIBCTable { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCDataSource { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCQuery { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCSQLGenerator { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCStoredProc { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCTable { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCUpdateSQL { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCArrayType { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCArrayUtils { public partial class MetaTIBCArrayUtils { public static new MetaTIBCArrayUtils Instance; } }
	public partial class TIBCArray { public partial class MetaTIBCArray { public static new MetaTIBCArray Instance; } }
	public partial class TDescAccessor { public partial class MetaTDescAccessor { public static new MetaTDescAccessor Instance; } }
	public partial class TGDSConnections { public partial class MetaTGDSConnections { public static new MetaTGDSConnections Instance; } }
	public partial class TIBCBlob { public partial class MetaTIBCBlob { public static new MetaTIBCBlob Instance; } }
	public partial class TSQLDA { public partial class MetaTSQLDA { public static new MetaTSQLDA Instance; } }
	public partial class TSQLVARAccessor { public partial class MetaTSQLVARAccessor { public static new MetaTSQLVARAccessor Instance; } }
	public partial class TGDSTransaction { public partial class MetaTGDSTransaction { public static new MetaTGDSTransaction Instance; } }
	public partial class TIBCFieldDesc { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCConnectionParameters { public partial class MetaTIBCConnectionParameters { public static new MetaTIBCConnectionParameters Instance; } }
	public partial class TIBCConnectionPoolManager { public partial class MetaTIBCConnectionPoolManager { public static new MetaTIBCConnectionPoolManager Instance; } }
	public partial class TIBCTransactions { public partial class MetaTIBCTransactions { public static new MetaTIBCTransactions Instance; } }
	public partial class TConnectionList { public partial class MetaTConnectionList { public static new MetaTConnectionList Instance; } }
	public partial class TIBCConnections { public partial class MetaTIBCConnections { public static new MetaTIBCConnections Instance; } }
	public partial class TIBCConnectDialog { public partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCTransaction { public partial class MetaTIBCTransaction { public static new MetaTIBCTransaction Instance; } }
	public partial class TIBCSQL { public partial class MetaTIBCSQL { public static new MetaTIBCSQL Instance; } }
	public partial class TCustomIBCDataSet { public partial class MetaTCustomIBCDataSet { public static new MetaTCustomIBCDataSet Instance; } }
	public partial class TIBCScript { public new partial class _Class { public static _Class fContainer; } }
	public partial class TGDSDatabaseInfo { public new partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCArrayField { public new partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCDbKeyField { public new partial class _Class { public static new _Class fContainer; } }
	public partial class TIBCEventGroup { public new partial class _Class { public static new _Class fContainer; } }

	// The class references under the names the design package's registration spells (@_X_TypeId).
	public partial class TIBCConnectionOptions { public static Borland.Delphi.TClass @_TIBCConnectionOptions_TypeId => typeof(TIBCConnectionOptions); }
	public partial class TIBCConnection { public static Borland.Delphi.TClass @_TIBCConnection_TypeId => typeof(TIBCConnection); }
	public partial class TIBCTransaction { public static Borland.Delphi.TClass @_TIBCTransaction_TypeId => typeof(TIBCTransaction); }
	public partial class TIBCQuery { public static Borland.Delphi.TClass @_TIBCQuery_TypeId => typeof(TIBCQuery); }
	public partial class TIBCSQL { public static Borland.Delphi.TClass @_TIBCSQL_TypeId => typeof(TIBCSQL); }
	public partial class TIBCScript { public static Borland.Delphi.TClass @_TIBCScript_TypeId => typeof(TIBCScript); }
	public partial class TIBCStoredProc { public static Borland.Delphi.TClass @_TIBCStoredProc_TypeId => typeof(TIBCStoredProc); }
	public partial class TIBCUpdateSQL { public static Borland.Delphi.TClass @_TIBCUpdateSQL_TypeId => typeof(TIBCUpdateSQL); }
	public partial class TCustomIBCDataSet { public static Borland.Delphi.TClass @_TCustomIBCDataSet_TypeId => typeof(TCustomIBCDataSet); }
	public partial class TIBCAlerter { public static Borland.Delphi.TClass @_TIBCAlerter_TypeId => typeof(TIBCAlerter); }
	public partial class TIBCTable { public static Borland.Delphi.TClass @_TIBCTable_TypeId => typeof(TIBCTable); }
	public partial class TIBCDataSource { public static Borland.Delphi.TClass @_TIBCDataSource_TypeId => typeof(TIBCDataSource); }
}
