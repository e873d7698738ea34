// Stand-in for the tree control of Crownwood.DotNetMagic.Controls (not to be had here): nodes kept in step with the
// nodes of a Windows Forms TreeView, and the node events the callers handle.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(Node node) { Node = node; }
        public Node Node { get; }
    }
    public class CancelNodeEventArgs : CancelEventArgs
    {
        public CancelNodeEventArgs(Node node) { Node = node; }
        public Node Node { get; }
    }
    public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);
    public delegate void CancelNodeEventHandler(TreeControl tc, CancelNodeEventArgs e);

    /// <summary>A node of a tree control; its text, image and children show through the TreeNode it owns.</summary>
    public class Node
    {
        internal readonly TreeNode Native;
        public Node() : this("") { }
        public Node(string text) { Native = new TreeNode(text) { Tag = this }; Nodes = new NodeCollection(this, null); }
        public NodeCollection Nodes { get; }
        public string Text { get { return Native.Text; } set { Native.Text = value; } }
        public object Tag { get; set; }
        public int ImageIndex { get { return Native.ImageIndex; } set { Native.ImageIndex = value; } }
        public int SelectedImageIndex { get { return Native.SelectedImageIndex; } set { Native.SelectedImageIndex = value; } }
        public Image Image { get; set; }
        public Color ForeColor { get { return Native.ForeColor; } set { Native.ForeColor = value; } }
        public Color BackColor { get { return Native.BackColor; } set { Native.BackColor = value; } }
        public Font NodeFont { get { return Native.NodeFont; } set { Native.NodeFont = value; } }
        public bool Checked { get { return Native.Checked; } set { Native.Checked = value; } }
        public bool Visible { get; set; } = true;
        public string Tooltip { get { return Native.ToolTipText; } set { Native.ToolTipText = value; } }
        public Node Parent { get; internal set; }
        public TreeControl TreeControl { get; internal set; }
        public int Index { get { return Native.Index; } }
        public bool Expanded { get { return Native.IsExpanded; } set { if (value) Expand(); else Collapse(); } }
        public bool IsExpanded { get { return Native.IsExpanded; } }
        public bool IsSelected { get { return TreeControl != null && TreeControl.SelectedNode == this; } }
        public Node FirstNode { get { return Nodes.Count > 0 ? Nodes[0] : null; } }
        public Node LastNode { get { return Nodes.Count > 0 ? Nodes[Nodes.Count - 1] : null; } }
        public Node NextNode { get { return (Native.NextNode?.Tag) as Node; } }
        public Node PrevNode { get { return (Native.PrevNode?.Tag) as Node; } }
        public void Expand() { Native.Expand(); }
        public void Collapse() { Native.Collapse(); }
        public void ExpandAll() { Native.ExpandAll(); }
        public void Select() { if (TreeControl != null) TreeControl.SelectedNode = this; }
        public void EnsureDisplayed() { Native.EnsureVisible(); }
        public void Remove() { (Parent != null ? Parent.Nodes : TreeControl?.Nodes)?.Remove(this); }
        internal void SetTree(TreeControl tree) { TreeControl = tree; foreach (Node n in Nodes) n.SetTree(tree); }
        public override string ToString() { return Text; }
    }

    public class NodeCollection : CollectionBase
    {
        readonly Node parent;
        readonly TreeControl tree;
        internal NodeCollection(Node parent, TreeControl tree) { this.parent = parent; this.tree = tree; }
        TreeNodeCollection Native { get { return parent != null ? parent.Native.Nodes : tree.View.Nodes; } }
        public Node this[int index] { get { return (Node)List[index]; } }
        public Node Add(Node node) { List.Add(node); return node; }
        public Node Add(string text) { return Add(new Node(text)); }
        public void AddRange(Node[] nodes) { foreach (Node n in nodes) Add(n); }
        public void Insert(int index, Node node) { List.Insert(index, node); }
        public void Remove(Node node) { List.Remove(node); }
        public bool Contains(Node node) { return List.Contains(node); }
        public int IndexOf(Node node) { return List.IndexOf(node); }
        protected override void OnInsertComplete(int index, object value)
        {
            Node n = (Node)value;
            n.Parent = parent;
            n.SetTree(parent != null ? parent.TreeControl : tree);
            Native.Insert(index, n.Native);
        }
        protected override void OnRemoveComplete(int index, object value) { Node n = (Node)value; n.Native.Remove(); n.Parent = null; n.SetTree(null); }
        protected override void OnClear() { Native.Clear(); }
    }

    /// <summary>Left and top space of a tree, applied as its padding; Reset puts a side back to 0.</summary>
    public class Indents
    {
        readonly Control owner;
        internal Indents(Control owner) { this.owner = owner; }
        public int Left { get { return owner.Padding.Left; } set { Padding p = owner.Padding; p.Left = value; owner.Padding = p; } }
        public int Top { get { return owner.Padding.Top; } set { Padding p = owner.Padding; p.Top = value; owner.Padding = p; } }
        public void ResetLeft() { Left = 0; }
        public void ResetTop() { Top = 0; }
    }

    /// <summary>A tree of Nodes shown by a TreeView; selection and expansion raise the node events.</summary>
    public class TreeControl : UserControl
    {
        internal readonly TreeView View = new TreeView { Dock = DockStyle.Fill, HideSelection = false, BorderStyle = System.Windows.Forms.BorderStyle.None };
        TreeBorderStyle borderStyle = TreeBorderStyle.Solid;
        public TreeControl()
        {
            Nodes = new NodeCollection(null, this);
            Controls.Add(View);
            View.BeforeSelect += delegate (object s, TreeViewCancelEventArgs e)
            {
                CancelNodeEventArgs c = new CancelNodeEventArgs(e.Node?.Tag as Node);
                BeforeSelect?.Invoke(this, c); BeforeNodeSelected?.Invoke(this, c);
                e.Cancel = c.Cancel;
            };
            View.AfterSelect += delegate (object s, TreeViewEventArgs e)
            {
                NodeEventArgs a = new NodeEventArgs(e.Node?.Tag as Node);
                AfterSelect?.Invoke(this, a);
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            };
            View.BeforeExpand += delegate (object s, TreeViewCancelEventArgs e) { CancelNodeEventArgs c = new CancelNodeEventArgs(e.Node.Tag as Node); BeforeExpand?.Invoke(this, c); e.Cancel = c.Cancel; };
            View.AfterExpand += delegate (object s, TreeViewEventArgs e) { AfterExpand?.Invoke(this, new NodeEventArgs(e.Node.Tag as Node)); };
            View.BeforeCollapse += delegate (object s, TreeViewCancelEventArgs e) { CancelNodeEventArgs c = new CancelNodeEventArgs(e.Node.Tag as Node); BeforeCollapse?.Invoke(this, c); e.Cancel = c.Cancel; };
            View.AfterCollapse += delegate (object s, TreeViewEventArgs e) { AfterCollapse?.Invoke(this, new NodeEventArgs(e.Node.Tag as Node)); };
            View.NodeMouseDoubleClick += delegate (object s, TreeNodeMouseClickEventArgs e) { NodeDoubleClick?.Invoke(this, new NodeEventArgs(e.Node.Tag as Node)); OnDoubleClick(EventArgs.Empty); };
            View.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
            View.MouseDown += delegate (object s, MouseEventArgs e) { OnMouseDown(e); };
            View.MouseMove += delegate (object s, MouseEventArgs e) { OnMouseMove(e); };
            View.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
            View.KeyPress += delegate (object s, KeyPressEventArgs e) { OnKeyPress(e); };
            View.ItemDrag += delegate (object s, ItemDragEventArgs e) { OnItemDrag(e); };
        }
        public NodeCollection Nodes { get; }
        public new TreeBorderStyle BorderStyle { get { return borderStyle; } set { borderStyle = value; base.BorderStyle = value == TreeBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; } }
        public SelectMode SelectMode { get; set; } = SelectMode.Single;
        public LineBoxVisibility LineVisibility { get { return View.ShowLines ? LineBoxVisibility.Everywhere : LineBoxVisibility.Nowhere; } set { View.ShowLines = value != LineBoxVisibility.Nowhere && value != LineBoxVisibility.Hidden; } }
        public LineBoxVisibility BoxVisibility { get { return View.ShowPlusMinus ? LineBoxVisibility.Everywhere : LineBoxVisibility.Nowhere; } set { View.ShowPlusMinus = value != LineBoxVisibility.Nowhere && value != LineBoxVisibility.Hidden; } }
        /// <summary>Space between the border and the nodes; shown as the control's padding.</summary>
        public Indents BorderIndent => borderIndent ?? (borderIndent = new Indents(this));
        Indents borderIndent;
        public Common.VisualStyle VisualStyle { get; set; }
        public ImageList ImageList { get { return View.ImageList; } set { View.ImageList = value; } }
        public int Indent { get { return View.Indent; } set { View.Indent = value; } }
        public bool AutoEdit { get; set; }
        public bool IgnoreEnsureDisplayedH { get; set; }
        public int ImageIndex { get { return View.ImageIndex; } set { View.ImageIndex = value; } }
        public int SelectedImageIndex { get { return View.SelectedImageIndex; } set { View.SelectedImageIndex = value; } }
        public bool CheckBoxes { get { return View.CheckBoxes; } set { View.CheckBoxes = value; } }
        public bool HotTracking { get { return View.HotTracking; } set { View.HotTracking = value; } }
        public bool LabelEdit { get { return View.LabelEdit; } set { View.LabelEdit = value; } }
        public bool Sorted { get { return View.Sorted; } set { View.Sorted = value; } }
        public bool ShowRootLines { get { return View.ShowRootLines; } set { View.ShowRootLines = value; } }
        public Node SelectedNode { get { return View.SelectedNode?.Tag as Node; } set { View.SelectedNode = value?.Native; } }
        public Node TopNode { get { return View.TopNode?.Tag as Node; } }
        public event CancelNodeEventHandler BeforeSelect;
        public event CancelNodeEventHandler BeforeNodeSelected;
        public event NodeEventHandler AfterSelect;
        public event CancelNodeEventHandler BeforeExpand;
        public event NodeEventHandler AfterExpand;
        public event CancelNodeEventHandler BeforeCollapse;
        public event NodeEventHandler AfterCollapse;
        public event NodeEventHandler NodeDoubleClick;
        public event EventHandler SelectionChanged;
        public event ItemDragEventHandler ItemDrag;
        protected virtual void OnItemDrag(ItemDragEventArgs e) { ItemDrag?.Invoke(this, e); }
        public Node GetNodeAt(int x, int y) { return View.GetNodeAt(x, y)?.Tag as Node; }
        public Node GetNodeAt(Point p) { return GetNodeAt(p.X, p.Y); }
        public void BeginUpdate() { View.BeginUpdate(); }
        public void EndUpdate() { View.EndUpdate(); }
        public void ExpandAll() { View.ExpandAll(); }
        public void CollapseAll() { View.CollapseAll(); }
        public void ClearSelection() { View.SelectedNode = null; }
    }
}
