/*
 * Gives the statement type a class-reference object with no parent link. Its only factory builds a
 * statement for a given session. The singleton is stored before the outer static constructor is
 * forced.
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
  [TUnitName("JallaRel.MyDac.MySqlStmt")]
  public partial class TMySqlStmt : System.IDisposable // Unit JallaRel.MyDac.MySqlStmt class TMySqlStmt
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bp : Borland.Delphi.__na21253d601aa31a4612b438b {static bp()
      {
        kv = new bp();
        RuntimeHelpers.RunClassConstructor(typeof(TMySqlStmt).TypeHandle);
      }
      public bp()
      {

        FInstanceTypeHandle = typeof(TMySqlStmt).TypeHandle;
      } // constructor
      public virtual object __n44d8890f883820620ec58307(TMySqlSession session)
      {
        object result;
        // The session is passed unchanged; this method checks neither that it is non-null nor that
        // it is open.
        result = new TMySqlStmt(session);
        return result;
      }
    } // class TMySqlStmt.bp
  } // class TMySqlStmt
  
} // namespace JallaRel.MyDac
