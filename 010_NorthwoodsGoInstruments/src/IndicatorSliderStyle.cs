using System.Drawing.Drawing2D;

namespace Northwoods.Go.Instruments {
  /// <summary>Styles of <see cref="IndicatorSlider">slider indicators</see>.</summary>
  public enum IndicatorSliderStyle {
    /// <summary>
    /// Style for sliders with length proportional to Dimensions.Height and breadth proportional to Dimensions.Width, centered at their value.
    /// </summary>
    Bar,
    /// <summary>
    /// Style for sliders with height proportional to Dimensions.Height and width that spans to either side of the gap.
    /// </summary>
    Triangles
  }
}
