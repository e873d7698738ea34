/*
 * Declares an internal Exception subtype whose constructors pass message and inner exception
 * straight to the base class.
 */
using System;

namespace JallaRel.Security
{
	internal class SecurityFailureException : Exception
	{
		public SecurityFailureException()
		{
		}

		public SecurityFailureException(string message) : base(message)
		{
		}

		/// <summary>
		/// Keeps the original exception reachable through InnerException.
		/// </summary>
		public SecurityFailureException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
