// Types and members of MyAccess that its data-set code names but no file declares.
using JallaRel.Dac;
namespace JallaRel.MyDac
{
	/// <summary>How a record lock is taken: FOR UPDATE at once, or LOCK IN SHARE MODE.</summary>
	public enum TLockRecordType { lrImmediately, lrDelayed }

	/// <summary>The frame of the quick-refresh SQL generation shared with its nested procedures.</summary>
	internal struct TRefreshQuickFrame
	{
		public TKeyAndDataFields KeyAndDataFields;
		public int Major;
	}

	public class TMyAccessUtilsClass : Borland.Delphi.__na21253d601aa31a4612b438b
	{
		public TMyAccessUtilsClass() { FInstanceTypeHandle = typeof(TMyAccessUtils).TypeHandle; }
	}

	public partial class TMyAccessUtils
	{
		public class MetaClass : TMyAccessUtilsClass { public static readonly MetaClass Instance = new MetaClass(); }
		public class cp : TMyAccessUtilsClass { public static readonly TMyAccessUtilsClass lr = MetaClass.Instance; }
	}
}
namespace JallaRel.MyDac
{
	internal partial class TMySQLParamInfo
	{
		public new class MetaClass : TDAParamInfo.MetaClass { public static new readonly MetaClass Instance = new MetaClass(); public MetaClass() { FInstanceTypeHandle = typeof(TMySQLParamInfo).TypeHandle; } }
	}
}
