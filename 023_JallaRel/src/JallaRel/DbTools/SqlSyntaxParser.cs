/*
 * Lexes SQL text line by line for colouring and builds a tree of statement, clause, column,
 * comment and region nodes, which code completion, tooltips, navigation and breakpoint checks then
 * search. Lexer procedures registered per lexer state and first character produce token codes and
 * per-line continuation states. ReparseText drives the overridden NextToken and ParseStatement,
 * which pick a parse handler by a statement's first token; the handlers create nodes and register
 * completions with a per-document completion provider. When the tree has an update range, only the
 * root children inside it are rebuilt, and updateCompleted ends the pass early. The parser keeps
 * shared mutable state (current node, lexer position, region stack, update flags), so each pass
 * depends on Reset having run first.
 */
namespace JallaRel.DbTools
{
    using JallaRel.DbTools.Controls;
    using JallaRel.DbTools.IntelliSense;
    using VelneNo.Syntax;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// The lexer delegate fields are created once in InitLexer, and the hashtables that map first
    /// tokens or completion types to parse handlers are filled in InitParser. InitParser runs from
    /// the constructor and is virtual, so a derived parser can change those tables before any text
    /// is parsed.
    /// </summary>
    internal class SqlSyntaxParser : SyntaxParser, ICodeSyntaxParser
    {
        // Fields
        public const string DesignPointAttribute = "DesignPoint";
        /// <summary>
        /// Names of the attributes that ReparseCompoundStatement adds to a top-level 48234636
        /// block: Begin goes just after its first token, and End goes at the last token read, with
        /// the recorded 6291733 position as its value.
        /// </summary>
        protected const string ProgramStartAttribute = "Begin";
        protected const string ProgramEndAttribute = "End";
        /// <summary>
        /// ParseStatement runs a statement handler only while the incremented statementDepth stays
        /// below 255. Deeper nesting falls back to skipping tokens to the statement end, which
        /// bounds recursion through nested handlers.
        /// </summary>
        private const int AllowedBlocks = 0xff;
        /// <summary>
        /// Option value given to nodes that the outliner may fold: objects that have text after
        /// their name (ParseObject) and regions once their end marker is seen (ParseRegionEnd).
        /// </summary>
        private const SyntaxNodeOptions OutliningOptions = (SyntaxNodeOptions) 8;
        /// <summary>
        /// CodeCompletion clears the shared CompletionContext.CompletionInfo after every completion
        /// request except one of this type, so that type keeps the context built by the previous
        /// request.
        /// </summary>
        private const CodeCompletionType KeepContextCompletion = (CodeCompletionType) 5;
        /// <summary>
        /// Returned by GetCompletionType when the typed key is a character that can start an
        /// identifier.
        /// </summary>
        private const CodeCompletionType IdentifierCompletion = (CodeCompletionType) 6;
        private LexerProc keywordProc;
        private LexerProc numberProc;
        private LexerProc delimiterProc;
        private LexerProc whitespaceProc;
        private LexerProc checkCommentProc;
        private LexerProc commentProc;
        private LexerProc checkBlockCommentProc;
        private LexerProc blockCommentProc;
        private LexerProc quotedIdentifierProc;
        private LexerProc identifierEndProc;
        private LexerProc stringStartProc;
        private LexerProc stringEndProc;
        private LexerProc lineCommentProc;
        private LexerProc labelProc;
        /// <summary>
        /// Opening character of the quoted identifier or string being lexed. It is kept in a field
        /// so that, when the closing character is missing on a line (states 2 and 9), the end
        /// procedure on the next line still looks for the same character.
        /// </summary>
        protected char curBlockChar;
        /// <summary>
        /// First token of a statement to the handler used for detailed, on-demand parsing of nodes
        /// that already exist (ReparseStatement and ReparseProgramStatement). It can differ from
        /// the rebuild handler for the same token in statementHandlers.
        /// </summary>
        protected Hashtable detailedHandlers;
        /// <summary>
        /// Used only as a key set: a program statement whose first token is a key here gets no
        /// breakpoint option bit in ParseStatement.
        /// </summary>
        protected Hashtable forbidBreakpoints;
        /// <summary>
        /// Maps a loop statement's first token to the token after which its body starts. It is
        /// empty here, so ParseLoopStatement only finds a body when a derived parser adds entries.
        /// </summary>
        protected Hashtable loopStarts;
        /// <summary>
        /// Completion type of an object (function, procedure, table, trigger, view) to the handler
        /// that ParseObject calls after the object's name has been read.
        /// </summary>
        protected Hashtable objectHandlers;
        protected Hashtable parameterModifiers;
        /// <summary>
        /// Empty by default. ParseSelectStatement adds a DesignPoint attribute in front of the
        /// first token found here.
        /// </summary>
        protected Hashtable querySetOperators;
        protected Hashtable statementHandlers;
        /// <summary>
        /// Provider for this document's own declarations. It is looked up or created when
        /// DocumentMoniker is set, cleared in Reset and refilled during ReparseText. While it is
        /// null, no completions are recorded.
        /// </summary>
        protected IDbCompletionProvider completionProvider;
        /// <summary>
        /// Last arguments seen by GetCompletionType. ReparseBlock reads their KeyChar, so
        /// GetCompletionType has to run before ReparseBlock.
        /// </summary>
        private CodeCompletionArgs completionArgs;
        /// <summary>
        /// Set when a moniker is assigned. ReparseText then raises the repository's updated
        /// notification after parsing.
        /// </summary>
        private bool isNewDocument;
        /// <summary>
        /// Normal, or Comment while ParseComment gathers successive comments, or Region while
        /// region markers are parsed. NextToken reads it to decide whether to return or handle
        /// comment and region tokens.
        /// </summary>
        protected ParserState state;
        /// <summary>
        /// Node that new nodes are attached under. CreateNode moves it down to each new node except
        /// regions, and RestoreCurrentNode moves it back up.
        /// </summary>
        protected SqlSyntaxNode currentNode;
        private OutlineInfo currentOutlineInfo;
        /// <summary>
        /// Nesting depth of statement handlers, compared with AllowedBlocks.
        /// </summary>
        private int statementDepth;
        /// <summary>
        /// Database or schema given to new root-level nodes. Reset starts it from defaultDatabase,
        /// or for a partial update from the tree at ModifiedTop. GetSchemaName uses it when a name
        /// has no schema part.
        /// </summary>
        protected string currentDatabase;
        private string defaultDatabase;
        /// <summary>
        /// True only while ReparseText's loop runs. NextToken then turns comments and region
        /// markers into nodes, and handlers build new child nodes instead of matching existing
        /// children.
        /// </summary>
        protected bool rebuildTree;
        private bool collapseRegions;
        /// <summary>
        /// One-shot flag: the next GetNodeType call adds option 0x400000 and clears it.
        /// GetStartContext skips nodes with that option and goes to their parent.
        /// </summary>
        protected bool ownContext;
        /// <summary>
        /// ParseTrigger reads elements 0 and 1, so this must hold at least two names before a
        /// trigger is parsed.
        /// </summary>
        protected string[] triggerAliasNames;
        protected SqlSyntaxTree sqlSyntaxTree;
        /// <summary>
        /// Count of nodes inserted at the root during a partial update. It is added to ModifiedTop
        /// so that later nodes go after the earlier ones, and it is reset after FinishUpdate.
        /// </summary>
        private int treeUpdateOffset;
        /// <summary>
        /// First token of a node to an image index, filled once by the static constructor and read
        /// by GetImageIndex.
        /// </summary>
        protected static Hashtable nodeImages;
        protected static int defaultCommandImage;
        private static int mErrorImageIndex;
        protected static IComparer completionNodeComparer;
        protected static IComparer positionNodeComparer;
        protected SqlSyntaxScheme sqlScheme = SqlSyntaxScheme.Instance;
        protected System.Guid SqlLanguageId = new System.Guid("E2E18DBA-84BC-4ab0-A192-A3C8A40DCAE7");
        /// <summary>
        /// Region nodes whose end marker has not been seen yet. New nodes take the top one as their
        /// Region, and IsTreeUpdateCompleted reports false while it is not empty.
        /// </summary>
        private System.Collections.Stack regionStack = new System.Collections.Stack();
        /// <summary>
        /// True before the first Reset. Reset sets it false, and ExtendUpdateRange sets it once the
        /// tokens have passed the update range. While it is true during a rebuild, NextToken
        /// returns -1 and the pass stops.
        /// </summary>
        private bool updateCompleted = true;

        // Methods
        static SqlSyntaxParser()
        {
            // The image indexes come from ServiceManager.ImageRepository at type initialisation,
            // so that service has to be available before this class is first used.
            nodeImages = new Hashtable();
            defaultCommandImage = -1;
            completionNodeComparer = new CompletionNodeComparer();
            positionNodeComparer = new PositionNodeComparer();
            mErrorImageIndex = ServiceManager.ImageRepository.GetImageIndex(1710);

            // Each key is a token code that can become a node's FirstToken. Several keys share one
            // image index, and GetImageIndex falls back to the error image for any token that is
            // not listed.
            nodeImages.Add(31457403, ServiceManager.ImageRepository.GetImageIndex(1708));
            nodeImages.Add(48234636, ServiceManager.ImageRepository.GetImageIndex(1716));
            nodeImages.Add(14680410, ServiceManager.ImageRepository.GetImageIndex(1717));
            nodeImages.Add(14680228, ServiceManager.ImageRepository.GetImageIndex(1717));
            nodeImages.Add(14680808, ServiceManager.ImageRepository.GetImageIndex(1717));
            nodeImages.Add(48234918, ServiceManager.ImageRepository.GetImageIndex(1717));
            nodeImages.Add(31457489, ServiceManager.ImageRepository.GetImageIndex(1707));
            nodeImages.Add(31457528, ServiceManager.ImageRepository.GetImageIndex(1706));
            nodeImages.Add(31457544, ServiceManager.ImageRepository.GetImageIndex(1709));
            nodeImages.Add(31457642, ServiceManager.ImageRepository.GetImageIndex(1704));
            nodeImages.Add(31457874, ServiceManager.ImageRepository.GetImageIndex(1703));
            nodeImages.Add(31457995, ServiceManager.ImageRepository.GetImageIndex(1705));
            nodeImages.Add(21496478, ServiceManager.ImageRepository.GetImageIndex(2));
            nodeImages.Add(21496545, ServiceManager.ImageRepository.GetImageIndex(3));
            nodeImages.Add(20971703, ServiceManager.ImageRepository.GetImageIndex(4));
            nodeImages.Add(6291673, ServiceManager.ImageRepository.GetImageIndex(0x10));
            nodeImages.Add(21496336, ServiceManager.ImageRepository.GetImageIndex(10));
            nodeImages.Add(21496131, ServiceManager.ImageRepository.GetImageIndex(11));
            nodeImages.Add(21496159, ServiceManager.ImageRepository.GetImageIndex(8));
            nodeImages.Add(21496502, ServiceManager.ImageRepository.GetImageIndex(9));
            // Keys 4 and 10 are the comment and region-start token codes, which become FirstToken
            // of the comment nodes made by ParseComment and the region nodes made by
            // ParseRegionStart.
            nodeImages.Add(4, ServiceManager.ImageRepository.GetImageIndex(0x6a6));
            nodeImages.Add(10, ServiceManager.ImageRepository.GetImageIndex(0x6a6));
        }

        public SqlSyntaxParser()
        {
            // InitParser fills the handler tables before the options are applied. The options come
            // from ServiceManager, and the casts throw if a stored value is not a bool.
            this.InitParser();
            this.Options = SyntaxOptions.CodeCompletion;
            
            this.collapseRegions = (bool) ServiceManager.Options.GetValue("CollapseRegions");
            if ((bool) ServiceManager.Options.GetValue("OutliningOnFileOpen"))
            {
                this.Options |= SyntaxOptions.Outline;
            }
            // Node type 1 marks the root. Many methods stop walking up the tree when they reach a
            // parent of this type.
            this.SyntaxTree.Root.NodeType = 1;
        }


        /// <summary>
        /// A command node directly under the root gets defaultCommandImage (-1). Any other node
        /// uses nodeImages by its first token, and a token with no entry gets the error image. For
        /// example, a node whose FirstToken is 31457874 maps to the image for 1703, while an
        /// unknown token maps to the image for 1710.
        /// </summary>
        public static int GetImageIndex(SqlSyntaxNode node)
        {
            object imageIndex = ((node.Parent != null) && (node.Parent.NodeType == 1)) && SqlKeywords.IsCommand(node.FirstToken) ? ((object) defaultCommandImage) : nodeImages[node.FirstToken];
            if (imageIndex == null)
            {
                return mErrorImageIndex;
            }
            return (int) imageIndex;
        }

        // Properties
        public string DefaultDatabase
        {
            get
            {
                return this.defaultDatabase;
            }
            set
            {
                // An empty string becomes null. Reset then gives currentDatabase null, and
                // GetSchemaName returns an empty schema instead of an empty database prefix.
                if (value == string.Empty)
                {
                    value = null;
                }
                this.defaultDatabase = value;
            }
        }

        public virtual System.Guid ProviderId
        {
            get
            {
                // The base class has no provider id. CreateRepository reads this property, so a
                // derived parser has to override it before a repository is created.
                throw new NotImplementedException("ProviderId is not overriden");
            }
        }

        public string DocumentMoniker
        {
            get
            {
                return ((SqlSyntaxTree) this.SyntaxTree).DocumentMoniker;
            }
            // Setting the moniker finds the provider for this document. With an old moniker, the
            // provider registered under it is re-registered under the new one. Without one, the
            // provider registered under the new moniker is used. If none is found, a provider from
            // CreateCompletionProvider is registered under the new moniker.
            set
            {
                this.isNewDocument = true;
                // Compares the old moniker, because the tree still holds it until the assignment
                // below.
                if (this.DocumentMoniker != string.Empty)
                {
                    this.completionProvider = ((SqlCompletionRepository) this.CompletionRepository).LocalProviders[this.DocumentMoniker] as IDbCompletionProvider;
                    if (this.completionProvider != null)
                    {
                        ((SqlCompletionRepository) this.CompletionRepository).UpdateLocalProvider(this.DocumentMoniker, value);
                    }
                }
                else if (value != string.Empty)
                {
                    this.completionProvider = ((SqlCompletionRepository) this.CompletionRepository).LocalProviders[value] as IDbCompletionProvider;
                }
                ((SqlSyntaxTree) this.SyntaxTree).DocumentMoniker = value;
                // DocumentMoniker is read again after the tree was updated, so the new provider is
                // registered under the new value.
                if (this.completionProvider == null)
                {
                    this.completionProvider = this.CreateCompletionProvider();
                    ((SqlCompletionRepository) this.CompletionRepository).AddProvider(this.DocumentMoniker, this.completionProvider);
                }
            }
        }

        public ICollection Contours
        {
            get
            {
                SqlSyntaxTree syntaxTree = this.SyntaxTree as SqlSyntaxTree;
                // Returns null instead of an empty collection when contours are switched off in
                // the tree.
                if (!syntaxTree.ContoursEnabled)
                {
                    return null;
                }
                return syntaxTree.Contours;
            }
        }

        public IDbCompletionProvider LocalCompletionProvider
        {
            get
            {
                return this.completionProvider;
            }
        }

        public char IdentifierQuote
        {
            get
            {
                return this.sqlScheme.IdentifierQuote;
            }
        }

        public string IdentifierAllows
        {
            get
            {
                return this.sqlScheme.IdentifierAllows;
            }
        }

        protected bool CheckIndent
        {
            get
            {
                // True when only whitespace comes before the token on its line. TrimStart with an
                // empty array trims whitespace. For example, with "  select" and tokenPos 2 the
                // prefix "  " trims to nothing, so the result is true. Keyword styling and
                // region-marker detection use it.
                return ((this.tokenPos == 0) || (this.source.Substring(0, this.tokenPos).TrimStart(new char[0]).Length == 0));
            }
        }

        internal System.Drawing.Point CurrentTokenEndPoint
        {
            get
            {
                // The token's start point with X moved to the lexer's current position, limited to
                // the line length, while Y stays on the token's line. For example, a token at
                // (4,2) with currentPos 10 on an 8-character line gives (8,2).
                System.Drawing.Point tokenPosition = base.TokenPosition;
                if (this.currentPos > tokenPosition.X)
                {
                    tokenPosition.X = (this.currentPos < this.source.Length) ? this.currentPos : this.source.Length;
                }
                return tokenPosition;
            }
        }

        IDbCompletionRepository ICodeSyntaxParser.CompletionRepository
        {
            get
            {
                return (IDbCompletionRepository) this.CompletionRepository;
            }
        }

        protected Point NextTokenPosition
        {
            get
            {
                // Looks ahead one significant token: the lexer state is saved, advanced with the
                // overriding NextToken (which skips whitespace and comments), and restored in
                // finally, so the position is unchanged even if lexing throws.
                this.SaveState();
                try
                {
                    this.NextToken();
                    return this.TokenPosition;
                }
                finally
                {
                    base.RestoreState();
                }
            }
        }
        
        // Methods
        internal void AddCompletion(ICodeCompletion completion)
        {
            // Without a provider the completion is dropped. Every type except 0x4000 first has its
            // parent name passed to AddDatabase. The provider is then set on the completion, and
            // the completion is stored under its own type.
            if (this.completionProvider != null)
            {
                string fullName = completion.Parent;
                if (completion.Type != 0x4000L)
                {
                    this.completionProvider.AddDatabase(ref fullName);
                }
                ((CodeCompletion) completion).Provider = this.completionProvider;
                this.completionProvider.AddCompletion(completion.Type, completion);
            }
        }

        /// <summary>
        /// Local completions are per node: a hashtable keyed by completion type, holding a member
        /// collection, both created on first use. Only type 0x80 entries are checked for an
        /// existing equal entry, so other types can be added twice.
        /// </summary>
        protected void AddLocalCompletion(SqlSyntaxNode node, ICodeCompletion completion)
        {
            if (this.completionProvider != null)
            {
                DbListMemberCollection members = null;
                if (node.LocalCompletions == null)
                {
                    node.LocalCompletions = new Hashtable();
                }
                else
                {
                    members = node.LocalCompletions[completion.Type] as DbListMemberCollection;
                }
                if (members == null)
                {
                    members = new DbListMemberCollection();
                    node.LocalCompletions.Add(completion.Type, members);
                }
                else if (((completion.Type == 0x80L) && (members.IndexOf(completion as CodeCompletion) > -1)))
                {
                    return;
                }
                members.Add(completion);
            }
        }

        /// <summary>
        /// Places pos relative to the current token. Example for a token at (5,3) ending at X 9:
        /// (5,3) is OnTokenStart, (3,3) BeforeToken, (7,3) and (9,3) OnToken, (10,3) AfterToken.
        /// Any point on an earlier line is BeforeToken, and on a later line AfterToken.
        /// </summary>
        internal CaretPlace GetCaretPlace(Point pos)
        {
            Point tokenPosition = this.TokenPosition;
            if (tokenPosition.Y == pos.Y)
            {
                Point point2 = this.TokenPosition;
                if (point2.X >= pos.X)
                {
                    point2 = this.TokenPosition;
                    return ((point2.X == pos.X) ? CaretPlace.OnTokenStart : CaretPlace.BeforeToken);
                }
                Point point3 = this.CurrentTokenEndPoint;
                if (point3.X < pos.X)
                {
                    return CaretPlace.AfterToken;
                }
                return CaretPlace.OnToken;
            }
            if ((pos.Y - this.TokenPosition.Y) < 0)
            {
                return CaretPlace.BeforeToken;
            }
            return CaretPlace.AfterToken;
        }
        
        /// <summary>
        /// A token ends a statement when it is negative (end of text), when it is 14, or when it is
        /// the scheme's statement delimiter.
        /// </summary>
        protected bool CheckEnd(int token)
        {
            return (((token < 0) || (token == 14)) || (token == this.sqlScheme.StatementDelimiter));
        }

        /// <summary>
        /// Counts brackets as a side effect: a left bracket adds one and a right bracket subtracts
        /// one, before the end test.
        /// </summary>
        protected bool CheckEnd(int token, ref int brackets)
        {
            if ((token == SqlConst.LeftBracket))
            {
                brackets++;
            }
            else if ((token == SqlConst.RightBracket))
            {
                brackets--;
            }
            return this.CheckEnd(token);
        }

        /// <summary>
        /// Besides the plain end tokens, a right bracket at depth 0 closes the enclosing
        /// parentheses, and a nested statement's own end tokens end it. For a clause node (type 8)
        /// whose parent is not the root, the parent's rules are tried in turn, up the chain of
        /// clauses.
        /// </summary>
        private bool CheckEnd(SqlSyntaxNode node, int token, int brackets)
        {
            bool result = (this.CheckEnd(token) || ((brackets == 0) && (token == SqlConst.RightBracket)));
            if (!result && (node != null))
            {
                if (brackets == 0)
                {
                    NestedStatement nestedStatement = this.sqlScheme.GetNestedStatement(node);
                    result = (nestedStatement != null) && nestedStatement.CheckEnd(token);
                    if (!result && (SqlNodeType.Equals(node.NodeType, 8) && (node.Parent.NodeType != 1)))
                    {
                        result = this.CheckEnd(node.Parent as SqlSyntaxNode, token, brackets);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the next token and tests whether it ends node. A nested node (null, or parent
        /// neither type 3 nor the root) only peeks, so the ending token is left for the enclosing
        /// parser. Its end is set to that token's start and the node is closed. A node under the
        /// root or a compound consumes the token.
        /// </summary>
        protected bool CheckEnd(SqlSyntaxNode node, ref int brackets)
        {
            bool peek = (node == null) || ((node.Parent != null) && !SqlNodeType.Equals(node.Parent.NodeType, 3, 1));
            int token;
            // Peek mode uses the node-aware test, including closing brackets and nested-statement
            // ends, while consume mode uses only the plain end test.
            bool flag = peek ? this.CheckEnd(node, token = this.PeekToken(), brackets) : this.CheckEnd(token = this.NextToken());
            if ((token == SqlConst.LeftBracket))
            {
                brackets++;
            }
            else if ((token == SqlConst.RightBracket))
            {
                brackets--;
            }
            // Brackets were counted above for the peeked token. It is consumed only if it does not
            // end the node, so the bracket count and the lexer position stay in step.
            if (peek)
            {
                if (!flag)
                {
                    this.NextToken();
                }
                else if (node != null)
                {
                    node.Range.EndPoint = this.NextTokenPosition;
                    node.Closed = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Applies the identifier and keyword case options to text. ChangeCase joins the lines
        /// without a final terminator, so a trailing newline in the input is added back.
        /// </summary>
        public string FormatTextCase(string text)
        {
            StringReader reader = new StringReader(text);
            TextCase identifierCase = (TextCase) ServiceManager.Options.GetValue("FormatIdentifierCase");
            TextCase keywordCase = (TextCase) ServiceManager.Options.GetValue("FormatKeywordCase");
            bool flag = text.EndsWith(Environment.NewLine);
            return (this.ChangeCase(reader, identifierCase, keywordCase) + (flag ? Environment.NewLine : string.Empty));
        }

        /// <summary>
        /// Replaces the parser's Strings with the given text and lexes it from the start. Each
        /// unquoted identifier or keyword token gets the requested case, written into the current
        /// line, and that line is stored back in array[lineIndex]. The lines are then joined with
        /// the list's terminator.
        /// </summary>
        protected string ChangeCase(StringReader reader, TextCase identifierCase, TextCase keywordCase)
        {
            this.Strings = new StringList(reader);
            string[] array = new string[this.Strings.Count];
            this.Strings.CopyTo(array, 0);
            this.Reset(0, 0, 0);
            TextCase none = TextCase.None;
            string tokenString = string.Empty;
            while (base.NextToken() > -1)
            {
                // An identifier that starts with the identifier quote keeps its text. Tokens that
                // are neither identifiers nor keywords are skipped by continue.
                if (SqlSyntaxScheme.IsIdentifier(this.Token) && (this.source[this.tokenPos] != SqlSyntaxScheme.Instance.IdentifierQuote))
                {
                    none = identifierCase;
                }
                else
                {
                    if (!SqlKeywords.IsKeyword(this.Token))
                    {
                        continue;
                    }
                    none = keywordCase;
                }
                if (none != TextCase.None)
                {
                    tokenString = this.TokenString;
                    switch (none)
                    {
                        case TextCase.DownCase:
                            tokenString = tokenString.ToLower();
                            break;

                        case TextCase.UpCase:
                            tokenString = tokenString.ToUpper();
                            break;

                        case TextCase.Mixed:
                            tokenString = SqlListMembers.MakeMixedCase(tokenString);
                            break;
                    }
                    // The new text replaces tokenString.Length characters at the token start.
                    // Lexing goes on from currentPos in the changed line, so the next token is
                    // found after the replaced word.
                    this.source = this.source.Remove(this.tokenPos, tokenString.Length);
                    this.source = this.source.Insert(this.tokenPos, tokenString);
                    array[this.lineIndex] = this.source;
                }
            }
            return string.Join(this.Strings.LineTerminator, array);
        }

        /// <summary>
        /// Picks the cases for a snippet from the code it goes into. With the smart options on, the
        /// case of the first identifier and of the first keyword found in baseCode override the
        /// configured cases, and scanning stops once every case that is wanted has been found.
        /// </summary>
        public string ReparseSnippet(StringReader reader, StringReader baseCode)
        {
            TextCase detectedIdentifierCase = TextCase.None;
            TextCase detectedKeywordCase = TextCase.None;
            TextCase identifierCase = (TextCase) ServiceManager.Options.GetValue("FormatIdentifierCase");
            TextCase keywordCase = (TextCase) ServiceManager.Options.GetValue("FormatKeywordCase");
            bool smartIdentifierCase = (bool) ServiceManager.Options.GetValue("SmartIdentifierCase");
            bool smartKeywordCase = (bool) ServiceManager.Options.GetValue("SmartKeywordCase");
            if (baseCode != null)
            {
                if (smartIdentifierCase || smartKeywordCase)
                {
                    this.Strings = new StringList(baseCode);
                    this.Reset(0, 0, 0);
                    while (base.NextToken() > -1)
                    {
                        if (SqlSyntaxScheme.IsIdentifier(this.Token) && (detectedIdentifierCase == TextCase.None))
                        {
                            if (smartIdentifierCase)
                            {
                                detectedIdentifierCase = SqlListMembers.GetCaseType(this.TokenString);
                            }
                        }
                        else if (SqlKeywords.IsKeyword(this.Token) && (detectedKeywordCase == TextCase.None))
                        {
                            if (smartKeywordCase)
                            {
                                detectedKeywordCase = SqlListMembers.GetCaseType(this.TokenString);
                            }
                        }
                        // Example: smart keyword on and smart identifier off. Once a keyword's
                        // case is found, the third test is true and the scan stops without looking
                        // for identifiers.
                        if (((detectedKeywordCase != TextCase.None) && (detectedIdentifierCase != TextCase.None)) || (!smartKeywordCase && (detectedIdentifierCase != TextCase.None)) || (!smartIdentifierCase && (detectedKeywordCase != TextCase.None)))
                        {
                            break;
                        }
                    }
                }
            }
            // A case is only replaced when detection found one. With no baseCode, the configured
            // cases are used.
            if (detectedIdentifierCase != TextCase.None)
            {
                identifierCase = detectedIdentifierCase;
            }
            if (detectedKeywordCase != TextCase.None)
            {
                keywordCase = detectedKeywordCase;
            }
            return this.ChangeCase(reader, identifierCase, keywordCase);
        }

        /// <summary>
        /// State 5 is set by the line-comment procedures for the rest of a line. It is cleared to 0
        /// at the next line so a line comment does not continue, while block comment, quoted
        /// identifier and string states (1, 2, 9) still carry over.
        /// </summary>
        public override int ParseText(int state, int line, string str, ref short[] colorData)
        {
            if (state == 5)
            {
                state = 0;
            }
            return base.ParseText(state, line, str, ref colorData);
        }

        public override int ParseText(int state, int line, string str, ref int pos, ref int len, ref int style)
        {
            if (state == 5)
            {
                state = 0;
            }
            return base.ParseText(state, line, str, ref pos, ref len, ref style);
        }

        /// <summary>
        /// Forces a reparse before completion. For parameter info the provider's display position
        /// is copied. Unless the completion type is KeepContextCompletion, the shared context is
        /// then discarded.
        /// </summary>
        public override void CodeCompletion(string text, Point position, CodeCompletionArgs e)
        {
            e.NeedReparse = true;
            base.CodeCompletion(text, position, e);
            if (e.Provider is SqlParameterInfo)
            {
                e.DisplayPosition = (e.Provider as SqlParameterInfo).DisplayPosition;
            }
            if (e.CompletionType != KeepContextCompletion)
            {
                CompletionContext.CompletionInfo = null;
            }
        }

        /// <summary>
        /// pos is the caret index just after the typed character. The character is returned only
        /// when it starts a new identifier: it must be an identifier-start character, the character
        /// before it must be neither a delimiter, an identifier character nor the identifier quote,
        /// and the character after it must not continue an identifier.
        /// </summary>
        public char GetCompletionTrigger(string line, int pos)
        {
            char trigger = line[pos - 1];
            if (!SqlSyntaxScheme.IsIdentifierChar(trigger, true))
            {
                return '\0';
            }
            char previousChar = (pos >= 2) ? line[pos - 2] : '\0';
            bool flag = (!this.IsDelimiter(previousChar) && !SqlSyntaxScheme.IsIdentifierChar(previousChar, false)) && (previousChar != this.sqlScheme.IdentifierQuote);
            if (flag)
            {
                string programLabelStart = this.sqlScheme.ProgramLabelStart;
                int length = (programLabelStart != null) ? programLabelStart.Length : 0;
                // When the text just before the typed character ends with ProgramLabelStart, no
                // trigger is returned. The test pos > length keeps the lowest index read,
                // pos-1-length, at 0 or above.
                if ((length > 0) && (pos > length))
                {
                    for (int i = 0; (i < length) && flag; i++)
                    {
                        // Compares from the end: i = 0 checks the character just before the typed
                        // one against the marker's last character, and so on backwards.
                        flag = line[(pos - 2) - i] == programLabelStart[(length - 1) - i];
                    }
                    flag = !flag;
                }
            }
            // Example: line "select a" with pos 8 returns 'a', because nothing follows it. Line
            // "select ab" with pos 8 returns '\0', because 'b' continues the identifier.
            bool flag2 = flag && ((pos >= line.Length) || !SqlSyntaxScheme.IsIdentifierChar(line[pos], false));
            if (!flag || !flag2)
            {
                return '\0';
            }
            return trigger;
        }

        public int GetTokenStyle(int token)
        {
            return this.GetLexerStyle(token);
        }

        /// <summary>
        /// position.X is moved one column in so the search lands inside a token. The search covers
        /// top-level nodes only when the engine id is this SQL language id.
        /// </summary>
        public bool IsBreakpointValid(Point position, Guid engineId, ref Rectangle textSpan)
        {
            position.X++;
            SqlSyntaxNode node = this.FindNode(position, engineId == this.SqlLanguageId) as SqlSyntaxNode;
            if ((node != null) && (node.NodeType != 1))
            {
                SqlSyntaxNode breakpointNode = null;
                // When the found node starts on another line, a child that starts on the requested
                // line and has breakpoint option 0x100000 is used.
                if (node.Position.Y != position.Y)
                {
                    foreach (ISyntaxNode child in node.Childs)
                    {
                        SqlSyntaxNode childNode = (SqlSyntaxNode) child;
                        if (SqlNodeOptions.CheckOption(childNode.NodeType, 0x100000) && (childNode.Position.Y == position.Y))
                        {
                            breakpointNode = childNode;
                            break;
                        }
                    }
                }
                // Otherwise, the node itself qualifies only when it is a statement (type 2) with
                // that option.
                if ((breakpointNode == null) && SqlNodeOptions.CheckOption(node.NodeType, 0x100000) && SqlNodeType.Equals(node.NodeType, 2))
                {
                    breakpointNode = node;
                }
                if (breakpointNode != null)
                {
                    // The span is zero-sized, at the node start moved one column right.
                    textSpan = new Rectangle(new Point(breakpointNode.Range.StartPoint.X + 1, breakpointNode.Range.StartPoint.Y), new Size(0, 0));
                    return true;
                }
            }
            return false;
        }

        public virtual Guid GetLanguageId(Point position)
        {
            return Guid.Empty;
        }

        public virtual string GetCompiledSource(string source, bool debugInfo)
        {
            return source;
        }

        /// <summary>
        /// Reads ProviderId, which the base class throws for, so this only works in a derived
        /// parser that overrides it.
        /// </summary>
        public override VelneNo.Syntax.ICodeCompletionRepository CreateRepository()
        {
            SqlCompletionRepository repository = new SqlCompletionRepository(false);
            repository.ProviderId = this.ProviderId;
            return repository;
        }

        /// <summary>
        /// The member-access character asks for members, a bracket or comma asks for parameter
        /// info, an identifier-start character asks for IdentifierCompletion, and anything else
        /// uses the base rule. The arguments are kept for ReparseBlock.
        /// </summary>
        public override CodeCompletionType GetCompletionType(CodeCompletionArgs e)
        {
            CodeCompletionType completionType;
            if (e.KeyChar == this.sqlScheme.MemberAccess)
            {
                completionType = CodeCompletionType.ListMembers;
            }
            else if (((e.KeyChar == '(') || (e.KeyChar == ')')) || (e.KeyChar == ','))
            {
                completionType = CodeCompletionType.ParameterInfo;
            }
            else if (SqlSyntaxScheme.IsIdentifierChar(e.KeyChar, true))
            {
                completionType = IdentifierCompletion;
            }
            else
            {
                completionType = base.GetCompletionType(e);
            }
            this.completionArgs = e;
            e.CompletionType = completionType;
            return completionType;
        }

        public override ISyntaxNode GetNodeForCodeCompletion(Point position)
        {
            return this.SyntaxTree.FindNode(position, completionNodeComparer);
        }

        /// <summary>
        /// Uses the first configured line-comment marker when there is one.
        /// </summary>
        public override string GetSingleLineComment()
        {
            if ((this.sqlScheme.LineComments != null) && (this.sqlScheme.LineComments.Length > 0))
            {
                return this.sqlScheme.LineComments[0];
            }
            return base.GetSingleLineComment();
        }

        /// <summary>
        /// QuickInfo fills the name and its span. A function or procedure (0x400, 0x800) is shown
        /// as its kind name, full name and the parameter text of its first member. Other
        /// completions show their description, and no match gives an empty string.
        /// </summary>
        public virtual string GetTipText(Point textPos, out Point startPos, out Point endPos)
        {
            CodeCompletionInfo context = new CodeCompletionInfo(this, textPos);
            context.QuickInfo();
            startPos = context.Start;
            endPos = context.End;
            ICodeCompletion completion = this.FindCompletion(context, false);
            if (completion != null)
            {
                CodeCompletion codeCompletion = completion as CodeCompletion;
                if ((codeCompletion.Type == 0x400L) || (codeCompletion.Type == 0x800L))
                {
                    string paramText = string.Empty;
                    if ((codeCompletion.Members != null) && (codeCompletion.Members.Count > 0))
                    {
                        paramText = (codeCompletion.Members[0] as IListMember).ParamText;
                    }
                    return string.Format("{0} {1}{2}", IntelliSense.CodeCompletion.GetCompletionName(codeCompletion.Type), codeCompletion.FullName, paramText);
                }
                return codeCompletion.Description;
            }
            return string.Empty;
        }

        public virtual void Navigate(Point textPos, bool declaration)
        {
            CodeCompletionInfo context = new CodeCompletionInfo(this, textPos);
            context.QuickInfo();
            ICodeCompletion completion = this.FindCompletion(context, declaration);
            if (completion != null)
            {
                completion.Navigate((ITextEditor) null);
            }
        }

        /// <summary>
        /// Only checks that a name is under the position. The name is not looked up.
        /// </summary>
        public virtual bool CanNavigate(Point textPos, bool declaration)
        {
            CodeCompletionInfo context = new CodeCompletionInfo(this, textPos);
            context.QuickInfo();
            return ((context.CurrentName != null) && (context.CurrentName != string.Empty));
        }

        public virtual ICodeNavigationBar CreateNavigationBar()
        {
            return new CodeNavigationBar(this);
        }

        public virtual CodeCompletion FindNavigatable(CodeCompletion completion, bool declaration, bool nearest)
        {
            return completion;
        }

        public virtual object Clone()
        {
            return new SqlSyntaxParser();
        }

        public virtual IDbCompletionProvider CreateCompletionProvider()
        {
            return null;
        }

        /// <summary>
        /// Creates a new, empty tree and sets the moniker on it directly, so the provider lookup in
        /// the DocumentMoniker setter is not run.
        /// </summary>
        public void SetCompletionProvider(IDbCompletionProvider completionProvider, string moniker)
        {
            this.completionProvider = completionProvider;
            this.CreateSyntaxTree();
            (this.SyntaxTree as SqlSyntaxTree).DocumentMoniker = moniker;
        }

        /// <summary>
        /// topLevel searches only from the root node, and otherwise the tree's own search is used.
        /// Both use the position comparer.
        /// </summary>
        public object FindNode(Point position, bool topLevel)
        {
            if (topLevel)
            {
                return this.SyntaxTree.Root.FindNode(position, positionNodeComparer);
            }
            return this.SyntaxTree.FindNode(position, positionNodeComparer);
        }
        
        /// <summary>
        /// Looks through a node's local completions for each type bit in allowedTypes, comparing
        /// names without case. An alias entry (0x10) matching the first part of a dotted name
        /// either is the answer (one part) or rewrites name to its Parent plus the second part. For
        /// example, "c.Id" with alias c whose Parent is "Customers" becomes "Customers.Id", and the
        /// search goes on.
        /// </summary>
        public virtual ICodeCompletion SearchLocalCompletion(ref string name, SqlSyntaxNode node, long allowedTypes)
        {
            if (node != null)
            {
                if ((node.LocalCompletions != null) && (node.LocalCompletions.Count > 0))
                {
                    foreach (long num in CompletionType.Iterator(allowedTypes, 281474976710655L))
                    {
                        ICodeCompletionCollection completions = node.LocalCompletions[num] as ICodeCompletionCollection;
                        if (completions != null)
                        {
                            foreach (CodeCompletion completion in completions)
                            {
                                if (string.Compare(completion.Name, name, true) == 0)
                                {
                                    return completion;
                                }
                                if (completion.Type == 0x10L)
                                {
                                    string[] names = CompletionProvider.NameConverter.Split(name, true);
                                    if ((names != null) && (string.Compare(completion.Name, names[0], true) == 0))
                                    {
                                        if (names.Length < 2)
                                        {
                                            return completion;
                                        }
                                        name = string.Format("{0}.{1}", completion.Parent, names[1]);
                                    }
                                }
                            }
                        }
                    }
                }
                // Program nodes search their parent next, up to a direct child of the root, so
                // outer declarations are visible inside nested blocks.
                if (node.IsProgramNode && (node.Parent != this.SyntaxTree.Root))
                {
                    return this.SearchLocalCompletion(ref name, node.Parent as SqlSyntaxNode, allowedTypes);
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the completion for the name at a position. The statement is parsed in detail first
        /// so its local completions exist. Then local completions from the node up to its top-level
        /// ancestor are searched, then names qualified by the statement's member owners, then the
        /// name qualified by the database.
        /// </summary>
        private ICodeCompletion FindCompletion(CodeCompletionInfo info, bool declaration)
        {
            ICodeCompletion completion = null;
            if ((info.Node == null) || (info.Node.NodeType == 1))
            {
                return completion;
            }
            this.ReparseStatement(info.Node);
            SqlSyntaxNode node = info.Node;
            string currentName = info.CurrentName;
            // The walk ends with node at the top-level ancestor (its parent is the root), whose
            // CurrentDatabase is used for the repository searches below.
            while (true)
            {
                if (node.LocalCompletions != null)
                {
                    completion = this.SearchLocalCompletion(ref currentName, node, 35184373009470L);
                    if ((completion != null) || (node.Parent.NodeType == 1))
                    {
                        break;
                    }
                    node = node.Parent as SqlSyntaxNode;
                    continue;
                }
                if (node.Parent.NodeType == 1)
                {
                    break;
                }
                node = node.Parent as SqlSyntaxNode;
            }
            if (completion == null)
            {
                SqlCompletionRepository repository = this.CompletionRepository as SqlCompletionRepository;
                IList memberOwners = info.Node.GetMemberOwners();
                string[] names = CompletionProvider.NameConverter.Split(currentName, true);
                // Owner qualification is tried only for names with one or two parts. Example:
                // owner "Orders", database "sales" and name "Id" search "sales.Orders.Id".
                if (((memberOwners != null) && (memberOwners.Count > 0)) && ((names != null) && (names.Length < 3)))
                {
                    foreach (string memberOwner in memberOwners)
                    {
                        string[] ownerNames = CompletionProvider.NameConverter.Split(memberOwner, true);
                        completion = repository.SearchCompletion(this.GetCompleteName(memberOwner, node.CurrentDatabase, ownerNames) + "." + currentName, 281474976710655L);
                        if (completion != null)
                        {
                            break;
                        }
                    }
                }
                if (completion == null)
                {
                    // The name may already have been rewritten by an alias match above.
                    currentName = this.GetCompleteName(currentName, node.CurrentDatabase, names);
                    completion = repository.SearchCompletion(currentName, 281474976710655L);
                }
            }
            if (completion != null)
            {
                CodeCompletion navigatable = this.FindNavigatable((CodeCompletion) completion, declaration, false);
                if (navigatable != null)
                {
                    completion = navigatable;
                }
            }
            return completion;
        }

        /// <summary>
        /// Adds the schema in front of a one- or two-part name unless its first part already is
        /// that schema. Examples: ("T","dbo",["T"]) gives "dbo.T", ("dbo.T","dbo",["dbo","T"])
        /// stays the same, and names with three or more parts, or a null schema, stay as they are.
        /// </summary>
        private string GetCompleteName(string name, string schema, string[] names)
        {
            if ((((names != null) && (names.Length > 0)) && ((names.Length < 3) && (schema != null))) && (schema != names[0]))
            {
                name = string.Format("{0}.{1}", schema, name);
            }
            return name;
        }

        /// <summary>
        /// A delimiter here is the member-access character, the parameter start, or a character
        /// whose delimiter token equals RemoteDbPrefix.
        /// </summary>
        private bool IsDelimiter(char ch)
        {
            return (((ch == this.sqlScheme.MemberAccess) || (ch == this.sqlScheme.ParameterStart)) || ((SqlKeywords.Delimiters[ch] is int) && ((int) SqlKeywords.Delimiters[ch]) == this.sqlScheme.RemoteDbPrefix));
        }

        /// <summary>
        /// The base test ignores name, word and type and only checks that the token is an
        /// identifier. A derived parser can rewrite word through the ref parameter.
        /// </summary>
        protected virtual bool IsValidName(string name, int token, ref string word, long type)
        {
            return SqlSyntaxScheme.IsIdentifier(token, true);
        }

        public bool IsKeyword(int token)
        {
            return SqlKeywords.IsKeyword(token);
        }

        protected virtual bool IsSqlContext(ISyntaxNode node)
        {
            return false;
        }

        /// <summary>
        /// State 0 procedures are chosen by the first character of a token: digits, space and tab,
        /// the first character of each line-comment marker, the block comment start, the identifier
        /// quote, string quotes and the parameter start. Any other character goes to the catch-all
        /// keyword procedure. Procedures for states 1, 2, 9 and 7 continue constructs that the
        /// state 0 procedures leave unfinished.
        /// </summary>
        protected override void InitLexer()
        {
            base.InitLexer();
            this.keywordProc = new LexerProc(this.KeywordProc);
            this.numberProc = new LexerProc(this.NumberProc);
            this.delimiterProc = new LexerProc(this.DelimiterProc);
            this.whitespaceProc = new LexerProc(this.WhitespaceProc);
            this.checkCommentProc = new LexerProc(this.CheckCommentProc);
            this.commentProc = new LexerProc(this.CommentProc);
            this.checkBlockCommentProc = new LexerProc(this.CheckBlockCommentProc);
            this.blockCommentProc = new LexerProc(this.BlockCommentProc);
            this.quotedIdentifierProc = new LexerProc(this.QuotedIdentifierProc);
            this.identifierEndProc = new LexerProc(this.IdentifierEndProc);
            this.stringStartProc = new LexerProc(this.StringStartProc);
            this.stringEndProc = new LexerProc(this.StringEndProc);
            this.lineCommentProc = new LexerProc(this.LineCommentProc);
            this.labelProc = new LexerProc(this.LabelProc);
            base.RegisterLexerProc(0, '0', '9', this.numberProc);
            base.RegisterLexerProc(0, new char[] { ' ', '\t' }, this.whitespaceProc);
            // Only the first character of each marker is registered, and CheckCommentProc confirms
            // the whole marker, so a lone first character is lexed as a delimiter.
            foreach (string comment in this.sqlScheme.LineComments)
            {
                base.RegisterLexerProc(0, comment[0], this.checkCommentProc);
            }
            base.RegisterLexerProc(1, this.commentProc);
            base.RegisterLexerProc(0, this.sqlScheme.BlockCommentStart[0], this.checkBlockCommentProc);
            base.RegisterLexerProc(1, this.blockCommentProc);
            base.RegisterLexerProc(0, this.sqlScheme.IdentifierQuote, this.quotedIdentifierProc);
            base.RegisterLexerProc(2, this.identifierEndProc);
            base.RegisterLexerProc(0, this.sqlScheme.StringQuotes.ToCharArray(), this.stringStartProc);
            base.RegisterLexerProc(9, this.stringEndProc);
            base.RegisterLexerProc(7, this.lineCommentProc);
            base.RegisterLexerProc(0, this.sqlScheme.ParameterStart, this.labelProc);
            base.RegisterLexerProc(0, this.keywordProc);
        }

        /// <summary>
        /// Keywords are styled by their class bits, delimiters get style 0, the region end token 13
        /// gets 10, and tokens 0x10 and 0x11 get 6. Any other token code is used as the style
        /// itself, so 2 from NumberProc, 3 from strings and 4 from comments are style indices too.
        /// </summary>
        protected override int GetLexerStyle(int token)
        {
            if (SqlKeywords.IsKeyword(token))
            {
                return this.GetKeywordStyle(token);
            }
            if (SqlSyntaxScheme.IsDelimiter(token))
            {
                return 0;
            }
            if (token == 13)
            {
                return 10;
            }
            if ((token == 0x10) || (token == 0x11))
            {
                return 6;
            }
            return token;
        }
        
        /// <summary>
        /// If an identifier can be read, the scheme turns its text into a keyword or identifier
        /// token code. Otherwise the single character becomes a delimiter token.
        /// </summary>
        protected virtual int KeywordProc()
        {
            if (!this.LexIdentifier(true))
            {
                return this.DelimiterProc();
            }
            return this.sqlScheme.GetKeywordInfo(this.TokenString);
        }

        private int NumberProc()
        {
            this.LexNum();
            return 2;
        }

        protected int WhitespaceProc()
        {
            this.LexSpace();
            return 5;
        }

        /// <summary>
        /// Checks the first character with the firstCharRequired rule, then takes every following
        /// identifier character. On false, currentPos is left where it was.
        /// </summary>
        private bool LexIdentifier(bool firstCharRequired)
        {
            char ch = (this.currentPos < this.source.Length) ? this.source[this.currentPos] : '\0';
            if (!SqlSyntaxScheme.IsIdentifierChar(ch, firstCharRequired))
            {
                return false;
            }
            this.currentPos++;
            int length = this.source.Length;
            while (this.currentPos < length)
            {
                ch = this.source[this.currentPos];
                if (!SqlSyntaxScheme.IsIdentifierChar(ch, false))
                {
                    break;
                }
                this.currentPos++;
            }
            return true;
        }

        /// <summary>
        /// Only the class bits (mask 0x7fff0000) count. Bit 0x100000 gives 1, a command at the
        /// start of a line gives 7, a data type or function outside the 0x1200000 bits gives 9 or
        /// 8, any other 0x1200000 bit gives 7, and the rest 0. A command that is not first on its
        /// line falls through to the later tests.
        /// </summary>
        private int GetKeywordStyle(int token)
        {
            int classFlags = token & 0x7fff0000;
            int num2 = 0x1200000;
            if ((classFlags & 0x100000) != 0)
            {
                return 1;
            }
            if (((classFlags & SqlKeywords.Command) != 0) && this.CheckIndent)
            {
                return 7;
            }
            if ((classFlags & (num2 | SqlKeywords.DataType)) == SqlKeywords.DataType)
            {
                return 9;
            }
            if ((classFlags & (num2 | SqlKeywords.Function)) == SqlKeywords.Function)
            {
                return 8;
            }
            if ((classFlags & num2) != 0)
            {
                return 7;
            }
            return 0;
        }

        /// <summary>
        /// Consumes one character. A token start at or beyond the line end gives 11, and otherwise
        /// the scheme maps the character to its delimiter code.
        /// </summary>
        protected virtual int DelimiterProc()
        {
            this.currentPos++;
            if (this.tokenPos >= this.source.Length)
            {
                return 11;
            }
            return this.sqlScheme.GetDelimiterInfo(this.source[this.tokenPos]);
        }

        /// <summary>
        /// The parameter start followed by identifier characters is one token 15. If no identifier
        /// character follows, the position moves back and the start character becomes a plain
        /// delimiter.
        /// </summary>
        private int LabelProc()
        {
            this.currentPos++;
            if ((this.LexIdentifier(false)))
            {
                return 15;
            }
            this.currentPos--;
            return this.DelimiterProc();
        }

        private int CheckCommentProc()
        {
            bool flag = false;
            foreach (string str in this.sqlScheme.LineComments)
            {
                flag = this.CheckNextToken(str);
                if (flag)
                {
                    break;
                }
            }
            if (flag)
            {
                return this.CommentProc();
            }
            return this.DelimiterProc();
        }

        /// <summary>
        /// Sets state 5 so the comment does not carry to the next line. A comment at the start of a
        /// line is checked for a region marker. TokenString runs from the token start, so the
        /// upper-cased text compared with RegionStart and RegionEnd includes the comment marker
        /// itself.
        /// </summary>
        private int CommentProc()
        {
            this.State = 5;
            if (this.CheckIndent)
            {
                this.LexIdent();
                int num = 0;
                if (this.TokenString.ToUpper() == this.sqlScheme.RegionStart)
                {
                    num = 10;
                }
                else if (this.TokenString.ToUpper() == this.sqlScheme.RegionEnd)
                {
                    num = 13;
                }
                // For a marker, spaces after it are skipped. If text remains, state 7 makes
                // LineCommentProc return that rest of the line as a separate token 10, which the
                // region parsers use as a name.
                if (num != 0)
                {
                    this.LexSpace();
                    if (this.currentPos < this.source.Length)
                    {
                        this.State = 7;
                    }
                    return num;
                }
            }
            // A plain comment takes the rest of the line as one token 4.
            this.currentPos = this.source.Length;
            return 4;
        }

        private int CheckBlockCommentProc()
        {
            if (this.CheckNextToken(this.sqlScheme.BlockCommentStart))
            {
                return this.BlockCommentProc();
            }
            return this.DelimiterProc();
        }

        /// <summary>
        /// Scans one character or marker at a time for the block end. If the line ends first, state
        /// 1 continues the comment on the next line. The token is 4 either way.
        /// </summary>
        private int BlockCommentProc()
        {
            bool flag = false;
            while (!flag && (this.currentPos < this.source.Length))
            {
                flag = this.CheckBlockEnd(this.sqlScheme.BlockCommentEnd);
            }
            if (!flag)
            {
                this.State = 1;
            }
            else
            {
                this.State = 0;
            }
            return 4;
        }

        private int QuotedIdentifierProc()
        {
            this.curBlockChar = this.source[this.currentPos++];
            return this.IdentifierEndProc();
        }

        /// <summary>
        /// Scans for the opening character kept in curBlockChar. If it is not on this line, state 2
        /// continues the quoted identifier on the next line. The result is token 1 either way.
        /// </summary>
        protected virtual int IdentifierEndProc()
        {
            bool flag = false;
            while (!flag && (this.currentPos < this.source.Length))
            {
                flag = this.source[this.currentPos++] == this.curBlockChar;
            }
            if (!flag)
            {
                this.State = 2;
            }
            else
            {
                this.State = 0;
            }
            return 1;
        }

        private int StringStartProc()
        {
            this.curBlockChar = this.source[this.currentPos++];
            return this.StringEndProc();
        }

        /// <summary>
        /// Same scan for strings: state 9 when the closing quote is missing on this line, and token
        /// 3 either way.
        /// </summary>
        protected virtual int StringEndProc()
        {
            bool flag = false;
            while (!flag && (this.currentPos < this.source.Length))
            {
                flag = this.source[this.currentPos++] == this.curBlockChar;
            }
            if (!flag)
            {
                this.State = 9;
            }
            else
            {
                this.State = 0;
            }
            return 3;
        }

        /// <summary>
        /// Runs in state 7 after a region marker: the rest of the line becomes token 10 and state 5
        /// ends the line.
        /// </summary>
        private int LineCommentProc()
        {
            this.currentPos = this.source.Length;
            this.State = 5;
            return 10;
        }

        /// <summary>
        /// Tentatively advances by the marker's length and compares the text from the token start.
        /// On a mismatch it moves back, so the caller can lex the character as something else.
        /// </summary>
        protected bool CheckNextToken(string token)
        {
            this.currentPos += token.Length;
            bool flag = this.TokenString == token;
            if (!flag)
            {
                this.currentPos -= token.Length;
            }
            return flag;
        }

        protected bool CheckBlockEnd(string blockEnd)
        {
            bool flag = false;
            if (this.source[this.currentPos] != blockEnd[0])
            {
                this.currentPos++;
                return flag;
            }
            int length = this.TokenString.Length;
            this.currentPos += blockEnd.Length;
            string tokenString = this.TokenString;
            // If the token text grew by less than the marker length, it returns false without
            // moving back.
            if ((tokenString.Length - length) < blockEnd.Length)
            {
                return flag;
            }
            int index = tokenString.Length;
            int blockEndIndex = blockEnd.Length;
            for (int i = 0; i < blockEnd.Length; i++)
            {
                flag = tokenString[--index] == blockEnd[--blockEndIndex];
                if (!flag)
                {
                    break;
                }
            }
            if (!flag)
            {
                this.currentPos -= blockEnd.Length - 1;
            }
            return flag;
        }

        /// <summary>
        /// Calls the base only when the current character is whitespace, so CommentProc can call it
        /// at the end of a line or before text.
        /// </summary>
        protected override void LexSpace()
        {
            if ((this.currentPos < this.source.Length) && char.IsWhiteSpace(this.source, this.currentPos))
            {
                base.LexSpace();
            }
        }

        /// <summary>
        /// Returns the next significant token. Whitespace (5) and comments (4) are skipped. During
        /// a rebuild, at an empty stack level, region markers and comments become nodes instead.
        /// Once a partial update is complete it returns -1, so every loop built on it stops.
        /// </summary>
        public override int NextToken()
        {
            if (this.rebuildTree && this.updateCompleted)
            {
                return -1;
            }
            while (base.NextToken() > -1)
            {
                int token = base.Token;
                if (this.rebuildTree && base.IsStackEmpty())
                {
                    // Not in Region state, because ParseRegionStart and ParseRegionEnd call
                    // NextToken themselves and handle tokens 10 and 13 directly.
                    if ((this.state != ParserState.Region) && ((token == 10) || (token == 13)))
                    {
                        if (token == 10)
                        {
                            this.ParseRegionStart();
                        }
                        else
                        {
                            this.ParseRegionEnd();
                        }
                        if (this.updateCompleted)
                        {
                            return -1;
                        }
                        // After region handling the last token read may be the region's name text
                        // (10). That token is skipped by continuing.
                        token = base.Token;
                        if (token == 10)
                        {
                            continue;
                        }
                    }
                    else if (token == 4)
                    {
                        this.ParseComment(this.currentNode);
                        if (this.updateCompleted)
                        {
                            return -1;
                        }
                        token = base.Token;
                    }
                    else if (!SqlNodeType.Equals(this.currentNode.NodeType, 0))
                    {
                        // Other tokens inside a node that is not plain (type 0) are counted for
                        // outlining.
                        this.currentOutlineInfo.AddToOutline(this);
                    }
                }
                else
                {
                    // While ParseComment gathers comments, comment tokens are returned so its
                    // PeekToken can see them.
                    if ((token == 4) && (this.state == ParserState.Comment))
                    {
                        break;
                    }
                    if ((token == 10) || (token == 13) || (token == 4))
                    {
                        continue;
                    }
                }
                if ((token != 4) && (token != 5))
                {
                    break;
                }
            }
            return base.Token;
        }

        /// <summary>
        /// Rebuilds the tree. Reset positions the lexer. Each token then either starts a statement
        /// through ParseStatement or joins a plain node (type 0) that covers loose tokens, and a
        /// statement delimiter or 14 returns to the root. Afterwards the root's child completions
        /// are given to the provider, the root range is set to the whole text, and the base reparse
        /// runs.
        /// </summary>
        public override void ReparseText()
        {
            this.Reset();
            if (this.sqlSyntaxTree.UpdateRange != null)
            {
                Point endPoint = this.sqlSyntaxTree.UpdateRange.EndPoint;
                // An end point of (-1,-1) means up to the end of the text. For 3 lines whose last
                // is "go" it becomes (1,2), and an empty last line gives X 0 instead of -1.
                if ((endPoint.Y == -1) && (endPoint.X == -1))
                {
                    endPoint.Y = this.Strings.Count - 1;
                    endPoint.X = this.Strings[endPoint.Y].Length - 1;
                    if (endPoint.X < 0)
                    {
                        endPoint.X = 0;
                    }
                    this.sqlSyntaxTree.UpdateRange.EndPoint = endPoint;
                }
                this.sqlSyntaxTree.StartUpdate();
            }
            this.rebuildTree = true;
            int token;
            while ((token = this.NextToken()) > -1)
            {
                // A partial update stops once the token start passes the update range, unless a
                // plain node is still open.
                if ((this.sqlSyntaxTree.UpdateRange != null) && (!SqlNodeType.Equals(this.currentNode.NodeType, 0) && this.IsTreeUpdateCompleted(false)))
                {
                    break;
                }
                if (!this.ParseStatement(this.currentNode))
                {
                    if ((token == this.sqlScheme.StatementDelimiter) || (token == 14))
                    {
                        // A delimiter directly after a statement, with no plain node open, first
                        // creates an empty plain node so the delimiter belongs to a node.
                        if (!SqlNodeType.Equals(this.currentNode.NodeType, 0))
                        {
                            this.CreateNode(0);
                            this.currentNode.Range.EndPoint = this.CurrentTokenEndPoint;
                        }
                        this.RestoreCurrentNode(this.sqlSyntaxTree.Root);
                    }
                    else if (!SqlNodeType.Equals(this.currentNode.NodeType, 0))
                    {
                        this.CreateNode(0);
                        this.currentNode.Range.EndPoint = this.CurrentTokenEndPoint;
                    }
                }
            }
            this.rebuildTree = false;
            if (this.currentNode != this.SyntaxTree.Root)
            {
                this.RestoreCurrentNode(this.sqlSyntaxTree.Root);
            }
            if (this.sqlSyntaxTree.UpdateRange != null)
            {
                this.sqlSyntaxTree.FinishUpdate();
                this.treeUpdateOffset = 0;
            }
            // Only direct children of the root give completions here. Nested completions were
            // already added to their parents or to local lists.
            if (this.completionProvider != null)
            {
                for (int num = 0; num < this.sqlSyntaxTree.Root.ChildCount; num++)
                {
                    SqlSyntaxNode child = (SqlSyntaxNode) this.sqlSyntaxTree.Root.ChildList[num];
                    if (child.Completion != null)
                    {
                        this.AddCompletion(child.Completion);
                    }
                }
                this.completionProvider.Validate();
            }
            bool noStrings = (this.Strings == null) || (this.Strings.Count == 0);
            // The root ends at the end of the last line, for example (2,4) when the fifth and last
            // line is "go"; with no text it ends at (0,0).
            this.sqlSyntaxTree.Root.Range.EndPoint = new System.Drawing.Point(noStrings ? 0 : this.Strings[this.Strings.Count - 1].Length, noStrings ? 0 : this.Strings.Count - 1);
            base.ReparseText();
            if ((this.completionProvider != null) && this.isNewDocument)
            {
                ((SqlCompletionRepository) this.CompletionRepository).OnRepositoryUpdated();
            }
            // After a full parse the tree's stack update state is reset.
            if (this.sqlSyntaxTree.UpdateRange == null)
            {
                this.sqlSyntaxTree.ResetStackUpdate();
            }
        }

        /// <summary>
        /// Finds the node at the position and builds its completion context. With no provider there
        /// is no node. At the root, member access gives no node and false, while other keys return
        /// true with the root.
        /// </summary>
        public override bool ReparseBlock(Point position, out ISyntaxNode node, CodeCompletionType completionType)
        {
            if (this.completionProvider == null)
            {
                node = null;
                return false;
            }
            if (this.CompletionRepository is SqlCompletionRepository)
            {
                ((SqlCompletionRepository) this.CompletionRepository).ActiveParser = this;
            }
            node = this.GetNodeForCodeCompletion(position) as SqlSyntaxNode;
            if (node == this.SyntaxTree.Root)
            {
                if (this.completionArgs.KeyChar == this.sqlScheme.MemberAccess)
                {
                    node = null;
                }
                return (node != null);
            }
            // Automatic parameter info (KeyChar '\0') inside a comment node (type 6) uses the
            // enclosing statement, and gives false when that is the root.
            if ((completionType == CodeCompletionType.ParameterInfo) && (this.completionArgs.KeyChar == '\0'))
            {
                if (SqlNodeType.Equals(node.NodeType, 6))
                {
                    node = node.Parent as SqlSyntaxNode;
                    if (node == this.SyntaxTree.Root)
                    {
                        node = null;
                        return false;
                    }
                }
            }
            this.GetCompletionContext(node as SqlSyntaxNode, position);
            return true;
        }

        /// <summary>
        /// Prepares a parse pass. The provider is emptied, since ReparseText refills it, and the
        /// parser state, depth, region stack and tree stack are cleared. The root again becomes the
        /// current node with type 1.
        /// </summary>
        public override void Reset()
        {
            this.updateCompleted = false;
            if ((this.completionProvider == null) && (this.DocumentMoniker != string.Empty))
            {
                this.completionProvider = ((SqlCompletionRepository) this.CompletionRepository).LocalProviders[this.DocumentMoniker] as IDbCompletionProvider;
            }
            if (this.completionProvider != null)
            {
                this.completionProvider.Clear();
            }
            this.state = ParserState.Normal;
            this.statementDepth = 0;
            this.currentDatabase = this.defaultDatabase;
            this.currentOutlineInfo = new OutlineInfo();
            base.Stack.Clear();
            this.regionStack.Clear();
            this.currentNode = this.sqlSyntaxTree.Root;
            this.currentNode.NodeType = 1;
            // A full parse starts at (0,0). A partial update starts at the update range's start
            // and takes the database in effect at ModifiedTop.
            if (this.sqlSyntaxTree.UpdateRange == null)
            {
                this.currentNode.Position = Point.Empty;
                base.Reset();
                return;
            }
            base.Reset(this.sqlSyntaxTree.UpdateRange.StartPoint.Y, this.sqlSyntaxTree.UpdateRange.StartPoint.X, 0);
            this.currentDatabase = this.sqlSyntaxTree.GetCurrentDatabase(this.sqlSyntaxTree.ModifiedTop);
        }

        protected override IListMembers CreateListMembers()
        {
            return new SqlListMembers();
        }

        protected override IParameterInfo CreateParameterInfo()
        {
            return new SqlParameterInfo();
        }

        /// <summary>
        /// sqlSyntaxTree and the base SyntaxTree refer to the same new tree, so the typed field has
        /// to be replaced only through this method.
        /// </summary>
        protected override void CreateSyntaxTree()
        {
            this.sqlSyntaxTree = new SqlSyntaxTree();
            this.SyntaxTree = this.sqlSyntaxTree;
        }

        /// <summary>
        /// idx receives the best position from the list, and the result says whether the match is
        /// exact.
        /// </summary>
        protected override bool FindMember(string name, IListMembers members, out int idx)
        {
            bool exact;
            idx = (members as SqlListMembers).FindMember(name, out exact);
            return exact;
        }

        /// <summary>
        /// Adds one style per entry of the scheme's TokenStyles, in enumeration order, and installs
        /// them on the scheme.
        /// </summary>
        protected override void InitStyles()
        {
            base.InitStyles();
            ILexStyles styles = new LexStyles(this.Scheme);
            foreach (DictionaryEntry entry in this.sqlScheme.TokenStyles)
            {
                ((IList) styles).Add(entry.Value);
            }
            ((LexScheme) this.Scheme).LexStyles = styles;
        }

        /// <summary>
        /// When the CollapseRegions option was on at construction, region outlines (type 7) are
        /// added hidden.
        /// </summary>
        protected override int Outline(IList ranges, ISyntaxNode node, int level)
        {
            int index = base.Outline(ranges, node, level);
            if (this.collapseRegions && (index > -1) && SqlNodeType.Equals(node.NodeType, 7))
            {
                (ranges[index] as IOutlineRange).Visible = false;
            }
            return index;
        }

        /// <summary>
        /// Empty, so completion members keep their insertion order.
        /// </summary>
        protected override void SortMembers(IListMembers members)
        {
        }
        
        /// <summary>
        /// Some first tokens have different handlers here and in statementHandlers. For example,
        /// 48234636 uses ParseCompoundStatement during a rebuild and ReparseCompoundStatement for
        /// detail, and 31457995 uses ParseNestedSelects during a rebuild but ParseTableAliases for
        /// detail.
        /// </summary>
        protected virtual void InitParser()
        {
            this.detailedHandlers = new Hashtable();
            this.detailedHandlers.Add(48234636, new ParseHandler(this.ReparseCompoundStatement));
            this.detailedHandlers.Add(14680228, new ParseHandler(this.ParseNestedBlocks));
            this.detailedHandlers.Add(31457528, new ParseHandler(this.ParseTableAliases));
            this.detailedHandlers.Add(39846158, new ParseHandler(this.ReparseCompoundStatement));
            this.detailedHandlers.Add(14680410, new ParseHandler(this.ParseNestedBlocks));
            this.detailedHandlers.Add(48234918, new ParseHandler(this.ReparseCompoundStatement));
            this.detailedHandlers.Add(39846567, new ParseHandler(this.ReparseCompoundStatement));
            this.detailedHandlers.Add(31457995, new ParseHandler(this.ParseTableAliases));
            this.detailedHandlers.Add(14680808, new ParseHandler(this.ParseLoopStatement));

            this.forbidBreakpoints = new Hashtable();
            this.forbidBreakpoints.Add(39846158, null);
            this.forbidBreakpoints.Add(39846567, null);

            this.loopStarts = new Hashtable();
            this.objectHandlers = new Hashtable();
            // Keys are completion types produced by CompletionType.Parse in ParseObject, so the
            // values must match what that parse returns.
            this.objectHandlers.Add(0x400L, new ParseHandler(this.ParseFunction));
            this.objectHandlers.Add(0x800L, new ParseHandler(this.ParseProcedure));
            this.objectHandlers.Add(0x80L, new ParseHandler(this.ParseTable));
            this.objectHandlers.Add(0x200000L, new ParseHandler(this.ParseTrigger));
            this.objectHandlers.Add(0x100L, new ParseHandler(this.ParseView));
            this.parameterModifiers = new Hashtable();
            this.parameterModifiers.Add(21234014, null);
            this.parameterModifiers.Add(20972027, null);
            this.querySetOperators = new Hashtable();
            this.statementHandlers = new Hashtable();
            // ParseStatement looks up 31457489 for any object keyword, so ParseObject handles
            // every object statement.
            this.statementHandlers.Add(31457403, new ParseHandler(this.ParseCreateStatement));
            this.statementHandlers.Add(48234636, new ParseHandler(this.ParseCompoundStatement));
            this.statementHandlers.Add(14680228, new ParseHandler(this.ParseNestedBlocks));
            this.statementHandlers.Add(31457489, new ParseHandler(this.ParseObject));
            this.statementHandlers.Add(39846158, new ParseHandler(this.ParseCompoundStatement));
            this.statementHandlers.Add(14680410, new ParseHandler(this.ParseNestedBlocks));
            this.statementHandlers.Add(48234918, new ParseHandler(this.ParseCompoundStatement));
            this.statementHandlers.Add(31457874, new ParseHandler(this.ParseSelectStatement));
            this.statementHandlers.Add(39846567, new ParseHandler(this.ParseCompoundStatement));
            this.statementHandlers.Add(31457995, new ParseHandler(this.ParseNestedSelects));
            this.statementHandlers.Add(14680808, new ParseHandler(this.ParseLoopStatement));
        }

        /// <summary>
        /// Builds the completion for a declared node. If the provider's rule for the parent's
        /// completion type allows this type, it becomes a member of the parent, and otherwise it is
        /// a standalone object qualified by schema. Returns null without a provider.
        /// </summary>
        protected CodeCompletion CreateCodeCompletion(SqlSyntaxNode node, long type)
        {
            if (this.completionProvider == null)
            {
                return null;
            }
            SqlSyntaxNode parent = node.Parent as SqlSyntaxNode;
            CodeCompletion parentCompletion = (parent != null) ? (parent.Completion as CodeCompletion) : null;
            // An object node that is not directly under the root becomes type 5, which makes it a
            // local completion of its parent below.
            if ((node.Parent != this.SyntaxTree.Root) && SqlNodeType.Equals(node.NodeType, 4))
            {
                SqlNodeType.ChangeType(node, 5);
            }
            bool flag = false;
            if (parentCompletion != null)
            {
                object rule = this.completionProvider.Rules[parentCompletion.Type];
                flag = (rule != null) && ((((long) rule) & type) == type);
            }
            CodeCompletion completion = null;
            string str = SqlSyntaxScheme.GetName(node.Name);
            // A function or procedure (0xc00 bits) with the same name as an existing parent member
            // becomes an overload: a copy added to that member, returned without being added to
            // the parent again.
            if (flag && (((type & 0xc00L) != 0L) && (parentCompletion.Members != null)))
            {
                int num = ((DbListMemberCollection) parentCompletion.Members).IndexOf(str, parentCompletion.Name, type);
                if (num > -1)
                {
                    CodeCompletion completion2 = parentCompletion.Members[num] as CodeCompletion;
                    completion = new CodeCompletion(completion2);
                    completion.Overload = true;
                    completion.SyntaxNode = node;
                    node.AddMemberOwner(parentCompletion.FullName);
                    completion2.AddMember(completion);
                }
            }
            if (completion == null)
            {
                if (flag)
                {
                    completion = new CodeCompletion(parent.CurrentDatabase, parentCompletion.Name, str, type, node);
                }
                else
                {
                    completion = new CodeCompletion(this.GetSchemaName(node.Name), str, type, node);
                }
            }
            else
            {
                return completion;
            }
            if (flag)
            {
                parentCompletion.AddMember(completion);
            }
            // Type 5 nodes under a non-root parent are also stored as the parent's local
            // completions, so lookups in that statement find them.
            if ((parent != this.SyntaxTree.Root) && SqlNodeType.Equals(node.NodeType, 5))
            {
                this.AddLocalCompletion(parent, completion);
            }
            return completion;
        }

        /// <summary>
        /// Reads an object declaration. First come the object keywords that form the type name,
        /// then the name through ParseObjectName with dot token 104, then the handler from
        /// objectHandlers for that type. After the loop, a completion is created when still
        /// missing, and its position is moved to the name.
        /// </summary>
        protected virtual void ParseObject(SqlSyntaxNode node)
        {
            Point namePosition = Point.Empty;
            // When the first token is not an object keyword, a completion is always wanted and the
            // type name starts empty. Otherwise the first token's text starts it.
            bool createCompletion = !SqlKeywords.IsObject(node.FirstToken);
            bool readingType = true;
            string typeName = createCompletion ? string.Empty : this.TokenString;
            long type = 0L;
            ParseHandler handler = null;
            int brackets = 0;
            bool parseName = true;
            while (!this.CheckEnd(node, ref brackets))
            {
                int token = this.Token;
                if (readingType)
                {
                    if (SqlKeywords.IsObject(token))
                    {
                        typeName += this.TokenString;
                    }
                    else
                    {
                        // Object keywords are joined with no separator; for tokens X and Y the
                        // string is "XY", and the first other token ends the type. readingType
                        // only ends once at least one object keyword has been read.
                        readingType = typeName == string.Empty;
                    }
                    if (!readingType)
                    {
                        node.Name = string.Empty;
                    }
                }
                if (!readingType && parseName)
                {
                    type = CompletionType.Parse(typeName);
                    namePosition = this.ParseObjectName(node, 104, type);
                    // If more tokens follow the name, the node can be folded and gets a
                    // declaration-scope attribute at the end of the name, or at the token start
                    // when no name was read.
                    if (!this.CheckEnd(this.PeekToken()))
                    {
                        node.Options |= OutliningOptions;
                        node.AddAttribute(new SyntaxAttribute((node.Name == string.Empty) ? this.TokenPosition : this.CurrentTokenEndPoint, SyntaxConsts.DeclarationScope, null));
                    }
                    if (type != 0L)
                    {
                        handler = this.objectHandlers[type] as ParseHandler;
                    }
                    parseName = false;
                }
                if (handler != null)
                {
                    handler(node);
                    // The handler reads the rest of the statement, so the loop is left at once.
                    break;
                }
            }
            // Also wanted for top-level declarations in documents that are not file based.
            createCompletion = createCompletion || ((node.Parent == this.SyntaxTree.Root) && !DocumentUtils.IsDocumentFileBased(this.DocumentMoniker));
            if (createCompletion && (node.Completion == null) && ((281474975137664L & type) != 0L))
            {
                node.Completion = this.CreateCodeCompletion(node, type);
            }
            CodeCompletion completion = node.Completion as CodeCompletion;
            if ((completion != null) && (completion.Position == node.Position))
            {
                completion.Position = (namePosition != Point.Empty) ? namePosition : node.Position;
            }
            // Each member of a top-level object records the object's full name as its owner, which
            // FindCompletion uses for qualified lookups.
            if ((node.Parent == this.sqlSyntaxTree.Root) && (node.Completion != null) && (node.Completion.Members != null))
            {
                foreach (CodeCompletion member in (IEnumerable) node.Completion.Members)
                {
                    ((SqlSyntaxNode) member.SyntaxNode).AddMemberOwner(node.Completion.FullName);
                }
            }
        }
        
        /// <summary>
        /// Reads a dotted name from the current token, alternating name parts and dots. Example
        /// "a.b(": "a" gives Name "a", the peeked "." gives "a." and is consumed, "b" gives "a.b"
        /// and is consumed, then "(" is not a valid name and ends the loop with "b" as the current
        /// token. The result is the first part's position, or Point.Empty if none was read.
        /// </summary>
        protected virtual System.Drawing.Point ParseObjectName(SqlSyntaxNode node, int dot, long type)
        {
            int token = this.Token;
            string tokenString = this.TokenString;
            bool expectDot = false;
            bool pastFirstPart = false;
            System.Drawing.Point empty = System.Drawing.Point.Empty;
            int peekedToken;
            do
            {
                if (token == dot)
                {
                    if (!expectDot)
                    {
                        break;
                    }
                    node.Name = node.Name + tokenString;
                }
                else
                {
                    if (!(this.IsValidName(node.Name, token, ref tokenString, type) && !expectDot))
                    {
                        break;
                    }
                    if (node.Name == string.Empty)
                    {
                        empty = this.TokenPosition;
                    }
                    node.Name = node.Name + tokenString;
                }
                expectDot = !expectDot;
                // The first part is already the current token. Later parts were only peeked, so
                // they are consumed here.
                if (pastFirstPart)
                {
                    this.NextToken();
                }
                else
                {
                    pastFirstPart = true;
                }
                peekedToken = this.PeekToken(out tokenString);
                token = peekedToken;
            }
            while (!this.CheckEnd(peekedToken));
            string schema = SqlSyntaxScheme.GetSchema(node.Name);
            // A root-level node whose name has a schema part takes that schema as its database.
            if ((node.Parent == this.SyntaxTree.Root) && (schema != string.Empty))
            {
                node.CurrentDatabase = schema;
            }
            return empty;
        }

        /// <summary>
        /// Appends the current token, with a space only between two data type words.
        /// </summary>
        protected virtual void GetDataType(ref string typeStr)
        {
            if ((typeStr != string.Empty) && SqlKeywords.IsDataType(this.Token))
            {
                typeStr = typeStr + " " + this.TokenString;
                return;
            }
            typeStr = typeStr + this.TokenString;
        }

        /// <summary>
        /// Tracks bracket depth on the current token: it returns true at a statement end or when a
        /// right bracket brings the depth back to 0. For example, depth 1 followed by ")" gives
        /// true.
        /// </summary>
        private bool IsBracketClosed(ref int depth)
        {
            if (this.CheckEnd(this.Token))
            {
                return true;
            }
            if (this.Token == SqlConst.LeftBracket)
            {
                depth++;
            }
            else if (this.Token == SqlConst.RightBracket)
            {
                if (--depth == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects a data type and any bracketed size. Example T ( 10 , 2 ): "T", "T(", "T(10",
        /// "T(10,", "T(10, 2", "T(10, 2)". No space goes after "(" or before ")", "," or "(". The
        /// result is null when the current token is not a data type.
        /// </summary>
        protected virtual string ParseDataType()
        {
            string dataType = null;
            int token = this.Token;
            int previousToken = -1;
            int brackets = 0;
            bool flag = SqlKeywords.IsDataType(token);
            while (flag)
            {
                if (dataType == null)
                {
                    dataType = this.TokenString;
                }
                else if ((previousToken == SqlConst.LeftBracket) || CheckToken(token, new int[] { SqlConst.RightBracket, SqlConst.Comma, SqlConst.LeftBracket }))
                {
                    dataType = dataType + this.TokenString;
                }
                else
                {
                    dataType = string.Format("{0} {1}", dataType, this.TokenString);
                }
                previousToken = token;
                token = this.PeekToken();
                // The next token is taken while it is inside brackets, or is the right bracket
                // that closes them, or is another data type word at depth 0.
                flag = !this.CheckEnd(token, ref brackets) && ((brackets > 0) || ((brackets == 0) && ((token == SqlConst.RightBracket) || SqlKeywords.IsDataType(token))));
                if (flag)
                {
                    this.NextToken();
                }
            }
            return dataType;
        }

        protected virtual void ParseFunction(SqlSyntaxNode node)
        {
            node.Completion = this.CreateCodeCompletion(node, 0x400L);
            this.ParseMethod(node);
        }

        protected virtual void ParseMethod(SqlSyntaxNode node)
        {
            this.ParseParameters(node);
        }

        /// <summary>
        /// The base version consumes tokens up to and including a top-level comma, or the right
        /// bracket that drops the depth below 0, and returns null, so no parameter objects are
        /// collected unless a derived parser returns them.
        /// </summary>
        protected virtual object ParseParameter(SqlSyntaxNode node)
        {
            int token;
            int brackets = 0;
            while (!this.CheckEnd(token = this.PeekToken(), ref brackets))
            {
                this.NextToken();
                if ((brackets < 0) || ((token == SqlConst.Comma) && (brackets == 0)))
                {
                    break;
                }
            }
            return null;
        }

        /// <summary>
        /// Parameters are read only when the next token is "(". Afterwards an overload with the
        /// collected parameters is recorded: the completion itself if it already is an overload,
        /// otherwise a copy added as its member.
        /// </summary>
        protected void ParseParameters(SqlSyntaxNode node)
        {
            bool flag = this.PeekToken() == SqlConst.LeftBracket;
            if (flag)
            {
                this.NextToken();
            }
            CodeCompletion completion = node.Completion as CodeCompletion;
            ArrayList list = (completion != null) ? new ArrayList() : null;
            while (flag && !this.CheckEnd(this.PeekToken()) && (this.Token != SqlConst.RightBracket))
            {
                object parameter = this.ParseParameter(node);
                if ((parameter != null) && (list != null))
                {
                    list.Add(parameter);
                }
            }
            if (completion != null)
            {
                CodeCompletion completion2 = completion.Overload ? completion : new CodeCompletion(completion);
                completion2.Overload = true;
                completion2.Parameters = new IParameterMember[list.Count];
                list.CopyTo(completion2.Parameters);
                if (completion2 != completion)
                {
                    completion.AddMember(completion2);
                }
            }
        }
        
        protected virtual void ParseProcedure(SqlSyntaxNode node)
        {
            node.Completion = this.CreateCodeCompletion(node, 0x800L);
            this.ParseMethod(node);
        }

        protected virtual bool IsColumn()
        {
            return (SqlSyntaxScheme.IsIdentifier(this.Token, true) || (SqlKeywords.IsReserved(this.Token) && !SqlKeywords.IsStatement(this.Token)));
        }

        /// <summary>
        /// Parses a comma-separated column list. Only the first token of each top-level item can
        /// start a column, and the next top-level comma allows it again. A right bracket that takes
        /// the depth below 0 ends the list.
        /// </summary>
        protected void ParseColumns(SqlSyntaxNode node)
        {
            bool flag = true;
            int brackets = 0;
            while (!this.CheckEnd((SqlSyntaxNode) null, ref brackets))
            {
                int token = this.Token;
                if (token == SqlConst.Comma)
                {
                    flag = flag || (brackets == 0);
                }
                else
                {
                    if ((token == SqlConst.RightBracket) && (brackets < 0))
                    {
                        return;
                    }
                    if (!flag || !this.IsColumn())
                    {
                        flag = false;
                    }
                    else
                    {
                        this.ParseTableColumn(node);
                    }
                }
            }
        }

        protected virtual void ParseTable(SqlSyntaxNode node)
        {
            node.Completion = this.CreateCodeCompletion(node, 0x80L);
        }

        /// <summary>
        /// Creates a column node (type 5) under the current node with FirstToken 20971703, which
        /// selects its image. CreateCodeCompletion then registers it as a local completion of the
        /// parent. The data type follows, and the rest of the column is skipped to its end before
        /// returning to parentNode.
        /// </summary>
        protected virtual void ParseTableColumn(SqlSyntaxNode parentNode)
        {
            SqlSyntaxNode node = this.CreateNode(5);
            node.Name = this.TokenString;
            node.FirstToken = 20971703;
            CodeCompletion completion = this.CreateCodeCompletion(node, 0x20L);
            string dataType = this.ParseDataType();
            if (completion != null)
            {
                completion.DataType = dataType;
            }
            int brackets = 0;
            do
            {
            }
            while (!this.CheckEnd(node, ref brackets));
            node.Range.EndPoint = this.NextTokenPosition;
            node.Closed = true;
            this.RestoreCurrentNode(parentNode);
        }

        protected virtual void ParseView(SqlSyntaxNode node)
        {
            node.Completion = this.CreateCodeCompletion(node, 0x100L);
        }

        /// <summary>
        /// Scans a statement token by token. Token 21496478 or 21496545 sets the type of the next
        /// name (0x80 or 0x100), and the next token is read as a qualified name and added as a
        /// local completion. Only 21496545 also allows token 31457874 to be parsed as a nested
        /// statement, and 16777761 after 21496159 adds option 0x800000 to the node.
        /// </summary>
        private void ParseCreateStatement(SqlSyntaxNode node)
        {
            int token = this.Token;
            bool parseSelect = false;
            long type = 0L;
            bool optionFound = false;
            do
            {
                if (token == 21496478)
                {
                    type = 0x80L;
                }
                else if (token == 21496545)
                {
                    type = 0x100L;
                    parseSelect = true;
                }
                else if (token == 21496159)
                {
                    optionFound = true;
                }
                else if ((token == 16777761) && optionFound)
                {
                    node.NodeType |= 0x800000;
                }
                else if (type != 0L)
                {
                    string name = this.ReadQualifiedName();
                    if (name != null)
                    {
                        this.AddLocalCompletion(node, new CodeCompletion(this.GetSchemaName(name), SqlSyntaxScheme.GetName(name), type, (SqlSyntaxNode) null));
                    }
                    type = 0L;
                }
                else if (token == 31457874)
                {
                    if (parseSelect)
                    {
                        this.ParseStatement(node);
                    }
                }
                token = this.NextToken();
            }
            while (!this.CheckEnd(token));
        }

        protected virtual void ParseCommand(SqlSyntaxNode node)
        {
        }

        /// <summary>
        /// Only tokens 31457874 become child statements; everything else up to the statement end is
        /// skipped.
        /// </summary>
        private void ParseNestedSelects(SqlSyntaxNode node)
        {
            while (!this.CheckEnd(this.NextToken()))
            {
                if (this.Token == 31457874)
                {
                    this.ParseStatement(node);
                }
            }
        }

        protected virtual void ParseSelectClause(SqlSyntaxNode node)
        {
        }

        /// <summary>
        /// Nested 31457874 tokens become child statements, 20971838 goes to ParseTableReferences,
        /// and other tokens go to ParseSelectClause; both are empty here. previousEnd places the
        /// DesignPoint attribute at the end of the token before the first set operator.
        /// </summary>
        protected virtual void ParseSelectStatement(SqlSyntaxNode node)
        {
            bool setOperatorFound = false;
            Point previousEnd = Point.Empty;
            int brackets = 0;
            while (!this.CheckEnd(node, ref brackets))
            {
                int token = this.Token;
                if (token == 31457874)
                {
                    this.ParseStatement(node);
                }
                else if (token == 20971838)
                {
                    this.ParseTableReferences(node, token);
                }
                else if (this.querySetOperators.Contains(token))
                {
                    if (!setOperatorFound && (previousEnd != Point.Empty))
                    {
                        node.AddAttribute(new SyntaxAttribute(previousEnd, DesignPointAttribute, null));
                    }
                    setOperatorFound = true;
                }
                else
                {
                    this.ParseSelectClause(node);
                }
                previousEnd = this.CurrentTokenEndPoint;
            }
        }

        protected virtual void ParseTableReferences(SqlSyntaxNode parent, int keyword)
        {
        }

        /// <summary>
        /// After the header ends at token 20972017, the first identifier names the table. Two alias
        /// local completions (triggerAliasNames 0 and 1) are added for it. Token 31457441 or
        /// 48234636 then starts the body, parsed as a child statement. Only the end of text or 14
        /// stops the scan, not the statement delimiter.
        /// </summary>
        private void ParseTrigger(SqlSyntaxNode node)
        {
            node.Completion = this.CreateCodeCompletion(node, 0x200000L);
            bool inHeader = true;
            bool aliasesAdded = false;
            do
            {
                if (this.Token == 20972017)
                {
                    inHeader = false;
                }
                if (!aliasesAdded && !inHeader && SqlSyntaxScheme.IsIdentifier(this.Token))
                {
                    string tableName = this.ReadQualifiedName();
                    this.AddLocalCompletion(node, new CodeCompletion(tableName, this.triggerAliasNames[0], 0x10L, (SqlSyntaxNode) null));
                    this.AddLocalCompletion(node, new CodeCompletion(tableName, this.triggerAliasNames[1], 0x10L, (SqlSyntaxNode) null));
                    aliasesAdded = true;
                }
                if (!inHeader && ((this.Token == 31457441) || (this.Token == 48234636)))
                {
                    this.ParseStatement(node);
                    return;
                }
            }
            while (!this.CheckToken(this.NextToken(), -1, 14));
        }

        /// <summary>
        /// Joins successive comment tokens into one comment node (type 6). Comment state makes
        /// NextToken return comment tokens, and base.NextToken consumes each one. The node ends at
        /// the last comment and the parser returns to parentNode.
        /// </summary>
        protected void ParseComment(SqlSyntaxNode parentNode)
        {
            SqlSyntaxNode node = this.CreateNode(6);
            node.AddAttribute(new SyntaxAttribute(Point.Empty, SyntaxConsts.OutlineText, node.Name));
            this.state = ParserState.Comment;
            while (this.PeekToken() == 4)
            {
                base.NextToken();
            }
            this.state = ParserState.Normal;
            node.Range.EndPoint = this.CurrentTokenEndPoint;
            node.Closed = true;
            this.RestoreCurrentNode(parentNode);
        }

        /// <summary>
        /// Creates a region node (type 7) and pushes it. CreateNode does not make it current, so
        /// following statements stay siblings that point to it through Region. Region state stops
        /// NextToken from handling markers read here.
        /// </summary>
        private void ParseRegionStart()
        {
            ParserState oldState = this.state;
            this.state = ParserState.Region;
            SqlSyntaxNode region = this.CreateNode(7);
            region.Options = SyntaxNodeOptions.None;
            this.regionStack.Push(region);
            if (this.NextToken() > -1)
            {
                // A token 10 on the same line is the trailing name text from LineCommentProc. A
                // token 10 on a later line is another region start, and a token 13 ends this
                // region at once.
                if (this.Token == 10)
                {
                    if (this.TokenPosition.Y == region.Range.StartPoint.Y)
                    {
                        region.Name = this.TokenString;
                        region.AddAttribute(new SyntaxAttribute(Point.Empty, SyntaxConsts.OutlineText, region.Name));
                        region.Range.EndPoint = this.CurrentTokenEndPoint;
                    }
                    else
                    {
                        this.ParseRegionStart();
                    }
                }
                else if (this.Token == 13)
                {
                    this.ParseRegionEnd();
                }
            }
            this.state = oldState;
        }

        /// <summary>
        /// Pops the open region, or none for an unmatched end, and ends it after the marker, or
        /// after the trailing text on the same line. A following marker is handled recursively.
        /// </summary>
        private void ParseRegionEnd()
        {
            ParserState oldState = this.state;
            this.state = ParserState.Region;
            SqlSyntaxNode region = null;
            if (this.regionStack.Count > 0)
            {
                region = this.regionStack.Pop() as SqlSyntaxNode;
            }
            Point endPoint = this.CurrentTokenEndPoint;
            if (this.NextToken() > -1)
            {
                if (this.Token == 10)
                {
                    if (this.TokenPosition.Y == endPoint.Y)
                    {
                        endPoint = this.CurrentTokenEndPoint;
                    }
                    else
                    {
                        this.ParseRegionStart();
                    }
                }
                else if (this.Token == 13)
                {
                    this.ParseRegionEnd();
                }
            }
            if (region != null)
            {
                region.Range.EndPoint = endPoint;
                region.Options = OutliningOptions;
                // In a partial update, closing a top-level region extends the update range and
                // removes the old root children that reach the region's end line, because they
                // will be parsed again.
                if ((this.sqlSyntaxTree.UpdateRange != null) && (region.Level == 1))
                {
                    this.ExtendUpdateRange(region);
                    Point updateEnd = this.sqlSyntaxTree.UpdateRange.EndPoint;
                    int index = region.Index + 1;
                    while (index < this.sqlSyntaxTree.Root.ChildCount)
                    {
                        Point childStart = this.sqlSyntaxTree.Root.ChildList[index].Position;
                        Point childEnd = this.sqlSyntaxTree.Root.ChildList[index].Range.EndPoint;
                        if ((childStart.Y != endPoint.Y) && ((childStart.Y >= endPoint.Y) || (childEnd.Y < endPoint.Y)))
                        {
                            break;
                        }
                        if ((updateEnd.Y < childEnd.Y) || ((updateEnd.Y == childEnd.Y) && (updateEnd.X < childEnd.X)))
                        {
                            this.sqlSyntaxTree.UpdateRange.EndPoint = childEnd;
                        }
                        this.sqlSyntaxTree.Root.ChildList.RemoveAt(index);
                    }
                }
            }
            this.state = oldState;
        }

        /// <summary>
        /// Creates a node at the current token, attaches it, pushes it on the tree stack, starts
        /// its outline and gives it the database in effect. Every type except regions becomes the
        /// current node.
        /// </summary>
        protected SqlSyntaxNode CreateNode(int type)
        {
            SqlSyntaxNode syntaxNode = new SqlSyntaxNode(type, this.TokenPosition, this.SyntaxTree as SqlSyntaxTree);
            syntaxNode.FirstToken = this.Token;
            if (syntaxNode.FirstToken == 31457874)
            {
                syntaxNode.NodeType |= 0x10000;
            }
            if (type == 8)
            {
                syntaxNode.Name = "Clause";
            }
            // During a partial update, root-level nodes are inserted at ModifiedTop plus the count
            // already inserted. The stack index is fixed once from the previous sibling, and old
            // children that start at or before this token are removed.
            if ((this.sqlSyntaxTree.UpdateRange != null) && (this.currentNode == this.SyntaxTree.Root))
            {
                syntaxNode.Parent = this.currentNode;
                int index = this.sqlSyntaxTree.ModifiedTop + this.treeUpdateOffset;
                if ((this.currentNode.ChildList != null) && (this.currentNode.ChildCount > index))
                {
                    this.currentNode.ChildList.Insert(index, syntaxNode);
                }
                else
                {
                    this.currentNode.AddChild(syntaxNode);
                }
                if (this.sqlSyntaxTree.InsertStackIndex < 0)
                {
                    this.sqlSyntaxTree.InsertStackIndex = (index == 0) ? 0 : (((SqlSyntaxNode) this.sqlSyntaxTree.Root.ChildList[index - 1]).StackIndex + 1);
                }
                this.treeUpdateOffset++;
                index++;
                Point point = this.TokenPosition;
                while (index < this.sqlSyntaxTree.Root.ChildCount)
                {
                    Point position = this.sqlSyntaxTree.Root.ChildList[index].Position;
                    if ((position.Y >= point.Y) && ((position.Y != point.Y) || (position.X > point.X)))
                    {
                        break;
                    }
                    this.sqlSyntaxTree.Root.ChildList.RemoveAt(index);
                }
            }
            else
            {
                this.currentNode.AddChild(syntaxNode);
            }
            this.SyntaxTree.Push(syntaxNode);
            this.currentOutlineInfo.Start(syntaxNode);
            if (this.currentNode == this.SyntaxTree.Root)
            {
                syntaxNode.CurrentDatabase = this.currentDatabase;
            }
            else
            {
                syntaxNode.CurrentDatabase = this.currentNode.CurrentDatabase;
            }
            if (type != 7)
            {
                this.currentNode = syntaxNode;
            }
            if (this.regionStack.Count > 0)
            {
                syntaxNode.Region = (SqlSyntaxNode) this.regionStack.Peek();
            }
            return syntaxNode;
        }

        /// <summary>
        /// Chooses a node type for the token, or 0 when it starts no node. 48234636 gives 3 with
        /// 0x80000, an object keyword gives 4 at the root or 5|0x80000 nested, a start keyword
        /// gives 3 for a compound that is neither statement nor program and otherwise 2, and a
        /// compound under a 0x80000 parent gives 3|0x80000.
        /// </summary>
        protected virtual int GetNodeType(int token, SqlSyntaxNode parentNode)
        {
            int num = 0;
            if (token == 48234636)
            {
                num = 0x80003;
            }
            else if (SqlKeywords.IsObject(token))
            {
                num = (parentNode == this.SyntaxTree.Root) ? 4 : 0x80005;
            }
            else if (SqlKeywords.IsStart(token))
            {
                if (!SqlKeywords.IsStatement(token) && (!SqlKeywords.IsProgram(token) && SqlKeywords.IsCompound(token)))
                {
                    num = 3;
                }
                else
                {
                    num = 2;
                }
            }
            else if (SqlKeywords.IsCompound(token) && SqlNodeOptions.CheckOption(parentNode.NodeType, 0x80000))
            {
                num = 0x80003;
            }
            else
            {
                return num;
            }
            // Option 0x80000 passes from parent to child, so everything inside such a block keeps
            // it.
            if ((token == 48234636) || SqlNodeOptions.CheckOption(parentNode.NodeType, 0x80000))
            {
                num |= 0x80000;
            }
            // A statement inside a statement whose first token is 31457874, 31457528 or 31457995
            // gets 0x200000, which keeps ParseStatement from adding the breakpoint bit.
            if (SqlNodeType.Equals(num, 2) && SqlNodeType.Equals(parentNode.NodeType, 2))
            {
                int i = parentNode.FirstToken;
                if (CheckToken(i, 31457874, 31457528, 31457995))
                {
                    num |= 0x200000;
                }
            }
            if (this.ownContext)
            {
                num |= 0x400000;
                this.ownContext = false;
            }
            return num;
        }

        protected virtual bool IsCommand(int token)
        {
            return SqlKeywords.IsCommand(token);
        }

        /// <summary>
        /// Forces the compound type 3, then parses the body as in detailed mode.
        /// </summary>
        protected void ParseCompoundStatement(SqlSyntaxNode node)
        {
            SqlNodeType.ChangeType(node, 3);
            this.ReparseCompoundStatement(node);
        }

        /// <summary>
        /// In a rebuild, tokens 39846567 and 39846158 become child statements. Otherwise they are
        /// matched with existing children, and index advances past the children already visited.
        /// </summary>
        private void ParseNestedBlocks(SqlSyntaxNode node)
        {
            int token;
            int index = 0;
            while (!this.CheckEnd(token = this.NextToken()))
            {
                if ((token == 39846567) || (token == 39846158))
                {
                    if (this.rebuildTree)
                    {
                        this.ParseStatement(node);
                    }
                    else
                    {
                        this.ReparseProgramStatement(node, ref index);
                    }
                }
            }
        }

        /// <summary>
        /// Skips to the body start listed in loopStarts for this loop's first token, then parses
        /// the body. The local named brackets is passed as the child index.
        /// </summary>
        protected void ParseLoopStatement(SqlSyntaxNode node)
        {
            int num;
            int brackets = 0;
            while (!this.CheckEnd(num = this.NextToken()))
            {
                object loopStart = this.loopStarts[node.FirstToken];
                if ((loopStart != null) && (((int) loopStart) == num))
                {
                    if (this.rebuildTree)
                    {
                        this.ParseStatement(node);
                        return;
                    }
                    this.ReparseProgramStatement(node, ref brackets);
                    return;
                }
            }
        }

        protected virtual void ParseProgramExpression(SqlSyntaxNode node)
        {
        }

        protected virtual string ParseProgramLabel()
        {
            return null;
        }

        /// <summary>
        /// Starts a node for the current token, or returns false when the token starts none. In
        /// that case an open plain parent (type 0) is extended to cover the token. A statement
        /// found inside a plain node first closes it and attaches to the root.
        /// </summary>
        protected bool ParseStatement(SqlSyntaxNode parentNode)
        {
            bool inPlainNode = SqlNodeType.Equals(parentNode.NodeType, 0);
            int nodeType = this.GetNodeType(this.Token, inPlainNode ? this.sqlSyntaxTree.Root : parentNode);
            if (SqlNodeType.Equals(nodeType, 0))
            {
                if (inPlainNode)
                {
                    parentNode.Range.EndPoint = this.CurrentTokenEndPoint;
                }
                this.currentOutlineInfo.AddToOutline(this);
                return false;
            }
            if (inPlainNode)
            {
                this.RestoreCurrentNode(this.sqlSyntaxTree.Root);
                if (this.updateCompleted)
                {
                    return true;
                }
                parentNode = this.sqlSyntaxTree.Root;
            }
            SqlSyntaxNode node = this.CreateNode(nodeType);
            // Statements, and compounds directly under the root, get option 0x20000. Statements,
            // and program statements not listed in forbidBreakpoints, can take breakpoints
            // (0x100000) unless 0x200000 was set.
            if (SqlKeywords.IsStart(node.FirstToken))
            {
                if (SqlKeywords.IsStatement(node.FirstToken) || (SqlNodeType.Equals(node.NodeType, 3) && (node.Parent == this.SyntaxTree.Root)))
                {
                    node.NodeType |= 0x20000;
                }
                if (SqlKeywords.IsStatement(node.FirstToken) || (SqlKeywords.IsProgram(node.FirstToken) && !this.forbidBreakpoints.Contains(node.FirstToken)))
                {
                    if (!SqlNodeOptions.CheckOption(node.NodeType, 0x200000))
                    {
                        node.NodeType |= 0x100000;
                    }
                }
            }
            node.Name = this.TokenString.ToUpper();
            // Commands at the root go to ParseCommand. Other tokens use their handler while under
            // the depth limit. With no handler, tokens are skipped to the end.
            ParseHandler handler = this.statementHandlers[SqlKeywords.IsObject(this.Token) ? 31457489 : this.Token] as ParseHandler;
            if (this.IsCommand(this.Token) && (parentNode == this.sqlSyntaxTree.Root))
            {
                this.ParseCommand(node);
            }
            else if ((handler != null) && (++this.statementDepth < AllowedBlocks))
            {
                handler(node);
            }
            else
            {
                int brackets = 0;
                do
                {
                }
                while (!this.CheckEnd(node, ref brackets));
            }
            this.statementDepth--;
            this.RestoreCurrentNode(parentNode);
            return true;
        }

        /// <summary>
        /// Closes the current node and makes node current. Plain and region nodes are always
        /// closed, and unclosed ones and the root get the current token end as their end. A
        /// non-root node receives that end too, and in a partial update returning to the root
        /// extends the update range.
        /// </summary>
        protected void RestoreCurrentNode(SqlSyntaxNode node)
        {
            if (SqlNodeType.Equals(this.currentNode.NodeType, 0, 7))
            {
                this.currentNode.Closed = true;
            }
            if ((this.currentNode.NodeType == 1) || !this.currentNode.Closed)
            {
                this.currentNode.Range.EndPoint = this.CurrentTokenEndPoint;
            }
            if (this.currentNode.NodeType != 1)
            {
                this.currentNode.Closed = true;
            }
            if (node != this.SyntaxTree.Root)
            {
                node.Range.EndPoint = this.currentNode.Range.EndPoint;
            }
            if ((this.sqlSyntaxTree.UpdateRange != null) && (node.Level == 0))
            {
                this.ExtendUpdateRange(this.currentNode);
            }
            this.currentOutlineInfo.Finish(this.currentNode);
            this.currentNode = node;
        }

        /// <summary>
        /// Starts from the outermost region around node and grows the update end to cover it. For
        /// anything except a region, the following root children that start before the update end
        /// are removed and their ends included, since they are parsed again. Then updateCompleted
        /// is recomputed.
        /// </summary>
        private void ExtendUpdateRange(SqlSyntaxNode node)
        {
            while (node.Region != null)
            {
                node = node.Region;
            }
            Point nodeEnd = node.Range.EndPoint;
            Point updateEnd = this.sqlSyntaxTree.UpdateRange.EndPoint;
            if ((nodeEnd.Y > updateEnd.Y) || ((nodeEnd.Y == updateEnd.Y) && (nodeEnd.X >= updateEnd.X)))
            {
                this.sqlSyntaxTree.UpdateRange.EndPoint = nodeEnd;
            }
            if (!SqlNodeType.Equals(node.NodeType, 7))
            {
                Point end = this.sqlSyntaxTree.UpdateRange.EndPoint;
                int index = node.Index + 1;
                while (index < this.sqlSyntaxTree.Root.ChildCount)
                {
                    Point childStart = this.sqlSyntaxTree.Root.ChildList[index].Position;
                    if ((childStart.Y >= end.Y) && ((childStart.Y != end.Y) || (childStart.X > end.X)))
                    {
                        break;
                    }
                    Point childEnd = this.sqlSyntaxTree.Root.ChildList[index].Range.EndPoint;
                    if ((end.Y < childEnd.Y) || ((end.Y == childEnd.Y) && (end.X < childEnd.X)))
                    {
                        this.sqlSyntaxTree.UpdateRange.EndPoint = childEnd;
                    }
                    this.sqlSyntaxTree.Root.ChildList.RemoveAt(index);
                }
            }
            this.updateCompleted = this.IsTreeUpdateCompleted(true);
        }

        /// <summary>
        /// Always false while a region is open. With prev, the token end must reach the update end:
        /// for an update end of (12,7), a token end of (12,7) counts. Without prev, the token start
        /// must be after it: (12,7) does not count and (13,7) does.
        /// </summary>
        private bool IsTreeUpdateCompleted(bool prev)
        {
            if (this.regionStack.Count > 0)
            {
                return false;
            }
            if (prev)
            {
                Point range = this.CurrentTokenEndPoint;
                if (range.Y <= this.sqlSyntaxTree.UpdateRange.EndPoint.Y)
                {
                    range = this.CurrentTokenEndPoint;
                    if (range.Y == this.sqlSyntaxTree.UpdateRange.EndPoint.Y)
                    {
                        range = this.CurrentTokenEndPoint;
                        return (range.X >= this.sqlSyntaxTree.UpdateRange.EndPoint.X);
                    }
                    return false;
                }
                return true;
            }
            if (this.TokenPosition.Y <= this.sqlSyntaxTree.UpdateRange.EndPoint.Y)
            {
                Point tokenPosition = this.TokenPosition;
                if (tokenPosition.Y == this.sqlSyntaxTree.UpdateRange.EndPoint.Y)
                {
                    tokenPosition = this.TokenPosition;
                    return (tokenPosition.X > this.sqlSyntaxTree.UpdateRange.EndPoint.X);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Skips children that start before the current token and returns the one that starts
        /// exactly at it, moving index past it. Otherwise it returns null, with index at the first
        /// child after the token.
        /// </summary>
        protected SqlSyntaxNode GetNextChild(SqlSyntaxNode parent, ref int index)
        {
            CaretPlace place = CaretPlace.BeforeToken;
            while (index < parent.ChildCount)
            {
                place = this.GetCaretPlace(parent.ChildList[index].Range.StartPoint);
                if (place != CaretPlace.BeforeToken)
                {
                    break;
                }
                index++;
            }
            if (place == CaretPlace.OnTokenStart)
            {
                return parent.ChildList[index++] as SqlSyntaxNode;
            }
            return null;
        }

        /// <summary>
        /// Reads identifiers joined by RemoteDbPrefix or token 104 and consumes them. Example "a.b
        /// c" gives "a.b" with "b" current. The result is null when the current token is not an
        /// identifier or is an end, or when a separator is not followed by an identifier, as in
        /// "a.)".
        /// </summary>
        internal string ReadQualifiedName()
        {
            string name = null;
            if (!SqlSyntaxScheme.IsIdentifier(this.Token, true) || this.CheckEnd(this.Token))
            {
                return name;
            }
            name = string.Empty;
            bool expectSeparator = false;
            do
            {
                name += this.TokenString;
                int next = this.PeekToken();
                expectSeparator = !expectSeparator;
                if (expectSeparator && (next != this.sqlScheme.RemoteDbPrefix) && (next != 104))
                {
                    break;
                }
                if (!expectSeparator && !SqlSyntaxScheme.IsIdentifier(next, true))
                {
                    name = null;
                    break;
                }
            }
            while (this.NextToken() > -1);
            return name;
        }

        /// <summary>
        /// Parses a compound body. At the top-level start token 48234636, the Begin attribute is
        /// added, the breakpoint bit is removed, and the enclosing procedure or function completion
        /// is moved to the body. The loop ends at the end of text, at 14, or at a peeked
        /// nested-statement end.
        /// </summary>
        protected void ReparseCompoundStatement(SqlSyntaxNode node)
        {
            if ((this.rebuildTree && (node.FirstToken == 48234636)) && !SqlNodeType.Equals(node.Parent.NodeType, 3))
            {
                node.AddAttribute(new SyntaxAttribute(this.CurrentTokenEndPoint, ProgramStartAttribute, null));
                node.NodeType &= ~0x100000;
                CodeCompletion completion = (CodeCompletion) ((SqlSyntaxNode) node.Parent).Completion;
                if ((completion != null) && ((completion.Type == 0x800L) || (completion.Type == 0x400L)))
                {
                    completion.Position = this.CurrentTokenEndPoint;
                }
            }
            int token = this.Token;
            int brackets = 0;
            bool flag = true;
            Point empty = Point.Empty;
            NestedStatement nestedStat = this.sqlScheme.GetNestedStatement(node);
            while ((token > -1) && (token != 14))
            {
                if ((nestedStat != null) && nestedStat.CheckEnd(this.PeekToken()))
                {
                    if (!this.rebuildTree)
                    {
                        break;
                    }
                    node.Range.EndPoint = this.NextTokenPosition;
                    node.Closed = true;
                    break;
                }
                token = this.NextToken();
                // Token 6291733 records its position and stops statement dispatch. The next
                // statement delimiter then ends the loop, and becomes the value of the End
                // attribute.
                if (token == 6291733)
                {
                    empty = this.TokenPosition;
                    flag = false;
                }
                else if (token == this.sqlScheme.StatementDelimiter)
                {
                    if (empty != Point.Empty)
                    {
                        break;
                    }
                    flag = true;
                }
                else if (flag)
                {
                    // In a rebuild, tokens are parsed as labels, statements or, for identifiers,
                    // expressions. In detailed mode they are matched with existing children, and a
                    // failed match stops dispatch until the next delimiter.
                    if (this.rebuildTree)
                    {
                        if (token == 0x10)
                        {
                            this.ParseProgramLabel();
                        }
                        else if (!this.ParseStatement(node) && SqlSyntaxScheme.IsIdentifier(token, true))
                        {
                            this.ParseProgramExpression(node);
                        }
                    }
                    else if (token == 0x10)
                    {
                        this.ParseProgramLabel();
                    }
                    else if (!this.ReparseProgramStatement(node, ref brackets))
                    {
                        flag = false;
                    }
                }
            }
            if ((this.rebuildTree && (node.FirstToken == 48234636)) && !SqlNodeType.Equals(node.Parent.NodeType, 3))
            {
                node.AddAttribute(new SyntaxAttribute(this.TokenPosition, ProgramEndAttribute, empty));
            }
        }

        /// <summary>
        /// Reads table references: the first identifier is a qualified table name. A single-token
        /// identifier right after it, optionally after token 20971647, becomes an alias (0x10). Any
        /// other token after a table without an alias records the table as a 0x80 local completion
        /// and member owner. Tokens 31588953, 20972263, 20972026 and 20971921 end the scan.
        /// </summary>
        private void ParseTableAliases(SqlSyntaxNode node)
        {
            while (!SqlSyntaxScheme.IsIdentifier(this.PeekToken(), true))
            {
                if (this.CheckEnd(this.NextToken()))
                {
                    break;
                }
            }
            string tableName = null;
            string alias = null;
            bool afterTable = false;
            while (!this.CheckEnd(this.Token))
            {
                if (SqlSyntaxScheme.IsIdentifier(this.Token, true))
                {
                    if (tableName == null)
                    {
                        tableName = this.ReadQualifiedName();
                        afterTable = true;
                    }
                    else
                    {
                        // GetSimpleIdentifier returns null for a dotted name. The table then stays
                        // pending, but afterTable is cleared, so no table entry is added for it.
                        alias = this.GetSimpleIdentifier();
                        if (alias != null)
                        {
                            CodeCompletion completion = new CodeCompletion(tableName, alias, 0x10L, (SqlSyntaxNode) null);
                            completion.Position = this.TokenPosition;
                            this.AddLocalCompletion(node, completion);
                            alias = null;
                            tableName = null;
                        }
                        afterTable = false;
                    }
                }
                else if ((this.Token == 20971647) && afterTable)
                {
                    this.NextToken();
                    continue;
                }
                else if (afterTable && (tableName != null))
                {
                    this.AddLocalCompletion(node, new CodeCompletion(this.GetSchemaName(tableName), SqlSyntaxScheme.GetName(tableName), 0x80L, (SqlSyntaxNode) null));
                    node.AddMemberOwner(tableName);
                    afterTable = false;
                    tableName = null;
                    alias = null;
                }
                if (this.CheckToken(this.Token, 31588953, 20972263, 20972026, 20971921))
                {
                    return;
                }
                this.NextToken();
            }
        }

        /// <summary>
        /// Matches the current token with the existing child that starts there and runs its
        /// detailed handler when there is one. GetNextChild moves index forward even when no
        /// handler runs.
        /// </summary>
        protected bool ReparseProgramStatement(SqlSyntaxNode node, ref int index)
        {
            SqlSyntaxNode nextChild = this.GetNextChild(node, ref index);
            if (nextChild == null)
            {
                return false;
            }
            int token = this.Token;
            if (SqlKeywords.IsStart(token) || SqlKeywords.IsCompound(token))
            {
                ParseHandler handler = this.detailedHandlers[token] as ParseHandler;
                if (handler != null)
                {
                    handler(nextChild);
                }
                return (handler != null);
            }
            return false;
        }

        /// <summary>
        /// Clause nodes are replaced by their statement. The detailed handler runs only while the
        /// node has no local completions, so a node is parsed in detail once. The three-argument
        /// Reset only moves the lexer to the node's start.
        /// </summary>
        protected void ReparseStatement(SqlSyntaxNode node)
        {
            while (SqlNodeType.Equals(node.NodeType, 8))
            {
                node = node.Parent as SqlSyntaxNode;
            }
            if (node.LocalCompletions == null)
            {
                ParseHandler handler = this.detailedHandlers[node.FirstToken] as ParseHandler;
                if (handler != null)
                {
                    this.Reset(node.Range.StartPoint.Y, node.Range.StartPoint.X, 0);
                    handler(node);
                }
            }
        }

        /// <summary>
        /// Builds the completion context for the caret. From the start node, tokens are lexed up to
        /// the caret. The context moves on for each token the caret is after, or each delimiter it
        /// is on, and each token is processed. Lexing stops once the caret is on or before a token,
        /// and a final -1 is sent when it is before one.
        /// </summary>
        public virtual void GetCompletionContext(SqlSyntaxNode node, Point position)
        {
            node.CurrentContext = null;
            CompletionContext.CompletionInfo = new CodeCompletionInfo(this, position, this.completionArgs);
            SqlSyntaxNode startNode = node;
            CompletionContext context = this.GetStartContext(ref startNode);
            // A null start node means GetStartContext went above the tree, so its context is used
            // without lexing.
            if (startNode == null)
            {
                node.CurrentContext = context;
            }
            else
            {
                CaretPlace place = CaretPlace.AfterToken;
                this.Reset(startNode.Range.StartPoint.Y, startNode.Range.StartPoint.X, 0);
                do
                {
                    int num = this.NextToken();
                    place = this.GetCaretPlace(position);
                    if (place == CaretPlace.BeforeToken)
                    {
                        break;
                    }
                    if ((place == CaretPlace.AfterToken) || ((place == CaretPlace.OnToken) && SqlKeywords.IsDelimiter(num)))
                    {
                        CompletionContext context2 = context.GetNextContext(num);
                        if (context2 != context)
                        {
                            context = context2;
                        }
                    }
                    context.ProcessToken(num, place);
                }
                while (place == CaretPlace.AfterToken);
                if (place == CaretPlace.BeforeToken)
                {
                    context.ProcessToken(-1, place);
                }
                CompletionContext.CompletionInfo.Finish();
                node.CurrentContext = context;
                // If the context needs declarations, the statement is parsed in detail to fill its
                // local completions.
                if (context.NeedDetails)
                {
                    this.ReparseStatement(node);
                }
            }
        }

        /// <summary>
        /// Column nodes and ownContext nodes use their parent. Program nodes use the Program
        /// context, and a clause uses the path through its outer statement and clauses. Object
        /// nodes follow 31457489, and nested statements follow statement, clause and own token.
        /// When any step is missing, the root start is used.
        /// </summary>
        protected virtual CompletionContext GetStartContext(ref SqlSyntaxNode node)
        {
            if (SqlNodeType.Equals(node.NodeType, 5) || SqlNodeOptions.CheckOption(node.NodeType, 0x400000))
            {
                node = node.Parent as SqlSyntaxNode;
                return this.GetStartContext(ref node);
            }
            CompletionContext destination = CompletionContext.Root;
            CompletionContext.UpdateCurrentList(null, true);
            if (node == null)
            {
                return destination.Start();
            }
            if (node.IsProgramNode)
            {
                destination = CompletionContext.Program;
                CompletionContext.UpdateCurrentList(destination, true);
                if (SqlKeywords.IsCompound(node.FirstToken) && !SqlKeywords.IsStart(node.FirstToken))
                {
                    node = node.Parent as SqlSyntaxNode;
                }
            }
            if (SqlNodeType.Equals(node.NodeType, 8))
            {
                SqlSyntaxNode parent = node.Parent as SqlSyntaxNode;
                while (SqlNodeType.Equals(parent.NodeType, 8))
                {
                    parent = parent.Parent as SqlSyntaxNode;
                }
                // A clause directly under a statement starts from that statement instead.
                if (parent == node.Parent)
                {
                    node = node.Parent as SqlSyntaxNode;
                }
                else
                {
                    destination.Find(parent.FirstToken, ref destination);
                    if (parent.FirstToken != node.FirstToken)
                    {
                        destination.Find(node.FirstToken, ref destination);
                    }
                    return destination.Start(node.FirstToken);
                }
            }
            else if (SqlNodeType.Equals(node.NodeType, 4))
            {
                destination.Find(31457489, ref destination);
            }
            else if (node.IsNested)
            {
                SqlSyntaxNode statementNode = node.Parent as SqlSyntaxNode;
                SqlSyntaxNode clauseNode = null;
                while (SqlNodeType.Equals(statementNode.NodeType, 8))
                {
                    clauseNode = statementNode;
                    statementNode = statementNode.Parent as SqlSyntaxNode;
                }
                CompletionContext destination2 = null;
                if (!destination.Find(statementNode.FirstToken, ref destination2))
                {
                    return destination.Start();
                }
                if ((clauseNode != null) && !destination2.Find(clauseNode.FirstToken, ref destination2))
                {
                    return destination.Start();
                }
                bool flag = destination2.Find(node.FirstToken, ref destination2);
                if (flag)
                {
                    return destination2.Start();
                }
            }
            return destination.Start();
        }

        /// <summary>
        /// True when token equals any of the values; an empty list gives false.
        /// </summary>
        protected bool CheckToken(int token, params int[] values)
        {
            foreach (int num in values)
            {
                if (num == token)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: "dbo.T" gives "dbo", "T" gives the current database, for example "sales", and
        /// "T" with no current database gives the empty schema.
        /// </summary>
        protected string GetSchemaName(string objectId)
        {
            string schema = SqlSyntaxScheme.GetSchema(objectId);
            if ((schema == string.Empty) && (this.currentDatabase != null))
            {
                return this.currentDatabase;
            }
            return schema;
        }

        /// <summary>
        /// Returns the name only if ReadQualifiedName did not move the lexer, that is a one-token
        /// name. For a dotted name it returns null, but the tokens have already been consumed.
        /// </summary>
        protected string GetSimpleIdentifier()
        {
            int currentPos = this.currentPos;
            int lineIndex = this.lineIndex;
            string idWord = this.ReadQualifiedName();
            if ((currentPos != this.currentPos) || (lineIndex != this.lineIndex))
            {
                return null;
            }
            return idWord;
        }

        /// <summary>
        /// Handlers receive the node being filled, with the lexer on that node's first token or
        /// just after it.
        /// </summary>
        protected delegate void ParseHandler(SqlSyntaxNode parentNode);
    }
}
