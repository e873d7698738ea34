/*
 * Static helpers reach into SSH channel objects from outside. They write the stream and
 * channel-error handler fields directly and forward a readability check to the channel's own
 * Readable method. The remaining members pass either this instance or the supplied factory to
 * TObjectHelper for class-name, ancestry and method lookups. The static constructor makes sure the
 * Units.ScSSHChannel type is initialized before any of these helpers run.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
  #region Utils
  [TUnitName("JallaRel.SecureBridge.ScSSHChannel")]
  public partial class TScSSHChannelUtils
  {
    /// <summary>
    /// Stores SshStream straight into the channel's FStream field without any check, so a null
    /// stream is kept as given; Self is not used.
    /// </summary>
    [TMethod(4U)]
    public static void SetSshStream(SshChannelUtilsFactory Self, TScSSHCustomChannel Obj, TSshChannel SshStream)
    {
      Obj.FStream = SshStream;
    }

    /// <summary>
    /// Replaces the channel's error handler outright, so any handler set earlier is dropped.
    /// </summary>
    [TMethod(4U)]
    public static void SetOnChannelError(SshChannelUtilsFactory Self, TScSSHChannel Obj, TScChannelError OnChannelError)
    {
      Obj.FOnChannelError = OnChannelError;
    }

    /// <summary>
    /// Passes DataLen and MillisecondsTimeout unchanged to the channel's own Readable, so the
    /// waiting and timeout behaviour are entirely the channel's.
    /// </summary>
    [TMethod(4U)]
    public static bool Readable(SshChannelUtilsFactory Self, TScSSHChannel Obj, [In] int DataLen, int MillisecondsTimeout)
    {
      return Obj.Readable(DataLen, MillisecondsTimeout);
    }

    public void Free()
    {
      TObjectHelper.Free(this);
    }

    [return: TAliasType(typeof(ClassReference))]
    public ClassReference ClassType()
    {
      return TObjectHelper.ClassType(this);
    }

    /// <summary>
    /// Class-level helpers pass the factory object as Self to TObjectHelper, not an instance of
    /// this class.
    /// </summary>
    [TMethod(4U)]
    public static string ClassName(SshChannelUtilsFactory Self)
    {
      return TObjectHelper.ClassName(Self);
    }

    [TMethod(4U)]
    public static bool ClassNameIs(SshChannelUtilsFactory Self, [In] string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethod(4U)]
    [return: TAliasType(typeof(ClassReference))]
    public static ClassReference ClassParent(SshChannelUtilsFactory Self)
    {
      return TObjectHelper.ClassParent(Self);
    }

    [TMethod(4U)]
    public static Type ClassInfo(SshChannelUtilsFactory Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }

    [TMethod(4U)]
    public static bool InheritsFrom(SshChannelUtilsFactory Self, ClassReference AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethod(4U)]
    public static System.Reflection.MemberInfo MethodAddress(SshChannelUtilsFactory Self, [In] string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethod(4U)]
    public static string MethodName(SshChannelUtilsFactory Self, System.Reflection.MemberInfo ACode)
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

    #region Class initialization
    /// <summary>
    /// Forces the Units.ScSSHChannel type initializer to run first, so its static state is ready
    /// before this class is used.
    /// </summary>
    static TScSSHChannelUtils()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScSSHChannel).TypeHandle);
    }
    #endregion
  }
  #endregion
}
