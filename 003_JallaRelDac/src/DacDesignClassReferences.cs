using Borland.Delphi;

namespace JallaRel.Dac
{
	// The class references of the design-time helpers under the names the design package (004) passes them by;
	// each derives from the one 003 has, as in DacClassReferences.cs.
	public partial class TDALoaderUtils
	{
		public class __ne795f4e55e066c478b4eb78e : MetaClass { public static __ne795f4e55e066c478b4eb78e __nb235c1e93c71e7796b98d39c = new __ne795f4e55e066c478b4eb78e(); }
	}
	public partial class TDAScriptUtils
	{
		public class __n0ba531029d62ee9375458ccf : en { public static __n0ba531029d62ee9375458ccf __nb235c1e93c71e7796b98d39c = new __n0ba531029d62ee9375458ccf(); }
	}
	public partial class TDADumpUtils
	{
		public class __n5188e62e245782e4c6775b44 : eq { public static __n5188e62e245782e4c6775b44 __nb235c1e93c71e7796b98d39c = new __n5188e62e245782e4c6775b44(); }
	}
	public partial class TVirtualTable
	{
		public class MetaClass : TMemDataSet.bt { public static MetaClass Instance = new MetaClass(); public MetaClass() { FInstanceTypeHandle = typeof(TVirtualTable).TypeHandle; } }
	}
}
