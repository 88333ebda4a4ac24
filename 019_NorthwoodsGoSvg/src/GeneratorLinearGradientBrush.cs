/*
 * Converts a GDI+ LinearGradientBrush into an SVG linearGradient definition and a fill that refers
 * to it. GenerateDefinitions writes the definition once per brush. It maps the wrap mode and
 * transforms the top edge of the brush rectangle to get the gradient vector. It then turns that
 * vector into fractions of the rectangle and writes the colour stops. GenerateAttributes looks up
 * the stored id, so it must follow GenerateDefinitions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Svg {

internal class GeneratorLinearGradientBrush : GoSvgGenerator
{
  public GeneratorLinearGradientBrush() {  // ctorGeneratorLinearGradientBrush
    TransformerType = typeof(LinearGradientBrush);
  }  // ctorGeneratorLinearGradientBrush

  public override void GenerateDefinitions(Object obj) {  // minGenerateDefinitions
    base.GenerateDefinitions(obj);
    LinearGradientBrush lgb = (LinearGradientBrush)obj;
    string? gr = this.Writer.FindShared(lgb);
    if (gr == null) {
      gr = this.Writer.MakeShared(lgb);
      WriteStartElement("linearGradient");
      WriteAttrVal("id", "B" + gr);
      // Tile maps to repeat and Clamp to pad; every other wrap mode, such as TileFlipX, becomes
      // reflect.
      switch (lgb.WrapMode) {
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
      RectangleF rect = lgb.Rectangle;
      // The untransformed vector runs along the top edge from left to right; the brush Transform
      // turns it with the brush, so a 90-degree rotation makes it vertical.
      PointF[] pts = new PointF[2] {
        new PointF(rect.Left, rect.Top),
        new PointF(rect.Right, rect.Top)
      };
      lgb.Transform.TransformPoints(pts);
      PointF start = pts[0];
      PointF end = pts[1];
      // Only a vector that is neither horizontal nor vertical is adjusted; the 0.001 tolerance
      // treats near-axis vectors as aligned.
      if (Math.Abs(start.X - end.X) > 0.001f && Math.Abs(start.Y - end.Y) > 0.001f) {
        // workaround for leaving gradient vector unchanged by Transform, at least when rotating
        float x0 = start.X - (rect.X + rect.Width/2);
        float y0 = start.Y - (rect.Y + rect.Height/2);
        float x1 = end.X - (rect.X + rect.Width/2);
        float y1 = end.Y - (rect.Y + rect.Height/2);
        // Exact inequality keeps m finite and non-zero, since the code divides by x1 - x0 and by
        // m.
        if (x0 != x1 && y0 != y1) {
          // Both ends, relative to the rectangle centre, are projected onto the line of slope m
          // through the centre, which slides the segment sideways without changing its direction
          // or length. Relative ends (0, -2) and (2, 0) give m 1, c1 -1 and c2 1, so they become
          // (-1, -1) and (1, 1).
          float m = (y1-y0)/(x1-x0);
          float m2 = m + 1/m;
          float c1 = ((x0/m) + y0)/m2;
          float y2 = m*c1;
          float c2 = ((x1/m) + y1)/m2;
          float y3 = m*c2;
          start.X = c1 + (rect.X + rect.Width/2);
          start.Y = y2 + (rect.Y + rect.Height/2);
          end.X = c2 + (rect.X + rect.Width/2);
          end.Y = y3 + (rect.Y + rect.Height/2);
        }
      }
      PointF pt0 = new PointF();
      PointF pt1 = new PointF();
      // Coordinates, taken relative to the rectangle origin, are divided by the rectangle size to
      // get fractions, and a size of 0.001 or less gives 0 so nothing is divided by zero.
      if (rect.Width > 0.001f) {
        pt0.X = (start.X - rect.X) / rect.Width;
        pt1.X = (end.X - rect.X) / rect.Width;
      } else {
        pt0.X = 0;
        pt1.X = 0;
      }
      if (rect.Height > 0.001f) {
        pt0.Y = (start.Y - rect.Y) / rect.Height;
        pt1.Y = (end.Y - rect.Y) / rect.Height;
      } else {
        pt0.Y = 0;
        pt1.Y = 0;
      }
      // Equal ends, as when both collapse to 0 on a degenerate rectangle, give no direction, so a
      // top-to-bottom vector is used instead.
      if (pt0.Equals(pt1)) {
        pt0 = new PointF(0, 0);
        pt1 = new PointF(0, 1);
      }
      // With no gradientUnits written, SVG reads these as fractions of the filled element's
      // bounding box.
      WriteAttrVal("x1", pt0.X);
      WriteAttrVal("y1", pt0.Y);
      WriteAttrVal("x2", pt1.X);
      WriteAttrVal("y2", pt1.Y);
      // output color blend info
      try {
        ColorBlend cb = lgb.InterpolationColors; // can throw Exception
        // the ColorBlend generates multiple stops
        for (int i = 0; i < cb.Colors.Length; i++) {
          Color clr = cb.Colors[i];
          float pos = cb.Positions[i];
          WriteStartElement("stop");
          WriteAttrVal("offset", pos);
          WriteAttrVal("stop-color", TranslateColor(clr));
          WriteAttrVal("stop-opacity", TranslateAlpha(clr));
          WriteEndElement();
        }
      } catch (Exception) {
        // exception thrown if blend factors and positions both exist
        Color[] colors = lgb.LinearColors;
        // just generate a two stop gradient
        WriteStartElement("stop");
        WriteAttrVal("offset", "0");
        WriteAttrVal("stop-color", TranslateColor(colors[0]));
        WriteAttrVal("stop-opacity", TranslateAlpha(colors[0]));
        WriteEndElement();
        WriteStartElement("stop");
        WriteAttrVal("offset", "1");
        WriteAttrVal("stop-color", TranslateColor(colors[1]));
        WriteAttrVal("stop-opacity", TranslateAlpha(colors[1]));
        WriteEndElement();
      }
      WriteEndElement();
    }
  }  // minGenerateDefinitions

  public override void GenerateAttributes(Object obj) {  // minGenerateAttributes
    base.GenerateAttributes(obj);
    LinearGradientBrush lgb = (LinearGradientBrush)obj;
    string? gr = this.Writer.FindShared(lgb);
    if (gr != null) {
      WriteAttrVal("fill", "url(#B" + gr + ")");
    }
  }  // minGenerateAttributes
}

}  // namespace Northwoods.Go.Svg
