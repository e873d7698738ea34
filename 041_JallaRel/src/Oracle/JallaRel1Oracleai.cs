/*
 * Ten values numbered 0 to 9 in declaration order, so an unassigned field equals a.
 */
using JallaRel.Common;

namespace JallaRel.Oracle
{
    enum JallaRel1Oracleai
    {
        a = 0,
        b = 1,
        c = 2,
        d = 3,
        e = 4,
        f = 5,
        g = 6,
        h = 7,
        i = 8,
        j = 9
    }
}
