/*
 * Supplies the SVG generators for GoObject, GoShape, GoGrid, GoPort, GoBasicNode and GoIconicNode,
 * each binding itself to one Go type through TransformerType in its constructor. The GoSvgWriter
 * drives them through the transformer hooks: GenerateDefinitions writes or registers reusable
 * pieces (brushes, pens, port symbols), GenerateElement opens the wrapping elements,
 * GenerateAttributes and GenerateBody fill them, and GenerateElementFinish closes what
 * GenerateElement opened. Node generators hand each child back to the writer, so children pass
 * through their own generators in turn. The grid generator keeps a per-instance counter so each
 * clip path it writes gets its own id.
 */
using System;
using System.Drawing;
using System.Xml;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Northwoods.Go.Svg {

  /// <summary>
  /// Handles features shared by every Go object: visibility, hyperlinks, selection ids, cursors,
  /// descriptions and tooltips.
  /// </summary>
  internal class GeneratorGoObject : GoSvgGenerator {

    public GeneratorGoObject() : base() {
      TransformerType = typeof(GoObject);
    }

    /// <summary>
    /// An object that cannot be viewed is left out of the SVG entirely, with no base check added.
    /// </summary>
    public override bool SkipGeneration(Object obj) {// do NOT call base method
      GoObject o = (GoObject)obj;
      return !o.CanView();
    }

    /// <summary>
    /// When the writer reports a hyperlink, the group is nested inside an "a" element, so
    /// GenerateElementFinish must see the same GetHref result to close it again.
    /// </summary>
    public override bool GenerateElement(Object obj) {
      GoObject go = (GoObject)obj;
      string href = ((GoSvgWriter)Writer).GetHref(go);
      if (href != null) {
        WriteStartElement("a"); 
        WriteAttrVal("xlink:href", href);
      }
      WriteStartElement("g");
      return true;
    }

    /// <summary>
    /// Adds an id built from the writer's selection id and, if the writer has cursors turned on, a
    /// cursor name.
    /// </summary>
    public override void GenerateAttributes(Object obj) {
      base.GenerateAttributes(obj);
      GoObject o = (GoObject)obj;
      string id = ((GoSvgWriter)Writer).GetSelectionId(o);
      // A null or empty selection id writes no id attribute at all; otherwise the id is prefixed
      // with "I".
      if (id != null && !id.Equals("")) { // make sure useful
        WriteAttrVal("id",
                    "I"+id);
      }
      if (((GoSvgWriter)Writer).Cursors) {
        string cksel = o.GetCursorName(View);
        if (cksel != null) {
          // The cursor name is standardized only when a view is present; without one it is written
          // as GetCursorName returned it.
          if (View != null)
            cksel = View.StandardizeCursorName(cksel);
          WriteAttrVal("cursor", cksel);
        }
      }
    }

    /// <summary>
    /// Labeled parts get their text as an SVG "desc" child, and a tooltip becomes a "title" child.
    /// </summary>
    public override void GenerateBody(Object obj) {
      base.GenerateBody(obj);
      GoObject o = (GoObject)obj;
      IGoLabeledPart lab = o as IGoLabeledPart;
      if (lab != null) {
        WriteStartElement("desc");
        WriteTextBody(lab.Text);
        WriteEndElement();
      }
      string ttip = o.GetToolTip(View);
      if (ttip != null) {
        WriteStartElement("title");
        // Each CR and each LF becomes its own space, so a CRLF pair turns into two spaces.
        ttip = ttip.Replace('\r', ' ');  // titles should not contain newlines
        ttip = ttip.Replace('\n', ' ');
        WriteTextBody(ttip);
        WriteEndElement();
      }
    }

    /// <summary>
    /// Closes the "a" opened in GenerateElement, after the base finish has run.
    /// </summary>
    public override void GenerateElementFinish(Object obj) {
      base.GenerateElementFinish(obj);
      GoObject o = (GoObject)obj;
      string href = ((GoSvgWriter)Writer).GetHref(o);
      if (href != null) 
        WriteEndElement();
    }
  }

  /// <summary>
  /// Writes a GoShape as native rect or ellipse elements where the exact type allows it, and as a
  /// path otherwise, with an optional shadow copy drawn first.
  /// </summary>
  internal class GeneratorGoShape : GoSvgGenerator {

    public GeneratorGoShape()
      : base() {
      TransformerType = typeof(GoShape);
    }

    /// <summary>
    /// The shape's brush and its pen are registered as definitions before the body uses them; a pen
    /// with an empty color is skipped, matching WritePenAttributes, which writes stroke="none" for
    /// it.
    /// </summary>
    public override void GenerateDefinitions(object obj) {
      base.GenerateDefinitions(obj);
      GoShape s = (GoShape)obj;
      Brush brush = s.Brush;
      if (brush != null)
        Writer.DefineObject(brush);
      Pen pen = s.Pen;
      if (pen != null && pen.Color != Color.Empty)
        Writer.DefineObject(pen);
    }

    public override void GenerateBody(object obj) {
      base.GenerateBody(obj);
      GoShape s = (GoShape)obj;
      System.Drawing.Drawing2D.GraphicsPath path = s.MakePath();
      // A shape whose path has no points writes no body at all, not even its shadow.
      if (path == null || path.PointCount <= 0)
        return;
      String p_descr = TranslateGraphicsPath(path);

      Brush brush = null;
      Pen pen = null;
      // The shadow is a copy of the shape inside a group moved by the shadow offset, written
      // before the real shape so that the shape is painted over it.
      if  (s.Shadowed && View != null) {
        SizeF off = s.GetShadowOffset(View);
        WriteStartElement("g");
        String ash = "translate(" + XmlConvert.ToString(off.Width) + "," + XmlConvert.ToString(off.Height) + ")";
        WriteAttrVal("transform", ash);
        // A shape with only a pen gets a shadow pen and no fill; any shape with a brush gets a
        // shadow brush and no stroke.
        if (s.Brush == null && s.Pen != null) {
          pen = s.GetShadowPen(View, s.PenWidth);
        } else {
          brush = s.GetShadowBrush(View);
        }
        // Exact type comparisons are used, so a subclass of GoRectangle, GoEllipse or
        // GoRoundedRectangle falls through to the generic path.
        if (s.GetType() == typeof(GoRoundedRectangle)) {
          GoRoundedRectangle rr = (GoRoundedRectangle) s;
          SizeF corner = rr.Corner;
          // Only when all four corners are rounded can the shape be a single rect with rx/ry; any
          // other corner set needs the path outline.
          if (rr.RoundedCornerSpots == GoObject.TopLeft + GoObject.TopRight + GoObject.BottomRight + GoObject.BottomLeft) {
            WriteRectangle(pen, brush, s.Bounds, corner);
          } else {
            WritePath(pen, brush, p_descr);
          }
        } else if (s.GetType() == typeof(GoRectangle)) {
          WriteRectangle(pen, brush, s.Bounds);
        } else if (s.GetType() == typeof(GoEllipse)) {
          WriteEllipse(pen, brush, s.Bounds);
        } else {
          WritePath(pen, brush, p_descr);
        }
        WriteEndElement();
      }

      // The real shape reuses the same type dispatch as the shadow, but with the shape's own brush
      // and pen.
      brush = s.Brush;
      pen = s.Pen;
      if (s.GetType() == typeof(GoRoundedRectangle)) {
        GoRoundedRectangle rr = (GoRoundedRectangle) s;
        SizeF corner = rr.Corner;
        if (rr.RoundedCornerSpots == GoObject.TopLeft + GoObject.TopRight + GoObject.BottomRight + GoObject.BottomLeft) {
          WriteRectangle(pen, brush, s.Bounds, corner);
        } else {
          WritePath(pen, brush, p_descr);
        }
      } else if (s.GetType() == typeof(GoRectangle)) {
        WriteRectangle(pen, brush, s.Bounds);
      } else if (s.GetType() == typeof(GoEllipse)) {
        WriteEllipse(pen, brush, s.Bounds);
      } else {
        WritePath(pen, brush, p_descr);
      }
    }
  }

  /// <summary>
  /// Writes a GoGrid as a background fill, colored cells and a line, dot or cross pattern clipped
  /// to the visible region, and a border on top.
  /// </summary>
  internal class GeneratorGoGrid : GoSvgGenerator {
    private int myClipID;

    public GeneratorGoGrid()
      : base() {
      TransformerType = typeof(GoGrid);
    }

    public override void GenerateBody(object obj) {
      GoGrid grid = (GoGrid)obj;
      // A grid with no style, pen, brush or cell colors is skipped; a 1x1 color table holding only
      // Color.Empty counts as no colors.
      if (grid.Style == GoViewGridStyle.None &&
        grid.Pen == null &&
        grid.Brush == null) {
        Color[,] colors = grid.CellColors;
        int w = colors.GetUpperBound(0) + 1;
        int h = colors.GetUpperBound(1) + 1;
        if (w <= 0 || h <= 0 || (w == 1 && h == 1 && colors[0, 0] == Color.Empty))
          return;
      }
      GoSvgWriter sw = ((GoSvgWriter)Writer);
      RectangleF docbnds = sw.DocBounds;
      // Unbounded sides are first pushed out to a huge extent and then trimmed back to the
      // document bounds plus a margin.
      RectangleF infbnds = ComputeInfiniteBounds(grid, grid.Bounds);
      RectangleF bnds = ComputeFiniteBounds(grid, infbnds, docbnds);
      if (grid.Shadowed && grid.Brush != null && View != null) {
        SizeF off = grid.GetShadowOffset(View);
        float shax = off.Width;
        float shay = off.Height;
        // The shadow is drawn only as the part showing beyond the grid. With bounds (0,0,100,50)
        // and offset (5,5), the polygon runs (105,5), (105,55), (5,55), (5,50), (100,50), (100,5):
        // an L along the right and bottom edges.
        if (off.Width != 0 || off.Height != 0) {
          float x2 = bnds.X;
          float y2 = bnds.Y;
          float w2 = bnds.X + bnds.Width;
          float h2 = bnds.Y + bnds.Height;
          PointF topLeft = new PointF(x2, y2);
          PointF topRight = new PointF(w2, y2);
          PointF bottomRight = new PointF(w2, h2);
          PointF bottomLeft = new PointF(x2, h2);

          PointF shadowTopLeft = new PointF(x2 + shax, y2 + shay);
          PointF shadowTopRight = new PointF(w2 + shax, y2 + shay);
          PointF shadowBottomRight = new PointF(w2 + shax, h2 + shay);
          PointF shadowBottomLeft = new PointF(x2 + shax, h2 + shay);

          Brush shadowBrush = grid.GetShadowBrush(View);

          if (shax > 0) {
            if (shay > 0) {
              PointF[] pts = new PointF[6];
              pts[0] = shadowTopRight;
              pts[1] = shadowBottomRight;
              pts[2] = shadowBottomLeft;
              pts[3] = new PointF(x2 + shax, h2);
              pts[4] = bottomRight;
              pts[5] = new PointF(w2, y2 + shay);
              WritePolygon(null, shadowBrush, pts);
            } else if (shay < 0) {
              PointF[] pts = new PointF[6];
              pts[0] = shadowTopLeft;
              pts[1] = shadowTopRight;
              pts[2] = shadowBottomRight;
              pts[3] = new PointF(w2, h2 + shay);
              pts[4] = topRight;
              pts[5] = new PointF(x2 + shax, y2);
              WritePolygon(null, shadowBrush, pts);
            } else { // shay == 0
              // With a purely horizontal offset the visible shadow is a strip as tall as the grid
              // and as wide as the offset.
              WriteRectangle(null, shadowBrush, topRight.X, topRight.Y, shax, bnds.Height);
            }
          } else if (shax < 0) {
            if (shay > 0) {
              PointF[] pts = new PointF[6];
              pts[0] = shadowBottomRight;
              pts[1] = shadowBottomLeft;
              pts[2] = shadowTopLeft;
              pts[3] = new PointF(x2, y2 + shay);
              pts[4] = bottomLeft;
              pts[5] = new PointF(w2 + shax, h2);
              WritePolygon(null, shadowBrush, pts);
            } else if (shay < 0) {
              PointF[] pts = new PointF[6];
              pts[0] = shadowBottomLeft;
              pts[1] = shadowTopLeft;
              pts[2] = shadowTopRight;
              pts[3] = new PointF(w2 + shax, y2);
              pts[4] = topLeft;
              pts[5] = new PointF(x2, h2 + shay);
              WritePolygon(null, shadowBrush, pts);
            } else { // shay == 0
              // The width is negated because shax is negative here; the strip starts at the
              // shifted left edge.
              WriteRectangle(null, shadowBrush, shadowTopLeft.X, shadowTopLeft.Y, -shax, bnds.Height);
            }
          } else { // shax == 0
            // When both offsets are zero the outer test has already skipped the shadow, so only a
            // nonzero vertical offset reaches these strips.
            if (shay > 0) {
              WriteRectangle(null, shadowBrush, bottomLeft.X, bottomLeft.Y, bnds.Width, shay);
            } else if (shay < 0) {
              WriteRectangle(null, shadowBrush, shadowTopLeft.X, shadowTopLeft.Y, bnds.Width, -shay);
            }
          }
        }
      }
      // The background is drawn with no stroke; the border is written last, with the pen and no
      // fill, so that it sits over the cells and pattern.
      WriteRectangle(null, grid.Brush, bnds);
      RectangleF rclip = bnds;
      // When the grid does not overlap the document bounds, the clip path, cells and pattern are
      // all skipped, but the background and border are still written.
      rclip.Intersect(docbnds);
      if (rclip.Width > 0 && rclip.Height > 0) {
        WriteStartElement("clipPath");
        // myClipID increases on each use, so successive grids written by this generator get
        // distinct clip ids.
        String id = "GoGrid" + XmlConvert.ToString(myClipID++);
        WriteAttrVal("id", id);
        WriteStartElement("rect");
        WriteAttrVal("x", rclip.X);
        WriteAttrVal("y", rclip.Y);
        WriteAttrVal("width", rclip.Width);
        WriteAttrVal("height", rclip.Height);
        WriteEndElement(); // rect
        WriteEndElement(); // clipPath
        WriteStartElement("g");
        WriteAttrVal("clip-path", "url(#" + id + ")");
        FillGrid(grid, bnds);
        switch (grid.Style) {
          case GoViewGridStyle.Line:
          case GoViewGridStyle.HorizontalLine:
          case GoViewGridStyle.VerticalLine:
            GenerateGridLines(grid, bnds);
            break;
          case GoViewGridStyle.Dot:
            GenerateGridDots(grid, bnds);
            break;
          case GoViewGridStyle.Cross:
            GenerateGridCrosses(grid, new SizeF(6, 6), bnds);
            break;
          case GoViewGridStyle.None:
            break;
        }
        WriteEndElement(); // g
      }
      WriteRectangle(grid.Pen, null, bnds);
    }

    /// <summary>
    /// Clamps the grid to the document bounds widened by 100 units on every side, so the pattern
    /// runs a little past the visible edge.
    /// </summary>
    private RectangleF ComputeFiniteBounds(GoGrid grid, RectangleF infRect, RectangleF viewRect) {
      RectangleF viewSlop = viewRect;
      viewSlop.Inflate(100, 100);
      RectangleF r = infRect;
      r.Intersect(viewSlop);
      return r;
    }
    /// <summary>
    /// A left, top-left or bottom-left spot keeps the right edge and moves the left edge out by
    /// HUGE. For example, (10,20,30,40) with TopLeft unbounded becomes X = 40 - HUGE and Y = 60 -
    /// HUGE, each with extent HUGE.
    /// </summary>
    private RectangleF ComputeInfiniteBounds(GoGrid grid, RectangleF rect) {
      if (!grid.IsUnbounded)
        return rect;
      const float HUGE = 9.999e7f;
      int spots = grid.UnboundedSpots;
      if ((spots & (GoObject.MiddleLeft + GoObject.TopLeft + GoObject.BottomLeft)) != 0) {
        // if the RIGHT is defined, the rect is HUGE wide. 
        rect.X = (rect.X + rect.Width) - HUGE;
        rect.Width = HUGE;
      }
      if ((spots & (GoObject.MiddleTop + GoObject.TopLeft + GoObject.TopRight)) != 0) {
        // If the BOTTOM is defined, the rect is HUGE tall
        rect.Y = (rect.Y + rect.Height) - HUGE;
        rect.Height = HUGE;
      }
      // Unbounded right or bottom sides grow the width or height, keeping the left or top edge
      // fixed.
      if ((spots & (GoObject.MiddleRight + GoObject.TopRight + GoObject.BottomRight)) != 0) {
        rect.Width += HUGE;
      }
      if ((spots & (GoObject.MiddleBottom + GoObject.BottomLeft + GoObject.BottomRight)) != 0) {
        rect.Height += HUGE;
      }
      return rect;
    }
    /// <summary>
    /// Snaps a point to the nearest grid intersection, using the grid origin shifted by offx and
    /// offy. With origin 0 and cell size 10, x = 17 gives 10 + 10 - 17 = 3 &lt; 5, so 20; x = 13
    /// gives 7, so 10.
    /// </summary>
    private PointF FindNearestInfiniteGridPoint(GoGrid grid, PointF p, Single offx, Single offy) {
      float x = p.X;
      float y = p.Y;
      PointF origin = grid.Origin;
      float orox = origin.X + offx;
      float oroy = origin.Y + offy;
      SizeF cs = grid.CellSize;
      float cw = cs.Width;
      float ch = cs.Height;
      float floorx = (float)Math.Floor((x - orox) / cw) * cw + orox;
      float floory = (float)Math.Floor((y - oroy) / ch) * ch + oroy;
      float nearx = floorx;
      if ((floorx + cw - x) < cw / 2)
        nearx = floorx + cw;
      float neary = floory;
      if ((floory + ch - y) < ch / 2)
        neary = floory + ch;
      return new PointF(nearx, neary);
    }

    /// <summary>
    /// Paints one rectangle for each cell whose color is not empty, cycling through the CellColors
    /// table in both directions as a repeating tile.
    /// </summary>
    public virtual void FillGrid(GoGrid grid, RectangleF clipRect) {
      SizeF csz = grid.CellSize;
      float cellw = csz.Width;
      float cellh = grid.CellSize.Height;
      // The range is widened by one cell on each side before snapping, so partly visible cells at
      // the edges are still covered.
      float x0 = clipRect.X - cellw;
      float y0 = clipRect.Y - cellh;
      float x1 = clipRect.X + clipRect.Width + cellw;
      float y1 = clipRect.Y + clipRect.Height + cellh;
      PointF nWorld = FindNearestInfiniteGridPoint(grid, new PointF(x0, y0), 0f, 0f);
      PointF pWorld = FindNearestInfiniteGridPoint(grid, new PointF(x1, y1), 0f, 0f);
      Color[,] colors = grid.CellColors;
      int clrw = colors.GetUpperBound(0) + 1;
      int clrh = colors.GetUpperBound(1) + 1;
      if (clrw > 0 && clrh > 0) {
        // The tile index comes from the cell count since the origin, reduced modulo the table
        // size. Cells left of or above the origin give negative remainders, which are wrapped:
        // with 3 columns, -4 % 3 = -1 becomes 2.
        int clrx = (int)((nWorld.X - grid.Origin.X) / cellw) % clrw;
        int clry = (int)((nWorld.Y - grid.Origin.Y) / cellh) % clrh;
        if (clrx < 0)
          clrx += clrw;
        if (clry < 0)
          clry += clrh;

        // The starting column is saved so that each row restarts at the same tile column while the
        // row index advances.
        int savecol = clrx;
        // A single brush is reused and given each cell's color just before its rectangle is
        // written.
        SolidBrush sb = new SolidBrush(Color.Black);
        for (float ly = nWorld.Y; ly < pWorld.Y; ly += cellh) {
          for (float lx = nWorld.X; lx < pWorld.X; lx += cellw) {
            Color c = colors[clrx, clry];
            // A cell is written if it touches the clip rectangle at all, edges included; empty
            // colors still advance the tile index.
            if (c != Color.Empty &&
                lx + cellw >= clipRect.X && lx <= clipRect.X + clipRect.Width &&
                ly + cellh >= clipRect.Y && ly <= clipRect.Y + clipRect.Height) {
              sb.Color = c;
              WriteRectangle(null, sb, lx, ly, cellw, cellh);
            }
            clrx++;
            if (clrx >= clrw)
              clrx = 0;
          }
          clrx = savecol;
          clry++;
          if (clry >= clrh)
            clry = 0;
        }
        sb.Dispose();
      }
    }
    /// <summary>
    /// Writes full-length lines across the clip rectangle at every grid column and row, skipping
    /// vertical lines for HorizontalLine style and horizontal lines for VerticalLine style.
    /// </summary>
    public virtual void GenerateGridLines(GoGrid grid, RectangleF clipRect) {
      SizeF csz = grid.CellSize;
      float cellw = csz.Width;
      float cellh = csz.Height;
      Color color = grid.LineColor;
      float lineWidth = grid.LineWidth;
      System.Drawing.Drawing2D.DashStyle dashStyle = grid.LineDashStyle;

      Pen p = new Pen(color, lineWidth);
      p.DashStyle = dashStyle;
      float x0 = clipRect.X - cellw;
      float y0 = clipRect.Y - cellh;
      float x1 = clipRect.X + clipRect.Width + cellw;
      float y1 = clipRect.Y + clipRect.Height + cellh;
      PointF nWorld = FindNearestInfiniteGridPoint(grid, new PointF(x0, y0), 0f, 0f);
      PointF pWorld = FindNearestInfiniteGridPoint(grid, new PointF(x1, y1), 0f, 0f);
      // The stroke is set once on the enclosing group and inherited by each line, so the
      // individual lines carry no paint attributes.
      WriteStartElement("g");
      WriteBrushAttributes(null);
      WritePenAttributes(p);
      if (grid.Style != GoViewGridStyle.HorizontalLine) {
        for (float lx = nWorld.X; lx < pWorld.X; lx += cellw) {
          if (lx >= clipRect.X && lx <= clipRect.X + clipRect.Width) {
            WriteStartElement("line");
            WriteAttrVal("x1", lx);
            WriteAttrVal("y1", clipRect.Y);
            WriteAttrVal("x2", lx);
            WriteAttrVal("y2", clipRect.Y + clipRect.Height);
            WriteEndElement();
          }
        }
      }
      if (grid.Style != GoViewGridStyle.VerticalLine) {
        for (float ly = nWorld.Y; ly < pWorld.Y; ly += cellh) {
          if (ly >= clipRect.Y && ly <= clipRect.Y + clipRect.Height) {
            WriteStartElement("line");
            WriteAttrVal("x1", clipRect.X);
            WriteAttrVal("y1", ly);
            WriteAttrVal("x2", clipRect.X + clipRect.Width);
            WriteAttrVal("y2", ly);
            WriteEndElement();
          }
        }
      }
      WriteEndElement(); // g
      p.Dispose();
    }
    /// <summary>
    /// Draws each grid point as a short horizontal line whose length is the line width.
    /// </summary>
    public virtual void GenerateGridDots(GoGrid grid, RectangleF clipRect) {
      SizeF csz = grid.CellSize;
      float cellw = csz.Width;
      float cellh = csz.Height;
      Color color = grid.LineColor;
      float lineWidth = grid.LineWidth;

      Pen p = new Pen(color, lineWidth);

      float x0 = clipRect.X - cellw;
      float y0 = clipRect.Y - cellh;
      float x1 = clipRect.X + clipRect.Width + cellw;
      float y1 = clipRect.Y + clipRect.Height + cellh;
      PointF nWorld = FindNearestInfiniteGridPoint(grid, new PointF(x0, y0), 0f, 0f);
      PointF pWorld = FindNearestInfiniteGridPoint(grid, new PointF(x1, y1), 0f, 0f);
      // With no positive line width, each dot is one device pixel long at the current scale, for
      // example 0.5 units at DocScale 2. The pen was already created with the original width.
      if (lineWidth <= 0 && View != null)
        lineWidth = 1 / View.DocScale;
      WriteStartElement("g");
      WriteBrushAttributes(null);
      WritePenAttributes(p);
      for (float lx = nWorld.X; lx < pWorld.X; lx += cellw) {
        for (float ly = nWorld.Y; ly < pWorld.Y; ly += cellh) {
          if (lx >= clipRect.X && lx <= clipRect.X + clipRect.Width &&
              ly >= clipRect.Y && ly <= clipRect.Y + clipRect.Height) {
            WriteStartElement("line");
            WriteAttrVal("x1", lx - lineWidth / 2f);
            WriteAttrVal("y1", ly);
            WriteAttrVal("x2", lx + lineWidth / 2f);
            WriteAttrVal("y2", ly);
            WriteEndElement(); // DrawLine
          }
        }
      }
      WriteEndElement(); // g
      p.Dispose();
    }
    /// <summary>
    /// Draws a cross centered on each grid point inside the clip rectangle, with a vertical arm of
    /// cross.Height and a horizontal arm of cross.Width; an arm of zero length is left out.
    /// </summary>
    public virtual void GenerateGridCrosses(GoGrid grid, SizeF cross, RectangleF clipRect) {
      SizeF csz = grid.CellSize;
      float cellw = csz.Width;
      float cellh = csz.Height;
      Color color = grid.LineColor;
      float lineWidth = grid.LineWidth;

      Pen p = new Pen(color, lineWidth);
      float x0 = clipRect.X - cellw;
      float y0 = clipRect.Y - cellh;
      float x1 = clipRect.X + clipRect.Width + cellw;
      float y1 = clipRect.Y + clipRect.Height + cellh;
      PointF nWorld = FindNearestInfiniteGridPoint(grid, new PointF(x0, y0), 0f, 0f);
      PointF pWorld = FindNearestInfiniteGridPoint(grid, new PointF(x1, y1), 0f, 0f);

      WriteStartElement("g");
      WriteBrushAttributes(null);
      WritePenAttributes(p);
      for (float lx = nWorld.X; lx < pWorld.X; lx += cellw) {
        for (float ly = nWorld.Y; ly < pWorld.Y; ly += cellh) {
          if (cross.Height > 0 &&
              lx >= clipRect.X && lx <= clipRect.X + clipRect.Width &&
              ly >= clipRect.Y && ly <= clipRect.Y + clipRect.Height) {
            WriteStartElement("line");
            WriteAttrVal("x1", lx);
            WriteAttrVal("y1", ly - cross.Height / 2f);
            WriteAttrVal("x2", lx);
            WriteAttrVal("y2", ly + cross.Height / 2f);
            WriteEndElement(); // DrawLine
          }
          if (cross.Width > 0 &&
              lx >= clipRect.X && lx <= clipRect.X + clipRect.Width &&
              ly >= clipRect.Y && ly <= clipRect.Y + clipRect.Height) {
            WriteStartElement("line");
            WriteAttrVal("x1", lx - cross.Width / 2f);
            WriteAttrVal("y1", ly);
            WriteAttrVal("x2", lx + cross.Width / 2f);
            WriteAttrVal("y2", ly);
            WriteEndElement(); //DrawLine
          }
        }
      }
      WriteEndElement(); // g
      p.Dispose();
    }
  }

  /// <summary>
  /// Writes ports, drawing a port that uses a free-standing object as a scaled reference to a
  /// shared symbol.
  /// </summary>
  internal class GeneratorGoPort : GoSvgGenerator {

    public GeneratorGoPort()
      : base() {
      TransformerType = typeof(GoPort);
    }

    /// <summary>
    /// A port with no visual style is still written if it has a cursor, so the cursor stays active
    /// in the SVG.
    /// </summary>
    public override bool SkipGeneration(Object obj) {
      GoPort p = ((GoPort)obj);
      return ((p.Style == GoPortStyle.None &&
              p.GetCursorName(View) == null) ||
              base.SkipGeneration(obj));
    }

    public override void GenerateDefinitions(object obj) {
      base.GenerateDefinitions(obj);
      GoPort port = (GoPort)obj;
      // Only port objects that are not in any layer become shared symbols.
      if (port != null && port.Style == GoPortStyle.Object &&
          port.PortObject != null &&
          port.PortObject.Layer == null) {
        GoObject o = port.PortObject;
        // Shared lookup compares whole objects, so the position is reset to the origin to let
        // ports with equal objects share one symbol. This moves the port object itself.
        o.Position = new PointF(0, 0);  // otherwise each one is a different Symbol!
        String id = Writer.FindShared(o);
        // print the object only once
        if (id == null) {
          id = Writer.MakeShared(o);
          WriteStartElement("symbol");
          WriteAttrVal("id", "S" + id);
          // The viewBox covers the object's own size from the origin, so a "use" with any width
          // and height scales the whole symbol to fit.
          WriteAttrVal("viewBox", "0 0 " + XmlConvert.ToString(o.Width) + " " + XmlConvert.ToString(o.Height));
          WriteAttrVal("preserveAspectRatio", "none");
          Writer.GenerateObject(o);
          WriteEndElement();
        }
      }
    }
    /// <summary>
    /// Places the shared symbol over the port's bounds; with preserveAspectRatio="none" it is
    /// stretched to fill them exactly.
    /// </summary>
    public override void GenerateBody(object obj) {
      GoPort port =((GoPort)obj);
      GoObject o = port.PortObject;
      base.GenerateBody(obj);
      if (port.Style == GoPortStyle.Object &&
          o != null && o.Layer == null) {
        RectangleF r = port.Bounds;
        String id = Writer.FindShared(o);
        WriteStartElement("use");
        WriteAttrVal("x", r.X);
        WriteAttrVal("y", r.Y);
        WriteAttrVal("width", r.Width);
        WriteAttrVal("height", r.Height);
        // When no shared id is found, the "use" element is still written, but without an href.
        if (id != null) {
          WriteAttrVal("xlink:href", "#S" + id);
        }
        WriteEndElement(); // use
      }
    }
  }

  /// <summary>
  /// Emits a basic node by handing its shape, port and label to the writer in that order, so later
  /// children paint over earlier ones.
  /// </summary>
  internal class GeneratorGoBasicNode : GoSvgGenerator {
    public GeneratorGoBasicNode()
      : base() {
      TransformerType = typeof(GoBasicNode);
    }
    public override void GenerateDefinitions(object obj) {
      base.GenerateDefinitions(obj);
      GoBasicNode node = (GoBasicNode)obj;
      Writer.DefineObject(node.Shape);
      Writer.DefineObject(node.Port);
      Writer.DefineObject(node.Label);
    }
    public override void GenerateBody(object obj) {
      base.GenerateBody(obj);
      GoBasicNode node = (GoBasicNode)obj;
      Writer.GenerateObject(node.Shape);
      Writer.GenerateObject(node.Port);
      Writer.GenerateObject(node.Label);
    }
  }

  /// <summary>
  /// Emits an iconic node as icon, then label, then port, so the port is painted over the label and
  /// the label over the icon.
  /// </summary>
  internal class GeneratorGoIconicNode : GoSvgGenerator {
    public GeneratorGoIconicNode()
      : base() {
      TransformerType = typeof(GoIconicNode);
    }
    public override void GenerateDefinitions(object obj) {
      base.GenerateDefinitions(obj);
      GoIconicNode node = (GoIconicNode)obj;
      Writer.DefineObject(node.Icon);
      Writer.DefineObject(node.Label);
      Writer.DefineObject(node.Port);
    }
    public override void GenerateBody(object obj) {
      base.GenerateBody(obj);
      GoIconicNode node = (GoIconicNode)obj;
      Writer.GenerateObject(node.Icon);
      Writer.GenerateObject(node.Label);
      Writer.GenerateObject(node.Port);
    }
  }
} // Northwoods.Go.Svg space
