using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Northwoods.Go;
using Xunit;

// The core stand-in's drawings and brushes, as 011's palette blocks and XML files use them.
public class CoreDrawingTests {
  [Fact]
  public void FigureOutlinesHoldTheirCentreButNotTheirCorner() {
    var figures = new[] { GoFigure.Diamond, GoFigure.Stop, GoFigure.Ellipse, GoFigure.CurvedTriangleDown,
      GoFigure.BottomHalfEllipse, GoFigure.UpArrow, GoFigure.AndGate, GoFigure.OrGate, GoFigure.XorGate };
    foreach (GoFigure f in figures) {
      var d = new GoDrawing(f);
      Assert.Equal(new RectangleF(0, 0, 50, 50), d.Bounds);
      d.Bounds = new RectangleF(100, 100, 80, 40);
      Assert.True(d.ContainsPoint(d.Center), f + " centre");
      Assert.False(d.ContainsPoint(d.GetSpotLocation(GoObject.BottomRight)), f + " corner");
    }
  }

  [Fact]
  public void ResizingADrawingScalesItsPoints() {
    var d = new GoDrawing();
    d.StartAt(0, 0);
    d.LineTo(0, 1);
    d.LineTo(1.5f, 0.7f);
    d.CloseFigure();
    d.StartAt(1.5f, -0.25f);
    d.LineTo(2, 0.25f);
    Assert.Equal(new RectangleF(0, -0.25f, 2, 1.25f), d.Bounds);
    d.Size = new SizeF(70, 35);
    PointF[] p = d.Points.Distinct().ToArray();
    var expected = new[] { new PointF(0, 6.75f), new PointF(0, 34.75f), new PointF(52.5f, 26.35f), new PointF(52.5f, -0.25f), new PointF(70, 13.75f) };
    Assert.Equal(expected.Length, p.Length);
    for (int i = 0; i < p.Length; i++) {
      Assert.Equal(expected[i].X, p[i].X, 3);
      Assert.Equal(expected[i].Y, p[i].Y, 3);
    }
    Assert.True(d.ContainsPoint(new PointF(10, 12)));
    Assert.False(d.ContainsPoint(new PointF(60, 25)));
  }

  // As 011 saves a drawing: its points and five brush properties, set back in the XML's order.
  [Fact]
  public void PointsAndBrushPropertiesReproduceADrawing() {
    var d = new GoDrawing();
    d.StartAt(0, 0); d.LineTo(0, 1); d.LineTo(1.5f, 0.5f); d.CloseFigure();
    d.InsertShape(0, new GoDrawing(GoFigure.Stop) { Bounds = new RectangleF(2, 0, 1, 1) });
    d.StartAt(1.5f, 0.5f); d.LineTo(2, 0.5f);
    d.StartAt(2, 0.5f); d.LineTo(2.5f, 1);
    d.FillMiddleGradient(Color.Gray, Color.White, Color.Navy, GoObject.MiddleBottom);
    d.Size = new SizeF(70, 35);
    d.Position = new PointF(5, 5);

    var e = new GoDrawing();
    e.Points = d.Points;
    e.BrushColor = d.BrushColor;
    e.BrushMidColor = d.BrushMidColor;
    e.BrushForeColor = d.BrushForeColor;
    e.BrushMidFraction = d.BrushMidFraction;
    e.BrushStyle = d.BrushStyle;

    Assert.Equal(d.Points, e.Points);
    Assert.Equal(d.Bounds, e.Bounds);
    Assert.Equal(GoBrushStyle.GradientVertical, e.BrushStyle);
    Assert.Equal(new[] { Color.Navy, Color.White, Color.Gray }, new[] { e.BrushColor, e.BrushMidColor, e.BrushForeColor });
    Assert.Equal(Paint(d), Paint(e));
  }

  static int[] Paint(GoDrawing d) {
    using (var bmp = new Bitmap(80, 45)) {
      using (Graphics g = Graphics.FromImage(bmp)) d.Paint(g, null);
      return Enumerable.Range(0, 80 * 45).Select(i => bmp.GetPixel(i % 80, i / 80).ToArgb()).ToArray();
    }
  }
}
