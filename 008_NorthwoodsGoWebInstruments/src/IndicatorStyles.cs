/*
 * Enumerations of the shape choices for needle and slider indicators.
 */
namespace Northwoods.GoWeb.Instruments
{
  public enum IndicatorNeedleStyle
  {
    Line,
    Kite,
    Bar
  }
  public enum IndicatorSliderStyle
  {
    Bar,
    Triangles
  }
}
