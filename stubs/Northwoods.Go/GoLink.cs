// Stand-in for the core diagram library's strokes and links (the library itself is not part of
// this kit): GoStroke, a line through points; GoLink, a stroke between two ports whose route is
// recomputed when a port moves; GoLabeledLink, a link with a label at its middle.
using System;
using System.Collections.Generic;
using System.Drawing;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoStroke : GoShape {
    public const int ChangedPoints = 1203;

    public GoStroke() {}

    public int PointsCount { get { return myPoints.Count; } }

    // Geometry

    // The point of the segment a..b nearest p; true when it lies between a and b, false when it
    // is an end (the foot of the perpendicular from p falls outside the segment).
    public static bool NearestPointOnLine(PointF a, PointF b, PointF p, out PointF result) {
      double dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
      if (len2 == 0) { result = a; return p == a; }
      double t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
      bool within = (t >= 0 && t <= 1);
      t = Math.Max(0, Math.Min(1, t));
      result = new PointF((float)(a.X + t * dx), (float)(a.Y + t * dy));
      return within;
    }

    // Where the line through p1 and p2 (of any length) crosses the segment a..b: true and that
    // point when it does; else false and the end of the segment nearer the line (for a parallel
    // line, the point of the segment nearest p1).
    public static bool NearestIntersectionOnLine(PointF a, PointF b, PointF p1, PointF p2, out PointF result) {
      double sx = b.X - a.X, sy = b.Y - a.Y, lx = p2.X - p1.X, ly = p2.Y - p1.Y;
      double den = lx * sy - ly * sx;
      if (Math.Abs(den) < 1e-9 || (lx == 0 && ly == 0)) {
        NearestPointOnLine(a, b, p1, out result);
        return false;
      }
      // a + t*(b-a) lies on the line: cross(p1 - (a + t*s), l) = 0.
      double t = ((p1.X - a.X) * ly - (p1.Y - a.Y) * lx) / -den;
      bool within = (t >= 0 && t <= 1);
      t = Math.Max(0, Math.Min(1, t));
      result = new PointF((float)(a.X + t * sx), (float)(a.Y + t * sy));
      return within;
    }

    // The direction of (x, y) in degrees, clockwise from the positive x axis (y grows downward),
    // from 0 up to 360; 0 for (0, 0).
    public static float GetAngle(float x, float y) {
      if (x == 0 && y == 0) return 0;
      double deg = Math.Atan2(y, x) * 180 / Math.PI;
      if (deg < 0) deg += 360;
      float a = (float)deg;
      return (a >= 360 ? 0 : a);
    }

    public PointF GetPoint(int i) { return myPoints[i]; }

    public void AddPoint(PointF p) {
      PointF[] old = myPoints.ToArray();
      myPoints.Add(p);
      PointsChanged(old);
    }

    public void SetPoints(PointF[] points) {
      PointF[] old = myPoints.ToArray();
      myPoints = new List<PointF>(points);
      PointsChanged(old);
    }

    public PointF[] CopyPointsArray() { return myPoints.ToArray(); }

    // The change carries the old and new points, so that undo and redo restore them.
    private void PointsChanged(PointF[] old) {
      Changed(ChangedPoints, 0, old, NullRect, 0, myPoints.ToArray(), NullRect);
      myFollowingPoints = true;
      try { Bounds = (myPoints.Count > 0 ? BoundsOf(myPoints) : NullRect); } finally { myFollowingPoints = false; }
    }

    // Moving or resizing the stroke moves or scales its points.
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (myFollowingPoints) return;
      MovePoints(myPoints, old, Bounds);
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoStroke copy = (GoStroke)base.CopyObject(env);
      copy.myPoints = new List<PointF>(myPoints);
      return copy;
    }

    public GoStrokeStyle Style {
      get { return myStyle; }
      set { myStyle = value; Changed(ChangedStyle, 0, null, NullRect, 0, value, NullRect); }
    }

    private const int ChangedStyle = 1238;

    public bool ToArrow {
      get { return myToArrow; }
      set { myToArrow = value; Changed(ChangedToArrow, 0, !value, NullRect, 0, value, NullRect); }
    }

    private const int ChangedToArrow = 1220;

    // A highlighted stroke is drawn over a wide pale band.
    public bool Highlight {
      get { return myHighlight; }
      set { myHighlight = value; Changed(ChangedHighlight, 0, !value, NullRect, 0, value, NullRect); }
    }

    private const int ChangedHighlight = 1237;

    // The pen of the band under a highlighted stroke: by default a pale gold one 6 units wider
    // than the stroke's pen (a new pen each time it is read until one is set).
    public Pen HighlightPen {
      get { return myHighlightPen ?? new Pen(Color.FromArgb(128, Color.Gold), PenWidth + 6); }
      set { Pen old = myHighlightPen; myHighlightPen = value; Changed(ChangedHighlightPen, 0, old, NullRect, 0, value, NullRect); }
    }

    // The hint that 016 reads.
    private const int ChangedHighlightPen = 1236;

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedHighlightPen) HighlightPen = (Pen)e.GetValue(undo);
      else if (e.SubHint == ChangedPoints && e.GetValue(undo) is PointF[]) SetPoints((PointF[])e.GetValue(undo));
      else if (e.SubHint == ChangedFromArrow) FromArrow = (bool)e.GetValue(undo);
      else base.ChangeValue(e, undo);
    }

    // The open line through the points (what a writer draws; painting adds the styles).
    public override System.Drawing.Drawing2D.GraphicsPath MakePath() {
      var path = new System.Drawing.Drawing2D.GraphicsPath();
      if (myPoints.Count >= 2) path.AddLines(myPoints.ToArray());
      return path;
    }

    public override void Paint(Graphics g, GoView view) {
      if (myPoints.Count < 2 || Pen == null) return;
      PointF[] pts = myPoints.ToArray();
      if (myHighlight) {
        if (myHighlightPen != null) g.DrawLines(myHighlightPen, pts);
        else using (Pen band = HighlightPen) g.DrawLines(band, pts);
      }
      PointF[] toHead = (myToArrow ? Arrowhead(pts, true) : null);
      PointF[] fromHead = (FromArrow ? Arrowhead(pts, false) : null);
      DrawLines(g, pts);
      if (toHead != null) DrawArrowhead(g, view, Pen, Brush, true, 0, 0, toHead);
      if (fromHead != null) DrawArrowhead(g, view, Pen, Brush, false, 0, 0, fromHead);
    }

    // The arrowhead at the end (or the start) of pts; the line then stops at its shaft's back.
    private PointF[] Arrowhead(PointF[] pts, bool atEnd) {
      int tip = (atEnd ? pts.Length - 1 : 0);
      PointF[] head = new PointF[GetArrowheadPointsCount(atEnd)];
      CalculateArrowhead(pts[atEnd ? tip - 1 : 1], pts[tip], atEnd, head);
      if (head[0] == head[2]) return null;
      pts[tip] = head[2];
      return head;
    }

    // Draws the arrowhead poly of the end (or start) in its style, with pen and (when filled)
    // brush, moved by offsetw and offseth (a shadow's offset).
    protected virtual void DrawArrowhead(Graphics g, GoView view, Pen pen, Brush brush, bool atEnd, float offsetw, float offseth, PointF[] poly) {
      if (poly == null) return;
      GoStrokeArrowheadStyle style = (atEnd ? ToArrowStyle : FromArrowStyle);
      bool filled = (atEnd ? ToArrowFilled : FromArrowFilled);
      PointF[] head = Array.ConvertAll(poly, p => new PointF(p.X + offsetw, p.Y + offseth));
      if (style == GoStrokeArrowheadStyle.Polygon) {
        if (filled && brush != null) g.FillPolygon(brush, head);
        if (pen != null) g.DrawPolygon(pen, head);
      } else if (style == GoStrokeArrowheadStyle.Circle) {
        float d = (float)Math.Sqrt((head[0].X - head[2].X) * (head[0].X - head[2].X) + (head[0].Y - head[2].Y) * (head[0].Y - head[2].Y));
        RectangleF r = new RectangleF((head[0].X + head[2].X - d) / 2, (head[0].Y + head[2].Y - d) / 2, d, d);
        if (filled && brush != null) g.FillEllipse(brush, r);
        if (pen != null) g.DrawEllipse(pen, r);
      } else if (pen != null) {
        g.DrawLine(pen, head[1], head[3]);
      }
    }

    // The points of an arrowhead: 4, as CalculateArrowhead fills them.
    public int GetArrowheadPointsCount(bool atEnd) { return 4; }

    // The arrowhead with its tip at end, pointing away from anchor: poly gets the tip, one side
    // (ArrowLength back, ArrowWidth/2 across), the shaft's back on the line (ArrowShaftLength
    // back) and the other side.
    public virtual void CalculateArrowhead(PointF anchor, PointF end, bool atEnd, PointF[] poly) {
      float length = (atEnd ? ToArrowLength : FromArrowLength), width = (atEnd ? ToArrowWidth : FromArrowWidth);
      float shaft = (atEnd ? ToArrowShaftLength : FromArrowShaftLength);
      float dx = end.X - anchor.X, dy = end.Y - anchor.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
      if (len > 0) { dx /= len; dy /= len; }
      PointF back = new PointF(end.X - dx * length, end.Y - dy * length);
      poly[0] = end;
      poly[1] = new PointF(back.X - dy * width / 2, back.Y + dx * width / 2);
      poly[2] = new PointF(end.X - dx * shaft, end.Y - dy * shaft);
      poly[3] = new PointF(back.X + dy * width / 2, back.Y - dx * width / 2);
    }

    // The arrowheads' lines: from the anchor point (the next point in) to the end point.
    public PointF ToArrowEndPoint { get { return myPoints[myPoints.Count - 1]; } }
    public PointF ToArrowAnchorPoint { get { return myPoints[myPoints.Count - 2]; } }
    public PointF FromArrowEndPoint { get { return myPoints[0]; } }
    public PointF FromArrowAnchorPoint { get { return myPoints[1]; } }

    public float ToArrowShaftLength { get; set; } = 10;
    public float FromArrowShaftLength { get; set; } = 10;
    public bool ToArrowFilled { get; set; } = true;
    public bool FromArrowFilled { get; set; } = true;
    public GoStrokeArrowheadStyle ToArrowStyle { get; set; } = GoStrokeArrowheadStyle.Polygon;
    public GoStrokeArrowheadStyle FromArrowStyle { get; set; } = GoStrokeArrowheadStyle.Polygon;

    public bool FromArrow {
      get { return myFromArrow; }
      set { myFromArrow = value; Changed(ChangedFromArrow, 0, !value, NullRect, 0, value, NullRect); }
    }

    private const int ChangedFromArrow = 1221;

    // Arrowhead sizes: length along the line and width across it.
    public float ToArrowLength { get; set; } = 10;
    public float ToArrowWidth { get; set; } = 8;
    public float FromArrowLength { get; set; } = 10;
    public float FromArrowWidth { get; set; } = 8;

    // The width of the highlight band.
    public float HighlightPenWidth {
      get { return HighlightPen.Width; }
      set { Color c = HighlightPen.Color; HighlightPen = new Pen(c, value); }
    }

    public void AddPoint(float x, float y) { AddPoint(new PointF(x, y)); }

    // RoundedLine turns each corner with a curve of up to 10 units; the jump styles also hop over
    // (or leave a gap in) each crossing with another stroke of the document.
    private void DrawLines(Graphics g, PointF[] pts) {
      if (myStyle == GoStrokeStyle.Line || pts.Length < 2) {
        g.DrawLines(Pen, pts);
        return;
      }
      bool jumps = (myStyle == GoStrokeStyle.RoundedLineWithJumpOvers || myStyle == GoStrokeStyle.RoundedLineWithJumpGaps);
      List<PointF[]> others = (jumps ? OtherStrokes() : null);
      using (var path = new System.Drawing.Drawing2D.GraphicsPath()) {
        PointF from = pts[0];
        for (int i = 1; i < pts.Length; i++) {
          PointF c = pts[i];
          bool last = (i == pts.Length - 1);
          PointF a = (last ? c : Toward(c, pts[i - 1]));
          AddSegment(path, from, a, others);
          if (last) break;
          PointF b = Toward(c, pts[i + 1]);
          path.AddBezier(a, c, c, b);
          from = b;
        }
        g.DrawPath(Pen, path);
      }
    }

    private const float JumpRadius = 5;

    // A straight piece from a to b, hopping each crossing with the other strokes' segments.
    private void AddSegment(System.Drawing.Drawing2D.GraphicsPath path, PointF a, PointF b, List<PointF[]> others) {
      float dx = b.X - a.X, dy = b.Y - a.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
      var crossings = new List<float>();
      if (others != null && len > 0) {
        foreach (PointF[] o in others) {
          for (int j = 0; j < o.Length - 1; j++) {
            float t = Crossing(a, b, o[j], o[j + 1]);
            if (t * len > JumpRadius && (1 - t) * len > JumpRadius) crossings.Add(t);
          }
        }
      }
      crossings.Sort();
      PointF from = a;
      foreach (float t in crossings) {
        PointF c = new PointF(a.X + dx * t, a.Y + dy * t);
        PointF p1 = new PointF(c.X - dx / len * JumpRadius, c.Y - dy / len * JumpRadius);
        PointF p2 = new PointF(c.X + dx / len * JumpRadius, c.Y + dy / len * JumpRadius);
        path.AddLine(from, p1);
        if (myStyle == GoStrokeStyle.RoundedLineWithJumpOvers) {
          // The hop bulges to the left of the direction of travel.
          PointF n = new PointF(dy / len * JumpRadius * 1.5f, -dx / len * JumpRadius * 1.5f);
          path.AddBezier(p1, new PointF(p1.X + n.X, p1.Y + n.Y), new PointF(p2.X + n.X, p2.Y + n.Y), p2);
        } else {
          path.StartFigure();
        }
        from = p2;
      }
      path.AddLine(from, b);
    }

    // Where a..b crosses c..d, as a fraction of a..b, or -1.
    private static float Crossing(PointF a, PointF b, PointF c, PointF d) {
      float rx = b.X - a.X, ry = b.Y - a.Y, sx = d.X - c.X, sy = d.Y - c.Y;
      float den = rx * sy - ry * sx;
      if (Math.Abs(den) < 1e-6f) return -1;
      float t = ((c.X - a.X) * sy - (c.Y - a.Y) * sx) / den;
      float u = ((c.X - a.X) * ry - (c.Y - a.Y) * rx) / den;
      return (t > 0 && t < 1 && u > 0 && u < 1 ? t : -1);
    }

    // The points of the document's other strokes (links inside labeled links included).
    private List<PointF[]> OtherStrokes() {
      var list = new List<PointF[]>();
      GoDocument doc = Document;
      if (doc == null) return list;
      foreach (GoObject obj in doc) {
        GoStroke s = (obj as GoStroke) ?? (obj is GoLabeledLink ? ((GoLabeledLink)obj).RealLink : null);
        if (s != null && s != this) list.Add(s.myPoints.ToArray());
      }
      return list;
    }

    private static PointF Toward(PointF corner, PointF p) {
      float dx = p.X - corner.X, dy = p.Y - corner.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
      float r = Math.Min(10, len / 2);
      return (len > 0 ? new PointF(corner.X + dx / len * r, corner.Y + dy / len * r) : corner);
    }

    // Near one of the segments.
    public override bool ContainsPoint(PointF p) {
      float fuzz = Math.Max(3, PenWidth / 2 + 2);
      for (int i = 0; i < myPoints.Count - 1; i++) {
        PointF a = myPoints[i], b = myPoints[i + 1];
        float dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
        float t = (len2 > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2)) : 0);
        float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
        if (ex * ex + ey * ey <= fuzz * fuzz) return true;
      }
      return false;
    }

    private List<PointF> myPoints = new List<PointF>();
    private bool myToArrow;
    private GoStrokeStyle myStyle = GoStrokeStyle.Line;
    private bool myFromArrow;
    private bool myHighlight;
    [NonSerialized]
    private Pen myHighlightPen;
    [NonSerialized]
    private bool myFollowingPoints;
  }

  // Arrow is Polygon; Cross, Slash, Square and Diamond draw the line across the head.
  public enum GoStrokeArrowheadStyle {
    Polygon,
    Arrow = Polygon,
    Circle,
    Cross,
    Slash,
    Square,
    Diamond
  }

  public enum GoStrokeStyle {
    Line,
    RoundedLine,
    RoundedLineWithJumpOvers,
    RoundedLineWithJumpGaps
  }

  // A stroke from one port to another. An orthogonal route leaves and enters the ports in the
  // direction of their spots, with an end segment at each, and meets in the middle.
  [Serializable]
  public class GoLink : GoStroke, IGoIdentifiablePart, IGoLink {
    public GoLink() {
      Selectable = true;
      Resizable = false;
    }

    public int PartID { get; set; } = -1;

    // The hints of a change of either end.
    public const int ChangedFromPort = 1302;
    public const int ChangedToPort = 1303;

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      if (e.SubHint == ChangedFromPort) FromPort = (GoPort)e.GetValue(undo);
      else if (e.SubHint == ChangedToPort) ToPort = (GoPort)e.GetValue(undo);
      else base.ChangeValue(e, undo);
    }

    public GoPort FromPort {
      get { return myFromPort; }
      set {
        GoPort old = myFromPort;
        if (old == value) return;
        if (myFromPort != null) myFromPort.RemoveLink(this);
        myFromPort = value;
        if (value != null) value.AddLink(this);
        Changed(ChangedFromPort, 0, old, NullRect, 0, value, NullRect);
        CalculateStroke();
      }
    }

    public GoPort ToPort {
      get { return myToPort; }
      set {
        GoPort old = myToPort;
        if (old == value) return;
        if (myToPort != null) myToPort.RemoveLink(this);
        myToPort = value;
        if (value != null) value.AddLink(this);
        Changed(ChangedToPort, 0, old, NullRect, 0, value, NullRect);
        CalculateStroke();
      }
    }

    // A link taken out of its layer (deleted, or its insertion undone) leaves its ports' links;
    // put back, it joins them again.
    protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj) {
      base.OnLayerChanged(oldlayer, newlayer, mainObj);
      foreach (GoPort port in new GoPort[] { myFromPort, myToPort }) {
        if (port == null) continue;
        if (newlayer == null) port.RemoveLink(this);
        else port.AddLink(this);
      }
    }

    public bool Orthogonal {
      get { return myOrthogonal; }
      set { myOrthogonal = value; CalculateStroke(); }
    }

    // An orthogonal route that goes around the other nodes of the document.
    public bool AvoidsNodes {
      get { return myAvoidsNodes; }
      set { myAvoidsNodes = value; CalculateStroke(); }
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoLink copy = (GoLink)base.CopyObject(env);
      copy.myFromPort = null;
      copy.myToPort = null;
      return copy;
    }

    public virtual void CalculateStroke() {
      if (myFromPort == null || myToPort == null) return;
      PointF from = myFromPort.GetFromLinkPoint(this);
      PointF to = myToPort.GetToLinkPoint(this);
      if (!myOrthogonal) {
        SetPoints(new PointF[] { from, to });
        return;
      }
      SizeF d1 = myFromPort.GetSpotDirection(myFromPort.FromSpot, myToPort.Center);
      SizeF d2 = myToPort.GetSpotDirection(myToPort.ToSpot, myFromPort.Center);
      float len1 = myFromPort.EndSegmentLength, len2 = myToPort.EndSegmentLength;
      PointF e1 = new PointF(from.X + d1.Width * len1, from.Y + d1.Height * len1);
      PointF e2 = new PointF(to.X + d2.Width * len2, to.Y + d2.Height * len2);
      List<PointF> around = (myAvoidsNodes ? RouteAround(e1, e2) : null);
      if (around != null) {
        around.Insert(0, from);
        around.Add(to);
        SetPoints(around.ToArray());
        return;
      }
      PointF m1, m2;
      if (d1.Height != 0) {
        float y = (e1.Y + e2.Y) / 2;
        m1 = new PointF(e1.X, y);
        m2 = new PointF(e2.X, y);
      } else {
        float x = (e1.X + e2.X) / 2;
        m1 = new PointF(x, e1.Y);
        m2 = new PointF(x, e2.Y);
      }
      SetPoints(new PointF[] { from, e1, m1, m2, e2, to });
    }

    // The shortest orthogonal path from a to b on a grid of Cell units, with a cost for each
    // bend, that crosses no other node; null when the nodes leave no way or there is no document.
    private List<PointF> RouteAround(PointF a, PointF b) {
      GoDocument doc = (Document ?? (myFromPort.Document));
      if (doc == null) return null;
      GoObject fromNode = myFromPort.Node, toNode = myToPort.Node;
      var obstacles = new List<RectangleF>();
      foreach (GoObject obj in doc) {
        if (obj is IGoNode && obj != fromNode && obj != toNode) {
          RectangleF r = obj.Bounds;
          r.Inflate(4, 4);
          obstacles.Add(r);
        }
      }
      const float Cell = 8;
      // The grid has a on one of its points.
      float left = a.X - Cell * (float)Math.Ceiling((a.X - Math.Min(a.X, b.X) + 100) / Cell);
      float top = a.Y - Cell * (float)Math.Ceiling((a.Y - Math.Min(a.Y, b.Y) + 100) / Cell);
      RectangleF area = RectangleF.FromLTRB(left, top, Math.Max(a.X, b.X) + 100, Math.Max(a.Y, b.Y) + 100);
      int cols = (int)(area.Width / Cell) + 1, rows = (int)(area.Height / Cell) + 1;
      Func<int, int, PointF> at = (c, r) => new PointF(area.X + c * Cell, area.Y + r * Cell);
      var blocked = new bool?[cols, rows];
      Func<int, int, bool> free = (c, r) => !(blocked[c, r] ?? (blocked[c, r] = obstacles.Exists(o => o.Contains(at(c, r)))).Value);
      int sc = (int)Math.Round((a.X - area.X) / Cell), sr = (int)Math.Round((a.Y - area.Y) / Cell);
      int tc = (int)Math.Round((b.X - area.X) / Cell), tr = (int)Math.Round((b.Y - area.Y) / Cell);
      // A* over (cell, direction), guided by the distance left; a bend costs as much as five cells.
      int[] dc = { 1, -1, 0, 0 }, dr = { 0, 0, 1, -1 };
      var cost = new Dictionary<long, float>();
      var back = new Dictionary<long, long>();
      var queue = new SortedSet<Tuple<float, long>>();
      Func<int, int, int, long> key = (c, r, d) => ((long)c * rows + r) * 4 + d;
      Func<int, int, float> guess = (c, r) => Math.Abs(c - tc) + Math.Abs(r - tr);
      for (int d = 0; d < 4; d++) { cost[key(sc, sr, d)] = 0; queue.Add(Tuple.Create(guess(sc, sr), key(sc, sr, d))); }
      long goal = -1;
      while (queue.Count > 0) {
        var first = queue.Min;
        queue.Remove(first);
        long k = first.Item2;
        int dir = (int)(k % 4), cr = (int)(k / 4 % rows), cc = (int)(k / 4 / rows);
        if (cc == tc && cr == tr) { goal = k; break; }
        float here = cost[k];
        if (first.Item1 > here + guess(cc, cr)) continue;
        for (int d = 0; d < 4; d++) {
          int nc = cc + dc[d], nr = cr + dr[d];
          if (nc < 0 || nr < 0 || nc >= cols || nr >= rows || !free(nc, nr)) continue;
          float ncost = here + 1 + (d != dir ? 5 : 0);
          long nk = key(nc, nr, d);
          float old;
          if (cost.TryGetValue(nk, out old) && old <= ncost) continue;
          cost[nk] = ncost;
          back[nk] = k;
          queue.Add(Tuple.Create(ncost + guess(nc, nr), nk));
        }
      }
      if (goal < 0) return null;
      var path = new List<PointF>();
      for (long k = goal; ; k = back[k]) {
        path.Insert(0, at((int)(k / 4 / rows), (int)(k / 4 % rows)));
        if (!back.ContainsKey(k)) break;
      }
      path[0] = a;
      // Only the corners are kept.
      var corners = new List<PointF> { path[0] };
      for (int i = 1; i < path.Count - 1; i++) {
        PointF p = corners[corners.Count - 1], q = path[i + 1];
        if (!(p.X == path[i].X && path[i].X == q.X) && !(p.Y == path[i].Y && path[i].Y == q.Y)) corners.Add(path[i]);
      }
      corners.Add(path[path.Count - 1]);
      // b may lie off the grid: the last corner moves with it, keeping the segments straight.
      PointF g = corners[corners.Count - 1];
      corners[corners.Count - 1] = b;
      if (corners.Count > 2) {
        PointF c = corners[corners.Count - 2];
        corners[corners.Count - 2] = (c.X == g.X ? new PointF(b.X, c.Y) : new PointF(c.X, b.Y));
      } else if (a.X != b.X && a.Y != b.Y) {
        bool vertical = (a.X == g.X);
        float m = (vertical ? (a.Y + b.Y) / 2 : (a.X + b.X) / 2);
        corners.InsertRange(1, vertical ? new[] { new PointF(a.X, m), new PointF(b.X, m) } : new[] { new PointF(m, a.Y), new PointF(m, b.Y) });
      }
      return corners;
    }

    [NonSerialized]
    private GoPort myFromPort;
    [NonSerialized]
    private GoPort myToPort;
    private bool myOrthogonal;
    private bool myAvoidsNodes;
  }

  // A group holding a GoLink (RealLink) and a label laid out at the link's middle.
  [Serializable]
  public class GoLabeledLink : GoGroup, IGoIdentifiablePart, IGoLink {
    public GoLabeledLink() {
      myRealLink = new GoLink();
      myRealLink.Selectable = false;
      Add(myRealLink);
    }

    public GoLink RealLink { get { return myRealLink; } }

    public int PartID { get; set; } = -1;

    // A number of the application's own.
    public int UserFlags { get; set; }

    // The nodes of the two ports (null at an end without one).
    public GoObject FromNode { get { return (FromPort != null ? FromPort.Node : null); } }
    public GoObject ToNode { get { return (ToPort != null ? ToPort.Node : null); } }

    public float PenWidth { get { return myRealLink.PenWidth; } set { myRealLink.PenWidth = value; } }

    public virtual GoPort FromPort { get { return myRealLink.FromPort; } set { myRealLink.FromPort = value; } }
    public virtual GoPort ToPort { get { return myRealLink.ToPort; } set { myRealLink.ToPort = value; } }
    public GoStrokeStyle Style { get { return myRealLink.Style; } set { myRealLink.Style = value; } }
    public bool Orthogonal { get { return myRealLink.Orthogonal; } set { myRealLink.Orthogonal = value; } }
    public bool ToArrow { get { return myRealLink.ToArrow; } set { myRealLink.ToArrow = value; } }
    public Color PenColor { get { return myRealLink.PenColor; } set { myRealLink.PenColor = value; } }
    public Color BrushColor { get { return myRealLink.BrushColor; } set { myRealLink.BrushColor = value; } }

    public bool MidLabelCentered { get; set; }

    public GoObject MidLabel {
      get { return myMidLabel; }
      set {
        if (myMidLabel != null) Remove(myMidLabel);
        myMidLabel = value;
        if (value != null) { Add(value); LayoutChildren(null); }
      }
    }

    // Labels beside the link's first and last points.
    public GoObject FromLabel {
      get { return myFromLabel; }
      set { if (myFromLabel != null) Remove(myFromLabel); myFromLabel = value; if (value != null) { Add(value); LayoutChildren(null); } }
    }

    public GoObject ToLabel {
      get { return myToLabel; }
      set { if (myToLabel != null) Remove(myToLabel); myToLabel = value; if (value != null) { Add(value); LayoutChildren(null); } }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (childchanged == null || childchanged == myRealLink) {
        LayoutMidLabel(childchanged);
        int n = myRealLink.PointsCount;
        if (n < 2) return;
        if (myFromLabel != null) PositionMidLabel(myFromLabel, myRealLink.GetPoint(0), myRealLink.GetPoint(0));
        if (myToLabel != null) PositionMidLabel(myToLabel, myRealLink.GetPoint(n - 1), myRealLink.GetPoint(n - 1));
      }
    }

    // Puts the mid label at the link's middle segment.
    protected virtual void LayoutMidLabel(GoObject childchanged) {
      int n = myRealLink.PointsCount;
      if (myMidLabel == null || n < 2) return;
      int i = (n - 1) / 2;
      PositionMidLabel(myMidLabel, myRealLink.GetPoint(i), myRealLink.GetPoint(i + 1));
    }

    // Centers the label on the middle of a..b, or puts it just beside that point.
    protected virtual void PositionMidLabel(GoObject label, PointF a, PointF b) {
      PointF mid = new PointF((a.X + b.X) / 2, (a.Y + b.Y) / 2);
      if (MidLabelCentered) label.Center = mid;
      else if (Math.Abs(b.X - a.X) < Math.Abs(b.Y - a.Y)) label.SetSpotLocation(MiddleLeft, new PointF(mid.X + 2, mid.Y));
      else label.SetSpotLocation(MiddleBottom, new PointF(mid.X, mid.Y - 2));
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      GoLabeledLink copy = (GoLabeledLink)newgroup;
      copy.myRealLink = (GoLink)env[myRealLink];
      copy.myMidLabel = (myMidLabel != null ? (GoObject)env[myMidLabel] : null);
      copy.myFromLabel = (myFromLabel != null ? (GoObject)env[myFromLabel] : null);
      copy.myToLabel = (myToLabel != null ? (GoObject)env[myToLabel] : null);
    }

    private GoLink myRealLink;
    private GoObject myMidLabel;
    private GoObject myFromLabel;
    private GoObject myToLabel;
  }
}
