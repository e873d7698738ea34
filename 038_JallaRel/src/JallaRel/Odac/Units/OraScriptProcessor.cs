/*
 * Defines numeric statement-type constants and forces the class constructors of the parser and
 * script units it depends on. It then calls an empty InitializeScriptProcessor. Touching any
 * constant's containing type therefore also initializes those units.
 */
namespace JallaRel.Odac.Units {
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    
    
    public sealed class OraScriptProcessor {
        
        /// <summary>
        /// ST_NORMAL fits in a byte. The other constants take the consecutive values 256 through
        /// 261, which is past byte range, so they are declared ushort.
        /// </summary>
        public const byte ST_NORMAL = 100;
        
        public const ushort ST_SQLPLUS = 256;
        
        public const ushort ST_IGNORED = 257;
        
        public const ushort ST_CONNECT = 258;
        
        public const ushort ST_DISCONNECT = 259;
        
        public const ushort ST_DEFINE = 260;
        
        public const ushort ST_EXECUTE = 261;
        
        static OraScriptProcessor() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraScriptProcessor).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAScript).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraParser).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
            // Called after all dependencies have been initialized; its body is empty.
            JallaRel.Odac.Units.OraScriptProcessor.InitializeScriptProcessor();
        }
        
        public static void InitializeScriptProcessor() {
        }
    }
}
