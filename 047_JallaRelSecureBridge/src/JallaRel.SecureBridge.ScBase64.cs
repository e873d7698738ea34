/*
 * Converts bytes to and from Base64 text bytes using lookup tables held by ScBase64, and the
 * static constructor initializes ScBase64 before they are read. Encode turns each 3 input bytes
 * into 4 table entries and pads a 1- or 2-byte tail out to 4. Decode reverses this through a bit
 * accumulator, skipping bytes whose table entry is negative and stopping at the pad character. The
 * one-argument overloads cover the whole array and treat null as length 0, and both methods return
 * a newly allocated array.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    [TUnitName("JallaRel.SecureBridge.ScBase64")]
    public partial class TBase64
    {
        [TMethod(4)]
        public static Byte[] Encode(Base64Factory Self, [In] Byte[] data)
        {
            var tmp74 = Encode(Self, data, 0, data != null ? data.Length : 0);
            return tmp74;
        }
        
        [TMethod(4)]
        public static Byte[] Encode(Base64Factory Self, [In] Byte[] data, int offset, int length)
        {
            Byte[] Result = default;
            // Output holds 4 bytes per full triple plus 4 for any tail. For length 5, triples is 1
            // and remainder is 2, giving 8 bytes, and limit = offset + 3 marks where the full
            // triples end.
            var triples = length / 3;
            int length_mod_3;
            var remainder = length % 3;
            var limit = offset + length - remainder;
            Byte a;
            Byte b;
            Byte c;
            int i;
            int pos;
            Byte d;
            
            if (remainder != 0)
                length_mod_3 = 4;
            else
                length_mod_3 = 0;
            length_mod_3 += triples * 4;
            {
                // Result is still null here, so this block only allocates a zeroed array of
                // length_mod_3 bytes, with a negative size clamped to 0, and the copy branch never
                // runs.
                Byte[] tmp1 = Result;
                int tmp3 = length_mod_3;
                if (length_mod_3 < 0)
                    tmp3 = 0;
                Byte[] tmp4 = new Byte[tmp3];
                Byte[] tmp2 = tmp4;
                if (length_mod_3 > 0 && tmp1 != null)
                {
                    int tmp5;
                    if ((tmp5 = tmp1.Length) > length_mod_3)
                        tmp5 = length_mod_3;
                    if (tmp5 > 0)
                        Array.Copy(tmp1, tmp2, tmp5);
                }
                Result = tmp4;
            }
            
            i = offset;
            pos = 0;
            if (i < limit)
            {
                do
                {
                    // Splits bytes i..i+2 into four 6-bit values: the first byte's top 6 bits; its
                    // low 2 bits with the second byte's high 4; the second byte's low 4 with the
                    // third byte's high 2; and the third byte's low 6.
                    a = (Byte)(((int)data[i] & 0xfc) >> 2);
                    b = (Byte)(((int)data[i] & 3) << 4 | ((int)data[i + 1] & 0xf0) >> 4);
                    c = (Byte)(((int)data[i + 1] & 0xf) << 2 | ((int)data[i + 2] & 0xc0) >> 6);
                    d = (Byte)((int)data[i + 2] & 0x3f);
                    Result[pos] = ScBase64._toBase64[(int)a];
                    Result[pos + 1] = ScBase64._toBase64[(int)b];
                    Result[pos + 2] = ScBase64._toBase64[(int)c];
                    Result[pos + 3] = ScBase64._toBase64[(int)d];
                    i += 3;
                    pos += 4;
                }
                while (i < limit);
            }
            // The loop leaves i at limit, the first tail byte. With one tail byte the output is a,
            // b and two pad entries; with two, b and c also take bits of the second byte and only
            // d stays padded.
            if (remainder != 0)
            {
                a = (Byte)(((int)data[i] & 0xfc) >> 2);
                b = (Byte)(((int)data[i] & 3) << 4);
                // PAD is used as an index into _toBase64, so the byte written for it is that
                // table's entry.
                c = (Byte)ScBase64.PAD;
                d = (Byte)ScBase64.PAD;
                if (remainder == 2)
                {
                    b |= (Byte)(((int)data[i + 1] & 0xf0) >> 4);
                    c = (Byte)(((int)data[i + 1] & 0xf) << 2);
                }
                Result[pos] = ScBase64._toBase64[(int)a];
                pos += 1;
                Result[pos] = ScBase64._toBase64[(int)b];
                pos += 1;
                Result[pos] = ScBase64._toBase64[(int)c];
                pos += 1;
                Result[pos] = ScBase64._toBase64[(int)d];
            }
            return Result;
        }
        
        [TMethod(4)]
        public static Byte[] Decode(Base64Factory Self, [In] Byte[] data)
        {
            var tmp75 = Decode(Self, data, 0, data != null ? data.Length : 0);
            return tmp75;
        }
        
        [TMethod(4)]
        public static Byte[] Decode(Base64Factory Self, [In] Byte[] encoded, int offset, int length)
        {
            int cache = 0;
            Byte[] Result = default;
            int outputSize;
            int accumulator;
            int limit = offset + length;
            int d;
            int counter;
            int i;
            int tmp21;
            int tmp23;
            int tmp24;
            int tmp26;
            
            // Upper bound on the output size, e.g. 8 input characters give 6 bytes. Pad
            // characters, skipped bytes and an early stop make the real count smaller, and the
            // trim at the end handles that.
            outputSize = length * 3 / 4;
            {
                Byte[] tmp27 = Result;
                int tmp29 = outputSize;
                if (outputSize < 0)
                    tmp29 = 0;
                Byte[] tmp30 = new Byte[tmp29];
                Byte[] tmp28 = tmp30;
                if (outputSize > 0 && tmp27 != null)
                {
                    int tmp31;
                    if ((tmp31 = tmp27.Length) > outputSize)
                        tmp31 = outputSize;
                    if (tmp31 > 0)
                        Array.Copy(tmp27, tmp28, tmp31);
                }
                Result = tmp30;
            }
            
            accumulator = 0;
            counter = 0;
            i = offset;
            // The loop runs i from offset to limit - 1, and tmp23 becomes limit as the exit value.
            // An empty range skips the loop, so null or empty input returns an empty array.
            tmp23 = limit - 1;
            tmp21 = i;
            if (tmp23 >= tmp21)
            {
                tmp23 += 1;
                do
                {
                    tmp24 = ScBase64._fromBase64[(int)encoded[i]];
                    d = tmp24;
                    // Each valid character adds 6 bits. Once 8 or more are pending, the top 8
                    // become one byte and cache keeps the leftover count: two characters give 12
                    // bits, one byte and 4 left over. Bits shifted past the top of the int are
                    // never read again.
                    if (tmp24 >= 0)
                    {
                        accumulator = accumulator << 6 | d;
                        cache += 6;
                        if (cache >= 8)
                        {
                            cache -= 8;
                            tmp26 = counter;
                            Result[tmp26] = (Byte)(accumulator >> cache & 0xff);
                            counter = tmp26 + 1;
                        }
                    }
                    else
                        if (encoded[i] == ScBase64._toBase64[(int)ScBase64.PAD])
                            break;
                    ++i;
                }
                while (i != tmp23);
            }
            // Shrinks Result to the counter bytes actually written. For example, four characters
            // ending in two pads have an estimate of 3, one byte written, and a returned length of
            // 1.
            if (outputSize > counter)
            {
                Byte[] tmp32 = Result;
                int tmp;
                int tmp33 = counter;
                if (counter < 0)
                    tmp33 = 0;
                Byte[] tmp34 = new Byte[tmp33];
                Byte[] tmp35 = tmp34;
                if (counter > 0 && tmp32 != null)
                {
                    if ((tmp = tmp32.Length) > counter)
                        tmp = counter;
                    if (tmp > 0)
                        Array.Copy(tmp32, tmp35, tmp);
                }
                Result = tmp34;
            }
            return Result;
        }
        
        /// <summary>
        /// These members forward to TObjectHelper, the instance ones passing this and the static
        /// ones passing Self cast to ClassReference.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        
        [TMethod(4)]
        public static string ClassName(Base64Factory Self)
        {
            return TObjectHelper.ClassName((ClassReference)Self);
        }
        
        [TMethod(4)]
        public static bool ClassNameIs(Base64Factory Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }
        
        [TMethod(4)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(Base64Factory Self)
        {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }
        
        [TMethod(4)]
        public static System.Type ClassInfo(Base64Factory Self)
        {
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }
        
        [TMethod(4)]
        public static bool InheritsFrom(Base64Factory Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }
        
        [TMethod(4)]
        public static System.Reflection.MemberInfo MethodAddress(Base64Factory Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }
        
        [TMethod(4)]
        public static string MethodName(Base64Factory Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }
        
        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        

        static TBase64()
        {
            // Initializes ScBase64's static state before Encode or Decode read its tables.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (ScBase64).TypeHandle);
        }
    }
}
