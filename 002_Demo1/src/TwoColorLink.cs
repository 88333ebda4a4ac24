/*
 * Draws a link whose stroke changes color partway along its route, both on screen and in SVG
 * output. For the Line style, TwoColorLink.Paint walks the segments, drawing the first part with
 * Pen and the rest with a cached pen built from SecondColor, and uses CalculateArrowPoints to put
 * the to-arrowhead where the color changes. GeneratorTwoColorLink repeats that walk for SVG with
 * its own arrowhead writer.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using SwfStringFormat = System.Drawing.StringFormat;
using SwfRectangle = System.Drawing.Rectangle;

namespace Demo1 {
    [Serializable]
    public class TwoColorLink : GoLink {
        public const int ChangedSecondColor = 10033;
        /// <summary>
        /// Shared by the main pen, the second pen and the SVG generator, so both colors dash alike.
        /// </summary>
        internal readonly float[] myDashPattern = new float[] { 4, 4 };
        private Color mySecondColor = Color.Red;
        /// <summary>
        /// Not serialized, so it is null after deserialization; Paint rebuilds it from SecondColor
        /// on first use, and the Pen and SecondColor setters also reset it.
        /// </summary>
        [NonSerialized]
        private Pen mySecondPen = null;

        public TwoColorLink() {
            this.Orthogonal = true;
            var p = new Pen(Color.Blue);
            p.DashPattern = myDashPattern;
            this.Pen = p;
            this.BrushColor = Color.White;
            this.ToArrow = true;
            this.ToArrowFilled = true;
            this.ToArrowLength = 10;
            this.ToArrowShaftLength = 10;
            this.ToArrowWidth = 8;
        }

        public override void Paint(Graphics g, GoView view) {
            if (this.Style == GoStrokeStyle.Line) {
                int npts = this.PointsCount;
                if (npts < 2) return;
                // Index of the split segment. Example: 4 points give segments 0 to 2 and mid 1, so
                // segment 0 uses Pen, segment 1 changes color at its midpoint, and segment 2 uses
                // the second pen. Since mid is always below npts-1, the split segment is reached
                // first and creates mySecondPen.
                int mid = (npts - 1) / 2;
                for (int i = 0; i < npts-1; i+= 1) {
                    var p0 = this.GetPoint(i);
                    var p1 = this.GetPoint(i+1);
                    var mainpen = this.Pen;
                    if (mainpen != null) {
                        if (i < mid) {
                            g.DrawLine(mainpen, p0, p1);
                        } else if (i == mid) {
                            var pmid = new PointF((p0.X+p1.X)/2.0f, (p0.Y+p1.Y)/2.0f);
                            g.DrawLine(mainpen, p0, pmid);
                            if (mySecondPen == null) {
                                mySecondPen = new Pen(this.SecondColor);
                                mySecondPen.DashPattern = myDashPattern;
                            }
                            g.DrawLine(mySecondPen, pmid, p1);
                            // The arrowhead is drawn only here; base.Paint is skipped for this
                            // style, so none is drawn at the link's end.
                            if (this.ToArrow) {
                                PointF pbark;
                                PointF ptip;
                                this.CalculateArrowPoints(i, i+1, out pbark, out ptip);
                                // myPoly is static and shared by all instances; it is filled here
                                // and read at once by DrawArrowhead.
                                this.CalculateArrowhead(pbark, ptip, true, myPoly);
                                this.DrawArrowhead(g, view, Pens.Black, this.Brush, true, 0, 0, myPoly);
                            }
                        } else {
                            g.DrawLine(mySecondPen, p0, p1);
                        }
                    }
                }
            } else {
                base.Paint(g, view);
            }
        }

        /// <summary>
        /// Defaults to bark at point i and tip at point j; only the direction and tip position feed
        /// CalculateArrowhead.
        /// </summary>
        internal void CalculateArrowPoints (int i, int j, out PointF pbark, out PointF ptip) {
			PointF p0 = this.GetPoint(i);
			PointF pnext = this.GetPoint(j);
			var alast = p0;
			var alb = pnext;
			pbark = alast;  // use as default
			ptip = alb;
			float segmentlength = (float)Math.Sqrt((p0.X-pnext.X)*(p0.X-pnext.X) + (p0.Y-pnext.Y)*(p0.Y-pnext.Y));
            float arrowshaftlength = this.ToArrowLength;
			if (segmentlength > arrowshaftlength) {  // common case
				pbark = alast;
				// Example: from (0,0) to (100,0) with ToArrowLength 10, seglen is 10/200+0.5=0.55,
				// giving tip (55,0), half the arrow length past the midpoint.
				float seglen = arrowshaftlength / (segmentlength * 2) + .5f;
				ptip = new PointF((1-seglen)*p0.X + seglen*pnext.X, (1-seglen)*p0.Y + seglen*pnext.Y);
            } else if (segmentlength < arrowshaftlength/2) {  // degenerate case
                if (i >= 1 && j <= this.PointsCount-2) CalculateArrowPoints(i-1, j+1, out pbark, out ptip);
            }
        }

        /// <summary>
        /// Overrides only the setter; clearing the cached pen makes Paint rebuild it.
        /// </summary>
        public override Pen Pen {
            set { base.Pen = value; mySecondPen = null; }
        }

        public Color SecondColor {
            get { return mySecondColor; }
            // Same-color assignments do nothing; otherwise old and new values go to Changed and
            // the cached pen is dropped.
            set {
                Color old = mySecondColor;
                if (old != value) {
                    mySecondColor = value;
                    this.Changed(ChangedSecondColor, 0, old, GoObject.NullRect, 0, value, GoObject.NullRect);
                    mySecondPen = null;
                }
            }
        }

        private static PointF[] myPoly = new PointF[4];
    }


    /// <summary>
    /// Set as the SVG generator for TwoColorLink through TransformerType.
    /// </summary>
    public class GeneratorTwoColorLink : Northwoods.Go.Svg.GoSvgGenerator {
        public GeneratorTwoColorLink() {
            this.TransformerType = typeof(TwoColorLink);
        }

        public override void GenerateBody(object obj) {
            TwoColorLink tcl = (TwoColorLink) obj;
            if (tcl.Style == GoStrokeStyle.Line) {
                int npts = tcl.PointsCount;
                if (npts < 2) return;
                int mid = (npts - 1) / 2;
                // Built fresh per call, matching Paint's cached pen.
                var second = new Pen(tcl.SecondColor);
                second.DashPattern = tcl.myDashPattern;
                for (int i = 0; i < npts-1; i += 1) {
                    var p0 = tcl.GetPoint(i);
                    var p1 = tcl.GetPoint(i+1);
                    var mainpen = tcl.Pen;
                    if (mainpen != null) {
                        if (i < mid) {
                            this.WriteLine(mainpen, p0, p1);
                        } else if (i == mid) {
                            var pmid = new PointF((p0.X+p1.X)/2.0f, (p0.Y+p1.Y)/2.0f);
                            this.WriteLine(mainpen, p0, pmid);
                            this.WriteLine(second, pmid, p1);
                            if (tcl.ToArrow) {
                                PointF pbark;
                                PointF ptip;
                                tcl.CalculateArrowPoints(i, i+1, out pbark, out ptip);
                                PointF[] poly = new PointF[4];
                                tcl.CalculateArrowhead(pbark, ptip, true, poly);
                                this.DrawArrowhead(tcl, Pens.Black, tcl.Brush, true, 0, 0, poly);
                            }
                        } else {
                            this.WriteLine(second, p0, p1);
                        }
                    }
                }
            } else {
                base.GenerateBody(obj);
            }
        }

        /// <summary>
        /// Fills only when the end is marked filled and poly[0] differs from poly[2]; unlisted
        /// styles write nothing.
        /// </summary>
        private void DrawArrowhead(TwoColorLink tcl, Pen pen, Brush brush, bool atEnd, float offsetw, float offseth, PointF[] poly) {
            Brush fillBrush = null;
            if (poly[0] != poly[2]) {
                if (atEnd ? tcl.ToArrowFilled : tcl.FromArrowFilled) {
                    fillBrush = brush;
                }
            }
            switch (atEnd ? tcl.ToArrowStyle : tcl.FromArrowStyle) {
                case GoStrokeArrowheadStyle.Polygon:
                    // Shifts the points, writes them, then shifts back so the caller's array is
                    // unchanged.
                    if (offsetw != 0 || offseth != 0) {
                        int n = poly.Length;
                        for (int i = 0; i < n; i++) {
                            poly[i].X += offsetw;
                            poly[i].Y += offseth;
                        }
                        this.WritePolygon(pen, fillBrush, poly);
                        for (int i = 0; i < n; i++) {
                            poly[i].X -= offsetw;
                            poly[i].Y -= offseth;
                        }
                    } else {
                        this.WritePolygon(pen, fillBrush, poly);
                    }
                    break;
                case GoStrokeArrowheadStyle.Circle: {
                    float x1 = poly[0].X;
                    float y1 = poly[0].Y;
                    float x2 = poly[2].X;
                    float y2 = poly[2].Y;

                    // Example: poly[0] (0,0) and poly[2] (6,8) with zero offsets give center
                    // (3,4), d 10, box (-2,-1,10,10).
                    float x = (x1 + x2) / 2 + offsetw;
                    float y = (y1 + y2) / 2 + offseth;
                    float d = (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
                    this.WriteEllipse(pen, fillBrush, new RectangleF(x - d / 2, y - d / 2, d, d));
                    break;
                }
                case GoStrokeArrowheadStyle.Cross:
                case GoStrokeArrowheadStyle.Slash:
                case GoStrokeArrowheadStyle.Square: {
                    // All three styles write one line from poly[1] to poly[3].
                    float x2 = poly[1].X + offsetw;
                    float y2 = poly[1].Y + offseth;
                    float x3 = poly[3].X + offsetw;
                    float y3 = poly[3].Y + offseth;
                    this.WriteLine(pen, new PointF(x2, y2), new PointF(x3, y3));
                    break;
                }
            }
        }
    }
}
