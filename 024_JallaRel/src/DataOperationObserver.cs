/*
 * Relays an SqlExecutor's result sets to the default data view until the executor reports Done,
 * then detaches both handlers and drops the executor.
 */
using System;
using System.Data;
using JallaRel.DbTools;

class DataOperationObserver
{
	private SqlExecutor executor;

	public DataOperationObserver(SqlExecutor executor)
	{
		GC.SuppressFinalize(this);
		this.executor = executor;
		executor.Done += new AsyncOperationEventHandler(Executor_Done);
		executor.ShowData += new ShowDataEventHandler(Executor_ShowData);
	}

	private void Executor_Done(object sender, AsyncOperationEventArgs e)
	{
		// Removing a fresh delegate works because delegates compare equal by target and method;
		// afterwards the executor no longer references this observer.
		executor.ShowData -= new ShowDataEventHandler(Executor_ShowData);
		executor.Done -= new AsyncOperationEventHandler(Executor_Done);
		executor = null;
		GC.ReRegisterForFinalize(this);
	}

	private void Executor_ShowData(DataSet dataSet)
	{
		IDataView view = ServiceManager.DataView.DefaultDataView;
		if (view.IsRefreshing)
			return;

		((IConnectable)view).ConnectionSupport = executor.ConnectionSupport;
		view.ViewData(dataSet);
	}
}
