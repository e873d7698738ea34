/*
 * Forces static initialization of the listed unit types in order the first time OraTableEditor is
 * accessed, then calls the initialization hook. The class has no other members or state.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Odac.Design.Units {
  public sealed class OraTableEditor {
    static OraTableEditor() {
      // This is a re-entrant request for this type on the initializing thread, so the runtime
      // returns immediately.
      RuntimeHelpers.RunClassConstructor(typeof(OraTableEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Dialogs).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ComCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Buttons).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DATableEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DATableSQLFrame).TypeHandle);
      // Comes after DATableSQLFrame and CRFrame, so their initializers have already finished when
      // this one runs, unless it was reached earlier through another type.
      RuntimeHelpers.RunClassConstructor(typeof(OraTableSQLFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRDesignUtils).TypeHandle);
      // Runs once per application domain, after all listed types. A failure above skips it.
      initialization();
    }
    public static void initialization() {
    }
  }
}
