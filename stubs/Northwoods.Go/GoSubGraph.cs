// Stand-in for the core diagram library's subgraphs (the library itself is not part of this kit):
// only the members that the kit's code calls. A GoSubGraphBase is a node that holds other nodes
// (and the links between them) as its children; a GoSubGraph has a label on top of a body that
// takes in its members, inside its margins, painted with its background colour and border pen.
// Collapsed, it hides its members and shows only its label.
using System;
using System.Drawing;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoSubGraphBase : GoNode {
    public GoSubGraphBase() {}
  }

  [Serializable]
  public class GoSubGraph : GoSubGraphBase, IGoLabeledNode {
    // The hints that 016 reads.
    public const int ChangedBackgroundColor = 2704;
    public const int ChangedBorderPen = 2708;
    private const int ChangedExpanded = 2709;

    public GoSubGraph() {
      myLabel = new GoText();
      myLabel.Selectable = false;
      myLabel.Bold = true;
      Add(myLabel);
    }

    public GoText Label { get { return myLabel; } }

    // The port of the subgraph itself: it covers the body, behind the members, so links to the
    // subgraph end at its edge.
    public GoPort Port {
      get { return myPort; }
      set {
        if (myPort != null) Remove(myPort);
        myPort = value;
        if (value != null) {
          value.Selectable = false;
          value.Style = GoPortStyle.None;
          value.FromSpot = NoSpot;
          value.ToSpot = NoSpot;
          InsertBefore(myLabel, value);
        }
      }
    }

    public string Text {
      get { return myLabel.Text; }
      set { myLabel.Text = value; }
    }

    // The percentage of the background's and border's opacity that is drawn.
    public float Opacity { get; set; } = 100;

    public Color BackgroundColor {
      get { return myBackgroundColor; }
      set { Color old = myBackgroundColor; myBackgroundColor = value; Changed(ChangedBackgroundColor, 0, old, NullRect, 0, value, NullRect); }
    }

    public Pen BorderPen {
      get { return myBorderPen; }
      set { Pen old = myBorderPen; myBorderPen = value; Changed(ChangedBorderPen, 0, old, NullRect, 0, value, NullRect); }
    }

    // Space between the members and the edges of the body.
    public SizeF TopLeftMargin {
      get { return myTopLeftMargin; }
      set { myTopLeftMargin = value; Relayout(null); }
    }

    public SizeF BottomRightMargin {
      get { return myBottomRightMargin; }
      set { myBottomRightMargin = value; Relayout(null); }
    }

    public bool IsExpanded { get { return myExpanded; } }

    public void Collapse() { SetExpanded(false); }

    public void Expand() { SetExpanded(true); }

    private void SetExpanded(bool expanded) {
      if (myExpanded == expanded) return;
      myExpanded = expanded;
      foreach (GoObject obj in this) {
        if (obj != myLabel && obj != myPort) obj.Visible = expanded;
      }
      Changed(ChangedExpanded, 0, !expanded, NullRect, 0, expanded, NullRect);
      Relayout(null);
    }

    // The box of the visible members inside the margins; without any, the label's box.
    private RectangleF Body {
      get {
        RectangleF r = RectangleF.Empty;
        bool any = false;
        foreach (GoObject obj in this) {
          if (obj == myLabel || obj == myPort || !obj.Visible) continue;
          r = (any ? RectangleF.Union(r, obj.Bounds) : obj.Bounds);
          any = true;
        }
        if (!any) return (myLabel != null ? myLabel.Bounds : new RectangleF(Position, SizeF.Empty));
        return RectangleF.FromLTRB(r.Left - myTopLeftMargin.Width, r.Top - myTopLeftMargin.Height, r.Right + myBottomRightMargin.Width, r.Bottom + myBottomRightMargin.Height);
      }
    }

    // The label sits on the body's top-left corner.
    public override void LayoutChildren(GoObject childchanged) {
      if (myLabel == null) return;
      RectangleF body = Body;
      if (body != myLabel.Bounds) myLabel.SetSpotLocation(BottomLeft, new PointF(body.Left, body.Top));
      if (myPort != null) myPort.Bounds = body;
    }

    public override RectangleF ComputeBounds() {
      RectangleF r = base.ComputeBounds();
      return (Count > 0 ? RectangleF.Union(r, Body) : r);
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF body = Body;
      if (myExpanded && body != myLabel.Bounds) {
        using (Brush back = new SolidBrush(myBackgroundColor)) g.FillRectangle(back, body);
        if (myBorderPen != null) g.DrawRectangle(myBorderPen, body.X, body.Y, body.Width, body.Height);
      }
      base.Paint(g, view);
    }

    public override bool ContainsPoint(PointF p) {
      return base.ContainsPoint(p) || (myExpanded && Body.Contains(p));
    }

    // A point on the body between the members picks the subgraph (or, when only selectable
    // objects are wanted, the nearest selectable one of it and its parents).
    public override GoObject Pick(PointF p, bool selectableOnly) {
      GoObject obj = base.Pick(p, selectableOnly);
      if (obj != null || !CanView() || !myExpanded || !Body.Contains(p)) return obj;
      for (obj = this; obj != null; obj = obj.Parent) {
        if (!selectableOnly || obj.CanSelect()) return obj;
      }
      return null;
    }

    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
        case ChangedBackgroundColor: BackgroundColor = (Color)e.GetValue(undo); break;
        case ChangedBorderPen: BorderPen = (Pen)e.GetValue(undo); break;
        case ChangedExpanded: SetExpanded((bool)e.GetValue(undo)); break;
        default: base.ChangeValue(e, undo); break;
      }
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      ((GoSubGraph)newgroup).myLabel = (GoText)env[myLabel];
      ((GoSubGraph)newgroup).myPort = (myPort != null ? (GoPort)env[myPort] : null);
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoSubGraph copy = (GoSubGraph)base.CopyObject(env);
      if (myBorderPen != null) copy.myBorderPen = (Pen)myBorderPen.Clone();
      return copy;
    }

    private GoText myLabel;
    private GoPort myPort;
    private Color myBackgroundColor = Color.WhiteSmoke;
    [NonSerialized]
    private Pen myBorderPen = new Pen(Color.Gray);
    private SizeF myTopLeftMargin = new SizeF(4, 4);
    private SizeF myBottomRightMargin = new SizeF(4, 4);
    private bool myExpanded = true;
  }
}
