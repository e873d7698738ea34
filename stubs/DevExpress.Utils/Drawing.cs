// Stand-in for DevExpress.Utils.Drawing and DevExpress.Utils.Paint of the DevExpress WinForms library (not to be had
// here): the painter/argument pairs that editors and grids draw their elements with.
using System;
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
    public enum HeaderPositionKind { Left, Center, Right, Special }

    /// <summary>A Graphics with the brushes and pens drawn with it.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public GraphicsCache(System.Windows.Forms.PaintEventArgs e) : this(e.Graphics) { }
        public Graphics Graphics { get; }
        public Paint.XPaint Paint { get; set; } = DevExpress.Utils.Paint.XPaint.Graphics;
        public Brush GetSolidBrush(Color color) { return new SolidBrush(color); }
        public Pen GetPen(Color color) { return new Pen(color); }
        public void FillRectangle(Brush brush, Rectangle r) { Graphics.FillRectangle(brush, r); }
        public void DrawString(string text, Font font, Brush brush, Rectangle r, StringFormat format) { Graphics.DrawString(text, font, brush, r, format); }
        public void Dispose() { }
    }

    public class ObjectInfoArgs
    {
        public ObjectInfoArgs() { }
        public ObjectInfoArgs(GraphicsCache cache) { Cache = cache; }
        public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ObjectState state) { Cache = cache; Bounds = bounds; State = state; }
        public GraphicsCache Cache { get; set; }
        public Graphics Graphics { get { return Cache?.Graphics; } }
        public Rectangle Bounds { get; set; }
        public ObjectState State { get; set; }
        public Paint.XPaint Paint { get { return Cache?.Paint; } }
        /// <summary>A rectangle of the element as drawn (left to right here, so unchanged).</summary>
        public Rectangle CalcRectangle(Rectangle r) { return r; }
    }

    public class GraphicsInfoArgs : ObjectInfoArgs
    {
        public GraphicsInfoArgs(GraphicsCache cache, Rectangle bounds) : base(cache, bounds, ObjectState.Normal) { }
    }

    public class StyleObjectInfoArgs : ObjectInfoArgs
    {
        public StyleObjectInfoArgs() { }
        public StyleObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, ObjectState state) : base(cache, bounds, state) { Appearance = appearance; }
        public AppearanceObject Appearance { get; set; } = new AppearanceObject();
    }

    /// <summary>Draws one kind of element from its ObjectInfoArgs.</summary>
    public class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e) { }
        public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) { return e.Bounds; }
        public virtual Rectangle CalcObjectMinBounds(ObjectInfoArgs e) { return Rectangle.Empty; }
        public virtual Rectangle CalcObjectBounds(ObjectInfoArgs e) { return e.Bounds; }
        public virtual Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) { return client; }
        public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
        {
            GraphicsCache prev = e.Cache;
            e.Cache = cache;
            try { painter.DrawObject(e); } finally { e.Cache = prev; }
        }
    }

    public class StyleObjectPainter : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            StyleObjectInfoArgs s = e as StyleObjectInfoArgs;
            if (s == null || s.Appearance.BackColor.IsEmpty || e.Graphics == null) return;
            using (Brush b = new SolidBrush(s.Appearance.BackColor)) e.Graphics.FillRectangle(b, e.Bounds);
        }
    }

    public class CheckObjectPainter : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            if (e.Graphics != null)
                System.Windows.Forms.ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, (e.State & ObjectState.Selected) != 0 ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal);
        }
    }

    public class DrawElementInfo
    {
        public DrawElementInfo(ObjectPainter painter, ObjectInfoArgs info) { ElementPainter = painter; ElementInfo = info; }
        public DrawElementInfo(ObjectPainter painter, ObjectInfoArgs info, HorzAlignment alignment) : this(painter, info) { }
        public ObjectPainter ElementPainter { get; }
        public ObjectInfoArgs ElementInfo { get; }
    }
    public class DrawElementInfoCollection : System.Collections.CollectionBase
    {
        public DrawElementInfo this[int index] { get { return (DrawElementInfo)List[index]; } }
        public int Add(DrawElementInfo info) { return List.Add(info); }
        public int Add(ObjectPainter painter, ObjectInfoArgs info) { return Add(new DrawElementInfo(painter, info)); }
    }
}

namespace DevExpress.Accessibility
{
    /// <summary>A header cell as accessibility clients see it.</summary>
    public interface IAccessibleGridHeaderCell
    {
        Rectangle Bounds { get; }
        string GetDefaultAction();
        void DoDefaultAction();
        string GetName();
        System.Windows.Forms.AccessibleStates GetState();
    }
}

namespace DevExpress.Utils.Paint
{
    /// <summary>The drawing target: the screen, or (in XtraPrinting) a printed page.</summary>
    public class XPaint
    {
        public static XPaint Graphics { get; } = new XPaint();
    }
}
