/*
 * Adapts a syntax parser stored on a text buffer to the Visual Studio colorizer scanner. SetSource
 * must run first: it stores the line text and start offset. Each ScanTokenAndProvideInfoAboutIt
 * call then reads one token, advances startPosition past it and fills TokenInfo with span,
 * triggers and type/color. The parser is looked up lazily from the buffer's user data, and the ref
 * state value carries parser state between calls.
 */
using System;
using System.Drawing;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JallaRel.DbTools.Vs
{
    internal class TextScanner : IScanner
    {
		#region Variables
		IVsTextLines textBuffer;
		VelneNo.Syntax.ISyntaxParser parser;
		string textStr;
		/// <summary>
		/// -1 until SetSource runs; afterwards it is the offset where the next token scan starts.
		/// </summary>
		int startPosition = -1;
		#endregion

		/// <summary>
		/// Initializes a new instance of the TextScanner class.
		/// </summary>
		public TextScanner(IVsTextLines textBuffer, LanguageService ls)
		{
			this.textBuffer = textBuffer;
		}

		#region Implemented members

		/// <summary>
		/// Scans the next token and provides information about it.
		/// </summary>
		public bool ScanTokenAndProvideInfoAboutIt(Microsoft.VisualStudio.Package.TokenInfo tokenInfo, ref int state)
		{
			if (parser == null)
			{
				// Looked up lazily and retried on every call while absent; without it no tokens
				// are produced.
				parser = VsHelper.GetUserData(textBuffer, Utils.VsConfigRes.GuidColorizer) as VelneNo.Syntax.ISyntaxParser;
				if (parser == null)
					return false;
			}
			// Reaching the end of the text ends scanning for this source.
			if (startPosition >= textStr.Length)
				return false;
			int tokenLength = 0;
			int next = 0;
			state = parser.ParseText(state, -1, textStr, ref startPosition, ref tokenLength, ref next);
			// A negative next value from the parser means no token was recognized.
			if (next < 0)
				return false;
			tokenInfo.StartIndex = startPosition;
			startPosition += tokenLength;
			// EndIndex is inclusive. Example: start 4, length 3 gives StartIndex 4, EndIndex 6,
			// and the next scan starts at 7.
			tokenInfo.EndIndex = startPosition - 1;
			// Trigger setup
			tokenInfo.Trigger = TokenTriggers.None;
			// Only these four punctuation characters, read at the parser's TokenPosition.X index,
			// set editor triggers.
			switch (textStr[parser.TokenPosition.X])
			{
				case '(': tokenInfo.Trigger |= TokenTriggers.ParameterStart | TokenTriggers.MatchBraces; break;
				case ')': tokenInfo.Trigger |= TokenTriggers.ParameterEnd | TokenTriggers.MatchBraces; break;
				case ',': tokenInfo.Trigger |= TokenTriggers.ParameterNext; break;
				case '.': tokenInfo.Trigger |= TokenTriggers.MemberSelect; break;
			}
			// Token color (Color + Type) setup
			int tokenStyle = ((ICodeSyntaxParser)parser).GetTokenStyle(next);
			// The parser's style code is mapped onto a token type and color; any unlisted code
			// becomes Unknown with plain text color.
			switch (tokenStyle)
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
				default:
					tokenInfo.Type = TokenType.Unknown;
					tokenInfo.Color = TokenColor.Text;
					break;
			}
			return true;
		}

		/// <summary>   
		/// Sets the source for the Scanner at offset position
		/// </summary>
		public void SetSource(string source, int offset)
		{
			this.textStr = source;
			this.startPosition = offset;
		}
		#endregion
	}
}
