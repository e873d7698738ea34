/*
 * Gives the result-set type a class-reference object with three factory overloads. A result set
 * can be built from a session alone, from a session plus field descriptions, a field count and
 * result bindings, or with no arguments. The object sets no parent link.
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
  [TUnitName ("JallaRel.MyDac.MySqlResultSet")]
  public partial class TMySqlResultSet : System.IDisposable 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bi : Borland.Delphi.__na21253d601aa31a4612b438b {static bi()
      {
        ko = new bi();
        RuntimeHelpers.RunClassConstructor(typeof(TMySqlResultSet).TypeHandle);
      }
      public bi() {

        FInstanceTypeHandle = typeof(TMySqlResultSet).TypeHandle;
      } // constructor
      public virtual object __n44d8890f883820620ec58307(TMySqlSession session)
      {
        object result;
        // Only the session is supplied; fields and bindings are left to the constructor.
        result = new TMySqlResultSet(session);
        return result;
      }
      public virtual object __n44d8890f883820620ec58307(TMySqlSession session, TMySqlFieldInfo[] fields, int fieldCount, TMySqlBinds resultBind)
      {
        object result;
        // fields and fieldCount are passed separately, and nothing here checks that fieldCount
        // matches fields.Length.
        result = new TMySqlResultSet(session, fields, fieldCount, resultBind);
        return result;
      }
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        // Parameterless form, with no session attached by this method.
        result = new TMySqlResultSet();
        return result;
      }
    } // class TMySqlResultSet.bi
  } // class TMySqlResultSet
  
} // namespace JallaRel.MyDac
