/*
 * Gives the SSL variant of the TCP I/O type a class-reference object that derives from and links
 * to the TCP object km. Its parent chain therefore runs through the TCP object to the TMySqlVio
 * object. Its factory builds an instance from a host, a port and five SSL settings.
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
  [TUnitName ("JallaRel.MyDac.MySqlVioTcpSSL")]
  public partial class TMySqlVioTcpSSL : TMySqlVioTcp 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bh : TMySqlVioTcp.bg {static bh()
      {
        kn = new bh();
        RuntimeHelpers.RunClassConstructor(typeof(TMySqlVioTcpSSL).TypeHandle);
      }
      public bh() {

        FInstanceTypeHandle = typeof(TMySqlVioTcpSSL).TypeHandle;
        // Reading km runs bg's static constructor first if it has not run, so the TCP singleton
        // exists before it becomes the parent.
        FClassParent = TMySqlVioTcp.bg.km;
      } // constructor
      public virtual object __n44d8890f883820620ec58307([System.Runtime.InteropServices.InAttribute] string hostname, [System.Runtime.InteropServices.InAttribute] int port, [System.Runtime.InteropServices.InAttribute] string SSL_key, [System.Runtime.InteropServices.InAttribute] string SSL_cert, [System.Runtime.InteropServices.InAttribute] string SSL_ca, [System.Runtime.InteropServices.InAttribute] string SSL_capath, [System.Runtime.InteropServices.InAttribute] string SSL_cipher)
      {
        object result;
        // The seven arguments are forwarded in their declared order, and the SSL strings are not
        // checked here.
        result = new TMySqlVioTcpSSL(hostname, port, SSL_key, SSL_cert, SSL_ca, SSL_capath, SSL_cipher);
        return result;
      }
    } // class TMySqlVioTcpSSL.bh
  } // class TMySqlVioTcpSSL
  
} // namespace JallaRel.MyDac
