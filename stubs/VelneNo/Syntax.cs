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
        public const int DefaultCompletionDelay = 500;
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
        public virtual ISyntaxNode[] Childs
        {
            get { if (childs == null) return new ISyntaxNode[0]; ISyntaxNode[] a = new ISyntaxNode[childs.Count]; childs.CopyTo(a); return a; }
            set { if (childs == null) childs = new SyntaxNodes(); childs.Clear(); if (value != null) foreach (ISyntaxNode n in value) AddChild(n); }
        }
        public virtual ISyntaxNode AddChild() { SyntaxNode n = new SyntaxNode(); AddChild(n); return n; }
        public virtual int AddChild(ISyntaxNode node) { if (childs == null) childs = new SyntaxNodes(); node.Parent = this; return childs.Add(node); }
        public virtual void AddChildren(ISyntaxNodes nodes) { foreach (ISyntaxNode n in nodes) AddChild(n); }
        public void Clear() { childs?.Clear(); }
        /// <summary>The deepest node under this one whose range holds the position (comparer: orders positions).</summary>
        public virtual ISyntaxNode FindNode(Point position, IComparer comparer)
        {
            ISyntaxNode found = this;
            foreach (ISyntaxNode c in Childs)
                if (Cmp(comparer, position, c.Range.StartPoint) >= 0 && (c.Range.EndPoint == c.Range.StartPoint || Cmp(comparer, position, c.Range.EndPoint) <= 0))
                    found = c is SyntaxNode ? ((SyntaxNode)c).FindNode(position, comparer) : c;
            return found;
        }
        static int Cmp(IComparer comparer, Point a, Point b) { return comparer != null ? comparer.Compare(a, b) : Common.Range.Compare(a, b); }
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
        readonly Stack states = new Stack();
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
        public void RegisterLexerProc(int state, LexerProc proc) { lexerProcs[state] = proc; }
        public void RegisterLexerProc(int state, char[] chars, LexerProc proc) { foreach (char c in chars) lexerProcs[state + ":" + c] = proc; }
        protected virtual void InitLexer() { }
        protected virtual void InitStyles() { }
        protected virtual int GetLexerStyle(int token) { return -1; }
        protected virtual void LexSpace() { }
        public virtual string GetSingleLineComment() { return "--"; }
        public virtual int ParseText(int state, int line, string str, ref short[] colorData) { return state; }
        /// <summary>Keeps the reading position (and the given tag) to come back to with RestoreState.</summary>
        public void SaveState() { SaveState(null); }
        public void SaveState(object tag) { states.Push(new object[] { CurrentPosition, tag }); }
        public void RestoreState() { if (states.Count == 0) return; Point p = (Point)((object[])states.Pop())[0]; Reset(p.Y, p.X, 0); }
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
        public virtual void ReparseText() { SyntaxTree.Clear(); OnTextReparsed(); }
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
        public string TokenString { get; protected set; } = "";
        public Point TokenPosition { get; protected set; }
        public virtual int ParseText(int state, int line, string text, ref int pos, ref int length, ref int token) { pos = text.Length; length = 0; token = -1; return state; }
        public virtual void ResetDefaultState() { }
        public virtual void Reset(int line, int pos, int state)
        {
            lineIndex = line; currentPos = pos; State = state;
            source = Strings != null && line >= 0 && line < Strings.Count ? Strings[line] : "";
        }
        protected LexerProc GetLexerProc(int state) { return lexerProcs[state] as LexerProc; }
        /// <summary>Reads a number at the reading position; returns its token id (1).</summary>
        protected int LexNum()
        {
            tokenPos = currentPos;
            while (currentPos < source.Length && (char.IsDigit(source[currentPos]) || source[currentPos] == '.')) currentPos++;
            TokenString = source.Substring(tokenPos, currentPos - tokenPos); TokenPosition = new Point(tokenPos, lineIndex);
            return Token = 1;
        }
        /// <summary>Reads an identifier at the reading position; returns its token id (0).</summary>
        protected int LexIdent()
        {
            tokenPos = currentPos;
            while (currentPos < source.Length && (char.IsLetterOrDigit(source[currentPos]) || source[currentPos] == '_' || source[currentPos] == '$' || source[currentPos] == '#')) currentPos++;
            TokenString = source.Substring(tokenPos, currentPos - tokenPos); TokenPosition = new Point(tokenPos, lineIndex);
            return Token = 0;
        }
        /// <summary>Reads the next word (or one delimiter character) from the current position; -1 at the end.</summary>
        public virtual int NextToken()
        {
            if (Strings == null) return -1;
            while (lineIndex < Strings.Count)
            {
                source = Strings[lineIndex];
                IWordBreak wb = Strings as IWordBreak;
                while (currentPos < source.Length && char.IsWhiteSpace(source[currentPos])) currentPos++;
                if (currentPos < source.Length)
                {
                    tokenPos = currentPos;
                    if (IsDelim(wb, source[currentPos])) currentPos++; else while (currentPos < source.Length && !IsDelim(wb, source[currentPos])) currentPos++;
                    TokenString = source.Substring(tokenPos, currentPos - tokenPos);
                    TokenPosition = new Point(tokenPos, lineIndex);
                    return Token = 0;
                }
                lineIndex++; currentPos = 0;
            }
            TokenString = "";
            return Token = -1;
        }
        static bool IsDelim(IWordBreak wb, char c) { return wb != null ? wb.IsDelimiter(c) : char.IsWhiteSpace(c) || char.IsPunctuation(c) || char.IsSymbol(c); }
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
        public new IListMember this[int index] { get { return (IListMember)base[index]; } }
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
        public string Text { get { return Name; } set { Name = value; } }
        public string Description { get; set; }
    }

    public class ParameterInfo : ArrayList, IParameterInfo
    {
        public int SelIndex { get; set; }
        public object Images { get; set; }
        public int CurrentParamIndex { get; set; }
        public int ParamCount { get { return Count; } }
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
