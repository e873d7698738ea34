/*
 * Forms the base of the symmetric cipher factory chain. ClassInfo2 links to the TProtection
 * factory, reports zero for all three sizes and returns null from CreateInstance. The abstract
 * cipher factories derive from it and replace both methods.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSymmetricAlgorithm")]
	public abstract partial class TSymmetricAlgorithm : TProtection
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ClassInfo2 : TProtection.ProtectionFactory
		{
			public ClassInfo2()
			{
				this.FInstanceTypeHandle = typeof(TSymmetricAlgorithm).TypeHandle;
				this.FClassParent = TProtection.ProtectionFactory.Instance;
			}

			public static ClassInfo2 Instance;
			static ClassInfo2()
			{
				ClassInfo2.Instance = new TSymmetricAlgorithm.ClassInfo2();
				RuntimeHelpers.RunClassConstructor(typeof(TSymmetricAlgorithm).TypeHandle);
			}

			/// <summary>
			/// Being protected internal, this method can be called from this assembly or from
			/// derived factories. This base version overwrites all three ref arguments with 0.
			/// </summary>
			protected internal virtual void GetContext(ref int ABufSize, ref int AKeySize, ref int AUserSize)
			{
				ABufSize = 0;
				AKeySize = 0;
				AUserSize = 0;
			}

			public override object CreateInstance(TProtection AProtection)
			{
				return null;
			}
		}
	}
}
