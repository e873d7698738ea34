using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	/// <summary>
	/// SQL tokenizer of the CRParser unit: splits a text into lexems (blanks, comments, strings, numbers,
	/// identifiers, keywords, symbols) and keeps the positions the callers cut and insert text at.
	/// Keyword codes come from the objects attached to KeywordLexems; the other kinds are the CRParser lc* codes.
	/// Descendants for each server change the tables and the character classes.
	/// </summary>
	[TUnitName("JallaRel.Dac.CRParser")]
	public partial class TParser : IDisposable
	{
		/// <summary>Class reference of TParser: creates parsers from a text, a stream or empty.</summary>
		public class __n73a5d83052b67db37e7d5dc5 : __na21253d601aa31a4612b438b
		{
			public static TParserClass __nb235c1e93c71e7796b98d39c => TParserClass.Instance;
			public __n73a5d83052b67db37e7d5dc5() { FInstanceTypeHandle = typeof(TParser).TypeHandle; }
			public virtual object __n44d8890f883820620ec58307([In] string Text) => new TParser(Text);
			public virtual object __n44d8890f883820620ec58307([In] TStream Stream) => new TParser(Stream);
			public object Create([In] string Text) => __n44d8890f883820620ec58307(Text);
			public virtual object __n44d8890f883820620ec58307() => Activator.CreateInstance(InstanceType());
		}
		public class ay : __n73a5d83052b67db37e7d5dc5 { public static TParserClass ji => TParserClass.Instance; }
		public class ParserClass2 : ay { public static TParserClass Instance => TParserClass.Instance; }
		public class ParserFactoryBase : ParserClass2
		{
			public virtual object CreateInstance([In] string Text) => __n44d8890f883820620ec58307(Text);
			public virtual object CreateInstance([In] TStream Stream) => __n44d8890f883820620ec58307(Stream);
			public override object __n44d8890f883820620ec58307([In] string Text) => GetType() == typeof(TParserClass) ? new TParser(Text) : CreateInstance(Text);
			public override object __n44d8890f883820620ec58307([In] TStream Stream) => GetType() == typeof(TParserClass) ? new TParser(Stream) : CreateInstance(Stream);
		}

		protected internal TStringList FSymbolLexems;
		protected internal TStringList FKeywordLexems;
		protected internal int[] FClauses;
		protected internal string CommentBegin;
		protected internal string CommentEnd;
		/// <summary>Symbols listed in SymbolLexems return their own codes (the filter parser); otherwise lcSymbol.</summary>
		protected internal bool FSymbolCodes;

		public bool OmitBlank = true;
		public bool OmitComment = true;
		public bool Uppered = true;
		public bool QuotedString;
		public bool AdvancedStringParsing;
		public string DecSeparator = ".";

		protected internal string Text = "";
		protected internal int Pos;
		int FPrevPos, FPrevPrevPos;
		int FBackPos, FBackPrevPos, FBackPrevPrevPos;
		string FLexem = "", FPrevLexem = "", FBackLexem = "", FBackPrevLexem = "";

		public TParser([In] string Text) : this() { SetText(Text); }

		public TParser([In] TStream Stream) : this()
		{
			var b = new byte[Stream.Size - Stream.Position];
			Stream.Read(b, 0, b.Length);
			SetText(System.Text.Encoding.Default.GetString(b));
		}

		public TParser() { InitParser(); }

		/// <summary>Sets the lexem tables, comment marks and clause order; descendants replace them.</summary>
		protected internal virtual void InitParser()
		{
			RuntimeTypeHandleInit();
			FSymbolLexems = CRParser.CommonSymbolLexems;
			FKeywordLexems = CRParser.CommonKeywordLexems;
			CommentBegin = "/*";
			CommentEnd = "*/";
			FClauses = null;
		}

		static void RuntimeTypeHandleInit() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);

		public TStringList SymbolLexems => FSymbolLexems;
		public TStringList KeywordLexems => FKeywordLexems;

		public void SetText([In] string Text) { this.Text = Text ?? ""; ToBegin(); }

		public void ToBegin()
		{
			Pos = FPrevPos = FPrevPrevPos = 0;
			FLexem = FPrevLexem = "";
		}

		public virtual void Dispose() { }

		protected internal virtual bool IsAlpha([In] char Ch) => char.IsLetter(Ch) || Ch == '_';
		protected internal virtual bool IsNumber([In] char Ch) => Ch >= '0' && Ch <= '9';
		protected internal virtual bool IsBlank([In] char Ch) => Ch == ' ' || Ch == '\t' || Ch == '\r' || Ch == '\n';
		protected internal virtual bool IsStringQuote([In] char Ch) => Ch == '\'' || Ch == '"';
		protected internal virtual bool IsIdentQuote([In] char Ch) => false;
		/// <summary>True when an inline comment starts at the 1-based position Pos (as the dialects' parsers count).</summary>
		protected internal virtual bool IsInlineComment(int Pos) => string.CompareOrdinal(Text, Pos - 1, "--", 0, 2) == 0;

		/// <summary>Code of a keyword in KeywordLexems, or 0.</summary>
		protected int KeywordCode(string Upper)
		{
			int i = FKeywordLexems == null ? -1 : FKeywordLexems.IndexOf(Upper);
			return i < 0 ? 0 : Convert.ToInt32(FKeywordLexems.get_Objects(i));
		}

		public int LexemCodeSelect() => KeywordCode("SELECT");
		public int LexemCodeWhere() => KeywordCode("WHERE");
		public int LexemCodeOrder() => KeywordCode("ORDER");
		public int LexemCodeBy() => KeywordCode("BY");

		int[] Clauses => FClauses ?? (FClauses = Array.ConvertAll(new[] { "WHERE", "GROUP", "HAVING", "UNION", "INTERSECT", "MINUS", "ORDER" }, KeywordCode));

		public bool IsClauseLexem(int Code) => Code > 0 && Array.IndexOf(Clauses, Code) >= 0;

		/// <summary>Orders two clause codes as the clauses stand in a SELECT: negative when Code1 comes first.</summary>
		public int CompareClauseLexems(int Code1, int Code2) => Array.IndexOf(Clauses, Code1) - Array.IndexOf(Clauses, Code2);

		/// <summary>True when Code is the code of a ";" lexem (the lexem before the current one).</summary>
		/// <summary>The line the parser stands on (counted by ToRightQuote inside quotes) and where it began.</summary>
		protected internal int FCurrLine, FCurrBegLine;
		protected internal int TextLength => Text.Length;
		/// <summary>The character at a 1-based position, as the dialects' parsers count.</summary>
		protected internal char get_Text(int Index) => Text[Index - 1];

		/// <summary>Moves Pos (1-based) to the closing quote of a quoted string or name, counting the lines it passes.</summary>
		protected internal virtual void ToRightQuote(char RightQuote)
		{
			while (Pos <= TextLength)
			{
				char ch = get_Text(Pos);
				if (ch == '\n') { FCurrLine++; FCurrBegLine = Pos + 1; }
				else if (ch == RightQuote) break;
				Pos++;
			}
		}

		public virtual bool IsSemicolon(int Code) => Code == CRParser.lcSymbol && (FLexem == ";" || (FLexem == "" && FPrevLexem == ";"));

		public virtual bool IsMacroAllowed(int Code) => Code != CRParser.lcString && Code != CRParser.lcComment;
		public virtual bool IsNumericMacroNameAllowed() => false;

		public int CurrPos() => Pos;
		public int PrevPos() => FPrevPos;
		public int PrevPrevPos() => FPrevPrevPos;
		public int CurrLine() => LineOf(Pos);
		public int CurrCol() => Pos - LineStart(Pos);
		public int PrevCol() => FPrevPos - LineStart(FPrevPos);
		int LineOf(int p) { int n = 0; for (int i = 0; i < p && i < Text.Length; i++) if (Text[i] == '\n') n++; return n; }
		int LineStart(int p) => p <= 0 ? 0 : Text.LastIndexOf('\n', Math.Min(p, Text.Length) - 1) + 1;

		/// <summary>Steps back over the last lexem, so the next GetNext returns it again.</summary>
		public void Back()
		{
			Pos = FBackPos; FPrevPos = FBackPrevPos; FPrevPrevPos = FBackPrevPrevPos;
			FLexem = FBackLexem; FPrevLexem = FBackPrevLexem;
		}

		public int GetNextCode() => GetNext(out _);

		/// <summary>Moves to the lexem with the code given; returns the code, or 0 at the end of the text.</summary>
		public int ToLexem(int Code)
		{
			int c;
			do c = GetNext(out _); while (c != 0 && c != Code);
			return c;
		}

		/// <summary>Moves past the lexem given (compared without case); false at the end of the text.</summary>
		public bool ToLexem(string Lexem)
		{
			int c;
			string s;
			do c = GetNext(out s); while (c != 0 && !string.Equals(s, Lexem, StringComparison.OrdinalIgnoreCase));
			return c != 0;
		}

		/// <summary>Reads the next lexem, skipping blanks and comments when OmitBlank/OmitComment are set.</summary>
		public int GetNext(out string Lexem)
		{
			FBackPos = Pos; FBackPrevPos = FPrevPos; FBackPrevPrevPos = FPrevPrevPos;
			FBackLexem = FLexem; FBackPrevLexem = FPrevLexem;
			int code;
			do
			{
				FPrevPrevPos = FPrevPos;
				FPrevPos = Pos;
				code = ReadLexem(out Lexem);
			} while ((code == CRParser.lcBlank && OmitBlank) || (code == CRParser.lcComment && OmitComment));
			FPrevLexem = FLexem;
			FLexem = Lexem;
			return code;
		}

		protected virtual int ReadLexem(out string Lexem)
		{
			int start = Pos, n = Text.Length;
			Lexem = "";
			if (Pos >= n)
				return CRParser.lcEnd;
			char ch = Text[Pos];
			if (IsBlank(ch))
			{
				while (Pos < n && IsBlank(Text[Pos])) Pos++;
				Lexem = Text.Substring(start, Pos - start);
				return CRParser.lcBlank;
			}
			if (IsInlineComment(Pos + 1))
			{
				while (Pos < n && Text[Pos] != '\r' && Text[Pos] != '\n') Pos++;
				Lexem = Text.Substring(start, Pos - start);
				return CRParser.lcComment;
			}
			if (!string.IsNullOrEmpty(CommentBegin) && string.CompareOrdinal(Text, Pos, CommentBegin, 0, CommentBegin.Length) == 0)
			{
				int e = Text.IndexOf(CommentEnd, Pos + CommentBegin.Length, StringComparison.Ordinal);
				Pos = e < 0 ? n : e + CommentEnd.Length;
				Lexem = Text.Substring(start, Pos - start);
				return CRParser.lcComment;
			}
			if (IsStringQuote(ch) || IsIdentQuote(ch))
			{
				char Close = ch == '[' ? ']' : ch;
				// ToRightQuote counts from 1, as the dialects' parsers do: it starts on the character after the
				// opening quote and stops on the closing one, whose 1-based index is the 0-based index after it.
				Pos = start + 2;
				while (true)
				{
					ToRightQuote(Close);
					if (Pos < n && Text[Pos] == Close && Close == ch) { Pos += 2; continue; }
					break;
				}
				Pos = Math.Min(Pos, n);
				string Inner = Text.Substring(start + 1, Math.Max(0, Pos - start - 2));
				bool ident = !IsStringQuote(ch);
				Lexem = QuotedString || ident ? Text.Substring(start, Pos - start) : Inner.Replace(new string(ch, 2), ch.ToString());
				return ident ? CRParser.lcIdent : CRParser.lcString;
			}
			if (IsNumber(ch))
			{
				while (Pos < n && IsNumber(Text[Pos])) Pos++;
				if (!string.IsNullOrEmpty(DecSeparator) && string.CompareOrdinal(Text, Pos, DecSeparator, 0, DecSeparator.Length) == 0
					&& Pos + DecSeparator.Length < n && IsNumber(Text[Pos + DecSeparator.Length]))
				{
					Pos += DecSeparator.Length;
					while (Pos < n && IsNumber(Text[Pos])) Pos++;
				}
				Lexem = Text.Substring(start, Pos - start);
				return CRParser.lcNumber;
			}
			if (IsAlpha(ch))
			{
				while (Pos < n && (IsAlpha(Text[Pos]) || IsNumber(Text[Pos]))) Pos++;
				Lexem = Text.Substring(start, Pos - start);
				int kw = KeywordCode(Lexem.ToUpperInvariant());
				if (Uppered)
					Lexem = Lexem.ToUpperInvariant();
				return kw != 0 ? kw : CRParser.lcIdent;
			}
			if (FSymbolCodes && FSymbolLexems != null)
				for (int len = Math.Min(2, n - Pos); len > 0; len--)
				{
					int i = FSymbolLexems.IndexOf(Text.Substring(Pos, len));
					if (i < 0) continue;
					Pos += len;
					Lexem = FSymbolLexems.get_Strings(i);
					return Convert.ToInt32(FSymbolLexems.get_Objects(i));
				}
			Pos++;
			Lexem = ch.ToString();
			return CRParser.lcSymbol;
		}
	}

	/// <summary>The class reference that stands for every name the callers give TParser's (see TParser.ParserFactoryBase).</summary>
	public class TParserClass : TParser.ParserFactoryBase
	{
		public static new TParserClass Instance = new TParserClass();
	}

	/// <summary>Free as Delphi has it: freeing no parser does nothing.</summary>
	public static class TParserFree
	{
		public static void Free(this TParser Parser) => Parser?.Dispose();
	}
}
