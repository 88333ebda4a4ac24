/*
 * Tests the Huffman tree form: its palette and drag-and-drop, the tree that Sample1 builds, and
 * the two tree layouts, which are run directly because the form's own buttons stop at the licence
 * check. It also covers link drawing with the form's link settings, the property combo and the
 * overview. The form is shown in the constructor and disposed after each test, and the Sample1
 * helper fills the document before a layout is tried.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HuffmanTree;
using Northwoods.Go;
using Northwoods.Go.Layout;
using Xunit;

public class Part012Tests : IDisposable {
  readonly Form1 form = new Form1();
  readonly GoView view;
  readonly GoDocument doc;

  public Part012Tests() {
    // Shown first, so the form's controls are created and sized before the view and its document
    // are read.
    form.Show();
    view = (GoView)Forms.Field(form, "goView1");
    doc = view.Document;
  }

  public void Dispose() { form.Dispose(); }

  HuffmanNode[] Nodes => doc.OfType<HuffmanNode>().ToArray();
  GoLink[] Links => doc.OfType<GoLink>().ToArray();

  // Sample1 builds the tree and stops at TreeLayout's licence check.
  void Sample1() {
    // The sample's nodes and links are already in the document when the exception comes; only the
    // final layout fails, and the reflection call wraps the throw.
    var e = Assert.Throws<TargetInvocationException>(() => Forms.Call(form, "toolStripButtonSample1_Click", form, EventArgs.Empty));
    Assert.IsType<System.ComponentModel.LicenseException>(e.InnerException);
  }

  [Fact]
  public void ThePaletteHoldsTheTwoTemplatesAndADropAddsACopy() {
    var palette = (GoPalette)Forms.Field(form, "goPalette1");
    GoObject[] templates = palette.Document.ToArray();
    // The two templates' texts, and their centres 60 units apart, are set by the form.
    Assert.Equal(new[] { "36", "'e'|4" }, templates.Select(t => ((HuffmanNode)t).Text));
    Assert.Equal(new PointF(50, 35), templates[0].Center);
    Assert.Equal(new PointF(110, 35), templates[1].Center);
    Point screen = view.PointToScreen(new Point(200, 150));
    // The drop point is in screen coordinates, so view point (200,150) is converted first; the
    // copy should end up centred on the document point under it.
    var drop = new DragEventArgs(new DataObject(typeof(GoObject).FullName, templates[1]), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy);
    Forms.Call(view, "OnDragDrop", drop);
    HuffmanNode copy = Nodes.Single();
    Assert.NotSame(templates[1], copy);
    Assert.Equal("'e'|4", copy.Text);
    Assert.Equal(view.ConvertViewToDoc(new Point(200, 150)), copy.Center);
    // The palette keeps both templates because the drop copies rather than moves.
    Assert.Equal(2, palette.Document.Count());
  }

  [Fact]
  public void Sample1BuildsTheTreeAndItsTopDownLayoutPutsChildrenBelowParents() {
    Sample1();
    // 31 nodes and 30 links, with exactly one node lacking a source and none having two, form a
    // single tree of 16 leaves and 15 inner nodes.
    Assert.Equal(31, Nodes.Length);
    Assert.Equal(30, Links.Length);
    Assert.Single(Nodes, n => !n.Sources.Any());
    Assert.All(Nodes, n => Assert.True(n.Sources.Count() <= 1));
    Assert.All(Links, l => Assert.Equal(GoStrokeStyle.RoundedLine, l.Style));
    new GoLayoutTree { Document = doc, Angle = 90 }.LayoutNodesAndLinks();
    // With Angle 90, every child lies wholly below its parent.
    Assert.All(Links, l => Assert.True(l.ToPort.Node.Top > l.FromPort.Node.Bottom));
  }

  [Fact]
  public void TheAltLayoutPutsEveryLeafInTheDeepestLayer() {
    Sample1();
    var e = Assert.Throws<TargetInvocationException>(() => Forms.Call(form, "toolStripButtonLayout_Click", form, EventArgs.Empty));
    Assert.IsType<System.ComponentModel.LicenseException>(e.InnerException);
    // Before the licence check stops it, the layout button restyles the links as orthogonal,
    // node-avoiding straight lines.
    Assert.All(Links, l => Assert.True(l.Orthogonal && l.AvoidsNodes && l.Style == GoStrokeStyle.Line));
    new LayoutTreeWithSpecialLayerAssignment { Document = doc, Compaction = GoLayoutTreeCompaction.None, Angle = 90 }.LayoutNodesAndLinks();
    HuffmanNode[] leaves = Nodes.Where(n => !n.Destinations.Any()).ToArray();
    // The leaves are the nodes with no destinations.
    Assert.Equal(16, leaves.Length);
    // All leaves share one centre line and every inner node lies above them, so the leaves form
    // the deepest layer.
    Assert.Single(leaves.Select(n => n.Center.Y).Distinct());
    Assert.All(Nodes.Except(leaves), n => Assert.True(n.Bottom < leaves[0].Top));
    Assert.All(Links, l => Assert.True(l.ToPort.Node.Top > l.FromPort.Node.Bottom));
  }

  [Fact]
  public void ALinkDrawnBetweenTwoNodesIsDarkBlueThickOrthogonalAndAvoidsNodes() {
    HuffmanNode a = new HuffmanNode { Text = "36" }, b = new HuffmanNode { Text = "4" }, between = new HuffmanNode { Text = "8" };
    doc.Add(a); doc.Add(b); doc.Add(between);
    a.Position = new PointF(50, 50); b.Position = new PointF(250, 50); between.Center = new PointF(160, a.Center.Y);
    // The press just inside a's left edge starts a link from a's port, the drag passes the node in
    // between, and the release just inside b's right edge ends on b's port.
    Forms.Mouse(view, "OnMouseDown", new PointF(a.Left + 3, a.Center.Y));
    Forms.Mouse(view, "OnMouseMove", new PointF(120, 120));
    Forms.Mouse(view, "OnMouseUp", new PointF(b.Right - 3, b.Center.Y));
    GoLink link = Links.Single();
    Assert.Same(a.Port, link.FromPort);
    Assert.Same(b.Port, link.ToPort);
    // The new link takes the form's pen colour and a width of 3.
    Assert.Equal(Color.FromArgb(0x33, 0x33, 0xB3).ToArgb(), link.PenColor.ToArgb());
    Assert.Equal(3, link.PenWidth);
    Assert.True(link.Orthogonal && link.AvoidsNodes);
    PointF[] pts = link.CopyPointsArray();
    for (int i = 1; i < pts.Length; i++) {
      Assert.True(pts[i].X == pts[i - 1].X || pts[i].Y == pts[i - 1].Y);
      // Each segment's box is widened by 0.1, so a horizontal or vertical segment, which has zero
      // height or width, still has area to test against between's bounds.
      RectangleF segment = RectangleF.FromLTRB(Math.Min(pts[i].X, pts[i - 1].X), Math.Min(pts[i].Y, pts[i - 1].Y), Math.Max(pts[i].X, pts[i - 1].X) + 0.1f, Math.Max(pts[i].Y, pts[i - 1].Y) + 0.1f);
      Assert.False(segment.IntersectsWith(between.Bounds));
    }
  }

  [Fact]
  public void ThePropertiesComboShowsTheChosenObjectAndLayerFallsBackToTheSelection() {
    var combo = (ComboBox)Forms.Field(form, "comboBoxProps");
    var grid = (PropertyGrid)Forms.Field(form, "propertyGrid1");
    combo.SelectedIndex = 1;
    // With nothing selected, entry 1 is refused, the combo returns to 0 and the grid stays empty.
    Assert.Equal(0, combo.SelectedIndex);
    Assert.Null(grid.SelectedObject);
    HuffmanNode node = new HuffmanNode { Text = "36" };
    doc.Add(node);
    view.Selection.Select(node);
    Assert.Same(node, grid.SelectedObject);
    combo.SelectedIndex = 1;
    // Entry 1 shows the selected node's layer, entry 2 the document and entry 3 the view.
    Assert.Same(node.Layer, grid.SelectedObject);
    combo.SelectedIndex = 2;
    Assert.Same(doc, grid.SelectedObject);
    combo.SelectedIndex = 3;
    Assert.Same(view, grid.SelectedObject);
  }

  [Fact]
  public void TheOverviewShowsTheDocumentInMiniatureAndItsBoxScrollsTheView() {
    var overview = (GoOverview)Forms.Field(form, "goOverview1");
    form.ClientSize = new Size(500, 300);
    Sample1();
    new GoLayoutTree { Document = doc, Angle = 90 }.LayoutNodesAndLinks();
    Assert.Same(doc, overview.Document);
    using (var bmp = new Bitmap(overview.Width, overview.Height))
    using (Graphics g = Graphics.FromImage(bmp)) {
      g.Clear(Color.White);
      // The overview is painted into a bitmap through its own OnPaint.
      Forms.Call(overview, "OnPaint", new PaintEventArgs(g, new Rectangle(Point.Empty, bmp.Size)));
      RectangleF mini = doc.ComputeBounds();
      // The sampled pixel assumes the overview draws at one eighth scale from its DocPosition; the
      // first node's centre must come out non-white.
      Color c = bmp.GetPixel((int)((Nodes[0].Center.X - overview.DocPosition.X) * 0.125f), (int)((Nodes[0].Center.Y - overview.DocPosition.Y) * 0.125f));
      Assert.NotEqual(Color.White.ToArgb(), c.ToArgb());
    }
    PointF before = view.DocPosition;
    RectangleF box = view.DocExtent;
    // Pressing inside the view's box in the overview and releasing 80 units further right drags
    // the box, which scrolls the view to the right.
    Forms.Mouse(overview, "OnMouseDown", new PointF(box.X + 10, box.Y + 10));
    Forms.Mouse(overview, "OnMouseUp", new PointF(box.X + 10 + 80, box.Y + 10));
    Assert.True(view.DocPosition.X > before.X);
  }
}
