using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Northwoods.GoWeb.Instruments {
  /// <summary>
  /// This abstract class is the basis for all scale classes.
  /// </summary>
  /// <category>Instrument Classes</category>
  [Serializable]
  public abstract class GraduatedScale : GoShape, IGraduatedScale {

    /// <summary>
    /// This constructor does nothing special.
    /// </summary>
    protected GraduatedScale() {
      this.Selectable = false;
    }

    /// <summary>
    /// This method copies the non-copyable fields to the new object.
    /// It copies each non-copyable field that is a GoObject or is an array or is a List.
    /// </summary>
    /// <param name="env"></param>
    /// <returns></returns>
    public override GoObject CopyObject(GoCopyDictionary env) {
      // The base copy shares reference fields, so the label template is copied separately to keep
      // copies from sharing and overwriting one GoText.
      GraduatedScale obj = (GraduatedScale)base.CopyObject(env);
      obj.myLabelTemplate = (GoText)myLabelTemplate.CopyObject(env);
      // Tick paths and cached label lists are cleared, not shared, because ComputeTicks disposes
      // and rebuilds them for whichever object owns them.
      obj.myMinorTicks = null;
      obj.myMajorTicks = null;
      // cached values
      obj.myLabelStrings = null;
      obj.myLabelPoints = null;
      return obj;
    }

    #region Properties

    /// <summary>
    /// Gets and sets the represented value that is at the start of the scale.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(0.0)]
    [Description("The minimum value represented on the scale.")]
    virtual public double Minimum {
      get { return myMin; }
      set {
        double old = myMin;
        if (old != value) {
          myMin = value;
          ResetPath();
          Changed(ChangedMinimum, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets and sets the represented value that is at the end of the scale.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(100.0)]
    [Description("The maximum value represented on the scale.")]
    virtual public double Maximum {
      get { return myMax; }
      set {
        double old = myMax;
        if (old != value) {
          myMax = value;
          ResetPath();
          Changed(ChangedMaximum, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets the represented value of the range of the scale, computed as the difference between Maximum and Minimum.
    /// </summary>
    virtual public double Range {  // not settable
      // Can be zero or negative when Maximum is not above Minimum; Paint and ComputeTicks then
      // take the single-tick fallback or draw no ticks.
      get { return Maximum - Minimum; }
    }

    /// <summary>
    /// Gets and sets the difference in represented value between two consecutive tick marks.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Tick marks are only drawn when their value is an integer amount of TickUnits from TickBase.
    /// </para>
    /// </remarks>
    [Category("Appearance")]
    [DefaultValue(1.0)]
    [Description("The difference in represented value between two consecutive tick marks.")]
    virtual public double TickUnit {
      get { return myTickUnit; }
      set {
        double old = myTickUnit;
        // Zero and negative units are ignored, since tick spacing divides by this value and
        // stepping by it must move forward.
        if (old != value && value > 0.0) {
          myTickUnit = value;
          ResetPath();
          Changed(ChangedTickUnit, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets and sets the represented value that is used as a base value in the modular function that determines
    /// when to draw tick marks.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Tick marks are only drawn when their value is an integer amount of TickUnits from TickBase.
    /// </para>
    /// </remarks>
    [Category("Appearance")]
    [DefaultValue(0.0)]
    [Description("Used as a base value in the modular function that determines when to draw tick marks.")]
    virtual public double TickBase {
      get { return myTickBase; }
      set {
        double old = myTickBase;
        if (old != value) {
          myTickBase = value;
          ResetPath();
          Changed(ChangedTickBase, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets and sets the color used to draw tick marks.
    /// </summary>
    [Category("Appearance")]
    [Description("The color used to draw tick marks.")]
    virtual public Color TickColor {
      get { return myTickColor; }
      set {
        Color old = myTickColor;
        if (old != value) {
          myTickColor = value;
          Changed(ChangedTickColor, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// This gets and sets how wide a minor tick is drawn.
    /// </summary>
    /// <value>
    /// Its default value is 0 -- which means that ticks are one physical device pixel in width.
    /// </value>
    [Category("Appearance")]
    [DefaultValue(0f)]
    [Description("Width of a minor tick.")]
    virtual public float TickWidth {
      get { return myTickWidth; }
      set {
        float old = myTickWidth;
        // Negative widths are ignored; zero is kept and gives a one-device-pixel pen.
        if (old != value && value >= 0f) {
          myTickWidth = value;
          // Float values travel in the rectangle slots of the change record; ChangeValue reads
          // them back with GetFloat.
          Changed(ChangedTickWidth, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }

    /// <summary>
    /// Gets and sets how long each minor tick is drawn to the left of the scale's path.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(5f)]
    [Description("The length that each minor tick is drawn to the left of the scale's path.")]
    virtual public float TickLengthLeft {
      get { return myTickLengthLeft; }
      set {
        float old = myTickLengthLeft;
        if (old != value) {
          myTickLengthLeft = value;
          ResetPath();
          Changed(ChangedTickLengthLeft, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }

    /// <summary>
    /// Gets and sets how long each minor tick is drawn to the right of the scale's path.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(5f)]
    [Description("The length that each minor tick is drawn to the right of the scale's path.")]
    virtual public float TickLengthRight {
      get { return myTickLengthRight; }
      set {
        float old = myTickLengthRight;
        if (old != value) {
          myTickLengthRight = value;
          ResetPath();
          Changed(ChangedTickLengthRight, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }

    /// <summary>
    /// Gets and sets the frequency at which tick marks are drawn longer.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The default tick marks are drawn at every 10 tick units, with a longer tick at every 10th minor tick.
    /// </para>
    /// </remarks>
    [Category("Appearance")]
    [DefaultValue(10)]
    [Description("The frequency at which tick marks are drawn longer.")]
    virtual public int TickMajorFrequency {
      get { return myTickMajorFrequency; }
      set {
        int old = myTickMajorFrequency;
        // Values below 1 are ignored, because the tick counters and crowding test divide by or
        // count up to this frequency.
        if (old != value && value >= 1) {
          myTickMajorFrequency = value;
          ResetPath();
          Changed(ChangedTickMajorFrequency, old, null, NullRect, value, null, NullRect);
        }
      }
    }

    /// <summary>
    /// This gets and sets how wide a major tick is drawn.
    /// </summary>
    /// <value>
    /// Its default value is 2.
    /// </value>
    [Category("Appearance")]
    [DefaultValue(2f)]
    [Description("Width of a major tick.")]
    virtual public float TickMajorWidth {
      get { return myTickMajorWidth; }
      set {
        float old = myTickMajorWidth;
        if (old != value && value >= 0f) {
          myTickMajorWidth = value;
          Changed(ChangedTickMajorWidth, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }

    /// <summary>
    /// Gets and sets how much longer a major tick is drawn compared to a minor one.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(2f)]
    [Description("How much longer a major tick is compared to a minor one.")]
    virtual public float TickMajorLengthRatio {
      get { return myTickMajorLengthRatio; }
      set {
        float old = myTickMajorLengthRatio;
        if (old != value) {
          myTickMajorLengthRatio = value;
          ResetPath();
          Changed(ChangedTickMajorLengthRatio, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }

    /// <summary>
    /// Gets and sets whether tick labels are drawn.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Determines whether tick labels are drawn.")]
    virtual public bool TickLabels {
      get { return myTickLabels; }
      set {
        bool old = myTickLabels;
        if (old != value) {
          myTickLabels = value;
          ResetPath();
          Changed(ChangedTickLabels, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets and sets the layout style with which the tick labels are laid out along the scale.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(GraduatedScaleLabelStyle.Left)]
    [Description("Determines the layout style with which the tick labels.")]
    virtual public GraduatedScaleLabelStyle LabelStyle {
      get { return myLabelStyle; }
      set {
        GraduatedScaleLabelStyle old = myLabelStyle;
        if (old != value) {
          myLabelStyle = value;
          ResetPath();
          Changed(ChangedLabelStyle, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets and sets the difference in represented value between two consecutive labeled tick marks.
    /// </summary>
    /// <remarks>
    /// The default value is 1 -- every tick mark will be labeled.
    /// </remarks>
    [Category("Appearance")]
    [DefaultValue(1)]
    [Description("The difference in represented value between two consecutive labeled tick marks.")]
    virtual public int LabelFrequency {
      get { return myLabelFrequency; }
      set {
        int old = myLabelFrequency;
        // Zero is accepted; with nlabels 0, the test tlabels >= -1 always passes, so every major
        // tick gets a label, just as with 1.
        if (old != value && value >= 0) {
          myLabelFrequency = value;
          ResetPath();
          Changed(ChangedLabelFrequency, old, null, NullRect, value, null, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets and sets the distance at which labels are centered away from the tick mark.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This distance is measured from the outer end of the tick mark.
    /// </para>
    /// <para>
    /// The default value is 10.
    /// </para>
    /// </remarks>
    [Category("Appearance")]
    [DefaultValue(10)]
    [Description("The distance at which labels are centered away from the tick mark.")]
    virtual public float LabelDistance {
      get { return myLabelDistance; }
      set {
        float old = myLabelDistance;
        if (old != value) {
          myLabelDistance = value;
          ResetPath();
          Changed(ChangedLabelDistance, 0, null, MakeRect(old), 0, null, MakeRect(value));
        }
      }
    }

    /// <summary>
    /// Gets and sets the format string used to format label values.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The default value is "G".
    /// </para>
    /// </remarks>
    [Category("Appearance")]
    [DefaultValue("G")]
    [Description("The format string used to format label values.")]
    virtual public string LabelFormat {
      get { return myLabelFormat; }
      set {
        string old = myLabelFormat;
        if (old != value) {
          myLabelFormat = value;
          ResetPath();
          Changed(ChangedLabelFormat, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets and sets an instance of a <see cref="GoText"/> that contains the text properties used when drawing labels.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The alignment properties of the <see cref="GoText"/> are ignored -- labels are always centered on their point.
    /// </para>
    /// <para>
    /// The value of this property must not be null, or else nothing will be drawn.
    /// The value must not be a part of a @Northwoods.Go.GoDocument and also not be added to a layer or view.
    /// </para>
    /// </remarks>
    /// <example>
    /// The default instance looks as follows:
    /// <pre>
    ///   myLabelTemplate = new GoText();
    /// </pre>
    /// </example>
    [Category("Appearance")]
    [Description("An instance of a GoText that contains the text properties used when drawing labels.")]
    virtual public GoText LabelTemplate {
      get { return myLabelTemplate; }
      set {
        GoText old = myLabelTemplate;
        // A template that already belongs to a group or layer is rejected, because painting
        // rewrites its Text and Center for every label.
        if (old != value && value != null && value.Parent == null && value.Layer == null) {
          myLabelTemplate = value;
          ResetPath();
          Changed(ChangedLabelTemplate, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    /// <summary>
    /// Gets and sets the list of labels.
    /// </summary>
    /// <remarks>
    /// This list overrides LabelFormat.
    /// The label for a tick is the string for the integer closest to the Tick's value.
    /// </remarks>
    [Category("Appearance")]
    [Description("The list of labels")]
    virtual public IList LabelChoices {
      get { return myLabelChoices; }
      set {
        IList old = myLabelChoices;
        IList nu = value;
        if (old != nu) {
          myLabelChoices = nu;
          ResetPath();
          Changed(ChangedLabelChoices, 0, old, NullRect, 0, nu, NullRect);
        }
      }
    }

    #endregion Properties

    #region Painting

    /// <summary>
    /// Returns the labelling string for a tick with the given value.
    /// </summary>
    public virtual string GetLabelString(double val) {
      IList choices = LabelChoices;
      if (choices != null && choices.Count > 0) {
        // use the list if it is non-empty
        int i = (int)Math.Round(val);
        if (i < 0) i = 0;
        else if (i >= choices.Count) i = choices.Count-1;
        return choices[i].ToString();
      } else {
        // else use LabelFormat
        string fmt = LabelFormat;
        // Uses the current culture, so decimal separators follow the thread culture.
        return val.ToString(fmt);
      }
    }

    /// <summary>
    /// Paint the given label string at the given point.
    /// </summary>
    public virtual void PaintLabel(Graphics g, GoView view, PointF p, string text) {
      GoText label = LabelTemplate;
      // The one shared template is changed on every call, so after painting it keeps the text and
      // position of the last label drawn.
      label.Text = text;
      label.Center = p;
      label.Paint(g, view);
    }

    /// <summary>
    /// This method paints the arc, tick marks, and labels of this shape in the specified @System.Drawing.Graphics
    /// within the clip rectangle of the specified @Northwoods.GoWeb.GoView.
    /// </summary>
    /// <param name="g">the drawing surface for this view</param>
    /// <param name="view">the view in which to paint</param>
    public override void Paint(Graphics g, GoView view) {
      // paint the path with the inherited Go machinery
      GraphicsPath path = GetPath();
      DrawPath(g, view, Pen, Brush, path);

      // paint the tick marks along the path, too
      float len = Length*view.DocScale;
      // Ticks are drawn only when the on-screen length in pixels exceeds the number of major
      // intervals; e.g. a range of 100 with unit 1 and frequency 10 needs more than 10 pixels.
      bool ticksNotCrowded = Range > 0 && len > Range/(TickMajorFrequency*TickUnit) &&
                             Length > Range/(TickMajorFrequency*TickUnit);
      // Minor ticks need more room: half the length must exceed the minor interval count, so the
      // same scale needs over 200 pixels.
      bool labelsNotCrowded = ticksNotCrowded && (len/2) > Range/TickUnit;
      if (ticksNotCrowded) {
        // paint the minor ticks
        if (labelsNotCrowded) {
          Pen minorP = new Pen(TickColor, TickWidth);
          DrawPath(g, view, minorP, null, myMinorTicks);
          minorP.Dispose();
        }
        // paint the major ticks
        Pen majorP = new Pen(TickColor, TickMajorWidth);
        DrawPath(g, view, majorP, null, myMajorTicks);
        majorP.Dispose();

        // paint the labels
        RectangleF clip = g.ClipBounds;
        for (int i = 0; i < myLabelStrings.Count; i++) {
          string label = myLabelStrings[i];
          PointF p = myLabelPoints[i];
          // Label sizes come from earlier paints; on the first paint both are zero, so a label
          // counts as visible only when its center lies in the clip.
          if (p.X+myMaxLabelWidth >= clip.X &&
              p.X-myMaxLabelWidth <= clip.X + clip.Width &&
              p.Y+myMaxLabelHeight >= clip.Y &&
              p.Y-myMaxLabelHeight <= clip.Y + clip.Height) {
            // only paint visible labels
            PaintLabel(g, view, p, label);
            // remember biggest label size
            GoText lab = LabelTemplate;
            if (lab != null) {
              if (lab.Height > myMaxLabelHeight) myMaxLabelHeight = lab.Height;
              if (lab.Width > myMaxLabelWidth) myMaxLabelWidth = lab.Width;
            }
          }
        }

      } else { // clumsy in here
        // Fallback for a crowded or empty range: only one major tick and label are drawn, at the
        // first major value at or after Minimum.
        double val = TickUnit;
        double sv = TickBase;
        int tfreq = TickMajorFrequency;
        val *= tfreq;
        PointF p0, p1;
        if (sv < Minimum) {
          // Truncates toward zero, then steps one more interval, so sv ends just above Minimum;
          // for example, base 0, Minimum 25 and interval 10 give 30.
          int nv = (int)((Minimum-sv)/val);
          sv += (nv+1)*val;
        } else if (sv > Minimum+val) {
          int nv = (int)((sv-Minimum)/val);
          sv -= nv*val;
        }
        GetTickEnds(sv, true, out p0, out p1);
        if (p0 != p1) {
          Pen pen = new Pen(TickColor, TickMajorWidth);
          DrawLine(g, view, pen, p0.X, p0.Y, p1.X, p1.Y);
          pen.Dispose();
        }
        if (TickLabels) {
          bool onleftside = true;
          if (LabelStyle == GraduatedScaleLabelStyle.Right ||
            LabelStyle == GraduatedScaleLabelStyle.AlternateStartRight)
            onleftside = false;
          string s = GetLabelString(sv);
          PointF p = GetLabelCenter(sv, onleftside);
          PaintLabel(g, view, p, s);
          GoText lab = LabelTemplate;
          if (lab != null) {
            if (lab.Height > myMaxLabelHeight) myMaxLabelHeight = lab.Height;
            if (lab.Width > myMaxLabelWidth) myMaxLabelWidth = lab.Width;
          }
        }
      }
    }

    /// <summary>
    /// Expands the paint bounds to include the tick marks and labels that extend beyond the bounds of this shape.
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="view"></param>
    /// <returns></returns>
    public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view) {
      RectangleF r = base.ExpandPaintBounds(rect, view);
      float labelW = 0;
      float labelH = 0;
      if (TickLabels) {
        // Labels are centered on their points, so half the largest seen label size plus one pixel
        // is added on each side.
        labelW = myMaxLabelWidth/2 + 1;
        labelH = myMaxLabelHeight/2 + 1;
      }
      r.X -= myLeftPaint + labelW;
      r.Y -= myTopPaint + labelH;
      r.Width += myLeftPaint + myRightPaint + labelW*2;
      r.Height += myTopPaint + myBottomPaint + labelH*2;
      return r;
    }

    #endregion Painting

    #region Path

    /// <summary>
    /// Re-create the GraphicsPaths used to paint the gauge outline, and major and minor tick marks.
    /// </summary>
    public override GraphicsPath MakePath() {
      GraphicsPath path = new GraphicsPath();
      // Order matters: ComputeTicks reads Length and Bounds, and the subclass path geometry has to
      // be set up first.
      ComputePath(path);
      ComputeTicks();
      return path;
    }

    /// <summary>
    /// Gets the list of all paths, which is used to determine the default bounds of the shape
    /// and that is used to set <see cref="GoShape.Path"/>.
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerable<GraphicsPath> MakeAllGraphicsPaths() {
      // MakePath runs first in the initializer, so the two tick paths read after it are the
      // freshly rebuilt ones.
      return new List<GraphicsPath>() {
        MakePath(),
        myMajorTicks,
        myMinorTicks
      };
    }

    /// <summary>
    /// Re-create the GraphicsPaths used to paint the major and minor tick marks, and labels.
    /// </summary>
    /// <remarks>
    /// It is called when a property that affects layout changes.
    /// </remarks>
    internal void ComputeTicks() {
      // destroy any old paths
      if (myMinorTicks != null) myMinorTicks.Dispose();
      // Old GraphicsPaths hold native GDI+ handles and are disposed before being replaced.
      if (myMajorTicks != null) myMajorTicks.Dispose();
      // create new paths
      myMinorTicks = new GraphicsPath();
      myMajorTicks = new GraphicsPath();
      myLabelStrings = new List<string>();
      myLabelPoints = new List<PointF>();
      bool first = false;
      double val = TickUnit;
      double sv = TickBase;
      float len = Length;
      int tfreq = TickMajorFrequency;
      // Same test as Paint, but using document length without view scale; when it fails, the tick
      // paths and label lists stay empty.
      if (!(Range > 0 && len > Range/(tfreq*val))) return; // doesn't look right
      bool ticksArentCrowded = len/2 > Range/val;
      bool onleftside = true;
      if (LabelStyle == GraduatedScaleLabelStyle.Right ||
        LabelStyle == GraduatedScaleLabelStyle.AlternateStartRight)
        onleftside = false;
      int nticks = tfreq;
      int nlabels = LabelFrequency;
      int tlabels = nlabels;
      // Spacing between major ticks, in represented value.
      double tincrement = val*tfreq; // how much time between tick marks
      PointF p0, p1, pstring;
      float minX = 0, minY = 0, maxX = 0, maxY = 0;
      // adjust starting point through fiddling
      if (sv < Minimum)
        { int nv = (int)((Minimum-sv)/tincrement)+1; sv += nv*tincrement; }
      else if (sv > Minimum+tincrement)
        { int nv = (int)((sv-Minimum)/tincrement); sv -= nv*tincrement; }
      // Steps back by whole minor units toward Minimum so minor ticks come before the first major;
      // e.g. sv 30, Minimum 25 gives nv 4, sv 26, nticks 5, so the major lands on the fifth step
      // at 30.
      if (sv > Minimum+val) { // make sure there's room for some minor ticks first
        int nv = (int)((sv-Minimum)/val);
        sv -= nv*val;
        nticks = tfreq-1-nv;
        // nticks goes negative only if the step back crosses a whole major interval; then the
        // first tick is treated as major.
        if (nticks < 0) nticks = tfreq; // always skip first major tick mark if starting within minors
      }
      PointF s1 = GetPointForValue(Minimum);
      p0 = p1 = pstring = s1;

      while (sv <= Maximum) {
        // nticks counts minor steps since the last major; reaching tfreq-1 marks a major, so with
        // frequency 10 every tenth tick is major.
        if (nticks >= tfreq-1) {
          nticks = -1;  // reset
          GetTickEnds(sv, true, out p0, out p1);
          if (p0 != p1) {
            myMajorTicks.AddLine(p0, p1); // collect lines in the same path
            // StartFigure keeps the next tick from joining this line in the same figure.
            myMajorTicks.StartFigure();
          }
          // tlabels counts the same way over major ticks; labels are added only when TickLabels is
          // set.
          if (TickLabels && tlabels >= nlabels-1) {
            tlabels = -1;
            string s = GetLabelString(sv);
            pstring = GetLabelCenter(sv, onleftside);
            myLabelStrings.Add(s);
            myLabelPoints.Add(pstring);
            if (LabelStyle == GraduatedScaleLabelStyle.AlternateStartLeft ||
              LabelStyle == GraduatedScaleLabelStyle.AlternateStartRight)
              onleftside = !onleftside;
          }
          tlabels++;
        } else if (ticksArentCrowded) {
          GetTickEnds(sv, false, out p0, out p1);
          if (p0 != p1) {
            myMinorTicks.AddLine(p0, p1); // collect lines in the same path
            myMinorTicks.StartFigure();
          }
        }
        if (!first) {
          first = true;
          // pstring keeps its previous value on ticks without a label, so the extents always
          // include the last label center or the Minimum point.
          minX = Math.Min(pstring.X, Math.Min(p0.X, p1.X));
          minY = Math.Min(pstring.Y, Math.Min(p0.Y, p1.Y));
          maxX = Math.Max(pstring.X, Math.Max(p0.X, p1.X));
          maxY = Math.Max(pstring.Y, Math.Max(p0.Y, p1.Y));
        } else {
          minX = Math.Min(minX, Math.Min(pstring.X, Math.Min(p0.X, p1.X)));
          minY = Math.Min(minY, Math.Min(pstring.Y, Math.Min(p0.Y, p1.Y)));
          maxX = Math.Max(maxX, Math.Max(pstring.X, Math.Max(p0.X, p1.X)));
          maxY = Math.Max(maxY, Math.Max(pstring.Y, Math.Max(p0.Y, p1.Y)));
        }
        // Repeated float addition can drift, so a tick near Maximum may be skipped or added.
        sv += val;
        nticks++;
      }
      if (first) {  // some tick was drawn outside of the minimal gauge bounds, so extend its paint bounds
        RectangleF bnds = Bounds;
        // Stores only how far ticks reach past Bounds, never less than zero; ExpandPaintBounds
        // adds these margins.
        myLeftPaint = Math.Max(0, bnds.X-minX);
        myTopPaint = Math.Max(0, bnds.Y-minY);
        myRightPaint = Math.Max(0, maxX-(bnds.X+bnds.Width));
        myBottomPaint = Math.Max(0, maxY-(bnds.Y+bnds.Height));
      }
    }

    #endregion Path

    #region Geometry

    /// <summary>
    /// Gets and sets the location and size of the shape; changing it recomputes the path.
    /// </summary>
    public override RectangleF Bounds {
      get { return base.Bounds; }
      set {
        if (base.Bounds != value) {
          // Reset comes before the base setter so any path rebuild caused by the bounds change
          // uses the new geometry.
          ResetPath();
          base.Bounds = value;
        }
      }
    }

    virtual public float Length {
      get {
        PointF p0 = GetPointForValue(Minimum);
        PointF p1 = GetPointForValue(Maximum);
        float l = (float)Math.Sqrt((p0.X - p1.X)*(p0.X - p1.X) + (p0.Y - p1.Y)*(p0.Y - p1.Y));
        // A lower limit of 0.1 keeps crowding tests from dividing against a zero length when
        // Minimum and Maximum map to one point.
        if (l < 0.1f) return 0.1f;
        else return l;
      }
    }

    /// <summary>
    /// This abstract method returns true if there is an intersection with the specified line segment,
    /// and sets <c>val</c> to the corresponding represented value.
    /// </summary>
    abstract public bool IntersectionWithLine(PointF p1, PointF p2, out double val);

    /// <summary>
    /// This abstract method returns the represented value for the specified document point.
    /// </summary>
    abstract public double GetValueAtPoint(PointF p);

    /// <summary>
    /// This abstract method returns the document point for the specified represented value.
    /// </summary>
    abstract public PointF GetPointForValue(double val);

    /// <summary>
    /// This abstract method sets <c>p1</c> and <c>p2</c> to the end points of the specified tick mark.
    /// </summary>
    abstract public void GetTickEnds(double v, bool isMajor, out PointF p1, out PointF p2);

    /// <summary>
    /// Return a point to the left (and slightly down) or right (and slightly up) of a tick located at the given value.
    /// </summary>
    /// <param name="val"></param>
    /// <param name="drawLeft"></param>
    /// <returns></returns>
    abstract public PointF GetLabelCenter(double val, bool drawLeft);

    #endregion Geometry

    #region Private Implementation

    /// <summary>
    /// Computes the path of this object.
    /// </summary>
    /// <param name="path"></param>
    protected abstract void ComputePath(GraphicsPath path);

    private double myMin;
    private double myMax = 100;
    private double myTickUnit = 1;
    private double myTickBase;
    private Color myTickColor = Color.Black;
    private float myTickWidth;
    private float myTickLengthRight = 5;
    private float myTickLengthLeft = 5;
    private int myTickMajorFrequency = 10;
    private float myTickMajorWidth = 2;
    private float myTickMajorLengthRatio = 2;
    /// <summary>
    /// Tick paths and label caches are not serialized; they are rebuilt when the path is next made.
    /// </summary>
    [NonSerialized]
    private GraphicsPath myMinorTicks;
    [NonSerialized]
    private GraphicsPath myMajorTicks;
    private bool myTickLabels = true;
    private int myLabelFrequency = 1;
    private float myLabelDistance = 10;
    private GraduatedScaleLabelStyle myLabelStyle;
    private string myLabelFormat = "G";
    private GoText myLabelTemplate = new GoText();
    private IList myLabelChoices;
    [NonSerialized]
    private List<string> myLabelStrings;
    [NonSerialized]
    private List<PointF> myLabelPoints;
    private float myMaxLabelHeight;
    private float myMaxLabelWidth;
    private float myLeftPaint;
    private float myTopPaint;
    private float myRightPaint;
    private float myBottomPaint;
    #endregion private implementation

    #region Changed-Method

    public const int ChangedMaximum = 13001;
    public const int ChangedMinimum = 13002;
    public const int ChangedTickLengthLeft = 13003;
    public const int ChangedTickLengthRight = 13004;
    public const int ChangedTickUnit = 13005;
    public const int ChangedTickBase = 13006;
    public const int ChangedTickMajorFrequency = 13007;
    public const int ChangedTickColor = 13008;
    public const int ChangedTickLabels = 13009;
    public const int ChangedLabelStyle = 13010;
    public const int ChangedLabelFrequency = 13011;
    public const int ChangedLabelDistance = 13012;
    public const int ChangedLabelTemplate = 13013;
    public const int ChangedLabelFormat = 13014;
    public const int ChangedTickMajorLengthRatio = 13015;
    public const int ChangedTickMajorWidth = 13016;
    public const int ChangedTickWidth = 13017;

    /// <summary>
    /// These ids key undo records; changing them breaks the match with records already saved.
    /// </summary>
    public const int ChangedLabelChoices = 13019;
    /// <summary>
    /// This method is called when a property's value is about to be changed.
    /// </summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      int subhint = e.SubHint;
      switch (subhint) {
        // Bounds undo must reset the path as well, because the base restore does not go through
        // the overriding Bounds setter.
        case ChangedBounds:
          ResetPath();
          base.ChangeValue(e, undo);
          break;
        case ChangedMaximum:
          // Undo and redo run through the property setters, so their guards apply and a further
          // Changed record is raised.
          Maximum = (double)e.GetValue(undo);
          break;
        case ChangedMinimum:
          Minimum = (double)e.GetValue(undo);
          break;
        case ChangedTickLengthLeft:
          TickLengthLeft = e.GetFloat(undo);
          break;
        case ChangedTickLengthRight:
          TickLengthRight = e.GetFloat(undo);
          break;
        case ChangedTickUnit:
          TickUnit = (double)e.GetValue(undo);
          break;
        case ChangedTickBase:
          TickBase = (double)e.GetValue(undo);
          break;
        case ChangedTickMajorFrequency:
          TickMajorFrequency = e.GetInt(undo);
          break;
        case ChangedTickColor:
          TickColor = (Color)e.GetValue(undo);
          break;
        case ChangedTickLabels:
          TickLabels = (bool)e.GetValue(undo);
          break;
        case ChangedLabelStyle:
          LabelStyle = (GraduatedScaleLabelStyle)e.GetValue(undo);
          break;
        case ChangedLabelFrequency:
          LabelFrequency = e.GetInt(undo);
          break;
        case ChangedLabelDistance:
          LabelDistance = e.GetFloat(undo);
          break;
        case ChangedLabelTemplate:
          LabelTemplate = (GoText)e.GetValue(undo);
          break;
        case ChangedLabelFormat:
          LabelFormat = (string)e.GetValue(undo);
          break;
        case ChangedTickMajorLengthRatio:
          TickMajorLengthRatio = e.GetFloat(undo);
          break;
        case ChangedTickMajorWidth:
          TickMajorWidth = e.GetFloat(undo);
          break;
        case ChangedTickWidth:
          TickWidth = e.GetFloat(undo);
          break;
        case ChangedLabelChoices:
          LabelChoices = (IList)e.GetValue(undo);
          break;
        default: 
          base.ChangeValue(e, undo);
          break;
      }
    }
    #endregion Changed-Method

    #region Utility

    /// <summary>
    /// An internal method that inflates a rectangle on all sides.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="w"></param>
    /// <param name="h"></param>
    internal static void InflateRect(ref RectangleF a, float w, float h) {
      a.X -= w;
      a.Width += 2*w;
      a.Y -= h;
      a.Height += 2*h;
    }
    #endregion
  }
}
