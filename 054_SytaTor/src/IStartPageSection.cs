/*
 * Contracts for start page sections that fill themselves, report a minimum size and draw through a
 * background painter, plus a view that shows record contents and reports how many records it
 * displayed.
 */
using System.Drawing;
using System.Windows.Forms;

internal interface IStartPageSection
{
    void Fill();

    Size MinimalSize { get; }

    IBackgroundPainter Frame { get; set; }
}

internal interface IBackgroundPainter
{
    void DrawBackground(Control control, Graphics g, Rectangle bounds, Point offset);
}

internal interface IRecordContentsView
{
    void UpdateContentsHandler(object sender, SummaryEventArgs e);
    void DisplayContents(string displayName, out int recordsCount);
}
