// Stand-in for the core diagram library's shapes (the library itself is not part of this kit):
// GoShape with its pen and brush (plain, gradient or hatched, made from its brush properties),
// and the rectangle, ellipse and port that the kit uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go {
  // How a shape's brush is made from its BrushColor, BrushForeColor, BrushMidColor and
  // BrushMidFraction over its bounds. A gradient goes from BrushColor at the style's start (top,
  // left, the corner named, or the centre) to BrushForeColor at the other end; the hatches draw
  // BrushForeColor on BrushColor. Hatch styles are HatchBase plus the value of their HatchStyle.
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
    HatchBackwardDiagonal = GoShape.HatchBase + (int)HatchStyle.BackwardDiagonal
  }

  [Serializable]
  public class GoShape : GoObject {
    public const int ChangedPen = 1101;
    public const int ChangedBrush = 1102;

    internal const int HatchBase = 256;

    public GoShape() {}

    public virtual Pen Pen {
      get { return myPen; }
      set { Pen old = myPen; myPen = value; Changed(ChangedPen, 0, old, NullRect, 0, value, NullRect); }
    }

    // Setting a brush directly: a SolidBrush makes the style Solid, null makes it None, and a
    // hatch of a known style that hatch style; any other brush is kept as it is (it does not
    // follow the bounds) until a brush property changes.
    public virtual Brush Brush {
      get { return myBrush; }
      set {
        if (value == null) {
          myBrushStyle = GoBrushStyle.None;
        } else if (value is SolidBrush) {
          myBrushStyle = GoBrushStyle.Solid;
          myBrushColor = ((SolidBrush)value).Color;
        } else if (value is HatchBrush && Enum.IsDefined(typeof(GoBrushStyle), HatchBase + (int)((HatchBrush)value).HatchStyle)) {
          HatchBrush h = (HatchBrush)value;
          myBrushStyle = (GoBrushStyle)(HatchBase + (int)h.HatchStyle);
          myBrushColor = h.BackgroundColor;
          myBrushForeColor = h.ForegroundColor;
        } else {
          myCustomBrush = true;
          SetBrush(value);
          return;
        }
        myCustomBrush = false;
        SetBrush(value);
      }
    }

    private void SetBrush(Brush value) {
      Brush old = myBrush;
      myBrush = value;
      Changed(ChangedBrush, 0, old, NullRect, 0, value, NullRect);
    }

    public GoBrushStyle BrushStyle {
      get { return myBrushStyle; }
      set { myBrushStyle = value; RebuildBrush(); }
    }

    // Changing the colour keeps a gradient or hatch style; a shape without a brush gets a solid one.
    public Color BrushColor {
      get { return myBrushColor; }
      set {
        myBrushColor = value;
        if (myBrushStyle == GoBrushStyle.None) myBrushStyle = GoBrushStyle.Solid;
        RebuildBrush();
      }
    }

    public Color BrushForeColor {
      get { return myBrushForeColor; }
      set { myBrushForeColor = value; RebuildBrush(); }
    }

    public Color BrushMidColor {
      get { return myBrushMidColor; }
      set { myBrushMidColor = value; RebuildBrush(); }
    }

    // Where BrushMidColor lies between the start (0) and the end (1) of a gradient; 0 means
    // the gradient has no middle colour.
    public float BrushMidFraction {
      get { return myBrushMidFraction; }
      set { myBrushMidFraction = value; RebuildBrush(); }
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
      myBrushStyle = style;
      myBrushColor = (swap ? last : first);
      myBrushForeColor = (swap ? first : last);
      myBrushMidColor = mid;
      myBrushMidFraction = (swap && fraction > 0 ? 1 - fraction : fraction);
      RebuildBrush();
    }

    private void RebuildBrush() {
      myCustomBrush = false;
      SetBrush(MakeBrush());
    }

    // The brush that the style and colours give over the current bounds.
    private Brush MakeBrush() {
      GoBrushStyle style = myBrushStyle;
      if (style == GoBrushStyle.None) return null;
      if ((int)style >= HatchBase) return new HatchBrush((HatchStyle)((int)style - HatchBase), myBrushForeColor, myBrushColor);
      if (style == GoBrushStyle.Solid || (int)style > (int)GoBrushStyle.GradientCenter) return new SolidBrush(myBrushColor);
      RectangleF r = Bounds;
      r.Width = Math.Max(1, r.Width);
      r.Height = Math.Max(1, r.Height);
      Color[] colors;
      float[] positions;
      if (myBrushMidFraction > 0) {
        float f = Math.Max(0.001f, Math.Min(0.999f, myBrushMidFraction));
        colors = new Color[] { myBrushColor, myBrushMidColor, myBrushForeColor };
        positions = new float[] { 0, f, 1 };
      } else {
        colors = new Color[] { myBrushColor, myBrushForeColor };
        positions = new float[] { 0, 1 };
      }
      LinearGradientMode mode;
      switch (style) {
        case GoBrushStyle.GradientVertical: mode = LinearGradientMode.Vertical; break;
        case GoBrushStyle.GradientHorizontal: mode = LinearGradientMode.Horizontal; break;
        case GoBrushStyle.GradientForwardDiagonal: mode = LinearGradientMode.ForwardDiagonal; break;
        case GoBrushStyle.GradientBackwardDiagonal: mode = LinearGradientMode.BackwardDiagonal; break;
        default: {
          // A path gradient from a centre (the middle, or a corner) out to an ellipse through
          // the farthest corners.
          PointF c;
          float rx, ry;
          if (style == GoBrushStyle.GradientCenter) {
            c = new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
            rx = r.Width / (float)Math.Sqrt(2); ry = r.Height / (float)Math.Sqrt(2);
          } else {
            c = (style == GoBrushStyle.GradientTopLeftCorner ? new PointF(r.Left, r.Top) : new PointF(r.Right, r.Bottom));
            rx = r.Width * (float)Math.Sqrt(2); ry = r.Height * (float)Math.Sqrt(2);
          }
          using (GraphicsPath path = new GraphicsPath()) {
            path.AddEllipse(c.X - rx, c.Y - ry, 2 * rx, 2 * ry);
            PathGradientBrush pb = new PathGradientBrush(path);
            pb.CenterPoint = c;
            // A path gradient's blend runs from the rim (0) to the centre (1).
            Array.Reverse(colors);
            for (int i = 0; i < positions.Length; i++) positions[i] = 1 - positions[i];
            Array.Reverse(positions);
            pb.InterpolationColors = new ColorBlend { Colors = colors, Positions = positions };
            return pb;
          }
        }
      }
      LinearGradientBrush lb = new LinearGradientBrush(r, myBrushColor, myBrushForeColor, mode);
      lb.InterpolationColors = new ColorBlend { Colors = colors, Positions = positions };
      lb.WrapMode = WrapMode.TileFlipXY;
      return lb;
    }

    // A gradient follows the shape when it moves or resizes (its style and colours stay, so no
    // change is reported).
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (!myCustomBrush && myBrushStyle > GoBrushStyle.Solid && (int)myBrushStyle < HatchBase) myBrush = MakeBrush();
    }

    // The copy has a pen of its own.
    public override GoObject CopyObject(GoCopyDictionary env) {
      GoShape copy = (GoShape)base.CopyObject(env);
      if (myPen != null) copy.myPen = (Pen)myPen.Clone();
      return copy;
    }

    private GoBrushStyle myBrushStyle = GoBrushStyle.None;
    private Color myBrushColor = Color.Empty;
    private Color myBrushForeColor = Color.Empty;
    private Color myBrushMidColor = Color.Empty;
    private float myBrushMidFraction;
    private bool myCustomBrush;
    private bool myAutoRescales = true;

    [NonSerialized]
    private Pen myPen = new Pen(Color.Black);
    [NonSerialized]
    private Brush myBrush;
  }

  [Serializable]
  public class GoRectangle : GoShape {
    public GoRectangle() {}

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

    private System.Drawing.Drawing2D.GraphicsPath MakePath() {
      RectangleF r = Bounds;
      float w = Math.Min(Corner.Width * 2, r.Width), h = Math.Min(Corner.Height * 2, r.Height);
      var path = new System.Drawing.Drawing2D.GraphicsPath();
      if (w <= 0 || h <= 0) { path.AddRectangle(r); return path; }
      path.AddArc(r.X, r.Y, w, h, 180, 90);
      path.AddArc(r.Right - w, r.Y, w, h, 270, 90);
      path.AddArc(r.Right - w, r.Bottom - h, w, h, 0, 90);
      path.AddArc(r.X, r.Bottom - h, w, h, 90, 90);
      path.CloseFigure();
      return path;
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
    Ellipse
  }

  // A place on a node where links connect. A port knows its links and has them recompute their
  // routes when it moves; a link ends at the port's FromSpot/ToSpot, or, with NoSpot, where the
  // line toward the other end crosses the port's edge.
  [Serializable]
  public partial class GoPort : GoShape {
    public GoPort() {
      Selectable = false;
    }

    public GoPortStyle Style { get; set; } = GoPortStyle.Ellipse;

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
      }
    }

    [NonSerialized]
    private List<GoLink> myLinks;
  }
}
