using System;

/// <summary>
/// The SSL settings as the connection and its designer converter spell them (the same four
/// values as the Ssl* properties), and the change notification the connection listens to.
/// </summary>
public sealed partial class SslOptions
{
    public SslOptions()
    {
    }

    public SslOptions(string cipherList, string caCert, string cert, string key)
    {
        sslCipherList = cipherList;
        sslCaCert = caCert;
        sslCert = cert;
        sslKey = key;
    }

    public string CipherList
    {
        get { return NullIfEmpty(SslCipherList); }
        set { SslCipherList = value; }
    }

    public string CACert
    {
        get { return NullIfEmpty(SslCaCert); }
        set { SslCaCert = value; }
    }

    public string Cert
    {
        get { return NullIfEmpty(SslCert); }
        set { SslCert = value; }
    }

    public string Key
    {
        get { return NullIfEmpty(SslKey); }
        set { SslKey = value; }
    }

    /// <summary>The client's key file, or null (the client library's "none").</summary>
    public string ClientKey
    {
        get { return Key; }
    }

    /// <summary>The client's certificate file, or null.</summary>
    public string ClientCert
    {
        get { return Cert; }
    }

    private static string NullIfEmpty(string value)
    {
        return value.Length == 0 ? null : value;
    }

    /// <summary>True when any SSL value is set, so the connection uses SSL.</summary>
    public bool Enabled
    {
        get { return HasAnySslOption(); }
    }

    internal void OnChange(SslOptionsChangedHandler handler)
    {
        PropertyChanged += handler;
    }

    internal void ResetChangeDelegate(SslOptionsChangedHandler handler)
    {
        PropertyChanged -= handler;
    }
}

/// <summary>Receives a changed SSL setting (its connection-string keyword and value).</summary>
internal delegate void SslOptionsChangedHandler(string name, object value);

/// <summary>Receives a changed SSH setting (its connection-string keyword and value).</summary>
internal delegate void SshOptionsChangedHandler(string name, object value);
