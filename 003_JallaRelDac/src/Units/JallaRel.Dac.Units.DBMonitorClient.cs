/*
 * Finds and connects to the external DBMonitor. WhereMonitor reads the monitor's path from the
 * registry, HasMonitor checks that the file exists, and GetDBMonitor creates the COM object
 * registered under Class_DBMonitor. GetDBMonitorVersion combines these and turns any failure into
 * the text "not available".
 */
namespace JallaRel.Dac.Units {
    using System;
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;

    public sealed class DBMonitorClient {
        
        static DBMonitorClient() {
            DBMonitorClient.Initialize();
        }

        public static string WhereMonitor() {
            // Reads the value "Self" with an empty section name, defaulting to an empty string.
            // The finally block frees the registry object even if the read throws.
            TRegIniFile RegIniFile = new TRegIniFile(@"Software\JallaRel\DBMonitor");
            try {
                return RegIniFile.ReadString("", "Self", "");
            }
            finally {
                RegIniFile.Free();
            }
        }

        public static bool HasMonitor() {
            return SysUtils.FileExists(WhereMonitor());
        }

        public static IDBMonitor GetDBMonitor() {
            TRegistry Reg = new TRegistry();
            object Inst;
            IDBMonitor result = null;
            try {
                // 0x80000000 is the Windows HKEY_CLASSES_ROOT handle, where COM class
                // registrations live.
                Reg.RootKey = THandleHelper.op_Implicit(0x80000000u);
                // The in-process server key of the class ID names the DLL that implements the
                // monitor.
                if (Reg.OpenKeyReadOnly(@"CLSID\{" + SysUtils.GUIDToString(DBMonitorIntf.Class_DBMonitor) + @"}\InprocServer32")) {
                    // The object is created only if the registered DLL file is present, and result
                    // stays null otherwise.
                    if (SysUtils.FileExists(Reg.ReadString(""))) {
                        Inst = ComObj.CreateComObject(DBMonitorIntf.Class_DBMonitor);
                        result = (IDBMonitor)Inst;
                    }
                    // The key is closed only on this path, because it was only opened here.
                    Reg.CloseKey();
                } else {
                    result = null;
                    // No COM registration but an installed monitor path leads to an out-of-date
                    // error rather than a silent null.
                    if (HasMonitor()) {
                        throw new Exception("Current DBMonitor version is out of date. Please update.");
                    }
                }
            }
            finally {
                Reg.Free();
            }
            return result;
        }

        public static string GetDBMonitorVersion() {
            // Stays "not available" when no monitor exists or any step throws.
            string result = "not available";
            try {
                IDBMonitor DBMonitor = GetDBMonitor();
                if (DBMonitor != null) {
                    DBMonitor.GetVersion(out result);
                }
            }
            catch (Exception E) {
                // Non-Exception throwables arrive wrapped in RuntimeWrappedException and are
                // unwrapped before being discarded.
                object ExceptionObject = E is global::System.Runtime.CompilerServices.RuntimeWrappedException ? ((global::System.Runtime.CompilerServices.RuntimeWrappedException)E).WrappedException : E;
                Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = ExceptionObject;
                Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
            }
            return result;
        }

        public static void Initialize() {
        }
    }
}
