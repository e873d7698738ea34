using System;
using System.Collections;
using System.IO;
using System.Xml;
using DevExpress.XtraExport;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Export;
using DevExpress.XtraGrid.Views.Base;
using Microsoft.Win32;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{

  /// <summary>
  /// Wizard that exports the data of a grid view to a file.
  /// </summary>
  public class DataExportWizard : IWizard
  {
    /// <summary>
    /// A single options object is shared by every page; pages write into it in SaveState and read
    /// from it in LoadState.
    /// </summary>
    private ExportOptions _options = new ExportOptions();

    // Source and export views
    private ColumnView _srcView;
    /// <summary>
    /// A hidden copy of the source view; the export runs from this copy, so the grid the user sees
    /// is left as it is.
    /// </summary>
    private ColumnView _exportView;

    // Flag indicating the change information
    private bool _changeSequence = false;
    // Flag indicating the template has any error
    private bool _templateInvalid = false;
    // Flag indicating whether wants to abort exporting
    private bool _abortQuery = false;
    // Flag indicating whether wants to open result
    private bool _openResult = false;

    // Control to work to get export view
    private GridControl _grid;
    /// <summary>
    /// Null after a successful Execute; otherwise it holds the message of the abort or the caught
    /// exception.
    /// </summary>
    private string _lastExportError;

    // Page list and current position
    private ArrayList _myPages = new ArrayList(10);
    /// <summary>
    /// Index of the shown page in _myPages; -1 before the first page, so the first GetNextPage
    /// moves it to 0.
    /// </summary>
    private int _pageIndex = -1;

    /// <summary>
    /// The progress event.
    /// </summary>
    public event WizardProgressEventHandler Progress;

    /// <summary>
    /// Create a export wizard for a view.
    /// </summary>
    /// <param name="view">Source view.</param>
    public DataExportWizard(ColumnView view)
    {
      _srcView = view;
      // This builds a hidden grid parented to the source grid's parent, so the source view must
      // already be placed in a GridControl.
      _exportView = GetExportView(_srcView);
    }

    /// <summary>
    /// Dispose all local resources.
    /// </summary>
    public void Dispose()
    {
      _srcView = null;
      _exportView = null;
      if (_grid != null)
      {
        // The data source is detached and the grid is unparented before the reference is dropped,
        // so the hidden grid no longer holds the data or stays among the form's controls.
        _grid.DataSource = null;
        _grid.Parent = null;
        _grid = null;
      }

      // Every page in the list is assumed to be a UserControl; any other page type makes this cast
      // throw.
      foreach (IWizardPage page in _myPages)
        ((System.Windows.Forms.UserControl)page).Dispose();
      _myPages.Clear();

      // This runs last, so the exported file is opened only when the wizard closes and only if
      // OpenResult was set.
      FinishExportData();
    }

    /// <summary>
    /// Gets or sets the title of the wizard.
    /// </summary>
    public string Caption
    {
      get { return _dialogName; }
      set { _dialogName = value; }
    }

    string _dialogName = SR.ExportWizard_NameText;

    /// <summary>
    /// Gets or sets a value that indicates whether the page list was changed.
    /// </summary>
    public bool ChangeSequence
    {
      get { return _changeSequence; }
      set { _changeSequence = value; }
    }

    /// <summary>
    /// Gets the name of the wizard.
    /// </summary>
    public string Name
    {
      get { return _dialogName; }
    }

    /// <summary>
    /// Gets a value that indicates whether the dialog is necessary.
    /// </summary>
    public bool NeedShowWizard
    {
      get { return true; }
    }

    /// <summary>
    /// Returns the next page based on the current page.
    /// </summary>
    /// <param name="currentPage">Current page.</param>
    /// <returns>Next page.</returns>
    public IWizardPage GetNextPage(IWizardPage currentPage)
    {
      // A null current page means the wizard is starting, so there is nothing to save, check or
      // trim.
      if (currentPage != null)
      {
        // Save user input
        currentPage.SaveState(this);

        // Check current state
        if (!ValidatePage(currentPage))
          return null;

        // Clear later
        ClearLaterPages(currentPage);
      }

      IWizardPage page = null;

      // Compare the count 
      if (++_pageIndex == _myPages.Count)
      {
        // Get next page
        page = CreateNextPage(currentPage);
        // Add it to the page list
        if (page != null)
          _myPages.Add(page);
        else // to be correct.
          _pageIndex--;
      }
      else
        // Otherwise, get it directly.
        page = (IWizardPage)_myPages[_pageIndex];

      if (page != null)
        page.LoadState(this);

      return page;
    }

    /// <summary>
    /// Returns the previous page based on the current page.
    /// </summary>
    /// <param name="currentPage">Current page.</param>
    /// <returns>Previous page.</returns>
    public IWizardPage GetPrevPage(IWizardPage currentPage)
    {
      if (currentPage != null)
      {
        // Save user input and clear later
        currentPage.SaveState(this);
        // Going back also drops later pages if the flow changed, so a different format never leads
        // to a stale options page.
        ClearLaterPages(currentPage);
      }

      // Always return a page
      IWizardPage page = (IWizardPage)_myPages[--_pageIndex];
      if (page != null)
        page.LoadState(this);

      return page;
    }

    /// <summary>
    /// Return the state is used to configure UI.
    /// </summary>
    /// <param name="currentPage"></param>
    /// <returns>An UISequenceState object.</returns>
    public UISequenceState GetUISequenceState(IWizardPage currentPage)
    {
      UISequenceStep step = UISequenceStep.Interior;
      string buttonText = SR.ExportWizard_NextText;

      if (currentPage is FileFormatPage)
        step = UISequenceStep.First;
      else if (currentPage is ExportRangePage)
      {
        // Interior is combined here, not replaced, so this page is still treated as a middle step
        // while its button starts the export.
        step |= UISequenceStep.BeforeExecute;
        buttonText = SR.ExportWizard_StartText;
      }
      else if (currentPage is ProgressPage)
        step |= UISequenceStep.Progress | UISequenceStep.CanAbort;
      else if (currentPage is ExportFinishPage)
      {
        step = UISequenceStep.Finish;
        buttonText = SR.ExportWizard_FinishText;
      }

      UISequenceState state;
      state.Step = step;
      state.NextButtonText = buttonText;

      return state;
    }

    /// <summary>
    /// Execute after clicking on Finish.
    /// </summary>
    public void Execute()
    {
      _lastExportError = null;
      _abortQuery = false;

      // Export data
      IExportProvider exporter = null;
      try
      {
        // A read-only target file would block the overwrite, so the attribute is cleared first.
        FileUtils.ClearReadOnlyAttribute(_options.FileName);
        exporter = _options.GetExporter();
        BaseExportLink link = _exportView.CreateExportLink(exporter);

        link.Progress += new ProgressEventHandler(this.EventExporting);
        
        // With ExportAll false, the export link is told not to export every row, so the selected
        // rows take effect; the source view's selection is kept for this.
        link.ExportAll = false;
        // Progress events raised during this call can throw OperationAbortedException, which ends
        // up in the first catch below.
        link.ExportTo(true);
      }
      catch (OperationAbortedException)
      {
        // Expected failures are kept as a message instead of being rethrown; the caller reads
        // ExportErrorMessage afterwards.
        _lastExportError = SR.ExportWizard_ExportAbortedMsg;
      }
      catch (IOException ex)
      {
        _lastExportError = ex.Message;
      }
      catch (System.Security.SecurityException ex)
      {
        _lastExportError = ex.Message;
      }
      catch (ArgumentException ex)
      {
        _lastExportError = ex.Message;
      }
    }

    /// <summary>
    /// Abort exporting at the next event.
    /// </summary>
    public void Abort()
    {
      _abortQuery = true;
    }

    /// <summary>
    /// Loads previously saved template file.
    /// </summary>
    /// <param name="fileName"></param>
    public void LoadTemplate(string fileName)
    {
      XmlTextReader reader = null;
      try
      {
        if (!File.Exists(fileName))
          throw new ArgumentException(SR.ExportWizard_TemplateNotExists);

        reader = new XmlTextReader(fileName);
        // DTD processing is turned off and no resolver is set, so the template file cannot pull in
        // outside entities or files.
        reader.DtdProcessing = DtdProcessing.Prohibit;
        reader.XmlResolver = null;
        reader.WhitespaceHandling = WhitespaceHandling.None;
        reader.MoveToContent();

        if (reader.Name != "DataExportOptions")
          throw new ArgumentException(SR.ExportWizard_FirstElement);

        // Clear all saved pages
        _myPages.RemoveRange(1, _myPages.Count - 1);

        // The template replays the page order: each page loads the shared options, reads its own
        // element, then saves back so the next page is chosen from the updated format.
        for (IWizardPage page = (IWizardPage)_myPages[0]; page != null;
          page = CreateNextPage(page))
        {
          page.LoadState(this);
          // Maybe throw InvalidDataException which should be catched here
          page.LoadFromXml(reader);
          page.SaveState(this);
          // The file format page is already at index 0, so it is not added a second time.
          if (!(page is FileFormatPage))
            _myPages.Add(page);	
          // Loading stops at the range page; the progress and finish pages hold no settings.
          if (page is ExportRangePage)
            break;
        }

        _templateInvalid = false;
      }
      catch (Exception)
      {
        _templateInvalid = true;
        // On any failure the half-built page list is reset to the first page, and _templateInvalid
        // blocks that page from being validated until a template loads.
        _myPages.RemoveRange(1, _myPages.Count - 1);
        throw;
      }
      finally
      {
        if (reader != null) 
          reader.Close();
      }
    }
    
    /// <summary>
    /// Save current pages as a template.
    /// </summary>
    /// <param name="fileName">Template file path.</param>
    public void SaveTemplate(string fileName)
    {
      // Null or empty names are ignored without an error.
      if (fileName == null || fileName == String.Empty)
        return;
      
      XmlTextWriter writer = null;
      try
      {
        try
        {
          // throw InvalidPathExcpetion/ArgumentNullException
          writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
        }
        catch (Exception ex)
        {
          // Failure to create the file is wrapped so callers handle a single exception type.
          throw new DbToolsException(ex.Message, ex);
        }

        writer.Formatting = Formatting.Indented;
        writer.WriteStartDocument();
        writer.WriteComment(" Example Vendor (www.vendor.example), the Data Export Template File ");
        writer.WriteComment(" Modifying this generated file will probably render it invalid ");
        
        writer.WriteStartElement("DataExportOptions");
        // LoadTemplate checks only the root element name, not this version.
        writer.WriteAttributeString("FormatVersion", "1");
        writer.WriteAttributeString("SavedAt", DateTime.Now.ToString());

        // Pages write their elements in list order; LoadTemplate reads them back in the same
        // order, so the two must stay in step.
        foreach (IWizardPage page in _myPages)
          page.SaveToXml(writer);

        // Close tag
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
      finally
      {
        if (writer != null)
          writer.Close();
      }
    }

    #region Properties

    /// <summary>
    /// General options for data dump.
    /// </summary>
    public ExportOptions Options
    {
      get { return _options; }
      
      set
      {
        _options = value;
      }
    }

    /// <summary>
    /// Original view.
    /// </summary>
    public ColumnView SrcView
    {
      get { return _srcView; }
    }

    /// <summary>
    /// Export view.
    /// </summary>
    public ColumnView ExportView
    {
      get { return _exportView; }
      
      set
      {
        _exportView = value;
      }
    }

    /// <summary>
    /// Detailed error message after calling Execute.
    /// </summary>
    public string ExportErrorMessage
    {
      get { return _lastExportError; }
    }

    /// <summary>
    /// Whether to open result in Finish button's click event.
    /// </summary>
    public bool OpenResult
    {
      get { return _openResult; }
      set { _openResult = value; }
    }

    #endregion

    #region Helper Functions

    private void FinishExportData()
    {
      
      if (!_openResult)
        return;

      try
      {
        // HTML and XML files are opened as links, and the path is put in quotes so spaces in it
        // survive; other formats open with the program linked to their extension.
        if (_options.Format == ExportFormat.HTML || _options.Format == ExportFormat.XML)
          MiscUtils.OpenLinkNewWindow("\"" + _options.FileName + "\"");
        else
        {
          // Invoke associated app to open the exported file
          System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
          myProcess.StartInfo.FileName = _options.FileName;
          myProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(_options.FileName);
          myProcess.StartInfo.Verb = "Open";
          myProcess.StartInfo.UseShellExecute = true;
          myProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
          myProcess.Start();
        }
      }
      catch (Exception e)
      {
        // A failure to open the file is shown to the user and not thrown, because this runs while
        // the wizard is being disposed.
        ServiceManager.Messages.ShowError(null, e);
      }
    }

    /// <summary>
    /// Send event and query.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnProgress(ProgressEventArgs e)
    {
      if (Progress == null) return;
     
      string message;
      if (e.Phase == ExportPhase.CachingData)
        message = e.Position == 100 ? SR.ExportWizard_DataCachedMsg : SR.ExportWizard_DataCachingMsg;
      else
        message = e.Position == 100 ? SR.ExportWizard_DataExportedMsg : SR.ExportWizard_DataExportingMsg;

      Progress(this, new WizardProgressEventArgs(e.Position, message));
    }

    private void ClearLaterPages(IWizardPage currentPage)
    {
      if (_changeSequence)
      {
        int index = _myPages.IndexOf(currentPage);
        // Keeps the current page and everything before it. For example, with 6 pages and the
        // current one at index 2, 3 pages are removed from index 3.
        _myPages.RemoveRange(index + 1, _myPages.Count - index - 1);
        // The flag is reset, so pages are trimmed once for each change that sets it.
        _changeSequence = false;
      }
    }

    private ColumnView GetExportView(ColumnView view)
    {
      _grid = new CustomGridControl();
      _grid.Visible = false;
      _grid.Parent = view.GridControl.Parent;

      ColumnView newView = null;
      if (view is CustomGridView)
      {
        (view as CustomGridView).KeepSelection = true;
        newView = new CustomGridView();
      }
      else if (view is CustomCardView)
        newView = new CustomCardView();

      // Views other than CustomGridView and CustomCardView leave newView null, and setting the
      // grid control below would then throw.
      _grid.MainView = newView;

      if (view == view.GridControl.MainView)
      {
        // A main view shares its grid's data source and member; a detail view's own data is copied
        // only when its grid is bound to an IList.
        _grid.DataSource = view.GridControl.DataSource;
        _grid.DataMember = view.GridControl.DataMember;
      }
      else if (view.GridControl.DataSource is IList)
        _grid.DataSource = view.DataSource;

      newView.GridControl = _grid;
      // Synchronize
      newView.Synchronize(view, SynchronizationMode.Full);

      // Multiselect
      newView.OptionsSelection.MultiSelect = true;
      return newView;
    }    

    //
    // INNER METHODS RELATIVE TO PAGE LIST
    //

    private IWizardPage CreateNextPage(IWizardPage currentPage)
    {
      if (currentPage == null)
        return new FileFormatPage();

      if (currentPage is FileFormatPage)
        return new ExportColumnsPage();
      if (currentPage is ExportColumnsPage)
        return new DataFormatsPage();
      if (currentPage is DataFormatsPage)
      {
        switch (_options.Format)
        {
          case ExportFormat.HTML:
            return new HtmlOptionsPage();
          case ExportFormat.XML:
            return new XmlOptionsPage();
          case ExportFormat.Text:
            return new TextOptionsPage();
          case ExportFormat.Excel:
            return new ExcelOptionsPage();
        }
        // A format that has no options page returns null, and the wizard stays on the data formats
        // page.
        return null;
      }
      if (currentPage is HtmlOptionsPage || currentPage is XmlOptionsPage
        || currentPage is TextOptionsPage || currentPage is ExcelOptionsPage)
        return new ExportRangePage();
      if (currentPage is ExportRangePage)
        return new ProgressPage(SR.ExportWizard_ProgressPageCaption, SR.ExportWizard_ProgressPageDescription);
      if (currentPage is ProgressPage)
        return new ExportFinishPage();

      return null;
    }

    private bool ValidatePage(IWizardPage page)
    {
      if (page is FileFormatPage)
      {
        if (_templateInvalid)
          return false;
      
        // support overwriting exporting
        _options.CanRewrite = _options.CanRewrite || !File.Exists(_options.FileName);

        ValidatePathOptions vpOptions = ValidatePathOptions.MakeDir;
        if (!_options.CanRewrite)
          vpOptions |= ValidatePathOptions.NoOverwrite;
        
        string path = _options.FileName;
        ValidatePathResult result = FileUtils.ValidatePath(ref path, ExportOptions.GetDefaultPath(), vpOptions);
        _options.FileName = path;
        
        // This passes when the path is OK, or when the only problem is an existing file that may
        // be overwritten.
        if (result != ValidatePathResult.OK && (result != ValidatePathResult.NoOverwrite
          || !_options.CanRewrite))
          return false;

        // After this check passes, going back and forward again will not ask about overwriting
        // once more.
        _options.CanRewrite = true;

        UpdateExportFolder();
      }

      return true;
    }

    private void EventExporting(object sender, ProgressEventArgs e)
    {
      if (_abortQuery)
      {
        // The flag is cleared before asking, so a "no" answer lets the export continue until the
        // next abort request.
        _abortQuery = false;
        
        if (ServiceManager.Messages.AskQuestion(null, SR.ExportWizard_ConfirmAbortQuery))
            throw new OperationAbortedException();
      }

      OnProgress(e);
    }

    private void UpdateExportFolder()
    {
      // The product key from Globals is assumed to end with a separator, since "Folders\" is added
      // straight onto it.
      string regPath = (string)ServiceManager.Globals[ConfigRes.ProductKey] 
                     + @"Folders\";
      
      RegistryKey regKey = Registry.CurrentUser.CreateSubKey(regPath);
      if (regKey == null)
        return;

      // This is the same value GetDefaultPath reads, but GetDefaultPath caches it, so the new
      // folder is used only after a restart.
      regKey.SetValue("ExportFolder", Path.GetDirectoryName(_options.FileName));

      regKey.Close();
    }

    #endregion
  }
}
