// Stand-in for VelneNo.Common and the text-holding types of VelneNo.Syntax of the VelneNo syntax-editor library
// (not to be had here): ranges, sorted lists, and the line store an editor keeps its text in.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace VelneNo.Common
{
    public enum EditBorderStyle { None, Fixed, Fixed3D, System }

    public interface IRange
    {
        Point StartPoint { get; set; }
        Point EndPoint { get; set; }
        Size Size { get; }
    }

    /// <summary>A span of text from StartPoint to EndPoint (X: column, Y: line).</summary>
    [Serializable]
    public class Range : IRange
    {
        public Range() { }
        public Range(Point start, Point end) { StartPoint = start; EndPoint = end; }
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public bool IsEmpty { get { return StartPoint == EndPoint; } }
        /// <summary>Columns and lines from StartPoint to EndPoint.</summary>
        public Size Size { get { return new Size(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y); } }
        public bool Contains(Point p) { return Compare(p, StartPoint) >= 0 && Compare(p, EndPoint) <= 0; }
        public static int Compare(Point a, Point b) { return a.Y != b.Y ? a.Y.CompareTo(b.Y) : a.X.CompareTo(b.X); }
        public virtual void Assign(IRange source) { StartPoint = source.StartPoint; EndPoint = source.EndPoint; }
    }

    /// <summary>A list that the library's collections (nodes, attributes, errors) are built on.</summary>
    public class SortList : ArrayList
    {
        public SortList() { }
        public SortList(ICollection c) : base(c) { }
    }

    /// <summary>Draws text and shapes for a custom-draw handler.</summary>
    public interface IPainter
    {
        Graphics Graphics { get; }
        Color ForeColor { get; set; }
        int FontHeight { get; }
        int StringWidth(string text);
        int StringWidth(string text, int pos, int len);
        int StringWidth(string text, int pos, int len, int width, out int charCount);
        void DrawWave(Rectangle rect, Color color);
        void DrawText(string text, Font font, Color color, Rectangle bounds);
        void FillRectangle(Color color, Rectangle bounds);
        void DrawLine(int x1, int y1, int x2, int y2);
        void DrawWave(Rectangle rect);
        void ExcludeClipRect(Rectangle rect);
    }

    /// <summary>Draws with a Graphics in the editor's font.</summary>
    public class GraphicsPainter : IPainter
    {
        readonly Font font;
        public GraphicsPainter(Graphics graphics, Font font) { Graphics = graphics; this.font = font; }
        public Graphics Graphics { get; }
        public Color ForeColor { get; set; } = SystemColors.WindowText;
        public int FontHeight { get { return font.Height; } }
        public int StringWidth(string text) { return TextRenderer.MeasureText(Graphics, text ?? "", font, Size.Empty, TextFormatFlags.NoPadding).Width; }
        public int StringWidth(string text, int pos, int len) { text = text ?? ""; pos = Math.Max(0, Math.Min(pos, text.Length)); return StringWidth(text.Substring(pos, Math.Max(0, Math.Min(len, text.Length - pos)))); }
        /// <summary>The width of a piece of text, and how many of its characters fit in width.</summary>
        public int StringWidth(string text, int pos, int len, int width, out int charCount)
        {
            int w = StringWidth(text, pos, len);
            charCount = len;
            while (charCount > 0 && StringWidth(text, pos, charCount) > width) charCount--;
            return w;
        }
        public void DrawWave(Rectangle rect, Color color) { Color old = ForeColor; ForeColor = color; DrawWave(rect); ForeColor = old; }
        public void DrawText(string text, Font f, Color color, Rectangle bounds) { TextRenderer.DrawText(Graphics, text, f ?? font, bounds, color); }
        public void FillRectangle(Color color, Rectangle bounds) { using (Brush b = new SolidBrush(color)) Graphics.FillRectangle(b, bounds); }
        public void DrawLine(int x1, int y1, int x2, int y2) { using (Pen p = new Pen(ForeColor)) Graphics.DrawLine(p, x1, y1, x2, y2); }
        public void DrawWave(Rectangle rect)
        {
            using (Pen p = new Pen(ForeColor))
                for (int x = rect.Left; x < rect.Right - 2; x += 4) { Graphics.DrawLine(p, x, rect.Bottom, x + 2, rect.Bottom - 2); Graphics.DrawLine(p, x + 2, rect.Bottom - 2, x + 4, rect.Bottom); }
        }
        public void ExcludeClipRect(Rectangle rect) { Graphics.ExcludeClip(rect); }
    }

    public class ScrollButtonInfo
    {
        public EditBorderStyle BorderStyle { get; set; }
    }

    /// <summary>The rich-text box the editors show RTF in.</summary>
    public class TextBoxRTF : RichTextBox { }

    /// <summary>A small button at the end of an editor scroll bar.</summary>
    public class ScrollingButton : Control
    {
        public ScrollButtonInfo Button { get; } = new ScrollButtonInfo();
    }
}

namespace VelneNo.Syntax
{
    public interface IStrItem
    {
        string String { get; set; }
        int State { get; set; }
        int LexState { get; set; }
        int PrevLexState { get; set; }
        short[] ColorData { get; set; }
    }

    public class StrItem : IStrItem
    {
        public StrItem() { }
        public StrItem(string s) { String = s; }
        public string String { get; set; } = "";
        public int State { get; set; }
        public int LexState { get; set; }
        public int PrevLexState { get; set; }
        public short[] ColorData { get; set; }
        public object Data { get; set; }
        public override string ToString() { return String; }
    }

    /// <summary>Lines of text that a parser reads (the editor's lines, or another store such as a host's buffer).</summary>
    public interface IStringList : ICollection
    {
        string this[int index] { get; }
        string Text { get; set; }
        string LineTerminator { get; set; }
        bool LoadFile(string fileName);
        bool LoadFile(string fileName, Encoding encoding);
        bool LoadStream(TextReader reader);
        bool LoadStream(Stream stream);
        bool LoadStream(Stream stream, Encoding encoding);
        bool SaveFile(string fileName);
        bool SaveFile(string fileName, Encoding encoding);
        bool SaveStream(TextWriter writer);
        bool SaveStream(Stream stream);
        bool SaveStream(Stream stream, Encoding encoding);
    }

    public interface IWordBreak
    {
        char[] Delimiters { get; set; }
        bool IsDelimiter(char c);
        bool IsDelimiter(int line, int pos);
        bool IsDelimiter(string s, int pos);
    }

    public interface IImport
    {
        bool LoadStream(TextReader reader);
    }

    public interface ISyntaxStrings : IStringList, IWordBreak, IImport
    {
        new string this[int index] { get; set; }
        IStrItem GetItem(int index);
        int Length { get; }
        int LineLength(int index);
        int TabPosToPos(string line, int tabPos);
        int PosToTabPos(int line, int pos);
        int GetLexStyle(Point position);
        int Add(string s);
        void Insert(int index, string s);
        void RemoveAt(int index);
        void Clear();
        event EventHandler Changed;
    }

    /// <summary>The lines of a text: string items kept in order, with the word delimiters of the editor.</summary>
    public class StringList : IList, ISyntaxStrings
    {
        readonly ArrayList items = new ArrayList();
        public StringList() { }
        public StringList(string text) { Text = text; }
        public StringList(TextReader reader) { LoadStream(reader); }
        public char[] Delimiters { get; set; } = Editor.EditConsts.DefaultDelimiters;
        public event EventHandler Changed;
        void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
        public IStrItem GetItem(int index) { return (IStrItem)items[index]; }
        // The caret's line of an empty text reads as an empty line.
        public string this[int index] { get { return index >= 0 && index < items.Count ? GetItem(index).String : ""; } set { GetItem(index).String = value ?? ""; OnChanged(); } }
        object IList.this[int index] { get { return items[index]; } set { items[index] = value as StrItem ?? new StrItem(Convert.ToString(value)); OnChanged(); } }
        public int Count { get { return items.Count; } }
        public int Length { get { return Count; } }
        public int LineLength(int index) { return index >= 0 && index < items.Count ? GetItem(index).String.Length : 0; }
        public int TabSize { get; set; } = 4;
        /// <summary>The character index on a line of a display column (tabs widen to TabSize).</summary>
        public int TabPosToPos(int line, int tabPos) { return TabPosToPos(line >= 0 && line < Count ? this[line] : "", tabPos); }
        public int TabPosToPos(string s, int tabPos) { return TabPosToPosInLine(s ?? "", tabPos); }
        public int TabPosToPosInLine(string s, int tabPos)
        {
            int col = 0;
            for (int i = 0; i < s.Length; i++) { col = s[i] == '\t' ? (col / TabSize + 1) * TabSize : col + 1; if (col > tabPos) return i; }
            return s.Length + Math.Max(0, tabPos - col);
        }
        public int PosToTabPos(int line, int pos)
        {
            string s = line >= 0 && line < Count ? this[line] : "";
            int col = 0;
            for (int i = 0; i < Math.Min(pos, s.Length); i++) col = s[i] == '\t' ? (col / TabSize + 1) * TabSize : col + 1;
            return col + Math.Max(0, pos - s.Length);
        }
        /// <summary>The lexer style of the character at a position (from the line's ColorData; -1 when none).</summary>
        public int GetLexStyle(Point position)
        {
            if (position.Y < 0 || position.Y >= Count) return -1;
            short[] data = GetItem(position.Y).ColorData;
            return data != null && position.X >= 0 && position.X < data.Length ? data[position.X] : -1;
        }
        public int Add(string s) { int i = items.Add(new StrItem(s ?? "")); OnChanged(); return i; }
        int IList.Add(object value) { return value is StrItem ? items.Add(value) : Add(Convert.ToString(value)); }
        public void Insert(int index, string s) { items.Insert(index, new StrItem(s ?? "")); OnChanged(); }
        void IList.Insert(int index, object value) { Insert(index, Convert.ToString(value)); }
        public void RemoveAt(int index) { items.RemoveAt(index); OnChanged(); }
        void IList.Remove(object value) { items.Remove(value); OnChanged(); }
        public void Clear() { items.Clear(); OnChanged(); }
        bool IList.Contains(object value) { return IndexOf(Convert.ToString(value)) >= 0; }
        int IList.IndexOf(object value) { return IndexOf(Convert.ToString(value)); }
        public int IndexOf(string s) { for (int i = 0; i < items.Count; i++) if (this[i] == s) return i; return -1; }
        public bool IsReadOnly { get { return false; } }
        public bool IsFixedSize { get { return false; } }
        public object SyncRoot { get { return this; } }
        public bool IsSynchronized { get { return false; } }
        public void CopyTo(Array array, int index) { for (int i = 0; i < Count; i++) array.SetValue(this[i], index + i); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        /// <summary>All lines joined by new lines; setting it splits the text into lines.</summary>
        public string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < items.Count; i++) { if (i > 0) sb.Append(Environment.NewLine); sb.Append(this[i]); }
                return sb.ToString();
            }
            set
            {
                items.Clear();
                foreach (string s in (value ?? "").Replace("\r\n", "\n").Split('\n')) items.Add(new StrItem(s));
                OnChanged();
            }
        }
        public bool IsDelimiter(char c) { return char.IsWhiteSpace(c) || Array.IndexOf(Delimiters, c) >= 0; }
        public bool IsDelimiter(string s, int pos) { return pos < 0 || pos >= s.Length || IsDelimiter(s[pos]); }
        public bool IsDelimiter(int line, int pos) { return line < 0 || line >= Count || IsDelimiter(this[line], pos); }
        public string LineTerminator { get; set; } = Environment.NewLine;
        public bool LoadStream(TextReader reader) { Text = reader.ReadToEnd(); return true; }
        public bool LoadStream(Stream stream) { return LoadStream(stream, Encoding.Default); }
        public bool LoadStream(Stream stream, Encoding encoding) { using (StreamReader r = new StreamReader(stream, encoding)) return LoadStream(r); }
        public bool LoadFile(string fileName) { return LoadFile(fileName, Encoding.Default); }
        public bool LoadFile(string fileName, Encoding encoding) { using (StreamReader r = new StreamReader(fileName, encoding, true)) return LoadStream(r); }
        public bool SaveStream(TextWriter writer) { writer.Write(Text); return true; }
        public bool SaveStream(Stream stream) { return SaveStream(stream, Encoding.Default); }
        public bool SaveStream(Stream stream, Encoding encoding) { StreamWriter w = new StreamWriter(stream, encoding); SaveStream(w); w.Flush(); return true; }
        public bool SaveFile(string fileName) { return SaveFile(fileName, Encoding.Default); }
        public bool SaveFile(string fileName, Encoding encoding) { using (StreamWriter w = new StreamWriter(fileName, false, encoding)) return SaveStream(w); }
        public string[] ToArray() { string[] a = new string[Count]; for (int i = 0; i < Count; i++) a[i] = this[i]; return a; }
        /// <summary>The offset in Text of a (column, line) position.</summary>
        public int TextPointToAbsolute(Point p)
        {
            int n = 0;
            for (int i = 0; i < Math.Min(p.Y, Count); i++) n += LineLength(i) + Environment.NewLine.Length;
            return n + Math.Min(p.X, LineLength(p.Y));
        }
        /// <summary>The (column, line) position of an offset in Text.</summary>
        public Point AbsolutePositionToTextPoint(int offset)
        {
            for (int i = 0; i < Count; i++)
            {
                if (offset <= LineLength(i)) return new Point(offset, i);
                offset -= LineLength(i) + Environment.NewLine.Length;
            }
            return new Point(Count > 0 ? LineLength(Count - 1) : 0, Math.Max(0, Count - 1));
        }
    }
}
