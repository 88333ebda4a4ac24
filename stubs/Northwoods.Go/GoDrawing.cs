// Stand-in for the core diagram library's GoDrawing (the library itself is not part of this kit):
// a shape made of figures, each a list of points that is either closed (filled with the brush
// and outlined with the pen) or open (a stroke, only drawn with the pen). A predefined GoFigure
// draws its outline into the drawing's bounds; StartAt and LineTo add figures point by point, in
// any coordinates. The bounds are the box around the points, and setting them moves and scales
// the points.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  public enum GoFigure {
    None,
    Rectangle,
    RoundedRectangle,
    Ellipse,
    Circle,
    Diamond,
    CurvedTriangleDown,
    BottomHalfEllipse,
    Stop,
    UpArrow,
    AndGate,
    OrGate,
    XorGate
  }

  [Serializable]
  public class GoDrawing : GoShape {
    private const int ChangedFigure = 2401;
    private const int ChangedPoints = 2402;

    public GoDrawing() {}

    public GoDrawing(GoFigure figure) {
      Figure = figure;
    }

    // Setting a figure replaces the outline by the figure's, drawn into the current bounds (a
    // side without size gets the default 50).
    public GoFigure Figure {
      get { return myFigure; }
      set {
        GoFigure old = myFigure;
        RectangleF r = Bounds;
        if (r.Width <= 0) r.Width = DefaultSize;
        if (r.Height <= 0) r.Height = DefaultSize;
        myFigures = MakeFigure(value, r);
        myFigure = value;
        Changed(ChangedFigure, (int)old, null, NullRect, (int)value, null, NullRect);
        if (myFigures.Count > 0) FollowPoints(r);
      }
    }

    public bool ReshapablePoints {
      get { return myReshapablePoints; }
      set { myReshapablePoints = value; }
    }

    // Begins a new figure at (x, y).
    public void StartAt(float x, float y) {
      Part part = new Part();
      part.Points.Add(new PointF(x, y));
      myFigures.Add(part);
      PointsChanged();
    }

    // Continues the last figure to (x, y); after a closed figure, a new one starts where that
    // one started.
    public void LineTo(float x, float y) {
      PointF p = new PointF(x, y);
      Part last = (myFigures.Count > 0 ? myFigures[myFigures.Count - 1] : null);
      if (last == null) {
        StartAt(x, y);
        return;
      }
      if (last.Closed) {
        Part part = new Part();
        part.Points.Add(last.Points[0]);
        myFigures.Add(part);
        last = part;
      }
      if (last.Points[last.Points.Count - 1] != p) last.Points.Add(p);
      PointsChanged();
    }

    public void CloseFigure() {
      if (myFigures.Count == 0) return;
      Part last = myFigures[myFigures.Count - 1];
      last.Closed = true;
      int n = last.Points.Count;
      if (n > 1 && last.Points[n - 1] == last.Points[0]) last.Points.RemoveAt(n - 1);
      PointsChanged();
    }

    // Adds a copy of other's figures, where other's bounds put them, ahead of the figure at index.
    public void InsertShape(int index, GoDrawing other) {
      if (other == null) return;
      List<Part> copies = CopyParts(other.myFigures);
      myFigures.InsertRange(Math.Max(0, Math.Min(index, myFigures.Count)), copies);
      PointsChanged();
    }

    // All the figures' points in their current coordinates. Where a figure ends, its last point
    // repeats: once after an open figure, and after a closed one its first point comes again
    // with three repeats; one more repeat means the next figure starts at that point. Figures of
    // a single point are left out.
    public PointF[] Points {
      get {
        List<PointF> list = new List<PointF>();
        foreach (Part part in myFigures) {
          if (part.Points.Count < 2) continue;
          list.AddRange(part.Points);
          PointF end = (part.Closed ? part.Points[0] : part.Points[part.Points.Count - 1]);
          int repeats = (part.Closed ? 4 : 1);
          for (int i = 0; i < repeats; i++) list.Add(end);
        }
        return list.ToArray();
      }
      set {
        List<Part> parts = new List<Part>();
        Part part = null;
        PointF[] pts = value ?? new PointF[0];
        for (int i = 0; i < pts.Length; ) {
          int run = 1;
          while (i + run < pts.Length && pts[i + run] == pts[i]) run++;
          if (part == null) { part = new Part(); parts.Add(part); }
          part.Points.Add(pts[i]);
          if (run > 1) {
            part.Closed = (run >= 4);
            int n = part.Points.Count;
            if (part.Closed && n > 1 && part.Points[n - 1] == part.Points[0]) part.Points.RemoveAt(n - 1);
            part = null;
            if (run - (run >= 4 ? 4 : 2) > 0) {
              part = new Part();
              part.Points.Add(pts[i]);
              parts.Add(part);
            }
          }
          i += run;
        }
        myFigures = parts;
        myFigure = GoFigure.None;
        PointsChanged();
      }
    }

    private void PointsChanged() {
      Changed(ChangedPoints, 0, null, NullRect, 0, null, NullRect);
      List<PointF> all = myFigures.SelectMany(part => part.Points).ToList();
      if (all.Count > 0) FollowPoints(BoundsOf(all));
    }

    // Sets the bounds to r without moving the points.
    private void FollowPoints(RectangleF r) {
      myFollowingPoints = true;
      try { Bounds = r; } finally { myFollowingPoints = false; }
    }

    // Moving or resizing the drawing moves or scales its points.
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (myFollowingPoints) return;
      foreach (Part part in myFigures) MovePoints(part.Points, old, Bounds);
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoDrawing copy = (GoDrawing)base.CopyObject(env);
      copy.myFigures = CopyParts(myFigures);
      return copy;
    }

    private static List<Part> CopyParts(List<Part> parts) {
      List<Part> copies = new List<Part>();
      foreach (Part part in parts) {
        Part copy = new Part();
        copy.Points.AddRange(part.Points);
        copy.Closed = part.Closed;
        copies.Add(copy);
      }
      return copies;
    }

    // The closed figures are filled first, then all figures are outlined.
    public override void Paint(Graphics g, GoView view) {
      Brush brush = Brush;
      Pen pen = Pen;
      if (brush != null) {
        foreach (Part part in myFigures) {
          if (part.Closed && part.Points.Count >= 3) g.FillPolygon(brush, part.Points.ToArray());
        }
      }
      if (pen != null) {
        foreach (Part part in myFigures) {
          if (part.Points.Count < 2) continue;
          if (part.Closed) g.DrawPolygon(pen, part.Points.ToArray());
          else g.DrawLines(pen, part.Points.ToArray());
        }
      }
    }

    // Inside a closed figure, or near the line of any figure.
    public override bool ContainsPoint(PointF p) {
      float fuzz = Math.Max(3, PenWidth / 2 + 2);
      foreach (Part part in myFigures) {
        List<PointF> pts = part.Points;
        if (part.Closed && pts.Count >= 3) {
          bool inside = false;
          for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++) {
            PointF a = pts[i], b = pts[j];
            if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < a.X + (p.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y)) inside = !inside;
          }
          if (inside) return true;
        }
        int segments = (part.Closed ? pts.Count : pts.Count - 1);
        for (int i = 0; i < segments; i++) {
          if (NearSegment(p, pts[i], pts[(i + 1) % pts.Count], fuzz)) return true;
        }
      }
      return false;
    }

    private static bool NearSegment(PointF p, PointF a, PointF b, float fuzz) {
      float dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
      float t = (len2 > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2)) : 0);
      float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
      return ex * ex + ey * ey <= fuzz * fuzz;
    }

    // Figures

    private const float DefaultSize = 50;

    // The figure's outline, drawn in a unit square and then stretched over r.
    private static List<Part> MakeFigure(GoFigure figure, RectangleF r) {
      List<Part> parts = new List<Part>();
      if (figure == GoFigure.None) return parts;
      Part outline = new Part();
      outline.Closed = true;
      parts.Add(outline);
      List<PointF> pts = outline.Points;
      switch (figure) {
        case GoFigure.Rectangle:
          Add(pts, 0, 0, 1, 0, 1, 1, 0, 1);
          break;
        case GoFigure.RoundedRectangle: {
          const float c = 0.2f;
          Arc(pts, c, c, c, c, 180, 90);
          Arc(pts, 1 - c, c, c, c, 270, 90);
          Arc(pts, 1 - c, 1 - c, c, c, 0, 90);
          Arc(pts, c, 1 - c, c, c, 90, 90);
          break;
        }
        case GoFigure.Ellipse:
        case GoFigure.Circle:
          Arc(pts, 0.5f, 0.5f, 0.5f, 0.5f, 0, 360);
          break;
        case GoFigure.Diamond:
          Add(pts, 0.5f, 0, 1, 0.5f, 0.5f, 1, 0, 0.5f);
          break;
        case GoFigure.CurvedTriangleDown:
          // A flat top and two sides bowed outward, meeting at the bottom point.
          Add(pts, 0, 0, 1, 0);
          Quad(pts, 0.95f, 0.65f, 0.5f, 1);
          Quad(pts, 0.05f, 0.65f, 0, 0);
          break;
        case GoFigure.BottomHalfEllipse:
          // The half below the diameter along the top side.
          Arc(pts, 0.5f, 0, 0.5f, 1, 0, 180);
          break;
        case GoFigure.Stop: {
          // A regular octagon.
          float k = 1 / (2 + (float)Math.Sqrt(2));
          Add(pts, k, 0, 1 - k, 0, 1, k, 1, 1 - k, 1 - k, 1, k, 1, 0, 1 - k, 0, k);
          break;
        }
        case GoFigure.UpArrow:
          Add(pts, 0.5f, 0, 1, 0.5f, 0.7f, 0.5f, 0.7f, 1, 0.3f, 1, 0.3f, 0.5f, 0, 0.5f);
          break;
        case GoFigure.AndGate:
          // A flat back on the left and a half circle on the right.
          Add(pts, 0, 0, 0.5f, 0);
          Arc(pts, 0.5f, 0.5f, 0.5f, 0.5f, -90, 180);
          Add(pts, 0, 1);
          break;
        case GoFigure.OrGate:
          OrBody(pts, 0);
          break;
        case GoFigure.XorGate: {
          // The or-gate's body, set off from a second curved back line.
          const float b = 0.15f;
          OrBody(pts, b);
          Part back = new Part();
          back.Points.Add(new PointF(0, 1));
          Quad(back.Points, 0.5f * (1 - b), 0.5f, 0, 0);
          parts.Add(back);
          break;
        }
      }
      // Repeated points are dropped, then the points are stretched over r.
      float minx = float.MaxValue, miny = float.MaxValue, maxx = float.MinValue, maxy = float.MinValue;
      foreach (Part part in parts) {
        List<PointF> clean = new List<PointF>();
        foreach (PointF p in part.Points) {
          if (clean.Count == 0 || !Near(clean[clean.Count - 1], p)) clean.Add(p);
        }
        if (part.Closed && clean.Count > 1 && Near(clean[clean.Count - 1], clean[0])) clean.RemoveAt(clean.Count - 1);
        part.Points = clean;
        foreach (PointF p in clean) {
          minx = Math.Min(minx, p.X); miny = Math.Min(miny, p.Y);
          maxx = Math.Max(maxx, p.X); maxy = Math.Max(maxy, p.Y);
        }
      }
      float w = maxx - minx, h = maxy - miny;
      foreach (Part part in parts) {
        List<PointF> pts2 = part.Points;
        for (int i = 0; i < pts2.Count; i++) {
          float fx = (w > 0 ? (pts2[i].X - minx) / w : 0), fy = (h > 0 ? (pts2[i].Y - miny) / h : 0);
          pts2[i] = new PointF(r.X + fx * r.Width, r.Y + fy * r.Height);
        }
      }
      return parts;
    }

    // The or-gate's outline in x from left to 1: two curves meeting at the point on the right,
    // and a back curved inward.
    private static void OrBody(List<PointF> pts, float left) {
      List<PointF> unit = new List<PointF>();
      unit.Add(new PointF(0, 0));
      Cubic(unit, 0.5f, 0, 0.85f, 0.2f, 1, 0.5f);
      Cubic(unit, 0.85f, 0.8f, 0.5f, 1, 0, 1);
      Quad(unit, 0.5f, 0.5f, 0, 0);
      foreach (PointF p in unit) pts.Add(new PointF(left + p.X * (1 - left), p.Y));
    }

    private static bool Near(PointF a, PointF b) {
      return Math.Abs(a.X - b.X) < 1e-5f && Math.Abs(a.Y - b.Y) < 1e-5f;
    }

    private static void Add(List<PointF> pts, params float[] xy) {
      for (int i = 0; i + 1 < xy.Length; i += 2) pts.Add(new PointF(xy[i], xy[i + 1]));
    }

    private const int CurveSteps = 12;

    // An elliptical arc around (cx, cy), angles in degrees clockwise from the right (y is down).
    private static void Arc(List<PointF> pts, float cx, float cy, float rx, float ry, float start, float sweep) {
      int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / 90 * CurveSteps));
      for (int i = 0; i <= n; i++) {
        double a = (start + sweep * i / n) * Math.PI / 180;
        pts.Add(new PointF(cx + rx * (float)Math.Cos(a), cy + ry * (float)Math.Sin(a)));
      }
    }

    // A quadratic curve from the last point through control (cx, cy) to (x, y).
    private static void Quad(List<PointF> pts, float cx, float cy, float x, float y) {
      PointF p0 = pts[pts.Count - 1];
      for (int i = 1; i <= CurveSteps; i++) {
        float t = (float)i / CurveSteps, u = 1 - t;
        pts.Add(new PointF(u * u * p0.X + 2 * u * t * cx + t * t * x, u * u * p0.Y + 2 * u * t * cy + t * t * y));
      }
    }

    // A cubic curve from the last point through controls (c1x, c1y) and (c2x, c2y) to (x, y).
    private static void Cubic(List<PointF> pts, float c1x, float c1y, float c2x, float c2y, float x, float y) {
      PointF p0 = pts[pts.Count - 1];
      for (int i = 1; i <= CurveSteps; i++) {
        float t = (float)i / CurveSteps, u = 1 - t;
        float a = u * u * u, b = 3 * u * u * t, c = 3 * u * t * t, d = t * t * t;
        pts.Add(new PointF(a * p0.X + b * c1x + c * c2x + d * x, a * p0.Y + b * c1y + c * c2y + d * y));
      }
    }

    [Serializable]
    private class Part {
      public List<PointF> Points = new List<PointF>();
      public bool Closed;
    }

    private List<Part> myFigures = new List<Part>();
    private GoFigure myFigure = GoFigure.None;
    private bool myReshapablePoints = true;
    [NonSerialized]
    private bool myFollowingPoints;
  }
}
