/*
 * Runs a native MySQL prepared statement held in px through the client functions on arl.b, and
 * passes each nonzero return to ig.a(qa). ExecuteReader checks state, calls ph.q(), binds any
 * parameter bytes, executes, saves affected rows in pj and the row count in pk, then wraps the
 * result in ak3. Close calls am7.a, then mysql_stmt_close, and then sets pi to auf.gv.a.
 */
using System;

internal class MySqlStatementPrimary : am7
{
    public MySqlStatementPrimary(IntPtr statementHandle, ig connection)
    : base(connection, statementHandle)
    {
    }

    protected override void Close()
    {
        if (pi != 0)
        {
            am7.a(ref qb, ref e);

            if (arl.b.mysql_stmt_close(px) != 0)
            {
                ig.a(qa);
            }

            pi = auf.gv.a;
        }
    }

    public override pb ExecuteReader(bool storeResult)
    {
        // Execution runs only when pi equals auf.gv.b, and ph.i() returning true also blocks it.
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

        if (parameterData != null)
        {
            byte bindResult = arl.b.qe(px, parameterData, pz);

            if (bindResult != 0)
            {
                ig.a(qa);
            }
        }

        if (arl.b.e(px, pz) != 0)
        {
            ig.a(qa);
        }

        pj = arl.b.mysql_stmt_affected_rows(px);

        // Buffering the result makes mysql_stmt_num_rows meaningful and lets SeekRow move;
        // unbuffered runs leave pk at 0.
        if (storeResult)
        {
            if (arl.b.mysql_stmt_store_result(px) != 0)
            {
                ig.a(qa);
            }

            pk = arl.b.mysql_stmt_num_rows(px);
        }
        else
        {
            pk = 0L;
        }

        try
        {
            return new ak3(arl.b.a(px, pz), (ua)(object)ph, px, ((ua)(object)ph).n());
        }
        catch (System.NotSupportedException exception)
        {
            // Only this message closes the statement, and every NotSupportedException is rethrown
            // either way.
            if (exception.Message == n8.a("GeometryException"))
            {
                this.Close();
            }

            throw;
        }
    }

    public override void SeekRow(long rowIndex)
    {
        arl.b.mysql_stmt_data_seek(px, rowIndex);
    }

    public override int FieldCount()
    {
        return arl.b.c(px, pz);
    }

    public override object CurrentValue()
    {
        return arl.b.qe(px, pz);
    }
}
