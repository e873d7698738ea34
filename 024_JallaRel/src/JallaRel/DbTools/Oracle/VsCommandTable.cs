/*
 * Registers the Oracle tool's commands with the command service from ServiceManager.Commands,
 * giving each a display name and a group name. All but one use the Oracle command set GUID with
 * IDs from CmdID; the go-to-declaration item reuses the IDE's standard GotoDecl command instead.
 * Every command goes into the same group, the context prefix plus GroupDatabase, and the order of
 * registration follows the menu sections marked below.
 */
using System;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio;
using IVsCommandService = JallaRel.DbTools.Vs.IVsCommandService;
using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.Oracle
{
    internal sealed class VsCommandTable
    {
        public static void InitializeTable()
        {
            // Explicit cast: a non-null service of another type throws InvalidCastException here,
            // before any command is added.
            IVsCommandService vsCommandService = (IVsCommandService)JallaRel.DbTools.ServiceManager.Commands;

            Guid guidStdCmdSet = VSConstants.GUID_VSStandardCommandSet97;
            // GotoDecl from the standard 97 command set is registered under that set's GUID rather
            // than an Oracle CmdID, for the SQL editor's declaration item.
            int stdCmdId = (int)VSConstants.VSStd97CmdID.GotoDecl;
            Guid guidDbToolsCmdSet = GuidList.guidDbToolsOracleCmdSet;

            // Prepended to most display names and to every group name; labels taken from
            // OracleConfigRes are passed without it.
            string prefix = DatabaseProviderModule.ContextPrefix;

            // DbTools.Oracle menu group
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.AddConnection,
                prefix + ConfigRes.CmdNewConnection, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.NewSql,
                prefix + ConfigRes.CmdNewSqlEditor, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.NewQuery,
                prefix + ConfigRes.CmdNewQueryBuilder, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.NewObject,
                prefix + ConfigRes.CmdNewObject, prefix + ConfigRes.GroupDatabase);

            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.SecurityManager,
                prefix + ConfigRes.CmdDatabaseSecurity, prefix + ConfigRes.GroupDatabase);
            // This label comes from OracleConfigRes without the prefix, as do the utility export
            // and import labels, the constraint wizards and the editor items below.
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.EventMonitor,
                OracleConfigRes.CmdEventMonitor, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.SessionManager,
                prefix + ConfigRes.CmdDatabaseSessions, prefix + ConfigRes.GroupDatabase);

            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.SchemaExport,
                prefix + ConfigRes.CmdSchemaExport, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.SchemaImport,
                prefix + ConfigRes.CmdSchemaImport, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.ExportUtility,
                OracleConfigRes.CmdDatabaseUtilityExport, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.ImportUtility,
                OracleConfigRes.CmdDatabaseUtilityImport, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.GenerateDdl,
                prefix + ConfigRes.CmdDatabaseDdl, prefix + ConfigRes.GroupDatabase);

            // The help, about and feedback entries share the database group with all other
            // commands.
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.Help,
                prefix + ConfigRes.CmdHelp, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.About,
                prefix + ConfigRes.CmdHelpAbout, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.Feedback,
                prefix + ConfigRes.CmdHelpFeedback, prefix + ConfigRes.GroupDatabase);


            // DbTools.Oracle Constraint Wizards group
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.NewCheckContraint,
                OracleConfigRes.CmdNewCheckConstraint, prefix + ConfigRes.GroupDatabase);
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.NewUniqueKey,
                OracleConfigRes.CmdNewUniqueKey, prefix + ConfigRes.GroupDatabase);

            // SQL Editor Declaration item
            vsCommandService.AddCommand(guidStdCmdSet, stdCmdId,
                OracleConfigRes.CmdGotoDeclaration, prefix + ConfigRes.GroupDatabase);
            // Registered in the Oracle set with CmdID.ToggleDefinition, right after the standard
            // GotoDecl entry; both use unprefixed OracleConfigRes labels.
            vsCommandService.AddCommand(guidDbToolsCmdSet, CmdID.ToggleDefinition,
                OracleConfigRes.CmdToggleDefinition, prefix + ConfigRes.GroupDatabase);
           
        }
    }
}
