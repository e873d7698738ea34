/*
 * Gives TCRThreadWrapper a factory whose CreateInstance takes a TCRThread factory and a suspend
 * flag and passes both to the wrapper's constructor. Its static constructor sets the shared
 * Instance first, then runs TCRThreadWrapper's class constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScThread")]
	public partial class TCRThreadWrapper : IDisposable
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class TCRThreadWrapperFactory : ClassReference
		{
			public TCRThreadWrapperFactory()
			{
				this.FInstanceTypeHandle = typeof(TCRThreadWrapper).TypeHandle;
			}

			public static TCRThreadWrapperFactory Instance;
			static TCRThreadWrapperFactory()
			{
				TCRThreadWrapperFactory.Instance = new TCRThreadWrapper.TCRThreadWrapperFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCRThreadWrapper).TypeHandle);
			}

			/// <summary>
			/// ThreadClass is typed as the TCRThread factory, so an object such as
			/// TCRThread.TCRThreadFactory.Instance fits here.
			/// </summary>
			public virtual object CreateInstance(TCRThread.TCRThreadFactory ThreadClass, bool CreateSuspended)
			{
				return new TCRThreadWrapper(ThreadClass, CreateSuspended);
			}
		}
	}
}
