using System.Drawing;
using System.Drawing.Printing;
using Northwoods.Go;

namespace Northwoods.Go.Pdf { 
  // A GoPdfGenerator for GoSubGraph.
  //
  // The main difference is that GoSubGraph also handles transparency in its BackgroundColor.
  internal class GoSubGraphGenerator : GoPdfGenerator {
    public override System.Type Type { get { return typeof(GoSubGraph); } }

    // Render an object in your specialized way, which might not be via DrawObject.
    protected override void RenderObject(GoObject obj) {
      GoSubGraph g = obj as GoSubGraph;
      // Skips the fill and border entirely when both colours are empty, yet the insides are still
      // drawn.
      if ((g.BorderPen!=null && !g.BorderPen.Color.IsEmpty) || !g.BackgroundColor.IsEmpty) {
        // Opacity is a percentage, so 50 scales each alpha by 0.5, e.g. 200 becomes 100.
        float alpha = g.Opacity/100.0f;
        Pen pen = null;
        if (g.BorderPen != null) {
          Color c = g.BorderPen.Color;
          // Works on a clone so the subgraph's own BorderPen keeps its colour.
          pen = g.BorderPen.Clone() as Pen;
          pen.Color = Color.FromArgb((byte)(c.A*alpha), c.R, c.G, c.B);
        }
        Color bc = g.BackgroundColor;
        Brush brush = new SolidBrush(Color.FromArgb((byte)(bc.A*alpha), bc.R, bc.G, bc.B));
        DrawRectangle(pen, brush, g.Bounds);
      }
      base.RenderObject(obj);  // draw the insides
    }
  }
}
