/*
 * Database explorer tool window: a hierarchy tree with a toolbar for navigating back and forward,
 * adding a connection, refreshing, cancelling and filtering. Events from the hierarchy control
 * (selection, lock and unlock, hierarchies added or removed, navigation state) drive which buttons
 * are enabled, the window caption and the object shown for browsing. The filter button switches
 * ShowAllObjects on the current connection, closes it and reopens it to the previously selected
 * path. During that switch, inRefresh and refreshNode make GetSelectedNode return the saved node
 * instead of the tree's selection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;
using Borland.Studio.ToolsAPI;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using JallaRel.DbTools;
using Crownwood.DotNetMagic.Controls;

	internal class ExplorerControl : JallaRel.DbTools.Controls.ToolWindowControl, IClipboardUser
	{
		private System.ComponentModel.IContainer components;
		private JallaRel.DbTools.Controls.HierarchyControl hierarchyControl;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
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
		/// True only while btFilter_ItemClick runs. It disables the filter button and redirects
		/// GetSelectedNode.
		/// </summary>
		private bool inRefresh=false;
		private JallaRel.DbTools.INode refreshNode=null;
		/// <summary>
		/// Kept in a field so the delegate attached in HierarchyControl_HierarchyAdded is the one
		/// detached in HierarchyControl_HierarchyRemoved.
		/// </summary>
		private NodeEventHandler treeRefreshHandler;

		public ExplorerControl()
		{
			int traceId = Tracer.Enter("ExplorerControl");
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
         InitResources();
         
         HelpKeyword = CommonHelpKeywords.Explorer;

         VisualStyle style = ServiceManager.Windows.Style;
				
         // The toolbar paint style follows the host's visual style. Look-and-feel is forced to 3D,
         // separately from the default skin.
         barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(style);
         barAndDockingController.LookAndFeel.UseDefaultLookAndFeel=false;
         barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;

         MiscUtils.SetToolWindowControlLayout(this, hierarchyControl);
      
         // init images
         barManager.Images=ServiceManager.ImageRepository.Images;
         btAddConnection.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(206);
         btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
         btCancel.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(208);
         btFilter.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(218);
         btBack.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1200);
         btForward.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1201);

         // Only created here. It is attached to a hierarchy when HierarchyControl_HierarchyAdded
         // fires.
         treeRefreshHandler = new NodeEventHandler(treeRefreshHandler_NodeChanged);
         
         Tracer.Leave(traceId);
		}

      public override string ShortcutContext 
      {
		  get 
		  {
			  return "DatabaseExplorer";
		  }
	  }
		
      /// <summary>
      /// The bar manager is disposed explicitly and nulled, so a second Dispose call does not touch
      /// it again.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing )
         {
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

		#region IClipboardUser Members

		public void Activate()
		{
		}

		public IHierarchyWindow GetHierarchyWindow()
		{
			return hierarchyControl;
		}
		
		/// <summary>
		/// While the filter switch rebuilds the tree, the saved node stands in for the selection,
		/// which can be empty at that point. Otherwise the first selected node is used, or null.
		/// </summary>
		private JallaRel.DbTools.INode GetSelectedNode()
		{
			if (inRefresh)
				return refreshNode;
			if (hierarchyControl.SelectedNodes.Length>0)
				return hierarchyControl.SelectedNodes[0];
			return null;
		}

		public bool CanCopy
		{
			get
			{
				// False while a node label is being edited, and false when nothing is selected.
				return (GetSelectedNode()!=null)&&(hierarchyControl.EditNode==null);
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

		/// <summary>
		/// A node's data object is preferred and its text is the fallback. With no node, an empty
		/// string is placed on the clipboard. The true argument keeps the data after the
		/// application exits, and clipboard failures are only traced.
		/// </summary>
		public void Copy()
		{
			INode node = GetSelectedNode();
			object data = "";
			if (node!=null)
			{
				if (node.HasDataObject)
				{
					IDataObject obj=node.CreateDataObject();
					if (obj!=null)
						data = obj;
				}
				else
					data = node.Text;
			}
			try
			{
				Clipboard.SetDataObject(data, true);
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
		}

		public void Cut()
		{
		}

		public void Paste()
		{
		}

		#endregion

		private void UpdateCaption()
		{
         ConnectionAdapter manager = ServiceManager.Connections as ConnectionAdapter;
			// Produces "<caption> - <connection name>" while a connection is current, otherwise
			// the plain caption.
			if (manager.CurrentConnection != null)
				Window.FullCaption = Window.Caption + " - " + manager.CurrentConnection.Name;
			else
				Window.FullCaption = Window.Caption;
		}
      
      private void InitResources()
      {
         btBack.Hint = DialogTexts.NavigateBackHint;
         btBack.Caption = DialogTexts.NavigateBackCaption;
         btForward.Hint = DialogTexts.NavigateForwardHint;
         btForward.Caption = DialogTexts.NavigateForwardCaption;
         btFilter.Caption = DialogTexts.FilterCaption;
         btFilter.Hint = DialogTexts.FilterHint;
         btRefresh.Hint = DialogTexts.RefreshHint;
         btRefresh.Caption = DialogTexts.RefreshCaption;
         btCancel.Hint = DialogTexts.CancelHint;
         btCancel.Caption = DialogTexts.CancelCaption;
         btAddConnection.Hint = DialogTexts.AddConnectionHint;
         toolBar.Text = DialogTexts.ToolbarCaption;      
      }

		/// <summary>
		/// idle is true when the hierarchy is not locked. A selected connection needs IsValid to
		/// enable Refresh or Cancel; any other node only needs to exist. Refresh is on only when
		/// idle and Cancel only when busy. btAddConnection must be set before UpdateFilter, which
		/// reads it.
		/// </summary>
		private void SetOperation(bool idle)
		{
			bool enableCancel = (GetSelectedNode() is JallaRel.DbTools.IDataConnection) ? ((JallaRel.DbTools.IDataConnection)GetSelectedNode()).IsValid : (GetSelectedNode() != null);
			btRefresh.Enabled = idle && enableCancel;
         btCancel.Enabled = !idle && enableCancel;
         btAddConnection.Enabled = idle;

			UpdateFilter();
		}


		private void UpdateBrowseObject()
		{
			INode node = GetSelectedNode();
			if (node == null)
				Window.SelectedObject = null;
			else 
				Window.SelectedObject = node.GetBrowseObject();
		}

		/// <summary>
		/// The filter needs no switch in progress, an idle tree (btAddConnection enabled) and a
		/// selection under a connection node. Its check mark mirrors that connection's
		/// ShowAllObjects.
		/// </summary>
		private void UpdateFilter()
		{
			bool enable = !this.inRefresh;
         if (enable)
         {
            JallaRel.DbTools.IDataConnection conn = hierarchyControl.GetTopLevelNode(GetSelectedNode())
               as JallaRel.DbTools.IDataConnection;
         
            enable = !this.inRefresh && btAddConnection.Enabled && (conn != null);
			   btFilter.Checked = conn != null && conn.ShowAllObjects;
         }
		   btFilter.Enabled = enable;
		}

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
         this.barManager = new DevExpress.XtraBars.BarManager();
         this.toolBar = new DevExpress.XtraBars.Bar();
         this.btAddConnection = new DevExpress.XtraBars.BarButtonItem();
         this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
         this.btCancel = new DevExpress.XtraBars.BarButtonItem();
         this.btFilter = new DevExpress.XtraBars.BarCheckItem();
         this.btBack = new DevExpress.XtraBars.BarButtonItem();
         this.btForward = new DevExpress.XtraBars.BarButtonItem();
         this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
         this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
         this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
         this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
         this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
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
         this.hierarchyControl.SelectionChanged += new System.EventHandler(this.HierarchyControl_SelectionChanged);
         this.hierarchyControl.Lock += new System.EventHandler(this.HierarchyControl_Lock);
         this.hierarchyControl.Unlock += new System.EventHandler(this.HierarchyControl_Unlock);
         this.hierarchyControl.HierarchyAdded += new System.EventHandler(this.HierarchyControl_HierarchyAdded);
         this.hierarchyControl.HierarchyRemoved += new System.EventHandler(this.HierarchyControl_HierarchyRemoved);
         this.hierarchyControl.CanNavigateChanged += new System.EventHandler(this.hierarchyControl_CanNavigateChanged);
         // 
         // barManager
         // 
         this.barManager.AllowCustomization = false;
         this.barManager.AllowShowToolbarsPopup = false;
         this.barManager.AllowQuickCustomization = false;
         this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                                                                        this.toolBar});
         this.barManager.Controller = this.barAndDockingController;
         this.barManager.DockControls.Add(this.barDockControlLeft);
         this.barManager.DockControls.Add(this.barDockControlRight);
         this.barManager.DockControls.Add(this.barDockControlBottom);
         this.barManager.DockControls.Add(this.barDockControlTop);
         this.barManager.Form = this;
         this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                                                                             this.btBack,
                                                                             this.btForward,
                                                                             this.btAddConnection,
                                                                             this.btRefresh,
                                                                             this.btCancel,
                                                                             this.btFilter});
         this.barManager.MaxItemId = 4;
         this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.SlideVerticalNegative;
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
                                                                      this.barDockControlBottom,
                                                                      this.barDockControlTop,
                                                                      this.barDockControlRight,
                                                                      this.barDockControlLeft});
         this.Name = "ExplorerControl";
         ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
         this.ResumeLayout(false);

      }
		#region Event handlers

      private void btAddConnection_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
      	ServiceManager.Connections.PromptAndAddConnection();
      }

      private void btRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
      	hierarchyControl.RefreshNode();
      }

      /// <summary>
      /// Cancel is greyed out at once, without waiting for the Unlock event.
      /// </summary>
      private void btCancel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         hierarchyControl.CancelOperation();
         btCancel.Enabled = false;
      }

      private void btBack_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         hierarchyControl.NavigateBack();
   }

      private void btForward_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
   	   	hierarchyControl.NavigateForward();
      }

      /// <summary>
      /// Acts on ServiceManager's current connection, not the selected node. Any exception,
      /// including the unsupported-schema one, is shown to the user, and the finally block restores
      /// the tree and the buttons.
      /// </summary>
      private void btFilter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
   {
		JallaRel.DbTools.IDataConnection conn = ServiceManager.Connections.CurrentConnection;
		if (conn != null)
		{
			ServiceManager.Wait.Start();
			try
			{
				// Set before UpdateFilter, so the filter button is disabled and repainted
				// immediately while the tree is rebuilt.
				this.refreshNode = GetSelectedNode();
				this.inRefresh = true;
				UpdateFilter();
				btFilter.Refresh();
				this.hierarchyControl.BeginUpdate();
			
				bool showAll = conn.ShowAllObjects;
				// Leaving show-all mode requires the connection to report CanShowCurrentSchema.
				if (showAll && !(bool)conn.ConnectionSupport.GetProperty("CanShowCurrentSchema"))
					throw new DbToolsException(ErrorsRes.NotSupportCurrentUser);
						
				// The new setting is taken from the check item's current Checked state.
				conn.ShowAllObjects = this.btFilter.Checked;
				
				// Lets the tree have no selection while the connection is closed and reopened.
				this.hierarchyControl.AllowHasNoSelection=true;
				if (conn.IsOpen || conn.IsExpanded)
				{
					INode selectedNode = null;
					string savePath = "";
					// A path is saved only for grouped connections. Otherwise the selection falls
					// back to the connection node.
					if (conn.GroupObjects)
					{
						if (hierarchyControl.SelectedNodes.Length>0)
							selectedNode = hierarchyControl.SelectedNodes[0];
						if (selectedNode!=null)
							savePath = hierarchyControl.GetNodePath(GetHierarchyWindow().SelectedNodes[0]);
					}
				
				
					ConnectionAdapter manager = ServiceManager.Connections as ConnectionAdapter;
					// The connection is closed so that it is rebuilt with the new setting.
					manager.CloseConnectionInt(conn, conn.IsExpanded);
				
					if (savePath!="")
					{
						// Paths use '\x1' separators. The first segment (the connection) is
						// dropped, then a leading database segment is added or removed. For
						// example, "C\x1Tables\x1T" becomes "Tables\x1T", and then
						// "<Database>\x1Tables\x1T" when switching to show all objects. Going the
						// other way, "C\x1D\x1Tables\x1T" becomes "Tables\x1T".
						int index = savePath.IndexOf('\x1');
						savePath = savePath.Substring(index+1);
                  if (conn.ShowAllObjects)
                     savePath = conn.ConnectionSupport.Database + '\x1' + savePath;
                  else
                     savePath = savePath.Remove(0, savePath.IndexOf('\x1') + 1);
						
						// If the old path no longer exists, the connection is expanded and becomes
						// the selection.
						selectedNode = conn.GetNestedHierarchy().ExpandPath(savePath, false, true);
						if (selectedNode == null)
							hierarchyControl.ExpandNode(conn);
					}
					if (selectedNode == null)
						selectedNode = conn;

					hierarchyControl.SelectNode(selectedNode, true);
				}
				else
				{
					ConnectionAdapter manager = ServiceManager.Connections as ConnectionAdapter;
					manager.CloseConnectionInt(conn, false);
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
			finally
			{
				// inRefresh is cleared before UpdateFilter, so the filter button can be enabled
				// again. The browse object is then updated from the real selection.
				ServiceManager.Wait.Stop();
				hierarchyControl.AllowHasNoSelection=false;
				this.hierarchyControl.EndUpdate();
				this.refreshNode = null;
				this.inRefresh = false;
				UpdateFilter();
				UpdateBrowseObject();
			}
		}
	}

		/// <summary>
		/// Pending connection changes are checked before the caption, filter, buttons and browse
		/// object are refreshed.
		/// </summary>
		private void HierarchyControl_SelectionChanged(object sender, System.EventArgs e)
		{
         ((ConnectionAdapter)ServiceManager.Connections).CheckChanges();         		
			UpdateCaption();
			UpdateFilter();
			SetOperation(!this.hierarchyControl.Locked);
			UpdateBrowseObject();
		}

      /// <summary>
      /// Changes to a connection node can alter its name and filter state. A change to any node
      /// refreshes the browse object.
      /// </summary>
      private void treeRefreshHandler_NodeChanged(object sender, NodeEventArgs e)
      {
         if (e.Node is JallaRel.DbTools.IDataConnection)
         {
            UpdateFilter();
            UpdateCaption();
         }
         UpdateBrowseObject();
      }
		
      private void HierarchyControl_Lock(object sender, System.EventArgs e)
		{
			SetOperation(false);
		}

		private void HierarchyControl_Unlock(object sender, System.EventArgs e)
		{
			SetOperation(true);
		}

		private void HierarchyControl_HierarchyAdded(object sender, System.EventArgs e)
		{
			(sender as JallaRel.DbTools.IHierarchy).NodeChanged += treeRefreshHandler;
		}

		private void HierarchyControl_HierarchyRemoved(object sender, System.EventArgs e)
		{
			(sender as JallaRel.DbTools.IHierarchy).NodeChanged -= treeRefreshHandler;
		}

		/// <summary>
		/// Back and Forward are enabled from the hierarchy's navigation history.
		/// </summary>
		private void hierarchyControl_CanNavigateChanged(object sender, EventArgs e)
		{
			this.btForward.Enabled=hierarchyControl.CanNavigateForward;
			this.btBack.Enabled = hierarchyControl.CanNavigateBack;
		}
		#endregion

	}
