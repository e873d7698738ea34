namespace JallaRel.DbTools.QueryBuilder
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using JallaRel.DbTools.CommonRes;

	/// <summary>
	/// The box of one FROM item on the query diagram: a title with the item's alias over a checked
	/// list whose item 0 is "*" and item n the table's column n-1. Ticking an item adds it to the
	/// select list; the join lines drawn to its columns are its ForeignKeys.
	/// </summary>
	internal class FromListControl : UserControl
	{
		internal const int BorderWidth = 1;
		internal const int TitleHeight = 18;

		private readonly DataDiagramEditor editor;
		private readonly QueryDesigner designer;
		private readonly Label title = new Label();
		private readonly CheckedListBox list = new CheckedListBox();
		private readonly List<JoinLine> foreignKeys = new List<JoinLine>();
		private FromListItem fromItem;
		private bool isSelected;
		private bool filling;

		public FromListControl(DataDiagramEditor editor, QueryDesigner designer, FromListItem item, int left, int top)
		{
			this.editor = editor;
			this.designer = designer;
			fromItem = item;
			BorderStyle = BorderStyle.FixedSingle;
			Location = new Point(left, top);
			title.Dock = DockStyle.Top;
			title.Height = TitleHeight;
			title.BackColor = SystemColors.InactiveCaption;
			title.MouseDown += delegate { editor.SelectTableForm(this); SetIsSelected(true); };
			list.Location = new Point(0, BorderWidth + TitleHeight + BorderWidth);
			list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			list.BorderStyle = BorderStyle.None;
			list.IntegralHeight = false;
			list.CheckOnClick = true;
			list.ItemCheck += OnItemCheck;
			list.SelectedIndexChanged += delegate { editor.SelectTableForm(this); };
			Controls.Add(list);
			Controls.Add(title);
			designer.Controls.Add(this);
			LayoutColumns();
			UpdateSize();
		}

		public FromListItem FromItem
		{
			get { return fromItem; }
			set { fromItem = value; LayoutColumns(); }
		}

		public IDbTable TableObject
		{
			get { return fromItem == null ? null : fromItem.Table; }
			set { fromItem.Table = value; LayoutColumns(); }
		}

		public string Alias
		{
			get { return fromItem == null ? string.Empty : fromItem.Alias; }
		}

		public string TableName
		{
			get { return fromItem == null ? string.Empty : fromItem.TableName; }
		}

		public List<JoinLine> ForeignKeys
		{
			get { return foreignKeys; }
		}

		public bool IsSelected
		{
			get { return isSelected; }
		}

		public CheckedListBox.CheckedItemCollection CheckedItems
		{
			get { return list.CheckedItems; }
		}

		public int SelectedIndex
		{
			get { return list.SelectedIndex; }
		}

		public void AddForeignKey(JoinLine line)
		{
			if (!foreignKeys.Contains(line))
				foreignKeys.Add(line);
		}

		public void SetIsSelected(bool value)
		{
			isSelected = value;
			title.BackColor = value ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;
			title.ForeColor = value ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText;
		}

		/// <summary>Ticks the item without adding it to the statement (the statement has it already).</summary>
		public void SetItemState(int index, bool value)
		{
			if (index < 0 || index >= list.Items.Count) return;
			filling = true;
			try { list.SetItemChecked(index, value); }
			finally { filling = false; }
		}

		public void SetItemChecked(int index, bool value)
		{
			SetItemState(index, value);
		}

		public void SetSelected(int index, bool value)
		{
			list.SetSelected(index, value);
		}

		public int GetItemHeight(int index)
		{
			return list.GetItemHeight(index);
		}

		public Rectangle GetItemRectangle(int index)
		{
			return list.GetItemRectangle(index);
		}

		/// <summary>Fills the list: "*", then the table's columns.</summary>
		public void LayoutColumns()
		{
			filling = true;
			try
			{
				title.Text = Alias;
				list.Items.Clear();
				list.Items.Add(StringsRes.AllColumns ?? "*");
				if (TableObject != null)
					for (int i = 0; i < TableObject.Columns.Count; i++)
						list.Items.Add(TableObject.Columns[i].Name);
			}
			finally { filling = false; }
		}

		public void UpdateSize()
		{
			int rows = System.Math.Min(list.Items.Count, 12);
			Size = new Size(System.Math.Max(120, TextRenderer.MeasureText(Alias, title.Font).Width + 20),
				2 * BorderWidth + TitleHeight + rows * list.ItemHeight + 6);
			list.Size = new Size(ClientSize.Width, ClientSize.Height - list.Top);
		}

		/// <summary>Lets go of the lines before the box is rebuilt or dropped.</summary>
		public void UnInit()
		{
			foreignKeys.Clear();
		}

		private void OnItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (filling || fromItem == null) return;
			editor.ChangeCheck(fromItem, e.Index, e.NewValue == CheckState.Checked);
			editor.ChangeContent();
		}

		protected override void OnLocationChanged(System.EventArgs e)
		{
			base.OnLocationChanged(e);
			if (designer != null) designer.RefreshGrid();
		}

		internal void RemoveForeignKey(JoinLine line) { foreignKeys.Remove(line); }
	}
}
