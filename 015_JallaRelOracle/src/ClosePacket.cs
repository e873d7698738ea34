/*
 * Sends a close request carrying one cursor id, then reads reply code bytes until code 9 ends the
 * exchange or code 4 hands the rest of the reply to an OerPacket; the cursor id is reset to 0 only
 * on code 9.
 */
using System.Net.Sockets;

namespace JallaRel.Oracle
{
	internal class ClosePacket : FunPacket
	{
		private short cursorId;
		public ClosePacket(short cursorId, Communication connection)
			: base(connection)
		{
			this.cursorId = cursorId;
			FunCode = FunctionCode.Close;
		}

		public override void Send()
		{
			base.Send();

			writer.WriteInt((int)cursorId);
		}

		public override void ProcessReply()
		{
			bool processed = false;
			while (!processed)
			{
				// Each pass reads one leading code byte, and any value other than 4 or 9 goes to
				// DirectUtils.FatalProtocolError.
				byte code = reader.ReadByte();

				switch (code)
				{
					case 4:
						{
							OerPacket reply = new OerPacket(connection);
							reply.Receive();
							return;
						}
					case 9:
						reader.ReadStatus();
						processed = true;
						cursorId = 0;
						break;
					default:
						DirectUtils.FatalProtocolError(1);
						break;
				}
			}
		}
	}
}
