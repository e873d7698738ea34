/*
 * Provides a WinForms editor for either the GROUP BY or the ORDER BY list of a SelectStatement,
 * chosen by Style. The left list box offers candidates: select-list items not yet used, then a
 * blank separator, then table columns from the FROM list that are neither plain select items nor
 * already in the edited list. The right list box mirrors m_OrderByItems, which points directly at
 * the statement's own collection, so every move, reorder or sort toggle changes the statement in
 * place and then raises SelectStatementChanged. Callers set Style, then SelectStatement, then call
 * SynchronizeWithControls to fill the lists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.Data;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.Common;

namespace JallaRel.DbTools.QueryBuilder
{
	/// <remarks>
	/// <inherits name="System.Windows.Forms.UserControl"/>
	/// </remarks>
	internal class GroupEditor : System.Windows.Forms.UserControl
	{
		#region Constructors
		public GroupEditor()
		{
			// This call is required by the Designer.
			InitializeComponent();
				
			// Add any initialization after the InitializeComponent call
			InitStrings();
			
			this.Font = WinUtils.FontTahoma;
			
			m_BorderWidth = UnsafeNativeMethods.GetSystemMetrics(2) - 10;
				
			// Each image is cloned before MakeTransparent so the recolouring changes only this
			// button's copy, not the repository's image; the same copy is later disposed safely in
			// EnableButtons.
			btMoveRight.Image = (Image)ServiceManager.ImageRepository.GetImage(1201).Clone();
			((Bitmap)btMoveRight.Image).MakeTransparent(Color.Fuchsia);
			btMoveLeft.Image = (Image)ServiceManager.ImageRepository.GetImage(1200).Clone();
			((Bitmap)btMoveLeft.Image).MakeTransparent(Color.Fuchsia);
			btMoveUp.Image = (Image)ServiceManager.ImageRepository.GetImage(1203).Clone();
			((Bitmap)btMoveUp.Image).MakeTransparent(Color.Fuchsia);
			btMoveDown.Image = (Image)ServiceManager.ImageRepository.GetImage(1202).Clone();
			((Bitmap)btMoveDown.Image).MakeTransparent(Color.Fuchsia);
			btAdd.Image = (Image)ServiceManager.ImageRepository.GetImage(506).Clone();
			((Bitmap)btAdd.Image).MakeTransparent(Color.Fuchsia);
			btSort.Image = (Image)ServiceManager.ImageRepository.GetImage(400).Clone();
			((Bitmap)btSort.Image).MakeTransparent(Color.Fuchsia);
			m_ToolTip.SetToolTip(btSort, StringsRes.SortAscCmdToolTip);
		}
		/// <summary>
		/// Releases the designer container, which owns m_ToolTip.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Public members
		[DefaultValue(GroupEditorStyle.GroupBy)]
		public GroupEditorStyle Style
		{
			// Setting Style does not switch m_OrderByItems; that happens only in the
			// SelectStatement setter or SynchronizeWithControls, so a style change takes effect
			// after the next of those calls.
			set
			{
				m_Style = value;
				btSort.Visible = m_Style == GroupEditorStyle.OrderBy;
				if (m_Style == GroupEditorStyle.OrderBy)
					lbGrouping.Text = QueryBuilderSR.GroupEditorOrderBy;
				else
					lbGrouping.Text = QueryBuilderSR.GroupEditorGroupBy;
			}
			get
			{
				return m_Style;
			}
		}
		[Browsable(false)]
		public SelectStatement SelectStatement
		{
			// Picks which of the statement's collections the editor edits according to the current
			// Style; a null value leaves m_OrderByItems pointing at the previous statement's
			// collection.
			set
			{
				m_SelectStatement = value;
				if (value != null)			
				{
					if (m_Style == GroupEditorStyle.GroupBy)
						m_OrderByItems = m_SelectStatement.GroupByList;
					else
						m_OrderByItems = m_SelectStatement.OrderByList;
				}
			}
			get
			{
				return m_SelectStatement;
			}
		}
		/// <summary>
		/// Requires SelectStatement to be non-null, since both the collection choice and the list
		/// fills dereference it.
		/// </summary>
		public void SynchronizeWithControls()
		{
			if (m_Style == GroupEditorStyle.GroupBy)
				m_OrderByItems = m_SelectStatement.GroupByList;
			else
				m_OrderByItems = m_SelectStatement.OrderByList;
			// Refilling the lists sets SelectedIndex, which fires SelectedIndexChanged and so
			// EnableButtons; m_Disable suppresses those calls until both lists are complete, then
			// one EnableButtons runs on the finished state.
			m_Disable = true;
			FillColumnList();
			FillGroupByList();
			m_Disable = false;
			EnableButtons();
			Update();
		}
		/// <include file='../CommonComDoc.xml' path='CommonComDoc/MiscMembers/MiscMember[@name="SelectStatementChanged"]/*'/>
		public event System.EventHandler SelectStatementChanged;
		#endregion
		#region Protected members
		/// <summary>
		/// Lays out two equal-width columns with a button strip after each, never shrinking below
		/// 260x140; below that, AutoScroll is turned on instead. Example at 364x160: list width
		/// (364-24-24-28)/2 = 144, move buttons at 156, right column at 184, lbxGrouping height
		/// 160-24-52 = 84, expression label at 24+84+6 = 114.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			this.SuspendLayout();
			this.AutoScroll = Width < 260 || Height < 140;
			base.OnResize(e);
			int SWidth = Width > 260 ? Width : 260;
			int SHeight = Height > 140 ? Height : 140;
			lbxColumns.Height = SHeight - lbxColumns.Top - 8;
			lbxGrouping.Height = SHeight - lbxGrouping.Top - 52;
			lbExpression.Top = lbxGrouping.Top + lbxGrouping.Height + 6;
			edExpression.Top = lbExpression.Top + 16;
			btAdd.Top = edExpression.Top - 2;
			int SColumnListWidth = (SWidth - btMoveRight.Width - btMoveUp.Width - 8 - 4 - 4 - 4 - 8) / 2;
			// When a vertical scroll bar is showing, each column is narrowed by m_BorderWidth so
			// the layout fits beside it.
			bool HasVerticalScrollBar = (UnsafeNativeMethods.GetWindowLong(this.Handle, User32.GWL_STYLE) & User32.WS_VSCROLL) != 0;
			if (HasVerticalScrollBar)
				SColumnListWidth -= m_BorderWidth;
			lbxColumns.Width = SColumnListWidth;
			lbxGrouping.Width = SColumnListWidth;
			edExpression.Width = SColumnListWidth;
			int Left = SColumnListWidth + 8 + 4;
			btMoveRight.Left = Left;
			btMoveLeft.Left = Left;
			Left += btMoveRight.Width + 4;
			lbGrouping.Left = Left;
			lbxGrouping.Left = Left;
			lbExpression.Left = Left;
			edExpression.Left = Left;
			Left += 4 + SColumnListWidth + 4;
			btMoveUp.Left = Left;
			btMoveDown.Left = Left;
			btSort.Left = Left;
			btAdd.Left = Left;
			this.ResumeLayout();
			this.PerformLayout();
		}
		#endregion
		#region Private and internal members
		private GroupEditorStyle m_Style = GroupEditorStyle.GroupBy;
		protected Crownwood.DotNetMagic.Controls.ButtonWithStyle btMoveLeft;
		protected Crownwood.DotNetMagic.Controls.ButtonWithStyle btAdd;
		protected System.Windows.Forms.TextBox edExpression;
		protected System.Windows.Forms.ListBox lbxGrouping;
		protected System.Windows.Forms.ListBox lbxColumns;
		protected Crownwood.DotNetMagic.Controls.ButtonWithStyle btMoveRight;
		protected System.Windows.Forms.Label lbColumns;
		protected System.Windows.Forms.Label lbGrouping;
		protected System.Windows.Forms.Label lbExpression;
		protected Crownwood.DotNetMagic.Controls.ButtonWithStyle btMoveDown;
		protected Crownwood.DotNetMagic.Controls.ButtonWithStyle btMoveUp;
		protected Crownwood.DotNetMagic.Controls.ButtonWithStyle btSort;
		private SelectStatement m_SelectStatement;
		/// <summary>
		/// Same object as the statement's GroupByList or OrderByList, not a copy; its indices must
		/// stay in step with lbxGrouping.Items because handlers index one by the other's
		/// SelectedIndex.
		/// </summary>
		private OrderByItemCollection m_OrderByItems;
		private System.Windows.Forms.ToolTip m_ToolTip;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// True while lists are being refilled; makes EnableButtons return without touching button
		/// state.
		/// </summary>
		private bool m_Disable = false;
		private int m_BorderWidth;

		protected void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btMoveLeft = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.btAdd = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.edExpression = new System.Windows.Forms.TextBox();
			this.lbxGrouping = new System.Windows.Forms.ListBox();
			this.lbxColumns = new System.Windows.Forms.ListBox();
			this.btMoveRight = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.lbColumns = new System.Windows.Forms.Label();
			this.lbGrouping = new System.Windows.Forms.Label();
			this.lbExpression = new System.Windows.Forms.Label();
			this.btMoveDown = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.btMoveUp = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.btSort = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// btMoveLeft
			// 
			this.btMoveLeft.BackColor = System.Drawing.SystemColors.Control;
			this.btMoveLeft.Enabled = false;
			this.btMoveLeft.Location = new System.Drawing.Point(156, 60);
			this.btMoveLeft.Name = "btMoveLeft";
			this.btMoveLeft.Size = new System.Drawing.Size(24, 24);
			this.btMoveLeft.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
			this.btMoveLeft.TabIndex = 3;
			this.btMoveLeft.TabStop = false;
			this.btMoveLeft.Click += new System.EventHandler(this.btMoveLeft_Click);
			// 
			// btAdd
			// 
			this.btAdd.BackColor = System.Drawing.SystemColors.Control;
			this.btAdd.Enabled = false;
			this.btAdd.Location = new System.Drawing.Point(332, 128);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(24, 24);
			this.btAdd.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
			this.btAdd.TabIndex = 11;
			this.btAdd.TabStop = false;
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// edExpression
			// 
			this.edExpression.Enabled = false;
			this.edExpression.Location = new System.Drawing.Point(184, 130);
			this.edExpression.Name = "edExpression";
			this.edExpression.Size = new System.Drawing.Size(144, 21);
			this.edExpression.TabIndex = 10;
			this.edExpression.Text = "";
			this.edExpression.TextChanged += new System.EventHandler(this.edExpression_TextChanged);
			this.edExpression.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edExpression_KeyDown);
			// 
			// lbxGrouping
			// 
			this.lbxGrouping.IntegralHeight = false;
			this.lbxGrouping.Location = new System.Drawing.Point(184, 24);
			this.lbxGrouping.Name = "lbxGrouping";
			this.lbxGrouping.Size = new System.Drawing.Size(144, 84);
			this.lbxGrouping.TabIndex = 5;
			this.lbxGrouping.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbxGrouping_KeyDown);
			this.lbxGrouping.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbxGrouping_MouseDown);
			this.lbxGrouping.SelectedIndexChanged += new System.EventHandler(this.lbxGrouping_SelectedIndexChanged);
			// 
			// lbxColumns
			// 
			this.lbxColumns.IntegralHeight = false;
			this.lbxColumns.Location = new System.Drawing.Point(8, 24);
			this.lbxColumns.Name = "lbxColumns";
			this.lbxColumns.Size = new System.Drawing.Size(144, 127);
			this.lbxColumns.TabIndex = 1;
			this.lbxColumns.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbxColumns_MouseDown);
			this.lbxColumns.SelectedIndexChanged += new System.EventHandler(this.lbxGrouping_SelectedIndexChanged);
			// 
			// btMoveRight
			// 
			this.btMoveRight.BackColor = System.Drawing.SystemColors.Control;
			this.btMoveRight.Enabled = false;
			this.btMoveRight.Location = new System.Drawing.Point(156, 32);
			this.btMoveRight.Name = "btMoveRight";
			this.btMoveRight.Size = new System.Drawing.Size(24, 24);
			this.btMoveRight.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
			this.btMoveRight.TabIndex = 2;
			this.btMoveRight.TabStop = false;
			this.btMoveRight.Click += new System.EventHandler(this.btMoveRight_Click);
			// 
			// lbColumns
			// 
			this.lbColumns.AutoSize = true;
			this.lbColumns.Location = new System.Drawing.Point(8, 8);
			this.lbColumns.Name = "lbColumns";
			this.lbColumns.Size = new System.Drawing.Size(47, 14);
			this.lbColumns.TabIndex = 0;
			// 
			// lbGrouping
			// 
			this.lbGrouping.AutoSize = true;
			this.lbGrouping.Location = new System.Drawing.Point(184, 8);
			this.lbGrouping.Name = "lbGrouping";
			this.lbGrouping.Size = new System.Drawing.Size(63, 14);
			this.lbGrouping.TabIndex = 4;
			// 
			// lbExpression
			// 
			this.lbExpression.AutoSize = true;
			this.lbExpression.Location = new System.Drawing.Point(184, 114);
			this.lbExpression.Name = "lbExpression";
			this.lbExpression.Size = new System.Drawing.Size(58, 14);
			this.lbExpression.TabIndex = 9;
			// 
			// btMoveDown
			// 
			this.btMoveDown.BackColor = System.Drawing.SystemColors.Control;
			this.btMoveDown.Enabled = false;
			this.btMoveDown.Location = new System.Drawing.Point(332, 52);
			this.btMoveDown.Name = "btMoveDown";
			this.btMoveDown.Size = new System.Drawing.Size(24, 24);
			this.btMoveDown.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
			this.btMoveDown.TabIndex = 7;
			this.btMoveDown.TabStop = false;
			this.btMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
			// 
			// btMoveUp
			// 
			this.btMoveUp.BackColor = System.Drawing.SystemColors.Control;
			this.btMoveUp.Enabled = false;
			this.btMoveUp.Location = new System.Drawing.Point(332, 24);
			this.btMoveUp.Name = "btMoveUp";
			this.btMoveUp.Size = new System.Drawing.Size(24, 24);
			this.btMoveUp.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
			this.btMoveUp.TabIndex = 6;
			this.btMoveUp.TabStop = false;
			this.btMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
			// 
			// btSort
			// 
			this.btSort.BackColor = System.Drawing.SystemColors.Control;
			this.btSort.Enabled = false;
			this.btSort.Location = new System.Drawing.Point(332, 80);
			this.btSort.Name = "btSort";
			this.btSort.Size = new System.Drawing.Size(24, 24);
			this.btSort.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
			this.btSort.TabIndex = 8;
			this.btSort.TabStop = false;
			this.btSort.Visible = false;
			this.btSort.Click += new System.EventHandler(this.btSort_Click);
			// 
			// GroupEditor
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.btSort);
			this.Controls.Add(this.btMoveUp);
			this.Controls.Add(this.btMoveDown);
			this.Controls.Add(this.lbxColumns);
			this.Controls.Add(this.lbxGrouping);
			this.Controls.Add(this.edExpression);
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.btMoveLeft);
			this.Controls.Add(this.btMoveRight);
			this.Controls.Add(this.lbColumns);
			this.Controls.Add(this.lbGrouping);
			this.Controls.Add(this.lbExpression);
			this.Name = "GroupEditor";
			this.Size = new System.Drawing.Size(364, 160);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbxGrouping_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion
		#region Private and internal methods
		/// <summary>
		/// Sets tooltips and captions; lbGrouping's caption is replaced whenever Style is assigned.
		/// </summary>
		private void InitStrings()
		{
			m_ToolTip.SetToolTip(btMoveLeft, QueryBuilderRes.GroupEditor_btMoveLeftToolTip);
			m_ToolTip.SetToolTip(btAdd, QueryBuilderRes.GroupEditor_btAddToolTip);
			m_ToolTip.SetToolTip(btMoveRight, QueryBuilderRes.GroupEditor_btMoveRightToolTip);
			m_ToolTip.SetToolTip(btMoveDown, QueryBuilderRes.GroupEditor_btMoveDownToolTip);
			m_ToolTip.SetToolTip(btMoveUp, QueryBuilderRes.GroupEditor_btMoveUpToolTip);
			lbColumns.Text = QueryBuilderRes.GroupEditor_lbColumnsText;
			lbGrouping.Text = QueryBuilderRes.GroupEditor_lbGroupingText;
			lbExpression.Text = QueryBuilderRes.GroupEditor_lbExpressionText;
		}
		/// <summary>
		/// Every edit ends here so button states are recomputed before listeners see the changed
		/// statement.
		/// </summary>
		private void Changed()
		{
			EnableButtons();
			if (SelectStatementChanged != null)
				SelectStatementChanged(this, EventArgs.Empty);
		}
		//  * FillColumnList()
		private void FillColumnList()
		{
			// The previous selection index is restored afterwards if it is still in range,
			// otherwise the first entry is selected.
			int SelectedIndex = lbxColumns.SelectedIndex;
			lbxColumns.Items.Clear();
			// For ORDER BY any select item without an ORDER BY entry qualifies; for GROUP BY the
			// item must also have no aggregate function and not be "*", so e.g. COUNT(Id) is never
			// offered for grouping.
			foreach (SelectListItem Item in m_SelectStatement.SelectList)
				if (Item.OrderByItem == null && m_Style == GroupEditorStyle.OrderBy ||
					Item.GroupByItem == null && m_Style == GroupEditorStyle.GroupBy && MiscUtils.IsEmpty(Item.Expression.Function) && Item.Expression.Text != "*")
						lbxColumns.Items.Add(Item);
			// The blank entry separates select-list items from raw columns; EnableButtons treats
			// it as unselectable.
			if (lbxColumns.Items.Count > 0)
				lbxColumns.Items.Add("");
			// A column is offered raw only if no plain select item already covers it and the
			// edited list does not already hold it.
			ArrayList Columns = new ArrayList();
			foreach (FromListItem FromItem in m_SelectStatement.FromList)
				foreach (IDbColumn Column in FromItem.Table.Columns)
					if (!IsInSelectList(Column, FromItem))
					{
						bool AddItem = true;
						foreach (OrderByItem Item in m_OrderByItems)
							if (Item.Expression.Column == Column)
							{
								AddItem = false;
								break;
							}
						if (AddItem)
							Columns.Add(new Expression(FromItem, Column));
					}
			object[] TempCollumns = new object[Columns.Count];
			Columns.CopyTo(TempCollumns);
			lbxColumns.Items.AddRange(TempCollumns);
			
			// Ensure index within boundaries
			if (SelectedIndex >= 0 && SelectedIndex < lbxColumns.Items.Count)
				lbxColumns.SelectedIndex = SelectedIndex;
			else if (lbxColumns.Items.Count > 0)
				lbxColumns.SelectedIndex = 0;
		}
		/// <summary>
		/// Matches on both the FROM item and the column so the same table joined twice under two
		/// entries is kept apart; an aggregated use such as SUM(Price) does not count, leaving
		/// Price available as a raw column.
		/// </summary>
		private bool IsInSelectList(IDbColumn Column, FromListItem FromItem)
		{
			foreach (SelectListItem Item in m_SelectStatement.SelectList)
				if (Item.Expression.FromListItem == FromItem && Item.Expression.Column == Column &&
					MiscUtils.IsEmpty(Item.Expression.Function))
						return true;
			return false;
		}
		//  * FillGroupByList()
		private void FillGroupByList()
		{
			// Copies m_OrderByItems in order, so list box positions equal collection positions.
			int SelectedIndex = lbxGrouping.SelectedIndex;
			lbxGrouping.Items.Clear();
			foreach (OrderByItem Item in m_OrderByItems)
				lbxGrouping.Items.Add(Item);

			// Ensure index within boundaries
			if (SelectedIndex >= 0 && SelectedIndex < lbxGrouping.Items.Count)
				lbxGrouping.SelectedIndex = SelectedIndex;
			else if (lbxGrouping.Items.Count > 0)
				lbxGrouping.SelectedIndex = 0;
		}
		//  * EnableButtons()
		private void EnableButtons()
		{
			if (m_Disable)
				return;
			int Index = lbxColumns.SelectedIndex;
			// The blank separator yields "" from ToString, which keeps move-right disabled when it
			// is selected.
			btMoveRight.Enabled = Index >= 0 && lbxColumns.Items[Index].ToString() != "";
			Index = lbxGrouping.SelectedIndex;
			btMoveLeft.Enabled = Index >= 0;
			btMoveUp.Enabled = Index >= 1;
			btMoveDown.Enabled = Index >= 0 && Index < lbxGrouping.Items.Count - 1;
			// For ORDER BY the sort button shows the opposite of the item's current direction, the
			// one a click switches to; the old image is disposed before replacement.
			if (m_Style == GroupEditorStyle.OrderBy)
			{
				btSort.Enabled = Index >= 0;
				if (Index >= 0)
				{
					btSort.Image.Dispose();
					if (m_OrderByItems[Index].Descending)
					{
						btSort.Image = (Image)ServiceManager.ImageRepository.GetImage(400).Clone();
						m_ToolTip.SetToolTip(btSort, StringsRes.SortAscCmdToolTip);
					}
					else
					{
						btSort.Image = (Image)ServiceManager.ImageRepository.GetImage(401).Clone();
						m_ToolTip.SetToolTip(btSort, StringsRes.SortDescCmdToolTip);
					}
					((Bitmap)btSort.Image).MakeTransparent(Color.Fuchsia);
				}
			}
			// Free expressions need at least one FROM entry; otherwise the box is cleared and
			// disabled.
			edExpression.Enabled = m_SelectStatement.FromList.Count > 0;
			if (!edExpression.Enabled)
				edExpression.Text = "";
			btAdd.Enabled = edExpression.Enabled && edExpression.Text != "";
		}
		//  * btAdd_Click()
		private void btAdd_Click(object sender, EventArgs e)
		{
			AddFreeExpression();
		}
		//  * AddFreeExpression() 
		private void AddFreeExpression()
		{
			// Numeric text is treated as a select-list position and the item is attached to that
			// select item, with 0 selecting the GROUP BY link and 1 the ORDER BY link; any other
			// text, e.g. "Price*2", raises FormatException and the item is kept as plain text.
			OrderByItem Item = new OrderByItem();
			Item.Expression.Text = edExpression.Text;
			try
			{
				int Index = Convert.ToInt32(edExpression.Text);
				int StatementColumn = m_Style == GroupEditorStyle.GroupBy ? 0 : 1;
				m_SelectStatement.AttachToSelectListItem(Index, Item, StatementColumn);
			}
			catch (FormatException)
			{
			}
			m_OrderByItems.Add(Item);
			lbxGrouping.Items.Add(Item);
			// Refills the candidates because attaching to a select item can remove it from the
			// left list.
			FillColumnList();
			edExpression.Text = "";
			Changed();
		}
		//  * lbxGrouping_SelectedIndexChanged()
		private void lbxGrouping_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableButtons();
		}
		//  * edExpression_TextChanged()
		private void edExpression_TextChanged(object sender, EventArgs e)
		{
			EnableButtons();
		}
		//  * GetAliasOrIndex()
		private string GetAliasOrIndex(SelectListItem Item)
		{
			string Text = "";
			for (int i = 0; i < SelectStatement.SelectList.Count; i++)
			{
				SelectListItem TempItem = SelectStatement.SelectList[i];
				if (TempItem == Item)
				{
					if (!MiscUtils.IsEmpty(Item.Alias))
						Text = Item.Alias;
					else
						Text = (i + 1).ToString();
				}
			}
			return Text;
		}
		//  * btMoveRight_Click()
		private void btMoveRight_Click(object sender, System.EventArgs e)
		{
			// A select-list item is linked both ways: the new entry points at it and it points
			// back through GroupByItem or OrderByItem, which hides it from later FillColumnList
			// calls.
			OrderByItem Item = new OrderByItem();
			int Index = lbxColumns.SelectedIndex;
			SelectListItem TempItem = lbxColumns.Items[Index] as SelectListItem;
			if (TempItem != null)
			{
				Item.SelectListItem = TempItem;
				// A non-simple expression is referred to by alias or position instead of repeating
				// its text.
				if (!TempItem.Expression.IsSimple)
					Item.Expression.Text = GetAliasOrIndex(TempItem);
				if (m_Style == GroupEditorStyle.GroupBy)
					TempItem.GroupByItem = Item;
				else
					TempItem.OrderByItem = Item;
			}
			else
				Item.Expression = (Expression)lbxColumns.Items[Index];

			lbxColumns.Items.RemoveAt(Index);

			// Remove separator if there are no more items which are allowed to select
			if (Index == 0 && lbxColumns.Items.Count > 0 && lbxColumns.Items[Index].ToString() == "")
				lbxColumns.Items.RemoveAt(Index);

			if (Index < lbxColumns.Items.Count)
				lbxColumns.SelectedIndex = Index;
			else if (lbxColumns.Items.Count > 0)
				lbxColumns.SelectedIndex = lbxColumns.Items.Count - 1;

			// On the first GROUP BY entry a bare "*" select item is turned into Count so the
			// select list stays valid once the query is grouped.
			if (m_Style == GroupEditorStyle.GroupBy && m_OrderByItems.Count == 0)
				foreach(SelectListItem Temp in m_SelectStatement.SelectList)
					if (Temp.Expression.Text == "*" && MiscUtils.IsEmpty(Temp.Expression.Function))
						Temp.Expression.Function = "Count";

			// A column already in the collection is not kept twice: its old entry is dropped
			// from the collection and the list box before the new one is appended to both.
			OrderByItem NewItem = m_OrderByItems.Find(Item.Expression.FromListItem, Item.Expression.Column);
			if (NewItem != null)
			{
				lbxGrouping.Items.Remove(NewItem);
				m_OrderByItems.Remove(NewItem);
			}
			lbxGrouping.Items.Add(Item);
			m_OrderByItems.Add(Item); 

			Changed();
		}

		//  * btMoveLeft_Click()
		private void btMoveLeft_Click(object sender, System.EventArgs e)
		{
			// The select statement is told about the removal first, using the same 0/1 selector as
			// AddFreeExpression, before the entry leaves the list box and the collection.
			int Index = lbxGrouping.SelectedIndex;
			OrderByItem Item = m_OrderByItems[Index];
			int StatementColumn = m_Style == GroupEditorStyle.GroupBy ? 0 : 1;
			m_SelectStatement.SetNewAssociatedItem(Item, StatementColumn);
			lbxGrouping.Items.RemoveAt(Index);
			
			if (Index < lbxGrouping.Items.Count)
				lbxGrouping.SelectedIndex = Index;
			else if (lbxGrouping.Items.Count > 0)
				lbxGrouping.SelectedIndex = lbxGrouping.Items.Count - 1;
			
			m_OrderByItems.Remove(Item);
			
			FillColumnList();
			// Changed re-runs EnableButtons once the list box and collection hold the same items
			// again.
			Changed();
		}
		//  * btMoveUp_Click()
		private void btMoveUp_Click(object sender, System.EventArgs e)
		{
			// Enabled only for index 1 or higher. Example with Index 2: the item is inserted at 1,
			// the original shifts to 3 and is removed there; the collection gets the same two
			// steps so positions stay paired.
			int Index = lbxGrouping.SelectedIndex;
			lbxGrouping.Items.Insert(Index - 1, m_OrderByItems[Index]);
			lbxGrouping.Items.RemoveAt(Index + 1);
			m_OrderByItems.Insert(Index - 1, m_OrderByItems[Index]);
			m_OrderByItems.RemoveAt(Index + 1);
			lbxGrouping.SelectedIndex = Index - 1;
			Changed();
		}

		//  * btMoveDown_Click()
		private void btMoveDown_Click(object sender, System.EventArgs e)
		{
			// Enabled only when a later item exists. Example with Index 2: a copy goes in at 4,
			// the original at 2 is removed, and the item ends at 3.
			int Index = lbxGrouping.SelectedIndex;
			lbxGrouping.Items.Insert(Index + 2, m_OrderByItems[Index]);
			lbxGrouping.Items.RemoveAt(Index);
			m_OrderByItems.Insert(Index + 2, m_OrderByItems[Index]);
			m_OrderByItems.RemoveAt(Index);
			lbxGrouping.SelectedIndex = Index + 1;
			Changed();
		}

		//  * btSort_Click()
		private void btSort_Click(object sender, System.EventArgs e)
		{
			// Only reachable in ORDER BY style; Changed swaps the button image to match the new
			// direction.
			OrderByItem Item = m_OrderByItems[lbxGrouping.SelectedIndex];
			Item.Descending = !Item.Descending;
			Changed();
		}
		//  * edExpression_KeyDown()
		private void edExpression_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (edExpression.Enabled && edExpression.Text != "" && e.KeyData == Keys.Enter)
				AddFreeExpression();		
		}
		//  * lbxColumns_MouseDown()
		private void lbxColumns_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A double-click moves the item only when it lands on the selected item's rectangle,
			// so double-clicking empty space below the items does nothing.
			if (e.Button == MouseButtons.Left && e.Clicks == 2)	
				if (btMoveRight.Enabled)
					if (lbxColumns.GetItemRectangle(lbxColumns.SelectedIndex).Contains(e.X, e.Y))
						btMoveRight.PerformClick();
		}
		//  * lbxGrouping_MouseDown()
		private void lbxGrouping_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && e.Clicks == 2)	
				if (btMoveLeft.Enabled)
					if (lbxGrouping.GetItemRectangle(lbxGrouping.SelectedIndex).Contains(e.X, e.Y))
						btMoveLeft.PerformClick();
		}
		//  * lbxGrouping_KeyDown()
		private void lbxGrouping_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Delete is wired both here and on the control itself, so it removes the selected
			// grouping entry the same way the move-left button does.
			if (e.KeyCode == Keys.Delete && btMoveLeft.Enabled)
				btMoveLeft.PerformClick();
		}
		#endregion
	}
}
