// Stand-in for the grid painters and band types of DevExpress.XtraGrid (DevExpress WinForms library, not to be had
// here): the header painter over the header state that part 011 defines (its GridObjectPainter file), the set of
// element painters a grid view draws with, and a band of a banded view with its header state.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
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
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>The state of a column's sort mark.</summary>
    public class SortedShapeObjectInfoArgs : ObjectInfoArgs { }

    /// <summary>One image of a list (an ImageList or ImageCollection), or a single image.</summary>
    public class GlyphElementInfoArgs : ObjectInfoArgs
    {
        public GlyphElementInfoArgs(object images, int imageIndex, Image image) { Images = images; ImageIndex = imageIndex; Image = image; }
        public object Images { get; }
        public int ImageIndex { get; }
        public Image Image { get; }
        public Image GetImage()
        {
            ImageList list = Images as ImageList ?? (ImageList)(Images as ImageCollection);
            return list != null && ImageIndex >= 0 && ImageIndex < list.Images.Count ? list.Images[ImageIndex] : Image;
        }
    }

    /// <summary>Draws a glyph's image at the top left of its bounds.</summary>
    public class GlyphElementPainter : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            Image image = (e as GlyphElementInfoArgs)?.GetImage();
            if (image != null && e.Graphics != null) e.Graphics.DrawImage(image, e.Bounds.Location);
        }
    }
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
    /// <summary>Where a column header stands: among the columns fixed left, the scrolled ones, or those fixed right.</summary>
    public enum GridColumnLocation { Left, Center, Right }

    /// <summary>The state of a column header's filter button.</summary>
    public class GridFilterButtonInfoArgs : ObjectInfoArgs { }

    /// <summary>The header state of one band.</summary>
    public class GridBandInfoArgs : Utils.Drawing.HeaderObjectInfoArgs
    {
        public GridBandInfoArgs(GridBand band) { Band = band; }
        public GridBand Band { get; }
    }
}
