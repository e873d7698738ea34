/*
 * Builds class-reference objects for a three-level API family: a base API type, a client type
 * derived from it, and an embedded type derived from the client. The objects form a parent chain:
 * the client's FClassParent points at the base singleton ks, and the embedded object's points at
 * kt. Each factory method makes an instance of its own type. GetLibraryName is virtual on the
 * client object and overridden by the embedded one, so calling it through the client object type
 * yields the file name that matches the actual object.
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
  [TUnitName("JallaRel.MyDac.MySqlApi")]
  public partial class TMySQLAPI // Unit JallaRel.MyDac.MySqlApi class TMySQLAPI
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bm : Borland.Delphi.__na21253d601aa31a4612b438b {static bm()
      {
        // Stored before TMySQLAPI's static constructor is forced, so ks is set when that
        // constructor runs.
        ks = new bm();
        RuntimeHelpers.RunClassConstructor(typeof(TMySQLAPI).TypeHandle);
      }
      public bm()
      {

        // The base object sets no FClassParent; it is the root of the chain built by the two
        // objects below.
        FInstanceTypeHandle = typeof(TMySQLAPI).TypeHandle;
      } // constructor
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        result = new TMySQLAPI();
        return result;
      }
    } // class TMySQLAPI.bm
  } // class TMySQLAPI

  [TUnitName ("JallaRel.MyDac.MySqlApi")]
  public partial class TMySQLAPIClient : TMySQLAPI, System.IDisposable 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bn : TMySQLAPI.bm {static bn()
      {
        kt = new bn();
        RuntimeHelpers.RunClassConstructor(typeof(TMySQLAPIClient).TypeHandle);
      }
      protected internal virtual 
        string GetLibraryName()
      {
        string result;
        // The client object's answer; the embedded object overrides it with a different file name.
        result = "libmysql.dll";
        return result;
      }
      public bn() {

        FInstanceTypeHandle = typeof(TMySQLAPIClient).TypeHandle;
        // Reading ks runs bm's static constructor first if it has not run, so the base singleton
        // exists before it is linked.
        FClassParent = TMySQLAPI.bm.ks;
      } // constructor
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        result = new TMySQLAPIClient();
        return result;
      }
    } // class TMySQLAPIClient.bn
  } // class TMySQLAPIClient
  
  [TUnitName ("JallaRel.MyDac.MySqlApi")]
  public partial class TMySQLAPIEmbedded : TMySQLAPIClient 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bo : TMySQLAPIClient.bn {static bo()
      {
        ku = new bo();
        RuntimeHelpers.RunClassConstructor(typeof(TMySQLAPIEmbedded).TypeHandle);
      }
      protected internal override 
        string GetLibraryName()
      {
        string result;
        // Overrides the client answer, so any caller holding the object as bn gets this name when
        // the object is a bo.
        result = "libmysqld.dll";
        return result;
      }
      public bo() {

        FInstanceTypeHandle = typeof(TMySQLAPIEmbedded).TypeHandle;
        // Reading kt likewise makes sure the client singleton exists before the embedded object
        // links to it.
        FClassParent = TMySQLAPIClient.bn.kt;
      } // constructor
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        result = new TMySQLAPIEmbedded();
        return result;
      }
    } // class TMySQLAPIEmbedded.bo
  } // class TMySQLAPIEmbedded
} // namespace JallaRel.MyDac
