/*
 * Draws a needle from PivotPoint toward the scale's point for the current Value. Style shapes it
 * as a line, a kite or a bar, and when ConstantLength is set it is shortened or stretched along
 * its direction to Length. Each setter resets the cached path and records an undoable change that
 * ChangeValue restores by SubHint. OnBoundsChanged carries PivotPoint along when the object moves
 * or resizes. Hit testing uses distance to the line for the Line style and the filled path
 * otherwise, and GetValueForPoint maps a point to a value through the scale from the pivot.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Northwoods.Go;

namespace Northwoods.Go.Instruments
{
    [Serializable]
    public class IndicatorNeedle : Indicator
    {
        public IndicatorNeedle() {}

        /// <summary>
        /// SubHints telling which property a Changed event refers to; ChangeValue switches on them
        /// to undo or redo.
        /// </summary>
        public const int ChangedPivotPoint = 13500;
        public const int ChangedConstantLength = 13501;
        public const int ChangedLength = 13502;
        public const int ChangedThickness = 13503;
        public const int ChangedStyle = 13504;

        //
        // We add a small fuzz value when testing whether a point is on the needle.
        // It doesn't have to be exact, since this is a GUI application.
        //
        private const float LINE_FUZZ = 3.0f;

        //
        // Properties
        //
        [DescriptionAttribute("A PointF that defines the starting point of the needle."), CategoryAttribute("Appearance")]
        public PointF PivotPoint
        {
            get { return myPivotPoint; }
            set {
                PointF pivot = myPivotPoint;
                if (pivot != value)
                {
                    myPivotPoint = value;
                    ResetPath();
                    // The old and new points are packed as rectangles by GoObject.MakeRect and
                    // read back with GetPoint in ChangeValue.
                    this.Changed(ChangedPivotPoint, 0, null,
                                 GoObject.MakeRect(pivot), 0, null,
                                 GoObject.MakeRect(value));
                }
            }
        }
        private PointF myPivotPoint = new PointF(0.0f, 0.0f);


        [CategoryAttribute("Appearance"), DefaultValueAttribute(true), DescriptionAttribute("Whether the needle will maintain a set length.")]
        public bool ConstantLength
        {
            get { return myConstantLength; }
            set
            {
                bool constant = myConstantLength;
                if (constant != value)
                {
                    myConstantLength = value;
                    ResetPath();
                    this.Changed(ChangedConstantLength, 0, constant, NullRect, 0, value, NullRect);
                }
                myConstantLength = value;
            }
        }
        /// <summary>
        /// When true, ComputePath rescales the needle to Length instead of ending it at the scale's
        /// point.
        /// </summary>
        private bool myConstantLength = true;


        [DescriptionAttribute("The length to which the IndicatorNeedle will be drawn."), DefaultValueAttribute(50), CategoryAttribute("Appearance")]
        public float Length
        {
            get { return myLength; }
            set
            {
                float length = myLength;
                if (length != value)
                {
                    myLength = value;
                    ResetPath();
                    this.Changed(ChangedLength, 0, null,
                                 GoObject.MakeRect(length), 0, null,
                                 GoObject.MakeRect(value));
                }
            }
        }
        /// <summary>
        /// Only used when ConstantLength is set; for the Line and Kite styles ComputePath raises it
        /// to at least Thickness / 2.
        /// </summary>
        private float myLength = 50.0f;


        [CategoryAttribute("Appearance"), DefaultValueAttribute(10), DescriptionAttribute("Used when drawing needles with the Kite or Bar style.")]
        public float Thickness
        {
            get { return myThickness; }
            set
            {
                float thick = myThickness;
                if (thick != value)
                {
                    myThickness = value;
                    ResetPath();
                    this.Changed(ChangedThickness, 0, null,
                                 GoObject.MakeRect(thick), 0, null,
                                 GoObject.MakeRect(value));
                }
            }
        }
        /// <summary>
        /// Half of it is the kite's corner offset from the pivot and the bar's half width; the Line
        /// style uses it only for the minimum length.
        /// </summary>
        private float myThickness = 10.0f;

        [DescriptionAttribute("The style used to draw the IndicatorNeedle."), DefaultValueAttribute(IndicatorNeedleStyle.Line), CategoryAttribute("Appearance")]
        public IndicatorNeedleStyle Style
        {
            get { return myStyle; }
            set
            {
                IndicatorNeedleStyle style = myStyle;
                if (style != value)
                {
                    myStyle = value;
                    ResetPath();
                    this.Changed(ChangedStyle, 0, style, NullRect, 0, value, NullRect);
                }
            }
        }
        /// <summary>
        /// Starts at the enum's zero value.
        /// </summary>
        private IndicatorNeedleStyle myStyle;


        protected override void OnBoundsChanged(RectangleF old)
        {
            base.OnBoundsChanged(old);

            // Keeps the pivot at the same relative place in the bounds. For old bounds
            // (0,0,100,100), pivot (50,50) and new bounds (10,20,200,100), the pivot becomes
            // (110,70). An old side of zero size only shifts the pivot by its offset.
            RectangleF b = Bounds;
            PointF pivot = PivotPoint;
            PointF start = new PointF(b.X, b.Y);

            if (old.Width > 0)
                start.X += (pivot.X - old.X) * (b.Width / old.Width);
            else
                start.X += (pivot.X - old.X);
            if (old.Height > 0)
                start.Y += (pivot.Y - old.Y) * (b.Height / old.Height);
            else
                start.Y += (pivot.Y - old.Y);
            // Assigning through the property records an undoable change and resets the path.
            PivotPoint = start;
        }

        protected override void ComputePath(GraphicsPath path)
        {
            // Without a scale only the bounds rectangle is used, added when the path holds fewer
            // than two points.
            if (Scale == null) {
                if (path.PointCount < 2) path.AddRectangle(Bounds);
                return;
            }

            PointF pivot = PivotPoint;
            PointF tip = Scale.GetPointForValue(Value);           // end; determine value according to passed in scale

            // adjust length of needle as soon as the tip is known to prevent adjusting needle for both the Kite
            // and Bar styles.
            if (ConstantLength)
            {
                float length = Length;
                if (length < Thickness / 2)
                    if (Style == IndicatorNeedleStyle.Kite || Style == IndicatorNeedleStyle.Line)  // default is line style
                        length = Thickness / 2;  // adj in line case to prevent backward drawing of line
                // adjust tip to constant length in order to draw correctly. we are using the similar triangles theorem 
                // to calculate the change in x axis, then the change in y axis.
                if (tip.X == pivot.X)
                {
                    // A vertical needle keeps its x and moves the tip Length from the pivot in the
                    // same direction; a tip equal to the pivot stays there, since Math.Sign gives
                    // 0.
                    tip.X = pivot.X;
                    tip.Y = pivot.Y + Math.Sign(tip.Y - pivot.Y) * length;
                }
                else if (tip.Y == pivot.Y)
                {
                    tip.Y = pivot.Y;
                    tip.X = pivot.X + Math.Sign(tip.X - pivot.X) * length;
                }
                else
                {
                    // The tip's y offset is Length times |m| / sqrt(1 + m*m) with the original
                    // sign, and the x offset is that divided by the slope. For pivot (0,0), value
                    // point (30,40) and Length 10, m is 4/3, giving offsets 8 and 6 and tip (6,8).
                    float m = (tip.Y - pivot.Y) / (tip.X - pivot.X);     // slope of needle
                    tip.Y = Math.Sign(tip.Y - pivot.Y) * (float)Math.Sqrt((length * length * m * m) / (1 + m * m));
                    tip.X = pivot.X + (tip.Y / m);
                    tip.Y += pivot.Y;
                }
            }

            float halfWidth = Thickness / 2;   // pre calculate change in x or y(depending on comparison) for drawn corners

            PointF pt1, pt2, pt3, pt4;   // corners of drawn rectangle
            switch(Style) {
                case IndicatorNeedleStyle.Line:
                    path.AddLine(pivot, tip);
                    break;

                // The kite is a diamond: pt1 and pt3 lie halfWidth to either side of the pivot,
                // pt2 lies halfWidth behind the pivot away from the tip, and the fourth corner is
                // the tip.
                case IndicatorNeedleStyle.Kite:
                    if (tip.X == pivot.X) 
                    {
                        pt1 = new PointF(pivot.X + halfWidth, pivot.Y);
                        pt2 = new PointF(pivot.X, pivot.Y + Math.Sign(pivot.Y - tip.Y) * halfWidth);
                        pt3 = new PointF(pivot.X - halfWidth, pivot.Y);
                    }
                    else if (tip.Y == pivot.Y) 
                    {
                        pt1 = new PointF(pivot.X, pivot.Y + halfWidth);
                        pt2 = new PointF(pivot.X + Math.Sign(pivot.X - tip.X) * halfWidth, pivot.Y); 
                        pt3 = new PointF(pivot.X, pivot.Y - halfWidth);
                    }
                    else
                    {
                        //pt1 and pt3 from the slope of the needle; pt2 is the slope perpendicular to the needle
                        float  a = (tip.Y - pivot.Y) / (tip.X - pivot.X);
                        // hyp is the x part of a halfWidth step along the needle, signed to point
                        // away from the tip. Once a becomes the perpendicular slope, the same
                        // formula gives the side corners.
                        float hyp = halfWidth / (float)Math.Sqrt(1 + a * a);
                        hyp *= Math.Sign(pivot.X - tip.X);
                        pt2 = new PointF(pivot.X + hyp, pivot.Y + hyp * a);                    
                        a = (-1) / a;
                        hyp = halfWidth / (float)Math.Sqrt(1 + a * a);
                        pt1 = new PointF(pivot.X + hyp , pivot.Y + hyp * a);
                        pt3 = new PointF(pivot.X - hyp, pivot.Y - hyp * a);
                    }
                    path.AddLine(pt1, pt2);
                    path.AddLine(pt2, pt3);
                    path.AddLine(pt3, tip);
                    path.AddLine(tip, pt1);
                    path.CloseAllFigures();
                    break;

                // The bar is a rectangle Thickness wide from pivot to tip, with pt1 and pt2 across
                // the pivot and pt3 and pt4 across the tip.
                case IndicatorNeedleStyle.Bar:
                    if (tip.X == pivot.X) 
                    {
                        pt1 = new PointF(tip.X + halfWidth, tip.Y);
                        pt2 = new PointF(tip.X - halfWidth, tip.Y);
                        pt3 = new PointF(pivot.X - halfWidth, pivot.Y);
                        pt4 = new PointF(pivot.X + halfWidth, pivot.Y);
                    }
                    else if (tip.Y == pivot.Y)
                    {
                        pt1 = new PointF(tip.X, tip.Y + halfWidth);
                        pt2 = new PointF(tip.X, tip.Y - halfWidth);
                        pt3 = new PointF(pivot.X, pivot.Y - halfWidth);
                        pt4 = new PointF(pivot.X, pivot.Y + halfWidth);
                    }
                    else
                    {
                        // slope is perpendicular to the needle, and hyp is the x part of a
                        // halfWidth step along it.
                        float slope = -1 / ((tip.Y - pivot.Y) / (tip.X - pivot.X));
                        float hyp = halfWidth / (float)Math.Sqrt(1 + slope * slope);
                        pt1 = new PointF(pivot.X + hyp, pivot.Y + hyp * slope);
                        pt2 = new PointF(pivot.X - hyp, pivot.Y - hyp * slope);
                        pt3 = new PointF(tip.X - hyp, tip.Y - hyp * slope);
                        pt4 = new PointF(tip.X + hyp, tip.Y + hyp * slope);
                    }
                    path.AddLine(pt1, pt2);
                    path.AddLine(pt2, pt3);
                    path.AddLine(pt3, pt4);
                    path.AddLine(pt4, pt1);
                    path.CloseAllFigures();
                    break;
            }
        }

        public override bool ContainsPoint(PointF p)
        {
            if (Scale == null) return base.ContainsPoint(p);

            IndicatorNeedleStyle style = Style;
            PointF none;  // unused returned point
            GraphicsPath path;
            bool vis;     // result of IsVisible
            // A plain line has no area, so the Line style is tested by distance, within LINE_FUZZ,
            // to the segment from the pivot to the scale's point for Value.
            if (style == IndicatorNeedleStyle.Line)
            {
                PointF start, end;
                start = new PointF(this.PivotPoint.X, this.PivotPoint.Y);
                end = Scale.GetPointForValue(this.Value);

                // perfrom ContainsPoint test on the line itself, not the rectangle defined by the indicator
                GoStroke.NearestPointOnLine(start, end, p, out none);
                if ((p.X - none.X) * (p.X - none.X) + (p.Y - none.Y) * (p.Y - none.Y) <= LINE_FUZZ * LINE_FUZZ)
                    return true;
                return false;
            }
            else
            {
                // Other styles first reject points outside the bounds, then test the filled needle
                // path.
                if (!base.ContainsPoint(p)) return false;
                path = GetPath();
                vis = path.IsVisible(p);
            }
            return vis;
        }

        public override double GetValueForPoint(PointF p)
        {
            double returnAngle;                           // needed for return value
            // The value comes from the out parameter of the scale's intersection with the line
            // from the pivot through p.
            Scale.IntersectionWithLine(PivotPoint, p, out returnAngle);
            return returnAngle;
        }

        // pass undo/redo information to object itself
        public override void ChangeValue(GoChangedEventArgs e, bool undo) {
            // Each case restores the value through its property setter, which also resets the
            // path; other hints go to the base class.
            int hint = e.SubHint;
            switch(hint) {
                case ChangedPivotPoint:
                    PivotPoint = e.GetPoint(undo);
                    break;
                case ChangedConstantLength:
                    ConstantLength = (bool)e.GetValue(undo);
                    break;
                case ChangedLength:
                    Length = e.GetFloat(undo);
                    break;
                case ChangedThickness:
                    Thickness = e.GetFloat(undo);
                    break;
                case ChangedStyle:
                    Style = (IndicatorNeedleStyle)e.GetValue(undo);
                    break;
                default: base.ChangeValue(e, undo);
                    break;
            }
        }
    }
}
