// Stand-in for the core diagram library's shapes (the library itself is not part of this kit):
// GoShape with its pen and brush, and the rectangle, ellipse and port that the kit uses.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go {
  [Serializable]
  public class GoShape : GoObject {
    public const int ChangedPen = 1101;
    public const int ChangedBrush = 1102;

    public GoShape() {}

    public virtual Pen Pen {
      get { return myPen; }
      set { Pen old = myPen; myPen = value; Changed(ChangedPen, 0, old, NullRect, 0, value, NullRect); }
    }

    public virtual Brush Brush {
      get { return myBrush; }
      set {
        Brush old = myBrush;
        myBrush = value;
        if (!(value is System.Drawing.Drawing2D.LinearGradientBrush)) myGradient = null;
        Changed(ChangedBrush, 0, old, NullRect, 0, value, NullRect);
      }
    }

    public Color PenColor {
      get { return (myPen != null ? myPen.Color : Color.Empty); }
      set { Pen = new Pen(value, (myPen != null ? myPen.Width : 1)); }
    }

    public Color BrushColor {
      get { SolidBrush b = myBrush as SolidBrush; return (b != null ? b.Color : Color.Empty); }
      set { Brush = new SolidBrush(value); }
    }

    public float PenWidth {
      get { return (myPen != null ? myPen.Width : 0); }
      set { Pen = new Pen(myPen != null ? myPen.Color : Color.Black, value); }
    }

    // A linear gradient from c1 at the spot's side of the shape to c2 at the opposite side.
    public void FillSimpleGradient(Color c1, Color c2, int spot) {
      RectangleF r = Bounds;
      if (r.Width <= 0 || r.Height <= 0) r = new RectangleF(r.Location, new SizeF(Math.Max(1, r.Width), Math.Max(1, r.Height)));
      PointF a = new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
      float dx = 0, dy = 0;
      if ((spot & (TopLeft | BottomLeft | MiddleLeft)) != 0) dx = -1;
      else if ((spot & (TopRight | BottomRight | MiddleRight)) != 0) dx = 1;
      if ((spot & (TopLeft | TopRight | MiddleTop)) != 0) dy = -1;
      else if ((spot & (BottomLeft | BottomRight | MiddleBottom)) != 0) dy = 1;
      if (dx == 0 && dy == 0) { Brush = new SolidBrush(c2); return; }
      PointF p1 = new PointF(a.X + dx * r.Width / 2, a.Y + dy * r.Height / 2);
      PointF p2 = new PointF(a.X - dx * r.Width / 2, a.Y - dy * r.Height / 2);
      myGradient = new Color[] { c1, c2 };
      myGradientSpot = spot;
      Brush = new System.Drawing.Drawing2D.LinearGradientBrush(p1, p2, c1, c2);
    }

    // A gradient follows the shape when it moves or resizes.
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      if (myGradient != null && myBrush is System.Drawing.Drawing2D.LinearGradientBrush)
        FillSimpleGradient(myGradient[0], myGradient[1], myGradientSpot);
    }

    [NonSerialized]
    private Color[] myGradient;
    private int myGradientSpot;

    [NonSerialized]
    private Pen myPen = Pens.Black;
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
  public class GoPort : GoShape {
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
