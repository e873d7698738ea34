using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;

/// <summary>
/// The Find Results tool window: one line per match found by Find All; double-clicking a line
/// selects the match in its editor.
/// </summary>
internal class FindResultsControl : ToolWindowControl
{
	private class Result
	{
		public EditorBase Edit;
		public Point Position;
		public int Length;
		public string Text;

		public override string ToString()
		{
			return Text;
		}
	}

	private ListBox list = new ListBox();

	public FindResultsControl()
	{
		list.Dock = DockStyle.Fill;
		list.IntegralHeight = false;
		list.DoubleClick += new System.EventHandler(OnListDoubleClick);
		Controls.Add(list);
	}

	public void Clear()
	{
		list.Items.Clear();
	}

	/// <summary>Adds a match: where it stands (column, line), its length and the text of its line.</summary>
	public void AddResult(EditorBase edit, Point position, int length, string lineText)
	{
		Result result = new Result();
		result.Edit = edit;
		result.Position = position;
		result.Length = length;
		result.Text = string.Format("({0}, {1}): {2}", position.Y + 1, position.X + 1, lineText.Trim());
		list.Items.Add(result);
	}

	private void OnListDoubleClick(object sender, System.EventArgs e)
	{
		Result result = list.SelectedItem as Result;
		if (result == null || result.Edit.IsDisposed)
			return;
		int start = result.Edit.Source.TextPointToAbsolutePosition(result.Position);
		result.Edit.Selection.SelectionStart = start;
		result.Edit.Selection.SelectionLength = result.Length;
		result.Edit.Focus();
	}
}
