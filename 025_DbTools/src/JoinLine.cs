/*
 * Draws and hit-tests the connector between two table boxes for one Join, and exposes that join's
 * unmatched-row flags. Construction orders the two FromListControls so leftControl shows the
 * join's LeftTable. UpdateAnchors then finds the stub ends beside each box at the joined row,
 * ComputeConnector picks the closest pair of stub ends, and BuildLines turns that four-point path
 * into a band of offset lines, a diamond marker and a hit path. Draw only reads these cached
 * arrays, so Refresh or RefreshWithPoints must run after a box moves or resizes. UnMatchedLeft and
 * UnMatchedRight write through to the shared Join and notify the designer.
 */
using System;
using JallaRel.DbTools.QueryBuilder;

internal class JoinLine : IMatchSelectable
{
  /// <summary>
  /// Indexes into the image strip loaded by the static constructor; each state has a plain image
  /// and a selected one, and the strip's image order must match these values.
  /// </summary>
  public const int ImageNormal = 0;
  public const int ImageSelected = 1;
  public const int ImageLeftUnmatched = 2;
  public const int ImageLeftUnmatchedSelected = 3;
  public const int ImageRightUnmatched = 4;
  public const int ImageRightUnmatchedSelected = 5;
  public const int ImageBothUnmatched = 6;
  public const int ImageBothUnmatchedSelected = 7;
  /// <summary>
  /// The length, in px, of the stub drawn from a box edge out to its anchor. LineCount is not used.
  /// </summary>
  private const int ConnectorLength = 20;
  private const int LineCount = 3;

  private static System.Windows.Forms.ImageList joinImages;
  private JallaRel.DbTools.QueryBuilder.Join join;
  /// <summary>
  /// Four points: the left box's edge, its stub end, the stub end at the right box, and that box's
  /// edge; written by ComputeConnector.
  /// </summary>
  private System.Drawing.Point[] connectorPoints;
  /// <summary>
  /// Entries 0 and 1 are the stub ends left and right of the left box, and 2 and 3 those of the
  /// right box, all at the joined row's height.
  /// </summary>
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
  /// <summary>
  /// List item indexes; item n shows column n - 1 of TableObject.Columns.
  /// </summary>
  private int leftItemIndex;
  private int rightItemIndex;
  private string leftColumnName;
  private string rightColumnName;
  private int leftWidth;
  private int rightWidth;
  private int itemHeight;
  /// <summary>
  /// Distance from a box's top to the middle of its first row, set once in the constructor.
  /// </summary>
  private int headerOffset;
  private QueryDesigner designer;
  private bool isSelected;
  private string leftQualifiedName;
  private string rightQualifiedName;
  /// <summary>
  /// Screen-side halves of the marker to flag as unmatched; derived by UpdateUnmatchedMarkers from
  /// the join flags and isForward.
  /// </summary>
  private bool markLeftHalf;
  private bool markRightHalf;

  private System.Drawing.Drawing2D.GraphicsPath markerPath = new System.Drawing.Drawing2D.GraphicsPath();
  private System.Drawing.Drawing2D.GraphicsPath unmatchedPath = new System.Drawing.Drawing2D.GraphicsPath();
  /// <summary>
  /// Widening line3 with this 10 px pen gives a hit band about 5 px to either side.
  /// </summary>
  private System.Drawing.Pen hitTestPen = new System.Drawing.Pen(System.Drawing.Color.Black, 10f);
  private System.Drawing.Color fillColor = System.Drawing.Color.FromArgb(255, 200, 200, 200);
  private string joinOperator = "=";
  /// <summary>
  /// The connector path and four copies offset 1 to 4 px from it, all rebuilt by BuildLines.
  /// </summary>
  private System.Drawing.PointF[] baseLine = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] line2 = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] line1 = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] line3 = new System.Drawing.PointF[4];
  private System.Drawing.PointF[] line4 = new System.Drawing.PointF[4];
  /// <summary>
  /// Diamond around the band's midpoint: top, left, bottom and right points.
  /// </summary>
  private System.Drawing.PointF[] marker = new System.Drawing.PointF[4];
  /// <summary>
  /// Set false when the closest stubs run from the left box's left side to the right box's right
  /// side, so the LeftTable box sits on screen right; pairs 0 and 3 leave it unchanged.
  /// </summary>
  private bool isForward = true;

  static JoinLine()
  {
    // The strip bitmap is cut left to right into 19x19 images by ImageSize, so the Image constants
    // index it; fuchsia pixels become transparent.
    JoinLine.joinImages = new System.Windows.Forms.ImageList();
    JoinLine.joinImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
    JoinLine.joinImages.ImageSize = new System.Drawing.Size(19, 19);
    JoinLine.joinImages.TransparentColor = System.Drawing.Color.Fuchsia;
    JoinLine.joinImages.Images.AddStrip(JallaRel.DbTools.Utils.MiscUtils.GetBitmap(typeof(JoinLine).Assembly, "Joins.bmp"));
  }

  /// <summary>
  /// firstControl and secondControl may come in either order; they are swapped so leftControl always shows the join's
  /// LeftTable, and the item indexes are swapped with them.
  /// </summary>
  internal JoinLine(QueryDesigner designer, FromListControl firstControl, FromListControl secondControl, int firstItemIndex, int secondItemIndex, JallaRel.DbTools.QueryBuilder.Join join)
  {
    this.join = join;
    this.designer = designer;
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
    if (firstControl.FromItem == join.LeftTable)
    {
      this.leftControl = firstControl;
      this.rightControl = secondControl;
      this.leftItemIndex = firstItemIndex;
      this.rightItemIndex = secondItemIndex;
    }
    else
    {
      this.leftControl = secondControl;
      this.rightControl = firstControl;
      this.leftItemIndex = secondItemIndex;
      this.rightItemIndex = firstItemIndex;
    }
    // Row height is read from item 0 and reused for both boxes.
    this.itemHeight = this.leftControl.GetItemHeight(0);
    // Two borders, the title bar and half a row.
    this.headerOffset = 2 * FromListControl.BorderWidth + FromListControl.TitleHeight + (int)((float)this.itemHeight / 2f);
    // Item indexes are offset by one from Columns, so item 1 maps to column 0.
    this.leftQualifiedName = this.leftControl.Alias + "." + ((JallaRel.DbTools.IDbObject)this.leftControl.TableObject.Columns[this.leftItemIndex - 1]).Name;
    this.rightQualifiedName = this.rightControl.Alias + "." + ((JallaRel.DbTools.IDbObject)this.rightControl.TableObject.Columns[this.rightItemIndex - 1]).Name;
    this.leftColumnName = ((JallaRel.DbTools.IDbObject)this.leftControl.TableObject.Columns[this.leftItemIndex - 1]).Name;
    this.rightColumnName = ((JallaRel.DbTools.IDbObject)this.rightControl.TableObject.Columns[this.rightItemIndex - 1]).Name;
    this.UpdateAnchors();
    // The bounding corners aren't needed here, so one throwaway point is passed for both.
    System.Drawing.Point point = new System.Drawing.Point(0, 0);
    this.ComputeConnector(ref point, ref point);
  }
  /// <summary>
  /// Recomputes the stub ends from each box's location, width and row position. It returns true
  /// only when the right box's anchors were recomputed, and they are checked only inside the branch
  /// that recomputed the left box's. Example: a left box at (100, 50), width 150, headerOffset 30
  /// and row rectangle Y 32 give anchor Y 50 + 30 + 32 = 112, anchorPoints[0].X = 80 and
  /// anchorPoints[1].X = 270.
  /// </summary>
  protected bool UpdateAnchors()
  {
    bool result;
    if (this.anchorPoints[0] == this.leftControl.Location && this.leftWidth == this.leftControl.Width)
    {
      result = false;
    }
    else
    {
      this.anchorPoints[0].X = this.leftControl.Location.X;
      this.anchorPoints[0].Y = this.leftControl.Location.Y;
      this.leftWidth = this.leftControl.Width;
      System.Drawing.Rectangle rectangle = this.leftControl.GetItemRectangle(this.leftItemIndex);
      int rowTop = rectangle.Y;
      // A row scrolled above the visible list pins the anchor to the first row, and one past the
      // bottom is pulled back inside by half a row.
      if (rowTop < 0)
      {
        rowTop = 0;
      }
      else
      {
        if (rowTop > this.leftControl.Height - this.headerOffset)
        {
          rowTop = this.leftControl.Height - this.headerOffset - (int)((float)rectangle.Height / 2f);
        }
      }
      this.anchorPoints[0].Y += this.headerOffset + rowTop;
      // The anchor never goes lower than 7 px above the box's bottom edge.
      int maxAnchorY = this.leftControl.Height + this.leftControl.Top - 7;
      if (this.anchorPoints[0].Y > maxAnchorY)
      {
        this.anchorPoints[0].Y = maxAnchorY;
      }
      // Both stubs share the row's height, one ConnectorLength left of the box and one
      // ConnectorLength right of its right edge.
      this.anchorPoints[1] = this.anchorPoints[0];
      this.anchorPoints[0].X -= ConnectorLength;
      this.anchorPoints[1].X += this.leftWidth + ConnectorLength;
      if (this.anchorPoints[2] == this.rightControl.Location && this.rightWidth == this.rightControl.Width)
      {
        result = false;
      }
      else
      {
        this.anchorPoints[2].X = this.rightControl.Location.X;
        this.anchorPoints[2].Y = this.rightControl.Location.Y;
        this.rightWidth = this.rightControl.Width;
        rectangle = this.rightControl.GetItemRectangle(this.rightItemIndex);
        rowTop = rectangle.Y;
        if (rowTop < 0)
        {
          rowTop = 0;
        }
        else
        {
          if (rowTop > this.rightControl.Height - this.headerOffset)
          {
            rowTop = this.rightControl.Height - this.headerOffset - (int)((float)rectangle.Height / 2f);
          }
        }
        this.anchorPoints[2].Y += this.headerOffset + rowTop;
        maxAnchorY = this.rightControl.Height + this.rightControl.Top - 7;
        if (this.anchorPoints[2].Y > maxAnchorY)
        {
          this.anchorPoints[2].Y = maxAnchorY;
        }
        this.anchorPoints[3] = this.anchorPoints[2];
        this.anchorPoints[2].X -= ConnectorLength;
        this.anchorPoints[3].X += this.rightWidth + ConnectorLength;
        result = true;
      }
    }
    return result;
  }
  private void ComputeConnector(ref System.Drawing.Point topLeft, ref System.Drawing.Point bottomRight)//computes connector points, returns their bounding corners
  {
    // The gaps pair each left-box stub with each right-box stub: the left anchor is pairIndex / 2
    // and the right is pairIndex % 2 + 2. Example: left stubs at X 80 and 270 with right stubs at
    // 380 and 600 give gaps 300, 520, 110 and 330, so pair 2 wins. Ties keep the lower index
    // because the test is strict.
    int[] gaps = new int[4];
    gaps[0] = Math.Abs(this.anchorPoints[0].X - this.anchorPoints[2].X);
    gaps[1] = Math.Abs(this.anchorPoints[0].X - this.anchorPoints[3].X);
    gaps[2] = Math.Abs(this.anchorPoints[1].X - this.anchorPoints[2].X);
    gaps[3] = Math.Abs(this.anchorPoints[1].X - this.anchorPoints[3].X);
    int minGap = 1000000;
    int pairIndex = 0;
    for (int i = 0; i < 4; i++)
    {
      if (gaps[i] < minGap)
      {
        minGap = gaps[i];
        pairIndex = i;
      }
    }
    if (pairIndex == 1)
    {
      this.isForward = false;
    }
    if (pairIndex == 2)
    {
      this.isForward = true;
    }
    // Points 1 and 2 are the chosen stub ends, and points 0 and 3 move ConnectorLength back toward
    // their boxes onto the box edges, e.g. stub 270 back to edge 250.
    this.connectorPoints[1] = (this.connectorPoints[0] = this.anchorPoints[pairIndex / 2]);
    this.connectorPoints[2] = (this.connectorPoints[3] = this.anchorPoints[pairIndex % 2 + 2]);
    int leftDirection;
    if (pairIndex / 2 == 0)
    {
      leftDirection = 1;
    }
    else
    {
      leftDirection = -1;
    }
    int rightDirection;
    if (pairIndex % 2 == 0)
    {
      rightDirection = 1;
    }
    else
    {
      rightDirection = -1;
    }
    this.connectorPoints[0].X += leftDirection * ConnectorLength;
    this.connectorPoints[3].X += rightDirection * ConnectorLength;
    topLeft.X = Math.Min(Math.Min(this.connectorPoints[0].X, this.connectorPoints[1].X), Math.Min(this.connectorPoints[2].X, this.connectorPoints[3].X));
    topLeft.Y = Math.Min(Math.Min(this.connectorPoints[0].Y, this.connectorPoints[1].Y), Math.Min(this.connectorPoints[2].Y, this.connectorPoints[3].Y));
    bottomRight.X = Math.Max(Math.Max(this.connectorPoints[0].X, this.connectorPoints[1].X), Math.Max(this.connectorPoints[2].X, this.connectorPoints[3].X));
    bottomRight.Y = Math.Max(Math.Max(this.connectorPoints[0].Y, this.connectorPoints[1].Y), Math.Max(this.connectorPoints[2].Y, this.connectorPoints[3].Y));
    // BuildLines gets a copy because it shifts points vertically, while connectorPoints must stay
    // on the anchors for GetBounds and IntersectsRect.
    double angle = this.GetDirectionAngle(this.connectorPoints[1], this.connectorPoints[2]);
    this.BuildLines((System.Drawing.Point[])this.connectorPoints.Clone(), angle);
  }
  /// <summary>
  /// When the LeftTable box is on screen right (isForward false), UnMatchedLeft marks the right
  /// half and UnMatchedRight the left half. unmatchedPath becomes the square around the diamond or
  /// its left or right half, and HitTest reads it.
  /// </summary>
  private void UpdateUnmatchedMarkers()
  {
    // If the join's LeftTable changed, swapping controls and indexes and then recomputing the
    // geometry keeps leftControl on the LeftTable side before the flags are read.
    if (this.leftControl.FromItem != this.join.LeftTable)
    {
      FromListControl control = this.leftControl;
      this.leftControl = this.rightControl;
      this.rightControl = control;
      int itemIndex = this.leftItemIndex;
      this.leftItemIndex = this.rightItemIndex;
      this.rightItemIndex = itemIndex;
      this.Refresh();
    }
    this.markLeftHalf = false;
    this.markRightHalf = false;
    if (this.join.UnMatchedRight)
    {
      if (this.isForward)
      {
        this.markRightHalf = true;
      }
      else
      {
        this.markLeftHalf = true;
      }
    }
    if (this.join.UnMatchedLeft)
    {
      if (this.isForward)
      {
        this.markLeftHalf = true;
      }
      else
      {
        this.markRightHalf = true;
      }
    }
    this.unmatchedPath.Reset();
    System.Drawing.PointF[] fullBox;
    if (this.markLeftHalf && this.markRightHalf)
    {
      fullBox = new System.Drawing.PointF[]
      {
        default(System.Drawing.PointF),
        default(System.Drawing.PointF),
        default(System.Drawing.PointF),
        default(System.Drawing.PointF)
      };
      // Square around the diamond: X from its left point to its right point, Y from its top to its
      // bottom.
      fullBox[0].X = (fullBox[1].X = this.marker[1].X);
      fullBox[0].Y = (fullBox[3].Y = this.marker[0].Y);
      fullBox[2].X = (fullBox[3].X = this.marker[3].X);
      fullBox[1].Y = (fullBox[2].Y = this.marker[2].Y);
      this.unmatchedPath.AddPolygon(fullBox);
    }
    else
    {
      System.Drawing.PointF[] leftHalfBox;
      if (this.markLeftHalf)
      {
        leftHalfBox = new System.Drawing.PointF[]
        {
          default(System.Drawing.PointF),
          default(System.Drawing.PointF),
          default(System.Drawing.PointF),
          default(System.Drawing.PointF)
        };
        leftHalfBox[0].X = (leftHalfBox[1].X = this.marker[1].X);
        leftHalfBox[0].Y = (leftHalfBox[3].Y = this.marker[0].Y);
        leftHalfBox[2].X = (leftHalfBox[3].X = this.marker[0].X);
        leftHalfBox[1].Y = (leftHalfBox[2].Y = this.marker[2].Y);
        this.unmatchedPath.AddPolygon(leftHalfBox);
      }
      else
      {
        System.Drawing.PointF[] rightHalfBox;
        if (this.markRightHalf)
        {
          rightHalfBox = new System.Drawing.PointF[]
          {
            default(System.Drawing.PointF),
            default(System.Drawing.PointF),
            default(System.Drawing.PointF),
            default(System.Drawing.PointF)
          };
          rightHalfBox[0].X = (rightHalfBox[1].X = this.marker[0].X);
          rightHalfBox[0].Y = (rightHalfBox[3].Y = this.marker[0].Y);
          rightHalfBox[2].X = (rightHalfBox[3].X = this.marker[3].X);
          rightHalfBox[1].Y = (rightHalfBox[2].Y = this.marker[2].Y);
          this.unmatchedPath.AddPolygon(rightHalfBox);
        }
      }
    }
  }
  public string GetJoinOperator() => this.joinOperator;

  public void SetJoinOperator(string value)
  {
    this.joinOperator = value;
  }
  /// <summary>
  /// Recomputes anchors and geometry and discards the bounding corners; returns true on every path.
  /// </summary>
  internal bool Refresh()
  {
    this.UpdateAnchors();
    System.Drawing.Point topLeft = new System.Drawing.Point(0, 0);
    System.Drawing.Point bottomRight = new System.Drawing.Point(0, 0);
    this.ComputeConnector(ref topLeft, ref bottomRight);
    return true;
  }
  /// <summary>
  /// Like Refresh, but hands the connector's bounding corners back through topLeft and bottomRight.
  /// </summary>
  internal bool RefreshWithPoints(FromListControl control, ref System.Drawing.Point topLeft, ref System.Drawing.Point bottomRight)
  {
    this.UpdateAnchors();
    this.ComputeConnector(ref topLeft, ref bottomRight);
    return true;
  }
  /// <summary>
  /// Angle between the segment and the horizontal, in [0, π/2]. The vector (dx, dy) / (dx + dy)
  /// keeps the slope, so the arccos of its x over its length is atan(dy / dx); e.g. dx = 110 and dy
  /// = 110 give π/4. dx ≤ 0.01 gives π/2, while dy ≤ 0.01 with a wider dx gives 0.
  /// </summary>
  private double GetAcuteAngle(System.Drawing.PointF from, System.Drawing.PointF to)
  {
    double dx = (double)Math.Abs(to.X - from.X);
    double dy = (double)Math.Abs(to.Y - from.Y);
    double result = 0.0;
    if (dx > 0.01 && dy > 0.01)
    {
      float slope = (float)(dx / dy);
      float unitY = 1f / (1f + slope);
      float unitX = slope * unitY;
      System.Drawing.PointF axis = new System.Drawing.PointF(1f, 0f);
      System.Drawing.PointF direction = new System.Drawing.PointF(unitX, unitY);
      double axisLength = Math.Sqrt((double)(axis.X * axis.X + axis.Y * axis.Y));
      double directionLength = Math.Sqrt((double)(direction.X * direction.X + direction.Y * direction.Y));
      result = Math.Acos((double)(axis.X * direction.X + axis.Y * direction.Y) / (axisLength * directionLength));
    }
    else
    {
      if (dx <= 0.01)
      {
        result = Math.PI / 2;
      }
    }
    return result;
  }
  /// <summary>
  /// Extends the acute angle to a full-circle direction from the quadrant of to relative to from. Y
  /// grows downward, so from.Y &lt; to.Y means pointing down.
  /// </summary>
  private double GetDirectionAngle(System.Drawing.PointF from, System.Drawing.PointF to)//calculates the direction angle between two points
  {
    double dx = (double)Math.Abs(to.X - from.X);
    double dy = (double)Math.Abs(to.Y - from.Y);
    double result = 0.0;
    if (dx > 0.01 && dy > 0.01)
    {
      float slope = (float)(dx / dy);
      float unitY = 1f / (1f + slope);
      float unitX = slope * unitY;
      System.Drawing.PointF axis = new System.Drawing.PointF(1f, 0f);
      System.Drawing.PointF direction = new System.Drawing.PointF(unitX, unitY);
      double axisLength = Math.Sqrt((double)(axis.X * axis.X + axis.Y * axis.Y));
      double directionLength = Math.Sqrt((double)(direction.X * direction.X + direction.Y * direction.Y));
      result = Math.Acos((double)(axis.X * direction.X + axis.Y * direction.Y) / (axisLength * directionLength));
    }
    else
    {
      // Coincident points land here too and come out as π/2.
      if (dx <= 0.01)
      {
        result = Math.PI / 2;
      }
    }
    // Example: from (270, 112) to (380, 222) has acute angle π/4 and points down-right, giving 2π
    // - π/4 = 7π/4; a target up-left gives π - a, down-left π + a, and up-right keeps a.
    if (from.X < to.X)
    {
      if (from.Y < to.Y)
      {
        result = 2 * Math.PI - result;
      }
    }
    if (from.X >= to.X)
    {
      if (from.Y > to.Y)
      {
        result = Math.PI - result;
      }
      if (from.Y < to.Y)
      {
        result += Math.PI;
      }
    }
    return result;
  }
  /// <summary>
  /// Shifts the first two points by startSign*distance and the last two by endSign*distance px vertically; startSign and endSign
  /// are +1 or -1 and pick the direction per end.
  /// </summary>
  private void OffsetLine(System.Drawing.PointF[] points, int startSign, int endSign, int distance)
  {
    points[0].Y += (float)(startSign * distance);
    points[1].Y += (float)(startSign * distance);
    points[2].Y += (float)(endSign * distance);
    points[3].Y += (float)(endSign * distance);
  }
  /// <summary>
  /// Turns the four-point path into baseLine plus line1 to line4, each offset one more pixel
  /// vertically, with their inner two points slid sideways by a multiple of a shear. It then builds
  /// the marker diamond and the hit path. points is a private copy and is modified.
  /// </summary>
  private void BuildLines(System.Drawing.Point[] points, double angle)
  {
    float shear = 1f;
    int startSign = 1;
    int endSign = 1;
    float startShearFactor = 1f;
    float endShearFactor = 1f;
    float complementShear = 0.5f;   
    // Unless both stubs leave the right sides of their boxes, an angle in [π/2, 3π/2] is reflected
    // by -(angle - π) into [-π/2, π/2].
    if (points[0].X >= points[1].X || points[2].X <= points[3].X)
    {
      if (angle >= Math.PI / 2 && angle <= 3 * Math.PI / 2)
      {
        angle = -(angle - Math.PI);
      }
    }
    // When both stubs face the same side and their ends overlap in X, the angle becomes π - angle
    // unless the two stub ends share an X.
    if (points[0].X < points[1].X && points[2].X < points[3].X && points[1].X >= points[2].X || points[0].X > points[1].X && points[2].X > points[3].X && points[1].X <= points[2].X)
    {
      if (points[1].X < points[2].X || points[1].X > points[2].X)
      {
        angle = Math.PI - angle;
      }
    }
    // For the 7π/4 example, shear = tan(7π/8) ≈ -0.414 and complementShear = tan(-3π/8) ≈ -2.414.
    double halfAngle = angle / 2.0;
    double complementHalfAngle = (Math.PI - angle) / 2.0;
    // The test evaluates (|half| mod π) / 2, so tan is used only when the half-angle is more than
    // 0.02 from a multiple of π; otherwise shear is 0.5.
    if (Math.Abs(halfAngle) % Math.PI / 2.0 > 0.01)
    {
      shear = (float)Math.Tan(angle / 2.0);
    }
    else
    {
      shear = 0.5f;
    }
    if (Math.Abs(complementHalfAngle) % Math.PI / 2.0 > 0.01)
    {
      complementShear = (float)Math.Tan(complementHalfAngle);
    }
    else
    {
      complementShear = 0.5f;
    }
    float absShear = Math.Abs(shear);
    float absComplementShear = Math.Abs(complementShear);
    // Near a half-angle of π/2, tan grows without bound, so both shears are clamped to magnitude
    // 10, keeping the sign.
    if (absShear > 10f)
    {
      shear = shear / absShear * 10f;
    }
    if (absComplementShear > 10f)
    {
      complementShear = complementShear / absComplementShear * 10f;
    }
    // points[0].X < points[1].X means the left stub leaves its box's right side, and points[2].X >
    // points[3].X means the right stub sits on the right box's right side. Right-right flips the
    // end offsets, pair 1 negates both shear factors, left-left flips one end depending on which
    // stub end is further right, and pair 2 keeps the defaults.
    if (points[0].X < points[1].X && points[2].X > points[3].X)
    {
      endSign = -1;
      endShearFactor = -complementShear / shear;
    }
    if (points[0].X > points[1].X && points[2].X > points[3].X)
    {
      endShearFactor = -1f;
      startShearFactor = -1f;
    }
    else
    {
      if (points[0].X > points[1].X && points[3].X > points[2].X)
      {
        if (points[1].X > points[2].X)
        {
          startSign = -1;
          endShearFactor = complementShear / shear;
        }
        else
        {
          endSign = -1;
          endShearFactor = -1f;
          startShearFactor = -complementShear / shear;
        }
      }
      else
      {
        if (points[0].X < points[1].X && points[2].X > points[3].X)
        {
          endSign = -1;
          endShearFactor = complementShear / shear;
        }
      }
    }
    // A flipped end first moves down 4 px, so its offsets, now running upward, leave line4 on the
    // original row.
    if (startSign < 0)
    {
      points[0].Y += 4;
      points[1].Y += 4;
    }
    if (endSign < 0)
    {
      points[2].Y += 4;
      points[3].Y += 4;
    }
    for (int i = 0; i < 4; i++)
    {
      this.baseLine[i].X = (float)points[i].X;
      this.baseLine[i].Y = (float)points[i].Y;
    }
    this.baseLine.CopyTo(this.line1, 0);
    this.baseLine.CopyTo(this.line2, 0);
    this.baseLine.CopyTo(this.line3, 0);
    this.baseLine.CopyTo(this.line4, 0);
    // Line k is offset k px and its inner points slide by k times the shear factor; with the
    // example's shear -0.414 and default factors, line4's inner points move about -1.66 px.
    this.OffsetLine(this.line1, startSign, endSign, 1);
    this.line1[1].X = this.line1[1].X + startShearFactor * shear;
    this.line1[2].X = this.line1[2].X + endShearFactor * shear;
    this.OffsetLine(this.line2, startSign, endSign, 2);
    this.line2[1].X = this.line2[1].X + 2f * startShearFactor * shear;
    this.line2[2].X = this.line2[2].X + 2f * endShearFactor * shear;
    this.OffsetLine(this.line3, startSign, endSign, 3);
    this.line3[1].X = this.line3[1].X + 3f * startShearFactor * shear;
    this.line3[2].X = this.line3[2].X + 3f * endShearFactor * shear;
    this.OffsetLine(this.line4, startSign, endSign, 4);
    this.line4[1].X = this.line4[1].X + 4f * startShearFactor * shear;
    this.line4[2].X = this.line4[2].X + 4f * endShearFactor * shear;
    // The diamond is centred on the middle of line2's inner segment, with each point markerSize px
    // out; DrawJoinImage uses the same centre.
    this.marker[0].X = (this.line2[1].X + this.line2[2].X) / 2f;
    this.marker[0].Y = (this.line2[1].Y + this.line2[2].Y) / 2f;
    this.marker[1] = (this.marker[2] = (this.marker[3] = this.marker[0]));
    this.marker[0].Y = this.marker[0].Y - (float)this.markerSize.Y;
    this.marker[1].X = this.marker[1].X - (float)this.markerSize.X;
    this.marker[2].Y = this.marker[2].Y + (float)this.markerSize.Y;
    this.marker[3].X = this.marker[3].X + (float)this.markerSize.X;
    this.markerPath.Reset();
    this.markerPath.AddPolygon(this.marker);
    // Only line3 is widened, so a click counts within about 5 px of it.
    this.hitPath.Reset();
    this.hitPath.AddLines(this.line3);
    this.hitPath.Widen(this.hitTestPen);
  }
  /// <summary>
  /// Refreshes the unmatched halves first, because they pick the image and may swap sides. The band
  /// is drawn dark, white, two middle pens that darken when selected, then black, and any exception
  /// goes to Tracer instead of leaving Draw.
  /// </summary>
  internal void Draw(ref System.Drawing.Graphics graphics)
  {
    try
    {      
      this.UpdateUnmatchedMarkers();
      System.Drawing.Pen pen = this.lightPen;
      if (this.IsSelected)
      {
        pen = this.darkPen;
      }
      graphics.DrawLines(this.darkPen, this.baseLine);
      graphics.DrawLines(this.whitePen, this.line1);
      graphics.DrawLines(pen, this.line2);
      graphics.DrawLines(pen, this.line3);
      graphics.DrawLines(this.blackPen, this.line4);
      this.DrawJoinImage(ref graphics);
    }
    catch (System.Exception ex)
    {
      JallaRel.DbTools.Utils.Tracer.WriteException(ex);
    }
  }
  private void DrawJoinImage(ref System.Drawing.Graphics graphics)
  {
    // Both halves, left half, right half or neither choose the image pair, and IsSelected picks
    // the selected variant of that pair.
    System.Drawing.Image image;
    if (this.markLeftHalf && this.markRightHalf)
    {
      if (this.IsSelected)
      {
        image = JoinLine.joinImages.Images[ImageBothUnmatchedSelected];
      }
      else
      {
        image = JoinLine.joinImages.Images[ImageBothUnmatched];
      }
    }
    else
    {
      if (this.markLeftHalf)
      {
        if (this.IsSelected)
        {
          image = JoinLine.joinImages.Images[ImageLeftUnmatchedSelected];
        }
        else
        {
          image = JoinLine.joinImages.Images[ImageLeftUnmatched];
        }
      }
      else
      {
        if (this.markRightHalf)
        {
          if (this.IsSelected)
          {
            image = JoinLine.joinImages.Images[ImageRightUnmatchedSelected];
          }
          else
          {
            image = JoinLine.joinImages.Images[ImageRightUnmatched];
          }
        }
        else
        {
          if (this.IsSelected)
          {
            image = JoinLine.joinImages.Images[ImageSelected];
          }
          else
          {
            image = JoinLine.joinImages.Images[ImageNormal];
          }
        }
      }
    }
    float centerX = (this.line2[2].X + this.line2[1].X) / 2f;
    float centerY = (this.line2[2].Y + this.line2[1].Y) / 2f;
    // Integer halving: a 19 px image starts 9 px left of and above the centre.
    graphics.DrawImage(image, centerX - (float)(image.Width / 2), centerY - (float)(image.Height / 2), (float)image.Width, (float)image.Height);
  }
  /// <summary>
  /// True when the rectangle contains any connector point, or strictly contains one of the two
  /// elbow corners between the stub ends: (points[2].X, points[1].Y) or (points[1].X, points[2].Y).
  /// Contains treats left and top as inclusive and right and bottom as exclusive.
  /// </summary>
  internal bool IntersectsRect(System.Drawing.Rectangle rect)
  {
    bool result;
    if (rect.Contains(this.connectorPoints[0]) || rect.Contains(this.connectorPoints[1]) || rect.Contains(this.connectorPoints[2]) || rect.Contains(this.connectorPoints[3]))
    {
      result = true;
    }
    else
    {
      if (rect.Top < this.connectorPoints[1].Y && rect.Bottom > this.connectorPoints[1].Y && rect.Left < this.connectorPoints[2].X && this.connectorPoints[2].X < rect.Right || rect.Top < this.connectorPoints[2].Y && rect.Bottom > this.connectorPoints[2].Y && rect.Left < this.connectorPoints[1].X && this.connectorPoints[1].X < rect.Right)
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
  internal bool HitTest(int x, int y)
  {
    // A click hits the widened middle line, the unmatched square or the marker diamond.
    return this.hitPath.IsVisible(x, y) || this.unmatchedPath.IsVisible(x, y) || this.markerPath.IsVisible(x, y);
  }
  /// <summary>
  /// Accepts the pair in either order, matching control references and item indexes.
  /// </summary>
  public bool MatchesJoin(FromListControl left, FromListControl right, int leftIndex, int rightIndex)
  {
    return (left == this.leftControl && this.leftItemIndex == leftIndex && right == this.rightControl && this.rightItemIndex == rightIndex) || (right == this.leftControl && this.leftItemIndex == rightIndex && left == this.rightControl && this.rightItemIndex == leftIndex);
  }
  /// <summary>
  /// leftName and rightName are compared with the qualified alias.column names, in either
  /// orientation.
  /// </summary>
  public bool MatchesNames(string leftAlias, string rightAlias, string leftName, string rightName)
  {
    return (this.leftControl.Alias == leftAlias && this.leftQualifiedName == leftName && this.rightControl.Alias == rightAlias && this.rightQualifiedName == rightName) || (this.leftControl.Alias == rightAlias && this.leftQualifiedName == rightName && this.rightControl.Alias == leftAlias && this.rightQualifiedName == leftName);
  }
  public void Detach()
  {
    this.leftControl.RemoveForeignKey(this);
    this.rightControl.RemoveForeignKey(this);
    this.designer.RemoveConnectionLine(this);
  }
  public string GetLeftQualifiedName() => this.leftQualifiedName;

  public string GetRightQualifiedName() => this.rightQualifiedName;

  public string GetLeftColumnName() => this.leftColumnName;

  public string GetRightColumnName() => this.rightColumnName;

  /// <summary>
  /// Spans only the two stub ends, leaving out the stubs back to the boxes; e.g. (270, 112) and
  /// (380, 222) give (270, 112, 110, 110).
  /// </summary>
  public System.Drawing.Rectangle GetBounds()
  {
    int height = Math.Abs(this.connectorPoints[1].Y - this.connectorPoints[2].Y);
    int width = Math.Abs(this.connectorPoints[1].X - this.connectorPoints[2].X);
    int x = Math.Min(this.connectorPoints[1].X, this.connectorPoints[2].X);
    int y = Math.Min(this.connectorPoints[1].Y, this.connectorPoints[2].Y);
    return new System.Drawing.Rectangle(x, y, width, height);
  }
  public FromListControl GetLeftTableControl() => this.leftControl;

  /// <summary>
  /// Replaces the control without swapping indexes or recomputing anchors; UpdateUnmatchedMarkers
  /// swaps the sides back at the next Draw if leftControl doesn't show the join's LeftTable.
  /// </summary>
  public void SetLeftTableControl(FromListControl value)
  {
    this.leftControl = value;
  }

  public FromListControl GetRightTableControl() => this.rightControl;

  public void SetRightTableControl(FromListControl value)
  {
    this.rightControl = value;
  }

  public JallaRel.DbTools.QueryBuilder.Join GetJoinDefinition() => this.join;

  /// <summary>
  /// UpdateUnmatchedMarkers reads the new Join's LeftTable and flags at the next Draw.
  /// </summary>
  public void SetJoinDefinition(JallaRel.DbTools.QueryBuilder.Join value)
  {
    this.join = value;
  }

  public bool IsSelected
  {
    get
    {
      return this.isSelected;
    }
    set
    {
      // Selecting gives the designer focus first if it lacks it, while deselecting leaves focus
      // alone.
      if (this.isSelected != value)
      {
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
      // Writes to the shared Join and notifies the designer only on a real change, so setting the
      // same value again raises nothing.
      if (this.join.UnMatchedLeft != value)
      {
        this.join.UnMatchedLeft = value;
        this.designer.OnJoinChanged();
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
        this.designer.OnJoinChanged();
      }
    }
  }
}
