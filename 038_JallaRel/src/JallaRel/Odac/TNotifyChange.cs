/*
 * Wraps a change-notification descriptor from the Oracle Call Interface. The constructor reads the
 * event kind from the descriptor with OCIAttrGet2, passing the result through Check with the
 * shared hOCIError handle, and maps that raw integer to TChangeNotifyEventType. Only object-change
 * events also build a TNotifyTableChanges from the same descriptor; every other kind leaves
 * TableChanges null. Dispose frees that list at most once, and the remaining members forward to
 * TObjectHelper.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Schema;
using Borland.Data.Common;
using Borland.Data.Provider;
using Borland.Delphi;
using System.Runtime.CompilerServices;
using JallaRel.Odac.Units;
using static JallaRel.Odac.Units.OraCall;
using Borland.Delphi.Classes;
using Borland.Delphi.Consts;
using Borland.Delphi.Data.Consts;
using Borland.Delphi.Data.DB;
using Borland.Delphi.DesignIntf;
using Borland.Delphi.Ole;
using Borland.Delphi.Variants;
using static JallaRel.Odac.Units.OraClasses;
using Borland.Delphi.Types;
using Borland.Delphi.System;
using Borland.Delphi.SysInit;
using static System.Math;
namespace JallaRel.Odac
{
public partial class TNotifyChange : System.IDisposable
{
  internal TChangeNotifyEventType FNotifyType;

  internal TNotifyTableChanges FTableChanges;
  protected internal bool Disposed_;
  public TNotifyChange(System.IntPtr ChangeDescriptor)
  {
    // Raw kind codes 0 through 6 map in order onto the enum members listed below; for example, a
    // descriptor reporting 3 yields cneShutdownAny and no table list.
    int value = default;
    Check(OCIAttrGet2.Invoke(ChangeDescriptor, 77u, ref value, System.IntPtr.Zero, 406u, hOCIError), System.IntPtr.Zero);
    switch (value)
    {
      case 0:
        FNotifyType = TChangeNotifyEventType.cneNone;
        break;
      case 1:
        FNotifyType = TChangeNotifyEventType.cneStartup;
        break;
      case 2:
        FNotifyType = TChangeNotifyEventType.cneShutdown;
        break;
      case 3:
        FNotifyType = TChangeNotifyEventType.cneShutdownAny;
        break;
      case 4:
        FNotifyType = TChangeNotifyEventType.cneDropDB;
        break;
      case 5:
        FNotifyType = TChangeNotifyEventType.cneDereg;
        break;
      case 6:
        FNotifyType = TChangeNotifyEventType.cneObjChange;
        break;
      // An unrecognised code is reported as an assertion failure, and if control returns, the
      // event is treated as cneNone.
      default:
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Odac\Source\OraClasses.pas", 5388);
        FNotifyType = TChangeNotifyEventType.cneNone;
        break;

    }
    // Only code 6 (object change) carries table details. For any other code, including
    // unrecognised ones, TableChanges is null, so callers must test it before use.
    if (value == 6)
    {
      // The table-change list is read into a pointer-sized cell, so the handle passed on keeps its
      // full width.
      FTableChanges = new TNotifyTableChanges(JallaRel.Odac.ChangeDescriptor.Ptr(ChangeDescriptor, 77u, 408u));
    }
    else
    {
      FTableChanges = null;
    }

  }

  public virtual void Dispose()
  {
    // Disposed_ makes repeated calls do nothing, so the table list is freed at most once even if
    // Dispose runs several times.
    if (!Disposed_)
    {
      if (FTableChanges != null)
        FTableChanges.Free();
      Disposed_ = true;
    }
  }

  [System.ComponentModel.Browsable(false)]
  public TChangeNotifyEventType NotifyType
  {
    get
    {
      TChangeNotifyEventType Result = FNotifyType;
      return Result;
    }
  }

  [System.ComponentModel.Browsable(false)]
  public TNotifyTableChanges TableChanges
  {
    get
    {
      TNotifyTableChanges Result = FTableChanges;
      return Result;
    }
  }

  public void Free()
  {
    TObjectHelper.Free(this);
  }

  [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
  public __na21253d601aa31a4612b438b ClassType()
  {
    return TObjectHelper.ClassType(this);
  }

  /// <summary>
  /// These class-level helpers take a TNotifyChange.cm metaclass value, cast it to the
  /// class-reference type and forward to TObjectHelper, while FieldAddress and Dispatch pass the
  /// instance instead.
  /// </summary>
  public static string ClassName(TNotifyChange.cm Self)
  {
    return TObjectHelper.ClassName((__na21253d601aa31a4612b438b)Self);
  }

  public static bool ClassNameIs(TNotifyChange.cm Self, [In()] string Name)
  {
    return TObjectHelper.ClassNameIs((__na21253d601aa31a4612b438b)Self, Name);
  }

  [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
  public static __na21253d601aa31a4612b438b ClassParent(TNotifyChange.cm Self)
  {
    return TObjectHelper.ClassParent((__na21253d601aa31a4612b438b)Self);
  }

  public static System.Type ClassInfo(TNotifyChange.cm Self)
  {
    return TObjectHelper.ClassInfo((__na21253d601aa31a4612b438b)Self);
  }

  public static bool InheritsFrom(TNotifyChange.cm Self, __na21253d601aa31a4612b438b AClass)
  {
    return TObjectHelper.InheritsFrom((__na21253d601aa31a4612b438b)Self, AClass);
  }

  public static System.Reflection.MemberInfo MethodAddress(TNotifyChange.cm Self, [In()] string AName)
  {
    return TObjectHelper.MethodAddress((__na21253d601aa31a4612b438b)Self, AName);
  }

  public static string MethodName(TNotifyChange.cm Self, System.Reflection.MemberInfo ACode)
  {
    return TObjectHelper.MethodName((__na21253d601aa31a4612b438b)Self, ACode);
  }

  public object FieldAddress([In()] string AName)
  {
    return TObjectHelper.FieldAddress(this, AName);
  }

  public void Dispatch(ref object Message)
  {
    TObjectHelper.Dispatch(this, ref Message);
  }

  /// <summary>
  /// Running the OraClasses class constructor first ensures its static state, such as the imported
  /// OCI entry points and hOCIError used by the constructor, is initialised before any
  /// TNotifyChange is created.
  /// </summary>
  static TNotifyChange()
  {
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
  }

}
}
