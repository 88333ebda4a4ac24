using Northwoods.Go;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Instruments {
  /// <summary>
  /// Styles of <see cref="IndicatorNeedle">indicator needles</see>.
  /// </summary>
  public enum IndicatorNeedleStyle {
    /// <summary>
    /// Style for thin, long, thermometer-like indicators
    /// </summary>
    Line,
    /// <summary>
    /// Style for road sign style kite indicators
    /// </summary>
    Kite,
    /// <summary>
    /// Style for short and wide bar indicators
    /// </summary>
    Bar
  }
}
