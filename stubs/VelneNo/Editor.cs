// Stand-in for VelneNo.Editor of the VelneNo syntax-editor library (not to be had here): a text source that holds the
// lines and the caret, an editor control that shows them in a Windows Forms TextBox and raises the change and position
// events, its selection, bookmarks, outlining, exporters and the code-completion popup windows.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Syntax;

namespace VelneNo.Editor
{
    [Flags] public enum NotifyState { None = 0, PositionChanged = 1, TextChanged = 2, SyntaxChanged = 4, BookMarkChanged = 8, SelectionChanged = 16, ModifiedChanged = 32, OverWriteChanged = 64, Edit = 128 }
    [Flags] public enum OutlineOptions { None = 0, DrawLines = 1, DrawButtons = 2, ShowHints = 4 }
    [Flags] public enum BracesOptions { None = 0, Highlight = 1, HighlightBounds = 2 }
    public enum AllowedSelectionMode { Stream, Block, Both }
    [Flags] public enum SelectionOptions { None = 0, WordSelect = 1, DisableSelection = 2, DrawBorder = 4, HideSelection = 8 }
    [Flags] public enum NavigateOptions { None = 0, BeyondEol = 1, BeyondEof = 2 }
    [Flags] public enum CodeCompletionFlags { None = 0, AcceptOnTab = 1, AcceptOnEnter = 2, CloseOnMouseLeave = 4, CloseOnLostFocus = 8 }
    [Flags] public enum SearchOptions { None = 0, CaseSensitive = 1, WholeWordsOnly = 2, RegularExpressions = 4, BackwardSearch = 8, SelectionOnly = 16, CycledSearch = 32, SearchHiddenText = 64, EntireScope = 128 }
    [Flags] public enum LineStyleOptions { None = 0, HideCursor = 1, BeyondEol = 2 }
    public enum UndoOperation { None, Insert, Delete, Break, UnBreak, Replace, Indent, Outline }
    [Flags] public enum UndoFlags { None = 0, Group = 1, Changed = 2 }
    public enum DrawStage { Before, After }
    [Flags] public enum DrawState { None = 0, Control = 1, Text = 2, Gutter = 4, Margin = 8, LineNumber = 16, Outline = 32, Selection = 64 }
    public enum ExportFormat { Text, Rtf, Html, Xml }
    public enum SelectionType { None, Stream, Block }
    [Flags] public enum UndoOptions { None = 0, AllowUndo = 1, GroupUndo = 2, UndoAfterSave = 4 }

    /// <summary>A style of whole lines (breakpoints, bookmarks): colours and a gutter image.</summary>
    public class LineStyle
    {
        public LineStyle(string name, Color foreColor, Color backColor, Color frameColor, int imageIndex, LineStyleOptions options)
        { Name = name; ForeColor = foreColor; BackColor = backColor; FrameColor = frameColor; ImageIndex = imageIndex; Options = options; }
        public string Name { get; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color FrameColor { get; set; }
        public Color PenColor { get; set; }
        public int ImageIndex { get; set; }
        public LineStyleOptions Options { get; set; }
    }
    public class LineStyles : ArrayList
    {
        public new LineStyle this[int index] { get { return (LineStyle)base[index]; } }
        public int AddLineStyle(string name, Color foreColor, Color backColor, Color frameColor, int imageIndex, LineStyleOptions options)
        { return Add(new LineStyle(name, foreColor, backColor, frameColor, imageIndex, options)); }
        public int IndexOfName(string name) { for (int i = 0; i < Count; i++) if (this[i].Name == name) return i; return -1; }
    }

    /// <summary>A line style put on one line of the text (the index of a style of the editor's LinesStyles).</summary>
    public class LStyle
    {
        public LStyle(int line, int pos, int index, int priority, object data) { Line = line; Pos = pos; Index = index; Priority = priority; Data = data; }
        public int Line { get; set; }
        public int Pos { get; set; }
        public int Index { get; set; }
        public int Priority { get; set; }
        public object Data { get; set; }
    }
    /// <summary>The line styles set on lines of a text source.</summary>
    public class LineStyleList : ArrayList
    {
        public void GetLineStyles(int line, IList result) { foreach (LStyle s in this) if (s.Line == line) result.Add(s); }
    }

    /// <summary>The snippet fields (ranges) of the code snippet being filled in.</summary>
    public class CodeSnippetRanges : ArrayList
    {
        public bool FindSnippet(Point position, bool exact, out int index)
        {
            for (index = 0; index < Count; index++) { Range r = (Range)this[index]; if (exact ? r.StartPoint == position : r.Contains(position)) return true; }
            index = -1;
            return false;
        }
        public bool IsFirstSnippet(int index) { return index <= 0; }
        public int GetNextSnippet(int index) { return Count == 0 ? -1 : (index + 1) % Count; }
        public int GetPrevSnippet(int index) { return Count == 0 ? -1 : (index - 1 + Count) % Count; }
    }

    public class PageHeader
    {
        public string LeftText { get; set; }
        public string CenterText { get; set; }
        public string RightText { get; set; }
    }

    /// <summary>Printing of an editor's text: a header line, then the lines, page by page.</summary>
    public class PrintingInfo
    {
        readonly SyntaxEdit owner;
        readonly System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument();
        int next;
        internal PrintingInfo(SyntaxEdit owner)
        {
            this.owner = owner;
            document.BeginPrint += delegate { next = 0; };
            document.PrintPage += delegate (object s, System.Drawing.Printing.PrintPageEventArgs e)
            {
                Font f = owner.Font;
                float y = e.MarginBounds.Top, h = f.GetHeight(e.Graphics);
                if (Header != null) { e.Graphics.DrawString(Header.CenterText ?? "", f, Brushes.Black, e.MarginBounds.Left, y); y += 2 * h; }
                while (next < owner.Lines.Count && y + h <= e.MarginBounds.Bottom) { e.Graphics.DrawString(owner.Lines[next++], f, Brushes.Black, e.MarginBounds.Left, y); y += h; }
                e.HasMorePages = next < owner.Lines.Count;
            };
        }
        public PageHeader Header { get; set; }
        public PageHeader Footer { get; set; }
        public DialogResult ExecutePrintDialog() { using (PrintDialog d = new PrintDialog { Document = document }) return d.ShowDialog(owner); }
        public DialogResult ExecutePrintPreviewDialog() { using (PrintPreviewDialog d = new PrintPreviewDialog { Document = document }) return d.ShowDialog(owner); }
        public void Print() { document.Print(); }
    }

    public class GutterInfo
    {
        public bool Visible { get; set; } = true;
        public Rectangle Rect { get; set; } = new Rectangle(0, 0, 0, 0);
        public int Width { get; set; }
    }
    public class BracesInfo { public BracesOptions BracesOptions { get; set; } }
    public class ScrollInfo
    {
        public int WindowOriginX { get; set; }
        public int WindowOriginY { get; set; }
        public event EventHandler VerticalScroll;
        public event EventHandler HorizontalScroll;
        internal void OnVertical() { VerticalScroll?.Invoke(this, EventArgs.Empty); }
        internal void OnHorizontal() { HorizontalScroll?.Invoke(this, EventArgs.Empty); }
    }
    /// <summary>Maps text positions to display positions (the same here: no folded or wrapped lines).</summary>
    public class DisplayLines
    {
        public Point PointToDisplayPoint(int x, int y) { return new Point(x, y); }
        public Point PointToDisplayPoint(Point p) { return p; }
        public Point DisplayPointToPoint(int x, int y) { return new Point(x, y); }
        public Point DisplayPointToPoint(Point p) { return p; }
    }

    public struct DrawInfo
    {
        public int Char;
        public int Line;
        public int Position;
        public string Text;
        public int Style;
    }

    public static class EditConsts
    {
        public static readonly char[] DefaultDelimiters = " \t.,;:()[]{}<>=+-*/%!&|^~?\"'".ToCharArray();
        public static readonly Color DefaultInfoBackColor = SystemColors.Info;
        public static char EolSymbol = '\u00B6';
        public static char EofSymbol = '\u00A4';
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(Point oldPosition, Point position) : this(oldPosition, position, 0, 0, UpdateReason.None) { }
        public PositionChangedEventArgs(Point oldPosition, Point position, int deltaX, int deltaY, UpdateReason reason)
        { OldPosition = oldPosition; Position = position; DeltaX = deltaX; DeltaY = deltaY; Reason = reason; }
        public Point OldPosition { get; }
        public Point Position { get; }
        public int DeltaX { get; }
        public int DeltaY { get; }
        public UpdateReason Reason { get; }
    }
    public class NotifyEventArgs : EventArgs
    {
        public NotifyEventArgs(NotifyState state) { State = state; }
        public NotifyState State { get; }
    }
    public delegate void NotifyEvent(object sender, NotifyEventArgs e);
    public delegate void CustomDrawEvent(object sender, CustomDrawEventArgs e);

    public interface IBookMark
    {
        int Line { get; set; }
        int Pos { get; set; }
        int Index { get; set; }
        void Assign(IBookMark source);
    }
    public interface IBookMarkEx : IBookMark { string Name { get; set; } string Description { get; set; } string Url { get; set; } }
    public interface IBookMarks : IList
    {
        void GotoNextBookMark();
        void GotoPrevBookMark();
        void ToggleBookMark();
        void ClearAllBookMarks();
        void SetBookMark(Point position, int index);
        IBookMark FindByIndex(int index);
        void ClearBookMark(int index);
    }
    public class BookMark : IBookMark
    {
        public BookMark() { }
        public BookMark(int line, int pos, int index) { Line = line; Pos = pos; Index = index; }
        public int Line { get; set; }
        public int Pos { get; set; }
        public int Index { get; set; }
        public virtual void Assign(IBookMark source) { Line = source.Line; Pos = source.Pos; Index = source.Index; }
    }
    public class BookMarks : ArrayList, IBookMarks
    {
        internal TextSource Source;
        public void ClearAllBookMarks() { Clear(); }
        /// <summary>Moves the caret to the next bookmark below it (wrapping to the first).</summary>
        public void GotoNextBookMark() { Goto(1); }
        public void GotoPrevBookMark() { Goto(-1); }
        /// <summary>Takes away the bookmark on the caret's line, or sets one there (under the first free index).</summary>
        public void ToggleBookMark()
        {
            Point p = Source.Position;
            foreach (IBookMark b in this) if (b.Line == p.Y) { Remove(b); return; }
            int index = 0;
            while (FindByIndex(index) != null) index++;
            SetBookMark(p, index);
        }
        void Goto(int dir)
        {
            if (Source == null || Count == 0) return;
            ArrayList l = new ArrayList(this);
            l.Sort(new LineComparer());
            if (dir < 0) l.Reverse();
            Point p = Source.Position;
            foreach (IBookMark b in l) if (dir > 0 ? b.Line > p.Y : b.Line < p.Y) { Source.Position = new Point(b.Pos, b.Line); return; }
            IBookMark first = (IBookMark)l[0];
            Source.Position = new Point(first.Pos, first.Line);
        }
        sealed class LineComparer : IComparer { public int Compare(object x, object y) { return ((IBookMark)x).Line.CompareTo(((IBookMark)y).Line); } }
        public IBookMark FindByIndex(int index) { foreach (IBookMark b in this) if (b.Index == index) return b; return null; }
        public void ClearBookMark(int index) { IBookMark b = FindByIndex(index); if (b != null) Remove(b); }
        public void SetBookMark(Point position, int index) { ClearBookMark(index); Add(new BookMark(position.Y, position.X, index)); }
    }

    public class OutRange : OutlineRange
    {
        public OutRange(OutlineList owner, Point startPt, Point endPt, int level, string text) : base(startPt, endPt, level, text) { Owner = owner; }
        public OutlineList Owner { get; }
        public bool Collapsed { get; set; }
    }
    public class OutlineList : SortList { }

    /// <summary>Outlining of an editor: ranges that can be collapsed.</summary>
    public class Outlining
    {
        public OutlineOptions OutlineOptions { get; set; } = OutlineOptions.DrawLines | OutlineOptions.DrawButtons;
        public bool AllowOutlining { get; set; }
        public OutlineList Ranges { get; } = new OutlineList();
        public Color OutlineColor { get; set; } = SystemColors.ControlDark;
        public bool IsCollapsed(int line) { foreach (OutRange r in Ranges) if (r.StartPoint.Y == line) return r.Collapsed; return false; }
        public void ToggleOutlining() { foreach (OutRange r in Ranges) r.Collapsed = !r.Collapsed; }
        public IOutlineRange Outline(Point start, Point end, int level, string text) { OutRange r = new OutRange(Ranges, start, end, level, text); Ranges.Add(r); return r; }
        public void UnOutline() { Ranges.Clear(); }
        public void Collapse(int line) { foreach (OutRange r in Ranges) if (r.StartPoint.Y == line) r.Collapsed = true; }
        public void Expand(int line) { foreach (OutRange r in Ranges) if (r.StartPoint.Y == line) r.Collapsed = false; }
    }

    /// <summary>Writes the lines in one format (escaped text in a small document).</summary>
    public abstract class FmtExporter
    {
        public void Write(ISyntaxEdit owner, ISyntaxStrings lines, TextWriter writer)
        {
            WriteHeader(writer);
            for (int i = 0; i < lines.Count; i++) WriteLine(writer, lines[i]);
            WriteFooter(writer);
        }
        protected abstract void WriteHeader(TextWriter w);
        protected abstract void WriteLine(TextWriter w, string line);
        protected abstract void WriteFooter(TextWriter w);
    }
    public class RtfExporter : FmtExporter
    {
        protected override void WriteHeader(TextWriter w) { w.WriteLine(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Courier New;}}\f0"); }
        protected override void WriteLine(TextWriter w, string line) { w.WriteLine(line.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}") + @"\par"); }
        protected override void WriteFooter(TextWriter w) { w.WriteLine("}"); }
    }
    public class HtmlExporter : FmtExporter
    {
        protected override void WriteHeader(TextWriter w) { w.WriteLine("<html><body><pre>"); }
        protected override void WriteLine(TextWriter w, string line) { w.WriteLine(SecurityElement.Escape(line)); }
        protected override void WriteFooter(TextWriter w) { w.WriteLine("</pre></body></html>"); }
    }
    public class XmlExporter : FmtExporter
    {
        protected override void WriteHeader(TextWriter w) { w.WriteLine("<?xml version=\"1.0\"?><lines>"); }
        protected override void WriteLine(TextWriter w, string line) { w.WriteLine("<line>" + SecurityElement.Escape(line) + "</line>"); }
        protected override void WriteFooter(TextWriter w) { w.WriteLine("</lines>"); }
    }
    /// <summary>Reads a document of one format back into the editor's text.</summary>
    public abstract class FmtImporter
    {
        public void Read(ISyntaxEdit owner, TextReader reader, object options) { owner.Lines.Text = ToText(reader.ReadToEnd()); }
        protected abstract string ToText(string document);
    }
    public class RtfImporter : FmtImporter
    {
        protected override string ToText(string document) { using (RichTextBox b = new RichTextBox()) { b.Rtf = document; return b.Text; } }
    }
    public class HtmlImporter : FmtImporter
    {
        protected override string ToText(string document) { return System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(document, "<[^>]*>", "")).Trim('\r', '\n'); }
    }
    public class XmlImporter : FmtImporter
    {
        protected override string ToText(string document)
        {
            System.Xml.XmlDocument d = new System.Xml.XmlDocument();
            d.LoadXml(document);
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
            foreach (System.Xml.XmlNode n in d.DocumentElement.ChildNodes) lines.Add(n.InnerText);
            return string.Join(Environment.NewLine, lines.ToArray());
        }
    }

    public interface ISourceNotify
    {
        void LinesChanged(int first, int last);
        void BeginUpdate(UpdateReason reason);
        void EndUpdate();
        void Notify();
        void AddNotifier(INotifier sender);
        void RemoveNotifier(INotifier sender);
    }


    public interface ITextSource : ISourceNotify
    {
        ISyntaxStrings Lines { get; }
        string Text { get; set; }
        Point Position { get; set; }
        bool Modified { get; set; }
        bool ReadOnly { get; set; }
        NotifyState State { get; set; }
        LineStyleList LineStyles { get; }
    }

    /// <summary>The text of one or more editors: its lines, caret position, modified flag and the parser over it.</summary>
    public class TextSource : Component, ITextSource
    {
        readonly StringList lines = new StringList();
        readonly ArrayList notifiers = new ArrayList();
        int updateCount;
        Point position;
        public TextSource() { BookMarks = new BookMarks { Source = this }; lines.Changed += delegate { fmtPending = true; if (updateCount == 0) { Reparse(); OnTextChanged(); } }; }
        public TextSource(IContainer container) : this() { container?.Add(this); }
        public ISyntaxStrings Lines { get { return lines; } }
        public string Text { get { return lines.Text; } set { lines.Text = value; } }
        public Point Position
        {
            get { return position; }
            set
            {
                if (position == value) return;
                Point old = position; position = value; State |= NotifyState.PositionChanged;
                PositionChangedEventArgs e = new PositionChangedEventArgs(old, value);
                PositionChanged?.Invoke(this, e);
                foreach (INotifier n in notifiers.ToArray()) n.Notification(this, e);
                Notify();
            }
        }
        public bool Modified { get; set; }
        public bool ReadOnly { get; set; }
        public NotifyState State { get; set; }
        Syntax.ISyntaxParser lexer;
        /// <summary>The parser over the text: it reads these lines; when it is set and when the text changes, each line gets
        /// its colours (ColorData: the lexer style of each character) and the parser its tree.</summary>
        public Syntax.ISyntaxParser Lexer { get { return lexer; } set { lexer = value; if (lexer != null) lexer.Strings = lines; Reparse(); } }
        public Syntax.ISyntaxParser Parser { get { return Lexer; } set { Lexer = value; } }
        void Reparse()
        {
            Syntax.Parser p = lexer as Syntax.Parser;
            if (p == null) return;
            int state = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                short[] data = lines.GetItem(i).ColorData;
                state = p.ParseText(state, i, lines[i], ref data);
                lines.GetItem(i).ColorData = data;
            }
            p.ReparseText();
        }
        public ISyntaxEdit ActiveEdit { get; set; }
        public IBookMarks BookMarks { get; }
        public LineStyleList LineStyles { get; } = new LineStyleList();
        public CodeSnippetRanges CodeSnippets { get; } = new CodeSnippetRanges();
        public IList Edits { get; } = new ArrayList();
        public UndoOptions UndoOptions { get; set; } = UndoOptions.AllowUndo;
        public void LinesChanged(int first, int last) { State |= NotifyState.TextChanged; Notify(); }
        /// <summary>Whether the parser asks for code completion (its options allow it).</summary>
        public bool NeedCodeCompletion() { return Lexer != null && (Lexer.Options & SyntaxOptions.CodeCompletion) != 0; }
        /// <summary>Whether a reformat was pending (text changed since the last one); clears it.</summary>
        public bool EndFmtTimer() { bool pending = fmtPending; fmtPending = false; return pending; }
        bool fmtPending;
        public void DoFormatText() { FormatText(); }
        public void UnhighlightCodeSnippets() { CodeSnippets.Clear(); }
        public void Undo() { (ActiveEdit as SyntaxEdit)?.Undo(); }
        public void Redo() { }
        public bool CanUndo() { SyntaxEdit e = ActiveEdit as SyntaxEdit; return e != null && e.CanUndo(); }
        public bool CanRedo() { return false; }
        public int UpdateCount { get { return updateCount; } }
        public event PositionChangedEventHandler PositionChanged;
        public event EventHandler TextChanged;
        public event NotifyEvent StateChanged;
        public virtual bool IsLineReadonly(int line) { return ReadOnly; }
        public virtual void FormatText() { Lexer?.ReparseText(); }
        public void BeginUpdate(UpdateReason reason) { updateCount++; }
        public void BeginUpdate() { BeginUpdate(UpdateReason.Other); }
        public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) { Reparse(); OnTextChanged(); Notify(); } }
        protected virtual void OnTextChanged() { Modified = true; State |= NotifyState.TextChanged; TextChanged?.Invoke(this, EventArgs.Empty); }
        public void Notify()
        {
            if (updateCount > 0) return;
            NotifyEventArgs e = new NotifyEventArgs(State);
            StateChanged?.Invoke(this, e);
            foreach (INotifier n in notifiers.ToArray()) n.Notification(this, e);
            State = NotifyState.None;
        }
        public void AddNotifier(INotifier sender) { if (!notifiers.Contains(sender)) notifiers.Add(sender); }
        public void RemoveNotifier(INotifier sender) { notifiers.Remove(sender); }
        public void LoadFile(string fileName) { lines.LoadFile(fileName); Modified = false; }
        public void SaveFile(string fileName) { lines.SaveFile(fileName); Modified = false; }
        public Point AbsolutePositionToTextPoint(int offset) { return lines.AbsolutePositionToTextPoint(offset); }
        public int TextPointToAbsolutePosition(Point p) { return lines.TextPointToAbsolute(p); }
    }
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

    /// <summary>The selected text of an editor.</summary>
    public class Selection
    {
        readonly SyntaxEdit owner;
        internal Selection(SyntaxEdit owner) { this.owner = owner; }
        TextBox Box { get { return owner.Box; } }
        public SelectionOptions Options { get; set; }
        public AllowedSelectionMode AllowedSelectionMode { get; set; }
        public int SelectionStart { get { return Box.SelectionStart; } set { Box.SelectionStart = value; } }
        public int SelectionLength { get { return Box.SelectionLength; } set { Box.SelectionLength = value; } }
        public string SelectedText { get { return Box.SelectedText; } set { Box.SelectedText = value ?? ""; } }
        public bool IsEmpty { get { return Box.SelectionLength == 0; } }
        /// <summary>The selection as a rectangle: Location is the start (column, line), Size reaches the end.</summary>
        public Rectangle SelectionRect
        {
            get
            {
                Point a = owner.Source.AbsolutePositionToTextPoint(Box.SelectionStart), b = owner.Source.AbsolutePositionToTextPoint(Box.SelectionStart + Box.SelectionLength);
                return new Rectangle(a.X, a.Y, b.X - a.X, b.Y - a.Y);
            }
            set { SetSelection(SelectionType.Stream, value.Location, new Point(value.Right, value.Bottom)); }
        }
        public bool CanCopy() { return !IsEmpty; }
        public bool CanCut() { return !IsEmpty && !owner.ReadOnly; }
        public bool CanPaste() { return !owner.ReadOnly && Clipboard.ContainsText(); }
        public void UpperCase() { if (!IsEmpty) ReplaceKeep(SelectedText.ToUpper()); }
        public void LowerCase() { if (!IsEmpty) ReplaceKeep(SelectedText.ToLower()); }
        void ReplaceKeep(string s) { int st = SelectionStart; SelectedText = s; Box.Select(st, s.Length); }
        /// <summary>Indents (or un-indents) the selected lines by one tab.</summary>
        public void Indent() { EachLine(l => "\t" + l); }
        public void UnIndent() { EachLine(l => l.StartsWith("\t") ? l.Substring(1) : l.StartsWith("    ") ? l.Substring(4) : l.TrimStart(' ')); }
        public void CommentSelection() { EachLine(l => "--" + l); }
        public void UncommentSelection() { EachLine(l => l.TrimStart().StartsWith("--") ? l.Remove(l.IndexOf("--", StringComparison.Ordinal), 2) : l); }
        void EachLine(Func<string, string> f)
        {
            Rectangle r = SelectionRect;
            int last = r.Bottom > r.Top && owner.Source.AbsolutePositionToTextPoint(Box.SelectionStart + Box.SelectionLength).X == 0 ? r.Bottom - 1 : r.Bottom;
            owner.Source.BeginUpdate(UpdateReason.Other);
            try { for (int y = r.Top; y <= last && y < owner.Lines.Count; y++) owner.Lines[y] = f(owner.Lines[y]); }
            finally { owner.Source.EndUpdate(); }
        }
        public void SelectLineEnd() { Point p = owner.Position; SetSelection(SelectionType.Stream, p, new Point(owner.Lines.LineLength(p.Y), p.Y)); }
        /// <summary>The selected columns of one line (false when the line is outside the selection).</summary>
        public bool GetSelectionForLine(int line, out int start, out int end)
        {
            Rectangle r = SelectionRect;
            start = end = 0;
            if (IsEmpty || line < r.Top || line > r.Bottom) return false;
            start = line == r.Top ? r.Left : 0;
            end = line == r.Bottom ? r.Left + r.Width : owner.Lines.LineLength(line);
            return true;
        }
        public void SetSelection(SelectionType mode, Point start, Point end)
        {
            int s = owner.Source.TextPointToAbsolutePosition(start), e = owner.Source.TextPointToAbsolutePosition(end);
            Box.Select(Math.Min(s, e), Math.Abs(e - s));
        }
        public void SetSelection(SelectionType mode, Rectangle rect) { SelectionRect = rect; }
        public void Clear() { Box.SelectionLength = 0; }
        public void SelectAll() { Box.SelectAll(); }
        public void Copy() { Box.Copy(); }
        public void Cut() { Box.Cut(); }
        public void Paste() { Box.Paste(); }
        public void Delete() { Box.SelectedText = ""; }
        public void SelectWord() { }
    }

    public interface ISyntaxEdit
    {
        TextSource Source { get; set; }
        ISyntaxStrings Lines { get; }
        Point Position { get; set; }
        Selection Selection { get; }
        bool ReadOnly { get; set; }
        bool Modified { get; set; }
        string Text { get; set; }
        Outlining Outlining { get; }
        ICodeCompletionBox CodeCompletionBox { get; }
        ICodeCompletionHint CodeCompletionHint { get; }
    }

    /// <summary>The editor control: a TextBox over the lines of its text source; typing and caret moves update the source,
    /// and a code-completion character asks the parser (DoCodeCompletion) for a list to show.</summary>
    public class SyntaxEdit : Control, ISyntaxEdit
    {
        internal readonly TextBox Box = new TextBox { Multiline = true, WordWrap = false, ScrollBars = ScrollBars.Both, AcceptsTab = true, AcceptsReturn = true, Dock = DockStyle.Fill, HideSelection = false, Font = new Font(FontFamily.GenericMonospace, 9f) };
        TextSource source;
        bool syncing;
        ICodeCompletionBox box;
        ICodeCompletionHint hint;
        readonly EditNotifier notifier;
        public SyntaxEdit()
        {
            notifier = new EditNotifier(this);
            Selection = new Selection(this);
            Controls.Add(Box);
            Source = new TextSource();
            Box.TextChanged += delegate
            {
                if (syncing) return;
                syncing = true;
                try { source.Text = Box.Text; } finally { syncing = false; }
            };
            Box.KeyUp += delegate (object s, KeyEventArgs e) { UpdatePosition(); OnKeyUp(e); };
            Box.MouseUp += delegate (object s, MouseEventArgs e) { UpdatePosition(); OnMouseUp(e); };
            Box.KeyDown += delegate (object s, KeyEventArgs e)
            {
                OnKeyDown(e);
                if (!e.Handled && e.Control && e.KeyCode == Keys.Space) { ListMembers(new CodeCompletionArgs(), CodeCompletionType.CompleteWord); e.SuppressKeyPress = true; }
            };
            Box.KeyPress += delegate (object s, KeyPressEventArgs e) { OnKeyPress(e); if (!e.Handled) BeginInvokeKey(e.KeyChar); };
            Box.MouseDown += delegate (object s, MouseEventArgs e) { OnMouseDown(e); };
            Box.MouseMove += delegate (object s, MouseEventArgs e) { OnMouseMove(e); };
            Box.MouseLeave += delegate { OnMouseLeave(EventArgs.Empty); };
            Box.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
            Box.GotFocus += delegate { OnGotFocus(EventArgs.Empty); };
            Box.LostFocus += delegate { OnLostFocus(EventArgs.Empty); };
            Box.AllowDrop = true;
            Box.DragDrop += delegate (object s, DragEventArgs e) { DoEditorDragDrop(e); };
            InitLineStyles();
        }
        void BeginInvokeKey(char ch) { if (IsHandleCreated) BeginInvoke((MethodInvoker)delegate { UpdatePosition(); InternalProcessKey(ch); }); }
        public TextSource Source
        {
            get { return source; }
            set
            {
                if (value == null || source == value) return;
                if (source != null) { source.TextChanged -= OnSourceTextChanged; source.PositionChanged -= OnSourcePositionChanged; source.RemoveNotifier(notifier); }
                source = value;
                source.TextChanged += OnSourceTextChanged;
                source.PositionChanged += OnSourcePositionChanged;
                source.AddNotifier(notifier);
                source.ActiveEdit = this;
                OnSourceTextChanged(source, EventArgs.Empty);
            }
        }
        sealed class EditNotifier : INotifier
        {
            readonly SyntaxEdit owner;
            public EditNotifier(SyntaxEdit owner) { this.owner = owner; }
            public void Notification(object sender, EventArgs e)
            {
                NotifyEventArgs n = e as NotifyEventArgs;
                if (n != null) owner.OnSourceStateChanged(n.State, 0, owner.Lines.Count - 1);
            }
        }
        void OnSourceTextChanged(object sender, EventArgs e)
        {
            if (!syncing) { syncing = true; try { Box.Text = source.Text; } finally { syncing = false; } }
            OnTextChanged(EventArgs.Empty);
        }
        void OnSourcePositionChanged(object sender, PositionChangedEventArgs e)
        {
            int p = source.TextPointToAbsolutePosition(e.Position);
            if (Box.SelectionStart != p && Box.SelectionLength == 0) Box.SelectionStart = p;
        }
        void UpdatePosition() { source.Position = source.AbsolutePositionToTextPoint(Box.SelectionStart + Box.SelectionLength); }
        public ISyntaxStrings Lines { get { return source.Lines; } }
        public override string Text { get { return source.Text; } set { source.Text = value; } }
        public Point Position { get { return source.Position; } set { source.Position = value; } }
        public Point CaretPosition { get { return Position; } set { Position = value; } }
        public Selection Selection { get; }
        public Outlining Outlining { get; } = new Outlining();
        public bool ReadOnly { get { return source.ReadOnly; } set { source.ReadOnly = value; Box.ReadOnly = value; } }
        public bool Modified { get { return source.Modified; } set { source.Modified = value; } }
        public ISyntaxParser Lexer { get { return source.Lexer; } set { source.Lexer = value; } }
        public bool WordWrap { get { return Box.WordWrap; } set { Box.WordWrap = value; } }
        public EditBorderStyle BorderStyle { get; set; }
        public BracesOptions BracesOptions { get; set; }
        public NavigateOptions NavigateOptions { get; set; }
        public CodeCompletionFlags CodeCompletionFlags { get; set; }
        public IBookMarks BookMarks { get { return source.BookMarks; } }
        protected CodeCompletionArgs codeCompletionArgs = new CodeCompletionArgs();
        public LineStyles LinesStyles { get; } = new LineStyles();
        public GutterInfo Gutter { get; } = new GutterInfo();
        public BracesInfo Braces { get; } = new BracesInfo();
        public ScrollInfo Scroll { get; } = new ScrollInfo();
        public ScrollInfo Scrolling { get { return Scroll; } }
        public DisplayLines DisplayLines { get; } = new DisplayLines();
        public Rectangle ClientRect { get { return Box.ClientRectangle; } }
        public IPainter Painter { get { return new GraphicsPainter(Box.CreateGraphics(), Box.Font); } }
        public event EventHandler GutterClick;
        public event EventHandler SplitHorz;
        public event EventHandler SplitVert;
        protected void OnSplit(bool horz) { (horz ? SplitHorz : SplitVert)?.Invoke(this, EventArgs.Empty); }
        public SyntaxEdit HorzSplitEdit { get; set; }
        public SyntaxEdit VertSplitEdit { get; set; }
        PrintingInfo printing;
        public PrintingInfo Printing { get { return printing ?? (printing = new PrintingInfo(this)); } }
        public ISyntaxStrings Strings { get { return Lines; } }
        public void ShowGutter(bool visible) { Gutter.Visible = visible; }
        public void Append(string text) { Box.AppendText(text); }
        public void FormatText() { source.FormatText(); }
        public void MoveToLine(int line) { Position = new Point(0, Math.Max(0, Math.Min(line, Lines.Count - 1))); }
        public void DoSelectAll() { SelectAll(); }
        /// <summary>Extends the selection to whole lines.</summary>
        public void ExtendToLine()
        {
            Rectangle r = Selection.SelectionRect;
            Selection.SetSelection(SelectionType.Stream, new Point(0, r.Top), new Point(Lines.LineLength(r.Bottom), r.Bottom));
        }
        /// <summary>The word at the caret.</summary>
        public string GetTextAtCursor()
        {
            Point p = Position;
            if (p.Y >= Lines.Count) return "";
            string s = Lines[p.Y];
            int a = Math.Min(p.X, s.Length), b = a;
            while (a > 0 && !Lines.IsDelimiter(s, a - 1)) a--;
            while (b < s.Length && !Lines.IsDelimiter(s, b)) b++;
            return s.Substring(a, b - a);
        }
        public void ProcessKey(Keys key) { if (key == Keys.Delete) { if (Selection.IsEmpty) Box.Select(Box.SelectionStart, 1); Box.SelectedText = ""; } }
        public void ListMembers() { ListMembers(new CodeCompletionArgs(), CodeCompletionType.ListMembers); }
        public void CompleteWord() { ListMembers(new CodeCompletionArgs(), CodeCompletionType.CompleteWord); }
        public void ParameterInfo() { ListMembers(new CodeCompletionArgs(), CodeCompletionType.ParameterInfo); }
        public void CodeSnippets() { ListMembers(new CodeCompletionArgs(), CodeCompletionType.CodeSnippets); }
        public string SearchText { get; set; }
        public SearchOptions SearchOptions { get; set; }
        /// <summary>Selects the next (or previous) match of SearchText from the caret.</summary>
        public bool FindNext() { return Find(false); }
        public bool FindPrevious() { return Find(true); }
        bool Find(bool back)
        {
            if (string.IsNullOrEmpty(SearchText)) return false;
            StringComparison c = (SearchOptions & SearchOptions.CaseSensitive) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            string t = Box.Text;
            int i = back ? (Box.SelectionStart > 0 ? t.LastIndexOf(SearchText, Box.SelectionStart - 1, c) : -1) : t.IndexOf(SearchText, Box.SelectionStart + Box.SelectionLength, c);
            if (i < 0) return false;
            Box.Select(i, SearchText.Length);
            Box.ScrollToCaret();
            return true;
        }
        public void DisplayGotoLineDialog()
        {
            using (Form f = new Form { Text = "Go To Line", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(220, 64), MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterParent })
            {
                NumericUpDown n = new NumericUpDown { Left = 8, Top = 8, Width = 200, Minimum = 1, Maximum = Math.Max(1, Lines.Count), Value = Position.Y + 1 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 132, Top = 34 };
                f.Controls.AddRange(new Control[] { n, ok });
                f.AcceptButton = ok;
                if (f.ShowDialog(this) == DialogResult.OK) MoveToLine((int)n.Value - 1);
            }
        }
        protected void OnGutterClick() { GutterClick?.Invoke(this, EventArgs.Empty); }
        /// <summary>The client point of a text position (column, line).</summary>
        public Point TextToScreen(int x, int y) { return TextToScreen(new Point(x, y)); }
        public Point ScreenToText(int x, int y) { return ScreenToText(new Point(x, y)); }
        public Point ScreenToText(Point p) { return source.AbsolutePositionToTextPoint(Box.GetCharIndexFromPosition(Box.PointToClient(PointToScreen(p)))); }
        public void MoveTo(Point position) { Position = position; }
        public void MakeVisible() { Box.ScrollToCaret(); }
        public void MakeVisible(Point position, bool centerLine) { MakeVisible(position); }
        /// <summary>The text of a line (the parser reads the raw line).</summary>
        protected string RemovePlainText(int line) { return line >= 0 && line < Lines.Count ? Lines[line] : ""; }
        protected void OnNeedCompletion(CodeCompletionArgs e) { OnNeedCodeCompletion(e); }
        protected virtual void OnNeedCodeCompletion(CodeCompletionArgs e) { NeedCodeCompletion?.Invoke(this, e); }
        /// <summary>Puts a provider's text between two positions (replacing what is there).</summary>
        protected void InsertTextFromProvider(ICodeCompletionProvider provider, string text, Point startPos, Point endPos, bool isReplacing)
        {
            // The text is put in directly: ReplaceText is overridden by editors that route it here (026's SqlSyntaxEdit).
            Replace(isReplacing ? startPos : endPos, endPos, text);
        }
        /// <summary>Shows a hint (quick info) for the text between start and end at a screen point.</summary>
        protected void ShowCodeCompletionHint(ICodeCompletionProvider provider, Point screenPos, Point start, Point end, Point display, bool moveBack, bool toolTip, object tag)
        {
            ICodeCompletionHint h = CodeCompletionHint;
            CodeCompletionWindow w = h as CodeCompletionWindow;
            if (w != null) { w.StartPos = start; w.EndPos = end; w.DisplayPos = display; }
            h.Provider = provider;
            h.Popup();
        }
        public ICodeCompletionBox CodeCompletionBox { get { return box ?? (box = CreateCodeCompletionBox()); } }
        public ICodeCompletionHint CodeCompletionHint { get { return hint ?? (hint = CreateCodeCompletionHint()); } }
        public event PositionChangedEventHandler PositionChanged { add { source.PositionChanged += value; } remove { source.PositionChanged -= value; } }
        public event NotifyEvent SourceStateChanged;
        public event EventHandler SelectionChanged;
        public event CustomDrawEvent CustomDraw;
        public event CodeCompletionEvent NeedCodeCompletion;
        public event ClosingEvent CodeCompletionClosing;
        protected virtual ICodeCompletionBox CreateCodeCompletionBox() { return new CodeCompletionBox(this); }
        protected virtual ICodeCompletionHint CreateCodeCompletionHint() { return new CodeCompletionHint(this); }
        protected virtual SyntaxEdit CreateSyntaxEdit() { return new SyntaxEdit(); }
        protected virtual void InitLineStyles() { }
        public virtual void ApplyOptions() { }
        protected virtual void OnSourceStateChanged(NotifyState state, int first, int last)
        {
            SourceStateChanged?.Invoke(this, new NotifyEventArgs(state));
            if ((state & NotifyState.SelectionChanged) != 0 || (state & NotifyState.PositionChanged) != 0) SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>Runs after each typed character: a code-completion character of the parser opens the member list.</summary>
        protected virtual void InternalProcessKey(char ch)
        {
            SyntaxParser p = Lexer as SyntaxParser;
            if (p != null && (p.Options & SyntaxOptions.CodeCompletion) != 0 && Array.IndexOf(p.CodeCompletionChars, ch) >= 0)
                ListMembers(new CodeCompletionArgs { KeyChar = ch }, CodeCompletionType.ListMembers);
        }
        /// <summary>Asks the parser (and NeedCodeCompletion) for a provider and shows it in the completion box.</summary>
        protected virtual void ListMembers(CodeCompletionArgs e, CodeCompletionType completionType)
        {
            e.Init(completionType, Position);
            DoCodeCompletion(Lexer, Lines.Count > Position.Y ? Lines[Position.Y] : "", Position, e);
            if (e.Provider != null && e.NeedShow)
            {
                ICodeCompletionWindow w = completionType == CodeCompletionType.ParameterInfo || completionType == CodeCompletionType.QuickInfo ? (ICodeCompletionWindow)CodeCompletionHint : CodeCompletionBox;
                w.Provider = e.Provider;
                w.Popup();
            }
        }
        protected virtual void DoCodeCompletion(ISyntaxParser parser, string text, Point position, CodeCompletionArgs e)
        {
            parser?.CodeCompletion(text, position, e);
            NeedCodeCompletion?.Invoke(this, e);
            if (e.Provider != null) e.NeedShow = true;
        }
        protected virtual void CloseCodeCompletionHint(object sender, ClosingEventArgs e) { CodeCompletionClosing?.Invoke(this, e); }
        /// <summary>Replaces the text between two positions (column, line) and puts the caret after it.</summary>
        public virtual void ReplaceText(Point startPos, Point endPos, string text) { Replace(startPos, endPos, text); }
        void Replace(Point startPos, Point endPos, string text)
        {
            int s = source.TextPointToAbsolutePosition(startPos), e = source.TextPointToAbsolutePosition(endPos);
            Box.Select(Math.Min(s, e), Math.Abs(e - s));
            Box.SelectedText = text ?? "";
            UpdatePosition();
        }
        public virtual bool IsValidText(Point position) { return position.Y >= 0 && position.Y < Lines.Count; }
        protected virtual bool DoReplaceAll(string str, string replaceWith, SearchOptions options, System.Text.RegularExpressions.Regex expr, out int count)
        {
            System.Text.RegularExpressions.Regex r = expr ?? new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(str),
                (options & SearchOptions.CaseSensitive) != 0 ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            count = r.Matches(Text).Count;
            if (count > 0) Text = r.Replace(Text, replaceWith ?? "");
            return count > 0;
        }
        protected virtual string ProcessSnippetCode(string code, Point startPos, Point endPos, string selText) { return code; }
        protected virtual bool SelectSnippet(Point position, bool selectNext, bool insertNew) { return false; }
        public virtual void InsertCodeSnippet(ICodeSnippet snippet, Point startPos, Point endPos, bool useIndent)
        {
            ReplaceText(startPos, endPos, ProcessSnippetCode(snippet.Code == null ? "" : snippet.Code.Code, startPos, endPos, Selection.SelectedText));
        }
        protected virtual void DoEditorDragDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text)) Box.SelectedText = (string)e.Data.GetData(DataFormats.Text);
        }
        protected virtual void OnCustomDraw(CustomDrawEventArgs e) { CustomDraw?.Invoke(this, e); }
        public void Undo() { Box.Undo(); }
        public bool CanUndo() { return Box.CanUndo; }
        public void SelectAll() { Box.SelectAll(); }
        public void MakeVisible(Point position) { Box.SelectionStart = source.TextPointToAbsolutePosition(position); Box.ScrollToCaret(); }
        public void ScrollToCaret() { Box.ScrollToCaret(); }
        public Point TextToScreen(Point position) { return Box.PointToScreen(Box.GetPositionFromCharIndex(source.TextPointToAbsolutePosition(position))); }
        public void BeginUpdate() { source.BeginUpdate(); }
        public void EndUpdate() { source.EndUpdate(); }
        public void LoadFile(string fileName) { source.LoadFile(fileName); }
        public void SaveFile(string fileName) { source.SaveFile(fileName); }
        public void SaveFile(string fileName, ExportFormat format) { using (StreamWriter w = new StreamWriter(fileName)) new FmtFiler(this, Lines, format).Write(w); }
        public void LoadFile(string fileName, ExportFormat format) { using (StreamReader r = new StreamReader(fileName)) new FmtFiler(this, Lines, format).Read(r); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); if (!Box.Focused) Box.Focus(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); Box.Font = Font; }
    }

    public class CustomSyntaxEdit : SyntaxEdit { }

    public interface ICodeCompletionWindow
    {
        bool Visible { get; }
        Point StartPos { get; set; }
        Point EndPos { get; set; }
        Rectangle Bounds { get; set; }
        Point Location { get; set; }
        void Update();
        ICodeCompletionProvider Provider { get; set; }
        Control OwnerControl { get; }
        CodeCompletionFlags CompletionFlags { get; set; }
        void Popup();
        void Close(bool accept);
    }
    public interface ICodeCompletionBox : ICodeCompletionWindow { int SelectedIndex { get; set; } }
    public interface ICodeCompletionHint : ICodeCompletionWindow { }

    /// <summary>A borderless popup near the caret that shows a completion provider; its content is PopupControl.</summary>
    public class CodeCompletionWindow : Form, ICodeCompletionWindow
    {
        ICodeCompletionProvider provider;
        Control popup;
        public CodeCompletionWindow(SyntaxEdit owner)
        {
            OwnerControl = owner;
            FormBorderStyle = FormBorderStyle.None; ShowInTaskbar = false; StartPosition = FormStartPosition.Manual; TopMost = true;
        }
        public Control OwnerControl { get; }
        public SyntaxEdit GetSyntaxEdit() { return OwnerControl as SyntaxEdit; }
        public Control PopupControl
        {
            get
            {
                if (popup == null)
                {
                    popup = CreatePopupControl();
                    Form f = popup as Form;
                    if (f != null) { f.TopLevel = false; f.FormBorderStyle = FormBorderStyle.None; f.Visible = true; }
                    popup.Dock = DockStyle.Fill;
                    Controls.Add(popup);
                }
                return popup;
            }
        }
        protected virtual Control CreatePopupControl() { return new Panel(); }
        public virtual ICodeCompletionProvider Provider { get { return provider; } set { SetProvider(value); } }
        protected virtual void SetProvider(ICodeCompletionProvider provider) { this.provider = provider; }
        public CodeCompletionFlags CompletionFlags { get; set; }
        protected Control prevFocused;
        public virtual Control PrevFocused { get { return prevFocused; } set { prevFocused = value; } }
        public Point StartPos { get; set; }
        public Point EndPos { get; set; }
        public Point DisplayPos { get; set; }
        /// <summary>Whether the caret is still inside the text the window was opened for.</summary>
        protected bool IsPositionValid()
        {
            SyntaxEdit e = GetSyntaxEdit();
            if (e == null) return false;
            Point p = e.Position;
            return p.Y == StartPos.Y && p.X >= StartPos.X;
        }
        /// <summary>The text typed since the window opened (from StartPos to the caret).</summary>
        protected string GetEditText()
        {
            SyntaxEdit e = GetSyntaxEdit();
            if (e == null || StartPos.Y >= e.Lines.Count) return "";
            string line = e.Lines[StartPos.Y];
            int end = Math.Min(line.Length, e.Position.Y == StartPos.Y ? e.Position.X : line.Length);
            return end > StartPos.X ? line.Substring(StartPos.X, end - StartPos.X) : "";
        }
        public event ClosingEvent ClosePopup;
        public virtual void Popup()
        {
            SyntaxEdit edit = GetSyntaxEdit();
            Point p = edit != null ? edit.TextToScreen(edit.Position) : Point.Empty;
            StartPos = edit != null ? edit.Position : Point.Empty;
            PrevFocused = Form.ActiveForm?.ActiveControl;
            DoShow(new Point(p.X, p.Y + 16));
        }
        protected virtual void DoShow(Point position)
        {
            Point pos = position;
            EnsureVisible(ref pos);
            Location = pos;
            Show();
        }
        protected internal virtual void EnsureVisible(ref Point position)
        {
            Rectangle screen = Screen.FromPoint(position).WorkingArea;
            position.X = Math.Max(screen.Left, Math.Min(position.X, screen.Right - Width));
            position.Y = Math.Max(screen.Top, Math.Min(position.Y, screen.Bottom - Height));
        }
        public void Close(bool accept) { Close(accept, true); }
        public virtual void Close(bool accept, bool setFocus)
        {
            ClosingEventArgs e = new ClosingEventArgs(accept, Provider, Provider == null ? -1 : Provider.SelIndex);
            ClosePopup?.Invoke(this, e);
            DoHide();
            if (setFocus && PrevFocused != null && PrevFocused.CanFocus) PrevFocused.Focus();
        }
        protected virtual bool NeedToClose() { return false; }
        protected virtual void DoHide() { Hide(); }
        /// <summary>Scrolls the editor under the window with the wheel.</summary>
        protected void DoMouseWheel(object sender, MouseEventArgs e) { SyntaxEdit edit = GetSyntaxEdit(); if (edit != null) edit.MoveTo(new Point(edit.Position.X, Math.Max(0, Math.Min(edit.Lines.Count - 1, edit.Position.Y - Math.Sign(e.Delta) * 3)))); }
    }

    /// <summary>The list inside a completion box.</summary>
    public class CodeCompletionEdit : ListBox
    {
        public CodeCompletionEdit(SyntaxEdit owner, CodeCompletionWindow parent) { Owner = owner; Parent2 = parent; Dock = DockStyle.Fill; IntegralHeight = false; }
        public SyntaxEdit Owner { get; }
        public CodeCompletionWindow Parent2 { get; }
        protected internal virtual bool ContainsControl(Control control) { return control == this || Contains(control); }
    }

    /// <summary>The member list: the provider's items; accepting one replaces the word at the caret with it.</summary>
    public class CodeCompletionBox : CodeCompletionWindow, ICodeCompletionBox
    {
        CodeCompletionEdit list;
        public CodeCompletionBox(SyntaxEdit owner) : base(owner) { Size = new Size(220, 160); }
        protected internal virtual CodeCompletionEdit CreateCompletionEdit() { return new CodeCompletionEdit(GetSyntaxEdit(), this); }
        public CodeCompletionEdit ListBox
        {
            get
            {
                if (list == null)
                {
                    list = CreateCompletionEdit();
                    Controls.Add(list);
                    list.DoubleClick += delegate { Close(true, true); };
                    list.KeyDown += delegate (object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab) Close(true, true); else if (e.KeyCode == Keys.Escape) Close(false, true); };
                }
                return list;
            }
        }
        public int SelectedIndex { get { return ListBox.SelectedIndex; } set { ListBox.SelectedIndex = value; if (Provider != null) Provider.SelIndex = value; } }
        public int GetSelectedIndex() { return SelectedIndex; }
        public bool Sorted { get { return ListBox.Sorted; } set { ListBox.Sorted = value; } }
        public int DropDownCount { get; set; } = 8;
        public Control CodeHint { get { return ListBox; } }
        protected virtual bool FindMember() { return SelectedIndex >= 0; }
        protected override void SetProvider(ICodeCompletionProvider provider)
        {
            base.SetProvider(provider);
            ListBox.Items.Clear();
            if (provider != null) for (int i = 0; i < provider.Count; i++) ListBox.Items.Add(provider.GetText(i));
            if (ListBox.Items.Count > 0) SelectedIndex = Math.Max(0, Math.Min(provider.SelIndex, ListBox.Items.Count - 1));
        }
        protected override void DoShow(Point position) { base.DoShow(position); ListBox.Focus(); }
        public override void Close(bool accept, bool setFocus)
        {
            SyntaxEdit edit = GetSyntaxEdit();
            if (accept && edit != null && SelectedIndex >= 0)
            {
                Point end = edit.Position;
                string line = end.Y < edit.Lines.Count ? edit.Lines[end.Y] : "";
                int start = Math.Min(end.X, line.Length);
                while (start > 0 && !edit.Lines.IsDelimiter(line, start - 1)) start--;
                edit.ReplaceText(new Point(start, end.Y), end, Provider.GetText(SelectedIndex));
            }
            base.Close(accept, setFocus);
        }
    }

    /// <summary>The hint window (parameter info, quick info): the provider's selected text.</summary>
    public class CodeCompletionHint : CodeCompletionWindow, ICodeCompletionHint
    {
        public CodeCompletionHint(SyntaxEdit owner) : base(owner) { }
        protected virtual void UpdateHint()
        {
            string text = Provider != null && Provider.Count > 0 ? Provider.GetText(Math.Max(0, Provider.SelIndex)) : "";
            PopupControl.Text = text;
            Size = TextRenderer.MeasureText(text, Font) + new Size(8, 6);
        }
        protected override void DoShow(Point position) { UpdateHint(); base.DoShow(position); }
    }

    /// <summary>The content control of a hint: shows its provider; ProviderChanged lets it lay out anew.</summary>
    public class CompletionHint : Control
    {
        ICodeCompletionProvider provider;
        public ICodeCompletionProvider Provider { get { return provider; } set { provider = value; ProviderChanged(); } }
        public Size HintSize { get; set; }
        public EventHandler UpdateSize;
        protected virtual void ProviderChanged() { Text = provider != null && provider.Count > 0 ? provider.GetText(Math.Max(0, provider.SelIndex)) : ""; HintSize = TextRenderer.MeasureText(Text, Font); UpdateSize?.Invoke(this, EventArgs.Empty); }
        protected override void OnPaint(PaintEventArgs e) { base.OnPaint(e); TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor); }
    }

    /// <summary>The form a completion hint shows its text in.</summary>
    public class CodeCompletionTextForm : Form
    {
        readonly Label label = new Label { Dock = DockStyle.Fill, BackColor = EditConsts.DefaultInfoBackColor };
        public CodeCompletionTextForm(CodeCompletionWindow owner) { Window = owner; FormBorderStyle = FormBorderStyle.None; ShowInTaskbar = false; Controls.Add(label); }
        public CodeCompletionWindow Window { get; }
        public override string Text { get { return label.Text; } set { label.Text = value; } }
    }
}
