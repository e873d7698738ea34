/*
 * Registers the package's menu commands and tool windows with the service layer, and holds the
 * static handlers behind them. RegisterCommands first adds the command definitions to
 * ServiceManager.Commands. It then pairs each command id with an exec handler and a query-status
 * handler on the default command target, and finally creates four tool windows. Every handler
 * checks whether ServiceManager.Windows.ActiveWindow is an IDocumentWindow and reports back
 * through the ref CommandStatus argument. The two new-file commands share NewFile, which asks the
 * user for a database provider before creating the document and its window.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

/// <summary>Defines all commands.</summary>
internal sealed class CommandRegistrar
{
  public static void RegisterCommands()
  {
    var cmdTarget = JallaRel.DbTools.Utils.CommandTargetHelper.Default;
    var cmdService = ServiceManager.Commands;

    cmdService.AddCommand(
        ConfigRes.Design,
        ConfigRes.GroupStandard,
        ConfigRes.CategoryView,
        ButtonCaptions.ViewDesign(),
        string.Empty,
        -1,
        false,
        false
    );
    cmdService.AddCommand(
        ConfigRes.Text,
        ConfigRes.GroupStandard,
        ConfigRes.CategoryView,
        GlossaryRes.Text,
        string.Empty,
        -1,
        false,
        false
    );
    cmdService.AddCommand(
        ConfigRes.Data,
        ConfigRes.GroupStandard,
        ConfigRes.CategoryView,
        GlossaryRes.Data,
        string.Empty,
        -1,
        false,
        false
    );
     cmdService.AddCommand(
        ConfigRes.Plan,
        ConfigRes.GroupStandard,
        ConfigRes.CategoryView,
        ButtonCaptions.ViewPlan(),
        string.Empty,
        -1,
        false,
        false
    );
    cmdService.AddCommand(
        ConfigRes.CmdF1Help,
        ConfigRes.GroupStandard,
        ConfigRes.CategoryHelp,
        string.Empty,
        string.Empty,
        -1
    );
    cmdService.AddCommand(
        ConfigRes.CmdCopyFullPath,
        ConfigRes.GroupStandard,
        ConfigRes.CategoryWindow,
        string.Empty,
        string.Empty,
        -1
    );
    cmdService.AddCommand(
        ConfigRes.CmdBrowseToFile,
        ConfigRes.GroupStandard,
        ConfigRes.CategoryWindow,
        string.Empty,
        string.Empty,
        -1
    );

    // register command handlers
    cmdTarget.RegisterCommandHandlers(
        ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard,
        new CommandHandler(new_sqleditor_ExecHandler),
        new CommandHandler(new_sqleditor_QueryStatusHandler)
    );

    cmdTarget.RegisterCommandHandlers(
        ConfigRes.CmdNewQueryBuilder, ConfigRes.GroupStandard,
        new CommandHandler(new_querybuilder_ExecHandler),
        new CommandHandler(new_querybuilder_QueryStatusHandler)
    );

    // All four view commands go to the same two handlers, which tell them apart only by cmd.Text.
    cmdTarget.RegisterCommandHandlers(ConfigRes.Design, ConfigRes.GroupStandard,
        new CommandHandler(Exec_HandleView),
        new CommandHandler(QueryStatus_HandleView)
    );
    cmdTarget.RegisterCommandHandlers(ConfigRes.Text, ConfigRes.GroupStandard,
        new CommandHandler(Exec_HandleView),
        new CommandHandler(QueryStatus_HandleView)
    );
    cmdTarget.RegisterCommandHandlers(ConfigRes.Data, ConfigRes.GroupStandard,
        new CommandHandler(Exec_HandleView),
        new CommandHandler(QueryStatus_HandleView)
    );
    cmdTarget.RegisterCommandHandlers(ConfigRes.Plan, ConfigRes.GroupStandard,
        new CommandHandler(Exec_HandleView),
        new CommandHandler(QueryStatus_HandleView)
    );
    cmdTarget.RegisterCommandHandlers(ConfigRes.CmdF1Help, ConfigRes.GroupStandard,
        new CommandHandler(HelpCmd_ExecHandler),
        new CommandHandler(HelpCmd_QueryStatusHandler)
    );
    cmdTarget.RegisterCommandHandlers(ConfigRes.CmdCopyFullPath, ConfigRes.GroupStandard,
        new CommandHandler(CopyFullPathCmd_ExecHandler),
        new CommandHandler(CopyFullPathCmd_QueryStatusHandler)
    );
    // Browse-to-file reuses the copy-path query-status handler, so both commands are shown and
    // enabled under the same conditions.
    cmdTarget.RegisterCommandHandlers(ConfigRes.CmdBrowseToFile, ConfigRes.GroupStandard,
        null,
        new CommandHandler(CopyFullPathCmd_QueryStatusHandler)
    );
    // +-----------------------------+
    // Register toolwindow contstructors
    // +-----------------------------+

    {
      ServiceManager.Windows.CreateToolWindow(
          (Control)null,
          string.Empty,
          null,
          ConfigRes.OutlineWindowId
      );

      ServiceManager.Windows.CreateToolWindow(
          (Control)null,
          string.Empty,
          null,
          ConfigRes.ObjectViewWindowId
      );
      ServiceManager.Windows.CreateToolWindow(
          new ControlCreatorCallback(FindObjectResultsControl.CreateControl),
          ButtonCaptions.GetFindObjectResults(),
          null,
          ConfigRes.FindObjectResultsWindowId
      );

      // The find-object window gets a caption, an image from the repository and its id. The
      // returned window is then handed to FindObjectForm, so that call must come after creation.
      var window = ServiceManager.Windows.CreateToolWindow(
          new ControlCreatorCallback(FindObjectForm.Create),
          ButtonCaptions.GetFindObject(),
          ServiceManager.ImageRepository.GetImage(303),
          ConfigRes.FindObjectWindowId
      );
      FindObjectForm.SetDefaultWindow(window);
    }
  }

  /// <summary>
  /// Makes the view found under cmd.Text the active view of the active document window. If the
  /// document has no such view, the current view stays and the command is still marked Handled.
  /// When no document window is active, status is left untouched.
  /// </summary>
  private static void Exec_HandleView(ICommand cmd, ref CommandStatus status)
  {
    var wnd = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
    if (wnd != null)
    {
      var view = wnd.Document.Views[cmd.Text];
      if (view != null)
      {
        wnd.ActiveView = view;
      }

      status = CommandStatus.Handled;
    }
  }
  /// <summary>
  /// Starts with the command hidden, disabled and unchecked, so any path without a matching view
  /// leaves it that way. A view found under cmd.Text makes it visible and enabled, and checked only
  /// when that view is already the active one. Status is always Handled.
  /// </summary>
  private static void QueryStatus_HandleView(ICommand cmd, ref CommandStatus status)
  {
    cmd.Checked = cmd.Enabled = cmd.Visible = false;
    var wnd = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
    if (wnd != null)
    {
      var doc = wnd.Document;
      var view = doc.Views[cmd.Text];
      if (view != null)
      {
        cmd.Enabled = cmd.Visible = true;
        cmd.Checked = (wnd.ActiveView == view); ;
      }
    }

    status = CommandStatus.Handled;
  }

  /// <summary>
  /// Copies the active document's FileName to the clipboard; passing true keeps the data there
  /// after the application exits. With no document window active, the command is reported as
  /// Ignored.
  /// </summary>
  private static void CopyFullPathCmd_ExecHandler(ICommand cmd, ref CommandStatus status)
  {
    var activeWindow = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
    if (activeWindow == null) { status = CommandStatus.Ignored; return; }

    var doc = activeWindow.Document;
    Clipboard.SetDataObject(doc.FileName, true);
  }

  /// <summary>
  /// Shows and enables the command only for a document that exists, is not new and is file-based; a
  /// new unsaved document has IsNew true, so both flags become false. With no document window
  /// active, it returns Ignored and leaves the flags unchanged.
  /// </summary>
  private static void CopyFullPathCmd_QueryStatusHandler(ICommand cmd, ref CommandStatus status)
  {
    var activeWindow = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
    if (activeWindow == null) { status = CommandStatus.Ignored; return; }

    cmd.Enabled = cmd.Visible =
      activeWindow.Document != null
      && (!activeWindow.Document.IsNew)
      && JallaRel.DbTools.Vs.VsDocumentService.IsDocumentFileBased(activeWindow.Document);

    status = CommandStatus.Handled;
    return;
  }

  /// <summary>
  /// Does no work of its own: it claims the command as Handled when a document window is active and
  /// returns Ignored otherwise.
  /// </summary>
  private static void HelpCmd_ExecHandler(
      ICommand cmd,
      ref CommandStatus status)
  {
    var window = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
    if (window == null)
    {
      status = CommandStatus.Ignored;
      return;
    }

    status = CommandStatus.Handled;
  }
  /// <summary>
  /// Makes help visible and enabled whenever a document window is active; otherwise it reports
  /// Ignored and leaves the flags as they are.
  /// </summary>
  private static void HelpCmd_QueryStatusHandler(
      ICommand cmd,
      ref CommandStatus status)
  {
    if ((ServiceManager.Windows.ActiveWindow as IDocumentWindow) != null)
    {
      cmd.Visible = cmd.Enabled = true;
      status = CommandStatus.Handled;
    }
    else
    {
      status = CommandStatus.Ignored;
    }
  }

  /// <summary>
  /// Creates a new .sql document that opens in the Text view.
  /// </summary>
  private static void new_sqleditor_ExecHandler(ICommand cmd, ref CommandStatus status)
  {
    NewFile(".sql", ConfigRes.Text);
    status = CommandStatus.Handled;
  }
  /// <summary>
  /// Always visible, but enabled only while ServiceManager.Providers holds at least one provider.
  /// </summary>
  private static void new_sqleditor_QueryStatusHandler(ICommand cmd, ref CommandStatus status)
  {
    cmd.Visible = true;
    cmd.Enabled =
        ServiceManager.Providers.Count > 0;
    status = CommandStatus.Handled;
  }

  /// <summary>
  /// Creates a new .qry document that opens in the Design view.
  /// </summary>
  private static void new_querybuilder_ExecHandler(ICommand cmd, ref CommandStatus status)
  {
    NewFile(".qry", ConfigRes.Design);
  }
  private static void new_querybuilder_QueryStatusHandler(ICommand cmd, ref CommandStatus status)
  {
    cmd.Visible = true;
    cmd.Enabled =
        ServiceManager.Providers.Count > 0;
    status = CommandStatus.Handled;
  }

  /// <summary>
  /// Lets the user pick a provider. If one is chosen, it creates a document named from a
  /// placeholder plus the extension (".sql" gives "&lt;name&gt;.sql"), tied to the provider's Guid
  /// and opening in initView, then opens a document window for it. A null provider ends without any
  /// action.
  /// </summary>
  private static void NewFile(string prefix, string initView)
  {
    try
    {
      // load provider
      IDatabaseProvider provider = ProviderSelectionDialog.GetProvider();

      if (provider != null)
      {
        IDocument futureFile = null;
        string name = "<name>" + prefix;

        // create document
        futureFile = ServiceManager.Documents.CreateDocument(
            name,
            provider.Guid,
            initView,
            true,
            null,
            null
        );
        var window = (JallaRel.DbTools.Vs.VsDocumentWindow)ServiceManager.Windows.CreateDocumentWindow(futureFile);
      }
    }
    catch (OperationCanceledException ex)
    {
      // A cancellation is only traced, so the user sees no error.
      Tracer.WriteException(ex);
    }
    catch (Exception ex)
    {
      // Any other failure is shown to the user instead of reaching the caller.
      ServiceManager.Messages.ShowError(null, ex);
    }
  }
}
