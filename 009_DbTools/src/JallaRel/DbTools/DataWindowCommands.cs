/*
 * Creates the data window's commands in the global command service and connects each one to a
 * click handler and an update handler that act on one DataViewControl held in a static field.
 * SetupUI declares the commands. RegisterHandlers stores the control and binds the handler pairs.
 * Each handler reads that field, so RegisterHandlers must run before any of them fires. Update
 * handlers set Enabled and Checked from the control's current state, and click handlers pass the
 * action on to the control.
 */
using JallaRel.DbTools.Utils;
using DevExpress.XtraEditors;

namespace JallaRel.DbTools
{
    class DataWindowCommands
    {
        /// <summary>
        /// This is shared by every handler and is set only in RegisterHandlers. Each call replaces
        /// it, so the most recently registered window receives all commands.
        /// </summary>
        private static DataViewControl _dataWindow;

        /// <summary>
        /// Every command goes into the standard group and the data-window category, with text and
        /// tooltip taken from resources. The last integer is passed straight through to AddCommand.
        /// New row, delete row, empty cell and observer pass -1 there.
        /// </summary>
        public static void SetupUI()
        {
            ServiceManager.Commands.AddCommand(ConfigRes.CmdRefreshData, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.RefreshDataCmdText, SR.RefreshDataCmdToolTip, 207);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdStopRefreshData, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.StopRefreshDataCmdText, SR.StopRefreshDataCmdToolTip, 208);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdClear, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.ClearCmdText, SR.ClearCmdToolTip, 1000);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdCachedUpdatesMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.CachedUpdatesModeCmdText, SR.CachedUpdatesModeCmdToolTip, 1003);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdApplyChanges, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.ApplyChangesCmdText, SR.ApplyChangesCmdToolTip, 1001);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdCancelChanges, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.CancelChangesCmdText, SR.CancelChangesCmdToolTip, 1002);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdPaginalMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.PaginalModeCmdText, SR.PaginalModeCmdToolTip, 1005);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdFirstPage, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.FirstPageCmdText, SR.FirstPageCmdToolTip, 1006);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdPrevPage, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.PrevPageCmdText, SR.PrevPageCmdToolTip, 1009);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdNextPage, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.NextPageCmdText, SR.NextPageCmdToolTip, 1008);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdLastPage, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.LastPageCmdText, SR.LastPageCmdToolTip, 1007);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdGridViewMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.SwitchToGridViewCmdText, SR.SwitchToGridViewCmdToolTip, 1016);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdCardViewMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.SwitchToCardViewCmdText, SR.SwitchToCardViewCmdToolTip, 1017);
            // Auto-search is the only command declared with the two extra boolean arguments.
            ServiceManager.Commands.AddCommand(ConfigRes.CmdAutoSearchMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.AutoSearchModeCmdText, SR.AutoSearchModeCmdToolTip, 1018, true, false);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdExportData, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.ExportDataCmdText, SR.ExportDataCmdToolTip, 1004);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdNewRow, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.NewRowCmdText, SR.NewRowCmdToolTip, -1);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdDelRow, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.DelRowCmdText, SR.DelRowCmdToolTip, -1);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdEmptyCell, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.EmptyCellCmdText, SR.EmptyCellCmdToolTip, -1);
            ServiceManager.Commands.AddCommand(ConfigRes.CmdObserverMode, ConfigRes.GroupStandard, ConfigRes.CategoryDataWindow,
                SR.ObserverCmdText, SR.ObserverCmdToolTip, -1);
        }

        /// <summary>
        /// Each command declared in SetupUI gets exactly one handler pair here, found by the same
        /// command id and group.
        /// </summary>
        public static void RegisterHandlers(ICommandTarget commandTarget)
        {
            // The cast runs before any handler is bound. A target that is not a DataViewControl
            // throws here and leaves no command wired.
            _dataWindow = (DataViewControl)commandTarget;

            commandTarget.RegisterCommandHandlers(ConfigRes.CmdAutoSearchMode, ConfigRes.GroupStandard,
                AutoSearchModeClicked, AutoSearchModeUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdRefreshData, ConfigRes.GroupStandard,
                RefreshDataClicked, RefreshDataUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdStopRefreshData, ConfigRes.GroupStandard,
                StopRefreshDataClicked, StopRefreshDataUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdClear, ConfigRes.GroupStandard,
                ClearResultsClicked, ClearResultsUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdPaginalMode, ConfigRes.GroupStandard,
                PaginalModeClicked, PaginalModeUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdCachedUpdatesMode, ConfigRes.GroupStandard,
                CachedUpdatesModeClicked, CachedUpdatesModeUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdApplyChanges, ConfigRes.GroupStandard,
                ApplyChangesClicked, ApplyChangesUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdFirstPage, ConfigRes.GroupStandard,
                FirstPageClicked, FirstPageUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdPrevPage, ConfigRes.GroupStandard,
                PrevPageClicked, PrevPageUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdNextPage, ConfigRes.GroupStandard,
                NextPageClicked, NextPageUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdLastPage, ConfigRes.GroupStandard,
                LastPageClicked, LastPageUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdCancelChanges, ConfigRes.GroupStandard,
                CancelChangesClicked, CancelChangesUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdGridViewMode, ConfigRes.GroupStandard,
                GridViewModeClicked, GridViewModeUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdCardViewMode, ConfigRes.GroupStandard,
                CardViewModeClicked, CardViewModeUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdExportData, ConfigRes.GroupStandard,
                ExportDataClicked, ExportDataUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdObserverMode, ConfigRes.GroupStandard,
                ObserverModeClicked, ObserverModeUpdate);

            commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewRow, ConfigRes.GroupStandard,
                NewRowClicked, NewRowUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDelRow, ConfigRes.GroupStandard,
                DelRowClicked, DelRowUpdate);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdEmptyCell, ConfigRes.GroupStandard,
                EmptyCellClicked, EmptyCellUpdate);
        }

        private static void CopyUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanCopy;
        }

        private static void CopyClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.Copy();
        }

        private static void PasteUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanPaste;
        }

        private static void PasteClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.Paste();
        }

        private static void RefreshDataUpdate(ICommand command, ref CommandStatus status)
        {
            // Refresh and stop-refresh take their enabled state from separate control properties,
            // so the two buttons follow the control's refresh state independently.
            command.Enabled = _dataWindow.CanRefreshData;
        }

        private static void RefreshDataClicked(ICommand command, ref CommandStatus status)
        {
            // Only starts the refresh. Stopping is a separate command routed to StopRefreshData.
            _dataWindow.StartRefreshData();
        }

        private static void StopRefreshDataUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanStopRefreshData;
        }

        private static void StopRefreshDataClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.StopRefreshData();
        }

        private static void ClearResultsUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanClearResults;
        }

        private static void ClearResultsClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.ClearResults();
        }

        private static void PaginalModeUpdate(ICommand command, ref CommandStatus status)
        {
            // Enabled is set to true first, so Checked then simply mirrors PaginalMode.
            command.Enabled = true;
            command.Checked = command.Enabled && _dataWindow.PaginalMode;
        }

        private static void PaginalModeClicked(ICommand command, ref CommandStatus status)
        {
            // Only the mode is flipped here. The checked mark follows on the next update pass,
            // when PaginalModeUpdate reads the new value.
            _dataWindow.PaginalMode = !_dataWindow.PaginalMode;
        }

        private static void ApplyChangesClicked(ICommand command, ref CommandStatus status)
        {
            // EndEdit is called before ApplyChanges so that any edit still in progress is ended
            // before the changes are applied.
            _dataWindow.EndEdit();
            _dataWindow.ApplyChanges();
        }

        private static void ApplyChangesUpdate(ICommand command, ref CommandStatus status)
        {
            // Apply and cancel both use CanUpdate, so they are always enabled or disabled
            // together.
            command.Enabled = _dataWindow.CanUpdate();
        }

        private static void CancelChangesClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.CancelChanges();
        }

        private static void CancelChangesUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanUpdate();
        }

        private static void CachedUpdatesModeClicked(ICommand command, ref CommandStatus status)
        {
            // Toggling goes through a control method rather than a setter. The update handler then
            // reads CachedUpdatesMode back to show the check mark.
            _dataWindow.ToggleCachedUpdatesMode();
        }

        private static void CachedUpdatesModeUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = true;
            command.Checked = _dataWindow.CachedUpdatesMode;
        }

        private static void FirstPageClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.ShowFirstPage();
        }

        private static void FirstPageUpdate(ICommand command, ref CommandStatus status)
        {
            // Each page-navigation command is enabled by its matching Can...Page query. First,
            // previous, next and last are therefore greyed out independently, for example first
            // and previous on the opening page if the control reports them unavailable there.
            command.Enabled = _dataWindow.CanFirstPage();
        }

        private static void PrevPageClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.ShowPrevPage();
        }

        private static void NextPageClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.ShowNextPage();
        }

        private static void NextPageUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanNextPage();
        }

        private static void LastPageClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.ShowLastPage();
        }

        private static void LastPageUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanLastPage();
        }

        private static void PrevPageUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanPrevPage();
        }

        private static void ExportDataClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.ExportData();
        }

        private static void ExportDataUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanExportData();
        }

        private static void ObserverModeClicked(ICommand command, ref CommandStatus status)
        {
            // The command itself is handed to the control, unlike the other click handlers, so the
            // control can work with the command while toggling.
            _dataWindow.ToggleObserverMode(command);
        }

        private static void ObserverModeUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = true;
            // The checked state comes from the global options store rather than from the control.
            // The unboxing cast throws if the stored "ObserverMode" value is null or not a bool.
            command.Checked = (bool)ServiceManager.Options.GetValue("ObserverMode");
        }

        private static void GridViewModeClicked(ICommand command, ref CommandStatus status)
        {
            // Grid and card commands act as a pair: grid is checked when CardViewMode is false,
            // and card is checked when it is true. Clicking the mode that is already checked
            // writes nothing. For example, in card view the grid command is unchecked, so clicking
            // it sets CardViewMode to false, and the next update checks grid and unchecks card.
            if (!command.Checked) //avoid to check twice
                _dataWindow.CardViewMode = false;
        }

        private static void GridViewModeUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = true;
            // Since Enabled is forced to true just above, Checked equals the negation of
            // CardViewMode.
            command.Checked = command.Enabled && !_dataWindow.CardViewMode;
        }

        private static void CardViewModeClicked(ICommand command, ref CommandStatus status)
        {
            if (!command.Checked) //avoid to check twice
                _dataWindow.CardViewMode = true;
        }

        private static void CardViewModeUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = true;
            command.Checked = command.Enabled && _dataWindow.CardViewMode;
        }

        private static void AutoSearchModeClicked(ICommand command, ref CommandStatus status)
        {
            // The check mark is set right away because AutoSearchModeUpdate only sets Enabled and
            // never Checked.
            _dataWindow.AutoSearchMode = !_dataWindow.AutoSearchMode;
            command.Checked = _dataWindow.AutoSearchMode;
        }

        private static void AutoSearchModeUpdate(ICommand command, ref CommandStatus status)
        {
            // Auto-search can only be used in grid view. Switching to card view disables the
            // command but leaves its checked state as it was.
            command.Enabled = !_dataWindow.CardViewMode;
        }

        private static void NewRowUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanAddNewRow;
        }

        private static void NewRowClicked(ICommand command, ref CommandStatus status)
        {
            // Adding a row goes through DoButtonClick with the DevExpress navigator button type
            // Append instead of a dedicated control method.
            _dataWindow.DoButtonClick(NavigatorButtonType.Append);
        }

        private static void DelRowUpdate(ICommand command, ref CommandStatus status)
        {
            command.Enabled = _dataWindow.CanDeleteRow;
        }

        private static void DelRowClicked(ICommand command, ref CommandStatus status)
        {
            // Deleting uses the same DoButtonClick path with Remove. Whether a row may go is
            // decided by CanDeleteRow in the update handler.
            _dataWindow.DoButtonClick(NavigatorButtonType.Remove);
        }


        private static void EmptyCellUpdate(ICommand command, ref CommandStatus status)
        {
            // Emptying a cell is gated by the control's CanEmptyCell query, which is checked on
            // every update pass.
            command.Enabled = _dataWindow.CanEmptyCell();
        }

        private static void EmptyCellClicked(ICommand command, ref CommandStatus status)
        {
            _dataWindow.EmptyCell();
        }
    }
}
