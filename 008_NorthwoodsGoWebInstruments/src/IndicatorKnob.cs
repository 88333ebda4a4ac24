/*
 * Draws a round knob that fills Bounds, with a triangle marker that points toward the scale point
 * for Value. ComputePath finds where the line from Center to that point crosses an ellipse inset
 * by an eighth of the smaller side, and puts the triangle's tip there with its base toward the
 * center. Paint draws the inherited path, then the knob ellipse over it, a light-gray inner ring
 * when Pen is set, and finally the marker filled in MarkerColor. Without a scale the path is the
 * Bounds rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.GoWeb.Instruments
{
    [Serializable]
    public class IndicatorKnob : Indicator {
    // constants
        public const int ChangedMarkerColor = 13801;

    // member variables
        private Color myMarkerColor = Color.Black;

        public IndicatorKnob() {}

        protected override void ComputePath(GraphicsPath path) {
            if (Scale == null)
            {
                if (path.PointCount < 2) path.AddRectangle(Bounds);
                return;
            }
            // calculate the angle this object would be at using its major/minor axes
            PointF p = new PointF();
            PointF center = Center;
            // For an 80×80 knob, offset is 10: the tip is inset 10 from the edge, the triangle is
            // 20 long and its base is 5 wide (offset/4 on each side).
            float offset = Math.Min(Width, Height) / 8;

            RectangleF rect = Bounds;
            GraduatedScale.InflateRect(ref rect, -offset, -offset);
            // When there is no intersection, or it falls on the center, no direction exists and no
            // marker figure is added.
            if (!GoEllipse.NearestIntersectionOnEllipse(rect,
                                                        Scale.GetPointForValue(Value),
                                                        center, out p)) {
                return;
            }

            if (p == center) return;

            PointF p1, p2, p3;
            if (p.Y == center.Y) {
                p1 = p;
                p2 = new PointF(p.X - Math.Sign(p.X - center.X) * offset * 2, p.Y - offset / 4);
                p3 = new PointF(p.X - Math.Sign(p.X - center.X) * offset * 2, p.Y + offset / 4);
            } else if (p.X == center.X) {
                p1 = p;
                p2 = new PointF(p.X - offset / 4, p.Y - Math.Sign(p.Y - center.Y) * offset * 2);
                p3 = new PointF(p.X + offset / 4, p.Y - Math.Sign(p.Y - center.Y) * offset * 2);
            } else {
                float slope = (p.Y - center.Y) / (p.X - center.X);
                // (dx, dx*slope) is a step of length 2*offset from the tip back toward the center.
                // (dy, -dy/slope) is perpendicular to it with length offset/4, which gives the two
                // base corners.
                float dx = Math.Sign(p.X - center.X) * offset * 2 / (float)Math.Sqrt(1 + slope * slope);
                float dy = offset / 4 / (float)Math.Sqrt(1 + (1 / (slope * slope)));
                p1 = p;
                p2 = new PointF(p.X - dx + dy, p.Y - dx * slope - dy / slope);
                p3 = new PointF(p.X - dx - dy, p.Y - dx * slope + dy / slope);
            }
            path.AddLine(p1, p2);
            path.AddLine(p2, p3);
            path.AddLine(p3, p1);
            path.CloseFigure();
        }

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint (g, view);
            // draw the knob itself, an ellipse
            RectangleF rect = Bounds;
            GraphicsPath path = GetPath();
            GoShape.DrawEllipse(g, view, Pen, Brush, rect.X, rect.Y, rect.Width, rect.Height);
            if (Pen != null) {
                // The inner ring uses the same one-eighth inset as the marker's tip.
                GraduatedScale.InflateRect(ref rect, -Math.Min(Width, Height) / 8, -Math.Min(Width, Height) / 8);
                GoShape.DrawEllipse(g, view, new Pen(Color.LightGray), null, rect.X, rect.Y, rect.Width, rect.Height);
            }
            // MarkerColor set to Color.Empty hides the marker.
            if (path != null && MarkerColor != Color.Empty) {
                GoShape.DrawPath(g, view, new Pen(MarkerColor), new SolidBrush(MarkerColor), path);
            }
        }

        /// <summary>
        /// Unlike the geometric properties, this does not call ResetPath, because the path depends
        /// only on Value, the scale and Bounds.
        /// </summary>
        public virtual Color MarkerColor {
            get { return myMarkerColor; }
            set {
                Color old = myMarkerColor;
                if (old != value) {
                    myMarkerColor = value;
                    Changed(ChangedMarkerColor, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            int chg = e.SubHint;
            switch (chg)
            {
                case ChangedMarkerColor: MarkerColor = (Color)e.GetValue(undo); break;
                default: base.ChangeValue(e, undo); break;
            }
        }

    } // IndicatorKnob

} // Northwoods.GoWeb.Instruments
