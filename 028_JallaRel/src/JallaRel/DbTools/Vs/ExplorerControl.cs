/*
 * Hosts the database explorer tree in a tool window. It also provides a toolbar for adding a
 * connection, refreshing, cancelling, toggling the show-all-objects filter, and moving back and
 * forward through navigation history. The hierarchy control raises selection, lock, unlock,
 * hierarchy-added/removed and navigate-flag events. Their handlers update the window caption, the
 * property browser's selected object, and the enabled and checked state of the buttons.
 * GetFocusedNode is the shared source of the current node for all these updates. While the filter
 * toggle runs, isInternalOperation makes it return the node captured before the operation instead
 * of the live selection.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using DevExpress.XtraBars;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Vs.Common;
using System.Runtime.Remoting;

using MDButtonItem = DevExpress.XtraBars.BarButtonItem;
using MDButtonClickEventArgs = DevExpress.XtraBars.ItemClickEventArgs;
using MDButtonClickEvent = DevExpress.XtraBars.ItemClickEventHandler;
using MDCheckButton = DevExpress.XtraBars.BarCheckItem;
using MDCheckButtonClickEvent = DevExpress.XtraBars.ItemClickEventHandler;
using MDToolBarButton = DevExpress.XtraBars.Bar;

namespace JallaRel.DbTools.Vs
{
    /// <summary>
    /// Tool window content that also acts as the explorer's clipboard user. Only copying is
    /// supported; cut and paste report false and do nothing.
    /// </summary>
    class ExplorerControl : ToolWindowControl, IClipboardUser
    {
        private const int AddConnectionImage = 206;
        private const int RefreshImage = 207;
        private const int StopImage = 208;
        private const int ShowAllObjectsImage = 218;
        private const int BackArrowImage = 1200;
        private const int ForwardArrowImage = 1201;
        /// <summary>
        /// Separator between segments of the paths produced by HierarchyControl.GetNodePath and
        /// passed to ExpandPath in OnSetFilter.
        /// </summary>
        private const char PathDelimiter = '\u0001';

        private System.ComponentModel.IContainer components;
        private HierarchyControl hierarchyControl;
        private BarManager menus;
        private MDToolBarButton toolBar;
        private MDButtonItem btAddConnection;
        private MDButtonItem btRefresh;
        private MDButtonItem btCancel;
        private MDCheckButton btFilter;
        private MDButtonItem btBack;
        private MDButtonItem btForward;
        /// <summary>
        /// True only while OnSetFilter runs. It redirects GetFocusedNode to navigationRoot and
        /// keeps the filter button disabled.
        /// </summary>
        private bool isInternalOperation;
        /// <summary>
        /// Node that was focused when the filter toggle began; null outside that operation.
        /// </summary>
        private INode navigationRoot;
        /// <summary>
        /// Single delegate attached to each hierarchy's NodeChanged event when the hierarchy is
        /// added and detached when it is removed.
        /// </summary>
        private NodeEventHandler selectionChangedHandler = null;
        private BarDockControl barDockControl1;
        private BarDockControl barDockControl2;
        private BarDockControl barDockControl3;
        private BarDockControl barDockControl4;
        private BarAndDockingController barAndDockingController1;

        public ExplorerControl()
        {
            // The token returned here is handed back to Tracer.Leave at the end of the
            // constructor.
            int token = Tracer.Enter("ExplorerControl");

            this.InitializeComponent();
            // Must follow InitializeComponent, because it sets text on bar items that
            // InitializeComponent creates.
            this.InitializeStrings();
            this.HelpKeyword = CommonHelpKeywords.Explorer;

            VisualStyle style = ServiceManager.Windows.Style;
            // Replaces the "Office2003" paint style set in InitializeComponent with one derived
            // from the host's visual style.
            this.barAndDockingController1.PaintStyleName = WinUtils.GetDevExpressStyle(style);
            barAndDockingController1.LookAndFeel.UseDefaultLookAndFeel = false;
            barAndDockingController1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            MiscUtils.SetToolWindowControlLayout(this, hierarchyControl);
            this.menus.Images = ServiceManager.ImageRepository.Images;

            // The bar manager draws from the shared repository image list, so each image id
            // constant is translated to its index in that list.
            btAddConnection.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(AddConnectionImage);
            btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(RefreshImage);
            btCancel.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(StopImage);
            btFilter.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ShowAllObjectsImage);

            btBack.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(BackArrowImage);
            btForward.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ForwardArrowImage);

            selectionChangedHandler = new NodeEventHandler(OnNodeChanged);
            
            Tracer.Leave(token);
        }

        public override string ShortcutContext
        {
            get { return "DatabaseExplorer"; }
        }

        /// <summary>
        /// menus is built without the components container, so it is disposed and nulled separately
        /// before the container is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.menus != null)
                {
                    this.menus.Dispose();
                    this.menus = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public void DoNothing()
        {
        }

        public IHierarchyWindow GetHierarchyWindow()
        {
            return hierarchyControl;
        }

        /// <summary>
        /// Returns the first selected node, or null when nothing is selected. During OnSetFilter it
        /// returns navigationRoot, so updates fired while the tree is rebuilt refer to the node
        /// focused before the rebuild.
        /// </summary>
        private INode GetFocusedNode()
        {
            if (isInternalOperation)
                return this.navigationRoot;

            if (hierarchyControl.SelectedNodes.Length > 0)
                return hierarchyControl.SelectedNodes[0];
            else
                return null;
        }

        #region IClipboardUser Members

        public bool CanCopy
        {
            // Copy is offered only when a node is focused and no node label is being edited.
            get { return GetFocusedNode() != null && hierarchyControl.EditNode == null; }
        }

        public bool CanCut
        {
            get { return false; }
        }

        public bool CanPaste
        {
            get { return false; }
        }

        /// <summary>
        /// Places the node's data object on the clipboard when it has one, otherwise its text. With
        /// no focused node, or when CreateDataObject returns null, an empty string is copied.
        /// </summary>
        public void Copy()
        {
            INode node = GetFocusedNode();
            object textOrObject = "";
            if (node != null)
            {
                if (node.HasDataObject)
                {
                    IDataObject dataObject = node.CreateDataObject();
                    if (dataObject != null)
                        textOrObject = dataObject;
                }
                else
                {
                    textOrObject = node.Text;
                }
            }
            // Any exception from the clipboard is only traced, so a failed copy is not reported to
            // the user.
            try
            {
                Clipboard.SetDataObject(textOrObject, true); // true - copy to clipboard in case of exit
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
        }

        public void Cut()
        {
        }

        public void Paste()
        {
        }

        #endregion

        /// <summary>
        /// Appends the current connection's name to the caption; for example, caption "Explorer"
        /// with connection "Sales" gives "Explorer - Sales".
        /// </summary>
        private void UpdateWindowCaption()
        {
            ConnectionManager ws = (ConnectionManager)ServiceManager.Connections;
            if (ws.CurrentConnection != null)
                this.Window.FullCaption = String.Concat(this.Window.Caption, " - ", ws.CurrentConnection.Name);
            else
                this.Window.FullCaption = this.Window.Caption;
        }

        /// <summary>
        /// enable is true when the tree is unlocked. A node counts as available if one is focused,
        /// and for a connection only if it IsValid. Refresh is allowed only while unlocked and
        /// cancel only while locked, while add-connection follows enable alone. Example: locked
        /// with a valid connection focused gives refresh off, cancel on, add off.
        /// </summary>
        private void EnableRefresh(bool enable)
        {
            bool nodeAvail = GetFocusedNode() is IDataConnection ?
                (GetFocusedNode() as IDataConnection).IsValid :
                GetFocusedNode() != null;

            this.btRefresh.Enabled = enable && nodeAvail;
            this.btCancel.Enabled = !enable && nodeAvail;
            this.btAddConnection.Enabled = enable;
            UpdateFilter();
        }

        /// <summary>
        /// Pushes the focused node's browse object into the window's SelectedObject, or null when
        /// nothing is focused.
        /// </summary>
        private void UpdateSelection()
        {
            INode selection = GetFocusedNode();

            if (selection == null)
                this.Window.SelectedObject = null;
            else
                Window.SelectedObject = GetFocusedNode().GetBrowseObject();
        }

        /// <summary>
        /// The filter button is enabled only outside an internal operation, while add-connection is
        /// enabled (tree unlocked), and when the focused node's top-level node is a data
        /// connection. Its check mark then mirrors that connection's ShowAllObjects. During an
        /// internal operation the check state is left alone and the button is disabled.
        /// </summary>
        private void UpdateFilter()
        {
            bool hasFilter = !isInternalOperation;

            if (hasFilter)
            {
                IDataConnection connection = hierarchyControl.GetTopLevelNode(
                    GetFocusedNode()) as IDataConnection;

                hasFilter = !isInternalOperation && btAddConnection.Enabled && connection != null;

                this.btFilter.Checked = connection != null && connection.ShowAllObjects;
            }
            this.btFilter.Enabled = hasFilter;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
            this.menus = new DevExpress.XtraBars.BarManager();
            this.toolBar = new DevExpress.XtraBars.Bar();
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
            ((System.ComponentModel.ISupportInitialize)(this.menus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            this.SuspendLayout();
            // 
            // hierarchyControl
            // 
            this.hierarchyControl.AllowDefaultAction = false;
            this.hierarchyControl.AllowDrop = true;
            this.hierarchyControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
            this.hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.ShowSelectWhenUnfocusTransparent;
            this.hierarchyControl.LabelEdit = true;
            this.hierarchyControl.Location = new System.Drawing.Point(1, 26);
            this.hierarchyControl.Name = "hierarchyControl";
            this.hierarchyControl.Size = new System.Drawing.Size(148, 123);
            this.hierarchyControl.TabIndex = 0;
            this.hierarchyControl.SelectionChanged += new System.EventHandler(this.OnSelectedNodeChanged);
            this.hierarchyControl.Lock += new System.EventHandler(this.hierarchyControl_Locked);
            this.hierarchyControl.Unlock += new System.EventHandler(this.hierarchyControl_Unlocked);
            this.hierarchyControl.HierarchyAdded += new System.EventHandler(this.hierarchy_Added);
            this.hierarchyControl.HierarchyRemoved += new System.EventHandler(this.hierarchy_Removed);
            this.hierarchyControl.CanNavigateChanged += new System.EventHandler(this.hierarchyControl_NavigateFlagChanged);
            // 
            // menus
            // 
            this.menus.AllowCustomization = false;
            this.menus.AllowShowToolbarsPopup = false;
            this.menus.AllowQuickCustomization = false;
            this.menus.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBar});
            this.menus.Controller = this.barAndDockingController1;
            this.menus.DockControls.Add(this.barDockControl1);
            this.menus.DockControls.Add(this.barDockControl2);
            this.menus.DockControls.Add(this.barDockControl3);
            this.menus.DockControls.Add(this.barDockControl4);
            this.menus.Form = this;
            this.menus.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btBack,
            this.btForward,
            this.btAddConnection,
            this.btRefresh,
            this.btCancel,
            this.btFilter});
            this.menus.MaxItemId = 4;
            this.menus.MenuAnimationType = DevExpress.XtraBars.AnimationType.SlideFade;
            // 
            // toolBar
            // 
            this.toolBar.BarName = "toolBar";
            this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.toolBar.DockCol = 0;
            this.toolBar.DockRow = 0;
            this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btBack),
            new DevExpress.XtraBars.LinkPersistInfo(this.btForward),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddConnection, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCancel),
            new DevExpress.XtraBars.LinkPersistInfo(this.btFilter, true)});
            this.toolBar.OptionsBar.AllowQuickCustomization = false;
            this.toolBar.OptionsBar.DisableClose = true;
            this.toolBar.OptionsBar.DisableCustomization = true;
            this.toolBar.OptionsBar.DrawDragBorder = false;
            this.toolBar.OptionsBar.UseWholeRow = true;
            // 
            // btBack
            // 
            this.btBack.Enabled = false;
            this.btBack.Id = 1;
            this.btBack.Name = "btBack";
            this.btBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnGoBack);
            // 
            // btForward
            // 
            this.btForward.Enabled = false;
            this.btForward.Id = 2;
            this.btForward.Name = "btForward";
            this.btForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnGoForward);
            // 
            // btAddConnection
            // 
            this.btAddConnection.Id = 3;
            this.btAddConnection.Name = "btAddConnection";
            this.btAddConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnAddConnection);
            // 
            // btRefresh
            // 
            this.btRefresh.Enabled = false;
            this.btRefresh.Id = 4;
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnRefresh);
            // 
            // btCancel
            // 
            this.btCancel.Enabled = false;
            this.btCancel.Id = 5;
            this.btCancel.Name = "btCancel";
            this.btCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCancel);
            // 
            // btFilter
            // 
            this.btFilter.Enabled = false;
            this.btFilter.Id = 6;
            this.btFilter.Name = "btFilter";
            this.btFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnSetFilter);
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.PaintStyleName = "Office2003";
            this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController1.PropertiesBar.ScaleIcons = false;
            // 
            // barDockControl1
            // 
            this.barDockControl1.Location = new System.Drawing.Point(0, 0);
            this.barDockControl1.Size = new System.Drawing.Size(150, 25);
            this.barDockControl1.MdiMode = true;
            // 
            // barDockControl2
            // 
            this.barDockControl2.Location = new System.Drawing.Point(0, 151);
            this.barDockControl2.MdiMode = true;
            this.barDockControl2.Size = new System.Drawing.Size(150, 0);
            // 
            // barDockControl3
            // 
            this.barDockControl3.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControl3.Location = new System.Drawing.Point(0, 25);
            this.barDockControl3.MdiMode = true;
            this.barDockControl3.Size = new System.Drawing.Size(0, 126);
            // 
            // barDockControl4
            // 
            this.barDockControl4.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControl4.Location = new System.Drawing.Point(149, 25);
            this.barDockControl4.MdiMode = true;
            this.barDockControl4.Size = new System.Drawing.Size(0, 126);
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
            ((System.ComponentModel.ISupportInitialize)(this.menus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            this.ResumeLayout(false);

        }

        private void InitializeStrings()
        {
            this.btBack.Hint = ToolDescriptions.EB_ArrowBackHint();
            this.btBack.Caption = ToolDescriptions.EB_ArrowBackText();
            this.btForward.Hint = ToolDescriptions.EB_ArrowForwardHint();
            this.btForward.Caption = ToolDescriptions.EB_ArrowForwardText();
            this.btFilter.Caption = ToolDescriptions.EB_ShowAllObjectsText();
            this.btFilter.Hint = ToolDescriptions.EB_ShowAllObjects();
            this.btRefresh.Hint = ToolDescriptions.EB_RefreshHint();
            this.btRefresh.Caption = ToolDescriptions.EB_RefreshText();
            this.btCancel.Hint = ToolDescriptions.EB_CancelHint();
            this.btCancel.Caption = ToolDescriptions.EB_CancelText();
            // btAddConnection receives a hint but no caption here.
            this.btAddConnection.Hint = ToolDescriptions.EB_AddConnectionHint();
            this.toolBar.Text = ToolDescriptions.ToolBar();
        }

        private void OnAddConnection(object sender, MDButtonClickEventArgs e)
        {
            ServiceManager.Connections.PromptAndAddConnection();
        }

        private void OnRefresh(object sender, MDButtonClickEventArgs e)
        {
            hierarchyControl.RefreshNode();
        }

        /// <summary>
        /// Cancel is disabled at once; the later unlock runs EnableRefresh(true), which re-derives
        /// the other buttons.
        /// </summary>
        private void OnCancel(object sender, MDButtonClickEventArgs e)
        {
            hierarchyControl.CancelOperation();
            btCancel.Enabled = false;
        }

        private void OnGoBack(object sender, MDButtonClickEventArgs e)
        {
            hierarchyControl.NavigateBack();
        }

        private void OnGoForward(object sender, MDButtonClickEventArgs e)
        {
            hierarchyControl.NavigateForward();
        }

        /// <summary>
        /// Switches whether the current connection shows all objects and rebuilds its subtree,
        /// keeping the selected node where it can be found again. Nothing happens when there is no
        /// current connection.
        /// </summary>
        private void OnSetFilter(object sender, MDButtonClickEventArgs e)
        {
            var connection = ServiceManager.Connections.CurrentConnection;

            if (connection != null)
            {
                ServiceManager.Wait.Start();
                try
                {
                    // navigationRoot is captured before the flag is set, so GetFocusedNode keeps
                    // returning this node while the selection may be empty during the rebuild.
                    this.navigationRoot = GetFocusedNode();
                    this.isInternalOperation = true;
                    UpdateFilter();
                    // Repaints the now-disabled filter button before the long-running rebuild
                    // starts.
                    this.btFilter.Refresh();
                    hierarchyControl.BeginUpdate();

                    // suppress holds the setting before the change. When it was on, the provider's
                    // "CanShowCurrentSchema" property must be true; otherwise a DbToolsException
                    // is raised and shown by the catch block before the connection is altered.
                    bool suppress = connection.ShowAllObjects;

                    if (suppress && !(bool)connection.ConnectionSupport.GetProperty("CanShowCurrentSchema"))
                        throw new DbToolsException(ErrorsRes.NotSupportCurrentUser);

                    // UpdateFilter leaves btFilter.Checked untouched while isInternalOperation is
                    // set, so the value read here is the button's state at click time.
                    connection.ShowAllObjects = this.btFilter.Checked;

                    hierarchyControl.AllowHasNoSelection = true; // We need to hold selection to restore it later

                    // do not recalculate connection if it was collapsed
                    if (connection.IsOpen || connection.IsExpanded)
                    {
                        INode newSelection = null;
                        string path = "";
                        // A path to restore after the rebuild is recorded only when objects are
                        // grouped and a node is selected.
                        if (connection.GroupObjects && hierarchyControl.SelectedNodes.Length > 0)
                        {
                            newSelection = hierarchyControl.SelectedNodes[0];
                            if (newSelection != null)
                            {
                                path = hierarchyControl.GetNodePath(GetHierarchyWindow().SelectedNodes[0]);
                            }
                        }

                        ((ConnectionManager)ServiceManager.Connections).SetNodeExpanded(connection, connection.IsExpanded);

                        // Path rewrite with segments A, B, C: the first segment is always dropped,
                        // leaving B, C. With all objects shown, the database name D is prepended,
                        // giving D, B, C; otherwise B is dropped too, giving C. The result is
                        // expanded within the connection's nested hierarchy, and if it is not
                        // found the connection node is expanded instead.
                        if (path != "")
                        {
                            int j = path.IndexOf(PathDelimiter);
                            path = path.Substring(j + 1);
                            if (connection.ShowAllObjects)
                                path = connection.ConnectionSupport.Database + PathDelimiter + path;
                            else
                                path = path.Remove(0, path.IndexOf(PathDelimiter) + 1) ;
                            newSelection = connection.GetNestedHierarchy().ExpandPath(path, false, true);
                            if (newSelection == null)
                                hierarchyControl.ExpandNode(connection);
                        }
                        // Falls back to selecting the connection itself when no node could be
                        // restored.
                        if (newSelection == null)
                            newSelection = connection;

                        hierarchyControl.SelectNode(newSelection, true);
                    }
                    else
                        ((ConnectionManager)ServiceManager.Connections).SetNodeExpanded(connection, false);
                }
                catch (Exception ex)
                {
                    ServiceManager.Messages.ShowError(this, ex);
                }
                finally
                {
                    // Runs on success and on error. It ends the wait, restores selection rules,
                    // and ends the batched tree update. The flag and navigationRoot are cleared
                    // before UpdateFilter and UpdateSelection, so both work from the live
                    // selection again.
                    ServiceManager.Wait.Stop();
                    hierarchyControl.AllowHasNoSelection = false;
                    hierarchyControl.EndUpdate();
                    this.navigationRoot = null;
                    this.isInternalOperation = false;
                    UpdateFilter();
                    UpdateSelection();
                }
            }
        }

        /// <summary>
        /// The active connection is updated first because UpdateWindowCaption reads
        /// ConnectionManager.CurrentConnection.
        /// </summary>
        private void OnSelectedNodeChanged(object sender, EventArgs e)
        {
            ((ConnectionManager)ServiceManager.Connections).UpdateActiveConnection();
            UpdateWindowCaption();
            UpdateFilter();
            EnableRefresh(!hierarchyControl.Locked);
            UpdateSelection();
        }

        /// <summary>
        /// Raised by the NodeChanged event of any added hierarchy. Caption and filter depend on
        /// connection state, so they are refreshed only when the changed node is a connection.
        /// </summary>
        private void OnNodeChanged(object sender, NodeEventArgs e)
        {
            if (e.Node is IDataConnection)
            {
                UpdateFilter();
                UpdateWindowCaption();
            }
            UpdateSelection();
        }

        private void hierarchyControl_Locked(object sender, EventArgs e)
        {
            EnableRefresh(false);
        }

        private void hierarchyControl_Unlocked(object sender, EventArgs e)
        {
            EnableRefresh(true);
        }

        /// <summary>
        /// sender is the hierarchy being added; subscribing it makes node changes inside it refresh
        /// the caption, filter and browse object.
        /// </summary>
        private void hierarchy_Added(object sender, System.EventArgs e)
        {
            (sender as IHierarchy).NodeChanged += this.selectionChangedHandler;
        }

        private void hierarchy_Removed(object sender, System.EventArgs e)
        {
            (sender as IHierarchy).NodeChanged -= this.selectionChangedHandler;
        }

        /// <summary>
        /// Keeps the arrow buttons in step with the hierarchy control's navigation history.
        /// </summary>
        private void hierarchyControl_NavigateFlagChanged(object sender, System.EventArgs e)
        {
            btForward.Enabled = hierarchyControl.CanNavigateForward;
            btBack.Enabled = hierarchyControl.CanNavigateBack;
        }
    }
}
