using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Xunit;

// The core stand-in's brushes, list groups and undo, as 016's brush and text controls use them.
public class CoreShapeTests {
  [Fact]
  public void EveryHatchStyleIsABrushStyleThatBuildsItsHatch() {
    foreach (HatchStyle h in Enum.GetValues(typeof(HatchStyle))) {
      GoBrushStyle style = GoShape.ToBrushStyle(h);
      Assert.True(Enum.IsDefined(typeof(GoBrushStyle), style), h.ToString());
      Assert.Equal(h, GoShape.ToHatchStyle(style));
      var r = new GoRectangle { BrushColor = Color.White, BrushForeColor = Color.Navy };
      r.BrushStyle = style;
      var b = Assert.IsType<HatchBrush>(r.Brush);
      Assert.Equal(new object[] { h, Color.Navy.ToArgb(), Color.White.ToArgb() }, new object[] { b.HatchStyle, b.ForegroundColor.ToArgb(), b.BackgroundColor.ToArgb() });
    }
  }

  [Fact]
  public void AListGroupsBrushIsPaintedBehindItsItems() {
    var list = new GoListGroup { TopLeftMargin = new SizeF(10, 10), BottomRightMargin = new SizeF(10, 10) };
    list.Add(new GoRectangle { Bounds = new RectangleF(0, 0, 20, 20), BrushColor = Color.Red, Pen = null });
    list.Position = new PointF(0, 0);
    list.BrushColor = Color.Blue;
    Assert.Equal(GoBrushStyle.Solid, list.BrushStyle);
    using (var bmp = new Bitmap(40, 40)) {
      using (Graphics g = Graphics.FromImage(bmp)) list.Paint(g, null);
      Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(4, 4).ToArgb());
      Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(20, 20).ToArgb());
    }
    // Between the items, the list is what the point picks.
    Assert.Same(list, list.Pick(new PointF(4, 4), true));
  }

  [Fact]
  public void OneTransactionIsOneUndoStep() {
    var doc = new GoDocument();
    var shape = new GoRectangle { BrushColor = Color.Red };
    var text = new GoText { Text = "label" };
    doc.Add(shape);
    doc.Add(text);
    doc.UndoManager = new GoUndoManager();
    var subhints = new System.Collections.Generic.List<int>();
    doc.Changed += (s, e) => { if (e.Hint == GoLayer.ChangedObject) subhints.Add(e.SubHint); };

    doc.StartTransaction();
    shape.BrushStyle = GoBrushStyle.GradientVertical;
    shape.BrushForeColor = Color.Yellow;
    text.Wrapping = true;
    text.Font = new Font(FontFamily.GenericSerif, 20, FontStyle.Bold);
    doc.FinishTransaction("brush and font");
    Assert.IsType<LinearGradientBrush>(shape.Brush);
    // The subhints that 016's property modifier reads: brush, wrapping, size and bold.
    Assert.Subset(new System.Collections.Generic.HashSet<int>(subhints), new System.Collections.Generic.HashSet<int> { 1102, 1520, 1503, 1508 });

    doc.Undo();
    Assert.Equal(GoBrushStyle.Solid, shape.BrushStyle);
    Assert.Equal(Color.Red, Assert.IsType<SolidBrush>(shape.Brush).Color);
    Assert.False(text.Wrapping || text.Bold);
    Assert.Equal(10, text.FontSize);
    Assert.False(doc.CanUndo());

    doc.Redo();
    Assert.Equal(Color.Yellow, shape.BrushForeColor);
    Assert.IsType<LinearGradientBrush>(shape.Brush);
    Assert.True(text.Bold && text.Wrapping);
  }

  [Fact]
  public void UndoingAMovePutsANodeAndItsPartsBack() {
    var doc = new GoDocument { UndoManager = new GoUndoManager() };
    var node = new GoBasicNode { Text = "n" };
    doc.Add(node);
    RectangleF shape = node.Shape.Bounds, label = node.Label.Bounds;
    doc.StartTransaction();
    node.Position = new PointF(node.Left + 30, node.Top + 40);
    doc.FinishTransaction("move");
    doc.Undo();
    Assert.Equal(shape, node.Shape.Bounds);
    Assert.Equal(label, node.Label.Bounds);
  }
}
