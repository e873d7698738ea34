/*
 * Colors text for the editor: SetSource supplies the text and a start offset, and each
 * ScanTokenAndProvideInfoAboutIt call lexes the next token from offset. Each call fills in the
 * token's span, triggers, type and color, then advances offset. The state value returned by
 * ParseText is handed back through state, so the next call resumes from it. The parser comes from
 * the buffer's user data under the colorizer key and is fetched on first use.
 */
using System;
using System.Drawing;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

using VelneNo.Syntax;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using TokenInfo = Microsoft.VisualStudio.Package.TokenInfo;

internal class TokenScanner : IScanner
{
	public TokenScanner(IVsTextLines buf, LanguageService serv)
	{
		this.buffer = buf;
	}

	public bool ScanTokenAndProvideInfoAboutIt(TokenInfo tokenInfo, ref int state)
	{
		if (parser == null) {
			// While no colorizer is stored, every call returns false and reports no token; the
			// lookup is retried on the next call.
			parser = VsHelper.GetUserData (buffer, JallaRel.DbTools.Utils.VsConfigRes.GuidColorizer) as ISyntaxParser;
			if (parser == null) {
				return false;
			}
		}

		if (offset >= source.Length)
			return false;

		int len = 0, token = 0;
		// ParseText leaves offset at the token start and len at its length. For example, a token
		// at offset 4 with length 3 gives StartIndex 4, an inclusive EndIndex 6, and offset 7 for
		// the next call.
		state = ((ILexer)parser).ParseText(state, -1, source, ref offset, ref len, ref token);
		if(token < 0)
			return false;

		tokenInfo.StartIndex = offset;
		offset += len;
		tokenInfo.EndIndex = offset - 1;

		tokenInfo.Trigger = TokenTriggers.None;
		// Triggers depend only on the character at the parser's TokenPosition.X in the source
		// text.
		switch(source[parser.TokenPosition.X])
		{
		case '(':
			tokenInfo.Trigger |= TokenTriggers.MatchBraces | TokenTriggers.ParameterStart;
			break;
		case ')':
			tokenInfo.Trigger |= TokenTriggers.MatchBraces | TokenTriggers.ParameterEnd;
			break;
		case ',':
			tokenInfo.Trigger |= TokenTriggers.ParameterNext;
			break;
		case '.':
			tokenInfo.Trigger |= TokenTriggers.MemberSelect;
			break;
		}

		int flags =(parser as ICodeSyntaxParser).GetTokenStyle(token);
		// Style codes 7 and 9 both map to keyword. Any code without a case here falls back to
		// Unknown with text color.
		switch(flags)
		{
		case 4:
			tokenInfo.Type = TokenType.Comment;
			tokenInfo.Color = TokenColor.Comment;
			break;
		case 11:
			tokenInfo.Type = TokenType.Delimiter;
			tokenInfo.Color = TokenColor.Text;
			break;
		case 1:
			tokenInfo.Type = TokenType.Identifier;
			tokenInfo.Color = TokenColor.Identifier;
			break;
		case 2:
			tokenInfo.Type = TokenType.Literal;
			tokenInfo.Color = TokenColor.Number;
			break;
		case 7:
			tokenInfo.Type = TokenType.Keyword;
			tokenInfo.Color = TokenColor.Keyword;
			break;
		case 3:
			tokenInfo.Type = TokenType.String;
			tokenInfo.Color = TokenColor.String;
			break;
		case 5:
			tokenInfo.Type = TokenType.WhiteSpace;
			tokenInfo.Color = TokenColor.Text;
			break;
		case 9:
			tokenInfo.Type = TokenType.Keyword;
			tokenInfo.Color = TokenColor.Keyword;
			break;
		default:
			tokenInfo.Type = TokenType.Unknown;
			tokenInfo.Color = TokenColor.Text;
			break;
		}

		return true;
	}

	public void SetSource(string source, int offset)
	{
		this.source = source;
		this.offset = offset;
	}

	private IVsTextLines buffer;
	private ISyntaxParser parser;
	private string source;
	private int offset = -1;
}
