/*
 * Provides three packet streams that carry raw bytes to a database server: a plain or proxied TCP
 * stream, a stream over a pooled local connection, and a TLS stream. Each is set up by assigning
 * SequenceNumber, a timeout in seconds, and any credentials or certificates, then calling Flush to
 * connect. In all three, Receive keeps reading until count bytes arrive or repeated empty reads
 * give up, Send returns what one wait-and-read yields, and Read writes the whole buffer and
 * returns its length, or zero on failure. Close releases the connection.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections;

using JallaRel.MySql;
using JallaRel.Common;


using JallaRel.Security;
using JallaRel.Security.SSL;

namespace JallaRel.MySql
{
	#region ProxyClient

	using Client = JallaRel.MySql.TimeoutTcpClient;

	/// <summary>
	/// Connects through an HTTP tunnel, through a proxy using an HTTP CONNECT request, or directly,
	/// depending on which option objects are non-null.
	/// </summary>
	internal class ProxyTunnelStream : PacketStream
	{
		private ICompressionStream _socket;
		private int _timeout;
		private string _remoteHost;
		private int _remotePort;
		private JallaRel.Common.HttpOptions _httpOptions;
		private JallaRel.Common.ProxyOptions _socksOptions;
		private System.IO.Stream _stream;
		/// <summary>
		/// Together with readCursor and valueableLength this forms a look-ahead buffer: bytes from
		/// readCursor up to valueableLength were read from the socket but not yet handed to a
		/// caller.
		/// </summary>
		private byte[] readBuffer;
		private int readCursor;
		private int valueableLength;

		/// <summary>
		/// Largest single read in the Receive loop; bigger requests are filled over several reads.
		/// </summary>
		internal const int ReadChunkSize = 128 * 1024;
		/// <summary>
		/// Requests shorter than this are served from one block read of up to MAX_BLOCK_SIZE bytes,
		/// so many small reads cost one socket call.
		/// </summary>
		private const int POOLING_SIZE = 2048;
		private const int MAX_BLOCK_SIZE = 16384;

		public ProxyTunnelStream(string remoteHost, int remotePort,
			JallaRel.Common.ProxyOptions socksOptions, JallaRel.Common.HttpOptions httpOptions)
		{
			this._remoteHost = remoteHost;
			this._remotePort = remotePort;
			this._socksOptions = socksOptions;
			this._httpOptions = httpOptions;
		}

		/// <summary>
		/// Opens _stream and allocates readBuffer. Set SequenceNumber first, because the tunnel and
		/// direct paths read the timeout here.
		/// </summary>
		public override void Flush()
		{
			if (_httpOptions != null)
			{
				HttpTunnel tc = new HttpTunnel(_httpOptions);
				if (_socksOptions != null)
				{
					tc.SetProxyHost(_socksOptions.Host);
					tc.SetProxyPort(_socksOptions.Port);
					tc.SetProxyUser(_socksOptions.User);
					tc.SetProxyPassword(_socksOptions.Password);
				}
				tc.SetTimeout(SequenceNumber);
				tc.Connect();
				_stream = tc.GetStream();
				GC.SuppressFinalize(tc);
			}
			else if (_socksOptions != null)
			{
				// This path connects to the proxy at _socksOptions.Host and Port, then asks it to
				// open _remoteHost:_remotePort.
				Client client = new Client();
				client.NoDelay = true;

				try
				{
					if (IsIpAddress(_socksOptions.Host))
					{
						IPAddress ipaddress = IPAddress.Parse(_socksOptions.Host);
						client.Connect(ipaddress, _socksOptions.Port);
					}
					else
					{
						client.Connect(_socksOptions.Host, _socksOptions.Port);
					}

					_stream = client.GetStream();
				}
				catch (Exception e)
				{
					// Connection failures are rethrown as ProxyException, which keeps only the
					// message.
					throw new ProxyException(e);
				}
				
				// Authentication
				byte[] bytes;
				// With a user name the request uses HTTP/1.1 and a Basic Proxy-Authorization
				// header holding base64 of "user:password"; for example, "u:p" becomes "dTpw".
				// Without a user name it is a plain HTTP/1.0 CONNECT.
				if (_socksOptions.User != null && _socksOptions.User.Length > 0)
				{
					byte[] buffer = System.Text.Encoding.Default.GetBytes(_socksOptions.User + ":" + 
						_socksOptions.Password);
                    
					string base64 = System.Convert.ToBase64String(buffer, 0, buffer.Length);
					bytes = System.Text.Encoding.Default.GetBytes(string.Format("CONNECT {0}:{1} HTTP/1.1\r\nUser-Agent: MyDirect .NET\r\nProxy-Authorization: Basic {2}\r\n\r\n", _remoteHost, _remotePort, base64));
				}
				else
				{
					bytes = System.Text.Encoding.Default.GetBytes(string.Format("CONNECT {0}:{1} HTTP/1.0\r\nUser-Agent: MyDirect .NET\r\n\r\n", _remoteHost, _remotePort));
				}

				_stream.Write(bytes, 0, bytes.Length);

				byte[] replyBuffer = new byte[2000];
				
				// Only one read of at most 2000 bytes is taken as the proxy reply and passed to
				// HttpTunnel.CheckHttpConnection; an empty reply or a failed check becomes a
				// ProxyException.
				int bytesRead = _stream.Read(replyBuffer, 0, replyBuffer.Length);
				
				try
				{
					if (bytesRead == 0)
						throw new System.ApplicationException("Proxy returned no data.");
					
					HttpTunnel.CheckHttpConnection(new MemoryStream(replyBuffer, 0, bytesRead));
				}
				catch (Exception e)
				{
					throw new ProxyException(e);
				}
				
				// Set only after the CONNECT succeeded; once _socket is set, later SequenceNumber
				// changes reach the client's timeouts.
				_socket = client;
			}
			else if (_httpOptions == null && _socksOptions == null)
			{
				Client client = new Client();
				// Converts the timeout from seconds to milliseconds before connecting; a
				// SequenceNumber set after Flush is applied through SetLevel instead.
				client.ReceiveTimeout = _timeout * 1000;
				client.NoDelay = true;
				
				// Hosts made only of digits and dots are parsed as IP addresses; anything else is
				// passed as a name to resolve.
				if (IsIpAddress(_remoteHost))
				{
					IPAddress ipaddress = IPAddress.Parse(_remoteHost);
					client.Connect(ipaddress, _remotePort);
				}
				else
				{
					client.Connect(_remoteHost, _remotePort);
				}
				
				_stream = client.GetStream();
				_socket = client;
			}
			// Receive uses this buffer, so Flush must run before it.
			readBuffer = new byte[MAX_BLOCK_SIZE];
			readCursor = 0;

			GC.SuppressFinalize(_stream);
		}
		public static bool IsIpAddress(string hostName)
		{
			if (hostName == null || hostName == "")
				return false;

			for (int i = 0; i < hostName.Length; i++)
			{
				char c = hostName[i];
				if (c < '0' || c > '9')
				{
					if (c != '.') return false;
				}
			}

			return true;
		}
		/// <summary>
		/// Holds the timeout in seconds; when a client socket exists, setting it applies value *
		/// 1000 ms to both its send and receive timeouts.
		/// </summary>
		public override int SequenceNumber
		{
			get { return this._timeout; }
			set
			{
				if (this._timeout != value)
				{
					if (_socket != null)
						_socket.SetLevel(value * 1000);

					this._timeout = value;
				}
			}
		}

		/// <summary>
		/// Every member is nulled, so the stream needs Flush again before reuse.
		/// </summary>
		public override void Close()
		{
			if (_stream != null) _stream.Close();
			_stream = null;

			if (_socket != null) _socket.Dispose();
			_socket = null;

			readBuffer = null;
		}

		/// <summary>
		/// Returns the number of bytes copied, which can be less than count when reads fail or come
		/// back empty ten times.
		/// </summary>
		public override int Receive(byte[] buffer, int offset, int count)
		{
			int read = 0;
            
			// Buffering is used only without an HTTP tunnel; with one, every byte is read straight
			// into the caller's buffer.
			if (_httpOptions == null)
			{
				// Read further
				if (readCursor < valueableLength)
				{
					// Leftover look-ahead bytes must go out first so the data stays in order; for
					// example, with 400 left and count 100, 100 are copied and 300 stay.
					int toRead = Math.Min(valueableLength - readCursor, count);
					Buffer.BlockCopy(readBuffer, readCursor, buffer, offset, toRead);

					readCursor += toRead;
					count -= toRead;
					offset += toRead;
                    
					if (readCursor == valueableLength)
					{
						readCursor = valueableLength = 0;
					}

					read += toRead;
				}

				// A fresh block read is made only for small remaining requests; for example, count
				// 100 may read 500 bytes, return 100 and keep 400 with readCursor 100 and
				// valueableLength 500.
				if (count > 0 && count < POOLING_SIZE)
				{
					int newRead = 0;

					try
					{
						newRead = _stream.Read(readBuffer, 0, MAX_BLOCK_SIZE);
					}
					catch 
					{
						// A read error returns what was already copied instead of throwing.
						return read; 
					}

					if (newRead > 0)
					{
						valueableLength = newRead;
						int toRead = Math.Min(valueableLength, count);
						Buffer.BlockCopy(readBuffer, 0, buffer, offset, toRead);

						readCursor = toRead;
						count -= toRead;
						offset += toRead;

						if (readCursor == valueableLength)
						{
							readCursor = valueableLength = 0;
						}

						read += toRead;
					}
				}
			}

			// Fills the rest directly. Each empty read uses one of ten tries and, while tries
			// remain, sleeps 10 ms, so a silent peer costs about 90 ms. In HTTP tunnel mode the
			// loop also sleeps between non-empty reads.
			int tryCount = 10;
			int sleepTime = 10;
			while (count > 0 && tryCount > 0)
			{
				int subRead = 0;
				try
				{
					subRead = _stream.Read(buffer, offset, Math.Min(ReadChunkSize, count));
				}
				catch 
				{
					return read;
				}

				read += subRead;
				offset += subRead;
				count -= subRead;

				if (subRead == 0)
				{
					tryCount--;
				}
				if (tryCount > 0 && count > 0)
				{
					if (subRead == 0 || _httpOptions != null)
					{
						System.Threading.Thread.Sleep(sleepTime);
					}
				}
			}

			return read;
		}

		/// <summary>
		/// Not supported on this stream; every call throws.
		/// </summary>
		public override int Send(byte[] buffer, int offset, int count)
		{
			throw new Exception("TryRead is not implemented.");
		}

		/// <summary>
		/// Writes the whole buffer to the connection and reports count; any write error is
		/// swallowed and reported as 0.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			try
			{
				_stream.Write(buffer, offset, count);
				return count;
			}
			catch 
			{
			}

			return 0;
		}
		
	}

	/// <summary>
	/// TcpClient whose SetLevel sets ReceiveTimeout and SendTimeout to the same number of
	/// milliseconds, so the stream can adjust both through ICompressionStream.
	/// </summary>
	internal class TimeoutTcpClient : System.Net.Sockets.TcpClient, ICompressionStream
	{
		public TimeoutTcpClient()
		{
			GC.SuppressFinalize(this.Client);
		}

		public void SetLevel(int value)
		{
			this.ReceiveTimeout = this.SendTimeout = value;
		}
	}

	#endregion

	#region SocketWrapper

	/// <summary>
	/// Reaches the remote host through a connection taken from ConnectionPool for the local host,
	/// port and credentials given to the Set methods, which must be called before Flush.
	/// </summary>
	internal class MySqlNativeStream : PacketStream
	{
		internal const int ReadChunkSize = 128 * 1024;

		private string _remoteHost;
		private int _remotePort;
		private string _localHost;
		private int _localPort;
		private string _user;
		private string _password;
		private MySqlProtocolStream _connection;
		private int _timeout;

		public MySqlNativeStream(string remoteHost, int remotePort)
		{
			this._remoteHost = remoteHost;
			this._remotePort = remotePort;
			this._localHost = "localhost";
			this._localPort = PooledConnection.DefaultPort;
		}
		public override void Flush()
		{
			// A local port of zero falls back to PooledConnection.DefaultPort.
			_localPort = (_localPort != 0) ? _localPort : PooledConnection.DefaultPort;
			PooledConnection pooled = ConnectionPool.GetPooledConnection(_localHost, _localPort, _user, _password);
			_connection = pooled.OpenStream(_remoteHost, _remotePort);

			_connection.SetTimeout(_timeout);
			
			// Polls IsOpen every 50 ms for at most the timeout. A timeout of 5 seconds gives 100
			// checks, while a timeout of 0 does not wait and throws unless the connection is
			// already open.
			int tmout = _timeout * 1000;
			while (!_connection.IsOpen && tmout > 0)
			{
				System.Threading.Thread.Sleep(50);
				tmout -= 50;
			}
			if (!_connection.IsOpen)
				throw new Exception("Connection timeout expired.");
			
			// The password is dropped once connected; it stays set if Flush throws.
			_password = null;
		}

		#region Properties

		/// <summary>
		/// Timeout in seconds, passed unchanged to the connection's SetTimeout.
		/// </summary>
		public override int SequenceNumber
		{
			get { return this._timeout; }
			set
			{
				if (this._timeout != value)
				{
					this._timeout = value;
					if (_connection != null) _connection.SetTimeout(value);
				}
			}
		}

		public string GetServer()
		{
			return this._localHost;
		}

		public void SetServer(string value)
		{
			this._localHost = value;
		}

		public int GetPort()
		{
			return this._localPort;
		}

		public void SetPort(int value)
		{
			this._localPort = value;
		}

		public string GetUser()
		{
			return this._user;
		}

		public void SetUser(string value)
		{
			this._user = value;
		}

		public void SetPassword(string value)
		{
			this._password = value;
		}

		#endregion

		public override void Close()
		{
			if (_connection != null)
				_connection.Close();
			_connection = null;
		}

		/// <summary>
		/// Reads in chunks of at most ReadChunkSize until count is met. Exceptions count as empty
		/// reads, and three empty reads end the loop with no pause between them.
		/// </summary>
		public override int Receive(byte[] buffer, int offset, int count)
		{
			if (_connection == null)
				return 0;

			int tryCount = 3;
			int totalRead = 0;

			while (count > 0 && tryCount > 0)
			{
				int read = 0;
				try
				{
					read = _connection.Receive(buffer, offset, Math.Min(ReadChunkSize, count));
				}
				catch
				{
				}

				totalRead += read;
				offset += read;
				count -= read;

				if (read == 0)
					tryCount--;
			}

			return totalRead;
		}

		/// <summary>
		/// Waits up to three times 10 ms for DataAvailable, then makes one Receive; returns 0 when
		/// nothing arrived or the read failed.
		/// </summary>
		public override int Send(byte[] buffer, int offset, int count)
		{
			if (_connection == null)
				return 0;

			if (!_connection.DataAvailable)
			{
				int tryCount = 3;
				int sleepTime = 10;

				bool hasData = false;

				for (int i = 0; i < tryCount; i++)
				{
					Thread.Sleep(sleepTime);
					if (_connection.DataAvailable)
					{
						hasData = true;
						break;
					}
				}

				if (!hasData)
					return 0;
			}

			int totalRead = 0;
			try
			{
				totalRead = _connection.Receive(buffer, offset, count);
			}
			catch
			{
			}

			return totalRead;
		}

		/// <summary>
		/// Sends the whole buffer through the connection; returns count on success and 0 when not
		/// connected or when the send throws.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// A single attempt, since a failed write may already have sent part of the buffer.
			int tryCount = 1;
			int sleepTime = 10;

			if (_connection != null)
			{
				for (int i = 0; i < tryCount; i++)
				{
					try
					{
						_connection.Send(buffer, offset, count);
						return count;
					}
					catch
					{
						System.Threading.Thread.Sleep(sleepTime);
						continue;
					}
				}
			}

			return 0;
		}
	}

	#endregion

	#region SSL

	/// <summary>
	/// Keeps one TLS option set and one plain option set and switches the data stream between them
	/// through SetSecure. Certificates and the cipher list must be set before encryption is turned
	/// on, since EncryptControl reads them only at that moment.
	/// </summary>
	internal class SslSocketStream : PacketStream
	{
		private const int RECEIVE_BUFFER_SIZE = 128*1024;

		private SslConnection sock;
		private SslOptionSet sslOptionsEncrypt;
		private SslOptionSet sslOptionsPlain;

		private bool sslEncrypt;

		private CertificateEntry certAuth;
		private CertificateEntry certClient;

		private string _host;
		private int _port;
		private int _timeout;

		public SslSocketStream(string host, int port)
		{
			_host = host;
			_port = port;

			// sslEncrypt starts false, so this call does nothing; it must stay that way, because
			// sock is created on the next line and EncryptControl needs it.
			SetSecure(false);

			sock = new SslConnection();

			sslOptionsEncrypt = new SslOptionSet(SslVersion.Tls);
			sslOptionsEncrypt.SetDirection(Direction.Outbound);
			sslOptionsEncrypt.SetCipherFlags(SslCipherFlags.All);

			sslOptionsPlain = new SslOptionSet(SslVersion.None);
			sslOptionsPlain.SetDirection(Direction.Outbound);
		}

		#region reference

		public void SetRootCertificate(string str)
		{
			CertificateLocation keyType;
			string val;
			ParseUrl(str, out keyType, out val);

			switch (keyType)
			{
				case CertificateLocation.File:
					certAuth = CertificateEntry.LoadFromFile(val);
					return;
				case CertificateLocation.Storage:
					certAuth = this.ResolveStorage(val);
					return;
				case CertificateLocation.Resource:
					certAuth = CertificateEntry.LoadFromResource(val);
					return;
				case CertificateLocation.Binary:
					certAuth = CertificateEntry.LoadFromBinary(Encoding.ASCII.GetBytes(val));
					return;

				default:
					throw new ArgumentException(string.Format("Storage type {0} is not supported.", keyType));
			}
		}
		/// <summary>
		/// Loads the certificate first, then loads its private key into it. The key accepts file,
		/// resource or binary URLs but not storage, which throws.
		/// </summary>
		public void SetClientCertificate(string certStr, string keyStr)
		{
			CertificateLocation keyType;
			string val;
			ParseUrl(certStr, out keyType, out val);

			switch (keyType)
			{
				case CertificateLocation.File:
					certClient = CertificateEntry.LoadFromFile(val); break;
				case CertificateLocation.Storage:
					certClient = this.ResolveStorage(val); break;
				case CertificateLocation.Resource:
					certClient = CertificateEntry.LoadFromResource(val); break;
				case CertificateLocation.Binary:
					certClient = CertificateEntry.LoadFromBinary(Encoding.ASCII.GetBytes(val)); break;

				default:
					throw new ArgumentException(string.Format("Storage type {0} is not supported.", keyType));
			}

			ParseUrl(keyStr, out keyType, out val);

			switch (keyType)
			{
				case CertificateLocation.File:
					certClient.LoadPrivateKeyFromFile(val); return;
				case CertificateLocation.Resource:
					certClient.LoadPrivateKeyFromResource(val); return;
				case CertificateLocation.Binary:
					certClient.LoadPrivateKey(Encoding.ASCII.GetBytes(val)); return;

				default:
					throw new ArgumentException(string.Format("Key storage type {0} is not supported.", keyType));
			}
		}
		
		#endregion

		#region Connection

		/// <summary>
		/// Connects in blocking mode with the timeout converted to milliseconds; any failure is
		/// rethrown as MySqlException with code 2013, wrapping the original exception.
		/// </summary>
		public override void Flush()
		{
			try
			{
				sock.SetTimeout(_timeout * 1000);
				sock.SetBlocking(true);

				if(IsIPv4(_host))
				{
					IPAddress ipv4 = IPAddress.Parse(_host);
					sock.Connect(ipv4, this._port);
				}
				else
					sock.Connect(this._host, _port); 
			}
			catch(Exception e)
			{
				throw new MySqlException(2013, e); 
			}
		}

		/// <summary>
		/// Same digit-and-dot test as IsIpAddress, used to choose between parsing an address and
		/// resolving a name.
		/// </summary>
		private static bool IsIPv4(string hostName)
		{
			if (hostName == null || hostName.Length == 0)
				return false;

			for (int i = 0; i < hostName.Length; i++)
			{
                if (!char.IsDigit(hostName, i) &&
					(hostName[i] != '.'))
				{
					return false;
				}
			}

			return true;
		}

		#endregion

		public override void Close()
		{
			if (sock != null)
			{
				sock.Close();
				sock = null;
			}
		}

		/// <summary>
		/// Reads until count is met; up to ten empty reads are allowed, each followed by a 10 ms
		/// pause while bytes are still missing, and exceptions count as empty reads.
		/// </summary>
		public override int Receive(byte[] buffer, int offset, int count)
		{
			SslDataStream dataStream = sock.GetDataStream();
			if (dataStream == null)
				return 0;

			int tryCount = 10;
			int sleepTime = 10;
			int totalRead = 0;

			while (count > 0 && tryCount > 0)
			{
				int read = 0;
				try
				{
					read = dataStream.Read(buffer, offset, Math.Min(RECEIVE_BUFFER_SIZE, count));
				}
				catch
				{
				}

				totalRead += read;
				offset += read;
				count -= read;

				if (read == 0)
				{
					--tryCount;
					if (count > 0) System.Threading.Thread.Sleep(sleepTime);
				}
			}

			return totalRead;
		}

		/// <summary>
		/// Same wait-then-read-once logic as MySqlNativeStream.Send, applied to the TLS data
		/// stream.
		/// </summary>
		public override int Send(byte[] buffer, int offset, int count)
		{
			SslDataStream dataStream = sock.GetDataStream();
			if (dataStream == null)
				return 0;

			if (!dataStream.DataAvailable)
			{
				int tryCount = 3;
				int sleepTime = 10;

				bool hasData = false;

				for (int i = 0; i < tryCount; i++)
				{
					Thread.Sleep(sleepTime);
					if (dataStream.DataAvailable)
					{
						hasData = true;
						break;
					}
				}

				if (!hasData)
					return 0;
			}

			int totalRead = 0;
			try
			{
				totalRead = dataStream.Read(buffer, offset, count);
			}
			catch
			{
			}

			return totalRead;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			SslDataStream dataStream = sock.GetDataStream();

			// A single attempt, since a failed write may already have sent part of the buffer.
			int tryCount = 1;
			int sleepTime = 10;

			if (dataStream != null)
			{
				for (int i = 0; i < tryCount; i++)
				{
					try
					{
						dataStream.Write(buffer, offset, count);
						return count;
					}
					catch
					{
						System.Threading.Thread.Sleep(sleepTime);
						continue;
					}
				}
			}

			return 0;
		}


		#region Custom Options

		private static void ParseUrl(string url, out CertificateLocation keyType, out string resource)
		{
			if(url.StartsWith("file://"))
			{
				keyType = CertificateLocation.File;
				resource = url.Substring(7, url.Length - 7);
			}
			else if(url.StartsWith("resource://"))
			{
				keyType = CertificateLocation.Resource;
				resource = url.Substring(11, url.Length - 11);
			}
			else if(url.StartsWith("storage://"))
			{
				keyType = CertificateLocation.Storage;
				resource = url.Substring(10, url.Length - 10);
			}
			else if(url.StartsWith("binary://"))
			{
				keyType = CertificateLocation.Binary;
				resource = url.Substring(9, url.Length - 9);
				resource = resource.Replace("\r\n", "\n");
			}
			else
			{
				throw new Exception("Unknown format of certificate URL string.");
			}							
		}
		/// <summary>
		/// Splits at the first dot: "a.b.c" opens store "a" and searches for "b.c". A missing dot,
		/// an empty part or a certificate that is not found throws.
		/// </summary>
		private CertificateEntry ResolveStorage(string val)
		{
			int sepPos = val.IndexOf(".");
			if(sepPos == -1) throw new ArgumentException("Invalid certificate string.");

			string from = val.Substring(0, sepPos++);
			string resource = val.Substring(sepPos, val.Length - sepPos);
			if(from == "" || resource == "")
				throw new ArgumentException("Invalid certificate string.");

			CertificateStore ws = new CertificateStore(from);
			CertificateEntry result = ws.Find(resource);

			if(result == null)
				throw new Exception("Certificate is not found.");

			return result;
		}

		/// <summary>
		/// Turning encryption on sets the client handshake and registers the client certificate
		/// callback when certClient is loaded. With a root certificate it sets handshake state Idle
		/// plus a verifier, otherwise Finished. The chosen set is then applied to the data stream.
		/// </summary>
		private void EncryptControl(bool op)
		{
			if(sslEncrypt == op) return;

			SslOptionSet options;

			if(op)
			{
				sslOptionsEncrypt.SetHandshakeKind(SslHandshakeKind.Client);

				if(this.certClient != null)
				{
					sslOptionsEncrypt.SetCertificateHandler(new SslCertificateHandler(OnClientSessionQueryingClientCertificate));
				}

				if(certAuth != null)
				{
					sslOptionsEncrypt.SetHandshakeState(HandshakeState.Idle);
					sslOptionsEncrypt.SetVerifier(new SslCertificateVerifier(OnClientSessionVerifying));
				}
				else
				{
					sslOptionsEncrypt.SetHandshakeState(HandshakeState.Finished);
				}

				options = sslOptionsEncrypt;
			}
			else
			{
				options = sslOptionsPlain;
			}

			sock.GetDataStream().SetOptions(options);
			sslEncrypt = op;
		}
		private void OnClientSessionVerifying(SslSessionContext context, CertificateEntry certificate, CertificateRequest request, SslVerifyResult result)
		{
		}
		private void OnClientSessionQueryingClientCertificate(SslSessionContext context, DistinguishedNameCollection names, SslCredentialSink sink)
		{
			sink.SetCertificate(this.certClient);
		}
		/// <summary>
		/// Reads a colon-separated list: "ALL" adds every cipher, a leading '-' removes that group
		/// and other names add theirs. For example, "ALL:-RC4" yields All without Rc4_56 and
		/// Rc4_128. An empty list means All, and Null is always included.
		/// </summary>
		private SslCipherFlags ParsingCipherSuites(string cipherSuites)
		{
			if(Utils.IsEmpty(cipherSuites)) return SslCipherFlags.All;

			SslCipherFlags result = SslCipherFlags.None;
			string[] cSuites = cipherSuites.Split(':');

			for(int i = 0; i < cSuites.Length; ++i)
			{
				if(cSuites[i] == "ALL") result |= SslCipherFlags.All;
				else if(cSuites[i][0] == '-') result &= SslCipherFlags.All ^ ConvertCipherAlgorithm(cSuites[i]);
				else result |= ConvertCipherAlgorithm(cSuites[i]);
			}

			return SslCipherFlags.Null | result;
		}
		private SslCipherFlags ConvertCipherAlgorithm(string cipherAlgorithm)
		{
			// Fills the shared name table on first use. Names map to small indexes that the switch
			// below turns into flags, so several names share one flag, such as "AES" and
			// "AES(256)".
			if(SharedCaches.PoolCache == null)
			{
				Hashtable h	= new Hashtable(34, 0.5f);
				// DES
				h.Add("DES(40)", 0);
				h.Add("DES", 1);
				h.Add("DES(56)", 2);
				h.Add("3DES", 3);
				h.Add("3DES(168)", 4);
				// AES
				h.Add("AES(128)", 5);
				h.Add("AES", 6);
				h.Add("AES(256)", 7);
				
				//RC4
				h.Add("RC4(40)", 8);
				h.Add("RC4", 9);
				h.Add("RC4(128)", 10);
				
				//RC2
				h.Add("RC2", 11);
				h.Add("RC2(40)", 12);
				
				//Others
				h.Add("None", 13);
				h.Add("Fortezza", 14);
				h.Add("IDEA", 15);

				SharedCaches.PoolCache = h;
			}

			// Check prefixed plus or minus.
			if(cipherAlgorithm.StartsWith("+") || cipherAlgorithm.StartsWith("-"))
				cipherAlgorithm = cipherAlgorithm.Substring(1, cipherAlgorithm.Length - 1);

			object index = SharedCaches.PoolCache[cipherAlgorithm];
			if(index != null)
			{
				switch((int)index)
				{
					// DES
					case 0: return SslCipherFlags.Des40;
					case 1: case 2: return SslCipherFlags.Des;
					case 3: case 4: return SslCipherFlags.TripleDes;

					// AES
					case 5: return SslCipherFlags.Aes128;
					case 6: case 7: return SslCipherFlags.Aes;
					
					//RC4
					case 8: return SslCipherFlags.Rc4_40;
					case 9: case 10: return SslCipherFlags.Rc4_56 | SslCipherFlags.Rc4_128;
					
					//RC2
					case 11: case 12: return SslCipherFlags.Rc2;

					//Others
					case 13:
					// None, Fortezza and IDEA are known names but are refused.
					case 14:
					case 15: throw new ArgumentException("Algorithm "
						+ cipherAlgorithm + "algorithm is not supported.");
				}
			}

			// Any name not in the table also throws.
			throw new ArgumentException("This algorithms are not supported.");
		}

		public void SetCipherList(string ciphers)
		{
			sslOptionsEncrypt.SetCipherFlags(SslCipherFlags.Null | ParsingCipherSuites(ciphers));
		}

		#endregion

		#region SSL Options

		public bool GetSecure()
		{
			return sslEncrypt;
		}

		public void SetSecure(bool value)
		{
			if(sslEncrypt != value) EncryptControl(value);
		}

		#endregion

		/// <summary>
		/// Timeout in seconds; the socket gets value * 1000 ms.
		/// </summary>
		public override int SequenceNumber
		{
			get { return _timeout; }
			set
			{
				if (_timeout != value)
				{
					if (sock != null)
						sock.SetTimeout(value * 1000);

					_timeout = value;
				}
			}
		}

		private enum CertificateLocation
		{
			File, Storage, Resource, Binary
		}
	}

	#endregion	
}
