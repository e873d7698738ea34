/*
 * Provides three interchangeable byte channels: two inert ones whose reads and writes move nothing
 * and report 0, and a TCP one over a NetworkStream. TcpChannel is built with a host and port and
 * must be opened before Write or the read methods move data. Before Open and after Close, every
 * transfer returns 0. Timeout is kept in seconds and turned into milliseconds when applied to the
 * socket client. Exceptions from stream reads and writes are caught and show up as short or zero
 * counts, so callers compare the returned count with what they asked for.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Opening and closing do nothing, every transfer reports 0 bytes, and the timeout always reads 0
/// whatever value is set.
/// </summary>
internal class NullChannel : Channel
{
    public override void Close()
    {
    }

    public override int Write(byte[] data, int offset, int maxLength)
    {
        return 0;
    }

    public override int ReadFully(byte[] data, int offset, int maxLength)
    {
        return 0;
    }

    public override int ReadAvailable( byte[] data, int offset, int maxLength ) 
    {
        return 0;
    }

    public override void Open()
    {
    }

    public override int Timeout
    {
        get { return 0; }
        set { ; }
    }
}

/// <summary>
/// Behaves exactly as NullChannel: no transfer ever happens and every count is 0.
/// </summary>
internal class EmptyChannel : Channel
{
    public override void Close()
    {
    }

    public override int Write(byte[] data, int offset, int maxLength)
    {
        return 0;
    }

    public override int ReadFully(byte[] data, int offset, int maxLength)
    {
        return 0;
    }

    public override int ReadAvailable(byte[] data, int offset, int maxLength)
    {
        return 0;
    }

    public override void Open()
    {
    }

    public override int Timeout
    {
        get { return 0; }
        set { ; }
    }
}

internal class TcpChannel :  Channel
{
    NetworkStream	stream;

    //timeout value 
    private int     
		timeout;

    // host to communicate with
    string  hostname;

    // port to communicate with
    int     port;

    /// <summary>
    /// Upper bound for one stream.Read call in ReadFully; a 300000-byte request is read in chunks
    /// of at most 131072, 131072 and 37856.
    /// </summary>
    internal const int MaxReadChunkSize = 131072;

    private ExtendedTcpClient _tcpClient;

	public TcpChannel(string hostname, int port)
	{
		this.hostname = hostname;
		this.port = port;
	}

    public override void Open()
    {
		_tcpClient = new ExtendedTcpClient();
		// Timeout is in seconds, so a Timeout of 5 set before Open gives a 5000 ms receive
		// timeout; only the receive timeout is set here.
		_tcpClient.ReceiveTimeout = timeout * 1000;
		_tcpClient.NoDelay = true;

		// Any non-empty string made only of digits and dots goes to IPAddress.Parse; every other
		// host name goes to the name-based Connect.
		if (IsIpAddress(hostname))
		{
			IPAddress ip = IPAddress.Parse(hostname);
			_tcpClient.Connect(ip, port);
		}
		else
			_tcpClient.Connect(hostname, port);

		stream = _tcpClient.GetStream();

		// The stream is excluded from finalization, so it is released only through Close.
		GC.SuppressFinalize(stream);
	}

	public static bool IsIpAddress(string dottedIP)
	{
		if (dottedIP == null || dottedIP == "") return false;

		for (int i = 0; i < dottedIP.Length; i++)
		{
			char c = dottedIP[i];
			if (c >= '0' && c <= '9') continue;
			else if (c == '.') continue; 
			else return false;
		}
		return true;
	}

    public override int Timeout
    {
        get
        {
            return timeout;
        }
        set
        {
            // Setting the same value does nothing; before Open only the field changes, and Open
            // applies it later.
            if (timeout != value )
            {
                if (_tcpClient != null) 
                {
                    _tcpClient.ReceiveTimeout = value * 1000;
                    _tcpClient.SendTimeout = value * 1000;
                }
                timeout = value;
            }
        }
    }

    public override void Close()
    {
        if (stream != null)
            stream.Close();
        stream = null;
        if (_tcpClient != null)
            _tcpClient.Close();
        _tcpClient = null;
	}

    public override int Write(byte[] data, int offset, int maxLength)
    {
		// A single try, since a failed write may already have sent part of the packet. Failure
		// returns 0 and does not throw, so callers must check the count. Either all of maxLength is
		// reported or nothing.
		int retry = 1;
		int delay = 10;  //10ms
		int bytesSent = 0;

		if (stream != null)
		{
			// now write out all of packet
			bool ok = false;
			for (int i = 0; i < retry; i++)
			{
				try
				{
					stream.Write( data, offset, maxLength );
					bytesSent = maxLength;
				}
				catch (Exception ex)
				{
					Thread.Sleep(delay);
					continue;
				}
				ok = true; break;
			}

			if (!ok) return 0;
		}

        return bytesSent;
    }

    public override int ReadFully(byte[] data, int offset, int maxLength)
    {
        if (stream == null)
            return 0;
        int retry = 10;
        int delay = 10;  //10ms
        int totalRead = 0;
        // Loops until the request is filled or ten zero-byte reads have happened in total; the
        // counter is not reset after a successful read, and a read that throws counts as zero
        // bytes.
        while (maxLength > 0 && retry > 0)
        {
            // read a chunk at a time
            int numRead = 0;
            try
            {
                numRead = stream.Read(
                    data, offset, Math.Min(MaxReadChunkSize, maxLength));
			}
			catch (Exception ex)
			{ }
            totalRead += numRead;
            offset += numRead;
            maxLength -= numRead;
            if (numRead == 0)
            {
                retry--;
                if (maxLength > 0)
                    Thread.Sleep(delay);
                
            }
        }

        // Can be less than the requested length when the retries run out.
        return totalRead;
    }

    public override int ReadAvailable( byte[] data, int offset, int maxLength ) 
    {
        if (stream == null)
            return 0;

        // With nothing buffered, polls up to three times at 10 ms, so it gives up after about 30
        // ms and returns 0.
        if (!stream.DataAvailable)
        {
            int retries = 3;
            int delay = 10;
            bool haveData = false;
            for (int i = 0; i < retries; i++)
            {
                Thread.Sleep(delay);
                if (stream.DataAvailable)
                {
                    haveData = true;
                    break;
                }
            }
            if (!haveData) return 0; 
        }

        int readBytes = 0;
                   
        try
        {
            // One read only: returns whatever has arrived, up to maxLength, or 0 if the read
            // throws.
            readBytes = stream.Read(data, offset, maxLength);
            
        }
        catch (Exception ex)
        {}

        return readBytes;
    }
}
