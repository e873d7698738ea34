/*
 * Provides a factory for TCRThread, a TThread subclass, whose CreateInstance builds a thread for
 * the TCRThreadWrapper passed as Owner. The constructor records TCRThread's type handle and takes
 * FClassParent from a static member of its base factory type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScThread")]
	public partial class TCRThread : TThread
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class TCRThreadFactory : __n91075248e8f09c5a3bfe1d5a
		{
			public TCRThreadFactory()
			{
				this.FInstanceTypeHandle = typeof(TCRThread).TypeHandle;
				this.FClassParent = __n91075248e8f09c5a3bfe1d5a.__nb235c1e93c71e7796b98d39c;
			}

			public static TCRThreadFactory Instance;
			static TCRThreadFactory()
			{
				TCRThreadFactory.Instance = new TCRThread.TCRThreadFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCRThread).TypeHandle);
			}

			/// <summary>
			/// The wrapper factory's CreateInstance accepts this factory type as its ThreadClass
			/// argument.
			/// </summary>
			public virtual object CreateInstance(TCRThreadWrapper Owner)
			{
				return new TCRThread(Owner);
			}
		}
	}
}
