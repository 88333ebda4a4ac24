/*
 * Draws a graduated scale along an elliptical arc inscribed in the bounds, running from StartAngle
 * through SweepAngle degrees, where Minimum sits at the start and Maximum at the end.
 * GetPointForValue maps a value to an angle and then to a point on the ellipse, and the tick,
 * label and handle code all place things relative to that point. IntersectionWithLine runs the
 * other way, from a point to an angle to a value, and GetValueAtPoint and the yellow angle handles
 * rely on it. Changing either angle resets the cached path and records an undoable change, which
 * ChangeValue replays through the same setters.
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
  /// A <see cref="GraduatedScale"/> that is circular, centered on the middle of its bounds.
  /// </summary>
  [Serializable]
  public class GraduatedScaleElliptical : GraduatedScale {
    /// <summary>
    /// Sub-hints that tag undo records for the two angles; ChangeValue switches on them to replay
    /// the right property.
    /// </summary>
    public const int ChangedStartAngle = 13100;
    public const int ChangedSweepAngle = 13101;
    private float myStartAngle = 0;
    /// <summary>
    /// The defaults of 0 and 360 draw a full ellipse that starts and ends at angle 0.
    /// </summary>
    private float mySweepAngle = 360;
    public GraduatedScaleElliptical() : base() {}

    [Category("Appearance"), Description("Defines the starting angle (in degrees) of the elliptical scale.")]
    public virtual float StartAngle {
      get { return myStartAngle; }
      // A negative value gets 360 added once and a value over 360 is reduced modulo 360, so -90
      // becomes 270 and 370 becomes 10.
      set {
        float old = myStartAngle;
        if (value < 0) { myStartAngle = value + 360; }
        else if (value > 360) { myStartAngle = value % 360; }
        else { myStartAngle = value; }
        if (old != myStartAngle) {
          ResetPath();
          Changed(GraduatedScaleElliptical.ChangedStartAngle, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }
    [Category("Appearance"), Description("Defines the starting angle (in degrees) of the elliptical scale.")]
    public virtual float SweepAngle {
      get { return mySweepAngle; }
      // The value is clamped to [-360, 360]; the sign gives the direction of travel, and 0 is
      // allowed.
      set {
        float old = mySweepAngle;
        if (value > 360) { mySweepAngle = 360; }
        else if (value < -360) { mySweepAngle = -360; }
        else { mySweepAngle = value; }
        if (old != mySweepAngle) {
          ResetPath();
          Changed(GraduatedScaleElliptical.ChangedSweepAngle, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }
    /// <summary>
    /// Finds where the line meets the scale's outline and turns that angle into a value; it returns
    /// false when the angle falls outside the swept arc, and then val is set to whichever end,
    /// Minimum or Maximum, is nearer.
    /// </summary>
    public override bool IntersectionWithLine(PointF p1, PointF p2, out double val) {
      PointF isect = new PointF();
      // A bounds less than one unit wide or high collapses to a segment along its left or top
      // edge, so the intersection is taken on that segment instead of on the ellipse.
      if (Width < 1) {
        GoStroke.NearestIntersectionOnLine(Position, new PointF(Left, Top+Height), p1, p2, out isect);
      } else if (Height < 1) {
        GoStroke.NearestIntersectionOnLine(Position, new PointF(Left+Width, Top), p1, p2, out isect);
      } else {
        GoEllipse.NearestIntersectionOnEllipse(Bounds, p2, p1, out isect);
      }
      float theta = GoStroke.GetAngle(isect.X-Center.X, isect.Y-Center.Y);
      float sa = StartAngle;
      float sw = this.SweepAngle;
      if (sw > 0) {
        // The arc wraps past 360, so its end lies at sa+sw-360; with sa=300 and sw=120 the end is
        // 60, and theta=30 is inside because it is at most 60.
        if (sw+sa > 360) {
          if (theta >= sa || theta <= sa+sw-360) {
            val = GetValueForAngle(theta, sa, sw);
            return true;
          } else {  // closer to start or end value?
            if (sa-theta < theta-(sa+sw-360)) { val = Minimum; }
            else { val = Maximum; }
            return false;
          }
        } else {
          if (theta >= sa && theta <= sa+sw) {
            val = GetValueForAngle(theta, sa, sw);
            return true;
          } else {  // closer to start or end value?
            // The distances are taken modulo 360 so that angles on the far side of 0 still compare
            // correctly with the start and the end.
            if ((sa-theta+360)%360 < (theta-sa-sw+360)%360) { val = Minimum; }
            else { val = Maximum; }
            return false;
          }
        }
      } else {   // sw <= 0
        // For a negative sweep, angles above the start are moved down by 360, so the range [sa+sw,
        // sa] is contiguous; with sa=30 and sw=-90 the range is [-60, 30], and theta=350 becomes
        // -10, which lies inside.
        if (theta > sa) { theta -= 360; }
        if (theta <= sa && theta >= sa+sw) {
          val = GetValueForAngle(theta, sa, sw);
          return true;
        } else {  // closer to start or end value?
          if (Math.Min(Math.Abs(theta-sa), Math.Abs(theta-sa+360)) < sa+sw-theta) { val = Minimum; }
          else { val = Maximum; }
          return false;
        }
      }
    }

    /// <summary>
    /// Unwraps theta onto the side of the start that the sweep runs toward, then interpolates
    /// linearly; with sa=300, sw=120 and theta=30, theta becomes 390, and the result is Minimum
    /// plus 0.75 times Range.
    /// </summary>
    private double GetValueForAngle(float theta, float sa, float sw) {
      if (theta<sa && sw>0) { theta += 360; }
      if (theta>sa && sw<0) { theta -= 360; }
      return (theta-sa)/sw*Range+Minimum;
    }

    public override double GetValueAtPoint(PointF p) {
      double val;
      // Intersects the ray from the center through p; values outside the arc come back clamped to
      // Minimum or Maximum.
      IntersectionWithLine(Center, p, out val);
      return val;
    }
    public override PointF GetPointForValue(double val) {
      PointF p = new PointF(0, 0);
      double theta = StartAngle + SweepAngle*(val-Minimum)/Range;
      if (theta >= 360) { theta = theta % 360; }
      if (theta < 0) { theta += 360; }
      // Exact points are returned at 90 and 270 degrees, the bottom and top in y-down coordinates,
      // because cos does not give exactly zero there in floating point.
      if (theta == 270) { return new PointF(Center.X, Top); }
      if (theta == 90) { return new PointF(Center.X, Bottom); }
      double sin = Math.Sin(theta*Math.PI/180);
      double cos = Math.Cos(theta*Math.PI/180);
      float a = this.Width/2;
      float b = this.Height/2;
      // c is the squared eccentricity, and r is the polar radius of the ellipse at theta; for a
      // 200×100 bounds (a=100, b=50, c=0.75), r is 100 at 0° and about 63.2 at 45°.
      float c = 1 - (b*b)/(a*a);
      float r = a * (float)Math.Sqrt((1 - c)/(1 - c * cos*cos));
      p.X = (float)cos*r + Center.X;
      p.Y = (float)sin*r + Center.Y;
      return p;
    }

    public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max) {
      // Handle ids 8192 and 8193 are the angle handles made in AddSelectionHandles; every other
      // id, and any intermediate drag event when not resizing in real time, goes to the base
      // resize.
      if (whichHandle >= 8192) {
        if (ResizesRealtime || evttype == GoInputState.Finish || evttype == GoInputState.Cancel) {
          if (whichHandle == 8192) {
            StartAngle = GoStroke.GetAngle(newPoint.X-Center.X, newPoint.Y-Center.Y);
          } else {
            // The raw angle is shifted by 360 to keep the sign of the current sweep; with start
            // 300, sweep 270 and the pointer at 60, ang is -240 and becomes 120.
            float ang = GoStroke.GetAngle(newPoint.X-Center.X, newPoint.Y-Center.Y) - StartAngle;
            if (SweepAngle < 0 && ang > 0) { ang -= 360; }
            else if (SweepAngle > 0 && ang < 0) { ang += 360; }
            SweepAngle = ang;
          }
          return;
        }
      }
      base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, max);
    }
    public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj) {
      base.AddSelectionHandles(sel, selectedObj);
      GoView view = sel.View;
      bool canreshape = (view == null) || view.CanReshapeObjects();
      if (CanReshape() && canreshape) {
        // Two diamond handles are placed at the positions of Minimum and Maximum, using ids 8192
        // and 8193, which DoResize maps to StartAngle and SweepAngle.
        GoObject h = sel.CreateResizeHandle(this, selectedObj, GetPointForValue(Minimum), 8192, true).GoObject;
        GoHandle hand = (h as GoHandle);
        if (hand != null) {
          hand.Style = GoHandleStyle.Diamond;
          hand.Brush = new SolidBrush(Color.Yellow);
          RectangleF r = hand.Bounds;
          GraduatedScaleElliptical.InflateRect(ref r, 1, 1);
          hand.Bounds = r;
        }
        h = sel.CreateResizeHandle(this, selectedObj, GetPointForValue(Maximum), 8193, true).GoObject;
        hand = (h as GoHandle);
        if (hand != null) {
          hand.Style = GoHandleStyle.Diamond;
          hand.Brush = new SolidBrush(Color.Yellow);
          RectangleF r = hand.Bounds;
          GraduatedScaleElliptical.InflateRect(ref r, 1, 1);
          hand.Bounds = r;
        }
      }
    }

    /// <summary>
    /// Hit-tests a band around the arc that reaches out by twice the outward tick length and in by
    /// twice the inward one, and which side counts as outward depends on the sign of the sweep.
    /// </summary>
    public override bool ContainsPoint(PointF p) {
      RectangleF r = Bounds;
      if (SweepAngle < 0) {
        // When the ellipse is smaller than the inward tick extent, there is no inner ellipse, so
        // the region becomes a wedge: the outer arc joined to the center.
        if (r.Width < TickLengthLeft*2 || r.Height < TickLengthLeft*2) {  // a small smooth-curve path
          InflateRect(ref r, TickLengthRight*2, TickLengthRight*2);
          GraphicsPath path = new GraphicsPath();
          path.AddArc(r, StartAngle, SweepAngle);
          path.AddLine(path.GetLastPoint(), Center);
          bool vis = path.IsVisible(p);
          path.Dispose();
          return vis;
        }
      } else {  // SweepAngle >= 0
        if (r.Width < TickLengthRight*2 || r.Height < TickLengthRight*2) {  // a small smooth-curve path
          InflateRect(ref r, TickLengthLeft*2, TickLengthLeft*2);
          GraphicsPath path = new GraphicsPath();
          path.AddArc(r, StartAngle, SweepAngle);
          path.AddLine(path.GetLastPoint(), Center);
          bool vis = path.IsVisible(p);
          path.Dispose();
          return vis;
        }
      }
      GraphicsPath gp = new GraphicsPath();
      if (SweepAngle > 0) {
        InflateRect(ref r, TickLengthLeft*2, TickLengthLeft*2);
      } else {
        InflateRect(ref r, TickLengthRight*2, TickLengthRight*2);
      }
      gp.AddArc(r, StartAngle, SweepAngle);
      r = Bounds;
      if (SweepAngle > 0) {
        InflateRect(ref r, -(TickLengthRight*2), -(TickLengthRight*2));
      } else {
        InflateRect(ref r, -(TickLengthLeft*2), -(TickLengthLeft*2));
      }
      // An inner rectangle that has shrunk to zero or less is kept at one unit, so the inner arc
      // can still be added.
      if (r.Width <= 0) { r.Width = 1; }
      if (r.Height <= 0) { r.Height = 1; }
      // The inner arc is traced backward from the end angle, so the two arcs form one closed band
      // for IsVisible.
      gp.AddArc(r, StartAngle+SweepAngle, -SweepAngle);
      bool visible = gp.IsVisible(p);
      gp.Dispose();
      return visible;
    }
    protected override void ComputePath(GraphicsPath path) {
      RectangleF r = Bounds;
      path.AddArc(r, StartAngle, SweepAngle);
    }

    public override void GetTickEnds(double v, bool isMajor, out PointF p1, out PointF p2) {
      PointF p = GetPointForValue(v);
      PointF c = Center;
      float m, b, dx, dy, len1;
      float tickLenLeft, tickLenRight;
      // With a negative sweep the two lengths swap, so TickLengthLeft still lies on the same side
      // relative to the direction of travel.
      if (SweepAngle >= 0) {
        tickLenLeft = TickLengthLeft;
        tickLenRight = TickLengthRight;
      } else {
        tickLenLeft = TickLengthRight;
        tickLenRight = TickLengthLeft;
      }
      if (isMajor) {
        float ratio = TickMajorLengthRatio;
        tickLenLeft *= ratio;
        tickLenRight *= ratio;
      }
      // Points directly above, below or beside the center are handled on their own, because the
      // radial slope m there would divide by zero or be zero.
      if (p.X == c.X) {
        if (p.Y > c.Y) {
          p1 = new PointF(p.X, p.Y+tickLenLeft);
          p2 = new PointF(p.X, p.Y-tickLenRight);
        } else {
          p1 = new PointF(p.X, p.Y-tickLenLeft);
          p2 = new PointF(p.X, p.Y+tickLenRight);
        }
      } else if (p.Y == c.Y) {
        if (p.X > c.X) {
          p1 = new PointF(p.X-tickLenRight, p.Y);
          p2 = new PointF(p.X+tickLenLeft, p.Y);
        } else {
          p1 = new PointF(p.X-tickLenLeft, p.Y);
          p2 = new PointF(p.X+tickLenRight, p.Y);
        }
      } else {
        // The tick runs along the radius: tickLenLeft outward from the center and tickLenRight
        // inward; dy and dx split a length along slope m, so with length 4 and m=1 both are about
        // 2.83.
        m = (p.Y-c.Y)/(p.X-c.X);
        dy = (float)Math.Sqrt(tickLenLeft*m*(tickLenLeft*m)/(1+m*m));
        dx = dy/m;
        len1 = (float)Math.Sqrt(tickLenRight*m*(tickLenRight*m)/(1+m*m));
        b = len1/m;
        if (p.Y > Center.Y) {
          p1 = new PointF(p.X+dx, p.Y+dy);
          p2 = new PointF(p.X-b, p.Y-len1);
        } else {
          p1 = new PointF(p.X-dx, p.Y-dy);
          p2 = new PointF(p.X+b, p.Y+len1);
        }
      }
    }

    public override PointF GetLabelCenter(double val, bool drawLeft) {
      PointF tick = GetPointForValue(val);
      PointF center = Center;
      PointF p = new PointF();
      float t;
      // Right-side labels get a negative distance, and the sign of the sweep flips it, so a
      // positive t always points outward from the center.
      if (drawLeft) { t = TickLengthLeft; } else { t = -TickLengthRight; }
      t *= Math.Sign(SweepAngle);
      // The label sits past twice the tick length plus LabelDistance; for example TickLengthLeft 5
      // and LabelDistance 3 give t=13, and a zero tick length (or a zero sweep) leaves just
      // ±LabelDistance.
      if (t != 0) { t = t*2 + Math.Sign(t)*LabelDistance; }
      else { t = LabelDistance*(drawLeft?1:-1); }
      if (tick.X == center.X) {
        p.X = tick.X;
        p.Y = Math.Sign(tick.Y-center.Y)* t + tick.Y;
      } else if (tick.Y == center.Y) {
        p.X =  Math.Sign(tick.X-center.X) * t + tick.X;
        p.Y = tick.Y;
      } else {
        float m = (tick.Y-center.Y)/(tick.X-center.X);
        // d is the x step of a move of |t| along the radius, with its sign set by the direction of
        // t and the side of the center the tick is on.
        float d = Math.Sign(t) * Math.Sign(tick.X-center.X)
          * (float)Math.Sqrt(t * t / (1f + m * m));
        p.X = tick.X + d;
        p.Y = tick.Y + d*m;
      }
      return p;
    }
    public override float Length {
      get {
        // For example, a 200×100 bounds gives about 484 for a full sweep and about 242 for a 180°
        // sweep.
        float a = Math.Max(Width, Height);
        float b = Math.Min(Width, Height);
        // Ramanujan-style approximation of the ellipse perimeter from the full width and height,
        // halved to match semi-axes, scaled by the fraction of the circle that the sweep covers.
        return (float)(Math.PI*Math.Sqrt(2*(a*a+b*b) - (a-b)*(a-b)/2)/2)*(Math.Abs(SweepAngle)/360);
      }
    }
    /// <summary>
    /// Undo and redo go back through the property setters, so the restored values are normalized or
    /// clamped again and the path is reset.
    /// </summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      int hint = e.SubHint;
      switch (hint) {
        case GraduatedScaleElliptical.ChangedStartAngle: {
          StartAngle = e.GetFloat(undo);
          break;
        }
        case GraduatedScaleElliptical.ChangedSweepAngle: {
          SweepAngle = e.GetFloat(undo);
          break;
        }
        default: {
          base.ChangeValue(e, undo);
          break;
        }
      }
    }
  } // end GraduatedScaleElliptical
}
