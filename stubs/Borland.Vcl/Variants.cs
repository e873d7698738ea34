// Stands in for the VCL for .NET Variants unit and VariantHelper (Borland.Vcl.dll). A Variant is a plain object here:
// null is Unassigned, DBNull is Null, arrays are System.Array with Delphi bounds.
using System;
using Borland.Delphi;

namespace Borland.Vcl
{
    /// <summary>Operators of the OleVariant type, called by name.</summary>
    public static class OleVariantHelper { public static object op_Implicit(object Value) => Value; }
    /// <summary>Operators of the Variant type, called by name.</summary>
    public static class VariantHelper
    {
        public static object op_Implicit(object Value) => Value;
        public static object get_Items(object V, int[] Indices) => ((Array)V).GetValue(Indices);
        public static void set_Items(object V, int[] Indices, object Value) { var a = (Array)V; a.SetValue(Value == null || Value is DBNull ? null : Convert.ChangeType(Value, a.GetType().GetElementType() == typeof(object) ? Value.GetType() : a.GetType().GetElementType()), Indices); }
        public static object op_Trunc(object V) => V == null || V is DBNull ? V : (object)Math.Truncate(Convert.ToDouble(V));
    }
}

namespace Borland.Vcl.Units
{
    /// <summary>The Variants unit.</summary>
    public static class Variants
    {
        public const int varEmpty = 0, varNull = 1, varSmallint = 2, varInteger = 3, varSingle = 4, varDouble = 5, varCurrency = 6, varDate = 7,
            varOleStr = 8, varDispatch = 9, varError = 10, varBoolean = 11, varVariant = 12, varUnknown = 13, varDecimal = 14, varShortInt = 16,
            varByte = 17, varWord = 18, varLongWord = 19, varInt64 = 20, varUInt64 = 21, varChar = 22, varObject = 0x49, varString = 0x100,
            varTypeMask = 0xFFF, varArray = 0x2000, varByRef = 0x4000, varByteArray = varArray | varByte;
        public static object Null() => DBNull.Value;
        public static object Unassigned() => null;
        public static bool VarIsNull(object V) => V is DBNull;
        public static bool VarIsEmpty(object V) => V == null;
        public static bool VarIsClear(object V) => V == null;
        public static bool VarIsArray(object V) => V is Array;
        /// <summary>The VarType code of a value.</summary>
        public static int VarType(object V)
        {
            switch (V)
            {
                case null: return varEmpty;
                case DBNull _: return varNull;
                case short _: return varSmallint;
                case int _: return varInteger;
                case float _: return varSingle;
                case double _: return varDouble;
                case decimal _: return varCurrency;
                case DateTime _: case TDateTime _: return varDate;
                case string _: return varOleStr;
                case bool _: return varBoolean;
                case sbyte _: return varShortInt;
                case byte _: return varByte;
                case ushort _: return varWord;
                case uint _: return varLongWord;
                case long _: return varInt64;
                case ulong _: return varUInt64;
                case char _: return varOleStr;
                case Array a: return varArray | VarTypeOf(a.GetType().GetElementType());
                default: return varObject;
            }
        }
        static int VarTypeOf(Type t) => t == typeof(object) ? varVariant : VarType(Activator.CreateInstance(t == typeof(string) ? typeof(char) : t));
        static Type TypeOf(int vt)
        {
            switch (vt & varTypeMask)
            {
                case varSmallint: return typeof(short); case varInteger: return typeof(int); case varSingle: return typeof(float);
                case varDouble: return typeof(double); case varCurrency: case varDecimal: return typeof(decimal); case varDate: return typeof(DateTime);
                case varOleStr: case varString: return typeof(string); case varBoolean: return typeof(bool); case varShortInt: return typeof(sbyte);
                case varByte: return typeof(byte); case varWord: return typeof(ushort); case varLongWord: return typeof(uint);
                case varInt64: return typeof(long); case varUInt64: return typeof(ulong); default: return typeof(object);
            }
        }
        /// <summary>Converts a value to the given VarType (Null and Unassigned stay as they are).</summary>
        public static object VarAsType(object V, int AVarType)
        {
            if (V == null || V is DBNull) return AVarType == varOleStr || AVarType == varString ? (V == null ? "" : throw new EVariantError("Could not convert variant of type (Null) into type (String)")) : V;
            var t = TypeOf(AVarType);
            if (t == typeof(object)) return V;
            try
            {
                if (t == typeof(DateTime)) return VarToDateTime(V);
                if (V is DateTime d && t == typeof(double)) return d.ToOADate();
                return Convert.ChangeType(V, t, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { throw new EVariantError($"Could not convert variant of type ({V.GetType().Name}) into type ({t.Name})"); }
        }
        public static string VarToStr(object V) => V == null || V is DBNull ? "" : V is DateTime d ? SysUtils.DateTimeToStr(d) : Convert.ToString(V);
        public static string VarToWideStr(object V) => VarToStr(V);
        public static DateTime VarToDateTime(object V) => V is DateTime d ? d : V is TDateTime t ? (DateTime)t : V is string s ? SysUtils.StrToDateTime(s) : DateTime.FromOADate(Convert.ToDouble(V));
        /// <summary>Creates an array from [low, high] pairs, one pair per dimension.</summary>
        public static object VarArrayCreate(int[] Bounds, int AVarType)
        {
            int n = Bounds.Length / 2; var lens = new int[n]; var lows = new int[n];
            for (int i = 0; i < n; i++) { lows[i] = Bounds[2 * i]; lens[i] = Bounds[2 * i + 1] - Bounds[2 * i] + 1; }
            var t = TypeOf(AVarType);
            return n == 1 && lows[0] == 0 ? Array.CreateInstance(t, lens[0]) : Array.CreateInstance(t, lens, lows);
        }
        public static int VarArrayDimCount(object A) => A is Array a ? a.Rank : 0;
        public static int VarArrayLowBound(object A, int Dim) => ((Array)A).GetLowerBound(Dim - 1);
        public static int VarArrayHighBound(object A, int Dim) => ((Array)A).GetUpperBound(Dim - 1);
        public static object VarArrayGet(object A, int[] Indices) => ((Array)A).GetValue(Indices);
        public static void VarArrayPut(ref object A, object Data, int[] Indices) => VariantHelper.set_Items(A, Indices, Data);
    }
}
