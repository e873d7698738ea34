/*
 * Static and instance helpers for TOraAlerter with TObject-style members. The DesignCreate pair
 * reads and writes the alerter's FDesignCreate field directly. The class and method queries each
 * forward to TObjectHelper, using Self for the static members and this for the instance ones. The
 * static constructor makes the OraAlerter unit's class constructor run first.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;
using Borland.Vcl;

namespace JallaRel.Odac {
  [TUnitName("JallaRel.Odac.OraAlerter")]
  public partial class TOraAlerterUtils {
    [TMethod(4u)]
    public static void SetDesignCreate(AlerterSelf Self, TOraAlerter Obj, bool Value) {
      // Writes the field directly rather than through a property, and ignores Self.
      Obj.FDesignCreate = Value;
    }
    
    [TMethod(4u)]
    public static bool GetDesignCreate(AlerterSelf Self, TOraAlerter Obj) {
      bool Result = Obj.FDesignCreate; return Result;
    }

    public void Free() {
      // Instance members hand this to TObjectHelper, while the TMethod-marked statics hand over
      // the Self class reference.
      TObjectHelper.Free(this);
    }
    
    [return: TAliasType(typeof(DelphiClassType))]
    public DelphiClassType ClassType() {
      return TObjectHelper.ClassType(this);
    }
    
    [TMethod(4u)]
    public static string ClassName(AlerterSelf Self) {
      return TObjectHelper.ClassName(Self);
    }
    
    [TMethod(4u)]
    public static bool ClassNameIs(AlerterSelf Self, [In] string Name) {
      return TObjectHelper.ClassNameIs(Self, Name);
    }
    
    [TMethod(4u)]
    [return: TAliasType(typeof(DelphiClassType))]
    public static DelphiClassType ClassParent(AlerterSelf Self) {
      return TObjectHelper.ClassParent(Self);
    }
    
    [TMethod(4u)]
    public static System.Type ClassInfo(AlerterSelf Self) {
      return TObjectHelper.ClassInfo(Self);
    }
    
    [TMethod(4u)]
    public static bool InheritsFrom(AlerterSelf Self, DelphiClassType AClass) {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }
    
    [TMethod(4u)]
    public static System.Reflection.MemberInfo MethodAddress(AlerterSelf Self, [In] string AName) {
      // The lookup yields reflection MemberInfo rather than a raw address, and MethodName takes
      // the same type back.
      return TObjectHelper.MethodAddress(Self, AName);
    }
    
    [TMethod(4u)]
    public static string MethodName(AlerterSelf Self, System.Reflection.MemberInfo ACode) {
      return TObjectHelper.MethodName(Self, ACode);
    }

    public object FieldAddress([In] string AName) {
      return TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message) {
      TObjectHelper.Dispatch(this, ref Message);
    }

    static TOraAlerterUtils() {
      // Forces the OraAlerter unit's class constructor to run before any member here is used.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraAlerter).TypeHandle);
    }
  }

}
