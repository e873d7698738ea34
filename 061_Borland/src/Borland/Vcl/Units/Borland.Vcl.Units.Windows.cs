/*
 * Declares a unit class whose static constructor forces the class constructors of itself, the
 * Delphi System unit and Types to run, then calls an empty InitializeUnit hook. A nested private
 * class holds IntPtr fields named after native pointer types.
 */
namespace Borland.Vcl.Units
{
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using System;
    using System.Runtime.CompilerServices;

    internal sealed class Windows
    {
        /// <summary>
        /// Runs before Windows is first used, so the dependent units are initialized before
        /// InitializeUnit is reached.
        /// </summary>
        static Windows()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            InitializeUnit();
        }

        internal static void InitializeUnit()
        {
        }

        private class PointerTypes
        {
            private IntPtr ENUMRESLANGPROC;
            private IntPtr ENUMRESNAMEPROC;
            private IntPtr ENUMRESTYPEPROC;
            private IntPtr FARPROC;
            private IntPtr HDEVNOTIFY;
            private IntPtr LPCWSTR;
            private IntPtr PROC_22;
            private IntPtr PSECURITY_DESCRIPTOR;
            private IntPtr PSID;
            private IntPtr TFarProc;
            private IntPtr TWinTrustSubject;
        }
    }
}
