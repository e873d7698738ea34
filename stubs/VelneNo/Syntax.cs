// Stand-in for VelneNo.Syntax of the VelneNo syntax-editor library (not to be had here): the syntax tree, the
// parser base the project's SQL parsers derive from, lexer styles, and the code-completion data contracts.
using System;
using System.Collections;
using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Syntax
{
    public enum UpdateReason { None, Other, Insert, Delete, Break, UnBreak, InsertBlock, DeleteBlock, Edit }
    public enum CodeCompletionType { None, ListMembers, CompleteWord, ParameterInfo, QuickInfo, CodeSnippets, SpecialListMembers, SuggestMember, Argument, Member, Global }
    /// <summary>A lexer step for one lexer state: reads a token at the current position and returns its style.</summary>
    public delegate int LexerProc();
    [Flags] public enum SyntaxOptions { None = 0, Outline = 1, CodeCompletion = 2, SmartIndent = 4, AllowProcedure = 8, SyntaxErrors = 16 }
    [Flags] public enum SyntaxNodeOptions { None = 0, NotCollapsable = 1, Collapsed = 2, Collapsible = 8 }
    public enum StaticScope { NotSet, None, Local, NoAuto }

    public static class SyntaxConsts
    {
        public static int DefaultCompletionDelay = 500;
        public const string DefaultBoldTag = "<b>";
        public const string DefaultBoldEndTag = "</b>";
        public const string DefaultSnippetDelimiter = "$";
        public const string OutlineText = "...";
        public const string DeclarationScope = "Declaration";
        public const string DefaultSnippetPathSeparator = "\\";
    }

    public interface ISyntaxNode
    {
        string Name { get; set; }
        int NodeType { get; set; }
        Point Position { get; set; }
        IRange Range { get; }
        SyntaxNodeOptions Options { get; set; }
        ISyntaxNode Parent { get; set; }
        int Index { get; }
        int Level { get; }
        ISyntaxNode[] Childs { get; set; }
        ISyntaxNodes ChildList { get; }
        int ChildCount { get; }
        bool HasChildren { get; }
        bool HasAttributes { get; }
        ISyntaxAttributes AttributeList { get; }
        ISyntaxAttribute FindAttribute(string name);
        ISyntaxNode Root { get; }
        ISyntaxNode FindNode(Point position, IComparer comparer);
        ISyntaxNode AddChild();
        int AddChild(ISyntaxNode node);
        void AddChildren(ISyntaxNodes nodes);
    }

    public interface ISyntaxNodes : IList
    {
        new ISyntaxNode this[int index] { get; set; }
    }

    /// <summary>A node of a syntax tree: a named, typed span of text with child nodes.</summary>
    public class SyntaxNode : ISyntaxNode
    {
        protected SyntaxNodes childs;
        public SyntaxNode() { }
        public SyntaxNode(Point position, string name, int nodeType, SyntaxNodeOptions options) { Position = position; Name = name; NodeType = nodeType; Options = options; Range.StartPoint = position; }
        public string Name { get; set; }
        public int NodeType { get; set; }
        public Point Position { get { return Range.StartPoint; } set { Range.StartPoint = value; } }
        public IRange Range { get; } = new Common.Range();
        public SyntaxNodeOptions Options { get; set; }
        public ISyntaxNode Parent { get; set; }
        public int Index { get { SyntaxNode p = Parent as SyntaxNode; return p?.childs == null ? -1 : p.childs.IndexOf(this); } }
        public int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }
        public ISyntaxNodes ChildList { get { return childs; } }
        public int ChildCount { get { return childs == null ? 0 : childs.Count; } }
        public ISyntaxNode Root { get { ISyntaxNode n = this; while (n.Parent != null) n = n.Parent; return n; } }
        public bool HasChildren { get { return ChildCount > 0; } }
        protected SyntaxAttributes attributes;
        public ISyntaxAttributes AttributeList { get { return attributes ?? (attributes = new SyntaxAttributes()); } }
        public bool HasAttributes { get { return attributes != null && attributes.Count > 0; } }
        public ISyntaxAttribute FindAttribute(string name) { if (attributes != null) foreach (ISyntaxAttribute a in attributes) if (a.Name == name) return a; return null; }
        public ISyntaxAttribute AddAttribute(string name, object value, Point position) { SyntaxAttribute a = new SyntaxAttribute(name, value) { Position = position }; AttributeList.Add(a); return a; }
        public ISyntaxAttribute AddAttribute(ISyntaxAttribute attribute) { AttributeList.Add(attribute); return attribute; }
        public virtual ISyntaxNode[] Childs
        {
            get { if (childs == null) return new ISyntaxNode[0]; ISyntaxNode[] a = new ISyntaxNode[childs.Count]; childs.CopyTo(a); return a; }
            set { if (childs == null) childs = new SyntaxNodes(); childs.Clear(); if (value != null) foreach (ISyntaxNode n in value) AddChild(n); }
        }
        public virtual ISyntaxNode AddChild() { SyntaxNode n = new SyntaxNode(); AddChild(n); return n; }
        public virtual int AddChild(ISyntaxNode node) { if (childs == null) childs = new SyntaxNodes(); node.Parent = this; return childs.Add(node); }
        public virtual void AddChildren(ISyntaxNodes nodes) { foreach (ISyntaxNode n in nodes) AddChild(n); }
        public void Clear() { childs?.Clear(); }
        /// <summary>The child whose range holds the position (the comparer compares a node with a position: 0 inside); null when none.</summary>
        public virtual ISyntaxNode FindNode(Point position, IComparer comparer)
        {
            ISyntaxNode found = null;
            foreach (ISyntaxNode c in Childs)
                if (Holds(comparer, c, position)) found = c;
            return found;
        }
        internal static bool Holds(IComparer comparer, ISyntaxNode node, Point p)
        {
            if (comparer != null) return comparer.Compare(node, p) == 0;
            return Common.Range.Compare(p, node.Range.StartPoint) >= 0 && (node.Range.EndPoint == node.Range.StartPoint || Common.Range.Compare(p, node.Range.EndPoint) <= 0);
        }
        public override string ToString() { return Name; }
    }

    /// <summary>The syntax tree of a text: a root node, and a stack of open nodes while parsing.</summary>
    public class SyntaxTree
    {
        protected ISyntaxNode root;
        protected readonly ArrayList stack = new ArrayList();
        public SyntaxTree() { root = new SyntaxNode(Point.Empty, "Root", 0, SyntaxNodeOptions.None); }
        public ISyntaxNode Root { get { return root; } }
        public int Count { get { return Count2(root); } }
        static int Count2(ISyntaxNode n) { int c = 1; foreach (ISyntaxNode x in n.Childs) c += Count2(x); return c; }
        public ISyntaxNode Current { get { return stack.Count > 0 ? (ISyntaxNode)stack[stack.Count - 1] : root; } }
        public virtual void Clear() { root.Childs = null; stack.Clear(); }
        public virtual void Push(ISyntaxNode node) { Current.AddChild(node); stack.Add(node); }
        public virtual ISyntaxNode Pop() { if (stack.Count == 0) return null; ISyntaxNode n = (ISyntaxNode)stack[stack.Count - 1]; stack.RemoveAt(stack.Count - 1); return n; }
        /// <summary>Moves the nodes after (x, y) by the text change (deltaX columns on line y, deltaY lines).</summary>
        public virtual void PositionChanged(int x, int y, int deltaX, int deltaY, UpdateReason reason) { Shift(root, x, y, deltaX, deltaY); }
        static void Shift(ISyntaxNode node, int x, int y, int dx, int dy)
        {
            node.Range.StartPoint = ShiftPoint(node.Range.StartPoint, x, y, dx, dy);
            node.Range.EndPoint = ShiftPoint(node.Range.EndPoint, x, y, dx, dy);
            foreach (ISyntaxNode c in node.Childs) Shift(c, x, y, dx, dy);
        }
        static Point ShiftPoint(Point p, int x, int y, int dx, int dy)
        {
            if (p.Y > y) return new Point(p.X, p.Y + dy);
            if (p.Y == y && p.X >= x) return new Point(p.X + dx, p.Y + dy);
            return p;
        }
        /// <summary>The deepest node whose range holds the position, by the comparer; null when none.</summary>
        public ISyntaxNode FindNode(Point position, IComparer comparer)
        {
            ISyntaxNode found = null;
            for (ISyntaxNode n = root.FindNode(position, comparer); n != null; n = n.FindNode(position, comparer)) found = n;
            return found;
        }
        /// <summary>The deepest node whose range holds the position.</summary>
        public ISyntaxNode FindNode(Point position)
        {
            ISyntaxNode found = null;
            Find(root, position, ref found);
            return found;
        }
        static void Find(ISyntaxNode node, Point p, ref ISyntaxNode found)
        {
            foreach (ISyntaxNode c in node.Childs)
                if (Common.Range.Compare(p, c.Range.StartPoint) >= 0 && (c.Range.EndPoint == c.Range.StartPoint || Common.Range.Compare(p, c.Range.EndPoint) <= 0)) { found = c; Find(c, p, ref found); }
        }
    }

    public interface ISyntaxAttribute { string Name { get; set; } object Value { get; set; } Point Position { get; set; } }
    public interface ISyntaxAttributes : IList { new ISyntaxAttribute this[int index] { get; set; } }
    public class SyntaxAttribute : ISyntaxAttribute
    {
        public SyntaxAttribute() { }
        public SyntaxAttribute(string name, object value) { Name = name; Value = value; }
        public SyntaxAttribute(Point position, string name, object value) : this(name, value) { Position = position; }
        public string Name { get; set; }
        public object Value { get; set; }
        public Point Position { get; set; }
    }
    public interface ISyntaxError { Point Position { get; set; } string Description { get; set; } }
    public interface ISyntaxErrors : IList { new ISyntaxError this[int index] { get; set; } }
    public interface IOutlineRange : IRange { string Text { get; set; } string DisplayText { get; } bool Visible { get; set; } int Level { get; set; } }

    public interface ILexStyle { string Name { get; set; } Color ForeColor { get; set; } Color BackColor { get; set; } FontStyle FontStyle { get; set; } bool PlainText { get; set; } }
    public interface ILexStyles : IList { new ILexStyle this[int index] { get; set; } }
    public class LexStyle : ILexStyle
    {
        public string Name { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public FontStyle FontStyle { get; set; }
        public bool PlainText { get; set; }
    }
    public class LexStyles : SortList, ILexStyles
    {
        public LexStyles() { }
        public LexStyles(LexScheme scheme) { foreach (ILexStyle s in scheme.LexStyles) Add(s); }
        public new ILexStyle this[int index] { get { return (ILexStyle)base[index]; } set { base[index] = value; } }
    }
    /// <summary>The lexer scheme of a parser: its styles.</summary>
    public class LexScheme
    {
        public ILexStyles LexStyles { get; set; } = new LexStyles();
        /// <summary>Whether a style (an index into LexStyles) is plain text, not a keyword or other token.</summary>
        public bool IsPlainText(int style) { return style < 0 || style >= LexStyles.Count || LexStyles[style].PlainText; }
    }

    public interface ICodeSnippetsProvider : IList { bool UseIndent { get; set; } ICodeSnippet FindByShortcut(string shortcut, bool caseSensitive); }
    public class CodeSnippetsProvider : ArrayList, ICodeSnippetsProvider
    {
        public CodeSnippetsProvider() { }
        public CodeSnippetsProvider(string language, object source) { Language = language; Source = source; if (source is ICollection) AddRange((ICollection)source); }
        public object Source { get; }
        public string Language { get; set; }
        public bool UseIndent { get; set; } = true;
        public ICodeSnippet FindByShortcut(string shortcut, bool caseSensitive)
        { foreach (ICodeSnippet s in this) if (s.Header != null && string.Equals(s.Header.Shortcut, shortcut, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)) return s; return null; }
    }

    /// <summary>Raised when the editor needs its parser's state refreshed.</summary>
    public interface INotifier
    {
        void Notification(object sender, EventArgs e);
    }

    /// <summary>A code snippet: its header (title, shortcut) and the code it inserts (Snippets.cs).</summary>
    public interface ICodeSnippet
    {
        ICodeSnippetHeader Header { get; set; }
        ICodeSnippetCode Code { get; set; }
        ICodeSnippets Parent { get; set; }
    }

    public interface ILexer : ISyntaxParser { }

    public interface IParser
    {
        void Reset(int line, int pos, int state);
        int NextToken();
    }

    /// <summary>Base of the parsers the editor uses: the text it parses, its tree and options.</summary>
    public interface ISyntaxParser
    {
        IStringList Strings { get; set; }
        SyntaxTree SyntaxTree { get; }
        SyntaxOptions Options { get; set; }
        LexScheme Scheme { get; set; }
        char[] CodeCompletionChars { get; set; }
        Point CurrentPosition { get; }
        string TokenString { get; }
        Point TokenPosition { get; }
        ICodeSnippetsProvider CodeSnippets { get; }
        int ParseText(int state, int line, string text, ref int pos, ref int length, ref int token);
        void ResetDefaultState();
        void Reset(int line, int pos, int state);
        int NextToken();
        void CodeCompletion(string text, Point position, CodeCompletionArgs e);
        void ReparseText();
        event EventHandler TextReparsed;
    }

    /// <summary>The parser base: reads words from the lines, keeps a syntax tree rebuilt when the text changes.</summary>
    public class Parser : ILexer, IParser
    {
        /// <summary>The line being read, its index, the reading position on it and the start of the last token.</summary>
        protected string source = "";
        protected int lineIndex, currentPos, tokenPos;
        /// <summary>The lexer state (for example inside a string or comment), kept from line to line.</summary>
        public int State { get; set; }
        SyntaxTree tree;
        ICodeCompletionRepository repository;
        readonly Hashtable lexerProcs = new Hashtable();
        /// <summary>A parser sets up its lexer steps and its styles when it is made.</summary>
        public Parser() { InitLexer(); InitStyles(); }
        public SyntaxTree SyntaxTree { get { if (tree == null) CreateSyntaxTree(); return tree; } set { tree = value; } }
        protected virtual void CreateSyntaxTree() { tree = new SyntaxTree(); }
        protected Stack Stack { get; } = new Stack();
        protected bool IsStackEmpty() { return Stack.Count == 0; }
        /// <summary>The id of the last token read (0: a word, -1: none).</summary>
        public int Token { get; protected set; } = -1;
        public Point CurrentTokenEndPoint { get { return new Point(TokenPosition.X + TokenString.Length, TokenPosition.Y); } }
        public string FileName { get; private set; }
        public void SetFileName(string fileName) { FileName = fileName; }
        public ICodeCompletionRepository CompletionRepository { get { return repository ?? (repository = CreateRepository()); } set { repository = value; } }
        public virtual ICodeCompletionRepository CreateRepository() { return new CodeCompletionRepository(); }
        /// <summary>The lexer step for a state (the fallback), for a first character, a list or a range of them.</summary>
        public void RegisterLexerProc(int state, LexerProc proc) { lexerProcs[state] = proc; }
        public void RegisterLexerProc(int state, char[] chars, LexerProc proc) { foreach (char c in chars) lexerProcs[state + ":" + c] = proc; }
        public void RegisterLexerProc(int state, char ch, LexerProc proc) { lexerProcs[state + ":" + ch] = proc; }
        public void RegisterLexerProc(int state, char first, char last, LexerProc proc) { for (char c = first; c <= last; c++) lexerProcs[state + ":" + c] = proc; }
        protected virtual void InitLexer() { }
        protected virtual void InitStyles() { }
        protected virtual int GetLexerStyle(int token) { return -1; }
        protected virtual void LexSpace() { while (currentPos < source.Length && char.IsWhiteSpace(source[currentPos])) currentPos++; }
        public virtual string GetSingleLineComment() { return "--"; }
        /// <summary>Colours a line: each character gets the style (GetLexerStyle) of the token it belongs to; returns the state at its end.</summary>
        public virtual int ParseText(int state, int line, string str, ref short[] colorData)
        {
            if (colorData == null || colorData.Length != str.Length) colorData = new short[str.Length];
            int pos = 0, len = 0, token = 0;
            while (pos < str.Length)
            {
                state = ParseText(state, line, str, ref pos, ref len, ref token);
                if (len <= 0) break;
                short style = (short)GetLexerStyle(token);
                for (int i = pos; i < pos + len && i < str.Length; i++) colorData[i] = style;
                pos += len;
            }
            return state;
        }
        /// <summary>Keeps the reading position (and the given tag) on the lexer stack, to come back to with RestoreState.</summary>
        public void SaveState() { SaveState(null); }
        public void SaveState(object tag) { Stack.Push(new object[] { lineIndex, currentPos, tokenPos, Token, State, TokenPosition, source, tag }); }
        public void RestoreState()
        {
            if (Stack.Count == 0) return;
            object[] a = (object[])Stack.Pop();
            lineIndex = (int)a[0]; currentPos = (int)a[1]; tokenPos = (int)a[2]; Token = (int)a[3]; State = (int)a[4]; TokenPosition = (Point)a[5]; source = (string)a[6];
        }
        /// <summary>The next token, read without moving on.</summary>
        public int PeekToken() { string s; return PeekToken(out s); }
        public int PeekToken(out string tokenString)
        {
            SaveState();
            try { int t = NextToken(); tokenString = TokenString; return t; }
            finally { RestoreState(); }
        }
        /// <summary>Reads on past the current token when it is a blank or a comment.</summary>
        public void m()
        {
            int style = GetLexerStyle(Token);
            if (style == 4 || style == 5) NextToken();
        }
        public virtual void Reset() { Reset(0, 0, 0); }
        public virtual CodeCompletionType GetCompletionType(CodeCompletionArgs e) { return e.CompletionType; }
        public virtual ISyntaxNode GetNodeForCodeCompletion(Point position) { return SyntaxTree.FindNode(position); }
        public virtual bool ReparseBlock(Point position, out ISyntaxNode node, CodeCompletionType completionType) { node = GetNodeForCodeCompletion(position); return node != null; }
        protected virtual IListMembers CreateListMembers() { return new ListMembers(); }
        protected virtual IParameterInfo CreateParameterInfo() { return new ParameterInfo(); }
        protected virtual bool FindMember(string name, IListMembers members, out int idx)
        {
            for (idx = 0; idx < members.Count; idx++) if (string.Equals(members[idx].Name, name, StringComparison.OrdinalIgnoreCase)) return true;
            idx = -1;
            return false;
        }
        protected virtual void SortMembers(IListMembers members) { members.Sort(); }
        /// <summary>Adds an outline range for the node and its children; returns the count added.</summary>
        protected virtual int Outline(IList ranges, ISyntaxNode node, int level)
        {
            int n = 0;
            foreach (ISyntaxNode c in node.Childs) { if (c.Range.EndPoint.Y > c.Range.StartPoint.Y) { ranges.Add(new OutlineRange(c.Range.StartPoint, c.Range.EndPoint, level, SyntaxConsts.OutlineText)); n++; } n += Outline(ranges, c, level + 1); }
            return n;
        }
        public SyntaxOptions Options { get; set; } = SyntaxOptions.Outline | SyntaxOptions.CodeCompletion;
        public char[] CodeCompletionChars { get; set; } = new[] { '.' };
        public ICodeSnippetsProvider CodeSnippets { get; } = new CodeSnippetsProvider();
        public event EventHandler TextReparsed;
        /// <summary>A parser that builds a tree parses the text and then calls this, which tells the listeners.</summary>
        public virtual void ReparseText() { OnTextReparsed(); }
        protected void OnTextReparsed() { TextReparsed?.Invoke(this, EventArgs.Empty); }
        /// <summary>Reads a lexer scheme file (its styles are kept; the words are parsed by NextToken).</summary>
        public virtual void LoadScheme(string fileName) { }
        /// <summary>Answers a completion request at a position (none here; parsers that complete override it).</summary>
        public virtual void CodeCompletion(string text, Point position, CodeCompletionArgs e) { }
        public virtual void LoadScheme(System.IO.Stream stream) { }
        public virtual void LoadScheme(System.IO.TextReader reader) { }
        public IStringList Strings { get; set; }
        public LexScheme Scheme { get; set; } = new LexScheme();
        public int CurrentLine { get { return lineIndex; } }
        public Point CurrentPosition { get { return new Point(currentPos, lineIndex); } }
        /// <summary>The text from the token's start to the reading position.</summary>
        public string TokenString { get { int end = Math.Min(currentPos, source.Length); return end > tokenPos ? source.Substring(tokenPos, end - tokenPos) : ""; } }
        public Point TokenPosition { get; protected set; }
        /// <summary>
        /// Reads one token of a line from pos: the step registered for the state and the character there (else the state's
        /// own step) reads it. Gives its start (pos), length and id (token); returns the state after it.
        /// </summary>
        public virtual int ParseText(int state, int line, string text, ref int pos, ref int length, ref int token)
        {
            source = text ?? ""; lineIndex = line; State = state; currentPos = tokenPos = pos;
            if (pos >= source.Length) { length = 0; token = -1; return State; }
            LexerProc proc = (lexerProcs[state + ":" + source[pos]] ?? lexerProcs[state]) as LexerProc;
            token = proc != null ? proc() : 0;
            if (currentPos <= tokenPos) currentPos = tokenPos + 1;
            if (currentPos > source.Length) currentPos = source.Length;
            pos = tokenPos; length = currentPos - tokenPos;
            Token = token; TokenPosition = new Point(tokenPos, lineIndex);
            return State;
        }
        public virtual void ResetDefaultState() { }
        public virtual void Reset(int line, int pos, int state)
        {
            lineIndex = line; currentPos = pos; State = state;
            source = Strings != null && line >= 0 && line < Strings.Count ? Strings[line] : "";
        }
        protected LexerProc GetLexerProc(int state) { return lexerProcs[state] as LexerProc; }
        /// <summary>Reads on over the digits (and a decimal point) of a number.</summary>
        protected int LexNum()
        {
            while (currentPos < source.Length && (char.IsDigit(source[currentPos]) || source[currentPos] == '.')) currentPos++;
            return 2;
        }
        /// <summary>Reads on over the characters of a word.</summary>
        protected int LexIdent()
        {
            while (currentPos < source.Length && (char.IsLetterOrDigit(source[currentPos]) || source[currentPos] == '_' || source[currentPos] == '$' || source[currentPos] == '#')) currentPos++;
            return 1;
        }
        /// <summary>Reads the next token from the reading position, line after line (the lexer state goes on to the next line); -1 at the end.</summary>
        public virtual int NextToken()
        {
            if (Strings == null) return -1;
            while (lineIndex < Strings.Count)
            {
                if (currentPos < source.Length)
                {
                    int pos = currentPos, len = 0, token = 0;
                    State = ParseText(State, lineIndex, source, ref pos, ref len, ref token);
                    return token;
                }
                if (++lineIndex < Strings.Count) source = Strings[lineIndex] ?? "";
                currentPos = tokenPos = 0;
            }
            tokenPos = currentPos = source.Length;
            return Token = -1;
        }
    }

    /// <summary>A parser that also answers code-completion requests.</summary>
    public class SyntaxParser : Parser
    {
        public string IdentifierQuote { get; set; } = "\"";
        public string IdentifierAllows { get; set; } = "_$#";
        public ICodeCompletionProvider LocalCompletionProvider { get; set; }
        public virtual ISyntaxNode FindNode(Point position) { return SyntaxTree.FindNode(position); }
        public virtual string GetTipText(Point position) { return null; }
        public virtual object CreateNavigationBar() { return null; }
        public virtual void PositionChanged(int x, int y, int deltaX, int deltaY, UpdateReason reason) { SyntaxTree.PositionChanged(x, y, deltaX, deltaY, reason); }
    }

    public interface IListMember
    {
        string Name { get; set; }
        string Description { get; set; }
        string Qualifier { get; set; }
        string ParamText { get; set; }
        string DisplayText { get; }
        int CurrentParamIndex { get; set; }
        int ImageIndex { get; set; }
        object Data { get; set; }
    }
    public interface IListMembers : ICodeCompletionProvider, IList
    {
        bool ShowHints { get; set; }
        new int Count { get; }
        void Sort();
        new IListMember this[int index] { get; }
        IListMember AddMember();
    }
    public interface IParameterMember { string Name { get; set; } string Text { get; set; } string Description { get; set; } }
    public interface IParameterInfo : ICodeCompletionProvider { int CurrentParamIndex { get; set; } int ParamCount { get; } }

    /// <summary>What a completion window shows: items, the selected one, and the text to insert.</summary>
    public interface ICodeCompletionProvider
    {
        int Count { get; }
        object this[int index] { get; }
        object Images { get; set; }
        int SelIndex { get; set; }
        string GetText(int index);
        string GetDescription(int index);
        void Sort();
        int GetImageIndex(int index);
        bool ColumnVisible(int index);
        event EventHandler ClosePopup;
    }

    public class ListMember : IListMember
    {
        public ListMember() { }
        public ListMember(string name) { Name = name; }
        public string Name { get; set; }
        public virtual string Description { get; set; }
        public string Qualifier { get; set; }
        public string ParamText { get; set; }
        string displayText;
        public virtual string DisplayText { get { return displayText ?? (string.IsNullOrEmpty(ParamText) ? Name : Name + ParamText); } set { displayText = value; } }
        public IList Params { get; } = new ArrayList();
        public IParameterMember[] Parameters { get; set; }
        public int Overloads { get; set; }
        public int CurrentParamIndex { get; set; }
        public virtual string DataType { get; set; }
        public virtual string GetParamText() { return GetParamText(false); }
        public virtual string GetParamText(bool useFormatting) { return ParamText; }
        public int ImageIndex { get; set; } = -1;
        public object Data { get; set; }
        public override string ToString() { return Name; }
    }

    /// <summary>A list of members for the completion box, kept sorted by name when asked.</summary>
    public class ListMembers : ArrayList, IListMembers
    {
        public new IListMember this[int index] { get { return (IListMember)base[index]; } set { base[index] = value; } }
        public object GetListMember(int index) { return base[index]; }
        public bool UseIndent { get; set; } = true;
        public bool UseHtmlFormatting { get; set; } = true;
        public int SelIndex { get; set; } = -1;
        public object Images { get; set; }
        public bool ShowDescriptions { get; set; }
        public bool ShowHints { get; set; } = true;
        public IListMember AddMember() { ListMember m = CreateMember(); Add(m); return m; }
        protected virtual ListMember CreateMember() { return new ListMember(); }
        public virtual string GetText(int index) { return this[index].Name; }
        public virtual string GetDescription(int index) { return this[index].Description; }
        public virtual int GetImageIndex(int index) { return this[index].ImageIndex; }
        public virtual bool ColumnVisible(int index) { return true; }
        public virtual string[] Strings { get { string[] a = new string[Count]; for (int i = 0; i < Count; i++) a[i] = GetText(i); return a; } }
        public void SortByName() { Sort(new NameComparer()); }
        sealed class NameComparer : IComparer { public int Compare(object x, object y) { return string.Compare(((IListMember)x).Name, ((IListMember)y).Name, StringComparison.OrdinalIgnoreCase); } }
        public event EventHandler ClosePopup;
        protected void OnClosePopup() { ClosePopup?.Invoke(this, EventArgs.Empty); }
    }

    public class ParameterMember : IParameterMember
    {
        public string Name { get; set; }
        string text;
        /// <summary>The text the parameter list shows (the name when none is set).</summary>
        public string Text { get { return text ?? Name; } set { text = value; } }
        public string Description { get; set; }
        public string DataType { get; set; }
        public string Qualifier { get; set; }
    }

    public class ParameterInfo : ArrayList, IParameterInfo
    {
        public int SelIndex { get; set; }
        public object Images { get; set; }
        public int CurrentParamIndex { get; set; }
        public int ParamCount { get { return Count; } }
        public object GetListMember(int index) { return this[index]; }
        public virtual string GetText(int index) { return ((IParameterMember)this[index]).Name; }
        public virtual string GetDescription(int index) { return ((IParameterMember)this[index]).Description; }
        public virtual int GetImageIndex(int index) { return -1; }
        public virtual bool ColumnVisible(int index) { return true; }
        public virtual string GetColumnText(int index, int column) { return GetText(index); }
        public event EventHandler ClosePopup;
        protected void OnClosePopup() { ClosePopup?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>A quick-info provider: lines of text shown in a hint.</summary>
    public class QuickInfo : ArrayList, ICodeCompletionProvider
    {
        public object Images { get; set; }
        public string Text { get { return Count > 0 ? GetText(0) : ""; } set { Clear(); Add(value); } }
        public int SelIndex { get; set; }
        public virtual string GetText(int index) { return Convert.ToString(this[index]); }
        public virtual string GetDescription(int index) { return null; }
        public virtual int GetImageIndex(int index) { return -1; }
        public virtual bool ColumnVisible(int index) { return true; }
        public event EventHandler ClosePopup;
        protected void OnClosePopup() { ClosePopup?.Invoke(this, EventArgs.Empty); }
    }

    public interface ICodeCompletionRepository
    {
        ICodeCompletionProvider GetProvider(CodeCompletionType type, string text, Point position);
    }
    public class CodeCompletionRepository : ICodeCompletionRepository
    {
        public CodeCompletionRepository() { }
        public CodeCompletionRepository(bool caseSensitive, ICodeSnippetsProvider snippets) { CaseSensitive = caseSensitive; Snippets = snippets; }
        public bool CaseSensitive { get; set; }
        public ICodeSnippetsProvider Snippets { get; set; }
        public virtual ICodeSnippetsProvider GetCodeSnippets(string language) { return Snippets; }
        /// <summary>The type of the member named at a position (null: unknown); name, position and end are moved to it.</summary>
        public virtual object GetMemberType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out StaticScope scope) { scope = StaticScope.NotSet; return null; }
        public virtual object GetSpecialMemberType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out StaticScope scope) { scope = StaticScope.NotSet; return null; }
        public virtual object GetMethodType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out int paramIndex, out int paramCount, out StaticScope scope)
        { paramIndex = paramCount = 0; scope = StaticScope.NotSet; return null; }
        /// <summary>Adds the members of a type to a member list.</summary>
        public virtual void FillMembers(ISyntaxNode node, Point position, IListMembers members, object member, string name, StaticScope scope, ref int selIndex) { }
        public virtual void FillMember(IListMembers members, object member, string name, int paramIndex, StaticScope scope) { }
        public virtual ICodeCompletionProvider GetProvider(CodeCompletionType type, string text, Point position) { return null; }
    }

    /// <summary>What a completion request asks for and what the parser answers (a provider to show).</summary>
    public class CodeCompletionArgs : EventArgs
    {
        public CodeCompletionType CompletionType { get; set; }
        public Point StartPosition { get; set; }
        public Point EndPosition { get; set; }
        public Point DisplayPosition { get; set; }
        public char KeyChar { get; set; }
        public ICodeCompletionProvider Provider { get; set; }
        public bool NeedShow { get; set; }
        public bool ToolTip { get; set; }
        public int Interval { get; set; } = SyntaxConsts.DefaultCompletionDelay;
        public bool Handled { get; set; }
        public bool NeedReparse { get; set; }
        public void Init(CodeCompletionType type, Point position) { CompletionType = type; StartPosition = position; Provider = null; NeedShow = false; }
    }
    public delegate void CodeCompletionEvent(object sender, CodeCompletionArgs e);

    public class ClosingEventArgs : EventArgs
    {
        public ClosingEventArgs(bool accepted, ICodeCompletionProvider provider, int index) { Accepted = accepted; Provider = provider; SelIndex = index; }
        public bool Accepted { get; set; }
        public ICodeCompletionProvider Provider { get; set; }
        public string Text { get; set; }
        public int SelIndex { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void ClosingEvent(object sender, ClosingEventArgs e);
}
