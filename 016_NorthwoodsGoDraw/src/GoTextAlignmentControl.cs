using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Northwoods.Go.Draw {
  /// <summary>
  /// Editor that permits users to change the alignment of TextAlignment related
  /// properties of one or more GoText, GoLabeledLink, or GoListNode objects.
  /// </summary>
  internal class GoTextAlignmentControl : GoPropertyUserControl {

    /// <summary>
    /// This matches none of the button tags, so SelectButton unchecks all three buttons when the
    /// objects supply no int value.
    /// </summary>
    private const int defaultAlignment = 0;
    private int myAlignment;

    /// <summary>
    /// Get or set the current TextAlignment value.  Note that this value is saved,
    /// so you will not have to set it every time that you want to edit the property
    /// of an object.
    /// </summary>
    public int Alignment {
      get { return myAlignment; }
      set {
        // The equality check ends the round trip that SelectButton starts. Checking a button
        // raises CheckedChanged, which sets the same value again.
        if (myAlignment != value) {	
          myAlignment = value;
          OnAlignmentChanged(EventArgs.Empty);
          SelectButton();
          // ModifyObjects does nothing while IsUpdating is true, so values read in UpdateControl
          // are not written back.
          ModifyObjects();
        }
      }
    }

    // Raise the AlignmentChanged event
    protected void OnAlignmentChanged(EventArgs e) {
      if (AlignmentChanged != null) AlignmentChanged(this, e);
    }
    /// <summary>
    /// Raised whenever the Alignment property has changed.
    /// </summary>
    public event EventHandler AlignmentChanged;

    // internal member variables
    private System.Windows.Forms.RadioButton myCenterRadioButton;
    private System.Windows.Forms.RadioButton myRightRadioButton;
    private System.Windows.Forms.RadioButton myLeftRadioButton;
    private int myProperty = GoText.ChangedAlignment;
    private GoPropertyModifierChoice myPropertyChoice = GoPropertyModifierChoice.All;

    /// <summary>
    /// Get or set the property number that is to be edited by this control.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Property {
      get { return myProperty; }
      set {
        if (myProperty != value) {
          myProperty = value;
          UpdateControl();
        }
      }
    }

    /// <summary>
    /// Get or set the choice of which objects are to be modified when
    /// this control changes its value.
    /// </summary>
    public GoPropertyModifierChoice PropertyChoice {
      get { return myPropertyChoice; }
      set {
        if (myPropertyChoice != value) {
          myPropertyChoice = value;
          UpdateControl();
        }
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public GoTextAlignmentControl() {
      // required by Windows Form Designer
      InitializeComponent();
      // initialize tag values
      myLeftRadioButton.Tag = 256;
      // The tags are the Alignment values the buttons stand for. SelectButton and
      // Button_CheckedChanged both compare against them, so they must be distinct ints.
      myCenterRadioButton.Tag = 1;
      myRightRadioButton.Tag = 64;
    }

    /// <summary>
    /// Changes only those objects that are of the appropriate type.
    /// </summary>
    public override void ModifyObjects() {
      if (PropertyModifier == null) return;
      // Nothing is written while updating, or while the control is disabled or hidden.
      if (IsUpdating || !Enabled || !Visible) return;
      // All chosen objects are changed inside one transaction with a single name.
      PropertyModifier.StartTransaction();
      PropertyModifier.ModifyProperty(Property, PropertyChoice, Alignment);
      PropertyModifier.FinishTransaction("modified alignment properties");
    }

    /// <summary>
    /// Updates this control to reflect typical property values.
    /// </summary>
    public override void UpdateControl() {
      if (PropertyModifier == null) return;
      if (IsUpdating || !Enabled) return;
      StartUpdate();
      object obj = PropertyModifier.FindProperty(Property, PropertyChoice);
      // Anything other than a boxed int, including null, falls back to defaultAlignment.
      if (obj is int) Alignment = (int)obj;
      else  Alignment = defaultAlignment;
      FinishUpdate();
    }

    private void Button_CheckedChanged(object sender, System.EventArgs e) {
      RadioButton button = (RadioButton)sender;
      // Unchecking also raises CheckedChanged, so only the newly checked button sets the value.
      if (button.Checked) Alignment = (int)button.Tag;
    }

    private void SelectButton() {
      int alignment = Alignment;
      if (alignment == (int)myLeftRadioButton.Tag) {
        myLeftRadioButton.Checked = true;
      } else if (alignment == (int)myCenterRadioButton.Tag) {
        myCenterRadioButton.Checked = true;
      } else if (alignment == (int)myRightRadioButton.Tag) {
        myRightRadioButton.Checked = true;
      } else {
        myLeftRadioButton.Checked = false;
        myCenterRadioButton.Checked = false;
        myRightRadioButton.Checked = false;
      }
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GoTextAlignmentControl));
      this.myCenterRadioButton = new System.Windows.Forms.RadioButton();
      this.myRightRadioButton = new System.Windows.Forms.RadioButton();
      this.myLeftRadioButton = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // myCenterRadioButton
      // 
      this.myCenterRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
      this.myCenterRadioButton.Image = ((System.Drawing.Image)(resources.GetObject("myCenterRadioButton.Image")));
      this.myCenterRadioButton.Location = new System.Drawing.Point(24, 0);
      this.myCenterRadioButton.Name = "myCenterRadioButton";
      this.myCenterRadioButton.Size = new System.Drawing.Size(23, 24);
      this.myCenterRadioButton.TabIndex = 1;
      this.myCenterRadioButton.CheckedChanged += new System.EventHandler(this.Button_CheckedChanged);
      // 
      // myRightRadioButton
      // 
      this.myRightRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
      this.myRightRadioButton.Image = ((System.Drawing.Image)(resources.GetObject("myRightRadioButton.Image")));
      this.myRightRadioButton.Location = new System.Drawing.Point(48, 0);
      this.myRightRadioButton.Name = "myRightRadioButton";
      this.myRightRadioButton.Size = new System.Drawing.Size(24, 24);
      this.myRightRadioButton.TabIndex = 2;
      this.myRightRadioButton.CheckedChanged += new System.EventHandler(this.Button_CheckedChanged);
      // 
      // myLeftRadioButton
      // 
      this.myLeftRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
      this.myLeftRadioButton.Image = ((System.Drawing.Image)(resources.GetObject("myLeftRadioButton.Image")));
      this.myLeftRadioButton.Location = new System.Drawing.Point(0, 0);
      this.myLeftRadioButton.Name = "myLeftRadioButton";
      this.myLeftRadioButton.Size = new System.Drawing.Size(24, 24);
      this.myLeftRadioButton.TabIndex = 0;
      this.myLeftRadioButton.CheckedChanged += new System.EventHandler(this.Button_CheckedChanged);
      // 
      // GoTextAlignmentControl
      // 
      this.Controls.Add(this.myCenterRadioButton);
      this.Controls.Add(this.myRightRadioButton);
      this.Controls.Add(this.myLeftRadioButton);
      this.Name = "GoTextAlignmentControl";
      this.Size = new System.Drawing.Size(72, 24);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
