using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Northwoods.GoWeb.Instruments
{
    /// <summary>
    /// Draws a simple needle indicator for an <see cref="GoInstrumentControl">instrument control</see>.
    /// </summary>
    /// <remarks>
    /// <p>
    /// An indicator is drawn along a 
    /// <see cref="GoInstrumentControl">gauge control's</see> 
    /// <see cref="IndicatorNeedle.Scale">scale</see>.
    /// </p>
    /// <p>
    /// The <see cref="IndicatorNeedle.PivotPoint">PivotPoint</see> property 
    /// represents the pivot point of an IndicatorNeedle. The PivotPoint is used
    /// to get the angle to the needle's tip. If 
    /// <see cref="IndicatorNeedle.ConstantLength">ConstantLength</see> is true,
    /// the needle is drawn with the given <see cref="IndicatorNeedle.Length">Length</see>.
    /// </p>
    /// <p>
    /// The needle can be drawn in different 
    /// <see cref="IndicatorNeedle.Style">Style</see>s and
    /// with different <see cref="IndicatorNeedle.Thickness">Thicknesses</see>.
    /// </p>
    /// </remarks>
    [System.Serializable]
	public class IndicatorNeedle : Indicator
	{
        /// <summary>
        /// A possple value of <see cref="GoChangedEventArgs.SubHint"/>.
        /// </summary>
        /// <remarks>
        /// This value indicates that the value <see cref="IndicatorNeedle.PivotPoint"/> property has changed.
        /// </remarks>
        public const int ChangedPivotPoint = 13500;
        /// <summary>
        /// A possple value of <see cref="GoChangedEventArgs.SubHint"/>.
        /// </summary>
        /// <remarks>
        /// This value indicates that the value <see cref="IndicatorNeedle.ConstantLength"/> property has changed.
        /// </remarks>
        public const int ChangedConstantLength = ChangedPivotPoint + 1;
        /// <summary>
        /// A possple value of <see cref="GoChangedEventArgs.SubHint"/>.
        /// </summary>
        /// <remarks>
        /// This value indicates that the value <see cref="IndicatorNeedle.Length"/> property has changed.
        /// </remarks>
        public const int ChangedLength = ChangedConstantLength + 1;
        /// <summary>
        /// A possple value of <see cref="GoChangedEventArgs.SubHint"/>.
        /// </summary>
        /// <remarks>
        /// This value indicates that the value <see cref="IndicatorNeedle.Thickness"/> property has changed.
        /// </remarks>
        public const int ChangedThickness = ChangedLength + 1;
        /// <summary>
        /// A possple value of <see cref="GoChangedEventArgs.SubHint"/>.
        /// </summary>
        /// <remarks>
        /// This value indicates that the value <see cref="IndicatorNeedle.Style"/> property has changed.
        /// </remarks>
        public const int ChangedStyle = ChangedThickness + 1;


        // user-visible properties
        private PointF myPivotPoint = new PointF(0, 0);
        /// <summary>
        /// Left unset, so the needle starts as the enum's default member, which the DefaultValue
        /// attribute on Style gives as Line.
        /// </summary>
        private IndicatorNeedleStyle myStyle;
        /// <summary>
        /// These defaults have to match the DefaultValue attributes on the properties, or the
        /// designer will treat the wrong values as "unchanged".
        /// </summary>
        private bool myConstantLength = true;
        private float myLength = 50f;
        private float myThickness = 10.0f;
        

        /// <summary>
        /// The constructor for the IndicatorNeedle class.
        /// </summary>
        public IndicatorNeedle()
		{}


        /// <summary>
        /// This PointF is the point around which the needle pivots.
        /// </summary>
        /// <remarks>
        /// <p>
        /// The <see cref="IndicatorNeedle.PivotPoint">PivotPoint</see> property 
        /// represents the pivot point of an IndicatorNeedle. The PivotPoint is used
        /// to get the angle to the needle's tip.
        /// </p>
        /// </remarks>
        [Category("Appearance")]
        [Description("A PointF that defines the starting point of the needle.")]
        public PointF PivotPoint
        {
            get { return this.myPivotPoint; }
            set
            {
                // Each setter follows the same order: compare, store, ResetPath, then Changed.
                // Changed runs last so that listeners and the undo record see the new value and a
                // path that will be rebuilt.
                PointF old = this.myPivotPoint;
                if (old != value)
                {
                    this.myPivotPoint = value;
                    this.ResetPath();
                    // A PointF has no slot of its own in the change record, so it travels as the
                    // location of a zero-size rectangle built by MakeRect. Undo reads it back with
                    // GetPoint.
                    Changed(ChangedPivotPoint, 0, null, MakeRect(old), 0, null, MakeRect(value));
                }
            }
        }

        /// <summary>
        /// This variable indicates whether the indicator should maintain a constant length.
        /// </summary>
        /// <remarks>
        /// <p>
        /// If <c>ConstantLength</c> is true, the indicator will maintain a constant 
        /// <see cref="IndicatorNeedle.Length">length</see>; otherwise the needle
        /// will always point to the correct value on the 
        /// <see cref="IndicatorNeedle.Scale"/>.
        /// </p>
        /// </remarks>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Whether the needle will maintain a set length.")]
        public bool ConstantLength
        {
            get { return this.myConstantLength; }
            set
            {
                bool old = this.myConstantLength;
                if (old != value)
                {
                  this.myConstantLength = value;
                  this.ResetPath();
                  // The bool is boxed into the record's object slots, and ChangeValue casts it
                  // back.
                  Changed(ChangedConstantLength, 0, old, NullRect, 0, value, NullRect);
                }
                // This repeats the store from inside the if. It has no effect, because the field
                // already holds the value either way.
                this.myConstantLength = value;
            }
        }
        
        /// <summary>
        /// This value indicates the constant length of the indicator.
        /// </summary>
        /// <remarks>
        /// <p>
        /// If <see cref="IndicatorNeedle.ConstantLength"> ConstantLength</see>
        /// is true, the IndicatorNeedle will maintain this length (if possible).
        /// </p>
        /// </remarks>
        [Category("Appearance")]
        [DefaultValue(50)]
        [Description("The length to which the IndicatorNeedle will be drawn.")]
        public float Length
        {
            get { return this.myLength; }
            set
            {
                float old = this.myLength;
                if (old != value)
                {
                    this.myLength = value;
                    this.ResetPath();
                    // The float is packed with MakeRect, and undo reads it back with GetFloat.
                    // ChangeValue has to use the same accessor.
                    Changed(ChangedLength, 0, null, MakeRect(old), 0, null, MakeRect(value));
                }
            }
        }
        
        /// <summary>
        /// The <c>Thickness</c> is the width of the needle when it is 
        /// drawn in one of the <see cref="IndicatorNeedle.Style">styles</see>
        /// with thickness.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(10)]
        [Description("Used when drawing needles with the Kite or Bar style.")]
        public float Thickness
        {
            get { return this.myThickness; }
            set
            {
                float old = this.myThickness;
                if (old != value)
                {
                    this.myThickness = value;
                    this.ResetPath();
                    Changed(ChangedThickness, 0, null, GoObject.MakeRect(old), 0, null, GoObject.MakeRect(value));
                }
            }
        }

        /// <summary>
        /// This value indicates the style in which the IndicatorNeedle will
        /// be drawn.
        /// </summary>
        /// <remarks>
        /// <p>
        /// A complete list of styles is found under
        /// <see cref="IndicatorNeedleStyle"/>.
        /// </p>
        /// </remarks>
        [Category("Appearance")]
        [DefaultValue(IndicatorNeedleStyle.Line)]
        [Description("The style used to draw the IndicatorNeedle.")]
        public IndicatorNeedleStyle Style
        {
            get { return this.myStyle; }
            set
            {
                IndicatorNeedleStyle old = this.myStyle;
                if (old != value)
                {
                    this.myStyle = value;
                    this.ResetPath();
                    // The enum is boxed into the object slots, so undo has to cast it back to
                    // IndicatorNeedleStyle.
                    Changed(ChangedStyle, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }

        /// <summary>
        /// Tolerance in document units for hit-testing a Line needle. A point within 3 units of the
        /// segment counts as a hit.
        /// </summary>
        const float LINE_FUZZ = 3f;

        /// <summary>
        /// This method translates the <see cref="IndicatorNeedle.PivotPoint">PivotPoint</see>
        /// variable in such a way that when the bounds are resized the PivotPoint
        /// keeps its relative position within the bounds.
        /// </summary>
        protected override void OnBoundsChanged(RectangleF old)
        {
            // An indicator needle's PivotPoint replaces its location,
            // so we don't Set the Top and Left here.
            // We also have to recompute the path here, adjusting the pivot point
            // to the new size.
            base.OnBoundsChanged(old);
            // The pivot keeps its place in proportion to the bounds. With old bounds at (0,0) size
            // 100x100, a pivot at (50,80) and new bounds at (10,10) size 200x50, the new pivot is
            // (10+50*2, 10+80*0.5) = (110, 50).
            RectangleF bounds = this.Bounds;
            PointF pivot = this.PivotPoint;
            PointF newPivot = new PointF(bounds.X, bounds.Y);
            // A zero-width old bounds cannot be scaled, so the pivot only shifts by its offset
            // there. The height check below does the same thing.
            if (old.Width > 0)
                newPivot.X += (pivot.X - old.X) * (bounds.Width/old.Width);
            else
                newPivot.X +=  (pivot.X - old.X);
        
            if (old.Height > 0)
                newPivot.Y += (pivot.Y - old.Y) * (bounds.Height/old.Height);
            else
                newPivot.Y +=  (pivot.Y - old.Y);
        
            // Goes through the setter, so the path is reset and the move is recorded for undo.
            this.PivotPoint = newPivot;
        }
    
        /// <summary>Recomputes the internal path of the <c>GoObject</c>.</summary>
        /// <remarks>
        /// <p>
        /// This method computes an <c>IndicatorNeedle's</c> <c>GraphicsPath</c>.
        /// If <c>ConstantLength</c> is true, the indicator's length will be obtained
        /// from its <c>Length</c> property instead of from its Bounds. 
        /// </p>
        /// </remarks>
        protected override void ComputePath(GraphicsPath path)
        {
            // With no scale there is no tip to point at. A rectangle over the bounds is used
            // instead, and it is added only if the path is still nearly empty, so repeated calls
            // do not stack rectangles.
            if (this.Scale == null)
            {
                if (path.PointCount < 2)
                    path.AddRectangle(Bounds);
                return;
            }

            PointF pivot = this.PivotPoint;
            // Before any adjustment, the tip is where the current Value falls on the scale.
            PointF tip = this.Scale.GetPointForValue(Value);
            if (this.ConstantLength)
            {
                float len = this.Length;
                // Kite and Line needles are kept at least half the thickness long, so the tip does
                // not fall inside the kite's base. Bar is not held to this minimum.
                if (len < this.Thickness / 2.0f && 
                    (this.Style == IndicatorNeedleStyle.Kite || this.Style == IndicatorNeedleStyle.Line))
                    len =  this.Thickness/ 2.0f; 
            
                // The vertical and horizontal cases are split out so the slope below never divides
                // by zero. If the tip sits on the pivot itself, Sign returns 0 and the tip
                // collapses onto the pivot.
                if (tip.X == pivot.X)
                {
                    tip.X = pivot.X;
                    // Only the direction from the pivot is kept. The needle is then laid out len
                    // units long in that direction.
                    tip.Y = pivot.Y + System.Math.Sign(tip.Y - pivot.Y)*len;
                }
                else if (tip.Y == pivot.Y)
                {
                    tip.Y = pivot.Y;
                    tip.X = pivot.X + System.Math.Sign(tip.X - pivot.X)*len;   
                }
                else
                { // find the intersection with a circle at the computed angle
                    // From here the direction is kept and the length is set to len. With pivot
                    // (0,0), tip (3,4) and len 10: m = 4/3, dy = sign(4)*sqrt(100*(16/9)/(25/9)) =
                    // 8, and dx = 8/m = 6, which gives the tip (6,8).
                    float m = (tip.Y - pivot.Y)/ (tip.X - pivot.X);  // slope of line from pivot to tip
                    tip.Y = System.Math.Sign(tip.Y - pivot.Y)*(float)System.Math.Sqrt((len*len*m*m)/(1+m*m));
                    // Dividing by m keeps the tip on the original line. The sign of x comes from
                    // the sign of y divided by m, so the tip stays on the same side of the pivot.
                    tip.X = pivot.X + (tip.Y/m);
                    tip.Y += pivot.Y;
                }
            }
        
            // Get the half Thickness for the other two styles
            float half_thick = this.Thickness/2;

            PointF a;
            PointF b;
            PointF c;
            PointF d;
            // Any Style value not listed here leaves the path empty.
            switch (this.Style)
            {
                // Easy case
                case IndicatorNeedleStyle.Line:
                    path.AddLine(pivot, tip);
                    return;
            
                case IndicatorNeedleStyle.Kite:
                    // The kite is the quadrilateral a, b, c, tip. The points a and c sit
                    // half_thick to either side of the pivot, square to the needle, and b sits
                    // half_thick behind the pivot, away from the tip.
                    if (tip.X == pivot.X)
                    {
                        a = new PointF(pivot.X + half_thick,
                            pivot.Y);
                        b = new PointF(pivot.X,
                            pivot.Y + System.Math.Sign(pivot.Y - tip.Y)*half_thick);
                        c = new PointF(pivot.X - half_thick,
                            pivot.Y);
                    }
                    else if (tip.Y == pivot.Y)
                    {
                        a = new PointF(pivot.X,
                            pivot.Y + half_thick);
                        b = new PointF(pivot.X + System.Math.Sign(pivot.X - tip.X)*half_thick,
                            pivot.Y);
                        c = new PointF(pivot.X,
                            pivot.Y - half_thick);
                    }
                    else
                    { // get the slope of the needle and the offsets in the x and y direction
                        // of a point half_thick along a line perpendicular to the needle
                        float slope = (tip.Y - pivot.Y)/(tip.X - pivot.X);
                        float half_thick_y = half_thick/(float)System.Math.Sqrt(1 + slope*slope);
                        // The sign sends b to the side of the pivot opposite the tip, which forms
                        // the tail of the kite.
                        half_thick_y *= System.Math.Sign(pivot.X - tip.X); // two cases, needle is to the left of pivot

                        // point on needle half-thickness away from pivot
                        b = new PointF(pivot.X + half_thick_y,
                            pivot.Y + half_thick_y*slope);

                        // tick mark point on the baseline to either the up or right of the pivot
                        slope = -1/slope;
                        // This offset is recomputed along the perpendicular (slope -1/m), so a and
                        // c are each half_thick from the pivot.
                        half_thick_y = half_thick/(float)System.Math.Sqrt(1 + slope*slope);
                        a = new PointF(pivot.X + half_thick_y,
                            pivot.Y + half_thick_y*slope);
                        // tick mark point on the baseline to either the down or left of the pivot
                        c = new PointF(pivot.X - half_thick_y,
                            pivot.Y - half_thick_y*slope);
                    }
                    // The path is traced a→b→c→tip→a. This order gives a convex outline, so fills
                    // and IsVisible tests behave predictably.
                    path.AddLine(a, b);
                    path.AddLine(b, c);
                    path.AddLine(c, tip);
                    path.AddLine(tip, a);
                    path.CloseAllFigures();
                    break;
            
                    // this was basically copy-pasted from above, since both 
                    // cases use 2 points around a pivot
                case IndicatorNeedleStyle.Bar:
                    // The bar is a rectangle the full thickness wide, running from the pivot to
                    // the tip. The points a and b sit at the tip end and c and d at the pivot end.
                    if (tip.X == pivot.X)
                    {
                        a = new PointF(tip.X + half_thick,
                            tip.Y);
                        b = new PointF(tip.X - half_thick,
                            tip.Y);
                        c = new PointF(pivot.X - half_thick,
                            pivot.Y);
                        d = new PointF(pivot.X + half_thick,
                            pivot.Y);
                    }
                    else if (tip.Y == pivot.Y)
                    {
                        a = new PointF(tip.X,
                            tip.Y + half_thick);
                        b = new PointF(tip.X,
                            tip.Y - half_thick);
                        c = new PointF(pivot.X,
                            pivot.Y - half_thick);
                        d = new PointF(pivot.X,
                            pivot.Y + half_thick);
                    }
                    else
                    {
                        // get the offset in the x and y direction
                        // of a point half_thick along a line perpendicular to the needle
                        float slope = -1/((tip.Y - pivot.Y)/(tip.X - pivot.X));
                        // This is the x offset of a point half_thick along the perpendicular. The
                        // same offset is used at both ends, so opposite sides stay parallel.
                        float half_thick_x = half_thick/(float)System.Math.Sqrt(1 + slope*slope);
                        a = new PointF(pivot.X + half_thick_x,
                            pivot.Y + half_thick_x*slope);
                        b = new PointF(pivot.X - half_thick_x,
                            pivot.Y - half_thick_x*slope);

                        // now do the same for the point opposite on the tip
                        c = new PointF(tip.X - half_thick_x,
                            tip.Y - half_thick_x*slope);
                        // The corners are visited in the order a, b, c, d, so the edges go round
                        // the rectangle without crossing.
                        d = new PointF(tip.X + half_thick_x,
                            tip.Y + half_thick_x*slope);
                    }
                    // At this point, we have computed the bounding points
                    // of a rectangle around the indicator line. We have to finish
                    // creating the path.
                    path.AddLine(a, b);
                    // These edges join corner pairs that lie on opposite sides of the needle's
                    // axis. In the slanted case that pairing differs from the axis-aligned cases,
                    // so reordering the corners can make the outline cross itself.
                    path.AddLine(b, c);
                    path.AddLine(c, d);
                    path.AddLine(d, a);
                    path.CloseAllFigures();
                    break;            
          }
        }

        /// <summary>
        /// Tests whether a point is on the needle.
        /// </summary>
        /// <remarks>
        /// <p>
        /// When <c>Style</c> is <c>IndicatorNeedleStyle.Line</c>, a point counts as
        /// being on the needle if it lies close to the line from the pivot point to the scale,
        /// as is done for <see cref="GoStroke">strokes</see>.
        /// Otherwise the inside of the path is used.
        /// </p>
        /// </remarks>
        public override bool ContainsPoint(PointF p)
        {
            // With no scale, the outline is only the bounds rectangle, so the base test is used.
            if (this.Scale == null)
                return base.ContainsPoint(p);

            IndicatorNeedleStyle style = this.Style;
            if (style == IndicatorNeedleStyle.Line)
            {
                // If the Style is a line,
                PointF nearest_point = PointF.Empty;
                // The Line style has no filled area, so distance to the pivot–tip segment is used.
                // This segment comes straight from the scale, so ConstantLength does not shorten
                // it here.
                GoStroke.NearestPointOnLine(this.PivotPoint, this.Scale.GetPointForValue(Value), p, out nearest_point); 
                // Squared distances are compared, which avoids a square root. The limit is
                // LINE_FUZZ squared, which is 9.
                if (((p.X - nearest_point.X) * (p.X - nearest_point.X) + 
                    (p.Y - nearest_point.Y) * (p.Y - nearest_point.Y)) <= (LINE_FUZZ * LINE_FUZZ))
                    return true;
                // Kite and Bar fall through to the filled-path test below.
                return false;
            }
            else
            {
                // otherwise mimic the implementation of the base class, but use the path's
                // IsVisible function which computes the inside of the path
                if (!base.ContainsPoint(p)) 
                    return false; 

                // The base bounds check runs first because it is cheap. IsVisible is used only for
                // points inside the bounds.
                GraphicsPath path = this.GetPath();
                return path.IsVisible(p);
            }
        }

        /// <summary>
        /// This method will return the value corresponding to the point <c>p</c>.
        /// </summary>
        public override double GetValueForPoint(PointF p)
        {
            // Intersect the scale with the line from the pivot point through p
            double v;
            // Unlike the other members, this assumes a scale is present. The value comes from
            // where the ray from the pivot through p meets the scale.
            this.Scale.IntersectionWithLine(this.PivotPoint, p, out v);  
            return v;
        }

        /// <summary>Performs the actual change caused by <c>Undo</c> and <c>Redo</c>.</summary>
        /// <remarks>
        /// <p>
        /// The <c>SubHint</c> determines which of the five properties
        /// will be set.
        /// </p>
        /// </remarks>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // Each SubHint is read back with the accessor that matches the form it was recorded
            // in: GetPoint, GetFloat, or GetValue with a cast. Setting through the property
            // records a new change while undo or redo is running.
            switch (e.SubHint)
            {
                case ChangedPivotPoint:
                    this.PivotPoint = e.GetPoint(undo);
                    break;
                case ChangedConstantLength:
                    this.ConstantLength = (bool)e.GetValue(undo);
                    break;
                case ChangedLength:
                    this.Length = e.GetFloat(undo);
                    break;
                case ChangedThickness:
                    this.Thickness = e.GetFloat(undo);
                    break;
                case ChangedStyle:
                    this.Style = (IndicatorNeedleStyle)e.GetValue(undo);
                    break;
                default:
                    // Hints for inherited properties are passed up, so the base class can restore
                    // them.
                    base.ChangeValue(e, undo);
                    break;
            }
        }
    }
}
