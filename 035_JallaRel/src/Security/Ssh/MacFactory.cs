/*
 * Maps a Placeholder value to a MAC: None gives HMAC-SHA1 with a 20-byte tag, and any other value
 * throws SshException.
 */
using System.Security.Cryptography;
using JallaRel.Cryptography;

namespace JallaRel.Security.Ssh
{
	internal class MacFactory
	{
		public static IMac CreateMac(Placeholder algorithm, byte[] key)
		{
			if (algorithm == Placeholder.None)
				return new MacAdapter(new HMac(new SHA1CryptoServiceProvider(), key));

			throw new SshException("unknown algorithm" + algorithm);
		}

		public static int MacLength(Placeholder algorithm)
		{
			if (algorithm == Placeholder.None)
				return 20;

			throw new SshException("unknown algorithm" + algorithm);
		}
	}
}
