// Stand-in for the DevExpress.Utils namespace of the DevExpress WinForms library (not to be had here):
// the formatting, appearance and tool-tip helpers that the editors, bars and grids of the callers share.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click }
    public enum ToolTipType { Default, Standard, SuperTip }
    public enum WordWrap { Default, NoWrap, Wrap }

    [Flags]
    public enum StyleOptions
    {
        None = 0, StyleEnabled = 1, UseBackColor = 2, UseForeColor = 4, UseFont = 8, UseHorzAlignment = 16,
        UseVertAlignment = 32, UseWordWrap = 64, UseImage = 128, UseDrawFocusRect = 256, UseDrawEndEllipsis = 512
    }

    /// <summary>How a value is turned into display text: a format string applied by type.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FormatInfo
    {
        public FormatInfo() { }
        public string FormatString { get; set; } = "";
        public FormatType FormatType { get; set; }
        public IFormatProvider Format { get; set; }
        public string GetDisplayText(object val)
        {
            if (val == null || val is DBNull) return "";
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString)) return Convert.ToString(val);
            IFormattable f = val as IFormattable;
            return f != null ? f.ToString(FormatString, Format) : string.Format(Format, "{0:" + FormatString + "}", val);
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TextOptions
    {
        public static readonly TextOptions DefaultOptionsNoWrapEx = new TextOptions();
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public StringFormat GetStringFormat()
        {
            StringFormat sf = new StringFormat();
            sf.Alignment = HAlignment == HorzAlignment.Center ? StringAlignment.Center : HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            sf.LineAlignment = VAlignment == VertAlignment.Top ? StringAlignment.Near : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (WordWrap != WordWrap.Wrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
            return sf;
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseImage { get; set; }
    }

    /// <summary>Colours, font and text layout of one painted element.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AppearanceObject
    {
        public AppearanceObject() { }
        public AppearanceObject(string name) { Name = name; }
        public string Name { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
        public Font Font { get; set; } = Control.DefaultFont;
        public int FontHeight { get { return Font.Height; } }
        public TextOptions TextOptions { get; } = new TextOptions();
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public void Assign(AppearanceObject source)
        {
            BackColor = source.BackColor; BackColor2 = source.BackColor2; ForeColor = source.ForeColor;
            BorderColor = source.BorderColor; Font = source.Font;
            TextOptions.HAlignment = source.TextOptions.HAlignment; TextOptions.VAlignment = source.TextOptions.VAlignment;
        }
        public void Reset() { BackColor = ForeColor = BorderColor = Color.Empty; Font = Control.DefaultFont; }
        public StringFormat GetStringFormat() { return TextOptions.GetStringFormat(); }
        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds)
        {
            using (Brush b = new SolidBrush(ForeColor.IsEmpty ? SystemColors.WindowText : ForeColor))
                cache.Graphics.DrawString(text, Font, b, bounds, GetStringFormat());
        }
    }

    /// <summary>An older-style named appearance (colours and font) that grids keep in style tables.</summary>
    public class ViewStyle : AppearanceObject
    {
        public ViewStyle() { }
        public string StyleName { get { return Name; } }
        public ViewStyle(string name, string parent, Font font, Color backColor, Color foreColor) : base(name)
        { Font = font; BackColor = backColor; ForeColor = foreColor; }
        public ViewStyle(string name, string parent, Font font, string element, StyleOptions options, bool useWordWrap, bool useDrawEndEllipsis, bool useDrawFocusRect,
            HorzAlignment hAlignment, VertAlignment vAlignment, Image image, Color backColor, Color foreColor) : this(name, parent, font, backColor, foreColor)
        { Options1 = options; TextOptions.HAlignment = hAlignment; TextOptions.VAlignment = vAlignment; TextOptions.WordWrap = useWordWrap ? WordWrap.Wrap : WordWrap.NoWrap; }
        public StyleOptions Options1 { get; set; }
        public HorzAlignment HAlignment { get { return TextOptions.HAlignment; } set { TextOptions.HAlignment = value; } }
        public VertAlignment VAlignment { get { return TextOptions.VAlignment; } set { TextOptions.VAlignment = value; } }
    }

    /// <summary>Styles by name.</summary>
    public class ViewStyleHashtable : System.Collections.DictionaryBase { }

    public class ViewStyleEx : ViewStyle
    {
        public ViewStyleEx() { }
        public ViewStyleEx(string name, string parent, Font font, Color backColor, Color foreColor) : base(name, parent, font, backColor, foreColor) { }
        public ViewStyleEx(string name, string parent, Font font, string element, StyleOptions options, HorzAlignment hAlignment, Image image, Color backColor, Color foreColor)
            : base(name, parent, font, backColor, foreColor) { Options1 = options; TextOptions.HAlignment = hAlignment; }
        public ViewStyleEx(string name, string parent, Font font, string element, StyleOptions options, bool useWordWrap, bool useDrawEndEllipsis, bool useDrawFocusRect,
            HorzAlignment hAlignment, VertAlignment vAlignment, Image image, Color backColor, Color foreColor, Color backColor2, LinearGradientMode gradientMode)
            : base(name, parent, font, element, options, useWordWrap, useDrawEndEllipsis, useDrawFocusRect, hAlignment, vAlignment, image, backColor, foreColor) { BackColor2 = backColor2; }
    }

    /// <summary>A list of images addressed by index, as an ImageList.</summary>
    public class ImageCollection : Component
    {
        ImageList list = new ImageList();
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }
        public Size ImageSize { get { return list.ImageSize; } set { list.ImageSize = value; } }
        public Color TransparentColor { get { return list.TransparentColor; } set { list.TransparentColor = value; } }
        public ImageList.ImageCollection Images { get { return list.Images; } }
        public ImageCollectionStreamer ImageStream { get; set; }
        public void AddImage(Image image) { list.Images.Add(image); }
        public void AddImageStrip(Image strip) { list.Images.AddStrip(strip); }
        public static implicit operator ImageList(ImageCollection c) { return c?.list; }
        protected override void Dispose(bool disposing) { if (disposing) list.Dispose(); base.Dispose(disposing); }
    }

    [Serializable]
    public class ImageCollectionStreamer { }

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public string ToolTip { get; set; }
        public string Title { get; set; }
        public object SelectedObject { get; set; }
        public Control SelectedControl { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public bool Show { get; set; } = true;
    }
    public delegate void ToolTipControllerBeforeShowEventHandler(object sender, ToolTipControllerShowEventArgs e);

    /// <summary>Shows tool tips for the controls it serves, through a Windows Forms ToolTip.</summary>
    public class ToolTipController : Component
    {
        ToolTip tip = new ToolTip();
        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }
        public static ToolTipController DefaultController { get; } = new ToolTipController();
        public int InitialDelay { get { return tip.InitialDelay; } set { tip.InitialDelay = value; } }
        public int ReshowDelay { get { return tip.ReshowDelay; } set { tip.ReshowDelay = value; } }
        public int AutoPopDelay { get { return tip.AutoPopDelay; } set { tip.AutoPopDelay = value; } }
        public bool Active { get { return tip.Active; } set { tip.Active = value; } }
        public ToolTipType ToolTipType { get; set; }
        public event ToolTipControllerBeforeShowEventHandler BeforeShow;
        public void ShowHint(string text, Point location)
        {
            ToolTipControllerShowEventArgs e = new ToolTipControllerShowEventArgs { ToolTip = text };
            BeforeShow?.Invoke(this, e);
            Form f = Form.ActiveForm;
            if (e.Show && f != null) tip.Show(e.ToolTip, f, f.PointToClient(location));
        }
        public void HideHint() { Form f = Form.ActiveForm; if (f != null) tip.Hide(f); }
        public void SetToolTip(Control control, string text) { tip.SetToolTip(control, text); }
    }

    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : base(buttons, clicks, x, y, delta) { }
        public bool Handled { get; set; }
        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
        { return e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta); }
    }

}

namespace DevExpress
{
    /// <summary>A property description given by a "Type,Property" key.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DXDescriptionAttribute : DescriptionAttribute
    {
        public DXDescriptionAttribute(string description) : base(description) { }
    }
}

namespace DevExpress.Utils.Drag
{
    public class DragController
    {
        public static object DragObject { get; set; }
        public static bool IsDragging { get { return DragObject != null; } }
        public static void CancelDrag() { DragObject = null; }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption) { Caption = caption; }
        public DXMenuItem(string caption, EventHandler click) { Caption = caption; Click += click; }
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public bool BeginGroup { get; set; }
        public object Tag { get; set; }
        public Image Image { get; set; }
        public event EventHandler Click;
        public void OnClick() { Click?.Invoke(this, EventArgs.Empty); }
        public void GenerateClickEvent() { OnClick(); }
    }

    public class DXMenuCheckItem : DXMenuItem
    {
        public DXMenuCheckItem() { }
        public DXMenuCheckItem(string caption, bool check) : base(caption) { Checked = check; }
        public bool Checked { get; set; }
    }
}
