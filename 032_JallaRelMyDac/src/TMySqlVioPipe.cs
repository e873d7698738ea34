/*
 * Gives the pipe I/O type, a TMySqlVio subclass, a class-reference object linked to the TMySqlVio
 * object kc. Its factory builds an instance from a host name, a port and a socket name.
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
  [TUnitName ("JallaRel.MyDac.MySqlVioPipe")]
  public partial class TMySqlVioPipe : TMySqlVio 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class be : TMySqlVio.aw {static be()
      {
        kk = new be();
        RuntimeHelpers.RunClassConstructor(typeof(TMySqlVioPipe).TypeHandle);
      }
      public be() {

        FInstanceTypeHandle = typeof(TMySqlVioPipe).TypeHandle;
        // Same parent as the TCP object, so pipe and TCP sit side by side under kc.
        FClassParent = TMySqlVio.aw.kc;
      } // constructor
      public virtual object __n44d8890f883820620ec58307([System.Runtime.InteropServices.InAttribute] string hostname, [System.Runtime.InteropServices.InAttribute] int port, [System.Runtime.InteropServices.InAttribute] string unix_socket)
      {
        object result;
        // All three values go unchanged to the constructor; which of them it uses is decided
        // there, not here.
        result = new TMySqlVioPipe(hostname, port, unix_socket);
        return result;
      }
    } // class TMySqlVioPipe.be
  } // class TMySqlVioPipe
  
} // namespace JallaRel.MyDac
