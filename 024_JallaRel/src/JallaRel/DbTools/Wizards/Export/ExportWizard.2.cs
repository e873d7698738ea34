/*
 * Runs an Oracle export wizard: it gathers the user's choices through a cached sequence of wizard
 * pages, writes them into a parameter file and runs the client export utility on a worker thread
 * while a second thread streams the utility's error output into the General output pane. The
 * constructor takes credentials from the connection string and finds the utility, and Dispose and
 * Abort restore the connection's schema type that the pages may change. Pages talk to the wizard
 * through SaveState and LoadState, so the fields hold the state that they share. Small tree
 * hierarchies at the end supply the table, tablespace and user lists that the selection pages
 * browse.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Windows.Forms;
using JallaRel.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using ThreadState = System.Threading.ThreadState;

namespace JallaRel.DbTools.Wizards.Export
{
  /// <summary>
  /// Keeps all wizard state. The page cache and step index drive navigation, and the export thread,
  /// the output thread and the UI thread share the process, output and status fields.
  /// </summary>
  internal class ExportWizard : IWizard
  {
    public const int NewVersion = 92060;
    IDataConnectionSupport connectionSupport;
    ImageList dbImages;
    ArrayList tablespacesStatus;
    TextReader stdout;
    Process pr = null;
    DbObject schema = null;
    StringBuilder outputBuilder = new StringBuilder();
    SchemaType oldSchemaType;
    bool callConfirm = false;
    bool callUseFile = false;
    bool toolBusy = false;
    bool userAborted = false;
    bool hasOldStyle = false;
    string sUsername = string.Empty;
    string sPassword = string.Empty;
    string sConnectString = string.Empty;
    string dumpPath = string.Empty;
    string configPath = string.Empty;
    string selectedTables = string.Empty;
    string selectedUsers = string.Empty;
    string selectedSpaces = string.Empty;
    string sDefaultFolder = string.Empty;
    string exportParams = string.Empty;
    string sConnectMode = string.Empty;
    string outputActive = "false";
    ArrayList pagesToLoad = new ArrayList(8);
    int step = -1;
    string additionalQuery = string.Empty;
    Parameters parameters;
    Modes mode = Modes.Table;
    OverwriteFiles overwriteFiles = OverwriteFiles.All;
    int clientVersion;
    Thread threadExport;
    Thread showOutputThread;
    string innerExcMessage;
    WizardProgressEventHandler progressHandler;

    #region Constructor
    /// <summary>
    /// Rejects direct connections, opens the connection and records its schema type so it can be
    /// restored later. It also resolves the export utility and client version, which can show
    /// dialogs or throw OperationAbortedException when the user declines. A schema that is not an
    /// OracleSchema is stored as null.
    /// </summary>
    public ExportWizard(IDataConnectionSupport connectionSupport, DbObject schema)
    {
      this.connectionSupport = connectionSupport;
      this.schema = schema as OracleSchema;
      OracleConnectionStringBuilder builder =
        new OracleConnectionStringBuilder(
        connectionSupport.ConnectionString);
      if (builder.Direct)
        throw new DbToolsException(
          OracleSR.ErrorDirectNotSupported);
      connectionSupport.Open();

      // This snapshot is what Dispose and Abort compare against and restore.
      oldSchemaType = ((OracleDataConnectionSupport)connectionSupport).SchemaType;

      sUsername = builder.UserId;
      sPassword = builder.Password;
      sConnectString = builder.Server;
      sConnectMode = builder.ConnectMode.ToString();
      // The utility path goes into exportParams, and clientVersion is filled through the ref
      // argument.
      exportParams = GetToolPath(builder.Home, true,
        connectionSupport.ServerVersionNumber, ref clientVersion);
      dbImages = new ImageList();
      dbImages.Images.Add(
        ServiceManager.ImageRepository.GetImage(1100));
      dbImages.ColorDepth = ColorDepth.Depth32Bit;
      dbImages.ImageSize = new Size(16, 16);
      dbImages.TransparentColor = Color.Transparent;
    }
    #endregion

    #region Finalization
    /// <summary>
    /// Saves the current default folder to the per-user registry so the next wizard starts there.
    /// It then disposes every cached page and puts back the schema type captured in the
    /// constructor.
    /// </summary>
    public void Dispose()
    {
      string key = ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\";
      RegistryKey folders = Registry.CurrentUser.CreateSubKey(key);
      if (folders != null)
      {
        folders.SetValue("DbExportFolder", DefaultFolder);
        folders.Close();
      }
      foreach (UserControl page in this.pagesToLoad)
        page.Dispose();
      this.pagesToLoad.Clear();
      if (oldSchemaType != ((OracleDataConnectionSupport)connectionSupport).SchemaType)
        ((OracleDataConnectionSupport)connectionSupport).SchemaType = oldSchemaType;
    }
    #endregion

    #region Properties
    public string Log
    {
      get
      {
        // The utility writes its log to a fixed file in the temp folder, and ExportExecute deletes
        // that file before each run.
        return Path.Combine(Path.GetTempPath(), "exp.log");
      }
    }

    public int ClientVersionNumber
    {
      get
      {
        return clientVersion;
      }
    }

    public OverwriteFiles OverwriteFiles
    {
      get { return overwriteFiles; }
      set { overwriteFiles = value; }
    }

    public bool WaitAsyncOperation
    {
      get { return toolBusy; }
      set { toolBusy = value; }
    }

    public Modes Mode
    {
      get { return mode; }
      set
      {
        // A changed mode sets callUseFile, so the next navigation trims the cached pages that were
        // built for the old mode.
        callUseFile = mode != value;
        mode = value;
      }
    }

    public IDataConnectionSupport ConnectionSupport
    {
      get { return connectionSupport; }
      set { connectionSupport = value; }
    }

    public ImageList DBImages
    {
      get { return dbImages; }
    }

    /// <summary>
    /// Holds a flag that tells whether the output thread is still reading. It is kept as a string
    /// so there is an object to lock on; ShowStopMessage checks it so the closing message follows
    /// all utility output.
    /// </summary>
    private bool OutputActive
    {
      get
      {
        bool connected;
        lock (outputActive)
        {
          connected = this.outputActive == "True";
        }
        return connected;
      }
      set
      {
        lock (outputActive)
        {
          this.outputActive = value.ToString();
        }
      }
    }

    public string SelectedTables
    {
      get { return selectedTables; }
      set { selectedTables = value; }
    }

    public string SelectedUsers
    {
      get { return selectedUsers; }
      set { selectedUsers = value; }
    }

    public string SelectedSpaces
    {
      get { return selectedSpaces; }
      set { selectedSpaces = value; }
    }

    public ArrayList SpacesStatus
    {
      get
      {
        // Created lazily so the tablespace page and ExportExecute always get a list, even an empty
        // one.
        if (tablespacesStatus == null)
          tablespacesStatus = new ArrayList();
        return this.tablespacesStatus;
      }
    }

    public string AdditionalQuery
    {
      get { return additionalQuery; }
      set { additionalQuery = value; }
    }

    public Parameters Options
    {
      set
      {
        this.parameters = value;
      }
    }

    public string ConnectionMode
    {
      get { return sConnectMode; }
    }

    public string ConnectionUser
    {
      get { return sUsername; }
    }

    public string ConnectionServ
    {
      get { return sConnectString; }
    }

    public string FinalExecutionOutput
    {
      get { return this.outputBuilder.ToString(); }
    }

    public bool AllowLog
    {
      get { return this.hasOldStyle; }
    }

    /// <summary>
    /// Builds the result text in this order: a user abort wins, then any caught error message or
    /// nonzero exit code gives a failure or a warning depending on Failed, and otherwise the run
    /// succeeded.
    /// </summary>
    public string ExecutionMessage
    {
      get
      {
        if (userAborted)
          return OracleSR.UserAbort;
        else if (innerExcMessage != "" ||
          (pr != null && pr.ExitCode != 0))
        {
          if (Failed())
            return string.Format(
              OracleSR.ExpFailCompleteLabel, innerExcMessage);
          else
            return OracleSR.ExpWarningCompleteLabel;
        }
        else
          return OracleSR.ExpSuccessCompleteLabel;
      }
    }

    internal DbObject Schema
    {
      get { return schema; }
    }

    public string DefaultFolder
    {
      get
      {
        // An empty field means nothing has been chosen yet. The saved registry value is read,
        // falling back to the user's Personal folder when the key or value is absent.
        if (this.sDefaultFolder == string.Empty)
        {
          string dfl = Environment.GetFolderPath(
            Environment.SpecialFolder.Personal);
          string key = ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\";
          RegistryKey folders = Registry.CurrentUser.CreateSubKey(key);
          if (folders == null)
            this.sDefaultFolder = dfl;
          else
          {
            this.sDefaultFolder = folders.GetValue(
              "DbExportFolder", dfl).ToString();
            folders.Close();
          }
        }
        return this.sDefaultFolder;
      }
      set
      {
        this.sDefaultFolder = value;
      }
    }
    #endregion

    #region Methods
    public void GetPaths(out string dump, out string config)
    {
      dump = this.dumpPath;
      config = this.configPath;
    }

    public void SetPaths(string dump, string config)
    {
      this.dumpPath = dump;
      this.configPath = config;
    }

    /// <summary>
    /// Finds exp.exe or imp.exe in the bin folder of the given Oracle home, or of the default RDBMS
    /// home when none is given. If the file is missing, the user may browse for it; answering No or
    /// cancelling throws OperationAbortedException. For export the client version is read from the
    /// chosen folder, then checked against the server version.
    /// </summary>
    internal static string GetToolPath(string home, bool export, int toolVersion, ref int clientVersion)
    {
      string path;
      if (MiscUtils.IsEmpty(home))
        path = OracleConnection.OracleHome.RDBMS.BinDirectory;
      else
        path = OracleConnection.OracleHome.Parse(home).BinDirectory;
      string bin = path;
      string toolName;
      if (export)
        toolName = "exp.exe";
      else
        toolName = "imp.exe";

      string toolPath = Path.Combine(bin, toolName);
      if (!File.Exists(toolPath))
      {
        string message = string.Format(
          OracleSR.UtilityFileNotFoundChooseManuallyQuestion, toolName);
        if (ServiceManager.Messages.ShowCustomMessage(null, message,
          ServiceManager.Messages.DefaultCaption,
          new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton },
          0, 1, MessageBoxIcon.Exclamation) == 0)
        {
          OpenFileDialog dlg = new OpenFileDialog();
          dlg.CheckFileExists = true;
          dlg.CheckPathExists = true;
          dlg.RestoreDirectory = true;
          dlg.Multiselect = false;
          dlg.Filter = string.Format(OracleSR.UtilityFileFilter, toolName);
          if (Directory.Exists(bin))
            dlg.InitialDirectory = bin;
          else if (Directory.Exists(path))
            dlg.InitialDirectory = path;
          dlg.Title = OracleSR.UtilityFileSelectionCaption;
          if (dlg.ShowDialog() == DialogResult.OK)
            toolPath = dlg.FileName;
          else
            throw new OperationAbortedException();
        }
        else
          throw new OperationAbortedException();
      }
      try
      {
        // Only export reads the client version, so for import the compatibility check uses
        // whatever value the caller passed in.
        if (export)
          clientVersion = GetClientVersion(Path.GetDirectoryName(toolPath));
      }
      catch (FileNotFoundException ex)
      {
        // A missing oci.dll in the tool folder is reported as a DbToolsException with the same
        // message.
        throw new DbToolsException(ex.Message, ex);
      }

      if (!CheckClientServerIncompatibility(clientVersion, toolVersion))
        throw new OperationAbortedException();

      return toolPath;
    }

    /// <summary>
    /// Compares only the thousands part of each version number. For example, client 10200 and
    /// server 10500 both give 10, which passes without a prompt, while server 11000 gives 11 &gt;
    /// 10, so the user is asked whether to go on anyway.
    /// </summary>
    private static bool CheckClientServerIncompatibility(
      int clientVersion, int serverVersion)
    {
      clientVersion = clientVersion / 1000;
      serverVersion = serverVersion / 1000;

      return serverVersion <= clientVersion ||
        ServiceManager.Messages.AskQuestion(null,
        OracleSR.ClientServerIncompatible);
    }

    /// <summary>
    /// Takes the client version from the file version of oci.dll next to the tool, parsed in the
    /// same way as server version strings.
    /// </summary>
    private static int GetClientVersion(string binDir)
    {
      string file = Path.Combine(binDir, "oci.dll");
      FileVersionInfo info = FileVersionInfo.GetVersionInfo(file);
      string fileVer = info.FileVersion;
      return OracleServerInformation.GetServerVersionNumber(fileVer);
    }
    #endregion

    #region IWizard Members
    public string Caption
    {
      get { return OracleSR.UtilityExportWizardCaption + " - [" + connectionSupport.DataConnection.Name + "]"; }
    }

    public string Name
    {
      get { return ConfigRes.ExportWizard_NameText; }
    }

    public bool NeedShowWizard
    {
      get { return true; }
    }

    /// <summary>
    /// Saves the current page's state and stops if the page refuses to continue. step indexes
    /// pagesToLoad: when it runs past the end, a new page comes from the mode's page sequence and
    /// is cached; otherwise the cached page is reused. A null from the sequence means there is no
    /// further page, so step is moved back.
    /// </summary>
    public IWizardPage GetNextPage(IWizardPage currentPage)
    {
      if (currentPage != null)
      {
        currentPage.SaveState(this);
        if (!PageCanContinue(currentPage))
          return null;
        this.ClearPagesToLoad(currentPage);
      }

      IWizardPage next = null;
      if (++this.step == this.pagesToLoad.Count)
      {
        switch (this.mode)
        {
          case Modes.Table:
            next = this.GetTableExportNextPage(currentPage);
            // When the wizard was opened on a schema, the first call caches the ModePage unseen
            // and moves straight on. Traced: step goes from -1 to 0, which equals Count 0,
            // ModePage is created and added, step becomes 1 and ExportTablePage is returned and
            // cached at index 1.
            if (pagesToLoad.Count == 0 && schema != null)
            {
              pagesToLoad.Add(next);
              step++;
              next = this.GetTableExportNextPage(next);
            }
            break;
          case Modes.User:
            next = this.GetUserExportNextPage(currentPage);
            break;
          case Modes.Full:
            next = this.GetFullExportNextPage(currentPage);
            break;
          case Modes.Space:
            next = this.GetTablespaceExportNextPage(currentPage);
            break;
        }
        if (next != null)
          this.pagesToLoad.Add(next);
        else
          this.step--;
      }
      else
        next = (IWizardPage)pagesToLoad[step];
      if (next != null)
        next.LoadState(this);
      return next;
    }

    public IWizardPage GetPrevPage(IWizardPage currentPage)
    {
      if (currentPage != null)
      {
        currentPage.SaveState(this);
        this.ClearPagesToLoad(currentPage);
      }

      // Steps back through the cache only; going back never creates pages.
      IWizardPage prev = (IWizardPage)pagesToLoad[--this.step];
      if (prev != null)
        prev.LoadState(this);
      return prev;
    }

    /// <summary>
    /// Maps the page type to button flags: ModePage is first, UseFilePage is the last page before
    /// execution with an Export button, ProcessPage shows progress and allows abort, and FinishPage
    /// ends the wizard. Hold is added while toolBusy is set.
    /// </summary>
    public UISequenceState GetUISequenceState(IWizardPage currentPage)
    {
      UISequenceStep step = UISequenceStep.Interior;
      string nextButtonText = OracleSR.ButtonNext;

      if (currentPage is ModePage)
        step = UISequenceStep.First;
      else if (currentPage is UseFilePage)
      {
        step |= UISequenceStep.BeforeExecute;
        nextButtonText = OracleSR.ButtonExport;
      }
      else if (currentPage is FinishPage)
      {
        step = UISequenceStep.Finish;
        nextButtonText = OracleSR.ButtonFinish;
      }
      else if (currentPage is ProcessPage)
        step |= UISequenceStep.Progress | UISequenceStep.CanAbort;
      if (this.toolBusy)
        step |= UISequenceStep.Hold;
      UISequenceState state;
      state.Step = step;
      state.NextButtonText = nextButtonText;
      return state;
    }

    /// <summary>
    /// Starts the export on its own thread with the application culture and keeps the UI responsive
    /// by pumping messages every 50 ms. It returns when the export thread has ended and the output
    /// thread was never created or started, or has also ended.
    /// </summary>
    public void Execute()
    {
      ServiceManager.Output.Window.Activate();

      threadExport = new Thread(new ThreadStart(ExportExecute));
      threadExport.CurrentCulture = ServiceManager.CultureInfo;
      threadExport.CurrentUICulture = ServiceManager.CultureInfo;
      threadExport.Start();

      while (true)
      {
        if (threadExport.ThreadState == ThreadState.Aborted ||
          threadExport.ThreadState == ThreadState.Stopped)
        {
          if (showOutputThread == null)
            return;
          if (showOutputThread.ThreadState == ThreadState.Aborted ||
            showOutputThread.ThreadState == ThreadState.Stopped)
            break;
          else if (showOutputThread.ThreadState == ThreadState.Unstarted)
            return;
        }
        Application.DoEvents();
        Thread.Sleep(50);
      }
    }

    /// <summary>
    /// Add and remove are synchronized because handlers may be changed from other threads than the
    /// one raising OnProgress.
    /// </summary>
    public event WizardProgressEventHandler Progress
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { progressHandler += value; }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { progressHandler -= value; }
    }

    public void LoadTemplate(string fileName)
    {
    }

    public void SaveTemplate(string fileName)
    {
    }

    /// <summary>
    /// Restores the schema type first. If the utility has already exited, only the threads are
    /// aborted; if it is still running, the user must confirm before the process is killed and
    /// userAborted is set for the messages. Without a process, any threads that exist are aborted.
    /// </summary>
    public void Abort()
    {
      if (oldSchemaType != ((OracleDataConnectionSupport)connectionSupport).SchemaType)
        ((OracleDataConnectionSupport)connectionSupport).SchemaType = oldSchemaType;
      if (this.pr != null)
      {
        if (pr.HasExited)
        {
          threadExport.Abort();
          if (showOutputThread != null)
            showOutputThread.Abort();
        }
        else if (ServiceManager.Messages.AskQuestion(null,
          string.Format(SR.AbortQuestion, OracleSR.Exporting)))
          try
          {
            userAborted = true;
            // The process can exit between the HasExited check and Kill, which throws
            // InvalidOperationException and is ignored.
            pr.Kill();
          }
          catch (InvalidOperationException)
          {
            // Procces has exited
          }
      }
      else
      {
        if (threadExport != null)
          threadExport.Abort();
        if (showOutputThread != null)
          showOutputThread.Abort();
      }
    }
    #endregion

    #region Private and Internal Methods
    private void OnProgress()
    {
      if (progressHandler != null)
        progressHandler(this, null);
    }

    /// <summary>
    /// Table mode sequence: mode, tables, options, file paths, process, finish. Past FinishPage it
    /// returns null, which GetNextPage treats as the end.
    /// </summary>
    private IWizardPage GetTableExportNextPage(IWizardPage currentPage)
    {
      if (currentPage == null)
        return new ModePage(true);
      else if (currentPage is ModePage)
        return new ExportTablePage();
      else if (currentPage is ExportTablePage)
        return new ExportOptionsPage();
      else if (currentPage is ExportOptionsPage)
        return new UseFilePage(true);
      else if (currentPage is UseFilePage)
        return new ProcessPage(true);
      else if (currentPage is ProcessPage)
        return new FinishPage(true);
      return null;
    }

    /// <summary>
    /// User mode sequence, the same as table mode but with the users page.
    /// </summary>
    private IWizardPage GetUserExportNextPage(IWizardPage currentPage)
    {
      if (currentPage == null)
        return new ModePage(true);
      else if (currentPage is ModePage)
      {
        // With the connect mode at the enum's zero value, the users page is skipped and the export
        // owner is the connection's own database name, wrapped in quotes.
        if (this.ConnectionMode != ((OracleConnectMode)0).ToString())
          return new UsersPage(true);
        else
        {
          this.SelectedUsers = OracleConfigRes.Quote +
            connectionSupport.Database + OracleConfigRes.Quote;
          return new ExportOptionsPage();
        }
      }
      else if (currentPage is UsersPage)
        return new ExportOptionsPage();
      else if (currentPage is ExportOptionsPage)
        return new UseFilePage(true);
      else if (currentPage is UseFilePage)
        return new ProcessPage(true);
      else if (currentPage is ProcessPage)
        return new FinishPage(true);
      return null;
    }

    /// <summary>
    /// Full mode has no selection page between mode and options.
    /// </summary>
    private IWizardPage GetFullExportNextPage(IWizardPage currentPage)
    {
      if (currentPage == null)
        return new ModePage(true);
      else if (currentPage is ModePage)
        return new ExportOptionsPage();
      else if (currentPage is ExportOptionsPage)
        return new UseFilePage(true);
      else if (currentPage is UseFilePage)
        return new ProcessPage(true);
      else if (currentPage is ProcessPage)
        return new FinishPage(true);
      return null;
    }

    /// <summary>
    /// Tablespace mode puts the tablespace selection page before the options.
    /// </summary>
    private IWizardPage GetTablespaceExportNextPage(IWizardPage currentPage)
    {
      if (currentPage == null)
        return new ModePage(true);
      else if (currentPage is ModePage)
        return new ExportSpacesPage();
      else if (currentPage is ExportSpacesPage)
        return new ExportOptionsPage();
      else if (currentPage is ExportOptionsPage)
        return new UseFilePage(true);
      else if (currentPage is UseFilePage)
        return new ProcessPage(true);
      else if (currentPage is ProcessPage)
        return new FinishPage(true);
      return null;
    }

    /// <summary>
    /// The file page is accepted only when ConfirmPaths passes, and the page's CanContinue is set
    /// to match. Any other page that cannot continue is taken to have nothing selected, and an
    /// error is shown.
    /// </summary>
    private bool PageCanContinue(IWizardPage page)
    {
      if (page is UseFilePage)
      {
        callConfirm = this.ConfirmPaths();
        ((UseFilePage)page).CanContinue = callConfirm;
        return callConfirm;
      }
      else if (!page.CanContinue)
      {
        ServiceManager.Messages.ShowError(null, OracleSR.ErrorNoObjectsSelected);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Requires distinct dump and parameter file paths, then validates each against the default
    /// folder; ValidatePath may rewrite the path through the ref argument. Existing files are
    /// collected into one replace question only when their OverwriteFiles flag is set. A yes clears
    /// the flags, so returning to this page does not ask again for the same files.
    /// </summary>
    private bool ConfirmPaths()
    {
      if (this.dumpPath == configPath)
      {
        ServiceManager.Messages.ShowWarning(null,
          OracleSR.ErrorEqualFilesExport);
        return false;
      }

      string message = string.Empty;
      bool showConf = (this.overwriteFiles & OverwriteFiles.Dump) ==
        OverwriteFiles.Dump;
      switch (FileUtils.ValidatePath(ref this.dumpPath,
        this.DefaultFolder,
        ValidatePathOptions.OverwriteAlways))
      {
        case ValidatePathResult.NotExists:
          ServiceManager.Messages.ShowError(null,
            OracleSR.ErrorDumpNotExists);
          return false;
        case ValidatePathResult.Cancel:
          return false;
        case ValidatePathResult.Overwrite:
          if (showConf)
            message += Environment.NewLine + dumpPath;
          break;
      }

      showConf = (this.overwriteFiles & OverwriteFiles.Config) ==
        OverwriteFiles.Config;
      switch (FileUtils.ValidatePath(ref configPath,
        this.DefaultFolder, ValidatePathOptions.OverwriteAlways))
      {
        case ValidatePathResult.NotExists:
          ServiceManager.Messages.ShowError(null,
            OracleSR.ErrorConfNotExists);
          return false;
        case ValidatePathResult.Cancel:
          return false;
        case ValidatePathResult.Overwrite:
          if (showConf)
            message += Environment.NewLine + configPath;
          break;
      }

      if (message != string.Empty)
      {
        bool isUsed = ServiceManager.Messages.AskQuestionFormatted(
          null, SR.ConfirmFilesReplace, message);
        if (isUsed)
          this.overwriteFiles = OverwriteFiles.None;
        return isUsed;
      }
      else
        return true;
    }

    /// <summary>
    /// Counts as a failure when the utility was never started (hasOldStyle is still false) or when
    /// the collected output contains the EXP-00000: marker past its first character. Other nonzero
    /// results are shown as warnings by ExecutionMessage.
    /// </summary>
    private bool Failed()
    {
      return hasOldStyle == false ||
        this.outputBuilder.ToString().IndexOf("EXP-00000:") > 0;
    }

    /// <summary>
    /// Runs only after a mode change: it drops every cached page after the current one so that the
    /// new mode's pages are built. For example, a cache of [Mode, Tables, Options] with the current
    /// page at index 0 becomes [Mode].
    /// </summary>
    private void ClearPagesToLoad(IWizardPage currentPage)
    {
      if (this.callUseFile)
      {
        int index = this.pagesToLoad.IndexOf(currentPage);
        this.pagesToLoad.RemoveRange(index + 1, this.pagesToLoad.Count - index - 1);
        this.callUseFile = false;
      }
    }

    /// <summary>
    /// Runs on its own thread, reading the utility's redirected error stream line by line until it
    /// closes. Each line is added to the final output text and echoed to the General pane, and the
    /// stop message is shown last.
    /// </summary>
    private void ShowOutput()
    {
      OutputActive = true;
      while (true)
      {
        string line = stdout.ReadLine();
        if (line == null) break;
        // Blank lines are skipped only until the first non-blank line has been stored; later blank
        // lines are kept.
        if (this.outputBuilder.Length == 0)
          if (MiscUtils.IsEmpty(line))
            continue;
        this.outputBuilder.Append(line + Environment.NewLine);
        ServiceManager.Output.OutputString("General", line);
      }
      OutputActive = false;
      ShowStopMessage();
    }

    /// <summary>
    /// ShowOutput and the failure path of ExportExecute both call this. The OutputActive check
    /// keeps the closing message from coming before the remaining output while the reader is still
    /// running.
    /// </summary>
    private void ShowStopMessage()
    {
      if (OutputActive)
        return;
      if (userAborted)
      {
        ServiceManager.Output.OutputString(
          "General", OracleSR.AbortExport);
        return;
      }
      if (innerExcMessage != string.Empty)
        ServiceManager.Output.OutputString(
          "General", innerExcMessage);
      ServiceManager.Output.OutputString(
        "General", OracleSR.ExportFinished);
    }

    /// <summary>
    /// Runs on the export thread. It writes the parameter file, deletes the old log, starts the
    /// utility reading that file, lets the output thread stream its messages and waits for it to
    /// exit. exMessage names the current stage, so a caught exception is reported with that stage's
    /// text.
    /// </summary>
    private void ExportExecute()
    {
      ServiceManager.Output.OutputString("General", OracleSR.ExportStarted, true);
      innerExcMessage = "";
      string exMessage = OracleSR.ErrorWriteConfig;
      bool configWritten = false;
      try
      {
        using (StreamWriter config = new StreamWriter(
          this.configPath, false, System.Text.Encoding.Default))
        {
          // Set as soon as the file is created, so the finally block deletes it even when a later
          // step throws.
          configWritten = true;
          string connStr = this.sUsername + "/" +
            this.sPassword + "@" + this.sConnectString;
          if (sConnectMode != ((OracleConnectMode)0).ToString())
            connStr += " as " + this.ConnectionMode;
          config.WriteLine("USERID='" + connStr + "'");

          this.showOutputThread = new Thread(
            new ThreadStart(this.ShowOutput));
          this.showOutputThread.CurrentCulture =
            ServiceManager.CultureInfo;
          this.showOutputThread.CurrentUICulture =
            ServiceManager.CultureInfo;

          switch (this.mode)
          {
            case Modes.Full:
              config.WriteLine("FULL=Y");
              break;
            case Modes.Space:
              config.WriteLine("TRANSPORT_TABLESPACE=Y");
              config.WriteLine("TABLESPACES=(" + this.selectedSpaces + ")");
              exMessage = OracleSR.ErrorSettingTablespaces;
              // A transportable tablespace export needs the tablespaces read only. Each listed
              // tablespace that is not already read only is altered to read only, and offline ones
              // are first brought online.
              foreach (OracleTablespace ts in tablespacesStatus)
              {
                if (ts.Status != "READ ONLY")
                {
                  if (ts.Status == "OFFLINE")
                  {
                    ts.Status = "ONLINE";
                    this.connectionSupport.ExecuteNonQuery(
                      ts.GetAlterText(null));
                  }
                  ts.Status = "READ ONLY";
                  this.connectionSupport.ExecuteNonQuery(
                    ts.GetAlterText(null));
                }
              }
              exMessage = OracleSR.ErrorWriteConfig;
              break;
            case Modes.Table:
              config.WriteLine("TABLES=(" + this.selectedTables + ")");
              if (additionalQuery.Length > 0)
                config.WriteLine("QUERY=\"" + additionalQuery + "\"");
              break;
            case Modes.User:
              config.WriteLine("OWNER=(" + this.selectedUsers + ")");
              break;
          }

          config.WriteLine("FILE=\"" + this.dumpPath + "\"");
          config.WriteLine("LOG=\"" + this.Log + "\"");

          // These options apply only to the non-tablespace modes; triggers, constraints and grants
          // below are written in every mode.
          if (mode != Modes.Space)
          {
            char value;

            value = (this.parameters & Parameters.Compress) != 0 ?
              'Y' : 'N';
            config.WriteLine("COMPRESS=" + value);
            value = (this.parameters & Parameters.Consistent) != 0 ?
              'Y' : 'N';
            config.WriteLine("CONSISTENT=" + value);
            value = (this.parameters & Parameters.Direct) != 0 ?
              'Y' : 'N';
            config.WriteLine("DIRECT=" + value);
            value = (this.parameters & Parameters.Indexes) != 0 ?
              'Y' : 'N';
            config.WriteLine("INDEXES=" + value);
            value = (this.parameters & Parameters.Rows) != 0 ?
              'Y' : 'N';
            config.WriteLine("ROWS=" + value);
            config.WriteLine("STATISTICS=NONE");
          }

          char valueInv;
          valueInv = (this.parameters & Parameters.Triggers) != 0 ?
            'Y' : 'N';
          config.WriteLine("TRIGGERS=" + valueInv);
          valueInv = (this.parameters & Parameters.Constraints) != 0 ?
            'Y' : 'N';
          config.WriteLine("CONSTRAINTS=" + valueInv);
          valueInv = (this.parameters & Parameters.Grants) != 0 ?
            'Y' : 'N';
          config.WriteLine("GRANTS=" + valueInv);
        }

        // Any old log is removed so that the log left after this run belongs to it alone.
        exMessage = OracleSR.ErrorDeleteLog;
        if (File.Exists(this.Log))
          File.Delete(this.Log);

        exMessage = OracleSR.ErrorStartExportUtility;
        pr = new Process();
        pr.StartInfo.FileName = exportParams;
        pr.StartInfo.UseShellExecute = false;
        pr.StartInfo.RedirectStandardError = true;
        pr.StartInfo.CreateNoWindow = true;
        // All options reach the utility through the parameter file; only its path is passed on the
        // command line.
        pr.StartInfo.Arguments = "PARFILE='" + configPath + "'";
        pr.StartInfo.RedirectStandardInput = true;
        pr.Start();

        // Marks that the utility really started, which Failed and AllowLog rely on.
        hasOldStyle = true;
        stdout = pr.StandardError;
        // The utility's messages come from its error stream, which is read by the output thread.
        // Closing its input leaves it nothing to wait on if it prompts.
        pr.StandardInput.Close();
        showOutputThread.Name = "ShowOutput";
        showOutputThread.Start();
        pr.WaitForExit();
      }
      catch (Exception ex)
      {
        // The message joins the stage text with the quoted exception message and is shown by
        // ShowStopMessage and ExecutionMessage.
        this.innerExcMessage = exMessage + "\"" + ex.Message + "\"";
      }
      finally
      {
        // The parameter file holds the password, so the file this run wrote is removed once the
        // utility has ended or could not start.
        if (configWritten)
          File.Delete(this.configPath);
        if (!JallaRel.Common.Utils.IsEmpty(this.innerExcMessage))
          this.ShowStopMessage();
      }
    }
    #endregion
  }

  /// <summary>
  /// Shows only tables for selection: the objects under a schema node are reduced to the Tables
  /// group, which is then expanded in place.
  /// </summary>
  internal class TablesHierarchy : DataConnectionHierarchy
  {
    public TablesHierarchy(IDataConnectionSupport connectionSupport) :
      base(connectionSupport) { }

    #region Properties
    public override SchemaType SchemaType
    {
      get { return schemaType; }
      set { schemaType = value; }
    }
    #endregion

    #region Implementation
    public override IList GetContextMenuItems(INode node)
    {
      // Uses the common menu items with each item tagged with the clicked node, so its handlers
      // know the target.
      ArrayList items = base.GetCommonMenuItems(null);

      foreach (ContextMenuItem item in items)
        item.Tag = node;

      return items;
    }

    protected override IList CreateChildren(object nodeObject,
      bool force, IAsyncOperation asyncOperation)
    {
      IList childrenList = null;

      IContainerObject container = nodeObject as IContainerObject;
      childrenList = connectionSupport.DbObjectManager.CreateChildren(
        command, container, force, this.schemaType, asyncOperation);

      // Removes every collection group not named Tables; i is decremented after a removal so that
      // the next item, now at the same index, is not skipped.
      for (int i = 0; i < childrenList.Count; i++)
      {
        if (childrenList[i] is DbObjectCollection)
        {
          DbObjectCollection collGroup = (DbObjectCollection)childrenList[i];
          if (!collGroup.Name.Equals(GlossaryRes.Tables))
            childrenList.RemoveAt(i--);
        }
      }

      DbObjectCollection tablesColl = null;
      foreach (object child in childrenList)
        if (child is DbObjectCollection)
        {
          DbObjectCollection collGroup = (DbObjectCollection)child;
          if (collGroup.Name.Equals(GlossaryRes.Tables))
          {
            tablesColl = collGroup;
            childrenList = null;
            break;
          }
        }
      // With a Tables group found, the tree shows that group's children directly instead of the
      // group node. Without one, the filtered list is returned.
      if (tablesColl != null)
        childrenList = CreateChildren(tablesColl, force, asyncOperation);
      return childrenList;
    }

    protected override INode CreateNode(INode parentNode, object nodeObject)
    {
      INode node = base.CreateNode(parentNode, nodeObject);
      // Table nodes are leaves so that the tree does not offer to expand into columns or other
      // children.
      if (node is DbTableNode)
        ((Node)node).IsAlwaysLeaf = true;
      return node;
    }
    #endregion
  }

  /// <summary>
  /// Lists the connection's tablespaces as the children of any node, whatever node is expanded.
  /// </summary>
  internal class TablespacesHierarchy : DataConnectionHierarchy
  {
    public TablespacesHierarchy(
      IDataConnectionSupport connectionSupport) :
      base(connectionSupport) { }

    #region Implementation
    protected override System.Collections.IList CreateChildren(
      object nodeObject, bool force, IAsyncOperation asyncOperation)
    {
      return ((OracleDataConnectionSupport)connectionSupport).GetTablespaces();
    }
    #endregion
  }

  /// <summary>
  /// Lists the connection's database names as flat, selectable leaf nodes with no schema filter.
  /// </summary>
  internal class UsersHierarchy : DataConnectionHierarchy
  {
    public UsersHierarchy(IDataConnectionSupport connectionSupport) :
      base(connectionSupport) { }

    #region Properties
    public override SchemaType SchemaType
    {
      get { return SchemaType.None; }
    }
    #endregion

    #region Implementation
    public override IList GetContextMenuItems(INode node)
    {
      ArrayList items = base.GetCommonMenuItems(null);

      foreach (ContextMenuItem item in items)
        item.Tag = node;

      return items;
    }

    protected override IList CreateChildren(object nodeObject,
      bool force, IAsyncOperation asyncOperation)
    {
      return new ArrayList(((OracleDataConnectionSupport)connectionSupport).
        GetDatabaseNames(false));
    }

    protected override INode CreateNode(INode parentNode, object nodeObject)
    {
      return new UserNode(nodeObject);
    }

    /// <summary>
    /// The name object itself serves as the node's id.
    /// </summary>
    protected override object GetObjectId(object nodeObject)
    {
      return nodeObject;
    }
    #endregion
  }

  /// <summary>
  /// A leaf node for one name in the users tree, shown with icon index 1.
  /// </summary>
  internal class UserNode : Node
  {
    public UserNode(object nodeObject) :
      base(nodeObject)
    {
      IsAlwaysLeaf = true;
      iconIndex = 1;
    }
  }
}
