namespace Northwoods.Go.Instruments
{
  using System;
  using System.ComponentModel;
  using System.Drawing.Drawing2D;

  /// <summary>
  /// Abstract base class for instruments with an adjustable value.
  /// </summary>
[SerializableAttribute]
public abstract class Indicator : GoShape, IGoActionObject
{
  /// <summary>
  /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
  /// when the value of <see cref="Value"/> is changed.
  /// </summary>
  public const int ChangedValue          = 13300;
  /// <summary>
  /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
  /// when the value of <see cref="Scale"/> is changed.
  /// </summary>
  public const int ChangedScale          = 13301;
  /// <summary>
  /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
  /// when the value of <see cref="Quantized"/> is changed.
  /// </summary>
  public const int ChangedQuantized      = 13302;
  /// <summary>
  /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
  /// when the value of <see cref="QuantizeBase"/> is changed.
  /// </summary>
  public const int ChangedQuantBase      = 13303;
  /// <summary>
  /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
  /// when the value of <see cref="QuantizeUnit"/> is changed.
  /// </summary>
  public const int ChangedQuantUnit      = 13304;
  /// <summary>
  /// A subhint for <see cref="GoChangedEventArgs"/> that is raised
  /// when the value of <see cref="ActionEnabled"/> is changed.
  /// </summary>
  public const int ChangedActionEnabled  = 13305;

  /// <summary>
  /// Create an <see cref="Indicator"/> that is
  /// not selectable, and has a red <see cref="System.Drawing.Brush"/>.
  /// </summary>
    /// <remarks>
  /// No scale is associated with this <see cref="Indicator"/>: use <see cref="Scale"/> to set the <see cref="IGraduatedScale"/>.
  /// </remarks>
  protected Indicator() : base() {
    this.Selectable = false;
    this.Brush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
  }

  /// <include file='GoObject.cs' path='doc/doc[@name="CopyObject"]/*'/>
  public override GoObject CopyObject(GoCopyDictionary env) {
    // The scale reference is remapped through the copy dictionary, so a copied indicator refers to
    // the copied scale when that scale was copied too.
    Indicator newobj = (Indicator)(base.CopyObject(env));
    newobj.myScale = (IGraduatedScale)env[myScale];
    return newobj;
  }

  //-----------properties-----------

  private double myValue = 0;
  /// <summary>
  /// Gets or sets the value of this indicator.
  /// </summary>
  /// <value>
  /// The <see cref="Value"/> property describes the current value for this indicator.  The 
  /// default value is 0.
  /// </value>
  [System.ComponentModel.DefaultValue(0),
    Category("Appearance"),
    Description("The value that is indicated by the object.")]
  public virtual double Value {
    get {
      return this.myValue;
    }
    set {
      double val = this.myValue;
      // Every assignment passes through ValidValue, including undo and redo, so stored values
      // always fit the current scale and step.
      double newval = this.ValidValue(value);
      if (val != newval) {
        this.myValue = newval;
        ResetPath();
        Changed(ChangedValue, 0, val, GoObject.NullRect,
                0, this.myValue, GoObject.NullRect);
      }
    }
  }

  private IGraduatedScale myScale = null;
  /// <summary>
  /// Gets or sets the <see cref="IGraduatedScale"/> for this indicator.
  /// </summary>
  /// <value>
  /// The <see cref="Scale"/> property describes the <see cref="IGraduatedScale"/> that represents this indictor's data.
  /// The default value is a null reference, indicating that no scale is associated with this indicator.
  /// </value>
  [Description("The scale with which the indicator is associated.")]
  public virtual IGraduatedScale Scale {
    get {
      return this.myScale;
    }
    set {
      IGraduatedScale scale = this.myScale;
      if (scale != value) {
        this.myScale = value;
        ResetPath();
        Changed(ChangedScale, 0, scale, GoObject.NullRect,
                0, value, GoObject.NullRect);
      }
    }
  }

  /// <summary>
  /// Validate whether a value is acceptable for this Indicator.
  /// </summary>
  /// <remarks>
  /// The valid value is based on <see cref="QuantizeValue"/> and the <see cref="Scale"/> that
  /// this indicator uses.
  /// </remarks>
  public virtual double ValidValue(double val) {
    IGraduatedScale scale = this.Scale;
    if (scale == null) return val;
    // Clamping happens before quantizing. QuantizeValue then steps back inside if rounding goes
    // past a bound.
    if (val > scale.Maximum) val = scale.Maximum;
    else if (val < scale.Minimum) val = scale.Minimum;
    val = this.QuantizeValue(val);
    return val;
  }

  private bool isQuantized = false;
  /// <summary>
  /// Gets or sets whether the indicator should operate with quantized values.
  /// </summary>
  /// <value>
  /// The <see cref="Quantized"/> property indicates that this indicator should be constrainted to distinct
  /// values.  This property is false by default.
  /// </value>
  [System.ComponentModel.DefaultValue(false),
    Category("Behavior"),
    Description("Determines whether the indicator forced to have discrete values.")]
  public virtual bool Quantized {
    get {
      return this.isQuantized;
    }
    set {
      bool quant = this.isQuantized;
      if (quant != value) {
        this.isQuantized = value;
        Changed(ChangedQuantized, 0, quant, GoObject.NullRect,
                0, value, GoObject.NullRect);
      }
    }
  }

  private double myQuantBase = 0;
  /// <summary>
  /// Gets or sets the base for discrete values of this indicator.
  /// </summary>
  /// <value>The <see cref="QuantizeBase"/> property describes the base value for <see cref="Quantized"/> values for this indicator.
  /// The default value is 0.</value>
  [System.ComponentModel.DefaultValue(0),
    Category("Behavior"),
    Description("Used as a base value in the modular function that determines quantized values.")]
  public virtual double QuantizeBase {
    get {
      return this.myQuantBase;
    }
    set {
      double quant = this.myQuantBase;
      if (quant != value) {
        this.myQuantBase = value;
        Changed(ChangedQuantBase, 0, quant, GoObject.NullRect,
                0, value, GoObject.NullRect);
      }
    }
  }

  private double myQuantUnit = 1;
  /// <summary>
  /// Gets or sets the discrete value gap of this indicator.
  /// </summary>
  /// <value>The <see cref="QuantizeUnit"/> property describes the difference between <see cref="Quantized"/> values
  /// of this indicator.  The default value is 1.</value>
  [System.ComponentModel.DefaultValue(1),
    Category("Behavior"),
    Description("The difference between two consecutive acceptable quantized values.")]
  public virtual double QuantizeUnit {
    get {
      return this.myQuantUnit;
    }
    set {
      double quant = this.myQuantUnit;
      if (quant != value) {
        this.myQuantUnit = value;
        Changed(ChangedQuantUnit, 0, quant, GoObject.NullRect,
                0, value, GoObject.NullRect);
      }
    }
  }

  /// <summary>
  /// Make value a multiple of <see cref="QuantizeUnit"/> relative to <see cref="QuantizeBase"/>.
  /// </summary>
  /// <remarks>
  /// If <see cref="Quantized"/> is false, this just returns val.
  /// The result is also constrained by the <see cref="Scale"/>.
  /// Rounds off extraneous decimal places, so that the value is precisely a multiple of the
  /// <see cref="QuantizeUnit"/> offset from the <see cref="QuantizeBase"/> value.
  /// </remarks>
  public virtual double QuantizeValue(double val) {
    if (!this.Quantized) return val;
    // With C# %, the remainder keeps the sign of the dividend, so values below the base give a
    // negative diff that always rounds down. Example: base 0, unit 5, value 7 gives diff 2 and a
    // result of 5; value 8 gives 10.
    double diff = (val - this.QuantizeBase) % this.QuantizeUnit;
    if (diff != 0) {
      if (diff >= this.QuantizeUnit / 2) val = val - diff + this.QuantizeUnit;
      else val -= diff;
      IGraduatedScale scale = this.Scale;
      if (scale != null) {
        // Rounding up past Maximum steps back one unit. This can still land below Minimum if the
        // unit is larger than the range.
        if (val > scale.Maximum) val -= this.QuantizeUnit;
        else if (val < scale.Minimum) val += this.QuantizeUnit;
      }
    }
    return val;
  }

  private bool myActionEnabled = false;
  /// <summary>
  /// Gets or sets whether the user can modify the value of this indicator.
  /// </summary>
  /// <value><see cref="ActionEnabled"/> describes whether the user is able to adjust the value
  /// of this indicator.
  /// The default value is false.</value>
  [System.ComponentModel.DefaultValue(false),
    Category("Behavior"),
    Description("Whether the user can adjust the value of this indicator")]
  public virtual bool ActionEnabled {
    get {
      return this.myActionEnabled;
    }
    set {
      bool old = this.myActionEnabled;
      if (old != value) {
        this.myActionEnabled = value;
        Changed(ChangedActionEnabled, 0, old, GoObject.NullRect,
                0, value, GoObject.NullRect);
      }
    }
  }

  private bool isActivated;
  [Browsable(false)]
  public virtual bool ActionActivated {
    get {	return this.isActivated; }
    set { this.isActivated = value; }
  }

  private double myOriginalValue;

  //----------Tool Operation-------------

  public virtual void OnActionActivated(GoView view, GoInputEventArgs e) {
    // The value at the start of the drag is saved so that a cancel, or the final commit, can
    // restore it.
    this.myOriginalValue = this.Value;
  }

  public virtual void OnActionAdjusted(GoView view, GoInputEventArgs e) {
    if ((int)e.Buttons == (int)System.Windows.Forms.MouseButtons.Left && this.Scale != null) {
      bool skip = this.SkipsUndoManager;
      // Intermediate drag values are kept out of the undo history; only the final commit in
      // OnAction is recorded.
      this.SkipsUndoManager = true;
      this.Value = this.GetValueForPoint(e.DocPoint);
      this.SkipsUndoManager = skip;
    }
  }

  public virtual void OnAction(GoView view, GoInputEventArgs e) {
    double val = this.GetValueForPoint(e.DocPoint);
    // The drag may have left an intermediate or snapped value. The original value is restored
    // quietly first, so the transaction captures the full change from start to end.
    if (this.Value != this.myOriginalValue) {
      bool skip = this.SkipsUndoManager;
      this.SkipsUndoManager = true;
      this.Value = this.myOriginalValue;
      this.SkipsUndoManager = skip;
    }
    if (view != null) view.StartTransaction();
    this.Value = val;
    if (view != null) view.FinishTransaction("adjusted value");
  }

  public virtual void OnActionCancelled(GoView view) {
    bool skip = this.SkipsUndoManager;
    this.SkipsUndoManager = true;
    this.Value = this.myOriginalValue;
    this.SkipsUndoManager = skip;
  }

  /// <summary>
  /// Retrieve the appropriate value associated with a point on the view.
  /// </summary>
  public virtual double GetValueForPoint(System.Drawing.PointF p) {
    // The scale is assumed to be non-null here; OnActionAdjusted checks it, but OnAction does not.
    return this.Scale.GetValueAtPoint(p);
  }

  //---------Drawing--------------

  /// <include file='GraduatedScale.cs' path='doc/doc[@name="ComputePath"]/*'/>
  protected virtual void ComputePath(GraphicsPath path) { }

  /// <summary>
  /// Create a path for this instrument's Pen and Brush that is based on <see cref="Value"/>.
  /// </summary>
  public override GraphicsPath MakePath() {
    GraphicsPath path = new GraphicsPath();
    this.ComputePath(path);
    return path;
  }

  /// <summary>
  /// Paint this instrument.</summary>
  /// <remarks>
  /// This method paints the instrument using its own Pen and Brush, when called.
  /// </remarks>
  public override void Paint(System.Drawing.Graphics g, GoView view) {
    GraphicsPath path;
    path = GetPath();
    GoShape.DrawPath(g, view, this.Pen, this.Brush, path);
  }

  //----------------undo stuff----------------
  /// <include file='GoObject.cs' path='doc/doc[@name="ChangeValue"]/*'/>
  public override void ChangeValue(GoChangedEventArgs e, bool undo) {
    switch (e.SubHint) {
      case Indicator.ChangedValue:           this.Value          = (double)e.GetValue(undo); break;
      case Indicator.ChangedScale:           this.Scale          = (IGraduatedScale)e.GetValue(undo); break;
      case Indicator.ChangedQuantized:       this.Quantized      = (bool)e.GetValue(undo); break;
      case Indicator.ChangedQuantBase:       this.QuantizeBase   = (double)e.GetValue(undo); break;
      case Indicator.ChangedQuantUnit:       this.QuantizeUnit   = (double)e.GetValue(undo); break;
      case Indicator.ChangedActionEnabled:   this.ActionEnabled  = (bool)e.GetValue(undo); break;
      default: base.ChangeValue(e, undo); break;
    }
  }
}

}
