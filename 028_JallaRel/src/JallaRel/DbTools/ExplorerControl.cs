/*
 * Hosts a tree of database connections in a tool window, with a toolbar for back and forward
 * navigation, adding a connection, refresh, cancel and a filter toggle. Events from the tree
 * (selection change, lock and unlock, hierarchies added or removed, navigation availability) drive
 * the button states, the window caption and the property grid's selected object. The filter
 * handler switches the current connection's ShowAllObjects, rebuilds that connection's nodes and
 * tries to reselect the same path. While it runs, selectingSchema and refreshNode make
 * SelectedNode keep reporting the node that was selected before the rebuild. Copy puts the
 * selected node's data object, or its text, on the clipboard.
 */
namespace JallaRel.DbTools
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
	using Crownwood.DotNetMagic.Controls;
	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Utils;
	using DevExpress.XtraBars;

	internal class ExplorerControl : ToolWindowControl, IClipboardUser
	{
		private System.ComponentModel.IContainer components;
		private JallaRel.DbTools.Controls.HierarchyControl hierarchyControl;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.Bar toolBar;
		private DevExpress.XtraBars.BarButtonItem btAddConnection;
		private DevExpress.XtraBars.BarButtonItem btRefresh;
		private DevExpress.XtraBars.BarButtonItem btCancel;
		private DevExpress.XtraBars.BarCheckItem btFilter;
		private DevExpress.XtraBars.BarButtonItem btBack;
		private DevExpress.XtraBars.BarButtonItem btForward;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
		/// <summary>
		/// Set only inside BtFilterItemClick; while true, SelectedNode returns refreshNode and the
		/// filter button stays disabled.
		/// </summary>
		private bool										selectingSchema;
		private INode										refreshNode;
		/// <summary>
		/// A single delegate created in the constructor, attached to each hierarchy when it is
		/// added and detached when it is removed.
		/// </summary>
		private NodeEventHandler							nodeChanged;

		#region Constructor

		public ExplorerControl()
		{
			int trace = Tracer.Enter("ExplorerControl");
			InitializeComponent();
			// Runs after InitializeComponent because it sets captions and hints on the buttons
			// created there.
			InitializeResources();
			HelpKeyword = CommonHelpKeywords.Explorer;
			VisualStyle visualStyle = ServiceManager.Windows.Style;
			// Replaces the paint style set in InitializeComponent with one derived from the window
			// style.
			barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(visualStyle);
			barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			MiscUtils.SetToolWindowControlLayout(this, hierarchyControl);
			// The image list is assigned first so that the image indices below refer to this list.
			barManager.Images = ServiceManager.ImageRepository.Images;
			btBack.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1200);
			btForward.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1201);
			btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
			btFilter.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(218);
			btCancel.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(208);
			btAddConnection.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(206);
			nodeChanged = new NodeEventHandler(NodeChanged);
			Tracer.Leave(trace);
		}

		#endregion

		#region Overriden methods

		public override string ShortcutContext
		{
			get
			{
				return "DatabaseExplorer";
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// Set to null so that a repeated Dispose call skips it.
				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}
				if (components != null)
				{
					components.Dispose();
				}

			}
			base.Dispose( disposing );
		}

		public void OnClosing()
		{
		}

		#endregion	

		public IHierarchyWindow HierarchyWindow
		{
			get
			{
				return hierarchyControl;
			}
		}

		/// <summary>
		/// Returns the first selected node, or null when nothing is selected; during a filter
		/// switch it returns the node captured before the tree was rebuilt.
		/// </summary>
		private INode SelectedNode
		{
			get
			{
				if (selectingSchema)
					return refreshNode;
				if (hierarchyControl.SelectedNodes.Length > 0)
					return hierarchyControl.SelectedNodes[0];
				return null;
			}
		}

		#region IClipboardUser members

		public bool CanCopy
		{
			get
			{
				// Copy is offered only when a node is selected and no label edit is in progress.
				return (SelectedNode != null) && (hierarchyControl.EditNode == null);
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
			INode node = SelectedNode;
			// With no node selected, an empty string is placed on the clipboard, replacing its
			// previous contents.
			object text = "";
			if (node != null)
			{
				// Every node reaching this point must implement IHierarchyDropSource, or the cast
				// throws. If CreateDataObject returns null, the empty string is copied rather than
				// the node text.
				if (((IHierarchyDropSource)node).HasDataObject)
				{
					IDataObject dataObject = ((IHierarchyDropSource)node).CreateDataObject();
					if (dataObject != null)
						text = dataObject;
				}
				else
				{
					text = node.Text;
				}
			}
			try
			{
				// Passing true keeps the data on the clipboard after the application exits.
				// Clipboard failures are only traced, not shown.
				Clipboard.SetDataObject(text, true);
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

		private void UpdateWindowCaption()
		{
			ConnectionManager connectionService = (ConnectionManager)ServiceManager.Connections;
			// For example, a caption "Explorer" with a current connection "Main" gives "Explorer -
			// Main".
			if (connectionService.CurrentConnection != null)
				Window.FullCaption = Window.Caption + " - " + connectionService.CurrentConnection.Name;
			else
				Window.FullCaption = Window.Caption;
		}

		private void EnableButtonsOnRefreshStateChanged(bool refreshState)
		{
			// A connection node enables refresh only when it is valid, any other node always
			// enables it, and no selection disables it. Refresh is then available only when the
			// tree is unlocked, and Cancel only while it is locked.
			bool enableRefresh = (SelectedNode is IDataConnection) ?
				((IDataConnection)SelectedNode).IsValid : (SelectedNode == null) ? false : true;  
			btRefresh.Enabled = refreshState && enableRefresh;
			btCancel.Enabled = !refreshState && enableRefresh;
			btAddConnection.Enabled = refreshState;
			UpdateFilterButton();
		}

		private void UpdatePropertyGrid()
		{
			INode node = SelectedNode;

			if (node == null)
			{
				Window.SelectedObject = null;
				return;
			}

			Window.SelectedObject = SelectedNode.GetBrowseObject();
		}

		private void UpdateFilterButton()
		{
			bool enable = !selectingSchema;
			if (enable)
			{
				IDataConnection connection = hierarchyControl.GetTopLevelNode(SelectedNode) as IDataConnection;
				// btAddConnection.Enabled mirrors the unlocked state, so the filter is enabled
				// only when the tree is idle and the selected node sits under a connection.
				enable = !selectingSchema && btAddConnection.Enabled && connection != null;
				btFilter.Checked = connection != null && connection.ShowAllObjects;
			}
			btFilter.Enabled = enable;
		}

		#region Component Designer generated code
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.toolBar = new DevExpress.XtraBars.Bar();
			this.btBack = new DevExpress.XtraBars.BarButtonItem();
			this.btForward = new DevExpress.XtraBars.BarButtonItem();
			this.btAddConnection = new DevExpress.XtraBars.BarButtonItem();
			this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
			this.btCancel = new DevExpress.XtraBars.BarButtonItem();
			this.btFilter = new DevExpress.XtraBars.BarCheckItem();
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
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
			this.hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Single;
			this.hierarchyControl.LabelEdit = true;
			this.hierarchyControl.Location = new System.Drawing.Point(1, 26);
			this.hierarchyControl.Name = "hierarchyControl";
			this.hierarchyControl.Size = new System.Drawing.Size(148, 123);
			this.hierarchyControl.TabIndex = 0;
			this.hierarchyControl.SelectionChanged += new System.EventHandler(this.SelectionChanged);
			this.hierarchyControl.Lock += new System.EventHandler(this.HierarchyControlLock);
			this.hierarchyControl.Unlock += new System.EventHandler(this.HierarchyControlUnlock);
			this.hierarchyControl.HierarchyAdded += new System.EventHandler(this.HierarchyControlHierarchyAdded);
			this.hierarchyControl.HierarchyRemoved += new System.EventHandler(this.HierarchyControlHierarchyRemoved);
			this.hierarchyControl.CanNavigateChanged += new System.EventHandler(this.CanNavigateChanged);
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
																		this.toolBar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																				this.btBack,
																				this.btForward,
																				this.btAddConnection,
																				this.btRefresh,
																				this.btCancel,
																				this.btFilter});
			this.barManager.MaxItemId = 4;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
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
			this.btBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtBackItemClick);
			// 
			// btForward
			// 
			this.btForward.Enabled = false;
			this.btForward.Id = 2;
			this.btForward.Name = "btForward";
			this.btForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtForwardItemClick);
			// 
			// btAddConnection
			// 
			this.btAddConnection.Id = 3;
			this.btAddConnection.Name = "btAddConnection";
			this.btAddConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtAddConnectionItemClick);
			// 
			// btRefresh
			// 
			this.btRefresh.Enabled = false;
			this.btRefresh.Id = 4;
			this.btRefresh.Name = "btRefresh";
			this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtRefreshItemClick);
			// 
			// btCancel
			// 
			this.btCancel.Enabled = false;
			this.btCancel.Id = 5;
			this.btCancel.Name = "btCancel";
			this.btCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtCancelItemClick);
			// 
			// btFilter
			// 
			this.btFilter.Enabled = false;
			this.btFilter.Id = 6;
			this.btFilter.Name = "btFilter";
			this.btFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtFilterItemClick);
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PaintStyleName = "Office2003";
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			this.barAndDockingController.PropertiesBar.ScaleIcons = false;
			// 
			// ExplorerControl
			// 
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.hierarchyControl,
																		  this.barDockControlLeft,
																		  this.barDockControlRight,
																		  this.barDockControlBottom,
																		  this.barDockControlTop});
			this.Name = "ExplorerControl";
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void InitializeResources()
		{
			btBack.Hint =  ServicesRes.ExplorerControl_btBackHint;
			btBack.Caption =  ServicesRes.ExplorerControl_btBackCaption;

			btForward.Hint =  ServicesRes.ExplorerControl_btForwardHint;
			btForward.Caption =  ServicesRes.ExplorerControl_btForwardCaption;

			btFilter.Caption =  ServicesRes.ExplorerControl_btFilterCaption;
			btFilter.Hint =  ServicesRes.ExplorerControl_btFilterHint;

			btRefresh.Hint =  ServicesRes.ExplorerControl_btRefreshHint;
			btRefresh.Caption = ServicesRes.ExplorerControl_btRefreshCaption;

			btCancel.Hint =  ServicesRes.ExplorerControl_btCancelHint;
			btCancel.Caption = ServicesRes.ExplorerControl_btCancelCaption;

			btAddConnection.Hint =  ServicesRes.ExplorerControl_btAddConnectionHint;
			toolBar.Text =  ServicesRes.ExplorerControl_toolBarText;
		}

		private void BtAddConnectionItemClick(object Sender, ItemClickEventArgs e)
		{
			ServiceManager.Connections.PromptAndAddConnection();
		}

		private void BtRefreshItemClick(object Sender, ItemClickEventArgs e)
		{
			hierarchyControl.RefreshNode();
		}

		private void BtCancelItemClick(object Sender, ItemClickEventArgs e)
		{
			// Cancel is disabled at once; the Unlock event later re-enables the other buttons.
			hierarchyControl.CancelOperation();
			btCancel.Enabled = false;
		}

		private void BtBackItemClick(object Sender, ItemClickEventArgs e)
		{
			hierarchyControl.NavigateBack();
		}

		private void BtForwardItemClick(object Sender, ItemClickEventArgs e)
		{
			hierarchyControl.NavigateForward();
		}

		private void BtFilterItemClick(object Sender, ItemClickEventArgs e)
		{
			// Acts on the current connection, which need not be the top-level node of the
			// selection.
			IDataConnection connection = ServiceManager.Connections.CurrentConnection;
			if (connection != null)
			{
				ServiceManager.Wait.Start();
				try
				{
					refreshNode = SelectedNode;
					selectingSchema = true;
					UpdateFilterButton();
					// Repaints the now disabled button before the slow rebuild starts.
					btFilter.Refresh();					
					hierarchyControl.BeginUpdate();
					bool oldValue = connection.ShowAllObjects;
					// Leaving all-objects mode requires provider support; the exception is shown
					// by the catch below, and the finally block restores the state.
					if (oldValue && !(bool)connection.ConnectionSupport.GetProperty("CanShowCurrentSchema"))
						throw new DbToolsException(ErrorsRes.NotSupportCurrentUser);
					connection.ShowAllObjects = btFilter.Checked;
					// Lets the tree be left without a selection while its nodes are being
					// replaced.
					hierarchyControl.AllowHasNoSelection = true;
					if (connection.IsOpen || connection.IsExpanded)
					{
						INode newNode = null;
						string path = "";
						// The path is taken before SetNodeExpanded because the refresh replaces the
						// nodes.
						if (connection.GroupObjects)
						{
							if (hierarchyControl.SelectedNodes.Length > 0)
							{
								newNode = hierarchyControl.SelectedNodes[0];
								if (newNode != null)
									path = hierarchyControl.GetNodePath(HierarchyWindow.SelectedNodes[0]);
							}
						}
						((ConnectionManager)ServiceManager.Connections).SetNodeExpanded(connection, connection.IsExpanded);
						// Example with '\x01' as the separator: "C\x01T\x01X" loses its first
						// segment to become "T\x01X". If the connection now shows all objects, the
						// database name D is prefixed, giving "D\x01T\x01X". Otherwise the old
						// database segment is removed as well, so "D\x01T\x01X" becomes "T\x01X".
						if (path != "")
						{
							int delim = path.IndexOf('\x01');
							path = path.Substring(delim + 1);
							if (connection.ShowAllObjects)
							{
								path = connection.ConnectionSupport.Database + '\x01' + path;
							}
							else
							{
								path = path.Remove(0, path.IndexOf('\x01') + 1);
							}
							// When the path cannot be found, the connection is expanded and then
							// selected instead.
							newNode = connection.GetNestedHierarchy().ExpandPath(path, false, true);
							if (newNode == null)
								hierarchyControl.ExpandNode(connection);
						}
						if (newNode == null)
							newNode = connection;
						hierarchyControl.SelectNode(newNode, true);
					}
					else
					{
						((ConnectionManager)ServiceManager.Connections).SetNodeExpanded(connection, false);
					}
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(this, ex);
				}
				finally
				{
					// The flags are cleared before UpdateFilterButton and UpdatePropertyGrid so
					// that both see the real selection.
					ServiceManager.Wait.Stop();
					hierarchyControl.AllowHasNoSelection = false;
					hierarchyControl.EndUpdate();
					refreshNode = null;
					selectingSchema = false;
					UpdateFilterButton();
					UpdatePropertyGrid();
				}
			}
		}

		private void SelectionChanged(object sender, EventArgs e)
		{
			((ConnectionManager)ServiceManager.Connections).UpdateActiveConnection();
			UpdateWindowCaption();
			UpdateFilterButton();
			// A locked tree disables Refresh and Add Connection and enables Cancel.
			EnableButtonsOnRefreshStateChanged(!hierarchyControl.Locked);
			UpdatePropertyGrid();
		}

		private void NodeChanged(object sender, NodeEventArgs e)
		{
			// Only connection nodes affect the filter state and the caption.
			if (e.Node is IDataConnection)
			{
				UpdateFilterButton();
				UpdateWindowCaption();
			}
			UpdatePropertyGrid();
		}

		private void HierarchyControlLock(object sender, EventArgs e)
		{
			EnableButtonsOnRefreshStateChanged(false);
		}

		private void HierarchyControlUnlock(object sender, EventArgs e)
		{
			EnableButtonsOnRefreshStateChanged(true);
		}

		private void HierarchyControlHierarchyAdded(object sender, EventArgs e)
		{
			(sender as IHierarchy).NodeChanged += this.nodeChanged;
		}

		private void HierarchyControlHierarchyRemoved(object sender, EventArgs e)
		{
			(sender as IHierarchy).NodeChanged -= this.nodeChanged;
		}

		private void CanNavigateChanged(object sender, EventArgs e)
		{
			// Both buttons follow the tree's navigation history and start disabled.
			btForward.Enabled = hierarchyControl.CanNavigateForward;
			btBack.Enabled = hierarchyControl.CanNavigateBack;
		}
	}		
}
