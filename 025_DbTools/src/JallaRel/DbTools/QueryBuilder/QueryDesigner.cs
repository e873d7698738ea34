namespace JallaRel.DbTools.QueryBuilder
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>The lines of the diagram that were selected, kept across a rebuild.</summary>
	internal class SelectionSnapshot : List<JoinLine>
	{
	}

	/// <summary>
	/// The canvas of the query diagram: holds the FROM items' boxes (FromListControl) as child
	/// controls and draws the join lines between their columns.
	/// </summary>
	internal class QueryDesigner : Panel
	{
		private readonly List<JoinLine> connectionLines = new List<JoinLine>();
		private readonly List<JoinLine> selectedConnectionLines = new List<JoinLine>();
		private readonly ToolTip toolTip = new ToolTip();

		public QueryDesigner()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public List<JoinLine> ConnectionLines
		{
			get { return connectionLines; }
		}

		public List<JoinLine> SelectedConnectionLines
		{
			get { return selectedConnectionLines; }
		}

		/// <summary>Draws a line for the join between the two columns; null when it is drawn already.</summary>
		public JoinLine AddConnectionLine(FromListControl left, FromListControl right, IDbColumn leftColumn, IDbColumn rightColumn, Join join)
		{
			int leftIndex = left.TableObject.Columns.IndexOf(leftColumn.Name) + 1;
			int rightIndex = right.TableObject.Columns.IndexOf(rightColumn.Name) + 1;
			foreach (JoinLine line in connectionLines)
				if (line.MatchesJoin(left, right, leftIndex, rightIndex))
					return null;
			JoinLine result = new JoinLine(this, left, right, leftIndex, rightIndex, join);
			connectionLines.Add(result);
			result.Refresh();
			Invalidate();
			return result;
		}

		public void SelectConnectionLine(JoinLine line)
		{
			if (!selectedConnectionLines.Contains(line))
				selectedConnectionLines.Add(line);
		}

		/// <summary>Forgets every line (before the diagram is rebuilt).</summary>
		public void InitializeGrid()
		{
			connectionLines.Clear();
			selectedConnectionLines.Clear();
			Invalidate();
		}

		public void RefreshGrid()
		{
			foreach (JoinLine line in connectionLines)
				line.Refresh();
			Invalidate();
		}

		public void UpdateToolTip()
		{
			toolTip.RemoveAll();
			foreach (Control control in Controls)
			{
				FromListControl box = control as FromListControl;
				if (box != null && box.TableObject != null)
					toolTip.SetToolTip(box, box.TableObject.FullName);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics graphics = e.Graphics;
			foreach (JoinLine line in connectionLines)
				line.Draw(ref graphics);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			foreach (JoinLine line in connectionLines)
			{
				line.IsSelected = line.HitTest(e.X, e.Y);
				if (line.IsSelected) SelectConnectionLine(line);
				else selectedConnectionLines.Remove(line);
			}
			Invalidate();
		}

		internal void RemoveConnectionLine(JoinLine line)
		{
			connectionLines.Remove(line);
			selectedConnectionLines.Remove(line);
			Invalidate();
		}

		internal void OnJoinChanged()
		{
			RefreshGrid();
			DataDiagramEditor editor = Parent as DataDiagramEditor;
			if (editor != null)
				editor.ChangeContent();
		}
	}
}
