/*
 * Provides class-reference objects for the connection-pool manager, the local connection pool and
 * the connection-parameter types. Each nested class builds its singleton in its static
 * constructor, stores it, then forces the outer class's static constructor. Its instance
 * constructor records the outer type handle and links FClassParent to the object held for the base
 * type. The factory methods create outer instances: the manager and the parameters take no
 * arguments, and a local pool is built from a manager together with a parameter set.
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
  [TUnitName ("JallaRel.MyDac.MyConnectionPool")]
  public partial class TMyConnectionPoolManager : JallaRel.Dac.TCRConnectionPoolManager 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class cb : JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582 {static cb()
      {
        ld = new cb();
        // Forces TMyConnectionPoolManager's static setup once the singleton is in ld; a later call
        // does nothing.
        RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionPoolManager).TypeHandle);
      }
      public cb() {

        FInstanceTypeHandle = typeof(TMyConnectionPoolManager).TypeHandle;
        FClassParent = JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        // A new manager on each call; this method keeps no reference to it.
        result = new TMyConnectionPoolManager();
        return result;
      }
    } // class TMyConnectionPoolManager.cb
  } // class TMyConnectionPoolManager
  [TUnitName ("JallaRel.MyDac.MyConnectionPool")]
  public partial class TMyLocalConnectionPool : JallaRel.Dac.TCRLocalConnectionPool 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class cc : JallaRel.Dac.TCRLocalConnectionPool.__n964de598c86efd60596b4fe6 {static cc()
      {
        le = new cc();
        RuntimeHelpers.RunClassConstructor(typeof(TMyLocalConnectionPool).TypeHandle);
      }
      public cc() {

        FInstanceTypeHandle = typeof(TMyLocalConnectionPool).TypeHandle;
        FClassParent = JallaRel.Dac.TCRLocalConnectionPool.__n964de598c86efd60596b4fe6.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307(JallaRel.Dac.TCRConnectionPoolManager Manager, JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
      {
        object result;
        // Manager and ConnectionParameters are passed unchanged, and neither is checked for null
        // here.
        result = new TMyLocalConnectionPool(Manager, ConnectionParameters);
        return result;
      }
    } // class TMyLocalConnectionPool.cc
  } // class TMyLocalConnectionPool
  [TUnitName ("JallaRel.MyDac.MyConnectionPool")]
  public partial class TMyConnectionParameters : JallaRel.Dac.TCRConnectionParameters 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class cd : JallaRel.Dac.TCRConnectionParameters.__ne3604efe6709e875c5cba322 {static cd()
      {
        lf = new cd();
        RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionParameters).TypeHandle);
      }
      public cd() {

        FInstanceTypeHandle = typeof(TMyConnectionParameters).TypeHandle;
        FClassParent = JallaRel.Dac.TCRConnectionParameters.__ne3604efe6709e875c5cba322.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307()
      {
        object result;
        // Returns a fresh parameter object on each call; nothing is shared between calls.
        result = new TMyConnectionParameters();
        return result;
      }
    } // class TMyConnectionParameters.cd
  } // class TMyConnectionParameters
  
} // namespace JallaRel.MyDac
