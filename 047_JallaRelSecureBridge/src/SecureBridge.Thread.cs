/*
 * Background threads move bytes between sockets, SSH channels and a launched process.
 * PollingThread drains a channel's async write buffer through DirectWrite. ReceiveThread accepts
 * TCP connections and hands each socket, with a new direct channel, to a flow list capped at 32.
 * DerivedWorkerThread copies socket input into a channel and ChildWorkerThread copies channel data
 * out to a socket. SenderThread only keeps reading a channel, and ReaderThread forwards a
 * process's stderr and stdout, then sends its exit code.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl.Units;
using Borland.Vcl;

namespace JallaRel.SecureBridge
{
	internal partial class PollingThread : TCRThread
	{
		/// <summary>
		/// Each pass waits for buffered data, reads up to 65536 bytes and writes them straight to
		/// the channel; a short write raises EScError, which is then handled in the catch below.
		/// </summary>
		protected internal override void InternalExecute()
		{
			if (FChannel == null) {
				Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 390);
			}
			ManualResetEvent LHandle;
			bool LReady = default(bool);
			int LReaded = 0;
			int LWroten = 0;
			byte[] LBuffer = new byte[65536];

			while (!Terminated)
			{
				try
				{
					// A null handle means there is nothing to wait on, so the buffer is treated as
					// ready and only DataLength decides.
					LHandle = FChannel.AsyncWriteBuffer.WaitDataHandle(1);
					if (LHandle != null) {
						LReady = LHandle.WaitOne();
					} else {
						LReady = true;
					}
					
					// Waking to an empty buffer terminates the thread instead of waiting again.
					if (LReady && (FChannel.AsyncWriteBuffer.DataLength > 0))
					{
						LReaded = FChannel.AsyncWriteBuffer.Read(LBuffer, 0, 65536);
						LWroten = FChannel.DirectWrite(LBuffer, 0, LReaded);
						if (LWroten != LReaded)
						{
							throw new EScError(ScConsts.SCannotSendData);
						}
					}
					else
					{
						Terminate();
					}
				}
				catch (Exception LException)
				{
					Borland.Delphi.Units.System.LastException = LException;
					// EAbort is dropped silently; any other exception goes to the owning
					// TSSHThreadWrapper, and the loop keeps running unless termination was
					// requested.
					if (!(LException is EAbort))
					{
						TSSHThreadWrapper SSHThreadWrapper = (FOwner as TSSHThreadWrapper);
						SSHThreadWrapper.DoException(LException);
					}
					Borland.Delphi.Units.System.LastException = null;
				}
			}
		}
		
		public PollingThread(TCRThreadWrapper Owner) : base(Owner)
		{
		}
	}
	
	internal partial class ReceiveThread : TCRThread
	{
		protected internal TListRWFlows FListThreads;
		protected internal Socket FListenSocket;
		
		/// <summary>
		/// Blocks on the listening socket, turns each accepted connection into a socket-and-channel
		/// flow, and clears every flow when the loop ends.
		/// </summary>
		protected internal override void InternalExecute()
		{
			if (FChannel == null) {
				Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 2041);
			}
			
			try
			{
				while (!Terminated())
				{
					// Poll(-1) waits with no timeout, so Terminated is checked again after waking
					// before any Accept.
					if ((FListenSocket.Poll(-1, SelectMode.SelectRead)) && (!Terminated()))
					{
						try
						{
							TScSSHChannel LChannel = (TScSSHChannel)null;
							Socket LRemoteSocket = FListenSocket.Accept();
							try
							{
								FChannel.DoSocketConnect(this, (IPEndPoint)LRemoteSocket.RemoteEndPoint);
								// With 32 or more flows the connection is still reported as
								// connected, then at once reported as disconnected and closed, and
								// continue skips creating a flow.
								if (FListThreads.FlowCount >= 32)
								{
									try
									{
										FChannel.DoSocketDisconnect(this, (IPEndPoint)LRemoteSocket.RemoteEndPoint);
										LRemoteSocket.Close();
									}
									finally
									{
										TObjectHelper.Free(LRemoteSocket);
										LRemoteSocket = null;
									}
									Borland.Delphi.Units.System.LastException = null;
									continue;
								}
								
								// The new channel has no owner component and copies host, port,
								// timeout, client and error handler from the listening channel
								// before Connected is set to true.
								LChannel = new TScSSHChannel((System.ComponentModel.Component)null);
								LChannel.Direct = true;
								LChannel.DestHost = FChannel.DestHost;
								LChannel.DestPort = FChannel.DestPort;
								LChannel.Timeout = FChannel.Timeout;
								LChannel.Client = FChannel.Client;
								LChannel.FOnChannelError = FChannel.FOnChannelError;
								LChannel.Connected = true;
								// Disconnects of the new channel are reported through the
								// listening channel's DoSocketDisconnect.
								LChannel.set_OnSocketDisconnect(FChannel.DoSocketDisconnect);
							}
							catch (Exception LConnectException)
							{
								// On a setup failure the socket is reported as disconnected and
								// freed, a partly built channel is freed, and the rethrow reaches
								// the outer handler, which calls OnError if it is assigned.
								Borland.Delphi.Units.System.LastException = LConnectException;
								FChannel.DoSocketDisconnect(this, (IPEndPoint)LRemoteSocket.RemoteEndPoint);
								TObjectHelper.Free(LRemoteSocket);
								if (LChannel != null) {
									LChannel.Free();
								}
								throw;
							}
							
							// From here the flow list holds the socket and the channel.
							FListThreads.CreateFlow(LRemoteSocket, LChannel);
							
						}
						catch(Exception LException)
						{
							Borland.Delphi.Units.System.LastException = LException;
							if (FChannel.get_OnError() != null) {
								FChannel.get_OnError()(FChannel, LException);
							}
							
							Borland.Delphi.Units.System.LastException = null;
						}
					}
					else
					{
						// When Poll returns without a connection to accept, the thread stops only
						// if the SSH client has disconnected.
						if (!FChannel.Client.Connected)
						{
							Terminate();
						}
					}
				}
			}
			finally
			{
				FListThreads.ClearFlows();
			}
		}
		
		public ReceiveThread(TCRThreadWrapper Owner) : base(Owner)
		{
			FListThreads = new TListRWFlows();
			FListenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		}
		
		/// <summary>
		/// The Disposed_ guard makes repeated calls do nothing; the listen socket and flow list are
		/// freed before base.Destroy.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				TObjectHelper.Free(FListenSocket);
				FListThreads.Free();
				
				base.Destroy();
				
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Exposes the base Terminated flag as a method, which is the form the loop conditions in
		/// this class call.
		/// </summary>
		public bool Terminated()
		{
			return base.Terminated;
		}
		
		/// <summary>
		/// Binds the socket created in the constructor and listens with a backlog of 5;
		/// InternalExecute polls this same socket.
		/// </summary>
		public void Listen(string Host, int Port)
		{
			ScSSHSocket.BindSocket(FListenSocket, Host, Port);
			FListenSocket.Listen(5);
		}
	}
	
	internal partial class DerivedWorkerThread : ClientSocketThread
	{
		protected internal TListRWFlows FOwnerList;
		
		/// <summary>
		/// Copies data from the client socket into the channel until the socket disconnects, a read
		/// returns 0 bytes, or the thread is terminated.
		/// </summary>
		protected internal override void InternalExecute()
		{
			if ((FFromClientSocket == null) || (FChannel == null)) {
				Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 1629);
			}
			
			try
			{
				int LReaded = 0;
				byte[] LBuffer = new byte[65536];

				while (!Terminated)
				{
					if (FFromClientSocket.Connected)
					{
						// Poll(-1) blocks until the socket is readable; Receive returning 0 means
						// the peer closed the connection, which ends the loop.
						if (FFromClientSocket.Poll(-1, SelectMode.SelectRead))
						{
							LReaded = FFromClientSocket.Receive(LBuffer);
							if (LReaded > 0)
							{
								if (FChannel.WriteBuffer(LBuffer, 0, LReaded) != LReaded)
								{
									throw new EScError(ScConsts.SCannotSendData);
								}
							}
							else
							{
								Terminate();
							}
						}
					} else {
						Terminate();
					}
				}
			}
			catch (Exception LException)
			{
				Borland.Delphi.Units.System.LastException = LException;
				// A SocketException with error code 10038 is not reported; every other exception
				// goes to the channel's DoError.
				if ((!((LException is SocketException)) || ((LException as SocketException).ErrorCode != 10038)))
				{
					FChannel.DoError(this, LException);
				}
				Borland.Delphi.Units.System.LastException = null;
			}
			finally
			{
				// Whatever the outcome, the channel is disconnected, the paired write flow is
				// stopped and FOwnerList's flow count is lowered by one.
				FChannel.DoDisconnect();
				FWriteFlow.Terminate();
				FOwnerList.FFlowCount--;
			}
		}
		
		/// <summary>
		/// Frees the client socket and channel this thread holds, once only, before base.Destroy.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				TObjectHelper.Free(FFromClientSocket);
				FChannel.Free();
				base.Destroy();
				
				Disposed_ = true;
			}
		}
		
		public DerivedWorkerThread(TCRThreadWrapper Owner) : base(Owner)
		{
		}
	}
	
	internal partial class ChildWorkerThread : ClientSocketThread
	{
		/// <summary>
		/// Copies data in the other direction: whatever the channel has is sent to the client
		/// socket until the channel disconnects.
		/// </summary>
		protected internal override void InternalExecute()
		{
			if ((FFromClientSocket == null) || (FChannel == null)) {
				Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 1670);
			}
			
			try
			{
				int LReaded = 0;
				byte[] LBuffer = new byte[65536];

				while (!Terminated)
				{
					// LBuffer is passed by ref, so ReadAllBuffer can reassign it; a zero count
					// while still connected just loops again.
					LReaded = FChannel.ReadAllBuffer(ref LBuffer);
					if (LReaded > 0)
					{
						FFromClientSocket.Send(LBuffer, 0, LReaded, SocketFlags.None);
					}
					else if (!FChannel.Connected)
					{
						Terminate();
					}
				}
			}
			catch (Exception LException)
			{
				Borland.Delphi.Units.System.LastException = LException;
				FChannel.DoError(this, LException);
				Borland.Delphi.Units.System.LastException = null;
			}
			finally
			{
				// The disconnect is reported with the socket's remote endpoint before Close, while
				// that endpoint can still be read.
				FChannel.DoSocketDisconnect(this, (IPEndPoint)FFromClientSocket.RemoteEndPoint);
				FFromClientSocket.Close();
			}
		}
		
		public ChildWorkerThread(TCRThreadWrapper Owner) : base(Owner)
		{
		}
	}
	
	internal partial class SenderThread : TCRThread
	{
		/// <summary>
		/// Keeps reading the channel and ignores the returned count; the loop ends when the channel
		/// disconnects or an exception is passed to DoError.
		/// </summary>
		protected internal override void InternalExecute()
		{
			if (FChannel == null) {
				Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 1707);
			}
			
			try
			{
				byte[] LBuffer = new byte[65536];

				while (!Terminated)
				{
					FChannel.ReadAllBuffer(ref LBuffer);
					if (!FChannel.Connected)
					{
						Terminate();
					}
				}
			}
			catch (Exception LException)
			{
				Borland.Delphi.Units.System.LastException = LException;
				FChannel.DoError(this, LException);
				Borland.Delphi.Units.System.LastException = null;
			}
		}
		
		public override void Destroy()
		{
			if (!Disposed_) {
				FChannel.Free();
				base.Destroy();
				
				Disposed_ = true;
			}
		}
		
		public SenderThread(TCRThreadWrapper Owner) : base(Owner)
		{
		}
	}
	
	internal partial class ReaderThread : TCRThread
	{
		protected internal ProcessLauncher FShell;
		
		/// <summary>
		/// Forwards the launched process's output to the channel while the process is active or
		/// still has pending output, then reports its exit code.
		/// </summary>
		protected internal override void InternalExecute()
		{
			if ((FChannel == null) || (FShell == null)) {
				Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 1741);
			}
			
			int LReaded = 0;
			byte[] LBuffer = new byte[16384];

			try
			{
				try
				{
					int LExitCode = 0;
					while (!Terminated && (FShell.IsActive() || FShell.HasPendingOutput() || FShell.HasPendingErr()))
					{
						// Drains stderr and then stdout, up to 16384 bytes each per pass, into the
						// same channel, so both streams share one output.
						while (FShell.HasPendingOutput() || FShell.HasPendingErr())
						{
							// reading stderr

							LReaded = (int)FShell.ReadErr(ref LBuffer, 16384u);
							if ((LReaded > 0) && (FChannel.WriteBuffer(LBuffer, 0, LReaded) != LReaded))
							{
								throw new EScError(ScConsts.SCannotSendData);
							}
							
							// reading stdout

							LReaded = (int)FShell.ReadOutput(ref LBuffer, 16384u);
							if ((LReaded > 0) && (FChannel.WriteBuffer(LBuffer, 0, LReaded) != LReaded))
							{
								throw new EScError(ScConsts.SCannotSendData);
							}
						}
						// A 100 ms pause between checks keeps the outer loop from spinning while
						// the process runs without output.
						SysUtils.Sleep(100);
					}
					// The exit status is sent only when FStream is set, which is cast to
					// TSsh2Channel for SendExitStatus.
					LExitCode = (int)FShell.Close();
					
					if (FChannel.FStream != null) 
						((TSsh2Channel)FChannel.FStream).SendExitStatus(LExitCode);
				}
				catch (Exception LException)
				{
					Borland.Delphi.Units.System.LastException = LException;
					FChannel.DoError(this, LException);
					Borland.Delphi.Units.System.LastException = null;
				}
			}
			finally
			{
				// Disconnects the channel even after an error, and stops the session read flow if
				// one is attached.
				FChannel.DoDisconnect();
				if (FReadSessionChannelFlow != null)
					FReadSessionChannelFlow.Terminate();
			}
		}
		
		/// <summary>
		/// Frees the channel and the launched process, once only, before base.Destroy.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_) {
				FChannel.Free();
				FShell.Free();
				base.Destroy();
				
				Disposed_ = true;
			}
		}
		
		public ReaderThread(TCRThreadWrapper Owner) : base(Owner)
		{
		}
	}
}
