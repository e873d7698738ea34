/*
 * The static constructor forces the class constructors of the Delphi System unit, the VCL Db,
 * Variants, Classes and SysUtils units, the JallaRel.Dac DataAdapter unit and the IBC unit to run,
 * in that order, and then calls the empty Initialize. IBCDataAdapter's static constructor triggers
 * this class, so these units are set up before an adapter is used.
 */
using System.Runtime.CompilerServices;
using JallaRel.Dac;
using Borland.Delphi.System;
using Borland.Delphi;
using Borland.Vcl;


namespace JallaRel.IbDac.Units {
  public sealed class DataAdapter {
    public static void Initialize() {
    }

    static DataAdapter() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(
        typeof(DataAdapter).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DataAdapter).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
      Initialize();
    }

    private static class UnitTypes {

      private static IBCDataAdapter IBCDataAdapter;
    }
  }
}
