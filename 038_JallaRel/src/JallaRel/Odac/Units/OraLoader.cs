/*
 * Loading this class forces the class constructors of its dependent units and sets
 * __OraLoaderOldTransactionMode to false. It then turns off OraCall's OCIThreaded flag through
 * DisableOciThreading. The effect is global: once this type is initialized, OraCall.OCIThreaded is
 * false for every user of OraCall.
 */
namespace JallaRel.Odac.Units {
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    
    
    public sealed class OraLoader {
        
        /// <summary>
        /// Set to false at the start of the static constructor, before the dependent units are
        /// initialized.
        /// </summary>
        public static bool __OraLoaderOldTransactionMode;
        
        static OraLoader() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraLoader).TypeHandle);
            __OraLoaderOldTransactionMode = false;
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DALoader).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraError).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            // Runs last, after OraCall's class constructor has been forced. The flag is therefore
            // written after that type's own static initialization.
            JallaRel.Odac.Units.OraLoader.DisableOciThreading();
        }
        
        /// <summary>
        /// Only clears OraCall.OCIThreaded; it does not switch threading back on anywhere.
        /// </summary>
        public static void DisableOciThreading() {
            OraCall.OCIThreaded = false;
        }
    }
}
