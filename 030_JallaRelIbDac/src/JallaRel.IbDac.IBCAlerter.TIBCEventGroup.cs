/*
 * Bases TIBCEventGroup's class reference, a disposable type, on NativeObject's metaclass, with no
 * parent set. Create needs the owning alerter and an event group number.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl.SysUtils;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBCAlerter")]
	public partial class TIBCEventGroup : IDisposable
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public new partial class _Class : NativeObject._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCEventGroup).TypeHandle;
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCEventGroup).TypeHandle);
			}
			public virtual object Create(TIBCAlerter Owner, int EventGroup) {
				// Both arguments are passed unchanged to the constructor.
				return new TIBCEventGroup(Owner, EventGroup);
			}
		}
	}
}
