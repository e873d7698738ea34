/*
 * Gathers string, hex and class-check helpers plus critical-section lock wrappers. Finalization
 * and initialization hooks are registered from the static constructor, and both hooks are empty
 * here.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi.Classes;
using Borland.Vcl.SysUtils;
using Borland.Vcl.WinUtils;
using Borland.Vcl.Windows;
using Borland.Delphi;
using Borland.Vcl.SyncObjs;
using Borland.Vcl.StrUtils;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units { 

public sealed class ScUtils
{
    public const string DACProductName = "SecureBridge";
    static ScUtils()
    {
Borland.Delphi.Units.System.AddFinalization(new _FinalizeHandler(Finalization));
    InitUtils();
}

    /// <summary>
    /// Every Lock must be paired with an Unlock on the same critical section.
    /// </summary>
    public static void Lock(Borland.Vcl.TCriticalSection obj)
    {
        obj.Enter();
    }

    public static void Unlock(Borland.Vcl.TCriticalSection obj)
    {
        obj.Leave();
    }

    public static string DelSpace([In] string s)
    {
        
string Result;
        int i;
        Result = s;
        // Pos is 1-based and returns 0 when no space is found, so input without spaces comes back
        // unchanged.
        i = Borland.Delphi.Units.System.Pos(" ", Result);
        if (i > 0)
            do {
                // This removes one space per pass by joining the text before and after it. For
                // example "a b c" becomes "ab c", then "abc". Only the space character is removed,
                // not tabs.
                Result = System.Convert.ToString(Borland.Delphi.Units.System.Copy(Result, 1, i - 1)) + System.Convert.ToString(Borland.Delphi.Units.System.Copy(Result, i + 1, Result?.Length ?? 0));
                i = Borland.Delphi.Units.System.Pos(" ", Result);
            } while (!(i <= 0));

        return Result;
    }

    public static string BytesToHexStr([In] byte[] Bytes, [In] [System.Runtime.InteropServices.DefaultParameterValue("")] string Separator)
    {
        string Result = "";
        int i;
        int I;
        int Start = 0;
        // A null or empty array gives an empty string.
        I = (Bytes != null ? Bytes.Length : 0) - 1;
        i = Start;
        if (I >= i)
        {
            I++;
            do
            {
                if (i > 0)
                    Result = Result + Separator;
                // Each byte becomes two lowercase hex digits, with Separator between bytes only,
                // so {0x0A, 0xFF} with ":" gives "0a:ff".
                Result = Result + Borland.Vcl.Units.SysUtils.LowerCase(Borland.Vcl.Units.SysUtils.IntToHex((int) (Bytes[i]), 2));
                i++;
            } while (i != I);
        }

        return Result;
    }

    internal static bool InheritsFromClass(object Obj, [Borland.Delphi.TAliasType(typeof(Borland.Delphi.ClassReference))] Borland.Delphi.ClassReference AClass)
    {
        
Borland.Delphi.ClassReference objClass;
        bool Result = false;
        // A null Obj returns false without walking any classes.
        if ((Obj != null) == true)
        {
            objClass = Borland.Delphi.TObjectHelper.ClassType(Obj);
            if ((object) (objClass) != null)
                do
                {
                    // Walks the class chain from the object's own class up through each parent.
                    // Classes are matched by name, not by identity, so a different class with the
                    // same name also counts as a match.
                    Result = Borland.Delphi.Units.System.CompareStrings(Borland.Delphi.TObjectHelper.ClassName(objClass), Borland.Delphi.TObjectHelper.ClassName(AClass)) == 0;
                    if (!Result == true)
                        objClass = Borland.Delphi.TObjectHelper.ClassParent(objClass);
                    else
                        break;
                } while ((object) (objClass) != null);
        }

        return Result;
    }

    public static bool IsClass(object Obj, [Borland.Delphi.TAliasType(typeof(Borland.Delphi.ClassReference))] Borland.Delphi.ClassReference AClass)
    {
        
bool Result;
        Result = InheritsFromClass(Obj, AClass);
        return Result;
    }

    public static void Finalization()
    {
    }

    public static void InitUtils()
    {
    }

     /// <summary>
     /// These private fields only name types and are never read in this file.
     /// </summary>
     private static class UtilTypeRefs
 {
	private static byte[] TValueArr;
	private static TMyString TMyString;
	private static TStreamUtils TStreamUtils;
	private static ArrayUtil ArrayUtil;
}
}
}
