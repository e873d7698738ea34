using System;
using JallaRel.MySql;
using Renci.SshNet;

/// <summary>
/// An SSH tunnel to the server: an SSH session (SSH.NET) to the SSH host with the user and
/// password of the SshOptions, forwarding a local loopback port to the server's host and port,
/// which the client library then connects to.
/// </summary>
internal sealed class SshTunnel : IDisposable
{
  private readonly Renci.SshNet.SshClient client;
  private readonly ForwardedPortLocal forward;

  public SshTunnel(SshOptions options, string host, int port)
  {
    client = new Renci.SshNet.SshClient(options.Host, options.Port, options.User, options.Password);
    try
    {
      client.Connect();
      forward = new ForwardedPortLocal("127.0.0.1", 0, host, (uint)port);
      client.AddForwardedPort(forward);
      forward.Start();
    }
    catch (Exception e)
    {
      client.Dispose();
      throw new MySqlException(2003, "SSH tunnel to " + options.Host + ": " + e.Message);
    }
  }

  /// <summary>The loopback port the server is reached through.</summary>
  public int LocalPort
  {
    get { return (int)forward.BoundPort; }
  }

  public void Dispose()
  {
    try
    {
      if (forward != null && forward.IsStarted)
        forward.Stop();
    }
    finally
    {
      client.Dispose();
    }
  }
}
