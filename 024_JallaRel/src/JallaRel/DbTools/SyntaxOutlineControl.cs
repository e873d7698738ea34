/*
 * Keeps a TreeView outline in step with the syntax tree built by the editor's parser. Each reparse
 * either rebuilds at once, when UpdateTree has set resetNodes, or arms a two-second threading
 * timer whose callback marshals BuildNodes(false) onto the UI thread through the global marshal
 * control; editor text changes cancel a pending rebuild. A rebuild is a mark-and-sweep merge:
 * existing tree nodes that match a syntax node by CompareNodes are marked Seen and kept, unmatched
 * syntax nodes get new tree nodes inserted in order, and RemoveNotUsed drops unmarked nodes.
 * Selecting a node while the tree has focus moves the editor caret and selection to that node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using ISyntaxNode = VelneNo.Syntax.ISyntaxNode;
using ISyntaxNodes = VelneNo.Syntax.ISyntaxNodes;
using SyntaxTree = VelneNo.Syntax.SyntaxTree;
using ISyntaxParser = VelneNo.Syntax.ISyntaxParser;

namespace JallaRel.DbTools
{
  public class SyntaxOutlineControl: TreeView
  {
		/// <summary>
		/// Tag payload of every tree node; Seen is the sweep mark, and because this is a struct,
		/// every change must be written back to Tag.
		/// </summary>
		private struct OutlineNodeInfo
		{
			public ISyntaxNode Node;
			public bool Seen;
			public OutlineNodeInfo(ISyntaxNode node)
			{
				Node = node;
				// New nodes start marked, so the sweep that follows their insertion keeps them.
				Seen = true;
			}

		}

    ITextEditor mEditor;
		/// <summary>
		/// Set by UpdateTree so that the next reparse rebuilds immediately instead of waiting for
		/// the timer.
		/// </summary>
		bool resetNodes;
		/// <summary>
		/// True while a delayed rebuild is pending; the UI thread writes it and the timer callback
		/// reads it.
		/// </summary>
		bool scheduleRebuildNodes;
		System.Threading.Timer delayRebuildTimer;
    bool fullRebuild = true;

    public SyntaxOutlineControl(ITextEditor editor): base()
    {
      BorderStyle = BorderStyle.None;
			HideSelection = false;
      ImageList = ServiceManager.ImageRepository.Images;
      SetStyle(ControlStyles.DoubleBuffer, true);

			// Created disarmed (-1 is Timeout.Infinite for both due time and period);
			// OnTextReparsed arms it.
			delayRebuildTimer = new System.Threading.Timer( new TimerCallback(OnDelayTimer), null, -1, -1);

      mEditor = editor;
      // Without a parser no events are hooked, so the outline is never rebuilt by reparses.
      if (editor != null && editor.Parser != null)
      {
        editor.Parser.TextReparsed += new System.EventHandler(this.OnTextReparsed);
        editor.TextChanged += new System.EventHandler(this.OnEditorTextChanged);
      }
    }

    public new void RecreateHandle()
    {
      base.RecreateHandle();
    }

    public void SynchronizeDocumentOutline(Point position)
    {
      if (mEditor != null)
      {
        // The parser's node at the caret is mapped to its nearest shown tree node.
        ISyntaxNode astCaretNode = mEditor.Parser.FindNode(position, false) as ISyntaxNode;
        TreeNode curNode = null;
        if(astCaretNode != null)
          curNode = FindAstNode(astCaretNode);
        if (curNode != null)
          SelectedNode = curNode;
      }
    }

    public void UpdateTree()
    {
      if(fullRebuild)
      {
				// Cancels any pending delayed rebuild, since the rebuild happens here.
				delayRebuildTimer.Change(-1,-1);
        BuildNodes(true);
      }
			resetNodes = true;
    }

    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
      // Requiring focus keeps selections made by SynchronizeDocumentOutline or by a rebuild from
      // moving the caret.
      if(Focused && e.Node.Tag != null)
      {
        ISyntaxNode node = ((OutlineNodeInfo)e.Node.Tag).Node;
        mEditor.CaretPosition = node.Range.StartPoint;
        int identLength = mEditor.GetCurrentWord().Length;

        // Selects from the node start over the word found there; a node at (4,10) whose word is
        // "Orders" gives a 6-wide, 0-high rectangle.
        mEditor.Selection = new Rectangle(node.Range.StartPoint, new Size(identLength, 0));
      }

      base.OnAfterSelect(e);
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      OnClickDocOutlineNode();
    }
    
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if(e.KeyCode == Keys.Return)
        OnClickDocOutlineNode();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      TreeNode node = GetNodeAt(e.X, e.Y);
      if(node != null)
        SelectedNode = node;
    }

    /// <summary>
    /// Climbs to the root and then matches children by reference on the way down; when a node has
    /// no tree node, for example because FilterNode hid it, its nearest shown ancestor is returned,
    /// and a parentless node maps to Nodes[0].
    /// </summary>
    private System.Windows.Forms.TreeNode FindAstNode(ISyntaxNode curNode)
    {
      if (curNode.Parent != null)
      {
        TreeNode parentTreeNode = FindAstNode(curNode.Parent);
        if (parentTreeNode != null)
        {
          foreach (TreeNode childTreeNode in parentTreeNode.Nodes)
          {
            if (((OutlineNodeInfo)childTreeNode.Tag).Node == curNode)
              return childTreeNode;
          }
          return parentTreeNode;
        }
      }
      return Nodes[0];
    }

    private void BuildNodes(bool rebuild)
		{
      // When the control can take focus the build always goes ahead; otherwise only an explicit
      // rebuild request proceeds.
      bool fullBuild = CanFocus ? true : rebuild;
      if (!fullBuild)
        return;

			if(mEditor == null || mEditor.Parser==null)
				return;
			BeginUpdate();
			try
			{
        SyntaxTree tree = ((ISyntaxParser)mEditor.Parser).SyntaxTree as SyntaxTree;
        ISyntaxNode parentNode = tree.Root;
				// An empty syntax root clears everything, and a blank root node is then re-added.
				if (parentNode.ChildCount == 0)
					Nodes.Clear();
				if(Nodes.Count == 0)
					Nodes.Add(new TreeNode());
				TreeNode node = Nodes[0];
        node.Tag = new OutlineNodeInfo(parentNode);

        // A moniker that SplitMoniker can split shows its second part; otherwise the file name of
        // the moniker is shown.
        string[] quoteMnk = DocumentHelper.SplitMoniker(mEditor.Parser.DocumentMoniker, mEditor.Parser.IdentifierQuote);
        if (quoteMnk != null)
        {
          node.Text = quoteMnk[1];
          node.ImageIndex = node.SelectedImageIndex = ServiceManager.ImageRepository.GetImageIndex(1701);
        }
        else
        {
          try
          {
            node.Text = System.IO.Path.GetFileName(mEditor.Parser.DocumentMoniker);
          }
          catch (Exception ex)
          {
            Tracer.WriteException(ex);
          }
          node.ImageIndex = node.SelectedImageIndex = ServiceManager.ImageRepository.GetImageIndex(1700);
        }

        // At exactly 25000 syntax nodes the build is skipped outright; above that the user is
        // asked and the build proceeds only on a true answer.
        bool skipRebuild = tree.Count >= 25000 &&
          (tree.Count <= 25000 || !ServiceManager.Messages.AskQuestion(null, ResourceStrings2.lg()));
        if (!fullBuild || skipRebuild)
          return;

        if (parentNode.ChildCount > 0)
        {
          int startIndex = 0;
          // A large change is applied collapsed; with VisibleCount 30, 5 tree children against 50
          // syntax children differ by 45 > 30, so the root collapses and is expanded again below.
          if (node.IsExpanded && Math.Abs(node.Nodes.Count - tree.Root.ChildCount) > Math.Max(VisibleCount, 10))
            node.Collapse();
          BuildNodes(parentNode, null, ref startIndex, true);
          if (node.Nodes != null)
            RemoveNotUsed(node);
          node.Expand();
        }
			}
			finally
			{
        EndUpdate();
        // The finally clause runs only for returns inside the try, so the early returns above
        // leave fullRebuild set.
        fullRebuild = false;
      }
		}
    
    /// <summary>
    /// Walks backwards so removals do not shift indexes still to be visited; each surviving node
    /// has its mark cleared, so the next pass must find it again.
    /// </summary>
    private void RemoveNotUsed(TreeNode parentNode)
    {
      for (int i = parentNode.Nodes.Count - 1; i >= 0; i--)
      {
        OutlineNodeInfo astObj = (OutlineNodeInfo)parentNode.Nodes[i].Tag;
        if (!astObj.Seen)
          parentNode.Nodes[i].Remove();
        else
        {
          astObj.Seen = false;
          parentNode.Nodes[i].Tag = astObj;
        }
      }
    }

    /// <summary>
    /// Scans existing children from startInd onward, so matches keep their order; a matched child
    /// is refreshed, merged recursively and swept, and startInd moves past it, while an unmatched
    /// syntax node is inserted at startInd.
    /// </summary>
    private void BuildNodes(ISyntaxNode sNode, TreeNode parentTn, ref int startInd, bool recurse)
    {
      ISyntaxNodes sNodes = sNode.ChildList;
      if (sNodes == null)
      {
        // A leaf loses its tree children, except for the root node.
        if (parentTn != Nodes[0])
          parentTn.Nodes.Clear();
        return;
      }
      if (parentTn == null)
        parentTn = Nodes[0];
      TreeNode curNode = SelectedNode;

      // Remembers the index of the selection among parentTn's children so it can be restored if
      // the selection moves during the merge.
      int curIndex = -1;
      if (curNode != null)
        if (curNode.Parent == parentTn)
          curIndex = curNode.Index;

      for (int i = 0; i < sNodes.Count; i++)
      {
        ISyntaxNode nsNode = sNodes[i];
        if (!FilterNode(nsNode))
          continue;
        bool found = false;
        for (int k = startInd; k < parentTn.Nodes.Count; k++)
        {
          TreeNode nTn = parentTn.Nodes[k];
          OutlineNodeInfo astObj = (OutlineNodeInfo)nTn.Tag;
          // Every scanned node is marked, so nodes skipped over stay unmarked and are removed by
          // the caller's sweep.
          astObj.Seen = CompareNodes(nTn, nsNode);
          nTn.Tag = astObj;
          if (astObj.Seen)
          {
            astObj.Node = nsNode;
            nTn.Tag = astObj;
            int ind = 0;
            BuildNodes(nsNode, nTn, ref ind, true);

            if (nTn.Nodes != null)
              RemoveNotUsed(nTn);
            found = true;
            startInd = k + 1;
            break;
          }
        }
        if (!found)
          BuildNodes(nsNode, parentTn, ref startInd);
      }
      // Restores the selection at the same index, or at the last child when fewer remain; a
      // remembered index of 3 with 2 children selects index 1.
      if (curIndex >= 0 && curNode != SelectedNode)
      {
        int nodeCnt = parentTn.Nodes.Count;
        if (curIndex < nodeCnt)
          SelectedNode = parentTn.Nodes[curIndex];
        else if (nodeCnt > 0)
          SelectedNode = parentTn.Nodes[nodeCnt - 1];
      }
    }

    private bool FilterNode(ISyntaxNode sNode)
    {
      return SqlNodeOptions.CheckOption(sNode.NodeType, 262144);
    }

    /// <summary>
    /// Nodes match on name, node type, the parents' name and type (or both parents being null) and
    /// start position.
    /// </summary>
    private bool CompareNodes(TreeNode nTn, ISyntaxNode sNode)
    {
      ISyntaxNode curNode = ((OutlineNodeInfo)nTn.Tag).Node;
      bool parentsNameTypeEqual = true;
      if (curNode.Parent != null && sNode.Parent != null)
        parentsNameTypeEqual = curNode.Parent.Name == sNode.Parent.Name &&
          curNode.Parent.NodeType == sNode.Parent.NodeType;
      else
        parentsNameTypeEqual = curNode.Parent == sNode.Parent;
      return curNode.Name == sNode.Name &&
        curNode.NodeType == sNode.NodeType &&
        parentsNameTypeEqual &&
        sNode.Range.StartPoint == curNode.Range.StartPoint &&
        sNode.Range.EndPoint == sNode.Range.EndPoint;
    }

    private string GetNodeText(ISyntaxNode sNode)
    {
      return sNode.Name;
    }
    private int GetImageIndex(ISyntaxNode sNode)
    {
      return SqlSyntaxParser.GetNodeImageIndex(sNode as SqlSyntaxNode);
    }

    /// <summary>
    /// Inserts a shown node and its whole subtree at startInd; a filtered node is skipped without
    /// advancing startInd.
    /// </summary>
    private void BuildNodes(ISyntaxNode sNode, TreeNode parentTn, ref int startInd)
    {
      if (parentTn == null)
        parentTn = Nodes[0];
      if (!FilterNode(sNode))
        return;

      TreeNode newTn = new TreeNode(GetNodeText(sNode));
      newTn.ImageIndex = newTn.SelectedImageIndex = GetImageIndex(sNode);
      newTn.Tag = new OutlineNodeInfo(sNode);
      parentTn.Nodes.Insert(startInd, newTn);
      int cind = 0, i = 0;
      while (i < sNode.ChildCount)
      {
        BuildNodes(sNode.ChildList[i], newTn, ref cind);
        i++;
        cind++;
      }
      // Moves the caller's insertion point past the new node so the next sibling lands after it.
      startInd = startInd + 1;
    }

	  private void OnClickDocOutlineNode()
	  {
      // Acts on the node under the mouse, not on the selected node.
      TreeNode treeViewNode = GetNodeAt(PointToClient(Control.MousePosition));
      if (treeViewNode == null)
        return;
      if(mEditor != null)
        mEditor.Document.Window.Activate();
	  }

		private void OnRebuildTimer(object sender, System.EventArgs e)
		{
      BuildNodes(false);
		}

		/// <summary>
		/// Runs on a thread-pool thread; it disarms the timer and queues the rebuild on the UI
		/// thread, and the flag is cleared whether or not a rebuild was queued.
		/// </summary>
		private void OnDelayTimer(object state)
		{
			if(scheduleRebuildNodes)
			{
				delayRebuildTimer.Change(-1,-1);
        ((Control)ServiceManager.Globals[ConfigRes.MarshalControl]).BeginInvoke(new EventHandler(OnRebuildTimer));
			}
      scheduleRebuildNodes = false;
		}

    private void OnTextReparsed(object sender, EventArgs e)
    {
      fullRebuild = true;
      if (resetNodes)
      {
        resetNodes = false;
        ((Control)ServiceManager.Globals[ConfigRes.MarshalControl]).BeginInvoke(new EventHandler(OnRebuildTimer));
        return;
      }
      // While a rebuild is pending, further reparses do not restart the two-second delay.
      if (!scheduleRebuildNodes)
      {
        scheduleRebuildNodes = true;
        delayRebuildTimer.Change(2000, 2000);
      }
		}

		private void OnEditorTextChanged(object sender, EventArgs e)
		{
			// Cancels a pending rebuild; the timer keeps ticking but does nothing until a later
			// reparse sets the flag and re-arms it.
			scheduleRebuildNodes = false;
		}
  }
}
