/*
 * Supplies transaction trace codes and helpers for the SQL monitor. GetComponentID derives a
 * numeric ID for a component, GetComponentName uses that ID in a fallback display name, and
 * ConcatWith joins non-empty strings. The static constructor calls Initialize, which sets
 * ShowDebugFormProc to null.
 */
namespace JallaRel.Dac.Units {
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    using System.Runtime.InteropServices;

    public sealed partial class DASQLMonitor {
        
        public const byte teStart = 1;

        public const byte teCommit = 2;

        public const byte teRollback = 3;

        static DASQLMonitor() {
            DASQLMonitor.Initialize();
        }

        /// <summary>
        /// A null component gives 0. Otherwise the hash code is used, and datasets and SQL
        /// components also mix in their connection's ID.
        /// </summary>
        public static uint GetComponentID(global::System.ComponentModel.Component Component) {
            uint result;
            if (Component == null) {
                result = 0;
            } else {
                // The int hash is reinterpreted as unsigned, so -1 becomes 0xFFFFFFFF.
                result = (uint)Component.GetHashCode();
            }
            // A zero ID skips the mixing, so a null component or one hashing to 0 stays 0.
            if (result != 0) {
                // XOR with the connection's transformed ID makes one component report different
                // IDs under different connections.
                if (Component is TCustomDADataSet) {
                    result = result ^ (uint)MemUtils.Reverse4((int)GetComponentID((Component as TCustomDADataSet).Connection));
                } else if (Component is TCustomDASQL) {
                    result = result ^ (uint)MemUtils.Reverse4((int)GetComponentID((Component as TCustomDASQL).Connection));
                }
            }
            return result;
        }

        public static string GetComponentName(global::System.ComponentModel.Component Component) {
            string result;
            // The component's own Name is used whenever the comparison against an empty string is
            // nonzero.
            if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(TComponentHelper.get_Name(Component), "") != 0) {
                result = TComponentHelper.get_Name(Component);
            } else {
                // The fallback is the class name followed by the ID as eight hex digits after a
                // dollar sign, so an ID of 255 yields "($000000FF)".
                result = Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)Component)) + " ($" + Borland.Vcl.Units.SysUtils.IntToHex((long)(ulong)GetComponentID(Component), 8) + ")";
            }
            return result;
        }

        /// <summary>
        /// A null array yields "". Null or empty entries are skipped, and the separator only goes
        /// between kept entries, so {"a", "", "b"} joined with ", " gives "a, b".
        /// </summary>
        internal static string ConcatWith([In] string[] Args, [In] string AConcatWith) {
            string result = "";
            int count = Args != null ? Args.Length : 0;
            for (int i = 0; i < count; i++) {
                if (!string.IsNullOrEmpty(Args[i])) {
                    if (!string.IsNullOrEmpty(result)) {
                        result = result + AConcatWith + Args[i];
                    } else {
                        result = Args[i];
                    }
                }
            }
            return result;
        }

        public static void Initialize() {
            // Leaves the debug-form callback unset until some caller assigns one.
            DASQLMonitor.ShowDebugFormProc = null;
        }

        private sealed class UnitTypes
        {
            private TDATraceFlag TDATraceFlag;

            private TDATraceFlags TDATraceFlags;

            private TMonitorOption TMonitorOption;

            private TMonitorOptions TMonitorOptions;

            private TOnSQLEvent TOnSQLEvent;
        }
    }
}
