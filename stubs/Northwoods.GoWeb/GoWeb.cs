// Part of the web core stand-in (assembly Northwoods.GoWeb, see the README): the types that only
// the web flavour has. Its other types are the desktop stand-in's sources compiled under GOWEB.
using System;

namespace Northwoods.GoWeb {
  // The web flavour's code does not use Windows Forms, so it names these itself.
  public enum Orientation { Horizontal, Vertical }

  [Flags]
  public enum MouseButtons { None = 0, Left = 0x100000, Right = 0x200000, Middle = 0x400000, XButton1 = 0x800000, XButton2 = 0x1000000 }

  // A push button: its border looks pressed in while ActionActivated.
  public class GoButton : GoObject, IGoActionObject {
    public bool ActionEnabled { get; set; } = true;
    public bool ActionActivated { get; set; }
    public void OnActionActivated(GoView view, GoInputEventArgs e) {}
    public void OnActionAdjusted(GoView view, GoInputEventArgs e) {}
    public void OnAction(GoView view, GoInputEventArgs e) {}
    public void OnActionCancelled(GoView view) {}
  }

  // A place in the diagram for a control that the page shows there.
  public class GoControl : GoObject {}
}
