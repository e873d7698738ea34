/*
 * A dialect of the base TParser tokenizer: it overrides which characters start identifiers,
 * strings, quoted identifiers and line comments. It also sets how quoted strings are skipped, and
 * installs its own symbol and keyword lexeme tables, block comment markers and clause codes when
 * the base parser initializes. The base parser calls these hooks while scanning text that is
 * passed in as a string or a stream.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.MyDac;

namespace JallaRel.MyDac
{
  [TUnitNameAttribute("JallaRel.MyDac.MyParser")]
  public partial class TMyParser : TParser
  {

    protected override bool IsAlpha(char Ch)
    {
      bool result;
      // '$' counts as an identifier letter in addition to whatever the base parser accepts.
      if ((Ch != '$') && !base.IsAlpha(Ch))
      {
        result = false;
      }
      else
      {
        result = true;
      }
      return result;
    }

    protected override bool IsStringQuote(char Ch)
    {
      bool result;
      // Both single and double quotes open string literals; backticks are handled separately as
      // identifier quotes.
      if ((Ch != '\'') && (Ch != '"'))
      {
        result = false;
      }
      else
      {
        result = true;
      }
      return result;
    }

    protected override void ToRightQuote(char RightQuote)
    {
      // Stops with Pos on the closing quote, or past TextLength when no closing quote is found.
      while (Pos <= TextLength)
      {
        char ch = base.get_Text(Pos);
        if ((ch == '\r') || (ch == '\n'))
        {
          // A CR followed by LF advances past both and counts as one line, keeping FCurrLine and
          // FCurrBegLine right for error positions.
          if ((Pos < TextLength) && (base.get_Text(Pos + 1) == '\n'))
          {
            Pos++;
          }
          FCurrLine++;
          FCurrBegLine = Pos + 1;
        }
        else if (ch == '\\')
        {
          // A backslash skips the next character, so an escaped quote such as \' does not end the
          // string.
          Pos++;
        }
        else if (ch == RightQuote)
        {
          break;
        }
        Pos++;
      }
    }

    protected override bool IsIdentQuote(char Ch)
    {
      bool result;
      if (Ch == '`')
      {
        result = true;
      }
      else
      {
        result = false;
      }
      return result;
    }

    protected override bool IsInlineComment(int Pos)
    {
      bool isComment;
      char ch = base.get_Text(Pos);
      isComment = ch == '#';
      if (!isComment)
      {
        int dashComment;
        // A dash comment needs two dashes and then a space, with at least three characters from
        // Pos: "-- x" is a comment, "--x" is not.
        if ((TextLength < (Pos + 3)) || (ch != '-') || (base.get_Text(Pos + 1) != '-') || (base.get_Text(Pos + 2) != ' '))
        {
          dashComment = 0;
        }
        else
        {
          dashComment = 1;
        }
        isComment = dashComment != 0;
      }
      return isComment;
    }

    protected override void InitParser()
    {
      base.InitParser();
      FSymbolLexems = Units.MyParser.MySymbolLexems;
      FKeywordLexems = Units.MyParser.MyKeywordLexems;
      CommentBegin = "/*";
      CommentEnd = "*/";
      // Old entries are copied into a fresh eight-slot array, but every slot is then overwritten
      // with fixed clause codes.
      int[] clauses = new int[8];
      if (FClauses != null)
      {
        int count = FClauses != null ? FClauses.Length : 0;
        if (count > 8)
        {
          count = 8;
        }
        if (count > 0)
        {
          Array.Copy(FClauses, clauses, count);
        }
      }
      FClauses = clauses;
      FClauses[0] = 50;
      FClauses[1] = 0x18;
      FClauses[2] = 0x19;
      FClauses[3] = 0x25;
      FClauses[4] = 0x21;
      FClauses[5] = 0x27;
      FClauses[6] = 20;
      FClauses[7] = 0x22;
    }

    public override bool IsSemicolon(int Code)
    {
      // Only lexeme code 7 is taken as the statement separator.
      return Code == 7;
    }

    public TMyParser(string Text)   : base(Text)
    {
    }

    public TMyParser(TStream Stream)   : base(Stream)
    {
    }

    public TMyParser()   : base()
    {
    }
  }

}
