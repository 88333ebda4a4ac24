/*
 * Draws the indicator as a straight bar of width Thickness, running from the scale's Minimum point
 * to the point for Value, with both ends shifted by StartOffset; optional phases are drawn over it
 * as colored bands for sub-ranges. ComputePath and PaintPhase both build their outlines with
 * GetPhasePath, which maps two values to points through the scale. Phase-list edits are passed to
 * Changed with the phase index, and ChangeValue uses that index to undo or redo them. Without a
 * scale, the shape falls back to its Bounds rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections.Generic;

namespace Northwoods.GoWeb.Instruments
{
    [Serializable]
    public class IndicatorBar : Indicator {
    // constants
        public const int ChangedThickness = 13400;
        public const int ChangedStartOffset = 13401;
        
        /// <summary>
        /// Hints for phase-list edits; the int passed with each is the phase index, which
        /// ChangeValue reads back as OldInt.
        /// </summary>
        public const int InsertedPhase = 13402;
        public const int RemovedPhase = 13403;
        public const int ReplacedPhase = 13404;

        /// <summary>
        /// Hit-test tolerance: a point counts as inside when its squared distance to the tip
        /// segment is at most 9.
        /// </summary>
        private const float LINE_FUZZ = 3.0f;

    // member variables
        private float       myThickness = 10;
        private SizeF       myStartOffset = new SizeF(0,0);
        /// <summary>
        /// Created on the first insert; while it is null, PhaseCount is 0 and Paint draws no
        /// phases.
        /// </summary>
        private List<Phase> myPhases;

        public IndicatorBar() {}
        
    // properties
        [Category("Appearance")]
        [DefaultValue(10)]
        [Description("Determines the tickness of the bar when drawn.")]
        public virtual float Thickness {
            get { return myThickness; }
            set {
                float old = myThickness;
                if (old != value) {
                    ResetPath();
                    myThickness = value;
                    // The old and new thickness are passed in the rectangle slots through MakeRect
                    // rather than as object values, and ChangeValue restores them with GetFloat.
                    Changed(ChangedThickness, 0, null, MakeRect(old), 0, null, MakeRect(value));
                }
            }
        }

        [Category("Appearance")]
        [Description("A SizeF that defines the starting point of the IndicatorBar.")]
        public virtual SizeF StartOffset {
            get { return myStartOffset; }
            set {
                SizeF old = myStartOffset;
                if (old != value) {
                    myStartOffset = value;
                    ResetPath();
                    // Passed through MakeRect like Thickness; ChangeValue reads it back with
                    // GetSize.
                    Changed(ChangedStartOffset, 0, null, MakeRect(old), 0, null, MakeRect(value));
                }
            }
        }


    // methods

        public override bool ContainsPoint(PointF p)
        {
            // Only a short segment across the bar's tip at Value is tested, not the whole bar;
            // without a scale the GoShape test is used.
            IGraduatedScale scale = Scale;
            if (scale == null) return base.ContainsPoint(p);

            float halfThick = Thickness / 2.0f;

            PointF scaleStart = scale.GetPointForValue(scale.Minimum);
            PointF scaleEnd = scale.GetPointForValue(Value);
            SizeF offset = StartOffset;
            PointF start = new PointF(scaleStart.X + offset.Width, scaleStart.Y + offset.Height);
            // end gets the same shift as start, so the whole bar moves by StartOffset: scaleStart
            // (10,50), offset (0,5) and a Value point of (90,50) give a bar from (10,55) to
            // (90,55).
            PointF end = new PointF(scaleEnd.X + (start.X - scaleStart.X), scaleEnd.Y + (start.Y - scaleStart.Y));

            // mathematically find the points around the end of the line
            PointF p1, p2;
            if (end.Y == start.Y) {
                p1 = new PointF(end.X, end.Y - halfThick);
                p2 = new PointF(end.X, end.Y + halfThick);
            }
            else if (end.X == start.X) {
                p1 = new PointF(end.X - halfThick, end.Y);
                p2 = new PointF(end.X + halfThick, end.Y);
            }
            else {
                // Slope of the line perpendicular to the bar, the negative reciprocal of its
                // direction; the horizontal and vertical cases above avoid dividing by zero. For a
                // bar from (0,0) to (10,10) with halfThick 5: slope is -1, dy is about 3.54 and dx
                // about -3.54, so p1 and p2 lie 5 on either side of end.
                float slope = -(start.X - end.X) / (start.Y - end.Y);
                // We know that hypotenuse (thick/2) ^ 2 = d(x) ^2 + d(y) ^2
                // and slope * d(x) = d(y)
                //                   d(x) = sqrt(hypotenuse^2 / (1 + slope^2))
                float dy = (float)Math.Sqrt((double)((halfThick * halfThick * slope * slope) / (1 + slope * slope)));
                float dx = dy / slope;
                p1 = new PointF(end.X + dx, end.Y + dy);
                p2 = new PointF(end.X - dx, end.Y - dy);
            }

            PointF np = new PointF();
            GoStroke.NearestPointOnLine(p1, p2, p, out np);
            // Comparing squared distances avoids a square root.
            if ((p.X - np.X) * (p.X - np.X) + (p.Y - np.Y) * (p.Y - np.Y) <= LINE_FUZZ * LINE_FUZZ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends a closed outline of the bar between values min and max, shifted by StartOffset
        /// as in ContainsPoint. It is used both for the main bar (Minimum to Value) and for each
        /// phase band.
        /// </summary>
        public virtual void GetPhasePath(GraphicsPath path, double min, double max)
        {
            IGraduatedScale scale = Scale;
            if (scale == null) return;

            float halfThick = Thickness / 2;
            
            PointF scaleStart = scale.GetPointForValue(scale.Minimum);
            SizeF offset = StartOffset;
            PointF realStart = new PointF(scaleStart.X + offset.Width, scaleStart.Y + offset.Height);
            PointF start = scale.GetPointForValue(min);
            PointF end = scale.GetPointForValue(max);
            start = new PointF(start.X + (realStart.X - scaleStart.X), start.Y + (realStart.Y - scaleStart.Y));
            end = new PointF(end.X + (realStart.X - scaleStart.X), end.Y + (realStart.Y - scaleStart.Y));

            // mathematically find the corner points of the bar
            PointF p1, p2, p3, p4;
            if (end.Y == start.Y) {
                // Min and Abs keep the width positive when the max point lies left of (or above)
                // the min point.
                path.AddRectangle(new RectangleF(Math.Min(start.X, end.X), start.Y - halfThick,
                                                 Math.Abs(start.X - end.X), 2 * halfThick));
            } else if (end.X == start.X) {
                path.AddRectangle(new RectangleF(start.X - halfThick, Math.Min(start.Y, end.Y),
                                                 2*halfThick, Math.Abs(start.Y - end.Y)));
            } else {
                float slope = -(start.X - end.X) / (start.Y - end.Y);
                // We know that hypotenuse (thick/2) ^ 2 = d(x) ^2 + d(y) ^2
                // and slope * d(x) = d(y)
                //                   d(x) = sqrt(hypotenuse^2 / (1 + slope^2))
                float dy = (float)Math.Sqrt((double)((halfThick * halfThick * slope * slope) / (1 + slope * slope)));
                float dx = dy / slope;
                // The corners go start-side, end-side, then back on the other edge, so the four
                // lines form one closed quadrilateral that does not cross itself.
                p1 = new PointF(start.X - dx, start.Y - dy);
                p2 = new PointF( end.X - dx,  end.Y - dy);
                p3 = new PointF(  end.X + dx,   end.Y + dy);
                p4 = new PointF(start.X + dx, start.Y + dy);

                path.AddLine(p1, p2);
                path.AddLine(p2, p3);
                path.AddLine(p3, p4);
                path.AddLine(p4, p1);
                path.CloseFigure();
            }
        }
        
        /// <summary>
        /// With a scale the bar spans Minimum to Value. Without one, Bounds is used, and only when
        /// the path does not already hold a figure.
        /// </summary>
        protected override void ComputePath(GraphicsPath path)
        {
            if (Scale != null) {
                GetPhasePath(path, Scale.Minimum, Value);
            } else if (path.PointCount < 2) {
                path.AddRectangle(Bounds);
            }
        }

        /// <summary>
        /// The main bar is drawn first, then the phases in list order, so later phases paint over
        /// earlier ones; one GraphicsPath is reused with Reset and disposed at the end.
        /// </summary>
        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            if (myPhases == null) return;
            GraphicsPath path = new GraphicsPath();
            foreach (Phase p in myPhases) {
                path.Reset();
                PaintPhase(g, view, p, path);
            }
            path.Dispose();
        }

        public virtual void PaintPhase(Graphics g, GoView view, Phase phase, GraphicsPath path)
        {
            // A phase that starts above Value is skipped; one that extends past it is cut at
            // Value. With Value 60, a phase of 50–80 is drawn from 50 to 60.
            if (phase.Min > Value) return; // double check for out of range values
            GetPhasePath(path, phase.Min, Math.Min(phase.Max, Value));
            // Color.Empty means the band is not filled and only gets the Pen outline.
            if (phase.Color != Color.Empty) {
                Brush b = new SolidBrush(phase.Color);
                GoShape.DrawPath(g, view, null, b, path);
                b.Dispose();
            }
            if (Pen != null) {
                GoShape.DrawPath(g, view, Pen, null, path);
            }
        }

    // Phase stuff

        public void AddPhase(Phase p)
        {
            InsertPhase(PhaseCount, p);
        }

        public void RemovePhase(Phase p)
        {
            // Unknown phases are a silent no-op with no change recorded. The index is taken before
            // removal so that undo can reinsert at the same place.
            if (myPhases == null || !myPhases.Contains(p)) return;
            int i = myPhases.IndexOf(p);
            myPhases.Remove(p);

            Changed(RemovedPhase, i, p, NullRect, 0, null, NullRect);
        }
        public void RemovePhase(int i)
        {
            if (i < 0 || i >= PhaseCount) throw new ArgumentException("IndicatorBar.RemovePhase given an invalid index");
            Phase p = myPhases[i];
            RemovePhase(p);
        }

        public void InsertPhase(int i, Phase p)
        {
            // A negative index throws; an index at or past PhaseCount appends.
            if (i < 0 ) throw new ArgumentException("IndicatorBar.InsertPhaseAt given an invalid index");
            if (myPhases == null) myPhases = new List<Phase>();

            if (i < PhaseCount) myPhases.Insert(i, p);
            else myPhases.Add(p);

            Changed(InsertedPhase, i, p, NullRect, 0, null, NullRect);
        }

        public void SetPhase(int i, Phase p)
        {
            Phase old = GetPhase(i);
            if (old != p) {
                myPhases[i] = p;
                // Both the old and new phase go into the record, so ChangeValue can pick either
                // with GetValue(undo).
                Changed(ReplacedPhase, i, old, NullRect, i, p, NullRect);
            }
        }

        public Phase GetPhase(int i)
        {
            if (i < 0 || i >= PhaseCount) throw new ArgumentException("IndicatorBar.GetPhaseAt given an invalid index");
            return myPhases[i];
        }

        public int PhaseCount
        {
            get
            {
                if (myPhases == null) return 0;
                return myPhases.Count;
            }
        }


    // undo/redo support

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            int chg = e.SubHint;
            switch (chg)
            {
                case ChangedThickness: Thickness = e.GetFloat(undo); break;
                case ChangedStartOffset: StartOffset = e.GetSize(undo); break;
                // The phase object is stored as OldValue for both insert and remove. Undoing an
                // insert removes it at the index, and redoing puts it back; RemovedPhase mirrors
                // this. The PhaseCount checks decide between Insert and Add, and stop a removal at
                // an index that is out of range.
                case InsertedPhase:
                    int pindex = e.OldInt;
                    if (undo) {
                        if (pindex < PhaseCount) myPhases.RemoveAt(pindex);
                    } else {
                        if (pindex < PhaseCount) myPhases.Insert(pindex, (Phase)e.OldValue);
                        else myPhases.Add((Phase)e.OldValue);
                    }
                    break;
                case RemovedPhase:
                    int pindex2 = e.OldInt;
                    if (undo) {
                        if (pindex2 < PhaseCount) myPhases.Insert(pindex2, (Phase)e.OldValue);
                        else myPhases.Add((Phase)e.OldValue);
                    } else {
                        if (pindex2 < PhaseCount) myPhases.RemoveAt(pindex2);
                    }
                    break;
                case ReplacedPhase:
                    int pindex3 = e.OldInt;
                    if (pindex3 < PhaseCount) myPhases[pindex3] = (Phase)e.GetValue(undo);
                    break;
                default: base.ChangeValue(e, undo); break;
            }
        }

    } // IndicatorBar

} // Northwoods.GoWeb.Instruments
