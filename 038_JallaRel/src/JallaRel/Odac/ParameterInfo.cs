/*
 * Holds two strings and a by-name flag together in one value type.
 */
namespace JallaRel.Odac
{
    internal struct ParameterInfo
    {
        public string DeclSt;
        public string OutSt;
        public bool PassByName;
    }
}
