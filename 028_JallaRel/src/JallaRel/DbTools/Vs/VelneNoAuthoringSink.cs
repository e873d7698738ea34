/*
 * Supplies the language service's authoring results for one ParseRequest. The TextAuthoringScope
 * constructor does all the work under the lock of the buffer's parser: it reparses, runs code
 * completion for member lists, word completion and parameter tips, finds bracket pairs by scanning
 * the raw text stream, and adds collapsible outline regions from the syntax tree. Completion
 * results are wrapped in DeclarationList or MethodList, which adapt an ICodeCompletionProvider to
 * the indexed Declarations and Methods APIs. GetDeclarations and GetMethods later return these
 * wrappers. GetMatchingToken walks the buffer one character at a time, counting nested delimiters.
 */
using System;
using System.Diagnostics;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Drawing;
using VelneNo.Syntax;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// With a null provider the count is 0, so every lookup below returns its out-of-range default
	/// without touching the provider.
	/// </summary>
	internal class DeclarationList : Declarations
	{
		public DeclarationList(ICodeCompletionProvider provider)
		{
			this.provider = provider;
		}

		public override int GetCount()
		{
			if (this.provider == null)
				return 0;
			else
				return provider.Count;
		}

		public override string GetDescription(int index)
		{
			if (index < 0 || index >= GetCount())
				return "";

			IListMember member = provider[index] as IListMember;
			return member.Description;
		}

		public override string GetDisplayText(int index)
		{
			if (index < 0 || index >= GetCount())
				return "";

			IListMember member = provider[index] as IListMember;
			return member.DisplayText;
		}

		public override int GetGlyph(int index)
		{
			if (index < 0 || index >= GetCount())
				return -1;

			IListMember member = provider[index] as IListMember;
			return member.ImageIndex;
		}

		public override string GetName(int index)
		{
			if (index < 0 || index >= GetCount())
				return "";

			IListMember member = provider[index] as IListMember;
			return member.Name;
		}

#region Fields

		private ICodeCompletionProvider provider;
#endregion
	}

	internal class MethodList : Methods
	{
		public MethodList(ICodeCompletionProvider provider)
		{
			this.provider = provider;
		}

		/// <summary>
		/// This is the name of the first overload, which MethodTip passes to StartName. It needs at
		/// least one entry, and the constructor builds a MethodList only after checking that Count
		/// is above 0.
		/// </summary>
		internal string MethodName
		{
			get
			{
				Debug.Assert(provider.Count > 0);

				return provider[0].Name;
			}
		}

		public override int GetCount()
		{
			if (this.provider == null)
				return 0;
			else
				return provider.Count;
		}

		public override string GetDescription(int index)
		{
			if (index < 0 || index >= GetCount())
				return "";


			return "";
		}

		public override string GetName(int index)
		{
			if (index < 0 || index >= GetCount())
				return "";


			// The label joins the data type and the name with a space; for example, DataType "int"
			// and Name "Count" give "int Count".
			return provider[index].DataType + " " + provider[index].Name;
		}

		public override int GetParameterCount(int index)
		{
			if (index < 0 || index >= GetCount())
				return 0;

			return provider[index].Params.Length;
		}

		public override void GetParameterInfo(int index, int parameter, out string name, out string display, out string description)
		{
			// Both the overload index and the parameter index must be in range. Otherwise all
			// three outputs are empty strings.
			if (index < 0 || index >= GetCount() || parameter < 0 || parameter >= provider[index].Params.Length)
			{
				name = "";
				display = "";
				description = "";
				return;
			}

			ParameterMember param = provider[index].Params[parameter];
			name = param.Name;
			description = param.Description;
			display = param.Text;
		}

		public override string GetType(int index)
		{
			if (index < 0 || index >= GetCount())
				return "";


			return "";
		}

#region Fields

		private ICodeCompletionProvider provider;
#endregion
	}

	internal class TextAuthoringScope : AuthoringScope
	{
		public TextAuthoringScope(ParseRequest req, LanguageService ls)
		{
			// textLines is kept for the text-stream scans in GetMatchingToken and for the
			// line-length checks in AddOutlineRegions.
			req.View.GetBuffer(out textLines);
			this.parser = VsHelper.GetUserData(textLines, VsConfigRes.GuidParser) as ISyntaxParser;
			// Without a parser, authReq stays unset and the scope keeps its empty default lists.
			if (this.parser == null)
				return;

			this.authReq = req;

			lock (this.parser)
			{
				switch (req.Reason)
				{
				case ParseReason.Check:
					// Check only reparses; its visible effect comes from the outline step after
					// the switch.
					this.parser.ReparseText();
					break;
				case ParseReason.MemberSelect:
				case ParseReason.CompleteWord:
				case ParseReason.DisplayMemberList:
					this.parser.ReparseText();
					// MemberSelect and DisplayMemberList ask for ListMembers; only CompleteWord
					// asks for word completion.
					CodeCompletionType type = CodeCompletionType.ListMembers;
					if (req.Reason == ParseReason.CompleteWord)
						type = CodeCompletionType.CompleteWord;

					Point point = new Point(req.Col, req.Line);
					CodeCompletionArgs args = new CodeCompletionArgs();
					args.CompletionType = type;
					this.parser.CodeCompletion(req.Text, point, args);
					// declList is replaced only when the parser wants a list shown and the
					// provider has entries. The provider's images go to the language service so
					// that glyph indexes refer to them.
					if (args.NeedShow && args.Provider != null && args.Provider.Count > 0)
					{
						this.declList = new DeclarationList(args.Provider);
						((BaseLanguageService)ls).ImageList = args.Provider.Images;
					}
					break;
				case ParseReason.HighlightBraces:
				case ParseReason.MatchBraces:
					// -1 means the bracket kind is not yet chosen. The first bracket the scan
					// meets fixes the index (0 for parentheses, 1 for braces, 2 for brackets), and
					// the second call reuses it, so only the same kind can match.
					int nCurDepth = -1;
					char[] startDelimiters = new char[] { '(', '{', '[' };
					char[] endDelimiters = new char[] { ')', '}', ']' };
					TextSpan startToken = new TextSpan();
					TextSpan endToken = new TextSpan();

					startToken.iStartLine = req.Line;
					startToken.iStartIndex = req.Col - 1;

					// Passing true makes the scan step backward, toward the opening bracket.
					// Example: for "f(a)" with the caret at column 4, the scan starts on ')' at
					// column 3, counts it as the starting bracket, and stops at '(' at column 1.
					// The forward call then returns column 3, giving the spans (1..2) and (3..4).
					if (GetMatchingToken(ref startToken.iStartLine,
											ref startToken.iStartIndex,
											startDelimiters,
											endDelimiters,
											0,
											1000,
											true,
											ref nCurDepth))
					{
						endToken.iStartLine = startToken.iStartLine;
						endToken.iStartIndex = startToken.iStartIndex;
						if (GetMatchingToken(ref endToken.iStartLine,
											ref endToken.iStartIndex,
											endDelimiters,
											startDelimiters,
											0,
											1000,
											false,
											ref nCurDepth))
						{
							//  Returns true if matching token was found
							//  We have a match! Sink it so the editor can highlight the matching parentheses.
							//  Matching parentheses must start and a (row, col) and end at the following (row, col).
							//  For (a,b), if the opening parentheses is at position (2,3), the ending parentheses
							//  will end at (2,4).
							startToken.iEndLine = startToken.iStartLine;
							endToken.iEndLine = endToken.iStartLine;

							startToken.iEndIndex = startToken.iStartIndex + 1;
							endToken.iEndIndex = endToken.iStartIndex + 1;

							req.Sink.MatchPair(startToken, endToken, 0);
						}
					}
					break;
				case ParseReason.MethodTip:
					this.parser.ReparseText();
					Point pt = new Point(req.Col, req.Line);
					CodeCompletionArgs completeArgs = new CodeCompletionArgs();
					completeArgs.CompletionType = CodeCompletionType.ParameterInfo;
					this.parser.CodeCompletion(req.Text, pt, completeArgs);
					if (completeArgs.NeedShow && completeArgs.Provider != null && completeArgs.Provider.Count > 0)
					{
						this.methList = new MethodList(completeArgs.Provider);
						((BaseLanguageService)ls).ImageList = completeArgs.Provider.Images;

						// A depth of 0 makes index 0 of each single-character array count, that is
						// '(' and ')'.
						int nDepth = 0;
						TextSpan startTok = new TextSpan();
						TextSpan endTok = new TextSpan();
						TextSpan span = new TextSpan();
						TextSpan curTok = new TextSpan();
						startTok.iStartLine = req.Line;
						// Scanning backward from the character before the caret, each ')' met
						// raises a counter, so a closed inner call is skipped. In "f(g(x), y" the
						// scan passes g's pair and stops at f's '('.
						startTok.iStartIndex= req.Col - 1;

						if (GetMatchingToken(ref startTok.iStartLine,
						             ref startTok.iStartIndex,
									 new char[] { '(' },
									new char[] { ')' },
						             0,
									 1000,
									 true,
									 ref nDepth))
						{
							startTok.iEndLine = startTok.iStartLine;
							// startTok is an empty span at the opening parenthesis.
							startTok.iEndIndex = startTok.iStartIndex;

							endTok.iStartLine = startTok.iStartLine;
							endTok.iStartIndex = startTok.iStartIndex;
							// Scanning forward from '(' skips that first '(' and steps over nested
							// pairs. endTok takes the position where the scan stops, which is the
							// ')' when one is found within 1000 characters.
							GetMatchingToken(ref endTok.iStartLine,
								ref endTok.iStartIndex,
								new char[] { ')' },
								new char[] { '(' },
								0,
								1000,
								false,
								ref nDepth);
							endTok.iEndLine = endTok.iStartLine;
							endTok.iEndIndex = endTok.iStartIndex;

							span.iStartLine = startTok.iStartLine;
							span.iStartIndex = startTok.iStartIndex;
							span.iEndLine = endTok.iStartLine;
							span.iEndIndex = endTok.iStartIndex;

							// The name span runs from the '(' to the ')'.
							this.authReq.Sink.StartName(span, methList.MethodName);

							// Generate Parameter notifications
							this.authReq.Sink.StartParameters(startTok);

							// Get the next parameter
							curTok.iStartLine = startTok.iStartLine;
							curTok.iStartIndex = startTok.iStartIndex;
							// Each comma found going forward is reported as a parameter boundary
							// until a comma lies beyond the closing parenthesis or none is found.
							while (GetMatchingToken(ref curTok.iStartLine,
								ref curTok.iStartIndex,
								new char[] { ',' },
								null,
								0,
								1000,
								false,
								ref nDepth))
							{
								// Check if past the ending parenthesis so we can exit the loop.
								if (curTok.iStartLine > endTok.iEndLine ||
									(curTok.iStartLine == endTok.iEndLine &&
									curTok.iStartIndex > endTok.iEndIndex))
								{
									// Past the closing parenthesis so stop
									break;
								}
								curTok.iEndLine = curTok.iStartLine;
								curTok.iEndIndex = curTok.iStartIndex;

								this.authReq.Sink.NextParameter(curTok);
								// Stepping past the comma keeps the next search from finding the
								// same one again.
								curTok.iStartIndex++;
							}

							this.authReq.Sink.EndParameters(endTok);
						}
					}
					break;
				case ParseReason.None:
				case ParseReason.Autos:
				case ParseReason.CodeSpan:
				case ParseReason.Goto:
					break;
				}

				// Outlining runs for every parse reason whenever the sink asks for hidden regions
				// and the buffer's language preferences enable region processing.
				if (this.authReq.Sink != null && req.Sink.HiddenRegions == true)
				{
					EditorLangPreferences preferences = (EditorLangPreferences)VsHelper.GetUserData(this.textLines, VsConfigRes.GuidLangProperties);
					if (preferences.ProcessRegions)
					{
						this.AddOutlineRegions(this.parser.SyntaxTree.Root, req.Sink);
						req.Sink.ProcessHiddenRegions = true;
					}
				}
			}
		}

		public override string GetDataTipText(int line, int col, out TextSpan span)
		{
			string text = "";
			span = new TextSpan();
			// Only an ICodeSyntaxParser gives tips; otherwise the result is empty text with an
			// empty span. The returned points carry the column as X and the line as Y.
			if (this.parser is ICodeSyntaxParser)
			{
				Point start, end;
				text = ((ICodeSyntaxParser)this.parser).GetTipText(new System.Drawing.Point(col, line), out start, out end);
				span.iStartLine = start.Y;
				span.iStartIndex = start.X;
				span.iEndLine = end.Y;
				span.iEndIndex = end.X;
			}
			return text;
		}

		public override Microsoft.VisualStudio.Package.Declarations GetDeclarations(Microsoft.VisualStudio.TextManager.Interop.IVsTextView view, int line, int col, Microsoft.VisualStudio.Package.TokenInfo info, Microsoft.VisualStudio.Package.ParseReason reason)
		{
			// This returns the list built by the constructor, or the empty default list when no
			// completion was produced.
			return this.declList;
		}

		public override Methods GetMethods(int line, int col, string name)
		{
			return this.methList;
		}

		/// <summary>
		/// Not implements
		/// </summary>
		public override string Goto(Microsoft.VisualStudio.VSConstants.VSStd97CmdID cmd, Microsoft.VisualStudio.TextManager.Interop.IVsTextView textView, int line, int col, out TextSpan span)
		{
			span = new TextSpan();
			string name = "";
			return name;
		}

		/// <summary>
		/// Walks the syntax tree depth-first. Each node flagged Outline yields one collapsed
		/// region, which starts at the node's DeclarationScope attribute position if it has one,
		/// otherwise at the node's start, and ends at the node's end.
		/// </summary>
		void AddOutlineRegions(ISyntaxNode node, AuthoringSink sink)
		{
			if ((node.Options & SyntaxOptions.Outline) != 0)
			{
				ISyntaxAttribute attribute = null;
				Point start = node.Range.StartPoint;
				if (node.HasAttributes)
				{
					foreach (ISyntaxAttribute attr in node.AttributeList)
					{
						if (attr.Name == SyntaxConsts.DeclarationScope)
						{
							start = attr.Position;
							break;
						}
					}
				}
				NewHiddenRegion region = new NewHiddenRegion();
				attribute = node.FindAttribute(SyntaxConsts.OutlineText);
				region.pszBanner = attribute != null ? (string)attribute.Value : "";
				region.iType = 1;    // 1 is collapsible, 0 is frame
				region.dwBehavior = 1;    // 1 user clicks, 2 system expands
				region.dwState = 1;    // 1 is collapsed
				region.dwClient = 0;
				region.tsHiddenText.iStartLine = start.Y;
				region.tsHiddenText.iEndLine = node.Range.EndPoint.Y;
				region.tsHiddenText.iStartIndex = start.X;
				region.tsHiddenText.iEndIndex = node.Range.EndPoint.X;

				int length;
				// Columns past the end of the line are clamped to the line length, but only when
				// GetLengthOfLine succeeds.
				if (this.textLines.GetLengthOfLine(region.tsHiddenText.iStartLine, out length) >= 0 && region.tsHiddenText.iStartIndex > length)
					region.tsHiddenText.iStartIndex = length;

				if (this.textLines.GetLengthOfLine(region.tsHiddenText.iEndLine, out length) >= 0 && region.tsHiddenText.iEndIndex > length)
					region.tsHiddenText.iEndIndex = length;

				// Without banner text, the span-only overload is used.
				if (region.pszBanner == "")
					sink.AddHiddenRegion(region.tsHiddenText);
				else
					sink.AddHiddenRegion(region);
			}
			if (node.HasChildren)
			{
				foreach (ISyntaxNode child in node.ChildList)
					this.AddOutlineRegions(child, sink);
			}
		}

		/// <summary>
		/// Scans the text stream from (currLine, currCol) until it finds a character of
		/// startDelimiters at depth nCurDepth while no nested pairs are open. Passing true for
		/// fForward steps toward the start of the buffer; passing false steps toward the end.
		/// Characters from endDelimiters of the same kind open a nested level. On return currLine
		/// and currCol hold the position where the scan stopped, and the result says whether a
		/// match was found.
		/// </summary>
		bool GetMatchingToken(
			ref int currLine,
			ref int currCol,
			char[] startDelimiters,
			char[] endDelimiters,
			int startCounter,
			int maxCounter,
			bool fForward,
			ref int nCurDepth)
		{
			int nRet = (int)Microsoft.VisualStudio.VSConstants.S_OK;
			IVsTextStream pStream = textLines as IVsTextStream;
			if (pStream == null)
				return false;

			int iCurrentPos;
			int iAdvanceBy;
			int iStreamSize;
			bool bSuccess = false;

			iAdvanceBy = fForward ? -1 : 1;

			//Get a buffer to hold the single character we are going to look at each iteration.
			IntPtr oneCharacter;
			// A small unmanaged buffer receives one UTF-16 character per read, which ReadInt16
			// takes back out.
			oneCharacter = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);

			//Before we start, lock down the buffer so nobody else can modify it.
			nRet = pStream.LockBuffer();
			if (nRet < 0)
				return false;

			try
			{
				// Convert the current line, and column into a stream position
				nRet = pStream.GetPositionOfLineIndex(currLine, currCol, out iCurrentPos);
				System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(nRet);

				nRet = pStream.GetSize(out iStreamSize);
				System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(nRet);

				// iFirst makes an end delimiter at the starting position not count as nesting; it
				// is cleared after the first character.
				int iFirst = 1;

				while ((iCurrentPos >= 0) && (iCurrentPos < iStreamSize))
				{
					nRet = pStream.GetStream(iCurrentPos, 1, oneCharacter);

					//  if FAILED then break
					if (nRet < 0)
						break;

					// To make this easier to follow, convert our unmanaged info.
					int iRelOpBraces;
					char theChar = (char)System.Runtime.InteropServices.Marshal.ReadInt16(oneCharacter);

					bool fIsStart = this.IsDelimiter(theChar, startDelimiters, out iRelOpBraces);

					if (fIsStart)
					{
						//Ignore matching start tokens at the start position
						if (nCurDepth == -1)
						{
							nCurDepth = iRelOpBraces;
						}

						if (nCurDepth == iRelOpBraces)
						{
							// A counter above 0 means nested pairs are still open, and each
							// matching start delimiter closes one.
							if (startCounter > 0)
							{
								// Not the exact one that we are looking for,
								// decrement counter.
								startCounter--;
							}
							else
							{
								// Else, we found the char we are looking for.
								bSuccess = true;
								break;
							}
						}
					}
					else
					{
						// { and } look for another } to increment depth, ignoring a match at the starting depth char
						bool fIsEnd = this.IsDelimiter(theChar, endDelimiters, out iRelOpBraces);
						if (fIsEnd)
						{
							if (nCurDepth == -1)
								nCurDepth = iRelOpBraces;

							// If the (), {}, or [] matches add to increment counter
							if (nCurDepth == iRelOpBraces)
							{
								// Eat the first one
								if (iFirst == 1)
								{
									iFirst = 0;
								}
								else
								{
									startCounter++;
								}
							}
						}
					}

					// Chars put us past max counter, exit
					if (maxCounter > 0)
					{
						if (--maxCounter == 0)
						{
							break;
						}
					}

					iFirst = 0;
					iCurrentPos += iAdvanceBy;
				}

				//Convert our position back into a line and column
				nRet = pStream.GetLineIndexOfPosition(iCurrentPos, out currLine, out currCol);
				System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(nRet);
			}
			catch
			{

			}
			finally
			{
				// To be good citizens, make sure we unlock the buffer.
				nRet = pStream.UnlockBuffer();
				System.Runtime.InteropServices.Marshal.FreeHGlobal(oneCharacter);
			}

			return bSuccess;
		}

		/// <summary>
		///  Utility method to determine if a given character is contained
		///  in the list of delimiters, and returns delimiter array index
		///  so you can find out what the delimiter is...
		/// </summary>
		bool IsDelimiter(char charToTest, char[] delimiters, out int iDepthIndex)
		{
			if (delimiters != null)
			{
				for (iDepthIndex = 0; iDepthIndex < delimiters.Length; ++iDepthIndex)
				{
					if (charToTest == delimiters[iDepthIndex])
						return true;
				}
			}
			// -1 signals no match; callers compare the index against nCurDepth.
			iDepthIndex = -1;
			return false;
		}

		#region Fields

		ISyntaxParser parser;
		IVsTextLines textLines;
		/// <summary>
		/// The defaults are built over a null provider, so GetDeclarations and GetMethods return
		/// empty lists when the constructor produced nothing.
		/// </summary>
		DeclarationList declList = new DeclarationList(null);
		MethodList methList = new MethodList(null);
		ParseRequest authReq;
		#endregion
	}
}
