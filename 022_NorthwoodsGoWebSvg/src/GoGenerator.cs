using System;
using System.Drawing;
using System.Xml;
using Northwoods.GoWeb;
using Northwoods.GoWeb.Xml;

namespace Northwoods.GoWeb.Svg {

/// <summary>
/// This transformer class will generate SVG XML.
/// It uses the base functionality of the GoXmlTransformer,
/// as well as its own XML elements and attributes.
/// </summary>
public class GoSvgGenerator : GoXmlTransformer {
  /// <summary>
  /// Constructs a transformer that
  /// generates SVG XML.
  /// </summary>
  public GoSvgGenerator() {}

  //================================================================
  /// <summary>
  /// Get the GoView that is currently generating itself.
  /// </summary>
  public GoView View { get { return ((GoSvgWriter) this.Writer).View; } }

  /// <summary>
  /// Generate a line between two points.
  /// </summary>
	public virtual void WriteLine(Pen p, PointF a, PointF b) {
    WriteStartElement("line");
    WriteBrushAttributes(null);
    WritePenAttributes(p);
    WriteAttrVal("x1", a.X);
    WriteAttrVal("y1", a.Y);
    WriteAttrVal("x2", b.X);
    WriteAttrVal("y2", b.Y);
    WriteEndElement();
  }
	/// <summary>
  /// This overload is the same as <see cref="WriteLine(Pen,PointF,PointF)"/>.
  /// </summary>
	public void WriteLine(Pen p, float ax, float ay, float bx, float by) {
    WriteLine(p, new PointF(ax, ay), new PointF(bx, by));
  }

	/// <summary>
  /// Generate a polyline consisting of specified points.
  /// </summary>
	public virtual void WriteLines(Pen p, PointF[] v) {
    WriteStartElement("polyline");
    WriteBrushAttributes(null);
    WritePenAttributes(p);
    string val = "";
    for (int i = 0; i < v.Length; i++) {
      PointF pp = v[i];
      val += XmlConvert.ToString(pp.X)+","+XmlConvert.ToString(pp.Y)+" ";
    }
    WriteAttrVal("points", val);
    WriteEndElement();
  }

	/// <summary>
  /// Generate a rectangle with the specified pen and brush for drawing.
  /// </summary>
	public virtual void WriteRectangle(Pen p, Brush b,
                                     RectangleF r, SizeF corner) {
    WriteStartElement("rect");
    WriteBrushAttributes(b);
    WritePenAttributes(p);
    WriteAttrVal("x", r.X);
    WriteAttrVal("y", r.Y);
    WriteAttrVal("width", r.Width);
    WriteAttrVal("height", r.Height);
    if (corner.Width > 0 && corner.Height > 0) {
      WriteAttrVal("rx", corner.Width);
      WriteAttrVal("ry", corner.Height);
    }
    WriteEndElement();
  }
	/// <summary>
  /// This overload is the same as <see cref="WriteRectangle(Pen,Brush,RectangleF,SizeF)"/>,
  /// but with a default corner that is plain.
  /// </summary>
	public void WriteRectangle(Pen p, Brush b, RectangleF r) {
    WriteRectangle(p, b, r, new SizeF(0, 0));
  }
	/// <summary>
  /// This overload is the same as <see cref="WriteRectangle(Pen,Brush,RectangleF,SizeF)"/>,
  /// but with the position and size specified by individual parameters.
  /// </summary>
	public void WriteRectangle(Pen p, Brush b, float x, float y, float w, float h) {
    WriteRectangle(p, b, new RectangleF(x, y, w, h), new SizeF(0, 0));
  }

	/// <summary>
  /// Generate an ellipse within the specified bounding rectangle
  /// using the pen and brush for drawing.
  /// </summary>
	public virtual void WriteEllipse(Pen p, Brush b, RectangleF r) {
    WriteStartElement("ellipse");
    WriteBrushAttributes(b);
    WritePenAttributes(p);
    WriteAttrVal("cx", (r.X+r.Width/2));
    WriteAttrVal("cy", (r.Y+r.Height/2));
    WriteAttrVal("rx", (r.Width/2));
    WriteAttrVal("ry", (r.Height/2));
    WriteEndElement();
  }

	/// <summary>
  /// Generate the specified polygon with the pen and brush for drawing.
  /// </summary>
	public virtual void WritePolygon(Pen p, Brush b, PointF[] poly) {
    // At least two points are needed; fewer produces no element.
    if (poly == null || poly.Length < 2) return;
    string d = "M" + XmlConvert.ToString(poly[0].X)+" "
                   + XmlConvert.ToString(poly[0].Y)+" ";
    for (int i = 1; i < poly.Length; i++) {
      PointF p2 = poly[i];
      d += "L"+XmlConvert.ToString(p2.X)+" "
              +XmlConvert.ToString(p2.Y)+" ";
    }
    d += "Z";
    WritePath(p, b, d);
  }

	/// <summary>
  /// Generate the specified path with the pen and brush for drawing.
  /// The path description is in SVG syntax.
  /// </summary>
	public virtual void WritePath(Pen p, Brush b, String pathdesc) {
    WriteStartElement("path");
    WriteBrushAttributes(b);
    WritePenAttributes(p);
    WriteAttrVal("d", pathdesc);
    WriteEndElement();
  }

  //================================================================

  /// <summary>
  /// Produces the XML attributes pertaining to a brush.
  /// </summary>
	public virtual void WriteBrushAttributes(Brush b) {
    if (b != null) Writer.InvokeGenerateAttributes(b.GetType(), b);
    else WriteAttrVal("fill", "none");
  }

  /// <summary>
  /// Produces the XML attributes pertaining to a pen.
  /// </summary>
	public virtual void WritePenAttributes(Pen p) {
    // A pen whose color is Color.Empty counts as no pen, matching the check in
    // GeneratorGoShape.GenerateDefinitions.
    if (p != null && p.Color != Color.Empty)
      Writer.InvokeGenerateAttributes(p.GetType(), p);
    else WriteAttrVal("stroke", "none");
  }

  //================================================================

  /// <summary>
  /// Converts the specified Color into a string describing it,
  /// not including the alpha values.
  /// </summary>
	public virtual string TranslateColor(Color c) {
    return "rgb("+XmlConvert.ToString(c.R)+","
                 +XmlConvert.ToString(c.G)+","
                 +XmlConvert.ToString(c.B)+")";
  }

  /// <summary>
  /// Converts the A values of the specified Color
  /// to an alpha (opacity) fraction.
  /// </summary>
	public virtual string TranslateAlpha(Color c) {
    // Opacity is the alpha as a fraction of 255; an alpha of 128 gives about 0.502.
    return XmlConvert.ToString((float)c.A/255F);
  }

  /// <summary>
  /// Converts the specified GraphicsPath into an XML string.
  /// No checking is done for overlapping parts or subpaths.
  /// </summary>
	public virtual string TranslateGraphicsPath(System.Drawing.Drawing2D.GraphicsPath path) {
    string result = "";
    try {
      PointF[] pp = path.PathPoints;
      byte[] pt = path.PathTypes;
      string lastop = "";
      for (int i = 0; i < Math.Min(pp.Length, pt.Length); i++) {
        string op = "M";
        int type = pt[i];
        bool isclosed = false;
        // The close flag is a separate bit on the point type; it is stripped so the switch below
        // sees only the point kind, and a "Z" is appended after this point's coordinates.
        if ((type & (int)System.Drawing.Drawing2D.PathPointType.CloseSubpath) != 0) {
          isclosed = true;
          type &= 127;
        }
        // The type mask also drops the marker and dash-mode flag bits. Any kind other than start,
        // line or Bezier is written as "?n?", which leaves the resulting path text unparseable
        // rather than silently wrong.
        switch (type & (int)System.Drawing.Drawing2D.PathPointType.PathTypeMask) {
        case (int)System.Drawing.Drawing2D.PathPointType.Start: op = "M"; break;
        case (int)System.Drawing.Drawing2D.PathPointType.Line: op = "L"; break;
        case (int)System.Drawing.Drawing2D.PathPointType.Bezier: op = "C"; break;
        default: op = "?"+XmlConvert.ToString(type)+"?"; break;
        }
        // The operator letter is written only when it changes, relying on SVG's implicit
        // repetition. Three Bezier control points in a row become "C x y x y x y", which is why
        // every point is written one at a time.
        if (op != lastop) { result += op; lastop = op; }
        result += XmlConvert.ToString(pp[i].X) + " " + XmlConvert.ToString(pp[i].Y) + " ";
        if (isclosed) result += "Z ";
      }
    } catch (Exception) {}
    return result;
  }

}

//===================================================================

/// <summary>
/// Generate XML for a standard (not overridden) GoObject.
/// </summary>
class GeneratorGoObject : GoSvgGenerator {
  /// <summary>
  /// Constructs a generator used for a GoObject, <see cref="GoObject"/>.
  /// </summary>
  public GeneratorGoObject() {
    TransformerType = typeof(Northwoods.GoWeb.GoObject);
  }

  /// <summary>
  /// Don't generate anything for an object if it isn't visible in this particular view.
  /// </summary>
  public override bool SkipGeneration(object obj) {
    return !((GoObject)obj).CanView();
  }

  /// <summary>
  /// Before constructing the element,
  /// check whether this object has an associated hyperlink.
  /// If so, generate an enclosing &lt;a href&gt; tag.
  /// </summary>
	public override bool GenerateElement(object obj) {
    GoObject o = (GoObject)obj;
    // The href is looked up again in GenerateElementFinish; both calls must agree, or the opening
    // and closing anchor tags will not match.
    string href = ((GoSvgWriter)Writer).GetHref(o);
    if (href != null) {
      WriteStartElement("a");
      WriteAttrVal("xlink:href", href);
    }
    WriteStartElement("g");
    return true;
  }

  /// <summary>
  /// Generate the generic attributes defined by GoObject.</summary>
	public override void GenerateAttributes(object obj) {
    base.GenerateAttributes(obj);
    GoObject o = (GoObject)obj;
    string id = ((GoSvgWriter)Writer).GetSelectionId(o);
    if (id != null && id != "")
      WriteAttrVal("id", "I"+id);
    if (((GoSvgWriter)Writer).Cursors) {
      string cursorName = o.GetCursorName(View);
      if (cursorName != null) {
        if (View != null)
          cursorName = View.StandardizeCursorName(cursorName);
        WriteAttrVal("cursor", cursorName);
      }
    }
  }

  /// <summary>
  /// Generate generic sub-elements defined by GoObject.
  /// These include elements within which to put the graphical description of
  /// the object, as well as text that is useful as a description.
  /// </summary>
  public override void GenerateBody(object obj) {
    base.GenerateBody(obj);
    GoObject o = (GoObject)obj;
    IGoLabeledPart gobj = o as IGoLabeledPart;
    if (gobj != null) {
      WriteStartElement("desc");
      WriteTextBody(gobj.Text);
      WriteEndElement();
    }
    string tooltip = o.GetToolTip(View);
    if (tooltip != null) {
      WriteStartElement("title");
      // Line breaks are turned into spaces so the tooltip stays a single line.
      tooltip = tooltip.Replace('\r', ' ');
      tooltip = tooltip.Replace('\n', ' ');
      WriteTextBody(tooltip);
      WriteEndElement();
    }
  }

  /// <summary>
  /// After constructing the element,
  /// check whether this object has an associated hyperlink.
  /// If so, generate an enclosing matching &lt;/a&gt; tag.
  /// </summary>
	public override void GenerateElementFinish(object obj) {
    base.GenerateElementFinish(obj);
    GoObject o = (GoObject)obj;
    string href = ((GoSvgWriter)Writer).GetHref(o);
    if (href != null) {
      WriteEndElement();
    }
  }

}


//===================================================================

class GeneratorGoShape : GoSvgGenerator {
  public GeneratorGoShape() {
    TransformerType = typeof(GoShape);
  }

  public override void GenerateDefinitions(object obj) {
    base.GenerateDefinitions(obj);
    GoShape shape = (GoShape)obj;
    Brush b = shape.Brush;
    if (b != null)
      Writer.DefineObject(b);
    Pen p = shape.Pen;
    if (p != null && p.Color != Color.Empty)
      Writer.DefineObject(p);
  }
  
  public override void GenerateBody(object obj) {
    base.GenerateBody(obj);
    GoShape shape = (GoShape)obj;
    System.Drawing.Drawing2D.GraphicsPath fig = shape.MakePath();
    if (fig == null || fig.PointCount <= 0) return;
    string desc = TranslateGraphicsPath(fig);
    Brush b = null;
    Pen p = null;
    // draw a shadow first, if it is wanted
    if (shape.Shadowed && View != null) {
      SizeF sha = shape.GetShadowOffset(View);
      WriteStartElement("g");
      string tr = "translate("+XmlConvert.ToString(sha.Width)+","+XmlConvert.ToString(sha.Height)+")";
      WriteAttrVal("transform", tr);
      // An unfilled shape with an outline casts an outline shadow; in every other case the shadow
      // is filled with the shadow brush and has no stroke.
      if (shape.Brush == null && shape.Pen != null) {
        p = shape.GetShadowPen(View, shape.PenWidth);
      } else {
        b = shape.GetShadowBrush(View);
      }
      // Exact type checks are used so subclasses, which may draw a different figure, fall back to
      // the general path from MakePath.
      if (shape.GetType() == typeof(GoRoundedRectangle)) {
        GoRoundedRectangle round = (GoRoundedRectangle)shape;
        SizeF cor = round.Corner;
        // Only when all rounded corner spots are requested can the SVG rect with rx and ry stand
        // for the shape; otherwise the full path is used.
        if (round.RoundedCornerSpots == 30) {
          WriteRectangle(p, b, shape.Bounds, cor);
        } else {
          WritePath(p, b, desc);
        }
      } else if (shape.GetType() == typeof(GoRectangle)) {
        WriteRectangle(p, b, shape.Bounds);
      } else if (shape.GetType() == typeof(GoEllipse)) {
        WriteEllipse(p, b, shape.Bounds);
      } else {
        WritePath(p, b, desc);
      }
      WriteEndElement();
    }
    // and then draw normally
    b = shape.Brush;
    p = shape.Pen;
    if (shape.GetType() == typeof(GoRoundedRectangle)) {
      GoRoundedRectangle round = (GoRoundedRectangle)shape;
      SizeF cor = round.Corner;
      if (round.RoundedCornerSpots == 30) {
        WriteRectangle(p, b, shape.Bounds, cor);
      } else {
        WritePath(p, b, desc);
      }
    } else if (shape.GetType() == typeof(GoRectangle)) {
      WriteRectangle(p, b, shape.Bounds);
    } else if (shape.GetType() == typeof(GoEllipse)) {
      WriteEllipse(p, b, shape.Bounds);
    } else {
      WritePath(p, b, desc);
    }
  }
}


//===================================================================

class GeneratorGoGrid : GoSvgGenerator {
  public GeneratorGoGrid() {
    TransformerType = typeof(GoGrid);
  }

  public override void GenerateBody(object obj) {
    GoGrid grid = (GoGrid)obj;
    // A grid with no style, pen or brush is skipped entirely when its cell colors are empty or a
    // single Color.Empty cell, since it would draw nothing.
    if (grid.Style == GoViewGridStyle.None && grid.Pen == null && grid.Brush == null) {
      Color[,] clr = grid.CellColors;
      int colw = clr.GetUpperBound(0)+1;
      int colh = clr.GetUpperBound(1)+1;
      if (colw <= 0 || colh <= 0 || (colw == 1 && colh == 1 && clr[0,0] == Color.Empty))
        return;
    }
    RectangleF vr = ((GoSvgWriter)Writer).DocBounds;
    // compute nearly infinite bounds of the grid
    RectangleF bounds = ComputeInfiniteBounds(grid, grid.Bounds);
    // compute limited bounds for the grid
    RectangleF cr = ComputeFiniteBounds(grid, bounds, vr);
    // draw a shadow first, if wanted
    if (grid.Shadowed && grid.Brush != null && View != null) {
      SizeF sha = grid.GetShadowOffset(View);
      float offx = sha.Width;
      float offy = sha.Height;
      if (sha.Width != 0 || sha.Height != 0) {
        float crl = cr.X, crt = cr.Y;
        float crr = cr.X + cr.Width, crb = cr.Y + cr.Height;
        PointF a = new PointF(crl, crt), b = new PointF(crr, crt),
               c = new PointF(crr, crb), d = new PointF(crl, crb),
               aa = new PointF(crl+offx, crt+offy),
               bb = new PointF(crr+offx, crt+offy),
               cc = new PointF(crr+offx, crb+offy),
               dd = new PointF(crl+offx, crb+offy);
        Brush shaBrush = grid.GetShadowBrush(View);
        // Each sign combination picks the six corners of the visible band. With offsets (5,5) on a
        // 100 by 50 grid at 0,0, the polygon runs (105,5), (105,55), (5,55), (5,50), (100,50),
        // (100,5).
        if (offx > 0) {
          if (offy > 0) {
            PointF[] pts = new PointF[] { bb, cc, dd, new PointF(crl+offx, crb), c, new PointF(crr, crt+offy) };
            WritePolygon(null, shaBrush, pts);
          } else if (offy < 0) {
            PointF[] pts = new PointF[] { aa, bb, cc, new PointF(crr, crb+offy), b, new PointF(crl+offx, crt) };
            WritePolygon(null, shaBrush, pts);
          } else {
            WriteRectangle(null, shaBrush, b.X, b.Y, offx, cr.Height);
          }
        } else if (offx < 0) {
          if (offy > 0) {
            PointF[] pts = new PointF[] { cc, dd, aa, new PointF(crl, crt+offy), d, new PointF(crr+offx, crb) };
            WritePolygon(null, shaBrush, pts);
          } else if (offy < 0) {
            PointF[] pts = new PointF[] { dd, aa, bb, new PointF(crr+offx, crt), a, new PointF(crl, crb+offy) };
            WritePolygon(null, shaBrush, pts);
          } else {
            WriteRectangle(null, shaBrush, aa.X, aa.Y, -offx, cr.Height);
          }
        } else {
          if (offy > 0) {
            WriteRectangle(null, shaBrush, d.X, d.Y, cr.Width, offy);
          } else if (offy < 0) {
            WriteRectangle(null, shaBrush, aa.X, aa.Y, cr.Width, -offy);
          }
        }
      }
    }
    // fill in the background
    WriteRectangle(null, grid.Brush, cr);
    // clip the visible part of the grid;
    // for a nearly infinite grid or at a high zoom level,
    // this will avoid generating a huge grid that nobody can see
    RectangleF vis = cr;
    vis.Intersect(vr);
    if (vis.Width > 0 && vis.Height > 0) {
      WriteStartElement("clipPath");
      // The counter keeps clip ids distinct among grids written by this generator instance,
      // because every clipPath id in a document must differ.
      string clipname = "GoGrid"+XmlConvert.ToString(myClipID++);
      WriteAttrVal("id", clipname);
      WriteStartElement("rect");
      WriteAttrVal("x", vis.X);
      WriteAttrVal("y", vis.Y);
      WriteAttrVal("width", vis.Width);
      WriteAttrVal("height", vis.Height);
      WriteEndElement();
      WriteEndElement();
      WriteStartElement("g");
      WriteAttrVal("clip-path", "url(#"+clipname+")");

      // draw background colors of cells
      FillGrid(grid, cr);
  
      // then draw the grid lines
      switch (grid.Style) {
        case GoViewGridStyle.Lines: case GoViewGridStyle.LinesVertical: case GoViewGridStyle.LinesHorizontal:
          GenerateGridLines(grid, cr);
          break;
        case GoViewGridStyle.Dots:
          GenerateGridDots(grid, cr);
          break;
        case GoViewGridStyle.Crosses:
          GenerateGridCrosses(grid, new SizeF(6, 6), cr);
          break;
        case GoViewGridStyle.None:
          break;
      }

      WriteEndElement();
    }
    // outline it properly
    WriteRectangle(grid.Pen, null, cr);
  }

  //------- utility implementation functions

  private RectangleF ComputeFiniteBounds(GoGrid grid, RectangleF infRect, RectangleF
viewRect) {
    RectangleF morev = viewRect;
    // The 100-unit margin keeps grid edges, outlines and shadows just outside the document bounds
    // from being cut off abruptly.
    morev.Inflate(100, 100);  // add a margin on each side
    RectangleF infv = infRect;
    infv.Intersect(morev);
    return infv;
  }

  private RectangleF ComputeInfiniteBounds(GoGrid grid, RectangleF rect) {
    if (!grid.IsUnbounded) return rect;
    // A large finite value is used instead of infinity so the later intersection with the view
    // rectangle still yields real numbers.
    float big = 99990000;
    int spots = grid.UnboundedSpots;
    // The spot bit masks pick which sides extend: the first two grow left or up by moving the
    // origin while keeping the right or bottom edge fixed, the last two push the right or bottom
    // edge outward.
    if ((spots & 274) != 0) { rect.X = rect.X + rect.Width - big; rect.Width = big; }
    if ((spots & 38) != 0) { rect.Y = rect.Y + rect.Height - big; rect.Height = big; }
    if ((spots & 76) != 0) { rect.Width += big; }
    if ((spots & 152) != 0) { rect.Height += big; }
    return rect;
  }

  private PointF FindNearestInfiniteGridPoint(GoGrid grid, PointF p, float offx, float offy) {
    float x = p.X, y = p.Y;
    PointF org = grid.Origin;
    float originx = org.X+offx, originy = org.Y+offy;
    SizeF sz = grid.CellSize;
    float cw = sz.Width, ch = sz.Height;
    // Snaps down to the grid line at or before p, measured from the offset origin. With origin 0,
    // cell width 10 and x 27, lastX is 20; nextX becomes 30 only when x is within half a cell of
    // it, so 27 gives 30 and 23 gives 20.
    float lastX = (float)(Math.Floor((x-originx)/cw)*cw + originx);
    float lastY = (float)(Math.Floor((y-originy)/ch)*ch + originy);
    float nextX = lastX;
    if (lastX + cw - x < cw/2) nextX = lastX + cw;
    float nextY = lastY;
    if (lastY + ch - y < ch/2) nextY = lastY + ch;
    return new PointF(nextX, nextY);
  }

  private int myClipID = 0;

  //------- implementation functions to generate XML for the grid

  /// <summary>
  /// Generate SVG for the colored cells that make up this grid.
  /// </summary>
	
  public virtual void FillGrid(GoGrid grid, RectangleF clipRect) {
    // top-left corner
    float cw = grid.CellSize.Width, ch = grid.CellSize.Height;
    // The range is widened by one cell on every side so that cells and lines straddling the clip
    // edges are still produced after snapping to the nearest grid point; the per-cell tests below
    // drop anything wholly outside clipRect.
    float x = clipRect.X - cw, y = clipRect.Y - ch,
          endx = clipRect.X+clipRect.Width + cw, endy = clipRect.Y+clipRect.Height + ch;
    PointF first = FindNearestInfiniteGridPoint(grid, new PointF(x, y), 0, 0);
    PointF last = FindNearestInfiniteGridPoint(grid, new PointF(endx, endy), 0, 0);
    Color[,] clrs = grid.CellColors;
    int colw = clrs.GetUpperBound(0)+1;
    int colh = clrs.GetUpperBound(1)+1;
    if (colw > 0 && colh > 0) {
      // The modulo can be negative when the first visible cell lies left of or above the origin,
      // so the next two lines wrap it back into 0..colw-1. For example, with colw 3 and a cell
      // index of -4, -4 % 3 is -1 and becomes 2.
      int colX = (int)((first.X - grid.Origin.X)/cw) % colw;
      int colY = (int)((first.Y - grid.Origin.Y)/ch) % colh;
      if (colX < 0) colX += colw;
      if (colY < 0) colY += colh;
      int origX = colX;
      SolidBrush brush = new SolidBrush(Color.Black);
      for (float yy = first.Y; yy < last.Y; yy += ch) {
        for (float xx = first.X; xx < last.X; xx += cw) {
          Color c = clrs[colX,colY];
          if (c != Color.Empty) {
            if (xx+cw >= clipRect.X && xx <= clipRect.X+clipRect.Width &&
                yy+ch >= clipRect.Y && yy <= clipRect.Y+clipRect.Height) {
              brush.Color = c;
              WriteRectangle(null, brush, xx, yy, cw, ch);
            }
          }
          colX++; if (colX >= colw) colX = 0;
        }
        colX = origX;
        colY++; if (colY >= colh) colY = 0;
      }
      brush.Dispose();
    }
  }

  /// <summary>
  /// Generate the grid lines for the GoGrid object.
  /// </summary>
  public virtual void GenerateGridLines(GoGrid grid, RectangleF clipRect) {
    float cw = grid.CellSize.Width, ch = grid.CellSize.Height;
    Color col = grid.LineColor; float wid = grid.LineWidth;
    System.Drawing.Drawing2D.DashStyle dash = grid.LineDashStyle;
    Pen p = new Pen(col, wid);
    p.DashStyle = dash;
    float x = clipRect.X - cw, y = clipRect.Y - ch,
          endx = clipRect.X+clipRect.Width + cw, endy = clipRect.Y+clipRect.Height + ch;
    PointF first = FindNearestInfiniteGridPoint(grid, new PointF(x, y), 0, 0);
    PointF last = FindNearestInfiniteGridPoint(grid, new PointF(endx, endy), 0, 0);
    WriteStartElement("g");
    WriteBrushAttributes(null);
    WritePenAttributes(p);
    if (grid.Style != GoViewGridStyle.LinesHorizontal) {
      // draw vertical lines
      for (float xx = first.X; xx < last.X; xx += cw) {
        if (xx >= clipRect.X && xx <= clipRect.X+clipRect.Width) {
          WriteStartElement("line");
          WriteAttrVal("x1", xx); WriteAttrVal("y1", clipRect.Y);
          WriteAttrVal("x2", xx); WriteAttrVal("y2", clipRect.Y+clipRect.Height);
          WriteEndElement();
        }
      }
    }
    if (grid.Style != GoViewGridStyle.LinesVertical) {
      // draw horizontal lines
      for (float yy = first.Y; yy < last.Y; yy += ch) {
        if (yy >= clipRect.Y && yy <= clipRect.Y+clipRect.Height) {
          WriteStartElement("line");
          WriteAttrVal("x1", clipRect.X); WriteAttrVal("y1", yy);
          WriteAttrVal("x2", clipRect.X+clipRect.Width); WriteAttrVal("y2", yy);
          WriteEndElement();
        }
      }
    }
    WriteEndElement();
    p.Dispose();
  }

  public virtual void GenerateGridDots(GoGrid grid, RectangleF clipRect) {
    float cw = grid.CellSize.Width, ch = grid.CellSize.Height;
    Color col = grid.LineColor; float wid = grid.LineWidth;
    Pen p = new Pen(col, wid);
    float x = clipRect.X - cw, y = clipRect.Y - ch,
          endx = clipRect.X+clipRect.Width + cw, endy = clipRect.Y+clipRect.Height + ch;
    PointF first = FindNearestInfiniteGridPoint(grid, new PointF(x, y), 0, 0);
    PointF last = FindNearestInfiniteGridPoint(grid, new PointF(endx, endy), 0, 0);
    // A zero or negative line width is replaced by one device pixel in document units, so dots
    // stay visible at any scale. Each dot is drawn as a short horizontal line of that length.
    if (wid <= 0 && View != null) wid = 1/View.DocScale;
    WriteStartElement("g");
    WriteBrushAttributes(null);
    WritePenAttributes(p);
    for (float xx = first.X; xx < last.X; xx += cw) {
      for (float yy = first.Y; yy < last.Y; yy += ch) {
        if (xx >= clipRect.X && xx <= clipRect.X+clipRect.Width &&
            yy >= clipRect.Y && yy <= clipRect.Y+clipRect.Height) {
          WriteStartElement("line");
          WriteAttrVal("x1", xx-wid/2); WriteAttrVal("y1", yy);
          WriteAttrVal("x2", xx+wid/2); WriteAttrVal("y2", yy);
          WriteEndElement();
        }
      }
    }
    WriteEndElement();
    p.Dispose();
  }

  public virtual void GenerateGridCrosses(GoGrid grid, SizeF cross, RectangleF clipRect) {
    float cw = grid.CellSize.Width, ch = grid.CellSize.Height;
    Color col = grid.LineColor; float wid = grid.LineWidth;
    Pen p = new Pen(col, wid);
    float x = clipRect.X - cw, y = clipRect.Y - ch,
          endx = clipRect.X+clipRect.Width + cw, endy = clipRect.Y+clipRect.Height + ch;
    PointF first = FindNearestInfiniteGridPoint(grid, new PointF(x, y), 0, 0);
    PointF last = FindNearestInfiniteGridPoint(grid, new PointF(endx, endy), 0, 0);
    WriteStartElement("g");
    WriteBrushAttributes(null);
    WritePenAttributes(p);
    for (float xx = first.X; xx < last.X; xx += cw) {
      for (float yy = first.Y; yy < last.Y; yy += ch) {
        if (cross.Height > 0 && xx >= clipRect.X && xx <= clipRect.X+clipRect.Width &&
            yy >= clipRect.Y && yy <= clipRect.Y+clipRect.Height) {
          WriteStartElement("line");
          WriteAttrVal("x1", xx); WriteAttrVal("y1", yy-cross.Height/2);
          WriteAttrVal("x2", xx); WriteAttrVal("y2", yy+cross.Height/2);
          WriteEndElement();
        }
        if (cross.Width > 0 && xx >= clipRect.X && xx <= clipRect.X+clipRect.Width &&
            yy >= clipRect.Y && yy <= clipRect.Y+clipRect.Height) {
          WriteStartElement("line");
          WriteAttrVal("x1", xx-cross.Width/2); WriteAttrVal("y1", yy);
          WriteAttrVal("x2", xx+cross.Width/2); WriteAttrVal("y2", yy);
          WriteEndElement();
        }
      }
    }
    WriteEndElement();
    p.Dispose();
  }
}

//===================================================================

class GeneratorGoPort : GoSvgGenerator {

  public GeneratorGoPort() {
    TransformerType = typeof(GoPort);
  }

  public override bool SkipGeneration(object obj) {
    GoPort port = (GoPort)obj;
    // A port with no visible style is still generated when it has a cursor, so the pointer changes
    // over it.
    return (port.Style == GoPortStyle.None && port.GetCursorName(View) == null) ||
           base.SkipGeneration(obj);
  }

  public override void GenerateDefinitions(object obj) {
    base.GenerateDefinitions(obj);
    GoPort port = (GoPort)obj;
    if (port != null && port.Style == GoPortStyle.Object &&
        port.PortObject != null && port.PortObject.Layer == null) {
      GoObject o = port.PortObject;
      // The port object is moved to the origin so the symbol's viewBox starting at 0 0 frames it;
      // each use element then positions and scales it to the port's bounds.
      o.Position = new PointF(0, 0);
      // Objects that are already shared are defined only once, so many ports that show the same
      // object reuse one symbol.
      string id = Writer.FindShared(o);
      if (id == null) {
        id = Writer.MakeShared(o);
        WriteStartElement("symbol");
        WriteAttrVal("id", "S"+id);
        WriteAttrVal("viewBox", "0 0 "+XmlConvert.ToString(o.Width)+" "+XmlConvert.ToString(o.Height));
        WriteAttrVal("preserveAspectRatio", "none");
        Writer.GenerateObject(o);
        WriteEndElement();
      }
    }
  }

  public override void GenerateBody(object obj) {
    GoPort port = (GoPort)obj;
    GoObject o = port.PortObject;
    base.GenerateBody(obj);
    if (port.Style == GoPortStyle.Object && o != null && o.Layer == null) {
      RectangleF bounds = port.Bounds;
      string id = Writer.FindShared(o);
      WriteStartElement("use");
      WriteAttrVal("x", bounds.X);
      WriteAttrVal("y", bounds.Y);
      WriteAttrVal("width", bounds.Width);
      WriteAttrVal("height", bounds.Height);
      // Without a shared id the use element is still written, but it references nothing and so
      // renders nothing.
      if (id != null)
        WriteAttrVal("xlink:href", "#S"+id);
      WriteEndElement();
    }
  }
}

//===================================================================

class GeneratorGoBoxPort : GoSvgGenerator {

  public GeneratorGoBoxPort() {
    TransformerType = typeof(GoBoxPort);
  }

  public override void GenerateBody(object obj) {
    GoBoxPort port = (GoBoxPort)obj;
    // draw a shadow first, if wanted
    if (port.Style != GoPortStyle.None && port.Parent != null && port.Parent.Shadowed && View != null) {
      RectangleF br = port.Bounds;
      SizeF sha = port.Parent.GetShadowOffset(View);
      if (port.Brush != null) {
        Brush shaBrush = port.Parent.GetShadowBrush(View);
        WriteRectangle(null, shaBrush, br.X+sha.Width, br.Y+sha.Height, br.Width, br.Height);
      } else if (port.Pen != null) {
        Pen shaPen = port.Parent.GetShadowPen(View, port.PenWidth);
        WriteRectangle(shaPen, null, br.X+sha.Width, br.Y+sha.Height, br.Width, br.Height);
      }
    }
    base.GenerateBody(port);
  }
}

//===================================================================

class GeneratorGoGroup : GoSvgGenerator {

  public GeneratorGoGroup() {
    TransformerType = typeof(GoGroup);
  }

  public override void GenerateDefinitions(object obj) {
    base.GenerateDefinitions(obj);
    foreach (GoObject o in (GoGroup)obj) {
      Writer.DefineObject(o);
    }
  }

  public override void GenerateBody(object obj) {
    base.GenerateBody(obj);
    foreach (GoObject o in (GoGroup)obj) {
      Writer.GenerateObject(o);
    }
  }
}

} // namespace Northwoods.GoWeb.Svg
