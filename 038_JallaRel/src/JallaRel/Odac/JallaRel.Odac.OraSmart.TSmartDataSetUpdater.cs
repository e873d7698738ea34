/*
 * Runs update steps for a smart query. Append, update and delete defer to the base and then notify
 * the data set through SmartChanged when smart refresh is on. Before a non-cached update of an
 * expanded query, it opens the record query prepared by the service and loads the current row into
 * the expand buffers.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.Dac;
using Borland.Vcl;
using JallaRel.Odac.Units;
namespace JallaRel.Odac
{
	[TUnitName("JallaRel.Odac.OraSmart")]
	public class TSmartDataSetUpdater : TOraDataSetUpdater
	{
		protected internal TSmartDataSetService FDataSetService;
		protected internal TCustomSmartQuery FDataSet;
		protected override bool PerformAppend()
		{
			bool Result;
			Result = base.PerformAppend();
			if (Result && FDataSet.FSmartRefresh)
			{
				FDataSet.SmartChanged();
			}
			return Result;
		}
		protected override bool PerformUpdate()
		{
			bool Result;
			Result = base.PerformUpdate();
			if (Result && FDataSet.FSmartRefresh)
			{
				FDataSet.SmartChanged();
			}
			return Result;
		}
		protected override bool PerformDelete()
		{
			bool Result;
			Result = base.PerformDelete();
			// Unlike append and update, delete notifies even when the base result is false.
			if (FDataSet.FSmartRefresh)
			{
				FDataSet.SmartChanged();
			}
			return Result;
		}
		protected override void PrepareUpdate()
		{
			TOraSQLMonitor.SqlMonitorFactory MonitorClass;
			string SQL = null;
			uint Costs = 0;
			if (!FDataSet.CachedUpdates)
			{
				base.PrepareUpdate();
				if (FDataSet.Expand)
				{
					FDataSetService.PrepareExpandDataSet(false, ref SQL);
					MonitorClass = TOraSQLMonitor.SqlMonitorFactory.pc as TOraSQLMonitor.SqlMonitorFactory;
					if (TCustomDASQLMonitor.HasMonitor(MonitorClass) || FDataSet.Debug)
					{
						TCustomDASQLMonitor.SQLExecute(MonitorClass, FDataSet, SQL, null, "Expand", ref Costs, true);
					}
					// The query is opened, buffers are allocated, and one row is read into the
					// expand buffer and copied into the old buffer. Any failure frees the buffers
					// and closes the query before rethrowing.
					FDataSet.FRecordData.Open();
					FDataSet.AllocExpandRecBufs();
					try
					{
						FDataSet.FRecordData.GetNextRecord(FDataSet.FExpandRecBuf);
						FDataSet.FRecordData.GetRecord(FDataSet.FOldExpandRecBuf);
						FDataSet.SetExpandFlag(FDataSet.ActiveBuffer(), true);
					}
					catch (System.Exception Ex)
					{
						// A thrown object that is not an Exception arrives as
						// RuntimeWrappedException and is unwrapped before being stored.
						object ExceptObj = Ex is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)Ex).WrappedException : Ex;
						Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = ExceptObj;
						FDataSet.FreeExpandRecBufs();
						FDataSet.FRecordData.Close();
						throw;
					}
					if (TCustomDASQLMonitor.HasMonitor(MonitorClass) || FDataSet.Debug)
					{
						TCustomDASQLMonitor.SQLExecute(MonitorClass, FDataSet, SQL, null, "Expand", ref Costs, false);
					}
				}
			}
		}
		public TSmartDataSetUpdater(TDataSetService AOwner) : base(AOwner)
		{
			// AOwner must be a TSmartDataSetService; otherwise the cast yields null and the next
			// line throws.
			FDataSetService = AOwner as TSmartDataSetService;
			FDataSet = FDataSetService.OwnerQuery;
		}
		static TSmartDataSetUpdater()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSmart).TypeHandle);
		}
	}

	
}
