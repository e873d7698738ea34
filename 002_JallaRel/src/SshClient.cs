/*
 * Opens a password-authenticated SSH session over an IPv4 TCP socket and opens tunnel channels
 * through it. Host and user name are set first. OpenSession must run before OpenTunnel, which uses
 * the context it stores. Retain and Release keep a counter that stops at zero.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using Borland.Data.Common;

internal class SshClient
{
	public SshClient()
	{
	}

	public string GetHostName()
	{
		return _host;
	}

	public void SetHostName(string value)
	{
		_host = value;
	}

	public string GetUserName()
	{
		return _username;
	}

	public void SetUserName(string value)
	{
		_username = value;
	}

	public int GetPort()
	{
		return _port;
	}

	public void SetPort(int value)
	{
		_port = value;
	}

	public int GetRefCount()
	{
		return _counter;
	}

	internal static int DefaultPort = 22;
	
	private string _host = null;
	private string _username = null;
	private int _port = DefaultPort;
	private int _counter = 0;
	private SshEventSink _eventSink;
	private ConnectionContext _context;

	public SshClient Retain()
	{
		_counter++;
		return this;
	}

	public void Release()
	{
		if (_counter > 0)
			_counter--;
	}

	public void OpenSession(string password)
	{
		if (_username == null)
			throw new ArgumentNullException("SSH user name");
		
		SshConfig sess = new SshConfig();
		sess.SetUserName(_username);
		sess.SetPassword(password);
		sess.SetCompression(SwitchState.On);
		sess.SetBufferSize(0x8000);
		// The timeout scales with the thread pool size; for example, a size of 4 gives 40.
		sess.SetTimeout(10 * sess.GetThreadPoolSize());
		sess.SetPacketMode(PacketMode.Buffered);
		// Keyboard-interactive is listed ahead of plain password.
		sess.SetPreferredAuthentications(new AuthMethod[]{AuthMethod.KeyboardInteractive, AuthMethod.Password});
		
		Socket sock;
		
		sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream,  ProtocolType.Tcp);
		
		// Strings made only of digits and dots are parsed directly; any other host name goes
		// through DNS.
		if (IsIpAddrString(_host))
			sock.Connect(new IPEndPoint(IPAddress.Parse(_host), _port));
		else
			this.Connect(sock, _host, _port);
		
		_eventSink = new SshEventSink();
		
		_context = ConnectionContext.Connect(sess, (ILogSink)_eventSink, sock);
	}
	
	public SocketHandle OpenTunnel(string hostname, int p)
	{
		if (hostname == null)
			throw new ArgumentNullException("hostname");

		SocketHandle.TunnelOptions r = new SocketHandle.TunnelOptions();

		// Also passes the fixed pair "localhost" and 4000 to OpenChannel; _context is null until
		// OpenSession has run.
		return new SocketHandle(this,
			_context.OpenChannel((IStreamWriter)r, hostname, p, "localhost", 4000));
	}

	private static bool IsIpAddrString(string hostname)
	{
		if (hostname == null || hostname == "")
			return false;
		
		int l = hostname.Length;

		for (int i = 0; i < l; i++)
		{
			char c = hostname[i];
			if (c >= '0' && c <= '9' || c == '.')
				continue;
			return false;
		}
		return true;
	}
	
	private void Connect(Socket sock, string hostname, int p)
	{
		IPHostEntry hent = Dns.Resolve(hostname);
		IPAddress[] addresses = hent.AddressList;

		// Connects to the first address in the socket's family, IPv4. If none matches, the socket
		// stays unconnected and no error is raised here.
		foreach (IPAddress address in addresses) 
		{
			if (address.AddressFamily == sock.AddressFamily)
			{
				sock.Connect(new IPEndPoint(address, p));
				break;
			}
		}
	}

	/// <summary>
	/// Every member does nothing and OpenEntry returns a default LogEntry, so the session's logging
	/// is dropped.
	/// </summary>
	internal class SshEventSink : ILogSink 
	{
		public LogEntry OpenEntry(string host, int port, string chost, int cport)
		{
			return default(LogEntry);
		}

		public void Attach(IStreamWriter writer, LogTarget target) {}

		public void WriteLines(string[] prompt) {}
		
		public void Flush() {}

		public void WriteFlagged(bool display, byte[] msg) {}

		public void WriteError(Exception e, string message) {}

		public void WriteBytes(byte[] message) {}

		public void WriteTagged(byte level, byte[] message) {}
	}
}
