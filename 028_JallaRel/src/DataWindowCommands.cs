/*
 * Declares the data window's toolbar commands and binds each one to a pair of static callbacks:
 * one runs the command and the other sets its Enabled and Checked state. AddCommands only gives
 * the command service a caption, a hint and a number for each command. RegisterHandlers casts the
 * command target to DataViewToolWindow, stores it in a static field and registers every pair
 * against it. Nearly every callback acts on that field, so RegisterHandlers must run before any
 * command is run or queried. A later call swaps the window that all commands act on.
 */
using System.Collections.Generic;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using DevExpress.XtraEditors;

internal class DataWindowCommands
{
    /// <summary>
    /// Holds the last target given to RegisterHandlers and stays null until then. Because it is
    /// static, one window at a time serves every command, and a callback that reads it before
    /// registration throws a NullReferenceException.
    /// </summary>
    private static DataViewToolWindow dataWindow;

    /// <summary>
    /// Every entry uses the shared standard group and the data window category, with a caption and
    /// hint taken from ButtonCaptions. The last four entries pass -1 as their number, and the
    /// others pass a distinct number each.
    /// </summary>
    public static void AddCommands()
    {
        ServiceManager.Commands.AddCommand(ConfigRes.CmdRefreshData, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.RefreshDataCaption(), ButtonCaptions.RefreshDataHint(), 207);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdStopRefreshData, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.StopRefreshDataCaption(), ButtonCaptions.StopRefreshDataHint(), 208);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdClear, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.ClearCaption(), ButtonCaptions.ClearHint(), 1000);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdCachedUpdatesMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.CachedUpdatesModeCaption(), ButtonCaptions.CachedUpdatesModeHint(), 1003);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdApplyChanges, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.ApplyChangesCaption(), ButtonCaptions.ApplyChangesHint(), 1001);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdCancelChanges, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.CancelChangesCaption(), ButtonCaptions.CancelChangesHint(), 1002);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdPaginalMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.PaginalModeCaption(), ButtonCaptions.PaginalModeHint(), 1005);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdFirstPage, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.FirstPageCaption(), ButtonCaptions.FirstPageHint(), 1006);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdPrevPage, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.PrevPageCaption(), ButtonCaptions.PrevPageHint(), 1009);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdNextPage, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.NextPageCaption(), ButtonCaptions.NextPageHint(), 1008);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdLastPage, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.LastPageCaption(), ButtonCaptions.LastPageHint(), 1007);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdGridViewMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.GridViewModeCaption(), ButtonCaptions.GridViewModeHint(), 1016);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdCardViewMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.CardViewModeCaption(), ButtonCaptions.CardViewModeHint(), 1017);
        // Auto-search is the only entry that passes the two extra flags.
        ServiceManager.Commands.AddCommand(ConfigRes.CmdAutoSearchMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.AutoSearchModeCaption(), ButtonCaptions.AutoSearchModeHint(), 1018, true, false);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdExportData, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.ExportDataCaption(), ButtonCaptions.ExportDataHint(), 1004);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdNewRow, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.NewRowCaption(), ButtonCaptions.NewRowHint(), -1);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdDelRow, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.DelRowCaption(), ButtonCaptions.DelRowHint(), -1);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdEmptyCell, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.EmptyCellCaption(), ButtonCaptions.EmptyCellHint(), -1);
        ServiceManager.Commands.AddCommand(ConfigRes.CmdObserverMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
            ButtonCaptions.ObserverModeCaption(), ButtonCaptions.ObserverModeHint(), -1);
    }

    /// <summary>
    /// Registers one handler pair for each of the 19 commands that AddCommands declares, and the
    /// pairs are the same for every call.
    /// </summary>
    public static void RegisterHandlers(JallaRel.DbTools.ICommandTarget commandTarget)
    {
        // This cast runs before any registration, so a target that is not a DataViewToolWindow
        // throws InvalidCastException and leaves no handler bound.
        dataWindow = (DataViewToolWindow)commandTarget;

        // Every registration passes the execute delegate first and the status delegate second.
        commandTarget.RegisterCommandHandlers(ConfigRes.CmdAutoSearchMode, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdAutoSearchMode_Handler),
            new CommandHandler(cqCmdAutoSearchMode_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdRefreshData, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdRefreshData_Handler),
            new CommandHandler(cqCmdRefreshData_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdStopRefreshData, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdStopRefreshData_Handler),
            new CommandHandler(cqCmdStopRefreshData_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdClear, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdClear_Handler),
            new CommandHandler(cqCmdClear_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdPaginalMode, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdPaginalMode_Handler),
            new CommandHandler(cqCmdPaginalMode_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdCachedUpdatesMode, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdCachedUpdatesMode_Handler),
            new CommandHandler(cqCmdCachedUpdatesMode_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdApplyChanges, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdApplyChanges_Handler),
            new CommandHandler(cqCmdApplyChanges_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdFirstPage, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdFirstPage_Handler),
            new CommandHandler(cqCmdFirstPage_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdPrevPage, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdPrevPage_Handler),
            new CommandHandler(cqCmdPrevPage_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdNextPage, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdNextPage_Handler),
            new CommandHandler(cqCmdNextPage_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdLastPage, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdLastPage_Handler),
            new CommandHandler(cqCmdLastPage_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdCancelChanges, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdCancelChanges_Handler),
            new CommandHandler(cqCmdCancelChanges_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdGridViewMode, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdGridViewMode_Handler),
            new CommandHandler(cqCmdGridViewMode_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdCardViewMode, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdCardViewMode_Handler),
            new CommandHandler(cqCmdCardViewMode_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdExportData, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdExportData_Handler),
            new CommandHandler(cqCmdExportData_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdObserverMode, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdObserverMode_Handler),
            new CommandHandler(cqCmdObserverMode_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewRow, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdNewRow_Handler),
            new CommandHandler(cqCmdNewRow_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdDelRow, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdDelRow_Handler),
            new CommandHandler(cqCmdDelRow_StatusQuery));

        commandTarget.RegisterCommandHandlers(ConfigRes.CmdEmptyCell, ConfigRes.GroupStandard,
            new CommandHandler(cqCmdEmptyCell_Handler),
            new CommandHandler(cqCmdEmptyCell_StatusQuery));
    }

    #region Command Handlers

    private static void cqCmdCopyRow_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanCopy;
    }

    private static void cqCmdCopyRow_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.Copy();
    }

    private static void cqCmdPasteRow_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanPaste;
    }

    private static void cqCmdPasteRow_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.Paste();
    }

    /// <summary>
    /// Export is enabled only while the current view shows at least one row.
    /// </summary>
    private static void cqCmdExportData_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.HasRowsInView();
    }

    private static void cqCmdExportData_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.ExportData();
    }

    /// <summary>
    /// Refresh needs a select command on the window and is disabled without one.
    /// </summary>
    private static void cqCmdRefreshData_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.HasSelectCommand();
    }

    private static void cqCmdRefreshData_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.Refresh();
    }

    /// <summary>
    /// Stop is enabled only while the window reports itself busy.
    /// </summary>
    private static void cqCmdStopRefreshData_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.IsBusy();
    }

    private static void cqCmdStopRefreshData_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.CancelRefresh();
    }

    /// <summary>
    /// Clear is enabled whenever the window holds rows.
    /// </summary>
    private static void cqCmdClear_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.HasRows();
    }

    private static void cqCmdClear_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.ClearData();
    }

    /// <summary>
    /// Paginal mode is always enabled. Since Enabled has just been set to true, Checked ends up
    /// equal to PaginalMode: when PaginalMode is false, true &amp;&amp; false gives an unchecked
    /// button.
    /// </summary>
    private static void cqCmdPaginalMode_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = true;
        cmd.Checked = cmd.Enabled && dataWindow.PaginalMode;
    }

    /// <summary>
    /// Flipping the property is all the handler does, and the next status query reads it again so
    /// the check mark follows.
    /// </summary>
    private static void cqCmdPaginalMode_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.PaginalMode = !dataWindow.PaginalMode;
    }

    /// <summary>
    /// The edit still open in the grid is ended before SaveChanges runs, so it is part of what gets
    /// saved.
    /// </summary>
    private static void cqCmdApplyChanges_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.EndEdit();
        dataWindow.SaveChanges();
    }

    /// <summary>
    /// Apply and cancel both ask CanApplyChanges, so they are always enabled or disabled together.
    /// </summary>
    private static void cqCmdApplyChanges_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanApplyChanges();
    }

    private static void cqCmdCancelChanges_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.DiscardChanges();
    }

    private static void cqCmdCancelChanges_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanApplyChanges();
    }

    /// <summary>
    /// Cached updates is always enabled, and its check mark comes from the window's own state
    /// rather than from the command.
    /// </summary>
    private static void cqCmdCachedUpdatesMode_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = true;
        cmd.Checked = dataWindow.IsCachedUpdatesEnabled();
    }

    /// <summary>
    /// The handler only toggles the mode, and the status query above refreshes the check mark.
    /// </summary>
    private static void cqCmdCachedUpdatesMode_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.ToggleCachedUpdates();            
    }

    /// <summary>
    /// Each paging command takes its enabled state from the window's matching Can method, so the
    /// window decides the page limits.
    /// </summary>
    private static void cqCmdFirstPage_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanFirstPage();
    }

    private static void cqCmdFirstPage_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.FirstPage();
    }

    private static void cqCmdPrevPage_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanPreviousPage();
    }

    private static void cqCmdPrevPage_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.PreviousPage();
    }

    private static void cqCmdNextPage_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanNextPage();
    }

    private static void cqCmdNextPage_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.NextPage();
    }

    private static void cqCmdLastPage_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanLastPage();
    }

    private static void cqCmdLastPage_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.RefreshPagingItems();
    }

    /// <summary>
    /// Grid and card view are mutually exclusive. Grid is checked exactly when the window is not in
    /// card view, and the card status query checks the opposite.
    /// </summary>
    private static void cqCmdGridViewMode_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = true;
        cmd.Checked = cmd.Enabled && !dataWindow.IsCardViewMode();
    }

    /// <summary>
    /// Switching happens only when grid view is not already checked. For example, in card view
    /// Checked is false, so this calls SetCardViewMode(false), while clicking the grid button while
    /// it is checked does nothing.
    /// </summary>
    private static void cqCmdGridViewMode_Handler(ICommand cmd, ref CommandStatus stat)
    {
        if (!cmd.Checked)
            dataWindow.SetCardViewMode(false);
    }

    private static void cqCmdCardViewMode_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = true;
        cmd.Checked = cmd.Enabled && dataWindow.IsCardViewMode();
    }

    /// <summary>
    /// Mirrors the grid handler: card view is turned on only if it is not already checked.
    /// </summary>
    private static void cqCmdCardViewMode_Handler(ICommand cmd, ref CommandStatus stat)
    {
        if (!cmd.Checked)
            dataWindow.SetCardViewMode(true);
    }

    /// <summary>
    /// The handler sets Checked itself because the auto-search status query only sets Enabled.
    /// Without the second line the check mark would not follow the toggle.
    /// </summary>
    private static void cqCmdAutoSearchMode_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.SetAutoSearchMode(!dataWindow.IsAutoSearchEnabled());
        cmd.Checked = dataWindow.IsAutoSearchEnabled();
    }

    /// <summary>
    /// Auto search is disabled in card view and enabled in grid view.
    /// </summary>
    private static void cqCmdAutoSearchMode_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = !dataWindow.IsCardViewMode();
    }

    /// <summary>
    /// Row insertion is enabled only when the window allows it.
    /// </summary>
    private static void cqCmdNewRow_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanInsertRow();
    }

    /// <summary>
    /// New and delete row press the DevExpress navigator's Append and Remove buttons, so they take
    /// the same path as clicking the navigator itself.
    /// </summary>
    private static void cqCmdNewRow_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.ClickNavigatorButton(NavigatorButtonType.Append);
    }

    private static void cqCmdDelRow_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.CanDeleteRow();
    }

    private static void cqCmdDelRow_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.ClickNavigatorButton(NavigatorButtonType.Remove);
    }

    /// <summary>
    /// Emptying a cell needs a focused row and nothing more.
    /// </summary>
    private static void cqCmdEmptyCell_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = dataWindow.HasFocusedRow();
    }

    private static void cqCmdEmptyCell_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.ClearCellValue();
    }

    /// <summary>
    /// Observer mode reads its check mark from the options store instead of from the window. The
    /// unboxing cast throws if the stored value is null or not a bool.
    /// </summary>
    private static void cqCmdObserverMode_StatusQuery(ICommand cmd, ref CommandStatus stat)
    {
        cmd.Enabled = true;
        cmd.Checked = (bool)ServiceManager.Options.GetValue("ObserverMode");
    }

    /// <summary>
    /// The command object itself goes to the window, which handles the toggle.
    /// </summary>
    private static void cqCmdObserverMode_Handler(ICommand cmd, ref CommandStatus stat)
    {
        dataWindow.ToggleObserverMode(cmd);
    }

    #endregion Command Handlers
}
