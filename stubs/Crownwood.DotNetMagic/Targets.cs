// Stand-in for the drag targets of Crownwood.DotNetMagic (Controls, Common) of the DotNetMagic control library (not to be
// had here): where a dragged page may be dropped in tabbed groups, and the indicator windows shown at a group's sides,
// that part 011's TargetAreaSides picks the target with.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    /// <summary>A place a dragged page may be dropped (at a side of a leaf), as TargetAreaSides hands it back.</summary>
    public class Target
    {
        public enum TargetActions { ControlLeft, ControlRight, ControlTop, ControlBottom }

        public Target(Rectangle hotRect, Rectangle drawRect, TabGroupLeaf leaf, TargetActions action) { }
    }
}

namespace Crownwood.DotNetMagic.Common
{
    /// <summary>
    /// A small top-most window marking one side (or the middle) of an area a page may be dropped on. ScreenMouseMove
    /// tells (1 left, 2 right, 3 top, 4 bottom, 5 middle) when the mouse is over it, and highlights it.
    /// </summary>
    public class DropIndicators : Form
    {
        const int Side = 32, Gap = 8;
        readonly int area;

        public DropIndicators(bool squares, bool middle, bool left, bool right, bool top, bool bottom, VisualStyle style)
        {
            area = left ? 1 : right ? 2 : top ? 3 : bottom ? 4 : middle ? 5 : 0;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Size = new Size(Side, Side);
            MouseReset();
        }

        /// <summary>Shows the indicator inside its side of a screen rectangle, centred along it.</summary>
        public void ShowRelative(Rectangle r)
        {
            int x = r.X + (r.Width - Side) / 2, y = r.Y + (r.Height - Side) / 2;
            if (area == 1) x = r.X + Gap;
            if (area == 2) x = r.Right - Side - Gap;
            if (area == 3) y = r.Y + Gap;
            if (area == 4) y = r.Bottom - Side - Gap;
            Location = new Point(x, y);
            Show();
        }

        public int ScreenMouseMove(Point screenPos)
        {
            bool over = Bounds.Contains(screenPos);
            BackColor = over ? SystemColors.Highlight : SystemColors.ControlDark;
            return over ? area : 0;
        }

        public void MouseReset() { BackColor = SystemColors.ControlDark; }
    }
}
