// The connection to a MySQL server run inside the process (the embedded server library), which no file declares;
// written from its callers (its options class, the connection editor and the connect form): the server's start
// parameters, its own options, and the embedded client library as the session's API.
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.MyDac.Units;
using System.ComponentModel;

namespace JallaRel.MyDac
{
	[TUnitName("JallaRel.MyDac.MyEmbConnection")]
	public partial class TMyEmbConnection : TCustomMyConnection
	{
		protected internal TStrings FParams = new TStringList();

		public TMyEmbConnection(Component Owner) : base(Owner) { }

		protected override TDAConnectionOptions CreateOptions() => new TMyEmbConnectionOptions(this);

		protected internal override string GetClientVersion() => MySqlApi.MyAPIEmbedded.mysql_get_client_info();

		/// <summary>The server starts with these parameters (one "--name=value" a line) on the first connect.</summary>
		protected override void DoConnect()
		{
			MySqlApi.MyAPIEmbedded.Params = FParams;
			base.DoConnect();
		}

		protected internal override void FillConnectionParameters(ref TMyConnectionParameters ConnectionParameters)
		{
			base.FillConnectionParameters(ref ConnectionParameters);
			ConnectionParameters.Embedded = true;
			ConnectionParameters.Direct = false;
		}

		protected internal override void FillConnectionProps(TMySQLConnection MySQLConnection)
		{
			base.FillConnectionProps(MySQLConnection);
			TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, MySQLConnection, MySqlApi.MyAPIEmbedded);
		}

		[Browsable(true)]
		public TStrings Params { get => FParams; set => FParams.Assign(value); }

		public new TMyEmbConnectionOptions Options { get => (TMyEmbConnectionOptions)FOptions; set => SetOptions(value); }

		public class MetaTMyEmbConnection : TCustomDAConnection.ConnectionFactoryBase
		{
			public static readonly MetaTMyEmbConnection Instance = new MetaTMyEmbConnection();
			public MetaTMyEmbConnection() { FInstanceTypeHandle = typeof(TMyEmbConnection).TypeHandle; }
			public override object CreateInstance(Component Owner) => new TMyEmbConnection(Owner);
		}

		public class __n30262dc188cc74442709943d : MetaTMyEmbConnection
		{
			public static new readonly __n30262dc188cc74442709943d __nb235c1e93c71e7796b98d39c = new __n30262dc188cc74442709943d();
		}
	}
}

namespace JallaRel.MyDac.Units
{
	/// <summary>Unit MyEmbConnection.</summary>
	public sealed class MyEmbConnection { }
}
