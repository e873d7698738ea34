/*
 * Declares an empty subclass of TUniqueTypeModifier that adds nothing to its base.
 */
using Borland.Delphi;

namespace JallaRel.Odac
{
    public class OraObjectsTypeModifier : TUniqueTypeModifier
    {
        public OraObjectsTypeModifier()
        {
        }
    }
}
