/*
 * Runs, in list order, the static initializers of every unit type named in its static constructor
 * the first time OraStoredProcEditor is accessed, and then calls the initialization hook. Nothing
 * else lives in the class, so its whole effect is this ordering. A listed type's initializer may
 * in turn start others, and any type already initialized is skipped rather than run twice.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Odac.Design.Units {
  public sealed class OraStoredProcEditor {
    static OraStoredProcEditor() {
      // The current thread is already inside this type's static constructor, so this returns
      // without re-entering it.
      RuntimeHelpers.RunClassConstructor(typeof(OraStoredProcEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Dialogs).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ComCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Buttons).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
      // The DA-prefixed frames and editors are listed before the Ora-prefixed ones that follow, so
      // by the time those later initializers run, these have already finished.
      RuntimeHelpers.RunClassConstructor(typeof(DAStoredProcEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DASQLFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAParamsFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAMacrosFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAUpdateSQLFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DASQLGeneratorFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DASPCallFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraParamsFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraSPCallFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRTabEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DASQLEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAQueryEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CREditor).TypeHandle);
      // Reached only after every call above has returned. A throwing initializer propagates as
      // TypeInitializationException, and this class stays unusable.
      initialization();
    }
    public static void initialization() {
    }
  }
}
