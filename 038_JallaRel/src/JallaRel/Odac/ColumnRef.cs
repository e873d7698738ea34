/*
 * A value type that holds a single TDPColumn in its public Column field.
 */
namespace JallaRel.Odac
{
    internal struct ColumnRef
    {
        public TDPColumn Column;
    }
}
