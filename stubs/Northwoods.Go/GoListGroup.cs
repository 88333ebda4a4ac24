// Stand-in for the core diagram library's GoListGroup (the library itself is not part of this
// kit): a group that stacks its children in a column (or a row), Spacing apart and inside its
// margins, aligned across the stack by Alignment, with lines drawn between them, a border
// around them and a background brush behind them (made from its brush properties as a shape's).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoListGroup : GoGroup {
    public GoListGroup() {}

    public Orientation Orientation {
      get { return myOrientation; }
      set { myOrientation = value; Relayout(null); }
    }

    public Pen LinePen {
      get { return myLinePen; }
      set { Pen old = myLinePen; myLinePen = value; Changed(ChangedLinePen, 0, old, NullRect, 0, value, NullRect); }
    }

    // The size of the rounded corners of the border; empty for square ones.
    public SizeF Corner { get; set; }

    public Pen BorderPen {
      get { return myBorderPen; }
      set { Pen old = myBorderPen; myBorderPen = value; Changed(ChangedBorderPen, 0, old, NullRect, 0, value, NullRect); }
    }

    // The background, as GoShape's brush and brush properties (see there), over the bounds.
    public Brush Brush {
      get { return myBrush.GetBrush(Bounds); }
      set { if (value != myBrush.Brush) SetBrush(s => s.Assign(value)); }
    }

    public GoBrushStyle BrushStyle {
      get { return myBrush.Style; }
      set { SetBrush(s => s.SetStyle(value)); }
    }

    public Color BrushColor {
      get { return myBrush.Color; }
      set { SetBrush(s => s.SetColor(value)); }
    }

    public Color BrushForeColor {
      get { return myBrush.ForeColor; }
      set { SetBrush(s => s.ForeColor = value); }
    }

    public Color BrushMidColor {
      get { return myBrush.MidColor; }
      set { SetBrush(s => s.MidColor = value); }
    }

    public float BrushMidFraction {
      get { return myBrush.MidFraction; }
      set { SetBrush(s => s.MidFraction = value); }
    }

    public PointF BrushStartPoint {
      get { return myBrush.StartPoint; }
      set { SetBrush(s => s.StartPoint = value); }
    }

    public PointF BrushPoint {
      get { return myBrush.Point; }
      set { SetBrush(s => s.Point = value); }
    }

    public SizeF BrushFocusScales {
      get { return myBrush.FocusScales; }
      set { SetBrush(s => s.FocusScales = value); }
    }

    private void SetBrush(Action<GoBrushSettings> change) {
      GoBrushSettings old = myBrush;
      myBrush = old.Change(change, Bounds);
      Changed(ChangedBrush, 0, old, NullRect, 0, myBrush, NullRect);
    }

    // A gradient follows the bounds.
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      myBrush.Follow(Bounds);
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
        case ChangedLinePen: LinePen = (Pen)e.GetValue(undo); break;
        case ChangedBorderPen: BorderPen = (Pen)e.GetValue(undo); break;
        case ChangedBrush: {
          GoBrushSettings to = (GoBrushSettings)e.GetValue(undo);
          if (to != null) SetBrush(s => s.CopyFrom(to));
          break;
        }
        default: base.ChangeValue(e, undo); break;
      }
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoListGroup copy = (GoListGroup)base.CopyObject(env);
      copy.myBrush = myBrush.Clone();
      return copy;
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

    // The hints that 016 reads.
    private const int ChangedLinePen = 2503;
    private const int ChangedBorderPen = 2504;
    private const int ChangedBrush = 2505;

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
      RectangleF r = Bounds;
      Brush brush = Brush;
      if (brush != null) g.FillRectangle(brush, r);
      base.Paint(g, view);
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

    // With a background, the whole box is the list's.
    public override bool ContainsPoint(PointF p) {
      return base.ContainsPoint(p) || (Brush != null && Bounds.Contains(p));
    }

    // A point on the background, between the items, picks the list (or, when only selectable
    // objects are wanted, the nearest selectable one of it and its parents).
    public override GoObject Pick(PointF p, bool selectableOnly) {
      GoObject obj = base.Pick(p, selectableOnly);
      if (obj != null || !CanView() || Brush == null || !Bounds.Contains(p)) return obj;
      for (obj = this; obj != null; obj = obj.Parent) {
        if (!selectableOnly || obj.CanSelect()) return obj;
      }
      return null;
    }

    private Orientation myOrientation = Orientation.Vertical;
    private float mySpacing;
    private int myAlignment = TopLeft;
    private SizeF myTopLeftMargin;
    private SizeF myBottomRightMargin;
    // Never changed once set (a change makes a new one), so a change record can keep it.
    private GoBrushSettings myBrush = new GoBrushSettings();
    [NonSerialized]
    private Pen myLinePen;
    [NonSerialized]
    private Pen myBorderPen;
  }
}
