using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Oracle;

// The Oracle table editor's command names and its constraints, indexes, IOT-properties and cluster pages, which stand
// nowhere else in the tree: written from what OracleTableEditor asks of them.
namespace JallaRel.DbTools.Oracle
{
	/// <summary>Command names of the Oracle provider's own commands.</summary>
	internal static class OracleConfigRes
	{
		public static readonly string CmdNewCheckConstraint = "NewCheckConstraint";
		public static readonly string CmdNewUniqueKey = "NewUniqueKey";
		// Named by the package's command table (024's VsCommandTable); the last two are the SQL editor's commands, as in 029's ConfigRes.
		public static readonly string CmdEventMonitor = "EventMonitor";
		public static readonly string CmdDatabaseUtilityExport = "UtilityExport";
		public static readonly string CmdDatabaseUtilityImport = "UtilityImport";
		public static readonly string CmdGotoDeclaration = "GotoDeclaration";
		public static readonly string CmdToggleDefinition = "ToggleDefinition";
	}
}

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>The table's constraints, with each one's type and whether it is enabled.</summary>
	internal class OracleTableConstraintsEditorPage : DbTableConstraintsEditorPage
	{
		public OracleTableConstraintsEditorPage(DbObjectEditor editor) : base(editor)
		{
			dtConstraints.Columns.Add(OracleObjectEditorsRes.OracleTableConstraintsEditorPage_colConstraintStatusColumnName, typeof(string));
		}

		protected override object[] GetConstraintRow(DbObject constraint)
		{
			bool enabled = !(constraint is IOracleConstraint) || ((IOracleConstraint)constraint).Enabled;
			return new object[] { constraint.Name, constraint.ObjectType, constraint, enabled ? "ENABLED" : "DISABLED" };
		}
	}

	/// <summary>The table's indexes (the base page lists, adds, edits and drops them).</summary>
	internal class OracleTableIndexesEditorPage : DbTableIndexesEditorPage
	{
		public OracleTableIndexesEditorPage(DbObjectEditor editor) : base(editor)
		{
		}
	}

	/// <summary>Overflow segment, mapping table, PCTTHRESHOLD and INCLUDING column of an index-organized table.</summary>
	internal class OracleTableIotPropertiesEditorPage : EditorPage
	{
		private GroupBox gbProperties = new GroupBox();
		private CheckBox chkOverflow = new CheckBox();
		private CheckBox chkMapping = new CheckBox();
		private Label lbThreshold = new Label();
		private NumericUpDown edThreshold = new NumericUpDown();
		private Label lbPercent = new Label();
		private Label lbIncludeColumn = new Label();
		private ComboBox cbIncludeColumn = new ComboBox();

		public OracleTableIotPropertiesEditorPage(DbObjectEditor editor) : base(editor)
		{
			gbProperties.Text = OracleObjectEditorsRes.OracleTableIotPropertiesEditorPage_gbPropertiesText;
			chkOverflow.Text = OracleObjectEditorsRes.OracleTableIotPropertiesEditorPage_chkOverFlowText;
			chkMapping.Text = OracleObjectEditorsRes.OracleTableIotPropertiesEditorPage_chkMappingText;
			lbThreshold.Text = OracleObjectEditorsRes.OracleTableIotPropertiesEditorPage_lbThresholdText;
			lbPercent.Text = OracleObjectEditorsRes.OracleTableIotPropertiesEditorPage_lbPercentText;
			lbIncludeColumn.Text = OracleObjectEditorsRes.OracleTableIotPropertiesEditorPage_lbIncludeColumnText;
			chkOverflow.Name = "chkOverflow";
			chkMapping.Name = "chkMapping";
			edThreshold.Name = "edThreshold";
			cbIncludeColumn.Name = "cbIncludeColumn";
			gbProperties.SetBounds(8, 8, 400, 136);
			chkOverflow.SetBounds(16, 24, 180, 20);
			chkMapping.SetBounds(200, 24, 180, 20);
			lbThreshold.SetBounds(16, 58, 90, 16);
			edThreshold.SetBounds(110, 54, 60, 21);
			lbPercent.SetBounds(176, 58, 40, 16);
			lbIncludeColumn.SetBounds(16, 92, 90, 16);
			cbIncludeColumn.SetBounds(110, 88, 270, 21);
			// Oracle takes a threshold of 1 to 50 percent of the block.
			edThreshold.Minimum = 1;
			edThreshold.Maximum = 50;
			cbIncludeColumn.DropDownStyle = ComboBoxStyle.DropDownList;
			gbProperties.Controls.AddRange(new Control[] { chkOverflow, chkMapping, lbThreshold, edThreshold, lbPercent, lbIncludeColumn, cbIncludeColumn });
			Controls.Add(gbProperties);
			chkOverflow.CheckedChanged += new EventHandler(OnPropertyChanged);
			chkMapping.CheckedChanged += new EventHandler(OnPropertyChanged);
			edThreshold.ValueChanged += new EventHandler(OnPropertyChanged);
			cbIncludeColumn.SelectedIndexChanged += new EventHandler(OnPropertyChanged);
		}

		public override string Id
		{
			get { return "IotProperties"; }
		}

		private OracleTable LocalTable
		{
			get { return (OracleTable)LocalObject; }
		}

		/// <summary>Shows the table's IOT properties; the INCLUDING list offers the table's current columns.</summary>
		public override void UpdateControls()
		{
			bool wasLoading = loading;
			loading = true;
			chkOverflow.Checked = LocalTable.UseOverflow;
			chkMapping.Checked = LocalTable.Mapping;
			edThreshold.Value = Math.Max(edThreshold.Minimum, LocalTable.Threshold);
			cbIncludeColumn.Items.Clear();
			cbIncludeColumn.Items.Add(OracleSR.OracleTableEditor_NotSpecified);
			foreach (DbColumn column in LocalTable.Columns)
				cbIncludeColumn.Items.Add(column.Name);
			int index = cbIncludeColumn.Items.IndexOf(LocalTable.IncludeColumn);
			cbIncludeColumn.SelectedIndex = index < 0 ? 0 : index;
			// INCLUDING names the last column kept in the index segment, so it applies only with an overflow segment.
			cbIncludeColumn.Enabled = LocalTable.UseOverflow;
			loading = wasLoading;
		}

		private void OnPropertyChanged(object sender, EventArgs e)
		{
			if (loading)
				return;
			LocalTable.UseOverflow = chkOverflow.Checked;
			LocalTable.Mapping = chkMapping.Checked;
			LocalTable.Threshold = edThreshold.Value;
			// The first item is "not specified": the table then writes no INCLUDING clause.
			LocalTable.IncludeColumn = cbIncludeColumn.SelectedIndex > 0 ? (string)cbIncludeColumn.SelectedItem : string.Empty;
			cbIncludeColumn.Enabled = chkOverflow.Checked;
			OnDbObjectChanged();
		}
	}

	/// <summary>
	/// The cluster a clustered table is stored in and the table columns that make up the cluster key, in key order.
	/// </summary>
	internal class OracleTableClustersEditorPage : EditorPage
	{
		private Label lbCluster = new Label();
		private ComboBox cbCluster = new ComboBox();
		private Label lbTableColumns = new Label();
		private CheckedListBox clbColumns = new CheckedListBox();

		public OracleTableClustersEditorPage(DbObjectEditor editor) : base(editor)
		{
			lbCluster.Text = OracleObjectEditorsRes.OracleTableEditor_tpClusterTitle;
			lbTableColumns.Text = OracleObjectEditorsRes.OracleTableClustersEditorPage_colTableColumnsColumnName;
			cbCluster.Name = "cbCluster";
			clbColumns.Name = "clbColumns";
			clbColumns.CheckOnClick = true;
			lbCluster.SetBounds(16, 12, 90, 16);
			cbCluster.SetBounds(110, 8, 270, 21);
			lbTableColumns.SetBounds(16, 40, 364, 16);
			clbColumns.SetBounds(16, 60, 364, 200);
			Controls.AddRange(new Control[] { lbCluster, cbCluster, lbTableColumns, clbColumns });
			cbCluster.TextChanged += new EventHandler(OnClusterChanged);
			clbColumns.ItemCheck += new ItemCheckEventHandler(OnColumnChecked);
			// A dropped column leaves the cluster key with it.
			((OracleTableEditor)editor).ColumnDeleted += new ColumnChangedEventHandler(OnColumnDeleted);
		}

		public override string Id
		{
			get { return "Cluster"; }
		}

		private OracleTable LocalTable
		{
			get { return (OracleTable)LocalObject; }
		}

		public override void UpdateControls()
		{
			bool wasLoading = loading;
			loading = true;
			cbCluster.Text = LocalTable.ClusterName;
			clbColumns.Items.Clear();
			foreach (DbColumn column in LocalTable.Columns)
				clbColumns.Items.Add(column.Name, LocalTable.CluColumns.IndexOf(column) >= 0);
			cbCluster.Enabled = clbColumns.Enabled = LocalTable.IsNotCreated;
			loading = wasLoading;
		}

		/// <summary>A table turned clustered goes into a cluster of its own schema.</summary>
		public void PrepareForCluster()
		{
			LocalTable.ClusterOwner = LocalTable.Owner;
			UpdateControls();
		}

		/// <summary>
		/// Keeps in the cluster key only columns the table still has, and binds each table column to the cluster
		/// exactly when it is part of the key.
		/// </summary>
		public void CheckClusterColumnsCompatible()
		{
			BindColumns();
			UpdateControls();
		}

		private void BindColumns()
		{
			for (int i = LocalTable.CluColumns.Count - 1; i >= 0; i--)
				if (LocalTable.Columns.IndexOf(LocalTable.CluColumns[i]) < 0)
					LocalTable.CluColumns.RemoveAt(i);
			foreach (OracleColumn column in LocalTable.Columns)
				column.ClusterName = LocalTable.CluColumns.IndexOf(column) >= 0 ? LocalTable.ClusterName : string.Empty;
			LocalTable.CluColumns.Filled = LocalTable.CluColumns.Count > 0;
			((OracleTableEditor)editor).RefreshColumns();
		}

		private void OnClusterChanged(object sender, EventArgs e)
		{
			if (loading)
				return;
			LocalTable.ClusterName = cbCluster.Text;
			CheckClusterColumnsCompatible();
			OnDbObjectChanged();
		}

		private void OnColumnChecked(object sender, ItemCheckEventArgs e)
		{
			if (loading)
				return;
			DbColumn column = (DbColumn)LocalTable.Columns[e.Index];
			if (e.NewValue == CheckState.Checked)
				LocalTable.CluColumns.Add(column);
			else
				LocalTable.CluColumns.Remove(column);
			// ItemCheck comes before the list takes the new state: the list is not refilled here.
			BindColumns();
			OnDbObjectChanged();
		}

		private void OnColumnDeleted(DbColumn column)
		{
			if (LocalObject != null)
				CheckClusterColumnsCompatible();
		}
	}
}
