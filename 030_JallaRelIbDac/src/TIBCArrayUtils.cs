/*
 * TIBCArrayUtils forwards every call to another object. SetArrayDesc and GetArrayIDPtr pass
 * straight through to the given TIBCArray, while the class-info, naming, inheritance, method and
 * field lookup, Free and Dispatch members delegate to TObjectHelper with either the metaclass Self
 * or this. Static members marked TMethod take the metaclass instance as their first parameter
 * instead of working on an object. The static constructor forces IBCArray's class constructor to
 * run before any member here is used.
 */
using System;
using System.ComponentModel.Design;
using System.Data.Common;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
using Borland.Vcl;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;

namespace JallaRel.IbDac
{
  public partial class TIBCArrayUtils
  {
    /// <summary>
    /// Obj is dereferenced directly, so a null Obj throws; Desc is handed to the array unchanged.
    /// </summary>
    [TMethod(4)]
    public static void SetArrayDesc(MetaTIBCArrayUtils Self, TIBCArray Obj, IntPtr Desc)
    {
      Obj.SetArrayDesc(Desc);
    }

    [TMethod(4)]
    public static IntPtr GetArrayIDPtr(MetaTIBCArrayUtils Self, TIBCArray Obj)
    {
      return Obj.GetArrayIDPtr();
    }

    public void Free()
    {
      TObjectHelper.Free(this);
    }

    [return: TAliasType(typeof(_TClass))]
    public _TClass ClassType()
    {
      return TObjectHelper.ClassType(this);
    }

    [TMethod(4)]
    public static string ClassName(MetaTIBCArrayUtils Self)
    {
      return TObjectHelper.ClassName(Self);
    }

    [TMethod(4)]
    public static bool ClassNameIs(MetaTIBCArrayUtils Self, [In]string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethod(4)]
    [return: TAliasType(typeof(_TClass))]
    public static _TClass ClassParent(MetaTIBCArrayUtils Self)
    {
      return TObjectHelper.ClassParent(Self);
    }

    [TMethod(4)]
    public static Type ClassInfo(MetaTIBCArrayUtils Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }

    [TMethod(4)]
    public static bool InheritsFrom(MetaTIBCArrayUtils Self, _TClass AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethod(4)]
    public static System.Reflection.MemberInfo MethodAddress(MetaTIBCArrayUtils Self, [In]string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethod(4)]
    public static string MethodName(MetaTIBCArrayUtils Self, System.Reflection.MemberInfo ACode)
    {
      return TObjectHelper.MethodName(Self, ACode);
    }

    public object FieldAddress([In]string AName)
    {
      return TObjectHelper.FieldAddress(this, AName);
    }

    /// <summary>
    /// Message is passed by reference so that the helper's handling can replace it.
    /// </summary>
    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }

    static TIBCArrayUtils()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCArray).TypeHandle);
    }

  }
}
