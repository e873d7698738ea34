/*
 * Defines the abstract base for an SSH socket wrapper: subclasses supply writing, flushing,
 * closing and the data-available check, while the base holds the byte-array handler, the closed
 * flag and the closed and error callbacks. The handler is given at construction, can be swapped
 * with SetHandler and is cleared by Dispose. Closed and DataAvailable are read-only properties
 * routed through the virtual GetClosed and the abstract GetDataAvailable, so subclasses decide
 * their values. The static constructor makes the ScSSHSocket unit initialize before this type is
 * used.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Vcl;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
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
  [TUnitNameAttribute("JallaRel.SecureBridge.ScSSHSocket")]
  public abstract partial class TAbstractSSHSocket : object, IDisposable
  {
    /// <summary>
    /// These class-level queries take the factory reference Self, cast it to ClassReference and
    /// delegate to TObjectHelper, the same pattern the ScBridge helper classes use.
    /// </summary>
    public static string ClassName(AbstractSocketFactory Self)
    {
      string Result = default(string);
      
      Result = TObjectHelper.ClassName((ClassReference)Self);
      return Result;

    }
    public static bool ClassNameIs(AbstractSocketFactory Self, [In] string Name)
    {
      bool Result = default(bool);
      
      Result = TObjectHelper.ClassNameIs((ClassReference)Self, Name);
      return Result;

    }
    public static ClassReference ClassParent(AbstractSocketFactory Self)
    {
      ClassReference Result = default(ClassReference);
      
      Result = TObjectHelper.ClassParent((ClassReference)Self);
      return Result;

    }
    public static Type ClassInfo(AbstractSocketFactory Self)
    {
      Type Result = default(Type);
      
      Result = TObjectHelper.ClassInfo((ClassReference)Self);
      return Result;

    }
    public static bool InheritsFrom(AbstractSocketFactory Self, ClassReference AClass)
    {
      bool Result = default(bool);
      Result = TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
      return Result;

    }
    public static MemberInfo MethodAddress(AbstractSocketFactory Self, [In] string AName)
    {
      MemberInfo Result = default(MemberInfo);
      Result = TObjectHelper.MethodAddress((ClassReference)Self, AName);
      return Result;

    }
    public static string MethodName(AbstractSocketFactory Self, MemberInfo ACode)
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
    protected internal IByteArrayHandler FHandler;
    protected internal TNotifyEvent FOnClosed;
    protected internal TScError FOnError;
    /// <summary>
    /// Read by the default GetClosed; a subclass that overrides GetClosed can report its closed
    /// state without this field.
    /// </summary>
    protected internal bool FClosed;
    /// <summary>
    /// Guards Dispose, so a second call finds it set and does nothing.
    /// </summary>
    protected internal bool Disposed_;
    protected internal abstract bool GetDataAvailable();
    public abstract void Write([In] byte[] data, int offset, int length);
    public abstract void WriteByte(byte Data);
    public abstract void Flush();
    public abstract void Close();
    protected internal virtual bool GetClosed()
    {
      bool Result = default(bool);
      Result = FClosed;
      return Result;
    }
    public TAbstractSSHSocket(IByteArrayHandler h)
    {
      FHandler = h;
      return;
    }
    /// <summary>
    /// Only drops the handler reference and marks the object disposed; it does not call Close, so
    /// closing the socket is a separate step.
    /// </summary>
    public virtual void Dispose()
    {
      if (! Disposed_)
      {
        FHandler = null;
        Disposed_ = true;
      }
      return;
    }
    public void SetHandler(IByteArrayHandler h)
    {
      FHandler = h;
      return;
    }
    [Browsable(false)]
    public bool DataAvailable
    {
      get
      {
        bool Result = default(bool);
        Result = GetDataAvailable();
        return Result;
      }
    }
    [Browsable(false)]
    public bool Closed
    {
      get
      {
        bool Result = default(bool);
        Result = GetClosed();
        return Result;
      }
    }
    /// <summary>
    /// Synchronized locks on this instance, so reads and writes of FOnClosed through these
    /// accessors cannot interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Borland.Vcl.TNotifyEvent get_OnClosed()
    {
      Borland.Vcl.TNotifyEvent Result = default(Borland.Vcl.TNotifyEvent);
      Result = FOnClosed;
      return Result;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnClosed(Borland.Vcl.TNotifyEvent Value)
    {
      FOnClosed = Value;
      return;
    }
    [Browsable(false)]
    public event Borland.Vcl.TNotifyEvent OnClosed
    {
      // Subscribing replaces rather than combines: FOnClosed always holds the last handler added,
      // and earlier ones are no longer called.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        this.set_OnClosed(value);
      }
      remove
      {
      }
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TScError get_OnError()
    {
      TScError Result = default(TScError);
      Result = FOnError;
      return Result;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnError(TScError Value)
    {
      FOnError = Value;
      return;
    }
    [Browsable(false)]
    public event TScError OnError
    {
      // Same replace-on-add behavior as OnClosed, storing the handler in FOnError under the same
      // instance lock.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        this.set_OnError(value);
      }
      remove
      {
      }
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
    /// <summary>
    /// Runs the ScSSHSocket unit's type initializer before this type's members are used, and only
    /// once.
    /// </summary>
    static TAbstractSSHSocket()
    {
      RuntimeHelpers.RunClassConstructor(typeof (JallaRel.SecureBridge.Units.ScSSHSocket).TypeHandle);
    }
  }
}
