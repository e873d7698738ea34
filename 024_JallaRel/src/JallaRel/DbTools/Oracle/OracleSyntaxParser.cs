/*
 * Extends the base SQL parser with PL/SQL handling at two levels. Lexer procedures, registered per
 * lexer state, recognise program labels, REM-style line comments, command arguments that continue
 * across lines, and wrapped source. These procedures share the base lexer's State, source and
 * currentPos. Parse handlers registered in InitParser are keyed by token or completion kind. They
 * walk tokens with NextToken, PeekToken and CheckEnd, create child nodes, and register local
 * completions (tables, aliases, variables, parameters) for code completion. The CodeBlockStart
 * field carries a method's start point from the spec or body scan into ParseMethod.
 */
using System;
using System.Collections;
using System.Drawing;
using VelneNo.Syntax;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.ServiceManager;

namespace JallaRel.DbTools.Oracle
{
	/// <summary>
	/// PLSQL语法分析器
	/// </summary>
	internal sealed class OracleSyntaxParser : SqlSyntaxParser
	{
		/// <summary>
		/// Lexer state numbers read and written through State. StateCommandArgument and
		/// StateCommandContinued fall back to StateDefault on an empty line (ParseText) or when
		/// lines were skipped (UpdateLine).
		/// </summary>
		private const int StateDefault = 0;
		private const int StateLabelOpened = 3;
		private const int StateLabelNamed = 4;
		private const int StateCommandDone = 5;
		private const int StateCommandArgument = 6;
		private const int StateCommandContinued = 8;
		private const int StateWrapped = 10;

		/// <summary>
		/// Token ids produced by the lexer procedures below and compared by the parse handlers.
		/// TokenLabelBegin and TokenLabelEnd bracket a program label, and TokenSlash is a lone
		/// program delimiter ending its line.
		/// </summary>
		private const int TokenIdentifier = 1;
		private const int TokenComment = 4;
		private const int TokenLabelName = 6;
		private const int TokenUnknown = 12;
		private const int TokenSlash = 14;
		private const int TokenLabelBegin = 16;
		private const int TokenLabelEnd = 17;
		private const int TokenDot = 100;
		private const int TokenBracketLeft = 101;
		private const int TokenBracketRight = 102;
		private const int TokenComma = 104;
		private const int TokenMinus = 105;
		private const int TokenCommand = 111;
		private const int TokenVariable = 50397342;

		/// <summary>
		/// Keyword token ids as the base lexer reports them. They serve both as keys in the handler
		/// tables filled in InitParser and as stop tokens in the parse loops.
		/// </summary>
		private const int KeywordAs = 25165971;
		private const int KeywordFrom = 25166243;
		private const int KeywordInto = 25166315;
		private const int KeywordIs = 25166318;
		private const int KeywordOn = 25166500;
		private const int KeywordPublic = 25166578;
		private const int KeywordTable = 26215352;
		private const int KeywordUsing = 16778263;
		private const int KeywordJoin = 16777715;
		private const int KeywordRef = 16778079;
		private const int KeywordWrapped = 16778291;
		private const int KeywordRem = 33620764;
		private const int KeywordRemark = 33620765;
		private const int KeywordSelect = 62915421;
		private const int KeywordWith = 58721328;
		private const int KeywordBegin = 46268589;
		private const int KeywordDeclare = 46268726;
		private const int KeywordLoop = 46268953;
		private const int KeywordException = 46137714;
		private const int KeywordFor = 46137755;
		private const int KeywordOpen = 46138025;
		private const int KeywordPragma = 46138082;
		private const int KeywordReturn = 46138163;
		private const int KeywordWhile = 46138414;
		private const int KeywordThen = 12714952;
		private const int KeywordConstant = 12583168;
		private const int KeywordEnd = 12583275;
		private const int KeywordRecord = 12583685;
		private const int KeywordCursor = 13631775;
		private const int KeywordFunction = 13631910;
		private const int KeywordProcedure = 13632239;
		private const int KeywordSubtype = 13632417;
		private const int KeywordType = 13632501;

		/// <summary>
		/// Bit tested in a node's NodeType by GetLanguageId to choose between the PL/SQL and plain
		/// SQL language ids. ParseAttribute and ParseVariable copy it from the parent onto new
		/// children.
		/// </summary>
		private const int PlsqlNodeOption = 524288;

		/// <summary>
		/// Completion kinds are single bits so they can be OR-ed into masks, as FindNavigatable
		/// does with maxParentType and maxTo.
		/// </summary>
		private const long CompletionVariable = 2L;
		private const long CompletionConstant = 4L;
		private const long CompletionParameter = 8L;
		private const long CompletionAlias = 16L;
		private const long CompletionColumn = 32L;
		private const long CompletionTable = 128L;
		private const long CompletionFunction = 1024L;
		private const long CompletionPackage = 4096L;
		private const long CompletionSynonym = 32768L;
		private const long CompletionTypeSpec = 65536L;
		private const long CompletionType = 524288L;
		private const long CompletionTypeBody = 4194304L;
		private const long CompletionPackageBody = 8388608L;
		private const long CompletionIndex = 17592186044416L;
		private const long CompletionCursor = 35184372088832L;

		/// <summary>
		/// Created once in InitLexer and registered per state, so the same delegate instance serves
		/// every line.
		/// </summary>
		private LexerProc lexerLabelHandler;
		private LexerProc lexerLabelNameHandler;
		private LexerProc lexerLineCommentHandler;
		private LexerProc lexerCommandArgumentHandler;
		private LexerProc lexerUnknownHandler;
		/// <summary>
		/// Used only as a key set, with null values. ParseObjectSpecification and ParseTypeBody
		/// test it with Contains to mark where a method's code block begins.
		/// </summary>
		private Hashtable methodModifiers;

		/// <summary>
		/// Runs once for the type. Several entries copy the image already stored under another key,
		/// so line order matters: KeywordConstant reads TokenVariable and KeywordType reads
		/// KeywordSubtype, both added just before.
		/// </summary>
		static OracleSyntaxParser()
		{
			defaultCommandImage = ImageRepository.GetImageIndex(1719);
			nodeImages.Add(TokenCommand, defaultCommandImage);
			nodeImages.Add(TokenVariable, ImageRepository.GetImageIndex(1712));
			nodeImages.Add(KeywordConstant, nodeImages[TokenVariable]);
			nodeImages.Add(KeywordDeclare, nodeImages[KeywordBegin]);
			nodeImages.Add(KeywordFor, ImageRepository.GetImageIndex(1717));
			nodeImages.Add(KeywordSubtype, ImageRepository.GetImageIndex(16));
			nodeImages.Add(50332657, nodeImages[62914884]);
			nodeImages.Add(KeywordType, nodeImages[KeywordSubtype]);
			nodeImages.Add(KeywordWith, nodeImages[KeywordSelect]);
			nodeImages.Add(TokenLabelBegin, nodeImages[KeywordBegin]);

			// ParseObject later assigns this value to node.CurrentDatabase when a PUBLIC keyword
			// precedes the object keyword.
			CompletionProvider.AdditionalDatabase = "PUBLIC";
			CompletionProvider.MethodParameterFormat = "{0} {1} {2}";
			CompletionProvider.NameConverter = OracleNameConverter.Instance;
		}

		/// <summary>
		/// Returned by GetLanguageId whenever the node at the position is marked with
		/// PlsqlNodeOption.
		/// </summary>
		private Guid languageId = new Guid("0D9E5319-4918-444f-9A23-BA43F86AF55F");

		/// <summary>
		/// Start of a method's code block, captured at the first method modifier in a type spec or
		/// body. ParseMethod moves it into the node range and resets it. Point.Empty doubles as the
		/// "not set" marker.
		/// </summary>
		private Point CodeBlockStart = Point.Empty;

		public OracleSyntaxParser()
		{
		}

		public override Guid ProviderId
		{
			get { return typeof(OracleProviderModule).GUID; }
		}

		/// <summary>
		/// 获得最可能使用的语言
		/// </summary>
		/// <param name="position">行列位置</param>
		/// <returns></returns>
		public override Guid GetLanguageId(Point position)
		{
			SqlSyntaxNode node = null;
			bool fileBased = DocumentUtils.IsDocumentFileBased(((SqlSyntaxTree)SyntaxTree).DocumentMoniker);
			// (-1,-1) means no position was given. An in-memory document then counts as PL/SQL
			// outright, while a file-based one is judged by its first program node.
			if (position.X == -1 && position.Y == -1)
			{
				if (!fileBased)
				{
					return languageId;
				}
				node = ProgramNode;
			}
			else
			{
				node = (SqlSyntaxNode)FindNode(position, fileBased);
			}

			// PlsqlNodeOption on the found node selects the PL/SQL id, and its absence selects
			// plain SQL. A null node or the bare root yields Guid.Empty.
			if (node != null && node != SyntaxTree.Root)
			{
				if (!SqlNodeOptions.CheckOption(node.NodeType, PlsqlNodeOption))
				{
					return SqlLanguageId;
				}
				else
				{
					return languageId;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Each call builds a new provider, all sharing the single OracleCompletionHelper.Rules
		/// set.
		/// </summary>
		public override IDbCompletionProvider CreateCompletionProvider()
		{
			IDbCompletionProvider provider = new CompletionProvider();
			provider.Rules = JallaRel.DbTools.IntelliSense.Oracle.OracleCompletionHelper.Rules;
			return provider;
		}

		/// <summary>
		/// Returns a new parser carrying none of this instance's parse state.
		/// </summary>
		public override object Clone()
		{
			return new OracleSyntaxParser();
		}

		/// <summary>
		/// Calls the base first so its registrations are in place before the Oracle-specific
		/// entries below extend the same tables.
		/// </summary>
		protected override void InitParser()
		{
			base.InitParser();

			this.triggerAliasNames = new string[] { ":NEW", ":OLD" };

			// detailedHandlers is consulted by ParseObjectStatement, which looks up the handler
			// for the first object keyword in a statement.
			this.detailedHandlers.Add(50331785, new ParseHandler(this.ParseTableKeyword));
			this.detailedHandlers.Add(58720532, new ParseHandler(this.ParseObjectStatement));
			this.detailedHandlers.Add(KeywordDeclare, new ParseHandler(this.ReparseCompoundStatement));
			this.detailedHandlers.Add(KeywordInto, new ParseHandler(this.ParseIntoClause));
			this.detailedHandlers.Add(KeywordSelect, new ParseHandler(this.ParseSelect));

			// FOR and WHILE both map to LOOP, the keyword that opens their body.
			this.loopStarts.Add(KeywordFor, KeywordLoop);
			this.loopStarts.Add(KeywordWhile, KeywordLoop);

			// objectHandlers are keyed by completion kind bit, not by token.
			this.objectHandlers.Add(CompletionCursor, new ParseHandler(this.ParseCursor));
			this.objectHandlers.Add(CompletionIndex, new ParseHandler(this.ParseIndex));
			this.objectHandlers.Add(CompletionTypeBody, new ParseHandler(this.ParseTypeBody));
			this.objectHandlers.Add(CompletionPackage, new ParseHandler(this.ParsePackage));
			this.objectHandlers.Add(CompletionPackageBody, new ParseHandler(this.ParsePackageBody));
			this.objectHandlers.Add(16384L, new ParseHandler(this.ParseTrigger));
			this.objectHandlers.Add(CompletionSynonym, new ParseHandler(this.ParseSynonym));
			this.objectHandlers.Add(8796093022208L, new ParseHandler(this.ParseNamedObject));
			this.objectHandlers.Add(CompletionType, new ParseHandler(this.ParseTypeDeclaration));

			// Tokens counted as method modifiers. Seeing one inside a type spec or body records
			// CodeBlockStart.
			this.methodModifiers = new Hashtable();
			this.methodModifiers.Add(4194563, null);
			this.methodModifiers.Add(4194704, null);
			this.methodModifiers.Add(4194786, null);
			this.methodModifiers.Add(4194851, null);
			this.methodModifiers.Add(25166473, null);
			this.methodModifiers.Add(4194868, null);
			this.methodModifiers.Add(25166514, null);
			this.methodModifiers.Add(4195001, null);
			this.methodModifiers.Add(4195221, null);

			this.parameterModifiers.Add(4194928, null);

			this.querySetOperators.Add(25166313, null);
			this.querySetOperators.Add(25166395, null);
			this.querySetOperators.Add(25166849, null);

			// statementHandlers are keyed by a statement's first token. AS, DECLARE and IS all
			// lead into the declaration section parser.
			this.statementHandlers.Add(KeywordAs, new ParseHandler(this.ParseDeclarations));
			this.statementHandlers.Add(KeywordDeclare, new ParseHandler(this.ParseDeclarations));
			this.statementHandlers.Add(KeywordException, new ParseHandler(this.ParseExceptionSection));
			this.statementHandlers.Add(33620344, new ParseHandler(this.ParseUnknownStatement));
			this.statementHandlers.Add(46203257, new ParseHandler(this.ParseUnknownStatement));
			this.statementHandlers.Add(KeywordFor, new ParseHandler(this.ParseForLoop));
			this.statementHandlers.Add(62915039, new ParseHandler(this.ParseInsert));
			this.statementHandlers.Add(KeywordIs, new ParseHandler(this.ParseDeclarations));
			this.statementHandlers.Add(KeywordOpen, new ParseHandler(this.ParseOpenFor));
			this.statementHandlers.Add(KeywordWith, new ParseHandler(this.ParseWithClause));
			this.statementHandlers.Add(TokenLabelBegin, new ParseHandler(this.ParseBlockName));
		}

		private SqlSyntaxNode ProgramNode
		{
			get
			{
				// Returns the first top-level child whose type is none of 6, 7, 0 or 1 per
				// SqlNodeType.Equals. Returns null when the root has no children or all of them
				// are of those types.
				if (SyntaxTree.Root.ChildList != null)
				{
					for (int i = 0; i < SyntaxTree.Root.ChildList.Count; i++)
					{
						if (!SqlNodeType.Equals(SyntaxTree.Root.ChildList[i].NodeType, new int[] { 6, 7, 0, 1 }))
						{
							return SyntaxTree.Root.ChildList[i] as SqlSyntaxNode;
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// 查找可跳转到的源代码位置
		/// </summary>
		/// <param name="source">原位置</param>
		/// <param name="declaration">是否为声明</param>
		/// <param name="nearest">是否优先返回最近的</param>
		/// <returns></returns>
		public override CodeCompletion FindNavigatable(CodeCompletion source, bool declaration, bool nearest)
		{
			CodeCompletion result = source;
			bool memberName = false;

			// Climbs from source until a package, package body, type spec or type body completion
			// is found. memberName records that source was nested below it, so a matching member
			// must then be looked up.
			CodeCompletion parent = result;
			const long maxParentType = CompletionTypeBody | CompletionPackageBody | CompletionTypeSpec | CompletionPackage;
			while (parent != null && (parent.Type & maxParentType) == 0)
			{
				parent = parent.ParentCompletion;
				memberName = true;
			}

			if (parent != null)
			{
				// maxTo is the counterpart kind to search for. For example, a CompletionPackage
				// parent with declaration false gives CompletionPackageBody, and the 16384 bit is
				// always added.
				long maxTo = declaration ? (parent.Type == CompletionPackageBody ? CompletionPackage : CompletionTypeSpec) : (parent.Type == CompletionPackage ? CompletionPackageBody : CompletionTypeBody);
				maxTo |= 16384L;
				// When the parent's own kind already overlaps maxTo, no lookup is needed and
				// source is returned as is.
				if ((parent.Type & maxTo) != 0)
				{
					return source;
				}
				SqlCompletionRepository repository = CompletionRepository as SqlCompletionRepository;
				result = (CodeCompletion)repository.SearchCompletion(parent.FullName, maxTo);
				if (result != null)
				{
					if (memberName)
					{
						CodeCompletion temp = result;
						if (result.Members != null)
						{
							// IndexOf on DbListMemberCollection finds the member matching source.
							// If none matches, nearest keeps the counterpart object itself,
							// otherwise source is returned.
							int index = ((DbListMemberCollection)result.Members).IndexOf(source);
							if (index > -1)
							{
								result = (CodeCompletion)result.Members[index];
							}
							else if (!nearest)
							{
								result = source;
							}
						}
						else
						{
							// The counterpart has no member list, so a completion with source's
							// name and type is created under it. Navigation then still resolves
							// into the counterpart.
							result = new CodeCompletion(result.Name, source.Name, source.Type, (SqlSyntaxNode)null);
							result.ParentCompletion = temp;
						}
					}
				}
			}
			return result;
		}

		public override ICodeCompletion SearchLocalCompletion(ref string name, SqlSyntaxNode node, long allowedTypes)
		{
			// ORs in 3072, the CompletionFunction bit (1024) plus the 2048 bit, so every local
			// lookup also accepts those kinds.
			allowedTypes |= 3072L;
			return base.SearchLocalCompletion(ref name, node, allowedTypes);
		}

		protected override bool IsSqlContext(ISyntaxNode node)
		{
			// Every node is treated as SQL context, whatever its kind.
			return true;
		}

		protected override void InitLexer()
		{
			base.InitLexer();
			this.lexerLabelHandler = new LexerProc(this.LabelState);
			this.lexerLabelNameHandler = new LexerProc(this.LabelNameState);
			this.lexerLineCommentHandler = new LexerProc(this.LineCommentState);
			this.lexerCommandArgumentHandler = new LexerProc(this.CommandArgumentState);
			this.lexerUnknownHandler = new LexerProc(this.UnknownState);

			// Only the first character of ProgramLabelStart routes StateDefault to LabelState;
			// LabelState then checks the rest of the sequence. The two-argument registrations bind
			// a handler to a state alone.
			this.RegisterLexerProc(StateDefault, sqlScheme.ProgramLabelStart[0], this.lexerLabelHandler);
			this.RegisterLexerProc(StateLabelOpened, this.lexerLabelNameHandler);
			this.RegisterLexerProc(StateLabelNamed, this.lexerLabelHandler);
			this.RegisterLexerProc(StateCommandArgument, this.lexerCommandArgumentHandler);
			this.RegisterLexerProc(StateCommandContinued, this.lexerLineCommentHandler);
			this.RegisterLexerProc(StateWrapped, this.lexerUnknownHandler);
		}

		public override int ParseText(int state, int line, string str, ref int pos, ref int len, ref int style)
		{
			// An empty line ends a command argument or continuation, so the lexer restarts in
			// StateDefault instead of carrying that state onward.
			if (str == string.Empty)
			{
				if (state == StateCommandArgument || state == StateCommandContinued)
				{
					state = StateDefault;
				}
			}
			return base.ParseText(state, line, str, ref pos, ref len, ref style);
		}

		public override int ParseText(int state, int line, string str, ref short[] colorData)
		{
			// Same empty-line reset as the overload above, for the colour-array variant.
			if (str == string.Empty)
			{
				if (state == StateCommandArgument || state == StateCommandContinued)
				{
					state = StateDefault;
				}
			}
			return base.ParseText(state, line, str, ref colorData);
		}

		protected override bool UpdateLine()
		{
			int oldLine = this.lineIndex;
			bool result = base.UpdateLine();

			if (oldLine + 1 < this.lineIndex)
			{
				if (this.State == StateCommandArgument || this.State == StateCommandContinued)
				{
					this.State = (this.State == StateCommandContinued ? StateCommandDone : StateDefault);
				}
			}
			return result;
		}

		protected override int KeywordProc()
		{
			int tokenId = base.KeywordProc();

			// WRAPPED switches to StateWrapped, where UnknownState swallows whole lines. REM or
			// REMARK turns the rest of the line into a comment only when CheckIndent holds.
			if (tokenId == KeywordWrapped)
			{
				this.State = StateWrapped;
			}
			else if (tokenId == KeywordRemark || tokenId == KeywordRem)
			{
				if (CheckIndent)
				{
					return LineCommentState();
				}
			}
			return tokenId;
		}

		protected override int DelimiterProc()
		{
			int id = base.DelimiterProc();
			// The base has just consumed a program delimiter as the first character (currentPos
			// 1). It becomes TokenSlash only if nothing but whitespace follows; otherwise
			// currentPos is restored so lexing resumes right after the delimiter.
			if (id == sqlScheme.ProgramDelimiter && this.currentPos == 1)
			{
				int mark = this.currentPos;
				LexSpace();
				if (currentPos >= source.Length)
				{
					id = TokenSlash;
				}
				else
				{
					this.currentPos = mark;
				}
			}
			else if (id == TokenCommand && CheckIndent && this.currentPos < this.source.Length)
			{
				this.State = StateCommandArgument;
			}
			return id;
		}

		private int LabelState()
		{
			// In StateDefault the whole ProgramLabelStart sequence must be present, since only its
			// first character triggered this handler. Otherwise the character is lexed as an
			// ordinary delimiter.
			if (this.State == StateDefault)
			{
				if (!CheckNextToken(sqlScheme.ProgramLabelStart))
				{
					return DelimiterProc();
				}
				this.State = StateLabelOpened;
				LexSpace();
				return TokenLabelBegin;
			}

			// Whitespace is folded into the marker token. In StateLabelNamed, the recursive call
			// then looks for the closing sequence after the spaces, unless the line has ended.
			if (char.IsWhiteSpace(this.source[currentPos]))
			{
				LexSpace();

				if (this.State == StateLabelOpened || this.currentPos == this.source.Length)
				{
					return TokenLabelBegin;
				}
				return LabelState();
			}

			// The state is reset first, then ProgramLabelEnd is matched character by character. On
			// a partial match, currentPos moves back by j so those characters are lexed normally.
			if (this.State == StateLabelNamed)
			{
				this.State = StateDefault;

				int j = 0;
				for (; j < sqlScheme.ProgramLabelEnd.Length && currentPos < this.source.Length && this.source[currentPos] == sqlScheme.ProgramLabelEnd[j]; j++)
				{
					currentPos++;
				}
				if (j == sqlScheme.ProgramLabelEnd.Length)
				{
					return TokenLabelEnd;
				}
				currentPos -= j;
			}

			// Any other character is handed to the regular lexer procedure after StateChanged.
			this.StateChanged();
			LexerProc lexer = this.GetLexerProc(this.source[currentPos]);
			return lexer();
		}

		private int LabelNameState()
		{
			// A name starts with a letter and continues with letters, digits or underscores, so
			// "outer_1" is one TokenLabelName. StateLabelNamed then makes LabelState look for the
			// closing marker, and any other first character abandons the label.
			char ch = source[this.currentPos];
			if (char.IsWhiteSpace(ch))
			{
				return this.LabelState();
			}
			else if (ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z' || char.IsLetter(ch))
			{
				while (++this.currentPos < this.source.Length)
				{
					ch = source[this.currentPos];
					if (!(ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z' || ch >= '0' && ch <= '9' || ch == '_' || char.IsLetter(ch)))
					{
						break;
					}
				}

				this.State = StateLabelNamed;
				return TokenLabelName;
			}
			else
			{
				this.State = StateDefault;
				this.StateChanged();
				LexerProc lexer = this.GetLexerProc(ch);
				return lexer();
			}
		}

		private int LineCommentState()
		{
			// At the end of the line, an empty comment token is returned without touching State.
			if (this.currentPos == source.Length)
			{
				return TokenComment;
			}

			bool endLine = false;

			while (this.currentPos < source.Length)
			{
				// endLine becomes true at '-' and stays true only across following whitespace. So
				// "REM x -  " sets StateCommandContinued, while "REM a-b" ends with 'b' and gives
				// StateCommandDone.
				endLine = ((source[this.currentPos] == '-') || (endLine && char.IsWhiteSpace(source[this.currentPos])));
				this.currentPos++;
			}
			this.State = endLine ? StateCommandContinued : StateCommandDone;
			return TokenComment;
		}

		private int CommandArgumentState()
		{
			// The rest of the line becomes one identifier token. Only when the line ends in '-'
			// (optionally followed by whitespace) does StateCommandArgument carry on to the next
			// line.
			bool endSpace = false;
			while (currentPos < this.source.Length)
			{
				char ch = this.source[currentPos];
				endSpace = (endSpace && char.IsWhiteSpace(ch)) || ch == '-';
				this.currentPos++;
			}

			if (!endSpace)
			{
				this.State = StateDefault;
			}
			return TokenIdentifier;
		}

		private int UnknownState()
		{
			// In wrapped source every line is one TokenUnknown. A line holding just a delimiter
			// that DelimiterProc reports as TokenSlash ends the wrapped section and returns to
			// StateDefault.
			if (this.currentPos == 0 && this.source.Length == 1 && DelimiterProc() == TokenSlash)
			{
				this.State = StateDefault;
				return TokenSlash;
			}

			this.currentPos = this.source.Length;
			return TokenUnknown;
		}

		protected override int GetNodeType(int token, SqlSyntaxNode parentNode)
		{
			// DECLARE and a label start give 524291, which is PlsqlNodeOption (524288) plus 3. A
			// command token directly under the root gives type 2.
			if (token == KeywordDeclare || token == TokenLabelBegin)
			{
				return 524291;
			}
			else if (parentNode == this.SyntaxTree.Root && (token == TokenCommand || SqlKeywords.IsCommand(token)))
			{
				return 2;
			}
			return base.GetNodeType(token, parentNode);
		}

		private void ParseCursor(SqlSyntaxNode node)
		{
			// After the completion is created, end marks the token right after IS. A SELECT or
			// WITH is parsed as the cursor query only in that position, and end clears after one
			// token.
			node.Completion = this.CreateCodeCompletion(node, CompletionCursor);
			int token;
			bool end = false;

			while (!this.CheckEnd(token = this.NextToken()))
			{
				if (end)
				{
					if (token == KeywordSelect || token == KeywordWith)
					{
						this.ParseStatement(node);
					}
					end = false;
				}
				else if (token == KeywordIs)
				{
					end = true;
				}
			}
		}

		protected override string ParseDataType()
		{
			// The local reader runs only when the base finds no data type.
			string result = base.ParseDataType();

			if (result != null)
			{
				return result;
			}

			int token = this.Token;
			bool loop = true;
			// While the leading token is REF, tokens are consumed as long as the next is a keyword
			// and the current one is not 4195120.
			bool first = (token == KeywordRef);
			while (loop)
			{
				if (first)
				{
					loop = (token != 4195120 && SqlKeywords.IsKeyword(PeekToken()));
				}
				else if (result == null)
				{
					// Otherwise token 25690890 is skipped while an identifier follows it, and the
					// next token is read as a name with ParseName.
					if (token == 25690890)
					{
						loop = SqlSyntaxScheme.IsIdentifier(PeekToken(), true);
					}
					else
					{
						result = this.ParseName();
						loop = (result != null && PeekToken() == TokenDot);
					}
				}
				else if (token == TokenDot)
				{
					result += this.TokenString;
					token = PeekToken();
					loop = (token == KeywordType || token == 12583751);
				}
				else
				{
					result += this.TokenString;
					loop = false;
				}

				if (loop)
				{
					token = NextToken();
				}
			}
			return result;
		}

		private void ParseDeclarations(SqlSyntaxNode node)
		{
			int token = -1;
			bool skip = false;

			while (!this.CheckToken(token = this.NextToken(), new int[] { -1, TokenSlash, KeywordBegin }))
			{
				if (skip)
				{
					skip = token != sqlScheme.StatementDelimiter;
				}
				else if (this.CheckToken(token, new int[] { KeywordCursor, KeywordFunction, KeywordProcedure, KeywordSubtype, KeywordType }))
				{
					this.ParseStatement(node);
				}
				else if (token == KeywordPragma)
				{
					skip = true;
				}
				else if (SqlSyntaxScheme.IsIdentifier(token, true))
				{
					this.ParseVariable(node);
				}
			}

			// When BEGIN ended the loop, the block body is parsed as a statement under the same
			// node.
			if (token == KeywordBegin)
			{
				this.ParseStatement(node);
			}
		}

		private void ParseExceptionSection(SqlSyntaxNode node)
		{
			int token;
			int level = 0;
			// Peeking for END stops before it, so the enclosing block consumes the END. Each THEN
			// opens a handler body: a full statement when rebuilding the tree, otherwise
			// ReparseProgramStatement with level shared across handlers.
			while (this.PeekToken() != KeywordEnd && !this.CheckEnd(token = this.NextToken()))
			{
				if (token == KeywordThen)
				{
					if (this.rebuildTree)
					{
						this.ParseStatement(node);
					}
					else
					{
						this.ReparseProgramStatement(node, ref level);
					}
				}
			}
		}

		private void ParseForLoop(SqlSyntaxNode node)
		{
			bool bracket = false;
			int token;
			int state = 0;
			int level = 0;
			while (!this.CheckEnd(token = this.NextToken(), ref level))
			{
				// Inside brackets, a SELECT directly after a '(' token is parsed as the loop's
				// query. At level 0, LOOP hands over to the body and ends the handler.
				if (level > 0)
				{
					if (bracket && token == KeywordSelect)
					{
						this.ParseStatement(node);
					}
					bracket = token == TokenBracketLeft;
				}
				else if (token == KeywordLoop)
				{
					if (this.rebuildTree)
					{
						ParseStatement(node);
						return;
					}
					this.ReparseProgramStatement(node, ref state);
					return;
				}
			}
		}

		protected override void ParseMethod(SqlSyntaxNode node)
		{
			// A pending CodeBlockStart becomes the node's start, so the range includes any method
			// modifiers before it. Clearing it keeps the next method from reusing the point.
			if (this.CodeBlockStart != Point.Empty)
			{
				node.Range.StartPoint = this.CodeBlockStart;
				this.CodeBlockStart = Point.Empty;
			}

			base.ParseMethod(node);
			ICodeCompletion parentComp = ((SqlSyntaxNode)node.Parent).Completion;

			if (parentComp != null)
			{
				// Members of a package spec or type spec have no body, so ParseProgramBody reads
				// only up to the separating comma, picking up a RETURN type.
				if (parentComp.Type == CompletionPackage || parentComp.Type == CompletionTypeSpec)
				{
					this.ParseProgramBody(node);
					return;
				}
			}

			int token;
			bool dataType = false;
			while (!CheckEnd(token = this.NextToken()))
			{
				if (dataType)
				{
					node.Completion.DataType = ParseDataType();
					dataType = false;
				}

				// RETURN on a function only sets a flag. The data type is read on the next
				// iteration, starting at the token after RETURN.
				if (token == KeywordReturn)
				{
					dataType = (node.Completion != null && node.Completion.Type == CompletionFunction);
				}
				else if (token == KeywordAs || token == KeywordIs)
				{
					// AS or IS begins the declaration section, unless the next token is 16777721,
					// in which case scanning continues.
					if (PeekToken() != 16777721)
					{
						ParseDeclarations(node);
						return;
					}
				}
			}
		}

		private void ParseProgramBody(SqlSyntaxNode node)
		{
			int token, level = 0;
			// Peeks before consuming so CheckEnd can update level first. Stops at a level-0 comma
			// or once level drops below zero at the closing bracket of the enclosing list.
			while (!this.CheckEnd(token = this.PeekToken(), ref level) && level >= 0)
			{
				this.NextToken();

				if (token == TokenComma && level == 0)
				{
					return;
				}
				if (token == KeywordReturn && node.Completion != null && node.Completion.Type == CompletionFunction)
				{
					node.Completion.DataType = this.ParseDataType();
				}
			}
		}

		private void ParseBlockName(SqlSyntaxNode node)
		{
			bool quit = false;
			// If ParseProgramLabel returns null, quit is set and the statement is simply consumed.
			string label = this.ParseProgramLabel();
			if (label == null)
			{
				quit = true;
			}
			else
			{
				node.Name = label;
			}

			int token;
			while (!this.CheckEnd(token = this.NextToken()))
			{
				// Only the first token after the label is examined. DECLARE or BEGIN parses the
				// block and returns; anything else sets quit.
				if (!quit)
				{
					if (token == KeywordDeclare)
					{
						this.ParseDeclarations(node);
					}
					else if (token == KeywordBegin)
					{
						this.ParseCompoundStatement(node);
					}
					else
					{
						quit = true;
					}

					if (!quit)
					{
						return;
					}
				}
			}
		}

		private void ParseObjectSpecification(SqlSyntaxNode node)
		{
			// A type completion is relabelled as a type spec, so FindNavigatable can pair it with
			// the matching type body.
			if (node.Completion != null && node.Completion.Type == CompletionType)
			{
				(node.Completion as CodeCompletion).Type = CompletionTypeSpec;
			}

			int token, level = 0;
			bool skip = false;
			while (!this.CheckEnd(token = this.NextToken(), ref level))
			{
				if (skip)
				{
					skip = token == TokenComma && level == 0;
				}
				else if (token == KeywordFunction || token == KeywordProcedure)
				{
					this.ParseStatement(node);
				}
				else if (methodModifiers.Contains(token))
				{
					if (CodeBlockStart == Point.Empty)
					{
						CodeBlockStart = this.TokenPosition;
					}
				}
				else if (token == KeywordPragma)
				{
					skip = true;
				}
				else if (SqlSyntaxScheme.IsIdentifier(token, true) || SqlKeywords.IsKeyword(token))
				{
					this.ParseAttribute(node);
				}
			}
		}

		private void ParseTypeBody(SqlSyntaxNode node)
		{
			// The existing completion is kept when one is already set.
			if (node.Completion == null)
			{
				node.Completion = this.CreateCodeCompletion(node, CompletionTypeBody);
			}
			int token = Token;
			bool end = false;
			while (!this.CheckEnd(token = this.NextToken()))
			{
				// After END, the next statement delimiter closes the body. FUNCTION and PROCEDURE
				// members are parsed as statements.
				if (end && token == SqlSyntaxScheme.Instance.StatementDelimiter)
				{
					return;
				}
				else if (methodModifiers.Contains(token))
				{
					if (CodeBlockStart == Point.Empty)
					{
						CodeBlockStart = this.TokenPosition;
					}
				}
				else if (token == KeywordFunction || token == KeywordProcedure)
				{
					this.ParseStatement(node);
				}
				else if (token == KeywordEnd)
				{
					end = true;
				}
			}
		}

		private void ParseOpenFor(SqlSyntaxNode node)
		{
			int token, level = 0;
			bool afterFor = false;
			bool done = false;

			while (!this.CheckEnd(token = this.NextToken(), ref level))
			{
				if (!done)
				{
					// After FOR, each SELECT is parsed as the cursor query. The first other token
					// sets done, after which tokens are only consumed.
					if (afterFor)
					{
						if (token == KeywordSelect)
						{
							this.ParseStatement(node);
						}
						else
						{
							done = true;
						}
					}
					else if (token == KeywordFor)
					{
						afterFor = true;
					}
				}
			}
		}

		private void ParsePackage(SqlSyntaxNode node)
		{
			// Shared by specs and bodies. ParsePackageBody sets its completion first, and this
			// null check keeps it.
			if (node.Completion == null)
			{
				node.Completion = this.CreateCodeCompletion(node, CompletionPackage);
			}

			int token;
			bool header = true;
			bool skip = false;
			bool end = false;
			// Tokens up to AS or IS form the header. The body then runs to END and its statement
			// delimiter, or to end of input or TokenSlash.
			while (!this.CheckToken(token = this.NextToken(), new int[] { -1, TokenSlash }))
			{
				if (end)
				{
					if (token == sqlScheme.StatementDelimiter)
					{
						return;
					}
				}
				else if (header)
				{
					header = token != KeywordAs && token != KeywordIs;
				}
				else if (skip)
				{
					skip = token != sqlScheme.StatementDelimiter;
				}
				else if (token == KeywordEnd)
				{
					end = true;
				}
				else if (token == KeywordPragma)
				{
					skip = true;
				}
				else if (this.CheckToken(token, new int[] { KeywordBegin, KeywordCursor, KeywordFunction, KeywordProcedure, KeywordSubtype, KeywordType }))
				{
					this.ParseStatement(node);
				}
				else if (SqlSyntaxScheme.IsIdentifier(token, true))
				{
					this.ParseVariable(node);
				}
			}
		}

		private void ParsePackageBody(SqlSyntaxNode node)
		{
			// Sets the body completion before delegating, so ParsePackage does not create a
			// package completion.
			node.Completion = this.CreateCodeCompletion(node, CompletionPackageBody);
			this.ParsePackage(node);
		}

		protected override object ParseParameter(SqlSyntaxNode node)
		{
			Point position = Point.Empty;
			int level = 0;
			int stage = 0;
			int token;
			string name = null;
			string modifiers = null;
			string dataType = null;
			// Stages: 0 reads the name (-1 when it is not a simple identifier, ignoring the rest),
			// 1 collects parameterModifiers tokens, 2 reads the data type, 3 skips to the end. The
			// loop stops at a level-0 comma or at the closing bracket (level below zero).
			while (!this.CheckEnd(token = this.PeekToken(), ref level))
			{
				this.NextToken();
				if (level < 0 || token == TokenComma && level == 0)
				{
					break;
				}

				if (stage == 0)
				{
					name = this.GetSimpleIdentifier();
					stage = (name == null ? -1 : 1);
					if (stage == 1)
					{
						position = this.TokenPosition;
					}
				}
				else if (stage == 1)
				{
					if (this.parameterModifiers.Contains(token))
					{
						// Consecutive modifiers are joined with single spaces, so two modifier
						// tokens A and B give "A B".
						modifiers = (modifiers == null ? this.TokenString : string.Format("{0} {1}", modifiers, this.TokenString));
					}
					else
					{
						stage++;
					}
				}

				// Checked after the stage-1 branch, so the token that ended the modifiers is the
				// one ParseDataType starts from.
				if (stage == 2)
				{
					dataType = this.ParseDataType();
					stage++;
				}
			}

			// The parameter is registered as a local completion at the name's position and also
			// returned as a DbParameterMember. The result is null when no name was read.
			if (name != null)
			{
				CodeCompletion completion = new CodeCompletion(null, name, CompletionParameter, (SqlSyntaxNode)null);
				completion.DataType = dataType;
				completion.Position = position;
				AddLocalCompletion(node, completion);
				return new DbParameterMember(name, dataType, modifiers);
			}
			return null;
		}

		protected override void ParseProgramExpression(SqlSyntaxNode parentNode)
		{
			// Wraps the rest of the statement in a child named Expression. Its extra bits 1572864
			// include PlsqlNodeOption, and every token to the statement end is consumed before
			// returning to parentNode.
			SqlSyntaxNode child = this.CreateNode(2);
			child.NodeType |= 1572864;
			child.Name = "Expression";
			do { }
			while (!this.CheckEnd(this.NextToken()));
			this.RestoreCurrentNode(parentNode);
		}

		protected override string ParseProgramLabel()
		{
			int token;
			string result = null;
			// Only label-begin and label-name tokens are accepted before TokenLabelEnd, and the
			// last name wins. Any other token returns null, while reaching the statement end
			// returns the name seen so far.
			while (!this.CheckEnd(token = this.NextToken()))
			{
				if (token == TokenLabelName)
				{
					result = this.TokenString;
					continue;
				}

				if (token == TokenLabelEnd)
				{
					break;
				}

				if (token != TokenLabelBegin)
				{
					return null;
				}
			}
			return result;
		}

		private void ParseAttributes(SqlSyntaxNode node)
		{
			int level = 0;

			// Each identifier becomes an attribute. Bracket depth is counted so the loop stops at
			// the bracket that brings it back to zero.
			while (!this.CheckEnd(NextToken()))
			{
				if (this.Token == TokenIdentifier)
				{
					this.ParseAttribute(node);
				}
				else if (this.Token == TokenBracketLeft)
				{
					level++;
				}
				else if (this.Token == TokenBracketRight)
				{
					if (--level <= 0)
					{
						break;
					}
				}
			}
			// Then tokens 109 and comments that follow are consumed, stopping before the first
			// other token.
			int token = this.Token;
			while (!this.CheckEnd(token))
			{
				token = this.PeekToken();
				if (token != 109 && token != TokenComment)
				{
					return;
				}
				this.NextToken();
			}
		}

		private void ParseTypeDeclaration(SqlSyntaxNode node)
		{
			// SUBTYPE only gets the completion; its tokens are consumed without inspection.
			bool subtype = (node.FirstToken == KeywordSubtype);
			node.Completion = this.CreateCodeCompletion(node, CompletionType);

			int token;
			while (!CheckEnd(token = NextToken()))
			{
				if (!subtype)
				{
					// For TYPE, tokens 16777882 or 16778237 switch to an object specification and
					// RECORD to a field list. Tokens 16778276/263205 or TABLE change the
					// completion kind to 131072 or 262144.
					if (token == 16777882 || token == 16778237)
					{
						ParseObjectSpecification(node);
						return;
					}
					if (token == KeywordRecord)
					{
						this.ParseAttributes(node);
						return;
					}
					if (node.Completion != null)
					{
						if (token == 16778276 || token == 263205)
						{
							(node.Completion as CodeCompletion).Type = 131072L;
						}
						else if (token == KeywordTable)
						{
							(node.Completion as CodeCompletion).Type = 262144L;
						}
					}
				}
			}
		}

		private void ParseAttribute(SqlSyntaxNode node)
		{
			// Child named by the current token, typed as variable. The token after the name starts
			// its data type. The loop stops at a level-0 comma, which is consumed, or before a
			// closing bracket that takes level below zero.
			SqlSyntaxNode child = this.CreateNode(5);
			child.Name = this.TokenString;
			child.NodeType |= node.NodeType & PlsqlNodeOption;
			child.FirstToken = TokenVariable;
			CodeCompletion completion = this.CreateCodeCompletion(child, CompletionVariable);
			int level = 0;
			bool dataType = (completion != null);
			while (!this.CheckEnd(this.PeekToken(), ref level) && level >= 0)
			{
				if (this.NextToken() == TokenComma && level == 0)
				{
					break;
				}
				if (dataType)
				{
					completion.DataType = ParseDataType();
					dataType = false;
				}
			}
			this.RestoreCurrentNode(node);
		}

		private void ParseVariable(SqlSyntaxNode node)
		{
			// Reads to the statement delimiter, end of input, or just before TokenSlash. CONSTANT
			// or EXCEPTION sets the kind; otherwise the first other token starts the data type.
			SqlSyntaxNode child = this.CreateNode(5);
			child.Name = this.TokenString;
			child.NodeType |= node.NodeType & PlsqlNodeOption;

			int kind = -1;
			string dataType = null;
			bool first = true;
			while (PeekToken() != TokenSlash)
			{
				int token = this.NextToken();
				if (token < 0 || token == sqlScheme.StatementDelimiter)
				{
					break;
				}

				// Once EXCEPTION is seen, later tokens are ignored. For example "c CONSTANT
				// NUMBER" gives kind CONSTANT with its type read from NUMBER.
				if (kind != KeywordException)
				{
					if (token == KeywordConstant)
					{
						kind = token;
					}
					else if (token == KeywordException)
					{
						kind = token;
					}
					else if (first)
					{
						dataType = ParseDataType();
						first = false;
					}
				}
			}
			child.FirstToken = (kind > -1 ? kind : TokenVariable);

			// An exception name gets FirstToken EXCEPTION but no completion. Constants and
			// variables get one of their kind with the data type.
			if (kind != KeywordException)
			{
				CodeCompletion completion = CreateCodeCompletion(child, kind == KeywordConstant ? CompletionConstant : CompletionVariable);
				if (completion != null)
				{
					completion.DataType = dataType;
				}
			}
			this.RestoreCurrentNode(node);
		}

		private void ParseIndex(SqlSyntaxNode node)
		{
			int token = Token;
			// Only when the current token on entry is ON is the first following token parsed as
			// the indexed object's name. cut records where that name ends.
			bool on = (token == KeywordOn);
			Point cut = Point.Empty;
			while (!this.CheckEnd(token = this.NextToken()))
			{
				if (on)
				{
					this.ParseObjectName(node, 106, CompletionIndex);
					cut = this.CurrentTokenEndPoint;
				}
				on = false;
			}

			// Without a name, the node is called by the upper-cased kind name. Otherwise it
			// becomes "<KIND> ON <name>", and the declaration scope attribute moves to the end of
			// the object name.
			if (node.Name == string.Empty)
			{
				node.Name = CodeCompletion.GetCompletionName(CompletionIndex).ToUpper();
				return;
			}
			node.Name = string.Format("{0} ON {1}", CodeCompletion.GetCompletionName(CompletionIndex).ToUpper(), node.Name);
			ISyntaxAttribute attribute = node.FindAttribute(SyntaxConsts.DeclarationScope);
			if (attribute != null)
			{
				attribute.Position = cut;
			}
		}

		protected override void ParseObject(SqlSyntaxNode node)
		{
			// Statements not led by an object keyword skip tokens until one appears. PUBLIC along
			// the way sets the node's database, and a statement that ends first returns without
			// base parsing.
			if (SqlKeywords.IsObject(node.FirstToken))
			{
				base.ParseObject(node);
				return;
			}

			int level = 0;
			while (!SqlKeywords.IsObject(PeekToken()))
			{
				if (CheckEnd(node, ref level))
				{
					return;
				}
				else if (Token == KeywordPublic)
				{
					node.CurrentDatabase = CompletionProvider.AdditionalDatabase;
				}
			}
			base.ParseObject(node);
		}

		private void ParseInsert(SqlSyntaxNode node)
		{
			int token, level = 0;
			// INTO targets become child nodes, while SELECT or WITH anywhere are parsed as
			// subqueries.
			while (!CheckEnd(node, ref level))
			{
				token = this.Token;
				if (token == KeywordInto)
				{
					this.ParseIntoTarget(node);
				}
				else if (this.CheckToken(token, new int[] { KeywordSelect, KeywordWith }))
				{
					this.ParseStatement(node);
				}
			}
		}

		private void ParseIntoTarget(SqlSyntaxNode node)
		{
			// Child node named by the current token's text in upper case. A SELECT inside it is
			// parsed under the child.
			SqlSyntaxNode child = this.CreateNode(8);
			child.Name = this.TokenString.ToUpper();
			int token, level = 0;
			while (!CheckEnd(child, ref level))
			{
				token = this.Token;
				if (token == KeywordSelect)
				{
					this.ParseStatement(child);
				}
			}
			this.RestoreCurrentNode(node);
		}

		protected override bool IsColumn()
		{
			// Narrows the base result, rejecting token 16777473 and three specific two-token
			// sequences, one of which ends with FOR.
			bool result = base.IsColumn();
			if (!result)
			{
				return result;
			}
			int token = this.Token;
			int next = this.PeekToken();
			return token != 16777473 && !(token == 16777959 && next == 16777717) &&
				!(token == 16777630 && next == 16777717) && !(token == 16778068 && next == KeywordFor);
		}

		protected override void ParseTable(SqlSyntaxNode node)
		{
			// Base table parsing runs only when no completion exists yet, as when ParseView has
			// already produced one.
			if (node.Completion == null)
			{
				base.ParseTable(node);
			}

			int token;
			bool alias = true, end = false;
			while (!this.CheckEnd(token = this.NextToken()))
			{
				// A '(' as the first token reads a column list. After AS, a SELECT or WITH is
				// parsed as the defining query, and any other token cancels that.
				if (token == KeywordAs)
				{
					end = true;
				}
				else if (alias && token == TokenBracketLeft)
				{
					this.ParseColumns(node);
				}
				else if (end)
				{
					if (token == KeywordSelect || token == KeywordWith)
					{
						this.ParseStatement(node);
					}
					else
					{
						end = false;
					}
				}
				alias = false;
			}
		}

		protected override void ParseTableColumn(SqlSyntaxNode parentNode)
		{
			// The column completion's type is read straight after the name. A 58720532 token at
			// bracket level 1 inside the definition opens a nested statement, and the range ends
			// where the next token starts.
			SqlSyntaxNode node = this.CreateNode(5);
			node.Name = this.TokenString;
			node.FirstToken = 58786031;

			CodeCompletion completion = this.CreateCodeCompletion(node, CompletionColumn);
			string dataType = this.ParseDataType();
			if (completion != null)
			{
				completion.DataType = dataType;
			}

			int level = 0;
			while (!CheckEnd(node, ref level))
			{
				if (level == 1 && this.Token == 58720532)
				{
					this.ParseStatement(node);
				}
			}

			node.Range.EndPoint = this.NextTokenPosition;
			node.Closed = true;

			this.RestoreCurrentNode(parentNode);
		}

		protected override void ParseView(SqlSyntaxNode node)
		{
			// Base view parsing runs first, then the table scan for columns and the AS query.
			base.ParseView(node);
			ParseTable(node);
		}

		private void ParseTrigger(SqlSyntaxNode node)
		{
			// Tokens 58720532 and 58720686 inside a trigger open nested statements; everything
			// else is consumed.
			while (!CheckEnd(this.NextToken()))
			{
				if (this.CheckToken(this.Token, new int[] { 58720532, 58720686 }))
				{
					this.ParseStatement(node);
				}
			}
		}

		private void ParseSynonym(SqlSyntaxNode node)
		{
			// The owner is the database ParseObject stored (such as PUBLIC) or else the schema
			// part of the name. It is cleared afterwards, and the name after FOR becomes
			// RealCompletionName.
			string name = node.CurrentDatabase == null ? this.GetSchemaName(node.Name) : node.CurrentDatabase;
			node.Completion = new CodeCompletion(name, SqlSyntaxScheme.GetName(node.Name), CompletionSynonym, node);
			node.CurrentDatabase = null;

			int token;
			bool target = false;
			while (!this.CheckEnd(token = this.NextToken()))
			{
				if (token == KeywordFor)
				{
					target = (node.Completion != null);
				}
				else if (target)
				{
					(node.Completion as CodeCompletion).RealCompletionName = ParseName();
					target = false;
				}
			}
		}

		private void ParseNamedObject(SqlSyntaxNode node)
		{
			// Registers a completion of the 16384 kind and consumes the statement without further
			// inspection.
			node.Completion = new CodeCompletion(null, node.Name, 16384L, node);
			do { }
			while (!this.CheckEnd(this.NextToken()));
		}

		private bool ParseWithQueryName(SqlSyntaxNode node)
		{
			bool first = true;
			int level = 0;
			// The first token is the query name, added as an alias completion, and bracketed
			// SELECTs are its body. At level 0, a comma returns true because another query
			// follows, while SELECT returns false because the main query is reached.
			while (!this.CheckEnd(node, ref level))
			{
				int token = this.Token;
				if (level == 0)
				{
					if (this.CheckToken(token, new int[] { KeywordSelect, TokenComma }))
					{
						return (token == TokenComma);
					}
				}

				if (first)
				{
					string name = GetSimpleIdentifier();
					if (name != null)
					{
						CodeCompletion completion = new CodeCompletion(null, name, CompletionAlias, (SqlSyntaxNode)null);
						completion.Position = TokenPosition;
						AddLocalCompletion(node, completion);
					}
					first = false;
				}
				else if (level > 0 && token == KeywordSelect)
				{
					this.ParseStatement(node);
				}
			}
			return false;
		}

		protected override void ParseSelectClause(SqlSyntaxNode node)
		{
			int token = this.Token;
			// Token 58786705 followed by WITH consumes only the WITH. Token 58786705 otherwise
			// does nothing, and all other tokens go to the base.
			if (token == 58786705)
			{
				if (PeekToken() == KeywordWith)
				{
					NextToken();
					return;
				}
			}
			else
			{
				base.ParseSelectClause(node);
			}
		}

		protected override void ParseTableReferences(SqlSyntaxNode parent, int keyword)
		{
			// A ',' resets the per-item state. JOIN starts a new item and marks statement, so a
			// later ON or USING sets combine and the join condition is passed over until the next
			// comma.
			SqlSyntaxNode child = this.CreateNode(8);
			child.FirstToken = keyword;

			int token = -1;
			int lastToken = -1;
			int tokenLevel = 0;
			int bindLevel = 0;

			bool statement = false;
			bool combine = false;
			bool alter = false;
			while (!CheckEnd(child, ref tokenLevel))
			{
				lastToken = token;
				token = this.Token;

				// bindLevel skips the tokens inside a bracket until the level drops below it.
				// alter parses the token after a "(SELECT" opening as a subquery.
				if (bindLevel > 0)
				{
					if (bindLevel <= tokenLevel)
					{
						continue;
					}
					bindLevel = 0;
				}
				else if (alter)
				{
					alter = false;
					this.ParseStatement(child);
				}

				if (token == TokenComma)
				{
					token = lastToken = -1;
					statement = combine = false;
				}
				else if (!combine)
				{
					if (token == TokenBracketLeft)
					{
						// A '(' at item start or after TABLE followed by SELECT sets alter. A '('
						// at item start without SELECT is a nested reference list parsed
						// recursively, and any other '(' records bindLevel.
						alter = CheckToken(lastToken, new int[] { -1, KeywordTable }) && PeekToken() == KeywordSelect;
						if (lastToken < 0 && !alter)
						{
							ParseTableReferences(child, keyword);
						}
						else
						{
							bindLevel = (alter ? 0 : tokenLevel);
						}
					}
					else if (token == KeywordJoin)
					{
						token = lastToken = -1;
						statement = true;
					}
					else if (token == KeywordOn || token == KeywordUsing)
					{
						combine = statement;
					}
				}
			}

			child.Range.EndPoint = this.NextTokenPosition;
			this.RestoreCurrentNode(parent);
		}

		private void ParseWithClause(SqlSyntaxNode node)
		{
			do { }
			while (this.ParseWithQueryName(node));
			int level = 0;
			do
			{
				if (this.Token == KeywordSelect)
				{
					ParseStatement(node);
				}
			}
			while (!this.CheckEnd(node, ref level));
		}

		private bool IsExecuteCommand()
		{
			// Peeks one token between SaveState and RestoreState, so the position is unchanged.
			// End of input or a gap of two or more lines ends the command, and a token on the same
			// line does not.
			int token = Token;
			int lineIndex = this.lineIndex;

			string commandText = null;
			if (currentNode.FirstToken == 33620879 || currentNode.FirstToken == 58786705 || currentNode.FirstToken == TokenCommand)
			{
				commandText = TokenString;
			}

			this.SaveState();
			try
			{
				int nextToken = this.NextToken();
				if (nextToken < 0)
				{
					return true;
				}
				else if (lineIndex == this.lineIndex)
				{
					return false;
				}
				else if (this.lineIndex > lineIndex + 1)
				{
					return true;
				}
				else
				{
					// On the very next line, the command continues only if its text ends in '-'
					// (for the three listed start tokens) or, otherwise, the current token is
					// TokenMinus.
					if (commandText != null)
					{
						return !commandText.TrimEnd().EndsWith("-");
					}
					return token != TokenMinus;
				}
			}
			finally
			{
				this.RestoreState();
			}
		}

		protected override bool IsCommand(int token)
		{
			// True for a start keyword that the base also accepts as a command, or for the
			// scheme's command token.
			return SqlKeywords.IsStart(token) && base.IsCommand(token) || token == TokenCommand;
		}

		protected override void ParseCommand(SqlSyntaxNode node)
		{
			// Tags the node with bits 1179648. Tokens 33620221 and 58786046 read a connection;
			// other commands consume tokens until IsExecuteCommand reports the end, and the range
			// ends at the end of the last token's line.
			node.NodeType |= 1179648;
			if (Token == 33620221 || Token == 58786046)
			{
				this.ParseConnection(node);
			}
			else
			{
				while (!this.IsExecuteCommand())
				{
					NextToken();
				}
			}

			node.Range.EndPoint = new Point(this.Strings[this.TokenPosition.Y].Length, this.TokenPosition.Y);
			node.Closed = true;
		}

		private void ParseConnection(SqlSyntaxNode node)
		{
			string dblink = null;
			// The first token after the command is taken as the database name and stored on the
			// node, in currentDatabase and in the tree's database list.
			while (!this.IsExecuteCommand())
			{
				this.NextToken();
				if (dblink == null)
				{
					dblink = this.TokenString;
				}
			}

			if (dblink != null)
			{
				node.CurrentDatabase = dblink;
				this.currentDatabase = dblink;
				sqlSyntaxTree.AddCurrentDatabase(node.StackIndex);
			}
			// The update range is extended to the end of the last line, so the lines that follow
			// fall within what is updated.
			if (this.sqlSyntaxTree.UpdateRange != null)
			{
				int line = this.Strings.Count - 1;
				int charIndex = this.Strings[line].Length;
				this.sqlSyntaxTree.UpdateRange.EndPoint = new Point(charIndex, line);
			}
		}

		private void ParseUnknownStatement(SqlSyntaxNode node)
		{
			// Unless the next token is 25166283, the first statement-start keyword is parsed as a
			// nested statement, which ends this handler.
			bool sqlUnknown = (this.PeekToken() == 25166283);
			while (!this.CheckEnd(NextToken()))
			{
				if (!sqlUnknown && SqlKeywords.IsStart(this.Token))
				{
					this.ParseStatement(node);
					return;
				}
			}
		}

		private void ParseTableKeyword(SqlSyntaxNode node)
		{
			bool table = false;

			// The name after TABLE becomes a local table completion. Tokens 26214864 and 26214631
			// both stop the scan.
			while (!this.CheckEnd(NextToken()))
			{
				if (table)
				{
					string name = this.ParseName();
					AddLocalCompletion(node, new CodeCompletion(GetSchemaName(name), SqlSyntaxScheme.GetName(name), CompletionTable, (SqlSyntaxNode)null));
					return;
				}
				table = (Token == KeywordTable);
				if (!table)
				{
					if (Token == 26214864)
					{
						break;
					}
					else if (Token == 26214631)
					{
						return;
					}
				}
			}
		}

		private void ParseObjectStatement(SqlSyntaxNode node)
		{
			int level = 0;
			bool found = false;
			// Dispatches on the first object keyword through detailedHandlers. If that keyword has
			// no handler, the next non-object token ends the scan.
			while (!this.CheckEnd(node, ref level))
			{
				ParseHandler handler = null;
				if (SqlKeywords.IsObject(this.Token))
				{
					found = true;
					handler = this.detailedHandlers[this.Token] as ParseHandler;
				}
				else if (found)
				{
					return;
				}

				if (handler != null)
				{
					handler(node);
					return;
				}
			}
		}

		private void ParseIntoClause(SqlSyntaxNode node)
		{
			bool first = true;
			int level = 0;
			int token;
			string name = null;
			string alias = null;
			// At level 0, the first token after INTO (unless it is TABLE) gives the table name. A
			// later identifier other than the two excluded tokens gives the alias, and anything in
			// brackets ends name capture.
			while (!this.CheckEnd(node, ref level))
			{
				token = this.Token;
				if (level != 0)
				{
					first = false;
				}
				else
				{
					if (first)
					{
						if (token == KeywordInto)
						{
							continue;
						}
						if (token != KeywordTable)
						{
							name = this.ParseName();
						}
					}
					else if (!this.CheckToken(token, new int[] { 25166530, 16778142 }) && SqlSyntaxScheme.IsIdentifier(token, true))
					{
						alias = GetSimpleIdentifier();
					}
					first = false;
				}
			}

			if (name != null)
			{
				AddLocalCompletion(node, new CodeCompletion(GetSchemaName(name), SqlSyntaxScheme.GetName(name), CompletionTable, (SqlSyntaxNode)null));
			}
			// The alias completion uses the table name as its first argument, linking the alias to
			// the table.
			if (alias != null)
			{
				AddLocalCompletion(node, new CodeCompletion(name, alias, CompletionAlias, (SqlSyntaxNode)null));
			}
		}

		private bool IsJoinKeyword(int token)
		{
			// ParseTableReference treats these tokens as join words, ending a FROM item on them or
			// ignoring them at item start.
			switch (token)
			{
				case 16777493:
				case 16777692:
				case KeywordJoin:
				case 16777729:
				case 12583503:
				case 16777910:
				case 16778040:
					return true;
			}
			return false;
		}

		private bool NextClauseToken(SqlSyntaxNode node, ref int token, ref int level)
		{
			// Returns false at the statement end or, at level 0, on a comma, and in a SELECT node
			// also on INTO or FROM. token keeps the stopping token so callers can tell why they
			// stopped.
			if (CheckEnd(node, ref level))
			{
				return false;
			}

			token = this.Token;
			if (level == 0)
			{
				if (token == TokenComma || node.FirstToken == KeywordSelect
					&& CheckToken(token, new int[] { KeywordInto, KeywordFrom }))
				{
					return false;
				}
			}
			return true;
		}

		private bool ParseTableReference(SqlSyntaxNode node, SqlSyntaxNode child)
		{
			int token = this.Token;

			int level = 0;
			int bracketLevel = 0;
			int childIndex = 0;
			bool afterAs = false;
			bool joined = false;

			string tableName = null;
			string alias = null;

			SqlSyntaxNode subquery = null;
			// level counts top-level tokens: the identifier at level 1 is the table and one at
			// level 2 (or after AS) is the alias. So "emp e" gives table emp and alias e.
			do
			{
				if (subquery != null)
				{
					ParseTableReference(node, subquery);
					subquery = null;
					token = this.Token;
				}

				if (bracketLevel <= 0 && !joined)
				{
					if (token == TokenBracketLeft)
					{
						if (level == 0)
						{
							bracketLevel++;
						}

						// A '(' not followed by SELECT takes the next child node as a nested
						// reference, parsed recursively on the next pass.
						if (PeekToken() != KeywordSelect)
						{
							subquery = this.GetNextChild(child, ref childIndex);
						}
					}
					level++;

					// A join word as the first token is undone, so "JOIN dept d" still reads dept
					// at level 1. A later join word ends the item.
					if (IsJoinKeyword(token))
					{
						if (level != 1)
						{
							break;
						}
						level--;
					}
					else
					{
						if (token == KeywordOn || token == KeywordUsing)
						{
							joined = true;
						}
						else if (SqlSyntaxScheme.IsIdentifier(token, true))
						{
							if (afterAs && alias == null || level == 2)
							{
								alias = this.GetSimpleIdentifier();
							}
							else if (level == 1)
							{
								tableName = this.ParseName();
							}
						}
						afterAs = (token == KeywordAs);
					}
				}
			}
			while (this.NextClauseToken(child, ref token, ref bracketLevel));

			if (tableName != null)
			{
				AddLocalCompletion(node, new CodeCompletion(GetSchemaName(tableName), SqlSyntaxScheme.GetName(tableName), CompletionTable, (SqlSyntaxNode)null));
				node.AddMemberOwner(tableName);
			}

			if (alias != null)
			{
				AddLocalCompletion(node, new CodeCompletion(tableName, alias, CompletionAlias, (SqlSyntaxNode)null));
			}

			// True when stopped on a comma or a join word, meaning another table item follows.
			return (token == TokenComma || IsJoinKeyword(token));
		}

		private bool ParseSelectItem(SqlSyntaxNode node)
		{
			int token = this.Token;
			int level = 0;
			bool afterAs = false;
			string alias = null;
			do
			{
				// The alias is the identifier right after AS, and any later top-level token clears
				// it. So "a AS b" registers b, while "a AS b + 1" registers nothing.
				if (level <= 0)
				{
					if (afterAs && SqlSyntaxScheme.IsIdentifier(token, true))
					{
						alias = this.GetSimpleIdentifier();
					}
					else
					{
						alias = null;
					}
					afterAs = (token == KeywordAs);
				}
			}
			while (this.NextClauseToken(node, ref token, ref level));

			if (alias != null)
			{
				AddLocalCompletion(node, new CodeCompletion(null, alias, CompletionAlias, (SqlSyntaxNode)null));
			}
			return (token == TokenComma);
		}

		private void ParseSelect(SqlSyntaxNode node)
		{
			int childIndex = 0;
			int level = 0;
			bool item = true;
			SqlSyntaxNode child = null;
			// Select items are read while each ends in a comma. At FROM the next child node holds
			// the table references, read one item at a time until ParseTableReference reports no
			// comma or join.
			while (!this.CheckEnd(node, ref level))
			{
				if (child != null)
				{
					item = false;
					if (!this.ParseTableReference(node, child))
					{
						return;
					}
				}
				else
				{
					if (item && !SqlKeywords.IsReserved(this.Token))
					{
						item = this.ParseSelectItem(node);
					}
					if (this.Token == KeywordFrom)
					{
						child = this.GetNextChild(node, ref childIndex);
					}
				}
			}
		}

		protected override CompletionContext GetStartContext(ref SqlSyntaxNode node)
		{
			// Cursor and subtype nodes, and identifier-led nodes whose parent has type 3, take
			// their completion context from the parent node.
			if (node.FirstToken == KeywordCursor || node.FirstToken == KeywordSubtype)
			{
				node = node.Parent as SqlSyntaxNode;
			}
			else if (SqlSyntaxScheme.IsIdentifier(node.FirstToken, true))
			{
				if (SqlNodeType.Equals(node.Parent.NodeType, new int[] { 3 }))
				{
					node = node.Parent as SqlSyntaxNode;
				}
			}
			return base.GetStartContext(ref node);
		}
	}
}
