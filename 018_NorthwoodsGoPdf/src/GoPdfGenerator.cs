using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text; // StringBuilder
using Nw = Northwoods.Go;
using M = System.Math;

namespace Northwoods.Go.Pdf
{
/// <summary>
/// Derive from GoPdfGenerator to give a GoGenerator class the ability
/// to generate PDF markups to a file or byte stream.
/// </summary>
/// <seealso cref="GoPdfWriter.DefaultGenerator"/>
/// <remarks>
/// <para>
/// Each derived class must override the read-only property <b>Type</b>
/// to specify the class of objects that are rendered by this class.
/// </para>
/// <para>
/// This is an abstract class intended only for deriving.
/// </para>
/// </remarks>
public abstract class GoPdfGenerator
{
  internal static readonly char[] myNewlineArray = { '\r', '\n' };

  //
  //  Required functions for derived classes
  //

  /// <summary>
  /// Override this property to return the Type of object that is rendered by this class.
  /// </summary>
  /// <remarks>
  /// For example, if your class renders objects that are instances of MyShape,
  /// it should return "typeof(MyShape)".  If your class derives from a class,
  /// you must make your base class return "null" so that the base class will
  /// be able to find a GoPdfGenerator for that class.
  /// </remarks>
  public abstract Type Type { get; }

  internal GoPdfWriter writer;

  internal void SetWriter(GoPdfWriter gpw) { writer = gpw; }

  internal virtual bool GOCoords { get { return true; } }

  //output to page... Shadow or Object markups
  internal int xmin, xmax, ymin, ymax;
  /// <summary>
  /// Writes the text buffer as it is to every covered page, without adding pen or brush state; the
  /// buffer is emptied for the next item.
  /// </summary>
  internal void commit() // used by Text
  {
    string s = tempstream.ToString();
    tempstream.Length = 0;                   // clear for future text
    for (int i = xmin; i <= xmax; i++)
    {
      for (int j = ymin; j <= ymax; j++)
      {
        writer.addMarkups(i, j, s, shadowing);
      }
    }
  }

  /// <summary>
  /// Get the GoPdfWriter that is writing out PDF markups.
  /// </summary>
  /// <value>The value is never null.</value>
  public GoPdfWriter Writer { get { return writer; } }

  /// <summary>
  /// Perform the actual drawing of the object.
  /// </summary>
  protected virtual void RenderObject(GoObject obj)
  {
    // Falls back to the generator for the base type, so a subclass without its own drawing is
    // rendered like its parent.
    GoPdfGenerator gen = writer.FindGenerator(Type.BaseType);
    if (gen == null)
      return;
    gen.RenderObject(obj, shadowing);
  }

  //  Utility functions for doing PDF

  //drawing methods

  internal const float cmax = 255.0f;
  private float targ_l, targ_t;

  /// <summary>
  /// Draw a line.
  /// </summary>
  public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
  {
    Resources.addOperator(tempstream, "m", x1, y1);
    Resources.addOperator(tempstream, "l", x2, y2);
    commit(pen, null, FillMode.Winding);
  }
  /// <summary>
  /// Draw a line.
  /// </summary>
  public void DrawLine(Pen pen, PointF start, PointF end)
  {
    DrawLine(pen, start.X, start.Y, end.X, end.Y);
  }

  /// <summary>
  /// Control-point distance for a quarter-ellipse Bezier, as a fraction of the radius; with rx 100
  /// the handles sit 55.23 from the axis point.
  /// </summary>
  internal const float kappa = 0.5522848f;

  /// <summary>
  /// Draw a cubic Bezier curve.
  /// </summary>
  public void DrawBezier(Pen pen, Brush brush, float sx, float sy, float cx1, float cy1, float cx2, float cy2, float ex, float ey)
  {
    Resources.addOperator(tempstream, "m", sx, sy);
    Resources.addOperator(tempstream, "c", cx1, cy1, cx2, cy2, ex, ey);
    commit(pen, brush, FillMode.Winding);
  }
  /// <summary>
  /// Draw a cubic Bezier curve.
  /// </summary>
  public void DrawBezier(Pen pen, Brush brush, PointF start, PointF c1, PointF c2, PointF end)
  {
    DrawBezier(pen, brush, start.X, start.Y, c1.X, c1.Y, c2.X, c2.Y, end.X, end.Y);
  }

  /// <summary>
  /// Draw a rather general path.
  /// </summary>
  /// <remarks>
  /// This method writes out fill commands only if the brush is
  /// not null.  In that case, the pen must also be non-null.
  /// </remarks>
  public void DrawPath(Pen pen, Brush brush, GraphicsPath path)
  {
    // The top-left of the bounds anchors a linear gradient placed by commit.
    RectangleF r = path.GetBounds();
    targ_l = r.Left;
    targ_t = r.Top;
    if (brush == null)
    {  // just stroke THEN restore
      addPathOps(path, tempstream);
      commit(pen, null, FillMode.Winding);
    }
    else
    {
      bool nopen, nclosed;
      StringBuilder open = new StringBuilder();
      StringBuilder closed = new StringBuilder();
      addPathOps(path, open, closed, out nopen, out nclosed);
      // No closed subpath means nothing to fill, so only the open parts are stroked; if both flags
      // are true the path had no subpaths.
      if (nclosed)
      {
        if (nopen)
          return; // empty path!
        tempstream.Append(open.ToString());
        commit(pen, null, FillMode.Winding);
        return;
      }
      // With only closed subpaths, one fill-and-stroke pass is enough.
      if (nopen)
      {
        tempstream.Append(closed.ToString());
        commit(pen, brush, path.FillMode);
        return;
      }
      // Mixed paths are filled from the closed subpaths alone, using the path's own fill mode,
      // then all subpaths are stroked in a second pass, so open figures are never filled.
      string sh_closed = closed.ToString();
      tempstream.Append(sh_closed);
      commit(null, brush, path.FillMode);
      tempstream.Append(sh_closed);
      tempstream.Append(open.ToString());
      commit(pen, null, FillMode.Winding);
    }
  }

  //two variations on generating the path operators
  private void addPathOps(GraphicsPath g, StringBuilder open, StringBuilder closed, out bool n_open, out bool n_closed)
  {
    n_open = true;
    n_closed = true;
    GraphicsPathIterator gpi = new GraphicsPathIterator(g);
    GraphicsPath path = new GraphicsPath();
    while (gpi.NextSubpath(path, out bool isClosed) != 0)
    {
      // The names are inverted: n_closed ends true only when no closed subpath was seen, and
      // n_open ends true only when no open subpath was seen.
      if (isClosed)
        n_closed = false; // we have a non-closed path
      else
        n_open = false;   // we have a closed path
      addPathOps(path, (isClosed ? closed : open));
    }
  }
  private void addPathOps(GraphicsPath path, StringBuilder sb)
  {
    byte[] types = path.PathTypes;
    PointF[] pts = path.PathPoints;
    for (int i = 0; i < path.PathTypes.Length; i++)
    {
      byte t = types[i];
      PointF p = pts[i];
      // Start is zero, so only a bare start point opens a figure; any flags on it are not checked
      // here.
      if (t == (byte)PathPointType.Start)
      { // beginning new figure
        Resources.addOperator(sb, "m", p.X, p.Y);
        continue; // continue on with next point
      }
      // The low three bits hold the point type; the high bits carry flags such as the close
      // marker.
      switch (t & 7)
      {
        case (byte)PathPointType.Line:
          Resources.addOperator(sb, "l", p.X, p.Y); break;
        case (byte)PathPointType.Bezier:
          // A Bezier segment uses three consecutive points, so i is advanced past the two control
          // points; a path whose Bezier points are not in threes reads past the end.
          Resources.addOperator(sb, "c", p.X, p.Y, pts[i + 1].X, pts[i + 1].Y, pts[i + 2].X, pts[i + 2].Y);
          i = i + 2;
          break;
        default:
          throw new ArgumentException("Unrecognized path type");
      }
      // A close flag can sit on a line or Bezier end point, so it is tested after the segment is
      // written; for a Bezier, i already points at its last point.
      if ((((byte)PathPointType.CloseSubpath &
      (~((uint)types[i])))) == 0)
      {
        Resources.addOperator(sb, "h");
      }
    }
  }

  /// <summary>
  /// Draw a rectangle.
  /// </summary>
  public void DrawRectangle(Pen pen, Brush brush, float x, float y, float w, float h)
  {
    Resources.addOperator(tempstream, "re", x, y, w, h);
    targ_l = x;
    targ_t = y;
    commit(pen, brush, FillMode.Winding);
  }
  /// <summary>
  /// Draw a rectangle.
  /// </summary>
  public void DrawRectangle(Pen pen, Brush brush, RectangleF rect)
  {
    DrawRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height);
  }

  /// <summary>
  /// Draw a rounded rectangle with the given x-corner and y-corner radii.
  /// </summary>
  public void DrawRoundedRectangle(Pen pen, Brush brush, float x, float y, float w, float h, float rx, float ry)
  {
    // complement of the ellipse constant, measured from the corner
    const float kappa = 0.4477152f;
    float kx = rx * kappa;
    float ky = ry * kappa;
    Resources.addOperator(tempstream, "m", x + rx, y);
    Resources.addOperator(tempstream, "c", x + kx, y, x, y + ky, x, y + ry);
    Resources.addOperator(tempstream, "l", x, y + h - ry);
    Resources.addOperator(tempstream, "c", x, y + h - ky, x + kx, y + h, x + rx, y + h);
    Resources.addOperator(tempstream, "l", x + w - rx, y + h);
    Resources.addOperator(tempstream, "c", x + w - kx, y + h, x + w, y + h - ky, x + w, y + h - ry);
    Resources.addOperator(tempstream, "l", x + w, y + ry);
    Resources.addOperator(tempstream, "c", x + w, y + ky, x + w - kx, y, x + w - rx, y);
    Resources.addOperator(tempstream, "h");
    targ_l = x;
    targ_t = y;
    commit(pen, brush, FillMode.Winding);
  }
  /// <summary>
  /// Draw a rounded rectangle with the given x-y Size of the corners.
  /// </summary>
  public void DrawRoundedRectangle(Pen pen, Brush brush, RectangleF rect, SizeF corner)
  {
    DrawRoundedRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
  }


  /// <summary>
  /// Draw an ellipse  by giving its center and x & y semi-axes.
  /// </summary>
  public void DrawEllipse(Pen pen, Brush brush, float cx, float cy, float rx, float ry)
  {
    float kx = kappa * rx;
    float ky = kappa * ry;
    Resources.addOperator(tempstream, "m", cx - rx, cy);
    Resources.addOperator(tempstream, "c", cx - rx, cy + ky, cx - kx, cy + ry, cx, cy + ry);
    Resources.addOperator(tempstream, "c", cx + kx, cy + ry, cx + rx, cy + ky, cx + rx, cy);
    Resources.addOperator(tempstream, "c", cx + rx, cy - ky, cx + kx, cy - ry, cx, cy - ry);
    Resources.addOperator(tempstream, "c", cx - kx, cy - ry, cx - rx, cy - ky, cx - rx, cy);
    targ_l = cx - rx;
    targ_t = cy - ry;
    commit(pen, brush, FillMode.Winding);
  }
  /// <summary>
  /// Draw an ellipse that is circumscribed by the given Rectangle.
  /// </summary>
  public void DrawEllipse(Pen pen, Brush brush, RectangleF rect)
  {
    DrawEllipse(pen, brush, (rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2, rect.Width / 2, rect.Height / 2);
  }


  /// <summary>
  /// Draw a polyline that optionally is closed and optionally is filled.
  /// </summary>
  public void DrawLines(Pen pen, Brush brush, bool closed, IEnumerable<PointF> points)  // Polyline/Polygon
  {
    bool first = true;
    // The extent is tracked only for closed polylines; for an open one targ_l and targ_t stay at
    // MaxValue and do not serve as a gradient origin.
    targ_l = float.MaxValue;
    targ_t = float.MaxValue;
    float max_x = float.MinValue;
    float max_y = float.MinValue;
    foreach (PointF p in points)
    {
      Resources.addOperator(tempstream, (first ? "m" : "l"), p.X, p.Y);
      first = false;
      if (closed)
      {
        if (p.X > max_x) max_x = p.X;
        if (p.X < targ_l) targ_l = p.X;
        if (p.Y > max_y) max_y = p.Y;
        if (p.Y < targ_t) targ_t = p.Y;
      }
    }
    if (closed)
      Resources.addOperator(tempstream, "h");
    commit(pen, brush, FillMode.Winding);
  }
  /// <summary>
  /// Draw a polyline that optionally is closed and optionally is filled.
  /// </summary>
  public void DrawLines(Pen pen, Brush brush, bool closed, params PointF[] points)
  {
    DrawLines(pen, brush, closed, points as IEnumerable<PointF>);
  }

  internal float getScale(string s, Font fon, Font sub)
  {
    float width1 = Resources.dummyG.MeasureString(s, fon).Width;
    float width2 = Resources.dummyG.MeasureString(s, sub).Width;
    // Ratio of the text width in two fonts, per point of the first font's size; for example widths
    // 50 and 40 at 10pt give 0.125.
    return width1 / (fon.SizeInPoints * width2);
  }

  /// <summary>
  /// Draw string, handling painting "under" a gradient brush
  /// </summary>
  /// <remarks>
  /// Can't just use the automatic approach since text doesn't have a path.
  /// If the brush is a gradient we must clip to the text and place the result.
  /// </remarks>
  public void DrawText(Brush brush, string text, Font font, float x, float y, bool rightToLeft)
  {
    Resources.addOperator(tempstream, "q");
    bool is_gradient = false;
    float size;
    string nf;
    if (!shadowing)
    {
      if (brush is SolidBrush)
      {
        Color c = (brush as SolidBrush).Color;
        Resources.addOperator(tempstream, "rg", c.R / cmax, c.G / cmax, c.B / cmax);
      }
      else if (brush is PathGradientBrush || brush is LinearGradientBrush)
        is_gradient = true;
      else if (brush is TextureBrush || brush is HatchBrush)
      {
        Resources.addOperator(tempstream, "cs", "/Pattern");
        Resources.addOperator(tempstream, "scn", writer.nameTilingPattern(brush, GOCoords));
      }
      else
        throw new NotImplementedException("Invalid Brush Type");
    }

    size = font.SizeInPoints;
    nf = writer.nameFont(font);
    // Flips the y axis so the glyphs stand upright in top-down page coordinates, with the baseline
    // moved down by one font size.
    Resources.addOperator(tempstream, "cm", 1, 0, 0, -1, x, y + size);
    Resources.addOperator(tempstream, "BT");
    //Font,Size
    if (is_gradient)
      Resources.addOperator(tempstream, "Tr", 7);
    // Font sizes are scaled by 1.33, which turns 12pt into 15.96 units.
    Resources.addOperator(tempstream, "Tf", nf, size * textscalefactor);

    writer.displayString(tempstream, font, text, rightToLeft);

    Resources.addOperator(tempstream, "ET");
    if (is_gradient)
    {
      float[] matrix;
      string ns = writer.nameShading(brush, out matrix);
      // As in commit, a linear gradient is offset by the text origin and a path gradient is not.
      float adjx = (brush is LinearGradientBrush ? matrix[4] + x : matrix[4]);
      float adjy = (brush is LinearGradientBrush ? matrix[5] + y : matrix[5]);
      Resources.addOperator(tempstream, "cm", matrix[0], matrix[1], matrix[2], matrix[3], adjx, adjy);
      float trans = writer.getGradientTransparency(brush);
      if (trans < 1.0f) // set any gradient transparency
        Resources.addOperator(tempstream, "gs", writer.nameTransparency(new PointF(float.NaN, trans)));
      Resources.addOperator(tempstream, "sh", ns);
    }

    Resources.addOperator(tempstream, "Q");
    commit();
  }

  internal const float textscalefactor = 1.33f;

  /// <summary>
  /// Draw a string using a specific color, optionally rotated around a point.
  /// </summary>
  /// <param name="brush">Specifies the brush; may be null.</param>
  /// <param name="textColor">Specifies the text color.</param>
  /// <param name="text">Specifies the text to draw</param>
  /// <param name="font">Specifies the text font</param>
  /// <param name="x">Specifies the rectangle to draw the upper left x position.</param>
  /// <param name="y">Specifies the rectangle to draw the upper left y position.</param>
  /// <param name="rx">Specifies the center x to rotate.</param>
  /// <param name="ry">Specifies the center y to rotate.</param>
  /// <param name="angle">Specifies the rotate angle.</param>
  /// <param name="rightTo">Specifies the draw direction.</param>
  public void DrawText2(Brush brush, Color textColor, string text, Font font, float x, float y, float rx, float ry, float angle, bool rightTo)
  {
    Resources.addOperator(tempstream, "q");
    bool is_gradient = false;
    float size;
    string nf;
    if (!shadowing)
    {
      if (brush is SolidBrush)
      {
        Color c = (brush as SolidBrush).Color;
        Resources.addOperator(tempstream, "rg", c.R / cmax, c.G / cmax, c.B / cmax);
      }
      else if (brush is PathGradientBrush || brush is LinearGradientBrush)
        is_gradient = true;
      else if (brush is TextureBrush || brush is HatchBrush)
      {
        Resources.addOperator(tempstream, "cs", "/Pattern");
        Resources.addOperator(tempstream, "scn", writer.nameTilingPattern(brush, GOCoords));
      }
    }

    size = font.SizeInPoints;
    nf = writer.nameFont(font);

    // The text color is set after any solid brush color, so for a solid brush textColor decides
    // the fill.
    Resources.addOperator(tempstream, "rg", textColor.R / cmax, textColor.G / cmax, textColor.B / cmax);
    if (angle == 0.0f)
    {
      Resources.addOperator(tempstream, "cm", 1, 0, 0, -1, x, y + size);
    }
    else
    {
      // The extra 4 moves the rotation center to the right; y is measured in the flipped text
      // space, which is why the translations use -rotBaseY.
      float rotBaseX = rx - x + 4;
      float rotBaseY = y + size - ry;
      Matrix mat = new Matrix(1, 0, 0, -1, x, y + size);
      mat.Translate(rotBaseX, -rotBaseY);
      // 360 - angle reverses the rotation direction, because the y axis is flipped.
      mat.Rotate(360 - angle);
      mat.Translate(-rotBaseX, rotBaseY);
      Resources.addOperator(tempstream, "cm", mat.Elements[0], mat.Elements[1], mat.Elements[2], mat.Elements[3], mat.Elements[4], mat.Elements[5]);
      Console.WriteLine(text + " at " + x.ToString() + "," + y.ToString());
      Console.WriteLine(text + mat.Elements[0].ToString() + "," + mat.Elements[1].ToString() + "," + mat.Elements[2].ToString() + "," + mat.Elements[3].ToString() + "," + mat.Elements[4].ToString() + "," + mat.Elements[5].ToString());
      Console.WriteLine();
    }

    Resources.addOperator(tempstream, "BT");
    //Font,Size
    if (is_gradient)
      Resources.addOperator(tempstream, "Tr", 7);
    Resources.addOperator(tempstream, "Tf", nf, size * textscalefactor);

    writer.displayString(tempstream, font, text, rightTo);

    Resources.addOperator(tempstream, "ET");
    if (is_gradient)
    {
      float[] matrix;
      string ns = writer.nameShading(brush, out matrix);
      float adjx = (brush is LinearGradientBrush ? matrix[4] + x : matrix[4]);
      float adjy = (brush is LinearGradientBrush ? matrix[5] + y : matrix[5]);
      Resources.addOperator(tempstream, "cm", matrix[0], matrix[1], matrix[2], matrix[3], adjx, adjy);
      float trans = writer.getGradientTransparency(brush);
      if (trans < 1.0f) // set any gradient transparency
        Resources.addOperator(tempstream, "gs", writer.nameTransparency(new PointF(float.NaN, trans)));
      Resources.addOperator(tempstream, "sh", ns);
    }

    Resources.addOperator(tempstream, "Q");
    commit();
  }

  /// <summary>
  /// Draw a GoText object at the position of the GoText object
  /// </summary>
  public void DrawText(GoText txt)
  {
    // Empty text draws nothing, not even the background or border.
    if (txt.Text.Length == 0)
      return;

    bool hasFill = (!txt.TransparentBackground && !txt.BackgroundColor.IsEmpty);
    if (hasFill || txt.Bordered)
    {  // must draw rectangular border
      DrawRectangle(txt.Bordered ? Pens.Black : null, hasFill ? new SolidBrush(txt.BackgroundColor) : null, txt.Bounds);
    }
    Color c = txt.TextColor;
    float size = txt.Font.SizeInPoints;
    string nf = writer.nameFont(txt.Font);
    // Td moves are relative, so the previous position restarts at the origin of each text object.
    prevx = 0;
    prevy = 0;
    Resources.addOperator(tempstream, "q");
    Resources.addOperator(tempstream, "rg", c.R / cmax, c.G / cmax, c.B / cmax);
    Resources.addOperator(tempstream, "cm", 1, 0, 0, -1, txt.Position.X, txt.Position.Y + size);
    Resources.addOperator(tempstream, "BT");
    //Font,Size
    Resources.addOperator(tempstream, "Tf", nf, size * textscalefactor);
    //display the text
    GenerateText(txt, txt.Font);
    Resources.addOperator(tempstream, "ET");
    Resources.addOperator(tempstream, "Q");
    commit();
  }

  /// <summary>
  /// Draw a Bitmap in a rectangular space using the PDF Image capability,
  /// but using only a solid fill if performing shadowing.
  /// </summary>
  public void DrawImage(Bitmap img, float x, float y, float w, float h)
  {
    if (img == null)
      return;
    if (shadowing)
    {
      // draw a filled rectangle as the shadow:
      // a lot less memory overhead than the image itself
      Resources.addOperator(tempstream, "re", x, y, w, h);
      Resources.addOperator(tempstream, "f");
      commit();
      return;
    }
    Resources.addOperator(tempstream, "q");
    Resources.addOperator(tempstream, "cm", w, 0, 0, -h, x, h + y); //keep the ratios of the image
    Resources.addOperator(tempstream, "Do", writer.nameImage(img));
    Resources.addOperator(tempstream, "Q");
    commit();
  }
  /// <summary>
  /// Draw a Bitmap in a rectangular space using the PDF Image capability,
  /// but using only a solid fill if performing shadowing.
  /// </summary>
  public void DrawImage(Bitmap img, RectangleF rect)
  {
    DrawImage(img, rect.X, rect.Y, rect.Width, rect.Height);
  }

  /// <summary>
  /// Draw a GoObject at its position, using the responsible GoPdfGenerator.
  /// </summary>
  public void DrawGoObject(GoObject obj)
  {
    writer.RenderOntoDoc(obj, shadowing);
  }

  internal StringBuilder tempstream = new StringBuilder();
  internal void RenderObject(GoObject obj, bool shadowing)
  {
    this.shadowing = shadowing;
    writer.getPageFromGoCoords(obj.Bounds.Left, obj.Bounds.Top, out xmin, out ymin);
    writer.getPageFromGoCoords(obj.Bounds.Right, obj.Bounds.Bottom, out xmax, out ymax);
    RenderObject(obj);
  }

  internal bool shadowing;

  //output to page... Shadow or Object markups
  internal void commit(Pen p, Brush b, FillMode fm)
  {
    string p2 = tempstream.ToString();
    tempstream.Length = 0;                   // clear for future items
    bool hasPen = p != null && !p.Color.IsEmpty;
    bool hasBrush = b != null;
    string pattern = null;
    SolidBrush fillgradient = null;
    int brushType = 0;
    StringBuilder sb = new StringBuilder();
    // NaN marks an opacity that is not set; any comparison with NaN is false, so it never triggers
    // a transparency state by itself.
    float lineOpacity = hasPen ? p.Color.A / cmax : float.NaN; // Opacity/transparency
    float fillOpacity = float.NaN;
    // Gradients are drawn as a shading clipped to the path; the clip is saved and restored around
    // it, so a stroke that follows is not clipped.
    if (hasBrush && !shadowing && (b is LinearGradientBrush || b is PathGradientBrush))
    {
      brushType = 3;// gradient
      float[] matrix;
      string ns = writer.nameShading(b, out matrix);
      // A linear gradient's offset is relative to the shape's top-left, while a path gradient's
      // offset is used as it stands.
      float adjx = (b is LinearGradientBrush ? matrix[4] + targ_l : matrix[4]);
      float adjy = (b is LinearGradientBrush ? matrix[5] + targ_t : matrix[5]);
      Resources.addOperator(sb, "q");
      // The path text is written a second time after Q because the clip consumed the first copy.
      sb.Append(p2);
      // W* clips with even-odd to match Alternate fill mode; n ends the path without painting it.
      Resources.addOperator(sb, (fm == FillMode.Alternate) ? "W* n" : "W n");
      Resources.addOperator(sb, "cm", matrix[0], matrix[1], matrix[2], matrix[3], adjx, adjy);
      fillOpacity = writer.getGradientTransparency(b);
      Resources.addOperator(sb, "sh", ns);
      Resources.addOperator(sb, "Q");
      if (hasPen)
      {
        sb.Append(p2);
        Resources.addOperator(sb, "S");
      }
    }
    else if (hasBrush)
    {
      if (!shadowing)
      {
        if (b is SolidBrush)
        {
          fillgradient = b as SolidBrush;
          brushType = 1;
          fillOpacity = fillgradient.Color.A / cmax; // Opacity/transparency
        }
        else if (b is HatchBrush || b is TextureBrush)
        {
          pattern = writer.nameTilingPattern(b, GOCoords);
          brushType = 2;
        }
      }
      sb.Append(p2);
      Resources.addOperator(sb, (hasPen ? "B" : "f") + ((fm == FillMode.Alternate) ? "*" : "")); // path 
    }
    else
    { //no brush...no Fill
      sb.Append(p2);
      Resources.addOperator(sb, "S");
    }

    // Convert a float Opacity value into a transparency string to pass around
    string s1 = (fillOpacity < 1.0f || lineOpacity < 1.0f)
                        ? writer.nameTransparency(new PointF(lineOpacity, fillOpacity))
                        : (string)null;

    string s3 = sb.ToString();
    // The same markup goes to every page the object's bounds cover, so an object crossing a page
    // edge appears on each of those pages.
    for (int i = xmin; i <= xmax; i++)
    {
      for (int j = ymin; j <= ymax; j++)
      {
        // Transparency is wrapped in temporary settings per page so that it does not carry over to
        // later objects.
        if (s1 != null)
        {
          // set transparency on all pages in selection
          writer.beginTemporarySettings(i, j, shadowing);
          writer.addOperator(i, j, false, "gs", s1);
        }
        if (hasPen)
        {//Pen StrokeColor 
          writer.setDashAndWidth(i, j, shadowing, p);
          // While shadowing, the stroke color is left as it is, so shadows get the page's current
          // shadow color rather than the pen's.
          if (!shadowing)
            writer.setStrokingColor(i, j, p.Color);
        }
        if (hasBrush && !shadowing)
        {
          switch (brushType)
          {
            case 1: writer.setFillColor(i, j, fillgradient.Color); break;
            case 2: writer.setPattern(i, j, pattern); break;
            default: break;
          }
        }
        writer.addMarkups(i, j, s3, shadowing);
        if (s1 != null)
          writer.endTemporarySettings(i, j, shadowing);
      }
    }
  }

  //___________________________________________
  float prevx, prevy;
  private void GenerateText(GoText t, Font f)
  {
    RectangleF b = t.Bounds;
    string textStr = t.Text;
    if (textStr.Length == 0)
      return;

    Font tFont = t.Font;
    if (tFont == null)
      return;
    float ls = tFont.GetHeight();

    if (!t.Multiline)
    {  // skip past linebreaks
      int nextline2 = FindFirstLineBreak(textStr, 0);
      if (nextline2 >= 0)
        textStr = textStr.Substring(0, nextline2);
    }
    StringFormat fmt = getStringFormat(t, writer.View);

    float ypos = 0;

    // nextline is character index of beginning of next line (after skipping over terminator);
    // we need these weird loops in order to avoid printing a bogus final last empty line
    int nextline = 0, breakIndex = -1, newIndex = -1;
    bool done = false;
    while (!done)
    {
      breakIndex = FindFirstLineBreak(textStr, nextline, ref newIndex);
      if (breakIndex == -1)
      {
        breakIndex = textStr.Length;
        done = true;
      }

      // Once the last break has been passed, nextline keeps the value set on the final pass, so
      // this only guards against a start after the end.
      if (nextline <= breakIndex)
      {
        string line = textStr.Substring(nextline, breakIndex - nextline);
        if (line.Length > 0)
        {
          RectangleF r = new RectangleF(0, ypos, b.Width, b.Height - ypos);
          drawString(t, line, r, tFont, f, fmt, t.RightToLeft);
          if (t.Wrapping)
          {
            int chars;
            int lines;
            SizeF sz = Resources.dummyG.MeasureString(line, tFont, new SizeF(r.Width, r.Height), fmt, out chars, out lines);
            // Wrapped lines advance by their measured height, which can cover several rows.
            ypos += sz.Height;
          }
          else
          {
            ypos += ls;
          }
        }
        else
        {
          ypos += ls;
        }
      }
      nextline = newIndex;
    }
  } // end of GenerateText to PDF

  private int FindFirstLineBreak(string str, int start)
  {
    int nextline = 0;
    return FindFirstLineBreak(str, start, ref nextline);
  }
  private int FindFirstLineBreak(string str, int start, ref int nextline)
  {
    // don't recognize line break in middle of word
    int newIndex = str.IndexOfAny(myNewlineArray, start);
    if (newIndex >= 0)
    {
      // CRLF counts as one break; a lone CR or LF also counts.
      if (str[newIndex] == '\r' && newIndex + 1 < str.Length && str[newIndex + 1] == '\n')
        nextline = newIndex + 2;
      else
        nextline = newIndex + 1;
    }
    return newIndex;
  }

  private StringFormat getStringFormat(GoText t, GoView view)
  {
    StringFormat fmt = new StringFormat(StringFormat.GenericTypographic);
    fmt.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    fmt.Trimming = t.StringTrimming;
    // LineLimit stops partly visible lines being shown when trimming is on; with no trimming they
    // are allowed.
    if (t.StringTrimming == StringTrimming.None)
      fmt.FormatFlags &= ~StringFormatFlags.LineLimit;
    else
      fmt.FormatFlags |= StringFormatFlags.LineLimit;
    switch (t.Alignment)
    {
      // Any unknown alignment is treated as left-aligned.
      default:
      case GoText.AlignLeft:
      case GoText.AlignTopLeft:
      case GoText.AlignBottomLeft:
        fmt.Alignment = StringAlignment.Near; break;
      case GoText.AlignTop:
      case GoText.AlignCenter:
      case GoText.AlignBottom:
        fmt.Alignment = StringAlignment.Center; break;
      case GoText.AlignRight:
      case GoText.AlignTopRight:
      case GoText.AlignBottomRight:
        fmt.Alignment = StringAlignment.Far; break;
    }
    if (isRightToLeft(t, view))
      fmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
    // else left to right
    else
      fmt.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;

    if (t.Wrapping)
      fmt.FormatFlags &= ~StringFormatFlags.NoWrap;
    else
      fmt.FormatFlags |= StringFormatFlags.NoWrap;
    return fmt;
  }

  private bool isRightToLeft(GoText t, GoView view)
  {
    if (t.RightToLeftFromView && view != null)
      return view.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
    return t.RightToLeft;
  }

  private void drawString(GoText t, string str, RectangleF rect, Font font, Font sub, StringFormat fmt, bool r2l)
  {
    float ls = font.GetHeight();
    if (!t.Wrapping)
    {
      RectangleF r = rect;
      // Without wrapping, one line of height plus one unit is allowed.
      r.Height = M.Min(r.Height, ls + 1);

      float swidth = getStringWidth(str, font, fmt);
      r = GetXPos(t, swidth, r);

      float scale = getScale(str, font, sub);
      drawString2(str, r.X, r.Y, scale, font, r2l); // PDF 
    }
    else
    { // split string into words according to wrappingWidth, and draw each
      // Lines never wrap wider than the text bounds, even when WrappingWidth is larger.
      float ww = M.Min(t.WrappingWidth, rect.Width);

      string rem = str; // remainder to add as we can
      RectangleF r2 = rect;
      RectangleF r = rect;
      while (rem.Length > 0)
      {
        string first = getFirstWord(rem);
        rem = rem.Substring(first.Length);

        // Measured widths are cut by 10% before they are compared, so a line can be a little wider
        // than ww and still fit.
        const float kTextWidthFudge = 0.9f;

        // A word too wide on its own is split into pieces, each at least one character, which
        // ensures progress even when a single character does not fit.
        while (getStringWidth(first, font, fmt) * kTextWidthFudge > ww)
        {
          int i = 1;
          // binary search might be faster, but easier to probe incrementally...
          for (; getStringWidth(first.Substring(0, i), font, fmt) * kTextWidthFudge <= ww; i++)
          {
          }
          i--;
          if (i < 1)
            i = 1;
          string part = first.Substring(0, i);
          r = GetXPos(t, getStringWidth(part, font, fmt), r2);
          float scale = getScale(part, font, sub);
          drawString2(part, r.X, r.Y, scale, font, r2l);
          r2.Y += ls;
          r2.Height -= ls;
          first = first.Substring(i);

          // Breaking here leaves the rest of the word in first, which is still drawn below on the
          // next row.
          if (r2.Height < ls)
            break; // stop if not enough room for a second line of wrapped text
        }

        string nextword = getFirstWord(rem);
        while (nextword.Length > 0 && (getStringWidth(first + nextword, font, fmt) * kTextWidthFudge) <= ww)
        {
          first = first + nextword;
          rem = rem.Substring(nextword.Length);
          nextword = getFirstWord(rem);
        }
        r = GetXPos(t, getStringWidth(first, font, fmt), r2);
        float scale2 = getScale(first, font, sub);
        drawString2(first, r.X, r.Y, scale2, font, r2l);
        r2.Y += ls;
        r2.Height -= ls;
      }
    }
  }

  private string getFirstWord(string str)
  {
    // take the first word together with the whitespace that follows it
    int len = str.Length;
    int i = 0;
    for (; i < len && !char.IsWhiteSpace(str[i]); i++) ;
    // The whitespace after the word is kept with it, so joining words back together keeps their
    // spacing.
    for (; i < len && char.IsWhiteSpace(str[i]); i++) ;
    if (i >= len)
      return str;
    else
      return str.Substring(0, i);
  }

  private float getStringWidth(string str, Font font, StringFormat fmt)
  {
    return Resources.dummyG.MeasureString(str, font, new PointF(), fmt).Width;
  }

  private RectangleF GetXPos(GoText t, float swidth, RectangleF rect)
  {
    // The text is clamped to the rectangle width before it is aligned, so overlong text starts at
    // the left edge.
    if (swidth > rect.Width)
      swidth = rect.Width;
    switch (t.Alignment)
    {
      case GoText.AlignLeft:
      case GoText.AlignTopLeft:
      case GoText.AlignBottomLeft:
        rect.Width = swidth;
        break;
      case GoText.AlignTop:
      case GoText.AlignCenter:
      case GoText.AlignBottom:
        rect.X = rect.X + rect.Width / 2 - swidth / 2;
        rect.Width = swidth;
        break;
      case GoText.AlignRight:
      case GoText.AlignTopRight:
      case GoText.AlignBottomRight:
        rect.X = rect.X + rect.Width - swidth;
        rect.Width = swidth;
        break;
      default:
        rect.Width = swidth;
        break;
    }

    return rect;
  }

  private void drawString2(string line, float x, float y, float scale, Font f, bool r2l)
  {
    if (line.Length == 0)
      return;
    // Td is relative, and y runs downward in the bounds but upward in the flipped text space,
    // which is why the difference is reversed.
    Resources.addOperator(tempstream, "Td", x - prevx, prevy - y);
    writer.displayString(tempstream, f, line, r2l);

    //update the new 'prev'
    prevx = x;
    prevy = y;
    return;
  }
}
}
