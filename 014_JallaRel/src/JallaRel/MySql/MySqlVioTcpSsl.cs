/*
 * Provides a MySQL client transport over a TcpSocket whose stream can be switched between plain
 * and TLS security options. The constructor builds both SecurityOptions objects up front. Connect
 * opens the socket using the configured timeout, and setting IsSecure later applies one of those
 * option sets to the socket's stream. Certificates are named by scheme-prefixed strings that
 * GetStorageType splits, and SelectCertificate hands the loaded one over during the handshake.
 * Read keeps reading until the requested count arrives or repeated empty reads use up its retries,
 * while TryRead reads only if data shows up within a short polling window.
 */
namespace JallaRel.MySql
{
	using System;
	using System.Net;
	using System.Threading;
	using JallaRel.Common;

	/// <summary>
	/// MySql client TCP streaming VIO
	/// </summary>
	internal class MySqlVioTcpSsl : MySqlVio
	{
		/// <summary>
		/// Caps each stream read, so a 300000-byte request is served as reads of 131072, 131072 and
		/// 37856 bytes.
		/// </summary>
		private const int MaxSslBufferLength = 128*1024;

		public MySqlVioTcpSsl(string host, int port)
		{
			this.host = host;
			this.port = port;

			IsSecure = false;

			client = new TcpSocket();
			
			// The TLS options start with every cipher suite enabled; the Ciphers setter can narrow
			// them later.
			secureURL4Client = new SecurityOptions(SecurityProfile.Tls);
			
			secureURL4Client.SetProtocolOptions(ProtocolOptions.Tls);
			
			secureURL4Client.SetCiphersuite(CipherSuites.All);

			// The plain-profile options are used only when UseSecureConnection switches security
			// off.
			insecureURL4Client = new SecurityOptions(SecurityProfile.Plain);
			insecureURL4Client.SetProtocolOptions(ProtocolOptions.Tls);
		}

		#region Certificates
		private enum StorageType
		{
			File,
			WinStorage,
			Resource,
			Binary
		}

		/// <summary>
		/// Loads the certificate that SelectCertificate falls back to when SetCertificates has not
		/// supplied one; its presence also makes UseSecureConnection require validation. Binary
		/// text is converted with ASCII, so non-ASCII characters do not survive.
		/// </summary>
		public void SetClientCertificate(string certURL)
		{
			string s;
			StorageType storageType;

			GetStorageType(certURL, out storageType, out s);
			switch(storageType)
			{
				case StorageType.File:
					clientCert = Certificate.OpenX509File(s);
					break;
				
				case StorageType.WinStorage:
					clientCert = WindowsStore(s);
					break;

				case StorageType.Resource:
					clientCert = Certificate.OpenX509Resource(s);
					break;

				case StorageType.Binary:
					clientCert = Certificate.OpenX509(System.Text.Encoding.ASCII.GetBytes(s));
					break;

				default:
					throw new ArgumentException(string.Format("Storage type {0} is not supported."
						, storageType));
			}
		}

		/// <summary>
		/// The certificate must be loaded before the key, because the key is attached to that
		/// certificate object. Store-based keys are not accepted and throw ArgumentException. The
		/// result takes precedence over clientCert in SelectCertificate.
		/// </summary>
		public void SetCertificates(string certURL, string keyURL)
		{
			string s;
			StorageType storageType;

			GetStorageType(certURL, out storageType, out s);
			switch(storageType)
			{
				case StorageType.File:
					cert = Certificate.OpenX509File(s);
					break;
				
				case StorageType.WinStorage:
					cert = WindowsStore(s);
					break;

				case StorageType.Resource:
					cert = Certificate.OpenX509Resource(s);
					break;

				case StorageType.Binary:
					cert = Certificate.OpenX509(System.Text.Encoding.ASCII.GetBytes(s));
					break;

				default:
					throw new ArgumentException(string.Format("Storage type {0} is not supported."
						, storageType));
			}

			GetStorageType(keyURL, out storageType, out s);
			switch(storageType)
			{
				case StorageType.File:
					cert.LoadPrivateKey(s);
					break;
				
				case StorageType.Resource:
					cert.LoadPrivateKeyResource(s);
					break;

				case StorageType.Binary:
					cert.LoadPrivateKey(System.Text.Encoding.ASCII.GetBytes(s));
					break;

				default:
					throw new ArgumentException(string.Format("Key storage type {0} is not supported."
						, storageType));
			}
		}
		#endregion

		public override void Connect()
		{
			try
			{
				// Timeout is held in seconds and the socket takes milliseconds, so 30 becomes
				// 30000.
				client.SetTimeout(timeout * 1000);
				client.SetNoDelay(true);
				// Hosts made only of digits and dots are parsed as addresses; anything else is
				// passed to Connect as a name.
				if(IsIp(host))
				{
					IPAddress ip = IPAddress.Parse(host);
					client.Connect(ip, port);
				}
				else
					client.Connect(host, port);
			}
			catch(Exception ex)
			{
				// Any connect failure is wrapped as MySqlException 2013, the same code that Read
				// and Write use.
				throw new MySqlException(2013, ex);
			}
		}

		private static bool IsIp(string address)
		{

			if(address == null || address.Length == 0)
				return false;

			for(int i = 0; i < address.Length; i++)
			{
				if((!Char.IsDigit(address, i)) &&
					(address[i] != '.'))
				{
					return false;
				}
			}

			return true;
		}

		public override void Close()
		{
			// Clearing the field makes repeated Close calls do nothing.
			if(client != null)
			{
				client.Close();
				client = null;
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			DataStream stream = client.GetStream();
			if(stream == null)
				return 0;

			// Each zero-byte read uses one of 10 attempts and sleeps 10 ms while bytes are still
			// missing, and successful reads do not restore attempts. For example, a 100-byte
			// request that gets 60 bytes followed by ten empty reads returns 60 instead of
			// throwing.
			int maxReadAttempts = 10;
			int eachReadTimeout = 10;

			int readAttempts = maxReadAttempts;

			int totalRead = 0;

			while (count > 0 && readAttempts > 0)
			{
				int read = 0;
				try
				{
					read = stream.Read(buffer, offset, Math.Min(MaxSslBufferLength, count));
				}
				catch(Exception ex)
				{
					throw new MySqlException(2013, ex);
				}

				totalRead += read;
				offset += read;
				count -= read;
				if (read == 0)
				{
					readAttempts--;
					if (count > 0)
					{
						System.Threading.Thread.Sleep(eachReadTimeout);
					}
				}
			}

			return totalRead;
		}

		public override int TryRead(byte[] buffer, int offset, int count)
		{
			DataStream stream = client.GetStream();
			if(stream == null)
				return 0;

			// Polls up to three times at 10 ms intervals and returns 0 if nothing arrives within
			// about 30 ms. A read that throws also yields 0.
			if(!stream.DataAvailable)
			{
				int maxReadAttempts = 3;
				int eachReadTimeout = 10;
				bool available = false;
				for(int i = 0; i < maxReadAttempts; ++i) 
				{
					Thread.Sleep(eachReadTimeout);
					if(stream.DataAvailable)
					{
						available = true;
						break;
					}
				}
				if(!available)
					return 0;
			}

			int res = 0;
			try
			{
				res = stream.Read(buffer, offset, count);
			}
			catch
			{
			}
			return res;
		}

		public override int Write(byte[] buffer, int offset, int count)
		{
			DataStream stream = client.GetStream();
			int maxReadAttempts = 3;
			int eachReadTimeout = 10;
            // The whole range goes out in one stream.Write and count is returned; a failure
            // becomes MySqlException 2013, and a null stream gives 0.
            if(stream != null) { 
                for (int i = 0; i < maxReadAttempts; ++i) {
                    try {
						stream.Write(buffer, offset, count);
						return count;	
                    } catch(Exception ex) {
                        throw new MySqlException(2013, ex);
                    }
                }
            }

			return 0;
		}


		private static void GetStorageType(string url, out StorageType storageType, out string s)
		{
			if(url.StartsWith("file://"))
			{
				storageType = StorageType.File;
				s = url.Substring(7, url.Length - 7);
			}
			else if(url.StartsWith("resource://"))
			{
				storageType = StorageType.Resource;
				s = url.Substring(11, url.Length - 11);
			}
			else if(url.StartsWith("storage://"))
			{
				storageType = StorageType.WinStorage;
				s = url.Substring(10, url.Length - 10);
			}
			else if(url.StartsWith("binary://"))
			{
				storageType = StorageType.Binary;
				s = url.Substring(9, url.Length - 9);
				s = s.Replace("\r\n", "\n");
			}
			else
				throw new Exception("Unknown format of certificate URL string.");
		}

		/// <summary>
		/// Splits at the first dot, so "My.Client" opens store "My" and looks up "Client", and
		/// "My.a.b" looks up "a.b". It throws if there is no dot, either part is empty, or no
		/// certificate matches.
		/// </summary>
		private Certificate WindowsStore(string url)
		{
			int position = url.IndexOf(".");
			if (position == -1)
				throw new ArgumentException("Invalid certificate string.");
			string location = url.Substring(0, position++);
			string s = url.Substring(position, url.Length - position);
			if (location == "" || s == "")
				throw new ArgumentException("Invalid certificate string.");
			CertificateStore certificateStore = new CertificateStore(location);
			Certificate certificate = certificateStore.FindCertificateByName(s);
			if (certificate == null)
				throw new Exception("Certificate is not found.");
			return certificate;
		}

		/// <summary>
		/// Does nothing when the mode already matches. Secure mode resets the handshake to Initial
		/// and requires validation with SelectCertificate only when clientCert exists. isSecure is
		/// updated only after the options have been applied to the stream.
		/// </summary>
		private void UseSecureConnection(bool isSecure)
		{
			SecurityOptions options;

			if (IsSecure == isSecure)
				return;

			if(isSecure)
			{
				secureURL4Client.SetHandshakeStage(HandshakeStage.Initial);

				if(clientCert != null)
				{
					secureURL4Client.SetValidationMode(ValidationMode.Required);
					secureURL4Client.SetCertificateSelector(new ClientCertificateSelector
						(SelectCertificate));
				}
				else
					secureURL4Client.SetValidationMode(ValidationMode.None);

				options = secureURL4Client;
			}
			else
			{
				options = insecureURL4Client;
			}

			client.GetStream().SetSecurityOptions(options);

			this.isSecure = isSecure;
		}

		private void ValidateCertificate(SessionContext session, Certificate certificate
			, ValidationContext context, ValidationResult result)
		{
		}

		/// <summary>
		/// Prefers the certificate from SetCertificates and otherwise uses clientCert.
		/// </summary>
		private void SelectCertificate(SessionContext session, HandshakeInfo info, CertificateSink sink)
		{
			sink.Add(cert != null ? cert : clientCert);
		}

		/// <summary>
		/// Entries are separated by colons and applied in order: "ALL" adds every suite, "-X"
		/// removes X, and any other entry adds it. So "ALL:-RC4" keeps everything except the RC4
		/// suites, while "-RC4:ALL" ends with all of them. An empty list means All, and Special is
		/// always included.
		/// </summary>
		private CipherSuites ParseCipherList(string nameOfAlg)
		{
			if (Utils.IsEmpty(nameOfAlg))
				return CipherSuites.All;

			CipherSuites res = CipherSuites.None;

			string[] parts = nameOfAlg.Split(':');
			for(int i = 0; i < parts.Length; ++i)
			{
				if(parts[i] == "ALL") 
				{
					res |= CipherSuites.All;
				}
				else if(parts[i][0] == '-')
                {
					res &= CipherSuites.All ^ 
						ConvertToCiphersuite(parts[i]);
                }
				else
                {
					res |= ConvertToCiphersuite(parts[i]);
                }
			}
			return
				(CipherSuites.Special
				| res);
		}

		/// <summary>
		/// Strips one leading + or - and maps the name; "RC4" expands to both the MD5 and SHA
		/// suites. Unknown names throw ArgumentException.
		/// </summary>
		private CipherSuites ConvertToCiphersuite(string nameOfAlg)
		{
			if(nameOfAlg.StartsWith("+") || nameOfAlg.StartsWith("-"))
            {
				nameOfAlg = nameOfAlg.Substring(1, nameOfAlg.Length - 1);
            }

			switch (nameOfAlg)
			{
				case "DES(40)":
					return CipherSuites.TLS_RSA_EXPORT1024_WITH_DES_CBC_SHA;
				case "DES":
				case "DES(56)":
					return CipherSuites.TLS_RSA_WITH_DES_CBC_SHA;
				case "3DES":
				case "3DES(168)":
					return CipherSuites.TLS_RSA_WITH_3DES_EDE_CBC_SHA;
				case "AES(128)":
					return CipherSuites.TLS_RSA_WITH_AES_128_CBC_SHA;
				case "AES":
				case "AES(256)":
					return CipherSuites.TLS_RSA_WITH_AES_256_CBC_SHA;
				case "RC4(40)":
					return CipherSuites.TLS_RSA_EXPORT_WITH_RC4_40_MD5;
				case "RC4":
				case "RC4(128)":
					return CipherSuites.TLS_RSA_WITH_RC4_128_MD5 | CipherSuites.TLS_RSA_WITH_RC4_128_SHA;
				case "RC2":
				case "RC2(40)":
					return CipherSuites.TLS_RSA_EXPORT_WITH_RC2_CBC_40_MD5;
				case "None":
				case "Fortezza":
				case "IDEA":
					throw new System.ArgumentException("Algorithm " + nameOfAlg + "algorithm is not supported.");
				default:
					throw new System.ArgumentException("This algorithms are not supported.");
			}
		}

		/// <summary>
		/// Write-only; it changes secureURL4Client, the same object that UseSecureConnection
		/// applies to the stream.
		/// </summary>
		public string Ciphers
		{
			set 
			{ 
				secureURL4Client.SetCiphersuite
					(CipherSuites.Special 
					| ParseCipherList(value));
			}
		}

		public override int Timeout
		{
			get { return timeout; }
			set 
			{
				// The socket is updated only when the value changes and the socket still exists;
				// after Close the value is just stored.
				if (timeout != value)
				{
					if (client != null)
						client.SetTimeout(value * 1000);
					timeout = value;
				}
			}
		}

		public bool IsSecure
		{
			get { return isSecure; }
			set 
			{
				// Goes through UseSecureConnection, which records the new state itself.
				if (isSecure != value) 
					UseSecureConnection(value); 
			}
		}

		private TcpSocket client;
		private SecurityOptions secureURL4Client;
		private SecurityOptions insecureURL4Client;
		private bool isSecure;
		private Certificate clientCert;
		private Certificate cert;
		private string host;
		private int port;
		private int timeout;
	}		
}
