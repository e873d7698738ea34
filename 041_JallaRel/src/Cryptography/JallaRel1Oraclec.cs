/*
 * Three values numbered from 1, so an unassigned field holds 0, which matches none of them.
 */
namespace JallaRel.Cryptography
{
    public enum JallaRel1Oraclec
    {
        a = 1,
        b = 2,
        c = 3
    }
}
