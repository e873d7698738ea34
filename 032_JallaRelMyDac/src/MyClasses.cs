/*
 * Supplies class-reference objects for the error, connection, command, recordset, table-info and
 * field-description types. Each is a singleton that records its outer type's handle, links to its
 * parent type's object and builds outer instances through __n44d8890f883820620ec58307. The
 * recordset object hands out the table-info singleton, tying the two together. The table-info
 * object carries the identifier rules: names normalise with a backtick on both sides, and a name
 * counts as quoted when its first and last characters form a matching backtick, double-quote or
 * single-quote pair. A name needs quoting when, after unquoting, it starts with a digit or holds
 * any character outside ASCII letters, digits and @ # $ _.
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
  [TUnitName ("JallaRel.MyDac.MyClasses")]
  public partial class EMyError : JallaRel.Dac.EDAError 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class br : JallaRel.Dac.EDAError.__n5e7429a445f403561d096c1b {static br()
      {
        // Set before the outer type's static constructor is forced, as in every nested class of
        // this file.
        kx = new br();
        RuntimeHelpers.RunClassConstructor(typeof(EMyError).TypeHandle);
      }
      public br() {

        FInstanceTypeHandle = typeof(EMyError).TypeHandle;
        FClassParent = JallaRel.Dac.EDAError.__n5e7429a445f403561d096c1b.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public virtual object __n44d8890f883820620ec58307(int ErrorCode, string Msg)
      {
        object result;
        // Both arguments go straight to the EMyError constructor; neither ErrorCode nor Msg is
        // checked here.
        result = new EMyError(ErrorCode, Msg);
        return result;
      }
    } // class EMyError.br
  } // class EMyError
  [TUnitName ("JallaRel.MyDac.MyClasses")]
  public partial class TMySQLConnection : JallaRel.Dac.TCRConnection 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bs : JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2 {static bs()
      {
        ky = new bs();
        RuntimeHelpers.RunClassConstructor(typeof(TMySQLConnection).TypeHandle);
      }
      public bs() {

        FInstanceTypeHandle = typeof(TMySQLConnection).TypeHandle;
        FClassParent = JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307()
      {
        object result;
        result = new TMySQLConnection();
        return result;
      }
    } // class TMySQLConnection.bs
  } // class TMySQLConnection
  [TUnitName ("JallaRel.MyDac.MyClasses")]
  public partial class TMySQLCommand : JallaRel.Dac.TCRCommand 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bv : JallaRel.Dac.TCRCommand.__ne24cc889a3b1db99dd7c14a1 {static bv()
      {
        kz = new bv();
        RuntimeHelpers.RunClassConstructor(typeof(TMySQLCommand).TypeHandle);
      }
      public bv() {

        FInstanceTypeHandle = typeof(TMySQLCommand).TypeHandle;
        // Unlike its siblings, the parent link is read from TCRCommand.CommandFactoryBase, not
        // from __ne24cc889a3b1db99dd7c14a1, the class bv itself derives from.
        FClassParent = JallaRel.Dac.TCRCommand.CommandFactoryBase.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307()
      {
        object result;
        result = new TMySQLCommand();
        return result;
      }
    } // class TMySQLCommand.bv
  } // class TMySQLCommand
  [TUnitName ("JallaRel.MyDac.MyClasses")]
  public partial class TMySQLRecordset : JallaRel.Dac.TCRRecordSet 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bw : JallaRel.Dac.TCRRecordSet.__na904367952fb923b78345f4c {static bw()
      {
        la = new bw();
        RuntimeHelpers.RunClassConstructor(typeof(TMySQLRecordset).TypeHandle);
      }
      public bw() {

        FInstanceTypeHandle = typeof(TMySQLRecordset).TypeHandle;
        FClassParent = JallaRel.Dac.TCRRecordSet.__na904367952fb923b78345f4c.__nb235c1e93c71e7796b98d39c;
      } // constructor
      [return: 
        TAliasType (typeof(JallaRel.Dac.TCRTableInfo.__n70839da1c91b10f6441df297))]
      protected override 
        JallaRel.Dac.TCRTableInfo.TCRTableInfoClass GetTableInfoClass()
      {
        JallaRel.Dac.TCRTableInfo.TCRTableInfoClass result;
        // Returns the TMyTableInfo singleton, so table descriptions made for this recordset follow
        // the backtick naming rules below; reading lb first runs bx's static constructor if it has
        // not run.
        result = TMyTableInfo.bx.lb;
        return result;
      }
      public override object __n44d8890f883820620ec58307()
      {
        object result;
        result = new TMySQLRecordset();
        return result;
      }
    } // class TMySQLRecordset.bw
  } // class TMySQLRecordset
  [TUnitName ("JallaRel.MyDac.MyClasses")]
  public partial class TMyTableInfo : JallaRel.Dac.TCRTableInfo 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bx : JallaRel.Dac.TCRTableInfo.__n70839da1c91b10f6441df297 {static bx()
      {
        lb = new bx();
        RuntimeHelpers.RunClassConstructor(typeof(TMyTableInfo).TypeHandle);
      }
      public bx() {

        FInstanceTypeHandle = typeof(TMyTableInfo).TypeHandle;
        FClassParent = JallaRel.Dac.TCRTableInfo.__n70839da1c91b10f6441df297.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override 
        string NormalizeName(string Value, [System.Runtime.InteropServices.InAttribute, System.Runtime.InteropServices.DefaultParameterValueAttribute(false)] bool QuoteNames)
      {
        string result;
        // Fixes both quote characters to the backtick and forwards to the four-argument overload;
        // QuoteNames defaults to false when omitted.
        result = NormalizeName(Value, '`', '`', QuoteNames);
        return result;
      }
      public override string NormalizeName(string Value, [System.Runtime.InteropServices.InAttribute] char LeftQ, [System.Runtime.InteropServices.InAttribute] char RightQ, [System.Runtime.InteropServices.InAttribute, System.Runtime.InteropServices.DefaultParameterValueAttribute(false)] bool QuoteNames)
      {
        string result;
        // Adds nothing of its own: the base TCRTableInfo implementation does the work with
        // whatever quote characters it is given.
        result = base.NormalizeName(Value, LeftQ, RightQ, QuoteNames);
        return result;
      }
      public override 
        bool IsQuoted([System.Runtime.InteropServices.InAttribute] string Value)
      {
        bool result;
        char startQ, endQ;
        int len;
        result = false;
        // The method expects a single name part, so a dotted value such as db.tbl is handed to
        // __na9e2653a6652c9751c5e0669 with a message saying delimited values are not allowed.
        if (Borland.Delphi.Units.System.Pos(".", Value) != 0)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(  
            "In func IsQuotedName delimited values not allowed", 
            "D:\\Projects\\Delphi\\Mydac\\Source\\MyClasses.pas", 3157);
        // A null Value is treated as length zero, which leaves result false.
        len = (Value != null) ? Value.Length : 0;
        // Two characters are needed for an opening and a closing quote, so a lone ` gives false,
        // while `` (an empty quoted name) gives true.
        if (len > 1)
        {
          // 1 - 1 turns the 1-based first position into the 0-based C# index; len - 1 is the last
          // character.
          startQ = Value[1 - 1];
          endQ = Value[len - 1];
          // Only matched pairs count: `id` and "id" give true, but `id" gives false because the
          // closing character differs.
          result = 
            ((startQ == '`') && (endQ == '`')) || ((startQ == '"') && (endQ == '"')) ||
              ((startQ == '\'') && (endQ == '\''));
        }  // if (len > 1
        return result;
      }
      public override 
        bool QuotesNeeded(string Value)
      {
        bool result;
        int i;
        int len;
        char c;
        result = false;
        // Same single-name-part check as in IsQuoted, with its own message.
        if (Borland.Delphi.Units.System.Pos(".", Value) != 0)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(  
            "In func IsBracketNeeds delimited values not allowed", 
            "D:\\Projects\\Delphi\\Mydac\\Source\\MyClasses.pas", 3174);
        // Value is replaced by what UnQuote returns for it, and every test below runs on that
        // result rather than on the text passed in.
        Value = JallaRel.Dac.TCRTableInfo.UnQuote((JallaRel.Dac.TCRTableInfo.__n70839da1c91b10f6441df297) this, Value);
        // A null result counts as length zero, so the loop is skipped and the method returns
        // false.
        len = (Value != null) ? Value.Length : 0;
        // A leading digit always needs quoting: 9lives returns true here without the rest being
        // scanned.
        if ((len > 0) && ((UInt16) (Value[1 - 1]) >= (UInt16) '0') &&
          ((UInt16) (Value[1 - 1]) <= (UInt16) '9'))
          return true;
        {
          // Scans each character in turn. a_b$1 passes every test and ends with false, while first
          // name stops at the space with true.
          for (i = 1; i <= len; i++)
          {
            c = Value[i - 1];
            switch (c)
            {
              case '@':
                  case '#':
                    case '$':
                      case '_':
                        // This break only leaves the switch; these four symbols are accepted
                        // anywhere after the first character.
                        break;
              default:
                {
                  // Only ASCII letters and digits pass these tests, so an accented letter such as
                  // é falls through and sets result.
                  if ((c >= 'a') && (c <= 'z'))
                    break;
                  if (( (UInt16) c >= (UInt16) 'A') && ( (UInt16) c <= (UInt16) 'Z'))
                    break;
                  if (( (UInt16) c >= (UInt16) '0') && ( (UInt16) c <= (UInt16) '9'))
                    break;
                  result = true;
                  break;
                }  // block
            }  // switch		
            // Ends the for loop at the first disallowed character, which the break inside the
            // switch cannot do.
            if (result)
              break;
          }  // for
        }  // block
        return result;
      }
      public override 
        object __n44d8890f883820620ec58307(JallaRel.Dac.TCRTablesInfo Owner)
      {
        object result;
        // Owner, of type TCRTablesInfo, is passed unchanged to the TMyTableInfo constructor.
        result = new TMyTableInfo(Owner);
        return result;
      }
    } // class TMyTableInfo.bx
  } // class TMyTableInfo
  [TUnitName ("JallaRel.MyDac.MyClasses")]
  public partial class TMySQLFieldDesc : JallaRel.Dac.TCRFieldDesc 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bz : JallaRel.Dac.TCRFieldDesc.__n37d499c68cd5d73d4f0d5444 {static bz()
      {
        lc = new bz();
        RuntimeHelpers.RunClassConstructor(typeof(TMySQLFieldDesc).TypeHandle);
      }
      public bz() {

        FInstanceTypeHandle = typeof(TMySQLFieldDesc).TypeHandle;
        FClassParent = JallaRel.Dac.TCRFieldDesc.__n37d499c68cd5d73d4f0d5444.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307()
      {
        object result;
        // A new, parameterless field description on each call; nothing is cached between calls.
        result = new TMySQLFieldDesc();
        return result;
      }
    } // class TMySQLFieldDesc.bz
  } // class TMySQLFieldDesc
  
} // namespace JallaRel.MyDac
