// Stand-in for DevExpress.LookAndFeel, DevExpress.Data and DevExpress.XtraExport of the DevExpress WinForms library
// (not to be had here): the look-and-feel settings, the data-binding contracts and the grid export targets.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    /// <summary>The look-and-feel settings a control carries; painting here is always the Windows Forms default.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Office2003;
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
        public string SkinName { get; set; }
        public LookAndFeelStyle ActiveStyle { get { return UseDefaultLookAndFeel && this != Default ? Default.Style : Style; } }
        public void Assign(UserLookAndFeel source) { Style = source.Style; UseDefaultLookAndFeel = source.UseDefaultLookAndFeel; UseWindowsXPTheme = source.UseWindowsXPTheme; }
        public void SetDefaultStyle() { UseDefaultLookAndFeel = true; }
        public event EventHandler StyleChanged;
        protected void OnStyleChanged() { StyleChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container?.Add(this); }
        public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
    }
}

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }

    /// <summary>A list whose rows have detail lists (master-detail rows of a grid).</summary>
    public interface IRelationList
    {
        int RelationCount { get; }
        string GetRelationName(int index, int relationIndex);
        IList GetDetailList(int index, int relationIndex);
        bool IsMasterRowEmpty(int index, int relationIndex);
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs() : this(CollectionChangeAction.Refresh, -1) { }
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.XtraExport
{
    public enum ExportPhase { Link, CachingData, Export, Done }
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(ExportPhase phase, int position) { Phase = phase; Position = position; }
        public ExportPhase Phase { get; }
        public int Position { get; }
    }
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    /// <summary>A target that the grid writes its rows into, each cell as text.</summary>
    public interface IExportProvider : IDisposable
    {
        string FileName { get; }
        void Commit();
    }

    public abstract class ExportProviderBase : IExportProvider
    {
        protected ExportProviderBase(string fileName) { FileName = fileName; }
        public string FileName { get; }
        protected readonly ArrayList Rows = new ArrayList();
        public void AddRow(string[] cells) { Rows.Add(cells); }
        public void Commit() { using (StreamWriter w = new StreamWriter(FileName)) Write(w); }
        protected abstract void Write(TextWriter w);
        public void Dispose() { }
        protected static string Esc(string s) { return System.Security.SecurityElement.Escape(s ?? ""); }
    }
    /// <summary>Text export: cells joined by Separator, each optionally quoted and padded to the column's width.</summary>
    public class ExportTxtProvider : ExportProviderBase
    {
        public ExportTxtProvider(string fileName) : base(fileName) { }
        public string Separator { get; set; } = "\t";
        public bool QuoteData { get; set; }
        public string BeginString { get; set; } = "";
        public string EndString { get; set; } = "";
        public bool AlignColumnWidth { get; set; }
        protected override void Write(TextWriter w)
        {
            int n = 0;
            foreach (string[] r in Rows) n = Math.Max(n, r.Length);
            int[] width = new int[n];
            if (AlignColumnWidth) foreach (string[] r in Rows) for (int i = 0; i < r.Length; i++) width[i] = Math.Max(width[i], Cell(r[i]).Length);
            foreach (string[] r in Rows)
            {
                string[] cells = new string[r.Length];
                for (int i = 0; i < r.Length; i++) cells[i] = Cell(r[i]).PadRight(width[i]);
                w.WriteLine(BeginString + string.Join(Separator, cells) + EndString);
            }
        }
        string Cell(string s) { return QuoteData ? "\"" + (s ?? "").Replace("\"", "\"\"") + "\"" : s ?? ""; }
    }
    public class ExportXlsProvider : ExportTxtProvider { public ExportXlsProvider(string fileName) : base(fileName) { } }
    public class ExportHtmlProvider : ExportProviderBase
    {
        public ExportHtmlProvider(string fileName) : base(fileName) { }
        protected override void Write(TextWriter w)
        {
            w.WriteLine("<html><body><table>");
            foreach (string[] r in Rows) { w.Write("<tr>"); foreach (string c in r) w.Write("<td>" + Esc(c) + "</td>"); w.WriteLine("</tr>"); }
            w.WriteLine("</table></body></html>");
        }
    }
    public class ExportXmlProvider : ExportProviderBase
    {
        public ExportXmlProvider(string fileName) : base(fileName) { }
        protected override void Write(TextWriter w)
        {
            w.WriteLine("<rows>");
            foreach (string[] r in Rows) { w.Write("<row>"); foreach (string c in r) w.Write("<cell>" + Esc(c) + "</cell>"); w.WriteLine("</row>"); }
            w.WriteLine("</rows>");
        }
    }
}
