/*
 * Exception type for the cipher code, deriving from JallaRel1Oracled with the usual constructor
 * overloads.
 */
using System;

using JallaRel.Common;

namespace JallaRel.Cryptography
{

	public class CryptoException : JallaRel1Oracled
	{
		public CryptoException() : base()
		{
		}

		public CryptoException(string message) : base(message)
		{
		}

		public CryptoException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// message is a format string: "Bad key {0}" with "x" gives "Bad key x", and unescaped
		/// braces make String.Format throw.
		/// </summary>
		public CryptoException(string message, string parameter) : base(String.Format(message, parameter))
		{
		}
	}

}
