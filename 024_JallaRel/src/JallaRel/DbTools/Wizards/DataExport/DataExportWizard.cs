/*
 * Runs a multi-page export wizard that copies a grid view into a hidden grid and writes its rows
 * to a file through a DevExpress export link. Pages are created lazily, in a fixed order, by
 * CreateNextPage and cached in the pages list, with pageIndex marking the page on screen. Every
 * move saves the current page's state into the wizard and loads the target page's state from it.
 * Setting ChangeSequence makes the next move drop the cached pages after the current one, so a
 * page for a different format can be built. Templates store and restore page settings as XML,
 * Execute runs the export, and Abort raises a flag that the progress handler checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JallaRel.DbTools.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Export;
using Microsoft.Win32;
using System.Xml;
using JallaRel.DbTools.Utils;
using System.IO;
using System.Diagnostics;
using System.Security;

namespace JallaRel.DbTools.Wizards.DataExport
{
public class DataExportWizard : IWizard
{
  /// <summary>
  /// Set through ChangeSequence, then consumed and cleared by SyncPageList on the next page move.
  /// </summary>
  private bool changeSeq;
  /// <summary>
  /// Set when LoadTemplate fails and cleared when it succeeds; while set, ValidatePage keeps the
  /// wizard on the file format page.
  /// </summary>
  private bool badTemplate;
  /// <summary>
  /// Raised by Abort, then read and reset by exportLink_Progress during the export.
  /// </summary>
  private bool abort;
  private bool openResult;
  /// <summary>
  /// Hidden grid that hosts destView so the export never touches the user's visible grid.
  /// </summary>
  private GridControl tempGrid;
  private ColumnView srcView = null;
  private ColumnView destView = null;
  private string exportErrorMessage;
  private string name = WizardStrings.sRes_WizAdapter_DataExport();
  public event WizardProgressEventHandler Progress;
  private ArrayList pages = new ArrayList(10);
  /// <summary>
  /// -1 means no page has been shown yet; the first GetNextPage moves it to 0 and builds the file
  /// format page.
  /// </summary>
  private int pageIndex = -1;
  private ExportOptions options = new ExportOptions();

  public DataExportWizard(ColumnView view)
  {
    srcView = view;
    // The copy is made at construction, so settings the pages apply to ExportView stay off the
    // user's view.
    destView = CloneExportView(srcView);
  }

  public void Dispose()
  {
    srcView = null;
    destView = null;

    if (tempGrid != null)
    {
      tempGrid.DataSource = null;
      tempGrid.Parent = null;
      tempGrid = null;
    }

    foreach (IWizardPage page in pages)
      ((System.Windows.Forms.UserControl)page).Dispose();
    pages.Clear();
    
    // This is also where the exported file is opened when OpenResult is set.
    DisposeExportFile();
  }

  public string Caption
  {
    get { return name; }
    set { name = value; }
  }

  public bool ChangeSequence
  {
    get { return changeSeq; }
    set { changeSeq = value; }
  }

  public string Name { get { return name; } }

  public bool NeedShowWizard { get { return true; } }

  public IWizardPage GetNextPage(IWizardPage currentPage)
  {
    // Сохраняем состояние текущей страницы
    if (currentPage != null)
    {
      currentPage.SaveState(this);

      // Returning null before pageIndex moves keeps the wizard on the current page.
      if (!ValidatePage(currentPage))
        return null;

      // Если в процессе экспорта был возврат назад и изменен формат файла
      SyncPageList(currentPage);
    }

    // Создаем следующую страницу и заносим ее в список
    IWizardPage nextPage = null;
    // Example: with pages [FileFormat, Columns] and pageIndex 1, the increment gives 2, which
    // equals Count, so a DataFormatsPage is built. With pageIndex 0 the increment gives 1 and the
    // cached Columns page is reused. A null page, such as an unknown format, rolls the index back.
    if (++pageIndex == pages.Count)
    {
      nextPage = CreateNextPage(currentPage);
      if (nextPage != null)
        pages.Add(nextPage);
      else
        pageIndex--;
    }
    else
      nextPage = (IWizardPage)pages[pageIndex];

    // Синхронизируем страницу с экпортными опциями (заново в основном)
    if (nextPage != null)
      nextPage.LoadState(this);

    return nextPage;
  }

  /// <summary>
  /// The earlier page comes from the cache by decrementing pageIndex, so this must only be called
  /// when pageIndex is above 0.
  /// </summary>
  public IWizardPage GetPrevPage(IWizardPage currentPage)
  {
    // Сохраняем состояние текущей страницы
    if (currentPage != null)
    {
      currentPage.SaveState(this);

      // Если в процессе экспорта был возврат назад и изменен формат файла
      SyncPageList(currentPage);
    }

    // Извлекаем предыдущую страницу из списка
    IWizardPage prevPage = (IWizardPage)pages[--pageIndex];

    // Синхронизируем страницу с экспортными опциями (заново в основном)
    if (prevPage != null)
      prevPage.LoadState(this);

    return prevPage;
  }

  /// <summary>
  /// Pages not matched below, such as the columns, data format and option pages, keep the Interior
  /// step and the default next-button text.
  /// </summary>
  public UISequenceState GetUISequenceState(IWizardPage currentPage)
  {
    UISequenceStep sequenceStep = UISequenceStep.Interior;
    string nextButtonText = WizardStrings.sRes_NextButton_Export();

    if (currentPage is FileFormatPage)
      sequenceStep = UISequenceStep.First;
    else if (currentPage is ExportRangePage)
    {
      // The OR keeps Interior and adds BeforeExecute, so the next step starts the export.
      sequenceStep |= UISequenceStep.BeforeExecute;
      nextButtonText = WizardStrings.sRes_ExportRangePage_AfterTitle2();
    }
    else if (currentPage is ProgressPage)
      sequenceStep |= UISequenceStep.Progress | UISequenceStep.CanAbort;
    else if (currentPage is ExportFinishPage)
    {
      sequenceStep = UISequenceStep.Finish;
      nextButtonText = WizardStrings.sRes_NextButton_Finish();
    }

    UISequenceState uiSequenceState;
    uiSequenceState.Step = sequenceStep;
    uiSequenceState.NextButtonText = nextButtonText;

    return uiSequenceState;
  }

  /// <summary>
  /// Only IO, security, argument and abort exceptions are caught and kept in ExportErrorMessage;
  /// any other exception reaches the caller.
  /// </summary>
  public void Execute()
  {
    exportErrorMessage = null;
    abort = false;

    IExportProvider exportProvider = null;
    try
    {
      // Clears the read-only attribute so that an existing file can be overwritten.
      FileUtils.ClearReadOnlyAttribute(options.FileName);

      exportProvider = options.GetExporter();

      BaseExportLink exportLink = destView.CreateExportLink(exportProvider);
      exportLink.Progress += new ProgressEventHandler(exportLink_Progress);
      exportLink.ExportAll = false;
      exportLink.ExportTo(true);
    }
    catch (OperationAbortedException)
    {
      exportErrorMessage = WizardStrings.sRes_OperationAborted();
    }
    catch (IOException ex)
    {
      exportErrorMessage = ex.Message;
    }
    catch (SecurityException ex)
    {
      exportErrorMessage = ex.Message;
    }
    catch (ArgumentException ex)
    {
      exportErrorMessage = ex.Message;
    }
  }

  /// <summary>
  /// Only raises a flag: the export stops at its next progress callback, and only after the user
  /// confirms.
  /// </summary>
  public void Abort()
  {
    abort = true;
  }

  /// <summary>
  /// Needs pages[0] to exist, so the first page must already have been created. Each page is loaded
  /// from options, reads its own section, and saves back into options before CreateNextPage chooses
  /// the next page. The format-specific page therefore follows the format read from the template.
  /// </summary>
  public void LoadTemplate(string fileName)
  {
    XmlTextReader reader = null;
    try
    {
      if (!System.IO.File.Exists(fileName))
        throw new ArgumentException(WizardStrings.sErrorMes_DataExportWizard_FileNotSpecified());

      reader = new XmlTextReader(fileName);
      reader.DtdProcessing = DtdProcessing.Prohibit;
      reader.WhitespaceHandling = WhitespaceHandling.None;
      reader.MoveToContent();

      // The root element must match the one SaveTemplate writes.
      if (reader.Name != "DataExportOptions")
      {
        reader = null;
        throw new ArgumentException(WizardStrings.sErrorMes_DataExportWizard_BadTemplateFile());
      }

      pages.RemoveRange(1, pages.Count - 1);
      for (IWizardPage page = (IWizardPage)pages[0]; page != null;
        page = CreateNextPage(page))
      {
        page.LoadState(this);
        page.LoadFromXml(reader);
        page.SaveState(this);
        // The file format page is already pages[0], so it is not added a second time.
        if (!(page is FileFormatPage))
          pages.Add(page);
        // Stops here so the progress and finish pages are not built during a template load.
        if (page is ExportRangePage)
          break;
      }

      badTemplate = false;
    }
    catch (Exception)
    {
      // On any failure only the first page is kept and the file format page is blocked, then the
      // exception is rethrown.
      badTemplate = true;
      pages.RemoveRange(1, pages.Count - 1);
      throw;
    }
    finally
    {
      if (reader != null)
        reader.Close();
    }
  }

  /// <summary>
  /// A null or empty name does nothing. A failure to create the writer is wrapped in
  /// DbToolsException, while write errors propagate unwrapped.
  /// </summary>
  public void SaveTemplate(string fileName)
  {
    if (fileName == null || fileName == String.Empty)
      return;

    XmlTextWriter writer = null;
    try
    {
      try
      {
        writer = new XmlTextWriter(fileName, Encoding.UTF8);
      }
      catch (Exception ex)
      {
        throw new DbToolsException(ex.Message, ex);
      }

      writer.Formatting = Formatting.Indented;
      writer.WriteStartDocument();
      writer.WriteComment(" Sample Vendor (www.vendor.example), the Data Export Template File ");
      writer.WriteComment(" Modifying this generated file will probably render it invalid ");
      writer.WriteStartElement("DataExportOptions");

      writer.WriteAttributeString("FormatVersion", "1");
      writer.WriteAttributeString("SavedAt", DateTime.Now.ToString());

      // Sections are written in page order, which is the order LoadTemplate reads them back.
      foreach (IWizardPage page in pages)
        page.SaveToXml(writer);

      writer.WriteEndElement();
      writer.WriteEndDocument();
    }
    finally
    {
      if (writer != null)
        writer.Close();
    }
  }

  public ExportOptions Options
  {
    get { return options; }
    set { options = value; }
  }

  public ColumnView SrcView { get { return srcView; } }

  public ColumnView ExportView
  {
    get { return destView; }
    set { destView = value; }
  }

  public string ExportErrorMessage { get { return exportErrorMessage; } }

  public bool OpenResult
  {
    get { return openResult; }
    set { openResult = value; }
  }

  /// <summary>
  /// Opens the result only when OpenResult is set. HTML and XML go through OpenLinkNewWindow with
  /// the path in quotes, and other formats start through the shell's Open verb in the file's
  /// folder. Errors are shown, not thrown.
  /// </summary>
  private void DisposeExportFile()
  {
    if (!openResult)
      return;

    try
    {
      if (options.Format == ExportFormat.HTML ||
        options.Format == ExportFormat.XML)
      {
        MiscUtils.OpenLinkNewWindow('"' + options.FileName + '"');
      }
      else
      {
        Process p = new Process();
        p.StartInfo.FileName = options.FileName;
        p.StartInfo.WorkingDirectory = Path.GetDirectoryName(options.FileName);
        p.StartInfo.Verb = "Open";
        p.StartInfo.UseShellExecute = true;
        p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
        p.Start();
      }
    }
    catch (Exception e)
    {
      ServiceManager.Messages.ShowError(null, e);
    }
  }

  /// <summary>
  /// Position 100 means the current phase is finished, which selects the "2" status string; Link
  /// phases report conversion and the others report writing.
  /// </summary>
  protected virtual void OnProgress(ProgressEventArgs e)
  {
    if (Progress == null)
      return;

    string progressStatus;
    if (e.Phase == ExportPhase.Link)
      progressStatus = (e.Position == 100) ?
        WizardStrings.sRes_ProgressPage_ProcessConvert2() :
        WizardStrings.sRes_ProgressPage_ProcessConvert1();
    else
      progressStatus = (e.Position == 100) ?
        WizardStrings.sRes_ProgressPage_ProcessWrite2() :
        WizardStrings.sRes_ProgressPage_ProcessWrite1();

    Progress(this, new WizardProgressEventArgs(e.Position, progressStatus));
  }

  /// <summary>
  /// Example: with pages [FileFormat, Columns, DataFormats, HtmlOptions, Range] and DataFormats
  /// current at index 2, RemoveRange(3, 2) leaves three pages, so the next move builds a page for
  /// the newly chosen format.
  /// </summary>
  private void SyncPageList(IWizardPage currentPage)
  {
    if (changeSeq)
    {
      int index = pages.IndexOf(currentPage);
      pages.RemoveRange(index + 1, pages.Count - index - 1);
      changeSeq = false;
    }
  }

  /// <summary>
  /// The hidden grid shares the source grid's parent, and its view type matches the source view
  /// type.
  /// </summary>
  private ColumnView CloneExportView(ColumnView view)
  {
    // Create temp GridControl
    tempGrid = new CustomGridControl();
    tempGrid.Visible = false;
    tempGrid.Parent = view.GridControl.Parent;

    // Create temp ColumnView
    ColumnView destView = null;
    if (view is CustomGridView)
    {
      ((CustomGridView)view).KeepSelection = true;
      destView = new CustomGridView();
    }
    else if (view is CustomCardView)
    {
      destView = new CustomCardView();
    }

    tempGrid.MainView = destView;

    // Synchronize temp GridControl with user GridControl
    if (view == view.GridControl.MainView)
    {
      tempGrid.DataSource = view.GridControl.DataSource;
      tempGrid.DataMember = view.GridControl.DataMember;
    }
    else if (view.GridControl.DataSource is IList)
    {
      tempGrid.DataSource = view.DataSource;
    }

    destView.GridControl = tempGrid;
    // The full synchronize copies the source view's settings onto the copy, and multi-select is
    // then forced on.
    destView.Synchronize(view, SynchronizationMode.Full);
    destView.OptionsSelection.MultiSelect = true;

    return destView;
  }

  /// <summary>
  /// Fixed order: file format, columns, data formats, format options, range, progress, finish; null
  /// ends the sequence.
  /// </summary>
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
      // Reads the format that earlier pages have already saved into options through SaveState.
      switch (options.Format)
      {
        case ExportFormat.HTML:
          return new HtmlOptionsPage();
        case ExportFormat.XML:
          return new XmlOptionsPage();
        case ExportFormat.Text:
          return new TextOptionsPage();
        case ExportFormat.Excel:
          return new ExcelOptionsPage();
        default:
          return null;
      }
    }
    if (currentPage is HtmlOptionsPage || currentPage is XmlOptionsPage ||
      currentPage is TextOptionsPage || currentPage is ExcelOptionsPage)
      return new ExportRangePage();
    if (currentPage is ExportRangePage)
    {
      return new ProgressPage(
        WizardStrings.sRes_ExportRangePage_BeforeTitle(), WizardStrings.sRes_ExportRangePage_AfterTitle());
    }
    if (currentPage is ProgressPage)
      return new ExportFinishPage();

    return null;
  }

  /// <summary>
  /// Only the file format page has checks; every other page always passes.
  /// </summary>
  private bool ValidatePage(IWizardPage page)
  {
    if (page is FileFormatPage)
    {
      if (badTemplate)
        return false;

      // Если файла нет, то его можно перезаписывать - защита не нужна.
      // Это нужно для того, чтобы считывать защиту, которая уже заполнена
      // и не выставлять опцию "Запретить перезапись"
      options.CanRewrite |= !File.Exists(options.FileName);

      Utils.ValidatePathOptions validateOptions = Utils.ValidatePathOptions.CreateFolder;
      if (!options.CanRewrite)
        // Запретим перезапись существующего файла
        validateOptions |= Utils.ValidatePathOptions.RefuseExistingFile;

      string fileName = options.FileName;
      Utils.ValidatePathResult validateResult = FileUtils.ValidatePath(
        ref fileName, ExportOptions.GetDefaultPath(), validateOptions);
      options.FileName = fileName;

      // Accepts Ok, or a reused existing file when overwriting is allowed. Example: the file
      // exists and CanRewrite is false, so RefuseExistingFile is passed, the result is not Ok, and
      // the page stays.
      if (validateResult != Utils.ValidatePathResult.Ok &&
        (validateResult != Utils.ValidatePathResult.ExistingFileReused || !options.CanRewrite))
      {
        return false;
      }
      else
      {
        // После того, как отошли от первой страницы и ранее файл не
        // существовал или мы получили разрешение на его перезапись
        options.CanRewrite = true;

        // Запоминаем путь к экпортируемому файлу
        SaveExportFolder();
      }
    }
    return true;
  }

  /// <summary>
  /// The flag is cleared before asking, so a "no" answer resumes the export and a later Abort asks
  /// again. The exception unwinds out of ExportTo into Execute's catch.
  /// </summary>
  private void exportLink_Progress(object Sender, ProgressEventArgs e)
  {
    if (abort)
    {
      abort = false;
      if (ServiceManager.Messages.AskQuestion(
        null, WizardStrings.sRes_DoYouReallyWantYoCancelExport()))
      {
        throw new OperationAbortedException();
      }
    }

    OnProgress(e);
  }

  private void SaveExportFolder()
  {
    // Stores the export file's folder under the current user's registry, below the product key
    // plus "Folders\"; a null key skips the save.
    string key = ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\";
    RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key);
    if (regKey == null)
      return;
    regKey.SetValue("ExportFolder", Path.GetDirectoryName(options.FileName));
    regKey.Close();
  }
}
}
