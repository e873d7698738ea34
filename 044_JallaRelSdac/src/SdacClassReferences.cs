using Borland.Delphi;

namespace JallaRel.Sdac
{
	// The class references under the names the design package's editors spell (X.Meta.Instance, X.__n….__nb235c…): each
	// gives the class's own class reference (a holder, so the class keeps the one it has).
	public partial class TMSConnection { public static class Meta { public static TClass Instance => typeof(TMSConnection); } }
	public partial class TMSCompactConnection { public static class Meta { public static TClass Instance => typeof(TMSCompactConnection); } }
	public partial class TMSQuery { public static class __nf0d5b503bfe1e6da321b4f87 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TMSQuery); } }
}

namespace JallaRel.Sdac
{
	public partial class TMSCompactConnection { public static class MetaTMSCompactConnection { public static TClass Instance => typeof(TMSCompactConnection); } }
	public partial class TMSServiceBroker { public static class MetaTMSServiceBroker { public static TClass Instance => typeof(TMSServiceBroker); } }
}
