/*
 * Gives TIBCParser a metaclass object: a single shared MetaTIBCParser stores the TIBCParser type
 * handle and a parent metaclass taken from TParser's nested type. Overloads of one factory method
 * create TIBCParser instances from a text string, from a TStream, or with no input.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCParser")]
	public partial class TIBCParser : TParser
	{
		[ComVisible(false), CLSCompliant(false)]
		public class MetaTIBCParser : JallaRel.Dac.TParser.__n73a5d83052b67db37e7d5dc5
		{
			public static MetaTIBCParser Instance;
			
			public MetaTIBCParser()
			{
				this.FInstanceTypeHandle = typeof(JallaRel.IbDac.TIBCParser).TypeHandle;
				this.FClassParent = JallaRel.Dac.TParser.__n73a5d83052b67db37e7d5dc5.__nb235c1e93c71e7796b98d39c;
			}
			
			static MetaTIBCParser()
			{
				// Creates the shared Instance, then runs TIBCParser's type initializer so the
				// parser class is initialized alongside its metaclass.
				Instance = new TIBCParser.MetaTIBCParser();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCParser).TypeHandle);
			}
			
			/// <summary>
			/// Overrides the base text overload, so callers holding only the base metaclass still
			/// get a TIBCParser.
			/// </summary>
			public override object __n44d8890f883820620ec58307([In] string Text)
			{
				return new TIBCParser(Text);
			}
			
			public override object __n44d8890f883820620ec58307([In] TStream Stream)
			{
				return new TIBCParser(Stream);
			}
			
			/// <summary>
			/// This overload is declared virtual rather than override, so it is reachable only
			/// through a MetaTIBCParser reference.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TIBCParser();
			}
			
		}
		
	}
}
