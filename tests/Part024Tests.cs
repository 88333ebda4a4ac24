using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Shaper;
using Xunit;

public class Part024Tests : IDisposable {
  readonly MainForm form = new MainForm();
  readonly GoView view;
  readonly GoDocument doc;

  public Part024Tests() {
    form.Show();
    view = (GoView)Forms.Field(form, "goView1");
    view.Size = new Size(400, 300);
    doc = view.Document;
  }

  public void Dispose() { form.Dispose(); }

  void Menu(string handler) { Forms.Call(form, handler, form, EventArgs.Empty); }
  /// <summary>
  /// The popup handler runs first, so Enabled reflects the current selection and not a stale state.
  /// </summary>
  bool On(string item) { Menu("EditMenu_Popup"); return ((MenuItem)Forms.Field(form, item)).Enabled; }
  void Press(PointF p, MouseButtons b, string what = "OnMouseDown", int clicks = 1) {
    Point v = view.ConvertDocToView(p);
    Forms.Call(view, what, new MouseEventArgs(b, clicks, v.X, v.Y, 0));
  }

  // Inner anchors: control points at -/+ (next - previous) / 6.
  static void AssertSmooth(PointF[] p) {
    // Steps from anchor to anchor (every third point) and skips the first and last anchor, which
    // lack a neighbour on one side. With neighbouring anchors at x=0 and x=12, the outgoing
    // control point must sit 2 to the right of the anchor.
    for (int k = 3; k < p.Length - 3; k += 3) {
      Assert.Equal((p[k + 3].X - p[k - 3].X) / 6, p[k + 1].X - p[k].X, 3);
      // This checks the incoming control point, which must lie the same distance before the
      // anchor, here in Y.
      Assert.Equal((p[k + 3].Y - p[k - 3].Y) / 6, p[k].Y - p[k - 1].Y, 3);
    }
  }

  [Fact]
  public void StartShowsTooltipNodesAndMeter() {
    Assert.Equal(new[] { "a ToolTip!", "another ToolTip, that is much longer", null }, doc.OfType<GoNode>().Select(n => n.GetToolTip(view)));
    Assert.Single(doc.OfType<NeedleMeterElliptical>());
  }

  [Fact]
  public void MakeSmoothKeepsAnchorsAndSmoothsAClosedLoop() {
    var p = new PolygonShape { Style = GoPolygonStyle.Bezier };
    // There are ten points, so indices 0, 3, 6 and 9 are anchors. MakeSmooth must keep those and
    // replace the points between them.
    int[] xy = { 0, 0, 9, 9, 1, 5, 10, 0, 3, 3, 3, 3, 10, 10, 7, 7, 8, 8, 0, 0 };
    for (int i = 0; i < xy.Length; i += 2) p.AddPoint(xy[i], xy[i + 1]);
    p.MakeSmooth();
    PointF[] s = p.CopyPointsArray();
    Assert.Equal(new[] { new PointF(0, 0), new PointF(10, 0), new PointF(10, 10), new PointF(0, 0) }, new[] { s[0], s[3], s[6], s[9] });
    // Appending points 1 to 3 gives the closing anchor a following neighbour, so the wrap-around
    // point (index 9) is checked as an inner anchor against s[3].
    AssertSmooth(s.Concat(s.Skip(1).Take(3)).ToArray());
  }

  [Fact]
  public void TestAddsPiesPolygonsAndStrokes() {
    Menu("TestMenuItem_Click");
    Assert.Equal(25, doc.DefaultLayer.OfType<GoPie>().Count());
    Assert.Equal(200, form.PolygonLayer.OfType<PolygonShape>().Count());
    Assert.Equal(100, form.StrokeLayer.OfType<GoStroke>().Count());
    Assert.All(form.PolygonLayer.OfType<PolygonShape>().Where(p => p.Style == GoPolygonStyle.Bezier), p => AssertSmooth(p.CopyPointsArray()));
  }

  [Fact]
  public void InsertedShapesAreSelectedPaintAndPick() {
    foreach (string s in "Triangle Rectangle RoundedRect Diamond Parallelogram Trapezoid Pie Hexagon Octagon Cube Cylinder".Split()) {
      Menu(s + "MenuItem_Click");
      var shape = (GoShape)view.Selection.Primary;
      Assert.Same(shape, view.PickObject(shape.Center, true));
      shape.Brush = Brushes.Red;
      shape.Position = new PointF(0, 0);
      var bmp = new Bitmap(50, 50);
      shape.Paint(Graphics.FromImage(bmp), view);
      // Pixel (20,25) has to fall inside every one of these shapes at its inserted size with its
      // position at the origin.
      Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(20, 25).ToArgb());
    }
    // The corner region of the diamond's bounding box lies outside the diamond.
    Assert.False(new GoDiamond { Size = new SizeF(40, 40) }.ContainsPoint(new PointF(37, 37)));
  }

  [Fact]
  public void DrawingToolsAddToTheirLayers() {
    PointF[] at = { new PointF(10, 10), new PointF(100, 10), new PointF(50, 80) };
    Menu("LinePolygonMenuItem_Click");
    // The third point is clicked a second time. The resulting polygon still holds only the three
    // points.
    foreach (PointF p in at.Concat(at.Skip(2))) Forms.Click(view, p);
    Assert.Equal(at, form.PolygonLayer.OfType<PolygonShape>().Single().CopyPointsArray());
    view.Undo();
    Assert.Empty(form.PolygonLayer);
    Menu("BezierPolygonMenuItem_Click");
    foreach (PointF p in at) Forms.Click(view, p);
    // A right-click ends the Bezier polygon. It comes out closed, with the first point repeated as
    // the last anchor.
    Press(at[2], MouseButtons.Right);
    PointF[] bezier = form.PolygonLayer.OfType<PolygonShape>().Single().CopyPointsArray();
    Assert.Equal(at.Concat(at.Take(1)), new[] { bezier[0], bezier[3], bezier[6], bezier[9] });
    Menu("StrokeMenuItem_Click");
    foreach (PointF p in at.Take(2)) Forms.Click(view, p);
    Press(at[1], MouseButtons.Right);
    Assert.Equal(at.Take(2), form.StrokeLayer.OfType<GoStroke>().Single().CopyPointsArray());
  }

  [Fact]
  public void RotateDocTurnsObjectsAboutTheCenter() {
    RectangleF b = doc.ComputeBounds();
    PointF c = new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);
    GoObject[] objs = doc.ToArray();
    PointF[] before = objs.Select(o => o.Center).ToArray();
    Menu("RotateDocMenuItem_Click");
    // This drags half a turn about the centre: down on the east side, through the south, and up on
    // the west. Each centre should map to 2c minus itself, so with c=(100,100), (150,120) goes to
    // (50,80).
    Forms.Mouse(view, "OnMouseDown", new PointF(c.X + 100, c.Y));
    Forms.Mouse(view, "OnMouseMove", new PointF(c.X, c.Y + 100));
    Forms.Mouse(view, "OnMouseUp", new PointF(c.X - 100, c.Y));
    for (int i = 0; i < objs.Length; i++) {
      Assert.Equal(2 * c.X - before[i].X, objs[i].Center.X, 3.0);
      Assert.Equal(2 * c.Y - before[i].Y, objs[i].Center.Y, 3.0);
    }
    // The whole rotation undoes as one step.
    view.Undo();
    Assert.Equal(before, objs.Select(o => o.Center));
  }

  [Fact]
  public void EditItemsEnabledOnlyWhenTheyApply() {
    Assert.False(On("GroupMenuItem") || On("UngroupMenuItem") || On("PropertiesMenuItem") || On("CutMenuItem"));
    GoShape a = form.InsertShape(new GoRectangle()), b = form.InsertShape(new GoEllipse());
    Assert.True(On("PropertiesMenuItem") && On("CutMenuItem") && On("UndoMenuItem") && !On("GroupMenuItem"));
    view.Selection.Add(a);
    Assert.True(On("GroupMenuItem"));
    Menu("GroupMenuItem_Click");
    var group = (GoGroup)view.Selection.Primary;
    // The group lists b first, because b was selected before a was added.
    Assert.Equal(new GoObject[] { b, a }, group.ToArray());
    Assert.True(On("UngroupMenuItem"));
    Menu("UngroupMenuItem_Click");
    Assert.Null(group.Document);
    Assert.True(a.Selectable && view.Selection.Count == 2);
    Menu("CopyMenuItem_Click");
    Forms.Mouse(view, "OnMouseMove", new PointF(300, 200));
    Menu("PasteHereMenuItem_Click");
    Assert.Equal(new PointF(300, 200), view.Selection.Primary.Center);
    view.Undo();
    Assert.True(On("RedoMenuItem"));
  }

  [Fact]
  public void PropertiesShowsTheSelection() {
    GoShape s = form.InsertShape(new GoHexagon());
    Assert.Equal(1, Forms.WithDialogsClosed(() => Menu("PropertiesMenuItem_Click")));
    var props = new ObjectPropsForm { GoObject = s };
    Assert.Same(s, ((PropertyGrid)Forms.Field(props, "myGrid")).SelectedObject);
  }

  [Fact]
  public void ViewTogglesLayersZoomsAndOverview() {
    form.ClientSize = new Size(640, 480);
    Assert.Equal(form.ClientSize, view.Size);  // the view fills the window
    Menu("PolygonLayerMenuItem_Click");
    Assert.False(form.PolygonLayer.AllowView);
    Assert.True(form.StrokeLayer.AllowView);
    Menu("ZoomInMenuItem_Click");
    // One zoom-in step multiplies the scale of 1 by 1.1.
    Assert.Equal(1.1f, view.DocScale);
    Menu("ZoomNormalMenuItem_Click");
    Assert.Equal(1f, view.DocScale);
    Menu("OverviewMenuItem_Click");
    // While the overview is open the Edit menu is disabled. The second toggle closes the overview
    // and clears its field.
    Assert.False(((MenuItem)Forms.Field(form, "EditMenu")).Enabled);
    Menu("OverviewMenuItem_Click");
    Assert.Null(Forms.Field(form, "goOverview1"));
  }

  [Fact]
  public void AnimationTurnsPiesWithoutUndo() {
    GoPie pie = (GoPie)form.InsertShape(new GoPie());
    Menu("AnimationMenuItem_Click");
    // The program's timer ticks on a pool thread through Invoke, which needs a message loop: the
    // test ticks by hand instead, behind a timer that never fires.
    var field = typeof(MainForm).GetField("myTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
    ((System.Threading.Timer)field.GetValue(form)).Dispose();
    field.SetValue(form, new System.Threading.Timer(_ => { }, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite));
    // Clearing the undo history lets CanUndo prove that the ticks record nothing.
    doc.UndoManager.Clear();
    float[] angles = new float[3];
    for (int i = 0; i < 3; i++) { Forms.Call(form, "timer_Tick", null, EventArgs.Empty); angles[i] = pie.StartAngle; }
    Assert.Contains(angles, a => a != 0);
    Assert.False(doc.CanUndo());
    Menu("AnimationMenuItem_Click");
    Assert.Null(Forms.Field(form, "myTimer"));
  }

  [Fact]
  public void DoubleClicksPanOrRecolour() {
    GoShape s = form.InsertShape(new GoCube());
    Color was = s.BrushColor;
    Press(s.Center, MouseButtons.Left, "OnMouseDoubleClick", 2);
    Assert.NotEqual(was, s.BrushColor);
    // The far rectangle makes the document larger than the view, so there is room to pan.
    doc.Add(new GoRectangle { Bounds = new RectangleF(2000, 2000, 10, 10) });
    // A double-click on empty space at (5,5) starts panning instead of recolouring.
    Press(new PointF(5, 5), MouseButtons.Left, "OnMouseDoubleClick", 2);
    var pan = Assert.IsType<GoToolPanning>(view.Tool);
    PointF pos = view.DocPosition;
    // A move of 48 view pixels from the pan origin in each axis is expected to shift DocPosition
    // by 10 in each axis.
    Forms.Mouse(view, "OnMouseMove", view.ConvertViewToDoc(new Point(pan.Origin.X + 48, pan.Origin.Y + 48)));
    Forms.Call(pan, "Pan");
    Assert.Equal(new PointF(pos.X + 10, pos.Y + 10), view.DocPosition);
  }
}
