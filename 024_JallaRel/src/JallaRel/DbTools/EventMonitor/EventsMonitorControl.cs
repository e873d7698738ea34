/*
 * Lets the user watch and post Oracle alerts and pipe messages on the current connection, writing
 * each event as a timestamped line in a read-only rich text box. A toolbar combo picks the event
 * type, and the alert name and pipe name are kept in separate fields, so switching types brings
 * back the matching name. Alert watching is a poll: a three-second timer calls GetAlerts, which
 * keeps one connection locked on the receiving alerter between ticks. Sending, and every pipe
 * operation, locks its own connection and unlocks it right after. The Working flag drives the
 * enabled state of the toolbar, and names and recent texts are kept in the registry between
 * sessions.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.Oracle;
using Microsoft.Win32;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools.EventMonitor
{
  /// <summary>
  /// Implements IConnectable so the host can attach and detach a data connection; the
  /// ConnectionSupport setter is the only place where the connection source is swapped.
  /// </summary>
  internal class EventsMonitorControl : ToolWindowControl, IConnectable
  {
    #region Fields

    /// <summary>
    /// Source of locked connections; null means no connection, which disables most toolbar items in
    /// UpdateControlsState.
    /// </summary>
    private IDataConnectionSupport fConnectionSupport;
    /// <summary>
    /// Receives alerts; its Connection stays locked across timer ticks and is released when the
    /// connection source changes, on dispose, or after an error in GetAlerts.
    /// </summary>
    private OracleAlerter fAlerter;
    /// <summary>
    /// Used only for signalling in SendAlert; it gets a freshly locked connection for each send and
    /// gives it back in a finally block.
    /// </summary>
    private OracleAlerter fAlerterWithoutErrors;
    /// <summary>
    /// Used for both sending and reading pipe messages, with a connection locked only for the
    /// duration of one call.
    /// </summary>
    private OraclePipe fPipe;
    private EventType fEventType;
    /// <summary>
    /// True while alert polling runs, and for the length of each pipe send or read.
    /// </summary>
    private bool fWorking;
    System.Windows.Forms.Timer tmGetEvents;
    /// <summary>
    /// The two names are stored apart so that switching the event type can restore the name last
    /// used for that type.
    /// </summary>
    private string fAlertName = string.Empty;
    private string fPipeName = string.Empty;
    private MruList fMRUEventNames = new MruList();
    private MruList fMRUEventText = new MruList();
    /// <summary>
    /// Guard that makes a nested GetAlerts call return at once while a fetch loop is still running.
    /// </summary>
    private bool fGettingAlerts;
    private bool dock;
    private bool firstVisibleChanged;
    /// <summary>
    /// The delegate is kept in a field so the same instance can be removed from StateChange when
    /// the connection source changes.
    /// </summary>
    private EventHandler fConnectionChangedHandler;

    private DevExpress.XtraBars.BarManager dxBarManager;
    private DevExpress.XtraBars.BarAndDockingController dxBarAndDockingController;
    private DevExpress.XtraBars.BarDockControl dockControl;
    private DevExpress.XtraBars.Bar Bar1;
    private DevExpress.XtraBars.Bar Bar2;
    private DevExpress.XtraBars.BarStaticItem lbTypeOfEvents;
    private DevExpress.XtraBars.BarEditItem cbEventType;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox cbEventTypeRepository;
    private DevExpress.XtraBars.BarStaticItem lbName;
    private DevExpress.XtraBars.BarEditItem cbEventNames;
    private DevExpress.XtraEditors.Repository.RepositoryItemMRUEdit cbEventNamesRepository;
    private DevExpress.XtraBars.BarButtonItem btStartGetAlerts;
    private DevExpress.XtraBars.BarButtonItem btGetMessage;
    private DevExpress.XtraBars.BarStaticItem lbEuxilaryCaption;
    private DevExpress.XtraBars.BarEditItem cbSendText;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox cbSendTextRepository;
    private DevExpress.XtraBars.BarButtonItem btSendMessage;
    private DevExpress.XtraBars.BarButtonItem btClear;
    private System.Windows.Forms.RichTextBox edEvents;
    private System.ComponentModel.Container components;

    #endregion

    #region Constructors and destructor

    public EventsMonitorControl() : base()
    {
      // Controls must exist before anything below touches them; the connection is attached last so
      // that UpdateControlsState finds every toolbar item created.
      InitializeComponent();
      InitializeVCLComponents();

      fConnectionChangedHandler = new EventHandler(IDataConnectionSupport_OnStateChange);

      // Turning on ReadOnly changes a RichTextBox's back color to the read-only color, so the
      // original color is saved and set again.
      System.Drawing.Color orgColor = edEvents.BackColor;
      edEvents.ReadOnly = true;
      edEvents.BackColor = orgColor;

      HelpKeyword = HelpKeywords.EventMonitor;

      VisualStyle style = ServiceManager.Windows.Style;
      dxBarAndDockingController.BeginInit();
      dxBarAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(style);
      dxBarAndDockingController.EndInit();

      // Both recent-item lists are limited to ten entries when loaded and saved.
      fMRUEventNames.MaxCount = 10;
      fMRUEventNames.ItemName = "EventName";
      fMRUEventText.MaxCount = 10;
      fMRUEventText.ItemName = "EventMessage";

      dxBarManager.Images = ServiceManager.ImageRepository.Images;
      btSendMessage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)DbToolsImageIndex.Send);
      btGetMessage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)DbToolsImageIndex.OracleEventMsg);
      btClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)DbToolsImageIndex.Trash);
      btStartGetAlerts.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)DbToolsImageIndex.Stop);

      fPipe = new OraclePipe();
      fPipe.MaxNumItems = 0;
      fPipe.Timeout = 0;
      LoadSettings();

      // Lets the control stop alert polling once its tool window is hidden.
      ServiceManager.Windows.WindowDeactivated += new WindowEventHandler(Windows_WindowDeactivated);

      // A connection is attached at construction only if it belongs to the same provider as this
      // control, which is the Oracle provider module.
      IDataConnection connection = ServiceManager.Connections.CurrentConnection;
      if (connection != null && (connection.Provider == this.Provider))
      {
        this.ConnectionSupport = connection.ConnectionSupport;
      }
    }

    /// <summary>
    /// Gives back the receiving alerter's locked connection before the alerters are disposed. It
    /// then saves settings, so the recent lists are written from the combo items as they stand at
    /// dispose time.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (fConnectionSupport != null && fAlerter.Connection != null)
        {
          fConnectionSupport.UnlockIDbConnection(fAlerter.Connection, false);
          fAlerter.Connection = null;
        }
        fAlerter.Dispose();
        fAlerterWithoutErrors.Dispose();
        fPipe.Dispose();
        SaveSettings();
        if (dxBarManager != null)
        {
          dxBarManager.Dispose();
          dxBarManager = null;
        }

        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Properties and methods

    /// <summary>
    /// The layout helper runs only the first time the control becomes visible.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      if (Visible && !firstVisibleChanged)
      {
        firstVisibleChanged = true;
        MiscUtils.SetToolWindowControlLayout(this, edEvents);
      }
    }

    private EventType MonitorType
    {
      get { return fEventType; }
      set
      {
        if (fEventType == value)
          return;

        fEventType = value;
        UpdateControlsState();
      }
    }

    /// <summary>
    /// Clearing the flag stops the timer, but setting it does not start the timer.
    /// UpdateControlsState runs even when the value is unchanged, so assigning the same value still
    /// refreshes the buttons.
    /// </summary>
    private bool Working
    {
      get { return fWorking; }
      set
      {
        if (fWorking != value)
        {
          fWorking = value;

          if (!fWorking)
            tmGetEvents.Stop();
        }
        UpdateControlsState();
      }
    }

    /// <summary>
    /// The name is copied into the names combo only while alert mode is active; otherwise it is
    /// only stored.
    /// </summary>
    private string AlertName
    {
      get { return fAlertName; }
      set
      {
        if (fAlertName.Equals(value))
          return;

        fAlertName = value;
        if (MonitorType == EventType.Alert)
          cbEventNames.EditValue = fAlertName;
      }
    }

    private string PipeName
    {
      get { return fPipeName; }
      set
      {
        if (fPipeName.Equals(value))
          return;

        fPipeName = value;
        if (MonitorType == EventType.Pipe)
          cbEventNames.EditValue = fPipeName;
      }
    }

    #endregion

    #region IConnectable Members

    public bool ConnectOnActivate
    {
      get { return dock; }
      set { dock = value; }
    }

    public virtual bool AllowChangeConnection
    {
      get { return true; }
    }

    /// <summary>
    /// Before switching, stops polling, clears the log, unsubscribes from the old source and gives
    /// back the alerter's connection, so no locked connection outlives its source.
    /// </summary>
    public virtual IDataConnectionSupport ConnectionSupport
    {
      get { return fConnectionSupport; }
      set
      {
        if (fConnectionSupport != value)
        {
          if (fWorking)
            Stop();

          edEvents.Text = string.Empty;

          if (fConnectionSupport != null)
          {
            fConnectionSupport.StateChange -= fConnectionChangedHandler;
            fConnectionSupport.UnlockIDbConnection(fAlerter.Connection, false);
            fAlerter.Connection = null;
          }

          fConnectionSupport = value;

          if (fConnectionSupport != null)
          {
            fConnectionSupport.StateChange += fConnectionChangedHandler;
          }

          UpdateControlsState();
        }
      }
    }

    /// <summary>
    /// The GUID of the Oracle provider module's type; the constructor compares a connection's
    /// provider against it.
    /// </summary>
    public Guid Provider
    {
      get { return OracleProviderModule.Instance.GetType().GUID; }
    }

    public void OnConnectionChanging(bool deleting)
    {
    }

    public void OnClosing()
    {
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Reads the names and recent lists from a key under HKCU, made of the product key followed by
    /// the "MRU Lists\Event Monitor\" path. A missing key leaves the defaults unchanged, and errors
    /// are reported through HandleException rather than thrown.
    /// </summary>
    private void LoadSettings()
    {
      try
      {
        string keyName = (string)ServiceManager.Globals[ConfigRes.ProductKey] +
          "MRU Lists\\Event Monitor\\";

        RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName);
        if (rk != null)
        {
          try
          {
            this.AlertName = (string)rk.GetValue("AlertName", string.Empty);
            this.PipeName = (string)rk.GetValue("PipeName", string.Empty);
            fMRUEventNames.LoadFromRegistry(rk, "Recent Event Names");

            // The combo items are filled from the MRU lists; after this, the combos are the
            // working copy.
            foreach (string EventName in fMRUEventNames.ItemList)
              this.cbEventNamesRepository.Items.Add(EventName);

            fMRUEventText.LoadFromRegistry(rk, "Recent Event Messages");

            foreach (string EventText in fMRUEventText.ItemList)
              this.cbSendTextRepository.Items.Add(EventText);
          }
          finally
          {
            rk.Close();
          }
        }
      }
      catch (Exception E)
      {
        ServiceManager.HandleException(this, E);
      }
    }

    /// <summary>
    /// Writes the settings back, creating the key if needed. The combo items are treated as the
    /// source of truth: each MRU list is cleared, refilled from its combo and then saved.
    /// </summary>
    private void SaveSettings()
    {
      try
      {
        string keyName = (string)ServiceManager.Globals[ConfigRes.ProductKey] +
          "MRU Lists\\Event Monitor\\";

        RegistryKey rk = Registry.CurrentUser.CreateSubKey(keyName);
        if (rk != null)
        {
          try
          {
            rk.SetValue("AlertName", this.AlertName);
            rk.SetValue("PipeName", this.PipeName);
            fMRUEventNames.ItemList.Clear();
            foreach (string EventName in cbEventNamesRepository.Items)
            {
              fMRUEventNames.AddItem(EventName);
            }
            fMRUEventNames.SaveToRegistry(rk, "Recent Event Names");

            fMRUEventText.ItemList.Clear();
            foreach (string EventText in cbSendTextRepository.Items)
            {
              fMRUEventText.AddItem(EventText);
            }
            fMRUEventText.SaveToRegistry(rk, "Recent Event Messages");
          }
          finally
          {
            rk.Close();
          }
        }
      }
      catch (Exception E)
      {
        ServiceManager.HandleException(this, E);
      }
    }

    /// <summary>
    /// Recomputes every toolbar state from the connection, the mode, the name and the Working flag.
    /// For example, when connected in alert mode with the name "X" and not working, everything is
    /// enabled. Once polling starts, the type, name and Get items are disabled and the start button
    /// shows as pressed. In pipe mode the start button is always disabled.
    /// </summary>
    private void UpdateControlsState()
    {
      bool Opened = fConnectionSupport != null;
      // A null or empty combo value counts as having no name.
      bool NameExist = cbEventNames.EditValue != null && ((string)cbEventNames.EditValue) != string.Empty;

      btStartGetAlerts.Enabled = Opened && MonitorType == EventType.Alert && NameExist;
      cbEventNames.Enabled = cbEventType.Enabled = Opened && !fWorking;
      btGetMessage.Enabled = Opened && !fWorking && NameExist;
      btStartGetAlerts.Down = fWorking;
      btSendMessage.Enabled = Opened && NameExist;
      cbSendText.Enabled = Opened;
    }

    /// <summary>
    /// Opens the connection source and locks a connection, which the caller must unlock. On failure
    /// the error is shown and rethrown, so the caller also skips its work.
    /// </summary>
    private OracleConnection OpenConnection()
    {
      try
      {
        fConnectionSupport.Open();
        return (OracleConnection)fConnectionSupport.LockIDbConnection();
      }
      catch (Exception E)
      {
        ServiceManager.Messages.ShowError(null, E);
        throw;
      }
    }

    /// <summary>
    /// Locks a connection only when the receiving alerter has none, and then keeps reusing that
    /// connection on later reads.
    /// </summary>
    private OracleConnection AlerterConnection
    {
      get
      {
        if (fAlerter.Connection == null && fConnectionSupport != null)
          fAlerter.Connection = (OracleConnection)fConnectionSupport.LockIDbConnection();
        return fAlerter.Connection;
      }
    }

    /// <summary>
    /// Empty text is logged as the SR.Empty placeholder, so an empty message still shows a visible
    /// entry.
    /// </summary>
    private string GetTextForEditor(string text)
    {
      if (text == string.Empty)
        return SR.Empty;

      return text;
    }

    /// <summary>
    /// Moves the sent text to the top of the recent-texts combo, sends it according to the mode and
    /// clears the edit box. For example, items [a, b] and sending "b" gives [b, a].
    /// </summary>
    private void ProcessEvent(string name)
    {
      // Trimming happens before the insert, so a new text added to ten entries leaves eleven until
      // the next send trims the list again.
      while (cbSendTextRepository.Items.Count > 10)
        cbSendTextRepository.Items.RemoveAt(cbSendTextRepository.Items.Count - 1);

      if (cbSendTextRepository.Items.Contains(name))
        cbSendTextRepository.Items.Remove(name);

      if (cbSendTextRepository.Items.Count == 0)
        cbSendTextRepository.Items.Add(name);
      else
        cbSendTextRepository.Items.Insert(0, name);

      switch (fEventType)
      {
        case EventType.Alert:
          SendAlert(name);
          break;

        case EventType.Pipe:
          // Pipe text is wrapped as a VarChar pipe message before sending.
          OraclePipeMessage Message = new OraclePipeMessage(name, OracleDbType.VarChar);
          SendAlert(Message);
          break;
      }

      cbSendText.EditValue = string.Empty;
    }

    /// <summary>
    /// Locks on this so that sends and fetches run one at a time.
    /// </summary>
    private void SendAlert(object message)
    {
      lock (this)
      {
        switch (fEventType)
        {
          case EventType.Alert:
            fAlerterWithoutErrors.Name = this.AlertName;
            // Nothing is sent when the alert name is blank or whitespace, or when the message is
            // not a string.
            if (message is string && this.AlertName.Trim() != string.Empty)
            {
              bool FatalError = false;

              try
              {
                fAlerterWithoutErrors.Connection = this.OpenConnection();

                try
                {
                  string text = (string)message;
                  fAlerterWithoutErrors.Message = text;
                  fAlerterWithoutErrors.Signal();
                  // Arguments are {0} time, {1} name, {2} text and {3} newline; {3} is added twice
                  // to leave a blank line between entries.
                  edEvents.Text += string.Format(OracleSR.EventMonitorSentAlert + "{3}{3}",
                    DateTime.Now.ToString(), this.AlertName, GetTextForEditor(text), Environment.NewLine);
                }
                catch (Exception E)
                {
                  // The fatal flag is passed on to UnlockIDbConnection in the finally block below.
                  FatalError = fConnectionSupport.IsFatalError(E);
                  OnErrorProcess(E, FatalError);
                }
                finally
                {
                  if (fAlerterWithoutErrors.Connection != null)
                  {
                    fConnectionSupport.UnlockIDbConnection(fAlerterWithoutErrors.Connection, FatalError);
                    fAlerterWithoutErrors.Connection = null;
                  }
                }
              }
              catch (Exception Except)
              {
                ServiceManager.HandleException(this, Except);
              }

              // While polling, fetches right away so the alert just sent shows without waiting for
              // the next tick.
              if (fWorking)
                GetAlerts(false);
            }
            break;

          case EventType.Pipe:
            // Setting Working disables the type and name controls during the send; the finally
            // block clears it again.
            Working = true;

            fPipe.Name = PipeName;
            try
            {
              bool FatalError = false;
              fPipe.Connection = this.OpenConnection();
              try
              {
                OraclePipeMessage pipeMessage = (OraclePipeMessage)message;
                fPipe.Send(pipeMessage);

                edEvents.Text += string.Format(OracleSR.EventMonitorSentAlert + "{3}{3}",
                  DateTime.Now.ToString(), PipeName, GetTextForEditor(pipeMessage.Value.ToString()),
                  Environment.NewLine);

              }
              catch (Exception E)
              {
                FatalError = fConnectionSupport.IsFatalError(E);
                OnErrorProcess(E, FatalError);
              }
              finally
              {
                if (fPipe.Connection != null)
                {
                  fConnectionSupport.UnlockIDbConnection(fPipe.Connection, FatalError);
                  fPipe.Connection = null;
                }
                Working = false;
              }
            }
            catch (Exception E)
            {
              ServiceManager.HandleException(this, E);
            }
            break;
        }
      }
    }

    /// <summary>
    /// In alert mode, makes one pass of GetAlerts and then starts the timer if the connection is
    /// open. In pipe mode, reads all waiting messages once and logs each of them, or a "none" line
    /// when there are none.
    /// </summary>
    private void GetNextMessage(bool showIfEmpty)
    {
      lock (this)
      {
        switch (fEventType)
        {
          case EventType.Alert:

            // Skips the fetch while the receiving alerter reports Waiting.
            if (fAlerter.Waiting)
              return;

            try
            {
              if (!fAlerter.Name.Equals(cbEventNames.EditValue))
                fAlerter.Name = this.AlertName;
              GetAlerts(showIfEmpty);

              if (fConnectionSupport.IsOpen)
              {
                tmGetEvents.Start();
                Working = true;
              }
            }
            catch (Exception Exception)
            {
              ServiceManager.HandleException(this, Exception);
            }

            break;

          case EventType.Pipe:
            Working = true;

            fPipe.Name = PipeName;
            try
            {
              bool FatalError = false;
              OraclePipeMessageCollection Messages = null;

              fPipe.Connection = this.OpenConnection();
              try
              {
                Messages = fPipe.Get();
              }
              catch (Exception E)
              {
                FatalError = fConnectionSupport.IsFatalError(E);
                OnErrorProcess(E, FatalError);
                // Rethrown so the outer catch reports the error and the logging below is skipped;
                // the finally block has already unlocked the connection.
                throw;
              }
              finally
              {
                if (fPipe.Connection != null)
                {
                  fConnectionSupport.UnlockIDbConnection(fPipe.Connection, FatalError);
                  fPipe.Connection = null;
                }
              }

              // This format uses {0} name, {1} time and {2} newline, in a different order from the
              // other log lines.
              if (Messages == null || Messages.Count == 0)
                edEvents.Text += string.Format(OracleSR.EventMonitorNoPipeMessages + "{2}{2}",
                  fPipe.Name, DateTime.Now.ToString(), Environment.NewLine);
              else
              {
                foreach (OraclePipeMessage message in Messages)
                  edEvents.Text += string.Format(OracleSR.EventMonitorReceivedPipe + "{3}{3}",
                    DateTime.Now.ToString(), fPipe.Name, GetTextForEditor(message.ToString()),
                    Environment.NewLine);
              }
            }
            catch (Exception E)
            {
              ServiceManager.HandleException(this, E);
            }
            finally
            {
              Working = false;
            }
            break;
        }
      }
    }

    private void Stop()
    {
      tmGetEvents.Stop();
      Working = false;
    }

    /// <summary>
    /// Reads every pending alert on the kept connection, looping until Get returns null. On error
    /// it unlocks that connection, so the next call locks a fresh one, logs the error and rethrows
    /// to the outer catch, which stops polling and reports it. The guard flag is reset in finally,
    /// so later calls are never blocked.
    /// </summary>
    private void GetAlerts(bool showIfEmpty)
    {
      if (fGettingAlerts)
        return;

      fGettingAlerts = true;

      try
      {
        try
        {
          bool FatalError = false;
          // AlerterConnection locks a connection only if none is held, so on timer ticks the same
          // connection is reused.
          OracleConnection conn = AlerterConnection;
          this.ConnectionSupport.Open();
          fAlerter.Connection = conn;

          try
          {
            fAlerter.Name = fAlertName;

            OracleAlert alert = fAlerter.Get();

            // The "no alerts" line is written only when showIfEmpty is true, that is for a manual
            // Get; timer ticks stay silent.
            if (alert == null && showIfEmpty)
              edEvents.Text += string.Format(OracleSR.EventMonitorNoAlerts + "{2}{2}",
                this.AlertName, DateTime.Now.ToString(), Environment.NewLine);

            while (alert != null)
            {
              edEvents.Text += string.Format(OracleSR.EventMonitorReceivedAlert + "{3}{3}",
                DateTime.Now.ToString(), alert.Name, GetTextForEditor(alert.Message), Environment.NewLine);
              alert = fAlerter.Get();
            }
          }
          catch (Exception E)
          {
            FatalError = fConnectionSupport.IsFatalError(E);
            if (fAlerter.Connection != null)
            {
              fConnectionSupport.UnlockIDbConnection(fAlerter.Connection, FatalError);
              fAlerter.Connection = null;
            }
            OnErrorProcess(E, FatalError);
            throw;
          }
        }
        catch (Exception E)
        {
          Working = false;
          ServiceManager.HandleException(this, E);
        }
      }
      finally
      {
        fGettingAlerts = false;
      }
    }

    /// <summary>
    /// Always stops Working. Only fatal errors and OracleException are written to the log; other
    /// errors are left to the caller's handler.
    /// </summary>
    private void OnErrorProcess(Exception E, bool FatalError)
    {
      Working = false;
      if (FatalError || E is OracleException)
      {
        edEvents.Text += string.Format(ErrorsRes.ErrorGeneral, DateTime.Now.ToString() + Environment.NewLine +
          E.Message + Environment.NewLine + Environment.NewLine);
      }
    }

    #region Component initialization

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.fAlerter = new OracleAlerter();
      this.fAlerterWithoutErrors = new OracleAlerter();
      this.tmGetEvents = new System.Windows.Forms.Timer(this.components);
      this.dxBarManager = new DevExpress.XtraBars.BarManager();
      this.dockControl = new DevExpress.XtraBars.BarDockControl();
      this.Bar1 = new DevExpress.XtraBars.Bar();
      this.Bar2 = new DevExpress.XtraBars.Bar();
      this.lbTypeOfEvents = new DevExpress.XtraBars.BarStaticItem();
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
      this.lbEuxilaryCaption = new DevExpress.XtraBars.BarStaticItem();
      this.dockControl = new DevExpress.XtraBars.BarDockControl();
      this.edEvents = new System.Windows.Forms.RichTextBox();
      this.dxBarAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.dxBarManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbEventTypeRepository)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbEventNamesRepository)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbSendTextRepository)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dxBarAndDockingController)).BeginInit();
      this.SuspendLayout();
      // 
      // fAlerter
      // 
      this.fAlerter.Interval = 0;
      this.fAlerter.Timeout = 0;
      // 
      // tmGetEvents
      // 
      this.tmGetEvents.Interval = 3000;
      this.tmGetEvents.Tick += new System.EventHandler(this.tmGetEvents_Tick);
      // 
      // dxBarManager
      // 
      this.dxBarManager.AllowCustomization = false;
      this.dxBarManager.AllowMoveBarOnToolbar = false;
      this.dxBarManager.AllowQuickCustomization = false;
      this.dxBarManager.AllowShowToolbarsPopup = false;
      this.dxBarManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.Bar1,
            this.Bar2});
      this.dxBarManager.Controller = this.dxBarAndDockingController;
      this.dxBarManager.DockControls.Add(this.dockControl);
      this.dxBarManager.Form = this;
      this.dxBarManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.lbTypeOfEvents,
            this.cbEventType,
            this.lbName,
            this.cbEventNames,
            this.btStartGetAlerts,
            this.btGetMessage,
            this.cbSendText,
            this.lbEuxilaryCaption,
            this.btSendMessage,
            this.btClear});
      this.dxBarManager.MaxItemId = 11;
      this.dxBarManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
      this.dxBarManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.cbEventTypeRepository,
            this.cbEventNamesRepository,
            this.cbSendTextRepository});
      // 
      // dxBarAndDockingController
      // 
      this.dxBarAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.dxBarAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
      this.dxBarAndDockingController.PropertiesBar.AllowLinkLighting = false;
      this.dxBarAndDockingController.PropertiesBar.ScaleIcons = false;
      // 
      // Bar1
      // 
      this.Bar1.BarName = "barMain";
      this.Bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.Bar1.DockCol = 0;
      this.Bar1.DockRow = 0;
      this.Bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.Bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.lbTypeOfEvents),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbEventType),
            new DevExpress.XtraBars.LinkPersistInfo(this.lbName),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.cbEventNames, "", false, true, true, 154)});
      this.Bar1.OptionsBar.AllowQuickCustomization = false;
      this.Bar1.OptionsBar.DisableCustomization = true;
      this.Bar1.OptionsBar.DrawDragBorder = false;
      this.Bar1.OptionsBar.UseWholeRow = true;
      // 
      // lbTypeOfEvents
      // 
      this.lbTypeOfEvents.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.lbTypeOfEvents.Id = 0;
      this.lbTypeOfEvents.Name = "lbEventType";
      this.lbTypeOfEvents.TextAlignment = System.Drawing.StringAlignment.Near;
      // 
      // cbEventType
      // 
      this.cbEventType.AutoFillWidth = true;
      this.cbEventType.Edit = this.cbEventTypeRepository;
      this.cbEventType.EditValue = "Alert";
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
      // 
      // Bar2
      // 
      this.Bar2.BarName = "barAuixilary";
      this.Bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.Bar2.DockCol = 0;
      this.Bar2.DockRow = 1;
      this.Bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.Bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.lbEuxilaryCaption),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbSendText),
            new DevExpress.XtraBars.LinkPersistInfo(this.btSendMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.btStartGetAlerts, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btGetMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.btClear)});
      this.Bar2.OptionsBar.AllowQuickCustomization = false;
      this.Bar2.OptionsBar.DisableClose = true;
      this.Bar2.OptionsBar.DisableCustomization = true;
      this.Bar2.OptionsBar.DrawDragBorder = false;
      this.Bar2.OptionsBar.UseWholeRow = true;
      // 
      // btGetMessage
      // 
      this.btGetMessage.Id = 6;
      this.btGetMessage.Name = "btGetMessage";
      this.btGetMessage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btGetMessage_ItemClick);
      // 
      // cbSendText
      // 
      this.cbSendText.AutoFillWidth = true;
      this.cbSendText.Edit = this.cbSendTextRepository;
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
      this.btSendMessage.Name = "btSendMessage";
      this.btSendMessage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSendMessage_ItemClick);
      // 
      // btClear
      // 
      this.btClear.Id = 10;
      this.btClear.Name = "btClear";
      this.btClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClear_ItemClick);
      // 
      // lbEuxilaryCaption
      // 
      this.lbEuxilaryCaption.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.lbEuxilaryCaption.Id = 11;
      this.lbEuxilaryCaption.Name = "SendText";
      this.lbEuxilaryCaption.TextAlignment = System.Drawing.StringAlignment.Near;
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
      this.edEvents.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.edEvents.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
      this.edEvents.TextChanged += new System.EventHandler(this.edEvents_TextChanged);
      // 
      // EventsMonitorControl
      // 
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.Controls.Add(this.edEvents);
      this.Controls.Add(this.dockControl);
      this.Name = "EventsMonitorControl";
      this.Size = new System.Drawing.Size(408, 232);
      ((System.ComponentModel.ISupportInitialize)(this.dxBarManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbEventTypeRepository)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbEventNamesRepository)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbSendTextRepository)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dxBarAndDockingController)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    #region VCL clone

    /// <summary>
    /// Fills captions and hints from localized resources.
    /// </summary>
    private void InitializeVCLComponents()
    {
      btStartGetAlerts.Hint = OracleAdminToolsRes.EventsMonitorControl_btStartGetAlertsHint;
      lbEuxilaryCaption.Caption = OracleAdminToolsRes.EventsMonitorControl_lbSendTextCaption;
      lbTypeOfEvents.Caption = OracleAdminToolsRes.EventsMonitorControl_lbEventTypeCaption;
      cbEventType.Hint = OracleAdminToolsRes.EventsMonitorControl_cbEventTypeHint;
      lbName.Caption = OracleAdminToolsRes.EventsMonitorControl_lbNameCaption;
      cbEventNames.Hint = OracleAdminToolsRes.EventsMonitorControl_cbEventNamesHint;
      btGetMessage.Hint = OracleAdminToolsRes.EventsMonitorControl_btGetMessageHint;
      cbSendText.Hint = OracleAdminToolsRes.EventsMonitorControl_cbSendTextHint;
      btSendMessage.Hint = OracleAdminToolsRes.EventsMonitorControl_btSendMessageHint;
      btClear.Hint = OracleAdminToolsRes.EventsMonitorControl_btClearHint;
    }

    private void tmGetEvents_Tick(object Sender, EventArgs E)
    {
      GetAlerts(false);
    }

    /// <summary>
    /// Index 0 is "Alert" and index 1 is "Pipe", in the item order set in InitializeComponent.
    /// Setting EditValue fires cbEventNames_EditValueChanged, which writes the restored name back
    /// to the newly chosen mode's field.
    /// </summary>
    private void cbEventTypeRepository_SelectedIndexChanged(object Sender, EventArgs E)
    {
      DevExpress.XtraEditors.ComboBoxEdit cb = Sender as DevExpress.XtraEditors.ComboBoxEdit;
      if (cb == null)
        return;

      switch (cb.SelectedIndex)
      {
        case 0:
          this.MonitorType = EventType.Alert;
          cbEventNames.EditValue = this.AlertName;
          break;

        case 1:
          this.MonitorType = EventType.Pipe;
          cbEventNames.EditValue = this.PipeName;
          break;
      }
      edEvents.Text = string.Empty;
    }

    /// <summary>
    /// The check button works as a toggle, and only in alert mode.
    /// </summary>
    private void btStartGetAlerts_ItemClick(object Sender, DevExpress.XtraBars.ItemClickEventArgs E)
    {
      if (fEventType != EventType.Alert)
        return;

      if (fWorking)
        Stop();
      else
        GetNextMessage(false);
    }

    /// <summary>
    /// For alerts, GetNextMessage starts the timer and Stop ends it right away, so Get makes a
    /// single fetch that reports when nothing arrived. The pipe branch does not use showIfEmpty and
    /// always logs the empty case.
    /// </summary>
    private void btGetMessage_ItemClick(object Sender, DevExpress.XtraBars.ItemClickEventArgs E)
    {
      switch (fEventType)
      {
        case EventType.Alert:
          GetNextMessage(true);
          Stop();
          break;

        case EventType.Pipe:
          GetNextMessage(false);
          break;
      }
    }

    /// <summary>
    /// Writes the fields directly rather than through the setters, which would assign EditValue
    /// back to the combo.
    /// </summary>
    private void cbEventNames_EditValueChanged(object Sender, EventArgs E)
    {
      string name = (string)cbEventNames.EditValue;
      switch (fEventType)
      {
        case EventType.Alert:
          fAlertName = name;
          break;

        case EventType.Pipe:
          fPipeName = name;
          break;
      }

      UpdateControlsState();
    }

    /// <summary>
    /// A non-string value such as null is sent as empty text.
    /// </summary>
    private void btSendMessage_ItemClick(object Sender, DevExpress.XtraBars.ItemClickEventArgs E)
    {
      ProcessEvent((cbSendText.EditValue is string) ? (string)cbSendText.EditValue : string.Empty);
    }

    /// <summary>
    /// Enter with no modifier sends the typed text, read from cb.Text because the edit value may
    /// not be committed yet.
    /// </summary>
    private void cbSendTextRepository_KeyDown(object Sender, KeyEventArgs E)
    {
      if (E.KeyCode == Keys.Return && E.Modifiers == Keys.None)
      {
        DevExpress.XtraEditors.ComboBoxEdit cb = (DevExpress.XtraEditors.ComboBoxEdit)Sender;
        string name = cb.Text;
        ProcessEvent(name);
        cb.Text = string.Empty;
      }
    }

    private void btClear_ItemClick(object Sender, DevExpress.XtraBars.ItemClickEventArgs E)
    {
      edEvents.Text = string.Empty;
    }

    /// <summary>
    /// Keeps the log scrolled to the newest entry.
    /// </summary>
    private void edEvents_TextChanged(object Sender, System.EventArgs E)
    {
      edEvents.SelectionStart = edEvents.TextLength;
      edEvents.ScrollToCaret();
    }

    #endregion

    #endregion

    #region Event handlers

    /// <summary>
    /// Stops alert polling only when the hidden window is the one hosting this control and both are
    /// invisible.
    /// </summary>
    private void Windows_WindowDeactivated(IWindow window)
    {
      if (window is IToolWindow)
      {
        IToolWindow toolWindow = (IToolWindow)window;
        if (toolWindow.HostedControl == this && !this.Visible && !toolWindow.Visible)
          if (fEventType == EventType.Alert & fWorking)
            Stop();
      }
    }

    /// <summary>
    /// When the connection closes, stops working and drops the alerter's connection reference, so
    /// AlerterConnection locks a new one next time.
    /// </summary>
    private void IDataConnectionSupport_OnStateChange(object Sender, EventArgs E)
    {
      if (!fConnectionSupport.IsOpen)
      {
        Working = false;
        fAlerter.Connection = null;
      }
    }

    #endregion
  }
}
