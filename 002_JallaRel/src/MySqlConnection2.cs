/*
 * Connection built on the embedded MySQL server library. The first instance to find the static
 * guard unset starts the in-process server. Each instance then allocates its own handle with
 * mysql_init, and Open connects it. Query, prepare, metadata and option methods call
 * MySqlNative.EmbeddedApi on that handle and turn failing native returns into MySqlException
 * through ThrowError. Many of them reset the base status to Open in finally blocks, whereas Close
 * and Kill mark it Closed.
 */
using System;
using JallaRel.MySql;

internal class MySqlConnection2 : DbConnectionBase
{
    /// <summary>
    /// Set once the embedded server has been started. It also keeps alive the object whose
    /// finalizer shuts that server down.
    /// </summary>
    private static ServerEndGuard serverGuard;

    public MySqlConnection2(string[] serverArguments)
    {
        // Double-checked start: the outer test avoids the lock after startup, and the inner test
        // under the lock stops two threads from both calling mysql_server_init.
        if (serverGuard == null)
        {
            lock (typeof(MySqlConnection2.ServerEndGuard))
            {
                if (serverGuard == null)
                {
                    serverGuard = new MySqlConnection2.ServerEndGuard();
                    // For example, two server arguments give three entries: the domain's friendly
                    // name in slot 0, in the place of a program name, followed by the two
                    // arguments.
                    int count = serverArguments == null ? 0 : serverArguments.Length;
                    string[] arguments = new string[count + 1];
                    arguments[0] = AppDomain.CurrentDomain.FriendlyName;
                    for (int index = 0; index < count; index++)
                    {
                        arguments[index + 1] = serverArguments[index];
                    }

                    // The group list must end in null; it names the option-file groups the
                    // embedded server reads: embedded, server and one named after slot 0.
                    if (MySqlNative.EmbeddedApi.mysql_server_init(arguments.Length, arguments, new string[] {"embedded", "server", arguments[0], null}) !=

                        0)
                    {
                        throw new ApplicationException("Error occurred while initializing embedded server.");
                    }
                }
            }
        }

        // Every instance gets its own handle even when the server was already running; a zero
        // handle means the library could not allocate one.
        connectionHandle = MySqlNative.EmbeddedApi.mysql_init(IntPtr.Zero);
        if (connectionHandle == IntPtr.Zero)
            throw new MySqlException(-1, "There was insufficient memory to allocate a new object.");
    }

    public override void Open(string host, string user, string password, string database, int port, string socket, int flags, SshOptions sshOptions,

        SslOptions sslOptions)
    {
        // mysql_real_connect returns null on failure, and the error is then read from the same
        // handle.
        if (MySqlNative.EmbeddedApi.mysql_real_connect(connectionHandle, host, user, password, database, port, socket, flags) == IntPtr.Zero)
            ThrowError(connectionHandle);
    }

    public override void Close()
    {
        CheckState();
        MySqlNative.EmbeddedApi.mysql_close(connectionHandle);
        base.SetStatus(ConnectionStatus.Closed);
        // After the handle is closed there is nothing left for the finalizer to do.
        GC.SuppressFinalize(this);
    }

    public override void Kill(int threadId)
    {
        CheckState();
        try
        {
            if (MySqlNative.EmbeddedApi.mysql_kill(connectionHandle, threadId) != 0)
                ThrowError(connectionHandle);
        }
        finally
        {
            // The status becomes Closed whether the kill succeeded or threw.
            base.SetStatus(ConnectionStatus.Closed);
        }
    }

    public override bool Ping()
    {
        // Reports true without contacting the server.
        return true;
    }

    public override void SelectDatabase(string database)
    {
        CheckState();
        try
        {
            if (MySqlNative.EmbeddedApi.mysql_select_db(connectionHandle, database) != 0)
                ThrowError(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override Command PrepareStatement(byte[] text, int length)
    {
        // No CheckState is done here; the returned handle is owned by the LegacyStatement, which
        // closes it in Release.
        return new LegacyStatement(MySqlNative.EmbeddedApi.PrepareStatement(connectionHandle, text, length, PrepareFlags()), this);
    }

    public override MySqlClientRecordSet ExecuteQuery(byte[] text, int length, bool storeResult)
    {
        CheckState();
        if (MySqlNative.EmbeddedApi.mysql_real_query(connectionHandle, text, length) != 0)
            ThrowError(connectionHandle);
        // The warning count is read only when ServerVersion is 40100 or higher.
        if (ServerVersion >= 40100)
            SetWarningCount(MySqlNative.EmbeddedApi.mysql_warning_count(connectionHandle));
        // Store buffers the whole result on the client. Use streams rows, so the connection stays
        // busy until they are read.
        IntPtr result = storeResult ? MySqlNative.EmbeddedApi.mysql_store_result(connectionHandle) : MySqlNative.EmbeddedApi.mysql_use_result(connectionHandle);
        if (result == IntPtr.Zero)
        {
            // A null result with zero fields means the statement returns no rows, such as an
            // UPDATE, and null is returned. Nonzero fields mean a result was expected but could
            // not be retrieved.
            if (MySqlNative.EmbeddedApi.mysql_field_count(connectionHandle) == 0)
                return null;
            ThrowError(connectionHandle);
        }

        try
        {
            return new MySqlClientNativeRecordSet(result, this);
        }
        catch (NotSupportedException e)
        {
            if (e.Message == ResourceText.GetString("GeometryException"))
            {
                // On the geometry error the result is freed and any further results are drained,
                // so the connection can take its next query.
                MySqlNative.EmbeddedApi.mysql_free_result(result);
                FlushResults();
            }

            throw;
        }
    }

    public override void FlushResults()
    {
        try
        {
            // mysql_next_result returns 0 while another result exists; each one is fetched and
            // freed unread until it reports no more or an error.
            while (MySqlNative.EmbeddedApi.mysql_next_result(connectionHandle) == 0)
            {
                IntPtr result = MySqlNative.EmbeddedApi.mysql_use_result(connectionHandle);
                MySqlNative.EmbeddedApi.mysql_free_result(result);
            }

            base.SetStatus(ConnectionStatus.Open);
        }
        finally
        {
            // The base flush runs even if draining threw.
            base.FlushResults();
        }
    }

    protected override void CloseStatements()
    {
        lock (statementHandles.SyncRoot)
        {
            try
            {
                // Closes the first statementCount handles. An array grown to 128 slots or more is
                // replaced with 8 slots, and the count is reset. If a close throws partway, the
                // count stays unchanged.
                if (statementCount > 0)
                {
                    for (int I = 0; I < statementCount; I++)
                    {
                        if (MySqlNative.EmbeddedApi.mysql_stmt_close(statementHandles[I]) != 0)
                            ThrowError(connectionHandle);
                    }

                    if (statementHandles.Length >= 128)
                        statementHandles = new IntPtr[8];
                    statementCount = 0;
                }
            }
            finally
            {
                GC.SuppressFinalize(this);
            }
        }
    }

    public override void ChangeUser(string user, string password, string database)
    {
        if (MySqlNative.EmbeddedApi.mysql_change_user(connectionHandle, user, password, database) != 0)
            ThrowError(connectionHandle);
    }

    /// <summary>
    /// Always throws, using the handle's error number, message and SQLSTATE; ExecuteQuery relies on
    /// this to stop after its null-result check.
    /// </summary>
    public static void ThrowError(IntPtr handle)
    {
        throw new MySqlException(
            MySqlNative.EmbeddedApi.mysql_errno(handle),
            MySqlNative.EmbeddedApi.mysql_error(handle),
            MySqlNative.EmbeddedApi.mysql_sqlstate(handle)
        );
    }

    /// <summary>
    /// Its only instance is held by the static field; its finalizer ends the embedded server when
    /// the runtime finalizes that instance.
    /// </summary>
    private class ServerEndGuard
    {
        ~ServerEndGuard()
        {
            // The finalizer thread is not one the server knows: it is registered before the shutdown.
            MySqlNative.EmbeddedApi.mysql_thread_init();
            MySqlNative.EmbeddedApi.mysql_server_end();
        }
    }

    /// <summary>
    /// The getters below share one pattern: CheckState, one native read, and a status reset to Open
    /// in finally, even if the read throws.
    /// </summary>
    public override long GetAffectedRows()
    {
        CheckState();
        try
        {
            return MySqlNative.EmbeddedApi.mysql_affected_rows(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override long GetInsertId()
    {
        CheckState();
        try
        {
            return MySqlNative.EmbeddedApi.mysql_insert_id(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override string GetInfo()
    {
        CheckState();
        try
        {
            return MySqlNative.EmbeddedApi.mysql_info(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override int GetThreadId()
    {
        CheckState();
        try
        {
            return MySqlNative.EmbeddedApi.mysql_thread_id(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override string GetServerVersion()
    {
        CheckState();
        try
        {
            return MySqlNative.EmbeddedApi.mysql_get_server_info(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override string GetProtocolVersion()
    {
        CheckState();
        try
        {
            return MySqlNative.EmbeddedApi.mysql_get_proto_info(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override string GetClientVersion()
    {
        CheckState();
        try
        {
            // The client version is read from the library itself and does not use the connection
            // handle.
            return MySqlNative.EmbeddedApi.mysql_get_client_info();
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override string GetStat()
    {
        CheckState();
        try
        {
            return MySqlNative.EmbeddedApi.mysql_stat(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override string GetHostInfo()
    {
        CheckState();
        try
        {
            return MySqlNative.EmbeddedApi.mysql_get_host_info(connectionHandle);
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override int GetFetchSize()
    {
        // The embedded connection reports -1 here, and SetFetchSize ignores its value.
        return -1;
    }

    public override void SetFetchSize(int timeout)
    {
    }

    public override void SetOption(ConnectionOption option)
    {
        try
        {
            // The enum value is passed as the Protocol option; any nonzero return from
            // mysql_options becomes NotSupportedException.
            int optionValue = (int) option;
            if (MySqlNative.EmbeddedApi.mysql_options(connectionHandle, OptionCode.Protocol, ref optionValue) != 0)
                throw new NotSupportedException("Unknown option.");
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override void SetOption(bool enabled)
    {
        try
        {
            // true maps to 1 and false to 0 for the Compress option.
            int optionValue = enabled ? 1 : 0;
            if (MySqlNative.EmbeddedApi.mysql_options(connectionHandle, OptionCode.Compress, ref optionValue) != 0)
                throw new NotSupportedException("Unknown option.");
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }

    public override void SetConnectTimeout(int value)
    {
        try
        {
            // The caller's timeout goes to mysql_options by reference without conversion.
            if (MySqlNative.EmbeddedApi.mysql_options(connectionHandle, OptionCode.ConnectTimeout, ref value) != 0)
                throw new NotSupportedException("Unknown option.");
        }
        finally
        {
            base.SetStatus(ConnectionStatus.Open);
        }
    }
}
