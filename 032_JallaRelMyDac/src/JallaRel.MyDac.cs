/*
 * Holds two classes of a data-access layer. TMyLoaderUtils reads and writes a loader's
 * design-create flag through static accessors and forwards the usual object-inspection calls to
 * TObjectHelper. TMyDumpOptions is a set of six boolean dump switches that copies itself onto
 * other option objects. Each class has a static constructor that first runs the class constructor
 * of its matching Units type, so that unit's setup happens before either class is used.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.MyDac
{
  [TUnitName("JallaRel.MyDac.MyLoader")]
  public partial class TMyLoaderUtils
  {
    /// <summary>
    /// The get and set accessors reach into the loader's FDesignCreate field directly, so the
    /// loader must be passed in and must not be null; Self is not read.
    /// </summary>
    [TMethod(0x4)]
    public static void SetDesignCreate(TMyLoaderUtils.dg Self, TMyLoader Obj, bool Value)
    {
            Obj.FDesignCreate = Value;
        }

    [TMethod(0x4)]
    public static bool GetDesignCreate(TMyLoaderUtils.dg Self, TMyLoader Obj)
    {
            return Obj.FDesignCreate;
        }

    /// <summary>
    /// Each member down to Dispatch only forwards to TObjectHelper. The instance members pass this
    /// and the static members pass Self.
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

    [TMethod(0x4)]
    public static string ClassName(TMyLoaderUtils.dg Self)
    {
      return TObjectHelper.ClassName(Self);
    }

    [TMethod(0x4)]
    public static bool ClassNameIs(TMyLoaderUtils.dg Self, [In] string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethod(0x4)]
    [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public static __na21253d601aa31a4612b438b ClassParent(TMyLoaderUtils.dg Self)
    {
      return TObjectHelper.ClassParent(Self);
    }

    [TMethod(0x4)]
    public static Type ClassInfo(TMyLoaderUtils.dg Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }

    [TMethod(0x4)]
    public static bool InheritsFrom(TMyLoaderUtils.dg Self, __na21253d601aa31a4612b438b AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethod(0x4)]
    public static MemberInfo MethodAddress(TMyLoaderUtils.dg Self, [In] string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethod(0x4)]
    public static string MethodName(TMyLoaderUtils.dg Self, MemberInfo ACode)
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
    
    /// <summary>
    /// Forcing the MyLoader unit's class constructor here means its initialisation has finished
    /// before any member of this class runs.
    /// </summary>
    static TMyLoaderUtils()
    {
      RuntimeHelpers.RunClassConstructor(typeof (JallaRel.MyDac.Units.MyLoader).TypeHandle);
    }
  }
}

namespace JallaRel.MyDac
{
  [TUnitName("JallaRel.MyDac.MyDump")]
  public class TMyDumpOptions : TDADumpOptions
  {
    /// <summary>
    /// These fields back the published properties. FDisableKeys and FHexBlob are not set in the
    /// constructor, so they start as false.
    /// </summary>
    internal bool FAddLock;

    internal bool FCompleteInsert;

    internal bool FDisableKeys;

    internal bool FHexBlob;

    internal bool FUseExtSyntax;

    internal bool FUseDelayedIns;

    /// <summary>
    /// The base options are copied first. The six switches below are copied only when Dest is a
    /// TMyDumpOptions; any other target gets the base copy alone.
    /// </summary>
    protected override void AssignTo(MarshalByRefObject Dest)
    {
      base.AssignTo(Dest);
      if ((Dest is TMyDumpOptions) != false)
      {
        (Dest as TMyDumpOptions).AddLock = this.AddLock;
        (Dest as TMyDumpOptions).CompleteInsert = this.CompleteInsert;
        (Dest as TMyDumpOptions).DisableKeys
 = this.DisableKeys;
        (Dest as TMyDumpOptions).UseExtSyntax
 = this.UseExtSyntax;
        (Dest as TMyDumpOptions).UseDelayedIns
 = this.UseDelayedIns;
        (Dest as TMyDumpOptions).HexBlob = this.HexBlob;
      }
    }

    /// <summary>
    /// This gives AddLock and UseExtSyntax the value true, leaves CompleteInsert and UseDelayedIns
    /// false, and turns on the inherited FGenerateHeader.
    /// </summary>
    public TMyDumpOptions(TDADump Owner) : base (Owner)
    {
      FAddLock = true;
      FCompleteInsert = false;
      FUseExtSyntax = true;
      FUseDelayedIns = false;
      FGenerateHeader = true;
    }

    /// <summary>
    /// The -1 marker here and on UseExtSyntax goes with the two switches the constructor sets to
    /// true. The 0 markers go with the switches that start false, so keep the markers in step with
    /// the constructor.
    /// </summary>
    [DefaultValue((Int16) (-1))]
    [Browsable(true)]
    public bool AddLock
    {
      get
      {
        return FAddLock;
      }
      set
      {
        FAddLock = value;
      }
    }

    [Browsable(true)]
    [DefaultValue((Int16) 0)]
    public bool CompleteInsert
    {
      get
      {
        return FCompleteInsert;
      }
      set
      {
        FCompleteInsert = value;
      }
    }

    [Browsable(true)]
    [DefaultValue((Int16) 0)]
    public bool DisableKeys
    {
      get
      {
        return FDisableKeys;
      }
      set
      {
        FDisableKeys = value;
      }
    }

    [DefaultValue((Int16) 0)]
    [Browsable(true)]
    public bool HexBlob
    {
      get
      {
        return FHexBlob;
      }
      set
      {
        FHexBlob = value;
      }
    }

    [Browsable(true)]
    [DefaultValue((Int16) (-1))]
    public bool UseExtSyntax
    {
      get
      {
        return FUseExtSyntax;
      }
      set
      {
        FUseExtSyntax = value;
      }
    }

    [Browsable(true)]
    [DefaultValue((Int16) 0)]
    public bool UseDelayedIns
    {
      get
      {
        return FUseDelayedIns;
      }
      set
      {
        FUseDelayedIns = value;
      }
    }
    
    /// <summary>
    /// This runs the MyDump unit's class constructor before the options class is first used.
    /// </summary>
    static TMyDumpOptions()
    {
      RuntimeHelpers.RunClassConstructor(typeof (JallaRel.MyDac.Units.MyDump).TypeHandle);
    }
  }
}
