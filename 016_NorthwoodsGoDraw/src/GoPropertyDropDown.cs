using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Northwoods.Go.Draw {
/// <summary>
/// A drop-down list that shows one property of the selected objects and sets it when the user
/// picks an item or types a value.
/// </summary>
/// <remarks>
/// The property is named by <see cref="Property"/> (a change hint), <see cref="PropertyPart"/> and
/// <see cref="PropertyChoice"/>, and read and written through the <see cref="PropertyModifier"/>,
/// like the other property controls. A value that is not in the list is kept as the
/// <see cref="CustomItem"/> and shown as the text.
/// </remarks>
[ToolboxItem(false)]
public abstract class GoPropertyDropDown : ComboBox, IGoPropertyControl {

#region "Ctor"
/// <summary>
/// Constructs a <see cref="GoPropertyDropDown"/> with no <see cref="GoView"/>; its items are drawn
/// by <see cref="DrawListItem"/>.
/// </summary>
public GoPropertyDropDown()
  : base()
{
  // Kept in a field so the same delegate is removed from a replaced modifier.
  this.myCollectionChangedHandler = new PropertyChangedEventHandler(this.CollectionChangedHandler);
  this.DrawMode = DrawMode.OwnerDrawFixed;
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
/// Gets or sets the <see cref="GoPropertyModifier"/> for this control.
/// </summary>
[Browsable(false)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public virtual GoPropertyModifier PropertyModifier
{
  get { return this.myPropertyModifier; }
  set
  {
    if (this.myPropertyModifier != value)
    {
      if (this.myPropertyModifier != null)
        this.myPropertyModifier.PropertyChanged -= this.myCollectionChangedHandler;
      this.myPropertyModifier = value;
      if (this.myPropertyModifier != null)
        this.myPropertyModifier.PropertyChanged += this.myCollectionChangedHandler;
      UpdateControl();
    }
  }
}

/// <summary>
/// Gets or sets the <see cref="GoView"/> whose selection this control edits; with no
/// <see cref="PropertyModifier"/> a new one is created for a view.
/// </summary>
[Browsable(false)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public virtual GoView View
{
  get { return (this.PropertyModifier != null) ? this.PropertyModifier.View : null; }
  set
  {
    if (this.PropertyModifier == null)
    {
      if (value == null) return;
      this.PropertyModifier = new GoPropertyModifier();
    }
    this.PropertyModifier.View = value;
  }
}

private int myProperty;
/// <summary>
/// Gets or sets the change hint of the property that this control edits.
/// </summary>
[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public int Property
{
  get { return myProperty; }
  set
  {
    if (myProperty != value)
    {
      myProperty = value;
      UpdateControl();
    }
  }
}

private GoPropertyModifierPart myPropertyPart = GoPropertyModifierPart.All;
/// <summary>
/// Gets or sets which part of the property this control edits; by default the whole of it.
/// </summary>
public GoPropertyModifierPart PropertyPart
{
  get { return myPropertyPart; }
  set
  {
    if (myPropertyPart != value)
    {
      myPropertyPart = value;
      UpdateControl();
    }
  }
}

private GoPropertyModifierChoice myPropertyChoice = GoPropertyModifierChoice.All;
/// <summary>
/// Gets or sets which of the selected objects are read and changed; by default all of them.
/// </summary>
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

private object myCustomItem;
/// <summary>
/// Gets the value shown when it is not one of the <see cref="ComboBox.Items"/>, or null.
/// </summary>
[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public object CustomItem
{
  get { return myCustomItem; }
}

/// <summary>
/// Gets or sets the value shown: an item of the list, else the <see cref="CustomItem"/>.
/// </summary>
/// <remarks>
/// Setting it outside an update also sets the property of the selected objects, once.
/// </remarks>
[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public new virtual object SelectedItem
{
  get { return (base.SelectedIndex >= 0) ? base.SelectedItem : myCustomItem; }
  set
  {
    // Quiet while the list changes, so that SelectedIndexChanged does not write; the one write
    // follows at the end, unless a caller's update is already in progress.
    bool started = StartUpdate();
    int i = (value == null) ? -1 : this.Items.IndexOf(value);
    myCustomItem = (i < 0) ? value : null;
    base.SelectedIndex = i;
    if (i < 0) this.Text = (value == null) ? "" : GetItemText(value);
    Invalidate();
    if (started)
    {
      FinishUpdate();
      ModifyObjects();
    }
  }
}
#endregion

#region "Methods"
/// <summary>
/// Converts the typed text into a value of the property, or null when it is not one.
/// </summary>
public virtual object Parse(String s)
{
  return s;
}

/// <summary>
/// Sets the property of the selected objects to the <see cref="SelectedItem"/>, in a transaction.
/// </summary>
public virtual void ModifyObjects()
{
  if (PropertyModifier == null || IsUpdating || !Enabled || !Visible) return;
  object v = SelectedItem;
  if (v == null) return;
  PropertyModifier.StartTransaction();
  PropertyModifier.ModifyProperty(Property, PropertyPart, PropertyChoice, v);
  PropertyModifier.FinishTransaction("modified properties");
}

/// <summary>
/// Shows the property of the selected objects; null when none of them has it.
/// </summary>
public virtual void UpdateControl()
{
  if (PropertyModifier == null || IsUpdating || !Enabled) return;
  StartUpdate();
  SelectedItem = PropertyModifier.FindProperty(Property, PropertyPart, PropertyChoice);
  FinishUpdate();
}

/// <summary>
/// Draws one item of the list, or the <see cref="CustomItem"/> when the index is -1: its text.
/// </summary>
protected virtual void DrawListItem(DrawItemEventArgs e)
{
  e.DrawBackground();
  object o = (e.Index >= 0) ? this.Items[e.Index] : this.CustomItem;
  if (o != null)
  {
    using (Brush b = new SolidBrush(e.ForeColor))
    {
      e.Graphics.DrawString(GetItemText(o), e.Font, b, e.Bounds);
    }
  }
  e.DrawFocusRectangle();
}

/// <summary>
/// The region of an item in which to draw its sample, inset from its bounds so that an outline
/// drawn around it stays inside.
/// </summary>
protected Rectangle GetItemRectangle(DrawItemEventArgs e)
{
  Rectangle r = e.Bounds;
  return new Rectangle(r.X + 2, r.Y + 2, Math.Max(0, r.Width - 5), Math.Max(0, r.Height - 5));
}

protected override void OnDrawItem(DrawItemEventArgs e)
{
  DrawListItem(e);
  base.OnDrawItem(e);
}

protected override void OnSelectedIndexChanged(EventArgs e)
{
  // A pick from the list sets the property; a change made while updating does not.
  base.OnSelectedIndexChanged(e);
  if (!IsUpdating && base.SelectedIndex >= 0)
  {
    myCustomItem = null;
    ModifyObjects();
  }
}

protected override void OnKeyDown(KeyEventArgs e)
{
  base.OnKeyDown(e);
  if (e.KeyCode == Keys.Enter) CommitText();
}

protected override void OnLeave(EventArgs e)
{
  base.OnLeave(e);
  CommitText();
}

// Typed text becomes the value when it parses into one that differs from the value shown.
private void CommitText()
{
  if (IsUpdating || this.DropDownStyle == ComboBoxStyle.DropDownList) return;
  object v = Parse(this.Text);
  if (v != null && !v.Equals(SelectedItem)) SelectedItem = v;
}
#endregion

#region "IGoPropertyControl implementation"
/// <summary>
/// Sets the <see cref="IsUpdating"/> flag; false if an update was already in progress.
/// </summary>
public virtual bool StartUpdate()
{
  if (this.IsUpdating) return false;
  this.myUpdating = true;
  return true;
}

/// <summary>
/// Resets the <see cref="IsUpdating"/> flag; false if no update was in progress.
/// </summary>
public virtual bool FinishUpdate()
{
  if (!this.IsUpdating) return false;
  this.myUpdating = false;
  return true;
}

private bool myUpdating;
/// <summary>
/// Gets a flag that is true between <see cref="StartUpdate"/> and <see cref="FinishUpdate"/>:
/// values shown then are not written back to the objects.
/// </summary>
protected virtual bool IsUpdating
{
  get { return this.myUpdating; }
}
#endregion
}
}
