/*
 * Routes a MySQL connection's socket traffic through a pluggable TMyIOHandler and describes
 * parameter bind slots for prepared statements. TMySqlVioHandler stores the host, port and SSL
 * settings, then asks the handler for an opaque FHandle in Connect. Its timeout, security, read
 * and write calls act on that handle while it is non-null. Close gives the handle back to the
 * handler and clears it. TMyIOHandlerUtils forwards client registration to a handler, and
 * TMySqlBinds creates and frees an array of TMySqlBind records.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.MyDac
{
  public class TMySqlVioHandler: TMySqlVio
  {
    /// <summary>
    /// Opaque connection token from FIOHandler.Connect; null before Connect and after Close, and
    /// every member below branches on it.
    /// </summary>
    protected internal Object FHandle;
    protected internal TMyIOHandler FIOHandler;
    protected internal string Fhostname;
    protected internal int Fport;
    /// <summary>
    /// Timeout kept while there is no handle; Connect pushes it to the handler only when it is
    /// above zero.
    /// </summary>
    protected internal int FTimeout;
    protected internal string FSSL_key;
    protected internal string FSSL_cert;
    protected internal string FSSL_ca;
    /// <summary>
    /// Returns the cached FTimeout when disconnected, otherwise the live value from the handler. A
    /// value set while connected is not written to FTimeout, so after Close this returns the
    /// earlier cached value again.
    /// </summary>
    protected internal override int GetTimeout()
    {
      int Result;
      if ((FHandle == null))
      {
        Result = FTimeout;
      }
      else
      {
        Result = FIOHandler.GetTimeout(FHandle);
      }
      return Result;
    }

    /// <summary>
    /// Before Connect this only caches the value, for example 30 is kept and applied when the
    /// handle is created; once connected it goes straight to the handler.
    /// </summary>
    protected internal override void SetTimeout(int Value)
    {
      if ((FHandle == null))
      {
        FTimeout = Value;
      }
      else
      {
        FIOHandler.SetTimeout(FHandle, Value);
      }
    }

    protected internal override int ReadNoWait(ref byte[] buffer, int offset, int
      count)
    {
      int Result = 0;
      Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Not implemented", "D:\\Projects\\Delphi\\Mydac\\Source\\MySqlVio.pas", 397);
      return Result;
    }

    protected internal override int WriteNoWait([In] byte[] buffer, int offset, int
      count)
    {
      int Result = 0;
      Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Not implemented", "D:\\Projects\\Delphi\\Mydac\\Source\\MySqlVio.pas", 403);
      return Result;
    }

    /// <summary>
    /// With no handle the value is dropped rather than cached, so setting it before Connect has no
    /// effect.
    /// </summary>
    protected internal void SetIsSecure([In] bool Value)
    {
      if ((FHandle != null))
        FIOHandler.SetIsSecure(FHandle, Value);
    }

    /// <summary>
    /// Reports false whenever there is no handle, regardless of earlier sets.
    /// </summary>
    protected internal bool GetIsSecure()
    {
      bool Result;
      if ((FHandle == null))
      {
        Result = false;
      }
      else
      {
        Result = FIOHandler.GetIsSecure(FHandle);
      }
      return Result;
    }

    /// <summary>
    /// Passes an assertion-failure message to __na9e2653a6652c9751c5e0669 when IOHandler is null,
    /// both before and after storing it. Nothing is opened here; Connect must be called next.
    /// </summary>
    public TMySqlVioHandler([In] string hostname, [In] int port, TMyIOHandler IOHandler, [In] string SSL_key, [In] string SSL_cert, [In] string SSL_ca)
    {
      if ((IOHandler == null))
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MySqlVio.pas", 369);
      Fhostname = hostname;
      Fport = port;
      FSSL_key = SSL_key;
      FSSL_cert = SSL_cert;
      FSSL_ca = SSL_ca;
      FIOHandler = IOHandler;
      if ((FIOHandler == null))
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MySqlVio.pas", 376);
    }

    /// <summary>
    /// Runs the base Connect first, then checks that no handle is already held, so calling Connect
    /// twice without Close reaches the assertion call.
    /// </summary>
    public override void Connect()
    {
      base.Connect();
      if ((FHandle != null))
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MySqlVio.pas", 410);
      FHandle = FIOHandler.Connect(Fhostname, Fport, FSSL_key, FSSL_cert, FSSL_ca);
      if ((FTimeout > 0))
        FIOHandler.SetTimeout(FHandle, FTimeout);
    }

    /// <summary>
    /// Can be called repeatedly; after the first call the handle is null and the handler is not
    /// asked again.
    /// </summary>
    public override void Close()
    {
      if ((FHandle != null))
      {
        FIOHandler.Disconnect(FHandle);
        FHandle = null;
      }
    }

    /// <summary>
    /// Returns 0 without touching the buffer when not connected, otherwise whatever count the
    /// handler reports.
    /// </summary>
    public override int Read(ref byte[] buffer, int offset, int count)
    {
      int Result;
      if ((FHandle == null))
      {
        Result = 0;
      }
      else
      {
        Result = FIOHandler.Read(FHandle, ref buffer, offset, count);
      }
      return Result;
    }

    /// <summary>
    /// Like Read, a disconnected vio reports 0 bytes written instead of failing.
    /// </summary>
    public override int Write([In] byte[] buffer, int offset, int count)
    {
      int Result;
      if ((FHandle == null))
      {
        Result = 0;
      }
      else
      {
        Result = FIOHandler.Write(FHandle, buffer, offset, count);
      }
      return Result;
    }

    /// <summary>
    /// Browsable(false) hides the property from design-time property grids; it only wraps
    /// GetIsSecure and SetIsSecure.
    /// </summary>
    [Browsable(false)]
    public bool IsSecure
    {
      get
      {
        return GetIsSecure();
      }

      [param: In]
      set
      {
        SetIsSecure(value);
      }
    }
  }

  public class TMyIOHandlerUtils
  {
    /// <summary>The class reference the components pass as the first argument (Self) of the calls below.</summary>
    public class az { public static az kf = new az(); }
    /// <summary>
    /// These overloads ignore Self and call the two-argument forms below.
    /// </summary>
    public static void RegisterClient(az Self, TMyIOHandler Obj, object Client) => RegisterClient(Obj, Client);
    public static void UnRegisterClient(az Self, TMyIOHandler Obj, object Client) => UnRegisterClient(Obj, Client);

    /// <summary>
    /// Forwards to the handler's own RegisterClient with no other bookkeeping.
    /// </summary>
    public static void RegisterClient(TMyIOHandler Obj, object Client)
    {
      Obj.RegisterClient(Client);
    }

    public static void UnRegisterClient(TMyIOHandler Obj, object Client)
    {
      Obj.UnRegisterClient(Client);
    }

    public void Free()
    {
      Borland.Delphi.TObjectHelper.Free(this);
    }

    public object FieldAddress([In] string AName)
    {
      return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
      Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
    }
  }

  public class TMySqlBind
  {
    public bool IsNull;
    public int Offset;
    public int Length;
    public TMySqlFieldType _Type;
    public TMySqlType DbType;
    public bool Unicode;
    public void Free()
    {
      Borland.Delphi.TObjectHelper.Free(this);
    }

    public object FieldAddress([In] string AName)
    {
      return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
      Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
    }
  }

  /// <summary>
  /// Owns an array of TMySqlBind objects plus a shared byte Buffer; Dispose frees the binds.
  /// </summary>
  public class TMySqlBinds: IDisposable
  {
    public TMySqlBind[] Binds;
    public byte[] Buffer;
    protected internal bool Disposed_;
    /// <summary>
    /// A negative Len is clamped to 0, giving an empty array and skipping the fill loop. For Len =
    /// 3, this_Last_ starts at 2 and becomes 3, so slots 0, 1 and 2 each get a new TMySqlBind.
    /// </summary>
    public TMySqlBinds(int Len)
    {
      TMySqlBind[] oldBinds = Binds;
      int n = Len;
      if ((Len < 0))
        n = 0;
      TMySqlBind[] NewBinds = new TMySqlBind[n];
      if (((Len > 0) & (oldBinds != null)))
      {
        int Count = oldBinds.Length;
        if (Count > Len)
          Count = Len;
        if (Count > 0)
          Array.Copy(oldBinds, NewBinds, Count);
      }
      Binds = NewBinds;
      {
        int this_Last_ = (Binds != null ? Binds.Length : 0) - 1;
        int ia = 0;
        if (ia <= this_Last_)
        {
          this_Last_++;
          do
          {
            Binds[ia] = new TMySqlBind();
            ia++;
          }
          while (ia != this_Last_);
        }
      }
    }

    /// <summary>
    /// Disposed_ makes a second call a no-op, so each bind is freed once; Buffer is left untouched.
    /// </summary>
    public virtual void Dispose()
    {
      if (!(Disposed_))
      {
        int this_Last_ = (Binds != null ? Binds.Length : 0) - 1;
        int ia = 0;
        if (ia <= this_Last_)
        {
          this_Last_++;
          do
          {
            Binds[ia].Free();
            ia++;
          }
          while (ia != this_Last_);
        }
        Disposed_ = true;
      }
    }

    public void Free()
    {
      Borland.Delphi.TObjectHelper.Free(this);
    }

    public object FieldAddress([In] string AName)
    {
      return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
      Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
    }
  }
}
