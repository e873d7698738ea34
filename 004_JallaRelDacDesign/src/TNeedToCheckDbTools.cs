/*
 * A byte-sized enumeration with the values ncNone, ncExpired, ncNoAddin and ncIncompatible, under
 * the CRDesignUtils unit name.
 */
namespace JallaRel.Dac.Design
{
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design.Units;

    [TUnitName("JallaRel.Dac.Design.CRDesignUtils")]
    public enum TNeedToCheckDbTools : byte
    {
        ncNone,
        ncExpired,
        ncNoAddin,
        ncIncompatible
    }
}
