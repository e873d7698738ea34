/*
 * Wraps a prepared statement handle of the embedded-server native API. Each method forwards to
 * MySqlNative.EmbeddedApi and turns a nonzero native return into a MySqlException built from the
 * connection handle's error state. ExecuteReader binds parameters, executes and can buffer the
 * result before wrapping it in a PreparedResultReader. Release closes the native handle once.
 */
using System;
using JallaRel.MySql;

internal class LegacyStatement : StatementBase
{
    public LegacyStatement(IntPtr handle, MySqlConnection2 owner) : base(owner, handle)
    {
    }

    protected override void Release()
    {
        // The Closed check makes repeated Release calls harmless. If mysql_stmt_close fails, the
        // throw skips the state change, so the statement is not marked Closed even though its
        // buffers were already freed.
        if (state != Command.StatementState.Closed)
        {
            StatementBase.FreeBuffers(ref bindBuffer, ref dataBuffer);
            if (MySqlNative.EmbeddedApi.mysql_stmt_close(statementHandle) != 0)
                MySqlConnection2.ThrowError(connectionHandle);
            state = Command.StatementState.Closed;
        }
    }

    public override ReaderBase ExecuteReader(bool storeResult)
    {
        // Only a statement in the Prepared state can run; any other state raises error 2029.
        if (state != Command.StatementState.Prepared)
            throw new MySqlException(2029);
        connection.CheckState();
        object[] parameterData = GetParameterData();
        if (parameterData != null)
        {
            // Parameters are bound only when GetParameterData returns an array; a null result runs
            // the statement with no bound values.
            if (MySqlNative.EmbeddedApi.BindParameters(statementHandle, parameterData, bindings) != 0)
                MySqlConnection2.ThrowError(connectionHandle);
        }

        if (MySqlNative.EmbeddedApi.ExecuteStatement(statementHandle, bindings) != 0)
            MySqlConnection2.ThrowError(connectionHandle);
        // With storeResult the whole result set is buffered on the client, which
        // mysql_stmt_data_seek in Seek needs in order to move to a given row.
        if (storeResult && MySqlNative.EmbeddedApi.mysql_stmt_store_result(statementHandle) != 0)
            MySqlConnection2.ThrowError(connectionHandle);
        try
        {
            return new PreparedResultReader(MySqlNative.EmbeddedApi.GetResultMetadata(statementHandle, bindings), (DbConnectionBase) connection, statementHandle, bindings);
        }
        catch (NotSupportedException e)
        {
            // If the reader cannot be built because of the geometry error, the statement is closed
            // before rethrowing. Any other NotSupportedException leaves it open.
            if (e.Message == ResourceText.GetString("GeometryException"))
                Release();
            throw;
        }
    }

    public override void Seek(long position)
    {
        MySqlNative.EmbeddedApi.mysql_stmt_data_seek(statementHandle, position);
    }

    public override int ColumnCount()
    {
        return MySqlNative.EmbeddedApi.GetFieldCount(statementHandle, bindings);
    }

    public override object CurrentValue()
    {
        return MySqlNative.EmbeddedApi.GetValue(statementHandle, bindings);
    }

    public override long AffectedRows()
    {
        return MySqlNative.EmbeddedApi.mysql_stmt_affected_rows(statementHandle);
    }
}
