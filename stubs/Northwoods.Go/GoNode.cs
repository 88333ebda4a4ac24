// Stand-in for the core diagram library's nodes (the library itself is not part of this kit):
// IGoNode and GoNode, whose links are those of its ports; GoIconicNode, an icon with a label
// centred below it; GoBasicNode, a shape with a label and a port; GoBoxNode, a body inside a
// rectangular port; GoComment and GoBalloon, texts on a background.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  public interface IGoNode {
    int UserFlags { get; set; }
    IEnumerable<IGoNode> Sources { get; }
    IEnumerable<IGoNode> Destinations { get; }
    GoObject GoObject { get; }
  }

  [Serializable]
  public class GoNode : GoGroup, IGoNode, IGoIdentifiablePart, IGoGraphPart {
    public GoNode() {}

    public int PartID { get; set; } = -1;

    public int UserFlags { get; set; }

    public GoObject GoObject { get { return this; } }

    // Shown as a tooltip while the mouse is over the node.
    public string ToolTipText { get; set; }

    public override string GetToolTip(GoView view) {
      return (string.IsNullOrEmpty(ToolTipText) ? null : ToolTipText);
    }

    // The ports among this node's parts.
    public IEnumerable<GoPort> Ports {
      get {
        var ports = new List<GoPort>();
        CollectPorts(this, ports);
        return ports;
      }
    }

    private static void CollectPorts(GoGroup group, List<GoPort> ports) {
      foreach (GoObject obj in group) {
        if (obj is GoPort) ports.Add((GoPort)obj);
        else if (obj is GoGroup) CollectPorts((GoGroup)obj, ports);
      }
    }

    // The nodes at the other ends of the links that come into this node's ports.
    public IEnumerable<IGoNode> Sources { get { return Neighbors(false); } }

    // The nodes at the other ends of the links that go out of this node's ports.
    public IEnumerable<IGoNode> Destinations { get { return Neighbors(true); } }

    private List<IGoNode> Neighbors(bool outward) {
      var nodes = new List<IGoNode>();
      foreach (GoPort port in Ports) {
        foreach (GoLink link in port.Links) {
          GoPort other = (outward ? (link.FromPort == port ? link.ToPort : null) : (link.ToPort == port ? link.FromPort : null));
          IGoNode node = (other != null ? other.Node as IGoNode : null);
          if (node != null && !nodes.Contains(node)) nodes.Add(node);
        }
      }
      return nodes;
    }
  }

  [Serializable]
  public class GoIconicNode : GoNode, IGoLabeledNode {
    public GoIconicNode() {}

    // The icon is the named image of res (an empty GoImage without one); the label shows name.
    // The new node's top-left corner is at the origin.
    public virtual void Initialize(ResourceManager res, string iconname, string name) {
      GoImage img = new GoImage();
      img.Selectable = false;
      if (res != null && iconname != null) img.Image = res.GetObject(iconname) as Image;
      Icon = img;
      GoText label = new GoText();
      label.Selectable = false;
      label.Alignment = MiddleTop;
      label.Text = name;
      if (myLabel != null) Remove(myLabel);
      myLabel = label;
      Add(label);
      Position = new PointF(0, 0);
    }

    // A new icon takes the old one's place, at the same top-left corner.
    public virtual GoObject Icon {
      get { return myIcon; }
      set {
        if (myIcon == value) return;
        GoObject old = myIcon;
        myIcon = value;
        if (value != null) {
          if (old != null) value.Position = old.Position;
          Add(value);
        }
        if (old != null) Remove(old);
      }
    }

    public virtual GoText Label {
      get { return myLabel; }
    }

    // The node's port (its first), or null: Initialize makes none.
    public GoPort Port { get { foreach (GoPort p in Ports) return p; return null; } }

    public override void LayoutChildren(GoObject childchanged) {
      if (myIcon != null && myLabel != null)
        myLabel.SetSpotLocation(MiddleTop, myIcon, MiddleBottom, 0, 0);
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      GoIconicNode copy = (GoIconicNode)newgroup;
      copy.myIcon = (myIcon != null ? (GoObject)env[myIcon] : null);
      copy.myLabel = (myLabel != null ? (GoText)env[myLabel] : null);
    }

    private GoObject myIcon;
    private GoText myLabel;
  }
}

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  // A shape with a label and a port covering the shape. With LabelSpot Middle the label sits
  // inside the shape and the shape fits around it; otherwise the label sits outside, at that spot
  // of the shape.
  [Serializable]
  public class GoBasicNode : GoNode, IGoLabeledNode, IGoLabeledPart {
    public GoBasicNode() {
      GoEllipse shape = new GoEllipse();
      shape.Size = new SizeF(20, 20);
      shape.Brush = Brushes.White;
      myShape = shape;
      myShape.Selectable = false;
      Add(myShape);
      myPort = new GoPort();
      myPort.Style = GoPortStyle.None;
      myPort.FromSpot = NoSpot;
      myPort.ToSpot = NoSpot;
      Add(myPort);
      myLabel = new GoText();
      myLabel.Selectable = false;
      myLabel.Alignment = MiddleTop;
      Add(myLabel);
    }

    public GoShape Shape {
      get { return myShape; }
      set {
        if (value == null || value == myShape) return;
        GoShape old = myShape;
        value.Bounds = old.Bounds;
        value.Selectable = false;
        if (value.Brush == null) value.Brush = old.Brush;
        myShape = value;
        InsertBefore(old, value);
        Remove(old);
      }
    }

    public GoText Label { get { return myLabel; } }

    public GoPort Port { get { return myPort; } }

    public virtual string Text {
      get { return myLabel.Text; }
      set { myLabel.Text = value; }
    }

    public int LabelSpot {
      get { return myLabelSpot; }
      set {
        myLabelSpot = value;
        myLabel.Alignment = (value == Middle ? Middle : OppositeSpot(value));
        Relayout(null);
      }
    }

    private static int OppositeSpot(int spot) {
      switch (spot) {
        case TopLeft: return BottomRight;
        case TopRight: return BottomLeft;
        case BottomRight: return TopLeft;
        case BottomLeft: return TopRight;
        case MiddleTop: return MiddleBottom;
        case MiddleRight: return MiddleLeft;
        case MiddleBottom: return MiddleTop;
        case MiddleLeft: return MiddleRight;
        default: return spot;
      }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (myShape == null || myLabel == null || myPort == null) return;
      if (myLabelSpot == Middle) {
        if (childchanged == myShape) {
          myLabel.Center = myShape.Center;
        } else {
          RectangleF r = myLabel.Bounds;
          r.Inflate(10, 5);
          myShape.Bounds = r;
        }
      } else {
        myLabel.SetSpotLocation(OppositeSpot(myLabelSpot), myShape, myLabelSpot, 0, 0);
      }
      myPort.Bounds = myShape.Bounds;
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      GoBasicNode copy = (GoBasicNode)newgroup;
      copy.myShape = (GoShape)env[myShape];
      copy.myLabel = (GoText)env[myLabel];
      copy.myPort = (GoPort)env[myPort];
    }

    private GoShape myShape;
    private GoText myLabel;
    private GoPort myPort;
    private int myLabelSpot = MiddleBottom;
  }

  // A node whose port is a rectangle around its Body, PortBorderMargin away from it.
  [Serializable]
  public class GoBoxNode : GoNode {
    public GoBoxNode() {
      GoText text = new GoText();
      text.Selectable = false;
      myBody = text;
      Add(myBody);
      myPort = new GoBoxPort();
      myPort.Style = GoPortStyle.None;
      myPort.FromSpot = NoSpot;
      myPort.ToSpot = NoSpot;
      Add(myPort);
    }

    public GoObject Body {
      get { return myBody; }
      set {
        if (value == null || value == myBody) return;
        GoObject old = myBody;
        myBody = value;
        Remove(old);
        Add(value);
        // The port stays in front of the body.
        Remove(myPort);
        Add(myPort);
      }
    }

    public GoPort Port { get { return myPort; } }

    public SizeF PortBorderMargin {
      get { return myPortBorderMargin; }
      set { myPortBorderMargin = value; Relayout(null); }
    }

    // Links that leave or enter the same side of the port are spread along that side.
    public bool LinkPointsSpread { get; set; }

    public override void LayoutChildren(GoObject childchanged) {
      if (myBody == null || myPort == null) return;
      RectangleF r = myBody.Bounds;
      r.Inflate(myPortBorderMargin);
      myPort.Bounds = r;
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      GoBoxNode copy = (GoBoxNode)newgroup;
      copy.myBody = (GoObject)env[myBody];
      copy.myPort = (GoPort)env[myPort];
    }

    private GoObject myBody;
    private GoPort myPort;
    private SizeF myPortBorderMargin = new SizeF(4, 4);
  }

  // The rectangular port of a GoBoxNode, drawn as its outline.
  [Serializable]
  public class GoBoxPort : GoPort {
    public GoBoxPort() {
      Brush = null;
    }

    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      if (Brush != null) g.FillRectangle(Brush, r);
      if (Pen != null) g.DrawRectangle(Pen, r.X, r.Y, r.Width, r.Height);
    }

    public override PointF GetFromLinkPoint(GoLink link) {
      return Spread(GetLinkPoint(FromSpot, link.ToPort), FromSpot, link);
    }

    public override PointF GetToLinkPoint(GoLink link) {
      return Spread(GetLinkPoint(ToSpot, link.FromPort), ToSpot, link);
    }

    // Among the links that use the same side, in the order of their other ends along it, this one
    // gets an even share of the side.
    private PointF Spread(PointF p, int spot, GoLink link) {
      GoBoxNode node = Parent as GoBoxNode;
      if (node == null || !node.LinkPointsSpread || (spot != MiddleTop && spot != MiddleBottom && spot != MiddleLeft && spot != MiddleRight))
        return p;
      bool horizontal = (spot == MiddleTop || spot == MiddleBottom);
      var others = new List<float>();
      float mine = 0;
      foreach (GoLink l in Links) {
        GoPort other;
        if (l.FromPort == this && FromSpot == spot) other = l.ToPort;
        else if (l.ToPort == this && ToSpot == spot) other = l.FromPort;
        else continue;
        if (other == null) continue;
        float key = (horizontal ? other.Center.X : other.Center.Y);
        others.Add(key);
        if (l == link) mine = key;
      }
      others.Sort();
      int i = others.IndexOf(mine);
      if (others.Count < 2 || i < 0) return p;
      RectangleF r = Bounds;
      float t = (i + 1f) / (others.Count + 1f);
      return horizontal ? new PointF(r.X + r.Width * t, p.Y) : new PointF(p.X, r.Y + r.Height * t);
    }
  }

  // A text on a background shape that fits around it.
  [Serializable]
  public class GoComment : GoGroup, IGoLabeledPart {
    public GoComment() {
      myBackground = new GoRectangle();
      myBackground.Selectable = false;
      myBackground.Brush = new SolidBrush(Color.LemonChiffon);
      myBackground.Pen = Pens.DimGray;
      Add(myBackground);
      myLabel = new GoText();
      myLabel.Selectable = false;
      myLabel.Multiline = true;
      Add(myLabel);
    }

    public GoShape Background { get { return myBackground; } }

    public GoShape Shape { get { return myBackground; } }

    public bool Editable {
      get { return myLabel.Editable; }
      set { myLabel.Editable = value; }
    }

    // Whether the note casts a shadow.
    public override bool Shadowed { get; set; } = true;

    public GoText Label { get { return myLabel; } }

    public string Text {
      get { return myLabel.Text; }
      set { myLabel.Text = value; }
    }

    public override void Paint(Graphics g, GoView view) {
      if (Shadowed && !(this is GoBalloon)) {
        RectangleF r = myBackground.Bounds;
        using (Brush shadow = new SolidBrush(Color.FromArgb(60, Color.Black))) g.FillRectangle(shadow, r.X + 4, r.Y + 4, r.Width, r.Height);
      }
      base.Paint(g, view);
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (myBackground == null || myLabel == null) return;
      if (childchanged == myBackground) {
        myLabel.Position = new PointF(myBackground.Left + 4, myBackground.Top + 4);
      } else {
        RectangleF r = myLabel.Bounds;
        r.Inflate(4, 4);
        myBackground.Bounds = r;
      }
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      GoComment copy = (GoComment)newgroup;
      copy.myBackground = (GoShape)env[myBackground];
      copy.myLabel = (GoText)env[myLabel];
    }

    private GoShape myBackground;
    private GoText myLabel;
  }

  // A comment with a pointer to its Anchor; it keeps its place beside the anchor when the anchor
  // moves.
  [Serializable]
  public class GoBalloon : GoComment {
    public GoBalloon() {}

    public GoObject Anchor {
      get { return myAnchor; }
      set {
        if (myAnchor != null) myAnchor.RemoveObserver(this);
        myAnchor = value;
        if (value != null) {
          value.AddObserver(this);
          SetSpotLocation(BottomLeft, new PointF(value.Right + 10, value.Top - 10));
        }
      }
    }

    protected override void OnObservedChanged(GoObject observed, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) {
      base.OnObservedChanged(observed, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
      if (observed == myAnchor && subhint == ChangedBounds) {
        PointF p = Position;
        Position = new PointF(p.X + newRect.X - oldRect.X, p.Y + newRect.Y - oldRect.Y);
      }
    }

    // The pointer goes from the middle of the balloon to the nearest point of the anchor.
    public override void Paint(Graphics g, GoView view) {
      if (myAnchor != null) {
        RectangleF a = myAnchor.Bounds;
        PointF c = Background.Center;
        PointF tip = new PointF(Math.Max(a.Left, Math.Min(c.X, a.Right)), Math.Max(a.Top, Math.Min(c.Y, a.Bottom)));
        float dx = tip.X - c.X, dy = tip.Y - c.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
        if (len > 0) {
          float w = Math.Min(Background.Width, Background.Height) / 4;
          PointF[] pointer = { tip, new PointF(c.X - dy / len * w, c.Y + dx / len * w), new PointF(c.X + dy / len * w, c.Y - dx / len * w) };
          if (Background.Brush != null) g.FillPolygon(Background.Brush, pointer);
          if (Background.Pen != null) g.DrawPolygon(Background.Pen, pointer);
        }
      }
      base.Paint(g, view);
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoBalloon copy = (GoBalloon)base.CopyObject(env);
      copy.myAnchor = null;
      return copy;
    }

    [NonSerialized]
    private GoObject myAnchor;
  }
}

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  // A node with an Icon in the middle, a label above and below, input ports along its left side
  // and output ports along its right side (top and bottom when Orientation is Vertical), each
  // port with a label of its Name beside it, outside the icon or, when asked, inside it.
  [Serializable]
  public class GoGeneralNode : GoNode {
    public GoGeneralNode() {}

    public virtual void Initialize(ResourceManager res, string iconname, string toptext, string bottomtext, int numinports, int numoutports) {
      Icon = CreateIcon(res, iconname);
      myTopLabel = CreateLabel(toptext);
      myBottomLabel = CreateLabel(bottomtext);
      for (int i = 0; i < numinports; i++) Add(MakePort(true));
      for (int i = 0; i < numoutports; i++) Add(MakePort(false));
      Relayout(null);
    }

    protected virtual GoObject CreateIcon(ResourceManager res, string iconname) {
      GoImage img = new GoImage();
      img.Selectable = false;
      if (res != null && iconname != null) img.Image = res.GetObject(iconname) as Image;
      if (img.Image == null) img.Size = new SizeF(30, 30);
      return img;
    }

    // No label for an empty text.
    private GoText CreateLabel(string text) {
      if (string.IsNullOrEmpty(text)) return null;
      GoText label = new GoText();
      label.Selectable = false;
      label.Alignment = MiddleTop;
      label.Text = text;
      Add(label);
      return label;
    }

    public virtual GoGeneralNodePort MakePort(bool input) {
      GoGeneralNodePort port = CreatePort();
      port.LeftSide = input;
      return port;
    }

    protected virtual GoGeneralNodePort CreatePort() {
      return new GoGeneralNodePort();
    }

    // A new icon takes the old one's place, centred where it was; it is a part of the node, which
    // a click on it selects.
    public GoObject Icon {
      get { return myIcon; }
      set {
        if (value == null || value == myIcon) return;
        GoObject old = myIcon;
        myIcon = value;
        value.Selectable = false;
        if (old != null) {
          value.Center = old.Center;
          InsertBefore(old, value);
          Remove(old);
        } else {
          InsertBefore(Count > 0 ? this[0] : null, value);
        }
      }
    }

    public GoText TopLabel { get { return myTopLabel; } }
    public GoText BottomLabel { get { return myBottomLabel; } }

    // The icon as a shape (null when it is an image).
    public GoShape Shape { get { return myIcon as GoShape; } }

    // The outline of an icon that is a drawing (None otherwise). Setting a figure makes the icon
    // a drawing of it, white with a black outline, over the icon's bounds.
    public GoFigure Figure {
      get { GoDrawing d = myIcon as GoDrawing; return (d != null ? d.Figure : GoFigure.None); }
      set {
        GoDrawing d = myIcon as GoDrawing;
        if (d == null) {
          d = new GoDrawing();
          d.Selectable = false;
          d.BrushColor = Color.White;
          if (myIcon != null) d.Bounds = myIcon.Bounds;
        }
        d.Figure = value;
        Icon = d;
        Relayout(null);
      }
    }

    public string TopText {
      get { return (myTopLabel != null ? myTopLabel.Text : ""); }
      set { if (myTopLabel == null) myTopLabel = CreateLabel(value); else myTopLabel.Text = value; }
    }

    public string BottomText {
      get { return (myBottomLabel != null ? myBottomLabel.Text : ""); }
      set { if (myBottomLabel == null) myBottomLabel = CreateLabel(value); else myBottomLabel.Text = value; }
    }

    public int LeftPortsCount { get { return myLeftPorts.Count; } }
    public int RightPortsCount { get { return myRightPorts.Count; } }
    public GoGeneralNodePort GetLeftPort(int i) { return myLeftPorts[i]; }
    public GoGeneralNodePort GetRightPort(int i) { return myRightPorts[i]; }

    public Orientation Orientation {
      get { return myOrientation; }
      set { myOrientation = value; Relayout(null); }
    }

    public bool LeftPortLabelsInside {
      get { return myLeftInside; }
      set { myLeftInside = value; Relayout(null); }
    }

    public bool RightPortLabelsInside {
      get { return myRightInside; }
      set { myRightInside = value; Relayout(null); }
    }

    // A port joins the ports of its side, with its label.
    public override void Add(GoObject obj) {
      GoGeneralNodePort port = obj as GoGeneralNodePort;
      if (port != null) {
        Sort(port);
        if (port.Label != null && port.Label.Parent != this) base.Add(port.Label);
      }
      base.Add(obj);
    }

#if GOWEB
    public override bool Remove(GoObject obj) {
#else
    public override void Remove(GoObject obj) {
#endif
      GoGeneralNodePort port = obj as GoGeneralNodePort;
      if (port != null) {
        myLeftPorts.Remove(port);
        myRightPorts.Remove(port);
        if (port.Label != null && port.Label.Parent == this) base.Remove(port.Label);
      }
#if GOWEB
      return base.Remove(obj);
#else
      base.Remove(obj);
#endif
    }

    internal void Sort(GoGeneralNodePort port) {
      myLeftPorts.Remove(port);
      myRightPorts.Remove(port);
      (port.LeftSide ? myLeftPorts : myRightPorts).Add(port);
      Relayout(null);
    }

    // The side of the icon where the left (input) or right (output) ports go.
    protected virtual int GetSideSpot(bool left) {
      if (myOrientation == Orientation.Horizontal) return (left ? MiddleLeft : MiddleRight);
      return (left ? MiddleTop : MiddleBottom);
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (myIcon == null) return;
      RectangleF r = myIcon.Bounds;
      LayoutPorts(myLeftPorts, GetSideSpot(true), myLeftInside);
      LayoutPorts(myRightPorts, GetSideSpot(false), myRightInside);
      if (myTopLabel != null) myTopLabel.SetSpotLocation(MiddleBottom, myIcon, MiddleTop, 0, -2);
      if (myBottomLabel != null) myBottomLabel.SetSpotLocation(MiddleTop, myIcon, MiddleBottom, 0, 2);
    }

    private void LayoutPorts(List<GoGeneralNodePort> ports, int side, bool inside) {
      RectangleF r = myIcon.Bounds;
      // The outward direction of the side.
      float dx = (side == MiddleLeft ? -1 : side == MiddleRight ? 1 : 0), dy = (side == MiddleTop ? -1 : side == MiddleBottom ? 1 : 0);
      const float gap = 2;
      for (int i = 0; i < ports.Count; i++) {
        GoGeneralNodePort port = ports[i];
        float t = (i + 1f) / (ports.Count + 1f);
        PointF at = (dx != 0 ? new PointF(dx < 0 ? r.Left : r.Right, r.Top + r.Height * t) : new PointF(r.Left + r.Width * t, dy < 0 ? r.Top : r.Bottom));
        port.SetSpotLocation(OppositeOf(side), at);
        port.FromSpot = side;
        port.ToSpot = side;
        GoText label = port.Label;
        if (label == null) continue;
        // Outside, the label sits beyond the port; inside, just within the icon's edge.
        if (inside) label.SetSpotLocation(side, new PointF(at.X - dx * gap, at.Y - dy * gap));
        else {
          PointF outer = port.GetSpotLocation(side);
          label.SetSpotLocation(OppositeOf(side), new PointF(outer.X + dx * gap, outer.Y + dy * gap));
        }
      }
    }

    private static int OppositeOf(int spot) {
      switch (spot) {
        case MiddleLeft: return MiddleRight;
        case MiddleRight: return MiddleLeft;
        case MiddleTop: return MiddleBottom;
        default: return MiddleTop;
      }
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      GoGeneralNode copy = (GoGeneralNode)newgroup;
      copy.myIcon = (myIcon != null ? (GoObject)env[myIcon] : null);
      copy.myTopLabel = (myTopLabel != null ? (GoText)env[myTopLabel] : null);
      copy.myBottomLabel = (myBottomLabel != null ? (GoText)env[myBottomLabel] : null);
      copy.myLeftPorts = myLeftPorts.ConvertAll(p => (GoGeneralNodePort)env[p]);
      copy.myRightPorts = myRightPorts.ConvertAll(p => (GoGeneralNodePort)env[p]);
    }

    private GoObject myIcon;
    private GoText myTopLabel;
    private GoText myBottomLabel;
    private List<GoGeneralNodePort> myLeftPorts = new List<GoGeneralNodePort>();
    private List<GoGeneralNodePort> myRightPorts = new List<GoGeneralNodePort>();
    private Orientation myOrientation = Orientation.Horizontal;
    private bool myLeftInside;
    private bool myRightInside;
  }

  // A port of a GoGeneralNode: an input on the left side or an output on the right, with a label
  // of its Name.
  [Serializable]
  public class GoGeneralNodePort : GoPort {
    public GoGeneralNodePort() {
      Size = new SizeF(8, 8);
      Brush = Brushes.Black;
      myLabel = new GoText();
      myLabel.Selectable = false;
      myLabel.FontSize = 7;
    }

    public bool LeftSide {
      get { return myLeftSide; }
      set {
        myLeftSide = value;
        IsValidFrom = !value;
        IsValidTo = value;
        GoGeneralNode node = Parent as GoGeneralNode;
        if (node != null) node.Sort(this);
      }
    }

    public string Name {
      get { return (myLabel != null ? myLabel.Text : myName); }
      set { myName = value ?? ""; if (myLabel != null) myLabel.Text = myName; }
    }

    // The text beside the port that shows its Name; null leaves the port without one.
    public GoText Label {
      get { return myLabel; }
      set {
        if (myLabel == value) return;
        GoGeneralNode node = Parent as GoGeneralNode;
        if (myLabel != null && myLabel.Parent != null) myLabel.Parent.Remove(myLabel);
        myLabel = value;
        if (value != null) {
          if (node != null) node.Add(value);
          myName = value.Text;
        }
        if (node != null) node.Sort(this);
      }
    }

    // A small square.
    public override void Paint(Graphics g, GoView view) {
      RectangleF r = Bounds;
      if (Brush != null) g.FillRectangle(Brush, r);
      if (Pen != null) g.DrawRectangle(Pen, r.X, r.Y, r.Width, r.Height);
    }

    public override GoObject CopyObject(GoCopyDictionary env) {
      GoGeneralNodePort copy = (GoGeneralNodePort)base.CopyObject(env);
      copy.myLabel = (GoText)env.CopyComplete(myLabel);
      return copy;
    }

    private bool myLeftSide;
    private GoText myLabel;
    private string myName = "";
  }
}

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  // A text on a background rectangle that fits around it, with a port the size of the
  // background.
  [Serializable]
  public class GoTextNode : GoNode, IGoLabeledNode, IGoLabeledPart {
    public GoTextNode() {
      myBackground = new GoRectangle();
      myBackground.Selectable = false;
      myBackground.Brush = Brushes.LightGray;
      Add(myBackground);
      myPort = new GoPort();
      myPort.Style = GoPortStyle.None;
      myPort.FromSpot = NoSpot;
      myPort.ToSpot = NoSpot;
      Add(myPort);
      myLabel = new GoText();
      myLabel.Selectable = false;
      Add(myLabel);
    }

    public GoText Label { get { return myLabel; } }

    public GoShape Background { get { return myBackground; } }

    // The background, under the name that a binding path reads (Shape.BrushColor).
    public GoShape Shape { get { return myBackground; } }

    public GoPort Port { get { return myPort; } }

    // Ports at the middle of each side, when added (null until then).
    public GoPort TopPort { get { return SidePort(MiddleTop); } set { SetSidePort(MiddleTop, value); } }
    public GoPort RightPort { get { return SidePort(MiddleRight); } set { SetSidePort(MiddleRight, value); } }
    public GoPort BottomPort { get { return SidePort(MiddleBottom); } set { SetSidePort(MiddleBottom, value); } }
    public GoPort LeftPort { get { return SidePort(MiddleLeft); } set { SetSidePort(MiddleLeft, value); } }

    private GoPort SidePort(int spot) {
      GoPort p;
      return (mySidePorts.TryGetValue(spot, out p) ? p : null);
    }

    private void SetSidePort(int spot, GoPort port) {
      GoPort old = SidePort(spot);
      if (old == port) return;
      if (old != null) Remove(old);
      mySidePorts.Remove(spot);
      if (port == null) return;
      port.FromSpot = spot;
      port.ToSpot = spot;
      mySidePorts[spot] = port;
      Add(port);
      LayoutChildren(null);
    }

    public string Text {
      get { return myLabel.Text; }
      set { myLabel.Text = value; }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (myBackground == null || myLabel == null || myPort == null) return;
      if (childchanged == myBackground) {
        myLabel.Center = myBackground.Center;
      } else {
        RectangleF r = myLabel.Bounds;
        r.Inflate(4, 2);
        myBackground.Bounds = r;
      }
      myPort.Bounds = myBackground.Bounds;
      foreach (KeyValuePair<int, GoPort> p in mySidePorts) p.Value.SetSpotLocation(Middle, myBackground.GetSpotLocation(p.Key));
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      base.CopyChildren(newgroup, env);
      GoTextNode copy = (GoTextNode)newgroup;
      copy.myBackground = (GoShape)env[myBackground];
      copy.myLabel = (GoText)env[myLabel];
      copy.myPort = (GoPort)env[myPort];
      copy.mySidePorts = new Dictionary<int, GoPort>();
      foreach (KeyValuePair<int, GoPort> p in mySidePorts) copy.mySidePorts[p.Key] = (GoPort)env[p.Value];
    }

    private Dictionary<int, GoPort> mySidePorts = new Dictionary<int, GoPort>();
    private GoShape myBackground;
    private GoText myLabel;
    private GoPort myPort;
  }
}
