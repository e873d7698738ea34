/*
 * Ensures the listed unit types run their static initializers, one after another in list order,
 * the first time OraUpdateSQLEditor is accessed, and then calls initialization. The class has no
 * fields or instance members, so its effect is entirely this ordering.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
using JallaRel.Dac.Design.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac.Design.Units {
  public sealed class OraUpdateSQLEditor {
    static OraUpdateSQLEditor() {
      // This self-reference is harmless: the runtime sees this type's initializer already running
      // on this thread and returns.
      RuntimeHelpers.RunClassConstructor(typeof(OraUpdateSQLEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Dialogs).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Buttons).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ComCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAUpdateSQLEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAUpdateSQLFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DASQLGeneratorFrame).TypeHandle);
      // Listed after DAUpdateSQLFrame and DASQLGeneratorFrame, so those are initialized first
      // unless one was reached earlier.
      RuntimeHelpers.RunClassConstructor(typeof(OraSQLGeneratorFrame).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRTabEditor).TypeHandle);
      // A TypeInitializationException from any type above stops execution here and prevents this
      // call.
      initialization();
    }
    public static void initialization() {
    }
  }
}
