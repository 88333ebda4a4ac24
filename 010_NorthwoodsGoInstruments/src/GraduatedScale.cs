/*
 * Abstract base shape for graduated scales: a value range drawn along an outline, with minor
 * ticks, major ticks every TickMajorFrequency units, and labels on some major ticks. Subclasses
 * supply the geometry through ComputePath, GetPointForValue, GetTickEnds and GetLabelCenter.
 * Setters that change geometry call ResetPath. MakePath builds the outline and calls ComputeTicks,
 * which refills the cached tick paths, the label strings and points, and the paint margins. Paint
 * uses those caches when the zoomed scale is dense enough and otherwise draws one major tick and
 * label. Each change is recorded through Changed, and ChangeValue replays it on undo and redo.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Northwoods.Go;

namespace Northwoods.Go.Instruments {

    /// <summary>
    /// These attribute classes are declared in the enclosing namespace, so they take precedence
    /// over the same-named System and System.ComponentModel attributes imported above. The
    /// [Serializable], [Category], [Description] and [Browsable] uses in this namespace bind here,
    /// and their constructors keep no argument.
    /// </summary>
    internal class SerializableAttribute : Attribute {
        public SerializableAttribute() { }
    }

    internal class CategoryAttribute : Attribute {
        public CategoryAttribute(string s) { }
    }

    internal class DescriptionAttribute : Attribute {
        public DescriptionAttribute(string s) { }
    }

    internal class BrowsableAttribute : Attribute {
        public BrowsableAttribute(bool b) { }
    }

  [Serializable()]
  public abstract class GraduatedScale : GoShape, IGraduatedScale {

    protected GraduatedScale() {
      new GoInstruments();
      Selectable = false;
    }

    /// <summary>
    /// The label template is copied as well, because PaintLabel rewrites its Text and Center and a
    /// shared template would tie the two scales together. The tick and label caches are cleared so
    /// the copy keeps no references to this object's GraphicsPath and list instances, which
    /// ComputeTicks disposes or replaces.
    /// </summary>
    public override GoObject CopyObject(GoCopyDictionary env) {
      GraduatedScale copy = (GraduatedScale)base.CopyObject(env);
      copy.myLabelTemplate = (GoText)myLabelTemplate.CopyObject(env);
      copy.myMinorTicks = null;
      copy.myMajorTicks = null;
      copy.myLabelStrings = null;
      copy.myLabelPoints = null;
      return copy;
    }

    // scale properties

    public const int ChangedMinimum = 13002;
    private double myMin = 0;
    [DefaultValue(0.0)]
    [Category("Appearance")]
    [Description("The minimum value represented on the scale.")]
    public virtual double Minimum {
      get { return myMin; }
      set {
        double old = myMin;
        // Only an actual change resets the path and records an undoable change with the old and
        // new values, so assigning the same value has no effect.
        if (old != value) {
          myMin = value;
          ResetPath();
          Changed(ChangedMinimum, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedMaximum = 13001;
    private double myMax = 100;
    [DefaultValue(100.0)]
    [Category("Appearance")]
    [Description("The maximum value represented on the scale.")]
    public virtual double Maximum {
      get { return myMax; }
      set {
        double old = myMax;
        if (old != value) {
          myMax = value;
          ResetPath();
          Changed(ChangedMaximum, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    /// <summary>
    /// Can be zero or negative when Maximum is not above Minimum; Paint and ComputeTicks then draw
    /// no tick caches, because both require Range &gt; 0.
    /// </summary>
    public virtual double Range {
      get { return Maximum-Minimum; }
    }

    public const int ChangedTickUnit = 13005;
    private double myTickUnit = 1;
    [DefaultValue(1.0)]
    [Category("Appearance")]
    [Description("The difference in represented value between two consecutive tick marks.")]
    public virtual double TickUnit {
      get { return myTickUnit; }
      set {
        double old = myTickUnit;
        // Zero and negative units are silently ignored. TickUnit is a divisor in the density tests
        // and the loop step in ComputeTicks, so it must stay positive.
        if (old != value && value > 0) {
          myTickUnit = value;
          ResetPath();
          Changed(ChangedTickUnit, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedTickBase = 13006;
    private double myTickBase = 0;
    [DefaultValue(0.0)]
    [Category("Appearance")]
    [Description("Used as a base value in the modular function that determines when to draw tick marks.")]
    public virtual double TickBase {
      get { return myTickBase; }
      set {
        double old = myTickBase;
        if (old != value) {
          myTickBase = value;
          ResetPath();
          Changed(ChangedTickBase, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }


    /// <summary>
    /// Color and width changes only affect the pens made in Paint, so these setters record the
    /// change but do not reset the path.
    /// </summary>
    public const int ChangedTickColor = 13008;
    private Color myTickColor = Color.Black;
    [Category("Appearance")]
    [Description("The color used to draw tick marks.")]
    public virtual Color TickColor {
      get { return myTickColor; }
      set {
        Color old = myTickColor;
        if (old != value) {
          myTickColor = value;
          Changed(ChangedTickColor, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedTickWidth = 13017;
    private float myTickWidth = 0;
    [Category("Appearance")]
    [Description("Width of a minor tick.")]
    [DefaultValue(0.0f)]
    public virtual float TickWidth {
      get { return myTickWidth; }
      set {
        float old = myTickWidth;
        if (old != value && value >= 0.0f) {
          myTickWidth = value;
          // Float values are passed wrapped by MakeRect, and ChangeValue reads them back with
          // e.GetFloat.
          Changed(ChangedTickWidth, 0, null, Northwoods.Go.GoObject.MakeRect(old), 0, null, Northwoods.Go.GoObject.MakeRect(value));
        }
      }
    }

    public const int ChangedTickLengthLeft = 13003;
    private float myTickLengthLeft = 5;
    [Category("Appearance")]
    [Description("The length that each minor tick is drawn to the left of the scale's path.")]
    [DefaultValue(5.0f)]
    public virtual float TickLengthLeft {
      get { return myTickLengthLeft; }
      set {
        float old = myTickLengthLeft;
        if (old != value) {
          myTickLengthLeft = value;
          ResetPath();
          Changed(ChangedTickLengthLeft, 0, null, Northwoods.Go.GoObject.MakeRect(old), 0, null, Northwoods.Go.GoObject.MakeRect(value));
        }
      }
    }

    public const int ChangedTickLengthRight = 13004;
    private float myTickLengthRight = 5;
    [Category("Appearance")]
    [Description("The length that each minor tick is drawn to the right of the scale's path.")]
    [DefaultValue(5.0f)]
    public virtual float TickLengthRight {
      get { return myTickLengthRight; }
      set {
        float old = myTickLengthRight;
        if (old != value) {
          myTickLengthRight = value;
          ResetPath();
          Changed(ChangedTickLengthRight, 0, null, Northwoods.Go.GoObject.MakeRect(old), 0, null, Northwoods.Go.GoObject.MakeRect(value));
        }
      }
    }

    public const int ChangedTickMajorFrequency = 13007;
    private int myTickMajorFrequency = 10;
    [Category("Appearance")]
    [Description("The frequency at which tick marks are drawn longer.")]
    [DefaultValue(10)]
    public virtual int TickMajorFrequency {
      get { return myTickMajorFrequency; }
      set {
        int old = myTickMajorFrequency;
        // Values below 1 are ignored, because the frequency is a divisor in the density tests and
        // the count of minor steps between major ticks.
        if (old != value && value >= 1) {
          myTickMajorFrequency = value;
          ResetPath();
          Changed(ChangedTickMajorFrequency, old, null, Northwoods.Go.GoObject.NullRect, value, null, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedTickMajorWidth = 13016;
    private float myTickMajorWidth = 2.0f;
    [Category("Appearance")]
    [Description("Width of a major tick.")]
    [DefaultValue(2.0f)]
    public virtual float TickMajorWidth {
      get { return myTickMajorWidth; }
      set {
        float old = myTickMajorWidth;
        if (old != value && value >= 0.0f) {
          myTickMajorWidth = value;
          Changed(ChangedTickMajorWidth, 0, null, Northwoods.Go.GoObject.MakeRect(old), 0, null, Northwoods.Go.GoObject.MakeRect(value));
        }
      }
    }

    public const int ChangedTickMajorLengthRatio = 13015;
    private float myTickMajorLengthRatio = 2.0f;
    [Category("Appearance")]
    [Description("How much longer a major tick is compared to a minor one.")]
    [DefaultValue(2.0f)]
    public virtual float TickMajorLengthRatio {
      get { return myTickMajorLengthRatio; }
      set {
        float old = myTickMajorLengthRatio;
        if (old != value) {
          myTickMajorLengthRatio = value;
          ResetPath();
          Changed(ChangedTickMajorLengthRatio, 0, null, Northwoods.Go.GoObject.MakeRect(old), 0, null, Northwoods.Go.GoObject.MakeRect(value));
        }
      }
    }

    public const int ChangedTickLabels = 13009;
    private bool myTickLabels = true;
    [Category("Appearance")]
    [Description("Determines whether tick labels are drawn.")]
    [DefaultValue(true)]
    public virtual bool TickLabels {
      get { return myTickLabels; }
      set {
        bool old = myTickLabels;
        if (old != value) {
          myTickLabels = value;
          ResetPath();
          Changed(ChangedTickLabels, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedLabelStyle = 13010;
    private GraduatedScaleLabelStyle myLabelStyle = GraduatedScaleLabelStyle.Left;
    [Category("Appearance")]
    [Description("Determines the layout style with which the tick labels.")]
    [DefaultValue(GraduatedScaleLabelStyle.Left)]
    public virtual GraduatedScaleLabelStyle LabelStyle {
      get { return myLabelStyle; }
      set {
        GraduatedScaleLabelStyle old = myLabelStyle;
        if (old != value) {
          myLabelStyle = value;
          ResetPath();
          Changed(ChangedLabelStyle, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedLabelFrequency = 13011;
    private int myLabelFrequency = 1;
    [Category("Appearance")]
    [Description("The difference in represented value between two consecutive labeled tick marks.")]
    [DefaultValue(1)]
    public virtual int LabelFrequency {
      get { return myLabelFrequency; }
      set {
        int old = myLabelFrequency;
        // A frequency of 0 or 1 labels every major tick. With 3, labelCur starts at 3, so the
        // first major tick is labeled and labelCur drops to -1 then rises to 0. It becomes 1, then
        // 2, and the fourth major tick is labeled again, so every third major tick gets a label.
        if (old != value && value >= 0) {
          myLabelFrequency = value;
          ResetPath();
          Changed(ChangedLabelFrequency, old, null, Northwoods.Go.GoObject.NullRect, value, null, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedLabelDistance = 13012;
    private float myLabelDistance = 10;
    [Category("Appearance")]
    [Description("The distance at which labels are centered away from the tick mark.")]
    [DefaultValue(10)]
    public virtual float LabelDistance {
      get { return myLabelDistance; }
      set {
        float old = myLabelDistance;
        if (old != value) {
          myLabelDistance = value;
          ResetPath();
          Changed(ChangedLabelDistance, 0, null, Northwoods.Go.GoObject.MakeRect(old), 0, null, Northwoods.Go.GoObject.MakeRect(value));
        }
      }
    }

    public const int ChangedLabelFormat = 13014;
    private string myLabelFormat = "G";
    [Category("Appearance")]
    [Description("The format string used to format label values.")]
    [DefaultValue("G")]
    public virtual string LabelFormat {
      get { return myLabelFormat; }
      set {
        string old = myLabelFormat;
        if (old != value) {
          myLabelFormat = value;
          ResetPath();
          Changed(ChangedLabelFormat, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedLabelTemplate = 13013;
    private GoText myLabelTemplate = new GoText();
    [Category("Appearance")]
    [Description("An instance of a GoText that contains the text properties used when drawing labels.")]
    public virtual GoText LabelTemplate {
      get { return myLabelTemplate; }
      set {
        GoText old = myLabelTemplate;
        // The template must be a standalone GoText, with no parent group and no layer, because the
        // scale paints it directly at each label position.
        if (old != value && value != null && value.Parent == null && value.Layer == null) {
          myLabelTemplate = value;
          ResetPath();
          Changed(ChangedLabelTemplate, 0, old, Northwoods.Go.GoObject.NullRect, 0, value, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    public const int ChangedLabelChoices = 13019;
    private System.Collections.ArrayList myLabelChoices;
    [Category("Appearance")]
    [Description("The list of labels")]
    public virtual System.Collections.ArrayList LabelChoices {
      get { return myLabelChoices; }
      set {
        System.Collections.ArrayList old = myLabelChoices;
        System.Collections.ArrayList val = value;
        // Comparison is by reference, so only assigning a different list instance resets the path;
        // editing the current list in place does not.
        if (old != val) {
          myLabelChoices = val;
          ResetPath();
          Changed(ChangedLabelChoices, 0, old, Northwoods.Go.GoObject.NullRect, 0, val, Northwoods.Go.GoObject.NullRect);
        }
      }
    }

    /// <summary>
    /// With choices, the value is rounded to an index and clamped to the list. For
    /// {"Lo","Mid","Hi"}, 1.6 gives index 2 ("Hi"), 7 clamps to 2, and -3 clamps to 0; Math.Round
    /// rounds halves to even, so 2.5 gives 2. Without choices, the value is formatted with
    /// LabelFormat in the current culture.
    /// </summary>
    public virtual string GetLabelString(double val) {
      System.Collections.ArrayList a = LabelChoices;
      if (a != null && a.Count > 0) {
        int ival = (int)Math.Round(val);
        if (ival < 0)
          ival = 0;
        else if (ival >= a.Count)
          ival = a.Count-1;
        object o = a[ival];
        return o.ToString();
      }

      string fmt = LabelFormat;
      return val.ToString(fmt);
    }

    /// <summary>
    /// The single template is changed for every label. After this call its Text and Center belong
    /// to the last label painted, and Paint reads its size right after to track the largest label.
    /// </summary>
    public virtual void PaintLabel(System.Drawing.Graphics g, GoView view, PointF p, System.String text) {
      GoText lbl = LabelTemplate;
      lbl.Text = text;
      lbl.Center = p;
      lbl.Paint(g, view);
    }

    public override void Paint(System.Drawing.Graphics g, GoView view) {
      System.Drawing.Pen pen;
      GraphicsPath gp;

      gp = base.GetPath();

      DrawPath(g, view, Pen, Brush, gp);

      // The density tests compare screen pixels with interval counts. For Range 100, TickUnit 1
      // and frequency 10 there are 10 major intervals, so major ticks need more than 10 pixels of
      // length. Minor ticks need pixels/2 > 100, that is more than 200 pixels, or at least two
      // pixels per minor interval.
      float pixels = Length*view.DocScale;
      // These tests mirror ComputeTicks, but at the current zoom, so the cached paths can be
      // skipped when too dense. The unzoomed test is applied too, since the caches are empty when it fails.
      bool drawMinor = (Range > 0
        && pixels > (float)(Range/(TickMajorFrequency*TickUnit))
        && Length > (float)(Range/(TickMajorFrequency*TickUnit)));
      bool doDrawSmallTicks = (drawMinor && (pixels/2 > (float)(Range/TickUnit)));

      if (drawMinor) {
        if (doDrawSmallTicks) {
          pen = new System.Drawing.Pen(TickColor, TickWidth);
          DrawPath(g, view, pen, null, myMinorTicks);
          pen.Dispose();
        }

        pen = new System.Drawing.Pen(TickColor, TickMajorWidth);
        DrawPath(g, view, pen, null, myMajorTicks);
        pen.Dispose();

        // Labels are culled against the clip rectangle in document coordinates, padded by the
        // largest label width and height seen so far.
        System.Drawing.Rectangle viewport = view.PaintEventArgs.ClipRectangle;
        RectangleF docVp = view.ConvertViewToDoc(viewport);

        for (int i = 0; i < myLabelStrings.Count; i++) {
          string labelString = (string)myLabelStrings[i];
          PointF labelPoint = (PointF)myLabelPoints[i];

          if (labelPoint.X + myMaxLabelWidth < docVp.X)
            continue;
          if (labelPoint.X - myMaxLabelWidth > docVp.X + docVp.Width)
            continue;
          if (labelPoint.Y + myMaxLabelHeight < docVp.Y)
            continue;
          if (labelPoint.Y - myMaxLabelHeight > docVp.Y + docVp.Height)
            continue;

          PaintLabel(g, view, labelPoint, labelString);

          // The largest label size only grows; ExpandPaintBounds uses it to widen the repaint
          // area.
          GoText lbl = LabelTemplate;
          if (lbl != null) {
            if (lbl.Height > myMaxLabelHeight)
              myMaxLabelHeight = lbl.Height;
            if (lbl.Width > myMaxLabelWidth)
              myMaxLabelWidth = lbl.Width;
          }
        }
      } else {
        // Too dense to draw the cached ticks, so only the first major tick at or after Minimum and
        // its label are drawn. For Minimum 3, TickBase 0 and a major interval of 10, i is 0 and
        // the tick moves to 10. For TickBase 47 and Minimum 0, i is 4 and the tick moves back to
        // 7.
        double tick, tickUnit, tickBase;
        tickUnit = TickUnit;
        tickBase = TickBase;
        int majorFreq = TickMajorFrequency;
        tickUnit = tickUnit*majorFreq;
        int i;
        if (tickBase < Minimum) {
          i = (int)((Minimum-tickBase)/tickUnit);
          tickBase += (i+1)*tickUnit;
        }
        else if (tickBase > Minimum+tickUnit) {
          i = (int)((tickBase-Minimum)/tickUnit);
          tickBase -= i*tickUnit;
        }
        PointF p1, p2;
        tick = tickBase;
        GetTickEnds(tick, true, out p1, out p2);
        if (p1 != p2) {
          pen = new System.Drawing.Pen(TickColor, TickMajorWidth);
          DrawLine(g, view, pen, p1.X, p1.Y, p2.X, p2.Y);
          pen.Dispose();
        }

        if (TickLabels) {
          bool leftSide = true;
          if (LabelStyle == GraduatedScaleLabelStyle.Right
            || LabelStyle == GraduatedScaleLabelStyle.AlternateStartRight)
            leftSide = false;
          string labelString = GetLabelString(tick);
          PointF labelPoint = GetLabelCenter(tick, leftSide);
          PaintLabel(g, view, labelPoint, labelString);

          GoText lbl = LabelTemplate;
          if (lbl != null) {
            if (lbl.Height > myMaxLabelHeight)
              myMaxLabelHeight = lbl.Height;
            if (lbl.Width > myMaxLabelWidth)
              myMaxLabelWidth = lbl.Width;
          }
        }
      }
    }

    // the paint path

    [NonSerialized]
    private GraphicsPath myMinorTicks;

    [NonSerialized]
    private GraphicsPath myMajorTicks;

    [NonSerialized]
    private System.Collections.ArrayList myLabelStrings;

    [NonSerialized]
    private System.Collections.ArrayList myLabelPoints;

    /// <summary>
    /// Building the outline also recomputes every tick and label cache, so those caches follow each
    /// outline rebuild.
    /// </summary>
    public override GraphicsPath MakePath() {
      GraphicsPath gp = new GraphicsPath();
      ComputePath(gp);
      ComputeTicks();
      return gp;
    }

    /// <summary>
    /// Calls MakePath first, so the returned major and minor tick paths are freshly computed. The
    /// list order is outline, major ticks, minor ticks.
    /// </summary>
    public virtual System.Collections.IEnumerable MakeAllGraphicsPaths() {
      System.Collections.ArrayList coll = new System.Collections.ArrayList();
      coll.Add(MakePath());
      coll.Add(myMajorTicks);
      coll.Add(myMinorTicks);
      return coll;
    }

    protected abstract void ComputePath(GraphicsPath path);

    /// <summary>
    /// The previous paths are disposed before replacement. If the scale is too dense at its
    /// unzoomed length, the caches are left empty and the paint margins keep their earlier values.
    /// </summary>
    internal void ComputeTicks() {
      if (myMinorTicks != null)
        myMinorTicks.Dispose();
      if (myMajorTicks != null)
        myMajorTicks.Dispose();
      myMinorTicks = new GraphicsPath();
      myMajorTicks = new GraphicsPath();
      myLabelStrings = new System.Collections.ArrayList();
      myLabelPoints = new System.Collections.ArrayList();

      // could the range be too short to display everything
      bool paintSmall = false;
      double tickUnit, tickBase;
      tickUnit = TickUnit;
      tickBase = TickBase;
      float pixPerKnot = Length;
      int majorFreq = TickMajorFrequency; // major tick marks
      bool drawMinor = (Range > 0
        && pixPerKnot > Range/(majorFreq*tickUnit));
      if (!drawMinor)
        return;

      // could the range be too short to show some the ticks
      bool doDrawSmallTicks = (pixPerKnot/2 > Range/tickUnit);

      // which side do we draw labels on?
      bool drawLeft = true;
      // Right and AlternateStartRight put the first label on the right side; the alternating
      // styles then flip sides after each label.
      if ((LabelStyle == GraduatedScaleLabelStyle.Right) ||
          (LabelStyle == GraduatedScaleLabelStyle.AlternateStartRight))
        drawLeft = false;

      // line segments to draw
      PointF p1, p2;

      // what counts as a major/minor tick
      int majorInterval = TickMajorFrequency;

      //Label counting
      int labelInterval = majorInterval;
      int labelFreq = LabelFrequency;
      int labelCur = labelFreq;

      // counters
      double tick;
      int i;
      double tickInterval;

      // bounding rectangles
      PointF pMin = GetPointForValue(Minimum);
      p1 = pMin;
      p2 = pMin;
      PointF mp = pMin;
      float maxX, maxY;
      float minX, minY;

      minX = maxX = pMin.X;
      minY = maxY = pMin.Y;

      // calculate how many tick marks are found at the starting point
      tickInterval = tickUnit*majorInterval;
      // Moves TickBase to a major-tick position in (Minimum, Minimum+tickInterval]. For Minimum 3,
      // base 0 and interval 10, i = 1 and the base becomes 10. For base 47 and Minimum 0, i = 4
      // and the base becomes 7.
      if (tickBase < Minimum) {
        i = (int)((Minimum-tickBase)/tickInterval)+1;
        tickBase += i*tickInterval;
      }
      else if (tickBase > Minimum+tickInterval) {
        i = (int)((tickBase-Minimum)/tickInterval);
        tickBase -= i*tickInterval;
      }

      // calculate how many minor tick marks fit before the first major tick mark
      if (tickBase > Minimum+tickUnit) {
        i = (int)((tickBase-Minimum)/tickUnit);
        tickBase -= i*tickUnit;
        labelInterval = majorInterval-1-i;
        if (labelInterval < 0)
          labelInterval = majorInterval;
      }

      for (tick = tickBase; tick <= Maximum; tick += tickUnit) {

        // draw major ticks
        if (labelInterval >= majorInterval-1) {
          labelInterval = -1;
          GetTickEnds(tick, true, out p1, out p2);
          if (p1 != p2) {
            // StartFigure keeps each tick a separate segment instead of joining it to the previous
            // tick.
            myMajorTicks.AddLine(p1, p2);
            myMajorTicks.StartFigure();
          }

          // collect major tick labels
          if (TickLabels && labelCur >= labelFreq-1) {
            labelCur = -1;
            string s = GetLabelString(tick);
            mp = GetLabelCenter(tick, drawLeft);
            myLabelStrings.Add(s);
            myLabelPoints.Add(mp);

            if ((LabelStyle == GraduatedScaleLabelStyle.AlternateStartLeft) ||
                (LabelStyle == GraduatedScaleLabelStyle.AlternateStartRight))
              drawLeft = !drawLeft;
          }
          labelCur++;
        }

        // draw minor ticks
        else if (doDrawSmallTicks) {
          GetTickEnds(tick, false, out p1, out p2);
          if (p1 != p2) {
            myMinorTicks.AddLine(p1, p2);
            myMinorTicks.StartFigure();
          }
        }

        // update the label bounding box
        if (!paintSmall) {
          paintSmall = true;
          minX = Math.Min(mp.X, Math.Min(p1.X, p2.X));
          minY = Math.Min(mp.Y, Math.Min(p1.Y, p2.Y));
          maxX = Math.Max(mp.X, Math.Max(p1.X, p2.X));
          maxY = Math.Max(mp.Y, Math.Max(p1.Y, p2.Y));
        }
        else {
          minX = Math.Min(minX, Math.Min(mp.X, Math.Min(p1.X, p2.X)));
          minY = Math.Min(minY, Math.Min(mp.Y, Math.Min(p1.Y, p2.Y)));
          maxX = Math.Max(maxX, Math.Max(mp.X, Math.Max(p1.X, p2.X)));
          maxY = Math.Max(maxY, Math.Max(mp.Y, Math.Max(p1.Y, p2.Y)));
        }
        labelInterval++;
      }

      // now see if any tick marks fall outside the bounding box
      if (paintSmall) {
        // Margins are how far ticks and labels reach beyond Bounds on each side, with 0 when they
        // stay inside.
        RectangleF bounds = Bounds;
        myLeftPaint = Math.Max(0, bounds.X-minX);
        myTopPaint = Math.Max(0, bounds.Y-minY);
        myRightPaint = Math.Max(0, maxX-(bounds.X+bounds.Width));
        myBottomPaint = Math.Max(0, maxY-(bounds.Y+bounds.Height));
      }
    }

    /// <summary>
    /// The largest label height and width are collected during Paint. The four margins are set by
    /// ComputeTicks, and ExpandPaintBounds reads all six.
    /// </summary>
    private float myMaxLabelHeight = 0;
    private float myMaxLabelWidth = 0;
    private float myLeftPaint = 0;
    private float myTopPaint = 0;
    private float myRightPaint = 0;
    private float myBottomPaint = 0;

    /// <summary>
    /// Adds the tick margins and, when labels are shown, half the largest label plus one on each
    /// side. For a largest label of 40 by 12 and zero margins, the rectangle grows by 21 left and
    /// right and 7 top and bottom.
    /// </summary>
    public override System.Drawing.RectangleF ExpandPaintBounds(System.Drawing.RectangleF rect, GoView view) {
      rect = base.ExpandPaintBounds(rect, view);

      float labelHeight = 0;
      float labelWidth = 0;

      if (TickLabels) {
        labelWidth = myMaxLabelWidth/2+1;
        labelHeight = myMaxLabelHeight/2+1;
      }

      rect.X -= myLeftPaint+labelWidth;
      rect.Y -= myTopPaint+labelHeight;
      rect.Width += myLeftPaint+myRightPaint+labelWidth*2;
      rect.Height += myTopPaint+myBottomPaint+labelHeight*2;
      return rect;
    }

    // the ticks and path are recomputed when the shape is resized
    public override RectangleF Bounds {
      get { return base.Bounds; }
      set {
        // The path is reset before the base bounds change, and only when the bounds actually
        // differ.
        RectangleF old = base.Bounds;
        if (old != value) {
          ResetPath();
          base.Bounds = value;
        }
      }
    }

    /// <summary>
    /// Straight-line distance between the points for Minimum and Maximum, from (0,0) to (3,4)
    /// giving 5. It is clamped to at least 0.1 so the density tests always compare with a positive
    /// length.
    /// </summary>
    public virtual float Length {
      get {
        PointF pMin, pMax;
        pMin = GetPointForValue(Minimum);
        pMax = GetPointForValue(Maximum);
        float l = (float)Math.Sqrt(((pMin.X-pMax.X)*(pMin.X-pMax.X)+(pMin.Y-pMax.Y)*(pMin.Y-pMax.Y)));
        if (l < 0.1f)
          l = 0.1f;
        return l;
      }
    }

    public abstract bool IntersectionWithLine(PointF p1, PointF p2, out double val);

    public abstract double GetValueAtPoint(PointF p);

    public abstract PointF GetPointForValue(double val);

    /// <summary>
    /// Implementations signal "no tick" by returning equal end points; ComputeTicks and Paint skip
    /// those.
    /// </summary>
    public abstract void GetTickEnds(double v, bool isMajor, out PointF p1, out PointF p2);

    public abstract PointF GetLabelCenter(double val, bool drawLeft);

    /// <summary>
    /// Each case re-applies the stored old or new value through its property setter, so the path
    /// reset and change recording run just as for a direct edit. For SubHint 1001 the path is reset
    /// before the base class applies the change.
    /// </summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      switch (e.SubHint) {
        case 1001:
          ResetPath();
          base.ChangeValue(e, undo);
          break;
        case ChangedMaximum:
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
          LabelChoices = (System.Collections.ArrayList)e.GetValue(undo);
          break;
        default: base.ChangeValue(e, undo); break;
      }
    }

    /// <summary>
    /// Grows the rectangle by w on the left and right and by h on the top and bottom. For
    /// (10,10,20,20) with w 2 and h 3 it becomes (8,7,24,26).
    /// </summary>
    internal static void InflateRect(ref RectangleF a, float w, float h) {
      a.X -= w;
      a.Width += w*2;
      a.Y -= h;
      a.Height += h*2;
    }
  }

}
