// Stands in for the Borland VCL.NET TypInfo unit's GetPropInfo that takes the kinds of property wanted, and its TTypeKind.
using System;
using System.Reflection;

namespace Borland.Vcl.Units
{
    public static partial class TypInfo
    {
        /// <summary>The property of that name whose kind is one of AKinds (no kinds: any property), else null.</summary>
        public static PropertyInfo GetPropInfo(object Instance, string PropName, TTypeKinds AKinds)
        {
            PropertyInfo p = GetPropInfo(Instance, PropName);
            return p == null || AKinds == 0 || (KindOf(p.PropertyType) & AKinds) != 0 ? p : null;
        }

        /// <summary>A class's public properties whose kind is one of Kinds, by name when SortList.</summary>
        public static MemberInfo[] GetPropList(Type TypeInfo, TTypeKinds Kinds, bool SortList)
        {
            var List = Array.FindAll(TypeInfo.GetProperties(BindingFlags.Instance | BindingFlags.Public), p => p.GetIndexParameters().Length == 0 && (KindOf(p.PropertyType) & Kinds) != 0);
            if (SortList) Array.Sort(List, (a, b) => string.CompareOrdinal(a.Name, b.Name));
            return List;
        }
        public static bool IsStoredProp(object Instance, MemberInfo PropInfo) => PropInfo is PropertyInfo p && p.CanRead && p.CanWrite;
        public static Delegate GetMethodProp(object Instance, MemberInfo PropInfo) => GetMethodProp(Instance, PropInfo.Name);
        public static void SetMethodProp(object Instance, MemberInfo PropInfo, Delegate Value) => SetMethodProp(Instance, PropInfo.Name, Value);

        internal static TTypeKinds KindOf(Type T)
        {
            if (T == typeof(string)) return TTypeKinds.tkString | TTypeKinds.tkLString | TTypeKinds.tkWString;
            if (T == typeof(bool) || T.IsEnum) return T.IsDefined(typeof(FlagsAttribute), false) ? TTypeKinds.tkSet : TTypeKinds.tkEnumeration;
            if (T == typeof(char)) return TTypeKinds.tkChar | TTypeKinds.tkWChar;
            if (T == typeof(long) || T == typeof(ulong)) return TTypeKinds.tkInt64;
            if (T == typeof(float) || T == typeof(double) || T == typeof(decimal)) return TTypeKinds.tkFloat;
            if (T.IsPrimitive) return TTypeKinds.tkInteger;
            if (typeof(Delegate).IsAssignableFrom(T)) return TTypeKinds.tkMethod;
            return T == typeof(object) ? TTypeKinds.tkVariant : TTypeKinds.tkClass;
        }
    }
}

namespace Borland.Vcl
{
    /// <summary>The kind of a type (TypInfo); the first kind of a type's TTypeKinds.</summary>
    public enum TTypeKind { tkUnknown, tkInteger, tkChar, tkEnumeration, tkFloat, tkString, tkSet, tkClass, tkMethod, tkWChar, tkLString, tkWString, tkVariant, tkInt64 }

    public static partial class TTypeKindsHelper
    {
        public static TTypeKind FirstKind(TTypeKinds Kinds) { int i = 0; while (((int)Kinds >> i & 1) == 0 && i < 13) i++; return (TTypeKind)i; }
    }
}
