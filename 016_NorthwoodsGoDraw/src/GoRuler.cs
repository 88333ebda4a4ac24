using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go.Draw;

namespace Northwoods.Go.Draw {
  /// <summary>
  /// A tool for your form which allows users to measure items within the GoView.
  /// Measuring units can be changed easily, and different drawing units can be 
  /// defined that are tied directly to the document unit.
  /// </summary>
  [ToolboxItem(true)]
  [ToolboxBitmap(typeof(GoRuler), "Controls\\GoRuler.bmp")]
  public class GoRuler : System.Windows.Forms.Control, INotifyPropertyChanged {
    /// <summary>
    /// GoRuler constructor.
    /// </summary>
    public GoRuler() {
      // Opaque plus AllPaintingInWmPaint means no background erase happens, so OnPaint has to
      // cover every clipped pixel itself. It does this by copying from the cached bitmap.
      // ResizeRedraw makes a resize repaint the whole control.
      SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.Opaque | ControlStyles.UserPaint, true);
      UpdateStyles();
      // The delegates are created once and kept, so RemoveCursor can unsubscribe the exact same
      // instances that AddCursor subscribed.
      myCursorChangingHandler = new PropertyChangedEventHandler(cursor_PropertyChanging);
      myCursorChangedHandler = new PropertyChangedEventHandler(cursor_PropertyChanged);
      Size = new Size(300, 22);
    }

    /// <summary>
    /// At most Marks.Length interval sizes are drawn at once. Marks[0] styles the largest of them
    /// and the last entry styles the smallest visible one.
    /// </summary>
    static readonly GoRulerMark[] myDefaultMarks = new GoRulerMark[] {
        new GoRulerMark(0, 1, true),
        new GoRulerMark(.3f, 1, true),
        new GoRulerMark(.5f, 1, true),
        new GoRulerMark(.7f, 1, false),
        new GoRulerMark(.8f, 1, false)
      };
    /// <summary>
    /// Intervals are kept largest first. DrawMarks scans from the end to find the smallest interval
    /// wide enough to show.
    /// </summary>
    static readonly double[] myDefaultIntervals = new double[] {50000.0, 10000.0, 5000.0, 1000.0, 500.0, 100.0, 50.0, 10.0, 5.0, 1.0, 0.5, 0.1f};

    /// <summary>
    /// This event is raised when a GoRuler property has changed.
    /// The evt parameter contains the property name that has changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// This raises the PropertyChanged event. Any time a GoRuler property
    /// changes, the Invalidate member is also called.
    /// </summary>
    /// <param name="evt"></param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs evt) {
      if (PropertyChanged != null) {
        PropertyChanged(this, evt);
      }
      // Every property change repaints here, so setters only have to mark the cached ruler stale
      // through ResetRuler.
      Invalidate();
    }

    private void RaisePropertyChangedEvent(String propname) {
      OnPropertyChanged(new PropertyChangedEventArgs(propname));
    }

    private System.Windows.Forms.Orientation myOrientation;
    /// <summary>
    /// Determines whether the ruler will be displayed either horizontally
    /// or vertically.
    /// </summary>
    [Description("The vertical or horizontal display orientation of the ruler."), Category("Ruler Appearance"), DefaultValue(Orientation.Horizontal)]
    public virtual Orientation Orientation {
      get { return myOrientation; }
      set {
        if (myOrientation != value) {
          myOrientation = value;
          ResetRuler();
          RaisePropertyChangedEvent("Orientation");
        }
      }
    }

    private GoRulerTextOrientation myTextOrientation;
    /// <summary>
    /// Determines the orientation of the text, either normal or rotated
    /// ruler text if set accordingly.
    /// </summary>
    [Description("The orientation of the text on the ruler."), Category("Ruler Appearance"), DefaultValue(GoRulerTextOrientation.Normal)]
    public virtual GoRulerTextOrientation TextOrientation {
      get { return myTextOrientation; }
      set {
        if (myTextOrientation != value) {
          myTextOrientation = value;
          ResetRuler();
          RaisePropertyChangedEvent("TextOrientation");
        }
      }
    }

    private ContentAlignment myTextAlignment = ContentAlignment.TopRight;
    /// <summary>
    /// Determines how the ruler will aligned the text on the ruler.
    /// </summary>
    [Description("The alignment of the text on the ruler."), Category("Ruler Appearance"), DefaultValue(ContentAlignment.TopRight)]
    public virtual ContentAlignment TextAlignment {
      get { return myTextAlignment; }
      set {
        if (myTextAlignment != value) {
          myTextAlignment = value;
          ResetRuler();
          RaisePropertyChangedEvent("TextAlignment");
        }
      }
    }

    private string myTextFormat = "{0:G}";
    /// <summary>
    /// The format string which will be used to format the ruler labels.
    /// </summary>
    [Description("The format string for the labels"), Category("Ruler Appearance"), DefaultValue("{0:G}")]
    public virtual string TextFormat {
      get { return myTextFormat; }
      set {
        if (myTextFormat != value) {
          myTextFormat = value;
          ResetRuler();
          RaisePropertyChangedEvent("TextFormat");
        }
      }
    }

    // BorderStyle
    private System.Windows.Forms.BorderStyle myBorderStyle;
    /// <summary>
    /// Returns or sets the System.Windows.Forms.BorderStyle that is
    /// displayed around the ruler.
    /// </summary>
    [Description("The border style of the ruler."), Category("Appearance"), DefaultValue(BorderStyle.None)]
    public virtual BorderStyle BorderStyle {
      get { return myBorderStyle; }
      set {
        if (myBorderStyle != value) {
          myBorderStyle = value;
          // The border is drawn into the bitmap only when the bitmap is created, and the inner
          // clip is set at the same time. A border change therefore needs a new bitmap, not just a
          // redraw.
          ResetBitmapGraphics();
          RaisePropertyChangedEvent("BorderStyle");
        }
      }
    }

    private Border3DStyle myBorder3DStyle = Border3DStyle.Flat;
    /// <summary>
    /// Returns or sets the value from System.Windows.Forms.Border3DStyle
    /// to define the 3D appearance of the control border.
    /// </summary>
    [Description("The 3D border style of the ruler."), Category("Appearance"), DefaultValue(Border3DStyle.Flat)]
    public virtual Border3DStyle Border3DStyle {
      get { return myBorder3DStyle; }
      set {
        if (myBorder3DStyle != value) {
          myBorder3DStyle = value;
          ResetBitmapGraphics();
          RaisePropertyChangedEvent("Border3DStyle");
        }
      }
    }

    /// <summary>
    /// Determines the unit of measure for the ruler. This is different
    /// from the document unit.
    /// </summary>
    [Description("The ruler's units of measure."), Category("Measurement"), DefaultValue(GoDrawUnit.Pixel)]
    public virtual GoDrawUnit Units {
      get { return myUnits; }
      set {
        if (myUnits != value) {
          myUnits = value;
          ResetRuler();
          RaisePropertyChangedEvent("Units");
        }
      }
    }
    private GoDrawUnit myUnits;


    // Marks
    /// <summary>
    /// Returns or sets an array of GoRulerMarks for the IntervalLengths.
    /// </summary>
    [System.ComponentModel.Description("The measurements used when drawing the intervals onto the ruler."), System.ComponentModel.Category("Measurement")]
    public virtual GoRulerMark[] Marks {
      get { return myMarks; }
      set {
        // Arrays compare by reference here, so reassigning the same array after editing its
        // contents raises no change.
        if (myMarks.Equals(value) == false) {
          myMarks = value;
          ResetRuler();
          RaisePropertyChangedEvent("Marks");
        }
      }
    }

    /// <summary>
    /// Cloned so that edits to this ruler's array never reach the shared static defaults.
    /// </summary>
    private GoRulerMark[] myMarks = (GoRulerMark[])myDefaultMarks.Clone();
    private bool ShouldSerializeMarks() {
      return Marks == null || !Marks.SequenceEqual(myDefaultMarks);
    }
    private void ResetMarks() {
      myMarks = (GoRulerMark[])myDefaultMarks.Clone();
    }

    //Intervals
    /// <summary>
    /// Sets the IntervalLength with accepts an array of doubles which represents
    /// an array of intervals.
    /// </summary>
    [System.ComponentModel.Description("The intervals on the ruler."), System.ComponentModel.Category("Measurement")]
    public virtual double[] Intervals {
      get { return myIntervals; }
      set {
        // Reference comparison, as with Marks.
        if (myIntervals != value) {
          // A null value is accepted; DrawMarks then draws only the background.
          if (value != null) {
            for (int i = 0; i < value.Length; i++) {
              // Zero would make DrawMarks loop forever on num += interval, and a negative value
              // would reverse it. The check runs before sorting, so a rejected array is left
              // untouched.
              if (value[i] <= 0)
                throw new System.Exception("All intervals must be positive, non-zero values.");
            }
            // The caller's array is sorted in place into descending order, for example {1, 10, 5}
            // becomes {10, 5, 1}. The caller sees that new order.
            Array.Sort(value);
            Array.Reverse(value);
          }
          myIntervals = value;
          ResetRuler();
          RaisePropertyChangedEvent("Intervals");
        }
      }
    }
    private double[] myIntervals = (double[])myDefaultIntervals.Clone();
    private bool ShouldSerializeIntervals() {
      return Intervals == null || !Intervals.SequenceEqual(myDefaultIntervals);
    }
    private void ResetIntervals() {
      myIntervals = (double[])myDefaultIntervals.Clone();
    }

    /// <summary>
    /// Sets starting point on the ruler as defined by the time of the user.
    /// This value is in selected units (inches, pixels, etc).
    /// </summary>
    [Description("The value, in selected units, at which the ruler begins measuring."), Category("Measurement"), DefaultValue(0f)]
    public virtual double StartValue {
      get { return myStartValue; }
      set {
        if (myStartValue != value) {
          myStartValue = value;
          ResetRuler();
          RaisePropertyChangedEvent("StartValue");
        }
      }
    }
    private double myStartValue = (double)0;

    /// <summary>
    /// The value, in selected units, at which the ruler is measuring at the ruler's end edge.
    /// </summary>
    public double EndValue {
      get {
        int dist = (Orientation == Orientation.Horizontal) ? Width : Height;
        dist -= 2 * GetBorderWidth();
        // Measured across the area inside the border and offset by StartValue through
        // ConvertPixelToDoc.
        return ConvertDocToUnits(ConvertPixelToDoc(dist));
      }
    }

    /// <summary>
    /// The value, in document units, at which the ruler begins measuring.
    /// </summary>
    [Description("The StartValue of the ruler using document units."), Category("Measurement")]
    public virtual double DocStartValue {
      get { return ConvertUnitsToDoc(StartValue); }
      set { StartValue = ConvertDocToUnits(value); }
    }

    /// <summary>
    /// The scale of the display zoom of this ruler.
    /// </summary>
    [Description("The ratio of displayed units to normally scaled units."), Category("Ruler Display"), DefaultValue(1f)]
    public virtual float WorldScale {
      get { return myWorldScale; }
      set {
        // Checked before the equality test, so a zero or negative scale always throws. Zero would
        // otherwise divide by zero in PixelsToDoc.
        if (value <= 0) {
          throw new System.Exception("WorldScale must be a value greater than zero.");
        }
        if (myWorldScale != value) {
          myWorldScale = value;
          ResetRuler();
          RaisePropertyChangedEvent("WorldScale");
        }
      }
    }
    private float myWorldScale = 1;

    /// <summary>
    /// The scale of document zoom of this ruler.
    /// </summary>
    [Description("The ratio of displayed document units to normally scaled document units."), Category("Ruler Display"), DefaultValue(1f)]
    public virtual float DocScale {
      get { return myDocScale; }
      set {
        if (value <= 0) {
          throw new System.Exception("DocScale must be a value greater than zero.");
        }
        if (myDocScale != value) {
          myDocScale = value;
          ResetRuler();
          RaisePropertyChangedEvent("DocScale");
        }
      }
    }
    private float myDocScale = 1;

    /// <summary>
    /// Returns or sets a boolean value which determines if the ruler will measure
    /// with measurements the normal direction, or if the ruler will reverse the direction.
    /// </summary>
    [Description("The direction of the ruler's measurement."), Category("Ruler Appearance"), DefaultValue(false)]
    public virtual bool ReverseDirection {
      get { return myReverseDirection; }
      set {
        if (myReverseDirection != value) {
          myReverseDirection = value;
          ResetRuler();
          RaisePropertyChangedEvent("ReverseDirection");
        }
      }
    }
    private bool myReverseDirection = false;

    /// <summary>
    /// Determines if the ruler will display the text labels along the ruler.
    /// </summary>
    [Description("The visibility of the text on the ruler."), Category("Ruler Display"), DefaultValue(true)]
    public virtual bool ShowsNumbers {
      get { return myShowsNumbers; }
      set {
        if (myShowsNumbers != value) {
          myShowsNumbers = value;
          ResetRuler();
          RaisePropertyChangedEvent("ShowsNumbers");
        }
      }
    }
    private bool myShowsNumbers = true;

    /// <summary>
    /// Determines if the ruler will show the cursors added to the ruler's collection.
    /// </summary>
    [Description("Determines wether the ruler's collection of GoRulerCursors will be displayed."), Category("Ruler Display"), DefaultValue(true)]
    public virtual bool ShowsCursors {
      get { return myShowsCursors; }
      set {
        if (myShowsCursors != value) {
          myShowsCursors = value;
          ResetRuler();
          RaisePropertyChangedEvent("ShowsCursors");
        }
      }
    }
    private bool myShowsCursors = true;

    private List<GoRulerCursor> myCursors = new();
    private PropertyChangedEventHandler myCursorChangingHandler;
    private PropertyChangedEventHandler myCursorChangedHandler;

    /// <summary>
    /// Adds a cursor to the ruler so that when the ruler is repainted, the cursor will
    /// appear drawn on the ruler.
    /// </summary>
    /// <param name="c">GoRulerCursor to be added.</param>
    public virtual void AddCursor(GoRulerCursor c) {
      // Duplicates are ignored, so each cursor is subscribed at most once and RemoveCursor
      // balances it exactly.
      if (!myCursors.Contains(c)) {
        myCursors.Add(c);
        c.PropertyChanging += myCursorChangingHandler;
        c.PropertyChanged += myCursorChangedHandler;
        // Only the cursor's own area is repainted. Cursors are drawn over the cached bitmap in
        // OnPaint, so the bitmap stays valid.
        InvalidateCursor(c);
      }
    }
    /// <summary>
    /// Removes a cursor from the ruler's collection of GoRulerCursors.
    /// </summary>
    /// <param name="c">GoRulerCursor to be removed.</param>
    public virtual void RemoveCursor(GoRulerCursor c) {
      if (myCursors.Contains(c)) {
        // Invalidated before removal so the area where the cursor was last drawn is repainted
        // without it.
        InvalidateCursor(c);
        c.PropertyChanging -= myCursorChangingHandler;
        c.PropertyChanged -= myCursorChangedHandler;
        myCursors.Remove(c);
      }
    }
    /// <summary>
    /// Returns a boolean value which tell whether the GoRulerCursor passed in as an
    /// argument has been added to this GoRuler's collection of GoRulerCursors
    /// </summary>
    /// <param name="c">The GoRulerCursor which needs to be check if it is currently part of this GoRuler's collection of GoRulerCursors</param>
    /// <returns>True if this GoRuler already contains the cursor specified in the argument. Otherwise returns False.</returns>
    public virtual bool ContainsCursor(GoRulerCursor c) {
      return myCursors.Contains(c);
    }
    /// <summary>
    /// Returns enumerable collection of type GoRulerCursor
    /// </summary>
    /// <returns>IEnumerable of GoRulerCursors</returns>
    public IEnumerable<GoRulerCursor> GetCursorEnumerable() {
      // This is the live list. Calling AddCursor or RemoveCursor while enumerating it makes the
      // enumeration throw.
      return myCursors;
    }

    /// <summary>
    /// Converts the value passed in as pixel measurement to the document unit's equivalent
    /// taking World Scale, Doc Scale, and Start Value into account.
    /// </summary>
    /// <param name="pixelMeasure">Pixel measurement which is to be converted to document measurement.</param>
    /// <returns>The converted document measurement.</returns>
    public double ConvertPixelToDoc(float pixelMeasure) {
      // The input is a control coordinate, so the border offset comes off first. Reversed rulers
      // measure from the far edge. Example: Width 300, no border, WorldScale 2, DocScale 1,
      // StartValue 0. Pixel 100 gives 50, or (300 - 100) / 2 = 100 when reversed.
      float pixelDist = pixelMeasure - GetBorderWidth();
      if (ReverseDirection) {
        pixelDist = (Orientation == Orientation.Horizontal) ? Width - pixelDist : Height - pixelDist;
      }
      return PixelsToDoc(pixelDist) + ConvertUnitsToDoc(StartValue);
    }

    /// <summary>
    /// Converts the value passed in as a document unit measurement to the ruler's pixel equivalent.
    /// </summary>
    /// <param name="docMeasure">The document measurement which is to be converted to pixel measurement.</param>
    /// <returns>The converted pixel measurement.</returns>
    public float ConvertDocToPixel(double docMeasure) {
      // Inverse of ConvertPixelToDoc, with the border added last. With the same settings, doc 50
      // gives pixel 100, or 300 - 100 = 200 when reversed.
      float dist = (float)(DocToPixels(docMeasure) - DocToPixels(ConvertUnitsToDoc(StartValue)));
      if (ReverseDirection) {
        dist = (Orientation == Orientation.Horizontal) ? Width - dist : Height - dist;
      }
      return dist + GetBorderWidth();
    }

    /// <summary>
    /// Converts the value passed in as a document unit measurement to the pixel unit's equivalent.
    /// </summary>
    /// <param name="value">The document measurement which is to be converted to ruler unit measurement.</param>
    /// <returns>The converted ruler unit measurement.</returns>
    public double ConvertDocToUnits(double value) {
      // The X or Y conversion is chosen to match the axis this ruler measures. Document units are
      // treated as pixels.
      if (Orientation == Orientation.Horizontal) {
        return GoDrawUnits.ConvertX(value, GoDrawUnit.Pixel, Units);
      }
      else {
        return GoDrawUnits.ConvertY(value, GoDrawUnit.Pixel, Units);
      }
    }

    /// <summary>
    /// Converts the value passed in as a ruler unit measruement to the pixel unit's equivalent.
    /// </summary>
    /// <param name="value">The ruler measurement which is to be converted to document measurement.</param>
    /// <returns>The converted document measurement.</returns>
    public double ConvertUnitsToDoc(double value) {
      if (Orientation == Orientation.Horizontal) {
        return GoDrawUnits.ConvertX(value, Units, GoDrawUnit.Pixel);
      }
      else {
        return GoDrawUnits.ConvertY(value, Units, GoDrawUnit.Pixel);
      }
    }

    /// <summary>
    /// Both zoom factors multiply. For example, DocScale 1.5 and WorldScale 2 turn 10 document
    /// units into 30 pixels.
    /// </summary>
    private double DocToPixels(double value) {
      return value * DocScale * WorldScale;
    }
    private double PixelsToDoc(double value) {
      return value / DocScale / WorldScale;
    }

    /// <summary>
    /// Only FixedSingle and Fixed3D take up space. The same width is used on all four sides.
    /// </summary>
    private int GetBorderWidth() {
      switch (BorderStyle) {
      case BorderStyle.FixedSingle:
        return SystemInformation.BorderSize.Width;
      case BorderStyle.Fixed3D:
        return SystemInformation.Border3DSize.Width;
      }
      return 0;
    }

    /// <summary>
    /// Gets the rectangle that prepresents the ruler's display area.
    /// </summary>
    public override Rectangle DisplayRectangle {
      get {
        int bwidth = GetBorderWidth();
        return new Rectangle(bwidth, bwidth, Width - 2 * bwidth, Height - 2 * bwidth);
      }
    }

    #region Drawing

    /// <summary>
    /// This method is overriden to clear the flag that determines whether the bitmap buffer should be reused.
    /// </summary>
    /// <param name="e">Default Event Args</param>
    protected override void OnResize(EventArgs e) {
      // The bitmap matches the control size, so it is discarded on resize. A zero-sized control
      // gets no new bitmap, because a bitmap with a zero dimension cannot be created.
      if (Width > 0 && Height > 0) {
        ResetBitmapGraphics();
      }
      base.OnResize(e);
    }

    /// <summary>
    /// This method is overriden to clear cached ruler and force a repaint.
    /// </summary>
    /// <param name="e">Default Event Args</param>
    protected override void OnBackColorChanged(EventArgs e) {
      // Colours and font affect only the bitmap's contents, so the bitmap is kept and just marked
      // for redraw.
      ResetRuler();
      base.OnBackColorChanged(e);
    }

    /// <summary>
    /// This method is overriden to clear cached ruler and force a repaint.
    /// </summary>
    /// <param name="e">Default Event Args</param>
    protected override void OnForeColorChanged(EventArgs e) {
      ResetRuler();
      base.OnForeColorChanged(e);
    }

    /// <summary>
    /// This method is overriden to clear cached ruler and force a repaint.
    /// </summary>
    /// <param name="e">Default Event Args</param>
    protected override void OnFontChanged(EventArgs e) {
      ResetRuler();
      base.OnFontChanged(e);
    }

    /// <summary>
    /// This method is overriden to clear cached ruler and force a repaint.
    /// </summary>
    /// <param name="e">Default Event Args</param>
    protected override void OnSystemColorsChanged(EventArgs e) {
      ResetRuler();
      base.OnSystemColorsChanged(e);
    }

    /// <summary>
    /// This method is overriden from the base control's OnPaint method. This method flushes
    /// the offscreen graphics buffer as well as draws all of the GoRulerCursors in the collection.
    /// </summary>
    /// <param name="e">Default Event Args</param>
    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      // Same rule as OnResize: a zero-sized control has no bitmap to paint.
      if (Width <= 0 || Height <= 0)
        return;

      // draw and cursors
      Graphics g = e.Graphics;
      Rectangle cliprect = e.ClipRectangle;
      // GetBitmap redraws first if the ruler is stale. Only the damaged area is copied, 1:1,
      // because the bitmap covers the whole control including the border.
      g.DrawImage(GetBitmap(), cliprect, cliprect, GraphicsUnit.Pixel);
      if (ShowsCursors) {
        // Cursors are clipped to inside the border and drawn on top of the bitmap on every paint.
        g.SetClip(DisplayRectangle);
        DrawCursors(g);
      }
    }

    /// <summary>
    /// This method iterates through the GoRulerCursor's collection and calls
    /// the Paint method of each GoRulerCursor.
    /// </summary>
    /// <param name="g"></param>
    protected virtual void DrawCursors(Graphics g) {
      foreach (GoRulerCursor c in myCursors) {
        // Cursor values are in document units.
        c.Paint(g, this, ConvertDocToPixel(c.Value));
      }
    }

    /// <summary>
    /// Draws the label for the given number at its position along the ruler.
    /// </summary>
    protected virtual void DrawNumber(Graphics g, Brush backBrush, Brush textBrush, StringFormat sf, GoRulerMark rm, double number) {
      string numString = GetTextForNumber(number);
      SizeF stringSize = g.MeasureString(numString, Font, new PointF(0, 0), sf);

      // save and set up matrix
      GraphicsState state = g.Save();
      // The TextOrientation value is used directly as the rotation in degrees.
      float angle = (float)TextOrientation;
      float pixelNum = ConvertDocToPixel(ConvertUnitsToDoc(number));
      // sf centres the text on the origin, so the returned point is where the label is centred.
      // Translating before rotating turns the label about that point.
      PointF topLeft = GetTextLocation(stringSize, pixelNum, angle);
      g.TranslateTransform(topLeft.X, topLeft.Y);
      g.RotateTransform(angle);

      // draw string and restore matrix
      g.DrawString(numString, Font, textBrush, new Point(0, 0), sf);
      // Undoes the translation and rotation so the next label and mark start from untransformed
      // coordinates.
      g.Restore(state);
    }

    /// <summary>
    /// This method returns the label for the value passed in. For example,
    /// if the label is supposed to be "1.0 ft" you can override this method
    /// to change the 1.00 to 1.0, ft would still be appended. You can also
    /// have the ft be another color, or add alternate text, etc. This method
    /// is called for each number defined by Marks and Intervals.
    /// </summary>
    /// <param name="number">The value for which the label should be created.</param>
    /// <returns>A string which should be used to label the ruler.</returns>
    public virtual string GetTextForNumber(double number) {
      // An invalid TextFormat throws FormatException here, during painting.
      return String.Format(TextFormat, number);
    }

    /// <summary>
    /// This method draws a single ruler mark with the given ruler mark and mark number.
    /// This method uses Marks and Intervals extensively to draw the ruler marks.
    /// </summary>
    /// <param name="g">The graphics to draw to.</param>
    /// <param name="rm">The ruler mark being drawn</param>
    /// <param name="number">The mark number</param>
    protected virtual void DrawMark(Graphics g, GoRulerMark rm, double number) {
      float pixelNum = ConvertDocToPixel(ConvertUnitsToDoc(number));
      Pen p = new Pen(rm.Color, rm.Width);

      // handle horizontal/vertical
      int bwidth = GetBorderWidth();
      if (Orientation == Orientation.Horizontal) {
        int height = Height - 2 * bwidth;
        // Start and End are fractions of the ruler's thickness inside the border. For example,
        // Start .3, End 1, thickness 20 and border 1 give a line from 7 to 21.
        g.DrawLine(p, pixelNum, (float)(rm.Start * height) + bwidth,
          pixelNum, (float)(rm.End * height) + bwidth);
      }
      else {
        int width = Width - 2 * bwidth;
        g.DrawLine(p, (float)(rm.Start * width) + bwidth, pixelNum,
          (float)(rm.End * width) + bwidth, pixelNum);
      }
      p.Dispose();
    }

    /// <summary>
    /// This method is the main drawing method that determines where marks and numbers should
    /// be drawn. It takes into account the Intervals array, the Marks array and other variables
    /// to determine which marks should be drawn and to what measurement the marks should be drawn
    /// at given the intervals provided.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="backBrush"></param>
    protected virtual void DrawMarks(Graphics g, Brush backBrush) {
      // With no marks or intervals, only the background is drawn.
      if (Marks == null || Marks.Length == 0 || Intervals == null || Intervals.Length == 0)
        return;

      // determine length of ruler
      int dist = (Orientation == Orientation.Horizontal) ? Width : Height;
      dist -= 2 * GetBorderWidth();

      // init brushes for text
      SolidBrush textBrush = new SolidBrush(ForeColor);
      StringFormat sf = new StringFormat(StringFormatFlags.NoClip |
        StringFormatFlags.NoWrap);
      sf.Alignment = StringAlignment.Center;
      sf.LineAlignment = StringAlignment.Center;

      // determine smallest visible interval
      int curInterval = Intervals.Length - 1;
      for (; curInterval >= 0; curInterval--) {
        if (DocToPixels(ConvertUnitsToDoc(Intervals[curInterval])) > 3.0) {
          break;
        }
      }

      // make sure at least one interval is visible
      int firstInterval = curInterval - Marks.Length + 1;
      if (firstInterval < 0)
        firstInterval = 0;

      // determine smallest mark to draw
      int curMark = curInterval - firstInterval;

      // loop through each ruler division
      for (int i = curInterval; i >= firstInterval; i--) {
        GoRulerMark rm = Marks[curMark];
        // determine start and finish of current interval
        double interval = Intervals[i];
        double num, last;
        // The visible range is rounded down to a multiple of the interval, and one extra interval
        // is added so the tick at the far end is reached. Example: 0 to 300 at interval 50 gives
        // num 0 and last 350, so ticks run from 0 to 300. When reversed, the far pixel edge holds
        // the lowest value.
        if (ReverseDirection) {
          num = (Math.Floor(ConvertDocToUnits(ConvertPixelToDoc((float)dist)) / interval) * interval);
          last = (Math.Floor(ConvertDocToUnits(ConvertPixelToDoc((float)0)) / interval) * interval) + interval;
        }
        else {
          num = (Math.Floor(ConvertDocToUnits(ConvertPixelToDoc(0)) / interval) * interval);
          last = (Math.Floor(ConvertDocToUnits(ConvertPixelToDoc((float)dist)) / interval) * interval) + interval;
        }

        // loop through all intervals of this size
        while (num < last) {
          bool drawOver = false;
          // determine if we have any division intervals that would overwrite this one
          for (int j = i - 1; j >= firstInterval; j--) {
            if (num % Intervals[j] == 0) {
              drawOver = true;
              break;
            }
          }
          // draw numbers/marks
          if (drawOver == false) {
            if (ShowsNumbers && rm.Numbered)
              DrawNumber(g, backBrush, textBrush, sf, rm, num);
            DrawMark(g, rm, num);
          }
          // on to next time
          num += interval;
        }
        // The next larger interval takes the previous mark entry.
        curMark--;
      }
      // done
      sf.Dispose();
      textBrush.Dispose();
    }

    /// <summary>
    /// Returns the point the label is centred on. The along-axis position is x and the across-axis
    /// position is y, and they are swapped back at the end for vertical rulers. stringWidth and
    /// stringHeight hold half sizes, swapped when the text is turned by any angle not a multiple of
    /// 180.
    /// </summary>
    private PointF GetTextLocation(SizeF stringSize, float pixelMeasure, float angle) {
      float x = 0, y = 0;
      float stringHeight;
      float stringWidth;
      int height = Height;

      if (angle % 180.0f == 0) {
        stringWidth = stringSize.Width / 2;
        stringHeight = stringSize.Height / 2;
      }
      else {
        stringWidth = stringSize.Height / 2;
        stringHeight = stringSize.Width / 2;
      }

      // On a vertical ruler the axes trade places, the thickness comes from Width, and the negated
      // half width makes Left and Right offsets run the opposite way along the axis.
      if (Orientation == Orientation.Vertical) {
        float temp = stringWidth;
        stringWidth = stringHeight;
        stringHeight = temp;
        stringWidth *= -1;
        height = Width;
      }

      switch (TextAlignment) {
      case ContentAlignment.TopLeft:
        // For Left, the label ends 1 pixel before the tick. For example, a tick at 100 and a
        // 20-wide label give a centre at 89, so the label spans 79 to 99.
        x = pixelMeasure - stringWidth - 1;
        // For Top, the label's edge sits against the inner border.
        y = GetBorderWidth() + stringHeight;
        break;
      case ContentAlignment.TopCenter:
        x = pixelMeasure;
        y = GetBorderWidth() + stringHeight;
        break;
      case ContentAlignment.TopRight:
        x = pixelMeasure + stringWidth + 1;
        y = GetBorderWidth() + stringHeight;
        break;
      case ContentAlignment.MiddleLeft:
        x = pixelMeasure - stringWidth - 1;
        y = height / 2;
        break;
      case ContentAlignment.MiddleCenter:
        x = pixelMeasure;
        y = height / 2;
        break;
      case ContentAlignment.MiddleRight:
        x = pixelMeasure + stringWidth + 1;
        y = height / 2;
        break;
      case ContentAlignment.BottomLeft:
        x = pixelMeasure - stringWidth - 1;
        y = height - GetBorderWidth() - stringHeight;
        break;
      case ContentAlignment.BottomCenter:
        x = pixelMeasure;
        y = height - GetBorderWidth() - stringHeight;
        break;
      case ContentAlignment.BottomRight:
        x = pixelMeasure + stringWidth + 1;
        y = height - GetBorderWidth() - stringHeight;
        break;
      }
      if (Orientation == Orientation.Horizontal)
        return new PointF(x, y);
      else
        return new PointF(y, x);
    }

    Bitmap myBitmap;
    Graphics myGraphics;
    /// <summary>
    /// myBitmap and myGraphics are created and disposed together. myRulerValid false means the
    /// contents must be redrawn before use.
    /// </summary>
    bool myRulerValid = false;
    /// <summary>
    /// This method is used to retrieve a valid bitmap for the current ruler.
    /// </summary>
    /// <returns>A Bitmap object which contains the full ruler to be drawn.</returns>
    public Bitmap GetBitmap() {
      // The bitmap belongs to the ruler and is disposed on resize or border change. Callers should
      // neither dispose it nor keep it.
      RedrawRuler();
      return myBitmap;
    }
    private void ResetBitmapGraphics() {
      // The Graphics is disposed before the bitmap it draws on.
      if (myGraphics != null) {
        myGraphics.Dispose();
        myGraphics = null;
      }
      if (myBitmap != null) {
        myBitmap.Dispose();
        myBitmap = null;
      }
      // Marked stale so the next bitmap gets its marks drawn.
      ResetRuler();
    }
    private void ResetRuler() {
      myRulerValid = false;
    }
    private void RedrawRuler() {
      if (myBitmap == null || myGraphics == null) {
        myBitmap = new Bitmap(Width, Height);
        myGraphics = Graphics.FromImage(myBitmap);

        // The border is drawn once per bitmap, before the clip. The clip then keeps every later
        // redraw inside the border.
        if (BorderStyle == BorderStyle.FixedSingle) {
          ControlPaint.DrawBorder(myGraphics, ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
        } else if (BorderStyle == BorderStyle.Fixed3D) {
          ControlPaint.DrawBorder3D(myGraphics, ClientRectangle, Border3DStyle);
        }
        myGraphics.SetClip(DisplayRectangle);
      }
      if (myRulerValid == false) {
        // Set before drawing. If DrawMarks throws, the partly drawn bitmap is kept until the next
        // reset.
        myRulerValid = true;
        SolidBrush backBrush = new SolidBrush(BackColor);
        // ClipBounds is the DisplayRectangle here, so only the inside is cleared.
        myGraphics.FillRectangle(backBrush, myGraphics.ClipBounds);
        myGraphics.SmoothingMode = SmoothingMode.AntiAlias;
        DrawMarks(myGraphics, backBrush);
        backBrush.Dispose();
      }
    }

    /// <summary>
    /// This method returns a rectangle which can be used to draw in this control. Any rectangle passed in
    /// which does not fit within the control will be clipped to a rectangle that does fit within this
    /// control.
    /// </summary>
    /// <param name="rect">The rectangle parameter that needs to fit within this ruler.</param>
    /// <returns>The clipped rectangle which fits within this ruler</returns>
    private Rectangle ClipRectInBorder(Rectangle rect) {
      // A cursor lying wholly outside the display area yields an empty rectangle.
      Rectangle bounds = DisplayRectangle;
      bounds.Intersect(rect);
      return bounds;
    }
    #endregion

    /// <summary>
    /// The cursor invalidates both before and after its change, so both the old and the new
    /// position are repainted.
    /// </summary>
    private void cursor_PropertyChanging(object sender, PropertyChangedEventArgs e) {
      InvalidateCursor((GoRulerCursor)sender);
    }

    private void cursor_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      InvalidateCursor((GoRulerCursor)sender);
    }

    private void InvalidateCursor(GoRulerCursor c) {
      // Bounds come from the cursor's current Value, so the two handlers cover its position before
      // and after the change.
      Invalidate(ClipRectInBorder(c.GetPaintBounds(this, ConvertDocToPixel(c.Value))));
    }
  } // end of class GoRuler
} // end of namespace
