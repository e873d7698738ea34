/*
 * Keeps one shared TMySQLAPIDirect object in MyAPIDirect. The static constructor first forces the
 * class constructors of every unit listed, then registers Finalization and calls InitializeUnit,
 * which creates the object. Finalization frees it.
 */
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
namespace JallaRel.MyDac.Units{
    public sealed class MySqlApiDirect {
        /// <summary>
        /// InitializeUnit creates this object once, and it is shared through this public static
        /// field.
        /// </summary>
        public static TMySQLAPIDirect MyAPIDirect;
        static MySqlApiDirect(){
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            // These calls come before InitializeUnit so that each listed unit has finished its own
            // static setup first. A static constructor runs at most once, so the same type forced
            // from several units is set up only once.
            RuntimeHelpers.RunClassConstructor(typeof(MyCall).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SyncObjs).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlApi).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlType).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlBind).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlResultSet).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlSession).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlStmt).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlVio).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Types).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlErrors).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlNet).TypeHandle);
            // Finalization is handed over as a _FinalizeHandler before the object is created.
            Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new Borland.Delphi._FinalizeHandler(Finalization));
            InitializeUnit();
        }
        public static void Finalization(){
            MyAPIDirect.Free();
        }
        public static void InitializeUnit(){
            MyAPIDirect = new TMySQLAPIDirect();
        }
    }
}
