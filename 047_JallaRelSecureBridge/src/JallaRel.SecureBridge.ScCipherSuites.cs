/*
 * Holds a cipher suite's two crypto transforms and two keyed hashers, and forwards the usual
 * object services to TObjectHelper: free, class name and parent, inheritance checks, method and
 * field lookup, and message dispatch. Dispose drops the transforms and frees the hashers once,
 * guarded by Disposed_. The static constructor runs the unit's class constructor, so unit-level
 * setup is done before the type is used.
 */
#pragma warning disable 108
#pragma warning disable 162
namespace JallaRel.SecureBridge
{
	using System;
	[global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScCipherSuites")]
	public partial class TCipherSuite : System.IDisposable
	{
		public virtual void Dispose()
		{
			// Disposed_ makes a second Dispose call a no-op, so the hashers are freed at most
			// once.
			if ( ! Disposed_ )
			{
				// Only the transform references are cleared here; the transforms themselves are
				// not freed by this method.
				Encryptor = null;
				Decryptor = null;
				LocalHasher.Free();
				RemoteHasher.Free();
				Disposed_ = true;
			}
		}

		public void Free()
		{
			global::Borland.Delphi.TObjectHelper.Free(this);
		}

		[return: global::Borland.Delphi.TAliasType(typeof(global::Borland.Delphi.ClassReference))]
		public global::Borland.Delphi.ClassReference ClassType()
		{
			return global::Borland.Delphi.TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// These static members take Self of type TCipherSuite.ik and pass it straight to
		/// TObjectHelper, so they answer for the type rather than for an instance.
		/// </summary>
		[global::Borland.Delphi.TMethod(4U)]
		public static string ClassName(TCipherSuite.ik Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassName(Self);
		}

		[global::Borland.Delphi.TMethod(4U)]
		public static bool ClassNameIs(TCipherSuite.ik Self, [global::System.Runtime.InteropServices.InAttribute()] string Name)
		{
			return global::Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
		}

		[global::Borland.Delphi.TMethod(4U)]
		[return: global::Borland.Delphi.TAliasType(typeof(global::Borland.Delphi.ClassReference))]
		public static global::Borland.Delphi.ClassReference ClassParent(TCipherSuite.ik Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassParent(Self);
		}

		[global::Borland.Delphi.TMethod(4U)]
		public static global::System.Type ClassInfo(TCipherSuite.ik Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassInfo(Self);
		}

		[global::Borland.Delphi.TMethod(4U)]
		public static bool InheritsFrom(TCipherSuite.ik Self, global::Borland.Delphi.ClassReference AClass)
		{
			return global::Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
		}

		[global::Borland.Delphi.TMethod(4U)]
		public static global::System.Reflection.MemberInfo MethodAddress(TCipherSuite.ik Self, [global::System.Runtime.InteropServices.InAttribute()] string AName)
		{
			return global::Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
		}

		[global::Borland.Delphi.TMethod(4U)]
		public static string MethodName(TCipherSuite.ik Self, global::System.Reflection.MemberInfo ACode)
		{
			return global::Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([global::System.Runtime.InteropServices.InAttribute()] string AName)
		{
			return global::Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			global::Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}

		static TCipherSuite()
		{
			// Forces the ScCipherSuites unit's static initialization to run before TCipherSuite is
			// first used.
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScCipherSuites).TypeHandle);
		}

		public ICryptoTransform Decryptor;
		public ICryptoTransform Encryptor;
		/// <summary>
		/// The suite owns both hashers, since Dispose frees them.
		/// </summary>
		public TKeyedHashAlgorithm LocalHasher;
		public TKeyedHashAlgorithm RemoteHasher;
		protected internal bool Disposed_;
	}

}
