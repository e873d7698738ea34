/*
 * Has no members of its own apart from a static constructor, which makes a fixed list of units,
 * this one's dependencies, run their static initialization in a set order. Touching this class
 * therefore brings all of those units up first. OraSQLMonitor is one of them, so that type-name
 * table is filled in as a side effect.
 */
using System.Resources;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Odac.Units
{
    public sealed class OraTransaction
    {
        static OraTransaction()
        {
            // Each call runs the named type's static constructor at this point if it has not run
            // yet. A type that is already initialized is not run again, so listing a unit that was
            // initialized elsewhere does no harm.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraError).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DBConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConsts).TypeHandle);
            // This one comes last, so the units before it are already initialized by the time
            // OraSQLMonitor's own constructor fills its table.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSQLMonitor).TypeHandle);
        }
    }
}
