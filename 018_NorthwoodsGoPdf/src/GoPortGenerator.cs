using System;
using System.Drawing;
using System.Drawing.Printing;
using Northwoods.Go;

namespace Northwoods.Go.Pdf { 
  // A GoPdfGenerator for the GoPort class, which can draw either its own path or its PortObject.
  // GoPortStyle.None ports are omitted.
  internal class GoPortGenerator : GoPdfGenerator {
    public override System.Type Type { get { return typeof(GoPort); } }

    // Render an object in your specialized way, which might not be via DrawObject.
    protected override void RenderObject(GoObject obj) {
      GoPort r = obj as GoPort;
      switch (r.Style) {
        // Ports with style None leave nothing in the PDF.
        case GoPortStyle.None: return;
        case GoPortStyle.Object:
          // The port object is moved onto the port's bounds first so it is drawn where the port
          // is.
          r.PortObject.Bounds = r.Bounds;
          DrawGoObject(r.PortObject);
          break;
        // Any other style draws the port's own path.
        default: DrawPath(r.Pen, r.Brush, r.MakePath()); break;
      }
    }  
  }
}
