/*
 * Exception carrying a server error code and message; for code 0x428 the constructor pulls the
 * last run of digits out of the message and keeps it as a line number, read through LineNumber.
 */
using Borland.Delphi;
using JallaRel.Dac;
using System;
using System.ComponentModel;

namespace JallaRel.MyDac
{
  [TUnitNameAttribute("JallaRel.MyDac.MyClasses")]
  public partial class EMyError : EDAError
  {

    protected internal int FLineNumber;

    public EMyError(int ErrorCode, string Msg)
      : base(ErrorCode, Msg)
    {
      if (ErrorCode == 0x428)
      {
        int msg_length;
        try
        {
          msg_length = Msg != null ? Msg.Length : 0;

          // Scans backward from the end: for "abc 12 x" the first digit met is the '2', the inner
          // loop walks back to the '1', and "12" is converted to 12.
          while (msg_length >= 1)
          {
            if ((Msg[msg_length - 1] >= '0') && (Msg[msg_length - 1] <= '9'))
            {
              int pos = msg_length;
              msg_length--;
              while ((msg_length >= 1) && (Msg[msg_length - 1] >= '0') && (Msg[msg_length - 1] <= '9'))
              {
                msg_length--;
              }
              string number = Msg.Substring(msg_length, pos - msg_length);
              FLineNumber = Borland.Vcl.Units.SysUtils.StrToInt(number);
              break;
            }
            msg_length--;
          }
        }
        catch (Exception E)
        {
          // A conversion failure is caught and discarded, so FLineNumber stays 0, as it does when
          // the message has no digits.
          object exception = E is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)E).WrappedException : E;
          {
            Borland.Delphi.Units.System.ExceptObject = exception;
            Borland.Delphi.Units.System.ExceptObject = null;
          }
        }
      }
    }

    [Browsable(false)]
    public int LineNumber
    {
      get
      {
        return FLineNumber;
      }

    }
  }

}
