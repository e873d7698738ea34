/*
 * Abstract base for streams of derived bytes: subclasses hand out key material on demand through
 * GetBytes and restart the stream with Reset. The remaining members forward object and class
 * queries to TObjectHelper.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.SecureBridge
{
	using JallaRel.SecureBridge.Units;
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Delphi.Units;
	using Borland.Vcl.Units;

	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScDeriveBytes")]
	public abstract class TDeriveBytes
	{
		
		/// <summary>
		/// Returns the next cb bytes of the derived stream; in the subclasses here each call
		/// continues where the previous one stopped instead of starting over.
		/// </summary>
		public abstract byte[] GetBytes(int cb);

		/// <summary>
		/// Rewinds the stream, so the next GetBytes call starts again from the first derived byte.
		/// </summary>
		public abstract void Reset();

		protected internal void DeriveBytes()
		{
		}
		public void Free() { TObjectHelper.Free(this); }

		[return: Borland.Delphi.TAliasType(typeof(ClassReference))]
		public ClassReference ClassType() { return TObjectHelper.ClassType(this); }
		/// <summary>
		/// Class reference type that the static helpers below take as Self.
		/// </summary>
		public class MetaClass : ClassReference {}
		[TMethod(4u)] public static string ClassName(MetaClass Self) { return TObjectHelper.ClassName(Self);  }
		[TMethod(4u)] public static bool ClassNameIs(MetaClass Self, [In] string Name) { return TObjectHelper.ClassNameIs(Self, Name);  }
		[TMethod(4u)] [return: Borland.Delphi.TAliasType(typeof(ClassReference))] public static ClassReference ClassParent(MetaClass Self) { return TObjectHelper.ClassParent(Self);  }
		[TMethod(4u)] public static Type ClassInfo(MetaClass Self) { return TObjectHelper.ClassInfo(Self);  }
		[TMethod(4u)] public static bool InheritsFrom(MetaClass Self, ClassReference AClass) { return TObjectHelper.InheritsFrom(Self, AClass);  }
		[TMethod(4u)] public static global::System.Reflection.MemberInfo MethodAddress(MetaClass Self, [In] string AName) { return TObjectHelper.MethodAddress(Self, AName);  }
		[TMethod(4u)] public static string MethodName(MetaClass Self, global::System.Reflection.MemberInfo ACode) { return TObjectHelper.MethodName(Self, ACode);  }
		public object FieldAddress([In] string AName) { return TObjectHelper.FieldAddress(this, AName); }
		public void Dispatch(ref object Message) { TObjectHelper.Dispatch(this, ref Message); }
	}
}
