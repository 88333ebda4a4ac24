// Stand-in for the core diagram library's nodes (the library itself is not part of this kit):
// GoNode, and GoIconicNode, an icon with a text label centred below it.
using System;
using System.Drawing;
using System.Resources;

namespace Northwoods.Go {
  [Serializable]
  public class GoNode : GoGroup {
    public GoNode() {}
  }

  [Serializable]
  public class GoIconicNode : GoNode {
    public GoIconicNode() {}

    // The icon is the named image of res (an empty GoImage without one); the label shows name.
    // The new node's top-left corner is at the origin.
    public virtual void Initialize(ResourceManager res, string iconname, string name) {
      GoImage img = new GoImage();
      img.Selectable = false;
      if (res != null && iconname != null) img.Image = res.GetObject(iconname) as Image;
      Icon = img;
      GoText label = new GoText();
      label.Selectable = false;
      label.Alignment = MiddleTop;
      label.Text = name;
      if (myLabel != null) Remove(myLabel);
      myLabel = label;
      Add(label);
      Position = new PointF(0, 0);
    }

    // A new icon takes the old one's place, at the same top-left corner.
    public virtual GoObject Icon {
      get { return myIcon; }
      set {
        if (myIcon == value) return;
        GoObject old = myIcon;
        myIcon = value;
        if (value != null) {
          if (old != null) value.Position = old.Position;
          Add(value);
        }
        if (old != null) Remove(old);
      }
    }

    public virtual GoText Label {
      get { return myLabel; }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (myIcon != null && myLabel != null)
        myLabel.SetSpotLocation(MiddleTop, myIcon, MiddleBottom, 0, 0);
    }

    private GoObject myIcon;
    private GoText myLabel;
  }
}
