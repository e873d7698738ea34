/*
 * Tunes the generic TParser for this SQL dialect: '#' and '$' count as letters, single quotes
 * delimit strings, double quotes delimit identifiers, and no position opens an inline comment.
 * InitParser installs this dialect's symbol tables, keyword tables and clause codes after the base
 * setup.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{

	[TUnitName("JallaRel.IbDac.IBCParser")]
	public partial class TIBCParser : TParser
	{
		protected override bool IsAlpha([In] char Ch) 
		{
			bool result;
			if ((Ch == '#') || (Ch == '$')) {
				result = true;
			}
			else {
				result = base.IsAlpha(Ch);
			}
			return result;
		}

		protected override bool IsStringQuote([In] char Ch)
		{
			bool result;
			result = false;
			if (Ch == '\'') {
				result = true;
			}
			return result;
		}

		protected override bool IsIdentQuote([In] char Ch)
		{
			bool result;
			result = false;
			if (Ch == '\"') {
				result = true;
			}
			return result;
		}

		protected override bool IsInlineComment(int Pos)
		{
			bool result;
			result = false;
			return result;
		}

		protected override void InitParser()
		{
			// Base setup runs first so the assignments below override its tables and comment
			// markers.
			base.InitParser();
			this.FSymbolLexems = IBCParser.IBCSymbolLexems;
			this.FKeywordLexems = IBCParser.IBCKeywordLexems;
			// TIBCSQL.ParseSQL tests the codes of this table (':' is 3), so listed symbols answer their own codes.
			FSymbolCodes = true;
			CommentBegin = "/*";
			CommentEnd = "*/";
			int[] oldClauses = FClauses;
			// FClauses is replaced with an eight-slot array holding up to eight old entries; all
			// eight slots are then overwritten with this dialect's codes.
			int[] newClauses = new int[8];
			if (oldClauses != null) {
				System.Array.Copy(oldClauses, newClauses, Math.Min(oldClauses.Length, 8));
			}
			FClauses = newClauses;
			FClauses[0] = 59;
			FClauses[1] = 29;
			FClauses[2] = 30;
			FClauses[3] = 57;
			FClauses[4] = 38;
			FClauses[5] = 37;
			FClauses[6] = 46;
			FClauses[7] = 24;
		}

		public TIBCParser([In] string Text) : base(Text)
		{
		}

		public TIBCParser([In] TStream Stream) : base(Stream)
		{
		}

		public TIBCParser() : base()
		{
		}

	}  // TIBCParser

}  // namespace JallaRel.IbDac
