namespace Northwoods.Go.Draw {
//----

/// <summary>
/// This enumeration describes known measurement units.
/// </summary>
public enum GoDrawUnit {
  /// <summary>
  /// The value is in pixels.
  /// </summary>
  Pixel = 0,
  /// <summary>
  /// The value is in millimeters.
  /// </summary>
  Millimeter,
  /// <summary>
  /// The value is in centimeters.
  /// </summary>
  Centimeter,
  /// <summary>
  /// The value is in meters.
  /// </summary>
  Meter,

  /// <summary>
  /// The value is in points (1/72 in).
  /// </summary>
  Point = 11,
  /// <summary>
  /// The value is in inches.
  /// </summary>
  Inch,
  /// <summary>
  /// The value is in feet.
  /// </summary>
  Foot,
  /// <summary>
  /// The value is in yards (3 ft).
  /// </summary>
  Yard,

  /// <summary>
  /// The value isn't in any known units, but rather
  /// in an arbitrary unit.
  /// </summary>
  None = -1,
}

} // end Northwoods.Go.Draw namespace
