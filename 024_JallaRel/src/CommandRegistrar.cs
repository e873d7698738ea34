/*
 * Registers the package's menu commands with the command service in one pass, pairing each numeric
 * command id with a name and placing every one in the database group. Each name and the group get
 * the DatabaseProviderModule.ContextPrefix prefix, except names taken from CommandIds, which are
 * used as they stand.
 */
using System;
using Microsoft.VisualStudio;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;

sealed class CommandRegistrar
{
	public static void RegisterCommands()
	{
		// ServiceManager.Commands must implement IVsCommandService, or the cast throws before any
		// command is added.
		IVsCommandService cmdService = (IVsCommandService)ServiceManager.Commands;
		// Only id 936 goes into this standard set; every other id belongs to CommandSetGuid, so an
		// id needs to be unique only within its own set.
		Guid stdCmdSet = VSConstants.GUID_VSStandardCommandSet97;

		Guid cmdSet = CommandGuids.CommandSetGuid;
		string strPrefix = DatabaseProviderModule.ContextPrefix;

		cmdService.AddCommand(cmdSet, 12, strPrefix + ConfigRes.CmdNewConnection, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 6, strPrefix + ConfigRes.CmdNewSqlEditor, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 7, strPrefix + ConfigRes.CmdNewQueryBuilder, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 8, strPrefix + ConfigRes.CmdNewObject, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 24, strPrefix + ConfigRes.CmdDatabaseSecurity, strPrefix + ConfigRes.GroupDatabase);
		// Names from CommandIds get no prefix, unlike the ConfigRes names around them.
		cmdService.AddCommand(cmdSet, 26, CommandIds.CmdDatabaseBackup, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 25, strPrefix + ConfigRes.CmdDatabaseSessions, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 16, strPrefix + ConfigRes.CmdSchemaExport, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 17, strPrefix + ConfigRes.CmdSchemaImport, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 18, CommandIds.CmdTransferData, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 19, CommandIds.CmdCompareData, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 20, strPrefix + ConfigRes.CmdDatabaseDdl, strPrefix + ConfigRes.GroupDatabase);
		// Ids 256 to 258 carry the help entries, numbered apart from the lower database ids.
		cmdService.AddCommand(cmdSet, 256, strPrefix + ConfigRes.CmdHelp, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 257, strPrefix + ConfigRes.CmdHelpAbout, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 258, strPrefix + ConfigRes.CmdHelpFeedback, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 100, CommandIds.CmdRebuildIndex, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 101, CommandIds.CmdRunJob, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(stdCmdSet, 936, CommandIds.CmdAddDbObject, strPrefix + ConfigRes.GroupDatabase);
		cmdService.AddCommand(cmdSet, 395, CommandIds.CmdProjectOptions, strPrefix + ConfigRes.GroupDatabase);
	}
}
