/*
 * Records a block header, item size, a field offset and counts in one value; Fetched is a ushort,
 * so it cannot exceed 65535.
 */
namespace JallaRel.Odac
{
    using JallaRel.Dac;

    internal struct FetchBlockInfo
    {
        public int ComplexFieldOffset;
        public PBlockHeader Block;
        public int ItemSize;
        public int RefFieldCount;
        public ushort Fetched;
    }
}
