namespace Northwoods.Go.Instruments {
  /// <summary>Styles of <see cref="GraduatedScale"/> labels.</summary>
  public enum GraduatedScaleLabelStyle {
    /// <summary>Labels will have their left edges at just beyond the end of the tick marks.</summary>
    Left,
    /// <summary>Labels will have their right edges at just beyond the end of the tick marks.</summary>
    Right,
    /// <summary>Labels will have their left edges at just beyond the end of the tick marks, with the start of the scale being localized at the beginning of the scale.</summary>
    AlternateStartLeft,
    /// <summary>Labels will have their right edges at just beyond the end of the tick marks, with the start of the scale being localized at the beginning of the scale.</summary>
    AlternateStartRight
  }
}
