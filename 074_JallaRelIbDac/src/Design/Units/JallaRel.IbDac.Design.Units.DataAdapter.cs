/*
 * Forces the Delphi System unit's class constructor to run before this class's own static setup
 * ends, then calls the empty Initialize.
 */
using Borland.Delphi.System;
using Borland.Delphi;


namespace JallaRel.IbDac.Design.Units {
  public sealed class DataAdapter {
    public static void Initialize() {
    }

    static DataAdapter() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(
        typeof(DataAdapter).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      Initialize();
    }

  }
}
