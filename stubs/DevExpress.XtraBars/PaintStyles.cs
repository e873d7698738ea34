// Stand-in for the paint styles of DevExpress.XtraBars (Styles, Painters, Docking.Paint) of the DevExpress WinForms
// library (not to be had here): a named paint style with its drawing parameters and colour table. The bars here are
// drawn by Windows Forms; a style keeps the colours its subclass sets, by name in the controller's collection.
using System.Collections;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Styles
{
    public enum BarAppearance { TopPanel, BottomPanel, Bar, MainMenu, StatusBar, Dock }

    public class BarManagerPaintStyleCollection : CollectionBase
    {
        public BarManagerPaintStyle this[int index] { get { return (BarManagerPaintStyle)List[index]; } }
        public BarManagerPaintStyle this[string name] { get { foreach (BarManagerPaintStyle s in List) if (s.Name == name) return s; return null; } }
        public int Add(BarManagerPaintStyle style) { return List.Add(style); }
    }

    /// <summary>A named paint style; CreatePainters sets its drawing parameters (colours).</summary>
    public class BarManagerPaintStyle
    {
        protected BarDrawParameters fDrawParameters;
        protected object fPrimitivesPainter, fElementsPainter, fElementsParameters;
        public BarManagerPaintStyle(BarManagerPaintStyleCollection collection) { Collection = collection; CreatePainters(); }
        public BarManagerPaintStyleCollection Collection { get; }
        public virtual string Name { get { return "Default"; } }
        public BarDrawParameters DrawParameters { get { return fDrawParameters; } }
        protected virtual void CreatePainters() { fDrawParameters = new BarDrawParameters(this); }
    }
    public class BarManagerOffice2003PaintStyle : BarManagerPaintStyle
    {
        public BarManagerOffice2003PaintStyle(BarManagerPaintStyleCollection collection) : base(collection) { }
        public override string Name { get { return "Office2003"; } }
        protected override void CreatePainters() { fDrawParameters = new BarOffice2003DrawParameters(this); }
    }

    public class BarDrawParameters
    {
        public BarDrawParameters(BarManagerPaintStyle paintStyle) { PaintStyle = paintStyle; Colors = CreateColors(); }
        public BarManagerPaintStyle PaintStyle { get; }
        public BarColorConstants Colors { get; }
        protected virtual BarColorConstants CreateColors() { return new BarColorConstants(PaintStyle); }
    }
    public class BarOffice2003DrawParameters : BarDrawParameters
    {
        public BarOffice2003DrawParameters(BarManagerPaintStyle paintStyle) : base(paintStyle) { }
        protected override BarColorConstants CreateColors() { return new BarOffice2003ColorConstants(PaintStyle); }
    }

    public class MenuAppearance { public AppearanceObject Menu { get; } = new AppearanceObject("Menu"); }

    /// <summary>The colours of a paint style, by BarColor/BarColor2003 key, and its panel appearances.</summary>
    public class BarColorConstants
    {
        protected readonly Hashtable fColors = new Hashtable();
        protected readonly MenuAppearance fMenuAppearance = new MenuAppearance();
        readonly Hashtable appearances = new Hashtable();
        public BarColorConstants(BarManagerPaintStyle paintStyle) { PaintStyle = paintStyle; }
        public BarManagerPaintStyle PaintStyle { get; }
        public Color this[object key] { get { return fColors[key] is Color ? (Color)fColors[key] : Color.Empty; } }
        public AppearanceObject Appearance(BarAppearance kind) { return (AppearanceObject)(appearances[kind] ?? (appearances[kind] = new AppearanceObject(kind.ToString()))); }
    }
    public class BarOffice2003ColorConstants : BarColorConstants
    {
        public BarOffice2003ColorConstants(BarManagerPaintStyle paintStyle) : base(paintStyle) { InitOfficeColors(null); }
        protected virtual void InitOfficeColors(int[] office) { }
    }
}

namespace DevExpress.XtraBars.Painters
{
    public enum BarColor { Control, ControlLightLight, InfoBackColor, TrackBarColor, ActiveColor, PressedColor, TextColor, DisabledColor }
    public enum BarColor2003 { MenuCaptionBackColor, MenuCaptionBackColor2, MenuCaptionFont, MenuCaptionGlyph, MenuCaptionText, TrackBarActiveColor, ActionCaptionActiveColor, ActionCaptionColor, ActionCaptionShadowColor, GlyphShadowColor, PopupGlyphsBoxAlpha1Color, PopupGlyphsBoxAlpha2Color }
    public class PrimitivesPainterOffice2003 { public PrimitivesPainterOffice2003(Styles.BarManagerPaintStyle paintStyle) { PaintStyle = paintStyle; } public Styles.BarManagerPaintStyle PaintStyle { get; } }
}

namespace DevExpress.XtraBars.Docking.Paint
{
    public class DockElementsOffice2003Painter { public DockElementsOffice2003Painter(Styles.BarManagerPaintStyle paintStyle) { PaintStyle = paintStyle; } public Styles.BarManagerPaintStyle PaintStyle { get; } }
    public class DockElementsOffice2003Parameters { }
}
