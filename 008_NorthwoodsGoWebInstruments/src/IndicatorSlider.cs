using System.Drawing.Drawing2D;
using System.Drawing;
using System.ComponentModel;

namespace Northwoods.GoWeb.Instruments 
{

    /// <summary>
    /// This <see cref="Indicator"/> subclass represents a sliding indicator 
    /// in a <see cref="GoInstrumentControl"/>.
    /// </summary>
    /// <remarks>
    /// <p>
    /// This indicator has a <see cref="IndicatorSlider.Style">style</see> property,
    /// which can be styled as a bar or as a pair of triangles.
    /// And the size of the indicator can be set with the 
    /// <see cref="IndicatorSlider.Dimensions"/> property.
    /// </p>
    /// </remarks>
    [System.Serializable]
    public class IndicatorSlider : Indicator 
    {
        /// <summary>
        /// A possple value of <see cref="GoChangedEventArgs.SubHint"/>.
        /// </summary>
        /// <remarks>
        /// This value indicates that the value <see cref="IndicatorSlider.Dimensions"/> property has changed.
        /// </remarks>
        public const int ChangedDimensions = 13600;
        /// <summary>
        /// A possple value of <see cref="GoChangedEventArgs.SubHint"/>.
        /// </summary>
        /// <remarks>
        /// This value indicates that the value <see cref="IndicatorSlider.Style"/> property has changed.
        /// </remarks>
        public const int ChangedStyle = ChangedDimensions + 1;        
        /// <summary>
        /// Width runs along the scale and Height across it in the slanted Bar case. In the
        /// axis-aligned cases the rectangle keeps Width horizontal on a vertical scale and swaps
        /// the two on a horizontal one. Triangles uses Width as the total span of the pair.
        /// </summary>
        private SizeF myDimensions = new SizeF(20f, 10f);
        private IndicatorSliderStyle myStyle;
        
        /// <summary>
        /// The IndicatorSlider's constructor.
        /// </summary>
        /// <remarks>
        /// <p>
        /// The IndicatorSlider's default style is <see cref="IndicatorSliderStyle.Bar"/> style.
        /// </p>
        /// </remarks>
        public IndicatorSlider() {}
        
        /// <summary>
        /// This value indicates the overall Width and Height dimensions of the indicator.
        /// </summary>
        /// <remarks>
        /// <p>
        /// The default <c>Width</c> and <c>Height</c> are 20 and 10 respectively.
        /// </p>
        /// </remarks>
        [Category ("Appearance")]
        [Description ("The drawn dimensions of the slider.")]
        public virtual SizeF Dimensions 
        {
            get { return this.myDimensions; }
            set 
            {
                SizeF old = this.myDimensions;
                if (old != value) 
                {
                    // ResetPath runs before the field is stored here, which is the reverse of the
                    // needle's setters. This works only if ResetPath just marks the path as stale
                    // and does not rebuild it at once.
                    ResetPath();
                    this.myDimensions = value;
                    // The SizeF is packed with MakeRect, and undo reads it back with GetSize.
                    Changed(ChangedDimensions, 0, null, GoObject.MakeRect(old), 0, null, GoObject.MakeRect(value));
                }
            }
        }
        
        /// <summary>
        /// This variable indicates the style in which the <c>IndicatorSlider</c> will be styled.
        /// </summary>
        /// <remarks>
        /// <p>
        /// The styles that are drawn by an <c>IndicatorSlider</c> are:
        /// <list type="bullet">
        /// <item>
        /// <term>Bar</term>
        /// </item>
        /// <item>
        /// <term>Triangles</term>
        /// </item>
        /// </list>
        /// </p>
        /// </remarks>
        [Category ("Appearance")]
        [DefaultValue(IndicatorSliderStyle.Bar)]
        [Description ("The style used to draw the IndicatorSlider.")]
        public IndicatorSliderStyle Style 
        {
            get { return this.myStyle; }
            set 
            {
                IndicatorSliderStyle old = this.myStyle;
                if (old != value) 
                {
                    ResetPath();
                    this.myStyle = value;
                    // The enum is boxed, and ChangeValue casts it back to IndicatorSliderStyle.
                    Changed (ChangedStyle, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }
 
        /// <summary>
        /// This method re-computes the outline of the <c>IndicatorSlider</c>, 
        /// basing itself off of the <see cref="IndicatorSlider.Dimensions">Dimensions</see>
        /// , <see cref="IndicatorSlider.Style">Style</see>, 
        /// and the <see cref="IndicatorSlider.Value">values</see> and 
        /// <see cref="IndicatorSlider.Scale">Scale</see>.
        /// </summary>
        protected override void ComputePath(GraphicsPath path) 
        {
            IGraduatedScale gs = this.Scale;
            if (gs == null) 
            {
                // As with the needle, a rectangle over the bounds stands in when there is no
                // scale. It is added only once.
                if (path.PointCount < 2) 
                    path.AddRectangle(Bounds);
                return;
            }
            SizeF dimensions = Dimensions;
            // The ends of the scale fix its direction, so this slider assumes the scale is a
            // straight line between min and max.
            PointF value = gs.GetPointForValue(Value);
            PointF min = gs.GetPointForValue(gs.Minimum);
            PointF max = gs.GetPointForValue(gs.Maximum);
            PointF p0;  // a point along one side of the middle part of the slider
            PointF p1;
            PointF p2;
            PointF p3;
            float dx, dy, px;
            switch (this.Style) 
            {
                case IndicatorSliderStyle.Bar:
                    // The vertical and horizontal cases come first so the slopes below never
                    // divide by zero.
                    if (max.X == min.X) // vertical line
                        path.AddRectangle(new RectangleF(value.X - dimensions.Width/2,
                            value.Y - dimensions.Height/2, dimensions.Width, dimensions.Height));
                    else if (max.Y == min.Y) // horizontal line
                        path.AddRectangle(new RectangleF(value.X - dimensions.Height/2,
                            value.Y - dimensions.Width/2, dimensions.Height, dimensions.Width));
                    else 
                    {
                        // get the line the center of the indicator resides on
                        dx = (max.Y - min.Y)/(max.X - min.X);

                        // project the length and width onto that line
                        dy = dimensions.Height/2/(float)System.Math.Sqrt(1.0 + dx*dx);
                        // The sqrt(1+1/dx²) form divides by dx squared. That is safe only because
                        // the horizontal case above has already handled dx = 0.
                        px = dimensions.Width/2/(float)System.Math.Sqrt(1.0 + 1.0f/(dx*dx));
                        p0 = new PointF(value.X + dy, value.Y + dy*dx);
                        p1 = new PointF(p0.X + px, p0.Y - px/dx);
                        p2 = new PointF(p0.X - px, p0.Y + px/dx);
                        // p0 is reused. It first sets the centre of one side and then the centre
                        // of the other, and finally becomes the fourth corner.
                        p0 = new PointF(value.X - dy, value.Y - dy*dx);
                        p3 = new PointF(p0.X + px, p0.Y - px/dx);
                        p0 = new PointF(p0.X - px, p0.Y + px/dx);
                        // The outline goes p1→p2→p0→p3, a closed quadrilateral centred on the
                        // value point.
                        path.AddLine(p1, p2);
                        path.AddLine(p2, p0);
                        path.AddLine(p0, p3);
                        path.AddLine(p3, p1);
                        path.CloseFigure();
                    }
                    break;
                case IndicatorSliderStyle.Triangles:
                    // Each triangle is at most half the width, and no deeper than Height. For
                    // example, Width 20 and Height 6 give half_thick 6 and spacing 8. When Width ≤
                    // 2·Height, the spacing is 0 and the triangles touch.
                    float half_thick = System.Math.Min(dimensions.Width/2.0f, dimensions.Height);

                    // The space between the two triangles
                    float spacing = dimensions.Width - 2 * half_thick;

                    // Three points used per-triangle, but 4 point per triangle are actually
                    // used.
                    PointF left_inner;
                    PointF right_inner;
                    // Two triangles face each other across the value point. Their tips, p0 and
                    // left_inner, sit spacing/2 to either side, and their bases lie half_thick
                    // further out.
                    if (max.X == min.X) 
                    { // vertical line
                        p0 = new PointF(value.X - spacing/2, value.Y);
                        p1 = new PointF(p0.X - half_thick, p0.Y + dimensions.Height/2);
                        p2 = new PointF(p1.X, p1.Y - dimensions.Height);
                        left_inner = new PointF(value.X + spacing/2, value.Y);
                        p3 = new PointF(left_inner.X + half_thick, left_inner.Y + dimensions.Height/2);
                        right_inner = new PointF(p3.X, p3.Y - dimensions.Height);
                    }
                    else if (max.Y == min.Y) 
                    { // horizontal line
                        p0 = new PointF(value.X, value.Y - spacing/2);
                        p1 = new PointF(p0.X + dimensions.Height/2, p0.Y - half_thick);
                        p2 = new PointF(p1.X - dimensions.Height, p1.Y);
                        left_inner = new PointF(value.X, value.Y + spacing/2);
                        p3 = new PointF(left_inner.X + dimensions.Height/2, left_inner.Y + half_thick);
                        right_inner = new PointF(p3.X - dimensions.Height, p3.Y);
                    }
                    else 
                    {
                        // slope of the line perpendicular to the scale
                        dx = -(max.X - min.X)/(max.Y - min.Y);

                        // The space between triangle sides is spacing. Therefore, we have to project
                        // the difference between spacing and triangle width.

                        px = spacing/2/(float)System.Math.Sqrt(1.0 + dx*dx);
                        // Later steps read the scaled half_thick as an x offset along the
                        // perpendicular, not as a length.
                        half_thick = half_thick/(float)System.Math.Sqrt(1.0 + dx*dx);

                        // project the length and width onto that line
                        dy = dimensions.Height/2/(float)System.Math.Sqrt(1.0 + 1.0f/(dx*dx));
                        p0 = new PointF(value.X + px, value.Y + px*dx);
                        p1 = new PointF(p0.X + half_thick + dy, p0.Y + half_thick*dx - dy/dx);
                        p2 = new PointF(p0.X + half_thick - dy, p0.Y + half_thick*dx + dy/dx);
                        left_inner = new PointF(value.X - px, value.Y - px*dx);
                        p3 = new PointF(left_inner.X - half_thick + dy, left_inner.Y - half_thick*dx - dy/dx);
                        right_inner = new PointF(left_inner.X - half_thick - dy, left_inner.Y - half_thick*dx + dy/dx);
                    }
                    // Both triangles go into one figure, linked by the p0→left_inner edge.
                    // IsVisible in ContainsPoint therefore tests the two triangles together.
                    path.AddLine(p0, p1);
                    path.AddLine(p1, p2);
                    path.AddLine(p2, p0);
                    path.AddLine(p0, left_inner);
                    path.AddLine(left_inner, p3);
                    path.AddLine(p3, right_inner);
                    path.AddLine(right_inner, left_inner);
                    path.CloseFigure();
                    break;
            }
        }

        /// <summary>
        /// Tests if a point is within the indicator.
        /// </summary>
        public override bool ContainsPoint(PointF p) 
        {
            // Unlike the base indicator, this always uses the filled path, with no bounds
            // pre-check. The path already falls back to the bounds rectangle when there is no
            // scale.
            return GetPath().IsVisible(p);
        }

        /// <summary>Performs the actual change caused by <c>Undo</c> and <c>Redo</c>.</summary>
        /// <remarks>
        /// <p>
        /// The <c>SubHint</c> determines which of the two properties
        /// will be set.
        /// </p>
        /// </remarks>
        public override void ChangeValue(GoChangedEventArgs e, bool undo) 
        {
            switch (e.SubHint) 
            {
                case ChangedDimensions:
                  // This setter is virtual, so an override also runs during undo and redo.
                  Dimensions = e.GetSize(undo);
                  break;
                case ChangedStyle:
                  Style = (IndicatorSliderStyle)e.GetValue(undo);
                  break;
                default:
                  base.ChangeValue(e, undo);
                  break;
        
            }
        }
    }
    
    /// <summary>
    /// This extension of <c>IndicatorSlider</c> draws a slider along the outside of a 
    /// <see cref="IGraduatedScale">scale</see>.
    /// </summary>
    /// <remarks>
    /// <p>
    /// Typically, this <c>IndicatorSlider</c> will be set with an elliptical
    /// <c>GraduatedScale</c>; the slider is oriented towards the scale's center.
    /// </p>
    /// <p>
    /// If the scale is not a <c>GraduatedScale</c>, no outline is computed;
    /// if there is no scale, the outline is computed as for an <c>IndicatorSlider</c>.
    /// </p>
    /// </remarks>
    [System.Serializable]
    public class IndicatorSliderElliptical : IndicatorSlider 
    {
    
        /// <summary>
        /// This method re-computes the outline of the <c>IndicatorSlider</c>, 
        /// basing itself off of the <see cref="IndicatorSlider.Dimensions">Dimensions</see>
        /// , <see cref="IndicatorSlider.Style">Style</see>, 
        /// and the <see cref="IndicatorSlider.Value">values</see> and 
        /// <see cref="IndicatorSlider.Scale">Scale</see>.
        /// </summary>
        protected override void ComputePath(GraphicsPath path) 
        {
            // Orientation comes from the scale's Center. Only a GraduatedScale provides one, so
            // any other scale leaves the path empty.
            if (this.Scale != null) 
            {
                GraduatedScale gs = this.Scale as GraduatedScale;        
                if (gs == null) 
                    return;
                SizeF dimensions = Dimensions;         
                // The slider is set square to the radius through the value point, not to a chord
                // between min and max.
                PointF value = this.Scale.GetPointForValue(Value);
                PointF center = gs.Center;
                float m; // slope of a line
                float px;
                float dy;
                PointF p0;  // a point along one side of the middle part of the slider
                PointF p1;
                PointF p2;
                PointF p3;
                switch (this.Style) 
                {
                    // Bar and Triangle styles are oriented along the line from the scale's center
                    case IndicatorSliderStyle.Bar:
                        // When value and center share a Y, the radius is horizontal. That case is
                        // handled apart from the others because m would be 0, and the slanted
                        // formula divides by m.
                        if (value.Y == center.Y) // vertical line
                            path.AddRectangle(new RectangleF(value.X - dimensions.Width/2,
                                value.Y - dimensions.Height/2, dimensions.Width, dimensions.Height));
                        else if (value.X == center.X) // horizontal line
                            path.AddRectangle(new RectangleF(value.X - dimensions.Height/2,
                                value.Y - dimensions.Width/2, dimensions.Height, dimensions.Width));
                        else 
                        {
                            // get the line the center of the indicator resides on
                            m = (value.Y - center.Y)/(value.X - center.X);

                            // project the length and width onto that line
                            px = dimensions.Width/2/(float)System.Math.Sqrt(1.0 + m*m);
                            dy = dimensions.Height/2/(float)System.Math.Sqrt(1.0 + 1.0f/(m*m));
                            p0 = new PointF(value.X + px, value.Y + px*m);
                            p1 = new PointF(p0.X + dy, p0.Y - dy/m);
                            p2 = new PointF(p0.X - dy, p0.Y + dy/m);
                            p0 = new PointF(value.X - px, value.Y - px*m);
                            p3 = new PointF(p0.X + dy, p0.Y - dy/m);
                            p0 = new PointF(p0.X - dy, p0.Y + dy/m);
                            path.AddLine(p1, p2);
                            path.AddLine(p2, p0);
                            path.AddLine(p0, p3);
                            path.AddLine(p3, p1);
                            path.CloseFigure();
                        }
                        // This returns instead of breaking out of the switch, which ends the
                        // method the same way.
                        return;
                    case IndicatorSliderStyle.Triangles:
                        // A second cast of the same scale. It gives the same non-null result as
                        // gs, because the null case has already returned.
                        GraduatedScale graduated_scale = this.Scale as GraduatedScale;
                        // instead of using the width of the indicator, treat it as a sort of 
                        // spritely meta-object that is forced to use the value, changing its width.
                        dimensions.Width = 2 * (graduated_scale.TickLengthLeft + graduated_scale.TickLengthRight + 
                            dimensions.Height);
                        float half_thick = System.Math.Min(dimensions.Width/2.0f,
                            dimensions.Height);
                        
                        // The space between the two triangles
                        float spacing = dimensions.Width - 2 * half_thick;
                        
                        // Three points used per-triangle, but 4 point per triangle are actually
                        // used.
                        PointF left_inner;
                        PointF right_inner;
                        // In this class, "vertical line" means the radius through the value point
                        // is vertical. The triangles are then stacked along Y, the reverse of the
                        // base class's vertical case.
                        if (value.X == center.X) 
                        { // vertical line
                            p0 = new PointF(value.X, value.Y - spacing/2);
                            p1 = new PointF(p0.X + dimensions.Height/2, p0.Y - half_thick);
                            p2 = new PointF(p1.X - dimensions.Height, p1.Y);
                            left_inner = new PointF(value.X, value.Y + spacing/2);
                            p3 = new PointF(left_inner.X + dimensions.Height/2, left_inner.Y + half_thick);
                            right_inner = new PointF(p3.X - dimensions.Height, p3.Y);
                        }
                        else if (value.Y == center.Y) 
                        { // horizontal line
                            p0 = new PointF(value.X - spacing/2, value.Y);
                            p1 = new PointF(p0.X - half_thick, p0.Y + dimensions.Height/2);
                            p2 = new PointF(p1.X, p1.Y - dimensions.Height);
                            left_inner = new PointF(value.X + spacing/2, value.Y);
                            p3 = new PointF(left_inner.X + half_thick, left_inner.Y + dimensions.Height/2);
                            right_inner = new PointF(p3.X, p3.Y - dimensions.Height);
                        }
                        else 
                        {
                            // get the line the center of the indicator resides on
                            m = (value.Y - center.Y)/(value.X - center.X);

                            // The space between triangle sides is spacing. Therefore, we have to project
                            // the difference between spacing and triangle width.

                            float half_space = spacing/2/(float)System.Math.Sqrt(1.0 + m*m);
                            // This scales half_thick into an x offset along the radius, in the
                            // same way half_space is scaled.
                            half_thick /= (float)System.Math.Sqrt(1.0 + m*m);

                            // project the length and width onto that line

                            dy = dimensions.Height/2/(float)System.Math.Sqrt(1.0 + 1.0f/(m*m));
                            // The two tips sit half_space either way along the radius from the
                            // value point. The triangles open outward from there.
                            p0 = new PointF(value.X + half_space, value.Y + half_space*m);
                            p1 = new PointF(p0.X + half_thick + dy, p0.Y + half_thick*m - dy/m);
                            p2 = new PointF(p0.X + half_thick - dy, p0.Y + half_thick*m + dy/m);
                            left_inner = new PointF(value.X - half_space, value.Y - half_space*m);
                            p3 = new PointF(left_inner.X - half_thick + dy, left_inner.Y - half_thick*m - dy/m);
                            right_inner = new PointF(left_inner.X - half_thick - dy, left_inner.Y - half_thick*m + dy/m);
                        }
                       
                        path.AddLine(p0, p1);
                        path.AddLine(p1, p2);
                        path.AddLine(p2, p0);
                        path.AddLine(p0, left_inner);
                        path.AddLine(left_inner, p3);
                        path.AddLine(p3, right_inner);
                        path.AddLine(right_inner, left_inner);
                        path.CloseFigure();
                        break;
                }
            }
            else
                base.ComputePath(path);

        }
    }
}
