using System;
using System.Drawing;
using System.Drawing.Printing;
using Northwoods.Go;

namespace Northwoods.Go.Pdf { 
  // A GoPdfGenerator for the GoShape class, which draws the path returned by MakePath.
  internal class GoShapeGenerator : GoPdfGenerator {
    public override System.Type Type { get { return typeof(GoShape); } }

    // Render an object in your specialized way, which might not be via DrawObject.
    protected override void RenderObject(GoObject obj) {
      // Only an exact GoRectangle takes this path; subclasses still go through MakePath.
      if (obj.GetType() == typeof(GoRectangle)) {  // just an optimized case
        GoRectangle r = obj as GoRectangle;
        DrawRectangle(r.Pen, r.Brush, r.Bounds);
      } else {
        GoShape s = obj as GoShape;
        // Every other shape is drawn from the path it builds, with its own pen and brush.
        DrawPath(s.Pen, s.Brush, s.MakePath());
      }
    }
  }
}
