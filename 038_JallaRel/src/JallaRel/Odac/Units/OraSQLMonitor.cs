/*
 * Keeps a shared monitor reference and a table of type-name strings read by position, and its
 * static constructor fills that table and then makes a fixed list of other units run their static
 * initialization. The table is ready before any member of the class is used, because a static
 * constructor runs before first access. Nothing here assigns OraMonitor.
 */
using System.Resources;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Odac.Units
{
    public sealed class OraSQLMonitor
    {

        internal static TOraSQLMonitor OraMonitor;

        /// <summary>
        /// Read by index: it has 38 entries, 0 through 37, and position 0 holds "Unknown". Several
        /// positions hold "", so a caller gets an empty name rather than an error for those
        /// indexes, while any index of 38 or more throws IndexOutOfRangeException.
        /// </summary>
        internal static string[] FieldTypeNames;

        static OraSQLMonitor()
        {
            FieldTypeNames = new string[38] {@"Unknown", @"VARCHAR", @"", @"INTEGER", @"", @"BOOLEAN", @"FLOAT", @"", @"", @"DATE", @"TIME", 
        @"DATE", @"", @"", @"", @"BLOB", @"MEMO", @"", @"", @"", @"", @"", @"CURSOR", @"CHAR", @"VARCHAR", @"INTEGER", @"", @"ARRAY", @"REFERENCE", 
        @"DATASET", @"HUGEBLOB", @"HUGECLOB", @"VARIANT", @"INTERFACE", @"DISPATCH", @"", @"", @""};
            // Each call runs that type's static constructor now, in this order, so its static
            // state is in place before this unit's members are used. A type that is already
            // initialized is not initialized again, so these calls are cheap when repeated.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DASQLMonitor).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBMonitorIntf).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraObjects).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
        }
    }
}
