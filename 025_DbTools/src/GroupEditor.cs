/*
 * Provides a two-list editor for a query's GROUP BY or ORDER BY list: the left list offers
 * select-list items and table columns not yet chosen, and the right list shows the chosen items in
 * order. The edit mode decides which of the statement's two collections is edited, so SetEditMode
 * should come before SetQuery, and RefreshAll then fills both lists. Button clicks, double-clicks,
 * the Delete key and the expression box each change the chosen collection and the right list box
 * together, then call OnSelectedItemsChanged. That method re-runs CheckControls to enable or
 * disable the buttons and raises the changed event for subscribers. The right list box and the
 * collection stay at matching indexes, so a list box position is used directly as a collection
 * index.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.QueryBuilder;

/// <summary>
/// Keeps GroupingListBox.Items and mOrderByList as parallel lists: every edit applies the same
/// insert, remove or add to both, because handlers read mOrderByList with
/// GroupingListBox.SelectedIndex.
/// </summary>
internal class GroupEditor : UserControl
{
  /// <summary>
  /// Win32 style index and scroll-bar style bit, read through GetWindowLong in OnResize to tell
  /// whether this control's vertical scroll bar is showing.
  /// </summary>
  private const int GWL_STYLE = -16;
  private const int WS_VSCROLL = 0x00200000;

  private IContainer components;

  protected Crownwood.DotNetMagic.Controls.ButtonWithStyle MoveLeftButton;
  protected Crownwood.DotNetMagic.Controls.ButtonWithStyle AddButton;
  protected TextBox ExpressionTextBox;
  protected ListBox GroupingListBox;
  protected ListBox ColumnsListBox;
  protected Crownwood.DotNetMagic.Controls.ButtonWithStyle MoveRightButton;
  protected Label ColumnsLabel;
  protected Label GroupingLabel;
  protected Label ExpressionLabel;

  protected Crownwood.DotNetMagic.Controls.ButtonWithStyle MoveDownButton;
  protected Crownwood.DotNetMagic.Controls.ButtonWithStyle MoveUpButton;
  protected Crownwood.DotNetMagic.Controls.ButtonWithStyle SortButton;

  /// <summary>
  /// MatchSide.Left edits the statement's GroupByList and MatchSide.Right its OrderByList; Right
  /// also shows the Sort button.
  /// </summary>
  private MatchSide mGrType;
  private SelectStatement mSelectStatement;
  /// <summary>
  /// The collection being edited, picked from the statement by mGrType in SetQuery and again in
  /// RefreshAll.
  /// </summary>
  private OrderByItemCollection mOrderByList;
  private ToolTip fToolTip;
  /// <summary>
  /// Set while RefreshAll rebuilds the lists; CheckControls returns at once while it is true, since
  /// setting SelectedIndex during the rebuild fires SelectedIndexChanged.
  /// </summary>
  private bool mDisableEvents = false;

  /// <summary>
  /// Subtracted from each column width in OnResize when the vertical scroll bar is visible.
  /// </summary>
  private int mScrollBarWidth;

  /// <summary>
  /// Raised by OnSelectedItemsChanged after each edit; callers subscribe through AddChangedHandler
  /// and RemoveChangedHandler.
  /// </summary>
  private EventHandler SelectedItemsChanged;

  public GroupEditor()
  {
    InitializeComponents();
    InitializeStrings();

    this.Font = WinUtils.FontTahoma;

    // System metric 2 minus 10 pixels, measured once here and reused on every resize.
    mScrollBarWidth = UnsafeNativeMethods.GetSystemMetrics(2) - 10;

    // Each image is cloned before MakeTransparent so the change, and the Dispose in CheckControls
    // for the Sort image, touch this button's copy and not the repository's bitmap.
    AddButton.Image = (Bitmap)ServiceManager.ImageRepository.
      GetImage(506).Clone();
    ((Bitmap)AddButton.Image).MakeTransparent(Color.Fuchsia);

    MoveRightButton.Image = (Bitmap)ServiceManager.ImageRepository.
      GetImage(1201).Clone();
    ((Bitmap)MoveRightButton.Image).MakeTransparent(Color.Fuchsia);

    MoveUpButton.Image = (Bitmap)ServiceManager.ImageRepository.
      GetImage(1203).Clone();
    ((Bitmap)MoveUpButton.Image).MakeTransparent(Color.Fuchsia);

    MoveDownButton.Image = (Bitmap)ServiceManager.ImageRepository.
      GetImage(1202).Clone();
    ((Bitmap)MoveDownButton.Image).MakeTransparent(Color.Fuchsia);

    MoveLeftButton.Image = (Bitmap)ServiceManager.ImageRepository.
      GetImage(1200).Clone();
    ((Bitmap)MoveLeftButton.Image).MakeTransparent(Color.Fuchsia);

    SortButton.Image = (Bitmap)ServiceManager.ImageRepository.
      GetImage(400).Clone();
    ((Bitmap)SortButton.Image).MakeTransparent(Color.Fuchsia);

    // Starts with the ascending tooltip; CheckControls swaps image and tooltip once an order-by
    // row is selected.
    fToolTip.SetToolTip(SortButton, StringsRes.SortAscCmdToolTip);
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if ((this.components != null))
      {
        this.components.Dispose();
      }
    }
    base.Dispose(disposing);
  }

  public MatchSide GetEditMode()
  {
    return mGrType;
  }

  /// <summary>
  /// Only changes the mode, label and Sort visibility; call SetQuery or RefreshAll afterwards so
  /// mOrderByList matches the new mode.
  /// </summary>
  public void SetEditMode(MatchSide value)
  {
    mGrType = value;
    SortButton.Visible = mGrType == MatchSide.Right;
    if (mGrType == MatchSide.Right)
    {
      GroupingLabel.Text = GridEditorResources.GetOrderByLabel();
    }
    else
    {
      GroupingLabel.Text = GridEditorResources.GetGroupByLabel();
    }
  }

  public SelectStatement GetQuery()
  {
    return mSelectStatement;
  }

  /// <summary>
  /// With null, the query is stored but mOrderByList keeps its old collection; RefreshAll and
  /// CheckControls both dereference the query, so they must not run until a statement is set.
  /// </summary>
  public void SetQuery(SelectStatement value)
  {
    mSelectStatement = value;
    if (value != null)
    {
      if (mGrType == MatchSide.Left)
      {
        mOrderByList = mSelectStatement.GroupByList;
      }
      else
      {
        mOrderByList = mSelectStatement.OrderByList;
      }
    }
  }

  /// <summary>
  /// Re-picks the collection in case the mode changed since SetQuery, then rebuilds both lists with
  /// CheckControls suppressed and runs it once at the end.
  /// </summary>
  public void RefreshAll()
  {
    if (mGrType == MatchSide.Left)
    {
      mOrderByList = mSelectStatement.GroupByList;
    }
    else
    {
      mOrderByList = mSelectStatement.OrderByList;
    }

    mDisableEvents = true;
    UpdateLbxColumns();
    UpdateLbxOrBy();
    mDisableEvents = false;
    CheckControls();
    // Control.Update repaints invalidated areas at once rather than waiting for the message loop.
    Update();
  }

  public void AddChangedHandler(EventHandler value)
  {
    SelectedItemsChanged += value;
  }

  public void RemoveChangedHandler(EventHandler value)
  {
    SelectedItemsChanged -= value;
  }

  protected override void OnResize(EventArgs e)
  {
    this.SuspendLayout();
    // Below 260 by 140 the layout stops shrinking and the control scrolls instead.
    this.AutoScroll = this.Width < 260 || this.Height < 140;

    base.OnResize(e);

    // Layout uses at least 260 by 140, so a smaller control lays out as if it were that size.
    int xWidth = this.Width > 260 ? this.Width : 260;
    int xHeight = this.Height > 140 ? this.Height : 140;

    // Example at height 160 with both list tops at 24: columns list 128 high, grouping list 84,
    // expression label at 114, text box at 130, Add button at 128.
    ColumnsListBox.Height = xHeight - ColumnsListBox.Top - 8;
    GroupingListBox.Height = xHeight - GroupingListBox.Top - 52;
    ExpressionLabel.Top = GroupingListBox.Top + GroupingListBox.Height + 6;
    ExpressionTextBox.Top = ExpressionLabel.Top + 16;
    AddButton.Top = ExpressionTextBox.Top - 2;

    // The two list columns share what is left after both button columns and the margins (8 + 4 + 4
    // + 4 + 8); at width 364 with 24-pixel buttons this gives (364 - 24 - 24 - 28) / 2 = 144.
    int xWidth1 = (xWidth -
      MoveRightButton.Width - MoveUpButton.Width - 8 - 4 -
      4 - 4 - 8) / 2;

    // Reads the window style bit, since AutoScroll may or may not have produced a vertical scroll
    // bar at this size.
    bool vertScrollBarIsVisible = (UnsafeNativeMethods.GetWindowLong(Handle, GWL_STYLE) & WS_VSCROLL) != 0;
    if (vertScrollBarIsVisible)
    {
      xWidth1 -= mScrollBarWidth;
    }

    ColumnsListBox.Width = xWidth1;
    GroupingListBox.Width = xWidth1;
    ExpressionTextBox.Width = xWidth1;

    // Left position
    int xLeft = xWidth1 + 8 + 4;
    // With xWidth1 = 144: the arrow buttons go to 156, the right column to 156 + 24 + 4 = 184, and
    // the up, down, sort and add buttons to 184 + 4 + 144 + 4 = 336.
    MoveRightButton.Left = xLeft;
    MoveLeftButton.Left = xLeft;

    xLeft += MoveRightButton.Width + 4;
    GroupingLabel.Left = xLeft;
    GroupingListBox.Left = xLeft;
    ExpressionLabel.Left = xLeft;
    ExpressionTextBox.Left = xLeft;

    // Left position
    xLeft += 4 + xWidth1 + 4;
    MoveUpButton.Left = xLeft;
    MoveDownButton.Left = xLeft;
    SortButton.Left = xLeft;
    AddButton.Left = xLeft;

    ResumeLayout();
    PerformLayout();
  }

  /// <summary>
  /// Re-runs CheckControls before notifying, so subscribers see buttons already matching the new
  /// state.
  /// </summary>
  private void OnSelectedItemsChanged()
  {
    CheckControls();
    if (SelectedItemsChanged != null)
      SelectedItemsChanged(this, EventArgs.Empty);
  }

  /// <summary>
  /// Rebuilds the available list: first the unchosen select-list items, then an empty-string
  /// separator, then the table columns not yet used; the old selected index is kept if it still
  /// exists, else the first row is selected.
  /// </summary>
  private void UpdateLbxColumns()
  {
    int xIndex = ColumnsListBox.SelectedIndex;
    ColumnsListBox.Items.Clear();
    foreach (SelectListItem xSelectListItem in mSelectStatement.SelectList)
    {
      // In order mode, any select-list item without an order-by link qualifies; in group mode it
      // also needs no function and text other than "*", so aggregates and the star are never
      // offered for grouping.
      if ((xSelectListItem.OrderByItem == null && mGrType == MatchSide.Right)
        || (xSelectListItem.GroupByItem == null && mGrType == MatchSide.Left
        && MiscUtils.IsEmpty(xSelectListItem.Expression.Function)
        && xSelectListItem.Expression.Text != "*"))
        ColumnsListBox.Items.Add(xSelectListItem);
    }
    if (ColumnsListBox.Items.Count > 0)
    {
      // The empty string marks the boundary between select-list items and raw columns;
      // CheckControls disables Move Right while it is selected.
      ColumnsListBox.Items.Add("");
    }
    ArrayList xArray = new ArrayList();
    foreach (FromListItem xFromListItem in mSelectStatement.FromList)
    {
      foreach (IDbColumn xColumn in xFromListItem.Table.Columns)
      {
        // Columns already in the select list as plain, function-free expressions are skipped,
        // since they appear above as select-list items.
        if (!IsSelectListItemWithColumn(xColumn, xFromListItem))
        {
          bool xCanAdd = true;
          // The match is on Column alone, so an item using the same column hides it whichever
          // FromListItem that item refers to.
          foreach (OrderByItem xOrderItem in mOrderByList)
          {
            if (xOrderItem.Expression.Column == xColumn)
            {
              xCanAdd = false;
              break;
            }
          }
          if (xCanAdd)
            xArray.Add(new Expression(xFromListItem, xColumn));
        }
      }
    }
    object[] xAllColumns = new object[xArray.Count];
    xArray.CopyTo(xAllColumns);
    ColumnsListBox.Items.AddRange(xAllColumns);
    if (xIndex >= 0 && xIndex < ColumnsListBox.Items.Count)
    {
      ColumnsListBox.SelectedIndex = xIndex;
    }
    else
    {
      if (ColumnsListBox.Items.Count > 0)
      {
        ColumnsListBox.SelectedIndex = 0;
      }
    }
  }

  /// <summary>
  /// True when the select list holds an expression for this exact column of this FromListItem with
  /// no function applied.
  /// </summary>
  private bool IsSelectListItemWithColumn(IDbColumn column, FromListItem fromListItem)
  {
    foreach (SelectListItem xSelectListItem in mSelectStatement.SelectList)
    {
      if (xSelectListItem.Expression.FromListItem == fromListItem &&
        xSelectListItem.Expression.Column == column &&
        MiscUtils.IsEmpty(xSelectListItem.Expression.Function))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Copies mOrderByList into the right list box in order and restores the previous selection, or
  /// row 0 when that index is gone.
  /// </summary>
  private void UpdateLbxOrBy()
  {
    int xIndex = GroupingListBox.SelectedIndex;
    GroupingListBox.Items.Clear();
    foreach (OrderByItem xOrderByItem in mOrderByList)
    {
      GroupingListBox.Items.Add(xOrderByItem);
    }

    if (xIndex >= 0 && xIndex < GroupingListBox.Items.Count)
    {
      GroupingListBox.SelectedIndex = xIndex;
    }
    else
    {
      if (GroupingListBox.Items.Count > 0)
      {
        GroupingListBox.SelectedIndex = 0;
      }
    }
  }

  /// <summary>
  /// Derives every button's Enabled state from the two selections; the Sort image and tooltip
  /// follow the selected item's Descending flag.
  /// </summary>
  private void CheckControls()
  {
    if (mDisableEvents)
      return;

    int xIndex = ColumnsListBox.SelectedIndex;
    // Index -1 or the separator row leaves Move Right disabled.
    MoveRightButton.Enabled = xIndex >= 0 && ColumnsListBox.Items[xIndex].ToString() != "";

    xIndex = GroupingListBox.SelectedIndex;
    MoveLeftButton.Enabled = xIndex >= 0;
    // Up needs a row above (index 1 or more) and Down a row below (index below Count - 1), which
    // the move handlers rely on for valid indexes.
    MoveUpButton.Enabled = xIndex >= 1;
    MoveDownButton.Enabled = xIndex >= 0 && xIndex < GroupingListBox.Items.Count - 1;

    if (mGrType == MatchSide.Right)
    {
      SortButton.Enabled = xIndex >= 0;
      if (xIndex >= 0)
      {
        // Safe to dispose only because every image on this button is a clone made in this class.
        SortButton.Image.Dispose();
        // The tooltip names the direction a click would switch to: a descending item offers
        // ascending, and the reverse.
        if (mOrderByList[xIndex].Descending)
        {
          SortButton.Image = (Bitmap)ServiceManager.ImageRepository.
            GetImage(400).Clone();

          fToolTip.SetToolTip(SortButton, StringsRes.SortAscCmdToolTip);
        }
        else
        {
          SortButton.Image = (Bitmap)ServiceManager.ImageRepository.
            GetImage(401).Clone();

          fToolTip.SetToolTip(SortButton, StringsRes.SortDescCmdToolTip);
        }
        ((Bitmap)SortButton.Image).MakeTransparent(Color.Fuchsia);
      }
    }

    // With no tables in the FROM list, free expressions cannot be typed, and any leftover text is
    // cleared.
    ExpressionTextBox.Enabled = mSelectStatement.FromList.Count > 0;
    if (!ExpressionTextBox.Enabled)
    {
      ExpressionTextBox.Text = "";
    }
    AddButton.Enabled = ExpressionTextBox.Enabled && ExpressionTextBox.Text != "";
  }

  /// <summary>
  /// Adds the typed text as a new item; when the text is an integer it is also passed to
  /// AttachToSelectListItem with mode code 0 for grouping or 1 for ordering.
  /// </summary>
  private void AddExpression()
  {
    OrderByItem xOrderByItem = new OrderByItem();
    xOrderByItem.Expression.Text = ExpressionTextBox.Text;
    try
    {
      // Non-numeric text throws FormatException, which is swallowed so the text is still added as
      // a plain expression, e.g. "Price * 2".
      int xIndex = Convert.ToInt32(ExpressionTextBox.Text);
      int xType = mGrType == MatchSide.Left ? 0 : 1;
      mSelectStatement.AttachToSelectListItem(xIndex, xOrderByItem, xType);
    }
    catch (FormatException)
    {
    }
    // Collection and list box get the same append so their indexes stay matched.
    mOrderByList.Add(xOrderByItem);
    GroupingListBox.Items.Add(xOrderByItem);
    // Rebuilt because attaching to a select-list item removes that item from the available list.
    UpdateLbxColumns();
    // Clearing the text fires TextChanged, which disables Add until new text is typed.
    ExpressionTextBox.Text = "";
    OnSelectedItemsChanged();
  }

  /// <summary>
  /// Returns the item's alias, or its 1-based position when it has none, e.g. "3" for the third
  /// unaliased item; returns "" if the item is not in the select list.
  /// </summary>
  private string GetSelectListIndex(SelectListItem first)
  {
    string aResult = "";
    for (int i = 0; i < GetQuery().SelectList.Count; i++)
    {
      SelectListItem item = GetQuery().SelectList[i];
      if (item == first)
      {
        if (!MiscUtils.IsEmpty(first.Alias))
          aResult = first.Alias;
        else
          aResult = (i + 1).ToString();
      }
    }
    return aResult;
  }

  #region Component Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  protected void InitializeComponents()
  {
    this.components = new Container();
    this.MoveLeftButton = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
    this.AddButton = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
    this.ExpressionTextBox = new System.Windows.Forms.TextBox();
    this.GroupingListBox = new System.Windows.Forms.ListBox();
    this.ColumnsListBox = new System.Windows.Forms.ListBox();
    this.MoveRightButton = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
    this.ColumnsLabel = new System.Windows.Forms.Label();
    this.GroupingLabel = new System.Windows.Forms.Label();
    this.ExpressionLabel = new System.Windows.Forms.Label();
    this.MoveDownButton = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
    this.MoveUpButton = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
    this.SortButton = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
    // The tooltip is owned by components, so Dispose releases it with the container.
    this.fToolTip = new System.Windows.Forms.ToolTip(this.components);
    this.SuspendLayout();
    this.MoveRightButton.BackColor = System.Drawing.SystemColors.Control;
    this.MoveRightButton.Enabled = false;
    this.MoveRightButton.Location = new System.Drawing.Point(156, 32);
    this.MoveRightButton.Name = "btMoveRight";
    this.MoveRightButton.Size = new System.Drawing.Size(24, 24);
    this.MoveRightButton.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
    this.MoveRightButton.TabIndex = 2;
    this.MoveRightButton.TabStop = false;
    this.MoveRightButton.Click += new System.EventHandler(this.BtMoveRightClick);
    this.AddButton.BackColor = System.Drawing.SystemColors.Control;
    this.AddButton.Enabled = false;
    this.AddButton.Location = new System.Drawing.Point(332, 128);
    this.AddButton.Name = "btAdd";
    this.AddButton.Size = new System.Drawing.Size(24, 24);
    this.AddButton.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
    this.AddButton.TabIndex = 11;
    this.AddButton.TabStop = false;
    this.AddButton.Click += new System.EventHandler(this.BtAddClick);
    this.ExpressionTextBox.Enabled = false;
    this.ExpressionTextBox.Location = new System.Drawing.Point(184, 130);
    this.ExpressionTextBox.Name = "edExpression";
    this.ExpressionTextBox.Size = new System.Drawing.Size(144, 21);
    this.ExpressionTextBox.TabIndex = 10;
    this.ExpressionTextBox.Text = "";
    this.ExpressionTextBox.TextChanged += new System.EventHandler(this.EdExpressionTextChanged);
    this.ExpressionTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EdExpressionKeyDown);
    this.GroupingListBox.IntegralHeight = false;
    this.GroupingListBox.Location = new System.Drawing.Point(184, 24);
    this.GroupingListBox.Name = "lbxGrouping";
    this.GroupingListBox.Size = new System.Drawing.Size(144, 84);
    this.GroupingListBox.TabIndex = 5;
    this.GroupingListBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LbxGroupingKeyDown);
    this.GroupingListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LbxGroupingMouseDown);
    // Both list boxes share one selection handler, which only runs CheckControls.
    this.GroupingListBox.SelectedIndexChanged += new System.EventHandler(this.LbxColumnSelectedIndexChanged);
    this.ColumnsListBox.IntegralHeight = false;
    this.ColumnsListBox.Location = new System.Drawing.Point(8, 24);
    this.ColumnsListBox.Name = "lbxColumns";
    this.ColumnsListBox.Size = new System.Drawing.Size(144, 127);
    this.ColumnsListBox.TabIndex = 1;
    this.ColumnsListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LbxColumnMouseDown);
    this.ColumnsListBox.SelectedIndexChanged += new System.EventHandler(this.LbxColumnSelectedIndexChanged);
    this.MoveLeftButton.BackColor = System.Drawing.SystemColors.Control;
    this.MoveLeftButton.Enabled = false;
    this.MoveLeftButton.Location = new System.Drawing.Point(156, 60);
    this.MoveLeftButton.Name = "btMoveLeft";
    this.MoveLeftButton.Size = new System.Drawing.Size(24, 24);
    this.MoveLeftButton.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
    this.MoveLeftButton.TabIndex = 3;
    this.MoveLeftButton.TabStop = false;
    this.MoveLeftButton.Click += new System.EventHandler(this.BtMoveLeftClick);
    this.ColumnsLabel.AutoSize = true;
    this.ColumnsLabel.Location = new System.Drawing.Point(8, 8);
    this.ColumnsLabel.Name = "lbColumns";
    this.ColumnsLabel.Size = new System.Drawing.Size(47, 14);
    this.ColumnsLabel.TabIndex = 0;
    this.GroupingLabel.AutoSize = true;
    this.GroupingLabel.Location = new System.Drawing.Point(184, 8);
    this.GroupingLabel.Name = "lbGrouping";
    this.GroupingLabel.Size = new System.Drawing.Size(63, 14);
    this.GroupingLabel.TabIndex = 4;
    this.ExpressionLabel.AutoSize = true;
    this.ExpressionLabel.Location = new System.Drawing.Point(184, 114);
    this.ExpressionLabel.Name = "lbExpression";
    this.ExpressionLabel.Size = new System.Drawing.Size(58, 14);
    this.ExpressionLabel.TabIndex = 9;
    this.MoveDownButton.BackColor = System.Drawing.SystemColors.Control;
    this.MoveDownButton.Enabled = false;
    this.MoveDownButton.Location = new System.Drawing.Point(332, 52);
    this.MoveDownButton.Name = "btMoveDown";
    this.MoveDownButton.Size = new System.Drawing.Size(24, 24);
    this.MoveDownButton.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
    this.MoveDownButton.TabIndex = 7;
    this.MoveDownButton.TabStop = false;
    this.MoveDownButton.Click += new System.EventHandler(this.BtMoveDownClick);
    this.MoveUpButton.BackColor = System.Drawing.SystemColors.Control;
    this.MoveUpButton.Enabled = false;
    this.MoveUpButton.Location = new System.Drawing.Point(332, 24);
    this.MoveUpButton.Name = "btMoveUp";
    this.MoveUpButton.Size = new System.Drawing.Size(24, 24);
    this.MoveUpButton.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
    this.MoveUpButton.TabIndex = 6;
    this.MoveUpButton.TabStop = false;
    this.MoveUpButton.Click += new System.EventHandler(this.BtMoveUpClick);
    this.SortButton.BackColor = System.Drawing.SystemColors.Control;
    this.SortButton.Enabled = false;
    this.SortButton.Location = new System.Drawing.Point(332, 80);
    this.SortButton.Name = "btSort";
    this.SortButton.Size = new System.Drawing.Size(24, 24);
    this.SortButton.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
    this.SortButton.TabIndex = 8;
    this.SortButton.TabStop = false;
    this.SortButton.Visible = false;
    this.SortButton.Click += new System.EventHandler(this.BtSortClick);
    this.AutoScroll = true;
    this.Controls.Add(this.SortButton);
    this.Controls.Add(this.MoveUpButton);
    this.Controls.Add(this.MoveDownButton);
    this.Controls.Add(this.ColumnsListBox);
    this.Controls.Add(this.GroupingListBox);
    this.Controls.Add(this.ExpressionTextBox);
    this.Controls.Add(this.AddButton);
    this.Controls.Add(this.MoveLeftButton);
    this.Controls.Add(this.MoveRightButton);
    this.Controls.Add(this.ColumnsLabel);
    this.Controls.Add(this.GroupingLabel);
    this.Controls.Add(this.ExpressionLabel);
    this.Name = "GroupEditor";
    this.Size = new System.Drawing.Size(364, 160);
    // The control's own KeyDown also goes to the grouping Delete handler.
    this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LbxGroupingKeyDown);
    this.ResumeLayout(false);
  }
  #endregion

  private void InitializeStrings()
  {
    fToolTip.SetToolTip(MoveLeftButton, EditorStrings.GroupMoveLeftToolTip());
    fToolTip.SetToolTip(AddButton, EditorStrings.GroupAddToolTip());
    fToolTip.SetToolTip(MoveRightButton, EditorStrings.GroupMoveRightToolTip());
    fToolTip.SetToolTip(MoveDownButton, EditorStrings.GroupMoveDownToolTip());
    fToolTip.SetToolTip(MoveUpButton, EditorStrings.GroupMoveUpToolTip());
    ColumnsLabel.Text = EditorStrings.GroupColumnsText();
    GroupingLabel.Text = EditorStrings.GroupGroupingText();
    ExpressionLabel.Text = EditorStrings.GroupExpressionText();
  }

  #region EventHandlers
  /// <summary>
  /// Moves the selected available row into the chosen list: a select-list item is linked both ways
  /// with the new item, while a raw column row becomes the new item's expression.
  /// </summary>
  private void BtMoveRightClick(object sender, EventArgs e)
  {
    OrderByItem xListItem = new OrderByItem();
    int xIndex = ColumnsListBox.SelectedIndex;
    SelectListItem xSelectListItem = ColumnsListBox.Items[xIndex] as SelectListItem;
    if (xSelectListItem != null)
    {
      xListItem.SelectListItem = xSelectListItem;
      // Non-simple expressions are referred to by alias or position, as produced by
      // GetSelectListIndex.
      if (!xSelectListItem.Expression.IsSimple)
      {
        xListItem.Expression.Text = GetSelectListIndex(xSelectListItem);
      }
      // Setting the back-link is what makes UpdateLbxColumns leave this item out later.
      if (mGrType == MatchSide.Left)
        xSelectListItem.GroupByItem = xListItem;
      else
        xSelectListItem.OrderByItem = xListItem;
    }
    else
    {
      xListItem.Expression = (Expression)ColumnsListBox.Items[xIndex];
    }
    // If removing the first row leaves the separator on top, no select-list items remain above it,
    // so the separator is removed too.
    ColumnsListBox.Items.RemoveAt(xIndex);
    if (xIndex == 0 && ColumnsListBox.Items.Count > 0 && ColumnsListBox.Items[xIndex].ToString() == "")
    {
      ColumnsListBox.Items.RemoveAt(xIndex);
    }
    // Selection stays on the same index, or falls back to the new last row.
    if (xIndex < ColumnsListBox.Items.Count)
    {
      ColumnsListBox.SelectedIndex = xIndex;
    }
    else
    {
      if (ColumnsListBox.Items.Count > 0)
      {
        ColumnsListBox.SelectedIndex = ColumnsListBox.Items.Count - 1;
      }
    }
    // When the first grouping item is added, any bare "*" select item is given the Count function.
    if (mGrType == MatchSide.Left && mOrderByList.Count == 0)
    {
      foreach (SelectListItem xItem in GetQuery().SelectList)
      {
        if (xItem.Expression.Text == "*" && MiscUtils.IsEmpty(xItem.Expression.Function))
        {
          xItem.Expression.Function = "Count";
        }
      }
    }
    // An existing item for the same column is replaced in the collection and in the list box, so
    // both keep the same order.
    OrderByItem xOrderByItem = mOrderByList.Find(xListItem.Expression.FromListItem,
      xListItem.Expression.Column);
    if (xOrderByItem != null)
    {
      GroupingListBox.Items.Remove(xOrderByItem);
      mOrderByList.Remove(xOrderByItem);
      GroupingListBox.Items.Add(xListItem);
    }
    else
    {
      GroupingListBox.Items.Add(xListItem);
    }
    mOrderByList.Add(xListItem);
    OnSelectedItemsChanged();
  }

  /// <summary>
  /// Returns the selected chosen item to the available list, calling SetNewAssociatedItem with mode
  /// code 0 or 1 before the item is removed.
  /// </summary>
  private void BtMoveLeftClick(object sender, EventArgs e)
  {
    int xIndex = GroupingListBox.SelectedIndex;
    OrderByItem xOrderByItem = mOrderByList[xIndex];
    int xType = mGrType == MatchSide.Left ? 0 : 1;
    mSelectStatement.SetNewAssociatedItem(xOrderByItem, xType);
    GroupingListBox.Items.RemoveAt(xIndex);
    // Changing the selection here fires CheckControls while mOrderByList still holds the removed
    // item; the final OnSelectedItemsChanged runs it again once both lists match.
    if (xIndex < GroupingListBox.Items.Count)
    {
      GroupingListBox.SelectedIndex = xIndex;
    }
    else
    {
      if (GroupingListBox.Items.Count > 0)
      {
        GroupingListBox.SelectedIndex = GroupingListBox.Items.Count - 1;
      }
    }
    mOrderByList.Remove(xOrderByItem);
    // Rebuilding the available list brings the removed item's column or select-list entry back.
    UpdateLbxColumns();
    OnSelectedItemsChanged();
  }

  /// <summary>
  /// Example at index 2: a copy is inserted at 1, so the item sits at 1 and 3, then index 3 is
  /// removed; the same two steps run on both lists and selection moves to 1.
  /// </summary>
  private void BtMoveUpClick(object sender, EventArgs e)
  {
    int xIndex = GroupingListBox.SelectedIndex;
    GroupingListBox.Items.Insert(xIndex - 1, mOrderByList[xIndex]);
    GroupingListBox.Items.RemoveAt(xIndex + 1);
    mOrderByList.Insert(xIndex - 1, mOrderByList[xIndex]);
    mOrderByList.RemoveAt(xIndex + 1);
    GroupingListBox.SelectedIndex = xIndex - 1;
    OnSelectedItemsChanged();
  }

  /// <summary>
  /// Example at index 1 of [a,b,c,d]: inserting at 3 gives [a,b,c,b,d], removing index 1 gives
  /// [a,c,b,d], and selection moves to 2.
  /// </summary>
  private void BtMoveDownClick(object sender, EventArgs e)
  {
    int xIndex = GroupingListBox.SelectedIndex;
    GroupingListBox.Items.Insert(xIndex + 2, mOrderByList[xIndex]);
    GroupingListBox.Items.RemoveAt(xIndex);
    mOrderByList.Insert(xIndex + 2, mOrderByList[xIndex]);
    mOrderByList.RemoveAt(xIndex);
    GroupingListBox.SelectedIndex = xIndex + 1;
    OnSelectedItemsChanged();
  }

  /// <summary>
  /// Flips the flag on the selected item; OnSelectedItemsChanged then swaps the Sort image and
  /// tooltip through CheckControls.
  /// </summary>
  private void BtSortClick(object sender, EventArgs e)
  {
    OrderByItem xOrderByItem = mOrderByList[GroupingListBox.SelectedIndex];
    xOrderByItem.Descending = !xOrderByItem.Descending;
    OnSelectedItemsChanged();
  }

  private void BtAddClick(object sender, EventArgs e)
  {
    AddExpression();
  }

  private void EdExpressionKeyDown(object sender, KeyEventArgs e)
  {
    // KeyData equal to Enter means no modifier keys are held.
    if (ExpressionTextBox.Enabled && ExpressionTextBox.Text != ""
      && e.KeyData == Keys.Enter)
    {
      AddExpression();
    }
  }

  private void LbxColumnSelectedIndexChanged(object sender, EventArgs e)
  {
    CheckControls();
  }

  private void EdExpressionTextChanged(object sender, EventArgs e)
  {
    CheckControls();
  }

  /// <summary>
  /// The Enabled check comes first so GetItemRectangle never receives index -1, and a double-click
  /// outside the selected row's bounds is ignored.
  /// </summary>
  private void LbxColumnMouseDown(object sender, MouseEventArgs e)
  {
    // Отмечаем двойной щелчок
    if (e.Button == MouseButtons.Left && e.Clicks == 2 && MoveRightButton.Enabled
      && ColumnsListBox.GetItemRectangle(ColumnsListBox.SelectedIndex).Contains(e.X, e.Y))
      MoveRightButton.PerformClick();
  }

  private void LbxGroupingMouseDown(object sender, MouseEventArgs e)
  {
    // Отмечаем двойной щелчок
    if (e.Button == MouseButtons.Left && e.Clicks == 2 && MoveLeftButton.Enabled
      && GroupingListBox.GetItemRectangle(GroupingListBox.SelectedIndex).Contains(e.X, e.Y))
      MoveLeftButton.PerformClick();
  }

  /// <summary>
  /// Delete acts like Move Left, and only while a chosen row is selected.
  /// </summary>
  private void LbxGroupingKeyDown(object sender, KeyEventArgs e)
  {
    if (e.KeyCode == Keys.Delete && MoveLeftButton.Enabled)
    {
      MoveLeftButton.PerformClick();
    }
  }
  #endregion EventHandlers
}
