/*
 * Lays out small graphs of GoBasicNode and GoLink with GoLayoutTree and GoLayoutLayeredDigraph,
 * then checks the geometry. The tests cover child direction by angle, layer and sibling spacing,
 * parent alignment, fixed roots, nodes left out of the network, port spots, and layered order with
 * cycles. LayoutNodesAndLinks is called directly, while the last test calls PerformLayout to show
 * that it throws without a key and moves nothing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Layout;
using Xunit;

// The layouts of 017, driven through the layout work that PerformLayout runs after the licence
// check; one test shows that the check refuses without a key.
public class Part017Tests {
  /// <summary>
  /// Each test gets a new document because xUnit creates a new instance per test.
  /// </summary>
  readonly GoDocument doc = new GoDocument();

  GoBasicNode Node(float x = 0, float y = 0) {
    var n = new GoBasicNode { Position = new PointF(x, y) };
    doc.Add(n);
    return n;
  }

  GoLink Link(GoBasicNode a, GoBasicNode b) {
    var l = new GoLink { FromPort = a.Port, ToPort = b.Port };
    doc.Add(l);
    return l;
  }

  // r with children a and b; b with children c and d.
  GoBasicNode[] Tree() {
    // All nodes start at the origin, so any separation afterward comes from the layout.
    GoBasicNode r = Node(), a = Node(), b = Node(), c = Node(), d = Node();
    Link(r, a); Link(r, b); Link(b, c); Link(b, d);
    return new[] { r, a, b, c, d };
  }

  GoLayoutTree Layout(float angle) => new GoLayoutTree { Document = doc, Angle = angle };

  [Fact]
  public void ChildrenLieInTheDirectionOfAngle() {
    var n = Tree();
    // Each angle is paired with a check that a child lies wholly past its parent: to the right at
    // 0, below at 90, to the left at 180, above at 270.
    var checks = new (float, Func<GoObject, GoObject, bool>)[] {
      (0, (p, k) => k.Left >= p.Right), (90, (p, k) => k.Top >= p.Bottom),
      (180, (p, k) => k.Right <= p.Left), (270, (p, k) => k.Bottom <= p.Top) };
    foreach (var (angle, beyond) in checks) {
      Layout(angle).LayoutNodesAndLinks();
      Assert.True(beyond(n[0], n[1]) && beyond(n[0], n[2]) && beyond(n[2], n[3]) && beyond(n[2], n[4]), "angle " + angle);
    }
  }

  [Fact]
  public void LayersAndSiblingsAreSpacedApart() {
    var n = Tree();
    // LayerSpacing is the gap from a parent's far edge to its children, and NodeSpacing is the gap
    // between siblings.
    new GoLayoutTree { Document = doc, Angle = 90, LayerSpacing = 30, NodeSpacing = 15 }.LayoutNodesAndLinks();
    Assert.Equal(30, n[1].Top - n[0].Bottom, 3);
    Assert.Equal(n[1].Top, n[2].Top, 3);
    Assert.Equal(30, n[3].Top - n[2].Bottom, 3);
    // c and d, the children of b, are also siblings spaced 15 apart.
    Assert.Equal(15, n[2].Left - n[1].Right, 3);
    Assert.Equal(15, n[4].Left - n[3].Right, 3);
  }

  [Fact]
  public void AParentIsCentredOnItsChildrenOrOnItsSubtree() {
    var n = Tree();
    Layout(90).LayoutNodesAndLinks();
    // By default the root is centred over the span of its direct children, from a's left edge to
    // b's right edge.
    Assert.Equal((n[1].Left + n[2].Right) / 2, n[0].Center.X, 3);
    // CenterSubtrees centres the root over all nodes below it instead; because b's subtree is
    // wider than b itself, the two centres differ.
    new GoLayoutTree { Document = doc, Angle = 90, Alignment = GoLayoutTreeAlignment.CenterSubtrees }.LayoutNodesAndLinks();
    float left = n.Skip(1).Min(o => o.Left), right = n.Skip(1).Max(o => o.Right);
    Assert.Equal((left + right) / 2, n[0].Center.X, 3);
    Assert.NotEqual((n[1].Left + n[2].Right) / 2, n[0].Center.X, 1);
  }

  [Fact]
  public void FixedRootsKeepTheRootInPlace() {
    var n = Tree();
    n[0].Position = new PointF(300, 200);
    // FixedRoots keeps the root where it was, and with angle 180 its child a ends up to its left.
    new GoLayoutTree { Document = doc, Angle = 180, Arrangement = GoLayoutTreeArrangement.FixedRoots }.LayoutNodesAndLinks();
    Assert.Equal(new PointF(300, 200), n[0].Position);
    Assert.True(n[1].Right <= 300);
  }

  [Fact]
  public void ANodeDeletedFromTheNetworkKeepsItsPosition() {
    var n = Tree();
    n[4].Position = new PointF(500, 500);
    var net = new GoLayoutTreeNetwork(doc);
    // The node removed from the network is left out of the layout, so it stays at (500,500) while
    // b's other child is still placed below b.
    net.DeleteNode(n[4]);
    new GoLayoutTree { Document = doc, Network = net, Angle = 90 }.LayoutNodesAndLinks();
    Assert.Equal(new PointF(500, 500), n[4].Position);
    Assert.True(n[3].Top >= n[2].Bottom);
  }

  [Fact]
  public void PortSpotsFaceTheChildrenAndTheParent() {
    var n = Tree();
    Layout(90).LayoutNodesAndLinks();
    // With angle 90, ports face down toward children and up toward the parent.
    Assert.Equal(GoObject.MiddleBottom, n[0].Port.FromSpot);
    Assert.Equal(GoObject.MiddleTop, n[2].Port.ToSpot);
    Layout(0).LayoutNodesAndLinks();
    Assert.Equal(GoObject.MiddleRight, n[2].Port.FromSpot);
    Assert.Equal(GoObject.MiddleLeft, n[3].Port.ToSpot);
    GoBasicNode x = Node(), y = Node();
    Link(x, y);
    new GoLayoutTree { Document = doc, SetsPortSpot = false }.LayoutNodesAndLinks();
    // With SetsPortSpot false the spots are not touched, so this new link's source keeps NoSpot.
    Assert.Equal(GoObject.NoSpot, x.Port.FromSpot);
  }

  [Fact]
  public void LayeredDigraphPutsDestinationsInLaterLayersBreakingCycles() {
    GoBasicNode a = Node(), b = Node(), c = Node(), d = Node(), e = Node();
    // Acyclic links, each of which must end at least 25 units further in the layout direction than
    // it starts.
    GoLink[] forward = { Link(a, b), Link(b, c), Link(a, c), Link(c, d), Link(a, e), Link(e, d) };
    new GoLayoutLayeredDigraph { Document = doc, DirectionOption = GoLayoutDirection.Down }.LayoutNodesAndLinks();
    foreach (GoLink l in forward) Assert.True(l.ToPort.Node.Top >= l.FromPort.Node.Bottom + 25);
    // Once the layout breaks this cycle, the forward links still point downward.
    Link(d, a);  // closes cycles; a link of each is reversed
    new GoLayoutLayeredDigraph { Document = doc, DirectionOption = GoLayoutDirection.Down }.LayoutNodesAndLinks();
    foreach (GoLink l in forward) Assert.True(l.ToPort.Node.Top >= l.FromPort.Node.Bottom + 25);
    new GoLayoutLayeredDigraph { Document = doc, DirectionOption = GoLayoutDirection.Right }.LayoutNodesAndLinks();
    foreach (GoLink l in forward) Assert.True(l.ToPort.Node.Left >= l.FromPort.Node.Right + 25);
  }

  [Fact]
  public void PerformLayoutWithoutAKeyThrowsAfterItsMessage() {
    GoBasicNode a = Node(40, 40), b = Node(40, 40);
    Link(a, b);
    int boxes = 0;
    // Closes and counts any message box form on idle, so that an interactive run doesn't block on
    // the licence message.
    EventHandler close = (s, e) => {
      foreach (Form f in new ArrayList(Application.OpenForms))
        if (f.GetType().Name == "MessageBoxForm") { boxes++; f.Close(); }
    };
    // Where the session is not interactive (as on Mono) the message goes to the console.
    var console = new StringWriter();
    TextWriter old = Console.Out;
    Application.Idle += close;
    Console.SetOut(console);
    try {
      Assert.Throws<LicenseException>(() => new GoLayoutTree { Document = doc }.PerformLayout());
    } finally { Application.Idle -= close; Console.SetOut(old); }
    // Either exactly one message box appeared or the message went to the console.
    Assert.True(boxes == 1 || console.ToString().Contains("The license for this copy of GoLayout is invalid"));
    // Both nodes began at (40,40), so their still-equal positions show that no layout was applied.
    Assert.Equal(b.Position, a.Position);
  }
}
