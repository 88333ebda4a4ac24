/*
 * Converts a GDI+ TextureBrush into an SVG pattern that reuses its image. The image is defined
 * through the writer first so that its id can be found. The pattern tile takes the image's pixel
 * size, and GenerateAttributes later sets the fill to the pattern id.
 */
using System;
using System.Drawing;

namespace Northwoods.Go.Svg {

internal class GeneratorTextureBrush : GoSvgGenerator
{
  public GeneratorTextureBrush() {  // ctorGeneratorTextureBrush
    TransformerType = typeof(TextureBrush);
  }  // ctorGeneratorTextureBrush

  public override void GenerateDefinitions(Object obj) {  // subGenerateDefinitions
    base.GenerateDefinitions(obj);
    TextureBrush tb = (TextureBrush)obj;
    string? gr = this.Writer.FindShared(tb);
    if (gr == null) {
      gr = this.Writer.MakeShared(tb);
      Image bgImage = tb.Image;
      this.Writer.DefineObject(bgImage);
      string? imgref = this.Writer.FindShared(bgImage);
      WriteStartElement("pattern");
      WriteAttrVal("id", "B" + gr);
      WriteAttrVal("patternUnits", "userSpaceOnUse");
      WriteAttrVal("width", bgImage.Size.Width);
      WriteAttrVal("height", bgImage.Size.Height);
      // Without an image id the pattern stays empty; otherwise a use element points at the image
      // definition by its S-prefixed id.
      if (imgref != null) {
        WriteStartElement("use");
        WriteAttrVal("xlink:href", "#S" + imgref);
        WriteEndElement();
      }
      WriteEndElement();
    }
  }  // subGenerateDefinitions

  public override void GenerateAttributes(Object obj) {  // subGenerateAttributes
    base.GenerateAttributes(obj);
    TextureBrush tb = (TextureBrush)obj;
    string? gr = this.Writer.FindShared(tb);
    if (gr != null) {
      WriteAttrVal("fill", "url(#B" + gr + ")");
    }
  }  // subGenerateAttributes
}

}  // namespace Northwoods.Go.Svg
