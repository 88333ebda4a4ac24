using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Northwoods.Go.Svg {

  /// <summary>
  /// A standard Transformer used to generate the appropriate &lt;svg&gt; elements for a specific Go object class.
  /// The derived generator classes override methods like
  /// <see cref="Northwoods.Go.Xml.GoXmlTransformer.GenerateDefinitions">GenerateDefinitions</see>,
  /// <see cref="Northwoods.Go.Xml.GoXmlTransformer.GenerateAttributes">GenerateAttributes</see>,
  /// <see cref="Northwoods.Go.Xml.GoXmlTransformer.GenerateBody">GenerateBody</see>,
  /// and
  /// <see cref="Northwoods.Go.Xml.GoXmlTransformer.GenerateElementFinish">GenerateElementFinish</see>,
  /// and then use methods like <see cref="Northwoods.Go.Xml.GoXmlTransformer.WriteStartElement">WriteStartElement</see>, 
  /// <see cref="Northwoods.Go.Xml.GoXmlTransformer.WriteEndElement">WriteEndElement</see>, and
  /// <see cref="Northwoods.Go.Xml.GoXmlTransformer.WriteAttrVal">WriteAttrVal</see>.
  /// </summary>
  public class GoSvgGenerator : GoXmlTransformer {

    /// <summary>
    /// Constructs a GoSvgGenerator.
    /// </summary>
    public GoSvgGenerator() : base() {}

    /// <summary>
    /// Gets the GoView of the GoSvgWriter that is doing the SVG serialization.
    /// </summary>
    public GoView View {
      get {
        return ((GoSvgWriter)Writer).View;
      }
    }

    /// <summary>
    /// This method writes a line to the Writer stream, using the given Pen.
    /// </summary>
    public virtual void WriteLine(Pen p, PointF a, PointF b) {
      WriteStartElement("line");
      WriteBrushAttributes(null);
      WritePenAttributes(p);
      WriteAttrVal("x1", a.X);
      WriteAttrVal("y1", a.Y);
      WriteAttrVal("x2", b.X);
      WriteAttrVal("y2", b.Y);
      WriteEndElement(); // line
    }
    /// <summary>
    /// A convenience method to write a line to the Writer stream, using the given Pen.
    /// </summary>
    public void WriteLine(Pen p, float ax, float ay, float bx, float by) {
      WriteLine(p, new PointF(ax, ay), new PointF(bx, by));
    }
    /// <summary>
    /// This method writes lines to the Writer stream, using the given Pen.
    /// </summary>
    public virtual void WriteLines(Pen p, PointF[] v) {
      WriteStartElement("polyline");
      WriteBrushAttributes(null);
      WritePenAttributes(p);
      String loc = "";
      for (int i = 0; i < v.Length; i++) {
        // Points are joined as "x,y" pairs separated by spaces, for example "1,2 3,4 ".
        PointF point = (PointF)v[i];
        loc += XmlConvert.ToString(point.X) + "," +
               XmlConvert.ToString(point.Y) + " ";
      }
      WriteAttrVal("points", loc);
      WriteEndElement(); // polyline
    }
    /// <summary>
    /// This method writes a rectangle to the Writer stream, using the given Pen and Brush.
    /// </summary>
    public virtual void WriteRectangle(Pen p, Brush b, RectangleF r, SizeF corner) {
      WriteStartElement("rect");
      WriteBrushAttributes(b);
      WritePenAttributes(p);
      WriteAttrVal("x", r.X);
      WriteAttrVal("y", r.Y);
      WriteAttrVal("width", r.Width);
      WriteAttrVal("height", r.Height);
      // Corner radii are written only when both are positive, so a zero corner gives a plain rect.
      if (corner.Width > 0 && corner.Height > 0) {
        WriteAttrVal("rx", corner.Width);
        WriteAttrVal("ry", corner.Height);
      }
      WriteEndElement(); // rect
    }
    /// <summary>
    /// A convenience method to write a rectangle to the Writer stream, using the given Pen and Brush.
    /// </summary>
    public void WriteRectangle(Pen p, Brush b, RectangleF r) {
      WriteRectangle(p, b, r, new SizeF(0f, 0f));
    }
    /// <summary>
    /// A convenience method to write a rectangle to the Writer stream, using the given Pen and Brush.
    /// </summary>
    public void WriteRectangle(Pen p, Brush b, float x, float y, float w, float h) {
      WriteRectangle(p, b, new RectangleF(x, y, w, h), new SizeF(0f, 0f));
    }
    /// <summary>
    /// This method writes an ellipse to the Writer stream, using the given Pen and Brush.
    /// </summary>
    public virtual void WriteEllipse(Pen p, Brush b, RectangleF r) {
      WriteStartElement("ellipse");
      WriteBrushAttributes(b);
      WritePenAttributes(p);
      WriteAttrVal("cx", r.X + r.Width / 2f);
      WriteAttrVal("cy", r.Y + r.Height / 2f);
      WriteAttrVal("rx", r.Width / 2f);
      WriteAttrVal("ry", r.Height / 2f);
      WriteEndElement(); // ellipse
    }
    /// <summary>
    /// This method writes a closed polygon to the Writer stream, using the given Pen and Brush.
    /// </summary>
    public virtual void WritePolygon(Pen p, Brush b, PointF[] poly) {
      // Fewer than two points cannot form a polygon, so nothing is written.
      if (poly == null || poly.Length < 2)
        return;
      String p_descr = "M" + XmlConvert.ToString(poly[0].X) + " " + XmlConvert.ToString(poly[0].Y) + " ";
      for (int i = 1; i < poly.Length; i++) {
        PointF pt = poly[i];
        p_descr += "L" + XmlConvert.ToString(pt.X) + " " + XmlConvert.ToString(pt.Y) + " ";
      }
      // Z closes the shape back to the first point, so the first point is not repeated.
      p_descr += "Z";
      WritePath(p, b, p_descr);
    }

    /// <summary>
    /// Writes an SVG "path" element with the given path description,
    /// using the given Pen and Brush.
    /// </summary>
    public virtual void WritePath(Pen p, Brush b, string pathdesc) {
      WriteStartElement("path");
      WriteBrushAttributes(b);
      WritePenAttributes(p);
      WriteAttrVal("d", pathdesc);
      WriteEndElement(); // path
    }

    /// <summary>
    /// Writes the fill attributes based on the specified <see cref="Brush"/>.
    /// If <paramref name="b"/> is null, no fill is used (fill="none").
    /// </summary>
    public virtual void WriteBrushAttributes(Brush b) {
      if (b != null) {
        // Brush attributes are written by the generator registered for the brush's runtime type,
        // so a new brush kind needs its own generator.
        Writer.InvokeGenerateAttributes(b.GetType(), b);
      } else {
        WriteAttrVal("fill", "none");
      }
    }
    /// <summary>
    /// Writes the stroke attributes based on the specified <see cref="Pen"/>.
    /// If <paramref name="p"/> is null or its color is empty, no stroke is used (stroke="none").
    /// </summary>
    public virtual void WritePenAttributes(Pen p) {
      // An empty pen colour counts as no pen, so transparent-default pens draw no stroke.
      if (p != null && p.Color != Color.Empty) {
        Writer.InvokeGenerateAttributes(p.GetType(), p);
      } else {
        WriteAttrVal("stroke", "none");
      }
    }
  
    /// <summary>
    /// Translates a GDI+ <see cref="Color"/> into a SVG "rgb(rr,gg,bb)" string.
    /// </summary>
    public virtual string TranslateColor(Color c) {
      // Alpha is not part of the colour string; TranslateAlpha gives it as a separate opacity
      // value.
      return "rgb(" + XmlConvert.ToString(c.R) + "," +
                      XmlConvert.ToString(c.G) + "," +
                      XmlConvert.ToString(c.B) + ")";
    }
    /// <summary>
    /// Translates the alpha channel of a GDI+ <see cref="Color"/> into a SVG opacity value (0.0-1.0).
    /// </summary>
    public virtual string TranslateAlpha(Color c) {
      int a = c.A;
      // A = 128 gives about 0.502; 0 is fully transparent and 255 is fully opaque.
      return XmlConvert.ToString(a / 255f); // opacity: 0.0(invis)-1.0(opaque) 
    }

    /// <summary>
    /// Iterates through a graphics path and generates
    /// a path description capable of being used in an SVG "path"
    /// element.
    /// </summary>
    public virtual string TranslateGraphicsPath(GraphicsPath path) {
      string p_descr = "";
      try {
        PointF[] pts = path.PathPoints;
        byte[] ptypes = path.PathTypes;
        string lastdesc = "";
        // Going only to the shorter of the two arrays keeps the indexes in range even if the point
        // and type arrays differ in length.
        for (int i = 0; i < Math.Min(pts.Length, ptypes.Length); i++) {
          string desc = "M";
          int ptype = ptypes[i];
          bool closed = false;
          if ((ptype & (int)PathPointType.CloseSubpath) != 0) {
            closed = true;
            // The 0x80 close flag is cleared before the type is read; the type mask below also
            // drops the marker bit 0x20 and the dash-mode bit 0x10.
            ptype &= 0x7f;
          }
          int ltype = ptype & (int)PathPointType.PathTypeMask;
          switch (ltype) {
            case (int)PathPointType.Start: desc = "M"; break;
            case (int)PathPointType.Line: desc = "L"; break;
            case (int)PathPointType.Bezier: desc = "C"; break;
            // Unknown point types are written in the form ?n?, which makes the path description
            // invalid.
            default: desc = "?" + XmlConvert.ToString(ptype) + "?"; break;
          }
          // A command letter is written only when it changes, because SVG repeats the last command
          // for further coordinates; a Bezier segment's three points then follow a single C.
          if (desc != lastdesc) {
            p_descr += desc;
            lastdesc = desc;
          }
          p_descr += XmlConvert.ToString(pts[i].X) + " " + XmlConvert.ToString(pts[i].Y) + " ";
          // Z ends the subpath here, and the next Start point opens a new one with M.
          if (closed) {
            p_descr += "Z ";
          }
        }
      } catch (Exception) {
      }
      return p_descr;
    }

  } // class GoSvgGenerator

} // Northwoods.Go.Svg space
