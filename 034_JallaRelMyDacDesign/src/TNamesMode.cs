/*
 * Byte-backed mode with two values, nmTables as 0 and nmSProc as 1, tagged with a unit name.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.DesignEditors;
using Borland.Vcl.Design.ExptIntf;
using Borland.Vcl.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac;
using System.Configuration.Assemblies;
using System.Runtime.CompilerServices;
using System.Security;

namespace JallaRel.MyDac.Design
{
    [TUnitName("JallaRel.MyDac.Design.MyNamesEditor")]
    public enum TNamesMode : byte
    {
        nmTables = 0,
        /// <summary>
        /// Only these two values are defined.
        /// </summary>
        nmSProc = 1
    }
}
