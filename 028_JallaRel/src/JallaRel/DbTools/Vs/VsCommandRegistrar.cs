/*
 * Registers the application's command table with the command service in one static pass: each call
 * pairs a command-set GUID and numeric id with a ConfigRes command key and a ConfigRes group.
 * Three sets are used: the package's own set from GuidList, and Visual Studio's standard 97 and 2K
 * command sets. Commands such as cut, save or the debugger steps are bound to the IDE's built-in
 * ids, while database-specific ones live in the package set. A command is identified by its GUID
 * and id together, so the same number may appear under different sets.
 */
using System;
using Microsoft.VisualStudio;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.Vs
{
#pragma warning disable

	/// <summary>
	/// Holds only the static RegisterCommands and keeps no instance state.
	/// </summary>
	sealed class VsCommandRegistrar
	{
		/// <summary>
		/// ServiceManager.Commands must be an IVsCommandService; otherwise the cast throws
		/// InvalidCastException before any command is added.
		/// </summary>
		public static void RegisterCommands()
		{
			IVsCommandService p_rgCommands = (IVsCommandService)ServiceManager.Commands;

			// The three local GUIDs are passed as the first argument below, and the one a line
			// passes decides whether its id belongs to the IDE's standard 97 set, the IDE's 2K
			// set, or this package's set.
			Guid guidStandardCmdSet = VSConstants.GUID_VSStandardCommandSet97;
			Guid guidVsStd2KCmdId = VSConstants.VSStd2K;
			Guid guidCmdSet = GuidList.guidDbToolsCmdSet;

			// Compile, new-connection, editor, query, object, connection combo and transaction
			// commands live in the package set. Id 16 here does not clash with Cut's 16 under the
			// standard set, nor 17 with Delete's 17, because the GUIDs differ.
			p_rgCommands.AddCommand(guidCmdSet, 544, ConfigRes.CmdCompileObject, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 545, ConfigRes.CmdCompileObjectDebug, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 12, ConfigRes.CmdNewConnection, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 6, ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 7, ConfigRes.CmdNewQueryBuilder, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 8, ConfigRes.CmdNewObject, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 16, ConfigRes.CmdConnectionsCombo, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 17, ConfigRes.CmdBeginTrans, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 18, ConfigRes.CmdCommitTrans, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 19, ConfigRes.CmdRollbackTrans, ConfigRes.GroupStandard);
			// Next and previous document and rename reuse standard-set ids, while their doc-view
			// counterparts and the refresh commands use the package set, all under GroupStandard.
			p_rgCommands.AddCommand(guidStandardCmdSet, 628, ConfigRes.CmdNextDocument, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 562, ConfigRes.CmdNextDocView, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 629, ConfigRes.CmdPrevDocument, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 563, ConfigRes.CmdPrevDocView, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 560, ConfigRes.CmdRefresh, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 338, ConfigRes.CmdRename, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 561, ConfigRes.CmdStopRefresh, ConfigRes.GroupStandard);

			// From here to the next blank line every command is placed in GroupDocument, and its
			// ids, 48 through 69, all belong to the package set.
			p_rgCommands.AddCommand(guidCmdSet, 69, ConfigRes.CmdDescription, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 54, ConfigRes.CmdExecPlan, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 48, ConfigRes.CmdExecute, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 65, ConfigRes.CmdFirstStep, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 53, ConfigRes.CmdHistory, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 52, ConfigRes.CmdNext, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 66, ConfigRes.CmdNextStep, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 50, ConfigRes.CmdParameters, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 51, ConfigRes.CmdPrev, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 67, ConfigRes.CmdPreviousStep, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 68, ConfigRes.CmdProperties, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 64, ConfigRes.CmdRefreshPlan, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 49, ConfigRes.CmdStopExecution, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 55, ConfigRes.CmdRedirectDataToOutput, ConfigRes.GroupDocument);

			// Output, grouping, join, tabbed-editor and sort commands are package-set ids 80 to 90
			// but are placed back in GroupStandard.
			p_rgCommands.AddCommand(guidCmdSet, 90, ConfigRes.CmdAddToOutput, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 82, ConfigRes.CmdGroupBy, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 83, ConfigRes.CmdLeftJoin, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 84, ConfigRes.CmdRightJoin, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 85, ConfigRes.CmdShowTabbedEditor, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 80, ConfigRes.CmdSortAsc, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 81, ConfigRes.CmdSortDesc, ConfigRes.GroupStandard);

			// Every GroupDataView command uses the package set with ids 29 to 47. Ids 29, 31 and
			// 43 also appear under the standard set for Redo, SelectAll and Undo, which works
			// because the GUID differs.
			p_rgCommands.AddCommand(guidCmdSet, 36, ConfigRes.CmdApplyChanges, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 35, ConfigRes.CmdCachedUpdatesMode, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 37, ConfigRes.CmdCancelChanges, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 45, ConfigRes.CmdCardViewMode, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 33, ConfigRes.CmdClear, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 31, ConfigRes.CmdDelRow, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 29, ConfigRes.CmdEmptyCell, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 34, ConfigRes.CmdExportData, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 39, ConfigRes.CmdFirstPage, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 46, ConfigRes.CmdGridViewMode, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 43, ConfigRes.CmdLastPage, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 30, ConfigRes.CmdNewRow, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 42, ConfigRes.CmdNextPage, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 41, ConfigRes.CmdPageLengthCombo, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 38, ConfigRes.CmdPaginalMode, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 40, ConfigRes.CmdPrevPage, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 32, ConfigRes.CmdRefreshData, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 44, ConfigRes.CmdStopRefreshData, ConfigRes.GroupDataView);
			p_rgCommands.AddCommand(guidCmdSet, 47, ConfigRes.CmdAutoSearchMode, ConfigRes.GroupDataView);

			// Column, constraint and index editing commands use package ids 304 to 317 and sit in
			// GroupDocument.
			p_rgCommands.AddCommand(guidCmdSet, 307, ConfigRes.CmdDeleteColumn, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 317, ConfigRes.CmdDeleteConstraint, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 312, ConfigRes.CmdDeleteIndex, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 304, ConfigRes.CmdEditColumn, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 314, ConfigRes.CmdEditConstraint, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 310, ConfigRes.CmdEditIndex, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 306, ConfigRes.CmdInsertColumn, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 309, ConfigRes.CmdMoveDownColumn, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 308, ConfigRes.CmdMoveUpColumn, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 305, ConfigRes.CmdNewColumn, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 315, ConfigRes.CmdNewForeignKey, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 311, ConfigRes.CmdNewIndex, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 316, ConfigRes.CmdNewPrimaryKey, ConfigRes.GroupDocument);
			// Relation and table removal and column select and unselect return to GroupStandard
			// with package ids 91 to 94.
			p_rgCommands.AddCommand(guidCmdSet, 94, ConfigRes.CmdRemoveRelation, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 93, ConfigRes.CmdRemoveTable, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 91, ConfigRes.CmdSelectAllColumns, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 92, ConfigRes.CmdUnSelectAllColumns, ConfigRes.GroupStandard);

			// Every debugger command is taken from the standard 97 set and placed in
			// GroupDebugger, so these entries map onto the IDE's own debugging ids rather than new
			// ones.
			p_rgCommands.AddCommand(guidStandardCmdSet, 295, ConfigRes.CmdDebugRun, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 179, ConfigRes.CmdDebugStop, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 180, ConfigRes.CmdDebugBreak, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 248, ConfigRes.CmdDebugStepInto, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 249, ConfigRes.CmdDebugStepOver, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 250, ConfigRes.CmdDebugStepOut, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 243, ConfigRes.CmdDebugCallStack, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 241, ConfigRes.CmdDebugWatches, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 257, ConfigRes.CmdDebugBreakpoints, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 296, ConfigRes.CmdDebugRestart, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 251, ConfigRes.CmdRunToCursor, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 375, ConfigRes.CmdInsertBreakpoint, ConfigRes.GroupDebugger);
			p_rgCommands.AddCommand(guidStandardCmdSet, 252, ConfigRes.CmdAddWatch, ConfigRes.GroupDebugger);

			// GotoDefinition is the only standard-set entry in this GroupDocument block; the rest
			// are package-set ids.
			p_rgCommands.AddCommand(guidCmdSet, 391, ConfigRes.CmdDesignSql, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 394, ConfigRes.CmdExecuteCurrent, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 392, ConfigRes.CmdExecuteSelection, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidStandardCmdSet, 935, ConfigRes.CmdGotoDefinition, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 390, ConfigRes.CmdInsertSql, ConfigRes.GroupDocument);
			p_rgCommands.AddCommand(guidCmdSet, 384, ConfigRes.CmdSyncDocOutline, ConfigRes.GroupDocument);

			// File commands all come from the standard 97 set under GroupStandard.
			p_rgCommands.AddCommand(guidStandardCmdSet, 221, ConfigRes.CmdFileNewFile, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 222, ConfigRes.CmdOpenFile, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 223, ConfigRes.CmdFileClose, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 217, ConfigRes.CmdFileProjectOpen, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 219, ConfigRes.CmdFileCloseProject, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 331, ConfigRes.CmdSaveFile, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 226, ConfigRes.CmdFileSaveAs, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 224, ConfigRes.CmdSaveAll, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 27, ConfigRes.CmdFilePrint, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 1081, ConfigRes.CmdFileMoveToProject, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 229, ConfigRes.CmdExit, ConfigRes.GroupStandard);

			// Editing commands mix three sets: clipboard, undo, redo and find commands from the
			// standard 97 set, template insertion and surround-with from the package set, and the
			// member-list, parameter-info, quick-info and complete-word commands from the 2K set.
			p_rgCommands.AddCommand(guidStandardCmdSet, 16, ConfigRes.CmdCut, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 15, ConfigRes.CmdCopy, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 26, ConfigRes.CmdPaste, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 17, ConfigRes.CmdDelete, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 43, ConfigRes.CmdUndo, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 29, ConfigRes.CmdRedo, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 31, ConfigRes.CmdSelectAll, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 97, ConfigRes.CmdEditFind, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 230, ConfigRes.CmdEditReplace, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 277, ConfigRes.CmdFindInFiles, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 278, ConfigRes.CmdReplaceInFiles, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 231, ConfigRes.CmdEditGoto, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 386, ConfigRes.CmdEditInsertTemplate, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 387, ConfigRes.CmdEditSurroundWith, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidVsStd2KCmdId, 108, ConfigRes.CmdEditListMembers, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidVsStd2KCmdId, 104, ConfigRes.CmdEditParameterInfo, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidVsStd2KCmdId, 116, ConfigRes.CmdEditQuickInfo, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidVsStd2KCmdId, 107, ConfigRes.CmdEditCompleteWord, ConfigRes.GroupStandard);

			// Freeze, the explorer, data and LOB windows, find results and database find use
			// package ids, while the error list, document outline, object view, project manager
			// and properties views use the standard 97 set.
			p_rgCommands.AddCommand(guidCmdSet, 21, ConfigRes.CmdFreezeView, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 289, ConfigRes.CmdViewExplorer, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 290, ConfigRes.CmdViewDataWindow, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 291, ConfigRes.CmdViewLobViewer, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 236, ConfigRes.CmdViewErrorList, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 239, ConfigRes.CmdViewDocOutline, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 599, ConfigRes.CmdViewObjectView, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 234, ConfigRes.CmdViewProjectManager, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 28, ConfigRes.CmdViewProperties, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 292, ConfigRes.CmdViewFindObjectResults, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 293, ConfigRes.CmdDatabaseFind, ConfigRes.GroupStandard);

			// Deploy, deploy order, add connection, exclude, cancel and export project commands
			// use package ids 512 to 521, while adding a new file, an existing file or a folder
			// reuses standard 97 ids.
			p_rgCommands.AddCommand(guidCmdSet, 513, ConfigRes.CmdProjectDeploy, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 512, ConfigRes.CmdProjectDeployOrder, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 518, ConfigRes.CmdProjectAddConnection, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 220, ConfigRes.CmdProjectAddNewFile, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 244, ConfigRes.CmdProjectAddExFile, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidStandardCmdSet, 245, ConfigRes.CmdProjectAddFolder, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 520, ConfigRes.CmdProjectExclude, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 514, ConfigRes.CmdProjectCancelDeploy, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 521, ConfigRes.CmdProjectExportToScript, ConfigRes.GroupStandard);

			// Tools options is bound to a standard 97 id.
			p_rgCommands.AddCommand(guidStandardCmdSet, 264, ConfigRes.CmdToolsOptions, ConfigRes.GroupStandard);

			// Package ids 256 to 259 are registered under ConfigRes.Design, Text, Data and Plan,
			// which lack the Cmd prefix carried by every other key here.
			p_rgCommands.AddCommand(guidCmdSet, 256, ConfigRes.Design, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 257, ConfigRes.Text, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 258, ConfigRes.Data, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidCmdSet, 259, ConfigRes.Plan, ConfigRes.GroupStandard);

			// F1 help maps to the standard 97 set.
			p_rgCommands.AddCommand(guidStandardCmdSet, 377, ConfigRes.CmdF1Help, ConfigRes.GroupStandard);

			// Copy full path and browse-to-file use 2K-set ids and close the table. Nothing is
			// returned, and a second call would pass every pair to AddCommand again.
			p_rgCommands.AddCommand(guidVsStd2KCmdId, 1610, ConfigRes.CmdCopyFullPath, ConfigRes.GroupStandard);
			p_rgCommands.AddCommand(guidVsStd2KCmdId, 1642, ConfigRes.CmdBrowseToFile, ConfigRes.GroupStandard);
		}
	}
}
