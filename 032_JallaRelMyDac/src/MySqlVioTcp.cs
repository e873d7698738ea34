/*
 * Provides class-reference objects for a TcpClient subclass and for the TCP I/O type derived from
 * TMySqlVio. The TcpClient subclass's object has no parent link and builds instances with no
 * arguments. The TCP object links to the TMySqlVio object kc and builds instances from a host name
 * and a port. Both singletons are stored before the outer class's static constructor is forced.
 */
using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using __a2f58edc52aa58eacca469e17;

namespace JallaRel.MyDac
{
  [TUnitName("JallaRel.MyDac.MySqlVioTcp")]
  public partial class TMySqlTcpClient : TcpClient // Unit JallaRel.MyDac.MySqlVioTcp class TMySqlTcpClient
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bf : Borland.Delphi.__na21253d601aa31a4612b438b {static bf()
      {
        kl = new bf();
        RuntimeHelpers.RunClassConstructor(typeof(TMySqlTcpClient).TypeHandle);
      }
      public bf()
      {

        // No parent link is set, because the outer type derives from TcpClient rather than from a
        // type with its own class-reference object here.
        FInstanceTypeHandle = typeof(TMySqlTcpClient).TypeHandle;
      } // constructor
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        result = new TMySqlTcpClient();
        return result;
      }
    } // class TMySqlTcpClient.bf
  } // class TMySqlTcpClient
  [TUnitName("JallaRel.MyDac.MySqlVioTcp")]
  public partial class TMySqlVioTcp : TMySqlVio // Unit JallaRel.MyDac.MySqlVioTcp class TMySqlVioTcp
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bg : TMySqlVio.aw {static bg()
      {
        km = new bg();
        RuntimeHelpers.RunClassConstructor(typeof(TMySqlVioTcp).TypeHandle);
      }
      public bg() {

        FInstanceTypeHandle = typeof(TMySqlVioTcp).TypeHandle;
        // The SSL variant's object links to this one in turn, so its chain runs through this
        // object to kc.
        FClassParent = TMySqlVio.aw.kc;
      } // constructor
      public virtual object __n44d8890f883820620ec58307([System.Runtime.InteropServices.InAttribute] string hostname, [System.Runtime.InteropServices.InAttribute] int port)
      {
        object result;
        // hostname and port go unchanged to the constructor; no range check on port is made here.
        result = new TMySqlVioTcp(hostname, port);
        return result;
      }
    } // class TMySqlVioTcp.bg
  } // class TMySqlVioTcp
  
} // namespace JallaRel.MyDac
