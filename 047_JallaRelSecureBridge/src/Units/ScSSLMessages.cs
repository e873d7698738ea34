/*
 * The static constructor calls InitializeMessages once, and that method's body is empty.
 */
namespace JallaRel.SecureBridge.Units
{
	public sealed class ScSSLMessages
	{
		static ScSSLMessages()
		{
			InitializeMessages();
		}

		public static void InitializeMessages()
		{
		}
	}
}
