/*
 * Holds the COM class ID of the DBMonitor, which the static constructor sets before calling
 * Initialize, whose body is empty here. UnitTypes declares one private field for each
 * monitor-related type.
 */
namespace JallaRel.Dac.Units {
    using System;
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    using System.Runtime.InteropServices;

    public sealed class DBMonitorIntf {
        
        /// <summary>
        /// Set by the static constructor before any other member runs. GetDBMonitor uses it both to
        /// build the registry path and to create the COM object.
        /// </summary>
        public static Guid Class_DBMonitor;

        static DBMonitorIntf() {
            DBMonitorIntf.Class_DBMonitor = new Guid("{89F49E65-F6E0-11D6-9038-00C02631BDC7}");
            DBMonitorIntf.Initialize();
        }

        public static void Initialize() {
        }

        private sealed class UnitTypes
        {
            private TEventType TEventType;

            private TTracePoint TTracePoint;

            private TSQLParam TSQLParam;

            private TSQLParam[] TSQLParams;

            private TMonitorMessage TMonitorMessage;

            private IDBMonitor IDBMonitor;

            private DbMonitorClass DbMonitorClass;
        }
    }
}
