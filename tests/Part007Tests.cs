/*
 * Checks the PartsTree sample after a downward tree layout: node sizes, link ends, the mid labels,
 * the balloon and the legend's place. It also drives the Print button, handle resizing, arrow keys
 * and link clicks through the view. Every test starts from the state the constructor leaves: nodes
 * laid out at 90 degrees with 80 between layers, and the legend placed under the first node.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Layout;
using PartsTree;
using Xunit;

// The parts tree as Form1's constructor builds it up to the layout's licence check, then laid out
// by the work that runs after the check, with Form1.LayoutNodes' settings, and its legend added.
public class Part007Tests {
  readonly Form1 form = Forms.ConstructUntilLicenceCheck<Form1>();
  readonly GoView view;
  readonly GoDocument doc;

  public Part007Tests() {
    view = (GoView)Forms.Field(form, "goView1");
    doc = view.Document;
    var layout = new GoLayoutTree {
      Document = doc, Network = new GoLayoutTreeNetwork(doc), Angle = 90F, LayerSpacing = 80f, RowSpacing = 50f,
      Alignment = GoLayoutTreeAlignment.CenterSubtrees
    };
    layout.LayoutNodesAndLinks();
    GoObject legend = (GoObject)Forms.Call(form, "AddLegend");
    doc.Add(legend);
    // Puts the legend's top-left 15 below the first node's bottom-left, which the first test
    // checks.
    legend.SetSpotLocation(GoObject.TopLeft, Nodes[0], GoObject.BottomLeft, 0, 15);
  }

  InfoNode[] Nodes => doc.OfType<InfoNode>().ToArray();
  InfoLink[] Links => doc.OfType<InfoLink>().ToArray();

  [Fact]
  public void BuildsThePartsTreeAndLaysItOutDownwards() {
    Assert.Equal(12, Nodes.Length);
    // The first node is the 250×40 header. Every other node is 120×80.
    Assert.Equal(new SizeF(250, 40), Nodes[0].Size);
    Assert.All(Nodes.Skip(1), n => Assert.Equal(new SizeF(120, 80), n.Size));
    Assert.Equal(10, Links.Length);
    foreach (InfoLink link in Links) {
      GoObject parent = link.FromPort.Node, child = link.ToPort.Node;
      // Angle 90 puts children below their parents. LayerSpacing 80 keeps each child's top at
      // least 80 below its parent's bottom, allowing half a unit of rounding.
      Assert.True(child.Top >= parent.Bottom + 80 - 0.5f);
      Assert.Equal(parent.Bottom, link.RealLink.GetPoint(0).Y, 1);
      Assert.Equal(child.Top, link.RealLink.GetPoint(link.RealLink.PointsCount - 1).Y, 1);
    }
    // "USES PARTS" on the first link from each of the five parents.
    var labelled = Links.Where(l => l.MidLabel != null).ToArray();
    Assert.Equal(5, labelled.Select(l => l.FromPort.Node).Distinct().Count());
    Assert.All(labelled, l => Assert.Equal("USES PARTS", ((GoText)l.MidLabel).Text));
    Assert.All(labelled, l => {
      // The label sits at the midpoint of the middle segment. For example, on a four-point link it
      // is halfway between points 1 and 2.
      PointF a = l.RealLink.GetPoint(l.RealLink.PointsCount / 2 - 1), b = l.RealLink.GetPoint(l.RealLink.PointsCount / 2);
      Assert.Equal(new PointF((a.X + b.X) / 2, (a.Y + b.Y) / 2), l.MidLabel.Center);
    });

    GoBalloon balloon = doc.OfType<GoBalloon>().Single();
    Assert.Equal("SERIALIZED\nCOMPART", balloon.Text);
    Assert.Same(Nodes[7], balloon.Anchor);
    // The balloon's bottom-left corner sits 10 right of node 7's right edge and 10 above its top.
    Assert.Equal(new PointF(Nodes[7].Right + 10, Nodes[7].Top - 10), balloon.GetSpotLocation(GoObject.BottomLeft));

    GoListGroup legend = doc.OfType<GoListGroup>().Single();
    Assert.Equal(new PointF(Nodes[0].Left, Nodes[0].Bottom + 15), legend.Position);
    Assert.Equal(4, legend.Count);
  }

  [Fact]
  public void PrintPaintsTheDiagramOnThePage() {
    // With no printer here, the Print button shows the page in a window.
    Bitmap shown = null;
    // Exactly one dialog must appear. The second delegate copies the picture box image into a new
    // Bitmap while the dialog is still open.
    Assert.Equal(1, Forms.WithDialogsClosed(() => Forms.Call(form, "button1_Click", form, System.EventArgs.Empty), f => shown = new Bitmap(f.Controls[0].Controls.OfType<PictureBox>().Single().Image)));
    using (Bitmap page = shown) {
      int inked = 0;
      // Samples every fifth pixel of an 850×1100 page, 170 × 220 = 37,400 points. More than 100
      // must be non-white, while the corner at (10, 10) stays white.
      for (int x = 0; x < 850; x += 5)
        for (int y = 0; y < 1100; y += 5)
          if (page.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) inked++;
      Assert.True(inked > 100);
      Assert.Equal(Color.White.ToArgb(), page.GetPixel(10, 10).ToArgb());
    }
  }

  [Fact]
  public void ResizingByAHandleKeepsAtLeast100By50AndRelaysTheNode() {
    InfoNode node = Nodes[1];
    Forms.Click(view, node.Center);
    Assert.Same(node, view.Selection.Primary);
    PointF corner = node.GetSpotLocation(GoObject.BottomRight), topLeft = node.Position;
    Forms.Mouse(view, "OnMouseDown", corner);
    // Dragging the bottom-right handle to 150×30 gives 150×50, so the height never drops below 50.
    Forms.Mouse(view, "OnMouseMove", new PointF(topLeft.X + 150, topLeft.Y + 30));
    Assert.Equal(new SizeF(150, 50), node.Size);
    Forms.Mouse(view, "OnMouseUp", new PointF(topLeft.X + 10, topLeft.Y + 10));
    // Releasing at 10×10 gives 100×50, so both limits apply and the top-left stays put.
    Assert.Equal(new RectangleF(topLeft, new SizeF(100, 50)), node.Bounds);
    GoGroup body = (GoGroup)node.Body;
    Assert.Equal(node.Bounds, body[0].Bounds);
    // After the resize, the first body part and the port match the new bounds, and part 2 is 94
    // wide for the 100-wide node.
    Assert.Equal(94, body[2].Width, 1);
    Assert.Equal(node.Bounds, node.Port.Bounds);
  }

  [Fact]
  public void MovingIsOffAndLinksCannotBeSelected() {
    InfoNode node = Nodes[1];
    Forms.Click(view, node.Center);
    PointF before = node.Position;
    // A Right arrow key leaves the selected node where it was.
    Forms.Call(view, "OnKeyDown", new KeyEventArgs(Keys.Right));
    Assert.Equal(before, node.Position);
    GoLink link = Links.First(l => l.MidLabel == null).RealLink;
    PointF a = link.GetPoint(2), b = link.GetPoint(3);
    // A click halfway along the link's segment from point 2 to point 3 leaves nothing selected.
    Forms.Click(view, new PointF((a.X + b.X) / 2, (a.Y + b.Y) / 2));
    Assert.Null(view.Selection.Primary);
  }
}
