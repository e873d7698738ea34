/*
 * Holds the numeric command IDs of the Oracle command set, which VsCommandTable pairs with
 * guidDbToolsOracleCmdSet when it registers commands, plus an OraUICommands.SetupUI method whose
 * body is empty.
 */
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows;
using Microsoft.VisualStudio;
using JallaRel.DbTools.Vs;
using JallaRel.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Oracle
{
    internal sealed class OraUICommands
    {
        /// <summary>
        /// Empty body; calling it has no effect.
        /// </summary>
        public static void SetupUI()
        {
        }
    }

    /// <summary>
    /// A command is identified by its set GUID plus one of these IDs, so each value must stay
    /// distinct within the set.
    /// </summary>
    internal sealed class CmdID
    {
        public const int NewSql					= 0x6;
        public const int NewQuery				= 0x7;
        public const int NewObject				= 0x8;
        public const int AddConnection			= 0xC;
        public const int SchemaExport			= 0x10;
        public const int SchemaImport			= 0x11;
        public const int ExportUtility			= 0x12;
        public const int ImportUtility			= 0x13;
        public const int GenerateDdl			= 0x14;
        public const int SecurityManager		= 0x18;
        public const int SessionManager			= 0x19;
        public const int EventMonitor			= 0x1A;
        public const int NewCheckContraint		= 0x64;
        public const int NewUniqueKey			= 0x65;
        public const int Help					= 0x100;
        public const int About					= 0x101;
        public const int Feedback				= 0x102;
        public const int ToggleDefinition		= 0x18B;
        public const int ProjectGenSqlPRunScript= 0x200;
    }
}
