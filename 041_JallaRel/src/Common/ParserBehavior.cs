/*
 * Bit flags that select which query clauses to parse; All (63) sets all six clause bits.
 */
using System;

namespace JallaRel.Common
{
    [Flags]
    public enum ParserBehavior
    {
        None = 0,
        Columns = 1,
        Tables = 2,
        Where = 4,
        GroupBy = 8,
        Having = 16,
        OrderBy = 32,
        All = 63,
    }
}
