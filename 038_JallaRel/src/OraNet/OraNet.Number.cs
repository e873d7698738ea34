/*
 * Converts numbers between a variable-length base-100 byte encoding and .NET long, double, packed
 * BCD and decimal text, and compares two encoded values. Byte 0 holds the sign in bit 0x80 and the
 * base-100 exponent offset by 65. Each following byte holds one base-100 digit plus 1. A negative
 * value stores its exponent byte bit-inverted and each digit as 101 minus the digit, and ends with
 * 102 when it has fewer than 20 digits. A single 128 is zero, [255, 101] is positive infinity and
 * a single 0 is negative infinity. Decoders first turn the bytes back into an exponent plus plain
 * digits, the methods share no state, and the double conversions pass their arithmetic through
 * CheckFinite.
 */
using System;
using System.Runtime.InteropServices;

namespace OraNet {
  internal partial class OraNumber : N_342 {

    public OraNumber(N_143 Parent) : base(Parent)
    {
    }

    /// <summary>
    /// Returns -1, 0 or 1 by checking sign, then exponent, then digits, then digit count. Zero (a
    /// single 128) has bit 0x80 set, so it is handled as a positive value with exponent -65 unless
    /// both inputs are zero or negative infinity.
    /// </summary>
    public static int Compare(OraNumber.bp Self, [In] byte[] number1, [In] byte[] number2)
    {
      int Result = 0;
      int I = 0;
      int Len1 = 0;
      int Len2 = 0;
      if(IsZeroOrMinusInfinity(number1) && IsZeroOrMinusInfinity(number2))
        Result = 0;
      else {
        int Exponent1 = 0;
        int Exponent2 = 0;
        // A set bit 0x80 marks a non-negative value.
        bool Positive1 = ((number1[0] & 0x80) != 0);
        bool Positive2 = ((number2[0] & 0x80) != 0);
        // Values of opposite sign are ordered by sign alone.
        if(Positive1 != Positive2) {
          if(Positive2)
            Result = -1;
          else
            Result = 1;
        }
        else {
          Len1 = ((number1 != null) ? number1.Length : 0);
          if(Positive1)
            Exponent1 = (number1[0] & 0x7F) - 65;
          else {
            // A negative value with exactly 20 digits (length 21) carries no 102 terminator unless
            // its last byte really is 102, so only then is the last byte kept.
            if((Len1 - 1 != 20) || (number1[Len1 - 1] == 102))
              Len1--;
            // Inverting byte 0 of a negative value recovers its exponent byte before the offset of
            // 65 is removed.
            Exponent1 = (~number1[0] & 0x7F) - 65;
          }
          Len2 = ((number2 != null) ? number2.Length : 0);
          if(Positive2)
            Exponent2 = (number2[0] & 0x7F) - 65;
          else {
            if((Len2 - 1 != 20) || (number2[Len2 - 1] == 102))
              Len2--;
            Exponent2 = (~number2[0] & 0x7F) - 65;
          }
          // A larger exponent means a larger magnitude, which makes a negative value the smaller
          // one.
          if(Exponent2 > Exponent1) {
            if(Positive1)
              Result = -1;
            else
              Result = 1;
          }
          else if(Exponent2 < Exponent1) {
            if(Positive1)
              Result = 1;
            else
              Result = -1;
          }
          else {
            // Raw bytes are compared directly for both signs: negative digits are stored as 101
            // minus the digit, so their byte order is already reversed. For example 123 [194,2,24]
            // against 124 [194,2,25] differs at index 2 and returns -1.
            for(I = 1; I < Len1 && I < Len2; I++) {
              if(number1[I] > number2[I])
                return 1;
              if(number1[I] < number2[I])
                return -1;
            }
            // With an equal prefix, the longer number has further nonzero digits and so the larger
            // magnitude.
            if(Len1 > Len2) {
              if(Positive1)
                Result = 1;
              else
                Result = -1;
            }
            else if(Len1 < Len2) {
              if(Positive1)
                Result = -1;
              else
                Result = 1;
            }
            else
              Result = 0;
          }
        }
      }
      return Result;
    }

    /// <summary>
    /// Encodes a long. Example: 12300 splits into pairs 1, 23, 00, the trailing zero pair is
    /// trimmed, and the result is [195, 2, 24].
    /// </summary>
    public static byte[] IntToNumber(OraNumber.bp Self, long Value, uint IntLength, uint SignFlag)
    {
      byte[] Result = null;
      int I = 0;
      byte J = 0;
      int L = 0;
      int R = 0;
      byte[] Digits = new byte[20];
      byte[] TempDigits = new byte[20];
      int Sign = 0;
      if(Value == 0) {
        Array.Resize(ref Result, 1);
        Result[0] = 128;
      }
      else {
        if(Value >= 0)
          Sign = 1;
        else
          Sign = (-1);
        I = 0;
        // Collects base-100 digits from least significant first; Math.Abs is applied to each
        // remainder, so a negative Value gives digits 0..99 without negating Value itself.
        while(Value != 0) {
          TempDigits[I] = (byte) Math.Abs(Value % 100);
          Value /= 100;
          I++;
        }
        I--;
        J = 0;
        R = I;
        L = R;
        // Reverses the pairs into most-significant-first order; J ends as the digit count R + 1.
        while(J <= R) {
          Digits[J] = TempDigits[L];
          J++;
          L--;
        }
        // Drops trailing zero pairs, reducing the count J with each one, but always keeps the
        // first digit.
        if(I > 0) {
          while(true) {
            if(Digits[I] != 0)
              break;
            I--;
            J--;
            if(!(I > 0))
              break;
          }
        }
        if(Sign >= 0) {
          Array.Resize(ref Result, J + 1);
          // Exponent R plus the offset 65 plus the sign bit 128; for 12300, R = 2 gives 195.
          Result[0] = (byte) (R + 128 + 65);
          for(I = 0; I < J; I++)
            Result[I + 1] = (byte) (Digits[I] + 1);
        }
        else {
          // A negative value inverts the exponent byte, stores 101 minus each digit and appends
          // 102 when fewer than 20 digits; -12300 becomes [60, 100, 78, 102].
          if(J < 20)
            Array.Resize(ref Result, J + 2);
          else
            Array.Resize(ref Result, J + 1);
          Result[0] = unchecked ((byte) ~(R + 128 + 65));
          I = 0;
          while(I < J) {
            Result[I + 1] = (byte) (101 - Digits[I]);
            I++;
          }
          if(I < 20)
            Result[I + 1] = 102;
        }
      }
      return Result;
    }

    /// <summary>
    /// Decodes to a long, truncating any fractional part toward zero. Zero and both infinities give
    /// 0.
    /// </summary>
    public static long NumberToInt(OraNumber.bp Self, [In] byte[] Value, uint IntLength, uint SignFlag)
    {
      long Result = 0;
      int I = 0;
      int AEnd = 0;
      byte S = 0;
      int Expo = 0;
      byte[] A = new byte[31];
      if((((Value != null) ? Value.Length : 0) == 1 && Value[0] == 128) || (((Value != null) ? Value.Length : 0) == 2 && Value[0] == 255 && Value[1] == 101) || (((Value != null) ? Value.Length : 0) == 1 && Value[0] == 0))
        Result = 0;
      else {
        S = (byte) ((Value != null) ? Value.Length : 0);
        if((Value[0] & 0x80) != 0) {
          A[0] = unchecked ((byte) ((Value[0] & 0x7F) - 65));
          for(I = 1; I < S; I++)
            A[I] = (byte) (Value[I] - 1);
        }
        else {
          // Removes the negative terminator from the count S under the same rule as Compare.
          if((S - 1 != 20) || (Value[S - 1] == 102))
            S--;
          A[0] = unchecked ((byte) ((~Value[0] & 0x7F) - 65));
          for(I = 1; I < S; I++)
            A[I] = (byte) (101 - Value[I]);
        }
        // The exponent was stored into a byte and is read back as sbyte, so negative exponents
        // survive.
        Expo = unchecked ((sbyte) A[0]);
        S--;
        Result = 0;
        // Only the digits at or above the units pair are used, AEnd = min(digit count, Expo + 1);
        // for 1.5, [193, 2, 51], AEnd = 1 and the result is 1.
        if((int) S <= Expo + 1)
          AEnd = S;
        else
          AEnd = Expo + 1;
        for(I = 0; I < AEnd; I++)
          Result = Result * 100 + A[I + 1];
        I = Expo - S;
        if(I >= 0)
          do {
            Result *= 100;
            I--;
          } while(I != (-1));
        if((Value[0] & 0x80) == 0) {
          Result = (-Result);
        }
      }
      return Result;
    }

    /// <summary>
    /// Encodes a double with at most 15 significant decimal digits in up to 8 base-100 digits. Zero
    /// and both infinities map to their fixed encodings.
    /// </summary>
    public static byte[] RealToNumber(OraNumber.bp Self, double Value, uint RealLength)
    {
      byte[] Result = null;
      int I = 0;
      byte J = 0;
      byte L = 0;
      byte[] Digits = new byte[20];
      int Sign = 0;
      int Exponent = 0;
      bool Round = false;
      byte n = 0;
      if(Value == 0) {
        Array.Resize(ref Result, 1);
        Result[0] = 128;
      }
      else if(Value == double.PositiveInfinity) {
        Array.Resize(ref Result, 2);
        Result[0] = 255;
        Result[1] = 101;
      }
      else if(Value == double.NegativeInfinity) {
        Array.Resize(ref Result, 1);
        Result[0] = 0;
      }
      else {
        // NaN reaches this branch, and CheckFinite then throws OverflowException.
        if(Value > 0)
          Sign = 1;
        else
          Sign = (-1);
        Value = CheckFinite(Math.Abs(Value));
        Exponent = 0;
        // Each of the 8 rows of f.powerTable is tried in turn: when a value below 1 is at most
        // column 2, column 0 is subtracted from Exponent and the value is multiplied by column 1.
        // One further step below multiplies by 100 if the value is still under 1.
        if(Value < 1) {
          I = 0;
          do {
            if(f.powerTable[I, 2] >= Value) {
              Exponent -= (int) f.powerTable[I, 0];
              Value = CheckFinite(Value * f.powerTable[I, 1]);
            }
            I = I + 1;
          } while(!(I == 8));
          if(Value < 1) {
            Exponent--;
            Value = CheckFinite(Value * 100);
          }
        }
        else {
          I = 0;
          do {
            // For values of 1 or more, a row applies when column 1 does not exceed the value;
            // column 0 is added to Exponent and the value is multiplied by column 2.
            if(f.powerTable[I, 1] <= Value) {
              Exponent += (int) f.powerTable[I, 0];
              Value = CheckFinite(Value * f.powerTable[I, 2]);
            }
            I = I + 1;
          } while(!(I == 8));
        }
        // A one-decimal-digit leading pair leaves room for 14 more decimal digits in the remaining
        // 7 pairs. Round chooses between rounding on the ninth pair and rounding the eighth pair
        // to tens, so that 15 significant decimal digits are kept either way.
        Round = Value < 10;
        L = 8;
        n = unchecked ((byte) (long) Value);
        // Takes the integer part as the next pair and shifts the next two decimals up; after the
        // loop n holds the ninth pair, used only for rounding.
        for(I = 0; I < L; I++) {
          Digits[I] = n;
          Value = CheckFinite((Value - n) * 100);
          n = unchecked ((byte) (long) Value);
        }
        I = 7;
        if(Round) {
          if(n >= 50)
            Digits[I] = unchecked ((byte) (Digits[I] + 1));
        }
        else
          Digits[I] = unchecked ((byte) (((uint) (Digits[I] + 5)) / 10 * 10));
        // Carries a pair that reached 100 into the pair before it. If the leading pair overflows,
        // it becomes 1 and Exponent goes up by one, because every later pair is already 0.
        while(Digits[I] == 100) {
          if(I == 0) {
            Exponent++;
            Digits[I] = 1;
            break;
          }
          else {
            Digits[I] = 0;
            I--;
            Digits[I] = unchecked ((byte) (Digits[I] + 1));
          }
        }
        // Trims trailing zero pairs; L becomes the digit count, at least 1.
        I = 7;
        while(!(I == 0 || Digits[I] != 0)) {
          L = unchecked ((byte) (L - 1));
          I = I - 1;
        }
        J = L;
        if(Sign >= 0) {
          Array.Resize(ref Result, J + 1);
          Result[0] = unchecked ((byte) (Exponent + 128 + 65));
          for(I = 0; I < J; I++)
            Result[I + 1] = (byte) (Digits[I] + 1);
        }
        else {
          if(J < 20)
            Array.Resize(ref Result, J + 2);
          else
            Array.Resize(ref Result, J + 1);
          Result[0] = unchecked ((byte) ~(Exponent + 128 + 65));
          I = 0;
          while(I < J) {
            Result[I + 1] = (byte) (101 - Digits[I]);
            I++;
          }
          if(I < 20)
            Result[I + 1] = 102;
        }
      }
      return Result;
    }

    /// <summary>
    /// Decodes to a double, using at most 15 base-100 digits and rounding on the next one. Zero,
    /// [255, 101] and [0] give 0 and the two infinities.
    /// </summary>
    public static double NumberToReal(OraNumber.bp Self, [In] byte[] Value, uint RealLength)
    {
      double Result = 0;
      int I = 0;
      int ExpI = 0;
      byte S = 0;
      int Expo = 0;
      byte[] A = new byte[31];
      int __tmp = 0;
      if(Value == null)
        __tmp = 0;
      else
        __tmp = Value.Length;
      S = unchecked ((byte) __tmp);
      if(S == 1 && Value[0] == 128)
        Result = 0;
      else if(S == 2 && Value[0] == 255 && Value[1] == 101)
        Result = double.PositiveInfinity;
      else if(S == 1 && Value[0] == 0)
        Result = double.NegativeInfinity;
      else {
        int CurPos = 0;
        if((Value[0] & 0x80) != 0) {
          A[0] = unchecked ((byte) ((Value[0] & 0x7F) - 65));
          for(I = 1; I < S; I++)
            A[I] = (byte) (Value[I] - 1);
        }
        else {
          if((S - 1 != 20) || (Value[S - 1] == 102))
            S = unchecked ((byte) (S - 1));
          A[0] = unchecked ((byte) ((~Value[0] & 0x7F) - 65));
          for(I = 1; I < S; I++)
            A[I] = (byte) (101 - Value[I]);
        }
        Expo = unchecked ((sbyte) A[0]);
        Result = 0;
        I = 1;
        CurPos = 0;
        // ExpI starts at the number of pairs in the integer part, falls by one per digit consumed,
        // and ends as the power of 100 still to apply.
        ExpI = Expo + 1;
        while(I < S && CurPos < 15) {
          Result = CheckFinite(Result * 100 + A[I]);
          I++;
          CurPos++;
          ExpI--;
        }
        // A sixteenth pair of 50 or more rounds the accumulated integer up by one.
        if(I < S && A[I] >= 50)
          Result = CheckFinite(Result + 1);
        // Example: for 1.5, [193, 2, 51], digits 1 and 50 give 150 and ExpI = -1, so one division
        // gives 1.5. Division can reach 0 but not infinity.
        if(ExpI > 0) {
          do {
            Result = CheckFinite(Result * 100);
            ExpI--;
          } while(ExpI > 0);
        }
        else if(ExpI < 0) {
          do {
            Result = CheckFinite(Result / 100);
            ExpI++;
          } while(ExpI < 0);
        }
        if((Value[0] & 0x80) == 0) {
          Result = CheckFinite(-Result);
        }
      }
      return Result;
    }

    /// <summary>
    /// Converts packed BCD to the base-100 encoding. Value[0] is the digit count, bit 128 of
    /// Value[1] marks a negative value, its low 6 bits are the count of digits after the decimal
    /// point, and digits follow from Value[2], two per byte with the high nibble first.
    /// </summary>
    public static byte[] FromBCD(OraNumber.bp Self, byte[] Value, uint RealLength)
    {
      byte[] Result = null;
      int I = 0;
      int J = 0;
      bool LSN = false;
      bool Sign = false;
      int ExponentI = 0;
      int AIndex = 0;
      int DI = 0;
      bool Odd = false;
      byte NewPow = 0;
      int MantissaLength = 0;
      int RetIndex = 0;
      int n = 0;
      // A digit count of 0 or above 64, or bit 64 of Value[1], yields zero.
      if(((Value[0] == 0) || (Value[0] > 64)) || ((uint)((Value[1] & 64)) > 0)) {
        Array.Resize(ref Result, 1);
        Result[0] = 128;
      }
      else {
        J = Value[0];
        Sign = ((Value[1] & 128) == 0);
        MantissaLength = ((Value[1] & 63));
        // Walks back from the last data byte, dropping trailing zero digits and lowering the
        // fraction-digit count with each one; that count may go negative for integers that end in
        // zeros. A whole zero byte holds 2 digits, or 1 when the count is odd.
        I = (J + 1) / 2 + 1;
        while(true) {
          if(Value[I] != 0) {
            if((J % 2) == 0) {
              if((Value[J / 2 + 1] & 15) == 0) {
                J--;
                MantissaLength--;
              }
            }
            else if((Value[I] & 240) == 0) {
              J--;
              MantissaLength--;
            }
            break;
          }
          MantissaLength -= 2 - (J % 2);
          J -= 2 - (J % 2);
          I--;
          if(!(I > 1))
            break;
        }
        // Skips leading zero bytes, two digits each. If the first nonzero byte has a zero high
        // nibble, reading starts at its low nibble (LSN false) and one digit is dropped.
        RetIndex = 2;
        LSN = true;
        n = (J + 1) / 2 + 1;
        for(I = 2; I <= n; I++) {
          if(Value[I] != 0) {
            if((Value[I] & 240) == 0) {
              LSN = false;
              J--;
            }
            break;
          }
          else {
            RetIndex++;
            J -= 2;
          }
        }
        if(J == 0) {
          Array.Resize(ref Result, 1);
          Result[0] = 128;
        }
        else {
          // J - MantissaLength is the count of integer digits. When it is even, the first digit
          // lands in the tens place of a pair (Odd true). For 123.45, 3 integer digits give
          // ExponentI = 1.
          Odd = ((J - MantissaLength) % 2) == 0;
          if((J - MantissaLength) >= 0)
            ExponentI = (J - MantissaLength + 1) / 2 - 1;
          else
            ExponentI = (J - MantissaLength) / 2 - 1;
          // The number of base-100 digits: for 123.45, (5 + 1 + 1) / 2 = 3, giving [194, 2, 24,
          // 46].
          AIndex = (J + 1 + ((J - MantissaLength) & 1)) / 2;
          if(Sign) {
            Array.Resize(ref Result, AIndex + 1);
            Result[0] = unchecked ((byte) (ExponentI + 128 + 65));
          }
          else {
            if(AIndex < 20) {
              Array.Resize(ref Result, AIndex + 2);
              Result[AIndex + 1] = 102;
            }
            else {
              Array.Resize(ref Result, AIndex + 1);
            }
            Result[0] = unchecked ((byte) ~(ExponentI + 128 + 65));
          }
          DI = 1;
          Result[1] = 0;
          // Takes digits alternately from the high and low nibble. A tens digit is written as
          // tens, and the following units digit adds itself plus the encoding's +1 before moving
          // on to the next pair.
          for(I = 1; I <= J; I++) {
            if(LSN) {
              NewPow = unchecked ((byte) ((Value[RetIndex] & 240) >> 4));
            }
            else {
              NewPow = unchecked ((byte) (Value[RetIndex] & 15));
              RetIndex++;
            }
            LSN = !LSN;
            if(Odd) {
              Result[DI] = unchecked ((byte) (NewPow * 10));
            }
            else {
              Result[DI] = unchecked ((byte) (Result[DI] + NewPow + 1));
              DI++;
            }
            Odd = !Odd;
          }
          // When the last digit filled only a tens place, that pair still needs its +1.
          if(!Odd)
            Result[DI] = unchecked ((byte) (Result[DI] + 1));
          if(!Sign) {
            // Turns the stored digit + 1 into 101 minus the digit for a negative value. Example:
            // BCD 0.05 (digits 05, 2 fraction digits) becomes [192, 6], or [63, 96, 102] when
            // negative.
            for(I = 1; I <= AIndex; I++)
              Result[I] = (byte) (102 - Result[I]);
          }
        }
      }
      return Result;
    }

    /// <summary>
    /// Writes packed BCD into the caller's Result buffer, in the same layout FromBCD reads, up to
    /// index 33. The base-100 value is expanded into decimal digits, and then a digit count and a
    /// fraction-digit count are written into Result[0] and Result[1].
    /// </summary>
    public static void ToBCD(OraNumber.bp Self, [In] byte[] number, uint numberLength, ref byte[] Result, uint ResultLength)
    {
      int ExponentI = 0;
      int DI = 0;
      int OIndex = 0;
      int J = 0;
      bool LSN = false;
      byte len = unchecked ((byte) numberLength);
      byte n = 0;
      // Zero and both infinities become zero digits with no fraction.
      if(((len == 1) && (number[0] == 128)) || ((len == 2) && (number[0] == 255) && (number[1] == 101)) || ((len == 1) && (number[0] == 0))) {
        Result[0] = 0;
        Result[1] = 0;
      }
      else {
        bool Positive = false;
        if((number[0] & 0x80) != 0) {
          Positive = true;
          Result[1] = 0;
          ExponentI = unchecked ((sbyte) ((number[0] & 0x7F) - 65));
        }
        else {
          Positive = false;
          Result[1] = 0x80;
          if((len - 1 != 20) || (number[len - 1] == 102))
            len = unchecked ((byte) (len - 1));
          ExponentI = unchecked ((sbyte) ((~number[0] & 0x7F) - 65));
        }
        // Turns the base-100 exponent e into a count of integer decimal digits: 2e + 1, or 2e + 2
        // when the leading pair has two decimal digits (PadLSB).
        ExponentI = (ExponentI << 1) + 1;
        if(2u <= len) {
          bool PadLSB;
          if(Positive)
            PadLSB = (number[1] - 1) / 10 != 0;
          else
            PadLSB = (101 - number[1]) / 10 != 0;
          LSN = true;
          OIndex = 2;
          J = (len - 1) << 1;
          if(!PadLSB)
            J--;
          else
            ExponentI++;
          if(Positive)
            n = unchecked ((byte) (number[len - 1] - 1));
          else
            n = unchecked ((byte) (101 - number[len - 1]));
          // A last pair ending in 0 contributes one digit less.
          if(((n % 10u)) == 0)
            J--;
          // A negative integer-digit count means zeros after the decimal point before the first
          // digit; these are written first. More than 64 digits in total throws.
          if(ExponentI < 0) {
            if(J - ExponentI > 64) {
              throw(new Exception("Cannot convert to Number to BCD"));
            }
            OIndex = 2 - ExponentI / 2;
            LSN = ((ExponentI % 2) == 0);
            J -= ExponentI;
            ExponentI = 0;
            for(DI = 2; DI <= OIndex; DI++)
              Result[DI] = 0;
          }
          // For each pair, writes its tens digit and then its units digit. When LSN is true the
          // digit is set into the high nibble; otherwise it is added to the low nibble and OIndex
          // advances. The first pair's tens digit is skipped when it is a single digit.
          DI = 1;
          do {
            if(Positive)
              n = unchecked ((byte) (number[DI] - 1));
            else n = unchecked ((byte) (101 - number[DI]));
            if(PadLSB) {
              if(LSN)
                Result[OIndex] = unchecked ((byte) ((n / 10) << 4));
              else {
                Result[OIndex] = unchecked ((byte) (Result[OIndex] + n / 10));
                OIndex++;
              }
              LSN = !LSN;
            }
            else PadLSB = true;
            if(OIndex <= 33) {
              if(LSN)
                Result[OIndex] = unchecked ((byte) ((n % 10) << 4));
              else {
                Result[OIndex] = unchecked ((byte) (Result[OIndex] + n % 10));
                OIndex++;
              }
            }
            LSN = !LSN;
            DI++;
          } while(!(DI >= len));
          // Steps back over the zero units digit that was already written, so that position is
          // reused.
          if(((n % 10u)) == 0) {
            if(LSN)
              OIndex--;
            LSN = !LSN;
          }
        }
        else {
          J = 0;
          LSN = false;
          OIndex = 0;
        }
        // ExponentI becomes the count of fraction digits. A negative count is raised to 0 by
        // appending zero digits, for example 12300 stored as pairs 1 and 23 gains two zeros,
        // giving 5 digits and no fraction.
        ExponentI = J - ExponentI;
        if(ExponentI < 0) {
          do {
            if(OIndex >= 34) {
              throw(new Exception("Cannot convert to Number to BCD"));
            }
            if(LSN)
              Result[OIndex] = 0;
            else OIndex++;
            LSN = !LSN;
            J++;
            ExponentI++;
          } while(ExponentI < 0);
        }
        Result[0] = unchecked ((byte) J);
        Result[1] = unchecked ((byte) (Result[1] | ExponentI));
      }
    }

    /// <summary>
    /// Parses decimal text into the encoding and returns 0, or throws. Leading spaces, one optional
    /// sign, digits with at most one decimal separator, and then trailing spaces are accepted.
    /// </summary>
    public static int Parse(OraNumber.bp Self, IntPtr err, [In] string str, [In] string fmt, ref byte[] number)
    {
      int Result = 0;
      int I = 0;
      int J = 0;
      int ExponentI = 0;
      int Mantissa = 0;
      int FirstNonZero = 0;
      int LastNonZero = 0;
      int PointPos = 0;
      bool Odd = false;
      bool Positive = false;
      bool NonZero = false;
      int ADigits = 0;
      int AIndex = 0;
      int SeenDecimalPoint = 0;
      char C = (char)0;
      // The separator is the current VCL SysUtils setting, compared case-insensitively.
      string DecimalSeparator = Borland.Vcl.Units.SysUtils.DecimalSeparator.ToString();
      I = 1;
      while(I <= ((str != null) ? str.Length : 0)) {
        if(str[I - 1] == ' ')
          I++;
        else
          break;
      }
      Mantissa = 0;
      FirstNonZero = (-1);
      LastNonZero = (-1);
      PointPos = (-1);
      // The first pass records, by 1-based digit position, the digits before the separator
      // (PointPos) and the first and last nonzero digits, ignoring other characters.
      for(J = I; J <= ((str != null) ? str.Length : 0); J++) {
        C = str[J - 1];
        if((string.Compare(new string(C, 1), DecimalSeparator, true) == 0))
          PointPos = Mantissa;
        else if((C >= 48) && (C <= 57)) {
          Mantissa++;
          if(C != '0') {
            if(FirstNonZero == (-1))
              FirstNonZero = Mantissa;
            if(FirstNonZero != (-1))
              LastNonZero = Mantissa;
          }
        }
      }
      if(PointPos == (-1))
        PointPos = Mantissa;
      Result = 0;
      if(LastNonZero == (-1)) {
        Array.Resize(ref number, 1);
        number[0] = 128;
      }
      else {
        // Base-100 exponent from where the first nonzero digit sits: "123.45" gives (3 - 1) / 2 =
        // 1, and "0.05" gives -(3 - 1 - 1) / 2 - 1 = -1.
        if(PointPos >= FirstNonZero)
          ExponentI = (PointPos - FirstNonZero) / 2;
        else
          ExponentI = -(FirstNonZero - PointPos - 1) / 2 - 1;
        // Odd is true when FirstNonZero and PointPos differ in parity, which puts the first digit
        // in the tens place of a pair.
        Odd = (FirstNonZero ^ PointPos) % 2 != 0;
        // Counts the pairs from the first to the last nonzero digit; "0.05" gives 1 pair and the
        // encoding [192, 6].
        AIndex = LastNonZero - FirstNonZero + 2;
        if(!Odd)
          AIndex++;
        AIndex = AIndex / 2;
        Positive = true;
        NonZero = false;
        if(I <= ((str != null) ? str.Length : 0)) {
          C = str[I - 1];
          if(C == '-') {
            Positive = false;
            I++;
          }
          else if(C == '+') {
            Positive = true;
            I++;
          }
          else if((C < 48) || (C > 57)) {
            if((C != '+') && string.Compare(new string(C, 1), DecimalSeparator, true) != 0)
              Result = 1;
          }
        }
        if(Positive) {
          Array.Resize(ref number, AIndex + 1);
          number[0] = unchecked ((byte) (ExponentI + 128 + 65));
        }
        else {
          if(AIndex < 20) {
            Array.Resize(ref number, AIndex + 2);
            number[AIndex + 1] = 102;
          }
          else {
            Array.Resize(ref number, AIndex + 1);
          }
          number[0] = unchecked ((byte) ~(ExponentI + 128 + 65));
        }
        ADigits = 1;
        SeenDecimalPoint = 1;
        number[1] = 0;
        // More than 20 base-100 digits cannot be encoded and is rejected.
        if(AIndex > 20)
          Result = 1;
        // The second pass fills pairs as FromBCD does, skipping leading zeros, and stops once
        // every pair is filled.
        while(I <= ((str != null) ? str.Length : 0)) {
          if(Result != 0 || ADigits > AIndex)
            break;
          C = str[I - 1];
          if((SeenDecimalPoint == 1) && (string.Compare(new string(C, 1), DecimalSeparator, true) == 0))
            SeenDecimalPoint++;
          else if((C >= 48) && (C <= 57)) {
            if(NonZero || !(C == 48)) {
              NonZero = true;
              if(Odd) {
                number[ADigits] = unchecked ((byte) ((C - 48) * 10));
              }
              else {
                number[ADigits] = unchecked ((byte) (number[ADigits] + 1 + (C - 48)));
                ADigits++;
              }
              Odd = !Odd;
            }
          }
          else {
            // A space ends the number. Any other character, including a second separator, is an
            // error.
            if(C == ' ')
              break;
            else {
              Result = 1;
            }
          }
          I++;
        }
        if(Result != 0) {
          throw(new Exception(string.Format("'{0}' is not a valid Oracle Number value", str)));
        }
        // Gives a pair that was left with only a tens digit its +1.
        if(!Odd)
          number[ADigits] = unchecked ((byte) (number[ADigits] + 1));
        if(!Positive) {
          for(J = 1; J <= AIndex; J++)
            number[J] = unchecked ((byte) (102 - number[J]));
        }
      }
      return Result;
    }

    /// <summary>
    /// Formats as plain decimal text with no exponent notation. Trailing fraction zeros and leading
    /// zeros are removed, so 1.5 gives "1.5" and 0.05 gives ".05".
    /// </summary>
    public static string ToString(OraNumber.bp Self, IntPtr err, [In] byte[] number, [In] string fmt)
    {
      string Result = null;
      int I = 0;
      int J = 0;
      byte _length = 0;
      int Digit = 0;
      byte[] mantbuf = new byte[31];
      _length = unchecked ((byte) ((number != null) ? number.Length : 0));
      // Zero and both infinities all print as "0".
      if((_length == 1 && number[0] == 128) || (_length == 2 && number[0] == 255 && number[1] == 101) || (_length == 1 && number[0] == 0))
        Result = "0";
      else {
        int Expo = 0;
        string Mant = null;
        string Temp = null;
        string DecimalSeparator = Borland.Vcl.Units.SysUtils.DecimalSeparator.ToString();
        if((number[0] & 0x80) != 0) {
          mantbuf[0] = unchecked ((byte) ((number[0] & 0x7F) - 65));
          for(I = 1; I < _length; I++)
            mantbuf[I] = (byte) (number[I] - 1);
        }
        else {
          if((_length - 1 != 20) || (number[_length - 1] == 102))
            _length = unchecked ((byte) (_length - 1));
          mantbuf[0] = unchecked ((byte) ((~number[0] & 0x7F) - 65));
          for(I = 1; I < _length; I++)
            mantbuf[I] = (byte) (101 - number[I]);
        }
        Expo = unchecked ((sbyte) mantbuf[0]);
        I = 1;
        J = Expo + 1;
        Mant = "";
        // Writes each pair as two decimal characters; J ends as the number of pairs missing to the
        // left of the point, negative when the point falls inside the digits.
        while(I < _length) {
          Temp = mantbuf[I].ToString();
          if((Temp != null ? Temp.Length : 0) < 2)
            Mant = string.Concat(Mant, "0", Temp);
          else
            Mant += Temp;
          I++;
          J--;
        }
        // Digit is the 1-based position of the separator. For 1.5, digits 1 and 50 give "0150" and
        // J = -1, so Digit = 4 - 2 + 1 = 3 and the text becomes "01.50".
        Digit = ((Mant != null ? Mant.Length : 0)) + (J << 1) + 1;
        if(J >= 0) {
          if(J > 0)
            do {
              Mant += "00";
              J--;
            } while(J > 0);
        }
        else if(Digit > 1)
          Mant = Mant.Insert(Digit - 1, DecimalSeparator);
        else {
          if(Digit < 1) {
            do {
              Mant = string.Concat("0", Mant);
              Digit++;
            } while(Digit < 1);
          }
          Mant = string.Concat("0", DecimalSeparator, Mant);
          Digit = 2;
        }
        if((Mant != null ? Mant.Length : 0) > 1) {
          // Trailing zeros are removed only when there is a fraction part, so "01.50" becomes
          // "01.5" while "012300" keeps its zeros.
          if(Digit < (Mant != null ? Mant.Length : 0)) {
            while(Mant[(Mant != null ? Mant.Length : 0) - 1] == '0')
              Mant = Mant.Remove(Mant.Length - 1, 1);
          }
        }
        if((Mant != null ? Mant.Length : 0) > 1) {
          // Digit is not updated inside this loop, so every leading '0' is removed, including the
          // one before the separator.
          while(Digit > 1 && Mant[0] == '0')
            Mant = Mant.Remove(0, 1);
        }
        if((number[0] & 0x80) == 0)
          Mant = string.Concat("-", Mant);
        Result = Mant;
      }
      return Result;
    }

    /// <summary>
    /// True only for the single-byte encodings of zero (128) and negative infinity (0); null counts
    /// as length 0 and gives false.
    /// </summary>
    private static bool IsZeroOrMinusInfinity([In] byte[] number)
    {
      bool Result = false;
      int Len = ((number != null) ? number.Length : 0);
      if(Len == 1 && number[0] == 128)
        Result = true;
      else if(Len == 1 && number[0] == 0)
        Result = true;
      return Result;
    }

    /// <summary>
    /// Throws OverflowException for infinity or NaN, otherwise returns Value unchanged.
    /// </summary>
    private static double CheckFinite(double Value)
    {
      if(double.IsInfinity(Value) || double.IsNaN(Value))
        throw new OverflowException();
      return Value;
    }
  }
}
