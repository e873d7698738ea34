using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{
    /// <summary>
    /// An etched separator line across the control's width, with the control's text (if any) at
    /// its left; the option pages and dialogs of the shell use it between their sections.
    /// </summary>
    public class LineControl : Control
    {
        public LineControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int textWidth = 0;
            if (Text.Length > 0)
            {
                textWidth = TextRenderer.MeasureText(e.Graphics, Text, Font).Width + 4;
                TextRenderer.DrawText(e.Graphics, Text, Font, Point.Empty, ForeColor);
            }
            int y = Height / 2 - 1;
            e.Graphics.DrawLine(SystemPens.ControlDark, textWidth, y, Width, y);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, textWidth, y + 1, Width, y + 1);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }
}
