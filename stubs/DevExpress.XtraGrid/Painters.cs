// Stand-in for the grid painters and band types of DevExpress.XtraGrid (DevExpress WinForms library, not to be had
// here): the header painter over the header state that part 011 defines (its GridObjectPainter file), the set of
// element painters a grid view draws with, and a band of a banded view with its header state.
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace DevExpress.Utils.Drawing
{
    /// <summary>Fills a header with its appearance and writes its caption.</summary>
    public class HeaderObjectPainter : StyleObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            base.DrawObject(e);
            HeaderObjectInfoArgs h = e as HeaderObjectInfoArgs;
            if (h != null && e.Graphics != null) h.Appearance.DrawString(e.Cache, h.Caption, e.Bounds);
        }
    }

    /// <summary>The state of a column's sort mark.</summary>
    public class SortedShapeObjectInfoArgs : ObjectInfoArgs { }

    /// <summary>A header's image element (one image of a list); nothing here draws a header's inner elements.</summary>
    public class GlyphElementInfoArgs : ObjectInfoArgs
    {
        public GlyphElementInfoArgs(object images, int imageIndex, Image image) { }
    }

    public class GlyphElementPainter : ObjectPainter { }
}

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
    /// <summary>The painters of a grid view's elements.</summary>
    public class GridElementsPainter
    {
        public ObjectPainter SortedShape { get; } = new ObjectPainter();
        public ObjectPainter FilterButton { get; } = new ObjectPainter();
    }

    /// <summary>Draws a grid view; its element painters draw the parts.</summary>
    public class GridPainter
    {
        public GridElementsPainter ElementsPainter { get; } = new GridElementsPainter();
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>A band (a group of columns under one header) of a banded view.</summary>
    public class GridBand : Component { }
}

namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>Where a column header stands: among the scrolled columns (the only place here).</summary>
    public enum GridColumnLocation { Center }

    /// <summary>The state of a column header's filter button.</summary>
    public class GridFilterButtonInfoArgs : ObjectInfoArgs { }

    /// <summary>The header state of one band.</summary>
    public class GridBandInfoArgs : Utils.Drawing.HeaderObjectInfoArgs
    {
        public GridBandInfoArgs(GridBand band) { Band = band; }
        public GridBand Band { get; }
    }
}
