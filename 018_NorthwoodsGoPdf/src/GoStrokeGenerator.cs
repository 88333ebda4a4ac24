using System;
using System.Drawing;
using System.Drawing.Printing;
using Northwoods.Go;

namespace Northwoods.Go.Pdf { 
  // A GoPdfGenerator for the GoStroke class; the base class draws the stroke, and this adds the arrowheads.
  internal class GoStrokeGenerator : GoPdfGenerator {
    public override System.Type Type { get { return typeof(GoStroke); } }

    // Render an object in your specialized way, which might not be via DrawObject.
    protected override void RenderObject(GoObject obj) {
      GoStroke stroke = obj as GoStroke;
      // The stroke line itself comes from the base renderer; the arrowheads are drawn over it.
      base.RenderObject(obj);

      // Draw each arrow.
      if (stroke.ToArrow) {
        PointF anchor = stroke.ToArrowAnchorPoint;
        PointF tip = stroke.ToArrowEndPoint;
        PointF[] pts = new PointF[4];
        // The flag tells CalculateArrowhead which end of the stroke the head belongs to.
        stroke.CalculateArrowhead(anchor, tip, true, pts);
        // The four points form a closed outline, filled with the stroke's Brush only when
        // ToArrowFilled is set.
        DrawLines(stroke.Pen, (stroke.ToArrowFilled?stroke.Brush:null), true, pts);
      }
      if (stroke.FromArrow) {
        PointF anchor = stroke.FromArrowAnchorPoint;
        PointF tip = stroke.FromArrowEndPoint;
        PointF[] pts = new PointF[4];
        stroke.CalculateArrowhead(anchor, tip, false, pts);
        DrawLines(stroke.Pen, (stroke.FromArrowFilled?stroke.Brush:null), true, pts);
      }
    }  
  }
}
