/*
 * Answers the editor's parse requests for one text view. The constructor runs once per request: it
 * takes the parser stored in the buffer's user data and, holding a lock on it, fills completion
 * declarations, method tips, brace pairs or outlining regions depending on the request reason. The
 * results are kept in fields that the Get* overrides later return. Brace and parameter positions
 * come from FindNext, a character-by-character scan of the locked buffer that tracks bracket
 * nesting, with IsEqual reporting which bracket kind a character is. Outlining walks the syntax
 * tree recursively through AddHiddenRegion.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

using VelneNo.Syntax;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Utils;
using TokenInfo = Microsoft.VisualStudio.Package.TokenInfo;
using HIDDEN_REGION_TYPES = Microsoft.VisualStudio.TextManager.Interop.HIDDEN_REGION_TYPE;
using HIDDEN_REGION_STATES = Microsoft.VisualStudio.TextManager.Interop.HIDDEN_REGION_STATE;

internal class CodeAuthoringScope : AuthoringScope
{
	public CodeAuthoringScope(ParseRequest request, LanguageService serv)
	{
		CodeCompletionArgs data;
		request.View.GetBuffer(out buffer);
		// Without a parser on the buffer the constructor returns early, so request stays null and
		// declarations and methods keep their empty initial instances.
		parser = VsHelper.GetUserData(buffer, VsConfigRes.GuidParser) as ISyntaxParser;
		if(parser == null)
			return;

		this.request = request;

		// The lock serializes reparsing and syntax tree reads with any other code that locks the
		// same parser object.
		lock(parser)
		{
			switch(request.Reason)
			{
			case ParseReason.MemberSelect:
			case ParseReason.CompleteWord:
			case ParseReason.DisplayMemberList:
				parser.ReparseText();
				Point p = new Point(request.Col, request.Line);
				data = new CodeCompletionArgs();
				// Only CompleteWord asks for word completion; MemberSelect and DisplayMemberList
				// both ask for a member list.
				data.CompletionType = (request.Reason == ParseReason.CompleteWord ? CodeCompletionType.CompleteWord : CodeCompletionType.ListMembers);
				parser.CodeCompletion(request.Text, p, data);
				// The declarations field is replaced only when the parser produced a non-empty
				// list it wants shown; otherwise the empty instance from the field initializer
				// stays.
				if(data.NeedShow && data.Provider != null && data.Provider.Count != 0)
				{
					declarations = new CompletionDeclarations(data.Provider);
					((BaseLanguageService)serv).ImageList = (System.Windows.Forms.ImageList)data.Provider.Images;
				}
				break;
			case ParseReason.HighlightBraces:
			case ParseReason.MatchBraces:
				// A level of -1 lets FindNext fix the bracket kind from the first bracket it
				// meets. The two arrays are index-aligned, so index 0 pairs '(' with ')'.
				int level = -1;
				char[] lefts = new char[] {  '(', '{', '[' }, rights = new char[] { ')', '}', ']' };
				TextSpan leftPair = new TextSpan(), rightPair = new TextSpan();

				leftPair.iStartLine = request.Line;
				// Col - 1 starts the scan on the character left of the caret. For example, with
				// the caret after ')' in "f(a)" the scan starts on that ')' at index 3. Scanning
				// backward, the ')' sets level 0 without counting as nesting, and the '(' at index
				// 1 is found.
				leftPair.iStartIndex = request.Col - 1;
				if(FindNext(ref leftPair.iStartLine, ref leftPair.iStartIndex, lefts, rights, 0, 1000, true, ref level))
				{
					rightPair.iStartLine = leftPair.iStartLine;
					rightPair.iStartIndex = leftPair.iStartIndex;
					// The forward scan starts on the opening bracket just found, which FindNext
					// does not count because it is the first character. The scan stops at the
					// closing bracket of the same kind at the same depth.
					if(FindNext(ref rightPair.iStartLine, ref rightPair.iStartIndex, rights, lefts, 0, 1000, false, ref level))
					{
						leftPair.iEndLine = leftPair.iStartLine;
						rightPair.iEndLine = rightPair.iStartLine;
						// Each span covers exactly one character.
						leftPair.iEndIndex = leftPair.iStartIndex + 1;
						rightPair.iEndIndex = rightPair.iStartIndex + 1;
						request.Sink.MatchPair(leftPair, rightPair, 0);
					}
				}
				break;
			case ParseReason.MethodTip:
				parser.ReparseText();
				p = new Point(request.Col, request.Line);
				data = new CodeCompletionArgs();
				data.CompletionType = CodeCompletionType.ParameterInfo;
				parser.CodeCompletion(request.Text, p, data);
				if(data.NeedShow && data.Provider != null && data.Provider.Count != 0)
				{
					methods = new CompletionMethods(data.Provider);
					((BaseLanguageService)serv).ImageList = (System.Windows.Forms.ImageList)data.Provider.Images;

					// A level of 0 restricts all of the following scans to parentheses.
					int level2 = 0;
					TextSpan pair = new TextSpan(), span = new TextSpan(), left = new TextSpan(), right = new TextSpan();

					left.iStartLine = request.Line;
					left.iStartIndex = request.Col - 1;
					if(FindNext(ref left.iStartLine, ref left.iStartIndex, new char[] { '(' }, new char[] { ')' }, 0, 1000, true, ref level2))
					{
						left.iEndLine = left.iStartLine;
						left.iEndIndex = left.iStartIndex;
						right.iStartLine = left.iStartLine;
						right.iStartIndex = left.iStartIndex;
						// The result is not checked, so right takes whatever position the scan
						// leaves in it.
						FindNext(ref right.iStartLine, ref right.iStartIndex, new char[] { ')' }, new char[] { '(' }, 0, 1000, false, ref level2);
						right.iEndLine = right.iStartLine;
						right.iEndIndex = right.iStartIndex;

						pair.iStartLine = left.iStartLine;
						pair.iStartIndex = left.iStartIndex;
						pair.iEndLine = right.iEndLine;
						pair.iEndIndex = right.iEndIndex;
						request.Sink.StartName(pair, methods.GetFirstMemberName());
						request.Sink.StartParameters(left);
						span.iStartLine = left.iStartLine;
						span.iStartIndex = left.iStartIndex;
						// Each comma after the '(' is reported as a parameter separator. With no
						// disallowed array, nesting is not tracked, so commas inside inner
						// parentheses are reported too.
						while(FindNext(ref span.iStartLine, ref span.iStartIndex, new char[] { ',' }, null, 0, 1000, false, ref level2))
						{
							// Commas past the closing parenthesis lie outside this call, so the
							// loop stops there.
							if(span.iStartLine > right.iEndLine || span.iStartLine == right.iEndLine && span.iStartIndex > right.iEndIndex)
								break;
							span.iEndLine = span.iStartLine;
							span.iEndIndex = span.iStartIndex;
							request.Sink.NextParameter(span);
							// Stepping past the comma keeps the next scan from finding the same
							// comma again.
							span.iStartIndex++;
						}
						request.Sink.EndParameters(right);
					}
				}
				break;
			case ParseReason.Check:
				parser.ReparseText();
				break;
			case ParseReason.None:
				break;
			case ParseReason.Autos:
				break;
			case ParseReason.CodeSpan:
				break;
			case ParseReason.Goto:
				break;
			}

			// Outlining regions are produced only when the sink asks for them and the buffer's
			// language properties enable the navigation bar.
			if(request.Sink != null && request.Sink.HiddenRegions)
			{
				LanguageProperties props = (LanguageProperties)VsHelper.GetUserData(buffer, VsConfigRes.GuidLangProperties);
				if(props.EnableNavigationBar)
				{
					
					AddHiddenRegion(parser.SyntaxTree.Root, request.Sink);
					request.Sink.ProcessHiddenRegions = true;
				}
			}
		}
	}

	/// <summary>
	/// Asks a code parser for tip text at Point(col, line); in these Points X is the column and Y
	/// the line. If the parser is not an ICodeSyntaxParser, the method returns an empty string and
	/// an empty span.
	/// </summary>
	public override string GetDataTipText(int line, int col, out TextSpan span)
	{
		string text = string.Empty;
		span = new TextSpan();
		if(parser is ICodeSyntaxParser)
		{
			Point startp, endp;
			text = (parser as ICodeSyntaxParser).GetTipText(new Point(col, line), out startp, out endp);
			span.iStartLine = startp.Y;
			span.iStartIndex = startp.X;
			span.iEndLine = endp.Y;
			span.iEndIndex = endp.X;
		}
		return text; ;
	}

	/// <summary>
	/// Returns whatever the constructor stored; the position and reason arguments are not
	/// consulted.
	/// </summary>
	public override Declarations GetDeclarations(IVsTextView view, int line, int col, TokenInfo info, ParseReason reason)
	{
		return declarations;
	}

	public override Methods GetMethods(int line, int col, string name)
	{
		return methods;
	}

	/// <summary>
	/// Always returns an empty string and an empty span.
	/// </summary>
	public override string Goto(VSConstants.VSStd97CmdID cmd, IVsTextView textView, int line, int col, out TextSpan span)
	{
		span = new TextSpan();
		return string.Empty;
	}

	/// <summary>
	/// Adds one collapsible, initially expanded region for each node whose Options has the 8 bit
	/// set. It then recurses depth-first into the children, so nested nodes get nested regions.
	/// </summary>
	private void AddHiddenRegion(ISyntaxNode node, AuthoringSink sink)
	{	
		//outline
		if(((int)node.Options & 8) != 0)
		{	
			// The region starts at the DeclarationScope attribute's position when the node has
			// one, otherwise at the node's range start.
			Point p = node.Range.StartPoint;
			if(node.HasAttributes)
			{
				foreach(ISyntaxAttribute attr in node.AttributeList)
				{
					if(attr.Name == SyntaxConsts.DeclarationScope)
					{
						p = attr.Position;
						break;
					}
				}
			}
			
			NewHiddenRegion info = new NewHiddenRegion();
			ISyntaxAttribute attr1 = node.FindAttribute(SyntaxConsts.OutlineText);
			info.pszBanner = (attr1 == null ? string.Empty : (string)attr1.Value);
			info.iType = (int)HIDDEN_REGION_TYPES.hrtCollapsible;
			info.dwBehavior = (uint)HIDDEN_REGION_BEHAVIOR.hrbClientControlled;
			info.dwState = (int)HIDDEN_REGION_STATES.hrsExpanded;
			info.dwClient = IntPtr.Zero;
			info.tsHiddenText.iStartLine = p.Y;
			info.tsHiddenText.iEndLine = node.Range.EndPoint.Y;
			info.tsHiddenText.iStartIndex = p.X;
			info.tsHiddenText.iEndIndex = node.Range.EndPoint.X;
			
			int count;
			// Indices past the end of their line are clamped to the line length. If the length
			// query fails, the index is left unchanged.
			if(buffer.GetLengthOfLine(info.tsHiddenText.iStartLine, out count) >= 0 && info.tsHiddenText.iStartIndex > count)
				info.tsHiddenText.iStartIndex = count;
			if(buffer.GetLengthOfLine(info.tsHiddenText.iEndLine, out count) >= 0 && info.tsHiddenText.iEndIndex > count)
				info.tsHiddenText.iEndIndex = count;
			// Without banner text, the span-only overload is used.
			if(info.pszBanner == string.Empty)
				sink.AddHiddenRegion(info.tsHiddenText);
			else
				sink.AddHiddenRegion(info);
			
		}
		if(node.HasChildren)
		{
			foreach(ISyntaxNode child in node.ChildList)
				AddHiddenRegion(child, sink);
		}
	}

	/// <summary>
	/// Scans one character at a time from (line, col), backward or forward, for a character in
	/// matches of the bracket kind given by level, examining at most times characters. A same-kind
	/// character from disalble raises ignored, and each same-kind match lowers ignored before one
	/// can succeed, so nested pairs are skipped. The first character examined never counts as
	/// nesting. On exit, line and col are set to where the scan stopped.
	/// </summary>
	private bool FindNext(ref int line, ref int col, char[] matches, char[] disalble, int ignored, int times, bool backward, ref int level)
	{
		IVsTextStream txt = buffer as IVsTextStream;
		if(txt == null)
			return false;

		int hr, ch;
		bool find = false;
		int delta = backward ? -1 : 1, len;
		// A one-int unmanaged buffer receives each character that GetStream reads.
		IntPtr pos = Marshal.AllocHGlobal(sizeof(int));
		hr = txt.LockBuffer();
		if(hr < 0)
			return false;
		try
		{
			hr = txt.GetPositionOfLineIndex(line, col, out ch);
			// A failed HRESULT throws here; the empty catch swallows the exception and the method
			// returns false.
			Marshal.ThrowExceptionForHR(hr);
			hr = txt.GetSize(out len);
			Marshal.ThrowExceptionForHR(hr);

			bool lv = true;
			while(ch >= 0 && ch < len)
			{
				hr = txt.GetStream(ch, 1, pos);
				if(hr < 0)
					break;
				int i;
				char c = (char)Marshal.ReadInt16(pos);
				if(IsEqual(c, matches, out i))
				{
					// When the caller passed -1, the first matching character fixes the bracket
					// kind.
					if(level == -1)
						level = i;
					if(level == i)
					{
						if(ignored > 0)
						{
							--ignored;
						}
						else
						{
							find = true;
							break;
						}
					}
				}
				else if(IsEqual(c, disalble, out i) && (level == -1 || level == i))
				{
					level = i;
					if(lv)
						lv = false;
					else
						++ignored;
				}

				lv = false;
				// A times value of zero or less means the scan has no limit.
				if(times > 0 && --times == 0)
					break;
				ch += delta;
			}

			hr = txt.GetLineIndexOfPosition(ch, out line, out col);
			Marshal.ThrowExceptionForHR(hr);
		}
		catch
		{
		}
		finally
		{
			hr = txt.UnlockBuffer();
			Marshal.FreeHGlobal(pos);
		}
		return find;
	}

	/// <summary>
	/// Returns the index of c in arr through level, or -1 when arr is null or does not contain c.
	/// That index is what ties an opening bracket to its partner in the parallel arrays.
	/// </summary>
	private bool IsEqual(char c, char[] arr, out int level)
	{
		if(arr != null)
		{
			level = 0;
			while(level < arr.Length)
			{
				if(c == arr[level])
					return true;
				++level;
			}
		}
		level = -1;
		return false;
	}

	private ISyntaxParser parser;
	private IVsTextLines buffer;
	private ParseRequest request;
	/// <summary>
	/// Both fields start with a null provider, so the Get* overrides never return null, even when
	/// no completion ran.
	/// </summary>
	private CompletionDeclarations declarations = new CompletionDeclarations(null);
	private CompletionMethods methods = new CompletionMethods(null);
}
