using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using JallaRel.MySql;

/// <summary>
/// Base of the provider's connection: the connection string and its parsed options, the state,
/// the open driver (Impl), the active transaction, and the IDbConnection members. Open runs the
/// virtual Open2, which a provider extends and which opens through OpenCore.
/// </summary>
public abstract class ConnectionBase : Component, IDbConnection
{
  private string connectionString = string.Empty;
  private object connectionStringObject;
  private ConnectionState state = ConnectionState.Closed;
  private object impl;
  private DbTransactionBase activeTransaction;
  private int openDepth;

  protected ConnectionBase()
  {
  }

  protected ConnectionBase(ConnectionBase source)
  {
    ConnectionString = source.connectionString;
  }

  public event StateChangeEventHandler StateChange;

  internal object Impl
  {
    get { return impl; }
    set { impl = value; }
  }

  [Browsable(false)]
  public ConnectionState State
  {
    get { return state; }
    protected internal set
    {
      if (state == value)
        return;
      ConnectionState old = state;
      state = value;
      if (StateChange != null)
        StateChange(this, new StateChangeEventArgs(old, value));
    }
  }

  [DefaultValue("")]
  [RefreshProperties(RefreshProperties.All)]
  public virtual string ConnectionString
  {
    // Once opened, the text follows the options' rule: the password only with Persist Security Info.
    get { return state == ConnectionState.Closed || connectionStringObject == null ? connectionString : connectionStringObject.ToString(); }
    set
    {
      if (state != ConnectionState.Closed)
        throw new InvalidOperationException(ResourceText.GetString("ConnectionMustBeClosed"));
      connectionStringObject = ParseConnectionString(value ?? string.Empty);
      connectionString = value ?? string.Empty;
    }
  }

  /// <summary>The parsed connection string; setting it rewrites the string.</summary>
  internal object ConnectionStringObject
  {
    get { return connectionStringObject; }
    set
    {
      connectionStringObject = value;
      connectionString = value == null ? string.Empty : ConnectionStringText(value);
    }
  }

  protected abstract object ParseConnectionString(string text);

  protected abstract string ConnectionStringText(object options);

  public int ConnectionTimeout
  {
    get { return ConnectTimeout; }
  }

  protected abstract int ConnectTimeout { get; }

  protected internal abstract string DataSource { get; set; }

  protected internal abstract string Database { get; set; }

  internal string CurrentDatabase
  {
    get { return Database; }
  }

  public virtual string Charset
  {
    get { return string.Empty; }
  }

  public virtual string ServerDescription
  {
    get { return string.Empty; }
  }

  internal DbTransactionBase CurrentTransaction
  {
    get { return activeTransaction; }
  }

  internal DbTransactionBase ActiveTransaction
  {
    get { return activeTransaction; }
    set { activeTransaction = value; }
  }

  public void Open()
  {
    if (openDepth > 0)
    {
      OpenCore();
      return;
    }
    openDepth++;
    try
    {
      Open2();
    }
    finally
    {
      openDepth--;
    }
  }

  /// <summary>Opens the connection; a provider extends it with its session setup.</summary>
  public virtual void Open2()
  {
    Open();
  }

  protected abstract void OpenCore();

  public virtual void Close()
  {
    if (state == ConnectionState.Closed)
      return;
    DbTransactionBase transaction = activeTransaction;
    activeTransaction = null;
    try
    {
      if (transaction != null)
        transaction.Rollback();
    }
    finally
    {
      CloseCore();
      impl = null;
      State = ConnectionState.Closed;
    }
  }

  protected abstract void CloseCore();

  public DbTransactionBase BeginTransaction(IsolationLevel level)
  {
    if (state != ConnectionState.Open)
      throw new InvalidOperationException(ResourceText.GetString("ConnMustOpen"));
    if (activeTransaction != null)
      throw new InvalidOperationException(ResourceText.GetString("TransactionAlreadyStarted"));
    return BeginDbTransaction(level);
  }

  protected abstract DbTransactionBase BeginDbTransaction(IsolationLevel level);

  public CommandBuilder CreateCommand()
  {
    return CreateDbCommand();
  }

  protected abstract CommandBuilder CreateDbCommand();

  public void ChangeDatabase(string databaseName)
  {
    Database = databaseName;
  }

  public DataTable GetSchema()
  {
    return GetSchema(null, null);
  }

  public DataTable GetSchema(string collectionName)
  {
    return GetSchema(collectionName, null);
  }

  public virtual DataTable GetSchema(string collectionName, string[] restrictions)
  {
    if (state != ConnectionState.Open)
      throw new InvalidOperationException(ResourceText.GetString("ConnMustOpen"));
    return GetSchemaProvider().GetSchema(this, impl as ConnectionDriver, collectionName, restrictions);
  }

  internal abstract JallaRel.Common.DbMetaDataFactory GetSchemaProvider();

  protected virtual void Dispose2(bool disposing)
  {
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
      Close();
    Dispose2(disposing);
    base.Dispose(disposing);
  }

  IDbTransaction IDbConnection.BeginTransaction()
  {
    return BeginTransaction(IsolationLevel.Unspecified);
  }

  IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
  {
    return BeginTransaction(il);
  }

  IDbCommand IDbConnection.CreateCommand()
  {
    return CreateCommand();
  }

  void IDbConnection.Open()
  {
    Open();
  }

  string IDbConnection.Database
  {
    get { return Database; }
  }

  string IDbConnection.ConnectionString
  {
    get { return ConnectionString; }
    set { ConnectionString = value; }
  }
}

/// <summary>
/// The MySQL side of the connection: the options (MySqlConnectionOptions), the driver that holds
/// the server session, the pool, transactions and the schema provider.
/// </summary>
public abstract class MySqlConnectionBase : ConnectionBase
{
  private JallaRel.Common.DbMetaDataFactory schemaProvider;

  protected MySqlConnectionBase()
  {
  }

  protected MySqlConnectionBase(MySqlConnectionBase source) : base(source)
  {
  }

  internal object MySqlConnectionStringObject
  {
    get { return ConnectionStringObject; }
  }

  internal MySqlConnectionOptions Options
  {
    get { return (MySqlConnectionOptions)ConnectionStringObject ?? new MySqlConnectionOptions(""); }
  }

  protected override object ParseConnectionString(string text)
  {
    return new MySqlConnectionOptions(text);
  }

  protected override string ConnectionStringText(object options)
  {
    return ((MySqlConnectionOptions)options).GetConnectionString(false);
  }

  /// <summary>True while the session talks UTF-8 with the server.</summary>
  internal bool IsServerUTF8
  {
    get
    {
      ConnectionDriver driver = Impl as ConnectionDriver;
      return driver != null && driver.IsUtf8;
    }
  }

  public override string Charset
  {
    get
    {
      ConnectionDriver driver = Impl as ConnectionDriver;
      return driver == null ? string.Empty : driver.Charset;
    }
  }

  public override string ServerDescription
  {
    get
    {
      ConnectionDriver driver = Impl as ConnectionDriver;
      return driver == null ? string.Empty : driver.ServerInfo;
    }
  }

  protected override void OpenCore()
  {
    if (State == ConnectionState.Open)
      return;
    MySqlConnectionOptions options = Options;
    if (options.Host().Length == 0 && !options.Embedded())
      throw new InvalidOperationException(ResourceText.GetString("HostNotSet"));
    State = ConnectionState.Connecting;
    try
    {
      ConnectionDriver driver = options.Pooling() ? ConnectionPoolManager.Instance.Get(options) : ConnectionDriver.Create(options);
      driver.Owner = (MySqlConnection)this;
      Impl = driver;
      State = ConnectionState.Open;
      CommandLogger.TraceConnectionEvent(CommandEvent.ApiReturn, (MySqlConnection)this);
    }
    catch
    {
      State = ConnectionState.Closed;
      throw;
    }
  }

  protected override void CloseCore()
  {
    ConnectionDriver driver = Impl as ConnectionDriver;
    if (driver == null)
      return;
    driver.Owner = null;
    if (driver.Options.Pooling() && !driver.Broken)
      ConnectionPoolManager.Instance.Return(driver);
    else
      driver.Close();
  }

  protected override DbTransactionBase BeginDbTransaction(IsolationLevel level)
  {
    return new ConnectionTransaction((MySqlConnection)this, level);
  }

  protected override CommandBuilder CreateDbCommand()
  {
    return new MySqlCommand(null, (MySqlConnection)this);
  }

  internal override JallaRel.Common.DbMetaDataFactory GetSchemaProvider()
  {
    ConnectionDriver driver = (ConnectionDriver)Impl;
    if (schemaProvider == null || schemaProvider.Version != driver.ServerVersionText)
      schemaProvider = new ServerMetaDataFactory(driver.ServerVersionText, DataSource);
    return schemaProvider;
  }
}
