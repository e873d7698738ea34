/*
 * Roots the hash factory chain: the factory for the abstract THashAlgorithm links to the
 * TProtection factory. It returns null from its parameterless CreateInstance and reports a digest
 * key size of 0. Derived hash factories override these values as needed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHashAlgorithm")]
	public abstract partial class THashAlgorithm : TProtection, ICryptoTransform
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class HashAlgorithmFactory : TProtection.ProtectionFactory
		{
			public HashAlgorithmFactory()
			{
				this.FInstanceTypeHandle = typeof(THashAlgorithm).TypeHandle;
				this.FClassParent = TProtection.ProtectionFactory.Instance;
			}

			public static HashAlgorithmFactory Instance;
			static HashAlgorithmFactory()
			{
				HashAlgorithmFactory.Instance = new THashAlgorithm.HashAlgorithmFactory();
				RuntimeHelpers.RunClassConstructor(typeof(THashAlgorithm).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return null;
			}

			/// <summary>
			/// The base value is 0. MD4's factory raises it to 16 and RipeMD160's factory to 20,
			/// and factories that do not override it inherit the value from their nearest parent.
			/// </summary>
			public virtual int DigestKeySize()
			{
				return 0;
			}
		}
	}
}
