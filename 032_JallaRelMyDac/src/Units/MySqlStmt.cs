/*
 * Sets NoData to 100, then forces the class constructors of the session, bind, result-set,
 * network, error and shared data units it relies on. InitializeUnit is empty, so the class holds
 * no other state.
 */
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
namespace JallaRel.MyDac.Units{
    public sealed class MySqlStmt {
        /// <summary>
        /// Being internal, it is readable only within the same assembly; it is assigned once in the
        /// static constructor.
        /// </summary>
        internal static int NoData;
        static MySqlStmt(){
            // This is set before the dependency constructors run, so anything they reach that
            // reads NoData gets 100, not the default 0.
            NoData = 100;
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            // MySqlSession is forced here too, so its values are ready before this class finishes
            // its setup.
            RuntimeHelpers.RunClassConstructor(typeof(MySqlSession).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlBind).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MyCall).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlResultSet).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.FMTBcd).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DateUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlNet).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlErrors).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlApi).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemData).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MyClasses).TypeHandle);
            InitializeUnit();
        }
        public static void InitializeUnit(){
        }
    }
}
