/*
 * Exercises the instrument classes: linear and elliptical scales that map values to points and
 * labels, indicators whose value is clamped and quantized to their scale and whose drawn path
 * follows that value, meters that build and lay out a background, label, scale and indicator, and
 * the undo and copy behaviour of these. Each test builds its objects fresh through the helpers at
 * the top, so tests share no state. The undo tests first add the object to a document whose undo
 * history is then cleared.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Instruments;
using Xunit;

// 010 Instruments: scales, indicators and meters on the core stand-in.
public class Part010Tests {
  // A horizontal scale from (0,100) to (200,100) for 0..100.
  static GraduatedScaleLinear Line() {
    // Minimum and Maximum keep their defaults, and the tests rely on a range of 0 to 100, so one
    // unit of value is 2 units of x along the 200-wide line.
    return new GraduatedScaleLinear { StartPoint = new PointF(0, 100), EndPoint = new PointF(200, 100) };
  }

  // The upper half of a circle, left (0) to right (100) through the top.
  static GraduatedScaleElliptical Arc() {
    // The bounds give a centre of (100,100) and radius 100. With y growing downward, angle 180 is
    // the left point (0,100), 270 is the top (100,0) and 360 is the right point (200,100), so
    // value v sits at angle 180 + 1.8 v.
    return new GraduatedScaleElliptical { Bounds = new RectangleF(0, 0, 200, 200), StartAngle = 180, SweepAngle = 180 };
  }

  /// <summary>
  /// Scale is set before Value so the value is checked against this scale's range; for example, 150
  /// on Line() is read back as 100.
  /// </summary>
  static T On<T>(T ind, IGraduatedScale scale, double value) where T : Indicator { ind.Scale = scale; ind.Value = value; return ind; }

  /// <summary>
  /// Compares by the sum of the x and y differences, allowing under one unit in total for float
  /// rounding; the message shows both points on failure.
  /// </summary>
  static void Near(PointF a, PointF b) { Assert.True(System.Math.Abs(a.X - b.X) + System.Math.Abs(a.Y - b.Y) < 1, a + " " + b); }

  // Scales

  [Fact]
  public void ALinearScaleMapsValuesToPointsAndBack() {
    var s = Line();
    // 75 of 100 is three quarters of the 200-unit run: x = 0 + 0.75 × 200 = 150.
    Near(new PointF(150, 100), s.GetPointForValue(75));
    // A point off the line projects straight onto it: (50,30) drops to x = 50, which is 50/200 ×
    // 100 = 25, and the y offset is ignored.
    Assert.Equal(25, s.GetValueAtPoint(new PointF(50, 30)), 3);
    double v;
    // The vertical line x = 100 crosses the scale at its midpoint, so the method reports true with
    // 50.
    Assert.True(s.IntersectionWithLine(new PointF(100, 0), new PointF(100, 10), out v));
    Assert.Equal(50, v, 3);
  }

  [Fact]
  public void AnEllipticalScaleMapsAnglesClockwiseAndSnapsOffTheArcToTheNearerEnd() {
    var s = Arc();
    // 50 is angle 180 + 90 = 270, straight up from the centre at radius 100.
    Near(new PointF(100, 0), s.GetPointForValue(50));
    // (100,-40) lies outside the ellipse but on the ray at 270 degrees, so only the angle counts
    // and it reads 50.
    Assert.Equal(50, s.GetValueAtPoint(new PointF(100, -40)), 1);
    // (190,130) is 90 right of and 30 below the centre, about 18 degrees, which is outside the
    // 180–360 arc. It is 18 degrees past the end at 360 and 162 degrees before the start at 180,
    // so it snaps to the maximum.
    Assert.Equal(100, s.GetValueAtPoint(new PointF(190, 130)), 3);
    s.StartAngle = 90;  // bottom, through the left, to the top: just past the top is nearer the maximum
    // With the arc now running from 90 to 270, (150,13) is at about 300 degrees. That is 30 past
    // the end at 270 against 150 to the start at 90, so it also gives the maximum.
    Assert.Equal(100, s.GetValueAtPoint(new PointF(150, 13)), 3);
  }

  [Fact]
  public void LabelsComeFromTheChoicesByRoundedValueElseFromTheFormat() {
    var s = Line();
    s.LabelChoices = new ArrayList { "lo", "mid", "hi", "max" };
    // 2.6 rounds to 3, which is the fourth choice.
    Assert.Equal("max", s.GetLabelString(2.6));
    // -4 falls below the first index and yields the first choice instead of throwing.
    Assert.Equal("lo", s.GetLabelString(-4));
    s.LabelChoices = null;
    s.LabelFormat = "0.0";
    // The expected text uses the same format and the current culture, so the check holds whatever
    // the decimal separator is.
    Assert.Equal(2.5.ToString("0.0"), s.GetLabelString(2.5));
  }

  // Values

  [Fact]
  public void AValueIsClampedToTheScaleAndSnappedWhenQuantized() {
    // 150 is above the default maximum of 100 and is stored as 100.
    var n = On(new IndicatorNeedle(), Line(), 150);
    Assert.Equal(100, n.Value);
    n.Quantized = true;
    n.QuantizeUnit = 5;
    // Quantized values go to the nearest multiple of QuantizeUnit: 7 is 2 from 5 and 3 from 10, so
    // it becomes 5, while 8 is nearer 10.
    n.Value = 7;
    Assert.Equal(5, n.Value);
    n.Value = 8;
    Assert.Equal(10, n.Value);
    ((GraduatedScale)n.Scale).Maximum = 98;
    // 97 is nearer 95 than 100, and 95 also lies within the new maximum of 98.
    n.Value = 97;
    Assert.Equal(95, n.Value);
  }

  // Indicators follow the value

  [Fact]
  public void ANeedlePointsAtTheValue() {
    // With ConstantLength off, the needle stretches from the pivot below the scale's middle to the
    // value's point on the scale. Its last path point is that point, so 25 gives (50,100).
    var n = On(new IndicatorNeedle { ConstantLength = false, PivotPoint = new PointF(100, 200) }, Line(), 25);
    PointF[] pts = n.GetPath().PathPoints;
    Near(new PointF(50, 100), pts[pts.Length - 1]);
    n.Value = 75;
    pts = n.GetPath().PathPoints;
    Near(new PointF(150, 100), pts[pts.Length - 1]);
  }

  [Fact]
  public void AKnobsMarkerTurnsTowardTheValue() {
    // The knob's bounds share the arc's centre (100,100). Value 0 is angle 180, so the marker
    // reaches toward the left, past x = 70.
    var k = On(new IndicatorKnob { Bounds = new RectangleF(50, 50, 100, 100) }, Arc(), 0);
    Assert.True(k.GetPath().GetBounds().Left < 100 - 30);
    k.Value = 50;
    RectangleF r = k.GetPath().GetBounds();
    // Value 50 is angle 270, so the marker now reaches above y = 70 while staying within x 80 to
    // 120 around the centre line.
    Assert.True(r.Top < 100 - 30 && r.Left > 80 && r.Right < 120, r.ToString());
  }

  [Fact]
  public void ABarRunsFromTheMinimumToTheValue() {
    var b = On(new IndicatorBar { Thickness = 10 }, Line(), 40);
    // 40 is 80 units along the 200-wide run. The bar spans x 0 to 80 and is Thickness 10 tall,
    // centred on the scale line y = 100, which puts its top at 95.
    Assert.Equal(new RectangleF(0, 95, 80, 10), b.GetPath().GetBounds());
    // The point at the bar's right end counts as inside; a point past the value, at x = 150, does
    // not.
    Assert.True(b.ContainsPoint(new PointF(80, 100)));
    Assert.False(b.ContainsPoint(new PointF(150, 100)));
  }

  [Fact]
  public void ASliderSitsAtTheValue() {
    // 60 maps to x = 120, and the slider's bounds are centred on that point of the line.
    var s = On(new IndicatorSlider(), Line(), 60);
    RectangleF r = s.GetPath().GetBounds();
    Near(new PointF(120, 100), new PointF(r.X + r.Width / 2, r.Y + r.Height / 2));
  }

  // Meters

  class NeedleMeter : Meter {
    /// <summary>
    /// The meter's scale and indicator come from these overrides. The scale is given only its
    /// angles here and gets its bounds from the meter's layout, as the next test checks.
    /// </summary>
    protected override GraduatedScale CreateScale() { return new GraduatedScaleElliptical { StartAngle = 180, SweepAngle = 180 }; }
    protected override Indicator CreateIndicator() { return new IndicatorNeedle(); }
  }

  [Fact]
  public void AMeterLaysOutBackgroundLabelScaleAndIndicatorWithinItsMargins() {
    var m = new NeedleMeter();
    m.Bounds = new RectangleF(0, 0, 200, 120);
    // The parts are the meter's first four children, in the order background, label, scale,
    // indicator.
    Assert.Equal(new object[] { m.Background, m.Label, m.Scale, m.Indicator }, new object[] { m[0], m[1], m[2], m[3] });
    // Bounds of 200 by 120, less a 10-unit margin on each side, leave (10,10) with a size of 180
    // by 100.
    Assert.Equal(new RectangleF(10, 10, 180, 100), m.Scale.Bounds);
    Assert.Equal(m.Scale.Bounds, m.Indicator.Bounds);
    // By default the label's bottom is at the meter's bottom edge, 120.
    Assert.Equal(120, m.Label.Bottom, 3);
    Assert.Same(m.Scale, m.Indicator.Scale);
    m.LabelSpot = GoObject.TopCenter;  // the label's bottom middle on the background's top middle
    // With LabelSpot at TopCenter, the label is laid out above the background, so its bottom is at
    // the top edge, 0.
    Assert.Equal(0, m.Label.Bottom, 3);
  }

  [Fact]
  public void AMultipleIndicatorMeterAddsInsertsRemovesAndSetsIndicators() {
    var m = new MultipleIndicatorMeter();
    m.Scale = Line();
    IndicatorNeedle a = new IndicatorNeedle(), b = new IndicatorNeedle(), c = new IndicatorNeedle(), d = new IndicatorNeedle();
    m.AddIndicator(a);
    m.AddIndicator(c);
    m.InsertIndicator(1, b);
    // A null indicator is ignored, so the list stays a, b, c.
    m.AddIndicator(null);
    Assert.Equal(new object[] { a, b, c }, m.Indicators.ToArray());
    // SetIndicator replaces the entry at the index and makes the new indicator a child of the
    // meter.
    m.SetIndicator(0, d);
    Assert.Equal(new object[] { d, b, c }, m.Indicators.ToArray());
    Assert.Same(m, d.Parent);
    m.RemoveIndicator(b);
    Assert.Equal(new object[] { d, c }, m.Indicators.ToArray());
    // Removing an indicator as a plain child of the group also drops it from Indicators.
    m.Remove(c);
    Assert.Equal(new object[] { d }, m.Indicators.ToArray());
  }

  // Undo and copies


  static GoDocument Doc(GoObject obj) {
    var doc = new GoDocument { UndoManager = new GoUndoManager() };
    doc.Add(obj);
    // The add was recorded by the undo manager. Clearing the history here means a later Undo
    // reverts only the test's own edits, not the insertion.
    doc.UndoManager.Clear();
    return doc;
  }

  [Fact]
  public void APropertyChangeIsUndoneAndRedone() {
    var m = new NeedleMeter();
    m.Bounds = new RectangleF(0, 0, 200, 120);
    GoDocument doc = Doc(m);
    doc.StartTransaction();
    // Both edits sit in one transaction, so a single Undo or Redo moves them together.
    m.Maximum = 50;
    m.TopLeftMargin = new SizeF(20, 20);
    doc.FinishTransaction("edit");
    doc.Undo();
    Assert.Equal(100, m.Maximum);
    // Undoing the margin lays the scale out again within the 10-unit margins.
    Assert.Equal(new RectangleF(10, 10, 180, 100), m.Scale.Bounds);
    doc.Redo();
    Assert.Equal(50, m.Maximum);
    // A top-left margin of 20 with the bottom-right margin still 10 gives a width of 200 − 30 =
    // 170 and a height of 120 − 30 = 90.
    Assert.Equal(new RectangleF(20, 20, 170, 90), m.Scale.Bounds);
  }

  [Fact]
  public void ALinearScalesEndpointsComeBackWithUndoOfAResize() {
    var s = Line();
    GoDocument doc = Doc(s);
    doc.StartTransaction();
    // Setting Bounds moves the endpoints to the ends of the new box, here (0,50) and (400,50).
    s.Bounds = new RectangleF(0, 50, 400, 0);
    doc.FinishTransaction("resize");
    Assert.Equal(new PointF(400, 50), s.EndPoint);
    doc.Undo();
    // Undo must restore the endpoints themselves; the zero-height bounds at y 100 follow from
    // them.
    Assert.Equal(new PointF(0, 100), s.StartPoint);
    Assert.Equal(new PointF(200, 100), s.EndPoint);
    Assert.Equal(new RectangleF(0, 100, 200, 0), s.Bounds);
  }

  [Fact]
  public void DraggingAnIndicatorChangesTheValueInOneUndoStep() {
    var n = On(new IndicatorNeedle { ActionEnabled = true }, Line(), 10);
    GoDocument doc = Doc(n);
    using (var view = new GoView(doc)) {
      // Through the view's mouse, as a user drags the needle.
      view.Size = new System.Drawing.Size(400, 300);
      // (20,100) is the needle's point for value 10, so the press lands on the needle.
      Forms.Mouse(view, "OnMouseDown", new System.Drawing.PointF(20, 100));
      Forms.Mouse(view, "OnMouseMove", new System.Drawing.PointF(60, 100));
      // The value updates while the mouse moves: x 60 is 60/200 × 100 = 30.
      Assert.Equal(30, n.Value, 3);
      Forms.Mouse(view, "OnMouseMove", new System.Drawing.PointF(100, 100));
      Forms.Mouse(view, "OnMouseUp", new System.Drawing.PointF(100, 100));
      Assert.Equal(50, n.Value, 3);
      doc.Undo();
      Assert.Equal(10, n.Value, 3);
      // The whole drag, including its intermediate values, was undone as one step, leaving nothing
      // further to undo.
      Assert.False(doc.CanUndo());
      // quantized, released where the raw value (29) is off the unit: the step still runs from 10
      n.Quantized = true;
      n.QuantizeUnit = 5;
      Forms.Mouse(view, "OnMouseDown", new System.Drawing.PointF(20, 100));
      // x 58 is the raw value 29, which snaps to 30; the undo still returns to 10, the value from
      // before the drag.
      Forms.Mouse(view, "OnMouseMove", new System.Drawing.PointF(58, 100));
      Forms.Mouse(view, "OnMouseUp", new System.Drawing.PointF(58, 100));
      Assert.Equal(30, n.Value, 3);
      doc.Undo();
      Assert.Equal(10, n.Value, 3);
    }
  }

  [Fact]
  public void ACopiedMetersIndicatorFollowsTheCopiedScale() {
    var m = new NeedleMeter();
    m.Bounds = new RectangleF(0, 0, 200, 120);
    // The copy gets its own scale, and the copied indicator refers to that scale instead of the
    // original's.
    var copy = (NeedleMeter)m.Copy();
    Assert.NotSame(m.Scale, copy.Scale);
    Assert.Same(copy.Scale, copy.Indicator.Scale);
    copy.Maximum = 40;
    copy.Value = 60;
    // The copy's value is clamped by its own maximum of 40, while the original keeps 100.
    Assert.Equal(40, copy.Value);
    Assert.Equal(100, m.Maximum);
  }
}
