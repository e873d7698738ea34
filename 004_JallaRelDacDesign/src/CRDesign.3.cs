/*
 * Declares TVerbMethod, a delegate that takes no arguments and returns nothing, under the CRDesign
 * unit name.
 */
namespace JallaRel.Dac.Design
{
    using System.Data.Common;
    using System.Data.SqlTypes;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design.Units;
    using Borland.Delphi.Units;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;

    [TUnitName("JallaRel.Dac.Design.CRDesign")]
    public delegate void TVerbMethod();
}
