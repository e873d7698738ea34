/*
 * Hosts a MySQL variables grid in a tool window with a toolbar that switches between system and
 * status variables, refreshes, groups by category and exports. The control follows a connection
 * support object, subscribes to its login-change event and pushes the connection into the grid on
 * each change. Connecting can be deferred: ConnectOnActivate arms a flag, and the first activation
 * of this window while the grid is empty consumes it. UpdateLayout keeps the toolbar buttons
 * enabled only while a connection is present, and keeps Export enabled only while the grid holds
 * data.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraBars;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlHealthControl : ToolWindowControl, IConnectable, IClipboardUser
	{
		#region Campos privados
		private System.ComponentModel.Container components;
		private DevExpress.XtraBars.Bar toolBar;
		private DevExpress.XtraBars.BarButtonItem btRefresh;
		private DevExpress.XtraBars.BarCheckItem btGroupByCategory;
		private DevExpress.XtraBars.BarButtonItem btExport;
		private DevExpress.XtraBars.BarButtonItem btSystem;
		private DevExpress.XtraBars.BarButtonItem btStatus;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.BarAndDockingController dockingController;
		private DevExpress.XtraBars.BarDockControl barDockControl1;
		private DevExpress.XtraBars.BarDockControl barDockControl2;
		private DevExpress.XtraBars.BarDockControl barDockControl3;
		private DevExpress.XtraBars.BarDockControl barDockControl4;
		private MySqlVariablesControl control;
		private IDataConnectionSupport connectionSupport;
		private EventHandler eventHandler;
		private bool performConnect;
		#endregion

		#region Constructors
		/// <summary>
		/// InitializeComponent must run first because every later step uses the grid and bar items
		/// it creates.
		/// </summary>
		public MySqlHealthControl()
		{
			InitializeComponent();
			LoadLanguage();
            // Contexto de ayuda
            HelpKeyword = control.HelpKeyword;
			ServiceManager.Windows.WindowActivated += OnWindowActivated;
			// The handler exists before ConnectionSupport subscribes it to the current connection below.
			eventHandler = new EventHandler(OnLogin);
			IDataConnection conn = ServiceManager.Connections.CurrentConnection;
			// A current connection is adopted only when its provider GUID matches this MySQL
			// module's.
			if (conn != null && conn.Provider == Provider)
				ConnectionSupport = conn.ConnectionSupport;
			barManager.Images = ServiceManager.ImageRepository.Images;
			btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
			btExport.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1004);
			btGroupByCategory.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(8008);
			btSystem.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1712);
			// The Status button reuses the System button's image.
			btStatus.ImageIndex = btSystem.ImageIndex;
			VisualStyle style = ServiceManager.Windows.Style;
			dockingController.PaintStyleName = WinUtils.GetDevExpressStyle(style);
			dockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			dockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			// Other styles keep the four-side anchoring set in InitializeComponent.
			if (style == VisualStyle.Office)
			{
				MiscUtils.SetToolWindowControlLayout(this, control);
			}
			else if (style == VisualStyle.Pure)
				control.Dock = DockStyle.Fill;
			control.SetBarManager(barManager);
			UpdateLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The bar manager is nulled after disposal so a repeated Dispose skips it.
				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// On a real change, unhooks the login handler from the old connection and hooks it to the
		/// new one. Both casts require a DataConnectionSupport, so any other implementation throws.
		/// UpdateLayout runs even when the value is unchanged.
		/// </summary>
		public new IDataConnectionSupport ConnectionSupport
		{
			get {return connectionSupport;}
			set
			{
				if (connectionSupport != value)
				{
					if (connectionSupport != null)
						((DataConnectionSupport) connectionSupport).SecurityHierarchy.SecurityObject.LoginChange -= eventHandler;
					connectionSupport = value;
					if (connectionSupport != null)
						((DataConnectionSupport) connectionSupport).SecurityHierarchy.SecurityObject.LoginChange += eventHandler;
					// Connecting is allowed only while this window is visible and able to take
					// focus.
					control.AllowConnecting = Visible && CanFocus;
					control.ConnectionSupport = value;
				}
				UpdateLayout();
			}
		}

        public Guid Provider
		{
			get
			{
				return MySqlProviderModule.Instance.GetType().GUID;
			}
		}
		#endregion

		#region Miembros públicos

		public bool AllowChangeConnection
		{
			get {return true;}
		}

		/// <summary>
		/// The getter reports the grid's flag, while the setter also arms performConnect for
		/// OnWindowActivated.
		/// </summary>
		public bool ConnectOnActivate
		{
			get {return control.AllowConnecting;}
			set
			{
				performConnect = value;
				control.AllowConnecting = value;
			}
		}

		/// <summary>
		/// Saves the grid's state when the window closes or its connection is being deleted.
		/// </summary>
		public void OnClosing()
		{
			control.Save();
		}

		public void OnConnectionChanging(bool deleting)
		{
			if (deleting)
				OnClosing();
		}

		/// <summary>
		/// Copy is offered only while the grid itself is the active control.
		/// </summary>
		public bool CanCopy
		{
			get {return ActiveControl == control && control.CanCopy;}
		}

		public void Copy()
		{
			control.Copy();
		}

		/// <summary>
		/// Cut and paste are never offered, so their methods do nothing.
		/// </summary>
		public bool CanPaste
		{
			get {return false;}
		}

		public void Cut()
		{
		}

		public bool CanCut
		{
			get {return false;}
		}

		public void Paste()
		{
		}

		#endregion

		#region Miembros privados

		/// <summary>
		/// Re-pushes the same connection support into the grid so it reloads, then refreshes button
		/// states.
		/// </summary>
		private void OnConnectionChanged()
		{
			control.ConnectionSupport = connectionSupport;
			UpdateLayout();
		}

		private void UpdateLayout()
		{
			btStatus.Enabled =
				btSystem.Enabled =
				btRefresh.Enabled =
				btGroupByCategory.Enabled = !(connectionSupport == null);
			btExport.Enabled = control.HasData;
			
		}

		/// <summary>
		/// Wires the bar manager, toolbar and five buttons, and sets System as the initially
		/// pressed check button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.control = new JallaRel.DbTools.MySql.MySqlVariablesControl();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.toolBar = new DevExpress.XtraBars.Bar();
			this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
			this.btExport = new DevExpress.XtraBars.BarButtonItem();
			this.btGroupByCategory = new DevExpress.XtraBars.BarCheckItem();
			this.btSystem = new DevExpress.XtraBars.BarButtonItem();
			this.btStatus = new DevExpress.XtraBars.BarButtonItem();
			this.dockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dockingController)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager
			// 
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
																																		this.toolBar});
			this.barManager.Controller = this.dockingController;
			this.barManager.DockControls.Add(this.barDockControl1);
			this.barManager.DockControls.Add(this.barDockControl2);
			this.barManager.DockControls.Add(this.barDockControl3);
			this.barManager.DockControls.Add(this.barDockControl4);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																																				 this.btSystem,
																																				 this.btStatus,
																																				 this.btRefresh,
																																				 this.btGroupByCategory,
																																				 this.btExport});
			this.barManager.MaxItemId = 4;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Unfold;
			// 
			// toolBar
			// 
			this.toolBar.BarName = "toolBar";
			this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																																												 new DevExpress.XtraBars.LinkPersistInfo(this.btSystem),
																																												 new DevExpress.XtraBars.LinkPersistInfo(this.btStatus),
																																												 new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh, true),
																																												 new DevExpress.XtraBars.LinkPersistInfo(this.btGroupByCategory),
																																												 new DevExpress.XtraBars.LinkPersistInfo(this.btExport)});
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;
			// 
			// btRefresh
			// 
			this.btRefresh.Id = 2;
			this.btRefresh.Name = "btRefresh";
			this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);
			// 
			// btExport
			// 
			this.btExport.Id = 4;
			this.btExport.Name = "btExport";
			this.btExport.Enabled = false;
			this.btExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btExport_ItemClick);
			// 
			// btGroupByCategory
			// 
			this.btGroupByCategory.Id = 3;
			this.btGroupByCategory.Name = "btGroupByCategory";
			this.btGroupByCategory.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.btGroupByCategory_CheckedChanged);
			// 
			// btSystem
			// 
			this.btSystem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btSystem.Down = true;
			this.btSystem.Id = 0;
			this.btSystem.Name = "btSystem";
			this.btSystem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btSystem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSystem_ItemClick);
			// 
			// btStatus
			// 
			this.btStatus.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btStatus.Id = 1;
			this.btStatus.Name = "btStatus";
			this.btStatus.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btStatus.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStatus_ItemClick);
			// 
			// dockingController
			// 
			this.dockingController.PaintStyleName = "Office2003";
			this.dockingController.PropertiesBar.AllowLinkLighting = false;
			this.dockingController.PropertiesBar.ScaleIcons = false;
			// 
			// control
			// 
			this.control.Name = "variables";
			this.control.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			// 
			// MySqlHealthControl
			// 
			this.ClientSize = new System.Drawing.Size(536, 565);
			this.Controls.Add(this.barDockControl3);
			this.Controls.Add(this.barDockControl4);
			this.Controls.Add(this.barDockControl2);
			this.Controls.Add(this.barDockControl1);
			this.Controls.Add(this.control);
			this.Name = "MySqlHealthControl";
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dockingController)).EndInit();
			this.ResumeLayout(false);
		}

		private void LoadLanguage()
		{
      btSystem.Caption = MySqlRes.MySqlHealthControl_btSystemCaption;
      btStatus.Caption = MySqlRes.MySqlHealthControl_btStatusCaption;

      toolBar.Text = MySqlRes.MySqlHealthControl_toolBarText;

      btRefresh.Hint = MySqlRes.MySqlHealthControl_btRefreshHint;
      btGroupByCategory.Hint = MySqlRes.MySqlHealthControl_btGroupByCategoryHint;
      btExport.Hint = MySqlRes.MySqlHealthControl_btExportHint;
    }

		/// <summary>
		/// Fires once per arming: it needs this window, an armed flag, permission to connect and an
		/// empty grid, and it clears the flag before connecting.
		/// </summary>
		private void OnWindowActivated(IWindow sender)
		{
			if (sender == Window && performConnect && control.AllowConnecting)
			{
				if (!control.HasData)
				{
					performConnect = false;
					OnConnectionChanged();
				}
			}
		}

		private void OnLogin(object sender, EventArgs e)
		{
			OnConnectionChanged();
		}

		/// <summary>
		/// Export availability is re-evaluated after the refresh because the fetch may leave the
		/// grid empty or filled.
		/// </summary>
		private void btRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			control.RefreshVars(true);
			btExport.Enabled = control.HasData;
		}

		private void btExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			control.Export();
		}

		#endregion

    private void btGroupByCategory_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      control.GroupByCategory = btGroupByCategory.Checked;
    }

    /// <summary>
    /// Check-style buttons toggle on click, so both states are forced here to make the pair act
    /// like radio buttons. Reload happens only when the type really changes.
    /// </summary>
    private void btSystem_ItemClick(object sender, ItemClickEventArgs e)
    {
      btSystem.Down = true;
      btStatus.Down = false;
      if (control.VariablesType != ServerVariablesType.System)
      {
        control.VariablesType = ServerVariablesType.System;
        HelpKeyword = control.HelpKeyword;
        control.RefreshVars(true, false);
      }
    }

    private void btStatus_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The grid gets Post before its type changes. Clicking Status while it is already active
      // just re-presses the button that the click toggled off.
      if (control.VariablesType != ServerVariablesType.Status)
      {
        btStatus.Down = false;
        control.Post();
        control.VariablesType = ServerVariablesType.Status;
        btStatus.Down = true;
        btSystem.Down = false;
        HelpKeyword = control.HelpKeyword;
        control.RefreshVars(true, false);
      }
      else
        btStatus.Down = true;
    }
  }

}
