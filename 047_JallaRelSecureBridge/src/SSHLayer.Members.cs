// Members of the SSH layer that its files call but declare nowhere: the class references its thread wrappers make their
// threads from, the channel reader thread of non-blocking channels, the process launcher's Close, the collections'
// typed items, the server's key exchange INIT and listener start. Written from their callers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	/// <summary>Reads a non-blocking channel: each time data waits, the owner's OnSendEvent runs with the channel.</summary>
	internal partial class OwnerThread : TCRThread
	{
		internal TScSSHCustomChannel FChannel;

		protected internal override void InternalExecute()
		{
			while (!Terminated)
			{
				try
				{
					// Readable waits for the first byte; false means the channel closed.
					if (FChannel.Readable(1) && !Terminated)
						SendEvent(FChannel);
					else
						Terminate();
				}
				catch (Exception E)
				{
					Borland.Delphi.Units.System.LastException = E;
					if (!(E is EAbort))
						(FOwner as TSSHThreadWrapper).DoException(E);
					Borland.Delphi.Units.System.LastException = null;
				}
			}
		}

		public OwnerThread(TCRThreadWrapper Owner) : base(Owner) { }

		public class OwnerThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly OwnerThreadFactory Instance = new OwnerThreadFactory();
			public OwnerThreadFactory() { FInstanceTypeHandle = typeof(OwnerThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new OwnerThread(Owner); }
		}
	}

	internal partial class PollingThread
	{
		public class PollingThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly PollingThreadFactory Instance = new PollingThreadFactory();
			public PollingThreadFactory() { FInstanceTypeHandle = typeof(PollingThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new PollingThread(Owner); }
		}
	}

	internal partial class ReceiveThread
	{
		public class ReceiveThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly ReceiveThreadFactory Instance = new ReceiveThreadFactory();
			public ReceiveThreadFactory() { FInstanceTypeHandle = typeof(ReceiveThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new ReceiveThread(Owner); }
		}
	}

	internal partial class DerivedWorkerThread
	{
		public class DerivedWorkerThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly DerivedWorkerThreadFactory Instance = new DerivedWorkerThreadFactory();
			public DerivedWorkerThreadFactory() { FInstanceTypeHandle = typeof(DerivedWorkerThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new DerivedWorkerThread(Owner); }
		}
	}

	internal partial class ChildWorkerThread
	{
		public class ChildWorkerThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly ChildWorkerThreadFactory Instance = new ChildWorkerThreadFactory();
			public ChildWorkerThreadFactory() { FInstanceTypeHandle = typeof(ChildWorkerThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new ChildWorkerThread(Owner); }
		}
	}

	internal partial class SenderThread
	{
		public class SenderThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly SenderThreadFactory Instance = new SenderThreadFactory();
			public SenderThreadFactory() { FInstanceTypeHandle = typeof(SenderThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new SenderThread(Owner); }
		}
	}

	internal partial class ReaderThread
	{
		public class ReaderThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly ReaderThreadFactory Instance = new ReaderThreadFactory();
			public ReaderThreadFactory() { FInstanceTypeHandle = typeof(ReaderThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new ReaderThread(Owner); }
		}
	}

	internal partial class MonitorThread
	{
		public class MonitorThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly MonitorThreadFactory Instance = new MonitorThreadFactory();
			public MonitorThreadFactory() { FInstanceTypeHandle = typeof(MonitorThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new MonitorThread(Owner); }
		}
	}

	internal partial class ServerAcceptThread
	{
		public class ServerAcceptThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly ServerAcceptThreadFactory Create = new ServerAcceptThreadFactory();
			public ServerAcceptThreadFactory() { FInstanceTypeHandle = typeof(ServerAcceptThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new ServerAcceptThread(Owner); }
		}
	}

	internal partial class WrapperThread
	{
		public class WrapperThreadFactory : TCRThread.TCRThreadFactory
		{
			public static readonly WrapperThreadFactory Instance = new WrapperThreadFactory();
			public WrapperThreadFactory() { FInstanceTypeHandle = typeof(WrapperThread).TypeHandle; FClassParent = TCRThread.TCRThreadFactory.Instance; }
			public override object CreateInstance(TCRThreadWrapper Owner) { return new WrapperThread(Owner); }
		}
	}

	partial class ProcessLauncher
	{
		/// <summary>Releases the process, its token and the pipe ends; the process's exit code (0 when none ran). A second call does nothing.</summary>
		public uint Close()
		{
			uint ExitCode = 0;
			if (FhProcess != 0)
			{
				Windows.GetExitCodeProcess((IntPtr)FhProcess, out ExitCode);
				Windows.CloseHandle((IntPtr)FhProcess);
				FhProcess = 0;
			}
			foreach (IntPtr h in new[] { FhStdInRead, FhStdInWrite, FhStdOutRead, FhStdOutWrite, FhStdErrRead, FhStdErrWrite, FhToken })
				if (h != IntPtr.Zero)
					Windows.CloseHandle(h);
			FhStdInRead = FhStdInWrite = FhStdOutRead = FhStdOutWrite = FhStdErrRead = FhStdErrWrite = FhToken = IntPtr.Zero;
			return ExitCode;
		}
	}

	public partial class TScSSHChannelInfo
	{
		public void Free() { TObjectHelper.Free(this); }
	}

	public partial class TScSSHCiphers
	{
		/// <summary>The cipher items in order.</summary>
		public IList<TScSSHCipherItem> Items { get { return FItems.ConvertAll(i => (TScSSHCipherItem)i); } }
	}

	public partial class TScSSHHostKeyAlgorithms
	{
		/// <summary>The host key algorithm items in order.</summary>
		public IList<TScSSHHostKeyAlgorithmItem> Items { get { return FItems.ConvertAll(i => (TScSSHHostKeyAlgorithmItem)i); } }
	}

	public partial class TSsh2Connection
	{
		/// <summary>The password is not kept past authentication: the connection's copy of the settings drops it.</summary>
		internal static void FreeConnectionParam(TSsh2Connection Self)
		{
			Self.FParam._Password = null;
		}
	}

	public partial class TKeyExchangerServer
	{
		/// <summary>The client's KEXDH_INIT (type 30): its public value e, which SendKEXDHREPLY answers.</summary>
		protected internal void ProcessKEXDHINIT(TSsh2Packet Packet)
		{
			TSSH2DataReader Reader = new TSSH2DataReader(Packet.Data);
			if (Reader.ReadPacketType() != 30)
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SProtocolError"));
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref PublicValue, Reader.ReadAsBigInteger());
		}
	}

	internal partial class ConnEventHandlerImpl
	{
		/// <summary>A component channel over an SSH channel the client opened on this server, sharing its error handler.</summary>
		internal TScSSHChannel NewSSHChannel(TSshChannel Channel)
		{
			TScSSHChannel Result = new TScSSHChannel(null);
			Result.FStream = Channel;
			Result.set_OnError(new TScError(OnError));
			return Result;
		}
	}

	public partial class TScSSHServer
	{
		/// <summary>
		/// Starts the listener: its connection settings are taken from the server's ciphers, host keys (from the storage),
		/// authentications, options and events; then it binds Options.ListenAddress:Port and runs.
		/// </summary>
		protected internal virtual void DoConnect()
		{
			if (FStorage == null)
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotStorage"));
			TSSHThreadWrapper Listen = new TSSHThreadWrapper(WrapperThread.WrapperThreadFactory.Instance, true);
			try
			{
				WrapperThread Listener = (WrapperThread)Listen.Thread;
				TSshConnectionParameter P = Listener.FConnParam;
				P.Random = ScBridge.Random;
				P.SSHServer = this;
				FillCiphers(this, P.ServerCiphers);
				P.PreferableHostKeyAlgorithms = GetHostKeyAlgorithms();
				P.ServerAuthenticationsType = FAuthentications;
				P[TScAsymmetricAlgorithm.aaRSA] = FStorage.Keys.FindKey(FKeyNameRSA);
				P[TScAsymmetricAlgorithm.aaDSA] = FStorage.Keys.FindKey(FKeyNameDSA);
				P.Banner = FOptions.Banner;
				P.AliveCountMax = FOptions.ClientAliveCountMax;
				P.AliveInterval = FOptions.ClientAliveInterval;
				P.TCPKeepAlive = FOptions.TCPKeepAlive;
				string Limit = FOptions.RekeyLimit;
				P.RekeyLimitSize = ScSSHClient.GetRekeyLimitSize(ref Limit);
				P.TimeoutMSec = (long)FTimeout * 1000L > int.MaxValue ? int.MaxValue : FTimeout * 1000;
				P.set_AfterClientConnect(DoAfterClientConnect);
				P.set_AfterClientDisconnect(DoAfterClientDisconnect);
				P.set_OnClientError(DoClientError);
				P.set_BeforeChannelConnect(DoBeforeChannelConnect);
				P.set_AfterChannelDisconnect(DoAfterChannelDisconnect);
				P.set_OnChannelError(DoChannelError);
				P.set_OnDataFromClient(DoDataFromClient);
				P.set_OnDataToClient(DoDataToClient);
				P.set_BeforeShellConnect(DoBeforeShellConnect);
				P.set_AfterShellDisconnect(DoAfterShellDisconnect);
				Listener.FOnError = DoError;
				Listener.FMaxStartups = FOptions.MaxStartups;
				Listener.PrepareListen(FOptions.ListenAddress, FPort, FOptions.TCPKeepAlive);
			}
			catch (Exception)
			{
				Listen.Free();
				throw;
			}
			FThListen = Listen;
			Listen.Resume();
		}
	}
}
