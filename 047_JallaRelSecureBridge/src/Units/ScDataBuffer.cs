/*
 * The static constructor calls InitializeDataBuffer once, and that method's body is empty.
 */
namespace JallaRel.SecureBridge.Units
{
	public sealed class ScDataBuffer
	{
		static ScDataBuffer()
		{
			InitializeDataBuffer();
		}

		public static void InitializeDataBuffer()
		{
		}
	}
}
