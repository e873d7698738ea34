/*
 * Registers a DevExpress bar paint style named "VS2005" that keeps the Office 2003 painters and
 * replaces only the colors. CreatePainters installs BarVS2005DrawParameters, whose CreateColors
 * returns BarVS2005ColorConstants. When those constants are set up, the Office 2003 colors are
 * applied first. Then, only if no office color array was passed, they are overwritten from a fixed
 * table of RGB values.
 */
using System;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Styles;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraBars.Drawing;
using System.Resources;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking.Paint;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Painters;

namespace JallaRel.DbTools
{
  public class BarManagerVS2005PaintStyle : BarManagerOffice2003PaintStyle
  {
    private string fName = "VS2005";

    public BarManagerVS2005PaintStyle(BarManagerPaintStyleCollection collection) : base(collection) {}

    /// <summary>
    /// Fills the four painter fields the base style draws with; only the draw parameters differ
    /// from Office 2003, and they bring in the VS2005 color set.
    /// </summary>
    protected override void CreatePainters()
    {
      fDrawParameters = new BarVS2005DrawParameters(this);
      fPrimitivesPainter = new PrimitivesPainterOffice2003(this);
      fElementsPainter = new DockElementsOffice2003Painter(this);
      fElementsParameters = new DockElementsOffice2003Parameters();
    }

    public override string Name
    {
      get { return fName; }
    }
  }

  public class BarVS2005DrawParameters : BarOffice2003DrawParameters
  {
    public BarVS2005DrawParameters(BarManagerPaintStyle paintStyle) : base(paintStyle) {} 

    protected override BarColorConstants CreateColors()
    {
      return new BarVS2005ColorConstants(this.PaintStyle);
    }
  }

  public class BarVS2005ColorConstants : BarOffice2003ColorConstants
  {
    public BarVS2005ColorConstants(BarManagerPaintStyle paintStyle) : base(paintStyle) {}

    /// <summary>
    /// RGB values without alpha, read by position in InitOfficeColors, so their order must match
    /// the indexes used there; every entry is read, and some more than once.
    /// </summary>
    static private int[] Office2005Colors = new int[]
    {
          0x009EFF,
          0x002EB6,
          0xECECEC,
          0xB1BBC8,
          0x9FBCFF,
          0x9FBCFF,
          0xD4E0FF,
          0x9FBCFF,
          0x002EB6,
          0xEDF3FF,
          0xFFFFFF,
          0xC2DBFE,
          0xFF0000,
          0xC2DBFE,
          0xC00000,
          0xFFFFFF,
          0xE4EFFF,
          0x003399,
          0xEDF3FF,
          0xC2DBFE,
          0x9FBCFF,
          0x9FBCFF,
    };

    /// <summary>
    /// Adds an opaque alpha byte to a 24-bit RGB value, e.g. 0x123456 becomes 0xFF123456; unchecked
    /// lets the sum, which exceeds int.MaxValue, wrap to the negative int that Color.FromArgb
    /// expects.
    /// </summary>
    private Color AsColor(int value)
    {
      return Color.FromArgb(unchecked((int)(value + 0xff000000)));
    }

    protected override void InitOfficeColors(Int32[] office)
    {
      // The base values are set first, so any entry not assigned below keeps what the base gave
      // it.
      base.InitOfficeColors(office);
      // When a color array is supplied the base result stands; the table is applied only for a
      // null argument.
      if (office != null) return;
      Appearance(BarAppearance.TopPanel).BackColor = AsColor(Office2005Colors[0]);
      Appearance(BarAppearance.TopPanel).BackColor2 = AsColor(Office2005Colors[1]);
      Appearance(BarAppearance.BottomPanel).BackColor = AsColor(Office2005Colors[2]);
      Appearance(BarAppearance.BottomPanel).BackColor2 = AsColor(Office2005Colors[3]);
      fMenuAppearance.Menu.BackColor = AsColor(Office2005Colors[18]);
      fMenuAppearance.Menu.BorderColor = AsColor(Office2005Colors[19]);
	  
      fColors[BarColor2003.MenuCaptionBackColor] = AsColor(Office2005Colors[4]);
      fColors[BarColor2003.MenuCaptionBackColor2] = AsColor(Office2005Colors[5]);
      fColors[BarColor2003.MenuCaptionFont] = AsColor(Office2005Colors[6]);
      fColors[BarColor2003.MenuCaptionGlyph] = AsColor(Office2005Colors[7]);
      fColors[BarColor2003.MenuCaptionText] = AsColor(Office2005Colors[8]);
      // Control and ControlLightLight get the same color through one chained assignment.
      fColors[BarColor.ControlLightLight] = fColors[BarColor.Control] = AsColor(Office2005Colors[9]);
      fColors[BarColor.InfoBackColor] = AsColor(Office2005Colors[10]);
      fColors[BarColor2003.TrackBarActiveColor] = AsColor(Office2005Colors[11]);
      fColors[BarColor.TrackBarColor] = AsColor(Office2005Colors[12]);
      // Entries 12 and 13 are shared: 13 gives the active action caption, active and pressed
      // colors, and 12 gives the track bar and inactive action caption colors.
      fColors[BarColor2003.ActionCaptionActiveColor] = AsColor(Office2005Colors[13]);
      fColors[BarColor.ActiveColor] = AsColor(Office2005Colors[13]);
      fColors[BarColor2003.ActionCaptionColor] = AsColor(Office2005Colors[12]);
      fColors[BarColor.PressedColor] = AsColor(Office2005Colors[13]);
      fColors[BarColor.TextColor] = AsColor(Office2005Colors[14]);
      fColors[BarColor.DisabledColor] = AsColor(Office2005Colors[15]);
      fColors[BarColor2003.ActionCaptionShadowColor] = AsColor(Office2005Colors[16]);
      fColors[BarColor2003.GlyphShadowColor] = AsColor(Office2005Colors[17]);

      fColors[BarColor2003.PopupGlyphsBoxAlpha1Color] = AsColor(Office2005Colors[20]); 
      fColors[BarColor2003.PopupGlyphsBoxAlpha2Color] = AsColor(Office2005Colors[21]); 
    }
  }
}
