/*
 * Supplies the factory that builds TMSParser objects from a string, from a TStream, or with no
 * input, and links it to the base TParser factory as its parent. Its static constructor sets
 * Instance first and then forces TMSParser's own static constructor to run.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Sdac
{
  [TUnitNameAttribute("JallaRel.Sdac.MSParser")]
  public partial class TMSParser: TParser
  {
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class ParserFactory: TParser.ParserFactoryBase
    {
      public static new ParserFactory Instance;

      public ParserFactory()
      {
        FInstanceTypeHandle = typeof(TMSParser).TypeHandle;
        FClassParent = TParser.ParserFactoryBase.Instance;
      }
      
      static ParserFactory()
      {
        Instance = new ParserFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSParser).TypeHandle);
      }
      
      public override System.Object CreateInstance([In] string Text)
      {
        return new TMSParser(Text);
      }
      
      public override System.Object CreateInstance([In] TStream Stream)
      {
        return new TMSParser(Stream);
      }

      /// <summary>
      /// This is new virtual, not override, so a call made through a TParser.ParserFactoryBase
      /// reference runs the base method instead of this one.
      /// </summary>
      public new virtual System.Object CreateInstance()
      {
        return new TMSParser();
      }
    }
  }
}
