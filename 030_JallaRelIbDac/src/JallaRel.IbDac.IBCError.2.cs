/*
 * Supplies the Meta class object for EIBCError, linking it to the EDAError class object so the
 * error can be created from a class object.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.IbDac;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCError")]
	public partial class EIBCError : JallaRel.Dac.EDAError, System.IDisposable
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.EDAError.__n5e7429a445f403561d096c1b
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(EIBCError).TypeHandle;
				FClassParent = JallaRel.Dac.EDAError.__n5e7429a445f403561d096c1b.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				ea = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EIBCError).TypeHandle);
			}
			/// <summary>
			/// Both codes and both message texts are passed straight to the EIBCError constructor.
			/// The object is returned, not thrown, so the caller decides whether to raise it.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(int ErrorCode, int ErrorNumber, string ErrorMsg, string SQLErrorMsg)
			{
				object result = new EIBCError(ErrorCode, ErrorNumber, ErrorMsg, SQLErrorMsg);
				return result;
			}
		}
	}
}
