/*
 * Provides a factory for TKeySizes whose CreateInstance forwards the minimum, maximum and skip
 * sizes to the TKeySizes constructor. The static constructor sets the shared Instance and then
 * runs TKeySizes' class constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSymmetricAlgorithm")]
	public partial class TKeySizes
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class KeySizesFactory : ClassReference
		{
			public KeySizesFactory()
			{
				this.FInstanceTypeHandle = typeof(TKeySizes).TypeHandle;
			}

			public static KeySizesFactory Instance;
			static KeySizesFactory()
			{
				KeySizesFactory.Instance = new TKeySizes.KeySizesFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TKeySizes).TypeHandle);
			}

			/// <summary>
			/// No range check is made here, and the three values reach the constructor in the same
			/// order as given.
			/// </summary>
			public virtual object CreateInstance(int MinSize, int MaxSize, int SkipSize)
			{
				return new TKeySizes(MinSize, MaxSize, SkipSize);
			}
		}
	}
}
