/*
 * Groups small helper types for data access. They include a collection item tying a field to a
 * parameter index, plain records for key and data field descriptors, saved open settings, a
 * fail-over decision and a table name with alias, and a base server enumerator that reports
 * nothing. TDACursorField reads a cursor object out of a field's data through a GC handle stored
 * in unmanaged memory. Two VCL helpers complete the set: a form that closes on Enter or Escape,
 * and a timer that turns itself off after resetting the cursor. Each type's static constructor
 * first runs its unit's class constructor, DBAccess or DacVcl.
 */
using JallaRel.Dac.Units;
using Borland.Delphi;
using Borland.Vcl;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Dac
{
  [TUnitName("JallaRel.Dac.DBAccess")]
  public partial class TDAParamInfo : TCollectionItem
  {
    /// <summary>
    /// The three fields are plain storage with no validation; Field starts null, Old false and
    /// ParamIndex 0 until assigned.
    /// </summary>
    protected internal TField FField = default(TField);
    protected internal bool FOld = false;
    protected internal int FParamIndex = 0;
    
    static TDAParamInfo()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
    }
    
    [Browsable(false)]
    public TField Field
    {
      get
      {
        TField result;
        result = FField;
        return result;
      }
      set
      {
        FField = value;
      }
    }
    
    [Browsable(false)]
    public bool Old
    {
      get
      {
        bool result;
        result = FOld;
        return result;
      }
      set
      {
        FOld = value;
      }
    }
    
    [Browsable(false)]
    public int ParamIndex
    {
      get
      {
        int result;
        result = FParamIndex;
        return result;
      }
      set
      {
        FParamIndex = value;
      }
    }
    
    public TDAParamInfo(TCollection Collection) : base(Collection)
    {
    }
  }
  
  [TUnitName("JallaRel.Dac.DBAccess")]
  [StructLayout(LayoutKind.Auto)]
  public struct TKeyAndDataFields
  {
    /// <summary>
    /// Keeps key field descriptors separate from data field descriptors; both arrays are null in a
    /// default instance.
    /// </summary>
    public TCRFieldDesc[] KeyFieldDescs;
    public TCRFieldDesc[] DataFieldDescs;
    
    static TKeyAndDataFields()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
    }
  }
  
  [TUnitName("JallaRel.Dac.DBAccess")]
  [StructLayout(LayoutKind.Auto)]
  public struct TQuickOpenInfo
  {
    public bool OldActive;
    public bool OldDebug;
    public bool OldFetchAll;
    public int OldFetchRows;
    
    static TQuickOpenInfo()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
    }
  }
  
  [TUnitName("JallaRel.Dac.DBAccess")]
  [StructLayout(LayoutKind.Auto)]
  public struct TFailOverOperation
  {
    public TConnLostCause Operation;
    /// <summary>
    /// Pairs a TConnLostCause value with whether fail-over is permitted for it; a default instance
    /// has AllowFailOver false.
    /// </summary>
    public bool AllowFailOver;
    
    static TFailOverOperation()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
    }
  }
  
  [TUnitName("JallaRel.Dac.DBAccess")]
  public partial class TCRServerEnumerator
  {
    
    public TCRServerEnumerator()
    {
    }
    
    /// <summary>
    /// The base implementation handles no property: it passes the property number, converted to
    /// decimal text, to a runtime routine along with two constant arguments and returns false.
    /// Subclasses override this to handle their own property numbers.
    /// </summary>
    public virtual bool SetProp(int Prop, [In, Variant] object Value)
    {
      Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Vcl.Units.SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 12659);
      bool result = false;
      return result;
    }
    
    public virtual bool GetProp(int Prop, [Variant] ref object Value)
    {
      // Same pattern as SetProp: Value is left untouched and false is returned.
      Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Vcl.Units.SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 12653);
      bool result = false;
      return result;
    }
    
    public virtual void GetServerList(TStrings List)
    {
      // Clears the caller's list and adds nothing, so the base enumerator always yields an empty
      // server list.
      List.Clear();
    }
    
    public void Free()
    {
      TObjectHelper.Free(this);
    }
    
    [return:TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public __na21253d601aa31a4612b438b ClassType()
    {
      return TObjectHelper.ClassType(this);
    }
    
    [TMethod(4u)]
    public static string ClassName(TCRServerEnumerator.MetaClass Self)
    {
      return TObjectHelper.ClassName(Self);
    }
    
    [TMethod(4u)]
    public static bool ClassNameIs(TCRServerEnumerator.MetaClass Self, [In]string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }
    
    [TMethod(4u)]
    [return:TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public static __na21253d601aa31a4612b438b ClassParent(TCRServerEnumerator.MetaClass Self)
    {
      return TObjectHelper.ClassParent(Self);
    }
    
    [TMethod(4u)]
    public static Type ClassInfo(TCRServerEnumerator.MetaClass Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }
    
    [TMethod(4u)]
    public static bool InheritsFrom(TCRServerEnumerator.MetaClass Self, __na21253d601aa31a4612b438b AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }
    
    [TMethod(4u)]
    public static MemberInfo MethodAddress(TCRServerEnumerator.MetaClass Self, [In]string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }
    
    [TMethod(4u)]
    public static string MethodName(TCRServerEnumerator.MetaClass Self, MemberInfo ACode)
    {
      return TObjectHelper.MethodName(Self, ACode);
    }
    
    public object FieldAddress([In]string AName)
    {
      return TObjectHelper.FieldAddress(this, AName);
    }
    
    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }
    
    static TCRServerEnumerator()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
    }
  }
  
  [TUnitName("JallaRel.Dac.DBAccess")]
  public class TDACursorField : TField
  {
    internal TCRCursor GetAsCursor()
    {
      // Returns null whenever GetValue reports no data, whatever it may have left in result.
      TCRCursor result = null;
      if (!GetValue(ref result))
        result = null;
      return result;
    }
    
    protected internal unsafe bool GetValue(ref TCRCursor Value)
    {
      bool result;
      // The buffer is exactly one pointer wide, which is enough for the handle value that GetData
      // writes.
      System.IntPtr lpBuffer = Marshal.AllocHGlobal(sizeof(System.IntPtr));
      // Zeroing first means the buffer holds IntPtr.Zero, not leftover unmanaged memory, if
      // GetData writes nothing.
      Marshal.WriteIntPtr(lpBuffer, System.IntPtr.Zero);
      try
      {
        result = GetData(lpBuffer, true);
        // On success the stored pointer is read back and resolved as a GCHandle; if the handle's
        // target is not a TCRCursor, the as cast leaves Value null.
        if (result)
          Value = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(lpBuffer)) as TCRCursor;
      }
      finally
      {
        // Freed in finally, so the unmanaged buffer is released even when GetData throws.
        Marshal.FreeHGlobal(lpBuffer);
      }
      return result;
    }
    
    public TDACursorField(System.ComponentModel.Component Owner) : base(Owner)
    {
      // Fixes the data type at construction, so every instance is a cursor field.
      SetDataType(TFieldType.ftCursor);
    }
    
    [Browsable(false)]
    public TCRCursor AsCursor
    {
      get
      {
        TCRCursor result;
        result = GetAsCursor();
        return result;
      }
    }
    
    static TDACursorField()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
    }
  }
  
  public class TDAUniqueType : TUniqueTypeModifier
  {
    public TDAUniqueType()
    {
    }
  }
  
  [TUnitName("JallaRel.Dac.DBAccess")]
  [StructLayout(LayoutKind.Auto)]
  public struct TTableInfo
  {
    public string Name;
    public string Alias;
    
    static TTableInfo()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
    }
  }
  
  internal class TCloseOnKeyForm : TForm
  {
    
    /// <summary>
    /// Passes 0 and the default mode to the base constructor, whatever Dummy and Mode are given.
    /// </summary>
    [TIdentifier("CreateNew")]
    public TCloseOnKeyForm(System.ComponentModel.Component Owner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Mode) : base(Owner, 0, default(TCustomForm.__n0be0df517a220723ab663310))
    {
      // KeyPreview lets the form see key presses before the focused control does, so Enter and
      // Escape close it from any control.
      this.KeyPreview = true;
      this.OnKeyPress = FormKeyPress;
    }
    
    public void FormKeyPress(object Sender, ref char Key)
    {
      // '\r' is Enter and '\x1B' is Escape; all other keys pass through unchanged.
      if ((Key == '\r') || (Key == '\x1B'))
        this.Close();
    }
    
    public void ButtonClick(object Sender)
    {
      // Has the shape of a notify event handler, so it can be assigned as a button's OnClick to
      // close the form.
      this.Close();
    }
    
    static TCloseOnKeyForm()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DacVcl).TypeHandle);
    }
    
    public TCloseOnKeyForm(System.ComponentModel.Component AOwner) : base(AOwner)
    {
    }
  }
  
  internal class TCursorResetTimer : TTimer
  {
    
    internal void TimerHandler(object Sender)
    {
      // Disabling first makes the timer fire once per enabling before it calls
      // DacVcl.SetCursor(0).
      this.Enabled = false;
      DacVcl.SetCursor(0);
    }
    
    public TCursorResetTimer(System.ComponentModel.Component AOwner) : base(AOwner)
    {
      // Without this assignment the timer would tick with no handler attached.
      this.OnTimer = TimerHandler;
    }
    
    static TCursorResetTimer()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DacVcl).TypeHandle);
    }
  }
}
