using Northwoods.GoWeb;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.GoWeb.Instruments
{
  public interface IGraduatedScale
  {
    Double Minimum { get; set; }

    Double Maximum { get; set; }

    // Get the current range of the scale: Maximum - Minimum
    Double Range { get; }

    /// Get the point along the tickline one of whose ends defines a reference point, corresponding a value;
    /// returns PointF.Empty if the value was invalid.
    PointF GetPointForValue(Double val);

    /// Get the value corresponding to a point; returns NaN if the point is not on the tickline.
    Double GetValueAtPoint(PointF p);

    ///  Return the value where the line intersects this scale.
    Boolean IntersectionWithLine(PointF p1, PointF p2, out Double val);
  }

  /// <summary>
  /// Which side of the tick line labels go on, either one fixed side or alternating from the named
  /// side.
  /// </summary>
  public enum GraduatedScaleLabelStyle
  {
    Left,
    Right,
    AlternateStartLeft,
    AlternateStartRight
  }
}
