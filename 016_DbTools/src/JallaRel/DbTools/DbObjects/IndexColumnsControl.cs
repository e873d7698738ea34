/*
 * Edits an index's column list with two list boxes: the left one holds table columns not yet in
 * the index, and the right one mirrors the index's columns in order. Setting Index rebuilds both
 * lists from the index and from the DbTable that owns it. Double-click, the arrow buttons and the
 * Right/Left keys move one name at a time, change index.Columns to match, and then raise
 * ColumnsChanged. Index.CanContainColumn decides both whether adding is enabled and whether an
 * available item is drawn grayed. Every bounds change lays out the child controls again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects
{
  public class IndexColumnsControl : ScalableControl
  {
    private Container components = null;
    private bool readOnly = false;

    protected Label lbSelection;
    protected Label lbAvailable;
    public ListBox lbxSelection;
    public ListBox lbxAvailable;
    protected SimpleButton btRemove;
    protected SimpleButton btAdd;

    private DbIndex index;
    private EventHandler columnsChanged;

    public IndexColumnsControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      InitResourses();

      // The repository image is cloned first, so MakeTransparent changes only this button's copy
      // and not the shared image.
      btAdd.Image = (Image)ServiceManager.ImageRepository.GetImage(Utils.ImageConsts.RightArrow).Clone();
      ((Bitmap)btAdd.Image).MakeTransparent(Color.Fuchsia);

      btRemove.Image = (Image)ServiceManager.ImageRepository.GetImage(Utils.ImageConsts.LeftArrow).Clone();
      ((Bitmap)btRemove.Image).MakeTransparent(Color.Fuchsia);
    }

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

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbSelection = new System.Windows.Forms.Label();
      this.lbAvailable = new System.Windows.Forms.Label();
      this.lbxSelection = new System.Windows.Forms.ListBox();
      this.lbxAvailable = new System.Windows.Forms.ListBox();
      this.btRemove = new DevExpress.XtraEditors.SimpleButton();
      this.btAdd = new DevExpress.XtraEditors.SimpleButton();
      this.SuspendLayout();
      //
      // lbSelection
      //
      this.lbSelection.AutoSize = true;
      this.lbSelection.Location = new System.Drawing.Point(184, 0);
      this.lbSelection.Name = "lbSelection";
      this.lbSelection.Size = new System.Drawing.Size(85, 13);
      this.lbSelection.TabIndex = 2;
      //
      // lbAvailable
      //
      this.lbAvailable.AutoSize = true;
      this.lbAvailable.Name = "lbAvailable";
      this.lbAvailable.Size = new System.Drawing.Size(84, 13);
      this.lbAvailable.TabIndex = 0;
      //
      // lbxSelection
      //
      this.lbxSelection.IntegralHeight = false;
      this.lbxSelection.Location = new System.Drawing.Point(184, 16);
      this.lbxSelection.Name = "lbxSelection";
      this.lbxSelection.Size = new System.Drawing.Size(150, 199);
      this.lbxSelection.TabIndex = 3;
      this.lbxSelection.DoubleClick += new System.EventHandler(this.lbxColumns_DoubleClick);
      this.lbxSelection.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbxColumns_KeyDown);
      this.lbxSelection.SelectedIndexChanged += new System.EventHandler(this.lbxColumns_SelectedIndexChanged);
      //
      // lbxAvailable
      //
      this.lbxAvailable.IntegralHeight = false;
      this.lbxAvailable.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.lbxAvailable.Location = new System.Drawing.Point(0, 16);
      this.lbxAvailable.Name = "lbxAvailable";
      this.lbxAvailable.Size = new System.Drawing.Size(150, 199);
      this.lbxAvailable.TabIndex = 1;
      this.lbxAvailable.DoubleClick += new System.EventHandler(this.lbxConstraints_DoubleClick);
      this.lbxAvailable.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbxConstraints_KeyDown);
      this.lbxAvailable.SelectedIndexChanged += new System.EventHandler(this.lbxConstraints_SelectedIndexChanged);
      this.lbxAvailable.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbxTables_DrawItem);
      //
      // btRemove
      //
      this.btRemove.Enabled = false;
      this.btRemove.Location = new System.Drawing.Point(155, 128);
      this.btRemove.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.btRemove.LookAndFeel.UseDefaultLookAndFeel = false;
      this.btRemove.Name = "btRemove";
      this.btRemove.Size = new System.Drawing.Size(24, 24);
      this.btRemove.TabIndex = 5;
      this.btRemove.Click += new System.EventHandler(this.lbxColumns_DoubleClick);
      //
      // btAdd
      //
      this.btAdd.Enabled = false;
      this.btAdd.Location = new System.Drawing.Point(155, 80);
      this.btAdd.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.btAdd.LookAndFeel.UseDefaultLookAndFeel = false;
      this.btAdd.Name = "btAdd";
      this.btAdd.Size = new System.Drawing.Size(24, 24);
      this.btAdd.TabIndex = 4;
      this.btAdd.Click += new System.EventHandler(this.lbxConstraints_DoubleClick);
      //
      // IndexColumnsControl
      //
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lbxSelection,
            this.lbxAvailable,
            this.btRemove,
            this.btAdd,
            this.lbSelection,
            this.lbAvailable});
      this.Name = "IndexColumnsControl";
      this.ScaleControls = false;
      this.Size = new System.Drawing.Size(336, 216);
      this.ResumeLayout(false);
    }
    #endregion

    protected void InitResourses()
    {
      lbSelection.Text = ResourceStrings.IndexColumnsControlSelectionLabelText();
      lbAvailable.Text = ResourceStrings.IndexColumnsControlAvailableLabelText();
    }

    #region public
    public string AvailableLabel
    {
      get
      {
        return lbAvailable.Text;
      }
      set
      {
        lbAvailable.Text = value;
      }
    }

    [Browsable(false)]
    public DbIndex Index
    {
      get
      {
        return index;
      }
      set
      {
        index = value;
        // Assigning the index throws away both lists and refills them from it.
        UpdateColumns();
      }
    }

    public bool ReadOnly
    {
      get
      {
        return readOnly;
      }
      set
      {
        readOnly = value;
        // Clearing both selections raises their SelectedIndexChanged handlers; the explicit calls
        // below still cover lists that had nothing selected.
        if (value)
        {
          lbxSelection.SelectedIndex = -1;
          lbxAvailable.SelectedIndex = -1;
        }
        UpdateAddButton();
        UpdateButtonState();
      }
    }

    /// <summary>
    /// Returns the selection list box's live Items collection, so it reflects later adds and
    /// removes.
    /// </summary>
    public ICollection SelectionItems
    {
      get
      {
        return lbxSelection.Items;
      }
    }

    public string SelectionLabel
    {
      get
      {
        return lbSelection.Text;
      }
      set
      {
        lbSelection.Text = value;
      }
    }

    public event EventHandler ColumnsChanged
    {
      add
      {
        columnsChanged += value;
      }
      remove
      {
        columnsChanged -= value;
      }
    }

    /// <summary>
    /// Does nothing when there are no subscribers; the add and remove handlers call it after
    /// changing index.Columns.
    /// </summary>
    public void OnColumnsChanged()
    {
      if (columnsChanged != null)
        columnsChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Does not rebuild the list: it rechecks the add button and repaints so that grayed items
    /// follow the current CanContainColumn results.
    /// </summary>
    public void UpdateAvailableColumns()
    {
      UpdateAddButton();
      lbxAvailable.Invalidate();
    }
    #endregion

    #region private
    private void UpdateColumns()
    {
      // A null index empties both lists.
      if (index == null)
      {
        lbxSelection.Items.Clear();
        lbxAvailable.Items.Clear();
        return;
      }

      lbxSelection.Items.Clear();
      foreach (DbColumn column in index.Columns)
        lbxSelection.Items.Add(column.Name);

      // Must run after the selection list is filled, because availability is decided by which
      // names that list already holds.
      UpdateListAvailableColumns();

      // Selecting the first items fires the SelectedIndexChanged handlers, which set the enabled
      // state of both buttons.
      if (lbxSelection.Items.Count > 0)
        lbxSelection.SelectedIndex = 0;
      if (lbxAvailable.Items.Count > 0)
        lbxAvailable.SelectedIndex = 0;
    }

    private void UpdateListAvailableColumns()
    {
      lbxAvailable.Items.Clear();

      DbTable table = index.OwnerObject as DbTable;
      // Names are compared as strings, so a table column whose name is already in the selection
      // list is left out; table order is kept.
      for (int i = 0; i < table.Columns.Count; i++)
        if (lbxSelection.Items.IndexOf(table.Columns[i].Name) == -1)
          lbxAvailable.Items.Add(table.Columns[i].Name);
    }

    /// <summary>
    /// Enforces a minimum of 250 by 100, then splits the width around the buttons. For example,
    /// with width 336 and 24-pixel buttons, columnsAreaWidth is 36, each list is 150 wide, the
    /// buttons start at 156, and the selection list starts at 186.
    /// </summary>
    private void AlignControls()
    {
      if (Width < 250)
        Width = 250;
      int w = Width;

      if (Height < 100)
        Height = 100;
      int h = Height;

      int interval = 0;
      int btnSpacing = 6;

      int columnsAreaWidth = btAdd.Width + btnSpacing * 2;

      // Set listbox WIDTH
      lbxSelection.Width = (w - columnsAreaWidth) / 2 - interval;
      lbxAvailable.Width = lbxSelection.Width;

      // Set buttons LEFT
      btAdd.Left = lbxAvailable.Right + btnSpacing;
      btRemove.Left = btAdd.Left;

      // Set listbox LEFT
      lbxSelection.Left = btAdd.Right + btnSpacing;
      lbSelection.Left = lbxSelection.Left;

      // Set listbox HEIGHT
      lbxSelection.Height = h - lbxSelection.Top;
      lbxAvailable.Height = lbxSelection.Height;

      // Set buttons TOP
      btnSpacing = lbxSelection.Top + lbxSelection.Height / 2;
      btAdd.Top = btnSpacing - btAdd.Height - 6;
      btRemove.Top = btnSpacing + 6;
      // If buttons hopped out from the boundaries
      if (btRemove.Bottom > lbxSelection.Bottom)
      {
        // When the lists are too short for the 6-pixel gaps, the buttons move closer to the middle
        // using 3-pixel gaps.
        btAdd.Top = btnSpacing - btAdd.Height - 3;
        btRemove.Top = btnSpacing + 3;
      }
    }

    /// <summary>
    /// The caller must ensure an item is selected. The previous item becomes selected, or the first
    /// one after removing index 0; nothing is selected once the list is empty.
    /// </summary>
    private void RemoveSelectedItem(ListBox listBox)
    {
      int index = listBox.SelectedIndex;
      listBox.Items.RemoveAt(index);
      index--;
      if (index < 0)
        index = 0;
      if (index < listBox.Items.Count)
        listBox.SelectedIndex = index;
    }

    private void UpdateAddButton()
    {
      bool add = lbxAvailable.SelectedIndex != -1 && !ReadOnly;
      if (add)
      {
        // The list holds only names, so each name is looked up through the owner table's column
        // indexer to get the DbColumn.
        DbColumn column = ((DbTable)Index.OwnerObject).Columns[(string)lbxAvailable.Items[lbxAvailable.SelectedIndex]];
        add = Index.CanContainColumn(column);
      }

      btAdd.Enabled = add;
    }

    private void UpdateButtonState()
    {
      btRemove.Enabled = (lbxSelection.SelectedIndex != -1) && !ReadOnly;
    }

    #endregion

    #region control event handlers
    protected override void OnLoad(EventArgs e)
    {
      // The available list is owner-drawn with fixed height, so it takes the selection list's item
      // height to keep rows aligned.
      lbxAvailable.ItemHeight = lbxSelection.ItemHeight;

      base.OnLoad(e);
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      try
      {
        base.SetBoundsCore(x, y, width, height, specified);
      }
      finally
      {
        // Runs in finally, so the children are laid out again even if the base bounds change
        // throws.
        AlignControls();
      }
    }
    #endregion

    #region user event handlers
    private void lbxConstraints_DoubleClick(object sender, EventArgs e)
    {
      // This handler also serves btAdd's Click and the Right key, so checking btAdd.Enabled
      // applies the CanContainColumn rule to every way of adding.
      if (!btAdd.Enabled || lbxAvailable.SelectedIndex == -1 || ReadOnly)
        return;

      string columnName = (string)lbxAvailable.Items[lbxAvailable.SelectedIndex];

      DbTable table = index.OwnerObject as DbTable;

      if (table.Columns[columnName] != null)
      {
        // The index gets the column first, then it is appended to the selection list and removed
        // from the available list.
        index.Columns.Add(table.Columns[columnName]);

        lbxSelection.Items.Add(columnName);

        RemoveSelectedItem(lbxAvailable);

        OnColumnsChanged();
      }
    }

    private void lbxColumns_DoubleClick(object sender, EventArgs e)
    {
      if (lbxSelection.SelectedIndex == -1 || ReadOnly)
        return;

      // The current available item is saved because the rebuild below clears that list; afterwards
      // its new position is selected again.
      string currentAvailableColumn = "";
      if (lbxAvailable.SelectedIndex >= 0)
        currentAvailableColumn = (string)lbxAvailable.Items[lbxAvailable.SelectedIndex];

      string selectedColumnName = (string)lbxSelection.Items[lbxSelection.SelectedIndex];
      RemoveSelectedItem(lbxSelection);
      // The rebuild puts the removed column back in table order rather than at the end.
      UpdateListAvailableColumns();
      if (currentAvailableColumn != "")
        lbxAvailable.SelectedIndex = lbxAvailable.Items.IndexOf(currentAvailableColumn);

      // The column is removed from the index by name, through IndexOf on its Columns.
      index.Columns.RemoveAt(index.Columns.IndexOf(selectedColumnName));

      OnColumnsChanged();
    }

    private void lbxConstraints_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateAddButton();
    }

    private void lbxColumns_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateButtonState();
    }

    private void lbxColumns_KeyDown(object sender, KeyEventArgs e)
    {
      // VK_RIGHT isn't processed
      if (e.KeyCode == Keys.Left)
      {
        if (!ReadOnly)
          lbxColumns_DoubleClick(sender, null);
        // Marked handled even in read-only mode, so the key never falls through to the list's
        // default handling.
        e.Handled = true;
      }
    }

    private void lbxConstraints_KeyDown(object sender, KeyEventArgs e)
    {
      // VK_LEFT isn't processed
      if (e.KeyCode == Keys.Right)
      {
        if (!ReadOnly)
          lbxConstraints_DoubleClick(sender, null);
        e.Handled = true;
      }
    }

    private void lbxTables_DrawItem(object sender, DrawItemEventArgs e)
    {
      e.DrawBackground();
      if (e.Index != -1)
      {
        // The item name is resolved back to a DbColumn so that CanContainColumn can decide whether
        // it is drawn grayed.
        DbColumn column = ((DbTable)Index.OwnerObject).Columns[(string)lbxAvailable.Items[e.Index]];
        SolidBrush drawBrush = new SolidBrush(SystemColors.ControlText);
        bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
        if (selected)
        {
          e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
          drawBrush.Color = SystemColors.HighlightText;
        }
        else
        {
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
        }
        // Text is grayed when the list is disabled or when the index cannot contain the column,
        // even if the item is selected.
        if (!lbxAvailable.Enabled || !(Index.CanContainColumn(column)))
          drawBrush.Color = SystemColors.GrayText;
        e.Graphics.DrawString(lbxAvailable.Items[e.Index].ToString(), e.Font,
                                          drawBrush, e.Bounds, StringFormat.GenericDefault);
        e.DrawFocusRectangle();
      }
    }

    #endregion
  }
}
