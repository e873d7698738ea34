/*
 * Gives EIBCError a metaclass object: a single shared MetaEIBCError records the EIBCError type
 * handle and links to the base error metaclass. It builds new EIBCError instances from an error
 * code, error number, message and SQL message through a virtual factory method.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCError")]
	public partial class EIBCError : EDAError, IDisposable
	{
		[ComVisible(false), CLSCompliant(false)]
		public class MetaEIBCError : JallaRel.Dac.EDAError.EDAErrorClass
		{
			public static MetaEIBCError Instance;
			
			public MetaEIBCError()
			{
				this.FInstanceTypeHandle = typeof(JallaRel.IbDac.EIBCError).TypeHandle;
				// The parent metaclass links this class to the base error class's shared
				// metaclass.
				this.FClassParent = JallaRel.Dac.EDAError.EDAErrorClass.Instance;
			}
			
			static MetaEIBCError()
			{
				// Creates the shared Instance first, then forces EIBCError's own static
				// initialization to run before the metaclass is used.
				Instance = new EIBCError.MetaEIBCError();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EIBCError).TypeHandle);
			}
			
			/// <summary>
			/// This is declared virtual rather than override, so callers reach it only through a
			/// MetaEIBCError reference.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(int ErrorCode, int ErrorNumber, string ErrorMsg, string SQLErrorMsg)
			{
				return new EIBCError(ErrorCode, ErrorNumber, ErrorMsg, SQLErrorMsg);
			}
			
		}
		
	}
}
