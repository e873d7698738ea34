using System;
using System.Collections;
using System.Drawing;
using System.Diagnostics;

using VelneNo.Syntax;
using VelneNo.Editor;
using VelneNo.Common;
using VelneNo.Syntax.Controls;

using JallaRel.XUtils;
using JallaRel.XEditors;
using JallaRel.DbTools.Utils;
using System.Collections.Generic;

namespace JallaRel.DbTools.IntelliSense
{
#if PARAMINFO_024
    // Left out where the MySQL part builds this file: its ContextRangeSigns.cs holds ParamInfo, the same class
    // with the fields the completion repository reads (Method, Display, Methods).
    #region Class Parameters Info 
    [DebuggerDisplay("{MethodName}")]
    internal class ParamInfo
	{
		#region Variables
		private string methodName;
		private int paramIndex;
		private int brackets;
		private Point start;
		private Point end;
		#endregion

		#region Constructors
		public ParamInfo(string methodName, int paramIndex, int brackets,
			Point start, Point end)
		{
			//validate
			MiscUtils.ValidateArgument("methodName", methodName);

			//assign values
			this.methodName = methodName;
			this.paramIndex = paramIndex;
			this.brackets = brackets;
			this.start = start;
			this.end = end;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The name of method.
		/// </summary>
		public string MethodName
		{
			get
			{
				return this.methodName;
			}
		}

		/// <summary>
		/// The paramater index at caret position.
		/// </summary>
		public int ParamIndex
		{
			get
			{
				return this.paramIndex;
			}
			set
			{
				this.paramIndex = value;
			}
		}

		/// <summary>
		/// The brackets count.
		/// </summary>
		public int Brackets
		{
			get
			{
				return this.brackets;
			}
		}

		/// <summary>
		/// The start position of code completion.
		/// </summary>
		public Point Start
		{
			get
			{
				return this.start;
			}
		}

		/// <summary>
		/// The end position of code completion.
		/// </summary>
		public Point End
		{
			get
			{
				return this.end;
			}
			set
			{
				this.end = value;
			}
		}
		#endregion
	}

	#endregion
#endif

	#region Class CodeCompletionInfo
	/// <summary>
	/// Summary description for CodeCompletionInfo.
	/// </summary>
	internal class CodeCompletionInfo
	{
		#region Constants
		/// <summary>
		/// Raw token codes compared against parser.Token; they must match the codes the SQL parser
		/// emits.
		/// </summary>
		private const int QuotedNameToken = 15;
		private const int ScanStopToken = 14;
		private const int KeepNameToken = 2;
		#endregion

		#region Variables
		private SqlSyntaxParser parser;
		private CodeCompletionArgs completionArgs;
		private SqlSyntaxNode node;
		private string name = string.Empty;
		private string filter = string.Empty;
		private string lastToken = string.Empty;
		private int wordsCount = 0;
		private bool append = false;
		private Point start;
		private Point end;
		private Point position;
        private CaretPlace caretPlace;
		private int complexity;
		private Point lastTokenPos = new Point(-1, -1);
		//methods info
        private Stack paramStack;
		private ParamInfo[] methods;
		private ParamInfo parametr;
		private int brackets = -1;
		#endregion

		#region Constructors
		/// <summary>
		/// Start and end begin at the caret, so an empty selection range is the default when no
		/// token moves them.
		/// </summary>
		public CodeCompletionInfo(SqlSyntaxParser parser, Point position)
		{
			this.parser = parser;
			this.position = position;
            this.start = this.position;
            this.end = this.position;
			caretPlace = parser.GetCaretPlace(position);
		}

		public CodeCompletionInfo(SqlSyntaxParser parser, Point position,
			CodeCompletionArgs completionArgs) : this(parser, position)
		{
			this.completionArgs = completionArgs;
		}
		#endregion

		#region Properties
		public int Complexity
		{
			get
			{
				return this.complexity;
			}
		}

		public string CurrentName
		{
			get
			{
				return this.name;
			}
		}
		
		public Point End
		{
			get
			{
				return this.end;
			}
		}

		public string Filter
		{
			get
			{
				return this.filter;
			}
		}

		public ParamInfo[] Methods
		{
			get
			{
				return this.methods;
			}
		}

		public SqlSyntaxNode Node
		{
			get
			{
				return this.node;
			}
		}

		public SqlSyntaxParser Parser
		{
			get
			{
				return this.parser;
			}
		}

		public Point Start
		{
			get
			{
				return this.start;
			}
		}

		public int WordsCount
		{
			get
			{
				return this.wordsCount;
			}
		}
		#endregion

		#region Methods
		public void Finish()
		{
			if (this.paramStack != null && this.paramStack.Count > 0)
			{
				GetMethods();
			}
		}

		public void ProcessToken()
		{
			// Skips repeated calls for the same token position, so counters such as wordsCount and
			// brackets are not advanced twice for one token.
			if (completionArgs == null || parser.TokenPosition == lastTokenPos)
			{
				return;
			}

			if (completionArgs.CompletionType == CodeCompletionType.Member ||
				completionArgs.CompletionType == CodeCompletionType.SuggestMember ||
				completionArgs.CompletionType == CodeCompletionType.Global)
			{
				ProcessMemberToken();
			}
			else if (completionArgs.CompletionType == CodeCompletionType.Argument)
			{
				GetParamInfoToken();
			}

			lastTokenPos = parser.TokenPosition;
		}

		public void QuickInfo()
		{
            node = parser.FindNode(this.position, false) as SqlSyntaxNode;
			if (node == null)
			{
				return;
			}

			// Rescans from the start of the node enclosing the caret so a dotted name can be
			// rebuilt up to the caret.
			parser.Reset(node.Range.StartPoint.Y, node.Range.StartPoint.X, 0);

			int token;
			CaretPlace bottom;
			while ((token = parser.NextToken()) > -1)
			{
				bottom = parser.GetCaretPlace(this.position);
				// Scanning stops once the parser reports the token is no longer placed relative to
				// the caret.
				if (bottom == CaretPlace.Unknown)
				{
					break;
				}

				if (token == SqlConst.Identifier || SqlKeywords.IsKeyword(token))
				{
					if (append == true || this.name == string.Empty)
					{
						start = parser.TokenPosition;
					}

					// After an identifier or keyword the name restarts from this token; after a
					// dot the token is appended, so "a", ".", "b" yields "a.b".
					this.name = (append == true ? parser.TokenString : this.name +
						parser.TokenString);
					this.end = parser.CurrentTokenEndPoint;
                    append = true;
                }
                else if (token == SqlConst.Dot)
				{
					// A dot right at the caret ends the scan, keeping the name read before it.
					if (bottom == CaretPlace.OnTokenStart)
					{
						break;
					}
					this.name = (append ? this.name + parser.TokenString : string.Empty);
					append = false;
                }
                else if (token == SqlConst.Space)
                {
                    continue;
                }
				else
				{
					this.name = string.Empty;
					append = false;
				}

			}
			//validate name
			this.name = (this.name == string.Empty ? null : this.name);
		}
		#endregion

		#region Private Methods
		#region Methods Parameters

		/// <summary>
		/// Get methods information
		/// </summary>
		private void GetMethods()
		{
			//init array
			this.methods = new ParamInfo[this.paramStack.Count];
			// Stack.CopyTo writes top first, so methods[0] is the innermost open call and later
			// entries are outer calls.
			this.paramStack.CopyTo(methods, 0);
			this.paramStack = null;
			//compute parameter info
			int index = 0;
			ParamInfo param = methods[index];
            int token = parser.NextToken();
			while (param != null && token > -1 && 
				token != SqlSyntaxScheme.Instance.StatementDelimiter &&
				token != ScanStopToken)
			{
				if (token == SqlConst.RightBracket)
				{
					this.brackets--;
					// A closing bracket that drops the depth below the level where a call was
					// opened ends that call; the next outer call is then scanned.
					if (this.brackets < param.Brackets)
					{
						param.End = parser.TokenPosition;
						param = ++index < methods.Length ? methods[index] : null;
					}
				}
				else if (token == SqlConst.LeftBracket)
				{
					brackets++;
				}
				token = parser.NextToken();
			}

			// Calls left open when the scan hits the end, a statement delimiter or the stop token
			// all end at the last token position.
			while (param != null)
			{
				param.End = parser.TokenPosition;
				param = ++index < methods.Length ? methods[index] : null;
			}
		}

		/// <summary>
		/// Process param information when token is params
		/// </summary>
		private void GetParamInfoToken()
		{
			//init
			int tkn = parser.Token;
			CaretPlace place = parser.GetCaretPlace(this.position);
			bool reset = true;

			if (tkn == SqlConst.Identifier || SqlKeywords.IsKeyword(tkn))
			{
				// A null name (after a dot with nothing before it) or a finished word starts a new
				// name here.
				if (append == true || this.name == null)
				{
					this.name = parser.TokenString;
					start = parser.TokenPosition;
				}
				else
				{
					if (this.name == string.Empty)
					{
						start = parser.TokenPosition;
					}
					this.name += parser.TokenString;
				}
				append = true;
				reset = false;
			}
			else if (tkn == SqlConst.Dot)
			{
				if (append == true)
				{
					this.name += parser.TokenString;
				}
				else
				{
					this.name = null;
				}
				append = false;
				reset = false;
			}
			else if (tkn == SqlConst.LeftBracket)
			{
				//paramter stack
				this.brackets += 1;
				// A call is recorded only when the bracket is at or before the caret and a name
				// precedes it, giving a call like "f(" a ParamInfo at parameter 0.
				if ((place == CaretPlace.AfterToken ||
					place == CaretPlace.OnToken) &&
					this.name != null && this.name != string.Empty)
				{
					// display param info
					this.parametr = new ParamInfo(this.name, 0, this.brackets,
						parser.TokenPosition, this.start);
					if (this.paramStack == null)
					{
						this.paramStack = new Stack();
					}
					this.paramStack.Push(this.parametr);
				}
			}
			else if (tkn == SqlConst.RightBracket)
			{
				// Leaving a call before the caret pops it and makes the enclosing call current, if
				// any.
				if (place == CaretPlace.AfterToken ||
					place == CaretPlace.OnToken)
				{
					// display param info
					if (this.parametr != null &&
						this.parametr.Brackets == this.brackets)
					{
						// pop last one
						this.paramStack.Pop();
						this.parametr = this.paramStack.Count > 0 ?
							this.paramStack.Peek() as ParamInfo : null;
					}
				}
				// Depth drops on every closing bracket, even ones after the caret, so depth stays
				// balanced for GetMethods.
				this.brackets -= 1;
			}
			else if (tkn == SqlConst.Comma)
			{
				// Only commas directly inside the current call count; "f(a, g(b, c)" leaves f at
				// parameter 1.
				if ((place == CaretPlace.AfterToken ||
					place == CaretPlace.OnToken) &&
					this.parametr != null &&
					this.parametr.Brackets == this.brackets)
				{
					this.parametr.ParamIndex++;
				}
			}
			else if (tkn == SqlConst.Space)
			{
				reset = false;
			}

			// Any other token breaks the dotted name, so the next identifier starts fresh.
			if (reset)
			{
				//default values
				this.name = string.Empty;
				this.append = false;
			}
		}

		/// <summary>
		/// Process token when member status display, suggest member and
		/// global completions
		/// </summary>
		private void ProcessMemberToken()
		{
			//readlly setting stuff
            int tkn = parser.Token;
			// Computed from the caret place of the previous token before it is overwritten below.
			bool selection = (this.append == true &&
                caretPlace == CaretPlace.AfterToken);

			//set caret place
            caretPlace = parser.GetCaretPlace(this.position);

			if (tkn == QuotedNameToken)
			{
				this.lastToken = parser.TokenString;
				if (caretPlace == CaretPlace.AfterToken)
				{
					this.wordsCount++;
				}
				if (caretPlace == CaretPlace.OnToken)
				{
					this.filter = this.lastToken;
					start = parser.TokenPosition;
					this.end = parser.CurrentTokenEndPoint;
				}
				else
				{
					// When the caret is not on the token the replace range collapses to the caret.
					start = this.end = this.position;
				}
				// selection?
				if (append == true)
				{
					this.name = string.Empty;
					complexity = 0;
				}
				append = true;
			}
			else if (tkn == SqlConst.Identifier)
			{
				this.lastToken = parser.TokenString;
				if (caretPlace == CaretPlace.AfterToken)
				{
					this.wordsCount++;
				}
				// With the caret on an identifier and the member-access key typed, no name is
				// offered.
				if (caretPlace == CaretPlace.OnToken && 
					this.completionArgs.KeyChar == SqlSyntaxScheme.Instance.MemberAccess)
				{
					this.name = null;
					complexity = 0;
					return;
				}

				if (caretPlace == CaretPlace.OnToken)
				{
					this.filter = this.lastToken;
					start = parser.TokenPosition;
					this.end = parser.CurrentTokenEndPoint;
				}
				else
				{
					start = this.end = this.position;
				}
				if (append == true)
				{
					this.name = string.Empty;
					complexity = 0;
				}
				append = true;
			}
			else if (SqlKeywords.IsKeyword(tkn))
			{
				//reset again
				this.lastToken = parser.TokenString;
				//save
				if (caretPlace == CaretPlace.AfterToken)
				{
					this.wordsCount++;
				}
                if (caretPlace == CaretPlace.OnToken && this.completionArgs.KeyChar == SqlSyntaxScheme.Instance.MemberAccess)
                {
                    this.name = null;
                    complexity = 0;
                    return;
                }
                if (caretPlace == CaretPlace.OnToken)
				{
					//filter
					this.filter = this.lastToken;
					start = parser.TokenPosition;
					this.end = parser.CurrentTokenEndPoint;
				}
				else
				{
					start = this.end = this.position;
				}
				// selection?
				if (append == true)
				{
					this.name = string.Empty;
					complexity = 0;
				}
				append = true;
			}
            else if (tkn == SqlConst.Dot &&
                (caretPlace == CaretPlace.AfterToken || 
                caretPlace == CaretPlace.OnToken))
			{
				if (this.append == true)
				{
					// Complexity counts dotted parts: the first dot gives 1 and name becomes the
					// last token; each further dot appends ".token", so "a.b." gives "a.b" with
					// complexity 2.
					this.complexity = this.name == null ||
						this.name == string.Empty ? 1 : this.complexity + 1;
					this.name = this.complexity == 1 ? this.lastToken :
						string.Format("{0}{1}{2}", this.name, SqlSyntaxScheme.Instance.MemberAccess,
						this.lastToken);
				}
				else
				{
					// last token not identifier
					this.name = null;
					this.complexity = 0;
				}
				this.filter = string.Empty;
				start = this.position;
				this.end = this.position;
				append = false;
			}
			else if (selection)
			{
				// selection
				this.name = this.name == null && tkn != KeepNameToken ? null : string.Empty;
				this.complexity = 0;
				this.filter = string.Empty;
				start = this.end = this.position;
				append = false;
			}
		}

		#endregion
		#endregion
    } //class CodeCompletionInfo
    #endregion
} //JallaRel.DbTools.IntelliSense
