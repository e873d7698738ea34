using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace JallaRel.Common.Design
{
	/// <summary>Shows the rows the data adapter's select command returns.</summary>
	public class DataPreviewForm : ComponentEditorForm
	{
		private readonly IDesignerHost host;
		private readonly DataGridView grid = new DataGridView();

		public DataPreviewForm(IDesignerHost host)
		{
			this.host = host;
			Text = "Data Preview";
			grid.Dock = DockStyle.Fill;
			grid.ReadOnly = true;
			Controls.Add(grid);
			grid.BringToFront();
		}

		/// <summary>Fills the grid from the adapter (the schema only when schemaOnly is set).</summary>
		public void Fill(bool schemaOnly)
		{
			DbDataAdapter adapter = (DbDataAdapter)Component;
			DataTable table = new DataTable();
			if (schemaOnly)
				adapter.FillSchema(table, SchemaType.Source);
			else
				adapter.Fill(table);
			grid.DataSource = table;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (grid.DataSource == null && Component != null)
				Fill(false);
		}
	}

	/// <summary>Fills a new data set from a data adapter (Generate/Fill DataSet of the adapter designer).</summary>
	public class FillDataSetForm : ComponentEditorForm
	{
		/// <summary>The filled data set, or null when the adapter returns no table.</summary>
		public static DataSet Fill(DbDataAdapter adapter)
		{
			DataSet dataSet = new DataSet();
			adapter.Fill(dataSet);
			return dataSet.Tables.Count == 0 ? null : dataSet;
		}
	}

	/// <summary>Edits the table mappings of a data adapter: source table to data set table.</summary>
	public class DataTableMappingsEditorForm : ComponentEditorForm
	{
		private readonly DataGridView grid = new DataGridView();

		public DataTableMappingsEditorForm(IDesignerHost host)
		{
			Text = "Table Mappings";
			grid.Dock = DockStyle.Fill;
			grid.Columns.Add("SourceTable", "Source table");
			grid.Columns.Add("DataSetTable", "DataSet table");
			Controls.Add(grid);
			grid.BringToFront();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (DataTableMapping mapping in ((IDbDataAdapter)Component).TableMappings)
				grid.Rows.Add(mapping.SourceTable, mapping.DataSetTable);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (DialogResult != DialogResult.OK)
				return;
			ITableMappingCollection mappings = ((IDbDataAdapter)Component).TableMappings;
			mappings.Clear();
			foreach (DataGridViewRow row in grid.Rows)
				if (!row.IsNewRow && row.Cells[0].Value != null)
					mappings.Add(Convert.ToString(row.Cells[0].Value), Convert.ToString(row.Cells[1].Value));
		}
	}
}
