/*
 * Turns a GDI+ HatchBrush into an SVG pattern fill built from small filled rectangles.
 * GenerateDefinitions writes the pattern the first time a brush has no shared id, and
 * GenerateAttributes later points a fill at that same id, so definitions must be generated before
 * attributes. HatchPatternSize picks the repeat tile for a style. GenerateHatchPattern then draws
 * that style's foreground pixels inside the tile, over a background rectangle. P, H, V and R are
 * the rectangle writers it uses.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Svg {

internal class GeneratorHatchBrush : GoSvgGenerator {
  public GeneratorHatchBrush() {  // ctorGeneratorHatchBrush
    TransformerType = typeof(HatchBrush);
  }  // ctorGeneratorHatchBrush

  public override void GenerateDefinitions(Object obj) {  // subGenerateDefinitions
    base.GenerateDefinitions(obj);
    HatchBrush hb = (HatchBrush)obj;
    // A pattern is written only when FindShared gives no id yet; MakeShared then assigns one, so a
    // later call that finds the id writes nothing more for this brush.
    string? gr = this.Writer.FindShared(hb);
    if (gr == null) {
      gr = this.Writer.MakeShared(hb);
      Color backColor = hb.BackgroundColor;
      Color foreColor = hb.ForegroundColor;
      // The tile size is needed before any element is written, because width, height and viewBox
      // all use it; e.g. DashedDownwardDiagonal gives 4x8, so its four-pixel diagonal repeats with
      // four empty rows beneath it.
      SizeF sz = HatchPatternSize(hb.HatchStyle);
      WriteStartElement("pattern");
      // The B prefix must match the url(#B...) reference that GenerateAttributes builds from the
      // same id.
      WriteAttrVal("id", "B" + gr);
      // Tile width and height are taken in the filled element's user units rather than as
      // fractions of its bounding box.
      WriteAttrVal("patternUnits", "userSpaceOnUse");
      WriteAttrVal("width", sz.Width);
      WriteAttrVal("height", sz.Height);
      // A viewBox equal to the tile size maps one pattern unit to one user unit, so the integer
      // pixel coordinates used by P, H, V and R land on the tile grid.
      WriteAttrVal("viewBox", "0 0 " + XmlConvert.ToString(sz.Width) + " " + XmlConvert.ToString(sz.Height));
      // With DocScale 2 the pattern gets scale(0.5), halving the tile; at DocScale 1, or with no
      // View, no transform is written.
      if (this.View != null && this.View.DocScale != 1) {
        WriteAttrVal("patternTransform", "scale(" + XmlConvert.ToString(1/View.DocScale) + ")");
      }
      // Asks that shapes reaching past the tile edge are not clipped to it.
      WriteAttrVal("overflow", "visible");
      // The background rectangle covers the whole tile and is written first so the foreground
      // pixels paint over it; fill-opacity carries the colour's alpha apart from its RGB value.
      WriteStartElement("rect");
      WriteAttrVal("fill", TranslateColor(backColor));
      WriteAttrVal("fill-opacity", TranslateAlpha(backColor));
      WriteAttrVal("stroke", "none");
      WriteAttrVal("width", sz.Width);
      WriteAttrVal("height", sz.Height);
      WriteEndElement();
      // The group carries the foreground fill, so every rectangle written by GenerateHatchPattern,
      // which sets no fill of its own, inherits it.
      WriteStartElement("g");
      WriteAttrVal("fill", TranslateColor(foreColor));
      WriteAttrVal("fill-opacity", TranslateAlpha(foreColor));
      WriteAttrVal("stroke", "none");
      GenerateHatchPattern(hb.HatchStyle);
      WriteEndElement();
      WriteEndElement();
    }
  }  // subGenerateDefinitions

  /// Write a 1x1 filled square
  private void P(float x, float y) {  // P
    WriteStartElement("rect");
    WriteAttrVal("x", x);
    WriteAttrVal("y", y);
    WriteAttrVal("width", "1");
    WriteAttrVal("height", "1");
    WriteEndElement();
  }  // P

  /// Write a filled square with horizontal width <c>len</c>
  private void H(float x, float y, float len) {  // H
    // x and y are tile pixel coordinates; the run is one row high and len pixels wide, so H(0, 0,
    // 8) fills the whole top row of an 8-wide tile.
    WriteStartElement("rect");
    WriteAttrVal("x", x);
    WriteAttrVal("y", y);
    WriteAttrVal("width", len);
    WriteAttrVal("height", "1");
    WriteEndElement();
  }  // H

  /// Write a filled square with vertical width <c>len</c>
  private void V(float x, float y, float len) {  // V
    // A column one pixel wide and len rows tall; V(0, 1, 7) together with H(0, 0, 8) draws the top
    // edge and left edge of an 8x8 grid cell.
    WriteStartElement("rect");
    WriteAttrVal("x", x);
    WriteAttrVal("y", y);
    WriteAttrVal("width", "1");
    WriteAttrVal("height", len);
    WriteEndElement();
  }  // V

  /// Write a filled square
  private void R(float x, float y, float w, float h) {  // R
    // A general w by h block, used where a style needs solid areas such as checkerboard squares.
    WriteStartElement("rect");
    WriteAttrVal("x", x);
    WriteAttrVal("y", y);
    WriteAttrVal("width", w);
    WriteAttrVal("height", h);
    WriteEndElement();
  }  // R

  /// <summary>
  /// Returns the repeat tile, width by height in pixels, for each style. GenerateHatchPattern
  /// places its pixels on this grid, so changing a size without changing the drawing changes the
  /// repeat period. Styles not listed, such as ForwardDiagonal or Percent05, use 8x8.
  /// </summary>
  public virtual SizeF HatchPatternSize(HatchStyle style) {  // minHatchPatternSize
    switch (style) {
      // Horizontal is one pixel wide and 8 tall, so the single pixel at (0, 0) repeats into a
      // full-width line every 8 rows.
      case HatchStyle.Horizontal: return new SizeF(1, 8);
      case HatchStyle.Vertical: return new SizeF(8, 1);

      case HatchStyle.LightHorizontal:
      case HatchStyle.DarkHorizontal: return new SizeF(1, 4);
      case HatchStyle.LightVertical:
      case HatchStyle.DarkVertical: return new SizeF(4, 1);

      // These styles repeat every 4 pixels both ways; SmallGrid, for instance, fills the top row
      // and left column of this tile to make 4-pixel grid squares.
      case HatchStyle.Percent20:
      case HatchStyle.Percent25:
      case HatchStyle.Percent30:
      case HatchStyle.Percent60:
      case HatchStyle.Percent70:
      case HatchStyle.Percent75:
      case HatchStyle.LightDownwardDiagonal:
      case HatchStyle.LightUpwardDiagonal:
      case HatchStyle.DarkDownwardDiagonal:
      case HatchStyle.DarkUpwardDiagonal:
      case HatchStyle.Trellis:
      case HatchStyle.SmallGrid:
      case HatchStyle.SmallCheckerBoard: return new SizeF(4, 4);

      case HatchStyle.WideDownwardDiagonal:
      case HatchStyle.WideUpwardDiagonal: return new SizeF(6, 6);

      // Percent50 sets (0, 0) and (1, 1) in a 2x2 tile, which gives a one-pixel checkerboard with
      // half the pixels lit.
      case HatchStyle.Percent50:
      case HatchStyle.NarrowVertical:
      case HatchStyle.NarrowHorizontal: return new SizeF(2, 2);

      case HatchStyle.DashedDownwardDiagonal:
      case HatchStyle.DashedUpwardDiagonal: return new SizeF(4, 8);
      case HatchStyle.Percent80:
      case HatchStyle.ZigZag:
      case HatchStyle.Wave: return new SizeF(8, 4);
      default: return new SizeF(8, 8);
    }
  }  // minHatchPatternSize

  /// <summary>
  /// Writes the foreground rectangles for a style into the current group, in pixel coordinates
  /// within the tile given by HatchPatternSize.
  /// </summary>
  public virtual void GenerateHatchPattern(HatchStyle style) {  // minGenerateHatchPattern
    switch (style) {
      // Diagonals are two-pixel runs that step one pixel right per row; the last row splits into
      // pixels at 7 and 0, so the stroke wraps across the tile edge and joins the next tile.
      case HatchStyle.ForwardDiagonal:
        H(0, 0, 2);
        H(1, 1, 2);
        H(2, 2, 2);
        H(3, 3, 2);
        H(4, 4, 2);
        H(5, 5, 2);
        H(6, 6, 2);
        P(7, 7);
        P(0, 7);
        break;
      case HatchStyle.BackwardDiagonal:
        P(0, 0);
        P(7, 0);
        H(6, 1, 2);
        H(5, 2, 2);
        H(4, 3, 2);
        H(3, 4, 2);
        H(2, 5, 2);
        H(1, 6, 2);
        H(0, 7, 2);
        break;
      case HatchStyle.DiagonalCross:
        H(0, 0, 2);
        H(1, 1, 2);
        H(2, 2, 2);
        H(3, 3, 2);
        H(4, 4, 2);
        H(5, 5, 2);
        H(6, 6, 2);
        P(7, 7);
        P(0, 7);
        H(6, 0, 2);
        H(5, 1, 2);
        H(4, 2, 2);
        H(2, 4, 2);
        H(1, 5, 2);
        H(0, 6, 2);
        break;
      case HatchStyle.Horizontal:
        P(0, 0);
        break;
      case HatchStyle.Vertical:
        P(0, 0);
        break;
      // The default case sits mid-switch but is taken only when no case matches; a style with no
      // case of its own, such as Cross, gets a top row and left column in the 8x8 tile, i.e. an
      // 8-pixel grid.
      default:
        H(0, 0, 8);
        V(0, 1, 7);
        break;
      case HatchStyle.LightHorizontal:
        P(0, 0);
        break;
      case HatchStyle.LightVertical:
        P(0, 0);
        break;
      case HatchStyle.LightDownwardDiagonal:
        P(0, 0);
        P(1, 1);
        P(2, 2);
        P(3, 3);
        break;
      case HatchStyle.LightUpwardDiagonal:
        P(3, 0);
        P(2, 1);
        P(1, 2);
        P(0, 3);
        break;
      case HatchStyle.DarkHorizontal:
        R(0, 0, 2, 2);
        break;
      case HatchStyle.DarkVertical:
        R(0, 0, 2, 2);
        break;
      case HatchStyle.DarkDownwardDiagonal:
        H(0, 0, 2);
        H(1, 1, 2);
        H(2, 2, 2);
        P(3, 3);
        P(0, 3);
        break;
      case HatchStyle.DarkUpwardDiagonal:
        P(0, 0);
        P(3, 0);
        H(2, 1, 2);
        H(1, 2, 2);
        H(0, 3, 2);
        break;
      case HatchStyle.WideDownwardDiagonal:
        H(0, 0, 2);
        H(1, 1, 2);
        H(2, 2, 2);
        H(3, 3, 2);
        H(4, 4, 2);
        P(5, 5);
        P(0, 5);
        break;
      case HatchStyle.WideUpwardDiagonal:
        P(0, 0);
        P(5, 0);
        H(4, 1, 2);
        H(3, 2, 2);
        H(2, 3, 2);
        H(1, 4, 2);
        H(0, 5, 2);
        break;
      case HatchStyle.NarrowHorizontal:
        H(0, 0, 2);
        break;
      case HatchStyle.NarrowVertical:
        V(0, 0, 2);
        break;
      case HatchStyle.DottedDiamond:
        P(0, 0);
        P(2, 2);
        P(6, 2);
        P(4, 4);
        P(2, 6);
        P(6, 6);
        break;
      case HatchStyle.DottedGrid:
        P(0, 0);
        P(2, 0);
        P(4, 0);
        P(6, 0);
        P(0, 2);
        P(0, 4);
        P(0, 6);
        break;
      case HatchStyle.DashedHorizontal:
        H(0, 0, 4);
        H(4, 4, 4);
        break;
      case HatchStyle.DashedVertical:
        V(0, 0, 4);
        V(4, 4, 4);
        break;
      // The same diagonal as LightDownwardDiagonal, but in a 4x8 tile, so the bottom four rows
      // stay empty and the line breaks into dashes.
      case HatchStyle.DashedDownwardDiagonal:
        P(0, 0);
        P(1, 1);
        P(2, 2);
        P(3, 3);
        break;
      case HatchStyle.DashedUpwardDiagonal:
        P(3, 0);
        P(2, 1);
        P(1, 2);
        P(0, 3);
        break;
      case HatchStyle.SmallGrid:
        H(0, 0, 4);
        V(0, 1, 3);
        break;
      case HatchStyle.SmallCheckerBoard:
        R(0, 0, 2, 2);
        R(2, 2, 2, 2);
        break;
      case HatchStyle.LargeCheckerBoard:
        R(0, 0, 4, 4);
        R(4, 4, 4, 4);
        break;
      case HatchStyle.OutlinedDiamond:
        P(0, 0);
        P(1, 1);
        P(2, 2);
        P(3, 3);
        P(4, 4);
        P(5, 5);
        P(6, 6);
        P(7, 7);
        P(1, 7);
        P(2, 6);
        P(3, 5);
        P(5, 3);
        P(6, 2);
        P(7, 1);
        break;
      case HatchStyle.DiagonalBrick:
        H(0, 0, 2);
        P(0, 1);
        P(7, 2);
        P(6, 3);
        P(5, 4);
        P(4, 5);
        P(3, 6);
        P(6, 6);
        P(2, 7);
        P(7, 7);
        break;
      case HatchStyle.HorizontalBrick:
        H(0, 0, 8);
        V(0, 1, 3);
        H(0, 4, 8);
        V(4, 5, 3);
        break;
      case HatchStyle.Trellis:
        H(0, 0, 4);
        H(0, 1, 2);
        H(0, 2, 4);
        H(2, 3, 2);
        break;
      case HatchStyle.Divot:
        P(1, 0);
        P(0, 1);
        P(1, 2);
        P(4, 4);
        P(5, 5);
        P(4, 6);
        break;
      case HatchStyle.Wave:
        H(0, 0, 2);
        P(2, 1);
        P(4, 1);
        H(5, 2, 2);
        P(7, 1);
        break;
      case HatchStyle.Weave:
        P(0, 0);
        P(1, 1);
        P(2, 2);
        P(3, 3);
        P(4, 4);
        P(5, 5);
        P(6, 6);
        P(4, 0);
        P(0, 4);
        P(1, 5);
        P(2, 6);
        P(1, 7);
        P(3, 7);
        P(5, 7);
        P(5, 3);
        P(6, 2);
        P(7, 1);
        P(7, 3);
        P(7, 5);
        break;
      case HatchStyle.ZigZag:
        H(0, 0, 2);
        P(2, 1);
        P(3, 2);
        H(4, 3, 2);
        P(6, 2);
        P(7, 1);
        break;
      case HatchStyle.Shingle:
        V(0, 0, 3);
        P(1, 3);
        P(2, 4);
        H(3, 5, 2);
        P(5, 4);
        P(6, 3);
        P(7, 2);
        H(5, 6, 2);
        P(7, 7);
        break;
      case HatchStyle.Plaid:
        P(0, 0);
        P(2, 0);
        P(4, 0);
        P(6, 0);
        P(1, 1);
        P(3, 1);
        P(5, 1);
        P(7, 1);
        P(0, 2);
        P(2, 2);
        P(4, 2);
        P(6, 2);
        P(1, 3);
        P(3, 3);
        P(5, 3);
        P(7, 3);
        R(0, 4, 4, 4);
        break;
      case HatchStyle.SmallConfetti:
        P(0, 0);
        P(3, 1);
        P(6, 2);
        P(2, 3);
        P(7, 4);
        P(4, 5);
        P(1, 6);
        P(5, 7);
        break;
      case HatchStyle.LargeConfetti:
        R(0, 0, 2, 2);
        R(3, 1, 2, 2);
        R(6, 2, 2, 2);
        R(2, 4, 2, 2);
        R(4, 6, 2, 2);
        V(0, 5, 2);
        V(7, 5, 2);
        break;
      case HatchStyle.SolidDiamond:
        P(3, 0);
        H(2, 1, 3);
        H(1, 2, 5);
        H(0, 3, 7);
        H(1, 4, 5);
        H(2, 5, 3);
        P(3, 6);
        break;
      case HatchStyle.Sphere:
        H(1, 0, 3);
        H(5, 0, 3);
        P(0, 1);
        H(3, 1, 2);
        R(0, 2, 5, 2);
        H(5, 4, 3);
        H(1, 4, 3);
        P(4, 5);
        P(7, 5);
        P(0, 5);
        R(4, 6, 4, 2);
        V(0, 6, 2);
        break;
      // Percent05 uses the default 8x8 tile, so 2 of its 64 pixels are set.
      case HatchStyle.Percent05:
        P(0, 0);
        P(4, 4);
        break;
      case HatchStyle.Percent10:
        P(0, 0);
        P(4, 2);
        P(0, 4);
        P(4, 6);
        break;
      case HatchStyle.Percent20:
        P(0, 0);
        P(2, 2);
        break;
      case HatchStyle.Percent25:
        P(0, 0);
        P(2, 1);
        P(0, 2);
        P(2, 3);
        break;
      case HatchStyle.Percent30:
        P(0, 0);
        P(1, 1);
        P(2, 2);
        P(3, 3);
        P(2, 0);
        P(0, 2);
        break;
      case HatchStyle.Percent40:
        P(0, 0);
        P(2, 0);
        P(1, 1);
        P(3, 1);
        P(0, 2);
        P(2, 2);
        P(1, 3);
        P(4, 0);
        P(6, 0);
        P(5, 1);
        P(7, 1);
        P(4, 2);
        P(6, 2);
        P(5, 3);
        P(7, 3);
        P(0, 4);
        P(2, 4);
        P(1, 5);
        P(3, 5);
        P(0, 6);
        P(2, 6);
        P(1, 7);
        P(3, 7);
        P(4, 4);
        P(6, 4);
        P(5, 5);
        P(7, 5);
        P(4, 6);
        P(6, 6);
        P(5, 7);
        break;
      case HatchStyle.Percent50:
        P(0, 0);
        P(1, 1);
        break;
      case HatchStyle.Percent60:
        H(0, 0, 2);
        P(3, 0);
        P(0, 1);
        P(2, 1);
        H(1, 2, 3);
        P(0, 3);
        P(2, 3);
        break;
      case HatchStyle.Percent70:
        V(0, 0, 4);
        V(2, 0, 4);
        P(1, 0);
        P(3, 1);
        P(1, 2);
        P(3, 3);
        break;
      case HatchStyle.Percent75:
        H(1, 0, 3);
        H(0, 1, 4);
        H(0, 2, 2);
        P(3, 2);
        H(0, 3, 4);
        break;
      // In the 8x4 tile every pixel is filled except (0, 0) and (4, 2), leaving 30 of 32 lit.
      case HatchStyle.Percent80:
        H(1, 0, 7);
        H(0, 1, 8);
        H(0, 2, 4);
        H(5, 2, 3);
        H(0, 3, 8);
        break;
      // In the 8x8 tile only (0, 0) and (4, 4) stay unfilled, leaving 62 of 64 lit.
      case HatchStyle.Percent90:
        H(1, 0, 7);
        R(0, 1, 8, 3);
        H(0, 4, 4);
        H(5, 4, 3);
        R(0, 5, 8, 3);
        break;
    }
  }  // minGenerateHatchPattern

  /// <summary>
  /// The fill is written only when the brush already has an id from GenerateDefinitions; otherwise
  /// this brush adds no fill attribute.
  /// </summary>
  public override void GenerateAttributes(Object obj) {  // subGenerateAttributes
    base.GenerateAttributes(obj);
    HatchBrush hb = (HatchBrush)obj;
    string? gr = this.Writer.FindShared(hb);
    if (gr != null) {
      WriteAttrVal("fill", "url(#B" + gr + ")");
    }
  }  // subGenerateAttributes
}

}  // namespace Northwoods.Go.Svg
