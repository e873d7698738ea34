/*
 * Gives a TreeView its own label editing: the native in-place editor is always cancelled, and a
 * child TextBox is laid over the node instead. A label edit request raises BeforeNodeLabelEdit; if
 * a handler is attached and leaves CancelEdit false, the box opens with the node's text and the
 * node is remembered. Enter or a mouse wheel turn commits by raising AfterNodeLabelEdit with the
 * box text. Escape, scrolling, a key in the tree or loss of focus hides the box without raising
 * it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JallaRel.DbTools
{
  public delegate void NodeLabelEditEventHandler(object sender, NodeLabelEditEventArgs e);

  public class NodeLabelEditEventArgs : EventArgs
  {
    public NodeLabelEditEventArgs(TreeNode node)
    {
      this.fCancelEdit = false;
      this.fNode = node;
      this.fLabel = null;
    }

    public NodeLabelEditEventArgs(TreeNode node, string label)
    {
      this.fCancelEdit = false;
      this.fNode = node;
      this.fLabel = label;
    }

    private bool fCancelEdit;
    public bool CancelEdit
    {
      get { return fCancelEdit; }
      set { fCancelEdit = value; }
    }

    private string fLabel;
    public string Label
    {
      get { return fLabel; }
      set { fLabel = value; }
    }

    private readonly TreeNode fNode;
    public TreeNode Node
    {
      get { return fNode; }
    }
  }

  [ToolboxItem(false)]
  internal class TreeViewControl : TreeView
  {
    /// <summary>
    /// Win32 message ids checked in WndProc and ProcessKeyPreview.
    /// </summary>
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_HSCROLL = 0x0114;
    private const int WM_VSCROLL = 0x0115;

    private TextBox edTextLabel;
    /// <summary>
    /// Node being edited, set by EditMe and passed to AfterNodeLabelEdit on commit; it is not
    /// cleared when the box hides.
    /// </summary>
    private TreeNode fCurrentNode;

    public TreeViewControl()
    { 
      InitializeComponent();
      MouseWheel += new MouseEventHandler(WheelHandler);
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

    protected override void WndProc(ref Message m)
    {
      switch (m.Msg)
      {
        case WM_VSCROLL:
        case WM_HSCROLL:
        {
          // The box is placed from the node's bounds when editing starts and does not follow the
          // nodes, so any scroll cancels the edit before the tree scrolls.
          HandleLastEditedLabel(true);
          base.WndProc(ref m);
          break;
        }
        default:
        {
          base.WndProc (ref m);
          break;
        }
      }
    }

    protected override bool ProcessKeyPreview(ref Message m)
    {
      // Escape is caught here as well as in the box's own KeyDown, and cancels any open edit.
      if ((m.Msg == WM_KEYDOWN) && ((int)m.WParam == (int)Keys.Escape))
      {
        HandleLastEditedLabel(true);
      }
      return base.ProcessKeyPreview (ref m);
    }

    protected override void OnBeforeLabelEdit(System.Windows.Forms.NodeLabelEditEventArgs e)
    {
      // Cancelling the native edit leaves the overlay box as the only editor; the custom event is
      // raised after the base has seen the request.
      e.CancelEdit = true;
      base.OnBeforeLabelEdit (e);
      OnBeforeNodeLabelEdit(new NodeLabelEditEventArgs(e.Node, e.Label));
    }

    /// <summary>
    /// Empty and without a base call, so the native AfterLabelEdit event is not raised from here;
    /// edits are reported through AfterNodeLabelEdit.
    /// </summary>
    protected override void OnAfterLabelEdit(System.Windows.Forms.NodeLabelEditEventArgs e)
    {
    }

    private Rectangle GetNodeEditBounds(TreeNode aNode)
    {
      Rectangle result = new Rectangle(aNode.Bounds.Location, aNode.Bounds.Size);

      Graphics g = CreateGraphics();
      // The box is at least as wide as five digits and leaves room for one character past the
      // current text.
      SizeF size1 = g.MeasureString(aNode.Text + "W", Font);
      SizeF size2 = g.MeasureString("01234", Font);
      if (size2.Width > size1.Width)
        size1.Width = size2.Width;
      // If the text is shorter than the row, the height grows by the difference and, except for
      // the first root node, moves up by half of it; e.g. row 16 and text 13 give H 3, height 19
      // and Y 1 higher.
      if (size2.Height < result.Height)
      {
        int H = result.Height - (int)size2.Height;
        result.Height += H;
        if ((aNode.Parent != null) || (aNode.Index != 0))
          result.Y -= H / 2;
      }
      result.Width = (int)size1.Width + SystemInformation.BorderSize.Width * 2;
      // Clips the box so it ends at the client area's right edge.
      if (result.Right > ClientRectangle.Right)
        result.Width = result.Width - (result.Right - ClientRectangle.Right);
      return result;
    }

    private void EditMe(NodeLabelEditEventArgs e)
    {
      fCurrentNode = e.Node;
      // A null or empty label from the event falls back to the node's current text.
      if ((e.Label == null) || (e.Label == ""))
        e.Label = fCurrentNode.Text;
      edTextLabel.Text = e.Label;
      edTextLabel.Bounds = GetNodeEditBounds(fCurrentNode);
      edTextLabel.Visible = true;
      edTextLabel.Focus();
    }

    private void HideEdit()
    {
      edTextLabel.Visible = false;
    }

    public event NodeLabelEditEventHandler AfterNodeLabelEdit;

    public event NodeLabelEditEventHandler BeforeNodeLabelEdit;

    private void HandleLastEditedLabel(bool aCancel)
    {
      // Every end of an edit hides the box, whether or not an AfterNodeLabelEdit handler is
      // attached; only a commit raises that handler.
      if (edTextLabel.Visible)
      {
        if (!aCancel && (AfterNodeLabelEdit != null))
        {
          NodeLabelEditEventArgs EventArgs = new NodeLabelEditEventArgs(fCurrentNode, edTextLabel.Text);
          AfterNodeLabelEdit(this, EventArgs);
        }
        HideEdit();
      }
    }

    private void OnBeforeNodeLabelEdit(NodeLabelEditEventArgs e)
    {
      // With no BeforeNodeLabelEdit handler attached, no edit box opens.
      if (this.BeforeNodeLabelEdit != null)
      {
        BeforeNodeLabelEdit(this, e);
        if (!e.CancelEdit)
          EditMe(e);
      }
    }

    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
      edTextLabel = new TextBox();
      SuspendLayout();
      // edTextLabel
      edTextLabel.AutoSize = false;
      edTextLabel.BorderStyle = BorderStyle.FixedSingle;
      edTextLabel.Location = new Point(13, 17);
      edTextLabel.Name = "edTextLabel";
      edTextLabel.TabIndex = 0;
      edTextLabel.Text = "";
      edTextLabel.Visible = false;
      this.edTextLabel.KeyDown += new KeyEventHandler(edTextLabel_KeyDown);
      this.edTextLabel.LostFocus += new EventHandler(EdTextLabel_LostFocus);
      // TreeViewControl
      this.Controls.AddRange(new Control[] { edTextLabel });
      this.KeyDown += new KeyEventHandler(TreeViewControl_KeyDown);
      ResumeLayout(false);

    }

    //this function can handle any keypress events in the treeview.
    private void TreeViewControl_KeyDown(object sender, KeyEventArgs e)
    {
      HandleLastEditedLabel(true);
    }

    //this function terminates the editing of the label when the control key
    //"Enter" is hit. 
    private void edTextLabel_KeyDown(object sender, KeyEventArgs e)
    {
      if ((e.KeyCode == Keys.Enter) || (e.KeyCode == Keys.Escape))
      {
        // Escape passes true, so the box hides without raising AfterNodeLabelEdit.
        HandleLastEditedLabel(e.KeyCode == Keys.Escape);
      }
    }

    private void EdTextLabel_LostFocus(Object sender, EventArgs e)
    {
      HandleLastEditedLabel(true);
    }

    private void WheelHandler(Object sender, MouseEventArgs e)
    {
      // Unlike the scroll messages, a wheel turn commits, raising AfterNodeLabelEdit before the
      // box hides.
      HandleLastEditedLabel(false);
    }
  }
}
