// Stand-in for the core diagram library's figure shapes (the library itself is not part of this
// kit): the triangle, diamond, parallelogram, trapezoid, pie, hexagon, octagon, cube and cylinder
// that 024 inserts, each an outline that its bounds give, and GoPolygon, a figure through points
// joined by lines or by Bezier curves. Each one fills its outline with its brush, draws it with
// its pen, and is picked inside the outline or on its edge. Only the members the kit calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  // Paints and picks an outline for the shapes below (and disposes of it).
  internal static class GoOutline {
    public static GraphicsPath Polygon(params PointF[] points) {
      GraphicsPath path = new GraphicsPath();
      path.AddPolygon(points);
      return path;
    }

    // Fills and draws the outline, then draws the inner edges (when any) with the pen.
    public static void Paint(GoShape shape, Graphics g, GraphicsPath outline, GraphicsPath edges = null) {
      using (outline) {
        if (shape.Brush != null) g.FillPath(shape.Brush, outline);
        if (shape.Pen != null) g.DrawPath(shape.Pen, outline);
      }
      if (edges == null) return;
      using (edges) if (shape.Pen != null) g.DrawPath(shape.Pen, edges);
    }

    // Inside the outline, or within a few units of its edge.
    public static bool Contains(GoShape shape, GraphicsPath outline, PointF p) {
      using (outline) {
        float fuzz = Math.Max(3, shape.PenWidth / 2 + 2);
        RectangleF r = outline.GetBounds();
        r.Inflate(fuzz, fuzz);
        if (!r.Contains(p)) return false;
        if (outline.PointCount > 2 && outline.IsVisible(p)) return true;
        using (Pen pen = new Pen(Color.Black, 2 * fuzz)) return outline.IsOutlineVisible(p, pen);
      }
    }
  }

  // Apex at the middle of the top, base along the bottom.
  [Serializable]
  public class GoTriangle : GoShape {
    public GoTriangle() {}

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      return GoOutline.Polygon(new PointF(r.X + r.Width / 2, r.Y), new PointF(r.Right, r.Bottom), new PointF(r.X, r.Bottom));
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }
  }

  // Corners at the middles of the four sides.
  [Serializable]
  public class GoDiamond : GoShape {
    public GoDiamond() {}

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      float cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
      return GoOutline.Polygon(new PointF(cx, r.Y), new PointF(r.Right, cy), new PointF(cx, r.Bottom), new PointF(r.X, cy));
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }
  }

  // The top side shifted right by a quarter of the width against the bottom side.
  [Serializable]
  public class GoParallelogram : GoShape {
    public GoParallelogram() {}

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      float s = r.Width / 4;
      return GoOutline.Polygon(new PointF(r.X + s, r.Y), new PointF(r.Right, r.Y), new PointF(r.Right - s, r.Bottom), new PointF(r.X, r.Bottom));
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }
  }

  // The top side a quarter of the width shorter at each end than the bottom side.
  [Serializable]
  public class GoTrapezoid : GoShape {
    public GoTrapezoid() {}

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      float s = r.Width / 4;
      return GoOutline.Polygon(new PointF(r.X + s, r.Y), new PointF(r.Right - s, r.Y), new PointF(r.Right, r.Bottom), new PointF(r.X, r.Bottom));
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }
  }

  // A slice of the ellipse in the bounds: from StartAngle (degrees clockwise from the right) three
  // quarters of the way round, so turning StartAngle turns the missing quarter.
  [Serializable]
  public class GoPie : GoShape {
    private const int ChangedStartAngle = 1461;
    private const float Sweep = 270;

    public GoPie() {}

    // Kept in [0,360).
    public float StartAngle {
      get { return myStartAngle; }
      set {
        float old = myStartAngle;
        float angle = value % 360;
        if (angle < 0) angle += 360;
        if (old == angle) return;
        myStartAngle = angle;
        Changed(ChangedStartAngle, 0, old, NullRect, 0, angle, NullRect);
      }
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedStartAngle) StartAngle = (float)e.GetValue(undo);
      else base.ChangeValue(e, undo);
    }

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      GraphicsPath path = new GraphicsPath();
      if (r.Width <= 0 || r.Height <= 0) path.AddRectangle(r);
      else path.AddPie(r.X, r.Y, r.Width, r.Height, myStartAngle, Sweep);
      return path;
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }

    private float myStartAngle;
  }

  // Points at the middles of the left and right sides; the top and bottom sides span the middle
  // half of the width.
  [Serializable]
  public class GoHexagon : GoShape {
    public GoHexagon() {}

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      float s = r.Width / 4, cy = r.Y + r.Height / 2;
      return GoOutline.Polygon(new PointF(r.X + s, r.Y), new PointF(r.Right - s, r.Y), new PointF(r.Right, cy),
        new PointF(r.Right - s, r.Bottom), new PointF(r.X + s, r.Bottom), new PointF(r.X, cy));
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }
  }

  // The bounds with each corner cut off, at 0.29 of each side (a regular octagon in a square).
  [Serializable]
  public class GoOctagon : GoShape {
    public GoOctagon() {}

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      float cw = r.Width * 0.29f, ch = r.Height * 0.29f;
      return GoOutline.Polygon(new PointF(r.X + cw, r.Y), new PointF(r.Right - cw, r.Y), new PointF(r.Right, r.Y + ch),
        new PointF(r.Right, r.Bottom - ch), new PointF(r.Right - cw, r.Bottom), new PointF(r.X + cw, r.Bottom),
        new PointF(r.X, r.Bottom - ch), new PointF(r.X, r.Y + ch));
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }
  }

  // A box seen from the front, above and right: a front square and the top and right faces, a
  // quarter of the smaller side deep.
  [Serializable]
  public class GoCube : GoShape {
    public GoCube() {}

    private float Depth { get { return Math.Min(Width, Height) / 4; } }

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      float d = Depth;
      return GoOutline.Polygon(new PointF(r.X, r.Y + d), new PointF(r.X + d, r.Y), new PointF(r.Right, r.Y),
        new PointF(r.Right, r.Bottom - d), new PointF(r.Right - d, r.Bottom), new PointF(r.X, r.Bottom));
    }

    // The front face's top and right edges and the edge between the top and right faces.
    private GraphicsPath Edges() {
      RectangleF r = Bounds;
      float d = Depth;
      GraphicsPath path = new GraphicsPath();
      path.AddLines(new PointF[] { new PointF(r.X, r.Y + d), new PointF(r.Right - d, r.Y + d), new PointF(r.Right - d, r.Bottom) });
      path.StartFigure();
      path.AddLine(r.Right - d, r.Y + d, r.Right, r.Y);
      return path;
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline(), Edges()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }
  }

  // An upright cylinder: an elliptical top (a quarter of the height, at most half the width) over
  // straight sides and a rounded bottom.
  [Serializable]
  public class GoCylinder : GoShape {
    public GoCylinder() {}

    private float Cap { get { return Math.Max(1, Math.Min(Height / 4, Width / 2)); } }

    private GraphicsPath Outline() {
      RectangleF r = Bounds;
      float e = Cap;
      GraphicsPath path = new GraphicsPath();
      if (r.Width <= 0 || r.Height <= e) { path.AddRectangle(r); return path; }
      path.AddArc(r.X, r.Y, r.Width, e, 180, 180);
      path.AddArc(r.X, r.Bottom - e, r.Width, e, 0, 180);
      path.CloseFigure();
      return path;
    }

    // The front half of the top's ellipse.
    private GraphicsPath Edges() {
      RectangleF r = Bounds;
      GraphicsPath path = new GraphicsPath();
      if (r.Width > 0 && r.Height > Cap) path.AddArc(r.X, r.Y, r.Width, Cap, 0, 180);
      return path;
    }

    public override void Paint(Graphics g, GoView view) { GoOutline.Paint(this, g, Outline(), Edges()); }

    public override bool ContainsPoint(PointF p) { return GoOutline.Contains(this, Outline(), p); }
  }

  // How a polygon joins its points: by straight lines, or (Bezier) as a chain of cubic curves,
  // each from a point through two control points to the next point (so 3n+1 points make n
  // curves; with any other count the points are joined by lines).
  public enum GoPolygonStyle {
    Line,
    Bezier
  }

  // A closed figure through its points; its bounds are the points' bounds, and moving or resizing
  // it moves or scales the points. Changes of the points and of the style can be undone.
  [Serializable]
  public class GoPolygon : GoShape {
    private const int ChangedPoints = 1251;
    private const int ChangedStyle = 1252;

    public GoPolygon() {}

    public GoPolygonStyle Style {
      get { return myStyle; }
      set {
        GoPolygonStyle old = myStyle;
        if (old == value) return;
        myStyle = value;
        Changed(ChangedStyle, (int)old, null, NullRect, (int)value, null, NullRect);
      }
    }

    public int PointsCount { get { return myPoints.Count; } }

    public void AddPoint(float x, float y) {
      PointF[] old = myPoints.ToArray();
      myPoints.Add(new PointF(x, y));
      PointsChanged(old);
    }

    public void SetPoints(PointF[] points) {
      PointF[] old = myPoints.ToArray();
      myPoints = new List<PointF>(points);
      PointsChanged(old);
    }

    public PointF[] CopyPointsArray() { return myPoints.ToArray(); }

    private void PointsChanged(PointF[] old) {
      Changed(ChangedPoints, 0, old, NullRect, 0, myPoints.ToArray(), NullRect);
      myFollowingPoints = true;
      try { Bounds = (myPoints.Count > 0 ? BoundsOf(myPoints) : NullRect); } finally { myFollowingPoints = false; }
    }

    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (myFollowingPoints) return;
      MovePoints(myPoints, old, Bounds);
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
        case ChangedPoints: SetPoints((PointF[])e.GetValue(undo)); break;
        case ChangedStyle: Style = (GoPolygonStyle)e.GetInt(undo); break;
        default: base.ChangeValue(e, undo); break;
      }
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoPolygon copy = (GoPolygon)base.CopyObject(env);
      copy.myPoints = new List<PointF>(myPoints);
      return copy;
    }

    // Null for a polygon of fewer than two points.
    private GraphicsPath Outline() {
      int n = myPoints.Count;
      if (n < 2) return null;
      PointF[] pts = myPoints.ToArray();
      GraphicsPath path = new GraphicsPath();
      if (myStyle == GoPolygonStyle.Bezier && n >= 4 && (n - 1) % 3 == 0) path.AddBeziers(pts);
      else path.AddLines(pts);
      path.CloseFigure();
      return path;
    }

    public override void Paint(Graphics g, GoView view) {
      GraphicsPath path = Outline();
      if (path != null) GoOutline.Paint(this, g, path);
    }

    public override bool ContainsPoint(PointF p) {
      GraphicsPath path = Outline();
      return path != null && GoOutline.Contains(this, path, p);
    }

    private List<PointF> myPoints = new List<PointF>();
    private GoPolygonStyle myStyle = GoPolygonStyle.Line;
    [NonSerialized]
    private bool myFollowingPoints;
  }
}
