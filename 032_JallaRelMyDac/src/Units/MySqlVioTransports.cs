// The client unit's transports (the bodies behind the MySqlVio* class-reference shells), written from their callers:
// the session opens one, sets Timeout (seconds), connects, then the packet layer reads and writes through it.
using System;
using System.IO;
using System.IO.Pipes;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace JallaRel.MyDac
{
  public abstract partial class TMySqlVio
  {
    public partial class MetaTMySqlVio { public static MetaTMySqlVio kc; }
    public class aw : MetaTMySqlVio { }

    /// <summary>Text of the last transport failure, for the connect error.</summary>
    public string LastError;

    public virtual void Connect() { }

    /// <summary>The stream the socket or pipe transports read and write; the I/O-handler transport overrides all.</summary>
    protected internal Stream FStream;
    protected internal int FTimeout;

    public virtual void Close()
    {
      if (FStream != null)
        FStream.Dispose();
      FStream = null;
    }

    public virtual int Read(ref byte[] buffer, int offset, int count)
    {
      return FStream == null ? 0 : FStream.Read(buffer, offset, count);
    }

    public virtual int Write(byte[] buffer, int offset, int count)
    {
      if (FStream == null)
        return 0;
      FStream.Write(buffer, offset, count);
      return count;
    }

    protected internal virtual int GetTimeout() { return FTimeout; }

    protected internal virtual void SetTimeout(int Value)
    {
      FTimeout = Value;
      if (FStream != null && FStream.CanTimeout)
        FStream.ReadTimeout = FStream.WriteTimeout = Value > 0 ? Value * 1000 : System.Threading.Timeout.Infinite;
    }

    protected internal virtual int ReadNoWait(ref byte[] buffer, int offset, int count) { return Read(ref buffer, offset, count); }
    protected internal virtual int WriteNoWait(byte[] buffer, int offset, int count) { return Write(buffer, offset, count); }

    public int Timeout { get { return GetTimeout(); } set { SetTimeout(value); } }
  }

  public partial class TMySqlTcpClient
  {
    public partial class bf { public static bf kl; }
  }

  public partial class TMySqlVioTcp
  {
    public partial class bg { public static bg km; }

    protected internal string Fhostname;
    protected internal int Fport;
    protected internal TMySqlTcpClient FClient;

    public TMySqlVioTcp(string hostname, int port)
    {
      Fhostname = hostname;
      Fport = port;
    }

    public override void Connect()
    {
      FClient = new TMySqlTcpClient();
      try
      {
        IAsyncResult ar = FClient.BeginConnect(Fhostname, Fport, null, null);
        if (FTimeout > 0 && !ar.AsyncWaitHandle.WaitOne(FTimeout * 1000))
          throw new SocketException((int)SocketError.TimedOut);
        FClient.EndConnect(ar);
      }
      catch (Exception e)
      {
        LastError = e.Message;
        FClient.Close();
        FClient = null;
        throw;
      }
      FClient.NoDelay = true;
      FStream = FClient.GetStream();
      SetTimeout(FTimeout);
    }

    public override void Close()
    {
      base.Close();
      if (FClient != null)
        FClient.Close();
      FClient = null;
    }
  }

  public partial class TMySqlVioTcpSSL
  {
    public partial class bh { public static bh kn; }

    protected internal string FSSL_key, FSSL_cert, FSSL_ca, FSSL_capath, FSSL_cipher;

    public TMySqlVioTcpSSL(string hostname, int port, string SSL_key, string SSL_cert, string SSL_ca, string SSL_capath,
      string SSL_cipher) : base(hostname, port)
    {
      FSSL_key = SSL_key;
      FSSL_cert = SSL_cert;
      FSSL_ca = SSL_ca;
      FSSL_capath = SSL_capath;
      FSSL_cipher = SSL_cipher;
    }

    /// <summary>
    /// Set true after the SSL request packet: the TLS handshake runs on the open socket and the rest of the session goes
    /// through it. The server certificate is checked against the system's roots when a CA is given.
    /// </summary>
    public bool isSecure
    {
      get { return FStream is SslStream; }
      set
      {
        if (!value || FStream == null || FStream is SslStream)
          return;
        SslStream ssl = new SslStream(FStream, false,
          (s, cert, chain, errors) => string.IsNullOrEmpty(FSSL_ca) || errors == SslPolicyErrors.None);
        X509CertificateCollection certs = new X509CertificateCollection();
        if (!string.IsNullOrEmpty(FSSL_cert))
          certs.Add(new X509Certificate2(FSSL_cert));
        ssl.AuthenticateAsClient(Fhostname, certs, System.Security.Authentication.SslProtocols.Tls12, false);
        FStream = ssl;
        SetTimeout(FTimeout);
      }
    }
  }

  public partial class TMySqlVioPipe
  {
    public partial class be { public static be kk; }

    protected internal string Fhostname, Funix_socket;

    public TMySqlVioPipe(string hostname, int port, string unix_socket)
    {
      Fhostname = hostname;
      Funix_socket = unix_socket;
    }

    /// <summary>Opens the server's named pipe ("MySQL" unless a name is given) on the host ("." for localhost).</summary>
    public override void Connect()
    {
      NamedPipeClientStream pipe = new NamedPipeClientStream(
        string.IsNullOrEmpty(Fhostname) || Fhostname == "localhost" ? "." : Fhostname,
        string.IsNullOrEmpty(Funix_socket) ? "MySQL" : Funix_socket, PipeDirection.InOut);
      pipe.Connect(FTimeout > 0 ? FTimeout * 1000 : System.Threading.Timeout.Infinite);
      FStream = pipe;
    }
  }
}
