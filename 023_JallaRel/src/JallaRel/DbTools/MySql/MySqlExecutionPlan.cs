/*
 * Produces a MySQL plan by running EXPLAIN on the statement the base class chose and turning each
 * result row into a numbered plan item.
 */
using System;
using System.Data;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
  /// <summary>
  /// Execution plan built from EXPLAIN output.
  /// </summary>
  internal class MySqlExecutionPlan : ExecutionPlan
  {
    private const string ExplainFormat = "EXPLAIN {0}";

    /// <summary>
    /// Puts the MySQL plan resources into the base's shared static field when the first instance is
    /// created.
    /// </summary>
    static MySqlExecutionPlan()
    {
      ExecutionPlan.resourceManager = MySqlPlanSR.ResourceManager;
    }

    public MySqlExecutionPlan()
    {
    }

    protected override IDataReader GetPlanData()
    {
      try
      {
        // Opens the connection on demand.
        if (!ConnectionSupport.IsOpen)
          ConnectionSupport.Open();

        return QueryHelper.ExecuteReader(ConnectionSupport, string.Format(ExplainFormat, SqlText));
      }
      catch (OperationAbortedException)
      {
        // Aborts pass through unchanged, so cancelling adds no error to the document.
        throw;
      }
      catch (Exception ex)
      {
        IError error = planControl.Document.AddError(ErrorCategory.Error, ex.Message, planControl.Document.Moniker, 1, 0, 0);
        planControl.Document.NavigateToError(error);
        throw new DbToolsException(ex.Message, ex);
      }
    }

    protected override void GetPlanItems(IDataReader reader)
    {
      string serverVersion = ((MySqlDataConnectionSupport)ConnectionSupport).ServerVersion;
      items.Clear();
      // Items are numbered from 0 in the order they are taken from the reader, and each one
      // receives the server version.
      int index = 0;
      items.Add(new MySqlPlanItem(reader, index++, serverVersion));
      while (reader.Read())
        items.Add(new MySqlPlanItem(reader, index++, serverVersion));
    }
  }
}
