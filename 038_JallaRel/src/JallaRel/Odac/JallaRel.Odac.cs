/*
 * Holds one named string setting, its value, and a flag marking whether it is user defined.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
namespace JallaRel.Odac {
[StructLayout(LayoutKind.Auto), TUnitName("JallaRel.Odac.OraClasses")] 
public struct TNlsSessionParam {
    public string Name;
    public string Value;
    public bool IsUserDefined;
    static TNlsSessionParam() {
        // Runs the OraClasses unit's class constructor whenever this struct's type initializer
        // runs, so that unit's static setup is done first.
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraClasses).TypeHandle);
    }
}

}
