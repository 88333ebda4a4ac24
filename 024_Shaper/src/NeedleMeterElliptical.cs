using System;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace Shaper {
/// <summary>
/// A dial: a Meter with an elliptical scale from 0 to 100, open at the bottom, and a needle that
/// turns about the center of the scale. Dragging the needle sets the value.
/// </summary>
[Serializable]
public class NeedleMeterElliptical : Meter {

  public NeedleMeterElliptical() {
  }

  /// <summary>
  /// The scale runs clockwise from the lower left (135 degrees) three quarters of the way round,
  /// with a tick every 5 and a labelled major tick every 10.
  /// </summary>
  protected override GraduatedScale CreateScale() {
    GraduatedScaleElliptical scale = new GraduatedScaleElliptical();
    scale.StartAngle = 135;
    scale.SweepAngle = 270;
    scale.TickUnit = 5;
    scale.TickMajorFrequency = 2;
    return scale;
  }

  /// <summary>
  /// A kite-shaped needle that the user can drag.
  /// </summary>
  protected override Indicator CreateIndicator() {
    IndicatorNeedle needle = new IndicatorNeedle();
    needle.Style = IndicatorNeedleStyle.Kite;
    needle.ActionEnabled = true;
    return needle;
  }

  /// <summary>
  /// After the Meter's layout, the needle's pivot goes to the center of the scale and the needle
  /// reaches most of the way to the scale.
  /// </summary>
  public override void LayoutChildren(GoObject childchanged) {
    base.LayoutChildren(childchanged);
    if (Initializing) return;
    IndicatorNeedle needle = this.Indicator as IndicatorNeedle;
    GraduatedScale scale = this.Scale;
    if (needle == null || scale == null) return;
    needle.PivotPoint = scale.Center;
    needle.Length = Math.Max(1, Math.Min(scale.Width, scale.Height)/2 - 10);
  }
}
}
