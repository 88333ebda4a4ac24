/*
 * Converts GDI+ texture and path-gradient brushes into SVG paint servers: a pattern that places an
 * image, or a radial gradient built from the brush's colors. For each brush, GenerateDefinitions
 * runs first. It registers the brush in the writer's shared table and writes one definition whose
 * id is "B" plus the shared id. A repeated call for the same brush writes nothing.
 * GenerateAttributes then looks up that id and emits a fill pointing at it, and adds no fill if
 * the brush was never defined.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Svg {
    internal class GeneratorTextureBrush : GoSvgGenerator {
        public GeneratorTextureBrush() {
            TransformerType = typeof(TextureBrush);
        }

        public override void GenerateDefinitions(object obj) {
            base.GenerateDefinitions(obj);
            TextureBrush brush = (TextureBrush)obj;

            string id = Writer.FindShared(brush);
            if (id != null) return;

            id = Writer.MakeShared(brush);
            Image img = brush.Image;
            // The image is defined before the pattern element is opened, and its shared id is read
            // afterward; when no id is found the pattern gets no use child and stays empty.
            Writer.DefineObject(img);
            string img_id = Writer.FindShared(img);
            WriteStartElement("pattern");
            WriteAttrVal("id", "B" + id);
            WriteAttrVal("patternUnits", "userSpaceOnUse");
            // One tile is one image in user-space units, so a 32 by 20 image repeats every 32
            // units across and every 20 down.
            WriteAttrVal("width", img.Size.Width);
            WriteAttrVal("height", img.Size.Height);
            if (img_id != null) {
                WriteStartElement("use");
                WriteAttrVal("xlink:href", "#S" + img_id);
                WriteEndElement();
            }
            WriteEndElement();
        }

        public override void GenerateAttributes(object obj) {
            base.GenerateAttributes(obj);
            TextureBrush brush = (TextureBrush)obj;

            string id = Writer.FindShared(brush);
            if (id != null) {
                WriteAttrVal("fill", "url(#B" + id + ")");
            }
        }
    }

    // Attempt significant emulation of "PathGradientBrush"
    internal class GeneratorPathGradientBrush : GoSvgGenerator {
        public GeneratorPathGradientBrush() {
            TransformerType = typeof(PathGradientBrush);
        }

        public override void GenerateDefinitions(object obj) {
            base.GenerateDefinitions(obj);
            PathGradientBrush brush = (PathGradientBrush)obj;
            string id = Writer.FindShared(brush);
            if (id != null) return;
            id = Writer.MakeShared(brush);

            // generate RadialGradient

            WriteStartElement("radialGradient");
            WriteAttrVal("id", "B" + id);
            WriteAttrVal("viewBox", "0 0 1 1");
            // TileFlipX, TileFlipY and TileFlipXY all fall to reflect, since SVG has no per-axis
            // mirroring.
            switch (brush.WrapMode) {
                case WrapMode.Tile: WriteAttrVal("spreadMethod", "repeat"); break;
                case WrapMode.Clamp: WriteAttrVal("spreadMethod", "pad"); break;
                default: WriteAttrVal("spreadMethod", "reflect"); break;
            }
            RectangleF rect = brush.Rectangle;
            // The focal point is the center point as a fraction of the brush rectangle: with rect
            // X 10, Width 100 and CenterPoint.X 60, fx is 0.5.
            WriteAttrVal("fx", (brush.CenterPoint.X - rect.X) / rect.Width);
            WriteAttrVal("fy", (brush.CenterPoint.Y - rect.Y) / rect.Height);

            try {
                ColorBlend blend = brush.InterpolationColors;
                Color[] surroundColors = brush.SurroundColors;
                PointF scales = brush.FocusScales;
                float focusScale = (scales.X + scales.Y) / 2;  // assume equal scales in both directions
                // With no multi-color blend, three stops are built: the center color at 0, held
                // out to the averaged focus scale clamped into 0..1, then the first surround color
                // at 1. FocusScales of 0.4 and 0.6 give stops at 0, 0.5 and 1.
                if (blend.Colors.Length < 2 && surroundColors.Length > 0) {
                    // simulate the simplistic method of making a PathGradientBrush
                    Color center = brush.CenterColor;
                    float off;
                    off = 0;
                    WriteStartElement("stop");
                    WriteAttrVal("offset", off);
                    WriteAttrVal("stop-color", TranslateColor(center));
                    WriteAttrVal("stop-opacity", TranslateAlpha(center));
                    WriteEndElement();
                    off = Math.Min(Math.Max(0.0f, focusScale), 1.0f);
                    WriteStartElement("stop");
                    WriteAttrVal("offset", off);
                    WriteAttrVal("stop-color", TranslateColor(center));
                    WriteAttrVal("stop-opacity", TranslateAlpha(center));
                    WriteEndElement();
                    center = brush.SurroundColors[0];
                    off = 1;
                    WriteStartElement("stop");
                    WriteAttrVal("offset", off);
                    WriteAttrVal("stop-color", TranslateColor(center));
                    WriteAttrVal("stop-opacity", TranslateAlpha(center));
                    WriteEndElement();
                } else {
                    // Blend positions are written in reverse order as one minus each position, so
                    // they must already lie in 0..1 and be in ascending order.
                    for (int i = blend.Colors.Length - 1; i >= 0; i--) {
                        Color c = blend.Colors[i];
                        float off = 1 - blend.Positions[i];
                        WriteStartElement("stop");
                        WriteAttrVal("offset", off);
                        WriteAttrVal("stop-color", TranslateColor(c));
                        WriteAttrVal("stop-opacity", TranslateAlpha(c));
                        WriteEndElement();
                    }
                }
            } catch (Exception) {
                // ignore exceptions due to accessing InterpolationColors or SurroundColors
            }
            // Closed after the catch, so the element stays balanced when reading the blend throws,
            // keeping any stops already written.
            WriteEndElement();
        }

        public override void GenerateAttributes(object obj) {
            base.GenerateAttributes(obj);
            PathGradientBrush brush = (PathGradientBrush)obj;
            string id = Writer.FindShared(brush);
            if (id != null) {
                WriteAttrVal("fill", "url(#B" + id + ")");
            }
        }
    }
}
