// Stand-in for the core diagram library's shapes (the library itself is not part of this kit):
// GoShape with its pen and brush, and the rectangle, ellipse and port that the kit uses.
using System;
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
      set { Brush old = myBrush; myBrush = value; Changed(ChangedBrush, 0, old, NullRect, 0, value, NullRect); }
    }

    public Color PenColor {
      get { return (myPen != null ? myPen.Color : Color.Empty); }
      set { Pen = new Pen(value, (myPen != null ? myPen.Width : 1)); }
    }

    public Color BrushColor {
      get { SolidBrush b = myBrush as SolidBrush; return (b != null ? b.Color : Color.Empty); }
      set { Brush = new SolidBrush(value); }
    }

    protected float PenWidth { get { return (myPen != null ? myPen.Width : 0); } }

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

  public enum GoPortStyle {
    None,
    Ellipse
  }

  // A place on a node where links connect; drawn according to its Style.
  [Serializable]
  public class GoPort : GoShape {
    public GoPort() {}

    public GoPortStyle Style { get; set; } = GoPortStyle.Ellipse;

    public int FromSpot { get; set; } = Middle;

    public int ToSpot { get; set; } = Middle;

    public bool IsValidDuplicateLinks { get; set; }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      if (Style == GoPortStyle.Ellipse) {
        if (Brush != null) g.FillEllipse(Brush, r);
        if (Pen != null) g.DrawEllipse(Pen, r);
      }
    }
  }
}
