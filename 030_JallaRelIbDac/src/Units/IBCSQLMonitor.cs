/*
 * Holds module-level state for the SQL monitor: a shared TIBCSQLMonitor reference and a table of
 * SQL type names indexed by a numeric field type code. The static constructor forces the static
 * constructors of the database, monitor and array types it depends on, then runs the empty
 * Initialization hook.
 */
namespace JallaRel.IbDac.Units {
public sealed class IBCSQLMonitor {
  internal static JallaRel.IbDac.Units.TIBCSQLMonitor IBCMonitor;
  /// <summary>
  /// The index is the field type code: 0 is "Unknown", and several codes share a name, such as 7
  /// and 8, which are both NUMERIC. Codes with no name here map to an empty string, and a code at
  /// or past the array length has no entry.
  /// </summary>
  internal static string[] FieldTypeNames = new string[] {"Unknown", "VARCHAR", "", "INTEGER", "", "BOOLEAN", "FLOAT", "NUMERIC", "NUMERIC", "DATE", "TIME", "TIMESTAMP", "", "", "", "", "", "", "", "", "", "", "", "CHAR", "VARCHAR", "INTEGER", "", "", "", "", "", "", "", "", "", "", "TIMESTAMP", "NUMERIC"};

  /// <summary>
  /// IBC, DASQLMonitor, DBMonitorIntf and IBCArray are set up in this order before Initialization
  /// runs.
  /// </summary>
  static IBCSQLMonitor () {
    System.Type __type = typeof (IBCSQLMonitor);
    System.RuntimeTypeHandle __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Delphi.Units.System);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.SysUtils);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.Classes);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.Db);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.DBAccess);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (IBC);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.DASQLMonitor);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.DBMonitorIntf);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (IBCArray);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    JallaRel.IbDac.Units.IBCSQLMonitor.Initialization ();
  }

  public static void Initialization () {}
}
}
