using System;
using System.Drawing;
using Northwoods.Go;

namespace Shaper {
/// <summary>
/// A polygon of the polygon layer. With the Bezier style its points run anchor, control, control,
/// anchor, ...; the curve passes through the anchors and is pulled toward the control points.
/// </summary>
[Serializable]
public class PolygonShape : GoPolygon {

  public PolygonShape() {
  }

  /// <summary>
  /// Moves the control points so that the curve turns through each anchor without a corner: at
  /// each anchor its two control points lie on one line, the anchor halfway between them, along
  /// the direction from the anchor before to the anchor after. When the last anchor is the first
  /// one again, the figure is a closed loop and is smooth there too. The anchors stay where they
  /// are; a polygon whose point count is not 3n+1 is left alone.
  /// </summary>
  public void MakeSmooth() {
    PointF[] pts = CopyPointsArray();
    if (pts.Length < 4 || (pts.Length - 1) % 3 != 0) return;
    int n = (pts.Length - 1) / 3;  // curves; anchors 0..n
    bool closed = (pts[0] == pts[3*n]);
    PointF[] tangent = new PointF[n+1];
    for (int k = 0; k <= n; k++) {
      // Without a neighbour on one side (an open end), the anchor itself stands in for it.
      PointF before = (k > 0 ? pts[3*(k-1)] : (closed ? pts[3*(n-1)] : pts[0]));
      PointF after = (k < n ? pts[3*(k+1)] : (closed ? pts[3] : pts[3*n]));
      tangent[k] = new PointF((after.X - before.X)/6, (after.Y - before.Y)/6);
    }
    if (closed) tangent[n] = tangent[0];
    for (int k = 0; k < n; k++) {
      PointF a = pts[3*k], b = pts[3*(k+1)];
      pts[3*k+1] = new PointF(a.X + tangent[k].X, a.Y + tangent[k].Y);
      pts[3*k+2] = new PointF(b.X - tangent[k+1].X, b.Y - tangent[k+1].Y);
    }
    SetPoints(pts);
  }
}
}
