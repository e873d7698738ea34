// Stands in for the Borland Delphi for .NET runtime (Borland.Delphi.dll): the System unit, the class-reference
// (metaclass) base types under every name the parts spell, TObjectHelper, the unit/alias attributes and the
// small Delphi value types. Written from the calls the parts make.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Borland.Delphi
{
    /// <summary>Class reference (metaclass). Parts derive their nested metaclasses from one of its names.</summary>
    public class TClass
    {
        protected internal RuntimeTypeHandle FInstanceTypeHandle;
        protected internal TClass FClassParent;
        public TClass() { }
        public TClass(Type t) { FInstanceTypeHandle = t.TypeHandle; }
        public Type InstanceType() => FInstanceTypeHandle.Value == IntPtr.Zero ? null : Type.GetTypeFromHandle(FInstanceTypeHandle);
        public override string ToString() => InstanceType()?.Name;
        /// <summary>A .NET type stands for its class reference.</summary>
        public static implicit operator TClass(Type t) => t == null ? null : Units.System.MetaOf(t);
        public static implicit operator Type(TClass c) => c?.InstanceType();
    }
    public class _TClass : TClass { public _TClass() { } public _TClass(Type t) : base(t) { } }
    public class TAliasTypeBase : _TClass { public TAliasTypeBase() { } public TAliasTypeBase(Type t) : base(t) { } }
    public class ClassReference : TAliasTypeBase { public ClassReference() { } public ClassReference(Type t) : base(t) { } }
    public class DelphiClassType : ClassReference { public DelphiClassType() { } public DelphiClassType(Type t) : base(t) { } }
    public class TClassType : DelphiClassType { public TClassType() { } public TClassType(Type t) : base(t) { } }
    public class __ClassMetadata : TClassType { public __ClassMetadata() { } public __ClassMetadata(Type t) : base(t) { } }
    /// <summary>The name most parts give TClass; the most derived, so it stands for every other name.</summary>
    public class __na21253d601aa31a4612b438b : __ClassMetadata
    {
        public __na21253d601aa31a4612b438b() { }
        public __na21253d601aa31a4612b438b(Type t) : base(t) { }
    }

    /// <summary>TObject's methods, for classes that do not derive from a Delphi base.</summary>
    public static class TObjectHelper
    {
        public static void Free(this object Self) { (Self as IDisposable)?.Dispose(); }
        public static __na21253d601aa31a4612b438b ClassType(object Self) =>
            Units.System.GetMetaFromObject(Self) as __na21253d601aa31a4612b438b ?? new __na21253d601aa31a4612b438b(Self.GetType());
        public static string ClassName(TClass Self) => Self?.InstanceType()?.Name;
        public static string ClassName(object Self) => Self is TClass c ? ClassName(c) : Self?.GetType().Name;
        public static bool ClassNameIs(object Self, string Name) => ClassNameIs(Units.System.GetMetaFromObject(Self), Name);
        public static __na21253d601aa31a4612b438b ClassParent(object Self) => ClassParent(Units.System.GetMetaFromObject(Self));
        public static Type ClassInfo(object Self) => Self?.GetType();
        public static bool InheritsFrom(object Self, TClass AClass) => InheritsFrom(Units.System.GetMetaFromObject(Self), AClass);
        public static MemberInfo MethodAddress(object Self, string AName) => MethodAddress(Units.System.GetMetaFromObject(Self), AName);
        public static string MethodName(object Self, MemberInfo ACode) => ACode?.Name;
        public static bool ClassNameIs(TClass Self, string Name) => string.Equals(ClassName(Self), Name, StringComparison.OrdinalIgnoreCase);
        public static __na21253d601aa31a4612b438b ClassParent(TClass Self)
        {
            if (Self?.FClassParent is __na21253d601aa31a4612b438b p) return p;
            var b = Self?.InstanceType()?.BaseType;
            return b == null ? null : Units.System.MetaOf(b) as __na21253d601aa31a4612b438b ?? new __na21253d601aa31a4612b438b(b);
        }
        public static Type ClassInfo(TClass Self) => Self?.InstanceType();
        public static bool InheritsFrom(TClass Self, TClass AClass) =>
            Self != null && AClass != null && AClass.InstanceType() != null && AClass.InstanceType().IsAssignableFrom(Self.InstanceType());
        public static MemberInfo MethodAddress(TClass Self, string AName) =>
            Self?.InstanceType()?.GetMethod(AName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
        public static string MethodName(TClass Self, MemberInfo ACode) => ACode?.Name;
        public static object FieldAddress(object Self, string AName) =>
            Self?.GetType().GetField(AName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase)?.GetValue(Self);
        /// <summary>Message dispatch: calls DefaultHandler when the object has one.</summary>
        public static void Dispatch(object Self, ref object Message)
        {
            var m = Self?.GetType().GetMethod("DefaultHandler", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == 1) { var a = new[] { Message }; m.Invoke(Self, a); Message = a[0]; }
        }
    }

    public delegate void _FinalizeHandler();

    public enum MethodKind { Static, ClassProcedure, mkProcedure, mkFunction, mkConstructor, mkDestructor, mkClassProcedure, mkClassFunction }
    public enum TMethodKind { mkProcedure, mkFunction, mkConstructor, mkDestructor, mkClassProcedure, mkClassFunction }
    public enum TMethodKinds { mkClass = 4 }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TMethodAttribute : Attribute
    {
        public readonly uint Kind;
        public TMethodAttribute(uint kind) { Kind = kind; }
        public TMethodAttribute(MethodKind kind) { Kind = (uint)kind; }
        public TMethodAttribute(TMethodKind kind) { Kind = (uint)kind; }
        public TMethodAttribute(TMethodKinds kind) { Kind = (uint)kind; }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TUnitNameAttribute : Attribute { public readonly string UnitName; public TUnitNameAttribute(string name) { UnitName = name; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TResourceKeyStringAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TAliasTypeAttribute : Attribute { public readonly Type AliasType; public TAliasTypeAttribute(Type t) { AliasType = t; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TAliasAttribute : Attribute { public readonly Type AliasType; public TAliasAttribute(Type t) { AliasType = t; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TIdentifierAttribute : Attribute { public readonly string Name; public TIdentifierAttribute(string name) { Name = name; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TSetElementTypeAttribute : Attribute { public readonly Type ElementType; public TSetElementTypeAttribute(Type t) { ElementType = t; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TClassRefAttribute : Attribute { public readonly Type ClassType; public TClassRefAttribute(Type t) { ClassType = t; } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class IInterfaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TUInt32SubrangeAttribute : Attribute { public TUInt32SubrangeAttribute(uint low, uint high) { } public TUInt32SubrangeAttribute(uint low, uint high, Type baseType) { } }
    /// <summary>Base of the marker types that keep otherwise equal type aliases apart (put on parameters as attributes).</summary>
    public class TUniqueTypeModifier : Attribute { }
    public interface IInterface { }

    /// <summary>Delphi TDateTime: days since 1899-12-30 with the time as the fraction.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TDateTime : IComparable
    {
        public double Value;
        public TDateTime(double v) { Value = v; }
        public static implicit operator double(TDateTime d) => d.Value;
        public static implicit operator TDateTime(double d) => new TDateTime(d);
        public static implicit operator DateTime(TDateTime d) => DateTime.FromOADate(d.Value);
        public static implicit operator TDateTime(DateTime d) => new TDateTime(d.ToOADate());
        public static double op_Trunc(TDateTime d) => global::System.Math.Truncate(d.Value);
        public int CompareTo(object o) => Value.CompareTo(o is TDateTime t ? t.Value : Convert.ToDouble(o));
        public override string ToString() => ((DateTime)this).ToString();
    }
    /// <summary>Delphi Currency: a fixed-point value with four decimals.</summary>
    public struct Currency
    {
        public decimal Value;
        public Currency(decimal v) { Value = global::System.Math.Round(v, 4); }
        public static explicit operator Currency(double d) => new Currency((decimal)d);
        public static implicit operator Currency(decimal d) => new Currency(d);
        public static implicit operator Currency(long d) => new Currency(d);
        public static implicit operator decimal(Currency c) => c.Value;
        public static implicit operator double(Currency c) => (double)c.Value;
        public static Currency FromOACurrency(long cy) => new Currency(decimal.FromOACurrency(cy));
        public long ToOACurrency() => decimal.ToOACurrency(Value);
        public override string ToString() => Value.ToString();
    }
    /// <summary>Win32 BOOL (4 bytes): zero is false.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LongBool
    {
        public int Value;
        public LongBool(int v) { Value = v; }
        public static implicit operator bool(LongBool b) => b.Value != 0;
        public static implicit operator LongBool(bool b) => new LongBool(b ? -1 : 0);
        public static explicit operator LongBool(int v) => new LongBool(v);
        public static explicit operator int(LongBool b) => b.Value;
        public static explicit operator uint(LongBool b) => (uint)b.Value;
        public static bool operator ==(LongBool a, LongBool b) => (a.Value != 0) == (b.Value != 0);
        public static bool operator !=(LongBool a, LongBool b) => !(a == b);
        public override bool Equals(object o) => o is LongBool b && b == this;
        public override int GetHashCode() => Value != 0 ? 1 : 0;
    }
    /// <summary>OLE VARIANT_BOOL (2 bytes): zero is false.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WordBool
    {
        public short Value;
        public WordBool(short v) { Value = v; }
        public static implicit operator bool(WordBool b) => b.Value != 0;
        public static implicit operator WordBool(bool b) => new WordBool((short)(b ? -1 : 0));
        public static explicit operator WordBool(int v) => new WordBool((short)v);
        public static explicit operator int(WordBool b) => b.Value;
        public static bool operator ==(WordBool a, WordBool b) => (a.Value != 0) == (b.Value != 0);
        public static bool operator !=(WordBool a, WordBool b) => !(a == b);
        public override bool Equals(object o) => o is WordBool b && b == this;
        public override int GetHashCode() => Value != 0 ? 1 : 0;
    }

    /// <summary>An 8-bit string: its bytes in the system ANSI code page.</summary>
    public struct AnsiString
    {
        public byte[] Data;
        public AnsiString(byte[] data) { Data = data; }
        public static implicit operator AnsiString(string s) => new AnsiString(s == null ? null : global::System.Text.Encoding.Default.GetBytes(s));
        public static implicit operator string(AnsiString a) => a.Data == null ? "" : global::System.Text.Encoding.Default.GetString(a.Data);
        public int Length => Data?.Length ?? 0;
        public override string ToString() => this;
    }

    public class EConvertError : Exception { public EConvertError(string msg) : base(msg) { } public EConvertError(string msg, Exception inner) : base(msg, inner) { } }
    public class ERangeError : Exception { public ERangeError() : base("Range check error") { } public ERangeError(string msg) : base(msg) { } }

    public static class Utils
    {
        public static void Assert(string Message, string FileName, int LineNumber) => Units.System.Assert(Message, FileName, LineNumber);
    }
}

namespace Borland.Delphi.Runtime
{
    /// <summary>Delphi set operations.</summary>
    public static class Sets
    {
        public static bool In<T>(T Element, global::System.Collections.Generic.ICollection<T> Set) => Set != null && Set.Contains(Element);
    }
}

namespace Borland.Vcl
{
    /// <summary>Raised by a failed Delphi Assert (the SysUtils class; the System unit raises it).</summary>
    public class EAssertionFailed : Exception { public EAssertionFailed(string msg) : base(msg) { } }
}

namespace Borland.Delphi.Units
{
    /// <summary>The Delphi System unit: string helpers (1-based), resource strings, assertions, metaclass lookup, finalization.</summary>
    public static class System
    {
        [global::System.ThreadStatic] static object _exceptObject;
        public static object __n27183e02080b4dd4d85181a9 { get => _exceptObject; set => _exceptObject = value; }
        public static object LastException { get => _exceptObject; set => _exceptObject = value; }
        public static object ExceptObject { get => _exceptObject; set => _exceptObject = value; }
        public static object CurrentExceptObject { get => _exceptObject; set => _exceptObject = value; }
        public static object ExceptionObject { get => _exceptObject; set => _exceptObject = value; }

        /// <summary>Reads a resource string "Unit:Name" from the resources of the caller's assembly; the name itself when absent.</summary>
        public static string LoadResString(Type unit, string key) => LoadResString(unit?.Assembly, unit?.FullName, key);

        static string LoadResString(Assembly asm, string unitName, string key)
        {
            int p = key?.IndexOf(':') ?? -1;
            string baseName = p > 0 ? key.Substring(0, p) : unitName, name = p >= 0 ? key.Substring(p + 1) : key;
            try
            {
                if (asm != null && Array.IndexOf(asm.GetManifestResourceNames(), baseName + ".resources") >= 0)
                {
                    var s = new global::System.Resources.ResourceManager(baseName, asm).GetString(name);
                    if (s != null) return s;
                }
            }
            catch (global::System.Resources.MissingManifestResourceException) { }
            return name;
        }

        /// <summary>
        /// The text of a resource key "Unit:Name" (Unit a dotted name) that a caller holds as a text, read from the loaded
        /// assembly that embeds "Unit.resources"; any other string is given as it is.
        /// </summary>
        public static string ResolveResString(string s)
        {
            var m = global::System.Text.RegularExpressions.Regex.Match(s ?? "", @"^(\w+(?:\.\w+)+):\w+$");
            if (!m.Success) return s;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if (!asm.IsDynamic && Array.IndexOf(asm.GetManifestResourceNames(), m.Groups[1].Value + ".resources") >= 0)
                    return LoadResString(asm, null, s);
            return s;
        }
        public static string __n1ed976cf218efd4876055e6d(Type unit, string key) => LoadResString(unit, key);
        public static string LoadResourceString(Type unit, string key) => LoadResString(unit, key);
        public static string TResStringRec(Type unit, string key) => LoadResString(unit, key);

        public static void Assert(string Message, string FileName, int LineNumber) =>
            throw new Borland.Vcl.EAssertionFailed(string.Format("{0} ({1}, line {2})", Message, FileName, LineNumber));
        public static void __na9e2653a6652c9751c5e0669(string m, string f, int l) => Assert(m, f, l);
        public static void Assert(bool Condition, string Message, string FileName, int LineNumber) { if (!Condition) Assert(Message, FileName, LineNumber); }
        public static void _Assert(string m, string f, int l) => Assert(m, f, l);
        public static void AssertFailed(string m, string f, int l) => Assert(m, f, l);
        public static void AssertionFailed(string m, string f, int l) => Assert(m, f, l);
        public static void AssertError(string m, string f, int l) => Assert(m, f, l);
        public static void AssertFailure(string m, string f, int l) => Assert(m, f, l);

        public static int WStrCmp(string a, string b) => string.CompareOrdinal(a ?? "", b ?? "");
        public static int __n5c13c701d68c16d38d30a747(string a, string b) => WStrCmp(a, b);
        public static int _WStrCmp(string a, string b) => WStrCmp(a, b);
        public static int CompareStr(string a, string b) => WStrCmp(a, b);
        public static int CompareString(string a, string b) => WStrCmp(a, b);
        public static int CompareStrings(string a, string b) => WStrCmp(a, b);
        public static int StrComp(string a, string b) => WStrCmp(a, b);
        public static bool op_EqualityStr(string a, string b) => WStrCmp(a, b) == 0;
        public static bool op_InequalityStr(string a, string b) => WStrCmp(a, b) != 0;

        /// <summary>Copy(S, Index, Count) with a 1-based index, clipped to the string.</summary>
        public static string Copy(string s, int index, int count)
        {
            if (s == null) return "";
            if (index < 1) index = 1;
            if (index > s.Length || count <= 0) return "";
            return s.Substring(index - 1, global::System.Math.Min(count, s.Length - index + 1));
        }
        public static string __n96faef23f3f411bd0cf79c45(string s, int index, int count) => Copy(s, index, count);
        public static string CopyString(string s, int index, int count) => Copy(s, index, count);
        /// <summary>Copies Count elements from Start (0-based) into a new array of the element type.</summary>
        public static Array Copy(Array src, RuntimeTypeHandle elem, int start, int count)
        {
            var t = Type.GetTypeFromHandle(elem);
            if (src == null) return Array.CreateInstance(t, 0);
            count = global::System.Math.Max(0, global::System.Math.Min(count, src.Length - start));
            var r = Array.CreateInstance(t, count);
            if (count > 0) Array.Copy(src, start, r, 0, count);
            return r;
        }
        public static Array __n3a8482493ccbe8810db9bb43(Array src, RuntimeTypeHandle elem, int start, int count) => Copy(src, elem, start, count);
        /// <summary>Delete(S, Index, Count), 1-based.</summary>
        public static void __n69a0037439630d3c9fbaef53(ref string s, int index, int count)
        {
            if (s == null || index < 1 || index > s.Length || count <= 0) return;
            s = s.Remove(index - 1, global::System.Math.Min(count, s.Length - index + 1));
        }
        /// <summary>Insert(Source, S, Index), 1-based.</summary>
        public static void __n82cadd7a30a501b551c24b94(string Source, ref string s, int index)
        {
            s = s ?? "";
            index = global::System.Math.Max(1, global::System.Math.Min(index, s.Length + 1));
            s = s.Insert(index - 1, Source ?? "");
        }
        /// <summary>S[Index] := C, with a 0-based index.</summary>
        public static void __ncafe2d68e7e29d260da0ace1(ref string s, int index, char c)
        {
            var a = (s ?? "").ToCharArray();
            a[index] = c;
            s = new string(a);
        }
        public static string __n52585a4b315c98648166f32b(char c) => c.ToString();
        public static int Pos(string sub, string s) => string.IsNullOrEmpty(sub) || s == null ? 0 : s.IndexOf(sub, StringComparison.Ordinal) + 1;
        /// <summary>Round: to the nearest integer, halves to even.</summary>
        public static long __nc995c433d07adee8dfab3c3e(double d) => (long)global::System.Math.Round(d);
        public static double Int(double d) => global::System.Math.Truncate(d);
        public static int Length(string s) => s?.Length ?? 0;
        public static int Length(Array a) => a?.Length ?? 0;
        public static string ParamStr(int Index) { var a = Environment.GetCommandLineArgs(); return Index >= 0 && Index < a.Length ? a[Index] : ""; }
        public static AnsiString UTF8Encode(string s) => new AnsiString(global::System.Text.Encoding.UTF8.GetBytes(s ?? ""));
        public static string UTF8Decode(AnsiString s) => s.Data == null ? "" : global::System.Text.Encoding.UTF8.GetString(s.Data);
        public static AnsiString AnsiToUtf8(AnsiString s) => UTF8Encode(s);
        public static string Utf8ToAnsi(AnsiString s) => UTF8Decode(s);
        public static double Frac(double d) => d - global::System.Math.Truncate(d);
        /// <summary>Val for an integer: Code is 0 on success, else the 1-based position of the bad character.</summary>
        public static long ValLong(string s, ref int Code)
        {
            s = s ?? ""; int i = 0; while (i < s.Length && s[i] == ' ') i++;
            int st = i; if (i < s.Length && (s[i] == '-' || s[i] == '+')) i++;
            while (i < s.Length && char.IsDigit(s[i])) i++;
            if (i == s.Length && i > st && long.TryParse(s.Substring(st), out var v)) { Code = 0; return v; }
            Code = global::System.Math.Max(i, st) + 1; return 0;
        }
        public static object __n9fc26ddb90bb0e00129ae1f8(object o, Type helper) => o;

        static readonly Dictionary<Type, TClass> metas = new Dictionary<Type, TClass>();
        /// <summary>The metaclass object of a class: the nested class reference it declares, else a plain one.</summary>
        public static TClass MetaOf(Type t)
        {
            if (t == null) return null;
            lock (metas)
            {
                if (metas.TryGetValue(t, out var m)) return m;
                // Where a class has its class reference under several names (each deriving from the one before), the
                // most derived one is taken: it passes wherever any of the others is asked for.
                int Depth(Type x) { int d = 0; for (; x != null; x = x.BaseType) d++; return d; }
                foreach (var n in t.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!typeof(TClass).IsAssignableFrom(n) || n.IsAbstract || n.ContainsGenericParameters) continue;
                    if (m != null && Depth(n) <= Depth(m.GetType())) continue;
                    TClass c = null;
                    foreach (var f in n.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (f.FieldType.IsAssignableFrom(n) && f.GetValue(null) is TClass v && v.GetType() == n && v.InstanceType() == t) { c = v; break; }
                    if (c == null && n.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        try { var v = (TClass)Activator.CreateInstance(n, true); if (v.InstanceType() == t) c = v; } catch (TargetInvocationException) { }
                    if (c != null) m = c;
                }
                // A class without a class reference of its own shares its nearest ancestor's kind (as a Delphi class
                // inherits the virtual class methods of its parent), for its own type.
                if (m == null && t.BaseType != null && MetaOf(t.BaseType) is TClass b && b.GetType() != typeof(__na21253d601aa31a4612b438b)
                    && b.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    try { m = (TClass)Activator.CreateInstance(b.GetType(), true); m.FInstanceTypeHandle = t.TypeHandle; m.FClassParent = b; } catch (TargetInvocationException) { m = null; }
                m = m ?? new __na21253d601aa31a4612b438b(t);
                metas[t] = m;
                return m;
            }
        }
        /// <summary>The class reference of an object (a class reference is its own).</summary>
        public static TClass GetMetaFromObject(object o) => o == null ? null : o as TClass ?? MetaOf(o.GetType());
        public static TClass __nef0726f7190bd53527b35cfc(object o) => GetMetaFromObject(o);
        public static TClass ClassOf(object o) => GetMetaFromObject(o);
        public static TClass ClassTypeOf(object o) => GetMetaFromObject(o);
        public static int GetLastError() => global::System.Runtime.InteropServices.Marshal.GetLastWin32Error();
        public static TClass ClassOf(RuntimeTypeHandle h) => MetaOf(Type.GetTypeFromHandle(h));
        public static TClass __nd4cd7ea24a2e75b168225417(RuntimeTypeHandle h) => ClassOf(h);
        public static TClass GetMetaFromHandle(RuntimeTypeHandle h) => ClassOf(h);

        /// <summary>Registers a unit's finalization section; run when the process exits.</summary>
        public static void AddFinalization(_FinalizeHandler h) { AppDomain.CurrentDomain.ProcessExit += (s, e) => h(); }
        public static void __na72c6c8fc57917a5275fac75(_FinalizeHandler h) => AddFinalization(h);
        public static void AddFinalizeHandler(_FinalizeHandler h) => AddFinalization(h);
        public static void RegisterModuleFinalize(_FinalizeHandler h) => AddFinalization(h);
        public static void _AddExitProc(_FinalizeHandler h) => AddFinalization(h);
        public static void NonResidentVariables(_FinalizeHandler h) => AddFinalization(h);
        /// <summary>The finalization sections as an event: handlers run when the process exits.</summary>
        public static event _FinalizeHandler Finalization { add => AddFinalization(value); remove { } }
    }
}
