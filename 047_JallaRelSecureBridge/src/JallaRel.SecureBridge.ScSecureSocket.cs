/*
 * Wraps a socket so that the same Connect, Send, Receive, Accept and ShutDown calls either go
 * straight to the base TVirtualSocket or, when the options hold a nonzero protocol set, run
 * through a TSocketController that does the secure exchange. ChangeSecurityProtocol checks the
 * options and copies them into FOptions. The controller is built once a TCP connection exists:
 * right away for an already connected socket, or in OnConnect after an outgoing connect. Each
 * secure blocking call is a BeginX call followed by its EndX call. Connect, accept and shutdown
 * each keep their own result field, which allows one pending operation of each kind and is cleared
 * by the matching End call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;
namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSecureSocket")]
	public class TSecureSocket
		: TVirtualSocket
	{
		/// <summary>
		/// Stays null until a secure connection is set up by ChangeSecurityProtocol or OnConnect,
		/// and becomes null again after Close; every secure path reads through it.
		/// </summary>
		internal TSocketController FController;
		/// <summary>
		/// Set only while an accept is pending; BeginAccept refuses a second one while it is
		/// non-null, and EndAccept clears it.
		/// </summary>
		internal TAsyncAcceptResult FAcceptResult;
		/// <summary>
		/// Holds the caller-facing result of a secure connect, from BeginConnect until EndConnect
		/// clears it.
		/// </summary>
		internal TAsyncResult FConnectResult;
		internal TAsyncResult FShutdownResult;
		/// <summary>
		/// Becomes true when a secure receive completes with zero bytes. From then on BeginReceive
		/// throws once the socket is no longer connected.
		/// </summary>
		internal bool FSentShutdownNotification;
		/// <summary>
		/// Set by Close. GetAvailable and Readable check it so they never touch the freed
		/// controller.
		/// </summary>
		internal bool FIsDisposed;
		/// <summary>
		/// Milliseconds. It feeds the socket send and receive timeouts and the controller receive
		/// timeout, and it caps the wait in EndShutdown.
		/// </summary>
		internal int FTimeout;
		internal Borland.Vcl.TNotifyEvent FOnClose;
		
		static TSecureSocket() 
		{
			// Makes the static initializer of the ScSecureSocket unit class run before this class
			// is used.
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSecureSocket).TypeHandle);
		}
		
		/// <summary>
		/// Callback for the raw connect started by BeginConnect. It ends that connect and then
		/// builds the controller on the connected socket. Any failure is stored on FConnectResult
		/// instead of thrown, so EndConnect can rethrow it on the caller's thread.
		/// </summary>
		internal void OnConnect(IAsyncResult ar)
		{
			try
			{
				base.EndConnect(ar);
				this.FController = new TSocketController(this, InternalSocket, this.FOptions);
				this.FController.ReceiveTimeOut = this.Timeout;
			}
			catch (Exception @exception)
			{
				// LastException holds the exception only while it is recorded and is cleared at
				// once.
				Borland.Delphi.Units.System.LastException = @exception;
				this.FConnectResult.AsyncException = @exception;
				Borland.Delphi.Units.System.LastException = null;
			}
			// Runs on both success and failure, so a waiter in EndConnect is always released.
			this.FConnectResult.Notify();
		}
		
		/// <summary>
		/// Callback for the controller's secure shutdown. Errors from EndShutdown are swallowed,
		/// and FShutdownResult is still notified so EndShutdown can return.
		/// </summary>
		internal void OnShutdown(IAsyncResult ar)
		{
			try
			{
				if (this.FController != null)
				{
					this.FController.EndShutdown(ar);
				}
			}
			catch (Exception @exception)
			{
				Borland.Delphi.Units.System.LastException = @exception;
				Borland.Delphi.Units.System.LastException = null;
			}
			if (this.FShutdownResult != null)
			{
				this.FShutdownResult.Notify();
			}
		}
		
		/// <summary>
		/// Wraps each raw accepted socket in a new TSecureSocket built from this listener's
		/// FOptions. Because the accepted socket is already connected, its constructor builds its
		/// controller at once when protocols are set. Failures go to FAcceptResult for EndAccept to
		/// rethrow.
		/// </summary>
		internal void OnAccept(IAsyncResult ar)
		{
			try
			{
				this.FAcceptResult.AcceptedSocket = new TSecureSocket(base.InternalEndAccept(ar), this.FOptions);
			}
			catch (Exception @exception)
			{
				Borland.Delphi.Units.System.LastException = @exception;
				this.FAcceptResult.AsyncException = @exception;
				Borland.Delphi.Units.System.LastException = null;
			}
			this.FAcceptResult.Notify();
		}
		
		internal TScSSLProtocols GetSecureProtocols()
		{
			TScSSLProtocols Result = this.FOptions.Protocols;
			return Result;
		}
		
		/// <summary>
		/// With no controller yet this reports spSsl3 instead of failing. Once connected it reports
		/// what the controller negotiated.
		/// </summary>
		internal TScSSLProtocol GetSecureProtocol()
		{
			TScSSLProtocol Result;
			if (this.FController == null)
			{
				Result = TScSSLProtocol.spSsl3;
			}
			else
			{
				Result = this.FController.SecureProtocol;
			}
			return Result;
		}
		
		internal TScCertificate GetLocalCertificate()
		{
			TScCertificate Result = this.FOptions.Certificate;
			return Result;
		}
		
		/// <summary>
		/// Null until a controller exists, for example before connecting or after Close.
		/// </summary>
		internal TScCertificate GetRemoteCertificate()
		{
			TScCertificate Result;
			if (this.FController == null)
			{
				Result = null;
			}
			else
			{
				Result = this.FController.RemoteCertificate;
			}
			return Result;
		}
		
		/// <summary>
		/// caNone until a controller exists.
		/// </summary>
		internal TScSSLCipherAlgorithm GetActiveEncryption()
		{
			TScSSLCipherAlgorithm Result;
			if (this.FController == null)
			{
				Result = TScSSLCipherAlgorithm.caNone;
			}
			else
			{
				Result = this.FController.ActiveEncryption;
			}
			return Result;
		}
		
		internal TConnectionEnd GetEntity()
		{
			TConnectionEnd Result = this.FOptions.Entity;
			return Result;
		}
		
		internal string GetCommonName()
		{
			string Result = this.FOptions.CommonName;
			return Result;
		}
		
		internal TCredentialVerification GetVerificationType()
		{
			TCredentialVerification Result = this.FOptions.VerificationType;
			return Result;
		}
		
		internal TCertVerifyEventHandler GetVerifier()
		{
			TCertVerifyEventHandler Result = this.FOptions.get_Verifier();
			return Result;
		}
		
		[return : TSecurityFlags]
		internal int GetSecurityFlags()
		{
			int Result = this.FOptions.Flags;
			return Result;
		}
		
		/// <summary>
		/// Does nothing when the value has not changed.
		/// </summary>
		internal void SetTimeout([In] int Value)
		{
			if (Value != this.FTimeout)
			{
				this.FTimeout = Value;
				// A handle of -1 is the invalid-socket value, so OS-level timeouts are applied
				// only to a real socket. The stored value and the controller are still updated.
				if (InternalSocket.Handle != new IntPtr(-1))
				{
					this.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, Value);
					this.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, Value);
				}
				if (this.FController != null)
				{
					this.FController.ReceiveTimeOut = Value;
				}
			}
		}
		
		/// <summary>
		/// In plain mode this is the base socket's count. In secure mode it is the controller's
		/// Available, and after Close it throws SInvalidSocket instead of reading the freed
		/// controller.
		/// </summary>
		protected internal override int GetAvailable()
		{
			int Result;
			if (this.SecureProtocols == 0)
			{
				Result = base.GetAvailable();
			}
			else
			{
				if (this.FIsDisposed)
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidSocket"));
				}
				Result = this.FController.Available;
			}
			return Result;
		}
		
		/// <summary>
		/// Secure mode accepts only blocking sockets: turning blocking off with protocols set
		/// throws SNonBlockingForSSL. Turning it on always reaches the base.
		/// </summary>
		protected internal override void SetBlocking([In] bool Value)
		{
			if ((!Value && this.SecureProtocols != 0))
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNonBlockingForSSL"));
			}
			base.SetBlocking(Value);
		}
		
		public TSecureSocket(AddressFamily AddrFamily, SocketType SockType, ProtocolType ProtType, TSecurityOptions Options)
			: base(AddrFamily, SockType, ProtType)
		{
			// Empty options with Protocols 0 go in first, so the "already secure" check in
			// ChangeSecurityProtocol passes on this first call.
			this.FOptions = new TSecurityOptions(0, null, TConnectionEnd.ceClient, TCredentialVerification.cvAuto, null, "", 0, null);
			this.FSentShutdownNotification = false;
			this.ChangeSecurityProtocol(Options);
		}
		
		/// <summary>
		/// Meant for a socket that is already connected, such as one from accept. With secure
		/// options, the controller is created during construction.
		/// </summary>
		public TSecureSocket(Socket Accepted, TSecurityOptions Options)
			: base(Accepted)
		{
			this.FOptions = new TSecurityOptions(0, null, TConnectionEnd.ceClient, TCredentialVerification.cvAuto, null, "", 0, null);
			this.FSentShutdownNotification = false;
			this.ChangeSecurityProtocol(Options);
		}
		
		/// <summary>
		/// Guarded by Disposed_, so a second call does nothing. Close runs before the options are
		/// freed because it frees the controller, which was built with FOptions.
		/// </summary>
		public override void Dispose()
		{
			if (!this.Disposed_)
			{
				this.Close();
				this.FConnectResult.Free();
				this.FOptions.Free();
				base.Dispose();
				this.Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Can move a plain socket to secure mode only once: after FOptions holds nonzero
		/// protocols, any further call throws SSecureConnNotNormal. Checks run in order before
		/// anything is changed. Secure mode needs TCP, a server needs a certificate, any
		/// certificate needs a private key, both algorithm lists must be non-empty, and manual
		/// verification needs a verifier. Options with Protocols 0 skip these checks and keep the
		/// socket plain.
		/// </summary>
		public void ChangeSecurityProtocol(TSecurityOptions Options)
		{
			if (Options == null)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
			}
			if ((this.FOptions != null && this.FOptions.Protocols != 0))
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSecureConnNotNormal"));
			}
			if ((this.ProtocolType != ProtocolType.Tcp && Options.Protocols != 0))
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSecureConnNotTCP"));
			}
			if (Options.Protocols != 0)
			{
				if ((Options.Entity == TConnectionEnd.ceServer && Options.Certificate == null))
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SServerCertificateEmpty"));
				}
				if (Options.Certificate != null && !Options.Certificate.Key.IsPrivate)
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCertificateMustBePrivate"));
				}
				// A null array counts as length 0, so a null list and an empty list both throw
				// SHaveNoCompression.
				if ((((Options.AllowedCompressionAlgorithms != null) ? Options.AllowedCompressionAlgorithms.Length : 0) == 0))
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SHaveNoCompression"));
				}
				if ((((Options.AllowedCipherAlgorithms != null) ? Options.AllowedCipherAlgorithms.Length : 0) == 0))
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SHaveNoCipher"));
				}
				if ((Options.VerificationType == TCredentialVerification.cvManual && Options.get_Verifier() == null))
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCertVerifyEventHandlerManual"));
				}
			}
			this.FOptions.Assign(Options);
			// If the socket is not yet connected, the controller is created later in OnConnect.
			// Either way ReceiveTimeOut gets the current Timeout.
			if ((Options.Protocols != 0 && this.Connected))
			{
				this.FController = new TSocketController(this, InternalSocket, this.FOptions);
				this.FController.ReceiveTimeOut = this.Timeout;
			}
		}
		
		public override void Connect(IPEndPoint RemoteEP)
		{
			if (this.SecureProtocols == 0)
			{
				base.Connect(RemoteEP);
			}
			else
			{
				// The synchronous secure connect blocks in EndConnect until OnConnect has built
				// the controller or recorded an error.
				this.EndConnect(this.BeginConnect(RemoteEP, null, null));
			}
		}
		
		public override IAsyncResult BeginConnect(IPEndPoint RemoteEP, AsyncCallback Callback, object State)
		{
			IAsyncResult Result;
			if (this.SecureProtocols == 0)
			{
				Result = base.BeginConnect(RemoteEP, Callback, State);
			}
			else
			{
				// Only one secure connect may be pending at a time.
				if (this.FConnectResult != null)
				{
					throw new SocketException(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSocketErr"));
				}
				// The caller gets this object, not the base socket's result. The raw connect
				// reports to OnConnect, which completes it after the controller exists.
				this.FConnectResult = new TAsyncResult(Callback, State, null);
				Result = this.FConnectResult;
				base.BeginConnect(RemoteEP, new AsyncCallback(this.OnConnect), null);
			}
			return Result;
		}
		
		public override void EndConnect(IAsyncResult AsyncResult)
		{
			if (this.SecureProtocols == 0)
			{
				base.EndConnect(AsyncResult);
			}
			else
			{
				// The checks run in order: a null argument, then no connect pending, then a result
				// from some other call.
				if (AsyncResult == null)
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
				}
				if (this.FConnectResult == null)
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
				}
				if (AsyncResult != this.FConnectResult)
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvInputArgs"));
				}
				if (!this.FConnectResult.IsCompleted)
				{
					this.FConnectResult.AsyncWaitHandle.WaitOne();
				}
				// The exception is read before Free. The field is cleared before the rethrow, so a
				// failed connect still allows a new BeginConnect.
				Exception AsyncException = this.FConnectResult.AsyncException;
				this.FConnectResult.Free();
				this.FConnectResult = null;
				if (AsyncException != null)
				{
					throw AsyncException;
				}
			}
		}
		
		public override int Send([In] byte[] Buffer)
		{
			// A null buffer becomes size 0, which BeginSend refuses in secure mode with
			// SInvInputArgs.
			int Result = this.Send(Buffer, 0, (Buffer != null) ? Buffer.Length : 0, SocketFlags.None);
			return Result;
		}
		
		public override int Send([In] byte[] Buffer, int Offset, int size, SocketFlags SocketFlags)
		{
			int Result;
			if (this.SecureProtocols == 0)
			{
				Result = base.Send(Buffer, Offset, size, SocketFlags);
			}
			else
			{
				Result = this.EndSend(this.BeginSend(Buffer, Offset, size, SocketFlags, null, null));
			}
			return Result;
		}
		
		/// <summary>
		/// Secure sends need a connected socket and at least one byte. With Buffer length 10,
		/// Offset 8 and Size 3, 3 &gt; 10 − 8 = 2 fails the range check. Offset 10 also fails,
		/// because Offset must be below the length. SocketFlags is not passed to the controller.
		/// </summary>
		public override IAsyncResult BeginSend([In] byte[] Buffer, int Offset, int Size, SocketFlags SocketFlags, AsyncCallback Callback, object State)
		{
			IAsyncResult Result;
			if (this.SecureProtocols == 0)
			{
				Result = base.BeginSend(Buffer, Offset, Size, SocketFlags, Callback, State);
			}
			else
			{
				if (!this.Connected)
				{
					throw new SocketException(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSocketErr"));
				}
				if (Size == 0)
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvInputArgs"));
				}
				if ((Offset < 0 || Offset >= ((Buffer != null) ? Buffer.Length : 0) || (Size > ((Buffer != null) ? Buffer.Length : 0) - Offset || Size < 0)))
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvInputArgs"));
				}
				Result = this.FController.BeginSend(Buffer, Offset, Size, Callback, State);
			}
			return Result;
		}
		
		/// <summary>
		/// Asks the controller for the transfer item of this send, rethrows any error stored on it,
		/// and frees the item in the finally block.
		/// </summary>
		public override int EndSend(IAsyncResult AsyncResult)
		{
			TTransferItem Item;
			int Result;
			if (this.SecureProtocols == 0)
			{
				Result = base.EndSend(AsyncResult);
			}
			else
			{
				if (AsyncResult == null)
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
				}
				Result = 0;
				Item = this.FController.EndSend(AsyncResult);
				try
				{
					if (Item == null)
					{
						throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
					}
					if (Item.AsyncResult.AsyncException != null)
					{
						throw Item.AsyncResult.AsyncException;
					}
					// A send still in progress reports the bytes moved so far. A completed send
					// reports the full requested size (OriginalSize).
					if (!Item.AsyncResult.IsCompleted)
					{
						Result = Item.Transferred;
					}
					else
					{
						Result = Item.OriginalSize;
					}
				}
				finally
				{
					Item.Free();
				}
			}
			return Result;
		}
		
		public override int Receive(ref byte[] Buffer)
		{
			int Result = this.Receive(ref Buffer, 0, (Buffer != null) ? Buffer.Length : 0, SocketFlags.None);
			return Result;
		}
		
		public override int Receive(ref byte[] Buffer, int Offset, int Size, SocketFlags SocketFlags)
		{
			int Result;
			if (this.SecureProtocols == 0)
			{
				Result = base.Receive(ref Buffer, Offset, Size, SocketFlags);
			}
			else
			{
				Result = this.EndReceive(this.BeginReceive(ref Buffer, Offset, Size, SocketFlags, null, null));
			}
			return Result;
		}
		
		public override IAsyncResult BeginReceive(ref byte[] Buffer, int Offset, int Size, SocketFlags SocketFlags, AsyncCallback Callback, object State)
		{
			IAsyncResult Result;
			if (this.SecureProtocols == 0)
			{
				Result = base.BeginReceive(ref Buffer, Offset, Size, SocketFlags, Callback, State);
			}
			else
			{
				// A secure receive is refused only when both are true: a zero-byte receive was
				// already seen and the socket is disconnected.
				if ((!this.Connected && this.FSentShutdownNotification))
				{
					throw new SocketException(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSocketErr"));
				}
				Result = this.FController.BeginReceive(Buffer, Offset, Size, Callback, State);
			}
			return Result;
		}
		
		public override int EndReceive(IAsyncResult AsyncResult)
		{
			TTransferItem Item;
			int Result;
			if (this.SecureProtocols == 0)
			{
				Result = base.EndReceive(AsyncResult);
			}
			else
			{
				if (AsyncResult == null)
				{
					throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
				}
				Result = 0;
				Item = this.FController.EndReceive(AsyncResult);
				try
				{
					if (Item == null)
					{
						throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
					}
					if (Item.AsyncResult.AsyncException != null)
					{
						throw Item.AsyncResult.AsyncException;
					}
					// A completed receive with zero bytes is taken as the peer's shutdown. It is
					// remembered so that later receives on a disconnected socket fail in
					// BeginReceive.
					if ((Item.Transferred == 0 && Item.AsyncResult.IsCompleted))
					{
						this.FSentShutdownNotification = true;
					}
					Result = Item.Transferred;
				}
				finally
				{
					Item.Free();
				}
			}
			return Result;
		}
		
		/// <summary>
		/// The how argument is ignored. The socket always goes through BeginShutdown, which shuts
		/// down both directions in plain mode and runs the controller's shutdown in secure mode.
		/// </summary>
		public override void ShutDown(SocketShutdown how)
		{
			this.EndShutdown(this.BeginShutdown(null, null));
		}
		
		public IAsyncResult BeginShutdown(AsyncCallback Callback, object State)
		{
			TAsyncResult Result = null;
			// Only one shutdown may be pending; EndShutdown clears the field.
			if (this.FShutdownResult != null)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
			}
			Result = new TAsyncResult(Callback, State, null);
			this.FShutdownResult = Result;
			// On a socket that is not connected the result completes at once. In plain mode it
			// completes right after the base shutdown. In secure mode OnShutdown completes it.
			if (!this.Connected)
			{
				Result.Notify(null);
			}
			else
			{
				if (this.SecureProtocols == 0)
				{
					base.ShutDown(SocketShutdown.Both);
					Result.Notify(null);
				}
				else
				{
					this.FController.BeginShutdown(new AsyncCallback(this.OnShutdown), null);
				}
			}
			return Result;
		}
		
		public void EndShutdown(IAsyncResult AsyncResult)
		{
			TAsyncResult SR;
			if (AsyncResult == null)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
			}
			if (this.FShutdownResult == null)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
			}
			if (AsyncResult != this.FShutdownResult)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
			}
			SR = this.FShutdownResult;
			// The wait is capped at FTimeout milliseconds. At the default of 0 it only checks the
			// handle. The result is released whether or not it completed, and no error is reported
			// here.
			if (!SR.IsCompleted)
			{
				SR.AsyncWaitHandle.WaitOne(this.FTimeout, false);
			}
			this.FShutdownResult = null;
		}
		
		public override TVirtualSocket Accept()
		{
			TVirtualSocket Result = this.EndAccept(this.BeginAccept(null, null));
			return Result;
		}
		
		/// <summary>
		/// Works the same in plain and secure mode: every accepted socket is wrapped in OnAccept. A
		/// second accept while one is pending throws.
		/// </summary>
		public override IAsyncResult BeginAccept(AsyncCallback Callback, object State)
		{
			IAsyncResult Result;
			if (this.FAcceptResult != null)
			{
				throw new SocketException(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSocketErr"));
			}
			this.FAcceptResult = new TAsyncAcceptResult(Callback, State, null);
			base.BeginAccept(new AsyncCallback(this.OnAccept), null);
			Result = this.FAcceptResult;
			return Result;
		}
		
		public override TVirtualSocket EndAccept(IAsyncResult AsyncResult)
		{
			TAsyncAcceptResult ASR;
			TVirtualSocket Result;
			if (AsyncResult == null)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
			}
			if (this.FAcceptResult == null)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
			}
			if (AsyncResult != this.FAcceptResult)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvInputArgs"));
			}
			ASR = this.FAcceptResult;
			if (!ASR.IsCompleted)
			{
				ASR.AsyncWaitHandle.WaitOne();
			}
			// Cleared before any rethrow, so a failed accept does not block the next BeginAccept.
			this.FAcceptResult = null;
			if (ASR.AsyncException != null)
			{
				throw ASR.AsyncException;
			}
			Result = ASR.AcceptedSocket;
			return Result;
		}
		
		/// <summary>
		/// Closes the base socket first, then frees the controller once; FIsDisposed keeps later
		/// calls from freeing it again.
		/// </summary>
		public override void Close()
		{
			base.Close();
			if (!this.FIsDisposed)
			{
				this.FController.Free();
				this.FController = null;
				this.FIsDisposed = true;
			}
		}
		
		/// <summary>
		/// Polling the raw socket could not reflect secure data, so it is refused whenever
		/// protocols are set.
		/// </summary>
		public override bool Poll(int MicroSeconds, SelectMode SelectMode)
		{
			if (this.SecureProtocols != 0)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SPollForSSL"));
			}
			bool Result = base.Poll(MicroSeconds, SelectMode);
			return Result;
		}
		
		/// <summary>
		/// Secure mode only. Returns true once at least DataLen bytes are available from the
		/// controller, waiting up to MillisecondsTimeout. It returns false without waiting if the
		/// timeout is 0 or negative or the socket is disconnected, and false after Close.
		/// </summary>
		public bool Readable([In] int DataLen, [DefaultParameterValue(2147483647)] int MillisecondsTimeout)
		{
			if (this.SecureProtocols == 0)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
			}
			bool Result = false;
			if (!this.FIsDisposed)
			{
				if (this.FController == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSecureSocket.pas", 681);
				}
				ManualResetEvent Handle = this.FController.WaitDataHandle(DataLen);
				// A null handle from WaitDataHandle is taken to mean the data can be read now.
				if (Handle == null)
				{
					Result = true;
				}
				else
				{
					if ((this.Connected && MillisecondsTimeout > 0))
					{
						// Tick counts are unsigned, so the subtraction below stays correct when
						// the counter wraps. For example, a start of 4294967290 and a current
						// value of 10 give an elapsed time of 16.
						uint TimeElapsed = Windows.GetTickCount();
						// The handle is signalled and then reset, and the data amount is checked
						// again each time. This repeats until there is enough data, the overall
						// timeout passes, a wait times out, or the connection drops. A final check
						// then gives the answer.
						while ((Handle.WaitOne(MillisecondsTimeout, false) && this.Connected))
						{
							Result = this.FController.Available >= DataLen;
							if ((Windows.GetTickCount() - TimeElapsed > (uint)MillisecondsTimeout || Result))
							{
								return Result;
							}
							Handle.Reset();
						}
						Result = this.FController.Available >= DataLen;
					}
				}
			}
			return Result;
		}
		
		/// <summary>
		/// Needs a connected socket with a controller, so it fails on a plain or closed socket. It
		/// only asks the controller to queue a renegotiation.
		/// </summary>
		public void QueueRenegotiate()
		{
			if (!this.Connected)
			{
				throw new SocketException(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSocketErr"));
			}
			if (this.FController == null)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidOperation"));
			}
			this.FController.QueueRenegotiate();
		}
		
		/// <summary>
		/// These constructors do not set FOptions or FSentShutdownNotification, unlike the ones
		/// that take TSecurityOptions.
		/// </summary>
		public TSecureSocket(AddressFamily AddrFamily, SocketType SockType, ProtocolType ProtType)
			: base(AddrFamily, SockType, ProtType)
		{
		}
		
		public TSecureSocket(Socket ASocket)
			: base(ASocket)
		{
		}
		
		public TSecureSocket()
		{
		}
		
		/// <summary>
		/// Zero means plain mode. Almost every method checks this value to choose between the base
		/// socket and the controller.
		/// </summary>
		[Browsable(false)]
		public TScSSLProtocols SecureProtocols
		{
			get
			{
				TScSSLProtocols Result = this.GetSecureProtocols();
				return Result;
			}
		}
		
		[Browsable(false)]
		public TScSSLProtocol SecureProtocol
		{
			get
			{
				TScSSLProtocol Result = this.GetSecureProtocol();
				return Result;
			}
		}
		
		[Browsable(false)]
		public TScCertificate LocalCertificate
		{
			get
			{
				TScCertificate Result = this.GetLocalCertificate();
				return Result;
			}
		}
		
		[Browsable(false)]
		public TScCertificate RemoteCertificate
		{
			get
			{
				TScCertificate Result = this.GetRemoteCertificate();
				return Result;
			}
		}
		
		[Browsable(false)]
		public TScSSLCipherAlgorithm ActiveEncryption
		{
			get
			{
				TScSSLCipherAlgorithm Result = this.GetActiveEncryption();
				return Result;
			}
		}
		
		[Browsable(false)]
		public TConnectionEnd Entity
		{
			get
			{
				TConnectionEnd Result = this.GetEntity();
				return Result;
			}
		}
		
		[Browsable(false)]
		public string CommonName
		{
			get
			{
				string Result = this.GetCommonName();
				return Result;
			}
		}
		
		[Browsable(false)]
		public TCredentialVerification VerificationType
		{
			get
			{
				TCredentialVerification Result = this.GetVerificationType();
				return Result;
			}
		}
		
		[Browsable(false)]
		public TCertVerifyEventHandler Verifier
		{
			// Runs under a lock on this instance.
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				TCertVerifyEventHandler Result = this.GetVerifier();
				return Result;
			}
		}
		
		[Browsable(false)]
		[TSecurityFlags]
		public int SecurityFlags
		{
			[return: TSecurityFlags]
			get
			{
				int Result = this.GetSecurityFlags();
				return Result;
			}
		}
		
		/// <summary>
		/// Setting this goes through SetTimeout, so the value reaches the OS socket and the
		/// controller as well as the field.
		/// </summary>
		[Browsable(false)]
		public int Timeout
		{
			get
			{
				int Result = this.FTimeout;
				return Result;
			}
			[param: In]
			set
			{
				this.SetTimeout(value);
			}
		}
		
		[Browsable(false)]
		public int Available
		{
			get
			{
				int Result = this.GetAvailable();
				return Result;
			}
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public Borland.Vcl.TNotifyEvent get_OnClose()
		{
			Borland.Vcl.TNotifyEvent Result = this.FOnClose;
			return Result;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnClose(Borland.Vcl.TNotifyEvent Value)
		{
			this.FOnClose = Value;
		}
		
		[Browsable(false)]
		public event Borland.Vcl.TNotifyEvent OnClose
		{
			// Replaces the stored handler instead of adding to it, so only the most recently added
			// handler is kept.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.set_OnClose(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// Clears the handler only if the one being removed is the one currently stored.
				if (this.FOnClose == value)
				{
					this.set_OnClose(null);
				}
			}
		}
	}
}
