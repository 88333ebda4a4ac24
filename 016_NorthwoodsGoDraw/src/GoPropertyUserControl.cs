using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Northwoods.Go.Draw {
/// <summary>
/// A UserControl for modifying the most common and generic properties of the selected objects.
/// </summary>
[ToolboxItem(false)]
public abstract class GoPropertyUserControl : UserControl, IGoPropertyControl {

#region "Ctor"
/// <summary>
/// Constructs a <see cref="GoPropertyUserControl"/> with no <see cref="GoView"/>.
/// </summary>
public GoPropertyUserControl()
  : base()
{
  // The delegate is kept in a field so the exact instance added to a modifier's PropertyChanged is
  // the one removed when that modifier is replaced.
  this.myCollectionChangedHandler = new PropertyChangedEventHandler(this.CollectionChangedHandler);
}

/// <summary>
/// Any property change the modifier reports resyncs the whole control; the property name is not
/// checked.
/// </summary>
private void CollectionChangedHandler(Object sender, PropertyChangedEventArgs evt)
{
  UpdateControl();
}
#endregion

#region "Properties"

private GoPropertyModifier myPropertyModifier;
private PropertyChangedEventHandler myCollectionChangedHandler;
/// <summary>
/// Gets or sets the <see cref="GoPropertyModifier"/> for this control.
/// </summary>
[Browsable(false)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // avoid serializing a reference to a property modifier loop
public virtual GoPropertyModifier PropertyModifier 
{
  get { return myPropertyModifier; }
  set 
  {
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
        // Both View and Collection are replaced when either one is missing. So a new modifier that
        // has only a View also takes the old modifier's View, and with no old modifier both become
        // null.
        if (this.myPropertyModifier.View == null || this.myPropertyModifier.Collection == null) 
        {
          this.myPropertyModifier.View = v;
          this.myPropertyModifier.Collection = c;
        }
        // add collection event handler
        this.myPropertyModifier.PropertyChanged += this.myCollectionChangedHandler;
      }
      // This runs on every real change, including setting null. A subclass must override
      // UpdateControl before a modifier is assigned, since the base version throws.
      UpdateControl();
    }
  }
}

/// <summary>
/// Gets or sets the <see cref="GoView"/> of objects that will be modified by properties in this control.
/// </summary>
/// <remarks>
/// This is just a convenience property to set the <see cref="View"/> of the current 
/// <see cref="PropertyModifier"/>. If the <see cref="PropertyModifier"/> is null, a new
/// object is created.
/// </remarks>
public virtual GoView View 
{
  get { return (this.PropertyModifier != null) ? this.PropertyModifier.View : null; }
  set {
    if (this.PropertyModifier == null) {
      // Setting null with no modifier leaves PropertyModifier null rather than creating one only
      // to hold a null view.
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
public virtual void ModifyObjects() {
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
public virtual void UpdateControl() {
  throw new InvalidOperationException("Unimplemented UpdateControl");
}
#endregion

#region "IGoPropertyControl implementation"

/// <summary>
/// Sets the <see cref="IsUpdating"/> flag.
/// </summary>
/// <returns>
/// True if the flag was set; false if an update was already in progress.
/// </returns>
/// <remarks>
/// Only the caller that receives true should call <see cref="FinishUpdate"/>.
/// </remarks>
public virtual bool StartUpdate() {
  // Not reentrant: a nested caller gets false and must not call FinishUpdate, so only the
  // outermost caller clears the flag.
  if (this.IsUpdating) return false;
  this.myUpdating = true;
  return true;
}

/// <summary>
/// Resets the <see cref="IsUpdating"/> flag.
/// </summary>
/// <returns>
/// True if the flag was reset; false if no update was in progress.
/// </returns>
/// <remarks>
/// This method makes sure that subsequent invocations of StartUpdate will operate properly.
/// </remarks>  
public virtual bool FinishUpdate() {
  if (!this.IsUpdating) return false;
  this.myUpdating = false;
  return true;
}

private bool myUpdating;
/// <summary>
/// Gets a flag that is true between <see cref="StartUpdate"/> and <see cref="FinishUpdate"/>,
/// to prevent recursive updates.
/// </summary>
protected virtual bool IsUpdating {
  get { return this.myUpdating; }
}
#endregion

#region "Utility methods"

/// <summary>
/// Obtain the upper left corner for a new dropdown form for a toolstrip button.
/// </summary>
/// <param name="f">
/// The new form
/// </param>
/// <param name="relativeTo">
/// A Control whose position will be used to position the new form.
/// </param>
/// <returns>
/// A Point that represents the upper left corner for positioning the form.
/// </returns>
protected virtual Point GetDropdownLocation(Form f, Control relativeTo) {
  f.StartPosition = FormStartPosition.Manual;
  // Centers the form on this control's left edge and drops it by relativeTo's height. For example,
  // a 200-pixel-wide form under a 24-pixel button starts at (-100, 24) in client coordinates.
  Point loc = this.PointToScreen(new Point(-f.Width / 2, relativeTo.Height));
  Rectangle rect = Screen.GetWorkingArea(this);
  Screen.GetBounds(this);
  Rectangle formRect = f.Bounds;
  // For example, with a 500-pixel working area and a 200-pixel form, the form flips upward once
  // loc.Y exceeds 300. It moves up by the form height plus relativeTo's height.
  if (rect.Height - formRect.Height < loc.Y)  // pop upwards when there is no room below
      loc.Y -= (f.Height + relativeTo.Height);
  if (loc.Y + f.Height > rect.Bottom)
    loc.Y = rect.Bottom - f.Height;
  // When centering pushes the form past the left screen edge, it is aligned to relativeTo's right
  // edge instead.
  if (loc.X < 0) {
    Point menuLoc = relativeTo.Location;
    menuLoc = this.PointToScreen(new Point(menuLoc.X + relativeTo.Width, 0));
    loc.X = menuLoc.X;
  }
  // Clamped after that move, since relativeTo's right edge can also lie left of zero.
  if (loc.X < 0)
    loc.X = 0;
  if (rect.Width - formRect.Width < loc.X)
    loc.X = rect.Width - formRect.Width;
  return loc;
}
#endregion
}
}
