/*
 * Prepared statement over the regular native client API, with the same flow as the embedded
 * variant. The prepared-state check comes first. Then come parameter binding, execution, optional
 * buffering and the reader wrapper, with one-time closing in Release. Native failures are raised
 * through NativeConnection.ThrowLastError using the connection handle.
 */
using System;
using JallaRel.MySql;

internal class ModernStatement : StatementBase
{
    public ModernStatement(IntPtr handle, NativeConnection owner, byte[] data) : base(owner, handle)
    {
    }

    protected override void Release()
    {
        // Release can be called repeatedly. A failed mysql_stmt_close throws before state becomes
        // Closed, after the bind and data buffers have already been freed.
        if (state != Command.StatementState.Closed)
        {
            StatementBase.FreeBuffers(ref bindBuffer, ref dataBuffer);
            if (MySqlNative.ClientApi.mysql_stmt_close(statementHandle) != 0)
                NativeConnection.ThrowLastError(connectionHandle);
            state = Command.StatementState.Closed;
        }
    }

    public override ReaderBase ExecuteReader(bool storeResult)
    {
        // A statement that is not Prepared, including one closed by Release, raises error 2029
        // before the connection is touched.
        if (state != Command.StatementState.Prepared)
            throw new MySqlException(2029);
        connection.CheckState();
        object[] parameterData = GetParameterData();
        // Binding is skipped when there is no parameter data; any nonzero code from binding,
        // executing or storing aborts with the connection's last error.
        if (parameterData != null && MySqlNative.ClientApi.BindParameters(statementHandle, parameterData, bindings) != 0)
            NativeConnection.ThrowLastError(connectionHandle);
        if (MySqlNative.ClientApi.ExecuteStatement(statementHandle, bindings) != 0)
            NativeConnection.ThrowLastError(connectionHandle);
        // Buffering the full result here is what lets Seek reposition with mysql_stmt_data_seek.
        if (storeResult && MySqlNative.ClientApi.mysql_stmt_store_result(statementHandle) != 0)
            NativeConnection.ThrowLastError(connectionHandle);
        try
        {
            return new PreparedResultReader(MySqlNative.ClientApi.GetResultMetadata(statementHandle, bindings), (DbConnectionBase) connection, statementHandle, bindings);
        }
        catch (NotSupportedException e)
        {
            // Only the geometry message closes the statement before the exception propagates;
            // other unsupported cases keep it usable.
            if (e.Message == ResourceText.GetString("GeometryException"))
                Release();
            throw;
        }
    }

    public override void Seek(long position)
    {
        MySqlNative.ClientApi.mysql_stmt_data_seek(statementHandle, position);
    }

    public override int ColumnCount()
    {
        return MySqlNative.ClientApi.GetFieldCount(statementHandle, bindings);
    }

    public override object CurrentValue()
    {
        return MySqlNative.ClientApi.GetValue(statementHandle, bindings);
    }

    public override long AffectedRows()
    {
        return MySqlNative.ClientApi.mysql_stmt_affected_rows(statementHandle);
    }
}
