/*
 * Holds the class reference for the disposable TGDSDatabaseInfo. The metaclass sets only the type
 * handle and builds its shared instance on first use, and Create takes no arguments.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using System;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBCClasses")]
	public partial class TGDSDatabaseInfo : IDisposable
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public new partial class _Class : NativeObject._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TGDSDatabaseInfo).TypeHandle;
			}
			static _Class()
			{
				fContainer = new _Class();
				// Runs the info type's static constructor if it has not run yet.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSDatabaseInfo).TypeHandle);
			}
			public virtual object Create() {
				return new TGDSDatabaseInfo();
			}
		}
	}
}
