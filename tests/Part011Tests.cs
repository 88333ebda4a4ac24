/*
 * Drives the function block diagram form by invoking its handlers by name, then checks the
 * document in its view. The tests cover the starting sample and palette, file new, open and save
 * as XML, clipboard and print, link drawing and undo, link styles, block rotation and resizing,
 * samples and help, the property grid, and hover effects. Each test gets a new form, and Dispose
 * releases it. Saving goes to a file in Programs.TempFolder, whose path a test sets through
 * reflection after the first Save has shown its dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FunctionBlockDiagram;
using Northwoods.Go;
using Northwoods.Go.Layout;
using Xunit;

public class Part011Tests : IDisposable {
  readonly Form1 form = new Form1();
  readonly GoView view;
  /// <summary>
  /// The file that Save writes and LoadXml reads back; the first Save has no current file and must
  /// not create it.
  /// </summary>
  readonly string file = Path.Combine(Programs.TempFolder(), "diagram.xml");

  /// <summary>
  /// The view comes from the form's private field, so Doc always reads whatever document the form
  /// shows, including one swapped in later.
  /// </summary>
  public Part011Tests() { view = (GoView)Forms.Field(form, "goView1"); }
  public void Dispose() { form.Dispose(); }

  GoDocument Doc => view.Document;
  DotGeneralNode[] Nodes => Doc.OfType<DotGeneralNode>().ToArray();
  DotLink[] Links => Doc.OfType<DotLink>().ToArray();
  /// <summary>
  /// Finds a block by its lower caption; Single throws if none or several match, so a missing block
  /// fails the test at once.
  /// </summary>
  DotGeneralNode Node(string bottom) => Nodes.Single(n => n.BottomText == bottom);
  void Click(string handler) => Forms.Call(form, handler, form, EventArgs.Empty);
  ToolStripButton SaveButton => (ToolStripButton)Forms.Field(form, "saveToolStripButton");

  [Fact]
  public void StartsWithSample1AndThePaletteAndADroppedBlockIsAdded() {
    // Sample 1 as loaded has six blocks, five links and one comment.
    Assert.Equal(6, Nodes.Length);
    Assert.Equal(5, Links.Length);
    GoComment note = Doc.OfType<GoComment>().Single();
    // The comment sits along the bottom of the document, to whole units.
    Assert.Equal(Doc.Bounds.Bottom, note.Bottom, 0);
    // The second link from Gain's output starts from a dot on the first one.
    DotLink dotted = Links.Single(l => l.FromDotPort.Segment >= 0);
    // Both of Gain's output links share one real port. The dotted one records that port as
    // FromPort but starts at its dot's centre.
    Assert.Same(Node("Gain").GetRightPort(0), dotted.FromPort);
    Assert.Equal(dotted.FromDotPort.Center, dotted.Points[0]);
    GoObject[] templates = ((GoPalette)Forms.Field(form, "goPalette1")).Document.ToArray();
    // The palette holds 16 block templates; dropping a copy of the first one at (300,300) adds a
    // seventh block.
    Assert.Equal(16, templates.Length);
    var drop = new DragEventArgs(new DataObject(typeof(GoObject).FullName, templates[0]), 0, 300, 300, DragDropEffects.Copy, DragDropEffects.Copy);
    Forms.Call(view, "OnDragDrop", drop);
    Assert.Equal(7, Nodes.Length);
  }

  [Fact]
  public void NewOpenSaveAsAndSaveWriteAndReadTheDiagram() {
    // With no file chosen yet, Save opens a file dialog. The helper reports one dialog closed, and
    // closing it writes nothing.
    Assert.Equal(1, Forms.WithDialogsClosed(() => Click("saveToolStripButton_Click")));
    Assert.False(File.Exists(file));
    // CurrentFile is set directly, as choosing a file in that dialog would do.
    typeof(Form1).GetField("CurrentFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, file);
    Node("Gain").Figure = GoFigure.Diamond;
    // Two palette blocks go along, with their drawings, decorations, brushes and fonts.
    foreach (GoObject block in ((GoPalette)Forms.Field(form, "goPalette1")).Document.OfType<DotGeneralNode>().Where(n => n.BottomText == "Custom GoDrawing" || n.BottomText == "Decorations"))
      Doc.Add(block.Copy());
    // With the Diamond figure and the two palette blocks added, the saved file holds eight blocks
    // and the features that must survive being read back.
    Click("saveToolStripButton_Click");
    Click("newToolStripButton_Click");
    // New leaves an empty, unmodified document, so Save is disabled.
    Assert.Empty(Doc);
    Assert.False(SaveButton.Enabled);
    GoDocument empty = Doc;
    // Three bytes are not XML, so LoadXml throws, and the form keeps its current document object
    // rather than taking a half-read one.
    Assert.ThrowsAny<Exception>(() => Forms.Call(form, "LoadXml", new MemoryStream(new byte[] { 1, 2, 3 }), "bad"));
    Assert.Same(empty, Doc);
    // As the Open button does: the opened file's stream goes to LoadXml.
    Forms.Call(form, "LoadXml", File.OpenRead(file), file);
    // The six sample blocks plus the two that were added.
    Assert.Equal(8, Nodes.Length);
    Assert.Equal(GoFigure.Diamond, Node("Gain").Figure);
    // The Scope block's single decoration keeps its figure through the round trip.
    Assert.Equal(GoFigure.CurvedTriangleDown, ((DecorationFigure)Node("Scope").OfType<Decoration>().Single()[0]).Figure);
    Assert.All(Links, l => Assert.True(l.FromPort.Node is DotGeneralNode && l.ToPort.Node is DotGeneralNode));
    // The dotted link is rebuilt with its dot on a segment and still ends at Out1's input.
    Assert.Same(Node("Out1").GetLeftPort(0), Links.Single(l => l.FromDotPort.Segment >= 0).ToPort);
    Assert.Equal(file, Forms.Field(form, "CurrentFile"));
    Node("Gain").Position = new PointF(7, 9);
    // With CurrentFile now set, Save writes straight to it without a dialog.
    Assert.Equal(0, Forms.WithDialogsClosed(() => Click("saveToolStripButton_Click")));
    Forms.Call(form, "LoadXml", File.OpenRead(file), file);
    Assert.Equal(new PointF(7, 9), Node("Gain").Position);
    // What was read writes the same file again (the links' inner strokes take new part IDs).
    string again = Path.Combine(Programs.TempFolder(), "again.xml");
    Forms.Call(form, "WriteXml", again);
    // lastpartid attributes are stripped before comparing because part IDs are renumbered on
    // reading; all other content must match exactly.
    Func<string, string> content = path => System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(path), "lastpartid=\"\\d+\"", "");
    Assert.Equal(content(file), content(again));
  }

  [Fact]
  public void CutCopyPasteAndPrint() {
    DotGeneralNode gain = Node("Gain");
    view.Selection.Select(gain);
    Click("copyToolStripButton_Click");
    Click("pasteToolStripButton_Click");
    Assert.Equal(7, Nodes.Length);
    // The pasted block is offset 10 right and 10 down from the original and becomes the primary
    // selection.
    Assert.Equal(new PointF(gain.Left + 10, gain.Top + 10), view.Selection.Primary.Position);
    view.Selection.Select(gain);
    Click("cutToolStripButton_Click");
    Assert.Equal(6, Nodes.Length);
    Assert.DoesNotContain(gain, Nodes);
    // Cutting Gain also removes the three links attached to it, leaving two of the five.
    Assert.Equal(2, Links.Length);
    // With no printer here, Print shows the pages in a window.
    Bitmap page = null;
    // One preview window must appear. The helper copies the image from its single PictureBox
    // before closing it.
    Assert.Equal(1, Forms.WithDialogsClosed(() => Click("printButton_Click"), f => page = new Bitmap(f.Controls[0].Controls.OfType<PictureBox>().Single().Image)));
    RectangleF icon = Node("In1").Icon.Bounds;
    int inked = 0;
    // Scans the page row through the middle of In1's icon, taking document point (x,y) to lie at
    // page pixel (100 + x − Doc.Bounds.X, 100 + y − Doc.Bounds.Y).
    for (float x = icon.Left; x < icon.Right; x++)
      if (page.GetPixel(100 + (int)(x - Doc.Bounds.X), 100 + (int)(icon.Top + icon.Height / 2 - Doc.Bounds.Y)).ToArgb() != Color.White.ToArgb()) inked++;
    // At least one inked pixel shows the icon was printed, and no more than the width less 4 shows
    // the row is not a solid fill.
    Assert.InRange(inked, 1, (int)icon.Width - 4);
  }

  [Fact]
  public void ADeletedOrUndoneLinkLeavesItsPortSoANewLinkStartsThere() {
    GoPort port = Node("In1").GetRightPort(0), target = Node("Gain").GetLeftPort(0);
    GoLink old = port.Links.Single();
    // The port's link is the real link inside a DotLink, so its parent is what gets selected and
    // deleted.
    view.Selection.Select(old.Parent);
    view.DeleteSelection();
    Assert.Empty(port.Links);
    Action draw = () => {
      // The ports are sized 8 by 8 so that the press and the release land on them.
      port.Size = target.Size = new SizeF(8, 8);
      Forms.Mouse(view, "OnMouseDown", port.Center);
      Forms.Mouse(view, "OnMouseMove", new PointF(port.Center.X + 20, port.Center.Y));
      Forms.Mouse(view, "OnMouseUp", target.Center);
      DotLink drawn = (DotLink)port.Links.Single().Parent;
      // A link drawn from the port itself has segment −1, meaning no dot, and starts at the port's
      // own link point.
      Assert.Equal(-1, drawn.FromDotPort.Segment);
      Assert.Equal(port.GetFromLinkPoint(drawn.RealLink), drawn.Points[0]);
    };
    draw();
    // One undo removes the drawn link and nothing else.
    view.Undo();
    Assert.Empty(port.Links);
    draw();
    view.Undo();
    // The second undo reverts the deletion and brings back the same link object.
    view.Undo();
    Assert.Same(old, port.Links.Single());
  }

  [Fact]
  public void LinkStyleRestylesTheLinksAndAJumpOverHopsTheCrossing() {
    Click("jumpOverLinksToolStripMenuItem_Click");
    Assert.All(Links, l => Assert.Equal(GoStrokeStyle.RoundedLineWithJumpOvers, l.Style));
    // The style also goes to the view's prototype, so links drawn afterward get it too.
    Assert.Equal(GoStrokeStyle.RoundedLineWithJumpOvers, ((DotLink)view.NewLinkPrototype).Style);
    Click("jumpGapLinksToolStripMenuItem_Click");
    Assert.All(Links, l => Assert.Equal(GoStrokeStyle.RoundedLineWithJumpGaps, l.Style));
    Click("normalLinksToolStripMenuItem_Click");
    Assert.All(Links, l => Assert.Equal(GoStrokeStyle.Line, l.Style));

    var doc = new GoDocument();
    GoStroke across = new GoStroke(), down = new GoStroke();
    across.SetPoints(new[] { new PointF(0, 20), new PointF(40, 20) });
    down.SetPoints(new[] { new PointF(20, 0), new PointF(20, 40) });
    doc.Add(across); doc.Add(down);
    Func<GoStrokeStyle, Color> above = style => {
      across.Style = style;
      using (var bmp = new Bitmap(40, 40)) using (Graphics g = Graphics.FromImage(bmp)) {
        g.Clear(Color.White);
        across.Paint(g, view);
        // (20,14) is 6 units above where the horizontal stroke crosses the vertical one at
        // (20,20).
        return bmp.GetPixel(20, 14);
      }
    };
    Assert.Equal(Color.White.ToArgb(), above(GoStrokeStyle.Line).ToArgb());
    // A plain line leaves that pixel white, while a jump-over draws a hop above the crossing that
    // inks it.
    Assert.NotEqual(Color.White.ToArgb(), above(GoStrokeStyle.RoundedLineWithJumpOvers).ToArgb());
  }

  [Fact]
  public void RotateTurnsTheSelectedBlockAndLayoutIsBehindTheCheck() {
    DotGeneralNode plus = Nodes.Single(n => n.MidText == "+"), input = Node("In1");
    // A click on a block's icon selects the block.
    Forms.Click(view, new PointF(input.Icon.Center.X, input.Icon.Top + 5));
    Assert.Same(input, view.Selection.Primary);
    Click("toolStripButtonRotateNode_Click");
    Assert.Equal(Orientation.Vertical, input.Orientation);
    view.Selection.Select(plus);
    Click("toolStripButtonRotateNode_Click");
    Assert.Equal(Orientation.Vertical, plus.Orientation);
    // Turned vertical, the inputs move above the icon and the outputs below it.
    Assert.Equal(plus.Icon.Top, plus.GetLeftPort(0).Bottom, 1);
    Assert.Equal(plus.Icon.Bottom, plus.GetRightPort(0).Top, 1);
    Click("toolStripButtonRotateNode_Click");
    Assert.Equal(Orientation.Horizontal, plus.Orientation);
    // A second rotation returns to horizontal but flipped, so the inputs now sit on the icon's
    // right.
    Assert.True(plus.Flipped);
    Assert.Equal(plus.Icon.Right, plus.GetLeftPort(0).Left, 1);
    // Resized, a block keeps its ports' size and lays them out on its sides again.
    plus.Bounds = new RectangleF(plus.Left, plus.Top, plus.Width * 2, plus.Height * 2);
    // Doubling the block's size keeps each port at 8 by 8 and places the ports against the icon's
    // sides again.
    Assert.Equal(new SizeF(8, 8), plus.GetLeftPort(1).Size);
    Assert.Equal(plus.Icon.Right, plus.GetLeftPort(1).Left, 1);

    // The form's layout button stops at the licence check, and the exception arrives wrapped by
    // the reflection call. The same layout is then run directly.
    var e = Assert.Throws<TargetInvocationException>(() => Click("toolStripButtonLayout_Click"));
    Assert.IsType<System.ComponentModel.LicenseException>(e.InnerException);
    new GoLayoutLayeredDigraph { Document = Doc, DirectionOption = GoLayoutDirection.Down }.LayoutNodesAndLinks();
    // Laid out downward, every link's destination block sits lower than its source.
    Assert.All(Links, l => Assert.True(l.ToPort.Node.Top > l.FromPort.Node.Top));
  }

  [Fact]
  public void HelpShowsTheNoteAndTheSamplesLoadAndTheOverviewShowsThem() {
    Click("helpToolStripButton_Click");
    // Help adds a second comment, placed at (50,50).
    Assert.Equal(2, Doc.OfType<GoComment>().Count());
    Assert.Equal(new PointF(50, 50), Doc.OfType<GoComment>().Last().Location);
    Click("toolStripButtonSample2_Click");
    Assert.Equal(7, Nodes.Length);
    Assert.Same(Doc, ((GoOverview)Forms.Field(form, "goOverview1")).Document);
    // Loading a sample sets CurrentFile to an empty string.
    Assert.Equal("", Forms.Field(form, "CurrentFile"));
    Click("toolStripButtonSample1_Click");
    Assert.Equal(6, Nodes.Length);
  }

  [Fact]
  public void ThePropertiesComboShowsTheChosenObject() {
    var combo = (ComboBox)Forms.Field(form, "comboBoxProps");
    var grid = (PropertyGrid)Forms.Field(form, "propertyGrid1");
    combo.SelectedIndex = 1;
    // With nothing selected, the layer entry is refused and the combo goes back to the first
    // entry.
    Assert.Equal(0, combo.SelectedIndex);
    view.Selection.Select(Node("Gain"));
    Assert.Same(Node("Gain"), grid.SelectedObject);
    combo.SelectedIndex = 1;
    // Entry 1 shows the document's default layer, where Gain lives, and entry 3 shows the view.
    Assert.Same(Doc.DefaultLayer, grid.SelectedObject);
    combo.SelectedIndex = 3;
    Assert.Same(view, grid.SelectedObject);
  }

  [Fact]
  public void HoverHighlightsLinksHidesLinkedOutputPortsAndModifiedEnablesSave() {
    // Cleared first, so the check below shows whether hovering alone marks the document modified.
    Doc.IsModified = false;
    GoLink link = Links.First(l => l.FromDotPort.Segment < 0).RealLink;
    PointF a = link.GetPoint(1), b = link.GetPoint(2);
    Forms.Mouse(view, "OnMouseMove", new PointF((a.X + b.X) / 2, (a.Y + b.Y) / 2));
    // Hovering over the midpoint of the link's second segment highlights it, and moving to an
    // empty corner clears the highlight.
    Assert.True(link.Highlight);
    Forms.Mouse(view, "OnMouseMove", new PointF(Doc.Bounds.Right - 2, Doc.Bounds.Top + 2));
    Assert.False(link.Highlight);
    // Hover highlighting doesn't set IsModified, so Save stays disabled.
    Assert.False(SaveButton.Enabled);

    // A background hover shrinks Gain's linked output port to an empty size, while Scope's left
    // port keeps 8 by 8.
    Forms.Call(form, "goView1_BackgroundHover", view, new GoInputEventArgs(PointF.Empty, Point.Empty, MouseButtons.None, Keys.None));
    GoPort linked = Node("Gain").GetRightPort(0), free = Node("Scope").GetLeftPort(0);
    Assert.Equal(SizeF.Empty, linked.Size);
    Assert.Equal(new SizeF(8, 8), free.Size);
    Forms.Mouse(view, "OnMouseMove", Node("Gain").Icon.Center);
    // Hovering over Gain's icon gives its port back its full size.
    Assert.Equal(new SizeF(8, 8), linked.Size);

    Node("Gain").Position = new PointF(0, 0);
    // Moving a block marks the document modified, which enables Save.
    Assert.True(SaveButton.Enabled);
  }
}
