/*
 * Five values from 1 to 5, declared out of numeric order, so d is 2 and b is 4.
 */
namespace JallaRel.Cryptography
{
    public enum JallaRel1Oracleg
    {
        a = 1,
        b = 4,
        c = 5,
        d = 2,
        e = 3
    }
}
