using Borland.Delphi;
using Borland.Vcl.Units;

namespace JallaRel.Odac
{
	// The class references under the names the design package's registration spells (X.__n….__nb235c…): each gives
	// the class's own class reference (a holder, so the class keeps the one its ancestors give it).
	public partial class TCustomOraPackage { public static class __n33420b3174525025827af3b7 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TCustomOraPackage); } }
	public partial class TDPColumn { public static class __n2567f1822609db41136f7cdf { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TDPColumn); } }
	public partial class TDequeueOptions { public static class __n03a2c7f59381486679ef808b { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TDequeueOptions); } }
	public partial class TOraAlerter { public static class __n124de3f2a081703a7c6f3d1c { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraAlerter); } }
	public partial class TOraDataSet { public static class __nb4966741cc548aa2e12df9dc { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraDataSet); } }
	public partial class TOraDataSetOptions { public static class __n31a6947daa8f8e8b1f6d4724 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraDataSetOptions); } }
	public partial class TOraDataSource { public static class __nbc69870367e0a89f29f5ceb7 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraDataSource); } }
	public partial class TOraErrorHandler { public static class __n89fd4f25f75aa04326bc8397 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraErrorHandler); } }
	public partial class TOraMetaData { public static class __n6dc4e75a02302a5a62427828 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraMetaData); } }
	public partial class TOraParam { public static class __n08c2c265c6e5f114cb2e32f0 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraParam); } }
	public partial class TOraQuery { public static class __ne3e3a6e0891eaf927307d47a { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraQuery); } }
	public partial class TOraQueue { public static class __n48c4def7b5f83076c6e2d537 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraQueue); } }
	public partial class TOraQueueAdmin { public static class __n0fb06b6f1a34520d7239cf62 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraQueueAdmin); } }
	public partial class TOraQueueTable { public static class __nac8dea239988359f43d59b83 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraQueueTable); } }
	public partial class TOraSQL { public static class __n217043eaf3c9871c2036b3e1 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraSQL); } }
	public partial class TOraScript { public static class __n38a710e4474a49f5d330b58f { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraScript); } }
	public partial class TOraSession { public static class __n9da21df0340faded22e9cabd { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraSession); } }
	public partial class TOraSessionOptions { public static class __n68816836b716cdf4bc2ad0f8 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraSessionOptions); } }
	public partial class TOraStoredProc { public static class __na91378cc2068d7315c1b353f { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraStoredProc); } }
	public partial class TOraTable { public static class __n99dde82a45282e4d2a3be000 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraTable); } }
	public partial class TOraTrace { public static class __naed73787a5d98c133ac3f717 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraTrace); } }
	public partial class TOraTransaction { public static class __n549d8707486a8375952f1449 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraTransaction); } }
	public partial class TOraUpdateSQL { public static class __n789865b2a77e0669bfb0fa56 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TOraUpdateSQL); } }
	public partial class TQueueMessageProperties { public static class __n110ccc2b1dfcee45e8e5989d { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TQueueMessageProperties); } }
	public partial class TSmartQuery { public static class __na001d12a51b03dcc56bb3673 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TSmartQuery); } }
}

namespace JallaRel.Odac.Units
{
	public sealed partial class Ora
	{
		/// <summary>Registers the Oracle field classes with the VCL, so fields of these classes can be streamed by name.</summary>
		public static void RegisterFieldClasses() => Classes.RegisterClasses(new TClass[] { typeof(TOraTimeStampField), typeof(TOraIntervalField),
			typeof(TOraNumberField), typeof(TOraXMLField), typeof(TOraReferenceField), typeof(TOraDataSetField) });
	}
}
