/*
 * Shows an outline tree of the syntax nodes parsed in a text editor and keeps it in step with
 * reparses. After a reparse the tree is rebuilt on the UI thread, at once when UpdateTree asked
 * for it, otherwise through a two-second timer. A text change clears the pending flag, so a timer
 * tick rebuilds nothing until the next reparse. Rebuilding updates the tree in place: new syntax
 * nodes are matched in order against the old tree nodes, and old nodes left unmatched are removed.
 * Selecting a tree node moves the editor's caret and selection to its syntax node.
 */
namespace JallaRel.DbTools
{
  using System;
  using System.IO;
  using System.Drawing;
  using System.Threading;
  using VelneNo.Syntax;
  using System.Windows.Forms;
  using JallaRel.DbTools.Utils;

  public class SyntaxOutlineControl : TreeView
  {

    /// <summary>
    /// Stored boxed in TreeNode.Tag; as a struct, any change is made on a copy and must be written
    /// back to Tag.
    /// </summary>
    struct TreeNodeValue
    {
      public ISyntaxNode SyntaxNode;
      /// <summary>
      /// New nodes start matched; RemoveRedundantSubnodes deletes unmatched nodes and resets the
      /// others to false for the next pass.
      /// </summary>
      public bool Matched;

      public TreeNodeValue(ISyntaxNode node)
      {
        SyntaxNode = node;
        Matched = true;
      }
    }

    private const int MAX_SYNTAX_NODES = 25000;

    private ITextEditor referencedEditor;

    private bool NeedToRecreateTree = true;
    private bool Changed;
    private bool NeedToUpdate;

    private System.Threading.Timer timer;

    public SyntaxOutlineControl(ITextEditor editor)
    {
      BorderStyle = BorderStyle.None;
      HideSelection = false;
      ImageList = ServiceManager.ImageRepository.Images;

      SetStyle(ControlStyles.DoubleBuffer, true);

      // Created stopped. Its callback runs on a thread pool thread, so the rebuild is posted to
      // the UI thread.
      timer = new System.Threading.Timer(new TimerCallback(OnTimedEvent), null, Timeout.Infinite, Timeout.Infinite);

      referencedEditor = editor;
      if (editor != null && editor.Parser != null)
      {
        editor.Parser.TextReparsed += new EventHandler(OnAfterReparse);
        editor.TextChanged += new EventHandler(OnTextChanged);
      }
    }

    public void RecreateHandle()
    {
      base.RecreateHandle();
    }

    public void SynchronizeDocumentOutline(Point position)
    {
      TreeNode node = null;
      if (referencedEditor != null)
      {
        ISyntaxNode syntaxNode = referencedEditor.Parser.FindNode(position, false) as ISyntaxNode;
        if (syntaxNode != null)
          node = GetTreeNode(syntaxNode);
      }
      if (node != null)
        SelectedNode = node;
    }

    public void UpdateTree()
    {
      // A pending reparse is applied now, with the timer stopped so it cannot rebuild again.
      // NeedToUpdate makes the next reparse rebuild at once instead of waiting for the timer.
      if (NeedToRecreateTree)
      {
        timer.Change(Timeout.Infinite, Timeout.Infinite);
        RecreateTree(true);
      }
      NeedToUpdate = true;
    }

    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
      // Focused limits caret moves to selections made while the tree has focus, not to selections
      // set by SynchronizeDocumentOutline from the editor.
      if (Focused && e.Node.Tag != null)
      {
        ISyntaxNode syntaxNode = ((TreeNodeValue)e.Node.Tag).SyntaxNode;
        referencedEditor.CaretPosition = syntaxNode.Range.StartPoint;
        int nameLength = referencedEditor.GetCurrentWord().Length;
        referencedEditor.Selection =
          new Rectangle(syntaxNode.Range.StartPoint, new Size(nameLength, 0));
      }
      base.OnAfterSelect(e);
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      OpenSelectedNodeDefinition();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.KeyCode == Keys.Return)
        OpenSelectedNodeDefinition();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      TreeNode node = GetNodeAt(e.X, e.Y);
      if (node != null)
      {
        SelectedNode = node;
      }
    }

    private TreeNode GetTreeNode(ISyntaxNode aNode)
    {
      // The parent is resolved first, then its child tagged with this exact syntax node is sought.
      // The parent's tree node stands in when no such child exists, and the root stands in when no
      // parent resolves.
      if (aNode.Parent != null)
      {
        TreeNode treeParent = GetTreeNode(aNode.Parent);
        if (treeParent != null)
        {
          foreach (TreeNode treeNode in treeParent.Nodes)
          {
            if (((TreeNodeValue)treeNode.Tag).SyntaxNode == aNode)
              return treeNode;
          }
          return treeParent;
        }
      }
      return Nodes[0];
    }

    private void RecreateTree(bool forceRecreate)
    {
      // An outline that cannot take focus is rebuilt only when forced; the timer path passes
      // false.
      bool isVisible = (CanFocus) ? true : forceRecreate;
      if (!isVisible)
        return;

      if (referencedEditor == null || referencedEditor.Parser == null)
        return;

      BeginUpdate();
      try
      {
        SyntaxTree tree = ((VelneNo.Syntax.Parser)referencedEditor.Parser).SyntaxTree;
        ISyntaxNode root = tree.Root;
        if (root.ChildCount == 0)
          Nodes.Clear();

        if (Nodes.Count == 0)
        {
          Nodes.Add(new TreeNode());
        }

        TreeNode n = Nodes[0];
        n.Tag = new TreeNodeValue(root);
        string[] fullTableName = DocumentUtils.SplitMoniker(referencedEditor.Parser.DocumentMoniker,
                                                            referencedEditor.Parser.IdentifierQuote);
        // A moniker that splits into a table name labels the root with its second part; otherwise
        // the file name is shown, and an invalid path leaves the label as it was after tracing the
        // error.
        if (fullTableName != null)
        {
          n.Text = fullTableName[1];
          n.ImageIndex = n.SelectedImageIndex = ServiceManager.ImageRepository.GetImageIndex(1701);
        }
        else
        {
          try
          {
            n.Text = Path.GetFileName(referencedEditor.Parser.DocumentMoniker);
          }
          catch (Exception e)
          {
            Tracer.WriteException(e);
          }
          n.ImageIndex = n.SelectedImageIndex = ServiceManager.ImageRepository.GetImageIndex(1700);
        }

        if (!isVisible)
          return;

        // At exactly MAX_SYNTAX_NODES only the root is kept; above it, children are built only if
        // the user accepts the warning.
        if (tree.Count >= MAX_SYNTAX_NODES)
        {
          if (tree.Count <= MAX_SYNTAX_NODES || !ServiceManager.Messages.AskQuestion(null, SR.OutlineWarning))
            return;
        }

        if (root.ChildCount > 0)
        {
          int i = 0;
          if (n.IsExpanded)
          {
            // Example: with 20 visible rows, going from 5 to 40 children differs by 35, more than
            // max(20, 10), so the root is collapsed before the update.
            if (Math.Abs(n.Nodes.Count - tree.Root.ChildCount) >
              Math.Max(VisibleCount, 10))
              n.Collapse();
          }
          CreateTreeNodes(root, null, ref i, true);
          if (n.Nodes != null)
            RemoveRedundantSubnodes(n);
          n.Expand();
        }
      }
      finally
      {
        EndUpdate();
        // Cleared in finally, so returns inside the try, such as a declined warning, still mark
        // the reparse as handled.
        NeedToRecreateTree = false;
      }
    }

    private void RemoveRedundantSubnodes(TreeNode parentNode)
    {
      for (int i = parentNode.Nodes.Count - 1; i >= 0; i--)
      {
        TreeNodeValue val = (TreeNodeValue)parentNode.Nodes[i].Tag;
        if (!val.Matched)
          parentNode.Nodes[i].Remove();
        else
        {
          val.Matched = false;
          parentNode.Nodes[i].Tag = val;
        }
      }
    }

    /// <summary>
    /// i is where the search for the next match starts among aTreeParentNode's children. It only
    /// moves forward, so old nodes are matched in syntax order.
    /// </summary>
    private void CreateTreeNodes(ISyntaxNode parentNode, TreeNode aTreeParentNode, ref int i, bool updateOnly)
    {
      ISyntaxNodes childs = parentNode.ChildList;
      if (childs == null)
      {
        if (aTreeParentNode != Nodes[0])
          aTreeParentNode.Nodes.Clear();
        return;
      }
      if (aTreeParentNode == null)
        aTreeParentNode = Nodes[0];

      TreeNode oldNodeSelection = SelectedNode;
      int selectedIndex = -1;
      if (oldNodeSelection != null && oldNodeSelection.Parent == aTreeParentNode)
      {
        selectedIndex = oldNodeSelection.Index;
      }

      for (int j = 0; j < childs.Count; j++)
      {
        ISyntaxNode childNode = childs[j];

        if (!IsNodeSupported(childNode))
          continue;

        int count;
        bool found = false;

        // Old nodes skipped here are marked unmatched. For old children A, B, C and new children
        // A, C: A matches at 0, so i becomes 1; C passes B and matches at 2; the caller then
        // removes B.
        for (int k = i; k < aTreeParentNode.Nodes.Count; k++)
        {
          TreeNode treeNode = aTreeParentNode.Nodes[k];
          TreeNodeValue nodeValue = (TreeNodeValue)treeNode.Tag;
          nodeValue.Matched = SyntaxNodesCompare(treeNode, childNode);
          treeNode.Tag = nodeValue;
          if (nodeValue.Matched)
          {
            nodeValue.SyntaxNode = childNode;
            treeNode.Tag = nodeValue;
            count = 0;
            // A matched node's children are reconciled from index 0, and its unmatched children
            // are removed.
            CreateTreeNodes(childNode, treeNode, ref count, true);
            if (treeNode.Nodes != null)
              RemoveRedundantSubnodes(treeNode);
            found = true;
            i = k + 1;
            break;
          }
        }

        // An unmatched syntax node is inserted at i, ahead of the remaining old nodes.
        if (!found)
          AddNewTreeNode(childNode, aTreeParentNode, ref i);
      }

      // If this parent's selected child was replaced, the selection moves to the same index, or to
      // the last child if the list shrank.
      if (selectedIndex >= 0 && oldNodeSelection != SelectedNode)
      {
        int count = aTreeParentNode.Nodes.Count;
        if (selectedIndex < count)
          SelectedNode = aTreeParentNode.Nodes[selectedIndex];
        else if (count > 0)
          SelectedNode = aTreeParentNode.Nodes[count - 1];
      }
    }

    private bool IsNodeSupported(ISyntaxNode aChildNode)
    {
      return SqlNodeOptions.CheckOption(aChildNode.NodeType, 262144);
    }

    /// <summary>
    /// Nodes match on name, node type, the parents' name and type (or both having no parent), and
    /// start point.
    /// </summary>
    private bool SyntaxNodesCompare(TreeNode node, ISyntaxNode childNode)
    {
      bool parentSyntaxNodesEquals;
      ISyntaxNode treeChildNode = ((TreeNodeValue)node.Tag).SyntaxNode;
      if (treeChildNode.Parent != null && childNode.Parent != null)
        parentSyntaxNodesEquals = (treeChildNode.Parent.Name == childNode.Parent.Name && treeChildNode.Parent.NodeType == childNode.Parent.NodeType);
      else
        parentSyntaxNodesEquals = (treeChildNode.Parent == childNode.Parent);

      return treeChildNode.Name == childNode.Name && treeChildNode.NodeType == childNode.NodeType
        && parentSyntaxNodesEquals != false
        && childNode.Range.StartPoint == treeChildNode.Range.StartPoint
        && childNode.Range.EndPoint == childNode.Range.EndPoint;
    }

    private string GetNodeText(ISyntaxNode node)
    {
      return node.Name;
    }

    private int GetNodeImageIndex(ISyntaxNode node)
    {
      return SqlSyntaxParser.GetImageIndex(node as SqlSyntaxNode);
    }

    /// <summary>
    /// Adds the node and its descendants; unsupported nodes are skipped and i advances only when a
    /// node was added.
    /// </summary>
    private void AddNewTreeNode(ISyntaxNode aNode, TreeNode treeParentNode, ref int i)
    {
      if (treeParentNode == null)
        treeParentNode = Nodes[0];

      if (IsNodeSupported(aNode))
      {
        TreeNode treeNode = new TreeNode(GetNodeText(aNode));
        treeNode.ImageIndex = treeNode.SelectedImageIndex = GetNodeImageIndex(aNode);
        treeNode.Tag = new TreeNodeValue(aNode);
        treeParentNode.Nodes.Insert(i, treeNode);
        int j = 0, subIndex = 0;
        while (j < aNode.ChildCount)
        {
          AddNewTreeNode(aNode.ChildList[j], treeNode, ref subIndex);
          j++;
          subIndex++;
        }
        i = i + 1;
      }
    }

    private void OpenSelectedNodeDefinition()
    {
      TreeNode node = GetNodeAt(PointToClient(Control.MousePosition));
      if (node != null && referencedEditor != null)
      {
        referencedEditor.Document.Window.Activate();
      }
    }

    private void RecreateTree_EndUpdating(object sender, EventArgs e)
    {
      RecreateTree(false);
    }

    private void OnTimedEvent(object obj)
    {
      // A tick acts only if a reparse set Changed and no text change cleared it since.
      if (Changed)
      {
        timer.Change(Timeout.Infinite, Timeout.Infinite);
        ((Control)ServiceManager.Globals[ConfigRes.MarshalControl]).BeginInvoke(new EventHandler(RecreateTree_EndUpdating));
      }
      Changed = false;
    }

    private void OnAfterReparse(object sender, EventArgs e)
    {
      NeedToRecreateTree = true;
      // If UpdateTree is waiting, the rebuild is posted at once; otherwise the timer starts once
      // per pending change.
      if (NeedToUpdate)
      {
        NeedToUpdate = false;
        ((Control)ServiceManager.Globals[ConfigRes.MarshalControl]).BeginInvoke(new EventHandler(RecreateTree_EndUpdating));
      }
      else
      {
        if (!Changed)
        {
          Changed = true;
          timer.Change(2000, 2000);
        }
      }
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      // Typing after a reparse cancels the timed rebuild until the next reparse sets Changed
      // again.
      Changed = false;
    }
  }
}
