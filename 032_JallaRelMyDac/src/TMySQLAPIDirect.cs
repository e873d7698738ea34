/*
 * Gives the direct API type a class-reference object derived from the base API object. Its factory
 * creates a new instance with no arguments, and its parent link points at the base singleton.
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
  [TUnitName ("JallaRel.MyDac.MySqlApiDirect")]
  public partial class TMySQLAPIDirect : TMySQLAPI, System.IDisposable 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bl : TMySQLAPI.bm {static bl()
      {
        kr = new bl();
        RuntimeHelpers.RunClassConstructor(typeof(TMySQLAPIDirect).TypeHandle);
      }
      public bl() {

        FInstanceTypeHandle = typeof(TMySQLAPIDirect).TypeHandle;
        // Links to the same base singleton ks as the client object, making this a sibling of the
        // client rather than its child; reading ks runs bm's static constructor first if needed.
        FClassParent = TMySQLAPI.bm.ks;
      } // constructor
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        result = new TMySQLAPIDirect();
        return result;
      }
    } // class TMySQLAPIDirect.bl
  } // class TMySQLAPIDirect
  
} // namespace JallaRel.MyDac
