/*
 * Draws the bar as a band along an ellipse instead of a straight line. GetPhasePath takes the
 * angles of the min and max points about the center of the scale's bounds. It adds an arc along
 * this object's Bounds, then a reverse arc along Bounds shrunk by Thickness, and closes the two
 * into one ring segment; FillClockwise picks the direction of the sweep. The phase list, undo
 * records and painting come from IndicatorBar, so phases are drawn as arc bands too. ContainsPoint
 * tests only the radial segment at Value's angle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Northwoods.GoWeb.Instruments
{
    [Serializable]
    public class IndicatorBarElliptical : IndicatorBar {
    // constants
        public const int ChangedFillClockwise = 13410;

        private const float LINE_FUZZ = 3.0f;

    // member variables
        private bool myFillClockwise = true;

        public IndicatorBarElliptical() {}

    // properties
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Determines Whether the IndicatorBar will sweep clockwise or counter-clockwise.")]
        public bool FillClockwise {
            get { return myFillClockwise; }
            set {
                bool old = myFillClockwise;
                if (old != value) {
                    myFillClockwise = value;
                    ResetPath();
                    Changed(ChangedFillClockwise, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }

    // methods

        public override bool ContainsPoint(PointF p)
        {
            IGraduatedScale scale = Scale;
            if (scale == null) return false;
            PointF pt = scale.GetPointForValue(Value);

            // calculate the angle this object would be at using its major/minor axes
            RectangleF rect = ((GoObject)scale).Bounds;
            // The angle is measured from the center of the scale's bounds, and AddArc below takes
            // it in degrees.
            float angle = GoStroke.GetAngle(pt.X - (rect.X + rect.Width / 2),
                                            pt.Y - (rect.Y + rect.Height /2));

            // create a straight line that goes from the center to the edge of the figure
            rect = Bounds;
            GraphicsPath lpath = new GraphicsPath();
            // The last point of a 1-degree arc ending at that angle is p2, the point on this
            // object's outer ellipse at Value's angle.
            lpath.AddArc(rect, angle - 1.0f, 1.0f);
            PointF p2 = lpath.GetLastPoint();
            lpath.Dispose();
            // now find the outer and inner point of the indicator
            PointF p1, p3;
            float thick = Thickness;
            PointF center = Center;
            if (p2.Y == center.Y) {
                p3 = new PointF(p2.X, p2.Y - thick);
            } else if (p2.X == center.X) {
                p3 = new PointF(p2.X - thick, p2.Y);
            } else {
                float slope = (p2.Y - center.Y) / (p2.X - center.X);
                float dy = (float)Math.Sqrt((double)(thick * thick * slope * slope) / (1 + slope * slope));
                // dy is computed as a magnitude, so its sign is flipped when p2 lies above the
                // center; this makes p3 move toward the center. Example: center (0,0), p2 (30,40)
                // and thickness 10 give slope 4/3, dy 8 and dx 6, so p3 is (24,32), 10 units
                // inward.
                if (p2.Y < center.Y) dy *= -1;
                float dx = dy / slope;
                p3 = new PointF(p2.X - dx, p2.Y - dy);
            }
            // all we really want is the point on the line segment closest to p
            GoStroke.NearestPointOnLine(p3, p2, p, out p1);
            if ((p.X - p1.X) * (p.X - p1.X) + (p.Y - p1.Y) * (p.Y - p1.Y) <= LINE_FUZZ * LINE_FUZZ) {
                return true;
            }
            return false;
        }

        public override void GetPhasePath(GraphicsPath path, double min, double max)
        {
            IGraduatedScale scale = Scale;
            if (scale == null) return;
            
            float thick = Thickness;
            RectangleF rect;
            PointF start = scale.GetPointForValue(min);
            PointF end = scale.GetPointForValue(max);
            // The scale must be a GoObject for its Bounds to be known; otherwise nothing is added.
            GoObject go = scale as GoObject;
            if (go == null) return;
            rect = go.Bounds;
            float fromAngle = GoStroke.GetAngle(start.X - (rect.X + rect.Width / 2),
                                                start.Y - (rect.Y + rect.Height /2));
            float sweepAngle = GoStroke.GetAngle(end.X - (rect.X + rect.Width / 2),
                                                 end.Y - (rect.Y + rect.Height /2)) - fromAngle;
            // A negative sweep wraps to positive, and a zero sweep between different values means
            // a full turn. From 300° to 30°, the sweep -270 becomes 90.
            if (sweepAngle < 0 || (sweepAngle == 0 && min != max)) sweepAngle += 360;
            // In counter-clockwise mode a sweep of 90 becomes -270, so the band covers the same
            // end points the other way round.
            if (!FillClockwise && sweepAngle != 0) sweepAngle -= 360;

            // draw bigger arc
            rect = Bounds;
            path.AddArc(rect, fromAngle, sweepAngle);
            // draw smaller arc backwards from end of big arc
            GraduatedScale.InflateRect(ref rect, -thick, -thick);
            if (rect.Width <= 0) rect.Width = 1;
            if (rect.Height <= 0) rect.Height = 1;
            path.AddArc(rect, fromAngle + sweepAngle, -sweepAngle);
            // end by closing figure back to the big arc's start
            path.CloseAllFigures();
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            int chg = e.SubHint;
            switch (chg)
            {
                case ChangedFillClockwise: FillClockwise = (bool)e.GetValue(undo); break;
                default: base.ChangeValue(e, undo); break;
            }
        }

    } // IndicatorBarElliptical

} // Northwoods.GoWeb.Instruments
