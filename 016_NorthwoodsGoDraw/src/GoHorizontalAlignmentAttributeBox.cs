using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Northwoods.Go.Draw {
/// <summary>
/// This user control allows you to choose a horizontal alignment
/// value using three mutually exclusive radio buttons that look like buttons.
/// Its <see cref="ModifyObjects"/> updates any Selection so that
/// each and every GoText object in the Selection reflects the same
/// property that is being mimicked here.
/// Its <see cref="UpdateControl"/> finds any common horizontal alignment property
/// and updates <see cref="Alignment"/> to show it.
/// </summary>
///
/// <remarks>
/// It allows you to specify the <see cref="Alignment"/>,
/// which can modify the <see cref="GoText.Alignment"/> property.
/// <para>
/// This uses the <see cref="GoPropertyUserControl"/> capabilities to provide <see cref="ModifyObjects"/> and
/// <see cref="UpdateControl"/> behaviors.
/// </para>
/// </remarks>
internal class GoHorizontalAlignmentAttributeBox : GoPropertyUserControl {

  private RadioButton myCenterRadioButton;
  private RadioButton myRightRadioButton;
  private RadioButton myLeftRadioButton;

  public GoHorizontalAlignmentAttributeBox() {
    InitializeComponent();
    // The Tags hold the alignment values compared in SelectButton and copied into Alignment when a
    // button is checked.
    myLeftRadioButton.Tag = 256;
    myCenterRadioButton.Tag = 1;
    myRightRadioButton.Tag = 64;
  }

  // this is the value of the Alignment property that all of the Selection's objects will have
  private int myAlignment = defaultAlignment;
  private const int defaultAlignment = 0;

  /// <summary>
  /// This returns the current horizontal alignment value.
  /// Setting it updates the radio buttons.
  /// </summary>
  public int Alignment {
    get { return myAlignment; }
    set {
      int old = myAlignment;
      if (old != value) {
        myAlignment = value;
        OnAlignmentChanged(EventArgs.Empty);
        // Setting Checked here raises CheckedChanged, which assigns the same Alignment again. The
        // old != value test stops that from recursing.
        SelectButton();
        // During UpdateControl, IsUpdating makes ModifyObjects return early, so loading the
        // selection's value does not write it back.
        ModifyObjects();
      }
    }
  }

  /// <summary>
  /// This gets called if the value of <see cref="Alignment"/> changes.
  /// </summary>
  protected void OnAlignmentChanged(EventArgs e) {
    EventHandler handler = myAlignmentChangedHandler;
    if (handler != null) handler(this, e);
  }

  private EventHandler myAlignmentChangedHandler;

  /// <summary>
  /// Dynamically add/remove listeners on this event to get
  /// called when the <see cref="Alignment"/> value changes.
  /// </summary>
  public event EventHandler AlignmentChanged {
    add { myAlignmentChangedHandler = (EventHandler)Delegate.Combine(myAlignmentChangedHandler, value); }
    remove { myAlignmentChangedHandler = (EventHandler)Delegate.Remove(myAlignmentChangedHandler, value); }
  }

  // property modifying support

  int myProperty = GoText.ChangedAlignment;
  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int Property {
    get {
      return myProperty;
    }
    set {
      if (myProperty != value) {
        myProperty = value;
        // A change to which property is edited reloads the control from the current selection.
        UpdateControl();
      }
    }
  }

  GoPropertyModifierChoice myPropertyChoice = GoPropertyModifierChoice.All;
  public GoPropertyModifierChoice PropertyChoice {
    get {
      return myPropertyChoice;
    }
    set {
      if (myPropertyChoice != value) {
        myPropertyChoice = value;
        UpdateControl();
      }
    }
  }

  public override void ModifyObjects() {
    if (PropertyModifier == null || IsUpdating) return;
    PropertyModifier.StartTransaction();
    PropertyModifier.ModifyProperty(Property, PropertyChoice, Alignment);
    PropertyModifier.FinishTransaction("modified alignment properties");
  }

  public override void UpdateControl() {
    // Do not do any updating while we know that the user is changing the selection
    if (PropertyModifier == null || IsUpdating) return;

    StartUpdate();

    Object o = PropertyModifier.FindProperty(Property, PropertyChoice);
    if (o is Int32) {
      // A value that matches none of the button Tags leaves all three buttons unchecked (see
      // SelectButton).
      Alignment = (int)o;
    } else {
      // A non-integer result, such as an absent or mixed value, falls back to 0, which no button
      // Tag equals.
      Alignment = defaultAlignment;
    }

    FinishUpdate();
  }

  /// <summary>
  /// Set the <see cref="Alignment"/> from the checked button's Tag.
  /// </summary>
  private void Button_CheckedChanged(object sender, EventArgs e) {
    RadioButton b = (RadioButton)sender;
    if (b.Checked) {
      // CheckedChanged fires for the button being unchecked as well, so only the newly checked one
      // sets the value.
      Alignment = (int)b.Tag;
    }
  }

  private void SelectButton() {
    int align = Alignment;
    if (align == (int)myLeftRadioButton.Tag) {
      myLeftRadioButton.Checked = true;
    } else if (align == (int)myCenterRadioButton.Tag) {
      myCenterRadioButton.Checked = true;
    } else if (align == (int)myRightRadioButton.Tag) {
      myRightRadioButton.Checked = true;
    } else {
      // An alignment that matches no Tag shows no button pressed instead of a misleading one.
      myLeftRadioButton.Checked = false;
      myCenterRadioButton.Checked = false;
      myRightRadioButton.Checked = false;
    }
  }

  private void InitializeComponent() {
    System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GoHorizontalAlignmentAttributeBox));
    this.myCenterRadioButton = new RadioButton();
    this.myRightRadioButton = new RadioButton();
    this.myLeftRadioButton = new RadioButton();
    this.SuspendLayout();
    //
    // myCenterRadioButton
    //
    this.myCenterRadioButton.Appearance = Appearance.Button;
    this.myCenterRadioButton.Image = ((Image)(resources.GetObject("myCenterRadioButton.Image")));
    this.myCenterRadioButton.Location = new Point(24, 0);
    this.myCenterRadioButton.Name = "myCenterRadioButton";
    this.myCenterRadioButton.Size = new Size(23, 24);
    this.myCenterRadioButton.TabIndex = 1;
    this.myCenterRadioButton.CheckedChanged += new EventHandler(this.Button_CheckedChanged);
    //
    // myRightRadioButton
    //
    this.myRightRadioButton.Appearance = Appearance.Button;
    this.myRightRadioButton.Image = ((Image)(resources.GetObject("myRightRadioButton.Image")));
    this.myRightRadioButton.Location = new Point(48, 0);
    this.myRightRadioButton.Name = "myRightRadioButton";
    this.myRightRadioButton.Size = new Size(24, 24);
    this.myRightRadioButton.TabIndex = 2;
    this.myRightRadioButton.CheckedChanged += new EventHandler(this.Button_CheckedChanged);
    //
    // myLeftRadioButton
    //
    this.myLeftRadioButton.Appearance = Appearance.Button;
    this.myLeftRadioButton.Image = ((Image)(resources.GetObject("myLeftRadioButton.Image")));
    this.myLeftRadioButton.Location = new Point(0, 0);
    this.myLeftRadioButton.Name = "myLeftRadioButton";
    this.myLeftRadioButton.Size = new Size(24, 24);
    this.myLeftRadioButton.TabIndex = 0;
    this.myLeftRadioButton.CheckedChanged += new EventHandler(this.Button_CheckedChanged);
    //
    // GoHorizontalAlignmentAttributeBox
    //
    this.Controls.Add(this.myCenterRadioButton);
    this.Controls.Add(this.myRightRadioButton);
    this.Controls.Add(this.myLeftRadioButton);
    this.Name = "GoHorizontalAlignmentAttributeBox";
    this.Size = new Size(72, 24);
    this.ResumeLayout(false);
  }
}
}
