/*
 * Loading this class wires two hooks into the Oracle layer. Its static constructor first forces
 * the class constructors of the units it depends on, then registers Finalization, then calls
 * InitializeHooks. InitializeHooks points Ora.DefConnectDialogClassProc at DefConnectDialogClass
 * and attaches DoCheckIniChange to the application's main window. When the system settings change,
 * that hook resets the thread locale and reloads the time format. Finalization later detaches the
 * same delegate instance, which is kept in CheckIniChange.
 */
namespace JallaRel.Odac.Units {
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    
    
    public sealed class OdacVcl {
        
        /// <summary>
        /// Holds the hook delegate so the exact instance passed to HookMainWindow can later be
        /// passed to UnhookMainWindow.
        /// </summary>
        internal static TWindowHook CheckIniChange;
        
        static OdacVcl() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OdacVcl).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Registry).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DacVcl).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ConnectForm).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraServices).TypeHandle);
            // Finalization is registered before the hook is installed.
            Borland.Delphi.Units.System.AddFinalization(new _FinalizeHandler(Finalization));
            JallaRel.Odac.Units.OdacVcl.InitializeHooks();
        }
        
        /// <summary>
        /// Wraps the TConnectDialog type in a DelphiClassType. InitializeHooks installs this method
        /// as Ora's default connect-dialog class provider.
        /// </summary>
        public static DelphiClassType DefConnectDialogClass() {
            DelphiClassType Result = new DelphiClassType(typeof(JallaRel.Odac.TConnectDialog));
            return Result;
        }
        
        /// <summary>
        /// Result is false on every path, so the hook never reports the message as handled.
        /// </summary>
        internal static bool DoCheckIniChange(ref TMessage Message) {
            TApplication Self = Forms.Application;
            bool Result;
            Result = false;
            // Acts only on WM_WININICHANGE, and only while Application.UpdateFormatSettings is on.
            // The thread locale is reset to the user default before OraClasses.GetTimeFormat runs.
            if (((int)(Message.Msg) == Messages.WM_WININICHANGE) 
                        && Self.UpdateFormatSettings) {
                Windows.SetThreadLocale(Windows.LOCALE_USER_DEFAULT);
                OraClasses.GetTimeFormat();
            }
            return Result;
        }
        
        /// <summary>
        /// Needs the delegate stored in CheckIniChange, not a new delegate built from
        /// DoCheckIniChange.
        /// </summary>
        public static void Finalization() {
            Forms.Application.UnhookMainWindow(CheckIniChange);
        }
        
        /// <summary>
        /// The delegate is stored in the field before hooking, so Finalization can unhook that same
        /// instance.
        /// </summary>
        public static void InitializeHooks() {
            Ora.DefConnectDialogClassProc = DefConnectDialogClass;
            CheckIniChange = DoCheckIniChange;
            Forms.Application.HookMainWindow(CheckIniChange);
        }
    }
}
