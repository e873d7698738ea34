/*
 * Exposes static helpers that set or read internal state on SSH connection info, SSH channel info,
 * storage and certificate objects, plus class-level reflection helpers for each of those four
 * helper classes. Each Set/Get helper takes the target object as Obj and either assigns one of its
 * fields directly or forwards to an instance method on it; the leading Self class-reference
 * argument does not take part in those operations. The class-level queries cast Self to
 * ClassReference and hand it to TObjectHelper, while the instance-level ones pass this. Each
 * class's static constructor forces the ScBridge unit's type initializer to run first, so
 * unit-level state exists before any helper here executes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Vcl;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using JallaRel.SecureBridge;
using System.Net;
using System.Net.Sockets;

using HWND = System.IntPtr;
using HDC = System.IntPtr;
using HRGN = System.IntPtr;
using HMENU = System.IntPtr;
using HICON = System.IntPtr;
using HFONT = System.IntPtr;
using HANDLE = System.IntPtr;
using HMODULE = System.IntPtr;
using HINST = System.IntPtr;
using HGLOBAL = System.IntPtr;
using HLOCAL = System.IntPtr;
using FARPROC = System.IntPtr;
using ATOM = System.UInt16;
using UINT = System.UInt32;
using WPARAM = System.UInt32;
using LPARAM = System.UInt32;
using LPVOID = System.IntPtr;
using BOOL = System.Boolean;

namespace JallaRel.SecureBridge
{
  [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
  public partial class TScSSHConnectionInfoUtils
  {
    /// <summary>
    /// Assigns Obj.FVersion directly rather than through a method on TScSSHConnectionInfo, so the
    /// value, including null, is stored exactly as given.
    /// </summary>
    public static void SetVersion(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, [In] string Version)
    {
      Obj.FVersion = Version;
      return;
    }
    public static void SetUser(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, [In] string User)
    {
      Obj.FUser = User;
      return;
    }
    /// <summary>
    /// IPEndPoint is a reference type, so the same instance is stored rather than a copy, and later
    /// changes made through the caller's reference are visible through Obj.FSockAddr.
    /// </summary>
    public static void SetSockAddr(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, [In] IPEndPoint SockAddr)
    {
      Obj.FSockAddr = SockAddr;
      return;
    }
    public static void SetHostKeyAlgorithm(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, [In] TScAsymmetricAlgorithm HostKeyAlgorithm)
    {
      Obj.FHostKeyAlgorithm = HostKeyAlgorithm;
      return;
    }
    /// <summary>
    /// Unlike the single-algorithm setters around it, which write fields directly, the cipher lists
    /// go through Obj.SetCiphersClient, so any processing that method performs on the list applies
    /// here.
    /// </summary>
    public static void SetCiphersClient(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, TScSSHCiphers CiphersClient)
    {
      Obj.SetCiphersClient(CiphersClient);
      return;
    }
    public static void SetCiphersServer(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, TScSSHCiphers CiphersServer)
    {
      Obj.SetCiphersServer(CiphersServer);
      return;
    }
    /// <summary>
    /// Client and server ciphers live in separate fields, so setting one direction leaves the other
    /// untouched.
    /// </summary>
    public static void SetCipherClient(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, [In] TScSymmetricAlgorithm CipherClient)
    {
      Obj.FCipherClient = CipherClient;
      return;
    }
    public static void SetCipherServer(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, [In] TScSymmetricAlgorithm CipherServer)
    {
      Obj.FCipherServer = CipherServer;
      return;
    }
    /// <summary>
    /// As with the ciphers, the MAC algorithm for each direction is its own field; SetMACClient
    /// never changes FMACServer and SetMACServer never changes FMACClient.
    /// </summary>
    public static void SetMACClient(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, [In] TScHashAlgorithm MACClient)
    {
      Obj.FMACClient = MACClient;
      return;
    }
    public static void SetMACServer(ConnectionInfoRef Self, TScSSHConnectionInfo Obj, [In] TScHashAlgorithm MACServer)
    {
      Obj.FMACServer = MACServer;
      return;
    }
    /// <summary>
    /// Hands this instance to TObjectHelper.Free, so any cleanup that happens here is whatever that
    /// helper performs.
    /// </summary>
    public void Free()
    {
      TObjectHelper.Free(this);
      return;
    }
    public ClassReference ClassType()
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassType(this);
      return Result;

    }
    /// <summary>
    /// Self is cast to ClassReference before the lookup, so the name returned is that of the class
    /// Self refers to, not of any instance.
    /// </summary>
    public static string ClassName(ConnectionInfoRef Self)
    {
      string Result = default(string);
      
      Result = TObjectHelper.ClassName((ClassReference)Self);
      return Result;

    }
    /// <summary>
    /// The comparison itself is done by TObjectHelper.ClassNameIs, so its rules for case and null
    /// names are that helper's.
    /// </summary>
    public static bool ClassNameIs(ConnectionInfoRef Self, [In] string Name)
    {
      bool Result = default(bool);
      
      Result = TObjectHelper.ClassNameIs((ClassReference)Self, Name);
      return Result;

    }
    public static ClassReference ClassParent(ConnectionInfoRef Self)
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassParent((ClassReference)Self);
      return Result;

    }
    public static Type ClassInfo(ConnectionInfoRef Self)
    {
      Type Result = default(Type);
      
      Result = TObjectHelper.ClassInfo((ClassReference)Self);
      return Result;

    }
    /// <summary>
    /// Reports whether the class referenced by Self descends from AClass, as judged by
    /// TObjectHelper.
    /// </summary>
    public static bool InheritsFrom(ConnectionInfoRef Self, ClassReference AClass)
    {
      bool Result = default(bool);
      Result = TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
      return Result;

    }
    /// <summary>
    /// The name lookup yields a reflection MemberInfo rather than a code pointer; MethodName
    /// performs the reverse mapping, from such a MemberInfo back to a name.
    /// </summary>
    public static MemberInfo MethodAddress(ConnectionInfoRef Self, [In] string AName)
    {
      MemberInfo Result = default(MemberInfo);
      Result = TObjectHelper.MethodAddress((ClassReference)Self, AName);
      return Result;

    }
    public static string MethodName(ConnectionInfoRef Self, MemberInfo ACode)
    {
      string Result = default(string);
      
      Result = TObjectHelper.MethodName((ClassReference)Self, ACode);
      return Result;

    }
    /// <summary>
    /// Instance-level counterpart of the class queries: it passes this rather than a class
    /// reference and returns the located field as a plain object.
    /// </summary>
    public object FieldAddress([In] string AName)
    {
      object Result = default(object);
      
      Result = TObjectHelper.FieldAddress(this, AName);
      return Result;

    }
    /// <summary>
    /// Message is passed by reference, so a handler reached through TObjectHelper.Dispatch can
    /// replace it and the caller sees the new value.
    /// </summary>
    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }
    public TScSSHConnectionInfoUtils()
    {
    }
    /// <summary>
    /// RunClassConstructor runs the ScBridge unit's type initializer only if it has not already
    /// run, so whichever helper class is touched first triggers the unit setup, and it happens
    /// once.
    /// </summary>
    static TScSSHConnectionInfoUtils()
    {
      RuntimeHelpers.RunClassConstructor(typeof (JallaRel.SecureBridge.Units.ScBridge).TypeHandle);
    }
  }
  [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
  public partial class TScSSHChannelInfoUtils
  {
    /// <summary>
    /// The channel flags are plain boolean field writes on Obj; SetDirect, SetRemote and SetSession
    /// each change only their own field.
    /// </summary>
    public static void SetDirect(ChannelInfoRef Self, TScSSHChannelInfo Obj, [In] bool Direct)
    {
      Obj.FDirect = Direct;
      return;
    }
    public static void SetRemote(ChannelInfoRef Self, TScSSHChannelInfo Obj, [In] bool Remote)
    {
      Obj.FRemote = Remote;
      return;
    }
    /// <summary>
    /// The stream is typed as object, so any value, including null, is accepted, and GetStream
    /// returns exactly the reference stored here.
    /// </summary>
    public static void SetStream(ChannelInfoRef Self, TScSSHChannelInfo Obj, [In] object Stream)
    {
      Obj.FStream = Stream;
      return;
    }
    public static object GetStream(ChannelInfoRef Self, TScSSHChannelInfo Obj)
    {
      object Result = default(object);
      Result = Obj.FStream;
      return Result;
    }
    public static void SetSession(ChannelInfoRef Self, TScSSHChannelInfo Obj, [In] bool Session)
    {
      Obj.FSession = Session;
      return;
    }
    /// <summary>
    /// Reads FSession directly, the same field SetSession writes.
    /// </summary>
    public static bool GetSession(ChannelInfoRef Self, TScSSHChannelInfo Obj)
    {
      bool Result = default(bool);
      Result = Obj.FSession;
      return Result;
    }
    public void Free()
    {
      TObjectHelper.Free(this);
      return;
    }
    public ClassReference ClassType()
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassType(this);
      return Result;

    }
    public static string ClassName(ChannelInfoRef Self)
    {
      string Result = default(string);
      
      Result = TObjectHelper.ClassName((ClassReference)Self);
      return Result;

    }
    public static bool ClassNameIs(ChannelInfoRef Self, [In] string Name)
    {
      bool Result = default(bool);
      
      Result = TObjectHelper.ClassNameIs((ClassReference)Self, Name);
      return Result;

    }
    public static ClassReference ClassParent(ChannelInfoRef Self)
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassParent((ClassReference)Self);
      return Result;

    }
    public static Type ClassInfo(ChannelInfoRef Self)
    {
      Type Result = default(Type);
      
      Result = TObjectHelper.ClassInfo((ClassReference)Self);
      return Result;

    }
    public static bool InheritsFrom(ChannelInfoRef Self, ClassReference AClass)
    {
      bool Result = default(bool);
      Result = TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
      return Result;

    }
    public static MemberInfo MethodAddress(ChannelInfoRef Self, [In] string AName)
    {
      MemberInfo Result = default(MemberInfo);
      Result = TObjectHelper.MethodAddress((ClassReference)Self, AName);
      return Result;

    }
    public static string MethodName(ChannelInfoRef Self, MemberInfo ACode)
    {
      string Result = default(string);
      
      Result = TObjectHelper.MethodName((ClassReference)Self, ACode);
      return Result;

    }
    public object FieldAddress([In] string AName)
    {
      object Result = default(object);
      
      Result = TObjectHelper.FieldAddress(this, AName);
      return Result;

    }
    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }
    public TScSSHChannelInfoUtils()
    {
    }
    static TScSSHChannelInfoUtils()
    {
      RuntimeHelpers.RunClassConstructor(typeof (JallaRel.SecureBridge.Units.ScBridge).TypeHandle);
    }
  }
  [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
  public partial class TScStorageUtils
  {
    /// <summary>
    /// The verdict travels back through Accept, which is passed by reference: the caller's value
    /// goes in and Obj.CheckUserPass may overwrite it, and this helper returns nothing else.
    /// </summary>
    public static void CheckUserPass(StorageRef Self, TScStorage Obj, TScSSHClientInfo ClientInfo, [In] string Password, ref bool Accept)
    {
      Obj.CheckUserPass(ClientInfo, Password, ref Accept);
      return;
    }
    /// <summary>
    /// Same by-reference Accept contract as CheckUserPass, with a TScKey in place of a password.
    /// </summary>
    public static void CheckUserKey(StorageRef Self, TScStorage Obj, TScSSHClientInfo ClientInfo, TScKey Key, ref bool Accept)
    {
      Obj.CheckUserKey(ClientInfo, Key, ref Accept);
      return;
    }
    public static void Invalidate(StorageRef Self, TScStorage Obj)
    {
      Obj.Invalidate();
      return;
    }
    public void Free()
    {
      TObjectHelper.Free(this);
      return;
    }
    public ClassReference ClassType()
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassType(this);
      return Result;

    }
    public static string ClassName(StorageRef Self)
    {
      string Result = default(string);
      
      Result = TObjectHelper.ClassName((ClassReference)Self);
      return Result;

    }
    public static bool ClassNameIs(StorageRef Self, [In] string Name)
    {
      bool Result = default(bool);
      
      Result = TObjectHelper.ClassNameIs((ClassReference)Self, Name);
      return Result;

    }
    public static ClassReference ClassParent(StorageRef Self)
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassParent((ClassReference)Self);
      return Result;

    }
    public static Type ClassInfo(StorageRef Self)
    {
      Type Result = default(Type);
      
      Result = TObjectHelper.ClassInfo((ClassReference)Self);
      return Result;

    }
    public static bool InheritsFrom(StorageRef Self, ClassReference AClass)
    {
      bool Result = default(bool);
      Result = TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
      return Result;

    }
    public static MemberInfo MethodAddress(StorageRef Self, [In] string AName)
    {
      MemberInfo Result = default(MemberInfo);
      Result = TObjectHelper.MethodAddress((ClassReference)Self, AName);
      return Result;

    }
    public static string MethodName(StorageRef Self, MemberInfo ACode)
    {
      string Result = default(string);
      
      Result = TObjectHelper.MethodName((ClassReference)Self, ACode);
      return Result;

    }
    public object FieldAddress([In] string AName)
    {
      object Result = default(object);
      
      Result = TObjectHelper.FieldAddress(this, AName);
      return Result;

    }
    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }
    public TScStorageUtils()
    {
    }
    static TScStorageUtils()
    {
      RuntimeHelpers.RunClassConstructor(typeof (JallaRel.SecureBridge.Units.ScBridge).TypeHandle);
    }
  }
  [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
  public partial class TScCertificateUtils
  {
    /// <summary>
    /// PCertContext is a raw handle (HANDLE is an alias for IntPtr) and is passed through
    /// unchanged; GetCertContext returns whatever Obj reports for it.
    /// </summary>
    public static void SetCertContext(CertificateRef Self, TScCertificate Obj, HANDLE PCertContext)
    {
      Obj.SetCertContext(PCertContext);
      return;
    }
    public static HANDLE GetCertContext(CertificateRef Self, TScCertificate Obj)
    {
      HANDLE Result = default(HANDLE);
      Result = Obj.GetCertContext();
      return Result;
    }
    /// <summary>
    /// Data, Offset and Count are forwarded unchanged with no range check in this helper, so any
    /// bounds handling rests with Obj.LoadFromBytes.
    /// </summary>
    public static void LoadFromBytes(CertificateRef Self, TScCertificate Obj, [In] byte[] Data, int Offset, int Count)
    {
      Obj.LoadFromBytes(Data, Offset, Count);
      return;
    }
    public static byte[] GetRawCertData(CertificateRef Self, TScCertificate Obj)
    {
      byte[] Result = default(byte[]);
      Result = Obj.GetRawCertData();
      return Result;
    }
    /// <summary>
    /// Always queries TScCertificate.CertificateClass.CertificateClassRef, so the result is the
    /// same whatever class Self refers to; being static with a parameter, it overloads rather than
    /// hides object.GetType().
    /// </summary>
    public static string GetType(CertificateRef Self)
    {
      string Result = default(string);
      Result = TScCertificate.GetType(TScCertificate.CertificateClass.CertificateClassRef);
      return Result;
    }
    public void Free()
    {
      TObjectHelper.Free(this);
      return;
    }
    public ClassReference ClassType()
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassType(this);
      return Result;

    }
    public static string ClassName(CertificateRef Self)
    {
      string Result = default(string);
      
      Result = TObjectHelper.ClassName((ClassReference)Self);
      return Result;

    }
    public static bool ClassNameIs(CertificateRef Self, [In] string Name)
    {
      bool Result = default(bool);
      
      Result = TObjectHelper.ClassNameIs((ClassReference)Self, Name);
      return Result;

    }
    public static ClassReference ClassParent(CertificateRef Self)
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassParent((ClassReference)Self);
      return Result;

    }
    public static Type ClassInfo(CertificateRef Self)
    {
      Type Result = default(Type);
      
      Result = TObjectHelper.ClassInfo((ClassReference)Self);
      return Result;

    }
    public static bool InheritsFrom(CertificateRef Self, ClassReference AClass)
    {
      bool Result = default(bool);
      Result = TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
      return Result;

    }
    public static MemberInfo MethodAddress(CertificateRef Self, [In] string AName)
    {
      MemberInfo Result = default(MemberInfo);
      Result = TObjectHelper.MethodAddress((ClassReference)Self, AName);
      return Result;

    }
    public static string MethodName(CertificateRef Self, MemberInfo ACode)
    {
      string Result = default(string);
      
      Result = TObjectHelper.MethodName((ClassReference)Self, ACode);
      return Result;

    }
    public object FieldAddress([In] string AName)
    {
      object Result = default(object);
      
      Result = TObjectHelper.FieldAddress(this, AName);
      return Result;

    }
    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }
    public TScCertificateUtils()
    {
    }
    /// <summary>
    /// Same unit initialization as the other helper classes in this unit; the type initializer runs
    /// once, however many of them are touched.
    /// </summary>
    static TScCertificateUtils()
    {
      RuntimeHelpers.RunClassConstructor(typeof (JallaRel.SecureBridge.Units.ScBridge).TypeHandle);
    }
  }
}
