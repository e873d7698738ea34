using System;
using System.Windows.Forms;

// The partition-clause control of the table, materialized-view-log and index editors, and the small types
// the Oracle editors use that stand nowhere in the tree. The control shows the partition clause as the DDL
// the model scripts for it; editing the partitions in the control is not there (see the README).
namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OraclePartitionControl : UserControl
	{
		private readonly TextBox text = new TextBox();
		private OraclePartitionClause partitionClause;

		public OraclePartitionControl()
		{
			text.Multiline = true;
			text.ReadOnly = true;
			text.ScrollBars = ScrollBars.Both;
			text.Dock = DockStyle.Fill;
			Controls.Add(text);
		}

		public DbObjectEditor ObjectEditor { get; set; }

		public OraclePartitionClause PartitionClause
		{
			get { return partitionClause; }
			set { partitionClause = value; UpdateControls(false); }
		}

		/// <summary>Shows the clause's DDL (nothing for a table that is not partitioned).</summary>
		public void UpdateControls(bool isNew)
		{
			text.Text = partitionClause == null ? "" : partitionClause.GetDdlText(null).Trim();
		}

		/// <summary>The error that keeps the changes from being applied; none, as the control changes nothing.</summary>
		public string BeforeApplyChanges()
		{
			return null;
		}
	}

	/// <summary>The same control under the name and calls of the index editor form (root OracleIndexEditorForm).</summary>
	internal class PartitionClauseControl : OraclePartitionControl
	{
		public void Init()
		{
			UpdateControls(false);
		}

		public void Init(object editor)
		{
			ObjectEditor = editor as DbObjectEditor;
		}

		public void Init(OraclePartitionClause clause)
		{
			PartitionClause = clause;
		}

		public string GetErrors()
		{
			return BeforeApplyChanges();
		}
	}

	/// <summary>Raised for each data type the name control offers; a handler sets Cancel to leave it out.</summary>
	internal class DataTypeAddingEventArgs : EventArgs
	{
		public DataTypeAddingEventArgs(string dataType)
		{
			DataType = dataType;
		}

		public string DataType { get; private set; }
		public bool Cancel { get; set; }
	}

	internal delegate void DataTypeAddingHandler(object sender, DataTypeAddingEventArgs e);
}

namespace JallaRel.DbTools.Controls
{
	/// <summary>The tab page of the trigger and view editors that holds their advanced options.</summary>
	public class SearchTabPage : Crownwood.DotNetMagic.Controls.TabPage
	{
	}
}
