/*
 * Lets code outside TMyServerControl read and write its FDesignCreate flag, and adds object
 * helpers that forward to TObjectHelper. The static methods marked TMethod(4u) take a Self
 * argument of type dl. The two accessors ignore Self and touch only Obj, while the other helpers
 * pass Self on to TObjectHelper. Instance members pass this instead. The static constructor runs
 * the MyServerControl class constructor first.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.MyDac.Units;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.MyDac;

[TUnitName("JallaRel.MyDac.MyServerControl")]
public partial class TMyServerControlUtils
{
    /// <summary>
    /// Writing the flag here overrides the value recorded by the TMyServerControl constructor and
    /// its Loaded method.
    /// </summary>
    [TMethod(4u)]
    public static void SetDesignCreate(dl Self, TMyServerControl Obj, bool Value)
    {
        Obj.FDesignCreate = Value;
    }

    [TMethod(4u)]
    public static bool GetDesignCreate(dl Self, TMyServerControl Obj)
    {
        return Obj.FDesignCreate;
    }

    /// <summary>
    /// Free, ClassType, FieldAddress and Dispatch hand this object to TObjectHelper and keep no
    /// state of their own.
    /// </summary>
    public void Free()
    {
        TObjectHelper.Free(this);
    }

    [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public __na21253d601aa31a4612b438b ClassType()
    {
        return TObjectHelper.ClassType(this);
    }

    [TMethod(4u)]
    public static string ClassName(dl Self)
    {
        return TObjectHelper.ClassName(Self);
    }

    [TMethod(4u)]
    public static bool ClassNameIs(dl Self, [In] string Name)
    {
        return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethod(4u)]
    [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public static __na21253d601aa31a4612b438b ClassParent(dl Self)
    {
        return TObjectHelper.ClassParent(Self);
    }

    [TMethod(4u)]
    public static Type ClassInfo(dl Self)
    {
        return TObjectHelper.ClassInfo(Self);
    }

    [TMethod(4u)]
    public static bool InheritsFrom(dl Self, __na21253d601aa31a4612b438b AClass)
    {
        return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethod(4u)]
    public static MemberInfo MethodAddress(dl Self, [In] string AName)
    {
        return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethod(4u)]
    public static string MethodName(dl Self, MemberInfo ACode)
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

    static TMyServerControlUtils()
    {
        RuntimeHelpers.RunClassConstructor(typeof(MyServerControl).TypeHandle);
    }
}
