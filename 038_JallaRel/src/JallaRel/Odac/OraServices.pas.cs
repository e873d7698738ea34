/*
 * Gives OraServicesInternal a Meta companion with a shared instance nq, set before the outer class
 * is initialized, and a factory that returns a new OraServicesInternal.
 */
using Borland.Delphi;
using Borland.Vcl;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Odac
{
	internal partial class OraServicesInternal
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{ public static Meta nq;
			public Meta() : base()
			{
				// No FClassParent is set, because this meta extends the Borland.Delphi base
				// directly.
				FInstanceTypeHandle = typeof(OraServicesInternal).TypeHandle;
			}
			
			static Meta()
			{
				nq = new OraServicesInternal.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(OraServicesInternal).TypeHandle);
			}
			
			public virtual Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new OraServicesInternal();
				return result;
			}
		}
		
	}
}
