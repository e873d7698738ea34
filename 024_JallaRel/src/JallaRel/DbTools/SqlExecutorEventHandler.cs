/*
 * Routes a SqlExecutor's ShowData results into the default data view, skipping them while that
 * view is refreshing. It unhooks itself from the executor when Done fires.
 */
using System;
using System.Data;
using JallaRel.DbTools;

namespace JallaRel.DbTools
{
  internal class SqlExecutorEventHandler
  {
    private SqlExecutor executor;

    public SqlExecutorEventHandler(SqlExecutor executor)
    {
      // Finalization is suppressed while the handler is subscribed. ExecutorDone restores it after
      // both handlers are removed and the executor reference is cleared.
      GC.SuppressFinalize(this);

      this.executor = executor;
      executor.Done += new AsyncOperationEventHandler(ExecutorDone);
      executor.ShowData += new ShowDataEventHandler(ShowData);
    }

    void ExecutorDone(object sender, AsyncOperationEventArgs e)
    {
      executor.ShowData -= new ShowDataEventHandler(ShowData);
      executor.Done -= new AsyncOperationEventHandler(ExecutorDone);
      executor = null;
      GC.ReRegisterForFinalize(this);
    }

    void ShowData(DataSet data)
    {
      IDataView dataView = ServiceManager.DataView.DefaultDataView;
      if (dataView.IsRefreshing)
        return;
      dataView.ConnectionSupport = executor.ConnectionSupport;
      dataView.ViewData(data);
    }
  }
}
