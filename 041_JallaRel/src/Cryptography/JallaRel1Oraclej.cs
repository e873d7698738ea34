/*
 * Two overloads of a: one writes into a caller's array and returns an int, and the other returns a
 * new array.
 */
using System;

namespace JallaRel.Cryptography
{
    interface JallaRel1Oraclej : IDisposable
    {
        int a(byte[] input, int inputOffset, int inputLength,
            byte[] output, int outputOffset);

        byte[] a(byte[] input, int offset, int count);

        bool CanReuseTransform { get; }
        int InputBlockSize { get; }
        int OutputBlockSize { get; }
    }
}
