/*
 * Wraps a native client-library connection handle as a DbConnectionBase: the constructor allocates
 * the handle, Open applies optional SSL settings and connects, and every other override forwards
 * to the library on that same _handle. Library failures become MySqlException through
 * ThrowLastError, which reads the error number, message and SQL state from the handle. Most calls
 * first run VerifyHandle and then call EndExecute in a finally block, so the status is reset even
 * when an exception is thrown. ExecuteQuery returns a native record set or null; if building the
 * record set throws NotSupportedException, it frees the result and drains any pending results
 * through FlushResults before rethrowing.
 */
using System;
using System.Net.Sockets;
using System.Data.Common;
using JallaRel.MySql;


  internal class NativeConnection : DbConnectionBase
  {
    public NativeConnection()
    {
      // Passing IntPtr.Zero asks mysql_init to allocate a new handle; a zero return means that
      // allocation failed, which is why the error uses code -1 and an out-of-memory message.
      _handle = MySqlNative.Api.mysql_init(IntPtr.Zero);
      if (_handle == IntPtr.Zero)
      {
        throw new MySqlException(-1, "There was insufficient memory to allocate a new object.");
      }
    }

    public override void Open(string host, string user, string passwd, string db, int port, string unix_socket, int client_flag, SshOptions PropertySet, SslOptions sslInformation)
    {
      if (sslInformation != null)
      {
        // SSL settings have to be applied before mysql_real_connect so they take part in the
        // handshake; the CA path argument is passed as null, so only the CA file is given.
        MySqlNative.Api.mysql_ssl_set(_handle, sslInformation.ClientKey, sslInformation.ClientCert, sslInformation.CACert, null, sslInformation.CipherList);
      }
      
      // mysql_real_connect returns zero on failure, and the error is then read from _handle
      // straight away, before another call can replace it.
      if (MySqlNative.Api.mysql_real_connect(_handle, host, user, passwd, db, port, unix_socket, client_flag) == IntPtr.Zero)
        NativeConnection.ThrowLastError(_handle);

      // The server thread id is cached here, so GetThreadId can answer without calling the
      // library.
      this._connectionID = MySqlNative.Api.mysql_thread_id(_handle);
    }

    public override void Close()
    {
      VerifyHandle();

      MySqlNative.Api.mysql_close(_handle);
      // EndExecute records the WillClosed status after mysql_close has released the native handle,
      // and SuppressFinalize then keeps any finalizer from running for this object.
      this.EndExecute(ConnectionStatus.WillClosed);

      System.GC.SuppressFinalize(this);
    }

    public override void Kill(int dwThreadID)
    {
      VerifyHandle();

      try
      {
        // A nonzero result from mysql_kill throws, but the finally block still resets the status
        // to NoError.
        if (MySqlNative.Api.mysql_kill(_handle, dwThreadID) != 0)
          NativeConnection.ThrowLastError(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    public override bool Ping()
    {
      VerifyHandle();

      try
      {
        // A failed ping is reported as false rather than thrown.
        return (MySqlNative.Api.mysql_ping(_handle) == 0);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }

    }

    public override void SelectDatabase(string db)
    {
      VerifyHandle();
      try
      {
        if (MySqlNative.Api.mysql_select_db(_handle, db) != 0)
          NativeConnection.ThrowLastError(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    public override Command PrepareStatement(byte[] statement, int stmt_length)
    {
      // The final argument is true when _version is below 40102; the native statement is wrapped
      // together with this connection and the original statement bytes.
      return new ModernStatement(MySqlNative.Api.PrepareStatement(_handle, statement, stmt_length, _version < 40102), this, statement);
    }

    public override MySqlClientRecordSet ExecuteQuery(byte[] query, int length, bool needResult)
    {
      VerifyHandle();

      // mysql_real_query takes an explicit length, so the bytes need no terminator and may contain
      // zero bytes.
      if (MySqlNative.Api.mysql_real_query(_handle, query, length) != 0)
      {
        NativeConnection.ThrowLastError(_handle);
      }

      // The warning count is requested only when _version is at least 40100.
      if (_version >= 40100)
      {
        SetWarningCount(MySqlNative.Api.mysql_warning_count(_handle));
      }

      IntPtr res;
      // needResult selects mysql_store_result, which buffers the whole result on the client,
      // instead of mysql_use_result, which streams rows from the server as they are read.
      if (needResult)
        res = MySqlNative.Api.mysql_store_result(_handle);
      else
        res = MySqlNative.Api.mysql_use_result(_handle);

      //no hay resoultado
      if (res == IntPtr.Zero)
      {
        // A zero result with a field count of zero means the statement produces no rows, so null
        // is returned; a nonzero field count means rows were expected but could not be fetched, so
        // the error is thrown.
        if (MySqlNative.Api.mysql_field_count(_handle) == 0)
        {
          return null;
        }
        else
          NativeConnection.ThrowLastError(_handle);
      }

      try
      {
        return new MySqlClientNativeRecordSet(res, this);
      }
      catch (NotSupportedException e)
      {
        // On an unsupported column (such as geometry) the result and any pending result sets are
        // dropped so the connection can run the next command; the exception is rethrown.
        {
          MySqlNative.Api.mysql_free_result(res);
          FlushResults();
        }
        throw;
      }
    }

    public override void FlushResults()
    {
      try
      {
        // mysql_next_result returns 0 while another result is pending, and each result is fetched
        // and freed at once; with 3 pending results the loop runs 3 times and stops at the first
        // nonzero return.
        while (MySqlNative.Api.mysql_next_result(_handle) == 0)
        {
          MySqlNative.Api.mysql_free_result(MySqlNative.Api.mysql_use_result(_handle));
        }
        this.EndExecute(ConnectionStatus.NoError);
      }
      finally
      {
        // The base cleanup runs even when a library call above throws.
        base.FlushResults();
      }
    }

    protected override void CloseStatements()
    {
      lock (_preparedStatementHandles.SyncRoot)
      {
        try
        {
          // Open statements occupy slots 0 to _preparedStatementCount-1 and are closed in order;
          // the first failure throws and leaves the count unchanged.
          if (_preparedStatementCount > 0)
          {
            for (int i = 0; i < _preparedStatementCount; i++)
            {
              if (MySqlNative.Api.mysql_stmt_close(_preparedStatementHandles[i]) != 0)
              {
                NativeConnection.ThrowLastError(_handle);
              }
            }

            // An array that has grown to 128 or more slots is replaced by a fresh 8-slot one, so a
            // burst of statements does not keep a large array alive; smaller arrays are reused and
            // only the count is reset.
            if (_preparedStatementHandles.Length >= 128)
            {
              _preparedStatementHandles = new IntPtr[8];
            }
            _preparedStatementCount = 0;
          }
        }
        finally
        {
          System.GC.SuppressFinalize(this);
        }
      }

    }

    public override void ChangeUser(string user, string passwd, string db)
    {
      if (MySqlNative.Api.mysql_change_user(_handle, user, passwd, db) != 0)
        NativeConnection.ThrowLastError(_handle);
    }

    public static void ThrowLastError(IntPtr handle)
    {
      // Reads the error number, message and SQL state of the last call on handle; it always
      // throws, so callers never continue past it.
      throw new MySqlException(MySqlNative.Api.mysql_errno(handle), MySqlNative.Api.mysql_error(handle), MySqlNative.Api.mysql_sqlstate(handle));
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override long GetAffectedRows()
    {
      VerifyHandle();
      try
      {
        return MySqlNative.Api.mysql_affected_rows(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override long GetInsertId()
    {
      VerifyHandle();
      try
      {
        return MySqlNative.Api.mysql_insert_id(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetInfo()
    {
      try
      {
        VerifyHandle();
        return MySqlNative.Api.mysql_info(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int GetThreadId()
    {
      // Returns the id cached by Open and does not touch the handle.
      return _connectionID;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetServerVersion()
    {
      VerifyHandle();

      try
      {
        return MySqlNative.Api.mysql_get_server_info(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetProtocolVersion()
    {
      VerifyHandle();

      try
      {
        return MySqlNative.Api.mysql_get_proto_info(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetClientVersion()
    {
      VerifyHandle();

      try
      {
        return MySqlNative.Api.mysql_get_client_info();
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetStat()
    {
      VerifyHandle();
      try
      {
        return MySqlNative.Api.mysql_stat(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetHostInfo()
    {
      VerifyHandle();

      try
      {
        return MySqlNative.Api.mysql_get_host_info(_handle);
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int GetFetchSize()
    {
      // -1 is returned in every case, and SetFetchSize ignores its argument.
      return -1;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override void SetFetchSize(int fetchSize)
    {
    }

    #region Option setters

    [global::System.Runtime.CompilerServices.SpecialName]
    public override void SetOption(ConnectionOption option)
    {
      VerifyHandle();
      try
      {
        int optionValue = (int)option;

        if (MySqlNative.Api.mysql_options(_handle, OptionCode.MYSQL_OPT_COMPRESS, ref optionValue) != 0)
        {
          throw new NotSupportedException("Unknown option.");
        }
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override void SetOption(bool value)
    {
      VerifyHandle();
      try
      {
        int optionValue = value ? 1 : 0;

        // true is sent as 1 and false as 0; a nonzero return from mysql_options is reported as
        // NotSupportedException.
        if (MySqlNative.Api.mysql_options(_handle, OptionCode.MYSQL_OPT_USE_REMOTE_CONNECTION, ref optionValue) != 0)
        {
          throw new NotSupportedException("Unknown option.");
        }
      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override void SetConnectTimeout(int timeout)
    {
      VerifyHandle();
      try
      {

        // timeout is passed by reference to mysql_options, and like other mysql_options settings
        // it matters only if set before Open connects.
        if (MySqlNative.Api.mysql_options(_handle, OptionCode.MYSQL_OPT_CONNECT_TIMEOUT, ref timeout) != 0)
        {
          throw new NotSupportedException("Unknown option.");
        }

      }
      finally
      {
        this.EndExecute(ConnectionStatus.NoError);
      }
    }
    #endregion
  }
