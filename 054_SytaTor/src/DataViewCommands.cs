/*
 * Registers the data view's commands, its Data toolbar and its Data menu with the shell's command
 * services. It then binds an execute handler and an update handler to each command, and these act
 * on whichever DataViewControl is active. BindCommandHandlers relies on RegisterDataViewCommands
 * having run first, because it looks up the PageLength combo box created during registration and
 * keeps it in a static field. Every handler resolves the active control afresh through
 * GetActiveDataControl, so one set of handlers serves any open data window. Update handlers set
 * Enabled and Checked from the control's state, and execute handlers pass the action on to the
 * control.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using Devart.SytaTor;

using DevExpress.XtraEditors;


/// <summary>
/// Holds only static members; the page-length combo box is the only state it keeps between calls.
/// </summary>
internal class DataViewCommands
{
    /// <summary>
    /// Set by BindCommandHandlers to the first combo box control of the PageLength command.
    /// CmdPageLength reads and rewrites its text for whichever data control is active, so all data
    /// windows share this one box.
    /// </summary>
    internal static ICommandBarComboBox PageLengthComboBox;

    #region CommandRegistration

    /// <summary>
    /// Adds nineteen commands to the DataView category, then creates the Data toolbar and the Data
    /// menu and places controls on them. NewRow, DeleteRow, EmptyCell and BestFit are registered
    /// but get no control on either bar here.
    /// </summary>
    public static void RegisterDataViewCommands()
    {
        // When the shell reports IdeType "BDS", the Data menu is added with no parent at position
        // 70; otherwise it goes under "CRMainMenu" at position 560.
        bool isBds = ServiceManager.Shell.IdeType == "BDS";
        string mainMenu = isBds ? null : "CRMainMenu";
        int menuPosition = isBds ? 70 : 560;
        ICommandService commands = ServiceManager.Commands;
        ICommandBarService commandBars = ServiceManager.CommandBars;

        commands.AddCommand("RefreshData", "DataView", "DataView", SR.RefreshDataCmdText, SR.RefreshDataCmdToolTip, 207, CommandFlags.Default);
        commands.AddCommand("StopRefreshData", "DataView", "DataView", SR.StopRefreshDataCmdText, SR.StopRefreshDataCmdToolTip, 208, CommandFlags.Default);
        commands.AddCommand("ClearResults", "DataView", "DataView", SR.ClearCmdText, SR.ClearCmdToolTip, 1000, CommandFlags.Default);
        commands.AddCommand("CachedUpdatesMode", "DataView", "DataView", SR.CachedUpdatesModeCmdText, SR.CachedUpdatesModeCmdToolTip, 1003, CommandFlags.Default);
        commands.AddCommand("ApplyChanges", "DataView", "DataView", SR.ApplyChangesCmdText, SR.ApplyChangesCmdToolTip, 1001, CommandFlags.Default);
        commands.AddCommand("CancelChanges", "DataView", "DataView", SR.CancelChangesCmdText, SR.CancelChangesCmdToolTip, 1002, CommandFlags.Default);
        commands.AddCommand("PaginalMode", "DataView", "DataView", SR.PaginalModeCmdText, SR.PaginalModeCmdToolTip, 1005, CommandFlags.Default);
        commands.AddCommand("FirstPage", "DataView", "DataView", SR.FirstPageCmdText, SR.FirstPageCmdToolTip, 1006, CommandFlags.Default);
        commands.AddCommand("PreviousPage", "DataView", "DataView", SR.PrevPageCmdText, SR.PrevPageCmdToolTip, 1009, CommandFlags.Default);
        commands.AddCommand("PageLength", "DataView", "DataView", SR.PageLength, SR.PageLengthCmdToolTip, -1, CommandFlags.Default);
        commands.AddCommand("NextPage", "DataView", "DataView", SR.NextPageCmdText, SR.NextPageCmdToolTip, 1008, CommandFlags.Default);
        commands.AddCommand("LastPage", "DataView", "DataView", SR.LastPageCmdText, SR.LastPageCmdToolTip, 1007, CommandFlags.Default);
        commands.AddCommand("GridViewMode", "DataView", "DataView", SR.SwitchToGridViewCmdText, SR.SwitchToGridViewCmdToolTip, 1016, CommandFlags.Default);
        commands.AddCommand("CardViewMode", "DataView", "DataView", SR.SwitchToCardViewCmdText, SR.SwitchToCardViewCmdToolTip, 1017, CommandFlags.Default);
        commands.AddCommand("GridAutoSearchMode", "DataView", "DataView", SR.AutoSearchModeCmdText, SR.AutoSearchModeCmdToolTip, 1018, CommandFlags.Default);
        commands.AddCommand("NewRow", "DataView", "DataView", SR.NewRowCmdText, SR.NewRowCmdToolTip, -1, CommandFlags.Default);
        commands.AddCommand("DeleteRow", "DataView", "DataView", SR.DelRowCmdText, SR.DelRowCmdToolTip, -1, CommandFlags.Default);
        commands.AddCommand("EmptyCell", "DataView", "DataView", SR.EmptyCellCmdText, SR.EmptyCellCmdToolTip, -1, CommandFlags.Default);
        commands.AddCommand("BestFit", "DataView", "DataView", string.Empty, string.Empty, -1, CommandFlags.Default);

        // Both bars get their auto-visibility by name for the "Data" context before the bars
        // themselves are added just below.
        commandBars.RegisterUIContext("Data", JallaRel.DbTools.Utils.ConfigRes.UIContextIdData);
        commandBars.SetCommandBarAutoVisibility("Data", "Data");
        commandBars.SetCommandBarAutoVisibility("DataMenu", "Data");
        commandBars.AddCommandBar(CommandBarType.Toolbar, "Data", GlossaryRes.Data, null, 170, false, null, null, Guid.Empty);
        commandBars.AddCommandBar(CommandBarType.Menu, "DataMenu", SR.DataMenu, mainMenu, menuPosition, false, null, null, Guid.Empty);

        commandBars.AddBarControl(CommandBarControlType.Button, "RefreshData", "DataView", "Data", 510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "StopRefreshData", "DataView", "Data", 520, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "ClearResults", "DataView", "Data", 530, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "CachedUpdatesMode", "DataView", "Data", 1010, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "ApplyChanges", "DataView", "Data", 1020, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "CancelChanges", "DataView", "Data", 1030, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "PaginalMode", "DataView", "Data", 1510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "FirstPage", "DataView", "Data", 1520, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "PreviousPage", "DataView", "Data", 1530, null);
        // PageLength is the only command given a combo box rather than a button;
        // BindCommandHandlers later finds it through the command's Controls, stores it and adds
        // its suggested values.
        commandBars.AddBarComboBox(CommandBarControlType.ComboBox, "PageLength", "DataView", "Data", 1540, 50, false);
        commandBars.AddBarControl(CommandBarControlType.Button, "NextPage", "DataView", "Data", 1550, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "LastPage", "DataView", "Data", 1560, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "GridViewMode", "DataView", "Data", 2010, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "CardViewMode", "DataView", "Data", 2020, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "GridAutoSearchMode", "DataView", "Data", 2510, null);

        // The menu reuses the toolbar's position values for the commands they share, but it leaves
        // out the four page navigation buttons and the page-length box.
        commandBars.AddBarControl(CommandBarControlType.Button, "RefreshData", "DataView", "DataMenu", 510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "StopRefreshData", "DataView", "DataMenu", 520, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "ClearResults", "DataView", "DataMenu", 530, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "CachedUpdatesMode", "DataView", "DataMenu", 1010, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "ApplyChanges", "DataView", "DataMenu", 1020, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "CancelChanges", "DataView", "DataMenu", 1030, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "PaginalMode", "DataView", "DataMenu", 1510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "GridViewMode", "DataView", "DataMenu", 2010, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "CardViewMode", "DataView", "DataMenu", 2020, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "GridAutoSearchMode", "DataView", "DataMenu", 2510, null);

        // Runs only after every DataView command and bar control has been added.
        ViewCommandInitializer.Initialize();
    }
    #endregion

    #region CommandUpdateHandlerRegistration

    /// <summary>
    /// Attaches an execute handler and an update handler to each DataView command except BestFit,
    /// then captures the PageLength combo box. It relies on RegisterDataViewCommands having already
    /// created that command and its combo box.
    /// </summary>
    public static void BindCommandHandlers(ICommandTarget cmdTarget)
    {
        cmdTarget.RegisterCommandHandlers("GridAutoSearchMode", "DataView",
            new CommandHandler(CmdGridAutoSearchMode),
            new CommandHandler(CmdUpdateGridAutoSearchMode));
        cmdTarget.RegisterCommandHandlers("RefreshData", "DataView",
            new CommandHandler(CmdRefreshData),
            new CommandHandler(CmdUpdateRefreshData));
        cmdTarget.RegisterCommandHandlers("StopRefreshData", "DataView",
            new CommandHandler(CmdStopRefreshData),
            new CommandHandler(CmdUpdateStopRefreshData));
        cmdTarget.RegisterCommandHandlers("ClearResults", "DataView",
            new CommandHandler(CmdClearResults),
            new CommandHandler(CmdUpdateClearResults));
        cmdTarget.RegisterCommandHandlers("PaginalMode", "DataView",
            new CommandHandler(CmdPaginalMode),
            new CommandHandler(CmdUpdatePaginalMode));
        cmdTarget.RegisterCommandHandlers("CachedUpdatesMode", "DataView",
            new CommandHandler(CmdCachedUpdatesMode),
            new CommandHandler(CmdUpdateCachedUpdatesMode));
        cmdTarget.RegisterCommandHandlers("ApplyChanges", "DataView",
            new CommandHandler(CmdApplyChanges),
            new CommandHandler(CmdUpdateApplyChanges));
        cmdTarget.RegisterCommandHandlers("FirstPage", "DataView",
            new CommandHandler(CmdFirstPage),
            new CommandHandler(CmdUpdateFirstPage));
        cmdTarget.RegisterCommandHandlers("PreviousPage", "DataView",
            new CommandHandler(CmdPreviousPage),
            new CommandHandler(CmdUpdatePreviousPage));
        cmdTarget.RegisterCommandHandlers("NextPage", "DataView",
            new CommandHandler(CmdNextPage),
            new CommandHandler(CmdUpdateNextPage));
        cmdTarget.RegisterCommandHandlers("LastPage", "DataView",
            new CommandHandler(CmdLastPage),
            new CommandHandler(CmdUpdateLastPage));
        cmdTarget.RegisterCommandHandlers("CancelChanges", "DataView",
            new CommandHandler(CmdCancelChanges),
            new CommandHandler(CmdUpdateCancelChanges));
        cmdTarget.RegisterCommandHandlers("GridViewMode", "DataView",
            new CommandHandler(CmdGridViewMode),
            new CommandHandler(CmdUpdateGridViewMode));
        cmdTarget.RegisterCommandHandlers("CardViewMode", "DataView",
            new CommandHandler(CmdCardViewMode),
            new CommandHandler(CmdUpdateCardViewMode));
        cmdTarget.RegisterCommandHandlers("NewRow", "DataView",
            new CommandHandler(CmdNewRow),
            new CommandHandler(CmdUpdateNewRow));
        cmdTarget.RegisterCommandHandlers("DeleteRow", "DataView",
            new CommandHandler(CmdDeleteRow),
            new CommandHandler(CmdUpdateDeleteRow));
        cmdTarget.RegisterCommandHandlers("EmptyCell", "DataView",
            new CommandHandler(CmdEmptyCell),
            new CommandHandler(CmdUpdateEmptyCell));
        cmdTarget.RegisterCommandHandlers("PageLength", "DataView",
            new CommandHandler(CmdPageLength),
            new CommandHandler(CmdUpdatePageLength));

        ICommandBarControl command;
        // Only the first combo box among the command's controls is kept, and the break stops the
        // scan once it is found. If there is none, the field is left unchanged.
        using (IEnumerator<ICommandBarControl> enumerator = ServiceManager.Commands.FindCommand("PageLength", "DataView").Controls.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                command = enumerator.Current;
                if (command is ICommandBarComboBox)
                {
                    PageLengthComboBox = command as ICommandBarComboBox;
                    // These are only suggestions; any text typed in the box is still checked by
                    // TrySetPageLength.
                    PageLengthComboBox.AddItem("10");
                    PageLengthComboBox.AddItem("100");
                    PageLengthComboBox.AddItem("1000");
                    break;
                }
            }
        }
    }
    #endregion

    #region CmdUpdate methods

    /// <summary>
    /// Returns the active document's active view control when it is a DataViewControl. It returns
    /// null when there is no active document, window or view, or when the view holds another kind
    /// of control. Handlers call it again each time instead of caching the result, so each call
    /// sees the document active at that moment.
    /// </summary>
    private static DataViewControl GetActiveDataControl()
    {
        IDocument document = ServiceManager.Documents.ActiveDocument;
        if (document != null && document.Window != null && document.Window.ActiveView != null)
        {
            return document.Window.ActiveView.Control as DataViewControl;
        }
        return null;
    }

    /// <summary>
    /// Applies the combo box text as the active control's page length. If TrySetPageLength rejects
    /// it, the box text is reset to the current PageLength before the error is shown. For example,
    /// a control at 100 rows shows "100" again after a rejected entry.
    /// </summary>
    private static void CmdPageLength(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        if (GetActiveDataControl() == null)
            return;
        if (!GetActiveDataControl().TrySetPageLength(PageLengthComboBox.Text))
        {
            PageLengthComboBox.Text = GetActiveDataControl().PageLength.ToString();
            ServiceManager.Messages.ShowError(GetActiveDataControl(), SR.DataViewControl_InvalidPageLength);
        }
    }

    /// <summary>
    /// Enabled only when a data control is active, in paginal mode and not refreshing. The
    /// &amp;&amp; chain stops at the null check, so no property is read on a missing control.
    /// </summary>
    private static void CmdUpdatePageLength(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().PaginalMode && !GetActiveDataControl().IsRefreshing;
    }
    private static void CmdUpdateRefreshData(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanRefreshData;
    }
    /// <summary>
    /// Does not check for a missing control; it relies on CmdUpdateRefreshData enabling the command
    /// only when an active control reports CanRefreshData.
    /// </summary>
    private static void CmdRefreshData(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().RefreshData();
    }
    private static void CmdUpdateStopRefreshData(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanStopRefreshData;
    }
    private static void CmdStopRefreshData(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().StopRefreshData();
    }
    private static void CmdUpdateClearResults(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanClearResults;
    }
    private static void CmdClearResults(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().ClearResults();
    }
    /// <summary>
    /// Enabled whenever a data control is active. Checked mirrors PaginalMode, and sender.Enabled
    /// short-circuits the read, so Checked is false when there is no control.
    /// </summary>
    private static void CmdUpdatePaginalMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = (GetActiveDataControl() != null);
        sender.Checked = sender.Enabled && GetActiveDataControl().PaginalMode;
    }
    /// <summary>
    /// Flips the flag that CmdUpdatePageLength needs set before it enables the page-length box.
    /// </summary>
    private static void CmdPaginalMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().PaginalMode = !GetActiveDataControl().PaginalMode;
    }
    /// <summary>
    /// EndEdit runs first so the edit in progress is ended before ApplyChanges runs; Apply and
    /// Cancel share the CanUpdate() condition for being enabled.
    /// </summary>
    private static void CmdApplyChanges(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().EndEdit();
        GetActiveDataControl().ApplyChanges();
    }
    private static void CmdUpdateApplyChanges(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanUpdate();
    }
    private static void CmdCancelChanges(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().CancelChanges();
    }
    private static void CmdUpdateCancelChanges(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanUpdate();
    }
    /// <summary>
    /// Disabled while the control is refreshing, so this command cannot switch cached updates mode
    /// mid-refresh. Checked mirrors CachedUpdatesMode only while the command is enabled.
    /// </summary>
    private static void CmdUpdateCachedUpdatesMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = (GetActiveDataControl() != null &&
                          !GetActiveDataControl().IsRefreshing);
        sender.Checked = (sender.Enabled && GetActiveDataControl().CachedUpdatesMode);
    }
    /// <summary>
    /// Switches the mode through ToggleCachedUpdatesMode instead of assigning the property, as the
    /// paginal and auto-search handlers do.
    /// </summary>
    private static void CmdCachedUpdatesMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().ToggleCachedUpdatesMode();
    }
    private static void CmdUpdateFirstPage(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanFirstPage();
    }
    private static void CmdFirstPage(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().ShowFirstPage();
    }
    private static void CmdUpdatePreviousPage(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanPrevPage();
    }
    private static void CmdPreviousPage(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().ShowPrevPage();
    }
    /// <summary>
    /// Does nothing when no data control is active.
    /// </summary>
    private static void CmdNextPage(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        if (GetActiveDataControl() != null)
            GetActiveDataControl().ShowNextPage();
    }
    private static void CmdUpdateNextPage(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanNextPage();
    }
    private static void CmdLastPage(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().ShowLastPage();
    }
    private static void CmdUpdateLastPage(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanLastPage();
    }

    /// <summary>
    /// The grid and card items act as a pair of radio options over one CardViewMode flag, and
    /// clicking the item already checked changes nothing. In grid view, sender.Checked is true and
    /// the body is skipped. In card view it is false, and CardViewMode becomes false.
    /// </summary>
    private static void CmdGridViewMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        if (!sender.Checked)
            GetActiveDataControl().CardViewMode = false;
    }
    /// <summary>
    /// Checked is the inverse of CardViewMode, so exactly one of the Grid and Card items is checked
    /// while a control is active.
    /// </summary>
    private static void CmdUpdateGridViewMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null;
        sender.Checked = sender.Enabled && !GetActiveDataControl().CardViewMode;
    }
    private static void CmdCardViewMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        if (!sender.Checked)
            GetActiveDataControl().CardViewMode = true;
    }
    private static void CmdUpdateCardViewMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null;
        sender.Checked = sender.Enabled && GetActiveDataControl().CardViewMode;
    }

    private static void CmdGridAutoSearchMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().AutoSearchMode = !GetActiveDataControl().AutoSearchMode;
    }
    /// <summary>
    /// Disabled in card view, though Checked is still updated there. With no active control,
    /// Checked is not touched and the item keeps its previous checked state.
    /// </summary>
    private static void CmdUpdateGridAutoSearchMode(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && !GetActiveDataControl().CardViewMode;
        if (GetActiveDataControl() != null)
            sender.Checked = GetActiveDataControl().AutoSearchMode;
    }
    private static void CmdUpdateNewRow(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = (GetActiveDataControl() != null && GetActiveDataControl().CanAddNewRow);
    }
    /// <summary>
    /// Adds a row through the navigator's Append button action rather than a dedicated method;
    /// CanAddNewRow gates it.
    /// </summary>
    private static void CmdNewRow(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().DoButtonClick(NavigatorButtonType.Append);
    }
    private static void CmdUpdateDeleteRow(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = (GetActiveDataControl() != null && GetActiveDataControl().CanDeleteRow);
    }
    /// <summary>
    /// Removes through the navigator's Remove button action; the command is enabled only when
    /// CanDeleteRow is true.
    /// </summary>
    private static void CmdDeleteRow(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().DoButtonClick(NavigatorButtonType.Remove);
    }
    /// <summary>
    /// Enabled only when CanEmptyCell() holds for the active control.
    /// </summary>
    private static void CmdUpdateEmptyCell(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        sender.Enabled = GetActiveDataControl() != null && GetActiveDataControl().CanEmptyCell();
    }
    private static void CmdEmptyCell(ICommand sender, ref CommandStatus status, object commandArgs)
    {
        GetActiveDataControl().EmptyCell();
    }
    #endregion
}
