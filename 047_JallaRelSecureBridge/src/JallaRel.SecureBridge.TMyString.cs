/*
 * Gives TMyString a factory with a parameterless CreateInstance that returns a new TMyString. The
 * static constructor sets Instance and then forces TMyString's class constructor to run.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScUtils")]
	public partial class TMyString
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class MyStringFactory : ClassReference
		{
			public MyStringFactory()
			{
				this.FInstanceTypeHandle = typeof(TMyString).TypeHandle;
			}

			public static MyStringFactory Instance;
			/// <summary>
			/// Runs once, on first access to the factory type.
			/// </summary>
			static MyStringFactory()
			{
				MyStringFactory.Instance = new TMyString.MyStringFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TMyString).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return new TMyString();
			}
		}
	}
}
