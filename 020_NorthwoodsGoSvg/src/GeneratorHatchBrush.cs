/*
 * Renders a GDI+ hatch brush as an SVG pattern: one tile filled with the background color,
 * overlaid by small rectangles in the foreground color that redraw the hatch cells.
 * HatchPatternSize gives each style's tile size, and GenerateHatchPattern draws that style's cells
 * in the same coordinate space. The two must agree whenever either is changed or overridden.
 * GenerateDefinitions writes the pattern once per brush under a shared id, and GenerateAttributes
 * later points the fill at it.
 */
namespace Northwoods.Go.Svg {
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class GeneratorHatchBrush : GoSvgGenerator {
        public GeneratorHatchBrush() {
            TransformerType = typeof(HatchBrush);
        }

        public override void GenerateDefinitions(object obj) {
            base.GenerateDefinitions(obj);
            HatchBrush brush = (HatchBrush)obj;

            // A brush seen before already has its pattern, so nothing is written a second time and
            // the earlier id stays in use.
            string id = Writer.FindShared(brush);
            if (id != null) return;

            id = Writer.MakeShared(brush);

            Color bg = brush.BackgroundColor;
            Color fg = brush.ForegroundColor;
            SizeF sz = HatchPatternSize(brush.HatchStyle);
            WriteStartElement("pattern");
            WriteAttrVal("id", "B" + id);
            WriteAttrVal("patternUnits", "userSpaceOnUse");
            WriteAttrVal("width", sz.Width);
            WriteAttrVal("height", sz.Height);
            // The viewBox equals the width and height, so one pattern unit is one hatch cell and
            // the shapes below use whole-number cell coordinates.
            WriteAttrVal("viewBox", "0 0 " + System.Xml.XmlConvert.ToString(sz.Width) + " " + System.Xml.XmlConvert.ToString(sz.Height));
            // With a view whose DocScale is not 1, the tile is scaled by the reciprocal, so a
            // DocScale of 2 writes scale(0.5) and halves the tile in user space. With no view, or
            // at DocScale 1, no transform is written.
            if (this.View != null && this.View.DocScale != 1.0f) {
              WriteAttrVal("patternTransform", "scale(" + System.Xml.XmlConvert.ToString(1 / this.View.DocScale) + ")");
            }
            // Some shapes reach past their tile, such as the 2 by 2 block drawn in the 1 by 4
            // DarkHorizontal tile.
            WriteAttrVal("overflow", "visible");
            // The background rectangle covers the whole tile and comes first, so the foreground
            // shapes written after it draw on top.
            WriteStartElement("rect");
            WriteAttrVal("fill", TranslateColor(bg));
            WriteAttrVal("fill-opacity", TranslateAlpha(bg));
            WriteAttrVal("stroke", "none");
            WriteAttrVal("width", sz.Width);
            WriteAttrVal("height", sz.Height);
            WriteEndElement();
            // Fill color and opacity are set once on the group. The rect elements from
            // GenerateHatchPattern carry only position and size and inherit this fill.
            WriteStartElement("g");
            WriteAttrVal("fill", TranslateColor(fg));
            WriteAttrVal("fill-opacity", TranslateAlpha(fg));
            WriteAttrVal("stroke", "none");
            GenerateHatchPattern(brush.HatchStyle);
            WriteEndElement();
            // Closes the pattern; its children are the background rect and the foreground group.
            WriteEndElement();
        }

        /// <summary>
        /// Draws one 1 by 1 cell at x, y in tile coordinates.
        /// </summary>
        private void P(float x, float y) {
            WriteStartElement("rect");
            WriteAttrVal("x", x);
            WriteAttrVal("y", y);
            WriteAttrVal("width", "1");
            WriteAttrVal("height", "1");
            WriteEndElement();
        }
        /// <summary>
        /// A horizontal run len cells long and one cell high, starting at x, y.
        /// </summary>
        private void H(float x, float y, float len) {
            WriteStartElement("rect");
            WriteAttrVal("x", x);
            WriteAttrVal("y", y);
            WriteAttrVal("width", len);
            WriteAttrVal("height", "1");
            WriteEndElement();
        }
        /// <summary>
        /// A vertical run one cell wide and len cells tall, starting at x, y.
        /// </summary>
        private void V(float x, float y, float len) {
            WriteStartElement("rect");
            WriteAttrVal("x", x);
            WriteAttrVal("y", y);
            WriteAttrVal("width", "1");
            WriteAttrVal("height", len);
            WriteEndElement();
        }
        /// <summary>
        /// A block of any size, used for solid areas and thick lines.
        /// </summary>
        private void R(float x, float y, float w, float h) {
            WriteStartElement("rect");
            WriteAttrVal("x", x);
            WriteAttrVal("y", y);
            WriteAttrVal("width", w);
            WriteAttrVal("height", h);
            WriteEndElement();
        }

        /// <summary>
        /// Returns the tile size of a style in cell units. Long thin tiles turn a single cell into
        /// a line. Horizontal is 1 wide and 8 tall, so the one cell drawn at its top repeats as a
        /// solid line every 8 units down.
        /// </summary>
        public virtual SizeF HatchPatternSize(HatchStyle style) {
            switch (style) {
                case HatchStyle.Horizontal: return new SizeF(1, 8);
                // Vertical swaps the axes: 8 wide by 1 tall gives a one-unit line every 8 units
                // across.
                case HatchStyle.Vertical: return new SizeF(8, 1);
                case HatchStyle.LightHorizontal: return new SizeF(1, 4);
                case HatchStyle.DarkHorizontal: return new SizeF(1, 4);
                case HatchStyle.LightVertical: return new SizeF(4, 1);
                case HatchStyle.DarkVertical: return new SizeF(4, 1);
                case HatchStyle.Percent20: return new SizeF(4, 4);
                case HatchStyle.Percent25: return new SizeF(4, 4);
                case HatchStyle.Percent30: return new SizeF(4, 4);
                case HatchStyle.Percent60: return new SizeF(4, 4);
                case HatchStyle.Percent70: return new SizeF(4, 4);
                case HatchStyle.Percent75: return new SizeF(4, 4);
                case HatchStyle.LightDownwardDiagonal: return new SizeF(4, 4);
                case HatchStyle.LightUpwardDiagonal: return new SizeF(4, 4);
                case HatchStyle.DarkDownwardDiagonal: return new SizeF(4, 4);
                case HatchStyle.DarkUpwardDiagonal: return new SizeF(4, 4);
                case HatchStyle.WideDownwardDiagonal: return new SizeF(6, 6);
                case HatchStyle.WideUpwardDiagonal: return new SizeF(6, 6);
                // At 2 by 2, Percent50's two diagonal cells form a checkerboard, and
                // NarrowHorizontal's 2-wide run fills every second row.
                case HatchStyle.Percent50: return new SizeF(2, 2);
                case HatchStyle.NarrowVertical: return new SizeF(2, 2);
                case HatchStyle.NarrowHorizontal: return new SizeF(2, 2);
                // The dashed diagonals use a 4 by 8 tile: the diagonal fills rows 0 to 3 and rows
                // 4 to 7 stay background, which breaks the line into dashes.
                case HatchStyle.DashedDownwardDiagonal: return new SizeF(4, 8);
                case HatchStyle.DashedUpwardDiagonal: return new SizeF(4, 8);
                case HatchStyle.Percent80: return new SizeF(8, 4);
                case HatchStyle.ZigZag: return new SizeF(8, 4);
                case HatchStyle.Wave: return new SizeF(8, 4);
                case HatchStyle.SmallGrid: return new SizeF(4, 4);
                case HatchStyle.SmallCheckerBoard: return new SizeF(4, 4);
                case HatchStyle.Trellis: return new SizeF(4, 4);
                // Every style without a case here, such as DottedGrid, Weave or Cross, gets an 8
                // by 8 tile, which is also the size the default drawing below assumes.
                default: return new SizeF(8, 8);
            }
        }

        /// <summary>
        /// Writes the foreground cells for one style in the units of the tile from
        /// HatchPatternSize. Diagonals are stepped 2-wide runs so that cells on neighbouring rows
        /// touch. Where a run would cross the tile's right edge, it is split into a cell at the
        /// last column and one at column 0, which joins the run in the next tile.
        /// </summary>
        public virtual void GenerateHatchPattern(HatchStyle style) {
            switch (style) {
                // On the 8 by 8 tile, row r covers columns r and r+1 for r from 0 to 6. On row 7
                // the run would cover columns 7 and 8, so it is written as cell 7 plus cell 0.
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
                // This mirrors ForwardDiagonal: row 0 gets the split pair at columns 0 and 7, then
                // each row moves the 2-wide run one column left until columns 0 and 1 on row 7.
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
                // The first nine calls repeat ForwardDiagonal, and the remaining runs step
                // leftward to form the opposite diagonal.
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
                // A single cell is enough for Horizontal, Vertical and their Light forms, because
                // their long thin tiles turn it into a line.
                case HatchStyle.Horizontal:
                    P(0, 0);
                    break;
                case HatchStyle.Vertical:
                    P(0, 0);
                    break;
                // A default label may sit mid-switch because case order does not affect matching
                // in C#. It draws the full top row and the left column below it, one grid line
                // along each edge of the 8 by 8 tile.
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
                // The Light and Dark diagonals repeat the 8 by 8 scheme on a 4 by 4 tile. Light
                // uses single cells, and Dark uses 2-wide runs with the seam split on row 3.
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
                // These are the same stepped runs on a 6 by 6 tile, with the seam split on row 5.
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
                // Cells at (0,0), (4,4) and the four corners of the centered square form a
                // diagonal lattice of dots in the 8 by 8 tile.
                case HatchStyle.DottedDiamond:
                    P(0, 0);
                    P(2, 2);
                    P(6, 2);
                    P(4, 4);
                    P(2, 6);
                    P(6, 6);
                    break;
                // Cells every 2 units along the top row and the left column dot the grid line on
                // each edge of the tile.
                case HatchStyle.DottedGrid:
                    P(0, 0);
                    P(2, 0);
                    P(4, 0);
                    P(6, 0);
                    P(0, 2);
                    P(0, 4);
                    P(0, 6);
                    break;
                // The second 4-long dash is shifted 4 right and 4 down, so dashes on alternate
                // lines are staggered.
                case HatchStyle.DashedHorizontal:
                    H(0, 0, 4);
                    H(4, 4, 4);
                    break;
                case HatchStyle.DashedVertical:
                    V(0, 0, 4);
                    V(4, 4, 4);
                    break;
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
                // This is the default grid drawn on a 4 by 4 tile.
                case HatchStyle.SmallGrid:
                    H(0, 0, 4);
                    V(0, 1, 3);
                    break;
                // Each checkerboard is two blocks on the tile's diagonal: 2 by 2 blocks in a 4 by
                // 4 tile here, and 4 by 4 blocks in the default 8 by 8 tile for LargeCheckerBoard.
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
                // Full-width mortar lines sit at rows 0 and 4. The joint below the first is at
                // column 0 and the joint below the second at column 4, so alternate courses of
                // bricks are offset by half a brick.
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
                // Cells alternate like a checkerboard over rows 0 to 3, and a solid 4 by 4 block
                // fills the lower-left quarter of the tile.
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
                // Eight single cells, one in each row and in each column of the 8 by 8 tile.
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
                // In the default 8 by 8 tile, Percent05 fills 2 of 64 cells and Percent10 fills 4
                // of 64. Percent20 fills 2 of the 16 cells in its 4 by 4 tile.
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
                // The pattern is built as four 4 by 4 quarters of alternating cells inside the
                // default 8 by 8 tile.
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
                // In the 2 by 2 tile, two diagonal cells give an even checkerboard.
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
                // Coverage comes from the cells left out: in the 8 by 4 tile, only cells (0,0) and
                // (4,2) stay background, so 30 of 32 are filled.
                case HatchStyle.Percent80:
                    H(1, 0, 7);
                    H(0, 1, 8);
                    H(0, 2, 4);
                    H(5, 2, 3);
                    H(0, 3, 8);
                    break;
                // Only cells (0,0) and (4,4) stay background, so 62 of 64 cells of the 8 by 8 tile
                // are filled.
                case HatchStyle.Percent90:
                    H(1, 0, 7);
                    R(0, 1, 8, 3);
                    H(0, 4, 4);
                    H(5, 4, 3);
                    R(0, 5, 8, 3);
                    break;
            }
        }

        /// <summary>
        /// A fill is added only when GenerateDefinitions has already shared this brush. Otherwise
        /// nothing is written here after the base call.
        /// </summary>
        public override void GenerateAttributes(object obj) {
            base.GenerateAttributes(obj);
            HatchBrush brush = (HatchBrush)obj;

            string id = Writer.FindShared(brush);
            if (id != null) {
                WriteAttrVal("fill", "url(#B" + id + ")");
            }
        }

    }
}
