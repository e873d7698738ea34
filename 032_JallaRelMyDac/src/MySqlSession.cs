/*
 * Gives the session type and TSHA1Managed each a singleton class-reference object. Each object
 * records its outer type's handle and creates outer instances with no arguments. Neither object
 * sets FClassParent. Each static constructor stores its singleton before forcing the outer class's
 * static constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using __a2f58edc52aa58eacca469e17;

namespace JallaRel.MyDac
{
  [TUnitName("JallaRel.MyDac.MySqlSession")]
  public partial class TMySqlSession : System.IDisposable // Unit JallaRel.MyDac.MySqlSession class TMySqlSession
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bj : Borland.Delphi.__na21253d601aa31a4612b438b {static bj()
      {
        // Stored before TMySqlSession's static constructor is forced on the next line.
        kp = new bj();
        RuntimeHelpers.RunClassConstructor(typeof(TMySqlSession).TypeHandle);
      }
      public bj()
      {

        FInstanceTypeHandle = typeof(TMySqlSession).TypeHandle;
      } // constructor
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        // Adds no setup beyond the parameterless constructor; a separate session results on each
        // call.
        result = new TMySqlSession();
        return result;
      }
    } // class TMySqlSession.bj
  } // class TMySqlSession
  [TUnitName("JallaRel.MyDac.MySqlSession")]
  public partial class TSHA1Managed
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bk : Borland.Delphi.__na21253d601aa31a4612b438b {static bk()
      {
        kq = new bk();
        RuntimeHelpers.RunClassConstructor(typeof(TSHA1Managed).TypeHandle);
      }
      public bk() {

        FInstanceTypeHandle = typeof(TSHA1Managed).TypeHandle;
      } // constructor
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        // A new TSHA1Managed on each call; no instance is shared between callers.
        result = new TSHA1Managed();
        return result;
      }
    } // class TSHA1Managed.bk
  } // class TSHA1Managed
  
} // namespace JallaRel.MyDac
