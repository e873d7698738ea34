/*
 * Registers the MySQL provider's commands with the command service under one command-set GUID.
 * Each command takes a numeric id and a name, and all of them go into the database group.
 * InitializeTable casts ServiceManager.Commands to IVsCommandService, so it must run only after a
 * command service of that type is installed, or the cast throws.
 */
using System;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;


namespace JallaRel.DbTools.MySql
{
  internal sealed class VsCommandTable
  {
    #region Funciones públicas
    public static void InitializeTable()
    {
      IVsCommandService commands = (IVsCommandService) ServiceManager.Commands;

      Guid commandSetGuid = GuidList.guidDbToolsMySqlCmdSet;

      // The context prefix is prepended both to command names taken from ConfigRes and to the
      // group name, keeping these registrations apart from other providers'.
      string prefix = DatabaseProviderModule.ContextPrefix;
      //Herramientas SQL
      commands.AddCommand(commandSetGuid, 12, prefix + ConfigRes.CmdNewConnection, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 6, prefix + ConfigRes.CmdNewSqlEditor, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 7, prefix + ConfigRes.CmdNewQueryBuilder, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 8, prefix + ConfigRes.CmdNewObject, prefix + ConfigRes.GroupDatabase);
      // This command, like Maintenance, Flush, Variables, Services and DeployEngine, is registered
      // under a bare literal name without the prefix, although its group still carries it.
      commands.AddCommand(commandSetGuid, 48, "NewDatabase", prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 24, prefix + ConfigRes.CmdDatabaseSecurity, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 25, prefix + ConfigRes.CmdDatabaseSessions, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 16, prefix + ConfigRes.CmdSchemaExport, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 17, prefix + ConfigRes.CmdSchemaImport, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 18, prefix + ConfigRes.CmdDatabaseDdl, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 49, "Maintenance", prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 50, "Flush", prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 51, "Variables", prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 52, "Services", prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 64, "DeployEngine", prefix + ConfigRes.GroupDatabase);
      // Help, feedback and about are registered as ids 256, 258 and 257; registration order does
      // not need to follow id order.
      commands.AddCommand(commandSetGuid, 256, prefix + ConfigRes.CmdHelp, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 258, prefix + ConfigRes.CmdHelpFeedback, prefix + ConfigRes.GroupDatabase);
      commands.AddCommand(commandSetGuid, 257, prefix + ConfigRes.CmdHelpAbout, prefix + ConfigRes.GroupDatabase);
    }
    #endregion
  }
}
