using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Northwoods.Go;

namespace Northwoods.Go.Instruments
{
    //
    // An IndicatorBar is a rectangle drawn between the indicator's minimum value and its value.
    // It is a rectangle in a linear GraduatedScale and a sector in an elliptical one.
    //
    [Serializable]
    public class IndicatorBar : Indicator
    {
        //
        // Initialize a new IndicatorBar.
        //
        public IndicatorBar() {}

        //
        // When a property value changes, we record the identity of the property via the change hint
        // in the Changed event.
        // The following values are "user" hints that the GoChangedEventArgs.SubHint gets set to.

        // This change hint can be used to identify changes to the Thickness property value.
        public const int ChangedThickness = 13400;
        // This change hint can be used to identify changes to the StartOffset property value.
        public const int ChangedStartOffset = 13401;
        // This change hint can be used to identify insertions to the Phases collection.
        public const int InsertedPhase = 13402;
        // This change hint can be used to identify removals from the Phases collection.
        public const int RemovedPhase = 13403;
        // This change hint can be used to identify replacements in the Phases collection.
        // This change doesn't do any resizing or moving, so it doesn't do any automatic invalidation.
        public const int ReplacedPhase = 13404;

        //
        // We add a small fuzz value when testing whether a point is on the bar.
        // It doesn't have to be exact, since this is a GUI application.
        //
        private const float LINE_FUZZ = 3.0f;

        /// <summary>
        /// Ordered list of Phase objects painted over the bar; stays null until the first insert,
        /// so every reader must treat null as an empty list.
        /// </summary>
        private ArrayList myPhases;

        //
        // Properties
        //

        [CategoryAttribute("Appearance"), DefaultValueAttribute(10), DescriptionAttribute("Determines the tickness of the bar when drawn.")]
        public virtual float Thickness
        {
            get { return myThickness; }
            set
            {
                // The old value is captured before the field changes so the Changed event can
                // carry both old and new values for undo and redo.
                float thick = myThickness;
                if (thick != value)
                {
                    // The cached path is dropped before the new thickness is stored; the next
                    // GetPath rebuilds it with the new width.
                    ResetPath();
                    myThickness = value;
                    // The float travels inside a RectangleF built by MakeRect, and ChangeValue
                    // reads it back with GetFloat.
                    this.Changed(ChangedThickness, 0, null,
                                 GoObject.MakeRect(thick), 0, null,
                                 GoObject.MakeRect(value));
                }
            }
        }
        private float myThickness = 10.0f;


        [DescriptionAttribute("A SizeF that defines the starting point of the IndicatorBar."), CategoryAttribute("Appearance")]
        public virtual SizeF StartOffset
        {
            get { return myStartOffset; }
            set {
                // Equal sizes return early, so setting the same offset records no undo step.
                SizeF start = myStartOffset;
                if (start != value)
                {
                    myStartOffset = value;
                    ResetPath();
                    // The size is packed into a RectangleF, and ChangeValue restores it with
                    // GetSize.
                    this.Changed(ChangedStartOffset, 0, null,
                                 GoObject.MakeRect(start), 0, null,
                                 GoObject.MakeRect(value));
                }
            }
        }
        private SizeF myStartOffset = new SizeF(0.0f, 0.0f);


        //
        // GoShape API
        //

        public override bool ContainsPoint(PointF p)
        {
            IGraduatedScale gs = Scale;
            // With no scale there is no value axis to measure along, so the default shape test is
            // used.
            if (gs == null) return base.ContainsPoint(p);

            float halfThick = Thickness / 2.0f;
            float a, b, c;   // used to determine correct cos/sin

            // Both ends are moved by StartOffset, so the hit test matches the drawn bar, which
            // GetPhasePath shifts by the same amount.
            PointF origin = gs.GetPointForValue(gs.Minimum);
            PointF valuePt = gs.GetPointForValue(Value);
            SizeF st = StartOffset;
            PointF start = new PointF(origin.X + st.Width, origin.Y + st.Height);
            // end - start equals valuePt - origin, so the offset moves the bar without changing
            // its length or direction.
            PointF end = new PointF(valuePt.X + (start.X - origin.X), valuePt.Y + (start.Y - origin.Y));

            PointF pt1, pt2;  // points on lines to test against clicked point

            // When start and end lie on the same row or column, the slope below would divide by
            // zero, so these two cases are handled directly.
            if (end.Y == start.Y)   // horizontal
            {
                pt1 = new PointF(end.X, end.Y - halfThick);
                pt2 = new PointF(end.X, end.Y + halfThick);
            }
            else if (end.X == start.X) // vertical
            {
                pt1 = new PointF(end.X - halfThick, end.Y);
                pt2 = new PointF(end.X + halfThick, end.Y);
            }
            else
            {
                // we need to change y and x by these amounts; it is possible for the point to reside
                // on a small, invisible corner of the IndicatorBar, but the conditional set is too large
                // to calculate for all 4 possible points.
                a = -(start.X - end.X) / (start.Y - end.Y);
                // a is the slope perpendicular to the bar; b and c are the y and x parts of a step
                // of halfThick along it. Example: a = 1, halfThick = 5 gives b = c ≈ 3.54.
                b = (float)Math.Sqrt((halfThick * halfThick * a * a) / (1 + a * a));
                c = b / a;
                pt1 = new PointF(end.X + c, end.Y + b);
                pt2 = new PointF(end.X - c, end.Y - b);
            }

            // if x,y is on either side of the indicator, measure and validate against TOLERANCE
            PointF none;
            // Only the cross segment through the value end is tested, so a click counts only
            // within LINE_FUZZ of that far edge, not anywhere on the body.
            GoStroke.NearestPointOnLine(pt1, pt2, p, out none);
            if ((p.X - none.X) * (p.X - none.X) + (p.Y - none.Y) * (p.Y - none.Y) <= LINE_FUZZ * LINE_FUZZ)
                return true;

            return false;
        }

        /// <summary>
        /// Adds to path the outline of the bar between scale values min and max, shifted by
        /// StartOffset, with a width of Thickness. Figures are appended, so the caller resets the
        /// path first when it reuses one.
        /// </summary>
        public virtual void GetPhasePath(GraphicsPath path, double min, double max)
        {
            IGraduatedScale gs = Scale;
            if (gs == null) return;

            float halfThick = Thickness / 2.0f;
            PointF pt1, pt2, pt3, pt4;   // corners of IndicatorBar
            PointF origin = gs.GetPointForValue(gs.Minimum);
            SizeF st = StartOffset;
            PointF start = new PointF(origin.X + st.Width, origin.Y + st.Height);
            PointF minPt = gs.GetPointForValue(min);
            PointF maxPt = gs.GetPointForValue(max);

            // Both ends take the same shift as in ContainsPoint, so phases line up with the main
            // bar.
            minPt = new PointF(minPt.X + (start.X - origin.X), minPt.Y + (start.Y - origin.Y));
            maxPt = new PointF(maxPt.X + (start.X - origin.X), maxPt.Y + (start.Y - origin.Y));

            if (minPt.Y == maxPt.Y)   // horizontal
            {
                path.AddRectangle(new RectangleF(Math.Min(minPt.X, maxPt.X), minPt.Y - halfThick, Math.Abs(minPt.X - maxPt.X), 2.0f * halfThick));
                return;    // IMPORTANT to avoid divide-by-zero below
            }
            else if (minPt.X == maxPt.X) // vertical
            {
                path.AddRectangle(new RectangleF(minPt.X - halfThick, Math.Min(minPt.Y, maxPt.Y), 2.0f * halfThick, Math.Abs(minPt.Y - maxPt.Y)));
                return;    // IMPORTANT to avoid divide-by-zero below
            }

            // compute 4 corners of target if object not horizontal or vertical

            // we need to change y and x by these amounts => we calcualte change in y with the
            // value of half the width and double the height.  We next find the change in x by
            // dividing the change in y by a
            float a = -(minPt.X - maxPt.X) / (minPt.Y - maxPt.Y);
            // b and c are the perpendicular offsets for half the thickness. Example: an axis along
            // y = x gives a = -1, and halfThick = 5 gives b ≈ 3.54 and c ≈ -3.54.
            float b = (float)Math.Sqrt((halfThick * halfThick * a * a) / (1 + a * a));
            float c = b / a;

            // The corners are listed in order around the shape (min side, max side, max other
            // side, min other side), so the four lines form a closed quadrilateral with no
            // crossing.
            pt1 = new PointF(minPt.X - c, minPt.Y - b);
            pt2 = new PointF(maxPt.X - c, maxPt.Y - b);
            pt3 = new PointF(maxPt.X + c, maxPt.Y + b);
            pt4 = new PointF(minPt.X + c, minPt.Y + b);

            path.AddLine(pt1, pt2);
            path.AddLine(pt2, pt3);
            path.AddLine(pt3, pt4);
            path.AddLine(pt4, pt1);
            path.CloseFigure();
        }

        /// <summary>
        /// The main bar runs from the scale minimum to the current value. Without a scale it falls
        /// back to the bounds rectangle, unless the path already holds a shape.
        /// </summary>
        protected override void ComputePath(GraphicsPath path)
        {
            if (Scale != null)
                GetPhasePath(path, Scale.Minimum, Value);
            else if (path.PointCount < 2)
                path.AddRectangle(Bounds);
        }

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);

            // With no phases, only the base bar is painted.
            if (myPhases == null) return;

            using (GraphicsPath path = new GraphicsPath())
            {
                foreach (Phase phase in myPhases)
                {
                    // One GraphicsPath is reused for all phases, so it must be reset before each
                    // one or the figures would build up.
                    path.Reset();    // create one path and reset it with each loop instead of creating a new path. helps with memory performance
                    PaintPhase(g, view, phase, path);
                }
            }
        }

        public virtual void PaintPhase(Graphics g, GoView view, Phase phase, GraphicsPath path)
        {
            // A phase that starts above the value is skipped. A phase that runs past the value is
            // cut off at the value, so the bar never shows colour beyond its value.
            if (phase.Min > this.Value) return;    // no need to draw segment

            GetPhasePath(path, phase.Min, Math.Min(phase.Max, Value));

            // Color.Empty means the phase has no fill, but its outline is still drawn when there
            // is a Pen.
            if (phase.Color != Color.Empty)
            {
                using (SolidBrush brush = new SolidBrush(phase.Color))
                {
                    DrawPath(g, view, null, brush, path);
                }
            }

            if (Pen != null)
                DrawPath(g, view, Pen, null, path);
        }

        public void AddPhase(Phase p)
        {
            this.InsertPhase(PhaseCount, p);
        }

        public void RemovePhase(Phase p)
        {
            // A phase that is not in the list is ignored without error. The index is read before
            // removal so undo can put the phase back in the same place.
            if (myPhases != null && myPhases.Contains(p))
            {
                int i = myPhases.IndexOf(p);
                myPhases.Remove(p);
                // The removed phase and its index travel in the old-value slots; ChangeValue reads
                // OldInt and OldValue for both directions.
                this.Changed(RemovedPhase, i, p, NullRect, 0, null, NullRect);
            }
        }

        public void RemovePhase(int i)
        {
            // An out-of-range index throws here rather than being ignored quietly like a missing
            // phase.
            if (i < 0 || i >= this.PhaseCount)
                throw new ArgumentException("IndicatorBar.RemovePhase given an invalid index");

            Phase p = (Phase)myPhases[i];
            this.RemovePhase(p);
        }

        public void InsertPhase(int i, Phase p)
        {
            // An index past the end is allowed and appends, but the event still records the
            // requested index.
            if (i < 0)
                throw new ArgumentException("IndicatorBar.InsertPhaseAt given an invalid index");

            if (myPhases == null) myPhases = new ArrayList();
            if (i < this.PhaseCount)
                myPhases.Insert(i, p);
            else
                myPhases.Add(p);

            // The new phase is stored as the old value, because ChangeValue re-inserts e.OldValue
            // on redo.
            this.Changed(InsertedPhase, i, p, NullRect, 0, null, NullRect);
        }

        public void SetPhase(int i, Phase p)
        {
            // GetPhase checks the range, so myPhases is non-null below.
            Phase oldp = this.GetPhase(i);   // throws exception if out of range
            if (oldp != p)
            {
                myPhases[i] = p;
                // Replacement records both old and new phases at index i; GetValue(undo) picks the
                // right one.
                this.Changed(ReplacedPhase, i, oldp, NullRect, i, p, NullRect);
            }
        }

        public Phase GetPhase(int i)
        {
            if (i < 0 || i >= this.PhaseCount)
                throw new ArgumentException("IndicatorBar.GetPhaseAt given an invalid index");

            // The list is walked with an enumerator, taking i+1 steps, to reach element i; this is
            // linear in i.
            IEnumerator enumerator = myPhases.GetEnumerator();
            for (int j = 0; j <= i; j++)
                enumerator.MoveNext();

            return (Phase)enumerator.Current;
        }

        public int PhaseCount
        {
            get
            {
                if (myPhases == null) return 0;
                else return myPhases.Count;
            }
        }

        // pass undo/redo information to object itself
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case ChangedThickness:
                    this.Thickness = e.GetFloat(undo);
                    break;
                case ChangedStartOffset:
                    this.StartOffset = e.GetSize(undo);
                    break;
                case InsertedPhase:
                {
                    int i = e.OldInt;
                    if (undo)
                    {
                        // The index checks guard against a list that has shrunk since the change
                        // was recorded; out-of-range undo steps do nothing.
                        if (i < this.PhaseCount)
                        myPhases.RemoveAt(i);
                    }
                    else
                    {
                        // Redo of an insert re-adds the stored phase, appending when the recorded
                        // index is now past the end.
                        if (i < this.PhaseCount)
                            myPhases.Insert(i, e.OldValue);
                        else
                            myPhases.Add(e.OldValue);
                    }
                }
                    break;
                case RemovedPhase:
                {
                    int i = e.OldInt;
                    if (undo)
                    {
                        // Undo of a removal puts the phase back at its old index, or at the end if
                        // the list is shorter.
                        if (i < this.PhaseCount)
                            myPhases.Insert(i, e.OldValue);
                        else
                            myPhases.Add(e.OldValue);
                    }
                    else
                    {
                        if (i < this.PhaseCount)
                            myPhases.RemoveAt(i);
                    }
                }
                    break;
                case ReplacedPhase:
                {
                    int i = e.OldInt;
                    if (i < this.PhaseCount)
                        myPhases[i] = (Phase)e.GetValue(undo);
                }
                    break;
                default:
                    base.ChangeValue(e, undo);
                    break;
            }
        }
    }
}
