/*
 * Converts a rekey size setting such as "1G", "512M" or "100" into a byte count. The string is
 * passed by ref, and the method also trims it after the unit letter.
 */
using System;
using Borland.Delphi;

namespace JallaRel.SecureBridge.Units
{
    public sealed class ScSSHClient
    {
        /// <summary>
        /// A "G" suffix multiplies by 2^30 and an "M" suffix by 2^20. A number with no suffix is
        /// taken as kilobytes. A null or empty string gives 0. Malformed numbers make StrToFloat
        /// throw, and products too large for Int64 throw under checked.
        /// </summary>
        public static Int64 GetRekeyLimitSize(ref System.String RekeyLimit)
        {
            System.Int32 P;
            Int64 Factor;
            System.Int64 Result;
            if (!System.String.IsNullOrEmpty(RekeyLimit))
            {
                // Pos is 1-based. For "1.5G" P is 4, so S becomes "1.5" and RekeyLimit keeps
                // "1.5G", dropping anything after the G.
                P = Borland.Delphi.Units.System.Pos("G", RekeyLimit);
                System.String S;
                if (P > 0)
                {
                    S = Borland.Delphi.Units.System.Copy(RekeyLimit, 1, P - 1);
                    RekeyLimit = Borland.Delphi.Units.System.Copy(RekeyLimit, 1, P);
                    Factor = 1073741824;
                }
                else
                {
                    // "G" is looked for first, so "M" is checked only when the string has no G.
                    P = Borland.Delphi.Units.System.Pos("M", RekeyLimit);
                    if (P > 0)
                    {
                        S = Borland.Delphi.Units.System.Copy(RekeyLimit, 1, P - 1);
                        RekeyLimit = Borland.Delphi.Units.System.Copy(RekeyLimit, 1, P);
                        Factor = 1048576;
                    }
                    else
                    {
                        S = RekeyLimit;
                        Factor = 1024;
                    }
                }
                // For "1.5G" this gives Round(1.5 * 1073741824) = 1610612736. For "100" it gives
                // 100 * 1024 = 102400.
                Result = (System.Int64)checked((System.Int64)System.Math.Round(Borland.Vcl.Units.SysUtils.StrToFloat(Borland.Vcl.Units.SysUtils.Trim(S)) * (System.Double)Factor));
            }
            else
            {
                Result = 0;
            }
            return Result;
        }
    }
}
