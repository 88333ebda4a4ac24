namespace Northwoods.Go.Instruments
{
  using System;
  using System.ComponentModel;
  using System.Drawing.Drawing2D;

  /// <summary>
  /// A <see cref="GraduatedScale"/> that is linear in shape.
  /// </summary>
  /// <remarks>
  /// It uses its own StartPoint and EndPoint properties.
  /// </remarks>
  [Serializable]
  public class GraduatedScaleLinear : GraduatedScale
  {
    /// <summary>
    /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
    /// when the value of <see cref="StartPoint"/> is changed.
    /// </summary>
    public const int ChangedStartPoint = 13200;
    /// <summary>
    /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
    /// when the value of <see cref="EndPoint"/> is changed.
    /// </summary>
    public const int ChangedEndPoint   = 13201;

    /// <summary>
    /// Both points live in document coordinates, and the bounds are computed from them in
    /// ComputeBounds.
    /// </summary>
    private System.Drawing.PointF myStart = new System.Drawing.PointF(0, 0);
    /// <summary>
    /// Gets or sets the starting <see cref="System.Drawing.PointF"/> for this linear scale.
    /// </summary>
    /// <value>The 'StartPoint' property specifies the starting <see cref="System.Drawing.PointF"/> of the line.  Default
    /// value is a <see cref="System.Drawing.PointF"/> with x and y equal to 0.</value>
    [Category("Appearance"),
      Description("A PointF that defines the starting point of the linear scale.")]
    public virtual System.Drawing.PointF StartPoint {
      get {
        return this.myStart;
      }
      set {
        System.Drawing.PointF start = this.myStart;
        if (start != value) {
          this.myStart = value;
          ResetPath();
          // Tick offsets depend on the direction of the line, so they must be rebuilt before the
          // next hit test or tick drawing.
          this.AdjustTickOffset();
          // Marking the bounds invalid makes ComputeBounds run again with the new endpoints.
          this.InvalidBounds = true;
          Changed(ChangedStartPoint, 0, null, GraduatedScaleLinear.MakeRect(start),
                  0, null, GraduatedScaleLinear.MakeRect(value));
        }
      }
    }

    private System.Drawing.PointF myEnd = new System.Drawing.PointF(0, 0);
    /// <summary>
    /// Gets or sets the ending <see cref="System.Drawing.PointF"/> for this linear scale.
    /// </summary>
    /// <value>The 'EndPoint' property specifies the ending <see cref="System.Drawing.PointF"/> of the line.  Default
    /// value is a <see cref="System.Drawing.PointF"/> with x and y equal to 0.</value>
    [Category("Appearance"),
      Description("A PointF that defines the ending point of the linear scale.")]
    public virtual System.Drawing.PointF EndPoint {
      get {
        return this.myEnd;
      }
      set {
        System.Drawing.PointF end = this.myEnd;
        if (end != value) {
          this.myEnd = value;
          ResetPath();
          this.AdjustTickOffset();
          InvalidBounds = true;
          Changed(ChangedEndPoint, 0, null, GraduatedScaleLinear.MakeRect(end),
                  0, null, GraduatedScaleLinear.MakeRect(value));
        }
      }
    }

    /// <summary>
    /// These are precomputed offsets from a point on the line to the ends of its ticks,
    /// perpendicular to the line. AdjustTickOffset keeps them up to date.
    /// </summary>
    System.Drawing.SizeF myLeftTickOffset = new System.Drawing.SizeF(0.0f, 0.0f);
    System.Drawing.SizeF myRightTickOffset = new System.Drawing.SizeF(0.0f, 0.0f);
    /// <summary>
    /// Gets or sets the distance that points on the left of the line extends.
    /// </summary>
    /// <value>
    /// The 'TickLengthLeft' property specifies the distance of the tick extending to the
    /// left of the linear scale's line.  This value can be negative.
    /// </value>
    public override float TickLengthLeft {
      get {
        return base.TickLengthLeft;
      }
      set {
        // The comparison uses the value after base has stored it, in case the base setter adjusts
        // the input.
        float left = TickLengthLeft;
        base.TickLengthLeft = value;
        if (left != TickLengthLeft)
          AdjustTickOffset();
      }
    }

    /// <summary>
    /// Gets or sets the distance that points on the right of the line extends.
    /// </summary>
    /// <value>
    /// The 'TickLengthRight' property specifies the distance of the tick extending to the
    /// right of the linear scale's line.  This value can be negative.
    /// </value>
    public override float TickLengthRight {
      get {
        return base.TickLengthRight;
      }
      set {
        float right = TickLengthRight;
        base.TickLengthRight = value;
        if (right != TickLengthRight)
          AdjustTickOffset();
      }
    }

    //----------IGraduatedScale methods----------

    #region Scale Methods

    /// <include file='GraduatedScale.cs' path='doc/doc[@name="IntersectionWithLine"]/*'/>
    public override bool IntersectionWithLine(System.Drawing.PointF p1, System.Drawing.PointF p2, out double val) {
      System.Drawing.PointF i;
      // Whether the line crossed the segment is returned as is; the value is taken from the
      // nearest point either way.
      bool ans = GoStroke.NearestIntersectionOnLine(this.StartPoint, this.EndPoint, p1, p2, out i);
      val = this.GetValueAtPoint(i);
      return ans;
    }

    /// <include file='GraduatedScale.cs' path='doc/doc[@name="GetValueAtPoint"]/*'/>
    public override double GetValueAtPoint(System.Drawing.PointF p) {
      // first, find the val on the line segment
      System.Drawing.PointF start = this.StartPoint;
      System.Drawing.PointF end = this.EndPoint;
      System.Drawing.PointF ans;
      GoStroke.NearestPointOnLine(start, end, p, out ans);
      // next, find the value based on the val
      double min = this.Minimum;
      double max = this.Maximum;
      // A zero-length line maps everything to Minimum and avoids dividing by zero.
      if (start == end) {
        return min;
      }
      // A vertical line has no change in X, so Y is used for the interpolation.
      if (start.X == end.X) {
        return min + (max - min) * (ans.Y - start.Y) / (end.Y - start.Y);
      } else {
        return min + (max - min) * (ans.X - start.X) / (end.X - start.X);
      }
    }

    /// <include file='GraduatedScale.cs' path='doc/doc[@name="GetPointForValue"]/*'/>
    public override System.Drawing.PointF GetPointForValue(double val) {
      // first, get the point on the line based on the value
      System.Drawing.PointF start = this.StartPoint;
      double min = this.Minimum;
      // Exact matches return the stored endpoints, so no rounding drift occurs at the ends.
      if (val == min) return start;

      System.Drawing.PointF end = this.EndPoint;
      double max = this.Maximum;
      if (val == max) return end;

      // With no range or no length, the start point is returned to avoid dividing by zero.
      if (min == max) return start;
      if (start == end) return start;

      double ratio = (val - min) / (max - min);
      return new System.Drawing.PointF(start.X + (float)((end.X - start.X) * ratio),
                            start.Y + (float)((end.Y - start.Y) * ratio));
    }

    /// <include file='GoObject.cs' path='doc/doc[@name="ComputeBounds"]/*'/>
    protected override System.Drawing.RectangleF ComputeBounds() {
      System.Drawing.RectangleF r = new System.Drawing.RectangleF();
      r.X = Math.Min(this.StartPoint.X, this.EndPoint.X);
      r.Y = Math.Min(this.StartPoint.Y, this.EndPoint.Y);
      r.Width = Math.Abs(this.StartPoint.X - this.EndPoint.X);
      r.Height = Math.Abs(this.StartPoint.Y - this.EndPoint.Y);
      return r;
    }

    /// <include file='GoObject.cs' path='doc/doc[@name="OnBoundsChanged"]/*'/>
    protected override void OnBoundsChanged(System.Drawing.RectangleF old) {
      base.OnBoundsChanged(old);
      System.Drawing.PointF p = this.Position;

      System.Drawing.PointF s = this.StartPoint;
      System.Drawing.PointF oldS = s;
      System.Drawing.PointF e = this.EndPoint;
      System.Drawing.PointF oldE = e;

      // The first step is to carry both endpoints along with the move of the bounds origin.
      s.X += p.X - old.X;
      e.X += p.X - old.X;
      s.Y += p.Y - old.Y;
      e.Y += p.Y - old.Y;

      // compute new points to scale along with bounds resize
      if ((old.Width != this.Width) && (old.Width != 0)) {
        s.X = (this.Width / old.Width) * (s.X - this.Left) + this.Left;
        e.X = (this.Width / old.Width) * (e.X - this.Left) + this.Left;
      }
      if ((old.Height != this.Height) && (old.Height != 0)) {
        s.Y = (this.Height / old.Height) * (s.Y - this.Top) + this.Top;
        e.Y = (this.Height / old.Height) * (e.Y - this.Top) + this.Top;
      }

      if (oldS != s) {
        // The field is written directly rather than through the property, so the bounds are not
        // invalidated during their own change notification.
        this.myStart = s;
        ResetPath();
        AdjustTickOffset();
        Changed(ChangedStartPoint, 0, null, GraduatedScaleLinear.MakeRect(oldS),
                0, null, GraduatedScaleLinear.MakeRect(s));
      }
      if (oldE != e) {
        this.myEnd = e;
        ResetPath();
        AdjustTickOffset();
        Changed(ChangedEndPoint, 0, null, GraduatedScaleLinear.MakeRect(oldE),
                0, null, GraduatedScaleLinear.MakeRect(e));
      }
      ResetPath();
    }
    #endregion

    #region Resize Methods
    /// <include file='GoObject.cs' path='doc/doc[@name="DoResize"]/*'/>
    public override void DoResize(GoView view, System.Drawing.RectangleF origRect,
                                  System.Drawing.PointF newPoint, int whichHandle,
                                  GoInputState evttype,
                                  System.Drawing.SizeF min, System.Drawing.SizeF max) {
      // Handle 8192 moves StartPoint and 8193 moves EndPoint. Other ids use the standard bounds
      // resize.
      if (whichHandle >= 8192 && (ResizesRealtime
                                  || evttype == GoInputState.Finish
                                  || evttype == GoInputState.Cancel)) {
        if (whichHandle == 8192) {
          this.StartPoint = newPoint;
        } else {
          this.EndPoint = newPoint;
        }
      } else {
        base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, max);
      }
    }

    /// <include file='GoObject.cs' path='doc/doc[@name="AddSelectionHandles"]/*'/>
    public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj) {
      GoView v = sel.View;
      bool resizable = (v == null || v.CanResizeObjects());
      bool reshapable = (v == null || v.CanReshapeObjects());
      if (CanResize()) {
        if (resizable && CanReshape()) {
          if (reshapable) {
            // When reshaping is allowed, the two endpoint handles replace the usual bounding-box
            // handles.
            this.RemoveSelectionHandles(sel);
            sel.CreateResizeHandle(this, selectedObj, this.StartPoint, 8192, true);
            sel.CreateResizeHandle(this, selectedObj, this.EndPoint, 8193, true);
            return;
          }
        }
      }
      base.AddSelectionHandles(sel, selectedObj);
    }

    #endregion

    #region Event Methods

    /// <include file='GraduatedScale.cs' path='doc/doc[@name="ContainsPoint"]/*'/>
    public override bool ContainsPoint(System.Drawing.PointF p) {
      GraphicsPath path = new GraphicsPath();
      System.Drawing.PointF end = this.EndPoint;
      System.Drawing.PointF begin = this.StartPoint;
      // The ticks at both ends form a quadrilateral hit area, using the offsets of the left and
      // right ticks.
      System.Drawing.PointF leftTop = new System.Drawing.PointF(end.X + myLeftTickOffset.Width,
                                              end.Y + myLeftTickOffset.Height);
      System.Drawing.PointF rightTop = new System.Drawing.PointF(end.X + myRightTickOffset.Width,
                                              end.Y + myRightTickOffset.Height);
      System.Drawing.PointF leftBottom = new System.Drawing.PointF(begin.X + myRightTickOffset.Width,
                                              begin.Y + myRightTickOffset.Height);
      System.Drawing.PointF rightBottom = new System.Drawing.PointF(begin.X + myLeftTickOffset.Width,
                                              begin.Y + myLeftTickOffset.Height);
      path.AddLine(leftTop, rightTop);
      path.AddLine(rightTop, leftBottom);
      path.AddLine(leftBottom, rightBottom);
      path.AddLine(rightBottom, leftTop);
      bool ans = path.IsVisible(p);
      path.Dispose();
      return ans;
    }

    #endregion

    #region Path Methods

    /// <include file='GraduatedScale.cs' path='doc/doc[@name="ComputePath"]/*'/>
    protected override void ComputePath(GraphicsPath path) {
      path.AddLine(this.StartPoint, this.EndPoint);
    }

    /// <summary>
    /// Adjust the offset values for the end hash marks. This is recalculated every time the bounds 
    /// or the hash mark lengths change.
    /// </summary>
    protected virtual void AdjustTickOffset() {
      float left = TickLengthLeft;
      float right = TickLengthRight;
      System.Drawing.PointF start = StartPoint;
      System.Drawing.PointF end = EndPoint;
      if (start.X == end.X) {
        if (end.Y < start.Y) {
          myLeftTickOffset = new System.Drawing.SizeF(-left, 0);
          myRightTickOffset = new System.Drawing.SizeF(right, 0);
        } else {
          myLeftTickOffset = new System.Drawing.SizeF(-right, 0);
          myRightTickOffset = new System.Drawing.SizeF(left, 0);
        }
        return;
      } else if (start.Y == end.Y) {
        if (end.X < start.X) {
          myLeftTickOffset = new System.Drawing.SizeF(0, left);
          myRightTickOffset = new System.Drawing.SizeF(0, -right);
        } else {
          myLeftTickOffset = new System.Drawing.SizeF(0, right);
          myRightTickOffset = new System.Drawing.SizeF(0, -left);
        }
        return;
      }
      // This is the slope of the normal, the negative reciprocal of the line's slope. The earlier
      // branches handle vertical and horizontal lines, where this would divide by zero.
      float slope = -(end.X - start.X) / (end.Y - start.Y);
      // *****
      // We're computing the points on the normal
      // *****
      float leftlen = (float)Math.Sqrt(left * slope * ((left * slope) / (1 + slope * slope)));
      float rightlen = (float)Math.Sqrt(right * slope * ((right * slope) / (1 + slope * slope)));
      // The direction of the line decides which side of the normal counts as left.
      if (end.X < start.X) {
        myLeftTickOffset = new System.Drawing.SizeF(leftlen / slope, leftlen);
        myRightTickOffset = new System.Drawing.SizeF(-rightlen / slope, -rightlen);
      } else {
        myLeftTickOffset = new System.Drawing.SizeF(-leftlen / slope, -leftlen);
        myRightTickOffset = new System.Drawing.SizeF(rightlen / slope, rightlen);
      }
    }

    /// <include file='GraduatedScale.cs' path='doc/doc[@name="GetTickEnds"]/*'/>
    public override void GetTickEnds(double v, bool isMajor, out System.Drawing.PointF p1, out System.Drawing.PointF p2) {
      System.Drawing.PointF point = this.GetPointForValue(v);
      System.Drawing.SizeF left = myLeftTickOffset;
      System.Drawing.SizeF right = myRightTickOffset;
      if (isMajor) {
        float ratio = this.TickMajorLengthRatio;
        // Major ticks scale both offsets by TickMajorLengthRatio.
        left.Height *= ratio;
        left.Width *= ratio;
        right.Height *= ratio;
        right.Width *= ratio;
      }
      p1 = new System.Drawing.PointF(point.X + left.Width, point.Y + left.Height);
      p2 = new System.Drawing.PointF(point.X + right.Width, point.Y + right.Height);
    }

    /// <include file='GraduatedScale.cs' path='doc/doc[@name="GetLabelCenter"]/*'/>
    public override System.Drawing.PointF GetLabelCenter(double val, bool drawLeft) {
      System.Drawing.PointF point = GetPointForValue(val);
      System.Drawing.PointF start = this.StartPoint;
      System.Drawing.PointF end = this.EndPoint;
      System.Drawing.PointF ans = new System.Drawing.PointF();
      float tickLength;
      if (drawLeft) {
        tickLength = TickLengthLeft;
      } else {
        tickLength = -TickLengthRight;
      }
      if (tickLength != 0) {
        // The label sits twice the tick length out, plus LabelDistance, on the side given by the
        // sign.
        tickLength = ((tickLength * 2) + (Math.Sign(tickLength) * this.LabelDistance));
      } else {
        tickLength = ((drawLeft) ? 1 : -1) * this.LabelDistance;
      }
      if (end.X == start.X) {
        ans.X = Math.Sign((end.Y - start.Y)) * tickLength + point.X;
        ans.Y = point.Y;
        return ans;
      } else if (end.Y == start.Y) {
        ans.X = point.X;
        ans.Y = Math.Sign((start.X - end.X)) * tickLength + point.Y;
        return ans;
      }
      // *****
      // We're computing the point on the normal
      // *****
      float slope = -(end.X - start.X) / (end.Y - start.Y);
      float prod = ((float)(Math.Sign(slope) * Math.Sign(tickLength)
                            * Math.Sign(start.X - end.X)
                            * Math.Sqrt(tickLength * tickLength / (1 + slope * slope))));
      ans.X = point.X + prod;
      ans.Y = point.Y + prod * slope;
      return ans;
    }

    #endregion

    #region Undo Methods
    /// <include file='GoObject.cs' path='doc/doc[@name="ChangeValue"]/*'/>
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
        case GraduatedScaleLinear.ChangedStartPoint:
        {
          System.Drawing.PointF p = e.GetPoint(undo);
          // Undo writes the fields directly and rebuilds the path and offsets, so no new change
          // record is made.
          this.myStart = p;
          this.InvalidBounds = true;
          ResetPath();
          AdjustTickOffset();
        }
        break;
        case GraduatedScaleLinear.ChangedEndPoint:
        {
          System.Drawing.PointF p = e.GetPoint(undo);
          this.myEnd = p;
          this.InvalidBounds = true;
          ResetPath();
          AdjustTickOffset();
        }
        break;
        default: base.ChangeValue(e, undo); break;
      }
    }
    #endregion
  }
}
