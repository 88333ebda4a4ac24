/*
 * Tests GoWeb Instruments. The first test drags a needle along a linear scale and checks snapping,
 * clamping and undo. The second removes indicators from a multiple-indicator meter, adds a phase
 * to its bar, and takes an emptied slot back, checking each through undo, redo and copy. Line
 * builds the shared scale, and Mouse converts a document point to view coordinates before calling
 * Control's protected handler with a left-button event.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Northwoods.GoWeb;
using Northwoods.GoWeb.Instruments;
using Xunit;

// 008 WebInstruments: 010's scales, indicators and meters on the web core stand-in, through the
// web flavour's own code (its out helpers, its Remove that answers, its mouse buttons).
public class Part008Tests {
  static GraduatedScaleLinear Line() {
    // A horizontal scale 200 long along y = 100. In the drag test, x 20 gives value 10 and x 58
    // gives 29, so each value unit spans 2 document units.
    return new GraduatedScaleLinear { StartPoint = new PointF(0, 100), EndPoint = new PointF(200, 100) };
  }

  static void Mouse(GoView view, string name, PointF doc) {
    Point p = view.ConvertDocToView(doc);
    typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
      .Invoke(view, new object[] { new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, p.X, p.Y, 0) });
  }

  [Fact]
  public void DraggingAnIndicatorSetsItsClampedQuantizedValueInOneUndoStep() {
    var n = new IndicatorNeedle { ActionEnabled = true, Scale = Line(), Value = 10, Quantized = true, QuantizeUnit = 5 };
    var doc = new GoDocument { UndoManager = new GoUndoManager() };
    doc.Add(n);
    // Clearing after Add keeps the insertion out of the undo history. CanUndo is then false after
    // one Undo only if the whole drag was a single step.
    doc.UndoManager.Clear();
    using (var view = new GoView(doc)) {
      view.Size = new Size(400, 300);
      Mouse(view, "OnMouseDown", new PointF(20, 100));
      Mouse(view, "OnMouseMove", new PointF(58, 100));
      Assert.Equal(30, n.Value);                          // 29 snaps to 30
      Mouse(view, "OnMouseMove", new PointF(260, 100));
      Mouse(view, "OnMouseUp", new PointF(260, 100));
      // x 260 lies past the scale's end at 200, so the value is clamped to 100.
      Assert.Equal(100, n.Value);                         // past the end: the maximum
      doc.Undo();
      Assert.Equal(10, n.Value);
      Assert.False(doc.CanUndo());
      // released where the raw value (29) is off the unit: the step still runs from 10
      Mouse(view, "OnMouseDown", new PointF(20, 100));
      Mouse(view, "OnMouseMove", new PointF(58, 100));
      Mouse(view, "OnMouseUp", new PointF(58, 100));
      Assert.Equal(30, n.Value);
      doc.Undo();
      Assert.Equal(10, n.Value);
    }
  }

  [Fact]
  public void AMetersIndicatorsAndABarsPhasesComeBackWithUndoAndCopy() {
    var m = new MultipleIndicatorMeter { Scale = Line() };
    IndicatorNeedle a = new IndicatorNeedle(), b = new IndicatorNeedle();
    var bar = new IndicatorBar();
    m.AddIndicator(a); m.AddIndicator(b); m.AddIndicator(bar);
    var doc = new GoDocument { UndoManager = new GoUndoManager() };
    doc.Add(m);
    doc.UndoManager.Clear();
    doc.StartTransaction();
    Assert.True(m.Remove(a));
    // A second Remove of the same indicator returns false.
    Assert.False(m.Remove(a));
    bar.InsertPhase(0, new Phase(0, 40, Color.Red));
    doc.FinishTransaction("edit");
    Assert.Equal(new Indicator[] { b, bar }, m.Indicators.ToArray());
    doc.Undo();
    Assert.Equal(new Indicator[] { a, b, bar }, m.Indicators.ToArray());
    // Undo brings back the removed needle in its old place, and the bar returns to no phases. Redo
    // brings back the one phase.
    Assert.Equal(0, bar.PhaseCount);
    doc.Redo();
    Assert.Equal(1, bar.PhaseCount);
    var copy = (MultipleIndicatorMeter)m.Copy();
    // Each indicator of the copy points at the copy's scale.
    Assert.All(copy.Indicators, i => Assert.Same(copy.Scale, i.Scale));
    // an emptied slot comes back with undo
    Indicator[] before = m.Indicators.ToArray();
    doc.StartTransaction();
    // A null in slot 0 empties it within its own transaction, and Undo must restore the same
    // indicators in order.
    m.SetIndicator(0, null);
    doc.FinishTransaction("empty slot");
    doc.Undo();
    Assert.Equal(before, m.Indicators.ToArray());
  }
}
