/*
 * Gives ArrayUtil a factory object: the static constructor creates the shared Instance and then
 * runs ArrayUtil's own class constructor, and CreateInstance returns a new ArrayUtil.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScUtils")]
	public partial class ArrayUtil
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ArrayUtilFactory : ClassReference
		{
			public ArrayUtilFactory()
			{
				this.FInstanceTypeHandle = typeof(ArrayUtil).TypeHandle;
			}

			public static ArrayUtilFactory Instance;
			static ArrayUtilFactory()
			{
				ArrayUtilFactory.Instance = new ArrayUtil.ArrayUtilFactory();
				// Instance is already set at this point, so anything ArrayUtil's class constructor
				// does with it sees a non-null value.
				RuntimeHelpers.RunClassConstructor(typeof(ArrayUtil).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return new ArrayUtil();
			}
		}
	}
}
