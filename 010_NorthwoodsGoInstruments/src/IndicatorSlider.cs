using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Northwoods.Go;

namespace Northwoods.Go.Instruments
{
    /// <summary>
    /// A marker drawn at the value point and set square to the scale's min-to-max direction, as a
    /// bar or as a pair of opposed triangles.
    /// </summary>
    [Serializable]
    public class IndicatorSlider : Indicator
    {
        public IndicatorSlider() {}
        public const int ChangedDimensions = 13600;
        public const int ChangedStyle = 13601;

        [CategoryAttribute("Appearance"), DescriptionAttribute("The drawn dimensions of the slider.")]
        public virtual SizeF Dimensions
        {
            get { return myDimensions; }
            set 
            {
                SizeF dimensions = myDimensions;
                if (dimensions != value) 
                {
                    ResetPath();
                    // The field is stored after ResetPath; both must happen before the change
                    // event so that a rebuilt path uses the new size.
                    myDimensions = value;
                    this.Changed(ChangedDimensions, 0, null,
                                 GoObject.MakeRect(dimensions), 0, null,
                                 GoObject.MakeRect(value));
                }
            }
        }
        private SizeF myDimensions = new SizeF(20.0f, 10.0f);

        [CategoryAttribute("Appearance"), DescriptionAttribute("The style used to draw the IndicatorSlider."), DefaultValueAttribute(IndicatorSliderStyle.Bar)]
        public IndicatorSliderStyle Style
        {
            get { return myStyle; }
            set
            {
                IndicatorSliderStyle style = myStyle;
                if (style != value)
                {
                    ResetPath();
                    myStyle = value;
                    this.Changed(ChangedStyle, 0, style, NullRect, 0, value, NullRect);
                }
            }
        }
        private IndicatorSliderStyle myStyle;    // holds style value


        //
        // GOShape API
        //

        protected override void ComputePath(GraphicsPath path)
        {
            IGraduatedScale rgs = Scale;

            if (rgs == null) {
                if (path.PointCount < 2) path.AddRectangle(Bounds);
                return;
            }

            SizeF size = Dimensions;                       // dimension
            PointF valuePt = rgs.GetPointForValue(Value);  // point for value of slider
            // The min and max points give the scale's direction, which is used as the slider's
            // orientation at every value.
            PointF scaleMin = rgs.GetPointForValue(rgs.Minimum);  // calculated points for min/max of scale, used to cacluate perpendicular line for triangle and
            PointF scaleMax = rgs.GetPointForValue(rgs.Maximum);  // rectangle style drawing
            
            PointF corner1, corner2, corner3, corner4;  // four corners of drawn rectangle

            PointF corner5, corner6, corner7, corner8, corner9, corner10;  // six corners of drawn triangles

            float a, b, c, factor;

            switch(Style) {

                case IndicatorSliderStyle.Bar:
                        // The equality tests on the scale ends pick the upright and flat cases,
                        // avoiding division by a zero slope.
                        if (scaleMax.X == scaleMin.X) 
                        {
                            // appears as horizontal rectangle
                            path.AddRectangle(new RectangleF(valuePt.X - size.Width / 2, valuePt.Y - size.Height / 2, size.Width, size.Height));
                        }
                        else if (scaleMax.Y == scaleMin.Y) 
                        {
                            // appears as vertical rectangle
                            path.AddRectangle(new RectangleF(valuePt.X - size.Height / 2, valuePt.Y - size.Width / 2, size.Height, size.Width));
                        }
                        else 
                        {
                            // computing rectangle corners:
                            // slope = (ScaleMax.Y - ScaleMin.Y) / (scaleMax.X - scaleMin.X) = m
                            // slope of perpendicular = 1 / m
                            // dFactor = (dDimY / 2) / sqrt(1 + m*m) (change factor) 
                            // dRise and dRidge (point on line)
                            // between line and corners) = (dDimX / 2) / sqrt(1 + 1 / (m*m))
                            // [1,2] = [Value.X + dFactor, Value.Y + dFactor * dSlope]
                            // [3,4] = [1,2] + [dRidge, -dRidge / dSlope]
                            // [5,6] = [1,2] + [-dRidge, dRidge / dSlope]
                            // [7,8] = [Value.X - dFactor, Value.Y - dFactor * dSlope]
                            // [9,10] = [7,8] + [dRidge, -dRidge / dSlope]
                            // [11,12] = [7,8] + [-dRidge, dRidge / dSlope]
                
                            a = (scaleMax.Y - scaleMin.Y) / (scaleMax.X - scaleMin.X);
                            // factor steps half the Height along the scale; b steps half the Width
                            // across it. Example: slope 1 and size 20 by 10 give factor ≈ 3.54 and
                            // b ≈ 7.07.
                            factor = (size.Height / 2) / (float)Math.Sqrt(1 + a * a);
                            b = (size.Width / 2) / (float)Math.Sqrt(1 + 1 / (a * a));

                            PointF skew = new PointF(valuePt.X + factor, valuePt.Y + factor * a);
                            corner1 = new PointF(skew.X + b, skew.Y - b / a);
                            corner2 = new PointF(skew.X - b, skew.Y + b / a);

                            skew = new PointF(valuePt.X - factor, valuePt.Y - factor * a);
                            corner3 = new PointF(skew.X + b, skew.Y - b / a);
                            corner4 = new PointF(skew.X - b, skew.Y + b / a);

                            path.AddLine(corner1, corner2);
                            path.AddLine(corner2, corner4);
                            path.AddLine(corner4, corner3);
                            path.AddLine(corner3, corner1);
                            path.CloseFigure();
                        }
                    
                    break;

                case IndicatorSliderStyle.Triangles:
                        // t is the triangle depth, capped at Height; r is the gap between the two
                        // triangle tips. Example: size 20 by 10 gives t = 10 and r = 0, so the
                        // tips meet.
                        float t = (float)(Math.Min(size.Width / 2, size.Height));
                        // When Height is smaller than Width/2, r is positive and the tips are
                        // separated.
                        float r = size.Width - t * 2;

                        if (scaleMax.X == scaleMin.X)
                        {
                            //nothing to compute for slope since break-off points are both vertical to dial center
                            corner5 = new PointF(valuePt.X - r / 2, valuePt.Y);                                               // x1, y1
                            corner6 = new PointF(corner5.X - t, corner5.Y + size.Height / 2);                                 // x2, y2+half of rectangle height
                            corner7 = new PointF(corner6.X, corner6.Y - size.Height);                                         // x2, y2

                            corner8 = new PointF(valuePt.X + r / 2, valuePt.Y);                                               // x3, y3
                            corner9 = new PointF(corner8.X + t, corner8.Y + size.Height / 2);                                 // x4, y4
                            corner10 = new PointF(corner9.X, corner9.Y - size.Height);                                        // x5, y5
                        }
                        else if (scaleMax.Y == scaleMin.Y)
                        {
                            //nothing to compute for slope since break-off points are both horitzontal to dial center
                            corner5 = new PointF(valuePt.X, valuePt.Y - r / 2);                                               // x1, y1
                            corner6 = new PointF(corner5.X + size.Height / 2, corner5.Y - t);
                            corner7 = new PointF(corner6.X - size.Height, corner6.Y);

                            corner8 = new PointF(valuePt.X, valuePt.Y + r / 2);                                               // x3, y3
                            corner9 = new PointF(corner8.X + size.Height / 2, corner8.Y + t);
                            corner10 = new PointF(corner9.X - size.Height, corner9.Y);
                        }
                        else
                        {
                            // calculating the six corners:
                            // slope of needle: dSlope = (dScaleMin - dScaleMax) / (dValY - dScaleMin) = m
                            // slope of perpendicular: -1 / m
                            // dFactor = (dR / 2) / sqrt(1 + m*m) (change factor for triangles)
                            // dEase = t / sqrt(1 + m*m)
                            // dRidge and dRise = (dDimY / 2) / sqrt(1 + 1 / (m*m))
                            // Points (x1,y1) and (x3,y3) both equal [Value.X + dFactor, Value.Y + dFactor * dSlope]
                            // Points (x2,y2) and (x4,y4) both equal [1,2] +
                            // ([dEase, dEase * dSlope] + [-dRidge, dRise])
                            // x5,y5 = [3,4] + ([-dEase, -dEase * dSlope] + [-dRidge, dRise])
                
                            a = -(scaleMax.X - scaleMin.X) / (scaleMax.Y - scaleMin.Y);
                            // Here a is the slope perpendicular to the scale, so the tips lie r/2
                            // to each side of the value point and the triangles open outward by t.
                            factor = (r / 2) / (float)Math.Sqrt(1 + a * a);
                            b = t / (float)Math.Sqrt(1 + a * a);               // change in x
                            c = (size.Height / 2) / (float)Math.Sqrt(1 + 1 / (a * a));  // change in other direction

                            PointF skew1 = new PointF(valuePt.X + factor, valuePt.Y + factor * a);
                            corner5 = skew1;
                            corner6 = new PointF(skew1.X + b + c, skew1.Y + b * a -c / a);
                            corner7 = new PointF(skew1.X + b - c, skew1.Y + b * a + c / a);

                            PointF skew2 = new PointF(valuePt.X - factor, valuePt.Y - factor * a);
                            corner8 = skew2;
                            corner9 = new PointF(skew2.X - b + c, skew2.Y - b * a -c / a);
                            corner10 = new PointF(skew2.X - b - c, skew2.Y - b * a + c / a);
                        }
                        // Both triangles are added in one figure, joined through the segment from
                        // corner5 to corner8.
                        path.AddLine(corner5, corner6);
                        path.AddLine(corner6, corner7);
                        path.AddLine(corner7, corner5);
                        path.AddLine(corner5, corner8);
                        path.AddLine(corner8, corner9);
                        path.AddLine(corner9, corner10);
                        path.AddLine(corner10, corner8);
                        path.CloseFigure();
                    
                    break;
                    
            }
        }

        public override bool ContainsPoint(PointF p)
        {
            // Hit testing uses the filled path, so it also works without a scale, when the path is
            // the bounds rectangle.
            GraphicsPath path = this.GetPath();        // get path
            return path.IsVisible(p);         // determine if path 'IsVisible' to p
        }

        // pass undo/redo information to object itself
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            int hint = e.SubHint;
            switch(hint) 
            {
                case ChangedDimensions:
                    this.Dimensions = e.GetSize(undo);
                    break;
                case ChangedStyle:
                    this.Style = (IndicatorSliderStyle)e.GetValue(undo);
                    break;
                default:
                    base.ChangeValue(e, undo);
                    break;
            }
        }
    }
}
