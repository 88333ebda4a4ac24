/*
 * Draws a round knob whose triangular marker points toward the indicator's value. ComputePath
 * builds only the marker. Its tip sits where the line from the scale's point for Value to the
 * knob's center meets an ellipse inset by one eighth of the smaller side, and its base lies
 * further in toward the center. Paint draws the knob ellipse, then an inner gray ring when a Pen
 * is set, then the marker in MarkerColor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Northwoods.Go;

namespace Northwoods.Go.Instruments
{
    [Serializable]
    public class IndicatorKnob : Indicator
    {
        public IndicatorKnob() {}

        /// <summary>
        /// SubHint for MarkerColor changes; the old and new colors travel as the event's values and
        /// ChangeValue casts them back.
        /// </summary>
        public const int ChangedMarkerColor = 13801;

        //
        // Properties
        //

        public virtual Color MarkerColor
        {
            get { return myMarkerColor; }
            set
            {
                Color c = myMarkerColor;
                if (c != value)
                {
                    // No ResetPath here, since the color does not change the marker's geometry.
                    myMarkerColor = value;
                    this.Changed(ChangedMarkerColor, 0, c, NullRect, 0, value, NullRect);
                }
            }
        }
        private Color myMarkerColor = Color.Black;


        //
        // GoShape API
        //

        protected override void ComputePath(GraphicsPath path)
        {
            if (Scale == null)
            {
                // With no scale the path is just the bounds rectangle, added only when the path
                // holds fewer than two points.
                if (path.PointCount < 2) path.AddRectangle(Bounds);
                return;
            }

            PointF intersection;
            intersection = new PointF();
            PointF center = Center;

            // For an 80 by 80 knob halfWidth is 10: the inner ellipse is inset 10 on each side,
            // the marker is 20 long, and its base is 5 wide.
            float halfWidth = Math.Min(Width, Height) / 8;
            RectangleF innerRect = Bounds;
            GraduatedScale.InflateRect(ref innerRect, -halfWidth, -halfWidth);

            if (!GoEllipse.NearestIntersectionOnEllipse(innerRect, Scale.GetPointForValue(Value), center, out intersection))
                return;   // no valid intersection
            if (intersection == center) return;   // IMPORTANT to avoid divide-by-zero below

            // figure out which condition holds
            PointF tip, pt2, pt3;   // corners of the marker
            if (intersection.Y == center.Y)     // horizontal at 0 or 180
            {
                tip = intersection;
                pt2 = new PointF(intersection.X - Math.Sign(intersection.X - center.X) * halfWidth * 2, intersection.Y - halfWidth / 4);
                pt3 = new PointF(intersection.X - Math.Sign(intersection.X - center.X) * halfWidth * 2, intersection.Y + halfWidth / 4);
            }
            else if (intersection.X == center.X)   // vertical at 90 or 270
            {
                tip = intersection;
                pt2 = new PointF(intersection.X - halfWidth / 4, intersection.Y - Math.Sign(intersection.Y - center.Y) * halfWidth * 2);
                pt3 = new PointF(intersection.X + halfWidth / 4, intersection.Y - Math.Sign(intersection.Y - center.Y) * halfWidth * 2);
            }
            else
            {
                // we need to change y and x by these amounts => find the change in y by taking half the width
                // and doubling the height, then find x by dividing that change in y by the slope value 'a'
                float a = (intersection.Y - center.Y) / (intersection.X - center.X);
                // hyp is the x part of a 2*halfWidth step from the tip toward the center, and rise
                // is the x part of a halfWidth/4 step across the radius. Their y parts are hyp*a
                // and -rise/a.
                float hyp = (Math.Sign(intersection.X - center.X) * halfWidth * 2) / (float)Math.Sqrt(1 + a * a);
                float rise = (halfWidth / 4) / (float)Math.Sqrt(1 + ( 1 / (a * a)));
                tip = intersection;
                pt2 = new PointF(intersection.X - hyp + rise, intersection.Y - hyp * a - rise / a);
                pt3 = new PointF(intersection.X - hyp - rise, intersection.Y - hyp * a + rise / a);
            }

            path.AddLine(tip, pt2);
            path.AddLine(pt2, pt3);
            path.AddLine(pt3, tip);
            path.CloseFigure();
        }

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);

            RectangleF rect = Bounds;
            GraphicsPath path = GetPath();

            // The knob ellipse goes first so the marker, painted last, stays on top of it.
            DrawEllipse(g, view, Pen, Brush, rect.X, rect.Y, rect.Width, rect.Height);
            if (Pen != null)
            {
                GraduatedScale.InflateRect(ref rect, -Math.Min(Width, Height) / 8, -Math.Min(Width, Height) / 8);
                DrawEllipse(g, view, new Pen(Color.LightGray), null, rect.X, rect.Y, rect.Width, rect.Height);
            }

            if (path != null && MarkerColor != Color.Empty)
                DrawPath(g, view, new Pen(MarkerColor), new SolidBrush(MarkerColor), path);
        }

        // pass undo/redo information to object itself
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            int hint = e.SubHint;
            if (hint == ChangedMarkerColor)
            {
                this.MarkerColor = (Color)e.GetValue(undo);
            }
            else
                base.ChangeValue(e, undo);
        }
    }
}
