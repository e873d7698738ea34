/*
 * Provides word and byte helpers for the cipher code. These include 32-bit rotation and byte
 * swapping, XOR of word buffers with a partial-word tail, a running pseudo-random overwrite of a
 * buffer that returns its updated state, a word-wise memory compare, and thin Array.Clear and
 * Array.Reverse wrappers.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi.Classes;
using Borland.Vcl.SysUtils;
using Borland.Delphi;
namespace JallaRel.SecureBridge.Units { 

public sealed class ScDECUtil
{
    static ScDECUtil()
    {
    InitDecUtil();
}

    public static uint ROL(uint Value, int Shift)
    {
        
uint Result;
        // Rotates left by Shift bits, for example ROL(0x80000001, 1) = 0x00000003; C# masks shift
        // counts to five bits, so a Shift of 0 gives Value | Value = Value.
        Result = Value << Shift | Value >> 32 - Shift;
        return Result;
    }

    public static uint SwapInteger(uint Value)
    {
        
uint Result;
        // Reverses byte order, for example 0x11223344 becomes 0x44332211.
        Result = (Value & 255) << 24 | (Value & 0xff00) << 8 | (Value & 0xff0000) >> 8 | (Value & 0xff000000) >> 24;
        return Result;
    }

    public static void SwapIntegerBuffer([In] uint[] Source, [In] uint[] Dest, int Count)
    {
        int i;
        int I;
        int Start = 0;
        // Swaps Count words from index 0; when Count is zero or negative the loop body never runs.
        I = Count - 1;
        i = Start;
        if (I >= i)
        {
            I++;
            do
            {
                Dest[i] = SwapInteger(Source[i]);
                i++;
            } while (i != I);
        }
    }

    public static void XORBuffers(ref uint[] Data, int Offset, [In] uint[] XORBlock, int ByteSize)
    {
        
int Words;
        int Bytes;
        int i;
        int I;
        uint tb;
        // A null Data leaves everything unchanged.
        if (Data != null)
        {
            // ByteSize is split into whole words and leftover bytes, for example 10 gives Words 2
            // and Bytes 2.
            Words = ByteSize >>> 2;
            Bytes = ByteSize & 3;
            int Start = 0;
            I = Words - 1;
            i = Start;
            if (I >= i)
            {
                I++;
                do
                {
                    Data[Offset + i] = (uint) (Data[Offset + i] ^ XORBlock[i]);
                    i++;
                } while (i != I);
            }

            if (Bytes > 0)
            {
                // For the tail, the next word is XORed in full. Only its low Bytes bytes are
                // written back, one at a time, at byte positions Offset*4+ByteSize-Bytes up to
                // Offset*4+ByteSize-1, so bytes past ByteSize are not touched.
                tb = Data[Offset + Words] ^ XORBlock[Words];
                for (i = Bytes; i >= 1; --i)
                {
                    System.Buffer.SetByte((System.Array) (Data), (Offset << 2) + ByteSize - i, (byte) (tb));
                    tb >>= 8;
                }
            }
        }
    }

    public static int RndXORBuffer(int Seed, [In] byte[] Buf, int Size)
    {
        
int Result = Seed;
        int i;
        int I;
        if (Buf != null)
        {
            int Start = 0;
            I = Size - 1;
            i = Start;
            if (I >= i)
            {
                I++;
                do
                {
                    // The running state absorbs the current byte before that byte is overwritten
                    // with the state's top eight bits. The final state is returned so a later call
                    // can continue the same sequence.
                    Result = (Result ^ Buf[i]) * 0x8088405;
                    Result++;
                    Buf[i] = (byte) (Result >>> 24);
                    i++;
                } while (i != I);
            }
        }

        return Result;
    }

    public static int RndXORBufferL(int Seed, [In] uint[] Buf, int Size)
    {
        
int Result = Seed;
        int i;
        int I;
        if (Buf != null)
        {
            int Start = 0;
            I = Size - 1;
            i = Start;
            if (I >= i)
            {
                I++;
                do
                {
                    // This is the same sequence as RndXORBuffer, but it walks the bytes of a uint
                    // array through Buffer, so Size counts bytes, not words.
                    Result = (Result ^ System.Buffer.GetByte((System.Array) (Buf), i)) * 0x8088405;
                    Result++;
                    System.Buffer.SetByte((System.Array) (Buf), i, (byte) (Result >>> 24));
                    i++;
                } while (i != I);
            }
        }

        return Result;
    }

    // Memory buffers
    public static int MemCompare([In] uint[] P1, [In] uint[] P2, int Size)
    {
        int Result;
        int i;
        int I;
        int Start = 0;
        // Only Size / 4 whole words are compared, so for Size 7 just the first word is checked and
        // the rest is ignored.
        I = Size / 4 - 1;
        i = Start;
        if (I >= i)
        {
            I++;
            do
            {
                if (P1[i] != P2[i] )
                {
                    // The first differing word pair decides the result, returned as P2[i] - P1[i]
                    // cast to int. The result is 0 when all compared words match.
                    Result = (int) (P2[i] - P1[i]);
                    return Result;
                }

                i++;
            } while (i != I);
        }

        Result = 0;
        return Result;
    }

    public static void ArrayClear(ref byte[] Arr, [In] int Index, [In] int Length)
    {
        System.Array.Clear(Arr, Index, Length);
    }

    public static void ArrayReverse(ref byte[] Arr, [In] int Offset, [In] int Length)
    {
        System.Array.Reverse(Arr, Offset, Length);
    }

    public static void InitDecUtil()
    {
    }

     /// <summary>
     /// These private fields only name types and are never read in this file.
     /// </summary>
     private static class DecUtilTypeRefs
 {
	private static uint[] TIntArray;
	private static TPAction TPAction;
	private static TPActions TPActions;
	private static TProtection TProtection;
}
}
}
