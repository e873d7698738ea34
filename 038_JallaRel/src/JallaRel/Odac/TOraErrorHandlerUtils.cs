/*
 * Static and instance helpers for TOraErrorHandler with TObject-style members. GetDesignCreate and
 * SetDesignCreate read and write the handler's FDesignCreate field directly. The remaining class,
 * method and field queries forward to TObjectHelper, passing Self for the TMethod-marked statics
 * and this for the instance members. The static constructor runs the OraErrHand unit's class
 * constructor first.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;
using Borland.Vcl;

namespace JallaRel.Odac {
  [TUnitName("JallaRel.Odac.OraErrHand")]
  public partial class TOraErrorHandlerUtils {
    [TMethod(4u)]
    public static void SetDesignCreate(ErrorHandlerSelf Self, TOraErrorHandler Obj, bool Value) {
      // Sets the field on Obj directly and never reads Self.
      Obj.FDesignCreate = Value;
    }
    
    [TMethod(4u)]
    public static bool GetDesignCreate(ErrorHandlerSelf Self, TOraErrorHandler Obj) {
      bool Result = Obj.FDesignCreate; return Result;
    }

    public void Free() {
      // Free, ClassType, FieldAddress and Dispatch act on this helper instance itself, not on a
      // TOraErrorHandler.
      TObjectHelper.Free(this);
    }
    
    [return: TAliasType(typeof(DelphiClassType))]
    public DelphiClassType ClassType() {
      return TObjectHelper.ClassType(this);
    }
    
    [TMethod(4u)]
    public static string ClassName(ErrorHandlerSelf Self) {
      return TObjectHelper.ClassName(Self);
    }
    
    [TMethod(4u)]
    public static bool ClassNameIs(ErrorHandlerSelf Self, [In] string Name) {
      return TObjectHelper.ClassNameIs(Self, Name);
    }
    
    [TMethod(4u)]
    [return: TAliasType(typeof(DelphiClassType))]
    public static DelphiClassType ClassParent(ErrorHandlerSelf Self) {
      return TObjectHelper.ClassParent(Self);
    }
    
    [TMethod(4u)]
    public static System.Type ClassInfo(ErrorHandlerSelf Self) {
      return TObjectHelper.ClassInfo(Self);
    }
    
    [TMethod(4u)]
    public static bool InheritsFrom(ErrorHandlerSelf Self, DelphiClassType AClass) {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }
    
    [TMethod(4u)]
    public static System.Reflection.MemberInfo MethodAddress(ErrorHandlerSelf Self, [In] string AName) {
      // The lookup returns reflection MemberInfo, which is the same type MethodName accepts.
      return TObjectHelper.MethodAddress(Self, AName);
    }
    
    [TMethod(4u)]
    public static string MethodName(ErrorHandlerSelf Self, System.Reflection.MemberInfo ACode) {
      return TObjectHelper.MethodName(Self, ACode);
    }

    public object FieldAddress([In] string AName) {
      return TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message) {
      // Message is passed by reference, so TObjectHelper.Dispatch can replace it for the caller.
      TObjectHelper.Dispatch(this, ref Message);
    }

    static TOraErrorHandlerUtils() {
      // Forces the OraErrHand unit's class constructor to run before any member here is used.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraErrHand).TypeHandle);
    }
  }

}
