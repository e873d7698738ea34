/*
 * Declares the callback signatures and the four-value lifecycle state used by the CRThread unit's
 * thread wrapper. Exception handlers get Fail by reference, so a value they assign is seen by the
 * caller.
 */
using System;
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.Sdac {
	[Borland.Delphi.TUnitName("JallaRel.Sdac.CRThread")]
	public delegate void TCRThreadEvent(object Sender, object Event);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.CRThread")]
	public delegate void TCRThreadExceptionEvent(object Sender, System.Exception E, ref bool Fail);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.CRThread")]
	public delegate void TCRThreadTerminateEvent(object Sender);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.CRThread")]
	public enum TCRThreadState : byte {
		tsSuspended = 0,	// $0000
		tsExecuting = 1,	// $0001
		tsTerminating = 2,	// $0002
		tsFinished = 3,	// $0003
	}
}
