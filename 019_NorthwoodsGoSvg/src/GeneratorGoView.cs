using System;
using System.Drawing;
using System.Xml;
using System.Collections;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Svg {
  /// <summary>
  /// This class is used to generate SVG for the view.  It must be derived from GoSvgGenerator.
  /// </summary>
  internal class GeneratorGoView : GoSvgGenerator {

    /// <summary>
    /// Create an instance of this class that knows how to generate SVG for GoViews.
    /// </summary>
    public GeneratorGoView() {
      TransformerType = typeof(GoView);
    }

    // override methods that generate SVG

    /// <summary>
    /// Generate SVG attributes that apply to an entire SVG document.
    /// </summary>
    public override void GenerateAttributes(Object obj) {
      XmlTextWriter xml = XmlTextWriter;

      xml.WriteAttributeString("text-rendering", "optimizeLegibility");
      xml.WriteAttributeString("image-rendering", "optimizeQuality");
      xml.WriteAttributeString("font-family", GoText.DefaultFontFamilyName);
      xml.WriteAttributeString("font-size", GoText.DefaultFontSize.ToString() + "pt");
    }

    /// <summary>
    /// Generate the sequence of SVG elements that represent the entire document
    /// being viewed by a view.  The object is a GoView.
    /// </summary>
    public override void GenerateBody(Object obj) {
      // The view passed in must be the very instance the writer holds, because every helper below
      // reads View rather than obj.
      if (obj == null || obj != (Object)View) {
        throw new InvalidOperationException("SVG generation: inconsistent view for GeneratorGoView--should be same as SvgWriter's View");
      }
      // Order sets stacking: later elements paint over earlier ones, so paper goes first, then
      // image and grid, then objects on top.
      GeneratePaperColor();
      GenerateBackgroundDecoration();
      GenerateObjects();
    }

    /// <summary>
    /// Iterate through all of the objects, calling SvgWriter render for
    /// each one that is supposed to be visible in the view at this time.
    /// </summary>
    public virtual void GenerateObjects() {
      GoSvgWriter sw = (GoSvgWriter)Writer;

      GoLayerCollectionEnumerator layers = View.Layers.GetEnumerator();
      while (layers.MoveNext()) {
        GoLayer layer = layers.Current;
        // Layers in view are drawn only when the whole view is painted; other layers are always
        // walked, so their objects can be exported on request.
        if (!layer.IsInView || sw.PaintView) {
          GoLayerEnumerator objects = layer.GetEnumerator();
          while (objects.MoveNext()) {
            GoObject obj = objects.Current;
            // Objects outside the clip bounds are skipped, even if listed for export.
            if (sw.ClipBounds.IntersectsWith(obj.Bounds)) {
              // In a view layer every intersecting object is drawn; elsewhere only objects found
              // in the writer's Objects collection are.
              if (layer.IsInView || IsInCollection(sw.Objects, obj)) {
                sw.Render(obj);
              }
            }
           }
        }
      }
    }

    /// <summary>
    /// Compares by reference, so an equal but distinct object does not count; an empty collection
    /// always yields false.
    /// </summary>
    private bool IsInCollection(System.Collections.ICollection coll, Object obj) {
        foreach (object o in coll) {
          if (o == obj) return true;
        }
        return false;
    }

    /// <summary>
    /// Output a background rectangle with the same color as the Document.PaperColor
    /// client area of the view.
    /// </summary>
    public virtual void GeneratePaperColor() {
      XmlTextWriter xml = XmlTextWriter;
      GoSvgWriter sw = (GoSvgWriter)Writer;

      if (!sw.PaintView) return;

      Color c = View.Document.PaperColor;
      // Falls back to the view's back colour when the document has no paper colour; if both are
      // empty, no rectangle is written.
      if (c == Color.Empty) {
        c = View.BackColor;
      }
      if (c != Color.Empty) {
        Brush b = new SolidBrush(c);
        RectangleF clip = sw.ClipBounds;
        // The rectangle covers the clip bounds exactly, with zero corner radius.
        WriteRectangle(null, b, clip, new SizeF(0, 0));
        b.Dispose();
      }
    }

    /// <summary>
    /// Generate a rendering of any grid and background image.
    /// </summary>
    public virtual void GenerateBackgroundDecoration() {
      XmlTextWriter xml = XmlTextWriter;
      GoSvgWriter sw = (GoSvgWriter)Writer;

      if (!sw.PaintView) return;

      Image bkgnd = View.BackgroundImage;
      if (bkgnd != null) {
        // The image is emitted directly instead of through Render, so its shared definition must
        // be found or created here before referencing it.
        String name = sw.FindShared(bkgnd);  // because we don't call Render
        if (name == null) {
          name = sw.MakeShared(bkgnd);  // because we don't call Render
          sw.Define(bkgnd);
        }
        xml.WriteStartElement("use");
        // The reference resolves only if the shared definition carries this same name.
        xml.WriteAttributeString("xlink:href", "#" + name);
        xml.WriteEndElement();
      }

      RectangleF clip = sw.ClipBounds;
      // Any other grid style writes no grid.
      switch (View.GridStyle) {
        case GoViewGridStyle.HorizontalVerticalLines:
          GenerateGridLines(clip);
          break;
        case GoViewGridStyle.Points:
          GenerateGridCrosses(new SizeF(1, 1), clip);
          break;
        case GoViewGridStyle.Crosses:
          GenerateGridCrosses(new SizeF(6, 6), clip);
          break;
      }
    }

    /// <summary>
    /// Draw a grid using horizontal and vertical lines.
    /// </summary>
    public virtual void GenerateGridLines(RectangleF clipRect) {
      XmlTextWriter xml = XmlTextWriter;

      float cellw = View.GridCellSize.Width;
      float cellh = View.GridCellSize.Height;
      Color color = View.GridColor;
      float penwidth = View.GridPenWidth;
      DashStyle dash = View.GridPenDashStyle;
      // Falls back to the fore colour; with no usable colour the grid is not written.
      if (color == Color.Empty) {
        color = View.ForeColor;
        if (color == Color.Empty) {
          return;
        }
      }
      Pen p = new Pen(color, penwidth);
      p.DashStyle = dash;
      // Widening by one cell on each side before snapping keeps a grid point at or before each
      // clip edge.
      float left = clipRect.X - cellw;
      float top = clipRect.Y - cellh;
      float right = clipRect.X + clipRect.Width + cellw;
      float bottom = clipRect.Y + clipRect.Height + cellh;
      PointF topleft = View.FindNearestGridPoint(new PointF(left, top));
      PointF bottomright = View.FindNearestGridPoint(new PointF(right, bottom));
      String path = "";
      // Snapped range is wider than the clip, so only lines within the clip are kept; each
      // vertical line spans the full clip height.
      for (float x = topleft.X; x < bottomright.X; x += cellw) {
        if (x >= clipRect.X && x <= clipRect.X + clipRect.Width) {
          path += " M" + x + " " + clipRect.Y + " v" + clipRect.Height;
        }
      }
      for (float y = topleft.Y; y < bottomright.Y; y += cellh) {
        if (y >= clipRect.Y && y <= clipRect.Y + clipRect.Height) {
          path += " M" + clipRect.X + " " + y + " h" + clipRect.Width;
        }
      }
      // All lines go into one path element.
      WritePath(p, null, path);
      p.Dispose();
    }

    /// <summary>
    /// Draw a grid using little crosses or little dots at the intersections.
    /// </summary>
    public virtual void GenerateGridCrosses(SizeF cross, RectangleF clipRect) {
      XmlTextWriter xml = XmlTextWriter;

      float cellw = View.GridCellSize.Width;
      float cellh = View.GridCellSize.Height;
      Color color = View.GridColor;
      DashStyle dash = View.GridPenDashStyle;
      if (color == Color.Empty) {
        color = View.ForeColor;
        if (color == Color.Empty) return;
      }
      float penwidth = View.GridPenWidth;
      Pen p = new Pen(color, penwidth);
      p.DashStyle = dash;
      float left = clipRect.X - cellw;
      float top = clipRect.Y - cellh;
      float right = clipRect.X + clipRect.Width + cellw;
      float bottom = clipRect.Y + clipRect.Height + cellh;
      PointF topleft = View.FindNearestGridPoint(new PointF(left, top));
      PointF bottomright = View.FindNearestGridPoint(new PointF(right, bottom));
      // Sizes below 2 in both directions are drawn as 1-unit dots, one ellipse element per grid
      // point; larger sizes become crosses in a single path.
      if (cross.Height < 2 && cross.Width < 2) {
        float size = 1;
        for (float x = topleft.X; x < bottomright.X; x += cellw) {
          for (float y = topleft.Y; y < bottomright.Y; y += cellh) {
            if (x >= clipRect.X && x <= clipRect.X+clipRect.Width && 
                y >= clipRect.Y && y <= clipRect.Y+clipRect.Height) {
              WriteEllipse(p, null, new RectangleF(x, y, size, size));
            }
          }
        }
      } else {
        String path = "";
        for (float x = topleft.X; x < bottomright.X; x += cellw) {
          for (float y = topleft.Y; y < bottomright.Y; y += cellh) {
            if (x >= clipRect.X && x <= clipRect.X+clipRect.Width && 
                y >= clipRect.Y && y <= clipRect.Y+clipRect.Height) {
              // Each arm is centred on the grid point, e.g. a 6-unit cross runs from y-3 to y+3.
              path += " M" + x + " " + (y-cross.Height/2) + " v" + cross.Height;
              path += " M" + (x-cross.Width/2) + " " + y + " h" + cross.Width;              
            }
          }
        }
        WritePath(p, null, path);
      }
      p.Dispose();
    }
  }
}
