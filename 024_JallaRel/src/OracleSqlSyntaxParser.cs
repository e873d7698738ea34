/*
 * Plugs Oracle PL/SQL handling into the generic SQL parser by registering token-keyed delegates
 * that the base parser calls when it meets those tokens. A static constructor fills shared image
 * and completion settings once. InitParser and InitLexer fill the base tables on each instance.
 * The lexer carries a line state number (0, 3, 4, 5, 6, 8, 10) from line to line to colour labels,
 * command lines and lines continued with a trailing hyphen. The parser walks tokens with NextToken
 * and PeekToken, builds child nodes and adds completion items for tables, aliases, variables and
 * parameters. m_MemberStartPoint is written by the type parsers and read and cleared by
 * ParseMethod.
 */
using System;
using System.Collections;
using System.Drawing;
using VelneNo.Syntax;
using JallaRel.DbTools;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.ServiceManager;

/// <summary>
/// Provides the syntax parser for the Oracle PL/SQL programming language.
/// </summary>
internal sealed class OracleSqlSyntaxParser : SqlSyntaxParser
{
    /// <summary>
    /// These five lexer delegates are created once in InitLexer and handed to RegisterLexerProc;
    /// m_LexerProc_Label is registered twice, for the label start character in state 0 and for
    /// state 4.
    /// </summary>
    private LexerProc m_LexerProc_Label;
    private LexerProc m_LexerProc_LabelName;
    private LexerProc m_LexerProc_CommandLine;
    private LexerProc m_LexerProc_Continuation;
    private LexerProc m_LexerProc_RestOfLine;
    /// <summary>
    /// Used as a set: every key is added with a null value and only Contains is queried, by
    /// ParseObjectTypeSpec and ParseTypeBody, to note where a member's leading tokens begin.
    /// </summary>
    private Hashtable m_MemberSkipTokens;
    /// <summary>
    /// Returned by GetLanguageId for nodes carrying option 524288, and for a position of (-1,-1)
    /// when the document moniker is not plain.
    /// </summary>
    private Guid m_ExactLanguageId = new Guid("0D9E5319-4918-444f-9A23-BA43F86AF55F");
    /// <summary>
    /// Point.Empty means no member start is pending; the first member skip token sets it, and
    /// ParseMethod moves it into the method node's range and resets it.
    /// </summary>
    private Point m_MemberStartPoint = Point.Empty;

    /// <summary>
    /// Runs once per type and changes static tables that every parser instance shares. Several
    /// entries copy an index already stored under another key, so each source key must already be
    /// present when its line runs.
    /// </summary>
    static OracleSqlSyntaxParser()
    {
        // Set first because token 111 is mapped to this same index on the next line.
        UnknownImageIndex = ImageRepository.GetImageIndex(1719);
        ImageIndexByToken.Add(111, UnknownImageIndex);
        ImageIndexByToken.Add(50397342, ImageRepository.GetImageIndex(1712));
        // Reads back the entry added one line earlier, so these two lines must stay in this order.
        ImageIndexByToken.Add(12583168, ImageIndexByToken[50397342]);
        ImageIndexByToken.Add(46268726, ImageIndexByToken[46268589]);
        ImageIndexByToken.Add(46137755, ImageRepository.GetImageIndex(1717));
        ImageIndexByToken.Add(13632417, ImageRepository.GetImageIndex(16));
        ImageIndexByToken.Add(50332657, ImageIndexByToken[62914884]);
        ImageIndexByToken.Add(13632501, ImageIndexByToken[13632417]);
        ImageIndexByToken.Add(58721328, ImageIndexByToken[62915421]);
        ImageIndexByToken.Add(16, ImageIndexByToken[46268589]);

        // Static completion settings shared by all instances; ParseObject copies
        // AdditionalDatabase into a node's CurrentDatabase when it meets token 25166578.
        CompletionProvider.AdditionalDatabase = "PUBLIC";
        CompletionProvider.MethodParameterFormat = "{0} {1} {2}";
        CompletionProvider.NameConverter = OracleNameConverter.Instance;
    }

    /// <summary>
    /// The Provider Id of the current language service.
    /// </summary>
    public override Guid ProviderId
    {
        // Reports the Type.GUID of OracleProviderModule rather than a value held by this instance.
        get { return typeof(OracleProviderModule).GUID; }
    }

    /// <summary>
    /// Gets the language of the document at a certain point.
    /// </summary>
    /// <param name="position">The position in the document.</param>
    public override Guid GetLanguageId(Point position)
    {
        // A position of (-1,-1) asks about the document as a whole; any other position is resolved
        // to the node found there.
        SqlSyntaxNode node = null;
        bool isPlainMoniker = DocumentHelper.IsPlainMoniker(((SqlSyntaxTree)SyntaxTree).DocumentMoniker);

        // For a non-plain moniker the whole-document query returns the exact id at once; for a
        // plain moniker the first program node decides instead.
        if (position.X == -1 && position.Y == -1)
        {
            if (!isPlainMoniker)
                return this.m_ExactLanguageId;
            node = GetProgramStart();
        }
        else
            node = (SqlSyntaxNode)FindNode(position, isPlainMoniker);

        // Null or the root yields Guid.Empty; any other node yields the exact id when option
        // 524288 is set on its type, otherwise DebugEngineId.
        if (node != null && node != SyntaxTree.Root)
        {
            if (!SqlNodeOptions.CheckOption(node.NodeType, 524288))
                return DebugEngineId;
            return this.m_ExactLanguageId;
        }

        return Guid.Empty;
    }

    /// <summary>
    /// Creates and initializes the completion provider.
    /// </summary>
    public override IDbCompletionProvider CreateCompletionProvider()
    {
        // Every provider made here gets its rules from ValueMapping.Mappings, and the static
        // settings from the static constructor also apply.
        IDbCompletionProvider provider = new CompletionProvider();
        provider.Rules = ValueMapping.Mappings();
        return provider;
    }

    /// <summary>
    /// Creates a new instance of the current parser.
    /// </summary>
    public override object Clone()
    {
        // Returns a fresh parser, so the copy carries none of this instance's state, such as a
        // pending m_MemberStartPoint.
        return new OracleSqlSyntaxParser();
    }

    /// <summary>
    /// Initialize the parsers
    /// </summary>
    protected override void InitParser()
    {
        // The base tables are filled first; the Oracle entries below are added on top of them.
        base.InitParser();

        // Extra object name parts accepted for trigger row references.
        ObjectNameParts = new string[] { ":NEW", ":OLD" };

        // NodeParsers is keyed by token. ParseObjectKeyword looks up its handlers here, so a token
        // added here becomes reachable after an object keyword.
        NodeParsers.Add(50331785, new NodeParseHandler(ParseTableClause));
        NodeParsers.Add(58720532, new NodeParseHandler(this.ParseObjectKeyword));
        NodeParsers.Add(46268726, new NodeParseHandler(this.ParseProgramBody));
        NodeParsers.Add(25166315, new NodeParseHandler(this.ParseIntoTarget));
        NodeParsers.Add(62915421, new NodeParseHandler(this.ParseSelect));

        // Both keys map to terminator 46268953, the token ParseLoop stops on to hand off the loop
        // body.
        ClauseTerminators.Add(46137755, 46268953);
        ClauseTerminators.Add(46138414, 46268953);

        // Keyed by completion type flag. Each handler then creates its completion with the same
        // flag, for example ParseCursor with 35184372088832 and ParsePackageSpec with 4096.
        ObjectTypeParsers.Add(35184372088832L, new NodeParseHandler(ParseCursor));
        ObjectTypeParsers.Add(17592186044416L, new NodeParseHandler(this.ParseIndexObject));
        ObjectTypeParsers.Add(4194304L, new NodeParseHandler(this.ParseTypeBody));
        ObjectTypeParsers.Add(4096L, new NodeParseHandler(ParsePackageSpec));
        ObjectTypeParsers.Add(8388608L, new NodeParseHandler(this.ParsePackageBody));
        ObjectTypeParsers.Add(16384L, new NodeParseHandler(ParseEmbeddedStatements));
        ObjectTypeParsers.Add(32768L, new NodeParseHandler(this.ParseSynonym));
        ObjectTypeParsers.Add(8796093022208L, new NodeParseHandler(this.ParseNamedObject));
        ObjectTypeParsers.Add(524288L, new NodeParseHandler(ParseTypeDeclaration));

        // Created here rather than at the field, so ParseObjectTypeSpec and ParseTypeBody depend
        // on InitParser having run.
        m_MemberSkipTokens = new Hashtable();

        m_MemberSkipTokens.Add(4194563, null);
        m_MemberSkipTokens.Add(4194704, null);
        m_MemberSkipTokens.Add(4194786, null);
        m_MemberSkipTokens.Add(4194851, null);
        m_MemberSkipTokens.Add(25166473, null);
        m_MemberSkipTokens.Add(4194868, null);
        m_MemberSkipTokens.Add(25166514, null);
        m_MemberSkipTokens.Add(4195001, null);
        m_MemberSkipTokens.Add(4195221, null);

        // ParseParameter collects tokens in SkippedTokens as parameter modifiers joined by spaces.
        SkippedTokens.Add(4194928, null);

        ExcludedTokens.Add(25166313, null);
        ExcludedTokens.Add(25166395, null);
        ExcludedTokens.Add(25166849, null);

        // StatementParsers is keyed by a statement's leading token. 46268726 appears both here
        // (declarations) and in NodeParsers (ParseProgramBody), and 46137755 appears here and as a
        // ClauseTerminators key.
        StatementParsers.Add(25165971, new NodeParseHandler(ParseDeclarations));
        StatementParsers.Add(46268726, new NodeParseHandler(ParseDeclarations));
        StatementParsers.Add(46137714, new NodeParseHandler(ParseExceptionHandlers));
        StatementParsers.Add(33620344, new NodeParseHandler(ParsePrefixedStatement));
        StatementParsers.Add(46203257, new NodeParseHandler(ParsePrefixedStatement));
        StatementParsers.Add(46137755, new NodeParseHandler(this.ParseLoop));
        StatementParsers.Add(62915039, new NodeParseHandler(this.ParseInsert));
        StatementParsers.Add(25166318, new NodeParseHandler(ParseDeclarations));
        StatementParsers.Add(46138025, new NodeParseHandler(this.ParseOpenFor));
        StatementParsers.Add(58721328, new NodeParseHandler(this.ParseWithClause));
        StatementParsers.Add(16, new NodeParseHandler(ParseLabeledBlock));
    }

    /// <summary>
    /// Gets the first program node of the document.
    /// </summary>
    private SqlSyntaxNode GetProgramStart()
    {
        // Returns the first root child whose type is none of 6, 7, 0 or 1, or null when the root
        // has no children or all of them are of those types.
        if (SyntaxTree.Root.ChildList != null)
        {
            for (int i = 0; i < ((ICollection)SyntaxTree.Root.ChildList).Count; i++)
            {
                // The array form of SqlNodeType.Equals is used as an any-of test against the
                // listed types.
                if (!SqlNodeType.Equals(SyntaxTree.Root.ChildList[i].NodeType, new int[] { 6, 7, 0, 1 }))
                    return SyntaxTree.Root.ChildList[i] as SqlSyntaxNode;
            }
        }

        return null;
    }

    /// <summary>
    /// Attempts to access a navigatable object with the specified source.
    /// </summary>
    /// <param name="source">The searched reference.</param>
    /// <param name="declaration">Specifies whether to search from declaration or definition.</param>
    /// <param name="nearest">Specifies whether to always return an object.</param>
    /// <returns>The found object.</returns>
    public override CompletionItem FindNavigatable(CompletionItem source, bool declaration, bool nearest)
    {
        // Walks from source up its parents to the nearest container, then looks up that
        // container's counterpart (declaration or definition) in the repository, and maps source
        // into it when source was a member.
        CompletionItem result = source;
        bool hasParent = false;
        CompletionItem navigatable = result;
        // The union of 4096, 65536, 4194304 and 8388608, the same flags from which searchTypes is
        // chosen below.
        long navigatableTypes = 12652544L;

        // Find the nearest navigatable parent
        while (navigatable != null && (navigatable.Type & navigatableTypes) == 0L)
        {
            navigatable = navigatable.GetParent();
            hasParent = true;
        }

        if (navigatable != null)
        {
            // Declaration: 8388608 searches 4096 and anything else searches 65536. Definition:
            // 4096 searches 8388608 and anything else 4194304. Bit 16384 is always added. For
            // example, a container of type 4096 with declaration false searches 8388608 or 16384.
            long searchTypes = declaration ? navigatable.Type == 8388608L ? 4096L : 65536L :
                navigatable.Type == 4096L ? 8388608L : 4194304L;
            searchTypes |= 16384L;

            // When the container already is of a searched kind, source itself is the answer.
            if ((navigatable.Type & searchTypes) != 0L)
                return source;

            CompletionRepository2 repository = CompletionRepository as CompletionRepository2;
            result = (CompletionItem)repository.FindCompletion(navigatable.FullName, searchTypes);

            if (result != null)
            {
                // hasParent means source was a member below the container, so the counterpart's
                // member with the same identity is wanted rather than the container.
                if (hasParent)
                {
                    CompletionItem owner = result;

                    if (result.Members != null)
                    {
                        // A missing member falls back to source unless nearest is set, in which
                        // case the counterpart container itself is returned.
                        int i = ((CompletionList)result.Members).IndexOf(source);
                        if (i > -1)
                            result = (CompletionItem)result.Members[i];
                        else if (!nearest)
                            result = source;
                    }
                    else
                    {
                        // When the counterpart has no member list, an item is built from the
                        // counterpart's name and source's name and type, and owned by the
                        // counterpart.
                        result = new CompletionItem(result.Name, source.Name, source.Type, (SqlSyntaxNode)null);
                        result.SetOwner(owner);
                    }
                }
            }
        }

        return result;
    }

    public override ICodeCompletion SearchLocalCompletion(ref string name, SqlSyntaxNode node, long allowedTypes)
    {
        // Bits 1024 and 2048 are always added to whatever the caller allows before the base
        // search.
        allowedTypes |= 3072L;
        return base.SearchLocalCompletion(ref name, node, allowedTypes);
    }

    protected override bool IsSqlContext(ISyntaxNode node)
    {
        // Every node counts as SQL context for this language.
        return true;
    }

    #region Lexer

    protected override void InitLexer()
    {
        base.InitLexer();

        // Delegates are created once and held in fields so the same instances can be registered
        // and compared.
        m_LexerProc_Label = new LexerProc(LexProgramLabel);
        m_LexerProc_LabelName = new LexerProc(LexLabelName);
        m_LexerProc_CommandLine = new LexerProc(this.LexCommandLine);
        m_LexerProc_Continuation = new LexerProc(this.LexContinuedLine);
        m_LexerProc_RestOfLine = new LexerProc(this.LexRestOfLine);

        // Only the state 0 registration is tied to a character, the first of ProgramLabelStart;
        // the others apply to a whole lexer state.
        RegisterLexerProc(0, SyntaxScheme.ProgramLabelStart[0], m_LexerProc_Label);
        RegisterLexerProc(3, m_LexerProc_LabelName);
        RegisterLexerProc(4, m_LexerProc_Label);
        RegisterLexerProc(6, m_LexerProc_Continuation);
        RegisterLexerProc(8, m_LexerProc_CommandLine);
        RegisterLexerProc(10, m_LexerProc_RestOfLine);
    }

    /// <summary>
    /// An empty line ends a pending continuation: states 6 and 8 drop to 0 before the base lexer
    /// runs, so a blank line breaks a hyphen-continued line.
    /// </summary>
    public override int ParseText(int state, int line, string str, ref int pos, ref int len, ref int style)
    {
        if (str == string.Empty)
        {
            if (state == 6 || state == 8)
                state = 0;
        }

        return base.ParseText(state, line, str, ref pos, ref len, ref style);
    }

    /// <summary>
    /// Same empty-line reset as the other overload; both must change together.
    /// </summary>
    public override int ParseText(int state, int line, string str, ref short[] colorData)
    {
        if (str == string.Empty)
        {
            if (state == 6 || state == 8)
                state = 0;
        }

        return base.ParseText(state, line, str, ref colorData);
    }

    protected override bool UpdateLine()
    {
        // The line index is captured before the base call so a skip of several lines can be
        // detected.
        int previousLine = lineIndex;
        bool result = base.UpdateLine();

        // More than one line advanced, for example 3 to 5, means a line was skipped: state 8 falls
        // back to 5 and state 6 to 0, so a continuation never spans a gap.
        if (previousLine + 1 < lineIndex)
        {
            if (State == 6 || State == 8)
                State = State == 8 ? 5 : 0;
        }

        return result;
    }

    protected override int KeywordProc()
    {
        // Token 16778291 switches to state 10, so LexRestOfLine consumes the rest of the line as
        // one token.
        int token = base.KeywordProc();

        if (token == 16778291)
        {
            State = 10;
        }
        else if (token == 33620765 || token == 33620764)
        {
            // At the start of a line these two tokens turn the remainder of the line into a
            // command line token 4 via LexCommandLine.
            if (IsAtLineStart())
                return this.LexCommandLine();
        }

        return token;
    }

    protected override int DelimiterProc()
    {
        int token = base.DelimiterProc();

        // A ProgramDelimiter at position 1 is the line's first character. When only whitespace
        // follows, it becomes token 14; otherwise the position is restored so the whitespace is
        // lexed normally.
        if (token == SyntaxScheme.ProgramDelimiter && currentPos == 1)
        {
            int position = currentPos;
            LexSpace();

            if (currentPos >= source.Length)
                token = 14;
            else
                currentPos = position;
        }
        else if (token == 111 && IsAtLineStart() && currentPos < source.Length)
        {
            // Token 111 at line start with more text enters state 6, the state bound to
            // m_LexerProc_Continuation.
            State = 6;
        }

        return token;
    }

    private int LexProgramLabel()
    {
        // State 0: a label start must match ProgramLabelStart in full; on success the lexer enters
        // state 3 (expecting a name) and returns token 16.
        if (State == 0)
        {
            if (!TryConsumeText(SyntaxScheme.ProgramLabelStart))
                return DelimiterProc();

            State = 3;
            LexSpace();
            return 16;
        }

        // Whitespace is skipped. In state 3 or at end of line token 16 is returned; otherwise
        // (state 4) the call repeats to test for the end marker after the spaces.
        if (char.IsWhiteSpace(source[currentPos]))
        {
            LexSpace();

            if (State == 3 || currentPos == source.Length)
                return 16;

            return LexProgramLabel();
        }

        // State 4 follows a name. ProgramLabelEnd is matched character by character, and the state
        // returns to 0 whether or not it matches.
        if (State == 4)
        {
            State = 0;
            int matched = 0;

            while (matched < SyntaxScheme.ProgramLabelEnd.Length && currentPos < source.Length
                && source[currentPos] == SyntaxScheme.ProgramLabelEnd[matched])
            {
                currentPos++;
                matched++;
            }

            // A full match returns 17, the token that ends ParseProgramLabel's loop.
            if (matched == SyntaxScheme.ProgramLabelEnd.Length)
                return 17;

            // A partial match is undone, so with a two-character marker where only the first
            // matches, the position moves back by 1.
            currentPos -= matched;
        }

        // Without a label end, the state change is announced and the current character is lexed by
        // its normal handler.
        this.StateChanged();
        LexerProc proc = GetLexerProc(source[currentPos]);
        return proc();
    }

    private int LexLabelName()
    {
        // Label names must begin with a letter; after that letters, digits 0-9 and underscore are
        // consumed.
        char ch = source[currentPos];

        if (char.IsWhiteSpace(ch))
            return LexProgramLabel();

        // A non-letter leaves label mode at state 0, and the character is dispatched to its normal
        // handler.
        if (!char.IsLetter(ch))
        {
            State = 0;
            this.StateChanged();
            LexerProc proc = GetLexerProc(ch);
            return proc();
        }

        // The pre-increment skips the first letter, which was already checked.
        while (++currentPos < source.Length)
        {
            ch = source[currentPos];

            if (!char.IsLetter(ch) && (ch < '0' || ch > '9') && ch != '_')
                break;
        }

        State = 4;
        return 6;
    }

    /// <summary>
    /// At end of line token 4 is returned with no state change.
    /// </summary>
    private int LexCommandLine()
    {
        if (currentPos == source.Length)
            return 4;

        bool continued = false;

        while (currentPos < source.Length)
        {
            // The flag stays true only while the characters after the last hyphen are whitespace.
            // For "x - " it ends true, and for "a-b" it ends false.
            continued = source[currentPos] == '-' || continued && char.IsWhiteSpace(source[currentPos]);
            currentPos++;
        }

        // A trailing hyphen gives state 8, so the command continues on the next line; otherwise
        // the state is 5.
        State = continued ? 8 : 5;
        return 4;
    }

    /// <summary>
    /// The whole line is consumed as token 1; state 6 is kept only when the line ends in a hyphen
    /// plus optional whitespace, using the same rule as LexCommandLine.
    /// </summary>
    private int LexContinuedLine()
    {
        bool continued = false;

        while (currentPos < source.Length)
        {
            char ch = source[currentPos];
            // Evaluated as (continued && whitespace) || hyphen, so any later non-hyphen, non-space
            // character clears the flag.
            continued = continued && char.IsWhiteSpace(ch) || ch == '-';
            currentPos++;
        }

        // Leaving state 6 lets the next line be lexed normally.
        if (!continued)
            State = 0;

        return 1;
    }

    private int LexRestOfLine()
    {
        // A line made of a single character that DelimiterProc turns into token 14 ends state 10
        // and is returned as 14.
        if (currentPos == 0 && source.Length == 1 && DelimiterProc() == 14)
        {
            State = 0;
            return 14;
        }

        // Any other line is swallowed whole as token 12, and state 10 carries over to the next
        // line.
        currentPos = source.Length;
        return 12;
    }

    #endregion

    #region Syntax Parser

    protected override int GetNodeType(int token, SqlSyntaxNode parentNode)
    {
        // Tokens 46268726 and 16 (the label start from LexProgramLabel) get type 524291, which
        // includes bit 524288, the option GetLanguageId tests.
        if (token == 46268726 || token == 16)
            return 524291;

        // Directly under the root, token 111 and command keywords become type-2 nodes.
        if (parentNode == SyntaxTree.Root)
        {
            if (token == 111 || SqlKeywords.IsCommand(token))
                return 2;
        }

        return base.GetNodeType(token, parentNode);
    }

    private void ParseCursor(SqlSyntaxNode node)
    {
        // The completion is created before scanning, so it exists even if the statement is cut
        // short.
        node.Completion = CreateCompletion(node, 35184372088832L);

        int token;
        bool afterIs = false;

        // Only the token right after 25166318 can start a nested query (62915421 or 58721328); the
        // flag clears after that one token either way.
        while (!IsStatementEnd(token = NextToken()))
        {
            if (afterIs)
            {
                if (token == 62915421 || token == 58721328)
                    ParseStatement(node);

                afterIs = false;
            }
            else if (token == 25166318)
            {
                afterIs = true;
            }
        }
    }

    protected override string ParseDataType()
    {
        // The base result wins; the Oracle forms below are tried only when it returns null.
        string dataType = base.ParseDataType();

        if (dataType != null)
            return dataType;

        int token = Token;
        bool loop = true;
        // A leading 16778079 selects the keyword-run path, which advances over keywords but builds
        // no string.
        bool isSpecialType = token == 16778079;

        while (loop)
        {
            if (isSpecialType)
            {
                // The run stops at 4195120 or when the next token is not a keyword.
                loop = token != 4195120 && SqlKeywords.IsKeyword(PeekToken());
            }
            else if (dataType == null)
            {
                if (token == 25690890)
                {
                    // After 25690890, the loop continues only if an identifier follows, which is
                    // then read as the name.
                    loop = SqlSyntaxScheme.IsIdentifier(PeekToken(), true);
                }
                else
                {
                    // A qualified name is read; the loop continues only when token 100 follows.
                    dataType = ReadQualifiedName();
                    loop = dataType != null && PeekToken() == 100;
                }
            }
            else if (token == 100)
            {
                // Token 100's text is appended; the loop goes on only when 13632501 or 12583751
                // follows, and that token's text is appended in the final branch, which ends the
                // loop.
                dataType += TokenString;
                token = PeekToken();
                loop = token == 13632501 || token == 12583751;
            }
            else
            {
                dataType += TokenString;
                loop = false;
            }

            if (loop)
                token = NextToken();
        }

        return dataType;
    }

    private void ParseDeclarations(SqlSyntaxNode node)
    {
        int token;
        bool skipToDelimiter = false;

        // Declarations end at -1, 14 or 46268589; a fresh array is built on each iteration.
        while (!IsAnyOf(token = NextToken(), new int[] { -1, 14, 46268589 }))
        {
            if (skipToDelimiter)
            {
                // Token 46138082 causes everything up to the statement delimiter to be skipped.
                skipToDelimiter = token != SyntaxScheme.StatementDelimiter;
            }
            else if (IsAnyOf(token, new int[] { 13631775, 13631910, 13632239, 13632417, 13632501 }))
            {
                ParseStatement(node);
            }
            else if (token == 46138082)
            {
                // Sets up the skip; the delimiter itself ends it.
                skipToDelimiter = true;
            }
            else if (SqlSyntaxScheme.IsIdentifier(token, true))
            {
                ParseVariable(node);
            }
        }

        // Ending on 46268589 hands that token to ParseStatement as a nested block.
        if (token == 46268589)
            ParseStatement(node);
    }

    private void ParseExceptionHandlers(SqlSyntaxNode node)
    {
        int token;
        int position = 0;

        // 12583275 is only peeked, never consumed here, so the enclosing parser sees it.
        while (PeekToken() != 12583275 && !IsStatementEnd(token = NextToken()))
        {
            if (token == 12714952)
            {
                // When reparsing, each handler is parsed in full; otherwise TryParseChild reuses
                // existing children, with position advancing across handlers.
                if (IsReparsing)
                    ParseStatement(node);
                else
                    TryParseChild(node, ref position);
            }
        }
    }

    private void ParseLoop(SqlSyntaxNode node)
    {
        bool afterParenthesis = false;
        int token;
        int position = 0;
        int depth = 0;

        // TrackNesting updates depth and ends the loop; depth counts nesting around each token.
        while (!TrackNesting(token = NextToken(), ref depth))
        {
            if (depth > 0)
            {
                if (afterParenthesis && token == 62915421)
                    ParseStatement(node);

                // Only a 62915421 immediately after token 101, inside nesting, is parsed as a
                // nested query.
                afterParenthesis = token == 101;
            }
            else if (token == 46268953)
            {
                // At depth 0, 46268953 hands the loop body to a single child parse, and the method
                // returns.
                if (IsReparsing)
                {
                    ParseStatement(node);
                    return;
                }

                TryParseChild(node, ref position);
                return;
            }
        }
    }

    /// <summary>
    /// Starts parsing at create functions
    /// </summary>
    protected override void ParseMethod(SqlSyntaxNode node)
    {
        // A pending start recorded by the type parsers is moved onto this method so its range
        // covers the leading member tokens; it is then cleared so the next member starts fresh.
        if (m_MemberStartPoint != Point.Empty)
        {
            node.Range.StartPoint = m_MemberStartPoint;
            m_MemberStartPoint = Point.Empty;
        }

        base.ParseMethod(node);

        // Assumes the node has a parent; the parent's completion decides whether a body can
        // follow.
        ICodeCompletion comp = ((SqlSyntaxNode)node.Parent).Completion;

        if (comp != null)
        {
            // Under a container of type 4096 or one flagged 65536, methods are declarations only
            // and ParseMemberDeclaration reads just the signature.
            if (comp.Type == 4096L || (comp.Type & 65536L) != 0L)
            {
                ParseMemberDeclaration(node);
                return;
            }
        }

        int token;
        bool readReturnType = false;

        while (!IsStatementEnd(token = NextToken()))
        {
            if (readReturnType)
            {
                node.Completion.DataType = ParseDataType();
                readReturnType = false;
            }

            // The return type is read on the next iteration, so ParseDataType starts at the token
            // after 46138163; only completions of type 1024 record one.
            if (token == 46138163)
            {
                readReturnType = node.Completion != null && node.Completion.Type == 1024L;
            }
            else if (token == 25165971 || token == 25166318)
            {
                // 25165971 or 25166318 starts the declaration section unless 16777721 follows;
                // ParseDeclarations then owns the rest of the method.
                if (PeekToken() != 16777721)
                {
                    ParseDeclarations(node);
                    return;
                }
            }
        }
    }

    private void ParseMemberDeclaration(SqlSyntaxNode node)
    {
        int token;
        int depth = 0;

        // Tokens are peeked before being consumed so the closing token that makes depth negative
        // is left for the caller.
        while (!TrackNesting(token = PeekToken(), ref depth) && depth >= 0)
        {
            NextToken();

            // Token 104 at depth 0 ends the member after being consumed.
            if (token == 104 && depth == 0)
                return;

            if (token == 46138163 && node.Completion != null && node.Completion.Type == 1024L)
            {
                node.Completion.DataType = ParseDataType();
            }
        }
    }

    private void ParseLabeledBlock(SqlSyntaxNode node)
    {
        // With no label, done is set and the loop only drains to statement end.
        bool done = false;
        string name = ParseProgramLabel();

        if (name == null)
            done = true;
        else
            node.Name = name;

        int token;

        while (!IsStatementEnd(token = NextToken()))
        {
            if (!done)
            {
                // Only the first token after the label is examined; 46268726 or 46268589 starts a
                // block that is parsed before returning, and anything else falls through to
                // draining.
                if (token == 46268726)
                    ParseDeclarations(node);
                else if (token == 46268589)
                    ParseProgramUnit(node);
                else
                    done = true;

                if (!done)
                    return;
            }
        }
    }

    /// <summary>
    /// Adds 65536 to a type completion of 524288, the flag ParseMethod checks to treat member
    /// methods as declarations only.
    /// </summary>
    private void ParseObjectTypeSpec(SqlSyntaxNode node)
    {
        if (node.Completion != null && node.Completion.Type == 524288L)
        {
            (node.Completion as CompletionItem).AddTypeFlags(65536L);
        }

        int token;
        int depth = 0;
        bool skipToComma = false;

        while (!TrackNesting(token = NextToken(), ref depth))
        {
            if (skipToComma)
            {
                // After 46138082, tokens are skipped until 104 at depth 0.
                skipToComma = !(token == 104 && depth == 0);
            }
            else if (token == 13631910 || token == 13632239)
            {
                ParseStatement(node);
            }
            else if (m_MemberSkipTokens.Contains(token))
            {
                // Only the first member skip token is kept, so leading tokens before a method set
                // its start once.
                if (m_MemberStartPoint == Point.Empty)
                    m_MemberStartPoint = TokenPosition;
            }
            else if (token == 46138082)
            {
                skipToComma = true;
            }
            else if (SqlSyntaxScheme.IsIdentifier(token, true) || SqlKeywords.IsKeyword(token))
            {
                ParseAttribute(node);
            }
        }
    }

    private void ParseTypeBody(SqlSyntaxNode node)
    {
        // An existing completion is kept; one of type 4194304 is created only when missing.
        if (node.Completion == null)
            node.Completion = CreateCompletion(node, 4194304L);

        int token;
        bool afterEnd = false;

        while (!IsStatementEnd(token = NextToken()))
        {
            // Ends only at the statement delimiter that follows 12583275; a delimiter before it
            // does not end the body.
            if (afterEnd && token == SqlSyntaxScheme.Instance.StatementDelimiter)
                return;

            // Member skip tokens mark a pending start exactly as in ParseObjectTypeSpec, for
            // ParseMethod to consume.
            if (m_MemberSkipTokens.Contains(token))
            {
                if (m_MemberStartPoint == Point.Empty)
                    m_MemberStartPoint = TokenPosition;
            }
            else if (token == 13631910 || token == 13632239)
            {
                ParseStatement(node);
            }
            else if (token == 12583275)
            {
                // Arms the delimiter check above.
                afterEnd = true;
            }
        }
    }

    private void ParseOpenFor(SqlSyntaxNode node)
    {
        int token;
        int depth = 0;
        bool afterFor = false;
        bool done = false;

        // Runs until TrackNesting reports the end; after the decision below, the remaining tokens
        // are only drained.
        while (!TrackNesting(token = NextToken(), ref depth))
        {
            if (!done)
            {
                if (afterFor)
                {
                    // Only the token right after 46137755 is tested: 62915421 is parsed as a
                    // nested query, and anything else stops all further parsing.
                    if (token == 62915421)
                        ParseStatement(node);
                    else
                        done = true;
                }
                else if (token == 46137755)
                {
                    afterFor = true;
                }
            }
        }
    }

    private void ParsePackageSpec(SqlSyntaxNode node)
    {
        // The null check keeps the 8388608 completion set by ParsePackageBody.
        if (node.Completion == null)
            node.Completion = CreateCompletion(node, 4096L);

        int token;
        bool beforeBody = true;
        bool skipToDelimiter = false;
        bool afterEnd = false;

        // Besides -1 and 14, the only way out is the delimiter after 12583275.
        while (!IsAnyOf(token = NextToken(), new int[] { -1, 14 }))
        {
            if (afterEnd)
            {
                if (token == SyntaxScheme.StatementDelimiter)
                    return;
            }
            else if (beforeBody)
            {
                // Tokens up to and including 25165971 or 25166318 form the header and are ignored.
                beforeBody = token != 25165971 && token != 25166318;
            }
            else if (skipToDelimiter)
            {
                skipToDelimiter = token != SyntaxScheme.StatementDelimiter;
            }
            else if (token == 12583275)
            {
                afterEnd = true;
            }
            else if (token == 46138082)
            {
                skipToDelimiter = true;
            }
            else if (IsAnyOf(token, new int[] { 46268589, 13631775, 13631910, 13632239, 13632417, 13632501 }))
            {
                ParseStatement(node);
            }
            else if (SqlSyntaxScheme.IsIdentifier(token, true))
            {
                ParseVariable(node);
            }
        }
    }

    private void ParsePackageBody(SqlSyntaxNode node)
    {
        // The type is set before the shared loop, so a body is parsed exactly like a spec but
        // keeps 8388608.
        node.Completion = CreateCompletion(node, 8388608L);
        ParsePackageSpec(node);
    }

    /// <summary>
    /// Starts to parse the description of a parameter.
    /// </summary>
    /// <param name="node">The current root node.</param>
    /// <returns>The parsed parameter.</returns>
    protected override object ParseParameter(SqlSyntaxNode node)
    {
        // Works as a state machine: 0 reads the name, -1 means no name (tokens are then only
        // consumed), 1 collects modifiers, 2 reads the data type, 3 is done.
        Point position = Point.Empty;
        int depth = 0;
        int state = 0;
        int token;
        string name = null;
        string modifiers = null;
        string dataType = null;

        // Peek first so the token that makes depth negative can be checked after consuming.
        while (!TrackNesting(token = PeekToken(), ref depth))
        {
            NextToken();

            // Ends on a negative depth or on 104 at depth 0; both are consumed.
            if (depth < 0 || (token == 104 && depth == 0))
                break;

            // The position is taken only when a name was read, so the completion points at the
            // name.
            if (state == 0)
            {
                name = ReadIdentifierOrNull();

                state = name == null ? -1 : 1;

                if (state == 1)
                {
                    position = TokenPosition;
                }
            }
            else if (state == 1)
            {
                // Consecutive SkippedTokens join with single spaces; two such tokens A and B give
                // "A B".
                if (SkippedTokens.Contains(token))
                {
                    modifiers = modifiers == null ? TokenString : string.Format("{0} {1}", modifiers, TokenString);
                }
                else
                {
                    state++;
                }
            }

            // This is a separate if, so the token that ended the modifiers is where ParseDataType
            // starts, in the same iteration.
            if (state == 2)
            {
                dataType = ParseDataType();
                state++;
            }
        }

        if (name != null)
        {
            // A named parameter becomes a local completion of type 8 and is returned as
            // DbParameterMember; without a name null is returned and nothing is added.
            CompletionItem parameter = new CompletionItem((string)null, name, 8L, (SqlSyntaxNode)null);
            parameter.DataType = dataType;
            parameter.SetPosition(position);
            AddLocalCompletion(node, parameter);
            return new DbParameterMember(name, dataType, modifiers);
        }

        return null;
    }

    protected override void ParseProgramExpression(SqlSyntaxNode parentNode)
    {
        // The node gets type 2 plus bits 1572864 and a fixed name; its tokens are skipped to
        // statement end.
        SqlSyntaxNode expression = CreateNode(2);
        expression.NodeType |= 1572864;
        expression.Name = "Expression";

        // The empty loop only consumes tokens.
        while (!IsStatementEnd(NextToken()))
        {
        }

        CloseNode(parentNode);
    }

    /// <summary>
    /// Searches and returns the program label.
    /// </summary>
    /// <returns>The label or no value</returns>
    protected override string ParseProgramLabel()
    {
        int token;
        string label = null;

        // Only tokens 16, 6 and 17 from the label lexer are accepted; the last 6 seen supplies the
        // label. The sequence 16, 6 "X", 17 returns "X".
        while (!IsStatementEnd(token = NextToken()))
        {
            if (token == 6)
            {
                label = TokenString;
            }
            else if (token == 17)
            {
                break;
            }
            else if (token != 16)
            {
                // Any other token means this is not a label, so null is returned even after a name
                // was read.
                return null;
            }
        }

        return label;
    }

    private void ParseTypeAttributes(SqlSyntaxNode node)
    {
        // Tokens of type 1 become attributes; depth counts 101 against 102, and the loop breaks
        // when 102 brings depth to 0 or below.
        int depth = 0;

        while (!IsStatementEnd(NextToken()))
        {
            if (Token == 1)
            {
                ParseAttribute(node);
            }
            else if (Token == 101)
            {
                depth++;
            }
            else if (Token == 102)
            {
                if (--depth <= 0)
                    break;
            }
        }

        // After the list, trailing 109 and 4 tokens are consumed through peeks; any other token
        // returns without consuming it.
        int token = Token;

        while (!IsStatementEnd(token))
        {
            token = PeekToken();

            if (token != 109 && token != 4)
                return;

            NextToken();
        }
    }

    private void ParseTypeDeclaration(SqlSyntaxNode node)
    {
        // Declarations starting with 13632417 get a completion but their body is not examined.
        bool skipBody = node.FirstToken == 13632417;
        node.Completion = CreateCompletion(node, 524288L);

        int token;

        while (!IsStatementEnd(token = NextToken()))
        {
            if (!skipBody)
            {
                if (token == 16777882 || token == 16778237)
                {
                    this.ParseObjectTypeSpec(node);
                    return;
                }

                if (token == 12583685)
                {
                    ParseTypeAttributes(node);
                    return;
                }

                // Tokens 16778276 or 263205 add flag 131072, and 26215352 adds 262144; the scan
                // continues to statement end.
                if (node.Completion != null)
                {
                    if (token == 16778276 || token == 263205)
                        (node.Completion as CompletionItem).AddTypeFlags(131072L);
                    else if (token == 26215352)
                        (node.Completion as CompletionItem).AddTypeFlags(262144L);
                }
            }
        }
    }

    private void ParseAttribute(SqlSyntaxNode node)
    {
        // Attribute nodes are type 5 and take bit 524288 from their parent, so GetLanguageId
        // treats them like their container.
        SqlSyntaxNode attribute = CreateNode(5);
        attribute.Name = TokenString;
        // Bit 524288 is copied only if the parent has it.
        attribute.NodeType |= node.NodeType & 524288;
        attribute.FirstToken = 50397342;

        CompletionItem completion = CreateCompletion(attribute, 2L);
        int depth = 0;
        // The data type is read once, from the token after the name, and only when a completion
        // exists.
        bool readDataType = completion != null;

        // Peeking keeps the closing token that makes depth negative for the caller; 104 at depth 0
        // is consumed and ends the attribute.
        while (!TrackNesting(PeekToken(), ref depth) && depth >= 0)
        {
            if (NextToken() == 104 && depth == 0)
                break;

            if (readDataType)
            {
                completion.DataType = ParseDataType();
                readDataType = false;
            }
        }

        CloseNode(node);
    }

    private void ParseVariable(SqlSyntaxNode node)
    {
        // Variable nodes are type 5 and take bit 524288 from their parent, like ParseAttribute.
        SqlSyntaxNode variable = CreateNode(5);
        variable.Name = TokenString;
        variable.NodeType |= node.NodeType & 524288;

        int kind = -1;
        string dataType = null;
        bool readDataType = true;

        // Stops before token 14 without consuming it, or after a negative token or the statement
        // delimiter.
        while (PeekToken() != 14)
        {
            int token = NextToken();

            if (token < 0 || token == SyntaxScheme.StatementDelimiter)
                break;

            // Once kind is 46137714 the remaining tokens are ignored. 12583168 sets kind, but
            // later tokens can still be read, and the first other token supplies the data type.
            if (kind != 46137714)
            {
                if (token == 12583168)
                {
                    kind = token;
                }
                else if (token == 46137714)
                {
                    kind = token;
                }
                else if (readDataType)
                {
                    dataType = ParseDataType();
                    readDataType = false;
                }
            }
        }

        // FirstToken is the kind token or 50397342; both have images assigned in the static
        // constructor.
        variable.FirstToken = kind > -1 ? kind : 50397342;

        if (kind != 46137714)
        {
            // 46137714 gets no completion; 12583168 gets type 4, and anything else type 2.
            CompletionItem completion = CreateCompletion(variable, kind == 12583168 ? 4L : 2L);

            if (completion != null)
                completion.DataType = dataType;
        }

        CloseNode(node);
    }

    /// <summary>
    /// Parses an index definition.
    /// </summary>
    /// <param name="node">The node containing the current parsed tree.</param>
    private void ParseIndexObject(SqlSyntaxNode node)
    {
        // afterOn is true only when the current token on entry is 25166500, so only the following
        // token is read as the indexed object's name.
        bool afterOn = Token == 25166500;
        Point namePosition = Point.Empty;

        while (!IsStatementEnd(NextToken()))
        {
            if (afterOn)
            {
                // The end of the name becomes the declaration scope position applied below.
                ParseObjectName(node, 106, 17592186044416L);
                namePosition = GetTokenEnd();
            }

            afterOn = false;
        }

        // An unnamed node is named just by the uppercase type name.
        if (node.Name == string.Empty)
        {
            node.Name = CompletionItem.GetTypeName(17592186044416L).ToUpper();
            return;
        }

        node.Name = string.Format("{0} ON {1}", CompletionItem.GetTypeName(17592186044416L).ToUpper(), node.Name);

        // The declaration scope attribute, when present, is moved to the end of the indexed
        // object's name.
        ISyntaxAttribute attr = node.FindAttribute(SyntaxConsts.DeclarationScope);
        if (attr != null)
            attr.Position = namePosition;
    }

    protected override void ParseObject(SqlSyntaxNode node)
    {
        // When the node does not start with an object keyword, tokens are consumed up to the next
        // one; 25166578 on the way sets the schema to AdditionalDatabase.
        if (SqlKeywords.IsObject(node.FirstToken))
        {
            base.ParseObject(node);
            return;
        }

        int depth = 0;

        // PeekToken keeps the object keyword for base.ParseObject.
        while (!SqlKeywords.IsObject(PeekToken()))
        {
            if (TryConsumeNodeEnd(node, ref depth))
                return;

            // The PUBLIC schema set here is read and cleared by ParseSynonym.
            if (Token == 25166578)
            {
                node.CurrentDatabase = CompletionProvider.AdditionalDatabase;
            }
        }

        base.ParseObject(node);
    }

    private void ParseInsert(SqlSyntaxNode node)
    {
        int token;
        int depth = 0;

        // 25166315 opens an INTO child; 62915421 and 58721328 start nested queries.
        while (!TryConsumeNodeEnd(node, ref depth))
        {
            token = Token;

            if (token == 25166315)
                ParseInsertInto(node);
            else if (IsAnyOf(token, new int[] { 62915421, 58721328 }))
                ParseStatement(node);
        }
    }

    private void ParseInsertInto(SqlSyntaxNode node)
    {
        // An INTO node of type 8 is named after the current token text in upper case, and only
        // queries inside it are parsed.
        SqlSyntaxNode intoNode = CreateNode(8);
        intoNode.Name = TokenString.ToUpper();

        int depth = 0;

        while (!TryConsumeNodeEnd(intoNode, ref depth))
        {
            if (Token == 62915421)
                ParseStatement(intoNode);
        }

        CloseNode(node);
    }

    protected override bool IsColumn()
    {
        // Can only narrow the base answer; a base false is returned unchanged.
        bool result = base.IsColumn();

        if (!result)
            return result;

        int token = Token;
        int next = PeekToken();

        // 16777473 is never a column, nor are 16777959 or 16777630 when 16777717 follows.
        if (token == 16777473 || ((token == 16777959 || token == 16777630) && next == 16777717))
            return false;

        // 16778068 is a column unless 46137755 follows.
        if (token == 16778068)
            return next != 46137755;

        return true;
    }

    /// <summary>
    /// Parses a table definition.
    /// </summary>
    /// <param name="node">The current syntax node.</param>
    protected override void ParseTable(SqlSyntaxNode node)
    {
        // The base runs only when no completion exists yet, so ParseView's completion is kept.
        if (node.Completion == null)
        {
            base.ParseTable(node);
        }

        int token;
        bool first = true;
        bool afterAs = false;

        // first is cleared after every token, so only the very first 101 opens the column list.
        while (!IsStatementEnd(token = NextToken()))
        {
            if (token == 25165971)
            {
                afterAs = true;
            }
            else if (first && token == 101)
            {
                // The column list is parsed as a whole by ParseTableColumns.
                ParseTableColumns(node);
            }
            else if (afterAs)
            {
                if (token == 62915421 || token == 58721328)
                    ParseStatement(node);
                else
                    afterAs = false;
            }

            first = false;
        }
    }

    /// <summary>
    /// Parses a table column definition.
    /// </summary>
    /// <param name="parentNode">The current syntax node.</param>
    protected override void ParseTableColumn(SqlSyntaxNode parentNode)
    {
        // Each column is a type 5 node with FirstToken 58786031 and a completion of type 32.
        SqlSyntaxNode column = CreateNode(5);
        column.Name = TokenString;
        column.FirstToken = 58786031;
        CompletionItem completion = CreateCompletion(column, 32L);
        // The data type is read straight after the name, before any nesting is tracked.
        string dataType = ParseDataType();

        if (completion != null)
        {
            completion.DataType = dataType;
        }

        int depth = 0;

        // Only 58720532 at depth 1 starts a nested statement inside the column.
        while (!TryConsumeNodeEnd(column, ref depth))
        {
            if (depth == 1 && Token == 58720532)
            {
                ParseStatement(column);
            }
        }

        // The range ends at the end of the peeked token, and the node is closed before being
        // attached.
        column.Range.EndPoint = PeekTokenEnd();
        column.Closed = true;

        CloseNode(parentNode);
    }

    protected override void ParseView(SqlSyntaxNode node)
    {
        // The base view parse runs first, then ParseTable reads the column list and the query
        // after 25165971.
        base.ParseView(node);
        ParseTable(node);
    }

    private void ParseEmbeddedStatements(SqlSyntaxNode node)
    {
        // Only 58720532 and 58720686 start nested statements; the other tokens are consumed.
        while (!IsStatementEnd(NextToken()))
        {
            if (IsAnyOf(Token, new int[] { 58720532, 58720686 }))
                ParseStatement(node);
        }
    }

    /// <summary>
    /// Parses a synonym declaration.
    /// </summary>
    /// <param name="node">The current parser node to hold the parsed value.</param>
    private void ParseSynonym(SqlSyntaxNode node)
    {
        // A schema on the node (such as PUBLIC from ParseObject) takes precedence over one
        // resolved from the name, and is cleared so it does not affect later statements.
        string schema = node.CurrentDatabase == null ? ResolveSchema(node.Name) : node.CurrentDatabase;
        node.Completion = new CompletionItem(schema, SqlSyntaxScheme.GetName(node.Name), 32768L, node);
        // Clearing here keeps the schema from leaking to the next object.
        node.CurrentDatabase = null;

        int token;
        bool afterFor = false;

        while (!IsStatementEnd(token = NextToken()))
        {
            // The qualified name following 46137755 becomes the synonym's target.
            if (token == 46137755)
            {
                afterFor = node.Completion != null;
            }
            else if (afterFor)
            {
                (node.Completion as CompletionItem).SetTargetName(ReadQualifiedName());
                afterFor = false;
            }
        }
    }

    private void ParseNamedObject(SqlSyntaxNode node)
    {
        // The completion is type 16384 with no schema, and the rest of the statement is skipped.
        node.Completion = new CompletionItem((string)null, node.Name, 16384L, node);

        while (!IsStatementEnd(NextToken()))
        {
        }
    }

    private bool ParseWithElement(SqlSyntaxNode node)
    {
        // Returns true when 104 ends the element at depth 0, meaning another element follows;
        // false on 62915421 at depth 0 or at node end.
        bool readName = true;
        int depth = 0;

        while (!TryConsumeNodeEnd(node, ref depth))
        {
            int token = Token;

            // The depth-0 check runs first, so an element's first token can end it before a name
            // is read.
            if (depth == 0)
            {
                if (IsAnyOf(token, new int[] { 62915421, 104 }))
                    return token == 104;
            }

            if (readName)
            {
                // Only the element's first token is tried as a name, and it becomes a type 16
                // local completion at that token.
                string name = ReadIdentifierOrNull();

                if (name != null)
                {
                    CompletionItem element = new CompletionItem((string)null, name, 16L, (SqlSyntaxNode)null);
                    element.SetPosition(TokenPosition);
                    AddLocalCompletion(node, element);
                }

                readName = false;
            }
            else if (depth > 0 && token == 62915421)
            {
                ParseStatement(node);
            }
        }

        return false;
    }

    protected override void ParseSelectClause(SqlSyntaxNode node)
    {
        // After 58786705, a following 58721328 is consumed and nothing else runs; without it this
        // clause parses nothing, and the base never sees 58786705.
        int token = Token;

        if (token == 58786705)
        {
            if (PeekToken() == 58721328)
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
        // Collects table references into a type 8 node. A 104 resets join state, 16777715 marks a
        // join, and 25166500 or 16778263 after a join enter its condition, which is ignored until
        // the next 104.
        SqlSyntaxNode references = CreateNode(8);
        references.FirstToken = keyword;

        int token = -1;
        int previous = -1;
        int depth = 0;
        int skipDepth = 0;
        bool afterJoin = false;
        bool inCondition = false;
        bool parseSubquery = false;

        while (!TryConsumeNodeEnd(references, ref depth))
        {
            previous = token;
            token = Token;

            // While skipping, tokens are ignored until depth falls below the depth recorded at the
            // opening token.
            if (skipDepth > 0)
            {
                if (skipDepth <= depth)
                    continue;

                skipDepth = 0;
            }
            else if (parseSubquery)
            {
                parseSubquery = false;
                ParseStatement(references);
            }

            // Resetting previous to -1 lets a 101 right after 104 count as a subquery or nested
            // reference.
            if (token == 104)
            {
                token = previous = -1;
                afterJoin = inCondition = false;
            }
            else if (!inCondition)
            {
                if (token == 101)
                {
                    // 101 starts a subquery when it opens the list or follows 26215352 and
                    // 62915421 comes next; the subquery is parsed on the next iteration.
                    parseSubquery = IsAnyOf(previous, new int[] { -1, 26215352 }) && PeekToken() == 62915421;

                    // A 101 at the very start that is not a subquery is parsed recursively as
                    // nested references; any other 101 is skipped to its close.
                    if (previous < 0 && !parseSubquery)
                        ParseTableReferences(references, keyword);
                    else
                        skipDepth = parseSubquery ? 0 : depth;
                }
                else if (token == 16777715)
                {
                    // After 16777715 the previous token is reset too, so a 101 right after the
                    // join is read as a fresh start.
                    token = previous = -1;
                    afterJoin = true;
                }
                else if (token == 25166500 || token == 16778263)
                {
                    // inCondition can only become true after a join; a plain 25166500 does not
                    // enter it.
                    inCondition = afterJoin;
                }
            }
        }

        // The end point comes from the peeked token, and the node is closed before being attached.
        references.Range.EndPoint = PeekTokenEnd();
        CloseNode(parent);
    }

    private void ParseWithClause(SqlSyntaxNode node)
    {
        // Each true result means another element follows after token 104.
        while (ParseWithElement(node))
        {
        }

        int depth = 0;

        // The do-while tests the current token before consuming, so a 62915421 that ended the last
        // element is parsed.
        do
        {
            if (Token == 62915421)
                ParseStatement(node);
        }
        while (!TryConsumeNodeEnd(node, ref depth));
    }

    private bool IsCommandLineEnd()
    {
        // A lookahead test wrapped in SaveState and RestoreState, so the token stream is left
        // where it was.
        int token = Token;
        int line = lineIndex;
        string text = null;

        // For nodes starting with 33620879, 58786705 or 111, the current token's text decides
        // continuation instead of token 105.
        if (CurrentNode.FirstToken == 33620879 || CurrentNode.FirstToken == 58786705 || CurrentNode.FirstToken == 111)
            text = TokenString;

        // RestoreState in finally undoes the lookahead on every return path.
        this.SaveState();
        try
        {
            if (NextToken() < 0)
                return true;

            if (lineIndex == line)
                return false;

            if (lineIndex > line + 1)
                return true;

            // On the next line the command continues only when the text ends in a hyphen after
            // trimming trailing spaces.
            if (text != null)
                return !text.TrimEnd().EndsWith("-");

            // Otherwise only a token 105 at the end of the line carries the command on.
            return token != 105;
        }
        finally
        {
            RestoreState();
        }
    }

    protected override bool IsCommand(int token)
    {
        // Token 111 always counts as a command, even when SqlKeywords.IsStart rejects it.
        return SqlKeywords.IsStart(token) && base.IsCommand(token) || token == 111;
    }

    protected override void ParseCommand(SqlSyntaxNode node)
    {
        // Command nodes are marked with bits 1179648.
        node.NodeType |= 1179648;

        // 33620221 and 58786046 switch the schema; any other command just consumes tokens to the
        // end of its line.
        if (Token == 33620221 || Token == 58786046)
        {
            this.ParseSchemaCommand(node);
        }
        else
        {
            while (!this.IsCommandLineEnd())
                NextToken();
        }

        // The range ends at the end of the line holding the last consumed token.
        node.Range.EndPoint = new Point(this.Strings[TokenPosition.Y].Length, TokenPosition.Y);
        node.Closed = true;
    }

    private void ParseSchemaCommand(SqlSyntaxNode node)
    {
        // The first token after the command keyword gives the schema name; the rest of the command
        // is consumed.
        string schema = null;

        while (!this.IsCommandLineEnd())
        {
            NextToken();

            // Only the first token's text is kept, even if more follow.
            if (schema == null)
                schema = TokenString;
        }

        if (schema != null)
        {
            node.CurrentDatabase = schema;
            CurrentDatabaseName = schema;
            CodeSyntaxTree.AddCurrentDatabase(node.StackIndex);
        }

        // When an update is pending, its range is stretched to the end of the last line, so later
        // text is reparsed under the new schema.
        if (CodeSyntaxTree.UpdateRange != null)
        {
            int lastLine = ((ICollection)this.Strings).Count - 1;
            int length = this.Strings[lastLine].Length;
            CodeSyntaxTree.UpdateRange.EndPoint = new Point(length, lastLine);
        }
    }

    private void ParsePrefixedStatement(SqlSyntaxNode node)
    {
        // A following 25166283 disables nested parsing, and the statement is only drained.
        bool skipStatements = PeekToken() == 25166283;

        while (!IsStatementEnd(NextToken()))
        {
            if (!skipStatements && SqlKeywords.IsStart(Token))
            {
                ParseStatement(node);
                return;
            }
        }
    }

    private void ParseTableClause(SqlSyntaxNode node)
    {
        // The name read right after 26215352 becomes a type 128 completion and ends the scan;
        // 26214864 breaks out and 26214631 returns.
        bool readName = false;

        while (!IsStatementEnd(NextToken()))
        {
            if (readName)
            {
                string name = this.ReadQualifiedName();
                AddLocalCompletion(node, new CompletionItem(ResolveSchema(name), SqlSyntaxScheme.GetName(name), 128L, (SqlSyntaxNode)null));
                return;
            }

            // readName is cleared by every other token, so the name must directly follow 26215352.
            readName = Token == 26215352;

            if (!readName)
            {
                if (Token == 26214864)
                    break;

                if (Token == 26214631)
                    return;
            }
        }
    }

    private void ParseObjectKeyword(SqlSyntaxNode node)
    {
        // The first object keyword's NodeParsers handler, if registered, takes over; once an
        // object keyword has been seen, a later non-object token ends the search.
        int depth = 0;
        bool objectFound = false;

        while (!TryConsumeNodeEnd(node, ref depth))
        {
            NodeParseHandler handler = null;

            // A run of object keywords is allowed; each is looked up until one has a handler.
            if (SqlKeywords.IsObject(Token))
            {
                objectFound = true;
                handler = NodeParsers[Token] as NodeParseHandler;
            }
            else if (objectFound)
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

    private void ParseIntoTarget(SqlSyntaxNode node)
    {
        // first stays true while 25166315 is skipped. The first other token at depth 0 is read as
        // the table name unless it is 26215352, and any nesting clears first.
        bool first = true;
        int depth = 0;
        int token;
        string tableName = null;
        string alias = null;

        while (!TryConsumeNodeEnd(node, ref depth))
        {
            token = Token;

            // Tokens inside nesting are ignored.
            if (depth != 0)
            {
                first = false;
                continue;
            }

            // Later identifiers other than 25166530 and 16778142 become the alias; the last one
            // read wins.
            if (first)
            {
                if (token == 25166315)
                    continue;

                if (token != 26215352)
                    tableName = this.ReadQualifiedName();
            }
            else if (!IsAnyOf(token, new int[] { 25166530, 16778142 }) && SqlSyntaxScheme.IsIdentifier(token, true))
            {
                // The alias completion below records the table name as its schema part, linking
                // the alias to its table.
                alias = ReadIdentifierOrNull();
            }

            first = false;
        }

        if (tableName != null)
        {
            AddLocalCompletion(node, new CompletionItem(ResolveSchema(tableName), SqlSyntaxScheme.GetName(tableName), 128L, (SqlSyntaxNode)null));
        }

        if (alias != null)
        {
            AddLocalCompletion(node, new CompletionItem(tableName, alias, 16L, (SqlSyntaxNode)null));
        }
    }

    private bool IsFromItemBoundary(int token)
    {
        // Seven tokens end one FROM item; 16777715 is also the join token in ParseTableReferences.
        switch (token)
        {
            case 12583503:
            case 16777493:
            case 16777692:
            case 16777715:
            case 16777729:
            case 16777910:
            case 16778040:
                return true;
        }

        return false;
    }

    private bool MoveToNextFromToken(SqlSyntaxNode node, ref int token, ref int depth)
    {
        // Returns false at node end, at 104 at depth 0, or, for query nodes starting with
        // 62915421, at 25166315 or 25166243 at depth 0.
        if (TryConsumeNodeEnd(node, ref depth))
            return false;

        token = Token;

        if (depth == 0)
        {
            if (token == 104)
                return false;

            // This check only applies to nodes starting with 62915421.
            if (node.FirstToken == 62915421 && IsAnyOf(token, new int[] { 25166315, 25166243 }))
                return false;
        }

        return true;
    }

    private bool ParseFromItem(SqlSyntaxNode node, SqlSyntaxNode fromNode)
    {
        // position counts depth-0 tokens outside a condition: 1 is the table name, and 2 or the
        // token after 25165971 is the alias. For "T A", T gives the table and A the alias.
        int token = Token;
        int position = 0;
        int depth = 0;
        int childIndex = 0;
        bool afterAs = false;
        bool inCondition = false;
        string tableName = null;
        string alias = null;
        SqlSyntaxNode child = null;

        do
        {
            // A nested item found at the caret is parsed recursively before this one continues
            // from the current token.
            if (child != null)
            {
                this.ParseFromItem(node, child);
                child = null;
                token = Token;
            }

            if (depth <= 0 && !inCondition)
            {
                if (token == 101)
                {
                    // A 101 that opens the item raises depth once more, so its contents are
                    // treated as nested.
                    if (position == 0)
                        depth++;

                    if (PeekToken() != 62915421)
                        child = FindChildAtCaret(fromNode, ref childIndex);
                }

                position++;

                // A boundary token as the first token is not counted, letting an item start with a
                // join word; a boundary later ends the item.
                if (this.IsFromItemBoundary(token))
                {
                    if (position != 1)
                        break;

                    // Undoes the increment above, so the next token is still counted as position
                    // 1.
                    position--;
                }
                else
                {
                    if (token == 25166500 || token == 16778263)
                    {
                        inCondition = true;
                    }
                    else if (SqlSyntaxScheme.IsIdentifier(token, true))
                    {
                        // A table name is read only at position 1, and an alias after 25165971
                        // only if none was read yet.
                        if (afterAs && alias == null || position == 2)
                            alias = ReadIdentifierOrNull();
                        else if (position == 1)
                            tableName = this.ReadQualifiedName();
                    }

                    afterAs = token == 25165971;
                }
            }
        }
        while (this.MoveToNextFromToken(fromNode, ref token, ref depth));

        if (tableName != null)
        {
            AddLocalCompletion(node, new CompletionItem(ResolveSchema(tableName), SqlSyntaxScheme.GetName(tableName), 128L, (SqlSyntaxNode)null));
            node.AddMemberOwner(tableName);
        }

        if (alias != null)
        {
            AddLocalCompletion(node, new CompletionItem(tableName, alias, 16L, (SqlSyntaxNode)null));
        }

        // True means the caller should parse another item after 104 or a boundary token.
        return token == 104 || this.IsFromItemBoundary(token);
    }

    private bool ParseSelectItem(SqlSyntaxNode node)
    {
        // Only an identifier right after 25165971 at depth 0 is an alias, and any later depth-0
        // token clears it, so only a trailing alias survives.
        int token = Token;
        int depth = 0;
        bool afterAs = false;
        string alias = null;

        do
        {
            // Tokens inside nesting neither set nor clear the alias.
            if (depth <= 0)
            {
                if (afterAs && SqlSyntaxScheme.IsIdentifier(token, true))
                    alias = ReadIdentifierOrNull();
                else
                    alias = null;

                afterAs = token == 25165971;
            }
        }
        while (this.MoveToNextFromToken(node, ref token, ref depth));

        if (alias != null)
        {
            AddLocalCompletion(node, new CompletionItem((string)null, alias, 16L, (SqlSyntaxNode)null));
        }

        // True at 104 means another select item follows.
        return token == 104;
    }

    private void ParseSelect(SqlSyntaxNode node)
    {
        // Select items are parsed until 25166243, which locates the FROM child. From then on items
        // come from ParseFromItem until it returns false.
        int childIndex = 0;
        int depth = 0;
        bool parseItem = true;
        SqlSyntaxNode fromNode = null;

        while (!TryConsumeNodeEnd(node, ref depth))
        {
            // parseItem is turned off, so select items are never read again once the FROM clause
            // has started.
            if (fromNode != null)
            {
                parseItem = false;

                if (!this.ParseFromItem(node, fromNode))
                    return;
            }
            else
            {
                if (parseItem && !SqlKeywords.IsReserved(Token))
                    parseItem = this.ParseSelectItem(node);

                // The FROM child is searched from childIndex, so repeated searches move forward
                // through the children.
                if (Token == 25166243)
                    fromNode = FindChildAtCaret(node, ref childIndex);
            }
        }
    }

    protected override CompletionContext GetStartContext(ref SqlSyntaxNode node)
    {
        // Nodes starting with 13631775 or 13632417 take their context from the parent, as do
        // identifier-started nodes whose parent is of type 3.
        if (node.FirstToken == 13631775 || node.FirstToken == 13632417)
        {
            node = node.Parent as SqlSyntaxNode;
        }
        else if (SqlSyntaxScheme.IsIdentifier(node.FirstToken, true))
        {
            // The one-element array form of SqlNodeType.Equals tests for exactly type 3.
            if (SqlNodeType.Equals(node.Parent.NodeType, new int[] { 3 }))
                node = node.Parent as SqlSyntaxNode;
        }

        return base.GetStartContext(ref node);
    }

    #endregion
}
