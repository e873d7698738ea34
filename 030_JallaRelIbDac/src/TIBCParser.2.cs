/*
 * Supplies the Meta class object for TIBCParser, linked to the TParser class object, so a parser
 * can be created from text, from a stream or with no input.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.IbDac;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCParser")]
	public partial class TIBCParser : JallaRel.Dac.TParser
	{
		[global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TParser.__n73a5d83052b67db37e7d5dc5
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCParser).TypeHandle;
				FClassParent = JallaRel.Dac.TParser.__n73a5d83052b67db37e7d5dc5.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				eb = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCParser).TypeHandle);
			}
			/// <summary>
			/// Overrides the base text overload, so creating a parser from text through a
			/// base-typed class object that refers to this Meta yields a TIBCParser.
			/// </summary>
			public override object __n44d8890f883820620ec58307([In] string Text)
			{
				object result = new TIBCParser(Text);
				return result;
			}
			/// <summary>
			/// Works the same way for streams: the stream object is handed to the TIBCParser
			/// constructor as is.
			/// </summary>
			public override object __n44d8890f883820620ec58307([In] global::Borland.Vcl.TStream Stream)
			{
				object result = new TIBCParser(Stream);
				return result;
			}
			/// <summary>
			/// Declared virtual, not override, so this overload is new at this level; it builds a
			/// parser with no input.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				object result = new TIBCParser();
				return result;
			}
		}
	}
}
