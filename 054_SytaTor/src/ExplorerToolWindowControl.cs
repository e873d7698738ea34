/*
 * Hosts the database explorer tool window: a toolbar sits above a HierarchyControl that shows the
 * connection hierarchy from ServiceManager.Connections. Hierarchy events for selection, lock and
 * unlock, node changes, navigation and unfolding feed a few refresh helpers: UpdateCaption,
 * UpdateFilter, OnStateChanged and OnSelectionChanged. These recompute toolbar enablement, the
 * window caption and the property browse object from the current selection. The toolbar handlers
 * send commands back to the hierarchy control or the connection service. The isCopyCut and
 * copyNodes pair is shared state that freezes the selection those helpers see while the filter
 * toggle rebuilds a connection.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Devart.SytaTor;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Wizards;

/// <summary>
/// Of the clipboard operations, only copy can be enabled; CanCut and CanPaste always return false,
/// and Cut and Paste do nothing.
/// </summary>
internal class ExplorerToolWindowControl : ToolWindowControl, IClipboardUser
{
	private System.ComponentModel.IContainer components;
	private JallaRel.DbTools.Controls.HierarchyControl hierarchyControl;	
	private DevExpress.XtraBars.BarDockControl barDockControl1;
	private DevExpress.XtraBars.BarDockControl barDockControl2;
	private DevExpress.XtraBars.BarDockControl barDockControl3;
	private DevExpress.XtraBars.BarDockControl barDockControl4;
	private DevExpress.XtraBars.Bar bar1;
	private DevExpress.XtraBars.BarButtonItem btAddConnection;
	private DevExpress.XtraBars.BarButtonItem btRefresh;
	private DevExpress.XtraBars.BarButtonItem btCancel;
	private DevExpress.XtraBars.BarCheckItem btFilter;
	private DevExpress.XtraBars.BarButtonItem btBack;
	private DevExpress.XtraBars.BarButtonItem btForward;
	private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
    /// <summary>
    /// Set only while btFilter_ItemClick runs. While it is true, Source returns copyNodes instead
    /// of the live selection, and UpdateFilter keeps the filter button disabled.
    /// </summary>
    private bool isCopyCut;
    /// <summary>
    /// Snapshot of Source taken before the filter toggle rebuilds the tree; its finally block sets
    /// it back to null.
    /// </summary>
    private IList<INode> copyNodes;

	/// <summary>
	/// A single delegate instance, attached to each hierarchy's NodeChanged in OnHierarchyAdded and
	/// detached in OnHierarchyRemoved.
	/// </summary>
	private NodeEventHandler nodeChangedHandler;

	public ExplorerToolWindowControl()
	{
		int count = Tracer.Enter("ExplorerControl");

		this.InitializeComponent();
        this.InitStrings();

        this.HelpKeyword = CommonHelpKeywords.Explorer;


        // Update styles
        VisualStyle style = ServiceManager.Windows.Style;
        barAndDockingController1.PaintStyleName =
            ControlsHelper.GetDevExpressStyle(style);
        this.barAndDockingController1.LookAndFeel.UseDefaultLookAndFeel = false;
        barAndDockingController1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

        MiscUtils.SetToolWindowControlLayout(this, this.hierarchyControl);

        barManager.Images = ServiceManager.Images.ImageList;
        btAddConnection.ImageIndex = ServiceManager.Images.GetImageIndex(206);
        this.btRefresh.ImageIndex = ServiceManager.Images.GetImageIndex(207);
        this.btCancel.ImageIndex = ServiceManager.Images.GetImageIndex(208);
        btFilter.ImageIndex = ServiceManager.Images.GetImageIndex(218);
        btBack.ImageIndex = ServiceManager.Images.GetImageIndex(1200);
        this.btForward.ImageIndex = ServiceManager.Images.GetImageIndex(1201);

		// Assigned before AddHierarchy so that, if adding raises HierarchyAdded, OnHierarchyAdded
		// subscribes a non-null handler.
		this.nodeChangedHandler = new NodeEventHandler(
		    this.OnHierarchyNodeChanged);

		IDataConnectionService connections = ServiceManager.Connections;

		this.hierarchyControl.AddHierarchy(connections);
		// The nodes' context menus (the VS package does the same for its explorer).
		this.hierarchyControl.SetupUI();
		// Preselects the current connection, if there is one, so the explorer opens on it.
		if (connections.CurrentConnection != null)
		    this.hierarchyControl.SelectNode(connections.CurrentConnection, true);
	}

	public override string ShortcutContext { get { return "DatabaseExplorer"; } }

	public override IToolWindow Window
	{
		set
		{   
			base.Window = value;

            // Both helpers return early while Window is null, so caption and browse object are
            // first computed here, once a host window is attached.
            this.UpdateCaption();
            this.OnSelectionChanged(null);
		}
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
            // barManager is created without the components container, so it is disposed here
            // explicitly; nulling it makes a second Dispose call skip it.
            if (this.barManager != null)
			{
                this.barManager.Dispose();
                this.barManager = null;
			}

			if (this.components != null)
			{
				this.components.Dispose();
			}
		}
		base.Dispose(disposing);
	}
    
    #region Implementation
	#region Properties

    private void InitStrings()
    {
        this.btBack.Hint = ServicesRes.ExplorerControl_btBackHint;
        this.btBack.Caption = ServicesRes.ExplorerControl_btBackCaption;
        this.btForward.Hint = ServicesRes.ExplorerControl_btForwardHint;
        this.btForward.Caption = ServicesRes.ExplorerControl_btForwardCaption;
        this.btFilter.Caption = ServicesRes.ExplorerControl_btFilterCaption;
        this.btFilter.Hint = ServicesRes.ExplorerControl_btFilterHint;
        this.btRefresh.Hint = ServicesRes.ExplorerControl_btRefreshHint;
        this.btRefresh.Caption = ServicesRes.ExplorerControl_btRefreshCaption;
        this.btCancel.Hint = ServicesRes.ExplorerControl_btCancelHint;
        this.btCancel.Caption = ServicesRes.ExplorerControl_btCancelCaption;
        this.btAddConnection.Hint = ServicesRes.ExplorerControl_btAddConnectionHint;
        this.bar1.Text = ServicesRes.ExplorerControl_toolBarText;
    }

	public IHierarchyWindow GetHierarchyWindow() { return this.hierarchyControl; }

    /// <summary>
    /// Returns the frozen copyNodes while isCopyCut is set, otherwise the live selection. An empty
    /// selection is reported as null, so callers only test for null.
    /// </summary>
    private IList<INode> Source
    {
        get
        {
            if (this.isCopyCut)
                return this.copyNodes;
            else
            {
                IList<INode> list = this.hierarchyControl.SelectedNodes;
                return list.Count > 0 ? list : null;
            }
        }
    }

	#endregion

	#region IClipboardUser Members

	public void DoNothing()
	{
	}

	public bool CanCopy
	{
		get
		{
		    IList<INode> source = this.Source;
		    // Copying is refused while EditNode is non-null, i.e. while a node label is being
		    // edited.
		    return (source != null && this.hierarchyControl.EditNode == null);
		}
	}

	public bool CanCut
	{
		get
		{
			return false;
		}
	}

	public bool CanPaste
	{
		get
		{
			return false;
		}
	}

	public void Copy()
	{
        this.hierarchyControl.CopyNodes();
	}

	public void Cut()
	{
	}

	public void Paste()
	{
	}
    #endregion
    #endregion

	/// <summary>
	/// Appends the current connection's name to the base caption, e.g. caption "Explorer" with
	/// connection "db1" becomes "Explorer - db1"; with no current connection the base caption is
	/// used alone.
	/// </summary>
	private void UpdateCaption()
	{
        if (this.Window == null)
            return;

        string windowCaption = this.Window.Caption;
        IDataConnection current = ServiceManager.Connections.CurrentConnection;
        if (current != null)
            this.Window.FullCaption = windowCaption + " - " + current.Name;
        else
            this.Window.FullCaption = windowCaption;
	}

	/// <summary>
	/// enabled is false while the hierarchy is locked. Cancel is then the only button this turns
	/// on; Add Connection and Refresh go off.
	/// </summary>
	private void OnStateChanged(bool enabled)
	{
        IList<INode> source = this.Source;
	    IDataConnection connection = null;
	    if (source != null && source.Count == 1) 
            connection = source[0] as IDataConnection;

        // Refresh needs exactly one selected node, and if that node is a connection it must also
        // be valid. Two selected nodes or none leave Refresh off.
        bool refreshEnabled = (connection != null) ? connection.IsValid : (source != null && source.Count == 1);
        
        this.btRefresh.Enabled = enabled && refreshEnabled;
		this.btCancel.Enabled = !enabled;
		this.btAddConnection.Enabled = enabled;

		// Must run after btAddConnection.Enabled is set above, because UpdateFilter reads that
		// state.
		this.UpdateFilter();
    }

	/// <summary>
	/// Sends the single selected node's browse object to the host window; no selection or several
	/// selected nodes clear it. When newNode is given, the browse object changes only if newNode is
	/// that selected node.
	/// </summary>
	private void OnSelectionChanged(INode newNode)
	{
        if (this.Window == null)
            return;

        INode node = null;
        IList<INode> selection = this.hierarchyControl.SelectedNodes;
        if (selection.Count == 1)
			node = selection[0];

        if (node == null)
			this.Window.SelectedObject = null;
        else if (newNode == null || node == newNode)
			this.Window.SelectedObject = node.GetBrowseObject();
	}

    /// <summary>
    /// The filter button is enabled only when no filter toggle is running, all selected nodes share
    /// one top-level node, that node is a connection and Add Connection is enabled. Its checked
    /// state mirrors the connection's ShowAllObjects. An empty selection leaves current null, so
    /// the button is disabled.
    /// </summary>
    private void UpdateFilter()
    {
        
        bool enabled = !this.isCopyCut;

	    if (enabled)
        {
            INode current = null;		    
            IList<INode> selection = this.hierarchyControl.SelectedNodes;
            foreach (INode item in selection)
            {
                if (current == null)
                    current = this.hierarchyControl.GetTopLevelNode(item);
                else if (current != this.hierarchyControl.GetTopLevelNode(item))
                {
                    enabled = false;
                    break;
                }
            }
            
            IDataConnection con = current as IDataConnection;
            enabled &= this.btAddConnection.Enabled && con != null;
            // If enabled is still true here, con is non-null, so ShowAllObjects is read only on a
            // real connection.
            this.btFilter.Checked = enabled && con.ShowAllObjects;
        }
        this.btFilter.Enabled = enabled;
    }

    /// <summary>
    /// Builds the tree and toolbar and wires every hierarchy event to the handlers below. Refresh,
    /// Cancel, Filter, Back and Forward start disabled until those events enable them.
    /// </summary>
    private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
		this.barManager = new DevExpress.XtraBars.BarManager();
		this.bar1 = new DevExpress.XtraBars.Bar();
        this.btAddConnection = new DevExpress.XtraBars.BarButtonItem();
		this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
		this.btCancel = new DevExpress.XtraBars.BarButtonItem();
		this.btFilter = new DevExpress.XtraBars.BarCheckItem();
		this.btBack = new DevExpress.XtraBars.BarButtonItem();
		this.btForward = new DevExpress.XtraBars.BarButtonItem();
		this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
		this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
		this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
		this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
		this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
		((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
		this.SuspendLayout();
		// 
		// hierarchyControl
		// 
		this.hierarchyControl.AllowDefaultAction = false;
		this.hierarchyControl.AllowDrop = true;
		this.hierarchyControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
		this.hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
		this.hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Multiple;
		this.hierarchyControl.LabelEdit = true;
		this.hierarchyControl.Location = new System.Drawing.Point(1, 26);
		this.hierarchyControl.MultipleSelect = true;
		this.hierarchyControl.Name = "hierarchyControl";
		this.hierarchyControl.Size = new System.Drawing.Size(148, 123);
		this.hierarchyControl.TabIndex = 0;
		this.hierarchyControl.SelectionChanged += new System.EventHandler(this.OnHierarchySelectionChanged);
		this.hierarchyControl.Lock += new System.EventHandler(this.OnHierarchyLock);
		this.hierarchyControl.Unlock += new System.EventHandler(this.OnHierarchyUnlock);
		this.hierarchyControl.HierarchyAdded += new System.EventHandler(this.OnHierarchyAdded);
		this.hierarchyControl.HierarchyRemoved += new System.EventHandler(this.OnHierarchyRemoved);
		this.hierarchyControl.CanNavigateChanged += new System.EventHandler(this.OnCanNavigateChanged);
        this.hierarchyControl.HierarchyUnfolding += new System.EventHandler<JallaRel.DbTools.Controls.HierarchyUnfoldingEventArgs>(this.OnHierarchyUnfolding);
		// 
		// barManager
		// 
		this.barManager.AllowCustomization = false;
		this.barManager.AllowShowToolbarsPopup = false;
        this.barManager.AllowQuickCustomization = false;
		this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {this.bar1});
		this.barManager.Controller = this.barAndDockingController1;
		this.barManager.DockControls.Add(this.barDockControl1);
		this.barManager.DockControls.Add(this.barDockControl2);
		this.barManager.DockControls.Add(this.barDockControl3);
		this.barManager.DockControls.Add(this.barDockControl4);
		this.barManager.Form = this;
        this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																	 this.btBack,
																	 this.btForward,
																	 this.btAddConnection,
																	 this.btRefresh,
																	 this.btCancel,
																	 this.btFilter});
		this.barManager.MaxItemId = 4;
		this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
		// 
		// bar1
		// 
		this.bar1.BarName = "toolBar";
		this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
		this.bar1.DockCol = 0;
		this.bar1.DockRow = 0;
		this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																		   new DevExpress.XtraBars.LinkPersistInfo(this.btBack),
																		   new DevExpress.XtraBars.LinkPersistInfo(this.btForward),
																		   new DevExpress.XtraBars.LinkPersistInfo(this.btAddConnection, true),
																		   new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh, true),
																		   new DevExpress.XtraBars.LinkPersistInfo(this.btCancel),
																		   new DevExpress.XtraBars.LinkPersistInfo(this.btFilter, true)});
		this.bar1.OptionsBar.AllowQuickCustomization = false;
		this.bar1.OptionsBar.DisableClose = true;
		this.bar1.OptionsBar.DisableCustomization = true;
		this.bar1.OptionsBar.DrawDragBorder = false;
		this.bar1.OptionsBar.UseWholeRow = true;
		// 
		// btAddConnection
		// 
        this.btAddConnection.Id = 3;
        this.btAddConnection.Name = "btAddConnection";
        this.btAddConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddConnection_ItemClick);
		// 
		// btRefresh
		// 
		this.btRefresh.Enabled = false;
		this.btRefresh.Id = 4;
		this.btRefresh.Name = "btRefresh";
		this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);
		// 
		// btCancel
		// 
		this.btCancel.Enabled = false;
		this.btCancel.Id = 5;
		this.btCancel.Name = "btCancel";
		this.btCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCancel_ItemClick);
		// 
		// btFilter
		// 
		this.btFilter.Enabled = false;
		this.btFilter.Id = 6;
		this.btFilter.Name = "btFilter";
		this.btFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btFilter_ItemClick);
		// 
		// btBack
		// 
		this.btBack.Enabled = false;
		this.btBack.Id = 1;
		this.btBack.Name = "btBack";
		this.btBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btBack_ItemClick);
		// 
		// btForward
		// 
		this.btForward.Enabled = false;
		this.btForward.Id = 2;
		this.btForward.Name = "btForward";
		this.btForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btForward_ItemClick);
		// 
		// barAndDockingController1
		// 
		this.barAndDockingController1.PaintStyleName = "Office2003";
		this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
		this.barAndDockingController1.PropertiesBar.ScaleIcons = false;
		// 
		// ExplorerControl
		// 
		this.BackColor = System.Drawing.SystemColors.ControlDark;
		this.Controls.Add(this.hierarchyControl);
		this.Controls.Add(this.barDockControl3);
		this.Controls.Add(this.barDockControl4);
		this.Controls.Add(this.barDockControl2);
		this.Controls.Add(this.barDockControl1);
		this.Name = "ExplorerControl";
		((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
		this.ResumeLayout(false);

	}

	private void btAddConnection_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		ServiceManager.Connections.PromptAndAddConnection(Guid.Empty);
	}

	private void btRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
        this.hierarchyControl.RefreshNode();
    }

	private void btCancel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
        this.hierarchyControl.CancelOperation();

		// Cancel disables itself at once; OnStateChanged sets it again on the next lock or unlock.
		this.btCancel.Enabled = false;
	}

	private void btBack_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		this.hierarchyControl.NavigateBack();
	}

	private void btForward_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		this.hierarchyControl.NavigateForward();
	}

	/// <summary>
	/// Switches the current connection between showing all objects and the current schema only,
	/// rebuilds its subtree with SmartRefresh, and tries to reselect the previously selected node.
	/// btFilter.Checked is taken as the new setting, while current.ShowAllObjects still holds the
	/// old one.
	/// </summary>
	private void btFilter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
        IDataConnection current = ServiceManager.Connections.CurrentConnection;
        if (current != null)
        {
            ServiceManager.Wait.Start();
            try
            {
                // Freezes the selection before the tree is rebuilt. With isCopyCut set,
                // UpdateFilter disables the filter button, and Refresh repaints it in that state
                // at once.
                this.copyNodes = this.Source;
                this.isCopyCut = true;
                this.UpdateFilter();
                this.btFilter.Refresh();

                // Paired with EndUpdate in the finally block, so it is undone even when the
                // unsupported-mode exception below is thrown.
                this.hierarchyControl.BeginUpdate();
                
				if (current.ShowAllObjects && !((bool)current.ConnectionSupport.GetProperty("CanShowCurrentSchema")))
                    throw new DbToolsException(ErrorsRes.NotSupportCurrentUser);
                // Reached only if the check above passes; after a throw, ShowAllObjects keeps its
                // old value.
                current.ShowAllObjects = this.btFilter.Checked;

                // Lets the tree have no selection while nodes are replaced; reset in finally.
                this.hierarchyControl.AllowHasNoSelection = true;
				if (current.IsOpen || current.IsExpanded)
				{
                     // new selection path
				    INode selection = null;
                    string selectionPath = "";
                    // The selected node's path is saved only when objects are grouped. Otherwise
                    // selection stays null and the connection itself is selected after the
                    // refresh.
                    if (current.GroupObjects && this.hierarchyControl.SelectedNodes.Count > 0)
                    {   
                        selection = this.hierarchyControl.SelectedNodes[0];
                        if (selection != null)
                            selectionPath = this.hierarchyControl.GetNodePath(this.GetHierarchyWindow().SelectedNodes[0]);
                    }
					((DataConnectionService)ServiceManager.Connections).
                        SmartRefresh(current, current.IsOpen, current.IsExpanded);
                    if (selectionPath != "")
                    {
                        // trim db node cause we need it only for collapsed groups
                        int count = selectionPath.IndexOf('\x0001');
                        // Drops the first path segment. In all-objects mode the connection's
                        // database name is then put in front; otherwise one more segment is
                        // dropped. E.g. "A\x0001B\x0001C" becomes "db\x0001B\x0001C" or "C". A
                        // path with no separator gets IndexOf -1 and is left whole.
                        selectionPath = selectionPath.Substring(count + 1);
                        if (current.ShowAllObjects)
                            selectionPath = current.ConnectionSupport.Database + '\x0001' + selectionPath;
                        else
                            selectionPath = selectionPath.Remove(0, selectionPath.IndexOf('\x0001') + 1);
					    // A null result means the path was not found; the connection node is then
					    // expanded and selected itself.
					    selection = current.GetNestedHierarchy().ExpandPath(selectionPath, false, true);
                        // all nodes are closed in folderNodeGroup, expand them
                        if (selection == null)
                            this.hierarchyControl.ExpandNode(current); 
                    }
                    if (selection == null)
                        selection = current;
                    this.hierarchyControl.SelectNode(selection, true);
				}
                else ((DataConnectionService)ServiceManager.Connections).
                         SmartRefresh(current, false, false);
            }
            catch (Exception exception)
            {
                // Errors, including the unsupported-mode exception, are shown to the user instead
                // of propagating out of the click handler.
                ServiceManager.Messages.ShowError(this, exception);
            }
            finally
            {
                ServiceManager.Wait.Stop();
                this.hierarchyControl.AllowHasNoSelection = false;
                this.hierarchyControl.EndUpdate();
                // Clears the snapshot before UpdateFilter and OnSelectionChanged, so both
                // recompute from the live selection.
                this.copyNodes = null;
                this.isCopyCut = false;

                this.UpdateFilter();
                this.OnSelectionChanged(null);
            }
        }
	}

	private void OnHierarchySelectionChanged(object sender, System.EventArgs e)
	{
		((DataConnectionService)ServiceManager.Connections).UpdateCurrentConnection();
		this.UpdateCaption();
		this.UpdateFilter();
		this.OnStateChanged(!this.hierarchyControl.Locked);
		
		this.OnSelectionChanged(null);
	}

	private void OnHierarchyNodeChanged(object sender, NodeEventArgs e)
	{
		// Connection nodes feed the caption and the filter button, so both are recomputed when one
		// changes.
		if (e.Node is IDataConnection)
		{
			this.UpdateFilter();
			this.UpdateCaption();
		}

		this.OnSelectionChanged(e.Node);
	}

	private void OnHierarchyLock(object sender, System.EventArgs e)
	{
		this.OnStateChanged(false);
	}

	private void OnHierarchyUnlock(object sender, System.EventArgs e)
	{
		this.OnStateChanged(true);
	}

	/// <summary>
	/// Subscribes the shared nodeChangedHandler to each hierarchy the control adds;
	/// OnHierarchyRemoved detaches it.
	/// </summary>
	private void OnHierarchyAdded(object sender, System.EventArgs e)
	{
		(sender as IHierarchy).NodeChanged += 
			this.nodeChangedHandler;
	}

	private void OnHierarchyRemoved(object sender, System.EventArgs e)
	{
		(sender as IHierarchy).NodeChanged -= 
			this.nodeChangedHandler;
	}

	private void OnCanNavigateChanged(object sender, System.EventArgs e)
	{
		// Back and Forward follow the hierarchy control's navigation history.
		btForward.Enabled = this.hierarchyControl.CanNavigateForward;
		btBack.Enabled = this.hierarchyControl.CanNavigateBack;
	}

    private void OnHierarchyUnfolding(object sender, HierarchyUnfoldingEventArgs e)
    {
		// Unfolding a connection that is not open first makes that connection the selected node.
		if ((e.ParentNode is IDataConnection) && !((IDataConnection)e.ParentNode).IsOpen)
		    this.hierarchyControl.SelectNode(e.ParentNode, true);
	}
}
