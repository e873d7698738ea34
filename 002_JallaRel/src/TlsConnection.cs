/*
 * Wraps an AcceptedClient socket as a Channel whose stream can switch between plain and TLS
 * options at run time. Certificate strings are parsed by prefix into a client certificate
 * (_manager) and a certificate for checking the server (_trustManager). SetSslState reads both
 * when TLS is turned on, so they must be set before SetSecure(true). Read, Peek and Write use the
 * socket's stream directly and swallow exceptions. They poll or retry with 10 ms sleeps and report
 * failure as fewer bytes or zero.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// Represents a channel that can switch its connection to TLS.
/// </summary>
internal class TlsConnection : Channel
{
	/// <summary>
	/// Upper limit for one stream read, 131072 bytes (128 KiB).
	/// </summary>
	internal const int ChunkSize = 131072;

	public TlsConnection(string host, int port)
	{
		_host = host;
		_port = port;
		// _enableSsl starts false, so this leaves the state as it is and doesn't touch _socket,
		// which is created on the next line.
		SetSecure(false);

		_socket = new AcceptedClient();
		// Two option sets are kept: the TLS set allows every algorithm until SetCipherSuites
		// narrows it, and the None set is applied when TLS is turned off.
		_securitySettings = new ListenOptions(BufferPolicy.Tls);
		_securitySettings.SetMode(ThreadingMode.Client);
		_securitySettings.SetAllowedAlgorithms(AccessFlags.AllBits);
		_securitySettingsNone = new ListenOptions(BufferPolicy.None);
		_securitySettingsNone.SetMode(ThreadingMode.Client);
	}

	public void SetCertificate(string Certificate)
	{
		string info;
		CertificateLocation storage;

		SplitValues(Certificate, out storage, out info);

		switch (storage)
		{
			case CertificateLocation.File:
				_trustManager = IConnectionHandler.CreateFromFile(info);
				break;
			case CertificateLocation.Store:
				_trustManager = GetCertificate(info);
				break;
			case CertificateLocation.Resource:
				_trustManager = IConnectionHandler.CreateFromResource(info);
				break;
			case CertificateLocation.Base64:
				_trustManager = IConnectionHandler.CreateFromBytes(new ASCIIEncoding().GetBytes(info));
				break;
			default:
				throw new ArgumentException("Storage type is not supported.");
		}
	}

	public void SetCertificateAndKey(string Certificate, string CertificateKeyFile)
	{
		string info;
		CertificateLocation storage;

		SplitValues(Certificate, out storage, out info);

		switch (storage)
		{
			case CertificateLocation.File:
				_manager = IConnectionHandler.CreateFromFile(info);
				break;
			case CertificateLocation.Store:
				_manager = GetCertificate(info);
				break;
			case CertificateLocation.Resource:
				_manager = IConnectionHandler.CreateFromResource(info);
				break;
			case CertificateLocation.Base64:
				_manager = IConnectionHandler.CreateFromBytes(new ASCIIEncoding().GetBytes(info));
				break;
			default:
				throw new ArgumentException("Storage type is not supported.");
		}

		SplitValues(CertificateKeyFile, out storage, out info);

		switch (storage)
		{
			case CertificateLocation.File:
				_manager.SetPrivateKeyFile(info);
				break;
			case CertificateLocation.Resource:
				_manager.SetPrivateKey(info);
				break;
			case CertificateLocation.Base64:
				_manager.SetPrivateKey(new ASCIIEncoding().GetBytes(info));
				break;
			default:
				throw new ArgumentException("Key storage type is not supported.");
		}
	}

	public void SetCipherSuites(string value)
	{
		// An empty value allows every algorithm; otherwise e.g. "AES:RC4" allows only those bits
		// plus GenericRead.
		_securitySettings.SetAllowedAlgorithms(AccessFlags.GenericRead | GetAlgorithmsCode(value));
	}

	public override void Connect()
	{
		// _timeout is kept in seconds and converted to milliseconds here; without a SetTimeout
		// call it stays 0.
		_socket.SetConnectTimeout(_timeout * 1000);
		_socket.SetNoDelay(true);
		// Dotted numeric hosts are parsed to an IPAddress, and any other host goes to the
		// host-name overload.
		if (IsIpAddress(_host))
		{
			IPAddress iPAddress = IPAddress.Parse(_host);
			_socket.Connect(iPAddress, _port);
		}
		else
		{
			_socket.Connect(_host, _port);
		}
	}

	public static bool IsIpAddress(string value)
	{
		if (value == null || value == string.Empty)
			return false;

		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if ((c < '0' || c > '9') && c != '.')
				return false;
		}
		return true;
	}

	public override int GetTimeout()
	{
		return _timeout;
	}

	public override void SetTimeout(int value)
	{
		if (_timeout != value)
		{
			// Keeps an existing socket in step; Connect applies _timeout again in any case.
			if (_socket != null)
				_socket.SetConnectTimeout(value * 1000);
			_timeout = value;
		}
	}

	public override void Close()
	{
		if (_socket != null)
			_socket.Close();
		_socket = null;
	}

	public bool GetSecure()
	{
		return _enableSsl;
	}

	public void SetSecure(bool value)
	{
		if (_enableSsl != value)
			SetSslState(value);
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		SecureStream securedStream = _socket.GetStream();
		if (securedStream == null)
			return 0;

		int sleepcountmax = 10;
		int sleeptime = 10;
		int total = 0;
        // Loops until count bytes arrive or ten reads return nothing. Each empty read sleeps 10 ms
        // while bytes are still wanted, so a stalled stream adds about 100 ms before the partial
        // total is returned.
        while (count > 0 && sleepcountmax > 0)
		{
			int received = 0;
			try
			{
				received = securedStream.Read(buffer, offset, Math.Min(ChunkSize, count));
			}
			catch
			{
			}
			// A read that throws counts as zero bytes and uses up one retry.
			total += received;
			offset += received;
			count -= received;

			if (received == 0)
			{
				sleepcountmax--;
				if (count > 0)
					Thread.Sleep(sleeptime);
			}
		}
		return total;
	}

	public override int Peek(byte[] buffer, int offset, int count)
	{
		SecureStream securedStream = _socket.GetStream();
		if (securedStream == null)
			return 0;
		// With no data ready it checks three more times at 10 ms intervals, about 30 ms in all,
		// and returns 0 if nothing arrives.
		if (!securedStream.IsDataAvailable())
		{
			int sleepcountmax = 3;
			int sleeptime = 10;
			bool available = false;
			for (int i = 0; i < sleepcountmax; i++)
			{
				Thread.Sleep(sleeptime);
				if (securedStream.IsDataAvailable())
				{
					available = true;
					break;
				}
			}
			if (!available)
				return 0;
		}
		int length = 0;
		try
		{
			length = securedStream.Read(buffer, offset, count);
		}
		catch
		{
		}
		return length;
	}

	public override int Write(byte[] buffer, int offset, int count)
	{
		SecureStream securedStream = _socket.GetStream();
		// A single attempt, since a failed write may already have sent part of the buffer.
		int sleepcountmax = 1;
		int sleeptime = 10;
		if (securedStream != null)
		{
			for (int i = 0; i < sleepcountmax; i++)
			{
				try
				{
					securedStream.Write(buffer, offset, count);
					// Success always reports the full count; a null stream or a throwing write
					// gives 0.
					return count;
				}
				catch
				{
					Thread.Sleep(sleeptime);
				}
			}
		}
		return 0;
	}

	private static void SplitValues(string url, out CertificateLocation storage, out string info)
	{
		if (url.StartsWith("file://"))
		{
			storage = CertificateLocation.File;
			info = url.Substring(7, url.Length - 7);
		}
		else if (url.StartsWith("resource://"))
		{
			storage = CertificateLocation.Resource;
			info = url.Substring(11, url.Length - 11);
		}
		else if (url.StartsWith("storage://"))
		{
			storage = CertificateLocation.Store;
			info = url.Substring(10, url.Length - 10);
		}
		else
			throw new Exception("Unknown format of certificate URL string.");
	}

	private IConnectionHandler GetCertificate(string request)
	{
		int delimiter = request.IndexOf(".");
		if (delimiter == -1)
			throw new ArgumentException("Invalid certificate string.");

		// Splits at the first dot, and delimiter++ skips the dot: "My.Server" gives store "My" and
		// name "Server", and "My.a.b" keeps "a.b" as the name.
		string location = request.Substring(0, delimiter++);
		string name = request.Substring(delimiter, request.Length - delimiter);
		if (location == string.Empty || name == string.Empty)
			throw new ArgumentException("Invalid certificate string.");

		CertificateRepository CertificateRepository = new CertificateRepository(location);
		IConnectionHandler Certificate = CertificateRepository.FindCertificate(name);
		if (Certificate == null)
			throw new Exception("Certificate is not found.");

		return Certificate;
	}


	/// <summary>
	/// Turns the SSL on and off.
	/// </summary>
	/// <param name="turnOn">Specifies whether SSL should be turned on or off.</param>
	private void SetSslState(bool turnOn)
	{
		if (_enableSsl == turnOn)
			return;
		ListenOptions OptionSettings;
		if (turnOn)
		{
			_securitySettings.SetFlags(FileAttributes.None);
			// The client certificate is offered only when _manager is set. Server checking is
			// manual through OnVerifyCertificate only when _trustManager is set, and turned off
			// otherwise.
			if (_manager != null)
				_securitySettings.SetRequestHandler(new CertificateRequestHandler(OnCertificateRequest));
			if (_trustManager != null)
			{
				_securitySettings.SetVerificationType(VerificationType.Manual);
				_securitySettings.SetVerifier(new QueryHandler(OnVerifyCertificate));
			}
			else
			{
				_securitySettings.SetVerificationType(VerificationType.None);
			}
			OptionSettings = _securitySettings;
		}
		else
		{
			OptionSettings = _securitySettingsNone;
		}
		// The flag changes only after the stream accepts the new options, so a throwing
		// ChangeOptions leaves _enableSsl as it was.
		_socket.GetStream().ChangeOptions(OptionSettings);
		_enableSsl = turnOn;
	}

	private void OnVerifyCertificate(ListenSocket socket, IConnectionHandler remote, CryptOptions chain, CryptCallback e)
	{
	}

	private void OnCertificateRequest(ListenSocket socket, NameList acceptable, CertificateRequestArgs e)
	{
		// Answers the server's certificate request with the certificate and key from
		// SetCertificateAndKey.
		e.SetCertificate(_manager);
	}

	private AccessFlags GetAlgorithmsCode(string str)
	{
		if (ArgumentChecker.IsEmpty(str))
			return AccessFlags.AllBits;
		AccessFlags list = AccessFlags.None;
		// Tokens apply in order: "ALL:-RC4" allows everything except the RC4 bits, while
		// "-RC4:ALL" ends with everything allowed.
		string[] algs = str.Split(new char[] { ':' });
		for (int i = 0; i < algs.Length; i++)
		{
			if (algs[i] == "ALL")
				list |= AccessFlags.AllBits;
			else if (algs[i][0] == '-')
				list &= AccessFlags.AllBits ^ GetAlgCode(algs[i]);
			else
				list |= GetAlgCode(algs[i]);
		}
		return AccessFlags.GenericRead | list;
	}

	private AccessFlags GetAlgCode(string alg)
	{
		// A leading + or - is dropped, and several names share bits, e.g. "AES" and "AES(256)".
		if (alg.StartsWith("+") || alg.StartsWith("-"))
			alg = alg.Substring(1, alg.Length - 1);
		switch (alg)
		{
			case "DES(40)":
				return AccessFlags.Admin;
			case "DES(56)":
			case "DES":
				return AccessFlags.Query;
			case "3DES(168)":
			case "3DES":
				return AccessFlags.Modify;
			case "AES(128)":
				return AccessFlags.Sync;
			case "AES(256)":
			case "AES":
				return AccessFlags.Control;
			case "RC4(40)":
				return AccessFlags.Read;
			case "RC4(128)":
			case "RC4":
				return AccessFlags.Write | AccessFlags.Execute;
			case "RC2(40)":
			case "RC2":
				return AccessFlags.Delete;
			case "None":
			case "Fortezza":
			case "IDEA":
				throw new ArgumentException("Algorithm " + alg + "algorithm is not supported.");
			default:
				throw new ArgumentException("This algorithms are not supported.");
		}
	}

	private AcceptedClient _socket;

	/// <summary>
	/// Represents settings for secured connection.
	/// </summary>
	private ListenOptions _securitySettings;

	/// <summary>
	/// Represents settings for unsecured connection.
	/// </summary>
	private ListenOptions _securitySettingsNone;

	private string _host;

	private int _port;

	private int _timeout;

	/// <summary>
	/// Defines whether SSL is used for the communication or not.
	/// </summary>
	private bool _enableSsl;

	/// <summary>
	/// Set by SetCertificate; when present, TLS uses manual verification.
	/// </summary>
	private IConnectionHandler _trustManager;

	/// <summary>
	/// Certificate with private key, set by SetCertificateAndKey and offered to the server on
	/// request.
	/// </summary>
	private IConnectionHandler _manager;
}
