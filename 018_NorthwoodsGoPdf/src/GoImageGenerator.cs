using System;
using System.Drawing;
using System.Drawing.Printing;
using Northwoods.Go;

namespace Northwoods.Go.Pdf { 
  // A GoPdfGenerator for Images.
  // GoImage.Index or GoImage.Image determines which underlying Image or ImageList image is used.
  internal class GoImageGenerator : GoPdfGenerator {
    public override System.Type Type { get { return typeof(GoImage); } }

    // Render an object in your specialized way, which might not be via DrawObject.
    protected override void RenderObject(GoObject obj) {
      GoImage r = obj as GoImage;
      Image img = r.Image;
      int index = r.Index;
      // Image takes precedence; the view's ImageList is used only when Image is null and Index is
      // not negative.
      if (img == null && index >= 0) {  // search ImageList if possible
        System.Windows.Forms.ImageList il = this.writer.View.ImageList;
        // An index past the list's end leaves img null.
        if (il != null && index < il.Images.Count) {
          img = il.Images[index];
        }
      }
      // Only Bitmap images pass through; other Image types reach DrawImage as null.
      DrawImage(img as Bitmap, r.Position.X, r.Position.Y, r.Width, r.Height);
    }
  }
}
