/*
 * A modal dialog with two modes, told apart throughout by whether btGetServices is visible. In
 * service mode it lists the Windows services on a local or remote host and copies the user's
 * selection into the caller's list. In connection mode it lets the user check MySQL data
 * connections for one service, and disables connections already tied to other services. Services
 * load on a worker thread that stores its results in a per-thread table and posts finished, error
 * and closed callbacks to the UI through a marshal control. Each callback is ignored unless it
 * comes from the current m_thread.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using System.ServiceProcess;
using System.ComponentModel;
using System.ComponentModel.Design;

using Microsoft.Win32;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Vs.Common;

namespace JallaRel.DbTools.MySql
{
	#region MySqlServiceConnectionDialog class
	
	internal class MySqlServiceConnectionDialog : SizeableDialog
	{
		#region Constructors

		/// <summary>
		/// Connection mode: hides the host box and service list and shows the read-only service
		/// name and the connection list. On OK, chosen receives the checked connection objects.
		/// </summary>
		public static DialogResult Show(IList chosen, IWin32Window owner, MySqlServiceInfo info, IList allServices)
		{
			MySqlServiceConnectionDialog dialog = new MySqlServiceConnectionDialog();
			dialog.SetMinimal(false);
			dialog.m_allServices = allServices;
			dialog.m_serviceInfo = info;
			dialog.edService.Text = info.ToString();
			
			dialog.btGetServices.Visible = false;
			dialog.lbHost.Text = MySqlSR.ServiceHostText;
			dialog.lbServices.Text = MySqlSR.ServiceServicesText;
			
			dialog.Text = MySqlSR.ServiceText;
			dialog.chkShowAll.Visible = false;
			dialog.m_chosen = chosen;
			return dialog.ShowDialog(owner);
		}

		/// <summary>
		/// Service mode. The host MRU list is loaded before the modal loop and saved after it
		/// returns, whatever the result.
		/// </summary>
		public static DialogResult Show(IList chosen, IWin32Window owner, Image[] images)
		{
			MySqlServiceConnectionDialog dialog = new MySqlServiceConnectionDialog();
			dialog.SetMinimal(true);
			dialog.m_allServices = new ArrayList();
			dialog.lbxServices.Images = images;
			dialog.m_chosen = chosen;
			
			dialog.LoadHostMruList();
			DialogResult res = dialog.ShowDialog(owner);
			dialog.SaveHostMruList();
			
			return res;
		}
		
		/// <summary>
		/// A load thread gets this name only when LoadServices is called with errors false, and
		/// LoadServicesError reports only threads that carry it. So the automatic first load on
		/// activation fails silently, while loads the user starts do report errors.
		/// </summary>
		const string ThreadErrorsShowName = "ShowErrors";

		MySqlServiceConnectionDialog()
		{
			InitializeComponent();
			LocalizeStrings();
			LayoutInfo = LayoutInfo.Size | LayoutInfo.Location;
			
			// The delegates are built once so every BeginInvoke from a worker can reuse them.
			m_closeHandler = new ThreadEndHandler(ThreadClosed);
			m_finishedHandler = new ThreadEndHandler(LoadServicesFinished);
			m_errorHandler = new ThreadExceptionHandler(LoadServicesError);
		}

		protected override void Dispose(bool disposing) 
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Members

		const string RegMruHostName = "host";
		const string RegMruServices = "Services";
		const string RegSubKey = @"MRU Lists\";
		const string RegShowAllObjects = "ShowAllObjects";
		const string RegLastHost = "Last Host";

		/// <summary>
		/// Makes ConnectionDialog_Activated do its initial load only on the first activation.
		/// </summary>
		bool m_updateLists = true;
		
		MySqlServiceInfo m_serviceInfo;
		Thread m_thread;
		/// <summary>
		/// Maps each worker thread to the list it filled. LoadServicesFinished reads the entry and
		/// ThreadClosed clears the table.
		/// </summary>
		Hashtable m_threadServices = new Hashtable();
		/// <summary>
		/// The host text is copied on the UI thread before a load starts, so the worker never reads
		/// the combo box.
		/// </summary>
		string m_hostName;
		bool m_setFocus;
		IList m_chosen;
		IList m_allServices;

		ThreadEndHandler m_closeHandler;
		ThreadEndHandler m_finishedHandler;
		ThreadExceptionHandler m_errorHandler;

		#endregion

		#region Protected methods

		/// <summary>
		/// Enter in the host box or a masked text box must not press OK. AcceptButton is cleared
		/// for that one key so cbHost_KeyPress can start a load instead, then restored.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Return) {
				if (ActiveControl == cbHost || ActiveControl is TextBoxMaskBox) {
					AcceptButton = null;
					bool ret = base.ProcessDialogKey (keyData);
					AcceptButton = btOk;
					return ret;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void SaveRegistryAdditionalInfo(RegistryKey key)
		{
			if (key == null) {
				return;
			}
			
			// Only service mode stores these values. The show-all flag is written as bool text and
			// compared with true.ToString() on load, so a missing value leaves the box unchecked.
			if (btGetServices.Visible) {
				key.SetValue(RegLastHost, cbHost.Text);
				key.SetValue(RegShowAllObjects, chkShowAll.Checked.ToString());
			}
		}
		
		protected override void LoadRegistryAdditionalInfo(RegistryKey key)
		{
			if (key == null) {
				return;
			}
			
			// A missing value yields an empty host, which the worker treats as the local machine.
			cbHost.EditValue = key.GetValue(RegLastHost, string.Empty);
			chkShowAll.Checked = ((string)key.GetValue(RegShowAllObjects)
								   == true.ToString());
		}
		
		#endregion

		#region Private methods

		/// <summary>
		/// True selects service mode, where UpdateControls selects the first service if there is
		/// one. False selects connection mode and sets the OK caption.
		/// </summary>
		private void SetMinimal(bool value)
		{
			lbxServices.Visible =
				lbxServices.Enabled =
				cbHost.Visible = value;
			lbxConnections.Visible =
				lbxConnections.Enabled =
				edService.Visible = !value;

			HelpKeyword = HelpKeywords.ServiceAddDialog;
			if (value) {
				UpdateControls();
			} else {
				btOk.Text = SR.OkButton;
			}
		}

		/// <summary>
		/// Reads up to MaxItemCount (20 in the designer) host entries from the "Services" list
		/// under the product's MRU key. Errors are traced rather than thrown, and the key is closed
		/// in finally.
		/// </summary>
		private void LoadHostMruList()
		{
			string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
			RegistryKey key = null;
			try {
				key = Registry.CurrentUser.OpenSubKey(productKey + RegSubKey);
				if (key == null) {
					return;
				}
				MruList mruList = new MruList();
				mruList.MaxCount = cbHost.Properties.MaxItemCount;
				mruList.LoadFromRegistry(key, RegMruServices);
				foreach (string item in mruList.ItemList) {
					cbHost.Properties.Items.Add(item);
				}
				mruList.ItemList.Clear();
			} catch (Exception e) {
				Tracer.WriteException(e);
			} finally {
				if (key != null) {
					key.Close();
				}
			}
		}

		/// <summary>
		/// Writes every current combo item back under item name "host". CreateSubKey creates the
		/// key if it is absent.
		/// </summary>
		private void SaveHostMruList()
		{
			string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
			RegistryKey key = null;
			try {
				key = Registry.CurrentUser.CreateSubKey(productKey + RegSubKey);
				if (key == null) {
					return;
				}
				MruList mruList = new MruList();
				mruList.MaxCount = cbHost.Properties.MaxItemCount;
				foreach (string item in cbHost.Properties.Items) {
					mruList.AddItem(item);
				}
				mruList.ItemName = RegMruHostName;
				mruList.SaveToRegistry(key, RegMruServices);
			} catch (Exception e) {
				Tracer.WriteException(e);
			} finally {
				if (key != null) {
					key.Close();
				}
			}
		}

		/// <summary>
		/// True means a load is in progress: the inputs and OK are disabled and the cursor shows
		/// busy. Cancel's DialogResult becomes None, so btCancel_Click aborts the load instead of
		/// closing the dialog. False re-enables the inputs and recomputes OK.
		/// </summary>
		private void SetControlsEnabled(bool value)
		{
			lbxServices.Enabled =
				cbHost.Enabled =
				btGetServices.Enabled = 
				chkShowAll.Enabled = !value;

			btCancel.DialogResult = value ? DialogResult.None : DialogResult.Cancel;
			Cursor = value ? Cursors.AppStarting : Cursors.Arrow;
			if (value == true) {
				btOk.Enabled = false;
			} else {
				UpdateControls();
			}
		}

		/// <summary>
		/// Lists only valid connections whose provider GUID is the MySQL module's. It checks those
		/// found in m_chosen by reference and disables any associated with a service other than
		/// m_serviceInfo.
		/// </summary>
		private void UpdateLists()
		{
			lbxConnections.Items.Clear();
			
			foreach (IDataConnection connItem in ServiceManager.Connections) {
				if (connItem.IsValid && connItem.Provider == typeof(MySqlProviderModule).GUID) {
					this.lbxConnections.Items.Add(connItem, false);
				}
			}
			
			foreach (CheckedListBoxItem item in lbxConnections.Items) {
				foreach (object selitem in m_chosen) {
					if (item.Value == selitem) {
						item.CheckState = CheckState.Checked;
					}
				}
			}

			foreach (MySqlServiceInfo info in m_allServices) {
				if (info != m_serviceInfo) {
					foreach (CheckedListBoxItem item in lbxConnections.Items) {
						foreach (object associatedConnection in info.AssociatedConnections) {
							if (item.Value == associatedConnection) {
								item.Enabled = false;
							}
						}
					}
				}
			}
			UpdateControlsLightly();
		}

		/// <summary>
		/// Rebuilds the list from m_allServices, keeping non-MySQL services only while show-all is
		/// checked. With restoreSelection, the previously selected objects are reselected by
		/// reference. A selected non-MySQL service hidden by unchecking show-all loses its
		/// selection.
		/// </summary>
		private void UpdateServices(bool restoreSelection)
		{
			ArrayList selectedServices = null;
			if (restoreSelection) {
				selectedServices = new ArrayList(lbxServices.SelectedItems.Count);
				selectedServices.AddRange(lbxServices.SelectedItems);
			}
			
			lbxServices.Items.Clear();

			foreach (MySqlServiceInfo info in m_allServices) {
				if (chkShowAll.Checked || info.IsMysqlService) {
					lbxServices.Items.Add(info);
				}
			}
			if (selectedServices != null) {
				for (int i = 0; i < lbxServices.Items.Count; i++) {
					for (int j = 0; j < selectedServices.Count; j++) {
						if (lbxServices.Items[i] == selectedServices[j]) {
							lbxServices.SetSelected(i, true);
						}
					}
				}
			}
			UpdateControls();
		}

		private void UpdateControlsLightly()
		{
			// OK depends on the list having entries, not on any being checked.
			btOk.Enabled = lbxConnections.Items.Count > 0;
		}

		private void UpdateControls()
		{
			// Keeps a selection whenever the list is non-empty, so OK is enabled as soon as
			// services appear.
			if (lbxServices.SelectedIndex == -1 && lbxServices.Items.Count > 0)
				lbxServices.SelectedIndex = 0;
			btOk.Enabled = lbxServices.SelectedIndex >= 0;
		}

		private void LoadServices(bool setFocus)
		{
			LoadServices(setFocus, false);
		}
		/// <summary>
		/// A whitespace-only host such as "  " becomes "". The old service infos are closed before
		/// both lists are emptied.
		/// </summary>
		private void LoadServices(bool setFocus, bool errors)
		{
			if (cbHost.Text.Trim() == string.Empty	&&
				cbHost.Text.Length > 0) {
				cbHost.Text = string.Empty;
			 }
			foreach (MySqlServiceInfo info in lbxServices.Items) {
				info.Close();
			}
			lbxServices.Items.Clear();
			m_allServices.Clear();

			m_hostName = cbHost.Text;
			m_setFocus = setFocus;

			try {
				// Controls are disabled before the thread starts. If creating or starting it
				// throws, they are re-enabled and the exception is rethrown.
				SetControlsEnabled (true);
				m_thread = new Thread(new ThreadStart(LoadServicesThreadMethod));
				m_thread.CurrentCulture =
					m_thread.CurrentUICulture = ServiceManager.CultureInfo;
				if (!errors) {
					m_thread.Name = ThreadErrorsShowName;
				}
				m_thread.Start();
			} catch {
				SetControlsEnabled(false);
				throw;
			}
		}
		
		/// <summary>
		/// Runs off the UI thread and touches no controls. An empty host or "localhost" in any case
		/// queries the local machine; any other text is queried as a remote machine name. Every
		/// service is wrapped, and MySQL filtering happens later in UpdateServices.
		/// </summary>
		private void LoadServicesThreadMethod()
		{
			Control marshal = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];

			try {
				ServiceController[] services;
				
				if (m_hostName.Trim() == string.Empty
					|| m_hostName.ToLower() == "localhost") {
					services = ServiceController.GetServices();
				} else {
					services = ServiceController.GetServices(m_hostName);
				}
					
				IList resServices = new ArrayList(services.Length);
				
				// Stored before the wrapping loop so the finished handler can look the list up by
				// thread.
				m_threadServices[Thread.CurrentThread] = resServices;

				for (int i = 0; i < services.Length; i++) {
					resServices.Add(new MySqlServiceInfo(services[i],
													       true));
				}
				// The finished or error callback is posted before the closed callback from
				// finally, so LoadServicesFinished reads the table before ThreadClosed clears it.
				marshal.BeginInvoke(m_finishedHandler, new object[] {Thread.CurrentThread});
			} catch (ThreadAbortException) {
				throw;
			} catch(Exception e) {
				marshal.BeginInvoke(m_errorHandler, new object[] {Thread.CurrentThread, e});
			} finally {
				marshal.BeginInvoke(m_closeHandler, new object[] {Thread.CurrentThread});
			}
		}

		#endregion

		#region Designer code
		private void InitializeComponent()
		{
			this.lbxServices = new ServiceListBox();
			this.lbxConnections = new CheckedListBoxControl();
			this.edService = new System.Windows.Forms.TextBox();
			this.btCancel = new System.Windows.Forms.Button();
			this.btOk = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.lbServices = new System.Windows.Forms.Label();
			this.lbHost = new System.Windows.Forms.Label();
			this.btGetServices = new System.Windows.Forms.Button();
			this.cbHost = new MRUEdit();
			this.chkShowAll = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.lbxConnections)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbHost.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbxServices
			// 
			this.lbxServices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lbxServices.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lbxServices.IntegralHeight = false;
			this.lbxServices.Location = new System.Drawing.Point(8, 64);
			this.lbxServices.Name = "lbxServices";
			this.lbxServices.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbxServices.Sorted = true;
			this.lbxServices.Size = new System.Drawing.Size(288, 158);
			this.lbxServices.TabIndex = 4;
			this.lbxServices.SelectedIndexChanged += new System.EventHandler(this.lbxServices_SelectedIndexChanged);
			this.lbxServices.DoubleClick += new System.EventHandler(this.lbxServices_DoubleClick);
			// 
			// lbxConnections
			// 
			this.lbxConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lbxConnections.CheckOnClick = true;
			this.lbxConnections.Location = new System.Drawing.Point(8, 64);
			this.lbxConnections.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.lbxConnections.LookAndFeel.UseDefaultLookAndFeel = false;
			this.lbxConnections.Name = "lbxConnections";
			this.lbxConnections.Size = new System.Drawing.Size(288, 176);
			this.lbxConnections.TabIndex = 4;
			this.lbxConnections.Visible = false;
			this.lbxConnections.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.lbxDatabases_ItemCheck);
			// 
			// edService
			// 
			this.edService.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));

			this.edService.Enabled = false;
			this.edService.Location = new System.Drawing.Point(8, 20);
			this.edService.Name = "edService";
			this.edService.Size = new System.Drawing.Size(288, 21);
			this.edService.TabIndex = 1;
			this.edService.Text = "";
			// 
			// btHelp
			// 
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(72, 24);
			this.btHelp.Location = new System.Drawing.Point(224, 252);
			this.btHelp.TabIndex = 8;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(144, 252);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(72, 24);
			this.btCancel.TabIndex = 7;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btOk
			// 
			this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(64, 252);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(72, 24);
			this.btOk.TabIndex = 6;
			// 
			// lbServices
			// 
			this.lbServices.AutoSize = true;
			this.lbServices.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbServices.Location = new System.Drawing.Point(8, 48);
			this.lbServices.Name = "lbServices";
			this.lbServices.Size = new System.Drawing.Size(96, 17);
			this.lbServices.TabIndex = 3;
			// 
			// lbHost
			// 
			this.lbHost.AutoSize = true;
			this.lbHost.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbHost.Location = new System.Drawing.Point(8, 4);
			this.lbHost.Name = "lbHost";
			this.lbHost.Size = new System.Drawing.Size(31, 17);
			this.lbHost.TabIndex = 0;
			// 
			// btGetServices
			// 
			this.btGetServices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btGetServices.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btGetServices.Location = new System.Drawing.Point(224, 19);
			this.btGetServices.Name = "btGetServices";
			this.btGetServices.Size = new System.Drawing.Size(72, 22);
			this.btGetServices.TabIndex = 2;
			this.btGetServices.Click += new System.EventHandler(this.btGetServices_Click);
			// 
			// cbHost
			// 
			this.cbHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbHost.EditValue = "";
			this.cbHost.Location = new System.Drawing.Point(8, 20);
			this.cbHost.Name = "cbHost";
			this.cbHost.Properties.AutoComplete = false;
			this.cbHost.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbHost.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbHost.Properties.ImmediatePopup = false;
			this.cbHost.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbHost.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbHost.Properties.MaxItemCount = 20;
			this.cbHost.Properties.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.cbHost_CloseUp);
			this.cbHost.Properties.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbHost_KeyPress);
			this.cbHost.Size = new System.Drawing.Size(209, 22);
			this.cbHost.TabIndex = 1;
			// 
			// chkShowAll
			// 
			this.chkShowAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.chkShowAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowAll.Location = new System.Drawing.Point(8, 230);
			this.chkShowAll.Name = "chkShowAll";
			this.chkShowAll.Size = new System.Drawing.Size(208, 16);
			this.chkShowAll.TabIndex = 5;
			this.chkShowAll.CheckedChanged += new System.EventHandler(this.chkShowAll_CheckedChanged);
			// 
			// MySqlServiceConnectionDialog
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(306, 287);
			this.Controls.Add(this.chkShowAll);
			this.Controls.Add(this.lbxServices);
			this.Controls.Add(this.lbxConnections);
			this.Controls.Add(this.cbHost);
			this.Controls.Add(this.btGetServices);
			this.Controls.Add(this.edService);
			this.Controls.Add(this.lbHost);
			this.Controls.Add(this.lbServices);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btHelp);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(314, 314);
			this.Name = "MySqlServiceConnectionDialog";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ServiceDialog_Closing);
			this.Closed += new System.EventHandler(this.ServiceDialog_Closed);
			this.Activated += new System.EventHandler(this.ConnectionDialog_Activated);
			((System.ComponentModel.ISupportInitialize)(this.lbxConnections)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbHost.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region ServiceDialog controls' membership

		private ServiceListBox lbxServices;
		private CheckedListBoxControl lbxConnections;
		private System.Windows.Forms.TextBox edService;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.Label lbServices;
		private System.Windows.Forms.Label lbHost;
		private System.Windows.Forms.Button btGetServices;
		private MRUEdit cbHost;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox chkShowAll;

		#endregion
		
		#region Localization

		private void LocalizeStrings()
		{
			btHelp.Text = MySqlRes.MySqlServiceConnectionDialog_btHelpText;
			btCancel.Text = MySqlRes.MySqlServiceConnectionDialog_btCancelText;
			btOk.Text = MySqlRes.MySqlServiceConnectionDialog_btOkText;
			lbServices.Text = MySqlRes.MySqlServiceConnectionDialog_lbServicesText;
			lbHost.Text = MySqlRes.MySqlServiceConnectionDialog_lbHostText;
			btGetServices.Text = MySqlRes.MySqlServiceConnectionDialog_btGetServicesText;
			chkShowAll.Text = MySqlRes.MySqlServiceConnectionDialog_chkShowAllText;
			Text = MySqlRes.MySqlServiceConnectionDialog_Text;
		}
		
		#endregion

		#region Events
		/// <summary>
		/// On first activation, service mode starts a silent load for the host restored from the
		/// registry, and connection mode fills the connection list. A null chosen list is replaced
		/// with an empty one.
		/// </summary>
		private void ConnectionDialog_Activated(object sender, EventArgs e)
		{
			if (m_updateLists) {
				m_updateLists = false;

				if (m_chosen == null) {
					m_chosen = new ArrayList();
				}
				
				if (btGetServices.Visible) {
					LoadServices(false, true);
				} else {
					UpdateLists();
				}
			}
		}

		private void btGetServices_Click(object sender, EventArgs e)
		{
			LoadServices(true);
		}

		/// <summary>
		/// The caller's list is always cleared, so any result other than OK returns it empty. On OK
		/// in service mode, selected infos are added and unselected ones are closed.
		/// </summary>
		private void ServiceDialog_Closed(object sender, EventArgs e)
		{
			m_chosen.Clear();
			
			if (DialogResult == DialogResult.OK) {
				if (btGetServices.Visible) {
					IList selectedServices = lbxServices.SelectedItems;
					
					for (int i = 0; i < lbxServices.Items.Count; i++) {
						MySqlServiceInfo svc = lbxServices.Items[i] as MySqlServiceInfo;
							
						if (selectedServices.Contains(svc)) {
							m_chosen.Add(svc);
						} else {
							svc.Close();
						}
					}
				} else {
					foreach (CheckedListBoxItem item in lbxConnections.CheckedItems) {
						m_chosen.Add(item.Value);
					}
				}
			}
		}

		private void lbxDatabases_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
		{
			UpdateControlsLightly ();
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}
		
		/// <summary>
		/// Callbacks from aborted or superseded threads fail the identity check, so they neither
		/// clear the table nor re-enable controls.
		/// </summary>
		private void ThreadClosed(Thread thread)
		{
			if (thread == m_thread) {
				m_threadServices.Clear();
				SetControlsEnabled(false);
			}
		}
		
		/// <summary>
		/// Results are copied into m_allServices, the list is rebuilt without restoring a
		/// selection, and then every entry is selected.
		/// </summary>
		private void LoadServicesFinished(Thread thread)
		{
			if (thread != m_thread) {
				return;
			}
			
			foreach (MySqlServiceInfo item in (ICollection)m_threadServices[thread]) {
				m_allServices.Add(item);
			}

			UpdateServices(false);
			lbxServices.SelectAll();
			if (m_setFocus) {
				lbxServices.Focus();
			}
		}
		
		private void LoadServicesError(Thread thread, Exception e)
		{
			if (thread == m_thread &&
				m_thread.Name == ThreadErrorsShowName) {
				ServiceManager.HandleException(this, new DbToolsException(e.Message, e));
			}
		}

		/// <summary>
		/// A click while loading aborts the worker and nulls m_thread so its queued callbacks are
		/// ignored. The dialog stays open because Cancel's DialogResult is None during a load.
		/// </summary>
		private void btCancel_Click(object sender, EventArgs e)
		{
			if (btGetServices.Visible && btCancel.DialogResult == DialogResult.None) {
				m_thread.Abort();
				m_thread = null;
				SetControlsEnabled(false);
			}
		}
		
		private void ServiceDialog_Closing(object sender, CancelEventArgs e)
		{
			// Clearing m_thread makes callbacks that arrive after closing do nothing.
			m_thread = null;
		}

		private void cbHost_CloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e)
		{
			// Only a normal close of the popup adopts the picked host and loads its services.
			if (e.CloseMode == PopupCloseMode.Normal) {
				cbHost.EditValue = e.Value;
				LoadServices(true);
			}
		}

		private void chkShowAll_CheckedChanged(object sender, EventArgs e)
		{
			UpdateServices(true);
		}

		private void lbxServices_SelectedIndexChanged(object sender, EventArgs e)
		{
			// ORing the thread state with a flag equals that flag only when the state has no other
			// bits set. These checks decide whether OK is recomputed during a selection change.
			if (m_thread == null
				|| (m_thread.ThreadState | ThreadState.Stopped) == ThreadState.Stopped
				|| (m_thread.ThreadState | ThreadState.Unstarted) == ThreadState.Unstarted) {
				UpdateControls ();
			}
		}
		
		private void cbHost_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Handled stops further processing of the key after Enter starts a load.
			if (e.KeyChar == '\r') {
				e.Handled = true;
				LoadServices(true);
			}
		}
		
		private void lbxServices_DoubleClick(object sender, EventArgs e)
		{
			// A double-click acts as OK only when OK is enabled. Setting DialogResult ends the
			// modal loop.
			if (btOk.Enabled) {
				DialogResult = DialogResult.OK;
			}
		}
		
		#endregion
	}

	#endregion
}
