/*
 * Adapts the Visual Studio Solution Explorer to IHierarchyWindow, so code written against that
 * interface can read and drive selection, expansion, label editing and deletion there. Each
 * operation maps an INode to a UI hierarchy and item id through VsHierarchyHelper, then calls
 * ExpandItem or GetItemState on the explorer window, which is fetched lazily and cached.
 * Successful selection and expand/collapse changes raise SelectionChanged and NodeStateChanged.
 * Adding, removing and checking nodes throw InvalidOperationException, and the flag properties
 * report true and ignore assignment.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using System.Windows.Forms;
using VsCommands = Microsoft.VisualStudio.VSConstants.VSStd97CmdID;

internal class SolutionExplorerHierarchyWindow : System.Windows.Forms.Control, IHierarchyWindow
{
  #region Properties

  private IVsUIHierarchyWindow solutionExplorer;
  /// <summary>
  /// Cached once found; while the lookup returns null it is retried on each call. Other methods
  /// call this getter before using the solutionExplorer field directly.
  /// </summary>
  public IVsUIHierarchyWindow GetSolutionExplorerWindow()
  {
    if ( solutionExplorer == null )
      solutionExplorer = VsHelper.GetSolutionExplorer( DbToolsPackage.Instance );
    return solutionExplorer;
  }

  public bool AllowNodeChecks
  {
    get
    {
      return true;
    }
    set
    {
    }
  }

  public bool AllowDefaultAction
  {
    get
    {
      return true;
    }
    set
    {
    }
  }

  public bool MultiSelect
  {
    get
    {
      return true;
    }
    set
    {
    }
  }

  public bool RecursiveCheck
  {
    get
    {
      return true;
    }
    set
    {
    }
  }

  public INode[] SelectedNodes
  {
    get
    {
      ArrayList items = new ArrayList();
      
      if ( GetSolutionExplorerWindow() != null )
      {
        uint itemId;
        IntPtr hierarchyPtr;
        IVsHierarchy hierarchy;
        IVsMultiItemSelect Mis;
        int found;
        uint numItems;
        VSITEMSELECTION[] vsItemSel;
        INode curNode;

        // When several items are selected the multi-select object is returned; otherwise the
        // hierarchy pointer and itemId describe the single item, and the pointer is zero when
        // nothing is selected.
        solutionExplorer.GetCurrentSelection( out hierarchyPtr, out itemId, out Mis );
        if ( Mis != null )
        {
          // numItems sizes the array that receives all selected items in one call.
          Mis.GetSelectionInfo( out numItems, out found );
          vsItemSel = new VSITEMSELECTION[ numItems ];
          Mis.GetSelectedItems( 0, numItems, vsItemSel );
          for ( uint i = 0; i < numItems ; ++i )
          {
            curNode = VsHierarchyHelper.ToNode( vsItemSel[ i ].pHier, vsItemSel[ i ].itemid );
            if ( curNode != null )
              if ( !items.Contains( curNode ) )
                items.Add( curNode );
          }
          vsItemSel = null;
          Mis = null;
        }
        else if ( hierarchyPtr != IntPtr.Zero )
        {
          // The wrapper takes its own reference, so the reference handed out by
          // GetCurrentSelection is released right after.
          hierarchy = ( IVsHierarchy ) Marshal.GetObjectForIUnknown( hierarchyPtr );
          Marshal.Release( hierarchyPtr );
          if ( hierarchy != null )
          {
            curNode = VsHierarchyHelper.ToNode( hierarchy, itemId );
            if ( curNode != null )
              items.Add( curNode );
            hierarchy = null;
          }
        }
      }

      // Copies into a typed array, which is empty when there is no explorer window or nothing maps
      // to a node.
      INode[] sItems = new INode[ items.Count ];
      for ( int i = 0; i < items.Count ; ++i )
        sItems[ i ] = ( INode ) items[ i ];
      items.Clear();
      items = null;
      return sItems;
    }
  }

  #endregion
  #region Methods

  #region Helpers

  /// <summary>
  /// Returns true only when ExpandItem gives a non-negative HRESULT; false if there is no explorer
  /// window or the node has no UI hierarchy.
  /// </summary>
  private bool UpdateNode( INode node, EXPANDFLAGS flags )
  {
    if ( GetSolutionExplorerWindow() == null )
      return false;

    uint itemId;
    IVsUIHierarchy hierarchy;
    if ( !VsHierarchyHelper.FindUIHierarchy( node, out hierarchy, out itemId, DbToolsPackage.Instance ) )
      return false;

    int res = solutionExplorer.ExpandItem( hierarchy, itemId, flags );
    // Mask 0x0F covers the select, add-select, unselect and cut-highlight bits; 0x03 covers collapse
    // and expand is matched by its value, so only those raise NodeStateChanged.
    if ( res >= 0 && ( ( int ) flags & 0x0F ) != 0 )
      if ( SelectionChanged != null )
        SelectionChanged( this, null );
    if ( res >= 0 && ( ( ( int ) flags & 0x03 ) != 0 || flags == EXPANDFLAGS.EXPF_ExpandFolder ) )
      if ( NodeStateChanged != null )
        NodeStateChanged( this, new NodeStateChangeEventArgs( node, false, null ) );

    return ( res >= 0 );
  }

  /// <summary>
  /// Asks for all state bits with a uint.MaxValue mask. Returns 0 when the window or the node's
  /// hierarchy is missing, so IsNodeSelected and IsNodeExpanded then report false.
  /// </summary>
  private uint GetNodeState( INode node )
  {
    if ( GetSolutionExplorerWindow() == null )
      return 0;

    uint itemId;
    IVsUIHierarchy hierarchy;
    if ( !VsHierarchyHelper.FindUIHierarchy( node, out hierarchy, out itemId, DbToolsPackage.Instance ) )
      return 0;

    uint itemState;
    solutionExplorer.GetItemState( hierarchy, itemId, uint.MaxValue, out itemState );
    return itemState;
  }

  #endregion

  public INode GetTopLevelNode( INode node )
  {
    return null;
  }

  #region Nodes manage

  public void AddHierarchy( IHierarchy hierarchy )
  {
    throw new System.InvalidOperationException( "Method 'AddHierarchy' is not supported!" );
  }

  public void RemoveHierarchy( IHierarchy hierarchy )
  {
    throw new System.InvalidOperationException( "Method 'RemoveHierarchy' is not supported!" );
  }

  public void SetNodeChecked( INode node, bool isChecked )
  {
    throw new System.InvalidOperationException( "Method 'SetNodeChecked' is not supported!" );
  }

  public bool IsNodeChecked( INode node )
  {
    throw new System.InvalidOperationException( "Method 'IsNodeChecked' is not supported!" );
  }

  /// <summary>
  /// SelectItem replaces the current selection, while AddSelectItem extends it.
  /// </summary>
  public void SelectNode( INode node, bool clearCurrent )
  {
    if ( clearCurrent )
      UpdateNode( node, EXPANDFLAGS.EXPF_SelectItem );
    else
      UpdateNode( node, EXPANDFLAGS.EXPF_AddSelectItem );
  }

  public void DeselectNode( INode node )
  {
    UpdateNode( node, EXPANDFLAGS.EXPF_UnSelectItem );
  }

  public bool IsNodeSelected( INode node )
  {
    return ( GetNodeState( node ) & ( uint ) __VSHIERARCHYITEMSTATE.HIS_Selected ) != 0;
  }

  public void ExpandNode( INode node )
  {
    UpdateNode( node, EXPANDFLAGS.EXPF_ExpandFolder );
  }

  public void CollapseNode( INode node )
  {
    UpdateNode( node, EXPANDFLAGS.EXPF_CollapseFolder );
  }

  public bool IsNodeExpanded( INode node )
  {
    return ( GetNodeState( node ) & ( uint ) __VSHIERARCHYITEMSTATE.HIS_Expanded ) != 0;
  }

  /// <summary>
  /// Clears the selection, selects the node and opens its label for editing, all in one ExpandItem
  /// call.
  /// </summary>
  public void EditNodeText( INode node )
  {
    UpdateNode( node, EXPANDFLAGS.EXPF_UnSelectItem | EXPANDFLAGS.EXPF_EditItemLabel | EXPANDFLAGS.EXPF_SelectItem );
  }

  #endregion

  /// <summary>
  /// Makes the node the only selection, then sends the standard Delete command to the explorer,
  /// which acts on that selection. If selecting fails, no command is sent.
  /// </summary>
  public void DeleteNode( INode node )
  {
    if ( GetSolutionExplorerWindow() == null )
      return;

    if ( UpdateNode( node, EXPANDFLAGS.EXPF_UnSelectItem | EXPANDFLAGS.EXPF_SelectItem ) )
    {
      IOleCommandTarget cmdTarget = solutionExplorer as IOleCommandTarget;
      if ( cmdTarget != null )
      {
        Guid vsCommandId = Microsoft.VisualStudio.Shell.VsMenus.guidStandardCommandSet97;
        cmdTarget.Exec( ref vsCommandId, ( uint ) VsCommands.Delete, 0, IntPtr.Zero, IntPtr.Zero );          
      }
    }
  }

  public string GetNodePath( INode node )
  {
    string result = string.Empty;
    while ( node != null )
    {
      if ( result != string.Empty )
        result = result.Insert( 0, '\u0001'.ToString() );
      result = result.Insert( 0, node.EditText );
      node = node.ParentNode;
    }
    return result;
  }

  #endregion

  #region Events

  /// <summary>
  /// Both events are raised only from UpdateNode; NodeStateChanged carries the node whose state
  /// changed.
  /// </summary>
  public event NodeStateChangeEventHandler NodeStateChanged;
  public event EventHandler SelectionChanged;

  #endregion
}
