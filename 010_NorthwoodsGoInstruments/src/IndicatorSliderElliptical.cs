/*
 * Builds the slider indicator's outline so that it lies along the radius running from the scale's
 * Center to the point for Value, instead of along a straight track. ComputePath gets that point
 * from GetPointForValue and draws either a rectangle rotated onto the radius or a pair of opposed
 * triangles. Horizontal and vertical radii are handled separately because the general case divides
 * by the slope and by its reciprocal.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Instruments {

  [Serializable]
  public class IndicatorSliderElliptical : IndicatorSlider {

    /// <summary>
    /// Create the default slider indicator.
    /// </summary>
    public IndicatorSliderElliptical() {
    }

    // override the slider indicator shape so that the cursor conforms to an ellipse
    protected override void ComputePath(GraphicsPath path) {
      if (Scale != null) {
        GraduatedScale scale = Scale as GraduatedScale;
        // A scale that is not a GraduatedScale has no Center, so the path is left empty.
        if (scale == null) return;
        SizeF size = Dimensions;
        PointF p1 = Scale.GetPointForValue(Value);
        PointF c = scale.Center;
        switch (Style) {
          case IndicatorSliderStyle.Bar: {
            if (p1.Y == c.Y) {
              path.AddRectangle(new RectangleF(p1.X-size.Width/2, p1.Y-size.Height/2, size.Width, size.Height));
            } else if (p1.X == c.X) {
              path.AddRectangle(new RectangleF(p1.X-size.Height/2, p1.Y-size.Width/2, size.Height, size.Width));
            } else {
              // m is the slope of the radius. dx is the X step for moving half the width along the
              // radius, and dy is the X step for moving half the height across it. For example,
              // m=1 gives dx of W/2 divided by √2, which is a step of length W/2 along the
              // diagonal.
              float m = (p1.Y-c.Y)/(p1.X-c.X);
              float dx = size.Width/2 / (float)Math.Sqrt(1 + m*m);
              float dy = size.Height/2 / (float)Math.Sqrt(1 + 1/(m*m));
              PointF q;
              q = new PointF(p1.X+dx, p1.Y+dx*m);
              PointF p2 = new PointF(q.X+dy, q.Y-dy/m);
              PointF p3 = new PointF(q.X-dy, q.Y+dy/m);
              q = new PointF(p1.X-dx, p1.Y-dx*m);
              PointF p4 = new PointF(q.X+dy, q.Y-dy/m);
              PointF p5 = new PointF(q.X-dy, q.Y+dy/m);
              path.AddLine(p2, p3);
              path.AddLine(p3, p5);
              path.AddLine(p5, p4);
              path.AddLine(p4, p2);
              path.CloseFigure();
            }
            break;
          }
          case IndicatorSliderStyle.Triangles: {
            // The width spans both tick lengths plus one triangle height on each side. For
            // example, ticks of 5 and 5 with height 10 give width 40, d=10 and off=20, so each tip
            // sits 10 from p1 and its base lies 10 farther out.
            size.Width = 2*(scale.TickLengthLeft+scale.TickLengthRight + size.Height);
            float d = Math.Min(size.Width/2, size.Height);
            float off = size.Width-(d*2);
            PointF t1, t2, t3, t4, t5, t6;
            if (p1.X == c.X) {
              t1 = new PointF(p1.X,p1.Y-off/2);
              t2 = new PointF(t1.X+size.Height/2,t1.Y-d);
              t3 = new PointF(t2.X-size.Height,t2.Y);

              t4 = new PointF(p1.X,p1.Y+off/2);
              t5 =new PointF(t4.X+size.Height/2,t4.Y+d);
              t6 = new PointF(t5.X-size.Height,t5.Y);
            } else if (p1.Y == c.Y) {
              t1 = new PointF(p1.X-off/2,p1.Y);
              t2 = new PointF(t1.X-d,t1.Y+size.Height/2);
              t3 = new PointF(t2.X,t2.Y-size.Height);
              t4 = new PointF(p1.X+off/2,p1.Y);
              t5 =new PointF(t4.X+d,t4.Y+size.Height/2);
              t6 = new PointF(t5.X,t5.Y-size.Height);
            } else {
              float slope = (p1.Y-c.Y)/(p1.X-c.X);
              float offx = off/2 / (float)Math.Sqrt(1 + slope*slope);
              float xx = d / (float)Math.Sqrt(1 + slope*slope);
              float dy = size.Height/2 / (float)Math.Sqrt(1 + 1/(slope*slope));
              t1 = new PointF(p1.X+offx,p1.Y+offx*slope);
              t2 = new PointF(t1.X+xx+dy,t1.Y+xx*slope-dy/slope);
              t3 = new PointF(t1.X+xx-dy,t1.Y+xx*slope+dy/slope);
              t4 = new PointF(p1.X-offx,p1.Y-offx*slope);
              t5 = new PointF(t4.X-xx+dy,t4.Y-xx*slope-dy/slope);
              t6 = new PointF(t4.X-xx-dy,t4.Y-xx*slope+dy/slope);
            }
            // t1 and t4 are the tips facing p1, and the segment between them joins both triangles
            // into one figure.
            path.AddLine(t1, t2);
            path.AddLine(t2, t3);
            path.AddLine(t3, t1);
            path.AddLine(t1, t4);
            path.AddLine(t4, t5);
            path.AddLine(t5, t6);
            path.AddLine(t6, t4);
            path.CloseFigure();
            break;
          }
        }
      } else {
        // Without a scale, the base class shape is used.
        base.ComputePath(path);
      }
    }
  }
}
