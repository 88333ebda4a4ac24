using Swf = System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Northwoods.Go;

namespace Northwoods.Go.Pdf { 
  // A GoPdfGenerator for the GoListGroup class.
  //
  // This draws the bounding Brush and BorderPen, if any.
  // Then it asks non-PDF-specific code to draw the list items.
  // Then it draws the line separating the rows or columns.
  internal class GoListGroupGenerator : GoPdfGenerator {
    public override System.Type Type { get { return typeof(GoListGroup); } }

    // Render an object in your specialized way, which might not be via DrawObject.
    protected override void RenderObject(GoObject obj) {
      GoListGroup g = obj as GoListGroup;
      // Background and border come first so the items drawn by the base renderer paint over them.
      if (g.Brush != null || g.BorderPen != null) {
        SizeF corner = g.Corner;
        // An empty Corner means square corners; any nonzero size rounds them.
        if (corner.IsEmpty) {
          DrawRectangle(g.BorderPen, g.Brush, g.Bounds);
        } else {
          DrawRoundedRectangle(g.BorderPen, g.Brush, g.Bounds, corner);
        }
      }
      base.RenderObject(g);  // draws the items inside the list
      if (g.LinePen != null) {  // draw separator lines
        bool vert = g.Orientation == Swf.Orientation.Vertical;
        GoObject prev = null;
        // Separators go only between neighbours, so n items give n-1 lines and zero or one item
        // gives none.
        foreach (GoObject item in g) {
          if (prev != null) {
            if (vert) {  // it's a vertical list; draw a horizontal line between the items
              // The line sits midway across the gap, e.g. a previous Bottom of 40 and a next Top
              // of 50 put it at y=45, spanning the group's full width.
              float h = (prev.Bottom + item.Top)/2;
              Resources.addOperator(tempstream, "m", g.Left, h);
              Resources.addOperator(tempstream, "l", g.Right, h);
            } else {  // draw a vertical line between the items
              float x = (prev.Right + item.Left)/2;
              Resources.addOperator(tempstream, "m", x, g.Top);
              Resources.addOperator(tempstream, "l", x, g.Bottom);
            }
          }
          prev = item;
        }
        // All separator segments are stroked in one commit with LinePen and no fill.
        commit(g.LinePen, null, System.Drawing.Drawing2D.FillMode.Winding);
      }
    }
  }
}
