// The class references (Delphi metaclasses) the design package's editors take as Self or pass to make frames, declared
// nowhere in the part: written from their callers.
using System.ComponentModel;
using Borland.Delphi;

namespace JallaRel.SecureBridge.Design
{
	public partial class TScKeyEdit
	{
		public class j : __na21253d601aa31a4612b438b
		{
			public j() { FInstanceTypeHandle = typeof(TScKeyEdit).TypeHandle; }
		}
		public static readonly j StaticClass = new j();
		public static class Purpose { public static j AuthenticationKey => StaticClass; }
	}

	public partial class TScFrame
	{
		/// <summary>Class reference of a frame: its virtual constructor makes one owned by the editor form.</summary>
		public class g : __na21253d601aa31a4612b438b
		{
			public g() { FInstanceTypeHandle = typeof(TScFrame).TypeHandle; }
			public virtual object __n44d8890f883820620ec58307(Component AOwner) => System.Activator.CreateInstance(InstanceType(), AOwner);
		}
	}

	public partial class TScKeysFrame
	{
		public class MetaClass : TScFrame.g
		{
			public static readonly MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TScKeysFrame).TypeHandle; }
		}
	}
}
