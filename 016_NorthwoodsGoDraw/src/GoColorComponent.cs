namespace Northwoods.Go.Draw {
//----

/// <summary>
/// This enumeration describes the components of the supported color models.
/// </summary>
internal enum GoColorComponent {
  /// <summary>
  /// Each model's components stay contiguous and in order, starting at zero.
  /// </summary>
  RgbRed = 0,
  RgbGreen,
  RgbBlue,
  HsbHue,
  HsbSaturation,
  HsbBrightness,
  HslHue,
  HslSaturation,
  HslLuminance,
  CmyCyan,
  CmyMagenta,
  CmyYellow,
  CmykCyan,
  CmykMagenta,
  CmykYellow,
  CmykKey,
}

} // end Northwoods.Go.Draw namespace
