/*
 * Draws the bar as a band along an ellipse by overriding the GetPhasePath that the base bar uses
 * for its main path and for each phase. The outer edge is an arc on this object's Bounds and the
 * inner edge an arc on Bounds shrunk by Thickness. Angles run from the center of the scale's
 * Bounds to the scale's points for the range ends. FillClockwise picks the sweep direction, and
 * ChangeValue replays its recorded changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Northwoods.Go;

namespace Northwoods.Go.Instruments
{
    [Serializable]
    public class IndicatorBarElliptical : IndicatorBar
    {
        public IndicatorBarElliptical() {}

        /// <summary>
        /// SubHint for FillClockwise changes; the old and new booleans travel as the event's values
        /// and ChangeValue casts them back.
        /// </summary>
        public const int ChangedFillClockwise = 13410;

        //
        // We add a small fuzz value when testing whether a point is on the bar.
        // It doesn't have to be exact, since this is a GUI application.
        //
        private const float LINE_FUZZ = 3.0f;

        //
        // Properties
        //

        [CategoryAttribute("Appearance"), DefaultValueAttribute(true), DescriptionAttribute("Determines Whether the IndicatorBar will sweep clockwise or counter-clockwise.")]
        public bool FillClockwise
        {
            get { return myFillClockwise; }
            set
            {
                bool clock = myFillClockwise;
                if (clock != value)
                {
                    myFillClockwise = value;
                    ResetPath();
                    this.Changed(ChangedFillClockwise, 0, clock, NullRect, 0, value, NullRect);
                }
            }
        }
        private bool myFillClockwise = true;


        //
        // GoShape API
        //

        public override bool ContainsPoint(PointF p)
        {
            IGraduatedScale gs = Scale;
            // Without a scale there are no angles to test, so nothing is hit, unlike the base bar,
            // which falls back to the plain shape test.
            if (gs == null) return false;

            PointF origin = gs.GetPointForValue(Value);
            RectangleF rect = ((GoObject)gs).Bounds;
            float startAngle = GoStroke.GetAngle(origin.X - (rect.X + (rect.Width / 2)),
                                                 origin.Y - (rect.Y + (rect.Height / 2)));

            rect = Bounds;
            GraphicsPath clickPath = new GraphicsPath();
            // The last point of a one-degree arc on the outer ellipse, ending at the value's
            // angle, is where the bar's outer edge ends.
            clickPath.AddArc(rect, startAngle - 1.0f, 1.0f);
            PointF pt2 = clickPath.GetLastPoint();
            clickPath.Dispose();

            PointF pt1;   // end point on other, inner edge of ellipse
            float thick = Thickness;
            float hyp;    // change in y
            float slope;  // of indicator bar; slope of hyp
            float rise;   // change in x

            PointF c = Center;
            if (pt2.Y == c.Y)  // horizontal at 0 or 180
            {
                pt1 = new PointF(pt2.X, pt2.Y - thick);
            }
            else if (pt2.X == c.X)  // vertical at 90 or 270
            {
                pt1 = new PointF(pt2.X - thick, pt2.Y);
            }
            else
            {
                // pt1 lies Thickness inward along the line from Center through pt2: hyp is the y
                // part of that step and rise its x part, with hyp negated above the center so the
                // step points toward it. For Thickness 10 and slope 1, both are about 7.07.
                slope = (pt2.Y - c.Y) / (pt2.X - c.X);
                hyp = (float)Math.Sqrt((thick * thick * slope * slope) / (1 + slope * slope));
                if (pt2.Y < c.Y) hyp *= -1;
                rise = hyp / slope;
                pt1 = new PointF(pt2.X - rise, pt2.Y - hyp);
            }

            PointF none;
            GoStroke.NearestPointOnLine(pt1, pt2, p, out none);

            // Only clicks within LINE_FUZZ of this one edge segment at the current value count,
            // not the whole band.
            if ((p.X - none.X) * (p.X - none.X) + (p.Y - none.Y) * (p.Y - none.Y) <= LINE_FUZZ * LINE_FUZZ)
                return true;

            return false;
        }

        public override void GetPhasePath(GraphicsPath path, double min, double max)
        {
            IGraduatedScale gs = Scale;
            if (gs == null) return;

            float thick = this.Thickness;
            PointF end = gs.GetPointForValue(min);
            PointF start = gs.GetPointForValue(max);

            GoObject og = gs as GoObject;
            if (og == null) return;
            RectangleF rect = og.Bounds;
            // startAngle belongs to the min value and sweepAngle to the max value.
            float startAngle = GoStroke.GetAngle(end.X - (rect.X + (rect.Width / 2)), end.Y - (rect.Y + (rect.Height / 2)));
            float sweepAngle = GoStroke.GetAngle(start.X - (rect.X + (rect.Width / 2)), start.Y - (rect.Y + (rect.Height / 2)));

            // calculate how far round the circle the secondPart will sweep
            float finalAngle = sweepAngle - startAngle;
            // Brings the sweep into the clockwise range, or makes it a full turn when the ends
            // coincide but the values differ. For example, 350 and 10 give -340, then 20;
            // counterclockwise filling turns that into -340, the same ends swept the other way.
            if (finalAngle < 0.0f || (finalAngle == 0.0f && min != max)) finalAngle += 360.0f;
            if (!FillClockwise && min != max) finalAngle -= 360;


            rect = this.Bounds;
            path.AddArc(rect, startAngle, finalAngle);
            GraduatedScale.InflateRect(ref rect, -thick, -thick);
            if (rect.Width <= 0) rect.Width = 1;    // ensure no rect with 0 width or height for following operation
            if (rect.Height <= 0) rect.Height = 1;
            // The inner arc runs backward from the outer arc's end, so the two arcs join into one
            // closed band.
            path.AddArc(rect, startAngle + finalAngle, -finalAngle);
            path.CloseAllFigures();
        }

        // pass undo/redo information to object itself
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            int hint = e.SubHint;
            if (hint == ChangedFillClockwise)
            {
                this.FillClockwise = (bool)e.GetValue(undo);
            }
            else
                base.ChangeValue(e, undo);
        }
    }
}
