using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The class references (metaclasses) of the DAC core under the names the client families (IbDac, MyDAC, ODAC,
	// SDAC) derive theirs from. Each name is a class reference of the same class: it derives from the one 003 already
	// has (Meta<Class> first, where callers name one), so a family's class reference passes wherever 003 takes one.
	// __nb235c1e93c71e7796b98d39c is the class reference's instance, the parent the families chain theirs to.

	public partial class EDAError
	{
		public class __n5e7429a445f403561d096c1b : EDAErrorClass { public static new __n5e7429a445f403561d096c1b __nb235c1e93c71e7796b98d39c = new __n5e7429a445f403561d096c1b(); }
		public class ErrorFactoryBase : EDAErrorClass { public static new ErrorFactoryBase __nb235c1e93c71e7796b98d39c = new ErrorFactoryBase(); }
	}
	public partial class TCRCommand
	{
		public class CommandFactoryBase : CommandInfoProvider { public static new CommandFactoryBase __nb235c1e93c71e7796b98d39c = new CommandFactoryBase(); public virtual object CreateInstance() => base.__n44d8890f883820620ec58307(); public override object __n44d8890f883820620ec58307() => CreateInstance(); }
	}
	public partial class TCRConnection
	{
		public class __nbc6aaa1ce336c8605f8503d2 : MetaClass { public static new __nbc6aaa1ce336c8605f8503d2 __nb235c1e93c71e7796b98d39c = new __nbc6aaa1ce336c8605f8503d2(); }
		public class OLEDBConnectionFactoryBase : MetaClass { public static new OLEDBConnectionFactoryBase __nb235c1e93c71e7796b98d39c = new OLEDBConnectionFactoryBase(); }
	}
	public partial class TCRConnectionParameters
	{
		public class __ne3604efe6709e875c5cba322 : MetaClass { public static new __ne3604efe6709e875c5cba322 __nb235c1e93c71e7796b98d39c = new __ne3604efe6709e875c5cba322(); }
		public class ConnectionParametersFactoryBase : MetaClass { public static new ConnectionParametersFactoryBase __nb235c1e93c71e7796b98d39c = new ConnectionParametersFactoryBase(); public virtual object CreateInstance() => base.__n44d8890f883820620ec58307(); public override object __n44d8890f883820620ec58307() => CreateInstance(); }
	}
	public partial class TCRConnectionPool
	{
		public class __n6910e6ef352d70366c57ab72 : cj { public static new __n6910e6ef352d70366c57ab72 __nb235c1e93c71e7796b98d39c = new __n6910e6ef352d70366c57ab72(); }
	}
	public partial class TCRConnectionPoolManager
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TCRConnectionPoolManager)) { } TCRConnectionPoolManager FManager; public virtual object __n44d8890f883820620ec58307() => Activator.CreateInstance(InstanceType()); public virtual TCRConnection GetConnection(TCRConnectionParameters ConnectionParameters) { lock (this) FManager ??= (TCRConnectionPoolManager)__n44d8890f883820620ec58307(); return FManager.InternalGetConnection(ConnectionParameters); } }
		public class __ne4579be4414b73b1e1eac582 : MetaClass { public static new __ne4579be4414b73b1e1eac582 __nb235c1e93c71e7796b98d39c = new __ne4579be4414b73b1e1eac582(); }
		public class PoolManagerFactoryBase : MetaClass { public static new PoolManagerFactoryBase __nb235c1e93c71e7796b98d39c = new PoolManagerFactoryBase(); }
	}
	public partial class TCRCursor
	{
		public class __n4290605cc93990f0e44c19d0 : TCRCursorClass { public static new __n4290605cc93990f0e44c19d0 __nb235c1e93c71e7796b98d39c = new __n4290605cc93990f0e44c19d0(); }
	}
	public partial class TCRDataSource
	{
		public class __n7bc49f11b196065db38b22c7 : TCRDataSourceClass { public static new __n7bc49f11b196065db38b22c7 __nb235c1e93c71e7796b98d39c = new __n7bc49f11b196065db38b22c7(); }
	}
	public partial class TCRFieldDesc
	{
		public class __n37d499c68cd5d73d4f0d5444 : CRFieldDescClass { public static new __n37d499c68cd5d73d4f0d5444 __nb235c1e93c71e7796b98d39c = new __n37d499c68cd5d73d4f0d5444(); }
		public class FieldDescFactoryBase : CRFieldDescClass { public static new FieldDescFactoryBase __nb235c1e93c71e7796b98d39c = new FieldDescFactoryBase(); public virtual object CreateInstance() => base.__n44d8890f883820620ec58307(); public override object __n44d8890f883820620ec58307() => CreateInstance(); }
	}
	public partial class TCRLocalConnectionPool
	{
		public class __n964de598c86efd60596b4fe6 : TCRLocalConnectionPoolClass { public static new __n964de598c86efd60596b4fe6 __nb235c1e93c71e7796b98d39c = new __n964de598c86efd60596b4fe6(); }
		public class LocalConnectionPoolFactoryBase : TCRLocalConnectionPoolClass { public static new LocalConnectionPoolFactoryBase __nb235c1e93c71e7796b98d39c = new LocalConnectionPoolFactoryBase(); public virtual object CreateInstance(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters) => base.__n44d8890f883820620ec58307(Manager, ConnectionParameters); public override object __n44d8890f883820620ec58307(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters) => CreateInstance(Manager, ConnectionParameters); }
	}
	public partial class TCRMetaData
	{
		public class __n7db3de2d99b57bcf7c9630dc : MetaClass { public static new __n7db3de2d99b57bcf7c9630dc __nb235c1e93c71e7796b98d39c = new __n7db3de2d99b57bcf7c9630dc(); }
	}
	public partial class TCRRecordSet
	{
		public class __na904367952fb923b78345f4c : MetaClass { public static new __na904367952fb923b78345f4c __nb235c1e93c71e7796b98d39c = new __na904367952fb923b78345f4c(); }
	}
	public partial class TCRServerEnumerator
	{
		public class __n034ef829da5dfc445c8af38e : MetaClass { public static new __n034ef829da5dfc445c8af38e __nb235c1e93c71e7796b98d39c = new __n034ef829da5dfc445c8af38e(); }
		public class CRServerEnumeratorFactory : MetaClass { public static new CRServerEnumeratorFactory __nb235c1e93c71e7796b98d39c = new CRServerEnumeratorFactory(); }
	}
	public partial class TCRTableInfo
	{
		public class MetaTCRTableInfo : MetaClass { public static MetaTCRTableInfo __nb235c1e93c71e7796b98d39c = new MetaTCRTableInfo(); public static MetaTCRTableInfo Instance => __nb235c1e93c71e7796b98d39c; }
		public class __n70839da1c91b10f6441df297 : MetaTCRTableInfo { public static new __n70839da1c91b10f6441df297 __nb235c1e93c71e7796b98d39c = new __n70839da1c91b10f6441df297(); }
		public class TableInfoFactoryBase : MetaTCRTableInfo { public static new TableInfoFactoryBase __nb235c1e93c71e7796b98d39c = new TableInfoFactoryBase(); public virtual object CreateInstance(TCRTablesInfo Owner) => base.__n44d8890f883820620ec58307(Owner); public override object __n44d8890f883820620ec58307(TCRTablesInfo Owner) => CreateInstance(Owner); }
	}
	public partial class TCRTransaction
	{
		public class __n06d4a1f28db97cde30976b5c : MetaTCRTransaction { public static new __n06d4a1f28db97cde30976b5c __nb235c1e93c71e7796b98d39c = new __n06d4a1f28db97cde30976b5c(); }
	}
	public partial class TCompressedBlob
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TCompressedBlob)) { } }
		public class __nf03cf74ad280e595c901d663 : MetaClass { public static new __nf03cf74ad280e595c901d663 __nb235c1e93c71e7796b98d39c = new __nf03cf74ad280e595c901d663(); }
	}
	public partial class TCustomConnectDialog
	{
		public class __n431dd71a9935110f98a6faec : MetaClass { public static new __n431dd71a9935110f98a6faec __nb235c1e93c71e7796b98d39c = new __n431dd71a9935110f98a6faec(); }
	}
	public partial class TCustomDAConnection
	{
		public class __nca2a4b6048112cb43c0bcb91 : MetaClass { public static new __nca2a4b6048112cb43c0bcb91 __nb235c1e93c71e7796b98d39c = new __nca2a4b6048112cb43c0bcb91(); }
		public class ConnectionFactoryBase : MetaClass { public static new ConnectionFactoryBase __nb235c1e93c71e7796b98d39c = new ConnectionFactoryBase(); public virtual object CreateInstance(Component Owner) => base.__n44d8890f883820620ec58307(Owner); public override object __n44d8890f883820620ec58307(Component Owner) => CreateInstance(Owner); }
	}
	public partial class TCustomDADataSet
	{
		/// <summary>The class reference of a dataset class, as the design editors hold it.</summary>
		public class DataSetClassType : JallaRel.Dac.TCustomDADataSetClass { }
		public class MetaTCustomDADataSet : DataSetClassType { public static MetaTCustomDADataSet __nb235c1e93c71e7796b98d39c = new MetaTCustomDADataSet(); public static MetaTCustomDADataSet Instance => __nb235c1e93c71e7796b98d39c; }
		public class __n4af6c788baceba2201b1ceba : MetaTCustomDADataSet { public static new __n4af6c788baceba2201b1ceba __nb235c1e93c71e7796b98d39c = new __n4af6c788baceba2201b1ceba(); }
		public class MetaClass : MetaTCustomDADataSet { public static new MetaClass __nb235c1e93c71e7796b98d39c = new MetaClass(); }
		public class DataSetFactoryBase : MetaTCustomDADataSet { public static new DataSetFactoryBase __nb235c1e93c71e7796b98d39c = new DataSetFactoryBase(); public virtual object CreateInstance(Component Owner) => base.__n44d8890f883820620ec58307(Owner); public override object __n44d8890f883820620ec58307(Component Owner) => CreateInstance(Owner); }
	}
	public partial class TCustomDASQL
	{
		/// <summary>The class reference of a SQL component class, as the design editors hold it.</summary>
		public class SqlClassType : JallaRel.Dac.TCustomDASQLClass { }
		public class MetaTCustomDASQL : SqlClassType { public static MetaTCustomDASQL __nb235c1e93c71e7796b98d39c = new MetaTCustomDASQL(); public static MetaTCustomDASQL Instance => __nb235c1e93c71e7796b98d39c; }
		public class __n7ddd0d0dea864927315cdf14 : MetaTCustomDASQL { public static new __n7ddd0d0dea864927315cdf14 __nb235c1e93c71e7796b98d39c = new __n7ddd0d0dea864927315cdf14(); }
		public class MetaClass : MetaTCustomDASQL { public static new MetaClass __nb235c1e93c71e7796b98d39c = new MetaClass(); }
		public class SqlFactoryBase : MetaTCustomDASQL { public static new SqlFactoryBase __nb235c1e93c71e7796b98d39c = new SqlFactoryBase(); public virtual object CreateInstance(Component Owner) => base.__n44d8890f883820620ec58307(Owner); public override object __n44d8890f883820620ec58307(Component Owner) => CreateInstance(Owner); }
	}
	public partial class TCustomDASQLMonitor
	{
		public class __n9dce901959942ea2cc607288 : Meta { public static new __n9dce901959942ea2cc607288 __nb235c1e93c71e7796b98d39c = new __n9dce901959942ea2cc607288(); }
		public class SqlMonitorFactoryBase : Meta { public static new SqlMonitorFactoryBase __nb235c1e93c71e7796b98d39c = new SqlMonitorFactoryBase(); public virtual object CreateInstance(Component Owner) => base.__n44d8890f883820620ec58307(Owner); public override object __n44d8890f883820620ec58307(Component Owner) => CreateInstance(Owner); }
	}
	public partial class TCustomDAUpdateSQL
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TCustomDAUpdateSQL)) { } public virtual object __n44d8890f883820620ec58307(Component Owner) => Activator.CreateInstance(InstanceType(), Owner); }
		public class __n40458232951bd96dfba3c046 : MetaClass { public static new __n40458232951bd96dfba3c046 __nb235c1e93c71e7796b98d39c = new __n40458232951bd96dfba3c046(); }
		public class _Class : MetaClass { public static new _Class __nb235c1e93c71e7796b98d39c = new _Class(); }
		public class UpdateSqlFactoryBase : MetaClass { public static new UpdateSqlFactoryBase __nb235c1e93c71e7796b98d39c = new UpdateSqlFactoryBase(); public virtual object CreateInstance(Component Owner) => base.__n44d8890f883820620ec58307(Owner); public override object __n44d8890f883820620ec58307(Component Owner) => CreateInstance(Owner); }
	}
	public partial class TDAConnectionOptions
	{
		public class __n6542bb9e5762b84dec936632 : MetaClass { public static new __n6542bb9e5762b84dec936632 __nb235c1e93c71e7796b98d39c = new __n6542bb9e5762b84dec936632(); }
		public class ConnectionOptionsFactoryBase : MetaClass { public static new ConnectionOptionsFactoryBase __nb235c1e93c71e7796b98d39c = new ConnectionOptionsFactoryBase(); }
	}
	public partial class TDADataSetOptions
	{
		public class __n89efcca105ee98282c5ff515 : MetaClass { public static new __n89efcca105ee98282c5ff515 __nb235c1e93c71e7796b98d39c = new __n89efcca105ee98282c5ff515(); }
		public class DataSetOptionsFactoryBase : MetaClass { public static new DataSetOptionsFactoryBase __nb235c1e93c71e7796b98d39c = new DataSetOptionsFactoryBase(); }
	}
	public partial class TDADataSetService
	{
		public class __ne518c55cab910aed6b8122cc : TDADataSetServiceClass { public static new __ne518c55cab910aed6b8122cc __nb235c1e93c71e7796b98d39c = new __ne518c55cab910aed6b8122cc(); }
	}
	public partial class TDADataSetUpdater
	{
		public class __n11efdaa9a6da4c8c78702e58 : TDADataSetUpdaterClass { public static new __n11efdaa9a6da4c8c78702e58 __nb235c1e93c71e7796b98d39c = new __n11efdaa9a6da4c8c78702e58(); }
	}
	public partial class TDAList
	{
		public class __n09e144aaa73bcd35f3b88fc4 : ax { public static new __n09e144aaa73bcd35f3b88fc4 __nb235c1e93c71e7796b98d39c = new __n09e144aaa73bcd35f3b88fc4(); }
	}
	public partial class TDAParam
	{
		public class __n5363323309d744f15b4a9b00 : TDAParamClass { public static new __n5363323309d744f15b4a9b00 __nb235c1e93c71e7796b98d39c = new __n5363323309d744f15b4a9b00(); }
		public class ParamFactoryBase : TDAParamClass { public static new ParamFactoryBase __nb235c1e93c71e7796b98d39c = new ParamFactoryBase(); public virtual object CreateInstance(TCollection Collection) => base.__n44d8890f883820620ec58307(Collection); public override object __n44d8890f883820620ec58307(TCollection Collection) => CreateInstance(Collection); }
	}
	public partial class TDAParams
	{
		public class __ne681e58aa32081eebc93c648 : TDAParamsClass { public static new __ne681e58aa32081eebc93c648 __nb235c1e93c71e7796b98d39c = new __ne681e58aa32081eebc93c648(); }
		public class ParamsFactoryBase : TDAParamsClass { public static new ParamsFactoryBase __nb235c1e93c71e7796b98d39c = new ParamsFactoryBase(); }
	}
	public partial class TDASQLGenerator
	{
		public class __ne5a5b877914b313367575425 : TDASQLGeneratorClass { public static new __ne5a5b877914b313367575425 __nb235c1e93c71e7796b98d39c = new __ne5a5b877914b313367575425(); }
	}
	public partial class TDATransaction
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TDATransaction)) { } public virtual object __n44d8890f883820620ec58307(Component Owner) => Activator.CreateInstance(InstanceType(), Owner); }
		public class Factory : MetaClass { public static new Factory __nb235c1e93c71e7796b98d39c = new Factory(); public virtual object Create(Component Owner) => base.__n44d8890f883820620ec58307(Owner); public override object __n44d8890f883820620ec58307(Component Owner) => Create(Owner); }
		public class __n5853cac9d178d42f860e3689 : MetaClass { public static new __n5853cac9d178d42f860e3689 __nb235c1e93c71e7796b98d39c = new __n5853cac9d178d42f860e3689(); }
	}
	public partial class TDBObject
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TDBObject)) { } public virtual object __n44d8890f883820620ec58307() => Activator.CreateInstance(InstanceType()); }
		public class __nf9603910797327e52f700c92 : MetaClass { public static new __nf9603910797327e52f700c92 __nb235c1e93c71e7796b98d39c = new __nf9603910797327e52f700c92(); }
	}
	public partial class TData
	{
		public class __nee38d13592ef3289f5819d7a : bk { public static new __nee38d13592ef3289f5819d7a __nb235c1e93c71e7796b98d39c = new __nee38d13592ef3289f5819d7a(); public virtual object __n44d8890f883820620ec58307() => Activator.CreateInstance(InstanceType()); }
	}
	public partial class TFieldDesc
	{
		public class MetaClass : bb { public static new MetaClass __nb235c1e93c71e7796b98d39c = new MetaClass(); }
		public class TclassRef : bb { public static new TclassRef __nb235c1e93c71e7796b98d39c = new TclassRef(); }
	}
	public partial class TMemData
	{
		public class __ne93f03eb4fd51cfc03939b91 : br { public static new __ne93f03eb4fd51cfc03939b91 __nb235c1e93c71e7796b98d39c = new __ne93f03eb4fd51cfc03939b91(); }
	}
	public partial class TMemDataSet
	{
		public class __n7cf2a72976442a0f32918c09 : bt { public static new __n7cf2a72976442a0f32918c09 __nb235c1e93c71e7796b98d39c = new __n7cf2a72976442a0f32918c09(); }
	}
	public partial class TObjectType
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TObjectType)) { } }
		public class __n047d0d83f2785b0eed5de68f : MetaClass { public static new __n047d0d83f2785b0eed5de68f __nb235c1e93c71e7796b98d39c = new __n047d0d83f2785b0eed5de68f(); }
		public class _Class : MetaClass { public static new _Class __nb235c1e93c71e7796b98d39c = new _Class(); }
	}
	public partial class TParamDesc
	{
		public class MetaTParamDesc : TParamDescClass { public static MetaTParamDesc __nb235c1e93c71e7796b98d39c = new MetaTParamDesc(); public static MetaTParamDesc Instance => __nb235c1e93c71e7796b98d39c; }
		public class __nafe39093fcddf54f98bc6cdf : MetaTParamDesc { public static new __nafe39093fcddf54f98bc6cdf __nb235c1e93c71e7796b98d39c = new __nafe39093fcddf54f98bc6cdf(); }
		public class ParamDescFactoryBase : MetaTParamDesc { public static new ParamDescFactoryBase __nb235c1e93c71e7796b98d39c = new ParamDescFactoryBase(); public virtual object CreateInstance() => base.__n44d8890f883820620ec58307(); public override object __n44d8890f883820620ec58307() => CreateInstance(); }
	}
	public partial class TParser
	{
		public class MetaTParser : ParserFactoryBase { public static new MetaTParser __nb235c1e93c71e7796b98d39c = new MetaTParser(); }
	}
	public partial class TSharedObject
	{
		public class __n0f4719e2c753ecf787c1e95b : bd { public static new __n0f4719e2c753ecf787c1e95b __nb235c1e93c71e7796b98d39c = new __n0f4719e2c753ecf787c1e95b(); }
	}
	public partial class TDAColumn
	{
		public class __n4cb6f185edfc411127b6b35a : ColumnClassKind { public static new __n4cb6f185edfc411127b6b35a __nb235c1e93c71e7796b98d39c = new __n4cb6f185edfc411127b6b35a(); }
	}
	public partial class TDAScript
	{
		public class __nf841cd29179e54e5cce3856a : dx { public static new __nf841cd29179e54e5cce3856a __nb235c1e93c71e7796b98d39c = new __nf841cd29179e54e5cce3856a(); }
		public class _Class : dx { public static new _Class __nb235c1e93c71e7796b98d39c = new _Class(); }
	}
	public partial class TDALoader
	{
		public class __n5dbb8e863f3217926cb77ed6 : LoaderMetaclass { public static new __n5dbb8e863f3217926cb77ed6 __nb235c1e93c71e7796b98d39c = new __n5dbb8e863f3217926cb77ed6(); }
	}
	public partial class TDADump
	{
		public class __n35c4460182afd86819269a53 : TDADumpClass { public static new __n35c4460182afd86819269a53 __nb235c1e93c71e7796b98d39c = new __n35c4460182afd86819269a53(); }
	}
	public partial class TDADumpOptions
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TDADumpOptions)) { } public virtual object __n44d8890f883820620ec58307(TDADump Owner) => Activator.CreateInstance(InstanceType(), Owner); }
		public class __n95d0c8347d0e69fc1d4a906f : MetaClass { public static new __n95d0c8347d0e69fc1d4a906f __nb235c1e93c71e7796b98d39c = new __n95d0c8347d0e69fc1d4a906f(); }
	}
	public partial class TDAStatements
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public MetaClass() : base(typeof(TDAStatements)) { } public virtual object __n44d8890f883820620ec58307(TCollectionItem.__n60825413b35711fca7359582 ItemClass, TDAScript Script) => Activator.CreateInstance(InstanceType(), ItemClass, Script); }
		public class __nfc3cfed767ab2d542595f711 : MetaClass { public static new __nfc3cfed767ab2d542595f711 __nb235c1e93c71e7796b98d39c = new __nfc3cfed767ab2d542595f711(); }
	}
	public partial class TDAMetaData
	{
		public class __n27d151644ef9ceee81ff02ce : TDAMetaDataClass { public static new __n27d151644ef9ceee81ff02ce __nb235c1e93c71e7796b98d39c = new __n27d151644ef9ceee81ff02ce(); }
	}
	public partial class TDAScriptProcessor
	{
		public class __n76f899849937bfded546ffbd : el { public static new __n76f899849937bfded546ffbd __nb235c1e93c71e7796b98d39c = new __n76f899849937bfded546ffbd(); }
	}
	public partial class TDAStatement
	{
		public class __n4ff37469a4aeddc56025055c : dw { public static new __n4ff37469a4aeddc56025055c __nb235c1e93c71e7796b98d39c = new __n4ff37469a4aeddc56025055c(); }
	}
	public partial class TDataSetService
	{
		/// <summary>The root class reference of the dataset services, under the name the families return from
		/// GetDataSetServiceClass; bs (and so TDADataSetService's) derives from it.</summary>
		public class __nb1bae6f414680d3797488ffc : __na21253d601aa31a4612b438b
		{
			public __nb1bae6f414680d3797488ffc() : base(typeof(TDataSetService)) { }
			public virtual object __n44d8890f883820620ec58307(TMemDataSet AOwner) => new TDataSetService(AOwner);
		}
	}
}
