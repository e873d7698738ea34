namespace JallaRel.DbTools.QueryBuilder
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The "Selection" tab of the query builder: one row per select list item (table, column,
	/// function and alias, the last two editable) and the DISTINCT switch.
	/// </summary>
	internal class SelectionEditor : UserControl
	{
		private readonly DataGridView grid = new DataGridView();
		private readonly CheckBox chkDistinct = new CheckBox();
		private SelectStatement selectStatement;
		private bool filling;

		public event EventHandler SelectStatementChanged;

		public SelectionEditor()
		{
			chkDistinct.Text = QueryBuilderRes.SelectionEditor_chkDistinctText;
			chkDistinct.Dock = DockStyle.Bottom;
			chkDistinct.CheckedChanged += delegate
			{
				if (filling || selectStatement == null) return;
				selectStatement.Distinct = chkDistinct.Checked;
				OnSelectStatementChanged();
			};
			grid.Dock = DockStyle.Fill;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.RowHeadersVisible = false;
			grid.Columns.Add("Table", QueryBuilderRes.SelectionEditor_colTableColumnName);
			grid.Columns.Add("Column", QueryBuilderRes.SelectionEditor_colColumnColumnName);
			grid.Columns.Add("Function", QueryBuilderRes.SelectionEditor_colFunctionColumnName);
			grid.Columns.Add("Alias", QueryBuilderRes.SelectionEditor_colAliasColumnName);
			grid.Columns[0].ReadOnly = grid.Columns[1].ReadOnly = true;
			grid.CellValueChanged += OnCellValueChanged;
			Controls.Add(grid);
			Controls.Add(chkDistinct);
		}

		public SelectStatement SelectStatement
		{
			get { return selectStatement; }
			set { selectStatement = value; SynchronizeWithControls(); }
		}

		/// <summary>Shows the statement's select list again.</summary>
		public void SynchronizeWithControls()
		{
			filling = true;
			try
			{
				grid.Rows.Clear();
				chkDistinct.Checked = selectStatement != null && selectStatement.Distinct;
				if (selectStatement == null) return;
				for (int i = 0; i < selectStatement.SelectList.Count; i++)
				{
					SelectListItem item = selectStatement.SelectList[i];
					Expression expression = item.Expression;
					grid.Rows.Add(expression.FromListItem == null ? string.Empty : expression.FromListItem.Alias,
						expression.Column == null ? expression.Text : expression.Column.Name, expression.Function, item.Alias);
					grid.Rows[i].Tag = item;
				}
			}
			finally
			{
				filling = false;
			}
		}

		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (filling || e.RowIndex < 0) return;
			SelectListItem item = (SelectListItem)grid.Rows[e.RowIndex].Tag;
			string value = Convert.ToString(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value).Trim();
			if (e.ColumnIndex == 2)
				item.Expression.Function = value;
			else if (e.ColumnIndex == 3)
				item.Alias = value;
			OnSelectStatementChanged();
		}

		private void OnSelectStatementChanged()
		{
			if (SelectStatementChanged != null)
				SelectStatementChanged(this, EventArgs.Empty);
		}
	}
}
