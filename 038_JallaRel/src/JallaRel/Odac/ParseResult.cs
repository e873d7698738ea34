/*
 * Bundles an integer code, a TParser instance and a string into one value.
 */
namespace JallaRel.Odac
{
    using JallaRel.Dac;

    internal struct ParseResult
    {
        public int Code;
        public TParser SQLParser;
        public string St;
    }
}
