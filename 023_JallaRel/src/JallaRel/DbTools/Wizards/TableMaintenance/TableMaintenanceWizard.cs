using System;
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
	/// <summary>The statement the maintenance wizard runs on the chosen tables.</summary>
	public enum MaintenanceOperation
	{
		Analyse,
		Check,
		Optimize,
		Repair
	}

	/// <summary>How thoroughly CHECK TABLE reads the rows.</summary>
	public enum CheckMode
	{
		Quick,
		Medium,
		Extended
	}

	/// <summary>Which tables CHECK TABLE looks at.</summary>
	public enum CheckCriteria
	{
		All,
		Changed,
		Fast
	}

	/// <summary>
	/// Table maintenance wizard: the tables page, the operation page and, for Check and Repair, their options page;
	/// Execute runs ANALYZE, CHECK, OPTIMIZE or REPAIR TABLE on the chosen tables and writes the server's answer,
	/// row by row, to the General output pane.
	/// </summary>
	public class TableMaintenanceWizard : IWizard
	{
		private readonly IDataConnectionSupport connectionSupport;
		private readonly ArrayList nodes = new ArrayList();
		private readonly ArrayList pages = new ArrayList();
		private int index = -1;

		public TableMaintenanceWizard(INode chosen, IDataConnectionSupport connectionSupport)
		{
			this.connectionSupport = connectionSupport;
			if (chosen != null)
				nodes.Add(chosen);
		}

		public MaintenanceOperation Operation = MaintenanceOperation.Check;
		public bool WriteBinaryLog = true;
		public bool RepairQuick;
		public bool RepairExtended;
		public bool RepairUseFrm;
		public CheckMode CheckMode = CheckMode.Medium;
		public CheckCriteria CheckCriteria = CheckCriteria.All;
		public bool WaitAsyncOperation;

		public IDataConnectionSupport ConnectionSupport { get { return connectionSupport; } }

		/// <summary>The chosen table and view nodes.</summary>
		public ArrayList Nodes { get { return nodes; } }

		public string Caption { get { return MySqlSR.MaintenanceWizard_Caption + " - [" + connectionSupport.DataConnection.Name + "]"; } }

		public string Name { get { return MySqlSR.MaintenanceWizard_Caption; } }

		public bool NeedShowWizard { get { return true; } }

		public event WizardProgressEventHandler Progress;

		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			if (currentPage != null)
				currentPage.SaveState(this);
			IWizardPage page = null;
			if (currentPage == null)
				page = new TableMaintenanceObjectPage();
			else if (currentPage is TableMaintenanceObjectPage)
				page = new TableMaintenanceModePage();
			else if (currentPage is TableMaintenanceModePage && Operation == MaintenanceOperation.Check)
				page = new TableMaintenanceCheckPage();
			else if (currentPage is TableMaintenanceModePage && Operation == MaintenanceOperation.Repair)
				page = new TableMaintenanceRepairPage();
			if (page == null)
				return null;
			// A page shown before (Back, then Next) is kept with its state; another kind in its place is replaced.
			index++;
			if (index < pages.Count && pages[index].GetType() == page.GetType())
			{
				((IDisposable)page).Dispose();
				page = (IWizardPage)pages[index];
			}
			else
			{
				for (int i = pages.Count - 1; i >= index; i--)
				{
					((IDisposable)pages[i]).Dispose();
					pages.RemoveAt(i);
				}
				pages.Add(page);
			}
			page.LoadState(this);
			return page;
		}

		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
				currentPage.SaveState(this);
			if (index <= 0)
				return null;
			IWizardPage page = (IWizardPage)pages[--index];
			page.LoadState(this);
			return page;
		}

		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			UISequenceState state;
			state.NextButtonText = WizardsRes.WizardForm_btNextText;
			state.Step = currentPage is TableMaintenanceObjectPage ? UISequenceStep.First : UISequenceStep.Interior;
			// The operation page is the last one for Analyze and Optimize; the options page is the last for Check and Repair.
			if (currentPage is TableMaintenanceCheckPage || currentPage is TableMaintenanceRepairPage ||
				(currentPage is TableMaintenanceModePage && (Operation == MaintenanceOperation.Analyse || Operation == MaintenanceOperation.Optimize)))
			{
				state.Step |= UISequenceStep.Final;
				state.NextButtonText = MySqlSR.MaintenanceWizard_StartText;
			}
			if (WaitAsyncOperation)
				state.Step |= UISequenceStep.Hold;
			return state;
		}

		/// <summary>The statement for the chosen tables, as the options say.</summary>
		private string GetStatement()
		{
			StringBuilder tables = new StringBuilder();
			foreach (INode node in nodes)
			{
				if (tables.Length > 0)
					tables.Append(", ");
				tables.Append(((IDbObject)node.NodeObject).FullName);
			}
			string noLog = WriteBinaryLog ? "" : "NO_WRITE_TO_BINLOG ";
			switch (Operation)
			{
				case MaintenanceOperation.Analyse:
					return "ANALYZE " + noLog + "TABLE " + tables;
				case MaintenanceOperation.Optimize:
					return "OPTIMIZE " + noLog + "TABLE " + tables;
				case MaintenanceOperation.Repair:
					return "REPAIR " + noLog + "TABLE " + tables + (RepairQuick ? " QUICK" : "") + (RepairExtended ? " EXTENDED" : "") + (RepairUseFrm ? " USE_FRM" : "");
				default:
					return "CHECK TABLE " + tables + " " + CheckMode.ToString().ToUpperInvariant() +
						(CheckCriteria == CheckCriteria.All ? "" : " " + CheckCriteria.ToString().ToUpperInvariant());
			}
		}

		public void Execute()
		{
			if (nodes.Count == 0)
				return;
			ServiceManager.Wait.Start();
			IDataReader reader = null;
			try
			{
				reader = QueryHelper.ExecuteReader(connectionSupport, GetStatement());
				// Each row: Table, Op, Msg_type, Msg_text.
				while (reader.Read())
					ServiceManager.Output.OutputString("General", reader.GetString(0) + "\t" + reader.GetString(1) + "\t" +
						reader.GetString(2) + "\t" + reader.GetString(3), true);
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
				ServiceManager.Wait.Stop();
			}
		}

		public void Abort()
		{
		}

		public void LoadTemplate(string fileName)
		{
		}

		public void SaveTemplate(string fileName)
		{
		}

		public void Dispose()
		{
			foreach (IDisposable page in pages)
				page.Dispose();
			pages.Clear();
		}
	}
}
