// Stands in for the VCL for .NET SysUtils, StrUtils, Math, DateUtils and SysConst units (Borland.Vcl.dll): string,
// number and date conversions with Delphi's rules (Format, StrToInt, EncodeDate ...), file helpers and the SysUtils exceptions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using Borland.Delphi;

namespace Borland.Vcl
{
    /// <summary>Marks a method result or parameter as a COM HRESULT.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HRESULTAttribute : Attribute { }
    /// <summary>Marks a method result or parameter as a bitmap handle.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HBITMAPAttribute : Attribute { }
    public enum TFloatFormat { ffGeneral, ffExponent, ffFixed, ffNumber, ffCurrency }
    [Flags] public enum TReplaceFlags { rfReplaceAll = 1, rfIgnoreCase = 2 }
    public enum TReplaceFlag { rfReplaceAll, rfIgnoreCase }
    public class EAbort : Exception { public EAbort() : base("Operation aborted") { } public EAbort(string m) : base(m) { } }
    public class EOSError : Exception { public int ErrorCode; public EOSError(string m) : base(m) { } }
    public class EInOutError : Exception { public EInOutError(string m) : base(m) { } }
    public class EAbstractError : Exception { public EAbstractError(string m) : base(m) { } }
    public class EVariantError : Exception { public EVariantError(string m) : base(m) { } }
    public class EIntError : Exception { public EIntError(string m) : base(m) { } }
    public class EOutOfMemory : Exception { public EOutOfMemory(string m) : base(m) { } }
    public class EInvalidCast : Exception { public EInvalidCast(string m) : base(m) { } }
    public class EInvalidPointer : Exception { public EInvalidPointer(string m) : base(m) { } }

    /// <summary>Delphi's Exception constructors (CreateFmt, CreateRes ...) for a given exception class.</summary>
    public static class ExceptionHelper
    {
        static Exception Make(TClass cls, string msg)
        {
            var t = cls?.InstanceType() ?? typeof(Exception);
            try { return (Exception)Activator.CreateInstance(t, msg); }
            catch (MissingMethodException) { return new Exception(msg); }
        }
        public static Exception CreateFmt(TClass Self, string Msg, object[] Args) => Make(Self, Units.SysUtils.Format(Msg, Args));
        public static Exception CreateFmtHelp(TClass Self, string Msg, object[] Args, int AHelpContext) => CreateFmt(Self, Msg, Args);
        public static Exception CreateHelp(TClass Self, string Msg, int AHelpContext) => Make(Self, Msg);
        public static Exception CreateRes(TClass Self, string Msg) => Make(Self, Msg);
        public static Exception CreateResFmt(TClass Self, string Msg, object[] Args) => CreateFmt(Self, Msg, Args);
        internal static void Rethrow(Exception e) => ExceptionDispatchInfo.Capture(e).Throw();
    }
}

namespace Borland.Vcl.Units
{
    public struct TTimeStamp { public int Time; public int Date; }
    public struct TSearchRec { public int Time; public long Size; public int Attr; public string Name; internal IEnumerator<string> Rest; internal int Mask; }

    /// <summary>The SysUtils unit.</summary>
    public static class SysUtils
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        public static string DecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        public static string ThousandSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
        public static string ShortDateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        public static string LongTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
        public const int fmOpenRead = 0, fmOpenWrite = 1, fmOpenReadWrite = 2, fmShareExclusive = 0x10, fmShareDenyWrite = 0x20, fmShareDenyNone = 0x40;
        public const int faReadOnly = 1, faHidden = 2, faSysFile = 4, faVolumeID = 8, faDirectory = 16, faArchive = 32, faAnyFile = 63;

        public static string IntToStr(long Value) => Value.ToString(inv);
        public static string IntToStr(ulong Value) => Value.ToString(inv);
        public static string IntToHex(long Value, int Digits) => Value.ToString("X" + Digits, inv);
        public static int StrToInt(string S) => int.TryParse(Hex(S, out var h) ? null : S?.Trim(), NumberStyles.Integer, inv, out var v) ? v : h != null ? (int)Convert.ToUInt32(h, 16) : throw new EConvertError($"'{S}' is not a valid integer value");
        public static long StrToInt64(string S) => long.TryParse(Hex(S, out var h) ? null : S?.Trim(), NumberStyles.Integer, inv, out var v) ? v : h != null ? Convert.ToInt64(h, 16) : throw new EConvertError($"'{S}' is not a valid integer value");
        public static int StrToIntDef(string S, int Default) { try { return StrToInt(S); } catch (EConvertError) { return Default; } catch (FormatException) { return Default; } }
        static bool Hex(string s, out string digits)
        {
            s = s?.Trim(); digits = null;
            if (string.IsNullOrEmpty(s)) return false;
            if (s[0] == '$') digits = s.Substring(1); else if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) digits = s.Substring(2);
            return digits != null;
        }
        static NumberFormatInfo Nfi() => new NumberFormatInfo { NumberDecimalSeparator = DecimalSeparator, NumberGroupSeparator = ThousandSeparator };
        public static double StrToFloat(string S) => double.TryParse(S?.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Nfi(), out var v) ? v : throw new EConvertError($"'{S}' is not a valid floating point value");
        public static decimal StrToCurr(string S) => decimal.TryParse(S?.Trim(), NumberStyles.Number, Nfi(), out var v) ? v : throw new EConvertError($"'{S}' is not a valid floating point value");
        public static string FloatToStr(double Value) => Value.ToString("R", Nfi());
        public static string CurrToStr(decimal Value) => Value.ToString(Nfi());
        public static string FloatToStrF(double Value, TFloatFormat Format, int Precision, int Digits) =>
            Format == TFloatFormat.ffFixed ? Value.ToString("F" + Digits, Nfi()) : Format == TFloatFormat.ffNumber ? Value.ToString("N" + Digits, Nfi()) :
            Format == TFloatFormat.ffExponent ? Value.ToString("E" + Math.Max(0, Precision - 1), Nfi()) : Value.ToString("G" + Precision, Nfi());
        public static string FormatFloat(string Format, double Value) => Value.ToString(Format, Nfi());
        public static string BoolToStr(bool B, bool UseBoolStrs = false) => UseBoolStrs ? (B ? "True" : "False") : (B ? "-1" : "0");
        public static bool TryStrToBool(string S, out bool Value)
        {
            var s = S?.Trim(); Value = false;
            if (string.Equals(s, "True", StringComparison.OrdinalIgnoreCase)) { Value = true; return true; }
            if (string.Equals(s, "False", StringComparison.OrdinalIgnoreCase)) return true;
            if (double.TryParse(s, NumberStyles.Float, inv, out var d)) { Value = d != 0; return true; }
            return false;
        }
        public static bool StrToBool(string S) => TryStrToBool(S, out var v) ? v : throw new EConvertError($"'{S}' is not a valid boolean value");
        public static bool StrToBool(string S, bool Default) => TryStrToBool(S, out var v) ? v : Default;

        public static string Trim(string S) => TrimLeft(TrimRight(S));
        public static string TrimLeft(string S) { if (S == null) return ""; int i = 0; while (i < S.Length && S[i] <= ' ') i++; return S.Substring(i); }
        public static string TrimRight(string S) { if (S == null) return ""; int i = S.Length; while (i > 0 && S[i - 1] <= ' ') i--; return S.Substring(0, i); }
        public static string UpperCase(string S) => S == null ? "" : S.ToUpperInvariant();
        public static string LowerCase(string S) => S == null ? "" : S.ToLowerInvariant();
        public static string AnsiUpperCase(string S) => S == null ? "" : S.ToUpper();
        public static string AnsiLowerCase(string S) => S == null ? "" : S.ToLower();
        public static string WideUpperCase(string S) => AnsiUpperCase(S);
        public static bool SameText(string S1, string S2) => string.Compare(S1 ?? "", S2 ?? "", StringComparison.OrdinalIgnoreCase) == 0;
        public static int CompareText(string S1, string S2) => string.Compare(S1 ?? "", S2 ?? "", StringComparison.OrdinalIgnoreCase);
        public static int CompareStr(string S1, string S2) => string.CompareOrdinal(S1 ?? "", S2 ?? "");
        public static int AnsiCompareText(string S1, string S2) => string.Compare(S1 ?? "", S2 ?? "", StringComparison.CurrentCultureIgnoreCase);
        public static int AnsiCompareStr(string S1, string S2) => string.Compare(S1 ?? "", S2 ?? "", StringComparison.CurrentCulture);
        public static int AnsiPos(string Substr, string S) => Borland.Delphi.Units.System.Pos(Substr, S);
        public static string QuotedStr(string S) => "'" + (S ?? "").Replace("'", "''") + "'";
        public static string AnsiQuotedStr(string S, char Quote) => Quote + (S ?? "").Replace(Quote.ToString(), new string(Quote, 2)) + Quote;
        public static string AnsiDequotedStr(string S, char AQuote)
        {
            if (S == null || S.Length < 2 || S[0] != AQuote || S[S.Length - 1] != AQuote) return S;
            return S.Substring(1, S.Length - 2).Replace(new string(AQuote, 2), AQuote.ToString());
        }
        public static int LastDelimiter(string Delimiters, string S) => S == null ? 0 : S.LastIndexOfAny(Delimiters.ToCharArray()) + 1;
        public static bool IsValidIdent(string Ident)
        {
            if (string.IsNullOrEmpty(Ident) || !(char.IsLetter(Ident[0]) || Ident[0] == '_')) return false;
            foreach (var c in Ident) if (!(char.IsLetterOrDigit(c) || c == '_')) return false;
            return true;
        }
        public static string StringReplace(string S, string OldPattern, string NewPattern, TReplaceFlags Flags)
        {
            if (string.IsNullOrEmpty(S) || string.IsNullOrEmpty(OldPattern)) return S ?? "";
            var cmp = (Flags & TReplaceFlags.rfIgnoreCase) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            var b = new StringBuilder(); int i = 0;
            while (true)
            {
                int p = S.IndexOf(OldPattern, i, cmp);
                if (p < 0) break;
                b.Append(S, i, p - i).Append(NewPattern); i = p + OldPattern.Length;
                if ((Flags & TReplaceFlags.rfReplaceAll) == 0) break;
            }
            return b.Append(S, i, S.Length - i).ToString();
        }

        /// <summary>Delphi Format: %[index:][-][width][.precision]type with d u e f g n m p s x.</summary>
        public static string Format(string Fmt, params object[] Args)
        {
            if (Fmt == null) return "";
            var b = new StringBuilder(); int argi = 0, i = 0;
            while (i < Fmt.Length)
            {
                char c = Fmt[i++];
                if (c != '%') { b.Append(c); continue; }
                if (i < Fmt.Length && Fmt[i] == '%') { b.Append('%'); i++; continue; }
                int Num() { if (i < Fmt.Length && Fmt[i] == '*') { i++; return Convert.ToInt32(Args[argi++]); } int st = i; while (i < Fmt.Length && char.IsDigit(Fmt[i])) i++; return i > st ? int.Parse(Fmt.Substring(st, i - st)) : -1; }
                int n = Num();
                if (i < Fmt.Length && Fmt[i] == ':') { i++; argi = n; n = -1; }
                bool left = false;
                if (i < Fmt.Length && Fmt[i] == '-') { left = true; i++; }
                int width = n >= 0 ? n : Num(), prec = -1;
                if (i < Fmt.Length && Fmt[i] == '.') { i++; prec = Num(); }
                if (i >= Fmt.Length) throw new EConvertError($"Format '{Fmt}' invalid or incompatible with argument");
                char t = char.ToLowerInvariant(Fmt[i++]);
                if (Args == null || argi >= Args.Length) throw new EConvertError($"Format '{Fmt}' invalid or incompatible with argument");
                object a = Args[argi++]; string s;
                switch (t)
                {
                    case 'd': s = Convert.ToInt64(a).ToString(inv); if (prec > 0) s = Convert.ToInt64(a) < 0 ? "-" + s.Substring(1).PadLeft(prec, '0') : s.PadLeft(prec, '0'); break;
                    case 'u': s = Convert.ToUInt64(a).ToString(inv); break;
                    case 'x': s = Convert.ToInt64(a).ToString("X", inv); if (prec > 0) s = s.PadLeft(prec, '0'); break;
                    case 'e': s = Convert.ToDouble(a).ToString("E" + (prec < 0 ? 14 : Math.Max(0, prec - 1)), Nfi()); break;
                    case 'f': s = Convert.ToDouble(a).ToString("F" + (prec < 0 ? 2 : prec), Nfi()); break;
                    case 'g': s = Convert.ToDouble(a).ToString(prec < 0 ? "G15" : "G" + prec, Nfi()); break;
                    case 'n': s = Convert.ToDouble(a).ToString("N" + (prec < 0 ? 2 : prec), Nfi()); break;
                    case 'm': s = Convert.ToDecimal(a).ToString("C" + (prec < 0 ? 2 : prec), CultureInfo.CurrentCulture); break;
                    case 'p': s = Convert.ToInt64(a is IntPtr p ? p.ToInt64() : a).ToString("X8", inv); break;
                    case 's': s = Convert.ToString(a, inv) ?? ""; if (prec >= 0 && s.Length > prec) s = s.Substring(0, prec); break;
                    default: throw new EConvertError($"Format '{Fmt}' invalid or incompatible with argument");
                }
                if (width > s.Length) s = left ? s.PadRight(width) : s.PadLeft(width);
                b.Append(s);
            }
            return b.ToString();
        }

        public static void FreeAndNil<T>(ref T Obj) where T : class { var o = Obj; Obj = null; (o as IDisposable)?.Dispose(); }
        public static void FreeAndNil(ref object Obj) { var o = Obj; Obj = null; (o as IDisposable)?.Dispose(); }
        /// <summary>Raises the silent exception that ends an operation without a message.</summary>
        public static void Abort() => throw new EAbort();
        public static void ShowException(object ExceptObject, IntPtr ExceptAddr) => Console.Error.WriteLine((ExceptObject as Exception)?.Message ?? Convert.ToString(ExceptObject));
        public static void ShowException(object ExceptObject) => ShowException(ExceptObject, IntPtr.Zero);
        public static void Win32Check(bool RetVal) { if (!RetVal) RaiseLastOSError(); }
        public static void RaiseLastOSError()
        {
            int e = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            throw new EOSError($"System Error. Code: {e}.") { ErrorCode = e };
        }
        public static bool Supports(object Instance, Type IID) => Instance != null && IID.IsInstanceOfType(Instance);
        public static bool Supports(object Instance, Type IID, out object Intf) { Intf = Supports(Instance, IID) ? Instance : null; return Intf != null; }
        public static void Sleep(int Milliseconds) => System.Threading.Thread.Sleep(Milliseconds);
        public static void Sleep(uint Milliseconds) => System.Threading.Thread.Sleep((int)Milliseconds);
        public static void Beep() { }
        public static int InterlockedIncrement(ref int I) => System.Threading.Interlocked.Increment(ref I);
        public static int InterlockedDecrement(ref int I) => System.Threading.Interlocked.Decrement(ref I);

        public static string GUIDToString(Guid GUID) => GUID.ToString("B").ToUpperInvariant();
        public static Guid StringToGUID(string S) => Guid.TryParse(S, out var g) ? g : throw new EConvertError($"'{S}' is not a valid GUID value");
        public static int CreateGUID(out Guid GUID) { GUID = Guid.NewGuid(); return 0; }

        // dates: TDateTime is days since 1899-12-30
        public static DateTime Now() => DateTime.Now;
        public static DateTime Date() => DateTime.Today;
        public static bool TryEncodeDate(int Year, int Month, int Day, out DateTime Date)
        {
            Date = default;
            if (Year < 1 || Year > 9999 || Month < 1 || Month > 12 || Day < 1 || Day > DateTime.DaysInMonth(Year, Month)) return false;
            Date = new DateTime(Year, Month, Day); return true;
        }
        public static bool TryEncodeDate(int Year, int Month, int Day, out TDateTime Date) { var r = TryEncodeDate(Year, Month, Day, out DateTime d); Date = d; return r; }
        public static bool TryEncodeTime(int Hour, int Min, int Sec, int MSec, out TDateTime Time) { var r = TryEncodeTime(Hour, Min, Sec, MSec, out DateTime d); Time = d; return r; }
        public static DateTime EncodeDate(int Year, int Month, int Day) => TryEncodeDate(Year, Month, Day, out DateTime d) ? d : throw new EConvertError("Invalid argument to date encode");
        public static bool TryEncodeTime(int Hour, int Min, int Sec, int MSec, out DateTime Time)
        {
            Time = default;
            if (Hour < 0 || Hour > 23 || Min < 0 || Min > 59 || Sec < 0 || Sec > 59 || MSec < 0 || MSec > 999) return false;
            Time = DateTime.FromOADate(0).Add(new TimeSpan(0, Hour, Min, Sec, MSec)); return true;
        }
        public static DateTime EncodeTime(int Hour, int Min, int Sec, int MSec) => TryEncodeTime(Hour, Min, Sec, MSec, out DateTime t) ? t : throw new EConvertError("Invalid argument to time encode");
        public static void DecodeDate(DateTime Date, out ushort Year, out ushort Month, out ushort Day) { Year = (ushort)Date.Year; Month = (ushort)Date.Month; Day = (ushort)Date.Day; }
        public static void DecodeTime(DateTime Time, out ushort Hour, out ushort Min, out ushort Sec, out ushort MSec) { Hour = (ushort)Time.Hour; Min = (ushort)Time.Minute; Sec = (ushort)Time.Second; MSec = (ushort)Time.Millisecond; }
        public static string DateTimeToStr(DateTime DateTime) => DateTime.ToString(DateTime.TimeOfDay == TimeSpan.Zero ? ShortDateFormat : ShortDateFormat + " " + LongTimeFormat);
        public static string DateToStr(DateTime Date) => Date.ToString(ShortDateFormat);
        public static DateTime StrToDateTime(string S) => DateTime.TryParse(S, out var d) ? d : throw new EConvertError($"'{S}' is not a valid date and time");
        public static string FormatDateTime(string Format, DateTime DateTime) =>
            DateTime.ToString((Format ?? "").Replace("nn", "mm").Replace("hh", "HH").Replace("ampm", "tt").Replace("zzz", "fff").Replace("c", "G"));
        const long MSecsPerDay = 86400000;
        public static TTimeStamp DateTimeToTimeStamp(DateTime DateTime) =>
            new TTimeStamp { Date = (int)(DateTime.Date - DateTime.MinValue).TotalDays + 1, Time = (int)DateTime.TimeOfDay.TotalMilliseconds };
        public static DateTime TimeStampToDateTime(TTimeStamp TimeStamp) => DateTime.MinValue.AddDays(TimeStamp.Date - 1).AddMilliseconds(TimeStamp.Time);
        public static double TimeStampToMSecs(TTimeStamp TimeStamp) => (double)TimeStamp.Date * MSecsPerDay + TimeStamp.Time;
        public static TTimeStamp MSecsToTimeStamp(double MSecs) => new TTimeStamp { Date = (int)(MSecs / MSecsPerDay), Time = (int)(MSecs % MSecsPerDay) };
        public static DateTime SystemTimeToDateTime(Windows._SYSTEMTIME SystemTime) =>
            new DateTime(SystemTime.wYear, SystemTime.wMonth, SystemTime.wDay, SystemTime.wHour, SystemTime.wMinute, SystemTime.wSecond, SystemTime.wMilliseconds);
        public static DateTime SystemTimeToDateTime(_SYSTEMTIME SystemTime) =>
            new DateTime(SystemTime.wYear, SystemTime.wMonth, SystemTime.wDay, SystemTime.wHour, SystemTime.wMinute, SystemTime.wSecond, SystemTime.wMilliseconds);

        // files
        public static bool FileExists(string FileName) => File.Exists(FileName);
        public static bool DirectoryExists(string Directory) => System.IO.Directory.Exists(Directory);
        public static bool ForceDirectories(string Dir) { System.IO.Directory.CreateDirectory(Dir); return true; }
        public static bool DeleteFile(string FileName) { if (!File.Exists(FileName)) return false; File.Delete(FileName); return true; }
        public static bool RenameFile(string OldName, string NewName) { try { File.Move(OldName, NewName); return true; } catch (IOException) { return false; } }
        public static bool RemoveDir(string Dir) { try { System.IO.Directory.Delete(Dir); return true; } catch (IOException) { return false; } }
        public static bool RemoveDir(string Dir, bool Recursive) { try { System.IO.Directory.Delete(Dir, Recursive); return true; } catch (IOException) { return false; } }
        public static string GetCurrentDir() => System.IO.Directory.GetCurrentDirectory();
        public static bool SetCurrentDir(string Dir) { try { System.IO.Directory.SetCurrentDirectory(Dir); return true; } catch (IOException) { return false; } }
        public static string ExtractFileExt(string FileName) { int i = LastDelimiter(".\\/:", FileName); return i > 0 && FileName[i - 1] == '.' ? FileName.Substring(i - 1) : ""; }
        public static string ExtractFileName(string FileName) => FileName == null ? "" : FileName.Substring(LastDelimiter("\\/:", FileName));
        public static string ExtractFileDir(string FileName) { int i = LastDelimiter("\\/:", FileName); return i > 1 && (FileName[i - 1] == '\\' || FileName[i - 1] == '/') ? FileName.Substring(0, i - 1) : FileName?.Substring(0, Math.Max(0, i)) ?? ""; }
        public static string ExtractFilePath(string FileName) => FileName == null ? "" : FileName.Substring(0, LastDelimiter("\\/:", FileName));
        public static string ChangeFileExt(string FileName, string Extension) { var e = ExtractFileExt(FileName); return FileName.Substring(0, FileName.Length - e.Length) + Extension; }
        public static string ExpandFileName(string FileName) => Path.GetFullPath(FileName);
        public static string IncludeTrailingPathDelimiter(string S) => string.IsNullOrEmpty(S) || S.EndsWith("\\") || S.EndsWith("/") ? S ?? "" : S + Path.DirectorySeparatorChar;
        public static string IncludeTrailingBackslash(string S) => IncludeTrailingPathDelimiter(S);
        static readonly Dictionary<IntPtr, FileStream> files = new Dictionary<IntPtr, FileStream>();
        /// <summary>Creates (or empties) a file and returns its handle; FileClose closes it.</summary>
        public static IntPtr FileCreate(string FileName) { var f = new FileStream(FileName, FileMode.Create); var h = f.SafeFileHandle.DangerousGetHandle(); lock (files) files[h] = f; return h; }
        public static void FileClose(IntPtr Handle) { FileStream f; lock (files) { if (!files.TryGetValue(Handle, out f)) return; files.Remove(Handle); } f.Dispose(); }
        public static int FindFirst(string Path, int Attr, out TSearchRec F)
        {
            F = new TSearchRec { Mask = Attr };
            var dir = System.IO.Path.GetDirectoryName(Path); if (string.IsNullOrEmpty(dir)) dir = ".";
            var pat = System.IO.Path.GetFileName(Path);
            var list = new List<string>();
            if (System.IO.Directory.Exists(dir))
            {
                list.AddRange(System.IO.Directory.GetFiles(dir, pat));
                if ((Attr & faDirectory) != 0) list.AddRange(System.IO.Directory.GetDirectories(dir, pat));
            }
            F.Rest = list.GetEnumerator();
            return FindNext(ref F);
        }
        public static int FindNext(ref TSearchRec F)
        {
            if (F.Rest == null || !F.Rest.MoveNext()) return 18;
            var p = F.Rest.Current; F.Name = Path.GetFileName(p);
            bool d = System.IO.Directory.Exists(p);
            F.Attr = d ? faDirectory : faArchive; F.Size = d ? 0 : new FileInfo(p).Length;
            return 0;
        }
        public static void FindClose(ref TSearchRec F) { F.Rest?.Dispose(); F.Rest = null; }
    }

    /// <summary>The StrUtils unit.</summary>
    public static class StrUtils
    {
        public static int PosEx(string SubStr, string S, int Offset = 1) =>
            string.IsNullOrEmpty(SubStr) || S == null || Offset < 1 || Offset > S.Length ? 0 : S.IndexOf(SubStr, Offset - 1, StringComparison.Ordinal) + 1;
        public static string LeftStr(string AText, int ACount) => AText == null ? "" : AText.Substring(0, Math.Max(0, Math.Min(ACount, AText.Length)));
        public static string RightStr(string AText, int ACount) => AText == null ? "" : AText.Substring(AText.Length - Math.Max(0, Math.Min(ACount, AText.Length)));
        public static string MidStr(string AText, int AStart, int ACount) => Borland.Delphi.Units.System.Copy(AText, AStart, ACount);
    }

    /// <summary>The Math unit.</summary>
    public static class Math
    {
        public static int Min(int A, int B) => System.Math.Min(A, B);
        public static long Min(long A, long B) => System.Math.Min(A, B);
        public static double Min(double A, double B) => System.Math.Min(A, B);
        public static int Max(int A, int B) => System.Math.Max(A, B);
        public static long Max(long A, long B) => System.Math.Max(A, B);
        public static double Max(double A, double B) => System.Math.Max(A, B);
        public static int Abs(int A) => System.Math.Abs(A);
        public static double Abs(double A) => System.Math.Abs(A);
        public static double IntPower(double Base, int Exponent) => System.Math.Pow(Base, Exponent);
        public static long Round(double A) => (long)System.Math.Round(A);
        public static int Floor(double X) => (int)System.Math.Floor(X);
        public static int Ceil(double X) => (int)System.Math.Ceiling(X);
    }

    /// <summary>The DateUtils unit.</summary>
    public static class DateUtils
    {
        public static bool TryEncodeDateTime(ushort AYear, ushort AMonth, ushort ADay, ushort AHour, ushort AMinute, ushort ASecond, ushort AMilliSecond, out DateTime AValue)
        {
            AValue = default;
            if (!SysUtils.TryEncodeDate(AYear, AMonth, ADay, out DateTime d) || !SysUtils.TryEncodeTime(AHour, AMinute, ASecond, AMilliSecond, out DateTime t)) return false;
            AValue = d + t.TimeOfDay; return true;
        }
        public static bool TryEncodeDateTime(ushort AYear, ushort AMonth, ushort ADay, ushort AHour, ushort AMinute, ushort ASecond, ushort AMilliSecond, out TDateTime AValue)
        { var r = TryEncodeDateTime(AYear, AMonth, ADay, AHour, AMinute, ASecond, AMilliSecond, out DateTime d); AValue = d; return r; }
        public static DateTime EncodeDateTime(ushort AYear, ushort AMonth, ushort ADay, ushort AHour, ushort AMinute, ushort ASecond, ushort AMilliSecond) =>
            TryEncodeDateTime(AYear, AMonth, ADay, AHour, AMinute, ASecond, AMilliSecond, out DateTime v) ? v : throw new EConvertError("Invalid argument to date encode");
    }

    /// <summary>Message texts of the SysConst, RTLConsts and DBConsts units.</summary>
    public static class SysConst { public const string SAbstractError = "Abstract Error"; }
    public static class RTLConsts { public const string SListIndexError = "List index out of bounds (%d)"; }
}
