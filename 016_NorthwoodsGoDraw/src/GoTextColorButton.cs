/*
 * Shows one button whose background is the current text color and opens a shared GoColorForm
 * dialog to pick a new color. A picked color goes through the TextColor setter, which raises
 * TextColorChanged, repaints the button and calls ModifyObjects. ModifyObjects writes the color
 * under Property and PropertyChoice in one transaction, and UpdateControl reads it back with
 * FindProperty.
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
  class GoTextColorButton : GoPropertyUserControl
  {
    public GoTextColorButton()
    {
      InitializeComponent();
    }

    #region private data
    private System.Windows.Forms.Button myButton;
    /// <summary>
    /// Starts black, and the property identifier defaults to GoText.ChangedTextColor.
    /// </summary>
    private System.Drawing.Color myTextColor = Color.Black;
    private int myProperty = GoText.ChangedTextColor;
    private GoPropertyModifierChoice myPropertyChoice = GoPropertyModifierChoice.All;
    #endregion

    #region Properties
    public System.Drawing.Color TextColor
    {
      get { return myTextColor; }
      set
      {
        if (myTextColor != value)
        {
          myTextColor = value;
          OnTextColorChanged(EventArgs.Empty);
          // Alpha is forced to 255 so the button shows an opaque swatch; for example, a red with
          // alpha 0 paints as solid red. TextColor itself keeps the original alpha.
          myButton.BackColor = Color.FromArgb(255, value);
          ModifyObjects();
        }
      }
    }

    protected void OnTextColorChanged(EventArgs e)
    {
      if (TextColorChanged != null)
      {
        TextColorChanged(this, e);
      }
    }

    public event EventHandler TextColorChanged;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int Property
    {
      get { return myProperty; }
      set
      {
        int old = myProperty;
        if (old != value)
        {
          myProperty = value;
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
          UpdateControl();
        }
      }
    }
    #endregion

    public override void ModifyObjects()
    {
      if (PropertyModifier == null || IsUpdating) return;
      PropertyModifier.StartTransaction();
      PropertyModifier.ModifyProperty(Property, PropertyChoice, TextColor);
      PropertyModifier.FinishTransaction("modified text color properties");
    }
    public override void UpdateControl()
    {
      if (PropertyModifier == null || IsUpdating) return;
      StartUpdate();
      object property = PropertyModifier.FindProperty(Property, PropertyChoice);
      // A result that is not a Color, including null, leaves TextColor and the button unchanged.
      if (property is System.Drawing.Color)
      {
        TextColor = (System.Drawing.Color)property;
      }
      FinishUpdate();
    }

    /// <summary>
    /// Created on the first click and reused afterward, so its owner, its TopMost setting and its
    /// OldColor carry over between clicks.
    /// </summary>
    GoColorForm myColorForm = null;
    private void myButton_Click(object sender, System.EventArgs e)
    {
      if (myColorForm == null)
      {
        myColorForm = new GoColorForm();
        myColorForm.Owner = this.FindForm();
        myColorForm.TopMost = true;
      }
      myColorForm.PropertyModifier = this.PropertyModifier;
      myColorForm.Property = Property;
      myColorForm.PropertyChoice = this.PropertyChoice;
      // Refreshes this control's TextColor from the objects before the dialog opens.
      UpdateControl();
      myColorForm.PropertyModifier = null;  // don't ModifyObjects()
      // Cancel restores the dialog's own color from OldColor and leaves the objects alone. OK
      // assigns through TextColor, which calls ModifyObjects only when the picked color differs
      // from the current one.
      if (myColorForm.ShowDialog() == DialogResult.Cancel)
      {
        myColorForm.Color = myColorForm.OldColor;
      }
      else
      {
        this.TextColor = myColorForm.Color;
      }
    }

    #region Component Designer generated code
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoTextColorButton));
      this.myButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // myButton
      // 
      this.myButton.Image = ((System.Drawing.Image)(resources.GetObject("myForeColor.Image")));
      this.myButton.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
      this.myButton.Location = new System.Drawing.Point(0, 0);
      this.myButton.Name = "myButton";
      this.myButton.Size = new System.Drawing.Size(24, 24);
      this.myButton.TabIndex = 0;
      this.myButton.Click += new System.EventHandler(this.myButton_Click);
      // 
      // GoTextColorButton
      // 
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.myButton);
      this.Name = "GoTextColorButton";
      this.Size = new System.Drawing.Size(24, 24);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
