namespace Northwoods.Go.Instruments
{
  using System;
  using System.ComponentModel;
  using System.Drawing.Drawing2D;

  // Constructor, and properties.

/// <summary>
/// A <see cref="GraduatedScale"/> that is elliptical in shape.
/// </summary>
[Serializable]
public class GraduatedScaleElliptical : GraduatedScale
{
  /// <summary>
  /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
  /// when the value of <see cref="StartAngle"/> is changed.
  /// </summary>
  public const int ChangedStartAngle = 13100;
  /// <summary>
  /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
  /// when the value of <see cref="SweepAngle"/> is changed.
  /// </summary>
  public const int ChangedSweepAngle = 13101;

  /// <summary>
  /// Create a new <see cref="GraduatedScaleElliptical"/> with starting angle of zero
  /// and sweep angle of 360.
  /// </summary>
  public GraduatedScaleElliptical()
  {
  }

  /// <summary>
  /// Kept in [0,360] by the setter, so the angle tests in IntersectionWithLine can compare raw
  /// degrees without further wrapping.
  /// </summary>
  private float myStartAngle;
  /// <summary>
  /// Gets or sets the starting angle (in degrees) of the ellipse.
  /// </summary>
  /// <value>The StartAngle property specifies the starting angle of the ellipse and must be in
  /// the range [0,360).  Default value is 0.</value>
  [Category("Appearance"),
    Description("Defines the starting angle (in degrees) of the elliptical scale.")]
  public virtual float StartAngle {
    get {
      return this.myStartAngle;
    }
    set {
      // The old value is captured before normalizing so that setting 360 or 720 when the stored
      // angle is already 0 raises no change.
      float start = this.myStartAngle;
      // A value below -360 gets only one 360 added, so -400 stores -40 and leaves the documented
      // range.
      if (value < 0) {
        this.myStartAngle = value + 360;
      } else if (value > 360) {
        // Exactly 360 skips this branch and is stored as 360, not 0, so 360 and 0 count as
        // different values.
        this.myStartAngle = value % 360;
      } else {
        this.myStartAngle = value;
      }
      if (start != this.myStartAngle) {
        ResetPath();
        // Old and new angles travel in the rectangle slots of the change record because
        // ChangeValue reads them back with GetFloat. The new slot holds the raw value, not the
        // normalized one; replaying it runs it through this setter again, which gives the same
        // result.
        Changed(ChangedStartAngle, 0, null, GraduatedScaleElliptical.MakeRect(start),
                0, null, GraduatedScaleElliptical.MakeRect(value));
      }
    }
  }

  /// <summary>
  /// Clamped to [-360,360] and never wrapped, because the sign gives the direction of travel and
  /// 360 means a full turn.
  /// </summary>
  private float mySweepAngle = 360.0f;
  /// <summary>
  /// Gets or sets the sweep angle (in degrees) of the ellipse.
  /// </summary>
  /// <value>The SweepAngle property specifies the number of degrees defining this ellipse
  /// and must be in the range [-360,360].  The value can be negative.
  /// Default value is 360.</value>
  [Category("Appearance"),
    Description("Defines the starting angle (in degrees) of the elliptical scale.")]
  public virtual float SweepAngle {
    get {
      return this.mySweepAngle;
    }
    set {
      float sweep = this.mySweepAngle;
      if (value > 360) {
        this.mySweepAngle = 360;
      } else if (value < -360) {
        this.mySweepAngle = -360;
      } else {
        this.mySweepAngle = value;
      }
      if (sweep != this.mySweepAngle) {
        ResetPath();
        // The raw value is recorded as the new state; redo passes it through the clamp again, so
        // 500 becomes 360 once more.
        Changed(ChangedSweepAngle, 0, null, GraduatedScaleElliptical.MakeRect(sweep),
                0, null, GraduatedScaleElliptical.MakeRect(value));
      }
    }
  }

  #region Scale Methods

  //----------IGraduatedScale methods----------

  /// <include file='GraduatedScale.cs' path='doc/doc[@name="IntersectionWithLine"]/*'/>
  public override bool IntersectionWithLine(System.Drawing.PointF p1, System.Drawing.PointF p2, out double val) {
    System.Drawing.PointF i = new System.Drawing.PointF();
    // A flat ellipse has no usable curve, so the edge is treated as the straight line along its
    // left side (zero width) or its top (zero height).
    if (Width < 1) {
      GoStroke.NearestIntersectionOnLine(Position, new System.Drawing.PointF(Left, Top + Height), p1, p2, out i);
    } else if (Height < 1) {
      GoStroke.NearestIntersectionOnLine(Position, new System.Drawing.PointF(Left + Width, Top), p1, p2, out i);
    } else {
      // The point arguments are given in reverse order compared with the calls to
      // NearestIntersectionOnLine above.
      GoEllipse.NearestIntersectionOnEllipse(Bounds, p2, p1, out i);
    }

    // i is intersection point on ellipse
    float theta = GoStroke.GetAngle(i.X - Center.X, i.Y - Center.Y);
    // Every angle test below works in degrees measured the same way as GoStroke.GetAngle, which
    // returns values in [0,360).
    float sa = this.StartAngle;
    float sw = this.SweepAngle;
    if (sw > 0.0f) {
      // The arc crosses 0 degrees. Example: sa 300, sw 120 covers 300..360 and 0..60, so theta
      // must be at least 300 or at most 60.
      if ((sw + sa) > 360.0f) {
        if (theta >= sa || theta <= (sa + sw - 360)) {
          val = GetValueForAngle(theta, sa, sw);
          return true;
        } else {
          // Outside the arc, the result snaps to whichever end lies closer in angle, and false
          // reports that the point missed the arc.
          if (sa - theta < theta - (sa + sw - 360))
            val = this.Minimum;
          else
            val = this.Maximum;
          return false;
        }
      } else if (theta < sa || theta > (sa + sw)) {
        if ((sa - theta + 360) % 360 < (theta - (sa + sw) + 360) % 360)
          val = this.Minimum;
        else
          val = this.Maximum;
        return false;
      }
    } else {
      // A negative sweep runs clockwise from sa, so theta is shifted below sa to put it on the
      // same side as the span; for example sa 30, sw -90 covers -60..30.
      if (theta > sa) theta -= 360;
      if (theta > sa || theta < (sa + sw)) {
        if (Math.Min(Math.Abs(theta - sa), Math.Abs(theta - sa + 360)) < (sa + sw - theta)) {
          val = this.Minimum;
        } else {
          val = this.Maximum;
        }
        return false;
      }
    }
    // Falling through to here means theta is on the arc.
    val = GetValueForAngle(theta, sa, sw);
    return true;
  }

  /// <summary>
  /// Given an angle of rotation and a starting angle compute a value.
  /// </summary>
  /// <param name="theta">The angle of rotation in degrees.</param>
  /// <param name="sa">The starting angle in degrees.</param>
  /// <param name="sw">The sweep angle in degrees.</param>
  private double GetValueForAngle(float theta, float sa, float sw) {
    // These shifts unwrap theta onto the same side of sa as the sweep. Example: sa 300, sw 120,
    // theta 30 becomes 390, which gives (390-300)/120 = 0.75 of the range.
    if (theta < sa && sw > 0) theta += 360;
    if (theta > sa && sw < 0) theta -= 360;
    // Range is expected to be non-zero; a zero sweep divides by zero here.
    return ((theta - sa) / sw) * this.Range + this.Minimum;
  }

  /// <include file='GraduatedScale.cs' path='doc/doc[@name="GetValueAtPoint"]/*'/>
  public override double GetValueAtPoint(System.Drawing.PointF p) {
    double val;
    // A ray from the center through p yields the angle. A point off the arc still returns the
    // nearer end value, because the out value is set before the false return.
    this.IntersectionWithLine(this.Center, p, out val);
    return val;
  }

  /// <include file='GraduatedScale.cs' path='doc/doc[@name="GetPointForValue"]/*'/>
  public override System.Drawing.PointF GetPointForValue(double val) {
    System.Drawing.PointF ans = new System.Drawing.PointF(0.0f, 0.0f);
    // The angle grows linearly with value. Example: sa 0, sw 180, value halfway gives 90 degrees.
    double theta = this.StartAngle + this.SweepAngle * (val - this.Minimum) / this.Range;
    if (theta >= 360) {
      theta %= 360;
    }
    if (theta < 0) {
      theta += 360;
    }
    // At 90 and 270 degrees cos is 0, so the points are returned directly as the top or bottom of
    // the bounds.
    if (theta == 270) {
      System.Drawing.PointF c = this.Center;
      return new System.Drawing.PointF(c.X, this.Top);
    } else if (theta == 90) {
      System.Drawing.PointF c = this.Center;
      return new System.Drawing.PointF(c.X, this.Bottom);
    }
    double sin = Math.Sin(theta * Math.PI/180);
    double cos = Math.Cos(theta * Math.PI/180);
    float a = this.Width/2;
    float b = this.Height/2;
    // This is the polar form of the ellipse radius, r = a*sqrt((1-e^2)/(1-e^2 cos^2 theta)) with
    // e^2 = 1 - b^2/a^2. A zero width gives a=0 and a division by zero.
    float val1 = 1 - ((b * b)/(a * a));
    float val2 = a * (float)Math.Sqrt((1 - val1)/(1- val1 * cos * cos));
    ans.X = (float)cos * val2 + this.Center.X;
    ans.Y = (float)sin * val2 + this.Center.Y;
    return ans;
  }

  #endregion

  #region Resize Methods

  //-----------resizing----------

  /// <include file='GoObject.cs' path='doc/doc[@name="DoResize"]/*'/>
  public override void DoResize(GoView view, System.Drawing.RectangleF origRect,
                                System.Drawing.PointF newPoint, int whichHandle,
                                GoInputState evttype, System.Drawing.SizeF min, System.Drawing.SizeF max) {
    // Handle ids 8192 and 8193 are the start and end diamonds made in AddSelectionHandles; lower
    // ids fall through to the ordinary bounds resize. Outside realtime mode, the angles change
    // only when the drag finishes or is cancelled.
    if (whichHandle >= 8192 && (this.ResizesRealtime || evttype == GoInputState.Finish
                                                    || evttype == GoInputState.Cancel)) {
      if (whichHandle == 8192) {
        this.StartAngle = GoStroke.GetAngle((newPoint.X - this.Center.X), newPoint.Y - this.Center.Y);
      } else {
        float angle = GoStroke.GetAngle((newPoint.X - this.Center.X), newPoint.Y - this.Center.Y);
        // The span keeps the sign of the current sweep. Example: start 300, drag to 30 with a
        // positive sweep gives -270 + 360 = 90.
        float span = angle - this.StartAngle;
        if (this.SweepAngle < 0 && span > 0) {
          span -= 360;
        } else if (this.SweepAngle > 0 && span < 0) {
          span += 360;
        }
        this.SweepAngle = span;
      }
    } else {
      base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, max);
    }
  }

  /// <include file='GoObject.cs' path='doc/doc[@name="AddSelectionHandles"]/*'/>
  public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj) {
    base.AddSelectionHandles(sel, selectedObj);
    GoView v = sel.View;
    bool resizable = (v == null || v.CanReshapeObjects());
    if (this.CanReshape()) {
      if (resizable) {
        // Handles are placed at the points for Minimum and Maximum, which are the start and end of
        // the arc.
        IGoHandle h = sel.CreateResizeHandle(this, selectedObj, this.GetPointForValue(this.Minimum), 8192, true);
        GoHandle h2 = h.GoObject as GoHandle;
        if (h2 != null) {
          h2.Style = GoHandleStyle.Diamond;
          h2.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.Yellow);
          System.Drawing.RectangleF r = h2.Bounds;
          // The handles are enlarged slightly so they are easier to grab.
          GraduatedScale.InflateRect(ref r, 1, 1);
          h2.Bounds = r;
        }
        h = sel.CreateResizeHandle(this, selectedObj, this.GetPointForValue(this.Maximum), 8193, true);
        h2 = h.GoObject as GoHandle;
        if (h2 != null) {
          h2.Style = GoHandleStyle.Diamond;
          h2.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.Yellow);
          System.Drawing.RectangleF r = h2.Bounds;
          GraduatedScale.InflateRect(ref r, 1, 1);
          h2.Bounds = r;
        }
      }
    }
  }
  #endregion

  #region Event Methods

  //------------Event Handling-----------

  /// <include file='GraduatedScale.cs' path='doc/doc[@name="ContainsPoint"]/*'/>
  public override bool ContainsPoint(System.Drawing.PointF p) {
    System.Drawing.RectangleF r = this.Bounds;
    if (this.SweepAngle < 0) {
      // When the tick length reaches half the bounds, the inner arc would collapse. The hit area
      // then becomes a pie slice of the inflated ellipse closed to the center.
      if ((r.Width < this.TickLengthLeft * 2) || (r.Height < this.TickLengthLeft * 2)) {
        InflateRect(ref r, this.TickLengthRight * 2, this.TickLengthRight * 2);
        GraphicsPath ellipsepath = new GraphicsPath();
        ellipsepath.AddArc(r, this.StartAngle, this.SweepAngle);
        ellipsepath.AddLine(ellipsepath.GetLastPoint(), this.Center);
        bool ans = ellipsepath.IsVisible(p);
        ellipsepath.Dispose();
        return ans;
      }
    } else if ((r.Width < this.TickLengthRight * 2) || (r.Height < this.TickLengthRight * 2)) {
      InflateRect(ref r, this.TickLengthLeft * 2, this.TickLengthLeft * 2);
      GraphicsPath ellipsepath = new GraphicsPath();
      ellipsepath.AddArc(r, this.StartAngle, this.SweepAngle);
      ellipsepath.AddLine(ellipsepath.GetLastPoint(), this.Center);
      bool ans = ellipsepath.IsVisible(p);
      ellipsepath.Dispose();
      return ans;
    }
    // Otherwise the hit area is a band between the outer arc and the inner arc. The inner arc is
    // added in reverse so the path outlines a closed ring segment.
    GraphicsPath path = new GraphicsPath();
    if (this.SweepAngle > 0) {
      InflateRect(ref r, this.TickLengthLeft * 2, this.TickLengthLeft * 2);
    } else {
      InflateRect(ref r, this.TickLengthRight * 2, this.TickLengthRight * 2);
    }
    path.AddArc(r, this.StartAngle, this.SweepAngle);
    r = this.Bounds;
    if (this.SweepAngle > 0) {
      InflateRect(ref r, -(this.TickLengthRight * 2), -(this.TickLengthRight * 2));
    } else {
      InflateRect(ref r, -(this.TickLengthLeft * 2), -(this.TickLengthLeft * 2));
    }
    // The inner rectangle is kept at least 1 unit on each side so AddArc still receives a valid
    // rectangle.
    if (r.Width <= 0.0f) {
      r.Width = 1.0f;
    }
    if (r.Height <= 0.0f) {
      r.Height = 1.0f;
    }
    path.AddArc(r, this.StartAngle + this.SweepAngle, -this.SweepAngle);
    bool ans2 = path.IsVisible(p);
    path.Dispose();
    return ans2;
  }
  #endregion

  #region Path Methods
  //-------------Drawing------------
  
  /// <include file='GraduatedScale.cs' path='doc/doc[@name="ComputePath"]/*'/>
  protected override void ComputePath(GraphicsPath path) {
    System.Drawing.RectangleF r;
    r = this.Bounds;
    path.AddArc(r, this.StartAngle, this.SweepAngle);
  }

  /// <include file='GraduatedScale.cs' path='doc/doc[@name="GetTickEnds"]/*'/>
  public override void GetTickEnds(double v, bool isMajor, out System.Drawing.PointF p1, out System.Drawing.PointF p2) {
    // For a Scale with value v, get a Point that exists on the scale at that value
    System.Drawing.PointF point = this.GetPointForValue(v);
    // assuming the Ellipse is facing the top, the LeftTickLength is really the right tick mark and vice-versa
    System.Drawing.PointF center = this.Center;
    float rightlen, leftlen;
    float ratio, lrad, rrad;
    // Which configured length faces outward depends on the direction of the sweep.
    if (this.SweepAngle >= 0) {
      rrad = this.TickLengthLeft;
      lrad = this.TickLengthRight;
    } else {
      rrad = this.TickLengthRight;
      lrad = this.TickLengthLeft;
    }
    if (isMajor) {
      ratio = this.TickMajorLengthRatio;
      rrad *= ratio;
      lrad *= ratio;
    }
    // Points straight above, below, left or right of the center are handled separately. This
    // avoids an infinite slope in the general case and a division by zero slope.
    if (point.X == center.X) {
      if (point.Y > center.Y) {
        p1 = new System.Drawing.PointF(point.X, point.Y + rrad);
        p2 = new System.Drawing.PointF(point.X, point.Y - lrad);
        return;
      } else {
        p1 = new System.Drawing.PointF(point.X, point.Y - rrad);
        p2 = new System.Drawing.PointF(point.X, point.Y + lrad);
        return;
      }
    } else if (point.Y == center.Y) {
      if (point.X > center.X) {
        p1 = new System.Drawing.PointF(point.X - lrad, point.Y);
        p2 = new System.Drawing.PointF(point.X + rrad, point.Y);
        return;
      } else {
        p1 = new System.Drawing.PointF(point.X - rrad, point.Y);
        p2 = new System.Drawing.PointF(point.X + lrad, point.Y);
        return;
      }
    }

    float slope = (point.Y - center.Y) / (point.X - center.X);
    // Each length is the vertical part of a step of size rrad along the radius:
    // rrad*|slope|/sqrt(1+slope^2). The horizontal part is that value divided by the slope.
    rightlen = (float)Math.Sqrt(rrad * slope * ((rrad * slope) / (1 + slope * slope)));
    leftlen = (float)Math.Sqrt(lrad * slope * ((lrad * slope) / (1 + slope * slope)));

    if (point.Y > this.Center.Y) {
      p1 = new System.Drawing.PointF(point.X + rightlen / slope, point.Y + rightlen);
      p2 = new System.Drawing.PointF(point.X - leftlen / slope, point.Y - leftlen);
      return;
    } else {
      p1 = new System.Drawing.PointF(point.X - rightlen / slope, point.Y - rightlen);
      p2 = new System.Drawing.PointF(point.X + leftlen / slope, point.Y + leftlen);
      return;
    }
  }

  /// <include file='GraduatedScale.cs' path='doc/doc[@name="GetLabelCenter"]/*'/>
  public override System.Drawing.PointF GetLabelCenter(double val, bool drawLeft) {
    // For a Scale with value v, get a Point that exists on the scale at that value
    System.Drawing.PointF point = this.GetPointForValue(val);
    System.Drawing.PointF center = this.Center;
    System.Drawing.PointF ans = new System.Drawing.PointF();
    float tickLength;
    if (drawLeft) {
      tickLength = this.TickLengthLeft;
    } else {
      tickLength = -this.TickLengthRight;
    }
    // Flipping by the sweep sign keeps "left" labels on the same visual side for clockwise and
    // counterclockwise arcs.
    tickLength *= Math.Sign(SweepAngle);
    if (tickLength != 0) {
      // The label sits twice the tick length out, plus LabelDistance. Example: tick 5, distance 3
      // gives 13.
      tickLength = ((tickLength * 2) + (Math.Sign(tickLength) * this.LabelDistance));
    } else {
      tickLength = ((drawLeft) ? 1 : -1) * this.LabelDistance;
    }
    if (point.X == center.X) {
      ans.X = point.X;
      ans.Y = Math.Sign((point.Y - center.Y)) * tickLength + point.Y;
      return ans;
    } else if (point.Y == center.Y) {
      ans.X = Math.Sign((point.X - center.X)) * tickLength + point.X;
      ans.Y = point.Y;
      return ans;
    }

    float slope = (point.Y - center.Y) / (point.X - center.X);
    // The step is taken along the radius through the point, with its sign set by which side of the
    // center the point lies on.
    float answer = (Math.Sign(tickLength) * Math.Sign((point.X - center.X)) * (float)Math.Sqrt(tickLength * tickLength / (1 + slope * slope)));
    ans.X = point.X + answer;
    ans.Y = point.Y + answer * slope;
    return ans;
  }
  #endregion

  #region miscellaneous
  /// <include file='GraduatedScale.cs' path='doc/doc[@name="Length"]/*'/>
  public override float Length {
    get {
      float a = Math.Max(this.Width, this.Height) / 2;
      float b = Math.Min(this.Width, this.Height) / 2;

      // This is a Ramanujan-style approximation of the ellipse perimeter using the semi-axes,
      // scaled by the share of a full turn that the arc covers.
      float circ = (float)(Math.PI * Math.Sqrt(2.0 * (a * a + b * b) - (a - b) * (a - b) / 2.0));
      return circ * (Math.Abs(this.SweepAngle)/360);
    }
  }
  #endregion

  #region undo
  /// <include file='GoObject.cs' path='doc/doc[@name="ChangeValue"]/*'/>
  public override void ChangeValue(GoChangedEventArgs e, bool undo) {
    switch (e.SubHint) {
      // These values arrive through the property setters, which normalize and record them again
      // just as a user edit would.
      case GraduatedScaleElliptical.ChangedStartAngle: this.StartAngle = e.GetFloat(undo); break;
      case GraduatedScaleElliptical.ChangedSweepAngle: this.SweepAngle = e.GetFloat(undo); break;
      default: base.ChangeValue(e, undo); break;
    }
  }
  #endregion
}
}
