using System;
using System.Collections;
using System.Drawing;
using Northwoods.Go;

namespace Northwoods.Go.Instruments {

  /// <summary>
  /// A meter is an instrument consisting of a graduated Scale with one or more Indicator objects that display one or more values on the scale.
  /// </summary>
  [Serializable]
  public class Meter : GoGroup {
    /// <summary>A change in the meter's Background object.</summary>
    public const int ChangedBackground = 14001;
    /// <summary>A change in the meter's Label object.</summary>
    public const int ChangedLabel = 14002;
    /// <summary>A change in the meter's Indicator object.</summary>
    public const int ChangedIndicator = 14003;
    /// <summary>A change in the meter's Scale object.</summary>
    public const int ChangedScale = 14004;
    /// <summary>A change in the meter's TopLeftMargin.</summary>
    public const int ChangedTopLeftMargin = 14005;
    /// <summary>A change in the meter's BottomRightMargin.</summary>
    public const int ChangedBottomRightMargin = 14006;
    /// <summary>A change in the meter's Orientation.</summary>
    public const int ChangedOrientation = 14007;
    /// <summary>A change in the meter's LabelSpot.</summary>
    public const int ChangedLabelSpot = 14008;
    /// <summary>A change in the meter's LabelRelativeSpot.</summary>
    public const int ChangedLabelRelativeSpot = 14009;

    /// <summary>
    /// This constructor creates a default instrument with a rectangular background
    /// and a label.
    /// </summary>
    public Meter() {
      // While Initializing is set, LayoutChildren returns at once and the property setters are not
      // used, so the parts can be added before all of them exist.
      Initializing = true;
      this.myBack = this.CreateBackground();
      this.myLabel = this.CreateLabel();
      this.myScale = this.CreateScale();
      this.myIndicator = this.CreateIndicator();
      // The Add order sets the z-order from back to front: background, label, scale, indicator.
      // The setters below re-insert parts relative to these same neighbours.
      this.Add(this.myBack);
      this.Add(this.myLabel);
      this.Add(this.myScale);
      this.Add(this.myIndicator);
      // The indicator needs its Scale to map values to points; CreateScale and CreateIndicator
      // return null unless a subclass overrides them.
      if (myIndicator != null) myIndicator.Scale = Scale;
      Initializing = false;
      // The first layout runs only after Initializing is cleared, or it would return without doing
      // anything.
      LayoutChildren(null);
    }

    // these are the default values for these properties
    private GoObject myBack;
    private GoText myLabel;
    private Indicator myIndicator;
    private GraduatedScale myScale;
    private System.Windows.Forms.Orientation myOrientation;
    private SizeF myTopLeftMargin = new SizeF(10,10);
    private SizeF myBottomRightMargin = new SizeF(10,10);
    /// <summary>
    /// 128 is used as the default for both the spot on the label and the spot on the background, so
    /// the label is placed at the same kind of point on each.
    /// </summary>
    private int myLabelSpot = 128;  // the spot on the label object to align with the relative spot
    private int myLabelRelativeSpot = 128;  // the spot on the background object that the label overlaps

    /// <summary>
    /// This read-only property returns the object that would be selected if the mouse
    /// were clicked on this meter: this meter's Background object, or this meter.
    /// </summary>
    /// <remarks>
    /// This can also be used by instrument view widgets as the object to which certain
    /// common properties are delegated.
    /// </remarks>
    public override GoObject SelectionObject {
      get {
        // Selection goes to the background when there is one; the overrides below then forward
        // Shadowed, Resizable, Reshapable and ResizesRealtime to it.
        GoObject back = this.Background;
        if (back != null) return back;
        return this;
      }
    }
    
    // in case we're delegating some common properties to the Background
    /// <summary>
    /// This convenience property simply gets or sets this meter's SelectionObject's shadowedness.
    /// </summary>
    public override bool Shadowed {
      get {
        // Getter and setter both check SelectionObject, so the value moves with the Background
        // whenever it is replaced.
        if (this.SelectionObject != this)  return this.SelectionObject.Shadowed;
        return base.Shadowed;
      }
      set {
        if (this.SelectionObject != this)  this.SelectionObject.Shadowed = value;
        else base.Shadowed = value;
      }
    }
    // in case we're delegating some common properties to the Background
    /// <summary>
    /// This convenience property simply gets or sets this meter's SelectionObject's resizability
    /// </summary>
    public override bool Resizable {
      get {
        if (this.SelectionObject != this)  return this.SelectionObject.Resizable;
        return base.Resizable;
      }
      set {
        if (this.SelectionObject != this)  this.SelectionObject.Resizable = value;
        else base.Resizable = value;
      }
    }
    // in case we're delegating some common properties to the Background
    /// <summary>
    /// This convenience property simply gets or sets this meter's SelectionObject's reshapability
    /// </summary>
    public override bool Reshapable {
      get {
        if (this.SelectionObject != this)  return this.SelectionObject.Reshapable;
        return base.Reshapable;
      }
      set {
        if (this.SelectionObject != this)  this.SelectionObject.Reshapable = value;
        else base.Reshapable = value;
      }
    }
    // in case we're delegating some common properties to the Background
    /// <summary>
    /// This convenience property simply gets or sets this meter's SelectionObject's ResizesRealtime
    /// </summary>
    public override bool ResizesRealtime {
      get {
        if (this.SelectionObject != this)  return this.SelectionObject.ResizesRealtime;
        return base.ResizesRealtime;
      }
      set {
        if (this.SelectionObject != this)  this.SelectionObject.ResizesRealtime = value;
        else base.ResizesRealtime = value;
      }
    }

    /// <summary>
    /// This gets or sets the GraduatedScale object
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a subhint of ChangedScale to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual GraduatedScale Scale {
      get { return this.myScale; }
      set {
        GraduatedScale old = this.myScale;
        if (old != value) {
          // Remove also clears myScale by way of the Remove override; the field is then set again
          // to the new value.
          if (old != null) this.Remove(old);
          this.myScale = value;
          // Inserting after Label keeps the scale above the background and label in the z-order.
          if (value != null) this.InsertAfter(Label, value);
          // The old and new objects are recorded so ChangeValue can restore either of them on undo
          // or redo.
          this.Changed(ChangedScale, 0, old, NullRect, 0, value, NullRect);
          // if there's an Indicator, make sure it tracks the Scale
          if (this.Indicator != null) this.Indicator.Scale = value;
        }
      }
    }

    /// <summary>
    /// This gets or sets the Indicator that shows and controls the value being displayed.
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a subhint of ChangedIndicator to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual Indicator Indicator {
      get { return this.myIndicator; }
      set {
        Indicator old = this.myIndicator;
        if (old != value) {
          if (old != null) this.Remove(old);
          this.myIndicator = value;
          if (value != null) InsertAfter(Scale, value);
          this.Changed(ChangedIndicator, 0, old, NullRect, 0, value, NullRect);
          // A new indicator that has no scale of its own takes over the meter's scale.
          if (value != null && this.Scale != null && value.Scale == null) {
            value.Scale = this.Scale;
          }
        }
      }
    }

    /// <summary>
    /// This gets or sets the background GoObject that provides a background.
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a subhint of ChangedBackground to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual GoObject Background {
      get { return this.myBack; }
      set {
        GoObject old = this.myBack;
        if (old != value) {
          if (old != null) Remove(this.myBack);
          this.myBack = value;
          // Inserting before First places the background at the bottom of the z-order, behind
          // every other part.
          if (value != null) InsertBefore(First, value);
          this.Changed(ChangedBackground, 0, old, NullRect, 0, value, NullRect);
          // The new background takes over the flags the meter forwards to its SelectionObject, so
          // those meter properties keep their values.
          if (old != null && value != null) {  // maintain some common behaviors
            value.Shadowed = old.Shadowed;
            value.Resizable = old.Resizable;
            value.Reshapable = old.Reshapable;
            value.ResizesRealtime = old.ResizesRealtime;
          }
        }
      }
    }

    /// <summary>
    /// This gets or sets the GoText label for the instrument.
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a subhint of ChangedLabel to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual GoText Label {
      get { return this.myLabel; }
      set {
        GoText old = this.myLabel;
        if (old != value) {
          if (old != null) Remove(this.myLabel);
          this.myLabel = value;
          if (value != null) InsertAfter(Background, value);
          this.Changed(ChangedLabel, 0, old, NullRect, 0, value, NullRect);
        }
      }
    }

    // default implementation methods to create initial components

    /// <summary>
    /// A virtual function that creates the background object in the constructor.
    /// </summary>
    /// <remarks>
    /// By default this creates a non-selectable light gray rectangle that resizes in real time.
    /// </remarks>
    protected virtual GoObject CreateBackground() {
      GoRectangle bg = new GoRectangle();
      bg.Selectable = false;
      bg.Brush = new SolidBrush(Color.LightGray);
      bg.ResizesRealtime = true;
      return bg;
    }

    /// <summary>
    /// A virtual function that creates the label object in the constructor.
    /// </summary>
    /// <remarks>
    /// By default this creates a non-selectable text object showing the name of the instrument's type.
    /// </remarks>
    protected virtual GoText CreateLabel() {
      GoText txt = new GoText();
      // Strips the namespace from the type's full name; for Northwoods.Go.Instruments.Meter the
      // text is "Meter", and a subclass shows its own class name.
      txt.Text = this.GetType().ToString().Remove(0, this.GetType().ToString().LastIndexOf(".") + 1);
      txt.Selectable = false;
      return txt;
    }

    /// <summary>
    /// A virtual function that creates a graduated scale object in the constructor.
    /// The default implementation returns null.
    /// </summary>
    protected virtual GraduatedScale CreateScale() { return null; }

    /// <summary>
    /// A virtual function that creates a Indicator object in the constructor.
    /// The default implementation returns null.
    /// </summary>
    protected virtual Indicator CreateIndicator() { return null; }

    // methods to maintain consistency

    // Copy the behavior of GoGroup to make sure that the
    // instrument's Background is a copy of the original, if it's
    // also a child of this group
    /// <summary>
    /// This implements GoObject.CopyChildren.
    /// </summary>
    /// <remarks>
    /// This finds the copies of the <see cref="Scale"/> and <see cref="Indicator"/>,
    /// and tells the Indicator copy about its Scale.
    /// </remarks>
    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) {
      // base.CopyChildren copies the children into env; the fields then have to point to those
      // copies and not to the originals.
      base.CopyChildren(newgroup, env);
      Meter meter = (Meter)newgroup;
      meter.myBack = (GoObject)env[this.myBack];
      meter.myLabel = (GoText)env[this.myLabel];
      meter.myScale = (GraduatedScale)env[this.myScale];
      meter.myIndicator = (Indicator)env[this.myIndicator];
      // The indicator copy would otherwise still refer to the original meter's scale.
      if (meter.myIndicator != null) meter.myIndicator.Scale = meter.myScale;
    }

    // This deals with the relationship between the parent group
    // and the object being removed
    /// <summary>An internal method.</summary>
    public override void Remove(GoObject obj) {
      base.Remove(obj);
      // Removing a part directly, not through its property, clears the matching field so no
      // reference is left to an object that is no longer a child.
      if (obj == myBack) this.myBack = null;
      else if (obj == myLabel) this.myLabel = null;
      else if (obj == myScale) this.myScale = null;
      else if (obj == myIndicator) this.myIndicator = null;
    }

    /// <summary>
    /// This implements GoGroup.LayoutChildren, accounting for TopLeftMargin and BottomRightMargin within the <see cref="Background"/>.
    /// </summary>
    public override void LayoutChildren(GoObject childchanged) {
      // Skipped during construction, while some parts may not exist yet.
      if (Initializing) return;
      if (this.Background != null) {
        // Only a full layout (childchanged == null) resizes the background to the meter's bounds;
        // a change coming from a child keeps its size.
        if (childchanged == null) Background.Bounds = Bounds;
        if (childchanged == null || childchanged == Background) {
          // account for both the Background padding and the Scale padding
          SizeF padding = TopLeftMargin;
          SizeF rpadding = BottomRightMargin;
          RectangleF rect = Background.Bounds;
          // A margin is applied only when the space is larger than both margins together; for
          // example, width 15 with margins of 10 and 10 stays 15 wide rather than becoming
          // negative.
          if (rect.Width > padding.Width+rpadding.Width) {
            rect.X += padding.Width;
            rect.Width -= padding.Width+rpadding.Width;
          }
          if (rect.Height > padding.Height+rpadding.Height) {
            rect.Y += padding.Height;
            rect.Height -= padding.Height+rpadding.Height;
          }
          if (this.Scale != null) {
            // Scale and indicator get the same inner rectangle so the indicator's points line up
            // with the scale.
            this.Scale.Bounds = rect;
          }
          if (this.Indicator != null) {
            this.Indicator.Bounds = rect;
          }
          // The label aligns to the background's bounds, not to the inner rectangle, so the
          // margins do not move it.
          if (this.Label != null) this.Label.SetSpotLocation(LabelRelativeSpot, this.Background, LabelSpot);
        }
      }
    }

    // specialty properties

    /// <summary>
    /// This gets or sets whether this instrument's value is considered to be varying
    /// as the scale gets bigger, like a horizontal direction, or whether it's considered
    /// to be varying as it gets smaller, like a vertical direction.
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a hint of ChangedOrientation to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual System.Windows.Forms.Orientation Orientation {
      get { return this.myOrientation; }
      set {
        System.Windows.Forms.Orientation old = this.myOrientation;
        if (old != value) {
          this.myOrientation = value;
          // The enum values are stored as ints so ChangeValue can cast them back on undo.
          this.Changed(ChangedOrientation, (int)old, null, NullRect, (int)value, null, NullRect);
          this.LayoutChildren(null);
        }
      }
    }

    /// <summary>
    /// This gets or sets extra spacing along the top left of the instrument for padding.
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a hint of ChangedTopLeftMargin to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual SizeF TopLeftMargin {
      get { return this.myTopLeftMargin; }
      set {
        SizeF old = this.myTopLeftMargin;
        if (old != value) {
          this.myTopLeftMargin = value;
          // SizeF values are recorded as rectangles; ChangeValue reads them back with GetSize.
          this.Changed(ChangedTopLeftMargin, 0, null, MakeRect(old), 0, null, MakeRect(value));
          this.LayoutChildren(null);
        }
      }
    }

    /// <summary>
    /// This gets or sets extra spacing along the bottom right of the instrument for padding.
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a subhint of ChangedBottomRightMargin to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual SizeF BottomRightMargin {
      get { return this.myBottomRightMargin; }
      set {
        SizeF old = this.myBottomRightMargin;
        if (old != value) {
          this.myBottomRightMargin = value;
          this.Changed(ChangedBottomRightMargin, 0, null, MakeRect(old), 0, null, MakeRect(value));
          this.LayoutChildren(null);
        }
      }
    }

    // the label and label relative spots
    /// <summary>
    /// This returns or sets the kind of spot on the label that should be on the location indicated by <see cref="LabelRelativeSpot"/> on the background.
    /// By default this is 128.
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a subhint of ChangedLabelSpot to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual int LabelSpot {
      get { return this.myLabelSpot; }
      set {
        int old = this.myLabelSpot;
        if (old != value) {
          this.myLabelSpot = value;
          this.Changed(ChangedLabelSpot, old, null, NullRect, value, null, NullRect);
          // Passing Background means the background is not resized; the label is moved only when
          // childchanged is null or the background, so this call moves it.
          LayoutChildren(Background);
        }
      }
    }
    /// <summary>
    /// This returns or sets the kind of spot on the meter's background upon which the <see cref="LabelSpot"/> in the label gets aligned.
    /// By default this is 128.
    /// </summary>
    /// <remarks>
    /// Changing this value will
    /// cause a Changed event with a subhint of ChangedLabelRelativeSpot to be
    /// emitted as long as Initializing is false.
    /// </remarks>
    public virtual int LabelRelativeSpot {
      get { return this.myLabelRelativeSpot; }
      set {
        int old = this.myLabelRelativeSpot;
        if (old != value) {
          this.myLabelRelativeSpot = value;
          this.Changed(ChangedLabelRelativeSpot, old, null, NullRect, value, null, NullRect);
          LayoutChildren(Background);
        }
      }
    }

    // These are convenience methods to use in case the user of the instrument isn't
    // too familiar with its components.

    #region convenience properties
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public double Minimum {
      // These convenience properties throw NullReferenceException when there is no Scale, and
      // Value and the others below do the same when there is no Indicator.
      get { return this.Scale.Minimum; }
      set { this.Scale.Minimum = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public double Maximum {
      get { return this.Scale.Maximum; }
      set { this.Scale.Maximum = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public double TickUnit {
      get { return this.Scale.TickUnit; }
      set { this.Scale.TickUnit = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public double TickBase {
      get { return this.Scale.TickBase; }
      set { this.Scale.TickBase = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public Color TickColor {
      get { return this.Scale.TickColor; }
      set { this.Scale.TickColor = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public float TickWidth {
      get { return this.Scale.TickWidth; }
      set { this.Scale.TickWidth = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public float TickLengthLeft {
      get { return this.Scale.TickLengthLeft; }
      set { this.Scale.TickLengthLeft = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public float TickLengthRight {
      get { return this.Scale.TickLengthRight; }
      set { this.Scale.TickLengthRight = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public int TickMajorFrequency {
      get { return this.Scale.TickMajorFrequency; }
      set { this.Scale.TickMajorFrequency = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public float TickMajorWidth {
      get { return this.Scale.TickMajorWidth; }
      set { this.Scale.TickMajorWidth = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public float TickMajorLengthRatio {
      get { return this.Scale.TickMajorLengthRatio; }
      set { this.Scale.TickMajorLengthRatio = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public bool TickLabels {
      get { return this.Scale.TickLabels; }
      set { this.Scale.TickLabels = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public GraduatedScaleLabelStyle ScaleLabelStyle {
      get { return this.Scale.LabelStyle; }
      set { this.Scale.LabelStyle = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public int ScaleLabelFrequency {
      get { return this.Scale.LabelFrequency; }
      set { this.Scale.LabelFrequency = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public float ScaleLabelDistance {
      get { return this.Scale.LabelDistance; }
      set { this.Scale.LabelDistance = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public string ScaleLabelFormat {
      get { return this.Scale.LabelFormat; }
      set { this.Scale.LabelFormat = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public GoText ScaleLabelTemplate {
      get { return this.Scale.LabelTemplate; }
      set { this.Scale.LabelTemplate = value; }
    }
    /// <summary>Delegates the operation to the GraduatedScale.</summary>
    public ArrayList ScaleLabelChoices {
      get { return this.Scale.LabelChoices; }
      set { this.Scale.LabelChoices = value; }
    }

    /// <summary>Gets or sets the value of the meter's Indicator.</summary>
    public double Value {
      get { return this.Indicator.Value; }
      set { this.Indicator.Value = value; }
    }
    /// <summary>Delegates the operation to the meter's Indicator.</summary>
    public bool Controllable {
      get { return this.Indicator.ActionEnabled; }
      set { this.Indicator.ActionEnabled = value; }
    }
    /// <summary>Delegates the operation to the meter's Indicator.</summary>
    public bool Quantized {
      get { return this.Indicator.Quantized; }
      set { this.Indicator.Quantized = value; }
    }
    /// <summary>Delegates the operation to the meter's Indicator.</summary>
    public double QuantizeBase {
      get { return this.Indicator.QuantizeBase; }
      set { this.Indicator.QuantizeBase = value; }
    }
    /// <summary>Delegates the operation to the meter's Indicator.</summary>
    public double QuantizeUnit {
      get { return this.Indicator.QuantizeUnit; }
      set { this.Indicator.QuantizeUnit = value; }
    }
    #endregion

    // handle Changed events up here
    /// <summary>
    /// An internal method.
    /// </summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      // handle undo/redo of changes made of the properties defined in this class
      switch (e.SubHint) {
      // Undo and redo go through the public setters, which remove and insert children and raise
      // Changed again.
      case ChangedBackground: Background = (GoObject)e.GetValue(undo); break;
      case ChangedLabel: Label = (GoText)e.GetValue(undo); break;
      case ChangedScale: Scale = (GraduatedScale)e.GetValue(undo); break;
      case ChangedIndicator: Indicator = (Indicator)e.GetValue(undo); break;
      case ChangedTopLeftMargin: TopLeftMargin = e.GetSize(undo); break;
      case ChangedBottomRightMargin: BottomRightMargin = e.GetSize(undo); break;
      case ChangedOrientation: Orientation = (System.Windows.Forms.Orientation)(e.GetInt(undo)); break;
      case ChangedLabelSpot: this.LabelSpot = e.GetInt(undo); break;
      case ChangedLabelRelativeSpot: this.LabelRelativeSpot = e.GetInt(undo); break;
      default: base.ChangeValue(e, undo); break;  // handle any others in the base class
      }
    }
  }
}
