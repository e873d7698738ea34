/*
 * Powers of two that ExecuteRequest ORs into, and tests against, its uint options word.
 */
using System;

namespace JallaRel.Oracle
{
    [Flags]
    internal enum CommandFlags
    {
        None = 0,
        First = 1,
        Second = 2,
        Eighth = 8,
        Sixteenth = 16,
        ThirtyTwo = 32,
        SixtyFour = 64,
        OneTwentyEight = 128,
        TwoFiftySix = 256,
        OneThousandTwentyFour = 1024,
    }
}
