using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Northwoods.Go;
using Pipes;
using Xunit;

public class Part023Tests : IDisposable {
  readonly Form1 form;
  readonly GoView view;
  readonly StickyNode[] pal;

  public Part023Tests() {
    typeof(Form1).GetField("dragAll", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    form = new Form1();
    form.Show();
    view = (GoView)Forms.Field(form, "goDrawView1");
    pal = ((GoPalette)Forms.Field(form, "goPalette1")).Document.Cast<StickyNode>().ToArray();
  }

  public void Dispose() { form.Dispose(); }

  static StickyPort[] Ports(StickyNode n) => n.Ports.Cast<StickyPort>().ToArray();
  // Where the ports sit on the picture (which tells their sides).
  static string Ends(StickyNode n) => string.Join(" ", Ports(n).Select(p => (p.Center.X - n.Icon.Left) + "," + (p.Center.Y - n.Icon.Top)).OrderBy(s => s));
  void Button(string name) { Forms.Call(form, name, form, EventArgs.Empty); }

  // Drags palette piece i into the view and drops it at view point at ((300, 300) if not given),
  // then puts it at (x, y).
  StickyNode Drop(int i, float x = -1, float y = 0, Point? at = null) {
    Point drop = view.PointToScreen(at ?? new Point(300, 300));
    var data = new DataObject(typeof(GoObject).FullName, pal[i]);
    foreach (var step in new[] { ("OnDragEnter", -50), ("OnDragOver", 0), ("OnDragDrop", 0) })
      Forms.Call(view, step.Item1, new DragEventArgs(data, 0, drop.X + step.Item2, drop.Y, DragDropEffects.Copy, DragDropEffects.Copy));
    var n = (StickyNode)view.Selection.Primary;
    if (x < 0) return n;
    n.Position = new PointF(x, y);
    n.CheckConnections();
    return n;
  }

  // Drags n by (dx, dy), taking it by the middle of its picture.
  void Drag(StickyNode n, int dx, int dy) {
    PointF p = new PointF((int)n.Icon.Center.X, (int)n.Icon.Center.Y);
    Forms.Mouse(view, "OnMouseDown", p);
    Forms.Mouse(view, "OnMouseMove", new PointF(p.X + dx / 2, p.Y + dy / 2));
    Forms.Mouse(view, "OnMouseUp", new PointF(p.X + dx, p.Y + dy));
  }

  [Fact]
  public void PaletteHasElevenPipesAndADropIsACopyWithItsLabelHidden() {
    Assert.Equal("T up,T down,T right,T left,H Pipe,V Pipe,Plus,Bot-Left Corner,Bot-Right Corner,Top-Right Corner,Top-Left Corner", string.Join(",", pal.Select(n => n.Label.Text)));
    Assert.Equal("75,50 75,50 50,75 50,75 100,25 25,100 75,75 50,50 50,50 50,50 50,50", string.Join(" ", pal.Select(n => n.Icon.Width + "," + n.Icon.Height)));
    // Each port lies inside its picture, against an edge.
    foreach (StickyNode t in pal) {
      RectangleF r = t.Icon.Bounds;
      Assert.All(Ports(t), p => Assert.True(r.Contains(p.Bounds) && (p.Left == r.Left || p.Right == r.Right || p.Top == r.Top || p.Bottom == r.Bottom)));
    }
    StickyNode n = Drop(4, 100, 100);
    Assert.True(n != pal[4] && !n.Label.Visible && pal[4].Label.Visible);
    Assert.Equal(new RectangleF(100, 100, 100, 25), n.Bounds);
  }

  [Fact]
  public void ADraggedEndSticksToANearFacingFreeEndElseToTheGrid() {
    StickyNode a = Drop(4, 100, 100), b = Drop(4, 300, 200), v = Drop(5, 400, 300), c = Drop(4, 100, 300);
    StickyPort ar = Ports(a)[1], bl = Ports(b)[0];
    Drag(b, -92, -95);
    Assert.True(b.Position == new PointF(200, 100) && ar.ConnectedTo == bl && bl.ConnectedTo == ar && !ar.Visible && !bl.Visible);
    // A top end does not stick to a right end: the grid takes the pipe.
    Drag(v, -107, -185);
    Assert.True(v.Position == new PointF(300, 125) && Ports(v).All(p => p.ConnectedTo == null));
    // a's right end is b's: c's left end, put on it by the grid, stays free.
    Drag(c, 105, -195);
    Assert.Equal(new PointF(200, 100), c.Position);
    Assert.True(Ports(c)[0].ConnectedTo == null && ar.ConnectedTo == bl);
  }

  [Fact]
  public void APieceDroppedNearAFreeEndSticksToIt() {
    StickyNode t = Drop(0, 100, 100);
    StickyNode h = Drop(4, at: new Point(230, 140));
    Assert.Equal(new PointF(175, 125), h.Position);
    Assert.Same(Ports(t)[2], Ports(h)[0].ConnectedTo);
    Assert.False(h.Label.Visible);
  }

  [Fact]
  public void WithDragAllOnADragMovesTheWholeRunElseItBreaksTheRun() {
    StickyNode a = Drop(4, 100, 100), b = Drop(4, 200, 100), c = Drop(4, 300, 100);
    ((CheckBox)Forms.Field(form, "chkDragAll")).Checked = true;
    view.Selection.Clear();
    Drag(b, 0, 100);
    Assert.True(view.Selection.Count == 3 && new[] { a, b, c }.All(n => n.Top == 200) && Ports(b)[1].ConnectedTo == Ports(c)[0]);
    ((CheckBox)Forms.Field(form, "chkDragAll")).Checked = false;
    view.Selection.Select(b);
    Drag(b, 0, 100);
    Assert.Equal(new[] { 200f, 300f, 200f }, new[] { a.Top, b.Top, c.Top });
    Assert.True(Ports(b).All(p => p.ConnectedTo == null) && Ports(a)[1].Visible && Ports(c)[0].Visible);
  }

  [Fact]
  public void RotateTurnsThePipeAndItsPortsInOneUndoableStep() {
    StickyNode t = Drop(0, 100, 100);
    Func<PointF[]> drawing = () => ((GoDrawing)t.Icon).Points;
    PointF[] drawn = drawing();
    Action<int> isLike = i => Assert.Equal(Ends(pal[i]), Ends(t));
    view.Selection.Select(t);
    Button("btnRotateCW_Click");
    // T up turned clockwise is T right, in place.
    isLike(2);
    Assert.Equal(new RectangleF(100, 100, 50, 75), t.Bounds);
    view.Undo();
    isLike(0);
    Assert.Equal(drawn, drawing());
    view.Redo();
    isLike(2);
    for (int i = 0; i < 4; i++) {
      Button("btnRotateCCW_Click");
      isLike(new[] { 0, 3, 1, 2 }[i]);
    }
    Button("btnRotateCCW_Click");
    Assert.Equal(drawn, drawing());
  }

  [Fact]
  public void TurningAJoinedRunKeepsItJoinedOnTheGrid() {
    StickyNode t = Drop(0, 100, 100), h = Drop(4, 175, 125);
    StickyPort tr = Ports(t)[2], hl = Ports(h)[0];
    Assert.Same(tr, hl.ConnectedTo);
    view.Selection.Select(t);
    view.Selection.Add(h);
    foreach (string turn in new[] { "btnRotateCW_Click", "btnRotateCW_Click", "btnRotateCCW_Click", "btnRotateCCW_Click", "btnRotateCCW_Click" }) {
      Button(turn);
      Assert.True(tr.ConnectedTo == hl && hl.ConnectedTo == tr);
      Assert.All(new[] { t, h }, n => Assert.True(n.Location.X % 25 == 0 && n.Location.Y % 25 == 0));
    }
    for (int i = 0; i < 5; i++) view.Undo();
    Assert.Equal(new[] { new PointF(100, 100), new PointF(175, 125) }, new[] { t.Position, h.Position });
    Assert.Equal(Ends(pal[0]), Ends(t));
  }

  [Fact]
  public void UndoAndRedoStepThroughADropAMoveAndADelete() {
    StickyNode a = Drop(4, 100, 100), b = Drop(4);
    StickyPort ar = Ports(a)[1], bl = Ports(b)[0];
    PointF dropped = b.Position;
    Drag(b, -47, -185);
    Assert.Same(ar, bl.ConnectedTo);
    view.DeleteSelection();
    Assert.True(b.Document == null && ar.ConnectedTo == null && ar.Visible);
    view.Undo();
    Assert.True(bl.ConnectedTo == ar && ar.ConnectedTo == bl && !ar.Visible && !bl.Visible);
    view.Undo();
    Assert.True(b.Position == dropped && ar.ConnectedTo == null && ar.Visible);
    view.Undo();
    Assert.Null(b.Document);
    view.Redo(); view.Redo();
    Assert.Same(bl, ar.ConnectedTo);
    view.Redo();
    Assert.Null(b.Document);
  }

  [Fact]
  public void PastedCopiesMoveACellHideLabelsAndConnectWhereTheyTouch() {
    StickyNode a = Drop(4, 100, 100), c = Drop(4, 225, 125);
    view.Selection.Select(a); view.EditCopy(); view.EditPaste();
    var copy = (StickyNode)view.Selection.Primary;
    Assert.True(copy != a && copy.Position == new PointF(125, 125) && !copy.Label.Visible);
    Assert.True(Ports(copy)[1].ConnectedTo == Ports(c)[0] && Ports(a)[1].ConnectedTo == null);
  }

  [Fact]
  public void ViewGridShowsOrHidesTheGrid() {
    Assert.True(view.Grid is MyGrid && view.Grid.Style == GoViewGridStyle.None);
    view.Focus();
    int repaints = 0;
    view.Invalidated += (s, e) => repaints++;
    ((CheckBox)Forms.Field(form, "chkGrid")).Checked = true;
    Assert.Equal(GoViewGridStyle.Line, view.Grid.Style);
    Assert.Equal(1, Math.Sign(repaints));
    ((CheckBox)Forms.Field(form, "chkGrid")).Checked = false;
    Assert.Equal(GoViewGridStyle.None, view.Grid.Style);
    Assert.Equal(1, Math.Sign(repaints - 1));
  }

  [Fact]
  public void AClickHidesTheHelpNoteAndF1TogglesIt() {
    var note = (GoComment)Forms.Field(form, "c");
    Assert.True(note.Visible);
    Forms.Call(view, "OnClick", EventArgs.Empty);
    for (int i = 0; i < 3; i++) {
      Assert.Equal(i % 2 == 1, note.Visible);
      Forms.Call(view, "OnKeyUp", new KeyEventArgs(Keys.F1));
    }
  }
}
