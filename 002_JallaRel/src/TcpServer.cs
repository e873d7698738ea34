/*
 * Wraps a listening TCP socket that is created lazily: the endpoint and options are held until
 * Start builds the ListenSocket, and the accept and poll methods work only while it exists. The
 * listenSocket field doubles as the running flag; Stop clears it so a later Start can create a
 * fresh socket.
 */
using System;
using System.Net;
using System.Net.Sockets;

internal partial class TcpServer
{
	private EndPoint endPoint;

	/// <summary>
	/// Null while stopped; IsActive and each accept or poll method check it.
	/// </summary>
	private ListenSocket listenSocket;

	private ListenOptions options;

	public TcpServer(int A_0)
		: this(IPAddress.Any, A_0)
	{
	}

	public TcpServer(int A_0, ListenOptions A_1)
		: this(IPAddress.Any, A_0, A_1)
	{
	}

	public TcpServer(IPAddress A_0, int A_1)
		: this(new IPEndPoint(A_0, A_1))
	{
	}

	public TcpServer(IPAddress A_0, int A_1, ListenOptions A_2)
		: this(new IPEndPoint(A_0, A_1), A_2)
	{
	}

	/// <summary>
	/// Callers without options get a default ListenOptions.
	/// </summary>
	public TcpServer(IPEndPoint A_0)
		: this(A_0, new ListenOptions(BufferPolicy.ᜀ, null, ThreadingMode.ᜀ))
	{
	}

	protected bool IsActive()
	{
		return GetServer() != null;
	}

	public EndPoint GetLocalEndpoint()
	{
		if (GetServer() == null)
		{
			return endPoint;
		}
		return GetServer().ᜐ();
	}

	protected ListenSocket GetServer()
	{
		return listenSocket;
	}

	protected ListenOptions GetOptions()
	{
		return options;
	}

	/// <summary>
	/// Throws InvalidOperationException before Start or after Stop.
	/// </summary>
	public virtual ListenSocket AcceptSocket()
	{
		if (GetServer() == null)
		{
			throw new InvalidOperationException();
		}
		return (ListenSocket)GetServer().ᜀ();
	}

	public virtual AcceptedClient AcceptClient()
	{
		if (GetServer() == null)
		{
			throw new InvalidOperationException();
		}
		return new AcceptedClient(AcceptSocket());
	}

	public virtual bool Pending()
	{
		if (GetServer() == null)
		{
			throw new InvalidOperationException();
		}
		return GetServer().ᜀ(0, SelectMode.SelectRead);
	}

	public virtual void Start()
	{
		// Repeated Start calls return early without creating a second socket.
		if (GetServer() != null)
		{
			return;
		}
		// Read before listenSocket is assigned, so this yields the stored endPoint field.
		EndPoint @as = GetLocalEndpoint();
		listenSocket = new ListenSocket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp, GetOptions());
		((IListenSocket)GetServer()).ᜁ(@as);
		((IListenSocket)GetServer()).ᜀ(int.MaxValue);
	}

	public virtual void Stop()
	{
		if (GetServer() != null)
		{
			GetServer().ᜂ();
			// Clearing the field marks the server stopped, so Start can run again.
			listenSocket = null;
		}
	}
}
