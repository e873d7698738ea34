/*
 * Holds one shared, static table from long keys to long values, filled once before first use.
 */
using System.Collections;

internal class ValueMapping
{
    private static Hashtable m_mappings;

    static ValueMapping()
    {
        m_mappings = new Hashtable();

        // Keys are boxed longs, so lookups must use long keys; an int key of equal value finds
        // nothing.
        m_mappings.Add(1L, 13106560L);
        m_mappings.Add(16384L, 15187840L);
        m_mappings.Add(128L, 32L);
        m_mappings.Add(256L, 32L);
        m_mappings.Add(4096L, 35184373009414L);
        m_mappings.Add(8388608L, 3078L);
        m_mappings.Add(8192L, 2L);
        m_mappings.Add(512L, 32L);
        m_mappings.Add(65536L, 3074L);
        m_mappings.Add(4194304L, 3072L);
    }

    public static Hashtable Mappings
    {
        get { return m_mappings; }
    }
}
