// Stand-in for the core diagram library's GoListGroup (the library itself is not part of this
// kit): a group that stacks its children in a column (or a row), from its top-left corner, with
// lines drawn between them and a border around them.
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

    private const int ChangedLinePen = 2501;
    private const int ChangedBorderPen = 2502;

    public override void LayoutChildren(GoObject childchanged) {
      PointF p = Position;
      foreach (GoObject obj in this) {
        if (!obj.Visible) continue;
        obj.Position = p;
        if (myOrientation == Orientation.Vertical) p.Y += obj.Height;
        else p.X += obj.Width;
      }
    }

    public override void Paint(Graphics g, GoView view) {
      base.Paint(g, view);
      RectangleF r = Bounds;
      if (myLinePen != null) {
        for (int i = 0; i < Count - 1; i++) {
          GoObject obj = this[i];
          if (myOrientation == Orientation.Vertical) g.DrawLine(myLinePen, r.Left, obj.Bottom, r.Right, obj.Bottom);
          else g.DrawLine(myLinePen, obj.Right, r.Top, obj.Right, r.Bottom);
        }
      }
      if (myBorderPen != null) g.DrawRectangle(myBorderPen, r.X, r.Y, r.Width, r.Height);
    }

    private Orientation myOrientation = Orientation.Vertical;
    [NonSerialized]
    private Pen myLinePen;
    [NonSerialized]
    private Pen myBorderPen;
  }
}
