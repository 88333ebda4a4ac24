/*
 * Shows six toggle buttons for bold, italic, underline, strikethrough, wrapping and multiline
 * text, and keeps them in step with the objects reached through the inherited PropertyModifier. A
 * click goes from CheckBox_Clicked into the matching bool property. That setter raises its changed
 * event, mirrors the check state and calls ModifyObjects, which writes all six flags in one
 * transaction. UpdateControl works the other way and reads each flag back through FindProperty.
 * Each flag's property identifier is kept in its check box Tag, and PropertyChoice is passed along
 * with every read and write.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows;

using Northwoods.Go;

namespace Northwoods.Go.Draw
{
  class GoTextBasicAttributeBox : GoPropertyUserControl
  {
    public GoTextBasicAttributeBox()
    {
      InitializeComponent();
      // InitializeComponent sets each Tag to 0, so these assignments must come after it. Each Tag
      // holds the int identifier that the matching XxxProperty returns and that ModifyObjects and
      // UpdateControl pass to the PropertyModifier.
      myBoldCheckBox.Tag = 1508;
      myItalicCheckBox.Tag = 1509;
      myUnderlineCheckBox.Tag = 1510;
      myStrikeThroughCheckBox.Tag = 1511;
      myWrappingCheckBox.Tag = 1520;
      myMultilineCheckBox.Tag = 1512;
    }

    #region private data
    /// <summary>
    /// Backing values for the six flags. They start false to match the unchecked boxes, so setting
    /// a flag to false does nothing until it has first been set to true.
    /// </summary>
    private bool myBold = false;
    private bool myItalic = false;
    private bool myUnderline = false;
    private bool myStrikeThrough = false;
    private bool myMultiline = false;
    private bool myWrapping = false;

    private CheckBox myBoldCheckBox;
    private CheckBox myItalicCheckBox;
    private CheckBox myUnderlineCheckBox;
    private CheckBox myStrikeThroughCheckBox;
    private CheckBox myWrappingCheckBox;
    private CheckBox myMultilineCheckBox;

    /// <summary>
    /// Passed with every identifier to FindProperty and ModifyProperty; it defaults to All.
    /// </summary>
    private GoPropertyModifierChoice myPropertyChoice = GoPropertyModifierChoice.All;
    #endregion

    #region Properties
    public bool Bold
    {
      get { return myBold; }
      set
      {
        // The equality guard ends the loop: setting Checked below fires CheckedChanged, which
        // calls CheckBox_Clicked, which sets Bold again to the same value, and that second call
        // does nothing. The other five flags follow the same pattern.
        if (myBold != value)
        {
          myBold = value;
          OnBoldChanged(EventArgs.Empty);
          myBoldCheckBox.Checked = value;
          // ModifyObjects writes all six flags, not only Bold.
          ModifyObjects();
        }
      }
    }
    protected virtual void OnBoldChanged(EventArgs e)
    {
      if (BoldChanged != null)
      {
        BoldChanged(this, e);
      }
    }
    public event EventHandler BoldChanged;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int BoldProperty
    {
      // This is an unboxing cast, so the Tag must hold a boxed int or the getter throws.
      get { return (int)myBoldCheckBox.Tag; }
      set
      {
        int oldbold = (int)myBoldCheckBox.Tag;
        if (oldbold != value)
        {
          myBoldCheckBox.Tag = value;
          // Changing which property this box edits re-reads the flag from the objects; it does not
          // push the current flag to the new property.
          UpdateControl();
        }
      }
    }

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
      if (ItalicChanged != null)
      {
        ItalicChanged(this, e);
      }
    }
    public event EventHandler ItalicChanged;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int ItalicProperty
    {
      get { return (int)myItalicCheckBox.Tag; }
      set
      {
        int olditalic = (int)myItalicCheckBox.Tag;
        if (olditalic != value)
        {
          myItalicCheckBox.Tag = value;
          UpdateControl();
        }
      }
    }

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
      if (UnderlineChanged != null)
      {
        UnderlineChanged(this, e);
      }
    }
    public event EventHandler UnderlineChanged;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int UnderlineProperty
    {
      get { return (int)myUnderlineCheckBox.Tag; }
      set
      {
        int oldunderline = (int)myUnderlineCheckBox.Tag;
        if (oldunderline != value)
        {
          myUnderlineCheckBox.Tag = value;
          UpdateControl();
        }
      }
    }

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
      if (StrikeThroughChanged != null)
      {
        StrikeThroughChanged(this, e);
      }
    }
    public event EventHandler StrikeThroughChanged;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int StrikeThroughProperty
    {
      get { return (int)myStrikeThroughCheckBox.Tag; }
      set
      {
        int oldstrikethrough = (int)myStrikeThroughCheckBox.Tag;
        if (oldstrikethrough != value)
        {
          myStrikeThroughCheckBox.Tag = value;
          UpdateControl();
        }
      }
    }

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
       if (WrappingChanged != null)
      {
        WrappingChanged(this, e);
      }
    }
    public event EventHandler WrappingChanged;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int WrappingProperty
    {
      get { return (int)myWrappingCheckBox.Tag; }
      set
      {
        int oldWrapping = (int)myWrappingCheckBox.Tag;
        if (oldWrapping != value)
        {
          myWrappingCheckBox.Tag = value;
          UpdateControl();
        }
      }
    }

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
      if (MultilineChanged != null)
      {
        MultilineChanged(this, e);
      }
    }
    public event EventHandler MultilineChanged;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int MultilineProperty
    {
      get { return (int)myMultilineCheckBox.Tag; }
      set
      {
        int oldmultiline = (int)myMultilineCheckBox.Tag;
        if (oldmultiline != value)
        {
          myMultilineCheckBox.Tag = value;
          UpdateControl();
        }
      }
    }

    public GoPropertyModifierChoice PropertyChoice
    {
      get { return myPropertyChoice; }
      set
      {
        if (myPropertyChoice != value)
        {
          myPropertyChoice = value;
          // Changing the choice re-reads all six flags under the new choice.
          UpdateControl();
        }
      }
    }
    #endregion
    public override void ModifyObjects()
    {
      // Returns early when there is no modifier or while IsUpdating is set. Because UpdateControl
      // brackets its setter calls with StartUpdate and FinishUpdate, its read-back is not written
      // back to the objects.
      if (PropertyModifier == null || IsUpdating) return;
      PropertyModifier.StartTransaction();
      StartUpdate();
      // Every flag is written with the box's current state. For example, a click on B with Bold
      // true and the rest false writes all six values to every object PropertyChoice selects, even
      // though only bold changed.
      PropertyModifier.ModifyProperty(BoldProperty, PropertyChoice, Bold);
      PropertyModifier.ModifyProperty(ItalicProperty, PropertyChoice, Italic);
      PropertyModifier.ModifyProperty(UnderlineProperty, PropertyChoice, Underline);
      PropertyModifier.ModifyProperty(StrikeThroughProperty, PropertyChoice, StrikeThrough);
      PropertyModifier.ModifyProperty(WrappingProperty, PropertyChoice, Wrapping);
      PropertyModifier.ModifyProperty(MultilineProperty, PropertyChoice, Multiline);
      FinishUpdate();
      // The transaction is finished only after FinishUpdate, so the update bracket sits wholly
      // inside the transaction.
      PropertyModifier.FinishTransaction("modified text attribute properties");
    }
    public override void UpdateControl()
    {
      if (PropertyModifier == null || IsUpdating) return;
      StartUpdate();
      object property = PropertyModifier.FindProperty(BoldProperty, PropertyChoice);
      // Any result that is not a bool, including null, counts as false. For example, if
      // FindProperty returns null for Bold, Bold becomes false and its box is unchecked; the other
      // five flags are read the same way.
      if (property is bool)
      {
        Bold = (bool)property;
      }
      else
      {
        Bold = false;
      }
      property = PropertyModifier.FindProperty(ItalicProperty, PropertyChoice);
      if (property is bool)
      {
        Italic = (bool)property;
      }
      else
      {
        Italic = false;
      }
      property = PropertyModifier.FindProperty(UnderlineProperty, PropertyChoice);
      if (property is bool)
      {
        Underline = (bool)property;
      }
      else
      {
        Underline = false;
      }
      property = PropertyModifier.FindProperty(StrikeThroughProperty, PropertyChoice);
      if (property is bool)
      {
        StrikeThrough = (bool)property;
      }
      else
      {
        StrikeThrough = false;
      }
      property = PropertyModifier.FindProperty(WrappingProperty, PropertyChoice);
      if (property is bool)
      {
        Wrapping = (bool)property;
      }
      else
      {
        Wrapping = false;
      }
      property = PropertyModifier.FindProperty(MultilineProperty, PropertyChoice);
      if (property is bool)
      {
        Multiline = (bool)property;
      }
      else
      {
        Multiline = false;
      }
      FinishUpdate();
    }

    /// <summary>
    /// Wired to CheckedChanged rather than Click, so it also runs when a setter changes Checked in
    /// code; the setters' equality guards keep that from recursing. A sender that matches no box is
    /// ignored.
    /// </summary>
    private void CheckBox_Clicked(object sender, System.EventArgs e)
    {
      if (sender == myBoldCheckBox)
      {
        Bold = myBoldCheckBox.Checked;
      }
      else if (sender == myItalicCheckBox)
      {
        Italic = myItalicCheckBox.Checked;
      }
      else if (sender == myUnderlineCheckBox)
      {
        Underline = myUnderlineCheckBox.Checked;
      }
      else if (sender == myStrikeThroughCheckBox)
      {
        StrikeThrough = myStrikeThroughCheckBox.Checked;
      }
      else if (sender == myWrappingCheckBox)
      {
        Wrapping = myWrappingCheckBox.Checked;
      }
      else if (sender == myMultilineCheckBox)
      {
        Multiline = myMultilineCheckBox.Checked;
      }
    }

    #region component designer
    /// <summary>
    /// Multiline sits at x 96 with tab index 4 and Wrapping at x 120 with tab index 5, so the
    /// buttons run B, I, U, S, multiline, W. The 144-pixel width holds six 24-pixel buttons.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GoTextBasicAttributeBox));
      this.myBoldCheckBox = new System.Windows.Forms.CheckBox();
      this.myItalicCheckBox = new System.Windows.Forms.CheckBox();
      this.myUnderlineCheckBox = new System.Windows.Forms.CheckBox();
      this.myStrikeThroughCheckBox = new System.Windows.Forms.CheckBox();
      this.myWrappingCheckBox = new System.Windows.Forms.CheckBox();
      this.myMultilineCheckBox = new System.Windows.Forms.CheckBox();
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
      this.myMultilineCheckBox.Tag = 0;
      this.myMultilineCheckBox.TabIndex = 4;
      this.myMultilineCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_Clicked);
      // 
      // GoTextBasicAttributeBox
      // 
      this.Controls.Add(this.myBoldCheckBox);
      this.Controls.Add(this.myItalicCheckBox);
      this.Controls.Add(this.myUnderlineCheckBox);
      this.Controls.Add(this.myStrikeThroughCheckBox);
      this.Controls.Add(this.myWrappingCheckBox);
      this.Controls.Add(this.myMultilineCheckBox);
      this.Name = "GoTextBasicAttributeBox";
      this.Size = new System.Drawing.Size(144, 24);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
