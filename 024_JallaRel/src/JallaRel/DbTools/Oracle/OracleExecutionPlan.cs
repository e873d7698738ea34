/*
 * Produces an Oracle execution plan for the current SQL text. GetPlanData first makes sure a plan
 * table name is known, taken from the registry or from a dialog. It then empties that table, runs
 * EXPLAIN PLAN under a fixed statement id and returns a reader over the resulting rows, which
 * GetPlanItems turns into OraclePlanItem objects. The showDialog field links the error path to
 * PrepareData: clearing it forces the plan table dialog on the next attempt. CheckPlanStatement
 * decides which parsed statements can be explained.
 */
using System;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using VelneNo.Syntax;
using JallaRel.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Oracle
{
	internal class OracleExecutionPlan : ExecutionPlan
	{
		static OracleExecutionPlan()
		{			
			resourceManager = OraclePlanSR.ResourceManager;
		}

		#region Protected methods
		
		protected override IDataReader GetPlanData()
		{                      
            // PrepareData gives false when the options key can't be opened or the user cancels the
            // dialog. The abort is thrown before the try block, so no entry is added to the error
            // list for it.
            if (!PrepareData())
            {
                throw new OperationAbortedException();
            }

            if (!ConnectionSupport.IsOpen)
            {
                ConnectionSupport.DataConnection.Open();
            }

		    bool tableCreated = false;

		    IDataReader reader;
			
			try
			{
                string planTableName = OracleNameConverter.Instance.Validate(m_planTableName, ValidateOptions.IsMultiValue | ValidateOptions.IsQuoted);

				// Outside the default connect mode, the validated name is qualified with the
				// connected user's name through OracleNameConverter.Build.
				if ((OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Default)
				{
					string userName = (ConnectionSupport as OracleDataConnectionSupport).GetConnectedUserName(false);
					planTableName = OracleNameConverter.Instance.Build(userName, planTableName);
				}

                // Emptying the table before EXPLAIN PLAN keeps rows from earlier runs, which carry
                // the same statement id, out of the select.
                ConnectionSupport.ExecuteNonQuery(string.Format(TruncateTableSql, planTableName));

                // Set only after the truncate succeeds, so error 942 leads to a retry only when
                // the truncate raised it, not when EXPLAIN PLAN or the select did.
                tableCreated = true;

				// The fixed PLAN_ID tags the rows written here, and the select reads back only
				// those rows, ordered by id.
				ConnectionSupport.ExecuteNonQuery(string.Format(explainStatement, PLAN_ID, planTableName, SqlText));
				reader = QueryHelper.ExecuteReader(ConnectionSupport, string.Format(selectStatement, planTableName, PLAN_ID));                                
			}
			catch (OracleException ex)
			{				
				// Clearing showDialog makes the recursive call skip the stored name and open the
				// plan table dialog. Picking a table there sets showDialog again, while Cancel
				// ends in OperationAbortedException.
				if (!tableCreated && ex.Code == 942)
				{
					showDialog = false;
					reader = GetPlanData();
				}
				else
				{				
					IError error = planControl.Document.AddError(
						ErrorCategory.SQLError,
						ex.Message,
						planControl.Document.Moniker,
						1,
						0,
						0);

					// For these three codes the editor does not jump to the error, and showDialog
					// is cleared so the next plan request asks for a plan table again.
					if ((ex.Code == 2402) || (ex.Code == 2403) || (ex.Code == 2404))
					{
						showDialog = false;
					}
					else
                        this.planControl.Document.NavigateToError(error);

					ServiceManager.ErrorList.Window.ShowNoActivate();
					throw;			
				}
			}

		    return reader;
		}

		/// <summary>
		/// Returns true for WITH, DELETE, MERGE, INSERT and UPDATE. A SELECT counts only when its
		/// completion type is TABLE or the Oracle view type, and COMPUTE only inside a CREATE INDEX
		/// compute clause; anything else, including a node that is not a SqlSyntaxNode, gives
		/// false.
		/// </summary>
		protected override bool CheckPlanStatement(ISyntaxNode node, ITextEditor editor)
		{
			SqlSyntaxNode sqlNode = node as SqlSyntaxNode;
			
			if (sqlNode == null)
				return false;

			switch (sqlNode.FirstToken)
			{
				case SqlTokens.SELECT:
				{
					if (sqlNode.Completion != null)
					{
						if ((sqlNode.Completion.Type == (long)SqlKeywordType.TABLE)
							|| (sqlNode.Completion.Type == (long)NonStandardSqlKeywordType.OracleViewType))
							return true;
					}
				}
				break;
				case SqlTokens.WITH:
				case SqlTokens.DELETE:
				case SqlTokens.MERGE:
				case SqlTokens.INSERT:
				case SqlTokens.UPDATE:
					return true;
				case SqlTokens.COMPUTE:
					if (SqlNodeOptions.CheckOption(sqlNode.NodeType, SqlNodeType.CreateIndexComputeClause))
						return true;
				break;
			}

			return false;
		}

		protected override void GetPlanItems(IDataReader reader)
		{
			// Cleared first so a new plan never keeps the rows of the previous one; each reader
			// row becomes one item, in the reader's id order.
			items.Clear();

			while (reader.Read())
			{
				items.Add(new OraclePlanItem(reader));
			}
		}

	    #endregion

        #region Private methods

        private bool PrepareData()
        {
            // The registry is consulted only while no name is known yet or a dialog has been
            // forced. Once a name is set and showDialog is true, later plans reuse it directly.
            if ((m_planTableName.Length == 0) || !showDialog)
            {
                RegistryKey optionsKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
                if (optionsKey == null)
                    return false;
            
                // When the dialog is being forced, the stored name is left unread so the user can
                // pick a different table.
                if (showDialog)
                    m_planTableName = (string)optionsKey.GetValue("PlanTableName", "");

                if ((m_planTableName.Length == 0) || !showDialog)
                {
                    if (!ShowDialog(optionsKey))
                    {
                        return false;
                    }
                }

                optionsKey.Close();
            }

            return true;
        }

		private bool ShowDialog(RegistryKey key)
		{		
			PlanTableEditorForm editor = new PlanTableEditorForm(ConnectionSupport);
			
			if (editor.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
			{
				m_planTableName = editor.PlanTableName;
				key.SetValue("PlanTableName", m_planTableName);
                // Restores the normal path, so the next plan reuses the chosen name without asking
                // again.
                showDialog = true;
			}
			else
			{			  
				return false;
			}
			
			return true;
		}
		
        #region Filed

        private const string PLAN_ID = "DbToolsPlan";
        private const string explainStatement = "EXPLAIN PLAN SET statement_id = '{0}' INTO {1} FOR {2}";
        private const string selectStatement = "SELECT * FROM {0} WHERE statement_id = '{1}' ORDER BY id ASC";
        private const string TruncateTableSql = "TRUNCATE TABLE {0}";
	    private string m_planTableName = "";
        private bool showDialog = true;

	    #endregion

	    #endregion

	}
    
}
