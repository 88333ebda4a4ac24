using Northwoods.GoWeb;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.GoWeb.Instruments
{
  /// <summary>
  /// A group of a background, a caption, a graduated scale and an indicator whose fields are kept
  /// in step with the children by Remove, CopyChildren and the undo handler.
  /// </summary>
  [Serializable]
  public class Meter : GoGroup
  {
    public Meter()
      : base()
    {
      // While Initializing is true LayoutChildren returns at once, so adding the parts does not
      // lay them out one by one; the single call after the flag is cleared sizes them all.
      Initializing = true;

      myBack = CreateBackground();
      myLabel = CreateLabel();
      myScale = CreateScale();
      myIndicator = CreateIndicator();

      // Children are added back to front: background, label, scale, indicator; the property
      // setters keep this order with InsertBefore and InsertAfter.
      Add(myBack);
      Add(myLabel);
      Add(myScale);
      Add(myIndicator);

      // CreateIndicator and CreateScale return null here, so a subclass that overrides only one of
      // them still gets a Meter that builds.
      if (myIndicator != null)
        myIndicator.Scale = Scale;

      Initializing = false;
      LayoutChildren(null);
    }

    private GoObject myBack;
    private GoText myLabel;
    private Indicator myIndicator;
    private GraduatedScale myScale;

    // Support common properties dealing with size, shape, color, shadow, etc.

    // When selecting a Meter, make sure all of the resize handles pertain to the Background

    public override GoObject SelectionObject
    {
      get
      {
        if (Background != null)
          return Background;
        return this;
      }
    }

    // If the Background is not null, delegate to it.
    public override Boolean Shadowed
    {
      get
      {
        // SelectionObject is the Background when one exists, so this flag and the ones below are
        // read from and written to the Background, not the group.
        if (SelectionObject != this)
          return SelectionObject.Shadowed;
        return base.Shadowed;
      }
      set
      {
        if (SelectionObject != this)
          SelectionObject.Shadowed = value;
        else
          base.Shadowed = value;
      }
    }

    // If the Background is not null, delegate to it.
    public override Boolean Resizable
    {
      get
      {
        if (SelectionObject != this)
          return SelectionObject.Resizable;
        return base.Resizable;
      }
      set
      {
        if (SelectionObject != this)
          SelectionObject.Resizable = value;
        else
          base.Resizable = value;
      }
    }

    // If the Background is not null, delegate to it.
    public override Boolean Reshapable
    {
      get
      {
        if (SelectionObject != this)
          return SelectionObject.Reshapable;
        return base.Reshapable;
      }
      set
      {
        if (SelectionObject != this)
          SelectionObject.Reshapable = value;
        else
          base.Reshapable = value;
      }
    }

    // If the Background is not null, delegate to it.
    public override Boolean ResizesRealtime
    {
      get
      {
        if (SelectionObject != this)
          return SelectionObject.ResizesRealtime;
        return base.ResizesRealtime;
      }
      set
      {
        if (SelectionObject != this)
          SelectionObject.ResizesRealtime = value;
        else
          base.ResizesRealtime = value;
      }
    }

    // Properties

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public virtual GraduatedScale Scale
    {
      get
      {
        return myScale;
      }
      set
      {
        GraduatedScale oldScale = myScale;
        // Remove runs before myScale is replaced; it clears myScale only when the object passed is
        // still the current scale.
        if (oldScale != value)
        {
          if (oldScale != null) Remove(oldScale);
          myScale = value;
          if (value != null)
            InsertAfter(Label, value);
          Changed(ChangedScale, 0, oldScale, NullRect, 0, value, NullRect);

          // The indicator draws against the scale, so a new scale, or null, is passed on to it at
          // once.
          if (this.Indicator != null)
            this.Indicator.Scale = value;
        }
      }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public virtual Indicator Indicator
    {
      get
      {
        return myIndicator;
      }
      set
      {
        Indicator oldIndicator = myIndicator;
        if (oldIndicator != value)
        {
          if (oldIndicator != null) Remove(oldIndicator);
          myIndicator = value;
          if (value != null)
            InsertAfter(Scale, value);
          Changed(ChangedIndicator, 0, oldIndicator, NullRect, 0, value, NullRect);

          // A new indicator with no scale inherits the old one's, or else the Meter's, so it keeps
          // its link to the current scale.
          if (oldIndicator != null && value != null)
          {
            if (oldIndicator.Scale != null && value.Scale == null)
              value.Scale = oldIndicator.Scale;
          }
          else if (value != null && value.Scale == null)
            value.Scale = Scale;
        }
      }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public virtual GoObject Background
    {
      get
      {
        return myBack;
      }
      set
      {
        GoObject oldBack = myBack;
        if (oldBack != value)
        {
          // Shared by the Label setter: myBack is still the old object here, and Remove then sets
          // myBack to null before the new value is stored.
          if (oldBack != null) Remove(myBack);
          myBack = value;
          if (value != null)
            InsertBefore(First, value);
          Changed(ChangedBackground, 0, oldBack, NullRect, 0, value, NullRect);

          // The selection flags live on the Background, so they move to the replacement; otherwise
          // the Meter would seem to change its Resizable or Shadowed state.
          if (oldBack != null && value != null)
          {
            // transfer these properties
            value.Shadowed = oldBack.Shadowed;
            value.Resizable = oldBack.Resizable;
            value.Reshapable = oldBack.Reshapable;
            value.ResizesRealtime = oldBack.ResizesRealtime;
          }
        }
      }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public virtual GoText Label
    {
      get
      {
        return myLabel;
      }
      set
      {
        GoText oldLabel = myLabel;
        if (oldLabel != value)
        {
          if (oldLabel != null) Remove(myLabel);
          myLabel = value;
          if (value != null) 
            InsertAfter(Background, value);
          Changed(ChangedLabel, 0, oldLabel, NullRect, 0, value, NullRect);
        }
      }
    }

    // Support programmatic creation of parts

    // This method is only called by the constructor.
    protected virtual GoObject CreateBackground()
    {
      GoRectangle r = new GoRectangle();
      // Selectable is false so that the Label can be selected without the Background.
      r.Selectable = false;  // so can have Label selected and not Background
      r.Brush = new SolidBrush(Color.LightGray);
      r.ResizesRealtime = true;
      return r;
    }

    // This method is only called by the constructor.
    protected virtual GoText CreateLabel()
    {
      GoText t = new GoText();
      t.Selectable = false;  // so can have scale or indicator selected and not Label
      String s = this.GetType().ToString();
      // The caption defaults to the type name with its namespace cut off, for example
      // "Northwoods.GoWeb.Instruments.Meter" becomes "Meter"; with no dot, LastIndexOf gives -1
      // and nothing is removed.
      t.Text = s.Remove(0, s.LastIndexOf(".") + 1);
      return t;
    }

    // This method is only called by the constructor.  Override it to create an alternative Scale.
    protected virtual GraduatedScale CreateScale()
    {
      return null;
    }
    
    // This method is only called by the constructor.  Override it to create an alternative Indicator.
    protected virtual Indicator CreateIndicator()
    {
      return null;
    }

    // Customize copying a Meter

    // Copy my Background, Label, Scale and Indicator objects
    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
    {
      // The base copies the children into env, so each lookup below gives the copy of a part, and
      // the copied indicator is then tied to the copied scale, not the source scale.
      base.CopyChildren(newgroup, env);
      Meter newmeter = ((Meter)(newgroup));
      newmeter.myBack = (GoObject)env[myBack];
      newmeter.myLabel = (GoText)env[myLabel];
      newmeter.myScale = (GraduatedScale)env[myScale];
      newmeter.myIndicator = (Indicator)env[myIndicator];

      if (newmeter.myIndicator != null)
        newmeter.myIndicator.Scale = newmeter.myScale;
    }

    // Setting a member variable when the child is removed

    public override Boolean Remove(GoObject obj)
    {
      // Clearing the matching field keeps the part properties from pointing at an object that is
      // no longer a child.
      Boolean result = base.Remove(obj);
      if (obj == myBack)
        myBack = null;
      else if (obj == myLabel)
        myLabel = null;
      else if (obj == myScale)
        myScale = null;
      else if (obj == myIndicator)
        myIndicator = null;
      return result;
    }

    // Layout method.  The parts positions are kept in synch with the main object.

    public override void LayoutChildren(GoObject childchanged)
    {
      // Guard for the constructor; see the Initializing flag there.
      if (Initializing) return;  // only let user do initial Background setup, not parts

      if (Background != null)
      {
        // Only a full layout, with childchanged null, resizes the Background to the group; a
        // change that comes from the Background itself keeps its size.
        if (childchanged == null)
          Background.Bounds = Bounds;

        // Make the scale be smaller to accomodate margins and make the Label relative to the 
        // background's shape, not the whole of the Meter.
        if (childchanged == null || childchanged == Background)
        {
          SizeF top = TopLeftMargin;
          SizeF bot = BottomRightMargin;
          RectangleF r = Background.Bounds;
          // A margin is applied on an axis only when it leaves a positive size. With Width 100 and
          // 10+10 margins the scale gets X+10 and Width 80; with Width 15 the full width is kept.
          if (r.Width > top.Width + bot.Width)
          {
            r.X += top.Width;
            r.Width -= (top.Width + bot.Width);
          }
          if (r.Height > top.Height + bot.Height)
          {
            r.Y += top.Height;
            r.Height -= (top.Height + bot.Height);
          }

          if (Scale != null)
            Scale.Bounds = r;

          if (this.Indicator != null)
            this.Indicator.Bounds = r;

          if (Label != null)
            Label.SetSpotLocation(LabelRelativeSpot, Background, LabelSpot);
        }
      }
    }

    // properties dealing with orientation and margins

    private Orientation myOrientation;

    public virtual Orientation Orientation
    {
      get { return myOrientation; }
      set
      {
        Orientation old = myOrientation;
        if (old != value)
        {
          myOrientation = value;
          Changed(ChangedOrientation, (Int32)old, null, NullRect, (Int32)value, null, NullRect);
          LayoutChildren(null);
        }
      }
    }

    private SizeF myTopLeftMargin = new SizeF(10, 10);

    public virtual SizeF TopLeftMargin
    {
      get { return myTopLeftMargin; }
      set
      {
        SizeF old = myTopLeftMargin;
        if (old != value)
        {
          myTopLeftMargin = value;
          // Sizes are sent through MakeRect because the change record holds rectangles, and
          // ChangeValue reads them back with GetSize.
          Changed(ChangedTopLeftMargin, 0, null, MakeRect(old), 0, null, MakeRect(value));
          LayoutChildren(null);
        }
      }
    }

    private SizeF myBottomRightMargin = new SizeF(10, 10);

    public virtual SizeF BottomRightMargin
    {
      get { return myBottomRightMargin; }
      set
      {
        SizeF old = myBottomRightMargin;
        if (old != value)
        {
          myBottomRightMargin = value;
          Changed(ChangedBottomRightMargin, 0, null, MakeRect(old), 0, null, MakeRect(value));
          LayoutChildren(null);
        }
      }
    }

    // properties dealing with location and spot of label

    private Int32 myLabelSpot = GoObject.MiddleBottom;
    public virtual Int32 LabelSpot
    {
      get { return myLabelSpot; }
      set
      {
        Int32 old = myLabelSpot;
        if (old != value)
        {
          myLabelSpot = value;
          Changed(ChangedLabelSpot, old, null, NullRect, value, null, NullRect);
          // Only the caption moves when a spot changes, so LayoutChildren is given the Background and
          // skips resizing the Background.
          LayoutChildren(Background);
        }
      }
    }

    private Int32 myLabelRelativeSpot = GoObject.MiddleBottom;
    public virtual Int32 LabelRelativeSpot
    {
      get { return myLabelRelativeSpot; }
      set
      {
        Int32 old = myLabelRelativeSpot;
        if (old != value)
        {
          myLabelRelativeSpot = value;
          Changed(ChangedLabelRelativeSpot, old, null, NullRect, value, null, NullRect);
          LayoutChildren(Background);
        }
      }
    }

    // The value-related methods and properties are mostly delegated to the Scale and Indicator objects.

    // The Scale and Indicator properties and methods:

    public Double Minimum
    {
      // These pass straight to Scale or Indicator and do not check for null, so they throw when
      // that part is missing.
      get { return Scale.Minimum; }
      set { Scale.Minimum = value; }
    }

    public Double Maximum
    {
      get { return Scale.Maximum; }
      set { Scale.Maximum = value; }
    }

    public Double TickUnit
    {
      get { return Scale.TickUnit; }
      set { Scale.TickUnit = value; }
    }

    public Double TickBase
    {
      get { return Scale.TickBase; }
      set { Scale.TickBase = value; }
    }

    public Color TickColor
    {
      get { return Scale.TickColor; }
      set { Scale.TickColor = value; }
    }

    public Single TickWidth
    {
      get { return Scale.TickWidth; }
      set { Scale.TickWidth = value; }
    }

    public Single TickLengthLeft
    {
      get { return Scale.TickLengthLeft; }
      set { Scale.TickLengthLeft = value; }
    }

    public Single TickLengthRight
    {
      get { return Scale.TickLengthRight; }
      set { Scale.TickLengthRight = value; }
    }

    public Int32 TickMajorFrequency
    {
      get { return Scale.TickMajorFrequency; }
      set { Scale.TickMajorFrequency = value; }
    }

    public Single TickMajorWidth
    {
      get { return Scale.TickMajorWidth; }
      set { Scale.TickMajorWidth = value; }
    }

    public Single TickMajorLengthRatio
    {
      get { return Scale.TickMajorLengthRatio; }
      set { Scale.TickMajorLengthRatio = value; }
    }

    public Boolean TickLabels
    {
      get { return Scale.TickLabels; }
      set { Scale.TickLabels = value; }
    }

    public GraduatedScaleLabelStyle ScaleLabelStyle
    {
      get { return Scale.LabelStyle; }
      set { Scale.LabelStyle = value; }
    }

    public Int32 ScaleLabelFrequency
    {
      get { return Scale.LabelFrequency; }
      set { Scale.LabelFrequency = value; }
    }

    public Single ScaleLabelDistance
    {
      get { return Scale.LabelDistance; }
      set { Scale.LabelDistance = value; }
    }

    public String ScaleLabelFormat
    {
      get { return Scale.LabelFormat; }
      set { Scale.LabelFormat = value; }
    }

    public GoText ScaleLabelTemplate
    {
      get { return Scale.LabelTemplate; }
      set { Scale.LabelTemplate = value; }
    }

    public IList ScaleLabelChoices
    {
      get { return Scale.LabelChoices; }
      set { Scale.LabelChoices = value; }
    }

    public Double Value
    {
      get { return Indicator.Value; }
      set { Indicator.Value = value; }
    }

    public Boolean Controllable
    {
      get { return Indicator.ActionEnabled; }
      set { Indicator.ActionEnabled = value; }
    }

    public Boolean Quantized
    {
      get { return Indicator.Quantized; }
      set { Indicator.Quantized = value; }
    }

    public Double QuantizeBase
    {
      get { return Indicator.QuantizeBase; }
      set { Indicator.QuantizeBase = value; }
    }

    public Double QuantizeUnit
    {
      get { return Indicator.QuantizeUnit; }
      set { Indicator.QuantizeUnit = value; }
    }

    // Support undo/redo of changes in the object.
    public override void ChangeValue(GoChangedEventArgs e, Boolean undo)
    {
      // Each case assigns through the public setter, so the change is laid out and recorded again
      // in the same way as a user edit.
      switch (e.SubHint)
      {
        case ChangedBackground:
          Background = (GoObject)e.GetValue(undo);
          return;
        case ChangedLabel:
          Label = (GoText)e.GetValue(undo);
          return;
        case ChangedScale:
          Scale = (GraduatedScale)e.GetValue(undo);
          return;
        case ChangedIndicator:
          Indicator = (Indicator)e.GetValue(undo);
          return;
        case ChangedTopLeftMargin:
          TopLeftMargin = e.GetSize(undo);
          return;
        case ChangedBottomRightMargin:
          BottomRightMargin = e.GetSize(undo);
          return;
        case ChangedOrientation:
          Orientation = (Orientation)e.GetInt(undo);
          return;
        case ChangedLabelSpot:
          LabelSpot = e.GetInt(undo);
          return;
        case ChangedLabelRelativeSpot:
          LabelRelativeSpot = e.GetInt(undo);
          return;
        default:
          base.ChangeValue(e, undo);
          return;
      }
    }

    // The "constants" for notifications
    public const Int32 ChangedBackground = 14001;
    /// <summary>
    /// SubHint codes run 14001 to 14009; MultipleIndicatorMeter uses 14101 and up, so the ranges
    /// must not overlap.
    /// </summary>
    public const Int32 ChangedLabel = 14002;
    public const Int32 ChangedIndicator = 14003;
    public const Int32 ChangedScale = 14004;
    public const Int32 ChangedTopLeftMargin = 14005;
    public const Int32 ChangedBottomRightMargin = 14006;

    public const Int32 ChangedOrientation = 14007;
    public const Int32 ChangedLabelSpot = 14008;
    public const Int32 ChangedLabelRelativeSpot = 14009;
  } // end of Meter class
} // end of Northwoods.GoWeb.Instruments namespace
