/*
 * Edits the text properties of the selected objects through one shared GoPropertyModifier.
 * GoTextControl combines five child editors (font, size, alignment, style toggles and color) and
 * passes one modifier and one PropertyChoice down to all of them. GoTextForm shows that control in
 * a pop-up form, and GoTextToolStrip hosts it in a toolstrip. Edits flow one way: a child's
 * property setter calls ModifyObjects, which pushes values out through ModifyProperty. Refreshes
 * flow the other way: UpdateControl reads values back through FindProperty and the same setters,
 * and the IsUpdating flag stops those setters from writing the values straight back.
 */
using Northwoods.Go;

using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.VisualStyles;

namespace Northwoods.Go.Draw {
// Sets the font, size, alignment, and color of the text in selected objects.
// It works on either GoText objects or GoTextTemplate objects.
// This control is designed to be usable in a docking tool window, a pop-up window,
// a tab page of a tool window, a control in a pop-up window, or some other usage.
// That is why this is a UserControl.
[ToolboxItem(true)]
public class GoTextControl : GoPropertyUserControl
{
  /// <summary>
  /// Each child edits its own property through the shared modifier, and this control only
  /// coordinates them.
  /// </summary>
  private GoFontSizeDropDown mySizeList;
  private GoFontDropDown myFontList;

  private GoTextAlignmentControl myAlignment;
  private GoTextStyleControl myBasicAttributes;
  private GoColorButton myColorButton;

  public GoTextControl()
  {
    InitializeComponent();

    // Tells these two generic child editors which property they edit; the font, size and style
    // children get no such assignment here.
    myAlignment.Property = GoText.ChangedAlignment;
    myColorButton.Property = GoText.ChangedTextColor;
  }

  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public override GoPropertyModifier PropertyModifier
  {
    // Any one child can answer the getter, because the setter below always gives all five the same
    // modifier.
    get { return myBasicAttributes.PropertyModifier; }  // all of the child property controls update in synch
    set
    {
      myFontList.PropertyModifier = value;
      mySizeList.PropertyModifier = value;
      myAlignment.PropertyModifier = value;
      myBasicAttributes.PropertyModifier = value;
      myColorButton.PropertyModifier = value;
    }
  }

  public GoPropertyModifierChoice PropertyChoice
  {
    get { return myBasicAttributes.PropertyChoice; }
    set
    {
      // Only myBasicAttributes is checked as the representative, since the setter keeps all five
      // children equal; an unchanged value skips five redundant refreshes.
      if (myBasicAttributes.PropertyChoice != value)
      {
        myFontList.PropertyChoice = value;
        mySizeList.PropertyChoice = value;
        myAlignment.PropertyChoice = value;
        myBasicAttributes.PropertyChoice = value;
        myColorButton.PropertyChoice = value;
      }
    }
  }

  // methods

  public override void ModifyObjects()
  {
    // No modifier, a refresh already in progress, or a hidden or disabled control all make this a
    // no-op. The IsUpdating check is what stops UpdateControl's setter calls from looping back
    // into a write.
    GoPropertyModifier m = PropertyModifier;
    if (m == null) return;
    if (IsUpdating) return;
    if (!Enabled || !Visible) return;

    // The outer transaction groups every child's change under the single name given at the end,
    // even though each child opens its own transaction as well.
    m.StartTransaction();
    StartUpdate();

    // These go in order of easiest to hardest...
    // really, setting the font size needs to come before setting the alignment,
    // in case the alignment causes the text's width to need to be different

    myFontList.FinishUpdate();  // so final font shown is of last selected font
    // StartUpdate above marked every child as updating. Each child is unmarked just long enough to
    // run its ModifyObjects and is then marked again, so only one child writes at a time and the
    // others ignore any change notices that result.
    myFontList.ModifyObjects();
    myFontList.StartUpdate();

    mySizeList.FinishUpdate();  // so last of various input text is shown
    mySizeList.ModifyObjects();
    mySizeList.StartUpdate();

    myAlignment.FinishUpdate();  // so clicking on one alignment deselects all the others
    myAlignment.ModifyObjects();
    myAlignment.StartUpdate();

    myBasicAttributes.FinishUpdate();  // so all checkboxes are synched up
    myBasicAttributes.ModifyObjects();
    myBasicAttributes.StartUpdate();

    myColorButton.FinishUpdate();  // so selecting a color also sets the text color under the button
    myColorButton.ModifyObjects();
    myColorButton.StartUpdate();

    // Clears the updating mark from this control and, through the override below, from all five
    // children.
    FinishUpdate();

    m.FinishTransaction("modified text properties");
  }

  public override void UpdateControl()
  {
    // Unlike ModifyObjects, this does not check Visible, so a hidden control still refreshes its
    // values.
    if (PropertyModifier == null || IsUpdating || !Enabled) return;

    base.StartUpdate();

    // Children refresh while this control is marked as updating, and each child marks itself during
    // its own refresh. Any setter that calls ModifyObjects during the refresh therefore returns early and does not write back.
    myFontList.UpdateControl();
    mySizeList.UpdateControl();
    myAlignment.UpdateControl();
    myBasicAttributes.UpdateControl();
    myColorButton.UpdateControl();

    base.FinishUpdate();
  }

  /// <summary>
  /// When the base call returns false, the children are left untouched and false is passed back to
  /// the caller.
  /// </summary>
  public override bool StartUpdate()
  {
    if (!base.StartUpdate()) return false;

    myFontList.StartUpdate();
    mySizeList.StartUpdate();
    myAlignment.StartUpdate();
    myBasicAttributes.StartUpdate();
    myColorButton.StartUpdate();

    return true;
  }

  public override bool FinishUpdate()
  {
    // Mirrors StartUpdate: the children are cleared only if this control's own base FinishUpdate
    // succeeds.
    if (!base.FinishUpdate()) return false;

    myFontList.FinishUpdate();
    mySizeList.FinishUpdate();
    myAlignment.FinishUpdate();
    myBasicAttributes.FinishUpdate();
    myColorButton.FinishUpdate();

    return true;
  }

  // this is how to design and maintain this control
  private void InitializeComponent()
  {
    this.myColorButton = new Northwoods.Go.Draw.GoColorButton();
    this.myAlignment = new Northwoods.Go.Draw.GoTextAlignmentControl();
    this.myFontList = new Northwoods.Go.Draw.GoFontDropDown();
    this.mySizeList = new Northwoods.Go.Draw.GoFontSizeDropDown();
    this.myBasicAttributes = new Northwoods.Go.Draw.GoTextStyleControl();
    this.SuspendLayout();
    //
    // myColorButton
    //
    this.myColorButton.BackColor = System.Drawing.SystemColors.Control;
    this.myColorButton.Color = System.Drawing.Color.Black;
    this.myColorButton.Location = new System.Drawing.Point(144, 24);
    this.myColorButton.Name = "myColorButton";
    this.myColorButton.PropertyChoice = GoPropertyModifierChoice.All;
    this.myColorButton.PropertyPart = GoPropertyModifierPart.All;
    this.myColorButton.Size = new System.Drawing.Size(50, 24);
    this.myColorButton.TabIndex = 2;
    this.myColorButton.View = null;
    //
    // myAlignment
    //
    this.myAlignment.Alignment = 0;
    this.myAlignment.Location = new System.Drawing.Point(192, 24);
    this.myAlignment.Name = "myAlignment";
    this.myAlignment.PropertyChoice = GoPropertyModifierChoice.All;
    this.myAlignment.Size = new System.Drawing.Size(72, 24);
    this.myAlignment.TabIndex = 4;
    this.myAlignment.View = null;
    //
    // myFontList
    //
    this.myFontList.DisplayMember = "Name";
    this.myFontList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
    this.myFontList.ItemHeight = 18;
    this.myFontList.Location = new System.Drawing.Point(0, 0);
    this.myFontList.Name = "myFontList";
    this.myFontList.PropertyChoice = GoPropertyModifierChoice.All;
    this.myFontList.PropertyPart = GoPropertyModifierPart.All;
    this.myFontList.Size = new System.Drawing.Size(205, 24);
    this.myFontList.Styled = true;
    this.myFontList.TabIndex = 0;
    this.myFontList.View = null;
    //
    // mySizeList
    //
    this.mySizeList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
    this.mySizeList.ItemHeight = 18;
    this.mySizeList.Location = new System.Drawing.Point(208, 0);
    this.mySizeList.Name = "mySizeList";
    this.mySizeList.PropertyChoice = GoPropertyModifierChoice.All;
    this.mySizeList.PropertyPart = GoPropertyModifierPart.All;
    this.mySizeList.Size = new System.Drawing.Size(54, 24);
    this.mySizeList.TabIndex = 1;
    this.mySizeList.View = null;
    //
    // myBasicAttributes
    //
    this.myBasicAttributes.Bold = false;
    this.myBasicAttributes.Italic = false;
    this.myBasicAttributes.Location = new System.Drawing.Point(0, 24);
    this.myBasicAttributes.Multiline = false;
    this.myBasicAttributes.Name = "myBasicAttributes";
    this.myBasicAttributes.PropertyChoice = GoPropertyModifierChoice.All;
    this.myBasicAttributes.Size = new System.Drawing.Size(144, 24);
    this.myBasicAttributes.StrikeThrough = false;
    this.myBasicAttributes.TabIndex = 5;
    this.myBasicAttributes.Underline = false;
    this.myBasicAttributes.View = null;
    this.myBasicAttributes.Wrapping = false;
    //
    // GoTextControl
    //
    this.Controls.Add(this.myBasicAttributes);
    this.Controls.Add(this.myAlignment);
    this.Controls.Add(this.myFontList);
    this.Controls.Add(this.mySizeList);
    this.Controls.Add(this.myColorButton);
    this.Name = "GoTextControl";
    this.Size = new System.Drawing.Size(264, 48);
    this.ResumeLayout(false);
  }
}  // end GoTextControl

// Sets the font, size, alignment, and color of the text in selected objects in a separate pop-up window.
[ToolboxItem(false)]
public class GoTextForm : GoPropertyForm
{
  /// <summary>
  /// Holds the single hosted GoTextControl; every override below forwards to it.
  /// </summary>
  private GoTextControl myPropertyControl;

  public GoTextForm()
  {
    InitializeComponent();
  }

  public GoTextControl TextControl
  {
    get { return myPropertyControl; }
  }

  /// <summary>
  /// Both the getter and the setter go straight to the hosted control, so the form keeps no
  /// modifier of its own.
  /// </summary>
  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public override GoPropertyModifier PropertyModifier
  {
    get { return myPropertyControl.PropertyModifier; }
    set { myPropertyControl.PropertyModifier = value; }
  }

  public GoPropertyModifierChoice PropertyChoice
  {
    get { return myPropertyControl.PropertyChoice; }
    set { myPropertyControl.PropertyChoice = value; }
  }

  /// <summary>
  /// The form adds no logic: writing to the objects and refreshing from them are both done entirely
  /// by the hosted control.
  /// </summary>
  protected override void ModifyObjects()
  {
    myPropertyControl.ModifyObjects();
  }
  protected override void UpdateControl()
  {
    myPropertyControl.UpdateControl();
  }

  private void InitializeComponent()
  {
    this.myPropertyControl = new Northwoods.Go.Draw.GoTextControl();
    this.SuspendLayout();
    //
    // myPropertyControl
    //
    this.myPropertyControl.Location = new System.Drawing.Point(2, 2);
    this.myPropertyControl.Name = "myPropertyControl";
    this.myPropertyControl.Size = new System.Drawing.Size(272, 50);
    this.myPropertyControl.TabIndex = 0;
    //
    // GoTextForm
    //
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
    this.ClientSize = new System.Drawing.Size(266, 55);
    this.Controls.Add(this.myPropertyControl);
    this.Name = "GoTextForm";
    this.Text = "Choose Text Properties";
    this.Controls.SetChildIndex(this.myPropertyControl, 0);
    this.ResumeLayout(false);
  }
} // end GoTextForm

// This control is intentionally simple, so that it can be reused inside more complex controls.
internal class GoTextStyleControl : GoPropertyUserControl
{
  private System.Windows.Forms.CheckBox myBoldCheckBox;
  private System.Windows.Forms.CheckBox myItalicCheckBox;
  private System.Windows.Forms.CheckBox myUnderlineCheckBox;
  private System.Windows.Forms.CheckBox myStrikeThroughCheckBox;
  private System.Windows.Forms.CheckBox myWrappingCheckBox;
  private System.Windows.Forms.CheckBox myMultilineCheckBox;

  /// <summary>
  /// Each checkbox Tag stores the integer property id that the matching XxxProperty accessor
  /// returns and that ModifyObjects and UpdateControl pass to the modifier. These values replace
  /// the zeros set in InitializeComponent.
  /// </summary>
  public GoTextStyleControl()
  {
    InitializeComponent();

    myBoldCheckBox.Tag = 1508;
    myItalicCheckBox.Tag = 1509;
    myUnderlineCheckBox.Tag = 1510;
    myStrikeThroughCheckBox.Tag = 1511;
    myWrappingCheckBox.Tag = 1520;
    myMultilineCheckBox.Tag = 1512;
  }

  // properties

  private bool myBold;
  public bool Bold
  {
    get { return myBold; }
    set
    {
      // The equality guard ends the loop started by setting Checked below. That raises
      // CheckedChanged, whose handler calls this setter again with the same value, which then does
      // nothing.
      if (myBold != value)
      {
        myBold = value;
        OnBoldChanged(EventArgs.Empty);
        myBoldCheckBox.Checked = value;
        // Sends all six flags, not just Bold, to the selected objects; during UpdateControl this
        // returns early because IsUpdating is set.
        ModifyObjects();
      }
    }
  }
  protected virtual void OnBoldChanged(EventArgs e)
  {
    if (BoldChanged != null) BoldChanged(this, e);
  }
  public event EventHandler BoldChanged;

  /// <summary>
  /// Changing which property id the Bold button edits re-reads the current value for that id from
  /// the selection.
  /// </summary>
  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int BoldProperty
  {
    get { return (int)myBoldCheckBox.Tag; }
    set
    {
      if ((int)myBoldCheckBox.Tag != value)
      {
        myBoldCheckBox.Tag = value;
        UpdateControl();
      }
    }
  }

  private bool myItalic;
  public bool Italic
  {
    get { return myItalic; }
    set
    {
      if (myItalic != value)
      {
        myItalic = value;
        OnItalicChanged(EventArgs.Empty);
        myItalicCheckBox.Checked = value;
        ModifyObjects();
      }
    }
  }
  protected virtual void OnItalicChanged(EventArgs e)
  {
    if (ItalicChanged != null) ItalicChanged(this, e);
  }
  public event EventHandler ItalicChanged;

  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int ItalicProperty
  {
    get { return (int)myItalicCheckBox.Tag; }
    set
    {
      if ((int)myItalicCheckBox.Tag != value)
      {
        myItalicCheckBox.Tag = value;
        UpdateControl();
      }
    }
  }

  private bool myUnderline;
  public bool Underline
  {
    get { return myUnderline; }
    set
    {
      if (myUnderline != value)
      {
        myUnderline = value;
        OnUnderlineChanged(EventArgs.Empty);
        myUnderlineCheckBox.Checked = value;
        ModifyObjects();
      }
    }
  }
  protected virtual void OnUnderlineChanged(EventArgs e)
  {
    if (UnderlineChanged != null) UnderlineChanged(this, e);
  }
  public event EventHandler UnderlineChanged;

  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int UnderlineProperty
  {
    get { return (int)myUnderlineCheckBox.Tag; }
    set
    {
      if ((int)myUnderlineCheckBox.Tag != value)
      {
        myUnderlineCheckBox.Tag = value;
        UpdateControl();
      }
    }
  }

  private bool myStrikeThrough;
  public bool StrikeThrough
  {
    get { return myStrikeThrough; }
    set
    {
      if (myStrikeThrough != value)
      {
        myStrikeThrough = value;
        OnStrikeThroughChanged(EventArgs.Empty);
        myStrikeThroughCheckBox.Checked = value;
        ModifyObjects();
      }
    }
  }
  protected virtual void OnStrikeThroughChanged(EventArgs e)
  {
    if (StrikeThroughChanged != null) StrikeThroughChanged(this, e);
  }
  public event EventHandler StrikeThroughChanged;

  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int StrikeThroughProperty
  {
    get { return (int)myStrikeThroughCheckBox.Tag; }
    set
    {
      if ((int)myStrikeThroughCheckBox.Tag != value)
      {
        myStrikeThroughCheckBox.Tag = value;
        UpdateControl();
      }
    }
  }

  private bool myWrapping;
  public bool Wrapping
  {
    get { return myWrapping; }
    set
    {
      if (myWrapping != value)
      {
        myWrapping = value;
        OnWrappingChanged(EventArgs.Empty);
        myWrappingCheckBox.Checked = value;
        ModifyObjects();
      }
    }
  }
  protected virtual void OnWrappingChanged(EventArgs e)
  {
    if (WrappingChanged != null) WrappingChanged(this, e);
  }
  public event EventHandler WrappingChanged;

  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int WrappingProperty
  {
    get { return (int)myWrappingCheckBox.Tag; }
    set
    {
      if ((int)myWrappingCheckBox.Tag != value)
      {
        myWrappingCheckBox.Tag = value;
        UpdateControl();
      }
    }
  }

  private bool myMultiline;
  public bool Multiline
  {
    get { return myMultiline; }
    set
    {
      if (myMultiline != value)
      {
        myMultiline = value;
        OnMultilineChanged(EventArgs.Empty);
        myMultilineCheckBox.Checked = value;
        ModifyObjects();
      }
    }
  }
  protected virtual void OnMultilineChanged(EventArgs e)
  {
    if (MultilineChanged != null) MultilineChanged(this, e);
  }
  public event EventHandler MultilineChanged;

  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int MultilineProperty
  {
    get { return (int)myMultilineCheckBox.Tag; }
    set
    {
      if ((int)myMultilineCheckBox.Tag != value)
      {
        myMultilineCheckBox.Tag = value;
        UpdateControl();
      }
    }
  }

  /// <summary>
  /// Defaults to All, matching the designer settings; a new choice makes the control re-read all
  /// six flags.
  /// </summary>
  private GoPropertyModifierChoice myPropertyChoice = GoPropertyModifierChoice.All;
  public GoPropertyModifierChoice PropertyChoice
  {
    get { return myPropertyChoice; }
    set
    {
      if (myPropertyChoice != value)
      {
        myPropertyChoice = value;
        UpdateControl();
      }
    }
  }

  // methods

  // All of the setter properties modify all of the objects if this method is called.
  public override void ModifyObjects()
  {
    // Follows the same guard order as GoTextControl.ModifyObjects, so these checks must stay ahead
    // of the transaction.
    GoPropertyModifier m = PropertyModifier;
    if (m == null) return;
    if (IsUpdating) return;
    if (!Enabled || !Visible) return;

    m.StartTransaction();
    StartUpdate();
    // Each flag is written with its own Tag id and the shared PropertyChoice. For example, with
    // Bold true and the rest false, six ModifyProperty calls run, and five of them set false.
    m.ModifyProperty(BoldProperty, PropertyChoice, Bold);
    m.ModifyProperty(ItalicProperty, PropertyChoice, Italic);
    m.ModifyProperty(UnderlineProperty, PropertyChoice, Underline);
    m.ModifyProperty(StrikeThroughProperty, PropertyChoice, StrikeThrough);
    m.ModifyProperty(WrappingProperty, PropertyChoice, Wrapping);
    m.ModifyProperty(MultilineProperty, PropertyChoice, Multiline);
    FinishUpdate();
    m.FinishTransaction("modified text attribute properties");
  }

  /// <summary>
  /// Reads all six flags from the selection inside StartUpdate and FinishUpdate, so the setters it
  /// calls update the checkboxes without writing back.
  /// </summary>
  public override void UpdateControl()
  {
    if (PropertyModifier == null || IsUpdating || !Enabled) return;

    StartUpdate();

    object o;

    o = PropertyModifier.FindProperty(BoldProperty, PropertyChoice);
    // Any result that is not a bool, including null, is shown as false, so the button appears
    // unchecked.
    if (o is bool)
      Bold = (bool)o;
    else
      Bold = false;

    o = PropertyModifier.FindProperty(ItalicProperty, PropertyChoice);
    if (o is bool)
      Italic = (bool)o;
    else
      Italic = false;

    o = PropertyModifier.FindProperty(UnderlineProperty, PropertyChoice);
    if (o is bool)
      Underline = (bool)o;
    else
      Underline = false;

    o = PropertyModifier.FindProperty(StrikeThroughProperty, PropertyChoice);
    if (o is bool)
      StrikeThrough = (bool)o;
    else
      StrikeThrough = false;

    o = PropertyModifier.FindProperty(WrappingProperty, PropertyChoice);
    if (o is bool)
      Wrapping = (bool)o;
    else
      Wrapping = false;

    o = PropertyModifier.FindProperty(MultilineProperty, PropertyChoice);
    if (o is bool)
      Multiline = (bool)o;
    else
      Multiline = false;

    FinishUpdate();
  }

  // event handlers
  private void CheckBox_Clicked(object sender, EventArgs e)
  {
    // Handles CheckedChanged for all six buttons by sending the new Checked state to the matching
    // property setter, which then calls ModifyObjects.
    if (sender == myBoldCheckBox)
      Bold = myBoldCheckBox.Checked;
    else if (sender == myItalicCheckBox)
      Italic = myItalicCheckBox.Checked;
    else if (sender == myUnderlineCheckBox)
      Underline = myUnderlineCheckBox.Checked;
    else if (sender == myStrikeThroughCheckBox)
      StrikeThrough = myStrikeThroughCheckBox.Checked;
    else if (sender == myWrappingCheckBox)
      Wrapping = myWrappingCheckBox.Checked;
    else if (sender == myMultilineCheckBox)
      Multiline = myMultilineCheckBox.Checked;
  }

  // this is how to design and maintain this control
  private void InitializeComponent()
  {
    System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Northwoods.Go.Draw.GoTextStyleControl));

    myBoldCheckBox = new System.Windows.Forms.CheckBox();
    myItalicCheckBox = new System.Windows.Forms.CheckBox();
    myUnderlineCheckBox = new System.Windows.Forms.CheckBox();
    myStrikeThroughCheckBox = new System.Windows.Forms.CheckBox();
    myWrappingCheckBox = new System.Windows.Forms.CheckBox();
    myMultilineCheckBox = new System.Windows.Forms.CheckBox();

    this.SuspendLayout();
    //
    // myBoldCheckBox
    //
    this.myBoldCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
    this.myBoldCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.myBoldCheckBox.Location = new System.Drawing.Point(0, 0);
    this.myBoldCheckBox.Name = "myBoldCheckBox";
    this.myBoldCheckBox.Size = new System.Drawing.Size(24, 24);
    this.myBoldCheckBox.TabIndex = 0;
    this.myBoldCheckBox.Tag = 0;
    this.myBoldCheckBox.Text = "B";
    this.myBoldCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_Clicked);
    //
    // myItalicCheckBox
    //
    this.myItalicCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
    this.myItalicCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.myItalicCheckBox.Location = new System.Drawing.Point(24, 0);
    this.myItalicCheckBox.Name = "myItalicCheckBox";
    this.myItalicCheckBox.Size = new System.Drawing.Size(24, 24);
    this.myItalicCheckBox.TabIndex = 1;
    this.myItalicCheckBox.Tag = 0;
    this.myItalicCheckBox.Text = "I";
    this.myItalicCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_Clicked);
    //
    // myUnderlineCheckBox
    //
    this.myUnderlineCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
    this.myUnderlineCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.myUnderlineCheckBox.Location = new System.Drawing.Point(48, 0);
    this.myUnderlineCheckBox.Name = "myUnderlineCheckBox";
    this.myUnderlineCheckBox.Size = new System.Drawing.Size(24, 24);
    this.myUnderlineCheckBox.TabIndex = 2;
    this.myUnderlineCheckBox.Tag = 0;
    this.myUnderlineCheckBox.Text = "U";
    this.myUnderlineCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_Clicked);
    //
    // myStrikeThroughCheckBox
    //
    this.myStrikeThroughCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
    this.myStrikeThroughCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Strikeout, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.myStrikeThroughCheckBox.Location = new System.Drawing.Point(72, 0);
    this.myStrikeThroughCheckBox.Name = "myStrikeThroughCheckBox";
    this.myStrikeThroughCheckBox.Size = new System.Drawing.Size(24, 24);
    this.myStrikeThroughCheckBox.TabIndex = 3;
    this.myStrikeThroughCheckBox.Tag = 0;
    this.myStrikeThroughCheckBox.Text = "S";
    this.myStrikeThroughCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_Clicked);
    //
    // myWrappingCheckBox
    //
    this.myWrappingCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
    this.myWrappingCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.myWrappingCheckBox.Location = new System.Drawing.Point(120, 0);
    this.myWrappingCheckBox.Name = "myWrappingCheckBox";
    this.myWrappingCheckBox.Size = new System.Drawing.Size(24, 24);
    this.myWrappingCheckBox.TabIndex = 5;
    this.myWrappingCheckBox.Tag = 0;
    this.myWrappingCheckBox.Text = "W";
    this.myWrappingCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_Clicked);
    //
    // myMultilineCheckBox
    //
    this.myMultilineCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
    this.myMultilineCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("myMultilineCheckBox.Image")));
    this.myMultilineCheckBox.Location = new System.Drawing.Point(96, 0);
    this.myMultilineCheckBox.Name = "myMultilineCheckBox";
    this.myMultilineCheckBox.Size = new System.Drawing.Size(24, 24);
    this.myMultilineCheckBox.TabIndex = 4;
    this.myMultilineCheckBox.Tag = 0;
    this.myMultilineCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_Clicked);
    //
    // GoTextStyleControl
    //
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                   this.myBoldCheckBox,
                                                   this.myItalicCheckBox,
                                                   this.myUnderlineCheckBox,
                                                   this.myStrikeThroughCheckBox,
                                                   this.myWrappingCheckBox,
                                                   this.myMultilineCheckBox});
    this.Name = "GoTextAttributesControl";
    this.Size = new System.Drawing.Size(144, 24);
    this.ResumeLayout(false);
  }
}  // end GoTextStyleControl

// A toolbar button that displays a text property control inside a horizontal toolstrip
[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
public class GoTextToolStrip : ToolStripControlHost
{
  /// <summary>
  /// The base constructor needs the hosted control before this instance exists, so a static factory
  /// supplies it.
  /// </summary>
  public GoTextToolStrip()
    : base(CreateControlInstance())
  {
    Name = "GoTextToolStrip";
  }

  public GoTextControl TextControl
  {
    get { return Control as GoTextControl; }
  }

  // the base constructor requires a new control
  static Control CreateControlInstance()
  {
    // AutoSize is turned off, and the size matches DefaultSize and the designed 264 by 48 size of
    // GoTextControl, so the host does not shrink the control.
    return new GoTextControl() { AutoSize = false, Size = new Size(264, 48) };
  }

  public virtual GoView View
  {
    get { return TextControl.View; }
    set
    {
      // Each assignment creates a new GoPropertyModifier bound to the view. Assigning it to the
      // control hands that modifier to all five child editors.
      var c = TextControl;
      c.View = value;
      var m = new GoPropertyModifier();
      m.View = value;
      c.PropertyModifier = m;
    }
  }

  /// <summary>
  /// Kept equal to the size set in CreateControlInstance, so the toolstrip sets aside the same 264
  /// by 48 area.
  /// </summary>
  protected override Size DefaultSize
  {
    get { return new Size(264, 48); }
  }
}  // end GoTextToolStrip

}  // end Northwoods.Go.Draw namespace
