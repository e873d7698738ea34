/*
 * Builds and removes PKCS #1 v1.5 style block padding on big integers. PKCS1PadType1 and
 * PKCS1PadType2 assemble a Pad_Len-byte value by shifting and OR-ing big integers: a zero byte,
 * the type byte, a padding string, a zero separator, then the input. Type 1 pads with 0xFF and
 * type 2 with nonzero random bytes from the supplied generator. StripPKCS1Pad reverses this by
 * checking the type byte and returning the bytes after the first zero separator.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    internal partial class DefaultHelper
    {
        /// <summary>
        /// Example: with Pad_Len 16 and a 5-byte Input, the result's bytes are 00 02, then eight
        /// random nonzero bytes, then 00, then the five input bytes.
        /// </summary>
        [TMethod(TMethodKinds.mkClass)]
        public static RBigInteger PKCS1PadType2(DefaultHelper.DefaultHelperFactory Self, [In] RBigInteger Input, int Pad_Len, TScRandom Rand)
        {
            int index;
            int lastIndex;
            RBigInteger result = default(RBigInteger);
            result.__Initialize__();
            RBigInteger padValue = default(RBigInteger);
            padValue.__Initialize__();
            // This is Input's length in whole bytes, from its bit count rounded up, so leading
            // zero bytes of the input are not counted.
            int PadBytes = ((TBigInteger.BitCount(TBigInteger.BigIntegerFactory.ReadOnlyMode, Input) + 7) >> 3);
            // Three bytes are reserved for the top zero byte, the type byte and the separator, and
            // the rest becomes padding. If Input leaves fewer than three spare bytes, the count is
            // clamped to zero and no padding is written.
            int padLength = (Pad_Len - PadBytes) - 3;
            if (padLength < 0)
                padLength = 0;
            byte[] pad = new byte[padLength];
            byte[] RandomBytes = new byte[1];
            for (index = 0, lastIndex = ((pad == null) ? 0 : pad.Length) - 1; index <= lastIndex; index++)
            {
                // One byte at a time is drawn from Rand and drawn again while it is zero, so the
                // padding never holds the zero byte that StripPKCS1Pad takes as the separator.
                Rand.Random(ref RandomBytes, 0, 1);
                while (RandomBytes[0] == 0)
                    Rand.Random(ref RandomBytes, 0, 1);
                pad[index] = RandomBytes[0];
            }
            TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref padValue, pad);
            // Shifting up by PadBytes + 1 bytes places the padding above the input, with one zero
            // byte left between them as the separator.
            padValue = TBigInteger.shl_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, padValue, ((PadBytes + 1) << 3));
            padValue.CloneData();
            // Type byte 2, shifted up Pad_Len - 2 bytes, sits second from the top of the block,
            // and the top byte stays zero.
            TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref result, 2ul);
            result = TBigInteger.shl_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, result, ((Pad_Len - 2) << 3));
            result.CloneData();
            // When Input fits, the three parts cover separate byte ranges, so OR-ing them joins
            // them end to end.
            result = TBigInteger.Or_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, result, padValue);
            result.CloneData();
            result = TBigInteger.Or_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, result, Input);
            result.CloneData();
            return result;
        }

        /// <summary>
        /// This has the same layout as PKCS1PadType2, but the type byte is 1 and every padding byte
        /// is 0xFF, so the result depends only on Input and Pad_Len.
        /// </summary>
        [TMethod(TMethodKinds.mkClass)]
        public static RBigInteger PKCS1PadType1(DefaultHelper.DefaultHelperFactory Self, [In] RBigInteger Input, int Pad_Len)
        {
            int index;
            int lastIndex;
            RBigInteger result = default(RBigInteger);
            result.__Initialize__();
            RBigInteger padValue = default(RBigInteger);
            padValue.__Initialize__();
            int PadBytes = ((TBigInteger.BitCount(TBigInteger.BigIntegerFactory.ReadOnlyMode, Input) + 7) >> 3);
            int padLength = (Pad_Len - PadBytes) - 3;
            if (padLength < 0)
                padLength = 0;
            byte[] pad = new byte[padLength];
            for (index = 0, lastIndex = ((pad == null) ? 0 : pad.Length) - 1; index <= lastIndex; index++)
            {
                pad[index] = 255;
            }
            TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref padValue, pad);
            padValue = TBigInteger.shl_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, padValue, ((PadBytes + 1) << 3));
            padValue.CloneData();
            TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref result, 1ul);
            result = TBigInteger.shl_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, result, ((Pad_Len - 2) << 3));
            result.CloneData();
            result = TBigInteger.Or_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, result, padValue);
            result.CloneData();
            result = TBigInteger.Or_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, result, Input);
            result.CloneData();
            return result;
        }

        /// <summary>
        /// Throws EScError when the first byte differs from pType, when a type 1 padding byte is
        /// not 0xFF, or when no data follows a separator.
        /// </summary>
        [TMethod(TMethodKinds.mkClass)]
        public static byte[] StripPKCS1Pad(DefaultHelper.DefaultHelperFactory Self, [In] RBigInteger Input, int pType)
        {
            int index;
            byte[] data = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Input);
            // The error message appends the expected type number to the resource text.
            if (data[0] != pType)
            {
                throw new EScError(
                    Borland.Delphi.Units.System.LoadResString(typeof(Units.ScConsts), Units.ScConsts.SInvalidPadd) + Borland.Vcl.Units.SysUtils.IntToStr(pType)
                    );
            }
            // The scan starts after the type byte and looks for the first zero; index++ before
            // break moves onto the first data byte. Example: 01 FF FF 00 41 42 stops at index 3
            // and leaves index 4.
            for (index = 1; index < ((data == null) ? 0 : data.Length); index++)
            {
                if (data[index] == 0)
                {
                    index++;
                    break;
                }
                // Type 2 accepts any nonzero padding byte.
                if ((pType == 1) && (data[index] != 0xff))
                    throw new EScError(
                        Units.ScConsts.SIPCooruptData
                        );
            }
            // Zero bytes after the separator belong to the data and are kept.
            // A missing separator, or nothing after it, leaves no data and is rejected.
            if (index == ((data == null) ? 0 : data.Length))
                throw new EScError(
                    Units.ScConsts.SIPCooruptData
                    );
            // Everything from index to the end is data, so the example above copies 41 42.
            int length = ((data == null) ? 0 : data.Length) - index;
            if (length < 0)
                length = 0;
            byte[] result = new byte[length];
            Buffer.BlockCopy(data, index, result, 0, (result == null) ? 0 : result.Length);
            return result;
        }

        /// <summary>
        /// This forces the ScBridge unit's static constructor to run before this class is first
        /// used.
        /// </summary>
        static DefaultHelper()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.ScBridge).TypeHandle);
        }

        /// <summary>
        /// Free, ClassType and the class methods below forward to TObjectHelper, passing this
        /// instance or the Self factory reference.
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

        [TMethod(TMethodKinds.mkClass)]
        public static string ClassName(DefaultHelper.DefaultHelperFactory Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(TMethodKinds.mkClass)]
        public static bool ClassNameIs(DefaultHelper.DefaultHelperFactory Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [return: TAliasType(typeof(ClassReference))]
        [TMethod(TMethodKinds.mkClass)]
        public static ClassReference ClassParent(DefaultHelper.DefaultHelperFactory Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(TMethodKinds.mkClass)]
        public static Type ClassInfo(DefaultHelper.DefaultHelperFactory Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(TMethodKinds.mkClass)]
        public static bool InheritsFrom(DefaultHelper.DefaultHelperFactory Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(TMethodKinds.mkClass)]
        public static System.Reflection.MemberInfo MethodAddress(DefaultHelper.DefaultHelperFactory Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(TMethodKinds.mkClass)]
        public static string MethodName(DefaultHelper.DefaultHelperFactory Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }
}
