/*
 * Wraps construction of this namespace's SocketException, an Exception subclass, in a factory. It
 * has four CreateInstance overloads, and each one forwards to the constructor with the same
 * parameters. The static constructor sets Instance and then forces SocketException's static
 * initialisation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
	public partial class SocketException : Exception
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class SocketExceptionFactory : ClassReference
		{
			public SocketExceptionFactory()
			{
				this.FInstanceTypeHandle = typeof(SocketException).TypeHandle;
			}

			public static SocketExceptionFactory Instance;
			static SocketExceptionFactory()
			{
				SocketExceptionFactory.Instance = new SocketException.SocketExceptionFactory();
				RuntimeHelpers.RunClassConstructor(typeof(SocketException).TypeHandle);
			}

			public virtual object CreateInstance([In] string msg)
			{
				return new SocketException(msg);
			}

			/// <summary>
			/// AHelpContext carries a default of 0 for callers that honour the attribute. The
			/// message and ErrorCode reach the constructor as given.
			/// </summary>
			public virtual object CreateInstance([In] string msg, int ErrorCode, [DefaultParameterValue(0)] int AHelpContext)
			{
				return new SocketException(msg, ErrorCode, AHelpContext);
			}

			public virtual object CreateInstance()
			{
				return new SocketException();
			}

			public virtual object CreateInstance(string message, Exception innerException)
			{
				return new SocketException(message, innerException);
			}
		}
	}
}
