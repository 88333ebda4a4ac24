// Stand-in for the core diagram library's GoListGroup (the library itself is not part of this
// kit): a group that stacks its children in a column (or a row), Spacing apart and inside its
// margins, aligned across the stack by Alignment, with lines drawn between them and a border
// around them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go {
  [Serializable]
  public class GoListGroup : GoGroup {
    public GoListGroup() {}

    public Orientation Orientation {
      get { return myOrientation; }
      set { myOrientation = value; Relayout(null); }
    }

    public Pen LinePen {
      get { return myLinePen; }
      set { myLinePen = value; Changed(ChangedLinePen, 0, null, NullRect, 0, value, NullRect); }
    }

    public Pen BorderPen {
      get { return myBorderPen; }
      set { myBorderPen = value; Changed(ChangedBorderPen, 0, null, NullRect, 0, value, NullRect); }
    }

    public Color BorderPenColor {
      get { return (myBorderPen != null ? myBorderPen.Color : Color.Empty); }
      set { BorderPen = new Pen(value); }
    }

    public float Spacing {
      get { return mySpacing; }
      set { mySpacing = value; Relayout(null); }
    }

    // The spot of each child that lines up across the stack: left, middle or right for a column.
    public int Alignment {
      get { return myAlignment; }
      set { myAlignment = value; Relayout(null); }
    }

    public SizeF TopLeftMargin {
      get { return myTopLeftMargin; }
      set { myTopLeftMargin = value; Relayout(null); }
    }

    public SizeF BottomRightMargin {
      get { return myBottomRightMargin; }
      set { myBottomRightMargin = value; Relayout(null); }
    }

    public override RectangleF ComputeBounds() {
      RectangleF r = base.ComputeBounds();
      if (Count == 0) return r;
      return new RectangleF(r.X - myTopLeftMargin.Width, r.Y - myTopLeftMargin.Height,
        r.Width + myTopLeftMargin.Width + myBottomRightMargin.Width, r.Height + myTopLeftMargin.Height + myBottomRightMargin.Height);
    }

    private const int ChangedLinePen = 2501;
    private const int ChangedBorderPen = 2502;

    public override void LayoutChildren(GoObject childchanged) {
      bool vertical = (myOrientation == Orientation.Vertical);
      float across = 0;
      foreach (GoObject obj in this) {
        if (obj.Visible) across = Math.Max(across, vertical ? obj.Width : obj.Height);
      }
      int low = (vertical ? TopLeft | MiddleLeft | BottomLeft : TopLeft | MiddleTop | TopRight);
      int high = (vertical ? TopRight | MiddleRight | BottomRight : BottomLeft | MiddleBottom | BottomRight);
      float f = ((myAlignment & low) != 0 || myAlignment == NoSpot ? 0 : (myAlignment & high) != 0 ? 1 : 0.5f);
      PointF p = new PointF(Left + myTopLeftMargin.Width, Top + myTopLeftMargin.Height);
      foreach (GoObject obj in this) {
        if (!obj.Visible) continue;
        if (vertical) {
          obj.Position = new PointF(p.X + (across - obj.Width) * f, p.Y);
          p.Y += obj.Height + mySpacing;
        } else {
          obj.Position = new PointF(p.X, p.Y + (across - obj.Height) * f);
          p.X += obj.Width + mySpacing;
        }
      }
    }

    public override void Paint(Graphics g, GoView view) {
      base.Paint(g, view);
      RectangleF r = Bounds;
      if (myLinePen != null) {
        for (int i = 0; i < Count - 1; i++) {
          GoObject obj = this[i];
          float at = (myOrientation == Orientation.Vertical ? obj.Bottom : obj.Right) + mySpacing / 2;
          if (myOrientation == Orientation.Vertical) g.DrawLine(myLinePen, r.Left, at, r.Right, at);
          else g.DrawLine(myLinePen, at, r.Top, at, r.Bottom);
        }
      }
      if (myBorderPen != null) g.DrawRectangle(myBorderPen, r.X, r.Y, r.Width, r.Height);
    }

    private Orientation myOrientation = Orientation.Vertical;
    private float mySpacing;
    private int myAlignment = TopLeft;
    private SizeF myTopLeftMargin;
    private SizeF myBottomRightMargin;
    [NonSerialized]
    private Pen myLinePen;
    [NonSerialized]
    private Pen myBorderPen;
  }
}
