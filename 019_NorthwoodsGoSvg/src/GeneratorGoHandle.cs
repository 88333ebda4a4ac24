using System;

namespace Northwoods.Go.Svg {

  /// <summary>
  /// This class is used to generate SVG for GoHandles.  It must be derived from GoSvgGenerator.
  /// </summary>
  internal class GeneratorGoHandle : GoSvgGenerator {

    /// <summary>
    /// Create an instance of this class that knows how to generate SVG for GoHandles.
    /// </summary>
    public GeneratorGoHandle() {
      TransformerType = typeof(GoHandle);
    }

    /// <summary>
    /// Return true if the GoObject should be ignored, and not rendered to SVG.
    /// </summary>
    public override bool SkipObject(Object obj) {
      GoHandle h = (GoHandle)obj;
      // Handles whose style is None have nothing to show and are always skipped; other handles
      // follow the base skip rules.
      return (h.Style == GoHandleStyle.None || base.BaseSkipObject(obj));
    }
  }
}
