namespace JallaRel.DbTools.QueryBuilder
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The criteria grid's column: shows each row's criterion (a CriterionNode) as text, indented by
	/// its level, and edits it in a DataGridMultiComboBox (left expression, operator, right
	/// expression).
	/// </summary>
	internal class DataGridCriterionColumn : DataGridColumnStyle
	{
		private DataGridMultiComboBox comboBox;
		private ArrayList[] items = new ArrayList[3];
		private int editedRow = -1;
		private bool editing;

		public ComboBoxStyle DropDownStyle = ComboBoxStyle.DropDown;

		public event EventHandler DropDown;
		public event EventHandler EndEdit;

		public int EditedRow
		{
			get { return editedRow; }
		}

		public bool IsEdit()
		{
			return editing;
		}

		public void SetItems(ArrayList column1items, ArrayList column2items, ArrayList column3items)
		{
			items[0] = column1items;
			items[1] = column2items;
			items[2] = column3items;
			if (comboBox != null)
				comboBox.SetItems(column1items, column2items, column3items);
		}

		public SqlGenerator GetSqlGenerator()
		{
			CriteriaTable table = DataGridTableStyle == null || DataGridTableStyle.DataGrid == null ? null :
				((DataView)DataGridTableStyle.DataGrid.DataSource).Table as CriteriaTable;
			return table != null && table.SqlGenerator != null ? table.SqlGenerator : new SqlGenerator();
		}

		/// <summary>Ends the edit of the combo box and tells the editor the criterion changed.</summary>
		public void HideMe()
		{
			Hide();
			if (EndEdit != null)
				EndEdit(this, EventArgs.Empty);
		}

		public void Hide()
		{
			editing = false;
			if (comboBox != null)
				comboBox.Visible = false;
		}

		internal void FireDropDown(EventArgs e)
		{
			if (DropDown != null)
				DropDown(this, e);
		}

		internal void StartedEditing()
		{
			ColumnStartedEditing(comboBox);
		}

		protected override void SetDataGridInColumn(DataGrid value)
		{
			base.SetDataGridInColumn(value);
			if (comboBox == null && value != null)
			{
				comboBox = new DataGridMultiComboBox(value, this);
				comboBox.SetItems(items[0], items[1], items[2]);
				value.Controls.Add(comboBox);
			}
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string displayText, bool cellIsVisible)
		{
			CriterionNode node = GetColumnValueAtRow(source, rowNum) as CriterionNode;
			if (readOnly || node == null || comboBox == null || !cellIsVisible)
				return;
			editedRow = rowNum;
			editing = true;
			int indent = (node.IndentLevel + 1) * CriterionNode.IndentSize;
			comboBox.Bounds = new Rectangle(bounds.X + indent, bounds.Y, Math.Max(bounds.Width - indent, 20), bounds.Height);
			comboBox.BeginEdit(node);
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum)
		{
			if (editing && comboBox != null)
				comboBox.EndEdit();
			editing = false;
			return true;
		}

		protected override void Abort(int rowNum)
		{
			Hide();
		}

		protected override Size GetPreferredSize(Graphics g, object value)
		{
			return new Size(Width, GetPreferredHeight(g, value));
		}

		protected override int GetMinimumHeight()
		{
			return 16;
		}

		protected override int GetPreferredHeight(Graphics g, object value)
		{
			return 18;
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
		{
			Paint(g, bounds, source, rowNum, false);
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
		{
			Paint(g, bounds, source, rowNum, Brushes.White, Brushes.Black, alignToRight);
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			g.FillRectangle(backBrush, bounds);
			CriterionNode node = GetColumnValueAtRow(source, rowNum) as CriterionNode;
			if (node == null) return;
			int indent = node.IndentLevel * CriterionNode.IndentSize;
			if (node.ExpandState != CriterionNodeState.NoChildren)
				g.DrawString(node.ExpandState == CriterionNodeState.Opened ? "-" : "+", DataGridTableStyle.DataGrid.Font, foreBrush, bounds.X + indent + 3, bounds.Y + 2);
			g.DrawString(node.ToString(), DataGridTableStyle.DataGrid.Font, foreBrush,
				new RectangleF(bounds.X + indent + CriterionNode.IndentSize, bounds.Y + 2, Math.Max(bounds.Width - indent - CriterionNode.IndentSize, 1), bounds.Height));
		}
	}
}
