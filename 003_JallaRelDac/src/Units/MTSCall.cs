/*
 * Lazily binds the DtcGetTransactionManagerEx delegate field to the native export in xolehlp.dll,
 * guarded by a Win32 critical section. The static constructor forces the listed units' type
 * initializers to run, hands Finalization to __na72c6c8fc57917a5275fac75 as a _FinalizeHandler,
 * and then calls Initialization, which clears MSDTCInited and creates the critical section.
 * InitMSDTC depends on that section existing, so it can only work after Initialization. Once the
 * flag is set, later InitMSDTC calls return early. Finalization deletes the section before calling
 * FreeMSDTC.
 */
namespace JallaRel.Dac.Units {
    public sealed partial class MTSCall {
        public const ushort ISOLATIONLEVEL_READUNCOMMITTED = 256;
        public const ushort ISOLATIONLEVEL_READCOMMITTED = 4096;
        public const uint ISOLATIONLEVEL_REPEATABLEREAD = 65536U;
        public const uint ISOLATIONLEVEL_SERIALIZABLE = 1048576U;
        public static string IID_ITransactionDispenser;
        /// <summary>
        /// The static constructor leaves this at its default null and InitMSDTC assigns it. Callers
        /// need InitMSDTC to have run before invoking it.
        /// </summary>
        public static _DtcGetTransactionManagerEx DtcGetTransactionManagerEx;
        /// <summary>
        /// Read and written only while hMSDTCInit is held in InitMSDTC. Initialization resets it to
        /// false.
        /// </summary>
        internal static bool MSDTCInited;
        internal static Borland.Vcl._RTL_CRITICAL_SECTION hMSDTCInit;
        internal static System.IntPtr hxOLEhlpLib;

        /// <summary>
        /// The export is called with the Cdecl convention and ANSI strings. ppvObject receives the
        /// result already marshalled as ICRTransactionDispenserSC.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("xolehlp.dll", EntryPoint="DtcGetTransactionManagerEx", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
        internal static extern int xolehlp_DtcGetTransactionManagerEx(string pszHost, string pszTmName, System.IntPtr riid, int grfOptions, System.IntPtr pvConfigParams, [System.Runtime.InteropServices.Out()] out ICRTransactionDispenserSC ppvObject);
        static MTSCall() {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MTSCall).TypeHandle);
            IID_ITransactionDispenser = "{3A6AD9E1-23B9-11CF-AD60-00AA00A74CCD}";
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new Borland.Delphi._FinalizeHandler(Finalization));
            Initialization();
        }

        public static void InitMSDTC() {
            // The critical section must have been created by Initialization before this call. The
            // finally block releases it on every path, including the early return.
            Borland.Vcl.Units.Windows.EnterCriticalSection(ref JallaRel.Dac.Units.MTSCall.@hMSDTCInit);
            try {
                // The flag is tested inside the lock, so two concurrent first callers cannot both
                // bind the delegate.
                if (JallaRel.Dac.Units.MTSCall.@MSDTCInited) {
                    Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
                    return;
                }
                JallaRel.Dac.Units.MTSCall.@DtcGetTransactionManagerEx = new _DtcGetTransactionManagerEx(xolehlp_DtcGetTransactionManagerEx);
                // The flag is set only after the delegate is assigned, so a caller that sees true
                // can also see the delegate.
                JallaRel.Dac.Units.MTSCall.@MSDTCInited = true;
            }
            finally {
                Borland.Vcl.Units.Windows.LeaveCriticalSection(ref JallaRel.Dac.Units.MTSCall.@hMSDTCInit);
            }
        }

        public static void Finalization() {
            // The section is deleted first, so any InitMSDTC call made after this point would
            // enter a deleted section.
            Borland.Vcl.Units.Windows.DeleteCriticalSection(ref JallaRel.Dac.Units.MTSCall.@hMSDTCInit);
            FreeMSDTC();
        }

        public static void Initialization() {
            JallaRel.Dac.Units.MTSCall.@MSDTCInited = false;
            Borland.Vcl.Units.Windows.InitializeCriticalSection(out JallaRel.Dac.Units.MTSCall.@hMSDTCInit);
            JallaRel.Dac.Units.MTSCall.@hxOLEhlpLib = System.IntPtr.Zero;
        }
    }
}
