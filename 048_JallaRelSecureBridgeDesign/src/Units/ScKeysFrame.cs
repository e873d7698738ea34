/*
 * Sets up the unit that declares TScKeyEdit and TScKeysFrame. Its static constructor first runs
 * the class constructors of the Delphi and VCL units. It then runs those of the SecureBridge units
 * ScBridge, ScAlgorithmSupport and ScSSHUtil and of the design units ScTabEditor, ScColFrame,
 * ScFrame and ScEditor, in the listed order, and calls the empty Initialize. ScCertificatesFrame
 * runs this same list plus TypInfo, ScUtils, ScConsts and this unit itself, so starting
 * ScCertificatesFrame also starts this one.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge.Design.Units
{
    public sealed class ScKeysFrame
    {
        /// <summary>
        /// RunClassConstructor does not rerun a static constructor that has already completed.
        /// Units started earlier through another frame are therefore not set up a second time.
        /// </summary>
        static ScKeysFrame()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScKeysFrame).TypeHandle);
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
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScTabEditor).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScColFrame).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScAlgorithmSupport).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScFrame).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScEditor).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            Initialize();
        }

        public static void Initialize()
        {
        }

        /// <summary>
        /// Names TScKeyEdit and TScKeysFrame as the types this unit declares.
        /// </summary>
        private static class UnitTypes
        {
            private static TScKeyEdit TScKeyEdit;
            private static TScKeysFrame TScKeysFrame;
        }
    }
}
