/*
 * Queues incoming SSH2 packets under a lock so a consumer can take them in arrival order, with
 * readiness signalled through the base handler. OnPacket appends a packet and marks the handler
 * ready. PopPacket removes the oldest packet and resets the FevSynch event once the queue is
 * empty, so waiters block until the next packet arrives. Errors and closure become error and
 * closed states on the base.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using System;
namespace JallaRel.SecureBridge
{
	#pragma warning disable 1591

	[TUnitName("JallaRel.SecureBridge.ScSSH2Packet")]
	public class TSynchronizedSsh2PacketHandler : TSynchronizedHandlerBase
	{
		internal TList FPackets;
		internal TCriticalSection FLockPacket;

		internal bool GetHasPacket()
		{
			return FPackets.Count > 0;
		}

		public TSynchronizedSsh2PacketHandler() : base()
		{
			FLockPacket = new TCriticalSection();
			FPackets = new TList();
		}

		public override void  Dispose()
		{
			if (Disposed_ == false)
			{
				while (HasPacket)
				{
					// Packets still queued at disposal belong to the handler and are freed here,
					// before the list and the lock they depend on.
					TSsh2Packet tempPacket = PopPacket();
					tempPacket.Free();
				}
				FPackets.Free();
				FLockPacket.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		public override void  OnPacket(TSsh2Packet Packet)
		{
			ScUtils.Lock(FLockPacket);
			try
			{
				FPackets.Add(Packet);
				if (FPackets.Count > 0)
					SetReady();
			}
			finally
			{
				ScUtils.Unlock(FLockPacket);
			}
		}

		public override void  OnError(System.Exception Error, string msg)
		{
			SetError(msg);
		}

		public override void  OnClosed()
		{
			SetClosed();
		}

		public TSsh2Packet PopPacket()
		{
			TSsh2Packet tempResult = default(TSsh2Packet);
			ScUtils.Lock(FLockPacket);
			try
			{
				tempResult = null;
				if (FPackets.Count > 0)
				{
					// The result stays null when the queue is empty; a popped packet leaves the
					// list, so the caller must free it.
					tempResult = FPackets[0] as TSsh2Packet;
					FPackets.Remove(tempResult);
					if (FPackets.Count == 0)
						FevSynch.Reset();
				}
			}
			finally
			{
				ScUtils.Unlock(FLockPacket);
			}
			return tempResult;
		}

		[System.ComponentModel.Browsable(false)]
		public bool HasPacket
		{
			get
			{
				return GetHasPacket();
			}
		}

		#region Initialization Section

		#region Unit ScSSH2Packet

		static TSynchronizedSsh2PacketHandler()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScSSH2Packet).TypeHandle);
		}

		#endregion

		#endregion
		#pragma warning restore 1591
	}
}
