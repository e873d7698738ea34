/*
 * Carries a channel's bytes through an SSH tunnel. Open asks ClientFactory for an SshClient on
 * Host and Port with the stored credentials, opens a tunnel to the server and port given to the
 * constructor, and waits for it to connect. Reads, receives and sends then go through the
 * resulting SocketHandle, swallowing its exceptions and reporting failure as zero bytes. Close
 * releases and nulls the handle, after which every I/O method returns 0.
 */
using System;

internal class NetworkConnection : Channel
{
    internal const int MaxChunkSize = 131072;
    private string server;
    private int port;
    private string hostname;
    private int sshPort;
    private string userName;
    private string password;
    private SocketHandle stream;
    private int readTimeout;

    /// <summary>
    /// The hostname argument is the tunnel target, not the SSH host; the SSH side starts as
    /// localhost on the client's default port until Host and Port change it.
    /// </summary>
    public NetworkConnection(string hostname, int port)
    {
        this.server = hostname;
        this.port = port;

        this.hostname = "localhost";
        this.sshPort = SshClient.DefaultPort;
    }

    public override void Open()
    {
        // A Port of 0 falls back to the default SSH port.
        sshPort = sshPort != 0 ? sshPort : SshClient.DefaultPort;
        SshClient strFac = ClientFactory.GetClient(hostname, sshPort, userName, password);

        this.stream = strFac.OpenTunnel(server, port);

        stream.SetTimeout(readTimeout);
        // Polls every 50 ms for up to Timeout seconds: a Timeout of 5 gives 5000 ms, so at most
        // 100 sleeps; with Timeout 0 the loop body never runs and only the final check decides.
        for (int msTimeout = readTimeout * 1000; !stream.IsConnected() && msTimeout > 0; msTimeout -= 50)
        {
            System.Threading.Thread.Sleep(50);
        }
        if (!stream.IsConnected())
            throw new Exception("Connection timeout expired.");

        // The password is dropped once the tunnel is connected, so a later Open needs it set
        // again.
        this.password = null;
    }

	public override int Timeout
	{
		get
		{
			return readTimeout;
		}
		set
		{
			if (this.readTimeout != value)
			{
				this.readTimeout = value;
				if (stream != null)
					stream.SetTimeout(value);
			}
		}
	}

    public override void Close()
    {
        if (stream != null)
            stream.Close();
        stream = null;
    }

    public override int ReadExact(byte[] buffer, int offset, int count)
    {
        if (stream == null)
            return 0;

        // Reads in chunks of at most MaxChunkSize until count bytes arrive; each failed or empty
        // read uses one of three retries that are never reset, so the result can be short. For
        // 300000 bytes the reads ask for 131072, 131072, then 37856.
        int retries = 3;
        int numRead = 0;
        while (count > 0 && retries > 0)
        {
            int bytesRead = 0;
            try
            {
                bytesRead = stream.Read(buffer, offset, Math.Min(MaxChunkSize, count));
            }
            catch
            {
            }
            numRead += bytesRead;
            offset += bytesRead;
            count -= bytesRead;
            if (bytesRead == 0)
                retries--;
        }
        return numRead;
    }

    public override int Receive(byte[] buffer, int offset, int count)
    {
        if (stream == null)
            return 0;

        // first make sure we have bytes available
        if (!stream.DataAvailable())
        {
            int retries = 3;
            int interval = 10;
            bool available = false;
            // next come back in 10ms and try again for a total of 3 tries
            for (int i = 0; i < retries; i++)
            {
                System.Threading.Thread.Sleep(interval);
                if (stream.DataAvailable())
                {
                    available = true;
                    break;
                }
            }
            // if we still don't have any bytes then return 0
            if (!available)
                return 0;
        }

        int bytesRead = 0;
        try
        {
            // A single read of up to count bytes, with any exception reported as 0 bytes read.
            bytesRead = stream.Read(buffer, offset, count);
        }
        catch
        {
        }
        return bytesRead;		
    }

    public override int Send(byte[] buffer, int offset, int count)
    {
        int retries = 1;
        int interval = 10;
        if (stream != null)
        {
            // A single attempt, since a failed write may already have sent part of the buffer.
            // Returns count on success and 0 when the attempt fails or the stream is closed.
            for (int i = 0; i < retries; i++)
            {
                try
                {
                    stream.Write(buffer, offset, count);

                    return count;
                }
                catch
                {
                    System.Threading.Thread.Sleep(interval);
                    continue;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Host and Port name the SSH server, not the tunnel target passed to the constructor.
    /// </summary>
    public string Host
    {
        get
        {
            return hostname;
        }
        set
        {
            hostname = value;
        }
    }

    public int Port
    {
        get
        {
            return sshPort;
        }
        set
        {
            sshPort = value;
        }
    }

    public string UserName
    {
        get
        {
            return userName;
        }
        set
        {
            userName = value;
        }
    }

    public string Password
    {
        set
        {
            this.password = value;
        }
    }
}
