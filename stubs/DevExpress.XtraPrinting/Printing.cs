// Stand-in for DevExpress.XtraPrinting of the DevExpress WinForms library (not to be had here): printing a grid
// through a Windows Forms print preview, one text line per row, and the drawing units of printed pages.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraPrinting
{
    /// <summary>The paint target of a printed page (drawing units are document units).</summary>
    public class XPrintPaint : Utils.Paint.XPaint { }

    /// <summary>Converts between screen pixels and document units (1/300 inch).</summary>
    public static class GraphicsUnitConverter
    {
        const float Dpi = 96f, DocDpi = 300f;
        public static float PixelToDoc(float value) { return value * DocDpi / Dpi; }
        public static RectangleF PixelToDoc(RectangleF r) { return new RectangleF(PixelToDoc(r.X), PixelToDoc(r.Y), PixelToDoc(r.Width), PixelToDoc(r.Height)); }
        public static SizeF PixelToDoc(SizeF s) { return new SizeF(PixelToDoc(s.Width), PixelToDoc(s.Height)); }
        public static float DocToPixel(float value) { return value * Dpi / DocDpi; }
    }

    /// <summary>The document being printed: a PrintDocument that draws the lines its link gives it.</summary>
    public class PrintingSystem : Component
    {
        public PrintingSystem() { }
        public PrintingSystem(IContainer container) { container?.Add(this); }
        public PrintDocument Document { get; } = new PrintDocument();
    }

    /// <summary>Prints a component (a grid): its main view's visible columns, then one line per row.</summary>
    public class PrintableComponentLink : Component
    {
        public PrintableComponentLink() { }
        public PrintableComponentLink(PrintingSystem ps) { PrintingSystem = ps; }
        public PrintingSystem PrintingSystem { get; set; }
        public object Component { get; set; }
        public string[] CreateLines()
        {
            GridControl grid = Component as GridControl;
            ColumnView view = grid?.MainView as ColumnView;
            if (view == null) return new string[0];
            System.Collections.ArrayList lines = new System.Collections.ArrayList();
            System.Collections.ArrayList cols = new System.Collections.ArrayList();
            foreach (GridColumn c in view.VisibleColumns) cols.Add(c);
            string[] cells = new string[cols.Count];
            for (int i = 0; i < cols.Count; i++) cells[i] = ((GridColumn)cols[i]).GetTextCaption();
            lines.Add(string.Join("\t", cells));
            for (int r = 0; r < view.RowCount; r++)
            {
                for (int i = 0; i < cols.Count; i++) cells[i] = view.GetRowCellDisplayText(r, (GridColumn)cols[i]);
                lines.Add(string.Join("\t", cells));
            }
            return (string[])lines.ToArray(typeof(string));
        }
        public void CreateDocument() { }
        public void ShowPreview() { ShowPreviewDialog(null, null); }
        public void ShowPreviewDialog(IWin32Window owner, UserLookAndFeel lookAndFeel)
        {
            string[] lines = CreateLines();
            PrintDocument doc = (PrintingSystem ?? new PrintingSystem()).Document;
            int next = 0;
            PrintPageEventHandler page = delegate (object s, PrintPageEventArgs e)
            {
                Font f = System.Windows.Forms.Control.DefaultFont;
                float y = e.MarginBounds.Top, h = f.GetHeight(e.Graphics);
                while (next < lines.Length && y + h <= e.MarginBounds.Bottom) { e.Graphics.DrawString(lines[next++].Replace("\t", "    "), f, Brushes.Black, e.MarginBounds.Left, y); y += h; }
                e.HasMorePages = next < lines.Length;
            };
            doc.BeginPrint += delegate { next = 0; };
            doc.PrintPage += page;
            try { using (PrintPreviewDialog d = new PrintPreviewDialog { Document = doc }) d.ShowDialog(owner); }
            finally { doc.PrintPage -= page; }
        }
    }

    public static class PrintHelper
    {
        static PrintingSystem current;
        public static object GetCurrentPS() { return current ?? (current = new PrintingSystem()); }
        public static void ShowPreview(object component, UserLookAndFeel lookAndFeel)
        {
            new PrintableComponentLink((PrintingSystem)GetCurrentPS()) { Component = component }.ShowPreviewDialog(component as IWin32Window, lookAndFeel);
        }
    }
}

namespace DevExpress.XtraPrinting.Preview
{
    /// <summary>Where the preview form keeps its layout (a registry key).</summary>
    public class PrintPreviewFormExBase : Form
    {
        public static string fLayoutKey = "";
    }
    public class PrintBarManagerConfigurator
    {
        public static string LayoutVersionKey = "";
    }
}
