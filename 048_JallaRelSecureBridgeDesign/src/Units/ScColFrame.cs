/*
 * Sets up the unit that declares TScColFrame. Its static constructor runs the class constructors
 * of the system, VCL, ScFrame, ScTabEditor and ComCtrls units in order, then calls the empty
 * Initialize.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;

namespace JallaRel.SecureBridge.Design.Units
{
    public sealed class ScColFrame
    {
        /// <summary>
        /// ComCtrls is started last here, after ScFrame and ScTabEditor, both of which also start
        /// ScEditor. Keep any new dependency ahead of the Initialize call so it is ready before
        /// work placed there runs.
        /// </summary>
        static ScColFrame()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScColFrame).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Dialogs).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Buttons).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScFrame).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScTabEditor).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ComCtrls).TypeHandle);
            Initialize();
        }

        public static void Initialize()
        {
        }

        /// <summary>
        /// Records TScColFrame as the one type this unit declares.
        /// </summary>
        private static class UnitTypes
        {
            private static TScColFrame TScColFrame;
        }
    }
}
