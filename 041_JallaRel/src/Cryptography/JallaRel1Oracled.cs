using System;

// The cryptography error that DesAlgorithm throws and CryptoException extends; it stands nowhere in
// the tree.
namespace JallaRel.Cryptography
{
	public class JallaRel1Oracled : Exception
	{
		public JallaRel1Oracled() : base()
		{
		}

		public JallaRel1Oracled(string message) : base(message)
		{
		}

		public JallaRel1Oracled(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
