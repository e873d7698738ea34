/*
 * Parses MySQL-style script text into a syntax tree and attaches code completions (variables,
 * parameters, tables, aliases, cursors and routine units) to its nodes. It also reports a language
 * id per position and can instrument a routine body with cr_debug calls or strip them out again.
 * The lexer overrides decide how labels, quoted identifiers, strings and a lone script delimiter
 * are scanned. InitParser registers handlers in tables keyed by token code or completion type, and
 * the parse methods look some of them up again to dispatch. GetCompiledSource reparses the text
 * into Strings, and InsertString turns tree positions into buffer offsets, adding the running
 * extOffset of text already inserted.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;

using VelneNo.Text;
using VelneNo.Common;
using VelneNo.Syntax;

using JallaRel.XGrid;

using JallaRel.DbTools.Debugging.MySql;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Vs.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.IntelliSense.MySql;

namespace JallaRel.DbTools.MySql
{
    internal sealed class MySqlSyntaxParser : SqlSyntaxParser
    {
        #region constants

        /// <summary>
        /// NoToken marks "no previous token" in the lookbehind variables below. It also ends the
        /// label scan in AddDebugInfo when NextToken returns it.
        /// </summary>
        private const int NoToken = -1;
        private const int IdentifierToken = 1;
        private const int StringToken = 3;
        private const int LabelToken = 6;
        /// <summary>
        /// Returned by DelimiterProc in place of the delimiter token when only blanks follow a
        /// delimiter that is the source's first character.
        /// </summary>
        private const int ScriptEndToken = 14;
        private const int OpenBracketToken = 100;
        private const int CloseBracketToken = 101;
        private const int CommaToken = 103;

        /// <summary>
        /// Keyword token codes are compared with values the lexer returns. Codes written inline
        /// elsewhere in the class are compared the same way.
        /// </summary>
        private const int SelectKeyword = 31457874;
        private const int BeginKeyword = 48234636;
        private const int DeclareKeyword = 14680304;
        private const int CursorKeyword = 6291673;
        private const int ForKeyword = 6291767;
        private const int FromKeyword = 20971838;
        private const int OnKeyword = 20972017;
        private const int UsingKeyword = 20972241;
        private const int WhileKeyword = 14680808;
        private const int DoKeyword = 65011974;

        /// <summary>
        /// Node type codes are compared through SqlNodeType.Equals. ProgramBlockOption is an option
        /// bit tested with SqlNodeOptions.CheckOption, and GetNodeType keeps option bits when it
        /// rewrites a type.
        /// </summary>
        private const int StatementNode = 2;
        private const int BlockNode = 3;
        private const int DeclareNode = 5;
        private const int TableReferenceNode = 8;
        private const int ProgramBlockOption = 524288;

        /// <summary>
        /// Lexer states set at the end of IdentifierEndProc and StringEndProc, recording whether a
        /// quoted identifier or string was still open when the source ran out.
        /// </summary>
        private const int NormalState = 0;
        private const int OpenedIdentifierState = 2;
        private const int OpenedStringState = 9;

        /// <summary>
        /// Completion type codes. LocalCompletion is VarCompletion | ParameterCompletion (2 | 8 =
        /// 10), and each of the other values is a single bit.
        /// </summary>
        private const long VarCompletion = 2L;
        private const long ParameterCompletion = 8L;
        private const long LocalCompletion = 10L;
        private const long AliasCompletion = 16L;
        private const long TableCompletion = 128L;
        private const long ProcedureCompletion = 2048L;
        private const long ProgramCompletion = 16384L;
        private const long TriggerCompletion = 2097152L;
        private const long CursorCompletion = 35184372088832L;
        private const long EventCompletion = 140737488355328L;
        private const long ConstantCompletion = 8796093022208L;

        #endregion

        #region fields

        /// <summary>
        /// Language id returned by GetLanguageId for documents that are not file-based. The
        /// file-based case uses SqlLanguageId instead.
        /// </summary>
        private Guid debugLanguageId = new Guid("AA5E492F-FF34-4f23-80DC-672C0180A5E6");

        #endregion

        #region constructor

        /// <summary>
        /// Runs once for the type. It adds nodeImages entries for more token codes, either copying
        /// an existing entry's image or fetching one from the image repository. It then sets static
        /// completion settings on the CompletionProvider type.
        /// </summary>
        static MySqlSyntaxParser()
        {
            // Reading nodeImages[SelectKeyword], nodeImages[31457642] and nodeImages[31457528]
            // needs those keys to be present already. The new keys then share the same image as
            // the key they copy.
            nodeImages.Add(31457614, nodeImages[SelectKeyword]);
            nodeImages.Add(31719986, nodeImages[31457642]);
            nodeImages.Add(27525818, nodeImages[31457528]);
            nodeImages.Add(48497200, ServiceManager.ImageRepository.GetImageIndex(1717));
            nodeImages.Add(17301789, ServiceManager.ImageRepository.GetImageIndex(33));

            CompletionProvider.NameConverter = MySqlNameConverter.Instance;
            // The format puts the second argument first, then the first, then the third.
            CompletionProvider.MethodParameterFormat = "{1} {0} {2}";
        }

        #endregion

        #region language

        /// <summary>
        /// The point (-1, -1) asks about the whole document, and any other point asks about the
        /// node found there. File-based documents report SqlLanguageId, others debugLanguageId. Any
        /// case not matched below leaves Guid.Empty.
        /// </summary>
        public override Guid GetLanguageId(Point position)
        {
            bool isFileBasedDocument = DocumentUtils.IsDocumentFileBased(((SqlSyntaxTree)SyntaxTree).DocumentMoniker);
            Guid langId = Guid.Empty;

            if (position.X == -1 && position.Y == -1)
            {
                // An empty tree (no top-level children) has no language even for the
                // whole-document query.
                if (sqlSyntaxTree.Root.ChildCount == 0)
                    langId = Guid.Empty;
                else
                    langId = (isFileBasedDocument) ? SqlLanguageId : debugLanguageId;
            }
            else
            {
                SqlSyntaxNode node = (SqlSyntaxNode)FindNode(position, isFileBasedDocument);

                if (node != null)
                {
                    // File-based example: a node of type StatementNode gives SqlLanguageId, while
                    // a BlockNode leaves Guid.Empty. Other documents need the ProgramBlockOption
                    // bit on a node whose type is not 4.
                    if (isFileBasedDocument && SqlNodeType.Equals(node.NodeType, new int[] { StatementNode }))
                        langId = SqlLanguageId;
                    else if (!isFileBasedDocument && SqlNodeOptions.CheckOption(node.NodeType, ProgramBlockOption)
                        && !SqlNodeType.Equals(node.NodeType, new int[] { 4 }))
                        langId = debugLanguageId;
                }
            }

            return langId;
        }

        #endregion

        #region methods

        /// <summary>
        /// With debugInfo, the source is instrumented: a DECLARE calling ENTER_MODULE goes at the
        /// program start, TRACE and UPDATE_WATCH calls go around each statement, and a closing
        /// TRACE goes at the program end. Without debugInfo, every such inserted call is removed
        /// through its terminating semicolon. Inserts are made in document order, so each offset
        /// already includes the length of all text inserted before it.
        /// </summary>
        public override string GetCompiledSource(string source, bool debugInfo)
        {
            SqlSyntaxNode node;
            SqlSyntaxNode unitNode;
            UnitType objectType;
            Point bodyStart;
            Point bodyEnd;
            Point bodyEndStart;
            // Running count of characters inserted into buffer so far, added to every offset
            // computed from the unmodified text.
            int extendOffset = 0;
            string objName;
            string parName;
            StringBuilder buffer;

            if (debugInfo)
            {
                // Replacing Strings and reparsing makes every tree position refer to exactly this
                // source. The buffer below is built from the same Strings.Text, so the offsets
                // line up.
                Strings = (IStringList)(new VelneNo.Syntax.StringList(new StringReader(source)));
                ReparseText();

                // FindChild checks the root's direct children before searching deeper, so the
                // first BlockNode at the shallowest level is instrumented.
                node = (SqlSyntaxNode)FindChild(base.SyntaxTree.Root, BlockNode);

                // Throws DbToolsException when no block is found or the block's parent carries no
                // completion, because the unit's name and kind come from that completion.
                if (node == null || !SqlNodeType.Equals(node.NodeType, new int[] { BlockNode })
                    || ((SqlSyntaxNode)node.Parent).Completion == null)
                    throw new DbToolsException(MySqlSR.CompileDebugError);

                unitNode = (SqlSyntaxNode)node.Parent;
                // Example: a completion type of ProcedureCompletion (2048) gives Sub, and
                // TriggerCompletion is overridden to Trigger. ProgramCompletion or any other type
                // gives Function.
                objectType = unitNode.Completion.Type == ProcedureCompletion ? UnitType.Sub : UnitType.Function;
                if (unitNode.Completion.Type == TriggerCompletion)
                    objectType = UnitType.Trigger;

                // begin and end positions of body
                bodyStart = Point.Empty;
                bodyEnd = Point.Empty;
                bodyEndStart = Point.Empty;

                // The block's attributes give the insertion points. Either point stays
                // Point.Empty, which maps to buffer offset 0 plus the current offset, when its
                // attribute is missing.
                foreach (ISyntaxAttribute att in node.AttributeList)
                {
                    if (att.Name == ProgramStartAttribute)
                        bodyStart = att.Position;
                    if (att.Name == ProgramEndAttribute)
                    {
                        bodyEnd = (Point)att.Value;
                        bodyEndStart = att.Position;
                    }
                }

                buffer = new StringBuilder(Strings.Text);
                SchemaObjectNameConverter converter = (SchemaObjectNameConverter)MySqlNameConverter.Instance;
                // The unit name and its parent are stripped of quotes and passed through Validate
                // before being placed inside single quotes in the ENTER_MODULE call.
                objName = converter.Validate(converter.ClearQuotes(((CodeCompletion)unitNode.Completion).Name));
                parName = converter.Validate(converter.ClearQuotes(((CodeCompletion)unitNode.Completion).Parent));

                // declare debugging variable
                InsertString(string.Format(" DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE('{0}', '{1}', {2});",
                    objName, parName, (int)objectType), buffer, bodyStart, ref extendOffset);

                // add debugging info
                ReparseStatement(node);
                // Runs after the ENTER_MODULE insertion, so extendOffset already counts that text.
                // isRoutine true makes the first statement watch every local variable and
                // parameter of the unit.
                AddDebugInfo(node, true, buffer, ref extendOffset);

                // Arguments follow the per-statement TRACE order: two line numbers, then two
                // columns. This is inserted last, at bodyEnd, so the offset covers everything
                // inserted before it.
                InsertString(string.Format(" CALL cr_debug.TRACE({0}, {1}, {2}, {3}, cr_stack_depth);",
                    bodyEnd.Y, bodyEndStart.Y, bodyEnd.X, bodyEndStart.X), buffer, bodyEnd, ref extendOffset);

                source = buffer.ToString();
            }
            else
            {
                // The TRACE and ENTER_MODULE patterns include the leading space that the inserts
                // add. The UPDATE_WATCH inserts have none, so that pattern has no space either.
                StringBuilder sb = new StringBuilder(source);

                RemoveString(ref sb, " CALL cr_debug.TRACE");
                RemoveString(ref sb, " DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE");
                RemoveString(ref sb, "CALL cr_debug.UPDATE_WATCH");

                source = sb.ToString();
            }

            return source;
        }

        #endregion

        #region ini parser

        public override Guid ProviderId
        {
            // Type.GUID of the provider module type identifies which provider this parser belongs
            // to.
            get { return typeof(MySqlProviderModule).GUID; }
        }

        /// <summary>
        /// Builds a new provider on every call, configured with the shared
        /// MySqlCompletionHelper.Rules.
        /// </summary>
        public override IDbCompletionProvider CreateCompletionProvider()
        {
            IDbCompletionProvider completionProvider = new CompletionProvider();
            completionProvider.Rules = MySqlCompletionHelper.Rules;
            return completionProvider;
        }

        /// <summary>
        /// Returns a new parser built by the parameterless constructor, so none of this instance's
        /// fields are carried into the copy.
        /// </summary>
        public override object Clone()
        {
            return new MySqlSyntaxParser();
        }

        /// <summary>
        /// Extends the tables only after base.InitParser has run. A token code can sit in several
        /// tables with different handlers, for example DeclareKeyword maps to ParseCreateStatement
        /// as a detailed handler and to ParseDeclare as a statement handler.
        /// </summary>
        protected override void InitParser()
        {
            base.InitParser();

            // Alias names offered inside trigger bodies.
            triggerAliasNames = new string[] { "NEW", "OLD" };

            // detailed handlers
            detailedHandlers.Add(31457489, new ParseHandler(ParseDeclareStatement));
            detailedHandlers.Add(DeclareKeyword, new ParseHandler(ParseCreateStatement));
            detailedHandlers.Add(DoKeyword, new ParseHandler(ParseSpecVarDeclare));
            detailedHandlers.Add(21496159, new ParseHandler(ParseLockStatement));
            detailedHandlers.Add(31457642, new ParseHandler(ParseAssignList));
            // Token 48497200 uses ReparseCompoundStatement here but ParseCompoundStatement as a
            // statement handler. ParseSpecVarDeclare chooses between the same pair depending on
            // rebuildTree.
            detailedHandlers.Add(48497200, new ParseHandler(ReparseCompoundStatement));
            detailedHandlers.Add(31719986, new ParseHandler(ParseAssignList));
            detailedHandlers.Add(SelectKeyword, new ParseHandler(ParseSelectList));
            detailedHandlers.Add(21496502, new ParseHandler(ParseInnerStatement));
            detailedHandlers.Add(31457614, new ParseHandler(ParseWhile));
            detailedHandlers.Add(29360535, new ParseHandler(ParseCaseStatement));

            // forbidden breakpoints
            forbidBreakpoints.Add(DeclareKeyword, null);
            // forbidBreakpoints stores null values, so only the presence of a key carries meaning.
            forbidBreakpoints.Add(48234918, null);
            forbidBreakpoints.Add(48497200, null);
            forbidBreakpoints.Add(WhileKeyword, null);

            // Pairs WhileKeyword with DoKeyword. ParseSpecVarDeclare and GetStartContext treat a
            // DoKeyword node under a WhileKeyword parent as part of that loop.
            loopStarts.Add(WhileKeyword, DoKeyword);

            // object handlers
            objectHandlers.Add(134217728L, new ParseHandler(ParseProgramUnit));
            // objectHandlers is keyed by completion type (long) rather than token code.
            objectHandlers.Add(EventCompletion, new ParseHandler(ParseCursorDeclare));

            // parameter modifiers.
            parameterModifiers.Add(20971880, null);

            // statement handlers
            statementHandlers.Add(DeclareKeyword, new ParseHandler(ParseDeclare));
            statementHandlers.Add(DoKeyword, new ParseHandler(ParseSpecVarDeclare));
            statementHandlers.Add(48497200, new ParseHandler(ParseCompoundStatement));
            statementHandlers.Add(31719986, new ParseHandler(ParseNestedSelect));
            statementHandlers.Add(29360845, new ParseHandler(ParseUseStatement));
            // A statement node that begins with an open bracket goes to ParseSelectStatement.
            // GetNodeType promotes such a node to StatementNode when SelectKeyword follows the
            // brackets.
            statementHandlers.Add(OpenBracketToken, new ParseHandler(ParseSelectStatement));
        }

        #endregion

        #region parser infrastructure

        /// <summary>
        /// Returning true makes every node count as SQL context.
        /// </summary>
        protected override bool IsSqlContext(ISyntaxNode node)
        {
            return true;
        }

        /// <summary>
        /// A non-reserved keyword or identifier directly followed by ':' (but not ':=') is reported
        /// as LabelToken with the colon consumed. Example: "l1: WHILE" yields LabelToken with the
        /// scan position past the colon. "x := 1" leaves ':=' in place and returns the original
        /// token.
        /// </summary>
        protected override int KeywordProc()
        {
            int token = base.KeywordProc();

            if ((SqlKeywords.IsKeyword(token) || token == IdentifierToken) && !SqlKeywords.IsReserved(token))
            {
                if (CheckAssigment())
                    return LabelToken;
            }

            return token;
        }

        protected override int DelimiterProc()
        {
            int token = base.DelimiterProc();

            // currentPos == 1 means the delimiter token starts at the first character of the
            // source. The lookahead skips blanks. If nothing else remains the script-end token is
            // returned; otherwise the position is restored so nothing is consumed.
            if (token == sqlScheme.ProgramDelimiter && currentPos == 1)
            {
                int opos = currentPos;

                LexSpace();

                if (currentPos >= source.Length)
                    token = ScriptEndToken;
                else
                    currentPos = opos;
            }

            return token;
        }

        /// <summary>
        /// Scans to the closing curBlockChar. A doubled quote character is an escaped quote rather
        /// than the end. Example after the opening quote, "ab``c` x": the first backquote sets
        /// endBlock, the second is seen as its escape and consumed, and the backquote after c ends
        /// the identifier with the scan stopped at the space.
        /// </summary>
        protected override int IdentifierEndProc()
        {
            bool endBlock = false;
            bool isEscape = false;

            while (currentPos < source.Length)
            {
                isEscape = false;

                // After a closing-quote candidate, a following quote means the pair was an escape;
                // any other character means the identifier really ended, and it is left
                // unconsumed.
                if (endBlock)
                {
                    isEscape = (source[currentPos] == curBlockChar);
                    if (!isEscape)
                        break;
                }

                endBlock = (source[currentPos++] == curBlockChar && !isEscape);
            }

            // Reaching the end of the source while not just past a closing quote leaves the
            // identifier open, recorded in State. A quote that is the very last character counts
            // as closed.
            if (!endBlock)
                State = OpenedIdentifierState;
            else
                State = NormalState;

            return IdentifierToken;
        }

        /// <summary>
        /// Scans to the closing curBlockChar, skipping the character after each StringEscape.
        /// Example with a backslash escape: in 'it\'s' the quote after the backslash is skipped and
        /// the final quote ends the string, with currentPos just past it.
        /// </summary>
        protected override int StringEndProc()
        {
            bool endString = false;
            bool isEscape = false;

            while (!endString && currentPos < source.Length)
            {
                if (isEscape)
                    isEscape = false;
                else
                {
                    endString = (source[currentPos] == curBlockChar);
                    isEscape = (source[currentPos] == sqlScheme.StringEscape);
                }

                currentPos++;
            }

            // Running out of source before the closing quote records an open string in State.
            if (!endString)
                State = OpenedStringState;
            else
                State = NormalState;

            return StringToken;
        }

        /// <summary>
        /// Called with currentPos just after the word. It consumes ':' and returns true unless '='
        /// follows. For ':=' it steps back so the colon is lexed again as part of the assignment. A
        /// ':' at the very end of the source also counts as a label.
        /// </summary>
        private bool CheckAssigment()
        {
            if (currentPos < source.Length && source[currentPos] == ':')
                currentPos++;
            else
                return false;

            if (currentPos >= source.Length || source[currentPos] != '=')
                return true;

            currentPos--;

            return false;
        }

        /// <summary>
        /// Two adjustments to the base type. A DECLARE statement becomes DeclareNode, keeping the
        /// base type's option bits. A type-0 node starting with '(' is looked ahead through any
        /// further '(' tokens, and becomes StatementNode when SelectKeyword is reached.
        /// </summary>
        protected override int GetNodeType(int token, SqlSyntaxNode parentNode)
        {
            int nodeType = base.GetNodeType(token, parentNode);

            if (SqlNodeType.Equals(nodeType, new int[] { StatementNode }) && token == DeclareKeyword)
                nodeType = DeclareNode | SqlNodeOptions.GetOptions(nodeType);
            else if (SqlNodeType.Equals(nodeType, new int[] { 0 }) && token == OpenBracketToken)
            {
                // SaveState and RestoreState bracket the lookahead so the parse position is
                // unchanged afterwards. Example: "((SELECT" gives StatementNode, while "(1" breaks
                // at 1 and keeps type 0.
                SaveState();
                token = Token;

                while (!CheckEnd(token))
                {
                    if (token == SelectKeyword)
                        nodeType = StatementNode;
                    else if (token != OpenBracketToken)
                        break;

                    token = NextToken();
                }

                RestoreState();
            }

            return nodeType;
        }

        /// <summary>
        /// Accepts identifiers, non-reserved keywords, reserved keywords when name is non-empty,
        /// and string tokens for ConstantCompletion. A reserved keyword that passes has word
        /// wrapped in the converter's IdentQuote on both sides.
        /// </summary>
        protected override bool IsValidName(string name, int token, ref string word, long type)
        {
            bool valid = (token == IdentifierToken ||
                (SqlKeywords.IsKeyword(token) && (!SqlKeywords.IsReserved(token) || name != string.Empty) ||
                (type == ConstantCompletion && token == StringToken)));

            if (valid && SqlKeywords.IsReserved(token))
                word = string.Format("{0}{1}{0}", ((SchemaObjectNameConverter)MySqlNameConverter.Instance).IdentQuote, word);

            return valid;
        }

        /// <summary>
        /// A DoKeyword node directly under a WhileKeyword node (other than the root) takes its
        /// start context from the WHILE node.
        /// </summary>
        protected override CompletionContext GetStartContext(ref SqlSyntaxNode node)
        {
            SqlSyntaxNode parent = (SqlSyntaxNode)node.Parent;

            if (node.FirstToken == DoKeyword && parent != base.SyntaxTree.Root && parent.FirstToken == WhileKeyword)
                node = parent;

            return base.GetStartContext(ref node);
        }
        #endregion

        #region grammar implementation

        #region cursor

        /// <summary>
        /// Marks the node as a CursorCompletion and scans to the statement end. Only the token
        /// directly after ForKeyword is checked, and if it is SelectKeyword that statement is
        /// parsed as a child. ParseDeclare calls this on CursorKeyword and then sets the
        /// completion's Position.
        /// </summary>
        private void ParseTriggerUnit(SqlSyntaxNode node)
        {
            node.Completion = CreateCodeCompletion(node, CursorCompletion);

            int token;
            bool op = false;

            while (!CheckEnd(token = NextToken()))
            {
                if (op)
                {
                    if (token == SelectKeyword)
                        ParseStatement(node);

                    op = false;
                }
                else if (token == ForKeyword)
                {
                    op = true;
                }
            }
        }
        #endregion

        #region object units

        /// <summary>
        /// Records a ProgramCompletion with no schema under the node's name and consumes the rest
        /// of the statement without further parsing.
        /// </summary>
        private void ParseProgramUnit(SqlSyntaxNode node)
        {
            node.Completion = new CodeCompletion(null, node.Name, ProgramCompletion, node);

            do { } while (!CheckEnd(NextToken()));
        }

        /// <summary>
        /// Records an EventCompletion from the schema and name parts of node.Name. The token right
        /// after DoKeyword is checked: if it is a statement-start token that is a statement keyword
        /// or BeginKeyword, that statement is parsed as a child and the method returns. Otherwise
        /// the search continues to the statement end.
        /// </summary>
        private void ParseCursorDeclare(SqlSyntaxNode node)
        {
            node.Completion = new CodeCompletion(GetSchemaName(node.Name),
                SqlSyntaxScheme.GetName(node.Name), EventCompletion, node);

            bool isSelect = false;
            int token;

            while (!CheckEnd(token = NextToken()))
            {
                if (isSelect)
                {
                    isSelect = false;

                    if (SqlKeywords.IsStart(token)
                        && (SqlKeywords.IsStatement(token) || token == BeginKeyword))
                    {
                        ParseStatement(node);
                        return;
                    }
                }
                else
                {
                    isSelect = (token == DoKeyword);
                }
            }
        }

        #endregion

        #region declare statement

        /// <summary>
        /// i counts tokens since the current name slot, and i == 0 is a name. A comma before any
        /// data type saves the name and resets i, so several names share one type. Setting ok stops
        /// all further processing, and then no variable completions are created. The names list is
        /// kept only after the first comma.
        /// </summary>
        private void ParseDeclare(SqlSyntaxNode node)
        {
            int token;
            int i = 0;
            bool ok = false;
            string dt = null;
            Point position = Point.Empty;

            ArrayList names = null;
            ArrayList positions = null;

            node.Name = null;
            int nameIndex;
            CodeCompletion cc;

            while (!CheckEnd(token = NextToken()))
            {
                if (!ok)
                {
                    if (i == 0)
                    {
                        // If the first token is one of these three codes, the statement is treated
                        // as a return-style statement and handed to ParseReturnStatement.
                        if (CheckToken(token, new int[] { 6291657, 6291746, 6292161 }))
                        {
                            ParseReturnStatement(node);
                            return;
                        }

                        if (positions != null)
                            positions.Add(position);

                        position = TokenPosition;
                        node.Name = GetSimpleIdentifier();
                        // ok becomes true only when the very first token yields no simple
                        // identifier. Example "DECLARE a, b INT": a fills the first slot, the
                        // comma stores names=[a], and b's slot pushes a's position into positions.
                        // INT sets dt. The final loop then creates b (at its position) and a, both
                        // typed INT.
                        ok = (names == null && node.Name == null);
                    }
                    else
                    {
                        if (token == CursorKeyword)
                        {
                            ParseTriggerUnit(node);
                            ((CodeCompletion)node.Completion).Position = position;
                            ok = true;
                            break;
                        }
                        else if (SqlKeywords.IsDataType(token))
                        {
                            dt = ParseDataType();
                        }
                        else if (token == CommaToken && dt == null && node.Name != null)
                        {
                            if (names == null)
                            {
                                names = new ArrayList();
                                positions = new ArrayList();
                            }

                            names.Add(node.Name);
                            i = -1;
                        }
                        else
                        {
                            // Any other token ends processing unless it is 20971715. Once ok is
                            // set, the remaining tokens are only consumed.
                            ok = token == 20971715;
                        }
                    }

                    i++;
                }
            }

            if (!ok)
            {
                // Starts at -1 when the last slot produced a name, so that name is created first.
                // If the last slot after a comma gave no name, the list is walked from names[0]
                // instead.
                nameIndex = (node.Name != null ? -1 : 0);

                if (nameIndex == 0 && names != null)
                {
                    node.Name = names[0].ToString();
                    position = (Point)positions[0];
                }

                while (node.Name != null)
                {
                    // One completion is created per declared name, and node.Completion keeps the
                    // first one made. The loop continues through names until the index passes the
                    // list's end.
                    cc = CreateCodeCompletion(node, VarCompletion);

                    if (cc != null)
                    {
                        cc.Position = position;

                        if (dt != null)
                            cc.DataType = dt;
                    }

                    if (node.Completion == null)
                        node.Completion = cc;

                    if (names != null)
                    {
                        nameIndex++;
                        if (nameIndex < names.Count)
                        {
                            node.Name = names[nameIndex].ToString();
                            position = (Point)positions[nameIndex];
                            continue;
                        }
                    }

                    node.Name = null;
                }
            }

            // Set unconditionally, so the node's name ends as "DECLARE" even after the
            // per-variable names were used.
            node.Name = "DECLARE";
        }

        /// <summary>
        /// Handler for DoKeyword. Under a WhileKeyword parent (other than the root) the body is
        /// handled as a compound statement, fully when rebuildTree is set and as a reparse
        /// otherwise. Anywhere else the statement's tokens are only consumed.
        /// </summary>
        private void ParseSpecVarDeclare(SqlSyntaxNode node)
        {
            SqlSyntaxNode procNode = (SqlSyntaxNode)node.Parent;

            if (procNode != null && procNode != base.SyntaxTree.Root && procNode.FirstToken == WhileKeyword)
            {
                if (rebuildTree)
                    ParseCompoundStatement(node);
                else
                    ReparseCompoundStatement(node);
            }
            else
            {
                do { } while (!CheckEnd(NextToken()));
            }
        }

        /// <summary>
        /// Skips tokens until BeginKeyword and parses the statement starting there as a child.
        /// Without BeginKeyword it consumes to the statement end.
        /// </summary>
        private void ParseReturnStatement(SqlSyntaxNode node)
        {
            while (!CheckEnd(NextToken()))
            {
                if (Token == BeginKeyword)
                {
                    ParseStatement(node);
                    return;
                }
            }
        }

        /// <summary>
        /// Collects identifiers as variable completions. The first data type keyword after at least
        /// one name starts the type; later tokens keep feeding GetDataType until token 21233907
        /// stops collection. CursorKeyword after exactly one name retypes it as a cursor. Any other
        /// non-comma token discards the list. The collected completions go to the parent node, and
        /// only variables receive the type.
        /// </summary>
        private void ParseCreateStatement(SqlSyntaxNode node)
        {
            ArrayList completions = new ArrayList();
            string dataType = string.Empty;
            bool addToCompletions = false;
            bool varList = false;

            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (completions != null && !varList)
                {
                    if (addToCompletions)
                    {
                        if (token == 21233907)
                            varList = true;
                        else
                            GetDataType(ref dataType);
                    }
                    else if (token == CursorKeyword && completions != null && completions.Count == 1)
                    {
                        (completions[0] as CodeCompletion).Type = CursorCompletion;
                        varList = true;
                    }
                    else if (SqlKeywords.IsDataType(token) && completions != null && completions.Count > 0)
                    {
                        GetDataType(ref dataType);
                        addToCompletions = true;
                    }
                    else if (SqlSyntaxScheme.IsIdentifier(token, true))
                    {
                        completions.Add(new CodeCompletion(null, TokenString, VarCompletion, node));
                    }
                    else if (token != CommaToken)
                        completions = null;
                }
            }

            if (completions != null)
            {
                foreach (CodeCompletion cc in completions)
                {
                    if (cc.Type == VarCompletion)
                        cc.DataType = dataType;

                    // Added to the parent rather than to this node, so the names are visible to
                    // the enclosing block.
                    AddLocalCompletion((SqlSyntaxNode)node.Parent, cc);
                }
            }
        }

        #endregion

        #region object statements

        /// <summary>
        /// Handler for token 31457489. It looks for an object keyword that has a detailed handler
        /// and passes the node to it. After an object keyword without a handler, the next
        /// non-object token sets first to false, and the remaining tokens are only consumed.
        /// </summary>
        private void ParseDeclareStatement(SqlSyntaxNode node)
        {
            int token;
            bool first = true;
            bool ok = false;

            while (!CheckEnd(token = NextToken()))
            {
                if (first)
                {
                    if (SqlKeywords.IsObject(token))
                    {
                        ok = true;
                        ParseHandler handler = detailedHandlers[token] as ParseHandler;

                        if (handler != null)
                        {
                            handler(node);
                            return;
                        }
                    }
                    else
                        first = !ok;
                }
            }
        }

        /// <summary>
        /// After token 6292035, the first statement-start token that has a detailed handler causes
        /// the next child node from GetNextChild to be handled by it, and the method returns. If
        /// there is no such child, scanning goes on.
        /// </summary>
        private void ParseInnerStatement(SqlSyntaxNode node)
        {
            int token;
            int childIndex = 0;
            bool inBody = false;

            while (!CheckEnd(token = NextToken()))
            {
                if (inBody)
                {
                    if (SqlKeywords.IsStart(token))
                    {
                        ParseHandler handler = detailedHandlers[token] as ParseHandler;

                        if (handler != null)
                        {
                            SqlSyntaxNode child = GetNextChild(node, ref childIndex);

                            if (child != null)
                            {
                                handler(child);
                                return;
                            }
                        }
                    }
                }
                else if (token == 6292035)
                    inBody = true;
            }
        }

        #endregion

        #region table statements

        /// <summary>
        /// Reads a qualified name after each OnKeyword. Only the last one read is kept, and it
        /// becomes one table completion on this node.
        /// </summary>
        private void ParseLockStatement(SqlSyntaxNode node)
        {
            bool start = false;
            string name = null;

            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (token == OnKeyword)
                    start = true;
                else if (start)
                {
                    name = ReadQualifiedName();
                    start = false;
                }
            }

            if (name != null)
                AddLocalCompletion(node, new CodeCompletion(GetSchemaName(name),
                    SqlSyntaxScheme.GetName(name), TableCompletion, null));
        }

        /// <summary>
        /// Takes the first identifier that appears before any of the four listed tokens
        /// (SelectKeyword and '(' among them) as a table name, adds it as a table completion and a
        /// member owner, and returns without reading the rest. A null name ends the scan.
        /// </summary>
        private void ParseAssignList(SqlSyntaxNode node)
        {
            int token;
            bool first = true;
            string name;

            while (!CheckEnd(token = NextToken()))
            {
                if (first && SqlSyntaxScheme.IsIdentifier(token, true))
                {
                    name = ReadQualifiedName();
                    if (name == null)
                        break;

					AddLocalCompletion(node, new CodeCompletion(GetSchemaName(name),
						SqlSyntaxScheme.GetName(name), TableCompletion, node));
					node.AddMemberOwner(name);
                    return;
                }

                if (CheckToken(token, new int[] { 20972247, 31588953, SelectKeyword, OpenBracketToken }))
                    first = false;
            }
        }

        /// <summary>
        /// Handler for token 29360535. The pair 29360535 followed directly by 20971739 hands the
        /// rest of the statement to ParseCaseExpression.
        /// </summary>
        private void ParseCaseStatement(SqlSyntaxNode node)
        {
            int lastToken = NoToken;
            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (lastToken == 29360535 && token == 20971739)
                {
                    ParseCaseExpression(node);
                    return;
                }

                lastToken = token;
            }
        }

        /// <summary>
        /// Each qualified name following token 21496478 becomes a table completion on the node.
        /// </summary>
        private void ParseCaseExpression(SqlSyntaxNode node)
        {
			bool start = false;

            while (!CheckEnd(NextToken()))
            {
				if (Token == 21496478)
					start = true;
				else if (start)
				{
					string name = ReadQualifiedName();
					if (name != null)
						AddLocalCompletion(node, new CodeCompletion(GetSchemaName(name),
							SqlSyntaxScheme.GetName(name), TableCompletion, null));
					start = false;
				}
            }
        }

        /// <summary>
        /// A name is read at the first token. Reading continues at later tokens only while
        /// base.Token, checked after each read, is still 31457614.
        /// </summary>
        private void ParseWhile(SqlSyntaxNode node)
        {
            bool ok = true;

            while (!CheckEnd(NextToken()))
            {
                if (ok)
                {
                    string name = ReadQualifiedName();
					if (name != null)
						AddLocalCompletion(node, new CodeCompletion(GetSchemaName(name),
							SqlSyntaxScheme.GetName(name), TableCompletion, null));
                }

                if (base.Token != 31457614)
                    ok = false;
            }
        }

        /// <summary>
        /// Parses each SelectKeyword inside the statement as a child statement.
        /// </summary>
        private void ParseNestedSelect(SqlSyntaxNode node)
        {
            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (token == SelectKeyword)
                    ParseStatement(node);
            }
        }

        #endregion

        #region select

        /// <summary>
        /// Skips tokens until SelectKeyword or NoToken. When any were skipped, such as leading
        /// brackets, the node is renamed to the current token's text and gains option bit 131072,
        /// plus 1048576 unless bit 2097152 is already set. The base parser then continues from the
        /// reached token.
        /// </summary>
        protected override void ParseSelectStatement(SqlSyntaxNode node)
        {
            bool incSelect = false;
            while (Token != SelectKeyword && Token != NoToken)
            {
                NextToken();
                incSelect = true;
            }

            if (incSelect)
            {
                node.Name = TokenString;

                if (!SqlNodeOptions.CheckOption(node.NodeType, 2097152))
                    node.NodeType |= 1048576;

                node.NodeType |= 131072;
            }

            base.ParseSelectStatement(node);
        }

        /// <summary>
        /// base.ParseTable runs only when no completion is set yet. Each '(' in the unbroken run of
        /// brackets at the start is handed to ParseColumns, and any other token ends that run.
        /// Every SelectKeyword found is parsed as a child statement.
        /// </summary>
        protected override void ParseTable(SqlSyntaxNode node)
        {
            if (node.Completion == null)
                base.ParseTable(node);

            int asToken;
            bool columnsOk = true;

            while (!CheckEnd(asToken = NextToken()))
            {
                if (columnsOk && asToken == OpenBracketToken)
                {
                    ParseColumns(node);
                }
                else
                    columnsOk = false;

                if (asToken == SelectKeyword)
                    ParseStatement(node);
            }
        }

        /// <summary>
        /// Builds a TableReferenceNode and walks tokens until CheckEnd, which maintains the bracket
        /// count bc. t is the current token and freshT the one before it. br records the bc at a
        /// plain bracket, and tokens are skipped while bc stays at or above it. A comma resets
        /// per-item state. After ON or USING following token 20971903, brRefs ignores tokens until
        /// the next comma.
        /// </summary>
        protected override void ParseTableReferences(SqlSyntaxNode parent, int keyword)
        {	
            SqlSyntaxNode reference = CreateNode(TableReferenceNode);
            reference.FirstToken = keyword;

            int t = NoToken;
            int freshT = NoToken;
            int bc = 0;
            int br = 0;
            bool use = false;
            bool brRefs = false;
            bool subQuery = false;

            while (!CheckEnd(reference, ref bc))
            {
                freshT = t;
                t = Token;

                if (br > 0)
                {
                    if (br <= bc)
                        continue;

                    br = 0;
                }
                else if (subQuery)
                {
                    subQuery = false;
                    ParseStatement(reference);
                }

                if (t == CommaToken)
                {
                    t = freshT = NoToken;
                    use = brRefs = false;
                }
                else if (!brRefs)
                {
                    if (t == OpenBracketToken)
                    {
                        // A '(' that opens an item (or follows token 21496478) and is followed by
                        // SelectKeyword is a subquery, which the next iteration parses as a
                        // statement. A '(' with no previous token otherwise holds nested
                        // references, parsed recursively.
                        subQuery = CheckToken(freshT, new int[] { NoToken, 21496478 })
                            && PeekToken() == SelectKeyword;

                        if (freshT < 0 && !subQuery)
                            ParseTableReferences(reference, keyword);
                        else
                            br = (subQuery ? 0 : bc);
                    }
                    else if (t == 20971903)
                    {
                        t = freshT = NoToken;
                        use = true;
                    }
                    else if (t == OnKeyword || t == UsingKeyword)
                    {
                        brRefs = use;
                    }
                }
            }

            // The reference range ends at the next token's position, and the parent becomes the
            // current node again.
            reference.Range.EndPoint = NextTokenPosition;
            RestoreCurrentNode(parent);
        }

        /// <summary>
        /// ParseTable calls base.ParseTable only if node.Completion is still null after
        /// base.ParseView.
        /// </summary>
        protected override void ParseView(SqlSyntaxNode node)
        {
            base.ParseView(node);
            ParseTable(node);
        }

        /// <summary>
        /// Detailed handler for SelectKeyword. Select items are read while each ends at a comma. An
        /// item ending at FromKeyword switches to table lists, which repeat while each ends at a
        /// comma; anything else ends the scan. Reserved tokens before the first item are skipped.
        /// </summary>
        private void ParseSelectList(SqlSyntaxNode node)
        {
            int token;
            bool isList = false;
            bool isFrom = false;

            while (!CheckEnd(token = NextToken()))
            {
                // Stops when the caret place for the node's end point is the zero value of
                // CaretPlace or OnTokenStart.
                CaretPlace place = GetCaretPlace(node.Range.EndPoint);
                if (place == 0 || place == CaretPlace.OnTokenStart)
                    break;

                if (isFrom)
                {
                    isFrom = ParseTableList(node);
                    if (isFrom)
                        continue;

                    break;
                }

                if (isList || !SqlKeywords.IsReserved(token))
                {
                    isList = ParseSelectItem(node);
                    isFrom = !isList && Token == FromKeyword;
                }
                else if (!isList && token == FromKeyword)
                {
                    isFrom = true;
                }
            }

            // A subquery node makes its parent statement be reparsed after the list is read.
            if (node.IsSubQueryNode)
                ReparseStatement((SqlSyntaxNode)node.Parent);
        }

        /// <summary>
        /// Reads one table item up to a comma, a join keyword boundary, or one of the tokens
        /// NextListToken stops on. The first identifier is the name and the next is an alias. A
        /// SELECT at bracket depth starts a skip until that depth closes, after which the subquery
        /// counts as the name. ON or USING skips tokens at or above its depth.
        /// </summary>
        private bool ParseTableList(SqlSyntaxNode node)
        {
            int token = Token;
            int level = 0;
            int subQueryLevel = 0;
            int conditionLevel = -1;
            bool named = false;
            string name = null;
            string alias = null;

            do
            {
                if (subQueryLevel > 0)
                {
                    if (subQueryLevel <= level)
                        continue;

                    subQueryLevel = 0;
                    named = true;
                }
                else if (conditionLevel > -1)
                {
                    if (conditionLevel <= level)
                        continue;

                    conditionLevel = -1;
                }

                if (token == SelectKeyword)
                    subQueryLevel = level;
                else if (token == OnKeyword || token == UsingKeyword)
                    conditionLevel = level;
                else if (IsJoinKeyword(token) || token == CommaToken)
                {
                    // A join keyword or a comma inside brackets flushes the pending name and alias
                    // and starts a new item.
                    AddLocalCompletions(node, name, alias);
                    named = false;
                    name = null;
                    alias = null;
                }
                else if (SqlSyntaxScheme.IsIdentifier(token, true))
                {
                    if (named)
                        alias = GetSimpleIdentifier();
                    else
                        name = ReadQualifiedName();

                    named = true;
                }
            }
            while (NextListToken(ref token, ref level, false));

            // Example "t1 a, t2": t1 becomes the name and a the alias. The top-level comma stops
            // NextListToken, the pair is added and true is returned, so ParseSelectList reads t2
            // as the next item.
            AddLocalCompletions(node, name, alias);
            return token == CommaToken;
        }

        /// <summary>
        /// The first identifier of an item (the column) is read and discarded, and a later
        /// identifier at depth 0 becomes the alias. Any other token except 11 also lets the next
        /// identifier be an alias. Token 11 clears both. Inside brackets, only the ')' closing
        /// depth 1 re-enables the alias. Example "col1 c1,": alias c1 is added and true is
        /// returned.
        /// </summary>
        private bool ParseSelectItem(SqlSyntaxNode node)
        {
            int token = Token;
            int level = 0;
            bool named = false;
            string alias = null;

            do
            {
                if (level > 0)
                {
                    named = level == 1 && token == CloseBracketToken;
                }
                else if (SqlSyntaxScheme.IsIdentifier(token, true))
                {
                    if (named)
                        alias = GetSimpleIdentifier();
                    else
                    {
                        ReadQualifiedName();
                        named = true;
                    }
                }
                else if (token != 11)
                {
                    named = true;
                }
                else
                {
                    named = false;
                    alias = null;
                }
            }
            while (NextListToken(ref token, ref level, true));

            if (alias != null)
                AddLocalCompletion(node, new CodeCompletion(null, alias, AliasCompletion, null));

            return token == CommaToken;
        }

        /// <summary>
        /// Adjusts level for the current token before peeking. It stops without consuming at the
        /// statement end or at a ')' seen at depth 0. Otherwise it consumes the token, and at depth
        /// 0 stops on a comma, on one of the listed tokens, or on FromKeyword when reading a select
        /// list. When it stops, token holds the stopping token.
        /// </summary>
        private bool NextListToken(ref int token, ref int level, bool selectList)
        {
            if (token == OpenBracketToken)
                level++;
            else if (token == CloseBracketToken)
                level--;

            if (CheckEnd(token = PeekToken()) || level == 0 && token == CloseBracketToken)
                return false;

            NextToken();

            if (level == 0)
            {
                // && binds tighter than ||, so FromKeyword stops only select lists while the
                // listed tokens stop both kinds of list.
                if (selectList && token == FromKeyword || (token == CommaToken || token == 20972263 || token == 21496140
                    || token == 20971856 || token == 20972026 || token == 20971921 || token == 21496336
                    || token == 20971893 || token == ForKeyword || token == 29360540))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a table completion and member owner for name, and an alias completion whose first
        /// constructor argument is the full table name (table completions pass the schema there).
        /// When the current token is a join keyword, further join keywords directly after it are
        /// consumed, so a multi-word join acts as one separator.
        /// </summary>
        private void AddLocalCompletions(SqlSyntaxNode node, string name, string alias)
        {
            if (name != null)
            {
                AddLocalCompletion(node, new CodeCompletion(GetSchemaName(name),
                    SqlSyntaxScheme.GetName(name), TableCompletion, null));
                node.AddMemberOwner(name);
            }

            if (alias != null)
                AddLocalCompletion(node, new CodeCompletion(name, alias, AliasCompletion, null));

            if (IsJoinKeyword(Token))
            {
                while (IsJoinKeyword(PeekToken()))
                    NextToken();
            }
        }

        /// <summary>
        /// The eight token codes that ParseTableList treats as item separators alongside commas.
        /// </summary>
        private bool IsJoinKeyword(int token)
        {
            switch (token)
            {
                case 20971730:
                case 20971877:
                case 20971903:
                case 21234060:
                case 20971999:
                case 20972028:
                case 21234237:
                case 20972174:
                    return true;
            }

            return false;
        }
        #endregion

        #region use

        /// <summary>
        /// The first identifier names the database, which is stored on the parser and the node and
        /// registered with the tree at the node's stack index.
        /// </summary>
        private void ParseUseStatement(SqlSyntaxNode node)
        {
            string dbName = null;

            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (dbName == null && SqlSyntaxScheme.IsIdentifier(token, true))
                    dbName = GetSimpleIdentifier();
            }

            if (dbName != null)
            {
                currentDatabase = dbName;
                node.CurrentDatabase = dbName;

                sqlSyntaxTree.AddCurrentDatabase(node.StackIndex);
            }

            // When the tree has an update range, its end is moved to the end of the last line in
            // Strings, so it reaches the end of the text.
            if (sqlSyntaxTree.UpdateRange != null)
            {
                int v0 = Strings.Count - 1;
                int v1 = Strings[v0].Length;

                sqlSyntaxTree.UpdateRange.EndPoint = new Point(v1, v0);
            }
        }
        #endregion

        #region routine common

        /// <summary>
        /// After the base parse, the first statement-start token is parsed as the routine body
        /// child, and scanning stops there.
        /// </summary>
        protected override void ParseMethod(SqlSyntaxNode node)
        {
            base.ParseMethod(node);

            int token;
            while (!CheckEnd(token = NextToken()))
            {
                if (SqlKeywords.IsStart(token))
                {
                    ParseStatement(node);
                    return;
                }
            }
        }

        /// <summary>
        /// Skips any run of tokens 14680410, 20972008 and 20971809 before the name. Constant names
        /// use the value 109 for dot in place of the one passed in.
        /// </summary>
        protected override Point ParseObjectName(SqlSyntaxNode node, int dot, long type)
        {
            while (Token == 14680410 || Token == 20972008 || Token == 20971809)
                NextToken();

            if (type == ConstantCompletion)
                dot = 109;

            return base.ParseObjectName(node, dot, type);
        }

        /// <summary>
        /// Reads one parameter up to a comma at bracket depth 0, or until bc goes negative at the
        /// list's closing bracket. br is the phase: 0 takes modifier tokens, 1 the name, 2 the data
        /// type, and 3 ignores the rest; -1 means no name was found. Example: a modifier, p, INT
        /// gives DbParameterMember(p, INT, modifier) plus a parameter completion at p's position.
        /// </summary>
        protected override object ParseParameter(SqlSyntaxNode node)
        {
            Point position = Point.Empty;
            int bc = 0;
            int br = 0;
            int token;
            string name = null;
            string modifier = null;
            string dataType = null;

            while (!CheckEnd(token = PeekToken(), ref bc))
            {
                NextToken();
                if (bc < 0 || (token == CommaToken && bc == 0))
                    break;

                if (br == 0)
                {
                    // Any number of registered modifiers may come first, and the last one's text
                    // is kept. The first other token falls through to the name phase in the same
                    // iteration.
                    if (parameterModifiers.Contains(token))
                        modifier = TokenString;
                    else
                        br++;
                }

                if (br == 1)
                {
                    name = GetSimpleIdentifier();
                    br = (name == null) ? -1 : 2;

                    if (br == 2)
                        position = TokenPosition;
                }
                else if (br == 2)
                {
                    dataType = ParseDataType();
                    br++;
                }
            }

            if (name != null)
            {
                CodeCompletion cc = new CodeCompletion(null, name, ParameterCompletion, null);
                cc.DataType = dataType;
                cc.Position = position;

                AddLocalCompletion(node, cc);
                return new DbParameterMember(name, dataType, modifier);
            }

            return null;
        }
        #endregion

        #region breakpoints

        /// <summary>
        /// Walks the block's children in document order, recursing into nested blocks. Before each
        /// statement it inserts a TRACE. After a statement it inserts UPDATE_WATCH calls for the
        /// variables that statement mentions. Recursion happens after the parent's inserts for that
        /// statement; the watches at its end lie after the blocks nested in it, so their length is
        /// added to extOffset only once those blocks are done.
        /// </summary>
        private void AddDebugInfo(SqlSyntaxNode node, bool isRoutine, StringBuilder buffer, ref int extOffset)
        {
            // Variables and parameters visible from this block, which FindVariables matches
            // against the text of each statement.
            DbListMemberCollection localVars = new DbListMemberCollection();
            node.GetCodeCompletions(localVars, LocalCompletion);

            // Only a block starting with BeginKeyword that has its own local completions emits the
            // one-time UPDATE_WATCH set, placed before its first instrumented statement.
            bool updateVars = node.FirstToken == BeginKeyword && node.LocalCompletions != null;
            string format;

            if (node.ChildList != null)
            {
                foreach (ISyntaxNode child in node.Childs)
                {
                    SqlSyntaxNode childNode = (SqlSyntaxNode)child;

                    if (SqlNodeType.Equals(childNode.NodeType, new int[] { StatementNode }))
                    {
                        // DECLARE statements get no TRACE. Only a block that is their first child
                        // is instrumented.
                        if (childNode.FirstToken == DeclareKeyword)
                        {
                            if (childNode.ChildCount > 0 && SqlNodeType.Equals(childNode.ChildList[0].NodeType, new int[] { BlockNode }))
                                AddDebugInfo((SqlSyntaxNode)childNode.ChildList[0], false, buffer, ref extOffset);
                        }
                        else
                        {
                            // The node starts after a label ("l1: WHILE"), so the calls go in before
                            // the label, found between the previous node and the statement.
                            Point start = childNode.Position;
                            // Re-lexes from the end of the previous sibling (or from the block
                            // start for the first child) up to the statement. The last LabelToken
                            // seen becomes the insertion point. Example: "END; l1: WHILE" inserts
                            // before "l1". The scan also stops if NextToken returns NoToken.
                            Point prev = childNode.Index > 0 ? node.ChildList[childNode.Index - 1].Range.EndPoint : node.Position;
                            Reset(prev.Y, prev.X, 0);
                            while (NextToken() != NoToken && TokenPosition != childNode.Position)
                                if (Token == LabelToken)
                                    start = TokenPosition;

                            DbListMemberCollection lv;
                            if (updateVars)
                            {
                                lv = new DbListMemberCollection();

                                // The routine's top block watches every local variable and
                                // parameter. Nested blocks watch only their own variable and
                                // parameter entries.
                                if (isRoutine)
                                    node.GetCodeCompletions(lv, LocalCompletion);
                                else
                                {
                                    if (node.LocalCompletions.Contains(VarCompletion))
                                        lv.AddRange((ICodeCompletionCollection)node.LocalCompletions[VarCompletion]);
                                    if (node.LocalCompletions.Contains(ParameterCompletion))
                                        lv.AddRange((ICodeCompletionCollection)node.LocalCompletions[ParameterCompletion]);
                                }

                                foreach (CodeCompletion cc in lv)
                                {
                                    // These go in at start before the TRACE. Because InsertString
                                    // advances extOffset, the TRACE inserted at the same point
                                    // lands after them.
                                    if (cc.Type == VarCompletion || cc.Type == ParameterCompletion)
                                        InsertString(string.Format("CALL cr_debug.UPDATE_WATCH('{0}', {0});",
                                            cc.DisplayText), buffer, start, ref extOffset);
                                }

                                updateVars = false;
                            }

                            format = " CALL cr_debug.TRACE({0}, {1}, {2}, {3}, cr_stack_depth);";

                            // Uses tree positions in the unmodified text: start line, end line,
                            // start column, end column.
                            string callTrace = string.Format(format, childNode.Position.Y,
                                childNode.Range.EndPoint.Y, childNode.Position.X, childNode.Range.EndPoint.X);

                            InsertString(callTrace, buffer, start, ref extOffset);

                            // Example: extOffset is 40 after the TRACE and 70 after the
                            // end-of-statement watches. It is rolled back to 40 for nested blocks
                            // that lie before those watches; if they add 100 it reaches 140, and
                            // the 30 watch characters then make 170 for later siblings.
                            int watchStart = extOffset;

                            if (localVars != null)
                            {
                                // FindVariables returns null when the statement mentions none of
                                // localVars.
                                lv = FindVariables(childNode, localVars);

                                if (lv != null)
                                {
                                    foreach (CodeCompletion cc in lv)
                                        InsertString(string.Format("CALL cr_debug.UPDATE_WATCH('{0}', {0});",
                                            cc.DisplayText), buffer, childNode.Range.EndPoint, ref extOffset);
                                }
                            }

                            int watchLength = extOffset - watchStart;
                            extOffset = watchStart;

                            foreach (ISyntaxNode grandChild in childNode.Childs)
                            {
                                SqlSyntaxNode cnd = (SqlSyntaxNode)grandChild;

                                if (SqlNodeType.Equals(cnd.NodeType, new int[] { BlockNode }))
                                    AddDebugInfo(cnd, false, buffer, ref extOffset);
                            }

                            extOffset += watchLength;
                        }
                    }
                    else if (SqlNodeType.Equals(childNode.NodeType, new int[] { BlockNode }))
                        AddDebugInfo(childNode, false, buffer, ref extOffset);
                }
            }
        }

        /// <summary>
        /// Only statements starting with SelectKeyword (and only when prevVars is not empty) or
        /// with one of the four listed tokens are examined. The statement text is re-lexed, and
        /// each identifier or non-reserved keyword is matched case-insensitively against
        /// DisplayText. Each matched completion is collected once. The result is null when nothing
        /// matches.
        /// </summary>
        private DbListMemberCollection FindVariables(SqlSyntaxNode node, DbListMemberCollection prevVars)
        {
            DbListMemberCollection vars = null;

            if ((prevVars.Count > 0 && node.FirstToken == SelectKeyword) ||
                (node.FirstToken == 14680363 || node.FirstToken == 31588953 ||
                 node.FirstToken == 31457441 || node.FirstToken == DoKeyword))
            {
                Reset(node.Range.StartPoint.Y, node.Range.StartPoint.X, 0);
                string tokenStr;

                while (!CheckEnd(NextToken()))
                {
                    if (Token == IdentifierToken || SqlKeywords.IsKeyword(Token) && !SqlKeywords.IsReserved(Token))
                    {
                        tokenStr = TokenString;

                        foreach (CodeCompletion cc in prevVars)
                        {
                            if (String.Compare(cc.DisplayText, tokenStr, true) == 0)
                            {
                                if (vars == null)
                                    vars = new DbListMemberCollection();

                                // Each token is compared until its first matching completion, and
                                // a completion already collected is not added again.
                                if (vars.IndexOf(cc) >= 0)
                                    break;

                                vars.Add(cc);
                                break;
                            }
                        }
                    }
                }
            }

            return vars;
        }
        #endregion

        #endregion

        #region helpers

        /// <summary>
        /// Finds each occurrence of pattern and removes it together with everything up to and
        /// including the next ';'. After the full pattern matches, curPos keeps counting
        /// characters, so at the ';' it equals the length to remove. Example: pattern "ab" in
        /// "ab;x" removes 3 characters, leaving "x". A match with no later ';' stays.
        /// </summary>
        private void RemoveString(ref StringBuilder buffer, string pattern)
        {
            int startPos = -1;
            int curPos = 0;

            for (int i = 0; i < buffer.Length; i++)
            {
                if (curPos >= pattern.Length)
                {
                    curPos++;

                    if (buffer[i] == ';')
                    {
                        buffer.Remove(startPos, curPos);
                        // Resumes scanning at the removal point, so text shifted into that place
                        // is examined.
                        i = startPos - 1;
                        startPos = -1;
                        curPos = 0;
                    }
                }
                else if (pattern[curPos] == buffer[i])
                {
                    if (startPos == -1)
                        startPos = i;

                    curPos++;
                }
                else
                {
                    // After a partial match fails, the current character is tested again as a
                    // possible pattern start.
                    if (curPos != 0)
                        i--;

                    startPos = -1;
                    curPos = 0;
                }
            }
        }

        /// <summary>
        /// Adds each earlier line's length plus the terminator length, then the column clamped to
        /// the line length. Lines past Count add only the terminator, and a row past Count adds no
        /// column. Example: lines "ab" and "cde" with a two-character terminator, point (5, 1): 2 +
        /// 2 + min(5, 3) = 7.
        /// </summary>
        public static int TextPointToAbsolutePosition(IStringList list, Point position, string lineTerminator)
        {
            int pos = 0;
            int ltl = lineTerminator.Length;
            int count = list.Count;

            for (int i = 0; i < position.Y; i++)
                pos += (i < count ? list[i].Length : 0) + ltl;

            if (position.Y < count)
                pos += Math.Min(position.X, list[position.Y].Length);

            return pos;
        }

        private void InsertString(string str, StringBuilder buffer, Point position, ref int extOffset)
        {
            // The offset is computed with the terminator Strings.Text joins its lines with, so it
            // matches the buffer built from that text.
            int strPos = TextPointToAbsolutePosition(Strings, position, Environment.NewLine) + extOffset;

            // StringBuilder.Insert rejects an index beyond Length, so offsets at or past the end
            // append instead. extOffset grows in both cases.
            if (strPos >= buffer.Length)
                buffer.Append(str);
            else
                buffer.Insert(strPos, str);

            extOffset += str.Length;
        }

        /// <summary>
        /// Checks all direct children first, then searches each child's subtree in order, returning
        /// the first node of the given type or null.
        /// </summary>
        private ISyntaxNode FindChild(ISyntaxNode iNode, int code)
        {
            foreach (ISyntaxNode childNode in iNode.Childs)
                if (SqlNodeType.Equals(childNode.NodeType, new int[] { code }))
                    return childNode;

            foreach (ISyntaxNode childNode in iNode.Childs)
            {
                ISyntaxNode fnd = FindChild(childNode, code);
                if (fnd != null)
                    return fnd;
            }

            return null;
        }


        #endregion
    }
}
