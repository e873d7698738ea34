/*
 * Gives the parser type a class-reference object whose factory overloads build a parser from a
 * text string, from a TStream, or with no source. The object derives from TParser.ParserClass2,
 * but it takes its parent link from TParser.__n73a5d83052b67db37e7d5dc5. Its singleton is stored
 * before the parser's static constructor is forced.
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
  [TUnitName ("JallaRel.MyDac.MyParser")]
  public partial class TMyParser : JallaRel.Dac.TParser 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class bq : JallaRel.Dac.TParser.ParserClass2 {static bq()
      {
        kw = new bq();
        RuntimeHelpers.RunClassConstructor(typeof(TMyParser).TypeHandle);
      }
      public bq() {

        FInstanceTypeHandle = typeof(TMyParser).TypeHandle;
        // The parent link comes from __n73a5d83052b67db37e7d5dc5, not from ParserClass2, the class
        // bq derives from.
        FClassParent = JallaRel.Dac.TParser.__n73a5d83052b67db37e7d5dc5.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307([System.Runtime.InteropServices.InAttribute] string Text)
      {
        object result;
        // Text is handed to the constructor as is; this method does not parse it.
        result = new TMyParser(Text);
        return result;
      }
      public override object __n44d8890f883820620ec58307([System.Runtime.InteropServices.InAttribute] Borland.Vcl.TStream Stream)
      {
        object result;
        result = new TMyParser(Stream);
        // The stream is passed on unchanged; its position and ownership are left to the
        // constructor.
        return result;
      }
      public virtual object __n44d8890f883820620ec58307()
      {
        object result;
        // Parameterless form, for a parser whose source is supplied some other way.
        result = new TMyParser();
        return result;
      }
    } // class TMyParser.bq
  } // class TMyParser
  
} // namespace JallaRel.MyDac
