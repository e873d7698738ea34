/*
 * A client component that opens a TCP connection to a host and port as a TSecureSocket and can
 * switch that socket between plain and secured transport, using certificates looked up by name in
 * an attached TScStorage. The connection parameters are held in fields that the property setters
 * guard: changing one drops any live connection, except Timeout, which is pushed to the open
 * socket. Connect and Disconnect both go through SetConnected, which raises the Before/After
 * events, notifies registered clients and calls DoConnect or DoDisconnect. In NonBlocking mode,
 * DoConnect also starts a reader and a writer thread wrapper, and WriteBuffer queues data in
 * AsyncWriteBuffer instead of sending it directly.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Net;
using System.Net.Sockets;

using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge {
	
	[TUnitName("JallaRel.SecureBridge.ScSSLClient")]
	public partial class TScSSLClient: Component, IDisposable, IVclComponent, IPersistent{

		/// <summary>
		/// Hooked to the cipher suite list's OnChanged in the constructor, so any edit to that list
		/// drops the current connection.
		/// </summary>
		internal void OnPropertyChanged(System.Object Sender){
			Disconnect();
		}
		
		/// <summary>
		/// Null and empty compare equal here. The comparison uses the untrimmed value, but the
		/// trimmed value is stored: with FHostName "h", setting " h " counts as a change,
		/// disconnects, and stores "h" again.
		/// </summary>
		internal void SetHostName([In] string Value){
			
			if (!System.String.Equals(Value ?? "", FHostName ?? "")){
				Disconnect();
				FHostName = Borland.Vcl.Units.SysUtils.Trim(Value);
			}
		}
		
		internal void SetPort([In] int Value){
			if (Value != FPort){
				Disconnect();
				FPort = Value;
			}
		}
		
		/// <summary>
		/// The only connection setter that does not disconnect; it applies the new value to a live
		/// socket at once. The field is in seconds and the socket takes milliseconds.
		/// </summary>
		internal void SetTimeout([In] int Value){
			
			if (Value != FTimeout){
				FTimeout = Value;
				if (FClient != null){
					// The product is computed as a long so it cannot overflow; for example
					// 3,000,000 s gives 3,000,000,000 ms, which is above int.MaxValue and is
					// clamped to 2,147,483,647.
					if (FTimeout*1000L > 0x7fffffff)
						FClient.Timeout = 0x7fffffff;
					else
						FClient.Timeout = FTimeout*1000;
				}
			}
		}
		
		internal void SetCertName([In] string Value){
			if (!System.String.Equals(Value ?? "", FCertName ?? "")){
				Disconnect();
				FCertName = Value;
			}
		}
		
		internal void SetCACertName([In] string Value){
			if (!System.String.Equals(Value ?? "", FCACertName ?? "")){
				Disconnect();
				FCACertName = Value;
			}
		}
		
		/// <summary>
		/// Moves the free notification from the old storage to the new one, so that Notification
		/// can clear this reference when the storage is removed.
		/// </summary>
		internal void SetStorage(TScStorage Value){
			if (!Equals(FStorage, Value)){
				if (FStorage != null)
					FStorage.RemoveFreeNotification(this);
				Disconnect();
				FStorage = Value;
				if (Value != null)
					Value.FreeNotification(this);
			}
		}
		
		/// <summary>
		/// The new mode is applied only to an existing socket; with no client, FIsSecure keeps its
		/// old value, so setting this before connecting has no lasting effect.
		/// </summary>
		internal void SetIsSecure(bool Value){
			if (FIsSecure != Value){
				TSecurityOptions Opt = null;
				try{
					if (Value){
						// Enabling builds client-side options from the current Protocols and
						// cipher suite list, with compression limited to the NULL algorithm.
						Opt = new TSecurityOptions(Protocols, null, TConnectionEnd.ceClient, TCredentialVerification.cvAuto, null, "", 0, null);
						if (Storage != null)
							Opt.Certificate = Storage.Certificates.FindCertificate(CertName);
						Opt.Entity = TConnectionEnd.ceClient;
						Opt.AllowedCipherAlgorithms = FCipherSuites.GetCipherSuites();
						Opt.AllowedCompressionAlgorithms = TCompressionAlgorithm.GetCompressionAlgorithmBytes(TCompressionAlgorithm.CompressionAlgorithmFactory.ClassData, TScSSLCompressionAlgorithm.caNULL_COMPRESSION);
						Opt.Flags = 0;
						// The certificate request handler is installed only when CertName resolves
						// to a certificate in the storage.
						if (Opt.Certificate != null){
							Opt.set_RequestHandler(new TCertRequestEventHandler(CertificateRequestEventHandler));
							Opt.Flags = 1;
						}
						// A CA certificate found under CACertName switches verification to manual,
						// routing the server's certificate through CertificateVerifyEventHandler;
						// otherwise verification stays automatic.
						if (Storage != null && Storage.Certificates.FindCertificate(CACertName) != null){
							Opt.VerificationType = TCredentialVerification.cvManual;
							Opt.set_Verifier(new TCertVerifyEventHandler(CertificateVerifyEventHandler));
						}
						else
							Opt.VerificationType = TCredentialVerification.cvAuto;
					}
					else{
						// Disabling passes options built with default protocol flags to the same
						// ChangeSecurityProtocol call.
						Opt = new TSecurityOptions(default(TScSSLProtocols), null, TConnectionEnd.ceClient, TCredentialVerification.cvAuto, null, "", 0, null);
						Opt.Entity = TConnectionEnd.ceClient;
					}
					
					if (FClient != null){
						FClient.ChangeSecurityProtocol(Opt);
						FIsSecure = Value;
					}
				}
				finally{
					// The options object is freed after ChangeSecurityProtocol returns, on both
					// the success and the failure path.
					Opt.Free();
				}
			}
		}
		
		/// <summary>
		/// Returns true when the list differs from the three suites the constructor adds, in that
		/// order. For example, AES_128, AES_256, 3DES gives true, as does any list whose length is
		/// not 3. stored_CipherSuites uses this result.
		/// </summary>
		internal bool CheckDefaultCipherSuites(){
			int e;
			if ((FCipherSuites.Count == 3 && ((TScSSLCipherSuiteItem)FCipherSuites.get_Items(0)).CipherAlgorithm == TScSSLCipherAlgorithm.caRSA_AES_256_SHA && ((TScSSLCipherSuiteItem)FCipherSuites.get_Items(1)).CipherAlgorithm == TScSSLCipherAlgorithm.caRSA_AES_128_SHA && ((TScSSLCipherSuiteItem)FCipherSuites.get_Items(2)).CipherAlgorithm == TScSSLCipherAlgorithm.caRSA_3DES_168_SHA))
				e = 0;
			else
				e = 1;
			bool Result = e != 0;
			return Result;
		}
		
		/// <summary>
		/// The owned list object is never replaced. A different Value has its items copied in
		/// through Assign, and that also disconnects first.
		/// </summary>
		internal void SetCipherSuites(TScSSLCipherSuites Value){
			
			if (!System.Object.Equals(Value, FCipherSuites)){
				Disconnect();
				FCipherSuites.Assign(Value);
			}
		}
		
		internal void SetProtocols([In] TScSSLProtocols Value){
			if (Value != FProtocols){
				Disconnect();
				FProtocols = Value;
			}
		}
		
		/// <summary>
		/// Drops the connection before the mode changes, because the reader and writer threads are
		/// created only in DoConnect.
		/// </summary>
		internal void SetNonBlocking([In] bool Value){
			if (Value != FNonBlocking){
				SetConnected(false);
				FNonBlocking = Value;
			}
		}
		
		/// <summary>
		/// Set as the socket's OnClose handler in DoConnect, so AfterDisconnect also fires when the
		/// socket closes itself.
		/// </summary>
		internal void DoAfterDisconnect(System.Object Sender){
			
			if (FAfterDisconnect != null)
				FAfterDisconnect(this);
		}
		
		
		/// <summary>
		/// Completes a connect that SetConnected deferred while the component state had bit value 2
		/// set.
		/// </summary>
		protected internal virtual void Loaded(){
			TComponentHelper.Loaded(this);
			try{
				try{
					if (FStreamedConnected)
						SetConnected(true);
				}
				catch (Exception E){
					Borland.Delphi.Units.System.LastException = E;
					System.Exception Ex = E;
					// When state bit value 16 is set, the error is shown and swallowed; otherwise
					// it is rethrown to the caller.
					if (((int)TComponentHelper.get_ComponentState(this) & 16) != 0)
						Borland.Vcl.Units.SysUtils.ShowException(Ex, IntPtr.Zero);
					else
						throw;
					Borland.Delphi.Units.System.LastException = null;
				}
			}
			finally{
				// Cleared in every case, so a failed deferred connect is not retried.
				FStreamedConnected = false;
			}
		}
		
		void IVclComponent.Loaded(){
			this.Loaded();
		}
		
		/// <summary>
		/// Clears Storage through its setter when the storage is removed, which also disconnects.
		/// The base notification runs afterwards.
		/// </summary>
		protected internal virtual void Notification(Component Component, TOperation Operation){
			if (System.Object.Equals(Component, FStorage) && Operation == TOperation.opRemove)
				Storage = null;
			TComponentHelper.Notification(this, Component, Operation);
		}
		
		void IVclComponent.Notification(Component Component, TOperation Operation){
			this.Notification(Component, Operation);
		}
		
		/// <summary>
		/// True only while a socket exists and reports itself connected.
		/// </summary>
		protected internal virtual bool GetConnected(){
			int e;
			if (FClient == null || !FClient.Connected)
				e = 0;
			else
				e = 1;
			bool Result = e != 0;
			return Result;
		}
		
		protected internal virtual void SetConnected(bool Value){
			
			// With state bit value 2 set, a request to connect is only recorded, for Loaded to
			// carry out. Otherwise nothing happens unless the requested state differs from
			// GetConnected.
			if ((((int)TComponentHelper.get_ComponentState(this) & 2) != 0) & Value)
				FStreamedConnected = true;
			else if (Value != GetConnected()){
				if (Value){
					if (get_BeforeConnect() != null)
						get_BeforeConnect()(this);
					// If DoConnect throws, SendConnectEvent and AfterConnect are skipped and the
					// exception reaches the caller.
					DoConnect();
					SendConnectEvent(true);
					if (get_AfterConnect() != null)
						get_AfterConnect()(this);
				}
				else{
					if (get_BeforeDisconnect() != null)
						get_BeforeDisconnect()(this);
					// Registered clients are told about the disconnect while the socket still
					// exists, before DoDisconnect frees it.
					SendConnectEvent(false);
					DoDisconnect();
					// AfterDisconnect is raised here only when IsSecure is false.
					if (!IsSecure && get_AfterDisconnect() != null)
						get_AfterDisconnect()(this);
				}
			}
		}
		
		/// <summary>
		/// Validates Port and Storage, replaces any previous socket with a new TCP one, and
		/// connects it either to a literal IP address or to the first resolved address of HostName.
		/// </summary>
		protected internal virtual void DoConnect(){
			System.Net.IPEndPoint sa;
			System.Net.IPAddress ip;
			if (FPort == 0)
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SErrPort"));
			if (Storage == null)
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNotStorage"));
			TScCertificate CACert = Storage.Certificates.FindCertificate(CACertName);
			if (CACert != null)
				CACert.Ready = true;
			
			// The new socket starts with default protocol flags and automatic verification;
			// security is switched later through SetIsSecure.
			TSecurityOptions Opt = new TSecurityOptions(default(TScSSLProtocols), null, TConnectionEnd.ceClient, TCredentialVerification.cvAuto, null, "", 0, null);
			try{
				System.Object OldClient = FClient;
				// FreeAndNil takes an object by reference, so the field is copied to a local,
				// freed and nulled, and the null is copied back. The same pattern appears for
				// every field released in this file.
				Borland.Vcl.Units.SysUtils.FreeAndNil(ref OldClient);
				FClient = OldClient as TSecureSocket;
				FClient = new TSecureSocket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp, Opt);
				try{
					
					if (FTimeout*1000L > 0x7fffffff)
						FClient.Timeout = 0x7fffffff;
					else
						FClient.Timeout = FTimeout*1000;
					// Turns off Nagle batching, so small writes go out immediately.
					FClient.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, 1);
					FClient.set_OnClose(new TNotifyEvent(DoAfterDisconnect));
					// Literal addresses skip name resolution; any other name goes to
					// DoResolveConnect, which rejects an empty name.
					if (JallaRel.SecureBridge.Units.ScSSHSocket.IsIpAddress(FHostName)){
						sa = null;
						ip = IPAddress.Parse(FHostName);
						try{
							sa = new IPEndPoint(ip, Port);
							FClient.Connect(sa);
						}
						finally{
							TObjectHelper.Free(sa);
							TObjectHelper.Free(ip);
						}
					}
					else
						DoResolveConnect(this, FHostName, FPort);
				}
				catch (System.Exception E){
					// On any setup or connect failure, the half-built socket is freed and FClient
					// is left null, so GetConnected reports false before the exception is
					// rethrown.
					Borland.Delphi.Units.System.LastException = E;
					System.Object FailedClient = FClient;
					Borland.Vcl.Units.SysUtils.FreeAndNil(ref FailedClient);
					FClient = FailedClient as TSecureSocket;
					throw;
				}
				
				// Threads are started only after a successful connect, and each wrapper's thread
				// holds a back-reference to this client.
				if (NonBlocking){
					FReader = new TSSHThreadWrapper(OwnedCRThread.OwnedCRThreadFactory.ClassData, true);
					(FReader.Thread as OwnedCRThread).FSSLClient = this;
					// The reader's send event surfaces as OnAsyncReceive. Errors from both threads
					// surface as OnAsyncError.
					FReader.set_OnSendEvent(new TCRThreadEvent(DoAsyncReceive));
					FReader.set_OnException(new TCRThreadExceptionEvent(DoAsyncError));
					FWriter = new TSSHThreadWrapper(OwnedCRThreadAlt.OwnedCRThreadAltFactory.ClassData, true);
					(FWriter.Thread as OwnedCRThreadAlt).FSSLClient = this;
					FWriter.set_OnException(new TCRThreadExceptionEvent(DoAsyncError));
					FReader.Resume();
					FWriter.Resume();
				}
			}
			finally{
				Opt.Free();
			}
		}
		
		/// <summary>
		/// Shutdown errors are swallowed so that teardown always continues to the Free calls.
		/// </summary>
		protected internal virtual void DoDisconnect(){
			if (FClient != null && FClient.Connected){
				try{
					FClient.ShutDown(SocketShutdown.Both);
				}
				catch (System.Exception E){
					Borland.Delphi.Units.System.LastException = E;
					Borland.Delphi.Units.System.LastException = null;
				}
			}
			
			System.Object Reader, Writer;
			// Here the socket and the write buffer are closed before the thread wrappers are
			// freed. This branch runs only after a successful non-blocking connect, because
			// FReader is assigned only then.
			if (NonBlocking && FReader != null){
				FClient.Close();
				AsyncWriteBuffer.CloseBuffer();
				Reader = FReader;
				Borland.Vcl.Units.SysUtils.FreeAndNil(ref Reader);
				FReader = Reader as TSSHThreadWrapper;
				Writer = FWriter;
				Borland.Vcl.Units.SysUtils.FreeAndNil(ref Writer);
				FWriter = Writer as TSSHThreadWrapper;
			}
			
			// Runs in every case, so FClient is null after any disconnect.
			System.Object Client = FClient;
			Borland.Vcl.Units.SysUtils.FreeAndNil(ref Client);
			FClient = Client as TSecureSocket;
		}
		
		/// <summary>
		/// FClients and FConnectEvents are parallel lists kept aligned by RegisterClient and
		/// UnRegisterClient. The walk goes from the last entry to the first, so a handler that
		/// unregisters its own entry removes only an index already visited.
		/// </summary>
		protected internal void SendConnectEvent(bool Connecting){
			int i;
			i = FClients.Count - 1;
			if (i >= 0){
				do{
					// Null handlers are allowed in the list and are skipped.
					if (FConnectEvents.get_Items(i) != null)
						((TScConnectChangeEvent)FConnectEvents.get_Items(i))(this, Connecting);
					i--;
				} while (i != -1);
			}
		}
		
		protected internal void RegisterClient(System.Object Client, TScConnectChangeEvent Event){
			FClients.Add(Client);
			FConnectEvents.Add(Event);
		}
		
		/// <summary>
		/// Removes only the first matching registration, together with its event at the same index.
		/// A client that is not registered is ignored.
		/// </summary>
		protected internal void UnRegisterClient(System.Object Client){
			int Index;
			Index = FClients.IndexOf(Client);
			if (Index != -1){
				FClients.Delete(Index);
				FConnectEvents.Delete(Index);
			}
		}
		
		/// <summary>
		/// Counts bytes the socket reports as available to read; the count is 0 with no socket.
		/// </summary>
		protected internal int GetInCount(){
			int Result = 0;
			if (FClient != null)
				Result = FClient.Available;
			return Result;
		}
		
		/// <summary>
		/// In NonBlocking mode this is the number of bytes queued by WriteBuffer and not yet taken
		/// from the buffer.
		/// </summary>
		protected internal int GetOutCount(){
			int Result = AsyncWriteBuffer.DataLength;
			return Result;
		}
		
		protected internal void DoAsyncReceive(System.Object Sender, System.Object Event){
			if (FOnAsyncReceive != null)
				FOnAsyncReceive(this);
		}
		
		/// <summary>
		/// Fail is always cleared before the user's handler runs.
		/// </summary>
		protected internal void DoAsyncError(System.Object Sender, System.Exception E, ref bool Fail){
			Fail = false;
			if (FOnAsyncError != null)
				FOnAsyncError(this, E);
		}
		
		protected internal TReceiveBuffer AsyncWriteBuffer{
			get{
				TReceiveBuffer Result = FAsyncWriteBuffer;
				return Result;
			}
		}
		
		/// <summary>
		/// The client certificate is looked up by CertName on each request, so it reflects the
		/// storage contents at handshake time.
		/// </summary>
		protected internal void CertificateRequestEventHandler(TVirtualSocket Sock, TScDistinguishedNameList Acceptable, TRequestEventArgs e){
			if (Storage != null)
				e.Certificate = Storage.Certificates.FindCertificate(CertName);
			else
				e.Certificate = null;
		}
		
		/// <summary>
		/// Checks the server certificate against the certificate named CACertName only, by placing
		/// a copy of it in a temporary in-memory store.
		/// </summary>
		protected internal void CertificateVerifyEventHandler(TVirtualSocket Sock, TScCertificate Remote, TScCryptoAPIStorage Store, TVerifyEventArgs e){
			TScCryptoAPIStorage CertStorage;
			TScCertificate Cert;
			// Stays false when no remote certificate is supplied, unless OnServerCertValidate
			// changes it.
			bool Result = false;
			
			if (Remote != null){
				CertStorage = new TScCryptoAPIStorage(null);
				try{
					CertStorage.CertProviderType = TScCertProviderType.ptMemory;
					CertStorage.Certificates.Clear();
					Cert = new TScCertificate(CertStorage.Certificates);
					Cert.CertName = "ca";
					Cert.Assign(Storage.Certificates.CertificateByName(CACertName));
					Result = TScCryptoAPIStorageUtils.CheckCertificateByIssuer(TScCryptoAPIStorageUtils.CryptoAPIStorageUtilsRef.ClassData, CertStorage, TScCertificateUtils.GetCertContext(TScCertificateUtils.CertificateRef.ClassData, Remote));
				}
				finally{
					CertStorage.Free();
				}
			}
			// The user handler receives the computed verdict by reference and decides the final
			// result written to e.Valid.
			if (FOnServerCertValidate != null)
				FOnServerCertValidate(this, Remote, ref Result);
			e.Valid = Result;
		}
		
		/// <summary>
		/// The defaults are three RSA cipher suites, TLS 1 and a 15-second timeout. Port stays 0,
		/// which DoConnect rejects, so a port must be set before connecting.
		/// </summary>
		public TScSSLClient(Component AOwner){
			TComponentHelper.Create(this, AOwner);
			FClients = new TList();
			FConnectEvents = new TList();
			FAsyncWriteBuffer = new TReceiveBuffer(0, 65536);
			FConnectionInfo = new TScSSLConnectionInfo(this);
			FCipherSuites = new TScSSLCipherSuites(this, TScSSLCipherSuiteItem.CipherSuiteItemFactory.ClassData);
			((TScSSLCipherSuiteItem)FCipherSuites.Add()).CipherAlgorithm = TScSSLCipherAlgorithm.caRSA_AES_256_SHA;
			((TScSSLCipherSuiteItem)FCipherSuites.Add()).CipherAlgorithm = TScSSLCipherAlgorithm.caRSA_AES_128_SHA;
			((TScSSLCipherSuiteItem)FCipherSuites.Add()).CipherAlgorithm = TScSSLCipherAlgorithm.caRSA_3DES_168_SHA;
			// Hooked only after the default suites are added, so filling the list does not trigger
			// a disconnect.
			FCipherSuites.set_OnChanged(new TNotifyEvent(OnPropertyChanged));
			
			FProtocols = TScSSLProtocols.spTls1;
			FPort = 0;
			FTimeout = 15;
		}

		
		/// <summary>
		/// Guarded by Disposed_, so repeated calls do nothing. The connection is torn down before
		/// the buffer and lists it uses are freed.
		/// </summary>
		public virtual void Dispose(){
			if (!Disposed_){
				while (FClients.Count > 0){
					FClients.Remove(FClients.get_Items(0));
				}
				DoDisconnect();
				FConnectionInfo.Free();
				FCipherSuites.Free();
				FAsyncWriteBuffer.Free();
				FClients.Free();
				FConnectEvents.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Both public methods go through SetConnected, so the events and the deferred-connect rule
		/// apply.
		/// </summary>
		public void Connect(){
			SetConnected(true);
		}
		
		public void Disconnect(){
			SetConnected(false);
		}
		
		/// <summary>
		/// Reads directly from the socket in both modes, and returns 0 without a socket.
		/// </summary>
		public int ReadBuffer(ref byte[] Buffer, [In] int Offset, [In] int Count){
			int Result = 0;
			if (FClient != null)
				Result = FClient.Receive(ref Buffer, Offset, Count, SocketFlags.None);
			return Result;
		}
		
		/// <summary>
		/// In NonBlocking mode the data is queued and the full Count is returned at once. In
		/// blocking mode the socket's send result is returned, or 0 without a socket.
		/// </summary>
		public int WriteBuffer([In] byte[] Buffer, [In] int Offset, [In] int Count){
			int Result;
			if (NonBlocking){
				AsyncWriteBuffer.Write(Buffer, Offset, Count);
				Result = Count;
			}
			else{
				Result = 0;
				if (FClient != null)
					Result = FClient.Send(Buffer, Offset, Count, SocketFlags.None);
			}
			return Result;
		}
		
		/// <summary>
		/// Exposes the connection-info object created in the constructor and freed in Dispose.
		/// </summary>
		[Browsable(false)]
		public TScSSLConnectionInfo ConnectionInfo{
			get{
				TScSSLConnectionInfo Result = FConnectionInfo;
				return Result;
			}
		}
		
		[Browsable(false)]
		public int InCount{
			get{
				int Result = GetInCount();
				return Result;
			}
		}
		
		[Browsable(false)]
		public int OutCount{
			get{
				int Result = GetOutCount();
				return Result;
			}
		}
		
		[Browsable(true)]
		[DefaultValue(false)]
		public bool Connected{
			get{
				bool Result = GetConnected();
				return Result;
			}
			set{
				SetConnected(value);
			}
		}
		
		/// <summary>
		/// Reading returns the recorded state; writing goes through SetIsSecure, which records a
		/// change only when a socket exists.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		public bool IsSecure{
			get{
				bool Result = FIsSecure;
				return Result;
			}
			set{
				SetIsSecure(value);
			}
		}
		
		[Browsable(true)]
		public string HostName{
			get{
				string Result = FHostName;
				return Result;
			}
			set{
				SetHostName(value);
			}
		}
		
		[Browsable(true)]
		[DefaultValue(0)]
		public int Port{
			get{
				int Result = FPort;
				return Result;
			}
			set{
				SetPort(value);
			}
		}
		
		[Browsable(true)]
		[DefaultValue(15)]
		public int Timeout{
			get{
				int Result = FTimeout;
				return Result;
			}
			set{
				SetTimeout(value);
			}
		}
		
		/// <summary>
		/// Together with stored_CipherSuites, these accessors form the CipherSuites property; only
		/// a list that differs from the default reports that it should be stored.
		/// </summary>
		public TScSSLCipherSuites get_CipherSuites() {
			TScSSLCipherSuites Result = FCipherSuites;
			return Result;
		}
		public void set_CipherSuites( TScSSLCipherSuites Value){
			SetCipherSuites(Value);
		}
		public bool stored_CipherSuites(){
			bool Result = CheckDefaultCipherSuites();
			return Result;
		}
		
		[Browsable(true)]
		[DefaultValue(TScSSLProtocols.spTls1)]
		public TScSSLProtocols Protocols{
			get{
				TScSSLProtocols Result = FProtocols;
				return Result;
			}
			set{
				SetProtocols(value);
			}
		}
		
		[Browsable(true)]
		public TScStorage Storage{
			get{
				TScStorage Result = FStorage;
				return Result;
			}
			set{
				SetStorage(value);
			}
		}
		
		[Browsable(true)]
		public string CertName{
			get{
				string Result = FCertName;
				return Result;
			}
			set{
				SetCertName(value);
			}
		}
		
		[Browsable(true)]
		public string CACertName{
			get{
				string Result = FCACertName;
				return Result;
			}
			set{
				SetCACertName(value);
			}
		}
		
		/// <summary>
		/// Each event keeps a single handler: add replaces the current one, and remove clears it
		/// whichever handler is passed. The same pattern applies to every event below.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_AfterConnect() {
			TNotifyEvent Result = FAfterConnect;
			return Result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterConnect( TNotifyEvent Value) {
			FAfterConnect = Value;
		}
		public event Borland.Vcl.TNotifyEvent AfterConnect {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				set_AfterConnect(value);
			}
			remove {
				set_AfterConnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_BeforeConnect() {
			TNotifyEvent Result = FBeforeConnect;
			return Result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_BeforeConnect( TNotifyEvent Value) {
			FBeforeConnect = Value;
		}
		public event Borland.Vcl.TNotifyEvent BeforeConnect {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				set_BeforeConnect(value);
			}
			remove {
				set_BeforeConnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_AfterDisconnect() {
			TNotifyEvent Result = FAfterDisconnect;
			return Result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterDisconnect( TNotifyEvent Value) {
			FAfterDisconnect = Value;
		}
		public event Borland.Vcl.TNotifyEvent AfterDisconnect {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				set_AfterDisconnect(value);
			}
			remove {
				set_AfterDisconnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_BeforeDisconnect() {
			TNotifyEvent Result = FBeforeDisconnect;
			return Result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_BeforeDisconnect( TNotifyEvent Value) {
			FBeforeDisconnect = Value;
		}
		public event Borland.Vcl.TNotifyEvent BeforeDisconnect {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				set_BeforeDisconnect(value);
			}
			remove {
				set_BeforeDisconnect(null);
			}
		}

		/// <summary>
		/// Receives the verdict of the CA check by reference and may override it before it is
		/// returned to the socket.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScServerCertValidate get_OnServerCertValidate() {
			TScServerCertValidate Result = FOnServerCertValidate;
			return Result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnServerCertValidate( TScServerCertValidate Value) {
			FOnServerCertValidate = Value;
		}
		public event JallaRel.SecureBridge.TScServerCertValidate OnServerCertValidate {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				set_OnServerCertValidate(value);
			}
			remove {
				set_OnServerCertValidate(null);
			}
		}

		/// <summary>
		/// Setting this drops the connection; the new mode takes effect on the next connect.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		public bool NonBlocking{
			get{
				bool Result = FNonBlocking;
				return Result;
			}
			set{
				SetNonBlocking(value);
			}
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScAsyncReceive get_OnAsyncReceive() {
			TScAsyncReceive Result = FOnAsyncReceive;
			return Result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnAsyncReceive( TScAsyncReceive Value) {
			FOnAsyncReceive = Value;
		}
		/// <summary>
		/// Raised from the reader thread wrapper through DoAsyncReceive, only in NonBlocking mode.
		/// </summary>
		public event JallaRel.SecureBridge.TScAsyncReceive OnAsyncReceive {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				set_OnAsyncReceive(value);
			}
			remove {
				set_OnAsyncReceive(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScAsyncError get_OnAsyncError() {
			TScAsyncError Result = FOnAsyncError;
			return Result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnAsyncError( TScAsyncError Value) {
			FOnAsyncError = Value;
		}
		/// <summary>
		/// Raised from either thread wrapper through DoAsyncError, which clears the wrapper's Fail
		/// flag first.
		/// </summary>
		public event JallaRel.SecureBridge.TScAsyncError OnAsyncError {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				set_OnAsyncError(value);
			}
			remove {
				set_OnAsyncError(null);
			}
		}

		/// <summary>
		/// The component plumbing below delegates to TComponentHelper. Each explicit interface
		/// member forwards to a protected virtual method, so overrides in subclasses take effect
		/// through the interfaces too.
		/// </summary>
		[return: TComponentName]
		protected internal string GetName(){
			string Result = TComponentHelper.GetName(this);
			return Result;
		}
		
		[return: TComponentName]
		public string get_Name(){
			string Result = GetName();
			return Result;
		}
		
		protected internal virtual void SetName([In] [TComponentName] string NewName){
			TComponentHelper.SetName(this, NewName);
		}
		
		void IVclComponent.SetName(string NewName){
			this.SetName(NewName);
		}
		
		public void set_Name([In] [TComponentName] string NewName){
			SetName(NewName);
		}
		public bool stored_Name(){
			return TComponentHelper.stored_Name(this);
		}
		
		[return: Variant]
		protected internal System.Object GetTag(){
			return TComponentHelper.GetTag(this);
		}
		/// <summary>
		/// Tag is stored by the component helper, not in a field of this class.
		/// </summary>
		[Browsable(true)]
		[Variant]
		public System.Object Tag{
			get{
				System.Object Result = GetTag();
				return Result;
			}
			set{
				SetTag(value);
			}
		}
		
		protected internal void SetTag([Variant] System.Object Value){
			TComponentHelper.SetTag(this, Value);
		}
		
		protected internal void ChangeName([In] [TComponentName] string NewName){
			TComponentHelper.ChangeName(this, NewName);
		}
		
		protected internal virtual void DefineProperties(TFiler Filer){
			TComponentHelper.DefineProperties(this, Filer);
		}
		
		void IPersistent.DefineProperties(TFiler Filer){
			this.DefineProperties(Filer);
		}
		
		protected internal virtual void GetChildren(TGetChildProc Proc, Component Root){
			TComponentHelper.GetChildren(this, Proc, Root);
		}
		
		void IVclComponent.GetChildren(TGetChildProc Proc, Component Root){
			this.GetChildren(Proc, Root);
		}
		
		protected internal virtual Component GetChildOwner(){
			Component Result = TComponentHelper.GetChildOwner(this);
			return Result;
		}
		
		Component IVclComponent.GetChildOwner(){
			return this.GetChildOwner();
		}
		
		protected internal virtual Component GetChildParent(){
			Component Result = TComponentHelper.GetChildParent(this);
			return Result;
		}
		
		Component IVclComponent.GetChildParent(){
			return this.GetChildParent();
		}
		
		protected internal virtual System.MarshalByRefObject GetOwner(){
			System.MarshalByRefObject Result = TComponentHelper.GetOwner(this);
			return Result;
		}
		
		System.MarshalByRefObject IPersistent.GetOwner(){
			return this.GetOwner();
		}
		
		protected internal TComponentSite GetSiteObject(){
			return TComponentHelper.GetSiteObject(this);
		}
		
		protected internal void HandleDisposed(System.Object Sender, EventArgs Args){
			TComponentHelper.HandleDisposed(this, Sender, Args);
		}
		
		protected internal virtual void PaletteCreated(){
			TComponentHelper.PaletteCreated(this);
		}
		
		void IVclComponent.PaletteCreated(){
			this.PaletteCreated();
		}
		
		protected internal virtual void ReadState(TReader Reader){
			TComponentHelper.ReadState(this, Reader);
		}
		
		void IVclComponent.ReadState(TReader Reader){
			this.ReadState(Reader);
		}
		
		protected internal void SetAncestor(bool Value){
			TComponentHelper.SetAncestor(this, Value);
		}
		
		protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren){
			TComponentHelper.SetDesigning(this, Value, SetChildren);
		}
		
		protected internal void SetInline(bool Value){
			TComponentHelper.SetInline(this, Value);
		}
		
		protected internal void SetDesignInstance(bool Value){
			TComponentHelper.SetDesignInstance(this, Value);
		}
		
		protected internal virtual void SetChildOrder(Component Child, int Order){
			TComponentHelper.SetChildOrder(this, Child, Order);
		}
		
		void IVclComponent.SetChildOrder(Component Child, int Order){
			this.SetChildOrder(Child, Order);
		}
		
		protected internal virtual void Updating(){
			TComponentHelper.Updating(this);
		}
		
		void IVclComponent.Updating(){
			this.Updating();
		}
		
		protected internal virtual void Updated(){
			TComponentHelper.Updated(this);
		}
		
		void IVclComponent.Updated(){
			this.Updated();
		}
		
		protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName){
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}
		
		void IVclComponent.ValidateRename(Component AComponent, string CurName, string NewName){
			this.ValidateRename(AComponent, CurName, NewName);
		}
		
		protected internal virtual void ValidateContainer(Component AComponent){
			TComponentHelper.ValidateContainer(this, AComponent);
		}
		
		void IVclComponent.ValidateContainer(Component AComponent){
			this.ValidateContainer(AComponent);
		}
		
		protected internal virtual void ValidateInsert(Component AComponent){
			TComponentHelper.ValidateInsert(this, AComponent);
		}
		
		void IVclComponent.ValidateInsert(Component AComponent){
			this.ValidateInsert(AComponent);
		}
		
		protected internal virtual void WriteState(TWriter Writer){
			TComponentHelper.WriteState(this, Writer);
		}
		
		void IVclComponent.WriteState(TWriter Writer){
			this.WriteState(Writer);
		}
		
		public void DestroyComponents(){
			TComponentHelper.DestroyComponents(this);
		}
		
		public void Destroying()
		{
			TComponentHelper.Destroying(this);
		}
		
		public virtual bool ExecuteAction(TBasicAction Action)
		{
			bool Result = TComponentHelper.ExecuteAction(this, Action);
			return Result;
		}
		
		public Component FindComponent([In] string AName)
		{
			Component Result = TComponentHelper.FindComponent(this, AName);
			return Result;
		}
		
		/// <summary>
		/// Free notifications are used by SetStorage to learn when the attached storage goes away.
		/// </summary>
		public void FreeNotification(Component AComponent)
		{
			TComponentHelper.FreeNotification(this, AComponent);
		}
		
		public void RemoveFreeNotification(Component AComponent)
		{
			TComponentHelper.RemoveFreeNotification(this, AComponent);
		}
		
		public TComponentEnumerator GetEnumerator()
		{
			TComponentEnumerator Result = TComponentHelper.GetEnumerator(this);
			return Result;
		}
		
		public virtual Component GetParentComponent()
		{
			Component Result = TComponentHelper.GetParentComponent(this);
			return Result;
		}
		
		public virtual string GetNamePath()
		{
			string Result = TComponentHelper.GetNamePath(this);
			return Result;
		}
		
		public virtual bool HasParent()
		{
			bool Result = TComponentHelper.HasParent(this);
			return Result;
		}
		
		public void InsertComponent(Component AComponent)
		{
			TComponentHelper.InsertComponent(this, AComponent);
		}
		
		public void RemoveComponent(Component AComponent)
		{
			TComponentHelper.RemoveComponent(this, AComponent);
		}
		
		public virtual void SetParentComponent(Component Value)
		{
			TComponentHelper.SetParentComponent(this, Value);
		}
		
		public void SetSubComponent(bool IsSubComponent)
		{
			TComponentHelper.SetSubComponent(this, IsSubComponent);
		}
		
		public virtual bool UpdateAction(TBasicAction Action)
		{
			bool Result = TComponentHelper.UpdateAction(this, Action);
			return Result;
		}
		
		public bool IsImplementorOf([In] [IInterface] System.Object I)
		{
			bool Result = TComponentHelper.IsImplementorOf(this, I);
			return Result;
		}
		
		public bool ReferenceInterface([In] [IInterface] System.Object I, TOperation Operation)
		{
			bool Result = TComponentHelper.ReferenceInterface(this, I, Operation);
			return Result;
		}
		
		public static void ChangeComponentName(Component Instance, [In] string NewName)
		{
			TComponentHelper.ChangeComponentName(Instance, NewName);
		}
		public static void SetComponentParent(Component Instance, Component Parent)
		{
			TComponentHelper.SetComponentParent(Instance, Parent);
		}
		
		/// <summary>
		/// Persistence assignment is delegated to TPersistentHelper in both directions.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest){
			TPersistentHelper.AssignTo(this, Dest);
		}
		
		void IPersistent.AssignTo(System.MarshalByRefObject Dest){
			this.AssignTo(Dest);
		}
		
		public virtual void Assign(System.MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}
		
		public virtual IDesignerNotify GetRootDesigner()
		{
			IDesignerNotify Result = TPersistentHelper.GetRootDesigner(this);
			return Result;
		}
		/// <summary>
		/// These object-level members are class-reference helpers; the static ones take the
		/// metaclass as Self rather than an instance.
		/// </summary>
		public void Free()
  	{
      TObjectHelper.Free(this);
  	}
		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
  	{
      ClassReference Result = TObjectHelper.ClassType(this);
			return Result;
  	}
		[TMethod(4u)]
		static public string ClassName(ClientMetaclass Self)
  	{
      string Result = TObjectHelper.ClassName(Self);
			return Result;
  	}
		[TMethod(4u)]
		static public bool ClassNameIs(ClientMetaclass Self, [In] string Name)
  	{
      bool Result = TObjectHelper.ClassNameIs(Self, Name);
			return Result;
  	}
		[TMethod(4u)]
		[return: TAliasType(typeof(ClassReference))]
		static public ClassReference ClassParent(ClientMetaclass Self)
  	{
      ClassReference Result = TObjectHelper.ClassParent(Self);
			return Result;
  	}
		[TMethod(4u)]
		static public System.Type ClassInfo(ClientMetaclass Self)
  	{
      System.Type Result = TObjectHelper.ClassInfo(Self);
			return Result;
  	}
		[TMethod(4u)]
		static public bool InheritsFrom(ClientMetaclass Self, ClassReference AClass)
  	{
      bool Result = TObjectHelper.InheritsFrom(Self, AClass);
			return Result;
  	}
		[TMethod(4u)]
		static public MemberInfo MethodAddress(ClientMetaclass Self, [In] string AName)
  	{
      MemberInfo Result = TObjectHelper.MethodAddress(Self, AName);
			return Result;
  	}
		[TMethod(4u)]
		static public string MethodName(ClientMetaclass Self, MemberInfo ACode)
  	{
      string Result = TObjectHelper.MethodName(Self, ACode);
			return Result;
  	}
		public System.Object FieldAddress([In] string AName)
  	{
      System.Object Result = TObjectHelper.FieldAddress(this, AName);
			return Result;
  	}
		public void Dispatch(ref System.Object Message)
  	{
      TObjectHelper.Dispatch(this, ref Message);
  	}
		
		/// <summary>
		/// Static, working on the socket of the given instance, which DoConnect must have created
		/// already. Only the first address from the lookup is tried.
		/// </summary>
		private static void DoResolveConnect([In] TScSSLClient Self, [In] string Hostname, [In] int Port){
			if (System.String.IsNullOrEmpty(Hostname))
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SErrHostname"));
			System.Net.IPEndPoint sa = null;
			System.Net.IPHostEntry HostEntry = Dns.Resolve(Hostname);
			try{
				IPAddress[] Addresses = HostEntry.AddressList;
				// An empty address list triggers an assertion failure instead of a connect
				// attempt.
				if ((Addresses != null ? Addresses.Length : 0) <= 0)
					Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSLClient.pas", 449);
				sa = new IPEndPoint(HostEntry.AddressList[0], Port);
				Self.FClient.Connect(sa);
			}
			finally{
				// The endpoint and host entry are released even when Connect throws.
				TObjectHelper.Free(sa);
				TObjectHelper.Free(HostEntry);
			}
		}
		
		[CLSCompliant(false), ComVisible(false)]
		public partial class ClientMetaclass : ClassReference {
			/// <summary>
			/// Metaclass whose instance type handle refers to TScSSLClient.
			/// </summary>
			public ClientMetaclass() {
				FInstanceTypeHandle = typeof(JallaRel.SecureBridge.TScSSLClient).TypeHandle;
			}
			
			/// <summary>
			/// Creates the shared ClassData instance and forces the component class's static
			/// initialiser to run.
			/// </summary>
			static ClientMetaclass() {
				ClassData = new ClientMetaclass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.TScSSLClient).TypeHandle);
			}
			
			/// <summary>
			/// Builds a new client with the given owner, letting code that holds only the class
			/// reference create instances.
			/// </summary>
			public virtual System.Object Create(Component AOwner){
				System.Object result = new TScSSLClient(AOwner);
				return result;
			}
			
			protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID){
				TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}
		}
	}
}
