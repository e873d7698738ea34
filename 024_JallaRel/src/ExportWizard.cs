/// <summary>
/// Runs a multi-page export wizard that gathers a mode, object names, options and file paths,
/// writes them as KEY=VALUE lines into a parameter file, and runs the export executable on that
/// file as a child process. GetNextPage and GetPrevPage walk a page chain chosen by mode. Built
/// pages are cached in pages, with pageIndex as the cursor, and each page saves its state into this
/// object and loads it back through the getters and setters. Execute runs RunExport on a worker
/// thread and pumps UI messages until that thread and the ReadOutput thread end; RunExport writes
/// the file, starts the process and the reader, waits, and deletes the file. The constructor
/// rejects direct connection strings, opens the connection and locates the executable, and Dispose
/// or Abort put back the connection's schema type captured at construction.
/// </summary>
internal class ExportWizard : JallaRel.DbTools.Wizards.IWizard
{
    public const int WizardCode = 92060;
    private JallaRel.DbTools.IDataConnectionSupport dataConnection;
    private System.Windows.Forms.ImageList imageList;
    private System.Collections.ArrayList tablespaces;
    private System.IO.TextReader errorReader;
    private System.Diagnostics.Process process;
    /// <summary>
    /// Starting mode; GetNextPage picks the page chain from this value and RunExport picks the
    /// parameter lines from it.
    /// </summary>
    private JallaRel.DbTools.Wizards.Export.Modes mode = JallaRel.DbTools.Wizards.Export.Modes.Table;
    private JallaRel.DbTools.DbObjects.DbObject schema;
    /// <summary>
    /// Captured once in the constructor; Dispose and Abort write it back to the connection when it
    /// differs from the connection's current schema type.
    /// </summary>
    private JallaRel.DbTools.SchemaType originalSchemaType;
    private bool filesValid;
    private bool held;
    /// <summary>
    /// Set by SetExportMode and consumed by TruncatePages, which drops cached pages past the
    /// current one and then clears it.
    /// </summary>
    private bool modeChanged;
    private JallaRel.DbTools.Wizards.Export.Parameters parameters;
    private string userId;
    private string password;
    private string server;
    /// <summary>
    /// The three name lists below are written verbatim between parentheses into the TABLES, OWNER
    /// and TABLESPACES lines, so they must already be in the form the utility accepts.
    /// </summary>
    private string tableNames = string.Empty;
    private string userNames = string.Empty;
    private string tablespaceNames = string.Empty;
    private string connectMode;
    private string exportExecutable;
    private System.Threading.Thread exportThread;
    private System.Threading.Thread outputThread;
    /// <summary>
    /// Accumulates the process's error-stream lines from ReadOutput; GetOutput returns it and
    /// HasExportErrors searches it.
    /// </summary>
    private System.Text.StringBuilder output = new System.Text.StringBuilder();
    private bool aborted;
    private bool processStarted;
    /// <summary>
    /// Holds a bool's text form under a lock; IsReading only treats "True" as set, so the initial
    /// "false" reads as not reading.
    /// </summary>
    private string readingFlag = "false";
    /// <summary>
    /// RunExport resets this to empty when it starts and fills it with a stage prefix and an
    /// exception message on failure.
    /// </summary>
    private string errorMessage;
    /// <summary>
    /// Written through the ref argument of FindExportExecutable in the constructor.
    /// </summary>
    private int oracleVersion;
    private string dumpFile = string.Empty;
    private string configFile = string.Empty;
    /// <summary>
    /// Bit flags that ValidateFiles checks to decide which existing files need an overwrite prompt;
    /// reset to None after the user confirms.
    /// </summary>
    private JallaRel.DbTools.Wizards.Export.OverwriteFiles overwriteOption = JallaRel.DbTools.Wizards.Export.OverwriteFiles.All;
    private string exportFolder = string.Empty;
    /// <summary>
    /// Pages in visit order; pageIndex is the position of the page shown, and it is -1 before the
    /// first GetNextPage.
    /// </summary>
    private System.Collections.ArrayList pages = new System.Collections.ArrayList(8);
    private int pageIndex = -1;
    private string query = string.Empty;
    public  ExportWizard(JallaRel.DbTools.IDataConnectionSupport A_0, JallaRel.DbTools.DbObjects.DbObject A_1)
    {
        this.dataConnection = A_0;
        // An A_1 of any other type leaves schema null, which makes Table mode show the mode page
        // first.
        this.schema = (A_1 as JallaRel.DbTools.DbObjects.Oracle.OracleSchema);
        JallaRel.Oracle.OracleConnectionStringBuilder oracleConnectionStringBuilder = new JallaRel.Oracle.OracleConnectionStringBuilder(A_0.ConnectionString);
        // Direct connection strings are refused before the connection is opened or anything else
        // is read from it.
        if (oracleConnectionStringBuilder.Direct)
        {
            throw new JallaRel.DbTools.DbToolsException(WizardText.hr());
        }
        A_0.Open();
        // The cast throws InvalidCastException unless the connection is an
        // OracleDataConnectionSupport; Dispose and Abort repeat the same cast.
        this.originalSchemaType = ((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)A_0).SchemaType;
        this.userId = oracleConnectionStringBuilder.UserId;
        this.password = oracleConnectionStringBuilder.Password;
        this.server = oracleConnectionStringBuilder.Server;
        this.connectMode = oracleConnectionStringBuilder.ConnectMode.ToString();
        // true asks for the export executable. The server version is compared with the client
        // version found next to it, and the client version lands in oracleVersion.
        this.exportExecutable = ExportWizard.FindExportExecutable(oracleConnectionStringBuilder.Home, true, A_0.ServerVersionNumber, ref this.oracleVersion);
        // Single 16x16, 32-bit image list handed to the pages through GetImageList.
        this.imageList = new System.Windows.Forms.ImageList();
        this.imageList.Images.Add(JallaRel.DbTools.ServiceManager.ImageRepository.GetImage(1100));
        this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
        this.imageList.ImageSize = new System.Drawing.Size(16, 16);
        this.imageList.TransparentColor = System.Drawing.Color.Transparent;
    }

    /// <summary>
    /// GetExportFolder resolves the folder first if none was set in this session, so the value
    /// written is the same one GetExportFolder later reads as its default.
    /// </summary>
    public void Dispose()
    {
        string name = JallaRel.DbTools.ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey] + "Folders\\";
        Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(name);
        if (registryKey != null)
        {
            registryKey.SetValue("DbExportFolder", this.GetExportFolder());
            registryKey.Close();
        }
        // Every cached page is disposed as a UserControl, so a page object that is not one makes
        // this loop throw InvalidCastException.
        foreach (System.Windows.Forms.UserControl userControl in this.pages)
        {
            userControl.Dispose();
        }
        this.pages.Clear();
        // Puts back the schema type captured at construction if it changed while the wizard ran.
        if (this.originalSchemaType != ((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)dataConnection).SchemaType)
        {
            ((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)this.dataConnection).SchemaType = this.originalSchemaType;
        }
    }

    /// <summary>
    /// Fixed file in the temp folder: RunExport deletes it before each run and passes it to the
    /// utility as LOG, so each run's log replaces the previous one.
    /// </summary>
    public string LogFilePath()
    {
        return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "exp.log");
    }

    public int GetOracleVersion()
    {
        return this.oracleVersion;
    }

    public JallaRel.DbTools.Wizards.Export.OverwriteFiles GetOverwriteOption()
    {
        return this.overwriteOption;
    }

    public void SetOverwriteOption(JallaRel.DbTools.Wizards.Export.OverwriteFiles A_0)
    {
        this.overwriteOption = A_0;
    }

    public bool GetHeld()
    {
        return this.held;
    }

    public void SetHeld(bool A_0)
    {
        this.held = A_0;
    }

    public JallaRel.DbTools.Wizards.Export.Modes GetExportMode()
    {
        return this.mode;
    }

    /// <summary>
    /// The flag is overwritten on each call, so setting a different mode and then the same mode
    /// again before the next page change leaves it false and keeps the cached pages.
    /// </summary>
    public void SetExportMode(JallaRel.DbTools.Wizards.Export.Modes A_0)
    {
        this.modeChanged = (this.mode != A_0);
        this.mode = A_0;
    }

    public void SetDataConnection(JallaRel.DbTools.IDataConnectionSupport A_0)
    {
        this.dataConnection = A_0;
    }

    public JallaRel.DbTools.IDataConnectionSupport GetDataConnection()
    {
        return this.dataConnection;
    }

    public System.Windows.Forms.ImageList GetImageList()
    {
        return this.imageList;
    }

    /// <summary>
    /// Reads the flag while holding the lock of the string object currently stored in the field.
    /// </summary>
    private bool IsReading()
    {
        bool lockTaken = false;
        bool result;
        try
        {
            System.Threading.Monitor.Enter(this.readingFlag, ref lockTaken);
            result = (this.readingFlag == "True");
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(this.readingFlag);
            }
        }
        return result;
    }

    /// <summary>
    /// The object is kept in a local because the field is replaced inside the lock, and
    /// Monitor.Exit has to receive the same object that Monitor.Enter locked. bool.ToString gives
    /// "True" or "False".
    /// </summary>
    private void SetIsReading(bool A_0)
    {
        bool lockTaken = false;
        string lockObject = this.readingFlag;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            this.readingFlag = A_0.ToString();
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }

    public void SetTableNames(string A_0)
    {
        this.tableNames = A_0;
    }

    public string GetTableNames()
    {
        return this.tableNames;
    }

    public void SetUserNames(string A_0)
    {
        this.userNames = A_0;
    }

    public string GetUserNames()
    {
        return this.userNames;
    }

    public void SetTablespaceNames(string A_0)
    {
        this.tablespaceNames = A_0;
    }

    public string GetTablespaceNames()
    {
        return this.tablespaceNames;
    }

    /// <summary>
    /// Created on first use, and the same list is returned on each call so pages fill it in place;
    /// RunExport walks it in Space mode to change each tablespace's status.
    /// </summary>
    public System.Collections.ArrayList GetTablespaces()
    {
        if (this.tablespaces == null)
        {
            this.tablespaces = new System.Collections.ArrayList();
        }
        return this.tablespaces;
    }

    public void SetQuery(string A_0)
    {
        this.query = A_0;
    }

    public string GetQuery()
    {
        return this.query;
    }

    public void SetExportParameters(JallaRel.DbTools.Wizards.Export.Parameters A_0)
    {
        this.parameters = A_0;
    }

    public string GetConnectMode()
    {
        return this.connectMode;
    }

    public string GetUserId()
    {
        return this.userId;
    }

    public string GetServer()
    {
        return this.server;
    }

    public string GetOutput()
    {
        return this.output.ToString();
    }

    public bool IsProcessStarted()
    {
        return this.processStarted;
    }

    /// <summary>
    /// An abort wins over everything else. Next, an error message or a non-zero exit code is split
    /// by HasExportErrors into the formatted error text or the text from WizardText.gb(). Only when
    /// neither applies is the last text returned.
    /// </summary>
    public string GetStatusMessage()
    {
        if (this.aborted)
        {
            return WizardText.z();
        }
        if (this.errorMessage != "" || (this.process != null && this.process.ExitCode != 0))
        {
            if (this.HasExportErrors())
            {
                return string.Format(WizardText.g5(), this.errorMessage);
            }
            return WizardText.gb();
        }
        return WizardText.gi();
    }

    internal JallaRel.DbTools.DbObjects.DbObject GetSchema()
    {
        return this.schema;
    }

    /// <summary>
    /// Empty means not yet resolved. The folder is then read once from the DbExportFolder registry
    /// value, defaulting to the Personal special folder, and cached until SetExportFolder changes
    /// it.
    /// </summary>
    public string GetExportFolder()
    {
        if (this.exportFolder == string.Empty)
        {
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string name = JallaRel.DbTools.ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey] + "Folders\\";
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(name);
            if (registryKey == null)
            {
                this.exportFolder = folderPath;
            }
            else
            {
                this.exportFolder = registryKey.GetValue("DbExportFolder", folderPath).ToString();
                registryKey.Close();
            }
        }
        return this.exportFolder;
    }

    public void SetExportFolder(string A_0)
    {
        this.exportFolder = A_0;
    }

    /// <summary>
    /// Returns the paths as entered, or as ValidateFiles rewrote them through its ref arguments.
    /// </summary>
    public void GetFilePaths(out string A_0, out string A_1)
    {
        A_0 = this.dumpFile;
        A_1 = this.configFile;
    }

    public void SetFilePaths(string A_0, string A_1)
    {
        this.dumpFile = A_0;
        this.configFile = A_1;
    }

    /// <summary>
    /// A_1 picks exp.exe (true) or imp.exe (false) under the bin folder of the home folder given by
    /// A_0, or of the one looked up without arguments when A_0 is empty. A_2 is the server version
    /// and A_3 receives the client version. If the file is missing the user may browse for it;
    /// declining, cancelling or rejecting the version prompt throws OperationAbortedException.
    /// </summary>
    internal static string FindExportExecutable(string A_0, bool A_1, int A_2, ref int A_3)
    {
        string homeFolder;
        if (JallaRel.DbTools.Utils.MiscUtils.IsEmpty(A_0))
        {
            homeFolder = JallaRel.Oracle.OracleConnection.a().b().d();
        }
        else
        {
            homeFolder = JallaRel.Oracle.OracleConnection.a().b(A_0).d();
        }
        string binFolder = System.IO.Path.Combine(homeFolder, "bin");
        string path;
        if (A_1)
        {
            path = "exp.exe";
        }
        else
        {
            path = "imp.exe";
        }
        string executablePath = System.IO.Path.Combine(binFolder, path);
        // An existing file is used as is; only a missing one leads to the prompt and the file
        // dialog.
        if (!System.IO.File.Exists(executablePath))
        {
            JallaRel.DbTools.IMessageService messages = JallaRel.DbTools.ServiceManager.Messages;
            string message = string.Format(WizardText.u(), path);
            string defaultCaption = JallaRel.DbTools.ServiceManager.Messages.DefaultCaption;
            // Button index 0 is the first button in the array, YesButton; any other choice throws
            // below.
            if (messages.ShowCustomMessage(null, message, defaultCaption, new string[]
            {
                JallaRel.DbTools.GlossaryRes.YesButton,
                JallaRel.DbTools.GlossaryRes.NoButton
            }, 0, 1, System.Windows.Forms.MessageBoxIcon.Exclamation) == 0)
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.CheckFileExists = true;
                openFileDialog.CheckPathExists = true;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = string.Format(WizardText.v(), path);
                // Browsing starts in bin if it exists, otherwise in the home folder, otherwise
                // wherever the dialog defaults to.
                if (System.IO.Directory.Exists(binFolder))
                {
                    openFileDialog.InitialDirectory = binFolder;
                }
                else if (System.IO.Directory.Exists(homeFolder))
                {
                    openFileDialog.InitialDirectory = homeFolder;
                }
                openFileDialog.Title = WizardText.t();
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    executablePath = openFileDialog.FileName;
                }
                else
                {
                    throw new JallaRel.DbTools.OperationAbortedException();
                }
            }
            else
            {
                throw new JallaRel.DbTools.OperationAbortedException();
            }
        }
        // The version is read from the executable's own folder, so a browsed executable is checked
        // against the client files beside it.
        try
        {
            A_3 = ExportWizard.GetClientVersion(System.IO.Path.GetDirectoryName(executablePath));
        }
        catch (System.IO.FileNotFoundException ex)
        {
            // The missing-file error is rethrown as DbToolsException, keeping the original as the
            // inner exception.
            throw new JallaRel.DbTools.DbToolsException(ex.Message, ex);
        }
        if (!ExportWizard.ConfirmVersionMismatch(A_2, A_3))
        {
            throw new JallaRel.DbTools.OperationAbortedException();
        }
        return executablePath;
    }

    /// <summary>
    /// Integer division drops the last three decimal digits before comparing. Example: server 9200
    /// and client 10100 give 9 and 10, so the question is asked. Server 10200 and client 10100 give
    /// 10 and 10, so true is returned without asking.
    /// </summary>
    private static bool ConfirmVersionMismatch(int A_0, int A_1)
    {
        A_0 /= 1000;
        A_1 /= 1000;
        // Only a client value above the server value asks the user, and the answer then decides
        // the result.
        return A_1 <= A_0 || JallaRel.DbTools.ServiceManager.Messages.AskQuestion(null, WizardText.j6());
    }

    /// <summary>
    /// FileVersionInfo.GetVersionInfo throws FileNotFoundException when oci.dll is absent, which
    /// FindExportExecutable wraps.
    /// </summary>
    private static int GetClientVersion(string A_0)
    {
        string fileName = System.IO.Path.Combine(A_0, "oci.dll");
        System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName);
        string fileVersion = versionInfo.FileVersion;
        return OracleServerInfo.ParseVersionNumber(fileVersion);
    }

    public string Caption
    {
        get
        {
            // Title text followed by the connection name in square brackets.
            return WizardText.w() + " - [" + this.dataConnection.DataConnection.Name + "]";
        }
    }

    public string Name
    {
        get
        {
            return JallaRel.DbTools.Utils.ConfigRes.ExportWizard_NameText;
        }
    }

    public bool NeedShowWizard
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Saves the current page's state into the wizard and returns null if validation fails; when
    /// the mode has changed, later cached pages are dropped. It then moves pageIndex forward. A
    /// page already cached at that index is reused; otherwise the mode's chain builds the next page
    /// from the current one.
    /// </summary>
    public JallaRel.DbTools.Wizards.IWizardPage GetNextPage(JallaRel.DbTools.Wizards.IWizardPage currentPage)
    {
        if (currentPage != null)
        {
            currentPage.SaveState(this);
            if (!this.ValidatePage(currentPage))
            {
                return null;
            }
            this.TruncatePages(currentPage);
        }
        JallaRel.DbTools.Wizards.IWizardPage wizardPage = null;
        // Pre-increment: the first call moves -1 to 0, which equals Count 0 on an empty cache, so
        // the first page is built.
        if (++this.pageIndex == this.pages.Count)
        {
            switch (this.mode)
            {
                case JallaRel.DbTools.Wizards.Export.Modes.Table:
                    wizardPage = this.GetNextTablePage(currentPage);
                    // Table mode with a schema skips the mode page. Trace: pageIndex goes from -1
                    // to 0, and the ModePage is built and cached at 0. pageIndex then becomes 1,
                    // and the ExportTablePage built from it is cached at 1 and shown. Back from it
                    // still reaches the ModePage at index 0.
                    if (this.pages.Count == 0 && this.schema != null)
                    {
                        this.pages.Add(wizardPage);
                        this.pageIndex++;
                        wizardPage = this.GetNextTablePage(wizardPage);
                    }
                    break;
                case JallaRel.DbTools.Wizards.Export.Modes.User:
                    wizardPage = this.GetNextUserPage(currentPage);
                    break;
                case JallaRel.DbTools.Wizards.Export.Modes.Full:
                    wizardPage = this.GetNextFullPage(currentPage);
                    break;
                case JallaRel.DbTools.Wizards.Export.Modes.Space:
                    wizardPage = this.GetNextSpacePage(currentPage);
                    break;
            }

            if (wizardPage != null)
            {
                this.pages.Add(wizardPage);
            }
            else
            {
                // A null from the chain means there is no further page; stepping back keeps
                // pageIndex on the current page so later calls stay aligned with the cache.
                this.pageIndex--;
            }
        }
        else
        {
            // On a revisit the cached page keeps its controls and reloads state from the wizard
            // below.
            wizardPage = ((JallaRel.DbTools.Wizards.IWizardPage)this.pages[this.pageIndex]);
        }
        if (wizardPage != null)
        {
            wizardPage.LoadState(this);
        }
        return wizardPage;
    }

    /// <summary>
    /// Saves the current page without validating it, truncates later pages when the mode changed,
    /// and returns the cached page one position back.
    /// </summary>
    public JallaRel.DbTools.Wizards.IWizardPage GetPrevPage(JallaRel.DbTools.Wizards.IWizardPage currentPage)
    {
        if (currentPage != null)
        {
            currentPage.SaveState(this);
            this.TruncatePages(currentPage);
        }
        JallaRel.DbTools.Wizards.IWizardPage wizardPage = ((JallaRel.DbTools.Wizards.IWizardPage)this.pages[--this.pageIndex]);
        if (wizardPage != null)
        {
            wizardPage.LoadState(this);
        }
        return wizardPage;
    }

    /// <summary>
    /// ModePage replaces Interior with First, and FinishPage replaces it with Finish. UseFilePage
    /// adds BeforeExecute plus its own button text, and ProcessPage adds Progress and CanAbort.
    /// Hold is added on top for any page while held is set.
    /// </summary>
    public JallaRel.DbTools.Wizards.UISequenceState GetUISequenceState(JallaRel.DbTools.Wizards.IWizardPage currentPage)
    {
        JallaRel.DbTools.Wizards.UISequenceStep uISequenceStep = JallaRel.DbTools.Wizards.UISequenceStep.Interior;
        string text = WizardText.ka();
        if (currentPage is JallaRel.DbTools.Wizards.Export.ModePage)
        {
            uISequenceStep = JallaRel.DbTools.Wizards.UISequenceStep.First;
        }
        else if (currentPage is JallaRel.DbTools.Wizards.Export.UseFilePage)
        {
            uISequenceStep |= JallaRel.DbTools.Wizards.UISequenceStep.BeforeExecute;
            text = WizardText.kd();
        }
        else if (currentPage is JallaRel.DbTools.Wizards.Export.FinishPage)
        {
            uISequenceStep = JallaRel.DbTools.Wizards.UISequenceStep.Finish;
            text = WizardText.kc();
        }
        else if (currentPage is JallaRel.DbTools.Wizards.Export.ProcessPage)
        {
            uISequenceStep |= (JallaRel.DbTools.Wizards.UISequenceStep.Progress | JallaRel.DbTools.Wizards.UISequenceStep.CanAbort);
        }
        if (this.held)
        {
            uISequenceStep |= JallaRel.DbTools.Wizards.UISequenceStep.Hold;
        }
        JallaRel.DbTools.Wizards.UISequenceState result;
        result.Step = uISequenceStep;
        result.NextButtonText = text;
        return result;
    }

    /// <summary>
    /// Runs the export on a worker thread with the application culture and keeps the UI thread
    /// pumping messages every 50 ms. The method returns when the export thread has ended and the
    /// output thread was never created or never started. Otherwise it leaves the loop once both
    /// threads have ended.
    /// </summary>
    public void Execute()
    {
        JallaRel.DbTools.ServiceManager.Output.Window.Activate();
        this.exportThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.RunExport));
        this.exportThread.CurrentCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
        this.exportThread.Start();
        while (true)
        {
            if (this.exportThread.ThreadState == System.Threading.ThreadState.Aborted || this.exportThread.ThreadState == System.Threading.ThreadState.Stopped)
            {
                // A null output thread means RunExport failed before creating the reader, for
                // example when the parameter file could not be opened, so there is nothing to wait
                // for.
                if (this.outputThread == null)
                {
                    return;
                }
                if (this.outputThread.ThreadState == System.Threading.ThreadState.Aborted || this.outputThread.ThreadState == System.Threading.ThreadState.Stopped)
                {
                    break;
                }
                // A reader that was created but never started means RunExport failed before the
                // process started, so it will not run.
                if (this.outputThread.ThreadState == System.Threading.ThreadState.Unstarted)
                {
                    return;
                }
            }
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(50);
        }
    }

    public event JallaRel.DbTools.Wizards.WizardProgressEventHandler Progress;

    public void LoadTemplate(string fileName)
    {
    }

    public void SaveTemplate(string fileName)
    {
    }

    /// <summary>
    /// Restores the schema type first. With a finished process the threads are aborted; with a
    /// running process the user is asked before it is killed. With no process yet, whichever
    /// threads exist are aborted.
    /// </summary>
    public void Abort()
    {
        if (this.originalSchemaType != ((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)this.dataConnection).SchemaType)
        {
            ((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)this.dataConnection).SchemaType = this.originalSchemaType;
        }
        if (this.process != null)
        {
            if (this.process.HasExited)
            {
                this.exportThread.Abort();
                if (this.outputThread != null)
                {
                    this.outputThread.Abort();
                    return;
                }
            }
            else if (JallaRel.DbTools.ServiceManager.Messages.AskQuestion(null, string.Format(ResourceStrings2.ahm(), WizardText.gu())))
            {
                try
                {
                    // Set before Kill, so ReportResult and GetStatusMessage report the abort
                    // rather than an error.
                    this.aborted = true;
                    this.process.Kill();
                    return;
                }
                catch (System.InvalidOperationException)
                {
                    // Kill throws InvalidOperationException when the process has already ended;
                    // the abort is then simply over.
                    return;
                }
            }
        }
        else
        {
            if (this.exportThread != null)
            {
                this.exportThread.Abort();
            }
            if (this.outputThread != null)
            {
                this.outputThread.Abort();
            }
        }
    }

    /// <summary>
    /// Table chain: ModePage, ExportTablePage, ExportOptionsPage, UseFilePage, ProcessPage,
    /// FinishPage. Null after FinishPage, or for any other page, ends the chain.
    /// </summary>
    private JallaRel.DbTools.Wizards.IWizardPage GetNextTablePage(JallaRel.DbTools.Wizards.IWizardPage A_0)
    {
        if (A_0 == null)
        {
            return new JallaRel.DbTools.Wizards.Export.ModePage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ModePage)
        {
            return new JallaRel.DbTools.Wizards.Export.ExportTablePage();
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ExportTablePage)
        {
            return new JallaRel.DbTools.Wizards.Export.ExportOptionsPage();
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ExportOptionsPage)
        {
            return new JallaRel.DbTools.Wizards.Export.UseFilePage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.UseFilePage)
        {
            return new JallaRel.DbTools.Wizards.Export.ProcessPage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ProcessPage)
        {
            return new JallaRel.DbTools.Wizards.Export.FinishPage(true);
        }
        return null;
    }

    /// <summary>
    /// User chain: UsersPage is shown only for a non-default connect mode. With the default mode,
    /// the owner list is set to the connection's database wrapped in CommandIds.dp on both sides,
    /// and the chain goes straight to ExportOptionsPage.
    /// </summary>
    private JallaRel.DbTools.Wizards.IWizardPage GetNextUserPage(JallaRel.DbTools.Wizards.IWizardPage A_0)
    {
        if (A_0 == null)
        {
            return new JallaRel.DbTools.Wizards.Export.ModePage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ModePage)
        {
            if (this.GetConnectMode() != JallaRel.Oracle.OracleConnectMode.Default.ToString())
            {
                return new JallaRel.DbTools.Wizards.Export.UsersPage(true);
            }
            this.SetUserNames(CommandIds.dp + this.dataConnection.Database + CommandIds.dp);
            return new JallaRel.DbTools.Wizards.Export.ExportOptionsPage();
        }
        else
        {
            if (A_0 is JallaRel.DbTools.Wizards.Export.UsersPage)
            {
                return new JallaRel.DbTools.Wizards.Export.ExportOptionsPage();
            }
            if (A_0 is JallaRel.DbTools.Wizards.Export.ExportOptionsPage)
            {
                return new JallaRel.DbTools.Wizards.Export.UseFilePage(true);
            }
            if (A_0 is JallaRel.DbTools.Wizards.Export.UseFilePage)
            {
                return new JallaRel.DbTools.Wizards.Export.ProcessPage(true);
            }
            if (A_0 is JallaRel.DbTools.Wizards.Export.ProcessPage)
            {
                return new JallaRel.DbTools.Wizards.Export.FinishPage(true);
            }
            return null;
        }
    }

    /// <summary>
    /// The Full chain has no selection page; ModePage leads straight to ExportOptionsPage.
    /// </summary>
    private JallaRel.DbTools.Wizards.IWizardPage GetNextFullPage(JallaRel.DbTools.Wizards.IWizardPage A_0)
    {
        if (A_0 == null)
        {
            return new JallaRel.DbTools.Wizards.Export.ModePage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ModePage)
        {
            return new JallaRel.DbTools.Wizards.Export.ExportOptionsPage();
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ExportOptionsPage)
        {
            return new JallaRel.DbTools.Wizards.Export.UseFilePage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.UseFilePage)
        {
            return new JallaRel.DbTools.Wizards.Export.ProcessPage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ProcessPage)
        {
            return new JallaRel.DbTools.Wizards.Export.FinishPage(true);
        }
        return null;
    }

    /// <summary>
    /// The Space chain inserts ExportSpacesPage between ModePage and ExportOptionsPage.
    /// </summary>
    private JallaRel.DbTools.Wizards.IWizardPage GetNextSpacePage(JallaRel.DbTools.Wizards.IWizardPage A_0)
    {
        if (A_0 == null)
        {
            return new JallaRel.DbTools.Wizards.Export.ModePage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ModePage)
        {
            return new JallaRel.DbTools.Wizards.Export.ExportSpacesPage();
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ExportSpacesPage)
        {
            return new JallaRel.DbTools.Wizards.Export.ExportOptionsPage();
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ExportOptionsPage)
        {
            return new JallaRel.DbTools.Wizards.Export.UseFilePage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.UseFilePage)
        {
            return new JallaRel.DbTools.Wizards.Export.ProcessPage(true);
        }
        if (A_0 is JallaRel.DbTools.Wizards.Export.ProcessPage)
        {
            return new JallaRel.DbTools.Wizards.Export.FinishPage(true);
        }
        return null;
    }

    /// <summary>
    /// UseFilePage is judged by ValidateFiles, whose result is also pushed into the page's
    /// CanContinue. Other pages must report CanContinue themselves, and an error message is shown
    /// when they do not.
    /// </summary>
    private bool ValidatePage(JallaRel.DbTools.Wizards.IWizardPage A_0)
    {
        if (A_0 is JallaRel.DbTools.Wizards.Export.UseFilePage)
        {
            this.filesValid = this.ValidateFiles();
            (A_0 as JallaRel.DbTools.Wizards.Export.UseFilePage).CanContinue = this.filesValid;
            return this.filesValid;
        }
        if (!A_0.CanContinue)
        {
            JallaRel.DbTools.ServiceManager.Messages.ShowError(null, WizardText.hk());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Rejects identical dump and parameter paths, validates both against the export folder, and
    /// collects the files that already exist when their overwrite bit is set. A non-empty list is
    /// shown in one question.
    /// </summary>
    private bool ValidateFiles()
    {
        if (this.dumpFile == this.configFile)
        {
            JallaRel.DbTools.ServiceManager.Messages.ShowWarning(null, WizardText.hp());
            return false;
        }
        string existingFiles = string.Empty;
        // Example: with only the Dump bit set and both files present, the question lists just the
        // dump file, and the existing parameter file passes without a prompt.
        bool checkOverwrite = (this.overwriteOption & JallaRel.DbTools.Wizards.Export.OverwriteFiles.Dump) == JallaRel.DbTools.Wizards.Export.OverwriteFiles.Dump;
        // ValidatePath takes the path by ref and can store a changed path back into dumpFile;
        // PathIsInvalid returns false without a message from this method.
        JallaRel.DbTools.Utils.ValidatePathResult validatePathResult = JallaRel.DbTools.Utils.FileUtils.ValidatePath(ref this.dumpFile, this.GetExportFolder(), JallaRel.DbTools.Utils.ValidatePathOptions.CheckExistence);
        JallaRel.DbTools.Utils.ValidatePathResult dumpPathResult = validatePathResult;
        switch (dumpPathResult)
        {
            case JallaRel.DbTools.Utils.ValidatePathResult.PathIsEmpty:
                JallaRel.DbTools.ServiceManager.Messages.ShowError(null, WizardText.hq());
                return false;
            case JallaRel.DbTools.Utils.ValidatePathResult.PathIsInvalid:
                return false;
            case JallaRel.DbTools.Utils.ValidatePathResult.FileExists:
                if (checkOverwrite)
                {
                    existingFiles = existingFiles + System.Environment.NewLine + this.dumpFile;
                }
                break;
        }
        checkOverwrite = ((this.overwriteOption & JallaRel.DbTools.Wizards.Export.OverwriteFiles.Config) == JallaRel.DbTools.Wizards.Export.OverwriteFiles.Config);
        validatePathResult = JallaRel.DbTools.Utils.FileUtils.ValidatePath(ref this.configFile, this.GetExportFolder(), JallaRel.DbTools.Utils.ValidatePathOptions.CheckExistence);
        JallaRel.DbTools.Utils.ValidatePathResult configPathResult = validatePathResult;
        switch (configPathResult)
        {
            case JallaRel.DbTools.Utils.ValidatePathResult.PathIsEmpty:
                JallaRel.DbTools.ServiceManager.Messages.ShowError(null, WizardText.ht());
                return false;
            case JallaRel.DbTools.Utils.ValidatePathResult.PathIsInvalid:
                return false;
            case JallaRel.DbTools.Utils.ValidatePathResult.FileExists:
                if (checkOverwrite)
                {
                    existingFiles = existingFiles + System.Environment.NewLine + this.configFile;
                }
                break;
        }
        // Each listed file is preceded by a newline, so the list handed to the question starts
        // with a line break.
        if (existingFiles != string.Empty)
        {
            bool confirmed = JallaRel.DbTools.ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings2.ad8(), new object[]
            {
                existingFiles
            });
            if (confirmed)
            {
                // Cleared so that a later pass through this page, after going back, does not
                // prompt again for files the user already accepted.
                this.overwriteOption = JallaRel.DbTools.Wizards.Export.OverwriteFiles.None;
            }
            return confirmed;
        }
        return true;
    }

    /// <summary>
    /// True when the process never started, or when "EXP-00000:" appears in the collected output at
    /// an index greater than zero.
    /// </summary>
    private bool HasExportErrors()
    {
        return !this.processStarted || this.output.ToString().IndexOf("EXP-00000:") > 0;
    }

    /// <summary>
    /// Example: with a cache of [ModePage, ExportTablePage, ExportOptionsPage] and the ModePage
    /// current, index is 0 and 2 pages are removed from index 1. That leaves [ModePage], so the new
    /// mode's chain rebuilds the rest. A page not in the cache gives index -1 and clears it
    /// entirely.
    /// </summary>
    private void TruncatePages(JallaRel.DbTools.Wizards.IWizardPage A_0)
    {
        if (this.modeChanged)
        {
            int index = this.pages.IndexOf(A_0);
            this.pages.RemoveRange(index + 1, this.pages.Count - index - 1);
            this.modeChanged = false;
        }
    }

    /// <summary>
    /// Runs on the ShowOutput thread. It reads the redirected error stream line by line until the
    /// process closes it, skips blank lines until the first text arrives, and echoes each kept line
    /// to the General output pane. Clearing the reading flag before ReportResult lets the report go
    /// ahead.
    /// </summary>
    private void ReadOutput()
    {
        this.SetIsReading(true);
        string value;
        while ((value = this.errorReader.ReadLine()) != null)
        {
            if (this.output.Length != 0 || !JallaRel.DbTools.Utils.MiscUtils.IsEmpty(value))
            {
                this.output.Append(value + System.Environment.NewLine);
                JallaRel.DbTools.ServiceManager.Output.OutputString("General", value);
            }
        }
        this.SetIsReading(false);
        this.ReportResult();
    }

    /// <summary>
    /// Called by both the reader thread and RunExport's finally block. While the reader is still
    /// active it returns, leaving the report to the reader when the stream ends. An abort prints
    /// only its own message; otherwise any error message precedes the closing text.
    /// </summary>
    private void ReportResult()
    {
        if (this.IsReading())
        {
            return;
        }
        if (this.aborted)
        {
            JallaRel.DbTools.ServiceManager.Output.OutputString("General", WizardText.kz());
            return;
        }
        if (this.errorMessage != string.Empty)
        {
            JallaRel.DbTools.ServiceManager.Output.OutputString("General", this.errorMessage);
        }
        JallaRel.DbTools.ServiceManager.Output.OutputString("General", WizardText.gv());
    }

    /// <summary>
    /// Runs on the export thread: writes the parameter file, starts the utility with it, starts the
    /// reader and waits for exit. Any exception becomes errorMessage, and the finally block deletes
    /// the file and reports failures.
    /// </summary>
    private void RunExport()
    {
        JallaRel.DbTools.ServiceManager.Output.OutputString("General", WizardText.gr(), true);
        this.errorMessage = string.Empty;
        // errorPrefix names the current stage and is changed as each stage starts, so a caught
        // exception's message is prefixed with the stage it came from.
        string errorPrefix = WizardText.hg();
        string connectString = string.Empty;
        bool configWritten = false;
        try
        {
            using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(this.configFile, false, System.Text.Encoding.UTF8))
            {
                // Set as soon as the file is open, since the StreamWriter has already created or
                // emptied it.
                configWritten = true;
                // The connect string is user/password@server, with " as " and the mode appended
                // for a non-default connect mode, and it is written in single quotes.
                connectString = this.userId + "/" + this.password + "@" + this.server;
                if (this.connectMode != JallaRel.Oracle.OracleConnectMode.Default.ToString())
                {
                    connectString = connectString + " as " + this.GetConnectMode();
                }
                streamWriter.WriteLine("USERID='" + connectString + "'");
                // The reader thread is created here but started only after the process, once the
                // error stream exists.
                this.outputThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.ReadOutput));
                this.outputThread.CurrentCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
                switch (this.mode)
                {
                    case JallaRel.DbTools.Wizards.Export.Modes.Table:
                        streamWriter.WriteLine("TABLES=(" + this.tableNames + ")");
                        // QUERY is written only when a query was set, wrapped in double quotes.
                        if (this.query.Length > 0)
                        {
                            streamWriter.WriteLine("QUERY=\"" + this.query + "\"");
                        }
                        break;
                    case JallaRel.DbTools.Wizards.Export.Modes.User:
                        streamWriter.WriteLine("OWNER=(" + this.userNames + ")");
                        break;
                    case JallaRel.DbTools.Wizards.Export.Modes.Full:
                        streamWriter.WriteLine("FULL=Y");
                        break;
                    case JallaRel.DbTools.Wizards.Export.Modes.Space:
                        streamWriter.WriteLine("TRANSPORT_TABLESPACE=Y");
                        streamWriter.WriteLine("TABLESPACES=(" + this.tablespaceNames + ")");
                        // While tablespace statuses change, errors carry this separate prefix; the
                        // usual prefix is restored afterwards.
                        errorPrefix = WizardText.hj();
                        foreach (JallaRel.DbTools.DbObjects.Oracle.OracleTablespace oracleTablespace in this.tablespaces)
                        {
                            // Tablespaces already READ ONLY are left alone. An OFFLINE one is
                            // first set ONLINE and altered, then set READ ONLY and altered again,
                            // so it costs two statements.
                            if (!(oracleTablespace.Status == "READ ONLY"))
                            {
                                if (oracleTablespace.Status == "OFFLINE")
                                {
                                    oracleTablespace.Status = "ONLINE";
                                    this.dataConnection.ExecuteNonQuery(oracleTablespace.GetAlterText(null));
                                }
                                oracleTablespace.Status = "READ ONLY";
                                this.dataConnection.ExecuteNonQuery(oracleTablespace.GetAlterText(null));
                            }
                        }
                        errorPrefix = WizardText.hg();
                        break;
                }
                streamWriter.WriteLine("FILE=\"" + this.dumpFile + "\"");
                streamWriter.WriteLine("LOG=\"" + this.LogFilePath() + "\"");
                // Space mode writes none of COMPRESS, CONSISTENT, DIRECT, INDEXES, ROWS or
                // STATISTICS. Each flag is Y when its Parameters bit is set, else N.
                if (this.mode != JallaRel.DbTools.Wizards.Export.Modes.Space)
                {
                    char optionValue = ((this.parameters & JallaRel.DbTools.Wizards.Export.Parameters.Compress) != 0) ? 'Y' : 'N';
                    streamWriter.WriteLine("COMPRESS=" + optionValue);
                    
                    optionValue = ((this.parameters & JallaRel.DbTools.Wizards.Export.Parameters.Consistent) != 0) ? 'Y' : 'N';
                    streamWriter.WriteLine("CONSISTENT=" + optionValue);
                    
                    optionValue = ((this.parameters & JallaRel.DbTools.Wizards.Export.Parameters.Direct) != 0) ? 'Y' : 'N';
                    streamWriter.WriteLine("DIRECT=" + optionValue);
                    
                    optionValue = ((this.parameters & JallaRel.DbTools.Wizards.Export.Parameters.Indexes) != 0) ? 'Y' : 'N';
                    streamWriter.WriteLine("INDEXES=" + optionValue);
                    
                    optionValue = ((this.parameters & JallaRel.DbTools.Wizards.Export.Parameters.Rows) != 0) ? 'Y' : 'N';
                    streamWriter.WriteLine("ROWS=" + optionValue);
                    
                    streamWriter.WriteLine("STATISTICS=NONE");
                }
                // TRIGGERS, CONSTRAINTS and GRANTS are written in every mode.
                char objectOptionValue = ((this.parameters & JallaRel.DbTools.Wizards.Export.Parameters.Triggers) != 0) ? 'Y' : 'N';
                streamWriter.WriteLine("TRIGGERS=" + objectOptionValue);
                
                objectOptionValue = ((this.parameters & JallaRel.DbTools.Wizards.Export.Parameters.Constraints) != 0) ? 'Y' : 'N';
                streamWriter.WriteLine("CONSTRAINTS=" + objectOptionValue);
                
                objectOptionValue = ((this.parameters & JallaRel.DbTools.Wizards.Export.Parameters.Grants) != 0) ? 'Y' : 'N';
                streamWriter.WriteLine("GRANTS=" + objectOptionValue);
            }
            errorPrefix = WizardText.hs();
            // Removes the previous run's log so the log path holds only this run's output.
            if (System.IO.File.Exists(this.LogFilePath()))
            {
                System.IO.File.Delete(this.LogFilePath());
            }
            errorPrefix = WizardText.hi();
            this.process = new System.Diagnostics.Process();
            this.process.StartInfo.FileName = this.exportExecutable;
            // UseShellExecute must be false for stream redirection; only the error stream is
            // redirected and read.
            this.process.StartInfo.UseShellExecute = false;
            this.process.StartInfo.RedirectStandardError = true;
            this.process.StartInfo.CreateNoWindow = true;
            // The PARFILE path is single-quoted; every setting travels in the file rather than on
            // the command line.
            this.process.StartInfo.Arguments = "PARFILE='" + this.configFile + "'";
            this.process.StartInfo.RedirectStandardInput = true;
            this.process.Start();
            // Set right after Start so HasExportErrors can tell apart a run that never started.
            this.processStarted = true;
            this.errorReader = this.process.StandardError;
            // Closing standard input at once means the utility reads end of input if it tries to
            // prompt.
            this.process.StandardInput.Close();
            this.outputThread.Name = "ShowOutput";
            this.outputThread.Start();
            // Blocks this worker until the utility exits; the reader thread drains the stream on
            // its own.
            this.process.WaitForExit();

        }
        catch (System.Exception ex)
        {
            // The exception message is put in double quotes after the stage prefix.
            this.errorMessage = errorPrefix + "\"" + ex.Message + "\"";
        }
        finally
        {
            // The parameter file holds the password, so the file this run wrote is removed once
            // the utility has ended or could not start.
            if (configWritten)
            {
                System.IO.File.Delete(this.configFile);
            }
            // Only failures are reported from here; a successful run is reported by the reader
            // when the stream ends.
            if (!JallaRel.Common.Utils.IsEmpty(this.errorMessage))
            {
                this.ReportResult();
            }
        }
    }
}
