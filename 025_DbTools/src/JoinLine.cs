using System;
using JallaRel.DbTools.QueryBuilder;

/// <summary>
/// Connector drawn between two table boxes for one join; it keeps the left side bound to the join's
/// LeftTable so the outer-join flags land on the right end.
/// </summary>
internal class JoinLine : IMatchSelectable
{
  public const int ImageNormal = 0;
  public const int ImageSelected = 1;
  public const int ImageLeftUnmatched = 2;
  public const int ImageLeftUnmatchedSelected = 3;
  public const int ImageRightUnmatched = 4;
  public const int ImageRightUnmatchedSelected = 5;
  public const int ImageBothUnmatched = 6;
  public const int ImageBothUnmatchedSelected = 7;
  /// <summary>
  /// These equal the literal 20 and 3 the methods use; changing them alone alters nothing.
  /// </summary>
  private const int ConnectorLength = 20;
  private const int LineCount = 3;

  private static System.Windows.Forms.ImageList joinImages;
  private JallaRel.DbTools.QueryBuilder.Join join;
  private System.Drawing.Point[] connectorPoints;
  private System.Drawing.Point[] anchorPoints;
  private System.Drawing.Point[] pointBufferA;
  private System.Drawing.Point[] pointBufferB;
  private System.Drawing.Drawing2D.GraphicsPath hitPath;
  private System.Drawing.Pen darkPen;
  private System.Drawing.Pen lightPen;
  private System.Drawing.Pen blackPen;
  private System.Drawing.Pen whitePen;
  private System.Drawing.Pen nearWhitePen;
  private System.Drawing.SolidBrush fillBrush;
  private System.Drawing.SolidBrush transparentBrush;
  private System.Drawing.Point markerSize;
  private System.Drawing.Point markerInnerSize;
  private FromListControl leftControl;
  private FromListControl rightControl;
  private int leftItemIndex;
  private int rightItemIndex;
  private string leftColumnName;
  private string rightColumnName;
  private int leftWidth;
  private int rightWidth;
  private int itemHeight;
  private int headerOffset;
  private QueryDesigner designer;
  private bool isSelected;
  private string leftQualifiedName;
  private string rightQualifiedName;
  private bool markLeftHalf;
  private bool markRightHalf;

  private System.Drawing.Drawing2D.GraphicsPath markerPath = new System.Drawing.Drawing2D.GraphicsPath();
  private System.Drawing.Drawing2D.GraphicsPath unmatchedPath = new System.Drawing.Drawing2D.GraphicsPath();
  private System.Drawing.Pen hitTestPen = new System.Drawing.Pen(System.Drawing.Color.Black, 10f);
  private System.Drawing.Color fillColor = System.Drawing.Color.FromArgb(255, 200, 200, 200);
  private string joinOperator = "=";
  private System.Drawing.PointF[] baseLine = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] line2 = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] line1 = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] line3 = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] line4 = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] marker = new System.Drawing.PointF[4];
  private bool isForward = true;

  /// <summary>
  /// One image strip shared by all lines, cut into 19x19 icons whose order must match the Image*
  /// constants (0 normal to 7 both unmatched selected).
  /// </summary>
  static JoinLine()
  {
    JoinLine.joinImages = new System.Windows.Forms.ImageList();
    JoinLine.joinImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
    JoinLine.joinImages.ImageSize = new System.Drawing.Size(19, 19);
    JoinLine.joinImages.TransparentColor = System.Drawing.Color.Fuchsia;
    JoinLine.joinImages.Images.AddStrip(JallaRel.DbTools.Utils.MiscUtils.GetBitmap(typeof(JoinLine).Assembly, "Joins.bmp"));
  }

  /// <summary>
  /// A_1 and A_2 may come in either order; they are swapped so leftControl always shows the join's
  /// LeftTable, and the item indexes are swapped with them.
  /// </summary>
  internal JoinLine(QueryDesigner A_0, FromListControl A_1, FromListControl A_2, int A_3, int A_4, JallaRel.DbTools.QueryBuilder.Join A_5)
  {
    this.join = A_5;
    this.designer = A_0;
    this.anchorPoints = new System.Drawing.Point[4];
    this.connectorPoints = new System.Drawing.Point[4];
    this.pointBufferB = new System.Drawing.Point[5];
    this.pointBufferA = new System.Drawing.Point[5];
    this.hitPath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
    this.darkPen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, 128, 128, 128), 1f);
    this.lightPen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, 192, 192, 192), 1f);
    this.darkPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
    this.whitePen = new System.Drawing.Pen(System.Drawing.Color.White, 1f);
    this.whitePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
    this.nearWhitePen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(250, 250, 250), 1f);
    this.nearWhitePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
    this.blackPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
    this.blackPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
    this.fillBrush = new System.Drawing.SolidBrush(this.fillColor);
    this.transparentBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0, 0));
    this.markerSize = new System.Drawing.Point(10, 10);
    this.markerInnerSize = new System.Drawing.Point(this.markerSize.X - 1, this.markerSize.Y - 1);
    bool flag = A_1.r() == A_5.LeftTable;
    if (flag)
    {
      this.leftControl = A_1;
      this.rightControl = A_2;
      this.leftItemIndex = A_3;
      this.rightItemIndex = A_4;
    }
    else
    {
      this.leftControl = A_2;
      this.rightControl = A_1;
      this.leftItemIndex = A_4;
      this.rightItemIndex = A_3;
    }
    this.itemHeight = this.leftControl.GetItemHeight(0);
    // Offset from the box top to the middle of a row, used to place the anchor on the joined
    // column's row centre.
    this.headerOffset = 2 * FromListControl.c() + FromListControl.e() + (int)((float)this.itemHeight / 2f);
    // Item indexes are one-based against Columns (index 0 is not a column), so index 3 reads
    // Columns[2].
    this.leftQualifiedName = this.leftControl.g() + "." + ((JallaRel.DbTools.IDbObject)this.leftControl.i().Columns[this.leftItemIndex - 1]).Name;
    this.rightQualifiedName = this.rightControl.g() + "." + ((JallaRel.DbTools.IDbObject)this.rightControl.i().Columns[this.rightItemIndex - 1]).Name;
    this.leftColumnName = ((JallaRel.DbTools.IDbObject)this.leftControl.i().Columns[this.leftItemIndex - 1]).Name;
    this.rightColumnName = ((JallaRel.DbTools.IDbObject)this.rightControl.i().Columns[this.rightItemIndex - 1]).Name;
    // Anchors must exist before ComputeConnector, which reads all four; the bounding corners it
    // returns are discarded here.
    this.UpdateAnchors();
    System.Drawing.Point point = new System.Drawing.Point(0, 0);
    this.ComputeConnector(ref point, ref point);
  }
  /// <summary>
  /// Rebuilds the four anchors: 0 and 1 are 20 px left and right of the left box, 2 and 3 the same
  /// for the right box. Returns false when the left box has not moved or resized, and then the
  /// right box is not rechecked either.
  /// </summary>
  protected bool UpdateAnchors()
  {
    bool flag = this.anchorPoints[0] == this.leftControl.Location && this.leftWidth == this.leftControl.Width;
    bool result;
    if (flag)
    {
      result = false;
    }
    else
    {
      this.anchorPoints[0].X = this.leftControl.Location.X;
      this.anchorPoints[0].Y = this.leftControl.Location.Y;
      this.leftWidth = this.leftControl.Width;
      System.Drawing.Rectangle rectangle = this.leftControl.GetItemRectangle(this.leftItemIndex);
      int num = rectangle.Y;
      // A row scrolled above the list clamps to the top; one below the visible area clamps to just
      // above the bottom edge.
      flag = num < 0;
      if (flag)
      {
        num = 0;
      }
      else
      {
        flag = num > this.leftControl.Height - this.headerOffset;
        if (flag)
        {
          num = this.leftControl.Height - this.headerOffset - (int)((float)rectangle.Height / 2f);
        }
      }
      this.anchorPoints[0].Y += this.headerOffset + num;
      // Final clamp keeps the anchor at least 7 px above the box's bottom edge.
      int num2 = this.leftControl.Height + this.leftControl.Top - 7;
      flag = this.anchorPoints[0].Y > num2;
      if (flag)
      {
        this.anchorPoints[0].Y = num2;
      }
      this.anchorPoints[1] = this.anchorPoints[0];
      this.anchorPoints[0].X -= 20;
      this.anchorPoints[1].X += this.leftWidth + 20;
      bool flag2 = this.anchorPoints[2] == this.rightControl.Location && this.rightWidth == this.rightControl.Width;
      if (flag2)
      {
        result = false;
      }
      else
      {
        this.anchorPoints[2].X = this.rightControl.Location.X;
        this.anchorPoints[2].Y = this.rightControl.Location.Y;
        this.rightWidth = this.rightControl.Width;
        rectangle = this.rightControl.GetItemRectangle(this.rightItemIndex);
        num = rectangle.Y;
        flag = num < 0;
        if (flag)
        {
          num = 0;
        }
        else
        {
          flag = num > this.rightControl.Height - this.headerOffset;
          if (flag)
          {
            num = this.rightControl.Height - this.headerOffset - (int)((float)rectangle.Height / 2f);
          }
        }
        this.anchorPoints[2].Y += this.headerOffset + num;
        num2 = this.rightControl.Height + this.rightControl.Top - 7;
        flag = this.anchorPoints[2].Y > num2;
        if (flag)
        {
          this.anchorPoints[2].Y = num2;
        }
        this.anchorPoints[3] = this.anchorPoints[2];
        this.anchorPoints[2].X -= 20;
        this.anchorPoints[3].X += this.rightWidth + 20;
        result = true;
      }
    }
    return result;
  }
  /// <summary>
  /// Picks the pair of anchors, one per box, with the smallest horizontal gap. Index i encodes left
  /// side i/2 and right side i%2+2, e.g. i=2 means left box's right edge to right box's left edge.
  /// </summary>
  private void ComputeConnector(ref System.Drawing.Point A_0, ref System.Drawing.Point A_1)//computes connector points, returns their bounding corners
  {
    int[] array = new int[4];
    array[0] = Math.Abs(this.anchorPoints[0].X - this.anchorPoints[2].X);
    array[1] = Math.Abs(this.anchorPoints[0].X - this.anchorPoints[3].X);
    array[2] = Math.Abs(this.anchorPoints[1].X - this.anchorPoints[2].X);
    array[3] = Math.Abs(this.anchorPoints[1].X - this.anchorPoints[3].X);
    // Sentinel larger than any screen gap; on ties the earlier index wins.
    int num = 1000000;
    int num2 = 0;
    for (int i = 0; i < 4; i++)
    {
      bool flag = array[i] < num;
      if (flag)
      {
        num = array[i];
        num2 = i;
      }
    }
    // Only cases 1 and 2 change isForward; for 0 and 3 (both ends on the same side) the previous
    // direction is kept.
    bool flag2 = num2 == 1;
    if (flag2)
    {
      this.isForward = false;
    }
    bool flag3 = num2 == 2;
    if (flag3)
    {
      this.isForward = true;
    }
    // Points 0 and 3 are pushed 20 px back toward their boxes, so the path is box edge, anchor,
    // anchor, box edge.
    this.connectorPoints[1] = (this.connectorPoints[0] = this.anchorPoints[num2 / 2]);
    this.connectorPoints[2] = (this.connectorPoints[3] = this.anchorPoints[num2 % 2 + 2]);
    bool flag4 = num2 / 2 == 0;
    int num3;
    if (flag4)
    {
      num3 = 1;
    }
    else
    {
      num3 = -1;
    }
    bool flag5 = num2 % 2 == 0;
    int num4;
    if (flag5)
    {
      num4 = 1;
    }
    else
    {
      num4 = -1;
    }
    this.connectorPoints[0].X += num3 * 20;
    this.connectorPoints[3].X += num4 * 20;
    A_0.X = Math.Min(Math.Min(this.connectorPoints[0].X, this.connectorPoints[1].X), Math.Min(this.connectorPoints[2].X, this.connectorPoints[3].X));
    A_0.Y = Math.Min(Math.Min(this.connectorPoints[0].Y, this.connectorPoints[1].Y), Math.Min(this.connectorPoints[2].Y, this.connectorPoints[3].Y));
    A_1.X = Math.Max(Math.Max(this.connectorPoints[0].X, this.connectorPoints[1].X), Math.Max(this.connectorPoints[2].X, this.connectorPoints[3].X));
    A_1.Y = Math.Max(Math.Max(this.connectorPoints[0].Y, this.connectorPoints[1].Y), Math.Max(this.connectorPoints[2].Y, this.connectorPoints[3].Y));
    // Angle of the middle segment, in radians, which BuildLines uses to slant the parallel
    // strokes.
    double num5 = this.GetDirectionAngle(this.connectorPoints[1], this.connectorPoints[2]);
    // A copy is passed because BuildLines shifts Y values that connectorPoints must keep for hit
    // tests and bounds.
    this.BuildLines((System.Drawing.Point[])this.connectorPoints.Clone(), num5);
  }
  /// <summary>
  /// Sets which half of the marker shows an unmatched side. Which half depends on isForward, so the
  /// same join marks the opposite half when the boxes swap places.
  /// </summary>
  private void UpdateUnmatchedMarkers()
  {
    bool flag = this.leftControl.r() != this.join.LeftTable;
    if (flag)
    {
      // A caller may have swapped the controls through the setters; they are put back in line with
      // the join before the flags are read.
      FromListControl control = this.leftControl;
      this.leftControl = this.rightControl;
      this.rightControl = control;
      int num = this.leftItemIndex;
      this.leftItemIndex = this.rightItemIndex;
      this.rightItemIndex = num;
      this.Refresh();
    }
    this.markLeftHalf = false;
    this.markRightHalf = false;
    bool unMatchedRight = this.join.UnMatchedRight;
    if (unMatchedRight)
    {
      bool forward = this.isForward;
      if (forward)
      {
        this.markRightHalf = true;
      }
      else
      {
        this.markLeftHalf = true;
      }
    }
    bool unMatchedLeft = this.join.UnMatchedLeft;
    if (unMatchedLeft)
    {
      bool forward2 = this.isForward;
      if (forward2)
      {
        this.markLeftHalf = true;
      }
      else
      {
        this.markRightHalf = true;
      }
    }
    this.unmatchedPath.Reset();
    bool flag2 = this.markLeftHalf && this.markRightHalf;
    System.Drawing.PointF[] array;
    if (flag2)
    {
      array = new System.Drawing.PointF[]
      {
        default(System.Drawing.PointF),
        default(System.Drawing.PointF),
        default(System.Drawing.PointF),
        default(System.Drawing.PointF)
      };
      // marker holds top(0), left(1), bottom(2), right(3) of a diamond; these rectangles span its
      // full box or its left or right half.
      array[0].X = (array[1].X = this.marker[1].X);
      array[0].Y = (array[3].Y = this.marker[0].Y);
      array[2].X = (array[3].X = this.marker[3].X);
      array[1].Y = (array[2].Y = this.marker[2].Y);
      this.unmatchedPath.AddPolygon(array);
    }
    else
    {
      bool leftHalf = this.markLeftHalf;
      System.Drawing.PointF[] array2;
      if (leftHalf)
      {
        array2 = new System.Drawing.PointF[]
        {
          default(System.Drawing.PointF),
          default(System.Drawing.PointF),
          default(System.Drawing.PointF),
          default(System.Drawing.PointF)
        };
        array2[0].X = (array2[1].X = this.marker[1].X);
        array2[0].Y = (array2[3].Y = this.marker[0].Y);
        array2[2].X = (array2[3].X = this.marker[0].X);
        array2[1].Y = (array2[2].Y = this.marker[2].Y);
        this.unmatchedPath.AddPolygon(array2);
      }
      else
      {
        bool rightHalf = this.markRightHalf;
        System.Drawing.PointF[] array3;
        if (rightHalf)
        {
          array3 = new System.Drawing.PointF[]
          {
            default(System.Drawing.PointF),
            default(System.Drawing.PointF),
            default(System.Drawing.PointF),
            default(System.Drawing.PointF)
          };
          array3[0].X = (array3[1].X = this.marker[0].X);
          array3[0].Y = (array3[3].Y = this.marker[0].Y);
          array3[2].X = (array3[3].X = this.marker[3].X);
          array3[1].Y = (array3[2].Y = this.marker[2].Y);
          this.unmatchedPath.AddPolygon(array3);
        }
      }
    }
  }
  public string GetJoinOperator() => this.joinOperator;

  public void SetJoinOperator(string A_0)
  {
    this.joinOperator = A_0;
  }
  internal bool Refresh()
  {
    this.UpdateAnchors();
    System.Drawing.Point point = new System.Drawing.Point(0, 0);
    System.Drawing.Point A_ = new System.Drawing.Point(0, 0);
    this.ComputeConnector(ref point, ref A_);
    return true;
  }
  internal bool RefreshWithPoints(FromListControl A_0, ref System.Drawing.Point A_1, ref System.Drawing.Point A_2)
  {
    this.UpdateAnchors();
    this.ComputeConnector(ref A_1, ref A_2);
    return true;
  }
  /// <summary>
  /// Angle in [0, pi/2] from a normalised slope; a vertical segment gives pi/2 and a horizontal one
  /// gives 0.
  /// </summary>
  private double GetAcuteAngle(System.Drawing.PointF A_0, System.Drawing.PointF A_1)
  {
    double num = (double)Math.Abs(A_1.X - A_0.X);
    double num2 = (double)Math.Abs(A_1.Y - A_0.Y);
    double result = 0.0;
    // Below 0.01 px on either axis the slope is degenerate, so fixed angles are used in place of
    // acos.
    bool flag = num > 0.01 && num2 > 0.01;
    double result2;
    if (flag)
    {
      float num3 = (float)(num / num2);
      float num4 = 1f / (1f + num3);
      float num5 = num3 * num4;
      System.Drawing.PointF pointF = new System.Drawing.PointF(1f, 0f);
      System.Drawing.PointF pointF2 = new System.Drawing.PointF(num5, num4);
      double num6 = Math.Sqrt((double)(pointF.X * pointF.X + pointF.Y * pointF.Y));
      double num7 = Math.Sqrt((double)(pointF2.X * pointF2.X + pointF2.Y * pointF2.Y));
      result = Math.Acos((double)(pointF.X * pointF2.X + pointF.Y * pointF2.Y) / (num6 * num7));
    }
    else
    {
      bool flag2 = num <= 0.01;
      if (flag2)
      {
        result = 1.5707963267948966;
      }
    }
    result2 = result;
    return result2;
  }
  /// <summary>
  /// Extends the acute angle to a full-circle direction from the quadrant of A_1 relative to A_0. Y
  /// grows downward, so A_0.Y &lt; A_1.Y means pointing down.
  /// </summary>
  private double GetDirectionAngle(System.Drawing.PointF A_0, System.Drawing.PointF A_1)//calculates the direction angle between two points
  {
    double num = (double)Math.Abs(A_1.X - A_0.X);
    double num2 = (double)Math.Abs(A_1.Y - A_0.Y);
    double result = 0.0;
    bool flag = num > 0.01 && num2 > 0.01;
    if (flag)
    {
      float num3 = (float)(num / num2);
      float num4 = 1f / (1f + num3);
      float num5 = num3 * num4;
      System.Drawing.PointF pointF = new System.Drawing.PointF(1f, 0f);
      System.Drawing.PointF pointF2 = new System.Drawing.PointF(num5, num4);
      double num6 = Math.Sqrt((double)(pointF.X * pointF.X + pointF.Y * pointF.Y));
      double num7 = Math.Sqrt((double)(pointF2.X * pointF2.X + pointF2.Y * pointF2.Y));
      result = Math.Acos((double)(pointF.X * pointF2.X + pointF.Y * pointF2.Y) / (num6 * num7));
    }
    else
    {
      bool flag2 = num <= 0.01;
      if (flag2)
      {
        result = 1.5707963267948966;
      }
    }
    bool flag3 = A_0.X < A_1.X;
    if (flag3)
    {
      flag3 = (A_0.Y < A_1.Y);
      if (flag3)
      {
        result = 6.2831853071795862 - result;
      }
    }
    bool flag4 = A_0.X >= A_1.X;
    if (flag4)
    {
      flag4 = (A_0.Y > A_1.Y);
      if (flag4)
      {
        result = 3.1415926535897931 - result;
      }
      flag4 = (A_0.Y < A_1.Y);
      if (flag4)
      {
        result += 3.1415926535897931;
      }
    }
    return result;
  }
  /// <summary>
  /// Shifts the first two points by A_1*A_3 and the last two by A_2*A_3 px vertically; A_1 and A_2
  /// are +1 or -1 and pick the direction per end.
  /// </summary>
  private void OffsetLine(System.Drawing.PointF[] A_0, int A_1, int A_2, int A_3)
  {
    A_0[0].Y += (float)(A_1 * A_3);
    A_0[1].Y += (float)(A_1 * A_3);
    A_0[2].Y += (float)(A_2 * A_3);
    A_0[3].Y += (float)(A_2 * A_3);
  }
  /// <summary>
  /// Builds four strokes offset 1 to 4 px from the base path, giving a bevelled look. Inner X
  /// values are sheared by the tan terms so the strokes stay parallel along the slanted middle
  /// segment.
  /// </summary>
  private void BuildLines(System.Drawing.Point[] A_0, double A_1)
  {
    float num = 1f;
    int num2 = 1;
    int num3 = 1;
    float num4 = 1f;
    float num5 = 1f;
    float num6 = 0.5f;   
    // Angles in the left half-plane are folded toward zero when the path is not a plain
    // left-to-right run.
    bool flag = A_0[0].X >= A_0[1].X || A_0[2].X <= A_0[3].X;
    if (flag)
    {
      flag = (A_1 >= 1.5707963267948966 && A_1 <= 4.71238898038469);
      if (flag)
      {
        A_1 = -(A_1 - 3.1415926535897931);
      }
    }
    flag = (A_0[0].X < A_0[1].X && A_0[2].X < A_0[3].X && A_0[1].X >= A_0[2].X || A_0[0].X > A_0[1].X && A_0[2].X > A_0[3].X && A_0[1].X <= A_0[2].X);
    if (flag)
    {
      flag = (A_0[1].X < A_0[2].X || A_0[1].X > A_0[2].X);
      if (flag)
      {
        A_1 = 3.1415926535897931 - A_1;
      }
    }
    double num7 = A_1 / 2.0;
    double num8 = (3.1415926535897931 - A_1) / 2.0;
    // Near a multiple of pi the tangent is close to 0 or unbounded, so a fixed 0.5 step is used.
    bool flag2 = Math.Abs(num7) % 3.1415926535897931 / 2.0 > 0.01;
    if (flag2)
    {
      num = (float)Math.Tan(A_1 / 2.0);
    }
    else
    {
      num = 0.5f;
    }
    flag2 = (Math.Abs(num8) % 3.1415926535897931 / 2.0 > 0.01);
    if (flag2)
    {
      num6 = (float)Math.Tan(num8);
    }
    else
    {
      num6 = 0.5f;
    }
    float num9 = Math.Abs(num);
    float num10 = Math.Abs(num6);
    // Caps the per-pixel shear at 10 so near-vertical segments do not throw the strokes far
    // sideways.
    bool flag3 = num9 > 10f;
    if (flag3)
    {
      num = num / num9 * 10f;
    }
    bool flag4 = num10 > 10f;
    if (flag4)
    {
      num6 = num6 / num10 * 10f;
    }
    flag = (A_0[0].X < A_0[1].X && A_0[2].X > A_0[3].X);
    if (flag)
    {
      num3 = -1;
      num5 = -num6 / num;
    }
    flag = (A_0[0].X > A_0[1].X && A_0[2].X > A_0[3].X);
    if (flag)
    {
      num5 = -1f;
      num4 = -1f;
    }
    else
    {
      flag = (A_0[0].X > A_0[1].X && A_0[3].X > A_0[2].X);
      if (flag)
      {
        flag = (A_0[1].X > A_0[2].X);
        if (flag)
        {
          num2 = -1;
          num5 = num6 / num;
        }
        else
        {
          num3 = -1;
          num5 = -1f;
          num4 = -num6 / num;
        }
      }
      else
      {
        flag = (A_0[0].X < A_0[1].X && A_0[2].X > A_0[3].X);
        if (flag)
        {
          num3 = -1;
          num5 = num6 / num;
        }
      }
    }
    // Ends shifted upward are also moved down 4 px so the offset strokes stay next to the anchor
    // row.
    bool flag5 = num2 < 0;
    if (flag5)
    {
      A_0[0].Y += 4;
      A_0[1].Y += 4;
    }
    bool flag6 = num3 < 0;
    if (flag6)
    {
      A_0[2].Y += 4;
      A_0[3].Y += 4;
    }
    for (int i = 0; i < 4; i++)
    {
      this.baseLine[i].X = (float)A_0[i].X;
      this.baseLine[i].Y = (float)A_0[i].Y;
    }
    this.baseLine.CopyTo(this.line1, 0);
    this.baseLine.CopyTo(this.line2, 0);
    this.baseLine.CopyTo(this.line3, 0);
    this.baseLine.CopyTo(this.line4, 0);
    this.OffsetLine(this.line1, num2, num3, 1);
    this.line1[1].X = this.line1[1].X + num4 * num;
    this.line1[2].X = this.line1[2].X + num5 * num;
    this.OffsetLine(this.line2, num2, num3, 2);
    this.line2[1].X = this.line2[1].X + 2f * num4 * num;
    this.line2[2].X = this.line2[2].X + 2f * num5 * num;
    this.OffsetLine(this.line3, num2, num3, 3);
    this.line3[1].X = this.line3[1].X + 3f * num4 * num;
    this.line3[2].X = this.line3[2].X + 3f * num5 * num;
    this.OffsetLine(this.line4, num2, num3, 4);
    this.line4[1].X = this.line4[1].X + 4f * num4 * num;
    this.line4[2].X = this.line4[2].X + 4f * num5 * num;
    // The marker and icon centre on the midpoint of line2's middle segment; the diamond reaches 10
    // px from it each way.
    this.marker[0].X = (this.line2[1].X + this.line2[2].X) / 2f;
    this.marker[0].Y = (this.line2[1].Y + this.line2[2].Y) / 2f;
    this.marker[1] = (this.marker[2] = (this.marker[3] = this.marker[0]));
    this.marker[0].Y = this.marker[0].Y - (float)this.markerSize.Y;
    this.marker[1].X = this.marker[1].X - (float)this.markerSize.X;
    this.marker[2].Y = this.marker[2].Y + (float)this.markerSize.Y;
    this.marker[3].X = this.marker[3].X + (float)this.markerSize.X;
    this.markerPath.Reset();
    this.markerPath.AddPolygon(this.marker);
    // The hit area is line3 widened by the 10 px pen, so clicks about 5 px from the line count.
    this.hitPath.Reset();
    this.hitPath.AddLines(this.line3);
    this.hitPath.Widen(this.hitTestPen);
  }
  internal void Draw(ref System.Drawing.Graphics A_0)
  {
    try
    {      
      // Recomputed on each paint so outer-join changes show without a separate refresh.
      this.UpdateUnmatchedMarkers();
      System.Drawing.Pen pen = this.lightPen;
      bool selected = this.IsSelected;
      if (selected)
      {
        pen = this.darkPen;
      }
      // The outer strokes always use fixed pens; only the two middle strokes darken when selected.
      A_0.DrawLines(this.darkPen, this.baseLine);
      A_0.DrawLines(this.whitePen, this.line1);
      A_0.DrawLines(pen, this.line2);
      A_0.DrawLines(pen, this.line3);
      A_0.DrawLines(this.blackPen, this.line4);
      this.DrawJoinImage(ref A_0);
    }
    catch (System.Exception ex)
    {
      // Drawing errors are only traced, so one bad line does not stop the designer from painting.
      JallaRel.DbTools.Utils.Tracer.WriteException(ex);
    }
  }
  private void DrawJoinImage(ref System.Drawing.Graphics A_0)
  {
    System.Drawing.Image image;
    bool flag = this.markLeftHalf && this.markRightHalf;
    if (flag)
    {
      bool selected = this.IsSelected;
      if (selected)
      {
        image = JoinLine.joinImages.Images[7];
      }
      else
      {
        image = JoinLine.joinImages.Images[6];
      }
    }
    else
    {
      bool leftHalf = this.markLeftHalf;
      if (leftHalf)
      {
        bool selected2 = this.IsSelected;
        if (selected2)
        {
          image = JoinLine.joinImages.Images[3];
        }
        else
        {
          image = JoinLine.joinImages.Images[2];
        }
      }
      else
      {
        bool rightHalf = this.markRightHalf;
        if (rightHalf)
        {
          bool selected3 = this.IsSelected;
          if (selected3)
          {
            image = JoinLine.joinImages.Images[5];
          }
          else
          {
            image = JoinLine.joinImages.Images[4];
          }
        }
        else
        {
          bool selected4 = this.IsSelected;
          if (selected4)
          {
            image = JoinLine.joinImages.Images[1];
          }
          else
          {
            image = JoinLine.joinImages.Images[0];
          }
        }
      }
    }
    float num = (this.line2[2].X + this.line2[1].X) / 2f;
    float num2 = (this.line2[2].Y + this.line2[1].Y) / 2f;
    A_0.DrawImage(image, num - (float)(image.Width / 2), num2 - (float)(image.Height / 2), (float)image.Width, (float)image.Height);
  }
  internal bool IntersectsRect(System.Drawing.Rectangle A_0)
  {
    bool flag = A_0.Contains(this.connectorPoints[0]) || A_0.Contains(this.connectorPoints[1]) || A_0.Contains(this.connectorPoints[2]) || A_0.Contains(this.connectorPoints[3]);
    bool result;
    if (flag)
    {
      result = true;
    }
    else
    {
      // Beyond the endpoint checks, this only catches the rectangle covering a corner of the
      // middle segment; a rectangle crossing a long segment between its ends is not detected.
      flag = (A_0.Top < this.connectorPoints[1].Y && A_0.Bottom > this.connectorPoints[1].Y && A_0.Left < this.connectorPoints[2].X && this.connectorPoints[2].X < A_0.Right || A_0.Top < this.connectorPoints[2].Y && A_0.Bottom > this.connectorPoints[2].Y && A_0.Left < this.connectorPoints[1].X && this.connectorPoints[1].X < A_0.Right);
      if (flag)
      {
        result = true;
      }
      else
      {
        result = false;
      }
    }
    return result;
  }
  internal bool HitTest(int A_0, int A_1)
  {
    // Hits on the line, the marker diamond or its unmatched half all count.
    return this.hitPath.IsVisible(A_0, A_1) || this.unmatchedPath.IsVisible(A_0, A_1) || this.markerPath.IsVisible(A_0, A_1);
  }
  /// <summary>
  /// Order-insensitive: the reverse pairing of controls and item indexes also matches.
  /// </summary>
  public bool MatchesJoin(FromListControl A_0, FromListControl A_1, int A_2, int A_3)
  {
    return (A_0 == this.leftControl && this.leftItemIndex == A_2 && A_1 == this.rightControl && this.rightItemIndex == A_3) || (A_1 == this.leftControl && this.leftItemIndex == A_3 && A_0 == this.rightControl && this.rightItemIndex == A_2);
  }
  public bool MatchesNames(string A_0, string A_1, string A_2, string A_3)
  {
    return (this.leftControl.n() == A_0 && this.leftQualifiedName == A_2 && this.rightControl.n() == A_1 && this.rightQualifiedName == A_3) || (this.leftControl.n() == A_1 && this.leftQualifiedName == A_3 && this.rightControl.n() == A_0 && this.rightQualifiedName == A_2);
  }
  /// <summary>
  /// Unregisters this line from both boxes and the designer; call it before dropping the line.
  /// </summary>
  public void Detach()
  {
    this.leftControl.a(this);
    this.rightControl.a(this);
    this.designer.a(this);
  }
  public string GetLeftQualifiedName() => this.leftQualifiedName;

  public string GetRightQualifiedName() => this.rightQualifiedName;

  public string GetLeftColumnName() => this.leftColumnName;

  public string GetRightColumnName() => this.rightColumnName;

  /// <summary>
  /// Covers only the middle segment; the 20 px stubs to the boxes fall outside.
  /// </summary>
  public System.Drawing.Rectangle GetBounds()
  {
    int num = Math.Abs(this.connectorPoints[1].Y - this.connectorPoints[2].Y);
    int num2 = Math.Abs(this.connectorPoints[1].X - this.connectorPoints[2].X);
    int x = Math.Min(this.connectorPoints[1].X, this.connectorPoints[2].X);
    int y = Math.Min(this.connectorPoints[1].Y, this.connectorPoints[2].Y);
    return new System.Drawing.Rectangle(x, y, num2, num);
  }
  public FromListControl GetLeftTableControl() => this.leftControl;

  public void SetLeftTableControl(FromListControl A_0)
  {
    this.leftControl = A_0;
  }

  public FromListControl GetRightTableControl() => this.rightControl;

  public void SetRightTableControl(FromListControl A_0)
  {
    this.rightControl = A_0;
  }

  public JallaRel.DbTools.QueryBuilder.Join GetJoinDefinition() => this.join;

  public void SetJoinDefinition(JallaRel.DbTools.QueryBuilder.Join A_0)
  {
    this.join = A_0;
  }

  public bool IsSelected
  {
    get
    {
      return this.isSelected;
    }
    set
    {
      if (this.isSelected != value)
      {
        // Focus moves to the designer so keyboard commands reach the new selection.
        if (value && !this.designer.Focused)
        {
          this.designer.Select();
        }
        this.isSelected = value;
      }
    }
  }

  public bool UnMatchedLeft
  {
    get
    {
      return this.join.UnMatchedLeft;
    }
    set
    {
      // The designer is notified only on a real change, so setting the same value does no extra
      // work.
      if (this.join.UnMatchedLeft != value)
      {
        this.join.UnMatchedLeft = value;
        this.designer.b();
      }
    }
  }

  public bool UnMatchedRight
  {
    get
    {
      return this.join.UnMatchedRight;
    }
    set
    {
      if (this.join.UnMatchedRight != value)
      {
        this.join.UnMatchedRight = value;
        this.designer.b();
      }
    }
  }
}
