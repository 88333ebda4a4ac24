/*
 * Draws a graduated scale along the straight segment from StartPoint to EndPoint, where Minimum
 * maps to the start and Maximum to the end. The bounds are derived from the two endpoints, so
 * moving or resizing the object rewrites the endpoints in OnBoundsChanged, and setting an endpoint
 * marks the bounds invalid. AdjustTickOffset caches the tick offsets for each side, perpendicular
 * to the segment, and recomputes them whenever an endpoint or a tick length changes; GetTickEnds
 * and ContainsPoint then only add those offsets. The endpoint handles feed DoResize, and
 * ChangeValue restores the endpoints for undo.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Northwoods.GoWeb;

namespace Northwoods.GoWeb.Instruments {
  /// <summary>
  /// A <see cref="GraduatedScale"/> that is along a line.
  /// </summary>
  [Serializable]
  public class GraduatedScaleLinear : GraduatedScale {
    /// <summary>
    /// Sub-hints that tag undo records for the endpoints; ChangeValue switches on them.
    /// </summary>
    public const int ChangedStartPoint = 13200;
    public const int ChangedEndPoint = 13201;

    private PointF myStart = new PointF(0,0);
    private PointF myEnd = new PointF(0,0);

    /// <summary>
    /// These are perpendicular offsets from a point on the line to the two tick ends, cached by
    /// AdjustTickOffset; they stay zero until the first endpoint or tick-length change.
    /// </summary>
    private SizeF myLeftTickOffset = new SizeF(0,0);
    private SizeF myRightTickOffset = new SizeF(0,0);

    public GraduatedScaleLinear() : base() {}

    [Category("Appearance"), Description("A PointF that defines the starting point of the linear scale.")]
    public virtual PointF StartPoint {
      get { return myStart; }
      set {
        PointF old = myStart;
        // The setter marks the bounds invalid, because ComputeBounds derives them from the
        // endpoints.
        if (old != value) {
          myStart = value;
          ResetPath();
          AdjustTickOffset();
          InvalidBounds = true;
          Changed(GraduatedScaleLinear.ChangedStartPoint, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }
    [Category("Appearance"), Description("A PointF that defines the ending point of the linear scale.")]
    public virtual PointF EndPoint {
      get { return myEnd; }
      set {
        PointF old = myEnd;
        if (old != value) {
          myEnd = value;
          ResetPath();
          AdjustTickOffset();
          InvalidBounds = true;
          Changed(GraduatedScaleLinear.ChangedEndPoint,  0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }
    public override float TickLengthLeft {
      get { return base.TickLengthLeft; }
      set {
        // The getter is read again after the base setter, so the offsets are rebuilt only when the
        // stored length really changed.
        float old = TickLengthLeft;
        base.TickLengthLeft = value;
        if (old != TickLengthLeft) {
          AdjustTickOffset();
        }
      }
    }
    public override float TickLengthRight {
      get { return base.TickLengthRight; }
      set {
        float old = TickLengthRight;
        base.TickLengthRight = value;
        if (old != TickLengthRight) {
          AdjustTickOffset();
        }
      }
    }

    /// <summary>
    /// Returns the overlap flag from the segment intersection, and the value is read at the
    /// intersection point whether or not they overlap.
    /// </summary>
    public override bool IntersectionWithLine(PointF p1, PointF p2, out double val) {
      PointF isect = new PointF();
      bool overlap = GoStroke.NearestIntersectionOnLine(StartPoint, EndPoint, p1, p2, out isect);
      val = GetValueAtPoint(isect);
      return overlap;
    }
    public override double GetValueAtPoint(PointF p) {
      PointF start = StartPoint;
      PointF end = EndPoint;
      PointF nearest = new PointF();
      GoStroke.NearestPointOnLine(start, end, p, out nearest);
      double min = Minimum;
      double max = Maximum;
      // A zero-length segment has no direction, so it returns Minimum; vertical segments
      // interpolate on Y because X would divide by zero.
      if (start == end) { return min; }
      if (start.X == end.X) {
        // For example, with start (0,0), end (100,50), Minimum 0 and Maximum 10, a point that
        // projects to (40,20) gives 10·40/100 = 4.
        return min + ((max-min)*(nearest.Y-start.Y)/(end.Y-start.Y));
      } else {
        return min + ((max-min)*(nearest.X-start.X)/(end.X-start.X));
      }
    }
    public override PointF GetPointForValue(double val) {
      PointF start = StartPoint;
      double min = Minimum;
      // Exact endpoints are returned for Minimum and Maximum to avoid rounding, and min==max
      // returns the start to avoid dividing by zero; values outside the range extrapolate beyond
      // the segment.
      if (val == min) { return start; }
      PointF end = EndPoint;
      double max = Maximum;
      if (val == max) { return end; }
      if (min == max) { return start; }
      if (start == end) { return start; }
      double relVal = (val-min)/(max-min);
      return new PointF(start.X+(float)((end.X-start.X)*relVal), start.Y+(float)((end.Y-start.Y)*relVal));
    }

    protected override RectangleF ComputeBounds() {
      // A horizontal or vertical segment gives a bounds with zero height or width.
      return new RectangleF(Math.Min(StartPoint.X, EndPoint.X),
                            Math.Min(StartPoint.Y, EndPoint.Y),
                            Math.Abs(StartPoint.X - EndPoint.X),
                            Math.Abs(StartPoint.Y - EndPoint.Y));
    }
    /// <summary>
    /// Moves the endpoints with the bounds, first by the change in position and then by scaling
    /// about Left/Top for any change in size; a dimension whose old size was zero is only moved,
    /// because it has no ratio to scale by.
    /// </summary>
    protected override void OnBoundsChanged(RectangleF old) {
      base.OnBoundsChanged(old);
      PointF pos = Position;
      PointF start = StartPoint;
      PointF oldStart = start;
      PointF end = EndPoint;
      PointF oldEnd = end;
      start.X += pos.X - old.X;
      end.X += pos.X - old.X;
      start.Y += pos.Y - old.Y;
      end.Y += pos.Y - old.Y;
      if (old.Width != Width && old.Width != 0) {
        // For example, an old box (0,0,100,50) that becomes (10,0,200,50) moves end (100,50) to
        // (110,50), and scaling then puts it at 2·100+10 = 210.
        start.X = (Width/old.Width)*(start.X - Left) + Left;
        end.X = (Width/old.Width)*(end.X - Left) + Left;
      }
      if (old.Height != Height && old.Height != 0) {
        start.Y = (Height/old.Height)*(start.Y - Top) + Top;
        end.Y = (Height/old.Height)*(end.Y - Top) + Top;
      }
      if (oldStart != start) {
        // The fields are assigned directly, so the new bounds are not marked invalid the way the
        // setters would mark them.
        myStart = start;
        ResetPath();
        AdjustTickOffset();
        Changed(GraduatedScaleLinear.ChangedStartPoint, 0, null, MakeRect(oldStart), 0, null, MakeRect(start));
      }
      if (oldEnd != end) {
        myEnd = end;
        ResetPath();
        AdjustTickOffset();
        Changed(GraduatedScaleLinear.ChangedEndPoint, 0, null, MakeRect(oldEnd), 0, null, MakeRect(end));
      }
      ResetPath();
    }

    public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max) {
      // Ids 8192 and 8193 are the endpoint handles made in AddSelectionHandles, and they move the
      // start and end points directly.
      if (whichHandle >= 8192) {
        if (ResizesRealtime || evttype == GoInputState.Finish || evttype == GoInputState.Cancel) {
          if (whichHandle == 8192) {
            StartPoint = newPoint;
          } else {
            EndPoint = newPoint;
          }
          return;
        }
      }
      base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, max);
    }

    public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj) {
      GoView view = sel.View;
      bool canresize = (view == null) || view.CanResizeObjects();
      bool canreshape = (view == null) || view.CanReshapeObjects();
      // The standard handles are replaced by the two endpoint handles only when both resizing and
      // reshaping are allowed; otherwise the base handles are used.
      if (CanResize() && canresize && CanReshape() && canreshape) {
        RemoveSelectionHandles(sel);
        sel.CreateResizeHandle(this, selectedObj, StartPoint, 8192, true);
        sel.CreateResizeHandle(this, selectedObj, EndPoint, 8193, true);
      } else {
        base.AddSelectionHandles(sel, selectedObj);
      }
    }

    /// <summary>
    /// The hit region is the quadrilateral formed by offsetting both endpoints by the left and
    /// right tick offsets; with both tick lengths zero it has no area.
    /// </summary>
    public override bool ContainsPoint(PointF p) {
      GraphicsPath path = new GraphicsPath();
      PointF end = EndPoint;
      PointF start = StartPoint;
      PointF s1 = new PointF(end.X+myLeftTickOffset.Width, end.Y+myLeftTickOffset.Height);
      PointF s2 = new PointF(end.X+myRightTickOffset.Width, end.Y+myRightTickOffset.Height);
      PointF s3 = new PointF(start.X+myRightTickOffset.Width, start.Y+myRightTickOffset.Height);
      PointF s4 = new PointF(start.X+myLeftTickOffset.Width, start.Y+myLeftTickOffset.Height);
      path.AddLine(s1, s2);
      path.AddLine(s2, s3);
      path.AddLine(s3, s4);
      path.AddLine(s4, s1);
      bool visible = path.IsVisible(p);
      path.Dispose();
      return visible;
    }
    protected override void ComputePath(GraphicsPath path) {
      path.AddLine(StartPoint, EndPoint);
    }

    /// <summary>
    /// TickLengthLeft always lands on the left of the direction from start to end in y-down screen
    /// coordinates, and TickLengthRight on its right; the screen side that each field covers
    /// depends on that direction.
    /// </summary>
    protected virtual void AdjustTickOffset() {
      float l = TickLengthLeft;
      float r = TickLengthRight;
      PointF start = StartPoint;
      PointF end = EndPoint;
      if (start.X == end.X) {
        if (end.Y < start.Y) {
          myLeftTickOffset = new SizeF(-l, 0);
          myRightTickOffset = new SizeF(r, 0);
        } else {
          myLeftTickOffset = new SizeF(-r, 0);
          myRightTickOffset = new SizeF(l, 0);
        }
      } else if (start.Y == end.Y) {
        if (end.X < start.X) {
          myLeftTickOffset = new SizeF(0, l);
          myRightTickOffset = new SizeF(0, -r);
        } else {
          myLeftTickOffset = new SizeF(0, r);
          myRightTickOffset = new SizeF(0, -l);
        }
      } else {
        // m is the slope perpendicular to the segment, and dy and dx split a length along it; for
        // start (0,0) and end (10,10), m=-1, so the left offset is (l/√2, -l/√2), pointing up and
        // to the right.
        float m = -(end.X-start.X)/(end.Y-start.Y);
        float dy = (float)Math.Sqrt(l*m*(l*m)/(1+m*m));
        float dx = dy/m;
        float dy2 = (float)Math.Sqrt(r*m*(r*m)/(1+m*m));
        float dx2 = dy2/m;
        if (end.X < start.X) {
          myLeftTickOffset = new SizeF(dx, dy);
          myRightTickOffset = new SizeF(-dx2, -dy2);
        } else {
          myLeftTickOffset = new SizeF(-dx, -dy);
          myRightTickOffset = new SizeF(dx2, dy2);
        }
      }
    }

    public override void GetTickEnds(double v, bool isMajor, out PointF p1, out PointF p2) {
      PointF p = GetPointForValue(v);
      SizeF left = myLeftTickOffset;
      SizeF right = myRightTickOffset;
      // Major ticks scale both offsets by TickMajorLengthRatio; p1 is on the left-offset side and
      // p2 on the right.
      if (isMajor) {
        float ratio = TickMajorLengthRatio;
        left.Width *= ratio;
        left.Height *= ratio;
        right.Width *= ratio;
        right.Height *= ratio;
      }
      p1 = new PointF(p.X+left.Width, p.Y+left.Height);
      p2 = new PointF(p.X+right.Width, p.Y+right.Height);
    }

    public override PointF GetLabelCenter(double val, bool drawLeft) {
      PointF tick = GetPointForValue(val);
      PointF s = StartPoint;
      PointF e = EndPoint;
      PointF center = new PointF();
      float t;
      if (drawLeft) { t = TickLengthLeft; } else { t = -TickLengthRight; }
      // Labels sit at twice the tick length plus LabelDistance; for example TickLengthLeft 4 and
      // LabelDistance 6 give t=14, and a zero tick length leaves just ±LabelDistance.
      if (t != 0) { t = t*2 + Math.Sign(t)*LabelDistance; }
      else { t = LabelDistance*(drawLeft?1:-1); }
      if (e.X == s.X) {
        // The sign of the direction makes a positive t land on the same side as the left ticks;
        // for example, a segment running downward puts left labels at larger X.
        center.X = Math.Sign(e.Y-s.Y) * t + tick.X;
        center.Y = tick.Y;
      } else if (e.Y == s.Y) {
        center.X = tick.X;
        center.Y = Math.Sign(s.X-e.X) * t + tick.Y;
      } else {
        float m = -(e.X-s.X)/(e.Y-s.Y);
        // d is the x step of a move of |t| along the perpendicular, with its sign chosen so that
        // positive t stays on the side of the left ticks.
        float d = Math.Sign(m) * Math.Sign(t) * Math.Sign(s.X-e.X)
          * (float)Math.Sqrt(t * t / (1f + m * m));
        center.X = tick.X + d;
        center.Y = tick.Y + d*m;
      }
      return center;
    }
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      int hint = e.SubHint;
      switch (hint) {
        case GraduatedScaleLinear.ChangedStartPoint: {
          // The endpoint fields are restored directly, without the setters, so undo does not make
          // a new change record; the bounds, path and offsets are refreshed by hand.
          PointF val = e.GetPoint(undo);
          myStart = val;
          InvalidBounds = true;
          ResetPath();
          AdjustTickOffset();
          break;
        }
        case GraduatedScaleLinear.ChangedEndPoint: {
          PointF val = e.GetPoint(undo);
          myEnd = val;
          InvalidBounds = true;
          ResetPath();
          AdjustTickOffset();
          break;
        }
        default: {
          base.ChangeValue(e, undo);
          break;
        }
      }
    }

  } // end GraduatedScaleLinear
}
