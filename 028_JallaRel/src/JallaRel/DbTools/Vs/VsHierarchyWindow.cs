using System;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Wraps the hierarchy window of the solution explorer and enables
	/// us to select multiple items in its tree.
	/// </summary>
	internal class VsHierarchyWindow : System.Windows.Forms.Control, IHierarchyWindow
	{
		public VsHierarchyWindow()
		{
		}

		private IVsUIHierarchyWindow solutionExplorer;
		public IVsUIHierarchyWindow SolutionExplorer
		{
			get
			{
				if (solutionExplorer == null)
					solutionExplorer = VsHelper.GetSolutionExplorer(DbToolsPackage.Instance);
				return solutionExplorer;
			}
		}

		/// <summary>
		/// Sends flags to the solution explorer for the node; returns false when the explorer or
		/// the node's hierarchy item cannot be found.
		/// </summary>
		private bool SetNodeState(INode node, EXPANDFLAGS flags)
		{
			if (SolutionExplorer == null)
				return false;
			uint itemId;
			IVsUIHierarchy hier;
			if (!VsProjUtil.Node2HierItemId(node, out hier, out itemId, DbToolsPackage.Instance))
				return false;
			int hr = solutionExplorer.ExpandItem(hier, itemId, flags);
			int p = (int)flags;
			// Mask 0x0F covers the selection-related flag bits and 0x03 the lower two, with expand
			// (zero) matched by its value; events fire only when the call succeeded.
			if (hr >= 0 && (p & 0x0F) != 0 && SelectionChanged != null)
				SelectionChanged(this, null);
			if (hr >= 0 && ((p & 0x03) != 0 || flags == EXPANDFLAGS.EXPF_ExpandFolder) && NodeStateChanged != null)
				NodeStateChanged(this, new NodeStateChangeEventArgs(node, false, null));

			return (hr >= 0);
		}

		private __VSHIERARCHYITEMSTATE GetNodeState(INode node)
		{
			if (SolutionExplorer == null)
				return (__VSHIERARCHYITEMSTATE)0;
			uint itemId;
			IVsUIHierarchy hier;
			if (!VsProjUtil.Node2HierItemId(node, out hier, out itemId, DbToolsPackage.Instance))
				return (__VSHIERARCHYITEMSTATE)0;
			uint state;
			// uint.MaxValue as mask asks for every state bit; a failed call is not checked here.
			solutionExplorer.GetItemState(hier, itemId, uint.MaxValue, out state);
			return (__VSHIERARCHYITEMSTATE)state;
		}
		
		public bool AllowNodeChecks { get { return true; } set { /* Nothing special is required */ } }
		public bool AllowDefaultAction { get { return true; } set { /* Nothing special is required */ } }
		public bool MultiSelect { get { return true; } set { /* Nothing special is required */ } }
		
		public bool RecursiveCheck { get { return true; } set { /* Nothing special is required */ } }

		/// <summary>
		/// Gathers the explorer selection as nodes, without duplicates; empty when nothing maps to
		/// a node.
		/// </summary>
		public System.Collections.Generic.IList<INode> SelectedNodes
		{
			get
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				// Determine if the hierarchy window is in multiple selection mode
				// or whether we have only one item selected.
				if (SolutionExplorer != null)
				{
					uint itemid;
					IVsMultiItemSelect ms;
					int rootRetrieved;
					uint selCount;


					// Get the current selection container.
					IntPtr pHierRoot;
					solutionExplorer.GetCurrentSelection(out pHierRoot, out itemid, out ms);

					// If we have selection container we are dealing with a
					// multiple selection.
					if (ms != null)
					{
						ms.GetSelectionInfo(out selCount, out rootRetrieved);

						VSITEMSELECTION[] vsis = new VSITEMSELECTION[selCount];
						ms.GetSelectedItems(0, selCount, vsis);

						for (uint i = 0; i < selCount; i++)
						{
							INode node = VsProjUtil.HierItemId2Node(vsis[i].pHier, vsis[i].itemid);
							if (node != null && !list.Contains(node))
								list.Add(node);
						}
						vsis = null;
						ms = null;
					}
					else if (pHierRoot != IntPtr.Zero)
					{
						IVsHierarchy hierSel;
						hierSel = (IVsHierarchy)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(pHierRoot);
						// GetCurrentSelection hands back an AddRef'd pointer, so it is released
						// once the managed wrapper is obtained.
						System.Runtime.InteropServices.Marshal.Release(pHierRoot);
						if (hierSel != null)
						{
							INode node = VsProjUtil.HierItemId2Node(hierSel, itemid);
							if (node != null)
								list.Add(node);
							hierSel = null;
						}
					}
				}
				INode[] res = new INode[list.Count];
				for (int i = 0; i < list.Count; i++)
					res[i] = (INode)list[i];
				list.Clear();
				list = null;
				return res;
			}
		}
		
		public INode GetTopLevelNode(INode node)
		{
			// Nothing special is required
			return null;
		}

		public void AddHierarchy(IHierarchy hierarchy)
		{
			// We do not support replacing of the default hierarchy window.
			throw new InvalidOperationException("Method 'AddHierarchy' is not supported!");
		}

		public void RemoveHierarchy(IHierarchy hierarchy)
		{
			// We do not support replacing of the default hierarchy window.
			throw new InvalidOperationException("Method 'RemoveHierarchy' is not supported!");
		}

		public void SetNodeChecked(INode node, bool isChecked)
		{
			throw new InvalidOperationException("Method 'SetNodeChecked' is not supported!");
		}

		public bool IsNodeChecked(INode node)
		{
			throw new InvalidOperationException("Method 'IsNodeChecked' is not supported!");
		}

		public void SelectNode(INode node, bool clearCurrent)
		{
			if (clearCurrent)
				SetNodeState(node, EXPANDFLAGS.EXPF_SelectItem);
			else
				SetNodeState(node, EXPANDFLAGS.EXPF_AddSelectItem);
		}

		public void DeselectNode(INode node)
		{
			SetNodeState(node, EXPANDFLAGS.EXPF_UnSelectItem);
		}

		public bool IsNodeSelected(INode node)
		{
			return ((int)GetNodeState(node) & (int)__VSHIERARCHYITEMSTATE.HIS_Selected) != 0;
		}

		public void ExpandNode(INode node)
		{
			SetNodeState(node, EXPANDFLAGS.EXPF_ExpandFolder);
		}

		public void CollapseNode(INode node)
		{
			SetNodeState(node, EXPANDFLAGS.EXPF_CollapseFolder);
		}

		public bool IsNodeExpanded(INode node)
		{
			return ((int)GetNodeState(node) & (int)__VSHIERARCHYITEMSTATE.HIS_Expanded) != 0;
		}

		public void EditNodeText(INode node)
		{
			SetNodeState(node, EXPANDFLAGS.EXPF_EditItemLabel);
		}

		/// <summary>
		/// Deletes by selecting the node and running the standard Delete command, so the shell's
		/// usual prompts and handling apply.
		/// </summary>
		public void DeleteNode(INode node)
		{
			if (SolutionExplorer == null)
				return;
			if (SetNodeState(node, EXPANDFLAGS.EXPF_SelectItem))
			{
				Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget tg;
				tg = solutionExplorer as Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget;
				if (tg != null)
				{
					Guid cmdGroup = VsMenus.guidStandardCommandSet97;
					tg.Exec(ref cmdGroup, (uint)Microsoft.VisualStudio.VSConstants.VSStd97CmdID.Delete, 0, IntPtr.Zero, IntPtr.Zero);
				}
			}
		}

		/// <summary>
		/// Retrieves the caption path to the node.
		/// </summary>
		/// <param name="node">The node for which to retrieve the path.</param>
		/// <returns>The caption path to the node.</returns>
		public string GetNodePath(INode node)
		{
			string path = string.Empty;
			while(node != null)
			{
				if(path != string.Empty)
					path = path.Insert(0, "\u0001");
				path = path.Insert(0, node.EditText);
				node = node.ParentNode;
			}
			return path;
		}

		public event NodeStateChangeEventHandler NodeStateChanged;
		public event EventHandler SelectionChanged;
		// Visual Studio makes the drag data of the solution explorer's items itself.
		event DataObjectCreatedEventHandler IHierarchyWindow.DataObjectCreated { add { } remove { } }
	}
}
