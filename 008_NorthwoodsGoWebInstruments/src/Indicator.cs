using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Northwoods.GoWeb.Instruments
{
    /// <summary>
    /// Base for scale-bound markers: Value is clamped to the Scale's range and optionally snapped,
    /// every property change is recorded for undo, and a drag adjusts Value live.
    /// </summary>
    [Serializable]
    public abstract class Indicator : GoShape, IGoActionObject {
    // constants
        public const int ChangedValue = 13300;
        public const int ChangedScale = 13301;
        public const int ChangedQuantized = 13302;
        public const int ChangedQuantBase = 13303;
        public const int ChangedQuantUnit = 13304;
        public const int ChangedActionEnabled = 13305;

    // member variables
        private double      myValue;
        private IGraduatedScale myScale;
        private bool        isQuantized;
        private double      myQuantBase;
        private double      myQuantUnit = 1;

        protected Indicator() {
            Selectable = false;
            Brush = new SolidBrush(Color.Red);
        }

        /// <summary>
        /// The copied scale is looked up in the copy dictionary so a copied indicator points at the
        /// scale's copy when both were copied together.
        /// </summary>
        public override GoObject CopyObject(GoCopyDictionary env) {
            Indicator newindicator = (Indicator)base.CopyObject(env);
            newindicator.myScale = (IGraduatedScale)env[myScale];
            return newindicator;
        }

    // properties
        [Category("Appearance")]
        [DefaultValue(0)]
        [Description("The value that is indicated by the object.")]
        public virtual double Value {
            get { return myValue; }
            // The incoming value is clamped and quantized before comparing, so setting an
            // out-of-range number that clamps to the current value records no change.
            set {
                double old = myValue;
                double val = ValidValue(value);
                if (old != val) {
                    myValue = val;
                    ResetPath();
                    Changed(ChangedValue, 0, old, NullRect, 0, myValue, NullRect);
                }
            }
        }

        [Description("The scale with which the indicator is associated.")]
        public virtual IGraduatedScale Scale
        {
            get { return myScale; }
            set
            {
                IGraduatedScale old = myScale;
                if (old != value)
                {
                    myScale = value;
                    ResetPath();
                    Changed(ChangedScale, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }

        /// <summary>
        /// With no Scale the value passes through unchanged, not even quantized; with one, e.g.
        /// range 0..100, 150 becomes 100 before snapping.
        /// </summary>
        public virtual double ValidValue(double val)
        {
            IGraduatedScale scale = Scale;
            if (scale == null) return val;
            if (val > scale.Maximum)
                val = scale.Maximum;
            else if (val < scale.Minimum)
                val = scale.Minimum;
            val = QuantizeValue(val);
            return val;
        }

        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Determines whether the indicator forced to have discrete values.")]
        public virtual bool Quantized {
            get { return isQuantized; }
            // Changing this does not re-snap the current Value; only later assignments are
            // quantized.
            set {
                bool old = isQuantized;
                if (old != value) {
                    isQuantized = value;
                    Changed(ChangedQuantized, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }

        [Category("Behavior")]
        [DefaultValue(0)]
        [Description("Used as a base value in the modular function that determines quantized values.")]
        public virtual double QuantizeBase {
            get { return myQuantBase; }
            set {
                double old = myQuantBase;
                if (old != value) {
                    myQuantBase = value;
                    Changed(ChangedQuantBase, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }

        [Category("Behavior")]
        [DefaultValue(1)]
        [Description("The difference between two consecutive acceptable quantized values.")]
        public virtual double QuantizeUnit {
            get { return myQuantUnit; }
            set {
                double old = myQuantUnit;
                if (old != value) {
                    myQuantUnit = value;
                    Changed(ChangedQuantUnit, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }

        /// <summary>
        /// Given a numeric value, validate that it fits within the scale's range and correspond to
        /// a quantized value. Clients may override this function to do additional checking of the value,
        /// but should explicitly call base.QuantizeValue at some point if the value is to be quantized.
        /// </summary>
        public virtual double QuantizeValue(double val)
        {
            // Values snap to QuantizeBase + k * QuantizeUnit; e.g. base 0, unit 5: 7 gives
            // difference 2, below 2.5, so 5; 8 gives 3, so 10.
            if (!Quantized) return val;
            // check that (val - QuantizeBase) == k * QuantizeUnit, for integer k
            double difference = (val - QuantizeBase) % QuantizeUnit;
            if (difference != 0) {

                // if we are more than half way between two values, round up, otherwise round down
                if (difference >= QuantizeUnit / 2)
                {
                    val = val - difference + QuantizeUnit;
                }
                else
                {
                    val -= difference;
                }

                // Rounding can step past the range ends, e.g. range 0..9, unit 5: 8 rounds to 10,
                // so it is pulled back one unit to 5.
                IGraduatedScale scale = Scale;
                if (scale != null) {
                    if (val > scale.Maximum)  val -= QuantizeUnit;
                    else if (val < scale.Minimum) val += QuantizeUnit;
                }
            }
            return val;
        }

    // Action Output implementation
        private bool myActionEnabled;
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Whether the user can adjust the value of this indicator")]
        public virtual bool ActionEnabled {
            get { return myActionEnabled; }
            set {
                bool old = myActionEnabled;
                if (old != value) {
                    myActionEnabled = value;
                    Changed(ChangedActionEnabled, 0, old, NullRect, 0, value, NullRect);
                }
            }
        }

        /// <summary>
        /// Set by the framework while a drag is in progress; not recorded for undo.
        /// </summary>
        private bool isActivated = false;
        [Browsable(false)]
        public virtual bool ActionActivated {
            get { return isActivated; }
            set { isActivated = value; }
        }

        private double myOriginalValue;
        public virtual void OnActionActivated(GoView view, GoInputEventArgs e) {
            // Remembered so a cancel, or a release at the start value, can restore it without an
            // undo record.
            myOriginalValue = Value;
        }

        public virtual void OnActionAdjusted(GoView view, GoInputEventArgs e) {
            if (e.Buttons == MouseButtons.Left && Scale != null)
            {
                // Intermediate drag values bypass the undo manager so one drag yields one undo
                // step recorded in OnAction.
                bool oldSkipsUndoManager = SkipsUndoManager;
                SkipsUndoManager = true;
                Value = GetValueForPoint(e.DocPoint);
                SkipsUndoManager = oldSkipsUndoManager;
            }
        }

        /// <summary>
        /// The release point is read again here, since it may differ from the last adjusted
        /// position.
        /// </summary>
        public virtual void OnAction(GoView view, GoInputEventArgs e) {

            // The action button is being released - this is where we make the change official.
            // To do so, we need to decide whether to use an undo transaction - this is necessary if
            // we changed the Indicator value - but we may have set the Value to the same value we
            // had before we started the action - in which case, we don't need to create a transaction
            // (in fact, we would generate an infinite number of Redo's with every Undo (and vice versa).
            double newVal = GetValueForPoint(e.DocPoint);
            // The drag may have left Value at an intermediate or snapped value; restoring the
            // original first, without undo, makes the transaction record original-to-new.
            if (Value != myOriginalValue)
            {
                bool oldSkipsUndoManager = SkipsUndoManager;
                SkipsUndoManager = true;
                Value = myOriginalValue;
                SkipsUndoManager = oldSkipsUndoManager;
            }

            if (view != null) {
                view.StartTransaction();
            }
            Value = newVal;
            if (view != null) {
                view.FinishTransaction("adjusted value");
            }
        }

        public virtual void OnActionCancelled(GoView view) {
            bool oldSkipsUndoManager = SkipsUndoManager;
            SkipsUndoManager = true;
            Value = myOriginalValue;
            SkipsUndoManager = oldSkipsUndoManager;
        }

        public virtual double GetValueForPoint(PointF p)
        {
            // Throws if Scale is null; OnActionAdjusted checks Scale but OnAction does not.
            return Scale.GetValueAtPoint(p);
        }

        public override bool OnMouseOver(GoInputEventArgs evt, GoView view) {
            // Always reports handled so hovering does not fall through to objects underneath.
            return true;
        }

    // drawing

        /// <summary>
        /// Add to the given graphics path any figures defining this indicator.
        /// </summary>
        protected virtual void ComputePath(GraphicsPath path) {}

        /// <summary>
        /// Each call builds a fresh path; subclasses only add figures in ComputePath.
        /// </summary>
        public override GraphicsPath MakePath()
        {
            GraphicsPath path = new GraphicsPath();
            ComputePath(path);
            return path;
        }

        public override void Paint(Graphics g, GoView view)
        {
            GraphicsPath path = GetPath();
            // The shadow is drawn by shifting the transform, then shifting back exactly so the
            // main path lands at its true position.
            if (Shadowed) {
                SizeF shadow = GetShadowOffset(view);
                g.TranslateTransform(shadow.Width, shadow.Height);
                if (Brush != null) {
                    Brush sb = GetShadowBrush(view);
                    GoShape.DrawPath(g, view, null, sb, path);
                } else if (Pen != null) {
                    Pen sdp = GetShadowPen(view, PenWidth);
                    GoShape.DrawPath(g, view, sdp, null, path);
                }
                g.TranslateTransform(-shadow.Width, -shadow.Height);
            }
            GoShape.DrawPath(g, view, Pen, Brush, path);
        }

    // undo/redo support

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            int chg = e.SubHint;
            switch (chg)
            {
                // Each case reassigns through the property setter, so undo re-validates and fires
                // its own change notice.
                case ChangedValue: Value = (double)e.GetValue(undo); break;
                case ChangedScale: Scale = (IGraduatedScale)e.GetValue(undo); break;
                case ChangedQuantized: Quantized = (bool)e.GetValue(undo); break;
                case ChangedQuantBase: QuantizeBase = (double)e.GetValue(undo); break;
                case ChangedQuantUnit: QuantizeUnit = (double)e.GetValue(undo); break;
                case ChangedActionEnabled: ActionEnabled = (bool)e.GetValue(undo); break;
                default: base.ChangeValue(e, undo); break;
            }
        }

    } // Indicator
}
