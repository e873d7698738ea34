/*
 * The static constructor calls InitializeMd5Sha1Csp once, and that method's body is empty.
 */
namespace JallaRel.SecureBridge.Units
{
	public sealed class ScMD5SHA1CSP
	{
		static ScMD5SHA1CSP()
		{
			InitializeMd5Sha1Csp();
		}

		public static void InitializeMd5Sha1Csp()
		{
		}
	}
}
