/*
 * Builds a logoff data packet whose flags are set to 10 just before the base class sends it.
 */
using System.Security;
using System.Security.Cryptography;

namespace JallaRel.Oracle
{
	internal class DisconnectPacket : DataPacket
	{
		public DisconnectPacket(Communication connection)
			: base(connection)
		{
			dataFunCode = FunctionCode.Logoff;
		}

		public override void Send()
		{
			dataFlags = 10;

			base.Send();
		}
	}
}
