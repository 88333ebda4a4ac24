using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Northwoods.Go.Draw {
/// <summary>
/// A form with more specific properties for modifying selected objects;
/// OK and Cancel buttons are shown only when it is displayed modally.
/// </summary>
[ToolboxItem(false)]
public abstract class GoPropertyForm : Form, IGoPropertyControl {

#region Ctor
/// <summary>
/// Constructs a <see cref="GoPropertyForm"/> with no <see cref="GoView"/>.
/// </summary>
public GoPropertyForm()
  : base()
{
  // Kept in a field so the same delegate can be removed from a replaced modifier.
  this.myCollectionChangedHandler = new PropertyChangedEventHandler(this.CollectionChangedHandler);
  base.SuspendLayout();
  this.myOKButton = new Button();
  this.myOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
  this.myOKButton.DialogResult = DialogResult.OK;
  // This location is provisional; OnLoad moves both buttons when the form is shown modally.
  this.myOKButton.Location = new Point(106, 62);
  this.myOKButton.Name = "myOKButton";
  this.myOKButton.Size = new Size(80, 24);
  // The high tab indexes put OK and Cancel after any controls a subclass adds.
  this.myOKButton.TabIndex = 998;
  this.myOKButton.Text = "&OK";
  this.myCancelButton = new Button();
  this.myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
  this.myCancelButton.DialogResult = DialogResult.Cancel;
  this.myCancelButton.Location = new Point(194, 62);
  this.myCancelButton.Name = "myCancelButton";
  this.myCancelButton.Size = new Size(80, 24);
  this.myCancelButton.TabIndex = 999;
  this.myCancelButton.Text = "&Cancel";
  base.AutoScaleBaseSize = new Size(5, 13);
  base.Controls.Add(this.myOKButton);
  base.Controls.Add(this.myCancelButton);
  base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
  base.MaximizeBox = false;
  base.MinimizeBox = false;
  base.ShowInTaskbar = false;
  base.SizeGripStyle = SizeGripStyle.Show;
  base.ResumeLayout(false);
  // With a DialogResult set on each button, Enter and Escape close a modal form with OK or Cancel.
  base.AcceptButton = this.myOKButton;
  base.CancelButton = this.myCancelButton;
}

private void CollectionChangedHandler(Object sender, PropertyChangedEventArgs evt)
{
  UpdateControl();
}
#endregion

#region "Properties"

private GoPropertyModifier myPropertyModifier;
private PropertyChangedEventHandler myCollectionChangedHandler;
/// <summary>
/// Gets or sets the <see cref="GoPropertyModifier"/> for this form.
/// </summary>
[Browsable(false)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // avoid serializing a reference to a property modifier loop
public virtual GoPropertyModifier PropertyModifier {
  get { return this.myPropertyModifier; }
  set { 
    if (this.myPropertyModifier != value) 
    {
      GoView v = null;
      IGoCollection c = null;
      if (this.myPropertyModifier != null) 
      {
        // copy the View and Collection from the old PropertyModifier to the new one
        v = this.myPropertyModifier.View;
        c = this.myPropertyModifier.Collection;
        // remove collection event handler
        this.myPropertyModifier.PropertyChanged -= this.myCollectionChangedHandler;
      }
      this.myPropertyModifier = value;
      if (this.myPropertyModifier != null) 
      {
        // Only a missing View or Collection is taken from the old modifier; one the new
        // modifier already has is kept.
        if (this.myPropertyModifier.View == null || this.myPropertyModifier.Collection == null) 
        {
          // Setting the View also sets the Collection to its selection, so the new modifier's own
          // Collection is put back afterwards.
          IGoCollection own = this.myPropertyModifier.Collection;
          if (this.myPropertyModifier.View == null) this.myPropertyModifier.View = v;
          this.myPropertyModifier.Collection = (own != null ? own : c);
        }
        // add collection event handler
        this.myPropertyModifier.PropertyChanged += this.myCollectionChangedHandler;
      }
      UpdateControl();
    }
  }
}

/// <summary>
/// Gets or sets the <see cref="GoView"/> of objects that will be modified by properties in this control.
/// </summary>
/// <remarks>
/// This is just a convenience property to set the <see cref="GoView"/> of the current 
/// <see cref="PropertyModifier"/>.
/// If the <see cref="PropertyModifier"/> is null, a new object is created.
/// </remarks>
public virtual GoView View 
{
  get { return (this.PropertyModifier != null) ? this.PropertyModifier.View : null; }
  set {
    if (this.PropertyModifier == null) {
      if (value == null) return;
      this.PropertyModifier = new GoPropertyModifier();
    }
    this.PropertyModifier.View = value;
  }
}

#endregion

#region "Methods"
/// <summary>
/// This method must set the properties of the selected objects of the current <see cref="GoView"/>
/// to match those of this control.
/// </summary>
protected virtual void ModifyObjects() {
  throw new InvalidOperationException("Unimplemented ModifyObjects");
}

/// <summary>
/// Synchronize this control's properties to reflect the selected objects of the current <see cref="GoView"/>.
/// </summary>
/// <remarks>
/// This method is called when the current <see cref="GoView"/> changes, when
/// the selected objects of the current <see cref="GoView"/> change, or when one of the
/// selected objects changes in its properties.
/// <para>
/// Usually subclasses need to update their properties only on the homogeneous aspects
/// of the selected objects.  Note that this means selected objects may be of different types
/// and/or have different properties that are not being displayed to the user.
/// </para>
/// <para>
/// This method should do nothing if the current property modifier or the control
/// is not enabled, if there is no current <see cref="GoView"/>, or if there are no objects selected.
/// Be sure to check whether objects are selected -- if the current view is null, 
/// <see cref="GoView.Selection"/> will also be null, so this method can depend on the
/// selection to know whether the control should be enabled.
/// </para>
/// </remarks>
protected virtual void UpdateControl() {
  throw new InvalidOperationException("Unimplemented UpdateControl");
}
#endregion

#region "Overrides"
private bool myNeedsLayout = true;
private Button myOKButton;
private Button myCancelButton;

/// <summary>
/// When shown modally, makes the property modifier read-only and shows and positions
/// the OK and Cancel buttons; otherwise hides those buttons.
/// </summary>
/// <param name="e">The EventArgs</param>
protected override void OnLoad(EventArgs e) {
  base.OnLoad(e);
  if (this.Modal) {
    if (this.PropertyModifier != null) {
      // Saved so OnClosing can restore it; the modifier stays read-only while the dialog is open.
      this.myWasReadOnly = this.PropertyModifier.ReadOnly;
      this.PropertyModifier.ReadOnly = true;
    }
    this.myOKButton.Visible = true;
    this.myCancelButton.Visible = true;
    // The flag keeps the client area from growing a second time if the form is loaded modally
    // again.
    if (myNeedsLayout) {
      myNeedsLayout = false;
      Rectangle r = this.ClientRectangle;
      // The buttons go to the bottom-right of the current client area, 5 pixels in. Because they
      // are anchored Bottom|Right, growing ClientSize then carries them down into the new strip.
      // For example, a 60-pixel-high client area puts the 24-pixel buttons at top 31. The area
      // then grows to 94 and the buttons end at 65, 5 pixels below the old content.
      this.myCancelButton.Top = r.Bottom - this.myCancelButton.Height - 5;
      this.myCancelButton.Left = r.Right - this.myCancelButton.Width - 5;
      this.myOKButton.Top = r.Bottom - this.myOKButton.Height - 5;
      this.myOKButton.Left = this.myCancelButton.Left - this.myOKButton.Width - 5;
      r.Height += Math.Max(this.myOKButton.Height + 10, this.myCancelButton.Height + 10);  // button height plus a 5 pixel margin above and below
      this.ClientSize = new Size(r.Width, r.Height);
    }
  } else {  
    this.myOKButton.Visible = false;
    this.myCancelButton.Visible = false;
  }
}

private bool myWasReadOnly = false;

/// <summary>
/// When shown modally, restores the read-only state of the property modifier and
/// applies the changes if OK was chosen; otherwise the form is hidden instead of closed.
/// </summary>
/// <param name="e">The CancelEventArgs</param>
protected override void OnClosing(CancelEventArgs e) {
  if (this.Modal) {
    if (this.PropertyModifier != null) {
      // Restored before ModifyObjects, so the objects are modified under the modifier's own
      // read-only setting and not the one forced in OnLoad.
      this.PropertyModifier.ReadOnly = this.myWasReadOnly;
      if (this.DialogResult == DialogResult.OK) {
        this.ModifyObjects();
      }
    }
  } else {
    // A modeless form is hidden instead of closed, so the same instance and its modifier
    // subscription stay alive for the next Show.
    this.Hide();
    e.Cancel = true;
  }
  base.OnClosing(e);
}
#endregion
}
}
