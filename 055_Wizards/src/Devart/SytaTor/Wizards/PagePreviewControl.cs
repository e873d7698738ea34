/*
 * Draws a scaled thumbnail of a page: a drop shadow, the white sheet, a dashed margin rectangle
 * with a faint grid, and header and footer lines. Page sizes and margins are kept in millimetres
 * internally. The public margin and page-size properties convert to and from inches when IsMetric
 * is false. Every setter that affects the picture invalidates the control, and the Paint handler
 * recomputes the scale from the control size each time. Changing orientation swaps the page's
 * width and height and also rotates the four margins.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Devart.Data.Export;

namespace Devart.SytaTor.Wizards
{
  public class PagePreviewControl : System.Windows.Forms.UserControl
  {
    private enum MarginUnit { Millimeters, Inches };

    /// <summary>
    /// Paper sizes in millimetres, given as width by height in portrait orientation.
    /// </summary>
    private static Size A4 = new Size(210, 297);
    private static Size A3 = new Size(297, 420);
    private static Size Letter = new Size(216, 279);

    private static Size Legal = new Size(216, 356); 
    private static Size Tabloid = new Size(279, 432);

    private PageOrientation orientation;
    private PageFormat pageFormat;
    private bool hasHeader;
    private bool hasFooter;
    /// <summary>
    /// Distance in pixels that the shadow is shifted right and down from the page.
    /// </summary>
    private int paperOffset = 6;
    /// <summary>
    /// Chooses the unit used by the public margin and page-size properties. The stored fields stay
    /// in millimetres.
    /// </summary>
    private bool metric = true;
    
    /// <summary>
    /// Margins are stored in millimetres no matter what IsMetric is set to.
    /// </summary>
    private float leftMargin = 15;
    private float rightMargin = 15;
    private float topMargin = 15;
    private float bottomMargin = 15;

    public PagePreviewControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Switching this does not convert any stored value. It only changes how the properties read
    /// and write those values.
    /// </summary>
    public bool IsMetric
    {
      get { return this.metric; }
      set { this.metric = value; }
    }

    public PageOrientation PageOrientation
    {
      get { return this.orientation;}
      set 
      { 
        // Returning early keeps a repeated assignment of the same orientation from rotating the
        // margins a second time.
        if (this.orientation == value)
          return;
        this.orientation = value;  
        this.SetOrientationRightDataProps();
        this.Invalidate();
      }
    }
    
    public PageFormat PageFormat
    {
      get { return this.pageFormat;}
      set 
      { 
        this.pageFormat = value;  
        this.Invalidate();
      }
    }

    public float LeftMargin
    {
      get 
      {
        // For example, a stored 25.4 mm reads as 1 inch when IsMetric is false.
        if (!this.metric)
          return MillimetersToInch(this.leftMargin);
        else
          return this.leftMargin;
      }
      set 
      { 
        // When IsMetric is false, setting 1 stores 25.4 mm.
        this.leftMargin = this.metric ? (float)value : InchToMillimeters((float)value);
        this.Invalidate();
      }
    }
    public float RightMargin
    {
      get 
      {
        if (!this.metric)
          return MillimetersToInch(this.rightMargin);
        else
          return this.rightMargin;
      }
      set 
      { 
        this.rightMargin = this.metric ? (float)value : InchToMillimeters((float)value);
        this.Invalidate();
      }
    }
    public float TopMargin
    {
      get 
      {
        if (!this.metric)
          return MillimetersToInch(this.topMargin);
        else
          return this.topMargin;
      }
      set 
      { 
        this.topMargin = this.metric ? (float)value : InchToMillimeters((float)value);
        this.Invalidate();
      }
    }
    public float BottomMargin
    {
      get 
      {
        if (!this.metric)
          return MillimetersToInch(this.bottomMargin);
        else
          return this.bottomMargin;
      }
      set 
      { 
        this.bottomMargin = this.metric ? (float)value : InchToMillimeters((float)value);
        this.Invalidate();
      }
    }
    
    public bool HasHeader
    {
      get { return this.hasHeader;}
      set 
      { 
        this.hasHeader = value; 
        this.Invalidate();
      }
    }
    
    public bool HasFooter
    {
      get { return this.hasFooter;}
      set 
      { 
        this.hasFooter = value; 
        this.Invalidate();
      }
    }
    
    /// <summary>
    /// Returns the width after the landscape swap. For example, A4 in landscape gives 297 mm, or
    /// about 11.69 inches.
    /// </summary>
    public float PageWidth
    {
      get 
      {
        if (!this.metric)
        {
          Size page = this.GetCurrentPageFormatSize();
          return MillimetersToInch(page.Width);
        }
        else
          return this.GetCurrentPageFormatSize().Width;
      }
    }

    public float PageHeight
    {
      get 
      {
        if (!this.metric)
        {
          Size page = this.GetCurrentPageFormatSize();
          return MillimetersToInch(page.Height);
        }
        else
          return this.GetCurrentPageFormatSize().Height;
      }
    }

    public static float MillimetersToInch(float millimeters)
    {
      return millimeters / 25.4f;
    }
    
    public static float InchToMillimeters(float inch)
    {
      return inch * 25.4f;
    }

    /// <summary>
    /// Pixel size of the page, truncated to whole pixels. For example, on a control 201 pixels high
    /// showing A4 portrait, k = (201 - 12) / 297 ≈ 0.636, which gives 133 × 189 pixels.
    /// </summary>
    private Size GetCurrentPageSize()
    {
      Size page = GetCurrentPageFormatSize();
      float k = GetScaleFactor();
      page.Width = (int)(page.Width*k);
      page.Height = (int)(page.Height*k);
      return page;
    }

    /// <summary>
    /// Rotates the margins a quarter turn, in opposite directions for landscape and portrait, so
    /// that switching back restores them. For example, top 10, right 20, bottom 30, left 40 becomes
    /// top 20, right 30, bottom 40, left 10 in landscape, and portrait turns it back.
    /// </summary>
    private void SetOrientationRightDataProps()
    {
      float tempData = this.topMargin;
      float rightMarginData = this.rightMargin;
      float bottomMarginData = this.bottomMargin;
      float leftMargindata = this.leftMargin;
      
      if (orientation == PageOrientation.Landscape)
      {
        this.topMargin = rightMarginData;
        this.rightMargin = bottomMarginData;
        this.bottomMargin = leftMargindata;
        this.leftMargin = tempData;
      }
      else if (orientation == PageOrientation.Portrait)
      {
        this.topMargin = leftMargindata;
        this.rightMargin = tempData;
        this.bottomMargin = rightMarginData;
        this.leftMargin = bottomMarginData;
      }
    }

    /// <summary>
    /// A format that no case matches leaves the size empty. Landscape swaps the width and height.
    /// </summary>
    private Size GetCurrentPageFormatSize()
    {
      Size page = new Size();

      switch (this.pageFormat)
      {
        case PageFormat.Letter: 
          page = Letter;
          break;
        case PageFormat.Legal: 
          page = Legal;
          break;
        case PageFormat.Tabloid: 
          page = Tabloid;
          break;
        case PageFormat.A3: 
          page = A3;
          break;
        case PageFormat.A4: 
          page = A4;
          break;
      }
      
      if (orientation == PageOrientation.Landscape)
      {
        int temp = page.Width;
        page.Width = page.Height;
        page.Height = temp;
      }

      return page;
    }
    
    /// <summary>
    /// The page is fitted to the control's height in portrait and to its width in landscape,
    /// leaving 12 pixels spare. For example, the default 178-pixel width with A4 landscape gives
    /// (178 - 12) / 297 ≈ 0.559.
    /// </summary>
    private float GetScaleFactor()
    {
      int indent = 12;

      Size page = GetCurrentPageFormatSize();

      if (orientation != PageOrientation.Landscape)
        return (float)(this.Height - indent) / page.Height;
      else
        return (float)(this.Width - indent) / page.Width;
    }

    private void DrawPreview(Graphics g, Rectangle pageRect)
    {
      float scaleFactor = GetScaleFactor();

      // Draw margins
      Pen pen = new Pen(Color.Gray, 1);
      pen.DashStyle = DashStyle.Dash;
      // The margins in millimetres are scaled by the same factor as the page, and each one is
      // truncated separately.
      Rectangle marginRect = 
        new Rectangle(
        pageRect.Left + (int)(leftMargin*scaleFactor), 
        pageRect.Top + (int)(topMargin*scaleFactor), 
        pageRect.Width - (int)(rightMargin*scaleFactor) - (int)(leftMargin*scaleFactor),
        pageRect.Height - (int)(bottomMargin*scaleFactor) - (int)(topMargin*scaleFactor));

      g.DrawRectangle(pen, marginRect);
      
      // When the scaled margins overlap, the grid and the header and footer lines are skipped.
      if (marginRect.Width < 0 || marginRect.Height < 0) 
        return;
      
      Pen gridPen = new Pen(Color.FromArgb(20, 100, 100, 100), 1);
      
      // The spacing names are swapped from how they are used: vertical lines are cellHeight (10
      // px) apart, and horizontal lines are cellWidth (4 px) apart. For example, a margin area 100
      // pixels wide gets 11 vertical lines.
      int cellWidth = 4;
      int cellHeight = 10;

      int xCellCount = (int)marginRect.Width / cellHeight;
      int yCellCount = (int)marginRect.Height / cellWidth;

      int x = marginRect.Left;
      int y = marginRect.Top;

      for (int i = 0; i <= xCellCount; i++)
      {
        g.DrawLine(gridPen, x, y, x, y + marginRect.Height);
        x += cellHeight;
      }
      
      x = marginRect.Left;
      for (int i = 0; i <= yCellCount; i++)
      {
        g.DrawLine(gridPen, x, y, x + marginRect.Width, y);
        y += cellWidth;
      }

      DrawHeaderFooterMarking(g, marginRect);
    }

    private void DrawHeaderFooterMarking(Graphics g, Rectangle marginRect)
    {
      const int indent = 2;
      // The test uses the stored millimetre fields regardless of IsMetric. A line is drawn 2
      // pixels outside the margin area only when that margin is at least 10 mm and the header or
      // footer is enabled.
      const int minBoundHeaderFooter = 10; //mm
      Pen pen = new Pen(Color.Gray);
      if (topMargin >= minBoundHeaderFooter && hasHeader)
      {
        g.DrawLine(pen, marginRect.Left, marginRect.Top - indent, 
          marginRect.Right, marginRect.Top - indent); 
      }
            
      if (bottomMargin >= minBoundHeaderFooter && hasFooter)
      { 
        g.DrawLine(pen, marginRect.Left, marginRect.Bottom + indent, 
          marginRect.Right, marginRect.Bottom + indent); 
      }
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // PagePreviewControl
      // 
      this.Name = "PagePreviewControl";
      this.Size = new System.Drawing.Size(178, 201);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.PagePreviewControl_Paint);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Paints the shadow first, offset by paperOffset, then the white page over it, both centred in
    /// the control, then the page border, then the margins and grid.
    /// </summary>
    private void PagePreviewControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      Rectangle rectPage = new Rectangle(new Point(0), GetCurrentPageSize());

      Rectangle rectShadow = rectPage;
      // Centring example: on a control 178 pixels wide with a page 133 pixels wide, the x offset
      // is 89 - 66 = 23.
      rectShadow.Offset(this.Width/2 - rectPage.Width/2, this.Height/2 - rectPage.Height/2);
      rectShadow.X += paperOffset;
      rectShadow.Y += paperOffset;
      g.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.ControlDark)), rectShadow);
      
      rectPage.Offset(this.Width/2 - rectPage.Width/2, this.Height/2 - rectPage.Height/2);
      g.FillRectangle(new SolidBrush(Color.White), rectPage);

      // Draw page borders
      Pen pen = new Pen(Color.Black);
      pen.Alignment = PenAlignment.Inset;
      g.DrawRectangle(new Pen(Color.Black), rectPage);

      this.DrawPreview(g, rectPage);
    }
  }
}
