/*
 * Shows a tool window listing Windows services that the user can add, remove, start, stop,
 * restart, refresh and link to data connections. The list is read from a per-user registry key
 * (product key plus "Services") in the constructor and is written back on dispose only when
 * Modified is set. Start, stop and restart all go through one reused ServiceManipulationOperation,
 * which runs Manipulate through a delegate; Manipulate sends list and selection updates back with
 * Invoke. The operation's Done, Failed and Completed handlers log the result and refresh the UI.
 * UpdateState recomputes which buttons are enabled after every change, and a PausePending status
 * stands for a restart.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql.Topics;
using JallaRel.DbTools.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using Microsoft.Win32;
using System.ServiceProcess;

namespace JallaRel.DbTools.MySql
{
	#region class MySqlServiceManagerControl

	/// <summary>
	/// Tool window control that holds the service list, its toolbar and popup menu, and the single
	/// asynchronous operation that changes service state.
	/// </summary>
	internal class MySqlServiceManagerControl : ToolWindowControl
	{
		#region private & protected members

		private System.ComponentModel.Container components = null;
		private Bar toolBar;
		private BarButtonItem btRestart;
		private BarButtonItem btRefresh;
		private BarButtonItem btAdd;
		private BarButtonItem btAssociations;
		private BarButtonItem btStart;
		private BarButtonItem btStop;
		private BarManager barManager;
		private BarAndDockingController barAndDockingController;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private ServiceListBox lbxServices;

		private System.Diagnostics.EventLog myLog = new System.Diagnostics.EventLog();
		private PopupMenu popupMenu;
		private BarButtonItem btPopupAdd;
		private BarButtonItem btPopupRemove;
		private BarButtonItem btPopupAssociations;
		private BarButtonItem btPopupProperties;
		private System.Drawing.Image StartImage;
		private System.Drawing.Image RestartImage;
		private System.Drawing.Image StopImage;
		private System.Drawing.Image AddImage;
		private System.Drawing.Image[] Images;
		/// <summary>
		/// Set whenever the list or a service's associations change; Dispose saves options only
		/// when this is true.
		/// </summary>
		private bool Modified;
		/// <summary>
		/// Seconds, turned into a TimeSpan for each WaitForStatus call, so one wait lasts at most
		/// 180 seconds.
		/// </summary>
		private const int WaitForStatusTimeout = 180; // 3 minutes
		/// <summary>
		/// Created on the first start, stop or restart and reused for every later one; null until
		/// then.
		/// </summary>
		private ServiceManipulationOperation Operation;
		/// <summary>
		/// The three delegates are built at the end of the constructor; the first two are passed to
		/// Invoke from Manipulate, and ManipulateProc is handed to the operation.
		/// </summary>
		private RefreshListDelegate RefreshListProc;
		private SetSelectedObjectDelagate SetSelectedObjectProc;
		private ManipulateDelegate ManipulateProc;

		#region Properties

		/// <summary>
		/// False before any operation has been created, true from Start until the operation reports
		/// IsDone.
		/// </summary>
		private bool OperationIsRunning
		{
			get { return Operation != null && !Operation.IsDone; }
		}

		#endregion

		#endregion

		#region public & protected members

		/// <summary>
		/// PausePending is never sent to a service here; Manipulate reads it as stop followed by
		/// start.
		/// </summary>
		public const ServiceControllerStatus RestartCommandStatus = ServiceControllerStatus.PausePending;

		#region Constructors / Destructors

		/// <summary>
		/// InitializeComponent must run first because every later step touches the designer-created
		/// items. The image array order (start, restart, stop, add) is shared with the list box and
		/// the add dialog. LoadOptions runs before UpdateState so the refresh button reflects the
		/// loaded entries.
		/// </summary>
		public MySqlServiceManagerControl()
		{
			InitializeComponent();
			Localize();
			barManager.Images = ServiceManager.ImageRepository.Images;
			btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
			btStart.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(8009);
			btStop.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(405);
			btAdd.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(8005);
			btRestart.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(8006);
			btAssociations.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(8001);
			StartImage = ServiceManager.ImageRepository.GetImage(8002);
			RestartImage = ServiceManager.ImageRepository.GetImage(8003);
			StopImage = ServiceManager.ImageRepository.GetImage(8004);
			AddImage = ServiceManager.ImageRepository.GetImage(19);
			Images = new Image[] { StartImage, RestartImage, StopImage, AddImage };
			lbxServices.Images = Images;
			SetStyle();
			LoadOptions();
			UpdateState();
			InitPopupMenu();
			HelpKeyword = HelpKeywords.ServiceMangerTool;

			RefreshListProc = new RefreshListDelegate(lbxServices.Refresh);
			ManipulateProc = new ManipulateDelegate(Manipulate);
			SetSelectedObjectProc = new SetSelectedObjectDelagate(SetSelectedObject);
		}

		/// <summary>
		/// A failed save is traced and swallowed so that the service entries are still closed and
		/// the components are still disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (Modified)
				{
					try
					{
						SaveOptions();
					}
					catch (Exception ex)
					{
						Tracer.WriteException(ex);
					}
				}

				foreach (MySqlServiceInfo si in lbxServices.Items)
					si.Close();

				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}
				if (this.components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#endregion

		#region private methods

		/// <summary>
		/// Matches the toolbar paint style to the host's visual style; any style other than Flat or
		/// Windows keeps the designer layout of the list.
		/// </summary>
		private void SetStyle()
		{
			VisualStyle vs = ServiceManager.Windows.Style;
			barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(vs);
			barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;

			if (vs == VisualStyle.Flat)
			{
				lbxServices.BorderStyle = BorderStyle.None;
				MiscUtils.SetToolWindowControlLayout(this, lbxServices);
			}
			else if (vs == VisualStyle.Windows)
			{
				lbxServices.BorderStyle = BorderStyle.Fixed3D;
				lbxServices.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// Returns false for a null service, when the current status cannot be read, or when the
		/// service is already in the requested state. For example, asking to stop a service that
		/// reports Stopped logs the message, refreshes the list and returns false. Restart
		/// (PausePending) skips the check entirely. A status read failure marks the entry
		/// SkipGettingStatus, logs it and shows the error.
		/// </summary>
		private bool TryManipulateService(MySqlServiceInfo svr, ServiceControllerStatus newStatus)
		{
			if (svr == null)
				return false;

			if (newStatus != ServiceControllerStatus.PausePending)
			{
				ServiceControllerStatus curStatus;

				try
				{
					svr.ServiceController.Refresh();
					curStatus = svr.ServiceController.Status;
				}
				catch (InvalidOperationException ex)
				{
					svr.SkipGettingStatus = true;
					ServiceManager.Output.OutputString("General", string.Format(MySqlSR.ServiceActionFailed, svr.ToString(), MySqlServiceInfo.GetStatusAction(newStatus)));
					lbxServices.Refresh();
					ServiceManager.Messages.ShowError(this, ex);
					return false;
				}

				if (newStatus == curStatus)
				{
					ServiceManager.Output.OutputString("General", MySqlSR.ServiceAlreadyInState);
					lbxServices.Refresh();
					UpdateState();
					return false;
				}
			}

			return true;
		}

		private void ManipulateService(MySqlServiceInfo svr, ServiceControllerStatus newStatus)
		{
			if (!TryManipulateService(svr, newStatus))
				return;

			// The event handlers are attached only when the operation is first created, so reusing
			// it never subscribes them twice.
			if (Operation == null)
			{
				Operation = new ServiceManipulationOperation();
				Operation.Done += new AsyncOperationEventHandler(Operation_Done);
				Operation.Failed += new AsyncExceptionEventHandler(Operation_Failed);
				Operation.Completed += new AsyncOperationEventHandler(Operation_Completed);
			}

			Operation.Manipulate = ManipulateProc;
			Operation.Service = svr;
			Operation.Status = newStatus;

			// UpdateState after Start disables the action buttons, because OperationIsRunning is
			// now true.
			Cursor = Cursors.WaitCursor;
			ServiceManager.Output.OutputString("General", string.Format(MySqlSR.ServiceAttempting, MySqlServiceInfo.GetStatusAction(newStatus), svr.ToString()));
			Operation.Start();
			UpdateState();
		}

		/// <summary>
		/// Handles three cases. Restart calls itself to stop and then to start. If the service is
		/// already moving toward the target (for example StartPending when Running is requested),
		/// it only waits, then marks the entry and throws if the target was not reached. Otherwise
		/// it sends Continue for a paused service or Start when Running is requested, and Stop in
		/// all other cases. It then refreshes the list and the property target through Invoke and
		/// waits up to the timeout.
		/// </summary>
		private void Manipulate(MySqlServiceInfo svr, ServiceControllerStatus newStatus)
		{
			if (newStatus == ServiceControllerStatus.PausePending)
			{
				Manipulate(svr, ServiceControllerStatus.Stopped);
				Manipulate(svr, ServiceControllerStatus.Running);

			}
			else if (newStatus == ServiceControllerStatus.Running && (svr.ServiceController.Status == ServiceControllerStatus.StartPending || svr.ServiceController.Status == ServiceControllerStatus.ContinuePending) ||
				     newStatus == ServiceControllerStatus.Stopped && svr.ServiceController.Status == ServiceControllerStatus.StopPending)
			{
				svr.ServiceController.WaitForStatus(newStatus, new TimeSpan(0, 0, WaitForStatusTimeout));
				svr.ServiceController.Refresh();
				if (svr.ServiceController.Status != newStatus)
				{
					svr.SkipGettingStatus = true;
					throw new Exception();
				}
			}
			else
			{
				try
				{
					if (newStatus == ServiceControllerStatus.Running)
					{
						if (svr.ServiceController.Status == ServiceControllerStatus.Paused)
							svr.ServiceController.Continue();
						else
							svr.ServiceController.Start();
					}
					else
						svr.ServiceController.Stop();

					svr.ServiceController.Refresh();
					Invoke(RefreshListProc);
					Invoke(SetSelectedObjectProc, new object[] { svr });
					svr.ServiceController.WaitForStatus(newStatus, new TimeSpan(0, 0, WaitForStatusTimeout));
				}
				catch (Exception ex)
				{
					// Exceptions leave this branch as DbToolsException, with the original kept as
					// the inner exception.
					if (!(ex is DbToolsException))
						ex = new DbToolsException(ex.Message, ex);
					throw ex;
				}
			}
		}

		/// <summary>
		/// Points the host window's property target at the service's browsable object, or clears it
		/// when no service is given.
		/// </summary>
		private void SetSelectedObject(MySqlServiceInfo svr)
		{
			if (svr != null)
				Window.SelectedObject = svr.GetBrowsableObject();
			else
				Window.SelectedObject = null;
		}

		#region Popup Menu

		/// <summary>
		/// Refresh needs at least one entry. Start, stop, restart and associations are all disabled
		/// with no selection or while an operation runs. Entries flagged SkipGettingStatus allow
		/// only associations. Start is disabled while Running or pending, and for a Paused service
		/// that cannot continue. Stop and restart require CanStop and a status other than Stopped
		/// or StopPending. If the status read throws, the entry is flagged and those three buttons
		/// keep their earlier values.
		/// </summary>
		private void UpdateState()
		{
			btRefresh.Enabled = lbxServices.Items.Count > 0;

			if (lbxServices.SelectedItem == null || OperationIsRunning)
			{
				btStart.Enabled = btStop.Enabled = btRestart.Enabled = btAssociations.Enabled = false;
				return;
			}

			btAssociations.Enabled = true;

			MySqlServiceInfo svr = (MySqlServiceInfo)lbxServices.SelectedItem;

			if (svr.SkipGettingStatus)
			{
				btStart.Enabled = btStop.Enabled = btRestart.Enabled = false;
				return;
			}

			ServiceControllerStatus currentStatus;
			try
			{
				currentStatus = svr.ServiceController.Status;
				btStart.Enabled = currentStatus != ServiceControllerStatus.Running &&
							 currentStatus != ServiceControllerStatus.StartPending &&
							 currentStatus != ServiceControllerStatus.ContinuePending &&
							 (currentStatus != ServiceControllerStatus.Paused || svr.ServiceController.CanPauseAndContinue);
				btStop.Enabled = btRestart.Enabled = svr.ServiceController.CanStop && currentStatus != ServiceControllerStatus.Stopped &&
							currentStatus != ServiceControllerStatus.StopPending;
			}
			catch (InvalidOperationException)
			{
				svr.SkipGettingStatus = true;
			}
		}

		#region Popup Menu

		/// <summary>
		/// The add and associations popup items reuse the toolbar buttons' image indexes, which the
		/// constructor has already set.
		/// </summary>
		private void InitPopupMenu()
		{
			popupMenu = new PopupMenu(barManager);
			btPopupAdd = new BarButtonItem(barManager, MySqlSR.ServiceAddMenu, btAdd.ImageIndex);
			btPopupAdd.ItemClick += new ItemClickEventHandler(btPopupAdd_ItemClick);
			btPopupAssociations = new BarButtonItem(barManager, MySqlSR.ServiceAssociatedConnectionsMenu, btAssociations.ImageIndex);
			btPopupAssociations.ItemClick += new ItemClickEventHandler(btPopupAssociations_ItemClick);
			btPopupProperties = new BarButtonItem(barManager, MySqlSR.ServicePropertiesMenu, ServiceManager.ImageRepository.GetImageIndex(210));
			btPopupProperties.ItemClick += new ItemClickEventHandler(btPopupProperties_ItemClick);
			btPopupRemove = new BarButtonItem(barManager, MySqlSR.ServiceRemoveMenu, ServiceManager.ImageRepository.GetImageIndex(209));
			btPopupRemove.ItemClick += new ItemClickEventHandler(btPopupRemove_ItemClick);

			popupMenu.AddItems(new BarItem[] { btPopupAdd, btPopupAssociations, btPopupRemove, btPopupProperties });
		}

		private void ShowPopupMenu(Point point)
		{
			((BarItemLink)btPopupProperties.Links[0]).BeginGroup = true;

			MySqlServiceInfo svr = lbxServices.SelectedItem as MySqlServiceInfo;
			// Add stays enabled even with no selection; the other items need a selected service.
			btPopupAssociations.Enabled = btPopupProperties.Enabled = btPopupRemove.Enabled = svr != null;
			popupMenu.ShowPopup(point);
		}

		#endregion

		#region Associations Dialog

		/// <summary>
		/// The dialog edits a copy, so Cancel leaves the associations untouched. On OK the original
		/// list is cleared and refilled in place, so the service entry keeps the same list object.
		/// </summary>
		private void ShowAssociationsDialog()
		{
			if (lbxServices.SelectedItem == null)
				return;

			ArrayList associations = ((MySqlServiceInfo)lbxServices.SelectedItem).AssociatedConnections;
			ArrayList newAssociations = new ArrayList(associations);

			if (MySqlServiceConnectionDialog.Show(newAssociations, this, 
				(MySqlServiceInfo)lbxServices.SelectedItem, lbxServices.Items) == DialogResult.OK)
			{
				associations.Clear();
				associations.AddRange(newAssociations);
				Modified = true;
			}
		}

		#endregion

		#endregion

		#region Options

		/// <summary>
		/// The whole Services subtree is deleted and rebuilt, so entries removed from the list also
		/// disappear from the registry. Each service gets one subkey named by GetName(true).
		/// </summary>
		private void SaveOptions()
		{
			string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];

			RegistryKey Key = Registry.CurrentUser.OpenSubKey(productKey + "Services");
			if (Key != null)
			{
				Key.Close();
				Registry.CurrentUser.DeleteSubKeyTree(productKey + "Services");
			}

			Key = Registry.CurrentUser.CreateSubKey(productKey + "Services");
			foreach (MySqlServiceInfo svr in lbxServices.Items)
			{
				using (RegistryKey gKey = Key.CreateSubKey(svr.GetName(true)))
				{
					svr.SaveOptions(gKey);
				}
			}
		}

		/// <summary>
		/// Each subkey becomes one service entry. An entry that fails to load is traced and
		/// skipped, and with no Services key the list stays empty.
		/// </summary>
		private void LoadOptions()
		{
			string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];

			RegistryKey regKey = Registry.CurrentUser.OpenSubKey(productKey + "Services");
			if (regKey == null)
				return;

			RegistryKey gKey;
			string[] keyNames = regKey.GetSubKeyNames();
			MySqlServiceInfo svr;

			foreach (string keyName in keyNames)
			{
				using (gKey = regKey.OpenSubKey(keyName))
				{
					try
					{
						svr = new MySqlServiceInfo(new ServiceController(), false);
						svr.LoadOptions(gKey, keyName);
						lbxServices.Items.Add(svr);

					}
					catch (Exception ex)
					{
						Tracer.WriteException(ex);
						continue;
					}
				}
			}
		}

		#endregion

		#region Manipulate Services

		/// <summary>
		/// New services that IsEqualTo an existing entry are closed, and the existing entry is
		/// selected instead. Modified is set on OK even if every returned service was a duplicate.
		/// The selection changes only when exactly one service came back.
		/// </summary>
		private void AddService()
		{
			IList services = new ArrayList();
			object selItem = null;

			if (MySqlServiceConnectionDialog.Show(services, this, Images) == DialogResult.OK)
			{
				foreach (MySqlServiceInfo si in services)
				{
					bool found = false;
					for (int i = 0; i < lbxServices.Items.Count; i++)
						if (si.IsEqualTo(lbxServices.Items[i] as MySqlServiceInfo))
						{
							found = true;
							si.Close();
							selItem = lbxServices.Items[i];
							break;
						}

					if (!found)
					{
						si.ShortName = false;
						lbxServices.Items.Add(si);
						selItem = si;
					}
				}

				Modified = true;
			}

			if (services.Count == 1)
				lbxServices.SelectedItem = selItem;

			UpdateState();
		}

		/// <summary>
		/// Keeps the selection at the same index when possible. For example, removing index 2 of
		/// three entries leaves two, so index 1 is selected. When the list becomes empty, the
		/// property target is cleared instead.
		/// </summary>
		private void RemoveService()
		{
			int idx = lbxServices.SelectedIndex;
			if (idx >= 0)
			{
				lbxServices.Items.RemoveAt(lbxServices.SelectedIndex);
				Modified = true;
			}

			if (idx <= lbxServices.Items.Count - 1)
				lbxServices.SelectedIndex = idx;
			else if (lbxServices.Items.Count > 0)
				lbxServices.SelectedIndex = lbxServices.Items.Count - 1;
			else
				SetSelectedObject(null);

			UpdateState();
		}

		/// <summary>
		/// Used for stop and restart: each associated connection is closed before the service state
		/// changes. The start button calls ManipulateService directly and closes nothing.
		/// </summary>
		private void StartService(MySqlServiceInfo svr, ServiceControllerStatus newStatus)
		{
			if (svr == null)
				return;

			// Close associated connections
			foreach (IDataConnection connection in svr.AssociatedConnections)
				connection.Close();

			ManipulateService(svr, newStatus);
		}

		#endregion

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// The list is sorted and owner-drawn, so entries appear alphabetically whatever order they
		/// were added in.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.toolBar = new DevExpress.XtraBars.Bar();
			this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
			this.btAdd = new DevExpress.XtraBars.BarButtonItem();
			this.btStart = new DevExpress.XtraBars.BarButtonItem();
			this.btStop = new DevExpress.XtraBars.BarButtonItem();
			this.btRestart = new DevExpress.XtraBars.BarButtonItem();
			this.btAssociations = new DevExpress.XtraBars.BarButtonItem();
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.lbxServices = new JallaRel.DbTools.MySql.ServiceListBox();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager
			// 
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btAdd,
            this.btAssociations,
            this.btRefresh,
            this.btStart,
            this.btStop,
            this.btRestart});
			this.barManager.MaxItemId = 7;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
			this.barManager.ShowScreenTipsInToolbars = true;
			// 
			// toolBar
			// 
			this.toolBar.BarName = "toolBar";
			this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAssociations),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btStart),
            new DevExpress.XtraBars.LinkPersistInfo(this.btStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRestart)});
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;
			// 
			// btRefresh
			// 
			this.btRefresh.Id = 0;
			this.btRefresh.Name = "btRefresh";
			this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);
			// 
			// btAdd
			// 
			this.btAdd.Id = 1;
			this.btAdd.Name = "btAdd";
			this.btAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAdd_ItemClick);
			// 
			// btStart
			// 
			this.btStart.Id = 3;
			this.btStart.Name = "btStart";
			this.btStart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStart_ItemClick);
			// 
			// btStop
			// 
			this.btStop.Id = 4;
			this.btStop.Name = "btStop";
			this.btStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStop_ItemClick);
			// 
			// btRestart
			// 
			this.btRestart.Id = 5;
			this.btRestart.Name = "btRestart";
			this.btRestart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRestart_ItemClick);
			// 
			// btAssociations
			// 
			this.btAssociations.Id = 2;
			this.btAssociations.Name = "btAssociations";
			this.btAssociations.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAssociations_ItemClick);
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PaintStyleName = "Office2003";
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			this.barAndDockingController.PropertiesBar.ScaleIcons = false;
			// 
			// lbxServices
			// 
			this.lbxServices.Location = new System.Drawing.Point(8, 8);
			this.lbxServices.Name = "lbxServices";
			this.lbxServices.Size = new System.Drawing.Size(272, 251);
			this.lbxServices.TabIndex = 0;
			this.lbxServices.IntegralHeight = false;
			this.lbxServices.Sorted = true;
			this.lbxServices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lbxServices.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lbxServices.DoubleClick += new System.EventHandler(this.lbxServices_DoubleClick);
			this.lbxServices.SelectedIndexChanged += new System.EventHandler(this.lbxServices_SelectedIndexChanged);
			this.lbxServices.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbxServices_KeyDown);
			this.lbxServices.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbxServices_MouseUp);
			// 
			// MySqlServiceManagerControl
			// 
			this.ClientSize = new System.Drawing.Size(536, 565);
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.Add(this.lbxServices);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "MySqlServiceManagerControl";
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#region Events

		private void btAdd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			AddService();
		}

		/// <summary>
		/// For entries flagged SkipGettingStatus, the machine and service names are saved before
		/// Close and written back after it, so the entry can be queried again. A successful status
		/// read clears the flag. A failure sets it and is traced, so one broken entry does not stop
		/// the loop.
		/// </summary>
		private void btRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			foreach (MySqlServiceInfo svr in lbxServices.Items)
				try
				{
					if (svr.SkipGettingStatus)
					{
						string machineName = svr.ServiceController.MachineName;
						string serviceName = svr.ServiceController.ServiceName;
						svr.Close();
						svr.ServiceController.MachineName = machineName;
						svr.ServiceController.ServiceName = serviceName;
					}

					svr.ServiceController.Refresh();
					svr.GetStatus();
					svr.SkipGettingStatus = false;
				}
				catch (Exception ex)
				{
					svr.SkipGettingStatus = true;
					Tracer.WriteException(ex);
				}

			lbxServices.Refresh();

			UpdateState();
		}

		private void btStart_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ManipulateService((MySqlServiceInfo)lbxServices.SelectedItem, ServiceControllerStatus.Running);
		}

		private void btStop_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			StartService((MySqlServiceInfo)lbxServices.SelectedItem, ServiceControllerStatus.Stopped);
		}

		/// <summary>
		/// Double-click follows the same enabled rule as the toolbar button, so it does nothing
		/// while an operation runs.
		/// </summary>
		private void lbxServices_DoubleClick(object sender, System.EventArgs e)
		{
			if (btAssociations.Enabled)
				ShowAssociationsDialog();
		}

		private void btAssociations_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ShowAssociationsDialog();
		}

		private void lbxServices_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateState();
			SetSelectedObject(lbxServices.SelectedItem as MySqlServiceInfo);
		}

		private void lbxServices_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Delete removes an entry only when one is selected and no operation is running.
			if (e.KeyCode == Keys.Delete)
				if (lbxServices.SelectedItem != null && !OperationIsRunning)
					RemoveService();
		}

		private void btPopupAdd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			AddService();
		}

		private void btPopupAssociations_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ShowAssociationsDialog();
		}

		/// <summary>
		/// Only brings the property browser forward; the selection change has already set its
		/// object.
		/// </summary>
		private void btPopupProperties_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ServiceManager.PropertyBrowser.Window.Activate();
		}

		private void btPopupRemove_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			RemoveService();
		}

		/// <summary>
		/// Right-click selects the entry under the pointer before opening the menu. Over empty
		/// space IndexFromPoint returns -1, so the current selection is kept.
		/// </summary>
		private void lbxServices_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && !OperationIsRunning)
			{
				Point p = new Point(e.X, e.Y);
				int i = lbxServices.IndexFromPoint(p);
				if (i > -1 && i < lbxServices.Items.Count)
					lbxServices.SelectedIndex = i;

				ShowPopupMenu(lbxServices.PointToScreen(p));
			}
		}


		/// <summary>
		/// Restores the cursor, sets the changed service as the property target and re-enables the
		/// buttons through UpdateState.
		/// </summary>
		private void Operation_Done(object sender, AsyncOperationEventArgs e)
		{
			lbxServices.Refresh();
			Cursor = Cursors.Arrow;

			SetSelectedObject(((ServiceManipulationOperation)e.AsyncOperation).Service);
			ServiceManager.PropertyBrowser.UpdateSelectedObject();

			UpdateState();
		}

		private void Operation_Failed(object sender, AsyncExceptionEventArgs e)
		{
			ServiceManipulationOperation asyncOperation = e.AsyncOperation as ServiceManipulationOperation;

			// Logs the action that was requested, derived from the operation's Status, and then
			// hands the exception to the host.
			ServiceManager.Output.OutputString("General", string.Format(MySqlSR.ServiceActionFailed, asyncOperation.Service.ToString(), MySqlServiceInfo.GetStatusAction(asyncOperation.Status)));
			ServiceManager.HandleException(sender, e.Exception);
		}

		private void Operation_Completed(object sender, AsyncOperationEventArgs e)
		{
			ServiceManipulationOperation asyncOperation = e.AsyncOperation as ServiceManipulationOperation;

			// A restart is reported as Running, since PausePending is only the restart marker and
			// never a real target state.
			ServiceManager.Output.OutputString("General", string.Format(MySqlSR.ServiceActionSucceeded, asyncOperation.Service.ToString(), MySqlServiceInfo.GetStatusText(asyncOperation.Status == ServiceControllerStatus.PausePending ? ServiceControllerStatus.Running : asyncOperation.Status)));
		}

		private void btRestart_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			StartService((MySqlServiceInfo)lbxServices.SelectedItem, ServiceControllerStatus.PausePending);
		}

		#endregion

		#region Localization

		/// <summary>
		/// Sets the toolbar hints and title from resources; the popup items get their texts in
		/// InitPopupMenu instead.
		/// </summary>
		private void Localize()
		{
			btRestart.Hint = MySqlRes.MySqlServiceManagerControl_btRestartHint;
			btRefresh.Hint = MySqlRes.MySqlServiceManagerControl_btRefreshHint;
			btAdd.Hint = MySqlRes.MySqlServiceManagerControl_btAddHint;
			btAssociations.Hint = MySqlRes.MySqlServiceManagerControl_btAssociationsHint;
			btStart.Hint = MySqlRes.MySqlServiceManagerControl_btStartHint;
			btStop.Hint = MySqlRes.MySqlServiceManagerControl_btStopHint;

			toolBar.Text = MySqlRes.MySqlServiceManagerControl_toolBarText;
		}

		#endregion
	}

	#endregion
}
