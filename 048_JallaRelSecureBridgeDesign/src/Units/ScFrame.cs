/*
 * Sets up the unit that declares TScFrame. Its static constructor runs the class constructors of
 * the system, Controls, ComCtrls, Forms, Classes and ScEditor units, then calls the empty
 * Initialize.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;

namespace JallaRel.SecureBridge.Design.Units
{
    public sealed class ScFrame
    {
        /// <summary>
        /// ScEditor is started last, so its memo helpers are set up before Initialize runs.
        /// </summary>
        static ScFrame()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScFrame).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ComCtrls).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScEditor).TypeHandle);
            Initialize();
        }

        public static void Initialize()
        {
        }

        private static class UnitTypes
        {
            /// <summary>
            /// The one type this unit declares.
            /// </summary>
            private static TScFrame TScFrame;
        }
    }
}
