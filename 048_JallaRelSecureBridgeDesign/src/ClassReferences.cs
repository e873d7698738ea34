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
		public class g : Borland.Vcl.TWinControl.__n5ba6374a88a2a02f3be7817a
		{
			public g() { FInstanceTypeHandle = typeof(TScFrame).TypeHandle; }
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

	public partial class TScUsersFrame
	{
		public class MetaClass : TScFrame.g
		{
			public static readonly MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TScUsersFrame).TypeHandle; }
		}
	}

	public partial class TScCertificatesFrame
	{
		public class MetaClass : TScFrame.g
		{
			public static readonly MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TScCertificatesFrame).TypeHandle; }
		}
	}

	internal partial class TScUserItem
	{
		protected internal bool Disposed_;
		public static class MetaClass { public static readonly TClass Instance = typeof(TScUserItem); }
	}

	public partial class TScEditorForm
	{
		/// <summary>Class reference of the editor forms (ClassName names each form's class).</summary>
		public class MetaTScEditorForm : Borland.Vcl.TControl.__n4ca8c4fc9c8d6b046098b255
		{
			public MetaTScEditorForm() { FInstanceTypeHandle = typeof(TScEditorForm).TypeHandle; }
		}
	}

	public partial class TDAMemo
	{
		/// <summary>Class reference of the memo that replaces the forms' plain memos.</summary>
		public class MetaTDAMemo : Borland.Vcl.TWinControl.__n5ba6374a88a2a02f3be7817a
		{
			public static readonly MetaTDAMemo Instance = new MetaTDAMemo();
			public MetaTDAMemo() { FInstanceTypeHandle = typeof(TDAMemo).TypeHandle; }
		}
	}
}
