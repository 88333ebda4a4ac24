/*
 * Converts a GDI+ PathGradientBrush into an SVG radialGradient that approximates the path by the
 * gradient's circle, with its focus at the brush centre point. GenerateDefinitions writes the
 * definition once per brush, and GenerateAttributes later sets the fill to its id, so definitions
 * come first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Svg {

internal class GeneratorPathGradientBrush : GoSvgGenerator {
  public GeneratorPathGradientBrush() {  // ctorGeneratorPathGradientBrush
    TransformerType = typeof(PathGradientBrush);
  }  // ctorGeneratorPathGradientBrush

  public override void GenerateDefinitions(Object obj) {  // subGenerateDefinitions
    base.GenerateDefinitions(obj);
    PathGradientBrush pgb = (PathGradientBrush)obj;
    string? gr = this.Writer.FindShared(pgb);
    if (gr == null) {
      gr = this.Writer.MakeShared(pgb);
      WriteStartElement("radialGradient");
      WriteAttrVal("id", "B" + gr);
      WriteAttrVal("viewBox", "0 0 1 1");
      // Tile maps to repeat, Clamp to pad, and any other wrap mode to reflect.
      switch (pgb.WrapMode) {
        case WrapMode.Tile:
          WriteAttrVal("spreadMethod", "repeat");
          break;
        case WrapMode.Clamp:
          WriteAttrVal("spreadMethod", "pad");
          break;
        default:
          WriteAttrVal("spreadMethod", "reflect");
          break;
      }
      RectangleF rect = pgb.Rectangle;
      // The focus is a fraction of the brush rectangle: rect (10, 20, 100, 50) with centre point
      // (60, 45) gives fx 0.5 and fy 0.5. No cx, cy or r is written, so the SVG defaults of 50%
      // apply.
      WriteAttrVal("fx", (pgb.CenterPoint.X - rect.X) / rect.Width);
      WriteAttrVal("fy", (pgb.CenterPoint.Y - rect.Y) / rect.Height);
      // output color blend info
      try {
        ColorBlend cb = pgb.InterpolationColors; // can throw Exception
        Color[] surroundColors = pgb.SurroundColors;
        PointF scales = pgb.FocusScales;
        float scale = (scales.X + scales.Y)/2;
        // Fewer than two blend colours plus at least one surround colour gives three stops. The
        // centre colour sits at 0 and again at the average focus scale, clamped to 0..1. The first
        // surround colour sits at 1. FocusScales (0.2, 0.6) therefore keep the centre colour solid
        // out to 0.4.
        if ((cb.Colors.Length < 2) && surroundColors.Length > 0) {
          Color clr = pgb.CenterColor;
          float pos = 0f;
          WriteStartElement("stop");
          WriteAttrVal("offset", pos);
          WriteAttrVal("stop-color", TranslateColor(clr));
          WriteAttrVal("stop-opacity", TranslateAlpha(clr));
          WriteEndElement();
          pos = Math.Min(Math.Max(  0f, scale ), 1.0f);
          WriteStartElement("stop");
          WriteAttrVal("offset", pos);
          WriteAttrVal("stop-color", TranslateColor(clr));
          WriteAttrVal("stop-opacity", TranslateAlpha(clr));
          WriteEndElement();
          clr  = pgb.SurroundColors[0];
          pos = 1.0f;
          WriteStartElement("stop");
          WriteAttrVal("offset", pos);
          WriteAttrVal("stop-color", TranslateColor(clr));
          WriteAttrVal("stop-opacity", TranslateAlpha(clr));
          WriteEndElement();
        } else {
          // the ColorBlend generates multiple stops
          for (int i = cb.Colors.Length - 1; i >= 0; i--) {
            Color clr = cb.Colors[i];
            float pos = 1.0f - cb.Positions[i];
            WriteStartElement("stop");
            WriteAttrVal("offset", pos);
            WriteAttrVal("stop-color", TranslateColor(clr));
            WriteAttrVal("stop-opacity", TranslateAlpha(clr));
            WriteEndElement();
          }
        }
      } catch (Exception) {
        // exception thrown if blend factors and positions both exist
      }
      // If reading the blend failed, the gradient is still closed here, with no stops.
      WriteEndElement();
    }
  }  // subGenerateDefinitions

  public override void GenerateAttributes(Object obj) {  // subGenerateAttributes
    base.GenerateAttributes(obj);
    PathGradientBrush pgb = (PathGradientBrush)obj;
    string? gr = this.Writer.FindShared(pgb);
    if (gr != null) {
      WriteAttrVal("fill", "url(#B" + gr + ")");
    }
  }  // subGenerateAttributes
}

}  // namespace Northwoods.Go.Svg
