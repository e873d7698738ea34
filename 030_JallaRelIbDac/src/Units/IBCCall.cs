using System;
using System.Reflection;
using System.Runtime.InteropServices;
using JallaRel.IbDac;

namespace JallaRel.IbDac.Units {
    /// <summary>
    /// The InterBase/Firebird client library: loads it (gds32.dll; under Mono the dllmap of JallaRel.IbDac.dll.config
    /// names the library it is elsewhere, as for a DllImport) and binds the
    /// isc_* entry points the GDS classes call to the T&lt;name&gt; delegates of CALLS.cs and JallaRel.IbDac.IBCCall.Delegates.cs.
    /// </summary>
    public sealed class IBCCall {
        /// <summary>BLR data type codes of array and blob descriptors.</summary>
        public const byte blr_short = 7, blr_long = 8, blr_float = 10, blr_d_float = 11, blr_sql_date = 12, blr_sql_time = 13,
            blr_text = 14, blr_text2 = 15, blr_double = 27, blr_timestamp = 35, blr_varying = 37, blr_varying2 = 38, blr_cstring = 40;

        /// <summary>The client library to load; set before the first connect to use another one.</summary>
        public static string GDSDLL = "gds32.dll";
        public static bool GDSInited;
        public static double GDSVersion;
        public static string GDSVersionSt = "";
        static IntPtr hLib;

        public static Tisc_attach_database isc_attach_database;
        public static Tisc_detach_database isc_detach_database;
        public static Tisc_drop_database isc_drop_database;
        public static Tisc_dsql_alloc_statement2 isc_dsql_alloc_statement2;
        public static Tisc_dsql_describe isc_dsql_describe;
        public static Tisc_dsql_describe_bind isc_dsql_describe_bind;
        public static Tisc_dsql_execute isc_dsql_execute;
        public static Tisc_dsql_execute2 isc_dsql_execute2;
        public static Tisc_dsql_execute_immediate isc_dsql_execute_immediate;
        public static Tisc_dsql_fetch isc_dsql_fetch;
        public static Tisc_dsql_free_statement isc_dsql_free_statement;
        public static Tisc_dsql_prepare isc_dsql_prepare;
        public static Tisc_dsql_set_cursor_name isc_dsql_set_cursor_name;
        public static Tisc_dsql_sql_info isc_dsql_sql_info;
        public static Tisc_sqlcode isc_sqlcode;
        public static Tisc_interprete isc_interprete;
        public static Tisc_sql_interprete isc_sql_interprete;
        public static Tisc_free isc_free;
        public static Tisc_array_get_slice isc_array_get_slice;
        public static Tisc_array_put_slice isc_array_put_slice;
        public static Tisc_array_lookup_bounds isc_array_lookup_bounds;
        public static Tisc_blob_info isc_blob_info;
        public static Tisc_blob_lookup_desc isc_blob_lookup_desc;
        public static Tisc_open_blob2 isc_open_blob2;
        public static Tisc_create_blob2 isc_create_blob2;
        public static Tisc_close_blob isc_close_blob;
        public static Tisc_get_segment isc_get_segment;
        public static Tisc_put_segment isc_put_segment;
        public static Tisc_seek_blob isc_seek_blob;
        public static Tisc_event_block isc_event_block;
        public static Tisc_event_counts isc_event_counts;
        public static Tisc_que_events isc_que_events;
        public static Tisc_cancel_events isc_cancel_events;
        public static Tisc_database_info isc_database_info;
        public static Tisc_start_multiple isc_start_multiple;
        public static Tisc_commit_transaction isc_commit_transaction;
        public static Tisc_rollback_transaction isc_rollback_transaction;
        public static Tisc_commit_retaining isc_commit_retaining;
        public static Tisc_rollback_retaining isc_rollback_retaining;
        public static Tisc_get_client_major_version isc_get_client_major_version;
        public static Tisc_get_client_minor_version isc_get_client_minor_version;

        [DllImport("kernel32", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)] static extern IntPtr GetProcAddressW32(IntPtr lib, string name);
        [DllImport("libdl.so.2")] static extern IntPtr dlsym(IntPtr lib, string name);

        static bool Windows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>Loads the client library and binds every entry point above; an entry the library lacks stays null.</summary>
        public static void LoadGDS() {
            if (hLib != IntPtr.Zero)
                return;
            hLib = Borland.Vcl.Units.Windows.LoadLibrary(GDSDLL);
            if (hLib == IntPtr.Zero)
                IBCError.RaiseError("Cannot load client library: " + GDSDLL);
            foreach (FieldInfo f in typeof(IBCCall).GetFields(BindingFlags.Public | BindingFlags.Static)) {
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                    continue;
                IntPtr p = Windows ? GetProcAddressW32(hLib, f.Name) : dlsym(hLib, f.Name);
                f.SetValue(null, p == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(p, f.FieldType));
            }
            GDSVersion = isc_get_client_major_version == null ? 6 : isc_get_client_major_version() + isc_get_client_minor_version() / 10.0;
            GDSVersionSt = GDSVersion.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void InitGDS() {
            LoadGDS();
            GDSInited = true;
        }

        public static void FreeGDS() {
            if (hLib != IntPtr.Zero) {
                Borland.Vcl.Units.Windows.FreeLibrary(hLib);
                hLib = IntPtr.Zero;
            }
            GDSInited = false;
        }

        /// <summary>
        /// Reads the error of a status vector: ErrorCode is its first GDS code, ErrorMsg the lines isc_interprete gives,
        /// SQLErrorMsg the text of the SQL code.
        /// </summary>
        public static void GetIBError(int ErrorNumber, ref int ErrorCode, ref IntPtr StatusVector, ref string ErrorMsg, ref string SQLErrorMsg) {
            ErrorCode = Marshal.ReadInt32(StatusVector, IntPtr.Size);
            IntPtr buf = Marshal.AllocHGlobal(512);
            IntPtr pv = Marshal.AllocHGlobal(IntPtr.Size);
            try {
                ErrorMsg = "";
                Marshal.WriteIntPtr(pv, StatusVector);
                while (isc_interprete(buf, pv) > 0)
                    ErrorMsg += (ErrorMsg.Length > 0 ? Environment.NewLine : "") + Marshal.PtrToStringAnsi(buf);
                isc_sql_interprete((short)ErrorNumber, buf, 512);
                SQLErrorMsg = Marshal.PtrToStringAnsi(buf);
            }
            finally {
                Marshal.FreeHGlobal(pv);
                Marshal.FreeHGlobal(buf);
            }
        }
    }
}
