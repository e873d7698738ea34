/*
 * Makes sure a fixed list of unit types have run their static initializers, in list order, before
 * anything in OraErrorHandlerEditor is used. The class has no state. Its static constructor walks
 * the list with RuntimeHelpers.RunClassConstructor and calls initialization last, so that hook
 * runs after every listed unit is set up.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
using JallaRel.Dac.Design.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac.Design.Units {
  public sealed class OraErrorHandlerEditor {
    static OraErrorHandlerEditor() {
      // A request for a type whose static constructor is already running on the same thread
      // returns at once, so this self-reference cannot recurse.
      RuntimeHelpers.RunClassConstructor(typeof(OraErrorHandlerEditor).TypeHandle);
      // Qualified because a bare System would bind to the root System namespace, not to the unit
      // type.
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
      RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Buttons).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ToolWin).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Grids).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBGrids).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CREditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraErrHand).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraSmart).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
      // If any listed initializer threw, execution never reaches this call.
      initialization();
    }
    public static void initialization() {
    }
  }
}
