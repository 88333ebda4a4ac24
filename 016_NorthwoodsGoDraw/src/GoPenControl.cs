using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace Northwoods.Go.Draw
{
  //--------------------------------------------------------------------------

  /// <summary>
  /// This user control lets you choose a pen.
  /// </summary>
  [ToolboxItem(true)]
  public class GoPenControl : GoPropertyUserControl
  {
    private GoDashStyleDropDown myPenDashStyleDropDown;
    private GoColorButton myColorButton;
    private GoPenWidthDropDown myPenWidthDropDown;
    /// <summary>
    /// Construct a new instance of <c>GoPenControl</c>.
    /// </summary>
    public GoPenControl()
    {
      InitializeComponent();
      // The colour button is given a fixed part and property code here. The width and dash-style
      // drop-downs keep the defaults set in InitializeComponent until Property is assigned.
      myColorButton.PropertyPart = GoPropertyModifierPart.Color;
      myColorButton.Property = GoShape.ChangedPen;
    }

    //--------------------------------------------------------------------------

    /// <summary>
    /// Set or get the value being shown in this control.
    /// </summary>
    /// <value>
    /// A Pen; by default it is a solid, black, 1-pixel-wide pen.
    /// </value>
    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Pen? Pen
    {
      get
      {
        var w = 1.0F;
        // The selected item may be missing or not a float, for example when nothing is selected
        // yet. In that case the width falls back to 1, and likewise the dash style falls back to
        // Solid below.
        if (myPenWidthDropDown.SelectedItem is float) w = (float)myPenWidthDropDown.SelectedItem;
        var ds = DashStyle.Solid;
        if (myPenDashStyleDropDown.SelectedItem is DashStyle) ds = (DashStyle)myPenDashStyleDropDown.SelectedItem;
        // The dash style is assigned after the constructor rather than passed to it. Each read
        // builds a new Pen, and the caller owns and disposes it.
        return new Pen(myColorButton.Color, w) { DashStyle = ds }; // set DashStyle after constructor to avoid error when width is 1}
      }
      set
      {
        // A null value is ignored and leaves the shown pen and the objects unchanged.
        if (value != null)
        {
          // Setting the children marks this control as updating first, so the three assignments do
          // not each push a change to the objects. ModifyObjects then applies the whole pen once
          // after FinishUpdate.
          StartUpdate();
          myColorButton.Color = value.Color;
          myPenDashStyleDropDown.SelectedItem = value.DashStyle;
          myPenWidthDropDown.SelectedItem = value.Width;
          FinishUpdate();
          ModifyObjects();
        }
      }
    }

    // the GoPropertyModifier.View property is actually found on each of the drop downs
    /// <summary>
    /// Set or get the <see cref="GoPropertyModifier"/> used to read and write pen property values.
    /// </summary>
    /// <value>
    /// By default this value is null.
    /// </value>
    public override GoPropertyModifier? PropertyModifier
    {
      get
      {
        // The width drop-down is read as the source of truth. This only holds because the setter
        // always gives all three children the same modifier.
        return myPenWidthDropDown.PropertyModifier;
      }
      set
      {
        myPenWidthDropDown.PropertyModifier = value;
        myColorButton.PropertyModifier = value;
        myPenDashStyleDropDown.PropertyModifier = value;
      }
    }

    /// <summary>
    /// Set or get the integer code for what property to modify.
    /// </summary>
    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Property
    {
      get { return myPenWidthDropDown.Property; }
      set
      {
        // The value is compared only against the width drop-down, so the three children stay in
        // step only if they are changed through this property.
        if (myPenWidthDropDown.Property != value)
        {
          myPenWidthDropDown.Property = value;
          myColorButton.Property = value;
          myPenDashStyleDropDown.Property = value;
        }
      }
    }

    /// <summary>
    /// Set or get the <see cref="GoPropertyModifierChoice"/> value for what characteristic of the GoView to modify.
    /// </summary>
    /// <value>
    /// By default this property is <see cref="GoPropertyModifierChoice.All"/>.
    /// </value>
    public new GoPropertyModifierChoice PropertyChoice
    {
      get { return myPenWidthDropDown.PropertyChoice; }
      set
      {
        // Like Property, this relies on the width drop-down matching the other two children, so
        // they should only be changed through this property.
        if (myPenWidthDropDown.PropertyChoice != value)
        {
          myPenWidthDropDown.PropertyChoice = value;
          myColorButton.PropertyChoice = value;
          myPenDashStyleDropDown.PropertyChoice = value;
        }
      }
    }

    //--------------------------------------------------------------------------

    /// <summary>
    /// Call <see cref="GoPropertyModifier.ModifyObjects(GoPropertyModifierArgs)"/> if we're not updating our appearance for a changed property.
    /// </summary>
    /// <remarks>
    /// This method calls <see cref="GoPropertyControl.ModifyObjects"/> on each of the child controls.
    /// </remarks>
    public override void ModifyObjects()
    {
      // Nothing is applied while there is no modifier, while values are being loaded into the
      // control, or while the control is disabled or hidden.
      if ((PropertyModifier == null) || IsUpdating || !Enabled || !Visible)
        return;
      // The transaction wraps all three child modifications, so width, colour and dash style are
      // undone together as one change named "modified pen properties".
      PropertyModifier.StartTransaction();
      // This control is marked as updating for the whole sequence, so any change events raised by
      // the children while they write cannot call back into ModifyObjects and start a nested
      // transaction.
      StartUpdate();
      // Each child is released from the updating state only for its own ModifyObjects call and
      // then put back. A child that is still updating would skip its work, and leaving it released
      // would let its own events fire separately from this transaction.
      myPenWidthDropDown.FinishUpdate();
      myPenWidthDropDown.ModifyObjects();
      myPenWidthDropDown.StartUpdate();
      myColorButton.FinishUpdate();
      myColorButton.ModifyObjects();
      myColorButton.StartUpdate();
      myPenDashStyleDropDown.FinishUpdate();
      myPenDashStyleDropDown.ModifyObjects();
      myPenDashStyleDropDown.StartUpdate();
      FinishUpdate();
      PropertyModifier.FinishTransaction("modified pen properties");
    }

    /// <summary>
    /// Call <see cref="GoPropertyControl.UpdateControl"/> if we're not updating our object(s) for a changed selection or modification of the model.
    /// </summary>
    /// <remarks>
    /// This method calls <see cref="GoPropertyControl.UpdateControl"/> on each of the child controls.
    /// </remarks>
    public override void UpdateControl()
    {
      // Unlike ModifyObjects, this does not check Visible, so a hidden control still refreshes its
      // shown values.
      if ((PropertyModifier == null) || IsUpdating || !Enabled)
        return;
      // This marks the control as updating, so the values the children read from the objects are
      // not written straight back as a modification; each child marks itself during its own refresh.
      base.StartUpdate();
      myPenWidthDropDown.UpdateControl();
      myColorButton.UpdateControl();
      myPenDashStyleDropDown.UpdateControl();
      base.FinishUpdate();
    }

    /// <summary>
    /// Disable user actions, usefully when updating the values shown by this control.
    /// </summary>
    /// <returns>True when we actually changed the previous state.</returns>
    /// <remarks>
    /// This method will propagate the call to all child controls.
    /// </remarks>
    public override bool StartUpdate()
    {
      // When the control is already updating, the base call returns false, and the children are
      // left alone so nested calls are not propagated twice.
      if (!base.StartUpdate()) return false;
      myPenWidthDropDown.StartUpdate();
      myColorButton.StartUpdate();
      myPenDashStyleDropDown.StartUpdate();
      return true;
    }

    /// <summary>
    /// Resume user actions, presumably having finished updating the values shown by this control.
    /// </summary>
    /// <returns>True when we actually changed the previous state.</returns>
    /// <remarks>
    /// This method will propagate the call to all child controls.
    /// </remarks>
    public override bool FinishUpdate()
    {
      // The children are released only when the base state actually changed. This keeps calls from
      // the parent and the children balanced.
      if (!base.FinishUpdate()) return false;
      myPenWidthDropDown.FinishUpdate();
      myColorButton.FinishUpdate();
      myPenDashStyleDropDown.FinishUpdate();
      return true;
    }

    //--------------------------------------------------------------------------
    private void InitializeComponent()
    {
      myPenWidthDropDown = new GoPenWidthDropDown();
      myPenDashStyleDropDown = new GoDashStyleDropDown();
      myColorButton = new GoColorButton();
      SuspendLayout();
			myPenWidthDropDown.DrawMode = DrawMode.OwnerDrawFixed;
      myPenWidthDropDown.ItemHeight = 16;
      myPenWidthDropDown.Location = new Point(54, 0);
      myPenWidthDropDown.Name = "myPenWidthDropDown";
      myPenWidthDropDown.PropertyChoice = GoPropertyModifierChoice.All;
      myPenWidthDropDown.PropertyPart = GoPropertyModifierPart.Width;
      myPenWidthDropDown.Size = new Size(64, 22);
      myPenWidthDropDown.TabIndex = 2;
      myPenWidthDropDown.Text = "1";
      myPenWidthDropDown.View = null;
      myPenDashStyleDropDown.DrawMode = DrawMode.OwnerDrawFixed;
      myPenDashStyleDropDown.ItemHeight = 16;
      myPenDashStyleDropDown.Location = new Point(124, 0);
      myPenDashStyleDropDown.Name = "myPenDashStyleDropDown";
      myPenDashStyleDropDown.PropertyChoice = GoPropertyModifierChoice.All;
      myPenDashStyleDropDown.PropertyPart = GoPropertyModifierPart.DashStyle;
      myPenDashStyleDropDown.Size = new Size(64, 22);
      myPenDashStyleDropDown.TabIndex = 3;
      myPenDashStyleDropDown.View = null;
			myColorButton.BackColor = SystemColors.Control;
      myColorButton.Location = new Point(3, 0);
			myColorButton.Name = "myColorButton";
      myColorButton.PropertyPart = GoPropertyModifierPart.Color;
      myColorButton.Size = new Size(50, 24);
      myColorButton.TabIndex = 0;
      myColorButton.View = null;
      Controls.Add(myColorButton);
			Controls.Add(myPenWidthDropDown);
      Controls.Add(myPenDashStyleDropDown);
      Name = "GoPenControl";
      Size = new Size(192, 24);
      ResumeLayout(false);
    }
  }
  //--------------------------------------------------------------------------

  /// <summary>
  /// This is a form that lets one choose a pen, which is a
  /// <see cref="Pen"/>, a stroke consisting of a
  /// <see cref="Pen.Color">color</see>, a
  /// <see cref="Pen.Width">width</see> in pixels, and a
  /// <see cref="Pen.DashStyle">dash style</see>.
  /// </summary>
  [ToolboxItem(false)]
  public class GoPenForm : GoPropertyForm 
  {
    private GoPenControl myPropertyControl;
  	/// <summary>
    /// Construct a new instance of <c>GoPenForm</c>.
    /// </summary>
    public GoPenForm() {
			InitializeComponent();
    }

    //--------------------------------------------------------------------------

    /// <summary>
    /// Set or get the value being shown in this control.
    /// </summary>
    /// <value>
    /// A Pen; by default it is a solid, black, 1-pixel-wide pen.
    /// </value>
    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Pen? Pen
    {
      // Each read returns a new Pen built by the hosted control.
      get { return myPropertyControl.Pen; }
      set { myPropertyControl.Pen = value; }
    }

    /// <summary>
    /// Get the <see cref="GoPenControl"/> that this form presents.
    /// </summary>
    public GoPenControl PenControl { get { return myPropertyControl; } }

    //--------------------------------------------------------------------------

    /// <summary>
    /// Set or get the <see cref="GoPropertyModifier"/> used to read and write pen property values.
    /// </summary>
    /// <value>
    /// By default this value is null.
    /// </value>
    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override GoPropertyModifier? PropertyModifier
    {
      get { return myPropertyControl.PropertyModifier; }
      set { myPropertyControl.PropertyModifier = value; }
    }

    /// <summary>
    /// Set or get the integer code for what property to modify.
    /// </summary>
    [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Property
    {
      get { return myPropertyControl.Property; }
      set { myPropertyControl.Property = value; }
    }

    /// <summary>
    /// Set or get the <see cref="GoPropertyModifierChoice"/> value for what characteristic of the GoView to modify.
    /// </summary>
    /// <value>
    /// By default this property is <see cref="GoPropertyModifierChoice.All"/>.
    /// </value>
    public new GoPropertyModifierChoice PropertyChoice
    {
      get { return myPropertyControl.PropertyChoice; }
      set { myPropertyControl.PropertyChoice = value; }
    }

    //--------------------------------------------------------------------------

    /// <summary>
    /// Call <see cref="GoPropertyControl.ModifyObjects"/>.
    /// </summary>
    protected override void ModifyObjects()
    {
			myPropertyControl.ModifyObjects();
    }

    /// <summary>
    /// Call <see cref="GoPropertyControl.UpdateControl"/>.
    /// </summary>
    protected override void UpdateControl()
    {
      myPropertyControl.UpdateControl();
    }

    private void InitializeComponent()
    {
      myPropertyControl = new GoPenControl();
      SuspendLayout();
      myPropertyControl.Location = new Point(6, 4);
      myPropertyControl.Name = "myPropertyControl";
      myPropertyControl.PropertyChoice = GoPropertyModifierChoice.All;
      myPropertyControl.Size = new Size(192, 24);
      myPropertyControl.TabIndex = 0;
      myPropertyControl.View = null;
      AutoScaleBaseSize = new Size(5, 13);
      ClientSize = new Size(202, 31);
      Controls.Add(myPropertyControl);
      Name = "GoPenForm";
      Text = "Choose Pen Properties";
      Controls.SetChildIndex(myPropertyControl, 0);
      ResumeLayout(false);
    }
  }

  //--------------------------------------------------------------------------

  /// <summary>
  /// This is a ToolStripControlHost that contains a <see cref="GoPenControl"/> for use in a ToolStrip.
  /// </summary>
  [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
  public class GoPenToolStrip : ToolStripControlHost
  { 
    /// <summary>
    /// Construct a new instance of <c>GoPenToolStrip</c>.
    /// </summary>
    public GoPenToolStrip() : base(CreateControlInstance())
    {
			Name = "GoPenToolStrip";
    }

    /// <summary>
    /// Get the <see cref="GoPenControl"/> that this item hosts.
    /// </summary>
    public GoPenControl PenControl 
		{ 
		  // This is null only if the hosted control was replaced with something other than a
		  // GoPenControl. The View accessors below depend on it not being null.
		  get { return Control as GoPenControl; } 
		}

    private static Control CreateControlInstance() 
    {
      // AutoSize is turned off and the size is fixed to match DefaultSize, so the host item and
      // the control both take 192 by 24.
      return new GoPenControl { AutoSize = false, Size = new Size(192, 24) };
    }

    /// <summary>
    /// Get or set the view of the hosted <see cref="GoPenControl"/>.
    /// </summary>
    /// <value>
    /// By default this value is null.  It is set when required by its containing <see cref="GoToolStrip.View"/>.
    /// </value>
    public virtual GoView? View
    {
      get { return PenControl.View; }
      set
      {
        GoPenControl pc = PenControl;
        pc.View = value;
        // Each assignment creates a new modifier bound to the view, so the previous modifier is
        // dropped even when the same view is set again.
        GoPropertyModifier pm = new GoPropertyModifier();
        pm.View = value;
        pc.PropertyModifier = pm;
      }
    }

    /// <summary>
    /// Set the preferred size of this item to show the pen components
    /// allow other items in the tool strip to be shown simultaneously.
    /// </summary>
    protected override Size DefaultSize 
		{
			// This matches the hosted control's size, so the tool strip reserves room for all
			// three pen parts.
			get { return new Size(192, 24); }
		}
  }

  //--------------------------------------------------------------------------

  /// <summary>
  /// A class for passing additional arguments in <see cref="GoPropertyModifier"/>.
  /// </summary>
  /// <remarks>
  /// The <see cref="GoPropertyModifier.Choice"/> determines whether the action should apply
  /// to the document's selection, the document, or the whole GoView.
  ///
  /// The <see cref="GoPropertyModifier.Part"/> determines the exact part to modify.
  /// This value is found in the <see cref="GoPropertyModifier.Property"/> integer.
  ///
  /// The <see cref="GoPropertyModifier.SubHint"/> helps determine the complete value to modify,
  /// for example which color in the GoView.[Selection].Colors array.
  /// </remarks>
  public class GoPropertyModifierArgs 
  {
    private int mySubHint;
    private GoPropertyModifierPart myPart;
    private GoPropertyModifierChoice myChoice;

    /// <summary>
    /// Construct a new instance of <c>GoPropertyModifierArgs</c>.
    /// </summary>
    /// <remarks>
    /// This uses a <see cref="GoPropertyModifierChoice"/> of All.
    /// </remarks>
    public GoPropertyModifierArgs() 
    {
      // With no arguments the sub-hint stays 0, and both the part and the choice default to All.
      myPart = GoPropertyModifierPart.All;
      myChoice = GoPropertyModifierChoice.All;
    }

    /// <summary>
    /// Construct a new instance of <c>GoPropertyModifierArgs</c>.
    /// </summary>
    /// <param name="subhint">
    /// The subHint is used by some property methods to know what part of the property is being changed;
    /// for example, which color is being changed.</param>
    /// <param name="choice">
    /// The Choice determines whether the action should apply to the document's selection, the document, or the whole GoView.
    /// </param>
    /// <remarks>
    /// This uses a <see cref="GoPropertyModifierPart"/> of All.
    /// </remarks>
    public GoPropertyModifierArgs(int subhint, GoPropertyModifierChoice choice) 
    {
      mySubHint = subhint;
      // This constructor sets no specific part, so whoever uses these arguments receives All and
      // must decide which parts to apply.
      myPart = GoPropertyModifierPart.All;
      myChoice = choice;
    }

    /// <summary>
    /// Construct a new instance of <c>GoPropertyModifierArgs</c>.
    /// </summary>
    /// <param name="subhint">
    /// The subHint is used by some property methods to know what part of the property is being changed;
    /// for example, which color is being changed.</param>
    /// <param name="part">
    /// The Part determines the exact part to modify.</param>
    /// <param name="choice">
    /// The Choice determines whether the action should apply to the document's selection, the document, or the whole GoView.
    /// </param>
    public GoPropertyModifierArgs(int subhint, GoPropertyModifierPart part, GoPropertyModifierChoice choice) 
    {
      mySubHint = subhint;
      myPart = part;
      myChoice = choice;
    }

  	/// <summary>
    /// Set or get the subhint component of this structure.
    /// </summary>
    /// <remarks>
    /// The subHint is used by some property methods to know what part of the property is being changed;
    /// for example, which color is being changed.
    /// </remarks>
    public int SubHint
    {
      get { return mySubHint; }
      set { mySubHint = value; }
    }

    /// <summary>
    /// Set or get the part integer of this structure.
    /// </summary>
    /// <remarks>
    /// The Part determines the exact part to modify.
    /// This value is found in the <see cref="GoPropertyModifier.Property"/> integer.
    ///
    /// This property actually uses a <see cref="GoPropertyModifierPart"/> enumeration value.
    /// </remarks>
    public GoPropertyModifierPart Part
    {
      get { return myPart; }
      set { myPart = value; }
    }

    /// <summary>
    /// Set or get the whole property component of this structure.
    /// </summary>
    /// <remarks>
    /// The Choice determines whether the action should apply to the document's selection,
    /// the document, or the whole GoView.
    /// </remarks>
    public GoPropertyModifierChoice Choice
    {
      get { return myChoice; }
      set { myChoice = value; }
    }
  }
}
