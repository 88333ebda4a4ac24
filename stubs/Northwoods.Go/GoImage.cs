// Stand-in for the core diagram library's GoImage (the library itself is not part of this kit):
// draws an Image stretched over its bounds; setting the image takes on its size.
using System;
using System.Drawing;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  [Serializable]
  public class GoImage : GoObject {
    public const int ChangedImage = 1401;

    public GoImage() {}

    // The index into the view's ImageList, used when Image is null.
    public int Index { get; set; } = -1;

    public virtual Image Image {
      get { return myImage; }
      set {
        Image old = myImage;
        myImage = value;
        Changed(ChangedImage, 0, old, NullRect, 0, value, NullRect);
        if (value != null) Size = value.Size;
      }
    }

    public override void Paint(Graphics g, GoView view) {
      if (myImage != null) g.DrawImage(myImage, Bounds);
    }

    [NonSerialized]
    private Image myImage;
  }
}
