/*
 * Forwards SSH2 transport events to the owning TSsh2Connection. Each packet goes to
 * AsyncReceivePacket and is then freed, and errors go to the connection's event receiver with the
 * message text dropped. On closure the connection is prepared for closing before the receiver is
 * told.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using System;
namespace JallaRel.SecureBridge
{
	#pragma warning disable 1591

	[TUnitName("JallaRel.SecureBridge.ScSSH2Connection")]
	public class TCallbackSsh2PacketHandler : TSsh2PacketHandler
	{
		internal TSsh2Connection FConnection;

		public TCallbackSsh2PacketHandler(TSsh2Connection con) : base()
		{
			FConnection = con;
		}

		public override void  OnPacket(TSsh2Packet Packet)
		{
			try
			{
				FConnection.AsyncReceivePacket(Packet);
			}
			finally
			{
				// The packet is freed here even when AsyncReceivePacket throws, so the connection
				// must not hold on to it after that call returns.
				Packet.Free();
			}
		}

		public override void  OnError(System.Exception Error, string msg)
		{
			FConnection.EventReceiver.OnError(FConnection, Error);
		}

		public override void  OnClosed()
		{
			FConnection.PrepareConnectionClose();
			FConnection.EventReceiver.OnConnectionClosed();
		}

		#region Initialization Section

		#region Unit ScSSH2Connection

		static TCallbackSsh2PacketHandler()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScSSH2Connection).TypeHandle);
		}

		#endregion

		#endregion
		#pragma warning restore 1591
	}
}
