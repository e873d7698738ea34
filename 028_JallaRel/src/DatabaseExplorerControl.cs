/*
 * Hosts the database explorer tree and its toolbar of add-connection, refresh, cancel and show-all
 * filter buttons. Tree events drive the state: Populating and Populated switch the buttons between
 * busy and idle, LoadBuildInformation rebuilds connection data and the window caption, and the
 * build begin and end events attach and detach a node-change handler. The filter toggle rebuilds
 * the current connection while isDirty pins SelectedNode to the node captured before the rebuild.
 * It then tries to reselect the same object under the new path layout.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using BarCheckItem = DevExpress.XtraBars.BarCheckItem;

internal class DatabaseExplorerControl : FindObjectBase, IClipboardUser {
  private System.ComponentModel.IContainer components;
  private HierarchyTreeView hierarchyControl;
  private DevExpress.XtraBars.BarManager barManager;
  private DevExpress.XtraBars.Bar barTools;
  private DevExpress.XtraBars.BarButtonItem btAddConnection;
  private DevExpress.XtraBars.BarButtonItem btRefresh;
  private DevExpress.XtraBars.BarButtonItem btCancel;
  private BarCheckItem btFilter;
  private DevExpress.XtraBars.BarAndDockingController dxBars;
  private DevExpress.XtraBars.BarDockControl barTopDockControl;
  private DevExpress.XtraBars.BarDockControl barBottomDockControl;
  private DevExpress.XtraBars.BarDockControl barLeftDockControl;
  private DevExpress.XtraBars.BarDockControl barRightDockControl;
  private bool isDirty;
  private INode modifiedNode;
  private NodeEventHandler nodeChanged;

  /// <summary>
  /// Controls are created first so that texts, images and styles can be applied to them. The logger
  /// scope brackets the whole setup.
  /// </summary>
  public DatabaseExplorerControl() {
    int scope = ErrorLogger.BeginScope("ExplorerControl");
    InitializeComponent();
    InitTexts();
    SetNodeTypes(NodeTypes.Connections);

    VisualStyle style = JallaRel.DbTools.ServiceManager.Windows.Style;
    dxBars.PaintStyleName = WindowStyler.GetPaintStyleName(style);
    dxBars.LookAndFeel.UseDefaultLookAndFeel = false;
    dxBars.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

    ObjectTypeFlags.ReplaceControl(this, hierarchyControl);

    barManager.Images = ObjectImages.GetImages();

    btAddConnection.ImageIndex = ObjectImages.GetImageIndex(206);
    btRefresh.ImageIndex = ObjectImages.GetImageIndex(207);
    btCancel.ImageIndex = ObjectImages.GetImageIndex(208);
    btFilter.ImageIndex = ObjectImages.GetImageIndex(218);

    // Kept in a field so that the same handler is attached in BuildInformationBegin and detached
    // in BuildInformationEnd.
    nodeChanged = new NodeEventHandler(OnNodeChanged);
    ErrorLogger.EndScope(scope);
  }

  public override string ExplorerIdentity {
    get { return "DatabaseExplorer";}
  }

  /// <summary>
  /// barManager is built without the components container, so it is disposed here separately.
  /// </summary>
  protected override void Dispose( bool disposing ) {
    if( disposing ) {
      if(barManager != null) {
        barManager.Dispose();
        barManager = null;
      }
      if (components != null) {
        components.Dispose();
      }
    }
    base.Dispose( disposing );
  }

  public void Reload(){}

  public IHierarchyWindow Hierarchy {
    get {return hierarchyControl;}
  }

  /// <summary>
  /// While a filter rebuild runs, this returns the node captured before the rebuild instead of the
  /// tree's live selection. Otherwise it returns the first selected node, or null.
  /// </summary>
  INode SelectedNode {
    get {
      return isDirty ? modifiedNode :
      (hierarchyControl.SelectedNodes.Length > 0 ? hierarchyControl.SelectedNodes[0] : null);
    }
  }

#region IClipboardUser Members

  bool IClipboardUser.CanCopy {
    get { return (SelectedNode != null); }
  }

  bool IClipboardUser.CanCut {
    get { return false; }
  }

  bool IClipboardUser.CanPaste {
    get { return false; }
  }

  /// <summary>
  /// The else belongs to the HasDataObject test. A node with a data object copies that object, or
  /// an empty string if none is created; other nodes copy their text; no selection copies an empty
  /// string. Clipboard failures are logged, not thrown.
  /// </summary>
  public void Copy() {
    INode node = SelectedNode;
    object data = "";

    if (node != null)
      if (((IHierarchyDropSource) node).HasDataObject) {
        IDataObject dataObject = ((IHierarchyDropSource) node).CreateDataObject();
        if(dataObject != null)
          data = dataObject;
      }
      else
        data = node.Text;
    
    try {
      Clipboard.SetDataObject(data, true);
    }
    catch(System.Exception e){
      ErrorLogger.LogException(e);
    }
  }

  public void Cut() {
  }
  
  public void Paste() {
  }
#endregion

  private void OpenConnectionsChanged() {
    ConnectionManager manager = (ConnectionManager) JallaRel.DbTools.ServiceManager.Connections;
    if (manager.CurrentConnection != null)
      Window.FullCaption = ((IWindow) Window).Caption + " - " + manager.CurrentConnection.Name;
    else
      Window.FullCaption = ((IWindow) Window).Caption;
  }
  
  /// <summary>
  /// A selected connection counts only if it is valid; any other selected node counts. Add
  /// Connection is set before UpdateFilterButton runs because that method reads its Enabled state.
  /// </summary>
  private void SetEnabling(bool idle) {
    bool connectionSelected = SelectedNode is IDataConnection ? ((IDataConnection) SelectedNode).IsValid : (SelectedNode != null);
    btRefresh.Enabled = idle && connectionSelected;
    btCancel.Enabled = !idle && connectionSelected;
    btAddConnection.Enabled = idle;
    UpdateFilterButton();
  }
  
  private void OnSelectedNodesChanged() {
    // Writes nodes to Selected object
    if (SelectedNode == null)
      ((IWindow) Window).SelectedObject = null;
    else {
      ((IWindow) Window).SelectedObject = SelectedNode.GetBrowseObject();
    }
  }

  /// <summary>
  /// While isDirty, the button is disabled and Checked is left as it is. Otherwise the button is
  /// enabled only when Add Connection is enabled and the selection's top-level node is a
  /// connection, and Checked mirrors that connection's ShowAllObjects.
  /// </summary>
  private void UpdateFilterButton() {
    bool enabled = !isDirty; 
    if(enabled) {
      IDataConnection selectedRoot = hierarchyControl.GetTopLevelNode(SelectedNode) as IDataConnection;
      enabled = !isDirty && btAddConnection.Enabled && selectedRoot != null;
      btFilter.Checked = (selectedRoot != null && selectedRoot.ShowAllObjects);
    }
    btFilter.Enabled = enabled;
  }

  private void InitializeComponent() {
    this.components = new System.ComponentModel.Container();
    this.hierarchyControl = new HierarchyTreeView();
    this.barManager = new DevExpress.XtraBars.BarManager();
    this.barTools = new DevExpress.XtraBars.Bar();
    this.btAddConnection = new DevExpress.XtraBars.BarButtonItem();
    this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
    this.btCancel = new DevExpress.XtraBars.BarButtonItem();
    this.btFilter = new DevExpress.XtraBars.BarCheckItem();
    this.dxBars = new DevExpress.XtraBars.BarAndDockingController(this.components);
    this.barTopDockControl = new DevExpress.XtraBars.BarDockControl();
    this.barBottomDockControl = new DevExpress.XtraBars.BarDockControl();
    this.barLeftDockControl = new DevExpress.XtraBars.BarDockControl();
    this.barRightDockControl = new DevExpress.XtraBars.BarDockControl();
    ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.dxBars)).BeginInit();
    this.SuspendLayout();
    // 
    // hierarchyControl
    // 
    this.hierarchyControl.HideSelect = false;
    this.hierarchyControl.AllowDrop = true;
    this.hierarchyControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
      | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
    ((TreeControlBase)this.hierarchyControl).NodeFilter = TreeNodeFilter.None;
    ((TreeControlBase)this.hierarchyControl).NodeSorter = TreeNodeSorter.Auto;
    this.hierarchyControl.MultipleSelect = true;
    this.hierarchyControl.Location = new System.Drawing.Point(1, 26);
    this.hierarchyControl.Name = "hierarchyControl";
    this.hierarchyControl.Size = new System.Drawing.Size(148, 123);
    this.hierarchyControl.TabIndex = 0;
    this.hierarchyControl.LoadBuildInformation += new System.EventHandler(this.hierarchyControl_LoadBuildInformation);
    this.hierarchyControl.Populating += new System.EventHandler(this.hierarchyControl_Populating);
    this.hierarchyControl.Populated += new System.EventHandler(this.hierarchyControl_Populated);
    this.hierarchyControl.BuildInformationBegin += new System.EventHandler(this.hierarchyControl_BuildInformationBegin);
    this.hierarchyControl.BuildInformationEnd += new System.EventHandler(this.hierarchyControl_BuildInformationEnd);
    // 
    // barManager
    // 
    this.barManager.AllowCustomization = false;
    this.barManager.AllowShowToolbarsPopup = false;
    this.barManager.AllowQuickCustomization = false;
    this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                                                                  this.barTools});
    this.barManager.Controller = this.dxBars;
    this.barManager.DockControls.Add(this.barTopDockControl);
    this.barManager.DockControls.Add(this.barBottomDockControl);
    this.barManager.DockControls.Add(this.barLeftDockControl);
    this.barManager.DockControls.Add(this.barRightDockControl);
    this.barManager.Form = this;
    this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                                                                       this.btAddConnection,
                                                                       this.btRefresh,
                                                                       this.btCancel,
                                                                       this.btFilter});
    this.barManager.MaxItemId = 4;
    this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
    // 
    // barTools
    // 
    this.barTools.BarName = "toolBar";
    this.barTools.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
    this.barTools.DockCol = 0;
    this.barTools.DockRow = 0;
    this.barTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
    this.barTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                        new DevExpress.XtraBars.LinkPersistInfo(this.btAddConnection),
                                                                                        new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh, true),
                                                                                        new DevExpress.XtraBars.LinkPersistInfo(this.btCancel),
                                                                                        new DevExpress.XtraBars.LinkPersistInfo(this.btFilter, true)});
    this.barTools.OptionsBar.AllowQuickCustomization = false;
    this.barTools.OptionsBar.DisableClose = true;
    this.barTools.OptionsBar.DisableCustomization = true;
    this.barTools.OptionsBar.DrawDragBorder = false;
    this.barTools.OptionsBar.UseWholeRow = true;
    // 
    // btAddConnection
    // 
    this.btAddConnection.Id = 1;
    this.btAddConnection.Name = "btAddConnection";

    this.btAddConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddConnection_ItemClick);
    
    // 
    // btRefresh
    // 
    this.btRefresh.Enabled = false;
    this.btRefresh.Id = 2;
    this.btRefresh.Name = "btRefresh";

    this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);

    // 
    // btCancel
    // 
    this.btCancel.Enabled = false;
    this.btCancel.Id = 3;
    this.btCancel.Name = "btCancel";

    this.btCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCancel_ItemClick);

    // 
    // btFilter
    // 
    this.btFilter.Enabled = false;
    this.btFilter.Id = 4;
    this.btFilter.Name = "btFilter";

    this.btFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btFilter_ItemClick);

    // 
    // dxBars
    // 
    this.dxBars.PaintStyleName = "Office2003";
    this.dxBars.PropertiesBar.AllowLinkLighting = false;
    this.dxBars.PropertiesBar.ScaleIcons = false;

    this.BackColor = System.Drawing.SystemColors.ControlDark;
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                 this.hierarchyControl,
                                                                 this.barLeftDockControl,
                                                                 this.barRightDockControl,
                                                                 this.barBottomDockControl,
                                                                 this.barTopDockControl});
    this.Name = "ExplorerControl";
    ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.dxBars)).EndInit();
    this.ResumeLayout(false);

  }

  private void InitTexts() {
    btFilter.Caption = ToolbarText.GetFilterCaption();
    btFilter.Hint = ToolbarText.GetFilterHint();
    btRefresh.Hint = ToolbarText.GetRefreshHint();
    btCancel.Hint = ToolbarText.GetCancelHint();
    btRefresh.Caption = ToolbarText.GetRefreshCaption();
    btCancel.Caption = ToolbarText.GetCancelCaption();
    btAddConnection.Hint = ToolbarText.GetAddConnectionHint();
    barTools.Text = ToolbarText.GetToolbarCaption();
  }

  private void btAddConnection_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
    JallaRel.DbTools.ServiceManager.Connections.PromptAndAddConnection();
  }

  private void btRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
    hierarchyControl.FastRefresh();
  }

  private void btCancel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
    hierarchyControl.CancelBuildNodes();
    btCancel.Enabled = false;
  }

  private void btFilter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
    IDataConnection conn = JallaRel.DbTools.ServiceManager.Connections.CurrentConnection;
    if (conn != null) {
      try {
        // isDirty is set before UpdateFilterButton so the button stays disabled for the whole
        // rebuild.
        modifiedNode = SelectedNode;
        isDirty = true;
        UpdateFilterButton();
        btFilter.Refresh();
        hierarchyControl.BeginBuildInformation();

        // This checks the ShowAllObjects value from before the toggle. When that value is true and
        // CanShowCurrentSchema is false, the exception goes to the error message and the setting
        // is left unchanged.
        bool newShowAllValue = conn.ShowAllObjects;
        if (newShowAllValue && !(bool) conn.ConnectionSupport.GetProperty("CanShowCurrentSchema"))
          throw new System.ApplicationException(FontColorKeys.ShowAllOwnersNotSupported());
        conn.ShowAllObjects = btFilter.Checked;
        hierarchyControl.SetUpdating(true);
        if (conn.IsOpen) {
          INode selectedNode = null;
          string selectedPath = "";
          // With grouped objects, the path of the first selected node is saved so the same object
          // can be found again after the rebuild.
          if (conn.GroupObjects && hierarchyControl.SelectedNodes.Length > 0) {
            selectedNode = hierarchyControl.SelectedNodes[0];
            if (selectedNode != null) {
              selectedPath = hierarchyControl.GetNodePath(Hierarchy.SelectedNodes[0]);
            }
          }
          ((ConnectionManager) JallaRel.DbTools.ServiceManager.Connections).RebuildNode(conn, conn.IsExpanded);
          // Path segments are separated by \x01. For A\x01B\x01C the first segment is dropped,
          // giving B\x01C. With show-all now on, the Database value is prefixed, giving
          // Database\x01B\x01C; with it off, B is also dropped, giving C. A path with no separator
          // is left whole.
          if (selectedPath != "") {
            int separator = selectedPath.IndexOf('\x01');
            selectedPath = selectedPath.Substring(separator + 1);
            if (conn.ShowAllObjects) {
              selectedPath = conn.ConnectionSupport.Database + '\x01' + selectedPath;
            }
            else {
              selectedPath = selectedPath.Remove(0, selectedPath.IndexOf('\x01') + 1);
            }

            // If the path is not found, the connection is expanded and the connection itself is
            // selected below.
            selectedNode = ((INode) conn).GetNestedHierarchy().ExpandPath(selectedPath, false);
            if (selectedNode == null)
              hierarchyControl.ExpandNode(conn);
          }

          if (selectedNode == null) selectedNode = conn;
          hierarchyControl.SelectNode(selectedNode, true);
        }
        else {
          ((ConnectionManager) JallaRel.DbTools.ServiceManager.Connections).RebuildNode(conn, false);
        }
      }
      catch(System.Exception exc) {
        ServiceManager.Messages.ShowError(this,
          exc);
      }
      finally {
        // Runs on success and on failure. Ending build information detaches the node handler, and
        // isDirty is cleared before UpdateFilterButton so the button can be enabled again.
        hierarchyControl.SetUpdating(false);
        hierarchyControl.EndBuildInformation();
        modifiedNode = null;
        isDirty = false;
        UpdateFilterButton();
        OnSelectedNodesChanged();
      }
    }
  }

  private void hierarchyControl_LoadBuildInformation(object sender, System.EventArgs e) {
   ((ConnectionManager)ServiceManager.Connections).RebuildInformation();
    OpenConnectionsChanged();
    UpdateFilterButton();
    SetEnabling(!hierarchyControl.IsPopulating);
    OnSelectedNodesChanged();
  }

  /// <summary>
  /// A change to a connection node also refreshes the filter button and the caption. Every node
  /// change republishes the selected object.
  /// </summary>
  private void OnNodeChanged (object sender, NodeEventArgs e ){
    if (e.Node is IDataConnection)
    {
      UpdateFilterButton();
      OpenConnectionsChanged();
    }
    OnSelectedNodesChanged();
  }

  private void hierarchyControl_Populating(object sender, System.EventArgs e) {
    SetEnabling(false);
  }

  private void hierarchyControl_Populated(object sender, System.EventArgs e) {
    SetEnabling(true);
  }

  private void hierarchyControl_BuildInformationBegin(object sender, System.EventArgs e){
    (sender as IHierarchy).NodeChanged += nodeChanged;
  }

  private void hierarchyControl_BuildInformationEnd(object sender, System.EventArgs e) {
    (sender as IHierarchy).NodeChanged -= nodeChanged;
  }
}
