/// <summary>
/// Callback signatures: two report an option change as a name and a value, one reports progress,
/// and one handles a socket query with its handler, options and callback.
/// </summary>
internal delegate void SslOptionsChangedHandler(string name, object value);

internal delegate void SshOptionsChangedHandler(string name, object value);

public delegate void ProgressHandler(object sender, ProgressArgs e);

internal delegate void QueryHandler(ListenSocket socket, IConnectionHandler handler, CryptOptions options, CryptCallback callback);
