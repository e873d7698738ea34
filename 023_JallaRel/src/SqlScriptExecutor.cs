/*
 * Runs SQL scripts over a MySQL connection support, reports server info messages as script errors,
 * and can drop a database object before running its script. OnConnectionChanging creates the
 * info-message delegates once. The attach and detach hooks then add and remove that same delegate
 * on InfoMessage. Messages from the current command are handled directly or marshaled through the
 * invoker. Multi-result readers are copied into numbered DataSet tables.
 */
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;

internal class SqlScriptExecutor : SqlScriptRunner
{
    protected override void ApplyConnection()
    {
        // The support's connection stays locked while the command's connection is assigned to it,
        // and the finally block releases it even if assignment throws.
        DbConnectionAdapter val = (DbConnectionAdapter)base.GetConnectionSupport().LockIDbConnection();
        try
        {
            val.AssignConnection((DbConnectionAdapter)((IDbCommand)base.GetCommand()).Connection);
        }
        finally
        {
            base.GetConnectionSupport().UnlockIDbConnection((IDbConnection)val, false);
        }
    }

    protected override void OnConnectionChanging()
    {
        // The delegates are built only once, so detaching removes the same instance that attaching
        // added; a fresh instance would not unsubscribe.
        if (infoMessageHandler == null)
        {
            infoMessageHandler = new InfoMessageHandler(OnInfoMessage);
            infoMessageInvoker = new InfoMessageHandler(HandleInfoMessage);
        }
    }

    protected override void OnConnectionDetaching()
    {
        MySqlDataConnectionSupport mySqlDc = (MySqlDataConnectionSupport)base.GetConnectionSupport();
        mySqlDc.InfoMessage -= infoMessageHandler;
    }

    protected override void OnConnectionAttached()
    {
        MySqlDataConnectionSupport mySqlDc = (MySqlDataConnectionSupport)base.GetConnectionSupport();
        mySqlDc.InfoMessage += infoMessageHandler;
    }

    public override void RunWithLog(string sql, DbObject dbObject)
    {
        string dropText = string.Empty;
        bool mbIsAddCodeBlock = false;
        if (dbObject != null)
        {
            dropText = dbObject.GetDropText();
        }

        try
        {
            // Dropping first lets the script recreate the object, and the flag records that the
            // object is now gone and must be restored if the run fails.
            if (dropText != string.Empty)
            {
                ExecuteSql(dropText);
                ServiceManager.Output.OutputString("SQL Log", dropText);
                Invoke();
                mbIsAddCodeBlock = true;
            }

            base.RunWithLog(sql, null);
        }
        catch (DbException)
        {
            // Nothing was dropped, so the database is unchanged and the original exception
            // propagates.
            if (!mbIsAddCodeBlock)
            {
                throw;
            }

            try
            {
                try
                {
                    // Recreates the dropped object from its DDL; if that fails too, the DDL is
                    // opened in a new query window so the definition is still available.
                    GetConnectionSupport().ExecuteNonQuery(dbObject.GetDdlText());
                    mbIsAddCodeBlock = false;
                }
                catch (DbException ex2)
                {
                    SqlQueryDocument mySqlDocument = (SqlQueryDocument)ServiceManager.Documents.CreateDocument(string.Format("{0}.sql", dbObject.FullName), GetConnectionSupport().Provider, CommandIds.NewQuery, true, null, null);
                    mySqlDocument.SetQueryText(dbObject.GetDdlText());
                    ServiceManager.Windows.CreateDocumentWindow((IDocument)mySqlDocument);
                    ((IWindow)mySqlDocument.GetView()).Activate();
                    ServiceManager.Messages.ShowError(ServiceManager.MainWindow, string.Format(ErrorMessages.RecreateObjectFailed(), dbObject.FullName, ex2.Message));
                }
            }
            finally
            {
                // Whether or not the object was restored, the run ends with
                // OperationAbortedException, which replaces the caught DbException.
                throw new OperationAbortedException();
            }
        }
    }

    private void OnInfoMessage(object sender, InfoMessageArgs e)
    {
        // Messages raised by other commands on the shared connection are ignored.
        if (sender == (object)GetCommand())
        {
            if (runDirectly)
            {
                HandleInfoMessage(sender, e);
            }
            else
            {
                ISynchronizeInvoke invoker = GetInvoker();
                invoker.Invoke(infoMessageInvoker, new object[2]
                {
                    sender,
                    e
                });
            }
        }
    }

    private void HandleInfoMessage(object sender, InfoMessageArgs e)
    {
        hasError = true;
        IError error = ReportError(e.GetMessage());
        // Advances to the next error only while statements remain: with 3 statements, index 1
        // gives 1 < 2, true, and index 2 gives false.
        bool selectNext = !IsCancelled() && statementState.GetIndex() < script.Statements.Count - 1;
        base.SelectFirstError(error, selectNext);
    }

    protected override bool ShowReaderData(DataSet A_0, IDbCommandWrapper A_1, IDataReader reader)
    {
        int num = 0;
        // Returning false leaves single-result readers to the caller; otherwise tables are named
        // with the prefix plus 1, 2 and so on until the reader closes.
        if (statementState.GetResultKind() == ResultKind.DataSet || ((ResultReaderWrapper)reader).GetResultSetCount() > 1)
        {
            while (!reader.IsClosed)
            {
                num++;
                IDbDataTableWrapper val = base.GetConnectionSupport().CreateDataTable();
                val.SelectCommand = A_1;
                val.TableName = UiStrings.DataTablePrefix() + num.ToString();
                val.Open(reader);
                val.Fill();
                A_0.Tables.Add((DataTable)val);
            }

            return true;
        }

        return false;
    }
}
