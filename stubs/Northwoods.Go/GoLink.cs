// Stand-in for the core diagram library's strokes and links (the library itself is not part of
// this kit): GoStroke, a line through points; GoLink, a stroke between two ports whose route is
// recomputed when a port moves; GoLabeledLink, a link with a label at its middle.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go {
  [Serializable]
  public class GoStroke : GoShape {
    public const int ChangedPoints = 1203;

    public GoStroke() {}

    public int PointsCount { get { return myPoints.Count; } }

    public PointF GetPoint(int i) { return myPoints[i]; }

    public void AddPoint(PointF p) {
      myPoints.Add(p);
      PointsChanged();
    }

    public void SetPoints(PointF[] points) {
      myPoints = new List<PointF>(points);
      PointsChanged();
    }

    public PointF[] CopyPointsArray() { return myPoints.ToArray(); }

    private void PointsChanged() {
      Changed(ChangedPoints, 0, null, NullRect, 0, null, NullRect);
      RectangleF r = NullRect;
      if (myPoints.Count > 0) {
        float minx = float.MaxValue, miny = float.MaxValue, maxx = float.MinValue, maxy = float.MinValue;
        foreach (PointF p in myPoints) {
          minx = Math.Min(minx, p.X); miny = Math.Min(miny, p.Y);
          maxx = Math.Max(maxx, p.X); maxy = Math.Max(maxy, p.Y);
        }
        r = new RectangleF(minx, miny, maxx - minx, maxy - miny);
      }
      myFollowingPoints = true;
      try { Bounds = r; } finally { myFollowingPoints = false; }
    }

    // Moving or resizing the stroke moves or scales its points.
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (myFollowingPoints) return;
      RectangleF now = Bounds;
      float sx = (old.Width > 0 ? now.Width / old.Width : 1), sy = (old.Height > 0 ? now.Height / old.Height : 1);
      for (int i = 0; i < myPoints.Count; i++) {
        PointF p = myPoints[i];
        myPoints[i] = new PointF(now.X + (p.X - old.X) * sx, now.Y + (p.Y - old.Y) * sy);
      }
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoStroke copy = (GoStroke)base.CopyObject(env);
      copy.myPoints = new List<PointF>(myPoints);
      return copy;
    }

    public bool ToArrow {
      get { return myToArrow; }
      set { myToArrow = value; Changed(ChangedToArrow, 0, !value, NullRect, 0, value, NullRect); }
    }

    private const int ChangedToArrow = 1220;

    public override void Paint(Graphics g, GoView view) {
      if (myPoints.Count < 2 || Pen == null) return;
      PointF[] pts = myPoints.ToArray();
      if (myToArrow) {
        PointF end = pts[pts.Length - 1], prev = pts[pts.Length - 2];
        float dx = end.X - prev.X, dy = end.Y - prev.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
        if (len > 0) {
          dx /= len; dy /= len;
          const float length = 10, width = 4;
          PointF back = new PointF(end.X - dx * length, end.Y - dy * length);
          pts[pts.Length - 1] = back;
          PointF[] head = { end, new PointF(back.X - dy * width, back.Y + dx * width), new PointF(back.X + dy * width, back.Y - dx * width) };
          g.DrawLines(Pen, pts);
          if (Brush != null) g.FillPolygon(Brush, head);
          g.DrawPolygon(Pen, head);
          return;
        }
      }
      g.DrawLines(Pen, pts);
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
    [NonSerialized]
    private bool myFollowingPoints;
  }

  // A stroke from one port to another. An orthogonal route leaves and enters the ports in the
  // direction of their spots, with an end segment at each, and meets in the middle.
  [Serializable]
  public class GoLink : GoStroke {
    public GoLink() {
      Selectable = true;
      Resizable = false;
    }

    public GoPort FromPort {
      get { return myFromPort; }
      set {
        if (myFromPort == value) return;
        if (myFromPort != null) myFromPort.RemoveLink(this);
        myFromPort = value;
        if (value != null) value.AddLink(this);
        CalculateStroke();
      }
    }

    public GoPort ToPort {
      get { return myToPort; }
      set {
        if (myToPort == value) return;
        if (myToPort != null) myToPort.RemoveLink(this);
        myToPort = value;
        if (value != null) value.AddLink(this);
        CalculateStroke();
      }
    }

    public bool Orthogonal {
      get { return myOrthogonal; }
      set { myOrthogonal = value; CalculateStroke(); }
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

    [NonSerialized]
    private GoPort myFromPort;
    [NonSerialized]
    private GoPort myToPort;
    private bool myOrthogonal;
  }

  // A group holding a GoLink (RealLink) and a label laid out at the link's middle.
  [Serializable]
  public class GoLabeledLink : GoGroup {
    public GoLabeledLink() {
      myRealLink = new GoLink();
      myRealLink.Selectable = false;
      Add(myRealLink);
    }

    public GoLink RealLink { get { return myRealLink; } }

    public GoPort FromPort { get { return myRealLink.FromPort; } set { myRealLink.FromPort = value; } }
    public GoPort ToPort { get { return myRealLink.ToPort; } set { myRealLink.ToPort = value; } }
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
        if (value != null) Add(value);
      }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (childchanged == null || childchanged == myRealLink) LayoutMidLabel(childchanged);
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
    }

    private GoLink myRealLink;
    private GoObject myMidLabel;
  }
}
