// Generate a description/picture of the grid.
//
// This uses PDF "tiling pattern"s to describe a single grid block and then tile the entire visible box.
// Each pdf page gets its own description for its cells.
using System;
using System.Text;
using System.Drawing;
using Northwoods.Go;
using Swf = System.Windows.Forms;

namespace Northwoods.Go.Pdf {
  // Renders the grid according to its Style.
  internal class GoGridGenerator : GoPdfGenerator {
    public override System.Type Type { get { return typeof(GoGrid); } }

    // Render an object in your specialized way, which might not be via DrawObject.
    protected override void RenderObject(GoObject obj) {
      GoGrid r = obj as GoGrid;
      // Line draws both horizontal and vertical tilings; None draws nothing.
      switch (r.Style) {
        case GoViewGridStyle.None:
          // do nothing
          break;
        case GoViewGridStyle.Cross: 
          RenderCross(r);
          break;
        case GoViewGridStyle.Dot: 
          RenderDot(r);
          break;
        case GoViewGridStyle.HorizontalLine: 
          RenderHLine(r);
          break;
        case GoViewGridStyle.Line:
          RenderHLine(r);
          RenderVLine(r);
          break;
        case GoViewGridStyle.VerticalLine: 
          RenderVLine(r);
          break;
      }
    }

    // PDF format numbers are required to be between 0.0 and 1.0, inclusive
    private void setpen(Color Color, float Width, float[] DashPattern, StringBuilder sb) {
      // Colour components are scaled from 0–255 down to 0–1, e.g. R=255 gives 1.0.
      Resources.addOperator(sb, "RG", (float)Color.R/255f, (float)Color.G/255f, (float)Color.B/255f);
      Resources.addOperator(sb, "w", Width);
      // The dash phase is always zero, so each dash pattern starts at the line's origin.
      Resources.addOperator(sb, "d", DashPattern, 0);  // phase zero
    }

    private void RenderCross(GoGrid grid) {
      StringBuilder sb = new StringBuilder();
      // One tile covers a whole major block, e.g. 5×5 small cells, so the major mark repeats once
      // per tile.
      int majc = grid.MajorLineFrequency.Width;  // number of small cells per major lines.
      int majr = grid.MajorLineFrequency.Height;
      float w = grid.CellSize.Width;
      float h = grid.CellSize.Height;
      // Each cross arm reaches a quarter cell from the centre, half a cell end to end.
      float wl = w/4;
      float hl = h/4;
      // With any frequency at zero or below, the tile is a single cell with no major mark.
      bool doMajor = (majc>0 && majr>0);
      if (!doMajor) { majc = 1; majr = 1; setpen(grid.LineColor, grid.LineWidth, grid.LineDashPattern, sb); }  // fake it for the loop; the minor pen from the start

      // do all the individual cells
      for (int icol = 0; icol < majc; icol++) {
        for (int irow = 0; irow < majr; irow++) {
          float cx = w * icol;
          float cy = h * irow;
          // Only the cell at the tile origin gets the major pen; it is stroked at once and the pen
          // switched back for the rest.
          bool major = doMajor && icol==0 && irow==0;
          if (major) { setpen(grid.MajorLineColor, grid.MajorLineWidth, grid.MajorLineDashPattern, sb); }
          Resources.addOperator(sb, "m", cx-wl, cy);
          Resources.addOperator(sb, "l", cx+wl, cy);
          Resources.addOperator(sb, "m", cx, cy-hl);
          Resources.addOperator(sb, "l", cx, cy+hl);
          if (major) {
            Resources.addOperator(sb, "S");
            setpen(grid.LineColor, grid.LineWidth, grid.LineDashPattern, sb);
          }
        }
      }
      // Strokes all the minor crosses together with the minor pen.
      Resources.addOperator(sb, "S");

      // convert all the little stuff to a pdf tilpattern
      RectangleF box = new RectangleF(-w/2, -h/2, majc * w, majr * h);  // seem to need overlap of 1/2.  beyond that doesn't help
      // The box is offset by half a cell so marks centred on the tile's edges are not cut off.
      TileDoc(box, sb.ToString());
    }


    private void RenderDot(GoGrid grid) {
      StringBuilder sb = new StringBuilder();
      int majc = grid.MajorLineFrequency.Width;  // number of small cells per major lines.
      int majr = grid.MajorLineFrequency.Height;
      float w = grid.CellSize.Width;
      float h = grid.CellSize.Height;
      // The dot radius is a twelfth of the cell width, e.g. a 12-unit cell gives a 2-unit-wide
      // square dot.
      float rad = w/12;  
      bool doMajor = (majc>0 && majr>0);
      if (!doMajor) { majc = 1; majr = 1; Resources.addOperator(sb, "rg", (float)grid.LineColor.R/255f, (float)grid.LineColor.G/255f, (float)grid.LineColor.B/255f); }  // fake it for the loop; the minor colour from the start

      // do all the individual cells
      for (int icol = 0; icol < majc; icol++) {
        for (int irow = 0; irow < majr; irow++) {
          float cx = w * icol;
          float cy = h * irow;
          bool major = doMajor && icol==0 && irow==0;
          // Dots are filled, so they use the fill colour "rg", not a pen.
          if (major) { Resources.addOperator(sb, "rg", (float)grid.MajorLineColor.R/255f, (float)grid.MajorLineColor.G/255f, (float)grid.MajorLineColor.B/255f); }
          // Each dot is a square centred on the cell corner.
          Resources.addOperator(sb, "re", cx - rad, cy - rad, 2*rad, 2*rad);
          if (major) {
            Resources.addOperator(sb, "f");
            Resources.addOperator(sb, "rg", (float)grid.LineColor.R/255f, (float)grid.LineColor.G/255f, (float)grid.LineColor.B/255f);
          }
        }
      }
      // Fills all remaining minor dots in the minor colour.
      Resources.addOperator(sb, "f");

      // convert all the little stuff to a pdf tilpattern
      RectangleF box = new RectangleF(-w/2, -h/2, majc * w, majr * h);  // seem to need overlap of 1/2.  beyond that doesn't help
      TileDoc(box, sb.ToString());
    }


    private void RenderHLine(GoGrid grid) {  // lets do lots of lines
      StringBuilder sb = new StringBuilder();
      // Horizontal lines repeat only vertically, so only the Height frequency counts.
      int majc = grid.MajorLineFrequency.Height;  // number of small cells per major lines.
      float h = grid.CellSize.Height;
      bool doMajor = (majc>0);
      if (!doMajor) { majc = 1; setpen(grid.LineColor, grid.LineWidth, grid.LineDashPattern, sb); }  // fake it for the loop; the minor pen from the start

      // do all the individual cells
      for (int irow = 0; irow < majc; irow++) {
        bool major = doMajor && irow==0;
        if (major) { setpen(grid.MajorLineColor, grid.MajorLineWidth, grid.MajorLineDashPattern, sb); }
        Resources.addOperator(sb, "m", 0, irow*h);
        // The line is 100 units long, matching the tile width, and the tiling repeats it across.
        Resources.addOperator(sb, "l", 100, irow*h);
        if (major) {
          Resources.addOperator(sb, "S");
          setpen(grid.LineColor, grid.LineWidth, grid.LineDashPattern, sb);
        }
      }
      Resources.addOperator(sb, "S");

      // convert all the little stuff to a pdf tilpattern
      RectangleF box = new RectangleF(0, -h/2, 100, majc * h);  // don't care about width -- will have to cover maybe a whole page.  Seem to need overlap of 1/2 h
      // The tile repeats every majc rows, with its top edge half a cell above the first line.
      TileDoc(box, sb.ToString());
    }


    private void RenderVLine(GoGrid grid) {  // lets do lots of lines
      StringBuilder sb = new StringBuilder();
      // Vertical lines repeat only horizontally, so only the Width frequency counts.
      int majc = grid.MajorLineFrequency.Width;  // number of small cells per major lines.
      float w = grid.CellSize.Width;
      bool doMajor = (majc>0);
      if (!doMajor) { majc = 1; setpen(grid.LineColor, grid.LineWidth, grid.LineDashPattern, sb); }  // fake it for the loop; the minor pen from the start

      // do all the individual cells
      for (int icol = 0; icol < majc; icol++) {
        bool major = doMajor && icol==0;
        if (major) { setpen(grid.MajorLineColor, grid.MajorLineWidth, grid.MajorLineDashPattern, sb); }
        Resources.addOperator(sb, "m", icol*w, 0);
        // The line is 100 units long, matching the tile height, and the tiling repeats it down the
        // page.
        Resources.addOperator(sb, "l", icol*w, 100);
        if (major) {
          Resources.addOperator(sb, "S");
          setpen(grid.LineColor, grid.LineWidth, grid.LineDashPattern, sb);
        }
      }
      Resources.addOperator(sb, "S");

      // convert all the little stuff to a pdf tilpattern
      RectangleF box = new RectangleF(-w/2, 0, majc * w, 100);  // don't care about height -- will have to cover maybe a whole page.  Seem to need overlap of 1/2 w
      // The tile is shifted left by half a cell so the line at x=0 lies inside it.
      TileDoc(box, sb.ToString());
    }


    // one picture for the whole outing
    // make Pattern objects in the Resources
    private void TileDoc(int row, int col, RectangleF box, string stream) {
      // Each page has its own transform, so each page gets a pattern named for that matrix.
      GoPdfPageInfo info = writer.info[col,row];
      float[] matrix = info.matrix.Elements;
      string sPattern = writer.nameTilingPattern(stream, box, matrix);

      // use the pattern to fill each page with that pattern
      writer.addOperator(col, row, false, "q");
      writer.addOperator(col, row, false, "cs", "/Pattern");
      writer.addOperator(col, row, false, "scn", sPattern);
      // Fills the page's whole viewport rectangle with the pattern.
      writer.addOperator(col, row, false, "re", info.viewportBounds.X, info.viewportBounds.Y, info.viewportBounds.Width, info.viewportBounds.Height);
      writer.addOperator(col, row, false, "f Q");
    }
    private void TileDoc(RectangleF box, string stream) {
      // Page counts are read from the first page's info and used to fill every page.
      GoPdfPageInfo info = writer.info[0,0];
      for (int col = 0; col < info.columnCount; col++) {
        for (int row = 0; row < info.rowCount; row++) {
          TileDoc(row, col, box, stream);
        }
      }
    }
  }
}
