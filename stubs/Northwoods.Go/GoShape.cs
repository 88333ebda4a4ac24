// Stand-in for the core diagram library's shapes (the library itself is not part of this kit):
// GoShape with its pen and brush (plain, gradient or hatched, made from its brush properties),
// and the rectangle, ellipse and port that the kit uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  // How a shape's brush is made from its BrushColor, BrushForeColor, BrushMidColor and
  // BrushMidFraction over its bounds. A gradient goes from BrushColor at the style's start (top,
  // left, the corner named, or the centre) to BrushForeColor at the other end; the hatches draw
  // BrushForeColor on BrushColor. Hatch styles are HatchBase plus the value of their HatchStyle
  // (one name for each name of HatchStyle but Min and Max).
  public enum GoBrushStyle {
    None = 0,
    Solid = 1,
    GradientVertical = 2,
    GradientHorizontal = 3,
    GradientForwardDiagonal = 4,
    GradientBackwardDiagonal = 5,
    GradientTopLeftCorner = 6,
    GradientBottomRightCorner = 7,
    GradientCenter = 8,
    HatchHorizontal = GoShape.HatchBase + (int)HatchStyle.Horizontal,
    HatchVertical = GoShape.HatchBase + (int)HatchStyle.Vertical,
    HatchForwardDiagonal = GoShape.HatchBase + (int)HatchStyle.ForwardDiagonal,
    HatchBackwardDiagonal = GoShape.HatchBase + (int)HatchStyle.BackwardDiagonal,
    HatchLargeGrid = GoShape.HatchBase + (int)HatchStyle.LargeGrid,
    HatchCross = GoShape.HatchBase + (int)HatchStyle.Cross,
    HatchDiagonalCross = GoShape.HatchBase + (int)HatchStyle.DiagonalCross,
    HatchPercent05 = GoShape.HatchBase + (int)HatchStyle.Percent05,
    HatchPercent10 = GoShape.HatchBase + (int)HatchStyle.Percent10,
    HatchPercent20 = GoShape.HatchBase + (int)HatchStyle.Percent20,
    HatchPercent25 = GoShape.HatchBase + (int)HatchStyle.Percent25,
    HatchPercent30 = GoShape.HatchBase + (int)HatchStyle.Percent30,
    HatchPercent40 = GoShape.HatchBase + (int)HatchStyle.Percent40,
    HatchPercent50 = GoShape.HatchBase + (int)HatchStyle.Percent50,
    HatchPercent60 = GoShape.HatchBase + (int)HatchStyle.Percent60,
    HatchPercent70 = GoShape.HatchBase + (int)HatchStyle.Percent70,
    HatchPercent75 = GoShape.HatchBase + (int)HatchStyle.Percent75,
    HatchPercent80 = GoShape.HatchBase + (int)HatchStyle.Percent80,
    HatchPercent90 = GoShape.HatchBase + (int)HatchStyle.Percent90,
    HatchLightDownwardDiagonal = GoShape.HatchBase + (int)HatchStyle.LightDownwardDiagonal,
    HatchLightUpwardDiagonal = GoShape.HatchBase + (int)HatchStyle.LightUpwardDiagonal,
    HatchDarkDownwardDiagonal = GoShape.HatchBase + (int)HatchStyle.DarkDownwardDiagonal,
    HatchDarkUpwardDiagonal = GoShape.HatchBase + (int)HatchStyle.DarkUpwardDiagonal,
    HatchWideDownwardDiagonal = GoShape.HatchBase + (int)HatchStyle.WideDownwardDiagonal,
    HatchWideUpwardDiagonal = GoShape.HatchBase + (int)HatchStyle.WideUpwardDiagonal,
    HatchLightVertical = GoShape.HatchBase + (int)HatchStyle.LightVertical,
    HatchLightHorizontal = GoShape.HatchBase + (int)HatchStyle.LightHorizontal,
    HatchNarrowVertical = GoShape.HatchBase + (int)HatchStyle.NarrowVertical,
    HatchNarrowHorizontal = GoShape.HatchBase + (int)HatchStyle.NarrowHorizontal,
    HatchDarkVertical = GoShape.HatchBase + (int)HatchStyle.DarkVertical,
    HatchDarkHorizontal = GoShape.HatchBase + (int)HatchStyle.DarkHorizontal,
    HatchDashedDownwardDiagonal = GoShape.HatchBase + (int)HatchStyle.DashedDownwardDiagonal,
    HatchDashedUpwardDiagonal = GoShape.HatchBase + (int)HatchStyle.DashedUpwardDiagonal,
    HatchDashedHorizontal = GoShape.HatchBase + (int)HatchStyle.DashedHorizontal,
    HatchDashedVertical = GoShape.HatchBase + (int)HatchStyle.DashedVertical,
    HatchSmallConfetti = GoShape.HatchBase + (int)HatchStyle.SmallConfetti,
    HatchLargeConfetti = GoShape.HatchBase + (int)HatchStyle.LargeConfetti,
    HatchZigZag = GoShape.HatchBase + (int)HatchStyle.ZigZag,
    HatchWave = GoShape.HatchBase + (int)HatchStyle.Wave,
    HatchDiagonalBrick = GoShape.HatchBase + (int)HatchStyle.DiagonalBrick,
    HatchHorizontalBrick = GoShape.HatchBase + (int)HatchStyle.HorizontalBrick,
    HatchWeave = GoShape.HatchBase + (int)HatchStyle.Weave,
    HatchPlaid = GoShape.HatchBase + (int)HatchStyle.Plaid,
    HatchDivot = GoShape.HatchBase + (int)HatchStyle.Divot,
    HatchDottedGrid = GoShape.HatchBase + (int)HatchStyle.DottedGrid,
    HatchDottedDiamond = GoShape.HatchBase + (int)HatchStyle.DottedDiamond,
    HatchShingle = GoShape.HatchBase + (int)HatchStyle.Shingle,
    HatchTrellis = GoShape.HatchBase + (int)HatchStyle.Trellis,
    HatchSphere = GoShape.HatchBase + (int)HatchStyle.Sphere,
    HatchSmallGrid = GoShape.HatchBase + (int)HatchStyle.SmallGrid,
    HatchSmallCheckerBoard = GoShape.HatchBase + (int)HatchStyle.SmallCheckerBoard,
    HatchLargeCheckerBoard = GoShape.HatchBase + (int)HatchStyle.LargeCheckerBoard,
    HatchOutlinedDiamond = GoShape.HatchBase + (int)HatchStyle.OutlinedDiamond,
    HatchSolidDiamond = GoShape.HatchBase + (int)HatchStyle.SolidDiamond
  }

  [Serializable]
  public class GoShape : GoObject {
    public const int ChangedPen = 1101;
    public const int ChangedBrush = 1102;

    internal const int HatchBase = 256;

    public GoShape() {}

    // The box around points (at least one), for the shapes whose bounds follow their points.
    internal static RectangleF BoundsOf(List<PointF> points) {
      float minx = float.MaxValue, miny = float.MaxValue, maxx = float.MinValue, maxy = float.MinValue;
      foreach (PointF p in points) {
        minx = Math.Min(minx, p.X); miny = Math.Min(miny, p.Y);
        maxx = Math.Max(maxx, p.X); maxy = Math.Max(maxy, p.Y);
      }
      return new RectangleF(minx, miny, maxx - minx, maxy - miny);
    }

    // Moves and scales points as their shape's bounds go from old to now.
    internal static void MovePoints(List<PointF> points, RectangleF old, RectangleF now) {
      float sx = (old.Width > 0 ? now.Width / old.Width : 1), sy = (old.Height > 0 ? now.Height / old.Height : 1);
      for (int i = 0; i < points.Count; i++)
        points[i] = new PointF(now.X + (points[i].X - old.X) * sx, now.Y + (points[i].Y - old.Y) * sy);
    }

    public virtual Pen Pen {
      get { return myPen; }
      set { Pen old = myPen; myPen = value; Changed(ChangedPen, 0, old, NullRect, 0, value, NullRect); }
    }

    // Setting a brush directly: a SolidBrush makes the style Solid, null makes it None, and a
    // hatch of a known style that hatch style; any other brush is kept as it is (it does not
    // follow the bounds) until a brush property changes. Setting the brush it has changes nothing.
    // A change of the brush or of any brush property is a ChangedBrush change whose old and new
    // values are the brush settings, as Undo puts them back.
    public virtual Brush Brush {
      get { return myBrush.GetBrush(Bounds); }
      set { if (value != myBrush.Brush) SetBrush(s => s.Assign(value)); }
    }

    public GoBrushStyle BrushStyle {
      get { return myBrush.Style; }
      set { SetBrush(s => s.SetStyle(value)); }
    }

    // Changing the colour keeps a gradient or hatch style; a shape without a brush gets a solid one.
    public Color BrushColor {
      get { return myBrush.Color; }
      set { SetBrush(s => s.SetColor(value)); }
    }

    // The other end of a gradient, or the lines of a hatch (black until set).
    public Color BrushForeColor {
      get { return myBrush.ForeColor; }
      set { SetBrush(s => s.ForeColor = value); }
    }

    // A gradient's middle colour (none when Empty).
    public Color BrushMidColor {
      get { return myBrush.MidColor; }
      set { SetBrush(s => s.MidColor = value); }
    }

    // Where BrushMidColor lies between the start (0) and the end (1) of a gradient; 0 puts it
    // halfway.
    public float BrushMidFraction {
      get { return myBrush.MidFraction; }
      set { SetBrush(s => s.MidFraction = value); }
    }

    // Where a linear gradient starts, as a fraction of the bounds (0,0 is the top-left corner, 1,1
    // the bottom-right one); setting BrushStyle puts it at the style's start.
    public PointF BrushStartPoint {
      get { return myBrush.StartPoint; }
      set { SetBrush(s => s.StartPoint = value); }
    }

    // Where a linear gradient ends, or the centre of a gradient from a centre or a corner, as a
    // fraction of the bounds; setting BrushStyle puts it at the style's end or centre.
    public PointF BrushPoint {
      get { return myBrush.Point; }
      set { SetBrush(s => s.Point = value); }
    }

    // How far (as fractions of the way to the rim) BrushColor fills around the centre of a
    // gradient from a centre or a corner before it starts to blend.
    public SizeF BrushFocusScales {
      get { return myBrush.FocusScales; }
      set { SetBrush(s => s.FocusScales = value); }
    }

    // The hatch of a hatch style (Horizontal for the other styles), and the style of a hatch.
    public static HatchStyle ToHatchStyle(GoBrushStyle style) {
      int h = (int)style - HatchBase;
      return (h >= 0 ? (HatchStyle)h : HatchStyle.Horizontal);
    }

    public static GoBrushStyle ToBrushStyle(HatchStyle hatch) {
      return (GoBrushStyle)(HatchBase + (int)hatch);
    }

    // Changes a copy of the brush settings, makes its brush over the bounds and reports the change.
    private void SetBrush(Action<GoBrushSettings> change) {
      GoBrushSettings old = myBrush;
      myBrush = old.Change(change, Bounds);
      Changed(ChangedBrush, 0, old, NullRect, 0, myBrush, NullRect);
    }

    // Setting one keeps the other (and the rest of the pen).
    public Color PenColor {
      get { return (myPen != null ? myPen.Color : Color.Empty); }
      set {
        Pen pen = (myPen != null ? (Pen)myPen.Clone() : new Pen(value));
        pen.Color = value;
        Pen = pen;
      }
    }

    public float PenWidth {
      get { return (myPen != null ? myPen.Width : 0); }
      set {
        Pen pen = (myPen != null ? (Pen)myPen.Clone() : new Pen(Color.Black));
        pen.Width = value;
        Pen = pen;
      }
    }

    // Whether resizing the shape's node rescales the shape.
    public bool AutoRescales {
      get { return myAutoRescales; }
      set { myAutoRescales = value; }
    }

    // Gradients by spot: the spot's side gets the first colour, the opposite side the last.

    // A linear gradient from c1 at the spot's side of the shape to c2 at the opposite side (from
    // c1 at the centre to c2 at the edge for Middle).
    public void FillSimpleGradient(Color c1, Color c2, int spot) {
      FillSpot(spot, c1, Color.Empty, 0, c2);
    }

    // From a light tint of c at the spot's side to c at the opposite side.
    public void FillSimpleGradient(Color c, int spot) {
      FillSpot(spot, Tint(c, 0.75f), Color.Empty, 0, c);
    }

    // From c1 at the spot's side to c2 halfway across, and c2 beyond.
    public void FillHalfGradient(Color c1, Color c2, int spot) {
      FillSpot(spot, c1, c2, 0.5f, c2);
    }

    // From c1 at the spot's side through c2 halfway across to c3 at the opposite side.
    public void FillMiddleGradient(Color c1, Color c2, Color c3, int spot) {
      FillSpot(spot, c1, c2, 0.5f, c3);
    }

    // From a nearly white centre to c at the edge.
    public void FillShapeFringe(Color c) {
      FillSpot(Middle, Tint(c, 0.9f), Color.Empty, 0, c);
    }

    private static Color Tint(Color c, float whiteness) {
      return Color.FromArgb(c.A, c.R + (int)((255 - c.R) * whiteness), c.G + (int)((255 - c.G) * whiteness), c.B + (int)((255 - c.B) * whiteness));
    }

    // The style for a spot, and whether the spot lies at the style's end rather than its start.
    private void FillSpot(int spot, Color first, Color mid, float fraction, Color last) {
      GoBrushStyle style;
      bool swap = false;
      switch (spot) {
        case Middle: style = GoBrushStyle.GradientCenter; break;
        case MiddleTop: style = GoBrushStyle.GradientVertical; break;
        case MiddleBottom: style = GoBrushStyle.GradientVertical; swap = true; break;
        case MiddleLeft: style = GoBrushStyle.GradientHorizontal; break;
        case MiddleRight: style = GoBrushStyle.GradientHorizontal; swap = true; break;
        case TopLeft: style = GoBrushStyle.GradientForwardDiagonal; break;
        case BottomRight: style = GoBrushStyle.GradientForwardDiagonal; swap = true; break;
        case TopRight: style = GoBrushStyle.GradientBackwardDiagonal; break;
        case BottomLeft: style = GoBrushStyle.GradientBackwardDiagonal; swap = true; break;
        default: style = GoBrushStyle.Solid; first = last; break;
      }
      SetBrush(s => {
        s.SetStyle(style);
        s.Color = (swap ? last : first);
        s.ForeColor = (swap ? first : last);
        s.MidColor = mid;
        s.MidFraction = (swap && fraction > 0 ? 1 - fraction : fraction);
      });
    }

    // A gradient follows the shape when it moves or resizes (its style and colours stay, so no
    // change is reported), and the outline is made again.
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      myBrush.Follow(Bounds);
      ResetPath();
    }

    // The outline: a new path (by default the bounds rectangle) that the caller disposes of.
    public virtual GraphicsPath MakePath() {
      GraphicsPath path = new GraphicsPath();
      RectangleF r = Bounds;
      if (r.Width > 0 || r.Height > 0) path.AddRectangle(r);
      return path;
    }

    // The outline that MakePath made, kept until ResetPath; the shape disposes of it.
    public GraphicsPath GetPath() {
      if (myPath == null) myPath = MakePath();
      return myPath;
    }

    // The outline changed: GetPath makes it again.
    public virtual void ResetPath() {
      if (myPath != null) myPath.Dispose();
      myPath = null;
    }

    // The bounds that the shape's own geometry takes (by default the bounds it has).
    protected virtual RectangleF ComputeBounds() {
      return base.Bounds;
    }

    // Setting this makes the shape take the bounds that ComputeBounds gives now, without moving
    // or scaling its geometry (OnBoundsChanged is not called); it reads false after that.
    public bool InvalidBounds {
      get { return myInvalidBounds; }
      set {
        myInvalidBounds = value;
        if (!value) return;
        myInvalidBounds = false;
        SetBounds(ComputeBounds(), true);
        ResetPath();
      }
    }

    // Fills the path with brush and outlines it with pen (either may be null).
    public static void DrawPath(Graphics g, GoView view, Pen pen, Brush brush, GraphicsPath path) {
      if (path == null) return;
      if (brush != null) g.FillPath(brush, path);
      if (pen != null) g.DrawPath(pen, path);
    }

    public static void DrawLine(Graphics g, GoView view, Pen pen, float x1, float y1, float x2, float y2) {
      if (pen != null) g.DrawLine(pen, x1, y1, x2, y2);
    }

    public static void DrawEllipse(Graphics g, GoView view, Pen pen, Brush brush, float x, float y, float width, float height) {
      if (brush != null) g.FillEllipse(brush, x, y, width, height);
      if (pen != null) g.DrawEllipse(pen, x, y, width, height);
    }

    // Fills and outlines GetPath(), over a grey copy of it when Shadowed.
    public override void Paint(Graphics g, GoView view) {
      GraphicsPath path = GetPath();
      if (Shadowed) {
        using (GraphicsPath shadow = (GraphicsPath)path.Clone())
        using (Matrix m = new Matrix())
        using (Brush sb = new SolidBrush(ShadowColor)) {
          m.Translate(ShadowOffset, ShadowOffset);
          shadow.Transform(m);
          if (Brush != null) g.FillPath(sb, shadow);
          else if (Pen != null) using (Pen sp = new Pen(sb, PenWidth)) g.DrawPath(sp, shadow);
        }
      }
      DrawPath(g, view, Pen, Brush, path);
    }

    // Inside the outline, or on it (within half the pen's width, at least a unit).
    public override bool ContainsPoint(PointF p) {
      GraphicsPath path = GetPath();
      if (path.IsVisible(p)) return true;
      using (Pen pen = new Pen(Color.Black, Math.Max(2, PenWidth))) return path.IsOutlineVisible(p, pen);
    }

    // Painting reaches half the pen's width beyond the bounds, and the shadow.
    public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view) {
      rect.Inflate(PenWidth / 2, PenWidth / 2);
      if (Shadowed) rect = RectangleF.Union(rect, new RectangleF(rect.X + ShadowOffset, rect.Y + ShadowOffset, rect.Width, rect.Height));
      return rect;
    }

    // Undo and redo of the pen and of the brush settings.
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
        case ChangedPen: Pen = (Pen)e.GetValue(undo); break;
        case ChangedBrush: {
          GoBrushSettings to = (GoBrushSettings)e.GetValue(undo);
          if (to != null) SetBrush(s => s.CopyFrom(to));
          break;
        }
        default: base.ChangeValue(e, undo); break;
      }
    }

    // The copy has a pen of its own.
    public override GoObject CopyObject(GoCopyDictionary env) {
      GoShape copy = (GoShape)base.CopyObject(env);
      if (myPen != null) copy.myPen = (Pen)myPen.Clone();
      copy.myBrush = myBrush.Clone();
      copy.myPath = null;
      return copy;
    }

    // Never changed once set (a change makes a new one), so a change record can keep it.
    private GoBrushSettings myBrush = new GoBrushSettings();
    private bool myAutoRescales = true;

    [NonSerialized]
    private Pen myPen = new Pen(Color.Black);
    [NonSerialized]
    private GraphicsPath myPath;
    [NonSerialized]
    private bool myInvalidBounds;
  }

  // The brush properties of a shape (or a list group) and the brush they make over its bounds.
  [Serializable]
  internal sealed class GoBrushSettings {
    public GoBrushStyle Style = GoBrushStyle.None;
    public Color Color = Color.Empty;
    public Color ForeColor = Color.Black;
    public Color MidColor = Color.Empty;
    public float MidFraction;
    public PointF StartPoint = new PointF(0.5f, 0.5f);
    public PointF Point = new PointF(0.5f, 0.5f);
    public SizeF FocusScales;
    // A brush set directly that the settings do not describe, kept as it is.
    public bool Custom;
    [NonSerialized]
    public Brush Brush;
    // While changing: the brush was set directly and the settings describe it.
    [NonSerialized]
    private bool myGiven;

    public GoBrushSettings Clone() {
      return (GoBrushSettings)MemberwiseClone();
    }

    // A copy with change made, and the brush it makes over r.
    public GoBrushSettings Change(Action<GoBrushSettings> change, RectangleF r) {
      GoBrushSettings s = Clone();
      s.Custom = false;
      s.myGiven = false;
      change(s);
      if (!s.Custom && !s.myGiven) s.Brush = s.Make(r);
      s.myGiven = false;
      return s;
    }

    public void CopyFrom(GoBrushSettings other) {
      Style = other.Style; Color = other.Color; ForeColor = other.ForeColor; MidColor = other.MidColor;
      MidFraction = other.MidFraction; StartPoint = other.StartPoint; Point = other.Point;
      FocusScales = other.FocusScales; Custom = other.Custom; Brush = other.Brush;
    }

    public void Assign(Brush value) {
      Brush = value;
      myGiven = true;
      if (value == null) {
        Style = GoBrushStyle.None;
      } else if (value is SolidBrush) {
        Style = GoBrushStyle.Solid;
        Color = ((SolidBrush)value).Color;
      } else if (value is HatchBrush && Enum.IsDefined(typeof(GoBrushStyle), GoShape.HatchBase + (int)((HatchBrush)value).HatchStyle)) {
        HatchBrush h = (HatchBrush)value;
        Style = GoShape.ToBrushStyle(h.HatchStyle);
        Color = h.BackgroundColor;
        ForeColor = h.ForegroundColor;
      } else {
        Custom = true;
      }
    }

    // A new style starts and ends (or centres) its gradient where the style says.
    public void SetStyle(GoBrushStyle style) {
      Style = style;
      switch (style) {
        case GoBrushStyle.GradientVertical: StartPoint = new PointF(0.5f, 0); Point = new PointF(0.5f, 1); break;
        case GoBrushStyle.GradientHorizontal: StartPoint = new PointF(0, 0.5f); Point = new PointF(1, 0.5f); break;
        case GoBrushStyle.GradientForwardDiagonal: StartPoint = new PointF(0, 0); Point = new PointF(1, 1); break;
        case GoBrushStyle.GradientBackwardDiagonal: StartPoint = new PointF(1, 0); Point = new PointF(0, 1); break;
        case GoBrushStyle.GradientTopLeftCorner: StartPoint = Point = new PointF(0, 0); break;
        case GoBrushStyle.GradientBottomRightCorner: StartPoint = Point = new PointF(1, 1); break;
        default: StartPoint = Point = new PointF(0.5f, 0.5f); break;
      }
    }

    public void SetColor(Color c) {
      Color = c;
      if (Style == GoBrushStyle.None) Style = GoBrushStyle.Solid;
    }

    private bool IsGradient {
      get { return Style > GoBrushStyle.Solid && Style <= GoBrushStyle.GradientCenter; }
    }

    // The brush, made anew when it was lost (a deserialized object has none).
    public Brush GetBrush(RectangleF r) {
      if (Brush == null && !Custom) Brush = Make(r);
      return Brush;
    }

    // A gradient is made anew over the new bounds.
    public void Follow(RectangleF r) {
      if (!Custom && IsGradient) Brush = Make(r);
    }

    // The brush that the style and colours give over r.
    public Brush Make(RectangleF r) {
      if (Style == GoBrushStyle.None) return null;
      if ((int)Style >= GoShape.HatchBase) return new HatchBrush(GoShape.ToHatchStyle(Style), ForeColor, Color);
      if (!IsGradient) return new SolidBrush(Color);
      r.Width = Math.Max(1, r.Width);
      r.Height = Math.Max(1, r.Height);
      Color[] colors;
      float[] positions;
      if (MidColor != Color.Empty) {
        float f = (MidFraction > 0 ? Math.Max(0.001f, Math.Min(0.999f, MidFraction)) : 0.5f);
        colors = new Color[] { Color, MidColor, ForeColor };
        positions = new float[] { 0, f, 1 };
      } else {
        colors = new Color[] { Color, ForeColor };
        positions = new float[] { 0, 1 };
      }
      Func<PointF, PointF> at = p => new PointF(r.X + p.X * r.Width, r.Y + p.Y * r.Height);
      if (Style <= GoBrushStyle.GradientBackwardDiagonal) {
        PointF a = at(StartPoint), b = at(Point);
        if (a == b) b = new PointF(a.X + 1, a.Y + 1);
        LinearGradientBrush lb = new LinearGradientBrush(a, b, Color, ForeColor);
        lb.InterpolationColors = new ColorBlend { Colors = colors, Positions = positions };
        lb.WrapMode = WrapMode.TileFlipXY;
        return lb;
      }
      // A path gradient from the centre out to an ellipse through the farthest corner.
      PointF c = at(Point);
      float sqrt2 = (float)Math.Sqrt(2);
      float rx = r.Width * Math.Max(Math.Abs(Point.X), Math.Abs(1 - Point.X)) * sqrt2;
      float ry = r.Height * Math.Max(Math.Abs(Point.Y), Math.Abs(1 - Point.Y)) * sqrt2;
      using (GraphicsPath path = new GraphicsPath()) {
        path.AddEllipse(c.X - rx, c.Y - ry, 2 * rx, 2 * ry);
        PathGradientBrush pb = new PathGradientBrush(path);
        pb.CenterPoint = c;
        if (FocusScales != SizeF.Empty) pb.FocusScales = new PointF(FocusScales.Width, FocusScales.Height);
        // A path gradient's blend runs from the rim (0) to the centre (1).
        Array.Reverse(colors);
        for (int i = 0; i < positions.Length; i++) positions[i] = 1 - positions[i];
        Array.Reverse(positions);
        pb.InterpolationColors = new ColorBlend { Colors = colors, Positions = positions };
        return pb;
      }
    }
  }

  [Serializable]
  public class GoRectangle : GoShape {
    public GoRectangle() {}

    // The outline, a new path that the caller disposes of.
    public override GraphicsPath MakePath() {
      GraphicsPath path = new GraphicsPath();
      path.AddRectangle(Bounds);
      return path;
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      if (Brush != null) g.FillRectangle(Brush, r);
      if (Pen != null) g.DrawRectangle(Pen, r.X, r.Y, r.Width, r.Height);
    }

    public override bool ContainsPoint(PointF p) {
      RectangleF r = Bounds;
      r.Inflate(PenWidth / 2, PenWidth / 2);
      return r.Contains(p);
    }
  }

  [Serializable]
  public class GoEllipse : GoShape {
    public GoEllipse() {}

    public override GraphicsPath MakePath() {
      GraphicsPath path = new GraphicsPath();
      RectangleF r = Bounds;
      if (r.Width > 0 && r.Height > 0) path.AddEllipse(r);
      return path;
    }

    // Where the line through p1 and p2 (of any length) meets the ellipse that fills rect: of the
    // two points, the one nearer p1. False, with result p1, when the line misses the ellipse.
    public static bool NearestIntersectionOnEllipse(RectangleF rect, PointF p1, PointF p2, out PointF result) {
      result = p1;
      float a = rect.Width / 2, b = rect.Height / 2;
      if (a <= 0 || b <= 0) return false;
      // In units of the radii about the centre the ellipse is the unit circle: solve |u + t*d| = 1.
      double cx = rect.X + a, cy = rect.Y + b;
      double ux = (p1.X - cx) / a, uy = (p1.Y - cy) / b;
      double dx = (p2.X - p1.X) / (double)a, dy = (p2.Y - p1.Y) / (double)b;
      double qa = dx * dx + dy * dy, qb = 2 * (ux * dx + uy * dy), qc = ux * ux + uy * uy - 1;
      if (qa == 0) return false;
      double disc = qb * qb - 4 * qa * qc;
      if (disc < 0) return false;
      double root = Math.Sqrt(disc);
      double t1 = (-qb - root) / (2 * qa), t2 = (-qb + root) / (2 * qa);
      double t = (Math.Abs(t1) <= Math.Abs(t2) ? t1 : t2);
      result = new PointF((float)(p1.X + t * (p2.X - p1.X)), (float)(p1.Y + t * (p2.Y - p1.Y)));
      return true;
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      if (Brush != null) g.FillEllipse(Brush, r);
      if (Pen != null) g.DrawEllipse(Pen, r);
    }

    public override bool ContainsPoint(PointF p) {
      RectangleF r = Bounds;
      float a = (r.Width + PenWidth) / 2, b = (r.Height + PenWidth) / 2;
      if (a <= 0 || b <= 0) return false;
      float dx = (p.X - (r.X + r.Width / 2)) / a, dy = (p.Y - (r.Y + r.Height / 2)) / b;
      return dx * dx + dy * dy <= 1;
    }
  }

  [Serializable]
  public class GoRoundedRectangle : GoShape {
    public GoRoundedRectangle() {}

    public SizeF Corner { get; set; } = new SizeF(10, 10);

    // The corners that are rounded (the others are square): a sum of TopLeft, TopRight,
    // BottomRight and BottomLeft.
    public int RoundedCornerSpots { get; set; } = TopLeft + TopRight + BottomRight + BottomLeft;

    public override System.Drawing.Drawing2D.GraphicsPath MakePath() {
      RectangleF r = Bounds;
      float w = Math.Min(Corner.Width * 2, r.Width), h = Math.Min(Corner.Height * 2, r.Height);
      var path = new System.Drawing.Drawing2D.GraphicsPath();
      if (w <= 0 || h <= 0) { path.AddRectangle(r); return path; }
      AddCorner(path, TopLeft, r.X, r.Y, w, h, 180);
      AddCorner(path, TopRight, r.Right - w, r.Y, w, h, 270);
      AddCorner(path, BottomRight, r.Right - w, r.Bottom - h, w, h, 0);
      AddCorner(path, BottomLeft, r.X, r.Bottom - h, w, h, 90);
      path.CloseFigure();
      return path;
    }

    // A rounded corner is an arc in the box x, y, w, h from angle start; a square one its corner.
    private void AddCorner(System.Drawing.Drawing2D.GraphicsPath path, int spot, float x, float y, float w, float h, float start) {
      if ((RoundedCornerSpots & spot) != 0) {
        path.AddArc(x, y, w, h, start, 90);
      } else {
        float px = (start == 180 || start == 90 ? x : x + w), py = (start == 180 || start == 270 ? y : y + h);
        path.AddLine(px, py, px, py);
      }
    }

    public override void Paint(Graphics g, GoView view) {
      using (var path = MakePath()) {
        if (Brush != null) g.FillPath(Brush, path);
        if (Pen != null) g.DrawPath(Pen, path);
      }
    }
  }

  public enum GoPortStyle {
    None,
    Ellipse,
    Object
  }

  // A place on a node where links connect. A port knows its links and has them recompute their
  // routes when it moves; a link ends at the port's FromSpot/ToSpot, or, with NoSpot, where the
  // line toward the other end crosses the port's edge.
  [Serializable]
  public partial class GoPort : GoShape, IGoPort {
    public GoPort() {
      Selectable = false;
    }

    public GoPortStyle Style { get; set; } = GoPortStyle.Ellipse;

    // What a port of Style Object shows, drawn over the port's bounds; one object (not in any
    // layer) may be shared by many ports.
    public GoObject PortObject { get; set; }

    public int FromSpot { get; set; } = Middle;

    public int ToSpot { get; set; } = Middle;

    public bool IsValidDuplicateLinks { get; set; }

    // The length of a link's first (or last) segment at this port, for orthogonal routes.
    public float EndSegmentLength { get; set; } = 10;

    // The node that holds this port.
    public GoObject Node { get { return ParentNode; } }

    public IEnumerable<GoLink> Links { get { return Linked; } }

    public int LinksCount { get { return Linked.Count; } }

    public int DestinationLinksCount { get { return Linked.FindAll(l => l.FromPort == this).Count; } }

    public int SourceLinksCount { get { return Linked.FindAll(l => l.ToPort == this).Count; } }

    private List<GoLink> Linked {
      get { if (myLinks == null) myLinks = new List<GoLink>(); return myLinks; }
    }

    internal void AddLink(GoLink link) { if (!Linked.Contains(link)) Linked.Add(link); }

    internal void RemoveLink(GoLink link) { Linked.Remove(link); }

    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      foreach (GoLink link in Linked.ToArray()) link.CalculateStroke();
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoPort copy = (GoPort)base.CopyObject(env);
      copy.myLinks = null;
      return copy;
    }

    // Where link leaves this port (as its FromPort) or arrives (as its ToPort).
    public virtual PointF GetFromLinkPoint(GoLink link) {
      return GetLinkPoint(FromSpot, link.ToPort);
    }

    public virtual PointF GetToLinkPoint(GoLink link) {
      return GetLinkPoint(ToSpot, link.FromPort);
    }

    protected PointF GetLinkPoint(int spot, GoPort other) {
      if (spot != NoSpot || other == null) return GetSpotLocation(spot == NoSpot ? Middle : spot);
      return EdgePointToward(other.Center);
    }

    // The point where the line from the center toward p leaves the bounds.
    protected virtual PointF EdgePointToward(PointF p) {
      RectangleF r = Bounds;
      PointF c = Center;
      float dx = p.X - c.X, dy = p.Y - c.Y;
      if (dx == 0 && dy == 0) return c;
      float tx = (dx != 0 ? (r.Width / 2) / Math.Abs(dx) : float.MaxValue);
      float ty = (dy != 0 ? (r.Height / 2) / Math.Abs(dy) : float.MaxValue);
      float t = Math.Min(Math.Min(tx, ty), 1);
      return new PointF(c.X + dx * t, c.Y + dy * t);
    }

    // The direction in which a link leaves the port at the given spot (toward p for NoSpot).
    public SizeF GetSpotDirection(int spot, PointF p) {
      if (spot == NoSpot || spot == Middle) {
        PointF c = Center;
        float dx = p.X - c.X, dy = p.Y - c.Y;
        if (Math.Abs(dx) >= Math.Abs(dy)) return new SizeF(Math.Sign(dx), 0);
        return new SizeF(0, Math.Sign(dy));
      }
      float x = 0, y = 0;
      if ((spot & (TopLeft | BottomLeft | MiddleLeft)) != 0) x = -1;
      else if ((spot & (TopRight | BottomRight | MiddleRight)) != 0) x = 1;
      if ((spot & (TopLeft | TopRight | MiddleTop)) != 0) y = -1;
      else if ((spot & (BottomLeft | BottomRight | MiddleBottom)) != 0) y = 1;
      return new SizeF(x, y);
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      if (Style == GoPortStyle.Ellipse) {
        if (Brush != null) g.FillEllipse(Brush, r);
        if (Pen != null) g.DrawEllipse(Pen, r);
      } else if (Style == GoPortStyle.Object && PortObject != null) {
        RectangleF ob = PortObject.Bounds;
        if (ob.Width <= 0 || ob.Height <= 0) return;
        var state = g.Save();
        g.TranslateTransform(r.X, r.Y);
        g.ScaleTransform(r.Width / ob.Width, r.Height / ob.Height);
        g.TranslateTransform(-ob.X, -ob.Y);
        PortObject.Paint(g, view);
        g.Restore(state);
      }
    }

    [NonSerialized]
    private List<GoLink> myLinks;
  }
}
