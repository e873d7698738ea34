/*
 * Follows the same execution path as the arl.b-based statement, but calls the client functions on
 * arl.a, reports nonzero returns through agi.a(qa) and builds amv readers. The state in pi gates
 * execution, pj receives affected rows, and pk gets the buffered row count or 0.
 */
using System;

internal class MySqlStatementSecondary : am7
{
    public MySqlStatementSecondary(IntPtr statementHandle, agi connection)
    : base(connection, statementHandle)
    {
    }

    protected override void Close()
    {
        if (pi != 0)
        {
            am7.a(ref qb, ref e);

            if (arl.a.mysql_stmt_close(px) != 0)
            {
                agi.a(qa);
            }

            pi = auf.gv.a;
        }
    }

    public override pb ExecuteReader(bool storeResult)
    {
        if (pi != auf.gv.b)
        {
            throw new ass(2029);
        }

        if (ph.i())
        {
            throw new ass(2014);
        }

        ph.q();

        byte[] parameterData = this.d();

        // A null from d() skips binding; otherwise a nonzero return from arl.a.b is reported.
        if (parameterData != null && arl.a.b(px, parameterData, pz) != 0)
        {
            agi.a(qa);
        }

        if (arl.a.e(px, pz) != 0)
        {
            agi.a(qa);
        }

        // Affected rows are read right after the execute call, before mysql_stmt_store_result
        // runs.
        pj = arl.a.mysql_stmt_affected_rows(px);

        if (storeResult)
        {
            if (arl.a.mysql_stmt_store_result(px) != 0)
            {
                agi.a(qa);
            }

            pk = arl.a.mysql_stmt_num_rows(px);
        }
        else
        {
            pk = 0L;
        }

        try
        {
            return new amv(arl.a.ain(px, pz), (ua)(object)ph, px, ((ua)(object)ph).n());
        }
        catch (System.NotSupportedException exception)
        {
            if (exception.Message == n8.a("GeometryException"))
            {
                this.Close();
            }

            throw;
        }
    }

    /// <summary>
    /// mysql_stmt_data_seek works on a buffered result, so it needs an earlier ExecuteReader(true).
    /// </summary>
    public override void SeekRow(long rowIndex)
    {
        arl.a.mysql_stmt_data_seek(px, rowIndex);
    }

    public override int FieldCount()
    {
        return arl.a.c(px, pz);
    }

    public override object CurrentValue()
    {
        return arl.a.b(px, pz);
    }
}
