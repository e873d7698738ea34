/*
 * Holds RetCodes, a static two-by-two table of signed byte values.
 */
using System.Runtime.InteropServices;

namespace JallaRel.Dac;

[StructLayout(LayoutKind.Sequential, Size = 1, Pack = 1)]
internal struct MemDataConsts
{
    internal static sbyte[,] RetCodes =
        {
            { 2, -1 },
            { 1, 0 }
        };
}
