using System;
using System.Collections;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// An open server session behind a MySqlConnection: the client-library connection (the engine),
/// the session object that runs statements on it, and what the connection reads about the server.
/// Pooled drivers outlive their connection.
/// </summary>
internal class ConnectionDriver
{
  private DbConnectionBase engine;
  private ConnectionHandle session;
  private readonly MySqlConnectionOptions options;
  private readonly DriverProtocol protocol;
  private readonly ArrayList warnings = new ArrayList();
  private SshTunnel tunnel;
  private string database;
  private string charset;
  private bool broken;
  private bool handedOver;
  internal DateTime Created = DateTime.Now;
  internal MySqlConnection Owner;

  private ConnectionDriver(MySqlConnectionOptions options)
  {
    this.options = options;
    protocol = options.Direct() ? new DirectProtocol(this) : new DriverProtocol(this);
  }

  /// <summary>
  /// Connects with the options: through the SSH tunnel when an SSH host is set, with compression
  /// and SSL when asked, and with UTF-8 when Unicode is set. With Embedded set, the server runs in
  /// this process (MySqlConnection2), started with the Server Parameters as its arguments.
  /// </summary>
  internal static ConnectionDriver Create(MySqlConnectionOptions options)
  {
    ConnectionDriver driver = new ConnectionDriver(options);
    driver.Open();
    return driver;
  }

  private void Open()
  {
    DbConnectionBase connection;
    if (options.Embedded())
    {
      MySqlNative.LoadEmbedded();
      connection = new MySqlConnection2(options.ServerParameterList());
    }
    else
      connection = new NativeConnection();
    try
    {
      connection.SetConnectTimeout(options.ConnectionTimeout());
      if (options.Compress())
        connection.SetOption(ConnectionOption.Compress);
      string host = options.Host();
      int port = options.Port();
      SshOptions ssh = new SshOptions(options.SshHost(), options.SshPort(), options.SshUser(), options.SshPassword());
      if (ssh.Enabled)
      {
        tunnel = new SshTunnel(ssh, host, port);
        host = "127.0.0.1";
        port = tunnel.LocalPort;
      }
      SslOptions ssl = new SslOptions(options.SslCipherList(), options.SslCaCert(), options.SslCert(), options.SslKey());
      int flags = ClientMultiStatements | ClientMultiResults | (options.ClientInteractive() ? ClientInteractive : 0);
      if (options.Compress())
        flags |= ClientCompress;
      connection.Open(host, options.UserId(), options.Password(), options.Database().Length == 0 ? null : options.Database(),
        port, null, flags, ssh, ssl.Enabled ? ssl : null);
      connection.Opened();
      engine = connection;
      session = new ConnectionHandle(this, connection);
      charset = connection.Library.mysql_character_set_name(connection.Handle);
      if (options.Unicode())
      {
        connection.Library.mysql_set_character_set(connection.Handle, "utf8");
        charset = "utf8";
      }
      database = options.Database();
      foreach (string parameter in options.Embedded() ? new string[0] : options.ServerParameterList())
        session.Execute("SET " + parameter);
    }
    catch
    {
      connection.Dispose();
      if (tunnel != null)
        tunnel.Dispose();
      throw;
    }
  }

  internal const int ClientCompress = 32, ClientInteractive = 1024, ClientMultiStatements = 65536, ClientMultiResults = 131072;

  internal MySqlConnectionOptions Options
  {
    get { return options; }
  }

  internal DbConnectionBase Engine
  {
    get { return engine; }
  }

  internal DriverProtocol Protocol
  {
    get { return protocol; }
  }

  internal bool Broken
  {
    get { return broken; }
  }

  internal bool IsUtf8
  {
    get { return charset != null && charset.StartsWith("utf8"); }
  }

  internal string Charset
  {
    get { return charset; }
  }

  internal ConnectionHandle GetSession()
  {
    return session;
  }

  /// <summary>The server version as the server gives it ("10.11.6-MariaDB").</summary>
  internal string ServerVersionText
  {
    get { return engine.GetServerVersion(); }
  }

  /// <summary>The server version padded for ordinal comparison ("10.11.06").</summary>
  internal string DBVersion
  {
    get { return MySqlTypeHelper.FormatVersionNumber(engine.GetServerVersion()); }
  }

  internal string ServerVersion
  {
    get { return DBVersion; }
  }

  internal string ClientVersion
  {
    get { return MySqlTypeHelper.FormatVersionNumber(engine.GetClientVersion()); }
  }

  internal string ServerInfo
  {
    get { return engine.GetServerVersion() + " on " + engine.GetHostInfo(); }
  }

  internal string ServerStatus
  {
    get { return engine.GetStat(); }
  }

  internal string DataBase
  {
    get { return database; }
  }

  internal void ChangeDatabase(string name)
  {
    engine.SelectDatabase(name);
    database = name;
  }

  internal void AddWarning(Exception exception)
  {
    warnings.Add(exception);
  }

  internal ICollection Warnings
  {
    get { return warnings; }
  }

  /// <summary>
  /// A connection-level failure (lost connection) keeps the driver out of the pool. The owning
  /// connection's FatalError tells its listeners of each server or client error.
  /// </summary>
  internal void OnError(Exception exception)
  {
    MySqlException error = exception as MySqlException;
    if (error != null && (error.Code == 2006 || error.Code == 2013))
      broken = true;
    if (error != null && Owner != null)
      Owner.OnFatalError(error.Code);
  }

  /// <summary>Ends the statement in progress: pending results are read and dropped.</summary>
  internal void EndUsingConnection()
  {
    session.CancelResult();
  }

  internal bool IsAlive()
  {
    return !broken && engine.Ping();
  }

  /// <summary>Takes over the other driver's session; the other gets this one's.</summary>
  internal void Clone(ConnectionDriver other)
  {
    DbConnectionBase e = engine; engine = other.engine; other.engine = e;
    ConnectionHandle s = session; session = other.session; other.session = s;
    session.Driver = this;
    other.session.Driver = other;
    string d = database; database = other.database; other.database = d;
  }

  internal void CloneSent()
  {
    handedOver = true;
  }

  internal void CloneAck()
  {
    warnings.Clear();
  }

  /// <summary>Resets the session for the next user (pooled drivers).</summary>
  internal void ResetForReuse()
  {
    session.CancelResult();
    warnings.Clear();
    if (database != options.Database() && options.Database().Length > 0)
      ChangeDatabase(options.Database());
  }

  internal void Close()
  {
    try
    {
      if (engine != null)
        engine.Dispose();
    }
    finally
    {
      engine = null;
      if (tunnel != null)
        tunnel.Dispose();
      tunnel = null;
    }
  }
}

/// <summary>
/// How statements reach the server for a driver; the timeout is the longest a statement may run
/// (MariaDB's max_statement_time, 0 for no limit).
/// </summary>
internal class DriverProtocol
{
  private readonly ConnectionDriver driver;
  private int timeout;

  internal DriverProtocol(ConnectionDriver driver)
  {
    this.driver = driver;
  }

  public void SetTimeout(int seconds)
  {
    if (seconds == timeout)
      return;
    driver.GetSession().Execute("SET SESSION max_statement_time = " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
    timeout = seconds;
  }
}

/// <summary>
/// The direct route (Direct=true, the default): the provider talks to the server itself rather
/// than through an older client installed on the machine.
/// </summary>
internal class DirectProtocol : DriverProtocol
{
  internal DirectProtocol(ConnectionDriver driver) : base(driver)
  {
  }
}

/// <summary>
/// A driver standing in for a connection that has no server session of its own; it reports the
/// protocol version only.
/// </summary>
internal class ProxyDriver
{
}

/// <summary>
/// The pools of open drivers, one per connection string: Get reuses an idle driver that still
/// answers (and is younger than Connection Lifetime), Return gives it back.
/// </summary>
internal sealed class ConnectionPoolManager
{
  internal static readonly ConnectionPoolManager Instance = new ConnectionPoolManager();
  private readonly Hashtable pools = new Hashtable();

  private sealed class Pool
  {
    internal readonly Stack Idle = new Stack();
    internal int Count;
  }

  private Pool GetPool(MySqlConnectionOptions options)
  {
    string key = options.GetConnectionString(false);
    lock (pools)
    {
      Pool pool = (Pool)pools[key];
      if (pool == null)
        pools[key] = pool = new Pool();
      return pool;
    }
  }

  internal ConnectionDriver Get(MySqlConnectionOptions options)
  {
    Pool pool = GetPool(options);
    while (true)
    {
      ConnectionDriver driver = null;
      lock (pool)
      {
        if (pool.Idle.Count > 0)
          driver = (ConnectionDriver)pool.Idle.Pop();
        else if (pool.Count >= options.MaxPoolSize())
          throw new InvalidOperationException(ResourceText.GetString("PoolExhausted"));
        else
          pool.Count++;
      }
      if (driver == null)
      {
        try
        {
          return ConnectionDriver.Create(options);
        }
        catch
        {
          lock (pool) pool.Count--;
          throw;
        }
      }
      if (driver.IsAlive())
      {
        driver.ResetForReuse();
        return driver;
      }
      Discard(driver);
    }
  }

  internal void Return(ConnectionDriver driver)
  {
    Pool pool = GetPool(driver.Options);
    int lifetime = driver.Options.ConnectionLifetime();
    if (lifetime > 0 && DateTime.Now - driver.Created > TimeSpan.FromSeconds(lifetime))
    {
      Discard(driver);
      return;
    }
    lock (pool)
      pool.Idle.Push(driver);
  }

  private void Discard(ConnectionDriver driver)
  {
    Pool pool = GetPool(driver.Options);
    lock (pool)
      pool.Count--;
    driver.Close();
  }

  /// <summary>Closes the idle drivers of the connection's pool.</summary>
  internal void Clear(MySqlConnection connection)
  {
    Drain(GetPool(connection.Options));
  }

  internal void ClearAll()
  {
    ArrayList all;
    lock (pools)
      all = new ArrayList(pools.Values);
    foreach (Pool pool in all)
      Drain(pool);
  }

  private static void Drain(Pool pool)
  {
    ArrayList idle;
    lock (pool)
    {
      idle = new ArrayList(pool.Idle);
      pool.Idle.Clear();
      pool.Count -= idle.Count;
    }
    foreach (ConnectionDriver driver in idle)
      driver.Close();
  }

  /// <summary>Number of idle drivers for a connection string (for the pool's users).</summary>
  internal int IdleCount(MySqlConnectionOptions options)
  {
    Pool pool = GetPool(options);
    lock (pool)
      return pool.Idle.Count;
  }
}
