namespace JallaRel.DbTools.QueryBuilder
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The "Joins" tab of the query builder: one row per join (its two tables and conditions) with
	/// the two switches that make it an outer join: all rows of the left table, all rows of the right.
	/// </summary>
	internal class JoinEditor : UserControl
	{
		private readonly DataGridView grid = new DataGridView();
		private SelectStatement selectStatement;
		private bool filling;

		public event EventHandler SelectStatementChanged;

		public JoinEditor()
		{
			grid.Dock = DockStyle.Fill;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.RowHeadersVisible = false;
			grid.Columns.Add("Left", QueryBuilderRes.JoinEditor_colLeftColumnName);
			grid.Columns.Add(new DataGridViewCheckBoxColumn() { Name = "AllLeft", HeaderText = QueryBuilderRes.JoinEditor_colUnmatchedLeftColumnName });
			grid.Columns.Add("Right", QueryBuilderRes.JoinEditor_colRightColumnName);
			grid.Columns.Add(new DataGridViewCheckBoxColumn() { Name = "AllRight", HeaderText = QueryBuilderRes.JoinEditor_colUnmatchedRightColumnName });
			grid.Columns.Add("Condition", QueryBuilderRes.JoinEditor_colOperatorColumnName);
			grid.Columns[0].ReadOnly = grid.Columns[2].ReadOnly = grid.Columns[4].ReadOnly = true;
			grid.CurrentCellDirtyStateChanged += delegate { if (grid.IsCurrentCellDirty) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
			grid.CellValueChanged += OnCellValueChanged;
			Controls.Add(grid);
		}

		public SelectStatement SelectStatement
		{
			get { return selectStatement; }
			set { selectStatement = value; SynchronizeWithControls(); }
		}

		/// <summary>Shows the statement's joins again.</summary>
		public void SynchronizeWithControls()
		{
			filling = true;
			try
			{
				grid.Rows.Clear();
				if (selectStatement == null) return;
				SqlGenerator generator = new SqlGenerator();
				for (int i = 0; i < selectStatement.Joins.Count; i++)
				{
					Join join = selectStatement.Joins[i];
					Criterion condition = new Criterion();
					condition.Criteria.LogicalOperation = "AND";
					condition.Criteria.AddRange(join.Criteria);
					grid.Rows.Add(join.LeftTable == null ? string.Empty : join.LeftTable.Alias, join.UnMatchedLeft,
						join.RightTable == null ? string.Empty : join.RightTable.Alias, join.UnMatchedRight,
						generator.GetCriteriaText(condition, ClauseType.Join, 0, false));
					grid.Rows[i].Tag = join;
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
			Join join = (Join)grid.Rows[e.RowIndex].Tag;
			bool value = Convert.ToBoolean(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
			if (e.ColumnIndex == 1)
				join.UnMatchedLeft = value;
			else if (e.ColumnIndex == 3)
				join.UnMatchedRight = value;
			if (SelectStatementChanged != null)
				SelectStatementChanged(this, EventArgs.Empty);
		}
	}
}
