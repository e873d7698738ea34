/*
 * Lets the user watch Oracle alerts and exchange Oracle pipe messages over the application's
 * current connection, and writes every result and error to a read-only text box. The event-type
 * combo sets the shared mode field, where Disabled means alert handling and Enabled means pipe
 * handling. The name combo writes into the alert name or the pipe name, whichever belongs to the
 * current mode. Alert listening runs on a 3-second UI timer whose ticks call ResetWait; ResetWait
 * keeps one locked connection on the listening alerter across ticks. Pipe sends, pipe receives and
 * alert signals each borrow a connection through GetConnection and unlock it in a finally block,
 * and names and recent entries are kept in the current user's registry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.XData;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using JallaRel.Oracle;
using JallaRel.DbTools.Oracle;


/// <include file='Help.xml' path='help/class[@name="OracleEventsMonitorControl"]/*' />
class EventMonitorControl : ToolWindowControl, IConnectable
{
	/// <summary>
	/// InitializeComponent must run first, because every later step touches the controls, the
	/// alerters, the timer and the pipe that it creates.
	/// </summary>
	public EventMonitorControl()
		: base()
	{
		//
		// Required for Windows.Forms Class Composition Designer support
		//
		InitializeComponent();

		UpdateLocalizedText();

		// The delegate is kept in a field so the same instance can later be removed from
		// StateChange in Dispose and in the ConnectionSupport setter.
		LogEventHandler = new EventHandler(WriteLogEventHandler);
		// The back colour is read before ReadOnly is set and then assigned back explicitly, so the
		// log keeps its normal colour instead of the read-only grey.
		RichTextBox ctl = edEvents;
		Color c = ctl.BackColor;
		ctl.ReadOnly = true;
		ctl.BackColor = c;
		HelpKeyword = OracleKeywords.EventMonitor;

		VisualStyle style = ServiceManager.Windows.Style;
		barAndDockingController.BeginInit();
		barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(style);
		barAndDockingController.EndInit();

		// Both recent-item lists are capped at 10 entries.
		mru.MaxCount = 10;
		mru.ItemName = "EventName";
		mruMessage.MaxCount = 10;
		mruMessage.ItemName = "EventMessage";

		barManager.Images = ServiceManager.ImageRepository.Images;
		btSendMessage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageRepositoryIndexes.PipeSend);
		btGetMessage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageRepositoryIndexes.GetPipeMessage);
		btClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageRepositoryIndexes.New);
		btStartGetAlerts.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageRepositoryIndexes.Start);
		pipe = new OraclePipe();
		pipe.MaxMessages = 0;
		pipe.TimeoutOnReceive = 0;
		// Runs after the combo repositories exist, because it fills their item lists and its
		// AlertName and PipeName assignments may push a value into the name combo.
		LoadRegistryData();
		ServiceManager.Windows.WindowDeactivated += new WindowEventHandler(WindowDeactivated);
		// The current connection is adopted only when it belongs to the same provider as this
		// control. Otherwise ConnectionSupport stays null and the buttons stay disabled as the
		// designer left them.
		IDataConnection con = ServiceManager.Connections.CurrentConnection;
		if (con != null && con.Provider == Provider)
			ConnectionSupport = con.ConnectionSupport;
	}

	/// <summary>
	/// Source of connections; null means no connection, and UpdateState then disables every action.
	/// </summary>
	private IDataConnectionSupport bcConnectionSupport;
	/// <summary>
	/// The listening alerter: it holds a locked connection across timer ticks until an error, a
	/// connection change, a close or Dispose releases it.
	/// </summary>
	private OracleAlerter alerter;
	/// <summary>
	/// Used only to signal alerts; its connection is locked and unlocked around each signal.
	/// </summary>
	private OracleAlerter alerterTarget;
	private OraclePipe pipe;
	/// <summary>
	/// Disabled selects alert handling (event-type index 0), and Enabled selects pipe handling
	/// (index 1).
	/// </summary>
	private StateFlag mode;
	private bool waiting;
	private Timer timer;
	/// <summary>
	/// Re-entry guard for ResetWait; it is set only while ResetWait is draining alerts.
	/// </summary>
	private bool blockRefresh;
	private bool refreshed;

	private bool connectOnActivate = false;

	EventHandler LogEventHandler;

	string bcAlertName = String.Empty;
	string pbPipeName = String.Empty;

	MruList mru = new MruList();
	MruList mruMessage = new MruList();

	private DevExpress.XtraBars.BarManager barManager;
	private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
	private DevExpress.XtraBars.BarDockControl barDockControlTop;
	private DevExpress.XtraBars.Bar barMain;
	private DevExpress.XtraBars.Bar barAuixilary;
	private DevExpress.XtraBars.BarStaticItem lbEventType;
	private DevExpress.XtraBars.BarEditItem cbEventType;
	private DevExpress.XtraEditors.Repository.RepositoryItemComboBox cbEventTypeRepository;
	private DevExpress.XtraBars.BarStaticItem lbName;
	private DevExpress.XtraBars.BarEditItem cbEventNames;
	private DevExpress.XtraEditors.Repository.RepositoryItemMRUEdit cbEventNamesRepository;
	private DevExpress.XtraBars.BarButtonItem btStartGetAlerts;
	private DevExpress.XtraBars.BarButtonItem btGetMessage;
	private DevExpress.XtraBars.BarStaticItem SendText;
	private DevExpress.XtraBars.BarEditItem cbSendText;
	private DevExpress.XtraEditors.Repository.RepositoryItemComboBox cbSendTextRepository;
	private DevExpress.XtraBars.BarButtonItem btSendMessage;
	private DevExpress.XtraBars.BarButtonItem btClear;
	private System.Windows.Forms.RichTextBox edEvents;
	private System.ComponentModel.Container components;

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		// The alerter's connection is unlocked before the alerter is disposed. SaveRegistryData
		// runs before barManager and components are disposed, because it reads the combo
		// repositories' items.
		if (disposing)
		{
			if (bcConnectionSupport != null)
			{
				bcConnectionSupport.StateChange -= LogEventHandler;
				if (alerter.Connection != null)
				{
					bcConnectionSupport.UnlockIDbConnection(alerter.Connection, false);
					alerter.Connection = null;
				}
			}
			alerter.Dispose();
			alerterTarget.Dispose();
			pipe.Dispose();

			SaveRegistryData();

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
		base.Dispose(disposing);
	}

	/// <include file='Help.xml' path='help/method[@name="OnVisibleChanged"]/*' />
	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);

		// The tool-window layout is applied only the first time the control becomes visible.
		if (Visible && !refreshed)
		{
			refreshed = true;

			MiscUtils.SetToolWindowControlLayout(this, edEvents);
		}
	}

	private StateFlag EventsMode
	{
		get
		{
			return mode;
		}
		set
		{
			if (mode == value)
				return;

			mode = value;
			UpdateState();
		}
	}

	private bool Waiting
	{
		get
		{
			return waiting;
		}
		set
		{
			// The timer is stopped only on a change to false. UpdateState runs even when the value
			// is unchanged, so the toggle button's Down state always matches.
			if (waiting != value)
			{
				waiting = value;
				if (!waiting)
					timer.Stop();
			}
			UpdateState();
		}
	}

	private string AlertName
	{
		get
		{
			return bcAlertName;
		}
		set
		{
			// The name is pushed into the combo only in alert mode, so the combo always shows the
			// name that belongs to the current mode.
			if (bcAlertName.Equals(value))
				return;

			bcAlertName = value;
			if (mode == StateFlag.Disabled)
				cbEventNames.EditValue = bcAlertName;
		}
	}

	private string PipeName
	{
		get
		{
			return pbPipeName;
		}
		set
		{
			if (pbPipeName.Equals(value))
				return;

			pbPipeName = value;
			// This mirrors AlertName, but it pushes the name only in pipe mode.
			if (mode == StateFlag.Enabled)
				cbEventNames.EditValue = pbPipeName;
		}
	}

	/// <include file='Help.xml' path='help/property[@name="ConnectOnActivate"]/*' />
	public bool ConnectOnActivate
	{
		get
		{
			return connectOnActivate;
		}
		set
		{
			connectOnActivate = value;
		}
	}

	/// <include file='Help.xml' path='help/property[@name="AllowChangeConnection"]/*' />
	public virtual bool AllowChangeConnection
	{
		get
		{
			return true;
		}
	}

	/// <include file='Help.xml' path='help/property[@name="ConnectionSupport"]/*' />
	public virtual IDataConnectionSupport ConnectionSupport
	{
		get
		{
			return bcConnectionSupport;
		}
		set
		{
			// Switching sources stops alert polling, clears the log, and unhooks the old source
			// and unlocks its alerter connection before hooking the new one.
			if (bcConnectionSupport != value)
			{
				if (waiting)
					Stop();

				edEvents.Text = String.Empty;

				if (bcConnectionSupport != null)
				{
					bcConnectionSupport.StateChange -= LogEventHandler;
					bcConnectionSupport.UnlockIDbConnection(alerter.Connection, false);
					alerter.Connection	= null;
				}

				bcConnectionSupport = value;

				if (bcConnectionSupport != null)
				{
					bcConnectionSupport.StateChange += LogEventHandler;
				}

				UpdateState();
			}
		}
	}

	/// <include file='Help.xml' path='help/property[@name="Provider"]/*' />
	public Guid Provider
	{
		get
		{
			// The constructor compares this GUID with the connection's Provider to decide whether
			// to adopt that connection.
			return JallaRel.DbTools.Oracle.OracleProviderModule.Instance.GetType().GUID;
		}
	}

	/// <include file='Help.xml' path='help/method[@name="OnConnectionChanging"]/*' />
	public void OnConnectionChanging(bool deleting)
	{
	}

	/// <include file='Help.xml' path='help/method[@name="OnClosing"]/*' />
	public void OnClosing()
	{
	}

	private void LoadRegistryData()
	{
		try
		{
			// Any failure is passed to HandleException rather than thrown, so missing or
			// unreadable settings never abort construction.
			string s = (string)ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\Event Monitor\";
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(s);
			if (key != null)
			{
				try
				{
					AlertName = (string)key.GetValue("AlertName", String.Empty);
					PipeName = (string)key.GetValue("PipeName", String.Empty);
					mru.LoadFromRegistry(key, "Recent Event Names");
					foreach (string MRU in mru.ItemList)
						cbEventNamesRepository.Items.Add(MRU);
					// Sende text                          
					mruMessage.LoadFromRegistry(key, "Recent Event Messages");
					foreach (string MRU in mruMessage.ItemList)
						cbSendTextRepository.Items.Add(MRU);
				}
				finally
				{
					key.Close();
				}
			}
		}
		catch (Exception ex)
		{
			ServiceManager.HandleException(this, ex);
		}
	}

	private void SaveRegistryData()
	{
		try
		{
			string s = (string)ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\Event Monitor\";
			// CreateSubKey opens the key or creates it, so the first save also works.
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(s);
			if (key != null)
			{
				try
				{
					key.SetValue("AlertName", AlertName);
					key.SetValue("PipeName", PipeName);
					// The lists are rebuilt from the combos' current items, so the order the user
					// sees is the order that is saved.
					mru.ItemList.Clear();
					foreach (string MRU in cbEventNamesRepository.Items)
						mru.AddItem(MRU);
					mru.SaveToRegistry(key, "Recent Event Names");

					mruMessage.ItemList.Clear();
					foreach (string MRU in cbSendTextRepository.Items)
						mruMessage.AddItem(MRU);
					mruMessage.SaveToRegistry(key, "Recent Event Messages");
				}
				finally
				{
					key.Close();
				}
			}
		}
		catch (Exception ex)
		{
			ServiceManager.HandleException(this, ex);
		}
	}

	private void UpdateState()
	{
		bool conAssigned = bcConnectionSupport != null;
		bool specified = cbEventNames.EditValue != null && ((string)(cbEventNames.EditValue)) != String.Empty;
		
		// This parses as (conAssigned && alert mode) ? specified : false. For example, with a
		// connection, alert mode and the name "X", Start is enabled; in pipe mode it is always
		// disabled.
		btStartGetAlerts.Enabled = conAssigned && mode == StateFlag.Disabled ? specified : false;

		// The name and type editors are locked while waiting, so the name cannot change under an
		// active wait.
		cbEventNames.Enabled = cbEventType.Enabled = (conAssigned && !waiting);

		btGetMessage.Enabled = conAssigned && !waiting ? specified : false;
		btStartGetAlerts.Down = waiting;

		btSendMessage.Enabled = conAssigned ? specified : false;
		cbSendText.Enabled = conAssigned;
	}

	private OracleConnection GetConnection()
	{
		try
		{
			// The connection is opened and then locked, and the caller must unlock it. Errors are
			// shown and then rethrown, so the caller's own catch still runs.
			bcConnectionSupport.Open();
			return (OracleConnection)bcConnectionSupport.LockIDbConnection();
		}
		catch (Exception e)
		{
			ServiceManager.Messages.ShowError(null, e);
			throw;
		}
	}

	private OracleConnection LockConnection(bool forced)
	{
		// The alerter's connection is locked only once and then reused. The result is null when
		// there is no connection source.
		if (alerter.Connection == null && bcConnectionSupport != null)
			alerter.Connection = (OracleConnection)bcConnectionSupport.LockIDbConnection();

		return alerter.Connection;
	}

	private string CorrectString(string Value)
	{
		// An empty string is replaced with a resource placeholder, so a log entry never shows a
		// blank value.
		if (Value == String.Empty)
			return ResourceStrings2.Empty;
		else
			return Value;
	}

	private void SendMessage(string text)
	{
		// The history is trimmed from the end to mru.MaxCount (10) before the new text is
		// inserted, so it can hold 11 entries until the next send. Resending an existing entry
		// moves it to the top: sending "b" to [a, b, c] gives [b, a, c].
		while (cbSendTextRepository.Items.Count > mru.MaxCount)
			cbSendTextRepository.Items.RemoveAt(cbSendTextRepository.Items.Count - 1);

		if (cbSendTextRepository.Items.Contains(text))
			cbSendTextRepository.Items.Remove(text);

		if (cbSendTextRepository.Items.Count == 0)
			cbSendTextRepository.Items.Add(text);
		else
			cbSendTextRepository.Items.Insert(0, text);

		// StartGetMessage expects a plain string in alert mode and an OraclePipeMessage in pipe
		// mode.
		switch (mode)
		{
			case StateFlag.Disabled:
				StartGetMessage(text);
				break;

			case StateFlag.Enabled:
				OraclePipeMessage msg1 = new OraclePipeMessage(text, OracleDbType.VarChar);
				StartGetMessage(msg1);
				break;
		}
		cbSendText.EditValue = String.Empty;
	}

	void StartGetMessage(object data)
	{
		// Locks the same object as ExecuteWait, so a send and a wait on this control never
		// overlap.
		lock (this)
		{
			switch (mode)
			{
				case StateFlag.Disabled:
					alerterTarget.AlertName = AlertName;

					// The signal is sent only for string data with a non-blank alert name;
					// otherwise this branch does nothing.
					if (data is String && AlertName.Trim() != String.Empty)
					{
						try
						{
							bool forced = false;
							alerterTarget.Connection = GetConnection();
							try
							{
								try
								{
                                    string text = (string)data;
									alerterTarget.Signal(text);
									edEvents.Text +=
										String.Format(WizardText.SendBroadcastTextFormat + "{3}{3}",
										DateTime.Now.ToString(), AlertName, this.CorrectString(text), Environment.NewLine);
								}
								catch (Exception e)
								{
									// forced records whether the error was fatal, so the unlock in
									// the finally block can tell the connection source to discard
									// the connection.
									forced = bcConnectionSupport.IsFatalError(e);
									WriteLogEvent(e, forced);
								}
							}
							finally
							{
								if (alerterTarget.Connection != null)
								{
									bcConnectionSupport.UnlockIDbConnection(alerterTarget.Connection, forced);
									alerterTarget.Connection = null;
								}
							}
						}
						catch (Exception e)
						{
							ServiceManager.HandleException(this, e);
						}

						// While listening, the alerts are drained at once, so the alert just
						// signalled appears without waiting for the next tick.
						if (waiting)
							ResetWait(false);
					}
					break;
				case StateFlag.Enabled:
					// Waiting is true for the duration of the send, which disables the editors,
					// and the finally block clears it.
					Waiting = true;
					pipe.Name = PipeName;
					try
					{
						bool forced = false;
						pipe.Connection = GetConnection();
						try
						{
							try
							{
								OraclePipeMessage msg = (OraclePipeMessage)data;
								pipe.SendMessageData(msg);
								edEvents.Text +=
									String.Format(WizardText.SendBroadcastTextFormat + "{3}{3}",
								DateTime.Now.ToString(), PipeName, this.CorrectString(msg.Data.ToString()), Environment.NewLine);
							}
							catch (Exception e)
							{
								forced = bcConnectionSupport.IsFatalError(e);
								WriteLogEvent(e, forced);
							}
						}
						finally
						{
							if (pipe.Connection != null)
							{
								bcConnectionSupport.UnlockIDbConnection(pipe.Connection, forced);
								pipe.Connection = null;
							}
							Waiting = false;
						}
					}
					catch (Exception e)
					{
						ServiceManager.HandleException(this, e);
					}
					break;
			}
		}
	}

	private void ExecuteWait(bool autoStartNext)
	{
		lock (this)
		{
			switch (mode)
			{
				case StateFlag.Disabled:
					// A second start is ignored while the alerter is already waiting.
					if (alerter.Waiting)
						return;

					try
					{
						if (!alerter.AlertName.Equals(cbEventNames.EditValue))
							alerter.AlertName = AlertName;

						// Drains once right away. autoStartNext makes an empty drain log an
						// end-of-wait line.
						ResetWait(autoStartNext);

						// Polling starts only if the connection is open after the first drain.
						if (bcConnectionSupport.IsOpen)
						{
							timer.Start();
							Waiting = true;
						}
					}
					catch (Exception e)
					{
						ServiceManager.HandleException(this, e);
					}
					break;
				case StateFlag.Enabled:
					Waiting = true;
					pipe.Name = PipeName;
					try
					{
						bool forced = false;
						OraclePipeMessageCollection messages = null;
						pipe.Connection = GetConnection();
						try
						{
							try
							{
								messages = pipe.ReceiveMessage();
							}
							catch (Exception e)
							{
								forced = bcConnectionSupport.IsFatalError(e);
								WriteLogEvent(e, forced);
								// The exception is rethrown so the outer catch reports it and the
								// message display below is skipped; the finally block still
								// unlocks first.
								throw;
							}
						}
						finally
						{
							if (pipe.Connection != null)
							{
								bcConnectionSupport.UnlockIDbConnection(pipe.Connection, forced);
								pipe.Connection = null;
							}
						}
						// A null or empty result logs one "no messages" line; otherwise each
						// message is logged on its own line.
						if (messages == null || messages.Count == 0)
							edEvents.Text +=
								String.Format(WizardText.RecieveBroadcastTextFormatEmpty + "{2}{2}",
								pipe.Name, DateTime.Now.ToString(), Environment.NewLine);
						else
						{
							foreach (OraclePipeMessage m in messages)
							{
								edEvents.Text +=
								String.Format(WizardText.RecieveBroadcastTextFormat + "{3}{3}",
								DateTime.Now.ToString(), pipe.Name, this.CorrectString(m.ToString()), Environment.NewLine);
							}
						}
					}
					catch (Exception e)
					{
						ServiceManager.HandleException(this, e);
					}
					finally
					{
						Waiting = false;
					}
					break;
			}
		}
	}

	private void Stop()
	{
		timer.Stop();
		Waiting = false;
	}

	/// <summary>
	/// Returns at once if a drain is already running; the guard is always cleared in the finally
	/// block.
	/// </summary>
	private void ResetWait(bool autoStartNext)
	{
		if (blockRefresh)
			return;

		blockRefresh = true;

		try
		{
			try
			{
				bool forced = false;

				// The alerter's connection is reused across ticks and is unlocked here only on
				// error.
				OracleConnection connection = LockConnection(true);
				ConnectionSupport.Open();
				alerter.Connection = connection;
				try
				{
					alerter.AlertName = bcAlertName;
					OracleAlert alert = alerter.AwaitAlert();

					// In a manual single check (autoStartNext), an empty result is reported.
					// Otherwise alerts are read until AwaitAlert returns null, and an empty drain
					// logs nothing.
					if (alert == null && autoStartNext)
						edEvents.Text +=
						String.Format(WizardText.EndOfWaitFormat + "{2}{2}", AlertName, DateTime.Now.ToString(), Environment.NewLine);
					else
						while (alert != null)
						{
							edEvents.Text +=
								String.Format(WizardText.RecieveAlertFormat + "{3}{3}",
								DateTime.Now.ToString(), alert.Name, this.CorrectString(alert.Text), Environment.NewLine);
							alert = alerter.AwaitAlert();
						}
				}
				catch (Exception e)
				{
					// On failure, the connection is released with the fatal flag, the error is
					// logged, and the exception is rethrown so the outer catch stops waiting and
					// reports it.
					forced = bcConnectionSupport.IsFatalError(e);
					if (alerter.Connection != null)
					{
						bcConnectionSupport.UnlockIDbConnection(alerter.Connection, forced);
						alerter.Connection = null;
					}
					WriteLogEvent(e, forced);
					throw;
				}
			}
			catch (Exception e)
			{
				Waiting = false;
				ServiceManager.HandleException(this, e);
			}
		}
		finally
		{
			blockRefresh = false;
		}
	}

	private void WriteLogEvent(Exception e, bool forced)
	{
		// Waiting is always turned off, which stops the timer. Text is written only for fatal
		// errors and OracleException; other errors are reported only by the caller.
		Waiting = false;
		if (forced || e is OracleException)
			edEvents.Text +=
				String.Format(
				ErrorsRes.ErrorGeneral,
				String.Concat(DateTime.Now.ToString(), Environment.NewLine, e.Message,
				Environment.NewLine, Environment.NewLine));
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.alerter = new JallaRel.Oracle.OracleAlerter();
		this.alerterTarget = new JallaRel.Oracle.OracleAlerter();
		this.timer = new System.Windows.Forms.Timer(this.components);
		this.barManager = new DevExpress.XtraBars.BarManager();
		this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		this.barMain = new DevExpress.XtraBars.Bar();
		this.barAuixilary = new DevExpress.XtraBars.Bar();
		this.lbEventType = new DevExpress.XtraBars.BarStaticItem();
		this.SendText = new DevExpress.XtraBars.BarStaticItem();
		this.cbEventType = new DevExpress.XtraBars.BarEditItem();
		this.cbEventTypeRepository = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
		this.lbName = new DevExpress.XtraBars.BarStaticItem();
		this.cbEventNames = new DevExpress.XtraBars.BarEditItem();
		this.cbEventNamesRepository = new DevExpress.XtraEditors.Repository.RepositoryItemMRUEdit();
		this.btStartGetAlerts = new DevExpress.XtraBars.BarButtonItem();
		this.btGetMessage = new DevExpress.XtraBars.BarButtonItem();
		this.cbSendText = new DevExpress.XtraBars.BarEditItem();
		this.cbSendTextRepository = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
		this.btSendMessage = new DevExpress.XtraBars.BarButtonItem();
		this.btClear = new DevExpress.XtraBars.BarButtonItem();
		this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		this.edEvents = new System.Windows.Forms.RichTextBox();
		this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
		((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.cbEventTypeRepository)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.cbEventNamesRepository)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.cbSendTextRepository)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
		this.SuspendLayout();
		// 
		// alerter
		// 
		this.alerter.Interval = 0;
		this.alerter.TimeoutOnWaitForSignal = 0;
		// 
		// timer
		// 
		this.timer.Interval = 3000;
		this.timer.Tick += new System.EventHandler(this.timer_Tick);
		// 
		// barManager
		// 
		this.barManager.AllowCustomization = false;
		this.barManager.AllowMoveBarOnToolbar = false;
		this.barManager.AllowQuickCustomization = false;
		this.barManager.AllowShowToolbarsPopup = false;
		this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
        this.barMain,
        this.barAuixilary});
		this.barManager.Controller = this.barAndDockingController;
		this.barManager.DockControls.Add(this.barDockControlTop);
		this.barManager.Form = this;
		this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
        this.lbEventType,
        this.cbEventType,
        this.lbName,
        this.cbEventNames,
        this.btStartGetAlerts,
        this.btGetMessage,
        this.cbSendText,
        this.SendText,
        this.btSendMessage,
        this.btClear});
		this.barManager.MaxItemId = 11;
		this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
		this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
        this.cbEventTypeRepository,
        this.cbEventNamesRepository,
        this.cbSendTextRepository});
		// 
		// barAndDockingController
		// 
		this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
		this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
		this.barAndDockingController.PropertiesBar.ScaleIcons = false;
		// 
		// barMain
		// 
		this.barMain.BarName = "barMain";
		this.barMain.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
		this.barMain.DockCol = 0;
		this.barMain.DockRow = 0;
		this.barMain.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.barMain.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this.lbEventType),
        new DevExpress.XtraBars.LinkPersistInfo(this.cbEventType),
        new DevExpress.XtraBars.LinkPersistInfo(this.lbName),
        new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.cbEventNames, "", false, true, true, 154)});
		this.barMain.OptionsBar.AllowQuickCustomization = false;
		this.barMain.OptionsBar.DisableCustomization = true;
		this.barMain.OptionsBar.DrawDragBorder = false;
		this.barMain.OptionsBar.UseWholeRow = true;
		// 
		// barAuixilary
		// 
		this.barAuixilary.BarName = "barAuixilary";
		this.barAuixilary.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
		this.barAuixilary.DockCol = 0;
		this.barAuixilary.DockRow = 1;
		this.barAuixilary.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.barAuixilary.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this.SendText),
        new DevExpress.XtraBars.LinkPersistInfo(this.cbSendText),
        new DevExpress.XtraBars.LinkPersistInfo(this.btSendMessage),
        new DevExpress.XtraBars.LinkPersistInfo(this.btStartGetAlerts, true),
        new DevExpress.XtraBars.LinkPersistInfo(this.btGetMessage),
        new DevExpress.XtraBars.LinkPersistInfo(this.btClear)});
		this.barAuixilary.OptionsBar.AllowQuickCustomization = false;
		this.barAuixilary.OptionsBar.DisableClose = true;
		this.barAuixilary.OptionsBar.DisableCustomization = true;
		this.barAuixilary.OptionsBar.DrawDragBorder = false;
		this.barAuixilary.OptionsBar.UseWholeRow = true;
		// 
		// lbEventType
		// 
		this.lbEventType.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.lbEventType.Id = 0;
		this.lbEventType.Name = "lbEventType";
		this.lbEventType.TextAlignment = System.Drawing.StringAlignment.Near;
		// 
		// SendText
		// 
		this.SendText.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.SendText.Id = 11;
		this.SendText.Name = "SendText";
		this.SendText.TextAlignment = System.Drawing.StringAlignment.Near;
		// 
		// cbEventType
		// 
		this.cbEventType.AutoFillWidth = true;
		this.cbEventType.Edit = this.cbEventTypeRepository;
		this.cbEventType.EditValue = "Alert";
		this.cbEventType.Enabled = false;
		this.cbEventType.Id = 2;
		this.cbEventType.Name = "cbEventType";
		// 
		// cbEventTypeRepository
		// 
		this.cbEventTypeRepository.AutoHeight = false;
		this.cbEventTypeRepository.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.cbEventTypeRepository.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbEventTypeRepository.DropDownRows = 2;
		this.cbEventTypeRepository.Items.AddRange(new object[] {
                                                                   "Alert",
																   "Pipe"});
		this.cbEventTypeRepository.Name = "cbEventTypeRepository";
		this.cbEventTypeRepository.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
		this.cbEventTypeRepository.SelectedIndexChanged += new System.EventHandler(this.cbEventTypeRepository_SelectedIndexChanged);
		// 
		// lbName
		// 
		this.lbName.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.lbName.Id = 3;
		this.lbName.Name = "lbName";
		this.lbName.TextAlignment = System.Drawing.StringAlignment.Near;
		// 
		// cbEventNames
		// 
		this.cbEventNames.AutoFillWidth = true;
		this.cbEventNames.Edit = this.cbEventNamesRepository;
		this.cbEventNames.Enabled = false;
		this.cbEventNames.Id = 4;
		this.cbEventNames.Name = "cbEventNames";
		this.cbEventNames.EditValueChanged += new System.EventHandler(this.cbEventNames_EditValueChanged);
		// 
		// cbEventNamesRepository
		// 
		this.cbEventNamesRepository.AutoHeight = false;
		this.cbEventNamesRepository.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.cbEventNamesRepository.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbEventNamesRepository.MaxLength = 32;
		this.cbEventNamesRepository.Name = "cbEventNamesRepository";
		// 
		// btStartGetAlerts
		// 
		this.btStartGetAlerts.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
		this.btStartGetAlerts.Id = 5;
		this.btStartGetAlerts.Name = "btStartGetAlerts";
		this.btStartGetAlerts.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStartGetAlerts_ItemClick);
		this.btStartGetAlerts.Enabled = false;
		// 
		// btGetMessage
		// 
		this.btGetMessage.Id = 6;
		this.btGetMessage.Enabled = false;
		this.btGetMessage.Name = "btGetMessage";
		this.btGetMessage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btGetMessage_ItemClick);
		// 
		// cbSendText
		// 
		this.cbSendText.AutoFillWidth = true;
		this.cbSendText.Edit = this.cbSendTextRepository;
		this.cbSendText.Enabled = false;
		this.cbSendText.Id = 8;
		this.cbSendText.Name = "cbSendText";
		// 
		// cbSendTextRepository
		// 
		this.cbSendTextRepository.AutoHeight = false;
		this.cbSendTextRepository.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.cbSendTextRepository.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbSendTextRepository.MaxLength = 100;
		this.cbSendTextRepository.Name = "cbSendTextRepository";
		this.cbSendTextRepository.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbSendTextRepository_KeyDown);
		// 
		// btSendMessage
		// 
		this.btSendMessage.Id = 9;
		this.btSendMessage.Enabled = false;
		this.btSendMessage.Name = "btSendMessage";
		this.btSendMessage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSendMessage_ItemClick);
		// 
		// btClear
		// 
		this.btClear.Id = 10;
		this.btClear.Name = "btClear";
		this.btClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClear_ItemClick);
		// 
		// edEvents
		// 
		this.edEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.edEvents.Location = new System.Drawing.Point(0, 47);
		this.edEvents.Name = "edEvents";
		this.edEvents.Size = new System.Drawing.Size(448, 219);
		this.edEvents.TabIndex = 4;
		this.edEvents.Text = "";
		this.edEvents.BorderStyle = BorderStyle.None;
		this.edEvents.ScrollBars= System.Windows.Forms.RichTextBoxScrollBars.Both;
		this.edEvents.TextChanged += new System.EventHandler(this.edEvents_TextChanged);
		// 
		// EventMonitorControl
		// 
		this.BackColor = System.Drawing.SystemColors.ControlDark;
		this.Controls.Add(this.edEvents);
		this.Controls.Add(this.barDockControlTop);
		this.Name = "EventsMonitorControl";
		this.Size = new System.Drawing.Size(408, 232);
		((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.cbEventTypeRepository)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.cbEventNamesRepository)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.cbSendTextRepository)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
		this.ResumeLayout(false);

	}

	#region Вспомогательные функции

	/// <summary>
	/// Fills the toolbar captions and hints from the resource captions.
	/// </summary>
	private void UpdateLocalizedText()
	{
		btStartGetAlerts.Hint = MonitorCaptions.StartGetAlerts;
		SendText.Caption = MonitorCaptions.SendText;
		lbEventType.Caption = MonitorCaptions.lbEventType;
		cbEventType.Hint = MonitorCaptions.cbEventType;
		lbName.Caption = MonitorCaptions.lbName;
		cbEventNames.Hint = MonitorCaptions.cbEventNames;
		btGetMessage.Hint = MonitorCaptions.btGetMessage;
		cbSendText.Hint = MonitorCaptions.cbSendText;
		btSendMessage.Hint = MonitorCaptions.btSendMessage;
		btClear.Hint = MonitorCaptions.btClear;
	}

	#endregion

	#region Обработчики событий

	/// <summary>
	/// Each 3000 ms tick drains any pending alerts.
	/// </summary>
	void timer_Tick(object sender, EventArgs e)
	{
		ResetWait(false);
	}

	private void cbEventTypeRepository_SelectedIndexChanged(object sender, EventArgs e)
	{
		ComboBoxEdit cb = sender as ComboBoxEdit;
		if (cb == null)
			return;

		switch (cb.SelectedIndex)
		{
			// The mode is set before EditValue, so the resulting EditValueChanged stores the name
			// into the field of the new mode.
			case 0: EventsMode = StateFlag.Disabled;
				cbEventNames.EditValue = this.AlertName;
				break;
			case 1: EventsMode = StateFlag.Enabled;
				cbEventNames.EditValue = this.PipeName;
				break;
		}
		// The log is cleared whenever the event type changes.
		edEvents.Text = String.Empty;
	}

	private void btStartGetAlerts_ItemClick(object sender, ItemClickEventArgs e)
	{
		// The toggle button acts only in alert mode: it stops polling if it is running and starts
		// it otherwise.
		if (mode == StateFlag.Disabled)
		{
			if (Waiting)
				this.Stop();
			else
				ExecuteWait(false);
		}
	}

	private void btGetMessage_ItemClick(object sender, ItemClickEventArgs e)
	{
		switch (mode)
		{
			case StateFlag.Disabled:
				// Alert mode does one drain that reports an empty result, then Stop ensures that
				// no timer polling follows; pipe mode does one receive.
				ExecuteWait(true);
				this.Stop();
				break;
			case StateFlag.Enabled:
				ExecuteWait(false);
				break;
		}
	}

	private void cbEventNames_EditValueChanged(object sender, EventArgs e)
	{
		string eventName = (string)cbEventNames.EditValue;
		switch (EventsMode)
		{
			case StateFlag.Disabled:
				// The backing fields are written directly, bypassing the setters, so the value is
				// not pushed back into the combo.
				bcAlertName = eventName;
				break;
			case StateFlag.Enabled:
				pbPipeName = eventName;
				break;
		}
		UpdateState();
	}

	private void btSendMessage_ItemClick(object sender, ItemClickEventArgs e)
	{
		// A non-string edit value is sent as an empty string.
		this.SendMessage(cbSendText.EditValue is string ? (string)cbSendText.EditValue : String.Empty);
	}

	private void cbSendTextRepository_KeyDown(object sender, KeyEventArgs e)
	{
		// Enter without modifiers sends the editor's typed text and then clears it.
		if (e.KeyCode == Keys.Return && e.Modifiers == 0)
		{
			ComboBoxEdit cb = (ComboBoxEdit)sender;
			string text = cb.Text;
			this.SendMessage(text);
			cb.Text = String.Empty;
		}
	}

	private void btClear_ItemClick(object sender, ItemClickEventArgs e)
	{
		edEvents.Text = String.Empty;
	}

	private void edEvents_TextChanged(object sender, EventArgs e)
	{
		// Moves the caret to the end and scrolls, so the newest log entry stays visible.
		edEvents.SelectionStart = edEvents.TextLength;
		edEvents.ScrollToCaret();
	}

	private void WindowDeactivated(IWindow window)
	{
		if (window is IToolWindow)
		{
			IToolWindow toolWindow = (IToolWindow)window;
			// Alert polling stops when the tool window hosting this control is deactivated while
			// both are hidden.
			if (toolWindow.HostedControl == this &&
				!this.Visible && !toolWindow.Visible && mode == StateFlag.Disabled && waiting)
				Stop();
		}
	}

	private void WriteLogEventHandler(object sender, EventArgs e)
	{
		// When the connection is no longer open, waiting stops and the alerter drops its
		// connection reference.
		if (!bcConnectionSupport.IsOpen)
		{
			this.Waiting = false;
			alerter.Connection = null;
		}
	}

	#endregion
}
