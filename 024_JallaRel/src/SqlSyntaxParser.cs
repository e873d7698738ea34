using System;
using System.Collections;
using System.Drawing;
using System.IO;
using JallaRel.DbTools;
using JallaRel.DbTools.IntelliSense;
using VelneNo.Syntax;

/// <summary>
/// Lexer and incremental parser for SQL text; it builds a node tree, outlining and completion
/// contexts.
/// </summary>
internal class SqlSyntaxParser :
    VelneNo.Syntax.SyntaxParser, JallaRel.DbTools.ICodeSyntaxParser
{
    #region Declarations
    /// <summary>Name of the design point attribute</summary>
    public const string DesignPointAttributeName = "DesignPoint";
    /// <summary>Name of begin attribute</summary>
    protected const string BeginAttributeName = "Begin";
    /// <summary>Name of end attribute</summary>
    protected const string EndAttributeName = "End";
    /// <summary>Indicates maximum nesting level</summary>
    private const int MaxNestingLevel = 255;

    private const int CommentToken = 4;
    private const int RegionToken = 10;
    private const int EndRegionToken = 13;
    private const int SemicolonToken = 14;
    private const int LeftParenToken = 101;
    private const int RightParenToken = 102;
    private const int CommaToken = 104;
    private const int MemberToken = 106;
    private const int BeginToken = 46268589;
    private const int SelectToken = 62915421;

    private const SyntaxOptions DefaultSyntaxOptions = (SyntaxOptions)4;
    private const SyntaxOptions OutlineOnOpenOption = (SyntaxOptions)1;
    private const SyntaxNodeOptions CollapsibleNodeOption = (SyntaxNodeOptions)8;
    private const CodeCompletionType MemberListCompletion = (CodeCompletionType)2;
    private const CodeCompletionType ParameterListCompletion = (CodeCompletionType)3;
    private const CodeCompletionType ParameterInfoCompletion = (CodeCompletionType)5;
    private const CodeCompletionType IdentifierCompletion = (CodeCompletionType)6;
    #endregion

    #region Fields
    private LexerProc keywordLexer;
    private LexerProc numberLexer;
    private LexerProc delimiterLexer;
    private LexerProc spaceLexer;
    private LexerProc lineCommentLexer;
    private LexerProc lineCommentBodyLexer;
    private LexerProc blockCommentLexer;
    private LexerProc blockCommentEndLexer;
    private LexerProc identifierStartLexer;
    private LexerProc identifierEndLexer;
    private LexerProc stringStartLexer;
    private LexerProc stringEndLexer;
    private LexerProc lineEndLexer;
    private LexerProc parameterLexer;

    /// <summary>Character that terminates the current quoted token</summary>
    protected char TerminatorChar;
    /// <summary>Parsers of child nodes by their first token</summary>
    protected Hashtable NodeParsers;
    /// <summary>Program tokens that do not mark a statement block</summary>
    protected Hashtable EmptyBodyTokens;
    /// <summary>Clause terminating tokens by the clause's first token</summary>
    protected Hashtable ClauseTerminators;
    /// <summary>Parsers of created objects by completion type</summary>
    protected Hashtable ObjectTypeParsers;
    /// <summary>Skipped tokens</summary>
    protected Hashtable SkippedTokens;
    /// <summary>Tokens that start a clause of a select statement</summary>
    protected Hashtable DmlNodes;
    /// <summary>Parsers of statements by their first token</summary>
    protected Hashtable StatementParsers;
    /// <summary>Completion provider associated with this parser</summary>
    protected JallaRel.DbTools.IDbCompletionProvider ActiveCompletionProvider;
    private VelneNo.Syntax.CodeCompletionArgs cArgs;
    private bool completionModified;

    /// <summary>Stores the current state of the parser</summary>
    protected JallaRel.DbTools.ParserState CurrentState;
    /// <summary>Stores the current node</summary>
    protected JallaRel.DbTools.SqlSyntaxNode CurrentNode;
    private JallaRel.DbTools.OutlineInfo CurrentOutline;
    private int nestLevel;
    /// <summary>Stores the current database</summary>
    protected string CurrentDatabaseName;
    private string defaultDb;
    /// <summary>Indicates whether the text is being reparsed</summary>
    protected bool IsReparsing;
    private bool collapseRegions;
    /// <summary>Indicates whether the next node type gets the nested flag</summary>
    protected bool NeedsNestedFlag;
    /// <summary>Names of the parts of an object name</summary>
    protected string[] ObjectNameParts;
    /// <summary>Stores the parse tree</summary>
    protected JallaRel.DbTools.SqlSyntaxTree CodeSyntaxTree;
    private int insertTokenCount;

    protected JallaRel.DbTools.SqlSyntaxScheme SyntaxScheme = JallaRel.DbTools.SqlSyntaxScheme.Instance;
    protected Guid DebugEngineId = new Guid("E2E18DBA-84BC-4ab0-A192-A3C8A40DCAE7");
    private Stack OutlineStack = new Stack();
    private bool firstEntry = true;
    #endregion

    #region Advanced parser support
    /// <summary>Stores the images associated with node type</summary>
    protected static Hashtable ImageIndexByToken;
    /// <summary>Stores the image index of commands</summary>
    protected static int UnknownImageIndex;
    private static int fieldImageIndex;
    protected static IComparer CompletionNodeSorter;
    protected static IComparer PositionNodeSorter;

    static SqlSyntaxParser()
    {
        ImageIndexByToken = new Hashtable();
        UnknownImageIndex = -1;
        CompletionNodeSorter = new JallaRel.DbTools.CompletionNodeComparer();
        PositionNodeSorter = new JallaRel.DbTools.PositionNodeComparer();
        fieldImageIndex = ServiceManager.ImageRepository.GetImageIndex(1710);

        ImageIndexByToken.Add(58720391, ServiceManager.ImageRepository.GetImageIndex(1708));
        ImageIndexByToken.Add(46268589, ServiceManager.ImageRepository.GetImageIndex(1716));
        ImageIndexByToken.Add(46137801, ServiceManager.ImageRepository.GetImageIndex(1717));
        ImageIndexByToken.Add(46268621, ServiceManager.ImageRepository.GetImageIndex(1717));
        ImageIndexByToken.Add(46138414, ServiceManager.ImageRepository.GetImageIndex(1717));
        ImageIndexByToken.Add(46268953, ServiceManager.ImageRepository.GetImageIndex(1717));
        ImageIndexByToken.Add(58720532, ServiceManager.ImageRepository.GetImageIndex(1707));
        ImageIndexByToken.Add(62914884, ServiceManager.ImageRepository.GetImageIndex(1706));
        ImageIndexByToken.Add(58720606, ServiceManager.ImageRepository.GetImageIndex(1709));
        ImageIndexByToken.Add(62915039, ServiceManager.ImageRepository.GetImageIndex(1704));
        ImageIndexByToken.Add(62915421, ServiceManager.ImageRepository.GetImageIndex(1703));
        ImageIndexByToken.Add(62915597, ServiceManager.ImageRepository.GetImageIndex(1705));
        ImageIndexByToken.Add(26215352, ServiceManager.ImageRepository.GetImageIndex(2));
        ImageIndexByToken.Add(26215463, ServiceManager.ImageRepository.GetImageIndex(3));
        ImageIndexByToken.Add(58786031, ServiceManager.ImageRepository.GetImageIndex(4));
        ImageIndexByToken.Add(13631775, ServiceManager.ImageRepository.GetImageIndex(16));
        ImageIndexByToken.Add(13632239, ServiceManager.ImageRepository.GetImageIndex(10));
        ImageIndexByToken.Add(13631910, ServiceManager.ImageRepository.GetImageIndex(11));
        ImageIndexByToken.Add(26214864, ServiceManager.ImageRepository.GetImageIndex(8));
        ImageIndexByToken.Add(26215404, ServiceManager.ImageRepository.GetImageIndex(9));
        ImageIndexByToken.Add(4, ServiceManager.ImageRepository.GetImageIndex(1702));
        ImageIndexByToken.Add(10, ServiceManager.ImageRepository.GetImageIndex(1702));
    }

    /// <summary>
    /// Returns an image index for a syntax node.
    /// </summary>
    /// <param name="node">Node associated with icon.</param>
    /// <returns>Icon index in a registered image list.</returns>
    public static int GetNodeImageIndex(JallaRel.DbTools.SqlSyntaxNode node)
    {
        // Commands directly under the root use no image; unknown tokens use the field image.
        object index = node.Parent != null && node.Parent.NodeType == 1
            && SqlKeywords.IsCommand(node.FirstToken)
            ? (object)UnknownImageIndex : ImageIndexByToken[node.FirstToken];

        if (index == null)
            return fieldImageIndex;
        return (int)index;
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public SqlSyntaxParser()
    {
        InitParser();
        Options = DefaultSyntaxOptions;

        collapseRegions = (bool)ServiceManager.Options.GetValue("CollapseRegions");
        if ((bool)ServiceManager.Options.GetValue("OutliningOnFileOpen"))
            Options |= OutlineOnOpenOption;

        SyntaxTree.Root.NodeType = 1;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets contours of the last syntax tree.
    /// </summary>
    public ICollection Contours
    {
        get
        {
            JallaRel.DbTools.SqlSyntaxTree tree = SyntaxTree as JallaRel.DbTools.SqlSyntaxTree;
            // Contours return null when the tree does not track them.
            if (!tree.ContoursEnabled)
                return null;
            return tree.Contours;
        }
    }

    /// <summary>
    /// Gets or sets moniker of the current document.
    /// </summary>
    public string DocumentMoniker
    {
        get
        {
            return ((JallaRel.DbTools.SqlSyntaxTree)SyntaxTree).DocumentMoniker;
        }
        set
        {
            completionModified = true;
            // A moniker rename moves the existing provider; a first moniker takes any registered
            // provider, otherwise a new one is created.
            if (DocumentMoniker != string.Empty)
            {
                ActiveCompletionProvider = (CompletionRepository as CompletionRepository2).GetProviders()[DocumentMoniker]
                    as JallaRel.DbTools.IDbCompletionProvider;

                if (ActiveCompletionProvider != null)
                    (CompletionRepository as CompletionRepository2).RenameProvider(DocumentMoniker, value);
            }
            else if (value != string.Empty)
            {
                ActiveCompletionProvider = (CompletionRepository as CompletionRepository2).GetProviders()[value]
                    as JallaRel.DbTools.IDbCompletionProvider;
            }

            ((JallaRel.DbTools.SqlSyntaxTree)SyntaxTree).DocumentMoniker = value;
            if (ActiveCompletionProvider == null)
            {
                ActiveCompletionProvider = CreateCompletionProvider();
                (CompletionRepository as CompletionRepository2).AddProvider(DocumentMoniker, ActiveCompletionProvider);
            }
        }
    }

    /// <summary>
    /// Gets completion provider of the current document.
    /// </summary>
    public JallaRel.DbTools.IDbCompletionProvider LocalCompletionProvider
    {
        get { return ActiveCompletionProvider; }
    }

    /// <summary>
    /// Gets the value of the identifier quote.
    /// </summary>
    public char IdentifierQuote
    {
        get { return SyntaxScheme.IdentifierQuote; }
    }

    /// <summary>
    /// Gets characters that are allowed in an identifier.
    /// </summary>
    public string IdentifierAllows
    {
        get { return SyntaxScheme.IdentifierAllows; }
    }

    JallaRel.DbTools.IDbCompletionRepository JallaRel.DbTools.ICodeSyntaxParser.CompletionRepository
    {
        get { return (JallaRel.DbTools.IDbCompletionRepository)base.CompletionRepository; }
    }

    /// <summary>
    /// Gets or set the default database for a new service
    /// </summary>
    public string DefaultDatabase
    {
        get { return defaultDb; }
        // An empty database name is stored as null so ResolveSchema does not use it.
        set { if (value == string.Empty) value = null; defaultDb = value; }
    }

    /// <summary>
    /// Gets provider identifier
    /// </summary>
    public virtual Guid ProviderId
    {
        get { throw new NotImplementedException("ProviderId is not overriden"); }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Determines completion trigger for the specified line.
    /// </summary>
    /// <param name="line">Line string.</param>
    /// <param name="pos">Cursor position.</param>
    public char GetCompletionTrigger(string line, int pos)
    {
        // pos must be at least 1; the character just before the caret is the one checked for a
        // trigger.
        char ch = line[pos - 1];
        if (!SqlSyntaxScheme.IsIdentifierChar(ch, true))
            return (char)0;

        // At the start of a line there is no preceding character, so zero stands in and counts as
        // neither qualifier nor identifier.
        char ch2 = pos < 2 ? (char)0 : line[pos - 2];
        // A completion only starts on the first character of a word: a preceding qualifier,
        // identifier character or identifier quote means the word is already under way.
        bool av = !IsQualifierChar(ch2) && !SqlSyntaxScheme.IsIdentifierChar(ch2, false) && ch2 != SyntaxScheme.IdentifierQuote;

        // Avoid triggering syntax to support label completion
        if (av)
        {
            string label = SyntaxScheme.ProgramLabelStart;
            int labelLen = label == null ? 0 : label.Length;
            if (labelLen > 0 && pos > labelLen)
            {
                // Compares the label prefix backwards from the character before the caret; av
                // stays true only when every character matches.
                for (int i = 0; (i < labelLen) && av != false; i++)
                    av = line[pos - 2 - i] == label[labelLen - 1 - i];
                // Flipped so that a label prefix directly before the word suppresses the trigger.
                av = !av;
            }
        }

        // The caret must also be at the end of the word, meaning at line end or before a
        // non-identifier character, so typing inside an existing word never opens a list.
        bool b1 = av && (pos >= line.Length || !SqlSyntaxScheme.IsIdentifierChar(line[pos], false));
        return (!av || !b1) ? (char)0 : ch;
    }

    /// <summary>
    /// Gets a coloring style based on a specified token.
    /// </summary>
    public int GetTokenStyle(int token)
    {
        return GetLexerStyle(token);
    }

    /// <summary>
    /// Determines whether a breakpoint is valid at the specified position.
    /// </summary>
    /// <param name="position">Position in a document.</param>
    /// <param name="engineId">Debug engine identifier.</param>
    /// <param name="textSpan">Default breakpoint area.</param>
    /// <returns>True if a breakpoint at the position is valid, otherwise false.</returns>
    public bool IsBreakpointValid(Point position, Guid engineId, ref Rectangle textSpan)
    {
        // Positions are shifted one column to match node columns.
        position.X += 1;
        JallaRel.DbTools.SqlSyntaxNode node = null;
        node = FindNode(position, engineId == DebugEngineId) as JallaRel.DbTools.SqlSyntaxNode;

        if (node != null && node.NodeType != 1)
        {
            JallaRel.DbTools.SqlSyntaxNode foundnode = null;
            JallaRel.DbTools.SqlSyntaxNode cur;

            // A statement spanning lines accepts a breakpoint on a child statement starting on the
            // given line.
            if (node.Position.Y != position.Y)
            {
                foreach (VelneNo.Syntax.ISyntaxNode curnode in node.Childs)
                {
                    cur = (JallaRel.DbTools.SqlSyntaxNode)curnode;
                    if (SqlNodeOptions.CheckOption(cur.NodeType, 1048576))
                    {
                        if (cur.Position.Y == position.Y)
                        {
                            foundnode = cur;
                            break;
                        }
                    }
                }
            }

            // A statement itself with the breakpoint flag is used when no child matches.
            if ((foundnode == null) && SqlNodeOptions.CheckOption(node.NodeType, 1048576)
                && SqlNodeType.Equals(node.NodeType, new int[] { 2 }))
                foundnode = node;
            if (foundnode != null)
            {
                // The breakpoint span is an empty rectangle at the statement start, shifted back
                // one column.
                textSpan = new Rectangle(new Point(foundnode.Range.StartPoint.X + 1, foundnode.Range.StartPoint.Y), new Size(0, 0));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets an identifier of a language provider for a given text position.
    /// </summary>
    /// <param name="position">Current position in the text buffer.</param>
    public virtual Guid GetLanguageId(Point position)
    {
        return Guid.Empty;
    }

    /// <summary>
    /// Gets particular language source code. Optimized for compiler invocation.
    /// </summary>
    /// <param name="source">Source, which is to be parsed.</param>
    /// <param name="debugInfo">Used to set whether to generate debug information.</param>
    public virtual string GetCompiledSource(string source, bool debugInfo)
    {
        return source;
    }

    /// <summary>
    /// Navigates to an object declaration.
    /// </summary>
    /// <param name="textPos">Current text position.</param>
    /// <param name="declaration">If true, navigate at object declaration, otherwise navigate to an object definition.</param>
    public virtual void Navigate(Point textPos, bool declaration)
    {
        CompletionDetails c = new CompletionDetails(this, textPos);
        c.o();
        JallaRel.DbTools.ICodeCompletion comp = GetCompletion(c, declaration);
        if (comp != null)
            comp.Navigate((JallaRel.DbTools.ITextEditor)null);
    }

    /// <summary>
    /// Returns whether the called object is available for navigation.
    /// </summary>
    /// <param name="textPos">Current text position.</param>
    /// <param name="declaration">If true, navigate at object declaration, otherwise navigate to an object definition.</param>
    public virtual bool CanNavigate(Point textPos, bool declaration)
    {
        CompletionDetails c = new CompletionDetails(this, textPos);
        c.o();
        return c.l() != null && c.l() != string.Empty;
    }

    /// <summary>
    /// For a specified text position retrieves accompanying information to attach to
    /// mouse-over tip.
    /// </summary>
    /// <param name="textPos">Current text position.</param>
    /// <param name="startPos">Start position of the completion.</param>
    /// <param name="endPos">End position of the completion.</param>
    /// <returns>Description to display next to a pointer.</returns>
    public virtual string GetTipText(Point textPos, out Point startPos, out Point endPos)
    {
        CompletionDetails c = new CompletionDetails(this, textPos);
        c.o();

        startPos = c.j();
        endPos = c.m();
        JallaRel.DbTools.ICodeCompletion s = GetCompletion(c, false);
        if (s != null)
        {
            CompletionItem pc = s as CompletionItem;
            // Routine tooltips show their kind, full name and first parameter list.
            if (pc.Type == 1024L || pc.Type == 2048L)
            {
                string paramList = string.Empty;
                if (pc.Members != null && ((ICollection)pc.Members).Count > 0)
                    paramList = (pc.Members[0] as VelneNo.Syntax.IListMember).ParamText;
                return string.Format("{0} {1}{2}", CompletionItem.b(pc.Type), pc.FullName, paramList);
            }
            return pc.Description;
        }
        return string.Empty;
    }

    /// <summary>
    /// Creates navigation bar used to navigate language constructs.
    /// </summary>
    public virtual JallaRel.DbTools.ICodeNavigationBar CreateNavigationBar()
    {
        return new NavigationBarImpl(this);
    }

    /// <summary>
    /// Locates a syntax node at a specified source range.
    /// </summary>
    /// <param name="position">Text position.</param>
    /// <param name="topLevel">Determines, whether a top-level 
    /// node (direct child of the syntax tree root) should be searched for.</param>
    /// <returns>Found syntax node or null.</returns>
    public object FindNode(Point position, bool topLevel)
    {
        if (topLevel)
            return SyntaxTree.Root.FindNode(position, PositionNodeSorter);
        return SyntaxTree.FindNode(position, PositionNodeSorter);
    }

    /// <summary>
    /// Find out the text case and reformat the source snippet.
    /// </summary>
    /// <param name="reader">Source snippet</param>
    /// <param name="baseCode">Base unchanged part</param>
    /// <returns>Reformatted snippet</returns>
    public string ReparseSnippet(StringReader reader, StringReader baseCode)
    {
        TextCase idCase = TextCase.Unknown;
        TextCase keywordCase = TextCase.Unknown;
        TextCase defIdCase = (TextCase)ServiceManager.Options.GetValue("FormatIdentifierCase");
        TextCase defKwCase = (TextCase)ServiceManager.Options.GetValue("FormatKeywordCase");
        bool smartId = (bool)ServiceManager.Options.GetValue("SmartIdentifierCase");
        bool smartKw = (bool)ServiceManager.Options.GetValue("SmartKeywordCase");

        // Case is learnt from the unchanged base code; scanning stops when each needed case has
        // been found.
        if (baseCode != null && (smartId || smartKw))
        {
            Strings = new StringList(baseCode);

            Reset(0, 0, 0);
            while (base.NextToken() > -1)
            {
                if (SqlSyntaxScheme.IsIdentifier(Token) &&
                    idCase == TextCase.Unknown)
                {
                    if (smartId)
                        idCase = SqlListMembers.CaseOfKeyword(TokenString);
                }
                else if (SqlKeywords.IsKeyword(Token) &&
                    keywordCase == TextCase.Unknown)
                {
                    if (smartKw)
                        keywordCase = SqlListMembers.CaseOfKeyword(TokenString);
                }

                if ((
                    // Text case for keywords and identifiers is found
                    (keywordCase != TextCase.Unknown && idCase != TextCase.Unknown) ||
                    // Text case for identifiers is found, but for keywords is not required
                    (!smartKw && idCase != TextCase.Unknown) ||
                    // Text case for keywords is found, but for identifiers is not required
                    (!smartId && keywordCase != TextCase.Unknown)
                    ))
                    break;
            }
        }

        if (idCase != TextCase.Unknown)
            defIdCase = idCase;
        if (keywordCase != TextCase.Unknown)
            defKwCase = keywordCase;

        return FormatReader(reader, defIdCase, defKwCase);
    }

    /// <summary>
    /// Checks whether token is a SQL keyword.
    /// </summary>
    /// <param name="token">Token, which need to be checked.</param>
    /// <returns>True if token is a keyword; otherwise false.</returns>
    public bool IsKeyword(int token)
    {
        return SqlKeywords.IsKeyword(token);
    }

    /// <summary>
    /// Clones an SQL syntax parser
    /// </summary>
    public virtual object Clone()
    {
        return new SqlSyntaxParser();
    }

    /// <summary>
    /// Creates a completion provider for the current document.
    /// </summary>
    public virtual JallaRel.DbTools.IDbCompletionProvider CreateCompletionProvider()
    {
        return null;
    }

    public void AttachCompletionProvider(JallaRel.DbTools.IDbCompletionProvider completionProvider, string moniker)
    {
        ActiveCompletionProvider = completionProvider;
        CreateSyntaxTree();
        (SyntaxTree as JallaRel.DbTools.SqlSyntaxTree).DocumentMoniker = moniker;
    }
    #endregion

    #region Parser overrides

    /// <summary>
    /// Reformats code snippet with new identifier and keyword case
    /// </summary>
    /// <param name="text">Snippet text</param>
    /// <returns>Reformatted text</returns>
    public string FormatSql(string text)
    {
        StringReader reader = new StringReader(text);
        TextCase idCase = (TextCase)ServiceManager.Options.GetValue("FormatIdentifierCase");
        TextCase keywordCase = (TextCase)ServiceManager.Options.GetValue("FormatKeywordCase");
        // always end with the line break
        bool lb = text.EndsWith(Environment.NewLine);

        return FormatReader(reader, idCase, keywordCase) + (lb ? Environment.NewLine : string.Empty);
    }

    protected string FormatReader(StringReader reader, TextCase idCase, TextCase keywordCase)
    {
        Strings = new StringList(reader);
        string[] strings = new string[Strings.Count];
        Strings.CopyTo(strings, 0);

        Reset(0, 0, 0);

        TextCase txtCase = TextCase.Unknown;
        string text = string.Empty;
        while (base.NextToken() > -1)
        {
            // Quoted identifiers keep their case.
            if (SqlSyntaxScheme.IsIdentifier(Token) && source[tokenPos] != JallaRel.DbTools.SqlSyntaxScheme.Instance.IdentifierQuote)
            {
                txtCase = idCase;
            }
            else if (SqlKeywords.IsKeyword(Token))
            {
                txtCase = keywordCase;
            }
            else
                continue;

            if (txtCase != TextCase.Unknown)
            {
                text = TokenString;
                switch (txtCase)
                {
                    case TextCase.LowerCase:
                        text = text.ToLower();
                        break;
                    case TextCase.UpperCase:
                        text = text.ToUpper();
                        break;
                    case TextCase.CapitalizedCase:
                        text = SqlListMembers.FormatIdentifier(text);
                        break;
                }
                // Case changes keep the token length, so replacing in place keeps later token
                // positions valid.
                source = source.Remove(tokenPos, text.Length);
                source = source.Insert(tokenPos, text);
                strings[lineIndex] = source;
            }
        }

        // Lines are joined with the original line terminator.
        return string.Join(Strings.LineTerminator, strings);
    }

    /// <summary>
    /// Initializes the node parser tables.
    /// </summary>
    protected virtual void InitParser()
    {
        NodeParsers = new Hashtable();
        NodeParsers.Add(46268589, new NodeParseHandler(ParseProgramBody));
        NodeParsers.Add(46268621, new NodeParseHandler(ParseNestedBlocks));
        NodeParsers.Add(62914884, new NodeParseHandler(ParseFromClause));
        NodeParsers.Add(12714341, new NodeParseHandler(ParseProgramBody));
        NodeParsers.Add(46137801, new NodeParseHandler(ParseNestedBlocks));
        NodeParsers.Add(46268953, new NodeParseHandler(ParseProgramBody));
        NodeParsers.Add(12714952, new NodeParseHandler(ParseProgramBody));
        NodeParsers.Add(62915597, new NodeParseHandler(ParseFromClause));
        NodeParsers.Add(46138414, new NodeParseHandler(ParseClauseBody));

        EmptyBodyTokens = new Hashtable();
        EmptyBodyTokens.Add(12714341, null);
        EmptyBodyTokens.Add(12714952, null);

        ClauseTerminators = new Hashtable();

        ObjectTypeParsers = new Hashtable();
        ObjectTypeParsers.Add(1024L, new NodeParseHandler(ParseFunction));
        ObjectTypeParsers.Add(2048L, new NodeParseHandler(ParseProcedure));
        ObjectTypeParsers.Add(128L, new NodeParseHandler(ParseTable));
        ObjectTypeParsers.Add(2097152L, new NodeParseHandler(ParseNamedObject));
        ObjectTypeParsers.Add(256L, new NodeParseHandler(ParseView));

        SkippedTokens = new Hashtable();
        SkippedTokens.Add(25166284, null);
        SkippedTokens.Add(12583605, null);

        DmlNodes = new Hashtable();

        StatementParsers = new Hashtable();
        StatementParsers.Add(58720391, new NodeParseHandler(ParseReferenceList));
        StatementParsers.Add(46268589, new NodeParseHandler(ParseProgramUnit));
        StatementParsers.Add(46268621, new NodeParseHandler(ParseNestedBlocks));
        StatementParsers.Add(58720532, new NodeParseHandler(ParseObject));
        StatementParsers.Add(12714341, new NodeParseHandler(ParseProgramUnit));
        StatementParsers.Add(46137801, new NodeParseHandler(ParseNestedBlocks));
        StatementParsers.Add(46268953, new NodeParseHandler(ParseProgramUnit));
        StatementParsers.Add(62915421, new NodeParseHandler(ParseSelectStatement));
        StatementParsers.Add(12714952, new NodeParseHandler(ParseProgramUnit));
        StatementParsers.Add(62915597, new NodeParseHandler(ParseSelectBlocks));
        StatementParsers.Add(46138414, new NodeParseHandler(ParseClauseBody));
    }

    protected virtual bool IsSqlContext(VelneNo.Syntax.ISyntaxNode node)
    {
        return false;
    }

    public override string GetSingleLineComment()
    {
        if (SyntaxScheme.LineComments != null && SyntaxScheme.LineComments.Length > 0)
            return SyntaxScheme.LineComments[0];
        return base.GetSingleLineComment();
    }

    /// <summary>
    /// Registers the lexer procedures.
    /// </summary>
    protected override void InitLexer()
    {
        base.InitLexer();

        keywordLexer = new LexerProc(KeywordProc);
        numberLexer = new LexerProc(LexNumber);
        delimiterLexer = new LexerProc(DelimiterProc);
        spaceLexer = new LexerProc(LexWhitespace);
        lineCommentLexer = new LexerProc(LexLineComment);
        lineCommentBodyLexer = new LexerProc(LexLineCommentBody);
        blockCommentLexer = new LexerProc(LexBlockComment);
        blockCommentEndLexer = new LexerProc(LexBlockCommentEnd);
        identifierStartLexer = new LexerProc(LexIdentifierStart);
        identifierEndLexer = new LexerProc(IdentifierEndProc);
        stringStartLexer = new LexerProc(LexStringStart);
        stringEndLexer = new LexerProc(StringEndProc);
        lineEndLexer = new LexerProc(LexToLineEnd);
        parameterLexer = new LexerProc(LexParameter);

        // Numbers
        RegisterLexerProc(0, '0', '9', numberLexer);
        // Whitespace
        RegisterLexerProc(0, new char[] { ' ', '\t' }, spaceLexer);

        // Line comments
        foreach (string cmt in SyntaxScheme.LineComments)
            RegisterLexerProc(0, cmt[0], lineCommentLexer);
        RegisterLexerProc(1, lineCommentBodyLexer);

        // Block comments
        RegisterLexerProc(0, SyntaxScheme.BlockCommentStart[0], blockCommentLexer);
        RegisterLexerProc(1, blockCommentEndLexer);

        // Identifiers
        RegisterLexerProc(0, SyntaxScheme.IdentifierQuote, identifierStartLexer);
        RegisterLexerProc(2, identifierEndLexer);

        // Strings
        RegisterLexerProc(0, SyntaxScheme.StringQuotes.ToCharArray(), stringStartLexer);
        RegisterLexerProc(9, stringEndLexer);
        RegisterLexerProc(7, lineEndLexer);

        // Parameters
        RegisterLexerProc(0, SyntaxScheme.ParameterStart, parameterLexer);

        // Keywords
        RegisterLexerProc(0, keywordLexer);
    }

    /// <summary>
    /// Determines syntax token's lexing style.
    /// </summary>
    /// <param name="token">Syntax token.</param>
    /// <returns>Constant indicating syntax token's lexing style.</returns>
    protected override int GetLexerStyle(int token)
    {
        if (SqlKeywords.IsKeyword(token))
            return GetKeywordStyle(token);

        if (SqlSyntaxScheme.IsDelimiter(token))
            return 0;

        if (token == EndRegionToken)
            return RegionToken;

        if (token == 16 || token == 17)
            return 6;

        return token;
    }

    /// <summary>Determines position in a document, line and length of 
    /// the specified token.</summary>
    public override int ParseText(int state, int line, string str, ref int pos, ref int len, ref int style)
    {
        // Line comment state 5 must not carry over to the next line, so a line that starts in it
        // is lexed from the normal state.
        if (state == 5)
        {
            state = 0;
        }

        return base.ParseText(state, line, str, ref pos, ref len, ref style);
    }

    /// <summary>
    /// Performs lexical analysis on a string in a specified line.
    /// </summary>
    public override int ParseText(int state, int line, string str, ref short[] colorData)
    {
        // Same reset as the other overload, so colouring and token positions agree.
        if (state == 5)
        {
            state = 0;
        }

        return base.ParseText(state, line, str, ref colorData);
    }

    private bool ScanIdentifier(bool dot)
    {
        char ch = currentPos < source.Length ? source[currentPos] : (char)0;

        if (!SqlSyntaxScheme.IsIdentifierChar(ch, dot))
            return false;

        currentPos++;
        int len = source.Length;
        while (currentPos < len)
        {
            ch = source[currentPos];
            if (!SqlSyntaxScheme.IsIdentifierChar(ch, false))
                break;
            currentPos++;
        }

        return true;
    }

    /// <summary>
    /// Converts a keyword token to a lexem state.
    /// </summary>
    private int GetKeywordStyle(int token)
    {
        // Keeps the keyword class bits of the token; the low 16 bits are dropped before the flags
        // are tested.
        int nodeStyle = token & 2147418112;
        int clause = 20971520;

        if ((nodeStyle & 2097152) != 0)
            return 1;
        // A keyword carrying 65536 is styled as a clause only when it begins a line.
        if ((nodeStyle & 65536) != 0 && IsAtLineStart())
            return 7;
        // Checks the 262144 bit only when no clause bit is also set; with a clause bit it drops
        // through to style 7.
        if ((nodeStyle & (clause | 262144)) == 262144)
            return 9;
        if ((nodeStyle & (clause | 524288)) == 524288)
            return 8;
        if ((nodeStyle & clause) != 0)
            return 7;

        return 0;
    }
    #endregion

    #region Parser implementation

    /// <summary>
    /// Creates a completion repository.
    /// </summary>
    public override VelneNo.Syntax.ICodeCompletionRepository CreateRepository()
    {
        CompletionRepository2 repository = new CompletionRepository2(false);
        repository.SetProviderId(ProviderId);
        return repository;
    }

    /// <summary>
    /// Gets completion type to display in the code completion.
    /// </summary>
    /// <param name="e">Code completion arguments.</param>
    public override VelneNo.Syntax.CodeCompletionType GetCompletionType(VelneNo.Syntax.CodeCompletionArgs e)
    {
        VelneNo.Syntax.CodeCompletionType ct;

        if (e.KeyChar == SyntaxScheme.MemberAccess)
            ct = MemberListCompletion;
        else if ((e.KeyChar == '(') || (e.KeyChar == ')') || (e.KeyChar == ','))
            ct = ParameterListCompletion;
        else if (SqlSyntaxScheme.IsIdentifierChar(e.KeyChar, true))
            ct = IdentifierCompletion;
        else
            ct = base.GetCompletionType(e);

        cArgs = e;
        e.CompletionType = ct;
        return ct;
    }

    public override VelneNo.Syntax.ISyntaxNode GetNodeForCodeCompletion(Point position)
    {
        return SyntaxTree.FindNode(position, CompletionNodeSorter);
    }

    /// <summary>
    /// Reads the next significant token, handling regions and comments while reparsing.
    /// </summary>
    public override int NextToken()
    {
        // After CloseTree finds the update range covered, firstEntry stops the reparse loop at the
        // next call.
        if (IsReparsing && firstEntry)
            return -1;

        while (base.NextToken() > -1)
        {
            int token = base.Token;

            // Regions and comment blocks become nodes only during a full reparse and only at top
            // level, with no nested lexer state.
            if (IsReparsing && base.IsStackEmpty())
            {
                if (CurrentState != JallaRel.DbTools.ParserState.Region
                    && (token == RegionToken || token == EndRegionToken))
                {
                    if (token == RegionToken)
                        ParseRegion();
                    else
                        ParseEndRegion();

                    // Parsing a region can close a top-level tree and finish the incremental
                    // update; -1 then ends ReparseText.
                    if (firstEntry)
                        return -1;

                    token = base.Token;
                    // A region line that ends on another region start keeps scanning instead of
                    // returning the region token as a statement.
                    if (token == RegionToken)
                        continue;
                }
                else if (token == CommentToken)
                {
                    ParseCommentRegion(CurrentNode);
                    if (firstEntry)
                        return -1;

                    token = base.Token;
                }
                else if (!SqlNodeType.Equals(CurrentNode.NodeType, new int[] { 0 }))
                {
                    CurrentOutline.a(this);
                }
            }
            else
            {
                // While ParseCommentRegion gathers comment lines the comment tokens must be
                // returned, or PeekToken would never see them.
                if (token == CommentToken && CurrentState == JallaRel.DbTools.ParserState.Comment)
                    break;

                if (token == RegionToken || token == EndRegionToken || token == CommentToken)
                    continue;
            }

            // Comments and whitespace are never given to the statement parsers.
            if (token != CommentToken && token != 5)
                break;
        }

        return base.Token;
    }

    /// <summary>
    /// Restart the parse from the beginning and reparse whole text.
    /// </summary>
    public override void ReparseText()
    {
        // Reset must run before the update range is read, because it positions the lexer at the
        // range start during incremental updates.
        Reset();
        if (CodeSyntaxTree.UpdateRange != null)
        {
            Point dp = CodeSyntaxTree.UpdateRange.EndPoint;
            // An end point of (-1,-1) means up to the end of the text, so it is replaced by the
            // last character of the last line, or column 0 for an empty line.
            if (dp.Y == -1 && dp.X == -1)
            {
                dp.Y = Strings.Count - 1;
                dp.X = Strings[dp.Y].Length - 1;
                if (dp.X < 0) dp.X = 0;
                CodeSyntaxTree.UpdateRange.EndPoint = dp;
            }

            CodeSyntaxTree.StartUpdate();
        }
        IsReparsing = true;
        int token;
        while ((token = NextToken()) > -1)
        {
            // In an incremental update parsing stops once a finished statement is past the update
            // range, and the remaining nodes are left as they are.
            if (CodeSyntaxTree.UpdateRange != null && !SqlNodeType.Equals(CurrentNode.NodeType, new int[] { 0 })
                && IsUpdateRangeFinished(false))
                break;

            if (!ParseStatement(CurrentNode))
            {
                // A delimiter ends any loose run of non-statement tokens; a run that is not
                // already open is opened first so its range covers the delimiter.
                if (token == SyntaxScheme.StatementDelimiter || token == SemicolonToken)
                {
                    if (SqlNodeType.Equals(CurrentNode.NodeType, new int[] { 0 }))
                    {
                        CloseNode(CodeSyntaxTree.Root);
                    }
                    else
                    {
                        CreateNode(0);
                        CurrentNode.Range.EndPoint = GetTokenEnd();
                        CloseNode(CodeSyntaxTree.Root);
                    }
                }
                else if (!SqlNodeType.Equals(CurrentNode.NodeType, new int[] { 0 }))
                {
                    CreateNode(0);
                    CurrentNode.Range.EndPoint = GetTokenEnd();
                }
            }
        }
        IsReparsing = false;
        // An open node left at end of text is closed against the root so its range reaches the
        // last token.
        if (CurrentNode != SyntaxTree.Root)
            CloseNode(CodeSyntaxTree.Root);

        if (CodeSyntaxTree.UpdateRange != null)
        {
            CodeSyntaxTree.FinishUpdate();
            insertTokenCount = 0;
        }

        // Completions of top-level nodes are registered only after the whole tree is built,
        // because Reset cleared the provider.
        if (ActiveCompletionProvider != null)
        {
            for (int i = 0; i < CodeSyntaxTree.Root.ChildCount; i++)
            {
                JallaRel.DbTools.SqlSyntaxNode child = (JallaRel.DbTools.SqlSyntaxNode)CodeSyntaxTree.Root.ChildList[i];
                if (child.Completion != null)
                    RegisterCompletion(child.Completion);
            }
            ActiveCompletionProvider.Validate();
        }

        // With no lines the root range ends at (0,0) instead of indexing an empty list.
        bool b = Strings == null || Strings.Count == 0;
        CodeSyntaxTree.Root.Range.EndPoint = new Point(b ? 0 : Strings[Strings.Count - 1].Length,
                b ? 0 : Strings.Count - 1);

        base.ReparseText();

        if (ActiveCompletionProvider != null && completionModified)
            (CompletionRepository as CompletionRepository2).NotifyRepositoryUpdated();

        if (CodeSyntaxTree.UpdateRange == null)
            CodeSyntaxTree.ResetStackUpdate();
    }

    /// <summary>
    /// Finds the syntax node for code completion at specified position and prepares its context.
    /// </summary>
    public override bool ReparseBlock(Point position, out VelneNo.Syntax.ISyntaxNode node, VelneNo.Syntax.CodeCompletionType completionType)
    {
        if (ActiveCompletionProvider == null)
        {
            node = null;
            return false;
        }

        if (CompletionRepository is CompletionRepository2)
        {
            (CompletionRepository as CompletionRepository2).SetEditor(this);
        }

        node = GetNodeForCodeCompletion(position) as JallaRel.DbTools.SqlSyntaxNode;

        // At root there is no statement context; only a member access key needs a node and the
        // root cannot give one.
        if (node == SyntaxTree.Root)
        {
            if (cArgs.KeyChar == SyntaxScheme.MemberAccess)
                node = null;

            return node != null;
        }

        // For a parameter list request not caused by a key press on a comment node, the parent
        // statement is used; a root parent cancels the completion.
        if (completionType == ParameterListCompletion && cArgs.KeyChar == '\0' &&
            SqlNodeType.Equals(node.NodeType, new int[] { 6 }))
        {
            node = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
            if (node == SyntaxTree.Root)
            {
                node = null;
                return false;
            }
        }

        GetCompletionContext(node as JallaRel.DbTools.SqlSyntaxNode, position);

        return true;
    }

    /// <summary>
    /// Sets up the start position of the parse. 
    /// </summary>
    public override void Reset()
    {
        // Clears the stop flag left by the previous incremental update; ParseStatement and
        // NextToken test it.
        firstEntry = false;
        // Load completions for current SQL context
        if (ActiveCompletionProvider == null && DocumentMoniker != string.Empty)
        {
            ActiveCompletionProvider = (CompletionRepository as CompletionRepository2).GetProviders()[DocumentMoniker]
                as JallaRel.DbTools.IDbCompletionProvider;
        }

        // The provider is cleared on every reset because each reparse adds all document
        // completions again.
        if (ActiveCompletionProvider != null)
            ActiveCompletionProvider.Clear();

        CurrentState = JallaRel.DbTools.ParserState.Normal;
        nestLevel = 0;
        CurrentDatabaseName = defaultDb;
        CurrentOutline = new JallaRel.DbTools.OutlineInfo();
        Stack.Clear();
        OutlineStack.Clear();
        CurrentNode = CodeSyntaxTree.Root;
        CurrentNode.NodeType = 1;

        // With no update range the whole text is parsed from the start; otherwise parsing begins
        // at the range start with that point's database as current.
        if (CodeSyntaxTree.UpdateRange == null)
        {
            CurrentNode.Position = Point.Empty;
            base.Reset();
        }
        else
        {
            base.Reset(CodeSyntaxTree.UpdateRange.StartPoint.Y, CodeSyntaxTree.UpdateRange.StartPoint.X, 0);
            CurrentDatabaseName = CodeSyntaxTree.GetCurrentDatabase(CodeSyntaxTree.ModifiedTop);
        }
    }

    /// <summary>
    /// Performs a code completion for a specified source text.
    /// </summary>
    /// <param name="text">Source text, code completion should be performed for.</param>
    /// <param name="position">Position in the text.</param>
    /// <param name="e">Code completion arguments.</param>
    public override void CodeCompletion(string text, Point position, VelneNo.Syntax.CodeCompletionArgs e)
    {
        // Forces a reparse of the block at the caret before the completion list is built.
        e.NeedReparse = true;
        base.CodeCompletion(text, position, e);

        // Adjust parameter completion position
        if (e.Provider is SqlParameterInfo)
        {
            e.DisplayPosition = (e.Provider as SqlParameterInfo).DisplayPosition;
        }

        // Only parameter info keeps its context across keystrokes; other completion kinds drop it
        // so each request is worked out again.
        if (e.CompletionType != ParameterInfoCompletion)
            CompletionContext.CompletionInfo = null;
    }

    /// <summary>
    /// Creates a SqlListMembers object.
    /// </summary>
    protected override VelneNo.Syntax.IListMembers CreateListMembers()
    {
        return new JallaRel.DbTools.IntelliSense.SqlListMembers();
    }

    /// <summary>
    /// Creates a SqlParameterInfo object.
    /// </summary>
    protected override VelneNo.Syntax.IParameterInfo CreateParameterInfo()
    {
        return new JallaRel.DbTools.IntelliSense.SqlParameterInfo();
    }

    /// <summary>
    /// Creates an instance of the syntax tree class.
    /// </summary>
    protected override void CreateSyntaxTree()
    {
        CodeSyntaxTree = new JallaRel.DbTools.SqlSyntaxTree();
        SyntaxTree = CodeSyntaxTree;
    }

    /// <summary>
    /// Finds a member that begins with specified string.
    /// </summary>
    /// <param name="name">Sample string.</param>
    /// <param name="members">A collections of members.</param>
    /// <param name="idx">Index of a matching member.</param>
    /// <returns>true if match is found otherwise false.</returns>
    protected override bool FindMember(string name, VelneNo.Syntax.IListMembers members, out int idx)
    {
        bool match;
        // SqlListMembers returns the closest index even when no member matches, so match, not idx,
        // decides the result.
        idx = (members as JallaRel.DbTools.IntelliSense.SqlListMembers).FindMember(name, out match);
        return match;
    }

    /// <summary>
    /// Declares styles of the tokens.
    /// </summary>
    protected override void InitStyles()
    {
        base.InitStyles();

        ILexStyles styles = new LexStyles(Scheme);
        foreach (DictionaryEntry entry in SyntaxScheme.TokenStyles)
            ((IList)styles).Add(entry.Value);
        ((LexScheme)Scheme).LexStyles = styles;
    }

    /// <summary>
    /// Builds outline ranges.
    /// </summary>
    /// <param name="ranges">Outline ranges.</param>
    /// <param name="node">Syntax node.</param>
    /// <param name="level">Outline level.</param>
    protected override int Outline(IList ranges, VelneNo.Syntax.ISyntaxNode node, int level)
    {
        // n is the index of the range just added, or negative when the node gave none.
        int n = base.Outline(ranges, node, level);

        // Collapse regions
        if (collapseRegions && n > -1 &&
            SqlNodeType.Equals(node.NodeType, new int[] { 7 }))
        {
            (ranges[n] as IOutlineRange).Visible = false;
        }

        return n;
    }

    /// <summary>
    /// Sorts a members collection.
    /// </summary>
    /// <param name="members">Collection to be sorted.</param>
    protected override void SortMembers(VelneNo.Syntax.IListMembers members)
    {
    }

    /// <summary>
    /// Skips spaces.
    /// </summary>
    protected override void LexSpace()
    {
        // Only calls the base skip on real whitespace, so the base skip never runs past the end of
        // the line.
        if (currentPos < source.Length && char.IsWhiteSpace(source, currentPos))
            base.LexSpace();
    }

    /// <summary>
    /// Lexes a keyword.
    /// </summary>
    /// <returns>Keyword token.</returns>
    protected virtual int KeywordProc()
    {
        if (!ScanIdentifier(true))
            return DelimiterProc();

        return SyntaxScheme.GetKeywordInfo(TokenString);
    }

    ///<summary>Lexes decimal constant</summary>
    private int LexNumber()
    {
        LexNum();
        return 2;
    }

    /// <summary>
    /// Parses a delimiter.
    /// </summary>
    /// <returns>Delimiter token</returns>
    protected virtual int DelimiterProc()
    {
        // Always consumes one character, so an unknown character still makes progress and the
        // lexer cannot stall.
        currentPos++;
        if (tokenPos < source.Length)
            return SyntaxScheme.GetDelimiterInfo(source[tokenPos]);
        // At the end of the line there is no character to classify, so a fixed token is returned.
        return 11;
    }

    /// <summary>
    /// Parses a parameter.
    /// </summary>
    private int LexParameter()
    {
        currentPos++;

        if (ScanIdentifier(false))
            return 15;

        // Without an identifier after the parameter prefix, the prefix is lexed as a plain
        // delimiter.
        currentPos--;
        return DelimiterProc();
    }

    /// <summary>
    /// Parses a whitespace.
    /// </summary>
    protected int LexWhitespace()
    {
        LexSpace();
        return 5;
    }

    private int LexLineComment()
    {
        bool isLineComment = false;
        foreach (string cmt in SyntaxScheme.LineComments)
        {
            isLineComment = TryConsumeText(cmt);
            if (isLineComment)
                break;
        }
        if (isLineComment)
            return LexLineCommentBody();
        return DelimiterProc();
    }

    /// <summary>
    /// Parses comment line
    /// </summary>
    private int LexLineCommentBody()
    {
        // State 5 marks comment text; both ParseText overloads reset it to 0, so a line comment
        // never spills onto the next line.
        State = 5;
        if (IsAtLineStart())
        {
            LexIdent();
            int ret = 0;
            if (TokenString.ToUpper() == SyntaxScheme.RegionStart)
                ret = RegionToken;
            else if (TokenString.ToUpper() == SyntaxScheme.RegionEnd)
                ret = EndRegionToken;

            // After a region keyword any trailing text is lexed in state 7, where lineEndLexer
            // turns the rest of the line into a single token that ParseRegion takes as the region
            // name.
            if (ret != 0)
            {
                LexSpace();
                if (currentPos < source.Length)
                    State = 7;
                return ret;
            }
        }
        // A plain line comment consumes the whole remaining line as one comment token.
        currentPos = source.Length;

        return CommentToken;
    }

    /// <summary>
    /// Parses commented block.
    /// </summary>
    private int LexBlockComment()
    {
        if (TryConsumeText(SyntaxScheme.BlockCommentStart))
            return LexBlockCommentEnd();
        return DelimiterProc();
    }

    /// <summary>
    /// Parses commented block end.
    /// </summary>
    private int LexBlockCommentEnd()
    {
        bool b = false;
        // An unterminated block comment sets state 1, so the next line continues with
        // blockCommentEndLexer from the state 1 registration.
        while (!b && currentPos < source.Length)
        {
            b = TryConsumeSuffix(SyntaxScheme.BlockCommentEnd);
        }

        if (!b)
        {
            State = 1;
        }
        else
        {
            State = 0;
        }
        return CommentToken;
    }

    /// <summary>
    /// Parses quoted identifier start
    /// </summary>
    private int LexIdentifierStart()
    {
        TerminatorChar = source[currentPos++];
        return IdentifierEndProc();
    }

    /// <summary>
    /// Parses quoted identifier end
    /// </summary>
    protected virtual int IdentifierEndProc()
    {
        bool b = false;
        while (!b && currentPos < source.Length)
        {
            b = source[currentPos++] == TerminatorChar;
        }

        // An unterminated quoted identifier leaves state 2, so the quote carries over to the next
        // line.
        if (!b)
        {
            State = 2;
        }
        else
        {
            State = 0;
        }
        return 1;
    }

    /// <summary>
    /// Parses string start
    /// </summary>
    private int LexStringStart()
    {
        TerminatorChar = source[currentPos++];
        return StringEndProc();
    }

    /// <summary>
    /// Parses string end
    /// </summary>
    protected virtual int StringEndProc()
    {
        bool b = false;
        while (!b && currentPos < source.Length)
        {
            b = source[currentPos++] == TerminatorChar;
        }

        // An unterminated string leaves state 9, which is mapped to stringEndLexer for the
        // following line.
        if (!b)
        {
            State = 9;
        }
        else
        {
            State = 0;
        }
        return 3;
    }

    /// <summary>
    /// Consumes the rest of the line
    /// </summary>
    private int LexToLineEnd()
    {
        currentPos = source.Length;
        State = 5;
        return RegionToken;
    }
    #endregion

    #region Protected implementation

    /// <summary>
    /// Checks whether a current token is the first token in a line.
    /// </summary>
    protected bool IsAtLineStart()
    {
        // TrimStart with an empty array trims whitespace, so a token is at line start when only
        // whitespace comes before it.
        return tokenPos == 0 || source.Substring(0, tokenPos).TrimStart(new char[] { }).Length == 0;
    }

    /// <summary>
    /// Checks whether a string ahead of current position is equal to a specified one
    /// and moves the current position past it if so.
    /// </summary>
    /// <param name="value">The value to be compared with.</param>
    /// <returns>Result of comparison.</returns>
    protected bool TryConsumeText(string value)
    {
        // Advances first so TokenString spans the candidate text, and rolls back when it does not
        // match, leaving the position unchanged on failure.
        currentPos += value.Length;
        bool ret = this.TokenString == value;
        if (!ret)
            currentPos -= value.Length;
        return ret;
    }

    /// <summary>
    /// Advances the current position and checks whether the token now ends with a specified string.
    /// </summary>
    /// <param name="value">The value to be compared with.</param>
    /// <returns>Result of comparison.</returns>
    protected bool TryConsumeSuffix(string value)
    {
        bool ret = false;
        // A mismatch on the first character moves only one step, so the block comment scan walks
        // the line one character at a time.
        if (source[currentPos] != value[0])
        {
            currentPos++;
            return ret;
        }

        int len = TokenString.Length;
        currentPos += value.Length;
        string str = TokenString;

        // Fewer newly consumed characters than the suffix length means the line ended early, and
        // the advanced position is kept so the scan loop can finish.
        if (str.Length - len < value.Length)
            return ret;

        int i = str.Length;
        int j = value.Length;

        for (int k = 0; k < value.Length; k++)
        {
            ret = str[--i] == value[--j];
            if (!ret)
                break;
        }

        // On a failed match only the first character stays consumed, so an overlapping suffix
        // start is found on the next step.
        if (!ret)
            currentPos -= (value.Length - 1);

        return ret;
    }
    #endregion

    #region Universal methods
    /// <summary>
    /// Determines a terminating token of a statement
    /// </summary>
    /// <param name="token">Token to be checked</param>
    /// <returns>True if specified token is a terminating token</returns>
    protected bool IsStatementEnd(int token)
    {
        return (token < 0 || token == SemicolonToken
            || token == SyntaxScheme.StatementDelimiter);
    }

    /// <summary>
    /// Tracks parenthesis nesting and determines a terminating token
    /// </summary>
    /// <param name="token">Token to be checked</param>
    /// <param name="level">Nesting level</param>
    /// <returns>True if specified token is a terminating token</returns>
    protected bool TrackNesting(int token, ref int level)
    {
        if (token == LeftParenToken)
            level++;
        else if (token == RightParenToken)
            level--;
        return IsStatementEnd(token);
    }

    /// <summary>
    /// Moves to the next token unless the node ends
    /// </summary>
    /// <param name="node">Node being parsed</param>
    /// <param name="level">Nesting level</param>
    /// <returns>True if the node ends</returns>
    protected bool TryConsumeNodeEnd(JallaRel.DbTools.SqlSyntaxNode node, ref int level)
    {
        bool b;
        if (node != null)
        {
            if (node.Parent != null)
                b = !SqlNodeType.Equals(node.Parent.NodeType, new int[] { 3, 1 });
            else
                b = false;
        }
        else
            b = true;

        int token = b ? PeekToken() : NextToken();
        bool ret = b ? IsNodeTerminator(node, token, level) : IsStatementEnd(token);

        // Parentheses are counted even on the terminating token, so the caller's level matches the
        // tokens seen.
        if (token == LeftParenToken)
            level++;
        else if (token == RightParenToken)
            level--;

        // When peeking, a non-terminator is consumed here, and a terminator closes the node just
        // before it, so the node ends before its parent's closing token.
        if (b)
        {
            if (!ret)
                NextToken();
            else if (node != null)
            {
                node.Range.EndPoint = PeekTokenEnd();
                node.Closed = true;
            }
        }

        return ret;
    }

    private bool IsNodeTerminator(JallaRel.DbTools.SqlSyntaxNode node, int token, int level)
    {
        // terminate using delimiter or unbalanced closing token
        bool ret = IsStatementEnd(token)
            || (level == 0 && token == RightParenToken);

        // Terminate using token from NestedStatement list 
        if (!ret && node != null && level == 0)
        {
            JallaRel.DbTools.NestedStatement blk = SyntaxScheme.GetNestedStatement(node);
            ret = blk != null && blk.CheckEnd(token);
            // Try nested start node
            if (!ret && SqlNodeType.Equals(node.NodeType, new int[] { 8 })
                && node.Parent.NodeType != 1)
                ret = IsNodeTerminator(node.Parent as JallaRel.DbTools.SqlSyntaxNode, token, level);
        }

        return ret;
    }

    /// <summary>
    /// Creates a completion for a node declared in the code.
    /// </summary>
    /// <param name="node">Declared node</param>
    /// <param name="type">Completion type</param>
    protected CompletionItem CreateCompletion(JallaRel.DbTools.SqlSyntaxNode node, long type)
    {
        if (ActiveCompletionProvider == null)
            return null;

        JallaRel.DbTools.SqlSyntaxNode global = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
        CompletionItem grc = global != null ? global.Completion as CompletionItem : null;

        if (node.Parent != SyntaxTree.Root)
        {
            // Object type 4 is only for top-level objects; one declared inside another node
            // becomes a local type 5.
            if (SqlNodeType.Equals(node.NodeType, new int[] { 4 }))
                SqlNodeType.ChangeType(node, 5);
        }

        bool typeAccepted = false;
        if (grc != null)
        {
            object val = ActiveCompletionProvider.Rules[grc.Type];
            // The parent completion type lists, in the provider rules, which child types it
            // accepts as a bit mask; every bit of type must be allowed.
            typeAccepted = val != null && ((long)val & type) == type;
        }

        CompletionItem ctRef = null;
        string name = SqlSyntaxScheme.GetName(node.Name);
        // Routines (1024 or 2048 bits) already listed under the parent are copied and marked, so
        // repeated declarations share one entry.
        if (typeAccepted && (type & 3072L) != 0L && grc.Members != null)
        {
            int i = (grc.Members as CompletionList).a(name, grc.Name, type);
            if (i > -1)
            {
                CompletionItem c = grc.Members[i] as CompletionItem;
                ctRef = new CompletionItem(c);
                ctRef.a(true);
                ctRef.SyntaxNode = node;
                node.AddMemberOwner(grc.FullName);
                c.b(ctRef);
            }
        }

        // An accepted child is named under the parent's database and name; otherwise it is
        // qualified by its own or the current schema.
        if (ctRef == null)
            ctRef = typeAccepted ? new CompletionItem(global.CurrentDatabase, grc.Name, name, type, node)
                : new CompletionItem(ResolveSchema(node.Name), name, type, node);
        else
            return ctRef;

        if (typeAccepted)
            grc.b(ctRef);

        if (global != SyntaxTree.Root)
        {
            if (SqlNodeType.Equals(node.NodeType, new int[] { 5 }))
                AddLocalCompletion(global, ctRef);
        }

        return ctRef;
    }

    /// <summary>
    /// Checks for completion name to be added to the completion provider
    /// Override to skip some names.
    /// </summary>
    /// <param name="name">Completion name</param>
    /// <param name="token">Token</param>
    /// <param name="word">Accumulated word</param>
    /// <param name="type">Completion type</param>
    /// <returns>Should name be accepted</returns>
    protected virtual bool IsValidName(string name, int token, ref string word, long type)
    {
        return SqlSyntaxScheme.IsIdentifier(token, true);
    }
    #endregion

    #region DML/DDL statement parsing

    /// <summary>
    /// Parse the object name from the token stream.
    /// <param name="node">Parent node of the current subtree</param>
    /// </summary>
    protected virtual void ParseObject(JallaRel.DbTools.SqlSyntaxNode node)
    {
        Point pos = Point.Empty;
        // Statements whose first token is not an object keyword (such as ALTER) build the object
        // kind from following keywords such as CREATE OR REPLACE.
        bool emptyObj = !SqlKeywords.IsObject(node.FirstToken);
        bool firstObj = true;
        string ownerName = emptyObj ? string.Empty : TokenString;
        long type = 0;
        NodeParseHandler open = null;
        int token;

        int nestedLevel = 0;
        bool p = true;
        while (!TryConsumeNodeEnd(node, ref nestedLevel))
        {
            token = Token;
            if (firstObj)
            {
                if (SqlKeywords.IsObject(token))
                {
                    ownerName += TokenString;
                }
                else
                {
                    // For an object keyword statement ownerName already holds its first token, so
                    // the first non-object token starts the name.
                    firstObj = ownerName == string.Empty;
                }

                // Remove possibly bound name
                if (!firstObj)
                    node.Name = string.Empty;
            }
            if (!firstObj)
            {
                if (p)
                {
                    type = JallaRel.DbTools.CompletionType.Parse(ownerName);
                    pos = ParseObjectName(node, MemberToken, type);
                    // Objects with a body become collapsible, and their declaration scope starts
                    // right after the name, or at the current token when there is no name.
                    if (!IsStatementEnd(PeekToken()))
                    {
                        node.Options |= CollapsibleNodeOption;
                        node.AddAttribute(new SyntaxAttribute(node.Name == string.Empty ? TokenPosition : GetTokenEnd(),
                            SyntaxConsts.DeclarationScope, null));
                    }

                    if (type != 0)
                        open = ObjectTypeParsers[type] as NodeParseHandler;
                    p = false;
                }
            }

            // A type-specific parser takes over the rest of the statement after the name.
            if (open != null)
            {
                open(node);
                break;
            }
        }

        // Top-level objects in documents that are not plain files also get a completion, like the
        // 'empty' kind.
        emptyObj = emptyObj || node.Parent == SyntaxTree.Root && !DocumentHelper.IsPlainMoniker(DocumentMoniker);
        // The mask limits automatic completions to object types in its set.
        if (emptyObj && node.Completion == null && (281474975137664L & type) != 0)
        {
            node.Completion = CreateCompletion(node, type);
        }

        CompletionItem completion = node.Completion as CompletionItem;
        // The completion is moved from the node start to the name start so navigation lands on the
        // name.
        if (completion != null && completion.j() == node.Position)
            completion.a(pos != Point.Empty ? pos : node.Position);

        // Owners of the local completions grouped under statements
        if (node.Parent == CodeSyntaxTree.Root && node.Completion != null && node.Completion.Members != null)
        {
            foreach (CompletionItem mmb in node.Completion.Members)
            {
                ((JallaRel.DbTools.SqlSyntaxNode)mmb.SyntaxNode).AddMemberOwner(node.Completion.FullName);
            }
        }
    }

    /// <summary>
    /// Parses database object name which consists of schema and object name.
    /// </summary>
    /// <param name="node">The node be built further</param>
    /// <param name="dot">Identifier qualification sign</param>
    /// <param name="type">Parent object type</param>
    protected virtual Point ParseObjectName(JallaRel.DbTools.SqlSyntaxNode node, int dot, long type)
    {
        int tk = Token;
        string word = TokenString;

        // True means a qualification sign is expected
        bool q = false;
        bool advance = false;
        Point pnt = Point.Empty;
        int peek;

        do
        {
            if (tk == dot)
            {
                if (!q)
                    break;
                node.Name += word;
            }
            else
            {
                if (!IsValidName(node.Name, tk, ref word, type) || q)
                    break;

                // Store object start position
                if (node.Name == string.Empty)
                    pnt = TokenPosition;

                node.Name += word;
            }

            q = !q;

            // The first part is the current token, so only later parts must be read.
            if (advance)
                NextToken();
            else
                advance = true;

            peek = PeekToken(out word);
            tk = peek;
        }
        while (!IsStatementEnd(peek));

        string schema = SqlSyntaxScheme.GetSchema(node.Name);
        // A schema given on a top-level object becomes that node's database for resolving names
        // inside it.
        if (node.Parent == SyntaxTree.Root && schema != string.Empty)
            node.CurrentDatabase = schema;

        return pnt;
    }

    /// <summary>
    /// Retrieves a data type string for the specified node.
    /// </summary>
    /// <param name="typeStr">Base type string (before call)/Complete type string (after call).</param>
    protected virtual void GetDataType(ref string typeStr)
    {
        if (typeStr != string.Empty && SqlKeywords.IsDataType(Token))
            typeStr += " " + TokenString;
        else
            typeStr += TokenString;
    }

    /// <summary>
    /// Parses datatype node and returns datatype string.
    /// </summary>
    /// <returns>Data type string</returns>
    protected virtual string ParseDataType()
    {
        string typeStr = null;
        int type = Token;
        int lastTokenID = -1;
        int parenNestedLevel = 0;
        bool accept = SqlKeywords.IsDataType(type);

        while (accept)
        {
            if (typeStr == null)
                typeStr = TokenString;
            else
            {
                // Parentheses and commas are joined without spaces, so "NUMBER ( 10 , 2 )" becomes
                // "NUMBER(10,2)".
                if ((lastTokenID == LeftParenToken) ||
                    IsAnyOf(type, RightParenToken, CommaToken, LeftParenToken))
                {
                    typeStr += TokenString;
                }
                else
                    typeStr = string.Format("{0} {1}", typeStr, TokenString);
            }

            lastTokenID = type;

            type = PeekToken();

            // Inside parentheses every token belongs to the type; at level 0 only a closing
            // parenthesis or another type keyword continues it, and a statement end always stops.
            accept = !TrackNesting(type, ref parenNestedLevel) && (parenNestedLevel > 0 ||
                (parenNestedLevel == 0 && (type == RightParenToken || SqlKeywords.IsDataType(type))));

            if (accept)
                NextToken();
        }

        return typeStr;
    }

    /// <summary>
    /// Parses a syntax node like a function
    /// </summary>
    /// <param name="node">Function node</param>
    protected virtual void ParseFunction(JallaRel.DbTools.SqlSyntaxNode node)
    {
        node.Completion = CreateCompletion(node, 1024L);
        ParseMethod(node);
    }

    /// <summary>
    /// Parses routine parameters.
    /// </summary>
    /// <param name="node">Subroutine node</param>
    protected virtual void ParseMethod(JallaRel.DbTools.SqlSyntaxNode node)
    {
        ParseParameterList(node);
    }

    /// <summary>
    /// Parses a single parameter.
    /// </summary>
    /// <param name="node">Subroutine node</param>
    /// <returns>Metadata</returns>
    protected virtual object ParseParameter(JallaRel.DbTools.SqlSyntaxNode node)
    {
        // Seek parameter ending
        int token;
        int lastTokenID = 0;
        while (!TrackNesting(token = PeekToken(), ref lastTokenID))
        {
            NextToken();
            // The nesting level doubles as end marker: a closing parenthesis that drops below 0
            // ends the list, and a comma at level 0 ends this parameter.
            if (lastTokenID < 0 || (token == CommaToken && lastTokenID == 0))
                break;
        }
        return null;
    }

    /// <summary>
    /// Parses parameter list
    /// </summary>
    /// <param name="node">Subroutine node</param>
    protected void ParseParameterList(JallaRel.DbTools.SqlSyntaxNode node)
    {
        bool startPosition = PeekToken() == LeftParenToken;
        if (startPosition)
            NextToken();

        CompletionItem grc = node.Completion as CompletionItem;
        ArrayList metaData = grc != null ? new ArrayList() : null;

        // A list without an opening parenthesis has no parameters.
        while (startPosition && !IsStatementEnd(PeekToken()) && Token != RightParenToken)
        {
            object mdt = ParseParameter(node);
            if (mdt != null && metaData != null)
                metaData.Add(mdt);
        }

        if (grc != null)
        {
            // A completion already marked is updated in place; otherwise a marked copy is linked
            // to the original so the earlier declaration remains.
            CompletionItem ctNew = grc.f() ? grc : new CompletionItem(grc);
            ctNew.a(true);
            ctNew.Parameters = new IParameterMember[metaData.Count];
            metaData.CopyTo(ctNew.Parameters);
            if (ctNew != grc)
                grc.b(ctNew);
        }
    }

    /// <summary>
    /// Parses a syntax node like a procedure
    /// </summary>
    /// <param name="node">Procedure node</param>
    protected virtual void ParseProcedure(JallaRel.DbTools.SqlSyntaxNode node)
    {
        node.Completion = CreateCompletion(node, 2048L);
        ParseMethod(node);
    }

    /// <summary>
    /// Can be defined data type node
    /// </summary>
    protected virtual bool IsColumn()
    {
        return (SqlSyntaxScheme.IsIdentifier(Token, true) ||
            (SqlKeywords.IsReserved(Token) && !SqlKeywords.IsStatement(Token)));
    }

    /// <summary>
    /// Parses the columns of a table.
    /// </summary>
    /// <param name="node">Table node</param>
    protected void ParseTableColumns(JallaRel.DbTools.SqlSyntaxNode node)
    {
        bool first = true;         // true means searching for column name
        int blockLevel = 0;
        int token = -1;
        while (!TryConsumeNodeEnd(null, ref blockLevel))
        {
            token = Token;
            if (token == CommaToken)
            {
                // A comma starts a new column only at level 0; commas inside a type or constraint
                // are skipped.
                first = first || blockLevel == 0;
            }
            else
            {
                // A closing parenthesis that leaves the column list ends the table body.
                if (token == RightParenToken && blockLevel < 0)
                {
                    return;
                }
                if (first && IsColumn())
                {
                    ParseTableColumn(node);
                }
                else
                {
                    first = false;
                }
            }
        }
    }

    /// <summary>
    /// Parses a table syntax node.
    /// </summary>
    /// <param name="node">Table node</param>
    protected virtual void ParseTable(JallaRel.DbTools.SqlSyntaxNode node)
    {
        node.Completion = CreateCompletion(node, 128L);
    }

    /// <summary>
    /// Parses a table column.
    /// </summary>
    /// <param name="parentNode">Table node</param>
    protected virtual void ParseTableColumn(JallaRel.DbTools.SqlSyntaxNode parentNode)
    {
        JallaRel.DbTools.SqlSyntaxNode node = CreateNode(5);
        node.Name = TokenString;
        // Column nodes take a fixed first token so they get the column image.
        node.FirstToken = 58786031;

        // Register attribute node
        CompletionItem grc = CreateCompletion(node, 32L);

        string typeStr = ParseDataType();
        if (grc != null)
            grc.DataType = typeStr;

        int blockLevel = 0;
        while (!TryConsumeNodeEnd(node, ref blockLevel)) ;

        node.Range.EndPoint = PeekTokenEnd();
        node.Closed = true;
        CloseNode(parentNode);
    }

    /// <summary>
    /// Parses a view syntax node
    /// </summary>
    /// <param name="node">View node</param>
    protected virtual void ParseView(JallaRel.DbTools.SqlSyntaxNode node)
    {
        node.Completion = CreateCompletion(node, 256L);
    }

    /// <summary>
    /// Parses a list of referenced tables and views.
    /// </summary>
    /// <param name="node">Statement node.</param> 
    private void ParseReferenceList(JallaRel.DbTools.SqlSyntaxNode node)
    {
        int token = Token;
        bool selectAllowed = false;
        long type = 0;
        bool logging = false;

        int token2;
        do
        {
            // Table and view keywords choose the kind of the next name; only views may be followed
            // by a nested select.
            if (token == 26215352)
                type = 128L;
            else if (token == 26215463)
            {
                type = 256L;
                selectAllowed = true;
            }
            else if (token == 26214864)
                logging = true;
            else if (token == 16777988 && logging != false)
            {
                node.NodeType |= 8388608;
            }
            else if (type != 0)
            {
                string name = ReadQualifiedName();
                if (name != null)
                {
                    AddLocalCompletion(node, new CompletionItem(ResolveSchema(name), SqlSyntaxScheme.GetName(name), type, (JallaRel.DbTools.SqlSyntaxNode)null));
                }

                type = 0;
            }
            else if (token == SelectToken)
            {
                if (selectAllowed)
                    ParseStatement(node);
            }

            token2 = NextToken();
            token = token2;
        }
        while (!IsStatementEnd(token2));
    }

    /// <summary>
    /// Parses a command node.
    /// </summary>
    /// <param name="node">Command node</param>
    protected virtual void ParseCommand(JallaRel.DbTools.SqlSyntaxNode node)
    {
    }

    /// <summary>
    /// Parses the select statements inside a statement.
    /// </summary>
    /// <param name="node">The node be built further</param>
    private void ParseSelectBlocks(JallaRel.DbTools.SqlSyntaxNode node)
    {
        while (!IsStatementEnd(NextToken()))
        {
            if (Token == SelectToken)
                ParseStatement(node);
        }
    }

    /// <summary>
    /// Parses a clause of "SELECT" statement.
    /// </summary>
    /// <param name="node">The node be built further</param>
    protected virtual void ParseSelectClause(JallaRel.DbTools.SqlSyntaxNode node)
    {
    }

    /// <summary>
    /// Parses a "SELECT" statement node.
    /// </summary>
    /// <param name="node">The node be built further</param>
    protected virtual void ParseSelectStatement(JallaRel.DbTools.SqlSyntaxNode node)
    {
        bool fromFound = false;
        Point dp = Point.Empty;          // Last updated design point
        int token, blockLevel = 0;
        while (!TryConsumeNodeEnd(node, ref blockLevel))
        {
            token = Token;
            if (token == SelectToken)
            {
                ParseStatement(node);
            }
            else if (token == 25166243)
            {
                ParseTableReferences(node, token);
            }
            else if (DmlNodes.Contains(token))
            {
                // The design point is the end of the token before the first DML clause, added only
                // once per select.
                if (!fromFound && dp != Point.Empty)
                    node.AddAttribute(new SyntaxAttribute(dp, DesignPointAttributeName, null));
                fromFound = true;
            }
            else
                ParseSelectClause(node);

            dp = GetTokenEnd();
        }
    }

    /// <summary>
    /// Parses object references (tables/views).
    /// </summary>
    /// <param name="parent">The node to which the object reference node is appended.</param>
    /// <param name="keyword">Keyword that starts the references.</param>
    protected virtual void ParseTableReferences(JallaRel.DbTools.SqlSyntaxNode parent, int keyword)
    {
    }

    /// <summary>
    /// Parses a named object and its name parts.
    /// </summary>
    /// <param name="node">Object node</param>
    private void ParseNamedObject(JallaRel.DbTools.SqlSyntaxNode node)
    {
        node.Completion = CreateCompletion(node, 2097152L);
        bool pre = true;
        bool fnd = false;

        int token2;
        do
        {
            // Names before the 25166500 token are part of the object header; only names after it
            // are read as the target.
            if (Token == 25166500)
                pre = false;

            if (!fnd && !pre && SqlSyntaxScheme.IsIdentifier(Token))
            {
                string name = ReadQualifiedName();
                // The target name is added as two aliases taken from ObjectNameParts, so
                // ObjectNameParts must hold at least two entries.
                AddLocalCompletion(node, new CompletionItem(name, ObjectNameParts[0], 16L, (JallaRel.DbTools.SqlSyntaxNode)null));
                AddLocalCompletion(node, new CompletionItem(name, ObjectNameParts[1], 16L, (JallaRel.DbTools.SqlSyntaxNode)null));
                fnd = true;
            }

            if (!pre)
            {
                if (Token == 50331850 || Token == BeginToken)
                {
                    ParseStatement(node);
                    return;
                }
            }

            token2 = NextToken();
        }
        while (!IsAnyOf(token2, -1, SemicolonToken));
    }

    /// <summary>
    /// Parses a block of comment lines.
    /// </summary>
    /// <param name="node">Parent node.</param>
    protected void ParseCommentRegion(JallaRel.DbTools.SqlSyntaxNode node)
    {
        JallaRel.DbTools.SqlSyntaxNode cur = CreateNode(6);

        cur.AddAttribute(new SyntaxAttribute(Point.Empty, SyntaxConsts.OutlineText, cur.Name));
        CurrentState = JallaRel.DbTools.ParserState.Comment;
        // Gathers consecutive comment lines into one collapsible node; state Comment lets
        // NextToken return them.
        while (PeekToken() == CommentToken)
            base.NextToken();
        CurrentState = JallaRel.DbTools.ParserState.Normal;
        cur.Range.EndPoint = GetTokenEnd();
        cur.Closed = true;

        CloseNode(node);
    }

    /// <summary>
    /// Parses a region start and builds a region node.
    /// </summary>
    private void ParseRegion()
    {
        JallaRel.DbTools.ParserState state = CurrentState;
        CurrentState = JallaRel.DbTools.ParserState.Region;

        JallaRel.DbTools.SqlSyntaxNode cur = CreateNode(7);
        // A region starts with no options and becomes collapsible only when its end marker is
        // found.
        cur.Options = 0;
        OutlineStack.Push(cur);
        // First token in the region line
        if (NextToken() > -1)
        {
            if (Token == RegionToken)
            {
                Point ep = TokenPosition;
                // A region token on the same line is the region name; one on a later line starts a
                // nested region.
                if (ep.Y == cur.Range.StartPoint.Y)
                {
                    cur.Name = TokenString;
                    cur.AddAttribute(new SyntaxAttribute(Point.Empty, SyntaxConsts.OutlineText, cur.Name));
                    cur.Range.EndPoint = GetTokenEnd();
                }
                else
                    ParseRegion();
            }
            else if (Token == EndRegionToken)
                ParseEndRegion();
        }
        CurrentState = state;
    }

    /// <summary>
    /// Parses a region end and closes the last open region.
    /// </summary>
    private void ParseEndRegion()
    {
        JallaRel.DbTools.ParserState state = CurrentState;
        CurrentState = JallaRel.DbTools.ParserState.Region;

        JallaRel.DbTools.SqlSyntaxNode node = null;
        // An end marker with no open region is consumed without closing anything.
        if (OutlineStack.Count > 0)
            node = OutlineStack.Pop() as JallaRel.DbTools.SqlSyntaxNode;

        Point startpos = GetTokenEnd();
        // First token in the region line
        if (NextToken() > -1)
        {
            if (Token == RegionToken)
            {
                // Text after the end marker on the same line extends the region to that text.
                if (TokenPosition.Y == startpos.Y)
                {
                    startpos = GetTokenEnd();
                }
                else
                    ParseRegion();
            }
            else if (Token == EndRegionToken)
                ParseEndRegion();
        }
        if (node != null)
        {
            node.Range.EndPoint = startpos;
            node.Options = CollapsibleNodeOption;
            // Closing a top-level region during an incremental update may finish the update.
            if (CodeSyntaxTree.UpdateRange != null && node.Level == 1)
                CloseTree(node);
        }
        CurrentState = state;
    }

    /// <summary>
    /// Add new node to the tree.
    /// </summary>
    /// <param name="nodeType">Nodetype of node to create</param>
    /// <returns>Node created</returns>
    protected JallaRel.DbTools.SqlSyntaxNode CreateNode(int nodeType)
    {
        JallaRel.DbTools.SqlSyntaxNode newnode = new JallaRel.DbTools.SqlSyntaxNode(nodeType, TokenPosition, SyntaxTree as JallaRel.DbTools.SqlSyntaxTree);
        newnode.FirstToken = Token;
        if (newnode.FirstToken == SelectToken)
            newnode.NodeType |= 65536;
        if (nodeType == 8)
            newnode.Name = "Clause";

        // During an incremental update top-level nodes are inserted at the changed index, not
        // appended, to keep document order.
        if (CodeSyntaxTree.UpdateRange == null || CurrentNode != SyntaxTree.Root)
            CurrentNode.AddChild(newnode);
        else
        {
            newnode.Parent = CurrentNode;
            // insertTokenCount counts top-level nodes already inserted in this update; it is reset
            // after FinishUpdate.
            int tidx = CodeSyntaxTree.ModifiedTop + insertTokenCount;

            if (CurrentNode.ChildList != null && CurrentNode.ChildCount > tidx)
                CurrentNode.ChildList.Insert(tidx, newnode);
            else
                CurrentNode.AddChild(newnode);
            // The first inserted node takes the stack index after its earlier sibling, or 0 at the
            // start.
            if (CodeSyntaxTree.InsertStackIndex < 0)
                CodeSyntaxTree.InsertStackIndex = tidx == 0 ? 0 : ((JallaRel.DbTools.SqlSyntaxNode)CodeSyntaxTree.Root.ChildList[tidx - 1]).StackIndex + 1;

            insertTokenCount++;
            int i = tidx + 1;
            Point dp = TokenPosition;
            // Old top-level nodes starting at or before the new node's position are replaced by it
            // and removed.
            while (i < CodeSyntaxTree.Root.ChildCount)
            {
                Point pos = CodeSyntaxTree.Root.ChildList[i].Position;
                if (pos.Y >= dp.Y && (pos.Y != dp.Y || pos.X > dp.X))
                    break;
                CodeSyntaxTree.Root.ChildList.RemoveAt(i);
            }
        }

        SyntaxTree.Push(newnode);
        CurrentOutline.Start(newnode);

        // Top-level nodes start with the current database; nested nodes take their parent's.
        if (CurrentNode == SyntaxTree.Root)
            newnode.CurrentDatabase = CurrentDatabaseName;
        else
            newnode.CurrentDatabase = CurrentNode.CurrentDatabase;

        // Region nodes never become current, so statements inside a region remain root children.
        if (nodeType != 7)
            CurrentNode = newnode;

        if (OutlineStack.Count > 0)
            newnode.Region = (JallaRel.DbTools.SqlSyntaxNode)OutlineStack.Peek();

        return newnode;
    }

    /// <summary>
    /// Gets syntax node type for a specified token.
    /// </summary>
    /// <param name="token">Token</param>
    /// <param name="parentNode">Parent node</param>
    /// <returns>Syntax node type</returns>
    protected virtual int GetNodeType(int token, JallaRel.DbTools.SqlSyntaxNode parentNode)
    {
        int ndt = 0;

        if (token == BeginToken)
        {
            // BEGIN blocks are program blocks (3) with the program flag 524288.
            ndt = 524291;
        }
        else if (SqlKeywords.IsObject(token))
        {
            // Objects at root are type 4; nested objects are local (5) with the program flag.
            ndt = parentNode == SyntaxTree.Root ? 4 : 524293;
        }
        else if (SqlKeywords.IsStart(token))
        {
            // Compound tokens that are not a statement or program start open a program block;
            // other start tokens are statements.
            if (!SqlKeywords.IsStatement(token) && !SqlKeywords.IsProgram(token)
                && SqlKeywords.IsCompound(token))
                ndt = 3;
            else
                ndt = 2;
        }
        else if (SqlKeywords.IsCompound(token) && SqlNodeOptions.CheckOption(parentNode.NodeType, 524288))
            ndt = 524291;
        else
            return ndt;

        // The program flag is inherited by children of program blocks.
        if (token == BeginToken || SqlNodeOptions.CheckOption(parentNode.NodeType, 524288))
            ndt |= 524288;

        // A statement inside a select or a from clause is flagged as a subquery (2097152).
        if (SqlNodeType.Equals(ndt, new int[] { 2 }) &&
            SqlNodeType.Equals(parentNode.NodeType, new int[] { 2 }))
        {
            int t = parentNode.FirstToken;
            if (IsAnyOf(t, SelectToken, 62914884, 62915597))
                ndt |= 2097152;
        }

        // The nested flag applies to just one node and is cleared once used.
        if (NeedsNestedFlag)
        {
            ndt |= 4194304;
            NeedsNestedFlag = false;
        }

        return ndt;
    }

    protected virtual bool IsCommand(int token)
    {
        return SqlKeywords.IsCommand(token);
    }

    /// <summary>
    /// Parses a program unit.
    /// </summary>
    /// <param name="node">The node be built further</param>
    protected void ParseProgramUnit(JallaRel.DbTools.SqlSyntaxNode node)
    {
        SqlNodeType.ChangeType(node, 3);
        ParseProgramBody(node);
    }

    /// <summary>
    /// Parses nested program blocks of a statement.
    /// </summary>
    /// <param name="node">Statement node</param>
    private void ParseNestedBlocks(JallaRel.DbTools.SqlSyntaxNode node)
    {
        int token;
        int blockLevel = 0;
        while (!IsStatementEnd(token = NextToken()))
        {
            if (token == 12714952 || token == 12714341)
            {
                if (IsReparsing)
                    ParseStatement(node);
                else
                    TryParseChild(node, ref blockLevel);
            }
        }
    }

    /// <summary>
    /// Parses a clause until its terminating token.
    /// </summary>
    /// <param name="node">Clause node</param>
    protected void ParseClauseBody(JallaRel.DbTools.SqlSyntaxNode node)
    {
        int token;
        int blockLevel = 0;
        while (!IsStatementEnd(token = NextToken()))
        {
            object terminator = ClauseTerminators[node.FirstToken];
            if (terminator != null && (int)terminator == token)
            {
                if (IsReparsing)
                {
                    ParseStatement(node);
                    return;
                }
                TryParseChild(node, ref blockLevel);
                return;
            }
        }
    }

    /// <summary>
    ///  Parses expression block node.
    /// </summary>
    /// <param name="node">Block expression node</param>
    protected virtual void ParseProgramExpression(JallaRel.DbTools.SqlSyntaxNode node)
    {
    }

    /// <summary>
    ///  Parses label of block expression node.
    /// </summary>
    /// <returns>Label</returns>
    protected virtual string ParseProgramLabel()
    {
        return null;
    }

    /// <summary>
    /// Parses a statement starting with the current token.
    /// </summary>
    /// <param name="parent">Parent node</param>
    /// <returns>False if the current token does not start a statement</returns>
    protected bool ParseStatement(JallaRel.DbTools.SqlSyntaxNode parent)
    {
        bool undefinedParent = SqlNodeType.Equals(parent.NodeType, new int[] { 0 });
        // The loose token node has no usable type, so new nodes are typed against the root.
        int newType = GetNodeType(Token, undefinedParent ? CodeSyntaxTree.Root : parent);
        // Standalone token is not useful
        if (SqlNodeType.Equals(newType, new int[] { 0 }))
        {
            if (undefinedParent)
            {
                parent.Range.EndPoint = GetTokenEnd();
            }

            CurrentOutline.a(this);
            return false;
        }

        if (undefinedParent)
        {
            // A real statement closes the open loose token node first; that may end the
            // incremental update.
            CloseNode(CodeSyntaxTree.Root);
            if (firstEntry)
                return true;

            parent = CodeSyntaxTree.Root;
        }

        JallaRel.DbTools.SqlSyntaxNode node = CreateNode(newType);
        if (SqlKeywords.IsStart(node.FirstToken))
        {
            if (SqlKeywords.IsStatement(node.FirstToken) ||
                (SqlNodeType.Equals(node.NodeType, new int[] { 3 }) && node.Parent == SyntaxTree.Root))
                node.NodeType |= 131072;

            if (SqlKeywords.IsStatement(node.FirstToken) ||
                SqlKeywords.IsProgram(node.FirstToken) && !EmptyBodyTokens.Contains(node.FirstToken))
            {
                // Statement and program nodes get the breakpoint flag 1048576 that
                // IsBreakpointValid needs, except subqueries and units with an empty body.
                if (!SqlNodeOptions.CheckOption(node.NodeType, 2097152))
                    node.NodeType |= 1048576;
            }
        }

        node.Name = TokenString.ToUpper();
        // Every object keyword goes to one object parser.
        NodeParseHandler handler = StatementParsers[SqlKeywords.IsObject(Token) ? 58720532 : Token] as NodeParseHandler;

        if (IsCommand(Token) && parent == CodeSyntaxTree.Root)
        {
            ParseCommand(node);
        }
        else if (handler != null && ++nestLevel < MaxNestingLevel)
            handler(node);
        else                          // Nesting level limit exceeded or node type is unknown
        {
            int nestedLevel = 0;
            while (!TryConsumeNodeEnd(node, ref nestedLevel)) ;
        }

        // Decremented on every path, including commands and skipped statements.
        nestLevel--;
        CloseNode(parent);

        return true;
    }

    /// <summary>
    /// Closes the current node and makes the parent node current.
    /// </summary>
    /// <param name="parent">Parent node</param>
    protected void CloseNode(JallaRel.DbTools.SqlSyntaxNode parent)
    {
        // Loose token and region nodes are always closed here; the others keep an end set by their
        // parser.
        if (SqlNodeType.Equals(CurrentNode.NodeType, new int[] { 0, 7 }))
        {
            CurrentNode.Closed = true;
        }

        if (CurrentNode.NodeType == 1 || !CurrentNode.Closed)
            CurrentNode.Range.EndPoint = GetTokenEnd();

        if (CurrentNode.NodeType != 1)
            CurrentNode.Closed = true;

        if (parent != SyntaxTree.Root)
        {
            // A parent (not root) is extended to its latest child's end.
            parent.Range.EndPoint = CurrentNode.Range.EndPoint;
        }

        // In an incremental update, closing a top-level node may extend or finish the update
        // range.
        if (CodeSyntaxTree.UpdateRange != null && parent.Level == 0)
            CloseTree(CurrentNode);

        CurrentOutline.Finish(CurrentNode);
        CurrentNode = parent;
    }

    private void CloseTree(JallaRel.DbTools.SqlSyntaxNode node)
    {
        // move to top level node
        while (node.Region != null)
            node = node.Region;

        Point pos = node.Range.EndPoint;
        Point updateEnd = CodeSyntaxTree.UpdateRange.EndPoint;
        // If the node ends past the update range, the range grows to cover it.
        if (pos.Y > updateEnd.Y || (pos.Y == updateEnd.Y && pos.X >= updateEnd.X))
            CodeSyntaxTree.UpdateRange.EndPoint = node.Range.EndPoint;

        if (!SqlNodeType.Equals(node.NodeType, new int[] { 7 }))
        {
            // Clear update range
            pos = CodeSyntaxTree.UpdateRange.EndPoint;

            // Old top-level nodes covered by the range are removed; one ending later extends the
            // range.
            int i = node.Index + 1;
            while (i < CodeSyntaxTree.Root.ChildCount)
            {
                Point spnt = CodeSyntaxTree.Root.ChildList[i].Position;
                if (spnt.Y >= pos.Y && (spnt.Y != pos.Y || spnt.X > pos.X))
                    break;
                Point epnt = CodeSyntaxTree.Root.ChildList[i].Range.EndPoint;
                if (pos.Y < epnt.Y || pos.Y == epnt.Y && pos.X < epnt.X)
                    CodeSyntaxTree.UpdateRange.EndPoint = epnt;
                CodeSyntaxTree.Root.ChildList.RemoveAt(i);
            }
        }

        firstEntry = IsUpdateRangeFinished(true);
    }

    private bool IsUpdateRangeFinished(bool end)
    {
        // With an open region the update never ends, because the region end is still to come.
        if (OutlineStack.Count > 0) return false;

        if (end)
        {
            Point ep = GetTokenEnd();
            if (ep.Y <= CodeSyntaxTree.UpdateRange.EndPoint.Y)
            {
                // With end true, GetTokenEnd at the exact range end counts as finished; with end
                // false the token must start past it.
                if (ep.Y == CodeSyntaxTree.UpdateRange.EndPoint.Y)
                    return ep.X >= CodeSyntaxTree.UpdateRange.EndPoint.X;
                return false;
            }

            return true;
        }

        Point tp = TokenPosition;
        if (tp.Y <= CodeSyntaxTree.UpdateRange.EndPoint.Y)
        {
            if (tp.Y == CodeSyntaxTree.UpdateRange.EndPoint.Y)
                return tp.X > CodeSyntaxTree.UpdateRange.EndPoint.X;
            return false;
        }

        return true;
    }
    #endregion

    #region AdvancedParser implementation

    /// <summary>
    /// Adds completion to the local completions of the node.
    /// </summary>
    /// <param name="node">Syntax node.</param> 
    /// <param name="completion">Completion.</param> 
    protected void AddLocalCompletion(JallaRel.DbTools.SqlSyntaxNode node, JallaRel.DbTools.ICodeCompletion completion)
    {
        if (ActiveCompletionProvider == null)
            return;

        CompletionList localCompletions = null;
        if (node.LocalCompletions == null)
            node.LocalCompletions = new Hashtable();
        else
            localCompletions = node.LocalCompletions[completion.Type] as CompletionList;

        if (localCompletions == null)
        {
            localCompletions = new CompletionList();
            node.LocalCompletions.Add(completion.Type, localCompletions);
        }
        else if (completion.Type == 128L && localCompletions.IndexOf(completion as CompletionItem) > -1)
        {
            return;
        }

        localCompletions.Add(completion);
    }

    /// <summary>
    /// Find the child node that starts at the current token
    /// </summary>
    /// <param name="node">Parent node of the list</param>
    /// <param name="idx">Start index of the list</param>
    /// <returns>Node matched with a token at specified position</returns>
    protected JallaRel.DbTools.SqlSyntaxNode FindChildAtCaret(JallaRel.DbTools.SqlSyntaxNode node, ref int idx)
    {
        JallaRel.DbTools.CaretPlace place = JallaRel.DbTools.CaretPlace.BeforeToken;
        while (idx < node.ChildCount)
        {
            place = GetCaretPlace(node.ChildList[idx].Range.StartPoint);
            if (place != JallaRel.DbTools.CaretPlace.BeforeToken)
                break;
            idx++;
        }
        // Only a child starting exactly at the current token is returned; idx then points past it.
        if (place == JallaRel.DbTools.CaretPlace.OnTokenStart)
            return node.ChildList[idx++] as JallaRel.DbTools.SqlSyntaxNode;

        return null;
    }

    /// <summary>Returns a qualified name of the identifier</summary>
    /// <returns>Name</returns>
    internal string ReadQualifiedName()
    {
        string name = null;

        if (SqlSyntaxScheme.IsIdentifier(Token, true) && !IsStatementEnd(Token))
        {
            name = string.Empty;
        }
        else
        {
            return name;
        }

        bool dot = false;
        do
        {
            name += TokenString;
            int peek = PeekToken();

            // dot alternates: after a name a member or remote prefix may follow; after a dot a
            // name must, or the whole name is null.
            dot = !dot;
            if (dot && peek != SyntaxScheme.RemoteDbPrefix && peek != MemberToken)
                break;

            if (!dot && !SqlSyntaxScheme.IsIdentifier(peek, true))
            {
                name = null;
                break;
            }
        } while (NextToken() > -1);

        return name;
    }

    /// <summary>
    /// Parses the body of a program block.
    /// <param name="node">Parent node of the current subtree</param>
    /// </summary>
    protected void ParseProgramBody(JallaRel.DbTools.SqlSyntaxNode node)
    {
        // Outer BEGIN blocks carry begin and end attributes; a routine's completion is moved to
        // just after BEGIN.
        if (IsReparsing && node.FirstToken == BeginToken)
        {
            if (!SqlNodeType.Equals(node.Parent.NodeType, new int[] { 3 }))
            {
                node.AddAttribute(
                    new SyntaxAttribute(GetTokenEnd(), BeginAttributeName, null));
                // The BEGIN node loses the breakpoint flag, so breakpoints fall on its statements.
                node.NodeType &= ~1048576;

                CompletionItem cln = (CompletionItem)((JallaRel.DbTools.SqlSyntaxNode)node.Parent).Completion;
                if (cln != null)
                {
                    if (cln.Type == 2048L || cln.Type == 1024L)
                        cln.a(GetTokenEnd());
                }
            }
        }

        int token = Token;
        int chpos = 0;
        bool p = true;
        Point pos = Point.Empty;
        JallaRel.DbTools.NestedStatement ns = SyntaxScheme.GetNestedStatement(node);
        while (token > -1 && token != SemicolonToken)
        {
            if (ns != null && ns.CheckEnd(PeekToken()))
            {
                // In an incremental update the block ends just before its closing token; outside
                // it the caller's tokens are left alone.
                if (!IsReparsing)
                    break;

                // Set end of current node
                node.Range.EndPoint = PeekTokenEnd();
                node.Closed = true;
                break;
            }

            token = NextToken();

            // This token marks where the end attribute points; the block stops at the next
            // delimiter.
            if (token == 12583275)
            {
                pos = TokenPosition;
                p = false;
            }
            else if (token == SyntaxScheme.StatementDelimiter)
            {
                if (pos != Point.Empty)
                    break;
                p = true;
            }
            else if (p)
            {
                if (IsReparsing)
                {
                    // Token 16 starts a label, which is parsed separately from statements.
                    if (token == 16)
                    {
                        ParseProgramLabel();
                    }
                    else if (!ParseStatement(node) &&
                        SqlSyntaxScheme.IsIdentifier(token, true))
                    {
                        ParseProgramExpression(node);
                    }
                }
                else if (token == 16)
                {
                    ParseProgramLabel();
                }
                else if (!TryParseChild(node, ref chpos))
                    p = false;
            }
        }

        if (IsReparsing && node.FirstToken == BeginToken)
        {
            if (!SqlNodeType.Equals(node.Parent.NodeType, new int[] { 3 }))
                node.AddAttribute(new SyntaxAttribute(TokenPosition, EndAttributeName, pos));
        }
    }

    /// <summary>
    /// Parses the referenced tables and their aliases.
    /// </summary>
    /// <param name="node">Statement node</param>
    private void ParseFromClause(JallaRel.DbTools.SqlSyntaxNode node)
    {
        // Skips to the first identifier; a statement end leaves nothing to parse.
        while (!SqlSyntaxScheme.IsIdentifier(PeekToken(), true))
        {
            if (IsStatementEnd(NextToken()))
                break;
        }

        string tableName = null;
        string alias = null;
        bool afterName = false;
        while (!IsStatementEnd(Token))
        {
            if (SqlSyntaxScheme.IsIdentifier(Token, true))
            {
                if (tableName == null)
                {
                    tableName = ReadQualifiedName();
                    afterName = true;
                }
                else
                {
                    // An alias must be a single name; ReadIdentifierOrNull refuses one that spans
                    // more tokens.
                    alias = ReadIdentifierOrNull();
                    if (alias != null)
                    {
                        CompletionItem aliasCompletion = new CompletionItem(tableName, alias, 16L, (JallaRel.DbTools.SqlSyntaxNode)null);
                        aliasCompletion.a(TokenPosition);
                        AddLocalCompletion(node, aliasCompletion);
                        alias = null;
                        tableName = null;
                    }
                    afterName = false;
                }
            }
            else if (Token == 25165971 && afterName != false)
            {
                NextToken();
            }
            else if (afterName && tableName != null)
            {
                AddLocalCompletion(node, new CompletionItem(ResolveSchema(tableName), SqlSyntaxScheme.GetName(tableName), 128L, (JallaRel.DbTools.SqlSyntaxNode)null));
                node.AddMemberOwner(tableName);
                afterName = false;
                tableName = null;
                alias = null;
            }

            // These tokens end the from clause, leaving them for the caller.
            if (IsAnyOf(Token, 62915432, 25166893, 25166514, 16777735))
                return;

            NextToken();
        }
    }

    /// <summary>
    /// Calls an appropriate syntax analyzing procedure for the child node at the current token
    /// </summary>
    /// <param name="node">The node be built further</param>
    /// <param name="chpos">Index of the child node</param>
    protected bool TryParseChild(JallaRel.DbTools.SqlSyntaxNode node, ref int chpos)
    {
        JallaRel.DbTools.SqlSyntaxNode cur = FindChildAtCaret(node, ref chpos);
        if (cur == null)
            return false;

        int token = Token;
        if (SqlKeywords.IsStart(token)
            || SqlKeywords.IsCompound(token))
        {
            NodeParseHandler handler = NodeParsers[token] as NodeParseHandler;
            if (handler != null)
                handler(cur);

            return handler != null;
        }

        return false;
    }

    /// <summary>
    /// Parses the local declarations of a node if they were not parsed yet.
    /// </summary>
    /// <param name="node">Node to parse.</param> 
    protected void EnsureDetailsParsed(JallaRel.DbTools.SqlSyntaxNode node)
    {
        // Clause nodes (8) are resolved to their statement, which owns the local names.
        while (SqlNodeType.Equals(node.NodeType, new int[] { 8 }))
            node = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
        // Details are parsed once; existing local completions mean it was already done.
        if (node.LocalCompletions != null)
            return;
        NodeParseHandler handler = NodeParsers[node.FirstToken] as NodeParseHandler;
        if (handler != null)
        {
            // Parsing moves the lexer, so callers must not depend on the lexer position
            // afterwards.
            Reset(node.Range.StartPoint.Y, node.Range.StartPoint.X, 0);
            handler(node);
        }
    }

    /// <summary>
    /// Determines the completion context at the specified position.
    /// </summary>
    /// <param name="node">Node that contains the position.</param>
    /// <param name="position">Text position.</param>
    public virtual void GetCompletionContext(JallaRel.DbTools.SqlSyntaxNode node, Point position)
    {
        // Always reparse completion context
        node.CurrentContext = null;

        CompletionContext.CompletionInfo = new CompletionDetails(this, position, cArgs);

        JallaRel.DbTools.SqlSyntaxNode sqlNode = node;
        CompletionContext context = GetStartContext(ref sqlNode);

        if (sqlNode == null)
        {
            node.CurrentContext = context;
            return;
        }

        // Walk through context stack to determine current one
        JallaRel.DbTools.CaretPlace place = JallaRel.DbTools.CaretPlace.AfterToken;

        // The context is rebuilt token by token from the node start up to the caret.
        Reset(sqlNode.Range.StartPoint.Y, sqlNode.Range.StartPoint.X, 0);

        int token;
        CompletionContext xcx;
        do
        {
            token = NextToken();
            place = GetCaretPlace(position);

            if (place == JallaRel.DbTools.CaretPlace.BeforeToken)
                break;

            // Context changes only on tokens passed or delimiters under the caret; identifiers
            // being typed stay in the current context.
            if (place == JallaRel.DbTools.CaretPlace.AfterToken
                || (place == JallaRel.DbTools.CaretPlace.OnToken
                && SqlKeywords.IsDelimiter(token)))
            {
                // Check if token starts any context
                xcx = context.GetNextContext(token);

                if (xcx != context)
                {
                    context = xcx;
                }
            }

            context.ProcessToken(token, place);
        }
        while (place == JallaRel.DbTools.CaretPlace.AfterToken);

        // When the caret lies before the token, -1 tells the context that no token follows.
        if (place == JallaRel.DbTools.CaretPlace.BeforeToken)
            context.ProcessToken(-1, place);

        CompletionContext.CompletionInfo.g();

        node.CurrentContext = context;

        if (context.NeedDetails)
            EnsureDetailsParsed(node);
    }

    /// <summary>
    /// Returns a start completion context and sets a node to parse from.
    /// </summary>
    /// <param name="node">Node to parse from (null means from the very beginning).</param>
    protected virtual CompletionContext GetStartContext(ref JallaRel.DbTools.SqlSyntaxNode node)
    {
        // Local and nested nodes take their context from the parent.
        if (SqlNodeType.Equals(node.NodeType, new int[] { 5 }) ||
            SqlNodeOptions.CheckOption(node.NodeType, 4194304))
        {
            node = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
            return GetStartContext(ref node);
        }

        CompletionContext context = CompletionContext.Root;
        // Drop current member list
        CompletionContext.UpdateCurrentList(null, true);

        if (node == null)
            return context.Start();

        if (node.IsProgramNode)
        {
            context = CompletionContext.Program;
            CompletionContext.UpdateCurrentList(context, true);

            if (SqlKeywords.IsCompound(node.FirstToken) && !SqlKeywords.IsStart(node.FirstToken))
                node = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
        }

        if (SqlNodeType.Equals(node.NodeType, new int[] { 8 }))
        {
            // Go to the first non-nested parent
            JallaRel.DbTools.SqlSyntaxNode n;
            // Finds the first non-clause parent; the loop needs such a parent to exist.
            for (n = node.Parent as JallaRel.DbTools.SqlSyntaxNode; SqlNodeType.Equals(n.NodeType, new int[] { 8 }); n = n.Parent as JallaRel.DbTools.SqlSyntaxNode) ;

            if (n == node.Parent)
                node = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
            else
            {
                context.Find(n.FirstToken, ref context);
                if (n.FirstToken != node.FirstToken)
                    context.Find(node.FirstToken, ref context);
                return context.Start(node.FirstToken);
            }
        }
        else if (SqlNodeType.Equals(node.NodeType, new int[] { 4 }))
        {
            context.Find(58720532, ref context);
        }
        else if (node.IsNested)
        {
            JallaRel.DbTools.SqlSyntaxNode n, parent;
            n = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
            parent = null;
            while (SqlNodeType.Equals(n.NodeType, new int[] { 8 }))
            {
                parent = n;
                n = n.Parent as JallaRel.DbTools.SqlSyntaxNode;
            }

            CompletionContext xcx = null;

            if (!context.Find(n.FirstToken, ref xcx))
                return context.Start();
            if (parent != null && !xcx.Find(parent.FirstToken, ref xcx))
                return context.Start();

            bool found = xcx.Find(node.FirstToken, ref xcx);
            if (found)
                return xcx.Start();
        }
        return context.Start();
    }
    #endregion

    #region Helper methods
    internal Point GetTokenEnd()
    {
        Point tp = TokenPosition;
        // GetTokenEnd is clipped to the line, so a token going past line end still gives a valid
        // column.
        if (currentPos > tp.X)
            tp.X = currentPos < source.Length ? currentPos :
                source.Length;
        return tp;
    }

    protected Point PeekTokenEnd()
    {
        // Reads one token ahead and restores the state, so the lexer does not move.
        SaveState();
        try
        {
            NextToken();
            return TokenPosition;
        }
        finally
        {
            RestoreState();
        }
    }

    internal void RegisterCompletion(JallaRel.DbTools.ICodeCompletion completion)
    {
        if (ActiveCompletionProvider == null)
            return;

        string gname = completion.Parent;
        // Type 16384 completions have no database entry to add.
        if (completion.Type != 16384L)
            ActiveCompletionProvider.AddDatabase(ref gname);

        (completion as CompletionItem).a(ActiveCompletionProvider);
        ActiveCompletionProvider.AddCompletion(completion.Type, completion);
    }

    internal JallaRel.DbTools.CaretPlace GetCaretPlace(Point pos)
    {
        Point tp = TokenPosition;
        if (tp.Y == pos.Y)
        {
            if (tp.X >= pos.X)
            {
                if (tp.X != pos.X)
                    return JallaRel.DbTools.CaretPlace.BeforeToken;

                return JallaRel.DbTools.CaretPlace.OnTokenStart;
            }
            if (GetTokenEnd().X < pos.X)
                return JallaRel.DbTools.CaretPlace.AfterToken;
            return JallaRel.DbTools.CaretPlace.OnToken;
        }

        // The caret on a later line counts as after the token.
        if (pos.Y - TokenPosition.Y >= 0)
            return JallaRel.DbTools.CaretPlace.AfterToken;

        return JallaRel.DbTools.CaretPlace.BeforeToken;
    }

    protected bool IsAnyOf(int token, params int[] tokens)
    {
        foreach (int tk in tokens)
            if (tk == token)
                return true;
        return false;
    }

    protected string ResolveSchema(string qualifiedName)
    {
        string schema = SqlSyntaxScheme.GetSchema(qualifiedName);
        // Current database is used only when the name has no schema; otherwise an empty schema is
        // returned.
        if (schema != string.Empty || CurrentDatabaseName == null)
            return schema;

        return CurrentDatabaseName;
    }

    protected string ReadIdentifierOrNull()
    {
        int pos = currentPos, id = lineIndex;
        string word = ReadQualifiedName();
        // A name that needed more tokens, or crossed lines, is rejected as not a single
        // identifier.
        if (pos != currentPos || id != lineIndex)
            return null;

        return word;
    }

    private bool IsQualifierChar(char ch)
    {
        bool b1 = ch == SyntaxScheme.MemberAccess || ch == SyntaxScheme.ParameterStart;

        if (!b1)
        {
            object d1 = SqlKeywords.Delimiters[ch];
            b1 = d1 != null && (int)d1 == SyntaxScheme.RemoteDbPrefix;
        }

        return b1;
    }

    /// <summary>
    /// Adds a qualifying schema name if not present.
    /// </summary>
    /// <param name="name">Identifier name.</param>
    /// <param name="defaultSchema">Default schema name.</param>
    /// <param name="parsedSchema">Parts of the parsed name.</param>
    /// <returns>Qualified identifier.</returns>
    private string UpdateQualifyingName(string name, string defaultSchema, string[] parsedSchema)
    {
        // Names with fewer than three parts get the default schema when their first part differs,
        // so "t" in db "s" becomes "s.t".
        if (parsedSchema != null && parsedSchema.Length > 0 && parsedSchema.Length < 3
            && defaultSchema != null && defaultSchema != parsedSchema[0])
        {
            name = string.Format("{0}.{1}", defaultSchema, name);
        }

        return name;
    }

    private JallaRel.DbTools.ICodeCompletion GetCompletion(CompletionDetails ct, bool declaration)
    {
        JallaRel.DbTools.ICodeCompletion lct = null;

        if (ct.f() == null || ct.f().NodeType == 1)
            return lct;

        EnsureDetailsParsed(ct.f());
        JallaRel.DbTools.SqlSyntaxNode node = ct.f();
        string name = ct.l();

        while (true)
        {
            // Searches local names from the node outward until a top-level node.
            if (node.LocalCompletions != null)
            {
                lct = SearchLocalCompletion(ref name, node, 35184373009470L);

                if (lct != null || node.Parent.NodeType == 1)
                    break;
                node = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
            }
            else
            {
                if (node.Parent.NodeType == 1)
                    break;
                node = node.Parent as JallaRel.DbTools.SqlSyntaxNode;
            }
        }

        if (lct == null)
        {
            CompletionRepository2 compRepo = CompletionRepository as CompletionRepository2;
            IList owners = ct.f().GetMemberOwners();
            string[] parser = CompletionProvider.NameConverter.Split(name, true);
            // Member owners such as tables referenced by the statement are tried as prefixes for
            // short names before the name alone.
            if (owners != null && owners.Count > 0 && parser != null && parser.Length < 3)
            {
                foreach (string dgname in owners)
                {
                    string[] dgptoks = CompletionProvider.NameConverter.Split(dgname, true);
                    lct = compRepo.FindCompletion(
                        string.Format("{0}.{1}",
                        UpdateQualifyingName(dgname, node.CurrentDatabase, dgptoks),
                        name), 281474976710655L);
                    if (lct != null)
                        break;
                }
            }

            if (lct == null)
            {
                name = UpdateQualifyingName(name, node.CurrentDatabase, parser);

                lct = compRepo.FindCompletion(name, 281474976710655L);
            }
        }

        if (lct != null)
        {
            // Find navigatable instead of implementation
            CompletionItem ci = FindNavigatable((CompletionItem)lct, declaration, false);
            if (ci != null)
                lct = ci;
        }
        return lct;
    }

    /// <summary>
    /// Returns the completion to navigate to.
    /// </summary>
    /// <param name="completion">Found completion</param>
    /// <param name="declaration">Navigate to declaration</param>
    /// <param name="nearest">Search the nearest completion</param>
    public virtual CompletionItem FindNavigatable(CompletionItem completion, bool declaration, bool nearest)
    {
        return completion;
    }

    /// <summary>
    /// Searches a local completion by name in the node and its program parents.
    /// </summary>
    /// <param name="name">Completion name</param>
    /// <param name="node">Syntax node to work with</param>
    /// <param name="allowedTypes">Allowed completion types</param>
    public virtual JallaRel.DbTools.ICodeCompletion SearchLocalCompletion(ref string name, JallaRel.DbTools.SqlSyntaxNode node, long allowedTypes)
    {
        if (node != null)
        {
            if (node.LocalCompletions != null && node.LocalCompletions.Count > 0)
            {
                foreach (long currentType in JallaRel.DbTools.CompletionType.Iterator(allowedTypes, 281474976710655L))
                {
                    JallaRel.DbTools.ICodeCompletionCollection collection = node.LocalCompletions[currentType]
                                    as JallaRel.DbTools.ICodeCompletionCollection;
                    if (collection != null)
                    {
                        foreach (CompletionItem pcn in collection)
                        {
                            if (string.Compare(pcn.Name, name, true) == 0)
                                return pcn;
                            else if (pcn.Type == 16L)
                            {
                                string[] tzz = CompletionProvider.NameConverter.Split(name, true);
                                if (tzz != null && string.Compare(pcn.Name, tzz[0], true) == 0)
                                {
                                    if (tzz.Length < 2)
                                        return pcn;
                                    // Change requested completion to the actual
                                    name = string.Format("{0}.{1}", pcn.Parent, tzz[1]);
                                }
                            }
                        }
                    }
                }
            }
            // Only program blocks pass the search to their parent, so statements do not see
            // sibling names.
            if (node.IsProgramNode && node.Parent != SyntaxTree.Root)
                return SearchLocalCompletion(ref name, node.Parent as JallaRel.DbTools.SqlSyntaxNode, allowedTypes);
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Declares delegate for the syntax parsing methods based on a parent node.
    /// </summary>
    /// <param name="parentNode">Node being parsed.</param>
    protected delegate void NodeParseHandler(JallaRel.DbTools.SqlSyntaxNode parentNode);
}
